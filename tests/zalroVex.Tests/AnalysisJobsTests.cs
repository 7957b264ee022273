using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using zalroVex.Data;
using zalroVex.UI.Pad;

namespace zalroVex.Tests
{
    // The two analysis jobs on a made-up bat swing: key frames (StatePointCalcUtils / StatePointCalcManager) and
    // metrics (HitDataCounterStore curves, GraphKeyCalculate table values). Expected values are worked by hand.
    public class AnalysisJobsTests
    {
        const int Frames = 120;

        // Club yaw (deg): still to frame 25, back-swing +5°/frame to 50° at 35, then -8°/frame down to -30°.
        static float ClubYaw(int i)
        {
            return i <= 25 ? 0 : i <= 35 ? 5 * (i - 25) : Mathf.Max(50 - 8 * (i - 35), -30);
        }

        // Club acceleration: peak 20 at frame 44, 10 at 45.
        static float ClubAcc(int i)
        {
            float[] swing = { 2, 4, 6, 8, 12, 16, 20, 10 };
            return i < 38 ? 1 : i < 46 ? swing[i - 38] : 2;
        }

        // Lead leg lift (m): up 6 mm/frame from 20 to 28, down again to 0 at 36.
        static float Stride(int i)
        {
            return i <= 20 ? 0 : i <= 28 ? 0.006f * (i - 20) : i <= 36 ? 0.048f - 0.006f * (i - 28) : 0;
        }

        // Centre of mass moves back (-z) 1 mm/frame from 20 to 30, then forward again to 40.
        static float ComBack(int i)
        {
            return i <= 20 ? 0 : i <= 30 ? i - 20 : i <= 40 ? 40 - i : 0;
        }

        // A right-handed batter's swing, or the same swing mirrored (x -> -x, left <-> right) for a left-hander.
        static SwingClubData Swing(bool rightHanded, int frames = Frames)
        {
            var data = new SwingClubData();
            data.userInfo = new UserInfo();
            data.userInfo.userBaseInfo.grasp_ClubeStyle = rightHanded;
            data.hitData = new List<HitData>();
            float m = rightHanded ? 1 : -1;
            int leadLeg = (int)(rightHanded ? SkeletonType.LeftLeg : SkeletonType.RightLeg);
            int leadFoot = (int)(rightHanded ? SkeletonType.LeftFoot : SkeletonType.RightFoot);
            int trailHand = (int)(rightHanded ? SkeletonType.RightHand : SkeletonType.LeftHand);
            for (int i = 0; i < frames; i++)
            {
                var f = new HitData();
                SkeletonData[] s = f.skeletonsData;
                SkeletonData club = s[(int)SkeletonType.Club];
                float yaw = m * ClubYaw(i);
                club.rotation = new Vector3(90, yaw, 0);
                club.position = new Vector3(0, 1, 0);
                club.angleSpeed = i < 25 ? Vector3.zero : new Vector3(0, 5, 0);
                club.accSpeed = new Vector3(0, ClubAcc(i), 0);
                // Shaft direction Euler(90, yaw, 0) * down = (-sin yaw, 0, -cos yaw): hand 5 cm up the shaft
                // while gripping, 30 cm along and 20 cm off it from frame 60.
                Vector3 shaft = new Vector3(-Mathf.Sin(yaw * Mathf.Deg2Rad), 0, -Mathf.Cos(yaw * Mathf.Deg2Rad));
                s[trailHand].position = club.position + (i < 60 ? 0.05f * shaft : 0.3f * shaft + 0.2f * Vector3.up);
                s[leadLeg].position = new Vector3(0, 0.5f + Stride(i), 0);
                s[leadFoot].position = new Vector3(0, 0.1f + Stride(i), 0);
                s[(int)SkeletonType.Hips].rotation = new Vector3(0, m * 2 * i, 0);
                s[(int)SkeletonType.Hips].position = new Vector3(m * 0.00254f * i, 0.9f + 0.00508f * i, -0.00762f * i);
                f.massCenter = new Vector3(0, 1, -0.001f * ComBack(i));
                data.hitData.Add(f);
            }
            return data;
        }

