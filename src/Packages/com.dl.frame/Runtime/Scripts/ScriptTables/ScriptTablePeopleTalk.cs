/*
 * Loads the "peopleTalk" table of dialogue lines, each tagged with a numeric type. It collects
 * every line of a given PeopleTalkType, or hands that collection to MathUtil.RandomPick to choose
 * one line.
 */
using System;
using System.Collections.Generic;
using DORLABEX.Util;
using UnityEngine;

namespace JalriDor.ScriptTables
{
    [CreateAssetMenu(fileName = "PeopleTalkTable", menuName = "DL/PeopleTalk", order = 0)]
    public class PeopleTalkTable : DLScriptableObject<PeopleTalkInfo>
    {
        private void OnEnable()
        {
            if (!Inited)
            {
                Inited = true;
                this.fileName = "peopleTalk";
            }
        }

        /// <summary>
        /// 根据类型获取对话
        /// </summary>
        /// <param name="talkType">类型</param>
        /// <returns></returns>
        public List<PeopleTalkInfo> GetTalksByType(PeopleTalkType talkType)
        {
            // This local list shadows the field, which is why the loop reads the rows through
            // this.infos.
            List<PeopleTalkInfo> infos = new List<PeopleTalkInfo>();
            for (int i = 0; i < this.infos.Length; i++)
            {
                if (this.infos[i].talkType == talkType)
                {
                    infos.Add(this.infos[i]);
                }
            }

            // Returns an empty list when no line has the type.
            return infos;
        }

        /// <summary>
        /// 根据类型获取随机的一个对话数据
        /// </summary>
        /// <param name="talkType"></param>
        /// <returns></returns>
        public PeopleTalkInfo GetRandomTalkByType(PeopleTalkType talkType)
        {
            return MathUtil.RandomPick(GetTalksByType(talkType));
        }
    }

    [Serializable]
    public class PeopleTalkInfo
    {
        public int id;
        public int type;
        public string desc;
        public int parameter;

        /// <summary>
        /// The stored number is cast directly, with no one-based offset, so a type of 2 becomes
        /// enum value 2.
        /// </summary>
        public PeopleTalkType talkType => (PeopleTalkType)type;
    }
}
