/*
 * Holds the data one graph plots from a swing: the time axis and, for each curve handle, its full
 * value series, a slice over the curve range and that slice's limits. UpdateGraph fills these from
 * a SwingClubData using the curves listed in graphData, skips curve types the filter excludes for
 * the swing's model type, and derives an overall Y range. CutOutData later slices a fractional
 * window out of the full series and sets IsCutOut. After that, the range properties return the
 * window instead; Rest switches back. Subclasses override the empty virtual members to draw.
 */
using UnityEngine;
using zalroVex.Data;
using Vectrosity;
using System.Collections.Generic;
using System;
using zalroVex.Utls;
using Client.TableConversion;
using Client.Utils;

namespace zalroVex.Graph
{
    public class BaseGraph : MonoBehaviour
    {
        //3D
        protected GraphState _state;                        //state    
        protected int number;
        public MT_Data_Graph graphData;                     //data
        /// <summary>
        /// Inclusive first and last sample index of the plotted span, as returned by
        /// GraphUtils.CutGraphByClubAngleSpeed.
        /// </summary>
        protected int[] curveRange;                            //curve range
        protected float[] xValue;
        /// <summary>
        /// Full per-sample series for each curve handle, as read from the counter store; CutOutData
        /// slices these.
        /// </summary>
        protected Dictionary<HandleType, float[]> yValuesDic = new Dictionary<HandleType, float[]>();
        protected float[] xRangeValue;
        /// <summary>
        /// Only the samples inside curveRange for each handle.
        /// </summary>
        protected Dictionary<HandleType, float[]> yRangeValuesDic = new Dictionary<HandleType, float[]>();
        public float minyValue;                         //min limit value 
        public float maxyValue;                         //max limit value 
        /// <summary>
        /// For each handle, a two-element array holding that curve's own minimum and maximum within
        /// curveRange.
        /// </summary>
        protected Dictionary<HandleType, float[]> curveLimitValuesDic = new Dictionary<HandleType, float[]>();
        /// <summary>
        /// Maps each handle to the table curve id it came from.
        /// </summary>
        protected Dictionary<HandleType, int> graphCurveDic = new Dictionary<HandleType, int>();
        /// <summary>
        /// Number of samples in curveRange, used by GetCutOutRange to turn fractions into indices.
        /// </summary>
        protected int curveRangeCount;

        //cutOut
        private bool _isCutOut;
        protected Dictionary<HandleType, float[]> yCutOutValuesDic = new Dictionary<HandleType, float[]>();
        protected float[] xCutOutValue;
        protected float minyCutOutValue;
        protected float maxyCutOutValue;
        protected int[] _curveCutOutRange;

        #region 属性
        public int Number
        {
            get { return number; }
            set { this.number = value; }
        }

        public GraphState State
        {
            get { return _state; }
        }
        public void SetState( GraphState _fstate )
        {
            this._state = _fstate;
        }

        /// <summary>
        /// This and the other range properties below return the cut-out window while IsCutOut is
        /// set, and the UpdateGraph data otherwise.
        /// </summary>
        public int[] CurveRange
        {
            get { return IsCutOut ? CurveCutOutRange : curveRange; }
        }

        public float[] XValue
        {
            get { return xValue; }
        }

        public Dictionary<HandleType, int> GraphCurveDic
        {
            get { return this.graphCurveDic; }
        }

        public Dictionary<HandleType, float[]> YValuesDic
        {
            get { return yValuesDic; }
        }

        public Dictionary<HandleType, float[]> CurveLimitDic
        {
            get { return this.curveLimitValuesDic; }
        }

        public float[] XRangeValue
        {
            get { return IsCutOut ? xCutOutValue : xRangeValue; }
        }

        public Dictionary<HandleType, float[]> YRangeValuesDic
        {
            get { return IsCutOut ? yCutOutValuesDic : yRangeValuesDic; }
        }
        public float MinYValue
        {
            get { return minyValue; }
        }
        public float MaxYValue
        {
            get { return maxyValue; }
        }

        public float MinYRangeValue
        {
            get { return IsCutOut ? minyCutOutValue : minyValue; }
        }
        public float MaxYRangeValue
        {
            get { return IsCutOut ? maxyCutOutValue : maxyValue; }
        }
        #endregion

        #region  初始设置
        public virtual void SetParam(float axisLineSize, Vector2 size, MT_Data_Graph _graph)
        {

        }

