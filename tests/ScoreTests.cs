/*
 * Tests of the score, coins, colours and sound in play (GameController) and of the mini game.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Checks number formatting, stage-scaled score, coins, level colours, the sound switch and the
/// mini game's tap splashes. Each test opens a fresh scene, calls GameController directly or
/// through the host, and reads UI texts and PlayerPrefs.
/// </summary>
public class ScoreTests
{
    [Fact]
    public void ToMyNumberShortensThousands()
    {
        Play.Open();

        // Values from a thousand up are shown in thousands with two decimals, 1500 as 1.50K, but a
        // whole 2000 as 2K; 999 stays as is.
        Assert.Equal("1.50K", Play.GC.ToMyNumber(1500));
        Assert.Equal("2K", Play.GC.ToMyNumber(2000));
        Assert.Equal("999", Play.GC.ToMyNumber(999));
    }

    [Fact]
    public void ScoreScalesWithTheStageAndColoursFollowTheLevel()
    {
        Play.Open(3);
        GameController gc = Play.GC;

        // At stage 3 each point counts three times: 2 shows 6 with a white +6, and 5 adds 15 for
        // 21 with a praise word before +15.
        gc.PlusScore(2);
        Assert.Equal("6", Play.Text("scoreText"));
        Assert.Equal("+6", Play.Text("commentText"));
        Assert.Equal(Color.white, Play.Named("commentText").GetComponent<Text>().color);
        gc.PlusScore(5);
        Assert.Equal("21", Play.Text("scoreText"));
        string comment = Play.Text("commentText");
        Assert.Contains(Play.Field<string[]>(gc, "comments"), praise => comment == praise + " +15");

        gc.PlusCoin(2);
        Assert.Equal("2", Play.Text("coinText"));

        // The slider and fill take this level's colour and the background is 40/255 below the next
        // level's red; nextLevelColor then moves the next colour into this level.
        gc.startLevelColor();
        Assert.Equal(gc.thisLevelSR.color, gc.sliderSR.color);
        Assert.Equal(gc.thisLevelSR.color, gc.fillareaSR.color);
        Assert.Equal(gc.nextLevelSR.color.r - 40 / 255f, gc.backgroundareaSR.color.r, 3);
        Color next = gc.nextLevelSR.color;
        gc.nextLevelColor();
        Assert.Equal(next, gc.thisLevelSR.color);
    }

    [Fact]
    public void SoundSwitchesIsSavedAndSilencesTheGame()
    {
        Play.Open();
        Image icon = Play.Named("SoundButton").GetComponent<Image>();
        Assert.Equal("SoundOn", icon.sprite.name);

        // The off state is saved as 0, survives a restart and silences barrier touches; turning it
        // back on saves 1.
        Play.Click("GameController TurnSound");
        Assert.Equal("SoundOff", icon.sprite.name);
        Assert.Equal(0, PlayerPrefs.GetInt("Sound"));
        Play.Click("GameController restart");
        Play.Frame();
        Assert.False(Play.GC.sound);
        Assert.Equal("SoundOff", Play.Named("SoundButton").GetComponent<Image>().sprite.name);

        Play.Click("GameController StartGame");
        AudioSource barrier = Play.Field<AudioSource>(Play.Player, "BarrierSound");
        Play.Touch(GameObject.FindGameObjectsWithTag("Barrier").First());
        Assert.Equal(0, barrier.plays);

        Play.Click("GameController TurnSound");
        Assert.Equal(1, PlayerPrefs.GetInt("Sound"));
        Play.Touch(GameObject.FindGameObjectsWithTag("Barrier").First());
        Assert.Equal(1, barrier.plays);
    }

    [Fact]
    public void ATapInTheArenaLeavesASplashForFiveSeconds()
    {
        Play.Open();
        // A tap in the arena leaves a splash under the mini game with alpha 160 and a sprite from
        // spriteSplashDB, gone after 5.1 s.
        Host.Execute("tap 540 960");

        GameObject splash = Play.Named("Splash(Clone)");
        Assert.Equal(Play.GC.miniGame.transform, splash.transform.parent);
        Assert.Equal(160, ((Color32)splash.GetComponent<SpriteRenderer>().color).a);
        Assert.Contains(splash.GetComponent<SpriteRenderer>().sprite, Play.GC.miniGame.GetComponent<MiniGame>().spriteSplashDB);
        Assert.Equal(0, splash.transform.position.z);
        Play.Wait(5.1f);
        Assert.True(splash == null);
    }

    [Fact]
    public void ATapOutsideTheArenaLeavesNoSplash()
    {
        Play.Open();
        Host.Execute("tap 1075 100");

        Assert.Null(Play.Named("Splash(Clone)"));
    }
}
