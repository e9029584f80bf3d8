/*
 * First game state. It shows the launcher panel and starts a coroutine that loads the restaurant
 * prefab while waiting for the SDK and its A/B test setup. Once all three are ready, it
 * initializes the game data with the A/B value, reports two start-up steps to analytics, marks
 * data init as done and enters Restaurant directly. Because the prefab is already loaded at that
 * point, CreateRestaurant can instantiate it without passing through Loading.
 */
using System.Collections;
using ChefOfJalriDor.UI;
using DORLABEX.MelravanAdapter;
using DORLABEX.Util;
using JalriDor.Controllers;
using JalriDor.Managers;
using JalriDor.Utils.FSM;

namespace JalriDor.Games
{
    public class GameStateLauncher:IState<GameStateId,GameDirector>
    {
        private GameSettingConfig gameSetting;
        public void Enter(GameDirector usedObject)
        {
            gameSetting = DataManager.Instance.m_GameSetting;
            usedObject.OpenPanel<UILauncherPanel>(null, false, UILevelSettle.UILevel.Forward).Initialize();
            usedObject.StartCoroutine(CheckABTest(usedObject));
        }

        public void Exit(GameDirector usedObject)
        {
            usedObject.ClosePanel<UILauncherPanel>();
        }

        public GameStateId GetStateId()
        {
            return GameStateId.Launcher;
        }

        public void Update(GameDirector usedObject)
        {
            
        }

        private IEnumerator CheckABTest(GameDirector usedObject)
        {
            bool isRestaurantLoadingFinish = false;
            // The load is started before the SDK waits, so it runs at the same time as them.
            usedObject.LoadingRestaurantPrefab(() =>
            {
                isRestaurantLoadingFinish = true;
            });
            while (!MelravanSdkAdapter.initialized)
            {
                yield return null;
            }
            ExtentionFun.CLog("Melravan SDK Init Success！");
            while (!MelravanSdkAdapter.IsAbTestInited)
            {
                yield return null;
            }
            ExtentionFun.CLog("Melravan SDK ABText Init Success!");
            while (!isRestaurantLoadingFinish)
            {
                yield return null;
            }
            ExtentionFun.CLog("Launcher Init Success！");
            // The A/B key and its fallback value both come from the game settings.
            string ABTest = MelravanSdkAdapter.GetAbConfig(gameSetting.m_ABCTestKey, gameSetting.m_ABCTestDefaultValue);
            DataManager.Instance.InitData(ABTest);
            MelravanGameAnalytics.melravan_game_init(1, "游戏启动");
            MelravanGameAnalytics.melravan_game_init(2, "场景加载");
            GameController.Instance.SetDataInitSuccess();
            usedObject.stateMachine.ChangeState(GameStateId.Restaurant);
        }
    }
}
