// Stand-in for the Unity engine (not the real one): the immediate-mode GUI, GUI text, materials,
// renderers and the orthographic camera. Nothing is drawn on a screen: every GUI call of a frame
// is recorded so the host can print what the screen shows.
using System.Collections.Generic;

namespace UnityEngine
{
    public class GUIStyle
    {
        public string name = "";
    }

    public class GUIContent
    {
        public string text = "";
    }

    public class Texture : Object
    {
        public Texture(string name)
        {
            this.name = name;
        }
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Vector2 mainTextureOffset = Vector2.zero;

        public Material(string name)
        {
            this.name = name;
        }

        /// <summary>
        /// Only "_Color" reaches the color field; every other property name is dropped here, while
        /// Unity sets that shader property on the material.
        /// </summary>
        public void SetColor(string propertyName, Color color)
        {
            if (propertyName == "_Color")
            {
                this.color = color;
            }
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class GUIText : Behaviour
    {
        public string text = "";
        public Vector2 pixelOffset = Vector2.zero;
        public Material material;
    }

    public static class GUI
    {
        internal static List<string> lastFrame = new List<string>();
        private static List<string> drawn = new List<string>();
        private static string nextName;
        private static string focused;
        private static int controlIndex;
        private static bool events;

        internal static void Clear()
        {
            lastFrame = new List<string>();
            drawn = new List<string>();
            nextName = null;
            focused = null;
        }

        internal static void BeginFrame(bool eventPass)
        {
            events = eventPass;
            drawn = new List<string>();
            controlIndex = 0;
        }

        internal static void EndFrame()
        {
            lastFrame = drawn;
        }

        // GUI rects measure y from the top of the screen, the mouse from the bottom.
        private static Vector2 Mouse()
        {
            return new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
        }

        private static string Place(Rect r)
        {
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:0},{1:0} {2:0}x{3:0}", r.x, r.y, r.width, r.height);
        }

        private static string Named()
        {
            string id = nextName ?? "#" + controlIndex;
            nextName = null;
            controlIndex++;
            return id;
        }

        // True in the event pass when the left button is released over the button.
        public static bool Button(Rect position, GUIContent content, GUIStyle style)
        {
            Named();
            drawn.Add("button " + (style != null ? style.name : "") + " " + Place(position));
            // Any left-button release over the rect during the event pass counts as a click, even
            // if the press began elsewhere; Unity only reports a click whose press also started on
            // the button.
            return events && Input.GetMouseButtonUp(0) && position.Contains(Mouse());
        }

        // Returns the text plus what was typed while the field has keyboard focus (in the event
        // pass), cut to maxLength. A press inside the field gives it focus.
        public static string TextArea(Rect position, string text, int maxLength, GUIStyle style)
        {
            string id = Named();
            if (Input.GetMouseButtonDown(0) && position.Contains(Mouse()))
            {
                focused = id;
            }
            if (focused == id && events)
            {
                foreach (char ch in Input.inputString)
                {
                    if (ch == '\b')
                    {
                        text = text.Length > 0 ? text.Substring(0, text.Length - 1) : text;
                    }
                    else
                    {
                        text += ch;
                    }
                }
            }
            if (maxLength >= 0 && text.Length > maxLength)
            {
                text = text.Substring(0, maxLength);
            }
            drawn.Add("text " + (style != null ? style.name : "") + " " + Place(position) + " \"" + text + "\"" + (focused == id ? " (focused)" : ""));
            return text;
        }

        public static string TextArea(Rect position, string text, GUIStyle style)
        {
            return TextArea(position, text, -1, style);
        }

        public static void Box(Rect position, Texture image, GUIStyle style)
        {
            Named();
            drawn.Add("box " + (image != null ? image.name : "") + " " + Place(position));
        }

        public static void SetNextControlName(string name)
        {
            nextName = name;
        }

        public static void FocusControl(string name)
        {
            focused = name;
        }
    }

    // Orthographic, looking along +z; orthographicSize is half the screen height in world units.
    public class Camera : Behaviour
    {
        public float orthographicSize = 64;

        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.objects)
                {
                    Camera c = go.GetComponent(typeof(Camera)) as Camera;
                    // The component's enabled flag is never checked here, while Unity's
                    // Camera.main returns only an enabled camera tagged MainCamera.
                    if (c != null && go.CompareTag("MainCamera") && go.activeInHierarchy)
                    {
                        return c;
                    }
                }
                return null;
            }
        }

        public static Camera mainCamera
        {
            get { return main; }
        }

        private float UnitsPerPixel
        {
            get { return 2 * orthographicSize / Screen.height; }
        }

        /// <summary>
        /// The camera's rotation is never read, so this holds only for an unrotated camera; Unity
        /// maps through the camera's full transform.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 eye = transform.position;
            return new Vector3(eye.x + (position.x - Screen.width / 2f) * UnitsPerPixel, eye.y + (position.y - Screen.height / 2f) * UnitsPerPixel, eye.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 eye = transform.position;
            return new Vector3((position.x - eye.x) / UnitsPerPixel + Screen.width / 2f, (position.y - eye.y) / UnitsPerPixel + Screen.height / 2f, position.z - eye.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, 0)), Vector3.forward);
        }
    }
}
