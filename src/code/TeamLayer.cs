/*
 * Builds and rebuilds the team menu, picking entries by whether the role has no team, leads one,
 * or is a plain member. Menu callbacks send team commands to the server through NetClient, most of
 * them through SendSetTeam with a numeric op and value. UpdateTeamMember, TeamApplyInfo and
 * RenewSearchList fill submenus from GlobalData lists or from a server search reply. They depend
 * on the applyInfo and searchTeam fields, which only UpdateUI assigns. Search results arrive in
 * pages of pageCount, and lastSearchPage tracks the page so that moving focus near a page edge can
 * request the next or previous page.
 */
using System;
using System.Collections.Generic;

using UnityEngine.UI;

using SELSALIO;

public class TeamLayer : UIBase
{
    /// <summary>
    /// Page size sent with every search request, also used to map a flat menu index to a one-based
    /// page: index 45 is on page 45 / 20 + 1 = 3.
    /// </summary>
    private const byte pageCount = 20;
    /// <summary>
    /// Assigned by UpdateUI only on the leader path; TeamApplyInfo returns at once while it is
    /// null.
    /// </summary>
    UIBase.Menu applyInfo;
    /// <summary>
    /// Assigned by UpdateUI only for a role with no team; RenewSearchList ignores replies while it
    /// is null.
    /// </summary>
    UIBase.Menu searchTeam;
    /// <summary>
    /// One-based page last requested or received for the search list. Zero marks a freshly started
    /// search: RenewSearchList then focuses the first result, and onfocus paging stays off.
    /// </summary>
    byte lastSearchPage;

    /// <summary>
    /// Plays the team sound and builds the menu; when the role is already in a team it also calls
    /// FocusCurMenu.
    /// </summary>
    protected override void Init()
    {
        AudioManager.GetInstance.PlayAudio("Sound/ui/Team", AudioManager.AudioType.twonormal);
        this.UpdateUI();
        if (GlobalData.GetInstance.teamId > 0)
        {
            FocusCurMenu();
        }
    }

    /// <summary>
    /// Sends op 3 with 1 or 0 taken from the role's IsAutoTeam flag, so the server gets the
    /// client's stored auto-join setting; called right after a team is created.
    /// </summary>
    internal static void sendTeamAutoJoin()
    {
        int auto = RoleController.GetInstance.IsAutoTeam?1:0;
        TeamLayer.SendSetTeam(3, (byte)auto);
    }

