/*
 * Timed buff base. Each Update lowers the remaining seconds by one, and reaching zero calls Exit.
 * Refresh extends the time up to the table's cap. Subclasses add effects through OnEnter,
 * OnRefresh and OnExit.
 */
using JalriDor.ScriptTables;
using UnityEngine;

/// <summary>
/// 限时buff：lifeTime 为剩余秒数，由 BuffCommand 每秒驱动一次 Update
/// </summary>
public class BuffBase : IBuff
{
    public BuffInfo buffData;
    public float lifeTime;
    public bool death;

    public BuffBase(BuffInfo data, float timeLeft, bool isInit)
    {
        buffData = data;
        lifeTime = timeLeft;
    }

    public void Enter(bool isOverlay = true)
    {
        OnEnter();
    }

    // 再次激活：叠加一次时长，不超过上限
    public void Refresh()
    {
        // Example: lifeTime 50, buffTimeNum 30 and buffMaxTime 60 give min(80, 60) = 60.
        lifeTime = Mathf.Min(lifeTime + buffData.buffTimeNum, buffData.buffMaxTime);
        OnRefresh();
    }

    public void Update()
    {
        lifeTime = Mathf.Max(lifeTime - 1f, 0f);
        if (lifeTime <= 0f)
        {
            Exit();
        }
    }

    public void Exit()
    {
        // Exit can come from Update and from outside callers; the flag makes OnExit run only once.
        if (death)
        {
            return;
        }
        death = true;
        OnExit();
    }

    protected virtual void OnEnter()
    {
    }

    protected virtual void OnRefresh()
    {
    }

    protected virtual void OnExit()
    {
    }
}
