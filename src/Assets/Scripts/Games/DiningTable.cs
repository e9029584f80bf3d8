/*
 * Represents one dining table, its chairs, and whether it is locked or unlocked. A static list
 * holds every enabled table; Sort orders it by number, and GetFreeChair scans it for the first
 * free chair on an unlocked table. Initialize links the chairs, loads the unlock cost and unlocks
 * the table, while SetUnlock keeps the spawner's chair count in step with the unlock state.
 * ShowUnlockBtn requests a floating buy button, whose click records the purchase and animates the
 * table in.
 */
using DG.Tweening;
using DORLABEX.EventDispacher;
using DORLABEX.Math;
using DORLABEX.Util;
using JalriDor.Controllers;
using JalriDor.Games;
using JalriDor.Managers;
using JalriDor.UIs;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace JalriDor.Games
{
    /// <summary>
    /// 吃饭的桌子
    /// </summary>
    public class DiningTable : MonoBehaviour
    {
        /// <summary>
        /// 编号
        /// </summary>
        [Header("编号")]
        public int number;

        /// <summary>
        /// 所有吃饭的椅子
        /// </summary>
        [Header("餐椅")]
        public List<DiningChair> diningChairs;

        /// <summary>
        /// 解锁特效
        /// </summary>
        public GameObject m_UnLockFx;

        /// <summary>
        /// 解锁显示物体
        /// </summary>
        public GameObject m_UnlockObj;
        /// <summary>
        /// 桌子显示物体
        /// </summary>
        public GameObject m_TableObj;

        /// <summary>
        /// 障碍物
        /// </summary>
        public GameObject m_Obstacle;

        public Transform m_UnlockBtnPoint;
        public GameObject LabelObj;

        /// <summary>
        /// 解锁消耗
        /// </summary>
        [HideInInspector]
        public HugeNum _unlockCost;

        /// <summary>
        /// 是否解锁
        /// </summary>
        [HideInInspector]
        public bool isUnlock;

        /// <summary>
        /// 缓存管理类
        /// </summary>
        private DiningTableSpawmer spawmer;
        /// <summary>
        /// Set by the buy-button bubble through BtnBuyTable_OnBinding and cleared when the button
        /// is clicked.
        /// </summary>
        private FloatingBtnBuyTable btnBuyTable;
        private FloatingBtnBuyTable.Info btnBuyTableInfo;

        /// <summary>
        /// 吃饭的桌子集合
        /// </summary>
        public static List<DiningTable> diningTables = new List<DiningTable>();


        /// <summary>
        /// A table is in the shared list only while it is enabled, so GetFreeChair sees active
        /// tables only.
        /// </summary>
        private void OnEnable()
        {
            diningTables.Add(this);
        }

        private void OnDisable()
        {
            diningTables.Remove(this);
        }


        #region 购买解锁按钮

        private void BtnBuyTable_OnBinding(FloatingBtnBuyTable btnBuyTable)
        {
            this.btnBuyTable = btnBuyTable;
        }

        /// <summary>
        /// Records the unlock with the user controller at once, then shrinks the unlock object over
        /// 0.3 s. Only when that tween completes does the table show its effect, unlock, scale in
        /// from zero over 0.5 s and ask the spawner to recheck the unlock state.
        /// </summary>
        private void BtnBuyTable_OnClick()
        {
            btnBuyTable = null;

            MBSingleton<UserController>.Instance.SetDiningTableState(number, true);
            m_UnlockObj.transform.DOScale(0.0f, 0.3f).SetEase(Ease.InBack).onComplete = delegate ()
            {
                m_UnLockFx.SetActive(true);
                SetUnlock(true);

                m_TableObj.transform.DOScale(1.0f, 0.5f).From(0.0f).SetEase(Ease.OutBack);
                spawmer.CheckUnlockState();
            };
        }

        #endregion

        /// <summary>
        /// 排序
        /// </summary>
        public static void Sort()
        {
            // Sorts ascending by number; for example, tables 3, 1, 2 become 1, 2, 3. GetFreeChair
            // scans in this order, so after sorting it fills lower-numbered tables first.
            diningTables.Sort((a, b) =>
            {
                if (a.number < b.number)
                {
                    return -1;
                }
                else if (a.number > b.number)
                {
                    return 1;
                }

                return 0;
            });
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public void Initialize(DiningTableSpawmer spawmer)
        {
            this.spawmer = spawmer;
            m_UnLockFx.SetActive(false);
            // isUnlock is forced to false first so that the SetUnlock(true) below passes its
            // same-state check and adds this table's chairs to the spawner's count.
            isUnlock = false;
            _unlockCost = MBSingleton<DataManager>.Instance
                .m_TableMgr.m_DiningTable.GetUnlockCost(number);

            {
                btnBuyTableInfo = new FloatingBtnBuyTable.Info();
                btnBuyTableInfo.btnLabel = null;
                btnBuyTableInfo.cost = _unlockCost;
                btnBuyTableInfo.onBinding = BtnBuyTable_OnBinding;
                btnBuyTableInfo.onClick = BtnBuyTable_OnClick;
            }

            // Each chair gets a back-reference to this table, which Customer.SetOrder reads to
            // copy the table number.
            for (int i = 0; i < diningChairs.Count; i++)
            {
                var diningChair = diningChairs[i];
                diningChair.Initialize(this);
            }

            SetUnlock(true);
        }

        /// <summary>
        /// 设置解锁状态
        /// </summary>
        public void SetUnlock(bool isUnlock)
        {
            // A request for the current state is ignored, which keeps the spawner's chair total
            // from being counted twice; for example, a two-chair table adds 2 on unlock and
            // subtracts 2 on lock.
            if (this.isUnlock == isUnlock)
            {
                return;
            }

            m_TableObj.SetActive(isUnlock);
            // The unlock display is hidden in both directions; only ShowUnlockBtn turns it back
            // on.
            m_UnlockObj.SetActive(false);
            m_Obstacle.SetActive(isUnlock);

            if (isUnlock)
            {
                spawmer.AddChairCount(diningChairs.Count);
            }
            else
            {
                spawmer.AddChairCount(-diningChairs.Count);
            }
            this.isUnlock = isUnlock;
        }

        /// <summary>
        /// 显示解锁按钮
        /// </summary>
        public void ShowUnlockBtn()
        {
            // The obstacle is enabled and the unlock object pops in from zero scale before the
            // floating buy button is requested at m_UnlockBtnPoint.
            m_Obstacle.SetActive(true);
            m_UnlockObj.SetActive(true);
            m_UnlockObj.transform.DOScale(1.0f, 0.3f).From(0.0f).SetEase(Ease.OutBack);

            GlobalEvent.onBuyTableBtnCreateFT.Emit(m_UnlockBtnPoint, btnBuyTableInfo);

            LabelObj.SetActive(false);
        }

        public FloatingBtnBuyTable GetBtnBuyTable()
        {
            return btnBuyTable;
        }

        /// <summary>
        /// 获得一个可用的椅子
        /// </summary>
        public static DiningChair GetFreeChair()
        {
            // Returns the first free chair of the first unlocked table in list order, or null when
            // every chair is taken or no table is unlocked.
            DiningChair seat = null;

            //在已解锁桌子中寻找空闲的椅子
            for (int i = 0; i < diningTables.Count; i++)
            {
                var table = diningTables[i];
                if (table.isUnlock)
                {
                    for (int j = 0; j < table.diningChairs.Count; j++)
                    {
                        if (table.diningChairs[j].isFree)
                        {
                            seat = table.diningChairs[j];
                            return seat;
                        }
                    }
                }
            }

            return seat;
        }
    }
}
