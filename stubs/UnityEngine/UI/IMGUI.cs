// Stand-in for UnityEngine IMGUI: GUI, GUILayout, GUILayoutUtility, GUIStyle, GUISkin, GUIContent, GUILayoutOption, GUITexture.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class GUIContent
    {
        public static readonly GUIContent none = new GUIContent(string.Empty);
        public string text;
        public GUIContent() : this(string.Empty) { }
        public GUIContent(string text) { this.text = text ?? string.Empty; }
    }

    public class GUIStyle
    {
        public string name;
        public int fontSize;        // 0: the default size (13)
        public float fixedWidth;    // 0: sized from the content
        public float fixedHeight;   // 0: sized from the content

        public GUIStyle() { }
        public GUIStyle(string name) { this.name = name; }
        public GUIStyle(GUIStyle other) { name = other.name; fontSize = other.fontSize; fixedWidth = other.fixedWidth; fixedHeight = other.fixedHeight; }

        public static GUIStyle none { get { return new GUIStyle("none"); } }

        /// <summary>A style given by name is looked up in the current skin.</summary>
        public static implicit operator GUIStyle(string str) { return GUI.skin.GetStyle(str); }

        /// <summary>Estimate: a character is 0.6 of the font size wide, a line 1.2 of it high, plus 4 px padding.</summary>
        public Vector2 CalcSize(GUIContent content)
        {
            // Unity measures with the style's font, padding and border. Here, at fontSize 0 (13),
            // "OK\nCancel" has 2 lines and a longest run of 6, so w = 8 + 6 × 13 × 0.6 = 54.8 and
            // h = 4 + 2 × 13 × 1.2 = 35.2.
            string text = content != null ? content.text : string.Empty;
            float size = fontSize > 0 ? fontSize : 13f;
            int lines = 1, longest = 0, run = 0;
            foreach (char c in text)
            {
                if (c == '\n') { lines++; run = 0; } else longest = Math.Max(longest, ++run);
            }
            float w = fixedWidth > 0f ? fixedWidth : 8f + longest * size * 0.6f;
            float h = fixedHeight > 0f ? fixedHeight : 4f + lines * size * 1.2f;
            return new Vector2(w, h);
        }
    }

    public sealed class GUISkin : ScriptableObject
    {
        public GUIStyle box = new GUIStyle("box");
        public GUIStyle label = new GUIStyle("label");
        public GUIStyle button = new GUIStyle("button");
        public GUIStyle toggle = new GUIStyle("toggle");
        public GUIStyle textField = new GUIStyle("textfield");
        public GUIStyle textArea = new GUIStyle("textarea");
        public GUIStyle horizontalSlider = new GUIStyle("horizontalslider") { fixedHeight = 12f };
        public GUIStyle horizontalSliderThumb = new GUIStyle("horizontalsliderthumb") { fixedWidth = 12f, fixedHeight = 12f };

        public GUIStyle FindStyle(string styleName)
        {
            foreach (var s in new[] { box, label, button, toggle, textField, textArea, horizontalSlider, horizontalSliderThumb })
                if (string.Equals(s.name, styleName, StringComparison.OrdinalIgnoreCase)) return s;
            return null;
        }

        /// <summary>
        /// Unity's GetStyle logs a warning and returns the skin's error style for an unknown name.
        /// This stub returns a new style under that name, with no warning.
        /// </summary>
        public GUIStyle GetStyle(string styleName) { return FindStyle(styleName) ?? new GUIStyle(styleName); }
    }

    /// <summary>Immediate-mode GUI without drawing: it records the texts drawn in the current frame's OnGUI
    /// calls and answers buttons the player pressed by label (InjectButton) and fields typed into (InjectText).</summary>
    public static class GUI
    {
        private static GUISkin s_Skin;
        private static readonly List<string> s_Labels = new List<string>();
        private static readonly List<string> s_Pressed = new List<string>();
        private static readonly Stack<Rect> s_Groups = new Stack<Rect>();
        private static int s_Frame = -1;

        public static Color color { get; set; } = Color.white;
        public static Color contentColor { get; set; } = Color.white;
        public static Color backgroundColor { get; set; } = Color.white;

        public static GUISkin skin
        {
            get { if (s_Skin == null) s_Skin = ScriptableObject.CreateInstance<GUISkin>(); return s_Skin; }
            set { s_Skin = value; }
        }

        /// <summary>The texts drawn since the current GUI frame began: labels, boxes, text areas and
        /// fields, button and toggle captions, in drawing order.</summary>
        public static IReadOnlyList<string> DrawnLabels { get { return s_Labels; } }
        public static IReadOnlyList<string> LastLabels { get { return s_Labels; } }

        /// <summary>The next GUI/GUILayout Button or Toggle drawn with this caption is pressed (once).</summary>
        public static void InjectButton(string label) { s_Pressed.Add(label ?? string.Empty); }

        private static readonly Dictionary<string, string> s_Typed = new Dictionary<string, string>();

        /// <summary>The next GUI text field or area drawn right after the label <paramref name="label"/> (blanks at its
        /// ends aside) gets this text, as if typed (once).</summary>
        public static void InjectText(string label, string text) { s_Typed[label.Trim()] = text; }

        private static string Typed(string text)
        {
            CheckFrame();
            string typed;
            if (s_Labels.Count == 0 || !s_Typed.TryGetValue(s_Labels[s_Labels.Count - 1].Trim(), out typed)) return text;
            s_Typed.Remove(s_Labels[s_Labels.Count - 1].Trim());
            return typed;
        }

        /// <summary>Starts a GUI frame: forgets the last frame's texts and groups. Also done on the first
        /// GUI call of a new frame.</summary>
        public static void BeginFrame()
        {
            s_Frame = Time.frameCount;
            s_Labels.Clear();
            s_Groups.Clear();
            GUILayoutUtility.Reset();
        }

        /// <summary>Engine start: also forgets buttons injected but never drawn.</summary>
        internal static void Reset() { s_Pressed.Clear(); s_Typed.Clear(); BeginFrame(); s_Frame = -1; s_Skin = null; color = contentColor = backgroundColor = Color.white; }

        private static void CheckFrame() { if (Time.frameCount != s_Frame) BeginFrame(); }

        internal static void Record(string text) { CheckFrame(); s_Labels.Add(text ?? string.Empty); }

        internal static bool Pressed(string caption)
        {
            Record(caption);
            int i = s_Pressed.IndexOf(caption ?? string.Empty);
            if (i < 0) return false;
            s_Pressed.RemoveAt(i);
            return true;
        }

        public static void Label(Rect position, string text) { Record(text); }
        public static void Box(Rect position, string text) { Record(text); }
        public static bool Button(Rect position, string text) { return Pressed(text); }
        public static bool Toggle(Rect position, bool value, string text) { return Pressed(text) ? !value : value; }
        /// <summary>
        /// Unity edits the text through keyboard focus. Here it changes only through InjectText,
        /// when the last text recorded this frame, trimmed, equals the injected label, as after
        /// Label "Name: ".
        /// </summary>
        public static string TextField(Rect position, string text) { text = Typed(text); Record(text); return text; }
        public static string TextArea(Rect position, string text) { text = Typed(text); Record(text); return text; }

        public static string TextArea(Rect position, string text, int maxLength)
        {
            text = Typed(text);
            if (text != null && maxLength >= 0 && text.Length > maxLength) text = text.Substring(0, maxLength);
            Record(text);
            return text;
        }

        public static void DrawTexture(Rect position, Texture image) { CheckFrame(); }
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { CheckFrame(); }

        /// <summary>
        /// Unity shifts and clips the controls inside by this rect. Here the rect is only pushed,
        /// and no control reads it.
        /// </summary>
        public static void BeginGroup(Rect position) { CheckFrame(); s_Groups.Push(position); }
        public static void EndGroup() { if (s_Groups.Count > 0) s_Groups.Pop(); }
    }

    public sealed class GUILayoutOption
    {
        internal readonly bool isWidth;
        internal readonly float value;
        internal GUILayoutOption(bool isWidth, float value) { this.isWidth = isWidth; this.value = value; }
    }

    /// <summary>Places GUILayout controls one after another (down in a vertical group, across in a
    /// horizontal one) so GetLastRect gives each its own rect.</summary>
    public static class GUILayoutUtility
    {
        private sealed class Group { public bool horizontal; public Rect rect; public float cursor; public float cross; }

        private const float Spacing = 4f;
        private static readonly Stack<Group> s_Stack = new Stack<Group>();
        private static Rect s_Last;

        internal static void Reset() { s_Stack.Clear(); s_Last = new Rect(0f, 0f, 1f, 1f); }

        private static Group Top
        {
            get { if (s_Stack.Count == 0) s_Stack.Push(new Group { rect = new Rect(0f, 0f, 0f, 0f) }); return s_Stack.Peek(); }
        }

        /// <summary>
        /// Unity lays out in two passes, and GetLastRect gives (0,0,1,1) during the Layout event.
        /// Here each control gets its rect at once from its estimated size, with no stretching to
        /// the group's width. In a vertical group at y 0, two default labels of height 19.6 land at
        /// y 0 and y 23.6.
        /// </summary>
        internal static Rect Place(Vector2 size, GUILayoutOption[] options)
        {
            if (options != null)
                foreach (var o in options) { if (o.isWidth) size.x = o.value; else size.y = o.value; }
            Group g = Top;
            Rect r = g.horizontal
                ? new Rect(g.rect.x + g.cursor, g.rect.y, size.x, size.y)
                : new Rect(g.rect.x, g.rect.y + g.cursor, size.x, size.y);
            g.cursor += (g.horizontal ? size.x : size.y) + Spacing;
            g.cross = Math.Max(g.cross, g.horizontal ? size.y : size.x);
            s_Last = r;
            return r;
        }

        internal static void Begin(bool horizontal)
        {
            Group parent = Top;
            Vector2 at = parent.horizontal
                ? new Vector2(parent.rect.x + parent.cursor, parent.rect.y)
                : new Vector2(parent.rect.x, parent.rect.y + parent.cursor);
            s_Stack.Push(new Group { horizontal = horizontal, rect = new Rect(at.x, at.y, 0f, 0f) });
        }

        internal static void End()
        {
            if (s_Stack.Count < 2) return;
            Group g = s_Stack.Pop();
            float along = Math.Max(0f, g.cursor - Spacing);
            Vector2 size = g.horizontal ? new Vector2(along, g.cross) : new Vector2(g.cross, along);
            // The closed group joins its parent as one block. With buttons 30 and 40 wide, a
            // horizontal group's cursor is 78, so along is 74.
            Place(size, null);
        }

        public static Rect GetLastRect() { return s_Last; }
    }

    public static class GUILayout
    {
        private static Vector2 Size(GUIStyle style, string text) { return style.CalcSize(new GUIContent(text)); }

        public static GUILayoutOption Width(float width) { return new GUILayoutOption(true, width); }
        public static GUILayoutOption Height(float height) { return new GUILayoutOption(false, height); }

        public static void Label(string text, params GUILayoutOption[] options)
        {
            GUI.Record(text);
            GUILayoutUtility.Place(Size(GUI.skin.label, text), options);
        }

        public static bool Button(string text, params GUILayoutOption[] options)
        {
            bool pressed = GUI.Pressed(text);
            GUILayoutUtility.Place(Size(GUI.skin.button, text), options);
            return pressed;
        }

        public static bool Toggle(bool value, string text, params GUILayoutOption[] options)
        {
            bool pressed = GUI.Pressed(text);
            GUILayoutUtility.Place(Size(GUI.skin.toggle, text), options);
            return pressed ? !value : value;
        }

        /// <summary>Nothing drags the thumb, so the value comes back clamped to the range.</summary>
        public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options)
        {
            GUILayoutUtility.Place(new Vector2(100f, GUI.skin.horizontalSlider.CalcSize(GUIContent.none).y), options);
            float lo = Math.Min(leftValue, rightValue), hi = Math.Max(leftValue, rightValue);
            return Math.Min(hi, Math.Max(lo, value));
        }

        public static void Space(float pixels) { GUILayoutUtility.Place(new Vector2(pixels, pixels), null); }

        public static void BeginHorizontal(params GUILayoutOption[] options) { GUILayoutUtility.Begin(true); }
        /// <summary>
        /// The style and options are ignored, so a group has no padding, background or fixed size,
        /// unlike in Unity.
        /// </summary>
        public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] options) { GUILayoutUtility.Begin(true); }
        public static void EndHorizontal() { GUILayoutUtility.End(); }
        public static void BeginVertical(params GUILayoutOption[] options) { GUILayoutUtility.Begin(false); }
        public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) { GUILayoutUtility.Begin(false); }
        public static void EndVertical() { GUILayoutUtility.End(); }
    }

    /// <summary>A screen-space texture: position (viewport 0..1) and scale from its transform, plus pixelInset.</summary>
    public sealed class GUITexture : Behaviour
    {
        public Texture texture { get; set; }
        public Rect pixelInset { get; set; }

        public Rect GetScreenRect()
        {
            float sw = Screen.width, sh = Screen.height;
            Vector3 p = transform.position, s = transform.localScale;
            float w = s.x * sw, h = s.y * sh;
            return new Rect(p.x * sw - w * 0.5f + pixelInset.x, p.y * sh - h * 0.5f + pixelInset.y, w + pixelInset.width, h + pixelInset.height);
        }

        public bool HitTest(Vector3 screenPosition)
        {
            Rect r = GetScreenRect();
            return screenPosition.x >= r.xMin && screenPosition.x < r.xMax && screenPosition.y >= r.yMin && screenPosition.y < r.yMax;
        }
    }
}
