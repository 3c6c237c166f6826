// 服务器消息的二级协议号（gsParam），CEventMgr 按一级命令（Gscmd）分到各个 Parse 函数后再按这些值分发。
// 每个值就是该 case 里解包的命令类在构造函数中设置的 gsParam，注释里写出那个类。

/// <summary>
/// 选择角色命令（Gscmd.SELECT_CLIENT_CMD）
/// </summary>
public enum enumSelectMessage
{
    USER_LITE_INFO_SELECT_USER_CMD = 1,     // LoginClientCmd.stUserInfoClientCmd 角色列表
    CHECK_NAME_SELECT_USER_CMD = 5,         // LoginClientCmd.stCheckNameSelectClientCmd
    RETURN_DELETE_SELECT_USER_CMD = 6,      // LoginClientCmd.stReturnDeleteSelectClientCmd
    /// <summary>
    /// No body follows this code, so its handler has nothing to unpack; it is the only member here
    /// without a message class.
    /// </summary>
    RETURN_PASSWORD_CHECK = 7,              // 数字密码错误（无消息体）
    KICK_USER_SELECT_USER_CMD = 9,          // LoginClientCmd.stFangChenMiSelectClientCmd 踢下线
    RETURN_NUM_PASS_SELECT_USER_CMD = 10,   // LoginClientCmd.stReturnSelectUserClientCmd 返回选人界面
    ACTIVE_GAME_USER_SELECT_USER_CMD = 11,  // LoginClientCmd.stActiveGameUserClientCmd
}

/// <summary>
/// 时间命令（Gscmd.TIME_CLIENT_CMD）
/// </summary>
public enum enumTimerMessage
{
    /// <summary>
    /// Time sub-commands run from 1 to 6 without gaps.
    /// </summary>
    TIME_USERATTIME_TIMER_SELECT_CMD = 1,       // LoginClientCmd.stGameTimeTimerClientCmd 游戏时间
    TIME_CONFIRM_TIMER_MAPSCREEN_CMD = 2,       // LoginClientCmd.stRequestUserGameTimeTimerClientCmd 服务器请求确认时间
    TIME_USER_GAMETIME_TIMER_SELECT_CMD = 3,    // LoginClientCmd.stUserGameTimeTimerClientCmd
    TIME_USERATTIME_TIMER_MAPSCREEN_CMD = 4,    // LoginClientCmd.stPingTimeTimerClientCmd ping
    TIME_ZERO_TIMER_REDAY_CMD = 5,              // LoginClientCmd.stZeroTimerClientCmd 零点
    TIME_UPDATE_TIMER_REDAY_CMD = 6,            // LoginClientCmd.stUpdateTClientCmd
}

/// <summary>
/// 聊天命令（Gscmd.CHAT_CLIENT_CMD）
/// </summary>
public enum enumChatMessage
{
    /// <summary>
    /// Team changes (2–5, 14, 16, 19, 21, 22, 27, 35) arrive under this chat command as well.
    /// </summary>
    CHAT_CHANNEL_CHAT_CMD = 1,                  // ChatClientCmd.stChannelChatClientCmd
    CHAT_DIS_TEAM_CHAT_CMD = 2,                 // REMOVE_TEAM_USERCMD_CLIENT 解散队伍
    CHAT_ADD_TEAM_CHAT_CMD = 3,                 // ChatClientCmd.stAddTeamMemberClientCmd
    CHAT_REMOVE_TEAM_CHAT_CMD = 4,              // ChatClientCmd.stRemoveTeamMemberClientCmd
    CHAT_REQUEST_TEAM_CHAT_CMD = 5,             // ChatClientCmd.stRequestTeamClientCmd
    CHAT_RETURN_CHAT_DATA_CHAT_CMD = 8,         // ChatClientCmd.stRetChatDataInfoClientCmd
    CHAT_TEAM_VOICE_CHAT_CMD = 9,               // ChatClientCmd.stTeamVoiceClientCmd
    CHAT_OFFLINE_TEAM_CMD = 14,                 // ChatClientCmd.stTeamMemberOfflineClientCmd
    CHAT_SEARCH_TEAM_CHAT_CMD = 16,             // ChatClientCmd.stSearchTeamListClientCmd
    CHAT_FRESHMEMBER_TEAM_CMD = 19,             // ChatClientCmd.stFreshTeamMemberClientCmd
    SET_TEAM_INFO_CHAT_CMD = 21,                // ChatClientCmd.stReqSetTeamInfoClientCmd
    REQUEST_TEAM_APPLY_LIST_CHAT_CMD = 22,      // ChatClientCmd.stReqTeamApplyListClientCmd
    CHAT_REQUEST_COUNTRY_HELP_CHAT_CMD = 23,    // ChatClientCmd.stRequestCountryHelpClientCmd
    CHAT_COUNTRY_CHAT_CMD = 24,                 // KILL_FOREIGNER_CLIENT 国家消息（不处理）
    CHAT_REFRESH_BOSS_CHAT_CMD = 25,            // ChatClientCmd.stRefreshBossClientCmd
    CHAT_CHANGE_LEADER_TEAM_CMD = 27,           // ChatClientCmd.stRequestChangeTeamLeaderClientCmd
    CHAT_ONLINE_TEAM_CMD = 35,                  // ChatClientCmd.stTeamMemberOnlineClientCmd
    SEND_BEAUTI_LIST_CHAT_CMD = 39,             // ChatClientCmd.stHongBaoListClientCmd
    CHAT_YUYIN_VARS_CHAT_CMD = 40,              // YUYANBAO_VARS_CLIENT_2（不处理）
    NOTICE_TASK_CHAT_CMD = 41,                  // ChatClientCmd.stNoticeTaskList
    CHAT_YUYIN_YUYANBAO_VARS_CHAT_CMD = 42,     // YUYANBAO_VARS_BIG_CLIENT：stYuYanBaoVarsClientCmd(128)
}

