/*
 * Shows a recipe-type icon above a 3D target that plays an entrance animation and, when tapped,
 * runs the order callback. Initialize runs the binding callback first, then stores state, colours
 * the background, sets the icon, rebinds the button and calls DoEnter. DoExit clears the callback
 * and the button listener and stops following. After a squash, rise and fade animation it moves
 * the object to schedule.outWindowPosition, deactivates it and calls Push on it.
 */
using System;
using DG.Tweening;
using DORLABEX.EventDispacher;
using DORLABEX.UI;
using JalriDor.Controllers;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace JalriDor.UIs
{

  /// <summary>
  /// 浮动提示菜谱类型图标
  /// </summary>
  public class FloatingTipsCookIcon : UIFollow3D
  {
    #region 暴露字段
    /// <summary>
    /// 背景图
    /// </summary>
    [Header("背景图")]
    public Image imageBg;
    /// <summary>
    /// 菜谱类型图标
    /// </summary>
    [Header("图标Image")]
    public Image imageIcon;

    /// <summary>
    /// 渐变
    /// </summary>
    [Header("渐变")]
    public CanvasGroup canvasGroup;

    /// <summary>
    /// 按钮
    /// </summary>
    [Header("按钮")]
    public UIButtonProxy buttonIcon;

    /// <summary>
    /// 是否是新菜
    /// </summary>
    [Header("新菜标识")]
    public GameObject newCookTag;
    #endregion

    #region 公有变量
    public struct Info
    {
      public Action<FloatingTipsCookIcon> onBinding;
      public Action onPlaceOrder;
      public Color outlineColor;
      public Sprite cookbookTypeIcon;
    }
    #endregion

    #region 私有变量
    private FloatingTipsSchedule schedule;
    Info info;
    #endregion

    #region 公共函数
    public void Initialize(FloatingTipsSchedule schedule, Info info)
    {
      // The binding callback runs before schedule and info are stored.
      info.onBinding?.Invoke(this);
      this.schedule = schedule;
      this.info = info;

      imageBg.color = info.outlineColor;
      imageIcon.sprite = info.cookbookTypeIcon;

      // Clearing first keeps a reused instance from holding more than one listener.
      buttonIcon.onClick.RemoveAll();
      buttonIcon.onClick.Add(OnButton_Exit);

      DoEnter();
    }

    public void DoEnter()
    {
      canvasGroup.alpha = 0;
      transform.localScale = Vector3.zero;
      this.gameObject.SetActive(true);
      Sequence seq = DOTween.Sequence();
      seq.Append(transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack));
      seq.Join(canvasGroup.DOFade(1, 0.5f));
    }

    /// <summary>
    /// 点击后的退出逻辑
    /// </summary>
    public void DoExit()
    {
      // With the callback and listener cleared, taps during the exit animation do nothing.
      info.onPlaceOrder = null;
      followTransform = null;
      buttonIcon.onClick.Remove(OnButton_Exit);
      Sequence seq = DOTween.Sequence();
      seq.Append(transform.DOScale(new Vector3(1.25f, 0.85f, 1), 0.2f).SetEase(Ease.InBack));
      seq.Append(transform.DOScale(1, 0.3f).SetEase(Ease.OutBack));
      seq.Join(transform.DOLocalMove(Vector3.up * 70f, 0.5f).SetRelative().SetEase(Ease.OutQuad));
      seq.Join(canvasGroup.DOFade(0, 0.6f).SetEase(Ease.OutSine));
      // Runs at 0.8 s: the 0.2 s squash, followed by the 0.6 s fade, which the 0.3 s scale and 0.5
      // s rise are joined with.
      seq.AppendCallback(() =>
      {
        this.transform.position = schedule.outWindowPosition;
        this.gameObject.SetActive(false);
        this.gameObject.Push();
      });
    }
    #endregion

    #region 私有函数
    private void OnButton_Exit()
    {
      info.onPlaceOrder?.Invoke();
    }
    #endregion
  }
}
