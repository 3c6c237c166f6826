/*
 * Keeps the client's shared game state in a partial class and changes it as server commands and
 * player actions arrive. It drives auto-pathing to quest targets and replies to quest, copy-exit
 * and duel prompts. It also rebuilds the activity, lucky-star, achievement, title and
 * custom-navigation tables. RecvMapData is the hub on a map change: it first tears down state for
 * the map being left (MAPID still holds the old id), then stores the new MAPID, COPYID, FUNCTION
 * and ZONE, sets up the new map, and loads the scene. Most map checks below read those fields,
 * either through the 16-bit GetMapID or through raw MAPID. ClearSys tears everything down and
 * calls ClearData before it drops the static instance.
 */
using UnityEngine;
using System.Collections.Generic;
using dreamland;
using System;
using static ItemClientCmd;
using static MapDataClientCmd;
using static QuestClientCmd;
using static PetClientCmd;
using static MailAuctionClientCmd;
using static RelationClientCmd;
using static UnionClientCmd;
using static ChatClientCmd;
using static CardKillClientCmd;

public partial class GlobalData  
{

    /// <summary>
    /// Builds a destination vPos and an arrival callback act, then starts one AutoMove. Quest 9100
    /// reads the coordinates from the task's own data. Every other quest looks up an NPC or monster
    /// position in the map tables and, on arrival, either attacks or opens the NPC dialog.
    /// </summary>
    private void QuestMove(uint tarid, uint mapid, ushort questid = 0)           //自动寻路
    {
        // negativeInfinity is the "not found" marker tested after the table lookup; the 9100
        // branch overwrites each component by parsing instead.
        Vector3 vPos = Vector3.negativeInfinity;
        Action act = null;
        bool isMonster = false;
        if (questid != 9100)
        {
            //界面返回和世界传送
            if (IsInMainCity)
            {
                // In the main city, targets on maps 11–20 are redirected to NPC 617 on map 10, and
                // maps 21–29 to NPC 1508 on map 10, with questid zeroed. Example: mapid 15 becomes
                // tarid 617, mapid 10. Map 30 and above keep their values.
                if (mapid > 10 && mapid <= 20)
                {
                    tarid = 617; mapid = 10; questid = 0;
                }
                else if (mapid> 20 && mapid < 30)
                {
                    tarid = 1508; mapid = 10; questid = 0;
                }
            }
            else
                questid = 0;
           
            // Outside the main city questid has already been cleared, so the lookup goes by map
            // and target id alone. The call writes the position through ref and returns whether
            // the target is a monster.
            isMonster = CTableManagerSys.GetMapNpcPos((byte)mapid, tarid, questid, ref vPos);           //npc 位置
            
            // On maps 21 and 66, GetRegionNpc may replace tarid with another NPC chosen from the
            // first position; when it does, the position and monster flag are read again for the
            // new id.
            if (mapid == 21 || mapid == 66)
            {
                if(CTableManagerSys.GetRegionNpc((byte)mapid, vPos,ref tarid))
                    isMonster= CTableManagerSys.GetMapNpcPos((byte)mapid, tarid, questid, ref vPos);
            }

            // Only the sentinel counts as failure; the player gets a spoken prompt and no movement
            // starts.
            if (vPos.Equals(Vector3.negativeInfinity))
            {
                GlobalBehaviour.GetInstance.PlayTts("目标不可追踪", "The target can't be traced. ");        //目标在当前世界没有找到
                return;
            }

            // The callback is built only when guidLayer is null or questid is not 1002; otherwise
            // act stays null and AutoMove only walks.
            if (GlobalBehaviour.GetInstance.guidLayer == null || questid != 1002)        //如果不是来自于追踪
            {
                act = delegate ()
                {
                    // isMonster and tarid are captured from the lookup above, so the callback acts
                    // on the final, possibly region-replaced, target.
                    if (isMonster)                  //来自怪的移动后自动攻击
                    {
                        var mon = RoleController.GetInstance.GetNearMonster(tarid);
                        RoleController.GetInstance.UseSkill(0, true,tarid, true);
                    }
                    else 
                    {
                        // The lambda returns false once the matching NPC is handled and true to
                        // keep scanning; a null result is treated as the target having left.
                        var npc = NpcController.ExecAllNpc((controller) =>
                         {
                             if (controller.dataId == tarid)
                             {
                                 // When the role is already inside the NPC's range, the dialog
                                 // opens at once. Otherwise the role walks to the NPC's live
                                 // transform position, which may differ from the table position,
                                 // and opens the dialog on arrival.
                                 if (controller.isRoleIn)
                                 {
                                     PreOpenDialog(controller, questid);
                                     return false;
                                 }
                                 //自动寻路打开NPC对话
                                 RoleController.GetInstance.AutoMove(controller.transform.position, () =>
                                 {
                                     PreOpenDialog(controller, questid);
                                 }, 1, 1.7f);
                                 return false;
                             }
                             return true;
                         });
                        if(npc==null)
                             GlobalBehaviour.GetInstance.PlayTts("目标已走远", "Target is gone");       //目标已走远
                    }
                };  
            }
            
            
        }
        else
        {
            // A missing task, or any coordinate that fails to parse, aborts silently with no
            // prompt and no movement.
            stTaskData node = AllTaskList.Find(o => o.TaskID == questid);      //处理宝图任务
            if (node == null)
                return;

            // The stored X feeds x, Y feeds z and H feeds y, so the height value lands on Unity's
            // vertical axis.
            if (!float.TryParse(node.GetDataValue("baotuX"), out vPos.x))
                return;
            if (!float.TryParse(node.GetDataValue("baotuY"), out vPos.z))
                return;
            if (!float.TryParse(node.GetDataValue("baotuH"), out vPos.y))
                return;
            
            // After the request is sent, the callback uses one unit of the first owned item with
            // object id 800 and stops at the first match; without such an item only the request
            // goes out.
            act = delegate
            {
                SendTaskQL(questid, tarid);     //由于开宝图动画存在 网络交互必须后于动画回调
                foreach (var pair in propertyInfoDic)
                {
                    if (pair.Value.dwObjectID == 800)
                    {
                        var loc = CTableManagerSys.GetObjectBase(pair.Value.dwObjectID);
                        UseItem(pair.Key, loc, true, 1);
                        break;
                    }
                }
            };
            
        }
        
        // This is the single AutoMove for both branches; the last argument is 2 for monster
        // targets and 1.6 otherwise.
        RoleController.GetInstance.AutoMove(vPos, act, 1, isMonster ? 2 : 1.6f);
    }
    /// <summary>
    /// Sends the quest request, then makes the quest the traced task unless it is already traced or
    /// is 50000 or 50001. The cast keeps only the low 16 bits, so an id of 70000 would be stored as
    /// 4464.
    /// </summary>
    public void SendTaskQL(uint questid, uint eventID, byte offset = 0, uint tempid=0)
    {
        NetClient.ClientSendCommand<stNewRequestQuestClientCmd>(new stNewRequestQuestClientCmd() { id = questid, eventID = eventID,offset= offset,npctempID= tempid });
        if (curTraceTask != questid && 50000 != questid && questid != 50001)                            //非系统任务且与当前追踪任务不同时更新追踪
            curTraceTask = (ushort)questid;
    }
    /// <summary>
    /// Rebuilds spActivityDict from scratch. Entries with payType 0 are skipped. timer packs
    /// begtime into the upper 16 bits and endtime into the lower bits: begtime 0x12 with endtime
    /// 0x34 gives 0x00120034. For a repeated payType, the first entry is kept and the rest are
    /// logged.
    /// </summary>
    public void UpdateActivityInfo(stActivityInfo[] cmdinfo)
    {
        spActivityDict.Clear();
        for (int i = 0; i < cmdinfo.Length; i++)
        {
            var info = cmdinfo[i];
            if (info.payType > 0)
            {
                ActivityInfo act = new ActivityInfo();
                act.timer = (uint)info.begtime << 16 | info.endtime;
                act.tip = info.tip;
                act.npc = info.npc;
                if (spActivityDict.ContainsKey(info.payType))
                {
                    Debug.LogError("活动列表重复：" + act.timer.ToString() +":"+ info.payType.ToString());
                    continue;
                }
                spActivityDict.Add(info.payType, act);
            }
        }
        // The calendar menu is refreshed only when that layer is currently open.
        var layerOwn = GlobalBehaviour.GetInstance.GetUILayer<CalendarLayer>();
        if (layerOwn != null)
        {
            layerOwn.UpdateTaskMenu();
        }
    }

