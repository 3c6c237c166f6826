/*
 * Client-side guild handling kept on the shared GlobalData object: it updates the member list,
 * applicant list, guild list and guild-name cache from server commands, and builds the outgoing
 * guild requests. Member commands go through AddMember/RemoveMember and then UpdateOnlineNum, so
 * the cached counters follow every change. The bonfire quiz block takes quiz-state commands,
 * renames and raises or lowers the answer areas, and shows or hides NPCs 506–509 through
 * ShowGangNpcArea. The chat block loads the protobuf chat archive per user, merges saved public
 * channels into allChatDic, and writes it back on every private-chat change.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ProtoBuf;
using UnityEngine;
using UnityEngine.UI;

public partial class GlobalData
{
    public List<NameInfo> privateChatList
    {
        // Reads through to privateChatData, so CheckLoadSavedChatData must have set that object
        // before any caller touches the private chat list.
        get { return privateChatData.privateChatList; }
    }

    public CUnionMember FindMember(uint id)
    {
        // Linear search by character id; returns the first match or null.
        return memberSortList.Find(o => o.dwCharID == id);
    }

    public void showUnionMemberStatusChange(GlobalData.CUnionMember mem, byte statusNew)
    {
        // Skips the notice when the online-notice preference is off, when the member is the local
        // player, or when the status would not change.
        if (!GamePrefs.IsUnionMemberOnline.IsOn || mem.dwCharID == RoleInfo.dwUserID || mem.byStatus == statusNew) return;
        string msg = null;
        // Status 0 counts as offline and 1 or 2 as online; a move between 1 and 2 produces no
        // message. The notice goes to chat channel 7 without further flags.
        if (mem.byStatus == 0 && (statusNew == 1 || statusNew == 2))
            msg = mem.memberName + (GlobalBehaviour.GetInstance.UseEnglish ? " is online" : "上线了");
        else if ((mem.byStatus == 1 || mem.byStatus == 2) && statusNew == 0)
            msg = mem.memberName + (GlobalBehaviour.GetInstance.UseEnglish ? " is offline" : "下线了");
        if (msg != null) AddChatToList(7, new ChatDataBuff(msg), false);
    }

    public void AddMember(UnionClientCmd.stUnionRember member, bool setOL)
    {
        // Members are keyed by dwCharID. An unknown id gets a new entry, so a member seen for the
        // first time never produces an online/offline notice.
        var mem = memberSortList.Find(x => x.dwCharID == member.dwCharID);
        if (mem == null)
        {
            mem = new CUnionMember();
            memberSortList.Add(mem);
        }
        else if (setOL) showUnionMemberStatusChange(mem, member.byStatus);
        mem.SetData(member);
        // byStatus is taken from the command only when setOL is set; the INFO and NEWMEMBER paths
        // keep whatever SetData left in it.
        if (setOL) mem.byStatus = member.byStatus;
    }

    public void RemoveMember(uint id)
    {
        // Removes only the first entry with this id and leaves the list unchanged when none
        // matches.
        for (int i = 0; i < memberSortList.Count; i++)
        {
            if (memberSortList[i].dwCharID == id)
            {
                memberSortList.RemoveAt(i);
                break;
            }
        }
    }

    public void UpdateOnlineNum()
    {
        // Rebuilds every counter from scratch. For example, members with status {0,1,2} and
        // positions {officer, premier, none} give online 2, leader 1, assist 1, member 3.
        dwOnlineNum = 0; dwLeaderNum = 0; dwAssistNum = 0;
        for (int i = 0; i < memberSortList.Count; i++)
        {
            if (memberSortList[i].byStatus != 0) dwOnlineNum++;
            if (memberSortList[i].memberPosType == enumPosType.ePosTypeOfficer) dwLeaderNum++;
            if (memberSortList[i].memberPosType == enumPosType.ePosTypePremier) dwAssistNum++;
        }
        dwMemberNum = (uint)memberSortList.Count;
    }

    /// <summary>
    /// For officers, true once the officer count has reached the guild's limit. For premiers, true
    /// as soon as one exists. Any other position returns false.
    /// </summary>
    public bool IsStuffEnough(enumPosType tyep)
    {
        switch (tyep)
        {
            case enumPosType.ePosTypeOfficer:
                return dwLeaderNum >= myUnion.dwLeaderMaxNum;
            case enumPosType.ePosTypePremier:
                return dwAssistNum > 0;
        }
        return false;
    }

    public bool IsBuidUp(UnionClientCmd.eUnionBuild para)
    {
        // For the main hall: true when at least two of the four side halls are at or above the
        // hall level. With hall 3 and side halls {3,4,2,1}, the count is 2, so it returns true.
        // For a side hall: true while that hall is below the main hall level.
        switch (para)
        {
            case UnionClientCmd.eUnionBuild.eUnion_base:
                int num = 0;
                if (myUnion.qingLongLevel >= myUnion.dwlevel)
                    num++;
                if (myUnion.baiHuLevel >= myUnion.dwlevel)
                    num++;
                if (myUnion.zhuQueLevel >= myUnion.dwlevel)
                    num++;
                if (myUnion.xuanWuLevel >= myUnion.dwlevel)
                    num++;
                return num >= 2;

            case UnionClientCmd.eUnionBuild.eUnion_qinglong:
                return myUnion.qingLongLevel < myUnion.dwlevel;

            case UnionClientCmd.eUnionBuild.eUnion_baihu:
                return myUnion.baiHuLevel < myUnion.dwlevel;

            case UnionClientCmd.eUnionBuild.eUnion_zhuque:
                return myUnion.zhuQueLevel < myUnion.dwlevel;

            case UnionClientCmd.eUnionBuild.eUnion_xuanwu:
                return myUnion.xuanWuLevel < myUnion.dwlevel;

            default:
                return false;
        }
    }

    public bool HaveMyUnion(string extra = null, string extra2 = null)
    {
        // A missing guild object or unionID 0 both count as no guild. LeaveUnion relies on this by
        // zeroing the id.
        bool succ = myUnion != null && myUnion.unionID != 0;
        // Speaks only when the check fails and extra is given; extra is appended to the Chinese
        // text and extra2 to the English text.
        if (!succ && extra != null)
            GlobalBehaviour.GetInstance.PlayTts("您" + (succ ? "已" : "没") + "有帮派" + extra, "You have " + (succ ? "a " : "no ") + "gang yet" + extra2, null);
        return succ;
    }

    public void OnGetUnoin(UnionClientCmd.UnionBaseInfo info)
    {
        // Stores the guild's name in the name cache as well, so RequestGuildName can answer for
        // this guild without a server round trip.
        myUnion.Copy(info);
        mDicUnionNames[info.unionID] = info.unionName;
    }

    public void RtnUnionList(UnionClientCmd.stUnionInfoApply[] unionInfo)
    {
        bool shouldRrefresh = false;
        for (int i = 0; i < unionInfo.Length; i++)
        {
            // Merges the incoming entries into mUnionList by dwUnionID and updates the ones that
            // already exist. The UI refresh is flagged only when a new guild appears.
            UnionClientCmd.stUnionInfoApply union = mUnionList.Find(delegate (UnionClientCmd.stUnionInfoApply d) { return d.dwUnionID == unionInfo[i].dwUnionID; });
            if (union == null)
            {
                union = new UnionClientCmd.stUnionInfoApply();
                mUnionList.Add(union);
                shouldRrefresh = true;
            }
            union.SetData(unionInfo[i]);
            // Only fills missing names and never overwrites an existing one, including a null
            // placeholder left by RequestGuildName.
            if (!mDicUnionNames.ContainsKey(union.dwUnionID))
            {
                mDicUnionNames.Add(union.dwUnionID, union.unionName);
            }
        }
        // With no guilds at all, it announces that and returns before sorting or refreshing the
        // UI.
        if (mUnionList.Count == 0)
        {
            GlobalBehaviour.GetInstance.PlayMsgTts("目前没有玩家创立帮派", "There is no player to create a union at the moment", null);
            return;
        }
        else if (mUnionList.Count > 1)
        {
            // Higher level first; equal levels sort by name ascending. Levels/names
            // (3,"C"),(5,"B"),(5,"A") end up as A, B, C.
            mUnionList.Sort((a, b) => a.level == b.level ? a.unionName.CompareTo(b.unionName) : (a.level > b.level ? -1 : 1));
        }
        if (shouldRrefresh)
        {
            var ui = GlobalBehaviour.GetInstance.GetUILayer<UnionListLayer>();
            if (ui != null)
            {
                ui.UpdateUnionList();
            }
        }
    }

    /// <summary>
    /// Answers a name request sent by RequestGuildName. It fills the cache, then assigns the name
    /// to each queued player who is still loaded and still in that guild, and finally drops the
    /// queue.
    /// </summary>
    public void ResponseGuildName(uint unionID, string strName)
    {
        if (mDicUnionNames.ContainsKey(unionID))
        {
            mDicUnionNames[unionID] = strName;
        }
        else
        {
            mDicUnionNames.Add(unionID, strName);
        }
        // Indexes the pending map directly, so a reply is expected only for an id that
        // RequestGuildName queued.
        List<uint> roids = mDicRequestUnionName[unionID];
        for (int i = 0; i < roids.Count; i++)
        {
            PlayerController role = null;
            if (PlayerController.playerDict.TryGetValue(roids[i], out role) && role != null && role.unionID == unionID)
            {
                role.unionName = strName;
            }
        }
        mDicRequestUnionName.Remove(unionID);
    }

    /// <summary>
    /// Returns the cached name, or null while a request is pending. The first call for an unknown
    /// id stores a null placeholder, opens a waiter list, and sends one stReqUnionNameClientCmd.
    /// Later calls during the wait only add the player's temp id, once each, so the reply can
    /// update them.
    /// </summary>
    public string RequestGuildName(uint unionID, uint userTempID)
    {
        if (mDicUnionNames.ContainsKey(unionID))
        {
            // A non-null cached name is returned right away and no waiter is recorded.
            if (mDicUnionNames[unionID] == null && mDicRequestUnionName.ContainsKey(unionID) && !mDicRequestUnionName[unionID].Contains(userTempID))
                mDicRequestUnionName[unionID].Add(userTempID);
            return mDicUnionNames[unionID];
        }
        else
        {
            mDicUnionNames.Add(unionID, null);
            mDicRequestUnionName.Add(unionID, new List<uint>());
            if (!mDicRequestUnionName[unionID].Contains(userTempID))
                mDicRequestUnionName[unionID].Add(userTempID);
            NetClient.ClientSendCommand(new UnionClientCmd.stReqUnionNameClientCmd
            {
                dwUnionID = unionID
            });
        }
        return null;
    }

    /// <summary>
    /// Zeroing unionID makes HaveMyUnion report no guild. It then clears the member list and
    /// counters, closes the guild panel, and leaves guild voice.
    /// </summary>
    public void LeaveUnion()
    {
        if (myUnion != null)
        {
            myUnion.unionID = 0;
        }
        if (memberSortList != null)
        {
            memberSortList.Clear();
        }
        dwLeaderNum = dwAssistNum = 0;
        dwMemberNum = dwOnlineNum = 0;
        var ui = GlobalBehaviour.GetInstance.GetUILayer<MyUnionLayer>();
        if (ui != null) ui.DestroySelf(true);
        if (RoleController.GetInstance != null) RoleController.GetInstance.QuitGangVoice();
    }

    public void OnMemberInfoChange(UnionClientCmd.stUnionRember cmdInfo)
    {
        // The raw status byte selects the action. Offline/online updates the member and may post
        // the presence notice. Fire removes the member. A new member is added and also removed
        // from the applicant list. Info only updates data.
        switch ((UnionClientCmd.eUNIONMEMBER)cmdInfo.byStatus)
        {
            case UnionClientCmd.eUNIONMEMBER.UNION_MEMBER_STATUS_OFFLINE:
            case UnionClientCmd.eUNIONMEMBER.UNION_MEMBER_STATUS_ONLINE:
                AddMember(cmdInfo, true);
                break;
            case UnionClientCmd.eUNIONMEMBER.UNION_MEMBER_STATUS_FIRE:
                RemoveMember(cmdInfo.dwCharID);
                break;
            case UnionClientCmd.eUNIONMEMBER.UNION_MEMBER_STATUS_NEWMEMBER:
                AddMember(cmdInfo, false);
                RemoveApply(cmdInfo.dwCharID);
                break;
            case UnionClientCmd.eUNIONMEMBER.UNION_MEMBER_STATUS_INFO:
                AddMember(cmdInfo, false);
                break;
        }
        // Counters are recomputed after every member command, whatever branch ran.
        UpdateOnlineNum();
        // Only raw status values 2 and 3 refresh the open guild panel, and value 3 also refreshes
        // its applicant view.
        if (cmdInfo.byStatus == 2 || cmdInfo.byStatus == 3)
        {
            var ui = GlobalBehaviour.GetInstance.GetUILayer<MyUnionLayer>();
            if (ui != null)
            {
                if (cmdInfo.byStatus == 3) ui.UpdateApplyHandle();
                ui.UpdateUnionInfo();
                ui.UpdateMyUnionMember();
            }
        }
    }
    public void RemoveApply(uint id)
    {
        // Removes only the first applicant with this character id.
        for (int i = 0; i < mVecApplys.Count; i++)
        {
            if (mVecApplys[i].dwCharID == id)
            {
                mVecApplys.RemoveAt(i);
                return;
            }
        }
    }
    public void MemberPowerChange(UnionClientCmd.stReturnUnionMemberInfoClientCmd cmdInfo)
    {
        // The power value is applied to the local player's own member entry only. If the member
        // list does not contain the player yet, only the panel refresh happens.
        var currMem = FindMember(RoleInfo.dwUserID);
        if (currMem != null)
        {
            currMem.SetPower(cmdInfo.byPower);
        }
        var ui = GlobalBehaviour.GetInstance.GetUILayer<MyUnionLayer>();
        if (ui != null)
        {
            ui.UpdateMyUnionMember();
        }
    }

    public void MemberList(UnionClientCmd.stAllUnionMemberClientCmd cmdInfo)
    {
        // Full replacement: the list is emptied first, so AddMember always creates fresh entries
        // here and no presence notices fire even though setOL is true.
        memberSortList.Clear();
        for (int i = 0; i < cmdInfo.size; i++)
        {
            if (cmdInfo.memberList[i] != null)
                AddMember(cmdInfo.memberList[i], true);
        }
        UpdateOnlineNum();
    }

    public void RtnUnionApplyList(UnionClientCmd.stRtnApplyListClientCmd cmdInfo)
    {
        mVecApplys.Clear();
        for (int i = 0; i < cmdInfo.num; i++)
        {
            // Applicants who are already members are filtered out. This depends on the member list
            // being loaded before the apply list arrives.
            if (FindMember(cmdInfo.list[i].dwCharID) == null)
            {
                mVecApplys.Add(cmdInfo.list[i]);
            }
        }
        // An empty result is announced and the panel is not refreshed.
        if (mVecApplys.Count == 0)
        {
            GlobalBehaviour.GetInstance.PlayTts("目前没有玩家申请加入帮派", "No player has applied to join the union at the moment");
            return;
        }
        else
        {
            var ui = GlobalBehaviour.GetInstance.GetUILayer<MyUnionLayer>();
            if (ui != null)
            {
                ui.UpdateApplyHandle();
            }
        }
    }

    public void OnNoteChange(byte type, string noteBuf)
    {
        if (!HaveMyUnion()) return;
        // An empty text is replaced by a fixed placeholder before storing. Type 0 sets the notice;
        // any other type sets the declaration.
        if (string.IsNullOrEmpty(noteBuf)) noteBuf = "无";
        if (type == 0)
        {
            myUnion.dwNote = noteBuf;
            GlobalBehaviour.GetInstance.PlayMsgTts("帮派公告已修改", "The gang announcement has been modified");
        }
        else
        {
            myUnion.xuanyan = noteBuf;
            GlobalBehaviour.GetInstance.PlayMsgTts("帮派宣言已修改", "The gang declaration has been modified");
        }
    }

    public void OnInviteMember(UnionClientCmd.stAddMemberToUnionClientCmd cmdInfo)
    {
        // Invites from someone on the bad-relation list, and invites whose byState is not 0, are
        // dropped silently.
        if (IsRelation(cmdInfo.memberID, RelationClientCmd.eRELATION_TYPE.RELATION_TYPE_BAD)) return;
        if (cmdInfo.byState != 0) return;
        // During a fight, a new invite is queued in unionInviteMsgList and only announced.
        // Otherwise, and also when the same invite is already queued, a yes/no dialog opens right
        // away.
        if (RoleController.GetInstance.IsInFight && !unionInviteMsgList.Contains(cmdInfo))
        {
            unionInviteMsgList.Add(cmdInfo);
            GlobalBehaviour.GetInstance.PlayMsgTts(string.Format("{0}邀请您加入{1}帮派，点击帮派按钮进行选择", cmdInfo.memberName, cmdInfo.unionName),
                string.Format("{0} invite you join the gang named {1}, You can click the Gang button in main interface to select", cmdInfo.memberName, cmdInfo.unionName));
        }
        else
        {
            var tips = string.Format("{0}邀请您加入{1}帮派，是否加入？", cmdInfo.memberName, cmdInfo.unionName);
            var tipEn = string.Format("{0} invite you join the gang named {1}, Do you agree to the request to join?", cmdInfo.memberName, cmdInfo.unionName);
            var select = UIBase.CreateMakeSelect(tips, tipEn, PanelID.SmallTipPanel);
            select.AddOption("同意", "Yes,I do", () => InviteCallback(cmdInfo.memberID, UnionClientCmd.UNION_ADD_MEMBER.ANSWER_YES));
            select.AddOption("拒绝", "No,I don't", () => InviteCallback(cmdInfo.memberID, UnionClientCmd.UNION_ADD_MEMBER.ANSWER_NO));
        }
    }

    /// <summary>
    /// Replies to the inviter: memberID carries the inviter's id and byState carries the chosen
    /// answer.
    /// </summary>
    private void InviteCallback(uint data, UnionClientCmd.UNION_ADD_MEMBER type)
    {
        NetClient.ClientSendCommand(new UnionClientCmd.stAddMemberToUnionClientCmd
        {
            memberID = data,
            byState = (byte)type
        });
    }

    /// <summary>
    /// The returned times are not read; only the success notice is played.
    /// </summary>
    public void RtnBossTime(ushort[] data)
    {
        GlobalBehaviour.GetInstance.PlayMsgTts("修改攻打帮派首领时间成功", "Success to modify the time of attacking the gang boss");
    }

    public void SendUnionJoinApply(uint unionId)
    {
        // Cross-server play or already having a guild stop the request. Requests less than one
        // second after the previous one are refused with a notice.
        if (IsCrossServer(true)) return;
        if (HaveMyUnion()) return;
        if (Time.time - applyJoinTimer < 1f)
        {
            GlobalBehaviour.GetInstance.PlayTts("操作太频繁了", "The operation is too frequent.");
            return;
        }
        // The timer is reset before the function-open check, so a refused attempt still starts the
        // one-second cooldown.
        applyJoinTimer = Time.time;
        if (IsFuncOpen(MapDataClientCmd.eFuncOpen.ePlatForm_bangpai))
        {
            var cmd = new UnionClientCmd.stApplyForAddUnionClientCmd();
            // A positive id applies to that guild with status 0. Id 0 sends status 4 and leaves
            // dwUnionID unset.
            if (unionId > 0)
            {
                cmd.dwUnionID = unionId;
                cmd.status = 0;
            }
            else
                cmd.status = 4;
            cmd.pName = RoleController.GetInstance.name;
            cmd.dwCharID = RoleInfo.dwUserID;
            cmd.wdOccupation = RoleController.GetInstance.dwBodyID;
            // The role level is cast to byte, so levels above 255 wrap.
            cmd.level = (byte)RoleInfo.level;
            cmd.dwApplyTime = CGameTime.Instance.GetTimestamp();
            NetClient.ClientSendCommand(cmd);
        }
        else
        {
            GlobalBehaviour.GetInstance.PlayMsgTts("10级以后才能加入帮派", "Only your level more than 10 can join a gang");
        }
    }

    /// <summary>
    /// Marks the single applied guild in the cached list; guilds not in mUnionList are ignored. The
    /// notice text comes from table entry 15278.
    /// </summary>
    public void ApplyCallBack(UnionClientCmd.stApplyForAddUnionClientCmd cmd)
    {
        var union = mUnionList.Find(x => x.dwUnionID == cmd.dwUnionID);
        if (union != null) union.applied = 1;
        GlobalBehaviour.GetInstance.PlayTts(CTableManagerSys.GetYuyanbaoDes(15278));
    }

    /// <summary>
    /// Reply carrying several guild ids: each cached one is marked as applied, then the notice from
    /// table entry 15453 plays.
    /// </summary>
    public void ApplyCallBack(UnionClientCmd.stAutoApplyAddUnionRetClientCmd cmd)
    {
        foreach (var item in cmd.unionIDList)
        {
            var union = mUnionList.Find(x => x.dwUnionID == item);
            if (union != null) union.applied = 1;
        }
        GlobalBehaviour.GetInstance.PlayTts(CTableManagerSys.GetYuyanbaoDes(15453));
    }

    /// <summary>
    /// True for the master, or when the local position's enum value is strictly greater than the
    /// other member's.
    /// </summary>
    public bool IsGovernPower(enumPosType hisPower)
    {
        var currPower = GetMyUnionPos;
        return (currPower == enumPosType.ePosTypeMaster || currPower > hisPower);
    }

    /// <summary>
    /// Member-handling powers need position value 2 or more; alias, notice, copy-opening and
    /// building upgrades need 3 or more. Any other power is denied.
    /// </summary>
    public bool IsManager(UnionClientCmd.UNIONPOWER power, string extra = null, string extra2 = null)
    {
        var pos = GlobalData.GetInstance.GetMyUnionPos;
        bool hasPower = false;
        switch (power)
        {
            case UnionClientCmd.UNIONPOWER.ADD_MEMBER:
            case UnionClientCmd.UNIONPOWER.FIRE_MEMBER:
            case UnionClientCmd.UNIONPOWER.APPLYDEAL:
                hasPower = (int)pos >= 2;
                break;
            case UnionClientCmd.UNIONPOWER.CHANGE_ALIAS:
            case UnionClientCmd.UNIONPOWER.NOTIFY:
            case UnionClientCmd.UNIONPOWER.OPEN_COPY:
            case UnionClientCmd.UNIONPOWER.UpGradeBuild:
                hasPower = (int)pos >= 3;
                break;
        }
        // Speaks the refusal only when extra is non-empty; extra goes into the Chinese text and
        // extra2 into the English text.
        if (!hasPower && !string.IsNullOrEmpty(extra))
            GlobalBehaviour.GetInstance.PlayTts("权限不足" + extra, "No Permission in " + extra2);
        return hasPower;
    }

    /// <summary>
    /// Echoes the applicant's fields back, with the local guild's id and the chosen apply state.
    /// directAdd is fixed at 0.
    /// </summary>
    public void SendHandApplyCmd(UnionClientCmd.stApplyForAddUnionClientCmd cmdInfo, UnionClientCmd.applyState type)
    {
        NetClient.ClientSendCommand(new UnionClientCmd.stApplyForAddUnionClientCmd
        {
            pName = cmdInfo.pName,
            dwUnionID = myUnion.unionID,
            dwCharID = cmdInfo.dwCharID,
            wdOccupation = cmdInfo.wdOccupation,
            level = cmdInfo.level,
            dwApplyTime = cmdInfo.dwApplyTime,
            status = (byte)type,
            directAdd = 0
        });
    }

    #region 升级

    /// <summary>
    /// Builds a confirmation dialog for upgrading one building. For the main hall, lvNow is the
    /// hall level and lvNext is one above it. For a side hall, both end up as the current level
    /// plus one, because ++lvNow is assigned to both.
    /// </summary>
    private void ShowUpBuild(byte val)
    {
        int lvNow = -1;
        int lvNext = -1;
        string tip = null;
        string tipEn = null;
        switch ((UnionClientCmd.eUnionBuild)val)
        {
            case UnionClientCmd.eUnionBuild.eUnion_base:
                lvNow = myUnion.dwlevel;
                lvNext = lvNow + 1;
                tip = "提升聚义厅至{0}级需要至少两个其他建筑达到{1}级并消耗{2}帮派资金，当前拥有{3}帮派资金";
                tipEn = "Upgrade JuYi Hall to level {0} need  at least other two level {1} buildings and cost {2} gang fund，current gang fund is {3}";
                break;
            case UnionClientCmd.eUnionBuild.eUnion_qinglong:
                lvNext = lvNow = myUnion.qingLongLevel;
                lvNext = ++lvNow;
                tip = "提升青龙堂至{0}级需要聚义厅达到{1}级并消耗{2}帮派资金，当前拥有{3}帮派资金";
                tipEn = "Upgrade QingLong Hall to level {0} need  JuYi Hall is level {1} and cost {2} gang fund，current gang fund is {3}";
                break;
            case UnionClientCmd.eUnionBuild.eUnion_baihu:
                lvNext = lvNow = myUnion.baiHuLevel;
                lvNext = ++lvNow;
                tip = "提升白虎堂至{0}级需要聚义厅达到{1}级并消耗{2}帮派资金，当前拥有{3}帮派资金";
                tipEn = "Upgrade BaiHu Hall to level {0} need  JuYi Hall is level {1} and cost {2} gang fund，current gang fund is {3}";
                break;
            case UnionClientCmd.eUnionBuild.eUnion_zhuque:
                lvNext = lvNow = myUnion.zhuQueLevel;
                lvNext = ++lvNow;
                tip = "提升朱雀堂至{0}级需要聚义厅达到{1}级并消耗{2}帮派资金，当前拥有{3}帮派资金";
                tipEn = "Upgrade ZhuQue Hall to level {0} need  JuYi Hall is level {1} and cost {2} gang fund，current gang fund is {3}";
                break;
            case UnionClientCmd.eUnionBuild.eUnion_xuanwu:
                lvNext = lvNow = myUnion.xuanWuLevel;
                lvNext = ++lvNow;
                tip = "提升玄武堂至{0}级需要聚义厅达到{1}级并消耗{2}帮派资金，当前拥有{3}帮派资金";
                tipEn = "Upgrade XuanWu Hall to level {0} need  JuYi Hall is level {1} and cost {2} gang fund，current gang fund is {3}";
                break;
            default:
                return;
        }
        // A main hall at level 0 leaves lvNow at 0 and shows nothing. A side hall at level 0
        // becomes 1/1 and passes.
        if (lvNext > 0 && lvNow > 0)
        {
            int cost = 0;
            // Cost is looked up by building type and lvNext - 1, then divided by 8 for elite
            // guilds with integer division. For example, a table cost of 800 becomes 100.
            cost = CTableManagerSys.GetUnionExp(val, (byte)(lvNext - 1));
            if (myUnion.isEliteUnion) cost /= 8;
            string msg = string.Format(tip + "，你确定要升级吗", lvNext, lvNow, cost, myUnion.dwMoney);
            string msgEn = string.Format(tipEn + ", Are you sure to upgrade", lvNext, lvNow, cost, myUnion.dwMoney);
            var sel = UIBase.CreateMakeSelect(msg, msgEn, PanelID.SmallTipPanel);
            sel.AddOption("确定", "Yes,I'm sure", () =>
            {
                // SetCancelSafe is checked when the player confirms, not when the dialog opens,
                // and returning true aborts the upgrade request.
                if (SetCancelSafe()) return;
                NetClient.ClientSendCommand(new UnionClientCmd.stReqUpUnionLevelClientCmd
                {
                    type = val
                });
            });
        }
    }

    #endregion

    #region 篝火答题
    /// <summary>
    /// Lazily caches the children of the scene object "GameObject/AnswerArea". The lookup is
    /// repeated while the cache is missing, does not hold exactly four entries, or its first entry
    /// is null, which covers destroyed objects. Outside the guild map it returns the cache as it
    /// stands.
    /// </summary>
    UnityEngine.Transform[] GetAnswerArea
    {
        get
        {
            if (IsInGang)
            {
                if (isInitArea == null || isInitArea.Length != 4 || isInitArea[0] == null)
                {
                    GameObject GangArea = GameObject.Find("GameObject/AnswerArea");
                    if (GangArea != null)
                    {
                        var areas = GangArea.transform;
                        isInitArea = new UnityEngine.Transform[areas.childCount];
                        for (int i = 0; i < areas.childCount; i++)
                        {
                            isInitArea[i] = areas.GetChild(i).transform;
                        }
                    }
                }
            }
            return isInitArea;
        }
    }

    /// <summary>
    /// Ignored outside the guild map or while the role controller is disabled. The quiz row is
    /// reloaded from the table only when the test id changes.
    /// </summary>
    public void HandGouHuo(QuestClientCmd.stGouHuoTestClientCmd cmd)
    {
        if (!IsInGang || !RoleController.GetInstance.enabled) return;
        if (KeJuQuest == null || KeJuQuest.dwID != cmd.testID)
            KeJuQuest = CTableManagerSys.GetKeJuQuest(cmd.testID);
        GouHuoState = cmd.testState;
        answerArr = cmd.answerNpcID;
        switch ((QuestClientCmd.eTestState)GouHuoState)
        {
            // Finishing clears the quiz row, answer ids and area cache, so the next round rebuilds
            // all of them. It also ends story audio mode.
            case QuestClientCmd.eTestState.eTestState_fin:
                ShowGangNpcArea();
                KeJuQuest = null;
                answerArr = null;
                isInitArea = null;
                AudioManager.GetInstance.StoryMode = false;
                break;
            case QuestClientCmd.eTestState.eTestState_ready:
                ShowGangNpcArea();
                break;
            case QuestClientCmd.eTestState.eTestState_voice:
                AudioManager.GetInstance.StoryMode = true;
                // Story mode stays on until the audio's stop callback turns it off.
                AudioManager.GetInstance.PlayAudio(KeJuQuest.sound, AudioManager.AudioType.story, null, 0, (stop) => { AudioManager.GetInstance.StoryMode = false; });
                ShowGangNpcArea();
                break;
            case QuestClientCmd.eTestState.eTestState_askAnswer:
				string[] AnsPrefx;
                string tip = null;
                if(GlobalBehaviour.GetInstance.UseEnglish)
					AnsPrefx = new string[] { "Option A:", "Option B:", "Option C:", "Option D:", "Bonfire Answer Question {0}, {1}" };
				else
					AnsPrefx = new string[]{ "选项甲:", "选项乙:", "选项丙:", "选项丁:", "篝火答题第{0}题，{1}"};
                // The fifth prefix entry is the question template: sequence number, then question
                // text, posted to chat channel 7.
                tip = string.Format(AnsPrefx[4], cmd.testSeq, KeJuQuest.desc);
                AddChatToList(7, new ChatDataBuff(tip), false);

                // answerArr holds 1-based choice indices. With answerArr {3,1,4,2}, area 0 is
                // renamed to the first prefix plus choice[2]. Areas beyond the cached count are
                // skipped.
                for (int i = 0; i < answerArr.Length; i++)
                {
                    if (i <= GetAnswerArea.Length - 1)
                        GetAnswerArea[i].gameObject.name = AnsPrefx[i] + KeJuQuest.choice[answerArr[i] - 1];
                }
                // Writes the sound, the question and the table's marked answer to the Unity log.
                Debug.Log("语音：" + KeJuQuest.sound + "\n题目：" + KeJuQuest.desc + "\n答案：" + KeJuQuest.choice[KeJuQuest.answer - 1]);
                ShowGangNpcArea();
                break;
            case QuestClientCmd.eTestState.eTestState_result:
                {
                    string tempCur, tempCurEn;
					string[] tempPrefx;
					if(GlobalBehaviour.GetInstance.UseEnglish)
						tempPrefx = new string[] { "Option A:", "Option B:", "Option C:", "Option D:" };
					else
						tempPrefx = new string[]{ "选项甲:", "选项乙:", "选项丙:", "选项丁:" };
                    for (int i = 0; i < answerArr.Length; i++)
                    {
                        GetAnswerArea[i].gameObject.name = tempPrefx[i] + KeJuQuest.choice[answerArr[i] - 1];
                    }
                    // Questions numbered below 10 get a per-question answer line; from 10 on, the
                    // closing message is used. Both announce choice[0] as the answer.
                    if (cmd.testSeq < 10)
                    {
                        tempCur = string.Format("第{0}题正确答案为{1}", cmd.testSeq, KeJuQuest.choice[0]);
                        tempCurEn = string.Format("The correct answer to question {0} is {1}.", cmd.testSeq, KeJuQuest.choice[0]);
                    }
                    else
                    {
                        tempCur = string.Format("本题答案为{0}，本次答题全部结束", KeJuQuest.choice[0]);
                        tempCurEn = string.Format("The answer to this question is {0}. This activity is all over.", KeJuQuest.choice[0]);
                    }
                    GlobalBehaviour.GetInstance.PlayMsgTts(tempCur, tempCurEn);
                    ShowGangNpcArea();
                }
                break;
        }
    }

    public void ShowGangNpcArea()
    {
        if (IsInGang)
        {
            // The answer NPCs stay active in any state other than 0.
            var isNpc = GouHuoState != 0;
            byte count = 4;
            NpcController.ExecAllNpc(controller =>
            {
                // Only NPC data ids 506 to 509 are touched. The callback returns false once four
                // of them have been visited.
                if (controller.dataId >= 506 && controller.dataId < 510)
                {
                    --count;
                    if (controller.gameObject.activeInHierarchy != isNpc)
                    {
                        controller.gameObject.SetActive(isNpc);
                        // Hiding an NPC also clears its role-inside and in-field flags, so no
                        // stale area state remains.
                        if (!isNpc)
                        {
                            controller.isRoleIn = false;
                            controller.IsInField = false;
                        }
                    }
                }
                return count > 0;
            });

            // Answer areas sit at height 0 in states 1 and 3 and are moved to height 20 otherwise;
            // x and z are kept.
            bool isShow = GouHuoState == 1 || GouHuoState == 3;
            if (GetAnswerArea != null)
                foreach (var item in GetAnswerArea)
                {
                    item.position = new Vector3(item.position.x, isShow ? 0 : 20, item.position.z);
                }
        }
    }

    public string GetRegionAnswer(uint _npcid)
    {
        // NPC ids start at 506, so NPC 508 reads answerArr[2] and maps that 1-based index into the
        // choices. It needs an active quiz row and answer list.
        _npcid -= 506;
        return KeJuQuest.choice[answerArr[_npcid] - 1];
    }
    #endregion

    #region 离线聊天记录
    public void CheckLoadSavedChatData()
    {
        // The archive file is named after the user id in PrivateChatDir. OpenOrCreate makes a
        // missing file, and any deserialization failure falls back to an empty PrivateChatData.
        FileStream fs = new FileStream(RoleController.PrivateChatDir + GetInstance.RoleInfo.dwUserID.ToString(), FileMode.OpenOrCreate, FileAccess.Read);
        try
        {
            privateChatData = Serializer.Deserialize<PrivateChatData>(fs);
        }
        catch
        {
            privateChatData = new PrivateChatData();
        }
        fs.Close();
        // Saved public channels are restored only when the player enabled public chat saving.
        // Entries older than two hours of server time are dropped, walking backwards so that
        // RemoveAt keeps the indices valid.
        if (GamePrefs.GetToggleValue("IsPublicChatSave", false))
        {
            var dt = CGameTime.Instance.GetServerDateTime().AddHours(-2);
            for (int i = privateChatData.teamChatList.Count - 1; i >= 0; i--)
            {
                if (privateChatData.teamChatList[i].time < dt)
                    privateChatData.teamChatList.RemoveAt(i);
            }
            for (int i = privateChatData.gangChatList.Count - 1; i >= 0; i--)
            {
                if (privateChatData.gangChatList[i].time < dt)
                    privateChatData.gangChatList.RemoveAt(i);
            }
            for (int i = privateChatData.worldChatList.Count - 1; i >= 0; i--)
            {
                if (privateChatData.worldChatList[i].time < dt)
                    privateChatData.worldChatList.RemoveAt(i);
            }
            for (int i = privateChatData.mapChatList.Count - 1; i >= 0; i--)
            {
                if (privateChatData.mapChatList[i].time < dt)
                    privateChatData.mapChatList.RemoveAt(i);
            }
            // Keys are chat channel ids; 7 is the channel this file posts guild notices to. The
            // dictionary and the archive then share the same list objects.
            allChatDic[3] = privateChatData.teamChatList;
            allChatDic[7] = privateChatData.gangChatList;
            allChatDic[11] = privateChatData.worldChatList;
            allChatDic[2] = privateChatData.mapChatList;
        }
    }

    public void CopyChatDataToSave()
    {
        // Nothing is written when there is no chat or saving is off. Only the four public channels
        // present in the dictionary are copied into the archive before saving.
        if (allChatDic == null || allChatDic.Count == 0 || !GamePrefs.GetToggleValue("IsPublicChatSave", false))
        {
            return;
        }
        if (allChatDic.ContainsKey(3))
        {
            privateChatData.teamChatList = allChatDic[3];
        }
        if (allChatDic.ContainsKey(7))
        {
            privateChatData.gangChatList = allChatDic[7];
        }
        if (allChatDic.ContainsKey(11))
        {
            privateChatData.worldChatList = allChatDic[11];
        }
        if (allChatDic.ContainsKey(2))
        {
            privateChatData.mapChatList = allChatDic[2];
        }
        SaveChatData();
    }

    public void SaveChatData()
    {
        try
        {
            // FileMode.Create overwrites the whole file each time. Any I/O or serialization error
            // is swallowed, so a failed save leaves no trace.
            var fileStream = new FileStream(RoleController.PrivateChatDir + RoleInfo.dwUserID.ToString(), FileMode.Create, FileAccess.Write);
            Serializer.Serialize(fileStream, privateChatData);
            fileStream.Close();
        }
        catch
        {
        }
    }

    public NameInfo GetPriInfo(uint id, string name, ChatDataBuff cdb = null)
    {
        // Sessions are matched by name; id is only used when a new entry is created, so the same
        // name under a different id reuses the old entry.
        var info = privateChatList.Find(x => x.names == name);
        if (info == null)
        {
            info = new NameInfo();
            info.dwID = id;
            info.names = name;
            privateChatList.Add(info);
        }

        if (!privateSessionList.Contains(name))
        {
            privateSessionList.Add(name);
        }

        if (cdb != null)
            info.AddData(cdb);
        // Every call writes the archive to disk, even when nothing was added.
        SaveChatData();
        return info;
    }
    #endregion
}
