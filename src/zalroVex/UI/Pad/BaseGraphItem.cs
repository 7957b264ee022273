/*
 * An empty MonoBehaviour with no fields or methods of its own.
 */
using UnityEngine;

namespace zalroVex.UI.Pad
{
    public class BaseGraphItem : MonoBehaviour 
    {

    }
}
