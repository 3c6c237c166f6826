/// <summary>
/// 特殊活动（GlobalData.spActivityDict 的键）
/// </summary>
public enum SA_Opt : byte
{
    SAT_BowCircular = 39,       // 好友助力
    SAT_IceSkating = 42,        // 滑冰
    SAT_DragonBoat = 43,        // 赛龙舟
}
