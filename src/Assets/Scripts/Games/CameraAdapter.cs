/*
 * Rescales the camera's vertical field of view once at Start, so the horizontal view designed for
 * adapteWidth by adapteHeight holds on the actual screen aspect.
 */
using UnityEngine;

namespace JalriDor.Games
{
    public class CameraAdapter : MonoBehaviour
    {
        [Header("适配尺寸")]
        [Tooltip("适配宽度")]
        public float adapteWidth;   //适配宽度

        [Tooltip("适配高度")]
        public float adapteHeight;  //适配高度

        private Camera cameraAdapt;

        private float originFieldOfView;
        private float currentFieldOfView;

        // Start is called before the first frame update
        void Start()
        {
            cameraAdapt = this.GetComponent<Camera>();


            originFieldOfView = cameraAdapt.fieldOfView;
            // fov' = 2·atan(tan(fov/2) · (adapteWidth/adapteHeight) · (screenH/screenW)),
            // converting degrees to radians and back; a 1080×1920 design on a 1080×2340 screen
            // turns 60° into about 70.3°.
            currentFieldOfView = Mathf.Atan(Mathf.Tan((originFieldOfView / 2) * 2 * Mathf.PI / 360) *
                (1 / (adapteHeight / adapteWidth) * ((Screen.height * 1.0f) / Screen.width))) * 2 * 360 / (2 * Mathf.PI);

            cameraAdapt.fieldOfView = currentFieldOfView;
        }

    }
}
