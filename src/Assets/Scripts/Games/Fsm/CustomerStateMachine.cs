/*
 * Customer state machine that binds its customer as the object passed to every registered state.
 */
using JalriDor.Utils.FSM;
namespace JalriDor.Games
{
    /// <summary>
    /// 顾客的状态机
    /// </summary>
    public class CustomerStateMachine : StateMachine<CustomerStateId, Customer>
    {
        public CustomerStateMachine(Customer customer)
        {
            Initialize(customer);
        }
    }
}
