using UnityEngine;
using UnityEngine.UI;

namespace Client.Utils
{
    /// <summary>
    /// Blurred copy of a screen shot, shown on the RawImage of the same object. The shot is scaled
    /// down by downSample and then box-blurred iterations times with the given radius.
    /// </summary>
    public class ImageEffectBlur : MonoBehaviour
    {
        public int downSample = 4;
        public int blurRadius = 2;
        public int iterations = 2;

        private Texture2D _blurred;

        public void SetShot(Texture2D shot)
        {
            int step = Mathf.Max(1, downSample);
            int width = Mathf.Max(1, shot.width / step);
            int height = Mathf.Max(1, shot.height / step);
            Color[] source = shot.GetPixels();
            Color[] pixels = new Color[width * height];
            // Each target pixel is the mean of its step x step block of the shot.
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    Color sum = Color.clear;
                    int count = 0;
                    for (int sy = y * step; sy < Mathf.Min((y + 1) * step, shot.height); sy++)
                    {
                        for (int sx = x * step; sx < Mathf.Min((x + 1) * step, shot.width); sx++)
                        {
                            sum += source[sy * shot.width + sx];
                            count++;
                        }
                    }
                    pixels[y * width + x] = sum / count;
                }
            }
            for (int i = 0; i < iterations; i++)
            {
                pixels = BoxBlur(pixels, width, height, 1, 0);
                pixels = BoxBlur(pixels, width, height, 0, 1);
            }
            _blurred = new Texture2D(width, height);
            _blurred.SetPixels(pixels);
            _blurred.Apply();
        }

        /// <summary>
        /// One pass of a box blur along (dx, dy); samples past the edge repeat the edge pixel.
        /// </summary>
        Color[] BoxBlur(Color[] src, int width, int height, int dx, int dy)
        {
            Color[] dst = new Color[src.Length];
            int r = Mathf.Max(0, blurRadius);
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    Color sum = Color.clear;
                    for (int k = -r; k <= r; k++)
                    {
                        int sx = Mathf.Clamp(x + k * dx, 0, width - 1);
                        int sy = Mathf.Clamp(y + k * dy, 0, height - 1);
                        sum += src[sy * width + sx];
                    }
                    dst[y * width + x] = sum / (2 * r + 1);
                }
            }
            return dst;
        }

        void OnEnable()
        {
            RawImage image = GetComponent<RawImage>();
            if (image != null && _blurred != null)
            {
                image.texture = _blurred;
            }
        }
    }
}
