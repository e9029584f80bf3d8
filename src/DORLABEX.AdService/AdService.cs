/*
 * Process-wide entry point for rewarded video ads: callers load, show and poll readiness here. The
 * service routes each request to the first registered player adapter or, in fast-forward mode,
 * fakes the whole load-show-close cycle with scheduled callbacks. Players report progress through
 * the Handle* methods, which re-emit on lazy signals that subscribers reach by reference. Players
 * may register before or after Initialize; those registered later are initialized at once. An
 * ad-block config switch makes every request fail unless fast-forward is on, and the regular path
 * only serves a player whose initialCriteria has reached 0.
 */
using System;
using System.Collections.Generic;
using DORLABEX.Config;
using DORLABEX.EventDispacher;
using DORLABEX.Logging;
using DORLABEX.MelravanAdapter;
using DORLABEX.Util;
using UnityEngine;

namespace DORLABEX.Advertisement
{
    /// <summary>
    /// 广告系统接口
    /// </summary>
    public class AdService
    {
        public const string      TAG = "AdService";
        /// <summary>
        /// The nested builder's static constructor creates the single instance on first access, and
        /// the private constructor prevents any other instance.
        /// </summary>
        public static   AdService current => SingletonBuilder.lazyInstance;
        
        private AdService()
        {
        }

        // 【广告前端表现】
        private List<IAdPlayerAdapter> _adPlayers = null;

        // 【初始化】
        // 全局初始化状态
        private bool _initialized = false;
        
        // 初始话成功
        protected LazySignal<IAdPlayerAdapter>             _onPlayerInitSucess = new LazySignal<IAdPlayerAdapter>();
        protected LazySignal<IAdPlayerAdapter, AdPlayerError>  _onPlayerInitFailed = new LazySignal<IAdPlayerAdapter, AdPlayerError>();
        
        // 【视频广告】
        private LazySignal<IAdPlayerAdapter, ArgLoadAd>               _onRewardVideoStartLoad   = new LazySignal<IAdPlayerAdapter, ArgLoadAd>();
        private LazySignal<IAdPlayerAdapter, ArgLoadAd>                   _onRewardVideoLoadSucess  = new LazySignal<IAdPlayerAdapter, ArgLoadAd>();
        private LazySignal<IAdPlayerAdapter, ArgLoadAd, AdPlayerError>    _onRewardVideoLoadFailed  = new LazySignal<IAdPlayerAdapter, ArgLoadAd, AdPlayerError>();
        protected LazySignal<ArgShowAd, ArgLoadAd>    _onRewardVideoShow        = new LazySignal<ArgShowAd, ArgLoadAd>();
        protected LazySignal<bool, ArgShowAd, ArgLoadAd> _onRewardVideoClosed      = new LazySignal<bool, ArgShowAd, ArgLoadAd>();
     
        public bool                 isInitialized  => _initialized;
        /// <summary>
        /// Returned by ref, so callers subscribe on the stored fields themselves.
        /// </summary>
        public ref LazySignal<IAdPlayerAdapter>             onPlayerInitSucess => ref _onPlayerInitSucess;
        public ref LazySignal<IAdPlayerAdapter, AdPlayerError>  onPlayerInitFailed => ref _onPlayerInitFailed;
        public ref LazySignal<IAdPlayerAdapter, ArgLoadAd>               onRewardVideoStartLoad => ref _onRewardVideoStartLoad;
        public ref LazySignal<IAdPlayerAdapter, ArgLoadAd>                   onRewardVideoLoadSucess => ref _onRewardVideoLoadSucess;
        public ref LazySignal<IAdPlayerAdapter, ArgLoadAd, AdPlayerError>    onRewardVideoLoadFailed => ref _onRewardVideoLoadFailed;
        public ref LazySignal<ArgShowAd, ArgLoadAd>    onRewardVideoShow => ref _onRewardVideoShow;
        public ref LazySignal<bool, ArgShowAd, ArgLoadAd> onRewardVideoClosed => ref _onRewardVideoClosed;

        //　【次会话ID】
        private int _nextSessionID = 1;
        
        // 【快进】
        private bool       _fastForward         = false;
        /// <summary>
        /// Fast-forward state: whether a fake reward video counts as loaded, and the load and show
        /// arguments the scheduled fake callbacks read when they fire.
        /// </summary>
        private bool       _ffRewardVideoLoaded = false;
        private ArgLoadAd  _ffRewardVideoLoadArg = null;
        private ArgShowAd  _ffRewardVideoShowArg = null;

