/*
 * Loads the "playerLevel" table, where each row holds a player level's experience and timing or
 * speed values. Rows are reached through the inherited getters, so GetInfoByLv(3) returns the
 * third row.
 */
using System;
using DORLABEX.Math;
using UnityEngine;

namespace JalriDor.ScriptTables
{
    [CreateAssetMenu(fileName = "PlayerLevelTable", menuName = "DL/PlayerLevel", order = 0)]
    public class PlayerLevelTable : DLScriptableObject<PlayerLevelInfo>
    {
        private void OnEnable()
        {
            if (!Inited)
            {
                Inited = true;
                this.fileName = "playerLevel";
            }
        }

    }

    [Serializable]
    public class PlayerLevelInfo
    {
        public int level;
        public HugeNum experience;
        public float customerComingTime;
        public float leaveTime;
        public float eatTime;
        public float hookRejectionTime;
        public float servingSpeed;
        public float orderingTime;
        public float passingSpeed;
    }
}
