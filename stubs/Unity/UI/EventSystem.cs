// Stand-in for UnityEngine.EventSystems.EventSystem (Unity engine, not available here).
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// This stub reads and sends no input; Unity's EventSystem runs its input module each frame to
    /// send pointer and navigation events.
    /// </summary>
    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> s_EventSystems = new List<EventSystem>();
        private GameObject m_CurrentSelected;
        private bool m_SelectionGuard;

        public static EventSystem current
        {
            get { return s_EventSystems.Count > 0 ? s_EventSystems[0] : null; }
        }

        public GameObject currentSelectedGameObject
        {
            get { return m_CurrentSelected; }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            s_EventSystems.Add(this);
        }

        protected override void OnDisable()
        {
            s_EventSystems.Remove(this);
            base.OnDisable();
        }

        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (m_SelectionGuard)
            {
                Debug.LogError("Attempting to select " + selected + " while already selecting an object.");
                return;
            }
            m_SelectionGuard = true;
            if (selected != m_CurrentSelected)
            {
                StandIn.UIEvents.Execute<IDeselectHandler>(m_CurrentSelected, h => h.OnDeselect(pointer));
                m_CurrentSelected = selected;
                StandIn.UIEvents.Execute<ISelectHandler>(m_CurrentSelected, h => h.OnSelect(pointer));
            }
            m_SelectionGuard = false;
        }
    }
}