/// <summary>
/// 交易命令（Gscmd.TRADE_CLIENT_CMD）
/// </summary>
public enum TradeMessageType
{
    /// <summary>
    /// 0 is also default(TradeMessageType), so an unset field of this type reads as
    /// REQUEST_TRADE_TRADE_CMD.
    /// </summary>
    REQUEST_TRADE_TRADE_CMD = 0,            // ItemClientCmd.stRequestTradeClientCmd
    BEGIN_TRADE_TRADE_CMD = 2,              // ItemClientCmd.stBeginTradeClientCmd
    COMMIT_TRADE_TRADE_CMD = 5,             // ItemClientCmd.stCommitTradeClientCmd
    CANCEL_TRADE_TRADE_CMD = 6,             // ItemClientCmd.stCancelTradeClientCmd
    FINISH_TRADE_TRADE_CMD = 7,             // ItemClientCmd.stFinishTradeClientCmd
    ADD_OBJECT_TRADE_CMD = 8,               // ItemClientCmd.stAddObjectTradeClientCmd
    REMOVE_OBJECT_TRADE_CMD = 9,            // ItemClientCmd.stRemoveObjectTradeClientCmd
    VISIT_NPC_TRADE_CMD = 10,               // ItemClientCmd.stVisitNpcTradeClientCmd
    STROE_INFO_NPC_TRADE_CMD = 15,          // ItemClientCmd.stStoreInfoNpcTradeClientCmd
    FRESH_SHOP_TRADE_CMD = 25,              // ItemClientCmd.stFreshShopTradeClientCmd
    VISIT_POINT_NPC_TRADE_CMD = 26,         // 积分商店（不处理）
    PRESTIGE_SHOP_NPC_TRADE_CMD = 27,       // 声望商店（不处理）
    GIVE_AWARD_TRADE_CMD = 30,              // ItemClientCmd.stGiveAwardTradeClientCmd
    AWARD_LIST_TRADE_CMD = 31,              // ItemClientCmd.stAwardListTradeClientCmd
    ACTIVE_CODE_TRADE_CMD = 35,             // ItemClientCmd.stActiveCodeTradeClientCmd
    GET_ACTIVE_AWARD_TRADE_CMD = 36,        // ItemClientCmd.stGetActiveAwardClientCmd
    GET_QUEST_AWARD_TRADE_CMD = 37,         // ItemClientCmd.stGetQuestAwardClientCmd
    QUEST_AWARD_LIST_TRADE_CMD = 38,        // ItemClientCmd.stQuestAwardListClientCmd
    MOBILE_VISIT_NPC_TRADE_CMD = 39,        // ItemClientCmd.stMobileVisitNpcTradeClientCmd
    RET_BOX_OPEN_TRADE_MOBILE_CMD = 40,     // ItemClientCmd.stRetBoxOpenTradeMobileClientCmd
    BUY_OBJECT_TRADE_CMD = 42,              // ItemClientCmd.stRetBuyObjectUserCmd
    BOX_OPEN_NUM_TRADE_CMD = 44,            // ItemClientCmd.stBoxOpenNumClientCmd
    /// <summary>
    /// This is the highest trade value. ItemMessageType 13 and 45 and AuctionMessageType 46 are
    /// also read under the trade command, and none of them repeats a value of this enum.
    /// </summary>
    UNION_WAREHOUSE_ITEM_LIST_CMD = 50,     // ItemClientCmd.stUnionWareHouseItemList
}

