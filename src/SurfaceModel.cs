/*
 * Shows an angle as a fan of up to 180 child panels. Awake collects the panels into fixed slots,
 * init hides them all, and SetAngle places and scales the model and turns on one panel per 2
 * degrees.
 */
using UnityEngine;

public class SurfaceModel : MonoBehaviour {

	public Transform model;
	public Transform[] panelArray;
	public float height = 1f;
	public float width = 1f;

	void Awake(){
		// init and SetAngle touch every slot, so each of the 180 slots must be filled here.
		panelArray = new Transform[180];
		foreach (Transform item in model.transform)
		{
			string[] arr = item.name.Split('r');
			if (arr.Length > 1)
			{
				string numS = arr[1];
				int num = -1;
				// A failed parse sets num to 0, not -1, so such children fall through both
				// branches and are skipped.
				int.TryParse(numS,out num);
				if (num != -1)
				{
					if (num == 1)
					{
						panelArray[0] = item;
					}
					else if (num > 1)
					{
						// Numbers run in reverse: 2 goes to slot 179 and 180 to slot 1.
						panelArray[181-num] = item;
					}
				}
			}
		}
	}

	// Use this for initialization
	public void init () {
		for (int i = 0; i < panelArray.Length; i++)
		{
			panelArray[i].gameObject.SetActive(false);
		}
	}
	
	public void SetAngle (Vector3 orign , Quaternion qua, float width, float angle) {
		model.transform.position = orign;
		model.transform.eulerAngles = Com.Torvafen.Utils.QuaternionHelper.Quaternion2Euler(qua);
		model.transform.localScale = new Vector3(width,1,width);
		// The cast applies before the division, so 45.9 becomes 45 and then 22 panels (slots
		// 0-21). Below 2 degrees times is 0 and the panels keep their previous state.
		int times = (int)angle / 2; 
		if (times > 0)
		{
			for (int i = 0; i < 180; i++)
			{
				if (i < times)
				{
					panelArray[i].gameObject.SetActive(true);
				}
				else
				{
					panelArray[i].gameObject.SetActive(false);
				}
			}
		}
	}
}
