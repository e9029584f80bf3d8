namespace JalriDor.ScriptTables
{
    /// <summary>
    /// 海鲜出生点类型，与 rawMaterial 表的 spawnPosition 列一致
    /// </summary>
    public enum SeafoodPosition
    {
        Sea = 0,
        Beach = 1,
        /// <summary>
        /// The highest named value. A rawMaterial row with 3 or more casts to an unnamed value.
        /// </summary>
        StoneUnder = 2,
    }
}
