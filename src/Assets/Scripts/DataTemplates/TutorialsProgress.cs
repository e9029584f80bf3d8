/*
 * Tutorial steps in declaration order, from the first sea catch to changing the cookbook, numbered
 * 0 to 8.
 */
namespace JalriDor.DataTemplates
{
    /// <summary>
    /// 新手引导步骤
    /// </summary>
    public enum TutorialsProgress
    {
        FirstToCatchSea,
        SetNewCookToOnsale,
        ReceiveCustomerOrder,
        OpenUpgradeChefAndSeaCatcher,
        CollectGoldCoin,
        UnlockTable,
        UpgradeCookbook,
        SecondToCatchSea,
        ChangeNewCookbook,
    }
}
