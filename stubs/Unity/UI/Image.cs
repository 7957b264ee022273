// Stand-in for UnityEngine.UI.Image/RawImage (Unity engine, not available here): keep sprite/texture, draw nothing.
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        private Sprite m_OverrideSprite;

        public Sprite sprite;

        public Sprite overrideSprite
        {
            get { return m_OverrideSprite != null ? m_OverrideSprite : sprite; }
            set { m_OverrideSprite = value; }
        }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture;
    }
}
