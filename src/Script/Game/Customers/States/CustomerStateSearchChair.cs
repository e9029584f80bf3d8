/*
 * Walks a customer to a free dining chair and seats them. Enter takes a chair from
 * DiningTable.GetFreeChair, calls SetFree(false) on it and stores it on the customer. Update walks
 * to the chair's destPoint, then plays a one-shot DOTween sequence that turns and jumps the
 * customer onto the seat and switches to Order.
 */
using DG.Tweening;
using JalriDor.Utils.FSM;
using UnityEngine;

namespace JalriDor.Games
{
    public class CustomerStateSearchChair : IState<CustomerStateId, Customer>
    {
        private DiningChair diningChair;
        private int step = 0;

        public void Enter(Customer usedObject)
        {
            step = 0;
            diningChair = DiningTable.GetFreeChair();
            diningChair?.SetFree(false);
            usedObject.setSeat(diningChair);
        }

        public void Exit(Customer usedObject)
        {
        }

        public CustomerStateId GetStateId()
        {
            return CustomerStateId.SearchChair;
        }

        public void Update(Customer usedObject)
        {
            // With no free chair, Update returns at once each frame and the customer stays in this
            // state.
            if (diningChair == null) return;
            if (step == 0)
            {
                usedObject.Move(diningChair.destPoint.position);
                if (usedObject.CheckArriveDest(diningChair.destPoint.position))
                {
                    step = 1;
                }
            }
            else if (step == 1)
            {
                ToChair(usedObject);
                // At step 2 Update does nothing while the tween runs; the tween's final callback
                // changes state.
                step = 2;
            }
        }

        private void ToChair(Customer usedObject)
        {
            // The NavMesh agent is disabled so that the tweens, not the agent, move the transform.
            usedObject.agent.enabled = false;
            Sequence mSeq = DOTween.Sequence();
            // This is the direction from the approach point to the chair. The first 0.5 s turn
            // faces it, then a turn to the seat's facing runs together with a 0.5 s jump of height
            // 1.
            Vector3 forwardToPos = diningChair.transform.position - diningChair.destPoint.position;
            mSeq.Append(usedObject.transform.DORotateQuaternion(Quaternion.LookRotation(forwardToPos), 0.5f));
            mSeq.Append(usedObject.transform.DORotateQuaternion(Quaternion.LookRotation(diningChair.seatPoint.forward), 0.5f));
            mSeq.Join(usedObject.transform.DOJump(diningChair.seatPoint.position, 1, 1, 0.5f));
            mSeq.AppendCallback(() =>
            {
                usedObject.transform.forward = diningChair.seatPoint.forward;
                usedObject.stateMachine.ChangeState(CustomerStateId.Order);
            });
        }
    }
}
