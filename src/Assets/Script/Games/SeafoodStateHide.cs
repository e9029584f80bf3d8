/*
 * While hiding, the creature uses MoveTo each frame to steer toward hidePosition at escape speed,
 * with the idle animation. Nothing in this state leaves it.
 */
using UnityEngine;
using JalriDor.Utils.FSM;
using DG.Tweening;
namespace JalriDor.Games
{
    /// <summary>
    /// 隐藏
    /// </summary>
    public class SeafoodStateHide : IState<SeafoodStateId, Seafood> 
    {
        public void Enter(Seafood usedObject)
        {
            if(usedObject.animator != null)
               usedObject.animator.SetTrigger("idle");
        }

        public void Exit(Seafood usedObject)
        {
        }

        public SeafoodStateId GetStateId()
        {
            return SeafoodStateId.Hide;
        }

        public void Update(Seafood usedObject)
        {
            usedObject.MoveTo(usedObject.hidePosition);
        }
    }
}
