/*
 * State for a caught seafood: entering fires the animator's "idle" trigger when an animator is
 * set, and exit and per-frame update do nothing.
 */
using JalriDor.Controllers;
using JalriDor.Managers;
using JalriDor.Utils.FSM;
using UnityEngine;

namespace JalriDor.Games
{
    public class SeafoodStateCatch : IState<SeafoodStateId, Seafood>
    {
        #region Public Functions
        public void Enter(Seafood usedObject)
        {
            if (usedObject.animator != null)
            {
                usedObject.animator.SetTrigger("idle");
            }
        }

        public void Exit(Seafood usedObject)
        {
        }

        /// <summary>
        /// Identifies this state to the state machine as Catch.
        /// </summary>
        public SeafoodStateId GetStateId()
        {
            return SeafoodStateId.Catch;
        }

        public void Update(Seafood usedObject)
        {
        }
        #endregion
    }
}
