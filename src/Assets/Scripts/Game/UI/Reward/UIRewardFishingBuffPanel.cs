/*
 * Shows whether the fishing boost buff (BuffType.FisherUp) is running, and starts it after a
 * rewarded video. Unlike the ad-point panels, the reward calls BuffCommand.Do with the buff type
 * directly, and no duration description is shown. ViewDidLoad hides the sign, hooks the video
 * button, and runs CheckBuff without animation. CheckBuff then starts the countdown callback or
 * shows the inactive text. ViewWillClose unhooks the button and calls BuffCommand.RefreshHost with
 * no arguments.
 */
using System;
using System.Collections.Generic;
using JalriDor.Managers;
using JalriDor.ScriptTables;
using DG.Tweening;
using DORLABEX.Advertisement;
using DORLABEX.UI;
using DORLABEX.View;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ChefOfJalriDor.UI
{
    /** 广告擦亮Buff面板
     */
    [DisallowMultipleComponent]
    public class UIRewardFishingBuffPanel : ViewScriptBase
    {
        private const string TAG = nameof(UIRewardFishingBuffPanel);

        [SerializeField]
        protected UIButtonProxy _refBtn_Active;
        
        [SerializeField]
        protected UIButtonProxy _refButton_Close;
        
        [SerializeField]
        protected Image _refPanle_Sign;
        
        [SerializeField]
        protected TextMeshProUGUI _refTp_TimeLeft;

        
        public UIButtonProxy refBtn_Active { get { return _refBtn_Active; } }
        public UIButtonProxy refButton_Close { get { return _refButton_Close; } }
        public Image refPanle_Sign { get { return _refPanle_Sign; } }
        public TextMeshProUGUI refTp_TimeLeft { get { return _refTp_TimeLeft; } }

        private DateTime _dateTime;
        private BuffBase _buff;

        public override void ViewDidLoad()
        {
            ObjInit();
            AddEvent();
            CheckBuff(true);
        }

        public override void ViewWillClose()
        {
            RemoveEvent();
            BuffCommand.RefreshHost();
        }


        private void ObjInit()
        {
            refPanle_Sign.gameObject.SetActive(false);
        }

        private void AddEvent()
        {
            // Listens for the video-closed event rather than a click, so activation waits until
            // the ad has finished and reported its result.
            refBtn_Active.GetComponent<SimpleRewardVideoButton>()
                .onRewardVideoClosed.Add(OnActiveBtnClick);

        }

        private void RemoveEvent()
        {
            refBtn_Active.GetComponent<SimpleRewardVideoButton>()
                .onRewardVideoClosed.Remove(OnActiveBtnClick);

        }

        private void Refresh()
        {
            // BuffCommand receives both the redraw callback and the lifetime at the time of the
            // call.
            BuffCommand.RefreshHost(() => 
            {
                // The remaining seconds are added to DateTime's zero value, so 90 seconds reads as
                // 00:01:30 before formatting.
                _dateTime = new DateTime();
                _dateTime = _dateTime.AddSeconds(_buff.lifeTime);
                refTp_TimeLeft.text = "剩余时间：" + _dateTime.ToFormatTimeString();
            }, _buff.lifeTime);
        }

        private void CheckBuff(bool isFirst = false)
        {
            // A null result means no FisherUp buff is active and selects the placeholder branch.
            _buff = BuffCommand.GetTargetBuff(BuffType.FisherUp);
            
            if (_buff != null)
            {
                Refresh();

                refPanle_Sign.gameObject.SetActive(true);
                // The scale tween from 0 to 1 over 0.5 s runs only after a reward, not on the
                // first check at load.
                if (!isFirst)
                {
                    refPanle_Sign.transform
                        .DOScale(1f, 0.5f)
                        .From(0f)
                        .SetEase(Ease.OutBack);
                }
            }
            else
            {
                refPanle_Sign.gameObject.SetActive(false);
                // "待激活" means awaiting activation.
                refTp_TimeLeft.text = "待激活";
            }
        }

        private void OnActiveBtnClick(bool haveReward, ArgShowAd argShowAd, ArgLoadAd argLoadAd)
        {
            // A close without a reward leaves the panel as it is.
            if (haveReward)
            {
                VideoReward();
            }
        }

        private void VideoReward()
        {
            // Applies FisherUp straight from its buff type, then checks again so the sign and
            // countdown appear at once.
            BuffCommand.Do(BuffType.FisherUp);
            CheckBuff();
        }
    }
}
