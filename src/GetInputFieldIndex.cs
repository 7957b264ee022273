/*
 * Copies this object's index into the UserController's index whenever its UI element is selected.
 */
using zalroVex.UI.Pad;
using UnityEngine;
using UnityEngine.EventSystems;

public class GetInputFieldIndex : MonoBehaviour, ISelectHandler
{
    public int index;

    public UserController uc;

    public void OnSelect(BaseEventData eventData)
    {
        uc.index = index;
    }
}