    /// <summary>
    /// Clears the base menu and recreates every entry, so the entries reflect team state at the
    /// time of the call. The final block puts focus back on the entry that had it before the
    /// rebuild, where it can.
    /// </summary>
    public void UpdateUI()
    {
        DelAllMenu(baseMenu);
        GlobalData globalData = GlobalData.GetInstance;
        RoleController role = RoleController.GetInstance;

        // The team id doubles as the leader's user id: zero means no team, and a match with the
        // role's own id means the role leads. A plain member is neither.
        bool isMonomer = globalData.teamId == 0;
        bool isLeader = globalData.teamId == GlobalData.GetInstance.RoleInfo.dwUserID;
        if (isMonomer)
        {
            UIBase.Menu createTeam = CreateMenu("创建队伍", "Create a team");
            createTeam.helpId = 30045;
            createTeam.onclick = delegate()
            {
                // Checked when the entry is clicked, not when the menu is built, so the current
                // map's restriction applies.
                if (globalData.ForbidTeam)
                {
                    GlobalBehaviour.GetInstance.PlayTts("当前地图禁止组队", "You can not join a team at current map.");
                    return;
                }
                NetClient.ClientSendCommand(new ChatClientCmd.stCreateNewTeamClientCmd());
                // After the create command, the role's stored auto-join flag and team target are
                // pushed (ops 3 and 4), so the new team starts with the settings chosen while
                // solo.
                sendTeamAutoJoin();
                SendSetTeam(4, role.TeamType);
            };
        }
        else
        {
            CreateMenu("队伍信息", "Team Members").helpId = 30049;
            // Fills the members submenu. This relies on the members entry being
            // baseMenu.menuList[0], which holds because it is the first entry created after the
            // clear.
            UpdateTeamMember();
        }
        if (isLeader)
        {
            applyInfo = CreateMenu("申请入队玩家列表", "List of applicants");
            applyInfo.helpId = 30050;
            // An empty list makes this entry a submenu before any applicant is loaded;
            // TeamApplyInfo fills it on click.
            applyInfo.menuList = new List<Menu>();
            applyInfo.onclick = TeamApplyInfo;
            UIBase.Menu createTeam = CreateMenu("清空申请列表", "Clear List of applicants");
            createTeam.onclick = delegate()
            {
                // Empties the shared GlobalData list as well as the visible entries, so the next
                // TeamApplyInfo call finds nothing to show.
                globalData.teamAapplyList.Clear();
                DelAllMenu(applyInfo);
            };
        }
        else if (!isMonomer)
        {
            UIBase.Menu createTeam = CreateMenu("申请队长", "Apply for Leader");
            createTeam.helpId = 30130;
            createTeam.onclick = delegate()
            {
                ApplyTeamLeader(true);
            };
        }
        if (isMonomer || isLeader)
        {
            // Created with null text because onfocus speaks the target itself, reading
            // RoleController every time so the label follows changes.
            UIBase.Menu teamType = CreateMenu(null, null);
            teamType.helpId = 30047;
            teamType.onfocus = delegate()
            {
                string str = TeamStr(RoleController.GetInstance.TeamType);
                GlobalBehaviour.GetInstance.PlayTts("队伍目标：" + str, "Team target is " + str);
                // If the stored target is not open now and the TEAM_STATE_MEMBER flag is not set,
                // the target is reset by sending op 4 with value 1.
                if (!IsActiveOpen(CTableManagerSys.GetTeamType(role.TeamType)) && !globalData.IsTeamFlag(SELSALIO.MapDataClientCmd.TeamFlag.TEAM_STATE_MEMBER))
                {
                    SendSetTeam(4, (ushort)1);
                }
            };
            teamType.onclick = delegate()
            {
                DelAllMenu(teamType);
                // The target list is rebuilt on every click. Entries whose level requirement is
                // above the role's level are skipped, and SetTeamTarget also drops targets that
                // are not open now.
                for (uint i = 1; i <= TeamTypeInfo.MAXTEAMTAR; ++i)
                {
                    TeamTypeInfo temp = CTableManagerSys.GetTeamType(i);
                    if (role.level < temp.level)
                        continue;
                    SetTeamTarget(temp, teamType);
                }
                // Puts focus on the child at the submenu's current index after the rebuild.
                JumpMenu(teamType.menuList[teamType.curIndex]);
            };

            UIBase.MenuToggle autoOpen = CreateMenuToggle("自动加入", "Auto agree others join", "Auto Jion Team");
            autoOpen.helpId = 30131;
            // Shows the stored flag. The click only sends the inverted value with op 3 and does
            // not change IsAutoTeam or isOn here.
            autoOpen.isOn = role.IsAutoTeam;
            autoOpen.onclick = delegate
            {
                SendSetTeam(3, (byte)(role.IsAutoTeam ? 0 : 1));
            };
        }

        if (isLeader)
        {
            UIBase.Menu menu = CreateMenu("发布组队", "Recruit member in chat channel");
            menu.helpId = 30052;
            menu.onclick = delegate
            {
                // The comment input and the three channel options share one dialog. Each option
                // reads the input's current text, so an edit made before choosing a channel is
                // sent.
                MakeSelect select = UIBase.CreateMakeSelect("请选择你要发布队伍信息的频道", "Please choose the channel where you want to publish team information.");

                UIBase.MenuInputField commentInput = select.CreateMenuInputField("附言", "Additional comment");
                commentInput.text = this.comment;
                // Saves the edit on the layer, so the next publish dialog starts with the last
                // comment.
                commentInput.onEndEdit = delegate(string text)
                {
                    this.comment = text;
                };

                select.AddOption("附近频道", "Region Channel", delegate()
                    {
                        ShowTeamInChannel(ChatClientCmd.enumChatType.CHAT_TYPE_NINE, commentInput.text);
                    });
                select.AddOption("帮派频道", "Gang Channel", delegate()
                    {
                        ShowTeamInChannel(ChatClientCmd.enumChatType.CHAT_TYPE_UNION, commentInput.text);
                    });
                select.AddOption("世界频道", "World Channel", delegate()
                    {
                        ShowTeamInChannel(ChatClientCmd.enumChatType.CHAT_TYPE_WORLD, commentInput.text);
                    });

            };
        }

        // Offered in every state, including without a team.
        UIBase.MenuToggle follow = CreateMenuToggle("跟随队长", "Follow leader");
        follow.helpId = 30046;
        follow.isOn = role.IsFollow;
        follow.onfocus = delegate
        {
            // Resyncs the toggle with RoleController on focus, because the click itself only sends
            // op 5 with the inverted flag and never sets isOn.
            if (follow.isOn != RoleController.GetInstance.IsFollow)
            {
                follow.isOn = RoleController.GetInstance.IsFollow;
            }
            GlobalBehaviour.GetInstance.PlayTts(follow.name + (follow.isOn ? "已选择" : "未选择"), follow.name + (follow.isOn ? " box is selected" : " box is unselected"));
        };
        follow.onclick = delegate
        {
            SendSetTeam(5, (byte)(role.IsFollow ? 0 : 1));
        };

        // Search is offered only without a team; members and leaders get the voice, quit and (for
        // leaders) disband entries instead.
        if (isMonomer)
        {
            searchTeam = CreateMenu("搜索同目标队伍", "Search Team of same target ");
            searchTeam.helpId = 30048;
            searchTeam.menuList = new List<UIBase.Menu>();
            searchTeam.onclick = delegate()
                {
                    // Resetting to zero marks a fresh search. The submenu is emptied, and page 1
                    // is requested for the role's current target.
                    lastSearchPage = 0;
                    DelAllMenu(searchTeam);
                    QuestTeamList(role.TeamType, 1);
                };
        }
        else
        {
            CreateMenu("加入/退出队伍实时语音", "Join in or Leave from the team realtime voice").onclick = delegate
            {
                role.SwitchTeamVoice();
            };
            CreateMenu("打开/关闭实时语音话筒", "Open or close the Mic for realtime voice").onclick = delegate
            {
                role.SwitchVoiceMic();
            };

            CreateMenu("退出队伍", "Quit team").onclick = delegate()
            {
                // Checked again at click time, because the menu may have been built while the role
                // was still in a team.
                if (globalData.teamId == 0)
                {
                    GlobalBehaviour.GetInstance.PlayTts("你不在队伍中", "You're not in the team.");
                    return;
                }
                // Same PVP rule and map exception as the disband path.
                if (globalData.IsInPVP(true) && globalData.GetMapID != 59)
                {
                    GlobalBehaviour.GetInstance.PlayTts("当前地图不可退出队伍", "You can't quit from the team in current scene");
                    return;
                }
                UIBase.CreateMakeSure("你确定要离开队伍吗", "Do you want to get out of team", delegate
                {
                    // If the current voice id matches the team's voice id, the role leaves team
                    // voice before the removal request goes out.
                    if (GlobalBehaviour.GetInstance.currealId == GlobalData.GetInstance.teamvoiceId)
                    {
                        role.QuitTeamVoice();
                    }
                    // The removal request names the role itself within its own team.
                    NetClient.ClientSendCommand(new ChatClientCmd.stRemoveTeamMemberClientCmd()
                    {
                        dwTeamID = globalData.teamId,
                        userid = GlobalData.GetInstance.RoleInfo.dwUserID
                    });
                });
            };

            if (isLeader)
            {
                CreateMenu("解散队伍", "Disband team").onclick = delegate()
                {
                    // A select dialog with a single Yes option. All checks run after confirmation,
                    // so state that changed while the dialog was open is still caught.
                    UIBase.CreateMakeSelect("你确定要解散队伍吗", "Do you want to disband the team").AddOption("确定", "Yes, Go ahead", delegate()
                    {
                        if (globalData.teamId == 0)
                        {
                            GlobalBehaviour.GetInstance.PlayTts("你不在队伍中", "You're not in the team");
                            return;
                        }
                        // Leadership is read here from the team flag, not from the id comparison
                        // that decided whether this entry was built.
                        if (!globalData.IsTeamFlag(SELSALIO.MapDataClientCmd.TeamFlag.TEAM_STATE_LEADER))
                        {
                            GlobalBehaviour.GetInstance.PlayTts("你不是队长", "You're not the team leader");
                            return;
                        }
                        if (globalData.IsInPVP(true) && globalData.GetMapID != 59)
                        {
                            GlobalBehaviour.GetInstance.PlayTts("当前地图不可解散队伍", "You can't disband the team in current scene");
                            return;
                        }
                        if (GlobalBehaviour.GetInstance.currealId == GlobalData.GetInstance.teamvoiceId)
                        {
                            role.QuitTeamVoice();
                        }
                        NetClient.ClientSendCommand(new ChatClientCmd.stRemoveTeamClientCmd());
                    });
                };
            }
        }
        // Focus restore: if IsFocusInMenu reports focus in the previously current entry, focus
        // goes to that entry's current child, or to the entry itself when it has no children.
        // Otherwise a role without a team lands on the first entry.
        Menu focus = baseMenu.menuList[baseMenu.curIndex];
        if (IsFocusInMenu(focus))
        {
            if (focus.menuList != null && focus.menuList.Count > 0)
            {
                JumpMenu(focus.menuList[focus.curIndex]);
            }
            else JumpMenu(focus);
        }
        else
        {
            if (globalData.teamId == 0)
            {
                JumpMenu(baseMenu.menuList[0]);
            }
            else JumpMenu(focus);
        }
    }

