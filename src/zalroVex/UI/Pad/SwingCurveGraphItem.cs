/*
 * Drives one swing-graph cell in a Unity UI. It binds a graph table row, gets a backing graph
 * object from GraphManager, turns the club's sampled series into screen-space curves and axis
 * labels, and moves the playback and impact markers. The stages run in a fixed order: init builds
 * the title, unit text, axis labels and colour tiles; initGraphWidget creates the graph, sizes its
 * render texture and places the labels; UpdateGraph copies the graph's computed series into local
 * fields and draws. After that, UpdatePlayProgress, UpdateP7Line, SetCurveRange and
 * OnClickRestCurve work on those copied fields. The isInit, isInitWidget and isUpdate flags let
 * each stage run once, until Clear, Destroy or SetInitArg resets them. Histograms of four table
 * types go to a three-axis item instead of the texture.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Client.Utils;
using zalroVex.UI;
using Client.TableConversion;
using zalroVex.Graph;
using zalroVex.Data;

namespace zalroVex.UI.Pad {
    /// <summary>
    /// Adds axis labels, per-curve value tiles, drag-range zoom and view-mode buttons to
    /// SwingGraphItem. The series fields it reads (xRangeValue, yValuesDic, curveRange and the
    /// rest) are only meaningful after UpdateGraph, SetCurveRange or OnClickRestCurve has refreshed
    /// them from baseGraph.
    /// </summary>
    public class SwingCurveGraphItem : SwingGraphItem
    {
        public Text unitLabel;
        public Text tableNamelabel;
        public GridLayoutGroup titleGrid;
        public Image FullButtonbgSprite;
        public Image ZoomButtonbgSprite;
        /// <summary>
        /// Rebuilt by CreateYAxisLabes with YtitleCount + 1 entries, so its length sets how many Y
        /// labels the text and position refresh methods touch.
        /// </summary>
        public Text[] YAxisLableArray;
        public Text[] XAxisLableArray;
        /// <summary>
        /// Absolute sample index of the current playback position; it is not relative to a cut
        /// range. The progress methods subtract curveRange[0] where they need an index inside the
        /// visible range.
        /// </summary>
        public int progressIndex;
        public ThreeAxisGraphItem threeAxisGraphItem;
        /// <summary>
        /// One tile per curve row in the table, in GraphCurve order. RefeashYValueTitles walks this
        /// list to show each curve's value at the playback index.
        /// </summary>
        private List<GraphYValueColorItem> _yValueTitleList = new List<GraphYValueColorItem>();
        /// <summary>
        /// Read once in init, so changing the unit setting later only takes effect after the item
        /// is cleared and initialised again.
        /// </summary>
        private bool isMetricUnit = false;
        public GraphLoadingUI loadingUI;
        public GraphDragLine graphDragLine;
        public GraphItemButtonUI itemButtonUI;
        /// <summary>
        /// True while a drag-selected sub-range is shown. It blocks further drags through isDrag,
        /// and it is what lets OnClickRestCurve restore the full range.
        /// </summary>
        private bool isDragRang = false;
        /// <summary>
        /// Filled by initGraphWidget from GraphCommon.GetRenderTextureSize. Until then it stays
        /// (1,1), so getDragLineArg returns near-zero margins if it is called earlier.
        /// </summary>
        private Vector2 textureSize = Vector2.one;
        /// <summary>
        /// Written through the ref argument in initGraphWidget. It is the anchor the label position
        /// refresh methods offset from.
        /// </summary>
        private Vector2 texturelocalposition = Vector2.one;

        /// <summary>
        /// Passing false destroys the axis labels and colour tiles, so the next init call rebuilds
        /// them. Passing true marks the item as initialised without building anything.
        /// </summary>
        public void SetInitArg(bool _isInit)
        {
            isInit = _isInit;
            if (!isInit)
            {
                ClearAxisLabels();
                _yValueTitleList.Clear();
                if (titleGrid != null)
                {
                    Common.ClearChildren(titleGrid.transform);
                }
            }
        }

        /// <summary>
        /// Runs only while isInit is false. It stores the table row, grid type and graph type, sets
        /// the title and unit text, and hides the texture until initGraphWidget shows it. For a
        /// histogram of the four listed table types with a three-axis item assigned, that item is
        /// shown and initialised in place of axis labels and tiles. Every other case builds labels,
        /// colour tiles and the title colour grid.
        /// </summary>
        public override void init(MT_Data_Graph tableData, GraphGridType _itemType,GraphType _type)
        {

            if (!isInit)
            {
                isInit = true;
                itemType = _itemType;
                graphData = tableData;
                graphType = _type;
                // The unit text and all later ANGLE value conversions depend on this captured
                // flag.
                isMetricUnit = Base.It.ConfigData.isMetricUnit;
                RefreashTitleText();
                RefreashUnitText();
                if (texture != null && texture.gameObject.activeSelf)
                {
                    texture.gameObject.SetActive(false);
                }

                if (itemButtonUI != null)
                {
                    itemButtonUI.SetVis(itemType,graphType);
                }

                // These four table types are the only ones that can use the three-axis item. The
                // same test appears again in initGraphWidget and RefreashProgressLine, so all
                // three places must be changed together.
                if((tableData.Type == (int)GraphTableType.TRACE_IMPACT_FIRST) || tableData.Type == (int)GraphTableType.ATTACK_ANGLE || tableData.Type == (int)GraphTableType.SLICE || tableData.Type == (int)GraphTableType.ROTATION)
                {
                    if (_type == GraphType.Histogram && threeAxisGraphItem != null)
                    {
                        threeAxisGraphItem.gameObject.SetActive(true);
                        threeAxisGraphItem.init(graphData, _itemType);
                        if (texture != null && texture.gameObject.activeSelf)
                        {
                            texture.gameObject.SetActive(false);
                        }
                    }
                    else
                    {
                        if (threeAxisGraphItem != null)
                        {
                            threeAxisGraphItem.gameObject.SetActive(false);
                        }
                        CreateAxisLabel();
                        CreateYValueTiles();
                        GraphCommon.RefreshTitleColorGrid(titleGrid, itemType, graphData);
                    }
                }
                else
                {
                    if (threeAxisGraphItem != null)
                    {
                        threeAxisGraphItem.gameObject.SetActive(false);
                    }
                    CreateAxisLabel();
                    CreateYValueTiles();
                    GraphCommon.RefreshTitleColorGrid(titleGrid, itemType, graphData);
                }
            }
        }

        public void SetInitGraphWidgetArg(bool _isInit)
        {
            isInitWidget = _isInit;
        }

        public bool IsInitedWidget()
        {
            return isInitWidget;
        }

        public bool IsUpdatedData()
        {
            return isUpdate;
        }

        /// <summary>
        /// Creates the graph object the first time only; Clear keeps baseGraph, so a cleared item
        /// reuses it. Only a histogram of the four special table types with a three-axis item gets
        /// a ThreeAxis graph, and the texture is hidden for it. Every other case gets a graph of
        /// the item's own graphType. It then sets line size and texture size before Initialize,
        /// binds the render texture, and places the axis labels using the freshly computed texture
        /// position.
        /// </summary>
        public override void initGraphWidget()
        {
            if (!isInitWidget)
            {
                isInitWidget = true;
                // The texture was hidden in init and is shown again here so it can display the
                // graph output.
                if (texture != null && !texture.gameObject.activeSelf)
                {
                    texture.gameObject.SetActive(true);
                }

                if (baseGraph == null)
                {
                    if (graphType == GraphType.Histogram)
                    {
                        if((graphData.Type == (int)GraphTableType.TRACE_IMPACT_FIRST) || graphData.Type == (int)GraphTableType.ATTACK_ANGLE || graphData.Type == (int)GraphTableType.SLICE || graphData.Type == (int)GraphTableType.ROTATION)
                        {
                            if (threeAxisGraphItem != null)
                            {
                                baseGraph = GraphManager.Instance.CreateGraph(GraphType.ThreeAxis);
                                if (texture != null && texture.gameObject.activeSelf)
                                {
                                    texture.gameObject.SetActive(false);
                                }
                            }
                            else
                            {
                                baseGraph = GraphManager.Instance.CreateGraph(graphType);
                            }
                        }
                        else
                        {
                            baseGraph = GraphManager.Instance.CreateGraph(graphType);
                        }
                    }
                    else
                    {
                        baseGraph = GraphManager.Instance.CreateGraph(graphType);
                    }
                }
                if (baseGraph != null)
                {
                    loadingUI.gameObject.SetActive(false);
                    // Clears any leftover content on a graph reused from an earlier binding before
                    // its parameters are set again.
                    baseGraph.Clear();
                    baseGraph.gameObject.name = this.gameObject.name;
                    int lineSize = GraphCommon.GetLineSize(itemType);
                    // Also writes texturelocalposition, which both label position refreshes at the
                    // end of this block need. That is why those refreshes come after this call.
                    textureSize = GraphCommon.GetRenderTextureSize(itemType, texture, ref texturelocalposition);
                    baseGraph.SetParam(  lineSize, textureSize,graphData);
                    baseGraph.Initialize();

                    // Only these two graph types draw into a render texture that the UI texture
                    // can display. Other graphs, such as the three-axis one, leave the texture
                    // unbound.
                    if (baseGraph is SwingHistogramGraph || baseGraph is SwingCurveGraph)
                    {
                        SwingGraph s = baseGraph as SwingGraph;
                        texture.texture = s.renderTex;
                    }

                    RefreashYAxisLabelsPosition();
                    RefreashXAxisLabesPosition();

                }
                else
                {
                    Client.Utils.LogManager.Instance.error("baseGraph is null. ");
                }
            }
            // By this point isInitWidget has been set to true, so the loading overlay ends up
            // hidden.
            if (isInitWidget)
            {
                loadingUI.gameObject.SetActive(false);
            }
            else
            {
                loadingUI.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Sets progressIndex before the main update, so the UpdatePlayProgress call at the end of
        /// that update uses this new position.
        /// </summary>
        public void UpdateGraph(SwingClubData data,int progess)
        {
            progressIndex = progess;
            UpdateGraph(data);
        }

        /// <summary>
        /// Runs once per binding because of isUpdate. It hands the data to baseGraph, then copies
        /// the graph's computed series, range and min/max into local fields that every drawing
        /// method reads. The Y labels are then relabelled, curve graphs draw every curve, and the
        /// markers move to progressIndex. If baseGraph is null, the min/max values from the earlier
        /// binding are used for the labels.
        /// </summary>
        public override void UpdateGraph(SwingClubData data)
        {
            if (!isUpdate)
            {
                isUpdate = true;
                swingClubData = data;
                if (baseGraph != null)
                {
                    baseGraph.UpdateGraph(swingClubData);
                    xValue = baseGraph.XValue;
                    xRangeValue = baseGraph.XRangeValue;
                    curveRange = baseGraph.CurveRange;
                    yValuesDic = baseGraph.YValuesDic;
                    yRangeValuesDic = baseGraph.YRangeValuesDic;
                    graphCurveDic = baseGraph.GraphCurveDic;
                    minyValue = baseGraph.MinYValue;
                    maxyValue = baseGraph.MaxYValue;
                }
                else
                {
                    Client.Utils.LogManager.Instance.error("swingGraph is null");
                }
                RefeashYAxisLabelText(ref YAxisLableArray, minyValue, maxyValue);
                if (graphType == GraphType.Curve)
                {
                    ShowAllCurveGraph();
                }
                UpdatePlayProgress(progressIndex);
            }
        }

        /// <summary>
        /// Forwards only to graphs derived from SwingGraph; any other graph type ignores the call.
        /// </summary>
        public override void RefreashCamreaSettings()
        {
            if (baseGraph != null && baseGraph is SwingGraph)
            {
                SwingGraph s = baseGraph as SwingGraph;
                s.RefreashCamreaSettings();
            }
        }

        /// <summary>
        /// Redraws all curves from the cached series. It only logs when no data has been bound yet.
        /// </summary>
        public void ShowAllCurveGraph()
        {
            if (swingClubData != null)
            {
                updateCurveLine(swingClubData,CurveViewMode.All);
            }
            else
            {
                Client.Utils.LogManager.Instance.error("swingClubData is null");
            }
        }

        public void CloseCurveCamera()
        {
            if (baseGraph != null)
            {
                baseGraph.SetState(GraphState.Hide);
            }
        }
        public  void OpenCurveCamera()
        {
            if (baseGraph != null)
            {
                baseGraph.SetState(GraphState.Show);
            }
        }

        /// <summary>
        /// Resets this cell for reuse with another table row while keeping baseGraph alive. Destroy
        /// differs by also destroying the graph and removing it from GraphManager. The dictionaries
        /// are emptied rather than nulled, so later ContainsKey checks still work after a clear.
        /// </summary>
        public override void Clear()
        {
            if(texture!=null)
            texture.texture = null;
            if (this.baseGraph != null)
                this.baseGraph.Clear();
            isInit = false;
            isInitWidget = false;
            isUpdate = false;
            graphData = null;
            swingClubData = null;
            curveRange = null;
            xRangeValue = null;
            yRangeValuesDic.Clear();
            xValue = null;
            yValuesDic.Clear();
            progressIndex = 0;
            ClearAxisLabels();
            _yValueTitleList.Clear();
            if (titleGrid != null)
            {
                Common.ClearChildren(titleGrid.transform);
            }
            isDragRang = false;
        }


        /// <summary>
        /// Destroys baseGraph and removes it from GraphManager. It also nulls the field, so the
        /// next initGraphWidget creates a new graph.
        /// </summary>
        public override void Destroy()
        {
            if (texture != null)
                texture.texture = null;
            if (baseGraph != null)
                baseGraph.Destroy();
            GraphManager.Instance.RemoveGraph(baseGraph);
            isInit = false;
            isInitWidget = false;
            isUpdate = false;
            curveRange = null;
            xRangeValue = null;
            yRangeValuesDic.Clear();
            xValue = null;
            yValuesDic.Clear();
            baseGraph = null;
            graphData = null;
            swingClubData = null;
            ClearAxisLabels();
            _yValueTitleList.Clear();
            isDragRang = false;
            if (titleGrid != null)
            {
                Common.ClearChildren(titleGrid.transform);
            }
        }

        /// <summary>
        /// Destroys the label GameObjects but keeps the arrays. The Create methods allocate new
        /// arrays before filling them.
        /// </summary>
        public void ClearAxisLabels()
        {
            foreach (Text t in YAxisLableArray)
            {
                if (t != null)
                {
                    Destroy(t.gameObject);
                }
            }
            foreach (Text t in XAxisLableArray)
            {
                if (t != null)
                {
                    Destroy(t.gameObject);
                }
            }
        }

        public void OnClickP4Button()
        {
        }
        public void OnClickP7Button()
        {
        }

        public void OnClickAllButton()
        {
            ShowAllCurveGraph();
        }

        public void OnClickSnapShotButton()
        {
        }

        /// <summary>
        /// Full view widens one step: BigAndHorizontal goes to FullScreen in simple mode, and
        /// Verticel goes to Big in compare mode. Only the compare change broadcasts a refresh
        /// event.
        /// </summary>
        public void OnClickFullButtton()
        {
            SimpleShowType type = GraphContext.Instance.CurrentSimpleShowType;
            if (type == SimpleShowType.BigAndHorizontal)
            {
                GraphContext.Instance.CurrentSimpleShowType = SimpleShowType.FullScreen;
            }
            if (itemButtonUI != null)
            {
                itemButtonUI.SetZootOutImageColor(true);
            }

            if (GraphContext.Instance.CurrentCompareShowType == CompareShowType.Verticel)
            {
                GraphContext.Instance.CurrentCompareShowType = CompareShowType.Big;
                Messenger.Broadcast("m_evt_compare_sendrefreshUI_change", MessengerMode.DONT_REQUIRE_LISTENER);
            }
        }

        /// <summary>
        /// Reverses the full-view step. In simple mode FullScreen goes to BigAndHorizontal and
        /// BigAndHorizontal goes to Verticel. In compare mode Big goes to Verticel and a refresh
        /// event is broadcast.
        /// </summary>
        public void OnClickZoonButton()
        {
            SimpleShowType type = GraphContext.Instance.CurrentSimpleShowType;
            if (type == SimpleShowType.BigAndHorizontal)
            {
                GraphContext.Instance.CurrentSimpleShowType = SimpleShowType.Verticel;
            }else if (type == SimpleShowType.FullScreen)
            {
                GraphContext.Instance.CurrentSimpleShowType = SimpleShowType.BigAndHorizontal;
            }
            if (itemButtonUI != null)
            {
                itemButtonUI.SetZootOutImageColor(false);
            }

            if (GraphContext.Instance.CurrentCompareShowType == CompareShowType.Big)
            {
                GraphContext.Instance.CurrentCompareShowType = CompareShowType.Verticel;
                Messenger.Broadcast("m_evt_compare_sendrefreshUI_change", MessengerMode.DONT_REQUIRE_LISTENER);
            }
        }

        /// <summary>
        /// Assumes baseGraph is a SwingCurveGraph and that every series in yRangeValuesDic has as
        /// many samples as xRangeValue. Each sample is mapped linearly onto the graph's axis span.
        /// For example, with xRange 0..2, origin.x 10 and XAxisEndPoint.x 110, an x of 1 lands at
        /// 10 + 0.5 * 100 = 60. The impact marker is drawn at the end.
        /// </summary>
        void updateCurveLine(SwingClubData swingClubData,CurveViewMode _mode)
        {
            SwingCurveGraph swingCurveGraph = baseGraph as SwingCurveGraph;
            if (swingClubData != null)
            {
                RefeashYAxisLabelText(ref YAxisLableArray, minyValue, maxyValue);
                // The X labels span the first to last x of the visible range, so they follow any
                // drag cut.
                RefeashXAxisLabelText(ref XAxisLableArray, xRangeValue[0], xRangeValue[xRangeValue.Length - 1]);
                int i = 0;
                foreach (var value in yRangeValuesDic)
                {
                    HandleType typeCode = value.Key;
                    float[] list = value.Value;
                    int listLength = xRangeValue.Length;
                    Vector3[] pos = new Vector3[listLength];
                    for (int j = 0; j < listLength; j++)
                    {
                        // When the first and last x are equal, this division has a zero
                        // denominator, so the range needs at least two distinct x values.
                        float xValue = swingCurveGraph.origin.x + ((xRangeValue[j] - xRangeValue[0]) / ((xRangeValue[listLength - 1]) - xRangeValue[0]) * (swingCurveGraph.XAxisEndPoint.x - swingCurveGraph.origin.x));
                        // Y uses the same linear mapping between minyValue and maxyValue. For
                        // example, with min 0, max 50 and an axis running from 20 to 220, a value
                        // of 25 maps to 20 + 0.5 * 200 = 120.
                        float yValue = swingCurveGraph.origin.y + ((list[j] - minyValue) / (float)(maxyValue - minyValue) * (swingCurveGraph.YAxisEndPoint.y - swingCurveGraph.origin.y));
                        pos[j] = new Vector3(xValue,yValue,0);
                    }
                    // The curve's table row index comes from the graph's own mapping. Its Color
                    // field is used when the row exists; otherwise the fixed fallback colour above
                    // is kept.
                    int graphcurveindex = graphCurveDic[typeCode];
                    MT_Data_GraphCurve data = TableManager.Instance.TableGraphCurve.GetElement(graphcurveindex);
                    Color color = new Color(1, 0.5568628f, 0.23137255f, 1);
                    if (data != null)
                    {
                       color = GraphUtils.GetCurveColor(data.Color);
                    }
                    swingCurveGraph.CreateCurve( typeCode,pos, color);
                    i++;
                }
                if(swingClubData.peakData!=null&& swingClubData.peakData.ContainsKey(HitState.Impact))
                {
                    int impactIndex = swingClubData.peakData[HitState.Impact];
                    // peakData holds an absolute sample index, so curveRange[0] is subtracted to
                    // get the position inside the visible range. For example, impact 120 with a
                    // range starting at 100 gives 20. The marker is skipped when the impact falls
                    // outside a cut range.
                    impactIndex -= curveRange[0];
                    if (impactIndex < xRangeValue.Length && impactIndex >= 0)
                    {
                        int listLength = xRangeValue.Length;
                        float width = swingCurveGraph.origin.x + ((xRangeValue[impactIndex] - xRangeValue[0]) / ((xRangeValue[listLength - 1]) - xRangeValue[0]) * (swingCurveGraph.XAxisEndPoint.x - swingCurveGraph.origin.x));
                        Vector3 p7EndPoint = new Vector3(width, swingCurveGraph.YAxisEndPoint.y, 0);
                        // The vertical marker runs from the X axis height up to the top of the Y
                        // axis at the impact's x position.
                        Vector3 p7Beginpoint = new Vector3(width, swingCurveGraph.XAxisEndPoint.y, 0);
                        swingCurveGraph.CreateP7Line(new Vector3[] { p7Beginpoint ,p7EndPoint},Color.red);
                    }
                }
            }
        }

        /// <summary>
        /// Updates the value tiles and the progress line for one absolute sample index, and stores
        /// that index so later redraws reuse it.
        /// </summary>
        public void UpdatePlayProgress(int progress)
        {
            progressIndex = progress;
            RefeashYValueTitles(progress);
            RefreashProgressLine(progress);
        }

        /// <summary>
        /// Moves the impact marker to the given playback index.
        /// </summary>
        public void UpdateP7Line(int index)
        {
            RefreashP7Line(index);
        }

        /// <summary>
        /// Curves get both axes of labels; histograms get only the Y axis; other graph types get
        /// none.
        /// </summary>
        private void CreateAxisLabel()
        {
            if (graphType == GraphType.Curve)
            {
                CreateYAxisLabes();
                CreateXAxisLabes();
            }
            else if (graphType == GraphType.Histogram)
            {
                CreateYAxisLabes();
            }
        }

        /// <summary>
        /// ANGLE-unit bounds are converted before labelling. Non-metric divides by 1000 and then by
        /// 0.0254, so 2540 becomes 100.0; metric divides by 10. The ToString/TryParse round trip
        /// rounds each bound to one decimal. Labels show min + step * i with no decimals: min 0,
        /// max 100 and YtitleCount 5 give 0, 20, 40, 60, 80, 100.
        /// </summary>
        private void RefeashYAxisLabelText(ref Text[] _axisLabelArray,float min,float max)
        {
            if (!isMetricUnit&&graphData.UnitType==(int)GraphUnitEnum.ANGLE)
            {
                 min = min / 1000 / 0.0254f;
                string minshow = min.ToString("0.0");
                float.TryParse(minshow, out min);
                max = max / 1000 / 0.0254f;
                string maxshow = max.ToString("0.0");
                float.TryParse(maxshow, out max);
            }else if(isMetricUnit && graphData.UnitType == (int)GraphUnitEnum.ANGLE)
            {
                min /= 10;
                string minshow = min.ToString("0.0");
                float.TryParse(minshow, out min);
                max /= 10;
                string maxshow =max.ToString("0.0");
                float.TryParse(maxshow, out max);
            }
            int size = _axisLabelArray.Length;
            float yStep = (max - min) / (graphData.YtitleCount);
            for (int i = 0;  i < _axisLabelArray.Length; i++)
            {
                if (_axisLabelArray[i] != null)
                {
                    _axisLabelArray[i].text = string.Format("{0:F0}", min+yStep*i);
                }
            }
        }

        /// <summary>
        /// Labels are evenly spaced between min and max with one decimal, and an exact zero prints
        /// as "0". For example, min 0, max 1.5 and XtitleCount 3 give "0", "0.5", "1.0", "1.5".
        /// Unlike the Y version, it does not skip null entries.
        /// </summary>
        private void RefeashXAxisLabelText(ref Text[] _axisLabelArray, float min, float max)
        {
            int size = _axisLabelArray.Length;
            float xStep = (max - min) / (graphData.XtitleCount);
            for (int i = 0; i < _axisLabelArray.Length; i++)
            {
                float xValue = min + xStep * i;
                _axisLabelArray[i].text = xValue == 0 ? "0" : string.Format("{0:F1}", xValue);
            }
        }

        /// <summary>
        /// Spreads the labels from 3% to 90% of the texture height. For example, with YtitleCount
        /// 5, label i sits at 0.03 + 0.174 * i, so the last one is at 0.9. The spacing assumes a
        /// positive YtitleCount. The text is reset to the index here; RefeashYAxisLabelText later
        /// replaces it with values.
        /// </summary>
        public void RefreashYAxisLabelsPosition()
        {

            for (int i = 0; i < YAxisLableArray.Length; i++)
            {
                float yData = 0.03f + 0.87f / graphData.YtitleCount * i;
                Rect rect = texture.rectTransform.rect;
                float y=rect.height * yData;
                if (YAxisLableArray[i] != null)
                {
                    Text t = YAxisLableArray[i];
                    if (t != null)
                    {
                        t.text = string.Empty + i;
                        t.name = "YAxis " + i;
                        GraphCommon.SetYAxisLabel(itemType,t);
                        t.GetComponent<RectTransform>().anchoredPosition = new Vector2(texturelocalposition.x - 3.0f, texturelocalposition.y+ y);
                    }
                }
            }
        }

        /// <summary>
        /// Always allocates a new array, so every slot is empty and a new label is instantiated for
        /// each of the YtitleCount + 1 positions. Labels are parented to the texture's parent and
        /// placed 3 units left of it, using the same 3%–90% height spacing as the position refresh.
        /// </summary>
        private void CreateYAxisLabes()
        {
            int size = graphData.YtitleCount + 1;
            YAxisLableArray = new Text[size];
            float height = texture.rectTransform.rect.height;
            for (int i = 0; i < size; i++)
            {
                float yData = 0.03f + 0.87f / graphData.YtitleCount*i;
                float y = height * yData;
                if (YAxisLableArray[i] == null)
                {
                    GameObject go = MonoSingleton<ResourceManager>.Instance.InstantiateGameObjectFromResource(RESOURCE_ENUM.PC_GRAPHYAXISLABEL);
                    Text t = Common.GetComponet<Text>(go);
                    Common.AddChildRecTransform(texture.transform.parent, go.transform);
                    if (t != null)
                    {
                        t.text = string.Empty + i;
                        t.name = "YAxis " + i;
                        YAxisLableArray[i] = t;
                        GraphCommon.SetYAxisLabel(itemType, t);
                    }
                    // Placed from the texture's current local position;
                    // RefreashYAxisLabelsPosition moves it again once initGraphWidget has measured
                    // the render area.
                    go.transform.localPosition = new Vector3(texture.rectTransform.localPosition.x - 3.0f, texture.rectTransform.localPosition.y + y, 0);
                }
            }
        }

        /// <summary>
        /// Horizontal counterpart of the Y refresh. Labels sit from 3% to 90% of the texture width
        /// along the texture's bottom edge.
        /// </summary>
        public void RefreashXAxisLabesPosition()
        {
            for (int i = 0; i < XAxisLableArray.Length; i++)
            {
                float xData = 0.03f + 0.87f / graphData.XtitleCount * i;
                Rect rect = texture.rectTransform.rect;
                float x = rect.width * xData;
                if (XAxisLableArray[i] != null)
                {
                    Text t = XAxisLableArray[i];
                    if (t != null)
                    {
                        t.text = string.Empty + i;
                        t.name = "XAxis " + i;
                        GraphCommon.SetXAxisLabel(itemType, t);
                        t.GetComponent<RectTransform>().anchoredPosition = new Vector2(texturelocalposition.x + x, texturelocalposition.y);
                    }
                }
            }
        }


        /// <summary>
        /// Builds XtitleCount + 1 X labels with the same spacing as the position refresh. The slot
        /// is assigned even when the prefab has no Text, so later loops can see null entries.
        /// </summary>
        private void CreateXAxisLabes()
        {
            int size = graphData.XtitleCount + 1;
            XAxisLableArray = new Text[size];

            for (int i = 0; i < size; i++)
            {
                float xData = 0.03f + 0.87f / graphData.XtitleCount * i;
                Rect rect = texture.rectTransform.rect;
                float x = rect.width * xData;
                if (XAxisLableArray[i] == null)
                {
                    GameObject go = MonoSingleton<ResourceManager>.Instance.InstantiateGameObjectFromResource(RESOURCE_ENUM.PC_GRAPHXAXISLABEL);
                    Text t = Common.GetComponet<Text>(go);
                    Common.AddChildRecTransform(texture.transform.parent, go.transform);
                    if (t != null)
                    {
                        t.text = string.Empty + i;
                        t.name = "XAxis " + i;
                        GraphCommon.SetXAxisLabel(itemType, t);
                    }
                    XAxisLableArray[i] = t;
                    go.transform.localPosition = new Vector3(texture.transform.localPosition.x + x, texture.transform.localPosition.y, 0);
                }
            }
        }
        /// <summary>
        /// Clears the grid and adds one coloured tile per curve row that exists in the table. The
        /// tile's index is its position in GraphCurve, so it may skip numbers when rows are
        /// missing. Tiles are stored in _yValueTitleList for the playback value updates.
        /// </summary>
        private void CreateYValueTiles()
        {
            if (titleGrid == null)
            {
                return;
            }
            Common.ClearChildren(titleGrid.transform);
            for (int i = 0; i < graphData.GraphCurve.Count; i++)
            {
                int mt_data_graphcurveindex = graphData.GraphCurve[i];
                MT_Data_GraphCurve curveData = TableManager.Instance.TableGraphCurve.GetElement(mt_data_graphcurveindex);
                if (curveData != null)
                {
                    GameObject go = MonoSingleton<ResourceManager>.Instance.InstantiateGameObjectFromResource(RESOURCE_ENUM.PC_GraphColorTitle);
                    if (go != null)
                    {
                        GraphYValueColorItem itemScript = Common.GetComponet<GraphYValueColorItem>(go);
                        if (itemScript != null)
                        {
                            itemScript.init(i, curveData);
                            go.name = "YValueTile_" + i;
                            SetColorTitle(itemScript.gameObject);
                            _yValueTitleList.Add(itemScript);
                        }
                        Common.AddChildRecTransform(titleGrid.transform, itemScript.transform);
                    }
                }
            }
        }


        /// <summary>
        /// Reads from the full, uncut yValuesDic, so progressIndex is used as an absolute index
        /// here. A tile is left unchanged when its curve has no series, when no update has run yet
        /// (curveRange is null), or when the index is past the end of the series. ANGLE values get
        /// the same conversion and one-decimal rounding as the axis labels.
        /// </summary>
        private void RefeashYValueTitles(int progressIndex)
        {
            for (int i = 0; i < _yValueTitleList.Count; i++)
            {
                GraphYValueColorItem colItem = _yValueTitleList[i];
                if (colItem != null)
                {
                    HandleType curveType = (HandleType)colItem.data.Type;
                    if (yValuesDic.ContainsKey(curveType) && curveRange != null)
                    {
                        float[] curveArray = yValuesDic[curveType];
                        if (progressIndex < curveArray.Length)
                        {
                            float curveValue = curveArray[progressIndex];
                            if (!isMetricUnit && graphData.UnitType== (int)GraphUnitEnum.ANGLE)
                            {
                                curveValue = curveValue / 1000 / 0.0254f;
                                string curveValueShow = curveValue.ToString("0.0");
                                float.TryParse(curveValueShow, out curveValue);
                                colItem.RefeashValue(curveValue,"0.0");
                            }
                            else if (isMetricUnit && graphData.UnitType == (int)GraphUnitEnum.ANGLE)
                            {
                                curveValue /= 10;
                                string curveValueShow = curveValue.ToString("0.0");
                                float.TryParse(curveValueShow, out curveValue);
                                colItem.RefeashValue(curveValue, "0.0");
                            }
                            else
                            {
                                colItem.RefeashValue(curveValue);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes playindex into peakData as the new impact index, so later full redraws in
        /// updateCurveLine place the marker there. The marker is drawn only when the index, offset
        /// by curveRange[0], falls inside the visible range. swingClubData and its peakData must be
        /// non-null here.
        /// </summary>
        private void RefreashP7Line(int playindex)
        {
            if (graphType == GraphType.Curve && xRangeValue != null && curveRange != null)
            {
                int index = swingClubData.peakData.ContainsKey(HitState.Impact) ? swingClubData.peakData[HitState.Impact] : playindex;
                swingClubData.peakData[HitState.Impact] = playindex;
                index = playindex;
                index -= curveRange[0];
                if (index < xRangeValue.Length && index >= 0)
                {
                    if (baseGraph != null)
                    {
                        SwingCurveGraph swingCurveGraph = baseGraph as SwingCurveGraph;
                        int listLength = xRangeValue.Length;
                        float width = swingCurveGraph.origin.x + ((xRangeValue[index] - xRangeValue[0]) / ((xRangeValue[listLength - 1]) - xRangeValue[0]) * (swingCurveGraph.XAxisEndPoint.x - swingCurveGraph.origin.x));
                        Vector3 p7EndPoint = new Vector3(width, swingCurveGraph.YAxisEndPoint.y, 0);
                        Vector3 p7Beginpoint = new Vector3(width, swingCurveGraph.XAxisEndPoint.y, 0);
                        swingCurveGraph.CreateP7Line(new Vector3[] { p7Beginpoint, p7EndPoint },Color.red);
                    }
                }
            }
        }

        private void CreateProgressLine()
        {

        }
        /// <summary>
        /// For curves, this draws a vertical line at the playback sample when it lies inside the
        /// visible range. For histograms of the four special types with a three-axis item, the
        /// first three curve rows drive the X, Y and Z progress respectively, each with its
        /// converted value and the limits from baseGraph.CurveLimitDic. Any other histogram just
        /// passes the index to SwingHistogramGraph.
        /// </summary>
        private void RefreashProgressLine(int playindex)
        {
            if (graphType == GraphType.Curve)
            {
                if (xRangeValue != null && curveRange != null)
                {
                    // Converts the absolute playback index to an index in the cut range; for
                    // example, play 150 with a range starting at 100 gives 50.
                    int index = playindex - curveRange[0];
                    if (xRangeValue != null && index >= 0 && index < xRangeValue.Length)
                    {
                        if (baseGraph != null)
                        {
                            SwingCurveGraph swingCurveGraph = baseGraph as SwingCurveGraph;
                            float width = swingCurveGraph.origin.x + ((xRangeValue[index] - xRangeValue[0]) / ((xRangeValue[xRangeValue.Length - 1]) - xRangeValue[0]) * (swingCurveGraph.XAxisEndPoint.x - swingCurveGraph.origin.x));
                            Vector3 endPoint = new Vector3(width, swingCurveGraph.YAxisEndPoint.y, 0);
                            Vector3 beginpoint = new Vector3(width, swingCurveGraph.XAxisEndPoint.y, 0);
                            swingCurveGraph.UpdateProgressLine(new Vector3[] { beginpoint, endPoint });
                        }
                    }
                }
            }
            else if (graphType == GraphType.Histogram)
            {
                if(graphData!=null)
                {
                    if (graphData.Type == (int)GraphTableType.TRACE_IMPACT_FIRST || graphData.Type == (int)GraphTableType.ATTACK_ANGLE || graphData.Type == (int)GraphTableType.SLICE || graphData.Type == (int)GraphTableType.ROTATION)
                    {
                        if (threeAxisGraphItem != null)
                        {
                            for (int i = 0; i < graphData.GraphCurve.Count; i++)
                            {
                                int mT_Data_GraphCurveIndex = graphData.GraphCurve[i];
                                MT_Data_GraphCurve itemData = TableManager.Instance.TableGraphCurve.GetElement(mT_Data_GraphCurveIndex);
                                HandleType CurvType = (HandleType)itemData.Type;
                                if (yValuesDic.ContainsKey(CurvType))
                                {
                                    // Indexes the full series directly, so playindex must be
                                    // within that curve's array here.
                                    float value = yValuesDic[CurvType][playindex];
                                    if (!isMetricUnit && graphData.UnitType == (int)GraphUnitEnum.ANGLE)
                                    {
                                        value = value / 1000 / 0.0254f;
                                        string curveValueShow = value.ToString("0.0");
                                        float.TryParse(curveValueShow, out value);
                                    }
                                    else if (isMetricUnit && graphData.UnitType == (int)GraphUnitEnum.ANGLE)
                                    {
                                        value /= 10;
                                        string curveValueShow = value.ToString("0.0");
                                        float.TryParse(curveValueShow, out value);
                                    }
                                    // Only the first three entries of GraphCurve are used; further
                                    // curves are read but not passed on.
                                    if (i == 0)
                                    {
                                        threeAxisGraphItem.UpdateXAxisProgress(value, baseGraph.CurveLimitDic[(HandleType)itemData.Type]);
                                    }
                                    else if (i == 1)
                                    {
                                        threeAxisGraphItem.UpdateYAxisProgress(value, baseGraph.CurveLimitDic[(HandleType)itemData.Type]);
                                    }
                                    else if (i == 2)
                                    {
                                        threeAxisGraphItem.UpdateZAxisProgress(value, baseGraph.CurveLimitDic[(HandleType)itemData.Type]);
                                    }
                                }
                            }
                        }
                        else
                        {
                            if (baseGraph != null)
                            {
                                if (baseGraph is SwingHistogramGraph)
                                {
                                    SwingHistogramGraph s = baseGraph as SwingHistogramGraph;
                                    s.UpdateProgress(playindex);
                                }
                            }
                        }
                    }
                    else
                    {
                        if (baseGraph != null)
                        {
                            if (baseGraph is SwingHistogramGraph)
                            {
                                SwingHistogramGraph s = baseGraph as SwingHistogramGraph;
                                s.UpdateProgress(playindex);
                            }
                        }
                    }
                }
                else
                {
                    if (baseGraph != null)
                    {
                        if (baseGraph is SwingHistogramGraph)
                        {
                            SwingHistogramGraph s = baseGraph as SwingHistogramGraph;
                            s.UpdateProgress(playindex);
                        }
                    }
                }
            }
        }


        private void CreatePPointLine()
        {
        }

        /// <summary>
        /// Sets the table name, with a font size per grid type. Grid types not listed keep the
        /// prefab's size.
        /// </summary>
        private void RefreashTitleText()
        {
            if (graphData != null)
            {
                tableNamelabel.text = graphData.TableName;
                if (itemType == GraphGridType.SimpleVec)
                {
                    tableNamelabel.fontSize = 17;
                }
                else if (itemType == GraphGridType.SimpleHorizontal)
                {
                    tableNamelabel.fontSize = 14;
                }
                else if (itemType == GraphGridType.SimpleBig)
                {
                    tableNamelabel.fontSize = 24;
                }
                else if (itemType == GraphGridType.SimpleFull)
                {
                    tableNamelabel.fontSize = 28;
                }
                else if (itemType == GraphGridType.CompareVec)
                {
                    tableNamelabel.fontSize = 17;
                }
                else if (itemType == GraphGridType.CompareVecBig)
                {
                    tableNamelabel.fontSize = 17;
                }
            }
        }

        private  void RefreashUnitText()
        {
            if (graphData != null)
            {
               // The unit text depends on the isMetricUnit value captured in init.
               unitLabel.text = "Unit:" + GraphCommon.GetUnitString((GraphUnitEnum)graphData.UnitType, isMetricUnit);
            }
        }

    /// <summary>
    /// Lets GraphCommon size the tile's background image to match its text for the current grid
    /// type. Nothing happens when either component is missing.
    /// </summary>
    private void SetColorTitle(GameObject _obj)
    {
            Text t = _obj.GetComponentInChildren<Text>();
            if (t != null)
            {
            }

        Image _bgImage = _obj.GetComponentInChildren<Image>();
            if(_bgImage!=null&&t!=null)
            {
                GraphCommon.GetTitleColorSpriteSize(itemType, _bgImage.GetComponent<RectTransform>(), t);
            }
        }

        /// <summary>
        /// Acts only while a drag range is active. It returns baseGraph to its full data, copies
        /// the restored series back into the local fields and redraws every curve.
        /// </summary>
        public void OnClickRestCurve()
        {
            if(isDragRang)
            {
                isDragRang = false;
            if (itemButtonUI != null)
            {
                itemButtonUI.SetDraButtonColor(false);
            }
                baseGraph.Rest();
                if (baseGraph != null)
                {
                    xValue = baseGraph.XValue;
                    xRangeValue = baseGraph.XRangeValue;
                    curveRange = baseGraph.CurveRange;
                    yValuesDic = baseGraph.YValuesDic;
                    yRangeValuesDic = baseGraph.YRangeValuesDic;
                    graphCurveDic = baseGraph.GraphCurveDic;
                    minyValue = baseGraph.MinYValue;
                    maxyValue = baseGraph.MaxYValue;
                }
                else
                {
                    Client.Utils.LogManager.Instance.error("swingGraph is null");
                }
                ShowAllCurveGraph();
            }
        }

        /// <summary>
        /// Returns five pixel values derived from the texture size: left margin (3% of width),
        /// bottom margin (10% of height), right margin (10% of width), top margin (3% of height)
        /// and the full width. For example, 1000x500 gives 30, 50, 100, 15, 1000.
        /// </summary>
        public float[] getDragLineArg()
        {
            float[] arg = new float[5];
            arg[0] = textureSize.x*0.03f;
            arg[1] = textureSize.y*(1 - 0.9f);
            arg[2] = textureSize.x*(1 - 0.9f);
            arg[3] = textureSize.y * 0.03f;
            arg[4] = textureSize.x;
            return arg;
        }

        /// <summary>
        /// Dragging is allowed only on a curve graph whose widget is built and whose data is
        /// loaded, shown in the big or full simple layouts, and not already cut to a range.
        /// </summary>
        public bool isDrag()
        {
            if (isInitWidget && isUpdate && graphType == GraphType.Curve)
            {
                if (itemType == GraphGridType.SimpleBig || itemType == GraphGridType.SimpleFull)
                {
                    if (isDragRang == false)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// The two positions can come in either order and are sorted first. Spans of 0.005 or less
        /// are ignored as accidental taps. Otherwise the graph cuts its data to the span, the local
        /// copies are refreshed, labels and curves are redrawn, and the markers move to the current
        /// playback index.
        /// </summary>
        public void SetCurveRange(float _arg1, float _arg2)
        {
            if (baseGraph != null)
            {
                float arg1, arg2;
                if (_arg1 < _arg2)
                {
                    arg1 = _arg1;
                    arg2 = _arg2;
                }
                else
                {
                    arg1 = _arg2;
                    arg2 = _arg1;
                }
                if (arg2 - arg1 <= 0.005f)
                {
                    return;
                }
                isDragRang = true;
                if (itemButtonUI != null)
                {
                    itemButtonUI.SetDraButtonColor(true);
                }
                baseGraph.CutOutData(arg1, arg2);
                if (baseGraph != null)
                {
                    xValue = baseGraph.XValue;
                    xRangeValue = baseGraph.XRangeValue;
                    curveRange = baseGraph.CurveRange;
                    yValuesDic = baseGraph.YValuesDic;
                    yRangeValuesDic = baseGraph.YRangeValuesDic;
                    graphCurveDic = baseGraph.GraphCurveDic;
                    minyValue = baseGraph.MinYValue;
                    maxyValue = baseGraph.MaxYValue;
                }
                else
                {
                    Client.Utils.LogManager.Instance.error("swingGraph is null");
                }
                RefeashYAxisLabelText(ref YAxisLableArray, minyValue, maxyValue);
                if (graphType == GraphType.Curve)
                {
                    ShowAllCurveGraph();
                }
                UpdatePlayProgress(progressIndex);
            }
        }
    }
}
