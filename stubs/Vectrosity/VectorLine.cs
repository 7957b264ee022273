// Stand-in for Vectrosity (VectorLine and its enums; a Unity asset, not available here).
// A line keeps its points (the array it was given), width, colour and settings, and owns an empty GameObject; it draws nothing.
using System.Collections.Generic;
using UnityEngine;

namespace Vectrosity
{
    public enum LineType
    {
        Continuous,
        Discrete,
    }

    public enum Joins
    {
        Fill,
        Weld,
        None,
    }

    public enum EndCap
    {
        Front,
        None,
    }

    public class VectorLine
    {
        static readonly Dictionary<string, EndCap> endCaps = new Dictionary<string, EndCap>();

        public static int vectorLayer3D;

        string m_endCap;

        public VectorLine(string name, Vector3[] points, Material material, float width, LineType lineType = LineType.Discrete, Joins joins = Joins.None)
        {
            this.name = name;
            points3 = points;
            lineWidth = width;
            maxDrawIndex = points == null ? 0 : points.Length - 1;
            color = Color.white;
            vectorObject = new GameObject(name);
        }

        public string name { get; private set; }
        public Vector3[] points3 { get; private set; }
        public float lineWidth { get; private set; }
        public Color color { get; private set; }
        public int depth { get; set; }
        public int maxDrawIndex { get; set; }
        public GameObject vectorObject { get; private set; }

        // Name of an end cap registered with SetEndCap; null or "" for none.
        public string endCap
        {
            get { return m_endCap; }
            set
            {
                if (!string.IsNullOrEmpty(value) && !endCaps.ContainsKey(value))
                {
                    Debug.LogError("VectorLine: the end cap \"" + value + "\" has not been set up");
                    return;
                }
                m_endCap = value;
            }
        }

        public void SetColor(Color color) { this.color = color; }

        public void Draw3D()
        {
            if (vectorObject != null) vectorObject.layer = vectorLayer3D;
        }

        // Lines draw nothing, so no camera is kept for them.
        public static void SetCamera3D(Camera camera) { }

        public static void SetEndCap(string name, EndCap capType, Material material, params Texture2D[] textures)
        {
            if (capType == EndCap.None) endCaps.Remove(name);
            else endCaps[name] = capType;
        }

        public static void Destroy(ref VectorLine line)
        {
            if (line == null) return;
            if (line.vectorObject != null) Object.Destroy(line.vectorObject);
            line = null;
        }

        public static void Destroy(VectorLine[] lines)
        {
            if (lines == null) return;
            for (int i = 0; i < lines.Length; i++) Destroy(ref lines[i]);
        }
    }
}
