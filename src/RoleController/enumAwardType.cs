/// <summary>
/// 奖励表 Award.bType 的取值（前五项与 QuestClientCmd.eAwardType 一致：1签到 2等级 3累计充值 4节日 5成就）
/// </summary>
public enum enumAwardType
{
    eAwardTypeSign = 1,                         // 签到
    eAwardTypeLevel = 2,                        // 等级奖励
    eAwardTypeTotalRecharge = 3,                // 累计充值
    eAwardTypeFestival = 4,                     // 节日
    eAwardTypeChengjiu = 5,                     // 成就
    eAwardTypeUpLevel = 6,                      // 限时冲级
    eAwardTypeSubIngot = 7,                     // 限时消费
    eAwardTypeTimeTotalRecharge = 8,            // 限时累计充值
    eAwardTypeTimeSingleRecharge = 9,           // 限时单笔充值
    eAwardTypeDailyRecharge = 10,               // 每日充值
    eAwardTypeDailyRecharge_timeLimit = 11,     // 限时每日充值
    eAwardType_levelGrowthFund = 12,            // 成长基金
    eAwardTypeInviteLevel = 13,                 // 邀请好友（等级）
    eAwardTypeInviteRecharge = 14,              // 邀请好友（充值）
    eAwardTypeTotalRechargeIntegerTimes = 15,   // 累计充值整数倍
    eAwardTypeHuoYue = 16,                      // 活跃度
}
