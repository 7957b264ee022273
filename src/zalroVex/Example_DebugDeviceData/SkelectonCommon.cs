/*
 * Converts the NC library's main bone enum into the SkeletonType enum that the debug player uses
 * to look up bone transforms. There is one case each for the hips, legs, feet, shoulders, arms,
 * hands, head, neck and spine bones. Most bones map to the member with the same name. Two near the
 * top of the spine are shifted: Neck maps to Neck1 and Spine3 maps to Neck. Any bone without a
 * case comes back as Hips, so a caller cannot tell an unmapped bone from the real hips by the
 * result.
 */
using PnMobile;

namespace zalroVex.Example_DebugDeviceData
{
    public class SkelectonCommon
    {
        public SkelectonCommon()
        {
        }

        /// <summary>
        /// Pure lookup with no state, so it can be called from anywhere, any number of times.
        /// </summary>
        public static SkeletonType GetMappingType( NcBoneMain bone )
        {
            // Hips is the starting value, so it is also the result for every bone the switch does
            // not list.
            SkeletonType mappingType = SkeletonType.Hips;
            switch( bone )
            {
                case NcBoneMain.Hips:
                    mappingType = SkeletonType.Hips;
                    break;
                case NcBoneMain.RightUpLeg:
                    mappingType = SkeletonType.RightUpLeg;
                    break;
                case NcBoneMain.RightLeg:
                    mappingType = SkeletonType.RightLeg;
                    break;
                case NcBoneMain.RightFoot:
                    mappingType = SkeletonType.RightFoot;
                    break;
                case NcBoneMain.LeftUpLeg:
                    mappingType = SkeletonType.LeftUpLeg;
                    break;
                case NcBoneMain.LeftLeg:
                    mappingType = SkeletonType.LeftLeg;
                    break;
                case NcBoneMain.LeftFoot:
                    mappingType = SkeletonType.LeftFoot;
                    break;
                case NcBoneMain.RightShoulder:
                    mappingType = SkeletonType.RightShoulder;
                    break;
                case NcBoneMain.RightArm:
                    mappingType = SkeletonType.RightArm;
                    break;
                case NcBoneMain.RightForeArm:
                    mappingType = SkeletonType.RightForeArm;
                    break;
                case NcBoneMain.RightHand:
                    mappingType = SkeletonType.RightHand;
                    break;
                case NcBoneMain.LeftShoulder:
                    mappingType = SkeletonType.LeftShoulder;
                    break;
                case NcBoneMain.LeftArm:
                    mappingType = SkeletonType.LeftArm;
                    break;
                case NcBoneMain.LeftForeArm:
                    mappingType = SkeletonType.LeftForeArm;
                    break;
                case NcBoneMain.LeftHand:
                    mappingType = SkeletonType.LeftHand;
                    break;
                case NcBoneMain.Head:
                    mappingType = SkeletonType.Head;
                    break;
                // The library's Neck becomes Neck1, not Neck.
                case NcBoneMain.Neck:
                    mappingType = SkeletonType.Neck1;
                    break;
                // Spine3 takes the SkeletonType.Neck slot, so any code that scales or moves
                // SkeletonType.Neck acts on the bone the library calls Spine3.
                case NcBoneMain.Spine3:
                    mappingType = SkeletonType.Neck;
                    break;
                case NcBoneMain.Spine2:
                    mappingType = SkeletonType.Spine2;
                    break;
                case NcBoneMain.Spine1:
                    mappingType = SkeletonType.Spine1;
                    break;
                case NcBoneMain.Spine:
                    mappingType = SkeletonType.Spine;
                    break;
                // Returns the Hips fallback without any error or log.
                default:
                    break;
            }
            return mappingType;
        }
    }
}
