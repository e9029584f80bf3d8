/*
 * Shows whether the auto-take-order buff (BuffType.AutoTakeOrder) is running, and activates it
 * through the OrderTakerAd rewarded video. CheckBuff combines the ad point's base minutes with
 * extra minutes that UserController keeps for that ad id, then either starts a countdown through
 * BuffCommand.RefreshHost or shows the inactive state. ViewDidLoad hooks the video-closed event
 * and checks once without animation. A rewarded close applies the ad point and checks again with a
 * pop-in. ViewWillClose unhooks the event and calls RefreshHost with no arguments.
 */
using System;
using System.Collections.Generic;
using JalriDor.Controllers;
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
    public class UIRewardOrderBuffPanel : ViewScriptBase
    {
        private const string TAG = nameof(UIRewardOrderBuffPanel);

        /// <summary>
        /// Named with a trailing "Btn", unlike the sibling panels. AddEvent and RemoveEvent both go
        /// through this reference.
        /// </summary>
        [SerializeField]
        protected UIButtonProxy _refBtn_ActiveBtn;
        
        [SerializeField]
        protected UIButtonProxy _refButton_Close;
        
        [SerializeField]
        protected Image _refPanle_Sign;
        
        [SerializeField]
        protected TextMeshProUGUI _refTp_TimeLeft;
        
        [SerializeField]
        protected TextMeshProUGUI _refTp_TimeLeftDesc;
        
        public UIButtonProxy refBtn_ActiveBtn { get { return _refBtn_ActiveBtn; } }
        public UIButtonProxy refButton_Close { get { return _refButton_Close; } }
        public Image refPanle_Sign { get { return _refPanle_Sign; } }
        public TextMeshProUGUI refTp_TimeLeft { get { return _refTp_TimeLeft; } }
        public TextMeshProUGUI refTp_TimeLeftDesc { get { return _refTp_TimeLeftDesc; } }

        private DateTime _dateTime;
        private BuffBase _buff;
        private AdBuffPointInfo _adInfo;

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
            // The handler fires when the video closes and receives whether a reward was earned.
            refBtn_ActiveBtn.GetComponent<SimpleRewardVideoButton>()
                .onRewardVideoClosed.Add(OnActiveBtnClick);

        }

        private void RemoveEvent()
        {
            refBtn_ActiveBtn.GetComponent<SimpleRewardVideoButton>()
                .onRewardVideoClosed.Remove(OnActiveBtnClick);

        }

        private void Refresh()
        {
            BuffCommand.RefreshHost(() => 
            {
                // Countdown text is the remaining seconds laid on DateTime's zero value: 600
                // seconds shows 00:10:00.
                _dateTime = new DateTime();
                _dateTime = _dateTime.AddSeconds(_buff.lifeTime);
                refTp_TimeLeft.text = "剩余时间：" + _dateTime.ToFormatTimeString();
            }, _buff.lifeTime);
        }

        private void CheckBuff(bool isFirst = false)
        {
            _buff = BuffCommand.GetTargetBuff(BuffType.AutoTakeOrder);

            _adInfo = DataManager.Instance.GetAdPointData(AdPointType.OrderTakerAd);
            // Extra minutes stored per ad id. They are added to the configured base, not shown
            // separately.
            int adMinute = UserController.Instance.GetAdPointActiveTimeById(_adInfo.adId);
            // Example: BuffMinute 30 plus adMinute 10 displays "持续40分钟", which means "lasts 40
            // minutes".
            refTp_TimeLeftDesc.text = string.Format("持续{0}分钟", _adInfo.BuffMinute + adMinute);
            
            if (_buff != null)
            {
                Refresh();

                refPanle_Sign.gameObject.SetActive(true);
                // The first check at load shows an existing sign without the 0.5 s OutBack
                // scale-in.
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
                // No AutoTakeOrder buff: the sign is hidden and "待激活" (awaiting activation) is
                // shown.
                refTp_TimeLeft.text = "待激活";
            }
        }

        private void OnActiveBtnClick(bool haveReward, ArgShowAd argShowAd, ArgLoadAd argLoadAd)
        {
            // Ignores closes that grant no reward.
            if (haveReward)
            {
                VideoReward();
            }
        }

        private void VideoReward()
        {
            // Applied before CheckBuff so the new query finds the buff, and the recomputed
            // duration text reflects any change to the stored extra minutes.
            BuffCommand.DoAdPoint(AdPointType.OrderTakerAd);
            CheckBuff();
        }
    }
}
