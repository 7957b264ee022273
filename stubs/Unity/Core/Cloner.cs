// Stand-in for what UnityEngine.Object.Instantiate does inside the engine: clones a GameObject hierarchy with its
// components, copying serialized fields by reflection and pointing references into the cloned hierarchy at the clones.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine.StandIn
{
    internal static class Cloner
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
        static readonly Dictionary<Type, FieldInfo[]> cloneFieldCache = new Dictionary<Type, FieldInfo[]>();

        internal static Object Clone(Object original, bool setPose, Vector3 position, Quaternion rotation)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject;
            if (source is null && original is Component)
            {
                source = ((Component)original).gameObject;
            }
            if (source is null)
            {
                Object copy = original.CloneAsset();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, Object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root = CloneTree(source, null, map, pairs);
            foreach (var pair in pairs)
            {
                foreach (FieldInfo f in SerializedFields(pair.Key.GetType(), true))
                {
                    object value;
                    if (TryCopy(f.GetValue(pair.Key), map, 0, out value))
                    {
                        f.SetValue(pair.Value, value);
                    }
                }
            }
            root.name = source.name + "(Clone)";
            root.transform.rotation = setPose ? rotation : source.transform.rotation;
            root.transform.position = setPose ? position : source.transform.position;
            List<GameObject> all = new List<GameObject>();
            root.Gather(all);
            foreach (GameObject go in all)
            {
                foreach (Component c in go.components.ToArray())
                {
                    MonoBehaviour b = c as MonoBehaviour;
                    if (b != null && PlayerLoop.IsLive(go))
                    {
                        PlayerLoop.Activate(b);
                    }
                }
            }
            return original is Component ? map[original] : root;
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject go = GameObject.CreateBare(src.name, true, src.transform is RectTransform);
            go.isPlaceholder = src.isPlaceholder;
            go.layer = src.layer;
            go.tag = src.tag;
            go.m_Active = src.activeSelf;
            map[src] = go;
            map[src.transform] = go.transform;
            if (!(parent is null))
            {
                go.transform.m_Parent = parent;
                parent.children.Add(go.transform);
            }
            go.transform.CopyLocal(src.transform);
            foreach (Component c in src.components)
            {
                if (c is Transform || c.m_Destroyed)
                {
                    continue;
                }
                Component copy = GameObject.NewComponent(c.GetType());
                copy.m_GameObject = go;
                go.components.Add(copy);
                if (c is Behaviour)
                {
                    ((Behaviour)copy).m_Enabled = ((Behaviour)c).m_Enabled;
                }
                map[c] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(c, copy));
            }
            foreach (Transform child in src.transform.children)
            {
                CloneTree(child.gameObject, go.transform, map, pairs);
            }
            return go;
        }

        // Fields Unity serializes: public or [SerializeField], not static/readonly/[NonSerialized]. When cloning, the
        // stand-in's own component types (this assembly) keep all their state fields; runtime-only state there is [NonSerialized].
        internal static FieldInfo[] SerializedFields(Type type, bool cloning)
        {
            Dictionary<Type, FieldInfo[]> cache = cloning ? cloneFieldCache : fieldCache;
            FieldInfo[] result;
            if (cache.TryGetValue(type, out result))
            {
                return result;
            }
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Transform) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    if (f.IsInitOnly || f.IsLiteral || f.IsNotSerialized)
                    {
                        continue;
                    }
                    if (f.IsPublic || f.IsDefined(typeof(SerializeField), true) || (cloning && t.Assembly == typeof(Object).Assembly))
                    {
                        list.Add(f);
                    }
                }
            }
            result = list.ToArray();
            cache[type] = result;
            return result;
        }

        internal static bool SerializableClass(Type t)
        {
            return t.IsClass && t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t) && !t.IsGenericType
                && (t.Namespace == null || !t.Namespace.StartsWith("System"));
        }

        static bool SerializableElement(Type t)
        {
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType || typeof(Object).IsAssignableFrom(t) || SerializableClass(t);
        }

        // Copies a field value as Unity's serializer would: Object references remapped into the clone, values and
        // [Serializable] classes, arrays and lists copied. Returns false for what Unity does not serialize (left as constructed).
        static bool TryCopy(object value, Dictionary<object, Object> map, int depth, out object result)
        {
            result = value;
            // A null field stays null in the clone, unlike Unity, whose serializer has no null for
            // a [Serializable] class field or list element and gives the clone a new default
            // instance there.
            if (value == null || value is string)
            {
                return true;
            }
            Object o = value as Object;
            if (!(o is null))
            {
                Object mapped;
                if (map.TryGetValue(o, out mapped))
                {
                    result = mapped;
                }
                return true;
            }
            Type t = value.GetType();
            // Any struct is copied whole here, private fields included; Unity copies only structs
            // it serializes (built-in or [Serializable]) and only their serialized fields, leaving
            // the rest as constructed.
            if (t.IsValueType)
            {
                return true;
            }
            if (depth > 7)
            {
                return false;
            }
            if (t.IsArray)
            {
                Type e = t.GetElementType();
                if (t.GetArrayRank() != 1 || !SerializableElement(e))
                {
                    return false;
                }
                Array src = (Array)value;
                Array dst = Array.CreateInstance(e, src.Length);
                for (int i = 0; i < src.Length; i++)
                {
                    object item;
                    if (TryCopy(src.GetValue(i), map, depth + 1, out item))
                    {
                        dst.SetValue(item, i);
                    }
                }
                result = dst;
                return true;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                if (!SerializableElement(t.GetGenericArguments()[0]))
                {
                    return false;
                }
                IList dst = (IList)Activator.CreateInstance(t);
                foreach (object element in (IList)value)
                {
                    object item;
                    dst.Add(TryCopy(element, map, depth + 1, out item) ? item : null);
                }
                result = dst;
                return true;
            }
            if (!SerializableClass(t))
            {
                return false;
            }
            object copy = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true)
                : RuntimeHelpers.GetUninitializedObject(t);
            foreach (FieldInfo f in SerializedFields(t, true))
            {
                object item;
                if (TryCopy(f.GetValue(value), map, depth + 1, out item))
                {
                    f.SetValue(copy, item);
                }
            }
            result = copy;
            return true;
        }
    }
}
