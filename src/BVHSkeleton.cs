/*
 * Builds a fixed 22-entry joint index remapping in Start and exposes it through the static
 * SkeletonKey property.
 */
using UnityEngine;
using Client.Utils;
using System.Collections.Generic;

public class BVHSkeleton : MonoSingleton<BVHSkeleton> {
    /// <summary>
    /// Static, so every instance shares it; it stays empty until Start has run.
    /// </summary>
    static Dictionary<int,int> skeletonKey = new Dictionary<int,int>();
    
	// Use this for initialization
	void Start () {
		skeletonKey.Add(0,0);
		skeletonKey.Add(1,1);
		skeletonKey.Add(2,2);
		skeletonKey.Add(3,3);
		skeletonKey.Add(4,4);
		skeletonKey.Add(5,5);
		skeletonKey.Add(6,6);
		// Keys 0-6 and 21 map to themselves, 7-11 map in reverse onto 20-16, and 12-20 map onto 7,
		// 11, 15, 8, 9, 10, 12, 13, 14.
		skeletonKey.Add(7,20);
		skeletonKey.Add(8,19);
		skeletonKey.Add(9,18);
		skeletonKey.Add(10,17);
		skeletonKey.Add(11,16);
		skeletonKey.Add(12,7);
		skeletonKey.Add(13,11);
		skeletonKey.Add(14,15);
		skeletonKey.Add(15,8);
		skeletonKey.Add(16,9);
		skeletonKey.Add(17,10);
		skeletonKey.Add(18,12);
		skeletonKey.Add(19,13);
		skeletonKey.Add(20,14);
        skeletonKey.Add(21, 21);
    }

    public static Dictionary<int, int> SkeletonKey
    {
        get { return skeletonKey; }
    }
}
