/*
 * Loads fourteen data table assets from Resources, picking an A/B variant of each by a path
 * suffix, then calls Read on every table. The constructor fixes the order: load all tables,
 * rebuild the shared table list, then read.
 */
using System.Collections.Generic;
using UnityEngine;
using JalriDor.ScriptTables;
namespace JalriDor.Managers
{
    public class TableManager
    {
        /// <summary>
        /// Maps the A/B value to a path suffix: "ganhaiA" loads the base assets, while "ganhaiB"
        /// and "ganhaiC" load those ending in "_b" and "_c".
        /// </summary>
        Dictionary<string, string> abTestKeyValues = new Dictionary<string, string>()
        {
            { "ganhaiA","" },
            { "ganhaiB","_b" },
            { "ganhaiC","_c" },


        };

        public ChefLevelTable m_ChefLevelTable;
        public FisherManLevelTable m_FisherManLevelTable;
        public GeneralSetTable m_GeneralSetTable;
        public PlayerLevelTable m_PlayerLevelTable;
        public MenuTable m_MenuTable;
        public DiningTableTable m_DiningTable;
        public RawMaterialTable m_RawMaterialTable;
        public ChefEvaluationTable m_ChefEvaluationTable;
        public KitchenTable m_KitchenTable;
        public HandBookTable m_HandBookTable;
        public PeopleTalkTable m_PeopleTalkTable;
        public BuffTable m_BuffTable;
        public AdBuffPointTable m_AdBuffPointTable;
        public GuideDescTable m_GuideDescTable;
        public string abcTestValue;
        public TableManager(string abcTestValue)
        {
            this.abcTestValue = abcTestValue;
            Init();
            // _allTable is static and shared by every instance; clearing it first makes a new
            // TableManager replace the list instead of appending to it. Tables are added only
            // after Init has loaded them, because the fields are null before that.
            _allTable.Clear();
            _allTable.Add(m_ChefLevelTable);
            _allTable.Add(m_FisherManLevelTable);
            _allTable.Add(m_GeneralSetTable);
            _allTable.Add(m_PlayerLevelTable);
            _allTable.Add(m_MenuTable);
            _allTable.Add(m_DiningTable);
            _allTable.Add(m_RawMaterialTable);
            _allTable.Add(m_ChefEvaluationTable);
            _allTable.Add(m_HandBookTable);
            _allTable.Add(m_PeopleTalkTable);
            _allTable.Add(m_KitchenTable);
            _allTable.Add(m_BuffTable);
            _allTable.Add(m_AdBuffPointTable);
            _allTable.Add(m_GuideDescTable);

            CheckModify();
        }
        private string GetTablePath(string path)
        {
            // "ganhaiB" turns "Table/MenuTable" into "Table/MenuTable_b"; any value not in the map
            // keeps the base path. A null value makes ContainsKey throw ArgumentNullException.
            if (abTestKeyValues.ContainsKey(abcTestValue)) return string.Format("{0}{1}", path, abTestKeyValues[abcTestValue]);
            return path;
        }
        private void Init()
        {
            // Resources.Load returns null when no asset exists at the path, so a missing variant
            // reaches CheckModify as null and Read throws there.
            m_ChefLevelTable = Resources.Load<ChefLevelTable>(GetTablePath("Table/ChefLevelTable"));
            m_FisherManLevelTable = Resources.Load<FisherManLevelTable>(GetTablePath("Table/FisherManLevelTable"));
            m_GeneralSetTable = Resources.Load<GeneralSetTable>(GetTablePath("Table/GeneralSetTable"));
            m_PlayerLevelTable = Resources.Load<PlayerLevelTable>(GetTablePath("Table/PlayerLevelTable"));
            m_MenuTable = Resources.Load<MenuTable>(GetTablePath("Table/MenuTable"));
            m_DiningTable = Resources.Load<DiningTableTable>(GetTablePath("Table/DiningTableTable"));
            m_RawMaterialTable = Resources.Load<RawMaterialTable>(GetTablePath("Table/RawMaterialTable"));
            m_ChefEvaluationTable = Resources.Load<ChefEvaluationTable>(GetTablePath("Table/ChefEvaluationTable"));
            m_HandBookTable = Resources.Load<HandBookTable>(GetTablePath("Table/HandBookTable"));
            m_PeopleTalkTable = Resources.Load<PeopleTalkTable>(GetTablePath("Table/PeopleTalkTable"));
            m_KitchenTable = Resources.Load<KitchenTable>(GetTablePath("Table/KitchenTable"));
            m_BuffTable = Resources.Load<BuffTable>(GetTablePath("Table/BuffTable"));
            m_AdBuffPointTable = Resources.Load<AdBuffPointTable>(GetTablePath("Table/AdBuffPointTable"));
            m_GuideDescTable = Resources.Load<GuideDescTable>(GetTablePath("Table/GuideDescTable"));

        }

        /// <summary>
        /// Holds each loaded table through ITableRW, the interface CheckModify reads them through.
        /// </summary>
        static List<ITableRW> _allTable = new List<ITableRW>();

        private void CheckModify()
        {
            // Reads in the order the constructor added them, which puts HandBook and PeopleTalk
            // before Kitchen, unlike the load order.
            foreach (var table in _allTable)
            {
                table.Read();
            }
        }


    }

}
