/*
 * Holds each registered component with its interval and clock and calls it once enough time has
 * built up on that clock. On every tick, each entry adds both game and real time and checks its
 * own clock against the interval. When the component is called, it receives both totals, which are
 * then reset. Registration and removal lock the list and update works on a copy, so components may
 * register or remove others during a tick.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Client.Utils
{
    /// <summary>
    /// Ticks registered UpdateComponents from zalroVexClient.update(). A component is called once
    /// its UPDATE_SPACE interval has passed (NONE: every tick) with the time gathered since its last
    /// call. Components added with addUpdateComponent follow game time; those added with
    /// addAlwayUpdateComponet follow real time, so they keep running while game time stands still.
    /// </summary>
    public class UpdateComponentManager : Singleton<UpdateComponentManager>
    {
        private class Entry
        {
            public UpdateComponent component;
            public UPDATE_SPACE space;
            public TIME_TYPE timeType;
            /// <summary>
            /// Game time and real time added up since the component's last call.
            /// </summary>
            public float gameElapsed;
            public float realElapsed;
        }

        private readonly List<Entry> entries = new List<Entry>();
        private readonly object entriesLock = new object();

        public void addUpdateComponent(UpdateComponent component, UPDATE_SPACE space)
        {
            Add(component, space, TIME_TYPE.GAME);
        }

        public void addAlwayUpdateComponet(UpdateComponent component, UPDATE_SPACE space)
        {
            Add(component, space, TIME_TYPE.REAL);
        }

        public void delUpdateComponent(UpdateComponent component)
        {
            lock (entriesLock)
            {
                entries.RemoveAll(e => e.component == component);
            }
        }

        public void update(float deltaTime, float fixedDeltaTime, float realDeltaTime)
        {
            Entry[] current;
            lock (entriesLock)
            {
                // A component removed during the tick still runs in this tick if it is in the
                // copy.
                current = entries.ToArray();
            }
            foreach (Entry e in current)
            {
                e.gameElapsed += deltaTime;
                e.realElapsed += realDeltaTime;
                float elapsed = e.timeType == TIME_TYPE.GAME ? e.gameElapsed : e.realElapsed;
                // For example, with SECOND on game time and ticks of 0.3 s, the call comes on the
                // fourth tick with 1.2 s. The 0.2 s past the interval is not carried over.
                if (elapsed < Interval(e.space))
                {
                    continue;
                }
                float game = e.gameElapsed;
                float real = e.realElapsed;
                e.gameElapsed = 0;
                // Both totals reset on each call, so a real-time component also receives the game
                // time that passed, which is 0 while game time stands still.
                e.realElapsed = 0;
                try
                {
                    e.component.update(game, fixedDeltaTime, real);
                }
                catch (Exception ex)
                {
                    // Logged and swallowed so that one failing component does not stop the rest of
                    // the tick.
                    Debug.LogError(ex.ToString());
                }
            }
        }

        private void Add(UpdateComponent component, UPDATE_SPACE space, TIME_TYPE timeType)
        {
            if (component == null)
            {
                return;
            }
            lock (entriesLock)
            {
                // Adding a component again replaces its entry: it takes the new interval and clock
                // and restarts its totals at zero.
                entries.RemoveAll(e => e.component == component);
                entries.Add(new Entry { component = component, space = space, timeType = timeType });
            }
        }

        private static float Interval(UPDATE_SPACE space)
        {
            switch (space)
            {
                case UPDATE_SPACE.TENTH: return 0.1f;
                case UPDATE_SPACE.HALF_SECOND: return 0.5f;
                case UPDATE_SPACE.SECOND: return 1f;
                case UPDATE_SPACE.MINUTE: return 60f;
                // NONE and any other value give 0, which every total reaches, so the component
                // runs on every tick.
                default: return 0f;
            }
        }
    }
}
