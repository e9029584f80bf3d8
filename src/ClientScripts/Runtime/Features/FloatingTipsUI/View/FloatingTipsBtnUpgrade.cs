/*
 * Shows an upgrade button with its price and level that follows a 3D target, and tints the price
 * when the user's chips fall short. Subscriptions follow the object's active state: OnEnable adds
 * the click and user info listeners, and OnDisable removes them, moves the object to
 * schedule.outWindowPosition and restores the price colour. Initialize records the price text's
 * starting colour, fills the texts and checks affordability before activating. Refresh changes the
 * texts only, and the colour follows on the next user info update.
 */
using System;
using DORLABEX.Math;
using DORLABEX.UI;
using DORLABEX.Util;
using JalriDor.Controllers;
using JalriDor.DataTemplates;
using TMPro;
using UnityEngine;
using DORLABEX.EventDispacher;
using UnityEngine.UI;

namespace JalriDor.UIs
{
  /// <summary>
  /// 浮动提示升级按钮
  /// </summary>
  public class FloatingTipsBtnUpgrade : UIFollow3D
  {
    #region 暴露字段
    [Header("价格文本")]
    public TextMeshProUGUI tmpPrice;
    [Header("等级文本")]
    public TextMeshProUGUI tmpLevel;
    [Header("按钮")]
    public UIButtonProxy uIButtonProxy;

    public Color m_changeColor = Color.red;
    #endregion

    #region 公有变量
    public struct Info
    {
      public HugeNum cost;
      public int lv;
      public Action onUprade;
      public Action<FloatingTipsBtnUpgrade> onBinding;
    }
    #endregion

    #region 私有变量
    private FloatingTipsSchedule schedule;
    Info info;
    Color _originColor;
    #endregion

    #region 生命周期
    protected override void OnEnable()
    {
      base.OnEnable();
      uIButtonProxy.button.onClick.AddListener(OnButton_Upgrade);
      UserController.Instance.onUserInfoUpdate.Add(CheckIsCanBuy);
    }

    private void OnDisable()
    {
      gameObject.transform.position = schedule.outWindowPosition;
      uIButtonProxy.button.onClick.RemoveListener(OnButton_Upgrade);
      UserController.Instance?.onUserInfoUpdate.Remove(CheckIsCanBuy);
      tmpPrice.color = _originColor;
    }
    #endregion

    #region 私有函数
    private void OnButton_Upgrade()
    {
      info.onUprade?.Invoke();
    }
    #endregion

    #region 公共函数
    public void Initialize(FloatingTipsSchedule schedule, Info info)
    {
      this.schedule = schedule;
      this.info = info;
      // Captured before any tint so that OnDisable and CheckIsCanBuy can restore it.
      _originColor = tmpPrice.color;
      info.onBinding?.Invoke(this);
      tmpPrice.text = info.cost.ToString();
      tmpLevel.text = $"Lv.{info.lv}";
      CheckIsCanBuy(UserController.Instance.info);
      gameObject.SetActive(true);
    }

    public void Refresh(Info info)
    {
      this.info = info;
      tmpPrice.text = info.cost.ToString();
      tmpLevel.text = $"Lv.{info.lv}";
    }

    private void CheckIsCanBuy(TemplateUserInfo userInfo = null)
    {
      // Compares the user's chips with the cost; for example, chip 50 against cost 80 gives
      // m_changeColor.
      bool bIsCanBuy = userInfo.chip >= info.cost;
      this.tmpPrice.color = bIsCanBuy ? _originColor : m_changeColor;
    }
    #endregion
  }
}
