/*
 * Idle state of an order receiver. Each frame it walks back to its initial position at the level's
 * passing speed. It switches to Work once the customer spawner has a customer for it and
 * GlobalParameter.OrderTakeState is on.
 */
using JalriDor.Controllers;
using JalriDor.ScriptTables;
using JalriDor.Utils.FSM;
using UnityEngine;

namespace JalriDor.Games
{
    public class OrderReceStateWait : IState<OrderReceStateId, OrderReceiver>
    {
        private PlayerLevelInfo levelInfo;
        private CustomerSpawmer customerSpawmer;
        Customer customer;
        public void Enter(OrderReceiver usedObject)
        {
            levelInfo = UserController.Instance.levelInfo;
            customerSpawmer = usedObject.spawner.restaurant.customerSpawmer;
        }

        public void Exit(OrderReceiver usedObject)
        {
        }

        public OrderReceStateId GetStateId()
        {
            return OrderReceStateId.Wait;
        }

        public void Update(OrderReceiver usedObject)
        {
            usedObject.Move(usedObject.initialPosition, levelInfo.passingSpeed);
            // The customer found here is not passed on; Work looks one up again in its Enter.
            if(customerSpawmer.TryGetPlaceMenuInfoCustomer(usedObject, out customer)&& GlobalParameter.OrderTakeState)
            {
                usedObject.stateMachine.ChangeState(OrderReceStateId.Work);
            }
        }
    }
}
