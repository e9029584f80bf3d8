/*
 * A fishing NPC tied to one CookbookType that queues that type's restaurant orders and hands them
 * to its state machine one at a time. orders and cookbookConfs are parallel queues kept in step:
 * each enqueue, dequeue, rebuild and clear touches both, so position i in one matches position i
 * in the other. Handlers subscribed in OnEnable add incoming orders, swap the on-sale menu, and
 * refresh the unlock and upgrade visuals; OnDisable unsubscribes them and removes the instance
 * from the static seaCatchers list. Initialize must run before the first Update because it builds
 * the state machine and sets user, which conf reads.
 */
using System;
using System.Collections.Generic;
using TMPro;
using DG.Tweening;
using DORLABEX.UI;
using DORLABEX.Util;
using JalriDor.Controllers;
using JalriDor.DataTemplates;
using JalriDor.ScriptTables;
using JalriDor.UIs;
using UnityEngine;
using DORLABEX.Math;

namespace JalriDor.Games
{
    public class SeaCatcher : TouchRayReceiver
    {
        /// <summary>
        /// A shared list of enabled instances, kept current by OnEnable and OnDisable.
        /// </summary>
        public static List<SeaCatcher> seaCatchers = new List<SeaCatcher>();

        [Header("初始化状态")]
        public SeaCatcherStateId initialStateId;

        [Aka]
        [Header("处理食材类型")]
        public CookbookType cookbookType;

        [Header("未完成订单数")]
        public TextMeshPro unfinishOrderCount;

        [Header("动画控制器")]
        public Animator animator;

        [Header("网格对象")]
        public GameObject m_MeshObj;

        [Header("粒子")]
        public GameObject m_zzzFX;

        [Header("忙碌粒子")]
        public GameObject busyFX;

        [Header("鱼竿")]
        public GameObject m_rod;

        [Header("渔船")]
        public FishingBoat fishingBoat;

        [Header("可升级粒子")]
        public GameObject canUpgradeFx;

        #region 变量

        [HideInInspector]
        public SeaCatcherSpawmer spawmer;

        [HideInInspector]
        public SeaCatcherStateMachine stateMachine;

        [HideInInspector]
        public FisherManLevelInfo conf
        {
            get
            {
                return user.GetSeaCatcherInfo(cookbookType);
            }
        }
        /// <summary>
        /// Parallel queues: the menu at each position describes the order at the same position in
        /// orders.
        /// </summary>
        private Queue<RestaurantOrder> orders = new Queue<RestaurantOrder>();
        private Queue<MenuInfo> cookbookConfs = new Queue<MenuInfo>();

        [HideInInspector]
        public UserController user;

        [HideInInspector]
        public Action<SeaCatcher> onRefresh;

        /// <summary>
        /// Set by a peek in TryComplateFishing and reset to null by TryComplateOrder.
        /// </summary>
        [HideInInspector]
        public RestaurantOrder finishOrder;

        [HideInInspector]
        public MenuInfo finishMenuInfo;

        private int actHash = Animator.StringToHash("act");

        private int finishHash = Animator.StringToHash("finish");

        [HideInInspector]
        public Transform fishingPoint;
        [HideInInspector]
        public Transform droppingPoint;

        private FloatingTipsBtnUpgrade btnUpgrade;
        private FloatingTipsBtnUpgrade.Info btnUpgradeInfo;
        private FloatingTipsBar tipsBar;
        private FloatingTipsBar.Info barInfo;
        /// <summary>
        /// Stays false until CheckIsHaveCookBook runs; it gates the upgrade effect and the
        /// visibility of the mesh, collider and boat.
        /// </summary>
        private bool isUnlock;
        #endregion

        #region 生命周期
        private void OnEnable()
        {
            seaCatchers.Add(this);
            GameController.Instance.onGameOrderRefresh.Add(this.OnOrderRefresh);
            MBSingleton<UserController>.Instance.onSeaCatcherUpgrade.Add(OnUpgrade);
            MBSingleton<UserController>.Instance.onUnlockCookbookType.Add(OnEvent_UnlockCookbookType);
            MBSingleton<UserController>.Instance.onUserInfoUpdate.Add(this.OnCheckChefCanUpgrade, 1001);
            GlobalEvent.SetOnSaleMenu.Add(this.OnEvent_SetOnSaleMenu);
        }

        private void Start()
        {

        }

