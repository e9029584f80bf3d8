namespace JalriDor.ScriptTables
{
    /// <summary>
    /// 对话类型，与 peopleTalk 表的 type 列一致
    /// </summary>
    public enum PeopleTalkType
    {
        /// <summary>
        /// Values start at 1 to match the table, so default(PeopleTalkType) is 0 and names no
        /// member.
        /// </summary>
        CustomerWaitFood = 1,
        CustomerEatFood = 2,
        ChefWork = 3,
        SeaCatcherWork = 4,
    }
}
