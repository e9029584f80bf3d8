/*
 * Plays looping background music and one-shot sound effects through two AudioSources, each created
 * on first use as a child of this object from prefabs in the kit settings. PlayBgMusic stops any
 * fade still running and starts a coroutine. That coroutine fades the current track out, picks a
 * clip by game state, then fades the new track in. The mute flags are stored even before the
 * sources exist, so a source created later starts in the chosen mute state. SingletonAwake must
 * run before anything else here, because both creation paths read kitSettings.
 */
using DORLABEX.UI;
using DORLABEX.Util;
using JalriDor.Games;
using System.Collections;
using UnityEngine;

namespace JalriDor.Controllers
{
    public class AudioController : MBSingleton<AudioController>
    {
        /// <summary>
        /// Taken from UIKitSettings.defaultSetting in SingletonAwake. It supplies both player
        /// prefabs, the two music clips and the per-frame volume step.
        /// </summary>
        private UIKitSettings kitSettings;

        private AudioSource bgMusic;
        private AudioSource effect;

        /// <summary>
        /// Stored mute states, applied when a source is created after SetMusicMute or
        /// SetEffectSoundMute has been called.
        /// </summary>
        private bool isMusicMute;
        private bool isEffectSoundMute;

        /// <summary>
        /// Handle of the running fade, kept so a new request can stop it. At most one music
        /// coroutine runs at a time.
        /// </summary>
        private Coroutine bgMusicCoroutine;

        protected override void SingletonAwake()
        {
            base.SingletonAwake();
            kitSettings = UIKitSettings.defaultSetting;
        }

        /// <summary>
        /// The fade-out lowers the volume by BgMusicChangeSpeed once per frame and clamps it at 0.
        /// With a step of 0.25 from full volume it takes four frames. If nothing is playing, the
        /// fade-out is skipped.
        /// </summary>
        private IEnumerator CoroutinePlayBgMusic(GameStateId gameState)
        {
            if (bgMusic == null)
            {
                bgMusic = Instantiate(kitSettings.bgMusicPlayer, transform).GetComponent<AudioSource>();
                bgMusic.mute = isMusicMute;
            }
            if (bgMusic.isPlaying)
            {
                while (bgMusic.volume > 0)
                {
                    bgMusic.volume -= kitSettings.BgMusicChangeSpeed;
                    if (bgMusic.volume <= 0)
                    {
                        bgMusic.volume = 0;
                    }
                    yield return null;
                }
            }
            bgMusic.Stop();
            // Only Restaurant and CatchSea set a clip. Any other state keeps the previous clip and
            // plays it again.
            switch (gameState)
            {
                case GameStateId.Restaurant:
                    bgMusic.clip = kitSettings.bgMusicRestaurant;
                    break;
                case GameStateId.CatchSea:
                    bgMusic.clip = kitSettings.bgMusicCatchSea;
                    break;
            }
            // The volume is reset to 0 so the fade-in starts from silence, even when the fade-out
            // was skipped or cut short.
            bgMusic.volume = 0;
            bgMusic.loop = true;
            bgMusic.Play();
            while (bgMusic.volume < 1)
            {
                bgMusic.volume += kitSettings.BgMusicChangeSpeed;
                if (bgMusic.volume >= 1)
                {
                    bgMusic.volume = 1;
                }
                yield return null;
            }
        }
        public void PlayBgMusic(GameStateId gameState)
        {
            // Stopping the old coroutine mid-fade leaves the volume where it was, and the new
            // coroutine fades out from that level.
            if (bgMusicCoroutine != null)
            {
                StopCoroutine(bgMusicCoroutine);
                bgMusicCoroutine = null;
            }
            bgMusicCoroutine = StartCoroutine(CoroutinePlayBgMusic(gameState));
        }

        /// <summary>
        /// PlayOneShot lets several clips overlap on this single source.
        /// </summary>
        public void PlayEffectSound(AudioClip clip)
        {
            if (effect == null)
            {
                effect = Instantiate(kitSettings.effectSoundPlayer, transform).GetComponent<AudioSource>();
                effect.mute = isEffectSoundMute;
            }
            effect.PlayOneShot(clip);
        }
        public void SetMusicMute(bool isMute)
        {
            isMusicMute = isMute;
            if (bgMusic != null)
            {
                bgMusic.mute = isMute;
            }
        }

        public void SetEffectSoundMute(bool isMute)
        {
            isEffectSoundMute = isMute;
            if (effect != null)
            {
                effect.mute = isMute;
            }
        }

        public void SetAllMute(bool isMute)
        {
            SetMusicMute(isMute);
            SetEffectSoundMute(isMute);
        }
    }
}
