/*
 * Wraps the sibling Unity Button so that clicks and presses pass through layered lock counters
 * before a sound plays and listeners are called. Two sets of three StateRLock counters gate the
 * button: a lazily built static totalControl that every proxy shares, and a per-instance
 * individControl. Changes to those locks lead to UpdateButtonState, which writes the Button's
 * interactable and enabled flags. Global lock changes reach each proxy through the static
 * onButtonsInteractDisabled and onButtonsDisabled signals, which a proxy joins in Start and in
 * each later OnEnable, and leaves in OnDisable and OnDestroy. A click runs OnClicked, then
 * SoundOnClick, then PerformOnClick, and ChangeState selects which sibling UIButtonState component
 * is enabled.
 */
using System;
using System.Collections.Generic;
using DORLABEX.EventDispacher;
using DORLABEX.Util;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DORLABEX.View;
using DORLABEX.Logging;

namespace DORLABEX.UI
{
    [ExecuteAlways]
    [RequireComponent(typeof(Button))]
    public sealed class UIButtonProxy : MonoBehaviour, UnityEngine.EventSystems.IPointerDownHandler
    {
        /// <summary>
        /// A re-entrant counter lock in which each Do is paired with an Undo, and the callback
        /// fires only on edges: when the level goes from 0 to 1, or falls back to 0. Example: Do,
        /// Do, Undo, Undo calls onChanged twice, once on the first Do and once on the last Undo.
        /// </summary>
        public class StateRLock
        {
            int _level = 0;
            /// <summary>
            /// This callback is null for locks built with the parameterless constructor, and every
            /// call uses ?. so such a lock only counts.
            /// </summary>
            Action _onChanged;

            public bool granted
            {
                get
                {
                    return _level > 0;
                }
            }

            public int level
            {
                get
                {
                    return _level;
                }
            }

            public StateRLock(Action onChanged)
            {
                _onChanged = onChanged;
            }

            public StateRLock() { }

            public void Do()
            {
                // The level is read before the increment so that only the 0 to 1 transition
                // notifies.
                var isInit = (_level == 0);
                _level += 1;
                if (isInit)
                {
                    _onChanged?.Invoke();
                }
            }

            public void Undo()
            {
                // An unmatched Undo at level 0 drops to -1, is clamped back to 0, and fires
                // nothing because isNotInit was false.
                var isNotInit = (_level > 0);
                _level -= 1;
                if (_level < 0)
                {
                    _level = 0;
                }

                if (isNotInit && (_level == 0))
                {
                    _onChanged?.Invoke();
                }
            }

            /// <summary>
            /// Clears every outstanding Do at once and notifies a single time; at level 0 it does
            /// nothing.
            /// </summary>
            public void UndoAll()
            {
                if (_level > 0)
                {
                    _level = 0;
                    _onChanged?.Invoke();
                }
            }
        }

        /// <summary>
        /// Three independent locks. ignoreOnClick suppresses click dispatch and the press sound,
        /// dontInteract drives Button.interactable, and deactivate drives Button.enabled.
        /// </summary>
        public class ButtonControls
        {
            public StateRLock ignoreOnClick;
            public StateRLock dontInteract;
            public StateRLock deactivate;
        }

        static ButtonControls _totalControl = null;
        /// <summary>
        /// The global lock set is created on first access. Its ignoreOnClick lock has no callback,
        /// so toggling it changes no Button state; OnClicked and OnPointerDown read it when the
        /// event arrives. The other two locks emit static signals on their edges, and each started,
        /// enabled proxy answers by recomputing its own state.
        /// </summary>
        public static ButtonControls totalControl
        {
            get
            {
                if (_totalControl == null)
                {
                    _totalControl = new ButtonControls();
                    _totalControl.ignoreOnClick = new StateRLock();
                    _totalControl.dontInteract = new StateRLock(delegate
                        {
                            UIButtonProxy.onButtonsInteractDisabled.Emit();
                        }
                    );
                    _totalControl.deactivate = new StateRLock(delegate
                        {
                            UIButtonProxy.onButtonsDisabled.Emit();
                        }
                    );
                }
                return _totalControl;
            }
        }

        /// <summary>
        /// Carries the clicked proxy and its onClickEvent string, and is emitted only when that
        /// string is not blank.
        /// </summary>
        public static LazySignal<UIButtonProxy, string> onAnyButtonClicked = new LazySignal<UIButtonProxy, string>();
        public static LazySignal onButtonsInteractDisabled = new LazySignal();
        public static LazySignal onButtonsDisabled = new LazySignal();

        [SerializeField]
        private Button _button;
        
