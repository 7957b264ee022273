/*
 * Finds the frame where the club stops turning forward. A candidate node advances on every frame
 * that rotates positively relative to it, and the handle reports true once a frame has turned back
 * more than END_SWING_ANGLE_THRESHOLD from that candidate. StatePointCalcManager calls it once per
 * frame after the idle point has been found.
 */
using System.Collections.Generic;
using UnityEngine;

namespace zalroVex
{
    public class BatHeightMaxPointCalcHandle : IPointCalcHandle
    {
        public static readonly float END_SWING_ANGLE_THRESHOLD = 10;

        /// <summary>
        /// Null until the first frame arrives; that first frame only seeds it and returns false.
        /// </summary>
        private LinkedListNode<zalroVex.Data.HitData> maybeP4Data;

        private bool isRightHand = true;
        public BatHeightMaxPointCalcHandle(StatePointEnum _state, bool _isRightHand)
        {
            this.pointState = _state;
            this.isRightHand = _isRightHand;
            maybeP4Data = null;
        }
#pragma warning disable 0108

        public override bool CalcState(LinkedListNode<zalroVex.Data.HitData> _data)
#pragma warning restore 0108
        {
            return this.getP4Data(_data);
        }
        /// <summary>
        /// Example: relative to the candidate, +3 moves the candidate forward and returns false; -4
        /// keeps the candidate and returns false; -12 returns true. The manager records the current
        /// frame, not the candidate.
        /// </summary>
        private bool getP4Data(LinkedListNode<zalroVex.Data.HitData> data)
        {
            if (maybeP4Data == null)
            {
                maybeP4Data = data;
                return false;
            }
            else
            {
                // getRotationAngle takes a left-hand flag, so the stored right-hand flag is
                // inverted before the call.
                bool isLeftHand = !this.isRightHand;
                float swingAngle = HitDataCalculate.getRotationAngle(this.maybeP4Data.Value, data.Value, SkeletonType.Club, Vector3.down, AxisType.Y, isLeftHand);
                if (swingAngle > 0)
                {
                    this.maybeP4Data = data;
                    return false;
                }
                else
                {
                    if (swingAngle < -END_SWING_ANGLE_THRESHOLD)
                    {
                        return true;
                    }
                    return false;
                }
            }
        }
    }
}
