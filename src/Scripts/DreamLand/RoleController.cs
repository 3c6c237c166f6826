/*
 * Turns list-menu gestures and quick keys into game actions for the player's role, and runs the
 * automatic hang-up loop. The click, hold and third-gesture handlers read the menu position from
 * shared fields (curListLargeType, curListType and the cur* selections), build a key of large type
 * times 100 plus sub type, and then select, follow, navigate, chat or open detail views. Holding
 * on a chat line can lead to withdrawing your own message, which sends a channel chat command to
 * the server. StartHangUp checks CanHangUp and then runs HangUpIEnumerator until StopHangUp sets
 * hangUpDest to negative infinity. Quick-use keys try special maps first, then pet summons, then
 * bound items, and each has a speech routine that announces what the key would do.
 */
using dreamland;
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using UnityEngine.UI;
using UnityEngine.Playables;
using UnityEngine.AI;
using static BuildingClientCmd;

public partial class RoleController : FightRole {

    /// <summary>
    /// Runs the main click action for the selected menu entry. Large type 3 is handled before the
    /// switch; every other type goes through the combined type/sub-type key.
    /// </summary>
    private void ExecuteCurListItemClick() {
        // Large type 4, or a click that arrives right after an input box closed, is ignored. The
        // flag is cleared here, so only one click is swallowed.
        if (curListLargeType == 4
            || GlobalBehaviour.GetInstance.OnInputClose)
        {
            GlobalBehaviour.GetInstance.OnInputClose = false;
            return;
        }
        if (curListLargeType == 3)  //聊天对象
        {
            if (curName == null)
            {
                return;
            }
            // In the chat-target list, a mobile up/down gesture opens a private chat addressed to
            // curName.names. Any other click replays the selected message.
            if (isUpDown && Application.isMobilePlatform)
            {
                ShowChatInput(ChatClientCmd.enumChatType.CHAT_TYPE_PRIVATE, curName.names);
            }
            else
            {
                if (curChat != null)
                {
                    GlobalData.GetInstance.PlayChatLink(curChat);
                }
            }
            return;
        }
        // Key example: large type 1 with sub type 2 gives 1*100+2 = 102, the nearby-player case.
        // In C# the labels 000 and 001 are plain decimal 0 and 1, not octal.
        switch (curListLargeType * 100 + curListType[curListLargeType])
        {
            case 000://任务
                // The selected task must still exist in AllTaskList (matched by TaskID). A task
                // that has since been removed is rejected with a prompt.
                if (curTask == null || GlobalData.GetInstance.AllTaskList.Find(task => task.TaskID == curTask.TaskID) == null)
                {
                    GlobalBehaviour.GetInstance.PlayTts("请先选择一个任务", "Please select a task first");
                    return;
                }
                GlobalData.GetInstance.ParsePro(curTask);
                break;
            case 001://导航
                MapDataClientCmd.stMapWayInfo waypoint = null;
                // Waypoints are looked up by curNavIdx in customNavDict. An unknown index does
                // nothing.
                if (!GlobalData.GetInstance.customNavDict.TryGetValue(curNavIdx, out waypoint))
                {
                    return;
                }
                // The current map id is cast to byte before it is compared with the waypoint's
                // mapID. Auto-move only starts when the two match.
                if ((byte)GlobalData.GetInstance.GetMapID == waypoint.mapID)  //同一地图
                {
                    AutoMove(new Vector3(waypoint.x, waypoint.y, waypoint.z));
                }
                else
                {
                    GlobalBehaviour.GetInstance.PlayMsgTts("当前地图无法导航至此坐标", "Cannot navigate to this coordinate at current map");
                }
                break;
            case 100://队伍成员
                // Index 0 is the player's own role. Indices 1..Count map to
                // teamMemberList[index-1], and anything past Count is ignored.
                if (curTeamMemberListIndex == 0)
                {
                    SelectSelf();
                }
                else if (curTeamMemberListIndex > GlobalData.GetInstance.teamMemberList.Count)
                {
                    return;
                }
                else
                {
                    // Team members are matched by name among the players currently shown. A member
                    // who is not in that list is reported as too far away.
                    PlayerController playerController = PlayerController.showPlayerList.Find(x => x.name.Equals(GlobalData.GetInstance.teamMemberList[curTeamMemberListIndex - 1].name));
                    if (playerController != null)
                        SelectTarget(playerController);
                    else
                    {
                        GlobalBehaviour.GetInstance.PlayTts("目标太远了", "The team member is too far away from you");
                    }
                }
                break;
            case 101://附近怪物
                if (curMonster == null)
                {
                    return;
                }
                SelectTarget(curMonster, 1);
                break;
            case 102://附近玩家
                if (curEnemyPlayer == null)
                {
                    return;
                }
                SelectTarget(curEnemyPlayer);
                break;
            case 103://我的周围
                // The NPC must still be in the shown-NPC list, and navigation must be possible,
                // before auto-move starts. The dialog opens only in the arrival callback.
                if (NpcController.showNpcList.Contains(curNpc))
                {
                    if (!NavgationLayer.CanNaviate())
                    {
                        GlobalBehaviour.GetInstance.PlayTts("无法导航", "No navigation");
                        return;
                    }
                    AutoMove(curNpc.transform.position, () =>
                    {
                        // On map 70, arrival opens a dialog only for the NPC whose dataId is 9138.
                        // For any other NPC there the callback does nothing.
                        if (GlobalData.GetInstance.GetMapID == 70 && curNpc.dataId != 9138)
                        {
                            return;
                        }
                        // If curNpc compares null on arrival, every NPC is walked with a callback.
                        // It stores the controller whose id matches curNpc.id and returns false
                        // for it, true for the rest, and the value returned by ExecAllNpc is then
                        // assigned to curNpc.
                        if (curNpc == null)
                        {
                            var func = new ExecFunc<NpcController>((controller) =>
                            {
                                if (controller.id == curNpc.id)
                                {
                                    curNpc = controller;
                                    return false;
                                }
                                return true;
                            });
                            curNpc = NpcController.ExecAllNpc(func);
                        }
                        // The dialog opens only if an NPC was found and isRoleIn is still set for
                        // it. Otherwise the player hears that the target has left.
                        if (curNpc == null || !curNpc.isRoleIn)
                        {
                            GlobalBehaviour.GetInstance.PlayMsgTts("目标已经离开", "The target has gone away");
                            return;
                        }
                        GlobalData.GetInstance.PreOpenDialog(curNpc, curNpc.quest);
                    });
                }
                else
                {
                    GlobalBehaviour.GetInstance.PlayTts("目标已经走远", "The target has gone far.");
                }
                break;
            case 104://当前副本
                if (curPlayer == null)
                {
                    return;
                }
                SelectTarget(curPlayer);
                break;
            case 200://9频道聊天
                // For the region, team, guild and world chat lists, isUpDown opens a new-message
                // input on that channel. A plain click replays the selected message.
                if (isUpDown)
                {
                    ShowChatInput(ChatClientCmd.enumChatType.CHAT_TYPE_NINE);
                }
                else
                {
                    if (curChat != null)
                    {
                        GlobalData.GetInstance.PlayChatLink(curChat);
                    }
                }
                break;
            case 201://队聊
                if (isUpDown)
                {
                    ShowChatInput(ChatClientCmd.enumChatType.CHAT_TYPE_TEAM);
                }
                else
                {
                    if (curChat != null)
                    {
                        GlobalData.GetInstance.PlayChatLink(curChat);
                    }
                }
                break;
            case 202://行会
                if (isUpDown)
                {
                    ShowChatInput(ChatClientCmd.enumChatType.CHAT_TYPE_UNION);
                }
                else
                {
                    if (curChat != null)
                    {
                        GlobalData.GetInstance.PlayChatLink(curChat);
                    }
                }
                break;
            case 203://世界
                if (isUpDown)
                {
                    ShowChatInput(ChatClientCmd.enumChatType.CHAT_TYPE_WORLD);
                }
                else
                {
                    if (curChat != null)
                    {
                        GlobalData.GetInstance.PlayChatLink(curChat);
                    }
                }
                break;
            case 204:
                if (curChat != null)
                {
                    GlobalData.GetInstance.PlayChatLink(curChat);
                }
                break;
            // Sub-type 6 sends the quick message stored at curChatIndex. Sub-type 5 is listed with
            // no action.
            case 206:
                OnQuickSendMessage(curChatIndex);
                break;
            case 205:
                break;
        }
    }

