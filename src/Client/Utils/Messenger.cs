/*
 * Routes named events to callbacks that take zero, one or two arguments. Each Messenger class
 * keeps its listeners in a MessengerTable built for its own delegate type. Listeners of different
 * signatures under the same event name therefore live in separate tables and never receive each
 * other's broadcasts. Broadcast looks up the combined delegate and invokes it, which calls every
 * listener in turn.
 */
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
        public static void AddListener(string eventType, Callback handler)
        {
            MessengerTable<Callback>.Add(eventType, handler);
        }

        public static void RemoveListener(string eventType, Callback handler)
        {
            MessengerTable<Callback>.Remove(eventType, handler);
        }

        public static void Broadcast(string eventType, MessengerMode mode)
        {
            Callback d = MessengerTable<Callback>.Find(eventType, mode);
            if (d != null)
            {
                // An exception from a listener ends the invocation, so the listeners after it are
                // not called for this broadcast.
                d();
            }
        }
    }

    public static class Messenger<T>
    {
        public static void AddListener(string eventType, Callback<T> handler)
        {
            MessengerTable<Callback<T>>.Add(eventType, handler);
        }

        public static void RemoveListener(string eventType, Callback<T> handler)
        {
            MessengerTable<Callback<T>>.Remove(eventType, handler);
        }

        public static void Broadcast(string eventType, T arg1, MessengerMode mode)
        {
            Callback<T> d = MessengerTable<Callback<T>>.Find(eventType, mode);
            if (d != null)
            {
                d(arg1);
            }
        }
    }

    public static class Messenger<T, U>
    {
        public static void AddListener(string eventType, Callback<T, U> handler)
        {
            MessengerTable<Callback<T, U>>.Add(eventType, handler);
        }

        public static void RemoveListener(string eventType, Callback<T, U> handler)
        {
            MessengerTable<Callback<T, U>>.Remove(eventType, handler);
        }

        public static void Broadcast(string eventType, T arg1, U arg2, MessengerMode mode)
        {
            Callback<T, U> d = MessengerTable<Callback<T, U>>.Find(eventType, mode);
            if (d != null)
            {
                d(arg1, arg2);
            }
        }
    }

    /// <summary>
    /// The listeners of one callback type, by event name.
    /// </summary>
    internal static class MessengerTable<D> where D : Delegate
    {
        /// <summary>
        /// Each closed generic type D has its own statics, so there is one dictionary per callback
        /// type.
        /// </summary>
        private static readonly Dictionary<string, D> eventTable = new Dictionary<string, D>();

        public static void Add(string eventType, D handler)
        {
            D d;
            // A missing event leaves d null, and Delegate.Combine with null returns just the
            // handler. Adding the same handler twice makes it run twice.
            eventTable.TryGetValue(eventType, out d);
            eventTable[eventType] = (D)Delegate.Combine(d, handler);
        }

        public static void Remove(string eventType, D handler)
        {
            D d;
            if (eventTable.TryGetValue(eventType, out d))
            {
                // Delegate.Remove takes off the last added copy of the handler; an unknown handler
                // leaves the listeners unchanged.
                d = (D)Delegate.Remove(d, handler);
                if (d == null)
                {
                    // The key is dropped when no listener is left, so a REQUIRE_LISTENER broadcast
                    // fails again instead of finding an empty entry.
                    eventTable.Remove(eventType);
                }
                else
                {
                    eventTable[eventType] = d;
                }
            }
        }

        public static D Find(string eventType, MessengerMode mode)
        {
            D d;
            // With any other mode, a missing event returns null and the broadcast does nothing.
            if (!eventTable.TryGetValue(eventType, out d) && mode == MessengerMode.REQUIRE_LISTENER)
            {
                throw new InvalidOperationException(string.Format("Broadcasting message \"{0}\" but no listener found.", eventType));
            }
            return d;
        }
    }
}
