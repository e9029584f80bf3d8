/*
 * A persistent singleton holding the panel config, the game setting config and the data tables.
 * The configs load in SingletonAwake from Resources. InitData must be called before any lookup: it
 * builds the TableManager and caches the buff and ad point arrays that the lookups scan, and until
 * then reading their Length throws.
 */
using DORLABEX.Util;
using JalriDor.ScriptTables;
using UnityEngine;

namespace JalriDor.Managers
{
    public class DataManager : MBSingleton<DataManager>
    {
        public TableManager m_TableMgr;
        public PanelConfig m_PanelConfig;
        public GameSettingConfig m_GameSetting;
        private BuffInfo[] buffInfos;
        private AdBuffPointInfo[] adBuffPointInfos;
        protected override void SingletonAwake()
        {
            base.SingletonAwake();
            m_PanelConfig = Resources.Load<PanelConfig>("Config/PanelConfig");
            m_GameSetting = Resources.Load<GameSettingConfig>("Config/GameSettingConfig");

        }

        void Start()
        {
            // Keeps the manager alive across scene loads.
            DontDestroyOnLoad(this.gameObject);
        }


        public void InitData(string abcTestValue)
        {
            m_TableMgr = new TableManager(abcTestValue);
            buffInfos = m_TableMgr.m_BuffTable.infos;
            adBuffPointInfos = m_TableMgr.m_AdBuffPointTable.infos;
        }




        /// <summary>
        /// Linear scan returning the first entry of the given type, or null if none matches; it
        /// returns the stored entry itself.
        /// </summary>
        public AdBuffPointInfo GetAdPointData(AdPointType type)
        {
            AdBuffPointInfo info = null;
            for (int i = 0; i < adBuffPointInfos.Length; i++)
            {
                if (adBuffPointInfos[i].AdType == type)
                {
                    info = adBuffPointInfos[i];
                    break;
                }
            }
            return info;
        }
        /// <summary>
        /// Returns Clone() of the first entry with this id, or null if none matches.
        /// </summary>
        public BuffInfo GetBuffData(int id)
        {
            BuffInfo info = null;
            for (int i = 0; i < buffInfos.Length; i++)
            {
                if (buffInfos[i].buffId == id)
                {
                    info = buffInfos[i].Clone();
                    break;
                }
            }
            return info;
        }
        /// <summary>
        /// Same scan keyed by BuffType; if several entries share a type, the first one wins.
        /// </summary>
        public BuffInfo GetBuffData(BuffType type)
        {
            BuffInfo info = null;
            for (int i = 0; i < buffInfos.Length; i++)
            {
                if (buffInfos[i].BuffType == type)
                {
                    info = buffInfos[i].Clone();
                    break;
                }
            }
            return info;
        }

    }

}