    /// <summary>
    /// Speaks the label for quick-message slot index, taken from navOrder or navOrderEN, followed
    /// by the stored text. An empty slot is announced as not configured.
    /// </summary>
    private void OnSpeakQuickMessage(int index)
    {
        var str = GamePrefs.GetQuickSend()[index];
        var enStr = "not configured";
        if(str != string.Empty) enStr = str;
        GlobalBehaviour.GetInstance.PlayTts(navOrder[index] + (str == string.Empty ? "未设置" : str), navOrderEN[index] + " "+ enStr );
    }

    /// <summary>
    /// Sends quick-message slot index to chat, at most once per second as measured by Time.time.
    /// Empty slots are skipped before the text is indexed, so str[0] below never sees an empty
    /// string.
    /// </summary>
    private void OnQuickSendMessage(int index)
    {
        var str = GamePrefs.GetQuickSend()[index];
        if (str == string.Empty)
        {
            return;
        }
        if (Time.time - lastQuicSendTime < 1)
        {
            GlobalBehaviour.GetInstance.PlayTts("发送过于频繁", "Send too frequently");
            return;
        }
        lastQuicSendTime = Time.time;
        byte param = 0;
        uint paramdata = 0;
        // "$p" is replaced with the integer position in x, z, y order plus curRegion. The same
        // position is also packed into paramdata: (60 - y) * 12000000 + x * 3000 + z. For example,
        // x=100, y=20, z=200 gives 40*12000000 + 300000 + 200 = 480300200.
        if (str.Contains("$p"))
        {
            str = str.Replace("$p", string.Format("[{0}， {1}， {2}，{3}]", (int)this.transform.position.x, (int)this.transform.position.z, (int)this.transform.position.y, curRegion));
            param = 7;
            paramdata = (uint)((60 - (int)this.transform.position.y) * 12000000 + ((int)this.transform.position.x) * 3000 + (int)this.transform.position.z);
        }
        // A leading '@' is stripped and the message goes out with type 7. Text without it goes out
        // with type 3.
        if (str[0] == '@')
        {
            OnSendMessageCmd(str.Remove(0, 1), 7, null, param, paramdata);

        }
        else
        {
            OnSendMessageCmd(str, 3, null, param, paramdata);
        }
    }