    /// <summary>
    /// Checks in order that the role is in a team, is not already leader and is not in a MOBA
    /// scene; each failure speaks a message and returns. With makesure true the request waits for a
    /// confirmation dialog; with false it is sent at once.
    /// </summary>
    public static void ApplyTeamLeader(bool makesure)
    {
        if (GlobalData.GetInstance.teamId == 0)
        {
            GlobalBehaviour.GetInstance.PlayTts("你不在队伍中", "You're not in the team.");
            return;
        }
        if (GlobalData.GetInstance.teamId == GlobalData.GetInstance.RoleInfo.dwUserID)
        {
            GlobalBehaviour.GetInstance.PlayTts("你已经是队长了", "You are already the team leader.");
            return;
        }
        if (GlobalData.GetInstance.IsInMoba())
        {
            GlobalBehaviour.GetInstance.PlayTts("当前场景不可申请队长", "You can't apply for captain in this scene.");
            return;
        }
        Action action = delegate
        {
            // Sends op 2 naming the role itself as the new leader, then speaks the confirmation
            // without waiting for any reply.
            NetClient.ClientSendCommand(new ChatClientCmd.stRequestChangeTeamLeaderClientCmd()
            {
                op = 2,
                newLeaderUserID = GlobalData.GetInstance.RoleInfo.dwUserID
            });
            GlobalBehaviour.GetInstance.PlayTts("已提交申请", "Application submitted");
        };
        if (makesure)
            UIBase.CreateMakeSure("你确定要申请成为队长吗", "Are you sure you want to apply for the position of leader", action);
        else
            action();
    }
    /// <summary>
    /// Adds a target entry under teamType only if IsActiveOpen allows it now. A target with no diff
    /// goes straight to CopyClickEvent with its own id. A target with diff opens a dialog listing
    /// table ids diff[0] through diff[1] inclusive: a diff of 5 and 7 gives options 5, 6 and 7.
    /// </summary>
    void SetTeamTarget(TeamTypeInfo temp, UIBase.Menu teamType)
    {
        if (IsActiveOpen(temp))
        {
            CreateMenu(temp.strName, temp.strName, teamType).onclick = delegate()
            {
                if (temp.diff == null || temp.diff.Length == 0)
                {
                    CopyClickEvent(temp, teamType, temp.dwID);
                    return;
                }
                MakeSelect parent = UIBase.CreateMakeSelect(string.Format("请选择{0}难度", temp.strName), string.Format("Please choose the difficulty of {0}", temp.strName));
                parent.IsAutoSpeak = true;
                // diff must hold at least two numeric strings, the first and last table ids;
                // int.Parse throws on anything else.
                int min = int.Parse(temp.diff[0]);
                int max = int.Parse(temp.diff[1]);
                for (int i = min; i <= max; i++)
                {
                    TeamTypeInfo copy = CTableManagerSys.GetTeamType((uint)i);
                    parent.AddOption(copy.strName, copy.strName, delegate()
                    {
                        // Applies the chosen child id, but the level and opening checks in
                        // CopyClickEvent use the parent target temp.
                        CopyClickEvent(temp, teamType, copy.dwID);
                    });
                }
            };
        }
    }

