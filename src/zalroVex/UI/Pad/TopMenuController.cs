using UnityEngine;

namespace zalroVex.UI.Pad
{
    /// <summary>
    /// Top menu bar of the main window; its buttons are wired in the prefab.
    /// </summary>
    public class TopMenuController : MonoBehaviour
    {
    }
}
