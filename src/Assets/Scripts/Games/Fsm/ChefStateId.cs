namespace JalriDor.Games
{
    /// <summary>
    /// 厨师状态
    /// </summary>
    public enum ChefStateId
    {
        Wait,
        Work,
    }
}