        [Header("标签，可以添加多个，用逗号分割，主要用于批处理")]
        public string rawTags;
        /// <summary>
        /// These fields cache tagList. Parsing happens once, so edits to rawTags made after the
        /// first access are not seen.
        /// </summary>
        private string[] _tagList = null;
        private bool _tagsInited = false;
        
        [Header("哑按钮, 永不播放音效")]
        public bool isDumb = false;
        [Aka("音效模式")]
        public SoundMode soundMode = SoundMode.PressedAndClicked;
        [Header("定制按压音效, 否则使用全局音效")]
        public GameObject customPressSound;
        [Header("定制点击音效, 否则使用全局音效")]
        public GameObject customClickSound;
        [Header("点击时广播事件, UIButtonProxy.onAnyButtonClicked")]
        public string onClickEvent;
        [Header("点击事件(场景拖拽式)")]
        public UnityEvent onClickAction;
        
        /// <summary>
        /// Set in Start. Until then OnEnable, OnDisable and OnDestroy skip signal subscription, so
        /// Start performs the first subscription.
        /// </summary>
        bool _started = false;
        /// <summary>
        /// These signals are returned by ref through onClick and onClicked, so callers act on the
        /// stored fields themselves.
        /// </summary>
        LazySignal _onClick;
        LazySignal<UIButtonProxy> _onClicked;

        /// <summary>
        /// Filled on the first parentView access. Unity's overloaded == makes a destroyed view read
        /// as null, so it is looked up again.
        /// </summary>
        ViewScriptBase _parentView = null;
        /// <summary>
        /// Built on first access. Each lock's callback leads to UpdateButtonState, so any edge
        /// recomputes this button at once.
        /// </summary>
        ButtonControls _individControl = null;

        [NonSerialized]
        bool _alwaysOnClick = false;
        [NonSerialized]
        bool _alwaysActivate = false;

        public ref LazySignal onClick
        {
            get
            {
                return ref _onClick;
            }
        }

        public ref LazySignal<UIButtonProxy> onClicked
        {
            get
            {
                return ref _onClicked;
            }
        }

        public ViewScriptBase parentView
        {
            get
            {
                if (null == _parentView)
                {
                    _parentView = GetComponentInParent<ViewScriptBase>();
                }

                return _parentView;
            }
        }

        public ButtonControls individControl
        {
            get
            {
                if (_individControl == null)
                {
                    _individControl = new ButtonControls();
                    _individControl.ignoreOnClick = new StateRLock(PerformDisableOnClick);
                    _individControl.dontInteract = new StateRLock(PerformInteractable);
                    _individControl.deactivate = new StateRLock(PerformDisable);
                }
                return _individControl;
            }
        }

        /// <summary>
        /// Exempts this button only from the global ignoreOnClick lock; its own
        /// individControl.ignoreOnClick still blocks clicks.
        /// </summary>
        public bool alwaysOnClick
        {
            get
            {
                return _alwaysOnClick;
            }

            set
            {
                if (value != _alwaysOnClick)
                {
                    _alwaysOnClick = value;
                    UpdateButtonState();
                }
            }
        }

        /// <summary>
        /// Exempts this button only from the global deactivate lock. Global dontInteract and its
        /// own deactivate lock still apply.
        /// </summary>
        public bool alwaysActivate
        {
            get
            {
                return _alwaysActivate;
            }

            set
            {
                if (value != _alwaysActivate)
                {
                    _alwaysActivate = value;
                    UpdateButtonState();
                }
            }
        }

        public Button button
        {
            // Falls back to GetComponent when the serialized reference is unset or destroyed;
            // RequireComponent ensures a Button exists on the object.
            get
            {
                if (null == _button)
                {
                    _button = GetComponent<Button>();
                }

                return _button;
            }
        }


        /// <summary>
        /// 字符串标签列表, 访问时会被系统自动裁剪并转化为数组
        /// </summary>
        public string[] tagList
        {
            get
            {
                // Example: rawTags " a, b,,a ,  " splits into " a", " b", "a ", "  ", which trim
                // to "a", "b", "a", "". Duplicates and blanks are dropped, leaving ["a","b"].
                // Blank rawTags, or a list with no usable tag, yields null rather than an empty
                // array.
                if (!_tagsInited)
                {
                    if(!string.IsNullOrWhiteSpace(rawTags))
                    {
                        var tagArray = rawTags.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                        var ls = new List<string>();
                        foreach(var rawTag in tagArray)
                        {
                            var tag = rawTag.Trim();
                            if(!string.IsNullOrEmpty(tag) && !ls.Contains(tag))
                            {
                                ls.Add(tag);
                            }
                        }
                        if(ls.Count > 0)
                        {
                            _tagList = ls.ToArray();
                        }
                        else
                        {
                            _tagList = null;
                        }
                    }

                    _tagsInited = true;
                }

                return _tagList;
            }
        }


