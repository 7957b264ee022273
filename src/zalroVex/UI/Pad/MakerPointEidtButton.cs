/*
 * An edit button that adds or removes a user marker at the current play position and saves the
 * change to the swing mapping. It shows one of three child objects, or none, for its four states.
 * A click while unchecked adds a marker if the page is Review, the data type is swing or pitching,
 * the first person has config and swing data, and the play index lies in range. A click while
 * checked, or the Delete key, removes the chosen marker. Each change updates the config's state
 * points and then writes the whole config file.
 */
using UnityEngine;
using Client.Utils;

namespace zalroVex.UI.Pad
{
	public class MakerPointEidtButton : MonoBehaviour
	{
		public MakerPointUI makerPointUI;
		public GameObject unCheckObject;
		public GameObject checkObject;
		public GameObject invalidObject;
		public MakerPointEidtState state;
		public MakerPoint currentChooseMakerPoint;
		public void Init(MakerPointUI _makerPointUI)
		{
			makerPointUI = _makerPointUI;
		}

		/// <summary>
		/// Applies the state set before the first frame so the child objects match it.
		/// </summary>
		void Start()
		{
			Show(state);
		}

		public void Show(MakerPointEidtState _state)
		{
			state = _state;
			if (_state == MakerPointEidtState.UnCheck)
			{
				unCheckObject.SetActive(true);
				checkObject.SetActive(false);
				invalidObject.SetActive(false);
			}
			else if (_state == MakerPointEidtState.Check)
			{
				unCheckObject.SetActive(false);
				checkObject.SetActive(true);
				invalidObject.SetActive(false);
			}
			else if (_state == MakerPointEidtState.Invalid)
			{
				unCheckObject.SetActive(false);
				checkObject.SetActive(false);
				invalidObject.SetActive(true);
			}
			else if (_state == MakerPointEidtState.None)
			{
				unCheckObject.SetActive(false);
				checkObject.SetActive(false);
				invalidObject.SetActive(false);
			}
		}

		public void ChooseMakerPoint(MakerPoint _makerpoint)
		{
			currentChooseMakerPoint = _makerpoint;
			Show(MakerPointEidtState.Check);
		}

		public void OnClickEditMakerPointButton()
		{
			if (MonoSingleton<MainUIContext>.Instance.currentPage != PageType.Review)
				return;

			OpenDataType open = MonoSingleton<MainUIContext>.Instance.CurrentOpenDataType;
			if (open != OpenDataType.Swing &&
				open != OpenDataType.Pitcher &&
				open != OpenDataType.Swing_Softball &&
				open != OpenDataType.Pitching_Softball)
				return;

			if (PeopleMag.It.G_PeopleList[0].CurrentHitConfigData == null || PeopleMag.It.G_PeopleList[0].CurrentSwingClubData == null)
				return;

			if (state == MakerPointEidtState.UnCheck || state == MakerPointEidtState.None)
			{
				bool available = makerPointUI.Available();
				int currentIndex = PeopleMag.It.G_PeopleList[0].PlayCurrentIndex;
				int min;
				int max;
				min = PeopleMag.It.G_PeopleList[0].HitStates[HitState.Idle];
				max = PeopleMag.It.G_PeopleList[0].HitStates[HitState.ClubHeightEndMax];
				// The bounds are inclusive: with Idle at 10 and ClubHeightEndMax at 120, indices
				// 10 through 120 are accepted.
				if (currentIndex < min)
				{
					return;
				}
				else if (currentIndex > max)
				{
					return;
				}

				// When makerPointUI.Available returns false, the click does nothing and the state
				// stays unchanged.
				if (available)
				{
					Show(MakerPointEidtState.Check);
					// The button is checked first; then the new marker is highlighted and its
					// state point stored before the file write.
					currentChooseMakerPoint = makerPointUI.Add(currentIndex);
					currentChooseMakerPoint.SetColorPointHighlight();
					PeopleMag.It.G_PeopleList[0].CurrentHitConfigData.statePoints.UpdateStatePoint(currentChooseMakerPoint.statePointObject);
					Singleton<zalroVex.Data.DataManager>.Instance.WriteSwingMapping(PeopleMag.It.G_PeopleList[0].CurrentHitConfigData);
				}
			}
			else if (state == MakerPointEidtState.Check)
			{
				Show(MakerPointEidtState.UnCheck);
				makerPointUI.Delete(currentChooseMakerPoint);
				//之前没有Check，现在点击Check需要删除
				PeopleMag.It.G_PeopleList[0].CurrentHitConfigData.statePoints.DeleteStatePoint(currentChooseMakerPoint.statePointObject);
				Singleton<zalroVex.Data.DataManager>.Instance.WriteSwingMapping(PeopleMag.It.G_PeopleList[0].CurrentHitConfigData);
			}
		}

		/// <summary>
		/// Clear hides all three child objects and forgets the chosen marker.
		/// </summary>
		public void Clear()
		{
			currentChooseMakerPoint = null;
			Show(MakerPointEidtState.None);
		}

		/// <summary>
		/// Polled each frame; the Delete key acts only while a marker is checked.
		/// </summary>
		void Update()
		{
			//keycode 127 Delete 46
			if (state == MakerPointEidtState.Check && Input.GetKeyDown(KeyCode.Delete))
			{
				Show(MakerPointEidtState.UnCheck);
				makerPointUI.Delete(currentChooseMakerPoint);
				PeopleMag.It.G_PeopleList[0].CurrentHitConfigData.statePoints.DeleteStatePoint(currentChooseMakerPoint.statePointObject);
				Singleton<zalroVex.Data.DataManager>.Instance.WriteSwingMapping(PeopleMag.It.G_PeopleList[0].CurrentHitConfigData);
			}
		}
	}
}
