/*
 * Adds two gates on top of the base machine. The first is a per-state open flag array indexed by
 * the state id's integer value. The second is a lock that makes ChangeState ignore every request
 * until UnlockLockToState.
 */
using UnityEngine;
using JalriDor.Utils.FSM;
namespace JalriDor.Games
{
    /// <summary>
    /// 状态机
    /// </summary>
    public class SeafoodStateMachine : StateMachine<SeafoodStateId, Seafood> 
    {
        bool isLockState = false;

        public SeafoodStateMachine(Seafood seafood)
        {
            Initialize(seafood);
        }

        public override void ChangeState(SeafoodStateId newStateId)
        {
            if(isLockState == true)
            {
                return;
            }
            if (isOpens[(int)newStateId])
            {
                base.ChangeState(newStateId);
            }
        }

        public void SetStateIsOpen(SeafoodStateId stateId,bool isOpen)
        {
            isOpens[(int)stateId] = isOpen;
        }

        /// <summary>
        /// 锁定状态到某个状态,只有外部解锁环境，或者外部强制解除锁定，才可以切换状态。
        /// 解除锁状态之后，如果搜有锁定到任何一个状态，则按照原本权重切换状态
        /// </summary>
        /// <param name="stateId"></param>
        public void LockToState(SeafoodStateId stateId)
        {
            // The lock is set first, then the switch goes through base.ChangeState, so it bypasses
            // the lock but still respects a closed state. Unlocking changes no state.
            isLockState = true;
            if (isOpens[(int)stateId])
            {
                base.ChangeState(stateId);
            }
        }
        /// <summary>
        /// 解除状态锁定
        /// </summary>
        public void UnlockLockToState()
        {
            isLockState = false;
        }



    }
}
