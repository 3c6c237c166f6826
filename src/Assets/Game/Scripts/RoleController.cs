/*
 * Runs the role's chat and voice features. It steps through private and channel chat history,
 * speaking each entry through TTS and playing edge sounds at the ends. It checks a channel before
 * opening text input, builds a channel chat command from the typed text and sends it, then stores
 * private messages in local history. It also picks an NPC to talk to, records, uploads, downloads
 * and queues voice messages through GME push-to-talk, and enters or leaves team and gang real-time
 * voice rooms. The shared state is curChat and curChatIndex for browsing, playVoiceList (its head
 * is the file playing), isRecording and recordSeq for recording, and curRealVoiceType and
 * readyToJoinVoice for room switching.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;

/// <summary>
/// 角色控制
/// </summary>
public partial class RoleController : FightRole
{
    /// <summary>
    /// Moves the cursor one entry back in the selected private contact's history, or to the first
    /// entry when isMost is set, then speaks the entry with its time. With no contact or an empty
    /// history, the cursor is reset to 0 and an empty notice is spoken.
    /// </summary>
    private void LeftInPrivateChatList(bool isMost = false)
    {
        AudioManager.GetInstance.PlayAudio("Sound/System/left_select");
        if (curName == null || curName.chatStrList == null || curName.chatStrList.Count == 0)
        {
            curChatIndex = 0;
            AudioManager.GetInstance.PlayAudio("Sound/System/edge");
            GlobalBehaviour.GetInstance.PlayTts("聊天记录为空", "Chat data is empty");
            return;
        }
        if (isMost)
        {
            curChatIndex = 0;
            AudioManager.GetInstance.PlayAudio("Sound/System/edge");
        }
        else
        {
            // The index is taken again from curChat's position because entries may have been added
            // since the last step. If curChat is not in this list, the stored index is used as it
            // is. Example: five entries with curChat at index 3 gives 3, then 2.
            if (curName.chatStrList.Contains(curChat))
            {
                curChatIndex = curName.chatStrList.IndexOf(curChat);
            }
            curChatIndex--;
            // Stepping back from the first entry gives -1, which is clamped to 0 with the edge
            // sound, so the first entry is spoken again.
            if (curChatIndex < 0)
            {
                curChatIndex = 0;
                AudioManager.GetInstance.PlayAudio("Sound/System/edge");
            }
            else if (curChatIndex >= curName.chatStrList.Count - 1)
            {
                // This covers a stored index that is past the end. For example, the list now holds
                // 3 entries, curChat is not in it, and the stale index 7 becomes 6, so it is
                // pulled back to 2, the last entry.
                curChatIndex = curName.chatStrList.Count - 1;
            }
        }
        // curChat is stored so the next step, in either direction, can find its position again.
        curChat = curName.chatStrList[curChatIndex];
        GlobalBehaviour.GetInstance.PlayTts(curChat.ChatStrWithTime);
    }

    /// <summary>
    /// Forward counterpart of LeftInPrivateChatList. It moves one entry on, or to the last entry
    /// when isMost is set, and uses the same empty-history handling.
    /// </summary>
    private void RightInPrivateChatList(bool isMost)
    {
        AudioManager.GetInstance.PlayAudio("Sound/System/right_select");
        if (curName == null || curName.chatStrList == null || curName.chatStrList.Count == 0)
        {
            curChatIndex = 0;
            AudioManager.GetInstance.PlayAudio("Sound/System/edge");
            GlobalBehaviour.GetInstance.PlayTts("聊天记录为空", "Chat data is empty");
            return;
        }
        if (isMost)
        {
            curChatIndex = curName.chatStrList.Count - 1;
            AudioManager.GetInstance.PlayAudio("Sound/System/edge");
        }
        else
        {
            if (curName.chatStrList.Contains(curChat))
            {
                curChatIndex = curName.chatStrList.IndexOf(curChat);
            }
            curChatIndex++;
            // Stepping past the end is clamped to the last entry with the edge sound. Example: 4
            // entries at index 3 gives 4, which becomes 3 again.
            if (curChatIndex >= curName.chatStrList.Count)
            {
                curChatIndex = curName.chatStrList.Count - 1;
                AudioManager.GetInstance.PlayAudio("Sound/System/edge");
            }
        }
        curChat = curName.chatStrList[curChatIndex];
        GlobalBehaviour.GetInstance.PlayTts(curChat.ChatStrWithTime);
    }

    /// <summary>
    /// Backward step through a shared channel's history, taken from GlobalData.allChatDic under the
    /// chat type cast to a byte. It shares curChat and curChatIndex with the private list methods,
    /// so after switching lists the position comes from the Contains lookup or else from the old
    /// index.
    /// </summary>
    private void CommonChatLeft(ChatClientCmd.enumChatType curChatType, bool isMost = false)
    {
        byte type = (byte)curChatType;
        // A missing channel key only plays the edge sound and speaks the empty tip. Unlike the
        // null or empty list branch below, it leaves curChatIndex as it was.
        if (GlobalData.GetInstance.allChatDic.Count == 0 || !GlobalData.GetInstance.allChatDic.ContainsKey(type))
        {
            AudioManager.GetInstance.PlayAudio("Sound/System/edge");
            GlobalBehaviour.GetInstance.PlayTts(EmptyChatTip(curChatType));
            return;
        }
        List<GlobalData.ChatDataBuff> chatStrParentList = GlobalData.GetInstance.allChatDic[type];
        if (chatStrParentList == null || chatStrParentList.Count == 0)
        {
            curChatIndex = 0;
            AudioManager.GetInstance.PlayAudio("Sound/System/edge");
            GlobalBehaviour.GetInstance.PlayTts(EmptyChatTip(curChatType));
            return;
        }

        if (isMost)
        {
            curChatIndex = 0;
            AudioManager.GetInstance.PlayAudio("Sound/System/edge");
        }
        else
        {
            if (chatStrParentList.Contains(curChat))
            {
                curChatIndex = chatStrParentList.IndexOf(curChat);
            }
            curChatIndex--;
            if (curChatIndex < 0)
            {
                curChatIndex = 0;
                AudioManager.GetInstance.PlayAudio("Sound/System/edge");
            }
            else if (curChatIndex >= chatStrParentList.Count - 1)
            {
                // Pulls an out-of-range stale index back to the last entry, as in the private list
                // method.
                curChatIndex = chatStrParentList.Count - 1;
            }
        }
        curChat = chatStrParentList[curChatIndex];
        GlobalBehaviour.GetInstance.PlayTts(curChat.ChatStrWithTime);
    }

    /// <summary>
    /// Forward counterpart of CommonChatLeft. It reads the same channel list and clamps at the last
    /// entry with the edge sound.
    /// </summary>
    private void CommonChatRight(ChatClientCmd.enumChatType curChatType, bool isMost = false)
    {
        byte type = (byte)curChatType;
        if (GlobalData.GetInstance.allChatDic.Count == 0 || !GlobalData.GetInstance.allChatDic.ContainsKey(type))
        {
            AudioManager.GetInstance.PlayAudio("Sound/System/edge");
            GlobalBehaviour.GetInstance.PlayTts(EmptyChatTip(curChatType));
            return;
        }
        List<GlobalData.ChatDataBuff> chatStrParentList = GlobalData.GetInstance.allChatDic[type];
        if (chatStrParentList == null || chatStrParentList.Count == 0)
        {
            curChatIndex = 0;
            AudioManager.GetInstance.PlayAudio("Sound/System/edge");
            GlobalBehaviour.GetInstance.PlayTts(EmptyChatTip(curChatType));
            return;
        }
        if (isMost)
        {
            curChatIndex = chatStrParentList.Count - 1;
            AudioManager.GetInstance.PlayAudio("Sound/System/edge");
        }
        else
        {
            if (chatStrParentList.Contains(curChat))
            {
                curChatIndex = chatStrParentList.IndexOf(curChat);
            }
            curChatIndex++;
            if (curChatIndex >= chatStrParentList.Count)
            {
                curChatIndex = chatStrParentList.Count - 1;
                AudioManager.GetInstance.PlayAudio("Sound/System/edge");
            }
        }
        curChat = chatStrParentList[curChatIndex];
        GlobalBehaviour.GetInstance.PlayTts(curChat.ChatStrWithTime);
    }

    /// <summary>
    /// The channel chosen for the voice message being recorded. StartRecordVoice sets it.
    /// </summary>
    private ChatClientCmd.enumChatType CurChatType
    {
        get;
        set;
    }

    /// <summary>
    /// Checks that the channel can be used and then opens a text input prompt. When the prompt is
    /// confirmed, the text goes to OnSendMessageCmd as a plain message with no link. Private chat
    /// needs a target name. Team chat needs a team id or the ghost state. Gang chat needs a union
    /// that does not forbid chat. Every channel must then pass CheckChatOk.
    /// </summary>
    public void ShowChatInput(ChatClientCmd.enumChatType mType, string nameInfo = null, byte infotype = 0)
    {
        if (mType == ChatClientCmd.enumChatType.CHAT_TYPE_PRIVATE)
        {
            if (string.IsNullOrEmpty(nameInfo))
            {
                GlobalBehaviour.GetInstance.PlayTts("请先选择私聊对象", "Please choose a private chat target");
                return;
            }
        }
        if (mType == ChatClientCmd.enumChatType.CHAT_TYPE_TEAM)
        {
            if (GlobalData.GetInstance.teamId == 0 && !GlobalData.GetInstance.IsInGhost)
            {
                GlobalBehaviour.GetInstance.PlayTts("你没有队伍，不能使用队伍聊天", "You don't have a team. You can't send team chat messages.");
                return;
            }
        }
        if (mType == ChatClientCmd.enumChatType.CHAT_TYPE_UNION)
        {
            if (!GlobalData.GetInstance.HaveMyUnion("，不能使用帮派聊天", ", you can't send gang chat messages."))
            {
                return;
            }
            if (GlobalData.GetInstance.ForbidUnionChat())
            {
                GlobalBehaviour.GetInstance.PlayTts(CTableManagerSys.GetYuyanbaoDes(15297));
                return;
            }
        }
        if (!GlobalData.GetInstance.CheckChatOk(mType))
        {
            return;
        }
        // A Chinese prompt and cancel message, followed by the English pair. Each prompt names the
        // channel, and the target too for private chat, through RegionTip.
        string[] strs = new string[]{
            RegionTip(false, mType, nameInfo) + ",请输入","取消发送",
            RegionTip(true, mType, nameInfo) + ", Input start","Input canceled"
        };
        // The delegate captures mType, nameInfo and infotype, so the typed text is sent to the
        // channel and target that were checked above.
        GlobalBehaviour.GetInstance.ShowInput(strs, delegate(string text)
        {
            this.OnSendMessageCmd(text, (byte)mType, nameInfo, 0, 0, infotype);
        }, 384);
    }

    /// <summary>
    /// 发送聊天信息
    /// </summary>
    /// <param name="msg"></param>
    /// <param name="mCurrentType"></param>
    public void OnSendMessageCmd(string msg, byte mCurrentType, string chatTarget, byte linktype, uint linkdata, byte infotype = 0)
    {
        // The filtered text is sent only for plain messages. Linked messages send the unfiltered
        // msg, as the branch below shows.
        string str = CTableManagerSys.FilterInfo(msg);

        if (string.IsNullOrEmpty(chatTarget))
        {
            // With no target given, the role's own name fills pstrName.
            chatTarget = GetInstance.name;
        }
        // A nearby-channel message sent while in the ghost state goes instead to the inner camp
        // channel, with campId carried in dwSysInfoType.
        if (mCurrentType == (byte)ChatClientCmd.enumChatType.CHAT_TYPE_NINE && GlobalData.GetInstance.IsInGhost)
        {
            mCurrentType = (byte)ChatClientCmd.enumChatType.CHAT_TYPE_INNER_CAMP;
            infotype = campId;
        }

        ChatClientCmd.stChannelChatClientCmd cmd = new ChatClientCmd.stChannelChatClientCmd();
        cmd.dwFromID = GlobalData.GetInstance.RoleInfo.dwUserID;
        cmd.dwType = mCurrentType;
        cmd.pstrName = chatTarget;
        cmd.dwSysInfoType = infotype;
        // The stored link fields ChatLinkType and ChatLinkData are used only while the typed text
        // still contains ChatLinkStr. Otherwise the link arguments of this call are used.
        if (ChatLinkStr != null && msg.Contains(ChatLinkStr))
        {
            cmd.linkType = ChatLinkType;
            cmd.linkData = ChatLinkData;
            // For quest links, the upper 16 bits of linkData hold the task id; for example
            // 0x00120005 >> 16 gives 0x12. For notice tasks, a private echo is spoken here and msg
            // is prefixed with "killtm:killnm;" values from the task before it is sent.
            if (cmd.linkType == (byte)ChatClientCmd.ChatLink.LINK_QUEST && GlobalData.GetInstance.IsNoticeTask(cmd.linkData >> 16))
            {
                var task = GlobalData.GetInstance.FindTask(cmd.linkData >> 16);
                if (mCurrentType == (byte)ChatClientCmd.enumChatType.CHAT_TYPE_PRIVATE)
                    GlobalBehaviour.GetInstance.PlayTts("你对" + chatTarget + "说：[链接]" + msg, "You say to " + chatTarget + ": [Link] " + msg);
                if (task != null)
                {
                    msg = string.Format("{0}:{1};{2}", task.GetDataValue("killtm"), task.GetDataValue("killnm"), msg);
                }
            }
        }
        else
        {
            cmd.linkType = linktype;
            cmd.linkData = linkdata;
        }
        // Plain messages carry the filtered text, with a "Bitter!" or "苦！" prefix when
        // GetStateB(415) returns an object. Linked messages carry msg.
        if (cmd.linkType == (byte)ChatClientCmd.ChatLink.LINK_NONE)
        {
            if (GetStateB(415) != null)
            {
                str = (GlobalBehaviour.GetInstance.UseEnglish ? "Bitter! " : "苦！") + str;
            }
            cmd.pstrChat = str;
        }
        else
        {
            cmd.pstrChat = msg;
        }

        // The command goes out before the local echo is built. The later change to cmd.pstrChat
        // only affects the locally stored record.
        NetClient.ClientSendCommand(cmd, false);
        //显示自己的聊天内容
        if (mCurrentType == (byte)ChatClientCmd.enumChatType.CHAT_TYPE_PRIVATE)
        {
            // Only private messages are stored locally here. str2 holds the readable line saved in
            // the history.
            string str2;
            if (linktype == (byte)ChatClientCmd.ChatLink.LINK_VOICE)
            {
                if (GlobalBehaviour.GetInstance.UseEnglish)
                {
                    str2 = "You send a voice message";
                    GlobalBehaviour.GetInstance.PlayTts("You send a voice message to " + chatTarget);
                }
                else
                {
                    str2 = "你发送了一条语音消息";
                    GlobalBehaviour.GetInstance.PlayTts("你对" + chatTarget + "发送了一条语音消息");
                }
            }
            else if (linktype == (byte)ChatClientCmd.ChatLink.LINK_ENVELOPER)
            {
                if (GlobalBehaviour.GetInstance.UseEnglish)
                {
                    str2 = "You send a red envelope";
                }
                else
                {
                    str2 = "你发送了一个红包";
                }
            }
            else
            {
                // The link marker is added to the echoed text whenever the sent command has any
                // link type above LINK_NONE.
                if (cmd.linkType > (byte)ChatClientCmd.ChatLink.LINK_NONE)
                {
                    str = (GlobalBehaviour.GetInstance.UseEnglish ? " [Link] " : "[链接]") + str;
                }
                // The spoken echo is skipped when the linktype argument is a quest link to a
                // notice task.
                if (linktype != (byte)ChatClientCmd.ChatLink.LINK_QUEST || !GlobalData.GetInstance.IsNoticeTask(cmd.linkData >> 16))
                {
                    GlobalBehaviour.GetInstance.PlayTts("你对" + chatTarget + "说：" + str, "You say to " + chatTarget + ": " + str);
                }
                if (GlobalBehaviour.GetInstance.UseEnglish)
                {
                    str2 = "You say: " + str;
                }
                else
                {
                    str2 = "你说：" + str;
                }
            }
            // cmd is reused as the source of the local history entry, with the readable echo in
            // place of the sent text.
            cmd.pstrChat = str2;
            var chatData = new GlobalData.ChatDataBuff(cmd);
            // voicechat keeps the raw msg. PlayVoiceFileStart finds voice entries by comparing
            // voicechat with a file id.
            chatData.voicechat = msg;
            // The entry is stamped with server time, not local time.
            chatData.time = CGameTime.Instance.GetServerDateTime();
            GlobalData.GetInstance.GetPriInfo(chatData.userId, chatData.names, chatData);
        }
    }

    /// <summary>
    /// The private chat target that StartRecordVoice checks before it records.
    /// </summary>
    public string targetname
    {
        get;
        set;
    }

    /// <summary>
    /// Builds the spoken empty-history notice for a channel. Example: the team channel in English
    /// gives "Team Channel  record is empty", with two spaces because RegionTip's team label ends
    /// with a space.
    /// </summary>
    public string EmptyChatTip(ChatClientCmd.enumChatType mType)
    {
        bool uen = GlobalBehaviour.GetInstance.UseEnglish;
        if (uen)
            return string.Format("{0} record is empty", RegionTip(uen, mType));
        return string.Format("{0}消息为空", RegionTip(uen, mType));
    }

    /// <summary>
    /// Returns the spoken channel label. _name is used only for private chat, and any type not
    /// listed here gets the broadcast label.
    /// </summary>
    public string RegionTip(bool isEn, ChatClientCmd.enumChatType mType, string _name = null)
    {
        if (mType == ChatClientCmd.enumChatType.CHAT_TYPE_PRIVATE)
        {
            if (_name == null)
                return isEn ? "Private Channel" : "私聊频道";
            return isEn ? "Private chat to " + _name : "与" + _name + "私聊";
        }
        else if (mType == ChatClientCmd.enumChatType.CHAT_TYPE_NINE)
        {
            return isEn ? "Region Channel " : "附近频道";
        }
        else if (mType == ChatClientCmd.enumChatType.CHAT_TYPE_TEAM)
        {
            return isEn ? "Team Channel " : "队伍频道";
        }
        else if (mType == ChatClientCmd.enumChatType.CHAT_TYPE_UNION)
        {
            return isEn ? "Gang Channel " : "帮派频道";
        }
        else if (mType == ChatClientCmd.enumChatType.CHAT_TYPE_WORLD)
        {
            return isEn ? "World Channel " : "世界频道";
        }
        return isEn ? "Broad Channel" : "广播频道";
    }

    /// <summary>
    /// Stops hang-up mode and collects every NPC whose isRoleIn flag is set. On map 36 only
    /// showNpcList is scanned; elsewhere every NPC is visited through ExecAllNpc. With one NPC the
    /// dialog opens directly, with several a selection menu is shown, and with none nothing
    /// happens.
    /// </summary>
    public void OnDialogBtn()
    {
        StopHangUp(true);
        List<NpcController> npcList = new List<NpcController>();
        if (GlobalData.GetInstance.GetMapID == 36)
        {
            List<NpcController> temp = NpcController.showNpcList;
            for (int i = 0; i < temp.Count; i++)
            {
                if (temp[i].isRoleIn)
                {
                    npcList.Add(temp[i]);
                }
            }
        }
        else
        {
            NpcController.ExecAllNpc(
                (npc) =>
                {
                    if (npc.isRoleIn)
                    {
                        npcList.Add(npc);
                    }
                    return true;
                });
        }
        if (npcList.Count > 1)
        {
            var sel = UIBase.CreateMakeSelect("请选择一个对话目标", "You need to choose a dialogue target.", 1);
            for (int i = 0; i < npcList.Count; i++)
            {
                // A new local for each pass is needed because C# closures share the for-loop
                // variable i. Without it, every option would see i's final value.
                NpcController tmpNpc = npcList[i];
                sel.AddOption(tmpNpc.name, tmpNpc.name, delegate ()
                {
                    // This is checked again when the option is picked, because the role may have
                    // moved away from the NPC while the menu was open.
                    if (tmpNpc != null && tmpNpc.isRoleIn)
                    {
                        GlobalBehaviour.GetInstance.DelUILayer(tmpNpc.dataId);
                        GlobalData.GetInstance.PreOpenDialog(tmpNpc, tmpNpc.quest);
                    }
                    else
                    {
                        GlobalBehaviour.GetInstance.PlayMsgTts("目标已经离开", "The target has gone away.");
                    }
                    sel.DestroySelf(false);
                });
            }
        }
        else if (npcList.Count == 1)
        {
            GlobalBehaviour.GetInstance.DelUILayer(npcList[0].dataId);
            GlobalData.GetInstance.PreOpenDialog(npcList[0], npcList[0].quest);
        }
    }

    public static string PrivateChatDir
    {
        get
        {
            // The directory is checked, and created if missing, on every access.
            string path = Application.persistentDataPath + "\\pic\\";
            if (!System.IO.Directory.Exists(path))
            {
                System.IO.Directory.CreateDirectory(path);
            }
            return path;
        }
    }

    #region 语音

    /// <summary>
    /// The path is built once and cached. The directory is not created here; StartRecordVoice and
    /// VoiceDownloadRecord create it.
    /// </summary>
    public static string GameVoiceDir
    {
        get
        {
            if (gameVoiceDir == null)
            {
                gameVoiceDir = GlobalBehaviour.GameRootPath + "Voice\\";
            }
            return gameVoiceDir;
        }
    }
    /// <summary>
    /// The path is built from voiceRecordIndex on first access and returned unchanged after that.
    /// </summary>
    private static string VoiceRecordFilePath
    {
        get
        {
            if (voiceRecordFilePath == null)
            {
                voiceRecordFilePath = GameVoiceDir + "DreamLandAudio" + voiceRecordIndex + ".dat";
            }
            return voiceRecordFilePath;
        }
    }

    /// <summary>
    /// Starts recording a voice message for a channel. It runs the same channel checks as
    /// ShowChatInput, and private chat also needs targetname to be set and not blacklisted. Once
    /// recording starts, text and voice playback stop, the play queue is cleared, game volume drops
    /// to 3, and a 30-second timeout begins under the current recordSeq.
    /// </summary>
    public void StartRecordVoice(ChatClientCmd.enumChatType chattype)
    {
        // A second start while recording is ignored, so only one timeout coroutine is live for
        // each recording.
        if (isRecording)
            return;
        // CurChatType is set before the checks, so a rejected attempt still changes it.
        CurChatType = chattype;
        if (chattype == ChatClientCmd.enumChatType.CHAT_TYPE_PRIVATE)
        {
            if (string.IsNullOrEmpty(targetname))
            {
                GlobalBehaviour.GetInstance.PlayTts("请先选择私聊对象", "Please choose a private chat target");
                return;
            }
            if (GlobalData.GetInstance.IsRelation(targetname, RelationClientCmd.eRELATION_TYPE.RELATION_TYPE_BAD))
            {
                GlobalBehaviour.GetInstance.PlayTts("对方在你的黑名单列表中", "The other is on your blacklist");
                return;
            }
        }
        if (chattype == ChatClientCmd.enumChatType.CHAT_TYPE_TEAM)
        {
            if (GlobalData.GetInstance.teamId == 0 && !GlobalData.GetInstance.IsInGhost)
            {
                GlobalBehaviour.GetInstance.PlayTts("你没有队伍，不能使用队伍聊天", "You don't have a team. You can't send team chat messages.");
                return;
            }
        }
        if (chattype == ChatClientCmd.enumChatType.CHAT_TYPE_UNION)
        {
            if (!GlobalData.GetInstance.HaveMyUnion("，不能使用帮派聊天", ", you can't send gang chat messages."))
            {
                return;
            }
            if (GlobalData.GetInstance.ForbidUnionChat())
            {
                GlobalBehaviour.GetInstance.PlayTts(CTableManagerSys.GetYuyanbaoDes(15297));
                return;
            }
        }
        if (!System.IO.Directory.Exists(GameVoiceDir))
        {
            System.IO.Directory.CreateDirectory(GameVoiceDir);
        }
        int code = GME.ITMGPTT.GetInstance().StartRecording(VoiceRecordFilePath);
        if (GME.QAVError.OK != code)
        {
            GlobalBehaviour.GetInstance.PlayMsgTts("录音失败", "Recording failure");
            Debug.LogWarning("开始录音失败: " + code + "  path: " + VoiceRecordFilePath);
            return;
        }
        // Playback is stopped and the queue cleared only after recording has started, so a failed
        // start leaves playback alone.
        PlatformAdaptManage.GetInstance.StopTextSoundPlay();
        GME.ITMGPTT.GetInstance().StopPlayFile();
        playVoiceList.Clear();
        isRecording = true;
        startRecordTime = Time.time;
        AudioManager.GetInstance.PlayAudio("Sound/Tips/VoiceMsg_StartRecording");
        AudioManager.GetInstance.Volume = 3;
        StartCoroutine(RecordVoice(recordSeq));
    }

    /// <summary>
    /// Timeout for a recording. StopRecordVoice and CancelRecordVoice both raise this.recordSeq, so
    /// a coroutine left from an earlier recording sees a different value and does nothing. Example:
    /// start with seq 4, stop after 10 s makes it 5, and at 30 s the check 4 == 5 fails.
    /// </summary>
    System.Collections.IEnumerator RecordVoice(byte recordSeq)
    {
        yield return new WaitForSeconds(30);
        if (recordSeq == this.recordSeq)
        {
            StopRecordVoice();
            GlobalBehaviour.GetInstance.PlayMsgTts("录音超时");
        }
    }

    /// <summary>
    /// Ends recording and requests the upload. It raises recordSeq to end the timeout and restores
    /// the volume to 10.
    /// </summary>
    public void StopRecordVoice()
    {
        if (!isRecording)
            return;
        recordSeq++;
        isRecording = false;
        AudioManager.GetInstance.Volume = 10;
        // Clips under 1.2 s are cancelled and not uploaded. Example: started at 100.0 and stopped
        // at 100.9 gives 0.9, which is cancelled.
        if (Time.time - startRecordTime < 1.2F)
        {
            GlobalBehaviour.GetInstance.PlayMsgTts("录音时间过短");
            GME.ITMGPTT.GetInstance().CancelRecording();
            return;
        }
        int code = GME.ITMGPTT.GetInstance().StopRecording();
        if (GME.QAVError.OK != code)
        {
            GlobalBehaviour.GetInstance.PlayMsgTts("请求停止录制语音失败", "Request stoping recording failure " + code);
            return;
        }
        code = GME.ITMGPTT.GetInstance().UploadRecordedFile(VoiceRecordFilePath);
        // The index is raised after the upload request whatever its result.
        voiceRecordIndex++;
        if (GME.QAVError.OK != code)
        {
            GlobalBehaviour.GetInstance.PlayMsgTts("请求上传录音失败" + code, "Request upload voice failure " + code);
        }
    }

    /// <summary>
    /// Drops the current recording without uploading it. It raises recordSeq so the pending timeout
    /// does nothing, and restores the volume.
    /// </summary>
    public void CancelRecordVoice()
    {
        if (!isRecording)
            return;
        recordSeq++;
        isRecording = false;
        int code = GME.ITMGPTT.GetInstance().CancelRecording();
        if (GME.QAVError.OK != code)
        {
            GlobalBehaviour.GetInstance.PlayMsgTts("取消录制语音失败" + code, "Cancel recording voice failure " + code);
        }
        AudioManager.GetInstance.Volume = 10;
        AudioManager.GetInstance.PlayAudio("Sound/Tips/VoiceMsg_CancelRecording");
    }

    /// <summary>
    /// Static handler for a finished recording. On success it plays the end tone and requests an
    /// upload of filepath; otherwise it speaks the error code.
    /// </summary>
    static void OnRecordFileComplete(int code, string filepath)
    {
        if (code == GME.QAVError.OK)
        {
            AudioManager.GetInstance.PlayAudio("Sound/Tips/VoiceMsg_EndRecording");
            code = GME.ITMGPTT.GetInstance().UploadRecordedFile(filepath);
            if (GME.QAVError.OK != code)
            {
                GlobalBehaviour.GetInstance.PlayMsgTts("请求上传录音失败" + code, "Request upload voice failure " + code);
            }
        }
        else
        {
            GlobalBehaviour.GetInstance.PlayMsgTts("录制语音失败" + code, "Record voice failure " + code);
        }
    }

    /// <summary>
    /// Plays a voice message by file id. The local cache name is the MD5 of the id plus ".dat". A
    /// cached file plays at once; otherwise a download is requested and the id is added to
    /// downVoiceList.
    /// </summary>
    public void VoiceDownloadRecord(string strFileId)
    {
        string path = GameVoiceDir + GlobalMethod.GetMD5WithString(strFileId) + ".dat";
        // When the directory has to be created, the cache check is skipped because no file can be
        // there yet.
        if (!System.IO.Directory.Exists(GameVoiceDir))
        {
            System.IO.Directory.CreateDirectory(GameVoiceDir);
        }
        else if (System.IO.File.Exists(path))
        {
            this.PlayVoiceFile(path);
            return;
        }
        int code = GME.ITMGPTT.GetInstance().DownloadRecordedFile(strFileId, path);
        if (GME.QAVError.OK != code)
        {
            Debug.LogWarning("下载语音文件失败: " + code + strFileId);
            return;
        }
        downVoiceList.Add(strFileId);
    }

    /// <summary>
    /// Queues a file for playback. Requests are dropped while muted, or while unfocused when
    /// mute-on-lost-focus is on, and a path already in the queue is ignored.
    /// </summary>
    void PlayVoiceFile(string filePath, string fileid = null)
    {
        if (!GlobalBehaviour.GetInstance.isFocus && GamePrefs.IsMuteWhenLostFocus.IsOn)
        {
            return;
        }
        if (GamePrefs.IsMuteAllSounds.IsOn)
        {
            return;
        }
        if (playVoiceList.Exists(x => x.Item1 == filePath))
        {
            return;
        }
        var voice = (filePath, fileid);
        playVoiceList.Add(voice);
        // Playback starts only when this file is the only entry. Example: with A playing, B waits
        // until StopPlayVoiceFile moves past A. A head that fails to start is removed at once.
        if (playVoiceList.Count == 1 && !PlayVoiceFileStart(voice))
        {
            playVoiceList.RemoveAt(0);
        }
    }

    /// <summary>
    /// Starts playback and pauses background music. When a file id is given, it marks the matching
    /// voice entry as played by adding a suffix to its text. It searches the channel histories
    /// first and then the private histories.
    /// </summary>
    bool PlayVoiceFileStart((string filePath, string fileid) file)
    {
        int code = GME.ITMGPTT.GetInstance().PlayRecordedFile(file.filePath);
        if (GME.QAVError.OK == code)
        {
            AudioManager.GetInstance.PauseBgMusic();
            //设置已播放
            Debug.Log("开始播放语音文件: " + file.filePath);
            GlobalData.ChatDataBuff chatData = null;
            if (file.fileid != null)
            {
                foreach (var kv in GlobalData.GetInstance.allChatDic)
                {
                    var it = kv.Value.Find(x => x.linkType == (byte)ChatClientCmd.ChatLink.LINK_VOICE && x.voicechat == file.fileid);
                    if (it != null)
                    {
                        chatData = it;
                        break;
                    }
                }
                // This loop runs even after a channel match, so a private history match replaces
                // it.
                foreach (var content in GlobalData.GetInstance.privateChatList)
                {
                    var it = content.chatStrList.Find(x => x.linkType == (byte)ChatClientCmd.ChatLink.LINK_VOICE && x.voicechat == file.fileid);
                    if (it != null)
                    {
                        chatData = it;
                        break;
                    }
                }
                if (chatData != null)
                {
                    if (GlobalBehaviour.GetInstance.UseEnglish)
                    {
                        // The EndsWith check keeps the suffix from being added twice when the same
                        // message is played again.
                        if (!chatData.chatStr.EndsWith("played"))
                            chatData.chatStr += ", played";
                    }
                    else if (!chatData.chatStr.EndsWith("已播放"))
                        chatData.chatStr += "，已播放";
                }
            }
            return true;
        }
        Debug.LogWarning("播放语音失败");
        return false;
    }

    /// <summary>
    /// Stops the file at the head of the queue and moves to the next one that starts. Background
    /// music resumes once the queue is empty.
    /// </summary>
    public void StopPlayVoiceFile()
    {
        if (playVoiceList.Count > 0)
        {
            GME.ITMGPTT.GetInstance().StopPlayFile();
            playVoiceList.Remove(playVoiceList[0]);
            if (playVoiceList.Count == 0)
            {
                AudioManager.GetInstance.PlayBgMusic();
                return;
            }
            // Files that fail to start are removed so they do not block the rest. Example: queue
            // [A, B, C], stopping A, B fails and is removed, and C plays.
            do
            {
                if(PlayVoiceFileStart(playVoiceList[0]))
                    break;
                playVoiceList.RemoveAt(0);
            } while (playVoiceList.Count > 0);
            if (playVoiceList.Count == 0)
            {
                AudioManager.GetInstance.PlayBgMusic();
            }
        }
    }

    /// <summary>
    /// Stops or removes one file by path. If the file is only waiting, its entries are removed and
    /// the current file keeps playing.
    /// </summary>
    public void StopPlayVoiceFile(string filePath)
    {
        if (playVoiceList.Exists(x => x.Item1 == filePath))
        {
            if (playVoiceList[0].Item1 != filePath)
            {
                playVoiceList.RemoveAll(x => x.Item1 == filePath);
                return;
            }
            GME.ITMGPTT.GetInstance().StopPlayFile();
            playVoiceList.Remove(playVoiceList[0]);
            if (playVoiceList.Count == 0)
            {
                AudioManager.GetInstance.PlayBgMusic();
                return;
            }
            do
            {
                if (PlayVoiceFileStart(playVoiceList[0]))
                    break;
                playVoiceList.RemoveAt(0);
            } while (playVoiceList.Count > 0);
            if (playVoiceList.Count == 0)
            {
                AudioManager.GetInstance.PlayBgMusic();
            }
        }
    }
    /// <summary>
    /// Enters the team real-time voice room, named by teamvoiceId as a string. While in the gang
    /// room (type 2), it only sets readyToJoinVoice to 1 and leaves the gang room; the team room is
    /// not entered in this call.
    /// </summary>
    public void JoinTeamVoice()
    {
        if (GlobalData.GetInstance.teamvoiceId == 0)
        {
            GlobalBehaviour.GetInstance.PlayMsgTts("你不在队伍中", "You are not in a team");
            return;
        }
        if (GlobalBehaviour.GetInstance.curRealVoiceType == 2)//帮派
        {
            GlobalBehaviour.GetInstance.readyToJoinVoice = 1;
            QuitGangVoice();//先退出，再加入
            return;
        }
        var roomName = GlobalData.GetInstance.teamvoiceId.ToString();
        // The auth buffer is generated from appId, the room name, the role id as a string, and
        // appKey.
        int code = GME.ITMGContext.GetInstance().EnterRoom(roomName, GME.ITMGRoomType.ITMG_ROOM_TYPE_FLUENCY,
            GME.QAVAuthBuffer.GenAuthBuffer(appId, roomName, id.ToString(), appKey));
        if (code != GME.QAVError.OK)
        {
            GlobalBehaviour.GetInstance.PlayMsgTts("加入队伍实时语音失败", "Join team real-time voice failure");
            Debug.LogWarning("加入队伍实时语音失败: " + code);
            return;
        }
        // curRealVoiceType becomes 1 only after EnterRoom returns OK.
        GlobalBehaviour.GetInstance.curRealVoiceType = 1;
    }

    /// <summary>
    /// Leaves the team room only while curRealVoiceType is 1 and a team voice id exists. On
    /// failure, readyToJoinVoice is cleared so a pending switch to gang voice is dropped.
    /// curRealVoiceType is not changed in this method.
    /// </summary>
    public void QuitTeamVoice()
    {
        if (GlobalBehaviour.GetInstance.curRealVoiceType != 1 || GlobalData.GetInstance.teamvoiceId == 0)
        {
            return;
        }
        int code = GME.ITMGContext.GetInstance().ExitRoom();
        if (GME.QAVError.OK != code)
        {
            GlobalBehaviour.GetInstance.readyToJoinVoice = 0;
            Debug.LogWarning("退出队伍实时语音失败: " + code);
            return;
        }
    }

    /// <summary>
    /// Toggles team voice: it leaves if in the team room and otherwise tries to join.
    /// </summary>
    public void SwitchTeamVoice()
    {
        if (GlobalBehaviour.GetInstance.curRealVoiceType == 1)
        {
            QuitTeamVoice();
            return;
        }
        JoinTeamVoice();
    }

    /// <summary>
    /// Toggles gang voice the same way, using room type 2.
    /// </summary>
    public void SwitchGangVoice()
    {
        if (GlobalBehaviour.GetInstance.curRealVoiceType == 2)
        {
            QuitGangVoice();
            return;
        }
        JoinGangVoice();
    }

    /// <summary>
    /// Enters the gang real-time voice room, named by the union ID. It needs a union, and while in
    /// the team room it first sets readyToJoinVoice to 2 and leaves that room instead of joining.
    /// </summary>
    private void JoinGangVoice()
    {
        if (!GlobalData.GetInstance.HaveMyUnion(""))
        {
            return;
        }
        if (GlobalBehaviour.GetInstance.curRealVoiceType == 1)//队伍
        {
            GlobalBehaviour.GetInstance.readyToJoinVoice = 2;
            QuitTeamVoice();//先退出，再加入
            return;
        }
        var roomName = GlobalData.GetInstance.myUnion.unionID.ToString();
        int code = GME.ITMGContext.GetInstance().EnterRoom(roomName, GME.ITMGRoomType.ITMG_ROOM_TYPE_FLUENCY
            , GME.QAVAuthBuffer.GenAuthBuffer(appId, roomName, id.ToString(), appKey));
        if (code != GME.QAVError.OK)
        {
            GlobalBehaviour.GetInstance.PlayMsgTts("加入帮派实时语音失败", "Join gang real-time voice failure");
            Debug.LogWarning("加入帮派实时语音失败: " + code);
            return;
        }
        // After joining, an open mic is closed when GetMyUnionPos compares at or below
        // VicePresident in emUnionPos.
        if (GlobalBehaviour.GetInstance.isOpenMic && GlobalData.GetInstance.GetMyUnionPos <= emUnionPos.VicePresident)
        {
            this.CloseVoiceMic();
        }
        GlobalBehaviour.GetInstance.curRealVoiceType = 2;
    }

    #endregion
}
