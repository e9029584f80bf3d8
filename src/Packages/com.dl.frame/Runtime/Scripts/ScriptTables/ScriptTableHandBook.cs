/*
 * Loads the "handbook" table of seafood entries. After reading, it loads each entry's icon sprite
 * from Resources. It can also return every entry whose targetType equals a given SeafoodType's
 * numeric value.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace JalriDor.ScriptTables
{
    [CreateAssetMenu(fileName = "HandBookTable", menuName = "DL/HandBook", order = 0)]
    public class HandBookTable : DLScriptableObject<HandBookInfo>
    {
        private void OnEnable()
        {
            if (!Inited)
            {
                Inited = true;
                this.fileName = "handbook";
            }
        }

        public string iconPath = "Prefabs/SeaFoodIcons/{0}";
        private string iconName = "Seafoodicon_1";
        public override void AfterRead()
        {
            base.AfterRead();

            for (int i = 0; i < infos.Length; i++)
            {
                // The icon name fills {0} in iconPath. Resources.Load returns null for a missing
                // path, so foodsSprite can be null.
                infos[i].foodsSprite = Resources.Load<Sprite>(string.Format(iconPath, infos[i].icon));
            }
        }

        /// <summary>
        /// 获取符合的来源海鲜id列表
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public List<HandBookInfo> GetTargetFoodsInfos(SeafoodType type)
        {
            List<HandBookInfo> list = new List<HandBookInfo>();
            foreach (var item in this.infos)
            {
                // targetType is compared with the enum's underlying integer, so the CSV must store
                // the raw enum values.
                if (item.targetType == (int)type)
                {
                    list.Add(item);
                }
            }
            // Returns an empty list, not null, when nothing matches.
            return list;
        }
    }

    [Serializable]
    public class HandBookInfo
    {
        public int id;
        public string nickname;
        public int targetType;
        public string icon;
        public string habitDesc;
        public bool isUnlock;
        public Sprite foodsSprite;
    }
}
