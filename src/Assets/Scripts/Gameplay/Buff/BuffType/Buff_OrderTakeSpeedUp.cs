/*
 * Overrides GlobalParameter.OrderTakeSpeedFactor with buffEffectNum for the buff's lifetime and
 * restores the saved factor in OnExit. OrderTakeState is left untouched and no signal is emitted.
 */
using JalriDor.ScriptTables;
using UnityEngine;
using UnityEngine.UI;

public class Buff_OrderTakeSpeedUp : BuffBase
{
    private float _originFactor;

    public Buff_OrderTakeSpeedUp(BuffInfo data, float timeLeft, bool isInit) : base(data, timeLeft, isInit)
    {
    }

    protected override void OnEnter()
    {
        base.OnEnter();
        _originFactor = GlobalParameter.OrderTakeSpeedFactor;
        GlobalParameter.OrderTakeSpeedFactor = buffData.buffEffectNum;
        ExtentionFun.CLog("点单速度buff生效");
    }

    protected override void OnRefresh()
    {
        base.OnRefresh();
    }

    protected override void OnExit()
    {
        base.OnExit();
        // Writes back the entry-time value, not 1, so an earlier override survives.
        GlobalParameter.OrderTakeSpeedFactor = _originFactor;
        ExtentionFun.CLog("点单速度buff失效");
    }
}
