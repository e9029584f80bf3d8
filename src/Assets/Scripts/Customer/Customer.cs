/*
 * Drives one restaurant customer. Initialize links it to its spawner, builds three floating-bubble
 * configs and a state machine of seven customer states, then enters the initial state chosen in
 * the inspector. Update advances that machine every frame, and the states call back into the
 * public helpers here to walk with the NavMeshAgent, show or hide bubbles, place an order, take a
 * chair, pay and leave. Bubbles are requested by emitting GameController events, and each new
 * bubble reports back through an onBinding callback that fills the matching field, so a null field
 * means no bubble is bound. The menu and order fields are shared with the order spawner and with a
 * global menu-sale event that can swap the dish.
 */
using DG.Tweening;
using DORLABEX.Util;
using JalriDor;
using JalriDor.Controllers;
using JalriDor.DataTemplates;
using JalriDor.Managers;
using JalriDor.ScriptTables;
using JalriDor.UIs;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;
namespace JalriDor.Games
{
    /// <summary>
    /// 顾客
    /// </summary>
    public class Customer : MonoBehaviour
    {
        /// <summary>
        /// 动画控制器
        /// </summary>
        [Header("动画控制器")]
        public Animator animator;

        /// <summary>
        /// 动画速度变量Hash
        /// </summary>
        int speedHash = Animator.StringToHash("speed");

        /// <summary>
        /// 等待点单变量Hash
        /// </summary>
        int waitOrderHash = Animator.StringToHash("waitOrder");

        /// <summary>
        /// 初始化状态
        /// </summary>
        [Header("初始化状态")]
        public CustomerStateId initialStateId;

        /// <summary>
        /// 皮肤
        /// </summary>
        [Header("皮肤列表")]
        public List<GameObject> skins;

        [HideInInspector]
        public GeneralSetInfo setConf;

        [HideInInspector]
        public NavMeshAgent agent;

        /// <summary>
        /// 状态机
        /// </summary>
        public CustomerStateMachine stateMachine;

        [HideInInspector]
        public CustomerSpawmer spawmer;

        [HideInInspector]
        private RestaurantOrder order;

        [HideInInspector]
        private MenuInfo menuInfo;

        [HideInInspector]
        public DiningChair chair;

        private Camera cameraMain;

        private UserController user;

        private bool isOrderReceiverComed;

        private FloatingTipsCookIcon cookIcon;
        private FloatingTipsCookIcon.Info cookIconInfo;

        private FloatingTipsCustomerEatBar eatBar;
        private FloatingTipsCustomerEatBar.Info eatBarInfo;

        private FloatingTipsCustomerWait waitTips;
        private FloatingTipsCustomerWait.Info waitTipsInfo;

        /// <summary>
        /// The subscription exists only while the object is active, so a customer that DestroySelf
        /// has deactivated stops reacting to menu-sale events.
        /// </summary>
        private void OnEnable()
        {
            GlobalEvent.SetOnSaleMenu.Add(OnEvent_SetOnSaleMenu, 1000, false);
        }

        private void OnDisable()
        {
            GlobalEvent.SetOnSaleMenu.Remove(OnEvent_SetOnSaleMenu);
        }
        /// <summary>
        /// Holds the last destination sent to the agent; Move compares against it so SetDestination
        /// runs only when the target changes, not every frame.
        /// </summary>
        private Vector3 destPosition;
        private void Update()
        {
            stateMachine.Update(Time.deltaTime);
        }

        /// <summary>
        /// Swaps the customer's dish for the new on-sale entry only when both share a cookbook
        /// type. Once the order has reached CookSuccesss the old dish is kept. If an order exists,
        /// its cookbookId is rewritten, so SetPay later rewards by the new entry.
        /// </summary>
        private void OnEvent_SetOnSaleMenu(MenuInfo newMenuInfo)
        {
            if (menuInfo != null && newMenuInfo != null && newMenuInfo.cookbookType == menuInfo.cookbookType)
            {
                if (order != null && order.status == OrderStatus.CookSuccesss)
                {
                    return;
                }

                menuInfo = newMenuInfo;

                if(order!=null)
                {
                    order.cookbookId = newMenuInfo.id;
                }
            }
        }

