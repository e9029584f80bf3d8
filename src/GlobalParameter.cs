using UnityEngine;

/// <summary>
/// Factors default to 1, the neutral value. Buffs overwrite them on enter and put the saved value
/// back on exit.
/// </summary>
public static class GlobalParameter
{
    /// <summary>
    /// 调试模式
    /// </summary>
    public static bool DeBugMode = false;

    /// <summary>
    /// 经验获得的修正
    /// </summary>
    public static float ExpGetFactor = 1f;
    /// <summary>
    /// 金币获得的修正
    /// </summary>
    public static float GoldGetFactor = 1f;
    /// <summary>
    /// 本地厨师的工作速度修正
    /// </summary>
    public static float ChefWorkFactor = 1f;

    /// <summary>
    /// 本地渔夫的工作速度修正
    /// </summary>
    public static float FishingWorkFactor = 1f;
    /// <summary>
    /// 服务员移速
    /// </summary>
    public static float SpeedMoveFactor = 1f;
    /// <summary>
    /// 进入餐厅的人的修正因子
    /// </summary>
    public static float CustomerFactor = 1f;
    /// <summary>
    /// 进餐速度因子
    /// </summary>
    public static float CustomerEatSpeedFactor = 1f;

    /// <summary>
    /// 点菜
    /// </summary>
    public static bool OrderTakeState = false;
    /// <summary>
    /// Buff_OrderTakeSpeedUp replaces this value while it is active.
    /// </summary>
    public static float OrderTakeSpeedFactor = 1f;
    
}
