// Stand-in for UnityEngine.GL, GUI, GUILayout and Event (Unity engine, not available here): immediate-mode drawing draws nothing.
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
        public static Color color { get; set; } = new Color(1f, 1f, 1f, 1f);

        public static void Label(Rect position, string text)
        {
        }
    }

    public static class GUILayout
    {
        // Nothing is drawn, so a button is never clicked.
        public static bool Button(string text)
        {
            return false;
        }
    }

    public class Event
    {
        public bool isKey { get; set; }

        public KeyCode keyCode { get; set; }

        public char character { get; set; }
    }
}
