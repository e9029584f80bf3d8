/*
 * State machine for an order receiver, bound to it through Initialize at construction.
 */
using JalriDor.Utils.FSM;
using UnityEngine;

namespace JalriDor.Games
{
    public class OrderReceStateMachine : StateMachine<OrderReceStateId, OrderReceiver>
    {
        public OrderReceStateMachine(OrderReceiver orderReceiver)
        {
            Initialize(orderReceiver);
        }
    }
}
