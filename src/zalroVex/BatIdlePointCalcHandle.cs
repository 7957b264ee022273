/*
 * Detects the end of a still starting pose. It counts consecutive frames in which HitDataCalculate
 * reports the club as static and vertical under the configured thresholds. It returns true on the
 * first frame that breaks a run of at least START_FRAME_COUNT_THRESHOLD such frames. A shorter run
 * is reset and discarded.
 */
using System.Collections.Generic;
using UnityEngine;

namespace zalroVex
{
    public class BatIdlePointCalcHandle : IPointCalcHandle
    {
        /// <summary>
        /// The configured angle-speed threshold is divided by this before isClubStaticVertical
        /// compares it.
        /// </summary>
        private static readonly float ratioOfPie = 57.2957f;
        public static readonly float END_SWING_ANGLE_THRESHOLD = 10f;

        public static readonly int START_FRAME_COUNT_THRESHOLD = 20;
        private int duplicateP1FrameCount;
        private LinkedListNode<zalroVex.Data.HitData> maybeP1Node;

        private bool isRightHand = true;

        public BatIdlePointCalcHandle(StatePointEnum _state)
        {
            duplicateP1FrameCount = 0;
            maybeP1Node = null;

            this.pointState = _state;
        }
#pragma warning disable 0108

        public override bool CalcState(LinkedListNode<zalroVex.Data.HitData> _data)
#pragma warning restore 0108
        {
            return this.getP1Data(_data);
        }
        /// <summary>
        /// Example: 25 static frames followed by a moving frame give true on the moving frame. 12
        /// static frames followed by a moving frame give false. Both paths reset the counter and
        /// candidate, so every run is counted from zero.
        /// </summary>
        private bool getP1Data(LinkedListNode<zalroVex.Data.HitData> data)
        {
            if (HitDataCalculate.isClubStaticVertical(data.Value, Base.It.ConfigData.startAreaAngleThreshold, Base.It.ConfigData.startAngleSpeedThreshold / ratioOfPie))
            {
                duplicateP1FrameCount++;
                maybeP1Node = data;
                return false;
            }
            else
            {
                if (duplicateP1FrameCount >= START_FRAME_COUNT_THRESHOLD && maybeP1Node != null)
                {
                    duplicateP1FrameCount = 0;
                    maybeP1Node = null;
                    return true;
                }
                else
                {
                    duplicateP1FrameCount = 0;
                    maybeP1Node = null;
                    return false;
                }
            }
        }
    }
}
