// Stand-in for the engine's script API: immediate-mode GUI (recorded for the host, nothing is drawn) and textures.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        /// <summary>
        /// Both do nothing in this stub, so pixels are never stored and the texture stays blank,
        /// unlike Unity, where SetPixel writes a pixel and Apply uploads the changes.
        /// </summary>
        public void SetPixel(int x, int y, Color color) { }
        public void Apply() { }
    }

    public enum TextAnchor { UpperLeft, MiddleLeft, MiddleCenter, MiddleRight }

    [Serializable]
    public class GUIStyleState
    {
        public Texture2D background;
        public Color textColor = Color.black;
    }

    [Serializable]
    public class GUIStyle
    {
        public GUIStyleState normal = new GUIStyleState();
        public GUIStyleState active = new GUIStyleState();
        public int fontSize;
        public TextAnchor alignment;
    }

    public static class GUI
    {
        public class Record
        {
            public string kind, text, texture;
            public Rect rect;
            public bool enabled;
        }

        public static List<Record> drawn { get; private set; } = new List<Record>();
        static List<Record> current = new List<Record>();
        static readonly Stack<Vector2> groups = new Stack<Vector2>();
        static Vector2 offset;
        static bool clickTaken;

        public static Color color { get; set; } = Color.white;
        public static Color backgroundColor { get; set; } = Color.white;
        public static bool enabled { get; set; } = true;
        public static int depth { get; set; }

        public static void DrawTexture(Rect position, Texture image) => Add("DrawTexture", null, image, position);
        /// <summary>
        /// Of the style, only the name of the normal background is kept; font size, text colors and
        /// alignment are ignored, unlike Unity, which lays the button out with them.
        /// </summary>
        public static bool Button(Rect position, string text, GUIStyle style) => Press(Add("Button", text, style?.normal?.background, position));
        public static bool Button(Rect position, Texture image) => Press(Add("Button", null, image, position));
        /// <summary>
        /// Label and TextArea ignore the style here, and TextArea gives back the text unchanged,
        /// where Unity returns whatever the user typed into the field.
        /// </summary>
        public static void Label(Rect position, string text, GUIStyle style) => Add("Label", text, null, position);
        public static string TextArea(Rect position, string text, GUIStyle style) { Add("TextArea", text, null, position); return text; }

        public static void BeginGroup(Rect position)
        {
            groups.Push(offset);
            offset = new Vector2(offset.x + position.x, offset.y + position.y);
        }

        public static void EndGroup() { if (groups.Count > 0) offset = groups.Pop(); }

        static Record Add(string kind, string text, Texture image, Rect r)
        {
            var rec = new Record
            {
                kind = kind, text = text, texture = ReferenceEquals(image, null) ? null : image.name,
                rect = new Rect(r.x + offset.x, r.y + offset.y, r.width, r.height), enabled = enabled
            };
            current.Add(rec);
            return rec;
        }

        // A button takes the click when the mouse went down this frame inside it; the first hit wins.
        static bool Press(Record r)
        {
            if (!r.enabled || clickTaken || !Input.GetMouseButtonDown(0)) return false;
            if (!r.rect.Contains(Input.mousePosition.x, Screen.height - Input.mousePosition.y)) return false;
            clickTaken = true;
            return true;
        }

        // Runs every active script's OnGUI, the lowest depth (top-most) first.
        internal static void RunFrame()
        {
            current = new List<Record>();
            clickTaken = false;
            var list = Engine.behaviours.Where(b => b.started && Engine.Ready(b) && Engine.Has(b, "OnGUI"))
                .OrderBy(b => b.guiDepth).ToList();
            foreach (var b in list)
            {
                if (!Engine.Ready(b)) continue;
                color = Color.white; backgroundColor = Color.white; enabled = true; depth = 0;
                groups.Clear(); offset = new Vector2(0, 0);
                Engine.Call(b, "OnGUI");
                b.guiDepth = depth;
            }
            drawn = current;
        }

        internal static void Reset()
        {
            drawn = new List<Record>(); current = new List<Record>();
            groups.Clear(); offset = new Vector2(0, 0); clickTaken = false;
            color = Color.white; backgroundColor = Color.white; enabled = true; depth = 0;
        }
    }
}
