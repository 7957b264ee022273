// Stand-in for UnityEngine.GL, GUI, GUILayout and Event (Unity engine, not available here): immediate-mode drawing draws
// nothing; GUI keeps what the last frame's OnGUI drew, and a button pressed through StandIn.GUIInput is clicked.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class GL
    {
        public const int LINES = 1;

        public static void Begin(int mode)
        {
        }

        public static void End()
        {
        }

        public static void Color(Color c)
        {
        }

        public static void Vertex(Vector3 v)
        {
        }
    }

    public static class GUI
    {
        internal static List<string> drawn = new List<string>();
        internal static string pendingPress;
        internal static string press;

        public static Color color { get; set; } = new Color(1f, 1f, 1f, 1f);

        // Called by the player loop before the frame's OnGUI calls: the press queued since the last frame is the one
        // this frame's buttons see.
        internal static void BeginFrame()
        {
            drawn = new List<string>();
            press = pendingPress;
            pendingPress = null;
        }

        public static void Label(Rect position, string text)
        {
            drawn.Add("label " + text);
        }
    }

    public static class GUILayout
    {
        // The first button drawn with the pressed label takes the click.
        public static bool Button(string text)
        {
            GUI.drawn.Add("button " + text);
            if (GUI.press != text)
            {
                return false;
            }
            GUI.press = null;
            return true;
        }
    }

    public class Event
    {
        public bool isKey { get; set; }

        public KeyCode keyCode { get; set; }

        public char character { get; set; }
    }
}

namespace UnityEngine.StandIn
{
    // Feeds GUI: a button pressed by its label is clicked in the next frame's OnGUI; Drawn lists what the last frame's
    // OnGUI drew ("label TEXT", "button LABEL").
    public static class GUIInput
    {
        public static void Press(string label)
        {
            GUI.pendingPress = label;
        }

        public static IList<string> Drawn
        {
            get { return GUI.drawn.AsReadOnly(); }
        }
    }
}