    /// <summary>
    /// Applies a chosen target id after checking the parent target's level requirement, then
    /// whether it is open. Without a team the id is only stored in RoleController.TeamType. In a
    /// team only the leader can change it, through op 4; anyone else hears a refusal.
    /// </summary>
    void CopyClickEvent(TeamTypeInfo temp, UIBase.Menu teamType, ushort diff)
    {
        if (RoleController.GetInstance.level < temp.level)
        {
            GlobalBehaviour.GetInstance.PlayTts("等级不足，设置失败", "Your level is lower than Required");
            return;
        }
        if (!IsActiveOpen(CTableManagerSys.GetTeamType(temp.dwID)))
        {
            GlobalBehaviour.GetInstance.PlayTts("当前不在活动时间", "Not in the time of current activity");
            return;
        }
        if (GlobalData.GetInstance.teamId == 0)
        {
            // Kept locally; the create-team click later sends this value with op 4.
            RoleController.GetInstance.TeamType = diff;
            JumpMenu(teamType);
            return;
        }
        if (!GlobalData.GetInstance.IsTeamFlag(SELSALIO.MapDataClientCmd.TeamFlag.TEAM_STATE_LEADER))
        {
            GlobalBehaviour.GetInstance.PlayTts("你不是队长", "You are not the leader");
            return;
        }
        SendSetTeam(4, diff);
        JumpMenu(teamType);
    }

