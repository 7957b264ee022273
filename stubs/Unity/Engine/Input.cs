// Stand-in for UnityEngine.Input and KeyCode (Unity engine, not available here): keys and clicks come from StandIn.InputQueue.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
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
        internal static HashSet<int> pendingButtons = new HashSet<int>();
        static HashSet<KeyCode> downKeys = new HashSet<KeyCode>();
        static HashSet<KeyCode> upKeys = new HashSet<KeyCode>();
        static HashSet<int> downButtons = new HashSet<int>();
        static HashSet<int> upButtons = new HashSet<int>();
        internal static Vector3 position;

        // Called by the player loop at the start of each frame: last frame's presses are released, queued ones go down.
        internal static void BeginFrame()
        {
            Application.mainThreadId = System.Environment.CurrentManagedThreadId;
            lock (sync)
            {
                upKeys = downKeys;
                downKeys = pendingKeys;
                pendingKeys = new HashSet<KeyCode>();
                upButtons = downButtons;
                downButtons = pendingButtons;
                pendingButtons = new HashSet<int>();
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

        public static bool GetKeyUp(KeyCode key)
        {
            lock (sync)
            {
                return upKeys.Contains(key);
            }
        }

        public static bool GetMouseButton(int button)
        {
            lock (sync)
            {
                return downButtons.Contains(button);
            }
        }

        public static bool GetMouseButtonDown(int button)
        {
            lock (sync)
            {
                return downButtons.Contains(button);
            }
        }

        public static bool GetMouseButtonUp(int button)
        {
            lock (sync)
            {
                return upButtons.Contains(button);
            }
        }

        public static Vector3 mousePosition
        {
            get
            {
                lock (sync)
                {
                    return position;
                }
            }
        }
    }
}

namespace UnityEngine.StandIn
{
    // Feeds Input: a pressed key or clicked button is down during the next frame and up the frame after.
    public static class InputQueue
    {
        public static void Press(KeyCode key)
        {
            lock (Input.sync)
            {
                Input.pendingKeys.Add(key);
            }
        }

        public static void Click(int button, Vector3 position)
        {
            lock (Input.sync)
            {
                Input.pendingButtons.Add(button);
                Input.position = position;
            }
        }
    }
}
