/*
 * Shows a buy prompt that follows a 3D target, with a price or custom label, and keeps its button
 * interactable only while the user can afford the cost. Init stores the schedule and Info, runs
 * the binding callback, sets the label, plays a pop-in scale, then checks affordability and
 * subscribes to button clicks, user info updates and scene loads. A click runs the caller's
 * callback and deducts the cost. It then drops every subscription, deactivates the object and
 * calls Push on it.
 */
using System;
using DG.Tweening;
using DORLABEX.Math;
using DORLABEX.UI;
using DORLABEX.Util;
using JalriDor.Controllers;
using JalriDor.DataTemplates;
using TMPro;
using UnityEngine;

namespace JalriDor.UIs
{
  /// <summary>
  /// 购买桌子提示面板
  /// </summary>
  public class FloatingBtnBuyTable : UIFollow3D
  {
    #region 暴露字段
    /// <summary>
    /// 购买按钮
    /// </summary>
    public UIButtonProxy m_BuyBtn;

    public TextMeshProUGUI m_CostTxt;
    public GameObject m_BtnOverlay;
    #endregion

    #region 公有变量
    public struct Info
    {
      /// <summary>
      /// 花费的多少
      /// </summary>
      public HugeNum cost;

      /// <summary>
      /// 覆盖cost的购买按钮文本
      /// </summary>
      public string btnLabel;

      /// <summary>
      /// 按钮的点击回调
      /// </summary>
      public Action onClick;

      /// <summary>
      /// 绑定回调
      /// </summary>
      public Action<FloatingBtnBuyTable> onBinding;
    }
    #endregion

    #region 私有变量
    private FloatingTipsSchedule schedule;
    /// <summary>
    /// Copy of the struct passed to Init; the click handler reads cost and onClick from it.
    /// </summary>
    private Info info;
    private bool isCanBuy;
    #endregion

    #region 公共函数
    public void Init(FloatingTipsSchedule schedule, Info info)
    {
      this.schedule = schedule;
      this.info = info;

      info.onBinding?.Invoke(this);

      // A non-empty btnLabel replaces the price text; for example, btnLabel null or "" shows
      // cost.ToString().
      if (string.IsNullOrEmpty(info.btnLabel))
      {
        m_CostTxt.text = info.cost.ToString();
      }
      else
      {
        m_CostTxt.text = info.btnLabel;
      }
      // Scales from 0 to 1 over 0.5 s with an overshooting ease.
      transform.DOScale(1f, 0.5f).From(0f).SetEase(Ease.OutBack);
      gameObject.SetActive(true);

      SetBuyBtnState();
      AddEvent();
    }
    #endregion

    #region 私有函数
    private void AddEvent()
    {
      m_BuyBtn.button.onClick.AddListener(OnBuyBtnClick);
      UserController.Instance.onUserInfoUpdate.Add(SetBuyBtnState);
      // Hooking scene loads removes these listeners when a scene loads, even if the button was
      // never pressed.
      GameController.Instance.OnSceneLoad.Add(RemoveFloatingEvent);
    }

    /// <summary>
    /// 移除事件监听
    /// </summary>
    private void RemoveFloatingEvent(string sceneName = null)
    {
      m_BuyBtn.button.onClick.RemoveAllListeners();
      UserController.Instance.onUserInfoUpdate.Remove(SetBuyBtnState);
      GameController.Instance.OnSceneLoad.Remove(RemoveFloatingEvent);
    }

    /// <summary>
    /// 准备购买
    /// </summary>
    private void OnBuyBtnClick()
    {
      info.onClick?.Invoke();

      // The deduction comes after the caller's callback, so onClick runs before chips change.
      UserController.Instance.ConsumeChip(info.cost);//扣除
      RemoveFloatingEvent();
      gameObject.SetActive(false);
      gameObject.Push();
    }

    /// <summary>
    /// 设置购买按钮的状态
    /// </summary>
    private void SetBuyBtnState(TemplateUserInfo userInfo = null)
    {
      // Rechecked on every user info update: dontInteract is applied when chips fall short, and
      // UndoAll lifts it when the cost is affordable.
      isCanBuy = UserController.Instance.CanConsumeChips(info.cost, false);

      if (isCanBuy)
      {
        m_BuyBtn.individControl.dontInteract.UndoAll();
      }
      else
      {
        m_BuyBtn.individControl.dontInteract.Do();
      }
    }
    #endregion
  }
}
