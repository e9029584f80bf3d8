/*
 * Shows a text bubble that sizes itself to its message, pops in, waits, fades out and then removes
 * itself. Initialize stores the message and display time, starts the bubble at zero scale and
 * alpha, and runs a coroutine that measures the text over one or two frames before building the
 * animation. Disabling kills any tweens on the transform and canvas group.
 */
using System.Collections;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace JalriDor.UIs
{
  /// <summary>
  /// 消息面板
  /// </summary>
  public class FloatingTipsMessage : UIFollow3D
  {
    #region 暴露字段
    [Header("等待时间")]
    public float waitDuration = 3f;

    [Header("最大宽度")]
    public float maxWidth = 200f;

    [Header("最大高度")]
    public float maxHeight = 200f;

    [Header("表情文本")]
    public TextMeshProUGUI textMeshProUGUI;

    [Header("渐变")]
    public CanvasGroup canvasGroup;

    [Header("布局元素")]
    public LayoutElement layoutElement;
    #endregion


    #region 私有变量
    private string prefix = "<sprite index={0}>";
    private FloatingTipsSchedule schedule;
    private string message;


    #endregion

    #region 生命周期
    private void OnDisable()
    {
      transform.DOKill();
      canvasGroup.DOKill();
    }
    #endregion

    #region 公共函数
    public void Initialize(FloatingTipsSchedule schedule, string message, float duration = 3f)
    {
      this.schedule = schedule;
      this.message = message;
      // Overwrites the inspector value, so each call sets its own wait, 3 s by default.
      waitDuration = duration;

      gameObject.SetActive(true);

      canvasGroup.alpha = 0;
      transform.localScale = Vector3.zero;

      StartCoroutine(CoroutineShow());
    }

    private IEnumerator CoroutineShow()
    {

      //设置大小
      layoutElement.preferredWidth = -1f;
      layoutElement.preferredHeight = -1f;
      textMeshProUGUI.enableAutoSizing = false;
      textMeshProUGUI.text = message;
      // Waits a frame so the layout takes in the new text before its size is read.
      yield return null;

      //调整宽度
      if (textMeshProUGUI.rectTransform.rect.width >= maxWidth)
      {
        // For example, with maxWidth 200 and a 260-wide text, width is capped at 200, and another
        // frame lets the text wrap and grow taller before the height check.
        layoutElement.preferredWidth = maxWidth;
        yield return null;
      }

      //调整高度
      if (textMeshProUGUI.rectTransform.rect.height >= maxHeight)
      {
        // Auto-sizing shrinks the font so the text fits inside the capped height.
        layoutElement.preferredHeight = maxHeight;
        textMeshProUGUI.enableAutoSizing = true;
      }

      Sequence seq = DOTween.Sequence();
      seq.Append(transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack));
      seq.Join(canvasGroup.DOFade(1, 0.5f));
      seq.AppendInterval(waitDuration);
      seq.Append(transform.DOScale(Vector3.zero, 0.5f));
      seq.Join(canvasGroup.DOFade(0, 0.5f));
      // With defaults this runs 4 s after the start: 0.5 s in, 3 s wait, 0.5 s out.
      seq.AppendCallback(() =>
      {
        this.transform.position = schedule.outWindowPosition;
        this.gameObject.SetActive(false);
        this.gameObject.Push();
      });
    }



    #endregion

  }
}
