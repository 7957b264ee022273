// Stand-in for the Unity player loop (Unity engine, not available here). One frame:
// Start (not yet started) -> FixedUpdate -> Update -> coroutines -> Invoke timers -> TweenTick -> LateUpdate -> OnGUI
// -> end-of-frame waits -> pending Destroy. Time advances by FixedStep a frame, so runs repeat exactly.
// Messages (Awake, OnEnable, Start, Update, ...) are found by reflection at any access level, on the type or a base.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.StandIn
{
    /// <summary>
    /// Shared static lists carry all state. GameObjects join sceneObjects when built, a script
    /// joins behaviours at Awake, and coroutines and timers hold their owner and are marked done or
    /// cancelled, then removed after each pass. Every pass walks a ToArray copy, so scripts can add
    /// or destroy objects while they receive messages.
    /// </summary>
    public static class PlayerLoop
    {
        sealed class InvokeTimer
        {
            internal MonoBehaviour owner;
            internal string methodName;
            internal double due;
            internal float rate;
            internal bool cancelled;
        }

        const double Epsilon = 1e-6;
        const BindingFlags Methods = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static readonly List<GameObject> sceneObjects = new List<GameObject>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeTimer> invokes = new List<InvokeTimer>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methodCache = new Dictionary<(Type, string, int), MethodInfo>();
        static readonly Dictionary<Type, PropertyInfo> isDoneCache = new Dictionary<Type, PropertyInfo>();
        static readonly Type[] intParam = { typeof(int) };
        static bool quitRaised;
        static bool inFrame;

        public static float FixedStep = 1f / 60f;

        public static bool QuitRequested { get; set; }

        public static event Action<float> TweenTick;

        public static void RunFrames(int n)
        {
            for (int i = 0; i < n; i++)
            {
                RunFrame();
            }
        }

        public static void RunFrame()
        {
            // The engine handles input (a click, typed text) inside a frame, whose end follows before the next frame's
            // Update: what it left waiting for the end of the frame resumes first.
            RunCoroutines(true);
            inFrame = true;
            Time.frame++;
            Time.now += FixedStep;
            Input.BeginFrame();
            // Scripts start only here, so the last pass (which ran no script) lists every script the ticks below can reach.
            MonoBehaviour[] scripts;
            bool startedAny;
            do
            {
                startedAny = false;
                scripts = behaviours.ToArray();
                foreach (MonoBehaviour b in scripts)
                {
                    if (b.onEnabled && !b.started && !b.m_Destroyed)
                    {
                        b.started = true;
                        startedAny = true;
                        Message(b, "Start");
                    }
                }
            }
            while (startedAny);
            // FixedUpdate runs exactly once a frame here, while Unity runs it zero or more times a
            // frame to keep a fixed physics rate.
            Tick(scripts, "FixedUpdate");
            Tick(scripts, "Update");
            RunCoroutines(false);
            RunInvokes();
            Action<float> tick = TweenTick;
            if (tick != null)
            {
                foreach (Action<float> handler in tick.GetInvocationList())
                {
                    try
                    {
                        handler(Time.deltaTime);
                    }
                    catch (Exception e)
                    {
                        Debug.LogError(e.ToString());
                    }
                }
            }
            Tick(scripts, "LateUpdate");
            GUI.BeginFrame();
            // OnGUI gets one call a frame here, while Unity calls it several times a frame, once
            // for each GUI event such as layout and repaint.
            Tick(scripts, "OnGUI");
            RunCoroutines(true);
            for (int round = 0; round < 10 && pendingDestroy.Count > 0; round++)
            {
                Object[] batch = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (Object o in batch)
                {
                    o.m_DestroyPending = false;
                    Object.DestroyImmediate(o);
                }
            }
            inFrame = false;
        }

        static void Tick(MonoBehaviour[] scripts, string message)
        {
            foreach (MonoBehaviour b in scripts)
            {
                if (b.onEnabled && b.started && !b.m_Destroyed)
                {
                    Message(b, message);
                }
            }
        }

        public static void RaiseApplicationQuit()
        {
            if (quitRaised)
            {
                return;
            }
            quitRaised = true;
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (!b.m_Destroyed)
                {
                    Message(b, "OnApplicationQuit");
                }
            }
        }

        internal static void RaiseLevelWasLoaded(int level)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                MethodInfo m = FindMethod(b.GetType(), "OnLevelWasLoaded", intParam);
                if (m != null && b.onEnabled && !b.m_Destroyed)
                {
                    Call(b, m, new object[] { level });
                }
            }
        }

        // What loading a scene does to the old one: every root object not marked DontDestroyOnLoad goes.
        internal static void UnloadScene()
        {
            foreach (GameObject go in sceneObjects.ToArray())
            {
                if (!go.m_Destroyed && go.transform.m_Parent is null && !go.dontDestroyOnLoad)
                {
                    go.DestroyNow();
                }
            }
        }

        public static void Reset()
        {
            // An OnDestroy that asks a singleton for itself again makes a new object while the scene goes: that one goes
            // too, so no script outlives the reset unticked.
            for (int round = 0; round < 10 && sceneObjects.Exists(go => !go.m_Destroyed); round++)
            {
                foreach (GameObject go in sceneObjects.ToArray())
                {
                    if (!go.m_Destroyed && go.transform.m_Parent is null)
                    {
                        try
                        {
                            go.DestroyNow();
                        }
                        catch (Exception e)
                        {
                            Debug.LogError(e.ToString());
                        }
                    }
                }
            }
            sceneObjects.Clear();
            pendingDestroy.Clear();
            behaviours.Clear();
            coroutines.Clear();
            invokes.Clear();
            Time.now = 0;
            Time.frame = 0;
            QuitRequested = false;
            quitRaised = false;
        }

        // ---- lifecycle ----

        internal static bool IsLive(GameObject go)
        {
            return !(go is null) && go.inScene && !go.m_Destroyed && go.activeInHierarchy;
        }

        internal static void Activate(MonoBehaviour b)
        {
            if (b.m_Destroyed)
            {
                return;
            }
            if (!b.awoken)
            {
                b.awoken = true;
                behaviours.Add(b);
                Message(b, "Awake");
            }
            if (!b.m_Destroyed && IsLive(b.gameObject) && b.enabled && !b.onEnabled)
            {
                b.onEnabled = true;
                Message(b, "OnEnable");
            }
        }

        internal static void Deactivate(MonoBehaviour b, bool stopCoroutines)
        {
            if (b.onEnabled)
            {
                b.onEnabled = false;
                Message(b, "OnDisable");
            }
            if (stopCoroutines)
            {
                StopCoroutines(b, c => true);
            }
        }

        internal static void EnabledChanged(MonoBehaviour b)
        {
            if (!b.awoken || b.m_Destroyed || !IsLive(b.gameObject))
            {
                return;
            }
            if (!b.enabled)
            {
                Deactivate(b, false);
            }
            else if (!b.onEnabled)
            {
                b.onEnabled = true;
                Message(b, "OnEnable");
            }
        }

        // OnDestroy (for scripts that woke) and the end of its coroutines and timers.
        internal static void Dispose(MonoBehaviour b)
        {
            if (b.awoken)
            {
                Message(b, "OnDestroy");
                behaviours.Remove(b);
            }
            StopCoroutines(b, c => true);
            CancelInvokes(b, null);
        }

        internal static List<KeyValuePair<GameObject, bool>> CaptureLive(GameObject root)
        {
            List<GameObject> all = new List<GameObject>();
            root.Gather(all);
            var states = new List<KeyValuePair<GameObject, bool>>(all.Count);
            foreach (GameObject go in all)
            {
                states.Add(new KeyValuePair<GameObject, bool>(go, IsLive(go)));
            }
            return states;
        }

        // After an activation change: Awake/OnEnable where objects came alive, OnDisable (and coroutines stop) where they went.
        internal static void ApplyLive(List<KeyValuePair<GameObject, bool>> states)
        {
            foreach (var state in states)
            {
                bool live = IsLive(state.Key);
                if (live == state.Value)
                {
                    continue;
                }
                foreach (Component c in state.Key.components.ToArray())
                {
                    MonoBehaviour b = c as MonoBehaviour;
                    if (b == null)
                    {
                        continue;
                    }
                    if (IsLive(state.Key) != live)
                    {
                        break;
                    }
                    if (live)
                    {
                        Activate(b);
                    }
                    else
                    {
                        Deactivate(b, true);
                    }
                }
            }
        }

        // ---- messages by reflection ----

        static MethodInfo FindMethod(Type type, string name, Type[] parameters)
        {
            var key = (type, name, parameters == null ? -1 : parameters.Length);
            MethodInfo found;
            if (methodCache.TryGetValue(key, out found))
            {
                return found;
            }
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                if (parameters != null)
                {
                    found = t.GetMethod(name, Methods, null, parameters, null);
                    continue;
                }
                foreach (MethodInfo m in t.GetMethods(Methods))
                {
                    if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition)
                    {
                        found = m;
                        break;
                    }
                }
            }
            methodCache[key] = found;
            return found;
        }

        // A method to receive SendMessage/StartCoroutine(string): that name, no parameter or one.
        internal static MethodInfo FindMessage(Type type, string name)
        {
            return FindMethod(type, name, null);
        }

        static void Message(MonoBehaviour b, string name)
        {
            MethodInfo m = FindMethod(b.GetType(), name, Type.EmptyTypes);
            if (m != null)
            {
                Call(b, m, null);
            }
        }

        // Calls a script method as Unity does: an exception is logged, not thrown; a returned IEnumerator runs as a coroutine.
        internal static void Call(MonoBehaviour b, MethodInfo m, object[] args)
        {
            object result;
            try
            {
                result = m.Invoke(b, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException.ToString());
                return;
            }
            IEnumerator routine = result as IEnumerator;
            if (routine != null)
            {
                // Any message counts here, so an Update, LateUpdate or Awake that returns an
                // IEnumerator starts a coroutine on every call, while Unity refuses these messages
                // as coroutines.
                StartCoroutine(b, routine, m.Name);
            }
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour b, IEnumerator routine, string methodName)
        {
            if (routine == null)
            {
                Debug.LogError("StartCoroutine: routine is null");
                return null;
            }
            if (b.m_Destroyed || !IsLive(b.gameObject))
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + b.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine(b, routine, methodName);
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour b, Predicate<Coroutine> which)
        {
            foreach (Coroutine c in coroutines)
            {
                if (ReferenceEquals(c.owner, b) && which(c))
                {
                    c.done = true;
                }
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done)
                {
                    continue;
                }
                if (c.owner.m_Destroyed || !IsLive(c.owner.gameObject))
                {
                    c.done = true;
                    continue;
                }
                if (endOfFrame != (c.wait == Coroutine.Wait.EndOfFrame) || (!endOfFrame && c.waitFrame >= Time.frame) || (endOfFrame && !inFrame && !c.betweenFrames))
                {
                    continue;
                }
                bool ready;
                switch (c.wait)
                {
                    case Coroutine.Wait.Seconds:
                        ready = Time.now >= c.waitUntilTime - Epsilon;
                        break;
                    case Coroutine.Wait.Condition:
                        try
                        {
                            ready = c.condition();
                        }
                        catch (Exception e)
                        {
                            Debug.LogError(e.ToString());
                            c.done = true;
                            continue;
                        }
                        break;
                    default:
                        ready = true;
                        break;
                }
                if (ready)
                {
                    Advance(c);
                }
            }
            coroutines.RemoveAll(c => c.done);
        }

        // Runs the coroutine up to its next yield and records what it waits for.
        static void Advance(Coroutine c)
        {
            while (!c.done)
            {
                IEnumerator top = c.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogError(e.ToString());
                    c.done = true;
                    return;
                }
                if (c.done)
                {
                    return;
                }
                if (!moved)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0)
                    {
                        c.done = true;
                        return;
                    }
                    continue;
                }
                object y = top.Current;
                c.waitFrame = Time.frame;
                c.betweenFrames = !inFrame;
                c.wait = Coroutine.Wait.NextFrame;
                c.condition = null;
                if (y is CustomYieldInstruction)
                {
                    CustomYieldInstruction cy = (CustomYieldInstruction)y;
                    if (!cy.keepWaiting)
                    {
                        continue;
                    }
                    c.wait = Coroutine.Wait.Condition;
                    c.condition = () => !cy.keepWaiting;
                }
                else if (y is IEnumerator)
                {
                    c.stack.Push((IEnumerator)y);
                    continue;
                }
                else if (y is WaitForSeconds)
                {
                    c.wait = Coroutine.Wait.Seconds;
                    c.waitUntilTime = Time.now + ((WaitForSeconds)y).seconds;
                }
                else if (y is WaitForEndOfFrame)
                {
                    c.wait = Coroutine.Wait.EndOfFrame;
                }
                else if (y is Coroutine)
                {
                    Coroutine other = (Coroutine)y;
                    c.wait = Coroutine.Wait.Condition;
                    c.condition = () => other.done;
                }
                else if (y != null)
                {
                    PropertyInfo isDone = IsDoneProperty(y.GetType());
                    if (isDone != null)
                    {
                        c.wait = Coroutine.Wait.Condition;
                        c.condition = () => (bool)isDone.GetValue(y);
                    }
                }
                return;
            }
        }

        // Web requests and async operations: anything with a bool isDone is waited for until it is done.
        static PropertyInfo IsDoneProperty(Type type)
        {
            PropertyInfo p;
            if (!isDoneCache.TryGetValue(type, out p))
            {
                p = type.GetProperty("isDone", BindingFlags.Instance | BindingFlags.Public);
                if (p != null && p.PropertyType != typeof(bool))
                {
                    p = null;
                }
                isDoneCache[type] = p;
            }
            return p;
        }

        // ---- Invoke timers ----

        internal static void AddInvoke(MonoBehaviour b, string methodName, float time, float repeatRate)
        {
            invokes.Add(new InvokeTimer { owner = b, methodName = methodName, due = Time.now + time, rate = repeatRate });
        }

        internal static void CancelInvokes(MonoBehaviour b, string methodName)
        {
            foreach (InvokeTimer t in invokes)
            {
                if (ReferenceEquals(t.owner, b) && (methodName == null || t.methodName == methodName))
                {
                    t.cancelled = true;
                }
            }
        }

        internal static bool IsInvoking(MonoBehaviour b, string methodName)
        {
            foreach (InvokeTimer t in invokes)
            {
                if (!t.cancelled && ReferenceEquals(t.owner, b) && t.methodName == methodName)
                {
                    return true;
                }
            }
            return false;
        }

        // A repeating timer shorter than a frame fires as often as its rate says (up to 100 times a frame).
        static void RunInvokes()
        {
            foreach (InvokeTimer t in invokes.ToArray())
            {
                if (t.cancelled || t.owner.m_Destroyed)
                {
                    t.cancelled = true;
                    continue;
                }
                for (int n = 0; n < 100 && !t.cancelled && Time.now >= t.due - Epsilon && IsLive(t.owner.gameObject); n++)
                {
                    if (t.rate > 0f)
                    {
                        t.due += t.rate;
                    }
                    else
                    {
                        t.cancelled = true;
                    }
                    MethodInfo m = FindMethod(t.owner.GetType(), t.methodName, Type.EmptyTypes);
                    if (m == null)
                    {
                        Debug.LogError("Trying to Invoke method: " + t.owner.GetType().Name + "." + t.methodName + " couldn't be called.");
                        t.cancelled = true;
                        break;
                    }
                    Call(t.owner, m, null);
                }
            }
            invokes.RemoveAll(t => t.cancelled);
        }
    }
}
