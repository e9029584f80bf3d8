/*
 * Spawns floating tips over world objects. While enabled, it subscribes handlers to creation
 * events on GameController and GlobalEvent. Most handlers take a pooled instance of the matching
 * prefab under its own container, initialise it with this scheduler and the event's data, and hand
 * it the target transform. Fault feedback is the exception: it reuses one fixed FloatingFault
 * instead of the pool. OnDisable detaches the same handlers.
 */
using DORLABEX.EventDispacher;
using DORLABEX.Math;
using JalriDor.Controllers;
using System;
using UnityEngine;

namespace JalriDor.UIs
{
    public class FloatingTipsSchedule : MonoBehaviour
    {
        #region 引用声明变量
        /// <summary>
        /// Each prefab pairs with the container of the same kind below, and a handler passes both
        /// to MonoPool.Allocate. Adding a tip kind therefore needs a prefab, a container, an event
        /// subscription and its removal.
        /// </summary>
        [Header("预制体")]
        [Tooltip("进度浮动提示预制体")]
        public GameObject barFloatingTipPrefab;
        [Tooltip("桌椅购买按钮")]
        public GameObject buyTableBtnPrefab;
        [Tooltip("消息提示条预制体")]
        public GameObject messageFloatingTipPrefab;
        [Tooltip("菜谱提示预制体")]
        public GameObject iconFloatingTipPrefab;
        /// <summary>
        /// A single scene instance, not a prefab; ActiveFaultIcon retargets and reinitialises it
        /// each time.
        /// </summary>
        [Tooltip("捕鱼错误提示")]
        public FloatingFault m_floatingFault;
        [Tooltip("解锁按钮提示")]
        public GameObject floatingTipsBtnUnlockPrefab;
        [Tooltip("升级按钮提示")]
        public GameObject floatingTipsBtnUpgradePrefab;
        [Tooltip("文本浮动")]
        public GameObject labelFloating;
        [Tooltip("顾客吃饭进度条")]
        public GameObject floatingTipsCustomerEatBarPrefab;
        [Tooltip("顾客等待提示")]
        public GameObject floatingTipsCustomerWaitPrefab;
        [Tooltip("静态提示条")]
        public GameObject floatingLabelWithBgPrefab;
        [Tooltip("飞动图标")]
        public GameObject floatingFlyIcon;
        [HideInInspector]
        public Vector3 outWindowPosition = new Vector3(2000, 2000, 0);

        [Header("浮动提示条容器")]
        [Tooltip("捕鱼错误提示条容器")]
        public Transform contentFaultFloating;
        [Tooltip("消息提示条容器")]
        public Transform contentBubbleMessage;
        [Tooltip("点菜提示容器")]
        public Transform contentBublleCookIcon;
        [Tooltip("浮动进度条容器")]
        public Transform contentFloatingBar;
        [Tooltip("购买餐桌按钮容器")]
        public Transform contentBtnBuyTbale;
        [Tooltip("解锁按钮容器")]
        public Transform contentBtnUnlock;
        [Tooltip("升级按钮容器")]
        public Transform contentBtnUpgrade;
        [Tooltip("文本浮动容器")]
        public Transform contentLabelFloating;
        [Tooltip("顾客吃饭进度条容器")]
        public Transform contentCustomerEatBar;
        [Tooltip("顾客等待提示容器")]
        public Transform contentCustomerWait;
        [Tooltip("静态提示条")]
        public Transform contentFloatingLabelWithBg;
        [Tooltip("飞动图标")]
        public Transform contentFloatingFlyIcon;
        #endregion