        static void NewScene()
        {
            TestRun.NewScene();
            new GameObject("Base").AddComponent<Base>();
            Assert.NotNull(Base.It.ConfigData);
        }

        // Hand-worked key frames of Swing():
        // Idle: End() sets 0. Top (ClubHeightMax): idle handle fires at 25 (24 still frames >= 20), max handle
        //   starts at 26, follows the rising yaw to 35 (50°), 36 is -8°, 37 is -16° < -10° -> 37.
        // Impact: first peak 20 at 44 in [37, 119], 45 drops by 10 -> loop leaves i = 46 -> 46 + 2 = 48.
        // Release: trail hand gripping to 59; at 60 along 0.3 >= 0.19 and off 0.2 >= 0.11 -> released to 119 (59 > 50).
        // Negative move: 5-point smoothed COM thrust -8.6, -8.8, -8.6 at 29..31 -> lowest at 30 in [0, 48).
        // Heel strike: knee highest at 28 (> 0, < contact 44) -> from 28 the foot reads 48, 42, ... 12 (34), 6 (35) < 10 -> 35.
        // Contact: highest club acceleration -> 44. ClubHeightEndMax: last frame 119.
        static void AssertHandWorkedKeyFrames(SwingClubData data)
        {
            Dictionary<StatePointEnum, int> points = StatePointCalcUtils.CalcKeyStatePoint(OpenDataType.Swing, data, CalcMode.Bat);
            Dictionary<HitState, int> states = StatePointCalcUtils.GetHitState(OpenDataType.Swing, points);
            var expected = new Dictionary<HitState, int>
            {
                { HitState.Idle, 0 }, { HitState.ClubHeightMax, 37 }, { HitState.Impact, 48 },
                { HitState.ClubHeightEndMax, 119 }, { HitState.TrailHandRelease, 60 },
                { HitState.Bat_NegativeMove, 30 }, { HitState.Bat_HeelStrike, 35 }, { HitState.Bat_Contact, 44 },
            };
            Assert.Equal(expected, states);
        }

        // Hand-worked metrics (grasp flag on = right-handed, whose sway and turn read mirrored):
        // HipTurnAngle[i] = -2i, HipSway[i] = -2.54i mm, HipLift[i] = 5.08i mm, HipThrust[i] = -7.62i mm (straight lines,
        // so the smoothing keeps them). At Impact = 48, in inches (default config, rounded to 0.1):
        // turn -96°, Keep = -(-121.92 / 25.4) = 4.8, Lift 243.84 / 25.4 = 9.6, Thrust -365.76 / 25.4 = -14.4.
        static void AssertHandWorkedMetrics(SwingClubData data)
        {
            HitDataCounterStore store = data.dataStore;
            foreach (int i in new[] { 0, 1, 10, 48, Frames - 1 })
            {
                Assert.Equal(-2.0 * i, store.GetCounterStore(HitDataCounterType.HipTurnAngle)[i], 0.01);
                Assert.Equal(-2.54 * i, store.GetCounterStore(HitDataCounterType.HipSway)[i], 0.01);
                Assert.Equal(5.08 * i, store.GetCounterStore(HitDataCounterType.HipLift)[i], 0.01);
                Assert.Equal(-7.62 * i, store.GetCounterStore(HitDataCounterType.HipThrust)[i], 0.01);
            }
            data.peakData[HitState.Impact] = 48;
            Assert.Equal(-96.0, GraphKeyCalculate.GetSkeletonsTurn(HitState.Impact, data, KeyCalcuTurn.Pelvis), 0.01);
            Assert.Equal(4.8, GraphKeyCalculate.GetSkeletonsMoveValue(HitState.Impact, data, KeyCalcuTurn.Pelvis, SkeleMoveType.Keep), 1e-4);
            Assert.Equal(9.6, GraphKeyCalculate.GetSkeletonsMoveValue(HitState.Impact, data, KeyCalcuTurn.Pelvis, SkeleMoveType.Lift), 1e-4);
            Assert.Equal(-14.4, GraphKeyCalculate.GetSkeletonsMoveValue(HitState.Impact, data, KeyCalcuTurn.Pelvis, SkeleMoveType.Thrust), 1e-4);
        }

