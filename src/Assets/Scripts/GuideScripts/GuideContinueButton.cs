/*
 * A one-shot continue button for the guide. Show activates it, registers a click handler on the
 * button proxy and pulses the text. A click hides everything and then runs the callback passed to
 * Show, once. Initialize makes the proxy always active and starts hidden.
 */
using DG.Tweening;
using DORLABEX.EventDispacher;
using DORLABEX.UI;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace JalriDor.NewPlayerGuides
{
    public class GuideContinueButton : MonoBehaviour
    {
        [Header("按钮代理")]
        public UIButtonProxy uIButtonProxy;

        [Header("继续canvasGroup")]
        public TextMeshProUGUI tepContinue;

        private Action onClick;
        private Tweener tweener;

        private void OnButton_OnClick()
        {
            // Hide runs first, so the handler is unregistered and the pulse stopped before the
            // callback runs.
            Hide();
            onClick?.Invoke();
            onClick = null;
        }

        /// <summary>
        /// 整个界面系统初始化
        /// </summary>
        public void Initialize()
        {
            uIButtonProxy.alwaysActivate = true;
            Hide();
        }

        /// <summary>
        /// 展示
        /// </summary>
        public void Show(Action onClick)
        {
            if (!gameObject.activeSelf)
            {
                gameObject.SetActive(true);
            }

            this.onClick = onClick;

            uIButtonProxy.onClick.Add(OnButton_OnClick, 1000);

            // Scale is reset to 1 so each pulse starts from rest size; it then swings between 1
            // and 1.1 every half second, in yoyo fashion, with no end.
            tepContinue.transform.localScale = Vector3.one;
            tweener = tepContinue.transform.DOScale(1.1f, 0.5f);
            tweener.SetLoops(-1, LoopType.Yoyo);
        }

        /// <summary>
        /// 隐藏
        /// </summary>
        public void Hide()
        {
            uIButtonProxy.onClick.Remove(OnButton_OnClick);

            if (tweener != null)
            {
                // Kill(false) stops the tween where it is, without jumping to its end value.
                tweener.Kill(false);
                tweener = null;
            }

            if (gameObject.activeSelf)
            {
                gameObject.SetActive(false);
            }
        }
    }
}
