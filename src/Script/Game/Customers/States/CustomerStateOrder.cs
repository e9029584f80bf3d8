/*
 * Order state of a customer: on entry it reads the current player level info and calls
 * SetHoldAnOrder and SetWaitOrder on the customer, and on exit it calls UnsetWaitOrder. Update
 * does nothing, so this state is only left when other code calls ChangeState.
 */
using DG.Tweening;
using JalriDor.Controllers;
using JalriDor.DataTemplates;
using JalriDor.ScriptTables;
using JalriDor.Utils.FSM;
using UnityEngine;

namespace JalriDor.Games
{
    public class CustomerStateOrder : IState<CustomerStateId, Customer>
    {
        private CustomerSpawmer spawmer;
        private PlayerLevelInfo levelInfo;
        private float waitTime = 3;

        public void Enter(Customer usedObject)
        {
            levelInfo = UserController.Instance.levelInfo;
            waitTime = levelInfo.orderingTime;
            usedObject.SetHoldAnOrder();
            usedObject.SetWaitOrder();
        }

        public void Exit(Customer usedObject)
        {
            usedObject.UnsetWaitOrder();
        }

        public CustomerStateId GetStateId()
        {
            return CustomerStateId.Order;
        }

        public void Update(Customer usedObject)
        {
        }
    }
}