        private void OnDisable()
        {
            seaCatchers.Remove(this);
            GameController.Instance.onGameOrderRefresh.Remove(OnOrderRefresh);
            // The null-conditional calls skip unsubscribing when the UserController instance is
            // null.
            MBSingleton<UserController>.Instance?.onSeaCatcherUpgrade.Remove(OnUpgrade);
            MBSingleton<UserController>.Instance?.onUnlockCookbookType.Remove(OnEvent_UnlockCookbookType);
            MBSingleton<UserController>.Instance?.onUserInfoUpdate.Remove(this.OnCheckChefCanUpgrade);
            GlobalEvent.SetOnSaleMenu.Remove(this.OnEvent_SetOnSaleMenu);
        }

        private void Update()
        {
            // Passes 0 to the state machine on every frame; the state machine is created in
            // Initialize.
            stateMachine.Update(0);
        }
        #endregion

        #region 功能与逻辑
        private void OnEvent_SetOnSaleMenu(MenuInfo menuInfo)
        {
            // Reacts only to menus of this catcher's type. It first refreshes the unlock state,
            // then repoints every queued order at the new menu.
            if(menuInfo != null && menuInfo.cookbookType == this.cookbookType)
            {
                ExtentionFun.CLog("赶海人的在售菜单被更换了！", null);
                CheckIsHaveCookBook();
                RefreshOrdersAtChangeOnsale(menuInfo);
            }
        }

        private void OnCheckChefCanUpgrade(TemplateUserInfo info = null)
        {
            // Defers the check by 0.05 s through a DOTween delayed call instead of running it
            // inside the update handler.
            DOVirtual.DelayedCall(0.05f, ()=> { CheckCanUpgrade(); });
        }

        private void CheckCanUpgrade()
        {
            //获取制作时间用以检测是否可升级
            MenuInfo menuInfo = MBSingleton<UserController>.Instance.GetOnsaleMenuInfo(this.cookbookType);
            // 99 is the fallback when the catcher is locked or no menu is on sale, so the time
            // condition below never blocks on its own in those cases.
            float readyTime = 99;
            if(isUnlock && menuInfo != null)
                readyTime = MBSingleton<UserController>.Instance.GetSeaCatcherReadyTime(conf.fishingAbility, menuInfo.difficulty);
            
            ExtentionFun.CLog(cookbookType.ToString() + "SeaC制作时间" + readyTime, null);

            // All four conditions must hold: a positive upgrade price, enough chips to pay it, the
            // type unlocked, and a ready time of at least 2. A ready time of 1.5 hides the effect
            // even when the upgrade is affordable.
            if (conf.fisherManUpPrice > 0 && MBSingleton<UserController>.Instance.CanConsumeChips(conf.fisherManUpPrice) && isUnlock && readyTime >= 2)
            {
                canUpgradeFx.gameObject.SetActive(true);
            }
            else
            {
                canUpgradeFx.gameObject.SetActive(false);
            }
        }

        private void OnEvent_UnlockCookbookType(CookbookType cookbookType)
        {
            if(this.cookbookType == cookbookType)
            {
                CheckIsHaveCookBook();
            }
        }

        private void OnOrderRefresh(RestaurantOrder order, MenuInfo conf)
        {
            // Orders for other cookbook types are ignored; a matching order and its menu are
            // enqueued together to keep the queues aligned.
            if (conf.cookbookType == this.cookbookType)
            {
                orders.Enqueue(order);
                cookbookConfs.Enqueue(conf);

                TipsBar_UpdateOrderCount(orders.Count);
                // The busy effect turns on at three or more queued orders, the same threshold
                // IsBusy uses; the third order turns it on.
                busyFX.SetActive(orders.Count >= 3);
            }
        }

        private void OnUpgrade(CookbookType cookbookType)
        {
            if (this.cookbookType == cookbookType)
            {
                if (onRefresh != null)
                {
                    onRefresh(this);
                }

                // The cached button info is updated even when no button is bound, and the button
                // is redrawn only if one exists.
                btnUpgradeInfo.lv = conf.level;
                btnUpgradeInfo.cost = conf.fisherManUpPrice;
                if (btnUpgrade != null)
                {
                    btnUpgrade.Refresh(this.btnUpgradeInfo);
                }
            }
        }

        private void OnBtnUpgreade_Binding(FloatingTipsBtnUpgrade floatingTipsBtnUpgrade)
        {
            this.btnUpgrade = floatingTipsBtnUpgrade;
        }

