// Stand-in for the UI event dispatch of UnityEngine.EventSystems (ExecuteEvents, the input module's pointer press/click);
// public so the player can click.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.StandIn
{
    public static class UIEvents
    {
        private static List<T> Handlers<T>(GameObject go) where T : class, IEventSystemHandler
        {
            List<T> result = new List<T>();
            if (go == null)
                return result;
            foreach (Component c in go.GetComponents<Component>())
            {
                T handler = c as T;
                Behaviour behaviour = c as Behaviour;
                if (handler != null && (behaviour == null || behaviour.isActiveAndEnabled))
                    result.Add(handler);
            }
            return result;
        }

        public static bool Execute<T>(GameObject go, Action<T> call) where T : class, IEventSystemHandler
        {
            List<T> handlers = Handlers<T>(go);
            foreach (T handler in handlers)
            {
                // As Unity's ExecuteEvents: a handler's exception is logged and the event goes on.
                try
                {
                    call(handler);
                }
                catch (Exception e)
                {
                    Debug.LogError(e.ToString());
                }
            }
            return handlers.Count > 0;
        }

        public static GameObject GetEventHandler<T>(GameObject go) where T : class, IEventSystemHandler
        {
            for (Transform t = go != null ? go.transform : null; t != null; t = t.parent)
            {
                if (Handlers<T>(t.gameObject).Count > 0)
                    return t.gameObject;
            }
            return null;
        }

        // The left button pressed on go: deselect on a change of selection, then pointer down on the nearest object up the
        // hierarchy that handles it (pressed; a selectable selects itself).
        static PointerEventData Press(GameObject go, out GameObject pressed)
        {
            EventSystem es = EventSystem.current;
            PointerEventData data = new PointerEventData(es);
            data.position = go.transform.position;
            if (es != null && GetEventHandler<ISelectHandler>(go) != es.currentSelectedGameObject)
                es.SetSelectedGameObject(null, data);
            pressed = GetEventHandler<IPointerDownHandler>(go);
            Execute<IPointerDownHandler>(pressed, h => h.OnPointerDown(data));
            return data;
        }

        /// <summary>
        /// A left click on go: deselect on a change of selection, pointer down (a selectable selects itself), then click
        /// on the nearest object up the hierarchy that handles clicks. Returns that object, or null.
        /// </summary>
        public static GameObject Click(GameObject go)
        {
            GameObject pressed;
            PointerEventData data = Press(go, out pressed);
            GameObject clicked = GetEventHandler<IPointerClickHandler>(go);
            Execute<IPointerClickHandler>(clicked, h => h.OnPointerClick(data));
            return clicked;
        }

        /// <summary>
        /// A left-button drag of go by delta (screen pixels) as the input module sends it: pointer down (as Click), begin
        /// drag and drag on the nearest object up the hierarchy that handles drags, then the release: pointer up (no
        /// script here handles it), the click when the pressed object is the dragged one (it stays under the pointer;
        /// a script that is dragging ignores it) and end drag. Returns the dragged object, or null.
        /// </summary>
        public static GameObject Drag(GameObject go, Vector2 delta)
        {
            GameObject pressed;
            PointerEventData data = Press(go, out pressed);
            data.pointerDrag = GetEventHandler<IDragHandler>(go);
            if (data.pointerDrag == null)
                return null;
            Execute<IBeginDragHandler>(data.pointerDrag, h => h.OnBeginDrag(data));
            data.delta = delta;
            data.position += delta;
            Execute<IDragHandler>(data.pointerDrag, h => h.OnDrag(data));
            if ((pressed ?? GetEventHandler<IPointerClickHandler>(go)) == data.pointerDrag)
                Execute<IPointerClickHandler>(data.pointerDrag, h => h.OnPointerClick(data));
            Execute<IEndDragHandler>(data.pointerDrag, h => h.OnEndDrag(data));
            return data.pointerDrag;
        }
    }
}