        /// <summary>
        /// 是否根据SwingClubData 类型过滤GraphData
        /// </summary>
        /// <param name="_data"></param>
        /// <param name="_type"></param>
        /// <returns></returns>
        private bool filtGraphDataToSwingClubData(SwingClubData _data, HitDataCounterType _type)
        {
            // Returns true when the curve type should be dropped for this swing; null data or a
            // NULL model drops nothing. UpperBody drops the COM, knee, ThighLineAngle and Spine3
            // types. KinematicSequence drops the same types plus the three shoulder types.
            if (_data == null || _data.modelType == Client.Utils.EnumModelType.NULL)
                return false;

            if (_data.modelType == Client.Utils.EnumModelType.UpperBody)
            {
                if (_type == HitDataCounterType.COMLift ||
                    _type == HitDataCounterType.COMSway ||
                    _type == HitDataCounterType.COMLift ||
                    _type == HitDataCounterType.COMThrust ||
                    _type == HitDataCounterType.LeadKnee ||
                    _type == HitDataCounterType.ThighLineAngle ||
                    _type == HitDataCounterType.TrailKnee ||
                    _type == HitDataCounterType.Spine3Sway ||
                    _type == HitDataCounterType.Spine3Thrust ||
                    _type == HitDataCounterType.Spine3Lift)
                    return true;
            }
            else if (_data.modelType == Client.Utils.EnumModelType.KinematicSequence)
            {
                    if (_type == HitDataCounterType.COMLift ||
                    _type == HitDataCounterType.COMSway ||
                    _type == HitDataCounterType.COMLift ||
                    _type == HitDataCounterType.COMThrust ||
                    _type == HitDataCounterType.LeadKnee ||
                    _type == HitDataCounterType.ThighLineAngle ||
                    _type == HitDataCounterType.TrailKnee ||
                    _type == HitDataCounterType.ShoulderAngleSpeed ||
                    _type == HitDataCounterType.ShoulderLineAngle ||
                    _type == HitDataCounterType.ShoulderTiltAngle ||
                    _type == HitDataCounterType.Spine3Sway ||
                    _type == HitDataCounterType.Spine3Thrust ||
                    _type == HitDataCounterType.Spine3Lift)
                    return true;
            }
            return false;
        }
        public virtual void Initialize()
        {

        }
        public virtual void UpdateGraph(SwingClubData data)
        {
            var swingClubData = data;
            var graph = graphData;
            // Without graphData there is no curve list, so nothing is computed and all previous
            // values stay.
            if (graphData == null)
            {
                LogManager.Instance.error("MT_Data_Graph  is null ");
                return;
            }
            if (data != null)
            {
                //杆头点不做切割
                bool isGrasp = swingClubData.userInfo.userBaseInfo.grasp_ClubeStyle;
                var hitDatas = swingClubData.hitData;
                // An empty hit list would give the range [0, -1], so it is rejected here before
                // any slicing.
                if (hitDatas == null || (hitDatas != null && hitDatas.Count == 0))
                {
                    LogManager.Instance.error("SwingClubData hitDatas is null or count ==0 ");
                    return;
                }
                // The indices are inclusive, so lenth counts both ends: a range of 0 to 199 gives
                // 200 samples.
                curveRange = GraphUtils.CutGraphByClubAngleSpeed(swingClubData);
                var xBegin = curveRange[0];
                var xEnd = curveRange[1];
                var lenth = xEnd - xBegin + 1;
                curveRangeCount = lenth;
                this.xRangeValue = hitDatas.GetTims(xBegin, xEnd);
                this.xValue = hitDatas.GetTims();
                // Both bounds start at 0, so the combined range always contains zero; data that is
                // all positive ends with a minimum of 0 before rounding.
                float minRangeYValue = 0;
                float maxRangeYValue = 0;
                if (graph != null)
                {
                    // Clearing first lets UpdateGraph run again for a new swing; the Add calls
                    // below throw if two kept curves share a handle type.
                    yValuesDic.Clear();
                    graphCurveDic.Clear();
                    yRangeValuesDic.Clear();
                    curveLimitValuesDic.Clear();
                    for (int i = 0; i < graph.GraphCurve.Count; i++)
                    {
                        var curveData = TableManager.Instance.TableGraphCurve.GetElement(graph.GraphCurve[i]);

                        // Filtered curves get no entry in any dictionary, so later lookups by
                        // their handle find nothing.
                        if (filtGraphDataToSwingClubData(data, (HitDataCounterType)curveData.HitDataCounterType))
                            continue;
                        var handleType = (HandleType)curveData.Type;
                        graphCurveDic.Add(handleType, graph.GraphCurve[i]);
                        var counterStore = swingClubData.dataStore.GetCounterStore((HitDataCounterType)curveData.HitDataCounterType);

                        var yArrayRange = new float[lenth];
                        for (int j = 0; j < lenth; j++)
                        {
                            int valueIndex = xBegin + j;
                            // Copies only the curveRange slice; the full counterStore is stored
                            // separately below.
                            yArrayRange[j] = counterStore[valueIndex];
                        }
                        var maxRangeY = yArrayRange.GetMaxValue();
                        if (maxRangeY > maxRangeYValue)
                        {
                            maxRangeYValue = maxRangeY;
                        }
                        var minRangeY = yArrayRange.GetMinValue();
                        if (minRangeY < minRangeYValue)
                        {
                            minRangeYValue = minRangeY;
                        }
                        yRangeValuesDic.Add(handleType, yArrayRange);
                        yValuesDic.Add(handleType, counterStore);
                        curveLimitValuesDic.Add(handleType, new float[] { minRangeY, maxRangeY });

                    }
                }
                // As used here, the returned vector carries the maximum in x and the minimum in y,
                // derived with the graph's YtitleCount.
                Vector2 minMaxValue = Utils.getTableYMaxAndMinx(maxRangeYValue, minRangeYValue, graph.YtitleCount);
                minyValue = minMaxValue.y;
                maxyValue = minMaxValue.x;
            }
            else
            {
                LogManager.Instance.error("SwingClubData is null UpdateGraph");
            }
        }
        #endregion

