/*
 * Editor component with a Transform field and a context-menu entry named Change Font.
 */
using UnityEngine;

public class ChannelAllLabelFont : MonoBehaviour
{
    public Transform trans;
    [ContextMenu("Change Font")]
    public void ResetPosition()
    {
    }
}
