/*
 * Reward-video player for AdService, built on the SDK wrapped by MelravanSdkAdapter. It counts as
 * initialized once every bit of initialCriteria is cleared, which happens on SDK init success and
 * notifies AdService. Only one ad at a time lives in _currRewardVideo, and playerState flags keep
 * loading and playing from overlapping. SDK callbacks arrive through static delegate fields and
 * are queued onto the main thread, where they update the entity and pass load, show and close
 * results to AdService. The show, close, error, reward and skip listeners are registered only
 * after an ad is cached.
 */
using System;
using DORLABEX.Advertisement;
using DORLABEX.Config;
using DORLABEX.EventDispacher;
using DORLABEX.MelravanAdapter;
using DORLABEX.Threading;
using UnityEngine;

namespace DORLABEX.MelravanAdapter
{
	public class MelravanAdAdapter : IAdPlayerAdapter
	{
		/// <summary>
		/// Bit that stays set until the SDK reports init success.
		/// </summary>
		public const int CRIT_MELRAVAN_INIT = 1 << 0;

		private int _initialCriteria = CRIT_MELRAVAN_INIT;

		public string name
		{
			get { return "melravan"; }
			set { }
		}

		public string version
		{
			get { return "1703"; }
			set { }
		}

		public AdPlayerCapability capability
		{
			get { return AdPlayerCapability.UnityInitial | AdPlayerCapability.Load | AdPlayerCapability.CheckShowReady; }
			set { }
		}

		public AdPlayerState playerState { get; set; }

		public int initialCriteria
		{
			get { return _initialCriteria; }
			// AdService is notified only on a change that leaves zero, so clearing an already-zero
			// mask does not notify twice.
			set
			{
				var oldCriteria = _initialCriteria;
				_initialCriteria = value;
				if (oldCriteria != _initialCriteria && _initialCriteria == 0)
				{
					AdService.current.HandleAdPlayerInitSucess(this);
				}
			}
		}

		public void Initialize()
		{
			if (MelravanSdkAdapter.initialized)
			{
				initialCriteria &= ~CRIT_MELRAVAN_INIT;
				return;
			}

			// If the SDK has not finished yet, the bit is cleared later from the init-success
			// signal.
			MelravanSdkAdapter.onInitSuccess.Add(() => { initialCriteria &= ~CRIT_MELRAVAN_INIT; });
		}

		/// <summary>
		/// The flags are filled in by the main-thread callbacks while the ad is loaded and played.
		/// </summary>
		private class RewardVideoEntity : AdContainer<ArgLoadAd, ArgShowAd>
		{
			public ByteDance.Union.AbsMediationRewardVideoAd rewardVideoInstance;
			public bool cached;
			public bool rewardVerify;
			public bool skipped;
			public bool hasPlayError;

			public override void Destroy()
			{
				rewardVideoInstance = null;
			}
		}

		public RewardVideoShowResult IsRewardVideoReadyToShow(ArgShowRewardVideo argShow)
		{
			// Ready only when initialized, not already playing, and the current ad has reached
			// Loaded with an SDK ad object attached.
			if (initialCriteria == 0 &&
			    !playerState.HasFlag(AdPlayerState.PlayingRewardVideo) &&
			    _currRewardVideo != null &&
			    AdState.Loaded == _currRewardVideo.state &&
			    _currRewardVideo.rewardVideoInstance != null)
			{
				return RewardVideoShowResult.sucess;
			}

			return RewardVideoShowResult.failure;
		}

		private RewardVideoEntity _currRewardVideo;

