namespace JalriDor.DataTemplates
{
    /// <summary>
    /// 菜谱状态：获得 -> 学会 -> 上架
    /// </summary>
    public enum CookbookStatus
    {
        None = 0,
        AlreadyOwned,
        AlreadyLearned,
        AlreadyOnSale,
        Upgrade,
    }
}
