/*
 * Base class for pad graph items. It holds the serialized BaseGraph and RawImage references,
 * once-per-cycle flags, the grid and graph type, and per-HandleType value arrays, all exposed
 * through read-only properties. Every lifecycle method here is an empty virtual hook:
 * SwingHistogramGraphItem supplies the behavior and uses the flags so that init, widget setup and
 * the first data update each run once until Clear or Destroy resets them.
 */
using UnityEngine;
using Client;
using System.Collections.Generic;
using Client.TableConversion;
using Client.Utils;
using zalroVex.Data;
using zalroVex.Graph;
using zalroVex;
using UnityEngine.UI;
using UnityEngine.Profiling;

namespace zalroVex.UI.Pad
{
    public class SwingGraphItem : BaseGraphItem
    {
        [SerializeField]
        protected BaseGraph baseGraph;
        [SerializeField]
        protected RawImage texture;
        protected SwingClubData swingClubData;
        protected MT_Data_Graph graphData;

        /// <summary>
        /// These flags are set by init, initGraphWidget and UpdateGraph in SwingHistogramGraphItem
        /// and reset by its Clear and Destroy, so each of those steps acts once per cycle.
        /// </summary>
        protected bool isInit = false;
        protected bool isInitWidget = false;
        protected bool isUpdate = false;
        protected GraphGridType itemType;
        protected GraphType graphType;

        protected float[] xValue;
        protected float[] xRangeValue;

        protected int[] curveRange;

        /// <summary>
        /// These are public fields and also read-only properties, so outside code can set the y
        /// bounds directly as well as read them.
        /// </summary>
        public float minyValue = 0;
        public float maxyValue = 0;
        /// <summary>
        /// Keyed by HandleType so a curve's samples can be found directly. The properties return
        /// these same dictionary instances, so callers can change their contents.
        /// </summary>
        protected Dictionary<HandleType, float[]> yValuesDic = new Dictionary<HandleType, float[]>();
        protected Dictionary<HandleType, int> graphCurveDic = new Dictionary<HandleType, int>();

        protected Dictionary<HandleType, float[]> yRangeValuesDic = new Dictionary<HandleType, float[]>();

        public float[] XValue
        {
            get { return xValue; }
        }
        public float[] XRangeValue
        {
            get { return xRangeValue; }
        }

        public Dictionary<HandleType, float[]> YValuesDic
        {
            get { return yValuesDic; }
        }
        public Dictionary<HandleType, float[]> YRangeValuesDic
        {
            get { return yRangeValuesDic; }
        }
        public Dictionary<HandleType, int> GraphCurveDic
        {
            get { return graphCurveDic; }
        }
        public float MinYValue
        {
            get { return minyValue; }
        }
        public float MaxYValue
        {
            get { return maxyValue; }
        }

        /// <summary>
        /// Empty here. The histogram subclass stores the table row, grid type and graph type in
        /// this method and builds its labels.
        /// </summary>
        public virtual void init(MT_Data_Graph tableData, GraphGridType isVerticl, GraphType type)
        {

        }

        public virtual void initGraphWidget()
        {

        }

        public virtual void UpdateGraph(SwingClubData data)
        {

        }
        public virtual void UpdateProgress(int index)
        {

        }
        public virtual void RefreashCamreaSettings()
        {

        }
        public virtual void Clear()
        {

        }
        public virtual void Destroy()
        {

        }
    }
}
