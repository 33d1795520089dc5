/*
 * Test helper: opens the host's scene with fresh saved progress and drives it with the same
 * commands, input and frames that the host uses.
 */
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

static class Play
{
    /// <summary>A fresh start: no saved progress (or only the given stage) and an unpaid store.</summary>
    public static void Open(int stage = 0)
    {
        PlayerPrefs.DeleteAll();
        UnityPurchasing.PaidForTests = false;
        if (stage > 0)
        {
            PlayerPrefs.SetInt("StageNum", stage);
        }
        Host.Start();
    }

    public static GameController GC => Object.FindObjectOfType<GameController>();
    public static MobSpawner Spawner => Object.FindObjectOfType<MobSpawner>();
    public static Player Player => Object.FindObjectOfType<Player>();

    public static void Click(string button) => Host.Execute("click " + button);
    public static void Wait(float seconds) => Host.Execute("wait " + seconds.ToString(CultureInfo.InvariantCulture));
    public static void Frame() => Host.Frame(false);

    /// <summary>One frame with the pointer at a screen point.</summary>
    public static void Pointer(float x, float y, bool pressed)
    {
        Host.pointer = new Vector3(x, y);
        Host.Frame(pressed);
    }

    public static GameObject Named(string name) => Engine.Active().FirstOrDefault(go => go.name == name);
    public static string Text(string name) => Named(name).GetComponent<Text>().text;

    /// <summary>A field the scene wires, private ones too.</summary>
    public static T Field<T>(object target, string name) =>
        (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(target);

    /// <summary>The spawner's next enemy, put at a point, past its Start, with the given hp.</summary>
    public static Enemy Spawn(double hp, Vector3 at)
    {
        Spawner.SpawnEnemy();
        Enemy enemy = Spawner._base.enemys.Last().GetComponent<Enemy>();
        enemy.transform.position = at;
        Frame();
        enemy.hp = hp;
        return enemy;
    }

    /// <summary>The player leaves whatever it touches, then lands on the target for a frame.</summary>
    public static void Touch(GameObject target)
    {
        Player.transform.position = new Vector3(4.5f, -8.5f);
        Frame();
        Player.transform.position = target.transform.position;
        Frame();
    }

    /// <summary>Starts a run in which the game spawns no enemy of its own.</summary>
    public static void StartQuietRun()
    {
        Spawner.delayMin = Spawner.delayMax = 1000;
        Click("GameController StartGame");
    }

    public static void Kill(Enemy enemy)
    {
        enemy.hp = 1;
        Touch(enemy.gameObject);
    }
}
