using System.Collections.Generic;
using System.Text.RegularExpressions;
using Client.Utils;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using zalroVex.Data;
using zalroVex.UI.Pad;

namespace zalroVex.Tests
{
    // The start scene's 3D parts: a page change (MainUI.OnPageChange) puts PeopleMag's two figures in the page's mode and
    // CameraMag lays out its cameras; a swing then plays on the main figure's rig (bones found by name under Parents,
    // frames mapped through BVHSkeleton) after the head cube is fitted, with no error from the figures or cameras.
    public class ScenePagesTests
    {
        [Fact]
        public void PagesSetTheFiguresAndCamerasAndASwingPlaysOnTheRig()
        {
            TestRun.NewScene();
            List<string> errors = new List<string>();
            Application.LogCallback log = (message, stack, type) =>
            {
                if (type == LogType.Error && Regex.IsMatch(message, @"at (People|PeopleMag|PeopleShowMag|CameraMag|WowCamera|ShowBodyLine)\."))
                    errors.Add(message);
            };
            Application.logMessageReceived += log;
            try
            {
                UnityPlayer.Program.LoadStartScene();
                PlayerLoop.RunFrames(30);
                CameraMag cameras = MonoSingleton<CameraMag>.Instance;

                MainUIContext.Instance.currentPage = PageType.Compare;
                PlayerLoop.RunFrames(5);
                Assert.Equal(SystemState.Compare, PeopleMag.It.SystemState);
                Assert.True(cameras.Camera1.enabled && cameras.Camera2.enabled);
                Assert.Equal(PlayerState.ReadyToPlay, PeopleMag.It.SecondPeople.playerState);

                MainUIContext.Instance.currentPage = PageType.Review;
                PlayerLoop.RunFrames(5);
                Assert.Equal(SystemState.History, PeopleMag.It.SystemState);
                Assert.False(cameras.Camera2.enabled);

                // A swing of 60 frames whose head rises 1 cm a frame.
                SwingClubData swing = new SwingClubData();
                swing.userInfo = Singleton<DataManager>.Instance.CurrentUser;
                swing.hitData = new List<HitData>();
                for (int i = 0; i < 60; i++)
                {
                    HitData frame = new HitData();
                    frame.skeletonsData[(int)SkeletonType.Head].position = new Vector3(0, 1.5f + 0.01f * i, 0);
                    swing.hitData.Add(frame);
                }
                swing.peakData = new Dictionary<HitState, int> { { HitState.Idle, 0 } };
                PeopleMag.It.PlaySwingClubData(OpenDataType.Swing, swing, swing.peakData);
                People main = PeopleMag.CurrentPeolpe;
                Assert.Same(PeopleMag.It.FirstPeople, main);
                main.SetHeadTransparentCube();
                PeopleMag.It.Play();
                PlayerLoop.RunFrames(90);

                Transform head = main.GetSkeleton(SkeletonType.Head);
                Assert.Equal("Robot_Head", head.name);
                Assert.Equal(59, main.PlayCurrentIndex);
                Assert.Equal(2.09f, head.position.y, 3);
                Assert.Equal("", string.Join("\n", errors));
            }
            finally
            {
                Application.logMessageReceived -= log;
            }
        }
    }
}
