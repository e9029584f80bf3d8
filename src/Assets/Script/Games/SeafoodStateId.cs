namespace JalriDor.Games
{
    /// <summary>
    /// 海鲜状态(预制体的 initialStateId 为0，即 Idle)
    /// </summary>
    public enum SeafoodStateId
    {
        Idle,
        Move,
        Escape,
        Adsorption,
        Catch,
        FlyToTarget,
        ThrowToSea,
        Hide,
    }
}