    /// <summary>
    /// Mode 4 replaces the lucky-star item list and name, and mode 32 replaces the player's
    /// exchange list; any other value leaves both untouched.
    /// </summary>
    public void UpdateLuckStarInfo(stLuckStarClientCmd cmd)
    {
        if (cmd.acitve == 4)        //4：上次开启幸运消的人
        {
            luckStarItem.Clear();
            luckStarItem.AddRange(cmd.items);
            LuckName = cmd.luckName;
        }
        else if (cmd.acitve == 32)      //32：每个玩家自己兑换物品的信息
        {
            exchIdNumList.Clear();
            exchIdNumList.AddRange(cmd.items);
        }
    }

    #region 成就 称号
    /// <summary>
    /// Does a full teardown, and only while an instance exists. ClearData runs while instance is
    /// still set, because ClearData returns early on null. Chat is copied for saving before
    /// allChatDic is cleared.
    /// </summary>
    public static void ClearSys()
    {                       
        if (instance != null)
        {
            instance.firstLogin = 0;
            GME.ITMGContext.GetInstance().Uninit();
            ClearData();
            instance.CopyChatDataToSave();
            instance.teamId = 0;
            instance.teamvoiceId = 0;
            instance.teamMemberList.Clear();

            // The role controller is destroyed after ClearData has already called
            // RoleController.ClearSys.
            RoleController.Destroy();

            instance.mFriendRelation.Clear();
            instance.mQusetRelation.Clear();

            instance.mUnionList.Clear();
            instance.mVecApplys.Clear();
            instance.mDicUnionNames.Clear();
            instance.mDicRequestUnionName.Clear();
            instance.memberSortList.Clear();

            instance.mMailList.Clear();

            instance.dictPet2021.Clear();
            instance.propertyInfoDic.Clear();
            instance.quickUsePropDict.Clear();
            instance.tradeProperty.Clear();

            instance.allChatDic.Clear();
            instance.privateSessionList.Clear();

            // Nulled last, so every step above still reaches the live data; afterwards both
            // ClearSys and ClearData do nothing until a new instance exists.
            instance = null;
        }
    }
    /// <summary>
    /// 地图切换需要重置的数据
    /// </summary>
    public static void ClearData()
    {
        if (instance == null)
        {
            return;
        }
        // Resets per-scene fields, including the traced task, camp, pk mode and safety flag, then
        // removes all NPC, player and pet controllers and clears weather and skating state.
        instance.normalBuffList.Clear();    //场景的状态
        instance.HUANGLINGHP = 0;           //皇陵护主 兔子
        instance.isSafety = false;
        instance.curTraceTask = 0;
        instance.RoleInfo.campID = 0;
        instance.RoleInfo.pkmode = 0;
        instance.sendTimer = 0;
        instance.isInitArea = null;
        instance.qiMiaoJieScore = 0;                //奇妙屆积分 
        JuHunSuoLayer.juHunSuoSave = null;
        NpcController.RemoveAllNpc();
        PlayerController.RemoveAllPlayer();
        PetController.RemoveAllPet();
        WeatherController.Clear();
        RoleController.ClearSys();
        IceSkating.Skating = false;
    }
    /// <summary>
    /// View Var 跨0点刷新
    /// </summary>
    public void ResetZeroData()
    {
        // Drops the cached per-day variables and asks the server for quest info again. When normal
        // state 210 is active, offLineTime is set to 3600.
        m_personVarMap.Clear();
        NetClient.ClientSendCommand<stReqQuestInfoQuestClientCmd>(new stReqQuestInfoQuestClientCmd());
        SignedToday = false;
        if (GetNormalState(210)!=null)
        {
            offLineTime = 3600;
        }
    }