        /// <summary>
        /// The deprecated static helpers below all act on the shared totalControl.ignoreOnClick
        /// counter. Each Disable call adds a level that a matching Enable call must remove, and the
        /// Force variants clear every level at once.
        /// </summary>
        [Obsolete("接口改名，使用DisableButtonsOnClick")]
        public static void DisableInteraction()
        {
            totalControl.ignoreOnClick.Do();
        }
        
        [Obsolete("接口改名，使用EnableButtonsOnClick")]
        public static void EnableInteraction()
        {
            totalControl.ignoreOnClick.Undo();
        }

        [Obsolete("接口改名，使用ForceEnableButtonsOnClick")]
        public static void ForceEnableInteraction()
        {
            totalControl.ignoreOnClick.UndoAll();
        }

        [Obsolete("接口即将移除，使用totalControl.ignoreOnClick.Do取代")]
        public static void DisableButtonsOnClick()
        {
            totalControl.ignoreOnClick.Do();
        }

        [Obsolete("接口即将移除，使用totalControl.ignoreOnClick.Do取代")]
        public static void DisableButtonsOnClick(UIButtonProxy[] excluded)
        {
            totalControl.ignoreOnClick.Do();
        }

        [Obsolete("接口即将移除，使用totalControl.ignoreOnClick.Undo取代")]
        public static void EnableButtonsOnClick()
        {
            totalControl.ignoreOnClick.Undo();
        }

        [Obsolete("接口即将移除，使用totalControl.ignoreOnClick.UndoAll取代")]
        public static void ForceEnableButtonsOnClick()
        {
            totalControl.ignoreOnClick.UndoAll();
        }

        /// <summary>
        /// Picks which of SoundPress (pointer down) and SoundOnClick (click) may play; isDumb
        /// silences both.
        /// </summary>
        public enum SoundMode
        {
            [Aka("按下")]
            Pressed,
            [Aka("点击")]
            Clicked,
            [Aka("点击+按下")]
            PressedAndClicked,
        }

        // for UIButtonState
        Dictionary<string, UIButtonState> _stateMap = null;

        /// <summary>
        /// Enabling a UIButtonState after its Start is what applies it, so switching the enabled
        /// flags switches the state. Unknown ids are ignored, and asking for the state that is
        /// already enabled returns without toggling anything.
        /// </summary>
        public void ChangeState(string newStateId)
        {
            LazyInitStateMap();
            if(_stateMap.TryGetValue(newStateId, out var newTargetState))
            {
                UIButtonState oldState = null;
                // Only the first enabled state is taken. The map setup disables every state, and
                // this method enables one at a time.
                foreach(var pair in _stateMap)
                {
                    if(pair.Value.enabled)
                    {
                        oldState = pair.Value;
                        break;
                    }
                }

                if(null != oldState)
                {
                    if(oldState.stateId == newStateId)
                    {
                        return;
                    }

                    oldState.enabled = false;
                }

                if(!newTargetState.enabled)
                {
                    newTargetState.enabled = true;
                }
            }
        }

        /// <summary>
        /// Built once from the UIButtonState components on this object, keyed by stateId; a
        /// duplicate id keeps the last component. Every state is disabled here, so none is active
        /// until ChangeState picks one.
        /// </summary>
        void LazyInitStateMap()
        {
            if(null != _stateMap)
            {
                return;
            }

            _stateMap = new Dictionary<string, UIButtonState>();

            var states = GetComponents<UIButtonState>();
            if (null != states)
            {
                foreach (var state in states)
                {
                    _stateMap[state.stateId] = state;
                    state.enabled = false;
                }
            }
        }

        // for button 

        void OnClicked()
        {
            // The global ignore lock is waived when alwaysOnClick is set, but the individual lock
            // is not. A blocked click gets neither a sound nor a dispatch.
            if ((_totalControl != null) && 
                (_totalControl.ignoreOnClick != null) && 
                (_totalControl.ignoreOnClick.granted) && 
                (_alwaysOnClick == false))
            {
                return;
            }

            if ((_individControl != null) && 
                (_individControl.ignoreOnClick != null) && 
                (_individControl.ignoreOnClick.granted))
            {
                return;
            }

            SoundOnClick();
            PerformOnClick();
        }

