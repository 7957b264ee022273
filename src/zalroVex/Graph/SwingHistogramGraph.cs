/*
 * Draws a 3D histogram. Initialize lays out the same frame as the curve graph, centred on
 * CameraCenterTrans, and adds a Z axis toward leftForwardPoint. It then draws the X, Y and Z axes,
 * the Y ticks, an 11 by 3 floor grid and a horizontal plane. UpdateGraph runs the base update,
 * moves that plane to the Y level of value 0 and calls UpdateProgress(0). On first use this
 * creates one HisogramCube per HandleType, and later calls hand each cube the value at the
 * requested index. Clear and Destroy remove the axes, the grid and the zero plane.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Vectrosity;
using zalroVex.Graph;
using zalroVex.Data;
using Client.Utils;

namespace zalroVex.Graph
{
    public class SwingHistogramGraph : SwingGraph
    {
        private const string ARROW_SUFFIX = " arrow";
        //X轴
        private const string X_AXIS_LINE_NAME = "x_histogram_axis";
        private const string X_AXIS_LINE_MINCE_POINT_NAME = "x_axis_point";
        private const string X_AXIS_LINE_MINCE_LINE_NAME = "x_axis_line";

        //Y轴
        private const string Y_AXIS_LINE_NAME = "y_histogram_axis";
        private const string Y_AXIS_LINE_MINCE_POINT_NAME = "y_axis_point";
        private const string Y_AXIS_LINE_MINCE_LINE_NAME = "y_axis_line";


        private const string Z_AXIS_LINE_NAME = "z_histogram_axis";
        private const string Z_AXIS_LINE_MINCE_POINT_NAME = "z_axis_point";
        private const string Z_AXIS_LINE_MINCE_LINE_NAME = "z_axis_line";

        public Material XAxisLineMat;
        public Material YAxisLineMat;
        public Material ZAxisLineMat;
        public Material YAxisGroundMat;
        public Material YAxis0GroundMat;
        public Material curveLineMat;
        public Texture2D XAxisLineEndCapTexture;
        public Texture2D YAxisLineEndCapTexture;
        /// <summary>
        /// Static per class: the first SwingHistogramGraph to wake registers the end cap, and later
        /// instances skip it.
        /// </summary>
        private static bool EndCapSetup = false;

        public float AxisLineSize = 4;
        public int XAxisMinceCount = 5;
        public int YAxisMinceCount = 4;
        private Vector2 TextureSize;
        public float LineSizeRatio = 1;

        //X轴线
        private VectorLine x_axisLine;
        //Y轴线
        private VectorLine y_axisLine;
        //Z轴线
        private VectorLine z_axisLine;
        //Y轴刻度线
        private VectorLine[] y_axisMinceLineArray;
        //Y轴刻度点
        private VectorLine[] y_axisMincePointArray;
        //底面
        private ProceduralQuadrilateral _ground;
        /// <summary>
        /// The plane marking the Y level of value 0. SetupAxisLine and UpdateGraph each rebuild it
        /// and destroy the previous one first.
        /// </summary>
        private ProceduralQuadrilateral _0ground;

        /// <summary>
        /// One cube per HandleType, created lazily in UpdateHistogramScale and reused on later
        /// progress updates.
        /// </summary>
        private Dictionary<HandleType, HisogramCube> _histogramObjectDic = new Dictionary<HandleType, HisogramCube>();
        /// <summary>
        /// Number of Y steps from the origin up to value 0, taken from GetYvalue0Index.
        /// </summary>
        private int zeroIndex;
        public Transform CameraCenterTrans;

        /// <summary>
        /// End of the Z axis, straight out along +z from the origin by half the X frame width.
        /// </summary>
        private Vector3 leftForwardPoint;
        
        void Awake()
        {
            // Applies the same skin-dependent grey as the curve graph to the X, Y and Z axis
            // materials.
            if (ClientConfig.skinType == EnumSkinSetting.Normal)
            {
                XAxisLineMat.color = new Color(160.0f / 255.0f, 163.0f / 255.0f, 182.0f / 255.0f, 1);
                YAxisLineMat.color = new Color(160.0f / 255.0f, 163.0f / 255.0f, 182.0f / 255.0f, 1);
                ZAxisLineMat.color = new Color(160.0f / 255.0f, 163.0f / 255.0f, 182.0f / 255.0f, 1);
            }
            else
            {
                XAxisLineMat.color = new Color(148.0f / 255.0f, 144.0f / 255.0f, 144.0f / 255.0f, 1);
                YAxisLineMat.color = new Color(148.0f / 255.0f, 144.0f / 255.0f, 144.0f / 255.0f, 1);
                ZAxisLineMat.color = new Color(148.0f / 255.0f, 144.0f / 255.0f, 144.0f / 255.0f, 1);
            }
            SetupVectorsity();
            SetupEndCaps();
        }

        private void SetupEndCaps()
        {
            if (EndCapSetup)
                return;
            EndCapSetup = true;
            VectorLine.SetEndCap(SwingHistogramGraph.X_AXIS_LINE_NAME + SwingHistogramGraph.ARROW_SUFFIX, EndCap.Front, XAxisLineMat, XAxisLineEndCapTexture);
        }

        void OnDestroy()
        {
            ReleaseRenderTexture();
            Destroy();
        }

        public override void RefreashCamreaSettings()
        {
            SetupVectorsity();
        }

        public override void Clear()
        {
            // Hides the graph and removes the axes, the grid and the zero plane.
            SetState(GraphState.Hide);
            ClearAxisLine();
            if (_0ground != null)
            {
                GameObject.Destroy(_0ground.gameObject);
            }
        }

        public override void Destroy()
        {
            ClearAxisLine();
            if (_0ground != null)
            {
                GameObject.Destroy(_0ground.gameObject);
            }
        }

        //创建
        public override void Initialize()
        {
            // Unlike the curve graph, the frame is centred on CameraCenterTrans rather than on the
            // camera. With an 800x400 texture, leftForwardPoint lies 1.84 in front of the origin,
            // half of the 3.68 X frame.
            Vector3 centerPos = CameraCenterTrans.position;
            float width = 1;
            float x_width = width * (TextureSize.x / TextureSize.y);
            float height = 1;
            origin = new Vector3(centerPos.x - (x_width - height * 0.03f), centerPos.y - height * 2 * 0.47f, centerPos.z);
            leftTopPoint = new Vector3(origin.x, origin.y + height * 2 * 0.92f, origin.z);
            rightBottomPoint = new Vector3((x_width * 2 * 0.92f) + origin.x, origin.y, origin.z);
            leftForwardPoint = new Vector3(origin.x, origin.y, origin.z + (x_width * 2 * 0.92f) / 2f);

            YAxisEndPoint = new Vector3(origin.x, origin.y + height * 2 * 0.87f, origin.z);
            XAxisEndPoint = new Vector3((x_width * 2 * 0.87f) + origin.x, origin.y, origin.z);
            YAxisLenght = Vector3.Distance(YAxisEndPoint, origin);
            XAxisLenght = Vector3.Distance(XAxisEndPoint, origin);
            renderTex = new RenderTexture((int)TextureSize.x, (int)TextureSize.y, 1);
            renderTex.antiAliasing = 8;
            Cam.targetTexture = renderTex;

            SetupAxisLine();
        }

        //设置参数
        public override void SetParam(float axisLineSize, Vector2 size, MT_Data_Graph _graph)
        {
            TextureSize = size;
            AxisLineSize = axisLineSize;
            XAxisMinceCount = _graph.XtitleCount;
            YAxisMinceCount = _graph.YtitleCount;
            graphData = _graph;
        }

        public override void UpdateProgress(int progress)
        {
            // A HandleType is updated only when progress is a valid index into its value array. A
            // null array or an index past its end skips it, so series of different lengths stop at
            // their own ends.
            foreach (KeyValuePair<HandleType, float[]> kv in yValuesDic)
            {
                float[] _valueArray = kv.Value;
                if (_valueArray != null)
                {
                    if (progress < _valueArray.Length)
                    {
                        UpdateHistogramScale(kv.Key, progress);
                    }
                }
            }
        }

        public override void UpdateGraph(SwingClubData data)
        {
            base.UpdateGraph(data);
            //计算出y轴上y坐标为0对应的下标(最大值-最小值)/ 十要分的数量 * y轴上y坐标为0对应的下标 + minY
            zeroIndex = GetYvalue0Index();
            // Height of one Y step; the zero plane is raised zeroIndex steps. Example: with
            // YAxisEndPoint 1.74 above the origin and 4 steps, one step is 0.435, and zeroIndex 1
            // lifts the plane to 0.435.
            Vector3 _unit = (YAxisEndPoint - origin) / graphData.YtitleCount;
            if (_0ground != null)
            {
                GameObject.Destroy(_0ground.gameObject);
            }
            // The four corners are the floor rectangle (origin, X end, Z end and the far corner),
            // each raised by the same offset, so the plane stays horizontal.
            _0ground = GraphUtils.MakeYAxisPlane("YAxis0_Ground", transform, new Vector3[] {
                leftForwardPoint + (_unit * zeroIndex),
                origin + (_unit * zeroIndex),
                rightBottomPoint + (_unit * zeroIndex),
                new Vector3(rightBottomPoint.x,rightBottomPoint.y, leftForwardPoint.z)+ (_unit * zeroIndex),
            }, YAxis0GroundMat);
            // Progress 0 creates any missing cubes and shows the first value of each series.
            UpdateProgress(0);
        }

        
         
        //创建坐标轴
        private void SetupAxisLine()
        {
            //移除
            ClearAxisLine();
            // All three axes use the X arrow end-cap key, which is the only key SetupEndCaps
            // registers.
            x_axisLine = GraphUtils.MakeAxisLine(X_AXIS_LINE_NAME, X_AXIS_LINE_NAME + SwingHistogramGraph.ARROW_SUFFIX, origin, rightBottomPoint, XAxisLineMat, AxisLineSize, transform);
            y_axisLine = GraphUtils.MakeAxisLine(Y_AXIS_LINE_NAME, X_AXIS_LINE_NAME + SwingHistogramGraph.ARROW_SUFFIX, origin, leftTopPoint, YAxisLineMat, AxisLineSize, transform);
            z_axisLine = GraphUtils.MakeAxisLine(Z_AXIS_LINE_NAME, X_AXIS_LINE_NAME + SwingHistogramGraph.ARROW_SUFFIX, origin, leftForwardPoint, ZAxisLineMat, AxisLineSize, transform);
            // Only the Y axis gets ticks, built by GraphUtils rather than by a method of this
            // class.
            y_axisMincePointArray = GraphUtils.MakeAxisMincePoint(transform, AxisLineSize, true, Y_AXIS_LINE_MINCE_POINT_NAME, YAxisLineMat, origin, YAxisEndPoint, YAxisMinceCount, Vector3.right);

            // Before any data arrives, the zero plane sits one Y step above the floor; UpdateGraph
            // later moves it to the level of value 0.
            Vector3 _unit = (YAxisEndPoint - origin) / graphData.YtitleCount * 1.0f;
            if (_0ground != null)
            {
                GameObject.Destroy(_0ground.gameObject);
            }
            _0ground = GraphUtils.MakeYAxisPlane("YAxis0_Ground", transform, new Vector3[] {
                leftForwardPoint + _unit,
                origin + _unit,
                rightBottomPoint + _unit,
                new Vector3(rightBottomPoint.x,rightBottomPoint.y, leftForwardPoint.z)+ _unit,
            }, YAxis0GroundMat);
            MakeGrid();
        }

        //移除坐标轴
        private void ClearAxisLine()
        {
            VectorLine.Destroy(ref x_axisLine);
            VectorLine.Destroy(ref y_axisLine);
            VectorLine.Destroy(ref z_axisLine);
            // gridLine is removed with the axes because SetupAxisLine redraws it through MakeGrid
            // each time.
            VectorLine.Destroy(ref gridLine);
            if (y_axisMincePointArray != null)
                VectorLine.Destroy(y_axisMincePointArray);
        }

        private VectorLine gridLine;
        private void MakeGrid()
        {
            // The floor is split into cells of width offest: 11 along X and 3 along Z. Each pair
            // of points is one segment, giving 11 lines across Z and 3 lines along X, so 2*11 +
            // 2*3 = 28 points. Example: an X span of 3.48 gives cells of about 0.316.
            float offest = (XAxisEndPoint.x - origin.x) / 11;

            Vector3[] points = new Vector3[28];
            int index = 0;
            for (int x = 1; x <= 11; x++)
            {
                points[index++] = new Vector3(origin.x + offest * x, origin.y, origin.z);
                points[index++] = new Vector3(origin.x + offest * x, origin.y , origin.z + offest * 3);
            }

            for (int z = 1; z <= 3; z++)
            {
                points[index++] = new Vector3(origin.x, origin.y, origin.z + offest * z);
                points[index++] = new Vector3(origin.x + offest * 11, origin.y , origin.z + offest * z);
            }

            gridLine = new VectorLine("Grid",points, XAxisLineMat, AxisLineSize);
            gridLine.vectorObject.transform.parent = transform;
            gridLine.Draw3D();
        }

        public GameObject cloneCube;
        /// <summary>
        /// Running X offset of the cubes. It is set to 1.5 cells when the cube for the first
        /// configured curve is built and grows by 2 cells for each other new cube, so positions
        /// depend on creation order.
        /// </summary>
        private float gridPixelsAdd = 0f;
        public void UpdateHistogramScale(HandleType _handType, int index)
        {
            if (_histogramObjectDic.ContainsKey(_handType))
            {
                HisogramCube obj = _histogramObjectDic[_handType];
                // Reads yValuesDic with the given index; UpdateProgress checks that the series
                // exists and the index is in range before calling.
                float value = yValuesDic[_handType][index];
                obj.UpdateProgress(value);
            }
            else
            {
                GameObject HistogramCube = ResourceManager.Instance.InstantiateGameObjectFromResource(RESOURCE_ENUM.PC_HISOGRAMCUBE);
                if (HistogramCube != null)
                {
                    var script = HistogramCube.GetComponent<HisogramCube>();

                    Common.AddChild(transform, HistogramCube.transform);
                    int index1 = 0;
                    // index1 is the position of this HandleType in graphData.GraphCurve, found by
                    // matching each table row's Type. It stays 0 when no row matches.
                    for (int i = 0; i < graphData.GraphCurve.Count; i++)
                    {
                        var tableCurve = Client.TableConversion.TableManager.Instance.TableGraphCurve.GetElement(graphData.GraphCurve[i]);
                        if ((int)_handType == tableCurve.Type)
                        {
                            index1 = i;
                            break;
                        }
                    }

                    int _materialId = 0;
                    // The colour id comes from the table row of this HandleType's curve; 0 is
                    // passed when that row is missing.
                    int _lineId = graphCurveDic[_handType];
                    var tableCurveValue = Client.TableConversion.TableManager.Instance.TableGraphCurve.GetElement(_lineId);
                    if (tableCurveValue != null)
                    {
                        _materialId = tableCurveValue.Color;
                    }
                    // 11 matches the cell count in MakeGrid. Example with an X span of 3.48: one
                    // cell is 0.316, the first cube stands 0.475 right of the origin, and a
                    // following cube stands at 1.107. All cubes sit 0.475 along Z.
                    float XtitleCountCell = 11.0f;
                    if (index1 == 0)
                    {
                        gridPixelsAdd = ((XAxisEndPoint.x - origin.x) / XtitleCountCell * 1.5f);
                    }
                    else
                    {
                        gridPixelsAdd = gridPixelsAdd + (XAxisEndPoint.x - origin.x) / XtitleCountCell * 2;
                    }
                    float x = (index1 == 0? (XAxisEndPoint.x - origin.x) / XtitleCountCell / 2 * 3 : (XAxisEndPoint.x - origin.x) / XtitleCountCell * 2);
                    Vector3 p4 = (new Vector3(origin.x + gridPixelsAdd, origin.y, origin.z + (XAxisEndPoint.x - origin.x) / XtitleCountCell * 1.5f));
                    // Height of one Y step. It is passed to the cube together with one cell width,
                    // the value range and the step count, so the cube can scale itself to the
                    // axis.
                    var onlyYoffset = (YAxisEndPoint.y - origin.y) / graphData.YtitleCount;
                    Vector3 newP4 = p4;
                    HistogramCube.transform.position = newP4;
                    script.init(_materialId, onlyYoffset, Vector3.zero, (XAxisEndPoint.x - origin.x) / XtitleCountCell, minyValue, maxyValue, graphData.YtitleCount);
                    _histogramObjectDic.Add(_handType, script);
                }
            }

        }

        public int GetYvalue0Index()
        {
            // Finds the Y step whose value minValue + step*i is exactly 0. It keeps the last match
            // and returns 0 when none matches. Example: min -10, max 30 and 4 steps give a step of
            // 10 and values -10, 0, 10, 20, so the index is 1.
            float maxValue = maxyValue;
            float minValue = minyValue;
            float averagevalue = (maxValue - minValue) / graphData.YtitleCount;
            int yvalue0Index = 0;
            for (int i = 0; i < graphData.YtitleCount; i++)
            {
                if ((minValue + (averagevalue * i)) == 0)
                {
                    yvalue0Index = i;
                }
            }
            return yvalue0Index;
        }
    }
}