/// <summary>
/// 物品命令（Gscmd.ITEM_CLIENT_CMD，另有几项在交易命令里处理）
/// </summary>
public enum ItemMessageType
{
    /// <summary>
    /// Has the same value, 13, as ADD_USER_SKILL_PROPERTY_CMD below. This one is read under the
    /// trade command and that one under the item command. As enum values the two are equal, so
    /// ToString may return either name, and a switch can list only one of them.
    /// </summary>
    SHOP_NPC_PROPERTY_CMD = 13,             // ItemClientCmd.stShopNpcTradeClientCmd（交易命令）
    ADD_USER_SKILL_PROPERTY_CMD = 13,       // ItemClientCmd.stAddUserSkillPropertyClientCmd
    UPGRADE_USER_SKILL_PROPERTY_CMD = 14,   // ItemClientCmd.stUpgradeUserSkillPropertyClientCmd
    SEND_PLAYER_VOICE_POS_PROPERTY_CMD = 20,// ItemClientCmd.stSendVoicePosClientCmd
    /// <summary>
    /// 45 and the auction value 46 sit in the trade command's gap between 44 and 50.
    /// </summary>
    ACHIEVEMENT_LIST_PROPERTY_CMD = 45,     // ItemClientCmd.stAchievementListClientCmd（交易命令）
    /// <summary>
    /// This enum's item-command values (13, 14, 20, 121, 126, 139–149) fall in gaps of
    /// enumpropertyMessageType, so the two enums share one dispatch on gsParam without a clash.
    /// </summary>
    ZHANLING_SKILL_MI_CMD = 121,            // ItemClientCmd.stZhanLingSkillMiClientCmd
    ADD_OBJECT_M_PROPERTY_CMD = 126,        // ItemClientCmd.stAddObjectMPropertyClientCmd
    JINGMAI_CMD = 139,                      // ItemClientCmd.stJingMaiInfoClientCmd
    SOUSUOHUN_CMD = 140,                    // ItemClientCmd.stSoulInfoClientCmd
    STR_CMD = 141,                          // ItemClientCmd.stStrClientCmd
    USE_SMELTSOUL_CMD = 142,                // ItemClientCmd.stSmeltSoulClientCmd
    WEISHI_CMD = 143,                       // ItemClientCmd.stWeiShiClientCmd
    WEISHI_UPGRADE_CMD = 144,               // ItemClientCmd.stWeiShiUpgradeClientCmd
    QIAN_XIAN_NPC_INFO_CMD = 145,           // ItemClientCmd.stRecruitmentInfoClientCmd
    QIAN_XIAN_BIND_CMD = 146,               // ItemClientCmd.stRecruitmentBindClientCmd
    /// <summary>
    /// 139 to 149 are consecutive.
    /// </summary>
    JINHUALUN_CMD = 147,                    // ItemClientCmd.stJinHuaLunClientCmd
    BAGUA_CMD = 148,                        // ItemClientCmd.stBaGuaUpgradeClientCmd
    SHENGXIAO_CMD = 149,                    // ItemClientCmd.stShengXiaoUpgradeClientCmd
}

/// <summary>
/// 拍卖（在交易命令里处理）
/// </summary>
public enum AuctionMessageType
{
    /// <summary>
    /// The only auction sub-command. It has its own enum, although it is read with the trade
    /// values.
    /// </summary>
    AUCTION_LIST_AUCTION_CMD = 46,          // ItemClientCmd.stAuctionListClientCmd
}

