/*
 * Holds the main player's client-side state in one partial GlobalData: role info, relations, shop
 * and item caches, mail, union, chat, skills, team, tasks and several small fixed-size arrays. Its
 * nested types copy server command structs into client objects. Those objects then work out
 * derived values such as union titles, offline time, chat text and task progress strings. Chat
 * records are marked for protobuf-net serialization. Task data is updated key by key, and a change
 * of the "state" key can remove monsters, advance the guide, play a story or refresh the traced
 * task. Each team member keeps a near Transform from the scene and a far placeholder Transform,
 * and position checks fall back to the placeholder when no near one exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using dreamland;
using Debug = UnityEngine.Debug;
using UnityEngine;

public partial class GlobalData
{
    //主玩家数据
    public MapDataClientCmd.stMainUserMobileData RoleInfo = new MapDataClientCmd.stMainUserMobileData();
    public byte xianlvTitle = 1;

    public List<uint> myStudent  = new List<uint>();
    public List<uint> mySworn = new List<uint>();
    //关系
    public Dictionary<uint, RelationClientCmd.stRelation> mFriendRelation = new Dictionary<uint, RelationClientCmd.stRelation>();        //存放玩家关系
    /// <summary>
    /// Pending friend requests, keyed by a uint id like mFriendRelation.
    /// </summary>
    public Dictionary<uint, RelationClientCmd.stRelation> mQusetRelation = new Dictionary<uint, RelationClientCmd.stRelation>();      //好友申请
    /// <summary>
    /// 关系备注
    /// </summary>
    static Dictionary<uint, RelationConfig> dictRelationRemark = new Dictionary<uint, RelationConfig>();
    /// <summary>
    /// Per-player remark entry stored in the static dictRelationRemark, so it is shared by every
    /// GlobalData instance; a new entry has an empty remark and no special attention.
    /// </summary>
    internal class RelationConfig
    {
        internal string remark = "";
        internal bool specialAttention;
    }
    
    //商城信息
    private Dictionary<uint, ShopInfo> shopItemDic = new Dictionary<uint, ShopInfo>();
    public class ShopInfo
    {
        /// <summary>
        /// Shop items grouped by a ushort key; each ShopInfo is itself stored in shopItemDic under
        /// a uint key.
        /// </summary>
        public Dictionary<ushort, List<ItemClientCmd.stShopItem>> itemDic = new Dictionary<ushort, List<ItemClientCmd.stShopItem>>();
    }

    //道具信息
    public Dictionary<uint, ItemClientCmd.stClientObject> propertyInfoDic = new Dictionary<uint, ItemClientCmd.stClientObject>();
    /// <summary>
    /// Maps a ushort item key to a uint value; it is private and is not read or written in the code
    /// shown here.
    /// </summary>
    private Dictionary<ushort, uint> itemUseTimeDict = new Dictionary<ushort, uint>();
    /// <summary>
    /// Quick-use slots, keyed by a byte slot index and holding a uint item value.
    /// </summary>
    public Dictionary<byte, uint> quickUsePropDict = new Dictionary<byte, uint>();
    //主角快捷召唤宠物
    public Dictionary<byte, Dictionary<uint, byte>> dictQuickCallPet = new Dictionary<byte, Dictionary<uint, byte>>();
    //已装备物品
    public Dictionary<uint, ItemClientCmd.stClientObject> dressedEquipDict = new Dictionary<uint, ItemClientCmd.stClientObject>();
    //家园物品仓库
    public Dictionary<uint, ItemClientCmd.stClientObject> HomePackDict = new Dictionary<uint, ItemClientCmd.stClientObject>();
    public class ZhanLingItem
    {
        public uint item;
        public uint thisId;
        public ushort num;
        public uint hp;
        public string namestr;
    }

    //摊位、交易道具信息
    private Dictionary<uint, MailAuctionClientCmd.stAuctionInfo> tradeProperty = new Dictionary<uint, MailAuctionClientCmd.stAuctionInfo>();
    /// <summary>
    /// Stall listings, kept apart from tradeProperty although both hold stAuctionInfo by uint key.
    /// </summary>
    private Dictionary<uint, MailAuctionClientCmd.stAuctionInfo> stallProperty = new Dictionary<uint, MailAuctionClientCmd.stAuctionInfo>();
    //邮件
    public List<MailAuctionClientCmd.stMailListInfo> mMailList = new List<MailAuctionClientCmd.stMailListInfo>();
    /// <summary>
    /// Mail content cached by a uint key, separate from the summary list mMailList.
    /// </summary>
    public Dictionary<uint, MailAuctionClientCmd.stContentMailClientCmd> mDicMailDetail = new Dictionary<uint, MailAuctionClientCmd.stContentMailClientCmd>();

    public UnionClientCmd.UnionBaseInfo myUnion = new UnionClientCmd.UnionBaseInfo();
    /// <summary>
    /// Union members held as CUnionMember objects, which SetData fills from server stUnionRember
    /// records.
    /// </summary>
    public List<CUnionMember> memberSortList = new List<CUnionMember>(); //排序
    private List<string> mUnionLogs = new List<string>();   
    public List<UnionClientCmd.stUnionInfoApply> mUnionList = new List<UnionClientCmd.stUnionInfoApply>();
    public Dictionary<uint,string> mDicUnionNames = new Dictionary<uint, string>();   //缓存帮派名
    public List<UnionClientCmd.stUnionApplicant> mVecApplys = new List<UnionClientCmd.stUnionApplicant>();         //审批缓存
    /// <summary>
    /// Maps a uint key to a list of uint ids, for requesting union names in batches; the names then
    /// land in mDicUnionNames.
    /// </summary>
    private Dictionary<uint,List<uint>> mDicRequestUnionName = new Dictionary<uint, List<uint>>();  //批量请求帮派名字


    public List< UnionClientCmd.stAddMemberToUnionClientCmd> unionInviteMsgList = new List<UnionClientCmd.stAddMemberToUnionClientCmd>();

    /// <summary>
    /// Client copy of one union member: raw server fields plus the title type and title text
    /// derived from the two power bytes.
    /// </summary>
    public class CUnionMember
    {
        public uint dwCharID;
        public string memberName;
        public byte[] byPower= new byte[2];
        public byte byStatus;
        public ushort occupation;
        public byte zhuansheng = 0;
        public ushort level;
        public uint curContribute;
        public uint contribute;
        public uint lastOfflineTime;   
        /// <summary>
        /// Seconds since lastOfflineTime, clamped to zero; for example a timestamp of 1000 with
        /// lastOfflineTime 400 gives 600, and a lastOfflineTime at or after now gives 0 rather than
        /// wrapping the unsigned subtraction.
        /// </summary>
        public uint GetOffLineTime
        {
            get
            {
                if (CGameTime.Instance.GetTimestamp() <= lastOfflineTime)
                    return 0;
                else 
                    return CGameTime.Instance.GetTimestamp() - lastOfflineTime;                
            }
        }
        public uint power;
        public uint joinUnionTime;
        public string GetPosStr;
        public enumPosType memberPosType;
        /// <summary>
        /// Copies every field from the server record, but routes byPower through SetPower so the
        /// title type and title text stay in step with the power bytes.
        /// </summary>
        public void SetData(UnionClientCmd.stUnionRember member)
        {
            this.memberName = member.memberName;
            this.dwCharID = member.dwCharID;
            SetPower(member.byPower);
            this.occupation = member.occupation;
            this.level = member.level;
            this.curContribute = member.curContribute;
            this.contribute = member.contribute;
            this.lastOfflineTime = member.lastOfflineTime;
            this.power = member.power;
            this.zhuansheng = member.zhuansheng;
            this.joinUnionTime = member.joinUnionTime;
        }
        public void SetPower(byte[] power)
        {
            // Returns early when the first two bytes already match; because byPower starts as
            // {0,0}, a member whose power is {0,0} never gets a title string set.
            if (power[0] == byPower[0] && power[1] == byPower[1])
                return;
            Array.Copy(power, byPower, power.Length);
            // Read before GetPosStr is reassigned below, so the first title assignment (GetPosStr
            // still empty) is silent and only later changes post a chat line.
            bool bSend = !string.IsNullOrEmpty(GetPosStr);                      
            bool bIsEng = GlobalBehaviour.GetInstance.UseEnglish;
            // Bits are tested from 4 down to 1, so the highest set bit wins; if none of them is
            // set, memberPosType keeps its previous value.
            if (MapDataClientCmd.isset_state(byPower, 4))
            {
                memberPosType = enumPosType.ePosTypeMaster;
            }
            else if (MapDataClientCmd.isset_state(byPower, 3))
            {
                memberPosType = enumPosType.ePosTypePremier;
            }
            else if (MapDataClientCmd.isset_state(byPower, 2))
            {
                memberPosType = enumPosType.ePosTypeOfficer;
            }
            else if (MapDataClientCmd.isset_state(byPower, 1))
            {
                memberPosType = enumPosType.ePosTypeGeneral;
            }
            GetPosStr = GlobalData.GetInstance.GetGangPosName(memberPosType);
            if (bSend)
            {
                // The entry for the player's own character uses "你" in place of the stored name.
                var memberName = dwCharID == GlobalData.GetInstance.RoleInfo.dwUserID ? "你" : this.memberName;
                string sChat = memberName + (bIsEng ? "'s title in the union has been changed as " : "的帮派职称已被修改为");
                sChat += GetPosStr;
                // Posts the title change to chat channel 7; the trailing arguments are passed as
                // false, false, 0, 0.
                GlobalData.GetInstance.AddChatToList(7, new ChatDataBuff(sChat, null), false, false, 0, 0);
            }
        }

    }
    
    /// <summary>
    /// One private-chat partner, serialized by protobuf-net through member numbers 1 to 4, with
    /// messages stored newest first.
    /// </summary>
    [ProtoBuf.ProtoContract()]
    public class NameInfo
    {
        [ProtoBuf.ProtoMember(1)]
        public string names;
        [ProtoBuf.ProtoMember(2)]
        public uint dwID;
        [ProtoBuf.ProtoMember(3)]
        public string times;
        [ProtoBuf.ProtoMember(4)]
        public List<ChatDataBuff> chatStrList = new List<ChatDataBuff>();
        public void AddData(ChatDataBuff cdb)
        {
            // Trims the history to the MsgRecordCount limit minus one before inserting, so it
            // never exceeds the limit; with a limit of 3 and 5 stored entries, indices 4, 3 and 2
            // are removed, leaving 2, and the insert brings it back to 3.
            if (chatStrList.Count >= GamePrefs.MsgRecordCount.Value)
            {
                for (int i = chatStrList.Count - 1; i >= GamePrefs.MsgRecordCount.Value - 1 && i >= 0; i--)
                {
                    chatStrList.RemoveAt(i);
                }
            }

            // Inserting at index 0 keeps the newest message first, so the trim above always drops
            // the oldest ones.
            chatStrList.Insert(0,cdb);
            // Hyphens separate the time parts too, so a message at 14:05:09 gives times like
            // "2020-01-02 14-05-09".
            times = cdb.time.ToString("yyyy-MM-dd HH-mm-ss");
        }
    }

    /// <summary>
    /// One chat line; protobuf-net serializes members 1 to 7, while translate and the computed
    /// properties are not serialized.
    /// </summary>
    [ProtoBuf.ProtoContract()]
    public class ChatDataBuff
    {
        public ChatDataBuff()
        {
            time = CGameTime.Instance.GetServerDateTime();
        }
        public ChatDataBuff(string content, string _name = null)
        {
            chatStr = content;
            time = CGameTime.Instance.GetServerDateTime();
            names = _name;
        }
        public ChatDataBuff(ChatClientCmd.stChannelChatClientCmd cmd)
        {
            chatStr = cmd.pstrChat;
            // A zero dwChatTime falls back to the current server time; otherwise the seconds value
            // is turned into a DateTime.
            if (cmd.dwChatTime == 0)
                time = CGameTime.Instance.GetServerDateTime();
            else
                time = CGameTime.GetDateTimeBySecond(cmd.dwChatTime);
            names = cmd.pstrName;
            userId = cmd.dwFromID;
            linkType = cmd.linkType;
            linkData = cmd.linkData;
        }
        [ProtoBuf.ProtoMember(1)]
        public string names;        //名字
        [ProtoBuf.ProtoMember(2)]
        public string chatStr;      //聊天内容
        [ProtoBuf.ProtoMember(3)]
        public string voicechat;
        [ProtoBuf.ProtoMember(4)]
        public DateTime time;        // 发送时间
        [ProtoBuf.ProtoMember(5)]
        public uint userId;
        [ProtoBuf.ProtoMember(6)]
        public byte linkType;
        [ProtoBuf.ProtoMember(7)]
        public uint linkData;       // 聊天链接数据
        /// <summary>
        /// Holds a translation, and has no ProtoMember attribute, so it is not written into saved
        /// chat data.
        /// </summary>
        public string translate;    // 翻译
        /// <summary>
        /// Display name through the relation-remark lookup; when linkData is uint.MaxValue, 0 is
        /// passed instead of userId, so no per-user remark is keyed by the sender.
        /// </summary>
        public string markName
        {
            get
            {
                return GetRelationRemark(linkData == uint.MaxValue ? 0 : userId, names);
            }
        }
        /// <summary>
        /// Appends the send time when the IsMsgShowSendTime toggle is on; the parts are not
        /// zero-padded, so 9:05:03 prints as 9:5:3.
        /// </summary>
        public string ChatStrWithTime
        {
            get
            {
                if(GamePrefs.GetToggleValue("IsMsgShowSendTime", false))
                {
                    if (GlobalBehaviour.GetInstance.UseEnglish)
                        return chatStr + ", sent at " + time.Hour + ":" + time.Minute + ":" + time.Second;
                    else
                        return chatStr + "，发送于 " + time.Hour + "点" + time.Minute + "分" + time.Second + "秒";
                }
                return chatStr;
            }
        }

    }

    /// <summary>
    /// Saved chat history grouped as private sessions plus team, gang, world and map lists, under
    /// protobuf members 1 to 5.
    /// </summary>
    [ProtoBuf.ProtoContract()]
    public class PrivateChatData
    {
        [ProtoBuf.ProtoMember(1)]
        public List<NameInfo> privateChatList = new List<NameInfo>();  

	    [ProtoBuf.ProtoMember(2)]
        public List<ChatDataBuff> teamChatList = new List<ChatDataBuff>();

	    [ProtoBuf.ProtoMember(3)]
        public List<ChatDataBuff> gangChatList = new List<ChatDataBuff>();

	    [ProtoBuf.ProtoMember(4)]
        public List<ChatDataBuff> worldChatList = new List<ChatDataBuff>();

	    [ProtoBuf.ProtoMember(5)]
        public List<ChatDataBuff> mapChatList = new List<ChatDataBuff>();
    };
    //聊天
    public Dictionary<byte, List<ChatDataBuff>> allChatDic = new Dictionary<byte, List<ChatDataBuff>>();
    /// <summary>
    /// Plain string lists for private sessions, client log lines and messages waiting to be shown;
    /// only the last one is private.
    /// </summary>
    public List<string> privateSessionList = new List<string>();
    public List<string> clientLogList = new List<string>();
    private List<string> msgWaitList = new List<string>();


    //技能信息
    public Dictionary<ItemClientCmd.State, float> normalBuffList = new Dictionary<ItemClientCmd.State, float>();
    /// <summary>
    /// Data for one active skill slot, including its cooldown and next usable time as floats and
    /// its use distance.
    /// </summary>
    public class ActiveSkill
    {
        public ushort id;
        public string name;
        public byte level;
        public string des;
        public byte hangType;
        public float coolDownTime;
        public byte pos;
        public float canUseTime;
        public bool canUseTimeTip;
        public float useDistance;
    }
    /// <summary>
    /// Two rows of five skill ids each.
    /// </summary>
    public ushort[][] selectSkillArray = new ushort[][] { new ushort[5], new ushort[5] };
    /// <summary>
    /// Starts at 0xff rather than 0, before any mode value is stored.
    /// </summary>
    public byte SkillMode = 0xff;
    /// <summary>
    /// Six slots that start as null until ActiveSkill objects are assigned.
    /// </summary>
    public ActiveSkill[] keySkill = new ActiveSkill[6];
    //已经学习的技能列表
    public List<ItemClientCmd.stSkillInfo> activeSkillList = new List<ItemClientCmd.stSkillInfo>();
    public List<ItemClientCmd.stSkillInfo> passiveSkillList = new List<ItemClientCmd.stSkillInfo>();

    /// <summary>
    /// Pets by uint key, kept separate from the home pets in dictPetHome.
    /// </summary>
    public Dictionary<uint, Pet> dictPet2021 = new Dictionary<uint, Pet>();

    //家园宠物
    public Dictionary<uint, Pet> dictPetHome = new Dictionary<uint, Pet>();
    //组队信息
    public class TeamMember
    {
        public uint id;
        public string name;
        public byte cardId;
        public uint hp;
        public uint maxhp;
        public byte zhuansheng = 0;
        public ushort level;
        public byte isOnLine;
        public byte extra;

        // 队伍所有成员坐标必须从服务器获取, 但如果该成员不在队员列表中刚不刷新出来, 故用假坐标代替.
        private Transform fartrans;
        /// <summary>
        /// The far Transform is a placeholder GameObject; the near one is the member's Transform in
        /// the scene, assigned by SetNearTransform and never destroyed here.
        /// </summary>
        private Transform neartrans;

        /// <summary>
        /// Prefers the near Transform and falls back to the placeholder, so callers get null only
        /// when neither has been created.
        /// </summary>
        public Transform transform
        {
            get
            {
                return neartrans != null ? neartrans : fartrans;
            }
        }

        /// <summary>
        /// Moves the placeholder onto the last near position, so the fallback Transform stays at
        /// that spot once the near one is removed; it does nothing unless both exist.
        /// </summary>
        internal void CopyNearToFar()
        {
            if (null == fartrans || null == neartrans)
                return;
            fartrans.position = neartrans.position;
        }

        /// <summary>
        /// True only when a usable position is known: on MAPID 51 a member with zero hp fails, a
        /// missing Transform or an x at or below 0 fails, and otherwise cross-server play accepts
        /// the member while normal play needs isOnLine to be non-zero.
        /// </summary>
        public bool IsVecLegal
        {
            get
            {
                if (GlobalData.instance == null)
                    return false;
                if (GlobalData.instance.MAPID == 51)
                {
                    if (hp <= 0)
                        return false;
                }
                // A placeholder set by SetFarTransform sits at x = -1000 and one created by
                // SetNearTransform stays at the origin, so neither passes this check unless
                // CopyNearToFar has moved it to a positive x.
                if (transform == null || transform.position.x <= 0)
                    return false;
                if (GlobalData.GetInstance.IsCrossServer())
                    return true;

                return isOnLine != 0;
            }
        }

        public List<ushort> buffList = new List<ushort>();

        /// <summary>
        /// 创建一个很远的变量地址, 无论近近处是否有了变换都要保持有此变量.
        /// </summary>
        public void SetFarTransform()
        {
            // Created once; later calls leave the existing placeholder and its position as they
            // are.
            if (fartrans == null)
            {
                fartrans = new GameObject(name).transform;
                fartrans.position = new Vector3(-1000, -1000, -1000);
            }
        }

        /// <summary>
        /// 删除那个多余的坐标变换.
        /// </summary>
        public void ReomveFarTransform()
        {
            // Keeps the placeholder while a near Transform exists, since transform would otherwise
            // lose its fallback.
            if (neartrans != null)
                return;

            if (fartrans != null)
            {
                GameObject.Destroy(fartrans.gameObject);
                fartrans = null;
            }
        }

        /// <summary>
        /// Also creates a placeholder if there is none, left at the origin rather than at -1000.
        /// </summary>
        public void SetNearTransform(Transform trans)
        {
            neartrans = trans;
            if (fartrans == null)
            {
                fartrans = new GameObject(name).transform;
            }
        }

        /// <summary>
        /// Clears the reference only and leaves the scene object alone, so transform falls back to
        /// the placeholder.
        /// </summary>
        public void RemoveNearTransform()
        {
            if (neartrans != null)
            {
                neartrans = null;
            }
        }

        /// <summary>
        /// Stores the new hp values first, then only in the online case announces a death when hp
        /// drops from above zero to exactly zero, so repeated zero updates or a first update with
        /// zero post nothing.
        /// </summary>
        public void SetHp(uint hp, uint maxhp, bool offline=false)
        {
            uint tmp = this.hp;
            this.hp = hp;
            this.maxhp = maxhp;

            if (offline)
                return;

            if (tmp > 0 && hp == 0)
            {
                if (GamePrefs.IsTeamDeadTips.IsOn)
                    GlobalData.GetInstance.AddClientLog(GlobalBehaviour.GetInstance.UseEnglish ? "Teammate " + name + " has fallen" : "队员" + name + "已阵亡", true);
            }
        }
    };

    public List<TeamMember> teamMemberList = new List<TeamMember>();
    public List<ChatClientCmd.stTeamApplyInfo> teamAapplyList = new List<ChatClientCmd.stTeamApplyInfo>();
    public List<ChatClientCmd.stRequestTeamClientCmd> teamInviteList = new List<ChatClientCmd.stRequestTeamClientCmd>();

    //会员道具领取
    public List<UserMagicClientCmd.stPayInfo> GetOldList = new List<UserMagicClientCmd.stPayInfo>();
    public List<ItemClientCmd.AwardListInfo> AwardNewList = new List<ItemClientCmd.AwardListInfo>();
    public List<ItemClientCmd.AwardListInfo> AwardGotList = new List<ItemClientCmd.AwardListInfo>();

    //仙侣推荐
    public List<RelationClientCmd.stInviteUser> NominateList = new List<RelationClientCmd.stInviteUser>();
    public RelationClientCmd.stInviteUser MyNominated = new RelationClientCmd.stInviteUser();

    //任务数据
    public class stTaskData
    {
        public ushort TaskID = 0;
        public int TaskState = 0;
        /// <summary>
        /// Task variables by name, such as "state", "kill" plus a monster id, "visit491",
        /// "cookWork", "killtm" and "killnm"; values are kept as strings and parsed when read.
        /// </summary>
        Dictionary<string, string> TaskData = new Dictionary<string, string>();

        public stTaskData(ushort id = 0)
        {
            TaskID = id;
        }

        /// <summary>
        /// Returns false when the value is unchanged. For a changed "state" it returns whether the
        /// task is still active once the player reaches MinLevel, and true otherwise; the two
        /// story/guide branches also return true early.
        /// </summary>
        public bool UpdateTaskData(string state, string value)
        {
            // A missing key is seeded with an empty string, so a first update with an empty value
            // counts as unchanged and returns false.
            if (!TaskData.ContainsKey(state))
            {
                TaskData.Add(state, string.Empty);
            }

            if (value != TaskData[state])
            {
                TaskData[state] = value;
                if (state == "state")
                {
                    // ProText is read before TaskState is parsed below, so this uses the process
                    // string of the state being left; a "kill-<id>" step removes all monsters with
                    // that dataId once the step ends.
                    string pro = ProText;
                    if (!string.IsNullOrEmpty(pro))
                    {
                        var cc = pro.Split('-');
                        if (cc[0] == "kill")
                        {
                            // Works on a copy of the values, so RemoveMonster can change
                            // monsterDict while the loop runs.
                            var monsters = NpcController.monsterDict.Values.ToList();
                            for (int i = 0; i < monsters.Count; i++)
                            {
                                if (monsters[i].dataId == uint.Parse(cc[1]))
                                {
                                    NpcController.RemoveMonster(monsters[i].id);
                                }
                            }
                        }
                    }
                    // A value that fails to parse leaves TaskState at 0, which bIsFinish treats as
                    // finished.
                    int.TryParse(value, out TaskState);
                    // Task 1002 at state 2 moves the new-role guide to step 3 and returns without
                    // the level and trace handling below.
                    if (TaskID == 1002 && TaskState == 2)//新手引导完善信息任务接完就完了
                    {
                        var a = GlobalBehaviour.GetInstance.guidLayer as GuidNewRole;
                        if (a != null)
                        {
                            a.SetState(3); return true;
                        }
                    }
                    // Task 1011 at state 2 plays story 10111 and, when it ends, creates a
                    // GuidRespawn object that survives scene loads.
                    if (TaskID == 1011 && TaskState == 2)
                    {
                        GlobalData.GetInstance.PlayStory(10111, () =>
                         {
                             var go = new GameObject("GuidRespawn");
                             GameObject.DontDestroyOnLoad(go);
                             go.AddComponent<GuidRespawn>();
                         });
                        return true;
                    }
                    // MinLevel reads the quest table directly, so a TaskID missing from the table
                    // fails here.
                    if (RoleController.GetInstance.level >= MinLevel)
                    {
                        if (TaskID == 11014)
                        {
                            if (TaskState > 2 || TaskState < 0)
                                GlobalData.GetInstance.AddChatToList(6, new ChatDataBuff(GlobalBehaviour.GetInstance.UseEnglish ? "This round has been completed" : "本轮已完成", null), false, false, 0, 0);
                        }
                        else
                        {
                            // Reparses the traced task only when the state is above 0, the id is
                            // not within one of 11113 (11112 to 11114 are skipped), no guide is
                            // running and the id is not 9501; the ushort subtraction is done in
                            // int, so it does not wrap.
                            if (TaskState > 0 && Mathf.Abs(TaskID - 11113) > 1 && !GlobalBehaviour.GetInstance.IsGuiding && TaskID != 9501)
                            {
                                if (GlobalData.GetInstance.curTraceTask == TaskID)
                                    GlobalData.GetInstance.ParsePro(this);
                            }
                        }
                        return !bIsFinish;
                    }
                }
                // Reached for any changed key other than "state", and for "state" below MinLevel.
                return true;
            }
            return false;
        }

        public string QuestName
        {
            get
            {
                var ce = CTableManagerSys.GetQuestElement(TaskID);
                if (ce != null)
                    return ce.mName;
                return null;
            }
        }
        /// <summary>
        /// Short description for the current state plus a progress suffix; it returns null for a
        /// finished task and an error text when the quest or the state entry is missing from the
        /// table.
        /// </summary>
        public string ShortText
        {
            get
            {
                if (bIsFinish)
                    return null;
                var _ce = CTableManagerSys.GetQuestElement(TaskID);
                if (_ce == null)
                {
                    Debug.LogError("找不到" + TaskID);
                    return "找不到" + TaskID;
                }
                // The description entry is chosen by matching its state field to TaskState.
                var ce = _ce.mQDescriptionList.Find(x => x.state == TaskState);
                if (ce == null)
                {
                    Debug.LogError(TaskID + "任务状态是" + TaskState);
                    return TaskID + "任务状态是" + TaskState;
                }
                string str = ce.shorttext;
                // Process strings read as type-id-count; for "kill-123-10" with
                // TaskData["kill123"] = "4", ", 4/10" and the monster name are appended, while
                // "item" counts come from the player's held items.
                if (ce.process.StartsWith("item"))
                {
                    string[] sArray = ce.process.Split('-');
                    uint id = 0;
                    uint num = 0;
                    if (uint.TryParse(sArray[1], out id) && uint.TryParse(sArray[2], out num))
                    {
                        var sd = CTableManagerSys.GetObjectBase(id);
                        string desName = sd.strName;
                        uint count = GlobalData.GetInstance.GetItemNum(id);
                        str += GlobalBehaviour.GetInstance.UseEnglish ? (", find props progress: "+count + " / " + num + " " + desName) : ( "，寻物进度："+count + "/" + num  +desName);
                    }
                }
                else
                if (ce.process.StartsWith("kill"))
                {
                    string[] sArray = ce.process.Split('-');
                    uint id = 0;
                    uint num = 0;
                    if (uint.TryParse(sArray[1], out id) && uint.TryParse(sArray[2], out num) && id != 0)
                    {
                        var sd = CTableManagerSys.GetNpcBase(id);
                        string desName = sd.strName;
                        uint count = 0;
                        uint.TryParse(GetDataValue(sArray[0] + sArray[1]), out count);
                        str +=GlobalBehaviour.GetInstance.UseEnglish ? (", kill monsters progress: "+count + " / " + num + " " + desName) : ("，杀怪进度："+count + "/" + num  + desName);
                    }

                }
                // These task ids add their own suffix after the generic progress; task 9208 has a
                // fixed target of 9.
                if (TaskID == 9208)
                {
                    uint count = 0;
                    uint num = 9;
                    uint.TryParse(GetDataValue("visit491"), out count);
                    str += GlobalBehaviour.GetInstance.UseEnglish ? (", open progress: "+count + " / " + num).ToString(): ("，开启进度："+count + "/" + num);
                }
                else if (TaskID == 11020)
                {
                    var str2 = GetDataValue("cookWork");
                    ushort cook = 0;
                    ushort.TryParse(str2, out cook);
                    if (GlobalBehaviour.GetInstance.UseEnglish)
                    {
                        str += ",finished works:";
                    }
                    else
                    {
                        str += "，已完成作品";
                    }
                    str += cook.ToString();
                }
                else if (GlobalData.instance.IsNoticeTask(TaskID))
                {
                    // Notice tasks return early with the "killnm" value and the time formatted
                    // from the "killtm" stamp, appended to the text built so far.
                    uint time = 0;
                    if (uint.TryParse(GetDataValue("killtm"), out time))
                    {
                        var timeStr = GlobalBehaviour.GetInstance.UseEnglish ? ", remain time: " : "， 剩余时间";
                        return string.Format("{0}{1}{2}{3}", str, GetDataValue("killnm"), timeStr, CGameTime.Instance.GetSecStamp(time, false));
                    }
                }
                return str;
            }
        }

        /// <summary>
        /// Full description for the current state; unlike ShortText it does not null-check the
        /// quest or state entry.
        /// </summary>
        public string LongText
        {
            get
            {
                if (bIsFinish)
                    return null;
                // Matches the description entry by state the same way ShortText does.
                string res = CTableManagerSys.GetQuestElement(TaskID).mQDescriptionList.Find(x => x.state == TaskState).text;
                if (GlobalData.instance.IsNoticeTask(TaskID))
                {
                    uint time = 0;
                    if (uint.TryParse(GetDataValue("killtm"), out time))
                    {
                        var timeStr = GlobalBehaviour.GetInstance.UseEnglish ? ", remain time :" : "， 剩余时间";
                        return string.Format("{0}{1}{2}{3}", res, GetDataValue("killnm"), timeStr, CGameTime.Instance.GetSecStamp(time, false));
                    }
                }
                return res;
            }
        }

        /// <summary>
        /// Raw process string for the current state, or an empty string when the quest or its
        /// description list is missing.
        /// </summary>
        public string ProText
        {
            get
            {
                if (bIsFinish)
                    return null;

                if (CTableManagerSys.GetQuestElement(TaskID) == null)
                {
                    Debug.LogError("err , GetQuestElement " + TaskID);
                    return "";
                }

                if (CTableManagerSys.GetQuestElement(TaskID).mQDescriptionList == null)
                {
                    Debug.LogError("mQDescriptionList is null, GetQuestElement " + TaskID);
                    return "";
                }

                // The Find result is not null-checked, so a state with no description entry is not
                // handled here.
                return CTableManagerSys.GetQuestElement(TaskID).mQDescriptionList.Find(x => x.state == TaskState).process;
            }
        }

        //任务进度描述 ShortText + 进度
        public string GetTaskPro
        {
            // Builds "ShortText, count/need" by summing every ';'-separated step of the process
            // string; for example "kill-5-10;item-7-3" with kill5 = 4 and 2 of item 7 held gives
            // count 6 and need 13.
            get
            {
                uint count = 0;
                uint num = 0;
                string str = ShortText;
                // Task 9208 skips the process string and uses the visit491 counter against a fixed
                // 9.
                if (TaskID == 9208)
                {
                    uint.TryParse(GetDataValue("visit491"), out count);
                    num = 9;
                }
                else
                {
                    string pro = ProText;
                    if (string.IsNullOrEmpty(pro))
                        return str;
                    string[] parray;
                    if (pro.Contains(';'))
                    {
                        parray = pro.Split(';');
                    }
                    else
                        parray = new string[] { pro };
                    for (int j = 0; j < parray.Length; j++)
                    {
                        string ptmp = parray[j];
                        // Each step is cut at '-' into at most four fields, and the text after the
                        // last '-' fills the next field.
                        string[] sArray = new string[4];
                        for (int i = 0; ptmp.Length > 0 && i < 4; i++)
                        {
                            var index = ptmp.IndexOf('-');
                            if (index == -1)
                            {
                                sArray[i] = ptmp;
                                // A step with no '-' at all returns ShortText with no count
                                // suffix.
                                if (i == 0)
                                    return str;
                                break;
                            }
                            sArray[i] = ptmp.Substring(0, index);
                            ptmp = ptmp.Substring(index + 1, ptmp.Length - 1 - index);
                        }

                        if (sArray[0] == "kill")
                        {
                            uint count2 = 0;
                            if (uint.TryParse(GetDataValue(sArray[0] + sArray[1]), out count2))
                            {
                                count += count2;
                            }
                            if (uint.TryParse(sArray[2], out count2))
                            {
                                num += count2;
                            }
                        }
                        else if (sArray[0] == "item")
                        {
                            uint id = 0;
                            if (uint.TryParse(sArray[1], out id))
                            {
                                count += GlobalData.GetInstance.GetItemNum(id);
                            }
                            if (uint.TryParse(sArray[2], out id))
                            {
                                num += id;
                            }
                        }
                        else
                        {
                            // Any other step type sets the need to 1, replacing what earlier steps
                            // added rather than adding to it.
                            num = 1;
                        }
                    }

                }
                // Clamps the count, so 12 kills against a need of 10 prints 10/10.
                if (count > num)
                    count = num;
                return string.Format("{0}, {1}/{2}", str, count, num);
            }
        }

        public uint MinLevel
        {
            get
            {
                return CTableManagerSys.GetQuestElement(TaskID).mLevel;
            }
        }

        /// <summary>
        /// Returns null for a missing key; the uint.TryParse calls that read it then leave 0.
        /// </summary>
        public string GetDataValue(string keystr)
        {
            string str = null;
            TaskData.TryGetValue(keystr, out str);
            return str;
        }

        /// <summary>
        /// Any state below 1, including a failed parse (0) or a negative value, counts as finished
        /// and makes the text properties return null.
        /// </summary>
        public bool bIsFinish
        {
            get
            {
                return TaskState < 1;
            }
        }
        /// <summary>
        /// True when the quest table's isAbandon field equals 1.
        /// </summary>
        public bool IsAbandon
        {
            get
            {
                return CTableManagerSys.GetQuestElement(TaskID).isAbandon == 1;
            }
        }
    };
    public List<stTaskData> AllTaskList = new List<stTaskData>();
    /// <summary>
    /// Maps a string name to a ushort; it is private and is not read or written in the code shown
    /// here.
    /// </summary>
    private Dictionary<string, ushort> m_personVarMap = new Dictionary<string, ushort>();
    //运营活动信息
    public class ActivityInfo
    {
        public ushort tip;
        public ushort npc;
        public uint timer;
    }
    /// <summary>
    /// Activity info keyed by a byte, each with tip and npc ushorts and a uint timer.
    /// </summary>
    public Dictionary<byte, ActivityInfo> spActivityDict = new Dictionary<byte, ActivityInfo>();

    public List<ItemNum> luckStarItem = new List<ItemNum>();
    public List<ItemNum> exchIdNumList = new List<ItemNum>();
    public byte firstLogin = (byte)1;
    public Dictionary<ushort, ItemClientCmd.stAchievementInfo> achievementDict = new Dictionary<ushort, ItemClientCmd.stAchievementInfo>();

    public Dictionary<ushort, MapDataClientCmd.stTitleInfo> titleDict = new Dictionary<ushort, MapDataClientCmd.stTitleInfo>();
    public Dictionary<byte, MapDataClientCmd.stMapWayInfo> customNavDict = new Dictionary<byte, MapDataClientCmd.stMapWayInfo>();
    //庄家信息
    private class DayInfo
    {
        /// <summary>
        /// Per-day betting data: whether a bet was placed, an amount per uint key and the gamble
        /// list.
        /// </summary>
        public bool bBet;
        public Dictionary<uint, ushort> usrMoney = new Dictionary<uint, ushort>();
        public MapDataClientCmd.stGambleList[] list;
    }
    /// <summary>
    /// DayInfo entries stored by a byte key.
    /// </summary>
    private Dictionary<byte, DayInfo> dayUserMoney = new Dictionary<byte, DayInfo>();
    /// <summary>
    /// Fixed at five entries.
    /// </summary>
    public byte[] acuPoints = new byte[5];

    //家族领地
    public Dictionary<ushort, LingDi> lingDiDict = new Dictionary<ushort, LingDi>();

    //先天八卦
    public byte[] weishi = new byte[4];
    /// <summary>
    /// Fixed-length byte arrays of 12 and 8 entries, next to the 4-entry weishi array.
    /// </summary>
    public byte[] shengxiao = new byte[12];
    public byte[] bagua = new byte[8];
    /// <summary>
    /// Starts at 0xff rather than 0, before any value is stored.
    /// </summary>
    public byte baguaxiang = 0xff;

    /// <summary>
    /// Static and shared by every instance; it stays null until something assigns it.
    /// </summary>
    internal static OthersSave others = null;
}