    /// <summary>
    /// Rebuilds the first base entry as the member list: the role itself first, from RoleController
    /// and RoleInfo, then each entry of teamMemberList. Does nothing without a team.
    /// </summary>
    public void UpdateTeamMember()
    {
        if (GlobalData.GetInstance.teamId == 0)
        {
            return;
        }
        DelAllMenu(baseMenu.menuList[0]);
        GlobalData data = GlobalData.GetInstance;
        List<GlobalData.TeamMember> list = data.teamMemberList;
        string name = CTableManagerSys.GetCardName(GlobalData.GetInstance.RoleInfo.dwBodyID);

        // The strings start as null; in C#, += on a null string just yields the appended text, so
        // the Leader prefix is optional.
        string cntip = null;
        string entip = null;
        if (data.teamId == GlobalData.GetInstance.RoleInfo.dwUserID)
        {
            cntip += "队长";
            entip += "Leader";
        }
        // Format argument 3, the label chosen by zhuansheng, comes before the level. Values 1 and
        // 2 pick a label and any other value gives an empty string, so level 80 with zhuansheng 2
        // reads "Level Wing-soared80".
        cntip += string.Format("{0}，等级{3}{1}，{2}", RoleController.GetInstance.name, GlobalData.GetInstance.RoleInfo.level, name,(RoleController.GetInstance.zhuansheng==1)?"转生":(RoleController.GetInstance.zhuansheng==2)?"飞升":"");
        entip += string.Format("{0}, Level {3}{1},{2}", RoleController.GetInstance.name, GlobalData.GetInstance.RoleInfo.level, name, (RoleController.GetInstance.zhuansheng == 1) ? "Reincarnation" : (RoleController.GetInstance.zhuansheng == 2) ? "Wing-soared" : "");

        CreateMenu(cntip, entip, baseMenu.menuList[0]).onclick = delegate
        {
            GlobalBehaviour.GetInstance.LoadUI<RoleAttrLayer>();
        };
        for (int i = 0; i < list.Count; ++i)
        {
            GlobalData.TeamMember member = list[i];

            //Ex set top role info
            PlayerController player = null;
            // A member found in playerDict has its cached GlobalData entry refreshed from the live
            // player before its text is built. A member not found keeps the values already stored.
            PlayerController.playerDict.TryGetValue(member.id, out player);
            if (player != null)
            {
                member.name = player.name;
                member.SetHp(player.hp, player.maxhp);
                member.level = player.level;
                member.cardId = (byte)player.dataId;
                member.level = player.level;
                member.SetNearTransform(player.transform);
            }

            cntip = null;
            entip = null;
            if (data.teamId == member.id)
            {
                cntip = "队长";
                entip = "Leader";
            }
            name = CTableManagerSys.GetCardName(member.cardId);
            cntip += string.Format("{0}，等级{3}{1}，{2}", member.name, member.level, name,(member.zhuansheng==1)?"转生":((member.zhuansheng == 2)?"飞升":""));
            entip += string.Format("{0}, Level {3}{1},{2}", member.name, member.level, name, (member.zhuansheng == 1) ? "Reincarnation " : ((member.zhuansheng == 2) ? "Wing-soared" : ""));

            // Copies are taken per iteration because cntip and entip are reused on the next pass,
            // and each closure must keep its own text.
            string memberCntip = cntip;
            string memberEntip = entip;
            UIBase.Menu temp = CreateMenu(null, null, baseMenu.menuList[0]);
            // Online state is read on focus rather than at build time, so the spoken status
            // follows member.isOnLine.
            temp.onfocus = delegate
            {
                string onLine = CUtility.OnLineStr(member.isOnLine);
                GlobalBehaviour.GetInstance.PlayTts(memberCntip + "，" + onLine, memberEntip + ", " + onLine);
            };

            temp.onclick = delegate()
            {
                // Looks the member up again by id at click time. Not found means they left. Online
                // opens details by id. Offline details are shown only to the leader, from the
                // cached member object.
                GlobalData.TeamMember mem = GlobalData.GetInstance.GetTeamMember(member.id);
                if (mem != null)
                {
                    if (mem.isOnLine != 0)
                    {
                        UserDetail.Create(member.id, UserDetail.eUserInfo.eMainUser_team);
                    }
                    else if (GlobalData.GetInstance.IsTeamFlag(SELSALIO.MapDataClientCmd.TeamFlag.TEAM_STATE_LEADER))
                    {
                        GlobalBehaviour.GetInstance.LoadUI<UserDetail>().SetInfo(member);
                    }
                    else
                    {
                        GlobalBehaviour.GetInstance.PlayTts("对方已离线，不可查看信息", "The other is offline and cannot view information.");
                    }
                }
                else
                {
                    GlobalBehaviour.GetInstance.PlayTts("对方已离开队伍", "The other has quit team");
                }
            };
        }
    }

