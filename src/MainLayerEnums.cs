/// <summary>
/// 商城相关的特殊活动（GlobalData.spActivityDict 的键）
/// </summary>
public enum ActivityType
{
    Jade = 7,       // 玉石商店活动（npc 43）
    Pet = 8,        // 宠物商店活动（npc 46）
}

/// <summary>
/// stSetTiliDataClientCmd.type 的查询项
/// </summary>
public static class StTiliDataType
{
    public const byte TILI_QUERY_LEFT_TIME = (byte)MapDataClientCmd.eSetUserData.eSetUserData_jieDanTime;    // 太虚幻境剩余修炼时间
}
