/*
 * Keeps the client's relation state in step with the server and checks the player's own relation
 * requests before they go out. Server pushes arrive through InitalFriendDic for the full list and
 * OnRelationUpdate for single changes. Both pass each entry through AddRelationDic, which updates
 * mFriendRelation and the derived fields mySworn, myMaster, myStudent, mySpouse and swornName.
 * Outgoing actions read that shared state together with team data. When a rule fails they speak a
 * reason and stop; otherwise they send a command, often after a confirmation dialog. Relation
 * types are bit sets tested by IsRelation, so one entry can hold several relations at once.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

public partial class GlobalData
{
    /// <summary>
    /// Applies one server relation event, chosen by op, to the local dictionaries, or turns it into
    /// a yes/no dialog whose answer goes back through SendRelationOp with the peer's name, id and
    /// type. flag records whether mFriendRelation or mQusetRelation changed. Only then is an open
    /// FriendLayer told to rebuild its list. Cases that return early skip that refresh.
    /// </summary>
    public void OnRelationUpdate(byte op, RelationClientCmd.stRelation relation, string jiebai)
    {
        bool flag = false;
        switch ((RelationClientCmd.RELATION)op)
        {
            case RelationClientCmd.RELATION.RELATION_REMOVE:
                {
                    // Removal is acted on only for a known id. An unknown id leaves flag false, so
                    // there is no list refresh and no spoken notice.
                    if (mFriendRelation.ContainsKey(relation.userid))
                    {
                        flag = true;
                        mFriendRelation.Remove(relation.userid);
                        string strTemp = GlobalBehaviour.GetInstance.UseEnglish ? "Delete friend succeeded" : "删除好友成功";
                        GlobalBehaviour.GetInstance.PlayMsgTts(strTemp);
                    }
                }
                break;
            case RelationClientCmd.RELATION.RELATION_ADD:
                {
                    // An accepted relation is merged through AddRelationDic. Any pending request
                    // from the same id is then dropped from mQusetRelation, so the person no
                    // longer shows as an applicant.
                    flag = true;
                    AddRelationDic(relation, jiebai);
                    if (mQusetRelation.ContainsKey(relation.userid))
                    {
                        mQusetRelation.Remove(relation.userid);
                    }
                }
                break;
            case RelationClientCmd.RELATION.RELATION_UPDATE:
                {
                    flag = true;
                    AddRelationDic(relation, jiebai);
                    // Status changes also reach the union member list, but only when that list has
                    // been filled. FindMember returning null means the friend is not a member, and
                    // nothing more is done.
                    if(memberSortList.Count > 0)
                    {
                       var member =  FindMember(relation.userid);
                       if(member != null)
                       {
                           // showUnionMemberStatusChange runs before byStatus is overwritten, so
                           // it still sees the member's previous status alongside the new
                           // relation.online value.
                           showUnionMemberStatusChange(member, relation.online);
                           member.byStatus = relation.online;
                       }
                    }
                }
                break;
            case RelationClientCmd.RELATION.RELATION_QUESTION:
                {
                    // A peer already carrying the BAD bit is ignored entirely. The return also
                    // skips the FriendLayer refresh at the end.
                    if (IsRelation(relation.type, RelationClientCmd.eRELATION_TYPE.RELATION_TYPE_BAD))
                    {
                        return;   
                    }
                    // The type bits are tested in this order. A request with the FRIEND bit is
                    // therefore handled as a friend request even if other bits are set; MASTER,
                    // STUDENT and XIANLV are only reached without it.
                    if (IsRelation(relation.type, RelationClientCmd.eRELATION_TYPE.RELATION_TYPE_FRIEND))
                    {
                        flag = true;
                        // A repeated request from the same id just replaces the stored entry. The
                        // voice line and sound cue fire only for the first request, and not at all
                        // while the MaskTeam toggle is on.
                        if (mQusetRelation.ContainsKey(relation.userid))
                        {
                            mQusetRelation[relation.userid] = relation;
                        }
                        else
                        {
                            mQusetRelation.Add(relation.userid, relation);
                            if (!GamePrefs.GetToggleValue("MaskTeam", false))
                            {
                                //根据对话内容 语音播报文字
                                GlobalBehaviour.GetInstance.PlayMsgTts(relation.name + "申请添加你为好友", relation.name + " apply to add you as a friend");
                                //根据对话内容 语音播报提示音
                                AudioManager.GetInstance.PlayAudio("Sound/Tips/FriendApply", AudioManager.AudioType.twonormal);
                            }
                        }
                    }
                    else if (IsRelation(relation.type, RelationClientCmd.eRELATION_TYPE.RELATION_TYPE_MASTER))
                    {
                        // The MASTER type here means the peer offers to be the player's master.
                        // Both dialog choices send the peer's own type back with COMMIT or REJECT.
                        // The lambdas capture relation, so the answer goes out whenever the player
                        // clicks.
                        string strTemp = "玩家" + relation.name + "希望收你为徒，是否同意？";
                        string strTemp2= relation.name + " hope you promise to be his student. will you accept?";
                        MakeSelect select = UIBase.CreateMakeSelect(strTemp, strTemp2, 1, false, false);
                        select.AddOption("同意申请", "Yes,I do", () =>
                        {
                            byte faultOp = (byte)RelationClientCmd.RELATION_FAULT.RELATION_FAULT_COMMIT;
                            SendRelationOp(relation.name, relation.userid, relation.type, faultOp);
                        });
                        select.AddOption("拒绝申请", "No,I don't", () =>
                        {
                            byte faultOp = (byte)RelationClientCmd.RELATION_FAULT.RELATION_FAULT_REJECT;
                            SendRelationOp(relation.name, relation.userid, relation.type, faultOp);
                        });
                    }
                    else if (IsRelation(relation.type, RelationClientCmd.eRELATION_TYPE.RELATION_TYPE_STUDENT))
                    {
                        // STUDENT is the mirror case, where the peer asks the player to be their
                        // master; the reply path matches the one above.
                        string strTemp = "玩家" + relation.name + "希望拜你为师，是否同意？";
                        string strTemp2 =  relation.name + " hope you promise to be his teacher. will you accept?";
                        MakeSelect select = UIBase.CreateMakeSelect(strTemp, strTemp2, 1, false, false);
                        select.AddOption("同意申请", "Yes,I do", () =>
                        {
                            byte faultOp = (byte)RelationClientCmd.RELATION_FAULT.RELATION_FAULT_COMMIT;
                            SendRelationOp(relation.name, relation.userid, relation.type, faultOp);
                        });
                        select.AddOption("拒绝申请", "No,I don't", () =>
                        {
                            byte faultOp = (byte)RelationClientCmd.RELATION_FAULT.RELATION_FAULT_REJECT;
                            SendRelationOp(relation.name, relation.userid, relation.type, faultOp);
                        });
                    }
                    else if (IsRelation(relation.type, RelationClientCmd.eRELATION_TYPE.RELATION_TYPE_XIANLV))
                    {
                        // Spouse requests use the same COMMIT/REJECT replies. No list entry is
                        // touched, so flag stays false and the friend list is not refreshed.
                        string strTemp = "玩家" + relation.name + "希望与你结为仙侣，是否同意？";
                        string strTemp1 = relation.name + " hope to become lovers with you. will you accept?";
                        MakeSelect select = UIBase.CreateMakeSelect(strTemp, strTemp1, 1, false, false);
                        select.AddOption("同意申请", "Yes,I do", () =>
                        {
                            byte faultOp = (byte)RelationClientCmd.RELATION_FAULT.RELATION_FAULT_COMMIT;
                            SendRelationOp(relation.name, relation.userid, relation.type, faultOp);
                        });
                        select.AddOption("拒绝申请", "No,I don't", () =>
                        {
                            byte faultOp = (byte)RelationClientCmd.RELATION_FAULT.RELATION_FAULT_REJECT;
                            SendRelationOp(relation.name, relation.userid, relation.type, faultOp);
                        });
                    }
                }
                break;
            case RelationClientCmd.RELATION.RELATION_MASTER_REMOVE:
                {
                    // Both strings start as null, and string += treats null as empty. When the
                    // type has neither the MASTER nor the STUDENT bit, the message simply begins
                    // with the peer's name.
                    string strTemp = null;string strTemp1 = null; ;
                    // The prefix names the peer's role: the MASTER bit gives the master wording,
                    // the STUDENT bit the apprentice wording.
                    if (IsRelation(relation.type, RelationClientCmd.eRELATION_TYPE.RELATION_TYPE_MASTER))
                    {
                        strTemp += "你的师父";
                        strTemp1 += "Tutor";
                    }
                    else if (IsRelation(relation.type, RelationClientCmd.eRELATION_TYPE.RELATION_TYPE_STUDENT))
                    {
                        strTemp += "你的徒弟";
                        strTemp1 += "apprentice";
                    }
                    strTemp += relation.name + "希望与你解除师徒关系，是否同意？";
                    strTemp1 = strTemp1 + relation.name + "want towants to break off the teacher-student relationship with you. Do you agree to the request?"; 
                    MakeSelect select = UIBase.CreateMakeSelect(strTemp, strTemp1, 1, false, false);
                    // Answers use the REMOVE_YES / REMOVE_NO codes rather than COMMIT / REJECT,
                    // with the peer's type sent back unchanged.
                    select.AddOption("同意解除", "Yes,I do", () =>
                    {
                        byte faultOp = (byte)RelationClientCmd.RELATION_FAULT.RELATION_FAULT_REMOVE_YES;
                        SendRelationOp(relation.name, relation.userid, relation.type, faultOp);
                    });
                    select.AddOption("拒绝解除", "No,I don't", () =>
                    {
                        byte faultOp = (byte)RelationClientCmd.RELATION_FAULT.RELATION_FAULT_REMOVE_NO;
                        SendRelationOp(relation.name, relation.userid, relation.type, faultOp);
                    });
                }
                break;
            case RelationClientCmd.RELATION.RELATION_XIANLV_REMOVE:
                {
                    // A partner's request to dissolve the spouse relation. No type bit is checked
                    // here, and the answer is sent with the XIANLV_REMOVE_YES or XIANLV_REMOVE_NO
                    // code.
                    string strTemp = "你的仙侣" + relation.name + "希望与你解除仙侣关系，是否同意？";
                    string strTemp1 = "Your lover "+relation.name +" wants to break away from you? Do you agree to the request?";
                    MakeSelect select = UIBase.CreateMakeSelect(strTemp, strTemp1, 1, false, false);
                    select.AddOption("同意解除", "Yes,I do", () =>
                    {
                        byte faultOp = (byte)RelationClientCmd.RELATION_FAULT.RELATION_FAULT_XIANLV_REMOVE_YES;
                        SendRelationOp(relation.name, relation.userid, relation.type, faultOp);
                    });
                    select.AddOption("拒绝解除", "No,I don't", () =>
                    {
                        byte faultOp = (byte)RelationClientCmd.RELATION_FAULT.RELATION_FAULT_XIANLV_REMOVE_NO;
                        SendRelationOp(relation.name, relation.userid, relation.type, faultOp);
                    });
                }
                break;
            case RelationClientCmd.RELATION.RELATION_XIANLV_QUEST:
                {
                    // As with plain requests, a peer flagged BAD gets no dialog for the luxury
                    // request, and the list is not refreshed.
                    if (IsRelation(relation.type, RelationClientCmd.eRELATION_TYPE.RELATION_TYPE_BAD))
                    {
                        return;
                    }
                    string strTemp = "玩家" + relation.name + "开启豪华模式，希望与你结为豪华仙侣，是否同意？";
                    string strTemp1 = relation.name + " hope to become lovers with you in a luxurious way. will you accept?";
                    MakeSelect select = UIBase.CreateMakeSelect(strTemp, strTemp1, 1, false, false);
                    select.AddOption("同意申请", "Yes,I do", () =>
                    {
                        byte faultOp = (byte)RelationClientCmd.RELATION_FAULT.RELATION_FAULT_COMMIT_XHXL;
                        SendRelationOp(relation.name, relation.userid, relation.type, faultOp);
                    });
                    select.AddOption("拒绝申请", "No,I don't", () =>
                    {
                        byte faultOp = (byte)RelationClientCmd.RELATION_FAULT.RELATION_FAULT_REJECT_XHXL;
                        SendRelationOp(relation.name, relation.userid, relation.type, faultOp);
                    });
                }
                break;
            case RelationClientCmd.RELATION.RELATION_XIANLV_SUP_QUEST:
                {
                    // The make-up wedding prompt has no BAD check. Accepting sends
                    // SUPPLY_XHXL_COMMIT, while declining sends REJECT_XHXL, the same code the
                    // luxury request uses.
                    string strTemp = "你的仙侣" + relation.name + "希望与你补办豪华婚礼，是否同意？";
                    string strTemp1 = relation.name + " hope to remake a luxurious wedding with you. will you accept?";
                    MakeSelect select = UIBase.CreateMakeSelect(strTemp, strTemp1, 1, false, false);
                    select.AddOption("同意申请", "Yes,I do", () =>
                    {
                        byte faultOp = (byte)RelationClientCmd.RELATION_FAULT.RELATION_FAULT_SUPPLY_XHXL_COMMIT;
                        SendRelationOp(relation.name, relation.userid, relation.type, faultOp);
                    });
                    select.AddOption("拒绝申请", "No,I don't", () =>
                    {
                        byte faultOp = (byte)RelationClientCmd.RELATION_FAULT.RELATION_FAULT_REJECT_XHXL;
                        SendRelationOp(relation.name, relation.userid, relation.type, faultOp);
                    });
                }
                break;
            case RelationClientCmd.RELATION.RELATION_TEST_QUEST:
                {
                    // The quiz invitation is shown only when the sender's type carries the XIANLV
                    // bit. Other senders are dropped without a dialog or a refresh.
                    if (!IsRelation(relation.type, RelationClientCmd.eRELATION_TYPE.RELATION_TYPE_XIANLV))
                    {
                        return;
                    }
                    string strTemp = string.Format("你的仙侣{0}邀请你进行默契答题，是否同意", relation.name);
                    string strTemp1 = string.Format("Your spouse {0} invite you to answer the question,will you accept", relation.name);
                    MakeSelect select = UIBase.CreateMakeSelect(strTemp, strTemp1, 1, false, false);
                    select.AddOption("同意申请", "Yes,I do", () =>
                    {
                        byte faultOp = (byte)RelationClientCmd.RELATION_FAULT.RELATION_FAULT_TEST_COMMIT;
                        SendRelationOp(relation.name, relation.userid, relation.type, faultOp);
                    });
                    select.AddOption("拒绝申请", "No,I don't", () =>
                    {
                        byte faultOp = (byte)RelationClientCmd.RELATION_FAULT.RELATION_FAULT_TEST_REJECT;
                        SendRelationOp(relation.name, relation.userid, relation.type, faultOp);
                    });
                }
                break;
            // Unknown op values fall through with no effect and no refresh.
            default:
                break;
        }
        // The refresh happens once, after the switch. GetUILayer returning null means the friend
        // panel is not open, so there is nothing to redraw.
        if (flag)
        {
            FriendLayer layer = GlobalBehaviour.GetInstance.GetUILayer<FriendLayer>();
            if (layer != null)
            {
                layer.UpdateCurList();
            }
        }
    }

    /// <summary>
    /// Converts one list entry from the dreamland message into the client stRelation. Any byte or
    /// ushort cast from a wider value keeps only its low bits in an unchecked context; for example,
    /// a level of 300 would be stored as 44.
    /// </summary>
    private RelationClientCmd.stRelation CreateRelation(dreamland.RelationMember pRel)
    {
        return new RelationClientCmd.stRelation { userid = pRel.userid, name = pRel.name, type = (byte)pRel.type, online = (byte)pRel.online, userlevel = (byte)pRel.user_level, zhuansheng = (byte)pRel.zhuansheng, profession = (byte)pRel.profession, userTempId = pRel.userTempID, friendValue = pRel.friendValue, lastOfflineTime = pRel.lastOfflineTime,studenValue=(ushort)pRel.studentActive };
    }

    /// <summary>
    /// 获取好友列表；初始化好友列表好友信息
    /// </summary>
    /// <param name="cmdInfo"></param>
    public void InitalFriendDic(RelationClientCmd.stSendRelationListClientCmd cmdInfo)
    {
        // xianlvTitle is taken from the message before the list is rebuilt.
        xianlvTitle = (byte)cmdInfo.data.xianlvTitle;
        // The dictionary is emptied first, so the message acts as a full replacement and friends
        // missing from it are dropped. mySworn, myStudent and the other derived fields are not
        // cleared here; they change only as each entry passes through AddRelationDic.
        mFriendRelation.Clear();
        if (cmdInfo.data.member.Count > 0)
        {
            foreach (var item in cmdInfo.data.member)
            {
                // Every entry receives the same jieBaiName, and AddRelationDic applies it only to
                // entries with the JIEBAI bit.
                AddRelationDic(CreateRelation(item), cmdInfo.data.jieBaiName);
            }
        }
        //在线离线排序 
        var mapAfter = mFriendRelation.OrderBy(pair => pair.Value.online == 0).ToDictionary(pair => pair.Key , pair => pair.Value);
        // The old dictionary instance is cleared, and the field is then pointed at the rebuilt
        // dictionary.
        mFriendRelation.Clear();
        mFriendRelation = mapAfter;        
    }

    /// <summary>
    /// 添加好友信息
    /// </summary>
    /// <param name="relation"></param>
    private void AddRelationDic(RelationClientCmd.stRelation relation, string JieBai)
    {
        // An existing entry is updated in place with CopyData, so references to that object see
        // the new values. A new id stores the passed object itself.
        if (mFriendRelation.ContainsKey(relation.userid))
        {
            // The old online byte is saved before CopyData overwrites it, so a move from online to
            // offline can be detected; lastOfflineTime is then set from the local game clock.
            // Example: stored 1 and incoming 0 replaces the timestamp, while stored 0 and incoming
            // 0 keeps the incoming value.
            byte online = mFriendRelation[relation.userid].online;
            mFriendRelation[relation.userid].CopyData(relation);
            if (online > 0 && relation.online == 0)
            {
                mFriendRelation[relation.userid].lastOfflineTime = CGameTime.Instance.GetTimestamp();
            }
        }
        else
        {
            mFriendRelation.Add(relation.userid, relation);
        }
        // These flags are read before any block below changes the lists. The spouse is matched by
        // name, not by id.
        bool isMySworn = mySworn.Contains(relation.userid);//结义标志
        bool isMyMaster = myMaster == relation.userid; //师父标志
        bool isMyStudent = myStudent.Contains(relation.userid);//学徒标志
        bool isMySpouse = mySpouse == relation.name; //配偶标志
        //==================================结拜==========================================//
        if (IsRelation(relation.type, RelationClientCmd.eRELATION_TYPE.RELATION_TYPE_JIEBAI))
        {
            if (!isMySworn)
            {
                mySworn.Add(relation.userid);
            }
            // The sworn group name follows the latest value passed in with any entry that has the
            // JIEBAI bit.
            if (swornName != JieBai)
            {
                swornName = JieBai;
            }
        }
        else
        {
            if (isMySworn)
            {
                mySworn.Remove(relation.userid);
            }
            // This runs for every entry without the JIEBAI bit, including people who were never
            // sworn, so swornName is cleared whenever the sworn list is empty.
            if (mySworn.Count == 0)
            {
                swornName = string.Empty;
            }
        }
        //==================================师父==========================================//
        if (IsRelation(relation.type, RelationClientCmd.eRELATION_TYPE.RELATION_TYPE_MASTER))
        {
            if (!isMyMaster)
            {
                myMaster = relation.userid;
            }
        }
        else
        {
            // myMaster is reset only when this entry was the recorded master; an update from
            // anyone else without the MASTER bit leaves it alone. A second entry with the MASTER
            // bit would replace the first id.
            if (isMyMaster)
            {
                myMaster = 0;
            }
        }
        //==================================学徒==========================================//
        if (IsRelation(relation.type, RelationClientCmd.eRELATION_TYPE.RELATION_TYPE_STUDENT))
        {
            if (!isMyStudent)
            {
                myStudent.Add(relation.userid);
            }
        }
        else
        {
            if (isMyStudent)
            {
                myStudent.Remove(relation.userid);
            }
        }
        //==================================仙侣==========================================//
        if (IsRelation(relation.type, RelationClientCmd.eRELATION_TYPE.RELATION_TYPE_XIANLV))
        {
            // mySpouse holds a single name, so if two entries carried the XIANLV bit, the last one
            // processed would win.
            if (!isMySpouse)
            {
                mySpouse = relation.name;
            }
        }
        else
        {
            if (isMySpouse)
            {
                mySpouse = null;
            }
        }
    }

    /// <summary>
    /// Sends a friend request after local checks, and each failed check ends with a spoken reason.
    /// Cross-server play blocks the request first. For a cached entry, the request is refused if
    /// the entry is already FRIEND, is BAD, or is not online; online must be exactly 1. A cached
    /// entry with neither bit and online 1 still gets a request. With no cached entry, a pending
    /// incoming request from the same id blocks it. With the default userid 0, the lookups only
    /// find entries stored under id 0, and the request goes out with id 0 and the name.
    /// </summary>
    public void AddAsFriend(string username, uint userid = 0)
    {
        if (IsCrossServer(true))
        {
            return;
        }
        if (mFriendRelation.ContainsKey(userid))
        {
            RelationClientCmd.stRelation relation = mFriendRelation[userid];//对方的userid
            if (IsRelation(relation.type, RelationClientCmd.eRELATION_TYPE.RELATION_TYPE_FRIEND))
            {
                GlobalBehaviour.GetInstance.PlayTts("对方已在你的好友列表中", "The other person is already your friend");
                return;
            }
            if (IsRelation(relation.type, RelationClientCmd.eRELATION_TYPE.RELATION_TYPE_BAD))
            {
                GlobalBehaviour.GetInstance.PlayTts("对方已在你的黑名单列表中", "The other party is already on your blacklist " );
                return;
            }
            if (relation.online != 1)
            {
                GlobalBehaviour.GetInstance.PlayTts("对方不在线", "The other person is offline");
                return;
            }
        }
        else if (mQusetRelation.ContainsKey(userid))
        {
            GlobalBehaviour.GetInstance.PlayTts("对方已在你的申请列表中", "The other party is already on your application list.");
            return;
        }
        byte bt = (byte)(RelationClientCmd.eRELATION_TYPE.RELATION_TYPE_FRIEND);
        byte op = (byte)RelationClientCmd.RELATION.RELATION_QUESTION;
        SendRelationOp(username, userid, bt, op);
    }

    /// <summary>
    /// Looks up a cached person by id and tests one type bit. Id 0 and unknown ids give false
    /// before the indexer is reached. Callers such as CanBeSworn and CanBeXianLv therefore index
    /// mFriendRelation by that id only after this returns true.
    /// </summary>
    public bool IsRelation(uint userId, RelationClientCmd.eRELATION_TYPE mtype)
    {
        return (userId != 0) && mFriendRelation.ContainsKey(userId) && IsRelation(mFriendRelation[userId].type, mtype);
    }

    /// <summary>
    /// Scans the list by display name. The first entry with a matching name decides the result, and
    /// no match returns false. The cost grows with the size of the friend list.
    /// </summary>
    public bool IsRelation(string player, RelationClientCmd.eRELATION_TYPE mtype)
    {
        var val = mFriendRelation;
        foreach (var pair in val)
        {
            if (pair.Value.name == player)
            {
                return IsRelation(pair.Value.type, mtype);
            }
        }
        return false;
    }

    /// <summary>
    /// Bit test that is true only when every bit of mType is set in reType. If mType were 0x04,
    /// reType 0x06 gives 0x06 &amp; 0x04 = 0x04 and true, while reType 0x03 gives 0 and false. An
    /// mType of 0 would match any reType.
    /// </summary>
    public bool IsRelation(byte reType, RelationClientCmd.eRELATION_TYPE mType)
    {
        return (reType & (byte)mType) == (byte)mType;
    }
    /// <summary>
    /// 拉黑好友
    /// </summary>
    /// <param name="username"></param>
    /// <param name="userid"></param>
    /// <param name="sexstr"></param>
    public void SendBadCmd(string username, uint userid, byte bt,string sexstr)
    {
        if (IsRelation(bt, RelationClientCmd.eRELATION_TYPE.RELATION_TYPE_JIEBAI))
        {
            GlobalBehaviour.GetInstance.PlayTts("你与对方有结拜关系，不能拉黑", "You have a sworn relationship with "+sexstr+" and can not pull black.");
            return;
        }
        if (IsRelation(bt, RelationClientCmd.eRELATION_TYPE.RELATION_TYPE_MASTER) || IsRelation(bt, RelationClientCmd.eRELATION_TYPE.RELATION_TYPE_STUDENT))
        {
            GlobalBehaviour.GetInstance.PlayTts("你与对方有师徒关系，不能拉黑", "You have a teacher-student relationship with " + sexstr + " and can not pull black.");
            return;
        }
        if (IsRelation(bt, RelationClientCmd.eRELATION_TYPE.RELATION_TYPE_BAD))
        {
            GlobalBehaviour.GetInstance.PlayTts("对方已经被拉黑", "You have pull "+sexstr+" black yet");
            return;
        }
        string strTemp = "你确定拉黑该好友吗？拉黑后亲密度为0";
        string strTemp1= "Are you sure to add this friend to the blacklist? the friend value of yours will be emptied";
        MakeSelect select = UIBase.CreateMakeSelect(strTemp, strTemp1, 1, false, false);
        string strTemp2 = CUtility.GetSureStr();
        select.AddOption(strTemp2,strTemp2, () =>
        {
            // The captured bt is overwritten with the BAD type alone. The request sent is
            // therefore RELATION_ADD of BAD, without the old type bits.
            bt = (byte)RelationClientCmd.eRELATION_TYPE.RELATION_TYPE_BAD;
            byte op = (byte)RelationClientCmd.RELATION.RELATION_ADD;
            SendRelationOp(username, userid, bt, op);
        });
    }

    /// <summary>
    /// Applies the same refusal rules as blocking, plus a cross-server guard. The confirmed request
    /// is RELATION_REMOVE with the FRIEND type. This method does not touch mFriendRelation;
    /// OnRelationUpdate removes the entry when a RELATION_REMOVE op comes in.
    /// </summary>
    public void DelFriend(string username, uint userid, byte bt)
    {
        if (IsCrossServer(true))
        {
            return;
        }
        if (IsRelation(bt, RelationClientCmd.eRELATION_TYPE.RELATION_TYPE_JIEBAI))
        {
            GlobalBehaviour.GetInstance.PlayTts("你与对方有结拜关系，不能删除", "You have sworn realtions with him and can not delete his infomation");
            return;
        }
        if (IsRelation(bt, RelationClientCmd.eRELATION_TYPE.RELATION_TYPE_MASTER) || IsRelation(bt, RelationClientCmd.eRELATION_TYPE.RELATION_TYPE_STUDENT))
        {
            GlobalBehaviour.GetInstance.PlayTts("你与对方有师徒关系，不能删除", "You have teacher-student realtions with him and can not delete his infomation");
            return;
        }
        string message = "你确定删除该好友吗？删除后亲密度为0。";
        string messageEn =
            "Are you sure you want to delete this friend? After deletion, the friend value will be emptied. ";
        MakeSelect select = UIBase.CreateMakeSelect(message, messageEn, 1, false, false);
        select.AddOption("确定", "Yes", () =>
        {
            // SetCancelSafe is checked when the player confirms, not when the dialog opens, and a
            // true result cancels the send.
            if (SetCancelSafe())
            {
                return;
            }
            else
            {
                bt = (byte)RelationClientCmd.eRELATION_TYPE.RELATION_TYPE_FRIEND;
                byte op = (byte) RelationClientCmd.RELATION.RELATION_REMOVE;
                SendRelationOp(username, userid, bt, op);
            }
        });
    }

    /// <summary>
    /// Validates a master/apprentice request with the single other member of the team and picks the
    /// direction from levels; op is passed through unchanged. Checks run in this order: server
    /// level CurLevelLimit of at least 50, exactly one entry in teamMemberList, the player as
    /// leader (teamId equals own id), then the partner online, carrying the FRIEND bit, and not
    /// already carrying the MASTER bit.
    /// </summary>
    public void SendMasterCmd(byte op)
    {
        if (CurLevelLimit < 50)
        {
            GlobalBehaviour.GetInstance.PlayTts("服务器等级达到50级后才能进行拜师收徒", "You can't do it before server level reaching 50.");
            return;
        }
        if (teamMemberList.Count == 1)
        {
            TeamMember obj = teamMemberList[0];
            if (RoleInfo.dwUserID != teamId)
            {
                GlobalBehaviour.GetInstance.PlayTts("你不是队长，不能结为师徒", "Please let the leader Launch a apply");
                return;
            }
            if (obj.isOnLine != 1)
            {
                GlobalBehaviour.GetInstance.PlayTts("对方不在线，不能结为师徒", "the other is offline");
                return;
            }
            if (!IsRelation(obj.id, RelationClientCmd.eRELATION_TYPE.RELATION_TYPE_FRIEND))
            {
                GlobalBehaviour.GetInstance.PlayTts("不是好友，不能结为师徒", "You are not the other's friend");
                return;
            }
            if (IsRelation(obj.id, RelationClientCmd.eRELATION_TYPE.RELATION_TYPE_MASTER))
            {
                GlobalBehaviour.GetInstance.PlayTts("你与对方已有师徒关系", "You have had teacher-student realtions with him");
                return;
            }

            // The initiator takes the master role when their level is within 5 of the server level
            // or at least 140. The partner must then have no zhuansheng and a level no higher than
            // server level − 20 and no higher than 130. Example with CurLevelLimit 100: own level
            // 96 passes (96 ≥ 95), a partner at 80 passes (80 ≤ 80), and a partner at 81 fails.
            if (RoleController.GetInstance.level >= CurLevelLimit - 5 || RoleController.GetInstance.level >= 140)//发起方
            {
                if (obj.zhuansheng == 0 && obj.level <= CurLevelLimit - 20 && obj.level <= 130)
                {
                    // At most 3 students are allowed, so the request is refused once myStudent
                    // holds 3 ids. The type sent is STUDENT, naming the role the partner takes.
                    if (myStudent.Count < 3)
                    {
                        byte bt = (byte)RelationClientCmd.eRELATION_TYPE.RELATION_TYPE_STUDENT;
                        SendRelationOp(obj.name, obj.id, bt, op);
                    }
                    else
                    {
                        GlobalBehaviour.GetInstance.PlayTts("收徒上限已满，不能收徒", "Each tutor can get at most three students");
                    }
                }
                else
                {
                    GlobalBehaviour.GetInstance.PlayTts("对方等级大于服务器等级-20，不能收徒",
                        "The other's level is higher than server level - 20");
                }
            }
            else if (RoleController.GetInstance.level <= CurLevelLimit - 20 && RoleController.GetInstance.level <= 130)
            {
                if (obj.zhuansheng > 0 || obj.level >= CurLevelLimit - 5 || obj.level >= 140)
                {
                    // myMaster equal to 0 means no master is recorded, and only then is the MASTER
                    // request sent.
                    if (myMaster == 0)
                    {
                        byte bt = (byte)RelationClientCmd.eRELATION_TYPE.RELATION_TYPE_MASTER;
                        SendRelationOp(obj.name, obj.id, bt, op);
                    }
                    else
                    {
                        GlobalBehaviour.GetInstance.PlayTts("你已有师父，不能拜师", "You have a tutor now");
                    }
                }
                else
                {
                    GlobalBehaviour.GetInstance.PlayTts("对方等级低于服务器等级-5，不能拜师", "The other's level is lower than server level - 5");
                }
            }
            else
            {
                GlobalBehaviour.GetInstance.PlayTts("等级不符，不能结为师徒", "Only when the level is not greater than server level - 20 or not higher than server level - 5,can player launch a apply ");
            }
        }
        else
        {
            GlobalBehaviour.GetInstance.PlayTts("不是二人队伍，不能结为师徒", "You are not in a two-player team");
        }
    }

    /// <summary>
    /// Asks to dissolve a master/apprentice tie with a cached person, and a true SetCancelSafe
    /// aborts before anything else. The cached type decides which bit is sent back; MASTER is
    /// tested first, so an entry with both bits is treated as a master. A person missing from
    /// mFriendRelation, or with neither bit, only gets the spoken refusal. op comes from the caller
    /// and is sent as is after confirmation.
    /// </summary>
    public void UnMasterCmd(string username, uint userid, byte op)
    {
        if (SetCancelSafe())
        {
            return;
        }
        byte bt;
        if (mFriendRelation.ContainsKey(userid))
        {
            bt = mFriendRelation[userid].type;
            if (IsRelation(bt, RelationClientCmd.eRELATION_TYPE.RELATION_TYPE_MASTER))
            {
                UIBase.CreateMakeSure("你确定要与对方解除师徒关系吗", "Are you sure you want to dissolve your relationship with your partner", () =>
                {
                    // The captured bt is narrowed to the single MASTER bit, so other bits such as
                    // FRIEND are left out of the request.
                    bt = (byte)RelationClientCmd.eRELATION_TYPE.RELATION_TYPE_MASTER;
                    SendRelationOp(username, userid, bt, op);
                });
            }
            else if (IsRelation(bt, RelationClientCmd.eRELATION_TYPE.RELATION_TYPE_STUDENT))
            {
                UIBase.CreateMakeSure("你确定要与对方解除师徒关系吗", "Are you sure you want to dissolve your relationship with your partner",  () =>
                {
                    bt = (byte)RelationClientCmd.eRELATION_TYPE.RELATION_TYPE_STUDENT;
                    SendRelationOp(username, userid, bt, op);
                });
            }
            else
            {
                GlobalBehaviour.GetInstance.PlayTts("你与对方不是师徒关系", "You are not the other's tutor or student");
            }
        }
        else
        {
            GlobalBehaviour.GetInstance.PlayTts("你与对方不是师徒关系", "You are not the other's tutor or student");
        }
    }

    /// <summary>
    /// Validates and starts a sworn-sibling action, and only the team leader may do it.
    /// mySworn.Count above 3 means four sworn entries already exist, which is refused. An empty
    /// teamMemberList is refused with the fewer-than-two-members message.
    /// </summary>
    private void CanBeSworn()
    {
        if (teamId != RoleInfo.dwUserID)
        {
            GlobalBehaviour.GetInstance.PlayTts("你不是队长，不能发起结拜", "You are not the leader and you can not launch sworn activity");
            return;
        }
        if (mySworn.Count > 3)
        {
            GlobalBehaviour.GetInstance.PlayTts("结拜名额已满，不能结拜", "You have 4 sworn friends now and you can not launch sworn activity");
            return;
        }
        if (teamMemberList.Count <= 0)
        {
            GlobalBehaviour.GetInstance.PlayTts("队伍人数少于两人，不能结拜", "Only one player in the team and you can not launch sworn activity");
            return;
        }
        //满足结拜条件：双方/多方等级都在30级以上，且都在线，且双方/多方是好友关系,双方好友度大于等于500
        int swornRelationTeamNum = 0;
        var flag1 = true;var flag2 = true;var flag3 = true;var flag4 = true;
        // Members are checked in list order, and the loop stops at the first failure, so at most
        // one flag becomes false. Every member must be level 30 or above (or have zhuansheng),
        // carry the FRIEND bit and have a friendValue of at least 500. Online status is required
        // only of members already in mySworn. The friendValue lookup runs only after IsRelation
        // has confirmed the id is cached.
        for (int i = 0; i < teamMemberList.Count; i++)
        {
            var member = teamMemberList[i];
            if (member.zhuansheng == 0 && member.level < 30)
            {
                flag3 = false;
                break;
            }
            if (!IsRelation(member.id, RelationClientCmd.eRELATION_TYPE.RELATION_TYPE_FRIEND))
            {
                flag2 = false;
                break;
            }
            if (mFriendRelation[member.id].friendValue < 500)
            {
                flag4 = false;
                break;
            }
            // Existing sworn members are counted only while a group name is set. With an empty
            // swornName the count stays 0 even when mySworn is not empty.
            if (!string.IsNullOrEmpty(swornName) && mySworn.Contains(member.id))
            {
                swornRelationTeamNum++;
                if (member.isOnLine != 1)
                {
                    flag1 = false; break;
                }
            }
        }
        // Failures are reported in a fixed priority (level, online, friend, friend value), though
        // only one flag can have been cleared.
        if (!flag3)
        {
            GlobalBehaviour.GetInstance.PlayTts("队伍成员等级不足，不能结拜", "One of the teammates's level is lower than 30 and launch failed");
            return;
        }
        if (!flag1)
        {
            GlobalBehaviour.GetInstance.PlayTts("队伍成员不在线，不能结拜", "One of the teammates is offline and launch failed");
            return;
        }
        if (!flag2)
        {
            GlobalBehaviour.GetInstance.PlayTts("队伍成员不是你的好友，不能结拜", "One of the teammates is not your friend");
            return;
        }
        if (!flag4)
        {
            GlobalBehaviour.GetInstance.PlayTts("好友亲密度不足，不能结拜", "One of the teammates whose friend value with you is lower than 500");
            return;
        }

        //发起结拜和邀请结拜(如果是因为 结拜人可能存在不在队伍中的情况)
        if (swornRelationTeamNum > 0 && swornRelationTeamNum == mySworn.Count)
        {
            if (swornRelationTeamNum < teamMemberList.Count)
            {
                SendSwornOp(1, swornName);
            }
            else
            {
                GlobalBehaviour.GetInstance.PlayTts("禁止重复申请结拜关系", "One of the teammates is your sowrn friend now");
            }
        }
        //发起结拜人新输入信息(设置结拜名称和取消结拜按钮。)
        else if (swornRelationTeamNum == mySworn.Count)
        {
            string[] str = new string[] { "请输入结拜名称", "取消结拜" , "Please input your Sworn Name", "Cancel Sworning" };
            GlobalBehaviour.GetInstance.ShowInput(str,text => {
                RelationClientCmd.stJieBaiYesOrNoClientCmd cmd = new RelationClientCmd.stJieBaiYesOrNoClientCmd();
                cmd.op = (byte)RelationClientCmd.eRELATION_YESNO_OP.YESNO_OP_YES;
                cmd.jieBaiName = text;
                NetClient.ClientSendCommand(cmd);
            }, 15, "");
        }
        else
        {
            // Remaining case: some recorded sworn members are missing from the team, or swornName
            // is empty while mySworn is not.
            GlobalBehaviour.GetInstance.PlayTts("已结拜成员不在队伍中", "One of your sworn friend is not in team");
        }
    }

    /// <summary>
    /// Returns true when the leader may remove sworn members who are absent from the team. Each
    /// refusal is spoken and returns false.
    /// </summary>
    public bool KickSworn()
    {
        //逻辑处理
        if (teamId != RoleInfo.dwUserID)
        {
            GlobalBehaviour.GetInstance.PlayTts("你不是队长，不能剔除", "You are not the leader and can not kick other");
            return false;
        }
        if (mySworn.Count <= 0)
        {
            GlobalBehaviour.GetInstance.PlayTts("你没有结拜，不能剔除", "You don't have a sowrn friend and can not kick other");
            return false;
        }
        //队伍中有结拜关系的人数
        int swornRelationTeamNum = 0;
        for (int i = 0; i < teamMemberList.Count; i++)
        {
            var member = teamMemberList[i];
            if (!string.IsNullOrEmpty(swornName) && mySworn.Contains(member.id))
            {
                swornRelationTeamNum++;
            }
        }
        if (swornRelationTeamNum == mySworn.Count)
        {
            GlobalBehaviour.GetInstance.PlayTts("结拜关系都在队伍中，不能剔除", "All sworn friends is in team");
            return false;
        }
        // Removal needs at least half of the sworn members present, and 2n ≤ Count − 1 rejects
        // anything fewer. With 4 sworn, n = 1 is refused (2 ≤ 3) while n = 2 or 3 is allowed. With
        // 3 sworn, n = 1 is refused (2 ≤ 2) while n = 2 is allowed.
        if ((2 * swornRelationTeamNum) <= (mySworn.Count - 1))
        {
            GlobalBehaviour.GetInstance.PlayTts("队伍中结拜成员低于一半，不能剔除", "The number of sworn friends in team is less than that of your all");
            return false;
        }
        return true;
    }

    /// <summary>
    /// Checks whether the player can start a spouse request, where num is how many of item 6816 the
    /// initiator must hold. isSup selects the make-up wedding path, which needs an existing spouse
    /// in a two-player team, leadership, a male initiator and the items. The normal path needs no
    /// current spouse, own level 30 or above, a two-player team and leadership. It also needs a
    /// partner at level 30+ or with zhuansheng, opposite sexes, FRIEND status and a friendValue of
    /// at least 1000.
    /// </summary>
    private bool CanBeXianLv(byte num, bool isSup = false)
    {
        //补办仙侣需要的条件:
        if (isSup)
        {
            //发起人必须有仙侣
            if (string.IsNullOrEmpty(mySpouse))
            {
                GlobalBehaviour.GetInstance.PlayTts("你没有仙侣", "You have no lover");
                return false;
            }
            //必须是二人队伍且队伍里面是仙侣
            if (teamMemberList.Count != 1 || teamMemberList[0].name != mySpouse)
            {
                GlobalBehaviour.GetInstance.PlayTts("请和你的仙侣组成二人队伍", "Please form a two-team with your lover");
                return false;
            }
            //发起人必须是队长和男性，且钻石足够
            if (!IsTeamFlag(MapDataClientCmd.TeamFlag.TEAM_STATE_LEADER))
            {
                GlobalBehaviour.GetInstance.PlayTts("你不是队长，不能发起", "You are not the team leader");
                return false;
            }
            if (!IsMale())
            {
                GlobalBehaviour.GetInstance.PlayTts("男性玩家才能发起申请", "Only the male player can launch a apply");
                return false;
            }
            // GetItemNum must report at least num of item 6816. The item's display name for the
            // message is looked up from the table.
            if (GetItemNum(6816, false) < num)
            {
                string diamodsStr = CTableManagerSys.GetObjectBase(6816).strName;
                GlobalBehaviour.GetInstance.PlayTts("道具" + diamodsStr + "不足", "You don't have enough " + diamodsStr);
                return false;
            }
            return true;
        }
        //结为仙侣需要的条件：
        //发起人没有仙侣且等级大于等于30级
        if (!string.IsNullOrEmpty(mySpouse))
        {
            GlobalBehaviour.GetInstance.PlayTts("你已有仙侣，不能再次发起",  "You have a lover now");
            return false;
        }
        if (RoleController.GetInstance.level < 30)
        {
            GlobalBehaviour.GetInstance.PlayTts("等级不足" + 30 + "，" + "不能结为仙侣", "Your level is lower than " + 30 + ", " + "can not marry");
            return false;
        }
        if (teamMemberList.Count != 1)
        {
            GlobalBehaviour.GetInstance.PlayTts("不是二人队伍，不能结为仙侣", "You are not in a two-player team");
            return false;
        }
        if (!IsTeamFlag(MapDataClientCmd.TeamFlag.TEAM_STATE_LEADER))
        {
            GlobalBehaviour.GetInstance.PlayTts("你不是队长，不能结为仙侣", "You are not the team leader");
            return false;
        }
        //队员没有仙侣、分男女、等级必须大于等于30级,且拥有钻石
        TeamMember obj = teamMemberList[0];
        if (obj == null)
        {
            return false;
        }
        if (obj.zhuansheng == 0 && obj.level < 30)
        {
            GlobalBehaviour.GetInstance.PlayTts("对方等级不足30，不能结为仙侣",  "The other who's level is lower than 30 can not marry");
            return false;
        }
        //性别判断
        if (IsMale())
        {
            if (IsMale((uint)obj.cardId))
            {
                GlobalBehaviour.GetInstance.PlayTts("同性玩家不能结为仙侣", "You have the same sex and can not marry");
                return false;
            }
            if (GetItemNum(6816, false) < num)
            {
                string diamodsStr = CTableManagerSys.GetObjectBase(6816).strName;
                GlobalBehaviour.GetInstance.PlayTts("道具" + diamodsStr + "不足", "You don't have enough " + diamodsStr);
                return false;
            }
        }
        else
        {
            if (IsMale((uint)obj.cardId))
            {
                GlobalBehaviour.GetInstance.PlayTts("男性玩家才能申请结为仙侣", "Only the male player can launch a apply");
                return false;
            }
            if (!IsMale())
            {
                GlobalBehaviour.GetInstance.PlayTts("同性玩家不能结为仙侣", "You have the same sex and can not marry");
                return false;
            }
        }
        //结为仙侣的双方必须是好友，且亲密度大于1000
        if (!IsRelation(obj.id, RelationClientCmd.eRELATION_TYPE.RELATION_TYPE_FRIEND))
        {
            GlobalBehaviour.GetInstance.PlayTts("你与对方不是好友，不能结为仙侣", "You are not the other's friend and can not marry");
            return false;
        }
        // The friendValue lookup runs only after IsRelation has confirmed the id is cached.
        if (mFriendRelation[obj.id].friendValue < 1000)
        {
            GlobalBehaviour.GetInstance.PlayTts("亲密度不足1000，不能结为仙侣", "Friend value between you two is lower than 1000 and you can not marry");
            return false;
        }
        return true;
    }

    /// <summary>
    /// Every relation request leaves through this method. bt goes into data.type and op into the
    /// command unchanged, and the command is sent at once with no local state updated.
    /// </summary>
    public void SendRelationOp(string username, uint userid, byte bt, byte op)
    {

        RelationClientCmd.stRelationStatusClientCmd cmd = new RelationClientCmd.stRelationStatusClientCmd();
        cmd.data.name = username;
        cmd.data.userid = userid;
        cmd.data.type = bt;
        cmd.op = op;
        NetClient.ClientSendCommand(cmd);
    }

    /// <summary>
    /// Sends a sworn command with op and the group name; CanBeSworn calls it with op 1 and the
    /// current swornName.
    /// </summary>
    public void SendSwornOp(byte op,string sname)
    {

        RelationClientCmd.stJieBaiYesOrNoClientCmd cmd = new RelationClientCmd.stJieBaiYesOrNoClientCmd();
        cmd.op = op;
        cmd.jieBaiName = sname;
        NetClient.ClientSendCommand(cmd);
    }
}
