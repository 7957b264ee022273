using System.Collections;
using UnityEngine;

namespace Client.Utils
{
    /// <summary>
    /// Plays the short UI sounds. This build has no audio output: a sound is an object named after
    /// it, placed under its owner, that lasts as long as the sound plays.
    /// </summary>
    public class SoundManager : Singleton<SoundManager>
    {
        /// <summary>
        /// Plays sound under parent for time seconds; the caller yields the returned Coroutine. A
        /// looping sound then goes on and its object is handed back in param.param for the caller to
        /// destroy; a one-shot sound has ended by then, so its object is gone and param.param stays
        /// null.
        /// </summary>
        public Coroutine playSound(SOUND sound, GameObject parent, bool loop, float time, CoroutineParam param)
        {
            return Common.StartCoroutine(playSound_impl(sound, parent, loop, time, param));
        }

        IEnumerator playSound_impl(SOUND sound, GameObject parent, bool loop, float time, CoroutineParam param)
        {
            GameObject soundObject = new GameObject("Sound_" + sound);
            if (parent != null)
            {
                Common.AddChild(parent.transform, soundObject.transform);
            }
            LogManager.Instance.info("play sound {0} for {1}s, loop {2}", sound, time, loop);
            if (time > 0)
            {
                yield return new WaitForSeconds(time);
            }
            // The owner may have been destroyed meanwhile, and its child with it.
            if (soundObject == null)
            {
                yield break;
            }
            if (loop)
            {
                if (param != null)
                {
                    param.param = soundObject;
                }
            }
            else
            {
                Object.Destroy(soundObject);
            }
        }
    }
}
