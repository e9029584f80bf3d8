/*
 * Loads the "chefLevel" table, with one row per level holding three abilities and three upgrade
 * prices, one column for each cookbook type. Get(type) selects a column. It stores the type on the
 * row and caches a memberwise clone per type whose cookbookType is fixed. The cookAbility,
 * ChefName and chefUpPrice properties then read the column that matches cookbookType.
 */
using System.Collections.Generic;
using DORLABEX.Math;
using UnityEngine;

namespace JalriDor.ScriptTables
{

    [CreateAssetMenu(fileName = "ChefLevelTable", menuName = "DL/ChefLevel", order = 0)]
    public class ChefLevelTable : DLScriptableObject<ChefLevelInfo>
    {
        private void OnEnable()
        {
            if (!Inited)
            {
                Inited = true;
                this.fileName = "chefLevel";
            }
        }

        /// <summary>
        /// Counts rows, so it assumes each level has exactly one row.
        /// </summary>
        public int MaxLevel => infos.Length;
    }

    [System.Serializable]
    public class ChefLevelInfo : System.ICloneable
    {
        public int level;
        public int chefAbility1;
        public int chefAbility2;
        public int chefAbility3;
        public HugeNum chefUpPrice1;
        public HugeNum chefUpPrice2;
        public HugeNum chefUpPrice3;
        public int cookAbility
        {
            get
            {
                switch (cookbookType)
                {
                    case CookbookType.Tatoo: return chefAbility1;
                    case CookbookType.SteamBoil: return chefAbility2;
                    case CookbookType.Frying: return chefAbility3;
                }
                // Any type other than the three known ones falls back to the first column.
                return chefAbility1;
            }
        }
        public string ChefName
        {
            get
            {
                switch (cookbookType)
                {
                    case CookbookType.Tatoo: return "刺身厨师";
                    case CookbookType.SteamBoil: return "蒸煮厨师";
                    case CookbookType.Frying: return "煎炸厨师";
                }
                return "错误类型";
            }
        }
        public HugeNum chefUpPrice
        {
            get
            {
                switch (cookbookType)
                {
                    case CookbookType.Tatoo: return chefUpPrice1;
                    case CookbookType.SteamBoil: return chefUpPrice2;
                    case CookbookType.Frying: return chefUpPrice3;
                }
                return chefUpPrice1;
            }
        }
        public CookbookType cookbookType;

        public object Clone()
        {
            return base.MemberwiseClone();
        }

        /// <summary>
        /// MemberwiseClone copies this reference, so every clone made in Get shares this cache with
        /// the row it came from.
        /// </summary>
        private Dictionary<CookbookType, ChefLevelInfo> chefInfos = new Dictionary<CookbookType, ChefLevelInfo>();

        public ChefLevelInfo Get(CookbookType  cookbookType)
        {
            // The row's own cookbookType is also switched, so its properties follow the type
            // requested most recently, even when a clone is already cached.
            this.cookbookType = cookbookType;
            if (!chefInfos.ContainsKey(cookbookType))
            {
                // The first request for a type makes the clone. Later calls return that same
                // cached instance.
                ChefLevelInfo meta = (ChefLevelInfo)Clone();
                meta.cookbookType = cookbookType;
                chefInfos.Add(cookbookType, meta);
            }
            return chefInfos[cookbookType];

        }
    }
}
