/*
 * Idle chef state: on entry it shows the sleep effect and hides the tips bar, on exit it restores
 * both, and each frame it polls for a queued order to switch to Work.
 */
using JalriDor.Utils.FSM;
using UnityEngine;
namespace JalriDor.Games
{
    /// <summary>
    /// 厨师状态-等待
    /// </summary>
    public class ChefStateWait : IState<ChefStateId, Chef>
    {
        public void Enter(Chef usedObject)
        {
            usedObject.SetStand();
            usedObject.zzzFX.SetActive(true);
            usedObject.HideTipsBar();
        }

        public void Exit(Chef usedObject)
        {
            usedObject.zzzFX.SetActive(false);
            usedObject.ShowTipsBar();
        }

        public ChefStateId GetStateId()
        {
            return ChefStateId.Wait;
        }

        public void Update(Chef usedObject)
        {
            if (usedObject.IsHaveOrder())
            {
                usedObject.stateMachine.ChangeState(ChefStateId.Work);
            }
        }
    }
}
