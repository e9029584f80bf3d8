/*
 * Fisher states Wait, Moving, Fishing and Dropping, numbered 0 to 3.
 */
namespace JalriDor.Games
{
    /// <summary>
    /// 渔夫状态
    /// </summary>
    public enum SeaCatcherStateId
    {
        Wait,
        Moving,
        Fishing,
        Dropping,
    }
}
