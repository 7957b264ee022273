using UnityEngine;

namespace PnMobile
{
    /// <summary>
    /// Whole-body centre of mass from the 21 solver joint positions. Each bone's mass sits at the
    /// middle of the bone (joint to child joint; end bones are extended along their parent bone by
    /// half their length). Segment masses are body fractions (de Leva 1996); the trunk share is
    /// split over pelvis, Spine, Spine1 and Spine2 by UpdateBoneWeightRatioWithTrunkDifferent.
    /// </summary>
    public class NCBoneMass
    {
        const int BONE_COUNT = 21;

        const float HEAD_NECK = 0.0694f;
        const float TRUNK = 0.4346f;
        const float UPPER_ARM = 0.0271f;
        const float FOREARM = 0.0162f;
        const float HAND = 0.0061f;
        const float THIGH = 0.1416f;
        const float SHANK = 0.0433f;
        const float FOOT = 0.0137f;

        // Parent and child of each solver bone (-1 = none), as NcAvatar builds the tree.
        static readonly int[] Parent = { -1, 0, 1, 2, 0, 4, 5, 18, 7, 8, 9, 18, 11, 12, 13, 16, 17, 18, 19, 20, 0 };
        static readonly int[] Child = { -1, 2, 3, -1, 5, 6, -1, 8, 9, 10, -1, 12, 13, 14, -1, -1, 15, 16, 17, 18, 19 };

        private readonly float[] boneLength = new float[BONE_COUNT];
        private readonly float[] weight = new float[BONE_COUNT];

        public NCBoneMass()
        {
            UpdateBoneWeightRatioWithTrunkDifferent(new float[] { 0.25f, 0.25f, 0.25f, 0.25f });
        }

        /// <summary>
        /// endPosiInBone: end of each bone in its own frame (its length is the bone length).
        /// humanSize: the solver's size entry read with it; the bone-centre masses need only the
        /// lengths.
        /// </summary>
        public void UpdateBoneCenterOfMassInBoneCenter(Vector3[] endPosiInBone, float humanSize)
        {
            for (int i = 0; i < BONE_COUNT; i++)
            {
                boneLength[i] = endPosiInBone != null && i < endPosiInBone.Length ? endPosiInBone[i].magnitude : 0f;
            }
        }

        /// <summary>
        /// trunkRatio: shares of the trunk mass for pelvis (Hips), Spine, Spine1 and Spine2.
        /// </summary>
        public void UpdateBoneWeightRatioWithTrunkDifferent(float[] trunkRatio)
        {
            for (int i = 0; i < BONE_COUNT; i++) weight[i] = 0f;
            weight[(int)NcBoneMain.RightUpLeg] = weight[(int)NcBoneMain.LeftUpLeg] = THIGH;
            weight[(int)NcBoneMain.RightLeg] = weight[(int)NcBoneMain.LeftLeg] = SHANK;
            weight[(int)NcBoneMain.RightFoot] = weight[(int)NcBoneMain.LeftFoot] = FOOT;
            weight[(int)NcBoneMain.RightArm] = weight[(int)NcBoneMain.LeftArm] = UPPER_ARM;
            weight[(int)NcBoneMain.RightForeArm] = weight[(int)NcBoneMain.LeftForeArm] = FOREARM;
            weight[(int)NcBoneMain.RightHand] = weight[(int)NcBoneMain.LeftHand] = HAND;
            weight[(int)NcBoneMain.Head] = HEAD_NECK;

            float sum = 0f;
            for (int k = 0; k < 4 && trunkRatio != null && k < trunkRatio.Length; k++) sum += trunkRatio[k];
            int[] trunk = { (int)NcBoneMain.Hips, (int)NcBoneMain.Spine, (int)NcBoneMain.Spine1, (int)NcBoneMain.Spine2 };
            for (int k = 0; k < 4; k++)
            {
                float r = sum > 0f && k < trunkRatio.Length ? trunkRatio[k] / sum : 0.25f;
                weight[trunk[k]] = TRUNK * r;
            }
        }

        /// <summary>
        /// Centre of mass of the body, in the frame of the given joint positions.
        /// </summary>
        public Vector3 calc_posi_in_mass_center_ned(Vector3[] jointPosi)
        {
            if (jointPosi == null || jointPosi.Length < BONE_COUNT) return Vector3.zero;
            Vector3 sum = Vector3.zero;
            float total = 0f;
            for (int i = 0; i < BONE_COUNT; i++)
            {
                if (weight[i] <= 0f) continue;
                sum += BoneCenter(jointPosi, i) * weight[i];
                total += weight[i];
            }
            return total > 0f ? sum / total : Vector3.zero;
        }

        private Vector3 BoneCenter(Vector3[] p, int i)
        {
            if (i == (int)NcBoneMain.Hips)
            {
                // Pelvis: between the root and the two hip joints.
                return (p[0] + p[(int)NcBoneMain.RightUpLeg] + p[(int)NcBoneMain.LeftUpLeg]) / 3f;
            }
            if (Child[i] >= 0)
            {
                return (p[i] + p[Child[i]]) * 0.5f;
            }
            Vector3 dir = Parent[i] >= 0 ? (p[i] - p[Parent[i]]).normalized : Vector3.zero;
            return p[i] + dir * (boneLength[i] * 0.5f);
        }
    }
}
