/*
 * Builds a flat four-cornered mesh from vertices when the object starts and renders it with
 * material. The two triangles share vertices 0 and 2, so vertices must hold four points in order
 * around the edge.
 */
using UnityEngine;

namespace zalroVex.Graph
{
	public class ProceduralQuadrilateral : MonoBehaviour {
        public Vector3[] vertices;
        public Material material;
	    private MeshRenderer mr;

        void Start () {
            MeshFilter mf = gameObject.AddComponent<MeshFilter> ();
            Mesh mesh = new Mesh ();
            mesh.vertices = vertices;
            // The winding 0,1,2 and 0,2,3 decides which side faces the camera; the mesh is built
            // once, so later changes to vertices are not shown.
            mesh.triangles = new int[6] { 0, 1, 2,0,2,3 };
            mesh.RecalculateBounds ();
            mesh.RecalculateNormals ();
            mf.mesh = mesh;
            mr = gameObject.AddComponent<MeshRenderer> ();
            GetComponent<Renderer>().sharedMaterial = material;
            mr.enabled=true;
	    }
	}
}
