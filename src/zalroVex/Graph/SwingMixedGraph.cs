/*
 * Draws a 3D mixed swing chart: three axis lines, a floor grid, a horizontal plane at the zero
 * value and one growing bar cube per curve, all rendered by its camera into a render texture.
 * SetParam must run before Initialize. Initialize derives the frame corners from the camera center
 * and the screen aspect, creates the texture and builds the axes and grid from graphData.
 * UpdateGraph then places the zero plane from the inherited value range and calls
 * UpdateProgress(0), which creates each curve's cube. Later UpdateProgress calls move each cube to
 * that curve's value at the given sample index.
 */
using System.Collections.Generic;
using zalroVex.Data;
using zalroVex.Graph;
using UnityEngine;
using Vectrosity;

namespace zalroVex.Graph
{
    public class SwingMixedGraph : SwingGraph
    {
        private const string ARROW_SUFFIX = " arrow";

        private const string X_AXIS_LINE_NAME = "x_histogram_axis";
        private const string X_AXIS_LINE_MINCE_POINT_NAME = "x_axis_point";
        private const string X_AXIS_LINE_MINCE_LINE_NAME = "x_axis_line";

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

        private SwingClubData _swingClubData;

        public Transform CameraCenterTrans;

        Vector3 leftForwardPoint;

        Vector2 TextureSize;

        VectorLine x_axisLine;

        VectorLine y_axisLine;

        VectorLine z_axisLine;

        VectorLine[] y_axisMinceLineArray;

        VectorLine[] y_axisMincePointArray;

        /// <summary>
        /// Holds one cube per handle type, created on the first UpdateHistogramScale call for that
        /// handle and reused after that.
        /// </summary>
        Dictionary<HandleType, HisogramCube> _histogramObjectDic = new Dictionary<HandleType, HisogramCube>();

        ProceduralQuadrilateral _ground;
        ProceduralQuadrilateral _0ground;

        //Y轴 0 graph 对应的index
        private int zeroIndex;

        public float AxisLineSize = 4f;

        public int XAxisMinceCount = 5;

        public int YAxisMinceCount = 4;

        /// <summary>
        /// This flag is static, so the shared arrow end cap is registered once per run however many
        /// graphs wake. Vectrosity looks end caps up globally by name.
        /// </summary>
        private static bool EndCapSetup = false;

        VectorLine gridLine = null;

        public float LineSizeRatio = 1f;

        public GameObject cloneCube = null;

        /// <summary>
        /// Running x offset of the next cube from origin. It persists between calls, so each cube's
        /// position depends on the order in which the cubes are created.
        /// </summary>
        float gridPixelsAdd = 0;

        float yGraidPixelsAdd = 0;

        void Awake()
        {
            // The 3D camera and layer are set before any line below is drawn with Draw3D.
            SetupVectorsity();
            SetupEndCaps();
        }

