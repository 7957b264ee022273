using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using zalroVex.UI.Pad;

namespace zalroVex.Tests
{
    // A developer screen in a scene of its own: Demo_03's OnGUI button, pressed by its label, starts the calibration
    // animation, which holds the idle frame for a second and then cycles the frames.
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
    }
}