    /// <summary>
    /// The order matters. The role is disabled and moved only when the map id changes. Leave-map
    /// actions, including both MAPID checks below and the first switch, still see the old map. The
    /// new ids are stored only after that, the second switch prepares the new map, and LoadScene
    /// runs last.
    /// </summary>
    public void RecvMapData(stMapScreenSizeDataClientCmd cmd)
    {
        if (RoleController.GetInstance != null)
        {
            var role = RoleController.GetInstance;
            role.SetEnable(false);
            if (MAPID != cmd.mapID)     //不同地图时设置角色位置
            {
                role.SetRolePos(cmd.mainRoleX, cmd.mainRoleY, cmd.mainRoleZ, true);
            }
            if (MAPID == 57)
            {
                AudioManager.GetInstance.StopAudio(827u);
            }
            else if (MAPID == 61)
            {
                // Abandons the four tasks 11112 through 11115.
                for (ushort i = 11112; i < 11116; i++)
                {
                    AbandonTask(i);
                }
            }
        }
        // GetMapID still reflects the map being left here, so each case clears that map's team,
        // home, cook, moba or room state.
        switch (GetMapID)
        {
            case 51:
            case 52:
            case 53:
            case 60:
            case 69:
            case 85:
            case 87:
                teamId = 0;
                teamvoiceId = 0;
                teamMemberList.Clear();
                break;
            case 36:
                HomePackDict.Clear();
                // The NPC GameObjects are destroyed before the list is cleared so none are left in
                // the scene without a reference.
                foreach (var one in NpcController.showNpcList)
                    GameObject.Destroy(one.gameObject);
                NpcController.showNpcList.Clear();
                curHomeInfo = null;
                break;
            //cook场景，删除场景数据
            case 47:
                // The cook collections are emptied when leaving map 47 and recreated as new
                // objects when entering it in the second switch.
                cookList.Clear();
                cookWorks.Clear();
                cookNpcList.Clear();
                break;
            case 70:
                teamId = 0;
                teamvoiceId = 0;
                teamMemberList.Clear();
                mobaRole = null;
                userHeroList = null;
                //选人界面关闭
                var mobaSelectLayer = GlobalBehaviour.GetInstance.GetUILayer<MobaSelectHeroLayer>();
                if (mobaSelectLayer != null)
                    mobaSelectLayer.DestroySelf(false);
                break;
            case 77:
                    if (AudioManager.GetInstance.HasPlayingAudio(99u))
                    {
                        AudioManager.GetInstance.StopAudio(99u);
                    }
                break;
            case 83:
                {
                    var mengHuaiJian = GlobalBehaviour.GetInstance.GetUILayer<MengHuaiJianArrowTowerLayer>();
                    if (mengHuaiJian != null)
                    {
                        mengHuaiJian.DestroySelf(false);
                    }
                }
                break;
            case 92:
                {
                    var cardKillLayer = GlobalBehaviour.GetInstance.GetUILayer<CardKillRoom>();
                    if (cardKillLayer != null)
                    {
                        cardKillLayer.DestroySelf(false);
                        // stOffline is sent only when the card room layer was open.
                        NetClient.ClientSendCommand<stOffline>(new stOffline());
                    }
                }
                break;
        }

        // Walks backward so RemoveAt does not skip the entry that slides into the removed slot;
        // every task with an id above 10000 is dropped on each map change.
        for (int i = AllTaskList.Count - 1; i >= 0; i--)      //清除副本任务
        {
            if(AllTaskList[i].TaskID > (ushort)10000)
                AllTaskList.RemoveAt(i);
        }

        // Must come after the cleanup switch, since GetMapID and GetCopyID read these fields.
        COPYID = cmd.copy;
        QUESTID = cmd.quest;
        FUNCTION = cmd.function;
        ZONE = cmd.zone;
        COPYENDTIME = cmd.copyEndTime;
        RELIVE = cmd.relive;
        MAPID = cmd.mapID;
        pstrMapName = cmd.pstrMapName;
        // GetMapID now returns the new map, so these cases set up state for the map being entered.
        switch (GetMapID)
        {
            case 10:
                if (RoleController.GetInstance != null)
                    RoleController.GetInstance.StopHangUp(true);
                break;
            case 47:
                cookList = new List<byte>();
                cookWorks = new List<byte>();
                cookNpcList = new Dictionary<uint, uint>();
                break;

            case 70:
                mobaRole = null;
                // Map 70 starts with fresh 10-slot tower HP arrays and a new mobaRole.
                hp11Tower = new uint[10];
                hp12Tower = new uint[10];
                mobaRole = new stMobaUserData();
                break;
        }
        // The scene loads only after all new-map state is in place, using the position from the
        // command.
        GlobalBehaviour.GetInstance.LoadScene(cmd.pstrMapName, cmd.mainRoleX, cmd.mainRoleZ);
    }

