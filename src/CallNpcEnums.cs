/// <summary>
/// npc 表 NpcBase.dwType
/// </summary>
public enum NpcTypeEnum
{
    eNpcTypeEnum_collectboom = 17,      // 采集爆炸物
}

/// <summary>
/// 特殊 npc 的ID（NpcBase.dwID）
/// </summary>
public enum enumNpcType
{
    eNpcType_opencopymenu = 561,        // 副本宝箱
    eNpcType_opencopymenu2 = 562,       // 副本宝箱
}

/// <summary>
/// 玩家变量名（GlobalData.GetPersonValue 的键，按名字使用）
/// </summary>
public enum EPerson
{
    unionitem,          // 帮派物品
    eUnionFund,         // 帮派资金
}

/// <summary>
/// 系统任务（50000）的事件ID（stNewRequestQuestClientCmd.eventID）
/// </summary>
public enum TaskQl
{
    eTaskQl_Donate = 5000010,           // 捐献
    eTaskQl_LockDemonKing = 5000011,    // 封印魔王
    eTaskQl_SnowMan = 5000012,          // 堆雪人
}