        /// <summary>
        /// Hides every skin object and then activates one chosen by MathUtil.RandomPick; an empty
        /// list leaves the model as it is.
        /// </summary>
        private void InitSkin()
        {
            if (skins.Count <= 0)
            {
                return;
            }

            for (int i = 0; i < skins.Count; i++)
            {
                skins[i].SetActive(false);
            }

            MathUtil.RandomPick(skins).SetActive(true);
        }


        #region 图标气泡

        /// <summary>
        /// Called by the cook-icon bubble once it exists; PlaceOrderWithMenuInfo later exits and
        /// clears this stored reference.
        /// </summary>
        private void CookIcon_OnBinding(FloatingTipsCookIcon cookIcon)
        {
            this.cookIcon = cookIcon;
        }

        /// <summary>
        /// Click handler of the cook icon. For a dish whose status is AlreadyOwned or Upgrade, it
        /// opens the new-cookbook panel loaded with that dish and places no order; any other status
        /// places the order directly.
        /// </summary>
        private void CookIcon_OnPlaceOrder()
        {
            if (menuInfo.status == CookbookStatus.AlreadyOwned || menuInfo.status == CookbookStatus.Upgrade)
            {
                ChefOfJalriDor.UI.UINewCookBookWindowPanel panel = MBSingleton<GameDirector>.Instance
                    .OpenPanel<ChefOfJalriDor.UI.UINewCookBookWindowPanel>();

                panel.LoadFoodInfo(menuInfo);
            }
            else
            {
                PlaceOrderWithMenuInfo(OrderStatus.PlaceSuccess);
            }
        }

        #endregion

        #region 进度条气泡

        private void EatBar_OnBinding(FloatingTipsCustomerEatBar eatBar)
        {
            this.eatBar = eatBar;
        }

        #endregion

        #region 等待气泡
        private void WaitTips_OnBinding(FloatingTipsCustomerWait waitTips)
        {
            this.waitTips = waitTips;
        }
        #endregion

        /// <summary>
        /// 初始化
        /// </summary>
        public void Initialize(CustomerSpawmer spawmer)
        {
            // Resets per-visit data so a reused customer starts with no dish, no order and no
            // waiter flag. The spawner is assigned first because entering the initial state (Idle,
            // for example) reads it immediately.
            this.spawmer = spawmer;

            user = MBSingleton<UserController>.Instance;
            menuInfo = null;
            order = null;
            isOrderReceiverComed = false;
            // The shared general settings come from the first row of the general-set table.
            setConf = MBSingleton<DataManager>.Instance.m_TableMgr.m_GeneralSetTable.infos[0];

            cameraMain = Camera.main;

            agent = GetComponent<NavMeshAgent>();

            //初始化气泡参数
            {
                // Each bubble info carries the onBinding callback that stores the spawned bubble.
                // The colors and icons set here are defaults, overwritten later by SetHoldAnOrder,
                // ShowEatBar or ShowWaitTips.
                cookIconInfo = new FloatingTipsCookIcon.Info();
                cookIconInfo.onBinding = CookIcon_OnBinding;
                cookIconInfo.onPlaceOrder = CookIcon_OnPlaceOrder;
                cookIconInfo.outlineColor = Color.green;
            }

            {
                eatBarInfo = new FloatingTipsCustomerEatBar.Info();
                eatBarInfo.maxValue = 0.0f;
                eatBarInfo.value = 0.0f;
                eatBarInfo.onBinding = EatBar_OnBinding;
                eatBarInfo.barColor = Color.green;
                eatBarInfo.cookbookTypeIcon = null;
            }

            {
                waitTipsInfo = new FloatingTipsCustomerWait.Info();
                waitTipsInfo.bgColor = Color.green;
                waitTipsInfo.cookbookTypeWaitIcon = null;
                waitTipsInfo.onBinding = WaitTips_OnBinding;
            }

            //初始化状态机
            stateMachine = new CustomerStateMachine(this);
            // All states are registered before ChangeState, because the initial state's Enter may
            // switch straight into another state such as Queue or SearchChair.
            stateMachine.RegisterState(new CustomerStateIdle());
            stateMachine.RegisterState(new CustomerStateQueue());
            stateMachine.RegisterState(new CustomerStateOrder());
            stateMachine.RegisterState(new CustomerStateSearchChair());
            stateMachine.RegisterState(new CustomerStateWaitSeafood());
            stateMachine.RegisterState(new CustomerStateEat());
            stateMachine.RegisterState(new CustomerStateLeave());

            stateMachine.ChangeState(initialStateId);

            InitSkin();
        }

