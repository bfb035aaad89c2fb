using System;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>
/// Plays Unity's part: loads a scene built by Scenes, runs frames of a fixed step and turns typed
/// commands into the taps and drags a player would make.
/// </summary>
public static class Player
{
    private const int DRAG_FRAMES = 10;

    public static void Start(string scene, string saveDir)
    {
        Engine.Reset();
        Engine.FixedStep = 1f / 30f;
        Scenes.Register();
        Application.persistentDataPath = Path.GetFullPath(saveDir);
        // Loads the save of this folder's default user.
        User.UserId = "default";
        Engine.LoadScene(scene);
    }

    /// <summary>Runs one command line; returns false when it could not be carried out.</summary>
    public static bool Execute(string line)
    {
        int comment = line.IndexOf('#');
        string[] words = (comment >= 0 ? line.Substring(0, comment) : line).Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return true;
        }
        Engine.Output.WriteLine("> " + string.Join(" ", words));
        float x, y, seconds;
        if (words[0] == "wait" && words.Length == 2 && Number(words[1], out seconds))
        {
            Engine.Run(seconds);
            return true;
        }
        GameObject target = words.Length > 1 ? GameObject.Find(words[1]) : null;
        if (words.Length > 1 && target == null)
        {
            Engine.Output.WriteLine("no object named " + words[1]);
            return false;
        }
        if (words[0] == "show" && words.Length == 2)
        {
            Engine.Output.WriteLine(target.name + ": " + (target.activeInHierarchy ? "shown" : "hidden") + " at " + target.transform.position);
            return true;
        }
        if (words[0] == "tap" && words.Length == 2)
        {
            return Tap(target);
        }
        if (words[0] == "drag" && words.Length == 4 && Number(words[2], out x) && Number(words[3], out y))
        {
            return Drag(target, new Vector3(x, y, 0f));
        }
        Engine.Output.WriteLine("unknown command: " + line.Trim());
        return false;
    }

    /// <summary>What the scene wires to a tap on the object, as an NGUI button would do.</summary>
    private static bool Tap(GameObject target)
    {
        Tap tap = target.GetComponent<Tap>();
        if (!target.activeInHierarchy || tap == null)
        {
            Engine.Output.WriteLine(target.name + " can't be tapped now");
            return false;
        }
        tap.onTap();
        // A tap takes a frame, as it would on a device.
        Engine.Step();
        return true;
    }

    /// <summary>Presses the object, moves the pointer so the object travels to the point, releases it.</summary>
    private static bool Drag(GameObject target, Vector3 to)
    {
        if (!target.activeInHierarchy)
        {
            Engine.Output.WriteLine(target.name + " can't be dragged now");
            return false;
        }
        Vector3 from = Camera.main.WorldToScreenPoint(target.transform.position);
        Vector3 end = Camera.main.WorldToScreenPoint(to);
        Input.mousePosition = from;
        target.SendMessage("OnSelected");
        Engine.Step();
        for (int i = 1; i <= DRAG_FRAMES; i++)
        {
            Input.mousePosition = from + (end - from) * ((float)i / DRAG_FRAMES);
            Engine.Step();
        }
        target.SendMessage("OnDeselected");
        return true;
    }

    private static bool Number(string text, out float value)
    {
        return float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
    }
}

/// <summary>Marks an object as a button: the handler the scene wires to a tap on it.</summary>
public class Tap : MonoBehaviour
{
    public Action onTap;
}
