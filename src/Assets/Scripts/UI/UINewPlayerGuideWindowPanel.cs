/*
 * Drives a step-by-step guide overlay that points the player at one control at a time. Initialize
 * caches the main and UI cameras and this panel's RectTransform, and initializes the finger, mask,
 * tip and continue-button parts. It also calls totalControl.deactivate.Do() and
 * TouchRayReceiver.SetAllDisabled(true), which Hide later undoes. The Show methods place the parts
 * in one of three ways: from raw panel coordinates, from a UI transform mapped into this panel's
 * local space, or from a world position projected through both cameras. The finger methods arm a
 * one-shot click handler on the targeted control, and two coroutines can make the mask or the tips
 * follow a world object each frame.
 */
using System;
using System.Collections;
using DORLABEX.UI;
using DORLABEX.View;
using JalriDor.Games;
using JalriDor.NewPlayerGuides;
using UnityEngine;

namespace ChefOfJalriDor.UI
{
    [DisallowMultipleComponent]
    public class UINewPlayerGuideWindowPanel : ViewScriptBase
    {
        #region Module private fields
        private const string TAG = nameof(UINewPlayerGuideWindowPanel);


        #endregion Module private fields

        #region Serialize Fields
        public GuideFinger guideFinger;
        public GuideMaskPanel guideMaskPanel;
        public GuideDescTips guideDescTips;
        public GuideContinueButton guideContinueButton;
        #endregion Serialize Fields

        #region Private Fields
        /// <summary>
        /// These are set in Initialize. Every With3D method and both coroutines depend on them, so
        /// Initialize must run before any of those.
        /// </summary>
        private Camera cameraMain;
        private Camera cameraUI;

        /// <summary>
        /// Handles of the running follow coroutines, or null when none is running. Each handle is
        /// cleared both when the coroutine is stopped from outside and when its loop ends on its
        /// own.
        /// </summary>
        private Coroutine coroutineCircleMask;
        private Coroutine coroutineTips;

        private RectTransform rectTransform;
        #endregion Private Fields

        #region Reference Members

        ///<summary>
        /// Auto Bind Component: [UnityEngine.RectTransform] name:"ButtonFullScreen"
        ///</summary>
        [SerializeField] protected DORLABEX.UI.UIButtonProxy _refButtonFullScreen;

        #endregion Reference Members

        #region Methods

        /// <summary>
        /// Maps a position into this panel's local space using transforms only. Unlike
        /// WorldConvertToUIPosition, no camera is involved.
        /// </summary>
        private Vector3 ConvertPosition(Vector3 worldPosition)
        {
            return transform.InverseTransformPoint(worldPosition);
        }

        /// <summary>
        /// Arms a one-shot handler. On the first click it clears the proxy's alwaysActivate flag,
        /// unregisters itself, calls totalControl.deactivate.UndoAll and then invokes the caller's
        /// callback. With a null proxy nothing is registered, so the callback is never invoked.
        /// </summary>
        private void OnButtonListenerFactory(UIButtonProxy uIButtonProxy, Action onClick)
        {
            if (uIButtonProxy != null)
            {
                uIButtonProxy.onClick.Add(OnClickHandler, 1001);
            }

            void OnClickHandler()
            {
                uIButtonProxy.alwaysActivate = false;
                uIButtonProxy.onClick.Remove(OnClickHandler);
                UIButtonProxy.totalControl.deactivate.UndoAll();
                onClick?.Invoke();
            }
        }

        /// <summary>
        /// Uses the same one-shot pattern for a touch receiver. The handler only unregisters itself
        /// and invokes the callback; it changes no enabled or disabled state.
        /// </summary>
        private void OnReceiverListenerFactory(TouchRayReceiver touchRayReceiver, Action onClick)
        {
            if (touchRayReceiver != null)
            {
                touchRayReceiver.onClick.AddListener(OnClickHandler);
            }

            void OnClickHandler()
            {
                touchRayReceiver.onClick.RemoveListener(OnClickHandler);
                onClick?.Invoke();
            }
        }

        /// <summary>
        /// Projects the world point to screen space with the main camera, then into this panel's
        /// rectangle as seen by the UI camera. The result is false when the screen point cannot be
        /// mapped onto the rectangle's plane. The coroutines stop on that result, while the
        /// one-shot With3D methods do not check it.
        /// </summary>
        private bool WorldConvertToUIPosition(Vector3 position, out Vector2 uiPos)
        {
            var screenPos = RectTransformUtility.WorldToScreenPoint(cameraMain, position);
            return RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, screenPos, cameraUI, out uiPos);
        }
        #endregion Methods

