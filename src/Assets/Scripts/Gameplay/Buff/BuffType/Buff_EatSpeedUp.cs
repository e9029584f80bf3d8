/*
 * Swaps GlobalParameter.CustomerEatSpeedFactor for buffEffectNum in OnEnter and restores the saved
 * value in OnExit. Unlike the exp and gold buffs, it emits no refresh signal.
 */
using JalriDor.ScriptTables;
using UnityEngine;
using UnityEngine.UI;

public class Buff_EatSpeedUp : BuffBase
{
    /// <summary>
    /// Factor value captured in OnEnter and written back by OnExit.
    /// </summary>
    private float _originFactor;

    public Buff_EatSpeedUp(BuffInfo data, float timeLeft, bool isInit) : base(data, timeLeft, isInit)
    {
    }

    protected override void OnEnter()
    {
        base.OnEnter();
        _originFactor = GlobalParameter.CustomerEatSpeedFactor;
        GlobalParameter.CustomerEatSpeedFactor = buffData.buffEffectNum;
        "进餐速度buff生效".CLog();
    }

    protected override void OnRefresh()
    {
        base.OnRefresh();
    }

    protected override void OnExit()
    {
        base.OnExit();
        GlobalParameter.CustomerEatSpeedFactor = _originFactor;
        "进餐速度buff失效".CLog();
    }
}
