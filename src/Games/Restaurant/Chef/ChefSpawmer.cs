/*
 * Sets up the kitchen's chefs for a restaurant. Initialize stores the restaurant, loads the
 * chef-work talk lines from the talk table, then passes this spawner to every chef in the shared
 * Chef.chefs list. GetRandomReadyCookTalkInfo then serves random lines from that cached list.
 */
using DORLABEX.Util;
using JalriDor.Controllers;
using JalriDor.Managers;
using JalriDor.ScriptTables;
using System.Collections.Generic;
using UnityEngine;

namespace JalriDor.Games
{
    public class ChefSpawmer : MonoBehaviour
    {
        [Header("升级按钮偏移量"), SerializeField]
        public Vector3 upgradeBtnOffset;

        // 组件
        [HideInInspector]
        public SeafoodRestaurant restaurant;

        /// <summary>
        /// 准备菜的话术信息
        /// </summary>
        private List<PeopleTalkInfo> readyCookTalkInfos;
    
        /// <summary>
        /// 初始化出生点
        /// </summary>
        public void Initialize(SeafoodRestaurant restaurant)
        {
            this.restaurant = restaurant;

            // Loaded before InitChefs so the lines already exist when any chef is initialized.
            readyCookTalkInfos = MBSingleton<DataManager>.Instance.m_TableMgr.m_PeopleTalkTable.GetTalksByType(PeopleTalkType.ChefWork);

            InitChefs();
        }

        /// <summary>
        /// 初始化厨师
        /// </summary>
        private void InitChefs()
        {
            var chefs = Chef.chefs;

            for (int i = 0; i < chefs.Count; i++)
            {
                chefs[i].Initialize(this);
            }
        }

        /// <summary>
        /// 获取一个准备菜的话术
        /// </summary>
        /// <returns></returns>
        public PeopleTalkInfo GetRandomReadyCookTalkInfo()
        {
            // Picks from the list cached in Initialize, so calls made before Initialize find it
            // null.
            return readyCookTalkInfos.RandomPick();
        }

    }
}