		public RewardVideoLoadResult LoadRewardVideo(ArgLoadRewardVideo argLoad)
		{
			// Refused while uninitialized or while a load or play is in progress, so at most one
			// entity is active.
			if (initialCriteria == 0 && !playerState.HasFlag(AdPlayerState.LoadingRewardVideo) && !playerState.HasFlag(AdPlayerState.PlayingRewardVideo))
			{
				playerState |= AdPlayerState.LoadingRewardVideo;

				_currRewardVideo = new RewardVideoEntity();
				_currRewardVideo.loadArg = argLoad;
				_currRewardVideo.loadStartTime = DateTime.UtcNow;
				_currRewardVideo.state = AdState.Loading;
				_currRewardVideo.rewardVideoInstance = null;

				argLoad.sessionID = AdService.current.NextSessionID;
				// Substring(1) drops the first character of the configured value; an empty value
				// throws. The Android key is used here on every platform.
				argLoad.adCode = LayeredConfig.Instance.Get("dl.ohy.rewardVideoCode.android").Substring(1);

				var adSrv = MelravanSdkAdapter.lightGameSDK.GetMediationAdService();

				// These delegates are static, so each load points them at this adapter's handlers.
				ByteDance.Union.AbsMediationAdService.Mediation_RewardVideoAd_OnError = OnRewardVideoLoadError;
				ByteDance.Union.AbsMediationAdService.Mediation_RewardVideoAd_OnRewardVideoAdLoad = OnRewardVideoAdLoad;
				ByteDance.Union.AbsMediationAdService.Mediation_RewardVideoAd_OnRewardVideoAdCached = OnRewardVideoAdCached;

				int videoOrientation = 1;
				bool isExpressAd = false;

				ByteDance.Union.LGMediationRewardVideoAdDTO dto = new ByteDance.Union.LGMediationRewardVideoAdDTO();
				dto.android_AdId = LayeredConfig.Instance.Get("dl.ohy.rewardVideoCode.android").Substring(1);
				dto.ios_AdId = LayeredConfig.Instance.Get("dl.ohy.rewardVideoCode.ios").Substring(1);
				dto.videoPlayOrientation = videoOrientation;
				dto.isExpressAd = isExpressAd;
				dto.userID = "user123";
				dto.rewardName = "金币";
				dto.rewardAmount = 1;
				dto.mediaExtra = "[]";
				adSrv.LoadRewardVideoAd(dto);


				// AdService is told about the start only after the SDK request has been issued.
				AdService.current.HandleRewardVideoStartLoad(this, argLoad);
				return RewardVideoLoadResult.sucess;
			}

			return RewardVideoLoadResult.failure;
		}

		public RewardVideoShowResult ShowRewardVideo(ArgShowRewardVideo argShow)
		{
			if (IsRewardVideoReadyToShow(argShow).isSuccess)
			{
				argShow.adCode = LayeredConfig.Instance.Get("dl.ohy.rewardVideoCode.android").Substring(1);
				// The show reuses the session id assigned at load time, so both events share one
				// session.
				argShow.sessionID = _currRewardVideo.loadArg.sessionID;

				// The flag is set before showing, so show and close callbacks pass their
				// PlayingRewardVideo checks.
				playerState |= AdPlayerState.PlayingRewardVideo;

				_currRewardVideo.playArg = argShow;
				_currRewardVideo.rewardVideoInstance.showRewardVideoAd();

				return RewardVideoShowResult.sucess;
			}


			return RewardVideoShowResult.failure;
		}

		private void RegisterRewardVideoAdInteractionListener()
		{
			// These static delegates are reassigned each time an ad is cached.
			ByteDance.Union.AbsMediationRewardVideoAd.MediationRewardAd_OnRewardedAdShow_Interaction = OnRewardedAdShowInteraction;
			ByteDance.Union.AbsMediationRewardVideoAd.MediationRewardAd_OnRewardedAdClosed_Interaction = OnRewardedAdClosedInteraction;
			ByteDance.Union.AbsMediationRewardVideoAd.MediationRewardAd_OnVideoError_Interaction = OnVideoErrorInteraction;
			ByteDance.Union.AbsMediationRewardVideoAd.MediationRewardAd_OnRewardVerify_Interaction = OnRewardVerifyInteraction;
			ByteDance.Union.AbsMediationRewardVideoAd.Android_MediationRewardAd_onSkippedVideo_Interaction = OnSkippedVideoInteraction;
		}

