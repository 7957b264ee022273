// Stand-in for UnityEngine.GameObject and SendMessageOptions (Unity engine, not available here).
// Placeholder prefabs (made by Resources.Load for prefabs that are not in the repository) grow what the code asks of them:
// GetComponent<T>() and GetComponentInChildren<T>() add T, transform.Find makes missing children, and added components get their null
// Component/GameObject serialized fields filled with child placeholders named after the field (also inside the [Serializable]
// groups of references their field initialisers create).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.StandIn;

namespace UnityEngine
{
    /// <summary>
    /// GameObject lists its Transform first in components and, when in scene, joins
    /// PlayerLoop.sceneObjects. SetActive records which objects below it were live, flips m_Active,
    /// and lets PlayerLoop.ApplyLive send Awake/OnEnable or OnDisable wherever that changed.
    /// DestroyNow marks the whole subtree as dying, runs OnDisable for all of its scripts and then
    /// OnDestroy, detaches it from its parent, and flags everything destroyed only at the end.
    /// </summary>
    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1
    }

    public sealed class GameObject : Object
    {
        // Placeholder children nested deeper than this below a placeholder do not get their fields filled (the main
        // window's panels count the UI root above it).
        const int PlaceholderFillDepth = 9;

        internal readonly List<Component> components = new List<Component>();
        internal bool inScene;
        internal bool isPlaceholder;
        internal bool dontDestroyOnLoad;
        internal bool m_Active = true;
        Transform m_Transform;

        public GameObject(string name) : this(name, true, false)
        {
        }

        GameObject(string name, bool inScene, bool rect)
        {
            this.name = name;
            this.inScene = inScene;
            m_Transform = rect ? new RectTransform() : new Transform();
            m_Transform.m_GameObject = this;
            components.Add(m_Transform);
            if (inScene)
            {
                PlayerLoop.sceneObjects.Add(this);
            }
        }

        internal static GameObject CreateBare(string name, bool inScene, bool rect)
        {
            return new GameObject(name, inScene, rect);
        }

        internal static GameObject CreatePlaceholderPrefab(string name)
        {
            GameObject go = new GameObject(name, false, true);
            go.isPlaceholder = true;
            return go;
        }

        public Transform transform
        {
            get { return m_Transform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        /// <summary>
        /// Any int is kept here, while Unity accepts only layers 0 to 31 and logs an error for any
        /// other value.
        /// </summary>
        public int layer { get; set; }

        /// <summary>
        /// Any string is accepted here, while Unity throws for a tag that is not defined in the
        /// project.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public bool activeSelf
        {
            get { return m_Active; }
        }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = m_Transform; !(t is null); t = t.m_Parent)
                {
                    if (!t.m_GameObject.m_Active)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (m_Active == value || m_Destroyed)
            {
                return;
            }
            var states = PlayerLoop.CaptureLive(this);
            m_Active = value;
            PlayerLoop.ApplyLive(states);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            if (m_Destroyed)
            {
                return null;
            }
            if (componentType == typeof(RectTransform))
            {
                return MakeRectTransform();
            }
            if (componentType == typeof(Transform))
            {
                return m_Transform;
            }
            if (!typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
            {
                Debug.LogError("AddComponent: " + componentType + " is not a component that can be added");
                return null;
            }
            // Only the first type of each RequireComponent is honoured here; Unity also adds its
            // second and third types.
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (req.m_Type0 != null && GetComponent(req.m_Type0) == null)
                {
                    AddComponent(req.m_Type0);
                }
            }
            // No DisallowMultipleComponent check is made, so a second copy is added where Unity
            // refuses it.
            Component c = NewComponent(componentType);
            c.m_GameObject = this;
            components.Add(c);
            if (isPlaceholder)
            {
                FillPlaceholderFields(c);
            }
            MonoBehaviour b = c as MonoBehaviour;
            if (b != null && PlayerLoop.IsLive(this))
            {
                PlayerLoop.Activate(b);
            }
            return c;
        }

        // As in Unity, a script without a parameterless constructor is made all the same, and the arrays and lists it
        // serializes start empty, never null.
        internal static Component NewComponent(Type componentType)
        {
            Component c = componentType.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? (Component)Activator.CreateInstance(componentType, true)
                : (Component)RuntimeHelpers.GetUninitializedObject(componentType);
            foreach (FieldInfo f in Cloner.SerializedFields(componentType, false))
            {
                Type ft = f.FieldType;
                bool list = ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>);
                if ((ft.IsArray && ft.GetArrayRank() == 1 || list) && f.GetValue(c) == null)
                {
                    f.SetValue(c, ft.IsArray ? Array.CreateInstance(ft.GetElementType(), 0) : Activator.CreateInstance(ft));
                }
            }
            return c;
        }

        // Adding a RectTransform replaces the plain Transform, keeping place, parent and children.
        RectTransform MakeRectTransform()
        {
            RectTransform rt = m_Transform as RectTransform;
            if (rt != null)
            {
                return rt;
            }
            Transform old = m_Transform;
            rt = new RectTransform();
            rt.m_GameObject = this;
            rt.m_Parent = old.m_Parent;
            if (!(old.m_Parent is null))
            {
                List<Transform> siblings = old.m_Parent.children;
                siblings[siblings.IndexOf(old)] = rt;
            }
            foreach (Transform child in old.children)
            {
                child.m_Parent = rt;
                rt.children.Add(child);
            }
            rt.localRotation = old.localRotation;
            rt.localScale = old.localScale;
            rt.localPosition = old.localPosition;
            components[components.IndexOf(old)] = rt;
            m_Transform = rt;
            old.m_Destroyed = true;
            return rt;
        }

        internal Component FindComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c) && !c.m_Destroyed)
                {
                    return c;
                }
            }
            return null;
        }

        public Component GetComponent(Type type)
        {
            Component c = FindComponent(type);
            // A placeholder adds only concrete Component types, so an interface or an abstract
            // type still gives null, as on any other object.
            if (c is null && isPlaceholder && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
            {
                c = AddComponent(type);
            }
            return c;
        }

        public T GetComponent<T>()
        {
            object c = GetComponent(typeof(T));
            return c is null ? default(T) : (T)c;
        }

        public T[] GetComponents<T>()
        {
            List<T> result = new List<T>();
            foreach (Component c in components)
            {
                if (c is T && !c.m_Destroyed)
                {
                    result.Add((T)(object)c);
                }
            }
            return result.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            // As in Unity, the object itself is searched even when inactive; its children only when active.
            Component own = FindComponent(typeof(T));
            if (!(own is null))
            {
                return (T)(object)own;
            }
            foreach (Component c in Collect(typeof(T), false))
            {
                return (T)(object)c;
            }
            // An inactive placeholder adds nothing and gives default(T), so only an active one
            // grows the component.
            return isPlaceholder && activeInHierarchy ? GetComponent<T>() : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> result = new List<T>();
            foreach (Component c in Collect(typeof(T), includeInactive))
            {
                result.Add((T)(object)c);
            }
            return result.ToArray();
        }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            return new List<Component>(Collect(type, includeInactive)).ToArray();
        }

        IEnumerable<Component> Collect(Type type, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                yield break;
            }
            foreach (Component c in components.ToArray())
            {
                if (type.IsInstanceOfType(c) && !c.m_Destroyed)
                {
                    yield return c;
                }
            }
            foreach (Transform child in m_Transform.children.ToArray())
            {
                foreach (Component c in child.m_GameObject.Collect(type, includeInactive))
                {
                    yield return c;
                }
            }
        }

        public static GameObject Find(string name)
        {
            string[] parts = name.Split('/');
            bool fromRoot = name.StartsWith("/");
            string last = parts[parts.Length - 1];
            foreach (GameObject go in PlayerLoop.sceneObjects.ToArray())
            {
                if (go.m_Destroyed || go.name != last || !go.activeInHierarchy)
                {
                    continue;
                }
                Transform t = go.m_Transform;
                int i = parts.Length - 2;
                for (; i >= 0 && parts[i].Length > 0; i--)
                {
                    t = t.m_Parent;
                    if (t is null || t.m_GameObject.name != parts[i])
                    {
                        break;
                    }
                }
                bool matched = i < 0 || parts[i].Length == 0;
                if (matched && (!fromRoot || t.m_Parent is null))
                {
                    return go;
                }
            }
            return null;
        }

        public void SendMessage(string methodName)
        {
            SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            SendMessage(methodName, null, options);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            if (!m_Destroyed && activeInHierarchy)
            {
                foreach (Component c in components.ToArray())
                {
                    MonoBehaviour b = c as MonoBehaviour;
                    if (b == null)
                    {
                        continue;
                    }
                    MethodInfo m = PlayerLoop.FindMessage(b.GetType(), methodName);
                    if (m == null)
                    {
                        continue;
                    }
                    received = true;
                    PlayerLoop.Call(b, m, m.GetParameters().Length == 1 ? new[] { value } : null);
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        internal void DestroyNow()
        {
            if (m_Destroyed || m_Dying)
            {
                return;
            }
            List<GameObject> all = new List<GameObject>();
            Gather(all);
            foreach (GameObject go in all)
            {
                go.m_Dying = true;
                foreach (Component c in go.components)
                {
                    c.m_Dying = true;
                }
            }
            foreach (GameObject go in all)
            {
                foreach (Component c in go.components.ToArray())
                {
                    if (c is MonoBehaviour)
                    {
                        PlayerLoop.Deactivate((MonoBehaviour)c, true);
                    }
                }
            }
            foreach (GameObject go in all)
            {
                foreach (Component c in go.components.ToArray())
                {
                    if (c is MonoBehaviour)
                    {
                        PlayerLoop.Dispose((MonoBehaviour)c);
                    }
                }
            }
            Transform parent = m_Transform.m_Parent;
            if (!(parent is null))
            {
                parent.children.Remove(m_Transform);
                m_Transform.m_Parent = null;
            }
            foreach (GameObject go in all)
            {
                foreach (Component c in go.components)
                {
                    c.m_Destroyed = true;
                }
                go.m_Destroyed = true;
                PlayerLoop.sceneObjects.Remove(go);
            }
        }

        internal void Gather(List<GameObject> all)
        {
            all.Add(this);
            foreach (Transform child in m_Transform.children)
            {
                child.m_GameObject.Gather(all);
            }
        }

        // A child placeholder of this placeholder: reuses a child of that name, else makes one.
        internal GameObject PlaceholderChild(string childName)
        {
            foreach (Transform child in m_Transform.children)
            {
                if (child.m_GameObject.name == childName && !child.m_Destroyed)
                {
                    return child.m_GameObject;
                }
            }
            // The child takes inScene from this object, so children of a prefab placeholder stay
            // out of PlayerLoop.sceneObjects.
            GameObject go = new GameObject(childName, inScene, true);
            go.isPlaceholder = true;
            go.m_Transform.SetParent(m_Transform, false);
            return go;
        }

        internal void FillPlaceholderFields(Component c, List<string> keepNull = null)
        {
            // A script type that an enclosing placeholder already carries is a loop between script types: its fields stay empty.
            int depth = 0;
            // Depth counts the unbroken run of placeholder ancestors: with nine of them the fields
            // stay empty, and with eight they are filled.
            for (Transform t = m_Transform.m_Parent; !(t is null) && t.m_GameObject.isPlaceholder; t = t.m_Parent)
            {
                if (t.m_GameObject.components.Exists(x => x.GetType() == c.GetType()))
                {
                    return;
                }
                depth++;
            }
            if (depth >= PlaceholderFillDepth)
            {
                return;
            }
            FillPlaceholderFields(c, c.GetType(), false, keepNull);
        }

        // A [Serializable] group of references that a script's field initialiser creates (Unity serializes it in place)
        // has its fields filled as the script's own, one level deep.
        void FillPlaceholderFields(object owner, Type type, bool inGroup, List<string> keepNull)
        {
            foreach (FieldInfo f in Cloner.SerializedFields(type, false))
            {
                Type ft = f.FieldType;
                object value = f.GetValue(owner);
                if (!inGroup && value != null && !(value is Object) && Cloner.SerializableClass(ft) && !typeof(IEnumerable).IsAssignableFrom(ft))
                {
                    FillPlaceholderFields(value, ft, true, null);
                    continue;
                }
                bool isGo = ft == typeof(GameObject);
                if (!isGo && (!typeof(Component).IsAssignableFrom(ft) || ft.IsAbstract))
                {
                    continue;
                }
                // keepNull names fields to leave null, and "*" leaves all of this script's
                // Component and GameObject fields null; groups created by initialisers were
                // already filled above, since that branch passes no keepNull.
                if ((Object)value != null || keepNull != null && (keepNull.Contains(f.Name) || keepNull.Contains("*")))
                {
                    continue;
                }
                GameObject child = PlaceholderChild(f.Name);
                f.SetValue(owner, isGo ? (object)child : child.GetComponent(ft));
            }
        }
    }
}