    /// <summary>
    /// Runs the hold action. If the last action was a target selection and a skill target exists,
    /// holding follows that target before any list state is looked at. This even takes precedence
    /// over the input-closed swallow.
    /// </summary>
    private void ExecuteCurListItemHold() {
        if (lastIsSelectTarget && thisSkillTarget != null)
        {
            this.FollowTarget(thisSkillTarget.transform);
        }
        else if (curListLargeType == 4
            || GlobalBehaviour.GetInstance.OnInputClose)
        {
            GlobalBehaviour.GetInstance.OnInputClose = false;
            return;
        }
        else if (curListLargeType == 3)
        {
            if (curName == null)
            {
                return;
            }
            // In the chat-target list, hold opens the detail view of the user named by curName.
            UserDetail.Create(curName.dwID, UserDetail.eUserInfo.eMainUser_player);
        }
        else
        {
            switch (curListLargeType * 100 + curListType[curListLargeType])
            {
                case 100://队伍成员
                    // A member index past the end of the list is clamped to the last member, so a
                    // shrunken team still resolves to a valid entry.
                    if (curTeamMemberListIndex > GlobalData.GetInstance.teamMemberList.Count)
                    {
                        curTeamMemberListIndex = GlobalData.GetInstance.teamMemberList.Count;
                    }
                    if (curTeamMemberListIndex == 0) // 自己 跟随队长功能
                    {
                        // Holding on your own entry toggles follow-the-leader, but only for team
                        // members. Leaders and players without a team are told why it is refused.
                        if (GlobalData.GetInstance.IsTeamFlag(MapDataClientCmd.TeamFlag.TEAM_STATE_MEMBER))
                        {
                            // The request command is created once and cached, with op 5 fixed at
                            // creation. Each hold only flips value: 0 when already following, 1
                            // otherwise.
                            if (setFollowCmd == null)
                            {
                                setFollowCmd = new ChatClientCmd.stReqSetTeamInfoClientCmd();
                                setFollowCmd.op = 5;
                            }
                            setFollowCmd.value = (byte)(IsFollow ? 0 : 1);
                            NetClient.ClientSendCommand(setFollowCmd);
                        }
                        else if (GlobalData.GetInstance.IsTeamFlag(MapDataClientCmd.TeamFlag.TEAM_STATE_LEADER))
                        {
                            GlobalBehaviour.GetInstance.PlayTts("只有队员才可以开启跟随队长功能", "Only players can turn on the Captain Following function");
                        }
                        else
                        {
                            GlobalBehaviour.GetInstance.PlayTts("你不在队伍中", "You're not in the team");
                        }
                    }
                    else
                    {
                        GlobalData.TeamMember tm = GlobalData.GetInstance.teamMemberList[curTeamMemberListIndex - 1];
                        // A member is followed only when IsVecLegal holds. Otherwise the player is
                        // told the member is too far away.
                        if (tm.IsVecLegal)
                        {
                            this.FollowTarget(tm);
                        }
                        else
                        {
                            GlobalBehaviour.GetInstance.PlayMsgTts("你离对方太远了", "He is too far away from you");
                        }
                    }
                    break;
                case 101://附近怪物
                    // A monster is followed only while it is still in showMonsterList. A stale
                    // reference to a monster that is no longer shown is refused.
                    if (curMonster != null && NpcController.showMonsterList.Contains(curMonster))
                    {
                        FollowTarget(curMonster.transform);
                    }
                    else
                    {
                        GlobalBehaviour.GetInstance.PlayTts("目标不在附近，无法追踪", "The target is not near and can't be tracked");
                    }
                    break;
                case 102://附近玩家
                    if (curEnemyPlayer != null)
                    {
                        FollowTarget(curEnemyPlayer.transform);
                    }
                    else
                    {
                        GlobalBehaviour.GetInstance.PlayTts("目标不在附近，无法追踪", "The target is not near and can't be tracked");
                    }
                    break;
                case 103:
                    // NPC following uses the same visibility and navigation checks as the click
                    // action, but tracks the NPC instead of moving once and opening a dialog.
                    if (NpcController.showNpcList.Contains(curNpc))
                    {
                        if (!NavgationLayer.CanNaviate())
                        {
                            GlobalBehaviour.GetInstance.PlayTts("无法导航", "No navigation");
                            return;
                        }
                        FollowTarget(curNpc.transform);
                    }
                    else
                    {
                        GlobalBehaviour.GetInstance.PlayTts("目标不在附近，无法追踪", "The target is not near and can't be tracked");
                    }
                    break;
                case 104://当前副本
                    if (curPlayer != null)
                    {
                        FollowTarget(curPlayer.transform);
                    }
                    else
                    {
                        GlobalBehaviour.GetInstance.PlayTts("目标不在附近，无法追踪", "The target is not near and can't be tracked");
                    }
                    break;
                case 200://聊天对象（区域聊天）
                case 201://聊天对象（队聊）
                case 202://聊天对象（行会）
                case 203://聊天对象（世界聊天）
                    OnCurChatHold();
                    break;
            }
        }
    }