    /// <summary>
    /// Masks to the low 16 bits: a MAPID of 0x1000A gives 10. IsInBattlefield, IsInPVP,
    /// isDuanLongTan and IsInMoba compare raw MAPID instead.
    /// </summary>
    public uint GetMapID { get { return (uint)MAPID & 0xffff; } }
    public uint GetCopyID { get { return COPYID & 0xffff; } }

    public bool IsInMainCity { get { return GetMapID == 10; } }
    public bool IsInGhost { get { return GetMapID == 72 || GetMapID == 73; } }

    /// <summary>
    /// Any nonzero ZONE counts as cross-server; the spoken tip plays only when isTip is true, and
    /// the result is the same either way.
    /// </summary>
    public bool IsCrossServer(bool isTip = false)
    {
        if (ZONE == 0) return false;
        if (isTip)
        {
            GlobalBehaviour.GetInstance.PlayTts("跨服状态下不能使用此功能", "This function cannot be used in cross-service condition");

        }
        return true;
    }

    public bool IsInGang { get { return GetMapID == 11; } }

    public bool IsInCopy { get { return GetCopyID != 0; } }

    /// <summary>
    /// Each FUNCTION property tests one bit. For example, FUNCTION 129 sets bits 1 and 128, so
    /// ForbidRide and ForbidPk are true. CanDuel is the one flag where a set bit permits rather
    /// than forbids.
    /// </summary>
    public bool ForbidRide { get { return (FUNCTION & 1) != 0; } }

