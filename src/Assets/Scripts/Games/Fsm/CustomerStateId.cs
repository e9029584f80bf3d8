/*
 * Customer states in declaration order, from Idle to Leave, numbered 0 to 6.
 */
namespace JalriDor.Games
{
    /// <summary>
    /// 顾客状态
    /// </summary>
    public enum CustomerStateId
    {
        Idle,
        Queue,
        SearchChair,
        Order,
        WaitForSeafood,
        EatSeafood,
        Leave,
    }
}
