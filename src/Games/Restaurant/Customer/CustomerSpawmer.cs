/*
 * Runs the flow of customers into the restaurant. Each frame, Update advances a spawn timer scaled
 * by GlobalParameter.CustomerFactor. While CheckIsStartCreateCustomer has spawning switched on, a
 * pooled customer is created at the spawn point every levelInfo.customerComingTime, as long as the
 * waiting queue is shorter than the table spawner's chair total. Queue and current-order state
 * change through the public Add, Remove and Set methods, and the customer list lets orders and
 * order receivers find customers by order id or by distance.
 */
using DORLABEX.Util;
using JalriDor.Controllers;
using JalriDor.Managers;
using JalriDor.ScriptTables;
using JalriDor.UIs;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace JalriDor.Games
{
    public class CustomerSpawmer : MonoBehaviour
    {
        [Header("位置点")]
        [Tooltip("出生点"), SerializeField]
        public Transform customerSpawmPoint;
        [Tooltip("排队起始点"), SerializeField]
        public Transform queueStartPoint;
        [Tooltip("点餐位置点"), SerializeField]
        public Transform orderPoint;
        [Tooltip("离开位置点"), SerializeField]
        public Transform leavePoint;
        [Header("预制体"), SerializeField]
        public GameObject customerPrefab;
        [Header("顾客等待图标表"), SerializeField]
        public List<Sprite> cookbookTypeWaitIcons;
        [Header("顾客等待特效"), SerializeField]
        public GameObject waitEffectPrefab;
        [Header("顾客等待特效偏移"), SerializeField]
        public Vector3 waitEffectOffset;
        [Header("顾客等待特效旋转"), SerializeField]
        public Quaternion rotation;
        [Header("顾客说话的时间间隔"), SerializeField]
        public float talkInterval = 5f;

        /// <summary>
        /// 等待排队的顾客
        /// </summary>
        [HideInInspector]
        public List<Customer> queueCustomers = new List<Customer>();

        /// <summary>
        /// 正在点点的顾客
        /// </summary>
        [HideInInspector]
        public Customer currentOrderCustomer;

        // 组件
        [HideInInspector]
        public SeafoodRestaurant restaurant;

         /// <summary>
        /// 顾客列表
        /// </summary>
        private List<Customer> customers = new List<Customer>();

        /// <summary>
        /// 顾客配置
        /// </summary>
        private GeneralSetInfo setConf;

        /// <summary>
        /// 玩家等级信息
        /// </summary>
        private PlayerLevelInfo levelInfo;

        /// <summary>
        /// 顾客生成时间
        /// </summary>
        private float createTime;

        /// <summary>
        /// 生成顾客
        /// </summary>
        private bool isCreate;

        /// <summary>
        /// 最近顾客的距离平方
        /// </summary>
        private float minSqrDistance;

        /// <summary>
        /// 点单点和顾客位置距离平方
        /// </summary>
        private float sqrDistance;

        /// <summary>
        /// 下一次说话时间
        /// </summary>
        private float nextTalkTime;

        /// <summary>
        /// 顾客等餐的话术信息
        /// </summary>
        private List<PeopleTalkInfo> waitFoodTalkInfos;

        /// <summary>
        /// 顾客吃餐的话术信息
        /// </summary>
        private List<PeopleTalkInfo> eatFoodTalkInfos;

        /// <summary>
        /// 更新
        /// </summary>
        private void Update()
        {
            UpdateCreateCustomer();
        }

        /// <summary>
        /// 更新创建顾客
        /// </summary>
        private void UpdateCreateCustomer()
        {
            // CustomerFactor scales time. With a factor of 2 and a coming time of 6 seconds, a
            // customer arrives every 3 real seconds.
            createTime += Time.deltaTime * GlobalParameter.CustomerFactor;
            if (isCreate)
            {
                if (createTime >= levelInfo.customerComingTime)
                {
                    createTime = 0f;
                    // Level info is read again at each spawn, so a level change takes effect from
                    // the next interval.
                    levelInfo = MBSingleton<UserController>.Instance.levelInfo;
                    AddCustomer();
                }
            }
            else
            {
                createTime = 0f;
            }
            
        }

        /// <summary>
        /// 创建一个顾客
        /// </summary>
        /// <returns></returns>
        private Customer CreateOneCustomer()
        {
            // Taken from MonoPool under the spawn point, then moved to its local origin and turned
            // to face the spawn point's forward direction before Initialize runs.
            Customer customer = MonoPool.Allocate<Customer>(customerPrefab, customerSpawmPoint);
            customer.transform.localPosition = Vector3.zero;
            customer.transform.forward = customerSpawmPoint.transform.forward;
            customer.Initialize(this);

            return customer;
        }

        /// <summary>
        /// 初始化顾客生成器
        /// </summary>
        public void Initialize(SeafoodRestaurant restaurant)
        {
            this.restaurant = restaurant;
            isCreate = false;
            createTime = 0;
            nextTalkTime = 0f;

            waitFoodTalkInfos = MBSingleton<DataManager>.Instance.m_TableMgr.m_PeopleTalkTable.GetTalksByType(PeopleTalkType.CustomerWaitFood);
            eatFoodTalkInfos = MBSingleton<DataManager>.Instance.m_TableMgr.m_PeopleTalkTable.GetTalksByType(PeopleTalkType.CustomerEatFood);

            levelInfo = MBSingleton<UserController>.Instance.levelInfo;
            // Only the first row of the general settings table is used.
            setConf = MBSingleton<DataManager>.Instance.m_TableMgr.m_GeneralSetTable.infos[0];

            StartCoroutine("CheckTalk");
        }

        /// <summary>
        /// 检查是否能开始生成顾客
        /// </summary>
        public void CheckIsStartCreateCustomer()
        {
            ExtentionFun.CLog("顾客开始光顾");
            // Spawning runs only when the player has something on sale and at least one cookbook
            // type unlocked; otherwise it is switched off.
            if (MBSingleton<UserController>.Instance.IsHaveOnsale() && MBSingleton<UserController>.Instance.CheckIsHaveUnlcokCookbookType())
            {
                isCreate = true;
            }
            else
            {
                isCreate = false;
            }

            // Filling the timer to a full interval makes the next Update spawn a customer at once
            // when spawning is on. When spawning is off, Update resets the timer to zero.
            createTime = levelInfo.customerComingTime;
        }

        /// <summary>
        /// 添加顾客
        /// </summary>
        private void AddCustomer()
        {
            // Compares the queue length, not the total customer count, with the chair total. With
            // 8 chairs and 8 queued customers, nobody is created, and the timer has already
            // restarted.
            if (queueCustomers.Count < restaurant.tableSpawmer.totalChairCount)
            {
                customers.Add(CreateOneCustomer());
            }
        }

        /// <summary>
        /// 移除顾客
        /// </summary>
        /// <param name="customer"></param>
        public void RemoveCustomer(Customer customer)
        {
            customers.Remove(customer);
        }

        /// <summary>
        /// 发现顾客
        /// </summary>
        public Customer FindCustomer(int orderId)
        {
            // Returns the first customer whose CheckOrder accepts the id, or null when none does.
            return customers.Find((c) =>
            {
                return c.CheckOrder(orderId);
            });
        }

        /// <summary>
        /// 检查是否有排队的顾客
        /// </summary>
        /// <returns></returns>
        public bool CheckHaveCustomerQueue()
        {
            return queueCustomers.Count > 0;
        }

        /// <summary>
        /// 检查是否有点单的顾客
        /// </summary>
        /// <returns></returns>
        public bool CheckHaveCustomerOrdering()
        {
            return currentOrderCustomer != null;
        }

        /// <summary>
        /// 添加顾客到排队列表
        /// </summary>
        /// <param name="customer"></param>
        public void AddCustomerToQueue(Customer customer)
        {
            queueCustomers.Add(customer);
        }

         /// <summary>
        /// 移除排队列表中的顾客
        /// </summary>
        /// <param name="customer"></param>
        public void RemoveCustomerFromQueue(Customer customer)
        {
            queueCustomers.Remove(customer);
        }

        /// <summary>
        /// 设置当前点单顾客
        /// </summary>
        /// <param name="customer"></param>
        public void SetCurrentOrderCustomer(Customer customer)
        {
            currentOrderCustomer = customer;
        }

        /// <summary>
        /// 尝试获取离点餐位置最近的顾客
        /// </summary>
        /// <param name="customer"></param>
        /// <returns></returns>
        public bool TryGetPlaceMenuInfoCustomer(OrderReceiver orderReceiver, out Customer customer)
        {
            customer = null;
            // Scans every customer and keeps only those that want to order and have no receiver
            // coming yet. Among them it picks the one nearest the given receiver by squared
            // distance, which ranks customers the same as true distance without a square root. The
            // strict comparison keeps the earlier customer on a tie, and the method returns false
            // with customer null when nobody qualifies.
            minSqrDistance = Mathf.Infinity;
            for (int i = 0; i < customers.Count; i++)
            {
                sqrDistance = (customers[i].transform.position - orderReceiver.transform.position).sqrMagnitude;
                if (customers[i].GetIsOrderCook() && !customers[i].GetOrderReceiverIsComed() && minSqrDistance > sqrDistance)
                {
                    customer = customers[i];
                    minSqrDistance = sqrDistance;
                }
            }

            return customer != null;
        }

        /// <summary>
        /// 获取一个等待吃饭的预料
        /// </summary>
        /// <returns></returns>
        public PeopleTalkInfo GetRandomWaitFoodTalkInfo()
        {
            return waitFoodTalkInfos.RandomPick();
        }

        /// <summary>
        /// 获取一个吃饭的预料
        /// </summary>
        /// <returns></returns>
        public PeopleTalkInfo GetRandomEatFoodTalkInfo(int lv)
        {
            // Only lines whose parameter equals lv are candidates, and the filtered list is
            // rebuilt on every call.
            return eatFoodTalkInfos.FindAll((t)=> { return t.parameter == lv; }).RandomPick();
        }

        /// <summary>
        /// 检查说话
        /// </summary>
        /// <returns></returns>
        public IEnumerator CheckTalk()
        {
            while (true)
            {
                yield return new WaitForSeconds(talkInterval);
            }
        }

        /// <summary>
        /// 尝试说话
        /// </summary>
        /// <param name="target"></param>
        /// <param name="message"></param>
        /// <param name="waitDuration"></param>
        /// <returns></returns>
        public bool TryTalk(Transform target, string message, float waitDuration = 5f)
        {
            // One cooldown covers all customers. With talkInterval 5, a call at time 10 shows its
            // message and sets the next allowed time to 15, so a call at 12 returns false and
            // shows nothing.
            if (nextTalkTime < Time.time)
            {
                nextTalkTime = Time.time + talkInterval;

                GameController.Instance.onCreateMessageFT.Emit(target, message, waitDuration);
                return true;
            }

            return false;
        }

        /// <summary>
        /// 根据菜系类型获取图标
        /// </summary>
        /// <param name="cookbookType"></param>
        /// <returns></returns>
        public Sprite GetWaitIconByCookbookType(CookbookType cookbookType)
        {
            // Casts the enum to an integer to index the icon list, so a value at or past the
            // list's count throws.
            return cookbookTypeWaitIcons[(int)cookbookType];
        }

        /// <summary>
        /// 获取一个等待特效
        /// </summary>
        /// <param name="target"></param>
        /// <returns></returns>
        public GameObject GetWaitEffect(Transform target)
        {
            // Pooled with no parent, so the effect sits in world space at the target's position
            // plus waitEffectOffset, using the fixed inspector rotation rather than the target's.
            GameObject go = MonoPool.Allocate(waitEffectPrefab, null);
            go.transform.position = target.position + waitEffectOffset;
            go.transform.rotation = rotation;

            return go;
        }

        /// <summary>
        /// 获取一个拿订单的顾客
        /// </summary>
        /// <returns></returns>
        public Customer GetHoldAnOrderCustomer()
        {
            // Returns the first customer in list order that wants to order, with no distance test,
            // or null when none does.
            Customer customer = null;
            for (int i = 0; i < customers.Count; i++)
            {
                if (customers[i].GetIsOrderCook())
                {
                    customer = customers[i];
                    break;
                }
            }

            return customer;
        }
    }
}
