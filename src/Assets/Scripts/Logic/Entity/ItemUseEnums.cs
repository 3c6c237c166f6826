/// <summary>
/// 道具使用限制 ObjectBase.dwUseType 的位
/// </summary>
public enum eOBJ_USE_LIMIT
{
    _eObj_Use_Limit_AliveOnly = 4,      // 未设置此位时死亡状态不可使用（同 ItemClientCmd.eObjectUse.defItemUse_All）
    _eObj_Use_Limit_NotFighting = 8,    // 战斗中不可使用
}

/// <summary>
/// 聊天频道（stChannelChatClientCmd.dwType）
/// </summary>
public enum eChatType
{
    chat_type_newworld = ChatClientCmd.enumChatType.CHAT_TYPE_COLORWORLD,  // 彩色传闻（祝福烟花）
}

/// <summary>
/// 聊天链接（stChannelChatClientCmd.linkType）
/// </summary>
public enum LinkType
{
    LinkType_UseProp = ChatClientCmd.eChatLinkType.WISH,    // 使用道具的祝福
}