        private void SetupEndCaps()
        {
            if (EndCapSetup)
            {
                return;
            }
            EndCapSetup = true;
            VectorLine.SetEndCap(X_AXIS_LINE_NAME + ARROW_SUFFIX, EndCap.Front, XAxisLineMat, XAxisLineEndCapTexture);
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

        /// <summary>
        /// Hides the graph, then tears down the axes, grid and zero plane. Destroy does the same
        /// teardown without changing the state.
        /// </summary>
        public override void Clear()
        {
            SetState(GraphState.Hide);
            ClearAxisLine();
            VectorLine.Destroy(ref gridLine);

            if (_0ground != null)
                Object.Destroy(_0ground);
        }

        public override void Destroy()
        {
            ClearAxisLine();
            VectorLine.Destroy(ref gridLine);

            if (_0ground != null)
                Object.Destroy(_0ground);
        }

        public override void Initialize()
        {
            Vector3 position = CameraCenterTrans.position;
            // The view is treated as 2*num high and 2*num2 wide. At 1920x1080, num2 is about
            // 1.778, so origin sits about 1.671 left of and 0.94 below the camera center. The
            // frame edges span 92% of the width and height, and the axis end points stop at 87%.
            float num = 1f;
            float num2 = (float)Screen.width / (float)Screen.height * num;
            origin = new Vector3(position.x - num2 * 2f * 0.47f, position.y - num * 2f * 0.47f, position.z);
            leftTopPoint = new Vector3(origin.x, origin.y + num * 2f * 0.92f, origin.z);
            rightBottomPoint = new Vector3(num2 * 2f * 0.92f + origin.x, origin.y, origin.z);
            // The depth axis runs half the frame width into z.
            leftForwardPoint = new Vector3(origin.x, origin.y, origin.z + num2 * 2f * 0.92f / 2f);
            YAxisEndPoint = new Vector3(origin.x, origin.y + num * 2f * 0.87f, origin.z);
            XAxisEndPoint = new Vector3(num2 * 2f * 0.87f + origin.x, origin.y, origin.z);
            YAxisLenght = Vector3.Distance(YAxisEndPoint, origin);
            XAxisLenght = Vector3.Distance(XAxisEndPoint, origin);
            // TextureSize comes from SetParam, and SetupAxisLine reads graphData, so SetParam must
            // be called before Initialize.
            renderTex = new RenderTexture((int)TextureSize.x, (int)TextureSize.y, 1);
            renderTex.antiAliasing = 8;
            Cam.targetTexture = renderTex;
            SetupAxisLine();
        }

        public override void SetParam(float axisLineSize, Vector2 size, MT_Data_Graph _graph)
        {
            TextureSize = size;
            AxisLineSize = axisLineSize;
            XAxisMinceCount = _graph.XtitleCount;
            YAxisMinceCount = _graph.YtitleCount;
            graphData = _graph;
        }

        /// <summary>
        /// Curves whose arrays are null or shorter than progress+1 are skipped, so a shorter
        /// curve's cube keeps its last value.
        /// </summary>
        public override void UpdateProgress(int progress)
        {
            foreach (KeyValuePair<HandleType, float[]> item in yValuesDic)
            {
                float[] values = item.Value;
                if (values != null && progress < values.Length)
                {
                    UpdateHistogramScale(item.Key, progress);
                }
            }
        }

        public override void UpdateGraph(SwingClubData data)
        {
            base.UpdateGraph(data);
            zeroIndex = GetYvalue0Index();
            // Lifts the zero plane to the tick at zeroIndex. For a Y axis of length L with
            // YtitleCount 4 and zeroIndex 2, interval is L/2 upward. The old plane is destroyed
            // first, so only one zero plane exists.
            Vector3 interval = (YAxisEndPoint - origin) / graphData.YtitleCount * zeroIndex;
            if (_0ground != null)
                Object.Destroy(_0ground);
            _0ground = GraphUtils.MakeYAxisPlane("YAxis0_Ground", transform, new Vector3[]{
                leftForwardPoint + interval,
                origin + interval,
                rightBottomPoint + interval,
                new Vector3(rightBottomPoint.x, rightBottomPoint.y, leftForwardPoint.z) + interval
            }, YAxis0GroundMat);

            // The first call with index 0 also creates every curve's cube.
            UpdateProgress(0);
        }

        private void SetupAxisLine()
        {
            // Clearing first lets Initialize run again without leaving the earlier lines behind.
            ClearAxisLine();
            x_axisLine = GraphUtils.MakeAxisLine(X_AXIS_LINE_NAME, (X_AXIS_LINE_NAME + ARROW_SUFFIX), 
                origin, rightBottomPoint, XAxisLineMat, AxisLineSize, transform);
            y_axisLine = GraphUtils.MakeAxisLine(Y_AXIS_LINE_NAME, (X_AXIS_LINE_NAME + ARROW_SUFFIX),  
                origin, leftTopPoint, YAxisLineMat, AxisLineSize, transform);

            z_axisLine = GraphUtils.MakeAxisLine(Z_AXIS_LINE_NAME, (X_AXIS_LINE_NAME + ARROW_SUFFIX),  
                origin, leftForwardPoint, ZAxisLineMat, AxisLineSize, transform);

            y_axisMincePointArray = GraphUtils.MakeAxisMincePoint(transform, AxisLineSize, true, Y_AXIS_LINE_MINCE_POINT_NAME, YAxisLineMat, origin, YAxisEndPoint, YAxisMinceCount, Vector3.right);

            // Until UpdateGraph knows the value range, the zero plane sits at the first tick above
            // origin.
            Vector3 interval = (YAxisEndPoint - origin) / graphData.YtitleCount * 1;
            _0ground = GraphUtils.MakeYAxisPlane("YAxis0_Ground", transform, new Vector3[]{
                leftForwardPoint + interval,
                origin + interval,
                rightBottomPoint + interval,
                new Vector3(rightBottomPoint.x, rightBottomPoint.y, leftForwardPoint.z) + interval
            }, YAxis0GroundMat);

            MakeGrid();
        }

        private void ClearAxisLine()
        {
            VectorLine.Destroy(ref x_axisLine);
            VectorLine.Destroy(ref y_axisLine);
            if (y_axisMinceLineArray != null)
            {
                VectorLine.Destroy(y_axisMinceLineArray);
            }
            if (y_axisMincePointArray != null)
            {
                VectorLine.Destroy(y_axisMincePointArray);
            }
        }

        private void MakeGrid()
        {
            VectorLine.Destroy(ref gridLine);

            // The X axis length is split into 9 grid cells of width distant.
            float distant = (XAxisEndPoint.x - origin.x) / 9f;

            var points = new Vector3[24];
            int pointIndex = 0;
            // Nine lines run in depth at x = i cells, each three cells deep, followed by three
            // lines across at z = 1..3 cells. That gives 9*2 + 3*2 = 24 points, exactly the array
            // size, so changing either count means resizing the array.
            for (int i = 1; i <= 9; i++)
            {
                points[pointIndex++] = new Vector3(origin.x + distant * i, origin.y, origin.z);
                points[pointIndex++] = new Vector3(origin.x + distant * i, origin.y, origin.z + distant * 3);
            }
            
            for (int i = 1; i <= 3; i++)
            {
                points[pointIndex++] = new Vector3(origin.x, origin.y, origin.z + distant * i);
                points[pointIndex++] = new Vector3(origin.x + distant * 9, origin.y, origin.z + distant * i);
            }

            // Points are listed as start/end pairs, one pair per grid line.
            gridLine = new VectorLine("Grid", points, XAxisLineMat, AxisLineSize);
            gridLine.vectorObject.transform.parent = transform;
            gridLine.Draw3D();
        }

        public void UpdateHistogramScale(HandleType _handType, int index)
        {
            if (_histogramObjectDic.ContainsKey(_handType))
            {
                HisogramCube _cube = _histogramObjectDic[_handType];
                // index must lie within this handle's value array; UpdateProgress checks this
                // before calling.
                float _local_Value = yValuesDic[_handType][index];
                _cube.UpdateProgress(_local_Value);
            }
            else
            {
                // The first call for a handle only creates and positions the cube. Its value is
                // applied on the next call for that handle.
                GameObject obj_Cube = Client.Utils.MonoSingleton<Client.Utils.ResourceManager>.Instance.InstantiateGameObjectFromResource(Client.Utils.RESOURCE_ENUM.PC_HISOGRAMCUBE);
                if (obj_Cube != null)
                {
                    HisogramCube _cube = obj_Cube.GetComponent<HisogramCube>();
                    Client.Utils.Common.AddChild(transform, obj_Cube.transform);

                    int _tmpindex = 0;
                    // Finds the curve's slot in GraphCurve. A handle not listed there falls back
                    // to slot 0.
                    for (int i = 0; i < graphData.GraphCurve.Count; i++)
                    {
                        if ((int)_handType == graphData.GraphCurve[i])
                        {
                            _tmpindex = i;
                            break;
                        }
                    }

                    int index2 = _tmpindex;
                    // With cell width w, slot 0 starts at 1.5w and resets the running offset, and
                    // each later slot adds 2w. Three curves created in slot order land at 1.5w,
                    // 3.5w and 5.5w.
                    if (_tmpindex == 0)
                    {
                        gridPixelsAdd = (XAxisEndPoint.x - origin.x) / 9f * 1.5f;
                    }
                    else
                    {
                        gridPixelsAdd += (XAxisEndPoint.x - origin.x) / 9f * 2f;
                    }

                    float _oneGridWidth = (_tmpindex == 0) ? ((XAxisEndPoint.x - origin.x) / 9f / 2f * 3f) : (XAxisEndPoint.x - origin.x) / 9f * 2f;
                    // Every cube stands on the floor at origin.y, 1.5 cells deep along z.
                    Vector3 _newPosition = new Vector3(origin.x + gridPixelsAdd, origin.y, origin.z + (XAxisEndPoint.x - origin.x) / 9f * 1.5f);

                    // World height of one Y tick step, used so that values map to heights on the
                    // axis.
                    float yConstant = (YAxisEndPoint.y - origin.y) / graphData.YtitleCount;
                    //向上生长方块
                    Vector3 upVec = _newPosition;
                    obj_Cube.transform.position = upVec;
                   
                    // The cube receives its slot, the tick step height, one grid cell width, the
                    // value range and the tick count.
                    obj_Cube.GetComponent<HisogramCube>().init(index2, yConstant, Vector3.zero, (XAxisEndPoint.x - origin.x) / 9f, minyValue, maxyValue, graphData.YtitleCount);
                    _histogramObjectDic.Add(_handType, _cube);
                }
            }
        }

        public int GetYvalue0Index()
        {
            float _maxvalue = maxyValue;
            float _minvalue = minyValue;

            // Walks the tick labels min + step*i for i below YtitleCount and returns the last one
            // exactly equal to 0. For min -20, max 20 and 4 titles, the step is 10, the labels are
            // -20, -10, 0, 10, and the result is 2. For min -15 and max 25 the labels are -15, -5,
            // 5, 15, so the result is 0 and the plane stays at the origin. The top value, max, is
            // never tested.
            float quarterDivisionValue = (_maxvalue - _minvalue) / graphData.YtitleCount;
            int _tmpYValueIndex = 0;

            for (int i = 0; i < graphData.YtitleCount; i++)
            {
                float _tmpLabel = _minvalue + quarterDivisionValue * i;

                if (_tmpLabel == 0)//触发0设定时候影响下方轴线
                {
                    _tmpYValueIndex = i;
                }
            }

            return _tmpYValueIndex;
        }
    }
}