    /// <summary>
    /// Rebuilds the applicant submenu from GlobalData.teamAapplyList, sorted in place so the newest
    /// comes first. Click accepts an applicant with byAgree 1 and applyOrInvite 0, unless they are
    /// already in the team. Hold opens their details.
    /// </summary>
    public void TeamApplyInfo()
    {
        if (applyInfo == null) return;
        DelAllMenu(applyInfo);
        List<ChatClientCmd.stTeamApplyInfo> list = GlobalData.GetInstance.teamAapplyList;
        if (list.Count > 0)
        {
            // 降序排列
            list.Sort((ChatClientCmd.stTeamApplyInfo a, ChatClientCmd.stTeamApplyInfo b) => a.timer == b.timer ? 0 : a.timer > b.timer ? -1 : 1);
            // Each application's age is the current server timestamp minus its timer; a timestamp
            // of 1000 and a timer of 940 pass 60 to GetTimeRemain.
            uint curTimer = CGameTime.Instance.GetTimestamp();
            for (int i = 0; i < list.Count; i++)
            {
                ChatClientCmd.stTeamApplyInfo info = list[i];
                string name = CTableManagerSys.GetCardName(info.profession);
                string time = CGameTime.Instance.GetTimeRemain(curTimer - info.timer);
                string cn = string.Format("{0}，{4}{1}级，{2}，{3}前", info.userName, info.level, name, time,(info.zhuansheng==1)?"转生":(info.zhuansheng==2)?"飞升":"");
                string en = string.Format("{0}, Level {4}{1},{2}, {3} ago", info.userName, info.level, name, time, (info.zhuansheng == 1) ? "Reincarnation " : (info.zhuansheng == 2) ? "Wing-soared" : "");
                UIBase.Menu temp = CreateMenu(cn, en, applyInfo);
                temp.onclick = delegate()
                {
                    if (GlobalData.GetInstance.GetTeamMember(info.userID) == null)
                    {
                        NetClient.ClientSendCommand(new ChatClientCmd.stAnswerTeamClientCmd()
                        {
                            dwRequestUserID = info.userID,
                            dwAnswerUserID = GlobalData.GetInstance.RoleInfo.dwUserID,
                            byAgree = 1,
                            applyOrInvite = 0
                        });
                    }
                    else
                    {
                        GlobalBehaviour.GetInstance.PlayTts("对方已在队伍中", "You are in team now");
                        GlobalData.GetInstance.teamAapplyList.Remove(info);
                        // Rebuilds from the list again so the removed applicant disappears; the
                        // focus jump at the end runs again too.
                        TeamApplyInfo();
                    }
                };
                temp.onhold = delegate
                {
                    UserDetail.Create(info.userID, UserDetail.eUserInfo.eMainUser_team);
                };
            }
            JumpMenu(applyInfo.menuList[applyInfo.curIndex]);
        }
        else
        {
            // With no applicants, the message is spoken only when focus is in the base menu. Focus
            // still moves to the applicant entry.
            if (IsFocusInMenu(baseMenu))
            {
                GlobalBehaviour.GetInstance.PlayTts("没有玩家申请入队", "No player applied for the team. ");
            }
            JumpMenu(applyInfo, false);
        }
    }