    /// <summary>
    /// Runs the third gesture. It mostly opens detail views, and on chat lists it uses the same
    /// hold behaviour as OnCurChatHold.
    /// </summary>
    private void ExecuteCurListItemClickThree()
    {
        if (curListLargeType == 4
            || GlobalBehaviour.GetInstance.OnInputClose)
        {
            GlobalBehaviour.GetInstance.OnInputClose = false;
            return;
        }
        if (curListLargeType == 3)
        {
            OnCurChatHold();
        }
        else
        {
            switch (curListLargeType * 100 + curListType[curListLargeType])
            {
                case 100://队伍成员
                    // The index is clamped as in the hold handler. Index 0 is your own entry and
                    // has no detail action here.
                    if (curTeamMemberListIndex > GlobalData.GetInstance.teamMemberList.Count)
                    {
                        curTeamMemberListIndex = GlobalData.GetInstance.teamMemberList.Count;
                    }
                    if (curTeamMemberListIndex > 0)
                    {
                        UserDetail.Create(GlobalData.GetInstance.teamMemberList[curTeamMemberListIndex - 1].id, UserDetail.eUserInfo.eMainUser_player);
                    }
                    break;
                case 102:
                    if (curEnemyPlayer != null)
                        curEnemyPlayer.ShowDetail();
                    break;
                case 104://当前副本
                    if (curPlayer != null)
                        curPlayer.ShowDetail();
                    break;
                case 200://聊天对象（区域聊天）
                case 201://聊天对象（队聊）
                case 202://聊天对象（行会）
                case 203://聊天对象（世界聊天）
                case 204://聊天对象当前聊天对象
                    OnCurChatHold();
                    break;
            }
        }
    }

    /// <summary>
    /// Handles a hold on the selected chat line. For your own message it may offer withdrawal; for
    /// anyone else's it opens their detail view.
    /// </summary>
    void OnCurChatHold()
    {
        if (curChat == null)
        {
            GlobalBehaviour.GetInstance.PlayTts("聊天对象不存在，请重新选择聊天对象", "The chatStr object does not exist. Please reselect the chatStr object. ");
            return;
        }
        if (curChat.userId == GlobalData.GetInstance.RoleInfo.dwUserID) // 自己
        {
            // linkData 1 marks a message that has already been withdrawn (it is set below after a
            // private withdrawal), so holding it again does nothing.
            if (curChat.linkData == 1)
            {
                return;
            }
            if (curListLargeType == 3) // 私聊撤回提示
            {
                GlobalBehaviour.GetInstance.PlayTts("不能撤回私聊消息", "You can not withdraw private chat messages");
            }
            else
            {
                // A linkType above 1 marks a local system message that was never sent to the
                // server, so there is nothing to withdraw.
                if (curChat.linkType > 1) // 系统消息 更改的是本地发的消息 并没有发回服务器
                {
                    GlobalBehaviour.GetInstance.PlayTts("此消息不能撤回", "You can not withdraw these messages");
                    return;
                }
                // The confirmation callback reads curChat, curName and the list fields at the
                // moment the user confirms, not when the dialog opened.
                UIBase.CreateMakeSure("你确定要撤回此消息吗", "Are you sure to withdrew the message", () =>
                {
                    // Withdrawal is allowed only while the server time is within one minute of the
                    // message time. For a message sent at 12:00:00, confirming at 12:01:05 is
                    // refused.
                    if (CGameTime.Instance.GetServerDateTime() > curChat.time.AddMinutes(1))
                    {
                        GlobalBehaviour.GetInstance.PlayTts("只能撤回一分钟以内的消息", "You can only withdraw messages within one minute");
                        return;
                    }
                    var cmd = new ChatClientCmd.stChannelChatClientCmd();
                    cmd.dwFromID = curChat.userId;
                    cmd.linkType = 17;
                    // The message is identified to the server by its sender id and its send time
                    // in seconds, carried in linkData alongside linkType 17.
                    cmd.linkData = CGameTime.GetSecondByDateTime(curChat.time);
                    if (curListLargeType == 3)
                    {
                        cmd.dwType = 1;
                        cmd.pstrName = curName.names;
                        if (GlobalBehaviour.GetInstance.UseEnglish)
                        {
                            curChat.chatStr = "You withdrew a message";
                        }
                        else
                        {
                            curChat.chatStr = "你撤回了一条消息";
                        }
                        // The private message is rewritten locally as a withdrawn notice, and
                        // linkData 1 keeps it from being withdrawn again.
                        curChat.linkType = 0;
                        curChat.linkData = 1;
                    }
                    else
                    {
                        // The channel type is taken from the selected list: 200→2, 201→3, 202→7,
                        // 203→11. Any other key leaves dwType at its default value.
                        switch (curListLargeType * 100 + curListType[curListLargeType])
                        {
                            case 200:
                                cmd.dwType = 2;
                                break;
                            case 201:
                                cmd.dwType = 3;
                                break;
                            case 202:
                                cmd.dwType = 7;
                                break;
                            case 203:
                                cmd.dwType = 11;
                                break;
                        }
                    }
                    NetClient.ClientSendCommand(cmd);
                });
            }
        }
        else
        {
            // A userId of 0 has no user to show, so detail opens only for positive ids.
            if (curChat.userId > 0)
            {
                UserDetail.Create(curChat.userId, UserDetail.eUserInfo.eMainUser_player);
            }
        }
    }

