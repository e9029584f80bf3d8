//
// Generate code, don't modify.
//

namespace DORLABEX.UI
{
    /// <summary>
    /// 视图名字。字母的排名根据系统的字典排名，开发者不用关心数值。
    /// </summary>
    public static class UIViewNames
    {
        /// <summary>
        /// Each value equals its identifier, so a view's name string and its constant always match.
        /// Because these are const fields, their values are copied into calling code at compile
        /// time, and that code must be rebuilt to pick up a changed value.
        /// </summary>
        public const string UIAncientCookBookPanel = "UIAncientCookBookPanel";
        public const string UIAnglerInfoWindowPanel = "UIAnglerInfoWindowPanel";
        public const string UIChefInfoWindowPanel = "UIChefInfoWindowPanel";
        public const string UICutScenePop = "UICutScenePop";
        public const string UICutScenePopPanel = "UICutScenePopPanel";
        public const string UIDebugPanel = "UIDebugPanel";
        public const string UIDoubleEXPPanel = "UIDoubleEXPPanel";
        public const string UIDoubleGoldPanel = "UIDoubleGoldPanel";
        public const string UIFoodHandBookPanel = "UIFoodHandBookPanel";
        public const string UIHandBookPanel = "UIHandBookPanel";
        public const string UIKitchenAreaPanel = "UIKitchenAreaPanel";
        public const string UILackFoodListInfo = "UILackFoodListInfo";
        public const string UILackFoodListInfoPanel = "UILackFoodListInfoPanel";
        public const string UILauncherPanel = "UILauncherPanel";
        public const string UIMainMenuPanel = "UIMainMenuPanel";
        public const string UINewCookBookWindowPanel = "UINewCookBookWindowPanel";
        public const string UINewPlayerGuideWindowPanel = "UINewPlayerGuideWindowPanel";
        public const string UINpcUpgradePanel = "UINpcUpgradePanel";
        public const string UIOfflineRevenuePanel = "UIOfflineRevenuePanel";
        public const string UIOflineRevenuePanel = "UIOflineRevenuePanel";
        public const string UIOldCookBookWindowPanel = "UIOldCookBookWindowPanel";
        public const string UIOnSaleFoodListPanel = "UIOnSaleFoodListPanel";
        public const string UIOnSaleFoodPanel = "UIOnSaleFoodPanel";
        public const string UIOrderTakerPanel = "UIOrderTakerPanel";
        public const string UIRestaurantLevelUpPanel = "UIRestaurantLevelUpPanel";
        public const string UIRewardAdsBuffPanel = "UIRewardAdsBuffPanel";
        public const string UIRewardAdvertisingBuffPanel = "UIRewardAdvertisingBuffPanel";
        public const string UIRewardCookBuffPanel = "UIRewardCookBuffPanel";
        public const string UIRewardCustomerBuffPanel = "UIRewardCustomerBuffPanel";
        public const string UIRewardFishingBuffPanel = "UIRewardFishingBuffPanel";
        public const string UIRewardMusicBuffPanel = "UIRewardMusicBuffPanel";
        public const string UIRewardOrderBuffPanel = "UIRewardOrderBuffPanel";
        public const string UIStudyCookBookLosePanel = "UIStudyCookBookLosePanel";
        public const string UIStudyCookBookWinPanel = "UIStudyCookBookWinPanel";
        public const string UITipsPanel = "UITipsPanel";
        public const string UIViewShowSeafoodPanel = "UIViewShowSeafoodPanel";

        /// <summary>
        /// static readonly fixes only the array reference. Any caller can still overwrite an
        /// element, and every later reader would see that change. The array holds all 36 names,
        /// from index 0 (UIAncientCookBookPanel) to index 35 (UIViewShowSeafoodPanel).
        /// </summary>
        public static readonly string[] ViewNames;

        /// <summary>
        /// Runs once, before ViewNames is first read. Reading one of the constants alone does not
        /// trigger it, since constant values are inlined where they are used.
        /// </summary>
        static UIViewNames()
        {
            // Lists the constants in their declared, ascending alphabetical order. UICutScenePop
            // comes before UICutScenePopPanel because a prefix sorts first. UIRewardAdsBuffPanel
            // comes before UIRewardAdvertisingBuffPanel because 's' sorts before 'v'. Adding a
            // name shifts the index of every entry after it, so code that stores positions into
            // this array breaks when the list changes.
            ViewNames = new[]
            {
              UIAncientCookBookPanel,
              UIAnglerInfoWindowPanel,
              UIChefInfoWindowPanel,
              UICutScenePop,
              UICutScenePopPanel,
              UIDebugPanel,
              UIDoubleEXPPanel,
              UIDoubleGoldPanel,
              UIFoodHandBookPanel,
              UIHandBookPanel,
              UIKitchenAreaPanel,
              UILackFoodListInfo,
              UILackFoodListInfoPanel,
              UILauncherPanel,
              UIMainMenuPanel,
              UINewCookBookWindowPanel,
              UINewPlayerGuideWindowPanel,
              UINpcUpgradePanel,
              UIOfflineRevenuePanel,
              UIOflineRevenuePanel,
              UIOldCookBookWindowPanel,
              UIOnSaleFoodListPanel,
              UIOnSaleFoodPanel,
              UIOrderTakerPanel,
              UIRestaurantLevelUpPanel,
              UIRewardAdsBuffPanel,
              UIRewardAdvertisingBuffPanel,
              UIRewardCookBuffPanel,
              UIRewardCustomerBuffPanel,
              UIRewardFishingBuffPanel,
              UIRewardMusicBuffPanel,
              UIRewardOrderBuffPanel,
              UIStudyCookBookLosePanel,
              UIStudyCookBookWinPanel,
              UITipsPanel,
              UIViewShowSeafoodPanel,
            };
        }
    }
}
