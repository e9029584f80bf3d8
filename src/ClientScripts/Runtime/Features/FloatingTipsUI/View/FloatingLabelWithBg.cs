/*
 * Shows a text label on an image background that follows a 3D target. Initialize runs the binding
 * callback and sets the text, and SetContent changes it later. Hide moves the object to
 * schedule.outWindowPosition, deactivates it and calls Push on it.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace JalriDor.UIs
{
  /// <summary>
  /// 带图片背景的浮动标签
  /// </summary>
  public class FloatingLabelWithBg : UIFollow3D
  {
    #region 暴露字段
    public TextMeshProUGUI m_label;
    public Image imageBg;
    #endregion

    #region 公有变量
    public struct Info
    {
      public string content;
      public Action<FloatingLabelWithBg> onbinding;
      /// <summary>
      /// Only this constructor defaults content to "NULL"; a default Info leaves content null.
      /// </summary>
      public Info(string content = "NULL", Action<FloatingLabelWithBg> onbinding = null)
      {
        this.content = content;
        this.onbinding = onbinding;
      }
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

      info.onbinding?.Invoke(this);
      m_label.text = info.content;
      gameObject.SetActive(true);
    }

    public void SetContent(string content)
    {
      info.content = content;
      m_label.text = info.content;
    }

    public void Hide()
    {
      gameObject.transform.position = schedule.outWindowPosition;
      gameObject.SetActive(false);
      gameObject.Push();
    }
    #endregion
  }
}
