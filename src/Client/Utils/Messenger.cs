using System;
using System.Collections.Generic;

namespace Client.Utils
{
    /// <summary>
    /// Event bus keyed by event name. Listeners run in the order they were added; a broadcast with
    /// REQUIRE_LISTENER and no listener is an error.
    /// </summary>
    public static class Messenger
    {
        private static readonly Dictionary<string, Callback> eventTable = new Dictionary<string, Callback>();

        public static void AddListener(string eventType, Callback handler)
        {
            Callback d;
            eventTable.TryGetValue(eventType, out d);
            eventTable[eventType] = d + handler;
        }

        public static void RemoveListener(string eventType, Callback handler)
        {
            Callback d;
            if (eventTable.TryGetValue(eventType, out d))
            {
                d -= handler;
                if (d == null)
                {
                    eventTable.Remove(eventType);
                }
                else
                {
                    eventTable[eventType] = d;
                }
            }
        }

        public static void Broadcast(string eventType, MessengerMode mode)
        {
            Callback d;
            if (eventTable.TryGetValue(eventType, out d))
            {
                d();
            }
            else
            {
                MessengerCheck.NoListener(eventType, mode);
            }
        }
    }

    public static class Messenger<T>
    {
        private static readonly Dictionary<string, Callback<T>> eventTable = new Dictionary<string, Callback<T>>();

        public static void AddListener(string eventType, Callback<T> handler)
        {
            Callback<T> d;
            eventTable.TryGetValue(eventType, out d);
            eventTable[eventType] = d + handler;
        }

        public static void RemoveListener(string eventType, Callback<T> handler)
        {
            Callback<T> d;
            if (eventTable.TryGetValue(eventType, out d))
            {
                d -= handler;
                if (d == null)
                {
                    eventTable.Remove(eventType);
                }
                else
                {
                    eventTable[eventType] = d;
                }
            }
        }

        public static void Broadcast(string eventType, T arg1, MessengerMode mode)
        {
            Callback<T> d;
            if (eventTable.TryGetValue(eventType, out d))
            {
                d(arg1);
            }
            else
            {
                MessengerCheck.NoListener(eventType, mode);
            }
        }
    }

    public static class Messenger<T, U>
    {
        private static readonly Dictionary<string, Callback<T, U>> eventTable = new Dictionary<string, Callback<T, U>>();

        public static void AddListener(string eventType, Callback<T, U> handler)
        {
            Callback<T, U> d;
            eventTable.TryGetValue(eventType, out d);
            eventTable[eventType] = d + handler;
        }

        public static void RemoveListener(string eventType, Callback<T, U> handler)
        {
            Callback<T, U> d;
            if (eventTable.TryGetValue(eventType, out d))
            {
                d -= handler;
                if (d == null)
                {
                    eventTable.Remove(eventType);
                }
                else
                {
                    eventTable[eventType] = d;
                }
            }
        }

        public static void Broadcast(string eventType, T arg1, U arg2, MessengerMode mode)
        {
            Callback<T, U> d;
            if (eventTable.TryGetValue(eventType, out d))
            {
                d(arg1, arg2);
            }
            else
            {
                MessengerCheck.NoListener(eventType, mode);
            }
        }
    }

    internal static class MessengerCheck
    {
        public static void NoListener(string eventType, MessengerMode mode)
        {
            if (mode == MessengerMode.REQUIRE_LISTENER)
            {
                throw new InvalidOperationException(string.Format("Broadcasting message \"{0}\" but no listener found.", eventType));
            }
        }
    }
}
