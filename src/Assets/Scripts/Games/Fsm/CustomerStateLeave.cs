/*
 * Customer leave state: hops from the seat back to the chair's approach point, frees the chair,
 * then walks to the spawner's leave point and removes itself on arrival.
 */
using DG.Tweening;
using JalriDor.Games;
using JalriDor.Utils.FSM;
using UnityEngine;
namespace JalriDor.Games
{
    /// <summary>
    /// 顾客状态-离开
    /// </summary>
    public class CustomerStateLeave : IState<CustomerStateId, Customer>
    {
        public void Enter(Customer usedObject)
        {
            DiningChair chair = usedObject.chair;
            // The agent is disabled so the tween can move the transform freely. While it is
            // disabled, Move does nothing and CheckArriveDest returns false, so walking starts
            // only after the hop.
            usedObject.agent.enabled = false;

            Sequence sequence = DOTween.Sequence();
            // Faces along the direction from the chair to its approach point while jumping there
            // with height 1 over 0.5 s.
            Vector3 targetDir = chair.destPoint.position - chair.transform.position;
            sequence.Append(usedObject.transform.DORotateQuaternion(Quaternion.LookRotation(targetDir), 0.5f));
            sequence.Join(usedObject.transform.DOJump(chair.destPoint.position, 1f, 1, 0.5f));
            // The chair is released and the agent re-enabled only after the hop completes.
            sequence.AppendCallback(() =>
            {
                chair.SetFree(true);
                usedObject.agent.enabled = true;
            });
        }

        public void Exit(Customer usedObject)
        {
        }

        public CustomerStateId GetStateId()
        {
            return CustomerStateId.Leave;
        }

        public void Update(Customer usedObject)
        {
            //离开
            usedObject.Move(usedObject.spawmer.leavePoint.position);

            // On reaching the leave point, the customer unregisters, deactivates and is pushed
            // back through DestroySelf.
            if (usedObject.CheckArriveDest(usedObject.spawmer.leavePoint.position))
            {
                usedObject.DestroySelf();
            }
        }
    }
}
