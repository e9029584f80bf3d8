/*
 * Idle state of a waiter. Each frame it walks back to its default position at the level's serving
 * speed, and switches to TakeCook as soon as the spawner reports any chef bound to this waiter.
 */
using JalriDor.Controllers;
using JalriDor.ScriptTables;
using JalriDor.Utils.FSM;
using UnityEngine;

namespace JalriDor.Games
{
    public class WaiterStateWait : IState<WaiterStateId, Waiter>
    {
        PlayerLevelInfo levelInfo;
        public void Enter(Waiter usedObject)
        {
            levelInfo = UserController.Instance.levelInfo;
        }

        public void Exit(Waiter usedObject)
        {
        }

        public WaiterStateId GetStateId()
        {
            return WaiterStateId.Wait;
        }

        public void Update(Waiter usedObject)
        {
            usedObject.Move(usedObject.defaultPosition, levelInfo.servingSpeed);
            if (usedObject.spawmer.GetChefsBindingWithWaiter(usedObject).Count > 0)
            {
                usedObject.stateMachine.ChangeState(WaiterStateId.TakeCook);
            }
        }
    }
}