        /// <summary>
        /// 移动
        /// </summary>
        /// <param name="dest"></param>
        public void Move(Vector3 dest)
        {
            // While the agent is disabled (as during the leave hop), movement requests are ignored
            // and the animator speed is left unchanged.
            if (!agent.enabled)
            {
                return;
            }

            if (destPosition != dest)
            {
                agent.SetDestination(dest);
                destPosition = dest;
            }

            // Animator speed is actual velocity divided by the agent's maximum speed; for example,
            // moving at 1.5 with a speed of 3 gives 0.5.
            animator.SetFloat(speedHash, agent.velocity.magnitude / agent.speed);
        }

        public void SetWaitOrder()
        {
            animator.SetBool(waitOrderHash, true);
        }

        public void UnsetWaitOrder()
        {
            animator.SetBool(waitOrderHash, false);
        }

        /// <summary>
        /// 检查是否到达目的地
        /// </summary>
        /// <param name="dest"></param>
        /// <returns></returns>
        public bool CheckArriveDest(Vector3 dest)
        {
            // Counts as arrived only when the path computation has finished, the remaining
            // distance is within stoppingDistance, and either no path is left or velocity is zero.
            // A disabled agent never counts as arrived.
            if (!agent.enabled)
            {
                return false;
            }

            if (!agent.pathPending)
            {
                if (agent.remainingDistance <= agent.stoppingDistance)
                {
                    if (!agent.hasPath || agent.velocity.sqrMagnitude == 0f)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// 下订单
        /// </summary>
        public void PlaceOrderWithMenuInfo(OrderStatus orderStatus = OrderStatus.PlaceSuccess)
        {
            // The cook icon is removed even when an order already exists, so repeated clicks only
            // close the bubble.
            if(cookIcon!=null)
            {
                cookIcon.DoExit();
                cookIcon = null;
            }

            if (order != null)
            {
                return;
            }

            // Hands this customer and its current dish to the order spawner, then switches the
            // customer to waiting for food.
            spawmer.restaurant.orderSpawmer.PlaceAnOrder(this, menuInfo, orderStatus);
            stateMachine.ChangeState(CustomerStateId.WaitForSeafood);
        }

        /// <summary>
        /// 有订单
        /// </summary>
        public void SetHoldAnOrder()
        {
            // Picks a random cookbook as this customer's dish and requests a cook-icon bubble
            // tinted and iconed by that dish's cookbook type. The bubble comes back through
            // CookIcon_OnBinding.
            menuInfo = spawmer.restaurant.orderSpawmer.RandomOneCookbook();

            cookIconInfo.outlineColor = spawmer.restaurant.GetCookbookTypeColor(menuInfo.cookbookType);
            cookIconInfo.cookbookTypeIcon = spawmer.restaurant.GetCookbookTypeIcon(menuInfo.cookbookType);

            GameController.Instance.onCreateCookIconFT.Emit(transform, cookIconInfo);
        }

        /// <summary>
        /// 设置席位
        /// </summary>
        /// <param name="diningChair"></param>
        public void setSeat(DiningChair diningChair)
        {
            chair = diningChair;
        }

        /// <summary>
        /// 设置订单
        /// </summary>
        /// <param name="order"></param>
        public void SetOrder(RestaurantOrder order)
        {
            // Requires setSeat to have run first. The chair's enum position becomes the chair
            // number (Zero gives 0, One gives 1), and its table's number is copied into the order
            // before the order is stored.
            order.chairNumber = (int)chair.Position;
            order.tableNumber = chair.table.number;
            this.order = order;
        }

        public void SetMenuInfo(MenuInfo menuInfo)
        {
            this.menuInfo = menuInfo;
        }

        public MenuInfo GetMenuInfo()
        {
            return menuInfo;
        }

        public void SetEat()
        {
            stateMachine.ChangeState(CustomerStateId.EatSeafood);
        }

        public void SetPay()
        {
            //清除客人上的菜
            for (int i = 0; i < chair.dishPoint.childCount; i++)
            {
                // Destroy takes effect after the current frame, so childCount stays stable while
                // the loop indexes through the served dish objects.
                Destroy(chair.dishPoint.GetChild(i).gameObject);
            }

            //购买菜
            var menu = user.GetCookbookById(order.cookbookId);
            // The reward uses the cookbook found by the order's current cookbookId, which a
            // menu-sale event may have changed. Coins are qualityPrice times GoldGetFactor and
            // experience is qualityDropExp times ExpGetFactor, both spawned at the customer.
            spawmer.restaurant.dropEffectSpawner
                .CreateGolddenCoins(menu.qualityPrice * GlobalParameter.GoldGetFactor, transform);
            spawmer.restaurant.dropEffectSpawner
                .CreateExpEffects(menu.qualityDropExp * GlobalParameter.ExpGetFactor, transform.position);
        }

        public void SetCancelOrder()
        {
            // Passes this customer's stored order to the sea catcher spawner's CancelOrder.
            spawmer.restaurant.seaCatcherSpawmer.CancelOrder(order);
        }

        public void SetLeave()
        {
            stateMachine.ChangeState(CustomerStateId.Leave);
        }

        public bool GetIsOrderCook()
        {
            return stateMachine.GetCurrentStateId() == CustomerStateId.Order;
        }

        public bool GetIsWaitCook()
        {
            return stateMachine.GetCurrentStateId() == CustomerStateId.WaitForSeafood;
        }

        /// <summary>
        /// True only when a dish is set and its status is AlreadyOwned; false when there is no
        /// dish.
        /// </summary>
        public bool GetOrderCookIsNew()
        {
            return menuInfo != null && menuInfo.status == CookbookStatus.AlreadyOwned;
        }

        public bool CheckOrder(int orderId)
        {
            return order != null && order.orderId == orderId;
        }

        public void SetOrderReceiverIsComed(bool isComed)
        {
            isOrderReceiverComed = isComed;
        }

        public bool GetOrderReceiverIsComed()
        {
            return isOrderReceiverComed;
        }

        public FloatingTipsCookIcon GetFloatingTipsCookIcon()
        {
            return cookIcon;
        }

        #region Info气泡

        public FloatingTipsCustomerEatBar GetTipsBar()
        {
            return eatBar;
        }

        /// <summary>
        /// The info is refreshed on every call, so a new bar starts full (value equals maxValue)
        /// with the dish type's color and icon. A new bar is requested only when none is bound yet.
        /// </summary>
        public void ShowEatBar(CookbookType cookbookType, float maxValue)
        {
            eatBarInfo.maxValue = maxValue;
            eatBarInfo.value = maxValue;
            eatBarInfo.barColor = spawmer.restaurant.GetCookbookTypeColor(cookbookType);
            eatBarInfo.cookbookTypeIcon = spawmer.restaurant.GetCookbookTypeIcon(cookbookType);
               
            if (eatBar==null)
            {
                GameController.Instance.onCreateCusomterEatBarFT.Emit(transform, eatBarInfo);
            }
        }

        /// <summary>
        /// Hides the bound bar and clears the reference, so the next ShowEatBar requests a fresh
        /// one.
        /// </summary>
        public void HideEatBar()
        {
            if (eatBar != null)
            {
                eatBar.Hide();
                eatBar = null;
            }
        }

        #endregion

        #region 等待图标

        /// <summary>
        /// Follows the eat bar's pattern: the styling is updated on every call, and creation is
        /// requested only when no wait bubble is bound.
        /// </summary>
        public void ShowWaitTips(CookbookType cookbookType)
        {
            waitTipsInfo.bgColor = spawmer.restaurant.GetCookbookTypeColor(cookbookType);
            waitTipsInfo.cookbookTypeWaitIcon = spawmer.GetWaitIconByCookbookType(cookbookType);

            if (waitTips==null)
            {
                GameController.Instance.onCreateCustomerWaitFT.Emit(transform, waitTipsInfo);
            }
        }

        public void HideWaitTips()
        {
            if (waitTips != null)
            {
                waitTips.Hide();
                waitTips = null;
            }
        }

        #endregion

        /// <summary>
        /// Unregisters from the spawner, then deactivates, which also unsubscribes from the
        /// menu-sale event through OnDisable, and finally hands the object to ExtentionFun.Push.
        /// </summary>
        public void DestroySelf()
        {
            spawmer.RemoveCustomer(this);
            gameObject.SetActive(false);
            ExtentionFun.Push(gameObject);
        }
    }
}
