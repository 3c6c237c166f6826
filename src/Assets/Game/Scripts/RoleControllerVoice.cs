/*
 * Connects the GME voice service to the character's chat and real-time voice rooms.
 * InitializeGVoice subscribes to the room callbacks and the push-to-talk callbacks, and OnDestroy
 * removes those same handlers. When a recording finishes uploading, its file ID is sent as a voice
 * chat message. When a download finishes, the file goes on to playback. The room callbacks and the
 * mic toggle share state held on GlobalBehaviour: curRealVoiceType, currealId, isOpenMic and
 * readyToJoinVoice. A room switch works by setting readyToJoinVoice and leaving the current room;
 * the exit callback then joins the queued room.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 角色控制：语音（GME）的初始化、回调和实时语音话筒
/// </summary>
public partial class RoleController : FightRole
{
    /// <summary>GME 应用ID和密钥</summary>
    int appId = 1400000000;
    string appKey = "dreamland";

    static string gameVoiceDir;
    static string voiceRecordFilePath;
    static int voiceRecordIndex;

    /// <summary>待播放的语音：文件路径和文件ID</summary>
    List<(string filePath, string fileid)> playVoiceList = new List<(string filePath, string fileid)>();

    /// <summary>正在下载的语音文件ID</summary>
    List<string> downVoiceList = new List<string>();

    /// <summary>
    /// 初始化语音：注册上传、下载、播放、进出房间的回调
    /// </summary>
    void InitializeGVoice()
    {
        // The player's user ID becomes the GME identity, so this needs GlobalData's RoleInfo to be
        // loaded first.
        GME.ITMGContext context = GME.ITMGContext.GetInstance();
        context.Init(appId.ToString(), GlobalData.GetInstance.RoleInfo.dwUserID.ToString());
        context.OnEnterRoomCompleteEvent += OnEnterRoomComplete;
        context.OnExitRoomCompleteEvent += OnExitRoomComplete;

        GME.ITMGPTT ptt = GME.ITMGPTT.GetInstance();
        ptt.OnUploadFileComplete += OnUploadFileComplete;
        ptt.OnDownloadFileComplete += OnDownloadFileComplete;
        ptt.OnPlayFileComplete += OnPlayFileComplete;
        // The stored volume preference is multiplied by 20 (a setting of 5 gives 100). The same
        // level is applied to push-to-talk playback and to the real-time room speaker.
        ptt.SetSpeakerVolume(GamePrefs.VoiceVolume * 20);
        context.GetAudioCtrl().SetSpeakerVolume(GamePrefs.VoiceVolume * 20);
    }

    /// <summary>
    /// Removes exactly the handlers that InitializeGVoice added, so the GME singletons hold no
    /// callbacks into a destroyed component. Removing a handler that was never added does nothing.
    /// </summary>
    void OnDestroy()
    {
        GME.ITMGContext context = GME.ITMGContext.GetInstance();
        context.OnEnterRoomCompleteEvent -= OnEnterRoomComplete;
        context.OnExitRoomCompleteEvent -= OnExitRoomComplete;

        GME.ITMGPTT ptt = GME.ITMGPTT.GetInstance();
        ptt.OnUploadFileComplete -= OnUploadFileComplete;
        ptt.OnDownloadFileComplete -= OnDownloadFileComplete;
        ptt.OnPlayFileComplete -= OnPlayFileComplete;
    }

    /// <summary>
    /// 录音上传完成：把文件ID作为语音消息发到录音时选的频道
    /// </summary>
    void OnUploadFileComplete(int code, string filepath, string fileid)
    {
        // On failure the error code is spoken and no chat message is sent.
        if (code != GME.QAVError.OK)
        {
            GlobalBehaviour.GetInstance.PlayMsgTts("上传录音失败" + code, "Upload voice failure " + code);
            return;
        }
        AudioManager.GetInstance.PlayAudio("Sound/Tips/VoiceMsg_EndRecording");
        // Only private chat needs a recipient name; every other channel passes null. CurChatType
        // is read when the upload completes, not when recording starts.
        string target = CurChatType == ChatClientCmd.enumChatType.CHAT_TYPE_PRIVATE ? targetname : null;
        // The uploaded file ID is the message body, and the LINK_VOICE link type marks it as a
        // voice message.
        OnSendMessageCmd(fileid, (byte)CurChatType, target, (byte)ChatClientCmd.ChatLink.LINK_VOICE, 0);
    }

    /// <summary>
    /// 语音下载完成：播放
    /// </summary>
    void OnDownloadFileComplete(int code, string filepath, string fileid)
    {
        // The ID is removed before the result is checked, so a failed download does not stay
        // listed as in progress.
        downVoiceList.Remove(fileid);
        if (code != GME.QAVError.OK)
        {
            GlobalBehaviour.GetInstance.PlayMsgTts("下载语音失败", "Download voice failure");
            Debug.LogWarning("下载语音文件失败: " + code + fileid);
            return;
        }
        PlayVoiceFile(filepath, fileid);
    }

    /// <summary>
    /// 一条语音播放完：播放下一条
    /// </summary>
    void OnPlayFileComplete(int code, string filepath)
    {
        // The result code is ignored; the finished path always goes to StopPlayVoiceFile.
        StopPlayVoiceFile(filepath);
    }

    /// <summary>
    /// On failure the room type is reset to 0, so SwitchVoiceMic treats the player as not in any
    /// room. On success the type set by the caller picks which room ID is recorded.
    /// </summary>
    void OnEnterRoomComplete(int result, string error_info)
    {
        if (result != GME.QAVError.OK)
        {
            GlobalBehaviour.GetInstance.curRealVoiceType = 0;
            GlobalBehaviour.GetInstance.PlayMsgTts("加入实时语音失败", "Join real-time voice failure");
            Debug.LogWarning("加入实时语音失败: " + result + " " + error_info);
            return;
        }
        // Any nonzero type other than 1 is treated as the gang room.
        if (GlobalBehaviour.GetInstance.curRealVoiceType == 1)
        {
            GlobalBehaviour.GetInstance.currealId = GlobalData.GetInstance.teamvoiceId;
            GlobalBehaviour.GetInstance.PlayMsgTts("已加入队伍实时语音", "Joined the team real-time voice");
        }
        else
        {
            GlobalBehaviour.GetInstance.currealId = GlobalData.GetInstance.myUnion.unionID;
            GlobalBehaviour.GetInstance.PlayMsgTts("已加入帮派实时语音", "Joined the gang real-time voice");
        }
    }

    /// <summary>
    /// 退出房间完成：若要换到另一个房间（readyToJoinVoice 1队伍 2帮派）则加入
    /// </summary>
    void OnExitRoomComplete()
    {
        // Read before the reset so the leave announcement can name the right room.
        bool wasTeam = GlobalBehaviour.GetInstance.curRealVoiceType == 1;
        GlobalBehaviour.GetInstance.curRealVoiceType = 0;
        GlobalBehaviour.GetInstance.currealId = 0;
        GlobalBehaviour.GetInstance.isOpenMic = false;
        // The queued room is read and then cleared before joining, so it is used once. For
        // example, moving from gang to team voice sets it to 1 and exits; this callback then calls
        // JoinTeamVoice and speaks no leave message.
        int ready = GlobalBehaviour.GetInstance.readyToJoinVoice;
        GlobalBehaviour.GetInstance.readyToJoinVoice = 0;
        if (ready == 1)
        {
            JoinTeamVoice();
        }
        else if (ready == 2)
        {
            JoinGangVoice();
        }
        else
        {
            GlobalBehaviour.GetInstance.PlayMsgTts(wasTeam ? "已退出队伍实时语音" : "已退出帮派实时语音",
                wasTeam ? "Left the team real-time voice" : "Left the gang real-time voice");
        }
    }

    /// <summary>
    /// 退出帮派实时语音
    /// </summary>
    public void QuitGangVoice()
    {
        // Acts only while in the gang room (type 2); a team room is left untouched.
        if (GlobalBehaviour.GetInstance.curRealVoiceType != 2)
        {
            return;
        }
        int code = GME.ITMGContext.GetInstance().ExitRoom();
        // If the exit fails, any queued room switch is dropped and the current room state is kept.
        if (GME.QAVError.OK != code)
        {
            GlobalBehaviour.GetInstance.readyToJoinVoice = 0;
            Debug.LogWarning("退出帮派实时语音失败: " + code);
        }
    }

    /// <summary>
    /// 打开/关闭实时语音话筒
    /// </summary>
    public void SwitchVoiceMic()
    {
        // Type 0 means the player is in no room.
        if (GlobalBehaviour.GetInstance.curRealVoiceType == 0)
        {
            GlobalBehaviour.GetInstance.PlayMsgTts("你不在实时语音中", "You are not in real-time voice");
            return;
        }
        if (GlobalBehaviour.GetInstance.isOpenMic)
        {
            CloseVoiceMic();
            return;
        }
        int code = GME.ITMGContext.GetInstance().GetAudioCtrl().EnableMic(true);
        if (GME.QAVError.OK != code)
        {
            GlobalBehaviour.GetInstance.PlayMsgTts("打开话筒失败", "Open the mic failure");
            return;
        }
        // The flag is set only after EnableMic reports success.
        GlobalBehaviour.GetInstance.isOpenMic = true;
        GlobalBehaviour.GetInstance.PlayMsgTts("话筒已打开", "Mic opened");
    }

    /// <summary>
    /// 关闭实时语音话筒
    /// </summary>
    public void CloseVoiceMic()
    {
        // The return code is not checked; the flag and the announcement change either way.
        GME.ITMGContext.GetInstance().GetAudioCtrl().EnableMic(false);
        GlobalBehaviour.GetInstance.isOpenMic = false;
        GlobalBehaviour.GetInstance.PlayMsgTts("话筒已关闭", "Mic closed");
    }
}
