using UnityEngine;

namespace zalroVex.UI.Pad
{
    /// <summary>
    /// Tutorial help page shown in the centre of the main window.
    /// </summary>
    public class HelpPageController : MonoBehaviour
    {
    }
}
