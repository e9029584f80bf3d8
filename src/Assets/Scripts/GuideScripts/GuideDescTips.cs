/*
 * A guide text bubble that sizes itself to its text and then types the text out. Show places it
 * above or below a given height and, if not already showing, activates it and starts
 * CoroutineShow. That coroutine lets the layout group and size fitter fit the full text, caps the
 * width at maxWidth, freezes the size and plays the typing tween. Hide stops both the coroutine
 * and the tween. Initialize must run first, since it caches the RectTransform that Show uses.
 */
using DG.Tweening;
using System;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace JalriDor.NewPlayerGuides
{
    public class GuideDescTips : MonoBehaviour
    {
        [Header("横向流式布局")]
        public HorizontalLayoutGroup horizontalLayoutGroup;

        [Header("自动尺寸")]
        public ContentSizeFitter contentSizeFitter;

        [Header("布局元素")]
        public LayoutElement layoutElement;

        [Header("内容文本")]
        public TextMeshProUGUI tmpContent;

        [Header("文本显示的速度")]
        public float textShowSpeed = 40;

        [Header("文本尺寸")]
        public float maxWidth;
        public float maxHeight;

        [Header("偏移量")]
        public Vector3 offset = new Vector3(0, 100, 0);

        private Coroutine coroutine;

        private RectTransform rectTransform;

        private bool isShow;

        private IEnumerator CoroutineShow(string content, Action onFinish = null)
        {
            // The bubble is hidden at scale 0 while the layout settles; preferred sizes of -1
            // leave the LayoutElement unset, so the text takes its natural size.
            gameObject.transform.localScale = Vector3.zero;
            layoutElement.preferredWidth = -1;
            layoutElement.preferredHeight = -1;

            horizontalLayoutGroup.enabled = true;
            contentSizeFitter.enabled = true;
            tmpContent.enableAutoSizing = false;
            tmpContent.text = content;

            // Waits one frame so the layout has measured the full text.
            yield return null;

            if (tmpContent.rectTransform.rect.width >= maxWidth)
            {
                // Capping the preferred width makes the text wrap; one more frame lets the height
                // follow.
                layoutElement.preferredWidth = maxWidth;
                yield return null;
            }

            // Turning layout off freezes the size measured for the whole text, so the bubble does
            // not grow as characters appear.
            horizontalLayoutGroup.enabled = false;
            contentSizeFitter.enabled = false;
            gameObject.transform.localScale = Vector3.one;

            coroutine = null;

            tmpContent.text = "";

            // Speed-based, so textShowSpeed is characters per second: 80 characters at 40 take 2
            // seconds. onFinish runs when typing ends.
            tmpContent.DOText(content, textShowSpeed, true, ScrambleMode.None)
                       .SetEase(Ease.Linear)
                       .SetSpeedBased(true)
                       .OnComplete(() =>
                       {
                           onFinish?.Invoke();
                       });
        }

        public void Initialize()
        {
            rectTransform = transform as RectTransform;

            // isShow is set true so Hide passes its guard and really deactivates.
            isShow = true;
            Hide();
        }

        public void Show(string content, Vector3 position, Action onFinish = null)
        {
            // For y ≥ 0 the pivot is the top edge and the bubble sits offset below the point;
            // otherwise the pivot is the bottom edge and the bubble sits offset above. With y 300
            // and the default offset it lands at (0, 200). x is always 0.
            if (position.y >= 0)
            {
                rectTransform.pivot = new Vector2(0.5f, 1);
                gameObject.transform.localPosition = new Vector3(0, position.y, 0) - offset;
            }
            else
            {
                rectTransform.pivot = new Vector2(0.5f, 0);
                gameObject.transform.localPosition = new Vector3(0, position.y, 0) + offset;
            }

            // Position updates even while showing, but content and callback are ignored until
            // Hide.
            if (isShow) return;
            isShow = true;
            gameObject.SetActive(true);

            if (coroutine != null)
            {
                StopCoroutine(coroutine);
                coroutine = null;

            }

            // The object is activated before StartCoroutine, which needs an active object.
            coroutine = StartCoroutine(CoroutineShow(content, onFinish));
        }

        public void Show(float x, float y, string content, Action onFinish = null)
        {
            if (y >= 0)
            {
                rectTransform.pivot = new Vector2(0.5f, 1);
                gameObject.transform.localPosition = new Vector3(0, y, 0) - offset;
            }
            else
            {
                rectTransform.pivot = new Vector2(0.5f, 0);
                gameObject.transform.localPosition = new Vector3(0, y, 0) + offset;
            }

            if (isShow) return;
            isShow = true;

            if (coroutine != null)
            {
                StopCoroutine(coroutine);
                coroutine = null;
            }

            gameObject.SetActive(true);
            coroutine = StartCoroutine(CoroutineShow(content, onFinish));
        }

        public void Hide()
        {
            if (!isShow) return;
            isShow = false;

            if (coroutine != null)
            {
                StopCoroutine(coroutine);
                coroutine = null;
            }

            // Killing the text tween without completing it keeps onFinish from running.
            tmpContent.DOKill();
            gameObject.SetActive(false);
        }
    }
}
