/*
 * Loads the "kitchen" table, which holds one kitchen row per cookbook type, and returns a row by
 * the type's position.
 */
using UnityEngine;

namespace JalriDor.ScriptTables
{
    [CreateAssetMenu(fileName = "KitchenTable", menuName = "DL/Kitchen", order = 0)]
    public class KitchenTable : DLScriptableObject<KitchenInfo>
    {
        private void OnEnable()
        {
            if (!Inited)
            {
                Inited = true;
                this.fileName = "kitchen";
            }
        }

        public KitchenInfo GetKitchenInfo(CookbookType cookbookType)
        {
            // Indexes by the enum's numeric value instead of matching kitchenType. The CSV rows
            // must therefore be in enum order, and a value past the last row throws.
            return infos[(int)cookbookType];
        }
    }

    [System.Serializable]
    public class KitchenInfo
    {
        public int kitchenType;
        public int menuId;
        public DORLABEX.Math.HugeNum needCoin;
        public string desc;
    }
}
