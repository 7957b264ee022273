using System;
using System.IO;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using zalroVex.Example_DebugDeviceData;
using zalroVex.UI.Pad;
using Object = UnityEngine.Object;

namespace zalroVex.Tests
{
    // A developer screen in a scene of its own: Demo_03's OnGUI button, pressed by its label, starts the calibration
    // animation, which holds the idle frame for a second and then cycles the frames; the solver demo's buttons solve a
    // recorded swing and play it on the debug avatar.
    public class DevScenesTests
    {
        [Fact]
        public void Demo03ButtonStartsTheCalibrationAnimation()
        {
            TestRun.NewScene();
            UnityPlayer.Program.LoadStartScene("Demo_03");
            PlayerLoop.RunFrames(2);
            CaliAnim anim = Object.FindObjectOfType<CaliAnim>();
            Assert.Contains("button ============== 1 ===============", GUIInput.Drawn);
            Assert.Same(anim.idle_sprite, anim.image.overrideSprite);

            GUIInput.Press("============== 1 ===============");
            PlayerLoop.RunFrames(30);
            Assert.Same(anim.idle_sprite, anim.image.overrideSprite);
            PlayerLoop.RunFrames(40);
            Assert.Contains(anim.image.overrideSprite, anim.sprites);
        }

        [Fact]
        public void Demo03NclibNewPlaysASolvedSwing()
        {
            // The recordings at the path its Start names (in the run folder, as the README copies them), and the bone
            // table as a new process has it (the main scene's entry fills it in an earlier test).
            string from = Path.Combine(Environment.GetEnvironmentVariable("ZALROVEX_ROOT"), "Assets/Examples/Example_DebugDeviceData/Demo_03/data_04");
            foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
            {
                string to = Path.Combine(TestRun.RunDir, "C:/Users/torvafen/Desktop/data_04", Path.GetRelativePath(from, file));
                Directory.CreateDirectory(Path.GetDirectoryName(to));
                File.Copy(file, to, true);
            }
            Array.Clear(PnMobile.NcLibDef.NcBoneIdToSensorTable);
            TestRun.NewScene();
            UnityPlayer.Program.LoadStartScene("Demo_03_nclib_new");
            PlayerLoop.RunFrames(2);
            foreach (string button in new[] { "开始读取文件", "实时Avator NCLib初始化", "拉伸骨骼尺寸1", "设置骨骼尺寸", "模拟实时", "开始播放实时数据" })
            {
                GUIInput.Press(button);
                PlayerLoop.RunFrame();
            }
            // Mid-swing the forearm is turned more than 10 degrees from the hips (in the rest pose it lies along them).
            PlayerLoop.RunFrames(60);
            DebugPlayer avatar = Object.FindObjectOfType<DebugPlayer>();
            float dot = Quaternion.Dot(avatar.GetSkeletonListByType(SkeletonType.Hips).rotation, avatar.GetSkeletonListByType(SkeletonType.RightForeArm).rotation);
            Assert.True(Mathf.Abs(dot) < Mathf.Cos(5f * Mathf.Deg2Rad), "dot " + dot);
        }
    }
}
