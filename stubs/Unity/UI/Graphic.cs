// Stand-in for UnityEngine.UI.Graphic/MaskableGraphic/VertexHelper (Unity engine, not available here): state, no drawing.
using System.Collections;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    [RequireComponent(typeof(CanvasRenderer))]
    public abstract class Graphic : UIBehaviour
    {
        private Color m_Color = Color.white;
        private CanvasRenderer m_CanvasRenderer;

        public virtual Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        protected bool useLegacyMeshGeneration { get; set; }

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }

        public CanvasRenderer canvasRenderer
        {
            get
            {
                if (m_CanvasRenderer == null)
                    m_CanvasRenderer = GetComponent<CanvasRenderer>();
                return m_CanvasRenderer;
            }
        }

        /// <summary>
        /// ignoreTimeScale is ignored here; Unity uses unscaled time when it is true.
        /// </summary>
        public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            if (duration <= 0f || !isActiveAndEnabled)
                canvasRenderer.SetAlpha(alpha);
            else
                StartCoroutine(FadeAlpha(canvasRenderer.GetAlpha(), alpha, duration));
        }

        private IEnumerator FadeAlpha(float from, float to, float duration)
        {
            for (float t = 0f; t < duration; t += Time.deltaTime)
            {
                canvasRenderer.SetAlpha(Mathf.Lerp(from, to, t / duration));
                yield return null;
            }
            canvasRenderer.SetAlpha(to);
        }

        /// <summary>
        /// This only clears here; Unity's default adds a quad over the rect in the graphic's color.
        /// </summary>
        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class VertexHelper
    {
        public void Clear()
        {
        }
    }
}
