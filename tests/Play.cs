using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives the game through the host, as the start command does: one command a call.
/// </summary>
static class Play
{
    public static string PrefsFile;

    // A new start with a fresh PlayerPrefs file holding the given KEY=VALUE lines.
    public static void Start(params string[] prefs)
    {
        PrefsFile = Path.Combine(Path.GetTempPath(), "game-tests-" + System.Guid.NewGuid().ToString("N") + ".txt");
        File.WriteAllLines(PrefsFile, prefs);
        Restart();
    }

    // Starts again on the same PlayerPrefs file.
    public static void Restart()
    {
        Engine.Out = TextWriter.Null;
        Host.Start(PrefsFile);
    }

    public static void Do(params string[] commands)
    {
        foreach (string command in commands)
        {
            Host.Command(command);
        }
    }

    // From the title screen into the first room under the name Ada.
    public static void EnterFirstRoom()
    {
        Do("mouse 600 144", "click", "type Ada", "mouse 512 384", "click", "wait 2");
    }

    public static List<string> Output
    {
        get { return Engine.Lines; }
    }

    public static List<string> Drawn
    {
        get { return Engine.Drawn(); }
    }

    public static Dictionary<string, string> Prefs()
    {
        return File.ReadAllLines(PrefsFile).Where(l => l.Contains('=')).ToDictionary(l => l.Substring(0, l.IndexOf('=')), l => l.Substring(l.IndexOf('=') + 1));
    }

    public static T Get<T>(string name) where T : Component
    {
        return GameObject.Find(name).GetComponent<T>();
    }

    public static Character Hero()
    {
        return Get<Character>("PlayerCharacter");
    }

    public static Vector3 At(string name)
    {
        return GameObject.Find(name).transform.position;
    }

    // Sets an object's place directly, as a shortcut past the room's hazards.
    public static void Put(string name, float x, float y, float z = 0)
    {
        GameObject.Find(name).transform.position = new Vector3(x, y, z);
    }

    // Opens the console, types the command and runs it.
    public static void Console(string command)
    {
        Do("tap backquote", "type " + command, "tap return");
    }

    // A private field of the game's, read for what the screen would show (a sprite, a sound).
    public static T Field<T>(object o, string name)
    {
        for (System.Type t = o.GetType(); t != null; t = t.BaseType)
        {
            System.Reflection.FieldInfo f = t.GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public);
            if (f != null)
            {
                return (T)f.GetValue(o);
            }
        }
        throw new System.ArgumentException(name);
    }
}
