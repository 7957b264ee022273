// Stand-in for UnityEngine.Component and UnityEngine.Behaviour (Unity engine, not available here).
using System;
using UnityEngine.StandIn;

namespace UnityEngine
{
    /// <summary>
    /// Components forward their lookups to the GameObject in m_GameObject, which
    /// GameObject.AddComponent sets. DestroyNow runs OnDisable and OnDestroy for a script through
    /// PlayerLoop before the component leaves that object's list.
    /// </summary>
    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject
        {
            get { return m_GameObject; }
        }

        public Transform transform
        {
            get { return m_GameObject is null ? null : m_GameObject.transform; }
        }

        public override string name
        {
            get { return m_GameObject is null ? base.name : m_GameObject.name; }
            set { if (m_GameObject is null) base.name = value; else m_GameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return m_GameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return m_GameObject.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return m_GameObject.GetComponentsInChildren<T>(includeInactive);
        }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            return m_GameObject.GetComponentsInChildren(type, includeInactive);
        }

        // Destroy at once: OnDisable/OnDestroy for a script, then the component leaves its GameObject.
        internal virtual void DestroyNow()
        {
            if (m_Destroyed || m_Dying)
            {
                return;
            }
            m_Dying = true;
            MonoBehaviour b = this as MonoBehaviour;
            if (b != null)
            {
                PlayerLoop.Deactivate(b, true);
                PlayerLoop.Dispose(b);
            }
            m_GameObject.components.Remove(this);
            m_Destroyed = true;
        }
    }

    public class Behaviour : Component
    {
        internal bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                {
                    return;
                }
                m_Enabled = value;
                MonoBehaviour b = this as MonoBehaviour;
                if (b != null)
                {
                    PlayerLoop.EnabledChanged(b);
                }
            }
        }

        public bool isActiveAndEnabled
        {
            get
            {
                MonoBehaviour b = this as MonoBehaviour;
                return b != null ? b.onEnabled : m_Enabled && gameObject.activeInHierarchy;
            }
        }
    }
}
