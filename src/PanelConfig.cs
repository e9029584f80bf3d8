/*
 * ScriptableObject asset holding UI settings: star and button sprites, icon prefabs, shared
 * colours, and one serializable settings class per panel. UIOfflineConf also works out offline
 * rewards from UserController state. GetOfflineTime measures the time since the stored logout time
 * and records it in hours. GetOfflineReward reads that recorded value, so GetOfflineTime, or a
 * property that calls it, must run first for the reward to be current.
 */
using DORLABEX.Math;
using DORLABEX.Util;
using JalriDor.Controllers;
using JalriDor.Managers;
using System;
using UnityEngine;

[CreateAssetMenu(fileName = "PanelConfig", menuName = "Config/界面设置")]
public class PanelConfig : ScriptableObject
{
    public Sprite[] Icon_Star;
    public Sprite[] Btn_State;
    public GameObject m_ExpIconPrefab;
    public GameObject m_GoldIconPrefab;

    //约定颜色
    public Color m_CanColor;
    public Color m_CantColor;
    public Color m_CoinLabelColor;

    public UISettlePanelConf m_UISettlePanelConf;
    public UIKitchenPanelConf m_UIKitchenPanelConf;
    public UIMainMenuConf m_UIMainMenuConf;
    public UIHandBookConf m_UIHandBookConf;
    public UIOfflineConf m_UIOfflineConf;

    [Serializable]
    public class UIKitchenPanelConf
    {
        public Sprite[] descSprite;
    }

    [Serializable]
    public class UISettlePanelConf
    {
        public AnimationCurve FxMoveCurve;
        public float DataAnimeTime = 2;
        public float AnimeDelayTime = 1;
        public float ExpFlyTime = 1;
        public float JumpPower = 3;
    }

    [Serializable]
    public class UIMainMenuConf
    {
        public Sprite TatooIcon;
        public Sprite SteamBoil;
        public Sprite Frying;
        public GameObject FX_UnlockIcon;
    }

    [Serializable]
    public class UIHandBookConf
    {
        public Sprite StudySp;
        public Sprite UpgradeSp;
        public Sprite PreviewSp;

        [Header("定位偏移")]
        public float LocationOffset = 0.1f;
    }


    [Serializable]
    public class UIOfflineConf
    {
        public bool m_Active = true;
        public double m_MinSpan;//生效分钟数
        public double m_MaxSpan;//小时数
        public int m_BaseRewardCount;
        public bool IsOpenView { get; set; }
        
        public bool OfflineRewardActive
        {
            // Needs the feature flag on and at least m_MinSpan minutes since logout; each read
            // also updates offlineTotalTime.
            get => m_Active && GetOfflineTime().TotalMinutes >= m_MinSpan;
        }

        public string OfflineTimeLabel
        {
            get => GetOfflineTime().ToFormatTimeString(TimerType.t_hh_mm_ss);
        }

        public TimeSpan GetOfflineTime()
        {
            TimeSpan span;
            DateTime nowtime = TimeUtil.UtcNow();

            // Convert.ToDateTime throws FormatException when the stored string cannot be parsed.
            DateTime logoutTime = System.Convert.ToDateTime(UserController.Instance.info.logoutTime);

            span = nowtime - logoutTime;
            UserController.Instance.info.offlineTotalTime = span.TotalHours;

            return span;
        }

        public HugeNum GetOfflineReward()
        {
            double offlineTime = UserController.Instance.info.offlineTotalTime;
            // Offline hours are capped at m_MaxSpan. Example: base 5, 1.5 hours offline and a cap
            // of 8 give 5 × (1.5 × 10) = 75.
            offlineTime = offlineTime > m_MaxSpan ? m_MaxSpan : offlineTime;

            return m_BaseRewardCount * ((float)offlineTime * 10.0f);
        }
    }
}