/// <summary>
/// 物品属性命令（Gscmd.ITEM_CLIENT_CMD）
/// </summary>
public enum enumpropertyMessageType
{
    /// <summary>
    /// Together with ItemMessageType, these cover the item command. Values run from 2 to 138, and
    /// none repeats inside this enum.
    /// </summary>
    REMOVE_OBJECT_PROPERTY_CMD = 2,         // ItemClientCmd.stRemoveObjectPropertyClientCmd
    SWAP_OBJECT_PROPERTY_CMD = 3,           // ItemClientCmd.stSwapObjectPropertyClientCmd
    USER_EQUIT_PROPERTY_SVR_CMD = 5,        // 不处理
    REF_COUNT_OBJECT_PROPERTY_CMD = 6,      // ItemClientCmd.stRefCountObjectPropertyClientCmd
    USE_OBJECT_PROPERTY_CMD = 7,            // ItemClientCmd.stUseObjectPropertyClientCmd
    ACTIVESKILL_PROPERTY_CLIENT_CMD = 9,    // ItemClientCmd.stItemPropertyClientCmd
    /// <summary>
    /// ADD_USERSKILL here is 10, while ItemMessageType.ADD_USER_SKILL_PROPERTY_CMD is 13; the names
    /// are alike but the values differ.
    /// </summary>
    ADD_USERSKILL_PROPERTY_CMD = 10,        // 不处理
    EQUIP_SKILL_PROPERTY_CMD = 11,          // ItemClientCmd.stEquipSkillClientCmd
    DEL_USER_SKILL_PROPERTY_CMD = 15,       // REMOVEUSERSKILL_PROPERTY_CLIENT（不处理）
    SEVEN_DAY_LOGIN_PROPERTY_CMD = 18,      // ItemClientCmd.stSevenDayListClientCmd
    SEVEN_DAY_LOGIN_LIST_PROPERTY_CMD = 19, // ItemClientCmd.stSevenDayAwardClientCmd
    BUCHANG_LIST_PROPERTY_CMD = 21,         // 补偿列表（不处理）
    TRAILER_CLIENT_CMD = 22,                // 不处理
    ADDONE_CHATBUBBLE_CMD = 23,             // 不处理
    OBJECT_CLIENT_CMD = 24,                 // 不处理
    SUIT_PROPERTY_CLIENT_CMD = 25,          // 不处理
    MAINUSER_CLIENT_CMD = 30,               // ItemClientCmd.stSelectReturnMainUserPropertyClientCmd
    DUR_CLIENT_CMD = 31,                    // ItemClientCmd.stDurabilityClientCmd
    STATE_CLIENT_CMD = 32,                  // ItemClientCmd.stSelectReturnStatesPropertyClientCmd
    STATE_PROPERTY_CLIENT_CMD = 37,         // ItemClientCmd.stSelectReturnStatePropertyClientCmd
    ADD_LIST_OBJECT_CLIENT_CMD = 41,        // ItemClientCmd.stAddObjectListPropertyClientCmd
    PAUSE_STATE_PROPERTY_CLIENT_CMD = 42,   // ItemClientCmd.stPauseStatusPropertyClientCmd
    EQUIP_LEVELUP_PROPERTY_CMD = 101,       // STARUP_PROPERTY_CLIENT（不处理）
    EQUIP_REMOULD_PROPERTY_CMD = 103,       // EQUIPREMAKE_PROPERTY_CLIENT（不处理）
    /// <summary>
    /// 120 comes just below ItemMessageType.ZHANLING_SKILL_MI_CMD (121). From here to 138, the two
    /// enums interleave: 124, 125 and 127–138 are here, and 121 and 126 are there.
    /// </summary>
    USER_PROPERTY_SVR_CMD = 120,            // ItemClientCmd.stResponsePropertyClientCmd
    JINGSHI_PROPERTY_CLIENT_CMD = 124,      // ItemClientCmd.stGemStoneListClientCmd
    ITEM_CD_CLIENT_CMD = 125,               // ItemClientCmd.stItemCDListClientCmd
    ITEMM_SVR_CMD = 127,                    // ADDUSEROBJECT_LIST_M_PROPERTY_CLIENT（不处理）
    DIAOYU_START_PROPERTY_CMD = 128,        // ItemClientCmd.stDiaoYuStartClientCmd
    AWARD_NOTIFY_PROPERTY_CMD = 129,        // ItemClientCmd.stAwardNotifyClientCmd
    UNBIND_EQUIP_OBJECT_PROPERTY_CMD = 130, // ItemClientCmd.stUnBindEquipPropertyClientCmd
    REBUILD_EQUIP_INFO_PROPERTY_CMD = 131,  // ItemClientCmd.stReBuildEquipINfoClientCmd
    ACUPOINT_PROPERTY_CMD = 133,            // ItemClientCmd.stAcuPointClientCmd
    COOK_LIST_PROERTY_CMD = 135,            // ItemClientCmd.stCookListClientCmd
    COOK_ADD_PROERTY_CMD = 136,             // ItemClientCmd.stCookAddClientCmd
    ARTI_FUNC_PROPERTY_CMD = 137,           // ItemClientCmd.stArtiFuncCmd
    SHENGBING_CMD = 138,                    // ItemClientCmd.stShengBingInfoClientCmd
}

