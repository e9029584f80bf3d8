/*
 * Checks the camera helpers after one frame. CameraAdapter and VirtualCameraAdapter widen the
 * vertical field of view for a screen taller than the design size. CameraConstraint copies the
 * main camera's field of view, position and facing, and BillBoard faces the same way. A second
 * test checks that FocusDispatch places the vignette centre at the target's screen point as a
 * fraction of the screen.
 */
using Cinemachine;
using JalriDor.Commons;
using JalriDor.Games;
using MyGame.Shooter;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using Xunit;

namespace ChefOfJalriDor.Tests.Utilities
{
    public class CameraTests
    {
        [Fact]
        public void AdaptersFitFovAndFollowersCopyTheCamera()
        {
            Host.Reset();
            // The MainCamera tag lets Camera.main find this camera.
            var main = new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
            var adapter = main.AddComponent<CameraAdapter>();
            adapter.adapteWidth = 1080;
            adapter.adapteHeight = 1620;
            main.transform.position = new Vector3(0, 5, -10);
            main.transform.rotation = Quaternion.Euler(30, 20, 0);
            var follower = new GameObject("UI Camera", typeof(Camera)).AddComponent<CameraConstraint>();
            follower.target = main.GetComponent<Camera>();
            var board = new GameObject("Board").AddComponent<BillBoard>();
            var vCam = new GameObject("vCam", typeof(CinemachineVirtualCamera)).AddComponent<VirtualCameraAdapter>();
            vCam.adapteWidth = 1080;
            vCam.adapteHeight = 1620;

            Host.Frame();
            // 屏幕 1080x1920 比设计尺寸 1080x1620 更高：垂直视角变大，水平视角不变
            float fov = 2 * Mathf.Atan(Mathf.Tan(30 * Mathf.Deg2Rad) * 1920f / 1620f) * Mathf.Rad2Deg;
            // Compared to 3 decimal places, so float rounding in the adapters does not fail the
            // test.
            Assert.Equal(fov, main.GetComponent<Camera>().fieldOfView, 3);
            Assert.Equal(fov, follower.GetComponent<Camera>().fieldOfView, 3);
            Assert.Equal(fov, vCam.GetComponent<CinemachineVirtualCamera>().m_Lens.FieldOfView, 3);
            // The follower copies position exactly, and its direction is compared with a tolerance
            // of 0.01°.
            Assert.Equal(main.transform.position, follower.transform.position);
            Assert.True(Vector3.Angle(main.transform.forward, follower.transform.forward) < 0.01f);
            Assert.True(Vector3.Angle(main.transform.forward, board.transform.forward) < 0.01f);
        }

        [Fact]
        public void FocusPutsTheVignetteCentreOnTheTargetsScreenPoint()
        {
            Host.Reset();
            var main = new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
            var focus = new GameObject("Post Volume", typeof(Volume)).AddComponent<FocusDispatch>();
            focus.PostVolume = focus.GetComponent<Volume>();
            // The profile carries a Vignette so FocusDispatch has one to set up; its VT is read
            // below.
            focus.PostVolume.sharedProfile = new VolumeProfile { components = { new Vignette() } };
            var target = new GameObject("Target").transform;
            target.position = new Vector3(2, 3, 10);

            // Called with no frame run, so the centre must be set within the call itself.
            focus.SetFocusArea(target);
            // 渐晕中心是目标的屏幕点占屏幕宽高的比例
            Vector3 screen = main.GetComponent<Camera>().WorldToScreenPoint(target.position);
            Assert.True(focus.VT.active);
            // For example, a target at screen x 540 on a screen 1080 wide gives a centre x of 0.5.
            Assert.Equal(screen.x / Screen.width, focus.VT.center.value.x, 3);
            Assert.Equal(screen.y / Screen.height, focus.VT.center.value.y, 3);
        }
    }
}