    /// <summary>
    /// Writes one reply page into the flat searchTeam list at offset (page - 1) * pageCount.
    /// Entries already at those indices are relabelled and get new handlers; otherwise new entries
    /// are appended. Item numbers run one-based across pages: the third result of page 2 is index
    /// 22 and reads No.23.
    /// </summary>
    public void RenewSearchList(ChatClientCmd.stSearchTeamListClientCmd info)
    {
        if (searchTeam == null)
            return;
        int startIdx = (info.page - 1) * pageCount;
        for (int i = 0; i < info.num; i++)
        {
            ChatClientCmd.stSearchTeamInfo result = info.info[i];
            int curIdx = i + startIdx;
            int temp = curIdx + 1;
            Menu item;
            if (searchTeam.menuList.Count > curIdx)
            {
                item = searchTeam.menuList[curIdx];
            }
            else
            {
                item = CreateMenu(null, null, searchTeam);
            }
            string cn = string.Format("{0} {1}的队伍，{2}人，点击加入队伍", temp, result.userName, result.teamNum);
            string en = string.Format("No.{0} {1}'s team，{2} members,click for join", temp, result.userName, result.teamNum);
            // Focus drives paging. Nothing happens while lastSearchPage is 0 or on the last result
            // overall. Focus on the last loaded entry requests the following page when totalNum
            // has more: with 20 loaded, totalNum 35 and focus 19, targetPage is 1, 1 * 20 < 35,
            // and page 2 is requested.
            item.onfocus = delegate()
                {
                    GlobalBehaviour.GetInstance.PlayTts(cn, en);
                    int focus = searchTeam.curIndex;
                    if (lastSearchPage == 0 || focus >= info.totalNum - 1) return;
                    int targetPage = focus / pageCount;
                    targetPage++;
                    if (focus == searchTeam.menuList.Count - 1)
                    {
                        lastSearchPage = (byte)targetPage;
                        if (targetPage * pageCount < info.totalNum)
                        {
                            QuestTeamList(info.type, ++lastSearchPage);
                        }
                        return;
                    }
                    if (lastSearchPage != targetPage)
                    {
                        int localIdx = focus % pageCount;
                        // Refreshes only when focus reaches a page edge in the direction of
                        // travel: the first slot of a higher page or the last slot of a lower one.
                        // With lastSearchPage 2 and focus 40, targetPage is 3 and localIdx is 0,
                        // so page 3 is requested; other page changes are only recorded.
                        if (localIdx == 0 && targetPage > lastSearchPage || localIdx == pageCount - 1 && targetPage < lastSearchPage)
                        {
                            lastSearchPage = (byte)targetPage;
                            QuestTeamList(info.type, lastSearchPage);
                        }
                        else
                        {
                            lastSearchPage = (byte)targetPage;
                        }
                    }
                };
            item.onclick = delegate()
            {
                GlobalData.GetInstance.ApplyJionTeam(result.userName);
            };
        }
        // If the list holds more entries than totalNum, entries after this page's results are
        // deleted. Each pass deletes the entry at the same index, so the loop advances only
        // because DelMenu takes it out of menuList.
        if (searchTeam.menuList.Count > info.totalNum)
        {
            //remove
            int delItem = startIdx + info.info.Length;
            while (delItem < searchTeam.menuList.Count)
            {
                UIBase.Menu item = searchTeam.menuList[delItem];
                DelMenu(item);
            }
        }
        // The first reply after a new search focuses the top result. lastSearchPage then records
        // the page just received, which turns onfocus paging on.
        if (lastSearchPage == 0)
        {
            JumpMenu(searchTeam.menuList[0]);
        }
        lastSearchPage = info.page;
    }

