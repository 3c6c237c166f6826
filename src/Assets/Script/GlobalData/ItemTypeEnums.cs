/// <summary>
/// 物品表 ObjectBase.dwType
/// </summary>
public enum OBJECTTYPE
{
    eItemType_SuitNo = 225,     // 化妆（换装）道具
}

/// <summary>
/// 代表货币的道具ID（按 DefineClientCmd.eMoneyType 编号）
/// </summary>
public enum ITEMTYPE
{
    ITEM_COIN_FINE = DefineClientCmd.eMoneyType.eMoneyType_xianBi,          // 仙币
    ITEM_COIN_MY = DefineClientCmd.eMoneyType.eMoneyType_tongBao,           // 铜宝
    SHOP_MONEY_XIANSHI = DefineClientCmd.eMoneyType.eMoneyType_xianShi,     // 仙石
    SHOP_MONEY_SPIRIT = DefineClientCmd.eMoneyType.eMoneyType_lingShi,      // 灵石
    DAOGUO_DOT = DefineClientCmd.eMoneyType.eMoneyType_daoGuo,              // 道果
    XIAYI_DOT = DefineClientCmd.eMoneyType.eMoneyType_xiaYi,                // 侠义
    Points_BGREWARD = DefineClientCmd.eMoneyType.eMoneyType_battleHonor,    // 战场荣誉
    TILI_DOT = DefineClientCmd.eMoneyType.eMoneyType_huoLi,                 // 活力
    SOUL_DOT = DefineClientCmd.eMoneyType.eMoneyType_genGu,                 // 根骨（灵魂）
}

/// <summary>
/// 装备位 ObjectBase.dwEquipType
/// </summary>
public enum OBJECTEQUIPTYPE
{
    EQUIPTYPE_HORSE = 8,        // 坐骑（9 为飞行器）
}
