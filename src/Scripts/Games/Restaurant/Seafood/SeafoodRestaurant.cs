/*
 * Central hub of the seafood restaurant scene. Initialize loads the navigation mesh, collects the
 * nine spawner components on the same GameObject, and builds the list of every CookbookType. It
 * then initializes each spawner with this restaurant so the spawners can reach one another through
 * these fields. On entering the Restaurant game state, it reviews locked cookbook types, unlocking
 * those that already have dishes to sell and labelling the rest, and then asks the customer
 * spawner whether customers may come. It also keeps the floating income labels and unlock buttons
 * for each cookbook type, and it throttles chef talk through its own TryTalk.
 */
using DORLABEX.EventDispacher;
using DORLABEX.Math;
using DORLABEX.Util;
using JalriDor.Controllers;
using JalriDor.Managers;
using JalriDor.ScriptTables;
using JalriDor.UIs;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Rendering;

namespace JalriDor.Games
{
    public class SeafoodRestaurant : MonoBehaviour
    {
        /// <summary>
        /// This list and the two lists after it are indexed by the integer value of CookbookType,
        /// so their entries must follow the enum's order.
        /// </summary>
        [Header("菜系解锁按钮位置点"), SerializeField]
        public List<Transform> cookbookUnlockBtnPoints;
        [Header("菜系颜色"), SerializeField]
        public List<Color> cookbookTypeColors;
        [Header("菜系图标"), SerializeField]
        public List<Sprite> cookbookTypeIcons;
        [Header("菜的字体颜色"), SerializeField]
        public Color foodNameColor;
        /// <summary>
        /// Cooldown in seconds for this class's TryTalk, kept apart from the customer spawner's
        /// cooldown.
        /// </summary>
        [Header("准备菜话术间隔"), SerializeField]
        public float readyCookTalkInterval = 5f;
        [Header("网格数据"), SerializeField] 
        public UnityEngine.AI.NavMeshSurface meshSurface;
        /// <summary>
        /// Assigned to meshSurface in Initialize before the surface's data is added to navigation.
        /// </summary>
        public NavMeshData meshData;

        // 组件
        [HideInInspector]
        public DiningTableSpawmer tableSpawmer;
        [HideInInspector]
        public CustomerSpawmer customerSpawmer;
        [HideInInspector]
        public OrderSpawmer orderSpawmer;
        [HideInInspector]
        public SeaCatcherSpawmer seaCatcherSpawmer;
        [HideInInspector]
        public ChefSpawmer chefSpawmer;
        [HideInInspector]
        public WaiterSpawmer waiterSpawmer;
        [HideInInspector]
        public DropEffectSpawner dropEffectSpawner;
        [HideInInspector]
        public OrderReceiverSpawner receiverSpawner;
        [HideInInspector]
        public SeafoodSpawmer seafoodSpawmer;

         /// <summary>
        /// 菜系类型
        /// </summary>
        [HideInInspector]
        public List<CookbookType> cookbookTypes;

        /// <summary>
        /// 菜系解锁按钮
        /// </summary>
        private Dictionary<CookbookType, FloatingTipsBtnUnlock> btnUnlocks;

        /// <summary>
        /// 菜系解锁标签
        /// </summary>
        private Dictionary<CookbookType, FloatingLabelWithBg> labelWithBgUnlocks;

        /// <summary>
        /// 菜系收益
        /// </summary>
        private Dictionary<CookbookType, FloatingLabelWithBg> labelWithBgIncomes;

         /// <summary>
        /// 准备菜话的时间
        /// </summary>
        private float readyFoodTalkTime;

        /// <summary>
        ///  收益内容
        /// </summary>
        private string incomeContent;

        #region 初始化店以及刷新
        private void OnEnable()
        {
            // Handlers are subscribed on enable and removed on disable, so they run only while
            // this component is active.
            GameController.Instance.onRefreshChefIncome.Add(OnEvent_RefreshIncome, 1000);
            GlobalEvent.SetOnSaleMenu.Add(OnEvent_SetOnSaleMenu, 1000);
        }