/// <summary>
/// 帮派命令（Gscmd.UNION_CLIENT_CMD）
/// </summary>
public enum UnionMessageType
{
    /// <summary>
    /// CHECK_UNION_CMD and ARRANGEMENT_ACT are both 1. Per its comment, ARRANGEMENT_ACT is a notify
    /// type value, not a gsParam, so the match is only numeric, but ToString of 1 may return either
    /// name.
    /// </summary>
    CHECK_UNION_CMD = 1,                    // UNION_STATUS_CHECK_CLIENT 满足建帮条件
    ARRANGEMENT_ACT = 1,                    // stNotifyNewDataClientCmd.type：NotifyTip.eNotifyNew_applyList 有人申请入帮
    RETURN_CHECK_UNION_CMD = 3,             // UnionClientCmd.stServerReturnUnionCheckClientCmd
    NOTIFY_REFUSE_CMD = 4,                  // 不处理
    KICK_UNION_CMD = 8,                     // FIRE_MEMBER_FROM_UNION_CLIENT 被踢出帮派
    RET_UNION_REFUSE_CMD = 9,               // 不处理
    NOTE_CHANGE_MEMBER_INFO_CMD = 10,       // UnionClientCmd.stBroadcastMemberInfoClientCmd
    RTN_UNION_BASE_INFO_CMD = 11,           // UnionClientCmd.stUnionBaseInfoClientCmd
    EQUIT_UNION_CMD = 12,                   // UNIONMEMBER_LEAVE_UNION_CLIENT 离开帮派
    NOTE_UNION_CMD = 15,                    // UnionClientCmd.stNoteUnionClientCmd
    RETURN_ALTER_MONEY_CMD = 23,            // REQ_UNION_MONEY_CLIENT（不处理）
    RTN_UNION_NAME_CMD = 28,                // UnionClientCmd.stRtnUnionNameClientCmd
    AUTO_APPLY_ADD_UNION_CMD = 32,          // UnionClientCmd.stAutoApplyAddUnionRetClientCmd
    RETURN_ADD_UNION_CMD = 33,              // UnionClientCmd.stApplyForAddUnionClientCmd
    RET_UNION_APPLY_LIST_CMD = 35,          // UnionClientCmd.stRtnApplyListClientCmd
    RTN_UNION_INFO_LIST_CMD = 37,           // UnionClientCmd.stRtnUnionInfoListClientCmd
    CALL_UNION_CMD = 43,                    // UnionClientCmd.stRtnUnionCallMemberClientCmd
    DEMOCRATIC_SUCC_UNION_CMD = 51,         // REQ_CONVERT_ELITE_UNION_CLIENT 转为精英帮派成功
    REQ_UNION_LISTCOPY_UNION_CMD = 62,      // UnionClientCmd.stReqUnionListCopyInfoClientCmd
    REQ_UNION_COPY_UNION_CMD = 63,          // UnionClientCmd.stReqUnionCopyInfoClientCmd
    REQ_UNION_ITEM_COPY_UNION_CMD = 64,     // UnionClientCmd.stReqUnionItemCopyInfoClientCmd
    REQ_UNION_USER_ITEM_COPY_UNION_CMD = 65,// UnionClientCmd.stReqUnionItemUserCopyInfoClientCmd
    REQ_UNION_LOGSERVER_UNION_CMD = 66,     // REQ_UNION_ITEM_LOG_COPY_INFO（客户端不应收到）
    REQ_UNION_LOGCLIENT_UNION_CMD = 67,     // UnionClientCmd.stReqUnionLogCopyInfoClientCmd
    REQ_UNION_MYITEMLIST_UNION_CMD = 68,    // UnionClientCmd.stReqUnionMyItemCopyInfoClientCmd
    REQ_SET_UNIONBOSSTIME_UNION_CMD = 69,   // UnionClientCmd.stReqSetUnionBossInfoClientCmd
    /// <summary>
    /// 62–74 run without gaps; this enum has no 75 or 76 before the 77–82 group.
    /// </summary>
    RTN_UPUNION_LEVEL_CMD = 70,             // UnionClientCmd.stReqUpUnionLevelClientCmd
    RETURN_OFFLINE_MSG_UNION_CMD = 72,      // UnionClientCmd.stReqUnionOfflineMsgClientCmd
    REQ_UNION_CDK_LIST_UNION_CMD = 73,      // UnionClientCmd.stReqUnionCdkList
    SET_UNION_CDK_TAG_UNION_CMD = 74,       // UnionClientCmd.stSetUnionCdkTag
    UNION_MONEY_UP_SET_CMD = 77,            // UnionClientCmd.stUnionCangKuUpSetClientCmd
    UNION_OBJECT_SET_CMD = 78,              // UnionClientCmd.stUnionCangKuObjClientCmd
    UNION_NOTE_SET_CMD = 79,                // UnionClientCmd.stUnionCangKuLogClientCmd
    UNION_CONTRIBUTE_SET_CMD = 80,          // UnionClientCmd.stUnionCangKuConClientCmd
    UNION_FORBIDDEN_CHAT_TIME_CMD = 81,     // UnionClientCmd.stUnionForbiddenChatClientCmd
    GET_UNION_INFO_CMD = 82,                // UnionClientCmd.stGetUnionInfoClientCmd
}

