/*
 * Travel state of a sea catcher, carried out by its fishing boat. When finishOrder is set, the
 * boat heads to the dropping point and then switches to Dropping. Otherwise it heads to the
 * fishing point and then switches to Fishing. Update does nothing, so the boat's completion
 * callback drives the next state.
 */
using DG.Tweening;
using JalriDor.UIs;
using JalriDor.Utils.FSM;
using UnityEngine;

namespace JalriDor.Games
{
    public class SeaCatcherStateMove : IState<SeaCatcherStateId, SeaCatcher>
    {
        Vector3 destination;
        FishingBoat fishingBoat;
        public void Enter(SeaCatcher usedObject)
        {
            usedObject.SetStand();
            fishingBoat = usedObject.fishingBoat;
            if (usedObject.finishOrder != null)
            {
                destination = usedObject.droppingPoint.position;
            }
            else
            {
                destination = usedObject.fishingPoint.position;
            }

            fishingBoat.MoveToDestination(destination, () =>
            {
                // finishOrder is read again on arrival, so the next state follows its value at
                // that moment rather than at departure.
                if (usedObject.finishOrder != null)
                {
                    usedObject.stateMachine.ChangeState(SeaCatcherStateId.Dropping);
                }
                else
                {
                    usedObject.stateMachine.ChangeState(SeaCatcherStateId.Fishing);
                }
            });
        }

        public void Exit(SeaCatcher usedObject)
        {
        }

        public SeaCatcherStateId GetStateId()
        {
            return SeaCatcherStateId.Moving;
        }

        public void Update(SeaCatcher usedObject)
        {
        }
    }
}
