/*
 * Serves a waiter's first carried dish to the customer who ordered it. Enter takes the first
 * entries of takeOrders and takeDishs, falls back to Wait when either is missing, and finds the
 * customer by order id. Update walks to the chair, turns to face it, then moves the dish onto the
 * chair's dishPoint. When that finishes, the customer eats, the order and dish are removed, and
 * the state is entered again to serve the next one.
 */
using JalriDor.Controllers;
using JalriDor.DataTemplates;
using JalriDor.ScriptTables;
using JalriDor.Utils.FSM;
using UnityEngine;
using DG.Tweening;

namespace JalriDor.Games
{
    public class WaiterStateGiveCook : IState<WaiterStateId, Waiter>
    {
        RestaurantOrder order;
        Transform dish;
        Customer customer;
        PlayerLevelInfo levelInfo;
        Vector3 lookForward;
        int step = 0;
        public void Enter(Waiter usedObject)
        {
            levelInfo = UserController.Instance.levelInfo;
            order = usedObject.takeOrders.Count > 0 ? usedObject.takeOrders[0] : null;
            dish = usedObject.takeDishs.Count > 0 ? usedObject.takeDishs[0] : null;
            //如果订单或菜肴为空结束
            step = 0;
            if (order == null || dish == null)
            {
                usedObject.stateMachine.ChangeState(WaiterStateId.Wait);
                return;
            }
            customer = usedObject.spawmer.restaurant.customerSpawmer.FindCustomer(order.orderId);
        }

        public void Exit(Waiter usedObject)
        {
        }

        public WaiterStateId GetStateId()
        {
            return WaiterStateId.GiveCook;
        }

        public void Update(Waiter usedObject)
        {
            // Move is called every frame, including while the turn and dish tweens run.
            usedObject.Move(customer.chair.destPoint.position, levelInfo.servingSpeed);
            if (step == 0)
            {
                if (usedObject.CheckArriveDest(customer.chair.destPoint.position))
                {
                    step = 1;
                }
            }
            else if (step == 1)
            {
                lookForward = customer.chair.transform.position - customer.chair.destPoint.position;
                usedObject.transform.DORotateQuaternion(Quaternion.LookRotation(lookForward), 0.5f / GlobalParameter.SpeedMoveFactor)
                    .onComplete = () =>
                    {
                        // Parenting the dish to dishPoint before tweening its local position to
                        // zero lands it exactly on that point.
                        dish.SetParent(customer.chair.dishPoint);
                        dish.DOLocalMove(Vector3.zero, 0.5f).onComplete = () =>
                         {
                             customer.SetEat();
                             usedObject.RemoveOrder(order, dish);
                             // Entering GiveCook again runs Enter for the next carried order; with
                             // none left, it drops to Wait.
                             usedObject.stateMachine.ChangeState(WaiterStateId.GiveCook);
                         };
                    };
                step = 2;
            }
        }
    }
}