    public bool ForbidNotFightRide { get { return (FUNCTION & 1024) != 0; } }

    /// <summary>
    /// Also true on map 56 while unionFightMode is 0, whatever the bits say.
    /// </summary>
    public bool ForbidFly { get { return (FUNCTION & 2) != 0
                || (GetMapID == 56 && unionFightMode == 0); } }                           //公会立夺配置战地图禁止飞行

    public bool CanDuel { get { return (FUNCTION & 4) != 0; } }

    public bool ForbidRelive { get { return (FUNCTION & 32) != 0; } }

    public bool ForbidTeam { get { return (FUNCTION & 64) != 0; } }

    public bool ForbidPk { get { return (FUNCTION & 128) != 0; } }
    public bool ForbidPet { get { return (FUNCTION & 2048) != 0; } }

    internal bool isDuanLongTan()
    {
        return 79 == MAPID;
    }

    public bool IsInBattlefield() //战场
    {
        // Counts maps 51–53, 69 and 85.
        if ((MAPID >= 51 && MAPID <= 53) || MAPID == 69 || MAPID == 85) return true;

        return false;
    }
    /// <summary>
    /// The listed group returns isPipei as given. Maps 51, 52, 53 and 85 count only with their
    /// matching copy id, whatever isPipei is. Map 69 counts only when isPipei is false and a copy
    /// is active. Example: MAPID 69, copy 5, IsInPVP(false) gives true, while IsInPVP() gives
    /// false.
    /// </summary>
    public bool IsInPVP(bool isPipei = true)
    {
        switch (MAPID)
        {
            case 41: case 42: case 43: case 45: case 46: case 56: case 59: case 62: case 63: case 68: case 84:
                return isPipei;
            case 51:
                return GetCopyID == 11202;
            case 52:
                return GetCopyID == 11204;
            case 53:
                return GetCopyID == 11206;
            case 85:
                return GetCopyID == 11252;
            case 69: return !isPipei && GetCopyID != 0;
            default:
                return false;
        }
    }
    public bool IsInMoba()
    {
        return MAPID == 70;
    }

