/*
 * Passing customer state that decides on entry between queuing and looking for a chair, and never
 * stays. An existing queue always sends the newcomer to Queue, even when a seat is free; otherwise
 * the customer queues only when the table spawner reports no seat.
 */
using DG.Tweening;
using JalriDor.Utils.FSM;
namespace JalriDor.Games
{
    /// <summary>
    /// 顾客状态-空闲
    /// </summary>
    public class CustomerStateIdle : IState<CustomerStateId, Customer>
    {
        public void Enter(Customer usedObject)
        {
            if (usedObject.spawmer.CheckHaveCustomerQueue())
            {
                usedObject.stateMachine.ChangeState(CustomerStateId.Queue);
            }
            //是否有空的桌子
            else if (!usedObject.spawmer.restaurant.tableSpawmer.CheckHaveSeat())
            {
                usedObject.stateMachine.ChangeState(CustomerStateId.Queue);
            }
            else
            {
                usedObject.stateMachine.ChangeState(CustomerStateId.SearchChair);
            }
        }

        public void Exit(Customer usedObject)
        {
        }

        public CustomerStateId GetStateId()
        {
            return CustomerStateId.Idle;
        }

        public void Update(Customer usedObject)
        {
        }
    }
}
