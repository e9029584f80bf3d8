namespace JalriDor.Games
{
    /// <summary>
    /// 接单员状态
    /// </summary>
    public enum OrderReceStateId
    {
        Wait,
        Work,
    }
}