        /// <summary>
        /// Switching on marks a fake video as already loaded and, if no load argument exists yet,
        /// creates one, so a show can follow without any load call. Switching off changes only the
        /// flag and keeps the stored fake state for the next time it is switched on.
        /// </summary>
        public         bool FastForward {
            get => _fastForward;
            set
            {
                if (value != _fastForward)
                {
                    _fastForward = value;

                    if (_fastForward)
                    {
                        _ffRewardVideoLoaded = true;
                        if (_ffRewardVideoLoadArg == null)
                        {
                            // NextSessionID pre-increments a counter that starts at 1, so the
                            // first ID issued is 2 and each later call adds 1.
                            _ffRewardVideoLoadArg = new ArgLoadRewardVideo()
                            {
                                sessionID = NextSessionID,
                                adCode    = "ff-reward-video",
                            };
                        }   
                    }
                }
            }
        }

        // 【是否广告屏蔽】
        private bool?      _adblock = null;
        /// <summary>
        /// Read from config key dl.adblock on first access and cached from then on. Only the exact
        /// value "yes" turns blocking on; a missing key reads as off.
        /// </summary>
        public  bool       Adblock
        {
            get
            {
                if (_adblock == null)
                {
                    _adblock = LayeredConfig.Instance.Get("dl.adblock", null) == "yes";
                }
                
                return _adblock.Value;
            }
        }

        // 下一个会话ID
        public int NextSessionID => ++_nextSessionID;

        /// <summary>
        /// 注册AdPlayer
        /// </summary>
        /// <param name="newPlayer"></param>
        public void RegisterPlayer(IAdPlayerAdapter newPlayer)
        {
            // Null players are ignored.
            if (newPlayer == null)
                return;
            
            // The first registration creates the list, so the duplicate checks only run from the
            // second player on.
            if (_adPlayers == null)
            {
                _adPlayers = new List<IAdPlayerAdapter>(1);
            }
            else
            {
                // The same instance is skipped when registered twice, but a different player with
                // the same name is only logged and still added.
                if (_adPlayers.Contains(newPlayer))
                    return;

                if (_adPlayers.Find(item => item.name == newPlayer.name)!=null)
                {
                    TLog.Error(TAG,"AdPlayer重名");
                }
            }

            // A null or empty name is logged too, but the player is still registered.
            if (string.IsNullOrEmpty(newPlayer.name))
            {
                TLog.Error(TAG,"null AdPlayer name!!!");
            }
            
            _adPlayers.Add(newPlayer);

            // 如果已经初始化过，则要继续初始化，确保Player被初始化到
            if (!Adblock && _initialized)
            {
                // Initialize never runs its body twice, so this is where a late player gets
                // initialized; with ads blocked it stays uninitialized.
                newPlayer.Initialize();
            }
        }
        
        // ------------------------------
        // 初始化
        // ------------------------------
        
        /// <summary>
        /// 初始化AdService，默认会选取所有的AdPlayer进行初始化
        /// 提供SDK环境
        /// </summary>
        public virtual void Initialize()
        {
            // _initialized is never cleared, so later calls only log an error and change nothing.
            if(_initialized)
            {
                TLog.Error(TAG, "Initialized !!");
                return;
            }

            // 保留 Initialize 之前注册的播放器
            if (_adPlayers == null)
            {
                _adPlayers = new List<IAdPlayerAdapter>(2);
            }

            // 创建默认的广告播放器，如果选定播放器失败的情况下使用
            if (_adPlayers.Count == 0)
            {
                // Only when nothing was registered does this default adapter become the player
                // SelectPlayer returns.
                _adPlayers.Add(new MelravanAdAdapter());
            }

            if (_adPlayers.Count == 0)
            {
                _adPlayers.Add(new VirtualAdPlayer());
            }

            // With ads blocked, players are kept but not initialized, yet the service still marks
            // itself initialized.
            if (!Adblock)
            {
                foreach (var adPlayer in _adPlayers)
                {
                    adPlayer.Initialize();
                }
            }
 
            _initialized = true;
        }

