/*
 * Overrides the experience-gain factor while active. OnEnter saves GlobalParameter.ExpGetFactor,
 * writes buffEffectNum and emits the exp refresh signal; OnExit restores the saved value.
 */
using JalriDor.ScriptTables;
using UnityEngine;
using UnityEngine.UI;

public class Buff_DoubleExp : BuffBase
{
    private float _originFactor;

    public Buff_DoubleExp(BuffInfo data, float timeLeft, bool isInit) : base(data, timeLeft, isInit)
    {
    }

    protected override void OnEnter()
    {
        base.OnEnter();
        _originFactor = GlobalParameter.ExpGetFactor;
        // Replaces rather than multiplies: a buffEffectNum of 2 gives a factor of 2 whatever came
        // before.
        GlobalParameter.ExpGetFactor = buffData.buffEffectNum;
        "双倍经验buff生效".CLog();
        GlobalEvent.OnRefreshDoubleExpTimeLeft.Emit();
    }

    protected override void OnRefresh()
    {
        base.OnRefresh();
    }

    protected override void OnExit()
    {
        base.OnExit();
        GlobalParameter.ExpGetFactor = _originFactor;
        "双倍经验buff失效".CLog();
    }
}
