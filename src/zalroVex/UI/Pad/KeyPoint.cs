/*
 * A draggable marker on a frame slider for one HitState of a person. Drag steps raise
 * onValueChanged with the pointer data; OnClickDrag takes such data, places the marker under the
 * pointer, clamps it against a maker point and neighbouring markers, snaps it to the nearest frame
 * of the first person's hit data and reports that frame to KeyPointUI. Edits are tracked in
 * originIndex, modifyIndex and isModify until ClearModify. Show builds a label padded so
 * overlapping markers' letters stay apart. Init must run before dragging or SetProgress, since
 * both use progress, keyPointUI and depend.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using Client.Utils;
using UnityEngine.EventSystems;

namespace zalroVex.UI.Pad
{
    public class KeyPoint : MonoBehaviour, IPointerClickHandler, IDragHandler, IEndDragHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEngine.Events.UnityEvent<BaseEventData> { }


        /// <summary>
        /// Raised only for clicks that do not end a drag.
        /// </summary>
        [SerializeField]
        private Button.ButtonClickedEvent m_OnClick = new Button.ButtonClickedEvent();//普通点击

        public ToggleEvent onValueChanged = new ToggleEvent();//拖拽

        public KeyPointOverlap.OverlapObject overlapObject;
        public Image image;
        [SerializeField]
        private Text text;

        [SerializeField]
        public HitState state;

        public KeyPointDepend depend;

        public bool isDraging;
        public int index;
        public float value;
        public int peopleId;

        public Slider progress;
        Image sprite;

        private bool isAniming = false;
        public KeyPointUI keyPointUI;

        public void OnPointerClick(PointerEventData eventData)//鼠标左键单击该组件时执行
        {
            // On release Unity's input module sends the click before the end-drag event, so
            // isDraging is still true after a drag and that click is dropped.
            if (m_OnClick != null && isDraging == false)
                m_OnClick.Invoke();
        }

        public void OnDrag(PointerEventData eventData)//拖拽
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

        void Start()
        {
            // Applies whatever label Show stored before the first frame.
            SetKeyPointText(curShowName);
        }

        public void Init(int _peopleId, Slider _slider, KeyPointUI _keyPointUI)
        {
            peopleId = _peopleId;
            progress = _slider;
            keyPointUI = _keyPointUI;
            // depend names the neighbouring HitStates and whether this marker sits first or last
            // relative to the maker point; OnClickDrag reads it on every drag step.
            depend = KeyPointUtils.GetKeyPointDepend(state);
        }

        public void SetProgress()
        {
            // value is the 0 to 1 slider position kept by the positioning helpers; index is the
            // frame that gets played.
            progress.value = value;
            PlayInFram(index, peopleId);
        }

        public void PlayInFram(int index, int peopleid)
        {
            // peopleid is used as an index into G_PeopleList, so it has to be in range.
            People p = PeopleMag.Instance.G_PeopleList[peopleid];
            p.PlayInOneFarme(index);
            return;
        }

        public void FlashAnim()
        {
            // A flash already running is not restarted, so repeated clamps during one drag give a
            // single 0.3 second flash.
            if (isAniming)
            {
                return;
            }
            isAniming = true;
            StartCoroutine(FlashAnim_imp());
        }

        Color before_flash_color = Color.clear;
        IEnumerator FlashAnim_imp()
        {
            before_flash_color = image.color;
            // Three red and gray cycles of 0.1 seconds each, then the color from before the flash
            // is restored.
            for (int i = 0; i < 3; i++)
            {
                image.color = Color.red;
                yield return new WaitForSeconds(0.05f);
                image.color = Color.gray;
                yield return new WaitForSeconds(0.05f);
            }
            image.color = before_flash_color;
            isAniming = false;
        }

        /// <summary>
        /// -1 marks that no edit frame is recorded.
        /// </summary>
        public const int defaultIndex = -1;
        private int originIndex = -1;
        private int modifyIndex = -1;
        public int OriginIndex { get { return originIndex; } }
        public int ModifyIndex { get { return modifyIndex; } }
        /// <summary>
        /// True from the first drag step of an edit until ClearModify; meanwhile originIndex keeps
        /// the frame from before the edit.
        /// </summary>
        public bool isModify;

        public void ClearModify()
        {
            // originIndex is kept; the next edit overwrites it on its first drag step.
            modifyIndex = -1;
            isModify = false;
        }

        /// <summary>
        /// 只在拖动的第一时间更新
        /// </summary>
        private void TempSaveOriginIndex()
        {
            // Runs once per edit, so later drag steps do not replace the starting frame; it also
            // marks keyPointUI as editing.
            if (!isModify)
            {
                originIndex = index;
                isModify = true;
                keyPointUI.isEditing = true;
            }
        }

        /// <summary>
        /// index改变时 更新
        /// </summary>
        private void TempSaveCurrentIndex()
        {
            modifyIndex = index;
        }

        /// <summary>
        /// 点进来
        /// </summary>
        public void OnClickDrag(BaseEventData Bdata)
        {
            // Order matters: origin saved, marker placed under the pointer, clamped against the
            // maker point, then against neighbours, snapped to a frame, and only then is the index
            // recorded and played.
            TempSaveOriginIndex();
            keyPointUI.ShowKeyPointEditUI(true);
            int DISTANCE = 25;
            if (Bdata != null)
            {
                PointerEventData eventData = Bdata as PointerEventData;
                // SetAsFirstSibling moves the dragged marker to the front of its parent's child
                // list, so it is drawn first, beneath its siblings.
                eventData.pointerDrag.transform.SetAsFirstSibling();

                setPointPosByMouse(gameObject, eventData);
            }

            // With place First the marker may not go right of the maker point, with Last not left
            // of it; x is 0, so the limit is the maker's own x, and the maker flashes whenever the
            // clamp applies.
            MakerPoint maker = null;
            //先设置maker
            if (depend.place == KeyPointDepend.Place.First)
            {
                maker = keyPointUI.CheckMakerPointIndex(false);
                if (maker != null)
                {
                    int x = 0;
                    if (gameObject.transform.localPosition.x > maker.gameObject.transform.localPosition.x - x)
                    {
                        maker.FlashAnim();
                        float y = gameObject.transform.localPosition.y;
                        gameObject.transform.localPosition = new Vector3(maker.gameObject.transform.localPosition.x - x, y, 0f);
                    }
                }
            }
            else if (depend.place == KeyPointDepend.Place.Last)
            {
                maker = keyPointUI.CheckMakerPointIndex(true);
                if (maker != null)
                {
                    int x = 0;
                    if (gameObject.transform.localPosition.x < maker.gameObject.transform.localPosition.x + x)
                    {
                        maker.FlashAnim();
                        float y = gameObject.transform.localPosition.y;
                        gameObject.transform.localPosition = new Vector3(maker.gameObject.transform.localPosition.x + x, y, 0f);
                    }
                }
            }

            // Neighbours stay DISTANCE (25) units apart: with the latter marker at x 200, a drag
            // to 190 becomes 175. The pre check runs last, so it wins when both limits cannot
            // hold.
            GameObject go = gameObject;
            GameObject latterGo = depend.latterType == HitState.None ? null : keyPointUI.GetKeyPoint(depend.latterType).gameObject;
            GameObject preGo = depend.preType == HitState.None ? null : keyPointUI.GetKeyPoint(depend.preType).gameObject;

            if (latterGo != null)
            {
                if (go.transform.localPosition.x > latterGo.transform.localPosition.x - DISTANCE)
                {
                    float y = go.transform.localPosition.y;
                    go.transform.localPosition = new Vector3(latterGo.transform.localPosition.x - DISTANCE, y, 0f);
                }
            }

            if (preGo != null)
            {
                if (go.transform.localPosition.x < preGo.transform.localPosition.x + DISTANCE)
                {
                    float y = go.transform.localPosition.y;
                    go.transform.localPosition = new Vector3(preGo.transform.localPosition.x + DISTANCE, y, 0f);
                }
            }

            // Without hit data the index is unchanged, so modifyIndex repeats the current index.
            if (keyPointUI.peoples[0].HitDatas != null && keyPointUI.peoples[0].HitDatas.Count > 0)
            {
                SetPointFrameIndexByPos(go);
            }
            TempSaveCurrentIndex();
            keyPointUI.UpdatePlay(state, modifyIndex, true);
        }

        /// <summary>
        /// 移动端点后根据端点的位置设置帧数位置
        /// </summary>
        /// <param name="go"></param>
        private void SetPointFrameIndexByPos(GameObject go)
        {
            RectTransform rectTran = progress.GetComponent<RectTransform>();
            int total = keyPointUI.peoples[0].HitDatas.Count - 1;
            // total is the last frame index; with a single frame it is 0 and the marker is not
            // snapped.
            if (total > 0)
            {
                float width = rectTran.rect.width;
                float x = go.transform.localPosition.x;
                // Nearest frame to the marker: width 500, total 99 and x 252 give 252 / 500 * 99 =
                // 49.9, rounded to 50.
                go.GetComponent<KeyPoint>().index = Mathf.RoundToInt((x / width) * total);

                //根据index位置放置端点位置
                SetPointPosByFrameIndex(go.GetComponent<KeyPoint>().index, go.transform);
            }
        }

        /// <summary>
        /// 根据帧数放置端点位置
        /// </summary>
        /// <param name="index"></param>
        /// <param name="dotP"></param>
        private void SetPointPosByFrameIndex(int index, Transform dotP)
        {
            RectTransform rectTran = progress.GetComponent<RectTransform>();
            int total = keyPointUI.peoples[0].HitDatas.Count - 1;
            if (total > 0)
            {
                float width = rectTran.rect.width;
                // Frame back to position: frame 50 of 99 on width 500 gives x 252.5 and value
                // 0.505, so the marker lands exactly on its frame.
                float x = index * 1.0f / total * width;
                float y = dotP.transform.localPosition.y;
                dotP.gameObject.GetComponent<KeyPoint>().value = index * 1.0f / total;
                dotP.localPosition = new Vector3(x, y, 0);
            }
        }

        /// <summary>
        /// PC 设置端点为点击屏幕的位置
        /// </summary>
        /// <param name="t"></param>
        /// <param name="data"></param>
        /// 
        private void setPointPosByMouse(GameObject t, PointerEventData data)
        {
            RectTransform rect = t.transform.parent.GetComponent<RectTransform>();
            Canvas mainCanvas = Singleton<ApplicationUI>.Instance.mainCanvas;
            Vector2 localPosition;
            // The screen point is converted into the parent's local space through the main canvas
            // camera.
            RectTransformUtility.ScreenPointToLocalPointInRectangle(rect, data.position, mainCanvas.worldCamera, out localPosition);

            RectTransform rectTran = progress.GetComponent<RectTransform>();

            float width = rectTran.rect.width;
            float x = localPosition.x;
            // x is clamped to the slider's width and stored as a fraction: width 400 and x 100
            // give value 0.25.
            if (x > width) x = width;
            if (x < 0) x = 0;
            float y = t.transform.localPosition.y;
            t.gameObject.GetComponent<KeyPoint>().value = x / width;
            t.transform.localPosition = new Vector3(x, y, 0f);
        }


        public void Show(KeyPointOverlap.OverlapObject _overlapObject)
        {
            // Markers in an overlap group show only their first letter, padded so letters do not
            // cover each other: markers in the first half get spaces after the letter from
            // rightLev, those in the second half get spaces before it from leftLev, and a centre
            // marker gets none. Group sizes other than 2, 3, 4 and 6 count as no overlap and show
            // the whole shorthand.
            var collectionType = _overlapObject.collectionType;
            var overLayout = _overlapObject.layout;
            int index = _overlapObject.collect_index;
            var shortHand = KeyPointUtils.GetKeyPointShortHand(state);
            string name = FirstLetterToUpper(shortHand);
            // With collect_count 3, index 0, shorthand abc and rightLev Nearer, the label is A
            // followed by two spaces.
            if (_overlapObject.collect_count == 2)
            {
                if (index == 0)
                {
                    curShowName = name + GetFillSpace(_overlapObject.rightLev);
                }
                else if (index == 1)
                {
                    curShowName = GetFillSpace(_overlapObject.leftLev) + name;
                }
            }
            else if (_overlapObject.collect_count == 3)
            {
                if (index == 0)
                {
                    curShowName = name + GetFillSpace(_overlapObject.rightLev);
                }
                else if (index == 1)
                {
                    curShowName = name + string.Empty;
                }
                else if (index == 2)
                {
                    curShowName = GetFillSpace(_overlapObject.leftLev) + name;
                }
            }
            else if (_overlapObject.collect_count == 4)
            {
                if (index == 0)
                {
                    curShowName = name + GetFillSpace(_overlapObject.rightLev);
                }
                else if (index == 1)
                {
                    curShowName = name + GetFillSpace(_overlapObject.rightLev);
                }
                else if (index == 2)
                {
                    curShowName = GetFillSpace(_overlapObject.leftLev) + name;
                }
                else if (index == 3)
                {
                    curShowName = GetFillSpace(_overlapObject.leftLev) + name;
                }
            }
            else if (_overlapObject.collect_count == 6)
            {
                if (index == 0)
                {
                    curShowName = name + GetFillSpace(_overlapObject.rightLev);
                }
                else if (index == 1)
                {
                    curShowName = name + GetFillSpace(_overlapObject.rightLev);
                }
                else if (index == 2)
                {
                    curShowName = name + string.Empty;
                }
                else if (index == 3)
                {
                    curShowName = GetFillSpace(_overlapObject.leftLev) + name;
                }
                else if (index == 4)
                {
                    curShowName = GetFillSpace(_overlapObject.leftLev) + name;
                }
            }
            else
            {
                //判断为无重叠 
                curShowName = shortHand;
            }
            SetKeyPointText(curShowName);
        }

        /// <summary>
        /// Last label built by Show; Start applies it again.
        /// </summary>
        public string curShowName;

        public void SetKeyPointText(string _name)
        {
            text.text = _name;
        }

        public Text GetKeyPointText()
        {
            return text;
        }

        public string FirstLetterToUpper(string str)
        {

            // Returns just the first character of str in upper case, so abc gives A.
            if (str != null && str.Length > 1)
            {
                return Char.ToUpper(str[0]) + string.Empty;
            }
            else
            {
                return string.Empty;
            }
        }

        public string GetFillSpace(KeyPointOverlap.OverlapLevel lv)
        {
            // Padding per overlap level: None gives 0 spaces, Near 1, Nearer 2, Nearest 3, and any
            // other level none.
            if (lv == KeyPointOverlap.OverlapLevel.None)
            {
                return string.Empty;
            }
            else if (lv == KeyPointOverlap.OverlapLevel.Near)
            {
                return " ";
            }
            else if (lv == KeyPointOverlap.OverlapLevel.Nearer)
            {
                return "  ";
            }
            else if (lv == KeyPointOverlap.OverlapLevel.Nearest)
            {
                return "   ";
            }
            return string.Empty;
        }
    }
}