    public void SendQuitCopyCmd()
    {
        // Calls less than two seconds apart are refused; the early returns leave enterTimer
        // unchanged.
        if (Time.realtimeSinceStartup - enterTimer < 2)
        {
            GlobalBehaviour.GetInstance.PlayTts("操作太频繁了", "The operation is too frequent");
            return;
        }
        // With isPipei false, the listed-group maps return false here and are not blocked; only
        // the copy-specific battlefield cases and map 69 in a copy are.
        if (IsInPVP(false))
        {
            GlobalBehaviour.GetInstance.PlayTts("当前场景不可返回", "Can't operate in current scene");
            return;
        }

        // Maps 60, 61 and 87 leave through quest request 50000 instead of a copy-fail command.
        // That id is kept out of the traced task by SendTaskQL. A team member must confirm first.
        if (MAPID == 60 || MAPID == 61 || MAPID == 87)
        {
            if (!IsTeamFlag(MapDataClientCmd.TeamFlag.TEAM_STATE_NONE))
            {
                UIBase.CreateMakeSure("你当前处于组队状态，离开后将退出队伍。你确定继续吗", "You are currently in a team state and will withdraw from the team when you leave. Are you sure you want to continue", () =>
                 {
                     SendTaskQL(50000, 5000001, 9);
                 });
            }
            else
                SendTaskQL(50000, 5000001, 9);
        }
        else if (MAPID == 70)
        {
            // Maps 70, 72/73 and 59 send the copy-fail command only after the player picks the
            // confirm option; GetCopyID already fits the UInt16 cast.
            var layer = UIBase.CreateMakeSelect("离开后无法再次进入且无法获得奖励，你确定继续吗", "You can't enter again and can't get reward after leaving. Are you sure to continue");
            var str = CUtility.GetSureStr();
            layer.AddOption(str, str, () =>
            {
                NetClient.ClientSendCommand<stCopyFailCopyClientCmd>(new stCopyFailCopyClientCmd() { id = (UInt16)GetCopyID });      //退出该副本
            });
        }
        else if (MAPID == 72 || MAPID == 73)
        {
            var layer = UIBase.CreateMakeSelect("离开后无法再次进入，你确定继续吗", "You can't enter again after leaving. Are you sure to continue");
            var str = CUtility.GetSureStr();
            layer.AddOption(str, str, () =>
            {
                NetClient.ClientSendCommand<stCopyFailCopyClientCmd>(new stCopyFailCopyClientCmd() { id = (UInt16)GetCopyID });      //退出该副本
            });
        }
        else if (MAPID == 59)
        {
            var layer = UIBase.CreateMakeSelect("离开后本次寻宝将结束，你确定继续吗", "After leaving, this treasure hunt will end. Are you sure to continue");
            var str = CUtility.GetSureStr();
            layer.AddOption(str, str, () =>
            {
                NetClient.ClientSendCommand<stCopyFailCopyClientCmd>(new stCopyFailCopyClientCmd() { id = (UInt16)GetCopyID });      //退出该副本
            });
        }
        else
        {
            // On map 74, the exit is refused while the role has state 321.
            if (MAPID == 74 && RoleController.GetInstance.GetStateB(321u) != null)
            {
                GlobalBehaviour.GetInstance.PlayTts("当前场景不可返回", "Can't operate in current scene");
                return;
            }
            NetClient.ClientSendCommand<stCopyFailCopyClientCmd>(new stCopyFailCopyClientCmd() { id = (UInt16)GetCopyID });      //退出该副本
        }
        // Set even when a confirmation dialog is still pending, so the two-second throttle starts
        // when the prompt opens.
        enterTimer = Time.realtimeSinceStartup;
    }
    #region PK挑战
    public uint DuelTarget { get; set; }

    public void HandleDuelReq(stUserPkReqClientCmd cmd)
    {
        // The blocked-relation check uses askName and applies to every action, not only new
        // requests.
        if (IsRelation(cmd.askName, eRELATION_TYPE.RELATION_TYPE_BAD)) return;
        if (cmd.action == 1)   //发起决斗
        {

            // Both answers reuse the incoming command, with action set to 2 and ret set to 1 for
            // yes or 0 for no, and send it back.
            var layer = UIBase.CreateMakeSelect(cmd.askName + "请求和你决斗，是否同意？", cmd.askName + " request to fight with you, Do you agree to the request it ?");
            layer.AddOption("同意", "Yes,I do", () =>
            {
                cmd.action = 2;
                cmd.ret = 1;
                NetClient.ClientSendCommand<stUserPkReqClientCmd>(cmd);
            });
            layer.AddOption("拒绝", "No,I don't", () =>
            {
                cmd.action = 2;
                cmd.ret = 0;
                NetClient.ClientSendCommand<stUserPkReqClientCmd>(cmd);
            });

        }
        else if (cmd.action == 2)   //回应决斗
        {
            // The opponent is whichever side of the pair is not this role. When neither id
            // matches, DuelTarget keeps its previous value.
            if (cmd.answerID == RoleInfo.dwUserTempID)
            {
                DuelTarget = cmd.askID;
            }
            else if (cmd.askID == RoleInfo.dwUserTempID)
            {
                DuelTarget = cmd.answerID;
            }
            PlayerController controller = null;
            if (PlayerController.playerDict.TryGetValue(DuelTarget, out controller))
            {
                PlayerController.UpdatePlayerCamp(controller);
                RoleController.GetInstance.SelectTarget(controller, 0);
            }
        }
        else if (cmd.action == 3)   //决斗结束广播
        {

            // The old target is looked up before DuelTarget is zeroed, so its camp can still be
            // refreshed, and any skill target on it is cleared.
            PlayerController controller = null;
            PlayerController.playerDict.TryGetValue(DuelTarget, out controller);
            DuelTarget = 0;
            if (controller != null)
            {
                if (RoleController.GetInstance.thisSkillTarget == controller)
                {
                    RoleController.GetInstance.thisSkillTarget = null;
                }
                PlayerController.UpdatePlayerCamp(controller);
            }

        }
        else if (cmd.action == 4)   //决斗结束广播回应
        {
            if (cmd.answerID == RoleInfo.dwUserTempID)
            {
                DuelTarget = cmd.askID;
            }
            else if (cmd.askID == RoleInfo.dwUserTempID)
            {
                DuelTarget = cmd.answerID;
            }
            PlayerController controller = null;
            if (PlayerController.playerDict.TryGetValue(DuelTarget, out controller))
            {
                PlayerController.UpdatePlayerCamp(controller);
                RoleController.GetInstance.SelectTarget(controller, 0);
            }
        }
    }
    #endregion
  
