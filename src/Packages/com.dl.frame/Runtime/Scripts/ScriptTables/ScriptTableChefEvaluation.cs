/*
 * Loads the "chefEvaluation" table, where each row pairs a time range with an evaluation text and
 * an id. It also maps a measured make time to the first row whose range contains it.
 */
using System;
using UnityEngine;

namespace JalriDor.ScriptTables
{
    [CreateAssetMenu(fileName = "ChefEvaluationTable", menuName = "DL/ChefEvaluation", order = 0)]
    public class ChefEvaluationTable : DLScriptableObject<ChefEvaluationInfo>
    {
        private void OnEnable()
        {
            if (!Inited)
            {
                Inited = true;
                this.fileName = "chefEvaluation";
            }
        }

        public EvaluationInfo GetMakeTimeEvaluation(float makeTime)
        {
            EvaluationInfo info = new EvaluationInfo();
            for (int i = 0; i < infos.Length; i++)
            {
                ChefEvaluationInfo eInfo = infos[i];
                // Both bounds are inclusive, and the first matching row wins. A time of 10
                // therefore matches a row [5,10] before a row [10,15]. Each timeInterval needs at
                // least two entries.
                if (makeTime >= eInfo.timeInterval[0] && makeTime <= eInfo.timeInterval[1])
                {
                    info.evaluation = eInfo.evaluation;
                    info.level = eInfo.id;
                    break;
                }
            }
            // When no range matches, the new EvaluationInfo is returned with its fields still at
            // their initial values.
            return info;
        }
    }

    [Serializable]
    public class ChefEvaluationInfo
    {
        public int id;
        public float[] timeInterval;
        public string evaluation;
    }
}
