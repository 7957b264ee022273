/*
 * Shows a key point's full name while the pointer hovers over it and restores its short label when
 * the pointer leaves.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


namespace zalroVex.UI.Pad
{
	public class KeyPointTip : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
	{
		public KeyPoint keyPoint;
		public RectTransform imageBg;
		public void OnPointerEnter(PointerEventData eventData)
		{
			Show(true);
		}

		public void OnPointerExit(PointerEventData eventData)
		{
			Show(false);
		}

		void Show(bool state)
		{
			if (state)
			{
				imageBg.gameObject.SetActive(true);
				string fullName = KeyPointUtils.GetKeyPointFullName(keyPoint.state);

				//修复原来的位置名称显示 normal-release 出错bug
				keyPoint.SetKeyPointText(fullName);
				// The label and its background are sized at 9 units per character, so a
				// 12-character name gets width 108. SetAsLastSibling draws the hovered point above
				// its siblings.
				float width = fullName.Length * 9;
				keyPoint.GetKeyPointText().rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
				imageBg.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
				keyPoint.transform.SetAsLastSibling();
			}
			else
			{
				imageBg.gameObject.SetActive(false);

				//修复原来的位置名称显示 normal-release 出错bug
				keyPoint.SetKeyPointText(keyPoint.curShowName);
				// The short label goes back to a fixed width of 34.
				keyPoint.GetKeyPointText().rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 34);
			}
		}
	}
}