    //成就

    public ushort AchievementPoint { get; set; }
    public void AddAchievement(ItemClientCmd.stAchievementListClientCmd cmd)
    {
        // 65535 marks a single newly earned achievement in info[0]: it is stored, a sound plays,
        // and above level 5 a line is added to chat channel 6.
        if (cmd.num == 65535)
        {
            var info = cmd.info[0];
            achievementDict[info.id] = info;
            string name = CTableManagerSys.GetAchievement(info.id, info.level).name;

            AudioManager.GetInstance.PlayAudio("Sound/Tips/achieve", AudioManager.AudioType.twonormal);     

            if (RoleController.GetInstance.level > 5)
            {
                string str = null;
                if (GlobalBehaviour.GetInstance.UseEnglish)
                {
                    str = "Congratulations on your achievement: " + name;
                }
                else
                {
                    str = "恭喜您达成成就：" + name;
                }

                AddChatToList(6, new ChatDataBuff(str, null));
            }

        }
        else
        {
            // Bulk mode inserts or overwrites every entry of info, ignoring num, and never removes
            // existing achievements.
            foreach (var info in cmd.info)
            {
                if (achievementDict.ContainsKey(info.id))
                {
                    achievementDict[info.id] = info;
                    continue;
                }
                achievementDict.Add(info.id, info);
            }
        }

    }

    //称号
    public void SetTitleInfo(MapDataClientCmd.stReqTitleClientCmd cmd)
    {
        // 65534 removes an expired title and announces it only when it was held. 65535 adds or
        // replaces one title and announces it above level 5. Any other value upserts the first num
        // entries without clearing titles that are absent.
        if (cmd.num == 65534)
        {
            var info = cmd.info[0];
            if (titleDict.ContainsKey(info.title))
            {
                titleDict.Remove(info.title);
                string name = CTableManagerSys.GetTitle(info.title, info.level).name;
                GlobalBehaviour.GetInstance.PlayMsgTts("你的称号" + name + "已到期消失", "Your title " + name + " has expired.");
            }
        }
        else if (cmd.num == 65535)
        {
            var info = cmd.info[0];
            titleDict[info.title] = info;
            string name = CTableManagerSys.GetTitle(info.title, info.level).name;
            if (RoleController.GetInstance.level > 5)
            {
                GlobalBehaviour.GetInstance.PlayMsgTts("恭喜您获得称号：" + name, "Congratulations on your title: " + name);
            }
        }
        else
        {
            for (int i = 0; i < cmd.num; i++)
                titleDict[cmd.info[i].title] = cmd.info[i];
        }

        var layer = GlobalBehaviour.GetInstance.GetUILayer<RoleAttrLayer>();
        if (layer != null)
            layer.UpdateTitleList();
    }
    //切换自定义导航
    public void UpdateCustomNavInfo(MapDataClientCmd.stMapWayListClientCmd cmd)
    {
        // op 0 replaces the whole table, keyed 0 to num-1. op 255 appends at key Count, which
        // relies on the keys staying contiguous. Any other op overwrites slot op-1, so op 3 writes
        // key 2 and reports "No. 3".
        if (cmd.op == 0)
        {
            customNavDict.Clear();
            for (int i = 0; i < cmd.num; i++)
            {
                customNavDict.Add((byte)i, cmd.info[i]);
            }
        }
        else if (cmd.op == 255)
        {
            customNavDict[(byte)customNavDict.Count] = cmd.info[0];
            GlobalBehaviour.GetInstance.PlayMsgTts("解锁成功", "Unlock successfully");
        }
        else
        {
            customNavDict[(byte)(cmd.op - 1)] = cmd.info[0];
            GlobalBehaviour.GetInstance.PlayMsgTts("修改" + (cmd.op).ToString() + "号导航位信息成功", "Modify No. " + (cmd.op).ToString() + " navigation information successfully");
        }

        var layer = GlobalBehaviour.GetInstance.GetUILayer<NavgationLayer>();
        if (layer != null)
            layer.UpdateCustomNav();

    }
    #endregion