        // ----------------------------------
        // 回调。
        // ----------------------------------
        // 【回调】
        public void HandleAdPlayerInitSucess(IAdPlayerAdapter player)
        {
            // The Handle* methods only forward to their signals and change no service state.
            _onPlayerInitSucess.Emit(player);
        }
        
        public void HandleAdPlayerInitFailed(IAdPlayerAdapter player, AdPlayerError err)
        {
            _onPlayerInitFailed.Emit(player, err);
        }

        // 【激励式视频广告回调】
        public void HandleRewardVideoStartLoad(IAdPlayerAdapter player, ArgLoadAd argLoad)
        {
            _onRewardVideoStartLoad.Emit(player, argLoad);
        }

        public void HandleRewardVideoLoadSucess(IAdPlayerAdapter player, ArgLoadAd argLoad)
        {
            _onRewardVideoLoadSucess.Emit(player, argLoad);
        }

        public void HandleRewardVideoLoadFailed(IAdPlayerAdapter player, ArgLoadAd argLoad, AdPlayerError err)
        {
            _onRewardVideoLoadFailed.Emit(player, argLoad, err);
        }

        public void HandleRewardVideoShow(IAdPlayerAdapter player, ArgShowAd argPlay, ArgLoadAd argLoad)
        {
            // The player argument is dropped here and in HandleRewardVideoClosed, so show and
            // close subscribers cannot tell which player sent the event.
            _onRewardVideoShow.Emit(argPlay, argLoad);
        }

        public void HandleRewardVideoClosed(IAdPlayerAdapter player, 
                                            bool rewardVerify, 
                                            ArgShowAd argPlay, 
                                            ArgLoadAd argLoad)
        {
            _onRewardVideoClosed.Emit(rewardVerify, argPlay, argLoad);
        }
  
        // ----------------------------------
        // 广告一级接口。操作广告播放
        // ----------------------------------
        
        // 【激励式视频广告接口】
        
        // Load Reward Video AD
        // 加载奖励视频广告
        // 更具体的播放器可以选择使用扩展类型或者泛型参数
        public virtual RewardVideoLoadResult LoadRewardVideo(ArgLoadRewardVideo argLoad)
        {
            // Blocked ads fail at once, but fast-forward still works under ad block.
            if (Adblock && !FastForward)
            {
                return RewardVideoLoadResult.failure;
            }
            
            // 快进逻辑
            if (FastForward)
            {
                // Fast-forward accepts a null argument and always overwrites the session ID and ad
                // code, so the caller's own object carries the fake values.
                if (argLoad == null)
                {
                    argLoad = new ArgLoadRewardVideo();
                }
                
                argLoad.sessionID = NextSessionID;
                argLoad.adCode    = "ff-reward-video";
                
                // Replaces any earlier fake load; a later ShowRewardVideo copies its session ID
                // and ad code from this argument.
                _ffRewardVideoLoadArg = argLoad;
                
                // Success is reported after a 0.1 delay with a null player; the session ID in the
                // task name gives each fake load its own task.
                Scheduler.Build(
                    $"ff-rwv-ad-load-{argLoad.sessionID}",
                    () =>
                    {
                        _ffRewardVideoLoaded = true;
                        HandleRewardVideoLoadSucess(null, argLoad);
                    },
                    0.1f);
                
                // This only means the request was accepted; the load outcome arrives on
                // onRewardVideoLoadSucess.
                return RewardVideoLoadResult.sucess;
            }
            
            // 常规逻辑
            if (_initialized)
            {
                // Requests are forwarded only once the service is initialized and the selected
                // player has no pending initial criteria; otherwise the result is a failure.
                var player = SelectPlayer();
                if (player != null && player.initialCriteria == 0)
                {
                    return player.LoadRewardVideo(argLoad);
                }
            }
            
            return RewardVideoLoadResult.failure;
        }