        private void OnDisable()
        {
            GameController.Instance.onRefreshChefIncome.Remove(OnEvent_RefreshIncome);
            GlobalEvent.SetOnSaleMenu.Remove(OnEvent_SetOnSaleMenu);
        }

        /// <summary>
        /// 初始化菜系列表
        /// </summary>
        private void InitCookbookTypeList()
        {
            // Enum.GetValues returns values sorted by their underlying number, so this list's
            // order matches the integer indexes used for the inspector lists.
            cookbookTypes = new List<CookbookType>();
            var cookbookTypeValues = System.Enum.GetValues(typeof(CookbookType));
            for (int i = 0; i < cookbookTypeValues.Length; i++)
            {
                cookbookTypes.Add((CookbookType)cookbookTypeValues.GetValue(i));
            }
        }

        /// <summary>
        /// 刷新菜的收益
        /// </summary>
        public void RefreshIncome(CookbookType cookbookType)
        {
            // Income per second is the per-minute team income divided by 60, so 600 per minute
            // shows as 10/秒. The text starts with the string from MenuInfo.GetFoodPlace.
            incomeContent = MenuInfo.GetFoodPlace(cookbookType) + "收益\n" + $"<sprite name=1f60b>{string.Format("{0}/秒", (MBSingleton<UserController>.Instance.GetOneTeamIncomePerMin(cookbookType) / 60).ToString())}";

            // The first call only requests a label. The label enters labelWithBgIncomes when the
            // creation callback fires, and later calls just replace its text.
            if (!labelWithBgIncomes.ContainsKey(cookbookType))
            {
                GameController.Instance.onCreateLabelWithBgFT.Emit(MBSingleton<GameDirector>.Instance.restaurant.cookbookUnlockBtnPoints[(int)cookbookType],
                    new FloatingLabelWithBg.Info(incomeContent, (ft) =>
                    {
                        labelWithBgIncomes.Add(cookbookType, ft);
                    }));
            }
            else
            {
                labelWithBgIncomes[cookbookType].SetContent(incomeContent);
            }
        }

        /// <summary>
        /// 设置出售的菜
        /// </summary>
        /// <param name="menuInfo"></param>
        private void OnEvent_SetOnSaleMenu(MenuInfo menuInfo)
        {

            // A change to the on-sale menu can switch customer spawning on or off.
            customerSpawmer.CheckIsStartCreateCustomer();
            
        }

        private void OnEvent_RefreshIncome()
        {
        }
        #endregion

        #region 菜解锁处理
        /// <summary>
        /// 解锁
        /// </summary>
        /// <param name="cookbookType"></param>
        private void BtnUnlock_OnUnlock(CookbookType cookbookType)
        {
            // Records the unlock and forgets the type's button, then checks spawning again,
            // because having an unlocked type is one of spawning's two conditions.
            MBSingleton<UserController>.Instance.UnlockCookbookType(cookbookType);
            if (btnUnlocks.ContainsKey(cookbookType))
            {
                btnUnlocks.Remove(cookbookType);
            }

            customerSpawmer.CheckIsStartCreateCustomer();
        }

        /// <summary>
        /// 绑定解锁按钮
        /// </summary>
        /// <param name="cookbookType"></param>
        /// <param name="floatingTipsBtnUnlock"></param>
        private void BtnUnlock_OnBinding(CookbookType cookbookType, FloatingTipsBtnUnlock floatingTipsBtnUnlock)
        {
            // Keeps the first button bound for a type and ignores later bindings for the same
            // type.
            if (!btnUnlocks.ContainsKey(cookbookType))
            {
                btnUnlocks.Add(cookbookType, floatingTipsBtnUnlock);
            }
        }

