/*
 * Declares an empty MonoBehaviour with no fields or behavior.
 */
using UnityEngine;

namespace zalroVex.UI.Pad
{
    public class GraphSettingController:MonoBehaviour
    {
    }
}
