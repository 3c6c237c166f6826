/// <summary>
/// 物品表 ObjectBase.dwType
/// </summary>
public enum OBJECTTYPE
{
    eItemType_SuitNo = 225,     // 化妆（换装）道具
}

/// <summary>
/// 代表货币的道具ID（ObjectBase 的道具ID，与 CUtility.GetMoneyIdByType 一致；GlobalData.GetItemNum 按道具ID查询）
/// </summary>
public enum ITEMTYPE
{
    ITEM_COIN_FINE = 665,           // 仙币
    ITEM_COIN_MY = 669,             // 铜宝（通宝）
    SHOP_MONEY_XIANSHI = 666,       // 仙石
    SHOP_MONEY_SPIRIT = 668,        // 灵石
    DAOGUO_DOT = 674,               // 道果
    XIAYI_DOT = 670,                // 侠义
    Points_BGREWARD = 676,          // 战场荣誉
    TILI_DOT = 677,                 // 活力
    SOUL_DOT = 681,                 // 根骨（灵魂）
}

/// <summary>
/// 装备位 ObjectBase.dwEquipType
/// </summary>
public enum OBJECTEQUIPTYPE
{
    EQUIPTYPE_HORSE = 8,        // 坐骑（9 为飞行器）
}
