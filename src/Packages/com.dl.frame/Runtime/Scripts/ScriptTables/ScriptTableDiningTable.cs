/*
 * Loads the "table" table, where each row holds a dining table's unlock level, open flag and
 * opening price. It also looks up the price by table id.
 */
using System;
using UnityEngine;
using DORLABEX.Math;

namespace JalriDor.ScriptTables
{
    [CreateAssetMenu(fileName = "DiningTableTable", menuName = "DL/DiningTable", order = 0)]
    public class DiningTableTable : DLScriptableObject<DiningTableInfo>
    {
        private void OnEnable()
        {
            if (!Inited)
            {
                Inited = true;
                this.fileName = "table";
            }
        }

        public HugeNum GetUnlockCost(int ID)
        {
            for (int i = 0; i < infos.Length; i++)
            {
                if (infos[i].id == ID)
                {
                    return infos[i].openPrice;
                }
            }

            // An unknown id does not raise an error. It returns a fixed cost of 666, converted to
            // HugeNum from int.
            return 666;
        }
    }
    [Serializable]
    public class DiningTableInfo
    {
        public int id;
        public int openLevel;
        public int isOpen;
        public HugeNum openPrice;
    }
}
