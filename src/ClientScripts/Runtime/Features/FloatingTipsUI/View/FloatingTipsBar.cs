/*
 * Shows a follow-target bar with a tinted icon, a number text and an optional progress bar.
 * Initialize runs the binding callback, hides the progress bar and fills every view from Info
 * through UpdateInfo, so the bar stays hidden until ShowBar. The update methods each change one
 * value and return this so calls can chain, for example bar.ShowBar(10, 10).UpdateValue(9). Hide
 * moves the object to schedule.outWindowPosition, deactivates it and calls Push on it.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace JalriDor.UIs
{
  /// <summary>
  /// 浮动提示条  
  /// </summary>
  public class FloatingTipsBar : UIFollow3D
  {
    #region 暴露字段
    [Header("进度条")]
    public ProgressBar progressBar;

    [Header("剩余时间")]
    public TextMeshProUGUI leftTime;

    [Header("图标背景")]
    public Image imageIconBg;

    [Header("图标")]
    public Image imageIcon;
    #endregion

    #region 公有变量
    public struct Info
    {
      public float maxValue;
      public float value;
      public Action<FloatingTipsBar> onBinding;
      public Sprite cookbookTypeIcon;
      public Color barColor;
      public int orderCount;
    }
    #endregion

    #region 私有字段
    private FloatingTipsSchedule schedule;
    Info info;
    #endregion

    #region 公共函数
    public void Initialize(FloatingTipsSchedule schedule, Info info)
    {
      this.schedule = schedule;
      this.info = info;
      this.info.onBinding?.Invoke(this);
      gameObject.SetActive(true);
      // The progress bar starts hidden on every Initialize, including on reused instances;
      // UpdateInfo sets its values but only ShowBar shows it.
      progressBar.gameObject.SetActive(false);
      UpdateInfo(info);
    }

    public FloatingTipsBar UpdateInfo(Info info)
    {
      this.info = info;
      progressBar.SetMaxValue(info.maxValue);
      progressBar.SetValue(info.value);
      // Format 0 rounds to a whole number with no unit, so 7.6 shows 8; UpdateValue writes the
      // same number followed by 秒.
      leftTime.text = $"{info.value:0}";
      imageIconBg.color = info.barColor;
      imageIcon.sprite = info.cookbookTypeIcon;
      return this;
    }

    /// <summary>
    /// 显示进度条
    /// </summary>
    /// <param name="maxValue"></param>
    /// <param name="value"></param>
    /// <returns></returns>
    public FloatingTipsBar ShowBar(float maxValue, float value)
    {
      info.maxValue = maxValue;
      info.value = value;
      progressBar.gameObject.SetActive(true);
      progressBar.SetMaxValue(maxValue);
      progressBar.SetValue(value);
      return this;
    }

    /// <summary>
    /// 隐藏进度条
    /// </summary>
    /// <returns></returns>
    public FloatingTipsBar HideBar()
    {
      // HideBar leaves info.maxValue and info.value unchanged.
      progressBar.gameObject.SetActive(false);
      return this;
    }

    /// <summary>
    /// 更新进度条最大值
    /// </summary>
    /// <param name="maxValue"></param>
    /// <returns></returns>
    public FloatingTipsBar UpdateMaxValue(float maxValue)
    {
      info.maxValue = maxValue;
      progressBar.SetMaxValue(info.maxValue);
      return this;
    }

    /// <summary>
    /// 更新进度条值
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    public FloatingTipsBar UpdateValue(float value)
    {
      info.value = value;
      progressBar.SetValue(value);
      leftTime.text = $"{value:0}秒";
      return this;
    }

    public FloatingTipsBar UpdateOrderCount(int count)
    {
      // The count is stored in info only; nothing on screen shows it.
      info.orderCount = count;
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
