/*
 * Moves a spoken selection through the role's lists: tasks, navigation points, nearby units, chat
 * channels, the system log, quick-send phrases and private chat sessions. Each step plays a
 * selection sound and reads the new item by text-to-speech. Left and right move within the current
 * list. Up and down change the sub-list in curListType, and cross into the neighbouring large
 * group held in curListLargeType. LeftInList and RightInList pick the handler from the key
 * curListLargeType * 100 + the sub-list index. Every handler shares the index fields with the
 * others and clamps them at the list ends, playing the edge sound there.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 角色数据
/// </summary>
public partial class RoleController : FightRole
{
    /// <summary>
    /// 导航面板前进操作
    /// </summary>
    /// <param name="isMost"></param>  
    private void LeftInNavList(bool isMost = false)
    {
        lastIsSelectTarget = false;
        AudioManager.GetInstance.PlayAudio("Sound/System/left_select");
        // Marks large group 0, sub-list 1 as current, so the next LeftInList or RightInList
        // dispatches on key 1 and returns to this navigation list.
        curListLargeType = 0;
        curListType[0] = 1;
        Dictionary<byte, MapDataClientCmd.stMapWayInfo> dir = GlobalData.GetInstance.customNavDict;
        // With no navigation points, only the edge sound plays and curNavIdx is left unchanged.
        if(dir.Count==0)
        {
            AudioManager.GetInstance.PlayAudio("Sound/System/edge");
            return;
        }
        if (isMost)//选中第一个
        {
            curNavIdx = 0;
            AudioManager.GetInstance.PlayAudio("Sound/System/edge");
        }
        else //移动一次
        {
            curNavIdx--;
            // curNavIdx is a byte, so decrementing it from 0 wraps to 255 instead of going
            // negative. For example, 0 steps to 255, is reset to 0, and the edge sound plays.
            if(curNavIdx== byte.MaxValue)
            {
                curNavIdx = 0;
                AudioManager.GetInstance.PlayAudio("Sound/System/edge");
            }
        }
        // The lookup is by dictionary key, so it only works when the keys run 0, 1, 2 … up to
        // Count-1. navOrder and navOrderEN are read with the same index.
        MapDataClientCmd.stMapWayInfo info = dir[curNavIdx];
        // Coordinates are spoken in the order x, z, y, each cast to int, which truncates the
        // fraction. For example, x 12.7 is read as 12.
        string tts = string.Format("{0}，{1}，坐标{2}， {3}， {4}，点击操作", navOrder[curNavIdx], info.mapName, (int)info.x, (int)info.z, (int)info.y);
        string ttsEN = string.Format("{0}, {1}, coordinate {2}, {3}, {4}, click to operate", navOrderEN[curNavIdx], info.mapName, (int)info.x, (int)info.z, (int)info.y);
        GlobalBehaviour.GetInstance.PlayTts(tts, ttsEN);
    }
    /// <summary>
    /// 导航面板后退操作
    /// </summary>
    /// <param name="isMost"></param>
    private void RightInNavList(bool isMost = false)
    {
        lastIsSelectTarget = false;
        AudioManager.GetInstance.PlayAudio("Sound/System/right_select");
        curListLargeType = 0;
        curListType[0] = 1;
        Dictionary<byte, MapDataClientCmd.stMapWayInfo> dir = GlobalData.GetInstance.customNavDict;
        if (dir.Count == 0)
        {
            AudioManager.GetInstance.PlayAudio("Sound/System/edge");
            return;
        }
        if (isMost)//选中最后一个
        {
            // The last point is Count-1, cast back to byte. For example, 4 points give index 3.
            curNavIdx = (byte)(dir.Count-1);
            AudioManager.GetInstance.PlayAudio("Sound/System/edge");
        }
        else //移动一次
        {
            curNavIdx++;
            // Stepping past the end is pulled back. With 4 points, index 3 becomes 4, equals
            // Count, is reset to 3, and the edge sound plays.
            if (curNavIdx == dir.Count)
            {
                curNavIdx = (byte)(dir.Count - 1);
                AudioManager.GetInstance.PlayAudio("Sound/System/edge");
            }
        }
        MapDataClientCmd.stMapWayInfo info = dir[curNavIdx];
        string tts = string.Format("{0}，{1}，坐标{2}， {3}， {4}，点击操作", navOrder[curNavIdx], info.mapName, (int)info.x, (int)info.z, (int)info.y);
        string ttsEN = string.Format("{0}, {1}, coordinate {2}, {3}, {4}, click to operate", navOrderEN[curNavIdx], info.mapName, (int)info.x, (int)info.z, (int)info.y);
        GlobalBehaviour.GetInstance.PlayTts(tts, ttsEN);

    }
    private void LeftInTaskList(bool isMost = false)
    {
        lastIsSelectTarget = false;
        AudioManager.GetInstance.PlayAudio("Sound/System/left_select");
        curListLargeType = 0;
        curListType[0] = 0;
        GlobalData globalData = GlobalData.GetInstance;

        // The visible task list is rebuilt on every step, so newly accepted or finished tasks show
        // up at once.
        List<GlobalData.stTaskData> allTask = new List<GlobalData.stTaskData>();
        bool isInCity = globalData.IsInMainCity;
        for (int i = 0; i < globalData.AllTaskList.Count; i++)
        {
            // Outside the main city, tasks whose TaskID is below 10000 are skipped, and only tasks
            // with higher IDs are listed.
            if (!isInCity && globalData.AllTaskList[i].TaskID < 10000) continue;
            allTask.Add(globalData.AllTaskList[i]);
        }
        if (allTask.Count == 0)
        {
            curTaskIdx = 0;
            GlobalBehaviour.GetInstance.PlayTts("已接任务列表为空", "Task list is empty");
            AudioManager.GetInstance.PlayAudio("Sound/System/edge");
            return;
        }
        if (isMost)
        {
            curTaskIdx = 0;
            AudioManager.GetInstance.PlayAudio("Sound/System/edge");
        }
        else
        {
            // The index is re-found from the selected task, so the cursor follows that task even
            // when the filtered list has changed. If the task is no longer present, the previous
            // curTaskIdx is used as the start.
            if(allTask.Contains(curTask))
            {
                curTaskIdx = allTask.IndexOf(curTask);
            }
            curTaskIdx--;
            if (curTaskIdx < 0)
            {
                curTaskIdx = 0;
                AudioManager.GetInstance.PlayAudio("Sound/System/edge");
            }
            else if(curTaskIdx > allTask.Count-1)
            {
                curTaskIdx = allTask.Count - 1;
            }
        }
        curTask = allTask[curTaskIdx];
        // A task above the role's level gets a level prefix. With level 10 and MinLevel 15, the
        // Chinese text reads the quest name, then "15级后", then ShortText. The English text inserts
        // "when your level is 15,".
        string tts = string.Format("{0}，{1}{2}", curTask.QuestName, level < curTask.MinLevel ? curTask.MinLevel + "级后" : "", curTask.ShortText);
        string ttsEN = string.Format("{0},{1}{2}", curTask.QuestName, level < curTask.MinLevel ? "when your level is " + curTask.MinLevel + "," : "", curTask.ShortText);
        GlobalBehaviour.GetInstance.PlayTts(tts, ttsEN);
    }
    private void RightInTaskList(bool isMost = false)
    {
        lastIsSelectTarget = false;
        AudioManager.GetInstance.PlayAudio("Sound/System/right_select");
        curListLargeType = 0;
        curListType[0] = 0;
        GlobalData globalData = GlobalData.GetInstance;

        List<GlobalData.stTaskData> allTask = new List<GlobalData.stTaskData>();
        bool isInCity = globalData.IsInMainCity;
        for (int i = 0; i < globalData.AllTaskList.Count; i++)
        {
            if (!isInCity && globalData.AllTaskList[i].TaskID < 10000) continue;
            allTask.Add(globalData.AllTaskList[i]);
        }
        if (allTask.Count == 0)
        {
            curTaskIdx = 0;
            GlobalBehaviour.GetInstance.PlayTts("已接任务列表为空", "Task list is empty");
            AudioManager.GetInstance.PlayAudio("Sound/System/edge");
            return;
        }
        if (isMost)
        {
            curTaskIdx = allTask.Count - 1;
            AudioManager.GetInstance.PlayAudio("Sound/System/edge");
        }
        else
        {
            if (allTask.Contains(curTask))
            {
                // As when moving left, the cursor is re-found from curTask before stepping, so the
                // step is relative to the task last spoken.
                curTaskIdx = allTask.IndexOf(curTask);
            }
            curTaskIdx++;
            // With 3 visible tasks at index 2, the step gives 3, which is clamped back to 2 with
            // the edge sound.
            if (curTaskIdx > allTask.Count - 1)
            {
                curTaskIdx = allTask.Count - 1;
                AudioManager.GetInstance.PlayAudio("Sound/System/edge");
            }
        }
        curTask = allTask[curTaskIdx];
        string tts = string.Format("{0}，{1}{2}", curTask.QuestName, level < curTask.MinLevel ? curTask.MinLevel + "级后" : "", curTask.ShortText);
        string ttsEN = string.Format("{0},{1}{2}", curTask.QuestName, level < curTask.MinLevel ? "when your level is " + curTask.MinLevel + "," : "", curTask.ShortText);
        GlobalBehaviour.GetInstance.PlayTts(tts, ttsEN);

    }
    private void LeftInRegionChatList(bool isMost = false)
    {
        lastIsSelectTarget = false;
        AudioManager.GetInstance.PlayAudio("Sound/System/left_select");
        // Sub-list 0 of chat group 2 is the region channel. The shared chat helper does the moving
        // and speaking for the given chat type.
        curListType[2] = 0;
        CommonChatLeft(ChatClientCmd.enumChatType.CHAT_TYPE_NINE, isMost);
    }
    private void RightInRegionChatList(bool isMost = false)
    {
        lastIsSelectTarget = false;
        AudioManager.GetInstance.PlayAudio("Sound/System/right_select");
        curListType[2] = 0;
        CommonChatRight(ChatClientCmd.enumChatType.CHAT_TYPE_NINE, isMost);
    }
    private void LeftInTeamChatList(bool isMost = false)
    {
        AudioManager.GetInstance.PlayAudio("Sound/System/left_select");
        // Sub-list 1 of the chat group is team chat, and the common helper walks its messages.
        curListType[2] = 1;
        CommonChatLeft(ChatClientCmd.enumChatType.CHAT_TYPE_TEAM, isMost);
    }
    private void RightInTeamChatList(bool isMost = false)
    {
        lastIsSelectTarget = false;
        AudioManager.GetInstance.PlayAudio("Sound/System/right_select");
        curListType[2] = 1;
        CommonChatRight(ChatClientCmd.enumChatType.CHAT_TYPE_TEAM, isMost);
    }
    private void LeftInGangChatList(bool isMost = false)
    {
        lastIsSelectTarget = false;
        AudioManager.GetInstance.PlayAudio("Sound/System/left_select");
        // Sub-list 2 is guild chat, read from the CHAT_TYPE_UNION channel.
        curListType[2] = 2;
        CommonChatLeft(ChatClientCmd.enumChatType.CHAT_TYPE_UNION, isMost);
    }
    private void RightInGangChatList(bool isMost = false)
    {
        lastIsSelectTarget = false;
        AudioManager.GetInstance.PlayAudio("Sound/System/right_select");
        curListType[2] = 2;
        CommonChatRight(ChatClientCmd.enumChatType.CHAT_TYPE_UNION, isMost);
    }
    private void LeftInWorldChatList(bool isMost = false)
    {
        lastIsSelectTarget = false;
        AudioManager.GetInstance.PlayAudio("Sound/System/left_select");
        // Sub-list 3 is world chat.
        curListType[2] = 3;
        CommonChatLeft(ChatClientCmd.enumChatType.CHAT_TYPE_WORLD, isMost);
    }
    private void RightInWorldChatList(bool isMost = false)
    {
        lastIsSelectTarget = false;
        AudioManager.GetInstance.PlayAudio("Sound/System/right_select");
        curListType[2] = 3;
        CommonChatRight(ChatClientCmd.enumChatType.CHAT_TYPE_WORLD, isMost);
    }
    private void LeftInBroadChatList(bool isMost = false)
    {
        lastIsSelectTarget = false;
        AudioManager.GetInstance.PlayAudio("Sound/System/left_select");
        // Sub-list 4 reads the CHAT_TYPE_SYSTEM channel through the common chat helper.
        curListType[2] = 4;
        CommonChatLeft(ChatClientCmd.enumChatType.CHAT_TYPE_SYSTEM, isMost);
    }
    private void RightInBroadChatList(bool isMost = false)
    {
        lastIsSelectTarget = false;
        AudioManager.GetInstance.PlayAudio("Sound/System/right_select");
        curListType[2] = 4;
        CommonChatRight(ChatClientCmd.enumChatType.CHAT_TYPE_SYSTEM, isMost);
    }
    private void LeftInSysList(bool isMost = false)
    {
        lastIsSelectTarget = false;
        AudioManager.GetInstance.PlayAudio("Sound/System/left_select");
        // Sub-list 5 reads the client log in GlobalData instead of a server chat channel. It
        // shares curChatIndex with the other chat sub-lists.
        curListType[2] = 5;
        curChatIndex--;
        List<string> clientLogList = GlobalData.GetInstance.clientLogList;
        if (clientLogList.Count == 0)
        {
            AudioManager.GetInstance.PlayAudio("Sound/System/edge");
            GlobalBehaviour.GetInstance.PlayTts("系统频道消息为空", "System message Record is empty");
            return;
        }
        // At index 0, stepping left gives -1, which is clamped to 0 with the edge sound.
        if (curChatIndex < 0)
        {
            curChatIndex = 0;
            AudioManager.GetInstance.PlayAudio("Sound/System/edge");
        }
        // isMost is applied after clamping, so the edge sound plays only when the single step
        // crossed the start, not on every jump to the first entry.
        if (isMost)
        {
            curChatIndex = 0;
        }
        GlobalBehaviour.GetInstance.PlayTts(clientLogList[curChatIndex]);
    }
    private void RightInSysList(bool isMost = false)
    {
        lastIsSelectTarget = false;
        AudioManager.GetInstance.PlayAudio("Sound/System/right_select");
        curListType[2] = 5;
        curChatIndex++;
        List<string> clientLogList = GlobalData.GetInstance.clientLogList;
        if (clientLogList.Count == 0)
        {
            AudioManager.GetInstance.PlayAudio("Sound/System/edge");
            GlobalBehaviour.GetInstance.PlayTts("系统频道消息为空", "System message Record is empty");
            return;
        }
        // With 5 log lines at index 4, the step gives 5, which is clamped to 4 with the edge
        // sound.
        if (curChatIndex >= clientLogList.Count)
        {
            curChatIndex = clientLogList.Count - 1;
            AudioManager.GetInstance.PlayAudio("Sound/System/edge");
        }
        // Jumping to the end overrides the stepped index to the last log line.
        if (isMost)
        {
            curChatIndex = clientLogList.Count - 1;
        }
        GlobalBehaviour.GetInstance.PlayTts(clientLogList[curChatIndex]);
    }
    private void LeftInQuickSendList(bool isMost = false)
    {
        lastIsSelectTarget = false;
        AudioManager.GetInstance.PlayAudio("Sound/System/left_select");
        // Sub-list 6 is the quick-send phrase list from GamePrefs. OnSpeakQuickMessage reads the
        // phrase at curChatIndex.
        curListType[2] = 6;
        curChatIndex--;
        string[] quickSend = GamePrefs.GetQuickSend();
        if (curChatIndex < 0)
        {
            curChatIndex = 0;
            AudioManager.GetInstance.PlayAudio("Sound/System/edge");
        }
        if (isMost)
        {
            curChatIndex = 0;
        }
        OnSpeakQuickMessage(curChatIndex);
    }
    private void RightInQuickSendList(bool isMost = false)
    {
        lastIsSelectTarget = false;
        AudioManager.GetInstance.PlayAudio("Sound/System/right_select");
        curListType[2] = 6;
        curChatIndex++;
        string[] quickSend = GamePrefs.GetQuickSend();
        // The upper bound is the phrase count. With 5 phrases, index 5 is clamped to 4 and the
        // edge sound plays.
        if (curChatIndex >= quickSend.Length)
        {
            curChatIndex = quickSend.Length - 1;
            AudioManager.GetInstance.PlayAudio("Sound/System/edge");
        }
        if (isMost)
        {
            curChatIndex = quickSend.Length - 1;
        }
        OnSpeakQuickMessage(curChatIndex);
    }
    private void UpInPrivateChatList(bool isMost = false, bool isKeyBoard = false)
    {
        lastIsSelectTarget = false;
        List<string> chatList = GlobalData.GetInstance.privateSessionList;
        // With no private sessions, keyboard input only sounds the edge and repeats the current
        // name. Other input leaves private chat for the last sub-list of chat group 2 and
        // announces it.
        if (chatList == null || chatList.Count == 0)
        {
            curPrivateChatIndex = 0;
            if (isKeyBoard)
            {
                AudioManager.GetInstance.PlayAudio("Sound/System/edge");
                GlobalBehaviour.GetInstance.PlayTts(GetNameStr(curName));
            }
            else
            {
                curListLargeType = 2;
                // largeTypeMax gives the last sub-list index of each large group, so leaving
                // upward lands on the bottom entry of the group above.
                curListType[curListLargeType] = largeTypeMax[curListLargeType];
                PlayCurListName();
            }
            return;
        }
        if (isMost)
        {
            curPrivateChatIndex = 0;
            AudioManager.GetInstance.PlayAudio("Sound/System/edge");
        }
        else
        {
            // The index is re-found from the name of the selected session before stepping, so the
            // cursor follows that contact if the session order changes.
            if (curName != null && chatList.Contains(curName.names))
            {
                curPrivateChatIndex = chatList.IndexOf(curName.names);
            }
            curPrivateChatIndex--;
            // Stepping above the first session keeps keyboard input at 0 with the edge sound.
            // Other input leaves the private list and announces the chat sub-list instead,
            // returning before any name is spoken.
            if (curPrivateChatIndex < 0)
            {
                curPrivateChatIndex = 0;
                if (isKeyBoard)
                {
                    AudioManager.GetInstance.PlayAudio("Sound/System/edge");
                }
                else
                {
                    curListLargeType = 2;
                    curListType[curListLargeType] = largeTypeMax[curListLargeType];
                    PlayCurListName();
                    return;
                }
            }
            else if (curPrivateChatIndex >= chatList.Count - 1)
            {
                curPrivateChatIndex = chatList.Count - 1;
            }
        }
        // The session name is resolved to its entry in privateChatList. GetNameStr speaks that
        // entry.
        curName = GlobalData.GetInstance.privateChatList.Find(x => x.names == chatList[curPrivateChatIndex]);
        GlobalBehaviour.GetInstance.PlayTts(GetNameStr(curName));
    }
    private void DownInPrivateChatList(bool isMost = false)
    {
        lastIsSelectTarget = false;
        List<string> chatList = GlobalData.GetInstance.privateSessionList;
        if (chatList == null || chatList.Count == 0)
        {
            curPrivateChatIndex = 0;
            AudioManager.GetInstance.PlayAudio("Sound/System/edge");
            GlobalBehaviour.GetInstance.PlayTts(GetNameStr(curName));
            return;
        }
        if (isMost)
        {
            curPrivateChatIndex = chatList.Count - 1;
            AudioManager.GetInstance.PlayAudio("Sound/System/edge");
        }
        else
        {
            // DownInList sets curPrivateChatIndex to -1 on entering this list, so re-locating is
            // skipped and the increment selects index 0, the first session.
            if (curPrivateChatIndex != -1 && curName != null && chatList.Contains(curName.names))
            {
                curPrivateChatIndex = chatList.IndexOf(curName.names);
            }
            curPrivateChatIndex++;
            // The edge sound plays once the last session is reached. With 3 sessions, index 1
            // steps to 2, which meets Count-1, so the sound plays on landing on the last one.
            if (curPrivateChatIndex >= chatList.Count - 1)
            {
                curPrivateChatIndex = chatList.Count - 1;
                AudioManager.GetInstance.PlayAudio("Sound/System/edge");
            }
        }
        curName = GlobalData.GetInstance.privateChatList.Find(x => x.names == chatList[curPrivateChatIndex]);
        GlobalBehaviour.GetInstance.PlayTts(GetNameStr(curName));
    }
    private void LeftInList(bool isMost = false, bool isKeyBoard = false)
    {
        lastIsSelectTarget = false;
        // Group 4 means no list is active. Any move then enters private chat (3) when
        // isPrivateChat is set, and chat group 2 otherwise.
        if (curListLargeType == 4) curListLargeType = (byte)(isPrivateChat ? 3 : 2);   // 不在列表中(ResetListLargeType)：进入聊天列表
        if (curListLargeType == 3)
        {
            // Private chat uses its own left handler and does not use the switch key below.
            LeftInPrivateChatList(isMost);
            return;
        }
        // The key combines the group and the sub-list. For example, group 1 with sub-list 3 gives
        // 103, the NPC list, and group 2 with sub-list 5 gives 205, the system log. Keys not
        // listed do nothing.
        switch (curListLargeType * 100 + curListType[curListLargeType])
        {
            case 0:
                LeftInTaskList(isMost);
                break;
            case 1:
                LeftInNavList(isMost);
                break;
            case 100:
                LeftInTeamMemberList(isMost);
                break;
            case 101:
                LeftInMonsterList(isMost,isKeyBoard);
                break;
            case 102:
                LeftInEnemyPlayerList(isMost, isKeyBoard);
                break;
            case 103:
                LeftInNpcList(isMost, isKeyBoard);
                break;
            case 104:
                LeftInPlayerList(isMost, isKeyBoard);
                break;
            case 200:
                LeftInRegionChatList(isMost);
                break;
            case 201:
                LeftInTeamChatList(isMost);
                break;
            case 202:
                LeftInGangChatList(isMost);
                break;
            case 203:
                LeftInWorldChatList(isMost);
                break;
            case 204:
                LeftInBroadChatList(isMost);
                break;
            case 205:
                LeftInSysList(isMost);
                break;
            case 206:
                // For the quick-send list, keyboard input reverses the direction, so left moves to
                // the next phrase.
                if (isKeyBoard)
                {
                    RightInQuickSendList(isMost);
                }
                else
                {
                    LeftInQuickSendList(isMost);
                }
                break;
            default:
                break;
        }
    }
    private void RightInList(bool isMost = false, bool isKeyBoard = false)
    {
        lastIsSelectTarget = false;
        if (curListLargeType == 4) curListLargeType = (byte)(isPrivateChat ? 3 : 2);   // 不在列表中(ResetListLargeType)：进入聊天列表
        // Private chat uses its own right handler, outside the keyed switch.
        if (curListLargeType == 3)
        {
            RightInPrivateChatList(isMost);
            return;
        }
        switch (curListLargeType * 100 + curListType[curListLargeType])
        {
            case 0:
                RightInTaskList(isMost);
                break;
            case 1:
                RightInNavList(isMost);
                break;
            case 100:
                RightInTeamMemberList(isMost);
                break;
            case 101:
                RightInMonsterList(isMost,isKeyBoard);
                break;
            case 102:
                RightInEnemyPlayerList(isMost,isKeyBoard);
                break;
            case 103:
                RightInNpcList(isMost,isKeyBoard);
                break;
            case 104:
                RightInPlayerList(isMost, isKeyBoard);
                break;
            case 200:
                RightInRegionChatList(isMost);
                break;
            case 201:
                RightInTeamChatList(isMost);
                break;
            case 202:
                RightInGangChatList(isMost);
                break;
            case 203:
                RightInWorldChatList(isMost);
                break;
            case 204:
                RightInBroadChatList(isMost);
                break;
            case 205:
                RightInSysList(isMost);
                break;
            case 206:
                // Keyboard input is reversed here as well, so right moves to the previous
                // quick-send phrase.
                if (isKeyBoard)
                {
                    LeftInQuickSendList(isMost);
                }
                else
                {
                    RightInQuickSendList(isMost);
                }
                
                break;
            default:
                break;
        }
    }
    private void UpInList(bool isMost = false,bool isKeyboard=false)
    {
        lastIsSelectTarget = false;
        if (curListLargeType == 4) curListLargeType = (byte)(isPrivateChat ? 3 : 2);   // 不在列表中(ResetListLargeType)：进入聊天列表
        AudioManager.GetInstance.PlayAudio("Sound/System/left_select");
        // Sub-lists are only changed outside private chat. In private chat, up moves between
        // sessions instead.
        if(curListLargeType != 3)
        {
            // isMost sets the sub-list to 0 first, so the check below then treats it as already at
            // the top. For example, from group 1, sub-list 3 without a keyboard, the selection
            // ends on the last sub-list of group 0.
            if (isMost)
            {
                curListType[curListLargeType] = 0;
            }
            if (curListType[curListLargeType] == 0)
            {
                // Keyboard input never crosses into another group and only sounds the edge.
                if (isKeyboard)
                {
                    AudioManager.GetInstance.PlayAudio("Sound/System/edge");
                }
                else
                {
                    if (curListLargeType == 0)
                    {
                        AudioManager.GetInstance.PlayAudio("Sound/System/edge");
                    }
                    else
                    {
                        // Moving to the group above selects its last sub-list from largeTypeMax.
                        curListLargeType -= 1;
                        curListType[curListLargeType] = largeTypeMax[curListLargeType];
                    }
                }
            }
            else
            {
                curListType[curListLargeType]--;
                // In group 1, sub-list 1 is the monster list. In PVP with the skip option on,
                // non-keyboard input steps past it: from sub-list 2 it lands on 0.
                if (!isKeyboard &&
                    curListLargeType == 1 && curListType[curListLargeType] == 1 &&
                    GlobalData.GetInstance.IsInPVP(true) && GamePrefs.IsSkipMonsterList.IsOn)
                {
                    curListType[curListLargeType] --;
                }
            }
        }
        
        // This is reached only when the group was already 3, or group 4 was mapped to it. Moving
        // up never raises the group.
        if(curListLargeType ==3)
        {
            UpInPrivateChatList(isMost, isKeyboard);
            return;
        }
        // The name of the newly selected list is spoken.
        PlayCurListName();

    }
    
    private void DownInList(bool isMost = false, bool isKeyboard = false)
    {
        lastIsSelectTarget = false;
        if (curListLargeType == 4) curListLargeType = (byte)(isPrivateChat ? 3 : 2);   // 不在列表中(ResetListLargeType)：进入聊天列表
        AudioManager.GetInstance.PlayAudio("Sound/System/right_select");
        if(curListLargeType != 3)
        {
            if (isMost)
            {
                // isMost sets the sub-list to the group's last one, so the check below treats it
                // as at the bottom and may move on to the next group.
                curListType[curListLargeType] = largeTypeMax[curListLargeType];
            }
            if (curListType[curListLargeType] == largeTypeMax[curListLargeType])
            {
                if (isKeyboard)
                {
                    AudioManager.GetInstance.PlayAudio("Sound/System/edge");
                }
                else
                {
                    // Without a keyboard, moving down past the last sub-list enters the next group
                    // at sub-list 0. From group 2, it enters private chat.
                    curListLargeType++;
                    if (curListLargeType < 3)
                    {
                        curListType[curListLargeType] = 0;
                    }
                    else
                    {
                        // The -1 tells DownInPrivateChatList to start at the first session instead
                        // of re-locating the previous contact.
                        curPrivateChatIndex = -1;
                    }
                }
               
            }
            else
            {
                curListType[curListLargeType]++;
                // This mirrors the upward skip: in PVP with the option on, stepping from sub-list
                // 0 to the monster list (1) continues to 2.
                if (!isKeyboard &&
                    curListLargeType == 1 && curListType[curListLargeType] == 1 &&
                    GlobalData.GetInstance.IsInPVP(true) && GamePrefs.IsSkipMonsterList.IsOn)
                {
                    curListType[curListLargeType]++;
                }
            }
        }
        
        // After entering or already being in private chat, the private handler selects and speaks
        // a session instead of a list name.
        if (curListLargeType == 3)
        {
            DownInPrivateChatList(isMost);
            return;
        }
        PlayCurListName();
    }

    
}
