/*
 * Connects a slider and the arrow keys to frame-by-frame playback of one person, picked from
 * PeopleMag's list by peopleid in Start. Stepping only works while the person can play and is not
 * in the Play state.
 */
using Client.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace zalroVex.UI.Pad
{
	public class ProgressEvent : MonoBehaviour
	{
		public int peopleid;

		private People people;

		private Slider slider;

		private void Start()
		{
			people = MonoSingleton<PeopleMag>.Instance.G_PeopleList[peopleid];
			slider = GetComponent<Slider>();
		}

		public void PlayInFrame(float progress)
		{
			if (people == null || !people.IsCanPlay() || people.playerState == PlayerState.Play)
				return;
			people.SignPauseTime();
			// Multiplying and dividing by 10000 cancels, so the frame is floor(progress * Count).
			// With 200 frames, progress 0.5 gives frame 100; progress 1 gives 200, and the check
			// below then plays frame 199, the last index.
			int currentFrame = (int)Mathf.FloorToInt(progress * 10000 * people.HitDatas.Count / 10000);
			people.ClearClubData();
			people.PlayInOneFarme(currentFrame);

			if (progress == 1)
			{
				people.PlayInOneFarme(people.HitDatas.Count - 1);
			}
		}

		public void PlayPreviousFrame(Slider progress)
		{
			if (people.IsCanPlay() && people.playerState != PlayerState.Play)
			{
				// At value 1 the formula gives Count, so 2 is subtracted to land one before the
				// last frame: with 200 frames, 198.
				int add = progress.value == 1 ? 2 : 1;
				int currentFrame = (int)Mathf.FloorToInt(progress.value * 10000 * people.HitDatas.Count / 10000) - add;
				if (currentFrame < 0)
					return;
				people.PlayInOneFarme(currentFrame);
			}

		}

		public void PlayNextFrame(Slider progress)
		{

			if (people.IsCanPlay() && people.playerState != PlayerState.Play)
			{
				int currentFrame = (int)Mathf.FloorToInt(progress.value * 10000 * people.HitDatas.Count / 10000) + 1;
				people.PlayInOneFarme(currentFrame);
			}
		}

		private void Update()
		{
			if (Input.GetKeyDown(KeyCode.LeftArrow))
			{
				if (people.IsCanPlay() && people.playerState != PlayerState.Play)
				{
					PlayPreviousFrame(slider);
				}
			}
			else if (Input.GetKeyDown(KeyCode.RightArrow))
			{
				if (people.IsCanPlay() && people.playerState != PlayerState.Play)
				{
					PlayNextFrame(slider);
				}
			}
		}
	}
}
