/*
 * Shows an idle sprite on an Image and, on request, loops a flipbook of sprites. Start converts
 * the idle texture and every frame texture into 508×432 sprites once, and the frames reuse them.
 * StartPlay runs a coroutine that shows the idle sprite for one second and then switches to Play.
 * Update then cycles the frames, and only another StartPlay returns to idle.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using UnityEngine.UI;

namespace zalroVex.UI.Pad
{
    public class CaliAnim : MonoBehaviour
    {
        private float _mSpeed = 2;

        public Texture2D idle;
        public Texture2D[] texs;
        public Sprite idle_sprite;
        public Sprite[] sprites;
        private float _mTime = 0;
        public Image image;

        public enum AnimState
        {
            None,
            Idle,
            Play
        }
        private AnimState state;

        int width = 508, height = 432;

        // Use this for initialization
        private void Start()
        {
            idle_sprite = CreateSprite(idle, width, height);
            sprites = new Sprite[texs.Length];
            for (int i=0;i<texs.Length;i++)
            {
                sprites[i] = CreateSprite(texs[i], width, height);
            }

            state = AnimState.Idle;
            image.overrideSprite = idle_sprite;
        }

        private Sprite CreateSprite(Texture2D tex, int width, int height)
        {
            return Sprite.Create(tex, new Rect(0, 0, width, height), Vector2.zero);
        }

        public void StartPlay()
        {
            // The coroutine is started by name, and each call starts a new instance.
            StartCoroutine("StartPlay_impl");
        }


        IEnumerator StartPlay_impl()
        {
            state = AnimState.Idle;
            image.overrideSprite = idle_sprite;
            yield return new WaitForSeconds(1);
            state = AnimState.Play;
        }

        void Update()
        {
            // Requiring at least one sprite prevents a modulo by zero below.
            if (state == AnimState.Play && null != image && sprites.Length > 0)
            {
                // StartPlay never resets _mTime, so a replay resumes at the frame for the
                // accumulated time, not at frame 0.
                _mTime += 3 * Time.deltaTime;
                // The frame rate is 6 frames per second. For example, _mTime 2.0 × 2 = 4, so with
                // 3 sprites the index is 4 % 3 = 1.
                int index = (int)(_mTime * _mSpeed) % sprites.Length;
                image.overrideSprite = sprites[index];
            }
        }
    }
}
