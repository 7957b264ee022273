/*
 * A MonoBehaviour exposing an OnEnd callback of the parameterless CallBack delegate type.
 */
using UnityEngine;

namespace zalroVex.UI.Pad
{
    public class TestBase : MonoBehaviour
    {
        public delegate void CallBack();

        public CallBack OnEnd;
    }
}
