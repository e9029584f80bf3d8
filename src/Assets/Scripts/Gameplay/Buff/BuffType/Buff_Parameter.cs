/*
 * Buff whose effect is one global value reached through a getter and setter. On enter it saves the
 * current value, writes the table's effect number and fires the notify action; on exit it writes
 * the saved value back.
 */
using System;
using JalriDor.ScriptTables;

/// <summary>
/// 没有专属类的buff（厨师加速、顾客盈门、自动接单）：生效时把 GlobalParameter 中对应的值设为效果值并通知界面，失效时还原
/// </summary>
public class Buff_Parameter : BuffBase
{
    private readonly Func<float> _get;
    private readonly Action<float> _set;
    private readonly Action _onEnter;
    private float _originFactor;

    public Buff_Parameter(BuffInfo data, float timeLeft, bool isInit, Func<float> get, Action<float> set, Action onEnter)
        : base(data, timeLeft, isInit)
    {
        _get = get;
        _set = set;
        _onEnter = onEnter;
    }

    protected override void OnEnter()
    {
        base.OnEnter();
        // The value is captured at enter, so anything else writes during the buff is overwritten
        // on exit.
        _originFactor = _get();
        _set(buffData.buffEffectNum);
        _onEnter();
    }

    protected override void OnExit()
    {
        base.OnExit();
        _set(_originFactor);
    }
}
