namespace JalriDor.Games
{
    /// <summary>
    /// 目标类型，前五种与 SeafoodType 数值一致(由 rawMaterial 表 targetType 列转换)
    /// </summary>
    public enum TargetType
    {
        Fish = 0,
        Carapace = 1,
        shellFish = 2,
        Molluscs = 3,
        Plant = 4,
        Stone = 5,
    }
}
