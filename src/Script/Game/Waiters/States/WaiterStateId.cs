/*
 * Waiter states Wait, TakeCook and GiveCook, numbered 0 to 2.
 */
namespace JalriDor.Games
{
    /// <summary>
    /// 服务员状态
    /// </summary>
    public enum WaiterStateId
    {
        Wait,
        TakeCook,
        GiveCook,
    }
}
