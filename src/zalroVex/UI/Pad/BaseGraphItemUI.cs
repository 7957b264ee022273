/*
 * An empty MonoBehaviour for graph items, with no fields or methods.
 */
using UnityEngine;

namespace zalroVex.UI.Pad
{
    public class BaseGraphItemUI : MonoBehaviour
    {
    }
}
