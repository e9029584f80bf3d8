/*
 * Top-level game flow states, numbered 0 to 3 in declaration order.
 */
namespace JalriDor.Games
{
    /// <summary>
    /// 游戏流程状态(状态机按数值索引，须从0连续)
    /// </summary>
    public enum GameStateId
    {
        Launcher,
        Loading,
        Restaurant,
        CatchSea,
    }
}
