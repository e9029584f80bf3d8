/// <summary>
/// Buff contract of Enter (isOverlay defaults to true), Refresh, Update and Exit.
/// </summary>
interface IBuff
{
    void Enter(bool isOverlay = true);
    void Refresh();
    void Update();
    void Exit();
}
