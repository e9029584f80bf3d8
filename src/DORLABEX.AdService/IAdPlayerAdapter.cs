/*
 * Defines what one ad SDK adapter must provide: its name and version, its capabilities and current
 * activity as flag sets, and calls to initialize it and to load, show or check the readiness of a
 * rewarded video.
 */
using System;

namespace DORLABEX.Advertisement
{
    /// <summary>
    /// 广告播放器（具体SDK的适配）
    /// </summary>
    public interface IAdPlayerAdapter
    {
        string name { get; set; }
        string version { get; set; }
        AdPlayerCapability capability { get; set; }
        AdPlayerState playerState { get; set; }

        // 初始化条件位，全部清零表示可用
        int initialCriteria { get; set; }

        void Initialize();
        RewardVideoLoadResult LoadRewardVideo(ArgLoadRewardVideo argLoad);
        RewardVideoShowResult ShowRewardVideo(ArgShowRewardVideo argShow);
        RewardVideoShowResult IsRewardVideoReadyToShow(ArgShowRewardVideo argShow);
    }

    /// <summary>
    /// Flags combine with |; for example Load | CheckShowReady is 6, and None (0) means no
    /// capability.
    /// </summary>
    [Flags]
    public enum AdPlayerCapability
    {
        None = 0,
        UnityInitial = 1 << 0,
        Load = 1 << 1,
        CheckShowReady = 1 << 2,
    }

    [Flags]
    public enum AdPlayerState
    {
        None = 0,
        Initializing = 1 << 0,
        LoadingRewardVideo = 1 << 1,
        PlayingRewardVideo = 1 << 2,
    }
}
