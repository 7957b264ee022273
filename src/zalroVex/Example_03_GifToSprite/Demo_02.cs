/*
 * Plays an Image as a flipbook by building a new Sprite from the current texture each frame and
 * destroying the previous one.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace zalroVex.Example_03_GifToSprite
{
    public class Demo_02 : MonoBehaviour
    {

        private float _mTime = 0;
        public Image gifTex;
        public Texture2D[] texs;
        List<Texture2D> _mTexture2Ds = new List<Texture2D>();
        private float _mSpeed = 2;
        private Sprite _mSprite;


        void Start()
        {
            _mTexture2Ds.AddRange(texs);
        }

        // Update is called once per frame
        void Update()
        {
            if (null != gifTex && _mTexture2Ds.Count > 0)
            {
                _mTime += 3 * Time.deltaTime;
                // The frame rate is 3 × 2 = 6 frames per second. For example, after 1.5 s _mTime
                // is 4.5, and 4.5 × 2 = 9, so with 4 textures the index is 9 % 4 = 1.
                int index = (int)(_mTime * _mSpeed) % _mTexture2Ds.Count;
                // Destroying the previous sprite keeps a new Sprite object from piling up every
                // frame.
                if (null != _mSprite) Destroy(_mSprite);
                _mSprite = Sprite.Create(_mTexture2Ds[index],
                    new Rect(0, 0, 508, 432), Vector2.zero);
                this.gifTex.overrideSprite = _mSprite;
            }
        }

        void OnDestroy()
        {
            if (null != _mSprite) Destroy(_mSprite);
        }
    }
}
