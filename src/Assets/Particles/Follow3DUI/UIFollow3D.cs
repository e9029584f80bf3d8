/*
 * Keeps a UI element over a world-space transform. Each Update projects the target through the
 * main camera into screen space, converts that into the parent RectTransform's local space using
 * the camera tagged UICamera, and writes the result plus an offset. OnEnable caches the cameras
 * and rects, so the parent must be a RectTransform.
 */
using UnityEngine;

namespace JalriDor.UIs
{
    public class UIFollow3D : MonoBehaviour
    {
        protected Transform followTransform;
        //RectTransform父级
        RectTransform container;
        protected RectTransform rect;
        [Header("偏移量")]
        public Vector3 offset;

        //自身部分
        private Vector3 position;
        private Vector2 convertPosition;

        Camera cameraMain;
        Camera cameraUI;

        protected virtual void OnEnable()
        {
            cameraMain = Camera.main;
            GameObject uicam = GameObject.FindGameObjectWithTag("UICamera");
            // Without an object tagged UICamera, cameraUI stays null, which the conversion treats
            // as a screen-space overlay canvas.
            if (uicam != null)
            {
                cameraUI = uicam.GetComponent<Camera>();
            }
            
            rect = transform as RectTransform;
            container = transform.parent as RectTransform;
        }


        protected virtual void Update()
        {
            if (followTransform != null)
            {
                SetPosition();
            }
        }


        /// <summary>
        /// When customTrans is given, it is projected instead of the stored target, for this call
        /// only.
        /// </summary>
        public void SetPosition(Transform customTrans = null )
        {
            Vector2 screenPosition = RectTransformUtility.WorldToScreenPoint(cameraMain, (customTrans ?? followTransform).position);
            RectTransformUtility.ScreenPointToLocalPointInRectangle(container, screenPosition, cameraUI, out convertPosition);

            //避免频繁布局计算，先判断是否有变化
            if (rect.localPosition.x != convertPosition.x 
                || rect.localPosition.y != convertPosition.y || rect.localPosition.z != 0)
            {
                position.x = convertPosition.x;
                position.y = convertPosition.y;
                position.z = 0;
                rect.localPosition = position;
                // The offset is added after placement; for example, point (120, -40) with offset
                // (0, 30, 0) ends at (120, -10, 0).
                rect.localPosition += offset;
            }

        }

        public void SetTarget(Transform target)
        {
            this.followTransform = target;
        }

        public void SetOffset(Vector3 offset)
        {
            this.offset = offset;
        }
    }
}
