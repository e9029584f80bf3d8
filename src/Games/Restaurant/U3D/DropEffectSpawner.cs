/*
 * Spawns and collects the coin and experience pickups dropped in the restaurant. Initialize caches
 * the main and UI cameras and the squared pickup radius. CreateGolddenCoins takes a coin from
 * MonoPool, keeps it in the ground list and announces it. CollectCoins later gathers every ground
 * coin near a given coin and announces them one by one, collectInterval apart. Experience gets a
 * pooled effect only in the Restaurant game state; in any other state it is credited straight to
 * the player.
 */
using DORLABEX.Math;
using DORLABEX.Util;
using JalriDor.Controllers;
using JalriDor.Managers;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace JalriDor.Games
{
    public class DropEffectSpawner : MonoBehaviour
    {
        [Header("金币预制体"), SerializeField]
        public GameObject golddenCoinPrefab;
        [Header("经验预制体"), SerializeField]
        public GameObject expPrefab;
        [Header("收集金币半径"), SerializeField]
        public float collectRadius = 2f;
        [Header("收集金币间隔"), SerializeField]
        public float collectInterval = 0.1f;

        // 组件
        [HideInInspector]
        public Camera cameraMain;
        [HideInInspector]
        public Camera cameraUI;

        /// <summary>
        /// 地上的金币
        /// </summary>
        private List<GolddenCoin> groundCoins;

        /// <summary>
        /// 餐厅
        /// </summary>
        private SeafoodRestaurant restaurant;

        /// <summary>
        /// 收集半径
        /// </summary>
        private float sqrCollectRadius;

        /// <summary>
        /// 初始化
        /// </summary>
        public void Initialize(SeafoodRestaurant restaurant)
        {
            // The squared radius is computed once here so that distance checks can compare
            // sqrMagnitude directly; a radius of 2 gives 4.
            this.restaurant = restaurant;
            groundCoins = new List<GolddenCoin>();
            cameraMain = Camera.main;
            // Needs a scene object tagged UICamera that carries a Camera component.
            cameraUI = GameObject.FindGameObjectWithTag("UICamera").GetComponent<Camera>();
            sqrCollectRadius = collectRadius * collectRadius;
        }

        /// <summary>
        /// 二维点转3D世界点
        /// </summary>
        /// <param name="UIpos"></param>
        /// <returns></returns>
        public Vector3 GetUI2WorldPosition(Vector3 UIPos)
        {
            // Projects a position seen by the UI camera onto the screen, then sets the depth to 50
            // units in front of the main camera before projecting back. The result lies on a plane
            // 50 units from the main camera.
            UIPos = cameraUI.WorldToScreenPoint(UIPos);
            UIPos.z = 50f;
            return cameraMain.ScreenToWorldPoint(UIPos);
        }

        /// <summary>
        /// 设置物体层级
        /// </summary>
        /// <param name="go"></param>
        /// <param name="layer">layer一共为32位，默认为0（Defalut，默认层）。现就2，4，层的名称（3D Physics）已经被系统占用，其余的以用户身份设置layer，</param>
        public void SetObjectLayer(GameObject go, int layer)
        {
            if (go != null)
            {
                go.layer = layer;

                // Recurses into every child, so the whole hierarchy under go ends up on the same
                // layer.
                for (int i = 0; i < go.transform.childCount; i++)
                {
                    go.transform.GetChild(i).gameObject.layer = layer;
                    SetObjectLayer(go.transform.GetChild(i).gameObject,layer);
                }

            }
        }
        
        /// <summary>
        /// 创建金币
        /// </summary>
        /// <param name="valueCount"></param>
        /// <param name="target"></param>
        public void CreateGolddenCoins(HugeNum valueCount, Transform target)
        {
            GolddenCoin golddenCoin = MonoPool.Allocate<GolddenCoin>(golddenCoinPrefab, transform);
            golddenCoin.Initialize(this, valueCount,target);
            groundCoins.Add(golddenCoin);
            GameController.Instance.onGameCustomerDropGoldCoin.Emit(golddenCoin);
        }

        /// <summary>
        /// 协程收集金币
        /// </summary>
        /// <returns></returns>
        private IEnumerator CoroutineCollectCoins(GolddenCoin golddenCoin)
        {
            // The given coin is at distance zero from itself, so it is collected too if it is
            // still in the ground list.
            var coins = groundCoins.FindAll((c) =>
            {
                return (c.transform.position - golddenCoin.transform.position).sqrMagnitude <= sqrCollectRadius;
            });

            // Every match leaves the ground list before the first announcement, so a second
            // collection started during the staggered pass cannot pick the same coins again.
            for (int i = 0; i < coins.Count; i++)
            {
                groundCoins.Remove(coins[i]);
            }

            // Announcements are spaced by collectInterval. Three coins at 0.1 seconds go out at 0,
            // 0.1 and 0.2 seconds.
            for (int i = 0; i < coins.Count; i++)
            {
                GameController.Instance.onCollectCoin.Emit(coins[i]);
                yield return new WaitForSeconds(collectInterval);
            }
        }

        /// <summary>
        /// 收集金币
        /// </summary>
        public void CollectCoins(GolddenCoin golddenCoin)
        {
            StartCoroutine(CoroutineCollectCoins(golddenCoin));
        }

        /// <summary>
        /// 获取一个地上的金币
        /// </summary>
        /// <returns></returns>
        public GolddenCoin GetOneGroundCoin()
        {
            if (groundCoins.Count > 0)
            {
                // Returns the earliest-spawned coin still on the ground, or null when none remain.
                return groundCoins[0];
            }
            return null;
        }

        public void CreateExpEffects(HugeNum valueCount, Vector3 position)
        {
            if (MBSingleton<GameDirector>.Instance.stateMachine.GetCurrentStateId() == GameStateId.Restaurant)
            {
                EffectExp exp = MonoPool.Allocate<EffectExp>(expPrefab, transform);
                exp.Initialize(this, valueCount, position);
                GameController.Instance.onCollectExp.Emit(exp);
            }
            else
            {
                MBSingleton<UserController>.Instance.AddExp(valueCount);
            }
        }
    }
}
