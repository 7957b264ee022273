/*
 * Maps the solver's main bone enumeration onto the skeleton slot enumeration used by hit data.
 * PackegePNHitData calls GetMappingType for bone indices 0 to 20 to decide which slot each solved
 * bone's rotation, position and sensor motion fill.
 */
using UnityEngine;

using PnMobile;

namespace zalroVex.NCLib
{
    /// <summary>
    /// 各类人骨骼公用算法
    /// </summary>
public class SkelectonCommon  {

    //----------------------------------------------------------

    //根据NC返回的NcBoneMain值判断表来获得通过当前的额骨骼
    public static SkeletonType GetMappingType(NcBoneMain bone)
    {
        // Most bones map to the slot of the same name. Any NcBoneMain value without a case returns
        // the Hips default, so it would write into the Hips slot.
        SkeletonType ret = SkeletonType.Hips;
        switch (bone)
        {
            case NcBoneMain.Hips:
                ret = SkeletonType.Hips;
                break;
            case NcBoneMain.RightUpLeg:
                ret = SkeletonType.RightUpLeg;
                break;
            case NcBoneMain.RightLeg:
                ret = SkeletonType.RightLeg;
                break;
            case NcBoneMain.RightFoot:
                ret = SkeletonType.RightFoot;
                break;
            case NcBoneMain.LeftUpLeg:
                ret = SkeletonType.LeftUpLeg;
                break;
            case NcBoneMain.LeftLeg:
                ret = SkeletonType.LeftLeg;
                break;
            case NcBoneMain.LeftFoot:
                ret = SkeletonType.LeftFoot;
                break;
            case NcBoneMain.RightShoulder:
                ret = SkeletonType.RightShoulder;
                break;
            case NcBoneMain.RightArm:
                ret = SkeletonType.RightArm;
                break;
            case NcBoneMain.RightForeArm:
                ret = SkeletonType.RightForeArm;
                break;
            case NcBoneMain.RightHand:
                ret = SkeletonType.RightHand;
                break;
            case NcBoneMain.LeftShoulder:
                ret = SkeletonType.LeftShoulder;
                break;
            case NcBoneMain.LeftArm:
                ret = SkeletonType.LeftArm;
                break;
            case NcBoneMain.LeftForeArm:
                ret = SkeletonType.LeftForeArm;
                break;
            case NcBoneMain.LeftHand:
                ret = SkeletonType.LeftHand;
                break;
            case NcBoneMain.Head:
                ret = SkeletonType.Head;
                break;
            // Names shift near the head: Neck goes to Neck1 and Spine3 to Neck. PackegePNHitData
            // later overwrites Neck1's acceleration and gyro with Neck's values.
            case NcBoneMain.Neck:
                ret = SkeletonType.Neck1;
                break;
            case NcBoneMain.Spine3:
                ret = SkeletonType.Neck;
                break;
            case NcBoneMain.Spine2:
                ret = SkeletonType.Spine2;
                break;
            case NcBoneMain.Spine1:
                ret = SkeletonType.Spine1;
                break;
            case NcBoneMain.Spine:
                ret = SkeletonType.Spine;
                break;
        }
        return ret;
    }

}


}