		private void OnSkippedVideoInteraction()
		{
			ThreadHelper.QueueOnMainThread(() =>
			{
				// Events that arrive when nothing is playing are ignored.
				if (playerState.HasFlag(AdPlayerState.PlayingRewardVideo) && _currRewardVideo != null)
				{
					_currRewardVideo.skipped = true;
				}
			});
		}

		private void OnRewardVerifyInteraction(bool rewardVerify, float rewardAmount, string rewardName)
		{
			ThreadHelper.QueueOnMainThread(() =>
			{
				if (playerState.HasFlag(AdPlayerState.PlayingRewardVideo) && _currRewardVideo != null)
				{
					_currRewardVideo.rewardVerify = rewardVerify;
				}
			});
		}

		private void OnVideoErrorInteraction()
		{
			ThreadHelper.QueueOnMainThread(() =>
			{
				if (playerState.HasFlag(AdPlayerState.PlayingRewardVideo) && _currRewardVideo != null)
				{
					_currRewardVideo.hasPlayError = true;
				}
			});
		}

		private void OnRewardedAdClosedInteraction()
		{
			ThreadHelper.QueueOnMainThread(() =>
			{
				// Values are captured before Destroy and the entity is cleared before notifying,
				// so a reload started by a close handler, such as AdController's, creates a fresh
				// entity without being blocked.
				if (playerState.HasFlag(AdPlayerState.PlayingRewardVideo))
				{
					playerState &= ~AdPlayerState.PlayingRewardVideo;

					var rewarded = _currRewardVideo.rewardVerify;
					var playArg = _currRewardVideo.playArg;
					var loadArg = _currRewardVideo.loadArg;

					_currRewardVideo.Destroy();
					_currRewardVideo = null;

					AdService.current.HandleRewardVideoClosed(this, rewarded, playArg, loadArg);
				}
			});
		}

		private void OnRewardedAdShowInteraction()
		{
			ThreadHelper.QueueOnMainThread(() =>
			{
				if (playerState.HasFlag(AdPlayerState.PlayingRewardVideo))
				{
					AdService.current.HandleRewardVideoShow(this, _currRewardVideo.playArg, _currRewardVideo.loadArg);
				}
			});
		}

		private void OnRewardVideoAdLoad(ByteDance.Union.AbsMediationRewardVideoAd adObj)
		{
			// The load event is ignored; the ad becomes usable only through the cached callback.
			ThreadHelper.QueueOnMainThread(() => { });
		}

		private void OnRewardVideoAdCached(ByteDance.Union.AbsMediationRewardVideoAd adObj)
		{
			ThreadHelper.QueueOnMainThread(() =>
			{
				// Unlike the error path, this does not check LoadingRewardVideo before updating
				// the current entity.
				playerState &= ~AdPlayerState.LoadingRewardVideo;

				_currRewardVideo.state = AdState.Loaded;
				_currRewardVideo.cached = true;
				_currRewardVideo.loadDoneTime = DateTime.UtcNow;
				_currRewardVideo.rewardVideoInstance = adObj;

				AdService.current.HandleRewardVideoLoadSucess(this, _currRewardVideo.loadArg);
				// Listeners are attached only after AdService has been told the load succeeded.
				RegisterRewardVideoAdInteractionListener();
			});
		}

		private void OnRewardVideoLoadError(int code, string message)
		{
			ThreadHelper.QueueOnMainThread(() =>
			{
				// An error that arrives when no load is in progress is ignored.
				if (playerState.HasFlag(AdPlayerState.LoadingRewardVideo))
				{
					playerState = playerState & ~AdPlayerState.LoadingRewardVideo;

					ArgLoadAd argLoad = _currRewardVideo.loadArg;
					_currRewardVideo.Destroy();
					_currRewardVideo = null;

					// The int code is stored as a string, for example 20001 becomes "20001".
					AdPlayerError error = new AdPlayerError(code, message);
					AdService.current.HandleRewardVideoLoadFailed(this, argLoad, error);
				}
			});
		}
	}
}
