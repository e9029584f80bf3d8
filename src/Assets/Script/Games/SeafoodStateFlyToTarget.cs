/*
 * Plays the idle animation on entry when an animator exists, and does nothing per frame or on
 * exit.
 */
using UnityEngine;
using JalriDor.Utils.FSM;
namespace JalriDor.Games
{
    /// <summary>
    /// 飞到UI指定位置
    /// </summary>
    public class SeafoodStateFlyToTarget : IState<SeafoodStateId, Seafood>
    {
        public void Enter(Seafood usedObject)
        {
            if (usedObject.animator != null)
                usedObject.animator.SetTrigger("idle");
        }


        public void Exit(Seafood usedObject)
        {
        }

        public SeafoodStateId GetStateId()
        {
            return SeafoodStateId.FlyToTarget;
        }

        public void Update(Seafood usedObject)
        {
            
        }


    }
}
