/*
 * Builds a single-triangle mesh from three vertices when the object starts and renders it with
 * material. Every vertex gets the same face normal, so the triangle shades flat.
 */
using UnityEngine;

namespace zalroVex.Graph
{
	public class ProceduralTriangle : MonoBehaviour {
        public Vector3[] vertices;
        public Material material;
	    private MeshRenderer mr;

        void Start () {
            MeshFilter mf = gameObject.AddComponent<MeshFilter> ();
            Mesh mesh = new Mesh ();
            mesh.vertices = vertices;
            mesh.triangles = new int[3] { 0, 1, 2 };
            // The normal is cross(v1 - v0, v2 - v0) normalized; points lying on one line give a
            // zero vector, and swapping v1 and v2 flips it.
            var z_direction = vertices[2] - vertices[0];
            var x_direction = vertices[1] - vertices[0];
            var noraml = Vector3.Cross( x_direction, z_direction ).normalized;
            mesh.normals = new Vector3[] { noraml, noraml, noraml };
            // Bounds come from the vertices; normals were set by hand above, so RecalculateNormals
            // is not called.
            mesh.RecalculateBounds ();
            mf.mesh = mesh;
            mr = gameObject.AddComponent<MeshRenderer> ();
            GetComponent<Renderer>().sharedMaterial = material;
            mr.enabled=true;
	    }
	}
}
