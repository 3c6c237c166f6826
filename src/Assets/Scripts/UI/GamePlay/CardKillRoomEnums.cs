/// <summary>
/// 卡牌子类型（KillCardTypeBase.subType），装备牌的子类型减10即为装备栏位置
/// </summary>
public enum cardSubType
{
    SUBTYPE_WEAPON = 10,          // 武器
    SUBTYPE_ARMOR = 11,           // 防具
    SUBTYPE_OFFENSIVE_HORSE = 12, // 进攻坐骑
    SUBTYPE_DEFENSIVE_HORSE = 13, // 防御坐骑
}

/// <summary>
/// 房间界面中光标操作的列表
/// </summary>
public enum ListType
{
    HandCard,   // 手牌
    EquipCard,  // 装备
    JudgeCard,  // 判定区
    Skill,      // 技能
    Chat,       // 房间聊天
}
