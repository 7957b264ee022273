// Stand-in for UnityEngine.Events.UnityEvent/UnityAction (Unity engine, not available here).
// Persistent calls are the listeners a prefab or scene wires (read from its view): they are serialized, so Instantiate
// copies them onto the clone's objects, RemoveAllListeners leaves them, and they run before the runtime listeners.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine.StandIn;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    internal class PersistentCall
    {
        internal Object target;
        internal string methodName;
        // The static argument written in the view; null passes the event's own value (or nothing).
        internal string argument;
        // The object the argument names, when the method takes one.
        internal Object objectArgument;

        internal void Invoke(object[] values)
        {
            if (target == null)
                return;
            // Of overloads, the one whose parameters match the call (none for a call without an argument on an event
            // without values) comes first, as the prefab stores the method with its signature.
            MethodInfo[] methods = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            foreach (MethodInfo m in argument == null && values.Length == 0 ? methods.OrderBy(x => x.GetParameters().Length) : methods.AsEnumerable())
            {
                ParameterInfo[] ps = m.GetParameters();
                if (m.Name != methodName || ps.Length > 1 || (argument != null && ps.Length != 1))
                    continue;
                object[] args = new object[ps.Length];
                if (ps.Length == 1)
                {
                    Type pt = ps[0].ParameterType;
                    if (objectArgument != null)
                        args[0] = objectArgument;
                    else if (argument != null)
                        args[0] = ViewValues.Parse(argument, pt);
                    else if (values.Length == 1 && (values[0] == null || pt.IsInstanceOfType(values[0])))
                        args[0] = values[0];
                    else
                        args[0] = pt.IsValueType ? Activator.CreateInstance(pt) : null;
                }
                try
                {
                    m.Invoke(target, args);
                }
                catch (TargetInvocationException e)
                {
                    ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
                return;
            }
            Debug.LogError("MissingMethodException: " + target.GetType().Name + "." + methodName + " for a persistent call");
        }
    }

    public abstract class UnityEventBase
    {
        internal readonly List<System.Delegate> listeners = new List<System.Delegate>();
        internal List<PersistentCall> persistentCalls = new List<PersistentCall>();

        public void RemoveAllListeners()
        {
            listeners.Clear();
        }

        internal System.Delegate[] Snapshot(params object[] values)
        {
            foreach (PersistentCall call in persistentCalls.ToArray())
                call.Invoke(values);
            return listeners.ToArray();
        }
    }

    [System.Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            listeners.Add(call);
        }

        public void Invoke()
        {
            foreach (System.Delegate d in Snapshot())
                ((UnityAction)d)();
        }
    }

    [System.Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            listeners.Add(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (System.Delegate d in Snapshot(arg0))
                ((UnityAction<T0>)d)(arg0);
        }
    }
}
