/*
 * Panel for the double-gold buff that is granted through a rewarded video. It works the same way
 * as the double-experience panel, but uses BuffType.DoubleGold and AdPointType.GoldDoubleAd. At
 * load it hides the sign, subscribes to the video button's close event and checks the buff without
 * animation. A rewarded close records the ad point and checks again, popping the sign in. While
 * the buff exists, its countdown text is driven by a callback held by BuffCommand.RefreshHost,
 * which is cleared with null on close.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using DORLABEX.Advertisement;
using DORLABEX.UI;
using DORLABEX.Util;
using JalriDor.Controllers;
using JalriDor.DataTemplates;
using JalriDor.Managers;
using JalriDor.ScriptTables;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ChefOfJalriDor.UI
{
    [DisallowMultipleComponent]
    public class UIDoubleGoldPanel : DORLABEX.View.ViewScriptBase
    {
        private const string TAG = "UIDoubleGoldPanel";
        [SerializeField] protected DORLABEX.UI.UIButtonProxy _refBtn_ActiveBtn;
        public DORLABEX.UI.UIButtonProxy refBtn_ActiveBtn { get { return _refBtn_ActiveBtn ; } }
        [SerializeField] protected DORLABEX.UI.UIButtonProxy _refButton_Close;
        public DORLABEX.UI.UIButtonProxy refButton_Close { get { return _refButton_Close ; } }
        [SerializeField] protected UnityEngine.UI.Image _refPanle_Sign;
        public UnityEngine.UI.Image refPanle_Sign { get { return _refPanle_Sign ; } }
        [SerializeField] protected TMPro.TextMeshProUGUI _refTp_TimeLeft;
        public TMPro.TextMeshProUGUI refTp_TimeLeft { get { return _refTp_TimeLeft ; } }
        [SerializeField] protected TMPro.TextMeshProUGUI _refTp_TimeLeftDesc;
        public TMPro.TextMeshProUGUI refTp_TimeLeftDesc { get { return _refTp_TimeLeftDesc ; } }
        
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
            // Passes a null callback so BuffCommand no longer holds the lambda that writes to this
            // closing panel's text.
            BuffCommand.RefreshHost(null, 30, 1);
        }

        void ObjInit()
        {
            refPanle_Sign.gameObject.SetActive(false);
        }

        void AddEvent()
        {
            refBtn_ActiveBtn.GetComponent<SimpleRewardVideoButton>().onRewardVideoClosed.Add(OnActiveBtnClick);
        }

        void RemoveEvent()
        {
            refBtn_ActiveBtn.GetComponent<SimpleRewardVideoButton>().onRewardVideoClosed.Remove(OnActiveBtnClick);
        }

        void Refresh()
        {
            BuffCommand.RefreshHost(() =>
            {
                // The zero DateTime plus lifeTime seconds turns the remaining seconds into a time
                // value that the minute-second format can print; lifeTime is read again on each
                // callback.
                _dateTime = new DateTime();
                _dateTime = _dateTime.AddSeconds(_buff.lifeTime);

                refTp_TimeLeft.text = "剩余时间：" + (_dateTime.ToFormatTimeString(TimerType.t_mm_ss));
            },_buff.lifeTime,1);
        }

        void CheckBuff(bool isFirst = false)
        {
            _buff = BuffCommand.GetTargetBuff(BuffType.DoubleGold);
            _adInfo = MBSingleton<DataManager>.Instance.GetAdPointData(AdPointType.GoldDoubleAd);
            // The duration text comes from the ad point's configured BuffMinute, whether or not a
            // buff is active.
            refTp_TimeLeftDesc.text = $"持续{_adInfo.BuffMinute}分钟";
            if (_buff != null)
            {
                Refresh();
                refPanle_Sign.gameObject.SetActive(true);
                if (!isFirst)
                {
                    // Plays only after an activation: the sign scales from 0 to 1 over 0.5 seconds
                    // with an overshoot ease.
                    refPanle_Sign.transform.DOScale(1f, 0.5f).From(0f, true).SetEase(Ease.OutBack);
                }
            }
            else
            {
                refPanle_Sign.gameObject.SetActive(false);
                refTp_TimeLeft.text = "待激活";
            }
        }

        void OnActiveBtnClick(bool haveReward, DORLABEX.Advertisement.ArgShowAd argShowAd, DORLABEX.Advertisement.ArgLoadAd argLoadAd)
        {
            // Only a rewarded close activates the buff.
            if (haveReward)
            {
                VideoReward();
            }
        }

        void VideoReward()
        {
            BuffCommand.DoAdPoint(AdPointType.GoldDoubleAd);
            CheckBuff();
        }
    }
}