        /// <summary>
        /// Dispatch runs in a fixed order: onClick, onClicked, the inspector UnityEvent, the global
        /// broadcast, then the parent view. UICloseButton's handler is part of onClick, so it comes
        /// before the later steps.
        /// </summary>
        void PerformOnClick()
        {
            _onClick.Emit();
            _onClicked.Emit(this);

            if(null != onClickAction)
            {
                onClickAction.Invoke();
            }

            if(!string.IsNullOrWhiteSpace(onClickEvent))
            {
                onAnyButtonClicked.Emit(this, onClickEvent);
            }

            var parent = parentView;
            if(null != parent)
            {
                parent.OnButtonClicked(this);
            }
        }

        void SoundOnClick()
        {
            if(isDumb)
            {
                return;
            }

            if (!(soundMode == SoundMode.Clicked || soundMode == SoundMode.PressedAndClicked))
            {
                return;
            }

            // When customClickSound is assigned in the inspector, every UIKitSettings lookup below
            // is skipped.
            var sndSource = customClickSound;
            if(null == sndSource)
            {
                var uiKitInstance = DORLABEX.UI.UIKitSettings.defaultSetting;
                if(null != uiKitInstance)
                {
                    // 优化需求公布前，请不要调整sound优先级
                    // 1，先判断组件上有没有定制音效 （未实现）
                    // 2，判断有没有关闭按钮的tag
                    if (gameObject.TryGetComponent<DORLABEX.UI.UICloseButton>(out var _))
                    {
                        sndSource = uiKitInstance.sndClickCloseButton;
                    }

                    // 3，遍历非关闭的tag，如果找到了匹配音效就结束
                    if (null == sndSource)
                    {
                        // Tags are tried in rawTags order with duplicates removed, and the first
                        // tag that has a sound wins.
                        var tagList = this.tagList;
                        if(tagList != null)
                        {
                            foreach(var tag in tagList)
                            {
                                sndSource = uiKitInstance.ClickSoundByTag(tag);
                                if(null != sndSource)
                                {
                                    break;
                                }
                            }
                        }
                    }

                    // 4，使用通用点击音效
                    if (null == sndSource)
                    {
                        sndSource = uiKitInstance.sndClickButton;
                    }
                }
                else
                {
                    SLog.Error("null UIKitSettings!");
                }
            }

            if (null != sndSource)
            {
                var ac = sndSource.GetComponent<AudioSource>();
                if(null != ac)
                {
                    // The spawned copy is destroyed after the clip length read from the prefab's
                    // own AudioSource. A prefab without an AudioSource is never spawned and only
                    // logs.
                    Destroy(Instantiate(sndSource), ac.clip.length);
                }
                else
                {
                    SLog.Error("Invalid audio prefab!");
                }
            }
        }

        /// <summary>
        /// Mirrors SoundOnClick with the press fields (customPressSound, sndPressCloseButton,
        /// PressSoundByTag, sndPressButton). It is reached only from OnPointerDown, after every
        /// lock check there passes.
        /// </summary>
        void SoundPress()
        {
            if (isDumb)
            {
                return;
            }

            if (!(soundMode == SoundMode.Pressed || soundMode == SoundMode.PressedAndClicked))
            {
                return;
            }

            var sndSource = customPressSound;
            if(null == sndSource)
            {
                var uiKitInstance = DORLABEX.UI.UIKitSettings.defaultSetting;
                if(null != uiKitInstance)
                {
                    // 优化需求公布前，请不要调整sound优先级
                    // 1，先判断组件上有没有定制音效 （未实现）
                    // 2，判断有没有关闭按钮的tag
                    if (gameObject.TryGetComponent<DORLABEX.UI.UICloseButton>(out var _))
                    {
                        sndSource = uiKitInstance.sndPressCloseButton;
                    }

                    // 3，遍历非关闭的tag，如果找到了匹配音效就结束
                    if (null == sndSource)
                    {
                        var tagList = this.tagList;
                        if (tagList != null)
                        {
                            foreach (var tag in tagList)
                            {
                                sndSource = uiKitInstance.PressSoundByTag(tag);
                                if(null != sndSource)
                                {
                                    break;
                                }
                            }
                        }
                    }

                    // 4，使用通用按压音效
                    if (null == sndSource)
                    {
                        sndSource = uiKitInstance.sndPressButton;
                    }
                }
                else
                {
                    SLog.Error("null UIKitSettings!");
                }
            }

            if (null != sndSource)
            {
                var ac = sndSource.GetComponent<AudioSource>();
                if(null != ac)
                {
                    Destroy(Instantiate(sndSource), ac.clip.length);
                }
                else
                {
                    SLog.Error("Invalid audio prefab!");
                }
            }
        }

