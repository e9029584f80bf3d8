// Stand-in for UnityEngine (Unity engine): Camera with a real perspective / orthographic projection onto the 1080 x 1920 screen.
using System;

namespace UnityEngine
{
    public partial class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public bool orthographic;
        public float orthographicSize = 5f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;

        /// <summary>
        /// Read-only and always the fixed screen ratio (1080 / 1920 = 0.5625) here; Unity lets
        /// scripts set aspect and otherwise derives it from the camera's pixel rect.
        /// </summary>
        public float aspect => Screen.width / (float)Screen.height;

        static Camera s_Main;

        public static Camera main
        {
            get
            {
                if (IsMain(s_Main))
                    return s_Main;
                foreach (Camera c in Host.SceneObjects<Camera>(false))
                {
                    if (IsMain(c))
                        return s_Main = c;
                }
                return null;
            }
        }

        static bool IsMain(Camera c) => c != null && c.isActiveAndEnabled && c.CompareTag("MainCamera");

        // 视口半宽、半高在距离 z 处的大小
        Vector2 HalfExtents(float z)
        {
            float h = orthographic ? orthographicSize : z * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector2(h * aspect, h);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            Vector2 e = HalfExtents(p.z);
            return new Vector3((p.x / e.x + 1f) * 0.5f * Screen.width, (p.y / e.y + 1f) * 0.5f * Screen.height, p.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector2 e = HalfExtents(position.z);
            Vector3 p = new Vector3((position.x / Screen.width * 2f - 1f) * e.x, (position.y / Screen.height * 2f - 1f) * e.y, position.z);
            return transform.position + transform.rotation * p;
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 near = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            return new Ray(near, orthographic ? transform.forward : near - transform.position);
        }
    }
}
