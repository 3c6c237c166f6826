/*
 * Turns server message codes, item-count changes and incoming chat lines into text for the client
 * log and the chat channels, and then speaks them or plays tones according to GamePrefs toggles.
 * Server codes enter YuYanBaoVarsClient, which fills a table template and routes the result to
 * AddClientLog or AddChatToList. AddChatToList formats each ChatDataBuff through GetChatInfo,
 * stores it in allChatDic or in private chat, and then chooses sounds and speech for each channel.
 * Speech goes through PlayChatMsg, which holds text in msgWaitList while AudioManager is in story
 * mode until PlayMsgWaitList is called. PlayChatLink carries out a message's link, and CheckChatOk
 * gates sending.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using static MapDataClientCmd;
using System;

public partial class GlobalData
{
    /// <summary>
    /// Keeps the log newest-first. When the list holds exactly 100 entries, the last one is removed
    /// before the new line goes in at index 0. A local "HH:mm:ss" time is appended to each entry.
    /// Returns false only for null or empty text. Speech plays when autoPlay is set or the
    /// IsRecordTip toggle is on.
    /// </summary>
    public bool AddClientLog(string text, bool autoPlay = false)
    {
        if (string.IsNullOrEmpty(text))
            return false;
        if (clientLogList.Count == 100)
            clientLogList.RemoveAt(99);
        clientLogList.Insert(0, text + "  " + DateTime.Now.ToString("HH:mm:ss"));
        if (autoPlay || GamePrefs.IsRecordTip.IsOn)
            GlobalBehaviour.GetInstance.PlayMsgTts(text);
        return true;
    }

    /// <summary>
    /// Builds a gain or loss line from an item's old and new counts and logs it. Returns false when
    /// the counts are equal or the item id has no ObjectBase record.
    /// </summary>
    public bool AddClientLog(uint id, uint oldNum, uint newNum)
    {
        if (oldNum == newNum)
            return false;

        ObjectBase obj = CTableManagerSys.GetObjectBase(id);
        if (obj == null)
        {
            Debug.LogWarning("没有物品id" + id);
            return false;
        }

        string info = string.Empty;
        // The uint subtraction wraps when the count falls, and the int cast recovers the signed
        // difference. For example, old 5 and new 3 gives 3-5 = 4294967294, which casts to -2, and
        // Abs gives 2.
        int fff = Math.Abs((int)(newNum - oldNum));
        // True means the count dropped, which selects the loss wording.
        bool dd = oldNum > newNum;
        // English puts the amount before the item name, while the Chinese text puts the name first
        // and then the amount.
        if (GlobalBehaviour.GetInstance.UseEnglish)
        {
            info = dd ? "You lost " : "You got ";
            info += fff + " " + obj.strName;
        }
        else
        {
            info = dd ? "失去" : "获得";
            info += obj.strName + fff;
        }
        // Always non-empty here, so the result is true whenever this line is reached.
        return AddClientLog(info);
    }

    /// <summary>
    /// Handles a server message code (yuyanbao) together with its argument strings. dwType values
    /// above 13 are ignored. Some codes are dropped when their preference toggle is off. The code
    /// is formatted through the yuyanbao table and then sent to a dialog, a sound plus chat, the
    /// client log, or plain chat.
    /// </summary>
    public void YuYanBaoVarsClient(byte dwType, ushort yuyanbao, string[] varvalue)
    {
        if (dwType > 13)
            return;
        if (yuyanbao == 757 && !GamePrefs.IsBagTip.IsOn)
        {
            return;//背包提示关闭时不播报
        }
        // Codes 15200 through 15203, 15206 and 15207 are dropped while the IsFriendOnline toggle
        // is off.
        if (((yuyanbao > 15199 && yuyanbao < 15204) || yuyanbao == 15206 || yuyanbao == 15207) && !GamePrefs.IsFriendOnline.IsOn)
            return;
        // There is no return after ForceQuit, so code 1000 is still formatted and added to chat
        // below.
        if (yuyanbao == 1000)
            GlobalBehaviour.GetInstance.ForceQuit();
        if (yuyanbao == 15200 || yuyanbao == 15201)//好友上线下线
        {
            // For 15200 and 15201 the first argument is replaced by GetRelationRemark's result
            // before the template is filled. An empty argument array skips this step.
            if (varvalue.Length != 0)
                varvalue[0] = GetRelationRemark(0, varvalue[0]);
        }
        else if (yuyanbao == 15163)
        {//组队请求
            // Stores the current timestamp in pipeiStartSec when code 15163 arrives.
            this.pipeiStartSec = CGameTime.Instance.GetTimestamp();
        }
        // Looks up the template text for the code and substitutes varvalue into it.
        string info = CUtility.GetYuyanBaoDesc(CTableManagerSys.GetYuyanbaoDes(yuyanbao), varvalue);
        // Code 370 shows a choice prompt instead of a chat line. Its Yes option sends SendTaskQL
        // only when XianBi is at least 5000. Otherwise it turns off the prompt's auto-speak and
        // speaks a shortage notice.
        if (yuyanbao == 370)
        {
            var temp = UIBase.CreateMakeSelect(info + "，是否花费5000仙币传送", info + ",Do you want to spend 5000 golds to get there");
            temp.AddOption("确定", "Yes,go ahead", () =>
            {
                if (XianBi >= 5000)
                    SendTaskQL(50000, 5000001, 8, 0);
                else
                {
                    temp.IsAutoSpeak = false;
                    GlobalBehaviour.GetInstance.PlayTts("仙币不足", "You lack XianBi");
                }
            });
        }
        else if (yuyanbao == 852 || yuyanbao == 827 || yuyanbao == 905)
        {
            // Code 827 passes 5 and codes 852 and 905 pass 10. varvalue[0] must parse as a float,
            // because it is handed to PlayAudio as well.
            float lv = yuyanbao == 827 ? 5f : 10f;
            AudioManager.GetInstance.PlayAudio("Sound/Tips/boxslider", AudioManager.AudioType.twonormal, RoleController.GetInstance.transform, (uint)yuyanbao, lv, float.Parse(varvalue[0]));
            // On map 58 only the sound plays, and no chat line is added.
            if (GetMapID != 58)
                AddChatToList(dwType, new ChatDataBuff(info), false, yuyanbao == 101, 0, yuyanbao);
        }
        else if (yuyanbao == 15200 || yuyanbao == 15201 || yuyanbao == 77)
        {
            // These codes go to the client log with autoPlay, so they are spoken whatever the
            // IsRecordTip toggle says.
            AddClientLog(info, true);
        }
        else
        {
            // Codes 63110 to 63114 map to Sound/Wish files 6856 to 6860. For example, 63112 gives
            // 63112-63110+6856 = 6858. The message is still added to chat afterward.
            if (yuyanbao >= 63110 && yuyanbao <= 63114)
            {
                AudioManager.GetInstance.PlayAudio("Sound/Wish/" + (yuyanbao - 63110 + 6856).ToString());
            }
            // Passes isForce as true only for code 101, which lets the message through while
            // guiding.
            AddChatToList(dwType, new ChatDataBuff(info), false, yuyanbao == 101, 0, yuyanbao);
        }
    }

    /// <summary>
    /// Builds the display string for a chat entry. It starts with a channel prefix, then adds the
    /// speaker's name, then wording that depends on linkType. Along the way it may rewrite
    /// cdb.names, cdb.voicechat and cdb.chatStr. Type 6 has its own branch and returns early.
    /// </summary>
    private string GetChatInfo(byte type, ChatDataBuff cdb, byte sysType)
    {
        // Every branch below works on this filtered text, not on the raw chatStr.
        string text = CTableManagerSys.FilterInfo(cdb.chatStr);
        bool isEnglish = GlobalBehaviour.GetInstance.UseEnglish;
        string info = string.Empty;
        // Pop messages get no prefix. Other types use common text 10124+type, so type 3 reads
        // entry 10127.
        if (type != (byte)ChatClientCmd.enumChatType.CHAT_TYPE_POP)
            info = CUtility.GetCommon(10124 + type);
        if (type == 6)
        {
            // linkType 11 carries card-style messages. linkData picks the sentence, the body
            // follows it, and the body is copied into voicechat so later translation and speech
            // use only the message body.
            if (cdb.linkType == 11)
            {
                if (cdb.linkData == 872 || cdb.linkData == 879)/*放孔明灯*/
                    info += cdb.markName + (isEnglish ? " released a Kongming lantern, which said:" : "放飞了一个孔明灯，上面写道：");
                else if (cdb.linkData == 875 || cdb.linkData == 874)/*帮派成员赠送鲜花和爱心卡片*/
                    info += (isEnglish ? "" : "唯愿花常开，人常在，一生知己，永不相负，") + cdb.markName + (isEnglish ? " sent out a gang gift card, which said:" : "对帮派所有成员赠送出一份精美礼盒，并写道：");
                else if (cdb.linkData == 0)
                    info += cdb.markName + (isEnglish ? " plays the zither pleasantly and said:" : "弹起古筝来余音绕梁，说道：");
                else
                    info += cdb.markName + (isEnglish ? " sent out a greeting card, which said:" : "发出了一张祝福卡，上面写道：");
                info += text;
                cdb.voicechat = text;
            }
            else if (cdb.linkType == 16)
            {
                info += isEnglish ? " Notice Task" : "布告任务，点击查看";
            }
            else if (cdb.userId == 0)
            {
                // System lines (userId 0) hold language variants separated by '★'. English takes
                // the last part and other languages take the first. A string with no '★' gives
                // itself in both cases.
                var ss = cdb.chatStr.Split('★');
                if (isEnglish)
                    info += ss[ss.Length - 1];
                else
                    info += ss[0];
            }
            else
            {
                // Any other type-6 message from a player gets only the prefix, and its user id is
                // logged as an error.
                Debug.LogError(cdb.userId);
            }
            return info;
        }

        // System messages have no speaker name. Clearing names here also makes the default branch
        // below append the text without "said".
        if (cdb.userId == 0)
        {
            cdb.names = null;
        }
        else if (cdb.names != null)
        {
            // For sysType 13 the name shown is the relation remark, not markName.
            if (sysType == 13)
                info += GetRelationRemark(0, cdb.names);
            else
                info += cdb.markName;
        }
        ChatClientCmd.eChatLinkType cType = (ChatClientCmd.eChatLinkType)cdb.linkType;
        switch (cType)
        {
            case ChatClientCmd.eChatLinkType.VOICE:
                info += isEnglish ? " sent a voice message" : "发送了一条语音消息";
                break;
            case ChatClientCmd.eChatLinkType.HONGBAO:
                info += isEnglish ? " sent a red envelope" : "发送了一个红包";
                break;
            case ChatClientCmd.eChatLinkType.HONGBAO_ITEM:
                info += isEnglish ? " invites everyone to eat watermelons" : "请大家吃西瓜";
                break;
            case ChatClientCmd.eChatLinkType.OBJECT:
            case ChatClientCmd.eChatLinkType.PET:
            case ChatClientCmd.eChatLinkType.TITLE:
            case ChatClientCmd.eChatLinkType.ACHIEVEMENT:
            case ChatClientCmd.eChatLinkType.POSITION:
            case ChatClientCmd.eChatLinkType.ATTR:
            case ChatClientCmd.eChatLinkType.MONEY:
            case ChatClientCmd.eChatLinkType.MOUNT:
            case ChatClientCmd.eChatLinkType.ASTROLABE:
            case ChatClientCmd.eChatLinkType.JINGMAI:
            case ChatClientCmd.eChatLinkType.DRAGON:
            case ChatClientCmd.eChatLinkType.ACUPOINT:
            case ChatClientCmd.eChatLinkType.ARTIFACT:
            case ChatClientCmd.eChatLinkType.SKILL:
            case ChatClientCmd.eChatLinkType.LEGEND_ROOM:
            case ChatClientCmd.eChatLinkType.HEROS:
            case ChatClientCmd.eChatLinkType.SHENGXIAO:
            case ChatClientCmd.eChatLinkType.BAGPACK:
            case ChatClientCmd.eChatLinkType.GUAXIANG:
            case ChatClientCmd.eChatLinkType.HOME_BAG:
            case ChatClientCmd.eChatLinkType.WEISHI:
                // Each of these link kinds shows the same "said, [Link]" wording followed by the
                // filtered text.
                info = info + (isEnglish ? " said, [Link]" : "说，[链接]") + text;
                break;
            case ChatClientCmd.eChatLinkType.QUEST:
                // The upper 16 bits of linkData are checked with IsNoticeTask. For a notice task,
                // chatStr is split at its first ';'. For example, "A;B" puts "A" in voicechat and
                // "B" in chatStr. Without a ';' a finished or given-up note is appended instead.
                if (IsNoticeTask(cdb.linkData >> 16))
                {
                    int pos = cdb.chatStr.IndexOf(';');
                    if (pos < 0)
                    {
                        if (GlobalBehaviour.GetInstance.UseEnglish)
                            cdb.chatStr = text + ", finished or gived up";
                        else
                            cdb.chatStr = text + "，已完成或放弃";
                    }
                    else
                    {
                        cdb.voicechat = text.Substring(0, pos);
                        cdb.chatStr = text.Substring(pos + 1);
                    }
                    // Makes the displayed link text follow the rewritten chatStr.
                    text = cdb.chatStr;
                }
                info = info + (isEnglish ? " said, [Link]" : "说，[链接]") + text;
                break;
            case ChatClientCmd.eChatLinkType.JoinTeam:
                // The first character of the text is the member count and the rest is an optional
                // comment. For example, "3hi" shows 3 members with the comment hi. Empty text
                // leaves both parts null, so neither is shown.
                string str1 = null;
                string str2 = null;
                if (text.Length > 0)
                {
                    str1 = text.Substring(0, 1);
                }

                if (text.Length > 1)
                {
                    str2 = text.Remove(0, 1);
                }
                // TeamStr receives only the low 16 bits of linkData.
                if (GlobalBehaviour.GetInstance.UseEnglish)
                    info += string.Format("'s team, {0}, {1} members{2}, click to apply", TeamLayer.TeamStr((ushort)cdb.linkData), str1, str2 == null ? null : ", comment: " + str2);
                else
                    info += string.Format("的队伍，{0}，{1}人{2}，点击申请加入", TeamLayer.TeamStr((ushort)cdb.linkData), str1, str2 == null ? null : "，附言：" + str2);
                break;
            case ChatClientCmd.eChatLinkType.HONGBAO2:
                // Both red envelope kinds use the same English wording, while the Chinese wording
                // names each kind.
                info += isEnglish ? string.Format(" sent a red envelope {0}", text) : string.Format("发送了一个口令红包，红包口令{0}", text);
                break;
            case ChatClientCmd.eChatLinkType.HONGBAO3:
                info += isEnglish ? string.Format(" sent a red envelope {0}", text) : string.Format("发送了一个成语接龙红包，成语口令{0}", text);
                break;
            default:
                // System lines pick their language variant with the same '★' rule as the type-6
                // branch.
                if (cdb.userId == 0)
                {
                    var ss = text.Split('★');
                    if (isEnglish)
                        text = ss[ss.Length - 1];
                    else
                        text = ss[0];
                }
                // Friend messages always get the "said" wording. Other channels show the bare text
                // when no speaker name is set.
                if (type == (byte)ChatClientCmd.enumChatType.CHAT_TYPE_FRIEND)
                    info = info + (isEnglish ? " said, " : "说，") + text;
                else if (string.IsNullOrEmpty(cdb.names))
                    info += text;
                else
                    info = info + (isEnglish ? " said, " : "说，") + text;
                break;
        }
        return info;
    }

    /// <summary>
    /// Withdraws a message. Friend messages are looked up in the sender's private conversation, and
    /// other channels in their allChatDic list. A match needs the same sender id and a send time,
    /// in seconds, equal to cmd.linkData. When nothing matches, nothing changes.
    /// </summary>
    public void CancelChatMessage(ChatClientCmd.stChannelChatClientCmd cmd)
    {
        ChatDataBuff target = null;
        if (cmd.dwType == (uint)ChatClientCmd.enumChatType.CHAT_TYPE_FRIEND)
        {
            var info = privateChatList.Find(x => x.dwID == cmd.dwFromID);
            if (info != null)
                target = info.chatStrList.Find(x => cmd.dwFromID == x.userId && CGameTime.GetSecondByDateTime(x.time) == cmd.linkData);
        }
        else if (allChatDic.ContainsKey((byte)cmd.dwType))
            target = this.allChatDic[(byte)cmd.dwType].Find(x => cmd.dwFromID == x.userId && CGameTime.GetSecondByDateTime(x.time) == cmd.linkData);

        if (target != null)
        {
            if (GlobalBehaviour.GetInstance.UseEnglish)
                target.chatStr = target.markName + " withdrew a message";
            else
                target.chatStr = target.markName + "撤回了一条消息";
            // Voice files are named by the MD5 of voicechat, so this stops the withdrawn message's
            // audio if it is playing.
            RoleController.GetInstance.StopPlayVoiceFile(RoleController.GameVoiceDir + GlobalMethod.GetMD5WithString(target.voicechat) + ".dat");
            // Turning the entry into a Text link with linkData 1 means PlayChatLink no longer
            // translates or speaks it. Its Text case acts only on 0 or uint.MaxValue.
            target.linkType = (byte)ChatClientCmd.eChatLinkType.Text;
            target.linkData = 1;
        }
    }

    /// <summary>
    /// Entry point for every chat line. It filters by relation and camp, remaps channel 10, and
    /// formats the text with GetChatInfo. Friend messages go to private chat and other channels to
    /// allChatDic with a size limit. Tones and speech are then chosen per channel unless guiding is
    /// active without isForce. allType values of 13 or more are neither stored nor voiced.
    /// </summary>
    public void AddChatToList(byte chattype, ChatDataBuff cdb, bool withoutTips = false, bool isForce = false, byte sysType = 0, ushort yuyanbao = 0)
    {
        // Messages from players on the bad relation list are dropped before any processing. System
        // messages (userId 0) are never checked.
        if (cdb.userId != 0 && IsRelation(cdb.names, RelationClientCmd.eRELATION_TYPE.RELATION_TYPE_BAD))
            return;
        if (chattype == (byte)ChatClientCmd.enumChatType.CHAT_TYPE_CAMP)
        {
            // Camp chat is kept only inside IsInGhost when RoleInfo.campID equals sysType, and is
            // then treated as channel 3.
            if (IsInGhost && RoleInfo.campID == sysType)
                chattype = 3;
            else
                return;
        }
        byte allType = chattype;
        // Channel 10 is stored under channel 2. A missing name is filled from the NPC table. A
        // nonzero linkData replaces the text with that Voice record's content.
        if (chattype == 10)
        {//从NPC和怪物上传入
            allType = 2;
            if (cdb.userId > 0 && string.IsNullOrEmpty(cdb.names))
            {
                NpcBase npcBase = CTableManagerSys.GetNpcBase(cdb.userId);
                if (npcBase != null)
                    cdb.names = npcBase.strName;
            }
            if (cdb.linkData > 0)
            {
                cdb.chatStr = CTableManagerSys.GetInstance.GetRecord<Voice>(cdb.linkData).content;
            }
        }
        if (allType < 13)
        {
            // The raw text is saved in voicechat before chatStr is overwritten with the display
            // string. For voice links this is the record key that PlayChatLink downloads.
            if (cdb.linkType == (byte)ChatClientCmd.eChatLinkType.Text || cdb.linkType == (byte)ChatClientCmd.eChatLinkType.VOICE)
            {
                cdb.voicechat = cdb.chatStr;
            }
            cdb.chatStr = GetInstance.GetChatInfo(allType, cdb, sysType);
            if (allType == (byte)ChatClientCmd.enumChatType.CHAT_TYPE_FRIEND)
            {
                // With MaskPrivate on, private messages from anyone who is not a friend are
                // discarded before they are stored.
                if (GamePrefs.GetToggleValue("MaskPrivate", false) && !IsRelation(cdb.names, RelationClientCmd.eRELATION_TYPE.RELATION_TYPE_FRIEND))
                    return;
                GetPriInfo(cdb.userId, cdb.names, cdb);
                // While guiding, the message is already stored but stays silent unless isForce is
                // set.
                if (GlobalBehaviour.GetInstance.IsGuiding && !isForce)
                    return;
                if (GamePrefs.GetToggleValue("PrivateTip", true))
                    AudioManager.GetInstance.PlayAudio("Sound/Tips/msgPrivate");
                if (cdb.linkType == (byte)ChatClientCmd.eChatLinkType.VOICE)
                {
                    // Voice messages play automatically only when curRealVoiceType is 0.
                    if (GamePrefs.GetToggleValue("IsPrivateSpeak", true) && GlobalBehaviour.GetInstance.curRealVoiceType == 0)
                        PlayChatLink(cdb);
                }
                else
                {
                    if (GamePrefs.GetToggleValue("PrivateSpeak", true))
                        PlayChatMsg(cdb.chatStr);
                }
            }
            else
            {
                if (allChatDic.ContainsKey(allType))
                {
                    // Trims from the oldest end until the count is below MsgRecordCount, then
                    // inserts, so the list holds at most MsgRecordCount entries. For example, with
                    // a limit of 50 and 50 stored, one is removed and the new one makes 50. The
                    // Count > 0 guard ends the loop if the limit is 0 or less.
                    if (allChatDic[allType].Count >= GamePrefs.MsgRecordCount.Value)
                    {
                        while (allChatDic[allType].Count > 0 && allChatDic[allType].Count >= GamePrefs.MsgRecordCount.Value)
                        {
                            allChatDic[allType].RemoveAt(allChatDic[allType].Count - 1);
                        }
                    }
                    allChatDic[allType].Insert(0, cdb);
                }
                else
                {
                    // The first message on a channel creates that channel's list.
                    List<ChatDataBuff> temp = new List<ChatDataBuff>();
                    temp.Insert(0, cdb);
                    allChatDic.Add(allType, temp);
                }
                if (GlobalBehaviour.GetInstance.IsGuiding && !isForce)
                    return;
                // This switches on chattype, not allType. A camp message already reads 3, but a
                // channel-10 message is still 10 here even though it was stored under 2.
                switch ((ChatClientCmd.enumChatType)chattype)
                {
                    case ChatClientCmd.enumChatType.CHAT_TYPE_NINE:
                        if (GamePrefs.GetToggleValue("MapTip", true))
                            AudioManager.GetInstance.PlayAudio("Sound/Tips/msgMap");
                        if (cdb.linkType == (byte)ChatClientCmd.eChatLinkType.VOICE)
                        {
                            if (GamePrefs.GetToggleValue("IsMapSpeak", true) && GlobalBehaviour.GetInstance.curRealVoiceType == 0 && !RoleController.GetInstance.isRecording)
                            {
                                PlayChatMsg("附近语音", "Nearby voice");
                                PlayChatLink(cdb);
                            }
                        }
                        else if (GamePrefs.GetToggleValue("MapSpeak", true))
                            PlayChatMsg(cdb.chatStr);
                        // This is set after storing, on the same object, so the stored entry keeps
                        // uint.MaxValue. PlayChatLink's Text case treats that value like 0.
                        if (sysType == 13)//红尘广播
                            cdb.linkData = uint.MaxValue;
                        break;
                    case ChatClientCmd.enumChatType.CHAT_TYPE_TEAM:
                        if (!withoutTips && GamePrefs.GetToggleValue("TeamTip", true))
                            AudioManager.GetInstance.PlayAudio("Sound/Tips/msgTeam");
                        if (cdb.linkType == (byte)ChatClientCmd.eChatLinkType.VOICE)
                        {
                            if (GamePrefs.GetToggleValue("IsTeamSpeak", true) && GlobalBehaviour.GetInstance.curRealVoiceType == 0 && !RoleController.GetInstance.isRecording)
                            {
                                PlayChatMsg("队伍语音", "Team voice");
                                PlayChatLink(cdb);
                            }
                        }
                        else if (!withoutTips && GamePrefs.GetToggleValue("TeamSpeak", true))
                            PlayChatMsg(cdb.chatStr);
                        break;
                    case ChatClientCmd.enumChatType.CHAT_TYPE_SYSTEM:
                    case ChatClientCmd.enumChatType.CHAT_TYPE_GM:
                        // In a MOBA match with MaskBroadcast on, codes 62002 and 62005 get neither
                        // tone nor speech. The wish sound below still plays.
                        bool maskBroadcast = IsInMoba() && GamePrefs.GetToggleValue("MaskBroadcast", false) && (yuyanbao == 62002 || yuyanbao == 62005);
                        if (!maskBroadcast)
                        {
                            if (!withoutTips)
                                AudioManager.GetInstance.PlayAudio("Sound/Tips/broad");
                            PlayChatMsg(cdb.chatStr);
                        }
                        // Wish messages pause background music while a wish sound plays and resume
                        // it in the completion callback. Ids 874, 875 and 879 share 872's sounds.
                        // Random.Range(1, 3) picks suffix _1 or _2.
                        if (cdb.linkType == (byte)ChatClientCmd.eChatLinkType.WISH && cdb.linkData > 0)
                        {
                            AudioManager.GetInstance.PauseBgMusic(true);
                            string info = cdb.linkData.ToString();
                            if (cdb.linkData == 875 || cdb.linkData == 874 || cdb.linkData == 879) info = "872";
                            if (info == "872") info = info + "_" + UnityEngine.Random.Range(1, 3);
                            AudioManager.GetInstance.PlayAudio("Sound/Wish/" + info, AudioManager.AudioType.twonormal, null, 0, (bool value) =>
                                {
                                    AudioManager.GetInstance.PlayBgMusic(true);
                                });
                        }
                        break;
                    case ChatClientCmd.enumChatType.CHAT_TYPE_UNION:
                        if (GamePrefs.GetToggleValue("GangTip", true) || isForce)
                            AudioManager.GetInstance.PlayAudio("Sound/Tips/msgGang");
                        if (cdb.linkType == (byte)ChatClientCmd.eChatLinkType.VOICE)
                        {
                            if (GamePrefs.GetToggleValue("IsGangSpeak", true) && GlobalBehaviour.GetInstance.curRealVoiceType == 0 && !RoleController.GetInstance.isRecording)
                            {
                                PlayChatMsg("帮派语音", "Gang voice");
                                PlayChatLink(cdb);
                            }
                        }
                        else if ((GamePrefs.GetToggleValue("GangSpeak", true) || isForce) || cdb.linkType == (byte)ChatClientCmd.eChatLinkType.INERTER)
                            PlayChatMsg(cdb.chatStr);
                        if (cdb.linkType == (byte)ChatClientCmd.eChatLinkType.HONGBAO
                            || cdb.linkType == (byte)ChatClientCmd.eChatLinkType.HONGBAO_ITEM
                            || cdb.linkType == (byte)ChatClientCmd.eChatLinkType.JoinTeam)
                        {
                            // The sound is chosen from the upper 16 bits of linkData. Ids 881 to
                            // 884 have their own files, and any other id uses the generic tone.
                            uint hbid = (uint)cdb.linkData >> 16;
                            if (hbid >= 881 && hbid <= 884)
                            {
                                AudioManager.GetInstance.PlayAudio("Sound/UseProp/" + hbid);
                            }
                            else
                                AudioManager.GetInstance.PlayAudio("Sound/Tips/Hongbao");
                        }
                        break;
                    case ChatClientCmd.enumChatType.CHAT_TYPE_WORLD:
                        if (GamePrefs.GetToggleValue("WorldTip", true))
                            AudioManager.GetInstance.PlayAudio("Sound/Tips/msg");
                        if (cdb.linkType == (byte)ChatClientCmd.eChatLinkType.VOICE)
                        {
                            if (GamePrefs.GetToggleValue("IsWorldSpeak", false) && GlobalBehaviour.GetInstance.curRealVoiceType == 0 && !RoleController.GetInstance.isRecording)
                            {
                                PlayChatMsg("世界语音", "World voice");
                                PlayChatLink(cdb);
                            }
                        }
                        else if (GamePrefs.GetToggleValue("WorldSpeak", false))
                            PlayChatMsg(cdb.chatStr);

                        if (cdb.linkType == (byte)ChatClientCmd.eChatLinkType.HONGBAO)
                        {
                            uint hbid = (uint)cdb.linkData >> 16;
                            if (hbid >= 881 && hbid <= 884)
                            {
                                AudioManager.GetInstance.PlayAudio("Sound/UseProp/" + hbid);
                            }
                            else
                            {
                                // Envelopes sent by the system (userId 0) use a different tone
                                // from player envelopes.
                                if (cdb.userId == 0)
                                    AudioManager.GetInstance.PlayAudio("Sound/Tips/Hongbao2");
                                else
                                    AudioManager.GetInstance.PlayAudio("Sound/Tips/Hongbao");
                            }
                        }
                        break;
                    case ChatClientCmd.enumChatType.CHAT_TYPE_NPC:
                        // An NPC line with a voice id plays that voice instead of speaking its
                        // text. The speaker is searched among monsters first, then NPCs, by
                        // dataId. Without a match, the voice plays one unit in front of the
                        // player. Any audio keyed by the same userId is stopped first.
                        if (cdb.linkData != 0)
                        {
                            Transform parent =null;

                            foreach (var item in NpcController.monsterDict)
                            {
                                if (item.Value.dataId == cdb.userId)
                                {
                                    parent = item.Value.transform;
                                    break;
                                }
                            }
                            if (parent == null)
                            {
                                foreach (var item in NpcController.npcDict)
                                {
                                    if (item.Value.dataId == cdb.userId)
                                    {
                                        parent = item.Value.transform;
                                        break;
                                    }
                                }
                            }
                            AudioManager.GetInstance.StopAudio(cdb.userId);
                            if (parent != null)
                            {
                                AudioManager.GetInstance.PlayAudioByVoiceId(cdb.linkData, parent.position, cdb.userId);
                            }
                            else
                            {
                                AudioManager.GetInstance.PlayAudioByVoiceId(cdb.linkData, RoleController.GetInstance.transform.position + RoleController.GetInstance.transform.forward, cdb.userId);
                            }
                            return;
                        }
                        // With no voice id, the NPC text is spoken like any other message.
                        PlayChatMsg(cdb.chatStr);
                        break;
                    case ChatClientCmd.enumChatType.CHAT_TYPE_POP:
                        PlayChatMsg(cdb.chatStr);
                        break;
                }
            }
        }
    }

    private void PlayChatMsg(string cn, string en)
    {
        if (GlobalBehaviour.GetInstance.UseEnglish)
            PlayChatMsg(en);
        else
            PlayChatMsg(cn);
    }

    /// <summary>
    /// In story mode, speech is queued instead of played, so it does not cut across the story
    /// audio.
    /// </summary>
    private void PlayChatMsg(string msg)
    {
        if (AudioManager.GetInstance.StoryMode)
        {
            msgWaitList.Add(msg);
        }
        else
        {
            GlobalBehaviour.GetInstance.PlayMsgTts(msg);
        }
    }

    /// <summary>
    /// Speaks the queued messages in arrival order and then empties the queue. Until this runs,
    /// story-mode messages stay unspoken.
    /// </summary>
    public void PlayMsgWaitList()
    {
        foreach (var item in msgWaitList)
        {
            GlobalBehaviour.GetInstance.PlayMsgTts(item);
        }
        msgWaitList.Clear();
    }
    /// <summary>
    /// Carries out a chat entry's link according to its linkType. Depending on the kind, it speaks
    /// or fetches a translation, downloads a voice record, asks the server for details, opens quest
    /// details, navigates, joins a team or room, or claims a red envelope. Item-style, quest and
    /// title links expire 30 minutes after the message time, measured by server time.
    /// </summary>
    public void PlayChatLink(ChatDataBuff curchat)
    {
        ChatClientCmd.eChatLinkType linkType = (ChatClientCmd.eChatLinkType)curchat.linkType;
        switch (linkType)
        {
            case ChatClientCmd.eChatLinkType.Text:
                // The first call only requests a translation of voicechat and caches it in
                // translate. A later call speaks the cached text.
                if (curchat.linkData == 0 || curchat.linkData == uint.MaxValue)
                {
                    if (!string.IsNullOrEmpty(curchat.translate))
                        GlobalBehaviour.GetInstance.PlayMsgTts(curchat.translate);
                    else
                        GlobalBehaviour.GetInstance.Translate(curchat.voicechat, (text) =>
                        {
                            curchat.translate = text;
                        });
                }
                break;
            case ChatClientCmd.eChatLinkType.WISH:
                if (!string.IsNullOrEmpty(curchat.translate))
                    GlobalBehaviour.GetInstance.PlayMsgTts(curchat.translate);
                else
                    GlobalBehaviour.GetInstance.Translate(curchat.voicechat, (text) =>
                    {
                        curchat.translate = text;
                    });
                break;
            case ChatClientCmd.eChatLinkType.VOICE:
                RoleController.GetInstance.VoiceDownloadRecord(curchat.voicechat);
                break;
            case ChatClientCmd.eChatLinkType.OBJECT:
            case ChatClientCmd.eChatLinkType.PET:
            case ChatClientCmd.eChatLinkType.ATTR:
            case ChatClientCmd.eChatLinkType.MONEY:
            case ChatClientCmd.eChatLinkType.MOUNT:
            case ChatClientCmd.eChatLinkType.ASTROLABE:
            case ChatClientCmd.eChatLinkType.JINGMAI:
            case ChatClientCmd.eChatLinkType.DRAGON:
            case ChatClientCmd.eChatLinkType.ACUPOINT:
            case ChatClientCmd.eChatLinkType.ARTIFACT:
            case ChatClientCmd.eChatLinkType.SKILL:
            case ChatClientCmd.eChatLinkType.HEROS:
            case ChatClientCmd.eChatLinkType.SHENGXIAO:
            case ChatClientCmd.eChatLinkType.BAGPACK:
            case ChatClientCmd.eChatLinkType.GUAXIANG:
            case ChatClientCmd.eChatLinkType.HOME_BAG:
            case ChatClientCmd.eChatLinkType.WEISHI:
                // The link expires once server time passes the message time plus 30 minutes.
                // Otherwise the server is asked for the linked data using the sender, link kind
                // and linkData.
                if (CGameTime.Instance.GetServerDateTime() > curchat.time.AddMinutes(30))
                {
                    GlobalBehaviour.GetInstance.PlayTts("链接已失效", "The link has expired");
                    break;
                }
                ChatClientCmd.stGetChatDataInfoClientCmd cmd4 = new ChatClientCmd.stGetChatDataInfoClientCmd();
                cmd4.userTempID = curchat.userId;
                cmd4.linkType = curchat.linkType;
                cmd4.linkData = curchat.linkData;
                NetClient.ClientSendCommand(cmd4);
                break;
            case ChatClientCmd.eChatLinkType.QUEST:
                if (CGameTime.Instance.GetServerDateTime() > curchat.time.AddMinutes(30))
                {
                    GlobalBehaviour.GetInstance.PlayTts("链接已失效", "The link has expired");
                    break;
                }
                // For notice tasks, voicechat holds the part before ';' that GetChatInfo split
                // off.
                GlobalBehaviour.GetInstance.LoadUI<ObjectDetailLayer>().SetQuest(curchat.voicechat, curchat.linkData);
                break;
            case ChatClientCmd.eChatLinkType.POSITION:
                if (!NavgationLayer.CanNaviate())
                {
                    GlobalBehaviour.GetInstance.PlayTts("无法导航", "No navigation");
                    break;
                }
                RoleController.GetInstance.StopAutomove(false);
                // Decodes a map position from linkData with integer arithmetic: y = 60 -
                // linkData/12000000, x = (linkData%12000000)/3000, z = linkData%3000. For example,
                // 24006002 gives y 58, x 2 and z 2.
                RoleController.GetInstance.AutoMove(new Vector3(curchat.linkData % 12000000 / 3000, 60 - (int)curchat.linkData / 12000000, curchat.linkData % 3000), null, 0, 1.6f);
                break;
            case ChatClientCmd.eChatLinkType.JoinTeam:
                ApplyJionTeam(curchat.names);
                break;
            case ChatClientCmd.eChatLinkType.HONGBAO:
            case ChatClientCmd.eChatLinkType.HONGBAO_ITEM:
                // Red envelopes cannot be claimed while IsCrossServer(true) reports cross-server
                // play.
                if (IsCrossServer(true))
                    return;
                ChatClientCmd.stHongBaoGetClientCmd cmd5 = new ChatClientCmd.stHongBaoGetClientCmd();
                // The claim uses the low 16 bits of linkData, while the tones in AddChatToList use
                // the high 16 bits.
                cmd5.hongBaoID = (uint)curchat.linkData & 0xFFFF;
                cmd5.action = (byte)ChatClientCmd.eChatLinkHongbao.Get;
                NetClient.ClientSendCommand(cmd5);
                break;
            case ChatClientCmd.eChatLinkType.TITLE:
                if (CGameTime.Instance.GetServerDateTime() > curchat.time.AddMinutes(30))
                {
                    GlobalBehaviour.GetInstance.PlayTts("链接已失效", "The link has expired");
                    break;
                }
                // The title record's description is spoken for both languages.
                TitleTable table = CTableManagerSys.GetInstance.GetRecord<TitleTable>(curchat.linkData);
                GlobalBehaviour.GetInstance.PlayTts(table.des, table.des);
                break;
            case ChatClientCmd.eChatLinkType.NOTICE:
                NetClient.ClientSendCommand(new ChatClientCmd.stNoticeTaskList());
                break;
            case ChatClientCmd.eChatLinkType.LEGEND_ROOM:
                // linkData holds the room id shifted left by one, with the lowest bit as the
                // boolean argument. For example, 7 joins room 3 with true.
                CardKillMain.JoinRoomReq(curchat.linkData >> 1, (curchat.linkData & 1) != 0);
                break;
        }
    }

    /// <summary>
    /// 发送按钮调用，检查聊天是否OK
    /// </summary>
    /// <returns></returns>
    public bool CheckChatOk(ChatClientCmd.enumChatType mType)
    {
        // Checked before any channel rule, so every channel needs the chat function to be open.
        // Union chat needs HaveMyUnion. Team chat needs a nonzero teamId unless IsInGhost. The
        // system channel is always refused, and other channels pass.
        if (!IsFuncOpen(MapDataClientCmd.eFuncOpen.ePlatForm_chat))
        {
            GlobalBehaviour.GetInstance.PlayMsgTts("等级不足6级，不能聊天", "Sending failed, Your level is lower than 6", null, false);
            return false;
        }
        if (mType == ChatClientCmd.enumChatType.CHAT_TYPE_UNION)
        {
            if (!HaveMyUnion(""))
                return false;
        }
        else if (mType == ChatClientCmd.enumChatType.CHAT_TYPE_TEAM)
        {
            if (teamId == 0 && !IsInGhost)
            {
                GlobalBehaviour.GetInstance.PlayTts("你不在队伍中", "You are not in a team");
                return false;
            }
        }
        else if (mType == ChatClientCmd.enumChatType.CHAT_TYPE_SYSTEM)
        {
            GlobalBehaviour.GetInstance.PlayMsgTts("此频道不能聊天", "You can't send message in current channel");
            return false;
        }
        return true;
    }
}
