/*
 * Draws a 2D line graph with Vectrosity into a render texture. Awake tints the axis materials by
 * skin and points Vectrosity at Cam. SetParam stores the texture size and tick counts. Initialize
 * then lays out the origin and axis end points, creates the render texture, and draws the axes,
 * ticks, Y grid lines and a vertical progress line. Afterwards callers add one curve per
 * HandleType through CreateCurve, move the progress line with UpdateProgressLine and add the P4
 * and P7 marker lines. Every line is parented to this object's transform and kept in a field or in
 * _curveLineDic, so Clear and Destroy can remove it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Vectrosity;
using zalroVex.Data;
using Client.Utils;

namespace zalroVex.Graph
{
    public class SwingCurveGraph : SwingGraph
    {
        /// <summary>
        /// Appended to the X axis line name to form the end-cap key that SetupEndCaps registers and
        /// that SetupAxisLine passes to GraphUtils.MakeAxisLine for both axes.
        /// </summary>
        private const string ARROW_SUFFIX = " arrow";
        //X轴
        private const string X_AXIS_LINE_NAME = "x_axis";
        private const string X_AXIS_LINE_MINCE_POINT_NAME = "x_axis_point";
        private const string X_AXIS_LINE_MINCE_LINE_NAME = "x_axis_line";

        //Y轴
        private const string Y_AXIS_LINE_NAME = "y_axis";
        private const string Y_AXIS_LINE_MINCE_POINT_NAME = "y_axis_point";
        private const string Y_AXIS_LINE_MINCE_LINE_NAME = "y_axis_line";

        public Material XAxisLineMat;
        public Material YAxisLineMat;
        public Material curveLineMat;
        public Texture2D XAxisLineEndCapTexture;
        public Texture2D YAxisLineEndCapTexture;
        /// <summary>
        /// Static, so the end cap is registered by the first SwingCurveGraph to wake and skipped by
        /// every later instance; SwingHistogramGraph keeps a separate flag of its own.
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
        //Y轴刻度线
        private VectorLine[] y_axisMinceLineArray;
        //Y轴刻度点
        private VectorLine[] y_axisMincePointArray;

        //X轴刻度线
        private VectorLine[] x_axisMinceLineArray;
        //X轴刻度点
        private VectorLine[] x_axisMincePointArray;

        /// <summary>
        /// Tick positions filled in by MakeAxisMincePoint, one per tick, ordered outward from the
        /// origin.
        /// </summary>
        private Vector3[] x_axisMincePositions;
        private Vector3[] y_axisMincePositions;

        /// <summary>
        /// Holds at most one curve per HandleType, because CreateCurve replaces an existing entry
        /// instead of adding a second line for the same key.
        /// </summary>
        private Dictionary<HandleType, VectorLine> _curveLineDic = new Dictionary<HandleType, VectorLine>();
        private VectorLine _progressLine;
        private VectorLine _p4Line;
        private VectorLine _p7Line;
        /// <summary>
        /// The two end points of the progress line. Initialize creates this array, and
        /// UpdateProgressLine overwrites its two entries in place before redrawing.
        /// </summary>
        public Vector3[] progressLinePoints;

        void Awake()
        {
            // The colour is set on the Material objects themselves, so every line drawn with
            // XAxisLineMat or YAxisLineMat takes this skin-dependent grey.
            if (ClientConfig.skinType == EnumSkinSetting.Normal)
            {
                XAxisLineMat.color = new Color(160.0f / 255.0f,163.0f/ 255.0f, 182.0f/ 255.0f, 1);
                YAxisLineMat.color = new Color(160.0f / 255.0f, 163.0f / 255.0f, 182.0f / 255.0f, 1);
            }
            else
            {
                XAxisLineMat.color = new Color(148.0f / 255.0f, 144.0f / 255.0f, 144.0f / 255.0f, 1);
                YAxisLineMat.color = new Color(148.0f / 255.0f, 144.0f / 255.0f, 144.0f / 255.0f, 1);
            }
            // Registers Cam and this object's layer with Vectrosity, so later Draw3D calls render
            // through this camera.
            SetupVectorsity();
            SetupEndCaps();
        }

        void Start()
        {

        }

        void Update()
        {

        }

        void OnDestroy()
        {
            // The render texture is released first; Destroy then removes the drawn lines.
            ReleaseRenderTexture();
            Destroy();
        }

        /// <summary>
        /// Vectrosity keeps one static 3D camera and layer, so this re-applies this graph's Cam and
        /// layer after another graph may have set its own.
        /// </summary>
        public override void RefreashCamreaSettings()
        {
            SetupVectorsity();
        }

        /// <summary>
        /// Hides the graph and removes every axis, progress, marker and curve line; Destroy does
        /// the same removal without changing the state.
        /// </summary>
        public override void Clear()
        {
            SetState(GraphState.Hide);
            ClearAxisLine();
            ClearProgressLine();
            ClearCurveLine();
        }

        public override void Destroy()
        {
            ClearAxisLine();
            ClearProgressLine();
            ClearCurveLine();
        }

        //创建
        public override void Initialize()
        {
            // Worked layout with an 800x400 texture: x_width = 2, so the origin sits 1.97 left of
            // and 0.94 below the camera position. The frame then reaches 3.68 right and 1.84 up
            // from the origin, and the tick range ends at 3.48 on X and 1.74 on Y.
            Vector3 centerPos =  Cam.transform.position;
            float width = 1;
            // This divides by TextureSize.y, so SetParam must have run first with a nonzero
            // height; a zero size gives NaN positions.
            float x_width = width * (TextureSize.x / TextureSize.y);
            float height = 1;
            origin = new Vector3(centerPos.x - (x_width - height * 0.03f), centerPos.y - height * 2 * 0.47f, centerPos.z);
            leftTopPoint = new Vector3(origin.x, origin.y + height* 2* 0.92f, origin.z);
            rightBottomPoint = new Vector3((x_width * 2 * 0.92f) + origin.x, origin.y, origin.z);

            YAxisEndPoint = new Vector3(origin.x, origin.y + height * 2 * 0.87f, origin.z);
            XAxisEndPoint = new Vector3((x_width * 2 * 0.87f) + origin.x, origin.y, origin.z);
            YAxisLenght = Vector3.Distance(YAxisEndPoint, origin);
            XAxisLenght = Vector3.Distance(XAxisEndPoint, origin);
            // From here on Cam renders into this new texture; ReleaseRenderTexture detaches and
            // frees it when the object is destroyed.
            renderTex = new RenderTexture((int)TextureSize.x, (int)TextureSize.y, 1);
            renderTex.antiAliasing = 8;
            Cam.targetTexture = renderTex;

            SetupAxisLine();

            // The progress line starts as a vertical segment over the Y axis, from the origin to
            // YAxisEndPoint.
            progressLinePoints = new Vector3[2];
            progressLinePoints[0] = origin;
            progressLinePoints[1] = YAxisEndPoint;
            CreateProgressLine();
        }

        //设置参数
        public override void SetParam(float axisLineSize, Vector2 size, MT_Data_Graph _graph)
        {
            // Only stores values; nothing is drawn until Initialize, which reads TextureSize,
            // AxisLineSize and the two tick counts set here.
            graphData = _graph;
            TextureSize = size;
            AxisLineSize = axisLineSize;
            XAxisMinceCount = _graph.XtitleCount;
            YAxisMinceCount = _graph.YtitleCount;

        }

        private void SetupEndCaps()
        {
            if (EndCapSetup)
                return;
            EndCapSetup = true;
            VectorLine.SetEndCap(SwingCurveGraph.X_AXIS_LINE_NAME + SwingCurveGraph.ARROW_SUFFIX, EndCap.Front, XAxisLineMat, XAxisLineEndCapTexture);
        }

        void Setup()
        {
          
        }

        /// <summary>
        /// 创建坐标轴
        /// </summary>
        private void SetupAxisLine()
        {
            //移除
            ClearAxisLine();
            // Both axes use the X arrow end-cap key, which is the only key SetupEndCaps registers.
            x_axisLine = GraphUtils.MakeAxisLine(X_AXIS_LINE_NAME, X_AXIS_LINE_NAME + SwingCurveGraph.ARROW_SUFFIX, origin, rightBottomPoint, XAxisLineMat, AxisLineSize, transform);
            y_axisLine = GraphUtils.MakeAxisLine(Y_AXIS_LINE_NAME, X_AXIS_LINE_NAME + SwingCurveGraph.ARROW_SUFFIX, origin, leftTopPoint, YAxisLineMat, AxisLineSize, transform);
            // Y ticks point right into the plot and X ticks point up, each 0.05 units long. Grid
            // lines are built only for the Y ticks, each running XAxisLenght to the right.
            y_axisMincePointArray = MakeAxisMincePoint(true, Y_AXIS_LINE_MINCE_POINT_NAME, YAxisLineMat, origin, YAxisEndPoint, YAxisMinceCount, Vector3.right);
            x_axisMincePointArray = MakeAxisMincePoint(false, X_AXIS_LINE_MINCE_POINT_NAME, XAxisLineMat, origin, XAxisEndPoint, XAxisMinceCount, Vector3.up);
            y_axisMinceLineArray = MakeAxisMinceLine(true, Y_AXIS_LINE_MINCE_LINE_NAME, YAxisLineMat, origin, YAxisEndPoint, YAxisMinceCount, XAxisLenght);
        }

        /// <summary>
        /// 移除坐标轴
        /// </summary>
        private void ClearAxisLine()
        {
            VectorLine.Destroy(ref x_axisLine);
            VectorLine.Destroy(ref y_axisLine);
            // The arrays are checked for null because they stay unset until SetupAxisLine has
            // built them.
            if (y_axisMinceLineArray != null)
                VectorLine.Destroy(y_axisMinceLineArray);
            if (y_axisMincePointArray != null)
                VectorLine.Destroy(y_axisMincePointArray);
            if (x_axisMinceLineArray != null)
                VectorLine.Destroy(x_axisMinceLineArray);
            if (x_axisMincePointArray != null)
                VectorLine.Destroy(x_axisMincePointArray);
        }

        public void CreateCurve(HandleType _handType, Vector3[] points, Color _color)
        {
            VectorLine line;
            // The width is AxisLineSize on the Normal skin and 1.2 thicker otherwise. An existing
            // line for _handType is destroyed and rebuilt from points rather than edited, and its
            // dictionary slot is overwritten.
            if (_curveLineDic.ContainsKey(_handType))
            {
                line = _curveLineDic[_handType];
                VectorLine.Destroy(ref line);
                line = new VectorLine(string.Format("{0} line", _handType.ToString()), points, curveLineMat, ClientConfig.skinType == EnumSkinSetting.Normal ? AxisLineSize : AxisLineSize + 1.2f, LineType.Continuous, Joins.Fill);
                // Depth 4 for curves, 5 for the P4 and P7 markers and 6 for the progress line set
                // their Vectrosity drawing order relative to each other.
                line.depth = 4;
                line.SetColor(_color);
                line.vectorObject.transform.parent = transform;
                line.Draw3D();
                _curveLineDic[_handType] = line;
            }
            else
            {
                line = new VectorLine(string.Format("{0} line", _handType.ToString()), points, curveLineMat, ClientConfig.skinType == EnumSkinSetting.Normal ? AxisLineSize : AxisLineSize + 1.2f, LineType.Continuous, Joins.Fill);
                line.depth = 4;
                line.SetColor(_color);
                line.vectorObject.transform.parent = transform;
                line.Draw3D();
                _curveLineDic.Add(_handType, line);
            }
        }

        public void CreateProgressLine()
        {
            // Destroying first keeps only one progress line alive when Initialize runs again.
            VectorLine.Destroy(ref _progressLine);
            _progressLine = new VectorLine("Progress Line", progressLinePoints, XAxisLineMat, AxisLineSize);
            _progressLine.depth = 6;
            _progressLine.SetColor(Color.white);
            _progressLine.vectorObject.transform.parent = transform;
            _progressLine.Draw3D();

        }
        public void UpdateProgressLine(Vector3[] points)
        {
            // Only points[0] and points[1] are read, so the argument needs at least two entries.
            // progressLinePoints is created in Initialize, so this method must not run before it.
            if (_progressLine != null)
            {
                progressLinePoints[0] = points[0];
                progressLinePoints[1] = points[1];
                // maxDrawIndex 1 limits drawing to the segment between the two end points.
                _progressLine.maxDrawIndex = 1;
                _progressLine.Draw3D();
            }
            else
            {
                // When the line has been cleared, it is rebuilt from the updated points with the
                // same material, width, depth and colour that CreateProgressLine uses.
                progressLinePoints[0] = points[0];
                progressLinePoints[1] = points[1];
                _progressLine = new VectorLine("Progress Line", progressLinePoints, XAxisLineMat, AxisLineSize);
                _progressLine.depth = 6;
                _progressLine.SetColor(Color.white);
                _progressLine.vectorObject.transform.parent = transform;
                _progressLine.Draw3D();
            }
        }

        /// <summary>
        /// 创建P4对应竖线
        /// </summary>
        public void CreateP4Line(Vector3[] point,Color _color)
        {
            // The P4 line is kept in a single field, so each call replaces the previous one;
            // ClearProgressLine removes it together with the P7 and progress lines.
            VectorLine.Destroy(ref _p4Line);
            _p4Line = new VectorLine("p4 Line", point, curveLineMat, AxisLineSize);
            _p4Line.depth = 5;
            _p4Line.SetColor(_color);
            _p4Line.vectorObject.transform.parent = transform;
            _p4Line.Draw3D();
        }

        /// <summary>
        /// 创建P7对应竖线
        /// </summary>
        public void CreateP7Line(Vector3[] point, Color _color)
        {
            VectorLine.Destroy(ref _p7Line);
            _p7Line = new VectorLine("p7 Line", point, curveLineMat, AxisLineSize);
            _p7Line.depth = 5;
            _p7Line.SetColor(_color);
            _p7Line.vectorObject.transform.parent = transform;
            _p7Line.Draw3D();
        }

        public void ClearProgressLine()
        {
            VectorLine.Destroy(ref _p4Line);
            VectorLine.Destroy(ref _p7Line);
            VectorLine.Destroy(ref _progressLine);
        }
        public void ClearCurveLine()
        {
            // Destroy is called on a local copy because a foreach variable cannot be passed by
            // ref. The dictionary is emptied afterwards so no destroyed line stays in it.
            foreach (KeyValuePair<HandleType, VectorLine> kv in _curveLineDic)
            {
                VectorLine line = kv.Value;
                VectorLine.Destroy(ref line);
            }
            _curveLineDic.Clear();
        }

        private Vector2[] GetScreenPoint(Vector3[] _lines)
        {
            // Converts world points to screen positions with Cam and drops each result's z; a null
            // array gives null.
            if (_lines != null)
            {
                var n = _lines.Length;
                var _screenPoints = new Vector2[n];
                for (int i = 0; i < n; i++)
                {
                    _screenPoints[i] = Cam.WorldToScreenPoint(_lines[i]);
                }
                return _screenPoints;
            }
            return null;
        }
        
        /// <summary>
        /// 创建坐标轴刻度点
        /// </summary>
        public VectorLine[] MakeAxisMincePoint(bool isYAxis, string name, Material material, Vector3 origin, Vector3 point, int count, Vector3 Direction)
        {
            // Ticks sit at (i+1)/count of the way from origin to point, so none lies on the origin
            // and the last one lies on point. Example: count 4 on a Y axis of 1.74 gives steps of
            // 0.435 and ticks at 0.435, 0.87, 1.305 and 1.74. A count of 0 returns empty arrays.
            var lines = new VectorLine[count];
            Vector3 p3 = (point - origin);
            Vector3 _unit = p3 / (float)count;
            Vector3[] positionArray= new Vector3[count];
            for (int i = 0; i < count; i++)
            {
                Vector3 pos = origin + _unit * (i + 1);
                positionArray[i] = pos;
                Vector3 pos2 = pos + Direction * 0.05f;
                VectorLine mince = new VectorLine(name + i, new Vector3[] { pos2, pos }, material, AxisLineSize, LineType.Continuous);
                mince.vectorObject.transform.parent = transform;
                mince.Draw3D();
                lines[i] = mince;
            }
            // As a side effect, the positions are stored on the graph, replacing those from the
            // previous call for the same axis.
            if (isYAxis)
            {
                y_axisMincePositions = positionArray;
            }
            else
            {
                x_axisMincePositions = positionArray;
            }
            return lines;
        }

        /// <summary>
        /// 创建坐标轴刻度线
        /// </summary>
        public VectorLine[] MakeAxisMinceLine(bool isYAxis, string name, Material material, Vector3 origin, Vector3 point, int count, float lenght)
        {
            var lines = new VectorLine[count];
            // Uses the same (i+1)/count spacing as MakeAxisMincePoint, so each grid line starts at
            // a tick. A Y-axis line runs lenght units along +x, and an X-axis line runs along +y.
            Vector3 _unit = (point - origin) / (float)count;
            for (int i = 0; i < count; i++)
            {
                Vector3 pos0 = origin + _unit * (i + 1);
                Vector3 pos1 = Vector3.zero;
                if (isYAxis)
                {
                    pos1 = pos0 + new Vector3(lenght, 0, 0);
                }
                else
                {
                    pos1 = pos0 + new Vector3(0, lenght, 0);
                }
                VectorLine mince = new VectorLine(name + i, new Vector3[] { pos1, pos0 }, material, AxisLineSize, LineType.Continuous);
                mince.vectorObject.transform.parent = transform;
                mince.Draw3D();
                lines[i] = mince;
            }
            return lines;
        }
    }
}
