/*
 * Tests of a run: start, throws, hits and kills, kill chains, pickups, death, revive, pause and
 * restart (GameController, Player).
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Plays whole runs through Play and checks the results in scene objects, UI texts and PlayerPrefs.
/// Each test begins with Play.Open, so saved progress from one test never carries into the next.
/// Tests then click GameController buttons, move the player onto targets or spawn enemies at chosen
/// points. A spawn at (0, 1.2) or (0, -1.2) ends the run at once, and several tests then revive or
/// restart and read what was banked.
/// </summary>
public class RunTests
{
    // Outside the spawn ellipse, so no walking enemy comes near.
    static readonly Vector3 Away = new Vector3(-4, 7.5f);

    [Fact]
    public void StartGameStartsSpawningAndReadsDamage()
    {
        Play.Open();
        Play.Click("GameController StartGame");

        // With no damage saved, StartGame shows 1 and also writes "1" to PlayerPrefs; after 3.5 s
        // the spawner has made an enemy.
        Assert.False(Play.GC.miniGame.activeSelf);
        Assert.Equal("Spawn", Play.Player.PlayerAnimator.lastTrigger);
        Assert.Equal("1", Play.Text("Damage"));
        Assert.Equal("1", PlayerPrefs.GetString("PlayerDamage"));
        Play.Wait(3.5f);
        Assert.NotEmpty(GameObject.FindGameObjectsWithTag("Enemy"));

        // The saved damage is read again at each start: with 41 stored, a restart and a new start
        // show 41.
        PlayerPrefs.SetString("PlayerDamage", "41");
        Play.Click("GameController restart");
        Play.Frame();
        Play.Click("GameController StartGame");
        Assert.Equal("41", Play.Text("Damage"));
    }

    [Fact]
    public void DragShowsTheAimAndReleaseThrowsTheOtherWay()
    {
        Play.Open();
        Play.Click("GameController StartGame");
        Transform preview = Play.Field<Transform>(Play.Player, "preview");

        // Press at y 700 and drag to y 400, a 300-pixel pull straight down; both frames are
        // pressed, so only the aim shows and nothing is thrown yet.
        Play.Pointer(540, 700, true);
        Play.Pointer(540, 400, true);
        Assert.True(preview.gameObject.activeSelf);
        Assert.True(Play.Field<GameObject>(Play.Player, "arrow").activeSelf);
        // The pivot's up turns against the pull's range, down the line of the throw.
        Assert.Equal(-1, preview.parent.up.y, 2);
        Assert.Equal(0.42f, preview.localScale.x, 2);

        // Release throws opposite the pull, straight up at 11 to 12 units per second with no
        // sideways speed, and hides the preview.
        Play.Pointer(540, 400, false);
        Assert.False(preview.gameObject.activeSelf);
        Vector2 velocity = Play.Player.playerRB.velocity;
        Assert.InRange(velocity.y, 11, 12);
        Assert.Equal(0, velocity.x, 3);
    }

    [Fact]
    public void ThrowIsIgnoredBeforeTheRunWhilePausedAndWhenDead()
    {
        Play.Open();
        // The same drag is tried before StartGame, between the two Pause clicks and after Die; any
        // of them throwing would leave a nonzero velocity.
        Host.Execute("drag 540 700 540 400");
        Play.Click("GameController StartGame");
        Play.Click("GameController Pause");
        Host.Execute("drag 540 700 540 400");
        Play.Click("GameController Pause");
        Play.GC.Die();
        Host.Execute("drag 540 700 540 400");

        Assert.Equal(0, Play.Player.playerRB.velocity.magnitude);
    }

    [Fact]
    public void HitsLowerHpAndAKillScoresWithEffects()
    {
        Play.Open();
        Play.Click("GameController StartGame");
        Enemy enemy = Play.Spawn(10, Away);

        // With damage 1, a touch takes hp from 10 to 9, updates the enemy's own text and scores 1.
        Play.Touch(enemy.gameObject);
        Assert.Equal(9, enemy.hp);
        Assert.Equal("9", enemy.hpText.text);
        Assert.Equal("1", Play.Text("scoreText"));

        // The kill destroys the enemy, counts it, raises damage from 1 to 6, fills the slider to 1
        // and leaves three effect clones; a frame later the camera is off (0, 0, -10).
        Play.Kill(enemy);
        Assert.True(enemy == null);
        Assert.Equal(1, Play.Player.killAmount);
        Assert.Equal("6", Play.Text("Damage"));
        Assert.Equal(1, Play.Spawner.slider.value);
        Assert.NotNull(Play.Named("StarEffect(Clone)"));
        Assert.NotNull(Play.Named("KillSplash(Clone)"));
        Assert.NotNull(Play.Named("PlusOne(Clone)"));
        Play.Frame();
        Assert.NotEqual(new Vector3(0, 0, -10), Camera.main.transform.position);
    }

    [Fact]
    public void KillsInAChainScoreMore()
    {
        Play.Open();
        Play.Click("GameController StartGame");

        // A first kill reads 3; a second kill right after adds 6, not 3, for 9.
        Play.Kill(Play.Spawn(1, Away));
        Assert.Equal("3", Play.Text("scoreText"));
        Play.Kill(Play.Spawn(1, Away));
        Play.Wait(0.2f);
        Assert.Equal("9", Play.Text("scoreText"));
    }

    [Fact]
    public void ChainTiersAddSmokeThenFireAndEndAfterFiveSeconds()
    {
        Play.Open();
        // No enemy of the game's own may reach the base in the seconds this takes.
        Play.StartQuietRun();
        GameObject standard = Play.Player.StandartEffect;
        // Totals after each kill; the gains are 3, 6, 9, 12, 15 and 15, so the chain bonus stops
        // rising at the fifth kill.
        int[] scores = { 3, 9, 18, 30, 45, 60 };

        for (int kill = 0; kill < 6; kill++)
        {
            Play.Kill(Play.Spawn(1, Away));
            Play.Wait(0.2f);
            Assert.Equal(scores[kill].ToString(), Play.Text("scoreText"));
            if (kill == 2)
            {
                Assert.False(standard.activeSelf);
                Assert.NotNull(Play.Named("Smoke(Clone)"));
            }
            if (kill == 3)
            {
                Assert.Null(Play.Named("Smoke(Clone)"));
                Assert.NotNull(Play.Named("Fire(Clone)"));
                Assert.Equal(1, Play.Field<AudioSource>(Play.Player, "Fire").plays);
            }
        }

        // The last kill was 0.2 s earlier, so 4.7 s have passed and the chain still holds; at 6.2
        // s it has ended.
        Play.Wait(4.5f);
        Assert.False(standard.activeSelf);
        Play.Wait(1.5f);
        Assert.True(standard.activeSelf);
        Assert.Null(Play.Named("Fire(Clone)"));
    }

    [Fact]
    public void PickupsGiveDamageAndCoinsAndWallsSound()
    {
        Play.Open();
        Play.Click("GameController StartGame");

        // A fresh run holds exactly one PlusDamage and one Coin, so Single fails if either count
        // changes.
        Play.Touch(GameObject.FindGameObjectsWithTag("PlusDamage").Single());
        Assert.Equal("2", Play.Text("Damage"));
        Assert.Equal("1", Play.Text("scoreText"));
        Assert.Empty(GameObject.FindGameObjectsWithTag("PlusDamage"));
        Assert.Equal(1, Play.Field<AudioSource>(Play.Player, "DamageBoostSound").plays);

        Play.Touch(GameObject.FindGameObjectsWithTag("Coin").Single());
        Assert.Equal("1", Play.Text("coinText"));
        Assert.Empty(GameObject.FindGameObjectsWithTag("Coin"));

        // A chest survives two touches that take coins from 1 to 3; Touch steps away first, so
        // each touch is a new contact.
        GameObject chest = Object.Instantiate(Play.Spawner.chest, new Vector3(0, -2.45f), Quaternion.identity);
        Play.Touch(chest);
        Play.Touch(chest);
        Assert.Equal("3", Play.Text("coinText"));
        Assert.True(chest != null);
        Assert.Equal("TakeShot", chest.GetComponent<Animator>().lastTrigger);

        Play.Touch(GameObject.FindGameObjectsWithTag("Barrier").First());
        Assert.Equal(1, Play.Field<AudioSource>(Play.Player, "BarrierSound").plays);
    }

    [Fact]
    public void AnEnemyAtTheBaseEndsTheRunAndBanksIt()
    {
        Play.Open();
        Play.Click("GameController StartGame");
        Play.Touch(GameObject.FindGameObjectsWithTag("Coin").Single());
        Play.Touch(GameObject.FindGameObjectsWithTag("PlusDamage").Single());

        // No extra frame is needed: this spawn ends the run and banks score 1, coins 1 and damage
        // 2, with the interstitial counter at 1.
        Play.Spawn(1, new Vector3(0, 1.2f));

        Assert.True(Play.GC.isDead);
        Assert.Equal(0, Time.timeScale);
        Assert.Equal("1", Play.Text("scoreindead"));
        Assert.Equal("1", Play.Text("bestscoreindead"));
        Assert.Equal("1", Play.Text("stageindead"));
        Assert.Equal(1, PlayerPrefs.GetInt("Score"));
        Assert.Equal(1, PlayerPrefs.GetInt("Coins"));
        Assert.Equal("2", PlayerPrefs.GetString("PlayerDamage"));
        Assert.True(Play.GC.plusCoinsInDieMenu.activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("Interstitial"));
        Assert.Equal("Rip", Play.Player.PlayerAnimator.lastTrigger);
    }

    [Fact]
    public void ReviveBlastsEnemiesAwayAndPutsThePlayerBack()
    {
        Play.Open();
        Play.Click("GameController StartGame");
        // The first spawn ends the run; the second sits at the side. The player gets a position
        // and speed so the revive's reset shows.
        Enemy near = Play.Spawn(1, new Vector3(0, 1.2f));
        Enemy side = Play.Spawn(1, new Vector3(3, 0));
        Play.Player.transform.position = new Vector3(2, 2);
        Play.Player.playerRB.velocity = new Vector2(3, 3);

        // Resurrect pushes enemies away from the centre: the upper one upward, the side one
        // sideways, and 0.3 s later the upper one is past y 2.
        Play.Click("GameController Resurrect");

        Assert.False(Play.GC.isDead);
        Assert.Equal(1, Time.timeScale);
        Assert.True(near.GetComponent<Rigidbody2D>().velocity.y > 5);
        Assert.True(side.GetComponent<Rigidbody2D>().velocity.x > 5);
        Assert.Equal(Vector3.zero, Play.Player.transform.position);
        Assert.Equal(0, Play.Player.playerRB.velocity.magnitude);
        Assert.True(Play.Player.GetComponent<TrailRenderer>().enabled);
        Play.Wait(0.3f);
        Assert.True(near.transform.position.y > 2);
    }

    /// <summary>A run that dies holding 1 coin, revives, and picks up 2 more.</summary>
    static void DieWithOneCoinThenReviveAndEarnTwo()
    {
        Play.Open();
        Play.Click("GameController StartGame");
        // PlusCoin is called directly, so the counts come only from these calls: 1 held at the
        // death, 2 gained after the revive.
        Play.GC.PlusCoin(1);
        Play.Spawn(1, new Vector3(0, 1.2f));
        Play.Click("GameController Resurrect");
        Play.GC.PlusCoin(2);
    }

    [Fact]
    public void ASecondDeathBanksOnlyNewCoinsAndThereIsOneRevive()
    {
        DieWithOneCoinThenReviveAndEarnTwo();
        // The first death banked 1; the second adds only the 2 earned since, for 3, rather than
        // banking the 1 again.
        Assert.Equal(1, PlayerPrefs.GetInt("Coins"));

        Play.Spawn(1, new Vector3(0, -1.2f));
        Assert.Equal(3, PlayerPrefs.GetInt("Coins"));

        // A second Resurrect leaves the run dead and frozen, so a run gets one revive.
        Play.Click("GameController Resurrect");
        Assert.True(Play.GC.isDead);
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void RestartInPauseAfterAReviveBanksOnlyNewCoins()
    {
        DieWithOneCoinThenReviveAndEarnTwo();

        Play.Click("GameController Pause");
        Play.Click("GameController restartInPause");

        Assert.Equal(3, PlayerPrefs.GetInt("Coins"));
    }

    [Fact]
    public void PauseFreezesAndRestartsKeepProgress()
    {
        Play.Open();
        Play.Click("GameController StartGame");
        Play.Touch(GameObject.FindGameObjectsWithTag("Coin").Single());

        Play.Click("GameController Pause");
        Assert.Equal(0, Time.timeScale);
        Assert.True(Play.Field<GameObject>(Play.GC, "pausePanel").activeSelf);
        Play.Click("GameController Pause");
        Assert.Equal(1, Time.timeScale);
        Assert.False(Play.Field<GameObject>(Play.GC, "pausePanel").activeSelf);

        Play.Click("GameController Pause");
        // restartInPause banks the coin, keeps damage at 1, counts one interstitial and returns to
        // the menu; a later restart keeps the coin and runs time at 1.
        Play.Click("GameController restartInPause");
        Play.Frame();
        Assert.False(Play.GC.startGame);
        Assert.Equal(1, PlayerPrefs.GetInt("Interstitial"));
        Assert.Equal("1", PlayerPrefs.GetString("PlayerDamage"));
        Assert.Equal("1", Play.Text("coinsInMenu"));

        Play.Click("GameController restart");
        Play.Frame();
        Assert.Equal("1", Play.Text("coinsInMenu"));
        Assert.Equal(1, Time.timeScale);
    }
}
