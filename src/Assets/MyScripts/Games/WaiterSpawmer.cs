/*
 * Creates one waiter per spawn point and, once a second, assigns each chef with finished cooks to
 * a waiter. Assignments live in waiterForChefs, a map from each waiter to its chefs.
 * WaiterSchedule adds a chef to the waiter with the fewest chefs unless some waiter already has
 * that chef. A waiter releases the chef through UnBindingChefWithWaiter after collecting the
 * dishes, so a chef is bound to at most one waiter at a time.
 */
using System.Collections.Generic;
using UnityEngine;

namespace JalriDor.Games
{
    public class WaiterSpawmer : MonoBehaviour
    {
        [Header("服务员出生点")]
        public List<Transform> waiterSpawmPoints;
        [Header("预制体"), Tooltip("服务员预制体")]
        public Waiter waiterPrefab;

        [HideInInspector]
        public SeafoodRestaurant restaurant;

        private List<Waiter> waiters;

        private float sqrDistance;
        private float minSqrDistance;
        private int targetIndex;

        /// <summary>
        /// Waiters get an entry only when one is first needed, through CheckContainsWaiter, so code
        /// that reads this map goes through that method or TryGetValue.
        /// </summary>
        private Dictionary<Waiter, List<Chef>> waiterForChefs;

        private void InitWaiters()
        {
            for (int i = 0; i < waiterSpawmPoints.Count; i++)
            {
                var waiter = CreateOneWaiter(waiterSpawmPoints[i]);
                waiters.Add(waiter);
            }
        }

        private Waiter CreateOneWaiter(Transform spawmRoot)
        {
            var waiter = Instantiate(waiterPrefab, spawmRoot);
            waiter.transform.localPosition = Vector3.zero;
            waiter.Initialize(this);
            return waiter;
        }

        private void CheckContainsWaiter(Waiter waiter)
        {
            if (!waiterForChefs.ContainsKey(waiter))
            {
                waiterForChefs.Add(waiter, new List<Chef>());
            }
        }

        // 寻找绑定厨师数量最少的服务员
        private Waiter GetOneTakeCookWaiter()
        {
            // Ties go to the earliest waiter in the list, because only a strictly smaller count
            // replaces the pick; counts [1, 0, 0] choose the second waiter.
            Waiter minWaiter = null;
            var minChefCount = 100;
            for (int i = 0; i < waiters.Count; i++)
            {
                int chefCount;
                if (waiterForChefs.TryGetValue(waiters[i], out var chefs))
                {
                    chefCount = chefs.Count;
                }
                else
                {
                    chefCount = 0;
                }
                if (chefCount < minChefCount)
                {
                    minChefCount = chefCount;
                    minWaiter = waiters[i];
                }
            }
            return minWaiter;
        }

        private bool TryBindingChefWithWaiter(Chef chef)
        {
            var hasBinding = false;
            foreach (var waiterPair in waiterForChefs)
            {
                if (waiterPair.Value.Contains(chef))
                {
                    hasBinding = true;
                    break;
                }
            }
            // 暂时还未绑定送餐任务
            if (!hasBinding)
            {
                var waiter = GetOneTakeCookWaiter();
                CheckContainsWaiter(waiter);
                waiterForChefs[waiter].Add(chef);
            }
            // Returns true when the chef was already bound and false when a new binding was just
            // made. WaiterSchedule ignores the result.
            return hasBinding;
        }

        private void WaiterSchedule()
        {
            var chefs = Chef.chefs;
            for (int i = 0; i < chefs.Count; i++)
            {
                if (chefs[i].CheckIsHaveComplateCooks())
                {
                    TryBindingChefWithWaiter(chefs[i]);
                }
            }
        }

        public void Initialize(SeafoodRestaurant restaurant)
        {
            this.restaurant = restaurant;
            waiters = new List<Waiter>();
            waiterForChefs = new Dictionary<Waiter, List<Chef>>();
            InitWaiters();
            // Runs the schedule at once and then every second. It depends on InitWaiters above
            // having filled the waiters list.
            InvokeRepeating("WaiterSchedule", 0, 1);
        }

        public List<Chef> GetChefsBindingWithWaiter(Waiter waiter)
        {
            // Makes sure an entry exists, so the list returned is the live one that the schedule
            // adds to.
            CheckContainsWaiter(waiter);
            return waiterForChefs[waiter];
        }

        public void UnBindingChefWithWaiter(Waiter waiter, Chef chef)
        {
            CheckContainsWaiter(waiter);
            waiterForChefs[waiter].Remove(chef);
        }
    }
}
