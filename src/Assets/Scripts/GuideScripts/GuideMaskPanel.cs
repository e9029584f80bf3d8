/*
 * A dimming overlay with a cut-out, drawn by the mask image's material. Initialize clones the
 * material once and hides the panel. ShowWithRect and ShowWithCircle write the cut-out's centre
 * and size into shader properties, then fade the panel in if it was hidden. Hide stops any running
 * fade and deactivates.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace JalriDor.NewPlayerGuides
{
    public class GuideMaskPanel : MonoBehaviour
    {
        [Header("遮罩")]
        public Image imageMask;

        private Vector4 center = new Vector4(); //中心点

        private Material materialChange;

        private bool isInit;

        private Tweener tweener;

        /// <summary>
        /// Fades from alpha 0 to 0.8 over 0.4 s only when the panel was inactive; when it is
        /// already visible, only the cut-out moves.
        /// </summary>
        private void Show()
        {
            if (!gameObject.activeSelf)
            {
                gameObject.SetActive(true);
                tweener = imageMask.DOFade(0.8f, 0.4f).From(0);
                // Clearing the reference on completion leaves Hide nothing to kill once the fade
                // is done.
                tweener.onComplete = () => { tweener = null; };
            }
        }

        /// <summary>
        /// 整个界面系统初始化
        /// </summary>
        public void Initialize()
        {
            // isInit keeps repeated Initialize calls from cloning the material again; call
            // Initialize before any Show so the writes below land on the clone.
            if (!isInit)
            {
                center = new Vector4();
                // Later SetFloat and SetVector calls go to this copy, not to the material it was
                // copied from.
                imageMask.material = new Material(imageMask.material);
                isInit = true;
            }

            Hide();
        }

        /// <summary>
        /// 根据指定位置展示矩形遮罩
        /// </summary>
        public void ShowWithRect(float x, float y, float width, float height)
        {
            // Only x and y carry the centre; z and w are zeroed each time.
            center.x = x;
            center.y = y;
            center.z = 0;
            center.w = 0;

            imageMask.material.SetFloat("_Width", width);
            imageMask.material.SetFloat("_Height", height);
            imageMask.material.SetFloat("_Ellipse", 18);
            imageMask.material.SetVector("_Center", center);
            imageMask.material.SetFloat("_RoundMode", 1);
            Show();
        }

        /// <summary>
        /// 根据指定位置展示圆形遮罩
        /// </summary>
        public void ShowWithCircle(float x, float y, float radius)
        {
            center.x = x;
            center.y = y;
            center.z = 0;
            center.w = 0;

            // Same shader properties as the rectangle, with the radius in both width and height
            // and a different _Ellipse value.
            imageMask.material.SetFloat("_Width", radius);
            imageMask.material.SetFloat("_Height", radius);
            imageMask.material.SetFloat("_Ellipse", 2.1f);
            imageMask.material.SetVector("_Center", center);
            imageMask.material.SetFloat("_RoundMode", 1);
            Show();
        }

        /// <summary>
        /// 隐藏
        /// </summary>
        public void Hide()
        {
            if (gameObject.activeSelf)
            {
                if (tweener != null)
                {
                    tweener.Kill(false);
                    tweener = null;
                }
                gameObject.SetActive(false);
            }
        }
    }
}