        /// <summary>
        /// 创建解锁按钮
        /// </summary>
        /// <param name="cookbookType"></param>
        /// <param name="cost"></param>
        private void BtnUnlock_Create(CookbookType cookbookType, HugeNum cost)
        {
            // A button is requested only while none is stored for the type. The binding callback
            // stores it, and the unlock callback removes it again.
            if (!btnUnlocks.ContainsKey(cookbookType))
            {
                GameController.Instance.onCreateBtnUnlockFT
                    .Emit(cookbookUnlockBtnPoints[(int)cookbookType], cost,
                            () =>
                            {
                                BtnUnlock_OnUnlock(cookbookType);
                            },
                            (ft) =>
                            {
                                BtnUnlock_OnBinding(cookbookType, ft);
                            });
            }
        }
        #endregion

        #region 标签解锁处理

        private void LabelUnlock_Remove(CookbookType cookbookType)
        {
            // Hides the label before dropping it; a type with no label is left alone.
            if (labelWithBgUnlocks.ContainsKey(cookbookType))
            {
                labelWithBgUnlocks[cookbookType].Hide();
                labelWithBgUnlocks.Remove(cookbookType);
            }
        }

        /// <summary>
        /// 绑定解锁标签
        /// </summary>
        /// <param name="cookbookType"></param>
        /// <param name="floatingLabel"></param>
        private void LabelUnlock_OnBinding(CookbookType cookbookType, FloatingLabelWithBg floatingLabel)
        {
            if (!labelWithBgUnlocks.ContainsKey(cookbookType))
            {
                labelWithBgUnlocks.Add(cookbookType, floatingLabel);
            }
        }

        /// <summary>
        /// 创建解锁标签
        /// </summary>
        /// <param name="cookbookType"></param>
        /// <param name="content"></param>
        private void LabelUnlock_Create(CookbookType cookbookType, string content)
        {
            // Follows the same request-then-bind pattern as the buttons: the label is stored only
            // when the creation callback hands it back.
            if (!labelWithBgUnlocks.ContainsKey(cookbookType))
            {
                FloatingLabelWithBg.Info info = new FloatingLabelWithBg.Info(content, (labelWithBg) =>
                {
                    LabelUnlock_OnBinding(cookbookType, labelWithBg);
                });

                GameController.Instance.onCreateLabelWithBgFT
                    .Emit(cookbookUnlockBtnPoints[(int)cookbookType], info);
            }
        }

        #endregion

        #region 初始化顾客

