/// <summary>
/// 领取奖励的结果（stGiveAwardTradeClientCmd.ret）
/// </summary>
public enum EOprationresultType
{
    /// <summary>
    /// These values match the ret field of stGiveAwardTradeClientCmd.
    /// </summary>
    SUCCESS = 0,        // 领取成功
    ReSign = 1,         // 补签成功
    NotSign = 2,        // 领取失败
    NewUnsign = 3,      // 领取成功，字段值更新
    NewNotice = 4,      // 新的礼盒
}

/// <summary>
/// 奖励表 Award.bType（与 QuestClientCmd.eAwardType 相同）
/// </summary>
public enum AwardType
{
    /// <summary>
    /// Members take their values from QuestClientCmd.eAwardType, so Award.bType compares directly
    /// against them.
    /// </summary>
    mouth = QuestClientCmd.eAwardType.eAwardType_monthDay,      // 每月签到
    level = QuestClientCmd.eAwardType.eAwardType_level,         // 等级
    totalCharge = QuestClientCmd.eAwardType.eAwardType_totalPay,// 累计充值
    holiday = QuestClientCmd.eAwardType.eAwardType_jieri,       // 节日
}

/// <summary>
/// 物品表 ObjectBase.dwType 的大类
/// </summary>
public enum EElementType
{
    EElementType_Equip = 1,     // 装备（按件计，不说“个”）
}

/// <summary>
/// 物品的绑定状态（与 ItemClientCmd.eBindType 相同）
/// </summary>
public enum Bindtype
{
    unbind = ItemClientCmd.eBindType.eBindType_no,
}
