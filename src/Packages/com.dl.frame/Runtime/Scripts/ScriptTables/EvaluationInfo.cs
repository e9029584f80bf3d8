/*
 * Holds an evaluation text with its numeric level.
 */
namespace JalriDor.ScriptTables
{
    /// <summary>
    /// 制作时间评价结果
    /// </summary>
    public class EvaluationInfo
    {
        public string evaluation;
        public int level;
    }
}
