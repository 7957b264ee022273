// Stand-in for UnityEngine.Canvas/CanvasRenderer/RenderMode and UnityEngine.UI.CanvasScaler (Unity engine, not available here).
using UnityEngine.EventSystems;

namespace UnityEngine
{
    /// <summary>
    /// Unity also defines WorldSpace (2), which this stub omits.
    /// </summary>
    public enum RenderMode
    {
        ScreenSpaceOverlay = 0,
        ScreenSpaceCamera = 1
    }

    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode = RenderMode.ScreenSpaceOverlay;
        public int sortingOrder;

        public Camera worldCamera { get; set; }
    }

    public sealed class CanvasRenderer : Component
    {
        private float m_Alpha = 1f;

        public void SetAlpha(float alpha)
        {
            m_Alpha = alpha;
        }

        public float GetAlpha()
        {
            return m_Alpha;
        }
    }
}

namespace UnityEngine.UI
{
    public class CanvasScaler : UIBehaviour
    {
    }
}
