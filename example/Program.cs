using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Runs the Title scene on the engine stand-in as a player would: opens the slot list, closes it,
/// starts a new game, and prints what the screen shows and which scene loads.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        Host.SetPrefsFile(args.Length > 0 ? args[0] : "example.prefs");
        Host.RegisterScene("Title", () => TitleScene.Build());
        Application.LoadLevel("Title");
        Host.Step();
        Host.Run(0.1f);
        Show("Title");

        Move("Vertical", -1);
        Move("Vertical", -1);
        Tap("Submit");
        Show("Load Game");

        Tap("Cancel");
        Move("Vertical", 1);
        Move("Vertical", 1);
        Tap("Submit");
        Console.WriteLine("Scene loaded: " + Application.loadedLevelName);
    }

    static void Tap(string button)
    {
        Host.Press(button);
        Host.Step();
        Host.Release(button);
        Host.Step();
    }

    static void Move(string axis, float value)
    {
        Host.SetAxis(axis, value);
        Host.Step();
        Host.SetAxis(axis, 0);
        Host.Step();
    }

    static void Show(string what)
    {
        Console.WriteLine("== " + what + " ==");
        foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>().Where(t => t.gameObject.activeInHierarchy))
            Console.WriteLine("  " + text.transform.parent?.name + ": " + text.text);
        Console.WriteLine("  selected: " + EventSystem.current.currentSelectedGameObject?.name);
    }
}
