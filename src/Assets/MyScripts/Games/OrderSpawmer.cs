/*
 * Turns customer orders into numbered RestaurantOrder records, keeps a per-cookbook-type count of
 * orders being cooked, chooses which menu item the next customer orders, and animates order papers
 * onto per-type stacks. Initialize must run first, because it creates the paper and count
 * dictionaries for the Tatoo, SteamBoil and Frying types and resets the id counter, and every
 * later method indexes into them. PlaceAnOrder stamps the order, hands it to the customer, raises
 * the cooking count and announces the order through GameController events. ReduceOrderCountByType
 * lowers that count again. Types double as list indices, so the inspector lists must follow the
 * enum's integer order.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using JalriDor.ScriptTables;
using JalriDor.DataTemplates;
using DORLABEX.Util;
using JalriDor.Managers;
using System.Linq;
using JalriDor.Controllers;

namespace JalriDor.Games
{
    public class OrderSpawmer : MonoBehaviour
    {
        [Header("订单目的地表")]
        public List<Transform> orderPaperDestPoints;
        [Header("订单预制体")]
        public List<GameObject> orderPaperPrefabs;

        [HideInInspector]
        public SeafoodRestaurant restaurant;

        /// <summary>
        /// Id of the most recent order. Initialize resets it to 0, so the first order placed
        /// afterwards gets id 1.
        /// </summary>
        private int lastOrderId;

        private UserController user;

        private List<CookbookType> randomTypes;
        private Dictionary<CookbookType, List<GameObject>> orderPapers;
        /// <summary>
        /// Per-type counts that are clamped so they never drop below zero. Every change is
        /// broadcast with the new total.
        /// </summary>
        private Dictionary<CookbookType, int> cookingOrderCounts;

        /// <summary>
        /// Round-robin position into randomTypes. It survives between calls, while randomTypes is
        /// rebuilt on each call.
        /// </summary>
        private int currentCookbookTypeIndex;

        public void Initialize(SeafoodRestaurant restaurant)
        {
            this.restaurant = restaurant;
            user = MBSingleton<UserController>.Instance;

            currentCookbookTypeIndex = 0;

            orderPapers = new Dictionary<CookbookType, List<GameObject>>();
            orderPapers[CookbookType.Tatoo] = new List<GameObject>();
            orderPapers[CookbookType.SteamBoil] = new List<GameObject>();
            orderPapers[CookbookType.Frying] = new List<GameObject>();

            cookingOrderCounts = new Dictionary<CookbookType, int>();
            cookingOrderCounts[CookbookType.Tatoo] = 0;
            cookingOrderCounts[CookbookType.SteamBoil] = 0;
            cookingOrderCounts[CookbookType.Frying] = 0;

            randomTypes = new List<CookbookType>();

            lastOrderId = 0;
        }

        public void PlaceAnOrder(Customer customer, MenuInfo menuInfo, OrderStatus orderStatus = OrderStatus.PlaceSuccess)
        {
            // orderId is lastOrderId + 1 and placeTime is in UTC. The counter is advanced right
            // after, so ids rise by one per order.
            var order = new RestaurantOrder()
            {
                orderId = lastOrderId + 1,
                placeTime = System.DateTime.UtcNow,
                cookbookId = menuInfo.id,
                status = orderStatus,
            };
            ++lastOrderId;
            customer.SetOrder(order);
            // Raising the count emits onGameCookingOrderCountRefresh before the order refresh
            // event below.
            AddOrderCountByType(menuInfo.cookbookType, 1);
            GameController.Instance.onGameOrderRefresh.Emit(order, menuInfo);
        }

        public void AddPaperToList(CookbookType cookbookType, Vector3 startPosition, TweenCallback callback)
        {
            // The destination point and the prefab are both chosen by the enum's integer value, so
            // (int)cookbookType 2 selects the third entry of each list.
            var endPoint = orderPaperDestPoints[(int)cookbookType];
            var paper = MonoPool.Allocate(orderPaperPrefabs[(int)cookbookType], transform);

            paper.transform.SetParent(endPoint);
            paper.SetActive(true);
            // Physics is switched off while the tween moves the paper and switched back on in the
            // final callback, so gravity does not fight the jump.
            paper.TryGetComponent<Rigidbody>(out var rigidbody);
            if (rigidbody != null)
            {
                rigidbody.isKinematic = true;
            }

            paper.transform.position = startPosition;
            paper.transform.rotation = Random.rotationUniform;
            // This is the local target under endPoint, on top of the papers already stacked. With
            // 2 papers listed and a localScale.y of 0.1, y = 2 * 0.1 + 0.05 = 0.25, the centre of
            // the third slot.
            var endPosition = Vector3.zero;
            endPosition.y += orderPapers[cookbookType].Count * paper.transform.localScale.y
                + paper.transform.localScale.y * 0.5f;
            // The jump (height 10, one hop, 1 second) and a random yaw rotation run together, and
            // the callback fires only after both have finished.
            var sequence = DOTween.Sequence();
            sequence
                .Append(paper.transform
                .DOLocalJump(endPosition, 10, 1, 1));
            sequence.Join(paper.transform
                .DORotateQuaternion(Quaternion.AngleAxis(Random.Range(0f, 360f), Vector3.up) * Quaternion.identity, 1));
            sequence.AppendCallback(() =>
            {
                if (rigidbody != null)
                {
                    rigidbody.isKinematic = false;
                }
                callback?.Invoke();
            });
            sequence.SetEase(Ease.InOutSine);
            // The paper is counted at once, before its tween ends, so a second call in the same
            // frame stacks above it.
            orderPapers[cookbookType].Add(paper);
        }

        public void RemovePaperFromList(CookbookType cookbookType)
        {
        }

        private MenuInfo RandomCookbookByType(CookbookType cookbookType)
        {
            return MathUtil.RandomPick(user.GetCookbooksByStatusAndType(cookbookType, CookbookStatus.AlreadyOnSale));
        }

        private MenuInfo GetNewCookbookNotOrdered()
        {
            return user.GetCookbooksByStatus(CookbookStatus.AlreadyOwned)
                .Find(c => !c.isOrdered);
        }

        /// <summary>
        /// Cycles through the types that have on-sale cookbooks and picks a random cookbook of each
        /// type in turn. With Tatoo 3 on sale, SteamBoil 0 and Frying 2, randomTypes becomes
        /// [Tatoo, Frying], so successive calls pick Tatoo, then Frying, then index 2 wraps to 0
        /// and Tatoo comes again. Expects at least one restaurant type to have on-sale cookbooks.
        /// </summary>
        public MenuInfo RandomOneCookbook()
        {
            GetNewCookbookNotOrdered();

            randomTypes.Clear();

            for (int i = 0; i < restaurant.cookbookTypes.Count; i++)
            {
                var count = user.GetCookbooksByStatusAndType(restaurant.cookbookTypes[i], CookbookStatus.AlreadyOnSale).Count;
                if (count > 0)
                {
                    randomTypes.Add(restaurant.cookbookTypes[i]);
                }
            }

            // The wrap also covers a list that has shrunk since the previous call.
            if (currentCookbookTypeIndex >= randomTypes.Count)
            {
                currentCookbookTypeIndex = 0;
            }

            var menu = RandomCookbookByType(randomTypes[currentCookbookTypeIndex]);
            ++currentCookbookTypeIndex;
            return menu;
        }

        public void AddOrderCountByType(CookbookType cookbookType, int count = 1)
        {
            cookingOrderCounts[cookbookType] += count;
            GameController.Instance.onGameCookingOrderCountRefresh.Emit(cookbookType, cookingOrderCounts[cookbookType]);
        }

        /// <summary>
        /// Subtracting more than the current count clamps it to zero, so a count of 1 reduced by 3
        /// gives 0, not -2.
        /// </summary>
        public void ReduceOrderCountByType(CookbookType cookbookType, int count = 1)
        {
            cookingOrderCounts[cookbookType] -= count;
            if (cookingOrderCounts[cookbookType] <= 0)
            {
                cookingOrderCounts[cookbookType] = 0;
            }
            GameController.Instance.onGameCookingOrderCountRefresh.Emit(cookbookType, cookingOrderCounts[cookbookType]);
        }

        public int GetOrderCountByType(CookbookType cookbookType)
        {
            return cookingOrderCounts[cookbookType];
        }
    }
}