    /// <summary>
    /// Starts the hang-up loop once. CanHangUp runs first, and in a forbidden area it stops a
    /// hang-up that is already running instead of starting one.
    /// </summary>
    public void StartHangUp() {
        var global = GlobalData.GetInstance;
        if (!CanHangUp(global)) return;
        if (hangUpTask == null) {
            // Records which role last used hang-up, so a later change of role can be detected.
            if (GlobalBehaviour.GetInstance.LastHangUpId != global.RoleInfo.dwUserID) {//第一次挂机  或者挂机角色变化
                GlobalBehaviour.GetInstance.LastHangUpId = global.RoleInfo.dwUserID;
            }
            // Following a player and the standalone auto-skill loop are stopped first. Otherwise
            // they would drive movement or skills alongside the hang-up coroutine.
            if (followPlayerTask != null) {
                StopCoroutine(followPlayerTask);
                followPlayerTask = null;
            }
            GlobalBehaviour.GetInstance.IsLastHangUp = true;
            if ((object)autoUseSkillTask != null) {
                StopCoroutine(autoUseSkillTask);
                autoUseSkillTask = null;
            }
            hangUpTask = StartCoroutine(HangUpIEnumerator());
        }
    }

    

/// <summary>
/// Refuses hang-up in listed areas. Any refusal stops a running hang-up, or only speaks a prompt
/// when none is running.
/// </summary>
private bool CanHangUp(GlobalData global)
    {
        //在泡面城市传送点的正上方  
        if (transform.position.y < 25 &&
		    ((global.IsInMainCity &&
            Mathf.Abs(transform.position.x - 2225) < 325 &&
            Mathf.Abs(transform.position.z - 2075) < 325) ||//泡面的地图坐标居然是高架14类一样，是同一张
            (Mathf.Abs(transform.position.x - 1610) < 25 &&
            Mathf.Abs(transform.position.z - 1505) < 30) ||  //长安
            (Mathf.Abs(transform.position.x - 2860) < 25 &&
            Mathf.Abs(transform.position.z - 2440) < 25) ||  //风鸣
            (Mathf.Abs(transform.position.x - 1590) < 25 &&
            Mathf.Abs(transform.position.z - 2215) < 25)))//玉京
        {
            if(hangUpTask != null) StopHangUp();
            else GlobalBehaviour.GetInstance.PlayTts("当前区域不可挂机", "You can not hang-up in current region.");
            return false;
        }

        // Whole maps 9, 60 and 76 are refused. In a gang map, only the corner where both x and z
        // are below 120 is refused.
        if (global.GetMapID == 9 //初始新手村
            || (global.IsInGang && transform.position.x < 120 && transform.position.z < 120) //帮会
            || global.GetMapID == 60 //副本
            || global.GetMapID == 76)//天庭副本
        {
            if (hangUpTask != null) StopHangUp();
            else GlobalBehaviour.GetInstance.PlayTts("当前区域不可挂机", "You can not hang-up in current region.");
            return false;
        }

        return true;
    }

    /// <summary>
    /// Ends hang-up. stopauto=false keeps the auto-skill coroutine running. The end announcement
    /// and state reset happen only if a hang-up was active; accessTargetTask is stopped either way.
    /// </summary>
    public void StopHangUp(bool stopauto = true) {
        if (autoUseSkillTask != null && stopauto) {
            StopCoroutine(autoUseSkillTask);
            autoUseSkillTask = null;
        }
        if (hangUpTask != null) {
            // Negative infinity in hangUpDest is the loop's stop signal, so it is set before the
            // coroutine is stopped.
            hangUpDest = Vector3.negativeInfinity;
            StopCoroutine(hangUpTask);
            hangUpTask = null;
            GlobalBehaviour.GetInstance.PlayMsgTts("挂机结束", "Hang up end");
            AudioManager.GetInstance.AutoAtkMode = false;
            isUseSkill = false;
            GlobalBehaviour.GetInstance.IsLastHangUp = false;
            calAckCnt = 0;
        }
        if (accessTargetTask != null) {
            StopCoroutine(accessTargetTask);
            accessTargetTask = null;
        }
    }

