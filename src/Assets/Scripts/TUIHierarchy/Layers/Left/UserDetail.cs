/*
 * Builds a menu of another player's profile and the actions that can be taken on them: team,
 * friend, gang, trade, duel, chat, report and homeland. Create throttles requests and asks the
 * server for the player's properties. One of the SetInfo overloads fills the fields, from a server
 * reply, a friend relation, a gang member or a team member. It also sets func, a bitmask of
 * eUserInfo flags naming the view the player was opened from. Init then reads those fields and the
 * shared GlobalData state to choose which entries to add; many entries check their conditions
 * again when clicked.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UserDetail : UIBase
{
    /// <summary>
    /// Bit flags combined into func. A view flag such as friend, union or team can be ORed with
    /// eMainUser_kuafu; for example friend plus kuafu gives 0x12.
    /// </summary>
    public enum eUserInfo
    {
        eMainUser_player = 1,
        eMainUser_friend = 2,
        eMainUser_union = 4,
        eMainUser_team = 8,
        eMainUser_kuafu = 0x10,
    }

    /// <summary>
    /// Per-session temp ID. It is the key into PlayerController.playerDict and is what trade, duel,
    /// flower use and gang invites send, while userId is used for relation, team and gang lookups.
    /// </summary>
    uint userTempId;
    string userName;
    bool isInteam;
    byte level;
    byte zhuansheng;
    byte userCamp;
    byte cardId;
    bool isMale;
    uint unionId;
    /// <summary>
    /// Stays 0 when the player's details are unavailable. Init and AddRoleInfoBtn test userId &gt;
    /// 0 to choose between the full menu and the offline or cross-server summary.
    /// </summary>
    uint userId;
    ushort achievementPoint;
    string title;
    /// <summary>
    /// Relation type copied from the friend cache or from a relation record; 0 means no relation
    /// entry was found, which AddFriendBtn uses to choose between managing a friend and making one.
    /// </summary>
    byte relationType;
    /// <summary>
    /// Raw online flag set by SetInfo. IsOnLine returns it directly only for the player and
    /// cross-server views, or when the live lookups find nothing.
    /// </summary>
    bool isOnLine;
    /// <summary>
    /// Set only inside the SetInfo overloads, so one of them must run before Init or any property
    /// that dereferences it.
    /// </summary>
    GlobalData global;
    PlayerController player;
    /// <summary>
    /// Text appended to the spoken info line. A gang ID with a cached name gives that name, and in
    /// English also notes when it matches your own gang. A gang ID whose name is not cached yet
    /// gives an empty string (SetInfo requests it). With no gang it gives "no gang" only when the
    /// player is online.
    /// </summary>
    string unionName
    {
        get
        {
            if (unionId > 0)
            {
                if (global.mDicUnionNames.ContainsKey(unionId))
                {
                    if (GlobalBehaviour.GetInstance.UseEnglish)
                    {
                        // With no gang of your own, myid becomes 0, which never equals the
                        // positive unionId checked above, so the suffix stays empty.
                        var myid = GlobalData.GetInstance.myUnion == null ? 0 : GlobalData.GetInstance.myUnion.unionID;
                        var samestr = unionId == myid ? ", same as mine" : "";
                        return string.Format("Gang name is {0}{1}", global.mDicUnionNames[unionId], samestr);
                    }
                    return string.Format("帮派名{0}", global.mDicUnionNames[unionId]);
                }
                return "";
            }
            if (!IsOnLine)
            {
                return "";
            }
            if (GlobalBehaviour.GetInstance.UseEnglish)
                return "Not in a gang";
            return "帮派无";
        }
    }
    /// <summary>
    /// Chooses an online source by view flag, checking the player flag first and then the team
    /// flag, then the kuafu, friend and union flags in that order. Example: team plus kuafu (0x18)
    /// reads the live team member's isOnLine == 1, while friend plus kuafu (0x12) returns the
    /// stored flag. If a live lookup finds nothing, it falls through to the stored flag.
    /// </summary>
    bool IsOnLine
    {
        get
        {
            if ((func & (byte)eUserInfo.eMainUser_player) != 0)
            {
                return isOnLine;
            }
            // This is a separate if, not an else-if: when the team flag is set, the kuafu, friend
            // and union branches below are skipped even if the team member is not found.
            if ((func & (byte)eUserInfo.eMainUser_team) != 0)
            {
                var _member = member;
                if (_member != null)
                {
                    return _member.isOnLine == 1;
                }
            }
            else if ((func & (byte)eUserInfo.eMainUser_kuafu) != 0)
            {
                return isOnLine;
            }
            else if ((func & (byte)eUserInfo.eMainUser_friend) != 0)
            {
                RelationClientCmd.stRelation r = null;
                if (GlobalData.GetInstance.mFriendRelation.TryGetValue(userId, out r))
                {
                    return r.online == 1;
                }
            }
            else if ((func & (byte)eUserInfo.eMainUser_union) != 0)
            {
                var member = global.FindMember(userId);
                if (member != null)
                {
                    return member.byStatus == (byte)GlobalData.OnlineState.Online;
                }
            }
            return isOnLine;
        }
    }
    /// <summary>
    /// Gang rank, looked up fresh on each read through FindMember; ePosTypeNone when the player is
    /// not in your gang. The posStr, contribute, offLineTime and joinUnionTime properties below
    /// follow the same pattern, returning null or 0 when not found.
    /// </summary>
    enumPosType memberPosType
    {
        get
        {
            var member = global.FindMember(userId);
            if (member != null)
            {
                return member.memberPosType;
            }
            return enumPosType.ePosTypeNone;
        }
    }
    string posStr
    {
        get
        {
            var member = global.FindMember(userId);
            if (member != null)
            {
                return member.GetPosStr;
            }
            return null;
        }
    }
    uint contribute
    {
        get
        {
            var member = global.FindMember(userId);
            if (member != null)
            {
                return member.contribute;
            }
            return 0;
        }
    }
    uint offLineTime
    {
        get
        {
            var member = global.FindMember(userId);
            if (member != null)
            {
                return member.lastOfflineTime;
            }
            return 0;
        }
    }
    uint joinUnionTime
    {
        get
        {
            var member = global.FindMember(userId);
            if (member != null)
            {
                return member.joinUnionTime;
            }
            return 0;
        }
    }
    /// <summary>
    /// Live lookup of the player in your team each time it is read; null once they leave, which the
    /// kick, promote and follow actions depend on.
    /// </summary>
    GlobalData.TeamMember member
    {
        get
        {
            return GlobalData.GetInstance.GetTeamMember(userId);
        }
    }
    /// <summary>
    /// Bitmask of eUserInfo flags; set from the server reply or by the SetInfo overload used.
    /// </summary>
    byte func;
    /// <summary>
    /// Per-menu throttle for team invites: a new invite is sent only if more than one second of
    /// Time.time has passed since the last one sent from this menu.
    /// </summary>
    float addTeamTimer = 0;

    public UserDetail()
    {
        // order is also copied onto the SelectProp layers opened from this menu, so the pickers
        // get the same value.
        order = 1;
    }

    /// <summary>
    /// Only sends a property request; the menu itself is not built here. Calls within one second of
    /// the shared GlobalData.sendTimer play an edge sound and are dropped, and the timer is reset
    /// only when a call passes that check. Requests for your own user ID are refused with a spoken
    /// hint. Any open UserDetail is destroyed first.
    /// </summary>
    public static void Create(uint userID, eUserInfo func = eUserInfo.eMainUser_player, bool isShowLeft = false)
    {
        if (Time.time - GlobalData.GetInstance.sendTimer < 1.0f)
        {
            AudioManager.GetInstance.PlayAudio("Sound/System/edge", AudioManager.AudioType.twonormal);
            return;
        }
        GlobalData.GetInstance.sendTimer = Time.time;
        if (userID == GlobalData.GetInstance.RoleInfo.dwUserID)
        {
            GlobalBehaviour.GetInstance.PlayTts("你只能查看其他玩家的详情哦", "You can only check the details of other players.");
            return;
        }
        var detail = GlobalBehaviour.GetInstance.GetUILayer<UserDetail>();
        if (detail != null)
        {
            Destroy(detail.gameObject);
        }
        ItemClientCmd.stSelectMainUserPropertyClientCmd cmd = new ItemClientCmd.stSelectMainUserPropertyClientCmd();
        // func travels with the request, so the view flag can come back with the reply that
        // SetInfo reads into func.
        cmd.byType = 1;
        cmd.userID = userID;
        cmd.func = (byte)func;
        NetClient.ClientSendCommand(cmd);
    }


    /// <summary>
    /// Entry order here is the menu order: the info line and gang details first, then follow, trade
    /// and team, then social or blacklist entries, then report and remark. FocusCurMenu is called
    /// last so focus lands after all entries exist.
    /// </summary>
    protected override void Init()
    {
        AddRoleInfoBtn();
        GlobalData.TeamMember teamMember = null;
        // Follow and trade need either a team member or a player object loaded nearby; with userId
        // 0 neither lookup runs, so neither entry appears.
        if (userId > 0)
        {
            teamMember = member;
            // A nearby player supplies the live camp ID, which overrides the camp from SetInfo for
            // the camp checks on team entries.
            PlayerController.playerDict.TryGetValue(userTempId, out player);
            if (player != null)
            {
                userCamp = player.campId;
                AddTradeBtn(player.transform);
            }
            if (teamMember != null || player != null)
            {
                CreateMenuButton("跟随", "Follow", null, () =>
                {
                    // A team member with a usable position is followed by that position, even if
                    // the player is also in view; otherwise the visible transform is followed.
                    if (teamMember != null && teamMember.IsVecLegal)
                    {
                        RoleController.GetInstance.FollowTarget(teamMember);
                    }
                    else if (player != null)
                    {
                        RoleController.GetInstance.FollowTarget(player.transform);
                    }
                    else
                    {
                        GlobalBehaviour.GetInstance.PlayTts("目标不在附近，无法追踪", "The target is not near and can't be tracked");
                    }
                });
            }
        }
        // Passing true means the player is not in your team, which selects the apply or invite
        // entries instead of the kick and promote entries.
        AddTeamBtn((teamMember == null));

        // The full set of social entries needs real player details, a view without the kuafu flag,
        // and you not being on a cross-server map. In any other case only the blacklist entry is
        // offered.
        if (userId > 0 && (func & (byte)eUserInfo.eMainUser_kuafu) == 0 && !global.IsCrossServer(false))
        {
            AddDuelBtn();

            AddFriendBtn();
            AddUnionBtn();
            AddMoba1v1Btn();

            // Homeland appears for friends once you reach level 40, or for anyone when
            // ArtifInfo[8] is at level 5. The click handler repeats the friend test with the same
            // bypass.
            if ((RoleController.GetInstance.level >= 40 && global.IsRelation(userId, RelationClientCmd.eRELATION_TYPE.RELATION_TYPE_FRIEND))
                || global.ArtifInfo[8].lv == 5)
            {
                CreateMenu("家园", "Homeland").onclick = () =>
                {
                    if (!global.IsInMainCity)
                    {
                        GlobalBehaviour.GetInstance.PlayTts("请返回迷梦大陆后再进入家园", "Please Back to DreamLand first");
                        return;
                    }
                    if (RoleController.GetInstance.IsInFight)
                    {
                        GlobalBehaviour.GetInstance.PlayTts("战斗状态不可进入家园", "You are not allowed to enter home in combat");
                        return;
                    }
                    if (!global.IsSafety)
                    {
                        // Outside a safe area, entry is still allowed when ArtifInfo[10] is at
                        // level 5; a sound plays instead of the refusal.
                        if (global.ArtifInfo[10].lv == 5)
                            AudioManager.GetInstance.PlayAudio("Sound/Shenqi/11", AudioManager.AudioType.twonormal);
                        else
                        {
                            GlobalBehaviour.GetInstance.PlayTts("非安全区不可进入家园", "Non safe areas are not allowed to enter homes.");
                            return;
                        }
                    }
                    if (!global.IsRelation(userId, RelationClientCmd.eRELATION_TYPE.RELATION_TYPE_FRIEND))
                    {
                        if (global.ArtifInfo[8].lv == 5)
                            AudioManager.GetInstance.PlayAudio("Sound/Shenqi/9", AudioManager.AudioType.twonormal);
                        else
                        {
                            GlobalBehaviour.GetInstance.PlayTts("你们不是好友", "You are not a friend");
                            return;
                        }
                    }
                    RelationClientCmd.stHomeBuildClinetCmd cmd = new RelationClientCmd.stHomeBuildClinetCmd();
                    cmd.userID = userId;
                    cmd.op = 4;
                    NetClient.ClientSendCommand(cmd);
                    // The menu closes right after the request is sent.
                    DestroySelf(true);
                };
            }
        }
        else if (global.IsRelation(relationType, RelationClientCmd.eRELATION_TYPE.RELATION_TYPE_BAD))
        {
            CreateMenu("从黑名单移除", "Remove from BlackList").onclick = UnbadFriend;
        }
        else
        {
            bool isBJS = global.IsRelation(relationType, RelationClientCmd.eRELATION_TYPE.RELATION_TYPE_JIEBAI);
            bool isBSF = global.IsRelation(relationType, RelationClientCmd.eRELATION_TYPE.RELATION_TYPE_MASTER);
            bool isTDI = global.IsRelation(relationType, RelationClientCmd.eRELATION_TYPE.RELATION_TYPE_STUDENT);
            bool isJinChang = global.IsRelation(relationType, RelationClientCmd.eRELATION_TYPE.RELATION_TYPE_XIANLV);
            // Players in any of these four relation types cannot be blacklisted from this entry.
            if (!isBJS && !isBSF && !isTDI && !isJinChang)
            {
                CreateMenu("加入黑名单", "Add to the blacklist").onclick = () => { global.SendBadCmd(userName, userId, relationType, isMale ? "him" : "her"); };
            }
        }
        // Report is added in every case, including offline players; it passes the name and userId
        // as they stand.
        CreateMenuButton("举报", "Report", null, () =>
        {
            GlobalBehaviour.GetInstance.LoadUI<ReportLayer>().SetInfo(userId, userName);
        });
        // Remark and special-attention entries exist only for friends. The remark input sits under
        // its own submenu, with the OK entry beside it.
        if (global.IsRelation(userId, RelationClientCmd.eRELATION_TYPE.RELATION_TYPE_FRIEND))
        {
            var setRemark = CreateMenu("修改备注", "Set mark");
            var input = CreateMenuInputField("备注", "Mark", setRemark, 21, InputField.ContentType.Standard, GlobalData.GetRelationRemark(userId));
            var ok = CreateMenu("确定", "OK", setRemark);
            ok.onclick = () =>
            {
                // When SetCancelSafe returns true, the action stops before anything is sent; every
                // send guarded this way in this class follows that rule.
                if (GlobalData.GetInstance.SetCancelSafe())
                {
                    return;
                }

                ItemClientCmd.stStrClientCmd cmd = new ItemClientCmd.stStrClientCmd();
                cmd.objProtobuf.type = 5;
                cmd.objProtobuf.str0.Add(input.text);
                cmd.objProtobuf.int0.Add((int)userId);
                NetClient.ClientSendCommand(cmd);
                // The local remark cache is updated straight away, so the new remark is shown
                // before any server reply.
                GlobalData.SetRelationRemark(userId, input.text);
                JumpMenu(setRemark, false);
            };
            var specialAttention = CreateMenu();
            // The spoken label is computed on focus from the cached config, so it reflects the
            // current state rather than the state when the menu was built.
            specialAttention.onfocus = () =>
            {
                if (GlobalData.GetRelationConfig(userId).specialAttention)
                {
                    GlobalBehaviour.GetInstance.PlayTts("取消特别关注", "Cancel attention");
                }
                else
                {
                    GlobalBehaviour.GetInstance.PlayTts("特别关注", "Pay attention");
                }
            };
            specialAttention.onclick = () =>
            {
                if (GlobalData.GetInstance.SetCancelSafe())
                {
                    return;
                }

                ItemClientCmd.stStrClientCmd cmd = new ItemClientCmd.stStrClientCmd();
                cmd.objProtobuf.type = 6;
                cmd.objProtobuf.int0.Add((int)userId);
                // Sends the opposite of the cached flag: 0 when attention is set, 1 when it is
                // not. The local config is not changed here.
                cmd.objProtobuf.int0.Add(GlobalData.GetRelationConfig(userId).specialAttention ? 0 : 1);
                NetClient.ClientSendCommand(cmd);
            };
        }

        FocusCurMenu();
    }

    /// <summary>
    /// Builds the first, spoken info line and, for gang views, the gang detail and management
    /// entries. AddChatBtn is called at the end, so chat entries follow them.
    /// </summary>
    protected void AddRoleInfoBtn()
    {
        bool online = IsOnLine;
        string card = null;
        if (cardId > 0)
        {
            // Gender comes from the card ID. With cardId 0, isMale keeps whatever it held before,
            // and the text shows the female wording when it is false.
            isMale = GlobalData.GetInstance.IsMale(cardId);
            card = CTableManagerSys.GetCardName(cardId);
        }
        string CN;
        string EN;
        if (userId > 0)
        {
            // Example: zhuansheng 2, level 30 and online gives "name, level 飞升30, ...", followed
            // by the title and points. For offline players the last argument is null, which
            // string.Format renders as empty, so the title and achievement points are left out.
            CN = string.Format("{0}，等级{1}{2}，{3}，{4}，{5}", userName, zhuansheng == 1 ? "转生" : (zhuansheng == 2 ? "飞升" : ""), level, card, isMale ? "男" : "女",
           online ? string.Format("称号{0}， 成就点数{1}，", (string.IsNullOrEmpty(title) ? "无" : title), achievementPoint) : null);
            EN = string.Format("{0}, Level {1} {2}, {3}, {4},{5}", userName, zhuansheng == 1 ? "Reincarnation " : (zhuansheng == 2 ? "Wing-soared" : ""), level, card, isMale ? "Boy" : "Girl",
           online ? string.Format(" Title {0}, Achievement point {1}, ", (string.IsNullOrEmpty(title) ? " empty" : title), achievementPoint) : null);
        }
        else
        {
            CN = string.Format("{0}，跨服中或离线，详情暂无", userName);
            EN = string.Format("{0}, Details are not available for offline or cross-server state", userName);
        }
        var infomenu = CreateMenu(CN, EN);
        infomenu.onfocus = () =>
        {
            // The gang text is read on focus, not at build time, so a gang name that arrives after
            // the menu is built is still spoken.
            GlobalBehaviour.GetInstance.PlayTts(infomenu.name + unionName);
        };
        // Gang details appear only when the player is a member of your gang and the view was
        // opened from the gang list.
        if (memberPosType != enumPosType.ePosTypeNone && (func & (byte)eUserInfo.eMainUser_union) != 0)
        {
            string cn = null;
            string en = null;
            var gang = CreateMenu("职位" + posStr, "Member alias is " + posStr);
            gang = CreateMenu("本周贡献值" + contribute.ToString(), "Contribution Value of this Week is " + contribute.ToString());
            // The last-online time is formatted only when this entry gets focus, from a fresh
            // FindMember lookup.
            CreateMenu().onfocus = () =>
            {
                string time = CGameTime.Instance.GetCertainTime(offLineTime);
                cn = string.Format("上次上线时间{0}", time);
                en = string.Format("The last time on-line {0}", time);
                GlobalBehaviour.GetInstance.PlayTts(cn, en);
            };
            // A join time of 0 gets fixed wording instead of a formatted time.
            if (joinUnionTime == 0)
            {
                cn = "加入帮派时间2022年以前";
                en = "Time of joining gang is before 2022";
            }
            else
            {
                string time2 = CGameTime.Instance.GetCertainTime(joinUnionTime);
                cn = string.Format("加入帮派时间{0}", time2);
                en = string.Format("Time of joining gang is at {0}", time2);
            }
            gang = CreateMenu(cn, en);
            // The management submenu appears only when IsGovernPower accepts the target's current
            // rank and you hold the CHANGE_ALIAS power.
            if (global.IsGovernPower(memberPosType))
            {
                if (global.IsManager(UnionClientCmd.UNIONPOWER.CHANGE_ALIAS))
                {
                    var method = CreateMenu("设置成员职位", "Setting up the permissions for the crowd");
                    // Options for the rank the target already holds are hidden. The master option
                    // also needs the target to be above general, matching the check in
                    // OnSetMenuClick.
                    if (memberPosType != enumPosType.ePosTypeGeneral)
                        CreateMenu("设置为普通帮众", "Set up as crowd", method).onclick = () => OnSetMenuClick(enumPosType.ePosTypeGeneral);
                    if (memberPosType != enumPosType.ePosTypeOfficer)
                        CreateMenu("设置为帮派长老", "Set up as elite", method).onclick = () => OnSetMenuClick(enumPosType.ePosTypeOfficer);
                    if (global.IsGovernPower(enumPosType.ePosTypePremier))
                    {
                        CreateMenu("设置为副帮主", "Set up as AssistMaster", method).onclick = () => OnSetMenuClick(enumPosType.ePosTypePremier);
                        if (memberPosType != enumPosType.ePosTypeGeneral)
                            CreateMenu("设置为帮主", "Set up as Master", method).onclick = () => OnSetMenuClick(enumPosType.ePosTypeMaster);
                    }
                }
                if (global.IsManager(UnionClientCmd.UNIONPOWER.FIRE_MEMBER))
                {
                    CreateMenu("请离帮派", "Kick out from Gang").onclick = () =>
                    {
                        if (global.IsCrossServer(true))
                        {
                            return;
                        }
                        // Rank and power are checked again on click, since either can change while
                        // the menu is open; the overload with text arguments handles its own
                        // spoken message.
                        if (global.IsGovernPower(memberPosType) && global.IsManager(UnionClientCmd.UNIONPOWER.FIRE_MEMBER, "不能修改", "revising it."))
                        {
                            UIBase.CreateMakeSelect(
                            "你确定将帮派成员" + userName + "请离帮派吗？",
                            "Do you want to expel " + userName + " from the Gang?",
                            1,
                                false,
                            false
                            ).AddOption("确定", "Yes, Go ahead", () =>
                            {
                                if (GlobalData.GetInstance.SetCancelSafe())
                                {
                                    return;
                                }

                                UnionClientCmd.stFireMemberFromUnionClientCmd cmd = new UnionClientCmd.stFireMemberFromUnionClientCmd();
                                cmd.dwCharID = userId;
                                NetClient.ClientSendCommand(cmd);
                            });
                        }
                    };
                }
            }
        }
        AddChatBtn();
    }

    /// <summary>
    /// Called with isNull true when the player is not in your team. Offline players and friend or
    /// gang views on a cross-server map get no team entry. The code treats teamId as the leader's
    /// user ID: a non-zero teamId that differs from your own ID means you are not the leader.
    /// </summary>
    void AddTeamBtn(bool isNull)
    {
        if (isNull)
        {
            if (!IsOnLine)
            {
                return;
            }
            if (((func & (byte)eUserInfo.eMainUser_friend) != 0 || (func & (byte)eUserInfo.eMainUser_union) != 0) && global.IsCrossServer(false))
            {
                return;
            }
            // You are in no team but the player is in one, so the entry offered is applying to
            // their team, and the invite branch is skipped.
            if (global.teamId == 0 && isInteam)
            {
                CreateMenuButton("申请入队", "Apply for team", null, () =>
                {
                    if (global.IsRelation(userId, RelationClientCmd.eRELATION_TYPE.RELATION_TYPE_BAD))
                    {
                        GlobalBehaviour.GetInstance.PlayTts("对方在你的黑名单列表中", "The other is on your blacklist");
                        return;
                    }
                    if (userCamp != 0 && RoleController.GetInstance.campId != userCamp)
                    {
                        GlobalBehaviour.GetInstance.PlayTts("不同阵营禁止组队", "You can not join a team with different camp.");
                        return;
                    }
                    global.ApplyJionTeam(userName);
                });
                return;
            }
            // When both of you are teamless, this branch is reached with a member count of 0, so
            // an invite is offered. Four members is treated as full, both here and in the click
            // handler.
            if (global.teamMemberList.Count < 4)
            {
                CreateMenuButton("邀请组队", "Invite to my team", null, () =>
                {
                    if (global.IsRelation(userId, RelationClientCmd.eRELATION_TYPE.RELATION_TYPE_BAD))
                    {
                        GlobalBehaviour.GetInstance.PlayTts("对方在你的黑名单列表中", "The other is on your blacklist");
                        return;
                    }
                    if (global.teamMemberList.Count == 4)
                    {
                        GlobalBehaviour.GetInstance.PlayTts("队伍人数已满", "The team is full.");
                        return;
                    }
                    if (global.teamId != 0 && global.teamId != GlobalData.GetInstance.RoleInfo.dwUserID)
                    {
                        GlobalBehaviour.GetInstance.PlayTts("你不是队长", "You are not the team leader");
                        return;
                    }
                    if (global.ForbidTeam)
                    {
                        GlobalBehaviour.GetInstance.PlayTts("当前地图禁止组队", "You can not join a team at current map.");
                        return;
                    }
                    if (userCamp != 0 && RoleController.GetInstance.campId != userCamp)
                    {
                        GlobalBehaviour.GetInstance.PlayTts("不同阵营禁止组队", "You can not join a team with different camp.");
                        return;
                    }
                    // Example: after a send at Time.time 10.0, a click at 10.6 is refused and one
                    // at 11.2 is sent. The timer is updated only on a send.
                    if (Time.time - addTeamTimer > 1.0f)
                    {
                        ChatClientCmd.stRequestTeamClientCmd req = new ChatClientCmd.stRequestTeamClientCmd();
                        req.name = userName;
                        req.applyOrInvite = 1;
                        NetClient.ClientSendCommand(req);
                        addTeamTimer = Time.time;
                        TeamLayer.sendTeamAutoJoin();
                    }
                    else
                    {
                        GlobalBehaviour.GetInstance.PlayTts("15秒内只能邀请一次", "Only once can this operation be done in 15 seconds");
                    }
                });
                return;
            }
        }
        else
        {
            // Keeps requesting team member positions while the menu is alive, so following a team
            // member has current coordinates.
            StartCoroutine(ReqTeamMemberPos());
            if (GlobalData.GetInstance.RoleInfo.dwUserID == global.teamId)
            {
                CreateMenuButton("请离队伍", "Kick out the team", null, () =>
                {
                    var teamMember = member;

                    if (teamMember == null)
                    {
                        GlobalBehaviour.GetInstance.PlayTts("对方已离开队伍", "The target player has left the team");
                        return;
                    }

                    // Kicking is blocked on PVP maps, except the map with ID 59.
                    if (global.IsInPVP(true) && global.GetMapID != 59)
                    {
                        GlobalBehaviour.GetInstance.PlayTts("当前地图不可请离队员", "Current Map Cannot Remove Team Members");
                        return;
                    }

                    if (global.teamId != 0 && global.teamId != GlobalData.GetInstance.RoleInfo.dwUserID)
                    {
                        GlobalBehaviour.GetInstance.PlayTts("你不是队长", "You are not the team leader");
                        return;
                    }
                    // teamMember is captured from the lookup at click time, so the removal names
                    // the member who was present when the check passed.
                    UIBase.CreateMakeSure("你确定将队员" + userName + "请离队伍吗", "Do you want to get " + userName + " out of the team", () =>
                    {
                        ChatClientCmd.stRemoveTeamMemberClientCmd cmd = new ChatClientCmd.stRemoveTeamMemberClientCmd();
                        cmd.dwTeamID = global.teamId;
                        cmd.userid = teamMember.id;
                        NetClient.ClientSendCommand(cmd);
                    });
                });
                CreateMenuButton("升为队长", "Grant the position of team leader", null, () =>
                {
                    GiveTeamLeader(member, true);
                });
            }
        }
    }

    /// <summary>
    /// Static, so other layers can hand over leadership. It speaks a hint when the member is null
    /// or you are not the leader. Otherwise it sends the change, either straight away or after a
    /// confirmation when makesure is true.
    /// </summary>
    public static void GiveTeamLeader(GlobalData.TeamMember team, bool makesure)
    {
        if (team == null)
        {
            GlobalBehaviour.GetInstance.PlayTts("对方已离开队伍", "The target player has left the team");
            return;
        }

        if (GlobalData.GetInstance.teamId != 0 && GlobalData.GetInstance.teamId != GlobalData.GetInstance.RoleInfo.dwUserID)
        {
            GlobalBehaviour.GetInstance.PlayTts("你不是队长", "You are not the team leader");
            return;
        }

        var act = new System.Action(() =>
        {
            ChatClientCmd.stRequestChangeTeamLeaderClientCmd req = new ChatClientCmd.stRequestChangeTeamLeaderClientCmd();
            req.op = 1;
            req.newLeaderUserID = team.id;
            NetClient.ClientSendCommand(req);
        });
        if (makesure)
            UIBase.CreateMakeSure(
                "你确定将队员" + team.name + "升为队长吗",
                "Do you want to appointe " + team.name + " as team leader",
                act);
        else
            act();
    }

    /// <summary>
    /// Adds the private-chat entries. Only opening the chat input is blocked by the blacklist;
    /// setting the chat target is not.
    /// </summary>
    void AddChatBtn()
    {
        CreateMenuButton("私聊", "Private chat").onclick = () =>
        {
            if (global.IsRelation(userId, RelationClientCmd.eRELATION_TYPE.RELATION_TYPE_BAD))
            {
                GlobalBehaviour.GetInstance.PlayTts("对方在你的黑名单列表中", "The other is on your blacklist");
                return;
            }
            RoleController.GetInstance.ShowChatInput(ChatClientCmd.enumChatType.CHAT_TYPE_PRIVATE, userName, 0);
        };
        CreateMenuButton("设为私聊目标", "Set as private chat target").onclick = () =>
        {
            // curName receives whatever GetPriInfo builds from the ID and name; the chat target is
            // that value, not the bare name.
            RoleController.GetInstance.curName = GlobalData.GetInstance.GetPriInfo(userId, userName, null);
            GlobalBehaviour.GetInstance.PlayTts("已设为私聊目标", "Set as private chat target success");
        };
    }

    /// <summary>
    /// Relation entries for a player you already have a relation with, or make-friend and blacklist
    /// entries when relationType is 0. Once blacklisted, only the remove entry is added and the
    /// gift and delete entries are skipped.
    /// </summary>
    void AddFriendBtn()
    {
        bool online = IsOnLine;
        if (relationType > 0)
        {
            bool isBJS = global.IsRelation(relationType, RelationClientCmd.eRELATION_TYPE.RELATION_TYPE_JIEBAI);
            bool isBSF = global.IsRelation(relationType, RelationClientCmd.eRELATION_TYPE.RELATION_TYPE_MASTER);
            bool isTDI = global.IsRelation(relationType, RelationClientCmd.eRELATION_TYPE.RELATION_TYPE_STUDENT);
            bool isJinChang = global.IsRelation(relationType, RelationClientCmd.eRELATION_TYPE.RELATION_TYPE_XIANLV);
            // Summoning needs the XIANLV relation, the partner online, you outside MOBA, and a map
            // other than 90. The click checks cross-server and map 90 again.
            if (isJinChang && online && !global.IsInMoba() && global.GetMapID != 90)
            {
                CreateMenu("召唤", "Summon Your lover").onclick = () =>
                {
                    if (global.IsCrossServer(true) || global.GetMapID == 90)
                    {
                        return;
                    }
                    // Cooldown in GetTimestamp units: with the last summon at 1000, calls at 1000
                    // to 1004 are refused and 1005 goes through.
                    if (CGameTime.Instance.GetTimestamp() - GlobalData.GetInstance.lastCallLoverTime < 5)
                    {
                        GlobalBehaviour.GetInstance.PlayTts("召唤频繁，请稍后再试", "Summon is cooling down, please try again later");
                        return;
                    }
                    NetClient.ClientSendCommand(new MapDataClientCmd.stXianLvGoToClientCmd());
                    GlobalData.GetInstance.lastCallLoverTime = CGameTime.Instance.GetTimestamp();
                };
            }
            if (online && global.IsRelation(userId, RelationClientCmd.eRELATION_TYPE.RELATION_TYPE_FRIEND))
            {
                CreateMenu("使用鲜花", "Use flowers ").onclick = () =>
                {
                    if (GlobalData.GetInstance.SetCancelSafe())
                    {
                        return;
                    }
                    if (global.IsCrossServer(true))
                    {
                        return;
                    }
                    if (!global.IsRelation(userId, RelationClientCmd.eRELATION_TYPE.RELATION_TYPE_FRIEND))
                    {
                        GlobalBehaviour.GetInstance.PlayTts("对方已经不是你的好友", "The other person is no longer your best friend.");
                        return;
                    }

                    // The online state is checked again from the friend cache at click time, since
                    // it may have changed after the menu was built.
                    if (global.mFriendRelation[userId].online != 1)
                    {
                        GlobalBehaviour.GetInstance.PlayTts("对方不在线，不能使用", "The other one is not online, use fails");
                        return;
                    }

                    SelectProp prop = GlobalBehaviour.GetInstance.LoadUI<SelectProp>();
                    prop.order = order;
                    prop.SetFilterAction((x) =>
                    {
                        if (x.dwObjectID == 6804)
                        {
                            // An odd dwBodyID counts as true here. Example: your body ID 3 (true)
                            // and a male target give 6804 hidden (true XOR true) and 6805 shown
                            // (true == true).
                            bool self = (global.RoleInfo.dwBodyID % 2 == 1);
                            return isMale ^ self;
                        }
                        if (x.dwObjectID == 6805)
                        {
                            bool self = (global.RoleInfo.dwBodyID % 2 == 1);
                            return isMale == self;
                        }
                        // Any other item is listed only if its table type is FLOWER.
                        return CTableManagerSys.GetObjectBase(x.dwObjectID).dwType == (uint)ePackageType.FLOWER;
                    }, (sel) =>
                    {
                        // The item is used on the target's temp ID, with a count of 1.
                        GlobalData.SendUseCmd(userTempId, sel.qwThisID, (ushort)sel.dwObjectID, 1);
                    }, false, false, false);
                };
            }
            if (global.IsRelation(relationType, RelationClientCmd.eRELATION_TYPE.RELATION_TYPE_BAD))
            {
                CreateMenu("从黑名单移除", "Remove from BlackList").onclick = UnbadFriend;
                return;
            }
            CreateMenu("赠送物品", "Give props as presents").onclick = () =>
            {
                if (global.IsCrossServer(true))
                {
                    return;
                }
                if (global.TongBaoBan > 0)
                {
                    GlobalBehaviour.GetInstance.PlayTts("你有未抵扣的通宝债款，不能将道具赠送给其他玩家", "You can't give props to other players because you have Currency debts that you haven't deducted.");
                    return;
                }
                if (!global.IsRelation(userId, RelationClientCmd.eRELATION_TYPE.RELATION_TYPE_FRIEND))
                {
                    GlobalBehaviour.GetInstance.PlayTts("对方已经不是你的好友", "The other person is no longer your best friend.");
                    return;
                }
                else if (global.mFriendRelation[userId].friendValue < 500)
                {
                    GlobalBehaviour.GetInstance.PlayTts("亲密度小于500", "Intimacy is lower than 500");
                    return;
                }
                if (GlobalData.GetInstance.SetCancelSafe())
                {
                    return;
                }
                SelectProp prop = GlobalBehaviour.GetInstance.LoadUI<SelectProp>();
                prop.order = order;
                prop.SetFilterAction((x) =>
                {
                    // The picker lists unbound items, items with BINDPICK binding, and object 7639
                    // whatever its binding.
                    return x.bind == (byte)ItemClientCmd.enumBindAttr.UNBIND || x.bind == (byte)ItemClientCmd.enumBindAttr.BINDPICK || x.dwObjectID == 7639;
                }, (sel) =>
                {
                    SendGiftInput(sel, userId, userName);

                }, false, false, true);
            };
            CreateMenu("赠送通宝", "Give Currency as presents").onclick = () =>
            {
                if (global.IsCrossServer(true))
                {
                    return;
                }
                if (global.TongBaoBan > 0)
                {
                    GlobalBehaviour.GetInstance.PlayTts("你有未抵扣的通宝债款，不能将通宝赠送给其他玩家", "You can't give Currency to other players because you have Currency debts that you haven't deducted.");
                    return;
                }
                if (!global.IsRelation(userId, RelationClientCmd.eRELATION_TYPE.RELATION_TYPE_FRIEND))
                {
                    GlobalBehaviour.GetInstance.PlayTts("对方已经不是你的好友", "The other person is no longer your best friend.");
                    return;
                }
                else if (global.mFriendRelation[userId].friendValue < 500)
                {
                    GlobalBehaviour.GetInstance.PlayTts("亲密度小于500", "Intimacy is lower than 500");
                    return;
                }
                if (GlobalData.GetInstance.SetCancelSafe())
                {
                    return;
                }
                System.Action<string> numMoney = (num) =>
                {
                    // Example: with 1200 held, input "5000" is clamped to 1200 and a confirmation
                    // follows. Input that fails to parse, such as "abc", leaves 0 and is rejected,
                    // as does any input when 0 is held. The upper limit is 500000.
                    uint count = 0;
                    uint.TryParse(num, out count);
                    if (count > GlobalData.GetInstance.TongBao)
                    {
                        count = GlobalData.GetInstance.TongBao;
                    }
                    if (count == 0 || count > 500000)
                    {
                        GlobalBehaviour.GetInstance.PlayTts("输入通宝的数量有误", "The number of Currency entered is incorrect");
                        return;
                    }
                    UIBase.CreateMakeSure(
                        string.Format("你确定向好友{0}赠送{1}通宝吗", userName, count),
                        string.Format("Are you sure to give {1} Currency to your friend {0}", userName, count), () =>
                        {
                            ItemClientCmd.stGiftItemClientCmd cmd = new ItemClientCmd.stGiftItemClientCmd();
                            // qwThisID 0 with num as the amount is how the currency gift is sent,
                            // using the same command as item gifts.
                            cmd.qwThisID = 0;
                            cmd.userID = userId;
                            cmd.num = count;
                            NetClient.ClientSendCommand(cmd);
                        });
                };
                // The array holds the Chinese prompt and cancel text, then the English prompt and
                // cancel text; the held amount is read when the prompt is built.
                string[] strArr = new string[]{string.Format("请输入赠送数量，最多50万，当前拥有通宝{0}", GlobalData.GetInstance.TongBao),
                "取消赠送",string.Format("Please enter the number of Currency you want to give (up to 500000). Now you have {0} Currency", GlobalData.GetInstance.TongBao),"Cancel the purchase"};
                GlobalBehaviour.GetInstance.ShowInput(strArr, numMoney, 6, "", InputField.ContentType.Standard);
            };
            // Blacklisting and deleting are withheld for the same four protected relation types as
            // in Init.
            if (!isBJS && !isBSF && !isTDI && !isJinChang)
            {
                CreateMenu("加入黑名单", "Add to the blacklist ").onclick = () => { global.SendBadCmd(userName, userId, relationType, isMale ? "him" : "her"); };
                CreateMenu("删除好友", "Deleting friend").onclick = () =>
                {
                    // The menu is destroyed before the delete request goes out.
                    DestroySelf(true);
                    global.DelFriend(userName, userId, relationType);
                };
            }
        }
        else
        {
            CreateMenuButton("加为好友", "Make friends", null, () =>
            {
                global.AddAsFriend(userName, userId);
            });
            CreateMenu("加入黑名单", "Add to the blacklist ").onclick = () =>
            {
                global.SendBadCmd(userName, userId, relationType, isMale ? "him" : "her");
            };
        }
    }

    /// <summary>
    /// Gang entries need the gang feature to be open and the player to be online. With no gang of
    /// your own you may apply to theirs; with a gang of your own and a teamless-in-gang player you
    /// may invite them. When both of you have gangs, nothing is added.
    /// </summary>
    void AddUnionBtn()
    {
        if (!GlobalData.GetInstance.IsFuncOpen(MapDataClientCmd.eFuncOpen.ePlatForm_bangpai))
        {
            return;
        }
        if (!IsOnLine)
        {
            return;
        }
        if (!global.HaveMyUnion())
        {
            if (unionId != 0)
            {
                CreateMenuButton("加入帮派", "Join " + (isMale ? "his" : "her") + " gang", null, () =>
                {
                    global.SendUnionJoinApply(unionId);
                });
            }
        }
        else if (unionId == 0)
        {
            // Invites also need a free slot: for example, 49 members with a maximum of 50 allows
            // it, and 50 does not.
            bool ret = global.dwMemberNum < global.myUnion.dwMaxMember;
            // The non-short-circuit & evaluates both operands, so IsManager is always called here.
            if (global.IsManager(UnionClientCmd.UNIONPOWER.ADD_MEMBER) & ret)
            {
                CreateMenuButton("邀请入帮", "Invite " + (isMale ? " his " : "her") + " to join my gang", null, InviteJionUnion);
            }
        }
    }

    /// <summary>
    /// Only on map 46, only for online friends. The two invites differ only in the type value sent;
    /// the player's ID goes in dwTili.
    /// </summary>
    void AddMoba1v1Btn()
    {
        if (46 == GlobalData.GetInstance.GetMapID
            && GlobalData.GetInstance.IsRelation(userId, RelationClientCmd.eRELATION_TYPE.RELATION_TYPE_FRIEND)
            && IsOnLine)
        {
            CreateMenu("邀请落日谷对战（仅中路出兵）", "Invite for Sunset Valley (Only deploy troops from the middle route)").onclick = () =>
            {
                MapDataClientCmd.stSetTiliDataClientCmd cmd = new MapDataClientCmd.stSetTiliDataClientCmd();
                cmd.dwTili = userId;
                cmd.type = 92;
                NetClient.ClientSendCommand(cmd);
            };
            CreateMenu("邀请落日谷对战（三路出兵）", "Invite for Sunset Valley (Deploy troops from all routes)").onclick = () =>
            {
                MapDataClientCmd.stSetTiliDataClientCmd cmd = new MapDataClientCmd.stSetTiliDataClientCmd();
                cmd.dwTili = userId;
                cmd.type = 121;
                NetClient.ClientSendCommand(cmd);
            };
        }
    }

    /// <summary>
    /// The transform argument is captured at build time. Because Unity overrides == for destroyed
    /// objects, a player object destroyed later counts as null and is reported as too far away.
    /// </summary>
    void AddTradeBtn(Transform player)
    {
        CreateMenuButton("交易", "Trade", null, () =>
        {
            if (RoleController.GetInstance.IsInFight)
            {
                GlobalBehaviour.GetInstance.PlayTts(CTableManagerSys.GetYuyanbaoDes(10055));
                return;
            }
            // Trade is refused while state 56 is present on your character.
            if (RoleController.GetInstance.GetStateB(56) != null)
            {
                GlobalBehaviour.GetInstance.PlayTts("潜行状态下不能发起交易", "You can't trade in Stealth state");
                return;
            }
            if (global.IsCrossServer(true))
            {
                return;
            }
            if (global.IsRelation(userId, RelationClientCmd.eRELATION_TYPE.RELATION_TYPE_BAD))
            {
                GlobalBehaviour.GetInstance.PlayTts("对方在你的黑名单列表中", "The other is on your blacklist");
                return;
            }
            if (GlobalData.GetInstance.SetCancelSafe())
            {
                return;
            }
            if (player != null)
            {
                // The distance limit is under 10 world units, measured between your character and
                // the target's transform.
                if (Vector3.Distance(RoleController.GetInstance.transform.position,
                player.position) < 10)
                {
                    ItemClientCmd.stRequestTradeClientCmd req = new ItemClientCmd.stRequestTradeClientCmd();
                    req.dwAskerTempID = RoleController.GetInstance.id;
                    req.dwAnswerTempID = this.userTempId;
                    NetClient.ClientSendCommand(req);
                }
                else
                {
                    GlobalBehaviour.GetInstance.PlayTts("你离对方太远了", "Target is too far away from you.");
                }
            }
            else
            {
                GlobalBehaviour.GetInstance.PlayTts("你离对方太远了", "Target is too far away from you.");
            }
        });
    }

    /// <summary>
    /// CanReqDuel(false) decides silently whether to show the entry; the click runs it again with
    /// true, so a condition that changed is spoken instead of sent.
    /// </summary>
    void AddDuelBtn()
    {
        if (CanReqDuel(false))
        {
            CreateMenuButton("决斗", "Duel", null, () =>
            {
                if (global.IsCrossServer(true))
                {
                    return;
                }
                if (CanReqDuel(true))
                {
                    MapDataClientCmd.stUserPkReqClientCmd req = new MapDataClientCmd.stUserPkReqClientCmd();
                    req.action = 1;
                    req.askID = RoleController.GetInstance.id;
                    req.askName = RoleController.GetInstance.name;
                    req.answerID = this.userTempId;
                    req.answerName = userName;
                    NetClient.ClientSendCommand(req);
                }
            });
        }
    }

    /// <summary>
    /// member is read once before the loop, so the loop runs for as long as the coroutine does, and
    /// Unity stops it with this menu. One request is sent at the start, and another each time the
    /// countdown drops to 0; the countdown is reduced by frame time after each frame.
    /// </summary>
    IEnumerator ReqTeamMemberPos()
    {
        float time = 3;
        ChatClientCmd.stRequestTeamMemberPositionClientCmd req = new ChatClientCmd.stRequestTeamMemberPositionClientCmd();
        NetClient.ClientSendCommand(req);
        var teamMember = member;
        while (teamMember != null)
        {
            if (time <= 0)
            {
                NetClient.ClientSendCommand(req);
                time = 3;
            }
            yield return null;
            time -= Time.deltaTime;
        }
    }

    /// <summary>
    /// global and userName are set before the dwUserID check, so an empty reply still leaves a name
    /// and a working global. userId then stays 0 and Init builds the offline or cross-server
    /// summary.
    /// </summary>
    public void SetInfo(ItemClientCmd.stSelectReturnMainUserPropertyClientCmd user_data)
    {
        this.global = GlobalData.GetInstance;
        var data = user_data.mapuser_data;
        userName = data.username;
        if (data.dwUserID == 0)
        {
            return;
        }

        userTempId = data.dwUserTempID;
        isInteam = data.isInTeam > 0;
        level = data.level;
        cardId = data.dwBodyID;
        unionId = data.dwUnionID;
        userId = data.dwUserID;
        userCamp = data.campID;
        if (data.wdTitleID > 0)
        {
            // The title ID packs two keys: example 0x00050300 gives 5 from the upper 16 bits and 3
            // from bits 8 to 15. The lowest byte is ignored.
            title = CTableManagerSys.GetTitle((ushort)(data.wdTitleID >> 16), (byte)((data.wdTitleID >> 8) & 0xff)).name;
        }
        if (!string.IsNullOrEmpty(user_data.mapuser_data.titleArg))
        {
            // A %s placeholder in the title text is filled with the argument sent with the reply.
            title = title.Replace("%s", user_data.mapuser_data.titleArg);
        }
        achievementPoint = user_data.achievementPoint;
        isOnLine = true;
        func = user_data.func;
        // A gang whose name is not cached triggers a name request; unionName returns an empty
        // string until the name arrives.
        if (unionId > 0 && !global.mDicUnionNames.ContainsKey((uint)unionId))
        {
            global.RequestGuildName((uint)unionId, userTempId);
        }

        if (global.mFriendRelation.ContainsKey(userId))
        {
            relationType = global.mFriendRelation[userId].type;
        }
        zhuansheng = user_data.mapuser_data.zhuansheng;
    }

    /// <summary>
    /// Only the name and view flags are known, so userId stays 0 and the menu shows the offline or
    /// cross-server summary plus report.
    /// </summary>
    public void SetInfo(string _name, byte _func)
    {
        this.global = GlobalData.GetInstance;
        userName = _name;
        this.func = _func;
        isOnLine = true;
    }

    public void SetInfo(RelationClientCmd.stRelation relation)
    {
        this.global = GlobalData.GetInstance;
        userName = relation.name;
        relationType = relation.type;
        cardId = (byte)relation.profession;
        userId = relation.userid;
        level = (byte)relation.userlevel;
        zhuansheng = relation.zhuansheng;
        userTempId = relation.userTempId;
        isOnLine = relation.online == 1;
        func = (byte)eUserInfo.eMainUser_friend;
        // A relation online value of 2 marks cross-server: the stored flag becomes false and the
        // kuafu bit is added, which removes the social entries in Init.
        if (relation.online == 2)
        {
            func |= (int)eUserInfo.eMainUser_kuafu;
        }
    }

    public void SetInfo(GlobalData.CUnionMember member)
    {
        this.global = GlobalData.GetInstance;
        userName = member.memberName;
        // The gang ID comes from your own gang, since a gang member record is taken to belong to
        // it.
        unionId = global.myUnion.unionID;
        isOnLine = member.byStatus == (byte)GlobalData.OnlineState.Online;
        userId = member.dwCharID;
        cardId = (byte)member.occupation;
        level = (byte)member.level;
        zhuansheng = member.zhuansheng;
        func = (byte)eUserInfo.eMainUser_union;
        if (member.byStatus == (byte)GlobalData.OnlineState.CrossSever)
        {
            func |= (byte)eUserInfo.eMainUser_kuafu;
        }
    }

    public void SetInfo(GlobalData.TeamMember member)
    {
        this.global = GlobalData.GetInstance;
        userName = member.name;
        isOnLine = member.isOnLine == 1;
        userId = member.id;
        cardId = member.cardId;
        level = (byte)member.level;
        zhuansheng = member.zhuansheng;
        if (global.mFriendRelation.ContainsKey(userId))
        {
            relationType = global.mFriendRelation[userId].type;
        }
        func = (byte)eUserInfo.eMainUser_team;
        // A team member online value of 2 adds the kuafu bit, as for friends; IsOnLine still reads
        // the team branch first.
        if (member.isOnLine == 2)
        {
            func |= (byte)eUserInfo.eMainUser_kuafu;
        }
    }

    /// <summary>
    /// The checks run in a fixed order and the first one that fails decides the result; when
    /// showtips is true, only that one reason is spoken. A true result needs the target to be
    /// loaded nearby in playerDict, outside your team, not blacklisted, and for both sides to be
    /// free of states 0xd9 and 0xda.
    /// </summary>
    private bool CanReqDuel(bool showtips)
    {
        if (RoleController.GetInstance.IsDead)
        {
            if (showtips)
            {
                GlobalBehaviour.GetInstance.PlayTts("你已经死亡，请先复活", "You have been killed, please respawn yourself.");
            }
            return false;
        }
        if (RoleController.GetInstance.IsInFight)
        {
            if (showtips)
            {
                GlobalBehaviour.GetInstance.PlayTts(CTableManagerSys.GetYuyanbaoDes(815));
            }
            return false;
        }
        if (!IsOnLine)
        {
            if (showtips)
            {
                GlobalBehaviour.GetInstance.PlayTts("对方不在线或处于跨服状态", "The other person is not online or corssing server.");
            }
            return false;
        }
        if (GlobalData.GetInstance.DuelTarget == userId)
        {
            if (showtips)
            {
                GlobalBehaviour.GetInstance.PlayTts("对方已是你的决斗目标", "Your opponent is your duel target");
            }
            return false;
        }
        if (global.GetTeamMember(userId) != null)
        {
            if (showtips)
            {
                GlobalBehaviour.GetInstance.PlayTts("不能向队伍成员发起决斗", "You can not to duel with your team member.");
            }
            return false;
        }
        if (!global.CanDuel)
        {
            if (showtips)
            {
                GlobalBehaviour.GetInstance.PlayTts("当前地图不允许决斗", "You can not to duel at current map.");
            }
            return false;
        }
        if (global.IsSafety)
        {
            if (showtips)
            {
                GlobalBehaviour.GetInstance.PlayTts("安全区内不允许发起决斗", "You can not to duel at the security zone.");
            }
            return false;
        }
        if (!PlayerController.playerDict.ContainsKey(userTempId))
        {
            if (showtips)
            {
                GlobalBehaviour.GetInstance.PlayTts("对方离你太远了", "Target is too far away from you.");
            }
            return false;
        }
        if (global.IsRelation(userId, RelationClientCmd.eRELATION_TYPE.RELATION_TYPE_BAD))
        {
            if (showtips)
            {
                GlobalBehaviour.GetInstance.PlayTts("对方在你的黑名单列表中", "The other is on your blacklist");
            }
            return false;
        }
        if (GlobalData.GetInstance.GetNormalState(0xd9) != null || GlobalData.GetInstance.GetNormalState(0xda) != null)
        {
            if (showtips)
            {
                GlobalBehaviour.GetInstance.PlayTts("你处于受保护状态，不可攻击玩家", "You are protected, not attack the game player");
            }
            return false;
        }
        if (player != null)
        {
            // Find returns the default value 0 when nothing matches, so a non-zero result means
            // one of the two nonzero state IDs is on the target.
            if (player.BuffList.Find(x => x == 0xd9 || x == 0xda) != 0)
            {
                if (showtips)
                {
                    GlobalBehaviour.GetInstance.PlayTts("对方处于受保护状态，不可被攻击", "The other party is protected from attack");
                }
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Runs from the invite entry. It checks cross-server, your gang and the ADD_MEMBER power
    /// again, since these can change after the menu was built, and the overloads with text
    /// arguments speak their own refusal. After confirmation the invite is sent with the target's
    /// temp ID and name.
    /// </summary>
    void InviteJionUnion()
    {
        if (global.IsCrossServer(true))
        {
            return;
        }
        if (!global.HaveMyUnion("，不能邀请", ",Invatation disabled"))
        {
            return;
        }
        if (!global.IsManager(UnionClientCmd.UNIONPOWER.ADD_MEMBER, "，不能邀请", ",Invatation disabled"))
        {
            return;
        }
        UIBase.CreateMakeSure(
            "你确定邀请对方加入自己的帮派吗",
            "Do you want to invite " + (isMale ? " his " : "her") + " to join my gang",
            () =>
            {
                UnionClientCmd.stAddMemberToUnionClientCmd cmd = new UnionClientCmd.stAddMemberToUnionClientCmd();
                cmd.memberName = userName;
                cmd.memberID = userTempId;
                cmd.unionName = global.myUnion.unionName;
                cmd.byState = (byte)UnionClientCmd.UnionSentType.eUnionSendType_JionInvite;
                NetClient.ClientSendCommand(cmd);
            });
    }

    /// <summary>
    /// Checks the blacklist by userId and sends the removal with op 4 and the BAD type; the local
    /// relation cache is not changed here.
    /// </summary>
    public void UnbadFriend()
    {
        if (!global.IsRelation(userId, RelationClientCmd.eRELATION_TYPE.RELATION_TYPE_BAD))
        {
            GlobalBehaviour.GetInstance.PlayTts("对方不在黑名单列表中", "The other party is not on the blacklist.");
            return;
        }
        RelationClientCmd.stRelationStatusClientCmd req = new RelationClientCmd.stRelationStatusClientCmd();
        req.data.name = userName;
        req.data.type = (byte)RelationClientCmd.eRELATION_TYPE.RELATION_TYPE_BAD;
        req.data.userid = userId;
        req.op = 4;
        NetClient.ClientSendCommand(req);
    }

    /// <summary>
    /// JumpParent runs before the checks, so focus leaves the submenu whether or not the change
    /// goes through. A general cannot be made master; the same rank cannot be set again; you need
    /// CHANGE_ALIAS and an IsGovernPower pass for the new rank; and a rank for which IsStuffEnough
    /// is true is refused.
    /// </summary>
    void OnSetMenuClick(enumPosType setpos)
    {
        if (global.IsCrossServer(true))
        {
            return;
        }
        JumpParent();
        if (memberPosType == enumPosType.ePosTypeGeneral
            && setpos == enumPosType.ePosTypeMaster)
        {
            GlobalBehaviour.GetInstance.PlayTts("帮主职位只能转交给副帮主或长老", "Master position can only be transferred to Premier or Officer");
            return;
        }
        if (memberPosType == setpos)
        {
            GlobalBehaviour.GetInstance.PlayTts("对方已拥有该职位，不能变更", "The member has the same position, you can not set again");
            return;
        }
        if (!global.IsManager(UnionClientCmd.UNIONPOWER.CHANGE_ALIAS)
            || !global.IsGovernPower(setpos))
        {
            GlobalBehaviour.GetInstance.PlayTts("权力不足，不能修改", "You have no right to revise it. ");//无权限
            return;
        }
        if (global.IsStuffEnough(setpos))
        {
            GlobalBehaviour.GetInstance.PlayTts("该职位设置人数已满", "The number about this post you can set is full.");
            return;
        }

        UIBase.CreateMakeSure(
            "你确定要修改该成员的职位吗",
            "Do you want to modify the member's authority",
            () =>
            {
                if (GlobalData.GetInstance.SetCancelSafe())
                {
                    return;
                }

                UnionClientCmd.stUnionMemberPowerClientCmd cmd = new UnionClientCmd.stUnionMemberPowerClientCmd();
                cmd.dwUserID = userId;
                cmd.byPower = (byte)setpos;
                cmd.byType = 2;
                NetClient.ClientSendCommand(cmd);
            });
    }

    /// <summary>
    /// Static, so other screens can use it. The amount is capped at 100 per gift; for example, a
    /// stack of 250 allows 1 to 100, and a stack of 7 allows 1 to 7.
    /// </summary>
    public static void SendGiftInput(ItemClientCmd.stClientObject sel, uint userId, string userName)
    {
        uint maxCount = sel.dwNum;
        if (maxCount >= 100)
        {
            maxCount = 100;
        }
        else
        {
            maxCount = sel.dwNum;
        }
        string[] strArr = new string[]{"请输入1-" + maxCount.ToString() + "之间的赠送数量", "取消赠送",
        "Please enter the number of gifts between 1 and "
        + maxCount.ToString() + ".", "Cancellation of presentation"};
        System.Action<string> act = (num) =>
        {
            byte count = 0;
            // The count is parsed as a byte, so input above 255, such as "300", fails to parse,
            // leaves 0 and is rejected along with anything over the cap.
            byte.TryParse(num, out count);
            if (count == 0 || count > maxCount)
            {
                GlobalBehaviour.GetInstance.PlayTts("输入物品的数量有误", "The number of items entered is incorrect");
                return;
            }
            string name = CTableManagerSys.GetObjectBase(sel.dwObjectID).strName;
            UIBase.CreateMakeSure(
            string.Format("你确定向好友{0}赠送{1}个{2}吗", userName, count, name),
            string.Format("Are you sure to give {1} {2} to your friend {0}", userName, count, name),
            () =>
            {
                ItemClientCmd.stGiftItemClientCmd cmd = new ItemClientCmd.stGiftItemClientCmd();
                // The gift names the exact stack by qwThisID, which was captured when the item was
                // picked.
                cmd.qwThisID = sel.qwThisID;
                cmd.userID = userId;
                cmd.num = count;
                NetClient.ClientSendCommand(cmd);
            });
        };
        GlobalBehaviour.GetInstance.ShowInput(strArr, act, 3, "", InputField.ContentType.IntegerNumber);
    }
}
