/*
 * Holds the game's event channels as public static LazySignal fields, so any script reaches the
 * same channel through this class by name. The generic arguments fix each channel's payload, such
 * as a Transform plus a bool for the fault icon. Publishers call Emit, as the double exp, double
 * gold and fishing buffs do on their refresh channels when they take effect.
 */
using DORLABEX.EventDispacher;
using JalriDor;
using JalriDor.Games;
using JalriDor.ScriptTables;
using JalriDor.UIs;
using UnityEngine;

/// <summary>
/// 游戏中所有Gamevent都在本文件进行注册、保证window端与移动V端版本 可以访问同一个Gamevent
/// </summary>
public class GlobalEvent
{
    public static LazySignal<bool> OnApplicationFocusEvent;
    public static LazySignal OnApplicationPauseEvent;
    public static LazySignal OnApplicationQuitEvent;    //程序退出前 调用

    public static LazySignal GlobalSignal;

    /// <summary>
    /// 创建一个浮动按钮
    /// </summary>
    public static LazySignal<Transform, FloatingBtnBuyTable.Info> onBuyTableBtnCreateFT;



    /// <summary>
    /// 设置焦点层区域
    /// </summary>
    public static LazySignal<Transform> SetFocusArea;
    /// <summary>
    /// 激活海鲜故障标志
    /// </summary>
    public static LazySignal<Transform, bool> Signal_ActiveFaultIcon;
    /// <summary>
    /// 设置CD状态
    /// </summary>
    public static LazySignal<bool> SetCDTimerState;  //是否进入了整十秒

    /// <summary>
    /// 设置CD时间状态
    /// </summary>
    public static LazySignal<Transform, float> SetCDTimerCurrentTime;
    /// <summary>
    /// 设置特定层级
    /// </summary>
    public static LazySignal<Transform, UILevelSettle.UILevel> SetUIObjLevel;

    /// <summary>
    /// 设置菜品的上架状态
    /// </summary>
    public static LazySignal<MenuInfo> SetOnSaleMenu;

    /// <summary>
    /// 设置目标菜肴菜谱是否拥有New标志
    /// </summary>
    public static LazySignal<CookbookType, bool> SetTargetMenuHaveNewState;

    /// <summary>
    /// The payload is a string, so any number formatting happens before Emit.
    /// </summary>
    public static LazySignal<string> RefreshGoldGetLabel;
    /// <summary>
    /// 切换游戏状态 
    /// </summary>
    public static LazySignal<GameStateId> ChangeGameMode;

    /// <summary>
    /// These refresh channels carry no payload. Of them, the shown buffs emit only the exp, gold
    /// and fishing ones, each once from OnEnter and not on every refresh.
    /// </summary>
    public static LazySignal OnRefreshDoubleExpTimeLeft;
    public static LazySignal OnRefreshDoubleGoldTimeLeft;
    public static LazySignal OnRefreshChefBuffTimeLeft;
    public static LazySignal OnRefreshFishingBuffTimeLeft;
    public static LazySignal OnRefreshMusicOnBuffTimeLeft;
    public static LazySignal OnRefreshCustomerBuffTimeLeft;
    public static LazySignal OnRefreshOrderTakeBuffTimeLeft;
    public static LazySignal OnTouchSeaEffect;


}
