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
    // From the start, the top menu's page buttons: MainUI shows each page's panels, PeopleMag puts its two figures in
    // the page's mode and CameraMag lays out its cameras; the Swing page's panels take clicks. A swing then plays on
    // the main figure's rig (bones found by name under Parents, frames mapped through BVHSkeleton) after the head cube
    // is fitted. Nothing logs an exception.
    public class ScenePagesTests
    {
        static void Click(string path)
        {
            GameObject go = GameObject.Find(path);
            Assert.NotNull(go);
            Assert.NotNull(UIEvents.Click(go));
            PlayerLoop.RunFrames(30);
        }

        [Fact]
        public void TopMenuPagesShowTheirPanelsAndASwingPlaysOnTheRig()
        {
            TestRun.NewScene();
            List<string> errors = new List<string>();
            Application.LogCallback log = (message, stack, type) =>
            {
                if (type == LogType.Error && Regex.IsMatch(message, @"^[\w.]+Exception\b"))
                    errors.Add(message);
            };
            try
            {
                UnityPlayer.Program.LoadStartScene();
                PlayerLoop.RunFrames(30);
                // The start itself logs the serial hub's missing port; from here on nothing may throw.
                Application.logMessageReceived += log;
                CameraMag cameras = MonoSingleton<CameraMag>.Instance;
                MainUI window = Singleton<ApplicationUI>.Instance.mainUI;
                const string Menu = "Pad_MainUI(Clone)/anchor_Top/TopMenuUI(Clone)/";

                Click(Menu + "UsersButton");
                Assert.Equal(PageType.Users, MainUIContext.Instance.currentPage);
                Assert.True(window.userUI.gameObject.activeInHierarchy);
                Assert.False(window.leftUI.gameObject.activeSelf);

                Click(Menu + "SwingButton");
                Assert.Equal(SystemState.Recording, PeopleMag.It.SystemState);
                Assert.False(window.userUI.gameObject.activeSelf);
                Assert.True(window.leftUI.gameObject.activeInHierarchy && window.rightUI.gameObject.activeInHierarchy && window.playerUI.gameObject.activeInHierarchy);
                Click("LeftActionUI(Clone)/cameraUI/ResetViewDownLineButton");
                // The coach picks the athlete first: the quick bar's user button opens the picker.
                Click("PlayerUI(Clone)/quickUI/quickUserBtn");
                Assert.Equal(UI_STATE.SHOW, Singleton<ApplicationUI>.Instance.getWindowObjectByType(WINDOWOBJECT_TYPE.IP_SELECTUSER).state);
                Singleton<ApplicationUI>.Instance.closeWindowObject(WINDOWOBJECT_TYPE.IP_SELECTUSER);
                PlayerLoop.RunFrames(5);
                Click("TopSwitchMenuUI(Clone)/offset/sensorsToggle");
                Assert.Equal(TopSwitchMenuEnum.Sensors, SenserContext.Instance.CurrenTopSwitchMenuType);

                Click(Menu + "CompareButton");
                Assert.Equal(SystemState.Compare, PeopleMag.It.SystemState);
                Assert.True(cameras.Camera1.enabled && cameras.Camera2.enabled);
                Assert.Equal(PlayerState.ReadyToPlay, PeopleMag.It.SecondPeople.playerState);

                Click(Menu + "ReviewButton");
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
