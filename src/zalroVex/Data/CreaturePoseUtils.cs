namespace zalroVex.Data
{
    using Com.Torvafen.Utils;
    using UnityEngine;

    /// <summary>
    /// Hand-on-club state of the body and the arm pose after the trail hand lets go.
    /// </summary>
    public static class CreaturePoseUtils
    {
        /// <summary>
        /// Release blending: gripData (a copy of the frame) is put on the club by IK; the lead arm
        /// of data keeps that grip, the trail arm moves from its gripping pose (amp 0) to the
        /// measured one (amp 1), and the club follows the lead hand. The avatar's transforms get
        /// the result.
        /// </summary>
        public static void adjustReleaseIKSwingData(HitData gripData, HitData data, float amp, UserInfo userInfo, Transform[] transformList)
        {
            if (gripData == null || data == null || userInfo == null || transformList == null) return;
            SwingHitDataQueue.adjustIKSwingData(gripData, userInfo, transformList, false);

            bool leadLeft = userInfo.userBaseInfo.grasp_ClubeStyle;
            SkeletonType[] left = { SkeletonType.LeftShoulder, SkeletonType.LeftArm, SkeletonType.LeftForeArm, SkeletonType.LeftHand };
            SkeletonType[] right = { SkeletonType.RightShoulder, SkeletonType.RightArm, SkeletonType.RightForeArm, SkeletonType.RightHand };
            SkeletonType[] lead = leadLeft ? left : right;
            SkeletonType[] trail = leadLeft ? right : left;
            float t = Mathf.Clamp01(amp);

            foreach (SkeletonType type in lead)
            {
                SkeletonData grip = gripData.skeletonsData[(int)type];
                SkeletonData bone = data.skeletonsData[(int)type];
                bone.position = grip.position;
                bone.rotation = grip.rotation;
                ApplyToTransform(transformList, type, bone);
            }
            foreach (SkeletonType type in trail)
            {
                SkeletonData grip = gripData.skeletonsData[(int)type];
                SkeletonData bone = data.skeletonsData[(int)type];
                bone.position = Vector3.Lerp(grip.position, bone.position, t);
                bone.rotation = QuaternionHelper.Quaternion2Euler(Quaternion.Slerp(Quaternion.Euler(grip.rotation), Quaternion.Euler(bone.rotation), t));
                ApplyToTransform(transformList, type, bone);
            }
            SkeletonData club = data.skeletonsData[(int)SkeletonType.Club];
            club.position = gripData.skeletonsData[(int)SkeletonType.Club].position;
            ApplyToTransform(transformList, SkeletonType.Club, club);
        }

        private static void ApplyToTransform(Transform[] transformList, SkeletonType type, SkeletonData bone)
        {
            int i = (int)type;
            if (i >= transformList.Length || transformList[i] == null) return;
            transformList[i].position = bone.position;
            transformList[i].eulerAngles = bone.rotation;
        }

        /// <summary>
        /// Whether the trail (free) hand holds the club: it grips when it lies close to the club
        /// end along and across the shaft, and lets go past the wider release limits; in between,
        /// or when it is beyond the club end, the state carries on from the last frame.
        /// </summary>
        public static GripShaftStatus GetGripShaft(HitData hitData, bool leadLeft, GripShaftStatus lastStatus)
        {
            int freeHand = leadLeft ? (int)SkeletonType.RightHand : (int)SkeletonType.LeftHand;
            int clubEnd = (int)SkeletonType.Club;

            Vector3 handToClubEnd = hitData.skeletonsData[freeHand].position - hitData.skeletonsData[clubEnd].position;
            Vector3 shaft = Quaternion.Euler(hitData.skeletonsData[clubEnd].rotation) * Vector3.down;
            ConfigData config = Base.It.ConfigData;

            if (Vector3.Dot(handToClubEnd.normalized, shaft.normalized) > 0)
            {
                Vector3 along = Vector3.Project(handToClubEnd, shaft);
                float alongDistance = along.magnitude;
                float acrossDistance = (handToClubEnd - along).magnitude;

                if (lastStatus != GripShaftStatus.Grip && alongDistance <= config.Grip_FreehandToClubend_ProjDisThreshold
                    && acrossDistance <= config.Grip_FreehandToClubend_VerticalThreshold)
                {
                    return GripShaftStatus.Grip;
                }
                if (lastStatus != GripShaftStatus.Release && alongDistance >= config.Release_FreehandToClubend_ProjDisThreshold
                    && acrossDistance >= config.Release_FreehandToClubend_VerticalThreshold)
                {
                    return GripShaftStatus.Release;
                }
                return lastStatus;
            }
            if (lastStatus == GripShaftStatus.Grip || lastStatus == GripShaftStatus.Release)
            {
                return GripShaftStatus.Release;
            }
            return GripShaftStatus.None;
        }
    }
}
