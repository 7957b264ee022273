/*
 * Places, rotates and scales a model so its x scale follows the tangent of an angle.
 */
using UnityEngine;

public class TrangleModel : MonoBehaviour {

	public Transform model;
	public float height = 1f;
	public float width = 1f;
	public void init(float height){
		model.transform.localScale = new Vector3(height,height,1);
	}
	public void SetAngle (Vector3 orign , Vector3 euler, float height, float angle) {
		model.transform.position = orign;
		model.transform.eulerAngles = euler;
		// At 45 degrees width equals height; at 60 it is about 1.73 times height.
		float width = Mathf.Tan(angle * Mathf.Deg2Rad)*height;
		model.transform.localScale = new Vector3(width,height,1);
	}
}
