using DORLABEX.EventDispacher;
using DORLABEX.Util;
using UnityEngine;

namespace JalriDor.Games
{
    /// <summary>
    /// 吃饭的椅子
    /// </summary>
    public class DiningChair : MonoBehaviour
    {
        /// <summary>
        /// SetOrder casts these values to int for chairNumber, so Zero becomes 0 and One becomes 1.
        /// </summary>
        public enum PositionType
        {
            [Aka("一号座位")]
            Zero,

            [Aka("二号座位")]
            One
        }

        [Aka]
        /// <summary>
        /// 位置
        /// </summary>
        [Header("位置")]
        public PositionType Position;

        /// <summary>
        /// 是否空闲
        /// </summary>
        [Header("是否空闲")]
        public bool isFree = true;

        /// <summary>
        /// 寻路点
        /// </summary>
        [Header("寻路点")]
        public Transform destPoint;

        /// <summary>
        /// 坐下去的位置
        /// </summary>
        [Header("坐下位置")]
        public Transform seatPoint;

        /// <summary>
        /// 上菜的位置
        /// </summary>
        [Header("上菜位置")]
        public Transform dishPoint;

        /// <summary>
        /// 所属的桌子
        /// </summary>
        [HideInInspector]
        public DiningTable table;

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="table"></param>
        public void Initialize(DiningTable table)
        {
            this.table = table;
        }

        /// <summary>
        /// 设置是否空闲
        /// </summary>
        public void SetFree(bool isFree)
        {
            // GetFreeChair reads isFree, and leaving customers set it back to true after their
            // jump.
            this.isFree = isFree;
        }
    }
}
