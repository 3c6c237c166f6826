namespace dreamland
{
    /// <summary>
    /// 拍卖行物品 AuctionItem.week_day 的位
    /// </summary>
    public enum eWeekDay
    {
        eWeekDay_today = 128,   // 今天正在竞拍（低7位为星期一~星期日）
    }
}
