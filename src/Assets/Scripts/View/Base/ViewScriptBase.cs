/*
 * Base component for UI views that moves each view through Initial, Opening, Opened, Closing and
 * Closed. Open and Close switch on the current state and start a coroutine. The coroutine calls
 * ViewWillOpen or ViewWillClose, waits for the end of the frame, then either plays the attached
 * ViewAnimationOpen or ViewAnimationClose with a finishing callback or finishes at once. Finishing
 * re-enables global interaction, sets the settled state, calls the matching Did hook and emits a
 * static signal. Start applies startBehaviour to views that nobody opened first.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using DORLABEX.Advertisement;
using DORLABEX.EventDispacher;
using DORLABEX.Logging;
using DORLABEX.UI;
using DORLABEX.UnityExtensions;
using DORLABEX.Util;
using UnityEngine;
using UnityEngine.UI;

namespace DORLABEX.View
{
    [DORLABEX.View.Attributes.ViewScript]
    [DisallowMultipleComponent]
    public abstract class ViewScriptBase : MonoBehaviour
    {
        private const string TAG = "ViewScriptBase";

        public enum StartBehaviour
        {
            [Aka("启动时打开(有动画)")] Open,

            [Aka("启动时打开(无动画), 例如常显UI")] OpenInstant,

            [Aka("启动时关闭")] Close,
        }

        /// <summary>
        /// Read only by Start, and only while the view is still Initial; a view opened by code
        /// before its Start runs ignores it.
        /// </summary>
        [Aka("启动模式", "#00ff00")] public StartBehaviour startBehaviour = StartBehaviour.Close;

        [Header("UI初始位置，根据不同位置，有不同的Open动画")] [Aka("")]
        public InitialPosition initialPosition = InitialPosition.MiddleCenter;

        public enum InitialPosition
        {
            [Aka("左上角")] TopLeft,
            [Aka("顶部中心")] TopCenter,
            [Aka("右上角")] TopRight,
            [Aka("左侧")] MiddleLeft,
            [Aka("中心")] MiddleCenter,
            [Aka("右侧")] MiddleRight,
            [Aka("左下角")] BottomLeft,
            [Aka("底部中心")] BottomCenter,
            [Aka("右下角")] BottomRight
        }

        [Header("UI关闭动画目标位置")] [Aka("")] public InitialPosition hidePosition = InitialPosition.BottomRight;

        public enum State
        {
            Initial,
            Opening,
            Opened,
            Closing,
            Closed,
            Destroying,
        }

        public class TransformState
        {
            public Vector3 localPosition;
            public Vector3 localScale;
            public Vector3 localRotation;
        }

        public enum CloseBehaviour
        {
            [Aka("关闭后隐藏")] Hide,
            [Aka("关闭后销毁")] Destroy
        }

        /// <summary>
        /// Shared by every view; each emits the view itself once an open or close transition has
        /// fully finished, not when it begins.
        /// </summary>
        public static LazySignal<ViewScriptBase> onViewOpened;
        public static LazySignal<ViewScriptBase> onViewClosed;

        [Header("标签，可以添加多个，用逗号分割，主要用于批处理")] public string rawTags;

        protected string[] _tagList;
        protected bool _tagsInited;

        public State viewState => _viewState;

        /// <summary>
        /// Parsed from rawTags once, on first read; later edits to rawTags are not picked up
        /// because _tagsInited stays true. Entries are trimmed and de-duplicated, so "a, b,,a"
        /// gives ["a", "b"]. Input made only of separators and spaces leaves null.
        /// </summary>
        public string[] tagList
        {
            get
            {
                if (!_tagsInited)
                {
                    if (!string.IsNullOrWhiteSpace(rawTags))
                    {
                        var keys = rawTags.Split(new[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries);
                        var tags = new List<string>();
                        foreach (var key in keys)
                        {
                            var tag = key.Trim();
                            if (!string.IsNullOrEmpty(tag) && !tags.Contains(tag))
                            {
                                tags.Add(tag);
                            }
                        }

                        if (tags.Count > 0)
                        {
                            _tagList = tags.ToArray();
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
        /// With Destroy, the GameObject is destroyed right after the close finishes, once
        /// ViewDidClose and onViewClosed have run.
        /// </summary>
        [Aka("关闭模式", "#00ff00")] public CloseBehaviour closeBehaviour;

        [Header("覆盖层(底板)，一般用于播放动画过程中屏蔽点击事件；或者实现点击空白区域关闭功能")]
        public GameObject overlay;

        [Header("点击空白区域关闭界面")] public bool closeOnClickOverlay;

        /// <summary>
        /// Filled in by PreViewLoad if left empty. In the Initial and Closed paths of Open it is
        /// kept inactive until the open animation starts or the open finishes without one.
        /// </summary>
        [Header("UI子节点容器")] public RectTransform container;

        [Header("首次启动时禁用子节点")] [System.Obsolete]
        public GameObject[] disableChildrenOnStart;

        protected State _viewState;

        protected Canvas _canvas;
        protected CanvasGroup _canvasGroup;
        protected GraphicRaycaster _graphicRaycaster;
        [System.Obsolete] protected RectTransform _nestedViewRoot;
        /// <summary>
        /// Handles of the running transition coroutines, kept so that reversing direction midway
        /// can stop the old one.
        /// </summary>
        protected Coroutine _viewOpenBehaviour;
        protected Coroutine _viewCloseBehaviour;

        [SerializeField] [Header("Open动画")] private ViewAnimationOpen _animOpenView;
        [SerializeField] [Header("Close动画")] private ViewAnimationClose _animCloseView;

        /// <summary>
        /// Builds a new array on every read and includes inactive buttons.
        /// </summary>
        public UIButtonProxy[] buttonChildren => GetComponentsInChildren<UIButtonProxy>(true);

        /// <summary>
        /// Climbs through nested canvases to the outermost one. GetComponentInParent includes the
        /// object itself, so each step restarts the search from the canvas's parent transform. The
        /// loop stops when no canvas lies above, and the result is null if the view has no canvas
        /// at all.
        /// </summary>
        public Canvas rootCanvas
        {
            get
            {
                var canvas = gameObject.GetComponentInParent<Canvas>();
                while (null != canvas && null != canvas.transform.parent)
                {
                    var parentCanvas = canvas.transform.parent.GetComponentInParent<Canvas>();
                    if (null == parentCanvas)
                    {
                        break;
                    }

                    canvas = parentCanvas;
                }

                return canvas;
            }
        }

        /// <summary>
        /// Falls back to a component on this GameObject when no reference is serialized; Unity's
        /// null check also treats a destroyed reference as missing. If none is found it stays null,
        /// and opens then finish without animation.
        /// </summary>
        public ViewAnimationOpen animOpenView
        {
            get
            {
                if (null == _animOpenView)
                {
                    _animOpenView = GetComponent<ViewAnimationOpen>();
                }

                return _animOpenView;
            }
        }

        public ViewAnimationClose animCloseView
        {
            get
            {
                if (null == _animCloseView)
                {
                    _animCloseView = GetComponent<ViewAnimationClose>();
                }

                return _animCloseView;
            }
        }

        /// <summary>
        /// Set from the Open and Close arguments with an as-cast, so any argument that is not a
        /// DynamicObject is stored as null.
        /// </summary>
        protected DynamicObject _argOpen;
        protected DynamicObject _argClose;

        /// <summary>
        /// These go through UIInteractionBlocker, so they affect all UI, not just this view.
        /// </summary>
        public static void EnableInteraction()
        {
            UIInteractionBlocker.Deactivate();
        }

        public static void DisableInteraction()
        {
            UIInteractionBlocker.Activate();
        }

        /// <summary>
        /// Runs once, on the first Open or in Start, after PreViewLoad has resolved container and
        /// overlay.
        /// </summary>
        public virtual void ViewDidLoad()
        {
        }

        /// <summary>
        /// Called at the start of the open coroutine, one end-of-frame wait before any animation
        /// begins.
        /// </summary>
        public virtual void ViewWillOpen()
        {
        }

        public virtual void ViewDidOpen()
        {
        }

        public virtual void ViewWillClose()
        {
        }

        public virtual void ViewDidClose()
        {
        }

        public virtual void OnButtonClicked(UIButtonProxy button)
        {
        }

        public virtual void OnRewardVideoShow(SimpleRewardVideoButton videoButton, ArgShowAd argShow,
            ArgLoadAd argLoad)
        {
        }

        public virtual void OnRewardVideoTimeout(SimpleRewardVideoButton videoButton, ArgShowAd argShow)
        {
        }

        public virtual void OnRewardVideoClosed(SimpleRewardVideoButton videoButton, bool rewardVerify,
            ArgShowAd argShow,
            ArgLoadAd argLoad)
        {
        }

        /// <summary>
        /// The view's state picks the path. Opening and Opened ignore the call, Initial loads the
        /// view first, Closing reverses a close in progress, and Closed reopens without loading
        /// again. _argOpen is overwritten before the switch, even when the call is ignored.
        /// </summary>
        public void Open(object args, bool ignoreAnimation)
        {
            _argOpen = args as DynamicObject;

            switch (_viewState)
            {
                default:
                    TLog.Error(TAG, "NotImplemented state! [" + name + "]");
                    break;
                case State.Opening:
                case State.Opened:
                    break;
                case State.Destroying:
                    TLog.Error(TAG, "Try to open a destroying view !! [" + name + "]");
                    break;
                case State.Initial:
                {
                    ResetInitialPosition();
                    PreViewLoad();
                    ViewDidLoad();

                    if (!gameObject.activeSelf)
                    {
                        gameObject.SetActive(true);
                    }

                    // 打开动画开始时,容器是隐藏的
                    if (container && container.gameObject.activeSelf)
                    {
                        container.gameObject.SetActive(false);
                    }

                    // The state must be Opening before the coroutine starts so that a Close
                    // arriving during the transition takes its Opening branch.
                    _viewState = State.Opening;
                    // Balanced by EnableInteraction in OpenBehaviourFinished, or in Close when the
                    // open is cut short.
                    DisableInteraction();
                    _viewOpenBehaviour = StartCoroutine(ViewOpenBehaviour(args, ignoreAnimation));
                    break;
                }
                case State.Closing:
                {
                    // Stopping both the coroutine and the animation keeps a pending
                    // CloseBehaviourFinished from later hiding or destroying the view that is now
                    // reopening.
                    StopCloseBehaviour();
                    StopCloseAnimation();
                    _viewState = State.Opening;
                    // This EnableInteraction stands in for the one the cut-short close would have
                    // made when finishing; the DisableInteraction after it belongs to the new
                    // open.
                    EnableInteraction();

                    DisableInteraction();
                    _viewOpenBehaviour = StartCoroutine(ViewOpenBehaviour(args, ignoreAnimation));
                    break;
                }
                case State.Closed:
                {
                    // Skips ResetInitialPosition, PreViewLoad and ViewDidLoad, which already ran
                    // on the first open or in Start.
                    _viewState = State.Opening;

                    if (!gameObject.activeSelf)
                    {
                        gameObject.SetActive(true);
                    }

                    // 打开动画开始时,容器是隐藏的
                    if (container && container.gameObject.activeSelf)
                    {
                        container.gameObject.SetActive(false);
                    }

                    DisableInteraction();
                    _viewOpenBehaviour = StartCoroutine(ViewOpenBehaviour(args, ignoreAnimation));
                    break;
                }
            }
        }

        public void Close()
        {
            Close(null, false);
        }

        /// <summary>
        /// Only Opened and Opening act; in Initial, Closing, Closed or Destroying the call does
        /// nothing except overwrite _argClose.
        /// </summary>
        public void Close(object args, bool ignoreAnimation)
        {
            _argClose = args as DynamicObject;

            switch (_viewState)
            {
                case State.Opened:
                {
                    _viewState = State.Closing;
                    ResetAnimationCloseTransform();
                    DisableInteraction();
                    _viewCloseBehaviour = StartCoroutine(ViewCloseBehaviour(args, ignoreAnimation));
                    break;
                }
                case State.Opening:
                {
                    // Mirrors the Closing branch of Open. The open animation and coroutine are
                    // stopped so OpenBehaviourFinished cannot later mark the view Opened, and the
                    // EnableInteraction stands in for the one that finish would have made.
                    StopOpenAnimation();
                    StopOpenBehaviour();
                    _viewState = State.Closing;
                    ResetAnimationCloseTransform();
                    EnableInteraction();

                    DisableInteraction();
                    _viewCloseBehaviour = StartCoroutine(ViewCloseBehaviour(args, ignoreAnimation));
                    break;
                }
            }
        }

        /// <summary>
        /// Looks up the registry by this view's scene name; the result is null if that scene has no
        /// live SceneScriptBase.
        /// </summary>
        public SceneScriptBase GetSceneScript()
        {
            return SceneScriptBase.GetSceneScript(gameObject.scene.name);
        }

        /// <summary>
        /// Also returns null when the scene script is not a T.
        /// </summary>
        public T GetSceneScript<T>() where T : SceneScriptBase
        {
            return GetSceneScript() as T;
        }


        /// <summary>
        /// Returns null when no child exists at Animations/&lt;name&gt; or that child has no
        /// DOTweenAnimation.
        /// </summary>
        private DOTweenAnimation GetDOTweenAnimation(string name)
        {
            var tran = transform.Find($"Animations/{name}");
            if (null != tran)
            {
                return tran.GetComponent<DOTweenAnimation>();
            }

            return null;
        }
        
        /// <summary>
        /// An override must make sure OpenBehaviourFinished runs eventually; until it does, the
        /// view stays Opening and interaction stays blocked. With the default ViewAnimationBase
        /// this happens one second after Play.
        /// </summary>
        protected virtual void StartOpenAnimation()
        {
            // 播放动画前,确保container启用
            if (container && !container.gameObject.activeSelf)
            {
                container.gameObject.SetActive(true);
            }

            var anim = animOpenView;
            if (null != anim)
            {
                anim.Play(OpenBehaviourFinished);
            }
        }

        /// <summary>
        /// Stop cancels the pending completion callback, so OpenBehaviourFinished is not called for
        /// this animation.
        /// </summary>
        protected virtual void StopOpenAnimation()
        {
            var anim = animOpenView;
            if (null != anim)
            {
                anim.Stop();
            }
        }

        protected virtual void StartCloseAnimation()
        {
            var anim = animCloseView;
            if (null != anim)
            {
                anim.Play(CloseBehaviourFinished);
            }
        }

        protected virtual void StopCloseAnimation()
        {
            var anim = animCloseView;
            if (null != anim)
            {
                anim.Stop();
            }
        }

        /// <summary>
        /// Assumes the view's transform is a RectTransform, and moves the view back to its anchor
        /// origin.
        /// </summary>
        protected virtual void ResetInitialPosition()
        {
            (transform as RectTransform).anchoredPosition3D = Vector3.zero;
        }

        /// <summary>
        /// Places the container 1000 units toward the chosen side or corner on each axis it names;
        /// for example, TopLeft gives (-1000, 1000) and MiddleCenter gives (0, 0). Requires
        /// container to be set.
        /// </summary>
        protected virtual void ResetAnimationOpenTransform()
        {
            switch (initialPosition)
            {
                case InitialPosition.TopLeft:
                    container.anchoredPosition = new Vector2(-1000, 1000);
                    break;
                case InitialPosition.TopCenter:
                    container.anchoredPosition = new Vector2(0, 1000);
                    break;
                case InitialPosition.TopRight:
                    container.anchoredPosition = new Vector2(1000, 1000);
                    break;
                case InitialPosition.MiddleLeft:
                    container.anchoredPosition = new Vector2(-1000, 0);
                    break;
                case InitialPosition.MiddleCenter:
                    container.anchoredPosition = new Vector2(0, 0);
                    break;
                case InitialPosition.MiddleRight:
                    container.anchoredPosition = new Vector2(1000, 0);
                    break;
                case InitialPosition.BottomLeft:
                    container.anchoredPosition = new Vector2(-1000, -1000);
                    break;
                case InitialPosition.BottomCenter:
                    container.anchoredPosition = new Vector2(0, -1000);
                    break;
                case InitialPosition.BottomRight:
                    container.anchoredPosition = new Vector2(1000, -1000);
                    break;
            }
        }

        protected virtual void ResetAnimationCloseTransform()
        {
        }

        /// <summary>
        /// Resolves references left empty in the Inspector: container from a child named Content,
        /// else Container, and overlay from a child named Overlay. With closeOnClickOverlay set,
        /// the overlay is created if still missing, activated, and given an enabled UIOverlay.
        /// Otherwise an existing UIOverlay is disabled and the overlay object itself is left as it
        /// is.
        /// </summary>
        protected virtual void PreViewLoad()
        {
            if (null == container)
            {
                var tran = transform.Find("Content");
                if (null != tran)
                {
                    container = tran.transform as RectTransform;
                }
                else
                {
                    tran = transform.Find("Container");
                    if (null != tran)
                    {
                        container = tran.transform as RectTransform;
                    }
                }
            }

            if (null == overlay)
            {
                var tran = transform.Find("Overlay");
                if (null != tran)
                {
                    overlay = tran.gameObject;
                }
            }

            if (closeOnClickOverlay)
            {
                if (null == overlay)
                {
                    // Builds a default UI panel, which the next lines stretch over the whole view.
                    var panel = DefaultControls.CreatePanel(new DefaultControls.Resources());
                    var rect = panel.transform as RectTransform;
                    rect.SetAnchor(UnityEngineExtensions.AnchorPresets.StretchAll);
                    rect.SetParent(transform, false);
                    // UI draws siblings in order, so as first sibling the overlay sits behind the
                    // view's other children.
                    rect.SetAsFirstSibling();
                    rect.anchoredPosition = Vector2.zero;

                    overlay = panel;
                    overlay.name = "Overlay";
                }
                else
                {
                    if (!overlay.activeSelf)
                    {
                        overlay.SetActive(true);
                    }
                }

                var overlayButton = overlay.GetComponent<UIOverlay>();
                if (null == overlayButton)
                {
                    overlay.AddComponent<UIOverlay>();
                }
                else
                {
                    if (!overlayButton.enabled)
                    {
                        overlayButton.enabled = true;
                    }
                }
            }
            else if (null != overlay)
            {
                var overlayButton = overlay.GetComponent<UIOverlay>();
                if (null != overlayButton)
                {
                    if (overlayButton.enabled)
                    {
                        overlayButton.enabled = false;
                    }
                }
            }
        }

        /// <summary>
        /// The end-of-frame wait gives ViewWillOpen's changes one frame end before anything plays.
        /// The animation is skipped when ignoreAnimation is set or no ViewAnimationOpen is found;
        /// the container is then enabled here, because StartOpenAnimation is not called.
        /// </summary>
        private IEnumerator ViewOpenBehaviour(object args, bool ignoreAnimation)
        {
            ViewWillOpen();
            yield return new WaitForEndOfFrame();

            var anim = animOpenView;
            if (!ignoreAnimation && null != anim)
            {
                StartOpenAnimation();
            }
            else
            {
                // 播放动画前,确保container启用
                if (container && !container.gameObject.activeSelf)
                {
                    container.gameObject.SetActive(true);
                }

                OpenBehaviourFinished();
            }
        }

        /// <summary>
        /// The state is Opened before ViewDidOpen and the signal run, so a Close made from them
        /// takes the Opened branch.
        /// </summary>
        private void OpenBehaviourFinished()
        {
            EnableInteraction();
            _viewState = State.Opened;
            ViewDidOpen();
            onViewOpened.Emit(this);
        }

        private void StopOpenBehaviour()
        {
            if (null != _viewOpenBehaviour)
            {
                StopCoroutine(_viewOpenBehaviour);
                _viewOpenBehaviour = null;
            }
        }

        private IEnumerator ViewCloseBehaviour(object args, bool ignoreAnimation)
        {
            ViewWillClose();
            yield return new WaitForEndOfFrame();

            var anim = animCloseView;
            if (!ignoreAnimation && null != anim)
            {
                StartCloseAnimation();
            }
            else
            {
                CloseBehaviourFinished();
            }
        }

        /// <summary>
        /// The GameObject is deactivated before ViewDidClose, so that hook runs on an inactive
        /// object, where Unity will not start coroutines. Destroy takes effect at the end of the
        /// frame, after the hook and the signal.
        /// </summary>
        private void CloseBehaviourFinished()
        {
            EnableInteraction();
            _viewState = State.Closed;
            gameObject.SetActive(false);
            if (null != _canvas)
            {
                _canvas.enabled = false;
            }

            if (null != _canvasGroup)
            {
                _canvasGroup.enabled = false;
            }

            ViewDidClose();
            onViewClosed.Emit(this);
            if (closeBehaviour == CloseBehaviour.Destroy)
            {
                Destroy(gameObject);
            }
        }

        private void StopCloseBehaviour()
        {
            if (null != _viewCloseBehaviour)
            {
                StopCoroutine(_viewCloseBehaviour);
                _viewCloseBehaviour = null;
            }
        }

        protected virtual void OnEnable()
        {
        }

        /// <summary>
        /// Start runs only once the object is first active. A view that begins inactive and is
        /// opened by code arrives here with its state already past Initial and skips this block.
        /// </summary>
        protected virtual void Start()
        {
            if (_viewState == State.Initial)
            {
                ResetInitialPosition();
                PreViewLoad();
                ViewDidLoad();

                // Closed views are deactivated at once; a later Open takes the Closed branch and
                // does not run the load hooks again.
                if (startBehaviour == StartBehaviour.Close)
                {
                    _viewState = State.Closed;
                    if (gameObject.activeSelf)
                    {
                        gameObject.SetActive(false);
                    }
                }
                else
                {
                    if (!gameObject.activeSelf)
                    {
                        gameObject.SetActive(true);
                    }

                    _viewState = State.Opening;
                    // OpenInstant maps to ignoreAnimation, while Open plays the animation if a
                    // ViewAnimationOpen exists.
                    _viewOpenBehaviour = StartCoroutine(ViewOpenBehaviour(null, startBehaviour == StartBehaviour.OpenInstant));
                }
            }
        }

        protected virtual void OnDisable()
        {
        }

        protected virtual void OnDestroy()
        {
        }
    }
}
