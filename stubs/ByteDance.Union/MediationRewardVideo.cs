// Stand-in for the ByteDance LightGame SDK (ByteDance.Union): mediation rewarded video (load, cache, show, reward, close).
using System;
using UnityEngine;

namespace ByteDance.Union
{
    public class AbsMediationAdService
    {
        public static Action<int, string> Mediation_RewardVideoAd_OnError;
        public static Action<AbsMediationRewardVideoAd> Mediation_RewardVideoAd_OnRewardVideoAdLoad;
        public static Action<AbsMediationRewardVideoAd> Mediation_RewardVideoAd_OnRewardVideoAdCached;

        internal AbsMediationAdService()
        {
        }

        // The ad loads and is cached at once; the game is the Android build, so android_AdId is the ad unit.
        public void LoadRewardVideoAd(LGMediationRewardVideoAdDTO dto)
        {
            if (string.IsNullOrEmpty(dto.android_AdId))
            {
                Mediation_RewardVideoAd_OnError?.Invoke(-1, "empty ad unit id");
                return;
            }

            var ad = new AbsMediationRewardVideoAd(dto);
            Mediation_RewardVideoAd_OnRewardVideoAdLoad?.Invoke(ad);
            Mediation_RewardVideoAd_OnRewardVideoAdCached?.Invoke(ad);
        }
    }

    public class AbsMediationRewardVideoAd
    {
        // Stand-in switch (not SDK API): when true, a shown video is skipped and closes without verifying the reward.
        // Host.Reset sets it back to false.
        public static bool CloseWithoutReward;

        public static Action MediationRewardAd_OnRewardedAdShow_Interaction;
        public static Action MediationRewardAd_OnRewardedAdClosed_Interaction;
        public static Action MediationRewardAd_OnVideoError_Interaction;
        public static Action<bool, float, string> MediationRewardAd_OnRewardVerify_Interaction;
        public static Action Android_MediationRewardAd_onSkippedVideo_Interaction;

        private readonly LGMediationRewardVideoAdDTO _dto;

        static AbsMediationRewardVideoAd()
        {
            Host.onReset += () => CloseWithoutReward = false;
        }

        internal AbsMediationRewardVideoAd(LGMediationRewardVideoAdDTO dto)
        {
            _dto = dto;
        }

        // Plays the whole video at once: show, then reward verified (or skipped), then closed.
        public void showRewardVideoAd()
        {
            MediationRewardAd_OnRewardedAdShow_Interaction?.Invoke();
            if (CloseWithoutReward)
                Android_MediationRewardAd_onSkippedVideo_Interaction?.Invoke();
            else
                MediationRewardAd_OnRewardVerify_Interaction?.Invoke(true, _dto.rewardAmount, _dto.rewardName);
            MediationRewardAd_OnRewardedAdClosed_Interaction?.Invoke();
        }
    }

    public class LGMediationRewardVideoAdDTO
    {
        public string android_AdId;
        public string ios_AdId;
        public int videoPlayOrientation;
        public bool isExpressAd;
        public string userID;
        public string rewardName;
        public int rewardAmount;
        public string mediaExtra;
    }
}
