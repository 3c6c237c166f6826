/*
 * Turns raw server messages into client state and UI changes. HandleCommond reads a category byte
 * at offset 0 and a sub-type byte at offset 5. It first checks whether the message answers a
 * request the client is waiting on in GlobalBehaviour.cmdDict; if not, it switches on the category
 * and calls one Parse method. Each Parse method switches on the sub-type, unpacks the bytes into
 * the matching command class and passes the fields to GlobalData, the scene controllers or an open
 * UI layer. A false return makes HandleCommond log an unhandled-protocol warning. Many parsers
 * return true when RoleController.GetInstance is null, which drops the message without that
 * warning.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using static DefineClientCmd;
using static LoginClientCmd;
using static MapDataClientCmd;
using static ChatClientCmd;
using static ItemClientCmd;
using static UserMagicClientCmd;
using static UnionClientCmd;
using static RelationClientCmd;
using static QuestClientCmd;
using static PetClientCmd;
using static MailAuctionClientCmd;

public class CEventMgr : MonoBehaviour
{
    /// <summary>
    /// Static handle to the component. It is set only in Awake, so it is null before any CEventMgr
    /// has awoken, and a second CEventMgr in the scene replaces the first one.
    /// </summary>
    private static CEventMgr instance;
    /// <summary>
    /// Only returns the stored field and creates nothing, so callers must handle a null result
    /// while the scene is still loading.
    /// </summary>
    public static CEventMgr GetInstance
    {
        get
        {
            return instance;
        }
    }

    /// <summary>
    /// Unity calls Awake once when the component is created. That is the only place the static
    /// instance is assigned.
    /// </summary>
    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// 这是总共的消息处理入口(二维协议分拆到各子模块)
    /// </summary>
    /// <param name="msg"></param>
    public void HandleCommond(byte[] msg)
    {
        // Bytes 0 and 5 are read just below, so a buffer shorter than six bytes is logged and
        // rejected with IndexOutOfRangeException. Nothing here catches the exception; it reaches
        // the caller of HandleCommond.
        if (msg.Length < 6)
        {
            Debug.Log(msg.Length);
            throw new IndexOutOfRangeException("msg error");
        }
        // Offset 0 selects the Gscmd category for the switch below. Offset 5 is the sub-type each
        // Parse method switches on. Bytes 1 to 4 are not read by the dispatcher.
        byte cmd = msg[0];
        byte param = msg[5];
        Debug.Log("具体协议：" + cmd.ToString() + "-" + param.ToString() + "-" + msg.Length.ToString());
        // Reads the uint that starts at offset 6. When its high bit is set, the message answers a
        // request whose enumerator was stored in cmdDict; otherwise the key lookup is skipped
        // entirely.
        uint keyTmpId = CUtility.BytesTouint(msg, 6);
        if ((keyTmpId & 0x80000000) != 0)
        {
            // Clearing the high bit leaves a 31-bit id. The key packs it as id*100000 + param*100
            // + cmd; for example id 5, param 3 and cmd 7 give 500307. Because param*100 + cmd is
            // at most 25755, these two bytes stay inside the low five decimal digits and the id
            // occupies the rest.
            keyTmpId &= 0x7fffffff;
            long key = keyTmpId * 100000L + param * 100 + cmd;
            // Shared dictionary owned by GlobalBehaviour, filled by whatever code sent the
            // request. This method only reads entries and removes the one it answers.
            Dictionary<long, IEnumerator> dic = GlobalBehaviour.GetInstance.cmdDict;
            if (dic.ContainsKey(key))
            {
                //先回调, 避免重入
                IEnumerator itor = dic[key];
                // The enumerator's Current must be a KeyValuePair<stNullClientCmd,
                // stNullClientCmd>, or the cast throws InvalidCastException. Its Value is the
                // response object that the waiting code will read. When it is null, the bytes are
                // not unpacked, but the enumerator is still resumed and the entry still removed.
                KeyValuePair<stNullClientCmd, stNullClientCmd> kv = (KeyValuePair<stNullClientCmd, stNullClientCmd>)itor.Current;
                stNullClientCmd serverData = kv.Value;
                if (null != serverData)
                {
                    // Fills the response object in place, so the waiting enumerator sees the
                    // server's fields once it is resumed.
                    serverData.UnPack(msg);
                }
                // Resumes the waiting enumerator only after unpacking, so code after its yield
                // already has the data.
                itor.MoveNext();

                // Each pending entry answers one reply. A later message with the same key finds no
                // entry and goes through the category switch like any other message.
                dic.Remove(key);
                return; //一定要返回, 已经回调过了, 下面switch里不回调了.
            }
        }
        // Stays false for categories with no parser and for parsers that return false. Either way,
        // the warning below is logged.
        bool handled = false;
        // The byte is cast straight to Gscmd. Values with no case, and the listed categories whose
        // case only breaks, leave handled false.
        switch ((Gscmd)cmd)
        {
            case Gscmd.LOGIN_CLIENT_CMD:
                handled = ParseLoginMessage(cmd, param, msg);
                break;
            case Gscmd.SELECT_CLIENT_CMD:
                handled = ParseSelectMessage(cmd, param, msg);
                break;
            case Gscmd.DATA_CLIENT_CMD:
                handled = ParseDataMessage(cmd, param, msg);
                break;
            case Gscmd.ITEM_CLIENT_CMD:
                handled = ParsePropertyMessage(cmd, param, msg);
                break;
            case Gscmd.MAP_CLIENT_CMD:
                handled = ParseMapScreenMessage(cmd, param, msg);
                break;
            case Gscmd.MOVE_CLIENT_CMD:
                handled = ParseMoveMessage(cmd, param, msg);
                break;
            case Gscmd.CARD_CLIENT_CMD:
                handled = ParseCradMessage(cmd, param, msg);
                break;
            case Gscmd.ASTROLABE_CLIENT_CMD:
                // Astrolabe and card-kill messages go to static parsers in other classes, which
                // take only the sub-type and the buffer.
                handled = AstrolabeClientCmd.ParseAstrolabeMessage(param, msg);
                break;
            case Gscmd.TIME_CLIENT_CMD:
                handled = ParseTimerMessage(cmd, param, msg);
                break;
            case Gscmd.CHAT_CLIENT_CMD:
                handled = ParseChatMessage(cmd, param, msg);
                break;
            case Gscmd.TRADE_CLIENT_CMD:
                handled = ParseTradeMessage(cmd, param, msg);
                break;
            case Gscmd.MAGIC_CLIENT_CMD:
                handled = ParseMagicMessage(cmd, param, msg);
                break;
            case Gscmd.UNION_CLIENT_CMD:
                handled = ParseUnionMessage(cmd, param, msg);
                break;
            case Gscmd.RELATION_CLIENT_CMD:
                handled = ParseFriendMessage(cmd, param, msg);
                break;
            case Gscmd.QUEST_CLIENT_CMD:
                handled = ParseTaskMessage(cmd, param, msg);
                break;
            case Gscmd.PET_CLIENT_CMD:
                handled = ParsePetMessage(cmd, param, msg);
                break;
            case Gscmd.MAIL_CLIENT_CMD:
                handled = ParseMailMessage(cmd, param, msg);
                break;
            case Gscmd.AUCTION_CLIENT_CMD:
                handled = ParseAuctionMessage(cmd, param, msg);
                break;
            case Gscmd.COPY_CLIENT_CMD:
                handled = ParseCopyMessage(cmd, param, msg);
                break;
            case Gscmd.PAIHANG_CLIENT_CMD:
                handled = ParsePaihangMessage(cmd, param, msg);
                break;
            case Gscmd.CARD_KILL_CLIENT_CMD:
                handled = Assets.Scripts.Framework.Event.CardKillEvent.ParseCardKillMessage(param, msg);
                break;
            // These categories are accepted by the switch but have no handler here, so they always
            // produce the unhandled warning.
            case Gscmd.NULL_CLIENT_CMD:
                break;
            case Gscmd.RELIVE_CLIENT_CMD:
                break;
            case Gscmd.SEPT_CLIENT_CMD:
                break;
            case Gscmd.PING_CLIENT_CMD:
                break;
            case Gscmd.GM_CLIENT_CMD:
                break;
            case Gscmd.NULL_CLIENT2_CMD:
                break;
            case Gscmd.NULL_CLIENT3_CMD:
                break;
            case Gscmd.NULL_CLIENT4_CMD:
                break;
            case Gscmd.NULL_CLIENT5_CMD:
                break;
            case Gscmd.NULL_CLIENT6_CMD:
                break;
            case Gscmd.NULL_CLIENT7_CMD:
                break;
            case Gscmd.NULL_CLIENT8_CMD:
                break;
            case Gscmd.PROTO_BUF_CMD:
                break;
            case Gscmd.NULL_CLIENT10_CMD:
                break;
            case Gscmd.NULL_CLIENT11_CMD:
                break;
            case Gscmd.NULL_CLIENT12_CMD:
                break;
            case Gscmd.NULL_CLIENT13_CMD:
                break;
            case Gscmd.NULL_CLIENT14_CMD:
                break;
            case Gscmd.NULL_CLIENT15_CMD:
                break;
            case Gscmd.NULL_CLIENT16_CMD:
                break;
            default:
                break;
        }

        // Logs the category, sub-type and length of any message nobody claimed, including messages
        // a parser unpacked but answered with false.
        if (!handled)
        {
            Debug.LogWarning("未处理的协议: gsCmd = " + cmd + "  gsParamType = " + param+",Length="+msg.Length);
        }
        // Only clears the local parameter; the caller's reference to the array is unaffected.
        msg = null;
    }

    /// <summary>
    /// Public entry point for relation-category messages (friends, sworn siblings, home,
    /// invitations and helper codes). Sub-types whose case only breaks fall to the trailing return
    /// false, so they are reported as unhandled. Unknown sub-types log gsParamType and return
    /// false.
    /// </summary>
    public bool ParseFriendMessage(byte gsCmd, byte gsParamType, byte[] pCmd)
    {
        switch ((SwornOperate)gsParamType)
        {
            case SwornOperate.eRestore_Relation_list:
                {
                    stSendRelationListClientCmd cmd = new stSendRelationListClientCmd();
                    cmd.UnPack(pCmd);
                    // Passes the whole unpacked list to GlobalData, which rebuilds the friend data
                    // from it.
                    GlobalData.GetInstance.InitalFriendDic(cmd);
                    return true;
                }
            case SwornOperate.eRelation_Status:
                {
                    stRelationStatusClientCmd cmd = new stRelationStatusClientCmd();
                    cmd.UnPack(pCmd);
                    // Forwards the operation code, relation data and name to
                    // GlobalData.OnRelationUpdate, which decides what the change means.
                    GlobalData.GetInstance.OnRelationUpdate(cmd.op, cmd.data, cmd.jieBaiName);
                    return true;
                }
            case SwornOperate.eJieBai_invite:
                break;
            case SwornOperate.eJieBai_dismiss:
                break;
            case SwornOperate.eRelation_Search_Online:
                {
                    stSearchOnlineClientCmd cmd = new stSearchOnlineClientCmd();
                    cmd.UnPack(pCmd);
                    // With results, the list goes to FriendLayer only if that layer is already
                    // open; otherwise the results are dropped. With zero results, the player hears
                    // that no players are online.
                    if(cmd.num > 0)
                    {
                        FriendLayer layer = GlobalBehaviour.GetInstance.GetUILayer<FriendLayer>();
                        if (layer != null)
                        {
                            layer.OnReserchBack(cmd.info);
                        }
                    }
                    else
                    {
                        GlobalBehaviour.GetInstance.PlayTts("目前没有在线玩家");
                    }
                    return true;
                }
            case SwornOperate.eJieBai_Yes_No:
                {
                    //异性情缘ID，被邀请者收到
                    var cmdInfo = new stJieBaiYesOrNoClientCmd();
                    cmdInfo.UnPack(pCmd);

                    // Logs the nested operation before acting on it, which helps trace invite and
                    // kick prompts.
                    Debug.Log((SwornOperate)cmdInfo.op);

                    // Only the invite and kick operations open a dialog. Any other op value does
                    // nothing, but the outer case still returns true, so no warning is logged.
                    switch ((SwornOperate)cmdInfo.op)
                    {
                        case SwornOperate.eJieBai_quest:
                            {
                                // Invites from someone on the player's bad-relation list get no
                                // reply and no dialog. True is still returned so the message is
                                // treated as handled.
                                if (GlobalData.GetInstance.IsRelation(cmdInfo.jieBaiName, RelationClientCmd.eRELATION_TYPE.RELATION_TYPE_BAD))
                                {
                                    //拉黑，拒绝
                                    return true;
                                }
                                string txtStr = cmdInfo.jieBaiName + "邀请你加入结拜，是否同意？";
                                string enStr = "Do you want to become sworn brothers or sisters in the name of " + cmdInfo.jieBaiName + " ?";
                                // The option callbacks close over cmdInfo, so the inviter's name
                                // from this message is sent back whenever the player later picks
                                // an option. Each option sends its own SwornOperate code through
                                // GlobalData.SendSwornOp.
                                var layer = UIBase.CreateMakeSelect(txtStr, enStr, 1, false, false);
                                layer.AddOption("同意结拜", "Yes,I do", () =>
                                {
                                    byte state = (byte)SwornOperate.eJieBai_agree;
                                    GlobalData.GetInstance.SendSwornOp(state, cmdInfo.jieBaiName);
                                });
                                layer.AddOption("拒绝结拜", "No,I don't", () =>
                                {
                                    byte state = (byte)SwornOperate.eJieBai_Refuse;
                                    GlobalData.GetInstance.SendSwornOp(state, cmdInfo.jieBaiName);
                                });



                                break;
                            }
                        case SwornOperate.eJieBai_kick:
                            {
                                string txtStr = "队长希望剔除队伍之外的结拜人员，是否同意？";
                                string enStr = "The team leader wants to remove the sworn members who are not in the team, do you agree?";
                                // Same pattern as the invite prompt, with a kick-agree or
                                // kick-refuse code. The name sent back is the jieBaiName carried
                                // by this message.
                                var layer = UIBase.CreateMakeSelect(txtStr, enStr, 1, false, false);
                                layer.AddOption("同意剔除", "Yes,I do", () =>
                                {
                                    byte state = (byte)SwornOperate.eJieBai_kick_agree;
                                    GlobalData.GetInstance.SendSwornOp(state, cmdInfo.jieBaiName);
                                });
                                layer.AddOption("拒绝剔除", "No,I don't", () =>
                                {
                                    byte state = (byte)SwornOperate.eJieBai_kick_refuse;
                                    GlobalData.GetInstance.SendSwornOp(state, cmdInfo.jieBaiName);
                                });
                                break;
                            }

                    }

                    return true;
                }
            case SwornOperate.eMarry_Refresh_Sound:
                {
                    stRichMarryStateClientCmd cmd = new stRichMarryStateClientCmd();
                    cmd.UnPack(pCmd);
                    // Music state is only applied when the local role exists; otherwise the
                    // unpacked data is discarded and the message still counts as handled.
                    if (RoleController.GetInstance != null)
                    {
                        RoleController.GetInstance.SetLinanMusic(cmd);
                    }
    
                    return true;
                }
            case SwornOperate.INviteUserListInfoCmd:
                {
                    stInviteUserListInfoClientCmd cmd = new stInviteUserListInfoClientCmd();
                    cmd.UnPack(pCmd);
                    // The invite-user list is handed to GlobalData to update nominate-award data.
                    GlobalData.GetInstance.UpdateNominateAward(cmd);
                    return true;
                }
            case SwornOperate.eHomeInfoCmd:
                {
                    RelationClientCmd.stHomeInfoClinetCmd cmd = new stHomeInfoClinetCmd();
                    cmd.UnPack(pCmd);
                    // A null curHomeInfo means no home data was stored yet. In that case an empty
                    // object is created and filled, but HandleHomeOp is not called.
                    bool isInHome = true;
                    if (GlobalData.GetInstance.curHomeInfo == null)
                    {
                        isInHome = false;
                        GlobalData.GetInstance.curHomeInfo = new stHomeInfoClinetCmd();
                    }
                    // Fields are copied into the stored object instead of replacing it, so any
                    // code holding that reference sees the new values.
                    var info = GlobalData.GetInstance.curHomeInfo;
                    info.homeName = cmd.homeName;
                    info.homeUser = cmd.homeUser;
                    info.location = cmd.location;
                    info.weather = cmd.weather;
                    info.weatherEndTime = cmd.weatherEndTime;
                    info.num = cmd.num;
                    info.homeBuild = cmd.homeBuild;
                    info.guZhengMusic1 = cmd.guZhengMusic1;
                    info.guZhengMusic2 = cmd.guZhengMusic2;
                    // HandleHomeOp runs only when home data already existed before this message,
                    // i.e. for updates, not for the first fill.
                    if (isInHome)
                    {
                        GlobalBehaviour.GetInstance.HandleHomeOp();
                    }
                    return true;
                }
            case SwornOperate.eHomeBuildCmd:
                {
                    RelationClientCmd.stHomeBuildClinetCmd cmd = new stHomeBuildClinetCmd();
                    cmd.UnPack(pCmd);
                    // Build updates are ignored until home info has arrived, because
                    // HandleHomeOp(cmd) would have no home to apply them to.
                    if (GlobalData.GetInstance.curHomeInfo == null)
                    {
                        return true;
                    }
                    GlobalBehaviour.GetInstance.HandleHomeOp(cmd);
                    return true;
                }
            case SwornOperate.eHomeRecordListCmd:
                {
                    RelationClientCmd.stHomeRecordListClientCmd cmd = new stHomeRecordListClientCmd();
                    cmd.UnPack(pCmd);
                    // An empty record list is spoken and nothing else happens. Otherwise the
                    // records reach CallNpcLayer only if that layer is open.
                    if (cmd.num == 0)
                    {
                        GlobalBehaviour.GetInstance.PlayTts("没有任何记录", "There is no record");
                        return true;
                    }
                    CallNpcLayer layer = GlobalBehaviour.GetInstance.GetUILayer<CallNpcLayer>();
                    if (layer != null)
                    {
                        layer.UpdateHomeList(cmd.info);
                    }
                    return true;
                }
            case SwornOperate.eZhuLiMyInfoCmd:
                {
                    RelationClientCmd.stZhuLiMyInfoClientCmd cmd = new stZhuLiMyInfoClientCmd();
                    cmd.UnPack(pCmd);
                    // Helper info is shown only while AwardLayer is open; if it is closed, the
                    // data is unpacked and discarded.
                    AwardLayer awardLayer = GlobalBehaviour.GetInstance.GetUILayer<AwardLayer>();
                    if (awardLayer != null)
                    {
                        awardLayer.SetZhuliInfo(cmd);
                    }

                    return true;
                }
            case SwornOperate.eZhuLiUserCodeCmd:
                {
                    RelationClientCmd.stZhuLiUseCodeClientCmd cmd = new stZhuLiUseCodeClientCmd();
                    cmd.UnPack(pCmd);
                    AwardLayer awardLayer = GlobalBehaviour.GetInstance.GetUILayer<AwardLayer>();
                    if (awardLayer != null)
                    {
                        // The code-use result is routed the same way: AwardLayer must be open, or
                        // the result is lost.
                        awardLayer.OnUseZhuliCode(cmd);
                    }
                    return true;
                }
            default:
                Debug.LogWarning("gsParamType=" + gsParamType);
                return false;
        }
        return false;
    }

    /// <summary>
    /// 登录消息处理
    /// </summary>
    private bool ParseLoginMessage(byte gsCmd, byte gsParamType, byte[] pCmd)
    {
        // Login-category sub-types are compared as raw bytes against LoginMessageType values. Any
        // other value returns false.
        switch (gsParamType)
        {
            case (byte)DefineClientCmd.LoginMessageType.COUNTRY_GET_COUNTRY_INFO_LOGON_CLIENT_CMD:
                {
                    stCountryInfoClientCmd cmd = new stCountryInfoClientCmd();
                    cmd.UnPack(pCmd);
                    // The payload is unpacked to consume it, but false is returned, so
                    // HandleCommond logs it as unhandled.
                    return false;   //这个协议客户端不处理
                }
            case (byte)DefineClientCmd.LoginMessageType.SERVER_RETURN_LOGIN_FAILED_LOGON_CLIENT_CMD:
                {
                    stServerReturnLoginFailedClientCmd cmd = new stServerReturnLoginFailedClientCmd();
                    cmd.UnPack(pCmd);
                    // Only the return code is passed to NetAutoConnect, which decides how to
                    // report the failure.
                    NetAutoConnect.Instance.RetError(cmd.byReturnCode);
                    return true;
                }
            case (byte)DefineClientCmd.LoginMessageType.SERVER_RETURN_LOGIN_SUCCESSED_LOGON_CLIENT_CMD:
                {
                    stServerReturnLoginSuccessClientCmd cmd = new stServerReturnLoginSuccessClientCmd();
                    cmd.UnPack(pCmd);
                    // The full success command goes to NetAutoConnect.OnLoginSucBack, which
                    // continues the login flow.
                    NetAutoConnect.Instance.OnLoginSucBack(cmd);
                    return true;
                }
            case (byte)DefineClientCmd.LoginMessageType.LOGON_ZONE_SELECT_SERVER_LIST_LOGON_CLIENT_CMD:
                {
                    stLoginZoneListClientCmd cmd = new stLoginZoneListClientCmd();
                    cmd.UnPack(pCmd);

                    // The zone list is applied only while LoginLayer is open. Zone counts and the
                    // last zone used go to InitServerList.
                    LoginLayer layer = GlobalBehaviour.GetInstance.GetUILayer<LoginLayer>();
                    if (layer != null)
                    {
                        layer.InitServerList(cmd.maxZone, cmd.mobileMaxZone, cmd.lastZone);
                    }
                    return true;
                }

        }
        return false;
    }
    /// <summary>
    /// 定时消息处理
    /// </summary>
    private bool ParseTimerMessage(byte gsCmd, byte gsParamType, byte[] pCmd)
    {
        // Time-category sub-types. Unknown values return false.
        switch (gsParamType)
        {
            case (byte)enumTimerMessage.TIME_USERATTIME_TIMER_SELECT_CMD:
                {
                    LoginClientCmd.stGameTimeTimerClientCmd messageCmd = new LoginClientCmd.stGameTimeTimerClientCmd();
                    messageCmd.UnPack(pCmd);
                    // Sets the client's game clock from the server timestamp in the message.
                    CGameTime.Instance.SetGameTime(messageCmd.dwTimestamp);
                    return true;
                }
            case (byte)enumTimerMessage.TIME_CONFIRM_TIMER_MAPSCREEN_CMD:
                {
                    // The confirm message carries nothing that is read, so it is not unpacked
                    // before CGameTime.Confirm is called.
                    CGameTime.Instance.Confirm();
                    return true;
                }
            case (byte)enumTimerMessage.TIME_USER_GAMETIME_TIMER_SELECT_CMD:
                {
                    LoginClientCmd.stUserGameTimeTimerClientCmd cmd = new LoginClientCmd.stUserGameTimeTimerClientCmd();
                    cmd.UnPack(pCmd);
                    // The user game-time fields are unpacked but not read. The message only marks
                    // the network layer as online.
                    CNetSys.GetInstance.SetOnLineState();
                    return true;
                }
            case (byte)enumTimerMessage.TIME_USERATTIME_TIMER_MAPSCREEN_CMD:
                {
                    // Accepted as handled without unpacking the payload.
                    return true;
                }
            case (byte)enumTimerMessage.TIME_ZERO_TIMER_REDAY_CMD: 
                {
                    LoginClientCmd.stZeroTimerClientCmd cmd = new LoginClientCmd.stZeroTimerClientCmd();
                    cmd.UnPack(pCmd);
                    // Daily reset: GlobalData clears its per-day values when this message arrives.
                    GlobalData.GetInstance.ResetZeroData();
                    return true;
                }
            case (byte)enumTimerMessage.TIME_UPDATE_TIMER_REDAY_CMD:
                {
                    LoginClientCmd.stUpdateTClientCmd cmd = new LoginClientCmd.stUpdateTClientCmd();
                    // Unpacked and accepted, with no other effect.
                    cmd.UnPack(pCmd);
                    return true;
                }
        }
        return false;
    }
    /// <summary>
    /// 聊天处理
    /// </summary>
    private bool ParseChatMessage(byte gsCmd, byte gsParamType, byte[] pCmd)
    {
        // Voice-template messages are handled before the role check, so they work even when no
        // RoleController exists. Sub-type 37 and CHAT_YUYIN_YUYANBAO_VARS_CHAT_CMD share this
        // path.
        if (gsParamType == 37 || gsParamType == (byte)enumChatMessage.CHAT_YUYIN_YUYANBAO_VARS_CHAT_CMD)
        {
            // The two sub-types differ only in the size passed to the constructor: 32 for sub-type
            // 37, 128 for the other.
            short matchsize = gsParamType == 37 ? (short)32 : (short)128;
            ChatClientCmd.stYuYanBaoVarsClientCmd cmd = new ChatClientCmd.stYuYanBaoVarsClientCmd(matchsize);
            cmd.UnPack(pCmd);
            // For these four yuyanbao values, the last variable is a voice clip name, not text.
            // The values are compared literally.
            if (cmd.yuyanbao == 150 || cmd.yuyanbao == 151 || cmd.yuyanbao == 187 || cmd.yuyanbao == 188)
            {
                //方案四移除模板文本的方式
                string lastStr = cmd.varvalue[cmd.varvalue.Length - 1];
                // The clip name is taken out of the array and its slot blanked, so
                // YuYanBaoVarsClient never treats it as text. The array must have at least one
                // entry, or both indexings throw.
                cmd.varvalue[cmd.varvalue.Length - 1] = "";

                // When a clip name is present, YuYanBaoVarsClient is deferred to the audio
                // callback, so the text follows the clip. The method returns at once without
                // waiting.
                if (!string.IsNullOrEmpty(lastStr))
                {
                    AudioManager.GetInstance.PlayAudio("Voice/Tips/" + lastStr, AudioManager.AudioType.twonormal, null, (uint)cmd.yuyanbao,
                        (val) =>
                        {
                            GlobalData.GetInstance.YuYanBaoVarsClient(cmd.dwType, cmd.yuyanbao, cmd.varvalue);
                        });
                    return true;
                }
            }
            // The immediate path: ordinary template messages, or special ones whose last variable
            // was empty.
            GlobalData.GetInstance.YuYanBaoVarsClient(cmd.dwType, cmd.yuyanbao, cmd.varvalue);
            return true;
        }

        // Every remaining chat sub-type needs the local role, so without it the message is
        // reported as unhandled.
        if (RoleController.GetInstance == null)
        {
            return false;
        }

        switch (gsParamType)
        {
            case (byte)enumChatMessage.CHAT_OFFLINE_TEAM_CMD:
                {
                    ChatClientCmd.stTeamMemberOfflineClientCmd cmd = new ChatClientCmd.stTeamMemberOfflineClientCmd();
                    cmd.UnPack(pCmd);
                    // An offline notice passes 0 as the state. The online notice below passes the
                    // type carried in its own message.
                    GlobalData.GetInstance.UpdateTeamOnLine(cmd.userid, 0);
                    return true;
                }
            case (byte)enumChatMessage.CHAT_ONLINE_TEAM_CMD:
                {
                    ChatClientCmd.stTeamMemberOnlineClientCmd cmd = new ChatClientCmd.stTeamMemberOnlineClientCmd();
                    cmd.UnPack(pCmd);
                    GlobalData.GetInstance.UpdateTeamOnLine(cmd.userid, cmd.type);
                    return true;
                }
            case (byte)enumChatMessage.CHAT_YUYIN_VARS_CHAT_CMD:
                {
                    break;
                }
            case (byte)enumChatMessage.CHAT_CHANNEL_CHAT_CMD:
                {
                    ChatClientCmd.stChannelChatClientCmd cmd = new ChatClientCmd.stChannelChatClientCmd();
                    cmd.UnPack(pCmd);
                    // A CANCEL link type retracts an earlier chat line instead of adding one.
                    if (cmd.linkType == (byte)ChatClientCmd.eChatLinkType.CANCEL)
                    {
                        GlobalData.GetInstance.CancelChatMessage(cmd);
                    }
                    else
                    {
                        // The message is wrapped in a ChatDataBuff and filed under its own dwType
                        // channel. dwSysInfoType is passed through for system lines.
                        var chatData = new GlobalData.ChatDataBuff(cmd);
                        GlobalData.GetInstance.AddChatToList(cmd.dwType, chatData, false, false, cmd.dwSysInfoType);
                    }
                    return true;
                }
            case (byte)enumChatMessage.CHAT_RETURN_CHAT_DATA_CHAT_CMD:
                {
                    ChatClientCmd.stRetChatDataInfoClientCmd cmd = new ChatClientCmd.stRetChatDataInfoClientCmd();
                    cmd.UnPack(pCmd);
                    // The code treats num 222 as the case where the linked data no longer exists,
                    // and speaks that instead of opening a detail view.
                    if (cmd.num == 222)
                    {
                        GlobalBehaviour.GetInstance.PlayMsgTts("链接信息已丢失", "Link information has been lost.");
                    }
                    else
                    {
                        // Each link type loads ObjectDetailLayer, loading it if needed, and fills
                        // it with the matching field. Link types not listed do nothing, but true
                        // is still returned.
                        switch ((ChatClientCmd.eChatLinkType)cmd.linkType)
                        {
                            case ChatClientCmd.eChatLinkType.OBJECT:
                                {
                                    GlobalBehaviour.GetInstance.LoadUI<ObjectDetailLayer>().SetItem(cmd.item, cmd.linkData);
                                    break;
                                }
                            case ChatClientCmd.eChatLinkType.PET:
                                {
                                    GlobalBehaviour.GetInstance.LoadUI<ObjectDetailLayer>().SetPet(cmd.pet);
                                    break;
                                }
                            case ChatClientCmd.eChatLinkType.ATTR:
                                {
                                    // Only the first fight-attribute entry is shown.
                                    GlobalBehaviour.GetInstance.LoadUI<ObjectDetailLayer>().SetFightAttr(cmd.fightAttr[0]);
                                    break;
                                }
                            case ChatClientCmd.eChatLinkType.MONEY:
                                {
                                    GlobalBehaviour.GetInstance.LoadUI<ObjectDetailLayer>().SetMoneyInfo(cmd.moneyInfo);
                                    break;
                                }
                            case ChatClientCmd.eChatLinkType.MOUNT:
                                {
                                    GlobalBehaviour.GetInstance.LoadUI<ObjectDetailLayer>().SetHorse(cmd.horseInfo);
                                    break;
                                }
                            case ChatClientCmd.eChatLinkType.ASTROLABE:
                                {
                                    GlobalBehaviour.GetInstance.LoadUI<ObjectDetailLayer>().SetAstrolable(cmd.astrolabe);
                                    break;
                                }
                            case ChatClientCmd.eChatLinkType.JINGMAI:
                                {
                                    GlobalBehaviour.GetInstance.LoadUI<ObjectDetailLayer>().SetJingMai(cmd.jingmai);
                                    break;
                                }
                            case ChatClientCmd.eChatLinkType.DRAGON:
                                {
                                    GlobalBehaviour.GetInstance.LoadUI<ObjectDetailLayer>().SetDragon(cmd.dragon);
                                    break;
                                }
                            case ChatClientCmd.eChatLinkType.ACUPOINT:
                                {
                                    GlobalBehaviour.GetInstance.LoadUI<ObjectDetailLayer>().SetAcupoint(cmd.acupoint);
                                    break;
                                }
                            case ChatClientCmd.eChatLinkType.ARTIFACT:
                                {
                                    GlobalBehaviour.GetInstance.LoadUI<ObjectDetailLayer>().SetArtifact(cmd.artifact);
                                    break;
                                }
                            case ChatClientCmd.eChatLinkType.SKILL:
                                {
                                    GlobalBehaviour.GetInstance.LoadUI<ObjectDetailLayer>().SetSkill(cmd.skill);
                                    break;
                                }
                            case ChatClientCmd.eChatLinkType.HEROS:
                                {
                                    GlobalBehaviour.GetInstance.LoadUI<ObjectDetailLayer>().SetHeros(cmd.linkData);
                                    break;
                                }
                            case ChatClientCmd.eChatLinkType.SHENGXIAO:
                                {
                                    GlobalBehaviour.GetInstance.LoadUI<ObjectDetailLayer>().SetShengxiao(cmd.shengxiao);
                                    break;
                                }
                            // Bag and home-bag links share one view, built from the compact item
                            // list.
                            case ChatClientCmd.eChatLinkType.BAGPACK:
                            case ChatClientCmd.eChatLinkType.HOME_BAG:
                                {
                                    GlobalBehaviour.GetInstance.LoadUI<ObjectDetailLayer>().SetBagpack(cmd.item_tiny);
                                    break;
                                }
                            case ChatClientCmd.eChatLinkType.GUAXIANG:
                                {
                                    GlobalBehaviour.GetInstance.LoadUI<ObjectDetailLayer>().SetBagua(cmd.bagua);
                                    break;
                                }
                            case ChatClientCmd.eChatLinkType.WEISHI:
                                {
                                    GlobalBehaviour.GetInstance.LoadUI<ObjectDetailLayer>().SetWeishi(cmd.weishi);
                                    break;
                                }
                        }
                    }

                    return true;
                }
            case (byte)enumChatMessage.CHAT_TEAM_VOICE_CHAT_CMD:
                {
                    //队伍实时通信上线
                    var cmd = new stTeamVoiceClientCmd();
                    cmd.UnPack(pCmd);
                    string voiceChat = null;
                    // Type 1 means the member joined voice; any other value is reported as
                    // leaving. The English or Chinese text is chosen from the UseEnglish setting.
                    if (cmd.type == 1)
                    {
                        voiceChat = GlobalBehaviour.GetInstance.UseEnglish ? cmd.name + " joined in the team voice" : cmd.name + "加入了队伍实时语音";
                    }
                    else
                    {
                        voiceChat = GlobalBehaviour.GetInstance.UseEnglish ? cmd.name + " left from the team voice" : cmd.name + "退出了队伍实时语音";
                    }

                    // Filed in channel 3. The third argument is true only when the named member is
                    // the local role, i.e. the line is about the player.
                    GlobalData.GetInstance.AddChatToList(3, new GlobalData.ChatDataBuff(voiceChat), cmd.name == RoleController.GetInstance.name);
                    return true;
                }
            case (byte)enumChatMessage.SEND_BEAUTI_LIST_CHAT_CMD:
                {
                    ChatClientCmd.stHongBaoListClientCmd cmd = new ChatClientCmd.stHongBaoListClientCmd();
                    cmd.UnPack(pCmd);
                    // Reuses an open red-packet layer or loads a new one, so the info is always
                    // shown.
                    HongbaoLayer hongbaoLayer = GlobalBehaviour.GetInstance.GetUILayer<HongbaoLayer>();
                    if (hongbaoLayer == null)
                    {
                        hongbaoLayer = GlobalBehaviour.GetInstance.LoadUI<HongbaoLayer>();
                    }
                    hongbaoLayer.SetHongbaoInfo(cmd);
                    return true;
                }
            case (byte)enumChatMessage.CHAT_REQUEST_TEAM_CHAT_CMD:
                {
                    //队伍创建邀请创建
                    var cmd = new stRequestTeamClientCmd();
                    cmd.UnPack(pCmd);
                    // Team requests, new members, removals and refreshes are all handled by
                    // GlobalData, which keeps the team list.
                    GlobalData.GetInstance.HandleTeamReq(cmd);
                    return true;
                }
            case (byte)enumChatMessage.CHAT_ADD_TEAM_CHAT_CMD:
                {
                    //队伍新成员
                    var cmd = new stAddTeamMemberClientCmd();
                    cmd.UnPack(pCmd);
                    GlobalData.GetInstance.AddTeamMember(cmd);
                    return true;
                }
            case (byte)enumChatMessage.CHAT_REMOVE_TEAM_CHAT_CMD:
                {
                    //移除队伍成员
                    var cmd = new stRemoveTeamMemberClientCmd();
                    cmd.UnPack(pCmd);
                    GlobalData.GetInstance.RemoveTeamMember(cmd);
                    return true;
                }
            case (byte)enumChatMessage.CHAT_DIS_TEAM_CHAT_CMD:
                {
                    //解散队伍
                    GlobalData.GetInstance.DisbandTeam();
                    return true;
                }
            case (byte)enumChatMessage.CHAT_FRESHMEMBER_TEAM_CMD:
                {
                    //刷新对自己的队伍信息
                    ChatClientCmd.stFreshTeamMemberClientCmd cmd = new ChatClientCmd.stFreshTeamMemberClientCmd();
                    cmd.UnPack(pCmd);
                    GlobalData.GetInstance.FreshTeamMember(cmd);
                    return true;
                }
            case (byte)enumChatMessage.CHAT_REQUEST_COUNTRY_HELP_CHAT_CMD:
                {
                    ChatClientCmd.stRequestCountryHelpClientCmd cmd = new ChatClientCmd.stRequestCountryHelpClientCmd();
                    cmd.UnPack(pCmd);
                    // These cases unpack or ignore the message and break, reaching the final
                    // return false, so they are logged as unhandled.
                    break;
                }
            case (byte)enumChatMessage.CHAT_COUNTRY_CHAT_CMD:
                {
                    break;
                }
            case (byte)enumChatMessage.CHAT_REFRESH_BOSS_CHAT_CMD:
                {
                    ChatClientCmd.stRefreshBossClientCmd cmd = new ChatClientCmd.stRefreshBossClientCmd();
                    cmd.UnPack(pCmd);
                    break;
                }
            case (byte)enumChatMessage.CHAT_CHANGE_LEADER_TEAM_CMD:
                {
                    //请求修改队长
                    ChatClientCmd.stRequestChangeTeamLeaderClientCmd cmd = new ChatClientCmd.stRequestChangeTeamLeaderClientCmd();
                    cmd.UnPack(pCmd);
                    // The leader change goes to GlobalData. The role check at the top of the
                    // method guarantees a RoleController exists by this point.
                    GlobalData.GetInstance.ChangeTeamLeader(cmd);
                    return true;
                }
            case (byte)enumChatMessage.CHAT_SEARCH_TEAM_CHAT_CMD:
                {
                    ChatClientCmd.stSearchTeamListClientCmd cmd = new ChatClientCmd.stSearchTeamListClientCmd();
                    cmd.UnPack(pCmd);
                    // With results, TeamLayer is refreshed only if open. With none, the player
                    // hears that the search found nothing.
                    if (cmd.num > 0)
                    {
                        TeamLayer layer = GlobalBehaviour.GetInstance.GetUILayer<TeamLayer>();
                        if (layer != null)
                        {
                            layer.RenewSearchList(cmd);
                        }
                    }else
                    {
                        GlobalBehaviour.GetInstance.PlayTts("搜索结果不存在", "The result doesn't exit");
                    }
                    return true;
                }
            case (byte)enumChatMessage.SET_TEAM_INFO_CHAT_CMD:
                {
                    ChatClientCmd.stReqSetTeamInfoClientCmd cmd = new ChatClientCmd.stReqSetTeamInfoClientCmd();
                    cmd.UnPack(pCmd);
                    // Team settings are applied straight to the role as an op/value pair.
                    RoleController.GetInstance.SetTeam(cmd.op, cmd.value);
                    return true;
                }
            case (byte)enumChatMessage.REQUEST_TEAM_APPLY_LIST_CHAT_CMD:
                {
                    ChatClientCmd.stReqTeamApplyListClientCmd cmd = new ChatClientCmd.stReqTeamApplyListClientCmd();
                    cmd.UnPack(pCmd);
                    // Only op 1 is acted on. Other op values are unpacked and accepted silently.
                    if (cmd.op == 1)
                    {
                        // Both a null list and an empty list count as no applicants.
                        if (cmd.info != null && cmd.info.Length != 0)
                        {
                            GlobalData.GetInstance.RenewApplyList(cmd.info);
                        }
                        else
                        {
                            GlobalBehaviour.GetInstance.PlayTts("没有玩家申请入队", "No player applied for the team. ");
                        }
                    }
                    return true;
                }
            case (byte)enumChatMessage.NOTICE_TASK_CHAT_CMD:
                {
                    //请求正确的队伍任务id
                    ChatClientCmd.stNoticeTaskList cmd = new ChatClientCmd.stNoticeTaskList();
                    // Unpacked and accepted without further use.
                    cmd.UnPack(pCmd);
                    return true;
                }

        }
        return false;
    }

    /// <summary>
    /// 交易处理
    /// </summary>
    private bool ParseTradeMessage(byte gsCmd, byte gsParamType, byte[] pCmd)
    {
        // Trade messages need the role. Without it they are accepted and dropped silently, unlike
        // chat, which reports them.
        if (RoleController.GetInstance == null)
            return true;
        switch (gsParamType)
        {
            case (byte)TradeMessageType.REQUEST_TRADE_TRADE_CMD:
                {
                    ItemClientCmd.stRequestTradeClientCmd cmd = new ItemClientCmd.stRequestTradeClientCmd();
                    cmd.UnPack(pCmd);
                    // GlobalData decides how to present an incoming trade request.
                    GlobalData.GetInstance.RequestTrade(cmd);
                    return true;
                }
            case (byte)TradeMessageType.BEGIN_TRADE_TRADE_CMD:
                {
                    ItemClientCmd.stBeginTradeClientCmd cmd = new ItemClientCmd.stBeginTradeClientCmd();
                    cmd.UnPack(pCmd);

                    // The trade layer is loaded if needed, then tagged with the partner's name.
                    // Later trade messages find it through GetUILayer.
                    GlobalBehaviour.GetInstance.LoadUI<PlayerTradeLayer>().targetName = cmd.name;
                    return true;
                }
            case (byte)TradeMessageType.COMMIT_TRADE_TRADE_CMD:
                {
                    ItemClientCmd.stCommitTradeClientCmd cmd = new ItemClientCmd.stCommitTradeClientCmd();
                    cmd.UnPack(pCmd);
                    // Lock, cancel, finish and item add/remove updates are applied only while
                    // PlayerTradeLayer is open; otherwise they are discarded but still reported as
                    // handled.
                    PlayerTradeLayer playerTrLayer = GlobalBehaviour.GetInstance.GetUILayer<PlayerTradeLayer>();
                    if (playerTrLayer != null)
                    {
                        playerTrLayer.ReturnLock(cmd);
                    }
                    return true;
                }
            case (byte)TradeMessageType.CANCEL_TRADE_TRADE_CMD:
                {
                    ItemClientCmd.stCancelTradeClientCmd cmd = new ItemClientCmd.stCancelTradeClientCmd();
                    cmd.UnPack(pCmd);
                    PlayerTradeLayer playerTrLayer = GlobalBehaviour.GetInstance.GetUILayer<PlayerTradeLayer>();
                    if (playerTrLayer != null)
                    {
                        playerTrLayer.OtherCancelTrade(cmd);
                    }
                    return true;
                }
            case (byte)TradeMessageType.FINISH_TRADE_TRADE_CMD:
                {
                    ItemClientCmd.stFinishTradeClientCmd cmd = new ItemClientCmd.stFinishTradeClientCmd();
                    cmd.UnPack(pCmd);
                    PlayerTradeLayer playerTrLayer = GlobalBehaviour.GetInstance.GetUILayer<PlayerTradeLayer>();
                    if (playerTrLayer != null)
                    {
                        playerTrLayer.TradeSure(cmd);
                    }
                    return true;
                }
            case (byte)TradeMessageType.ADD_OBJECT_TRADE_CMD:
                {
                    ItemClientCmd.stAddObjectTradeClientCmd cmd = new ItemClientCmd.stAddObjectTradeClientCmd();
                    cmd.UnPack(pCmd);
                    PlayerTradeLayer playerTrLayer = GlobalBehaviour.GetInstance.GetUILayer<PlayerTradeLayer>();
                    if (playerTrLayer != null)
                    {
                        playerTrLayer.AddTradeItem(cmd);
                    }
                    return true;
                }
            case (byte)TradeMessageType.REMOVE_OBJECT_TRADE_CMD:
                {
                    ItemClientCmd.stRemoveObjectTradeClientCmd cmd = new ItemClientCmd.stRemoveObjectTradeClientCmd();
                    cmd.UnPack(pCmd);
                    PlayerTradeLayer playerTrLayer = GlobalBehaviour.GetInstance.GetUILayer<PlayerTradeLayer>();
                    if (playerTrLayer != null)
                    {
                        playerTrLayer.DeleteTradeItem(cmd);
                    }
                    return true;
                }
            case (byte)TradeMessageType.VISIT_NPC_TRADE_CMD:
                {
                    ItemClientCmd.stVisitNpcTradeClientCmd cmd = new ItemClientCmd.stVisitNpcTradeClientCmd();
                    cmd.UnPack(pCmd);
                    // Unpacked, but false is returned, so it is logged as unhandled.
                    return false;
                }

            case (byte)TradeMessageType.STROE_INFO_NPC_TRADE_CMD:
                {
                    //2016-11-15 设置用户背包页数上限
                    ItemClientCmd.stStoreInfoNpcTradeClientCmd cmd = new ItemClientCmd.stStoreInfoNpcTradeClientCmd();
                    cmd.UnPack(pCmd);
                    // The store-info message only updates the bag page limit, from its mainPack
                    // field.
                    GlobalData.GetInstance.BagLimit = cmd.mainPack;
                    return true;
                }
            // A label from a different enum in the same switch. C# rejects duplicate case values
            // at compile time, so it cannot share a byte value with any TradeMessageType label
            // here.
            case (byte)ItemMessageType.ACHIEVEMENT_LIST_PROPERTY_CMD:
                {
                    ItemClientCmd.stAchievementListClientCmd cmd = new ItemClientCmd.stAchievementListClientCmd();
                    cmd.UnPack(pCmd);
                    GlobalData.GetInstance.AddAchievement(cmd);
                    return true;
                }
            case (byte)TradeMessageType.VISIT_POINT_NPC_TRADE_CMD:
                {
                    return false;
                }
            case (byte)TradeMessageType.PRESTIGE_SHOP_NPC_TRADE_CMD:
                {
                    return false;
                }
            case (byte)ItemMessageType.SHOP_NPC_PROPERTY_CMD:
                {
                    ItemClientCmd.stShopNpcTradeClientCmd cmd = new ItemClientCmd.stShopNpcTradeClientCmd();
                    cmd.UnPack(pCmd);
                    // An empty shop list is spoken as no goods available, and the shop data is
                    // left as it was.
                    if (cmd.num == 0)
                    {
                        GlobalBehaviour.GetInstance.PlayTts("暂无商品信息，请稍后再来", "No commodity information, please come back later");
                    }
                    else
                    {
                        GlobalData.GetInstance.RefreshShopItem(cmd);
                    }
                    return true;
                }
            case (byte)TradeMessageType.FRESH_SHOP_TRADE_CMD:
                {
                    ItemClientCmd.stFreshShopTradeClientCmd cmd = new ItemClientCmd.stFreshShopTradeClientCmd();
                    cmd.UnPack(pCmd);
                    return false; //隐藏此消息
                }
            case (byte)TradeMessageType.GIVE_AWARD_TRADE_CMD:
                {
                    ItemClientCmd.stGiveAwardTradeClientCmd gatCmd = new ItemClientCmd.stGiveAwardTradeClientCmd();
                    gatCmd.UnPack(pCmd);
                    // The award result is handed to GlobalData, which reports it.
                    GlobalData.GetInstance.OnGetAwardResult(gatCmd);
                    return true;
                }
            case (byte)TradeMessageType.AWARD_LIST_TRADE_CMD:
                {
                    ItemClientCmd.stAwardListTradeClientCmd cmd = new ItemClientCmd.stAwardListTradeClientCmd();
                    cmd.UnPack(pCmd);
                    // Received awards are appended to GlobalData's list.
                    GlobalData.GetInstance.AddAwardGotList(cmd.info);
                    return true;
                }
            case (byte)TradeMessageType.ACTIVE_CODE_TRADE_CMD:
                {
                    ItemClientCmd.stActiveCodeTradeClientCmd cmd = new ItemClientCmd.stActiveCodeTradeClientCmd();
                    cmd.UnPack(pCmd);
                    var ac = (ItemClientCmd.eActiveCode)cmd.ret;
                    // The default label comes first, but C# switch order does not affect matching.
                    // Any unlisted ret is spoken as a wrong gift code.
                    switch (ac)
                    {
                        default:
                            GlobalBehaviour.GetInstance.PlayMsgTts("错误的礼包码", "Gift code is not exist");
                            break;
                        // Both the error value and the already-used value are spoken as already
                        // exchanged.
                        case ItemClientCmd.eActiveCode.eAc_err:
                        case ItemClientCmd.eActiveCode.eAc_already:
                            GlobalBehaviour.GetInstance.PlayMsgTts("此礼包码已被兑换", "The gift code has been exchanged");
                            break;
                        case ItemClientCmd.eActiveCode.eAc_ok:
                            GlobalBehaviour.GetInstance.PlayMsgTts("兑换成功", "Exchange successfully");
                            break;
                    }


                    // The result is spoken, yet false is returned, so HandleCommond also logs it
                    // as unhandled.
                    return false;
                }
            case (byte)TradeMessageType.GET_ACTIVE_AWARD_TRADE_CMD:
                {
                    ItemClientCmd.stGetActiveAwardClientCmd cmd = new ItemClientCmd.stGetActiveAwardClientCmd();
                    cmd.UnPack(pCmd);
                    // Only active 32 with a positive id changes the exchange counts. Every other
                    // combination is ignored and returns false.
                    if (cmd.active == 32)
                    {
                        if (cmd.id > 0)
                        {
                            uint t = 0;
                            List<ItemNum> exchIdNumList = GlobalData.GetInstance.exchIdNumList;
                            // Finds the entry for this id, keeps its count and removes it.
                            // Breaking right after the removal means the loop never continues over
                            // a changed list.
                            for (int i = 0; i < exchIdNumList.Count; i++)
                            {
                                ItemNum data = exchIdNumList[i];
                                if (data.item == cmd.id)
                                {
                                    t = data.num;
                                    GlobalData.GetInstance.exchIdNumList.Remove(data);
                                    break;
                                }
                            }
                            // The count is increased and the entry added back at the end. For
                            // example, an existing entry (7, 2) becomes (7, 3), and a new id 9
                            // gets (9, 1).
                            t++;
                            exchIdNumList.Add(new ItemNum(cmd.id, t));

                            // Speaks text fetched from the table by id 24001.
                            GlobalBehaviour.GetInstance.PlayTts(CTableManagerSys.GetYuyanbaoDes(24001));
                        }
                    }
                    return false;
                }
            case (byte)TradeMessageType.MOBILE_VISIT_NPC_TRADE_CMD:
                {
                    ItemClientCmd.stMobileVisitNpcTradeClientCmd cmd = new ItemClientCmd.stMobileVisitNpcTradeClientCmd();
                    cmd.UnPack(pCmd);

                    // The NPC talk data is handed to GlobalData.AddTalk.
                    GlobalData.GetInstance.AddTalk(cmd);
                    return true;
                }


            case (byte)TradeMessageType.RET_BOX_OPEN_TRADE_MOBILE_CMD:
                {
                    ItemClientCmd.stRetBoxOpenTradeMobileClientCmd cmd = new ItemClientCmd.stRetBoxOpenTradeMobileClientCmd();
                    cmd.UnPack(pCmd);
                    return false;
                }

            case (byte)TradeMessageType.GET_QUEST_AWARD_TRADE_CMD:
                {
                    Debug.Log("GET_QUEST_AWARD_CLIENT");
                    ItemClientCmd.stGetQuestAwardClientCmd cmd = new ItemClientCmd.stGetQuestAwardClientCmd();
                    cmd.UnPack(pCmd);
                    // ret 0 is spoken as a successful claim, and any other value as a failure.
                    // Both texts are built from CUtility string helpers.
                    if (cmd.ret == 0)
                    {
                        GlobalBehaviour.GetInstance.PlayMsgTts(CUtility.GetStrGet() + CUtility.GetStrSuccess());

                    }
                    else
                    {
                        GlobalBehaviour.GetInstance.PlayMsgTts(CUtility.GetStrGet() + CUtility.GetStrFailed());
                    }

                    return true;
                }
            case (byte)TradeMessageType.QUEST_AWARD_LIST_TRADE_CMD:
                {
                    ItemClientCmd.stQuestAwardListClientCmd cmd = new ItemClientCmd.stQuestAwardListClientCmd();
                    cmd.UnPack(pCmd);

                    return false;
                }

            case (byte)TradeMessageType.BUY_OBJECT_TRADE_CMD:
                {
                    ItemClientCmd.stRetBuyObjectUserCmd cmd = new ItemClientCmd.stRetBuyObjectUserCmd();
                    cmd.UnPack(pCmd);

                    ItemClientCmd.eBuyObjectRet ret = (ItemClientCmd.eBuyObjectRet)cmd.ret;
                    // ret values not listed here produce no feedback but still return true.
                    switch (ret)
                    {
                        case ItemClientCmd.eBuyObjectRet.eBuyObjectRet_ok:
                            // A successful purchase empties the shop's cart if ShopLayer is open.
                            ShopLayer shopLayer = GlobalBehaviour.GetInstance.GetUILayer<ShopLayer>();
                            if (shopLayer != null)
                            {
                                shopLayer.clearShoppingCart();
                            }
                            ShoppingCartLayer shopCart = GlobalBehaviour.GetInstance.GetUILayer<ShoppingCartLayer>();
                            // The cart layer is closed and the purchase sound played only when
                            // that layer is open.
                            if (shopCart != null)
                            {
                                shopCart.DestroySelf(true);
                                //播放购买物品的音效
                                AudioManager.GetInstance.PlayAudio("Sound/Tips/BuyGoods", AudioManager.AudioType.twonormal, null, (uint)0, null, null, 0, 0);
                            }
                            break;
                        case ItemClientCmd.eBuyObjectRet.eBuyObjectRet_invalid:
                            GlobalBehaviour.GetInstance.PlayMsgTts(CUtility.GetStrBuy() + CUtility.GetStrFailed());
                            break;
                        case ItemClientCmd.eBuyObjectRet.eBuyObjectRet_price_ok:
                            // The bid results reuse CUtility's success and failure words, with a
                            // bidding prefix chosen by the language setting.
                            GlobalBehaviour.GetInstance.PlayMsgTts((GlobalBehaviour.GetInstance.UseEnglish ? "Bidding " : "竞价") + CUtility.GetStrSuccess());
                            break;
                        case ItemClientCmd.eBuyObjectRet.eBuyObjectRet_price_fail:
                            GlobalBehaviour.GetInstance.PlayMsgTts((GlobalBehaviour.GetInstance.UseEnglish ? "Bidding " : "竞价 ") + CUtility.GetStrFailed());
                            break;

                    }
                    return true;
                }
            case (byte)TradeMessageType.BOX_OPEN_NUM_TRADE_CMD:
                {
                    ItemClientCmd.stBoxOpenNumClientCmd cmd = new ItemClientCmd.stBoxOpenNumClientCmd();
                    cmd.UnPack(pCmd);

                    return false;
                }
            // An auction-category constant matched inside the trade switch. The auction save data
            // goes to ShopLayer only if it is open.
            case (byte)AuctionMessageType.AUCTION_LIST_AUCTION_CMD:
                {
                    ItemClientCmd.stAuctionListClientCmd cmd = new ItemClientCmd.stAuctionListClientCmd();
                    cmd.UnPack(pCmd);
                    ShopLayer shopLayer = GlobalBehaviour.GetInstance.GetUILayer<ShopLayer>();
                    if (shopLayer != null)
                    {
                        shopLayer.UpdateAuction(cmd.save);
                    }
                    return true;
                }
            case (byte)TradeMessageType.UNION_WAREHOUSE_ITEM_LIST_CMD:
                {
                    ItemClientCmd.stUnionWareHouseItemList cmd = new ItemClientCmd.stUnionWareHouseItemList();
                    cmd.UnPack(pCmd);
                    MyUnionLayer ml = GlobalBehaviour.GetInstance.GetUILayer<MyUnionLayer>();
                    if (null != ml)
                    {
                        // The warehouse item list reaches MyUnionLayer only if it is open.
                        ml.onRecvWareHouseItemList(cmd.save.uwhi);
                    }

                    // When the message carries exactly one union member entry, its weekly bid
                    // counters are logged for debugging.
                    if (1 == cmd.save.um.Count)
                    {
                        dreamland.UnionMember unionMember = cmd.save.um[0];
                        Debug.Log(unionMember.buy_week + ",我本周已竞拍次数=" + unionMember.buy_week_count);
                    }
                    return true;
                }
            default:
                // Unrecognised trade sub-types are logged here, then also by HandleCommond once
                // false is returned.
                Debug.Log(gsCmd + "=gsCmd,没处理ParseTradeMessage,gsParamType=" + gsParamType);
                break;
        }
        return false;
    }
    /// <summary>
    /// 技能处理
    /// </summary>
    private bool ParseMagicMessage(byte gsCmd, byte gsParamType, byte[] pCmd)
    {
        // Combat messages need the role; without it they are accepted and dropped.
        if (RoleController.GetInstance == null)
            return true;
        // Holds the temp id of the object a message is about. uint.MaxValue is the default when no
        // case sets it.
        uint boss_id = uint.MaxValue;
        switch (gsParamType)
        {
            case (byte)enumUserMenu.USER_METHODE_ATTACK_MAGIC_METHODE_MSG:
                {
                    UserMagicClientCmd.stAttackMagicClientCmd cmd = new UserMagicClientCmd.stAttackMagicClientCmd();
                    cmd.UnPack(pCmd);
                    // The attack is played by the local RoleController, which decides how it is
                    // shown.
                    RoleController.GetInstance.PlaySkill(cmd);
                    return true;
                }
            case (byte)enumUserMenu.USER_METHODE_RUNOFF_BOSS_MAGIC_METHODE_MSG:
                {
                    //远近攻防圣战，打完后被踢出或牵线结束后提示
                    UserMagicClientCmd.stRunOffBossClientCmd cmd = new UserMagicClientCmd.stRunOffBossClientCmd();
                    // Unpacked and then break, so false is returned and it is logged as unhandled.
                    cmd.UnPack(pCmd);
                    break;
                }
            case (byte)enumUserMenu.USER_METHODE_XYBOSS_BOSS_MAGIC_METHODE_MSG:
                {
                    //远攻牵线协议
                    UserMagicClientCmd.stMagicBossClientCmd cmd = new UserMagicClientCmd.stMagicBossClientCmd();
                    cmd.UnPack(pCmd);
                    // Records the boss temp id, then breaks, so the message is still logged as
                    // unhandled.
                    boss_id = cmd.bossTempID;
                    break;
                }
            case (byte)enumUserMenu.USER_METHODE_RTMAGIC_METHODE_MSG:
                {
                    UserMagicClientCmd.stRTMagicClientCmd cmd = new UserMagicClientCmd.stRTMagicClientCmd();
                    cmd.UnPack(pCmd);
                    // The attack result goes to RoleController.OnAttackBack.
                    RoleController.GetInstance.OnAttackBack(cmd);
                    return true;
                }
            case (byte)enumUserMenu.USER_METHODE_RTOTHER_USER_MAGIC_METHODE_MSG:
                {
                    UserMagicClientCmd.stRTOtherMagicClientCmd cmd = new UserMagicClientCmd.stRTOtherMagicClientCmd();
                    cmd.UnPack(pCmd);
                    break;
                }

            case (byte)enumUserMenu.USER_METHODE_LEARN_SKILL_USER_MAGIC_METHODE_MSG:
                {
                    // A skill learn only plays the level-up sound and speech. The payload is not
                    // unpacked.
                    AudioManager.GetInstance.PlayAudio("Sound/Tips/SkillLevelUp", AudioManager.AudioType.twonormal, null, (uint)0, null, null, 0, 0);
                    GlobalBehaviour.GetInstance.PlayTts("升级成功", "Level up success");
                    return true;
                }
            case (byte)enumUserMenu.USER_METHODE_USER_HP_MOBILE_MP_MAGIC_METHODE_MSG:
                {
                    //队伍血量显示
                    UserMagicClientCmd.stObjectHpMpPopClientCmd cmd = new UserMagicClientCmd.stObjectHpMpPopClientCmd();
                    cmd.UnPack(pCmd);
                    // HP changes are spoken only when the value changed and story mode is off. The
                    // GamePrefs setting chooses which changes count.
                    if (cmd.vChange != 0 && !AudioManager.GetInstance.StoryMode)
                    {
                        bool speaking = false;
                        // Setting 1 speaks damage or healing dealt by the player, either directly
                        // (byAtt 1 with the player's temp id) or through a totem (byAtt 0) whose
                        // master is the player.
                        if (GamePrefs.SpeakFightingData.Value == 1)
                        {
                            speaking = (cmd.byAtt == 1 && cmd.dwAttTempID == GlobalData.GetInstance.RoleInfo.dwUserTempID) ||
                                (cmd.byAtt == 0 && NpcController.tutengDict.ContainsKey(cmd.dwAttTempID) &&
                                NpcController.tutengDict[cmd.dwAttTempID].masterId == GlobalData.GetInstance.RoleInfo.dwUserTempID);
                        }
                        else if (GamePrefs.SpeakFightingData.Value == 2)
                        {
                            // Setting 2 speaks only healing the player receives (positive change,
                            // user target, the player's temp id) from a non-zero source. Any other
                            // setting speaks nothing.
                            speaking = cmd.vChange > 0 && cmd.byTarget == 1 && cmd.dwUserTempID == GlobalData.GetInstance.RoleInfo.dwUserTempID
                            && cmd.dwAttTempID != 0;
                        }
                        if (speaking)
                        {
                            // Positive changes are spoken with an "add" prefix. Negative ones are
                            // negated and spoken as a plain number, so -350 is read as 350.
                            if (cmd.vChange > 0)
                            {
                                GlobalBehaviour.GetInstance.PlayMsgTts("加" + cmd.vChange, "add " + cmd.vChange, null, true);
                            }
                            else
                            {
                                GlobalBehaviour.GetInstance.PlayMsgTts("" + (-(cmd.vChange)), null, true);
                            }
                        }
                    }
                    // Here the id is the target of the HP change. byTarget 0 means a non-player
                    // object; otherwise it is compared with the local role and then other players.
                    boss_id = cmd.dwUserTempID;
                    if (cmd.byTarget == 0)
                    {
                        // Non-player targets are looked up as monster, then NPC, then pet. The
                        // first dictionary that holds the id gets SetHp, and unknown ids are
                        // ignored.
                        if (NpcController.monsterDict.ContainsKey(boss_id))
                        {
                            NpcController.monsterDict[boss_id].SetHp(cmd.curHp, cmd.vChange);
                        }
                        else if (NpcController.npcDict.ContainsKey(boss_id))
                        {
                            NpcController.npcDict[boss_id].SetHp(cmd.curHp, cmd.vChange);
                        }
                        else if (PetController.petDict.ContainsKey(boss_id))
                        {
                            PetController pc = PetController.petDict[boss_id];
                            pc.SetHp(cmd.curHp, cmd.vChange);
                            // Damage to a pet owned by the player (masterType 0, masterId equal to
                            // the player) is passed to OnAttacked with the flag true, so the role
                            // reacts to attacks on its pet.
                            if (cmd.vChange < 0)
                            {
                                if (pc.masterType == 0)
                                {
                                    if (pc.masterId == GlobalData.GetInstance.RoleInfo.dwUserTempID)
                                    {
                                        RoleController.GetInstance.OnAttacked(cmd.dwAttTempID, cmd.byAtt, true);
                                    }
                                }
                            }
                        }
                    }
                    else if (boss_id == RoleController.GetInstance.id)
                    {
                        // The local role updates its own HP. Only damage triggers OnAttacked, with
                        // the flag false.
                        RoleController.GetInstance.SetHp(cmd.curHp, cmd.vChange);
                        if (cmd.vChange < 0)
                        {
                            RoleController.GetInstance.OnAttacked(cmd.dwAttTempID, cmd.byAtt, false);
                        }
                        MonsterController attackMonster;
                        // A positive change that ends at 0 HP, caused by a monster, starts the
                        // check for a special voice line. Monsters not in monsterDict are skipped.
                        if (cmd.curHp == 0
                            && cmd.vChange > 0
                            && NpcController.monsterDict.TryGetValue(cmd.dwAttTempID, out attackMonster)
                            )
                        {
                            // Only monsters whose dataId is 3906, 3912 or 3918 trigger the line.
                            // Voice id 8 is used when dwBodyID is 13 or more, otherwise 9, played
                            // at the monster's transform.
                            if (attackMonster.dataId == 3906 || attackMonster.dataId == 3912 || attackMonster.dataId == 3918)
                            {
                                uint vid = (uint)(GlobalData.GetInstance.RoleInfo.dwBodyID >= 13 ? 8 : 9);
                                AudioManager.GetInstance.PlayAudioByVoiceId(vid, attackMonster.transform, cmd.dwAttTempID);
                            }
                        }

                    }
                    else
                    {
                        PlayerController other = null;
                        // Other players are updated only if they are in playerDict. Unknown ids
                        // are skipped.
                        PlayerController.playerDict.TryGetValue(boss_id, out other);
                        if (other != null)
                        {
                            other.SetHp(cmd.curHp, cmd.vChange);
                        }
                    }

                    return true;
                }

            case (byte)enumUserMenu.USER_METHODE_RT_MAGIC_POS_METHODE_MSG:
                {
                    UserMagicClientCmd.stRTMagicPosClientCmd cmd = new UserMagicClientCmd.stRTMagicPosClientCmd();
                    cmd.UnPack(pCmd);
                    // Position corrections apply only to non-player objects, monsters first and
                    // then pets. Player positions sent with this message are not applied.
                    boss_id = cmd.pos.dwTempID;
                    if (cmd.byTarget == 0)
                    {
                        if (NpcController.monsterDict.ContainsKey(boss_id))
                        {
                            NpcController.monsterDict[boss_id].SetPos(new Vector3(cmd.pos.x, cmd.pos.y, cmd.pos.z));
                        }
                        else if (PetController.petDict.ContainsKey(boss_id))
                        {
                            PetController.petDict[boss_id].SetPos(new Vector3(cmd.pos.x, cmd.pos.y, cmd.pos.z));
                        }
                    }

                    return true;
                }

            case (byte)enumUserMenu.USER_METHODE_NPC_DEATH_METHODE_MSG:
                {
                    UserMagicClientCmd.stNpcDeathClientCmd cmd = new UserMagicClientCmd.stNpcDeathClientCmd();
                    cmd.UnPack(pCmd);
                    // The dead NPC is removed by temp id through NpcController.RemoveMonster.
                    NpcController.RemoveMonster(cmd.dwNpcTempID, true);
                    return true;
                }
            case (byte)enumUserMenu.USER_METHODE_RESIST_DEAMON_MAGIC_METHODE_MSG:
                {
                    break;
                }
            case (byte)enumUserMenu.USER_METHODE_LEVELUP_USER_MAGIC_METHODE_MSG:
                {
                    UserMagicClientCmd.stLevelUpClientCmd cmd = new UserMagicClientCmd.stLevelUpClientCmd();
                    cmd.UnPack(pCmd);
                    boss_id = cmd.dwUserTempID;
                    // Level-up data (temp id, new level and zhuansheng value) goes to
                    // GlobalData.OnLevelUp.
                    GlobalData.GetInstance.OnLevelUp(cmd.dwUserTempID, cmd.curlevel, cmd.zhuansheng);
                    return true;
                }
            case (byte)enumUserMenu.USER_METHODE_LEVELUP_SKILL_USER_MAGIC_METHODE_MSG:
                {
                    break;
                }
            case (byte)enumUserMenu.USER_METHODE_ADD_SKILL_USER_MAGIC_METHODE_MSG:
                {
                    break;
                }
            case (byte)enumUserMenu.USER_METHODE_OBTAIN_EXP_USER_METHODE_MSG:
                {
                    UserMagicClientCmd.stObtainExpClientCmd cmd = new UserMagicClientCmd.stObtainExpClientCmd();
                    cmd.UnPack(pCmd);
                    // Adds the experience numbers from the message through GlobalData.AddExp.
                    GlobalData.GetInstance.AddExp(cmd.dwExp, cmd.dwUserExp, cmd.dayExp);
                    return true;
                }

            case (byte)enumUserMenu.USER_METHOD_PK_MODE:
                {
                    UserMagicClientCmd.stPKModeClientCmd cmd = new UserMagicClientCmd.stPKModeClientCmd();
                    cmd.UnPack(pCmd);
                    // The PK mode is stored before UpdateAllPlayerCamp runs, so players are
                    // recoloured against the new mode. Modes not listed below update silently.
                    GlobalData.GetInstance.RoleInfo.pkmode = cmd.byPKMode;
                    PlayerController.UpdateAllPlayerCamp();
                    if (cmd.byPKMode == (byte)MapDataClientCmd.enumPKMode.PK_MODE_CAMP)
                    {
                        GlobalBehaviour.GetInstance.PlayMsgTts("已切换为善恶模式", "PK mode has been changed to good-evil");
                    }
                    else if (cmd.byPKMode == (byte)MapDataClientCmd.enumPKMode.PK_MODE_GUILD)
                    {
                        GlobalBehaviour.GetInstance.PlayMsgTts("已切换为帮派模式", "PK mode has been changed to gang");
                    }
                    else if (cmd.byPKMode == (byte)MapDataClientCmd.enumPKMode.PK_MODE_EVELRY)
                    {
                        GlobalBehaviour.GetInstance.PlayMsgTts("已切换为自由模式", "PK mode has been changed to freedom");
                    }
                    else if (cmd.byPKMode == (byte)MapDataClientCmd.enumPKMode.PK_MODE_PEACE)
                    {
                        GlobalBehaviour.GetInstance.PlayMsgTts("已切换为和平模式", "PK mode has been changed to peace");
                    }
                    return true;
                }
            case (byte)enumUserMenu.USER_METHODE_REFRESH_ARM_USER_MAGIC_METHODE_MSG:
                {
                    // These cases only log a label, or unpack and break. False is returned, so
                    // each is also reported as unhandled.
                    Debug.Log("刷新耐久度");
                    break;
                }
            case (byte)enumUserMenu.USER_METHOD_FIREWORKE_ASH:
                {
                    Debug.Log("燃放烟火");
                    break;
                }

            case (byte)enumUserMenu.USER_METHOD_SERVER_TIMER:
                {
                    Debug.Log("时间同步消息");
                    break;
                }
            case (byte)enumUserMenu.USER_METHODE_BUY_VIP_TILI:
                {
                    Debug.Log("购买体力");
                    UserMagicClientCmd.stBuyTiliClientCmd cmd = new UserMagicClientCmd.stBuyTiliClientCmd();
                    cmd.UnPack(pCmd);
                    break;
                }
            case (byte)enumUserMenu.USER_METHODE_VIP_MONEY:
                {
                    Debug.Log("请求聚宝盆钱数");
                    UserMagicClientCmd.stReqVipMoneyClientCmd cmd = new UserMagicClientCmd.stReqVipMoneyClientCmd();
                    cmd.UnPack(pCmd);
                    break;
                }
            case (byte)enumUserMenu.USER_METHODE_VIP_FIND:
                {
                    Debug.Log("请求找回信息");
                    break;
                }
            case (byte)enumUserMenu.USER_METHODE_VIP_BUY:
                {
                    Debug.Log("购买找回");
                    break;
                }
            case (byte)enumUserMenu.USER_METHODE_START_SKILL_METHODE_MSG:
                {
                    UserMagicClientCmd.stMagicStartClientCmd cmd = new UserMagicClientCmd.stMagicStartClientCmd();
                    cmd.UnPack(pCmd);
                    // Short-circuit: HelpNpcUseSkill runs only for user-target skills. When it
                    // returns true the message is consumed; otherwise the same command is sent
                    // back to the server unchanged.
                    if (!(cmd.type == (byte)enumTargetType.USER_SKILL_TARGET_USER && RoleController.GetInstance.HelpNpcUseSkill(cmd)))
                    {
                        NetClient.ClientSendCommand(cmd);
                    }
                    return true;
                }
            case (byte)enumUserMenu.USER_METHODE_GET_OLD_MONEY_BACK_BACK:
                {
                    UserMagicClientCmd.stGetOldMoneyBackClientCmd cmd = new UserMagicClientCmd.stGetOldMoneyBackClientCmd();
                    cmd.UnPack(pCmd);
                    // Only a commit action refreshes AwardLayer's charge list, and only while that
                    // layer is open.
                    if (cmd.action == (byte)enumActionType.ACTION_COMMIT)
                    {
                        AwardLayer layer = GlobalBehaviour.GetInstance.GetUILayer<AwardLayer>();
                        if (layer != null)
                        {
                            layer.UpdateOldChargeList(cmd.payseq);
                        }
                    }

                    return true;
                }
            case (byte)enumUserMenu.USER_METHODE_GET_OLD_LIST_BACK:
                {
                    UserMagicClientCmd.stGetOldMoneyListClientCmd cmd = new UserMagicClientCmd.stGetOldMoneyListClientCmd();
                    cmd.UnPack(pCmd);
                    // An empty order list is spoken. Otherwise GlobalData's list is cleared and
                    // refilled from the message, and AwardLayer is told to redraw from it by
                    // passing null.
                    if (cmd.num == 0)
                    {
                        GlobalBehaviour.GetInstance.PlayTts("订单列表不存在", "Recharge order list does not exist");
                    }
                    else
                    {
                        GlobalData.GetInstance.GetOldList.Clear();
                        GlobalData.GetInstance.GetOldList.AddRange(cmd.info);
                        AwardLayer layer = GlobalBehaviour.GetInstance.GetUILayer<AwardLayer>();
                        if (layer != null)
                        {
                            layer.UpdateOldChargeList(null);
                        }
                    }
                    return true;
                }

            case (byte)enumUserMenu.USER_METHODE_GET_BACK_EXP_USER_MAGIC_METHODE_MSG:
                UserMagicClientCmd.stGetBackExpUserCmdClient cmdnewexp = new UserMagicClientCmd.stGetBackExpUserCmdClient();
                cmdnewexp.UnPack(pCmd);
                // ret 1 is success and clears the stored back-experience. Every other value is
                // reported as not enough money.
                if (cmdnewexp.ret == 1)
                {
                    GlobalData.GetInstance.BackExp = 0;
                    GlobalBehaviour.GetInstance.PlayMsgTts("领取经验成功", "Success in gaining experience");
                }
                else
                {
                    GlobalBehaviour.GetInstance.PlayMsgTts("金钱不足", "Insufficient money");
                }
                return true;
            case (byte)enumUserMenu.USER_METHODE_COUNTER_ATTACK_METHODE:
                {
                    // Resets the cooldown of key-bound skills with ids 9214, 9215, 9217, 9218 and
                    // 9268 so they can be used at once. Empty key slots are skipped.
                    foreach (GlobalData.ActiveSkill activeSkill in GlobalData.GetInstance.keySkill)
                    {
                        if (activeSkill != null)
                        {
                            if ((activeSkill.id >= 9214 && activeSkill.id <= 9218 && activeSkill.id != 9216) || activeSkill.id == 9268)
                                activeSkill.canUseTime = 0;
                        }
                    }
                    return true;
                }
        }
        return false;
    }

    /// <summary>
    /// 帮派命令
    /// </summary>
    private bool ParseUnionMessage(byte gsCmd, byte gsParamType, byte[] pCmd)
    {
        // Union sub-types mix UnionMessageType and enumUnionMessageType labels. The compiler
        // guarantees their byte values are distinct within this switch.
        switch (gsParamType)
        {
            case (byte)UnionMessageType.REQ_UNION_LISTCOPY_UNION_CMD:
                {
                    UnionClientCmd.stReqUnionListCopyInfoClientCmd cmd = new UnionClientCmd.stReqUnionListCopyInfoClientCmd();
                    cmd.UnPack(pCmd);
                    // These union-copy cases unpack and break, so they are reported as unhandled.
                    break;
                }
            case (byte)UnionMessageType.REQ_UNION_COPY_UNION_CMD:
                {
                    UnionClientCmd.stReqUnionCopyInfoClientCmd cmd = new UnionClientCmd.stReqUnionCopyInfoClientCmd();
                    cmd.UnPack(pCmd);
                    break;
                }
            case (byte)UnionMessageType.REQ_UNION_ITEM_COPY_UNION_CMD:
                {
                    // 大类物品捐献数量
                    UnionClientCmd.stReqUnionItemCopyInfoClientCmd cmd = new UnionClientCmd.stReqUnionItemCopyInfoClientCmd();
                    cmd.UnPack(pCmd);
                    break;
                }
            case (byte)UnionMessageType.REQ_UNION_USER_ITEM_COPY_UNION_CMD:
                {
                    //个人的 大类物品捐献数量
                    UnionClientCmd.stReqUnionItemUserCopyInfoClientCmd cmd = new UnionClientCmd.stReqUnionItemUserCopyInfoClientCmd();
                    cmd.UnPack(pCmd);
                    break;
                }
            case (byte)UnionMessageType.REQ_UNION_LOGSERVER_UNION_CMD:
                {
                    // Debug.Assert(false) reports an assertion failure through Unity's logger; the
                    // message is also reported as unhandled.
                    Debug.Assert(false);
                    break;
                }
            case (byte)UnionMessageType.REQ_UNION_LOGCLIENT_UNION_CMD:
                {
                    UnionClientCmd.stReqUnionLogCopyInfoClientCmd cmd = new UnionClientCmd.stReqUnionLogCopyInfoClientCmd();
                    cmd.UnPack(pCmd);
                    // The union log is unpacked and accepted, with no other use.
                    return true;
                }
            case (byte)UnionMessageType.REQ_UNION_MYITEMLIST_UNION_CMD:
                {
                    UnionClientCmd.stReqUnionMyItemCopyInfoClientCmd cmd = new UnionClientCmd.stReqUnionMyItemCopyInfoClientCmd();
                    cmd.UnPack(pCmd);
                    break;
                }
            case (byte)UnionMessageType.REQ_SET_UNIONBOSSTIME_UNION_CMD:
                {
                    //刷新总舵打BOSS上次开启的时间
                    UnionClientCmd.stReqSetUnionBossInfoClientCmd cmd = new UnionClientCmd.stReqSetUnionBossInfoClientCmd();
                    cmd.UnPack(pCmd);
                    // Stores the last union boss time in GlobalData.
                    GlobalData.GetInstance.RtnBossTime(cmd.unionBossTime);
                    return true;
                }

            case (byte)UnionMessageType.RTN_UNION_NAME_CMD:
                {
                    UnionClientCmd.stRtnUnionNameClientCmd cmd = new UnionClientCmd.stRtnUnionNameClientCmd();
                    cmd.UnPack(pCmd);
                    // Name replies are keyed by union id in GlobalData.
                    GlobalData.GetInstance.ResponseGuildName(cmd.dwUnionID, cmd.name);
                    return true;
                }
            case (byte)UnionMessageType.NOTE_UNION_CMD:
                {
                    UnionClientCmd.stNoteUnionClientCmd cmd = new UnionClientCmd.stNoteUnionClientCmd();
                    cmd.UnPack(pCmd);
                    GlobalData.GetInstance.OnNoteChange(cmd.type, cmd.noteBuf);
                    return true;
                }
            case (byte)UnionMessageType.RETURN_CHECK_UNION_CMD:
                {
                    stServerReturnUnionCheckClientCmd cmd = new stServerReturnUnionCheckClientCmd();
                    cmd.UnPack(pCmd);
                    // A non-zero ret closes the union list. It then opens MyUnionLayer when
                    // GlobalData reports that the player has a union.
                    if (cmd.ret != 0)
                    {
                        UnionListLayer unionListLayer = GlobalBehaviour.GetInstance.GetUILayer<UnionListLayer>();
                        if (unionListLayer != null)
                        {
                            unionListLayer.DestroySelf(true);
                        }
                        if (GlobalData.GetInstance.HaveMyUnion())
                        {
                            GlobalBehaviour.GetInstance.LoadUI<MyUnionLayer>();
                        }
                    }

                    return true;
                }
            case (byte)(UnionMessageType.RTN_UNION_INFO_LIST_CMD):
                {
                    //返回帮派列表
                    UnionClientCmd.stRtnUnionInfoListClientCmd cmd = new UnionClientCmd.stRtnUnionInfoListClientCmd();
                    cmd.UnPack(pCmd);
                    // An empty union list is accepted without touching GlobalData.
                    if (cmd.num > 0)
                    {
                        GlobalData.GetInstance.RtnUnionList(cmd.list);
                    }
                    return true;
                }
            // Leaving and being kicked share one handler, and neither carries data that is read.
            case (byte)UnionMessageType.EQUIT_UNION_CMD:
            case (byte)UnionMessageType.KICK_UNION_CMD:
                {
                    GlobalData.GetInstance.LeaveUnion();
                    return true;
                }

            case (byte)UnionMessageType.CHECK_UNION_CMD:
                {
                    Debug.Log("满足建立公会的条件");
                    break;
                }
            case (byte)UnionMessageType.RTN_UNION_BASE_INFO_CMD:
                {
                    UnionClientCmd.stUnionBaseInfoClientCmd cmd = new UnionClientCmd.stUnionBaseInfoClientCmd();
                    cmd.UnPack(pCmd);
                    // Union base info is stored first, and then any open union list is closed.
                    GlobalData.GetInstance.OnGetUnoin(cmd.info);
                    UnionListLayer unionListLayer = GlobalBehaviour.GetInstance.GetUILayer<UnionListLayer>();
                    if (unionListLayer != null)
                    {
                        unionListLayer.DestroySelf(true);
                    }
                    return true;
                }
            case (byte)UnionMessageType.NOTE_CHANGE_MEMBER_INFO_CMD:
                {
                    UnionClientCmd.stBroadcastMemberInfoClientCmd cmd = new UnionClientCmd.stBroadcastMemberInfoClientCmd();
                    cmd.UnPack(pCmd);
                    // Member updates without member info are accepted and ignored.
                    if (cmd.memberinfo != null)
                    {
                        GlobalData.GetInstance.OnMemberInfoChange(cmd.memberinfo);
                    }
                    return true;
                }
            case (byte)enumUnionMessageType.RET_UNION_MEMBER_CMD:
                {
                    //返回成员列表
                    UnionClientCmd.stAllUnionMemberClientCmd cmd = new UnionClientCmd.stAllUnionMemberClientCmd();
                    cmd.UnPack(pCmd);
                    // The full member list goes to GlobalData.MemberList, which rebuilds the
                    // member data.
                    GlobalData.GetInstance.MemberList(cmd);
                    return true;
                }
            case (byte)enumUnionMessageType.NOTIFY_ADD_CMD:
                {
                    //leader(模范产生成员到客户端)
                    UnionClientCmd.stAddMemberToUnionClientCmd cmd = new UnionClientCmd.stAddMemberToUnionClientCmd();
                    cmd.UnPack(pCmd);
                    GlobalData.GetInstance.OnInviteMember(cmd);
                    return true;
                }
            case (byte)enumUnionMessageType.RETURN_UNION_MSG_CMD:
                {
                    //分配权限
                    //返回成员详细信息
                    UnionClientCmd.stReturnUnionMemberInfoClientCmd cmd = new UnionClientCmd.stReturnUnionMemberInfoClientCmd();
                    cmd.UnPack(pCmd);
                    // The member's detailed info goes to GlobalData.MemberPowerChange, used here
                    // for permission changes.
                    GlobalData.GetInstance.MemberPowerChange(cmd);
                    return true;
                }
            case (byte)UnionMessageType.CALL_UNION_CMD:
                {
                    UnionClientCmd.stRtnUnionCallMemberClientCmd cmd = new UnionClientCmd.stRtnUnionCallMemberClientCmd();
                    cmd.UnPack(pCmd);
                    break;
                }
            case (byte)UnionMessageType.NOTIFY_REFUSE_CMD:
                {
                    break;
                }
            case (byte)UnionMessageType.AUTO_APPLY_ADD_UNION_CMD:
                {
                    UnionClientCmd.stAutoApplyAddUnionRetClientCmd cmd = new UnionClientCmd.stAutoApplyAddUnionRetClientCmd();
                    cmd.UnPack(pCmd);
                    // Both join-result messages use ApplyCallBack, with different command types.
                    GlobalData.GetInstance.ApplyCallBack(cmd);
                    return true;
                }
            case (byte)UnionMessageType.RETURN_ADD_UNION_CMD:
                {
                    //加入成功失败通知
                    UnionClientCmd.stApplyForAddUnionClientCmd cmd = new UnionClientCmd.stApplyForAddUnionClientCmd();
                    cmd.UnPack(pCmd);

                    GlobalData.GetInstance.ApplyCallBack(cmd);
                    return true;
                }
            case (byte)UnionMessageType.RET_UNION_APPLY_LIST_CMD:
                {
                    UnionClientCmd.stRtnApplyListClientCmd cmd = new UnionClientCmd.stRtnApplyListClientCmd();
                    cmd.UnPack(pCmd);
                    GlobalData.GetInstance.RtnUnionApplyList(cmd);
                    return true;
                }
            case (byte)UnionMessageType.RETURN_ALTER_MONEY_CMD:
                {
                    break;
                }
            case (byte)UnionMessageType.RET_UNION_REFUSE_CMD:
                {
                    break;
                }
            case (byte)UnionMessageType.RTN_UPUNION_LEVEL_CMD:
                {
                    UnionClientCmd.stReqUpUnionLevelClientCmd cmd = new UnionClientCmd.stReqUpUnionLevelClientCmd();
                    cmd.UnPack(pCmd);
                    String voiceZh = "";
                    String voiceEn = "";
                    // An unlisted ret leaves both strings empty, and they are still passed to
                    // PlayTts.
                    switch ((UnionClientCmd.eBuildRet)cmd.ret)
                    {
                        case UnionClientCmd.eBuildRet.eUpUnion_ok:
                            voiceZh += cmd.GetName() + "升级成功";
                            voiceEn += cmd.GetName() + " was upgrade successfully";
                            break;
                        case UnionClientCmd.eBuildRet.eUpUnion_money:
                            voiceZh += "帮派资金不足";
                            voiceEn += "Lacking of Gang funding ";
                            break;
                        case UnionClientCmd.eBuildRet.eUpUnion_level:
                            voiceZh += cmd.GetName() + "等级达到上限";
                            voiceEn += cmd.GetName() + " touch the highest level";
                            break;
                        case UnionClientCmd.eBuildRet.eUpUnion_otherLevel:
                            voiceZh += "其他建筑等级不足";
                            voiceEn += "Other building's level is unbefitting";
                            break;
                        case UnionClientCmd.eBuildRet.eUpUnion_serverlevel:
                            voiceZh += cmd.GetName() + "等级已达当前服务器等级上限";
                            voiceEn += cmd.GetName() + " touch the current server highest level";
                            break;
                    }
                    GlobalBehaviour.GetInstance.PlayTts(voiceZh, voiceEn);
                    return true;
                }
            case (byte)UnionMessageType.RETURN_OFFLINE_MSG_UNION_CMD:
                {
                    UnionClientCmd.stReqUnionOfflineMsgClientCmd cmd = new UnionClientCmd.stReqUnionOfflineMsgClientCmd();
                    cmd.UnPack(pCmd);
                    var msgNum = cmd.msgNum;
                    // With no messages, the player hears that there are none and nothing is
                    // stored.
                    if (msgNum == 0)
                    {
                        GlobalBehaviour.GetInstance.PlayTts("目前没有帮派留言", "There are no Gang messages at present.");
                        return true;
                    }
                    GlobalData data = GlobalData.GetInstance;
                    // A fresh buffer is assigned before filling, so the previous union message is
                    // not changed.
                    data.unionMessage = new GlobalData.ChatDataBuff();
                    // Action 1 rebuilds data.unionMessage for each entry. After the loop it holds
                    // the last entry, and MyUnionLayer is told to refresh if open.
                    if (cmd.action == 1)
                    {
                        for (int i = 0; i < msgNum; i++)
                        {
                            if (GlobalBehaviour.GetInstance.UseEnglish)
                            {
                                data.unionMessage.voicechat = string.Format("{0}, {1} ", cmd.message[i].message, CGameTime.Instance.GetCertainTime(cmd.message[i].msgTime));
                                data.unionMessage.chatStr = "Gang message from " + GlobalData.GetInstance.GetGangPosName((enumPosType)cmd.message[i].senderPos) + ": " + data.unionMessage.voicechat;
                            }
                            else
                            {
                                data.unionMessage.voicechat = string.Format("{0}，{1} ", cmd.message[i].message, CGameTime.Instance.GetCertainTime(cmd.message[i].msgTime));
                                data.unionMessage.chatStr = GlobalData.GetInstance.GetGangPosName((enumPosType)cmd.message[i].senderPos) + "留言：" + data.unionMessage.voicechat;
                            }
                        }
                        MyUnionLayer ul = GlobalBehaviour.GetInstance.GetUILayer<MyUnionLayer>();
                        if (ul != null)
                        {
                            ul.OnUpdateMsg();
                        }
                    }
                    else if (cmd.action == 2)
                    {
                        // Action 2 fills data.unionMessage for each entry, stores it in the
                        // union-message chat channel and speaks it. Other action values change
                        // nothing beyond the empty buffer assigned above.
                        for (int i = 0; i < msgNum; i++)
                        {

                            if (GlobalBehaviour.GetInstance.UseEnglish)
                            {
                                data.unionMessage.voicechat = string.Format("{0}, {1} ", cmd.message[i].message, CGameTime.Instance.GetCertainTime(cmd.message[i].msgTime));
                                data.unionMessage.chatStr = "Gang message from " + GlobalData.GetInstance.GetGangPosName((enumPosType)cmd.message[i].senderPos) + ": " + data.unionMessage.voicechat;
                            }
                            else
                            {
                                data.unionMessage.voicechat = string.Format("{0}，{1} ", cmd.message[i].message, CGameTime.Instance.GetCertainTime(cmd.message[i].msgTime));
                                data.unionMessage.chatStr = GlobalData.GetInstance.GetGangPosName((enumPosType)cmd.message[i].senderPos) + "留言：" + data.unionMessage.voicechat;
                            }
                            byte chatindex = (byte)LayerType.UnionMessage;
                            if (data.allChatDic.ContainsKey(chatindex))
                            {
                                // Keeps the channel at most MsgRecordCount long, counting the line
                                // about to be inserted. With a limit of 50 and 50 stored, keep is
                                // 49 and one line is removed. A limit of 0 or less empties the
                                // list before the insert.
                                if (data.allChatDic[chatindex].Count >= GamePrefs.MsgRecordCount.Value)
                                {
                                    int keep = Math.Max(GamePrefs.MsgRecordCount.Value - 1, 0);
                                    data.allChatDic[chatindex].RemoveRange(keep, data.allChatDic[chatindex].Count - keep);
                                }
                                // Newest lines go to index 0, so the list runs newest first.
                                data.allChatDic[chatindex].Insert(0, data.unionMessage);
                            }
                            else
                            {
                                // First use creates the channel list with this entry.
                                List<GlobalData.ChatDataBuff> value = new List<GlobalData.ChatDataBuff>();
                                value.Insert(0, data.unionMessage);
                                data.allChatDic.Add(chatindex, value);
                            }
                            // Each message is spoken in full as it is stored.
                            GlobalBehaviour.GetInstance.PlayMsgTts(data.unionMessage.chatStr, null, false);
                        }

                    }
                    return true;
                }
            case (byte)UnionMessageType.REQ_UNION_CDK_LIST_UNION_CMD:
                {
                    UnionClientCmd.stReqUnionCdkList cmd = new UnionClientCmd.stReqUnionCdkList();
                    cmd.UnPack(pCmd);
                    return true;
                }
            case (byte)UnionMessageType.SET_UNION_CDK_TAG_UNION_CMD:
                {
                    UnionClientCmd.stSetUnionCdkTag cmd = new UnionClientCmd.stSetUnionCdkTag();
                    cmd.UnPack(pCmd);
                    return true;
                }
            case (byte)UnionMessageType.DEMOCRATIC_SUCC_UNION_CMD:
                {
                    GlobalBehaviour.GetInstance.PlayMsgTts("您的帮派已成功转换为精英帮派", "Your gang has been successfully converted into an elite gang");
                    return true;
                }
            case (byte)UnionMessageType.UNION_MONEY_UP_SET_CMD:
                {
                    //返回帮派仓库金钱上限
                    UnionClientCmd.stUnionCangKuUpSetClientCmd cmd = new UnionClientCmd.stUnionCangKuUpSetClientCmd();
                    cmd.UnPack(pCmd);
                    UnionWarehouseLayer warehouse = GlobalBehaviour.GetInstance.GetUILayer<UnionWarehouseLayer>();
                    if (warehouse != null)
                    {
                        warehouse.SetInfo(cmd);
                    }
                    return true;
                }
            case (byte)UnionMessageType.UNION_OBJECT_SET_CMD:
                {
                    //返回帮派仓库内存物品
                    UnionClientCmd.stUnionCangKuObjClientCmd cmd = new UnionClientCmd.stUnionCangKuObjClientCmd();
                    cmd.UnPack(pCmd);
                    UnionWarehouseLayer warehouse = GlobalBehaviour.GetInstance.GetUILayer<UnionWarehouseLayer>();
                    if (warehouse != null)
                    {
                        warehouse.SetObjs(cmd.objs);
                    }
                    return true;
                }
            case (byte)UnionMessageType.UNION_NOTE_SET_CMD:
                {
                    //返回帮派仓库日志
                    UnionClientCmd.stUnionCangKuLogClientCmd cmd = new UnionClientCmd.stUnionCangKuLogClientCmd();
                    cmd.UnPack(pCmd);
                    UnionWarehouseLayer warehouse = GlobalBehaviour.GetInstance.GetUILayer<UnionWarehouseLayer>();
                    if (warehouse != null)
                    {
                        warehouse.SetLogs(cmd.logs);
                    }
                    return true;
                }
            case (byte)UnionMessageType.UNION_CONTRIBUTE_SET_CMD:
                {
                    UnionClientCmd.stUnionCangKuConClientCmd cmd = new UnionClientCmd.stUnionCangKuConClientCmd();
                    cmd.UnPack(pCmd);
                    UnionWarehouseLayer warehouse = GlobalBehaviour.GetInstance.GetUILayer<UnionWarehouseLayer>();
                    if (warehouse != null)
                    {
                        warehouse.SetCons(cmd.cons);
                    }
                    return true;
                }
            case (byte)UnionMessageType.UNION_FORBIDDEN_CHAT_TIME_CMD:
                {
                    UnionClientCmd.stUnionForbiddenChatClientCmd cmd = new UnionClientCmd.stUnionForbiddenChatClientCmd();
                    cmd.UnPack(pCmd);
                    // The ban end time is stored on the player's union whatever the op.
                    GlobalData.GetInstance.myUnion.forbidden_time = cmd.forbidden_time;
                    string msg;
                    // op 0 announces that the ban was lifted; any other op announces a ban on
                    // ordinary members.
                    if (cmd.op == 0)
                    {
                        msg = cmd.name + (GlobalBehaviour.GetInstance.UseEnglish ? " has lifted gang chat ban" : "取消了帮派禁言");
                    }
                    else
                    {
                        msg = cmd.name + (GlobalBehaviour.GetInstance.UseEnglish ? " has ban ordinary members of the gang to speak, and the ban will be automatically lifted after 1 hour" : "已禁止帮派普通成员发言，1小时后自动解除禁言");
                    }
                    // The notice is filed in chat channel 7.
                    GlobalData.GetInstance.AddChatToList(7, new GlobalData.ChatDataBuff(msg), false);
                    return true;
                }
            case (byte)UnionMessageType.GET_UNION_INFO_CMD:
                {
                    UnionClientCmd.stGetUnionInfoClientCmd cmd = new UnionClientCmd.stGetUnionInfoClientCmd();
                    cmd.UnPack(pCmd);
                    // Only the master name and member count are spoken; nothing is stored.
                    GlobalBehaviour.GetInstance.PlayTts("帮主：" + cmd.masterName + "，成员数量：" + cmd.memberCount);
                    return true;
                }
        }
        return false;
    }
    /// <summary>
    /// 任务命令
    /// </summary>
    private bool ParseTaskMessage(byte gsCmd, byte gsParamType, byte[] pCmd)
    {
        // Quest messages need the role; without it they are dropped as handled.
        if (RoleController.GetInstance == null)
            return true;
        switch (gsParamType)
        {
            case (byte)enumQuestType.QUEST_DATA_USER_QUEST:
                {
                    //任务列表或某任务状态更新发送给客户端
                    QuestClientCmd.stQuestInfoClientCmd cmd = new QuestClientCmd.stQuestInfoClientCmd();
                    cmd.UnPack(pCmd);

                    // The quest info is unpacked but false is returned, so it is logged as
                    // unhandled.
                    return false;
                }
            case (byte)enumQuestType.QUEST_VAR_USER_QUEST_CMD:
                {
                    QuestClientCmd.stQuestVarsClientCmd cmd = new QuestClientCmd.stQuestVarsClientCmd();
                    cmd.UnPack(pCmd);
                    // Quest variable changes go to GlobalData, which updates task progress.
                    GlobalData.GetInstance.UpdateVarChange(cmd);

                    return true;
                }
            case (byte)enumQuestType.REQ_FIN_QUEST_USER_QUEST_CMD:
                {
                    QuestClientCmd.stReqFinQuestSetClientCmd cmd = new QuestClientCmd.stReqFinQuestSetClientCmd();
                    cmd.UnPack(pCmd);
                    GlobalData.GetInstance.OnGetFinishedBranchTaskList(cmd);
                    return true;
                }
            case (byte)QuestMessageType.ABANDON_QUEST_USER_QUEST_CMD:
                {
                    QuestClientCmd.stAbandonQuestClientCmd cmd = new QuestClientCmd.stAbandonQuestClientCmd();
                    cmd.UnPack(pCmd);
                    // The quest id is narrowed to ushort before AbandonTask, the same width used
                    // for task ids elsewhere in this method.
                    GlobalData.GetInstance.AbandonTask((ushort)cmd.id);

                    return true;
                }
            // These two sub-types return false without unpacking.
            case (byte)enumQuestType.GIVE_UP_USER_QUEST_CMD:
                return false;
            case (byte)enumQuestType.QUEST_REFRESH_ESCORT_BAND_NPC_QUEST_CMD:
                return false;
            case (byte)QuestMessageType.ADD_LIST_ACTIVE_QUEST:
                {
                    QuestClientCmd.stAddListActiveClientCmd cmd = new QuestClientCmd.stAddListActiveClientCmd();
                    cmd.UnPack(pCmd);
                    break;
                }
            case (byte)QuestMessageType.CONTENT_ACTIVE_QUEST:
                {
                    QuestClientCmd.stContentActiveClientCmd cmd = new QuestClientCmd.stContentActiveClientCmd();
                    cmd.UnPack(pCmd);
                    break;
                }
            case (byte)QuestMessageType.GET_ACTIVE_REWARD_QUEST:
                {
                    QuestClientCmd.stGetActiveRewardClientCmd cmd = new QuestClientCmd.stGetActiveRewardClientCmd();
                    cmd.UnPack(pCmd);
                    // Each result code speaks a common string looked up by id. Unlisted codes are
                    // silent but still handled.
                    switch ((QuestClientCmd.eGetActiveReward)cmd.ret)
                    {
                        case QuestClientCmd.eGetActiveReward.eGetActiveReward_unknown:
                            GlobalBehaviour.GetInstance.PlayMsgTts(CUtility.GetCommon(25100));
                            break;
                        case QuestClientCmd.eGetActiveReward.eGetActiveReward_ok:
                            GlobalBehaviour.GetInstance.PlayMsgTts(CUtility.GetCommon(25101));
                            break;
                        case QuestClientCmd.eGetActiveReward.eGetActiveReward_err:
                            GlobalBehaviour.GetInstance.PlayMsgTts(CUtility.GetCommon(25102));
                            break;
                    }
                    return true;
                }
            case (byte)QuestMessageType.REPUTE_SEAL_ACTIVE_QUEST:
                {
                    return false;
                }
            case (byte)enumQuestType.AWARD_RET_NOTIFY_QUEST_CMD:
                {
                    QuestClientCmd.stAwardRetNotifyClientCmd cmd = new QuestClientCmd.stAwardRetNotifyClientCmd();
                    cmd.UnPack(pCmd);
                    // Unpacked, then false is returned, so it is reported as unhandled.
                    return false;
                }
            case (byte)enumQuestType.PI_PEI_AWARD_QUEST_CMD:
                {
                    //匹配结果
                    QuestClientCmd.stPiPeiAwardClientCmd cmd = new QuestClientCmd.stPiPeiAwardClientCmd();
                    cmd.UnPack(pCmd);
                    // The match result layer is loaded even if closed, so the result is always
                    // shown.
                    GlobalBehaviour.GetInstance.LoadUI<CombatLayer>().ShowResult(cmd);
                    return true;
                }
            case (byte)enumQuestType.CHECK_WAR_SCORE_QUEST_CMD:
                {
                    //战场积分改变消息
                    QuestClientCmd.stCheckWarScoreClientCmd cmd = new QuestClientCmd.stCheckWarScoreClientCmd();
                    cmd.UnPack(pCmd);
                    MainLayer ml = GlobalBehaviour.GetInstance.GetUILayer<MainLayer>();
                    if (ml != null)
                    {
                        // Battle scores for the two camps update MainLayer's display if it is
                        // open.
                        ml.SetBattleFocus(cmd.camp11Score, cmd.camp12Score);
                    }


                    return true;
                }
            case (byte)enumQuestType.CHECK_GHOST_KILL_QUEST_CMD:
                {
                    QuestClientCmd.stCheckGhostKillClientCmd cmd = new QuestClientCmd.stCheckGhostKillClientCmd();
                    cmd.UnPack(pCmd);
                    CallNpcLayer callNpc = GlobalBehaviour.GetInstance.GetUILayer<CallNpcLayer>();
                    if (callNpc != null)
                    {
                        // The kill counts and names are stored on CallNpcLayer for it to read
                        // later. They are dropped if that layer is closed.
                        callNpc.tempdata = cmd.kill1;
                        callNpc.tempdata2 = cmd.kill2;
                        callNpc.tempdata3 = cmd.who1;
                        callNpc.tempdata4 = cmd.who2;
                    }

                    return true;
                }
            case (byte)enumQuestType.NOTIFY_WAR_SCORE_QUEST_CMD:
                {
                    QuestClientCmd.stNotifyWarScoreClientCmd cmd = new QuestClientCmd.stNotifyWarScoreClientCmd();
                    cmd.UnPack(pCmd);
                    MainLayer ml = GlobalBehaviour.GetInstance.GetUILayer<MainLayer>();
                    if (ml != null)
                    {
                        // Battle power for the request id is passed to MainLayer if it is open.
                        ml.SetBattlePower(cmd.reqID, cmd.reqPower);
                    }
                    return true;
                }
            case (byte)enumQuestType.NOTIFY_FLAG_POS_QUEST_CMD:
                {
                    QuestClientCmd.stNotifyFlagPosClientCmd cmd = new QuestClientCmd.stNotifyFlagPosClientCmd();
                    cmd.UnPack(pCmd);

                    string voice = null;
                    // The spoken position is built as x, z, y, each cast to ushort before
                    // printing.
                    string voicePos = ((ushort)cmd.x).ToString() + " " + ((ushort)cmd.z).ToString() + " " + ((ushort)cmd.y).ToString();
                    // userID 0 means the flag was dropped; any other id means someone picked it
                    // up. flagID equal to REFCAMPN selects red, any other value blue.
                    if (cmd.userID == 0)
                    {
                        if (GlobalBehaviour.GetInstance.UseEnglish)
                        {
                            voice = string.Format("{0} flag was drop at point {1}", cmd.flagID == DefineClientCmd.ClientConst.REFCAMPN ? "Red" : "Blue", voicePos);
                        }
                        else
                        {
                            voice = string.Format("{0}方旗帜掉落在{1}坐标", cmd.flagID == DefineClientCmd.ClientConst.REFCAMPN ? "红" : "蓝", voicePos);
                        }
                    }
                    else
                    {
                        if (GlobalBehaviour.GetInstance.UseEnglish)
                        {
                            voice = string.Format("{0} flag was picked up at point {1}", cmd.flagID == DefineClientCmd.ClientConst.REFCAMPN ? "Red" : "Blue", voicePos);
                        }
                        else
                        {
                            voice = string.Format("{0}方旗帜在坐标{1}被捡走", cmd.flagID == DefineClientCmd.ClientConst.REFCAMPN ? "红" : "蓝", voicePos);
                        }
                    }
                    GlobalData.ChatDataBuff chatBuff = new GlobalData.ChatDataBuff(voice);
                    chatBuff.linkType = (byte)ChatClientCmd.eChatLinkType.LOCATION;
                    // The chat line carries a location link packed as (60 - y)*12000000 + x*3000 +
                    // z. For x 100, y 20 and z 5 that is 480,000,000 + 300,000 + 5 = 480,300,005.
                    chatBuff.linkData = (uint)((60 - cmd.y) * 12000000 + cmd.x * 3000 + cmd.z);
                    GlobalData.GetInstance.AddChatToList(6, chatBuff);
                    // The line is added to chat channel 6, yet false is returned, so HandleCommond
                    // also logs it as unhandled.
                    return false;
                }
            case (byte)enumQuestType.KEJU_TEST_QUEST_CMD:
                {
                    QuestClientCmd.stKeJuTestClientCmd cmd = new QuestClientCmd.stKeJuTestClientCmd();
                    cmd.UnPack(pCmd);
                    ExamLayer layer = GlobalBehaviour.GetInstance.GetUILayer<ExamLayer>();
                    // Exam messages reuse the open ExamLayer or load one, so the answer or next
                    // question always has a layer to go to.
                    if (layer == null)
                    {
                        layer = GlobalBehaviour.GetInstance.LoadUI<ExamLayer>();
                    }
                    layer.AnswerNextQuestion(cmd.type, cmd.testSeq, cmd.testID, cmd.curScore, cmd.addScore);
                    return true;
                }
            case (byte)enumQuestType.KEJU_NEXT_TEST_QUEST_CMD:
                {
                    QuestClientCmd.stKeJuNextTestClientCmd cmd = new QuestClientCmd.stKeJuNextTestClientCmd();
                    cmd.UnPack(pCmd);
                    ExamLayer layer = GlobalBehaviour.GetInstance.GetUILayer<ExamLayer>();
                    if (layer == null)
                    {
                        layer = GlobalBehaviour.GetInstance.LoadUI<ExamLayer>();
                    }
                    layer.UpdateQuestion(cmd);
                    return true;
                }
            case (byte)enumQuestType.GOUHUO_TEST_QUEST_CMD:
                {
                    QuestClientCmd.stGouHuoTestClientCmd cmd = new QuestClientCmd.stGouHuoTestClientCmd();
                    cmd.UnPack(pCmd);
                    // The campfire quiz data goes to GlobalData.HandGouHuo.
                    GlobalData.GetInstance.HandGouHuo(cmd);
                    return true;
                }
            case (byte)QuestMessageType.UNION_FIGHT_SCORE_QUEST_CMD:
                {
                    QuestClientCmd.stUnionFightScoreClientCmd cmd = new QuestClientCmd.stUnionFightScoreClientCmd();
                    cmd.UnPack(pCmd);
                    // Gang war scores are pushed to MainLayer through GetUILayer.
                    GlobalBehaviour.GetInstance.GetUILayer<MainLayer>().UpdateGangWarData(cmd);
                    return true;
                }
            case (byte)QuestMessageType.UNION_FIGHT_WENYI_QUEST_CMD:
                {
                    QuestClientCmd.stUnionFightWenYiClientCmd cmd = new QuestClientCmd.stUnionFightWenYiClientCmd();
                    cmd.UnPack(pCmd);
                    // Stores the area from the message on the role's WenYiRegion.
                    RoleController.GetInstance.WenYiRegion = cmd.area;
                    return true;
                }
            case (byte)(enumQuestType.NOTIFY_COPY_SCORE_PAIHANG_CMD):
                {
                    //副本积分
                    QuestClientCmd.stNotifyCopyScorePaiHangClientCmd cmd = new QuestClientCmd.stNotifyCopyScorePaiHangClientCmd();
                    cmd.UnPack(pCmd);
                    MainLayer layer = GlobalBehaviour.GetInstance.GetUILayer<MainLayer>();
                    if (layer != null)
                    {
                        // Copy scores go to MainLayer's invasion display if it is open.
                        layer.InvadeFunc(cmd.myScore, cmd.type, cmd.info);
                    }
                    return true;
                }
            case (byte)(enumQuestType.NOTIFY_COPY_BOSS_QUEST_CMD):
                {
                    //临安入侵boss活动
                    QuestClientCmd.stNotifyCopyBossClientCmd cmd = new QuestClientCmd.stNotifyCopyBossClientCmd();
                    cmd.UnPack(pCmd);
                    // The task id is derived from the boss id: 11113 + boss - 4305, so boss 4305
                    // gives 11113 and boss 4307 gives 11115.
                    ushort taskId = (ushort)(11113 + cmd.boss - 4305);

                    //生成内存临时任务数据
                    var allList = GlobalData.GetInstance.AllTaskList;
                    // Action 0 adds temporary task entries. Boss 0 adds all three ids 11115, 11114
                    // and 11113, and any other boss adds only its own id. Ids already present are
                    // skipped, so repeats add no duplicates.
                    if (cmd.action == 0)
                    {
                        if (cmd.boss == 0)
                        {
                            taskId = 11115;
                            // Counts down from 11115 and stops once the id drops below 11113. Each
                            // Exists call runs at once, so the lambda sees the current id.
                            while (taskId >= 11113)
                            {
                                if (!allList.Exists(x => x.TaskID == taskId))
                                {
                                    GlobalData.stTaskData data = new GlobalData.stTaskData(taskId);
                                    data.UpdateTaskData("state", "1");
                                    GlobalData.GetInstance.AllTaskList.Add(data);
                                }
                                taskId = (ushort)(taskId - 1);
                            }
                        }
                        else
                        {
                            if (!allList.Exists(x => x.TaskID == taskId))
                            {
                                GlobalData.stTaskData data = new GlobalData.stTaskData(taskId);
                                data.UpdateTaskData("state", "1");
                                GlobalData.GetInstance.AllTaskList.Add(data);
                            }
                        }
                        // When the scene object tagged LinanMusic is named invade, it is renamed
                        // and the boss music starts. The name records which track is playing.
                        GameObject linanMusic = GameObject.FindWithTag("LinanMusic");
                        if (linanMusic != null && linanMusic.name.Equals("invade"))
                        {
                            linanMusic.name = "invadeboss";
                            AudioManager.GetInstance.PlayBgMusic("invadeboss", true);
                        }
                    }
                    else
                    {
                        // Any non-zero action abandons the derived task. The normal invade music
                        // returns only when the list no longer has a task between 11113 and 11115.
                        GlobalData.GetInstance.AbandonTask(taskId);
                        GameObject linanMusic = GameObject.FindWithTag("LinanMusic");
                        if (linanMusic != null && linanMusic.name.Equals("invadeboss"))
                        {
                            bool hasInvadeBoss = allList.Exists(x => x.TaskID >= 11113 && x.TaskID <= 11115);
                            if (!hasInvadeBoss)
                            {
                                linanMusic.name = "invade";
                                AudioManager.GetInstance.PlayBgMusic("invade", true);
                            }
                        }
                    }
                    return true;
                }
        }
        return false;
    }

    /// <summary>
    /// 宠物命令
    /// </summary>
    private bool ParsePetMessage(byte gsCmd, byte gsParamType, byte[] pCmd)
    {
        // Pet messages need the role; without it they are dropped as handled.
        if (RoleController.GetInstance == null)
            return true;
        switch (gsParamType)
        {
            case (byte)PetMessageType.SET_AI_PET_CMD:
                {
                    PetClientCmd.stSetAIPetClientCmd cmd = new PetClientCmd.stSetAIPetClientCmd();
                    cmd.UnPack(pCmd);
                    // The AI mode for the pet card goes to GlobalData.SetPetAi.
                    GlobalData.GetInstance.SetPetAi(cmd.card, cmd.mode);
                    return true;
                }
            case (byte)PetMessageType.CALLPET_ATTR:
                {
                    PetClientCmd.stCallPetAttrClientCmd cmd = new PetClientCmd.stCallPetAttrClientCmd();
                    cmd.UnPack(pCmd);
                    dreamland.Pet pd = null;
                    // Summoned-pet stats overwrite the stored pet's fields and set its ai value to
                    // 6. Ids not in dictPet2021 are ignored.
                    if (GlobalData.GetInstance.dictPet2021.TryGetValue(cmd.id, out pd))
                    {
                        pd.ai = 6;
                        pd.max_hp = (int)cmd.maxhp;
                        pd.atk = cmd.atk;
                        pd.pdef = cmd.pdef;
                        pd.mdef = cmd.mdef;
                        pd.qipo = cmd.qipo;
                        pd.auto_restitute_hp = cmd.hp_resume;
                        pd.move_speed = cmd.speed;
                    }

                    return true;
                }
            case (byte)PetMessageType.PUTUP_PET_CMD:
                {
                    PetClientCmd.stPutUpPetClientCmd cmd = new PetClientCmd.stPutUpPetClientCmd();
                    cmd.UnPack(pCmd);
                    dreamland.Pet pd = null;
                    // Putting a pet away sets its ai value to 2. death 1 also stamps the current
                    // game timestamp as its death time.
                    if (GlobalData.GetInstance.dictPet2021.TryGetValue(cmd.id, out pd))
                    {
                        pd.ai = 2;
                        if (cmd.death == 1)
                        {
                            pd.death_time = (int)CGameTime.Instance.GetTimestamp();
                        }
                    }

                    return true;
                }
            case (byte)PetMessageType.REFRESH_DATA_PET_CMD:
                {
                    PetClientCmd.stRefreshDataPetClientCmd cmd = new stRefreshDataPetClientCmd();
                    cmd.UnPack(pCmd);
                    return true;
                }
            case (byte)PetMessageType.GIVEUP_PET_CMD:
                break;
            case (byte)PetMessageType.REFRESH_ATTR_PET_CMD:
                break;
            case (byte)PetMessageType.REFRESH_DATA_2021_PET_CMD:
                {
                    PetClientCmd.stRefreshData2021PetClientCmd cmd = new stRefreshData2021PetClientCmd();
                    cmd.UnPack(pCmd);
                    // The full pet list and the horse list replace GlobalData's data through their
                    // setters.
                    GlobalData.GetInstance.SetPetList2021(cmd);
                    return true;
                }
            case (byte)PetMessageType.HORSE_LIST_PET_CMD:
                {
                    PetClientCmd.stHorseListClientCmd cmd = new stHorseListClientCmd();
                    cmd.UnPack(pCmd);
                    GlobalData.GetInstance.SetHorseList(cmd);
                    return true;
                }
            case (byte)PetMessageType.HORSE_CHANGE_PET_CMD:
                {
                    PetClientCmd.stHorseChangeClientCmd cmd = new stHorseChangeClientCmd();
                    cmd.UnPack(pCmd);
                    GlobalData.GetInstance.SetCurHorse(cmd);
                    return true;
                }
            case (byte)PetMessageType.COPY_COUNT_PET_CMD:
                break;
            case (byte)PetMessageType.CHANGE_NAME_PET_CMD:
                {
                    PetClientCmd.stChangeNamePetClientCmd cmd = new stChangeNamePetClientCmd();
                    cmd.UnPack(pCmd);
                    // Renames apply only to pets of type PET_TYPE_PET found in dictPet2021. Other
                    // types and unknown ids are accepted silently.
                    if (cmd.type == MapDataClientCmd.petType.PET_TYPE_PET)
                    {
                        if (GlobalData.GetInstance.dictPet2021.ContainsKey(cmd.idPetEggItemTemp))
                        {
                            GlobalData.GetInstance.dictPet2021[cmd.idPetEggItemTemp].name = cmd.name;
                            GlobalBehaviour.GetInstance.PlayMsgTts("修改宠物名称成功", "Change the pet name successfully");
                        }
                    }
                    return true;
                }
            case (byte)PetMessageType.PLAN_TABLE_PET_CMD:
                break;
            case (byte)PetMessageType.RESET_TALENTS_PET_CMD:
                {
                    stResetTalentsPetClientCmd cmd = new stResetTalentsPetClientCmd();
                    cmd.UnPack(pCmd);
                    // The updated pet replaces the stored one before the result is spoken. type 0
                    // to 3 selects which reset or replace message is heard; other types are
                    // silent.
                    GlobalData.GetInstance.SetOnePet(cmd.pet);
                    if (cmd.type == 0)
                    {
                        GlobalBehaviour.GetInstance.PlayMsgTts("重置资质和驭兽技能成功", "Reset talents and beast control skill successfully");
                    }
                    else if (cmd.type == 1)
                    {
                        GlobalBehaviour.GetInstance.PlayMsgTts("替换资质和驭兽技能成功", "Replace talents and beast control skill successfully");
                    }
                    else if (cmd.type == 2)
                    {
                        GlobalBehaviour.GetInstance.PlayMsgTts("重置驭兽技能成功", "Reset beast control skill successfully");
                    }
                    else if (cmd.type == 3)
                    {
                        GlobalBehaviour.GetInstance.PlayMsgTts("替换驭兽技能成功", "Replace beast control skill successfully");
                    }
                    return true;
                }
            case (byte)PetMessageType.USE_YUSHOU_SKILL_PET_CMD:
                {
                    stUseYuShouSkillPetClientCmd cmd = new stUseYuShouSkillPetClientCmd();
                    cmd.UnPack(pCmd);
                    // Records the local time each beast-control skill was last used. Id 0 is
                    // skipped. The shared static dictionary on PetLayerBase keeps the latest time
                    // per skill.
                    if (0u < cmd.idSkill)
                    {
                        PetLayerBase.dictLastUseYuShouSKillTime[cmd.idSkill] = DateTime.Now;
                    }
                    return true;
                }
            case (byte)PetMessageType.WANSHUXING_PET_CMD:
                {
                    break;
                }
            case (byte)PetMessageType.SWITCH_CHARACTER_PET_CMD:
                {
                    PetClientCmd.stSwitchCharacterPetClientCmd cmd = new stSwitchCharacterPetClientCmd();
                    cmd.UnPack(pCmd);
                    // A character change is applied and announced only for a pet id already
                    // stored.
                    if (GlobalData.GetInstance.dictPet2021.ContainsKey(cmd.idPetEggItemTemp))
                    {
                        GlobalData.GetInstance.dictPet2021[cmd.idPetEggItemTemp].character = cmd.character;
                        GlobalBehaviour.GetInstance.PlayMsgTts("转换性格成功", "Change the pet character successfully");
                    }
                    return true;
                }
        }
        return false;
    }

    /// <summary>
    /// 邮箱命令
    /// </summary>
    private bool ParseMailMessage(byte gsCmd, byte gsParamType, byte[] pCmd)
    {
        switch (gsParamType)
        {
            case (byte)MailAuctionClientCmd.MAIL_ADD_MAIL_CMD:
                {
                    MailAuctionClientCmd.stAddListMailClientCmd cmd = new MailAuctionClientCmd.stAddListMailClientCmd();
                    cmd.UnPack(pCmd);
                    // An empty mailbox is spoken. Otherwise the titles go to
                    // GlobalData.ParseMailTitle.
                    if (cmd.num == 0)
                    {
                        GlobalBehaviour.GetInstance.PlayMsgTts("您目前没有收到邮件", "You don't have any mail at the moment");
                    }
                    else
                    {
                        GlobalData.GetInstance.ParseMailTitle(cmd);
                    }
                    return true;
                }
            case (byte)MailAuctionClientCmd.MAIL_CONTENT_MAIL_CMD:
                {
                    MailAuctionClientCmd.stContentMailClientCmd cmd = new MailAuctionClientCmd.stContentMailClientCmd();
                    cmd.UnPack(pCmd);
                    GlobalData.GetInstance.ParseMailContent(cmd);
                    return true;
                }
            case (byte)MailAuctionClientCmd.MAIL_NOTICE_MAIL_CMD:
                {
                    // The new-mail notice carries no payload, so only the flag in GlobalData is
                    // set.
                    GlobalData.GetInstance.SetHasNewMail();
                    return true;
                }
            case (byte)MailAuctionClientCmd.MAIL_DEL_MAIL_CMD:
                {
                    MailAuctionClientCmd.stDelMailClientCmd cmd = new MailAuctionClientCmd.stDelMailClientCmd();
                    cmd.UnPack(pCmd);
                    // Deletion and attachment removal are keyed by mailID in GlobalData.
                    GlobalData.GetInstance.DeleteMail(cmd.mailID);
                    return true;
                }
            case (byte)MailAuctionClientCmd.MAIL_REMOVEITEM_MAIL_CMD:
                {
                    MailAuctionClientCmd.stRemoveItemMailClientCmd cmd = new MailAuctionClientCmd.stRemoveItemMailClientCmd();
                    cmd.UnPack(pCmd);
                    GlobalData.GetInstance.DeleteMailAccessory(cmd.mailID);
                    return true;
                }
        }


        return false;
    }

    /// <summary>
    /// 交易信息
    /// </summary>
    private bool ParseAuctionMessage(byte gsCmd, byte gsParamType, byte[] pCmd)
    {
        // Auction listing updates need the role; without it they are dropped as handled.
        if (RoleController.GetInstance == null)
            return true;
        switch (gsParamType)
        {
            case (byte)MailAuctionClientCmd.AUCTION_ADD_LIST_AUCTION_CMD:
                {
                    MailAuctionClientCmd.stAddListAuctionClientCmd cmd = new MailAuctionClientCmd.stAddListAuctionClientCmd();
                    cmd.UnPack(pCmd);
                    GlobalData.GetInstance.SetTradeProperty(cmd);
                    return true;
                }
            case (byte)MailAuctionClientCmd.AUCTION_REMOVE_LIST_AUCTION_CMD:
                {
                    MailAuctionClientCmd.stRemoveListAuctionClientCmd cmd = new MailAuctionClientCmd.stRemoveListAuctionClientCmd();
                    cmd.UnPack(pCmd);
                    GlobalData.GetInstance.UpdateProperty(cmd);
                    return true;
                }
        }


        return false;
    }
    /// <summary>
    /// 副本
    /// </summary>
    private bool ParseCopyMessage(byte gsCmd, byte gsParamType, byte[] pCmd)
    {
        if (RoleController.GetInstance == null)
            return true;
        switch (gsParamType)
        {
            case (byte)enumQuestType.INTO_COPY_QUEST_CMD:
                {
                    QuestClientCmd.stIntoCopyClientCmd cmd = new QuestClientCmd.stIntoCopyClientCmd();
                    cmd.UnPack(pCmd);
                    // Any non-zero ret is spoken as the secret realm not being open. Success is
                    // silent.
                    if (cmd.ret != 0)
                    {
                        GlobalBehaviour.GetInstance.PlayTts("秘境还未开启", "The secret has not yet been opened.");
                    }
                    return true;
                }
            case (byte)enumQuestType.ACTIVITY_INFO_QUEST_CMD:
                {
                    QuestClientCmd.stActivityInfoClientCmd cmd = new QuestClientCmd.stActivityInfoClientCmd();
                    cmd.UnPack(pCmd);
                    // Activity info is passed to GlobalData.UpdateActivityInfo.
                    GlobalData.GetInstance.UpdateActivityInfo(cmd.info);

                    return true;
                }
            case (byte)enumQuestType.MOVE_INVADE_QUEST_CMD:
                {
                    return true;
                }
            case (byte)enumQuestType.NPC_LOST_OBJECT_QUEST_CMD:
                {
                    Debug.Log("NPC_LOST_OBJECT_CLIENT");
                    QuestClientCmd.stNpcLostObjectClientCmd cmd = new QuestClientCmd.stNpcLostObjectClientCmd();
                    cmd.UnPack(pCmd);

                    return false;
                }
            case (byte)enumQuestType.ZUANSHI_COPY_INFO_QUEST_CMD:
                {
                    QuestClientCmd.stZuanShiCopyInfoClientCmd cmd = new QuestClientCmd.stZuanShiCopyInfoClientCmd();
                    cmd.UnPack(pCmd);
                    return false; //  不接受此消息
                }
            case (byte)enumQuestType.DIFFICULT_COPY_INFO_QUEST_CMD:
                {
                    QuestClientCmd.stDifficultCopyInfoClientCmd cmd = new QuestClientCmd.stDifficultCopyInfoClientCmd();
                    cmd.UnPack(pCmd);

                    // Unpacked, then break leads to return false.
                    break;
                }
            case (byte)QuestMessageType.CHOU_JIANG:
                {
                    QuestClientCmd.stChouJiangClientCmd cmd = new QuestClientCmd.stChouJiangClientCmd();
                    cmd.UnPack(pCmd);
                    // An empty prize array keeps the previous chouJiangItem. The free-draw count
                    // is always replaced.
                    if (cmd.item.Length > 0)
                    {
                        GlobalData.GetInstance.chouJiangItem = cmd.item;
                    }
                    GlobalData.GetInstance.chouJianNum = cmd.freeNum;
                    return true;
                }
            case (byte)QuestMessageType.LUCK_STAR:
                {
                    QuestClientCmd.stLuckStarClientCmd cmd = new QuestClientCmd.stLuckStarClientCmd();
                    cmd.UnPack(pCmd);
                    // Lucky star info goes to GlobalData.UpdateLuckStarInfo.
                    GlobalData.GetInstance.UpdateLuckStarInfo(cmd);
                    return true;
                }
        }
        return false;
    }
    /// <summary>
    /// 排行
    /// </summary>
    private bool ParsePaihangMessage(byte gsCmd, byte gsParamType, byte[] pCmd)
    {
        // Ranking messages need the role; without it they are dropped as handled.
        if (RoleController.GetInstance == null)
            return true;


        switch (gsParamType)
        {
            case (byte)MapDataClientCmd.MAPDATAPROTOCMD.REQ_PAIHANG_CLIENT_INFO:
                {
                    MapDataClientCmd.stReqPaiHangClientCmd cmd = new MapDataClientCmd.stReqPaiHangClientCmd();
                    cmd.UnPack(pCmd);
                    // An empty ranking is spoken. Otherwise RankLayer is updated if open.
                    if (cmd.num == 0)
                    {
                        GlobalBehaviour.GetInstance.PlayTts("暂无排行数据", "No ranking data at now");
                    }
                    else
                    {
                        RankLayer layer = GlobalBehaviour.GetInstance.GetUILayer<RankLayer>();
                        if (layer != null)
                        {
                            layer.UpdateRankInfo(cmd);
                        }
                    }

                    return true;
                }
            case (byte)MapDataClientCmd.MAPDATAPROTOCMD.REQ_TITLE_CLIENT_INFO:
                {
                    MapDataClientCmd.stReqTitleClientCmd cmd = new MapDataClientCmd.stReqTitleClientCmd();
                    cmd.UnPack(pCmd);
                    GlobalData.GetInstance.SetTitleInfo(cmd);

                    return true;
                }
            case (byte)MapDataClientCmd.MAPDATAPROTOCMD.REQ_SET_TITLE_CLIENT:
                {
                    MapDataClientCmd.stReqSetTitleClientCmd cmd = new MapDataClientCmd.stReqSetTitleClientCmd();
                    cmd.UnPack(pCmd);
                    // Title id and title name are set straight on the role.
                    RoleController.GetInstance.titleId = cmd.dwTitle;
                    RoleController.GetInstance.titleArg = cmd.titleName;
                    return true;
                }
            case (byte)MapDataClientCmd.MAPDATAPROTOCMD.REQ_SNOW_MAN_CLIENT:
                {
                    MapDataClientCmd.stReqSnowManClientCmd cmd = new MapDataClientCmd.stReqSnowManClientCmd();
                    cmd.UnPack(pCmd);
                    return true;
                }
            case (byte)enumDataMessage.CHAMPIONSHIP_SEASON_INFO:
                {
                    MapDataClientCmd.stReqGambleListClientCmd cmd = new MapDataClientCmd.stReqGambleListClientCmd();
                    cmd.UnPack(pCmd);
                    // With games, BetLayer shows the round if it is open. With none, any open
                    // BetLayer is closed and a notice dialog reports that there are no games this
                    // week.
                    if (cmd.num > 0)
                    {
                        BetLayer layer = GlobalBehaviour.GetInstance.GetUILayer<BetLayer>();
                        if (layer != null)
                        {
                            layer.UpdateLayer(cmd.round, cmd.stGambles);
                        }
                    }
                    else
                    {
                        //无比赛
                        BetLayer layer = GlobalBehaviour.GetInstance.GetUILayer<BetLayer>();
                        if (layer != null)
                        {
                            layer.DestroySelf(true);
                        }
                        UIBase.CreateMakeSure("本周暂无比赛", "No competition this week", null, true, null, true, 1);
                    }

                    return true;
                }
            case (byte)enumDataMessage.CHAMPIONSHIP_SEASON_ADD:
                {
                    MapDataClientCmd.stReqBetMoneyClientCmd cmd = new MapDataClientCmd.stReqBetMoneyClientCmd();
                    cmd.UnPack(pCmd);
                    // A positive amount records the bet through AddDUM with 0 as the first
                    // argument and speaks success. Zero or less is spoken as a failure.
                    if (cmd.money > 0)
                    {
                        GlobalData.GetInstance.AddDUM(0, cmd.day, cmd.user, cmd.money);
                        GlobalBehaviour.GetInstance.PlayTts("竞猜成功", "Success to add money");
                    }
                    else
                    {
                        GlobalBehaviour.GetInstance.PlayTts("竞猜失败", "Failure to add money");
                    }
                    return true;
                }
            case (byte)MapDataClientCmd.MAPDATAPROTOCMD.REQ_SECRET_LIST_INFO:
                {
                    MapDataClientCmd.stReqSecretListClinetCmd cmd = new MapDataClientCmd.stReqSecretListClinetCmd();
                    cmd.UnPack(pCmd);
                    SecretLayer layer = GlobalBehaviour.GetInstance.GetUILayer<SecretLayer>();
                    if (layer != null)
                    {
                        // Secret list data reaches SecretLayer only while it is open.
                        layer.OnUpdate(cmd);
                    }
                    return true;
                }
        }
        return false;
    }

    /// <summary>
    /// 人物选择命令
    /// </summary>
    private bool ParseSelectMessage(byte gsCmd, byte gsParamType, byte[] pCmd)
    {
        switch (gsParamType)
        {
            case (byte)enumSelectMessage.KICK_USER_SELECT_USER_CMD:
                {
                    //剔除都是被顶号时发
                    stFangChenMiSelectClientCmd cmd = new stFangChenMiSelectClientCmd();
                    cmd.UnPack(pCmd);
                    // Any waiting-login dialog is closed before the reason is shown, so the player
                    // is not left on a spinner.
                    if (NetAutoConnect.Instance.waitingLogin != null)
                    {
                        NetAutoConnect.Instance.waitingLogin.DestroySelf(false);
                    }
                    // Each kick type speaks or shows its own message. Unlisted types close the
                    // waiting dialog and say nothing.
                    switch ((LoginClientCmd.eKickType)cmd.type)
                    {
                        case LoginClientCmd.eKickType.eKickType_fangchenmi:
                            GlobalBehaviour.GetInstance.PlayTts("防沉迷，不可登录", "Anti-addiction,Do not login");
                            break;
                        case LoginClientCmd.eKickType.eKickType_gm:
                            GlobalBehaviour.GetInstance.PlayTts("你被禁止登录，如有任何疑问，请联系客服", "You are not allowed to login. If you have any questions, please contact customer service");
                            break;
                        case LoginClientCmd.eKickType.eKickType_mergeServer:
                            GlobalBehaviour.GetInstance.PlayTts("合服中不可登录", "Merge Server");
                            break;
                        case LoginClientCmd.eKickType.eKickType_myself:
                            // The replacement notice includes the server time as hours and
                            // minutes, formatted per language.
                            System.DateTime now = CGameTime.Instance.GetServerDateTime();
                            CNetSys.GetInstance.OffLineTip("你的账号已经在其它设备登录，你被替换下线，时间：" + now.ToString("HH时mm分"), "Your account has been logged on to other devices and you have been replaced offline. Time: " + now.ToString("HH:mm"), true);
                            break;
                        case LoginClientCmd.eKickType.eKickType_notready:
                            GlobalBehaviour.GetInstance.PlayTts("服务器没有准备好", "The server is not ready");
                            break;
                        case LoginClientCmd.eKickType.eKickType_notifyMyself:
                            CNetSys.GetInstance.OffLineTip("你的账号已经在其它设备登录，是否强制登录", "Your account is already on other devices. Is it mandatory to log in?", true);
                            break;
                        case LoginClientCmd.eKickType.eKickType_clientErr:
                            // The hint is reversed on purpose by platform: mobile users are told
                            // to pick the computer server, and desktop users the mobile one.
                            if (Application.isMobilePlatform)
                            {
                                GlobalBehaviour.GetInstance.PlayTts("服务器登陆错误，请选择电脑端服务器", "Server login error, please select the computer-side server");
                            }
                            else
                            {
                                GlobalBehaviour.GetInstance.PlayTts("服务器登陆错误，请选择手机端服务器", "Server login error, please select mobile server");
                            }
                            break;
                        case LoginClientCmd.eKickType.eKickType_clientVersion:
                            // The version-error dialog's confirm action quits the application.
                            UIBase.CreateMakeSure("客户端版本号错误，请重启后再次尝试", "Client version number error, please try again after restart", () =>
                            {
                                Application.Quit();
                            }, false, null, false, 1);
                            break;
                        case eKickType.eKickType_changeAccount:
                            {
                                GlobalBehaviour.GetInstance.PlayTts("正在转移角色", "Changing Account");
                                break;
                            }
                    }
                    return true;
                }
            case (byte)enumSelectMessage.RETURN_NUM_PASS_SELECT_USER_CMD:
                {
                    // After the number password passes, the login screen is reset and a fresh
                    // user-info request is sent. The reply arrives as USER_LITE_INFO below.
                    GlobalBehaviour.GetInstance.BackLogin(false, false);
                    NetClient.ClientSendCommand(new stUserInfoClientCmd());
                    return true;
                }
            case (byte)enumSelectMessage.USER_LITE_INFO_SELECT_USER_CMD:
                {
                    stUserInfoClientCmd cmd = new stUserInfoClientCmd();
                    cmd.UnPack(pCmd);
                    // Receiving character info moves the global game state to GET_ROLE_DONE before
                    // the dialog is closed and the list shown.
                    GlobalBehaviour.GameState = GAMESTATE.GET_ROLE_DONE;
                    if (NetAutoConnect.Instance.waitingLogin != null)
                    {
                        NetAutoConnect.Instance.waitingLogin.DestroySelf(false);
                    }
                    LoginLayer layer = GlobalBehaviour.GetInstance.GetUILayer<LoginLayer>();
                    if (layer != null)
                    {
                        layer.SetCharInfo(cmd.charInfo, cmd.directInto);
                    }
                    return true;
                }
            case (byte)enumSelectMessage.RETURN_DELETE_SELECT_USER_CMD:
                {
                    stReturnDeleteSelectClientCmd cmd = new stReturnDeleteSelectClientCmd();
                    cmd.UnPack(pCmd);
                    LoginLayer layer = GlobalBehaviour.GetInstance.GetUILayer<LoginLayer>();
                    if (layer != null)
                    {
                        // Delete errors reach LoginLayer only while it is open.
                        layer.OnDeteleFailed(cmd.err_code);
                    }
                    return true;
                }
            case (byte)enumSelectMessage.RETURN_PASSWORD_CHECK:
                {
                    GlobalBehaviour.GetInstance.PlayMsgTts("数字密码错误", null, false);
                    return true;
                }

            case (byte)enumSelectMessage.CHECK_NAME_SELECT_USER_CMD:
                {
                    stCheckNameSelectClientCmd cmd = new stCheckNameSelectClientCmd();
                    cmd.UnPack(pCmd);
                    // Name checks serve both character creation and pet naming. LoginLayer gets
                    // the result first, and PetLayer only when no LoginLayer is open.
                    LoginLayer layer = GlobalBehaviour.GetInstance.GetUILayer<LoginLayer>();
                    if (layer != null)
                    {
                        layer.OnCheckNameReturn(cmd.err_code, cmd.name);
                    }
                    else
                    {
                        PetLayer petLayer = GlobalBehaviour.GetInstance.GetUILayer<PetLayer>();
                        if (petLayer != null)
                        {
                            petLayer.OnCheckNameReturn(cmd.err_code, cmd.name);
                        }
                    }
                    return true;
                }

            case (byte)enumSelectMessage.ACTIVE_GAME_USER_SELECT_USER_CMD:
                {
                    //激活码激活
                    stActiveGameUserClientCmd cmd = new stActiveGameUserClientCmd();
                    cmd.UnPack(pCmd);
                    // States 4, 5 and 6 are spoken as errors and state 2 tells LoginLayer the code
                    // passed. Other states are accepted silently.
                    if (cmd.activeState == 4)
                    {
                        GlobalBehaviour.GetInstance.PlayTts("激活码错误，请重新输入", "Activation code error, please re-enter");
                    }
                    else if (cmd.activeState == 5)
                    {
                        GlobalBehaviour.GetInstance.PlayTts("激活码已经被使用，请重新输入", "Activation code has been used, please re-enter");
                    }
                    else if (cmd.activeState == 6)
                    {
                        GlobalBehaviour.GetInstance.PlayTts("激活码类型错误", "Activation code type error");
                    }
                    else if (cmd.activeState == 2)
                    {
                        LoginLayer layer = GlobalBehaviour.GetInstance.GetUILayer<LoginLayer>();
                        if (layer != null)
                        {
                            layer.OnCheckActive();
                        }
                    }


                    return true;
                }
        }
        return false;
    }
    /// <summary>
    /// 数据命令
    /// </summary>
    private bool ParseDataMessage(byte gsCmd, byte gsParamType, byte[] pCmd)
    {
        // Data messages have no role guard at the top, because the first case creates the role.
        switch (gsParamType)
        {
            case (byte)enumDataMessage.MAINUSERDATA_MAPSCREEN_CMD:
                {
                    MapDataClientCmd.stMainUserMobileDataClientCmd cmd = new MapDataClientCmd.stMainUserMobileDataClientCmd();
                    cmd.UnPack(pCmd);
                    // RoleInfo is filled from the message before RoleController.CreateRole is
                    // called with the new HP.
                    GlobalData.GetInstance.RoleInfo.CopyData(cmd.data);

                    RoleController.CreateRole(cmd.data.hp);
                    return true;
                }
            case (byte)enumDataMessage.ADDLISTMAINUSERDATA_DATA_CMD:
                {
                    MapDataClientCmd.stPowerChangeClientCmd cmd = new MapDataClientCmd.stPowerChangeClientCmd();
                    cmd.UnPack(pCmd);
                    // Power and attribute changes go to GlobalData.OnPowerVarChanged.
                    GlobalData.GetInstance.OnPowerVarChanged(cmd);
                    return true;
                }
            case (byte)enumDataMessage.ADDLISTMAINUSERDATAMOBILE_DATA_CMD:
                {
                    MapDataClientCmd.stPowerChangeMobileClientCmd cmd = new MapDataClientCmd.stPowerChangeMobileClientCmd();
                    cmd.UnPack(pCmd);
                    // These data cases unpack and break, so they are reported as unhandled.
                    break;
                }
            case (byte)enumDataMessage.SETPKDATA_DATA_CMD:
                {
                    MapDataClientCmd.stSetPKDataClientCmd cmd = new MapDataClientCmd.stSetPKDataClientCmd();
                    cmd.UnPack(pCmd);
                    break;
                }
            case (byte)enumDataMessage.SETHPANDMP_DATA_CMD:
                {
                    MapDataClientCmd.stSetHPAndMPDataClientCmd cmd = new MapDataClientCmd.stSetHPAndMPDataClientCmd();
                    cmd.UnPack(pCmd);
                    break;
                }
            case (byte)enumDataMessage.CONFIRM_WHEATHER_MAPSCREEN_DATA_CMD:
                {
                    break;
                }
            case (byte)enumDataMessage.SETTILI_DATA_CMD:
                {
                    MapDataClientCmd.stSetTiliDataClientCmd cmd = new MapDataClientCmd.stSetTiliDataClientCmd();
                    cmd.UnPack(pCmd);
                    // A single value update, passed with its type byte.
                    GlobalData.GetInstance.SetTiLi(cmd.type, cmd.dwTili);
                    return true;
                }
            case (byte)enumDataMessage.BATCHSETTILI_DATA_CMD:
                {
                    MapDataClientCmd.stBatchSetTiliDataClientCmd cmd = new MapDataClientCmd.stBatchSetTiliDataClientCmd();
                    cmd.UnPack(pCmd);
                    // Batch updates carry values without type bytes. Each value is paired with the
                    // type at the same index in this fixed table, so the first value goes to
                    // SetTiLi(59, ...). The table has 29 entries, so dwTili must not be longer.
                    byte[] tag = new byte[] { 59, 64, 65, 63, 57, 58, 55, 13, 14, 54, 4, 52, 53, 48, 49, 50, 51, 11, 25, 6, 1, 0, 47, 46, 44, 7, 120, 123, 43 };
                    for (int ib = 0; ib < cmd.dwTili.Length; ib++)
                    {
                        GlobalData.GetInstance.SetTiLi(tag[ib], cmd.dwTili[ib]);
                    }
                    return true;
                }
            case (byte)enumDataMessage.RESERCH_INFO_DATA_CMD:
                {

                    break;
                }
            case (byte)enumDataMessage.LOADMAPOK_DATA_CMD:
                {
                    // When the map finishes loading, the main layer refreshes its platform and map
                    // info if open. The role is then enabled so it can act on the map.
                    MainLayer layer = GlobalBehaviour.GetInstance.GetUILayer<MainLayer>();
                    if (layer != null)
                    {
                        layer.SetPlatform();
                        layer.UpdateOnEnterMap();
                    }

                    RoleController.GetInstance.SetEnable(true);
                    Debug.Log("LOADMAPOK_DATA_CLIENT" + (layer == null));
                    return true;
                }
            case (byte)enumDataMessage.CFG_UPDATE_DATA_CMD:
                {
                    break;
                }
            case (byte)enumDataMessage.RENAME_DATA_CMD:
                {
                    MapDataClientCmd.stRoleRenameClientCmd cmd = new MapDataClientCmd.stRoleRenameClientCmd();
                    cmd.UnPack(pCmd);
                    GlobalData.GetInstance.OnReName(cmd);
                    return true;
                }
            case (byte)enumDataMessage.SETMAPSCREENSIZE_DATA_CMD:
                {
                    MapDataClientCmd.stMapScreenSizeDataClientCmd cmd = new MapDataClientCmd.stMapScreenSizeDataClientCmd();
                    cmd.UnPack(pCmd);
                    GlobalData.GetInstance.RecvMapData(cmd);
                    return true;
                }
            case (byte)enumDataMessage.USERPLATFORM_DATA_CMD:
                {
                    MapDataClientCmd.stUserPlatformDataClientCmd cmd = new MapDataClientCmd.stUserPlatformDataClientCmd();
                    cmd.UnPack(pCmd);

                    // The PLATFORM_SPECIAL bit creates a persistent GuidMove object holding a
                    // GuidNewRole guide and stores it on GlobalBehaviour, except when serverId is
                    // 20.
                    if ((cmd.platform & (uint)MapDataClientCmd.platformType.PLATFORM_SPECIAL) > 0 && GlobalBehaviour.GetInstance.serverId != 20)
                    {
                        GameObject gm = new GameObject("GuidMove");
                        UnityEngine.Object.DontDestroyOnLoad(gm);
                        GlobalBehaviour.GetInstance.guidLayer = gm.AddComponent<GuidNewRole>();
                    }
                    // The safe-password, cancel-safe and home flags are decoded from platform bits
                    // before the role check, so they are set even before the role exists.
                    GlobalData.GetInstance.HasSetSafePass = (cmd.platform & (uint)MapDataClientCmd.platformType.PLATFORM_HAVE_SAFE_PASSWORD) != 0;
                    GlobalData.GetInstance.HasCancelSafeMode = (cmd.platform & (uint)MapDataClientCmd.platformType.PLATFORM_HAVECANCELSAFE) != 0;
                    GlobalData.GetInstance.HomeOpen = (cmd.platform & (uint)MapDataClientCmd.platformType.PLATFORM_HOME) != 0;
                    // The mount guide and main-layer update below need the role; without it the
                    // message still counts as handled.
                    if (RoleController.GetInstance == null)
                    {
                        return true;
                    }
                    // The PLATFORM_BOX bit refreshes the main layer with the full platform mask.
                    // flag 1 also starts the persistent mount guide and announces the new feature.
                    if ((cmd.platform & (uint)MapDataClientCmd.platformType.PLATFORM_BOX) > 0)
                    {
                        if (cmd.flag == 1)
                        {
                            //坐骑引导
                            GameObject gm = new GameObject("GuidHorse");
                            UnityEngine.Object.DontDestroyOnLoad(gm);
                            gm.AddComponent<GuidHorse>();
                            GlobalBehaviour.GetInstance.PlayTts("解锁新功能：坐骑", "New function named Mounts is unlocked");
                        }
                        GlobalBehaviour.GetInstance.GetUILayer<MainLayer>().SetPlatform(cmd.platform);
                    }

                    return true;
                }
            case (byte)enumDataMessage.TIANQI_DATA_CMD:
                {
                    //天气协议
                    MapDataClientCmd.stTianQiClientCmd cmd = new MapDataClientCmd.stTianQiClientCmd();
                    cmd.UnPack(pCmd);
                    // Weather is applied by the static WeatherController.UpdateWeather.
                    WeatherController.UpdateWeather(cmd);
                    return true;
                }
            case (byte)enumDataMessage.CHANGEPROFESSION_DATA_CMD:
                {
                    //换职成功通知
                    MapDataClientCmd.stChangeProfessionClientCmd cmd = new MapDataClientCmd.stChangeProfessionClientCmd();
                    cmd.UnPack(pCmd);
                    return true;
                }
            case (byte)enumDataMessage.MOBaUSERDATA_DATA_CMD:
                {
                    MapDataClientCmd.stMobaUserDataClientCmd cmd = new MapDataClientCmd.stMobaUserDataClientCmd();
                    cmd.UnPack(pCmd);

                    return true;
                }
            case (byte)enumDataMessage.MOBASKILLUP_DATA_CMD:
                {
                    MapDataClientCmd.stMobaSkillUpClientCmd cmd = new MapDataClientCmd.stMobaSkillUpClientCmd();
                    cmd.UnPack(pCmd);
                    // A positive skill value means the change succeeded and is spoken with a
                    // sound. Otherwise a failure line goes to chat channel 6. type above 0 selects
                    // upgrade wording, else downgrade.
                    if (cmd.skill > 0)
                    {
                        GlobalBehaviour.GetInstance.PlayTts(string.Format("技能{0}级成功", cmd.type > 0 ? "升" : "降"), string.Format("{0} skill successfully", cmd.type > 0 ? "Upgrade" : "Downgrade"));
                        AudioManager.GetInstance.PlayAudio("Sound/Tips/SkillUp", AudioManager.AudioType.twonormal, null, (uint)0, null, null, 0, 0);
                    }
                    else
                    {
                        string msg = null;
                        if (cmd.type > 0)
                        {
                            msg = GlobalBehaviour.GetInstance.UseEnglish ? "Upgrade failed" : "升级失败";
                        }
                        else
                        {
                            msg = GlobalBehaviour.GetInstance.UseEnglish ? "Downgrade failed" : "降级失败";
                        }
                        GlobalData.GetInstance.AddChatToList(6, new GlobalData.ChatDataBuff(msg), false);
                    }
                    return true;
                }
            case (byte)enumDataMessage.MOBAABANDONBATTLE_DATA_CMD:
                {
                    MapDataClientCmd.stMobaAbandonBattle cmd = new MapDataClientCmd.stMobaAbandonBattle();
                    cmd.UnPack(pCmd);
                    // endTime 0 means the vote is over: the stored count is reset, and ret 0
                    // reports too few votes while any other ret reports success.
                    if (cmd.endTime == 0)
                    {
                        GlobalData.GetInstance.failNum = 0;
                        if (cmd.ret == 0)
                        {
                            GlobalBehaviour.GetInstance.PlayTts("投降人数少于一半，不能结束战斗", "The surrender is less than half, and the battle cannot be ended");
                        }
                        else
                        {
                            GlobalBehaviour.GetInstance.PlayTts("投降成功", "The surrender was successful");
                        }
                    }
                    else
                    {
                        // A matching endTime means another vote in the running surrender, so only
                        // the count is updated. A new endTime starts a vote: the time and count
                        // are stored and the initiator is announced.
                        if (GlobalData.GetInstance.failTime == cmd.endTime)
                        {
                            GlobalData.GetInstance.failNum = cmd.ret;
                            GlobalBehaviour.GetInstance.PlayTts(string.Format("{0}同意了投降，已有{1}人同意投降", cmd.name, cmd.ret), string.Format("{0} has agreed to surrender, and {1} people has voted now", cmd.name, cmd.ret));
                        }
                        else
                        {
                            GlobalData.GetInstance.failTime = cmd.endTime;
                            GlobalData.GetInstance.failNum = cmd.ret;
                            GlobalBehaviour.GetInstance.PlayTts(cmd.name + "发起了投降。", cmd.name + " launch a surrender.");
                        }
                    }
                    return true;
                }
            case (byte)enumDataMessage.MOBAFACTION_DATA_CMD:
                {
                    MapDataClientCmd.stMobaFactionClientCmd cmd = new MapDataClientCmd.stMobaFactionClientCmd();
                    cmd.UnPack(pCmd);

                    return true;
                }
            case (byte)enumDataMessage.MOBARESETREQ_DATA_CMD:
                {
                    return true;
                }
            case (byte)enumDataMessage.MOBAHERODATA_DATA_CMD:
                {
                    MapDataClientCmd.stMobaHeroListDataClientCmd cmd = new MapDataClientCmd.stMobaHeroListDataClientCmd();
                    cmd.UnPack(pCmd);

                    return true;
                }
            case (byte)enumDataMessage.MOBAHEROUNLOCK_DATA_CMD:
                {
                    MapDataClientCmd.stMobaHeroUnlockDataClientCmd cmd = new MapDataClientCmd.stMobaHeroUnlockDataClientCmd();
                    cmd.UnPack(pCmd);

                    return true;
                }

            case (byte)MapDataClientCmd.enumDataMessage.MENGHUAJIAN_ARROW_TOWER_INFO_MAPDATA_CMD:
                {
                    stMengHuaiJianArrowTowerInfoClientCmd cmd = new stMengHuaiJianArrowTowerInfoClientCmd();
                    cmd.UnPack(pCmd);
                    // Arrow tower info and level/skill results go to static methods on
                    // MengHuaiJian.
                    MengHuaiJian.OnMsgArrowTowerInfo(cmd.idNpcTemp, cmd.idSkillNormal, cmd.arrSkillPassive);
                    return true;
                }

            case (byte)MapDataClientCmd.enumDataMessage.MENGHUAJIAN_ARROW_TOWER_LEVEL_UP_MAPDATA_CMD:
                {
                    stMengHuaiJianArrowTowerLevelUpClientCmd cmd = new stMengHuaiJianArrowTowerLevelUpClientCmd();
                    cmd.UnPack(pCmd);
                    MengHuaiJian.OnMsgArrowTowerLevelUpOk(cmd.idNpcTemp);
                    return true;
                }

            case (byte)MapDataClientCmd.enumDataMessage.MENGHUAJIAN_ARROW_TOWER_LEARN_SKILL_MAPDATA_CMD:
                {
                    stMengHuaiJianArrowTowerLearnSkillClientCmd cmd = new stMengHuaiJianArrowTowerLearnSkillClientCmd();
                    cmd.UnPack(pCmd);
                    MengHuaiJian.OnMsgArrowTowerLearnSkillOk(cmd.idNpcTemp, cmd.idSkillLearn);

                    return true;
                }

            case (byte)MapDataClientCmd.enumDataMessage.MAZE_DATA_CMD:
                {
                    stMazeClientCmd cmd = new stMazeClientCmd();

                    cmd.UnPack(pCmd);

                    // Only the wall list from the maze message is used.
                    Maze.OnMsgWall(cmd.arrWall);
                    return true;
                }

            case (byte)MapDataClientCmd.enumDataMessage.MOBA_HERO_SELECTED_DATA_CMD:
                {
                    MapDataClientCmd.stMobaHeroSelectedListClientCmd cmd = new MapDataClientCmd.stMobaHeroSelectedListClientCmd();
                    cmd.UnPack(pCmd);

                    // Selection changes are announced only when an earlier list exists. The first
                    // list of a match is stored silently.
                    if (GlobalData.GetInstance.userHeroList != null)
                    {
                        foreach (var select in cmd.protobuf.user_hero)
                        {
                            // Entries with card_hero 0 are skipped, as nothing is selected yet.
                            if (select.card_hero > 0)
                            {
                                var old = GlobalData.GetInstance.userHeroList.Find(x => x.id == select.id);
                                // A member whose entry was missing or unconfirmed and is now
                                // confirmed gets a confirmation line. Their team entry is then
                                // updated, and continue skips the plain selection line below.
                                if (old == null || old.confirmed == 0)
                                {
                                    if (select.confirmed > 0)
                                    {
                                        string strCard = CTableManagerSys.GetCardHero(MobaSelectHeroLayer.CardToBody(select.card_hero)).strName;
                                        string teamName = MobaSelectHeroLayer.FindTeamMemberName(select.id);
                                        GlobalBehaviour.GetInstance.PlayMsgTts(teamName + "确认选择了" + strCard, teamName + " confirmed to select " + strCard);
                                        var mem = GlobalData.GetInstance.teamMemberList.Find(x => (long)x.id == select.id);
                                        if (mem != null)
                                        {
                                            // Values under 100 are mapped as (card_hero - 1) * 2 +
                                            // 1, so 3 becomes 5. Values of 100 or more are stored
                                            // as they are.
                                            if (select.card_hero < 100)
                                                mem.cardId = (byte)((select.card_hero - 1) * 2 + 1);
                                            else
                                                mem.cardId = (byte)select.card_hero;
                                        }
                                        continue;
                                    }
                                }
                                // Unconfirmed changes are announced only when the member is new or
                                // picked a different hero.
                                if (old == null || old.card_hero != select.card_hero)
                                {
                                    string strCard = CTableManagerSys.GetCardHero(MobaSelectHeroLayer.CardToBody(select.card_hero)).strName;
                                    string teamName = MobaSelectHeroLayer.FindTeamMemberName(select.id);
                                    GlobalBehaviour.GetInstance.PlayMsgTts(teamName + "选择了" + strCard, teamName + " selected " + strCard);
                                }
                            }
                        }
                    }
                    // The new list replaces the old one after the comparison, so the next message
                    // is compared against this one.
                    GlobalData.GetInstance.userHeroList = cmd.protobuf.user_hero;

                    var my = cmd.protobuf.user_hero.Find(x => x.id == GlobalData.GetInstance.RoleInfo.dwUserID);
                    if (my != null)
                    {
                        var select = GlobalBehaviour.GetInstance.GetUILayer<MobaSelectHeroLayer>();
                        // While the player's own pick is unconfirmed, the selection layer is
                        // opened or reused and shown their hero. Once confirmed, it is closed. If
                        // the player is not in the list, nothing changes.
                        if (my.confirmed == 0)
                        {
                            if (select == null)
                            {
                                select = GlobalBehaviour.GetInstance.LoadUI<MobaSelectHeroLayer>();
                            }
                            select.UpdateMyHero(my.card_hero);
                        }
                        else
                        {
                            if (select != null)
                                select.DestroySelf(false);
                        }
                    }
                    return true;
                }
            case (byte)enumDataMessage.BUILD_BRIDGE_CMD:
                {

                    MapDataClientCmd.stBuildBridgeClientCmd cmd = new MapDataClientCmd.stBuildBridgeClientCmd();
                    cmd.UnPack(pCmd);

                    // The prefab loads asynchronously. The callback instantiates one copy per
                    // position, using pos.y as the world z and 0 as height. cmd is captured, so
                    // its positions are read when loading finishes.
                    GlobalBehaviour.GetInstance.LoadAsset<GameObject>("Scenes/BuildBridge/Prafabs", "TongxinMu", (obj) =>
                    {
                        foreach (var pos in cmd.protobuf.tong_xin_mu)
                        {
                            GameObject go = UnityEngine.Object.Instantiate(obj) as GameObject;
                            go.transform.position = new Vector3(pos.x, 0, pos.y);
                        }
                    });

                    return true;
                }
            case (byte)enumDataMessage.OTHERSDATA_DATA_CMD:
                {
                    MapDataClientCmd.stOthersClientCmd cmd = new MapDataClientCmd.stOthersClientCmd();
                    cmd.UnPack(pCmd);

                    // The data is stored in static GlobalData.others, and its relation part is
                    // handed on for remark handling.
                    GlobalData.others = cmd.protobuf;

                    GlobalData.recvRelationRemark(GlobalData.others.relation);

                    return true;
                }
            case (byte)enumDataMessage.MOBAMENTALSKILL_DATA_CMD:
                {
                    MapDataClientCmd.stMobaMentalSkillClientCmd cmd = new MapDataClientCmd.stMobaMentalSkillClientCmd();
                    cmd.UnPack(pCmd);
                    // The talent list is logged one "id,level" line per skill, then stored
                    // statically on MobaLayer for that layer to read.
                    var sb = new System.Text.StringBuilder();
                    sb.AppendLine("落日谷天赋:");
                    foreach (var ms in cmd.protobuf.skill)
                    {
                        sb.AppendLine("" + ms.skill.id + "," + ms.skill.level);
                    }
                    Debug.Log(sb.ToString());
                    MobaLayer.mentalSkills = cmd.protobuf;
                    return true;
                }
            case (byte)enumDataMessage.MOBADAMGUSER_DATA_CMD:
                {
                    MapDataClientCmd.stMobaDamUserClientCmd cmd = new MapDataClientCmd.stMobaDamUserClientCmd();
                    cmd.UnPack(pCmd);

                    // Damage results appear only if MobaCombatLayer is open.
                    MobaCombatLayer result = GlobalBehaviour.GetInstance.GetUILayer<MobaCombatLayer>();
                    if (result != null)
                    {
                        result.ShowResult(cmd);
                    }
                    return true;
                }
            default:
                {
                    // Unknown data sub-types are logged here and by HandleCommond.
                    Debug.Log("没处理MapDataClientCmd:" + gsParamType);
                    break;
                }
        }
        return false;
    }
    /// <summary>
    /// 道具命令
    /// </summary>
    private bool ParsePropertyMessage(byte gsCmd, byte gsParamType, byte[] pCmd)
    {
        // Item messages need the role; without it they are dropped as handled.
        if (RoleController.GetInstance == null)
            return true;
        switch (gsParamType)
        {
            case (byte)ItemMessageType.ADD_OBJECT_M_PROPERTY_CMD:
                {
                    ItemClientCmd.stAddObjectMPropertyClientCmd cmd = new ItemClientCmd.stAddObjectMPropertyClientCmd();
                    cmd.UnPack(pCmd);
                    // Single and batch object adds both go through SetPropInfo, which stores the
                    // item data.
                    GlobalData.GetInstance.SetPropInfo(cmd);
                    return true;
                }
            case (byte)enumpropertyMessageType.ITEMM_SVR_CMD:
                break;
            case (byte)enumpropertyMessageType.REMOVE_OBJECT_PROPERTY_CMD:
                {
                    ItemClientCmd.stRemoveObjectPropertyClientCmd cmd = new ItemClientCmd.stRemoveObjectPropertyClientCmd();
                    cmd.UnPack(pCmd);
                    // Items are removed by their qwThisID.
                    GlobalData.GetInstance.RemoveProp(cmd.qwThisID);
                    return true;
                }
            case (byte)enumpropertyMessageType.SWAP_OBJECT_PROPERTY_CMD:
                {
                    ItemClientCmd.stSwapObjectPropertyClientCmd cmd = new ItemClientCmd.stSwapObjectPropertyClientCmd();
                    cmd.UnPack(pCmd);
                    GlobalData.GetInstance.SwapItem(cmd);
                    return true;
                }
            case (byte)enumpropertyMessageType.AWARD_NOTIFY_PROPERTY_CMD:
                {
                    ItemClientCmd.stAwardNotifyClientCmd cmd = new ItemClientCmd.stAwardNotifyClientCmd();
                    cmd.UnPack(pCmd);
                    // Award notices reach GlobalData only when the record-tip preference is off.
                    if (GamePrefs.IsRecordTip.IsOn == false)
                    {
                        GlobalData.GetInstance.OnGetAward(cmd);
                    }
                    return true;
                }
            case (byte)enumpropertyMessageType.UNBIND_EQUIP_OBJECT_PROPERTY_CMD:
                {
                    ItemClientCmd.stUnBindEquipPropertyClientCmd cmd = new ItemClientCmd.stUnBindEquipPropertyClientCmd();
                    cmd.UnPack(pCmd);
                    return true;
                }
            case (byte)enumpropertyMessageType.REBUILD_EQUIP_INFO_PROPERTY_CMD:
                {
                    ItemClientCmd.stReBuildEquipINfoClientCmd cmd = new ItemClientCmd.stReBuildEquipINfoClientCmd();
                    cmd.UnPack(pCmd);
                    BagLayer layer = GlobalBehaviour.GetInstance.GetUILayer<BagLayer>();
                    if (layer != null)
                    {
                        // Rebuild info is shown only while BagLayer is open.
                        layer.OnRemarkShow(cmd);
                    }
                    return true;
                }
            case (byte)enumpropertyMessageType.USER_EQUIT_PROPERTY_SVR_CMD:
                break;
            case (byte)enumpropertyMessageType.REF_COUNT_OBJECT_PROPERTY_CMD:
                {
                    ItemClientCmd.stRefCountObjectPropertyClientCmd cmd = new ItemClientCmd.stRefCountObjectPropertyClientCmd();
                    cmd.UnPack(pCmd);

                    // Count changes update the stored item's number by id.
                    GlobalData.GetInstance.SetPropInfo(cmd.qwThisID, cmd.dwNum);
                    return true;
                }
            case (byte)enumpropertyMessageType.EQUIP_SKILL_PROPERTY_CMD:
                {
                    ItemClientCmd.stEquipSkillClientCmd cmd = new ItemClientCmd.stEquipSkillClientCmd();
                    cmd.UnPack(pCmd);
                    // Carried-skill changes are applied by action type.
                    GlobalData.GetInstance.UpdateCarrySkill(cmd.action, cmd.skillList);
                    return true;
                }
            case (byte)enumpropertyMessageType.ADD_USERSKILL_PROPERTY_CMD:
                break;
            case (byte)enumpropertyMessageType.USE_OBJECT_PROPERTY_CMD:
                {
                    ItemClientCmd.stUseObjectPropertyClientCmd cmd = new ItemClientCmd.stUseObjectPropertyClientCmd();
                    cmd.UnPack(pCmd);
                    GlobalData.GetInstance.UseItemResult(cmd);
                    return true;
                }
            case (byte)ItemMessageType.ADD_USER_SKILL_PROPERTY_CMD:
                {
                    ItemClientCmd.stAddUserSkillPropertyClientCmd cmd = new ItemClientCmd.stAddUserSkillPropertyClientCmd();
                    cmd.UnPack(pCmd);
                    GlobalData.GetInstance.UpdateSkillList(cmd.info);
                    return true;
                }
            case (byte)ItemMessageType.SEND_PLAYER_VOICE_POS_PROPERTY_CMD:
                {
                    ItemClientCmd.stSendVoicePosClientCmd cmd = new ItemClientCmd.stSendVoicePosClientCmd();
                    cmd.UnPack(pCmd);
                    // gender 0 is an ambient sound under Sound/Point, 1 a male voice and 2 a
                    // female voice. Other values play nothing. The cmd.dis value becomes the
                    // source's max distance.
                    if (cmd.gender == 0)
                    {
                        // An all-zero position means no position was sent, so the sound is placed
                        // at the role's current position.
                        if (cmd.x == 0 && cmd.y == 0 && cmd.z == 0)
                        {
                            cmd.x = RoleController.GetPos.x;
                            cmd.y = RoleController.GetPos.y;
                            cmd.z = RoleController.GetPos.z;
                        }
                        AudioManager.GetInstance.PlayAudio("Sound/Point/" + cmd.voiceID, AudioManager.AudioType.threeenvironment, new Vector3(cmd.x, cmd.y, cmd.z), 0, null, (audiosource) => audiosource.maxDistance = cmd.dis);
                    }
                    else if (cmd.gender == 1)
                    {
                        AudioManager.GetInstance.PlayAudio("Voice/Point/Male/" + cmd.voiceID, AudioManager.AudioType.threeenvironment, new Vector3(cmd.x, cmd.y, cmd.z), 0, null, (audiosource) => audiosource.maxDistance = cmd.dis);
                    }
                    else if (cmd.gender == 2)
                    {
                        AudioManager.GetInstance.PlayAudio("Voice/Point/Female/" + cmd.voiceID, AudioManager.AudioType.threeenvironment, new Vector3(cmd.x, cmd.y, cmd.z), 0, null, (audiosource) => audiosource.maxDistance = cmd.dis);
                    }
                    return true;
                }
            case (byte)ItemMessageType.UPGRADE_USER_SKILL_PROPERTY_CMD:
                {
                    ItemClientCmd.stUpgradeUserSkillPropertyClientCmd cmd = new ItemClientCmd.stUpgradeUserSkillPropertyClientCmd();
                    cmd.UnPack(pCmd);
                    // The upgrade is announced only when a level-1 skill row exists for that skill
                    // id.
                    SkillBase db = CTableManagerSys.GetSkillBase(cmd.dwSkillID, 1);
                    if (db != null)
                    {
                        GlobalBehaviour.GetInstance.PlayTts("技能升级成功", "Upgrade skill successfully");
                        AudioManager.GetInstance.PlayAudio("Sound/Tips/SkillUp", AudioManager.AudioType.twonormal, null, (uint)0, null, null, 0, 0);
                    }
                    return true;
                }
            case (byte)enumpropertyMessageType.DEL_USER_SKILL_PROPERTY_CMD:
                break;
            case (byte)enumpropertyMessageType.EQUIP_LEVELUP_PROPERTY_CMD:
                break;
            case (byte)enumpropertyMessageType.EQUIP_REMOULD_PROPERTY_CMD:
                break;
            case (byte)enumpropertyMessageType.SEVEN_DAY_LOGIN_PROPERTY_CMD:
                {
                    ItemClientCmd.stSevenDayListClientCmd cmd = new ItemClientCmd.stSevenDayListClientCmd();
                    cmd.UnPack(pCmd);
                    // The seven-day login messages are unpacked but return false, so they are
                    // reported as unhandled.
                    return false;
                }
            case (byte)enumpropertyMessageType.SEVEN_DAY_LOGIN_LIST_PROPERTY_CMD:
                {
                    ItemClientCmd.stSevenDayAwardClientCmd cmd = new ItemClientCmd.stSevenDayAwardClientCmd();
                    cmd.UnPack(pCmd);
                    return false;
                }
            case (byte)enumpropertyMessageType.USER_PROPERTY_SVR_CMD:
                {
                    //角色转移成功
                    ItemClientCmd.stResponsePropertyClientCmd cmd = new ItemClientCmd.stResponsePropertyClientCmd();
                    cmd.UnPack(pCmd);
                    // The code treats kind 0x34 as the role-transfer result and speaks it with a
                    // sound. Every other kind goes to GlobalData.OnResponsePropty.
                    if (cmd.kind == 0x34)
                    {
                        GlobalBehaviour.GetInstance.PlayTts("角色转移成功", "Transfer success");
                        AudioManager.GetInstance.PlayAudio("Sound/Tips/TransRole", AudioManager.AudioType.twonormal, null, (uint)0, null, null, 0, 0);
                    }
                    else
                    {
                        GlobalData.GetInstance.OnResponsePropty(cmd);
                    }
                    return true;
                }
            case (byte)enumpropertyMessageType.BUCHANG_LIST_PROPERTY_CMD:
                break;
            case (byte)enumpropertyMessageType.DUR_CLIENT_CMD:
                {
                    //耐久度更新
                    ItemClientCmd.stDurabilityClientCmd cmd = new ItemClientCmd.stDurabilityClientCmd();
                    cmd.UnPack(pCmd);
                    // Durability is checked in the bag first, then in equipped gear, and the
                    // matching layer is refreshed if open. Unknown ids are ignored.
                    if (GlobalData.GetInstance.propertyInfoDic.ContainsKey(cmd.dwThisID))
                    {
                        // The cast keeps only the low 16 bits in an unchecked context, so 70000
                        // would be stored as 4464.
                        GlobalData.GetInstance.propertyInfoDic[cmd.dwThisID].dur = (ushort)cmd.dwDur;
                        BagLayer bagLayer = GlobalBehaviour.GetInstance.GetUILayer<BagLayer>();
                        if (bagLayer != null)
                        {
                            bagLayer.UpdateItems();
                        }
                    }
                    else if (GlobalData.GetInstance.dressedEquipDict.ContainsKey(cmd.dwThisID))
                    {
                        GlobalData.GetInstance.dressedEquipDict[cmd.dwThisID].dur = (ushort)cmd.dwDur;
                        EquipLayer eqLayer = GlobalBehaviour.GetInstance.GetUILayer<EquipLayer>();
                        if (eqLayer != null)
                        {
                            eqLayer.UpdateEquips();
                        }
                    }
                    return true;
                }
            case (byte)enumpropertyMessageType.STATE_CLIENT_CMD:
                {
                    //状态操作
                    ItemClientCmd.stSelectReturnStatesPropertyClientCmd cmd = new ItemClientCmd.stSelectReturnStatesPropertyClientCmd();
                    cmd.UnPack(pCmd);
                    int i;
                    // States for the local role become its own buffs. States for any other temp id
                    // are attached as target buffs through the role.
                    if (RoleController.GetInstance.id == cmd.dwTempID)
                    {
                        for (i = 0; i < cmd.size; i++)
                            RoleController.GetInstance.AddBuff(cmd.states[i]);
                    }
                    else
                    {
                        for (i = 0; i < cmd.size; i++)
                            RoleController.GetInstance.AddTargetBuff(cmd.dwTempID, cmd.states[i]);
                    }
                    return true;
                }
            case (byte)enumpropertyMessageType.STATE_PROPERTY_CLIENT_CMD:
                {
                    //状态操作
                    ItemClientCmd.stSelectReturnStatePropertyClientCmd cmd = new ItemClientCmd.stSelectReturnStatePropertyClientCmd();
                    cmd.UnPack(pCmd);
                    if (RoleController.GetInstance.id == cmd.dwTempID)
                    {
                        RoleController.GetInstance.AddBuff(cmd.state);
                    }
                    else
                    {
                        RoleController.GetInstance.AddTargetBuff(cmd.dwTempID, cmd.state);
                    }
                    return true;
                }
            case (byte)enumpropertyMessageType.MAINUSER_CLIENT_CMD:
                {
                    ItemClientCmd.stSelectReturnMainUserPropertyClientCmd cmd =
                        new ItemClientCmd.stSelectReturnMainUserPropertyClientCmd();
                    cmd.UnPack(pCmd);

                    // The detail view is loaded even when closed, so the main-user info is always
                    // shown.
                    UserDetail detail = GlobalBehaviour.GetInstance.LoadUI<UserDetail>();
                    detail.SetInfo(cmd);
                    return true;
                }
            case (byte)enumpropertyMessageType.TRAILER_CLIENT_CMD:
                break;
            case (byte)enumpropertyMessageType.ADDONE_CHATBUBBLE_CMD:
                break;
            case (byte)enumpropertyMessageType.OBJECT_CLIENT_CMD:
                break;
            case (byte)enumpropertyMessageType.ADD_LIST_OBJECT_CLIENT_CMD:
                {
                    ItemClientCmd.stAddObjectListPropertyClientCmd cmd = new ItemClientCmd.stAddObjectListPropertyClientCmd();
                    cmd.UnPack(pCmd);
                    // The batch add logs how many objects arrived.
                    GlobalData.GetInstance.SetPropInfo(cmd);
                    Debug.Log("批量添加用户装备道具数据  =" + cmd.data.objects.Count);
                    return true;
                }

            case (byte)enumpropertyMessageType.PAUSE_STATE_PROPERTY_CLIENT_CMD:
                {
                    stPauseStatusPropertyClientCmd cmd = new stPauseStatusPropertyClientCmd();
                    cmd.UnPack(pCmd);
                    // A lastTime of uint.MaxValue is the reply meaning the state has too little
                    // time left to pause.
                    if (cmd.lastTime == uint.MaxValue)
                    {
                        GlobalBehaviour.GetInstance.PlayMsgTts("持续时间不足，不能暂停", "Insufficient duration, cannot suspend", null, false);
                    }
                    else
                    {
                        // The code looks up the state by buffId. Paused flag and remaining time
                        // are copied onto it, and the current realtime is stored as its reference
                        // point in normalBuffList. Unknown buff ids change nothing.
                        State state = GlobalData.GetInstance.GetNormalState(cmd.buffId);
                        if (state != null)
                        {
                            state.result = cmd.paused;
                            state.time = cmd.lastTime;
                            GlobalData.GetInstance.normalBuffList[state] = Time.realtimeSinceStartup;

                            string strName = CTableManagerSys.GetBuffBase(state.state).strName;
                            // paused 0 means the state resumed; any other value means it is now
                            // suspended.
                            if (cmd.paused == 0)
                            {
                                GlobalBehaviour.GetInstance.PlayMsgTts("已恢复状态" + strName, "Resumed " + strName, null, false);
                            }
                            else
                            {
                                GlobalBehaviour.GetInstance.PlayMsgTts("已暂停状态" + strName, "Suspended " + strName, null, false);
                            }
                        }
                    }

                    return true;
                }
            case (byte)enumpropertyMessageType.SUIT_PROPERTY_CLIENT_CMD:
                break;
            case (byte)enumpropertyMessageType.JINGSHI_PROPERTY_CLIENT_CMD:
                {
                    ItemClientCmd.stGemStoneListClientCmd cmd = new ItemClientCmd.stGemStoneListClientCmd();
                    cmd.UnPack(pCmd);
                    // Gem list messages are unpacked and then break, so they are reported as
                    // unhandled.
                    break;
                }
            case (byte)enumpropertyMessageType.ITEM_CD_CLIENT_CMD:
                {
                    ItemClientCmd.stItemCDListClientCmd cmd = new ItemClientCmd.stItemCDListClientCmd();
                    cmd.UnPack(pCmd);
                    GlobalData.GetInstance.OnItemCDResult(cmd);
                    return true;
                }
            case (byte)enumpropertyMessageType.ACTIVESKILL_PROPERTY_CLIENT_CMD:
                {
                    ItemClientCmd.stItemPropertyClientCmd cmd = new ItemClientCmd.stItemPropertyClientCmd();
                    cmd.UnPack(pCmd);
                    // The hang type is set on the first key slot holding this skill and on the
                    // active-skill entry. Skills not in the active list are ignored.
                    ItemClientCmd.stSkillInfo si = GlobalData.GetInstance.activeSkillList.Find(x => x.dwSkillID == cmd.id);
                    if (si != null)
                    {
                        GlobalData.ActiveSkill[] d = GlobalData.GetInstance.keySkill;
                        for (int i = 0, iMax = d.Length; i < iMax; i++)
                        {
                            if (d[i] != null && d[i].id == si.dwSkillID)
                            {
                                d[i].hangType = cmd.type;
                                break;
                            }
                        }
                        si.hangType = cmd.type;
                        GlobalBehaviour.GetInstance.PlayTts("设置成功", "Set successfully");
                    }
                    // Even after a successful update, break reaches return false, so HandleCommond
                    // also logs it as unhandled.
                    break;
                }
            case (byte)enumpropertyMessageType.DIAOYU_START_PROPERTY_CMD:
                {
                    ItemClientCmd.stDiaoYuStartClientCmd cmd = new ItemClientCmd.stDiaoYuStartClientCmd();
                    cmd.UnPack(pCmd);
                    // The start value plays the start-fishing sound; any other type plays the end
                    // sound.
                    if (cmd.type == ItemClientCmd.eUseFish.eUseFish_start)
                    {
                        AudioManager.GetInstance.PlayAudio("Sound/Tips/StartFish", AudioManager.AudioType.twonormal, null, (uint)0, null, null, 0, 0);
                    }
                    else
                    {
                        AudioManager.GetInstance.PlayAudio("Sound/Tips/EndFish", AudioManager.AudioType.twonormal, null, (uint)0, null, null, 0, 0);
                    }
                    return true;
                }

            case (byte)enumpropertyMessageType.ACUPOINT_PROPERTY_CMD:
                // These cases only consume the payload and report it handled.
                new ItemClientCmd.stAcuPointClientCmd().UnPack(pCmd);
                return true;
            case (byte)enumpropertyMessageType.COOK_LIST_PROERTY_CMD:
                new ItemClientCmd.stCookListClientCmd().UnPack(pCmd);
                return true;
            case (byte)enumpropertyMessageType.COOK_ADD_PROERTY_CMD:
                new ItemClientCmd.stCookAddClientCmd().UnPack(pCmd);
                return true;
            case (byte)enumpropertyMessageType.ARTI_FUNC_PROPERTY_CMD:
                {
                    ItemClientCmd.stArtiFuncCmd cmd = new ItemClientCmd.stArtiFuncCmd();
                    cmd.UnPack(pCmd);

                    MapDataClientCmd.stArtiInfo ai = null;
                    // Linear search of ArtifInfo by id. No match means nothing happens, though
                    // true is still returned.
                    for (int i = 0; i < GlobalData.GetInstance.ArtifInfo.Length; i++)
                    {
                        if (cmd.dwID == GlobalData.GetInstance.ArtifInfo[i].id)
                        {
                            ai = GlobalData.GetInstance.ArtifInfo[i];
                            break;
                        }
                    }
                    if (ai != null)
                    {
                        ShenQi db = CTableManagerSys.GetShenQi(ai.id, ai.lv);
                        // op 2 toggles the enabled flag in the high nibble. A set nibble means
                        // enabled: it is cleared, so 0x13 becomes 0x03 ("disabled"). Otherwise bit
                        // 4 is set, so 0x03 becomes 0x13 ("enabled").
                        if (cmd.op == 2)
                        {
                            if (ai.flag >> 4 > 0)
                            {
                                ai.flag &= 0x0f;
                                GlobalBehaviour.GetInstance.PlayTts(db.strName + "已禁用", db.strName + " is disabled");
                            }
                            else
                            {
                                byte step = 1;
                                step <<= 4;
                                ai.flag = (byte)(ai.flag | step);
                                GlobalBehaviour.GetInstance.PlayTts(db.strName + "已启用", db.strName + " is enabled");
                            }
                        }
                        else if (cmd.op == 1)
                        {
                            // op 1 only plays the artifact's own sound, chosen by its id.
                            AudioManager.GetInstance.PlayAudio("Sound/Shenqi/" + cmd.dwID, AudioManager.AudioType.twonormal, null, (uint)0, null, null, 0, 0);
                        }
                        else
                        {
                            // Any other op counts as a level-up: the stored level rises by one and
                            // ArtifactLayer redraws if open.
                            ai.lv++;
                            ArtifactLayer artLayer = GlobalBehaviour.GetInstance.GetUILayer<ArtifactLayer>();
                            if (artLayer != null)
                            {
                                artLayer.UpdateLayer(true);
                            }
                            GlobalBehaviour.GetInstance.PlayTts(string.Format("{0}升级成功", db.strName), string.Format("{0} upgrade", db.strName));
                        }

                    }
                    return true;
                }
            case (byte)enumpropertyMessageType.SHENGBING_CMD:
                {
                    ItemClientCmd.stShengBingInfoClientCmd cmd = new ItemClientCmd.stShengBingInfoClientCmd();
                    cmd.UnPack(pCmd);
                    // Holy weapon data is shown in a layer that is loaded even if closed.
                    GlobalBehaviour.GetInstance.LoadUI<ShengBingLayer>().InitLayer(cmd.save);
                    return true;
                }
            case (byte)ItemMessageType.JINGMAI_CMD:
                {
                    ItemClientCmd.stJingMaiInfoClientCmd cmd = new ItemClientCmd.stJingMaiInfoClientCmd();
                    cmd.UnPack(pCmd);
                    // Jingmai data is stored first, so JingMaiLayer reads the new save when it
                    // refreshes.
                    GlobalData.GetInstance.jingMaiSave = cmd.save;
                    JingMaiLayer layer = GlobalBehaviour.GetInstance.GetUILayer<JingMaiLayer>();
                    if (layer != null)
                    {
                        layer.OnGetJingmaiInfo();
                    }
                    return true;
                }
            case (byte)ItemMessageType.SOUSUOHUN_CMD:
                {
                    ItemClientCmd.stSoulInfoClientCmd cmd = new ItemClientCmd.stSoulInfoClientCmd();
                    cmd.UnPack(pCmd);
                    // Soul data goes to the static JuHunSuoLayer.OnMsg.
                    JuHunSuoLayer.OnMsg(cmd.save);
                    return true;
                }
            case (byte)ItemMessageType.STR_CMD:
                {
                    ItemClientCmd.stStrClientCmd cmd = new ItemClientCmd.stStrClientCmd();
                    cmd.UnPack(pCmd);
                    // A general message whose meaning depends on the type field. Each type reads
                    // fixed slots of the str0 and int0 arrays.
                    switch ((ItemClientCmd.stStrClientCmd.eType)cmd.objProtobuf.type)
                    {
                        case ItemClientCmd.stStrClientCmd.eType.eT_kongMingDengZhuFuYu:
                            CallNpcLayer callNpc = GlobalBehaviour.GetInstance.GetUILayer<CallNpcLayer>();
                            if (callNpc != null)
                            {
                                // Lantern text is stored on an open CallNpcLayer and spoken. It is
                                // dropped if that layer is closed.
                                callNpc.tempdataStr = cmd.objProtobuf.str0[0];
                                GlobalBehaviour.GetInstance.PlayMsgTts(cmd.objProtobuf.str0[0]);
                            }
                            break;
                        case ItemClientCmd.stStrClientCmd.eType.eT_huaDengAnswer:
                            CallNpcLayer callNpc2 = GlobalBehaviour.GetInstance.GetUILayer<CallNpcLayer>();
                            if (callNpc2 != null)
                            {
                                callNpc2.tempdataStr2 = cmd.objProtobuf.str0[0];
                                GlobalBehaviour.GetInstance.PlayMsgTts(cmd.objProtobuf.str0[0]);
                            }
                            break;
                        case ItemClientCmd.stStrClientCmd.eType.eT_guZhengMusic:
                            // int0[0] picks which stored zither tune is replaced, slot 1 or 2.
                            // Other values change neither slot.
                            int change = cmd.objProtobuf.int0[0];
                            switch (change)
                            {
                                case 1:
                                    GlobalData.GetInstance.curHomeInfo.guZhengMusic1 = cmd.objProtobuf.str0[0];
                                    break;
                                case 2:
                                    GlobalData.GetInstance.curHomeInfo.guZhengMusic2 = cmd.objProtobuf.str0[0];
                                    break;
                            }
                            // Zither objects in the current map regions whose value equals int0[0]
                            // are refreshed.
                            foreach (var item in GlobalBehaviour.GetInstance.mapRegionDict.Values)
                            {
                                GuZheng guZheng = item.GetComponent<GuZheng>();
                                if (null != guZheng && guZheng.value == cmd.objProtobuf.int0[0])
                                {
                                    guZheng.SetValue((byte)cmd.objProtobuf.int0[0]);
                                }
                            }
                            // Only the home owner hears the save confirmation.
                            if (GlobalData.GetInstance.curHomeInfo.homeUser == GlobalData.GetInstance.RoleInfo.dwUserID)
                            {
                                GlobalBehaviour.GetInstance.PlayMsgTts("保存成功", "Save success", null, false);
                            }
                            break;
                        case ItemClientCmd.stStrClientCmd.eType.eT_guZhengBroad:
                            // A broadcast line: str0[1] is the text, str0[2] the names and int0[0]
                            // the user id. It is filed in channel 6 with a zither link, and
                            // str0[0] is played.
                            GlobalData.ChatDataBuff chatBuff = new GlobalData.ChatDataBuff();
                            chatBuff.chatStr = cmd.objProtobuf.str0[1];
                            chatBuff.names = cmd.objProtobuf.str0[2];
                            chatBuff.userId = (uint)cmd.objProtobuf.int0[0];
                            chatBuff.linkType = (byte)ChatClientCmd.eChatLinkType.GUZHENG;
                            GlobalData.GetInstance.AddChatToList(6, chatBuff, false, true);
                            GlobalBehaviour.GetInstance.PlayGuZheng(cmd.objProtobuf.str0[0]);
                            break;
                        case ItemClientCmd.stStrClientCmd.eType.eT_SetRelationSpecialAttention:
                            // int0[0] is the relation id and int0[1] equal to 1 turns special
                            // attention on; any other value turns it off.
                            bool specialAttention = cmd.objProtobuf.int0[1] == 1;
                            ConfGameRelationClientCmd config = GlobalData.GetRelationConfig((uint)cmd.objProtobuf.int0[0]);
                            config.specialAttention = specialAttention;
                            if (specialAttention)
                            {
                                GlobalBehaviour.GetInstance.PlayTts("已设为特别关注", "It has been set to attention");
                            }
                            else
                            {
                                GlobalBehaviour.GetInstance.PlayTts("已取消特别关注", "Attention has been canceled");
                            }
                            break;
                        case ItemClientCmd.stStrClientCmd.eType.eT_cookFish:
                            CallNpcLayer cookFish = GlobalBehaviour.GetInstance.GetUILayer<CallNpcLayer>();
                            // Cooking closes CallNpcLayer only when its npcId is 598, then
                            // announces that cooking began.
                            if (cookFish != null && cookFish.npcId == 598)
                            {
                                cookFish.DestroySelf(false);
                            }
                            GlobalBehaviour.GetInstance.PlayTts("开始烹饪中", "Starting cooking");
                            break;
                    }
                    return true;
                }
            case (byte)ItemMessageType.USE_SMELTSOUL_CMD:
                {
                    ItemClientCmd.stSmeltSoulClientCmd cmd = new ItemClientCmd.stSmeltSoulClientCmd();
                    cmd.UnPack(pCmd);
                    BagLayer layer = GlobalBehaviour.GetInstance.GetUILayer<BagLayer>();
                    if (layer != null)
                    {
                        // The smelt result reaches BagLayer only if open.
                        layer.OnSmeltSoulOk(cmd.objThisId, cmd.eFv, cmd.v);
                    }
                    return true;
                }
            case (byte)ItemMessageType.WEISHI_CMD:
                new ItemClientCmd.stWeiShiClientCmd().UnPack(pCmd);
                return true;
            case (byte)ItemMessageType.WEISHI_UPGRADE_CMD:
                new ItemClientCmd.stWeiShiUpgradeClientCmd().UnPack(pCmd);
                return true;
            case (byte)ItemMessageType.ZHANLING_SKILL_MI_CMD:
                {
                    ItemClientCmd.stZhanLingSkillMiClientCmd cmd = new ItemClientCmd.stZhanLingSkillMiClientCmd();
                    cmd.UnPack(pCmd);
                    // The war-spirit skill type is stored before success is announced.
                    GlobalData.GetInstance.WarSpiritSkillInfo = cmd.type;
                    GlobalBehaviour.GetInstance.PlayTts("学习成功", "Learning success");
                    AudioManager.GetInstance.PlayAudio("Sound/Tips/TotemUp", AudioManager.AudioType.twonormal, null, (uint)0, null, null, 0, 0);
                    return true;
                }
            case (byte)ItemMessageType.QIAN_XIAN_NPC_INFO_CMD:
                {
                    ItemClientCmd.stRecruitmentInfoClientCmd cmd = new ItemClientCmd.stRecruitmentInfoClientCmd();
                    cmd.UnPack(pCmd);
                    AwardLayer layer = GlobalBehaviour.GetInstance.GetUILayer<AwardLayer>();
                    if (layer != null)
                    {
                        // Recruitment info and bind results reach AwardLayer only if open; the
                        // bind is spoken either way.
                        layer.OnRecruitmentInfo(cmd.info);
                    }
                    return true;
                }
            case (byte)ItemMessageType.QIAN_XIAN_BIND_CMD:
                {
                    ItemClientCmd.stRecruitmentBindClientCmd cmd = new ItemClientCmd.stRecruitmentBindClientCmd();
                    cmd.UnPack(pCmd);
                    GlobalBehaviour.GetInstance.PlayTts("绑定成功", "Binding successful");
                    AwardLayer layer = GlobalBehaviour.GetInstance.GetUILayer<AwardLayer>();
                    if (layer != null)
                    {
                        layer.OnRecruitmentBind(cmd.targetId, cmd.targetName);
                    }
                    return true;
                }
            case (byte)ItemMessageType.JINHUALUN_CMD:
                {
                    ItemClientCmd.stJinHuaLunClientCmd cmd = new ItemClientCmd.stJinHuaLunClientCmd();
                    cmd.UnPack(pCmd);
                    // Unlocks the artifact held at array index 10 by setting its level to 1. The
                    // name is read from the table row for artifact id 11 at level 1.
                    GlobalData.GetInstance.ArtifInfo[10].lv = 1;
                    ShenQi db = CTableManagerSys.GetShenQi(11, 1);
                    GlobalBehaviour.GetInstance.PlayTts("已解锁神器图鉴：" + db.strName, "Unlocked artifact: " + db.strName);
                    return true;
                }
            case (byte)ItemMessageType.SHENGXIAO_CMD:
                {
                    ItemClientCmd.stShengXiaoUpgradeClientCmd cmd = new ItemClientCmd.stShengXiaoUpgradeClientCmd();
                    cmd.UnPack(pCmd);
                    // Shengxiao and Bagua upgrades are unpacked and accepted without other effect.
                    return true;
                }
            case (byte)ItemMessageType.BAGUA_CMD:
                {
                    ItemClientCmd.stBaGuaUpgradeClientCmd cmd = new ItemClientCmd.stBaGuaUpgradeClientCmd();
                    cmd.UnPack(pCmd);
                    return true;
                }
        }
        return false;
    }

    /// <summary>
    /// 移动命令
    /// </summary>
    private bool ParseMoveMessage(byte gsCmd, byte gsParamType, byte[] pCmd)
    {
        // Movement needs the role; without it moves are dropped as handled.
        if (RoleController.GetInstance == null)
            return true;
        switch (gsParamType)
        {
            case (byte)enumMove.MOVE_FORWARD_USER_MAP_CMD:
                {
                    UserMagicClientCmd.stUserMoveMoveClientCmd cmd = new UserMagicClientCmd.stUserMoveMoveClientCmd();
                    cmd.UnPack(pCmd);
                    // Player moves are applied by the static PlayerController.MovePlayer.
                    PlayerController.MovePlayer(cmd);
                    return true;
                }
            case (byte)enumMove.MOVE_SAFE_ZONE_MAP_CMD:
                {
                    UserMagicClientCmd.stSafeZoneMoveClientCmd cmd = new UserMagicClientCmd.stSafeZoneMoveClientCmd();
                    cmd.UnPack(pCmd);
                    // The safe-zone flag goes to GlobalData.SetSafety.
                    GlobalData.GetInstance.SetSafety(cmd.safe);
                    return true;
                }

            default:
                {
                    // NPC moves are checked inside the default branch, so they behave like another
                    // case. Any other sub-type breaks to return false.
                    if (gsParamType == (byte)enumMove.MOVE_FORWARD_NPC_MAP_CMD)
                    {
                        UserMagicClientCmd.stNpcMoveMoveClientCmd cmd = new UserMagicClientCmd.stNpcMoveMoveClientCmd();
                        cmd.UnPack(pCmd);

                        NpcController.MoveNpc(cmd);

                        return true;
                    }
                    break;
                }
        }
        return false;
    }
    /// <summary>
    /// 帮派申请通知
    /// </summary>
    private bool ParseCradMessage(byte gsCmd, byte gsParamType, byte[] pCmd)
    {
        // Unlike the other guarded parsers, this one returns false without the role, so the
        // message is logged as unhandled.
        if (RoleController.GetInstance == null)
            return false;
        {
            Scard11 cardType = (Scard11)gsParamType;
            switch (cardType)
            {
                case Scard11.NOTIFYNEWDATA_JOB_CARD:
                    {
                        UnionClientCmd.stNotifyNewDataClientCmd cmd = new UnionClientCmd.stNotifyNewDataClientCmd();
                        cmd.UnPack(pCmd);
                        // An application notice is spoken only for the arrangement type and while
                        // the member list is below the union's member cap.
                        if (cmd.type == (byte)UnionMessageType.ARRANGEMENT_ACT && GlobalData.GetInstance.memberSortList.Count < (long)GlobalData.GetInstance.myUnion.dwMaxMember)
                        {
                            GlobalBehaviour.GetInstance.PlayMsgTts("有新的玩家申请加入帮派", "New players apply to join gang", null, false);
                            AudioManager.GetInstance.PlayAudio("Sound/Tips/GangApply", AudioManager.AudioType.twonormal, null, 0, null, null);
                        }
                        return true;
                    }
            }
            return false;

        }
    }

    /// <summary>
    /// 地图命令
    /// </summary>
    private bool ParseMapScreenMessage(byte gsCmd, byte gsParamType, byte[] pCmd)
    {
        // Map-screen messages need the role; without it they are dropped as handled.
        if (RoleController.GetInstance == null)
            return true;
        switch (gsParamType)
        {
            case (byte)enumMapScreenType.REFRESH_REDNAME_BLACKNAME_MAPSCREEN_CMD:
                {
                    MapDataClientCmd.stGoodnessStateMapScreenClientCmd cmd = new MapDataClientCmd.stGoodnessStateMapScreenClientCmd();
                    cmd.UnPack(pCmd);
                    // The local role stores the goodness value. Known players become villains when
                    // goodness is above 0 and are recoloured. Unknown ids are ignored.
                    if (cmd.dwTempID == GlobalData.GetInstance.RoleInfo.dwUserTempID)
                    {
                        RoleController.GetInstance.goodness = cmd.dwGoodness;
                    }
                    else if (PlayerController.playerDict.ContainsKey(cmd.dwTempID))
                    {
                        PlayerController.playerDict[cmd.dwTempID].isVillain = cmd.dwGoodness > 0;
                        PlayerController.UpdatePlayerCamp(PlayerController.playerDict[cmd.dwTempID]);
                    }
                    return true;
                }
            case (byte)enumMapScreenType.ADDUSER_AND_POS_MAPSCREEN_CMD:
                {
                    MapDataClientCmd.stAddUserAndPosMapScreenStateMobileClientCmd cmd = new MapDataClientCmd.stAddUserAndPosMapScreenStateMobileClientCmd();
                    cmd.UnPack(pCmd);

                    // A new player and their position are passed to PlayerController.AddPlayer.
                    PlayerController.AddPlayer(cmd.data);

                    return true;
                }
            case (byte)enumMapScreenType.REMOVEUSER_MAPSCREEN_CMD:
                {
                    MapDataClientCmd.stRemoveUserMapScreenClientCmd cmd = new MapDataClientCmd.stRemoveUserMapScreenClientCmd();
                    cmd.UnPack(pCmd);
                    // Removal is done by PlayerController.RemovePlayer with the unpacked command.
                    PlayerController.RemovePlayer(cmd);

                    return true;
                }
            case (byte)enumMapScreenType.CHANGE_MAP_USER_POS_MAPSCREEN_CMD:
                {
                    MapDataClientCmd.stChangeMapUserPosMapScreenClientCmd cmd = new MapDataClientCmd.stChangeMapUserPosMapScreenClientCmd();
                    cmd.UnPack(pCmd);
                    MapDataClientCmd.stMainUserMobileData role = GlobalData.GetInstance.RoleInfo;
                    if (role.dwUserTempID == cmd.tempid)
                    {
                        RoleController.GetInstance.SetHp(cmd.hp, 0);
                        // Move speed arrives scaled by ten, so 65 becomes 6.5.
                        RoleController.GetInstance.MoveSpeed = cmd.movespeed / 10f;
                        role.maxhp = cmd.maxhp;
                    }
                    else
                    {
                        PlayerController other = null;
                        if (PlayerController.playerDict.TryGetValue(cmd.tempid, out other))
                        {
                            // For other players, maxhp 0 leaves the stored max untouched, while HP
                            // is always set.
                            if (cmd.maxhp != 0) other.maxhp = cmd.maxhp;
                            other.SetHp(cmd.hp, 0);
                        }
                    }

                    return true;
                }
            case (byte)enumMapScreenType.MAP_NPC_ADD_POS_MAPSCREEN_CMD:
                {
                    MapDataClientCmd.stAddMapNpcAndPosMapScreenStateClientCmd cmd = new MapDataClientCmd.stAddMapNpcAndPosMapScreenStateClientCmd();
                    cmd.UnPack(pCmd);

                    // The label string names the caller for NpcController. state 1 is passed as
                    // the flag.
                    NpcController.AddNpc("stAddMapNpcAndPosMapScreenStateClientCmd",cmd.data, cmd.state == 1);

                    return true;
                }
            case (byte)enumMapScreenType.POS_REMOVE_NPC_MAPSCREEN_CMD:
                {
                    MapDataClientCmd.stRemoveMapNpcMapScreenClientCmd cmd = new MapDataClientCmd.stRemoveMapNpcMapScreenClientCmd();
                    cmd.UnPack(pCmd);
                    NpcController.RemoveNpc(cmd.dwMapNpcDataPosition);

                    return true;
                }
            case (byte)enumMapScreenType.BATCH_REMOVE_NPC_MAPSCREEN_CMD:
                {
                    MapDataClientCmd.stBatchRemoveNpcMapScreenClientCmd cmd = new MapDataClientCmd.stBatchRemoveNpcMapScreenClientCmd();
                    cmd.UnPack(pCmd);
                    // Each id in the batch is wrapped in a single-removal command and removed like
                    // an individual message. The loop uses cmd.num as its count.
                    for (int i = 0; i < cmd.num; i++)
                    {
                        MapDataClientCmd.stRemoveMapNpcMapScreenClientCmd npc = new MapDataClientCmd.stRemoveMapNpcMapScreenClientCmd();
                        npc.dwMapNpcDataPosition = cmd.id[i];
                        npc.Pack();
                        NpcController.RemoveNpc(npc.dwMapNpcDataPosition);
                    }
                    return true;
                }
            case (byte)enumMapScreenType.BATCH_REMOVE_MAPSCREEN_CMD:
                {
                    MapDataClientCmd.stBatchRemoveUserMapScreenClientCmd cmd = new MapDataClientCmd.stBatchRemoveUserMapScreenClientCmd();
                    cmd.UnPack(pCmd);
                    for (int i = 0; i < cmd.num; i++)
                    {
                        // Batch player removal builds one single-removal command per id and reuses
                        // RemovePlayer.
                        MapDataClientCmd.stRemoveUserMapScreenClientCmd newData = new MapDataClientCmd.stRemoveUserMapScreenClientCmd();
                        newData.dwUserTempID = cmd.id[i];
                        newData.Pack();
                        PlayerController.RemovePlayer(newData);
                    }
                    return true;
                }
            case (byte)enumMapScreenType.RT_SELECTED_HP_MP_MP_MAPSCREEN_CMD:
                {
                    MapDataClientCmd.stRTSelectedHpMpPropertyMobileClientCmd cmd = new MapDataClientCmd.stRTSelectedHpMpPropertyMobileClientCmd();
                    cmd.UnPack(pCmd);

                    uint bossTemp = cmd.dwTempID;
                    // byType 0 looks the role up with type 1; any other byType uses type 0.
                    // Unknown roles end the handling.
                    FightRole player = FightRole.GetRoleByTempID(bossTemp, cmd.byType == 0 ? (byte)1 : (byte)0);
                    if (player == null)
                    {
                        return true;
                    }

                    player.maxhp = cmd.dwMaxHp;

                    // The local role's HP is not overwritten here. Its own HP messages update it.
                    if (player != RoleController.GetInstance)
                    {
                        player.SetHp((uint)cmd.dwHP, 0);
                    }
                    // The target-of-target name is updated only for the role's current skill
                    // target.
                    if (player == RoleController.GetInstance.thisSkillTarget)
                    {
                        // chooseID 0 means the target has no target, so the name is cleared.
                        if (cmd.chooseID == 0)
                        {
                            RoleController.GetInstance.ttargetName = string.Empty;
                        }
                        else
                        {
                            FightRole r = FightRole.GetRoleByTempID(cmd.chooseID, cmd.chooseType);
                            if (r != null)
                            {
                                RoleController.GetInstance.ttargetName = r.name;
                            }
                            else
                            {
                                // A chosen id not found locally shows a fallback label in the
                                // current language.
                                RoleController.GetInstance.ttargetName = GlobalBehaviour.GetInstance.UseEnglish ? "Known" : "未知";
                            }
                        }
                    }
                    return true;
                }
            case (byte)enumMapScreenType.TARGET_CHANGE_MAPSCREEN_CMD:
                {
                    MapDataClientCmd.stRTSelectedTargetChangeClientCmd cmd = new MapDataClientCmd.stRTSelectedTargetChangeClientCmd();
                    cmd.UnPack(pCmd);

                    // Same target-of-target update as above, always looking up with type 1.
                    FightRole player = FightRole.GetRoleByTempID(cmd.dwTempID, 1);
                    if (player == null)
                    {
                        return true;
                    }

                    if (player == RoleController.GetInstance.thisSkillTarget)
                    {
                        if (cmd.chooseID == 0)
                        {
                            RoleController.GetInstance.ttargetName = string.Empty;
                        }
                        else
                        {
                            FightRole r = FightRole.GetRoleByTempID(cmd.chooseID, cmd.chooseType);
                            if (r != null)
                            {
                                RoleController.GetInstance.ttargetName = r.name;
                            }
                            else
                            {
                                RoleController.GetInstance.ttargetName = GlobalBehaviour.GetInstance.UseEnglish ? "Known" : "未知";
                            }
                        }
                    }
                    return true;
                }
            case (byte)enumMapScreenType.MAPDATA_MAPSCREEN_CMD:
                {
                    MapDataClientCmd.stMapDataMapScreenMobileClientCmd cmd = new MapDataClientCmd.stMapDataMapScreenMobileClientCmd();
                    cmd.UnPack(pCmd);
                    // The map data is passed to ParseMapDataMessage, and its result is returned as
                    // this message's result.
                    return ParseMapDataMessage(cmd);
                }
            case (byte)enumMapScreenType.SET_STATE_MAPSCREEN_CMD:
                {
                    MapDataClientCmd.stSetStateMapScreenClientCmd cmd = new MapDataClientCmd.stSetStateMapScreenClientCmd();
                    cmd.UnPack(pCmd);
                    // State set and clear messages are applied to the role's buff list.
                    if (RoleController.GetInstance != null)
                    {
                        RoleController.GetInstance.AddBuff(cmd);
                    }
                    return true;
                }
            case (byte)enumMapScreenType.CLEAR_STATE_MAPSCREEN_CMD:
                {
                    MapDataClientCmd.stClearStateMapScreenClientCmd cmd = new MapDataClientCmd.stClearStateMapScreenClientCmd();
                    cmd.UnPack(pCmd);
                    RoleController.GetInstance.RemoveBuff(cmd);
                    return true;
                }
            case (byte)enumMapScreenType.ADD_MAP_PET_MAPSCREEN_CMD:
                {
                    MapDataClientCmd.stAddMapPetMapScreenClientCmd cmd = new MapDataClientCmd.stAddMapPetMapScreenClientCmd();
                    cmd.UnPack(pCmd);
                    // Pets are added by PetController.AddPet. The NPC-pet message adds both the
                    // NPC body and its pet data.
                    PetController.AddPet(cmd.pet);
                    return true;
                }
            case (byte)enumMapScreenType.ADD_MAP_NPCPET_MAPSCREEN_CMD:
                {
                    MapDataClientCmd.stAddMapNpcPetMapScreenClientCmd cmd = new MapDataClientCmd.stAddMapNpcPetMapScreenClientCmd();
                    cmd.UnPack(pCmd);

                    NpcController.AddNpc("stAddMapNpcPetMapScreenClientCmd",cmd.data, false);
                    PetController.AddPet(cmd.pet);
                    return true;
                }
            case (byte)MapDataClientCmd.enumMapScreenType.DUEL_REQ_MAPSCREEN_SET_CMD:
                {
                    MapDataClientCmd.stUserPkReqClientCmd cmd = new MapDataClientCmd.stUserPkReqClientCmd();
                    cmd.UnPack(pCmd);
                    // The duel request goes to GlobalData.HandleDuelReq.
                    GlobalData.GetInstance.HandleDuelReq(cmd);
                    return true;
                }
            case (byte)enumMapScreenType.USER_FIGHT_STATE_MAPSCREEN_CMD:
                {
                    stUserFightStateClientCmd cmd = new stUserFightStateClientCmd();
                    cmd.UnPack(pCmd);
                    // fight 1 puts the role in combat; any other value takes it out.
                    RoleController.GetInstance.IsInFight = (cmd.fight == 1);
                    return true;
                }
            case (byte)enumMapScreenType.NPC_FIGHT_STATE_MAPSCREEN_CMD:
                {
                    stNpcFightStateClientCmd cmd = new stNpcFightStateClientCmd();
                    cmd.UnPack(pCmd);

                    MonsterController mc = null;
                    // The id is tried as a monster first, then as a pet, whose field flag is set.
                    // Other ids are ignored.
                    if (NpcController.monsterDict.TryGetValue(cmd.npcTempID, out mc))
                    {
                        mc.SetFightState(cmd.fight == 1);
                    }
                    else
                    {
                        PetController pc = null;
                        if (PetController.petDict.TryGetValue(cmd.npcTempID, out pc))
                        {
                            pc.IsInField = (cmd.fight == 1);
                        }
                    }
                    return true;
                }
            case (byte)enumMapScreenType.XIAN_LV_GOTO_MAPSCREEN_CMD:
                {
                    stXianLvGoToClientCmd cmd = new stXianLvGoToClientCmd();
                    cmd.UnPack(pCmd);
                    // op 1 reopens the lover-call dialog from scratch, closing any existing one.
                    // op 3 reports a refusal. Other ops do nothing.
                    if (cmd.op == 1)
                    {
                        LoverCall call = GlobalBehaviour.GetInstance.GetUILayer<LoverCall>();
                        if (call != null)
                        {
                            call.DestroySelf(false);
                        }
                        GlobalBehaviour.GetInstance.LoadUI<LoverCall>();
                    }
                    else if (cmd.op == 3)
                    {
                        GlobalBehaviour.GetInstance.PlayMsgTts("你的仙侣拒绝了你的召唤", "Your lover refused your call", null, false);
                    }
                    return true;
                }
            case (byte)enumMapScreenType.MAP_WAY_LIST_MAPSCREEN:
                {
                    stMapWayListClientCmd cmd = new stMapWayListClientCmd();
                    cmd.UnPack(pCmd);
                    // Custom navigation info is passed to GlobalData.
                    GlobalData.GetInstance.UpdateCustomNavInfo(cmd);

                    return true;
                }
            case (byte)enumMapScreenType.UPDATE_NPC_NAME_MAPSCREEN_CMD:
                {
                    stUpdateNpcNameClientCmd cmd = new stUpdateNpcNameClientCmd();
                    cmd.UnPack(pCmd);
                    // Name updates are unpacked and accepted without other effect.
                    return true;
                }
            case (byte)MapDataClientCmd.enumMapScreenType.ZHANGSHEN_HP_MAPSCREEN_CMD:
                {
                    stZhanShenHpClientCmd cmd = new stZhanShenHpClientCmd();
                    cmd.UnPack(pCmd);
                    // On map 70, the tower HP tables are updated, and the method returns before
                    // the generic NPC handling below.
                    if (70 == GlobalData.GetInstance.GetMapID)//临安
                    {
                        if (null != GlobalData.GetInstance.hp11Tower)
                        {
                            // Ids 8101 to 8110 map to index 0 to 9 of hp11Tower; for example 8103
                            // is index 2. Ids 8201 to 8210 map the same way into hp12Tower.
                            if (8101 <= cmd.npcTempID && cmd.npcTempID <= 8110)
                            {
                                uint index = cmd.npcTempID - 8101;
                                // A death sound plays only when stored HP was above 0 and the new
                                // HP is 0. The first tower of each range uses a different clip
                                // from the rest.
                                if (GlobalData.GetInstance.hp11Tower[index] > 0 && 0 == cmd.hp)
                                {
                                    if (8101 == cmd.npcTempID)
                                    {
                                        AudioManager.GetInstance.PlayAudio("Sound/Tips/Light2Dead", AudioManager.AudioType.twoenvironment, null, (uint)0, null, null, 0, 0);
                                    }
                                    else
                                    {
                                        AudioManager.GetInstance.PlayAudio("Sound/Tips/Light1Dead", AudioManager.AudioType.twoenvironment, null, (uint)0, null, null, 0, 0);
                                    }
                                }
                                GlobalData.GetInstance.hp11Tower[index] = (uint)cmd.hp;
                            }
                            else if (8201 <= cmd.npcTempID && cmd.npcTempID <= 8210)
                            {
                                uint index = cmd.npcTempID - 8201;
                                if (GlobalData.GetInstance.hp12Tower[index] > 0 && 0 == cmd.hp)
                                {
                                    if (8201 == cmd.npcTempID)
                                    {
                                        AudioManager.GetInstance.PlayAudio("Sound/Tips/Shadow2Dead", AudioManager.AudioType.twoenvironment, null, (uint)0, null, null, 0, 0);
                                    }
                                    else
                                    {
                                        AudioManager.GetInstance.PlayAudio("Sound/Tips/Shadow1Dead", AudioManager.AudioType.twoenvironment, null, (uint)0, null, null, 0, 0);
                                    }
                                }
                                GlobalData.GetInstance.hp12Tower[index] = (uint)cmd.hp;
                            }
                        }
                        return true;
                    }

                    // Outside the main city, the value is also kept as HUANGLINGHP.
                    if (!GlobalData.GetInstance.IsInMainCity)
                    {
                        GlobalData.GetInstance.HUANGLINGHP = (uint)cmd.hp;
                    }
                    NpcController npc;
                    if (NpcController.npcDict.TryGetValue(cmd.npcTempID, out npc))
                    {
                        npc.SetHp((uint)cmd.hp, 0);
                        //战场
                        if (8001 < npc.dataId && npc.dataId <= 8005)
                        {
                            // On death, a clip plays whose completion callback stops any audio
                            // with id 8001, ending the looping low-HP clip.
                            if (0 >= npc.hp)
                            {
                                AudioManager.GetInstance.PlayAudio("Sound/Npc/Death/8001", AudioManager.AudioType.threeenvironment, npc.transform, (uint)0, (stop) =>
                                {
                                    if (AudioManager.GetInstance.HasPlayingAudio(8001))
                                    {
                                        AudioManager.GetInstance.StopAudio(8001);
                                    }
                                }, null, 0, 0);
                            }
                            else if (npc.hp <= npc.maxhp / 10 * 3 && !AudioManager.GetInstance.HasPlayingAudio(8001))
                            {
                                // At or below three tenths of max HP (300 for a maxhp of 1000), a
                                // looping clip with id 8001 starts, unless one is already playing.
                                AudioManager.GetInstance.PlayAudio("Sound/Npc/Stay/8001", AudioManager.AudioType.threeenvironment, npc.transform, 8001, null, (AudioSource obj) =>
                                 {
                                     obj.loop = true;
                                 }, 0, 0);
                            }
                        }
                        else if (npc.dataId == 592)
                        {
                            // For dataId 592, HP 1 and 2 name the NPC as waiting to be lit or lit,
                            // with its owner's name. Other HP values show only the name and owner.
                            bool eng = GlobalBehaviour.GetInstance.UseEnglish;
                            string npcName = CTableManagerSys.GetNpcBase(npc.dataId).strName;
                            if (npc.hp == 1)
                            {
                                if (eng)
                                    npc.SetName("Waiting light " + npcName + " belong to " + npc.masterName);
                                else
                                    npc.SetName("待点亮的" + npcName + "属于" + npc.masterName);
                            }
                            else if (npc.hp == 2)
                            {
                                if (eng)
                                    npc.SetName("Lighted " + npcName + " belong to " + npc.masterName);
                                else
                                    npc.SetName("点亮的" + npcName + "属于" + npc.masterName);
                            }
                            else
                            {
                                if (eng)
                                    npc.SetName(npcName + " belong to " + npc.masterName);
                                else
                                    npc.SetName(npcName + "属于" + npc.masterName);
                            }
                        }


                    }
                    return true;
                }
            case (byte)enumMapScreenType.ELEMENT_LIST_MAPSCREEN:
                {
                    stElementListClientCmd cmd = new stElementListClientCmd();
                    cmd.UnPack(pCmd);
                    MainLayer layer = GlobalBehaviour.GetInstance.GetUILayer<MainLayer>();
                    if (layer != null)
                    {
                        // Element data reaches MainLayer only if open.
                        layer.UpdateElement(cmd);
                    }
                    return true;
                }
            case (byte)enumMapScreenType.DRAGON_POS_LIST_MAPSCREEN:
                {
                    stDragonListClientCmd cmd = new stDragonListClientCmd();
                    cmd.UnPack(pCmd);
                    // Dragon position lists are unpacked and accepted without other effect.
                    return true;
                }
            case (byte)enumMapScreenType.DRAGON_UP_RET_MAPSCREEN:
                {
                    stDragonUpClientCmd cmd = new stDragonUpClientCmd();
                    cmd.UnPack(pCmd);
                    // action 2 raises an artifact's level to ret and announces it. A ret not above
                    // the current level changes nothing.
                    if (cmd.action == 2)
                    {
                        //升级技能
                        for (int i = 0; i < GlobalData.GetInstance.ArtifInfo.Length; i++)
                        {
                            if (cmd.pos == GlobalData.GetInstance.ArtifInfo[i].id)
                            {
                                if (cmd.ret <= GlobalData.GetInstance.ArtifInfo[i].lv)
                                {
                                    break;
                                }
                                GlobalData.GetInstance.ArtifInfo[i].lv = cmd.ret;
                                ShenQi st = CTableManagerSys.GetShenQi(cmd.pos, cmd.ret);
                                GlobalBehaviour.GetInstance.PlayTts(string.Format("{0}已激活", st.strName), string.Format("{0} has been actived", st.strName));
                                break;
                            }
                        }
                    }
                    else if (cmd.action == 1)
                    {
                        //升阶
                        if (cmd.ret > GlobalData.GetInstance.DragonInfos[cmd.pos].totemLevel)
                        {
                            // action 1 raises the dragon's totem level, and action 0 its skill
                            // level, each only when ret is higher. Other actions change nothing.
                            GlobalData.GetInstance.DragonInfos[cmd.pos].totemLevel = cmd.ret;
                            GlobalBehaviour.GetInstance.PlayTts("升星成功", "Upgrading successfully");
                            AudioManager.GetInstance.PlayAudio("Sound/Tips/TotemUp", AudioManager.AudioType.twonormal, null, (uint)0, null, null, 0, 0);
                        }
                    }
                    else if (cmd.action == 0)
                    {
                        //升级
                        if (cmd.ret > GlobalData.GetInstance.DragonInfos[cmd.pos].skillLevel)
                        {
                            GlobalData.GetInstance.DragonInfos[cmd.pos].skillLevel = cmd.ret;
                            GlobalBehaviour.GetInstance.PlayTts("升级成功", "Upgrading successfully");
                            AudioManager.GetInstance.PlayAudio("Sound/Tips/DragonUp", AudioManager.AudioType.twonormal, null, (uint)0, null, null, 0, 0);
                        }
                    }
                    return true;
                }
            case (byte)enumMapScreenType.TAOSHADAO_INFO_MAPSCREEN:
                {
                    stTaoShaDaoInfoClientCmd cmd = new stTaoShaDaoInfoClientCmd();
                    cmd.UnPack(pCmd);
                    // The remaining player count and sand ring count are logged and shown on
                    // MainLayer.
                    Debug.Log("淘沙岛剩余人数" + cmd.userCount + ",还剩" + cmd.curHoop + "环沙地");
                    GlobalBehaviour.GetInstance.GetUILayer<MainLayer>().SetTaoShaDaoInfo(cmd.userCount, cmd.curHoop);
                    return true;
                }
            case (byte)MapDataClientCmd.enumMapScreenType.LING_DI_INFO_MAPSCREEN:
                {
                    stLingDiZhengDuoZhanInfoClientCmd cmd = new stLingDiZhengDuoZhanInfoClientCmd();
                    cmd.UnPack(pCmd);
                    // The dictionary is rebuilt from scratch, so territories missing from this
                    // message disappear.
                    GlobalData.GetInstance.lingDiDict.Clear();
                    for (ushort i = 0; i < cmd.infoLingDi.ling_di.Count; i++)
                    {
                        ushort mapId;
                        // List index maps to map id: 0 to 2 becomes 2 to 4, and 3 onward becomes 6
                        // onward (3 becomes 6), so map 5 is never assigned.
                        if (i < 3)
                            mapId = (ushort)(i + 2);
                        else
                            mapId = (ushort)(i + 3);
                        GlobalData.GetInstance.lingDiDict[mapId] = cmd.infoLingDi.ling_di[i];
                    }
                    return true;
                }
            case (byte)MapDataClientCmd.enumMapScreenType.QIAN_XIAN_INFO_MAPSCREEN:
                {
                    stQianXianInfoClientCmd cmd = new stQianXianInfoClientCmd();
                    cmd.UnPack(pCmd);
                    // A zero id for either partner means no match today.
                    if (cmd.info.manId == 0 || cmd.info.womanId == 0)
                    {
                        GlobalBehaviour.GetInstance.PlayTts("今日没有牵线信息", "There is no matchmaking today");
                    }
                    else
                    {
                        UIBase npcList = GlobalBehaviour.GetInstance.LoadUI<UIBase>();
                        npcList.order = 1;
                        // Each array has 12 entries, indexed by manType and womanType, so those
                        // values must be 0 to 11. The English text leaves these descriptions out.
                        string[] keyword1 = { "风流倜傥", "温文尔雅", "器宇轩昂", "风度翩翩", "一表人才", "玉树临风", "才貌双全", "德才兼备", "文武双全", "雄韬伟略", "学富五车", "英姿焕发" };
                        string[] keyword2 = { "国色天香", "花容月貌", "倾国倾城", "贤良淑德", "美若天仙", "千娇百媚", "沉鱼落雁", "闭月羞花", "冰雪聪明", "知书达理", "风姿绰约", "风华绝代" };
                        npcList.CreateMenu(string.Format("今日我上观星象，下查民情，发现了一对绝配：男方{0}{1}，女方{2}{3}。他们今日若能成为仙侣，定能和和美美，永结同心。我还会准备一份成亲大理送给他们呢！赶快帮我通知他们吧。", cmd.info.manName, keyword1[cmd.info.manType], cmd.info.womanName, keyword2[cmd.info.womanType]), string.Format("Today, I went to observe the stars and checked the people's situation, and found a perfect match: the male partner {0} and the female partner {1}. If they could become couples today, they would surely be able to be harmonious and beautiful, forever forming one heart. I will also prepare a wedding gift for them! Hurry up and help me notify them.", cmd.info.manName, cmd.info.womanName), null, 0);
                        // Focuses the menu just created so the announcement is read right away.
                        npcList.FocusCurMenu();
                    }

                    return true;
                }
        }
        return false;
    }

    /// <summary>
    /// 地图数据命令
    /// </summary>
    /// <param name="cmd"></param>
    private bool ParseMapDataMessage(MapDataClientCmd.stMapDataMapScreenMobileClientCmd cmd)
    {
        enumMapDataType mapDataType;
        // An empty batch returns false, so HandleCommond logs it as unhandled.
        if (cmd.mdih.size == 0)
        {
            return false;
        }
        // The header's type chooses which of the three arrays holds the entries.
        mapDataType = (enumMapDataType)cmd.mdih.type;

        switch (mapDataType)
        {
            case enumMapDataType.MAPDATATYPE_NPC:
                {
                    // NPC and pet batches loop up to the header size, so their arrays must have at
                    // least that many entries. After the NPCs are added, gang NPC areas are shown.
                    for (int i = 0; i < cmd.mdih.size; i++)
                    {
                        NpcController.AddNpc("ParseMapDataMessage",cmd.mnd[i], false);
                    }
                    GlobalData.GetInstance.ShowGangNpcArea();
                    return true;
                }
            case enumMapDataType.MAPDATATYPE_USER:
                {
                    // User batches loop over the array's own length, not the header size.
                    for (int i = 0; i < cmd.mud.Length; i++)
                    {
                        PlayerController.AddPlayer(cmd.mud[i]);
                    }
                    return true;
                }
            case enumMapDataType.MAPDATATYPE_PET:
                {
                    for (int i = 0; i < cmd.mdih.size; i++)
                    {
                        PetController.AddPet(cmd.mpd[i]);
                    }
                    return true;
                }
        }
        // Data types other than NPC, user and pet are reported as unhandled.
        return false;
    }
}
