/*
 * Tests of the enemies, the stages and the base (Enemy, MobSpawner, Base).
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Drives the whole game through the Play helper, one frame at a time. The tests start runs, spawn
/// or move enemies, and advance time. They then check where enemies are and how they look, how
/// stages progress and what gets saved, and how the base and player react to the nearest enemy.
/// </summary>
public class EnemyTests
{
    /// <summary>
    /// Reads the first six characters as RGB hex pairs and fixes alpha at 255, so "80FF98" gives
    /// (128, 255, 152, 255).
    /// </summary>
    static Color32 Hex(string hex) => new Color32(System.Convert.ToByte(hex.Substring(0, 2), 16),
        System.Convert.ToByte(hex.Substring(2, 2), 16), System.Convert.ToByte(hex.Substring(4, 2), 16), 255);

    /// <summary>Waits for the spawner's first enemy and its Start.</summary>
    static Enemy FirstSpawned()
    {
        // Gives up after 400 frames. If nothing has spawned by then, Single below throws.
        for (int frame = 0; frame < 400 && GameObject.FindGameObjectsWithTag("Enemy").Length == 0; frame++)
        {
            Play.Frame();
        }
        Play.Frame();
        return GameObject.FindGameObjectsWithTag("Enemy").Single().GetComponent<Enemy>();
    }

    [Fact]
    public void EnemiesSpawnOnTheEllipseAndWalkToTheBase()
    {
        Play.Open();
        Play.Click("GameController StartGame");
        Enemy enemy = FirstSpawned();
        Vector3 at = enemy.transform.position;
        // Checks that the spawn point satisfies x²/25 + y²/56.25 = 1 to one decimal, which is an
        // ellipse with half-axes 5 and 7.5 about the origin.
        Assert.Equal(1, at.x * at.x / 25 + at.y * at.y / 56.25f, 1);

        Assert.InRange(enemy.hp, 1, 3);
        Assert.Equal(enemy.hp.ToString(), enemy.hpText.text);
        Assert.Equal(Hex("80FF98"), (Color32)enemy.GetComponent<SpriteRenderer>().color);
        LineRenderer line = enemy.GetComponent<LineRenderer>();
        Assert.Equal(0.15f, line.startColor.a, 3);
        Assert.Equal(enemy.transform.position, line.GetPosition(1));
        Assert.InRange(enemy.speed, 0.4f, 0.7f);

        float distance = enemy.transform.position.magnitude;
        Play.Wait(1);
        // One second later the distance to the origin must have shrunk by speed, within 0.01, so
        // the enemy moves straight toward the centre at speed units per second.
        Assert.InRange(distance - enemy.transform.position.magnitude, enemy.speed - 0.01f, enemy.speed + 0.01f);

        // Moving the enemy to 1.2 from the origin must end the game on the next frame.
        enemy.transform.position = new Vector3(0, 1.2f);
        Play.Frame();
        Assert.True(Play.GC.isDead);
    }

    [Fact]
    public void ChooseColorBandsAtTheBoundaryAndAbove200000()
    {
        Play.Open();
        Enemy enemy = Play.Spawn(50, new Vector3(3, 5));
        SpriteRenderer sprite = enemy.GetComponent<SpriteRenderer>();

        // Hp 50 and hp 51 must land in different colour bands, which pins the band boundary
        // between them.
        enemy.ChooseColor();
        Assert.Equal(Hex("80FF98"), (Color32)sprite.color);
        enemy.hp = 51;
        enemy.ChooseColor();
        Assert.Equal(Hex("83FFD9"), (Color32)sprite.color);
        // Above 200000 only full alpha and a line end colour that matches the sprite's red are
        // required, not a fixed colour.
        enemy.hp = 300000;
        enemy.ChooseColor();
        Assert.Equal(1, sprite.color.a);
        Assert.Equal(sprite.color.r, enemy.GetComponent<LineRenderer>().endColor.r);
    }

    [Fact]
    public void KillingTheStagesEnemiesAdvancesTheStage()
    {
        Play.Open();
        MobSpawner spawner = Play.Spawner;
        spawner.enemyAmount = 1;
        Play.Click("GameController StartGame");
        Play.Kill(FirstSpawned());

        for (int frame = 0; frame < 400 && Play.Named("Chest(Clone)") == null; frame++)
        {
            Play.Frame();
        }
        Assert.NotNull(Play.Named("Chest(Clone)"));
        Assert.NotNull(Play.Named("Heart(Clone)"));
        // The chest must be gone 5.1 seconds after it appeared, and by then the next stage has
        // been set up and saved.
        Play.Wait(5.1f);

        Assert.Null(Play.Named("Chest(Clone)"));
        Assert.Equal(2, spawner.stageNum);
        Assert.Equal(2, PlayerPrefs.GetInt("StageNum"));
        Assert.Equal("2", Play.Text("Stage"));
        Assert.Equal("2", Play.Text("CurrentLevel"));
        Assert.Equal("3", Play.Text("NextLevel"));
        Assert.Equal(85, spawner.hpOnStageMin);
        Assert.Equal(96, spawner.hpOnStageMax);
        Assert.InRange(spawner.enemyAmount, 9, 13);
        Assert.Equal(spawner.enemyAmount, spawner.slider.maxValue);
        Assert.Equal(0, spawner.slider.value);
        Assert.InRange(FirstSpawned().hp, 85, 96);
    }

    [Fact]
    public void StageValuesFollowTheStageNumber()
    {
        // Opened at stages 5, 31 and 60, the spawner's derived ranges must match these values. For
        // example, stage 5 gives hp 352 to 390 and a delay cap of 2.85, and stage 60 brings the
        // delay cap down to 1.
        Play.Open(5);
        Assert.Equal(352, Play.Spawner.hpOnStageMin);
        Assert.Equal(390, Play.Spawner.hpOnStageMax);
        Assert.Equal(2.85f, Play.Spawner.delayMax, 3);

        Play.Open(31);
        Assert.Equal(29, Play.Spawner.amountEnemyMin);
        Assert.Equal(34, Play.Spawner.amountEnemyMax);

        Play.Open(60);
        Assert.Equal(1, Play.Spawner.delayMax);
    }

    [Fact]
    public void TheBaseWatchesTheNearestEnemy()
    {
        Play.Open();
        Play.StartQuietRun();
        Base theBase = Play.Spawner._base;

        // An enemy far away at (0, 9) makes both faces "Happy", and the base's first eye turns to
        // point straight up at it.
        Enemy enemy = Play.Spawn(1, new Vector3(0, 9));
        Assert.Equal("Happy", theBase.baseAnim.lastTrigger);
        Assert.Equal("Happy", Play.Player.PlayerAnimator.lastTrigger);
        Assert.Equal(1, theBase.eyes[0].right.y, 1);

        // At distance 4 the base returns to "Default", and the player's second eye points along +x
        // toward the enemy.
        enemy.transform.position = new Vector3(4, 0);
        Play.Frame();
        Assert.Equal("Default", theBase.baseAnim.lastTrigger);
        Assert.Equal(1, Play.Player.eyes[1].right.x, 1);

        // At distance 2, below the base, both the base and the player switch to "Wonder".
        enemy.transform.position = new Vector3(0, -2);
        Play.Frame();
        Assert.Equal("Wonder", theBase.baseAnim.lastTrigger);
        Assert.Equal("Wonder", Play.Player.PlayerAnimator.lastTrigger);
    }
}
