/*
 * Static helpers that build the pieces of a 3D graph: axis lines with end caps, evenly spaced tick
 * marks along an axis, and a filled quad for a Y-axis plane. They also supply a colour for each
 * curve index and the sample range of a swing. The line helpers create Vectrosity lines, parent
 * them under the given transform and draw them in 3D straight away, so callers get lines that are
 * already drawn.
 */
using UnityEngine;
using zalroVex.Data;
using zalroVex.Utls;
using Vectrosity;
using Client.Utils;
using Client.TableConversion;

namespace zalroVex.Graph
{
    public class GraphUtils
    {
        public static ProceduralTriangle MakePlane( string name, float angle, float angleToTargetLine, float length, Material material )
        {
            return null;
        }


        public static ProceduralQuadrilateral MakeYAxisPlane( string name, Transform parents,Vector3[] vertices,Material material )
        {
            // The quad's mesh is only built in its Start, so vertices and material are set here
            // before that runs.
            GameObject item = new GameObject( name );
            item.transform.parent = parents;
            ProceduralQuadrilateral plane = item.AddComponent<ProceduralQuadrilateral>();
            plane.vertices = vertices;
            plane.material = material;
            return plane;
        }

        public static VectorLine MakePlaneBottomLine( string name,Material material,Vector3 point)
        {
            return null;
        }

        public static VectorLine MakeAxisLine(string name,string arrowName,Vector3 origin,Vector3 point,Material material,float size,Transform parent)
        {
            // The line runs from point to origin, and arrowName is used as its end cap.
            Vector3[] points = new Vector3[2] { point, origin };
            VectorLine plane = new VectorLine( name, points, material, size, LineType.Continuous );
            plane.vectorObject.transform.parent = parent;
            plane.endCap = arrowName;
            plane.Draw3D();
            return plane;
        }


        public static VectorLine MakePlaneSideLine( string name,Material material,Vector3 point1,Vector3 point2)
        {
            return null;
        }

        public static VectorLine MakeHorizontalAngleMarker(string name,Material material,float angle,Vector3 point)
        {
            return null;
        }


        public static VectorLine MakeVerticalAngleMarker(string name,Material material,float angle,Vector3 point1,Vector3 point2)
        {
            return null;
        }

        /// <summary>
        /// 按比例绘制角度线
        /// </summary>
        /// <param name="name"></param>
        /// <param name="material"></param>
        /// <param name="count"></param>
        /// <param name="from"></param>
        /// <param name="to"></param>
        /// <param name="yOffset"></param>
        /// <returns></returns>
        public static VectorLine MakeRadiusLine( string name, Material material, int count, Vector3 from, Vector3 to,float angle,float radius,float yOffset,LineType type )
        {
            return null;
        }


        public static Color GetCurveColor( int index )
        {
            // Indices 0 to 12 map to fixed colours, and any other index gives Color.clear; indices
            // 3 and 7 use different values from those HisogramCube.init assigns for the same
            // index.
            Color group = Color.clear;
            if (index == 0)
                group = Utils.HexToColor( 0xEA382FFF );
            else if (index == 1)
                group = Utils.HexToColor(0x579C47FF);
            else if (index == 2)
                group = Utils.HexToColor(0x00AEDBFF);
            else if (index == 3)
                group = Utils.HexToColor(0xEEC900FF );
            else if (index == 4)
                group = Utils.HexToColor(0x9D09DBFF);
            else if (index == 5)
                group = Utils.HexToColor(0xFF6700FF);
            else if (index == 6)
                group = Utils.HexToColor(0x7FD87EFF);
            else if (index == 7)
                group = Utils.HexToColor(0xCD9B1DFF );
            else if (index == 8)
                group = Utils.HexToColor(0xF79AC9FF );
            else if (index == 9)
                group = Utils.HexToColor(0xFF15FDFF);
            else if (index == 10)
                group = Utils.HexToColor(0x5F7A35FF);
            else if (index == 11)
                group = Utils.HexToColor(0xD17C45FF  );
            else if (index == 12)
                group = Utils.HexToColor(0x0484A3FF );
            return group;
        }

        public static int[] GetCurveRange( SwingClubData _swingClubData )
        {
            // Inclusive first and last hit index; an empty hit list gives [0, -1].
            int[] _range = new int[2];
            _range[0] = 0;
            _range[1] = _swingClubData.hitData.Count - 1;
            return _range;
        }

        /// <summary>
        /// 绘制坐标轴小点
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="AxisLineSize"></param>
        /// <param name="isYAxis"></param>
        /// <param name="name"></param>
        /// <param name="material"></param>
        /// <param name="origin"></param>
        /// <param name="point"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        public static VectorLine[] MakeAxisMincePoint( Transform parent, float AxisLineSize, bool isYAxis, string name, Material material,Vector3 origin,Vector3 point,int count,Vector3 Direction )
        {
            // Ticks are spaced one count-th of the way from origin to point, starting one step
            // past origin, so the last lands on point: origin (0,0,0), point (0,1,0) and count 4
            // put them at y 0.25, 0.5, 0.75 and 1. Each tick reaches 0.05 times Direction from its
            // point, so a non-unit Direction changes the tick length. A count of 0 returns an
            // empty array.
            VectorLine[] lines = new VectorLine[count];
            var lenth = (point - origin) / count;
            Vector3[] points = new Vector3[count];
            for (int i = 0; i < count; i++)
            {
                var position = origin + lenth * (i + 1);
                points[i] = position;
                var target_position = position + Direction * 0.05f;
                VectorLine line = new VectorLine( name+i, new Vector3[] { target_position, position }, material, AxisLineSize, LineType.Continuous ,Joins.Weld);
                line.vectorObject.transform.parent = parent;
                line.Draw3D();
                lines[i] = line;
            }
            return lines;
        }

        /// <summary>
        /// 绘制坐标轴小横线
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="AxisLineSize"></param>
        /// <param name="isYAxis"></param>
        /// <param name="name"></param>
        /// <param name="material"></param>
        /// <param name="origin"></param>
        /// <param name="point"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        public static VectorLine[] MakeAxisMinceLine( Transform parent, float AxisLineSize, bool isYAxis, string name, Material material, Vector3 origin, Vector3 point, int count,float lenght )
        {
            VectorLine[] lines = new VectorLine[count];
            var lenth = (point - origin) / count;
            for (int i = 0; i < count; i++)
            {
                // Uses the same spacing as MakeAxisMincePoint; ticks on a Y axis stick out lenght
                // along +x and all others along +y, and a negative lenght puts them on the other
                // side.
                var position = origin + lenth * (i + 1);
                Vector3 target_position = Vector3.zero;
                if(isYAxis)
                {
                    target_position = position+new Vector3(lenght,0,0);
                }
                else
                {
                    target_position = position + new Vector3( 0,lenght, 0 );
                }
                // Each line is named name plus its index, so repeated calls with the same name
                // give repeated line names.
                VectorLine line = new VectorLine( name+i, new Vector3[] { target_position, position }, material, AxisLineSize, LineType.Continuous );
                line.vectorObject.transform.parent = parent;
                line.Draw3D();
                lines[i] = line;
            }
            return lines;
        }

 

        public static int[] CutGraphByClubAngleSpeed(SwingClubData _swingClubData)
        {
            // Spans every hit sample, so the plotted range is the whole swing; the result is the
            // same as GetCurveRange's.
            int[] _range = new int[2] { 0, _swingClubData.hitData.Count - 1 };
            return _range;
        }


    }
}
