/*
 * Provides a fixed two-way mapping between the integer bone indices 0 to 21 and SkeletonType
 * values, built once on first access to either static property.
 */
using System.Collections.Generic;

namespace zalroVex
{
    public class SkeletonMap
    {
        /// <summary>
        /// Both dictionaries are shared by all callers, and the properties return these live maps,
        /// so a caller that adds or removes entries changes them for everyone.
        /// </summary>
        private static Dictionary<int, SkeletonType> skeletonKey = new Dictionary<int, SkeletonType>();
        private static Dictionary<SkeletonType, int> skeletonIndex = new Dictionary<SkeletonType, int>();
        private static bool b_init = false;

       /// <summary>
       /// Instances carry no state; the maps are reached through the static properties.
       /// </summary>
       public SkeletonMap()
        {

        }

        private static void init()
        {
            // The flag makes later calls return at once; without it a second fill would throw,
            // because Dictionary.Add rejects duplicate keys.
            if (b_init) return;

            skeletonKey.Add(0,SkeletonType.Hips);
           skeletonKey.Add(1,SkeletonType.RightUpLeg);
           skeletonKey.Add(2,SkeletonType.RightLeg);
            skeletonKey.Add(3,SkeletonType.RightFoot);
           skeletonKey.Add(4,SkeletonType.LeftUpLeg);
            skeletonKey.Add(5,SkeletonType.LeftLeg);
            skeletonKey.Add(6,SkeletonType.LeftFoot);
            skeletonKey.Add(7,SkeletonType.RightShoulder);
            skeletonKey.Add(8,SkeletonType.RightArm);
            skeletonKey.Add(9,SkeletonType.RightForeArm);
            skeletonKey.Add(10,SkeletonType.RightHand);
            skeletonKey.Add(11,SkeletonType.LeftShoulder);
            skeletonKey.Add(12,SkeletonType.LeftArm);
            skeletonKey.Add(13,SkeletonType.LeftForeArm);
            skeletonKey.Add(14,SkeletonType.LeftHand);
            skeletonKey.Add(15,SkeletonType.Head);
            skeletonKey.Add(16,SkeletonType.Neck);
            skeletonKey.Add(17,SkeletonType.Neck1);
            skeletonKey.Add(18,SkeletonType.Spine2);
            skeletonKey.Add(19,SkeletonType.Spine1);
            skeletonKey.Add(20,SkeletonType.Spine);
            skeletonKey.Add(21,SkeletonType.Club);

            // The reverse map is built from the forward one, so SkeletonIndex[SkeletonType.Head]
            // gives 15 because of the entry at key 15 above.
            foreach (KeyValuePair<int, SkeletonType> ki in skeletonKey)
            {
                skeletonIndex.Add(ki.Value, ki.Key);
            }
                    

            b_init = true;
        }

        public static Dictionary<int, SkeletonType> SkeletonKey
        {
            get
            {
                init();
                return skeletonKey;
            }
        }

        public static Dictionary<SkeletonType, int> SkeletonIndex
        {
            get
            {
                init();
                return skeletonIndex;
            }
        }
    }
}
