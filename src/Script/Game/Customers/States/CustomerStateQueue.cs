/*
 * Keeps a customer in the spawner's shared queue list. Enter adds the customer to the list and
 * caches the agent's stopping distance. Each frame, Update follows the customer just ahead, or
 * walks to the queue start point when there is no one ahead. The customer at index 0 moves on to
 * SearchChair once the table spawner reports a free seat, and is removed from the list after that
 * change is requested.
 */
using DG.Tweening;
using JalriDor.Utils.FSM;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace JalriDor.Games
{
    public class CustomerStateQueue : IState<CustomerStateId, Customer>
    {
        private CustomerSpawmer spawmer;
        private Transform startPoint;

        int queueNumber;
        Customer lastCustomer;
        float stopDistance;

        public void Enter(Customer usedObject)
        {
            spawmer = usedObject.spawmer;
            stopDistance = usedObject.agent.stoppingDistance;
            startPoint = spawmer.queueStartPoint;
            spawmer.AddCustomerToQueue(usedObject);
            queueNumber = spawmer.queueCustomers.FindIndex(c => c == usedObject);
            TryGetLast(queueNumber, out lastCustomer);
        }
        public void Exit(Customer usedObject)
        {
            usedObject.agent.stoppingDistance = stopDistance;
        }

        public CustomerStateId GetStateId()
        {
            return CustomerStateId.Queue;
        }

        public void Update(Customer usedObject)
        {
            // The index is read again each frame because customers ahead are removed from the
            // shared list. It is -1 when the customer is not found.
            queueNumber = spawmer.queueCustomers.FindIndex(c => c == usedObject);

            if (TryGetLast(queueNumber, out lastCustomer))
            {
                // The customer stops 1.3 units short of the one ahead, so followers keep a gap;
                // Exit restores the cached value.
                usedObject.agent.stoppingDistance = 1.3f;
                usedObject.Move(lastCustomer.transform.position);
            }
            else
            {
                usedObject.agent.stoppingDistance = stopDistance;
                usedObject.Move(startPoint.position);
            }

            if (queueNumber == 0 && spawmer.restaurant.tableSpawmer.CheckHaveSeat())
            {
                usedObject.stateMachine.ChangeState(CustomerStateId.SearchChair);
                spawmer.RemoveCustomerFromQueue(usedObject);
            }
        }

        /// <summary>
        /// Looks up the customer one place ahead: for index 2 it returns queueCustomers[1], and for
        /// index 0 or -1 it returns false with a null customer.
        /// </summary>
        bool TryGetLast(int currentNumber, out Customer last)
        {
            currentNumber -= 1;
            if (currentNumber >= 0 && spawmer.queueCustomers.Count > 0 && currentNumber < spawmer.queueCustomers.Count)
            {
                last = spawmer.queueCustomers[currentNumber];
                return true;
            }
            last = null;
            return false;
        }
    }
}