        [Fact]
        public void KeyPointJob_FindsHandWorkedKeyFrames()
        {
            NewScene();
            AssertHandWorkedKeyFrames(Swing(true));
        }

        [Fact]
        public void MetricsJob_CurvesAndKeyTableMatchHandWork()
        {
            NewScene();
            AssertHandWorkedMetrics(Swing(true));

            // Forearms turned about their own axis (lead 30°, trail 20°), the hands straight on them: the pronation and
            // supination curves read the turn (-30, -20), not the hands' radial/ulnar deviation (0).
            SwingClubData turned = Swing(true);
            foreach (HitData frame in turned.hitData)
            {
                frame.skeletonsData[(int)SkeletonType.LeftForeArm].rotation = new Vector3(30, 0, 0);
                frame.skeletonsData[(int)SkeletonType.RightForeArm].rotation = new Vector3(20, 0, 0);
            }
            Assert.Equal(-30.0, turned.dataStore.GetCounterStore(HitDataCounterType.LeadHandPronAndSup)[48], 0.01);
            Assert.Equal(-20.0, turned.dataStore.GetCounterStore(HitDataCounterType.TrailHandPronAndSup)[48], 0.01);
        }

        // Rule: the handedness flag mirrors every side-dependent reading, so a left-hander's mirrored swing
        // gives the right-hander's key frames and metric values.
        [Fact]
        public void LeftHandedMirroredSwing_GivesSameKeyFramesAndMetrics()
        {
            NewScene();
            AssertHandWorkedKeyFrames(Swing(false));
            AssertHandWorkedMetrics(Swing(false));
        }

        // Rule: a key frame past the data end reads the last frame (GraphKeyCalculate's guard).
        // Impact at frame 120 of 120 -> HipTurnAngle[119] = -238.
        [Fact]
        public void KeyTable_KeyFrameAtDataEnd_ReadsLastFrame()
        {
            NewScene();
            SwingClubData data = Swing(true);
            data.peakData[HitState.Impact] = data.hitData.Count;
            Assert.Equal(-238.0, GraphKeyCalculate.GetSkeletonsTurn(HitState.Impact, data, KeyCalcuTurn.Pelvis), 0.01);
        }

        // Rule: impact is searched only within the data. A recording cut at the acceleration peak (frame 44 of
        // 0..44) has no frame after the peak: impact is the last frame, 44.
        [Fact]
        public void KeyPointJob_RecordingEndsAtAccelerationPeak_ImpactIsLastFrame()
        {
            NewScene();
            Dictionary<StatePointEnum, int> points = StatePointCalcUtils.CalcKeyStatePoint(OpenDataType.Swing, Swing(true, 45), CalcMode.Bat);
            Assert.Equal(37, points[StatePointEnum.Bat_ClubHeightMax]);
            Assert.Equal(44, points[StatePointEnum.Bat_Impact]);
        }

        // Rule: long recordings (>= 2000 frames) sample every 2nd frame for turn curves and fill the frames between
        // linearly, so a steady 2°/frame hip turn stays a straight line: every step is -2°.
        [Fact]
        public void MetricsJob_LongRecording_TurnCurveStaysStraight()
        {
            NewScene();
            float[] turn = Swing(true, 2000).dataStore.GetCounterStore(HitDataCounterType.HipTurnAngle);
            for (int i = 1; i < turn.Length; i++)
            {
                Assert.True(Math.Abs(turn[i] - turn[i - 1] + 2f) < 0.05f, "frame " + i + ": step " + (turn[i] - turn[i - 1]));
            }
        }
    }
}
