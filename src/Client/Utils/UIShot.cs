using UnityEngine;

namespace Client.Utils
{
    /// <summary>
    /// Screen captures for the blurred backdrop behind modal windows.
    /// </summary>
    public static class UIShot
    {
        private static Texture2D _screenShot;

        /// <summary>
        /// Captures the whole screen; the shot is kept until the next capture.
        /// </summary>
        public static void ScreenShot()
        {
            int width = Screen.width;
            int height = Screen.height;
            _screenShot = new Texture2D(width, height, TextureFormat.RGB24, false);
            _screenShot.ReadPixels(new Rect(0, 0, width, height), 0, 0);
            _screenShot.Apply();
        }

        /// <summary>
        /// Hands the last capture to the backdrop's blur; it shows the result when next enabled.
        /// </summary>
        public static void ShadowShot(ImageEffectBlur blur)
        {
            if (blur == null || _screenShot == null)
            {
                return;
            }
            blur.SetShot(_screenShot);
        }
    }
}
