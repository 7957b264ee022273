/*
 * Configures the button bar on a graph item: which of the drag, zoom-out and zoom-in buttons show,
 * their icon colors, and the bar's position and icon sizes for each grid type. SetVis works in
 * three passes: visibility for the simple big types, then overrides for the two compare types,
 * then layout per grid type. Colors depend on ClientConfig.skinType, with gray for off or inactive
 * states. dragLargenBgImage is optional, and every use of it is null-checked.
 */
using UnityEngine;
using UnityEngine.UI;

namespace zalroVex.UI.Pad
{
    public class GraphItemButtonUI:MonoBehaviour
    {
        //整个button框的窗口
        public RectTransform rectrans;
        //两个具体按钮
        public Button dragLargenButton, zoomOutButton, zoomInButton;
        //两个按钮的icon
        public Image dragLargenImage, dragLargenBgImage, zoomOutImage, zoomInImage;


        #region 设置button工具
        /// <summary>
        /// Sets the rect's actual width and height while keeping its current anchors.
        /// </summary>
        public void SetRectWidthAndHeight(RectTransform rect, float width, float height)
        {
            rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
            rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
        }
        /// <summary>
        /// True picks one fixed color for the Normal skin and another for any other skin; false
        /// always sets gray.
        /// </summary>
        public void SetButtonColor(Image image, bool state)
        {
            if (state)
            {
                if (Client.Utils.ClientConfig.skinType == EnumSkinSetting.Normal)
                {
                    image.color = new Color(160f / 255, 163f / 255, 182f / 255, 1f);
                }
                else
                {
                    image.color = new Color(0, 101f / 255, 209f / 255, 1f);
                }
            }
            else
            {
                image.color = Color.gray;
            }
        }
        /// <summary>
        /// Only shows or hides the drag button's background image; the icon color is untouched.
        /// GraphDragLine calls this with false when a drag begins.
        /// </summary>
        public void SetDraButtonColor(bool state)
        {
            if (dragLargenBgImage == null)
            {
                return;
            }
            if (!state)
            {
                dragLargenBgImage.gameObject.SetActive(false);
            }
            else
            {
                dragLargenBgImage.gameObject.SetActive(true);
            }
        }

