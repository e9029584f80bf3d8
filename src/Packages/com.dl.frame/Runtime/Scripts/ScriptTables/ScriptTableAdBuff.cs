/*
 * Loads the "adBuffPoint" table into AdBuffPointInfo rows, gives each row an AdPointType derived
 * from its one-based adId once reading ends, and finds rows by that type. Each row turns its
 * second-based durations into whole minutes, rounding up.
 */
using UnityEngine;

namespace JalriDor.ScriptTables
{
    [CreateAssetMenu(fileName = "AdBuffPointTable", menuName = "DL/AdBuffPoint", order = 0)]
    public class AdBuffPointTable : DLScriptableObject<AdBuffPointInfo>
    {
        private void OnEnable()
        {
            // Inited is saved with the asset, so this assigns fileName only on the first enable
            // and never overwrites it later.
            if (!Inited)
            {
                Inited = true;
                this.fileName = "adBuffPoint";
            }
        }

        public override void AfterRead()
        {
            base.AfterRead();
            foreach (var info in infos)
            {
                // adId is one-based: an adId of 1 gives enum value 0, and an adId of 3 gives value
                // 2.
                info.AdType = (AdPointType)(info.adId - 1);
            }
        }

        public AdBuffPointInfo GetAdInfo(AdPointType type)
        {
            for (int i = 0; i < infos.Length; i++)
            {
                AdBuffPointInfo info = infos[i];
                if (info.AdType == type)
                {
                    return info;
                }
            }
            // Returns null when no row has the requested type.
            return null;
        }
    }

    [System.Serializable]
    public class AdBuffPointInfo
    {
        public int adId;
        public AdPointType AdType;
        public string adName;
        public string adDesc;
        public int[] buffType;
        public float buffTimeNum;
        public float buffMaxTime;
        public int specialEffectType;
        public int specialEffectNum;
        public string specialEffectDesc;
        public int BuffMinute => GetMinute(buffTimeNum);
        public int MaxBuffMinute => GetMinute(buffMaxTime);
        /// <summary>
        /// specialEffectNum is an int, but it is passed as seconds in the same way as the float
        /// durations.
        /// </summary>
        public int SpecialBuffMinute => GetMinute(specialEffectNum);
        public int GetMinute(float second)
        {
            // Rounds up, so 90 seconds gives 1.5 and then 2 minutes, 60 seconds gives 1 minute,
            // and 0 gives 0.
            return Mathf.CeilToInt(second / 60);
        }
    }
}
