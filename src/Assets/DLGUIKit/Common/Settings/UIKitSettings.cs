/*
 * Holds the UI kit's audio setup: player objects and clips for background music and effects,
 * default button and view open/close sound objects, and tag-to-sound tables for click and press.
 * The static defaultSetting loads one asset from Resources at "DLGUI/UIKitSettings" on first
 * access and caches a runtime copy of it. A missing asset is cached as null. ClickSoundByTag and
 * PressSoundByTag build a dictionary from their serialized array on first call, then answer every
 * later lookup from it.
 */
using UnityEngine;

namespace DORLABEX.UI
{
    /// <summary>
    /// UIKit设置：音频管理器音源、按键音效
    /// </summary>
    [CreateAssetMenu(menuName = "⚡ DLToolKit/Create UIKitSetings")]
    public class UIKitSettings : ScriptableObject
    {
        [Header("背景音乐播放器")]
        public GameObject bgMusicPlayer;

        [Header("背景音乐列表")]
        [Tooltip("餐馆背景音乐")]
        public AudioClip bgMusicRestaurant;
        [Tooltip("赶海背景音乐")]
        public AudioClip bgMusicCatchSea;
        [Header("背景音乐切换速度")]
        [Range(0.01f, 1f)]
        public float BgMusicChangeSpeed = 0.05f;

        [Space(10)]
        [Header("音效播放器")]
        public GameObject effectSoundPlayer;

        [Header("音效列表")]
        [Header("抓食材成功时播放")]
        public AudioClip catchSeafoodSuccess;
        [Header("点击水面播放")]
        public AudioClip clickWaterSurface;
        [Header("点击金币播放")]
        public AudioClip clickGolddenCoin;
        [Header("赶海完成获得经验时播放")]
        public AudioClip catchSeaSettleGetExp;
        [Header("点击海物错误时播放")]
        public AudioClip catchSeafoodWrong;
        [Header("食谱升星时播放")]
        public AudioClip cookbookAddStar;
        [Header("海物逃脱时播放")]
        public AudioClip seafoodEscape;

        private static UIKitSettings _defaultSetting;
        /// <summary>
        /// Kept apart from a null check on _defaultSetting so that a missing asset is looked up
        /// only once; after that the property keeps returning null without searching Resources
        /// again.
        /// </summary>
        private static bool _defaultLoaded;

        [Space(10)]
        [Header("默认的按钮按压音效")]
        public GameObject sndPressButton;
        [Header("默认的Close按钮按压音效")]
        public GameObject sndPressCloseButton;

        [Header("默认的按钮点击音效")]
        public GameObject sndClickButton;
        [Header("默认的Close按钮点击音效")]
        public GameObject sndClickCloseButton;

        [Header("Tag Click Sound映射")]
        public TaggedSound[] sndTaggedClickButton;
        [Header("Tag Press Sound映射")]
        public TaggedSound[] sndTaggedPressButton;
        
        
        [Header("OpenView音效")]
        public GameObject sndOpenView;
        [Header("CloseView音效")]
        public GameObject sndCloseView;
        
        /// <summary>
        /// Null until the first lookup, then filled once from sndTaggedClickButton. Edits to that
        /// array after the first lookup are not seen by later lookups.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, TaggedSound> _taggedClickSndMap;
        private System.Collections.Generic.Dictionary<string, TaggedSound> _taggedPressSndMap;

        /// <summary>
        /// Returns null for a tag with no entry and for entries that were dropped while building
        /// the map. A null tag makes Dictionary.TryGetValue throw ArgumentNullException.
        /// </summary>
        public GameObject ClickSoundByTag(string tag)
        {
            LazyInitTaggedClickSnd();
            if (_taggedClickSndMap.TryGetValue(tag, out var snd))
            {
                return snd.snd;
            }

            return null;
        }
        
        public GameObject PressSoundByTag(string tag)
        {
            LazyInitTaggedPressSnd();
            if (_taggedPressSndMap.TryGetValue(tag, out var snd))
            {
                return snd.snd;
            }

            return null;
        }
        public static UIKitSettings defaultSetting
        {
            get
            {
                if (!_defaultLoaded)
                {
                    // Instantiate returns a copy, so field changes made at runtime land on that
                    // copy rather than on the loaded asset.
                    var asset = Resources.Load<UIKitSettings>("DLGUI/UIKitSettings");
                    if (null != asset)
                    {
                        _defaultSetting = Instantiate(asset);
                    }

                    // Set even when the asset is missing, which is what stops the load from being
                    // retried.
                    _defaultLoaded = true;
                }

                return _defaultSetting;
            }
        }
        
        
        
        

        private void LazyInitTaggedClickSnd()
        {
            if (_taggedClickSndMap == null)
            {
                _taggedClickSndMap = new System.Collections.Generic.Dictionary<string, TaggedSound>();
                if (sndTaggedClickButton != null)
                {
                    foreach (var sound in sndTaggedClickButton)
                    {
                        // Entries with an empty tag or no sound object are skipped, so lookups for
                        // them fall through to null.
                        if (!string.IsNullOrEmpty(sound.tag) && null != sound.snd)
                        {
                            // Uses indexer assignment, so a repeated tag does not throw; the last
                            // entry wins. For example, if two entries are tagged "close", the
                            // second one's sound is returned.
                            _taggedClickSndMap[sound.tag] = sound;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Follows the same rules as the click map (skip empty entries, last duplicate wins), but
        /// reads sndTaggedPressButton.
        /// </summary>
        private void LazyInitTaggedPressSnd()
        {
            if (_taggedPressSndMap == null)
            {
                _taggedPressSndMap = new System.Collections.Generic.Dictionary<string, TaggedSound>();
                if (sndTaggedPressButton != null)
                {
                    foreach (var sound in sndTaggedPressButton)
                    {
                        if (!string.IsNullOrEmpty(sound.tag) && null != sound.snd)
                        {
                            _taggedPressSndMap[sound.tag] = sound;
                        }
                    }
                }
            }
        }
    }
}
