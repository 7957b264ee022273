using UnityEngine;

namespace Client.Utils
{
    /// <summary>
    /// Keeps its GameObject alive across scene loads.
    /// </summary>
    public class DontDestroyer : MonoBehaviour
    {
        void Awake()
        {
            DontDestroyOnLoad(gameObject);
        }
    }
}
