/*
 * Chef state machine that binds its chef as the object every registered state receives.
 */
using JalriDor.Utils.FSM;
using UnityEngine;
namespace JalriDor.Games
{
    /// <summary>
    /// 厨师状态机
    /// </summary>
    public class ChefStateMachine : StateMachine<ChefStateId, Chef>
    {
        public ChefStateMachine(Chef chef)
        {
            Initialize(chef);
        }
    }
}
