/// <summary>
/// Shared game enums for cookbook and seafood kinds, icon indices, buffs, ad points, awards, scenes
/// and timer formats; some members carry Aka attributes giving display names.
/// </summary>
public enum CookbookType
{
    [DORLABEX.Util.Aka("刺青")]
    Tatoo,
    [DORLABEX.Util.Aka("蒸煮")]
    SteamBoil,
    [DORLABEX.Util.Aka("煎炸")]
    Frying,
}

public enum SeafoodType
{
    [DORLABEX.Util.Aka("鱼类")]
    Fish,
    [DORLABEX.Util.Aka("甲壳类")]
    Carapace,
    [DORLABEX.Util.Aka("贝类")]
    shellFish,
    [DORLABEX.Util.Aka("软体类")]
    Molluscs,
    [DORLABEX.Util.Aka("水草类")]
    Plant,

}
/// <summary>
/// Values are positions 0 to 15, so inserting or reordering members shifts every later index.
/// </summary>
public enum IconIndex
{
    幸福 ,
    金币 ,
    秒表 ,
    订单 ,
    呆笑,
    高兴 ,
    笑哭 ,
    假笑 ,
    高兴2 ,
    尬笑 ,
    难受 ,
    调皮 ,
    金币2 ,
    苦笑 ,
    笑脸 ,
    难过 ,
}


public enum BuffType
{
    DoubleExp,
    DoubleGold,
    ChefUp,
    FisherUp,
    CustomerUp,
    AutoTakeOrder,
    EatSpeedUp,
    MoveSpeedUp,
    TakeOrderSpeedUp
}

public enum AdPointType
{
    ExpDoubleAd, //厨师经验，
    GoldDoubleAd,//金币的额外获取，
    NPCHardWorkAd, //NPC辛苦，全体高兴
    CustomerDoubleAd, // 收银机 赚钱 加倍，
    OrderTakerAd,
}

public enum AwardType
{
    None,
    Gold
}

public enum SceneName
{
    Restaurant,//餐厅
    Fishing,// 捕鱼
}


/// <summary>
/// None is last, at 8, so default(TimerType) is t_c, not None.
/// </summary>
public enum TimerType
{
    t_c, // 00:00
    t_g, // 广告高亮（所有的状态，广告都是t_c）
    t_G, // 未播放的（play_game_48h_timer）
    t_hh_mm_ss, // 00:00:00
    t_hh_mm, // 00:00
    t_m_min, // 0m 0min
    t_s_second, // 0秒
    t_mm_ss,// 00:00
    None,
}
