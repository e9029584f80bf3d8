namespace JalriDor.DataTemplates
{
    /// <summary>
    /// 存档键，与 SaveData.AllKeys 一致
    /// </summary>
    public enum EnumSaveKeys
    {
        gameSettings,
        historyVersion,
        isInit,
        Tutorials,
        userInfo,
        version,
    }
}
