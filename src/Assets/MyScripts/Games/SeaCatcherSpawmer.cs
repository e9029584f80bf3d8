/*
 * Gives sea catchers their per-type work positions and random work talk lines, and passes order
 * cancellation on to them. Initialize loads the SeaCatcherWork talk entries from the people talk
 * table first. It then initializes every catcher in the static SeaCatcher.seaCatchers list with
 * this spawner, so the talk list is ready before any catcher asks for a line.
 */
using System.Collections.Generic;
using DORLABEX.Util;
using JalriDor.DataTemplates;
using JalriDor.Managers;
using JalriDor.ScriptTables;
using UnityEngine;

namespace JalriDor.Games
{
    public class SeaCatcherSpawmer : MonoBehaviour
    {
        [Header("钓鱼位置点")]
        public List<Transform> fishingPoints;
        [Header("卸货位置点")]
        public List<Transform> droppingPoints;
        [Header("升级按钮位置点")]
        public List<Transform> upgradeBtnPoints;

        [HideInInspector]
        public SeafoodRestaurant restaurant;

        private List<PeopleTalkInfo> readyCookTalkInfos;

        public void Initialize(SeafoodRestaurant restaurant)
        {
            this.restaurant = restaurant;
            readyCookTalkInfos = MBSingleton<DataManager>.Instance.m_TableMgr.m_PeopleTalkTable.GetTalksByType(PeopleTalkType.SeaCatcherWork);
            InitSeaCatchers();
        }

        private void InitSeaCatchers()
        {
            var scs = SeaCatcher.seaCatchers;
            for (int i = 0; i < scs.Count; i++)
            {
                scs[i].Initialize(this);
            }
        }

        /// <summary>
        /// Offers the order to the catchers in list order and stops at the first whose
        /// TryCancelOrder returns true, so at most one catcher cancels it.
        /// </summary>
        public void CancelOrder(RestaurantOrder order)
        {
            var scs = SeaCatcher.seaCatchers;
            for (int i = 0; i < scs.Count; i++)
            {
                if (scs[i].TryCancelOrder(order))
                {
                    break;
                }
            }
        }

        /// <summary>
        /// The three point lists are indexed by the type's integer value and must follow the enum
        /// order.
        /// </summary>
        public Transform GetFishingPoint(CookbookType cookbookType)
        {
            return fishingPoints[(int)cookbookType];
        }

        public Transform GetDroppingPoint(CookbookType cookbookType)
        {
            return droppingPoints[(int)cookbookType];
        }

        public Transform GetUpgradePoint(CookbookType cookbookType)
        {
            return upgradeBtnPoints[(int)cookbookType];
        }

        public PeopleTalkInfo GetRandomReadyCookTalkInfo()
        {
            return MathUtil.RandomPick(readyCookTalkInfos);
        }
    }
}
