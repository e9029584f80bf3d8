/*
 * Shows a follow-target progress bar in a solid colour taken from Info. Initialize runs the
 * binding callback, sets the bar's colour, maximum and value, and activates the object.
 * UpdateMaxValue and UpdateValue each change one value and return this for chaining. Hide moves
 * the object to schedule.outWindowPosition, deactivates it and calls Push on it.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace JalriDor.UIs
{
  /// <summary>
  /// 顾客吃棍饭桌子
  /// </summary>
  public class FloatingTipsCustomerEatBar : UIFollow3D
  {
    #region 暴露字段
    [Header("进度条")]
    public ProgressBar progressBar;

    [Header("图标")]
    public Image imageIcon;
    #endregion

    #region 公有变量
    public struct Info
    {
      public float maxValue;
      public float value;
      public Sprite cookbookTypeIcon;
      public Color barColor;
      public Action<FloatingTipsCustomerEatBar> onBinding;
    }
    #endregion

    #region 私有变量
    FloatingTipsSchedule schedule;
    Info info;
    /// <summary>
    /// One key, reused on every Initialize.
    /// </summary>
    GradientColorKey[] gradientColorKeys = new GradientColorKey[1];
    #endregion

    #region 公共函数
    public void Initialize(FloatingTipsSchedule schedule, Info info)
    {
      this.schedule = schedule;
      this.info = info;

      info.onBinding?.Invoke(this);
      gradientColorKeys[0].color = info.barColor;
      // A single colour key makes the gradient that one colour along its whole range; the alpha
      // keys are left as they were.
      progressBar.gradient.colorKeys = gradientColorKeys;
      progressBar.SetMaxValue(info.maxValue);
      progressBar.SetValue(info.value);
      gameObject.SetActive(true);
    }

    /// <summary>
    /// 更新最大值
    /// </summary>
    /// <param name="maxValue"></param>
    public FloatingTipsCustomerEatBar UpdateMaxValue(float maxValue)
    {
      info.maxValue = maxValue;
      progressBar.SetMaxValue(info.maxValue);
      return this;
    }

    /// <summary>
    /// 设置进度条的值
    /// </summary>
    /// <param name="value"></param>
    public FloatingTipsCustomerEatBar UpdateValue(float value)
    {
      info.value = value;
      progressBar.SetValue(value);
      return this;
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
