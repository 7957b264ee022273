/*
 * Binds 22 skeleton slots to scene Transforms and poses them from realtime hit data. On Start,
 * initSkeletonData maps each slot index to the enum member with that value. It finds each
 * Transform under Parents by name, using currentClubObj for slot 21, and records starting local
 * poses and slot 0's world position. PlayRealtimeHitData copies world rotation and position from
 * the frame's skeletonsData into the slots with the same indices, then moves massCenterObj.
 * Everything is indexed by the enum's integer value, so the other methods depend on initialization
 * having run.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using zalroVex.Data;
namespace zalroVex.Example_DebugDeviceData{
public class DebugPlayer
    :
    MonoBehaviour
{
	public Transform Parents;
	[SerializeField]
	SkeletonType[] skeletonType;
	public SkeletonType[] SkeletonTypes
	{
		get
		{
			return this.skeletonType;
		}
	}
	[SerializeField]
	Transform[] skeletonList;
	public Transform[] SkeletonList
	{
		get
		{
			return this.skeletonList;
		}
	}
	[SerializeField]
	Transform currentClubObj;
	public Transform CurrentClubObj
	{
		get
		{
			return this.currentClubObj;
		}
	}


	bool flagInitSkeletonData=false;

	/// <summary>
	/// The enum's integer value is the array index, so this returns null for a slot whose Transform
	/// was not found.
	/// </summary>
	public Transform GetSkeletonListByType(SkeletonType type)
	{
		return SkeletonList[(int)type];
	}
	// Use this for initialization
	void Start ()
	{

		this.initSkeletonData ();

	}
	void initSkeletonData()
	{
		// The flag turns repeated calls into no-ops, so the arrays are not reallocated and the
		// dictionary does not get duplicate keys.
		if (!flagInitSkeletonData) {
			int length = 22;
			// The fresh arrays replace any inspector-serialized skeletonList and skeletonType
			// contents. Only currentClubObj carries over, as slot 21.
			skeletonList = new Transform[length];
			skeletonType = new SkeletonType[length];


			startLocalPosition = new Vector3[length];
			startLocalRotation = new Vector3[length];

			for (int i = 0; i < skeletonType.Length; i++) {
				// Index i becomes the SkeletonType member whose underlying value is i.
				SkeletonType type = (SkeletonType)SkeletonType.ToObject (typeof(SkeletonType), i);
				skeletonType [i] = type;

				// With the default skeletonName, the searched name is "Robot_" followed by the
				// string SkeletonTypeName.Get returns for this type.
				Transform skeletonObj = i == 21 ? currentClubObj : GetSkeletonObject (skeletonName + SkeletonTypeName.Get (skeletonType [i]), Parents);
				// When no child matches, the slot stays null and nothing is recorded for it.
				if (null != skeletonObj && null == skeletonList [i]) {
					skeletonList [i] = skeletonObj;
					skeletonTypeKeyList.Add (skeletonType [i], this.skeletonList [i].transform );
					startLocalPosition [i] = this.skeletonList [i].transform.localPosition;
					startLocalRotation [i] = this.skeletonList [i].transform.localEulerAngles;
				}
				if (i == 0) {
					// This world position comes from slot 0's Transform at start.
					startMassCenterPosition = skeletonObj.position;
				}
			}

			flagInitSkeletonData = true;
		}

	}

	Vector3[] startLocalPosition;
	Vector3[] startLocalRotation;

	Vector3 startMassCenterPosition;

	/// <summary>
	/// GetComponentsInChildren includes the parent itself and, by default, only active objects. The
	/// first exact, case-sensitive name match wins.
	/// </summary>
	Transform GetSkeletonObject(string name,Transform parent)
    {
		Transform[] children= parent.GetComponentsInChildren<Transform> ();
		foreach (var item in children) {
			if(item.name.Equals(name))
			{
				return item;
			}
		}
		return null;
	}


	public string skeletonName="Robot_";
	public Transform massCenterObj;
	Dictionary<SkeletonType,Transform> skeletonTypeKeyList=new Dictionary<SkeletonType, Transform>();

	/// <param name="currentRealtimeHitData">Current realtime hit data.</param>
	public void PlayRealtimeHitData(PNHitData currentRealtimeHitData)
	{
		// skeletonsData is read with the same indices as skeletonList, so it needs entries up to
		// index 21.
		zalroVex.Data.SkeletonData[] skeletonsData =currentRealtimeHitData.hitData.skeletonsData;
		Vector3 massCenter=currentRealtimeHitData.hitData.massCenter;

		int i = 0;
		i = 0;
		// Each slot gets world rotation first, then world position. Slots are visited in the order
		// 0, 4–6, 1–3, 20, 19, 18, 16, 15, 11–14, 7–10, 21. Index 17 is never assigned, so that
		// Transform keeps its current pose.
		skeletonList [i].eulerAngles = skeletonsData [i].rotation;
		skeletonList [i].position = skeletonsData [i].position;

		i =4;
		skeletonList [i].eulerAngles = skeletonsData [i].rotation;
		skeletonList [i].position = skeletonsData [i].position;

		i = 5;
		skeletonList [i].eulerAngles = skeletonsData [i].rotation;
		skeletonList [i].position = skeletonsData [i].position;

		i = 6;
		skeletonList [i].eulerAngles = skeletonsData [i].rotation;
		skeletonList [i].position = skeletonsData [i].position;

		i = 1;
		skeletonList [i].eulerAngles = skeletonsData [i].rotation;
		skeletonList [i].position = skeletonsData [i].position;

		i = 2;
		skeletonList [i].eulerAngles = skeletonsData [i].rotation;
		skeletonList [i].position = skeletonsData [i].position;

		i = 3;
		skeletonList [i].eulerAngles = skeletonsData [i].rotation;
		skeletonList [i].position = skeletonsData [i].position;

		i = 20;
		skeletonList [i].eulerAngles = skeletonsData [i].rotation;
		skeletonList [i].position = skeletonsData [i].position;

		i = 19;
		skeletonList [i].eulerAngles = skeletonsData [i].rotation;
		skeletonList [i].position = skeletonsData [i].position;

		i = 18;
		skeletonList [i].eulerAngles = skeletonsData [i].rotation;
		skeletonList [i].position = skeletonsData [i].position;

		i = 16;
		skeletonList [i].eulerAngles = skeletonsData [i].rotation;
		skeletonList [i].position = skeletonsData [i].position;

		i = 15;
		skeletonList [i].eulerAngles = skeletonsData [i].rotation;
		skeletonList [i].position = skeletonsData [i].position;


		i = 11;
		skeletonList [i].eulerAngles = skeletonsData [i].rotation;
		skeletonList [i].position = skeletonsData [i].position;

		i = 12;
		skeletonList [i].eulerAngles = skeletonsData [i].rotation;
		skeletonList [i].position = skeletonsData [i].position;

		i = 13;
		skeletonList [i].eulerAngles = skeletonsData [i].rotation;
		skeletonList [i].position = skeletonsData [i].position;

		i = 14;
		skeletonList [i].eulerAngles = skeletonsData [i].rotation;
		skeletonList [i].position = skeletonsData [i].position;


		i = 7;
		skeletonList [i].eulerAngles = skeletonsData [i].rotation;
		skeletonList [i].position = skeletonsData [i].position;

		i = 8;
		skeletonList [i].eulerAngles = skeletonsData [i].rotation;
		skeletonList [i].position = skeletonsData [i].position;

		i = 9;
		skeletonList [i].eulerAngles = skeletonsData [i].rotation;
		skeletonList [i].position = skeletonsData [i].position;

		i = 10;
		skeletonList [i].eulerAngles = skeletonsData [i].rotation;
		skeletonList [i].position = skeletonsData [i].position;

		i = 21;
		skeletonList [i].eulerAngles = skeletonsData [i].rotation;
		skeletonList [i].position = skeletonsData [i].position;


		// The mass center is applied last, as a world position.
		this.massCenterObj.transform.position = massCenter;

	}

}

}
