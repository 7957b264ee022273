/*
 * A clickable, draggable marker on the progress bar that jumps playback to a saved state point.
 * Init takes the stored point and converts its frame to a play index, while init sets the person,
 * slider and click callback. OnClickPoint uses all three of those, so both calls are needed before
 * a click.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using System;
using Client.Utils;
using zalroVex.Data;

namespace zalroVex.UI.Pad
{
	public class MakerPoint : MonoBehaviour, IPointerClickHandler, IDragHandler, IEndDragHandler
	{
		public bool isDraging;
		public UnityEngine.UI.Image image;
		public bool isUsed;
		public int index; //int 查找时使用
		public float value; //float 赋值时使用
		public int peopleId;
		public UnityEngine.UI.Slider progress;
		public Action<MakerPoint> action;
		[SerializeField]
		private UnityEngine.UI.Button.ButtonClickedEvent m_OnClick = new UnityEngine.UI.Button.ButtonClickedEvent();
		public ToggleEvent onValueChanged = new ToggleEvent();
		public StatePointObject statePointObject;
		/// <summary>
		/// Clicks are ignored while a drag is in progress.
		/// </summary>
		public void OnPointerClick(PointerEventData eventData)
		{
			if (m_OnClick != null && !isDraging)
			{
				m_OnClick.Invoke();
			}
		}

		/// <summary>
		/// Every drag event is forwarded to onValueChanged.
		/// </summary>
		public void OnDrag(PointerEventData eventData)
		{
			isDraging = true;
			if (onValueChanged != null)
			{
				onValueChanged.Invoke(eventData);
			}
		}

		public void OnEndDrag(PointerEventData eventData)
		{
			isDraging = false;
		}

		[Serializable]
		public class ToggleEvent : UnityEvent<BaseEventData>
		{
		}

		public void Init(StatePointObject _statePointObject)
		{
			statePointObject = _statePointObject;
			isUsed = true;
			// For example, frame 9 with insertFrameCount 4 gives index 36; saving in KeyPointUI
			// divides it back.
			index = _statePointObject.frameIndex * Base.It.ConfigData.insertFrameCount;
		}

		public void init(int _peopleId, UnityEngine.UI.Slider _slider, Action<MakerPoint> ac)
		{
			peopleId = _peopleId;
			progress = _slider;
			action = ac;
		}

		public void SetColorPointHighlight()
		{
			switch (ClientConfig.skinType)
			{
				case EnumSkinSetting.Normal:
					image.color = new Color(87 / 255.0f, 156 / 255.0f, 71 / 255.0f);
					break;
				case EnumSkinSetting.Sunshine:
					image.color = new Color(70 / 255.0f, 213 / 255.0f, 135 / 255.0f);
					break;
			}
		}

		public void OnClickPoint()
		{
			PlayInFram(index, peopleId);
			progress.value = value;
			SetColorPointHighlight();
			if (action != null)
			{
				action(this);
			}
		}

		public void PlayInFram(int index, int peopleid)
		{
			var people = MonoSingleton<PeopleMag>.Instance.G_PeopleList[peopleid];
			people.PlayInOneFarme(index);
		}

		public void Clear()
		{
			statePointObject = null;
			isUsed = false;
			// Index -1 together with isUsed false marks the marker as unused, so
			// CheckMakerPointIndex skips it.
			index = -1;
		}

		bool isAniming;
		/// <summary>
		/// The isAniming guard drops calls while a flash is running, so the colour captured at the
		/// start of the flash is the one restored.
		/// </summary>
		public void FlashAnim()
		{
			if (isAniming)
				return;
			isAniming = true;
			StartCoroutine(FlashAnim_imp());
		}
		Color before_flash_color = Color.clear;
		System.Collections.IEnumerator FlashAnim_imp()
		{
			before_flash_color = this.image.color;
			// Three red and gray cycles of 0.05 s per colour last about 0.3 s in total.
			for (int i = 0; i < 3; i++)
			{
				image.color = Color.red;
				yield return new WaitForSeconds(0.05f);
				image.color = Color.gray;
				yield return new WaitForSeconds(0.05f);
			}
			this.image.color = before_flash_color;
			isAniming = false;
		}
	}
}
