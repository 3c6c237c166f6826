/*
 * Decides whether the player may use a bag item and, if so, either sends the use request to the
 * server or opens an input, confirm or choice dialog whose callback sends it later. The checks run
 * in a fixed order: bag type, scene and item-type rules, cooldown, then a single else-if chain of
 * use limits. Early checks speak a two-language message through PlayTts and return false. The
 * use-limit chain only fills ret and ret2, and one shared block reports them. Requests go out
 * through SendUseCmd, ReqOpenBoxItem or NetClient.ClientSendCommand. The bool result tracks the
 * branch taken, not whether anything was sent: some dialog branches return true before sending,
 * and others return false although a callback may still send.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Security.Cryptography;
using static MapDataClientCmd;
using static ChatClientCmd;
using static RelationClientCmd;
using static PetClientCmd;
using static ItemClientCmd;
using UnityEngine.EventSystems;

public partial class GlobalData
{
    /// <summary>
    /// id is the key passed on to every send call and used to index propertyInfoDic. item supplies
    /// the static fields that pick the branch. num is forwarded by most sends, though several send
    /// a fixed 1. withoutTips silences only the messages guarded by it; several refusals, such as
    /// the ones for 6916 and for full HP, speak regardless.
    /// </summary>
    public bool UseItem(uint id, ObjectBase item, bool withoutTips = false, byte num = 1)
    {
        // Only bag types 1 and 2 can be used; any other bag type is refused silently, with no
        // message.
        if (item.bBagType != 1 && item.bBagType != 2)
        {
            return false;
        }
        // Resource-type items are refused on map 97; other maps let them continue to the later
        // checks.
        if (item.dwType == (uint)ObjectBase.eObj._eObj_Res)
        {
            if (GetMapID == 97)
            {
                if (!withoutTips) GlobalBehaviour.GetInstance.PlayTts("当前场景不能使用药品类道具", "Medicinal props cannot be used in the current scene");
                return false;
            }
        }
        else if (item.dwType == (uint)ObjectBase.eObj._eObj_CrossPVP_Item)
        {
            // Cross-PVP items are refused silently while IsCrossServer reports true.
            if (IsCrossServer()) return false;
        }
        else if (item.dwID == 6916 && IsInMoba())
        {
            // Item 6916 is blocked inside Moba, and this message plays even when withoutTips is
            // set.
            GlobalBehaviour.GetInstance.PlayTts("当前场景不能使用", "You can't use it in current scene");
            return false;
        }
        // IDs 801 to 817 inclusive need HP below max and no active state 393. This check runs even
        // for resource items that passed the map test above.
        if (item.dwID >= 801 && item.dwID <= 817)
        {
            if (RoleInfo.hp >= RoleInfo.maxhp)
            {
                GlobalBehaviour.GetInstance.PlayTts("你的生命已满，无需使用", "Your HP is equal to the Max HP. You don't need to use it.");
                return false;
            }

            // A non-null result from GetStateB means the state is currently on the role.
            ItemClientCmd.State myState = RoleController.GetInstance.GetStateB(393);
            if (myState != null)
            {
                if (!withoutTips) GlobalBehaviour.GetInstance.PlayTts("当前状态下不能使用", "Cannot be used in the current state");
                return false;
            }
        }
        // 判断物品时间
        uint time_remaining = GetItemUseRemainTime(item);
        // Any remaining cooldown blocks the use. The player either hears the remaining time or
        // gets a short sound, depending on the IsSpeakSkillPropTime preference.
        if (time_remaining > 0)
        {
            if (!withoutTips)
            {
                if (GamePrefs.IsSpeakSkillPropTime.IsOn)
                {
                    GlobalBehaviour.GetInstance.PlayTts(CGameTime.Instance.GetTimeRemain(time_remaining) + "后才可以使用", "It can be used in " + CGameTime.Instance.GetTimeRemain(time_remaining));
                }
                else
                {
                    AudioManager.GetInstance.PlayAudio("Sound/System/cantuse", AudioManager.AudioType.twonormal); // 该物品正在冷却中
                }
            }
            return false;
        }
        // 需要帮派
        if (item.dwID == 6158)
        {
            // Item 6158 needs the player to be in a union; without one it fails silently.
            if (!HaveMyUnion()) return false;
        }
        // 使用限制
        string ret = null, ret2 = null;
        // The item is refused when the AliveOnly bit is clear in dwUseType and the role is dead.
        // Items with that bit set pass this test while dead. Only the first matching branch of
        // this chain sets ret, so a dead player is never told about a later map or target rule.
        if ((item.dwUseType & (uint)eOBJ_USE_LIMIT._eObj_Use_Limit_AliveOnly) == 0 && RoleController.GetInstance.IsDead)
        {
            // ret holds the Chinese text. ret2 holds an English fragment that is later placed
            // after "Can not use it while".
            ret = "死亡状态不可使用";
            ret2 = "dead";
        }
        else if ((item.dwUseType & (uint)eOBJ_USE_LIMIT._eObj_Use_Limit_NotFighting) != 0 && RoleController.GetInstance.IsInFight)
        {
            // A NotFighting bit plus being in combat stops the chain here, before any
            // item-specific rule.
            ret = "战斗中不可使用";
            ret2 = "fighting";
        }
        else if (item.dwID == 867) // 迷宫归元散
        {
            // Item 867 works only on map 89.
            if (GetMapID != 89)
            {
                ret = "你不在沙漠迷宫";
                ret2 = "out of Desert Maze";
            }
        }
        else if (item.dwID == 890) // 定风珠
        {
            // Item 890 needs map 66 and task 10304 in state 3, 7, 11 or 15.
            if (GetMapID != 66)
            {
                ret = "你不在凌云幻境";
                ret2 = "out of LingYun fairyland";
            }
            else
            {
                stTaskData data;
                data = FindTask(10304);
                // A missing task counts the same as a task in any other state.
                if (data == null || (data.TaskState != 3 && data.TaskState != 7 && data.TaskState != 11 && data.TaskState != 15))
                {
                    ret = "当前没有寻踪任务";
                    ret2 = "without finding task";
                }
            }
        }
        else if (((item.dwID >= 876 && item.dwID <= 878) || item.dwID == 6853 || item.dwID == 6159 || item.dwID == 3990 || item.dwID == 6918 || item.dwID == 6920) && !IsInMainCity) // 法器类
        {
            // These IDs are refused outside the main city. Inside it the branch is skipped, so 876
            // and 877 go on to the targeted-item branch below, and 3990 can still reach the mount
            // branch.
            ret = "只能在迷梦大陆使用";
            ret2 = "out of Dreamland";
        }
        else if ((!IsInMainCity && (item.dwType == (uint)ObjectBase.eObj._eObj_Snapshot_LiLian_Start || item.dwType == (uint)ObjectBase.eObj._eObj_Snapshot_HuiGu_Start)) || (IsInMoba() && item.dwID == 6927))
        {
            // Snapshot start items need the main city, and item 6927 is also refused inside Moba.
            ret = "当前场景不可使用";
            ret2 = "in current map";
        }
        else if (item.dwType == (uint)ObjectBase.eObj._eObj_Mount)
        {
            // For mounts, item.maxhp is used as the required MoveState plus one, and 0 means no
            // movement requirement. Example: maxhp 2 with MoveState 0 gives 1 != 0, so the "on
            // air" message is chosen.
            if (item.maxhp > 0 && item.maxhp - 1 != (uint)RoleController.GetInstance.MoveState)
            {
                if (item.maxhp == 1)
                {
                    ret = "陆地上才可使用";
                    ret2 = "on Land";
                }
                else if (item.maxhp == 2)
                {
                    ret = "飞行时才可使用";
                    ret2 = "on air";
                }
                else
                {
                    ret = "游泳时才可使用";
                    ret2 = "swimming";
                }
            }
            else if (item.dwID == 6913 && !RoleController.GetInstance.IsInArea(3075, 0, 2700, 425, 0, 300))
            {
                ret = "你不在玄镜冰原";
                ret2 = "out of Xuanjing Ice Field";
            }
            else if (item.dwID == 871 && !RoleController.GetInstance.IsInArea(2350, 0f, 2075, 450f, 0, 325f))
            {
                ret = "你不在临安城";
                ret2 = "out of Lin'an City";
            }
            else if (item.dwID == 6855)
            {
                // Item 6855 needs a living target that is friendly and is a PlayerController.
                FightRole person = RoleController.GetInstance.GetTarget();
                if (person == null || person.IsDead)
                {
                    ret = "没有选中目标";
                    ret2 = "No select other";
                }
                else if (!person.isFriend || person as PlayerController == null)
                {
                    ret = "只能对队友使用使用";
                    ret2 = "selecting not friendly player";
                }
            }
            else if (item.dwID == 3990)
            {
                // Item 3990 uses GetTarget(false) and accepts either the player's own role or any
                // PlayerController, dead targets excepted.
                FightRole person = RoleController.GetInstance.GetTarget(false);
                if (person == null || person.IsDead)
                {
                    ret = "没有选中目标";
                    ret2 = "No select other";
                }
                else if (person != RoleController.GetInstance && person as PlayerController == null)
                {
                    ret = "只能对玩家目标使用";
                    ret2 = "selecting not a player";
                }
            }
            else if (item.dwID == 3991 && RoleController.GetInstance.GetStateB(37) == null)
            {
                // Item 3991 is usable only while state 37 is active.
                ret = "只能在药王仙酒的持续回复状态下使用";
                ret2 = "Not in the state \"Continuous recovery\" of Medicinal wine";
            }
        }
        else if (item.dwID == 3984 || item.dwID == 3985 || item.dwID == 851 || (item.dwID >= 854 && item.dwID <= 859) || (item.dwID >= 876 && item.dwID <= 877)) // 针对目标类
        {
            // Targeted items: 3984 and 3985 are refused in copy 11218, and 876 and 877 are refused
            // in a safe zone, before any target lookup.
            if ((item.dwID == 3984 || item.dwID == 3985) && GetCopyID == 11218)
            {
                ret = "不能在此场景使用";
                ret2 = "in this scene";
            }
            else if (IsSafety && (item.dwID == 876 || item.dwID == 877))
            {
                ret = "你在安全区";
                ret2 = "you're in a safe area";
            }
            else
            {
                // Otherwise a living, non-friendly target is required. item.maxhp, when non-zero,
                // names the only NPC data id the item may hit.
                FightRole person = RoleController.GetInstance.GetTarget();
                if (person == null || person.IsDead)
                {
                    ret = "没有选中目标";
                    ret2 = "No select other";
                }
                else if (person.isFriend)
                {
                    ret = "不能对友方使用";
                    ret2 = "selecting friendly player";
                }
                else if (item.maxhp > 0 && person.dataId != item.maxhp)
                {
                    // The id 8400 has its own fixed message. Any other id gets its name read from
                    // the NPC table.
                    if (item.maxhp == 8400)
                    {
                        ret = "只能对龙舟使用";
                        ret2 = "Only for Dragon Boat";
                    }
                    else
                    {
                        // The NPC name is written into both language versions of the message.
                        string str = CTableManagerSys.GetNpcBase(item.maxhp).strName;
                        ret = "只能对" + str + "使用";
                        ret2 = "Only for " + str;
                    }
                }
            }
        }
        else
        {
            // Every item that matched no earlier branch gets the frozen check. The lambda only
            // writes ret and ret2, and they are read just after this call, so the callback changes
            // the outcome only if CheckBufSpc runs it during the call.
            RoleController.GetInstance.CheckBufSpc((int)RoleController.EBufSpc.BufSpc_NotUseSkill, (buff) =>
            {
                ret = "冰冻状态不可使用";
                ret2 = "at frozen state";
            });
        }

        // This is the single reporting point for the chain. Example: ret2 "fighting" is spoken as
        // "Can not use it while fighting".
        if (!string.IsNullOrEmpty(ret))
        {
            if (!withoutTips)
            {
                GlobalBehaviour.GetInstance.PlayTts(ret, string.Format("Can not use it while {0}", ret2));
            }
            return false;
        }

        // 发送使用命令
        if (item.dwType == (uint)ObjectBase.eObj._eObj_TogetherGift) // 赠送好友-鲜花等
        {
            // Gift items: a true result from SetCancelSafe stops the use.
            if (SetCancelSafe()) return false;

            // For item 6944, the maxhp of its propertyInfoDic entry is compared with the current
            // timestamp as an expiry time; once the timestamp passes it, the flowers cannot be
            // given.
            if (item.dwID == 6944 && propertyInfoDic[id].maxhp < CGameTime.Instance.GetTimestamp())
            {
                GlobalBehaviour.GetInstance.PlayTts("鲜花已经枯萎，不能赠送", "The flowers have withered and cannot be given");
                return false;
            }

            List<stRelation> relations = new List<stRelation>();
            // 6804 and 6944 keep only friends whose IsMale result differs from the player's. 6805
            // keeps only friends whose result matches. All other gifts keep every friend.
            bool isMaleProp = (item.dwID == 6804 || item.dwID == 6944);
            bool isFemaleProp = (item.dwID == 6805);
            foreach (var relation in mFriendRelation)
            {
                if (IsRelation(relation.Value.type, eRELATION_TYPE.RELATION_TYPE_FRIEND))
                {
                    if (isFemaleProp)
                        if (IsMale() != IsMale((uint)relation.Value.profession)) continue;
                    if (isMaleProp)
                        if (IsMale() == IsMale((uint)relation.Value.profession)) continue;
                    relations.Add(relation.Value);
                }
            }
            // When no friend qualifies, the message below plays and control falls through to the
            // final return false.
            if (relations.Count > 0)
            {
                // Friends with online equal to zero are dropped. If all qualifying friends are
                // offline, the use fails.
                var list = relations.FindAll((stRelation relation) => { return relation.online != 0; });
                if (list.Count == 0)
                {
                    GlobalBehaviour.GetInstance.PlayTts("好友不在线，不能使用", "Your friends are off line, use failed");
                    return false;
                }

                // Each friend gets a choice with two callbacks: the first speaks the friend's
                // details, the second performs the gift.
                var makeSelect = UIBase.CreateMakeSelect("请选择要使用的对象", "Please select the friend you want to use for.", 1, true, false);
                makeSelect.IsAutoSpeak = false;
                for (int i = 0; i < list.Count; ++i)
                {
                    // The local copy gives every option its own captured relation. The
                    // reassignment inside the first lambda changes only that option's copy.
                    var relation = list[i];
                    makeSelect.AddOption(() => {
                        // Re-reading mFriendRelation keeps the spoken level and friend value
                        // current when the list is older than the latest relation data.
                        if (IsRelation(relation.userid, eRELATION_TYPE.RELATION_TYPE_FRIEND)) // 防止列表刷新过快
                            relation = mFriendRelation[relation.userid];
                        // zhuansheng 1 and 2 add a rank word before the level; any other value
                        // adds nothing.
                        string cn = string.Format("{0}，等级{1}{2}，亲密度{3}", relation.name,
                        relation.zhuansheng == 1 ? "转生":(relation.zhuansheng == 2 ? "飞升" : ""), relation.userlevel, relation.friendValue);
                        string en = string.Format("{0}, Level {1}{2}, friend value {3}", relation.name,
                        relation.zhuansheng == 1 ? "Reincarnation " : (relation.zhuansheng == 2 ? "Wing-soared" : ""), relation.userlevel, relation.friendValue);
                        GlobalBehaviour.GetInstance.PlayTts(cn, en);
                    }, () => {
                        if (IsRelation(relation.userid, eRELATION_TYPE.RELATION_TYPE_FRIEND))
                        {
                            // At send time, online must be exactly 1, which is stricter than the
                            // non-zero filter used to build the list.
                            if (mFriendRelation[relation.userid].online == 1)
                                SendUseCmd(relation.userTempId, id, (ushort)item.dwID,num);
                            else
                                GlobalBehaviour.GetInstance.PlayTts("对方不在线，不能使用", "The other one is not online, use failed");
                        }
                        else
                        {
                            GlobalBehaviour.GetInstance.PlayTts("对方已经不是你的好友", "The other person is no longer your best friend.");
                        }
                    });
                }
                // Returns true once the dialog is built, before any command is sent.
                return true;
            }
            else
            {
                GlobalBehaviour.GetInstance.PlayTts("你没有符合条件的赠送对象", "You have no eligible gift recipient");
            }
        }
        else if (item.dwType == (uint)ObjectBase.eObj._eObj_EscrowCannon) // 带祝福烟花
        {
            // Items 872 and 879 must be used inside one of two fixed areas.
            if (item.dwID == 872 || item.dwID == 879) // 钓鱼引
            {
                if (!RoleController.GetInstance.IsInArea(1699f, 0f, 2037f, 100f, 0f, 12.5f) && !RoleController.GetInstance.IsInArea(1699f, 0f, 2112f, 100f, 0f, 12.5f))
                {
                    GlobalBehaviour.GetInstance.PlayTts("你不在西湖钓鱼区", "out of Fishing area at Willowbank at West Lake");
                    return false;
                }
            }

            // ShowInput gets a length limit of 150. The first two entries are the Chinese prompt
            // and cancel text, the last two the English ones.
            string[] enter_text = { "请输入50字以内的祝福文字", "取消发送", "Please enter the text of blessing within 150 letters.", "Input canceled" };
            GlobalBehaviour.GetInstance.ShowInput(enter_text, (text) =>
            {
                // Text that FilterInfo would change is rejected. Otherwise the filtered text goes
                // out on the new-world chat channel, with id attached as linkData.
                if (text != CTableManagerSys.FilterInfo(text)) { GlobalBehaviour.GetInstance.PlayTts("不可使用敏感词", " Do not use sensitive words"); return; }
                NetClient.ClientSendCommand(new stChannelChatClientCmd
                {
                    dwFromID = RoleInfo.dwUserID,
                    pstrName = RoleController.GetInstance.name,
                    dwType = (byte)eChatType.chat_type_newworld,
                    pstrChat = CTableManagerSys.FilterInfo(text),
                    linkType = (byte)LinkType.LinkType_UseProp,
                    linkData = id
                });
            }, 150);
            // Returns true as soon as the input opens.
            return true;
        }
        else
        {
            if (item.dwType == (uint)ObjectBase.eObj._eObj_PlayerAttribute_Change) // 玩家属性-变化
            {
                // For attribute-change items, maxhp 0 means a gender change. The body id sent is
                // the current one plus 1 for a male role and minus 1 otherwise; for example, a
                // male with body 10 sends 11. The spouse check runs only when the player confirms.
                if (item.maxhp == 0) // 更改性别
                {
                    if (IsInMoba())
                    {
                        GlobalBehaviour.GetInstance.PlayTts("当前场景不能使用", "You can't use it in current scene");
                        return false;
                    }
                    UIBase.CreateMakeSure("你确定要修改性别吗", "Are you sure you want to change gender", () =>
                    {
                        if (string.IsNullOrEmpty(mySpouse))
                            SendUseCmd((byte)(IsMale() ? RoleInfo.dwBodyID + 1 :RoleInfo.dwBodyID - 1), id, (ushort)item.dwID, 1);
                        else
                            GlobalBehaviour.GetInstance.PlayTts("你已有仙侣，不可使用", "You're married and you can't use it");
                    });
                }
                else
                {
                    // Item 7432 is refused above level 30.
                    if (item.dwID == 7432 && RoleController.GetInstance.level > 30)
                    {
                        GlobalBehaviour.GetInstance.PlayTts("使用等级不符", "Use level does not match");
                        return false;
                    }

                    string cnstr = null, enstr = null;
                    // maxhp picks the rename target. 1 and 4 rename the role, 2 renames the union
                    // and needs the master post, and 3 renames the sworn group and needs both
                    // sworn members and a sworn name.
                    if (item.maxhp == 1 || item.maxhp == 4)
                    {
                        cnstr = "你确定使用{0}作为角色名称吗";
                        enstr = "Are you sure you use {0} as your personal role name";
                    }
                    else if (item.maxhp == 2)
                    {
                        if (GetMyUnionPos != enumPosType.ePosTypeMaster)
                        {
                            GlobalBehaviour.GetInstance.PlayTts("你不是帮主，不可使用", "You're not the master of union. You can't use it. ");
                            return false;
                        }
                        cnstr = "你确定使用{0}作为帮派名称吗";
                        enstr = "Are you sure to use {0} as new gang name";
                    }
                    else if (item.maxhp == 3)
                    {
                        if (mySworn.Count == 0 || string.IsNullOrEmpty(swornName))
                        {
                            GlobalBehaviour.GetInstance.PlayTts("没有结拜，不可使用", "No sworn realtion,You can't use it.");
                            return false;
                        }
                        cnstr = "你确定使用{0}作为结拜名称吗";
                        enstr = "Are you sure to use {0} as new sworn name";
                    }

                    string[] rename_text = { "请输入新的名称", "取消修改", "Please enter a new name", "Cancel modify" };
                    // Input is capped at 21 characters and leads to a confirmation. A name that
                    // fails LoginLayer.isValidRoleName is dropped silently, and maxhp is sent as
                    // the action byte.
                    GlobalBehaviour.GetInstance.ShowInput(rename_text, (text) =>
                    {
                        UIBase.CreateMakeSure(string.Format(cnstr, text), string.Format(enstr, text), () =>
                        {
                            if (!LoginLayer.isValidRoleName(text)) return;
                            NetClient.ClientSendCommand(new stRoleRenameClientCmd
                            {
                                action = (byte)item.maxhp,
                                strUserName = text,
                                userId = RoleInfo.dwUserID,
                            });
                        });
                    }, 21);
                }
                // Returns true for both the gender and the rename path, before anything is sent.
                return true;
            }
            else if (item.dwType == (uint)ObjectBase.eObj._eObj_PlayerAttribute_Single) // 如鹦鹉般学舌-输入文字
            {
                // The mantra is capped at 96 characters. Text changed by FilterInfo is rejected,
                // and the rest is confirmed and sent.
                string[] enter_text = { "请输入咒言", "取消", "Please input mantra", "Cancel" };
                GlobalBehaviour.GetInstance.ShowInput(enter_text, (text) =>
                {
                    string text_filter = CTableManagerSys.FilterInfo(text);
                    if (text_filter != text) { GlobalBehaviour.GetInstance.PlayTts("不可使用敏感词", "Do not use sensitive words"); return; }
                    UIBase.CreateMakeSure("你输入的内容为：" + text + "。你确定要使用吗","The content you entered is: " + text + ". Are you sure to continue", () =>
                    {
                        NetClient.ClientSendCommand(new stParrotMantraPropertyClientCmd(text_filter));
                    });
                }, 96);
                // Returns true once the input opens.
                return true;
            }
            else if (item.dwID == 6842)
            {
                // Box items stop on a full bag. The chosen option index becomes the third argument
                // to ReqOpenBoxItem, and these branches end at the final return false.
                if (IsBagFull()) return false;

                MakeSelect select = UIBase.CreateMakeSelect("请选择你的奖励", "Please choose your reward", 1, false, false);
                var ab = CTableManagerSys.GetObjectBase(3705);
                // Option 0 and option 1 both pass num through; the texts show 10 unbound against
                // 30 bound of object 3705.
                select.AddOption("10个未绑定的" + ab.strName, "10 unbound "+ ab.strName, () => { ReqOpenBoxItem(id, (ushort)item.dwID, 0, num); });
                select.AddOption("30个绑定的" + ab.strName, "30 bound "+ ab.strName, () => { ReqOpenBoxItem(id, (ushort)item.dwID, 1, num); });
            }
            else if (item.dwID == 6850)
            {
                if (IsBagFull()) return false;

                MakeSelect select = UIBase.CreateMakeSelect("请选择你的奖励", "Please choose your reward", 1, false, false);
                // There are six options with object ids 3841 + i*5, that is 3841, 3846, up to
                // 3866. Each sends a count of 1, whatever num holds.
                for (byte i = 0; i < 6; i++)
                {
                    byte idx = i;
                    var ab = CTableManagerSys.GetObjectBase((uint)(3841 + i * 5));
                    select.AddOption(ab.strName + "：" + ab.strDesc, ab.strName + ": " + ab.strDesc, () => { ReqOpenBoxItem(id, (ushort)item.dwID, idx, 1); });
                }
            }
            else if (item.dwID == 7706)
            {
                if (IsBagFull()) return false;

                MakeSelect select = UIBase.CreateMakeSelect("请选择你的奖励", "Please choose your reward", 1, false, false);
                // There are four options for objects 7701 to 7704, and each forwards num.
                for (byte i = 0; i < 4; i++)
                {
                    byte idx = i;
                    var ab = CTableManagerSys.GetObjectBase((uint)(7701 + idx));
                    select.AddOption("3个" + ab.strName + "：" + ab.strDesc, "3 "+ ab.strName + ": "+ ab.strDesc, () => { ReqOpenBoxItem(id, (ushort)item.dwID, idx, num); });
                }
            }
            else if (item.dwID == 7676) // 饕餮纹章
            {
                // Item 7676 is refused once server time is past a fixed cutoff.
                if (CGameTime.Instance.GetServerDateTime() > new DateTime(2026, 6, 3))
                {
                    GlobalBehaviour.GetInstance.PlayTts("当前时间不可使用", "It is not available for use at current time");
                    return false;
                }

                MakeSelect select = UIBase.CreateMakeSelect("请选择你要兑换的称号", "Please choose the title you want to exchange", 1, false, false);
                // Titles 332 and 333 cost 10 and 25 items. Ownership and item count are checked
                // when the player picks an option, not when the list opens.
                var title = CTableManagerSys.GetTitle(332);
                select.AddOption("使用10个" + item.strName + "兑换称号：" + title.name + "，" + title.des, "Using 10 " + item.strName + " to exchange title: " + title.name + ". " + title.des,
                    () => {
                        if (titleDict.ContainsKey(332)) { GlobalBehaviour.GetInstance.PlayTts("你已经拥有此称号", "You already have this title"); return; }
                        if (GetItemNum(item.dwID, false) < 10) { GlobalBehaviour.GetInstance.PlayTts("需要的" + item.strName + "数量不足", "Insufficient "+ item.strName); return; }
                        ReqOpenBoxItem(id, (ushort)item.dwID, 0, 1);
                    });

                title = CTableManagerSys.GetTitle(333);
                select.AddOption("使用25个"+ item.strName + "兑换称号：" + title.name + "，" + title.des, "Using 25 " + item.strName + " to exchange title: " + title.name + ". " + title.des,
                    () => {
                        if (titleDict.ContainsKey(333)) { GlobalBehaviour.GetInstance.PlayTts("你已经拥有此称号", "You already have this title"); return; }
                        if (GetItemNum(item.dwID, false) < 25) { GlobalBehaviour.GetInstance.PlayTts("需要的" + item.strName + "数量不足", "Insufficient " + item.strName); return; }
                        ReqOpenBoxItem(id, (ushort)item.dwID, 1, 1);
                    });
            }
            else if (item.dwID == 13792) // 秋风画扇
            {
                // Item 13792 has its own fixed cutoff and offers title 341 for 20 items, checked
                // the same way.
                if (CGameTime.Instance.GetServerDateTime() > new DateTime(2026, 1, 4))
                {
                    GlobalBehaviour.GetInstance.PlayTts("当前时间不可使用", "It is not available for use at current time");
                    return false;
                }

                MakeSelect select = UIBase.CreateMakeSelect("请选择你要兑换的称号", "Please choose the title you want to exchange", 1, false, false);
                var title = CTableManagerSys.GetTitle(341);
                select.AddOption("使用20个" + item.strName + "兑换称号：" + title.name + "，持续60天，" + title.des, "Using 20 " + item.strName + " to exchange title: " + title.name + ", last for 60 days. " + title.des,
                    () => {
                        if (titleDict.ContainsKey(341)) { GlobalBehaviour.GetInstance.PlayTts("你已经拥有此称号", "You already have this title"); return; }
                        if (GetItemNum(item.dwID, false) < 20) { GlobalBehaviour.GetInstance.PlayTts("需要的" + item.strName + "数量不足", "Insufficient " + item.strName); return; }
                        ReqOpenBoxItem(id, (ushort)item.dwID, 0, 1);
                    });
            }
            else if (item.dwID == 6917) // 饕餮纹章铁匣，使用5个返回道具
            {
                // Item 6917 trades 5 items for one object 6918, and no bag-full check runs first.
                MakeSelect select = UIBase.CreateMakeSelect("请选择你要兑换的物品", "Please choose the prop you want to exchange", 1, false, false);
                var ob = CTableManagerSys.GetObjectBase(6918);
                select.AddOption("使用5个" + item.strName + "兑换道具：" + ob.strName + "，" + ob.strDesc, "Using 5 " + item.strName + " to exchange prop: " + ob.strName + ". " + ob.strDesc,
                    () => {
                        if (GetItemNum(item.dwID, false) < 5) { GlobalBehaviour.GetInstance.PlayTts("需要的" + item.strName + "数量不足", "Insufficient " + item.strName); return; }
                        ReqOpenBoxItem(id, (ushort)item.dwID, 0, 1);
                    });
            }
            else if (item.dwID == 775 || item.dwID == 776)
            {
                // Items 775 and 776 return what SetCodeInfo returns. Without a union they fall
                // through to the final false.
                if (HaveMyUnion()) return GlobalBehaviour.GetInstance.LoadUI<HongbaoLayer>().SetCodeInfo(item.dwID, id);
            }
            else if (item.dwID >= 881 && item.dwID <= 884)
            {
                // Items 881 to 884 open the custom red-packet layer and then reach the final
                // false.
                GlobalBehaviour.GetInstance.LoadUI<HongbaoLayer>().SetCustomHongbao(id);
            }
            else if (item.dwID == 7902)
            {
                // Item 7902 needs non-zero move data. Auto-move is stopped before that data is
                // sent as the first argument.
                uint data = RoleController.GetInstance.GetMoveData();
                if (data > 0)
                {
                    RoleController.GetInstance.StopAutomove();
                    return SendUseCmd(data, id, (ushort)item.dwID,1);
                }
                else
                {
                    GlobalBehaviour.GetInstance.PlayTts("无目标或战斗中不可使用","No target or cannot be used in combat");
                }
            }
            else if (item.dwID == 7905 || item.dwID == 7906)
            {
                MakeSelect select = UIBase.CreateMakeSelect("请选择要完成的任务", "Please choose your task", 1, false, false);
                // Each fixed activity record adds an option. Its name field is sent as the first
                // argument of SendUseCmd.
                uint[] tasks = { 29004, 29000, 29002, 29026 };
                foreach (var itemID in tasks)
                {
                    var one_activity = CTableManagerSys.GetInstance.GetXml<ActiveElement>().FindRecord(itemID);
                    select.AddOption(one_activity.namestr, one_activity.namestr, () => { SendUseCmd(one_activity.name, id, (ushort)item.dwID, 1); });
                }
            }
            else if (item.dwID == 6733) // 穿云眼
            {
                // Item 6733 sends the typed player name in a single command.
                string[] text = { "请输入要追踪的目标玩家名称", "取消", "Please input the target player name", "Cancel" };
                GlobalBehaviour.GetInstance.ShowInput(text, (text2) =>
                {
                    NetClient.ClientSendCommand(new stSuperEyePropertyClientCmd(text2));
                });
            }
            else if (6845 == item.dwID)
            { // 聚魂索
                // Item 6845 is handed to JuHunSuoLayer, and control then reaches the final false.
                JuHunSuoLayer.useJuHunSuo(id, item);
            }
            else if (798 == item.dwID) // 玉如意
            {
                // The result of state 403 is taken as the bonus already in place. The allowed
                // range is 1% to 4% of maxhp minus that bonus, using integer division. Example:
                // maxhp 5000 with bonus 1000 gives 40 to 160.
                ItemClientCmd.State myState = GetNormalState(403);
                uint cur = (uint)(myState == null ? 0 : myState.result);
                uint min = (RoleInfo.maxhp - cur) / 100, max = (RoleInfo.maxhp - cur) * 4 / 100;
                string[] rename_text = { $"请输入要增加的生命上限，范围{min}到{max}", "取消", $"Please enter the maximum HP you want to increase, ranging from {min} to {max}", "Cancel" };
                GlobalBehaviour.GetInstance.ShowInput(rename_text, (text) =>
                {
                    uint add;
                    // Text that does not parse leaves add at 0, which is rejected only when min is
                    // above zero.
                    UInt32.TryParse(text, out add);
                    if (add < min || add > max)
                    {
                        GlobalBehaviour.GetInstance.PlayTts($"请输入{min}到{max}之间的数", $"Please enter a number between {min} and {max}");
                        return;
                    }

                    UIBase.CreateMakeSure("你确定要增加" + text + "生命上限吗", "Are you sure you want to increase "+ text + " maximum HP", () =>
                    {
                        // myState was captured when the dialog opened. If it existed then, a
                        // further confirmation warns that the old state will be replaced.
                        if (myState != null)
                        {
                            UIBase.CreateMakeSure("你已经拥有玉如意状态了，重新使用将会移除旧的玉如意状态，你确定要继续使用吗", "You already have the Jade Ruyi state. Reusing it will remove the old Jade Ruyi state. Are you sure you want to continue using it",
                            () => {
                                SendUseCmd(add, id, (ushort)item.dwID, num);
                            });
                        }
                        else
                        {
                            SendUseCmd(add, id, (ushort)item.dwID, num);
                        }
                    });
                }, 6, string.Empty, InputField.ContentType.IntegerNumber);
                // Returns true as soon as the input opens.
                return true;
            }
            else
            {
                // Default path: the use targets the player's own temp id unless a branch below
                // changes it.
                uint useUser = RoleInfo.dwUserTempID;
                // IDs 7201 to 7299, plus 3990, switch to the selected target's id when that target
                // is a PlayerController; otherwise they keep self.
                if ((item.dwID > 7200 && item.dwID < 7300) || item.dwID == 3990) // 姻缘丝带
                {
                    var person = RoleController.GetInstance.GetTarget();
                    if (person != null && person as PlayerController != null)
                        useUser = person.id;
                }
                else if (item.dwID == 850) // 传送石
                {
                    // Item 850 is refused on server 20 below level 150. During state 380 it asks
                    // for confirmation and returns false, although confirming still sends.
                    if (GlobalBehaviour.GetInstance.serverId == 20 && RoleController.GetInstance.level < 150)
                    {
                        GlobalBehaviour.GetInstance.PlayTts("当前场景不可使用", "Can't use in current scene");
                        return false;
                    }
                    if (RoleController.GetInstance.GetStateB(380) != null)
                    {
                        UIBase.CreateMakeSelect("你正在采集，确定要传送吗？", "You are collecting, are you sure you want to transfer yourself?", 1, false, false).AddOption("确定", "Yes, Go ahead", () =>
                        {
                            SendUseCmd(useUser, id, (ushort)item.dwID, num);
                        });
                        return false;
                    }
                }
                else if (item.dwID == 741 || item.dwID == 742)
                { // 活力元气
                    // The vitality cap is twice the level's vitalityLimit. Example: limit 200
                    // gives cap 400, so with 380 vitality, item 742 adds 100, extra is 80, and a
                    // confirmation opens.
                    int myMax = CTableManagerSys.GetLevel((byte)RoleController.GetInstance.level).vitalityLimit * 2;
                    if (HuoLi >= myMax)
                    {
                        GlobalBehaviour.GetInstance.PlayTts("活力已达活力上限的两倍，不能继续使用", "The vitality has reached twice the upper limit of vitality and the prop cannot be used anymore");
                        return false;
                    }
                    int add = item.dwID == 741 ? 50 : 100;
                    int extra = HuoLi + add - myMax;
                    if (extra > 0)
                    {
                        UIBase.CreateMakeSelect("活力即将达到上限的两倍，使用后将会浪费" + extra + "活力，你确定要继续吗？", "Vitality is about to reach  twice the upper limit. After using, " + extra + " Vitality will be wasted. Are you sure you want to continue?",1,false,false).AddOption("确定","Yes, Go ahead", () =>
                        {
                            SendUseCmd(useUser, id, (ushort)item.dwID, num);
                        });
                        // Returns false even though the confirmation may still send.
                        return false;
                    }
                }
                else if (item.dwID == 6101)
                {
                    // Item 6101 must be inside one of seven fixed areas. Otherwise travel options
                    // open and it returns false.
                    if (!RoleController.GetInstance.IsInArea(1699f, 0f, 2037f, 100f, 0f, 12.5f) && !RoleController.GetInstance.IsInArea(1699f, 0f, 2112f, 100f, 0f, 12.5f)
                        && !RoleController.GetInstance.IsInArea(1875f, 0f, 1275f, 75f, 0f, 25f) && !RoleController.GetInstance.IsInArea(2112f, 0f, 1287f, 162.5f, 0f, 12.5f)
                        && !RoleController.GetInstance.IsInArea(2795f, 0f, 1060f, 5f, 0f, 450f) && !RoleController.GetInstance.IsInArea(2350f, 0f, 605f, 450f, 0f, 5f)
                        && !RoleController.GetInstance.IsInArea(1895f, 0f, 300f, 5f, 0f, 300f))
                    {
                        MakeSelect select = UIBase.CreateMakeSelect("你不在钓鱼区，你可以前往", "You are not in the fishing area, you can go there", 1, false, false);
                        select.AddOption("西湖柳堤", "Go to fishing near West Lake", () =>
                        {
                            // The navigation content is split on spaces and placed as (first,
                            // third, second). Example: "a b c" becomes Vector3(a, c, b).
                            var xyz = CTableManagerSys.GetNavgation(101).content.Split(' ');
                            RoleController.GetInstance.AutoMove(new Vector3(float.Parse(xyz[0]),float.Parse(xyz[2]), float.Parse(xyz[1])), () => { GlobalBehaviour.GetInstance.PlayTts("请使用鱼饵进行钓鱼","Please use bait for fishing "); });
                        });
                        select.AddOption("泰汇河滩", "Go to fishing near Taihui river beach", () =>
                        {
                            var xyz = CTableManagerSys.GetNavgation(1101).content.Split(' ');
                            RoleController.GetInstance.AutoMove(new Vector3(float.Parse(xyz[0]), float.Parse(xyz[2]), float.Parse(xyz[1])), () => { GlobalBehaviour.GetInstance.PlayTts("请使用鱼饵进行钓鱼", "Please use bait for fishing "); });
                        });
                        select.AddOption("长吴海滩", "Go to fishing near Changwu Seabeach", () =>
                        {
                            var xyz = CTableManagerSys.GetNavgation(1301).content.Split(' ');
                            RoleController.GetInstance.AutoMove(new Vector3(float.Parse(xyz[0]), float.Parse(xyz[2]), float.Parse(xyz[1])), () => { GlobalBehaviour.GetInstance.PlayTts("请使用鱼饵进行钓鱼", "Please use bait for fishing "); });
                        });
                        select.AddOption("靖门海滩", "Go to fishing near Jingmen Seabeach", () =>
                        {
                            var xyz = CTableManagerSys.GetNavgation(1302).content.Split(' ');
                            RoleController.GetInstance.AutoMove(new Vector3(float.Parse(xyz[0]), float.Parse(xyz[2]), float.Parse(xyz[1])), () => { GlobalBehaviour.GetInstance.PlayTts("请使用鱼饵进行钓鱼", "Please use bait for fishing "); });
                        });
                        select.AddOption("岗宁海滩", "Go to fishing near Gangning Seabeach", () =>
                        {
                            var xyz = CTableManagerSys.GetNavgation(1303).content.Split(' ');
                            RoleController.GetInstance.AutoMove(new Vector3(float.Parse(xyz[0]), float.Parse(xyz[2]), float.Parse(xyz[1])), () => { GlobalBehaviour.GetInstance.PlayTts("请使用鱼饵进行钓鱼", "Please use bait for fishing "); });
                        });
                        select.AddOption("盐阳海滩", "Go to fishing near Yanyang Seabeach", () =>
                        {
                            var xyz = CTableManagerSys.GetNavgation(1304).content.Split(' ');
                            RoleController.GetInstance.AutoMove(new Vector3(float.Parse(xyz[0]), float.Parse(xyz[2]), float.Parse(xyz[1])), () => { GlobalBehaviour.GetInstance.PlayTts("请使用鱼饵进行钓鱼", "Please use bait for fishing "); });
                        });
                        return false;
                    }
                }
                // Reached by every default-path item whose checks pass, including 850, 741, 742
                // and 6101; returns the result of SendUseCmd.
                return SendUseCmd(useUser, id, (ushort)item.dwID, num);
            }
        }
        // Reached by the gift branch with no eligible friend and by the box, exchange, red-packet
        // and other dialog branches that build UI without returning.
        return false;
    }
}
