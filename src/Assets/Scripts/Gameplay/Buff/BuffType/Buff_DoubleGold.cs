/*
 * Same pattern for gold. OnEnter saves GlobalParameter.GoldGetFactor, installs buffEffectNum and
 * emits the gold refresh signal; OnExit writes the saved value back.
 */
using JalriDor.ScriptTables;
using UnityEngine;
using UnityEngine.UI;

public class Buff_DoubleGold : BuffBase
{
    private float _originFactor;

    public Buff_DoubleGold(BuffInfo data, float timeLeft, bool isInit) : base(data, timeLeft, isInit)
    {
    }

    protected override void OnEnter()
    {
        base.OnEnter();
        _originFactor = GlobalParameter.GoldGetFactor;
        GlobalParameter.GoldGetFactor = buffData.buffEffectNum;
        "双倍金币buff生效".CLog();
        GlobalEvent.OnRefreshDoubleGoldTimeLeft.Emit();
    }

    protected override void OnRefresh()
    {
        base.OnRefresh();
    }

    protected override void OnExit()
    {
        base.OnExit();
        // Restores the value seen at entry, so when gold buffs overlap, whichever exits last sets
        // the final factor.
        GlobalParameter.GoldGetFactor = _originFactor;
        "双倍金币buff失效".CLog();
    }
}
