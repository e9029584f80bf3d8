/*
 * Shows an unlock button that follows a 3D target and displays either a price or a free marker.
 * Initialize stores the cost and callback, picks the price or free view, subscribes to user info
 * updates and button clicks, and checks affordability at once. Every later user info update
 * rechecks it. Pressing the button runs the unlock callback, removes both subscriptions, moves the
 * object to schedule.outWindowPosition, deactivates it and calls Push on it.
 */
using System;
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
  /// 浮动提示解锁按钮
  /// </summary>
  public class FloatingTipsBtnUnlock : UIFollow3D
  {
    #region 暴露字段
    [Header("价格根节点")]
    public GameObject priceRoot;
    [Header("免费文本根节点")]
    public GameObject freeRoot;

    [Header("价格文本")]
    public TextMeshProUGUI tmpPrice;

    [Header("解锁按钮")]
    public UIButtonProxy uIButtonProxy;
    #endregion

    #region 私有变量

    private FloatingTipsSchedule schedule;

    private HugeNum cost;
    private HugeNum zeroCost;
    private Action onUnlock;
    private bool isFree;
    private bool isCanUnlock;

    #endregion

    #region 生命周期
    private void OnDisable()
    {
      // Removes the user info listener however the object gets disabled; the null check lets this
      // run when UserController.Instance is gone.
      UserController.Instance?.onUserInfoUpdate.Remove(OnEvent_UserInfoUpdate);
    }
    #endregion

    #region 公共函数
    public void Initialize(FloatingTipsSchedule schedule, HugeNum cost, Action onUnlock, Action<FloatingTipsBtnUnlock> onBinding)
    {
      this.schedule = schedule;

      this.cost = cost;
      this.onUnlock = onUnlock;
      onBinding?.Invoke(this);

      gameObject.SetActive(true);

      zeroCost = new HugeNum(0);
      // A cost equal to HugeNum 0 turns on freeRoot and hides priceRoot, though the price text is
      // still written.
      isFree = cost == zeroCost;
      priceRoot.SetActive(!isFree);
      freeRoot.SetActive(isFree);
      tmpPrice.text = cost.ToString();

      UserController.Instance.onUserInfoUpdate.Add(OnEvent_UserInfoUpdate);
      uIButtonProxy.button.onClick.AddListener(OnButton_Unlock);

      CheckIsCanUnlock();
    }


    #endregion

    #region 私有方法
    private void CheckIsCanUnlock()
    {

      isCanUnlock = UserController.Instance.CanConsumeChips(cost, false);

      if (isCanUnlock)
      {
        uIButtonProxy.individControl.dontInteract.UndoAll();
      }
      else
      {
        uIButtonProxy.individControl.dontInteract.Do();
      }
    }

    private void OnEvent_UserInfoUpdate(TemplateUserInfo userInfo)
    {
      CheckIsCanUnlock();
    }

    private void OnButton_Unlock()
    {

      // This handler deducts no chips itself; only onUnlock runs before teardown.
      onUnlock?.Invoke();
      uIButtonProxy.button.onClick.RemoveListener(OnButton_Unlock);
      gameObject.transform.position = schedule.outWindowPosition;
      UserController.Instance.onUserInfoUpdate.Remove(OnEvent_UserInfoUpdate);
      gameObject.SetActive(false);
      gameObject.Push();
    }
    #endregion
  }
}