    #region 10.8版本

    /// <summary>
    /// Creates the day's DayInfo on first use and records money per user. bBet is true when bet is
    /// 0, and each call rewrites it for the whole day.
    /// </summary>
    public void AddDUM(byte bet, byte day, uint usr, ushort money)
    {
        if (dayUserMoney.ContainsKey(day) == false)
        {
            dayUserMoney[day] = new DayInfo();
        }
        dayUserMoney[day].usrMoney[usr] = money;
        dayUserMoney[day].bBet = bet == 0 ? true : false;
    }
    /// <summary>
    /// day is decremented first, so GetDUM(3, ...) reads key 2, and day 0 wraps to 255. With no
    /// entry it returns true and money stays 0.
    /// </summary>
    public bool GetDUM(byte day, uint usr, out ushort money)
    {
        day -= 1;
        money = 0;
        bool bet = true;
        if (dayUserMoney.ContainsKey(day))
        {
            bet = dayUserMoney[day].bBet;
            if (dayUserMoney[day].usrMoney.ContainsKey(usr))
            {
                money = dayUserMoney[day].usrMoney[usr];
            }
        }
        return bet;
    }
    /// <summary>
    /// Unlike GetDUM, this uses day unchanged and returns null when the day has no entry.
    /// </summary>
    public MapDataClientCmd.stGambleList[] GetWuShenList(byte day)
    {
        if (dayUserMoney.ContainsKey(day))
        {
            return dayUserMoney[day].list;
        }
        return null;
    }
    public void SetWuShenList(byte day, MapDataClientCmd.stGambleList[] data)
    {
        // Creates the day entry when missing, so the list can be set before any AddDUM for that
        // day.
        if (dayUserMoney.ContainsKey(day) == false)
        {
            dayUserMoney[day] = new DayInfo();
        }
        dayUserMoney[day].list = data;
    }
    /// <summary>
    /// Returns the localized ingredient or dish name with its separator already attached, so names
    /// can be joined directly; unlisted values return null.
    /// </summary>
    public string GetCookName(byte mate)
    {
        bool isUseEnglish = GlobalBehaviour.GetInstance.UseEnglish;
        switch ((ItemClientCmd.eCookMater)mate)
        {
            //食材
            case ItemClientCmd.eCookMater.eCookMater_potato:
                if (!isUseEnglish)
                {
                    return "土豆，";
                }
                else
                {
                    return "potato,";
                }
            case ItemClientCmd.eCookMater.eCookMater_pepper:
                if (!isUseEnglish)
                {
                    return "辣椒，";
                }
                else
                {
                    return "Pepper,";
                }
            case ItemClientCmd.eCookMater.eCookMater_pork:
                if (!isUseEnglish)
                {
                    return "猪肉，";
                }
                else
                {
                    return "pork,";
                }
            case ItemClientCmd.eCookMater.eCookMater_eggplant:
                if (!isUseEnglish)
                {
                    return "茄子，";
                }
                else
                {
                    return "eggplant,";
                }

            //菜肴
            case ItemClientCmd.eCookMater.eCookMater_1:
                if (!isUseEnglish)
                {
                    return "炒土豆，";
                }
                else
                {
                    return "Fried potatoes,";
                }
            case ItemClientCmd.eCookMater.eCookMater_2:
                if (!isUseEnglish)
                {
                    return "酸辣土豆丝，";
                }
                else
                {
                    return "Sour and hot potato shreds,";
                }
            case ItemClientCmd.eCookMater.eCookMater_3:
                if (!isUseEnglish)
                {
                    return "烤肉，";
                }
                else
                {
                    return "roast meat,";
                }
            case ItemClientCmd.eCookMater.eCookMater_4:
                if (!isUseEnglish)
                {
                    return "红烧茄子，";
                }
                else
                {
                    return "Braised eggplant,";
                }
            case ItemClientCmd.eCookMater.eCookMater_dark:
                if (!isUseEnglish)
                {
                    return "黑暗料理，";
                }
                else
                {
                    return "Dark cuisine,";
                }
            case ItemClientCmd.eCookMater.eCookMater_burn:
                if (!isUseEnglish)
                {
                    return "烧焦的食物，";
                }
                else
                {
                    return "Burnt food,";
                }


            default:
                return null;
        }
    }
    #endregion
}
