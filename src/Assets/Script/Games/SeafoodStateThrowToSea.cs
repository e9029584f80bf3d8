/*
 * Returns a caught creature from the UI to the sea. It puts the whole hierarchy on the Seafood
 * layer and tweens back to cachePosition over 0.5 s. It then restores cacheForward, re-enables the
 * collider, and enters Adsorption or Move.
 */
using UnityEngine;
using JalriDor.Utils.FSM;
using DG.Tweening;
namespace JalriDor.Games
{
    /// <summary>
    /// 从UI投入海域
    /// </summary>
    public class SeafoodStateThrowToSea : IState<SeafoodStateId, Seafood>
    {
        public void Enter(Seafood usedObject)
        {
            SetObjectLayer(usedObject.gameObject, LayerMask.NameToLayer("Seafood"));
            usedObject.transform.DOMove(usedObject.cachePosition, 0.5f).onComplete = () =>
            {
                usedObject.transform.forward = usedObject.cacheForward;
                usedObject.colliderBody.enabled = true;
                // The state change happens only in the tween callback, so until then the creature
                // stays here, where Update does nothing. The request still passes the machine's
                // open and lock checks.
                if (usedObject.conf.adsorptionWeight > 0)
                {
                    usedObject.stateMachine.ChangeState(SeafoodStateId.Adsorption);
                }
                else
                {
                    usedObject.stateMachine.ChangeState(SeafoodStateId.Move);
                }
            };
            if (usedObject.animator != null)
                usedObject.animator.SetTrigger("idle");
        }


        public void Exit(Seafood usedObject)
        {
        }

        public SeafoodStateId GetStateId()
        {
            return SeafoodStateId.ThrowToSea;
        }

        public void Update(Seafood usedObject)
        {
        }
        /// <summary>
        /// Recurses through every descendant, so nested children get the layer too.
        /// </summary>
        void SetObjectLayer(GameObject go, int layer)
        {
            if (go != null)
            {
                go.layer = layer;
                for (int i = 0; i < go.transform.childCount; ++i)
                {
                    go.transform.GetChild(i).gameObject.layer = layer;
                    SetObjectLayer(go.transform.GetChild(i).gameObject, layer);
                }
            }
        }
    }
}