    /// <summary>
    /// Requests one page of teams for a target id; page is one-based and its size is pageCount.
    /// </summary>
    void QuestTeamList(ushort type, byte page)
    {
        NetClient.ClientSendCommand(new ChatClientCmd.stSearchTeamListClientCmd()
        {
            type = type,
            page = page,
            num = pageCount,
        });
    }

    /// <summary>
    /// One command carries every team setting, chosen by op. In this class op 3 carries the
    /// auto-join flag, op 4 the team target id and op 5 the follow flag.
    /// </summary>
    internal static void SendSetTeam(byte op, ushort val)
    {
        NetClient.ClientSendCommand(new ChatClientCmd.stReqSetTeamInfoClientCmd()
        {
            op = op,
            value = val
        });
    }

    /// <summary>
    /// Turns a target id into speech text. A target with a diff range matches any id in it and
    /// returns the parent and child names joined by a middle dot; any other target matches on its
    /// own dwID. Returns null when nothing matches, which the caller's string concatenation turns
    /// into an empty string.
    /// </summary>
    public static string TeamStr(ushort target)
    {
        for (uint i = 1; i <= TeamTypeInfo.MAXTEAMTAR; ++i)
        {
            TeamTypeInfo temp = CTableManagerSys.GetTeamType(i);
            if (temp.diff != null && temp.diff.Length != 0)
            {
                uint min = uint.Parse(temp.diff[0]);
                uint max = uint.Parse(temp.diff[1]);
                for (uint j = min; j <= max; ++j)
                {
                    if (target == j)
                        return string.Format("{0}·{1}", temp.strName, CTableManagerSys.GetTeamType(j).strName);
                }
                // A ranged target is never compared by its own dwID.
                continue;
            }
            if (temp.dwID == target)
            {
                return temp.strName;
            }
        }
        return null;
    }

    /// <summary>
    /// A target tied to an activity is closed unless that activity is in spActivityDict. A target
    /// with no opentime entries is otherwise open. Each entry reads day-HH:MM-HH:MM, where day 0
    /// means any weekday. Both ends count, to the minute, against server time: 0-19:30-21:00 is
    /// open daily from 19:30 through 21:00.
    /// </summary>
    public static bool IsActiveOpen(TeamTypeInfo info)
    {
        if (info.activity > 0 && !GlobalData.GetInstance.spActivityDict.ContainsKey(info.activity))
            return false;
        if (info.opentime == null || info.opentime.Length == 0)
            return true;
        DateTime time = CGameTime.Instance.GetServerDateTime();
        byte weeday = CGameTime.Instance.ReturnWeekDay();
        foreach (string item in info.opentime)
        {
            string[] week = item.Split('-');
            byte day = byte.Parse(week[0]);
            string[] start = week[1].Split(':');
            byte hour0 = byte.Parse(start[0]);
            byte minute0 = byte.Parse(start[1]);
            string[] end = week[2].Split(':');
            byte hour1 = byte.Parse(end[0]);
            byte minute1 = byte.Parse(end[1]);
            // Start and end are compared within one day; the day must be 0 or equal to
            // ReturnWeekDay's value.
            if ((day == 0 || day == weeday) && (time.Hour > hour0 || (time.Hour == hour0 && time.Minute >= minute0))
                && (time.Hour < hour1 || (time.Hour == hour1 && time.Minute <= minute1)))
                return true;
        }
        return false;
    }

    /// <summary>
    /// Posts a recruitment message only if CheckChatOk allows the channel. The text is the member
    /// list count plus one, followed directly by the comment: three listed members and the comment
    /// "need healer" give "4need healer". It goes out with message type 8 and the role's team
    /// target.
    /// </summary>
    void ShowTeamInChannel(ChatClientCmd.enumChatType chattype, string comment)
    {
        if (GlobalData.GetInstance.CheckChatOk(chattype))
        {
            byte type = 8;
            string context = (GlobalData.GetInstance.teamMemberList.Count + 1).ToString() + comment;
            RoleController.GetInstance.OnSendMessageCmd(context,(byte)chattype, null, type, RoleController.GetInstance.TeamType);
        }
    }

    /// <summary>
    /// The remembered recruitment comment, used as the starting text of every publish dialog.
    /// </summary>
    private string comment = "";
}