    /// <summary>
    /// Hang-up loop. It anchors at the start position, fights nearby targets and walks back when it
    /// drifts more than HangUpRange from the anchor.
    /// </summary>
    IEnumerator HangUpIEnumerator() {
        if (IsDead) yield break;
        GlobalBehaviour.GetInstance.PlayMsgTts("开始挂机", "Start hang up");
        if (GamePrefs.IsVolumeDownByHangUp.IsOn) AudioManager.GetInstance.AutoAtkMode = true;
        hangUpDest = transform.position;
        StopAutomove(false);
        while (hangUpDest.x != float.NegativeInfinity) //hangUpDest不为nan_inf就是开启挂机
        {
            // While auto-pathing toward a destination with positive x, or while instance is
            // disabled, the loop only waits a frame. Per the existing note, positions read during
            // that time are not reliable.
            if (isAutoMoving && pathDesti.x > 0 || !instance.enabled)//因为正在寻路的时候，切出游戏则回到了初始点
            {
                // 寻路结束或者取消之前要等挂机攻击完回来 不然数据有问题 getposition拿到的是zero
                yield return null;
                continue;
            }
            // Slots 0–5 are scanned each pass. Slot 0 is used whenever it holds a skill; slots 1–5
            // only when their hangType is 2.
            for (int i = 0; i < 6; i++) {
                var skill = GlobalData.GetInstance.keySkill[i];
                if (skill != null && (i <= 0 || skill.hangType == 2)) {
                    if (thisSkillTarget == null || thisSkillTarget.IsDead) {
                        // With no living target, the role either returns to the anchor (and the
                        // break ends this pass) or picks the nearest target within range.
                        if (GetRectDistance(transform.position, hangUpDest) >= GamePrefs.HangUpRange.Value) {
                            AutoMove(hangUpDest, null, 3, 1f);
                            DoMoveEndAction();
                            break;
                        }
                        else {
                            this.GetNearTarget();
                        }
                    }
                    yield return UseSkillIEnumerator(skill, true, 0, false);
                    // A skill can queue a follow-up through nextUseSkillIndex. Values under 99 are
                    // pending; 100 marks the queue empty before the follow-up runs, so each queued
                    // index is used once. Index 9 maps to MobaLayer.skillIndex3.
                    while (nextUseSkillIndex < 99) {
                        var skillIndex = nextUseSkillIndex;
                        nextUseSkillIndex = 100;
                        GlobalData.ActiveSkill nextSkill = skillIndex == 9 ? MobaLayer.skillIndex3 : GlobalData.GetInstance.keySkill[skillIndex];
                        if (nextSkill != null) {
                            yield return UseSkillIEnumerator(nextSkill, true, 0, true);
                        }
                    }
                }
            }
            yield return null;
        }
    }

    /// <summary>
    /// Distance in which height counts double: sqrt(dx² + dz² + 4dy²). For example, dx=3, dz=4
    /// gives 5, while a pure height gap of 3 gives 6.
    /// </summary>
    float GetRectDistance(Vector3 v1, Vector3 v2) {
        return (float)Math.Sqrt(((v1.x - v2.x) * (v1.x - v2.x)) + ((v1.z - v2.z) * (v1.z - v2.z)) + 4 * (v1.y - v2.y) * (v1.y - v2.y));
    }

    /// <summary>
    /// Beeps at the current target's position when that option is on. Nearer targets sound sooner
    /// and higher: at distance 10 the gap is 0.55 s and the pitch 1.4, at distance 20 it is 0.85 s
    /// and 0.8.
    /// </summary>
    void PlayTargetSound() {
        if (GamePrefs.IsPlayTargetSound.IsOn) {
            if (thisSkillTarget != null) {
                var dis = Vector3.Distance(transform.position, thisSkillTarget.transform.position);
                var delayTime = dis * 0.03f + 0.25f;
                var pitch = 2 - dis * 0.06f;
                if (Time.time - lastPlayTargetSoundTime > delayTime) {
                    AudioManager.GetInstance.PlayAudio(
                        "Sound/Tips/SkillTarget",
                        AudioManager.AudioType.twonormal,
                        thisSkillTarget.transform.position,
                        0,
                        null,
                        audiosource => {
                            audiosource.pitch = pitch;
                        });
                    lastPlayTargetSoundTime = Time.time;
                }
            }
        }
    }

    /// <summary>
    /// Reselects whoever last attacked you: type 0 looks up a player, type 1 a monster and then a
    /// pet. An id that is no longer present selects nothing.
    /// </summary>
    public void SelectLastAtkSelfTarget() {
        if (lastAtkSelfType == 0) {
            PlayerController playerController = null;
            PlayerController.playerDict.TryGetValue(lastAtkSelfId, out playerController);
            if (playerController != null)
                SelectTarget(playerController);
        }
        else if (lastAtkSelfType == 1) {
            MonsterController monsterController = null;
            if (NpcController.monsterDict.TryGetValue(lastAtkSelfId, out monsterController)) {
                SelectTarget(monsterController, 1);
            }
            else if (PetController.petDict.ContainsKey(lastAtkSelfId)) SelectTarget(PetController.petDict[lastAtkSelfId], 1);
        }
    }

    /// <summary>
    /// Asks the server for the next PK mode in the cycle 1→0→8→3→1. Local pkmode is not changed
    /// here, and any other current value sends nothing.
    /// </summary>
    void SwitchPkMode() {
        if (GlobalData.GetInstance.RoleInfo.pkmode == 1) {
            //进入和平模式
            NetClient.ClientSendCommand(new UserMagicClientCmd.stPKModeClientCmd { byPKMode = 0 });
        }
        else if (GlobalData.GetInstance.RoleInfo.pkmode == 0) {
            NetClient.ClientSendCommand(new UserMagicClientCmd.stPKModeClientCmd { byPKMode = 8 });
        }
        else if (GlobalData.GetInstance.RoleInfo.pkmode == 8) {
            NetClient.ClientSendCommand(new UserMagicClientCmd.stPKModeClientCmd { byPKMode = 3 });
        }
        else if (GlobalData.GetInstance.RoleInfo.pkmode == 3) {
            NetClient.ClientSendCommand(new UserMagicClientCmd.stPKModeClientCmd { byPKMode = 1 });
        }
    }

