/*
 * Shows a coloured background and a wait icon that follow a 3D target. Initialize runs the binding
 * callback, applies the colour and sprite, and activates the object. Hide moves it to
 * schedule.outWindowPosition, deactivates it and calls Push on it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace JalriDor.UIs
{

  /// <summary>
  /// 顾客等待时头顶显示的ui
  /// </summary>
  public class FloatingTipsCustomerWait : UIFollow3D
  {
    #region 暴露字段
    [Header("颜色背景")]
    public Image imageColorBg;

    [Header("菜系等待图标")]
    public Image cookTypeWaitIcon;
    #endregion

    #region 公有变量
    public struct Info
    {
      public Color bgColor;
      public Sprite cookbookTypeWaitIcon;
      public Action<FloatingTipsCustomerWait> onBinding;
    }
    #endregion

    #region 私有变量
    private FloatingTipsSchedule schedule;
    Info info;
    #endregion

    #region 公共函数
    public void Initialize(FloatingTipsSchedule schedule, Info info)
    {
      this.schedule = schedule;
      this.info = info;

      info.onBinding?.Invoke(this);
      imageColorBg.color = info.bgColor;
      cookTypeWaitIcon.sprite = info.cookbookTypeWaitIcon;
      gameObject.SetActive(true);
    }

    public void Hide()
    {
      transform.position = schedule.outWindowPosition;
      gameObject.SetActive(false);
      gameObject.Push();
    }
    #endregion
  }
}
