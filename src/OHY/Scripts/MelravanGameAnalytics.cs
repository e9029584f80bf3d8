/*
 * Named analytics events. Each static method forwards an event name and alternating key and value
 * arguments to MelravanAnalysis.Event. Parameter names become snake_case keys, and some are
 * renamed, such as seaCatcherLevel to catcher_level and onlineSeconds to online_time. Values are
 * passed through unchanged, with no unit conversion.
 */
using DORLABEX.MelravanAdapter;

/// <summary>
/// 游戏打点，经 MelravanAnalysis 发给SDK的日志服务
/// </summary>
public static class MelravanGameAnalytics
{
    // 启动流程
    public static void melravan_game_init(int step, string desc)
    {
        MelravanAnalysis.Event("game_init", "step", step, "desc", desc);
    }

    // 餐厅升级
    public static void melravan_game_levelup(int level, int oldLevel, int type, string desc)
    {
        MelravanAnalysis.Event("game_levelup", "level", level, "old_level", oldLevel, "type", type, "desc", desc);
    }

    // 退出游戏，本次在线秒数
    public static void melravan_game_logout(int onlineSeconds)
    {
        MelravanAnalysis.Event("game_logout", "online_time", onlineSeconds);
    }

    // 替换在售菜谱
    public static void melravan_game_replace(int recipeType, int newMenuId, int oldMenuId, int restaurantLevel,
        int chefLevel, int seaCatcherLevel, int chefTime, int seaCatcherTime, int menuLevel)
    {
        // The argument order after the event name is key, value, key, value; a missing or extra
        // argument would shift every later pair.
        MelravanAnalysis.Event("game_replace", "recipe_type", recipeType, "new_menu_id", newMenuId, "old_menu_id", oldMenuId,
            "restaurant_level", restaurantLevel, "chef_level", chefLevel, "catcher_level", seaCatcherLevel,
            "chef_time", chefTime, "catcher_time", seaCatcherTime, "menu_level", menuLevel);
    }

    // 员工升级：npcType 1 厨师，2 渔夫
    public static void melravan_game_develop_levelup(int level, int oldLevel, int recipeType, int npcType, string npcName)
    {
        // npc_name is the only string value in this event; all the other values are ints.
        MelravanAnalysis.Event("game_develop_levelup", "level", level, "old_level", oldLevel, "recipe_type", recipeType,
            "npc_type", npcType, "npc_name", npcName);
    }

    // 赶海结算：result 1 胜，2 负
    public static void melravan_game_scenemap(int menuId, int timeCost, int result, int timeLeft, int menuLevel)
    {
        MelravanAnalysis.Event("game_scenemap", "menu_id", menuId, "time_cost", timeCost, "result", result,
            "time_left", timeLeft, "menu_level", menuLevel);
    }
}
