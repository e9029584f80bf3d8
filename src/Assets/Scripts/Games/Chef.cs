/*
 * Runs one restaurant chef that cooks seafood orders of its own cookbook type and stacks the
 * finished dishes until they are collected. OnSeafoodReadyComplate adds each incoming order, with
 * its menu info, to two parallel queues. ComplateCookOrder takes the front pair, moves the order
 * to the completed queue and spawns a dish model for it. TryTakeCooks empties the completed queues
 * in one go. Initialize must run before the first Update, because it creates the state machine
 * that Update drives. Events subscribed in OnEnable keep the lock display, the upgrade effect and
 * the pending orders in step with the user's data.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using DORLABEX.Math;
using DORLABEX.Util;
using JalriDor.Controllers;
using JalriDor.DataTemplates;
using JalriDor.ScriptTables;
using JalriDor.UIs;
using JalriDor.Utils.FSM;
using TMPro;
using UnityEngine;
using UnityEngine.AI;

namespace JalriDor.Games
{
    public class Chef:TouchRayReceiver
    {
        /// <summary>
        /// Holds every enabled chef. A chef is added in OnEnable and removed in OnDisable.
        /// </summary>
        public static List<Chef> chefs = new List<Chef>();
        [HideInInspector] public ChefSpawmer spawmer;
        //订单队列
        [HideInInspector] public Queue<RestaurantOrder> orders = new Queue<RestaurantOrder>();
        /// <summary>
        /// Runs parallel to orders: every enqueue or dequeue on orders is matched here, so the Nth
        /// pending order's menu info is the Nth entry.
        /// </summary>
        [HideInInspector] public Queue<MenuInfo> cookbookConfs = new Queue<MenuInfo>();
        //完成的订单队列
        [HideInInspector] public Queue<RestaurantOrder> complateOrders = new Queue<RestaurantOrder>();
        /// <summary>
        /// Runs parallel to complateOrders, holding the dish instances under dishRoot. TryTakeCooks
        /// drains both queues together.
        /// </summary>
        [HideInInspector] public Queue<Transform> complateDishs = new Queue<Transform>();
        /// <summary>
        /// Looked up again on every access, so it reflects the current level and upgrade price
        /// after an upgrade.
        /// </summary>
        [HideInInspector] public ChefLevelInfo conf => UserController.Instance.GetChefInfo(cookbookType);
        [Header("初始化状态")]
        public ChefStateId initialStateId;
        [Aka]
        [Header("厨师菜谱类型")]
        public CookbookType cookbookType;
        [Header("取餐点")]
        public Transform takeCookPoint;
        [Header("碟子根节点")]
        public Transform dishRoot;
        [Header("未完成订单数")]
        public TextMeshPro unfinishOrderCount;
        [Header("动画控制器")]
        public Animator animator;
        [Header("食材动画控制器")]
        public Animator foodAnimator;
        [Header("网格对象")]
        public GameObject meshObj;
        [Header("瞌睡粒子")]
        public GameObject zzzFX;
        [Header("忙碌粒子")]
        public GameObject busyFX;
        [Header("收益文本")]
        public TextMeshPro incomeTips;
        [Header("加锁对象")]
        public GameObject lockObjects;
        [Header("解锁对象")]
        public GameObject unlockObjects;
        [Header("解锁粒子")]
        public GameObject unlockFx;
        [Header("可升级粒子")]
        public GameObject canUpgradeFx;
        [Header("满鱼粒子")]
        public GameObject busyFishFx;
        [HideInInspector] public ChefStateMachine stateMachine;
        [HideInInspector] public UserController user;
        [HideInInspector] public System.Action<Chef> onRefresh;

        private FloatingTipsBtnUpgrade btnUpgrade;
        private FloatingTipsBtnUpgrade.Info btnUpgradeInfo;
        
        private FloatingTipsBar tipsBar;
        private FloatingTipsBar.Info barInfo;

        /// <summary>
        /// Set from the user's unlocked cookbook types in Initialize and CheckIsHaveCookBook. It
        /// gates the upgrade effect in CheckCanUpgrade.
        /// </summary>
        private bool isUnlock;
        /// <summary>
        /// Makes sure the lock object's "Unlock" trigger fires only on the first change to shown.
        /// </summary>
        private bool isActive;

        /// <summary>
        /// The act parameter is set to 0 by SetStand and 1 by SetWork. The pos parameter is set to
        /// the cookbook type's integer value in Initialize.
        /// </summary>
        private int actHash = Animator.StringToHash("act");
        private int posHash = Animator.StringToHash("pos");

        /// <summary>
        /// Subscriptions are paired with removals in OnDisable, so a disabled chef stops reacting
        /// to orders, upgrades, unlocks and menu changes.
        /// </summary>
        private void OnEnable()
        {
            chefs.Add(this);
            GameController.Instance.onGameSeafoodReadyComplate.Add(OnSeafoodReadyComplate);
            UserController.Instance.onChefUpgrade.Add(OnUpgrade);
            UserController.Instance.onUnlockCookbookType.Add(OnEvent_UnlockCookbookType);
            UserController.Instance.onUserInfoUpdate.Add(OnCheckChefCanUpgrade, 1001);
            GlobalEvent.SetOnSaleMenu.Add(OnEvent_SetOnSaleMenu);
        }

        private void OnDisable()
        {
            chefs.Remove(this);
            GameController.Instance.onGameSeafoodReadyComplate.Remove(OnSeafoodReadyComplate);
            UserController.Instance?.onChefUpgrade.Remove(OnUpgrade);
            UserController.Instance?.onUnlockCookbookType.Remove(OnEvent_UnlockCookbookType);
            UserController.Instance?.onUserInfoUpdate.Remove(OnCheckChefCanUpgrade);
            GlobalEvent.SetOnSaleMenu.Remove(OnEvent_SetOnSaleMenu);
        }

        private void Update()
        {
            // Does nothing useful until Initialize has created stateMachine.
            stateMachine.Update(0);
        }

        private void OnEvent_SetOnSaleMenu(MenuInfo menuInfo)
        {
            // Ignores a null menu and menus of other cookbook types.
            if(menuInfo!=null&&menuInfo.cookbookType==cookbookType) RefreshOrdersAtChangeOnsale(menuInfo);
        }

        private void OnCheckChefCanUpgrade(TemplateUserInfo info=null)
        {
            // The info argument is ignored. The check runs 0.05 seconds later through a DOTween
            // delayed call instead of inside the event.
            DOVirtual.DelayedCall(0.05f, CheckCanUpgrade);
        }

        private void CheckCanUpgrade()
        {
            var menuInfo=UserController.Instance.GetOnsaleMenuInfo(cookbookType);
            // Stays at 99 when the chef is locked or no menu is on sale, which satisfies the
            // at-least-2-seconds condition below.
            var cookTime = 99f;
            if (isUnlock&&menuInfo != null)
            {
                 cookTime= UserController.Instance.GetChefCookTime(conf.cookAbility, menuInfo.difficulty);
            }
            ExtentionFun.CLog(cookbookType.ToString() + "Chef制作时间" + cookTime.ToString());
            // Shows the effect only when the upgrade price is positive, the chips are affordable,
            // the chef is unlocked and the cook time is at least 2 seconds. For example, an
            // affordable upgrade with a cook time of 1.5 s leaves the effect hidden.
            if (conf.chefUpPrice > 0 && UserController.Instance.CanConsumeChips(conf.chefUpPrice,false)&&isUnlock&&cookTime>=2f)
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
            if (this.cookbookType == cookbookType)
            {
                CheckIsHaveCookBook();
            }
        }
        /// <summary>
        /// 海鲜制作完成
        /// </summary>
        private void OnSeafoodReadyComplate(RestaurantOrder order,MenuInfo conf)
        {
            // Every chef receives this event, so orders for other cookbook types are ignored here.
            if (conf.cookbookType == cookbookType)
            {
                orders.Enqueue(order);
                cookbookConfs.Enqueue(conf);
                TipsBar_UpdateOrderCount(orders.Count);
                // Busy means three or more pending orders, the same threshold used by IsBusy and
                // ComplateCookOrder.
                var isBusy = orders.Count >= 3;
                busyFX.SetActive(isBusy);
                busyFishFx.SetActive(isBusy);
            }
        }

        /// <summary>
        /// Notifies onRefresh listeners, then copies the freshly looked-up level and price into the
        /// button info. The floating button is redrawn only if one has bound itself.
        /// </summary>
        private void OnUpgrade(CookbookType cookbookType)
        {
            if (this.cookbookType == cookbookType)
            {
                onRefresh?.Invoke(this);
                btnUpgradeInfo.lv = conf.level;
                btnUpgradeInfo.cost = conf.chefUpPrice;
                if (btnUpgrade != null)
                {
                    btnUpgrade.Refresh(btnUpgradeInfo);
                }
            }
        }

        private void OnBtnUpgreade_Binding(FloatingTipsBtnUpgrade floatingTipsBtnUpgrade)
        {
            btnUpgrade = floatingTipsBtnUpgrade;
        }

        private void OnBtnUpgrade_Upgrade()
        {
            
        }

        private void TipsBar_OnBinding(FloatingTipsBar tipsBar)
        {
            this.tipsBar = tipsBar;
        }

        /// <summary>
        /// 更新完成订单数
        /// </summary>
        private void TipsBar_UpdateOrderCount(int count)
        {
            // barInfo is updated only while a bar is bound, but the 3D counter text is always
            // updated.
            if (tipsBar != null)
            {
                barInfo.orderCount = count;
                tipsBar.UpdateOrderCount(count);
            }
            unfinishOrderCount.text = count.ToString();
        }

        /// <summary>
        /// Points every pending order at the newly on-sale menu and rebuilds cookbookConfs to the
        /// same length. For example, two orders pending for menu A become two orders with
        /// cookbookId B, and cookbookConfs then holds B twice. Completed orders are left unchanged.
        /// </summary>
        private void RefreshOrdersAtChangeOnsale(MenuInfo menuInfo)
        {
            var oldOrders=orders.ToArray();
            orders.Clear();
            for (var i = 0; i < oldOrders.Length; i++){
                oldOrders[i].cookbookId = menuInfo.id;
                orders.Enqueue(oldOrders[i]);
            }
            cookbookConfs.Clear();
            for (var i = 0; i < oldOrders.Length; i++)
            {
                cookbookConfs.Enqueue(menuInfo);
            }
            onRefresh?.Invoke(this);
        }
        
        /// <summary>
        /// Switches the chef between locked and shown. With delay 0, as Initialize passes, no
        /// unlock effect plays. With a positive delay, as CheckIsHaveCookBook passes, the unlock
        /// effect is shown and then destroyed after 2 seconds.
        /// </summary>
        private void SetChefShowState(bool state,float delay=1)
        {
            if (state && !isActive)
            {
                lockObjects.GetComponent<Animator>().SetTrigger("Unlock");
                isActive = true;
            }

            // Mesh, collider and lock/unlock objects change together after the delay, so the chef
            // is not clickable while locked.
            DOVirtual.DelayedCall(delay, () =>
            {
                if (delay > 0)
                {
                    unlockFx.SetActive(true);
                    Destroy(unlockFx, 2);
                }
                meshObj.SetActive(state);
                GetComponent<Collider>().enabled = state;
                lockObjects.SetActive(!state);
                unlockObjects.SetActive(state);
            });
            // Runs straight away rather than after the delay, and only when the chef is being
            // shown.
            if (state)
            {
                CheckCanUpgrade();
            }
        }

        private void CheckIsHaveCookBook()
        {
            isUnlock = user.CheckCookbookTypeIsUnlock(cookbookType);
            SetChefShowState(isUnlock,1);
        }
        
        /// <summary>
        /// Takes the spawner, hides the busy effects, builds the upgrade-button and tips-bar
        /// descriptions, registers the wait and work states and enters initialStateId. The
        /// visibility is then applied with no delay.
        /// </summary>
        public void Initialize(ChefSpawmer spawmer)
        {
            this.spawmer = spawmer;
            busyFX.SetActive(false);
            busyFishFx.SetActive(false);

            user = UserController.Instance;
            isUnlock = user.CheckCookbookTypeIsUnlock(cookbookType);
            btnUpgradeInfo = new FloatingTipsBtnUpgrade.Info()
            {
                cost = conf.chefUpPrice,
                lv = conf.level,
                onBinding = OnBtnUpgreade_Binding,
                onUprade = OnBtnUpgrade_Upgrade
            };

            barInfo = new FloatingTipsBar.Info()
            {
                maxValue = 0,
                onBinding = TipsBar_OnBinding,
                cookbookTypeIcon = spawmer.restaurant.GetCookbookTypeIcon(cookbookType),
                barColor = spawmer.restaurant.GetCookbookTypeColor(cookbookType),
                orderCount = orders.Count
            };

            stateMachine = new ChefStateMachine(this);
            stateMachine.RegisterState(new ChefStateWait());
            stateMachine.RegisterState(new CHefStateWork());
            stateMachine.ChangeState(initialStateId);
            animator.SetInteger(posHash, (int) cookbookType);
            SetChefShowState(isUnlock,0);

        }

        /// <summary>
        /// 完成一单制作
        /// </summary>
        public void ComplateCookOrder()
        {
            // Queue.Dequeue throws on an empty queue, so there must be at least one pending order.
            var order=orders.Dequeue();
            var menuInfoConf = cookbookConfs.Dequeue();
            // Only SeafoodReadySuccess advances to CookSuccesss. An order in any other status
            // keeps it but still moves to the completed queue.
            if (order.status == OrderStatus.SeafoodReadySuccess)
            {
                order.status = OrderStatus.CookSuccesss;
            }
            TipsBar_UpdateOrderCount(orders.Count);
            // Tells the order spawner that one order of this cookbook type is done.
            spawmer.restaurant.orderSpawmer.ReduceOrderCountByType(menuInfoConf.cookbookType, 1);
            complateOrders.Enqueue(order);
            var dish= Instantiate(menuInfoConf.recipeModelPrefab, dishRoot);
            // Stacks each dish 0.2 units above the one before it. The first dish sits at 0, and
            // the third sits at 0.4 up.
            dish.transform.localPosition = 0.2f * (complateOrders.Count - 1) * Vector3.up;
            complateDishs.Enqueue(dish.transform);
            var isBusy = orders.Count >= 3;
            busyFX.SetActive(isBusy);
            busyFishFx.SetActive(isBusy);
        }

        public bool CheckIsHaveComplateCooks()
        {
            return complateOrders.Count > 0;
        }

        /// <summary>
        /// Returns both completed queues in FIFO order, with matching indices, and clears them.
        /// When nothing is ready it returns false with empty arrays. The out parameter orders hides
        /// the field of the same name inside this method.
        /// </summary>
        public bool TryTakeCooks(out RestaurantOrder[] orders,out Transform[] dishs)
        {
            orders=complateOrders.ToArray();
            dishs=complateDishs.ToArray();
            complateOrders.Clear();
            complateDishs.Clear();
            return orders.Length > 0;
        }

        public void SetStand()
        {
            //取消设置行走动画
            animator.SetInteger(actHash, 0);
            foodAnimator.SetTrigger("idle");
        }

        public void SetWork()
        {
            animator.SetInteger(actHash, 1);
            foodAnimator.SetTrigger("doing");
        }

        /// <summary>
        /// Opens the upgrade panel for this chef's cookbook type.
        /// </summary>
        public override void OnClick(RaycastHit hit)
        {
            GameDirector.Instance.OpenPanel<ChefOfJalriDor.UI.UINpcUpgradePanel>().InitView(cookbookType, true);
        }

        #region Finding API

        public bool IsBusy()
        {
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

        #endregion

        #region The Operation API

        /// <summary>
        /// Only asks for a bar when none is bound. The bar arrives later through TipsBar_OnBinding,
        /// which stores it.
        /// </summary>
        public void ShowTipsBar()
        {
            barInfo.orderCount = orders.Count;
            if (tipsBar == null)
            {
                GameController.Instance.onGameBarCreateFT.Emit(transform, barInfo);
            }
        }

        /// <summary>
        /// Clears the reference so the next ShowTipsBar requests a new bar.
        /// </summary>
        public void HideTipsBar()
        {
            if (tipsBar != null)
            {
                tipsBar.Hide();
                tipsBar = null;
            }
        }

        #endregion

    }


}
