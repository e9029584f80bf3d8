/*
 * Button that shows a rewarded video when clicked. A click creates one show request, and a
 * coroutine waits up to timeout real-time seconds for the ad service to report ready, then asks it
 * to show. While that request is outstanding, further clicks are ignored. The service's show and
 * closed signals are compared with this button's request by reference, so other buttons' videos
 * are ignored. Closing clears the request, raises onRewardVideoClosed and informs the parent view;
 * a failed show clears it and reports a timeout.
 */
using System.Collections;
using DORLABEX.EventDispacher;
using DORLABEX.UI;
using UnityEngine;

namespace DORLABEX.Advertisement
{
    /// <summary>
    /// 激励视频按钮：点击后经 AdService 播放激励视频，关闭时广播结果并通知所在界面
    /// </summary>
    [RequireComponent(typeof(UIButtonProxy))]
    public class SimpleRewardVideoButton : MonoBehaviour
    {
        [Header("等待广告就绪的超时(秒)")]
        public float timeout = 5f;

        private LazySignal<bool, ArgShowAd, ArgLoadAd> _onRewardVideoClosed;
        /// <summary>
        /// Returned by ref, so handlers added through this property change the stored field itself.
        /// </summary>
        public ref LazySignal<bool, ArgShowAd, ArgLoadAd> onRewardVideoClosed => ref _onRewardVideoClosed;

        private UIButtonProxy _proxy;
        // 本按钮发起、尚未关闭的播放请求
        private ArgShowRewardVideo _argShow;

        private void Awake()
        {
            _proxy = GetComponent<UIButtonProxy>();
            _proxy.onClick.Add(OnClick);
            // These subscriptions are to service-wide signals, so OnDestroy must remove them.
            AdService.current.onRewardVideoShow.Add(HandleRewardVideoShow);
            AdService.current.onRewardVideoClosed.Add(HandleRewardVideoClosed);
        }

        private void OnDestroy()
        {
            _proxy.onClick.Remove(OnClick);
            AdService.current.onRewardVideoShow.Remove(HandleRewardVideoShow);
            AdService.current.onRewardVideoClosed.Remove(HandleRewardVideoClosed);
        }

        private void OnClick()
        {
            if (_argShow != null)
            {
                return;
            }

            _argShow = new ArgShowRewardVideo { name = name };
            StartCoroutine(ShowWhenReady(_argShow));
        }

        private IEnumerator ShowWhenReady(ArgShowRewardVideo argShow)
        {
            // Real time is used, so the wait is not affected by timeScale.
            var deadline = Time.realtimeSinceStartup + timeout;
            // The loop ends when the ad is ready or the deadline passes; after a timeout the show
            // is still attempted.
            while (!AdService.current.IsRewardVideoReadyToShow().isSuccess && Time.realtimeSinceStartup < deadline)
            {
                yield return null;
            }

            if (!AdService.current.ShowRewardVideo(argShow, timeout).isSuccess)
            {
                _argShow = null;
                _proxy.parentView?.OnRewardVideoTimeout(this, argShow);
            }
        }

        private void HandleRewardVideoShow(ArgShowAd argShow, ArgLoadAd argLoad)
        {
            // A null argument never matches, and neither does one issued by another button.
            if (argShow != null && argShow == _argShow)
            {
                _proxy.parentView?.OnRewardVideoShow(this, argShow, argLoad);
            }
        }

        private void HandleRewardVideoClosed(bool rewardVerify, ArgShowAd argShow, ArgLoadAd argLoad)
        {
            if (argShow == null || argShow != _argShow)
            {
                return;
            }

            _argShow = null;
            _onRewardVideoClosed.Emit(rewardVerify, argShow, argLoad);
            _proxy.parentView?.OnRewardVideoClosed(this, rewardVerify, argShow, argLoad);
        }
    }
}
