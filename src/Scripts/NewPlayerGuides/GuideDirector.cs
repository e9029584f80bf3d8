/*
 * Tutorial coordinator. Initialize builds the guide state machine with the restaurant guide state
 * and must run before the game-state hooks use it. Entering the Restaurant game state switches the
 * guide to its Restaurant state at once, while leaving it switches to None one frame later through
 * a coroutine on this component. Other game states are ignored. Analytics sends a guide step
 * number as an event, and IsHaveOpenView asks the game director about open panels, passing the
 * main menu to be ignored.
 */
namespace JalriDor.NewPlayerGuides
{
    using System.Collections;
    using System.Collections.Generic;
    using DORLABEX.MelravanAdapter;
    using JalriDor.Games;
    using UnityEngine;

    /// <summary>
    /// 新手引导：随游戏状态进出引导状态（是否开启引导由引导状态自己检查）
    /// </summary>
    public class GuideDirector : MonoBehaviour
    {
        // 引导打点编号
        public enum AnalyticsId
        {
            Id1 = 1,
            Id2 = 2,
            Id3 = 3,
            Id4 = 4,
            Id11 = 11,
            Id12 = 12,
            Id13 = 13,
            Id14 = 14,
            Id15 = 15,
            Id16 = 16,
            Id17 = 17,
            Id18 = 18,
            Id19 = 19,
            Id21 = 21,
            Id25 = 25,
            Id26 = 26,
            Id27 = 27,
        }

        // 常驻的主界面不算“打开的界面”
        private static readonly Dictionary<string, bool> _ignoreViews = new Dictionary<string, bool>
        {
            { nameof(ChefOfJalriDor.UI.UIMainMenuPanel), true },
        };

        private GuideStateMachine _stateMachine;

        public void Initialize()
        {
            _stateMachine = new GuideStateMachine(this);
            _stateMachine.RegisterState(new GuideStateRestaurant());
        }

        public void OnEnterState(GameStateId gameState)
        {
            if (gameState == GameStateId.Restaurant)
            {
                _stateMachine.ChangeState(GuideStateId.Restaurant);
            }
        }

        public void OnExitState(GameStateId gameState)
        {
            if (gameState == GameStateId.Restaurant)
            {
                // 离开餐馆常由引导所指的按钮触发：等这次点击里引导自己的回调走完，下一帧再退出
                StartCoroutine(ExitNextFrame());
            }

            // Runs on this component, so the object must be active for the coroutine to start.
            IEnumerator ExitNextFrame()
            {
                yield return null;
                _stateMachine.ChangeState(GuideStateId.None);
            }
        }

        public void Analytics(AnalyticsId id)
        {
            // The enum's numeric value is sent, not its name; for example, Id25 arrives as 25.
            MelravanAnalysis.Event("game_guide", "guide_id", (int)id);
        }

        public bool IsHaveOpenView()
        {
            return GameDirector.Instance.IsHaveOpenPanel(_ignoreViews);
        }
    }
}
