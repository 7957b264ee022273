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

        /// <summary>
        /// A left click on go: deselect on a change of selection, pointer down (a selectable selects itself), then click
        /// on the nearest object up the hierarchy that handles clicks. Returns that object, or null.
        /// </summary>
        public static GameObject Click(GameObject go)
        {
            EventSystem es = EventSystem.current;
            PointerEventData data = new PointerEventData(es);
            data.position = go.transform.position;
            if (es != null && GetEventHandler<ISelectHandler>(go) != es.currentSelectedGameObject)
                es.SetSelectedGameObject(null, data);
            Execute<IPointerDownHandler>(GetEventHandler<IPointerDownHandler>(go), h => h.OnPointerDown(data));
            GameObject clicked = GetEventHandler<IPointerClickHandler>(go);
            Execute<IPointerClickHandler>(clicked, h => h.OnPointerClick(data));
            return clicked;
        }
    }
}
