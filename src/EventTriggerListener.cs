using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Turns the event system's select, deselect and click events on an object into plain
/// callbacks that get the object.
/// </summary>
public class EventTriggerListener : MonoBehaviour, ISelectHandler, IDeselectHandler, IPointerClickHandler
{
    public delegate void VoidDelegate(GameObject go);

    public VoidDelegate onSelect;
    public VoidDelegate onDeSelect;
    public VoidDelegate onClick;

    /// <summary>
    /// The listener of go, added on first use.
    /// </summary>
    public static EventTriggerListener Get(GameObject go)
    {
        EventTriggerListener listener = go.GetComponent<EventTriggerListener>();
        if (listener == null)
        {
            listener = go.AddComponent<EventTriggerListener>();
        }
        return listener;
    }

    public void OnSelect(BaseEventData eventData)
    {
        if (onSelect != null)
        {
            onSelect(gameObject);
        }
    }

    public void OnDeselect(BaseEventData eventData)
    {
        if (onDeSelect != null)
        {
            onDeSelect(gameObject);
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (onClick != null)
        {
            onClick(gameObject);
        }
    }
}
