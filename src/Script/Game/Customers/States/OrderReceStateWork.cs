/*
 * Sends an order receiver to a customer's chair to take the order. Enter looks up the customer
 * again and falls back to Wait if there is none. Update walks to the chair's destPoint, then
 * builds one DOTween sequence. The sequence turns to face the chair and plays the GetOrder
 * animation for the level's ordering time. It then marks the receiver as arrived, shows a sprite
 * message and returns to Wait. If the customer no longer needs a receiver, or order taking is
 * switched off, any running sequence is killed and the receiver returns to Wait.
 */
using DG.Tweening;
using JalriDor.Controllers;
using JalriDor.DataTemplates;
using JalriDor.ScriptTables;
using JalriDor.Utils.FSM;
using UnityEngine;

namespace JalriDor.Games
{
    public class OrderReceStateWork : IState<OrderReceStateId, OrderReceiver>
    {
        private readonly string KEY_GETORDER = "GetOrder";

        private CustomerSpawmer customerSpawmer;
        private Customer customer;
        private PlayerLevelInfo levelInfo;

        private int step = 0;
        private Vector3 lookForward;

        Sequence sequence;

        public void Enter(OrderReceiver usedObject)
        {
            step = 0;
            levelInfo = UserController.Instance.levelInfo;
            customerSpawmer = usedObject.spawner.restaurant.customerSpawmer;
            if (!customerSpawmer.TryGetPlaceMenuInfoCustomer(usedObject, out customer))
            {
                usedObject.stateMachine.ChangeState(OrderReceStateId.Wait);
                return;
            }
        }

        public void Exit(OrderReceiver usedObject)
        {
        }

        public OrderReceStateId GetStateId()
        {
            return OrderReceStateId.Work;
        }

        public void Update(OrderReceiver usedObject)
        {
            // This is checked every frame, including at step 2 while the sequence plays, so any
            // condition turning false aborts through the else branch.
            if (customer != null && customer.GetIsOrderCook() && !customer.GetOrderReceiverIsComed() && GlobalParameter.OrderTakeState)
            {
                if (step == 0)
                {
                    usedObject.Move(customer.chair.destPoint.position, levelInfo.passingSpeed);
                    if (usedObject.CheckArriveDest(customer.chair.destPoint.position))
                    {
                        step = 1;
                    }
                }
                else if (step == 1)
                {
                    lookForward = customer.chair.transform.position - customer.chair.destPoint.position;
                    // A leftover sequence is killed first so it does not keep running alongside
                    // the new one.
                    if (sequence != null)
                    {
                        sequence.Kill();
                        sequence = null;
                    }
                    sequence = DOTween.Sequence();
                    // Durations are divided by OrderTakeSpeedFactor: with a factor of 2, the 0.5 s
                    // turn takes 0.25 s.
                    sequence.Append(usedObject.transform.DORotateQuaternion(Quaternion.LookRotation(lookForward),0.5f/GlobalParameter.OrderTakeSpeedFactor));
                    sequence.AppendCallback(() =>
                    {
                        usedObject.animator.SetBool(KEY_GETORDER, true);
                    });
                    sequence.AppendInterval(levelInfo.orderingTime/GlobalParameter.OrderTakeSpeedFactor);
                    
                    sequence.AppendCallback(() =>
                    {
                        customer.SetOrderReceiverIsComed(true);
                        usedObject.animator.SetBool(KEY_GETORDER, false);
                        // When GetOrderCookIsNew is true, only sprite 12 is shown and no order is
                        // placed. Otherwise sprite 0 is shown and the order is placed with
                        // PlaceSuccess.
                        if (customer.GetOrderCookIsNew())
                        {
                            GameController.Instance.onCreateMessageFT.Emit(usedObject.transform, "<sprite index=12>", 1f);
                        }
                        else
                        {
                            GameController.Instance.onCreateMessageFT.Emit(usedObject.transform, "<sprite index=0>", 1f);
                            customer.PlaceOrderWithMenuInfo(OrderStatus.PlaceSuccess);
                        }
                        usedObject.stateMachine.ChangeState(OrderReceStateId.Wait);
                        sequence = null;
                    });
                    // Step 2 leaves Update idle while the sequence plays.
                    step = 2;
                }
            }
            else
            {
                if (sequence!=null)
                {
                    sequence.Kill();
                    sequence = null;
                }
                usedObject.animator.SetBool(KEY_GETORDER, false);
                usedObject.stateMachine.ChangeState(OrderReceStateId.Wait);
            }
        }
    }
}
