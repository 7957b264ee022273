// Stand-in for UnityEngine.UI.Toggle/ToggleGroup (Unity engine, not available here): isOn with onValueChanged,
// exclusive groups.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Toggle : Selectable, IPointerClickHandler
    {
        [System.Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        private bool m_IsOn;
        private ToggleGroup m_Group;
        [System.NonSerialized]
        private ToggleGroup m_RegisteredIn;
        private Graphic m_Graphic;

        // A placeholder prefab's toggle gets its check mark as a child placeholder, as serialized fields do.
        public Graphic graphic
        {
            get
            {
                if (m_Graphic == null && gameObject.isPlaceholder)
                    m_Graphic = gameObject.PlaceholderChild("graphic").GetComponent<Image>();
                return m_Graphic;
            }
            set { m_Graphic = value; }
        }
        public ToggleEvent onValueChanged = new ToggleEvent();

        public ToggleGroup group
        {
            get { return m_Group; }
            set
            {
                m_Group = value;
                Register(IsActive() ? m_Group : null);
                if (m_Group != null && m_IsOn && IsActive())
                    m_Group.NotifyToggleOn(this);
            }
        }

        /// <summary>
        /// Unlike Unity, this setter does not check whether the group itself is active and enabled
        /// before notifying it, and it plays no check-mark fade.
        /// </summary>
        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value)
                    return;
                m_IsOn = value;
                if (m_Group != null && IsActive())
                {
                    // In a group that may not be empty, the last toggle on stays on.
                    if (m_IsOn || (!m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff))
                    {
                        m_IsOn = true;
                        m_Group.NotifyToggleOn(this);
                    }
                }
                onValueChanged.Invoke(m_IsOn);
            }
        }

        private void Register(ToggleGroup target)
        {
            if (m_RegisteredIn == target)
                return;
            if (m_RegisteredIn != null)
                m_RegisteredIn.Unregister(this);
            m_RegisteredIn = target;
            if (target != null)
                target.Register(this);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            Register(m_Group);
        }

        protected override void OnDisable()
        {
            Register(null);
            base.OnDisable();
        }

        /// <summary>
        /// The pointer button is ignored in this stub, whereas Unity toggles only on a left click.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (!IsActive() || !IsInteractable())
                return;
            isOn = !isOn;
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        private readonly List<Toggle> m_Toggles = new List<Toggle>();

        public bool allowSwitchOff;

        internal void Register(Toggle toggle)
        {
            if (!m_Toggles.Contains(toggle))
                m_Toggles.Add(toggle);
        }

        internal void Unregister(Toggle toggle)
        {
            m_Toggles.Remove(toggle);
        }

        internal bool AnyTogglesOn()
        {
            return m_Toggles.Exists(t => t.isOn);
        }

        internal void NotifyToggleOn(Toggle toggle)
        {
            foreach (Toggle other in m_Toggles.ToArray())
            {
                if (other != toggle)
                    other.isOn = false;
            }
        }

        /// <summary>
        /// Unlike Unity, which also switches off all but the first of several toggles already on,
        /// this stub only turns on the first toggle when none is on.
        /// </summary>
        protected override void Start()
        {
            base.Start();
            if (!allowSwitchOff && m_Toggles.Count > 0 && !AnyTogglesOn())
                m_Toggles[0].isOn = true;
        }
    }
}
