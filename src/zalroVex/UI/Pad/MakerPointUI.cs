/*
 * Manages a fixed pool of marker point objects laid out along a playback progress bar. Init hides
 * and resets every pooled point, hands each one the optional callback, then shows a pooled point
 * for each Maker-type entry in the supplied state points until the pool runs out. Add takes the
 * first point whose isUsed is false, and Delete releases one by clearing isUsed and hiding it.
 * Available caps how many points may be in use at once. Each point's x position and value are its
 * frame index as a fraction of the current swing data's hit count, scaled by the progress bar
 * width.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using zalroVex.Data;
using zalroVex.UI.Pad;
using UnityEngine;
using UnityEngine.UI;

namespace zalroVex.UI.Pad
{
    public class MakerPointUI : MonoBehaviour
    {
        /// <summary>
        /// Markers are reused from this pool rather than created, so its length is a hard cap on
        /// visible markers alongside makerPointCountLimit.
        /// </summary>
        public MakerPoint[] makerPointArray;
        public PlayerUI playerUI;
        /// <summary>
        /// Index into playerUI.peoples that selects whose swing data sets the marker positions.
        /// </summary>
        public int peopleid;
        /// <summary>
        /// Default cap, replaced by the limitCount passed to Init.
        /// </summary>
        private int makerPointCountLimit = 5;//标记点添加上限

        private Color green = new Color(70f/255,213f/255,135/255f);
        private Color grey = new Color(94f/255,95/255,113/255f);
        #region public method
        /// <param name="_playerUI">播放器UI</param>
        /// <param name="limitCount">添加上限</param>
        /// <param name="statePoints">标记信息</param>
        /// <param name="ac">添加委托</param>
        public void Init(PlayerUI _playerUI , int limitCount, StatePointsInfo statePoints, Action<MakerPoint> ac = null)
        {
            playerUI = _playerUI;
            makerPointCountLimit = limitCount;
            // Resetting first keeps points from an earlier load from staying visible next to the
            // new ones.
            Clear();
            if (makerPointArray != null && ac != null)
            {
                for (int j = 0; j < makerPointArray.Length; j++)
                {
                    makerPointArray[j].action = ac;
                }
            }
            if (statePoints!=null && statePoints.points != null && statePoints.points.Count > 0)
            {
                for (int i = 0; i < statePoints.points.Count; i++)
                {
                    StatePointObject tempPint = statePoints.points[i];
                    if (tempPint!=null && tempPint.type == StatePointEnum.Maker)
                    {
                        // Once the pool is exhausted this is null, and any further Maker entries
                        // are skipped without error.
                        MakerPoint Tempone = GetUnUseMakerPoint();
                        if (Tempone != null)
                        {
                            Tempone.Init(tempPint);
                            Tempone.gameObject.SetActive(true);
                            // Positions the point from the index it holds after Init rather than
                            // from a raw frame index as Add does.
                            SetPointPosByFrameIndex(Tempone.index, Tempone.transform);
                        }
                    }
                }
                
            }
        }
        /// <summary>
        /// 是否可以继续添加新的标记点
        /// </summary>
        /// <returns></returns>
        public bool Available()
        {
            int getMakerPointUsedCount = GetMakerPointUsedCount();
            // Strict comparison: with a limit of 5, a fifth point can still be added, but once 5
            // are used this returns false.
            if (getMakerPointUsedCount < makerPointCountLimit)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// 添加一个标记点
        /// </summary>
        /// <param name="frameIndex"></param>
        public MakerPoint Add(int frameIndex)
        {
            bool available = Available();
            if (available)
            {
                MakerPoint unUseMakerPoint = GetUnUseMakerPoint();
                if (unUseMakerPoint!=null)
                {
                    // Integer division stores a reduced index, for example frameIndex 37 with
                    // InsertFrameCount 4 stores 9, while the position below still uses the full
                    // frameIndex.
                    StatePointObject statePointObject = new StatePointObject(StatePointEnum.Maker, frameIndex / Base.It.InsertFrameCount);
                    unUseMakerPoint.Init(statePointObject);
                    unUseMakerPoint.gameObject.SetActive(true);
                    SetPointPosByFrameIndex(frameIndex, unUseMakerPoint.transform);
                    return unUseMakerPoint;
                }
            }
            return null;
        }
        /// <summary>
        /// 删除一个标记点
        /// </summary>
        /// <param name="_makerPoint"></param>
        public void Delete(MakerPoint _makerPoint)
        {
            if (_makerPoint !=null)
            {
                _makerPoint.isUsed = false;
                _makerPoint.gameObject.SetActive(false);
            }
           
        }
        #endregion
        #region private method

        private void Clear()
        {
            for (int i = 0; i < makerPointArray.Length; i++)
            {
                makerPointArray[i].Clear();
                makerPointArray[i].gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Scans in array order, so the lowest free slot is always reused first.
        /// </summary>
        private MakerPoint GetUnUseMakerPoint()
        {
            for (int i = 0; i < makerPointArray.Length; i++)
            {
                if (makerPointArray[i].isUsed == false)
                {
                    return makerPointArray[i];
                }
            }
            return null;
        }
        private List<MakerPoint> GetUsedMakerPoints()
        {
            List<MakerPoint> makerPoints = new List<MakerPoint>();
            for (int i = 0; i < makerPointArray.Length; i++)
            {
                if (makerPointArray[i].isUsed == true)
                {
                    makerPoints.Add(makerPointArray[i]);
                }
            }
            return makerPoints;
        }

        /// <summary>
        /// Counts by scanning the pool each call rather than keeping a running total.
        /// </summary>
        private int GetMakerPointUsedCount()
        {
            int count = 0;
            for (int i = 0; i < makerPointArray.Length; i++)
            {
                if (makerPointArray[i].isUsed == true)
                {
                    count++;
                }
            }
            return count;
        }
        #endregion

        /// <summary>
        /// 根据播发中的当前帧index设置黄色进度条
        /// </summary>
        /// <param name="people"></param>
        /// <param name="_slider"></param>
        public void UpdateProgress(People people, Slider _slider)
        {
            // At the limit the edit button is switched to its invalid state, and the progress
            // update then continues as usual.
            bool available = this.Available();
            if (!available)
            {
                playerUI.makerPointEidtButton.Show(MakerPointEidtState.Invalid);
            }
            float newval = people.PlayCurrentIndex;
            float maxval = people.HitDatas.Count -1;
            // Maps the frame to 0..1, for example frame 30 with 61 hit entries gives 30/60 = 0.5.
            _slider.value = newval/maxval;
            foreach (var tempPoint in makerPointArray)
            {
                if (tempPoint.isUsed)
                {
                    // Every in-use marker is tinted grey on each progress update.
                    tempPoint.image.color = grey;
                }
            }

        }
        private void SetPointPosByFrameIndex(int index,Transform _trans)
        {
            RectTransform progressRect = playerUI.progress.GetComponent<RectTransform>();
            if (playerUI.peoples[peopleid].CurrentSwingClubData !=null)
            {
                int count = playerUI.peoples[peopleid].CurrentSwingClubData.hitData.Count -1;
                // Requires at least two hit entries, which keeps the division below from dividing
                // by zero.
                if (count > 0)
                {
                    float width = progressRect.rect.width;
                    // For example index 30, count 60 and a 400-unit bar give x = 200, and the
                    // point's current y is kept.
                    float x = (float)index / count * width;
                    float y = _trans.transform.localPosition.y;
                    //值设置
                    _trans.gameObject.GetComponent<MakerPoint>().value = index/(float)count;
                    _trans.localPosition = new Vector3(x, y, 0);
                }
            }

        }

    }
}
