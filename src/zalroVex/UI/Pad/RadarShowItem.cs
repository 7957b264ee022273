/*
 * Empty Unity component with no fields or behaviour of its own.
 */
using UnityEngine;

namespace zalroVex.UI.Pad
{
    public class RadarShowItem : MonoBehaviour
    {
    }
}