/// <summary>
/// 帮派成员命令（Gscmd.UNION_CLIENT_CMD）
/// </summary>
public enum enumUnionMessageType
{
    /// <summary>
    /// 5–7 fill the gap between NOTIFY_REFUSE_CMD (4) and KICK_UNION_CMD (8) in UnionMessageType,
    /// so both enums share the union command without a clash.
    /// </summary>
    RET_UNION_MEMBER_CMD = 5,               // UnionClientCmd.stAllUnionMemberClientCmd
    RETURN_UNION_MSG_CMD = 6,               // UnionClientCmd.stReturnUnionMemberInfoClientCmd
    NOTIFY_ADD_CMD = 7,                     // UnionClientCmd.stAddMemberToUnionClientCmd
}

/// <summary>
/// 任务命令（Gscmd.QUEST_CLIENT_CMD）与副本命令（Gscmd.COPY_CLIENT_CMD）
/// </summary>
public enum enumQuestType
{
    /// <summary>
    /// Members above the copy comment are quest sub-commands, and those below are copy
    /// sub-commands. The two groups are read under different first-level commands, so they can
    /// reuse numbers.
    /// </summary>
    QUEST_DATA_USER_QUEST = 1,                  // QuestClientCmd.stQuestInfoClientCmd
    QUEST_VAR_USER_QUEST_CMD = 2,               // QuestClientCmd.stQuestVarsClientCmd
    /// <summary>
    /// Has the same value, 5, as ACTIVITY_INFO_QUEST_CMD in the copy group, so casting 5 to this
    /// enum gives a value equal to both names.
    /// </summary>
    QUEST_REFRESH_ESCORT_BAND_NPC_QUEST_CMD = 5,// CART_CONTROL_QUEST_CLIENT 运镖（不处理）
    GIVE_UP_USER_QUEST_CMD = 6,                 // 不处理
    REQ_FIN_QUEST_USER_QUEST_CMD = 11,          // QuestClientCmd.stReqFinQuestSetClientCmd
    /// <summary>
    /// This group uses 33–40, 42, 43 and 46. The gaps at 44 and 45 are taken by QuestMessageType's
    /// union-fight values, so the quest command has no clash between the two enums.
    /// </summary>
    AWARD_RET_NOTIFY_QUEST_CMD = 33,            // QuestClientCmd.stAwardRetNotifyClientCmd
    PI_PEI_AWARD_QUEST_CMD = 34,                // QuestClientCmd.stPiPeiAwardClientCmd
    CHECK_WAR_SCORE_QUEST_CMD = 35,             // QuestClientCmd.stCheckWarScoreClientCmd
    NOTIFY_WAR_SCORE_QUEST_CMD = 36,            // QuestClientCmd.stNotifyWarScoreClientCmd
    NOTIFY_FLAG_POS_QUEST_CMD = 37,             // QuestClientCmd.stNotifyFlagPosClientCmd
    NOTIFY_COPY_SCORE_PAIHANG_CMD = 38,         // QuestClientCmd.stNotifyCopyScorePaiHangClientCmd
    NOTIFY_COPY_BOSS_QUEST_CMD = 39,            // QuestClientCmd.stNotifyCopyBossClientCmd
    KEJU_TEST_QUEST_CMD = 40,                   // QuestClientCmd.stKeJuTestClientCmd
    KEJU_NEXT_TEST_QUEST_CMD = 42,              // QuestClientCmd.stKeJuNextTestClientCmd
    GOUHUO_TEST_QUEST_CMD = 43,                 // QuestClientCmd.stGouHuoTestClientCmd
    CHECK_GHOST_KILL_QUEST_CMD = 46,            // QuestClientCmd.stCheckGhostKillClientCmd

