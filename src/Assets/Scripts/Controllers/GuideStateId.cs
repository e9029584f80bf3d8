namespace JalriDor.NewPlayerGuides
{
    /// <summary>
    /// 新手引导状态，None 为无引导
    /// </summary>
    public enum GuideStateId
    {
        None,
        Restaurant,
    }
}
