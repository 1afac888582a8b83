// Stand-in for the Unity engine (not the real one): the host's side of it. A host registers scene
// builders, loads a scene, feeds input and runs one frame at a time; it reads what was printed,
// drawn and counted. The engine's own loop and scene files are not rebuilt.
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameStep = 0.02f;

        public static System.IO.TextWriter Out = System.Console.Out;
        public static readonly List<string> Lines = new List<string>();
        public static int ErrorCount { get; private set; }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static bool building;
        private static int pendingLevel = -1;
        private static readonly Dictionary<int, System.Action> scenes = new Dictionary<int, System.Action>();
        private static readonly List<KeyCode> tapped = new List<KeyCode>();
        private static readonly Dictionary<System.Type, Dictionary<string, MethodInfo[]>> methods = new Dictionary<System.Type, Dictionary<string, MethodInfo[]>>();
        private static readonly Dictionary<FieldInfo, object> statics = new Dictionary<FieldInfo, object>();

        // Prints a line as the engine's console would, and keeps it for the host to read.
        public static void Print(string line)
        {
            Lines.Add(line);
            Out.WriteLine(line);
        }

        internal static void Error(string line)
        {
            ErrorCount++;
            Print(line);
        }

        public static void Scene(int index, System.Action build)
        {
            scenes[index] = build;
        }

        // The active objects of the loaded scene, in the order they were made.
        public static List<GameObject> SceneObjects()
        {
            return objects.FindAll(go => go.activeInHierarchy);
        }

        // What OnGUI drew in the last frame, one line a call.
        public static List<string> Drawn()
        {
            return new List<string>(GUI.lastFrame);
        }

        // Takes an object out of the scene and keeps it as a prefab for Instantiate.
        public static void Prefab(GameObject go)
        {
            go.isPrefab = true;
            objects.Remove(go);
            foreach (Transform child in go.transform.children)
            {
                Prefab(child.gameObject);
            }
        }

        public static void SetScreen(int width, int height)
        {
            Screen.width = width;
            Screen.height = height;
        }

        public static void SetPlayerPrefsFile(string path)
        {
            PlayerPrefs.Open(path);
        }

        // Starts afresh: no objects, the game's static fields back at their first values, time,
        // input and random numbers as at a new start.
        public static void Reset(Assembly game, int seed)
        {
            System.Globalization.CultureInfo.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
            foreach (GameObject go in objects)
            {
                MarkDestroyed(go);
            }
            objects.Clear();
            destroyQueue.Clear();
            pendingLevel = -1;
            tapped.Clear();
            Physics.Clear();
            GUI.Clear();
            Input.Clear();
            Time.Clear();
            Lines.Clear();
            ErrorCount = 0;
            Random.InitState(seed);
            Application.loadedLevel = -1;
            foreach (System.Type type in game.GetTypes())
            {
                if (type.ContainsGenericParameters)
                {
                    continue;
                }
                foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsLiteral || field.IsInitOnly)
                    {
                        continue;
                    }
                    if (statics.ContainsKey(field))
                    {
                        field.SetValue(null, statics[field]);
                    }
                    else
                    {
                        statics[field] = field.GetValue(null);
                    }
                }
            }
        }

        // Unloads the scene (all but DontDestroyOnLoad objects), builds scene index, then wakes it.
        public static void Load(int index)
        {
            pendingLevel = -1;
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.transform.root.gameObject.keepOnLoad)
                {
                    MarkDestroyed(go);
                    objects.Remove(go);
                }
            }
            destroyQueue.Clear();
            Physics.Clear();
            Application.loadedLevel = index;
            Print("scene " + index);
            System.Action build;
            if (!scenes.TryGetValue(index, out build))
            {
                Error("Level " + index + " couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            building = true;
            try
            {
                build();
            }
            finally
            {
                building = false;
            }
            AwakeAll();
        }

        internal static void LoadLevel(int index)
        {
            pendingLevel = index;
        }

        // One frame: Awake for newly active behaviours, Start before a behaviour's first Update,
        // physics and triggers, Update, OnGUI, then the frame's destroys and a requested load.
        public static void Frame()
        {
            foreach (KeyCode key in tapped)
            {
                Input.Release(key);
            }
            tapped.Clear();
            Time.Step();
            AwakeAll();
            foreach (MonoBehaviour b in Behaviours())
            {
                if (!b.started && b.awoken && Runs(b))
                {
                    b.started = true;
                    Call(b, "Start", null);
                }
            }
            // Physics steps once a frame, and no FixedUpdate or LateUpdate is ever sent. Unity, by
            // contrast, calls FixedUpdate on its fixed timestep and LateUpdate after every Update.
            Physics.Step(Time.deltaTime);
            foreach (MonoBehaviour b in Behaviours())
            {
                if (b.started && Runs(b))
                {
                    Call(b, "Update", null);
                }
            }
            // OnGUI runs twice, as for the engine's input event and then its repaint: a button
            // returns true and typed text arrives in the first pass, the second one is drawn.
            for (int pass = 0; pass < 2; pass++)
            {
                GUI.BeginFrame(pass == 0);
                foreach (MonoBehaviour b in Behaviours())
                {
                    if (b.started && Runs(b))
                    {
                        Call(b, "OnGUI", null);
                    }
                }
            }
            GUI.EndFrame();
            Input.EndFrame();
            foreach (Object o in destroyQueue.ToArray())
            {
                GameObject go = o as GameObject;
                if (go != null)
                {
                    if (go.transform.parent != null)
                    {
                        go.transform.parent.children.Remove(go.transform);
                    }
                    MarkDestroyed(go);
                }
                else
                {
                    Component c = (Component)o;
                    c.gameObject.components.Remove(c);
                    c.destroyed = true;
                }
            }
            destroyQueue.Clear();
            objects.RemoveAll(go => go.destroyed);
            if (pendingLevel >= 0)
            {
                Load(pendingLevel);
            }
        }

        public static void Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                Frame();
            }
        }

        public static void KeyDown(KeyCode key)
        {
            Input.Press(key);
        }

        public static void KeyUp(KeyCode key)
        {
            Input.Release(key);
        }

        // Pressed for this frame, released on the next.
        public static void Tap(KeyCode key)
        {
            Input.Press(key);
            tapped.Add(key);
        }

        // The text arrives as Input.inputString, and its letter, digit and space keys are tapped.
        public static void Type(string text)
        {
            Input.inputString = text;
            foreach (char ch in text.ToUpperInvariant())
            {
                KeyCode key = KeyCode.None;
                if (ch >= 'A' && ch <= 'Z')
                {
                    key = KeyCode.A + (ch - 'A');
                }
                else if (ch >= '0' && ch <= '9')
                {
                    key = KeyCode.Alpha0 + (ch - '0');
                }
                else if (ch == ' ')
                {
                    key = KeyCode.Space;
                }
                if (key != KeyCode.None && !tapped.Contains(key))
                {
                    Tap(key);
                }
            }
        }

        // Pixels, origin at the bottom left of the screen.
        public static void Mouse(float x, float y)
        {
            Input.mousePosition = new Vector3(x, y, 0);
        }

        internal static bool Runs(MonoBehaviour b)
        {
            return !b.destroyed && b.enabled && b.gameObject.activeInHierarchy && !b.gameObject.isPrefab;
        }

        private static List<MonoBehaviour> Behaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in objects.ToArray())
            {
                foreach (Component c in go.components.ToArray())
                {
                    MonoBehaviour b = c as MonoBehaviour;
                    if (b != null)
                    {
                        list.Add(b);
                    }
                }
            }
            return list;
        }

        private static void AwakeAll()
        {
            foreach (MonoBehaviour b in Behaviours())
            {
                // Runs requires the behaviour to be enabled, so a disabled one gets no Awake here.
                // Unity sends Awake to a disabled script on an active object too.
                if (!b.awoken && Runs(b))
                {
                    Awake(b);
                }
            }
        }

        internal static void Awake(MonoBehaviour b)
        {
            b.awoken = true;
            Call(b, "Awake", null);
        }

        private static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            foreach (Component c in go.components)
            {
                c.destroyed = true;
            }
            foreach (Transform child in go.transform.children)
            {
                MarkDestroyed(child.gameObject);
            }
        }

        // Finds the method a message reaches: one taking the value, or one taking nothing.
        private static MethodInfo Find(System.Type type, string name, object value, bool hasValue)
        {
            Dictionary<string, MethodInfo[]> byName;
            if (!methods.TryGetValue(type, out byName))
            {
                byName = new Dictionary<string, MethodInfo[]>();
                methods[type] = byName;
            }
            MethodInfo[] found;
            if (!byName.TryGetValue(name, out found))
            {
                List<MethodInfo> list = new List<MethodInfo>();
                for (System.Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name == name && m.GetParameters().Length <= 1)
                        {
                            list.Add(m);
                        }
                    }
                }
                found = list.ToArray();
                byName[name] = found;
            }
            foreach (MethodInfo m in found)
            {
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 1 && hasValue && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value)))
                {
                    return m;
                }
            }
            foreach (MethodInfo m in found)
            {
                if (m.GetParameters().Length == 0)
                {
                    return m;
                }
            }
            return null;
        }

        // Calls name on the behaviour if it has it; an exception is printed and the frame goes on.
        internal static bool Call(MonoBehaviour b, string name, object value)
        {
            MethodInfo m = Find(b.GetType(), name, value, value != null);
            if (m == null)
            {
                return false;
            }
            try
            {
                m.Invoke(b, m.GetParameters().Length == 1 ? new object[] { value } : null);
            }
            catch (TargetInvocationException e)
            {
                System.Exception inner = e.InnerException ?? e;
                string where = "";
                System.Diagnostics.StackTrace trace = new System.Diagnostics.StackTrace(inner, false);
                if (trace.FrameCount > 0 && trace.GetFrame(0).GetMethod() != null)
                {
                    MethodBase at = trace.GetFrame(0).GetMethod();
                    where = " (at " + at.DeclaringType?.Name + "." + at.Name + ")";
                }
                // Unity logs an exception with its full stack trace. This prints one line with
                // only the type, the message and the topmost method, and counts it in ErrorCount.
                Error(inner.GetType().Name + ": " + inner.Message + where);
            }
            return true;
        }

        // Messages are not sent to inactive objects.
        internal static bool Send(GameObject go, string name, object value, bool hasValue)
        {
            bool received = false;
            if (!go.activeInHierarchy)
            {
                return false;
            }
            foreach (Component c in go.components.ToArray())
            {
                MonoBehaviour b = c as MonoBehaviour;
                if (b == null || b.destroyed)
                {
                    continue;
                }
                MethodInfo m = Find(b.GetType(), name, value, hasValue);
                if (m != null)
                {
                    received = true;
                    Call(b, name, m.GetParameters().Length == 1 ? value : null);
                }
            }
            return received;
        }

        // Copies an object with its children and components. Fields of the copies that point at
        // the original's own parts point at the copy's; Awake runs on the copy.
        internal static Object Clone(Object original, Vector3? position)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            bool wasBuilding = building;
            building = true;
            GameObject copy = CopyTree(source, map);
            building = wasBuilding;
            copy.name = source.name + "(Clone)";
            foreach (Object o in map.Values)
            {
                Component c = o as Component;
                if (c == null)
                {
                    continue;
                }
                for (System.Type t = c.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        Object value = f.GetValue(c) as Object;
                        Object mapped;
                        if (!ReferenceEquals(value, null) && map.TryGetValue(value, out mapped))
                        {
                            f.SetValue(c, mapped);
                        }
                    }
                }
            }
            copy.transform.position = position ?? source.transform.position;
            if (!building)
            {
                // Unity runs Awake on an active clone before Instantiate returns. Here that
                // happens only outside scene building, and AwakeAll then also wakes every other
                // behaviour not yet woken.
                AwakeAll();
            }
            return map[original];
        }

        private static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name);
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.active = source.active;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.eulerAngles = source.transform.eulerAngles;
            foreach (Component c in source.components)
            {
                if (c is Transform)
                {
                    continue;
                }
                Component made = (Component)System.Activator.CreateInstance(c.GetType(), true);
                for (System.Type t = c.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        // Every instance field is copied, private ones included, whereas Unity's
                        // Instantiate carries over only serialized fields.
                        f.SetValue(made, f.GetValue(c));
                    }
                }
                MonoBehaviour b = made as MonoBehaviour;
                if (b != null)
                {
                    b.awoken = false;
                    b.started = false;
                }
                made.gameObject = copy;
                copy.components.Add(made);
                map[c] = made;
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = CopyTree(child.gameObject, map);
                Vector3 offset = child.localPosition;
                childCopy.transform.parent = copy.transform;
                childCopy.transform.localPosition = offset;
            }
            return copy;
        }
    }
}
