/*
 * A pointing finger placed at a local position on its parent. The quadrant that position falls in
 * picks its rotation. A start point offset diagonally back toward the center is stored alongside
 * the target point. Both ShowWithPosition overloads activate the object before placing it.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace JalriDor.NewPlayerGuides
{
    public class GuideFinger : MonoBehaviour
    {
        [Header("移动距离")]
        public float moveDis = 30;

        /// <summary>
        /// Quadrant angles in degrees about Vector3.back; left-up is left at 0.
        /// </summary>
        private float leftUPAngle;
        private float leftDownAngle = -90;
        private float rightUpAngle = 90;
        private float rightDownAngle = 180;

        private float rotateAngle;


        /// <summary>
        /// The diagonals are not normalized, so an offset of moveDis along one is moveDis·√2 long
        /// (about 42.4 at 30).
        /// </summary>
        private Vector3 leftUp = Vector3.left + Vector3.up;
        private Vector3 leftDown = Vector3.left + Vector3.down;
        private Vector3 rightUp = Vector3.right + Vector3.up;
        private Vector3 rightDown = Vector3.right + Vector3.down;

        private Vector3 startPos;
        private Vector3 endPos;

        private Sequence sequence;

        private void SetRotationAndMove()
        {
            // x ≤ 0 counts as left and y ≥ 0 as up, so points on an axis go left or up.
            if (transform.localPosition.x <= 0)
            {
                if (transform.localPosition.y >= 0)
                {
                    rotateAngle = leftUPAngle;
                    // The offset points toward the origin: with moveDis 30 at (-200, 150),
                    // startPos is (-170, 120).
                    startPos = transform.localPosition + rightDown * moveDis;
                }
                else
                {
                    rotateAngle = leftDownAngle;
                    startPos = transform.localPosition + rightUp * moveDis;
                }
            }
            else
            {
                if (transform.localPosition.y >= 0)
                {
                    rotateAngle = rightUpAngle;
                    startPos = transform.localPosition + leftDown * moveDis;
                }
                else
                {
                    rotateAngle = rightDownAngle;
                    startPos = transform.localPosition + leftUp * moveDis;
                }
            }
            endPos = transform.localPosition;
            // A rotation about back by an angle equals one about forward by its negative; it is
            // set in world space.
            transform.rotation = Quaternion.AngleAxis(rotateAngle, Vector3.back) * Quaternion.identity;
        }

        /// <summary>
        /// 整个界面系统初始化
        /// </summary>
        public void Initialize()
        {
            Hide();
        }

        /// <summary>
        /// 根据指定位置展示
        /// </summary>
        public void ShowWithPosition(Vector3 position)
        {
            if (!gameObject.activeSelf)
            {
                gameObject.SetActive(true);
            }

            transform.localPosition = position;

            SetRotationAndMove();
        }

        public void ShowWithPosition(float x, float y)
        {
            if (!gameObject.activeSelf)
            {
                gameObject.SetActive(true);
            }

            // Keeps the current z and replaces only x and y.
            Vector3 pos = transform.localPosition;
            pos.x = x;
            pos.y = y;
            transform.localPosition = pos;

            SetRotationAndMove();
        }

        /// <summary>
        /// 隐藏
        /// </summary>
        public void Hide()
        {
            if (gameObject.activeSelf)
            {
                gameObject.SetActive(false);
            }
        }
    }
}