        /// <summary>
        /// Show Reward Video AD
        /// 展示奖励视频广告
        /// </summary>
        /// <param name="argShow">播放参数</param>
        /// <param name="timeout">等待读取广告超时</param>
        /// <returns>表示播放请求处理成功</returns>
        public virtual RewardVideoShowResult ShowRewardVideo(
            ArgShowRewardVideo argShow, 
            float timeout)
        {
            if (Adblock && !FastForward)
            {
                return RewardVideoShowResult.failure;
            }
            
            // 快进逻辑
            if (FastForward)
            {
                // Needs a fake video marked loaded, either by a fake load or by switching
                // fast-forward on; otherwise the call fails.
                if (_ffRewardVideoLoaded)
                {
                    // The show argument takes the load's session ID and ad code, so the show and
                    // close events can be matched to that load.
                    argShow.sessionID = _ffRewardVideoLoadArg.sessionID;
                    argShow.adCode    = _ffRewardVideoLoadArg.adCode;
                    _ffRewardVideoShowArg = argShow;
                    
                    // Show is emitted after 0.2 and close after 2.618, both built to ignore the
                    // Unity time scale.
                    Scheduler.Build(
                        $"ff-rwv-ad-show-{argShow.sessionID}",
                        () =>
                        {
                            // Both callbacks read the fields when they run, not this call's
                            // arguments. A second fake show before they fire makes both report the
                            // newer show argument.
                            var loadArg = _ffRewardVideoLoadArg;
                            var showArg = _ffRewardVideoShowArg;
                            
                            HandleRewardVideoShow(null, showArg, loadArg);
                        },
                        0.2f).SetIgnoreUnityTimeScale(true);
                    
                    Scheduler.Build(
                        $"ff-rwv-ad-close-{argShow.sessionID}",
                        () =>
                        {
                            var loadArg = _ffRewardVideoLoadArg;
                            var showArg = _ffRewardVideoShowArg;
                            
                            // State is cleared before emitting, so a new fake show fails until
                            // another fake load, and a handler that starts a load sees empty
                            // state.
                            _ffRewardVideoLoaded  = false;
                            _ffRewardVideoLoadArg = null;
                            _ffRewardVideoShowArg = null;
                            
                            // Fast-forward always reports the reward as verified.
                            HandleRewardVideoClosed(null, true, showArg, loadArg);
                        },
                        2.618f).SetIgnoreUnityTimeScale(true);
                    
                    return RewardVideoShowResult.sucess;
                }
                
                return RewardVideoShowResult.failure;
            }
            
            // 常规逻辑
            if (_initialized)
            {
                // Same gate as loading: the service must be initialized and the first player's
                // criteria must be 0.
                var player = SelectPlayer();
                if (player != null && player.initialCriteria == 0)
                {
                    return player.ShowRewardVideo(argShow);
                }
            }
            
            return RewardVideoShowResult.failure;
        }
                
        /// <summary>
        /// Reward Video AD 是否已经就绪
        /// </summary>
        /// <returns></returns>
        public RewardVideoShowResult IsRewardVideoReadyToShow()
        {
            if (Adblock && !FastForward)
            {
                return RewardVideoShowResult.failure;
            }
            
            // 快进逻辑
            if (FastForward)
            {
                // Ready depends only on the fake loaded flag; no player is consulted.
                if (!_ffRewardVideoLoaded)
                {
                    return RewardVideoShowResult.failure;
                }
                
                return RewardVideoShowResult.sucess;
            }
            
            // 常规逻辑
            if (_initialized)
            {
                var player = SelectPlayer();
                // Beyond the usual gate, the player must advertise CheckShowReady and must not be
                // playing a reward video. DummyAdPlayer keeps its video marked loaded while it
                // plays, so its own check alone would still report ready.
                if (player!=null && 
                    player.initialCriteria == 0 && 
                    player.capability.HasFlag(AdPlayerCapability.CheckShowReady) &&
                    !player.playerState.HasFlag(AdPlayerState.PlayingRewardVideo))
                {
                    // Passes a null show argument, so the player must decide readiness without
                    // one.
                    return (player.IsRewardVideoReadyToShow(null));   
                }
            }
            
            return RewardVideoShowResult.failure;
        }

        /// <summary>
        /// 从已有的 AdPlayer 中选择一个
        /// </summary>
        /// <returns>被选定的播放器； null 表示没有任何播放器可选</returns>
        protected IAdPlayerAdapter SelectPlayer()
        {
            // Always the first registered player. Every caller checks _initialized first, and
            // Initialize leaves at least one player in the list.
            return _adPlayers[0];
        }
        
        class SingletonBuilder
        {
            /// <summary>
            /// Assigned in the nested class's static constructor, so the service is created on the
            /// first read of current.
            /// </summary>
            internal static readonly AdService lazyInstance;

            static SingletonBuilder()
            {
                lazyInstance = new AdService();
            }
        }
    }
}
