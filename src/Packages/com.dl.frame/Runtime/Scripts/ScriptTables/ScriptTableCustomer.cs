/*
 * Holds one customer's nickname, ID, level and description, edited as an asset in the Unity editor
 * rather than read from CSV.
 */
using UnityEngine;

namespace JalriDor.ScriptTables
{
    [CreateAssetMenu(fileName = "ConfCustomer", menuName = "&&JalriDor/顾客配置", order = 0)]
    public class ScriptTableCustomer : ScriptableObject
    {
        [Header("基础配置")]
        [Tooltip("昵称")]
        public string nickname;
        [Tooltip("ID")]
        public int id;
        [Tooltip("等级")]
        public int lv;
        [Tooltip("描述")]
        public string desc;
    }
}
