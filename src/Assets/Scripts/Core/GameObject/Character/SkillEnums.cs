/// <summary>
/// 场景对象所在的层（GameObject.layer）
/// </summary>
public enum UnitLayer
{
    PLAYER_SKILL = 10,          // 玩家技能的飞行物
}

/// <summary>
/// 发动者类型（与 stRTMagicClientCmd.bySrc 相同：0玩家 1npc）
/// </summary>
public enum ActorType
{
    ACTOR_MONSTER = 1,
}

/// <summary>
/// stAttackMagicClientCmd.byAttackType（与 UserMagicClientCmd.ATTACKTYPE 相同，另加范围攻击）
/// </summary>
public enum SkillDamageType
{
    EDamageType_USER = UserMagicClientCmd.ATTACKTYPE.ATTACKTYPE_U2U,       // 打玩家
    EDamageType_MONSTER = UserMagicClientCmd.ATTACKTYPE.ATTACKTYPE_U2N,    // 打怪
    EDamageType_MAPMONSTERS_IN_RECT = 7,                                    // 范围内的怪
}
