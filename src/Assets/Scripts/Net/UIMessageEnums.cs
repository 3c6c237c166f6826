/// <summary>
/// 消息记录的分类(GlobalData.allChatDic 的键)
/// </summary>
public enum LayerType : byte
{
    /// <summary>帮派留言：和帮派频道(ChatClientCmd.enumChatType.CHAT_TYPE_UNION)记在同一个列表里</summary>
    UnionMessage = 7,
}

/// <summary>
/// 技能消息(UserMagicClientCmd)的 gsParam，值取自各命令类构造函数中的 gsParam
/// </summary>
public enum enumUserMenu : byte
{
    /// <summary>
    /// Members are compared with the gsParam byte of incoming skill commands, so each value must
    /// stay equal to the one set in the named class's constructor.
    /// </summary>
    USER_METHODE_RUNOFF_BOSS_MAGIC_METHODE_MSG = 3,          //stRunOffBossClientCmd
    USER_METHODE_XYBOSS_BOSS_MAGIC_METHODE_MSG = 4,          //stMagicBossClientCmd
    USER_METHODE_ATTACK_MAGIC_METHODE_MSG = 5,               //stAttackMagicClientCmd
    USER_METHODE_RTMAGIC_METHODE_MSG = 6,                    //stRTMagicClientCmd
    USER_METHODE_OBTAIN_EXP_USER_METHODE_MSG = 8,            //stObtainExpClientCmd
    USER_METHODE_NPC_DEATH_METHODE_MSG = 9,                  //stNpcDeathClientCmd
    USER_METHODE_LEVELUP_USER_MAGIC_METHODE_MSG = 10,        //stLevelUpClientCmd
    USER_METHODE_USER_HP_MOBILE_MP_MAGIC_METHODE_MSG = 11,   //stObjectHpMpPopClientCmd
    USER_METHODE_RT_MAGIC_POS_METHODE_MSG = 12,              //stRTMagicPosClientCmd
    USER_METHODE_GET_BACK_EXP_USER_MAGIC_METHODE_MSG = 13,   //stGetBackExpUserCmdClient
    /// <summary>
    /// The list has gaps: values such as 7, 14, 15 and 17 have no member here.
    /// </summary>
    USER_METHODE_BUY_VIP_TILI = 16,                          //stBuyTiliClientCmd
    USER_METHODE_VIP_BUY = 18,                               //BUY_GET_BACK_CLIENT
    USER_METHODE_VIP_MONEY = 19,                             //stReqVipMoneyClientCmd
    USER_METHOD_PK_MODE = 20,                                //stPKModeClientCmd
    USER_METHODE_VIP_FIND = 21,                              //REQ_VIP_GETBACK_CLIENT
    USER_METHOD_FIREWORKE_ASH = 24,                          //FIREWORK_CLIENT
    USER_METHOD_SERVER_TIMER = 25,                           //TIMESYNC_CLIENT
    USER_METHODE_RTOTHER_USER_MAGIC_METHODE_MSG = 27,        //stRTOtherMagicClientCmd
    USER_METHODE_START_SKILL_METHODE_MSG = 30,               //stMagicStartClientCmd
    /// <summary>
    /// The comment gives a message name rather than a class; this value stands for the reply to a
    /// skill upgrade.
    /// </summary>
    USER_METHODE_LEARN_SKILL_USER_MAGIC_METHODE_MSG = 33,    //UP_SKILL_LEVEL：升级技能的回包
    USER_METHODE_GET_OLD_MONEY_BACK_BACK = 34,               //stGetOldMoneyBackClientCmd
    USER_METHODE_GET_OLD_LIST_BACK = 35,                     //stGetOldMoneyListClientCmd
    //以下消息客户端没有对应的命令类，取不和上面重复的值
    USER_METHODE_RESIST_DEAMON_MAGIC_METHODE_MSG = 38,
    /// <summary>
    /// 38 to 42 follow on after the highest value above, 35, so none of these collide with a value
    /// that has a command class.
    /// </summary>
    USER_METHODE_LEVELUP_SKILL_USER_MAGIC_METHODE_MSG = 39,
    USER_METHODE_ADD_SKILL_USER_MAGIC_METHODE_MSG = 40,
    USER_METHODE_REFRESH_ARM_USER_MAGIC_METHODE_MSG = 41,
    /// <summary>
    /// Every value must fit in a byte, the enum's underlying type.
    /// </summary>
    USER_METHODE_COUNTER_ATTACK_METHODE = 42,
}
