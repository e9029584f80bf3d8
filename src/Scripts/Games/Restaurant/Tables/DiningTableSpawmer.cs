/*
 * Sets up the dining tables and tracks seating. Initialize resets the chair total, sorts the
 * shared DiningTable.diningTables list, initializes each table and applies the saved unlock flags
 * by position. It then shows an unlock button on the first locked table. Unlocking proceeds
 * strictly in sorted order, because both the button and GetCanUnlockTable look only at the first
 * locked table.
 */
using DORLABEX.Util;
using JalriDor.Controllers;
using JalriDor.Managers;
using System.Collections.Generic;
using UnityEngine;

namespace JalriDor.Games
{
    public class DiningTableSpawmer : MonoBehaviour
    {
        [HideInInspector]
        public SeafoodRestaurant restaurant;

        [HideInInspector]
        public int totalChairCount;

        /// <summary>
        /// 初始化出生点
        /// </summary>
        public void Initialize(SeafoodRestaurant restaurant)
        {
            this.restaurant = restaurant;

            // Restarts at zero; the count grows only through AddChairCount.
            totalChairCount = 0;
            InitTables();
        }

        /// <summary>
        /// 初始化桌子
        /// </summary>
        private void InitTables()
        {
            // Sorted before the saved records are applied by position, so record i always lands on
            // the i-th sorted table.
            DiningTable.Sort();
            var tableReords = MBSingleton<UserController>.Instance.DiningTableState;
            var diningTables = DiningTable.diningTables;
            for (int i = 0; i < diningTables.Count; i++)
            {
                diningTables[i].Initialize(this);
                // Tables past the end of the record list start locked. With 3 records and 5
                // tables, tables 3 and 4 are locked.
                if (tableReords.Count >= i + 1)
                {
                    diningTables[i].SetUnlock(tableReords[i]);
                }
                else
                {
                    diningTables[i].SetUnlock(false);
                }
            }

            CheckUnlockState();
        }

        /// <summary>
        /// 检查解锁状态
        /// </summary>
        public void CheckUnlockState()
        {
            var diningTables = DiningTable.diningTables;

            for (int i = 0; i < diningTables.Count; i++)
            {
                var diningTable = diningTables[i];
                if (!diningTable.isUnlock)
                {
                    diningTable.ShowUnlockBtn();

                    // Stops at the first locked table, so at most one unlock button is shown.
                    break;
                }
            } 
        }

        /// <summary>
        /// 获取可解锁的桌子
        /// </summary>
        /// <returns></returns>
        public DiningTable GetCanUnlockTable()
        {
            List<DiningTable> tables = DiningTable.diningTables;

            DiningTable diningTable = null;
            for (int i = 0; i < tables.Count; i++)
            {
                if (!tables[i].isUnlock)
                {
                    // If the first locked table is unaffordable, the search ends with null instead
                    // of trying later tables.
                    if (!MBSingleton<UserController>.Instance.CanConsumeChips(tables[i]._unlockCost, false))
                    {
                        break;
                    }

                    diningTable = tables[i];

                    break;
                }
            }

            return diningTable;
        }
        
        /// <summary>
        /// 添加座位数
        /// </summary>
        /// <param name="addCount"></param>
        public void AddChairCount(int addCount)
        {
            totalChairCount += addCount;
        }

        /// <summary>
        /// 检查是否有空位
        /// </summary>
        /// <returns></returns>
        public bool CheckHaveSeat()
        {
            List<DiningTable> tables = DiningTable.diningTables;
            for (int i = 0; i < tables.Count; i++)
            {
                DiningTable table = tables[i];
                // Skips locked tables and returns true at the first free chair it finds.
                if (table.isUnlock)
                {
                    for (int j = 0; j < table.diningChairs.Count; j++)
                    {
                        if (table.diningChairs[j].isFree)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        
    }
}
