/*
 * Loads the "generalSet" table of game-wide tuning values, such as cooking time limits, customer
 * timings, experience values, starting money and boat motion. The table has no lookup helpers of
 * its own, so callers reach rows through the inherited getters. For example, GetInfoByIndex(0)
 * returns the first row.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace JalriDor.ScriptTables
{
    [CreateAssetMenu(fileName = "GeneralSetTable", menuName = "DL/GeneralSet", order = 0)]
    public class GeneralSetTable : DLScriptableObject<GeneralSetInfo>
    {
        private void OnEnable()
        {
            // The Inited guard makes the file name be assigned only once for each asset.
            if (!Inited)
            {
                Inited = true;
                this.fileName = "generalSet";
            }
        }
    }

    [Serializable]
    public class GeneralSetInfo
    {
        public float standardCookingTime;
        public float maxCookingTime;
        public float minCookingTime;
        public int levelTimeDifference;
        public float standardDrivingTime;
        /// <summary>
        /// 上限的经验
        /// </summary>
        public int maxExperience;
        /// <summary>
        /// 基础奖励经验
        /// </summary>
        public int rewardExperience;
        public float customerComingTime;
        /// <summary>
        /// The CSV reader fills these lists from a single cell. Nothing here checks that the two
        /// lists have the same length.
        /// </summary>
        public List<float> customerMoodTime;
        public List<int> customerMoodShow;
        public float leaveTime;
        public float eatTime;
        public float lostTime;
        public float rewardTime;
        /// <summary>
        /// 开局金钱数量
        /// </summary>
        public int startMoney;
        /// <summary>
        /// 小船移动速度
        /// </summary>
        public float boatSpeed;
        /// <summary>
        /// 小船转向时间
        /// </summary>
        public float boatTurnTime;
    }
}
