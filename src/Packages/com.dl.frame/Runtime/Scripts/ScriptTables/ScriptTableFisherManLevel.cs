/*
 * Loads the "fishermanLevel" table, with one row per level holding three abilities and three
 * upgrade prices, one column for each cookbook type. Get(type) stores the type on the row and
 * caches a memberwise clone per type whose cookbookType is fixed. fishingAbility, fisherManUpPrice
 * and fisherManName then read the column that matches cookbookType. The table also carries an
 * editor-set waiting time that the CSV does not supply.
 */
using System.Collections.Generic;
using DORLABEX.Math;
using UnityEngine;


namespace JalriDor.ScriptTables
{

    [CreateAssetMenu(fileName = "FisherManLevelTable", menuName = "DL/FisherManLevel", order = 0)]
    public class FisherManLevelTable : DLScriptableObject<FisherManLevelInfo>
    {
        private void OnEnable()
        {
            if (!Inited)
            {
                Inited = true;
                this.fileName = "fishermanLevel";
            }
        }
        /// <summary>
        /// Counts rows, so it assumes each level has exactly one row.
        /// </summary>
        public int MaxLevel => infos.Length;
        [Tooltip("准备工作完成后进入制作环节的等待时间")]
        public float m_WaitingTime = 3f;
    }

    [System.Serializable]
    public class FisherManLevelInfo : System.ICloneable
    {
        public int level;
        public int fishermanAbility1;
        public int fishermanAbility2;
        public int fishermanAbility3;
        public HugeNum fishermanUpPrice1;
        public HugeNum fishermanUpPrice2;
        public HugeNum fishermanUpPrice3;
        public int fishingAbility
        {
            get
            {
                switch (cookbookType)
                {
                    case CookbookType.Tatoo: return fishermanAbility1;
                    case CookbookType.SteamBoil: return fishermanAbility2;
                    case CookbookType.Frying: return fishermanAbility3;
                }
                // Any type other than the three known ones falls back to the first column.
                return fishermanAbility1;
            }
        }
        public HugeNum fisherManUpPrice
        {
            get
            {
                switch (cookbookType)
                {
                    case CookbookType.Tatoo: return fishermanUpPrice1;
                    case CookbookType.SteamBoil: return fishermanUpPrice2;
                    case CookbookType.Frying: return fishermanUpPrice3;
                }
                return fishermanUpPrice1;
            }
        }
        public string fisherManName
        {
            get
            {
                switch (cookbookType)
                {
                    case CookbookType.Tatoo: return "刺身备料员";
                    case CookbookType.SteamBoil: return "蒸煮备料员";
                    case CookbookType.Frying: return "煎炸备料员";
                }
                // An unrecognized type gives a placeholder name instead of null.
                return "未知";
            }
        }
        public CookbookType cookbookType;

        public object Clone()
        {
            return base.MemberwiseClone();
        }

        /// <summary>
        /// MemberwiseClone copies this reference, so each cached clone shares the same dictionary
        /// as the row it came from.
        /// </summary>
        private Dictionary<CookbookType, FisherManLevelInfo> fisherInfos = new Dictionary<CookbookType, FisherManLevelInfo>();

        public FisherManLevelInfo Get(CookbookType  cookbookType)
        {
            // The row itself also switches type on every call, so its properties follow the type
            // requested most recently.
            this.cookbookType = cookbookType;
            if (!fisherInfos.ContainsKey(cookbookType))
            {
                // The first request for a type makes the clone. Later calls return the cached
                // instance.
                FisherManLevelInfo meta = (FisherManLevelInfo)Clone();
                meta.cookbookType = cookbookType;
                fisherInfos.Add(cookbookType, meta);
            }
            return fisherInfos[cookbookType];

        }
    }
}
