/*
 * Sets GlobalParameter.FishingWorkFactor to buffEffectNum while active and keeps the previous
 * value to restore on exit. It also emits the fishing refresh signal when it starts.
 */
using JalriDor.ScriptTables;
using UnityEngine;
using UnityEngine.UI;

public class Buff_FishingUp : BuffBase
{
    private float _originFactor;

    public Buff_FishingUp(BuffInfo data, float timeLeft, bool isInit) : base(data, timeLeft, isInit)
    {
    }

    protected override void OnEnter()
    {
        base.OnEnter();
        _originFactor = GlobalParameter.FishingWorkFactor;
        // buffEffectNum is used as the factor itself; for example, 1.5 means a factor of 1.5.
        GlobalParameter.FishingWorkFactor = buffData.buffEffectNum;
        "黄金鱼饵buff生效".CLog();
        GlobalEvent.OnRefreshFishingBuffTimeLeft.Emit();
    }

    protected override void OnRefresh()
    {
        base.OnRefresh();
    }

    protected override void OnExit()
    {
        base.OnExit();
        GlobalParameter.FishingWorkFactor = _originFactor;
        "黄金鱼饵buff失效".CLog();
    }
}
