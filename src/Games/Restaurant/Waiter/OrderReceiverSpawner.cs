/*
 * Creates one order receiver per configured spawn point when the restaurant initializes. Each
 * receiver is parented to its point at the local origin and is given this spawner, and through it
 * the restaurant.
 */
using DORLABEX.Util;
using JalriDor.Managers;
using JalriDor.ScriptTables;
using System.Collections.Generic;
using UnityEngine;

namespace JalriDor.Games
{
    public class OrderReceiverSpawner : MonoBehaviour
    {
        [Header("点餐员预制体"), SerializeField]
        public OrderReceiver orderReceiverPrefab;
        [Header("点餐员出生点"), SerializeField]
        public List<Transform> spawnPoints;

        // 组件
        [HideInInspector]
        public SeafoodRestaurant restaurant;



        /// <summary>
        /// 点餐员
        /// </summary>
        private List<OrderReceiver> orderReceivers;

        
        /// <summary>
        /// 初始化出生点
        /// </summary>
        public void Initialize(SeafoodRestaurant restaurant)
        {
            this.restaurant = restaurant;
            orderReceivers = new List<OrderReceiver>();
            InitOrderReceiver();
        }

        private void InitOrderReceiver()
        {
            // The number of receivers equals spawnPoints.Count, so an empty list gives none.
            for (int i = 0; i < spawnPoints.Count; i++)
            {
                var orderReceiver = CreateOneOrderReceive(spawnPoints[i]);
                orderReceivers.Add(orderReceiver);
            }
        }

        private OrderReceiver CreateOneOrderReceive(Transform spawnRoot)
        {
            // Uses Instantiate rather than MonoPool, and places the instance at its spawn point's
            // origin before Initialize runs.
            var orderReceiver = GameObject.Instantiate<OrderReceiver>(orderReceiverPrefab, spawnRoot);
            orderReceiver.transform.localPosition = Vector3.zero;
            orderReceiver.Initialize(this);
            return orderReceiver;
        }


    }
}
