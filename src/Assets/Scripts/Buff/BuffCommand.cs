/*
 * Static registry of running buffs. The first call that needs the registry builds a persistent
 * host whose Update turns frame time into whole-second Ticks, and it restores saved buffs that
 * have time left. Do either extends the live buff of the same type or starts a new one, then
 * writes its remaining time to the user data. Each Tick advances every buff, saves its time, drops
 * finished ones and counts down the optional UI refresh callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JalriDor.Controllers;
using JalriDor.Managers;
using JalriDor.ScriptTables;
using UnityEngine;

/// <summary>
/// buff管理：开启buff、每秒驱动运行中的buff并把剩余时间记入存档（buffStateData），驱动界面的刷新回调。
/// 驱动对象首次使用时创建，并恢复存档中未结束的buff。
/// </summary>
public static class BuffCommand
{
    /// <summary>
    /// Do reuses a non-dead buff of the same type instead of adding another one.
    /// </summary>
    private static readonly List<BuffBase> _buffs = new List<BuffBase>();
    /// <summary>
    /// Unity's overloaded null check treats a destroyed host as null, so the next EnsureHost
    /// rebuilds it and reloads the saved buffs.
    /// </summary>
    private static BuffHost _host;

    private static Action _onRefresh;
    private static float _refreshTimeLeft;
    private static int _refreshInterval = 1;
    /// <summary>
    /// Ticks counted since RefreshHost; the callback fires when this count is a multiple of
    /// _refreshInterval.
    /// </summary>
    private static int _refreshCount;

    public static void Do(BuffType type)
    {
        Do(DataManager.Instance.GetBuffData(type));
    }

    // 广告点：开启表中该广告点的所有buff
    public static void DoAdPoint(AdPointType type)
    {
        // Starts or extends every buff listed for this ad point, in table order.
        foreach (var buffId in DataManager.Instance.GetAdPointData(type).buffType)
        {
            Do(DataManager.Instance.GetBuffData(buffId));
        }
    }

    /// <summary>
    /// Calls EnsureHost first so that saved buffs are restored before the search; dead buffs are
    /// never returned.
    /// </summary>
    public static BuffBase GetTargetBuff(BuffType type)
    {
        EnsureHost();
        return _buffs.Find(b => !b.death && b.buffData.BuffType == type);
    }

    /// <summary>
    /// 界面刷新回调：立即调用一次，之后每 interval 秒调用一次，持续 duration 秒；不带回调则停止刷新
    /// </summary>
    public static void RefreshHost(Action onRefresh = null, float duration = 0f, int interval = 1)
    {
        EnsureHost();
        _onRefresh = onRefresh;
        _refreshTimeLeft = duration;
        // Intervals below 1 are clamped to 1, so the modulo in Tick never divides by zero.
        _refreshInterval = Mathf.Max(1, interval);
        _refreshCount = 0;
        _onRefresh?.Invoke();
    }

    private static void Do(BuffInfo info)
    {
        var buff = GetTargetBuff(info.BuffType);
        if (buff != null)
        {
            buff.Refresh();
        }
        else
        {
            buff = Start(info, info.buffTimeNum, false);
        }
        // Saves the remaining time right away, both after a refresh and after a fresh start.
        UserController.Instance.UpdateBuffDataById(info.buffId, buff.lifeTime);
    }

    private static BuffBase Start(BuffInfo info, float timeLeft, bool isInit)
    {
        var buff = Create(info, timeLeft, isInit);
        _buffs.Add(buff);
        buff.Enter();
        return buff;
    }

    private static BuffBase Create(BuffInfo info, float timeLeft, bool isInit)
    {
        // Types with their own classes are built directly. ChefUp, CustomerUp and AutoTakeOrder
        // share Buff_Parameter with a getter and setter; AutoTakeOrder maps its bool to 1 or 0 and
        // treats any value above 0 as on. Other types get a plain BuffBase with no effect.
        switch (info.BuffType)
        {
            case BuffType.DoubleExp:
                return new Buff_DoubleExp(info, timeLeft, isInit);
            case BuffType.DoubleGold:
                return new Buff_DoubleGold(info, timeLeft, isInit);
            case BuffType.FisherUp:
                return new Buff_FishingUp(info, timeLeft, isInit);
            case BuffType.EatSpeedUp:
                return new Buff_EatSpeedUp(info, timeLeft, isInit);
            case BuffType.MoveSpeedUp:
                return new Buff_MoveSpeedUp(info, timeLeft, isInit);
            case BuffType.TakeOrderSpeedUp:
                return new Buff_OrderTakeSpeedUp(info, timeLeft, isInit);
            case BuffType.ChefUp:
                return new Buff_Parameter(info, timeLeft, isInit, () => GlobalParameter.ChefWorkFactor,
                    v => GlobalParameter.ChefWorkFactor = v, () => GlobalEvent.OnRefreshChefBuffTimeLeft.Emit());
            case BuffType.CustomerUp:
                return new Buff_Parameter(info, timeLeft, isInit, () => GlobalParameter.CustomerFactor,
                    v => GlobalParameter.CustomerFactor = v, () => GlobalEvent.OnRefreshCustomerBuffTimeLeft.Emit());
            case BuffType.AutoTakeOrder:
                return new Buff_Parameter(info, timeLeft, isInit, () => GlobalParameter.OrderTakeState ? 1f : 0f,
                    v => GlobalParameter.OrderTakeState = v > 0f, () => GlobalEvent.OnRefreshOrderTakeBuffTimeLeft.Emit());
            default:
                return new BuffBase(info, timeLeft, isInit);
        }
    }

    private static void EnsureHost()
    {
        if (_host != null)
        {
            return;
        }

        // DontDestroyOnLoad keeps the host, and so the ticking, alive across scene loads.
        var go = new GameObject("<<BuffCommand>>");
        UnityEngine.Object.DontDestroyOnLoad(go);
        _host = go.AddComponent<BuffHost>();

        // 恢复存档中未结束的buff
        foreach (var pair in UserController.Instance.info.buffStateData.ToArray())
        {
            // Only entries with positive time are restarted, with isInit set to true.
            if (pair.Value > 0f)
            {
                Start(DataManager.Instance.GetBuffData(pair.Key), pair.Value, true);
            }
        }
    }

    private static void Tick()
    {
        // Iterates over a snapshot so that finished buffs can be removed from _buffs inside the
        // loop.
        foreach (var buff in _buffs.ToArray())
        {
            buff.Update();
            // Saved even on the tick that reaches zero, so the save holds 0 and a later EnsureHost
            // skips that buff.
            UserController.Instance.UpdateBuffDataById(buff.buffData.buffId, buff.lifeTime);
            if (buff.death)
            {
                _buffs.Remove(buff);
            }
        }

        if (_onRefresh != null)
        {
            // Example: duration 3 with interval 1 gives the immediate call plus calls at 2, 1 and
            // 0 left, and it stops at -1. Duration 0 gives only the immediate call.
            _refreshTimeLeft -= 1f;
            if (_refreshTimeLeft < 0f)
            {
                _onRefresh = null;
            }
            else if (++_refreshCount % _refreshInterval == 0)
            {
                _onRefresh();
            }
        }
    }

    private sealed class BuffHost : MonoBehaviour
    {
        private float _elapsed;

        private void Update()
        {
            _elapsed += Time.deltaTime;
            // A long frame runs several Ticks; for example, 2.5 s accumulated runs two Ticks and
            // carries 0.5 s over.
            while (_elapsed >= 1f)
            {
                _elapsed -= 1f;
                Tick();
            }
        }

        // 驱动对象销毁（退出、重置）时结束运行中的buff效果，剩余时间留在存档里
        private void OnDestroy()
        {
            // Exit does nothing for buffs that have already died, so each effect is undone once.
            foreach (var buff in _buffs)
            {
                buff.Exit();
            }
            _buffs.Clear();
            _onRefresh = null;
        }
    }
}
