// Stand-in for the Unity engine's IMGUI, not the engine: nothing is drawn; each call is kept in
// Host.Drawn. A click of the host is taken by the first button drawn under it, typed text by the
// first text field.
namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, MiddleLeft, MiddleCenter }

    public class GUIStyleState
    {
        public Texture2D background;
    }

    public class GUIStyle
    {
        public GUIStyleState normal = new GUIStyleState(), hover = new GUIStyleState(), active = new GUIStyleState();
        public bool wordWrap;
        public TextAnchor alignment;
        public Font font;
        public int fontSize;

        public GUIStyle() { }

        public GUIStyle(GUIStyle other)
        {
            normal.background = other.normal.background;
            hover.background = other.hover.background;
            active.background = other.active.background;
            wordWrap = other.wordWrap;
            alignment = other.alignment;
            font = other.font;
            fontSize = other.fontSize;
        }
    }

    public class GUISkin
    {
        public GUIStyle label = new GUIStyle(), button = new GUIStyle(), textField = new GUIStyle();
    }

    public static class GUI
    {
        public static int depth;
        public static GUISkin skin = new GUISkin();

        public static void DrawTexture(Rect position, Texture image)
        {
            if (image == null) Debug.Log("Warning: GUI.DrawTexture was given no texture");
            else Host.Draw("Texture " + image.name, position);
        }

        public static void Label(Rect position, string text, GUIStyle style) => Host.Draw($"Label \"{text}\"", position);

        public static bool Button(Rect position, string text, GUIStyle style) => Clicked($"Button \"{text}\"", position);
        public static bool Button(Rect position, Texture image, GUIStyle style) => Clicked("Button " + image?.name, position);

        static bool Clicked(string what, Rect position)
        {
            Host.Draw(what, position);
            if (!(Host.click is Vector2 p) || !position.Contains(p)) return false;
            Host.click = null;
            return true;
        }

        public static string TextField(Rect position, string text, int maxLength, GUIStyle style)
        {
            text += Host.typed;
            Host.typed = "";
            if (text.Length > maxLength) text = text.Substring(0, maxLength);
            Host.Draw($"TextField \"{text}\"", position);
            return text;
        }

        public static void SetNextControlName(string name) { }
    }
}
