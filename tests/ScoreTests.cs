/*
 * Tests of the score, coin and colour rules in play (GameController).
 */
using UnityEngine;
using Xunit;

public class ScoreTests
{
    [Fact]
    public void ToMyNumberShortensThousands()
    {
        PlayerPrefs.DeleteAll();
        Host.Start();
        var controller = Object.FindObjectOfType<GameController>();

        Assert.Equal("1.50K", controller.ToMyNumber(1500));
        Assert.Equal("2K", controller.ToMyNumber(2000));
        Assert.Equal("999", controller.ToMyNumber(999));
    }
}