        private void OnBtnUpgrade_Upgrade()
        {
        }

        private void TipsBar_OnBinding(FloatingTipsBar tipsBar)
        {
            this.tipsBar = tipsBar;
        }

        /// <summary>
        /// barInfo and the bar are updated only while a bar is bound, but the in-world count text
        /// is always updated.
        /// </summary>
        private void TipsBar_UpdateOrderCount(int count)
        {
            if(this.tipsBar!= null)
            {
                barInfo.orderCount = count;
                tipsBar.UpdateOrderCount(count);
            }
            this.unfinishOrderCount.text = count.ToString();
        }

        /// <summary>
        /// Each queued order gets the new menu's id, and cookbookConfs is refilled with that menu
        /// once per order, so both queues keep the same length; three orders give three copies of
        /// menuInfo.
        /// </summary>
        private void RefreshOrdersAtChangeOnsale(MenuInfo menuInfo)
        {
            // This local array shadows the field; the field is named with this. from here on.
            var orders = this.orders.ToArray();
            this.orders.Clear();
            for(int i = 0; i < orders.Length; i++)
            {
                orders[i].cookbookId = menuInfo.id;
                this.orders.Enqueue(orders[i]);
            }

            cookbookConfs.Clear();
            for(int i = 0; i < orders.Length; i++)
            {
                cookbookConfs.Enqueue(menuInfo);
            }

            if(this.onRefresh != null)
            {
                this.onRefresh(this);
            }
        }
        #endregion

        #region 操作类函数
        /// <summary>
        /// Hiding also disables the collider, so a locked catcher cannot be tapped, and the boat is
        /// hidden with it. Showing re-runs the upgrade check.
        /// </summary>
        private void SetChefShowState(bool state)
        {
            this.m_MeshObj.SetActive(state);
            GetComponent<Collider>().enabled = state;
            this.fishingBoat.boatObject.SetActive(state);
            if(state)
            {
                CheckCanUpgrade();
            }
        }

        private void CheckIsHaveCookBook()
        {
            // Sets the unlock flag from the user's data before it is used for visibility and by
            // CheckCanUpgrade.
            this.isUnlock = MBSingleton<UserController>.Instance.CheckCookbookTypeIsUnlock(cookbookType);
            SetChefShowState(isUnlock);
        }

        public void Initialize(SeaCatcherSpawmer spawmer)
        {
            this.spawmer = spawmer;
            fishingPoint = spawmer.GetFishingPoint(cookbookType);
            droppingPoint = spawmer.GetDroppingPoint(cookbookType);
            busyFX.SetActive(false);
            unfinishOrderCount.text = "0";

            // user must be assigned before the btnUpgradeInfo initializer reads conf.
            user = MBSingleton<UserController>.Instance;

            btnUpgradeInfo = new FloatingTipsBtnUpgrade.Info()
            {
                cost = conf.fisherManUpPrice,
                lv = conf.level,
                onBinding = OnBtnUpgreade_Binding,
                onUprade = OnBtnUpgrade_Upgrade
            };

            // orderCount is only a snapshot here; ShowTipsBar and TipsBar_UpdateOrderCount keep it
            // current.
            barInfo = new FloatingTipsBar.Info()
            {
                maxValue = 0,
                onBinding = TipsBar_OnBinding,
                cookbookTypeIcon = spawmer.restaurant.GetCookbookTypeIcon(this.cookbookType),
                barColor = spawmer.restaurant.GetCookbookTypeColor(this.cookbookType),
                orderCount = this.orders.Count
            };

            fishingBoat.Initialize(this.droppingPoint.position);

            //初始化状态机
            stateMachine = new SeaCatcherStateMachine(this);
            //注册状态
            stateMachine.RegisterState(new SeaCatcherStateWait());
            stateMachine.RegisterState(new SeaCatcherStateFishing());
            stateMachine.RegisterState(new SeaCatcherStateDropping());
            stateMachine.RegisterState(new SeaCatcherStateMove());

            //改变状态
            stateMachine.ChangeState(initialStateId);

            CheckIsHaveCookBook();
        }

        /// <summary>
        /// Only peeks, so repeated calls expose the same head order; TryComplateOrder is what
        /// removes it.
        /// </summary>
        public bool TryComplateFishing()
        {
            if (orders.Count <= 0)
            {
                return false;
            }

            finishOrder = orders.Peek();
            finishMenuInfo = cookbookConfs.Peek();

            return true;
        }

