/*
 * Finds where the hand chosen by the grip-style flag lets go of the club. Every frame gets a grip
 * status that depends on the previous one, and frame 0 is fixed as Grip. Consecutive equal
 * statuses are grouped into runs. The method returns the list position where the longest run with
 * status value 2 starts, counting only runs that span more than 50 frame steps, or -1 when none
 * qualifies.
 */
using System.Collections.Generic;
using UnityEngine;

namespace zalroVex
{
    public class BatReleaseHandPointCalcHandle : IPointCalcHandle
    {
        private bool isRightHand = true;
        public BatReleaseHandPointCalcHandle(StatePointEnum _state, bool _isRightHand)
        {
            this.pointState = _state;
            this.isRightHand = _isRightHand;
        }
        public int CalcState(List<zalroVex.Data.HitData> hitDatas)
        {

            return GetGripShaftStatus(hitDatas, this.isRightHand);
        }
        private int GetGripShaftStatus(List<zalroVex.Data.HitData> hitDatas, bool grasp_ClubeStyle)
        {
            // Each status depends on the previous one, so the statuses must be computed in frame
            // order.
            GripShaftStatus[] grasps = new GripShaftStatus[hitDatas.Count];
            for (int i = 0; i < hitDatas.Count; i++)
            {
                if (i == 0)
                {
                    grasps[i] = GripShaftStatus.Grip;
                }
                else
                {
                    grasps[i] = GetGripShaft(hitDatas[i], grasp_ClubeStyle, grasps[i - 1]);
                }
            }
            // Each entry is {status, first index, last index}. Example: Grip, Grip, Release,
            // Release, Release, None gives {Grip,0,1}, {Release,2,4} and {None,5,5}.
            List<int[]> pairs = new List<int[]>();

            // Starting from None guarantees that frame 0, which is always Grip, opens the first
            // run.
            GripShaftStatus lastStatus = GripShaftStatus.None;
            int[] currentArray = null;
            for (int i = 0; i < grasps.Length; i++)
            {
                if (grasps[i] != lastStatus)
                {
                    currentArray = new int[] { (int)grasps[i], i, i };
                    pairs.Add(currentArray);

                    lastStatus = grasps[i];
                }
                else if (lastStatus == grasps[i] && currentArray != null)
                {
                    currentArray[2] = i;
                }
            }
            int max_release_index = -1;
            int max_release_frame = 0;
            for (int i = 0; i < pairs.Count; i++)
            {
                Debug.LogFormat("status:{0} start:{1} end:{2}", (GripShaftStatus)pairs[i][0], pairs[i][1], pairs[i][2]);
                // This is last minus first, so a run needs at least 52 frames to exceed 50. Strict
                // comparison keeps the earliest of equally long runs.
                int releasecount = pairs[i][2] - pairs[i][1];
                if (pairs[i][0] == 2 && releasecount > max_release_frame && releasecount > 50)
                {
                    max_release_frame = releasecount;
                    max_release_index = pairs[i][1];
                }
            }
            return max_release_index;
        }
        /// <summary>
        /// Measures the vector from skeleton entry couoleje_freehand to club_end against the club
        /// axis. When the hand lies on the positive side of the axis, it splits that vector into
        /// distances along and across the axis. It switches to Grip when both distances are within
        /// the grip thresholds, and to Release when both reach the release thresholds; otherwise it
        /// keeps the previous status. On the other side, Grip turns into Release, Release stays,
        /// and anything else becomes None.
        /// </summary>
        private GripShaftStatus GetGripShaft(zalroVex.Data.HitData hitData, bool grasp_ClubeStyle, GripShaftStatus last_status)
        {


            int couoleje_freehand = 10;
            int club_end = 21;

            if (grasp_ClubeStyle)
            {
                couoleje_freehand = 10;
            }
            else
            {
                couoleje_freehand = 14;
            }

            // The rotation is stored as Euler angles, so Quaternion.Euler converts it before it
            // turns Vector3.down into the club axis.
            Vector3 couoleje_to_clubend_vector = hitData.skeletonsData[couoleje_freehand].position - hitData.skeletonsData[club_end].position;
            //棒的方向
            Vector3 club_end_to_club_head_vector = Quaternion.Euler(hitData.skeletonsData[club_end].rotation) * Vector3.down;

            float GF_CF_ThresholdH = Base.It.ConfigData.Grip_FreehandToClubend_ProjDisThreshold;
            float GF_CF_ThresholdV = Base.It.ConfigData.Grip_FreehandToClubend_VerticalThreshold;

            float RF_CF_ThresholdH = Base.It.ConfigData.Release_FreehandToClubend_ProjDisThreshold;
            float RF_CF_ThresholdV = Base.It.ConfigData.Release_FreehandToClubend_VerticalThreshold;


            // A zero-length vector normalizes to zero and gives a dot product of 0, which takes
            // the else branch.
            if (Vector3.Dot(couoleje_to_clubend_vector.normalized, club_end_to_club_head_vector.normalized) > 0)
            {
                // Example: a vector (0,-3,4) against axis (0,-1,0) projects to (0,-3,0), so the
                // along-axis distance is 3 and the across-axis distance is 4.
                Vector3 _h_vector = Vector3.Project(couoleje_to_clubend_vector, club_end_to_club_head_vector);

                float h_project_distance = Vector3.Magnitude(_h_vector);
                Vector3 v_project_vector = couoleje_to_clubend_vector - _h_vector;
                float v_project_distance = Vector3.Magnitude(v_project_vector);


                if (last_status != GripShaftStatus.Grip && h_project_distance <= GF_CF_ThresholdH && v_project_distance <= GF_CF_ThresholdV)
                {
                    return GripShaftStatus.Grip;
                }
                else if (last_status != GripShaftStatus.Release && h_project_distance >= RF_CF_ThresholdH && v_project_distance >= RF_CF_ThresholdV)
                {
                    return GripShaftStatus.Release;
                }
                else
                {
                    return last_status;
                }




            }
            else
            {
                if (last_status == GripShaftStatus.Grip)
                {
                    return GripShaftStatus.Release;
                }
                else if (last_status == GripShaftStatus.Release)
                {
                    return last_status;
                }
                else
                {
                    return GripShaftStatus.None;
                }
            }

        }
    }
}
