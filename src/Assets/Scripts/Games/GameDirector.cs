/*
 * Singleton that drives the top-level flow between the launcher, loading, restaurant and catch-sea
 * states. ToRestaurant and ToCatchSea record the target in toGameStateId and enter Loading. The
 * loading panel then calls LoadingPrefab, which loads the target's prefab asynchronously from
 * Resources and changes to the target state. That state's Enter instantiates the scene through
 * CreateRestaurant or CreateSeaPit from the loaded prefab. The class also wraps UIDirector,
 * opening and closing panels by type name, and forwards every state enter and exit to audio, the
 * restaurant and the guide. Start calls Initialize.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Cinemachine;
using DORLABEX.Util;
using DORLABEX.UI;
using ChefOfJalriDor.UI;
using DORLABEX.View;
using JalriDor.Controllers;
using DORLABEX.MelravanAdapter;
using JalriDor.Managers;
using JalriDor.NewPlayerGuides;
using JalriDor.ScriptTables;
using UnityEngine;
using Object = UnityEngine.Object;

namespace JalriDor.Games
{
    public class GameDirector:MBSingleton<GameDirector>
    {
        [Header("初始化状态")]
        public GameStateId initialStateId;
        [Header("虚拟相机")]
        [Tooltip("餐馆虚拟相机")]
        public CinemachineVirtualCamera vCamRestaurant;
        [Tooltip("赶海虚拟相机")]
        public CinemachineVirtualCamera vCamCatchSea;
        [Header("海鲜馆")]
        [Tooltip("根节点")]
        public Transform restaurantRoot;
        /// <summary>
        /// {0} is replaced by the level id. Only id 1 is passed, by LoadingRestaurantPrefab.
        /// </summary>
        [Tooltip("场景预制体位置")]
        public string restaurantPrefabPathFormat = "Prefabs/RestaurantLevels/Restaurant_{0}";
        [Header("赶海")]
        [Tooltip("根节点")]
        public Transform catchSeaRoot;
        [Tooltip("场景预制体位置前缀")]
        public string catchSeaPrefabPathFormat = "Prefabs/CatchSeaLevels/CatchSea_{0}";
        
        [HideInInspector] public GameStateMachine stateMachine;
        [HideInInspector] public UIDirector uIDirector;
        [HideInInspector] public GuideDirector guideDirector;
        [HideInInspector] public SeafoodRestaurant restaurant;
        [HideInInspector] public SeaPit seaPit;

        [HideInInspector]
        public MenuInfo catchSeaMenuInfo;
        [HideInInspector]
        public Camera cameraMain;
        
        
        
        /// <summary>
        /// The state LoadingPrefab switches to once its prefab is loaded. ToRestaurant and
        /// ToCatchSea set it before entering Loading.
        /// </summary>
        [HideInInspector]
        public GameStateId toGameStateId;

        /// <summary>
        /// Loaded prefab assets, not scene instances. CreateSeaPit and CreateRestaurant instantiate
        /// from them.
        /// </summary>
        private SeaPit catchSeaPrefab;
        private SeafoodRestaurant restaurantPrefab;
        

        /// <summary>
        /// Polls once per frame until the request finishes. onFinish receives null if nothing loads
        /// at the path or the asset is not a SeaPit, because of the as cast.
        /// </summary>
        private IEnumerator CoroutineLoadingCatchSeaPrefab(int id,Action<SeaPit> onFinish)
        {
            string path = string.Format(catchSeaPrefabPathFormat, id);
            ResourceRequest request = Resources.LoadAsync<SeaPit>(path);
            while (!request.isDone)
            {
                yield return null;
            }
            var seaPitPrefab = request.asset as SeaPit;
            onFinish?.Invoke(seaPitPrefab);
        }

        private IEnumerator CoroutineLoadingRestaurantPrefab(int id, Action<SeafoodRestaurant> onFinish)
        {
            string path = string.Format(restaurantPrefabPathFormat, id);
            ResourceRequest request = Resources.LoadAsync<SeafoodRestaurant>(path);
            while (!request.isDone)
            {
                yield return null;
            }

            var restaurantPrefab = request.asset as SeafoodRestaurant;
            onFinish?.Invoke(restaurantPrefab);
        }

        private void LoadingCatchSeaPrefab(Action onFinish = null)
        {
            // Reads catchSeaMenuInfo, so ToCatchSea must have stored a menu first.
            var id = MathUtil.RandomPick(catchSeaMenuInfo.beachIdArray);
            StartCoroutine(CoroutineLoadingCatchSeaPrefab(id, (SeaPit seaPitPrefab) => {
                catchSeaPrefab = seaPitPrefab;
                onFinish?.Invoke();
            }));
        }

        private void ToGameState()
        {
            stateMachine.ChangeState(toGameStateId);
        }
        

        /// <summary>
        /// Finds the UI and guide directors in the scene and registers the four states. The enter
        /// and exit handlers are attached before the first ChangeState.
        /// </summary>
        public void Initialize()
        {
            cameraMain = Camera.main;
            stateMachine = new GameStateMachine(this);
            uIDirector=FindObjectOfType<UIDirector>();
            guideDirector=FindObjectOfType<GuideDirector>();
            stateMachine.RegisterState(new GameStateLauncher());
            stateMachine.RegisterState(new GameStateLoading());
            stateMachine.RegisterState(new GameStateRestaurant());
            stateMachine.RegisterState(new GameStateCatchSea());
            guideDirector.Initialize();
            stateMachine.onEnterState += OnEnterState;
            stateMachine.onExitState += OnExitState;
            stateMachine.ChangeState(initialStateId);

        }
        
        private void OnEnterState(GameStateId gameState)
        {
            AudioController.Instance.PlayBgMusic(gameState);
            // restaurant is null until CreateRestaurant runs, for example during the launcher
            // state.
            restaurant?.OnEnterState(gameState);
            guideDirector.OnEnterState(gameState);
        }
        private void OnExitState(GameStateId gameState)
        {
            restaurant?.OnExitState(gameState);
            guideDirector.OnExitState(gameState);
        }

        private void Start()
        {
            Initialize();
        }

        /// <summary>
        /// Detaches the state handlers when the singleton is destroyed.
        /// </summary>
        protected override void SingletonDestroy()
        {
            base.SingletonDestroy();
            this.stateMachine.onEnterState -= OnEnterState;
            this.stateMachine.onExitState -= OnExitState;
        }

        /// <summary>
        /// 打开面板
        /// </summary>
        /// <param name="args"></param>
        /// <param name="ignoreAnimation">是否忽略动画</param>
        /// <param name="level">深度等级</param>
        /// <typeparam name="T">面板名称和脚本名称一样，而且必须为ViewScriptBase派生类</typeparam>
        /// <returns></returns>
        public T OpenPanel<T>(object args = null,bool ignoreAnimation=false,UILevelSettle.UILevel level=UILevelSettle.UILevel.Common) where T : ViewScriptBase
        {
            // The panel is found by the type's name, so the view must carry the same name as its
            // script class.
            var name = typeof(T).Name;
            return OpenPanel(name, args, ignoreAnimation, level) as T;
        }
        /// <summary>
        /// 面板名称和脚本名称要一样
        /// </summary>
        /// <param name="panelName"></param>
        /// <param name="argsOpen"></param>
        /// <param name="ignoreAnimation"></param>
        /// <param name="level"></param>
        /// <returns></returns>
        public ViewScriptBase OpenPanel(string panelName, object argsOpen = null, bool ignoreAnimation = false,UILevelSettle.UILevel level=UILevelSettle.UILevel.Common)
        {
            return uIDirector.OpenView(panelName, argsOpen,ignoreAnimation,level);
        }

        public void ClosePanel<T>(object argsClose = null, bool ignoreAnimation = false)
        {
            var name = typeof(T).Name;
            ClosePanel(name, argsClose, ignoreAnimation);
        }
        public void ClosePanel(string panelName, object argClose = null, bool ignoreAnimation = false)
        {
            // Logs and returns instead of closing when no UIDirector was found.
            if (uIDirector == null) {
                ExtentionFun.CLog("UiDirector为空");
                return;
            }
            uIDirector.CloseView(panelName, argClose, ignoreAnimation);
        }

        public void SetUILevel(Transform uiTrans,UILevelSettle.UILevel level){
            if (uIDirector == null) {
                ExtentionFun.CLog("UiDirector为空");
                return;
            }
            uIDirector.SetUILevel(uiTrans,level);
        }
        public T FindOpenPanel<T>() where T : ViewScriptBase
        {
            var name = typeof(T).Name;
            return uIDirector.FindOpenViewInScene(name) as T;
        }

        public bool IsHaveOpenPanel<T>()
        {
            var name = typeof(T).Name;
            return uIDirector.IsHaveOpenView(name);
        }
        
        public bool IsHaveOpenPanel(Dictionary<string, bool> names)
        {
            return uIDirector.IsHaveOpenView(names);
        }

        public  void LoadingRestaurantPrefab(Action onFinish = null)
        {
            // Always loads level id 1. The launcher state calls this too, before the restaurant is
            // first entered.
            StartCoroutine(CoroutineLoadingRestaurantPrefab(1, (SeafoodRestaurant restaurantPrefab) =>
            {
                this.restaurantPrefab = restaurantPrefab;
                onFinish?.Invoke();
            }));
        }

        /// <summary>
        /// Creates the sea pit only when none exists, using the prefab stored by
        /// LoadingCatchSeaPrefab.
        /// </summary>
        public void CreateSeaPit()
        {
            if (seaPit == null)
            {
                seaPit = Instantiate(catchSeaPrefab, catchSeaRoot);
                seaPit.Initialize(catchSeaMenuInfo);
            }
        }

        public void DestroySeaPit()
        {
            if (seaPit!=null)
            {
                // The field is not cleared here. Once Unity destroys the object at the end of the
                // frame, seaPit compares equal to null, so a later CreateSeaPit builds a new pit.
                Destroy(seaPit.gameObject);
            }
        }
        public void CreateRestaurant()
        {
            if (restaurant == null)
            {
                restaurant = Instantiate(restaurantPrefab, restaurantRoot);
                restaurant.Initialize();
            }
        }

        public void DestroyRestaurant()
        {
            if (restaurant!=null)
            {
                Destroy(restaurant.gameObject);
            }
        }

        /// <summary>
        /// Called by the loading panel. Any target other than Restaurant or CatchSea starts no
        /// load, so the state stays in Loading.
        /// </summary>
        public void LoadingPrefab()
        {
            switch (toGameStateId)
            {
                case GameStateId.Restaurant:
                    LoadingRestaurantPrefab(ToGameState);
                    break;
                case GameStateId.CatchSea:
                    LoadingCatchSeaPrefab(ToGameState);
                    break;
            }
        }
        public void ToRestaurant()
        {
            toGameStateId = GameStateId.Restaurant;
            stateMachine.ChangeState(GameStateId.Loading);
        }

        /// <summary>
        /// The menu is stored before entering Loading because the beach pick and the sea pit's
        /// Initialize both read it.
        /// </summary>
        public void ToCatchSea(MenuInfo menuInfo)
        {
            catchSeaMenuInfo = menuInfo;
            toGameStateId = GameStateId.CatchSea;
            stateMachine.ChangeState(GameStateId.Loading);
        }
    }

}