    void QuickUse(byte index) {
        // On map 70, key 3 casts skill slot 9 and keys 0–2 use the item table entry 859+index.
        // Cooldown, full HP (key 1 only) and in-fight use (flag bit 8 in dwUseType) are checked
        // before the server is asked. Higher keys do nothing there.
        if (GlobalData.GetInstance.GetMapID == 70u) {
            if (3 == index) {
                UseSkill(9);
            }else if (index <= 2) {
                var obj = CTableManagerSys.GetObjectBase(859u + index);
                var time = GlobalData.GetInstance.GetItemUseRemainTime(obj);
                if (time > 0) {
                    GlobalBehaviour.GetInstance.PlayTts(CGameTime.Instance.GetTimeRemain(time) + "后才可以使用",
                        "It can be used in " + CGameTime.Instance.GetTimeRemain(time));
                }
                else if (index == 1 && this.hp >= this.maxhp) {
                    GlobalBehaviour.GetInstance.PlayTts("你的生命已满，无需使用", "Your HP is equal to the Max HP. You don't need to use it.");
                }
                else if ((obj.dwUseType & 8) != 0 && IsInFight) { // 不能战斗的道具
                    GlobalBehaviour.GetInstance.PlayTts(CTableManagerSys.GetYuyanbaoDes(153),null);
                }
                else {
                    NetClient.ClientSendCommand(new MapDataClientCmd.stMobaCureClientCmd() { type = index });
                }
            }
            return;
        }
        // Past the special map, the order is: a tower in MengHuaiJian, then a pet bound to the
        // key, then a bound item. The first one that applies ends the call.
        if (MengHuaiJian.IsInMengHuaiJian()) {
            MengHuaiJian.AddArrowTower();
            return;
        }

        if (CallPet(index)) return;
        uint id = 0;
        GlobalData.GetInstance.quickUsePropDict.TryGetValue(index, out id);
        // A key with no bound item id, or an id that no longer matches a held item, does nothing.
        if (id == 0) {
            return;
        }
        ItemClientCmd.stClientObject info = null;
        if (GlobalData.GetInstance.propertyInfoDic.TryGetValue(id, out info)) {
            GlobalData.GetInstance.UseItem(id, CTableManagerSys.GetObjectBase(info.dwObjectID), false);
        }
    }

