namespace JalriDor.Games
{
    /// <summary>
    /// 订单状态：下单 -> 海鲜备齐 -> 烹饪完成 -> 已付款
    /// </summary>
    public enum OrderStatus
    {
        PlaceSuccess,
        SeafoodReadySuccess,
        CookSuccesss,
        PaySuccess,
    }
}
