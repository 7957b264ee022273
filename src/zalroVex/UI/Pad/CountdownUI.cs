using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace zalroVex.UI.Pad
{
    /// <summary>
    /// Shows the seconds left, one step a second, then runs the end action. The window is closed
    /// by its opener.
    /// </summary>
    public class CountdownUI : MonoBehaviour
    {
        public Text countText;

        private Action onEnd;

        public void StartCountDown(int sec, Action onEnd = null)
        {
            StopAllCoroutines();
            this.onEnd = onEnd;
            StartCoroutine(CountDown(sec));
        }

        IEnumerator CountDown(int sec)
        {
            for (int left = sec; left > 0; left--)
            {
                if (countText != null)
                {
                    countText.text = left.ToString();
                }
                yield return new WaitForSeconds(1f);
            }
            if (countText != null)
            {
                countText.text = "0";
            }
            Action end = onEnd;
            onEnd = null;
            if (end != null)
            {
                end();
            }
        }
    }
}
