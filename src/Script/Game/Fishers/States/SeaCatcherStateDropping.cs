/*
 * Drop-off state of a sea catcher. On entry it stands the catcher and starts the seafood spawner's
 * drop animation for its cookbook type, from the catcher's position. When the animation finishes,
 * the catcher tries to complete the order, then moves on to Moving if it still has an order, or to
 * Wait if not.
 */
using JalriDor.Utils.FSM;
using UnityEngine;

namespace JalriDor.Games
{
    public class SeaCatcherStateDropping : IState<SeaCatcherStateId, SeaCatcher>
    {
        public void Enter(SeaCatcher usedObject)
        {
            usedObject.SetStand();
            usedObject.spawmer.restaurant.seafoodSpawmer.DropingFlyToTarget(
                usedObject.cookbookType,usedObject.transform.position,
                () =>
                {
                    usedObject.TryComplateOrder();
                    if (usedObject.IsHaveOrder())
                        usedObject.stateMachine.ChangeState(SeaCatcherStateId.Moving);
                    else
                        usedObject.stateMachine.ChangeState(SeaCatcherStateId.Wait);
                });
        }

        public void Exit(SeaCatcher usedObject)
        {
        }

        public SeaCatcherStateId GetStateId()
        {
            return SeaCatcherStateId.Dropping;
        }

        public void Update(SeaCatcher usedObject)
        {
        }
    }
}