        /// <summary>
        /// GameController.Instance must exist when this enables. All twelve subscriptions pass 1000
        /// as the second argument, and each has a matching Remove in OnDisable, so a new event
        /// added here needs both.
        /// </summary>
        private void OnEnable()
        {
            //进度条浮动提示
            GameController.Instance.onGameBarCreateFT.Add(OnCreateBarFT, 1000);
            //消息提示条
            GameController.Instance.onCreateMessageFT.Add(OnCreateMessageFT, 1000);
            //点菜提示
            GameController.Instance.onCreateCookIconFT.Add(OnCreateCookIconFT, 1000);
            //解锁按钮提示
            GameController.Instance.onCreateBtnUnlockFT.Add(OnCreateBtnUnlockFT, 1000);
            //升级按钮
            GameController.Instance.onCreateBtnUpgradeFT.Add(OnCreateBtnUpgradeFT, 1000);
            //文本浮动
            GameController.Instance.onCreateFloatingLabelFT.Add(OnCreateFloatingLabelFT, 1000);
            //顾客吃饭
            GameController.Instance.onCreateCusomterEatBarFT.Add(OnCreateCustomerEatBarFT, 1000);
            //顾客等待进度条
            GameController.Instance.onCreateCustomerWaitFT.Add(OnCreateCustomerWaitFT, 1000);
            //静态图标
            GameController.Instance.onCreateLabelWithBgFT.Add(OnCreateLabelWithBgFT, 1000);
            //飞动图标
            GameController.Instance.onCreateFlyIconFT.Add(OnCreateFlyIconFT, 1000);

            //餐桌购买提示
            GlobalEvent.onBuyTableBtnCreateFT.Add(OnCreateBuyTableBtn, 1000);
            GlobalEvent.Signal_ActiveFaultIcon.Add(ActiveFaultIcon,1000);

        }

        /// <summary>
        /// Removes the same twelve handlers by delegate, so GameController.Instance must still
        /// exist when this disables.
        /// </summary>
        private void OnDisable()
        {
            GameController.Instance.onGameBarCreateFT.Remove(OnCreateBarFT);
            GameController.Instance.onCreateMessageFT.Remove(OnCreateMessageFT);
            GameController.Instance.onCreateCookIconFT.Remove(OnCreateCookIconFT);
            GameController.Instance.onCreateBtnUnlockFT.Remove(OnCreateBtnUnlockFT);
            GameController.Instance.onCreateBtnUpgradeFT.Remove(OnCreateBtnUpgradeFT);
            GameController.Instance.onCreateFloatingLabelFT.Remove(OnCreateFloatingLabelFT);
            GameController.Instance.onCreateCusomterEatBarFT.Remove(OnCreateCustomerEatBarFT);
            GameController.Instance.onCreateCustomerWaitFT.Remove(OnCreateCustomerWaitFT);
            GameController.Instance.onCreateLabelWithBgFT.Remove(OnCreateLabelWithBgFT);
            GameController.Instance.onCreateFlyIconFT.Remove(OnCreateFlyIconFT);

            GlobalEvent.onBuyTableBtnCreateFT.Remove(OnCreateBuyTableBtn);
            GlobalEvent.Signal_ActiveFaultIcon.Remove(ActiveFaultIcon);
        }

        /// <summary>
        /// Calls SetTarget before Init on the one shared fault tip, so a new signal replaces
        /// whatever target it followed before.
        /// </summary>
        private void ActiveFaultIcon(Transform trans, bool isFault)
        {
            m_floatingFault.SetTarget(trans);
            m_floatingFault.Init(isFault);
        }

        /// <summary>
        /// Allocates from MonoPool with the prefab and its container, so tips of this kind land
        /// under that container; the same pattern repeats in the handlers below.
        /// </summary>
        private void OnCreateBarFT(Transform target, FloatingTipsBar.Info info)
        {
            FloatingTipsBar ft = MonoPool.Allocate<FloatingTipsBar>(barFloatingTipPrefab, contentFloatingBar);
            ft.Initialize(this, info);
            ft.SetTarget(target);
        }

        /// <summary>
        /// Reached through GlobalEvent rather than GameController, and its tip type exposes Init
        /// instead of Initialize.
        /// </summary>
        private void OnCreateBuyTableBtn(Transform target, FloatingBtnBuyTable.Info info)
        {
            FloatingBtnBuyTable ft = MonoPool.Allocate<FloatingBtnBuyTable>(buyTableBtnPrefab, contentBtnBuyTbale);
            ft.Init(this, info);
            ft.SetTarget(target);
        }

