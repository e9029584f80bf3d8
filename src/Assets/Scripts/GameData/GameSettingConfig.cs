/*
 * ScriptableObject asset, created from the Config menu, holding switches for the new-player guide
 * and offline reward, an A/B test lookup key with its fallback value, and a debug password.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "GameSettingConfig", menuName = "Config/游戏设置")]
public class GameSettingConfig : ScriptableObject
{
    [System.Serializable]
    public class OfflineRewardConf
    {
    }

    public bool m_isOpenNewPlayerGuide = false;


    #region 离线奖励
    public bool m_OfflineReward = false;
    public OfflineRewardConf m_OfflineRewardConf;

    #endregion


    public string m_ABCTestKey = "ganhaitest";      //ABC测试 查询Key
    public string m_ABCTestDefaultValue = "ganhaiA";    //ABC测试 默认值

    public string m_DebugPwd = "<debug-password>";  //调试密码
}
