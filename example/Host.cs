/*
 * Plays Unity's part for the game: loads the scene through the engine stand-in, runs frames at 60
 * a second and carries out typed commands (button presses, drags, taps, waits) as a player would.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Host
{
    const float FrameTime = 1 / 60f;
    /// <summary>Where the pointer is; commands move it, and each frame reads it.</summary>
    public static Vector3 pointer;

    /// <summary>Opens the game: registers the scene builder and loads scene 0.</summary>
    public static void Start()
    {
        Engine.Scenes.Clear();
        Engine.Scenes.Add(GameScene.Build);
        SceneManager.LoadScene(0);
        Frame(false);
    }

    /// <summary>Runs one frame with the pointer where it is, pressed or not.</summary>
    public static void Frame(bool pressed)
    {
        Input.Set(pointer, pressed);
        Engine.Frame(FrameTime);
    }

    public static void Execute(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        float[] numbers = words.Skip(1).Select(w => float.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : float.NaN).ToArray();
        switch (words.FirstOrDefault())
        {
            case null:
                return;
            case "click" when words.Length == 3:
                Click(words[1], words[2], null);
                return;
            case "click" when words.Length == 4 && int.TryParse(words[3], out int argument):
                Click(words[1], words[2], argument);
                return;
            case "drag" when numbers.Length == 4:
                pointer = new Vector3(numbers[0], numbers[1]);
                Frame(true);
                for (int i = 1; i <= 5; i++)
                {
                    pointer = new Vector3(numbers[0] + (numbers[2] - numbers[0]) * i / 5, numbers[1] + (numbers[3] - numbers[1]) * i / 5);
                    Frame(true);
                }
                Frame(true);
                Frame(false);
                return;
            case "tap" when numbers.Length == 2:
                pointer = new Vector3(numbers[0], numbers[1]);
                Frame(true);
                Frame(false);
                return;
            case "wait" when numbers.Length == 1:
                for (int i = 0; i < Math.Round(numbers[0] / FrameTime); i++)
                {
                    Frame(false);
                }
                return;
            case "show":
                Show();
                return;
        }
        Console.WriteLine("Unknown command: " + line);
    }

    /// <summary>A button press: calls the public method on the scene's component of that class.</summary>
    static void Click(string component, string method, int? argument)
    {
        Type type = typeof(GameController).Assembly.GetType(component);
        UnityEngine.Object target = type == null ? null : UnityEngine.Object.FindObjectOfType(type);
        MethodInfo call = type?.GetMethod(method, BindingFlags.Public | BindingFlags.Instance);
        if (target == null || call == null || call.GetParameters().Length != (argument.HasValue ? 1 : 0))
        {
            Console.WriteLine("Unknown button: " + component + " " + method);
            return;
        }
        try
        {
            call.Invoke(target, argument.HasValue ? new object[] { argument.Value } : null);
        }
        catch (TargetInvocationException e)
        {
            // As in Unity, a button's error is logged and the game goes on.
            Console.Error.WriteLine(e.InnerException);
        }
    }

    /// <summary>Prints what a player would see: texts, objects made in play, animations and sounds.</summary>
    static void Show()
    {
        var active = Engine.Active();
        foreach (GameObject go in active.Where(go => go.GetComponent<Text>() != null))
        {
            Console.WriteLine("text " + go.name + ": " + go.GetComponent<Text>().text);
        }
        Console.WriteLine("player at " + UnityEngine.Object.FindObjectOfType<Player>().transform.position);
        foreach (GameObject go in active.Where(go => go.name.EndsWith("(Clone)")))
        {
            Console.WriteLine("made " + go.name + " at " + go.transform.position);
        }
        foreach (GameObject go in active.Where(go => go.GetComponent<Animator>()?.lastTrigger != null))
        {
            Console.WriteLine("animation " + go.name + ": " + go.GetComponent<Animator>().lastTrigger);
        }
        foreach (GameObject go in active.Where(go => go.GetComponent<AudioSource>() != null))
        {
            Console.WriteLine("sound " + go.name + ": played " + go.GetComponent<AudioSource>().plays + " times");
        }
    }
}
