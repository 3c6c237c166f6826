/// <summary>
/// npc 的移动方式 NpcBase.byMoveType（1陆地 2飞行 3水中 4昼夜变化）
/// </summary>
public enum NpcType
{
    ground = 1,
    sky = 2,
    dive = 3,
    night_move = 4,     // 随主角的移动方式变化
}

/// <summary>
/// 状态表 BuffBase.bySpecial
/// </summary>
public enum BuffType
{
    notSpeakBuffType = 6,       // 不播报的状态（与其它角色的 bySpecial != 6 相同）
}
