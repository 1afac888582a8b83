/*
 * Runs the game from text commands: Main passes the optional prefs path to Start, then hands each
 * standard-input line to Command until input ends. Start must come first. It registers the scene
 * builders, resets the engine with a fixed seed, sets the screen, prefs file and gravity, and only
 * then loads scene 0. Command splits a line into a case-blind verb and its argument. Input verbs
 * become engine key, mouse or text input and run the frames that let the game see it, while show
 * runs no frame and prints Show's snapshot.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The host: what the engine and its scene files would do. It starts the game at scene 0, then
/// reads commands, one a line, each feeding input and running frames; `show` prints the scene.
/// </summary>
public static class Host
{
    public const int Seed = 1;

    public static void Start(string prefsFile)
    {
        Scenes.Register();
        // Passing the game's assembly lets Reset return every mutable static field of the game to
        // its first value, and the fixed Seed makes random numbers repeat, so the same commands
        // give the same output.
        Engine.Reset(typeof(Map).Assembly, Seed);
        Engine.SetScreen(1024, 768);
        Engine.SetPlayerPrefsFile(prefsFile);
        Physics.gravity = new Vector3(0, -200, 0);
        Engine.Load(0);
    }

    public static void Command(string line)
    {
        line = line.Trim();
        // Blank lines and lines starting with # do nothing and run no frame.
        if (line.Length == 0 || line.StartsWith("#"))
        {
            return;
        }
        // The line splits into at most two parts, the verb and everything after it, so "type hello
        // world" gives rest "hello world". The trimmed line is not empty here, so words[0] always
        // exists.
        string[] words = line.Split(' ', 2, System.StringSplitOptions.RemoveEmptyEntries);
        string rest = words.Length > 1 ? words[1].Trim() : "";
        switch (words[0].ToLowerInvariant())
        {
            case "down":
                Keys(rest, Engine.KeyDown);
                break;
            case "up":
                Keys(rest, Engine.KeyUp);
                break;
            case "tap":
                Keys(rest, Engine.Tap);
                break;
            case "type":
                Engine.Type(rest);
                Engine.Frame();
                break;
            case "mouse":
                string[] xy = rest.Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
                float x, y;
                // Both numbers must be present and are read with the invariant culture, so a point
                // is the decimal separator whatever the machine's locale.
                if (xy.Length != 2 || !float.TryParse(xy[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x) || !float.TryParse(xy[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y))
                {
                    Engine.Print("usage: mouse X Y");
                    return;
                }
                Engine.Mouse(x, y);
                Engine.Frame();
                break;
            // click runs two frames, one with the button down and one after it is released, so the
            // game sees the press and the release in different frames.
            case "click":
                Engine.KeyDown(KeyCode.Mouse0);
                Engine.Frame();
                Engine.KeyUp(KeyCode.Mouse0);
                Engine.Frame();
                break;
            case "mousedown":
                Engine.KeyDown(KeyCode.Mouse0);
                Engine.Frame();
                break;
            case "mouseup":
                Engine.KeyUp(KeyCode.Mouse0);
                Engine.Frame();
                break;
            case "wait":
                int n;
                // A negative or non-numeric count is rejected, and wait 0 runs no frames.
                if (!int.TryParse(rest, out n) || n < 0)
                {
                    Engine.Print("usage: wait N");
                    return;
                }
                Engine.Frames(n);
                break;
            case "show":
                foreach (string shown in Show())
                {
                    Engine.Print(shown);
                }
                break;
            default:
                Engine.Print("unknown command: " + words[0]);
                break;
        }
    }

    static void Keys(string name, System.Action<KeyCode> press)
    {
        KeyCode key;
        // Enum.TryParse also accepts a number such as "97" as a KeyCode value, so the int check
        // lets only key names through. Names are case-blind, so "space" works.
        if (!System.Enum.TryParse(name, true, out key) || int.TryParse(name, out _))
        {
            Engine.Print("unknown key: " + name);
            return;
        }
        press(key);
        Engine.Frame();
    }

    // The loaded scene: each active object with its position and game state, the GUI drawn in
    // the last frame, and the GUI texts.
    public static List<string> Show()
    {
        List<string> lines = new List<string>();
        lines.Add("scene " + Application.loadedLevel + ", time scale " + Time.timeScale);
        foreach (GameObject go in Engine.SceneObjects())
        {
            // Each active object gets one line, and the state of every listed component it has is
            // appended in this order, so an object with several of them shows them all.
            string line = "  " + go.name + " " + go.transform.position;
            Character character = go.GetComponent<Character>();
            if (character != null)
            {
                line += " " + character.action + (character.dead ? " dead" : "");
            }
            Trap trap = go.GetComponent<Trap>();
            if (trap != null)
            {
                line += trap.switchedOn ? " on" : " off";
            }
            Prop prop = go.GetComponent<Prop>();
            if (prop != null)
            {
                line += " prop" + (prop.dead ? " dead" : "");
            }
            Button button = go.GetComponent<Button>();
            if (button != null)
            {
                line += button.isEnabled ? " enabled" : " disabled";
            }
            ParticleEmitter emitter = go.GetComponent<ParticleEmitter>();
            if (emitter != null)
            {
                line += " emitted " + emitter.particleCount;
            }
            LineRenderer drawnLine = go.GetComponent<LineRenderer>();
            // A line renderer is shown only while it is enabled and has exactly two points.
            if (drawnLine != null && drawnLine.enabled && drawnLine.positions.Count == 2)
            {
                line += " line " + drawnLine.positions[0] + " to " + drawnLine.positions[1] + " width " + drawnLine.startWidth;
            }
            GUIText text = go.GetComponent<GUIText>();
            if (text != null)
            {
                line += " text \"" + text.text + "\"" + (text.material != null ? " " + text.material.color : "");
            }
            lines.Add(line);
        }
        foreach (string drawn in Engine.Drawn())
        {
            lines.Add("  gui: " + drawn);
        }
        return lines;
    }

    public static void Main(string[] args)
    {
        Start(args.Length > 0 ? args[0] : "playerprefs.txt");
        string line;
        while ((line = System.Console.ReadLine()) != null)
        {
            Command(line);
        }
    }
}