        #region  update
        public virtual void UpdateProgress(int index)
        {

        }
        #endregion

        #region  interface
        public virtual void Clear()
        {

        }

        public virtual void Destroy()
        {

        }
        #endregion
        public virtual void RefreashCamreaSettings()
        { }
        #region 局部查看
        public bool IsCutOut
        {
            get
            {
                return _isCutOut;
            }
            set
            {
                _isCutOut = value;
            }
        }
        public int[] CurveCutOutRange
        {
            get { return _curveCutOutRange; }
        }

        /// <summary>
        /// 重置为全局视图
        /// </summary>
        public void Rest()
        {
            IsCutOut = false;
        }
        /// <summary>
        /// arg1 and arg2 are fractions of the plotted span, and UpdateGraph must have run first,
        /// since this reads curveRange, curveRangeCount, yValuesDic and XValue. Example: 200
        /// samples starting at index 0, with 0.25 and 0.5, give indices 50 to 99, so sizeCount is
        /// 50; the end index is exclusive.
        /// </summary>
        public void CutOutData(float arg1, float arg2)
        {
            _curveCutOutRange = GetCutOutRange(curveRangeCount, arg1, arg2);
            var sizeCount = _curveCutOutRange[1] - _curveCutOutRange[0];
            Dictionary<HandleType, float[]> yValuesDics = new Dictionary<HandleType, float[]>();
            //计算y
            foreach (var yArray in this.yValuesDic)
            {
                // Each window is copied from the full series, not the range slice, so the absolute
                // indices from GetCutOutRange apply directly.
                var yArrayRange = new float[sizeCount];
                //裁剪是连续的。无需offset
                for (int j = 0; j < sizeCount; j++)
                {
                    int valueIndex = _curveCutOutRange[0] + j;
                    yArrayRange[j] = yArray.Value[valueIndex];
                }
                yValuesDics.Add(yArray.Key, yArrayRange);
            }
            //计算x
            float[] xValues = new float[sizeCount];
            for (int j = 0; j < sizeCount; j++)
            {
                int valueIndex = _curveCutOutRange[0] + j;
                xValues[j] = this.XValue[valueIndex];
            }
            float minRangeYValue = 0;
            float maxRangeYValue = 0;
            // Only handles that survived the filter are present, so the ContainsKey check skips
            // the rest; as in UpdateGraph, both bounds start at 0.
            if (graphData != null)
            {
                for (int i = 0; i < graphData.GraphCurve.Count; i++)
                {
                    var curveData = TableManager.Instance.TableGraphCurve.GetElement(graphData.GraphCurve[i]);
                    var handleType = (HandleType)curveData.Type;
                    if (!yValuesDics.ContainsKey(handleType))
                        continue;
                    var yarray = yValuesDics[handleType];
                    var maxRangeY = yarray.GetMaxValue();
                    if (maxRangeY > maxRangeYValue)
                    {
                        maxRangeYValue = maxRangeY;
                    }
                    var minRangeY = yarray.GetMinValue();
                    if (minRangeY < minRangeYValue)
                    {
                        minRangeYValue = minRangeY;
                    }
                }
            }
            // Rounded bounds for the window, stored below as the cut-out minimum and maximum.
            Vector2 minMaxValue = Utils.getTableYMaxAndMinx(maxRangeYValue, minRangeYValue, graphData.YtitleCount);
            //判断阈值
            if (maxRangeYValue > this.graphData.MaxyValueThresHold)
            {
                maxRangeYValue = this.graphData.MaxyValueThresHold;
            }
            if (minRangeYValue < this.graphData.MinyValueThreshold)
            {
                minRangeYValue = this.graphData.MinyValueThreshold;
            }
            xCutOutValue = xValues;
            yCutOutValuesDic = yValuesDics;
            minyCutOutValue = minMaxValue.y;
            maxyCutOutValue = minMaxValue.x;
            IsCutOut = true;
        }
        /// <summary>
        /// Fractions are scaled by count, truncated toward zero, then shifted by the start of
        /// curveRange; count 200 and arg1 0.333 give 66.
        /// </summary>
        public int[] GetCutOutRange(int count, float arg1, float arg2)
        {
            var xbegin = (int)(arg1 * count);
            var xend = (int)(arg2 * count);
            int[] curveRange = new int[] {xbegin + this.curveRange[0], xend + this.curveRange[0]};
            return curveRange;
        }
        #endregion
    }

}