    // 副本命令
    INTO_COPY_QUEST_CMD = 3,                    // QuestClientCmd.stIntoCopyClientCmd
    ACTIVITY_INFO_QUEST_CMD = 5,                // QuestClientCmd.stActivityInfoClientCmd
    MOVE_INVADE_QUEST_CMD = 10,                 // 不处理
    NPC_LOST_OBJECT_QUEST_CMD = 17,             // QuestClientCmd.stNpcLostObjectClientCmd
    /// <summary>
    /// 18 and 19 also appear in QuestMessageType as CONTENT_ACTIVE_QUEST and
    /// GET_ACTIVE_REWARD_QUEST, but those are quest-command values, not copy ones.
    /// </summary>
    ZUANSHI_COPY_INFO_QUEST_CMD = 18,           // QuestClientCmd.stZuanShiCopyInfoClientCmd
    DIFFICULT_COPY_INFO_QUEST_CMD = 19,         // QuestClientCmd.stDifficultCopyInfoClientCmd
}

/// <summary>
/// 任务命令（Gscmd.QUEST_CLIENT_CMD）与副本命令（Gscmd.COPY_CLIENT_CMD）
/// </summary>
public enum QuestMessageType
{
    /// <summary>
    /// The quest values here (4, 16, 18–20, 44, 45) all fall in gaps of enumQuestType's quest
    /// group.
    /// </summary>
    ABANDON_QUEST_USER_QUEST_CMD = 4,       // QuestClientCmd.stAbandonQuestClientCmd
    ADD_LIST_ACTIVE_QUEST = 16,             // QuestClientCmd.stAddListActiveClientCmd
    CONTENT_ACTIVE_QUEST = 18,              // QuestClientCmd.stContentActiveClientCmd
    GET_ACTIVE_REWARD_QUEST = 19,           // QuestClientCmd.stGetActiveRewardClientCmd
    REPUTE_SEAL_ACTIVE_QUEST = 20,          // 不处理
    UNION_FIGHT_SCORE_QUEST_CMD = 44,       // QuestClientCmd.stUnionFightScoreClientCmd
    UNION_FIGHT_WENYI_QUEST_CMD = 45,       // QuestClientCmd.stUnionFightWenYiClientCmd

    // 副本命令
    CHOU_JIANG = 31,                        // QuestClientCmd.stChouJiangClientCmd
    LUCK_STAR = 32,                         // QuestClientCmd.stLuckStarClientCmd
}

