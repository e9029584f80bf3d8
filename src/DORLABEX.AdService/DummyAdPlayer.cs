/*
 * Simulates an ad SDK for a player adapter: initialization and loading finish on scheduled timers,
 * and showing builds a full-screen Unity UI overlay with a reward toggle and a close button. It
 * keeps at most one reward video container: loading creates it, the close button clears it, and
 * readiness means the container exists and is loaded. Every state change is written to the
 * adapter's playerState flags and each outcome is reported to AdService.current. The expected
 * order is Initialize, then LoadRewardVideo, then waiting for load success, then ShowRewardVideo.
 */
using System;
using DORLABEX.Advertisement;
using DORLABEX.Logging;
using DORLABEX.UnityExtensions;
using DORLABEX.Util;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace DORLABEX.Advertisement
{
    /// <summary>
    /// 假广告
    /// </summary>
    public class DummyAdPlayer
    {
        private const           string TAG = "DummyAdPlayer";
        
        // -------------
        // VAD显示参数
        // -------------
        
        private ArgShowAd _argPlayRewardVideo = null;

        // -------------
        // VAD运行参数
        // -------------

        private ArgLoadAd _argLoadRewardVideo = null;

        // -------------
        // 运行状态
        // -------------
        
        // 奖励是否确认，默认为不确认
        private bool _rewardVerify = false;

        // -------------
        // 运行容器
        // -------------
        
        // 当前奖励视频对象。已激活或者预加载
        private AdContainer<ArgLoadAd, ArgShowAd> _currRewardVideo;
        private AdContainer<ArgLoadAd, ArgShowAd> _currInterstitial = null;

        #region 初始化
        
        public void Initialize(IAdPlayerAdapter adPlayer, int consumeCriteria = 0)
        {
            // A call made while an earlier one is still pending returns at once, so only one init
            // timer runs per player.
            if (adPlayer.playerState.HasFlag(AdPlayerState.Initializing))
                return;

            adPlayer.playerState |= AdPlayerState.Initializing;
            Scheduler.Build("dummyadplayer-init", () =>
            {
                // After 2.2 the Initializing flag is cleared whether or not success is reported.
                adPlayer.playerState &= ~AdPlayerState.Initializing;
                
                var orgCriteria = adPlayer.initialCriteria;
                
                // Clears only the bits passed as consumeCriteria; a 0 argument leaves the criteria
                // unchanged, which rules out a success report.
                if (consumeCriteria != 0)
                    adPlayer.initialCriteria &= ~consumeCriteria;
                
                // Success is reported only on the change to 0. With initialCriteria 0x03 and
                // consumeCriteria 0x01 the result is 0x02 and nothing is emitted; with 0x01 and
                // 0x01 it becomes 0 and the adapter is reported as initialized. No failure event
                // is emitted here.
                if (orgCriteria != adPlayer.initialCriteria && 
                    adPlayer.initialCriteria == 0)
                {
                    AdService.current.HandleAdPlayerInitSucess(adPlayer);
                }
            },2.2f);
        }

        #endregion
        
        #region APP广告（视频广告、插屏广告 ...）
        
        /// <summary>
        /// 加载视频广告（(Video AD Reward)
        /// </summary>
        /// <param name="adPlayer">播放器实例</param>
        /// <param name="argLoad">加载参数</param>
        /// <returns></returns>
        public RewardVideoLoadResult LoadRewardVideo(IAdPlayerAdapter adPlayer, 
                                                     ArgLoadRewardVideo argLoad)
        {
            // Loading needs every initial criterion cleared, the same condition AdService checks
            // before forwarding.
            if (adPlayer.initialCriteria != 0)
            {
                // Initial Criteria Not Reached !
                return RewardVideoLoadResult.failure;
            }
            
            // The container is cleared only by the close button, so a second load fails while a
            // video is loaded or on screen.
            if (_currRewardVideo != null) // 【重复加载】假广告播放器容器绝对为空，此处为保险条件
            {
                TLog.Error(TAG, "already loaded");
                return RewardVideoLoadResult.failure;
            }

            // The player is marked loading and the container is created in Loading state before
            // scheduling, so readiness checks fail until the timer fires.
            adPlayer.playerState |= AdPlayerState.LoadingRewardVideo;
            _currRewardVideo = new AdContainer<ArgLoadAd, ArgShowAd>()
            {
                state = AdState.Loading,
                loadStartTime = DateTime.UtcNow
            };
            // The load completes after a random 1 to 3 delay. The callback updates whatever
            // container the field holds at that moment and reports success with the caller's load
            // argument.
            Scheduler.Build("dummyadlayer-loadrewardvideo", () =>
            {
                // 清除加载
                adPlayer.playerState &= ~AdPlayerState.LoadingRewardVideo;
                _currRewardVideo.state = AdState.Loaded;
                _currRewardVideo.loadDoneTime  = DateTime.UtcNow;
                
                AdService.current.HandleRewardVideoLoadSucess(adPlayer, argLoad);
            }, Random.Range(1f, 3f));
            // Returned at once: success here only means the load was started.
            return RewardVideoLoadResult.sucess;
        }

        /// <summary>
        /// 播放加载过的 VAD 资源
        /// </summary>
        /// <param name="adPlayer">播放器实例</param>
        /// <param name="argShow">继加载参数后追加的播放参数</param>
        /// <returns>没有加载</returns>
        public RewardVideoShowResult ShowRewardVideo(
            IAdPlayerAdapter adPlayer, 
            ArgShowRewardVideo argShow)
        {
            // 设备当前激活的Container
            if (IsRewardVideoReadyToShow(adPlayer, argShow).isSuccess)
            {
                // Stored so the close event can hand it back to AdService.
                _argPlayRewardVideo = argShow;
                ShowRewardVideo(adPlayer);
                return RewardVideoShowResult.sucess;
            }
            
            return RewardVideoShowResult.failure;
        }
        
        /// <summary>
        /// The show argument is ignored; readiness depends only on the single container being
        /// loaded. The container stays Loaded while the video plays, so this still reports success
        /// during playback.
        /// </summary>
        public RewardVideoShowResult IsRewardVideoReadyToShow(
            IAdPlayerAdapter adPlayer,
            ArgShowRewardVideo argShow)
        {
            // 根据播放参数，找到对应的容器
            if (_currRewardVideo!=null && _currRewardVideo.state == AdState.Loaded)
            {
                return RewardVideoShowResult.sucess;
            }
            
            return RewardVideoShowResult.failure;
        }
        #endregion
        #region APP广告处理
        
        private void ShowRewardVideo(IAdPlayerAdapter adPlayer)
        {
            // 设备播放状态
            adPlayer.playerState |= AdPlayerState.PlayingRewardVideo;
            
            // The reward starts verified on every show, so a toggle made during the previous show
            // does not carry over.
            _rewardVerify = true; // 激励式广告默认为激励有效

            // -----------------------
            var resources = new DefaultControls.Resources();
            
            // 【VD视频播放界面】
            // Add a new canvas above any existing ones.
            GameObject canvasObject = new GameObject("[DummyAdPlayer-RewardVideo]", typeof(Canvas));
            // Kept across scene loads, so a scene change during the fake video does not remove the
            // overlay before close is reported.
            UnityEngine.Object.DontDestroyOnLoad(canvasObject);
            var canvas = canvasObject.GetComponent<Canvas>();
            {
                canvas.renderMode   = RenderMode.ScreenSpaceOverlay;
                // Int16.MaxValue (32767) places this overlay above canvases with lower sort
                // orders.
                canvas.sortingOrder = Int16.MaxValue;
                
                // Without a raycaster the overlay's buttons would receive no clicks.
                canvasObject.AddComponent<GraphicRaycaster>();
                
                var scaler = canvasObject.AddComponent<CanvasScaler>();
                // UI is scaled from a 1080x1920 reference with width and height weighted equally,
                // so the fixed pixel sizes below keep their proportions on other screens.
                scaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
                scaler.referenceResolution = new Vector2(1080, 1920);
                scaler.matchWidthOrHeight = 0.5f;
            }
            
            // 【背景】
            var vdPanel = DefaultControls.CreatePanel(resources);
            vdPanel.name = "Background";
            vdPanel.transform.SetParent(canvas.transform, false);
            // Dark backdrop at 0.82 alpha; the panel's Image also catches clicks aimed at UI below
            // it.
            vdPanel.GetComponent<Image>().color = new Color(0, 0, 0, 0.82f);  
            
            // 【标题】
            var   textGo = DefaultControls.CreateText(resources);
            Text uiTextCaption = textGo.GetComponent<Text>();
            {
                uiTextCaption.text                = "激励视频广告";
                uiTextCaption.resizeTextForBestFit = true;
                uiTextCaption.alignment = TextAnchor.MiddleCenter;
                uiTextCaption.color     = Color.red;
                
                textGo.transform.SetParent(vdPanel.transform);
                RectTransform rt = textGo.GetComponent<RectTransform>();
                
                // (x=240, y=80)
                rt.anchorMin = new Vector2(0.5f, 1f);
                rt.anchorMax = new Vector2(0.5f, 1f);
                rt.pivot     = new Vector2(0.5f, 1f);
                rt.sizeDelta = new Vector2(240, 80);
                
                // (x=0, y=-120)
                rt.anchoredPosition = new Vector2(0, -120);
            }

            // 【给奖励】当前奖励状态按钮
            var awardButton = DefaultControls.CreateButton(resources);
            {   
                awardButton.name = "=awardButton";
                awardButton.transform.SetParent(vdPanel.transform);
                RectTransform rt = awardButton.GetComponent<RectTransform>();
                
                // (x=0, y=0)
                rt.anchoredPosition = Vector2.zero;
                
                // (x=280, y=120)
                rt.sizeDelta = new Vector2(280, 120);
            }
            
            var btnTitle = awardButton.GetComponentInChildren<Text>();
            btnTitle.resizeTextForBestFit = true;
            btnTitle.alignment = TextAnchor.MiddleCenter;
            btnTitle.text = "给奖励";
            var btnAward = awardButton.GetComponent<Button>();
            btnAward.onClick.AddListener(() =>
            {
                // Each click flips the reward flag and relabels the button, so an even number of
                // clicks leaves the reward granted.
                _rewardVerify = !_rewardVerify;
                if (_rewardVerify)
                    btnTitle.text = "给奖励";
                else
                    btnTitle.text = "无奖励(跳过)";
            });

            // 【× 按钮】
            var closeButton = DefaultControls.CreateButton(resources);
            {
                closeButton.name = "=btnClose";
                closeButton.transform.SetParent(vdPanel.transform);
                RectTransform rt = closeButton.GetComponent<RectTransform>();
            
                rt.sizeDelta = new Vector2(80, 80);
                rt.pivot = new Vector2(1f, 1f);
                rt.anchorMin = new Vector2(1f, 1f);
                rt.anchorMax = new Vector2(1f, 1f);
                // Anchored and pivoted at the top-right corner and inset by 40 on each axis, so
                // the 80x80 button sits in that corner.
                rt.anchoredPosition = new Vector2(-40, -40);
            }
                
            var btnCloseTitle = closeButton.GetComponentInChildren<Text>();
            btnCloseTitle.resizeTextForBestFit = true;
            btnCloseTitle.alignment = TextAnchor.MiddleCenter;
            btnCloseTitle.text      = "X";

            Button btnClose = closeButton.GetComponent<Button>();
            btnClose.onClick.AddListener(() =>
            {
                // 立即禁止可以操作按钮
                btnAward.interactable = false;
                // Both buttons are disabled first, so another click during the 0.01 destroy delay
                // cannot report the close twice.
                btnClose.interactable = false;

                // 延迟消除当前UI
                GameObject.Destroy(canvasObject, 0.01f);

                // 清除播放器当前播送状态
                _currRewardVideo         = null;
                // Clearing the container and the playing flag lets the next load start. The close
                // is then reported with the stored show argument, a null load argument and the
                // reward flag as last toggled.
                adPlayer.playerState            &= ~AdPlayerState.PlayingRewardVideo;
                
                AdService.current.HandleRewardVideoClosed(adPlayer,_rewardVerify, _argPlayRewardVideo, null);
            });
            
            canvasObject.ChangeLayer("UI");
        }
        
        #endregion
    }
}
