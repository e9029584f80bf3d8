/*
 * Holds GlobalParameter.SpeedMoveFactor at buffEffectNum from OnEnter until OnExit, then restores
 * the value saved at entry. It logs by calling ExtentionFun.CLog statically.
 */
using JalriDor.ScriptTables;
using UnityEngine;
using UnityEngine.UI;

public class Buff_MoveSpeedUp: BuffBase
{
    private float _originFactor;

    public Buff_MoveSpeedUp(BuffInfo data, float timeLeft, bool isInit) : base(data, timeLeft, isInit)
    {
    }

    protected override void OnEnter()
    {
        base.OnEnter();
        // Must be read before the overwrite below, or OnExit would restore the buff's own value.
        _originFactor = GlobalParameter.SpeedMoveFactor;
        GlobalParameter.SpeedMoveFactor = buffData.buffEffectNum;
        ExtentionFun.CLog("服务员移速增加buff生效");
    }

    protected override void OnRefresh()
    {
        base.OnRefresh();
    }

    protected override void OnExit()
    {
        base.OnExit();
        GlobalParameter.SpeedMoveFactor = _originFactor;
        ExtentionFun.CLog("服务员移速增加buff失效");
    }
}