        /// <summary>
        /// The message text and its duration go straight to the tip; no Info object is involved.
        /// </summary>
        private void OnCreateMessageFT(Transform target, string message, float duration)
        {
            FloatingTipsMessage ft = MonoPool.Allocate<FloatingTipsMessage>(messageFloatingTipPrefab, contentBubbleMessage);
            ft.Initialize(this, message, duration);
            ft.SetTarget(target);
        }

        private void OnCreateCookIconFT(Transform target, FloatingTipsCookIcon.Info info)
        {
            FloatingTipsCookIcon ft = MonoPool.Allocate<FloatingTipsCookIcon>(iconFloatingTipPrefab, contentBublleCookIcon);
            ft.Initialize(this, info);
            ft.SetTarget(target);
        }

        /// <summary>
        /// cost, onUnlock and onBinding are forwarded unchanged; onBinding is typed to receive the
        /// created FloatingTipsBtnUnlock.
        /// </summary>
        private void OnCreateBtnUnlockFT(Transform target, HugeNum cost, Action onUnlock, Action<FloatingTipsBtnUnlock> onBinding)
        {
            FloatingTipsBtnUnlock ft = MonoPool.Allocate<FloatingTipsBtnUnlock>(floatingTipsBtnUnlockPrefab, contentBtnUnlock);
            ft.Initialize(this, cost, onUnlock, onBinding);
            ft.SetTarget(target);
        }

        private void OnCreateBtnUpgradeFT(Transform target, FloatingTipsBtnUpgrade.Info info)
        {
            FloatingTipsBtnUpgrade ft = MonoPool.Allocate<FloatingTipsBtnUpgrade>(floatingTipsBtnUpgradePrefab, contentBtnUpgrade);
            ft.Initialize(this, info);
            ft.SetTarget(target);
        }

        /// <summary>
        /// Here SetTarget runs before Init, the reverse of the other handlers that call SetTarget.
        /// </summary>
        private void OnCreateFloatingLabelFT(Transform target, FloatingLabel.FloatingLabelConf conf)
        {
            FloatingLabel ft = MonoPool.Allocate<FloatingLabel>(labelFloating, contentLabelFloating);
            ft.SetTarget(target);
            ft.Init(conf);
        }

        /// <summary>
        /// Follows the standard allocate, Initialize, SetTarget order with its own Info type and
        /// container, as the wait tip below does.
        /// </summary>
        private void OnCreateCustomerEatBarFT(Transform target, FloatingTipsCustomerEatBar.Info info)
        {
            FloatingTipsCustomerEatBar ft = MonoPool.Allocate<FloatingTipsCustomerEatBar>(floatingTipsCustomerEatBarPrefab, contentCustomerEatBar);
            ft.Initialize(this, info);
            ft.SetTarget(target);
        }
        private void OnCreateCustomerWaitFT(Transform target, FloatingTipsCustomerWait.Info info)
        {
            FloatingTipsCustomerWait ft = MonoPool.Allocate<FloatingTipsCustomerWait>(floatingTipsCustomerWaitPrefab, contentCustomerWait);
            ft.Initialize(this, info);
            ft.SetTarget(target);
        }
        private void OnCreateLabelWithBgFT(Transform target, FloatingLabelWithBg.Info info)
        {
            FloatingLabelWithBg ft = MonoPool.Allocate<FloatingLabelWithBg>(floatingLabelWithBgPrefab, contentFloatingLabelWithBg);
            ft.Initialize(this, info);
            ft.SetTarget(target);
        }

        /// <summary>
        /// No separate SetTarget call: the target goes to Init together with the start position and
        /// the fly settings.
        /// </summary>
        private void OnCreateFlyIconFT(Transform target,Vector3 startPos, FloatingTipsFlyIcon.FlyIconInfo info)
        {
            FloatingTipsFlyIcon ft = MonoPool.Allocate<FloatingTipsFlyIcon>(floatingFlyIcon, contentFloatingFlyIcon);
            ft.Init(target, startPos, info);
        }
    }
}
