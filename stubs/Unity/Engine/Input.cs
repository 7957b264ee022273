// Stand-in for UnityEngine.Input and KeyCode (Unity engine, not available here): keys come from StandIn.InputQueue.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        Tab = 9,
        Delete = 127,
        P = 112,
        RightArrow = 275,
        LeftArrow = 276
    }

    public static class Input
    {
        internal static readonly object sync = new object();
        internal static HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>();
        static HashSet<KeyCode> downKeys = new HashSet<KeyCode>();

        // Called by the player loop at the start of each frame: last frame's presses are released, queued ones go down.
        internal static void BeginFrame()
        {
            Application.mainThreadId = System.Environment.CurrentManagedThreadId;
            lock (sync)
            {
                downKeys = pendingKeys;
                pendingKeys = new HashSet<KeyCode>();
            }
        }

        public static bool GetKey(KeyCode key)
        {
            lock (sync)
            {
                return downKeys.Contains(key);
            }
        }

        public static bool GetKeyDown(KeyCode key)
        {
            lock (sync)
            {
                return downKeys.Contains(key);
            }
        }
    }
}

namespace UnityEngine.StandIn
{
    // Feeds Input: a pressed key is down during the next frame.
    public static class InputQueue
    {
        public static void Press(KeyCode key)
        {
            lock (Input.sync)
            {
                Input.pendingKeys.Add(key);
            }
        }
    }
}
