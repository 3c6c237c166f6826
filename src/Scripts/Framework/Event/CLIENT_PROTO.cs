/// <summary>
/// 迷梦传说（卡牌游戏，CARD_KILL_CLIENT_CMD）服务器发来的消息，值为对应命令类的gsParam
/// </summary>
public enum CLIENT_PROTO : byte
{
    /// <summary>
    /// Each value is a CardKillClientCmd constant, so each must be a compile-time constant that
    /// fits in a byte.
    /// </summary>
    CL_GET_ROOM_LIST_OK = CardKillClientCmd.ROOM_LIST,       // stRoomList：房间列表
    CL_OP = CardKillClientCmd.OP,                            // stOp：加入/创建房间
    CL_COMMAND = CardKillClientCmd.S_COMMAND,                // stCommand：对局命令
    CL_HERO = CardKillClientCmd.HERO_LIST,                   // stHeroList：已招募英雄
    BUY_HERO_TEMP_OK = CardKillClientCmd.BUY_HERO_TEMP_OK,   // stBuyHeroTempOk：限时招募成功
}