        /// <summary>
        /// 检查菜的解锁情况，用于顾客排是否还继续
        /// </summary>
        private void CheckCookbookIsUnlock()
        {
            // Only locked types are handled. A locked type with at least one sellable dish loses
            // its label and is unlocked at once. A locked type with none gets a label built from
            // the kitchen row's desc template, with the recipe name of that row's menu inserted in
            // foodNameColor.
            for (int i = 0; i < cookbookTypes.Count; i++)
            {
                var cookbookIsUnlock = MBSingleton<UserController>.Instance.CheckCookbookTypeIsUnlock(cookbookTypes[i]);
                var canSaleMenus = MBSingleton<UserController>.Instance.GetCanSaleCoobooksByType(cookbookTypes[i]);
                var kitchenInfo = MBSingleton<DataManager>.Instance.m_TableMgr.m_KitchenTable.GetKitchenInfo(cookbookTypes[i]);

                if (!cookbookIsUnlock)
                {
                    if (canSaleMenus.Count > 0)
                    {
                        LabelUnlock_Remove(cookbookTypes[i]);
                        //直接解锁
                        BtnUnlock_OnUnlock(cookbookTypes[i]);
                    }
                    else
                    {
                        var menuInfo = MBSingleton<DataManager>.Instance.m_TableMgr.m_MenuTable.GetInfoById(kitchenInfo.menuId);
                        LabelUnlock_Create(cookbookTypes[i], string.Format(kitchenInfo.desc, ExtentionFun.ColorFormat(menuInfo.recipeName, foodNameColor)));
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// 初始化店里
        /// </summary>
        public void Initialize()
        {
            // NavMeshSurface.AddData registers the assigned data with the navigation system so
            // that agents can path on it.
            meshSurface.navMeshData = meshData;
            meshSurface.AddData();

            readyFoodTalkTime = 0f;

            btnUnlocks = new Dictionary<CookbookType, FloatingTipsBtnUnlock>();
            labelWithBgUnlocks = new Dictionary<CookbookType, FloatingLabelWithBg>();
            labelWithBgIncomes = new Dictionary<CookbookType, FloatingLabelWithBg>();

            // All spawners must sit on this same GameObject. They are fetched before any of them
            // is initialized, so each can already reach the others through these fields.
            tableSpawmer = gameObject.GetComponent<DiningTableSpawmer>();
            customerSpawmer = gameObject.GetComponent<CustomerSpawmer>();
            orderSpawmer = gameObject.GetComponent<OrderSpawmer>();
            seaCatcherSpawmer = gameObject.GetComponent<SeaCatcherSpawmer>();
            chefSpawmer = gameObject.GetComponent<ChefSpawmer>();
            waiterSpawmer = gameObject.GetComponent<WaiterSpawmer>();
            dropEffectSpawner = gameObject.GetComponent<DropEffectSpawner>();
            receiverSpawner = gameObject.GetComponent<OrderReceiverSpawner>();
            seafoodSpawmer = gameObject.GetComponent<SeafoodSpawmer>();

            InitCookbookTypeList();

            // tableSpawmer goes first; the customer spawner later reads its totalChairCount when
            // deciding whether to add a customer.
            tableSpawmer.Initialize(this);
            customerSpawmer.Initialize(this);
            orderSpawmer.Initialize(this);
            seaCatcherSpawmer.Initialize(this);
            chefSpawmer.Initialize(this);
            waiterSpawmer.Initialize(this);
            dropEffectSpawner.Initialize(this);
            receiverSpawner.Initialize(this);
            seafoodSpawmer.Initialize(this);
        }

        /// <summary>
        /// 进入状态
        /// </summary>
        /// <param name="gameState"></param>
        public void OnEnterState(GameStateId gameState)
        {
            // Work happens only for the Restaurant state. Unlock states are reviewed first, so the
            // final spawning check sees any types unlocked just before.
            if (gameState == GameStateId.Restaurant)
            {
                CheckCookbookIsUnlock();

                OnEvent_RefreshIncome();

                customerSpawmer.CheckIsStartCreateCustomer();
            }
        }

        /// <summary>
        /// 离开状态
        /// </summary>
        /// <param name="gameState"></param>
        public void OnExitState(GameStateId gameState)
        {

        }

        /// <summary>
        /// 尝试说话
        /// </summary>
        /// <param name="target"></param>
        /// <param name="message"></param>
        /// <param name="waitDuration"></param>
        /// <returns></returns>
        public bool TryTalk(Transform target, string message, float waitDuration = 5f)
        {
            // With readyCookTalkInterval 5, a call at time 20 shows its message and blocks further
            // calls until 25. Blocked calls return false and show nothing.
            if (readyFoodTalkTime < Time.time)
            {
                readyFoodTalkTime = Time.time + readyCookTalkInterval;

                GameController.Instance.onCreateMessageFT.Emit(target, message, waitDuration);
                return true;
            }

            return false;
        }

        public Color GetCookbookTypeColor(CookbookType cookbookType)
        {
            // Throws if the enum value is at or past the list's count.
            return cookbookTypeColors[(int)cookbookType];
        }

        public Sprite GetCookbookTypeIcon(CookbookType cookbookType)
        {
            return cookbookTypeIcons[(int)cookbookType];
        }
    }
}