        public void SetVis(GraphGridType itemType, GraphType graphtype)
        {
            // Only SimpleBig and SimpleFull show the zoom buttons, and they show the drag button
            // only for Curve graphs, starting with its active color and its background hidden.
            // Every other grid type hides all three buttons at this step.
            if (itemType == GraphGridType.SimpleBig || itemType == GraphGridType.SimpleFull)
            {
                zoomOutButton.gameObject.SetActive(true);
                zoomInButton.gameObject.SetActive(true);
                if (graphtype == GraphType.Curve)
                {
                    dragLargenButton.gameObject.SetActive(true);
                    SetButtonColor(dragLargenImage, true);
                    if (dragLargenBgImage != null)
                    {
                        dragLargenBgImage.gameObject.SetActive(false);
                    }
                }
                else
                {
                    dragLargenButton.gameObject.SetActive(false);
                }
            }
            else
            {
                dragLargenButton.gameObject.SetActive(false);
                zoomOutButton.gameObject.SetActive(false);
                zoomInButton.gameObject.SetActive(false);
            }
            // The compare types hide zoom-out and show zoom-in, and give the two icons opposite
            // colors. CompareVec gets a fixed color on zoom-out and gray on zoom-in, and
            // CompareVecBig the reverse.
            if (itemType == GraphGridType.CompareVec)
            {
                zoomOutButton.gameObject.SetActive(false);
                zoomInButton.gameObject.SetActive(false);
                zoomOutImage.color = new Color(30f / 255, 181f / 255, 172f / 255, 1f);
                zoomInButton.gameObject.SetActive(true);
                zoomInImage.color = Color.gray;

            }
            else if (itemType == GraphGridType.CompareVecBig)
            {
                zoomOutButton.gameObject.SetActive(false);
                zoomInButton.gameObject.SetActive(false);
                zoomOutImage.color = Color.gray;
                zoomInButton.gameObject.SetActive(true);
                zoomInImage.color = new Color(30f / 255, 181f / 255, 172f / 255, 1f);
            }
            //设置VS(垂直)的按钮
            if (itemType == GraphGridType.SimpleVec)
            {
                // SimpleVec keeps the zoom buttons hidden from the first pass but still sizes
                // their icons to 50 by 50, larger than the 34 by 34 used by the big layouts.
                rectrans.anchoredPosition = new Vector2(0, -15f);
                rectrans.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 140);
                rectrans.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 44);
                SetRectWidthAndHeight(dragLargenImage.rectTransform, 36, 27);
                SetRectWidthAndHeight(zoomOutImage.rectTransform, 50, 50);
                SetRectWidthAndHeight(zoomInImage.rectTransform, 50, 50);
            }
            //设置Simple(大图)的按钮
            else if (itemType == GraphGridType.SimpleBig)
            {
                // SimpleBig and SimpleFull use identical sizes and differ only in anchored y, -20
                // against -50. Any grid type not handled in this chain keeps its position and
                // sizes unchanged.
                rectrans.anchoredPosition = new Vector2(0, -20f);
                rectrans.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 150);
                rectrans.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 60);
                SetRectWidthAndHeight(dragLargenImage.rectTransform, 24, 22);
                if (dragLargenBgImage != null)
                {
                    SetRectWidthAndHeight(dragLargenBgImage.rectTransform, 40, 40);
                }
                SetRectWidthAndHeight(zoomOutImage.rectTransform, 34, 34);
                SetRectWidthAndHeight(zoomInImage.rectTransform, 34, 34);
            }
            //设置简图双屏的按钮的样式
            else if (itemType == GraphGridType.SimpleFull)
            {
                rectrans.anchoredPosition = new Vector2(0, -50f);
                rectrans.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 150);
                rectrans.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 60);
                SetRectWidthAndHeight(dragLargenImage.rectTransform, 24, 22);
                if (dragLargenBgImage != null)
                {
                    SetRectWidthAndHeight(dragLargenBgImage.rectTransform, 40, 40);
                }
                SetRectWidthAndHeight(zoomOutImage.rectTransform, 34, 34);
                SetRectWidthAndHeight(zoomInImage.rectTransform, 34, 34);
            }
            //设置Compare的按钮的样式
            else if (itemType == GraphGridType.CompareVec)
            {
                // This repeats the state set above, so compare types end with zoomOut hidden and
                // zoomIn shown.
                zoomOutButton.gameObject.SetActive(false);
                zoomInButton.gameObject.SetActive(true);
            }
            else if (itemType == GraphGridType.CompareVecBig)
            {
                zoomOutButton.gameObject.SetActive(false);
                zoomInButton.gameObject.SetActive(true);
            }
        }

        public void SetZootOutImageColor(bool isFull)
        {
            if (zoomOutButton != null)
            {
                // True picks a dimmer color, a fixed one on the Normal skin and gray otherwise.
                // False uses the same skin colors as SetButtonColor(true).
                if (isFull)
                {
                    if (Client.Utils.ClientConfig.skinType == EnumSkinSetting.Normal)
                    {
                        zoomOutImage.color = new Color(94 / 255f, 95f / 255f, 113f / 255f, 1);
                    }
                    else
                    {
                        zoomOutImage.color = Color.gray;
                    }
                }
                else
                {
                    if (Client.Utils.ClientConfig.skinType == EnumSkinSetting.Normal)
                    {
                        zoomOutImage.color = new Color(160f / 255, 163f / 255, 182f / 255, 1f);
                    }
                    else
                    {
                        zoomOutImage.color = new Color(0, 101f / 255, 209f / 255, 1f);
                    }
                }
            }
        }
        #endregion
    }
}