        public bool TryComplateOrder()
        {
            // The finish fields are cleared first, so they are null after this call whether or not
            // an order was completed.
            finishOrder = null;
            finishMenuInfo = null;

            if (this.orders.Count <= 0)
            {
                return false;
            }

            RestaurantOrder order = orders.Dequeue();
            MenuInfo menuInfo = cookbookConfs.Dequeue();
            // Only an order in PlaceSuccess advances to SeafoodReadySuccess; an order in any other
            // status is still dequeued and emitted unchanged.
            if (order.status == OrderStatus.PlaceSuccess)
            {
                order.status = OrderStatus.SeafoodReadySuccess;
            }
            TipsBar_UpdateOrderCount(this.orders.Count);
            GameController.Instance.onGameSeafoodReadyComplate.Emit(order, menuInfo);
            spawmer.restaurant.orderSpawmer.RemovePaperFromList(cookbookType);
            busyFX.SetActive(orders.Count >= 3);

            return true;
        }

        /// <summary>
        /// Like TryComplateFishing it only peeks, but it returns the pair through out parameters
        /// instead of the finish fields.
        /// </summary>
        public bool TryGetOrder(out RestaurantOrder order, out MenuInfo menuInfo)
        {
            order = null;
            menuInfo = null;

            if (this.orders.Count <= 0)
            {
                return false;
            }

            order = this.orders.Peek();
            menuInfo = cookbookConfs.Peek();

            return true;
        }

        public bool TryCancelOrder(RestaurantOrder order)
        {
            // Membership is checked with Contains, but removal below matches on orderId.
            if (!orders.Contains(order))
            {
                return false;
            }

            RestaurantOrder[] oldOrders = orders.ToArray();
            orders.Clear();
            int removeOrderIndex = 0;
            // The queue is rebuilt without the cancelled order and its position is recorded, so
            // the same slot can be dropped from cookbookConfs. Cancelling B from A, B, C records
            // index 1 and drops the menu at index 1.
            for (int i = 0; i < oldOrders.Length; i++)
            {
                if (oldOrders[i].orderId != order.orderId)
                {
                    orders.Enqueue(oldOrders[i]);
                }
                else
                {
                    removeOrderIndex = i;
                }
            }

            MenuInfo[] oldCookbookConfs = cookbookConfs.ToArray();
            cookbookConfs.Clear();
            for (int i = 0; i < oldCookbookConfs.Length; i++)
            {
                if (i != removeOrderIndex)
                {
                    this.cookbookConfs.Enqueue(oldCookbookConfs[i]);
                }
            }

            this.spawmer.restaurant.orderSpawmer.RemovePaperFromList(this.cookbookType);
            TipsBar_UpdateOrderCount(this.orders.Count);
            busyFX.SetActive(orders.Count >= 3);

            return true;
        }

        public void SetFinishAct()
        {
            // Fires the finish trigger, while SetStand and SetWork set the act integer to 0 and 1.
            animator.SetTrigger(finishHash);
        }

        public void SetStand()
        {
            animator.SetInteger(actHash, 0);
        }

        public void SetWork()
        {
            animator.SetInteger(actHash, 1);
        }

        public override void OnClick(RaycastHit hit)
        {
            // A tap opens the upgrade panel for this catcher's cookbook type.
            GameDirector.Instance.OpenPanel<ChefOfJalriDor.UI.UINpcUpgradePanel>().InitView(cookbookType, false);
        }
        #endregion

        #region IOS接口
        public bool IsBusy()
        {
            // Uses the same three-order threshold as busyFX.
            return orders.Count >= 3;
        }

        public bool IsHaveOrder()
        {
            return orders.Count > 0;
        }

        public FloatingTipsBar GetTipsBar()
        {
            return tipsBar;
        }

        public void ShowTipsBar()
        {
            // The count is refreshed before a bar is requested. A create event is emitted only
            // when no bar is bound, and tipsBar is set only through TipsBar_OnBinding, which
            // barInfo carries as onBinding.
            barInfo.orderCount = orders.Count;
            if (tipsBar == null)
            {
                GameController.Instance.onGameBarCreateFT.Emit(this.transform, barInfo);
            }
        }

        public void HideTipsBar()
        {
            if(tipsBar != null)
            {
                // Dropping the reference after hiding means the next ShowTipsBar emits a fresh
                // create event.
                tipsBar.Hide();
                tipsBar = null;
            }
        }
        #endregion
    }
}
