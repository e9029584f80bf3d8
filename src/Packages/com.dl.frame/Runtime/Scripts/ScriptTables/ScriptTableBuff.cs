/*
 * Loads the "adBuff" table into BuffInfo rows and, once reading ends, maps each one-based buffId
 * onto the BuffType enum. Each row can build a formatted description and can copy itself into a
 * separate instance.
 */
using System;
using UnityEngine;

namespace JalriDor.ScriptTables
{
    [CreateAssetMenu(fileName = "BuffTable", menuName = "DL/Buff", order = 0)]
    public class BuffTable : DLScriptableObject<BuffInfo>
    {
        private void OnEnable()
        {
            if (!Inited)
            {
                Inited = true;
                this.fileName = "adBuff";
            }
        }

        public override void AfterRead()
        {
            base.AfterRead();
            for (int i = 0; i < infos.Length; i++)
            {
                // A buffId of 1 gives BuffType value 0. The mapping is done by position, so the
                // enum order must follow the id order.
                infos[i].BuffType = (BuffType)(infos[i].buffId - 1);
            }
        }
    }

    [Serializable]
    public class BuffInfo
    {
        public int buffId;
        public BuffType BuffType;
        public string buffName;
        public float buffEffectNum;
        public float buffTimeNum;
        public float buffMaxTime;
        public int specialEffectType;
        public int specialEffectNum;
        public string buffEffectDesc;
        /// <summary>
        /// Fills placeholder {0} in buffEffectDesc with the duration in minutes, unrounded. For
        /// example, a buffTimeNum of 90 inserts 1.5.
        /// </summary>
        public string BuffDesc => string.Format(buffEffectDesc, buffTimeNum / 60);
        public string specialEffectDesc;

        public BuffInfo Clone()
        {
            // Every field is a value type or a string, so the copy shares no mutable state with
            // this row.
            return new BuffInfo
            {
                buffId = buffId,
                BuffType = BuffType,
                buffName = buffName,
                buffEffectNum = buffEffectNum,
                buffTimeNum = buffTimeNum,
                buffMaxTime = buffMaxTime,
                specialEffectType = specialEffectType,
                specialEffectNum = specialEffectNum,
                buffEffectDesc = buffEffectDesc,
                specialEffectDesc = specialEffectDesc,
            };
        }
    }
}