    /// <summary>
    /// Picks the pet bound to quick key index, trying bound pets in ascending order of their stored
    /// byte value. A pet qualifies if its ai is 6 or at least 60 seconds have passed since
    /// death_time, and its move type suits the role's current movement.
    /// </summary>
    bool GetFirstPet(byte index, ref Pet pet) {
        Dictionary<uint, byte> petIdDict = null;
        if (GlobalData.GetInstance.dictQuickCallPet.TryGetValue(index, out petIdDict) && petIdDict.Count > 0) {
            foreach (var kv in petIdDict.OrderBy(kv => kv.Value).ToList()) {
                if (kv.Key <= 0) continue;
                // Each TryGetValue overwrites pet, so after the loop pet is the first qualifying
                // pet when the loop broke out, and otherwise the last pet looked up. The method
                // returns true whenever pet is non-null.
                if (GlobalData.GetInstance.dictPet2021.TryGetValue(kv.Key, out pet)) {
                    if (pet.ai == 6 || CGameTime.Instance.GetTimestamp() >= pet.death_time + 60) { // 状态合法 限制是因为重复点进入出战状态滞后了需要自己提前限制
                        NpcBase npcBase = CTableManagerSys.GetNpcBase((uint)pet.npc_id);
                        bool isRightMoveType = false;
                        // On land, move types 1 and 2 match; in flight only 2; swimming only 3. A
                        // pet that moves the same way as its host matches in every state.
                        switch (MoveState) {
                            case MoveStateEnum.Land:
                                isRightMoveType = npcBase.byMoveType == 1
                                    || npcBase.byMoveType == 2;
                                break;
                            case MoveStateEnum.Fly:
                                isRightMoveType = npcBase.byMoveType == 2;
                                break;
                            case MoveStateEnum.Swim:
                                isRightMoveType = npcBase.byMoveType == 3;
                                break;
                        }
                        if (UserMagicClientCmd.eMoveType.eMoveType_same_as_host == npcBase.MoveType) { // 同主角移动
                            isRightMoveType = true;
                        }
                        if (isRightMoveType) {
                            break;
                        }
                    }
                }
            }
        }
        if (pet == null) {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Returns true when the key is bound to a pet, which stops QuickUse from trying items. The
    /// fight request is sent only when the pet's ai is 2.
    /// </summary>
    bool CallPet(byte index) {
        Pet pet = null;
        if (!GetFirstPet(index, ref pet)) {
            return false;
        }
        if (pet != null) {
            if (pet.ai == 2) {
                PetLayer.SetPetFight(pet);
            }
            else {
                GlobalBehaviour.GetInstance.PlayTts("已经出战", "It's fighting already");
            }
        }
        return true;
    }

    /// <summary>
    /// Sends the skill request only when some pet has ai 6. Otherwise nothing is played or sent.
    /// </summary>
    public void PetUseYuShouSkill() {
        bool isExist = false;
        foreach (var kv in GlobalData.GetInstance.dictPet2021) {
            if (kv.Value.ai == 6) {
                isExist = true;
                break;
            }
        }
        if (!isExist) {
            return;
        }
        AudioManager.GetInstance.PlayAudio("Sound/System/click", AudioManager.AudioType.twonormal, (Transform)null);
        NetClient.ClientSendCommand(new PetClientCmd.stUseYuShouSkillPetClientCmd());
    }

    /// <summary>
    /// Speaks the skill of the first pet whose ai is not 2, including how many seconds remain
    /// before it can be used. If that pet has no such skill the loop stops and false is returned
    /// without checking other pets.
    /// </summary>
    public bool ShowPetYuShouSkill() {
        foreach (var kv in GlobalData.GetInstance.dictPet2021) { // 有且只有0~1个
            if (kv.Value.ai != 2) { // 不是正在出战的宠物
                if (kv.Value.skill_yushou.Count <= 0 || kv.Value.skill_yushou[0] <= 0) { //值为0
                    break;
                }
                SkillBase skillBase = CTableManagerSys.GetSkillBase((uint)kv.Value.skill_yushou[0], 1);
                int time = PetLayerBase.getSkillLeftSeconds(skillBase.wdID);
                string s2 = 0 < time ? "，" + time.ToString() + "秒后可用" : "";
                string s3 = 0 < time ? ", is usable in " + time.ToString() + " seconds" : "";
                GlobalBehaviour.GetInstance.PlayTts(skillBase.pstrName + s2 + "，" + skillBase.strDesc, skillBase.pstrName + s3 + ", " + skillBase.strDesc);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Announces what QuickUse would do for the same key, checking in the same order: special map,
    /// tower, pet, item.
    /// </summary>
    void SpeakQuickUse(byte index) {
        if (GlobalData.GetInstance.GetMapID == 70u) {
            if (3 == index) {
                SpeakSkillInfo(MobaLayer.skillIndex3);
            }
            else if (index <= 2) {
                var obj = CTableManagerSys.GetObjectBase(859u + index);
                var time = GlobalData.GetInstance.GetItemUseRemainTime(obj);
                // A remaining time of 0 or less adds nothing, since a null concatenates as empty.
                // Otherwise the whole seconds are spoken before the description.
                GlobalBehaviour.GetInstance.PlayTts(obj.strName + "，" + (time > 0 ? ((int)time).ToString() + "秒后可用，" : null) + obj.strDesc,
                    obj.strName + ", " + (time > 0 ? " is usable in " + ((int)time).ToString() + " seconds. " : null) + obj.strDesc);
            }
            return;
        }
        if (MengHuaiJian.IsInMengHuaiJian()) {
            GlobalBehaviour.GetInstance.PlayTts("在当前位置放置一个一级箭塔，需要100金币", "It takes 100 gold to place a Arrow tower 1 in the current position");
            return;
        }
        Pet pet = null;
        if (GetFirstPet(index, ref pet)) {
            if (pet != null) {
                if (pet.ai != 2) {
                    GlobalBehaviour.GetInstance.PlayTts("召唤" + PetLayer.GetPetName(pet) + "，当前已出战", "Summon " + PetLayer.GetPetName(pet) + ", now it's fighting");
                }
                else {
                    GlobalBehaviour.GetInstance.PlayTts("召唤" + PetLayer.GetPetName(pet), "Summon " + PetLayer.GetPetName(pet));
                }
            }
            return;
        }
        uint id = 0;
        GlobalData.GetInstance.quickUsePropDict.TryGetValue(index, out id);
        if (id == 0)
            return;
        ItemClientCmd.stClientObject info = null;
        if (GlobalData.GetInstance.propertyInfoDic.TryGetValue(id, out info)) {
            var obj = CTableManagerSys.GetObjectBase(info.dwObjectID);
            var time = GlobalData.GetInstance.GetItemUseRemainTime(obj);
            // Items are announced with the held count from dwNum, followed by any remaining
            // cooldown and the item description.
            GlobalBehaviour.GetInstance.PlayTts(obj.strName + info.dwNum + "个，" + (time > 0 ? ((int)time).ToString() + "秒后可用，" : null) + obj.strDesc,
                obj.strName + " " + info.dwNum + ", " + (time > 0 ? " is usable in " + ((int)time).ToString() + " seconds. " : null) + obj.strDesc);
        }
    }

    /// <summary>
    /// Replays lastMusic as background music. An empty or null name is skipped.
    /// </summary>
    public void PlayLastMusic() {
        if (!string.IsNullOrEmpty(lastMusic)) {
            AudioManager.GetInstance.PlayBgMusic(lastMusic);
        }
    }

    /// <summary>
    /// Clears the in-fight flag after time seconds and drops the stored handle, presumably the one
    /// held for this delay.
    /// </summary>
    IEnumerator WaitForSetNotInFight(float time) {
        yield return new WaitForSeconds(time);
        if(delaySetNotInFight != null) delaySetNotInFight = null;
        IsInFight = false;
    }
}