        #region Public Method
        public void Initialize()
        {
            cameraMain = Camera.main;
            // Finds the UI camera by tag. The scene therefore needs an object with this tag that
            // carries a Camera component.
            cameraUI = GameObject.FindGameObjectWithTag("UICamera").GetComponent<Camera>();
            rectTransform = gameObject.GetComponent<RectTransform>();

            
            guideFinger.Initialize();
            guideMaskPanel.Initialize();
            guideDescTips.Initialize();
            guideContinueButton.Initialize();

            // Puts the whole UI into the state that Hide reverses with UndoAll and
            // SetAllDisabled(false). The finger methods then single out one target at a time.
            UIButtonProxy.totalControl.deactivate.Do();
            TouchRayReceiver.SetAllDisabled(true);
        }

        public void Hide()
        {
            // Both follow coroutines are stopped first so that neither can re-show the mask or
            // tips in a later frame after the parts are hidden.
            UnbindingMaskCircleWith3D();
            UnbindingTipsWith3D();

            guideFinger.Hide();
            guideMaskPanel.Hide();
            guideDescTips.Hide();
            guideContinueButton.Hide();
            UIButtonProxy.totalControl.deactivate.UndoAll();
            TouchRayReceiver.SetAllDisabled(false);
            Close();
        }

        public void ShowRectMask(float x, float y, float width, float height)
        {
            guideMaskPanel.ShowWithRect(x, y, width, height);
        }

        public void ShowRectMask(Transform target, float width, float height)
        {
            var position = ConvertPosition(target.position);
            ShowRectMask(position.x, position.y, width, height);
        }

        /// <summary>
        /// 世界坐标转成UI坐标之后显示
        /// </summary>
        public void ShowRectMaskWith3D(Transform target, float width, float height)
        {
            WorldConvertToUIPosition(target.position, out var pos);
            ShowRectMask(pos.x, pos.y, width, height);
        }

        public void ShowTips(float x, float y, string content, Action onFinish = null)
        {
            guideDescTips.Show(x, y, content, onFinish);
        }

        public void ShowTips(Transform target, string content, Action onFinish = null)
        {
            var position = ConvertPosition(target.position);
            // Passes the position as a vector through a different Show overload than the
            // coordinate version above.
            guideDescTips.Show(content, position, onFinish);
        }

        public void ShowTipsWith3D(Transform target, string content, Action onFinish = null)
        {
            WorldConvertToUIPosition(target.position, out var pos);
            guideDescTips.Show(content, pos, onFinish);
        }

        public void ShowFinger(float x, float y, UIButtonProxy uIButtonProxy, Action onClick = null)
        {
            // Lifts the current deactivation, flags this proxy with alwaysActivate, then applies
            // deactivation again. This order means the Do call runs with the target already
            // flagged. The click handler armed below later clears the flag and calls UndoAll.
            UIButtonProxy.totalControl.deactivate.UndoAll();
            uIButtonProxy.alwaysActivate = true;
            UIButtonProxy.totalControl.deactivate.Do();
            guideFinger.ShowWithPosition(x, y);
            OnButtonListenerFactory(uIButtonProxy, onClick);
        }

        public void ShowFinger(UIButtonProxy uIButtonProxy, Action onClick = null)
        {
            var position = ConvertPosition(uIButtonProxy.transform.position);
            ShowFinger(position.x, position.y, uIButtonProxy, onClick);
        }

        public void ShowFingerWith3D(UIButtonProxy uIButtonProxy, Action onClick = null)
        {
            WorldConvertToUIPosition(uIButtonProxy.transform.position, out var pos);
            ShowFinger(pos.x, pos.y, uIButtonProxy, onClick);
        }

        public void ShowFingerWith3D(float x, float y, TouchRayReceiver touchRayReceiver, Action onClick = null)
        {
            // The target receiver is passed along with the disable request. The one-shot handler
            // armed below does not re-enable anything itself.
            TouchRayReceiver.SetAllDisabled(true, touchRayReceiver);
            guideFinger.ShowWithPosition(x, y);
            OnReceiverListenerFactory(touchRayReceiver, onClick);
        }

