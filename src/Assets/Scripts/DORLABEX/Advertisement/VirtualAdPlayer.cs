/*
 * Implements the ad player adapter without any ad SDK by passing every call to a private
 * DummyAdPlayer. It passes itself along, so the dummy updates this player's state flags and
 * initial criteria and reports events to AdService.current under this player's identity.
 * Initialize must run first; after that, loading and showing follow the dummy's scheduled timers.
 */
using DORLABEX.Logging;
using DORLABEX.Util;
using UnityEngine;
using DORLABEX.Advertisement;

namespace DORLABEX.Advertisement
{
    /// <summary>
    /// A simulation AdPlayer
    /// </summary>
    public class VirtualAdPlayer : IAdPlayerAdapter
    {
        private const string TAG = "VirtualAdPlayer";
        /// <summary>
        /// The bit handed to the dummy as the criteria to clear when its delayed initialization
        /// timer fires.
        /// </summary>
        public const  int    FLAG_FAKE_TIMER = 0x01;
        
        // **********************
        // MiscAPI PlayerAdapter
        // **********************
        public string name { get => "@virtual"; set {} }

        // 虚拟广告播放器的能力
        public AdPlayerCapability capability { get => AdPlayerCapability.UnityInitial | AdPlayerCapability.CheckShowReady;set {} }
        public string version { get => "0.0.1";set {} }
        public AdPlayerState playerState { get ; set ; }
        
        /// <summary>
        /// A set of pending condition bits. AdService and the dummy only load or show while it
        /// equals 0.
        /// </summary>
        public int initialCriteria { get; set; }

        /// <summary>
        /// Holds all simulated ad state for this player; this adapter keeps none of its own.
        /// </summary>
        private DummyAdPlayer dummy = new DummyAdPlayer();
        
        public VirtualAdPlayer()
        {
            initialCriteria = 0;
        }
        
        // -------------------
        // AdPlayerAdapter
        // -------------------
        
        public void Initialize()
        {
            // Returns at once; the dummy finishes initialization later on a timer.
            dummy.Initialize(this, FLAG_FAKE_TIMER);
        }

        public RewardVideoLoadResult LoadRewardVideo(ArgLoadRewardVideo argLoad)
        {
            return dummy.LoadRewardVideo(this, argLoad);
        }

        public RewardVideoShowResult ShowRewardVideo(ArgShowRewardVideo argShow)
        {
            return dummy.ShowRewardVideo(this, argShow);
        }
        
        public RewardVideoShowResult IsRewardVideoReadyToShow(ArgShowRewardVideo argShow)
        {
            return dummy.IsRewardVideoReadyToShow(this, argShow);
        }
    } // -- VirtualAdPlayer

}
