/*
 * State machine for a waiter, bound to it through Initialize at construction.
 */
using JalriDor.Utils.FSM;
using UnityEngine;

namespace JalriDor.Games
{
    public class WaiterStateMachine : StateMachine<WaiterStateId, Waiter>
    {
        public WaiterStateMachine(Waiter waiter)
        {
            Initialize(waiter);
        }
    }
}
