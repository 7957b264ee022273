// Stand-in for UnityEngine.EventSystems.BaseEventData/PointerEventData (Unity engine, not available here).
namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        private readonly EventSystem m_EventSystem;

        public BaseEventData(EventSystem eventSystem)
        {
            m_EventSystem = eventSystem;
        }

        /// <summary>
        /// This is read-only here; Unity's setter also selects the object through the event system.
        /// </summary>
        public GameObject selectedObject
        {
            get { return m_EventSystem != null ? m_EventSystem.currentSelectedGameObject : null; }
        }
    }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position;
        public Vector2 delta;
        public Vector2 scrollDelta;
        public GameObject pointerDrag;
        public Camera enterEventCamera;

        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }
    }
}
