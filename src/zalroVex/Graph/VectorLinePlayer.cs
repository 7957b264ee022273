/*
 * Base for Vectrosity line drawers; SetupVectorsity points 3D line rendering at Cam and this
 * object's layer.
 */
using UnityEngine;
using Vectrosity;

namespace zalroVex.Graph {
public abstract class VectorLinePlayer : MonoBehaviour {
	public Camera Cam;
	
	protected void SetupVectorsity() {		
		VectorLine.SetCamera3D(Cam);
		VectorLine.vectorLayer3D = gameObject.layer;	
	}
}
}
