/*
 * Sends a waiter to collect dishes from the first chef bound to it. With no such chef, Enter
 * redirects to GiveCook if the waiter already holds an order, or to Wait otherwise. Update walks
 * to the chef's takeCookPoint at the level's serving speed and calls TakeDishs once on arrival.
 */
using JalriDor.Controllers;
using JalriDor.ScriptTables;
using JalriDor.Utils.FSM;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace JalriDor.Games
{
    public class WaiterStateTakeCook : IState<WaiterStateId, Waiter>
    {

        private Transform destPoint;

        private Chef needServiceChef;

        private int step = 0;
        private PlayerLevelInfo levelInfo;
        private List<Chef> needServiceChefs;
        public void Enter(Waiter usedObject)
        {
            step = 0;
            levelInfo = UserController.Instance.levelInfo;
            needServiceChefs = usedObject.spawmer.GetChefsBindingWithWaiter(usedObject);

            if (needServiceChefs.Count <= 0)
            {
                if (usedObject.CheckIsHaveOrder())
                {
                    usedObject.stateMachine.ChangeState(WaiterStateId.GiveCook);
                }
                else
                {
                    usedObject.stateMachine.ChangeState(WaiterStateId.Wait);
                }
                return;
            }
            // Only the first bound chef is visited in this pass.
            needServiceChef = needServiceChefs[0];
            destPoint = needServiceChef.takeCookPoint;
        }

        public void Exit(Waiter usedObject)
        {
        }

        public WaiterStateId GetStateId()
        {
            return WaiterStateId.TakeCook;
        }

        public void Update(Waiter usedObject)
        {
            usedObject.Move(destPoint.position, levelInfo.servingSpeed);
            if (step == 0)
            {
                if (usedObject.CheckArriveDest(destPoint.position))
                {
                    step = 1;
                }
            }
            else if (step == 1)
            {
                usedObject.TakeDishs(needServiceChef);
                // Step 2 keeps TakeDishs to a single call; nothing in this state changes state
                // afterward.
                step = 2;
            }
        }
    }
}