        public void ShowFingerWith3D(TouchRayReceiver touchRayReceiver, Action onClick = null)
        {
            WorldConvertToUIPosition(touchRayReceiver.transform.position, out var pos);
            ShowFingerWith3D(pos.x, pos.y, touchRayReceiver, onClick);
        }

        public void ShowMaskTipsFinger(UIButtonProxy uIButtonProxy, float width, float height, string content, Action onClick = null)
        {
            var pos = ConvertPosition(uIButtonProxy.transform.position);
            ShowRectMask(pos.x, pos.y, width, height);
            // The mask and tips appear at once, while the finger and its click handler are set up
            // only when the tips report they are finished through onFinish. The lambda captures
            // pos, so the finger lands at the same point as the mask.
            ShowTips(pos.x, pos.y, content, () => ShowFinger(pos.x, pos.y, uIButtonProxy, onClick));
        }

        public void ShowMaskTipsFingerWith3D(UIButtonProxy uIButtonProxy, float width, float height, string content, Action onClick = null)
        {
            WorldConvertToUIPosition(uIButtonProxy.transform.position, out var pos);
            ShowRectMask(pos.x, pos.y, width, height);
            ShowTips(pos.x, pos.y, content, () => ShowFinger(pos.x, pos.y, uIButtonProxy, onClick));
        }

        public void ShowMaskTipsFingerWith3D(TouchRayReceiver touchRayReceiver, float width, float height, string content, Action onClick = null)
        {
            WorldConvertToUIPosition(touchRayReceiver.transform.position, out var pos);
            ShowRectMask(pos.x, pos.y, width, height);
            // Runs the same mask, tips, then finger sequence for a touch receiver, ending in the
            // receiver overload of ShowFingerWith3D.
            ShowTips(pos.x, pos.y, content, () => ShowFingerWith3D(pos.x, pos.y, touchRayReceiver, onClick));
        }



        public void ShowContinueButton(Action onClick)
        {
            guideContinueButton.Show(onClick);
        }

        public void BindingMaskCircleWith3D(Transform target, float radius)
        {
            // Stopping any earlier follow first keeps at most one circle-mask coroutine running,
            // so two loops never drive the mask at once.
            UnbindingMaskCircleWith3D();
            coroutineCircleMask = StartCoroutine(CoroutineBindingCircleMask(target, radius));
        }

        public void UnbindingMaskCircleWith3D()
        {
            // The mask is hidden even when no coroutine was running, so this call also clears a
            // mask that ShowRectMask put up.
            if (coroutineCircleMask != null)
            {
                StopCoroutine(coroutineCircleMask);
                coroutineCircleMask = null;
            }

            guideMaskPanel.Hide();
        }

        public void BindingTipsWith3D(Transform target, string content, Action onFinish = null)
        {
            UnbindingTipsWith3D();
            coroutineTips = StartCoroutine(CoroutineBindingTips(target, content, onFinish));
        }

        public void UnbindingTipsWith3D()
        {
            if (coroutineTips != null)
            {
                StopCoroutine(coroutineTips);
                coroutineTips = null;
            }

            guideDescTips.Hide();
        }

        #endregion Public Method

        #region Coroutines

        private IEnumerator CoroutineBindingCircleMask(Transform target, float radius)
        {
            // Re-shows the circle at the target's projected point once per frame. The loop ends
            // when the target is destroyed (Unity's null check) or when the point no longer maps
            // onto the panel, and the last circle drawn stays visible.
            while (target != null && WorldConvertToUIPosition(target.position, out var pos))
            {
                guideMaskPanel.ShowWithCircle(pos.x, pos.y, radius);
                yield return null;
            }
            coroutineCircleMask = null;
        }
        
        private IEnumerator CoroutineBindingTips(Transform target, string content, Action onFinish = null)
        {
            while (target != null && WorldConvertToUIPosition(target.position, out var pos))
            {
                // The tips follow the target in the same way, and each frame's Show call receives
                // the same content and onFinish.
                guideDescTips.Show(pos.x, pos.y, content, onFinish);
                yield return null;
            }
            coroutineTips = null;
        }
        #endregion Coroutines

        #region Properties
        #region UI Control Selectors

        public DORLABEX.UI.UIButtonProxy refButtonFullScreen
        {
            get { return _refButtonFullScreen; }
        }

        #endregion UI Control Selectors
        #endregion Properties
    }
}
