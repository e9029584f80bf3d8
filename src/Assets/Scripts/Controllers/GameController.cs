/*
 * Holds the game's global runtime: one persistent object, created before the first scene loads,
 * that loads or seeds the save data, carries the shared signal fields, and wraps scene loading and
 * panel opening and closing. Awake sets input, screen, frame-rate and logging options, then
 * InitSaveData builds defaults on the first run and records the launch. SaveToLocal assigns every
 * SaveData property back to itself before flushing, so the adapter holds the current objects; it
 * runs on pause and on quit. Offline-reward handling waits for SetDataInitSuccess and then follows
 * application focus. Update also polls keypad keys that change the time scale, add chips or
 * experience, and trigger quick settlement.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using ChefOfJalriDor.UI;
using DORLABEX.EventDispacher;
using DORLABEX.Math;
using DORLABEX.UI;
using DORLABEX.Util;
using DORLABEX.View;
using JalriDor.DataTemplates;
using JalriDor.Games;
using JalriDor.Managers;
using JalriDor.ScriptTables;
using JalriDor.UIs;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace JalriDor.Controllers
{
    /// <summary>
    /// 游戏控制器
    /// </summary>
    public class GameController : MonoBehaviour
    {
        /// <summary>
        /// Written into the save only when it is first seeded. An existing save keeps its stored
        /// version.
        /// </summary>
        private const string saveDataVersion = "0.0.1";

        /// <summary>
        /// Built in Awake, which runs inside Initialize before the first scene loads, so scene
        /// scripts can read it from their own Awake.
        /// </summary>
        public SaveData saveData;

        public static GameController Instance;

        #region UI导演相关

        private UIDirector _uiDirector;

        public UIDirector UiDirector
        {
            get
            {
                // Found on demand and cached. Unity's overloaded null check treats a destroyed
                // object as null, so after a scene change the next access searches again and finds
                // the new scene's director. It is null when the scene has none.
                if (_uiDirector == null) _uiDirector = FindObjectOfType<UIDirector>();

                return _uiDirector;
            }
        }

        private FocusDispatch _focusDispatch;

        public FocusDispatch FocusDispatch
        {
            get
            {
                // Same lazy lookup as UiDirector: the object is searched for again after the
                // cached one is destroyed.
                if (_focusDispatch == null) _focusDispatch = FindObjectOfType<FocusDispatch>();

                return _focusDispatch;
            }
        }

        #endregion

        #region 监听事件

        #region 场景监听

        /// <summary>
        /// LoadScene emits this with the name of the scene being left, before loading starts.
        /// </summary>
        public LazySignal<string> OnSceneLoad = new LazySignal<string>();

        /// <summary>
        /// Emitted with the loaded scene's name after the load callback has run.
        /// </summary>
        public LazySignal<string> OnSceneLoadOver = new LazySignal<string>();

        public LazySignal<float, float> onGameCD = new LazySignal<float, float>();

        public LazySignal<GameSettlInfo> onGameSettle = new LazySignal<GameSettlInfo>();

        /// <summary>
        /// 查看单个目标
        /// </summary>
        public LazySignal<int, SeafoodInfo, Action> onGameTargets = new LazySignal<int, SeafoodInfo, Action>();

        public LazySignal<SeaPit> onGameCookbookIcon = new LazySignal<SeaPit>();

        public LazySignal<Seafood> onGameShowSeafood = new LazySignal<Seafood>();

        public LazySignal<int, Seafood, Action<Transform>, float> onGameShowCaseMask =
            new LazySignal<int, Seafood, Action<Transform>, float>();

        public LazySignal<RestaurantOrder, MenuInfo> onGameOrderRefresh = new LazySignal<RestaurantOrder, MenuInfo>();

        public LazySignal<RestaurantOrder, MenuInfo> onGameSeafoodReadyComplate =
            new LazySignal<RestaurantOrder, MenuInfo>();

        public LazySignal<CookbookType, int> onGameCookingOrderCountRefresh = new LazySignal<CookbookType, int>();
        public LazySignal<GolddenCoin> onGameCustomerDropGoldCoin = new LazySignal<GolddenCoin>();
        public LazySignal<Transform, FloatingTipsBar.Info> onGameBarCreateFT = new LazySignal<Transform, FloatingTipsBar.Info>();
        #endregion

        /// <summary>
        /// 生成信息浮动提示
        /// </summary>
        public LazySignal<Transform, string, float> onCreateMessageFT = new LazySignal<Transform, string, float>();

        /// <summary>
        /// 生成厨艺图标浮动提示
        /// </summary>
        public LazySignal<Transform, FloatingTipsCookIcon.Info> onCreateCookIconFT =
            new LazySignal<Transform, FloatingTipsCookIcon.Info>();

        /// <summary>
        /// 生成解锁按钮浮动提示
        /// </summary>
        public LazySignal<Transform, HugeNum, Action, Action<FloatingTipsBtnUnlock>> onCreateBtnUnlockFT =
            new LazySignal<Transform, HugeNum, Action, Action<FloatingTipsBtnUnlock>>();

        /// <summary>
        /// 生成升级按钮浮动提示
        /// </summary>
        public LazySignal<Transform, FloatingTipsBtnUpgrade.Info> onCreateBtnUpgradeFT =
            new LazySignal<Transform, FloatingTipsBtnUpgrade.Info>();

        /// <summary>
        /// 生成浮动文字
        /// </summary>
        public LazySignal<Transform, FloatingLabel.FloatingLabelConf> onCreateFloatingLabelFT =
            new LazySignal<Transform, FloatingLabel.FloatingLabelConf>();

        /// <summary>
        /// 顾客吃饭菜单
        /// </summary>
        public LazySignal<Transform, FloatingTipsCustomerEatBar.Info> onCreateCusomterEatBarFT =
            new LazySignal<Transform, FloatingTipsCustomerEatBar.Info>();

        /// <summary>
        /// 顾客等待提示
        /// </summary>
        public LazySignal<Transform, FloatingTipsCustomerWait.Info> onCreateCustomerWaitFT =
            new LazySignal<Transform, FloatingTipsCustomerWait.Info>();

        /// <summary>
        /// 增加白底浮动字
        /// </summary>
        public LazySignal<Transform, FloatingLabelWithBg.Info> onCreateLabelWithBgFT =
            new LazySignal<Transform, FloatingLabelWithBg.Info>();

        /// <summary>
        /// 增加食物增加浮动字
        /// </summary>
        public LazySignal<Transform, Vector3, FloatingTipsFlyIcon.FlyIconInfo> onCreateFlyIconFT =
            new LazySignal<Transform, Vector3, FloatingTipsFlyIcon.FlyIconInfo>();

        /// <summary>
        /// 收集金币到钱包
        /// </summary>
        public LazySignal<GolddenCoin> onCollectCoin = new LazySignal<GolddenCoin>();

        /// <summary>
        /// 收集经验到人物头像里面
        /// </summary>
        public LazySignal<EffectExp> onCollectExp = new LazySignal<EffectExp>();

        public LazySignal onGamePlaceOrder = new LazySignal();

        public LazySignal onRefreshChefIncome = new LazySignal();

        /// <summary>
        /// 渔场快速结算
        /// </summary>
        public LazySignal<bool> QuickSettle = new LazySignal<bool>();
        #endregion

        public MenuInfo catchSeaMenuInfo;

        /// <summary>
        /// Stays false until SetDataInitSuccess, so focus changes before then trigger no
        /// offline-reward work.
        /// </summary>
        private bool IsInitDataSuccess;

        /// <summary>
        /// 等待场景加载完成之后回调
        /// </summary>
        private Action currentLoadSceneAction;

        /// <summary>
        /// BeforeSceneLoad runs this before any object in the first scene awakes. AddComponent
        /// calls Awake immediately, so the settings and save data are ready first.
        /// DontDestroyOnLoad keeps the object alive across scene changes.
        /// </summary>
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
        private static void Initialize()
        {
            if (Instance == null)
            {
                //将本物体命名为“GameController”
                Instance = new GameObject(typeof(GameController).Name).AddComponent<GameController>();
                DontDestroyOnLoad(Instance.gameObject);
            }
        }

        private void Awake()
        {
            // Single touch only, the screen never sleeps, 60 fps target, and Unity's default
            // logger switched off.
            Input.multiTouchEnabled = false;
            Screen.sleepTimeout = -1;
            Application.targetFrameRate = 60;
            Debug.unityLogger.logEnabled = false;
            InitSaveData();
        }
        /// <summary>
        /// Constructing SaveData opens gameData.sav. When the file holds no isInit key the flag
        /// reads false, and the run is treated as the first one.
        /// </summary>
        private void InitSaveData()
        {
            //密钥暂时没用 不检查时间作弊
            saveData = new SaveData("gameData.sav", new string('0', 32), false);
            // Each default is assigned through a property setter, so it is both written to the
            // adapter and cached. The chef and sea-catcher level lists each start with three
            // entries at level 1.
            if (!saveData.isInit)
            {
                ExtentionFun.CLog("游戏初次运行，初始化本地数据",Color.green);
                saveData.gameSettings = new TemplateSettings
                {
                    musicOn = true,
                    soundOn = true,
                    vibrateOn = true,
                };
                saveData.userInfo = new TemplateUserInfo
                {
                    nickname = "000",
                    restaurantLv = 1,
                    exp = (HugeNum)0,
                    chip = (HugeNum)0,
                    gem = 0,

                    lastOrderId = 0,
                    orders = new List<RestaurantOrder>(),
                    diningTables = new List<bool>(),

                    chefLvs = new List<int>
                    {
                        1,
                        1,
                        1,
                    },
                    seaCatcherLvs = new List<int>
                    {
                        1,
                        1,
                        1,
                    },
                    cookbooks = new Dictionary<int, Cookbook>(),
                    unlockCookbookTypes = new Dictionary<CookbookType, bool>(),
                    handBookIds = new List<int>(),

                    runningTime = 0,
                    loginTime = TimeUtil.UtcNow(),
                    logoutTime = TimeUtil.UtcNow().ToString(CultureInfo.CurrentCulture),
                    offlineTotalTime = 0,

                    buffStateData = new Dictionary<int, float>(),
                    adPointActiveTime = new Dictionary<int, int>(),
                    lockStatePool = new Dictionary<string, bool>(),
                };
                saveData.Tutorials = new TemplateTutorials
                {

                    progresses = new Dictionary<TutorialsProgress, bool>()

                };
                // isInit and version are set last, once every default is in place.
                saveData.isInit = true;
                saveData.version = saveDataVersion;
            }

            // A missing history list is replaced with an empty one. Assigning it through the
            // setter also stores it.
            saveData.historyVersion = saveData.historyVersion == null ? new List<string>() : saveData.historyVersion;
            // Keeps the most recent app versions, oldest first, at most eight. With eight entries
            // and a new AppVersion, RemoveAt(0) drops the oldest and Add appends the new one,
            // leaving eight. A version already in the list changes nothing.
            if (saveData.historyVersion.Find(v => v == AppUtil.AppVersion) == null)
            {
                if (saveData.historyVersion.Count < 8)
                {
                    saveData.historyVersion.Add(AppUtil.AppVersion);
                }
                else
                {
                    saveData.historyVersion.RemoveAt(0);
                    saveData.historyVersion.Add(AppUtil.AppVersion);
                }
            }

            // Every launch stamps loginTime and increments runningTime, then Flush writes these
            // together with any seeded defaults.
            saveData.userInfo.loginTime = TimeUtil.UtcNow();
            saveData.userInfo.runningTime++;
            saveData.Flush();
        }

        /// <summary>
        /// Runs from OnApplicationPause (only when pausing) and from OnApplicationQuit. Each setter
        /// calls the adapter's Set, so all four assignments must come before Flush.
        /// </summary>
        public void SaveToLocal()
        {
            //数据都是提交的引用所以 进行赋值操作 不然数据可能没更新
            saveData.gameSettings = saveData.gameSettings;
            saveData.userInfo = saveData.userInfo;
            saveData.Tutorials = saveData.Tutorials;
            saveData.historyVersion = saveData.historyVersion;
            saveData.Flush();
        }

        /// <summary>
        /// Opens the offline-reward gate and runs the check at once, as if focus had just been
        /// gained.
        /// </summary>
        public void SetDataInitSuccess()
        {
            IsInitDataSuccess = true;
            UpdateOfflineReward(true);
        }

        #region 游戏暂停功能

        /// <summary>
        /// 游戏暂停功能
        /// </summary>
        public void GamePause(bool isPause = true)
        {
            // Sets the time scale to exactly 0 or 1, so unpausing also discards any speed set with
            // the keypad keys.
            Time.timeScale = isPause ? 0 : 1;
        }

        #endregion

        #region 游戏场景方面

        /// <summary>
        /// 载入游戏场景
        /// </summary>
        /// <param name="sceneName">type为SceneName的场景枚举</param>
        /// <param name="callback">载入完成回调函数</param>
        /// <param name="loadMode">载入方式，默认为Single，可选<see cref="LoadSceneMode"/> 的枚举</param>
        public void LoadScene(SceneName sceneName, Action callback = null, LoadSceneMode loadMode = LoadSceneMode.Single)
        {
            // The enum value is used directly as the build index, so SceneName values must follow
            // the order of scenes in the build settings.
            LoadScene((int)sceneName, callback, loadMode);
        }

        /// <summary>
        /// 载入游戏场景
        /// </summary>
        /// <param name="callback">载入完成回调函数</param>
        public void LoadScene(Action callback = null)
        {
            // Reloads the active scene in Single mode.
            var sceneIndex = SceneManager.GetActiveScene().buildIndex;
            LoadScene(sceneIndex, callback);
        }

        /// <summary>
        /// 载入游戏场景
        /// </summary>
        /// <param name="sceneIndex">场景的编号</param>
        /// <param name="callback">载入完成回调函数</param>
        /// <param name="loadMode">载入方式，默认为Single，可选<see cref="LoadSceneMode"/> 的枚举</param>
        public void LoadScene(int sceneIndex, Action callback = null, LoadSceneMode loadMode = LoadSceneMode.Single)
        {
            // Only one pending callback is kept; a second call before the first load finishes
            // replaces it. The handler is attached before loading so it catches this load's
            // sceneLoaded event.
            OnSceneLoad.Emit(SceneManager.GetActiveScene().name);
            currentLoadSceneAction = callback;
            SceneManager.sceneLoaded += SceneLoadCallBack;
            SceneManager.LoadScene(sceneIndex, loadMode);
        }

        /// <summary>
        /// 加载场景之后的一个回调方法
        /// </summary>
        /// <param name="scene">已加载的场景</param>
        /// <param name="loadMode">加载场景的方式</param>
        private void SceneLoadCallBack(Scene scene, LoadSceneMode loadMode)
        {
            // The callback runs before OnSceneLoadOver listeners. The handler then detaches
            // itself, so it fires for a single load event only, including in Additive mode.
            currentLoadSceneAction?.Invoke();
            OnSceneLoadOver.Emit(scene.name);
            SceneManager.sceneLoaded -= SceneLoadCallBack;
        }

        #endregion
        #region UI打开关闭相关

        /// <summary>
        /// The type's short name, without namespace, is passed to UIDirector as the panel name.
        /// </summary>
        public T OpenPanel<T>(object args = null, bool ignoreAnimation = false, UILevelSettle.UILevel level = UILevelSettle.UILevel.Common) where T : ViewScriptBase
        {
            string name = typeof(T).Name;
            return OpenPanel(name, args, ignoreAnimation, level) as T;
        }

        /// <summary>
        /// 用名字打开界面 可以使带命名空间名字
        /// </summary>
        /// <param name="panelName"></param>
        /// <param name="argsOpen"></param>
        /// <returns></returns>
        public ViewScriptBase OpenPanel(string panelName, object argsOpen = null, bool ignoreAnimation = false, UILevelSettle.UILevel level = UILevelSettle.UILevel.Common)
        {
            return UiDirector.OpenView(panelName, argsOpen, ignoreAnimation, level);
        }

        public void ClosePanel<T>(object argsClose = null, bool ignoreAnimation = false)
        {
            string panelName = typeof(T).Name;
            ClosePanel(panelName, argsClose, ignoreAnimation);
        }

        /// <summary>
        /// 关闭Panel界面
        /// </summary>
        /// <param name="panelName">Panel名称</param>
        /// <param name="argClose">关闭</param>
        public void ClosePanel(string panelName, object argClose = null, bool ignoreAnimation = false)
        {
            // When no UIDirector is found, the close is logged and ignored.
            if (UiDirector == null)
            {
                ExtentionFun.CLog("UiDirector为空");
                return;
            }
            UiDirector.CloseView(panelName, argClose, ignoreAnimation);
        }

        #endregion

        private void Update()
        {
            TimeScaleDebug();
            PlayerInfoDebug();
            CatchSeaDebug();
        }

        /// <summary>
        /// 时间比例测试快捷功能;
        /// 小键盘9加速 小键盘8减速
        /// </summary>
        private void TimeScaleDebug()
        {
            if (Input.GetKeyDown(KeyCode.Keypad9))
            {
                Time.timeScale += 0.2f;
                ExtentionFun.CLog($"时间比例增加{Time.timeScale}");
            }

            if (Input.GetKeyDown(KeyCode.Keypad8))
            {
                // Lower bound example: starting from 1.0, presses give 0.8, 0.6, 0.4, then about
                // 0.2. At 0.2 the check fails and the scale stays where it is.
                if (Time.timeScale > 0.3f)
                {
                    Time.timeScale -= 0.2f;
                    ExtentionFun.CLog($"时间比例减少{Time.timeScale}");
                }
                else
                {
                    ExtentionFun.CLog($"时间比例达到下限{Time.timeScale}");
                }
            }
        }

        /// <summary>
        /// 钱 经验测试接口 小键盘加号加钱 小键盘回车加经验
        /// </summary>
        private void PlayerInfoDebug()
        {
            if (Input.GetKeyDown(KeyCode.KeypadPlus))
            {
                UserController.Instance.AddChip((HugeNum)100000);
            }
            if (Input.GetKeyDown(KeyCode.KeypadEnter))
            {
                // Adds the amount held in the current levelInfo.experience.
                UserController.Instance.AddExp(UserController.Instance.levelInfo.experience);
            }
        }

        private void CatchSeaDebug()
        {
            if (Input.GetKeyDown(KeyCode.KeypadPeriod))
            {
                // Keypad period emits true and keypad 0 emits false. The listeners decide what
                // each value means.
                QuickSettle.Emit(true);
            }
            if (Input.GetKeyDown(KeyCode.Keypad0))
            {
                QuickSettle.Emit(false);
            }
        }

        /// <summary>
        /// Waits one frame, then opens the offline revenue panel only when the offline config is
        /// active, its view isn't already open, and runningTime is above zero. InitSaveData
        /// increments runningTime on each launch.
        /// </summary>
        private IEnumerator CheckOfflineReward()
        {
            yield return null;
            var conf = MBSingleton<DataManager>.Instance.m_PanelConfig.m_UIOfflineConf;
            if (conf.OfflineRewardActive && !conf.IsOpenView && saveData.userInfo.runningTime > 0)
            {
                GameDirector.Instance.OpenPanel<UIOfflineRevenuePanel>();
            }
        }

        /// <summary>
        /// Gaining focus starts the delayed check. Losing focus asks UserController to reset its
        /// offline timestamp. Both are skipped until data init has succeeded.
        /// </summary>
        private void UpdateOfflineReward(bool isOn)
        {
            if (!IsInitDataSuccess) return;
            if (isOn)
            {
                StartCoroutine(CheckOfflineReward());
            }
            else
            {
                UserController.Instance.ResetOfflineDateTime();
            }
        }

        #region 生命周期

        private void OnDestroy()
        {
        }

        /// <summary>
        /// The pause event is emitted on both pause and resume, but saving happens only when
        /// pausing.
        /// </summary>
        private void OnApplicationPause(bool pauseStatus)
        {
            GlobalEvent.OnApplicationPauseEvent.Emit();
            ExtentionFun.CLog("OnApplicationPause");
            if (pauseStatus)
            {
                SaveToLocal();
            }
        }

        private void OnApplicationFocus(bool hasFocus)
        {
            GlobalEvent.OnApplicationFocusEvent.Emit(hasFocus);
            UpdateOfflineReward(hasFocus);
        }

        /// <summary>
        /// Reports the session length, in whole seconds since the loginTime set in InitSaveData, to
        /// the analytics logout call. It then emits the quit event and saves.
        /// </summary>
        private void OnApplicationQuit()
        {

            // 游戏退出时触发的事件
            MelravanGameAnalytics.melravan_game_logout(
                (int)(TimeUtil.UtcNow() - saveData.userInfo.loginTime).TotalSeconds);
            GlobalEvent.OnApplicationQuitEvent.Emit();
            SaveToLocal();
            ExtentionFun.CLog("OnApplicationQuit");
        }

        #endregion
    }
}