/// <summary>
/// 宠物命令（Gscmd.PET_CLIENT_CMD）
/// </summary>
public enum PetMessageType
{
    /// <summary>
    /// Pet values run from 1 to 22, with gaps at 2, 8, 11, 16, 19 and 20.
    /// </summary>
    SET_AI_PET_CMD = 1,                     // PetClientCmd.stSetAIPetClientCmd
    REFRESH_DATA_PET_CMD = 3,               // PetClientCmd.stRefreshDataPetClientCmd
    CHANGE_NAME_PET_CMD = 4,                // PetClientCmd.stChangeNamePetClientCmd
    COPY_COUNT_PET_CMD = 5,                 // 不处理
    GIVEUP_PET_CMD = 6,                     // DELPET_PET_CLIENT（不处理）
    REFRESH_DATA_2021_PET_CMD = 7,          // PetClientCmd.stRefreshData2021PetClientCmd
    CALLPET_ATTR = 9,                       // PetClientCmd.stCallPetAttrClientCmd
    PUTUP_PET_CMD = 10,                     // PetClientCmd.stPutUpPetClientCmd
    REFRESH_ATTR_PET_CMD = 12,              // HP_EXP_PET_CLIENT（不处理）
    RESET_TALENTS_PET_CMD = 13,             // PetClientCmd.stResetTalentsPetClientCmd
    USE_YUSHOU_SKILL_PET_CMD = 14,          // PetClientCmd.stUseYuShouSkillPetClientCmd
    SWITCH_CHARACTER_PET_CMD = 15,          // PetClientCmd.stSwitchCharacterPetClientCmd
    PLAN_TABLE_PET_CMD = 17,                // 不处理
    WANSHUXING_PET_CMD = 18,                // 不处理
    HORSE_LIST_PET_CMD = 21,                // PetClientCmd.stHorseListClientCmd
    HORSE_CHANGE_PET_CMD = 22,              // PetClientCmd.stHorseChangeClientCmd
}

/// <summary>
/// 移动命令（Gscmd.MOVE_CLIENT_CMD）
/// </summary>
public enum enumMove
{
    /// <summary>
    /// No member is named for 1. User moves use 2 and NPC moves use 20.
    /// </summary>
    MOVE_FORWARD_USER_MAP_CMD = 2,          // UserMagicClientCmd.stUserMoveMoveClientCmd
    MOVE_SAFE_ZONE_MAP_CMD = 3,             // UserMagicClientCmd.stSafeZoneMoveClientCmd
    MOVE_FORWARD_NPC_MAP_CMD = 20,          // UserMagicClientCmd.stNpcMoveMoveClientCmd
}

/// <summary>
/// 地图数据块里的对象类型（stMapDataMapScreenMobileClientCmd.mdih.type）
/// </summary>
public enum enumMapDataType
{
    /// <summary>
    /// Mirrors mdih.type. 0 is also default(enumMapDataType), so an unset value reads as
    /// MAPDATATYPE_USER.
    /// </summary>
    MAPDATATYPE_USER = 0,
    MAPDATATYPE_NPC = 1,
    MAPDATATYPE_BUILDING = 2,
    MAPDATATYPE_ITEM = 3,
    /// <summary>
    /// Five types, numbered 0–4 without gaps.
    /// </summary>
    MAPDATATYPE_PET = 4,
}

/// <summary>
/// stMagicStartClientCmd.type：技能目标的种类
/// </summary>
public enum enumTargetType
{
    /// <summary>
    /// The only named target kind; any other number cast to this type has no name.
    /// </summary>
    USER_SKILL_TARGET_USER = 0,             // 目标是玩家
}

/// <summary>
/// stGetOldMoneyBackClientCmd.action（与 UserMagicClientCmd.GetOldAct 相同：1列表 2领取 3领取成功）
/// </summary>
public enum enumActionType
{
    /// <summary>
    /// Only step 3 has a member. Steps 1 and 2 from the summary have none, so casting them gives
    /// unnamed values.
    /// </summary>
    ACTION_COMMIT = 3,                      // 领取成功
}

namespace gameserverclient
{
    /// <summary>
    /// 游戏服务器发给客户端的一级命令（与 DefineClientCmd.Gscmd 的值相同）
    /// </summary>
    public enum enumGameServerClientCmd
    {
        /// <summary>
        /// Lives in its own namespace. Each value equals the Gscmd entry named beside it, so casts
        /// between the two enums keep their meaning.
        /// </summary>
        CMD_CLIENT_DATAUSER = 3,        // DefineClientCmd.Gscmd.DATA_CLIENT_CMD
        CMD_CLIENT_MAPSCREEN = 5,       // DefineClientCmd.Gscmd.MAP_CLIENT_CMD
        /// <summary>
        /// Only three first-level commands are named here, so a cast of any other Gscmd value has
        /// no name in this enum.
        /// </summary>
        CMD_CLIENT_PAIHANG = 52,        // DefineClientCmd.Gscmd.PAIHANG_CLIENT_CMD
    }
}
