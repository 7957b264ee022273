using UnityEngine;

namespace Client.Utils
{
    /// <summary>
    /// Scene object that runs the shared coroutines (Common.StartCoroutine). It survives scene
    /// loads, so those coroutines are not cut off by a level change.
    /// </summary>
    public class MainBehaviour : MonoSingleton<MainBehaviour>
    {
        public MonoBehaviour MainMono
        {
            get { return this; }
        }

        public override void initialize()
        {
            Common.AddComponent<DontDestroyer>(gameObject);
        }
    }
}