        /// <summary>
        /// Recomputes both Button flags from the two lock sets. Inactive objects are skipped, and
        /// OnEnable recomputes once they return. Example: global deactivate at level 2 with
        /// alwaysActivate true and individual deactivate at 0 leaves the Button enabled, while
        /// global dontInteract has no exemption.
        /// </summary>
        void UpdateButtonState()
        {
            if (!gameObject.activeInHierarchy)
            {
                return;
            }

            bool nextInteractable = true; 
            if (_totalControl != null &&
                _totalControl.dontInteract.granted
            )
            {
                nextInteractable = false;
            }
            else if(_individControl != null && 
                _individControl.dontInteract.granted
            )
            {
                nextInteractable = false;
            }
           
            if (button.interactable != nextInteractable)
            {
                button.interactable = nextInteractable;
            }

            bool nextEnable = true;
            if (_totalControl != null &&
                _totalControl.deactivate.granted &&
                !_alwaysActivate
            )
            {
                nextEnable = false;
            }
            else if (_individControl != null &&
                _individControl.deactivate.granted
            )
            {
                nextEnable = false;
            }

            if (button.enabled != nextEnable)
            {
                button.enabled = nextEnable;
            }
        }

        /// <summary>
        /// These are the callbacks given to individControl's locks.
        /// </summary>
        void PerformDisableOnClick() => UpdateButtonState();
        void PerformInteractable() => UpdateButtonState();
        void PerformDisable() => UpdateButtonState();

        /// <summary>
        /// These handle the static global signals, and each one simply recomputes this button
        /// whichever lock changed.
        /// </summary>
        void HandleButtonsInteractable() => UpdateButtonState();
        void HandleButtonsDisabled() => UpdateButtonState();

        /// <summary>
        /// Unity calls the first OnEnable before Start, so this guard keeps Start's subscription
        /// from being doubled. A later re-enable resubscribes after OnDisable's removal and
        /// recomputes the flags, because the signals were missed while disabled.
        /// </summary>
        void OnEnable()
        {
            // ! do not update before `Start()`!
            if (_started)
            {
                UpdateButtonState();

                onButtonsInteractDisabled.Add(HandleButtonsInteractable);
                onButtonsDisabled.Add(HandleButtonsDisabled);
            }
        }

        void OnDisable()
        {
            // ! do not update before `Start()`!
            if (_started)
            {
                onButtonsInteractDisabled.Remove(HandleButtonsInteractable);
                onButtonsDisabled.Remove(HandleButtonsDisabled);
            }
        }

        void Start()
        {
           _started = true;
            
            // btn init
            var btn = button;
            if (null != btn)
            {
                // Start runs once per component, so OnClicked is added to Button.onClick only
                // once.
                btn.onClick.AddListener(OnClicked);
            }
            else
            {
              SLog.Error("null button");
            }
            UpdateButtonState();

            onButtonsInteractDisabled.Add(HandleButtonsInteractable);
            onButtonsDisabled.Add(HandleButtonsDisabled);
        }

        void OnDestroy()
        {
            if (_started)
            {
                onButtonsInteractDisabled.Remove(HandleButtonsInteractable);
                onButtonsDisabled.Remove(HandleButtonsDisabled);
            }
        }

        /// <summary>
        /// Plays only the press sound; click dispatch comes later through Button.onClick. The
        /// checks below follow the same waivers as OnClicked, where alwaysOnClick and
        /// alwaysActivate lift only the global ignore and deactivate locks. They also block the
        /// sound while any dontInteract or deactivate lock is held.
        /// </summary>
        public void OnPointerDown(UnityEngine.EventSystems.PointerEventData eventData)
        {
            if ((_totalControl != null) && 
                (_totalControl.ignoreOnClick != null) && 
                (_totalControl.ignoreOnClick.granted) && 
                (_alwaysOnClick == false))
            {
                return;
            }

            if ((_individControl != null) && 
                (_individControl.ignoreOnClick != null) && 
                (_individControl.ignoreOnClick.granted))
            {
                return;
            }

            if ((_totalControl != null) && 
                (_totalControl.dontInteract != null) && 
                (_totalControl.dontInteract.granted))
            {
                return;
            }

            if ((_individControl != null) && 
                (_individControl.dontInteract != null) && 
                (_individControl.dontInteract.granted))
            {
                return;
            }

            if ((_totalControl != null) && 
                (_totalControl.deactivate != null) && 
                (_totalControl.deactivate.granted) && 
                (_alwaysActivate == false))
            {
                return;
            }

            if ((_individControl != null) && 
                (_individControl.deactivate != null) && 
                (_individControl.deactivate.granted))
            {
                return;
            }

            SoundPress();
        }
    }
}
