namespace zalroVex.Data
{
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// T-pose skeleton of a user in metres: each joint's offset from its parent joint (the
    /// hierarchy People.Recursion composes), facing +Z with the right side on +X. Hips is the root,
    /// placed at hip height above the ground.
    /// </summary>
    public static class BVHUtils
    {
        public static Dictionary<SkeletonType, Vector3> GetSkeletonLocalOffset(UserInfo userInfo)
        {
            var offsets = new Dictionary<SkeletonType, Vector3>();
            if (userInfo == null || userInfo.bodyInfo == null) return offsets;
            BodyInfo b = userInfo.bodyInfo;
            const float cm = 0.01f;
            float torsoPart = b.body * cm / 3f;

            offsets[SkeletonType.Hips] = new Vector3(0, (b.upperLeg + b.lowerLeg + b.heelHeight) * cm, 0);
            offsets[SkeletonType.RightUpLeg] = new Vector3(b.hipWidth * cm / 2f, 0, 0);
            offsets[SkeletonType.LeftUpLeg] = new Vector3(-b.hipWidth * cm / 2f, 0, 0);
            offsets[SkeletonType.RightLeg] = offsets[SkeletonType.LeftLeg] = new Vector3(0, -b.upperLeg * cm, 0);
            offsets[SkeletonType.RightFoot] = offsets[SkeletonType.LeftFoot] = new Vector3(0, -b.lowerLeg * cm, 0);

            // Spine (at the hips) → Spine1 → Spine2 → Neck1 share the torso; Neck and Head the neck.
            offsets[SkeletonType.Spine] = Vector3.zero;
            offsets[SkeletonType.Spine1] = new Vector3(0, torsoPart, 0);
            offsets[SkeletonType.Spine2] = new Vector3(0, torsoPart, 0);
            offsets[SkeletonType.Neck1] = new Vector3(0, torsoPart, 0);
            offsets[SkeletonType.Neck] = new Vector3(0, b.neck * cm / 2f, 0);
            offsets[SkeletonType.Head] = new Vector3(0, b.neck * cm / 2f, 0);

            // Shoulders hang from Spine1, at the top of the torso; the arms run out sideways.
            offsets[SkeletonType.RightShoulder] = offsets[SkeletonType.LeftShoulder] = new Vector3(0, 2f * torsoPart, 0);
            offsets[SkeletonType.RightArm] = new Vector3(b.shoulderWidth * cm / 2f, 0, 0);
            offsets[SkeletonType.LeftArm] = new Vector3(-b.shoulderWidth * cm / 2f, 0, 0);
            offsets[SkeletonType.RightForeArm] = new Vector3(b.upperArm * cm, 0, 0);
            offsets[SkeletonType.LeftForeArm] = new Vector3(-b.upperArm * cm, 0, 0);
            offsets[SkeletonType.RightHand] = new Vector3(b.foreArm * cm, 0, 0);
            offsets[SkeletonType.LeftHand] = new Vector3(-b.foreArm * cm, 0, 0);

            // The club is held mid-palm of the hand People.Recursion hangs it from.
            bool rightHand = userInfo.userBaseInfo != null && userInfo.userBaseInfo.grasp_ClubeStyle;
            offsets[SkeletonType.Club] = new Vector3((rightHand ? 1f : -1f) * b.palm * cm / 2f, 0, 0);
            return offsets;
        }
    }
}
