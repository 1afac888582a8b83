// Stand-in for the Unity engine (not the real one): keys, buttons and mouse fed by the host,
// frame time, screen size, scene loading, saved preferences and the console log.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None,
        Backspace,
        Tab,
        Return,
        Escape,
        Space,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        BackQuote,
        KeypadPlus,
        KeypadMinus,
        KeypadEnter,
        UpArrow,
        DownArrow,
        RightArrow,
        LeftArrow,
        LeftShift,
        RightShift,
        Mouse0,
        Mouse1,
        Mouse2
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; internal set; }
        public static string inputString { get; internal set; } = "";

        internal static void Clear()
        {
            held.Clear();
            down.Clear();
            up.Clear();
            mousePosition = Vector3.zero;
            inputString = "";
        }

        internal static void Press(KeyCode key)
        {
            if (held.Add(key))
            {
                down.Add(key);
            }
        }

        internal static void Release(KeyCode key)
        {
            if (held.Remove(key))
            {
                up.Add(key);
            }
        }

        internal static void EndFrame()
        {
            down.Clear();
            up.Clear();
            inputString = "";
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return down.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return up.Contains(key);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return GetKeyDown(KeyCode.Mouse0 + button);
        }

        public static bool GetMouseButtonUp(int button)
        {
            return GetKeyUp(KeyCode.Mouse0 + button);
        }

        // The project's buttons: Fire1 is the left mouse button, Fire2 the tilde (backquote) key.
        private static KeyCode Button(string buttonName)
        {
            if (buttonName == "Fire1")
            {
                return KeyCode.Mouse0;
            }
            if (buttonName == "Fire2")
            {
                return KeyCode.BackQuote;
            }
            throw new System.ArgumentException("Input Button " + buttonName + " is not setup.");
        }

        public static bool GetButtonDown(string buttonName)
        {
            return GetKeyDown(Button(buttonName));
        }

        public static bool GetButtonUp(string buttonName)
        {
            return GetKeyUp(Button(buttonName));
        }
    }

    public static class Time
    {
        public static float timeScale = 1;
        public static float deltaTime { get; private set; }
        public static float smoothDeltaTime { get; private set; }

        internal static void Clear()
        {
            timeScale = 1;
            deltaTime = 0;
            smoothDeltaTime = 0;
        }

        internal static void Step()
        {
            deltaTime = Engine.FrameStep * timeScale;
            // No smoothing over earlier frames takes place, unlike Unity: smoothDeltaTime simply
            // copies this frame's deltaTime.
            smoothDeltaTime = deltaTime;
        }
    }

    public static class Screen
    {
        public static int width { get; internal set; } = 1024;
        public static int height { get; internal set; } = 768;
    }

    public static class Application
    {
        public static int loadedLevel { get; internal set; } = -1;

        // The scene is loaded at the end of the frame.
        public static void LoadLevel(int index)
        {
            Engine.LoadLevel(index);
        }
    }

    // Kept in a plain text file, one KEY=VALUE line a key; an unset key reads 0 or "".
    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, string> values = new Dictionary<string, string>();
        private static string path;

        internal static void Open(string file)
        {
            path = file;
            values.Clear();
            if (file != null && System.IO.File.Exists(file))
            {
                foreach (string line in System.IO.File.ReadAllLines(file))
                {
                    int at = line.IndexOf('=');
                    if (at > 0)
                    {
                        values[line.Substring(0, at)] = line.Substring(at + 1);
                    }
                }
            }
        }

        public static int GetInt(string key)
        {
            string text;
            int value;
            return values.TryGetValue(key, out text) && int.TryParse(text, out value) ? value : 0;
        }

        public static string GetString(string key)
        {
            string text;
            return values.TryGetValue(key, out text) ? text : "";
        }

        public static void SetInt(string key, int value)
        {
            Set(key, value.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }

        public static void SetString(string key, string value)
        {
            // Line breaks become spaces so each key stays on one line of the file; Unity stores
            // the string unchanged.
            Set(key, value.Replace("\n", " ").Replace("\r", " "));
        }

        private static void Set(string key, string value)
        {
            values[key] = value;
            // Every Set rewrites the whole file at once, whereas Unity keeps changes in memory
            // until Save is called or the application quits.
            if (path != null)
            {
                List<string> lines = new List<string>();
                foreach (KeyValuePair<string, string> pair in values)
                {
                    lines.Add(pair.Key + "=" + pair.Value);
                }
                System.IO.File.WriteAllLines(path, lines);
            }
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Engine.Print("" + message);
        }

        public static void LogError(object message)
        {
            Engine.Error("Error: " + message);
        }
    }
}
