/*
 * Rescales a Cinemachine virtual camera once in Start so a layout designed for adapteWidth ×
 * adapteHeight still fits the screen. An orthographic lens is enlarged only when the screen is
 * narrower than the design aspect. A perspective lens always gets a new vertical field of view.
 */
using Cinemachine;
using UnityEngine;

namespace MyGame.Shooter {

    public class VirtualCameraAdapter : MonoBehaviour {
        [Header("适配尺寸")]
        [Tooltip("适配宽度")] public float adapteWidth;
        [Tooltip("适配高度")] public float adapteHeight;

        CinemachineVirtualCamera virtualCamera;
        private float originFieldOfView;
        private float currentFieldOfView;

        private float orthographicSize;
        // Start is called before the first frame update
        void Start() {
            virtualCamera = GetComponent<CinemachineVirtualCamera>();
            //正交摄像机
            if (virtualCamera.m_Lens.Orthographic) {
                orthographicSize = virtualCamera.m_Lens.OrthographicSize;
                if ((Screen.width / (float)Screen.height) < adapteWidth / adapteHeight) {
                    // Example: design 1080×1920 (0.5625) on a 0.4615-wide screen turns size 5 into
                    // 5 × 0.5625 / 0.4615 ≈ 6.09.
                    orthographicSize = orthographicSize * (adapteWidth / adapteHeight) / (Screen.width / (float)Screen.height);
                }
                virtualCamera.m_Lens.OrthographicSize = orthographicSize;
            }
            //透视摄像机
            else {
                originFieldOfView = virtualCamera.m_Lens.FieldOfView;

                // Computes 2·atan(tan(fov/2) × designAspect / screenAspect) in degrees; example:
                // 60° with the ratio 1.219 gives about 70.3°.
                currentFieldOfView = (Mathf.Atan(Mathf.Tan(originFieldOfView / 2.0f * 2.0f * Mathf.PI / 360.0f) *
                                                (1.0f / (adapteHeight / adapteWidth) * (Screen.height * 1.0f / Screen.width)))
                                                    * 2 * 360) / (Mathf.PI * 2.0f);
                virtualCamera.m_Lens.FieldOfView = currentFieldOfView;
            }
        }
    }
}
