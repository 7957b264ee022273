/*
 * Drives one histogram panel on the pad. It builds y-axis labels, per-curve colored value titles
 * and the table name and unit text from an MT_Data_Graph row, then gets a SwingHistogramGraph from
 * GraphManager and shows that graph's render texture in the RawImage. Data enters through
 * UpdateGraph, which passes SwingClubData to the graph and relabels the y axis from the graph's
 * computed min and max. UpdateProgress then pushes a sample index to both the value titles and the
 * graph. init must come before initGraphWidget, which must come before UpdateGraph, because each
 * relies on state the earlier one set. Clear keeps the graph for reuse, while Destroy releases it
 * to GraphManager.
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
    public class SwingHistogramGraphItem : SwingGraphItem
    {
        public Text unitLabel;
        public Text tableNamelabel;
        public GridLayoutGroup titleGrid;
        public Image FullButtonbgSprite, ZoomButtonbgSprite;
        public Text[] YAxisLableArray;
        /// <summary>
        /// Created on demand by initGraphWidget and kept across Clear, so the same graph object is
        /// reused. Only Destroy drops it.
        /// </summary>
        SwingHistogramGraph swingGraph;

        Vector2 textureSize = Vector2.one;
        Vector2 texturelocalposition = Vector2.one;

        /// <summary>
        /// Holds one entry per curve that was found in the curve table, in GraphCurve order.
        /// UpdateProgress walks this list to show each curve's value at the current index.
        /// </summary>
        List<GraphYValueColorItem> _yValueTitleList = new List<GraphYValueColorItem>();
        /// <summary>
        /// Later calls are ignored until Clear or Destroy resets isInit, so switching to another
        /// table row needs a Clear first.
        /// </summary>
        public override void init(MT_Data_Graph tableData, GraphGridType isVerticl, GraphType type)
        {
            if (isInit == false)
            {
                isInit = true;

                itemType = isVerticl;
                graphData = tableData;
                graphType = type;
                // texture.texture must already be assigned here, because the label positions are
                // computed from its width and height.
                CreateAxisLabel();
                CreateYValueTiles();
                RefreashTitleText();
                RefreashUnitText();
                GraphCommon.RefreshTitleColorGrid(titleGrid, itemType, graphData);
            }
        }

        public override void initGraphWidget()
        {
            if (isInitWidget == false)
            {
                isInitWidget = true;
                // After Clear the existing graph is reused instead of asking GraphManager for a
                // new one. The cast expects the Histogram factory call to return a
                // SwingHistogramGraph.
                if (swingGraph == null)
                    swingGraph = (SwingHistogramGraph)Client.Utils.MonoSingleton<GraphManager>.Instance.CreateGraph(GraphType.Histogram);

                swingGraph.gameObject.name = this.gameObject.name;

                // Line size and render-texture size depend on the itemType stored by init.
                // texturelocalposition is filled in through the ref argument.
                int linesize = GraphCommon.GetLineSize(itemType);
                Vector2 boxSize = GraphCommon.GetRenderTextureSize(itemType, texture, ref texturelocalposition);

                swingGraph.SetParam(linesize, boxSize, graphData);
                swingGraph.Initialize();

                // Binding the graph's render texture makes the RawImage show what the graph draws.
                texture.texture = swingGraph.renderTex;
            }
        }

        public override void UpdateGraph(SwingClubData data)
        {
            // Only the first data set per cycle is taken, and later calls are ignored. To show a
            // different swing, call Clear and then run init, initGraphWidget and UpdateGraph
            // again.
            if (isUpdate == false)
            {
                isUpdate = true;
                swingClubData = data;

                swingGraph.UpdateGraph(data);

                // The labels are written after the graph has processed the data, so they use the
                // graph's computed MinYValue and MaxYValue.
                RefeashYAxisLabelText(ref YAxisLableArray, swingGraph.MinYValue, swingGraph.MaxYValue);
            }
        }

        public override void RefreashCamreaSettings()
        {
            if (swingGraph != null)
            {
                swingGraph.RefreashCamreaSettings();
            }
        }

        public void CloseCamera()
        {
            if (swingGraph != null)
            {
                swingGraph.SetState(GraphState.Hide);
            }
        }

        public void OpenCamera()
        {
            if (swingGraph != null)
            {
                swingGraph.SetState(GraphState.Show);
            }
        }

        

        /// <summary>
        /// Resets the item for reuse. It detaches the texture, clears the graph but keeps it,
        /// resets all three flags, destroys the y-axis label objects and removes the color titles.
        /// </summary>
        public override void Clear()
        {
            texture.texture = null;
            if (swingGraph != null)
            {
                swingGraph.Clear();
            }

            isInit = false;
            isInitWidget = false;
            isUpdate = false;
            graphData = null;
            swingClubData = null;

            ClearAxisLabels();
            _yValueTitleList.Clear();
            if (titleGrid != null)
                Common.ClearChildren(titleGrid.transform);
        }

        public override void Destroy()
        {
            // Unlike Clear, this also destroys the graph, removes it from GraphManager and nulls
            // the reference, so the next initGraphWidget requests a new graph.
            texture.texture = null;
            if (swingGraph != null)
            {
                swingGraph.Destroy();
            }
            Client.Utils.MonoSingleton<GraphManager>.Instance.RemoveGraph(swingGraph);

            isInit = false;
            isInitWidget = false;
            isUpdate = false;
            swingGraph = null;
            graphData = null;
            swingClubData = null;

            ClearAxisLabels();
            _yValueTitleList.Clear();
            if (titleGrid != null)
                Common.ClearChildren(titleGrid.transform);
        }

        /// <summary>
        /// index is a sample position in the curves' value arrays. A title whose array is shorter
        /// than index keeps its previous value.
        /// </summary>
        public override void UpdateProgress(int index)
        {
            RefeashYValueTitles(index);
            RefreashProgress(index);
        }

        #region UI Event
        public void OnClickSnapShotButton()
        {
            
        }
        public void OnClickFullButtton()
        {
            // Only BigAndHorizontal switches to FullScreen. In any other mode the shared
            // GraphContext mode is left alone, but the full button is still tinted gray.
            SimpleShowType type = Client.Utils.MonoSingleton<GraphContext>.Instance.CurrentSimpleShowType;

            if (type == SimpleShowType.BigAndHorizontal)
            {
                Client.Utils.MonoSingleton<GraphContext>.Instance.CurrentSimpleShowType = SimpleShowType.FullScreen;
            }

            FullButtonbgSprite.color = Color.gray;
        }

        public void OnClickZoonButton()
        {
            // Steps the shared display mode down one level: FullScreen becomes BigAndHorizontal,
            // and BigAndHorizontal becomes Verticel. Other modes are left as they are.
            SimpleShowType type = Client.Utils.MonoSingleton<GraphContext>.Instance.CurrentSimpleShowType;

            if (type == SimpleShowType.BigAndHorizontal)
            {
                Client.Utils.MonoSingleton<GraphContext>.Instance.CurrentSimpleShowType = SimpleShowType.Verticel;
            }
            else if (type == SimpleShowType.FullScreen)
            {
                Client.Utils.MonoSingleton<GraphContext>.Instance.CurrentSimpleShowType = SimpleShowType.BigAndHorizontal;
            }

            // Sets the full button's tint to a fixed color, given as 0–255 components divided by
            // 255.
            FullButtonbgSprite.color = new Color(30 / 255f, 181f / 255f, 172f / 255f, 1);
        }

        public void ShowAllGraph()
        {
            // swingClubData is only set by UpdateGraph, so before the first update this branch is
            // skipped and an error is logged instead.
            if (swingClubData != null)
            {
                updateGraph(swingClubData, CurveViewMode.All);


            }
            else
            {
                Client.Utils.MonoSingleton<LogManager>.Instance.error("swingClubData is null");
            }
        }

        #endregion
        void updateGraph(SwingClubData swingClubData, CurveViewMode _mode)
        {

        }

        #region Axis Labels
        void CreateAxisLabel()
        {
            CreateYAxisLabes();
        }

        public void ClearAxisLabels()
        {
            // Destroy(axis.gameObject) binds to UnityEngine.Object.Destroy, not to the
            // parameterless override, so each label object is destroyed at the end of the frame.
            // Null slots are skipped.
            foreach (Text axis in YAxisLableArray)
            {
                if (axis != null)
                {
                    Destroy(axis.gameObject);
                }
            }
        }

        /// <summary>
        /// Splits the range into YtitleCount steps and labels slot i with min + interval × i. With
        /// YtitleCount + 1 labels, the last one shows max. Example: min 0, max 100 and YtitleCount
        /// 4 give interval 25 and labels 0, 25, 50, 75, 100.
        /// </summary>
        void RefeashYAxisLabelText(ref Text[] _axisLabelArray,float min,float max)
        {
            int Yarraycount = _axisLabelArray.Length;
            float interval = (max - min) / graphData.YtitleCount;
            for (int i = 0; i < _axisLabelArray.Length; i++)
            {
                    _axisLabelArray[i].text = string.Format("{0}", min+ interval * i);
            }
        }

        public void RefreashYAxisLabelsPosition()
        {
            for (int i = 0; i < YAxisLableArray.Length; i++)
            {

                // Uses the same vertical fractions as CreateYAxisLabes, but the x offset here is
                // 15 units left of the 3% margin instead of 5, and each label's text is reset to
                // its index.
                float interval = (0.03f + 0.87f / graphData.YtitleCount * i);
                float yospot = (float)texture.texture.height * interval;
                float xOffset = (float)texture.texture.width * 0.03f;
                if (YAxisLableArray[i] != null)
                {
                    Text label = YAxisLableArray[i];
                    if (label != null)
                    {
                        label.text = string.Empty + i;
                        label.name = "YAxis " + i;
                    }
                    label.transform.localPosition = new Vector3(texture.transform.localPosition.x + xOffset - 15, texture.transform.localPosition.y + yospot, 0);
                }


            }
        }

        void CreateYAxisLabes()
        {
            // One label per grid line, hence YtitleCount + 1. The array is replaced on each call,
            // so earlier label objects are only removed if ClearAxisLabels ran first, as it does
            // in Clear and Destroy.
            int Yarraycount = graphData.YtitleCount+1;
            YAxisLableArray = new Text[Yarraycount];
            for (int i = 0; i < Yarraycount; i++)
            {
                // The label's height is a fraction of the texture height, from 0.03 up to 0.90.
                // Example: YtitleCount 4 gives 0.03, 0.2475, 0.465, 0.6825 and 0.90.
                float interval = (0.03f + 0.87f / graphData.YtitleCount * i);

                float yospot = (float)texture.texture.height * interval;
                float xOffset = (float)texture.texture.width * 0.03f;
                if (YAxisLableArray[i] == null)
                {
                    GameObject obj = Client.Utils.MonoSingleton<ResourceManager>.Instance.InstantiateGameObjectFromResource(RESOURCE_ENUM.PC_GRAPHYAXISLABEL);
                    Text _Yaxis = Common.GetComponet<Text>(obj);
                    // Labels are parented beside the RawImage, under its parent, so their
                    // localPosition shares the texture's coordinate space and is offset from
                    // texture.transform.localPosition.
                    Common.AddChild(texture.transform.parent, obj.transform);
                    if (_Yaxis != null)
                    {
                        _Yaxis.text = string.Empty + i;
                        _Yaxis.name = "YAxis " + i;
                    }
                    YAxisLableArray[i] = _Yaxis;
                    obj.transform.localPosition = new Vector3(texture.transform.localPosition.x + xOffset - 5, texture.transform.localPosition.y + yospot, 0);

                }


            }
        }
        #endregion

        #region YValueTitle
        void CreateYValueTiles()
        {
            CreateYValueTiles_impl();
        }

        void CreateYValueTiles_impl()
        {
            if (titleGrid == null)
                return;

            // Removes any earlier titles in the grid before rebuilding. Curve ids missing from the
            // curve table are skipped, so the index passed to each title is its GraphCurve
            // position, not its list position.
            Common.ClearChildren(titleGrid.transform);
            GraphYValueColorItem scripts;
            for (int i = 0; i < graphData.GraphCurve.Count; i++)
            {
                int curveId = graphData.GraphCurve[i];
                MT_Data_GraphCurve curveData = TableManager.Instance.TableGraphCurve.GetElement(curveId);

                if (curveData != null)
                {
                    GameObject yValueTitle = Client.Utils.MonoSingleton<ResourceManager>.Instance.InstantiateGameObjectFromResource(RESOURCE_ENUM.PC_GraphColorTitle);

                    if (yValueTitle != null)
                    {
                        scripts = Common.GetComponet<GraphYValueColorItem>(yValueTitle);
                        if (scripts != null)
                        {
                            // The curve row passed in is later read back through data.Type to pick
                            // this title's value series.
                            scripts.init(i, curveData);
                            SetColorTitle(scripts.gameObject);
                            _yValueTitleList.Add(scripts);
                        }

                        Common.AddChild(titleGrid.transform, scripts.transform);
                    }
                }
            }

        }

        void RefeashYValueTitles(int progressIndex)
        {
            for (int i = 0; i < _yValueTitleList.Count; i++)
            {
                GraphYValueColorItem yValue = _yValueTitleList[i];
                if (yValue != null)
                {
                    // The curve row's Type is cast to HandleType to find the matching series in
                    // the graph's YValuesDic. A title with no matching series keeps its last
                    // value.
                    HandleType type = (HandleType)yValue.data.Type;
                    if (swingGraph != null && swingGraph.YValuesDic.ContainsKey(type) == true)
                    {
                        float[] yXValue = swingGraph.YValuesDic[type];
                        if (progressIndex < yXValue.Length)
                        {
                            float xValue = yXValue[progressIndex];
                            yValue.RefeashValue(xValue);
                        }
                    }
                }
            }
        }
        #endregion

        void CreateProgressLine()
        {
           
        }

        void RefreashProgress(int progress)
        {
            if (swingGraph != null)
            {
                swingGraph.UpdateProgress(progress);
            }
        }

        void RefreashTitleText()
        {
            if (graphData != null)
            {
                tableNamelabel.text = graphData.TableName;
            }
        }

        void RefreashUnitText()
        {
            if (graphData != null)
            {
                // The unit text is prefixed with "Unit:". With no table row set, the label keeps
                // its current text.
                unitLabel.text = "Unit:" + graphData.Unit;
            }
        }

        void SetAxisLabelSize(Text _label)
        {
            switch (itemType)
            {
                case GraphGridType.SimpleVec:
                    break;
                case GraphGridType.SimpleHorizontal:
                    break;
                case GraphGridType.SimpleBig:
                    break;
                case GraphGridType.SimpleFull:
                    break;
                case GraphGridType.CompareVec:
                    break;
                case GraphGridType.CompareVecBig:
                    break;
                default:
                    break;
            }
        }

        int GetSpriteSize()
        {
            return 0;
        }

        void SetColorTitle(GameObject _obj)
        {

            Text text = _obj.GetComponentInChildren<Text>();
            if (text != null)
            {
            }

            Image image = _obj.GetComponentInChildren<Image>();

            if (image != null)
            {
                int size = GetSpriteSize();
            }
        }
    }
}
