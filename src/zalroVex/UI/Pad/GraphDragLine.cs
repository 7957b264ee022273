/*
 * Lets the user drag across a curve graph to select a horizontal range. Begin-drag reads the plot
 * margins and width from the item, clamps the pointer into the plot area and shows a left marker
 * line. Dragging stretches a middle panel between the start x and the current x. End-drag places a
 * right marker, turns the start and end x into fractions of the plot width for item.SetCurveRange,
 * and then hides all three markers. Each handler returns at once unless item.isDrag() is true.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace zalroVex.UI.Pad
{
    public class GraphDragLine : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        /// <summary>
        /// When unset, this is filled from the ApplicationUI main canvas on the first begin-drag.
        /// </summary>
        public Canvas _canvas;
        //左侧灰色的X轴
        public RectTransform leftTrans;
        //中间黑色的区域
        public RectTransform middleTrans;
        //右侧灰色的Y轴
        public RectTransform rightTrans;
        public ScrollCurveGraphItem item;
        //拖拽开始时的位置
        public Vector2 beginLocalPoisiton;
        //拖拽进行时的位置
        public Vector2 currentLocalPosition;
        //拖拽结束时的位置
        public Vector2 endLocalPosition;
        //X轴和Y的高度
        public float y_top = 50f;
        /// <summary>
        /// Like y_top and parentWidth, this default is overwritten by getDragLineArg on every
        /// begin-drag. The markers are inset y_bottom from the bottom edge and y_top from the top.
        /// </summary>
        public float y_bottom = 40f;
        //整个背景的宽度
        public float parentWidth = 300f;
        /// <summary>
        /// x_left and x_right are the plot's left and right margins, and dragged x values are
        /// clamped to [x_left, parentWidth - x_right].
        /// </summary>
        public float x_left;
        public float x_right;
        /// <summary>
        /// True from a begin-drag that passes the isDrag check until Clear. OnApplicationFocus
        /// reads it to know a drag is in progress.
        /// </summary>
        private bool _ApplicationFocus;
        /// <summary>
        /// Holds the last OnDrag event so a focus loss can end the drag with it; it stays null
        /// until the first OnDrag call.
        /// </summary>
        private PointerEventData dragingEventData;

        #region 接口实现
        //开始拖动
        public void OnBeginDrag(PointerEventData eventData)
        {
            if (!item.isDrag())
            {
                return;
            }
            _ApplicationFocus = true;
            if (item.itemButtonUI != null)
            {
                item.itemButtonUI.SetDraButtonColor(false);
            }
            if (_canvas == null)
            {
                _canvas = Client.Utils.Singleton<Client.Utils.ApplicationUI>.Instance.mainCanvas;
            }
            //获取相关的内容
            float[] parentRectTransform = item.getDragLineArg();
            x_left = parentRectTransform[0];
            y_top = parentRectTransform[1];
            x_right = parentRectTransform[2];
            y_bottom = parentRectTransform[3];
            parentWidth = parentRectTransform[4];
            //设置显示
            setVis(leftTrans, true);
            //获取Local坐标
            RectTransformUtility.ScreenPointToLocalPointInRectangle(this.transform.GetComponent<RectTransform>(), eventData.position, eventData.enterEventCamera, out beginLocalPoisiton);
            //根据左边和右边的边距进行调整
            setLimit(ref beginLocalPoisiton);
            //设置起点的位置
            SetLinePositionAndLineWidth(leftTrans, beginLocalPoisiton.x, y_bottom, 1, y_top);
        }

        //拖动中
        public void OnDrag(PointerEventData eventData)
        {
            if (!item.isDrag())
            {
                return;
            }
            dragingEventData = eventData;
            setVis(middleTrans, true);
            //获取Local坐标
            RectTransformUtility.ScreenPointToLocalPointInRectangle(this.transform.GetComponent<RectTransform>(), eventData.position, eventData.enterEventCamera, out currentLocalPosition);

            setLimit(ref currentLocalPosition);
            //设置起点的位置
            SetPlanePositionAndWidth(middleTrans, currentLocalPosition, beginLocalPoisiton);
        }

        /// <summary>
        /// 结束拖动
        /// </summary>
        /// <param name="eventData"></param>
        public void OnEndDrag(PointerEventData eventData)
        {
            if (!item.isDrag())
            {
                return;
            }
            setVis(rightTrans, true);
            //获取Local坐标
            RectTransformUtility.ScreenPointToLocalPointInRectangle(this.transform.GetComponent<RectTransform>(), eventData.position, eventData.enterEventCamera, out endLocalPosition);

            setLimit(ref endLocalPosition);
            //设置起点的位置
            SetLinePositionAndLineWidth(rightTrans, endLocalPosition.x, y_bottom, 1, y_top);
            //设置起点的位置
            SetPlanePositionAndWidth(middleTrans, endLocalPosition, beginLocalPoisiton);
            //取得最终的选择点


            float increase = beginLocalPoisiton.x - x_left;

            float end = endLocalPosition.x - x_left;
            // Example: with x_left 40, x_right 20 and parentWidth 300, the plot is 240 wide. A
            // drag from local x 100 to 220 gives arg1 (100-40)/240 = 0.25 and arg2 (220-40)/240 =
            // 0.75. Clamping keeps both values in 0..1. A leftward drag gives arg1 greater than
            // arg2, and the two are passed unsorted.
            float realWidth = parentWidth - x_left - x_right;
            float arg1 = increase / realWidth;
            float arg2 = end / realWidth;
            Debug.LogError("arg1:" + arg1 + " arg2:" + arg2);
            item.SetCurveRange(arg1, arg2);
            // Clear hides the markers and resets the drag flag once the range has been handed to
            // the item.
            Clear();
        }
        #endregion

        /// <summary>
        /// Unity calls this on focus changes; only a loss of focus during an active drag replays
        /// the last drag event as the end of the drag.
        /// </summary>
        public void OnApplicationFocus(bool state)
        {
            //当拖拽的时候丢失文字最帧将拖拽清空
            if (_ApplicationFocus && (state == false))
            {
                this.OnEndDrag(dragingEventData);
            }
        }
        #region 设置线条和面板的宽度和座标
        //设置线条，线条是轴心在左下角的
        public void SetLinePositionAndLineWidth(RectTransform rectans, float x, float y, float linewidth, float y_top)
        {
            //设置锚点
            rectans.anchorMin = new Vector2(0f, 0f);
            // With anchors on the left edge spanning the full height, x is measured from the left.
            // The line runs from y above the bottom to y_top below the top and is linewidth wide.
            rectans.anchorMax = new Vector2(0f, 1f);
            rectans.offsetMin = new Vector2(x, y);
            rectans.offsetMax = new Vector2((x + linewidth), -y_top);

        }
        //设置面板，因为这个是在中间的所以设置参数不同
        public void SetPlanePositionAndWidth(RectTransform rectans, Vector2 currentLocalPosition, Vector2 beginLocalPoisiton)
        {
            float width = currentLocalPosition.x - beginLocalPoisiton.x;
            // A rightward drag anchors the panel to the left edge, from begin x to current x. A
            // leftward drag anchors it to the right edge, so offsets are shifted by -parentWidth.
            // For example, parentWidth 300, begin 200 and current 120 give width -80, offsetMin x
            // -180 and offsetMax x -100, which is local 120 to 200 measured from the right. This
            // holds only if the rect is parentWidth wide.
            if (width < 0)
            {
                rectans.anchorMin = new Vector2(1f, 0f);
                rectans.anchorMax = new Vector2(1f, 1f);
                float x = -parentWidth + beginLocalPoisiton.x + width;
                rectans.offsetMin = new Vector2(x, y_bottom);
                rectans.offsetMax = new Vector2((-parentWidth + beginLocalPoisiton.x), -y_top);
            }
            else
            {
                rectans.anchorMin = new Vector2(0f, 0f);
                rectans.anchorMax = new Vector2(0f, 1f);
                float x = beginLocalPoisiton.x + width;
                rectans.offsetMin = new Vector2(beginLocalPoisiton.x, y_bottom);
                rectans.offsetMax = new Vector2(x, -y_top);
            }
        }
        #endregion

        #region 设置相关以及内部调用方法
        private void setLimit(ref Vector2 poistion)
        {
            // Only x is clamped, into [x_left, parentWidth - x_right]; y passes through unchanged.
            if (poistion.x <= x_left)
            {
                poistion.x = x_left;
            }
            else if (poistion.x >= parentWidth - x_right)
            {
                poistion.x = parentWidth - x_right;
            }
        }

        private void setVis(RectTransform recttrans, bool flag)
        {
            // Null transforms are skipped, and SetActive is called only when the state actually
            // changes.
            if (recttrans != null && recttrans.gameObject.activeSelf != flag)
            {
                recttrans.gameObject.SetActive(flag);
            }
        }
        #endregion


        public void Clear()
        {
            _ApplicationFocus = false;
            setVis(leftTrans, false);
            setVis(middleTrans, false);
            setVis(rightTrans, false);
        }
    }
}
