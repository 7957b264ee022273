// Stand-in for UnityEngine.Object (Unity engine, not available here): == treats a destroyed object as null.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine
{
    /// <summary>
    /// Each object gets a rising instanceId that serves as its hash. Destroy only queues the object
    /// in PlayerLoop.pendingDestroy, which the end of RunFrame empties, while DestroyImmediate ends
    /// a GameObject or Component at once through its DestroyNow, and any other object is only
    /// flagged.
    /// </summary>
    public class Object
    {
        static int nextInstanceId;

        internal bool m_Destroyed;
        internal bool m_DestroyPending;
        internal bool m_Dying;
        string m_Name = "";
        int instanceId = ++nextInstanceId;

        public virtual string name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.m_Destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn)
            {
                return an && bn;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public override bool Equals(object other)
        {
            if (other != null && !(other is Object))
            {
                return false;
            }
            return this == (Object)other;
        }

        public override int GetHashCode()
        {
            return instanceId;
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        // What Instantiate does for assets that are not GameObjects or Components (materials, textures, ...).
        internal virtual Object CloneAsset()
        {
            // MemberwiseClone is shallow, so lists, arrays and other reference fields stay shared
            // between the asset and its copy, whereas Unity's copy of a ScriptableObject gets its
            // own serialized lists and arrays.
            Object copy = (Object)MemberwiseClone();
            copy.instanceId = ++nextInstanceId;
            return copy;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloner.Clone(original, false, Vector3.zero, Quaternion.identity);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Cloner.Clone(original, true, position, rotation);
        }

        public static Object Instantiate(Object original)
        {
            return Cloner.Clone(original, false, Vector3.zero, Quaternion.identity);
        }

        public static void Destroy(Object obj)
        {
            if (IsNull(obj) || obj.m_DestroyPending)
            {
                return;
            }
            obj.m_DestroyPending = true;
            PlayerLoop.pendingDestroy.Add(obj);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (IsNull(obj))
            {
                return;
            }
            GameObject go = obj as GameObject;
            Component c = obj as Component;
            if (go != null)
            {
                go.DestroyNow();
            }
            else if (c != null)
            {
                c.DestroyNow();
            }
            else
            {
                obj.m_Destroyed = true;
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if (go == null && target is Component)
            {
                go = ((Component)target).gameObject;
            }
            if (go != null)
            {
                go.transform.root.gameObject.dontDestroyOnLoad = true;
            }
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (Object o in FindAll(type))
            {
                return o;
            }
            return null;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return FindAll(typeof(T)).Cast<T>().ToArray();
        }

        static IEnumerable<Object> FindAll(Type type)
        {
            foreach (GameObject go in PlayerLoop.sceneObjects.ToArray())
            {
                if (go.m_Destroyed || !go.activeInHierarchy)
                {
                    continue;
                }
                if (type.IsInstanceOfType(go))
                {
                    yield return go;
                }
                foreach (Component c in go.components.ToArray())
                {
                    if (type.IsInstanceOfType(c) && !c.m_Destroyed)
                    {
                        yield return c;
                    }
                }
            }
        }
    }
}
