/*
 * Holds the command codes, enums and message classes for chat, teams, red packets and notice tasks
 * that the client exchanges as byte buffers. Every message derives from stChatClientCmd, which
 * sets gsCmd to 14; each constructor then sets its own gsParam. Pack calls the base first and
 * appends fields to mData in a fixed order. UnPack calls the base first and reads fields from msg,
 * moving unpackpos forward. Nested record types such as FightAttr or stTeamMemberData take a start
 * position and return the next one, which the caller must store back into unpackpos. The notice
 * task reply goes further: its UnPack also opens dialogs and can send a follow-up command.
 */
using System;
using System.Collections.Generic;
using dreamland;
using ProtoBuf;
using System.IO;
using UnityEngine;

/// <summary>
/// Has no instance members; it only groups constants, enums and nested message types under one
/// name.
/// </summary>
public class ChatClientCmd
{
    /// <summary>
    /// These values match the gsParam numbers set by the constructors below. Many constructors
    /// write the literal number rather than the constant (stRemoveTeamClientCmd writes 2, for
    /// example), so editing a constant here does not change what those commands carry.
    /// </summary>
    public const byte ALL_CHAT_USERCMD_CLIENT = (1);
    public const byte GET_CHAT_DATA_INFO = (7);
    public const byte RET_CHAT_DATA_INFO = (8);


    public const byte YUYANBAO_VARS_CLIENT = (37);
    public const byte YUYANBAO_VARS_CLIENT_2 = (40);
    public const byte REMOVE_TEAM_USERCMD_CLIENT = (2);
    public const byte ADD_TEAMMEMBER_USERCMD_CLIENT = (3);
    public const byte REMOVE_TEAMMEMBER_USERCMD_CLIENT = (4);
    public const byte REQUEST_TEAM_USERCMD_CLIENT = (5);
    public const byte ANSWER_TEAM_USERCMD_CLIENT = (6);
    public const byte TEAM_VOICE_CLIENT = (9);
    public const byte REQUEST_TEAMMEMBER_POSITION_CLIENT = (11);
    public const byte RETURN_TEAMMEMBER_POSITION_CLIENT = (11);
    public const byte QUESTION_OBJECT_CLIENT = (12);
    public const byte RETURN_QUESTION_OBJECT_CLINET = (13);
    public const byte TEAMMEMBER_OFFLINE_CLIENT = (14);
    public const byte AUTO_REPLY_CLIENT = (15);
    public const byte SEARCH_TEAM_LIST = (16);
    public const byte FRESH_TEAMMEMBER_CLIENT = (19);
    public const byte DIRTY_USER_CLIENT = (20);
    /// <summary>
    /// Declared as int, unlike its neighbours, and used only as the gsParam of
    /// stReqSetTeamInfoClientCmd.
    /// </summary>
    public const int REQ_SET_TEAM_INFO = 21;
    public const byte REQ_TEAM_APPLY_LIST = (22);
    public const byte REQUEST_COUNTRY_HELP_CLIENT = (23);
    public const byte KILL_FOREIGNER_CLIENT = (24);
    public const byte REFRESH_BOSS_CLIENT = (25);
    public const byte KILL_BOSS_CLIENT = (26);
    public const byte REQUEST_CHANGE_TEAM_LEADER_CLIENT = (27);
    public const byte SET_AUTOINTOTEAM_CLIENT = (28);
    public const byte RANDOM_SPEAK_CLIENT = (29);
    public const byte REQUESTBRIEFUSERINFO_CLIENT = (30);
    public const byte RETURNBRIEFUSERINFO_CLIENT = (31);
    public const byte REQUESTUNIONINFO_CLIENT = (32);
    public const byte RETURNUNIONINFO_CLIENT = (33);
    public const byte CREATENEWTEAM_CLIENT = (34);
    public const byte TEAMMEMBER_ONLINE_CLIENT = (35);
    public const byte SERVER_COUNT_DOWN_CLIENT = (36);

    public const byte HONG_BAO_GET = (38);
    public const byte HONG_BAO_LIST = (39);
    public const byte HONG_BAO_CODE = (40);

    public const byte NOTICE_TASK_LIST = (41);

    public const byte YUYANBAO_VARS_BIG_CLIENT = (42);
    public const byte HONG_BAO_CUSTOM = (43);

    public enum enumChatType
    {
        /**//// <summary>
        /**//// 个人
        /**//// </summary>
        CHAT_TYPE_PRIVATE = 1,
        /**//// <summary>
        /**//// 密语(点击UserName私语)
        /**//// </summary>
        CHAT_TYPE_NINE = 2,
        /**//// <summary>
        /**//// 队伍
        /**//// </summary>
        CHAT_TYPE_TEAM = 3,
        /**//// <summary>
        /**//// 好友
        /**//// </summary>
        CHAT_TYPE_FRIEND = 4,
        /**//// <summary>
        /**//// GM
        /**//// </summary>
        CHAT_TYPE_GM = 5,
        /**//// <summary>
        /**//// 系统
        /**//// </summary>
        CHAT_TYPE_SYSTEM = 6,
        /**//// <summary>
        /**//// 行会
        /**//// </summary>
        CHAT_TYPE_UNION = 7,
        /**//// <summary>
        /**//// 泡泡
        /**//// </summary>
        CHAT_TYPE_POP = 8,
        /**//// <summary>
        /**//// 国家
        /**//// </summary>
        CHAT_TYPE_COUNTRY = 9,
        /**//// <summary>
        /**//// npc内部使用
        /**//// </summary>
        CHAT_TYPE_NPC = 10,
        /**//// <summary>
        /**//// 世界（传闻）
        /**//// </summary>
        CHAT_TYPE_WORLD = 11,
        CHAT_TYPE_COLORWORLD = 12,  //彩色传闻
        CHAT_TYPE_MAX = 13,      //最大
        CHAT_TYPE_CAMP = 14,     //阵营（鬼域地图内同阵营聊天，dwSysInfoType 为阵营ID）
        /// <summary>
        /// An alias with the same value, 14, as CHAT_TYPE_CAMP, so the two always compare equal and
        /// a switch cannot have a case for each.
        /// </summary>
        CHAT_TYPE_INNER_CAMP = CHAT_TYPE_CAMP,  //发往本阵营
    };
    public enum ChatError
    {
        FORBIDTALK = 1,       //禁言
        LEVELNOENOUGH = 2,    //级别不足
        LEVELLESS15 = 3,      //小于15
        TIMEDELAY20 = 4,      //时间相差20秒
        SPEAKFAST = 5,        //说话太快
    };

    /// <summary>
    /// stRetChatDataInfoClientCmd.UnPack casts its received linkType byte to this enum, and the
    /// member chosen decides how the rest of that message is parsed. MAX is 33, yet INERTER follows
    /// it with 34.
    /// </summary>
    public enum eChatLinkType
    {
        Text = 0,
        VOICE = 1,
        OBJECT = 2,
        QUEST = 3,
        PET = 4,
        TITLE = 5,
        ACHIEVEMENT = 6,
        POSITION = 7,
        JoinTeam = 8,
        ATTR = 9,
        HONGBAO = 10,
        WISH = 11,
        MONEY = 12,
        MOUNT = 13,
        HONGBAO2 = 14,
        HONGBAO3 = 15,
        NOTICE = 16,
        CANCEL = 17,
        ASTROLABE = 18,
        JINGMAI = 19,
        DRAGON = 20,
        ACUPOINT = 21,
        ARTIFACT = 22,
        SKILL = 23,
        HONGBAO_ITEM = 24,
        LEGEND_ROOM = 25,
        HEROS = 26,
        SHENGXIAO = 27,
        BAGPACK = 28,
        GUAXIANG = 29,
        GUZHENG = 30,           //古筝曲
        HOME_BAG = 31,
        WEISHI = 32,
        MAX = 33,
        INERTER = 34,           //帮派内部通知（不受帮派语音开关限制）
        /// <summary>
        /// LOCATION has the value of POSITION (7), so code that checks for one also matches the
        /// other.
        /// </summary>
        LOCATION = POSITION,    //坐标（linkData = (60 - y) * 12000000 + x * 3000 + z）
    };

    /// <summary>
    /// 发送聊天时的链接类型（与 eChatLinkType 的值相同）
    /// </summary>
    public enum ChatLink
    {
        /// <summary>
        /// Each member takes its number from eChatLinkType. Casting a ChatLink to int therefore
        /// gives the same byte as the matching link type; LINK_ENVELOPER, for example, is 10, the
        /// same as HONGBAO.
        /// </summary>
        LINK_NONE = eChatLinkType.Text,         //无链接
        LINK_VOICE = eChatLinkType.VOICE,       //语音
        LINK_QUEST = eChatLinkType.QUEST,       //任务
        LINK_ENVELOPER = eChatLinkType.HONGBAO, //红包
    };

    /// <summary>
    /// 点击聊天里的红包链接：stHongBaoGetClientCmd.action
    /// </summary>
    public enum eChatLinkHongbao
    {
        Get = 1,                //查看红包（服务器回复红包列表）
    };

    /// <summary>
    /// 聊天对象（发言人）信息；空的聊天记录以它的默认值构造，转换为发言人名字
    /// </summary>
    public struct stChatUserInfo
    {
        public string name;
        /// <summary>
        /// Lets the struct be used wherever a string is expected. A default-constructed value
        /// converts to null, not to an empty string, because name is never initialised.
        /// </summary>
        public static implicit operator string(stChatUserInfo info)
        {
            return info.name;
        }
    };

    private enum eGua
    {
        eGua_dll_call = 1,
        eGua_debugger = 2,
    };

    /// <summary>
    /// Base of every message class in this container. Its constructor runs before the derived
    /// constructor, so a derived class only needs to set gsParam.
    /// </summary>
    public class stChatClientCmd : stNullClientCmd
    {
        public stChatClientCmd()
        {
            this.gsCmd = 14;
        }
    };


    // 说话，模仿游戏里的那个struct
    public class stChannelChatClientCmd : stChatClientCmd
    {
        /// <summary>
        /// Reads fields in exactly the order Pack writes them: type, sys-info type, sender id,
        /// time, a 32-byte name, a 384-byte chat text, the link type and the link data. That is
        /// 1+1+4+4+32+384+1+4 = 431 bytes after the base class's bytes.
        /// </summary>
        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);

            this.dwType = msg[unpackpos];
            unpackpos++;

            this.dwSysInfoType = msg[unpackpos];
            unpackpos++;

            this.dwFromID = CUtility.BytesTouint(msg, unpackpos);

            unpackpos += 4;

            this.dwChatTime = CUtility.BytesTouint(msg, unpackpos);
            unpackpos += 4;

            // The name and text fields have fixed widths, so unpackpos moves by 32 and 384 however
            // short the decoded strings are.
            this.pstrName = CUtility.BytesToString(msg, unpackpos, 32);
            unpackpos += 32;

            this.pstrChat = CUtility.BytesToString(msg, unpackpos, 384);
            unpackpos += 384;

            this.linkType = msg[unpackpos];
            unpackpos++;

            this.linkData = CUtility.BytesTouint(msg, unpackpos);

            unpackpos += 4;
        }

        /// <summary>
        /// Must stay byte-for-byte in step with UnPack above. Reordering either side shifts every
        /// field after the change.
        /// </summary>
        public override void Pack()
        {
            base.Pack();

            this.mData.Add(this.dwType);
            this.mData.Add(this.dwSysInfoType);

            CUtility.uintToBytesList(this.dwFromID, this.mData);
            CUtility.uintToBytesList(this.dwChatTime, this.mData);

            // Each string is copied into a freshly allocated array of the field width, and that
            // whole array is appended. The output is therefore always 32 and 384 bytes, whatever
            // the string length.
            byte[] inName = new byte[32];
            CUtility.StringToTdrBytesDefault(inName, this.pstrName);
            CUtility.BytesToBytesList(inName, this.mData);

            byte[] inChat = new byte[384];
            CUtility.StringToTdrBytesDefault(inChat, this.pstrChat);
            CUtility.BytesToBytesList(inChat, this.mData);

            this.mData.Add(this.linkType);
            CUtility.uintToBytesList(this.linkData, this.mData);
        }

        public byte dwType;
        public byte dwSysInfoType;
        public uint dwFromID;
        public uint dwChatTime;
        public string pstrName = string.Empty;
        public string pstrChat = string.Empty;
        public byte linkType;
        public uint linkData;

        /// <summary>
        /// gsParam 1 is the value of ALL_CHAT_USERCMD_CLIENT. The sys-info type starts at 0 unless
        /// the caller sets it.
        /// </summary>
        public stChannelChatClientCmd()
        {
            this.gsParam = 1;
            dwSysInfoType = (byte)0;
        }
    };


    /// <summary>
    /// Send-only request with no UnPack override. The body is 4 + 1 + 4 = 9 bytes, and the
    /// constructor zeroes every field.
    /// </summary>
    public class stGetChatDataInfoClientCmd : stChatClientCmd
    {
        public uint userTempID;
        public byte linkType;
        public uint linkData;

        public stGetChatDataInfoClientCmd()
        {
            gsParam = GET_CHAT_DATA_INFO;
            this.userTempID = 0;
            this.linkType = 0;
            this.linkData = 0;
        }

        public override void Pack()
        {
            base.Pack();

            CUtility.uintToBytesList(this.userTempID, this.mData);
            this.mData.Add(this.linkType);
            CUtility.uintToBytesList(this.linkData, this.mData);
        }
    };
    /// <summary>
    /// A fixed-layout record that can be repeated inside the ATTR branch of
    /// stRetChatDataInfoClientCmd.
    /// </summary>
    public class FightAttr
    {
        public uint power,    /*战力*/
            maxhp,            /*最大生命值*/
            atk,              /*攻击*/
            pdef,             /*物理防御*/
            mdef;                 /*魔法防御*/
        public ushort resumehp,        /*生命回复*/
            ignorepdef,      /*无视物防 */
            ignoremdef,      /*无视魔防 */
            atrating,       /*命中率 */
            akdodge,        /*闪避率 */
            bang,           /*暴击率 */
            bangdef,        /*暴击抵抗*/
            npcdamage,      /*真实伤害 */
            npcdefence;      /*真实防御 */
        public ushort qipo,           /*真气气破*/
            dpdefvalue,      /*双防减免*/
            dmdefvalue,      /*双魔减免*/
         jiPo,     /*击破*/
         geDang,     /*格挡*/
         jingShen,     /*精神*/
         yiZhi,     /*意志*/
         xiXue;     /*吸血*/

        public byte[] weiShi, baGua;

        /// <summary>
        /// Reads 5 uints, then 17 ushorts in declaration order, then 4 weiShi bytes and 8 baGua
        /// bytes. It works on a local copy of the position and returns where it ended, so the
        /// caller must store the result or the next read will start from the old offset.
        /// </summary>
        public int UnPack(byte[] msg, int unpackpos)
        {
            int pos = unpackpos;
            power = CUtility.BytesTouint(msg, ref pos);
            maxhp = CUtility.BytesTouint(msg, ref pos);
            atk = CUtility.BytesTouint(msg, ref pos);
            pdef = CUtility.BytesTouint(msg, ref pos);
            mdef = CUtility.BytesTouint(msg, ref pos);
            resumehp = CUtility.BytesToUshort(msg, ref pos);
            ignorepdef = CUtility.BytesToUshort(msg, ref pos);
            ignoremdef = CUtility.BytesToUshort(msg, ref pos);
            atrating = CUtility.BytesToUshort(msg, ref pos);
            akdodge = CUtility.BytesToUshort(msg, ref pos);
            bang = CUtility.BytesToUshort(msg, ref pos);
            bangdef = CUtility.BytesToUshort(msg, ref pos);
            npcdamage = CUtility.BytesToUshort(msg, ref pos);
            npcdefence = CUtility.BytesToUshort(msg, ref pos);
            qipo = CUtility.BytesToUshort(msg, ref pos);
            dpdefvalue = CUtility.BytesToUshort(msg, ref pos);
            dmdefvalue = CUtility.BytesToUshort(msg, ref pos);
            jiPo = CUtility.BytesToUshort(msg, ref pos);
            geDang = CUtility.BytesToUshort(msg, ref pos);
            jingShen = CUtility.BytesToUshort(msg, ref pos);
            yiZhi = CUtility.BytesToUshort(msg, ref pos);
            xiXue = CUtility.BytesToUshort(msg, ref pos);
            
            // Both arrays are newly allocated on every call, so a reused instance never keeps
            // values from an earlier message.
            weiShi = new byte[4];
            for (int i = 0; i < weiShi.Length; i++)
            {
                weiShi[i] = CUtility.BytesToByte(msg, ref pos);
            }
            baGua = new byte[8];
            for (int i = 0; i < baGua.Length; i++)
            {
                baGua[i] = CUtility.BytesToByte(msg, ref pos);
            }
            return pos;
        }
    }
    /// <summary>
    /// Reply to stGetChatDataInfoClientCmd. Only the array that matches linkType is filled in a
    /// given message; all the other payload fields stay null.
    /// </summary>
    public class stRetChatDataInfoClientCmd : stChatClientCmd
    {
        public uint userTempID;
        public byte linkType;
        public uint linkData;
        public byte num;
        public ItemClientCmd.stClientObject[] item;
        public ItemClientCmd.stClientObjectTiny[] item_tiny;
        public Pet[] pet;
        public FightAttr[] fightAttr;
        public PetClientCmd.stHorseInfo[] horseInfo;
        public uint[] moneyInfo;
        public AstrolabeSave astrolabe;
        public byte[] jingmai;
        public MapDataClientCmd.stDragonInfo[] dragon;
        public byte[] acupoint;
        public MapDataClientCmd.stArtiInfo[] artifact;
        public ItemClientCmd.stSkillInfo[] skill;
        public byte[] shengxiao;
        public byte[] bagua;
        public byte[] weishi;
        public stRetChatDataInfoClientCmd()
        {
            gsParam = RET_CHAT_DATA_INFO;
            this.userTempID = 0;
            this.linkType = 0;
            this.num = 0;
            this.linkData = 0;
        }

        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);

            // The fixed front part is 4 + 1 + 4 + 1 = 10 bytes: user id, link type, link data and
            // entry count.
            this.userTempID = CUtility.BytesTouint(msg, unpackpos);
            unpackpos += 4;
            this.linkType = msg[unpackpos];
            unpackpos++;
            this.linkData = CUtility.BytesTouint(msg, unpackpos);
            unpackpos += 4;

            // num is a single byte, so any branch holds at most 255 entries. num 0 gives an empty
            // array, not null, for the branch chosen.
            this.num = msg[unpackpos];
            unpackpos++;

            // A link type with no case here, such as Text or VOICE, reads nothing more and leaves
            // every payload field null.
            eChatLinkType type = (eChatLinkType)this.linkType;
            switch (type)
            {
                case eChatLinkType.OBJECT:
                    {
                        this.item = new ItemClientCmd.stClientObject[num];
                        for (int i = 0; i < num; i++)
                        {
                            this.item[i] = new ItemClientCmd.stClientObject();
                            // stClientObject parses its own variable layout and returns the next
                            // position, which becomes the cursor for the following item.
                            this.unpackpos = item[i].UnPack(msg, unpackpos);
                        }
                    }
                    break;
                case eChatLinkType.PET:
                    {
                        this.pet = new Pet[num];
                        for (int i = 0; i < num; i++)
                        {
                            // Each pet has a one-byte length prefix, so one serialized Pet can be
                            // at most 255 bytes. protobuf-net then reads it from a MemoryStream
                            // over exactly that slice.
                            byte len = CUtility.BytesToByte(msg, ref unpackpos);
                            byte[] petData = CUtility.BytesToBytesRef(msg, ref unpackpos, len);
                            this.pet[i] = Serializer.Deserialize<Pet>(new MemoryStream(petData));
                        }
                    }
                    break;
                case eChatLinkType.ATTR:
                    {
                        this.fightAttr = new FightAttr[num];
                        for (int i = 0; i < num; i++)
                        {
                            this.fightAttr[i] = new FightAttr();
                            this.unpackpos = this.fightAttr[i].UnPack(msg, unpackpos);
                        }
                    }
                    break;
                case eChatLinkType.MOUNT:
                    {
                        // Each mount entry is a ushort plus a byte, 3 bytes. With num 2 the cursor
                        // moves 6 bytes.
                        this.horseInfo = new PetClientCmd.stHorseInfo[num];
                        for (int i = 0; i < num; i++)
                        {
                            horseInfo[i] = new PetClientCmd.stHorseInfo();
                            horseInfo[i].horse = CUtility.BytesToUshort(msg, unpackpos);
                            unpackpos += 2;
                            horseInfo[i].maxSpeed = msg[unpackpos];
                            unpackpos++;
                        }
                    }
                    break;
                case eChatLinkType.MONEY:
                    {
                        this.moneyInfo = new uint[num];
                        for (int i = 0; i < num; i++)
                        {
                            moneyInfo[i] = CUtility.BytesTouint(msg, ref unpackpos);
                        }
                    }
                    break;
                case eChatLinkType.ASTROLABE:
                    {
                        // This branch ignores num and reads one object behind a two-byte length,
                        // allowing up to 65535 bytes of protobuf data.
                        ushort len = CUtility.BytesToUshort(msg, ref unpackpos);
                        byte[] data = CUtility.BytesToBytesRef(msg, ref unpackpos, len);
                        astrolabe = Serializer.Deserialize<AstrolabeSave>(new MemoryStream(data));
                    }
                    break;
                case eChatLinkType.JINGMAI:
                    {
                        this.jingmai = new byte[num];
                        for (int i = 0; i < num; i++)
                        {
                            this.jingmai[i] = CUtility.BytesToByte(msg, ref unpackpos);
                        }
                    }
                    break;
                case eChatLinkType.DRAGON:
                    {
                        // Each dragon entry is three single bytes (skill id, skill level and totem
                        // level), so num 4 takes 12 bytes.
                        this.dragon = new MapDataClientCmd.stDragonInfo[num];
                        for (int i = 0; i < num; i++)
                        {
                            MapDataClientCmd.stDragonInfo stemp = new MapDataClientCmd.stDragonInfo();
                            stemp.skillID = msg[unpackpos];
                            unpackpos++;
                            stemp.skillLevel = msg[unpackpos];
                            unpackpos++;
                            stemp.totemLevel = msg[unpackpos];
                            unpackpos++;
                            dragon[i] = stemp;
                        }
                    }
                    break;
                case eChatLinkType.ACUPOINT:
                    {
                        this.acupoint = new byte[num];
                        for (int i = 0; i < num; i++)
                        {
                            this.acupoint[i] = CUtility.BytesToByte(msg, ref unpackpos);
                        }
                    }
                    break;
                case eChatLinkType.ARTIFACT:
                    {
                        // Each artifact entry is three single bytes plus a uint, 7 bytes in all.
                        this.artifact = new MapDataClientCmd.stArtiInfo[num];
                        for (int i = 0; i < num; i++)
                        {
                            MapDataClientCmd.stArtiInfo stemp = new MapDataClientCmd.stArtiInfo();
                            stemp.id = msg[unpackpos];
                            unpackpos++;
                            stemp.lv = msg[unpackpos];
                            unpackpos++;
                            stemp.flag = msg[unpackpos];
                            unpackpos++;
                            stemp.useTime = CUtility.BytesTouint(msg, ref unpackpos);
                            artifact[i] = stemp;
                        }
                    }
                    break;
                case eChatLinkType.SKILL:
                    {
                        this.skill = new ItemClientCmd.stSkillInfo[num];
                        for (int i = 0; i < num; i++)
                        {
                            ItemClientCmd.stSkillInfo stemp = new ItemClientCmd.stSkillInfo();
                            // Each skill entry is 8 bytes: a ushort id, a byte level, a byte buff
                            // and a uint. buff and otherdata are read only to move the cursor past
                            // them, because stSkillInfo keeps just the id and level.
                            stemp.dwSkillID = CUtility.BytesToUshort(msg, ref unpackpos);
                            stemp.wdLevel = msg[unpackpos];
                            unpackpos++;
                            byte buff = msg[unpackpos];
                            unpackpos++;
                            uint otherdata = CUtility.BytesTouint(msg, ref unpackpos);
                            skill[i] = stemp;
                        }
                    }
                    break;
                case eChatLinkType.SHENGXIAO:
                    {
                        this.shengxiao = new byte[num];
                        for (int i = 0; i < num; i++)
                        {
                            shengxiao[i] = CUtility.BytesToByte(msg, ref unpackpos);
                        }
                    }
                    break;
                case eChatLinkType.GUAXIANG:
                    {
                        this.bagua = new byte[num];
                        for (int i = 0; i < num; i++)
                        {
                            bagua[i] = CUtility.BytesToByte(msg, ref unpackpos);
                        }
                    }
                    break;
                // Both bag kinds share one layout of 7 bytes per entry: a ushort object id, a uint
                // count and a bind byte.
                case eChatLinkType.BAGPACK:
                case eChatLinkType.HOME_BAG:
                    {
                        item_tiny = new ItemClientCmd.stClientObjectTiny[num];
                        for (int i = 0; i < num; ++i)
                        {
                            item_tiny[i] = new ItemClientCmd.stClientObjectTiny();
                            item_tiny[i].dwObjectID = CUtility.BytesToUshort(msg, ref unpackpos);
                            item_tiny[i].dwNum = CUtility.BytesTouint(msg, ref unpackpos);
                            item_tiny[i].bind = CUtility.BytesToByte(msg, ref unpackpos);
                        }
                    }
                    break;
                case eChatLinkType.WEISHI:
                    {
                        weishi = new byte[num];
                        for (int i = 0; i < num; ++i)
                        {
                            weishi[i] = CUtility.BytesToByte(msg, ref unpackpos);
                        }
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Like stYuYanBaoVars2ClientCmd, except that the width of each string is chosen by whoever
    /// constructs it.
    /// </summary>
    public class stYuYanBaoVarsClientCmd : stChatClientCmd
    {
        public byte dwType;
        public byte dwSysInfoType;
        public ushort yuyanbao;
        public byte count;
        public string[] varvalue;
        //最大varvalue值长度
        private short ONE_VAR_LEN;

        /// <summary>
        /// The width passed in must match what the sender used for each value, or every string
        /// after the first one is misaligned. gsParam is set to 42, the value of
        /// YUYANBAO_VARS_BIG_CLIENT.
        /// </summary>
        public stYuYanBaoVarsClientCmd(short oneVarLen)
        {
            ONE_VAR_LEN = oneVarLen;
            this.gsParam = 42;
            dwType = 0;
            dwSysInfoType = 0;
            count = 0;
            yuyanbao = 0;
        }

        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            this.dwType = msg[unpackpos];
            unpackpos++;
            this.dwSysInfoType = msg[unpackpos];
            unpackpos++;
            yuyanbao = CUtility.BytesToUshort(msg, unpackpos);
            unpackpos += 2;
            this.count = msg[unpackpos];
            unpackpos++;
            // count is one byte, so there are at most 255 values. With count 3 and a width of 64,
            // this loop uses 192 bytes; count 0 leaves an empty array.
            varvalue = new string[count];
            // Writes the width to the Unity log every time a message of this type is unpacked.
            Debug.Log("ONE_VAR_LEN=" + ONE_VAR_LEN);
            for (int i = 0; i < count; i++)
            {
                varvalue[i] = CUtility.BytesToString(msg, unpackpos, ONE_VAR_LEN);
                unpackpos += ONE_VAR_LEN;
            }
        }
    }

    /// <summary>
    /// The fixed-width version: each value takes exactly 32 bytes, so count 3 uses 96 bytes after
    /// the 5-byte front part.
    /// </summary>
    public class stYuYanBaoVars2ClientCmd : stChatClientCmd
    {
        public byte dwType;
        public byte dwSysInfoType;
        public ushort yuyanbao;
        public byte count;
        public string[] varvalue;

        public stYuYanBaoVars2ClientCmd()
        {
            this.gsParam = 40;
            dwType = 0;
            dwSysInfoType = 0;
            count = 0;
            yuyanbao = 0;
        }

        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            this.dwType = msg[unpackpos];
            unpackpos++;
            this.dwSysInfoType = msg[unpackpos];
            unpackpos++;
            yuyanbao = CUtility.BytesToUshort(msg, unpackpos);
            unpackpos += 2;
            this.count = msg[unpackpos];
            unpackpos++;
            varvalue = new string[count];
            for (int i = 0; i < count; i++)
            {
                varvalue[i] = CUtility.BytesToString(msg, unpackpos, 32);
                unpackpos += 32;
            }
        }
    }

    /// <summary>
    /// Has no fields or Pack override; only the base class's bytes and gsParam 2 are sent.
    /// </summary>
    public class stRemoveTeamClientCmd : stChatClientCmd
    {
        public stRemoveTeamClientCmd()
        {
            this.gsParam = 2;
        }
    };

    /// <summary>
    /// A 50-byte record: a 32-byte name, then 1, 4, 4, 4, 1, 2, 1 and 1 bytes. It returns the
    /// position after the online flag so the enclosing command can continue from there.
    /// </summary>
    public class stTeamMemberData
    {
        public string pstrName;
        public byte byHead;
        public uint userid;
        public uint dwMaxHealth;
        public uint dwHealth;
        public byte zhuansheng;
        public ushort level;
        public byte bodyId;
        public byte online;

        public int UnPack(byte[] msg, int pos)
        {
            int unpackpos = pos;
            this.pstrName = CUtility.BytesToString(msg, unpackpos, 32);
            unpackpos += 32;
            this.byHead = msg[unpackpos];
            unpackpos++;
            this.userid = CUtility.BytesTouint(msg, unpackpos);
            unpackpos += 4;
            this.dwMaxHealth = CUtility.BytesTouint(msg, unpackpos);
            unpackpos += 4;
            this.dwHealth = CUtility.BytesTouint(msg, unpackpos);
            unpackpos += 4;
            this.zhuansheng = msg[unpackpos];
            unpackpos++;
            this.level = CUtility.BytesToUshort(msg, unpackpos);
            unpackpos += 2;
            this.bodyId = msg[unpackpos];
            unpackpos++;
            this.online = msg[unpackpos];
            unpackpos++;
            return unpackpos;
        }
    };

    public class stAddTeamMemberClientCmd : stChatClientCmd
    {
        public uint dwTeamID;
        public uint dwYuYinID;
        public byte action;
        public stTeamMemberData data;

        public stAddTeamMemberClientCmd()
        {
            this.gsParam = 3;
        }

        /// <summary>
        /// Reads team id, voice id and action (9 bytes), then hands the cursor to a new
        /// stTeamMemberData and takes back the position it returns.
        /// </summary>
        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            this.dwTeamID = CUtility.BytesTouint(msg, unpackpos);
            unpackpos += 4;
            this.dwYuYinID = CUtility.BytesTouint(msg, unpackpos);
            unpackpos += 4;
            this.action = msg[unpackpos];
            unpackpos++;
            data = new stTeamMemberData();
            this.unpackpos = data.UnPack(msg, unpackpos);
        }
    };

    public class stRemoveTeamMemberClientCmd : stChatClientCmd
    {
        public uint dwTeamID;
        public uint userid;

        public stRemoveTeamMemberClientCmd()
        {
            this.gsParam = 4;
        }

        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            this.dwTeamID = CUtility.BytesTouint(msg, unpackpos);
            unpackpos += 4;
            this.userid = CUtility.BytesTouint(msg, unpackpos);
            unpackpos += 4;
        }

        /// <summary>
        /// Writes the same 8 bytes, team id then user id, that UnPack above reads, so one class
        /// serves both directions.
        /// </summary>
        public override void Pack()
        {
            base.Pack();
            CUtility.uintToBytesList(this.dwTeamID, mData);
            CUtility.uintToBytesList(this.userid, mData);
        }
    };
    public class stRequestTeamClientCmd : stChatClientCmd
    {
        public string name;
        public uint dwAnswerUserID;
        public byte applyOrInvite;

        /// <summary>
        /// applyOrInvite defaults to 1 here and in stAnswerTeamClientCmd. A caller that wants the
        /// other mode must set it before Pack.
        /// </summary>
        public stRequestTeamClientCmd()
        {
            this.gsParam = 5;

            this.dwAnswerUserID = 0;
            this.applyOrInvite = 1;
        }

        /// <summary>
        /// Body of 32 + 4 + 1 = 37 bytes: the fixed-width name, the answering user's id and the
        /// mode byte, in the same order UnPack reads them.
        /// </summary>
        public override void Pack()
        {
            base.Pack();
            byte[] inName = new byte[32];
            CUtility.StringToTdrBytesDefault(inName, this.name);
            CUtility.BytesToBytesList(inName, this.mData);
            CUtility.uintToBytesList(this.dwAnswerUserID, this.mData);
            this.mData.Add(this.applyOrInvite);
        }

        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            this.name = CUtility.BytesToString(msg, unpackpos, 32);
            unpackpos += 32;
            this.dwAnswerUserID = CUtility.BytesTouint(msg, unpackpos);
            unpackpos += 4;
            this.applyOrInvite = msg[unpackpos];
            unpackpos++;
        }
    };

    public class stAnswerTeamClientCmd : stChatClientCmd
    {
        public uint dwRequestUserID;
        public uint dwAnswerUserID;
        public byte byAgree;
        public byte applyOrInvite;

        public stAnswerTeamClientCmd()
        {
            this.gsParam = 6;
            this.applyOrInvite = 1;
        }

        /// <summary>
        /// Send-only; it appends two uints and two bytes, 10 bytes in all.
        /// </summary>
        public override void Pack()
        {
            base.Pack();
            CUtility.uintToBytesList(this.dwRequestUserID, this.mData);
            CUtility.uintToBytesList(this.dwAnswerUserID, this.mData);
            this.mData.Add(this.byAgree);
            this.mData.Add(this.applyOrInvite);
        }
    };

    public class stTeamVoiceClientCmd : stChatClientCmd
    {
        public byte type;
        public string name;

        public stTeamVoiceClientCmd()
        {
            this.gsParam = 9;
        }

        /// <summary>
        /// Writes the type byte and a 32-byte name. UnPack reads them back with the ref helpers,
        /// which move unpackpos themselves.
        /// </summary>
        public override void Pack()
        {
            base.Pack();
            this.mData.Add(type);
            CUtility.stringToBytesList(name, this.mData, 32);
        }

        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            this.type = CUtility.BytesToByte(msg, ref unpackpos);
            this.name = CUtility.BytesToString(msg, ref unpackpos, 32);
        }
    };

    public class stRequestTeamMemberPositionClientCmd : stChatClientCmd
    {
        public stRequestTeamMemberPositionClientCmd()
        {
            this.gsParam = 11;
        }
    };

    /// <summary>
    /// A 76-byte record: two 32-byte strings and three ints. It returns the next position for
    /// stReturnTeamMemberPositionClientCmd's loop.
    /// </summary>
    public class stTeamMemberPositionClientCmd
    {
        public stTeamMemberPositionClientCmd()
        {
            this.x = 0;
            this.y = 0;
            this.z = 0;
        }

        public int UnPack(byte[] msg, int pos)
        {
            int unpackpos = pos;
            this.szName = CUtility.BytesToString(msg, unpackpos, 32);
            unpackpos += 32;
            this.mapName = CUtility.BytesToString(msg, unpackpos, 32);
            unpackpos += 32;
            this.x = CUtility.BytesToint(msg, unpackpos);
            unpackpos += 4;
            this.y = CUtility.BytesToint(msg, unpackpos);
            unpackpos += 4;
            this.z = CUtility.BytesToint(msg, unpackpos);
            unpackpos += 4;
            return unpackpos;
        }

        public string szName;
        public string mapName;
        public int x;
        public int y;
        public int z;
    };

    public class stReturnTeamMemberPositionClientCmd : stChatClientCmd
    {
        public uint size;
        public stTeamMemberPositionClientCmd[] memberPos;
        public stReturnTeamMemberPositionClientCmd()
        {
            this.gsParam = 11;
            this.size = 0;
        }

        /// <summary>
        /// The count arrives as a uint rather than a byte and is cast to int for the loop. Each
        /// entry takes 76 bytes, so size 3 reads 228 bytes after the count.
        /// </summary>
        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            this.size = CUtility.BytesTouint(msg, unpackpos);
            unpackpos += 4;
            memberPos = new stTeamMemberPositionClientCmd[size];
            for (int i = 0; i < (int)size; i++)
            {
                memberPos[i] = new stTeamMemberPositionClientCmd();
                this.unpackpos = memberPos[i].UnPack(msg, unpackpos);
            }
        }
    };

    public class stQuestionObjectClientCmd : stChatClientCmd
    {
        private string name;
        public uint dwObjectTempID;

        public stQuestionObjectClientCmd()
        {
            this.gsParam = 12;
        }
    };

    public class stReturnQuestionObjectClientCmd : stChatClientCmd
    {
        private string name;
        private ItemClientCmd.t_Object m_object;

        public stReturnQuestionObjectClientCmd()
        {
            this.gsParam = 13;
        }
    };

    public class stTeamMemberOfflineClientCmd : stChatClientCmd
    {
        public uint userid;

        public stTeamMemberOfflineClientCmd()
        {
            this.gsParam = 14;
        }

        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            // The ref overload moves unpackpos itself, so no manual += 4 follows.
            this.userid = CUtility.BytesTouint(msg, ref unpackpos);
        }
    };

    public class stAutoReplyClientCmd : stChatClientCmd
    {
        private string text;

        private stAutoReplyClientCmd()
        {
            this.gsParam = 15;
        }
    };
    public class stGetItemList
    {
        public uint id;
        public uint num;
        public stGetItemList()
        {
            id = 0;
            num = 0;
        }
    };
    public enum eGetItemList
    {
        eGetItemList_boss = 0,
        eGetItemList_getback = 1,
        eGetItemList_yewai = 2
    };
    public class stSearchTeamInfo
    {
        public uint userID;
        public string userName;
        public byte teamNum;

        /// <summary>
        /// Appends the id, then the UTF-8 bytes of userName with a width of 32 passed to the
        /// helper.
        /// </summary>
        public void Pack(List<byte> data)
        {
            CUtility.uintToBytesList(userID, data);
            CUtility.BytesToBytesList(System.Text.Encoding.UTF8.GetBytes(userName), data, 32);
        }

        /// <summary>
        /// Reads id, a 32-byte name and a team-size byte, then returns the position after them.
        /// </summary>
        public int UnPack(byte[] msg, int pos)
        {
            userID = CUtility.BytesTouint(msg, ref pos);
            userName = CUtility.BytesToString(msg, ref pos, 32);
            teamNum = msg[pos];
            pos++;
            return pos;
        }
    };

    public class stSearchTeamListClientCmd : stChatClientCmd
    {
        /// <summary>
        /// Requests and replies share the same front part of 2 + 2 + 1 + 2 = 7 bytes. Only a reply
        /// is followed by num records.
        /// </summary>
        public ushort type;		//0：自动 1：点击组队   2 混合组队 //3双修
        public ushort totalNum;		//传入的时候 表示需要查询的上限，传出的时候 表示队伍数量
        public byte page;		//请求的页数
        public ushort num;		//实际返回的数量
        public stSearchTeamInfo[] info;	//返回的队伍信息

        public stSearchTeamListClientCmd()
        {
            this.gsParam = 16;
            this.totalNum = 0;
        }

        public override void Pack()
        {
            base.Pack();
            CUtility.ushortToBytesList(this.type, this.mData);
            CUtility.ushortToBytesList(this.totalNum, this.mData);
            this.mData.Add(this.page);
            CUtility.ushortToBytesList(this.num, this.mData);
        }

        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            this.type = CUtility.BytesToUshort(msg, ref unpackpos);
            this.totalNum = CUtility.BytesToUshort(msg, ref unpackpos);
            this.page = msg[unpackpos];
            unpackpos++;
            this.num = CUtility.BytesToUshort(msg, ref unpackpos);
            // num is a ushort here, so a reply can hold up to 65535 records of stSearchTeamInfo.
            info = new stSearchTeamInfo[num];
            for (int i = 0; i < num; i++)
            {
                info[i] = new stSearchTeamInfo();
                unpackpos = info[i].UnPack(msg, unpackpos);
            }
        }
    }
    public class stFreshTeamInfo
    {
        public uint userid;      //ID
        public uint dwMaxHp;      //最大血
        public uint dwHp;      //当前血
        public float x;
        public float y;
        public float z;

        public byte level;
        public ushort[/*9*/] state;       //玩家当前状态
        public byte extra; // 是否带有队长支持的标记

        public stFreshTeamInfo()
        {
        }
    };
    public class stFreshTeamMemberClientCmd : stChatClientCmd
    {
        public byte num;      //队伍成员数
        public stFreshTeamInfo[] info;    //刷新信息

        public stFreshTeamMemberClientCmd()
        {
            this.gsParam = 19;
        }

        /// <summary>
        /// Each member record is three uints, three floats, a level byte, nine ushort states and an
        /// extra byte, all read in that order.
        /// </summary>
        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            this.num = msg[unpackpos];
            unpackpos++;
            info = new stFreshTeamInfo[num];
            for (int i = 0; i < (int)num; i++)
            {
                stFreshTeamInfo n = new stFreshTeamInfo();
                n.userid = CUtility.BytesTouint(msg, ref unpackpos);
                n.dwMaxHp = CUtility.BytesTouint(msg, ref unpackpos);
                n.dwHp = CUtility.BytesTouint(msg, ref unpackpos);
                n.x = CUtility.BytesTofloat(msg, ref unpackpos);
                n.y = CUtility.BytesTofloat(msg, ref unpackpos);
                n.z = CUtility.BytesTofloat(msg, ref unpackpos);

                n.level = msg[unpackpos];
                unpackpos++;
                // The state array always has 9 entries; the message carries no count for it.
                n.state = new ushort[9];
                for (int j = 0; j < n.state.Length; j++)
                {
                    n.state[j] = CUtility.BytesToUshortRef(msg, ref unpackpos);
                }
                n.extra = msg[unpackpos];
                unpackpos++;
                info[i] = n;
            }
        }
    };

    public class stDirtyUserClientCmd : stChatClientCmd
    {
        public byte type;// 1：黑名单 2：辱骂
        private stDirtyUserClientCmd()
        {
            this.gsParam = 20;
        }
    };

    public enum ReqTeamOp
    {
        eReqTeamApply_req = 1,//申请队长的玩家列表
        eReqTeamApply_del = 2,    //删除队长的某个申请 队长回复给自己发请求的人
        eReqTeamApply_setAotu = 3,//设置自动通过申请
        eReqTeamApply_setType = 4,//队长设置组队目标类型
        eReqTeamApply_setFollow = 5,//跟随队长战斗
        eReqTeamApply_setYuYin = 6,
    };

    public class stReqSetTeamInfoClientCmd : stChatClientCmd
    {
        public byte op;
        public ushort value;

        public stReqSetTeamInfoClientCmd()
        {
            this.gsParam = REQ_SET_TEAM_INFO;
            this.op = 0;
            this.value = 0;
        }

        /// <summary>
        /// Body of 3 bytes, op then value, matching the order UnPack reads.
        /// </summary>
        public override void Pack()
        {
            base.Pack();
            this.mData.Add(this.op);
            CUtility.ushortToBytesList(this.value, this.mData);
        }

        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            this.op = msg[unpackpos];
            unpackpos++;
            this.value = CUtility.BytesToUshort(msg, ref unpackpos);
        }
    };
    public class stTeamApplyInfo
    {
        public uint userID;
        public string userName;
        public byte zhuansheng;
        public byte level;
        public byte profession;
        public byte power;
        public uint timer;

        /// <summary>
        /// Reads the id, a 32-byte name and four single bytes, then returns the next position.
        /// timer is not filled here.
        /// </summary>
        public int UnPack(byte[] msg, int pos)
        {
            userID = CUtility.BytesTouint(msg, ref pos);
            userName = CUtility.BytesToString(msg, ref pos, 32);
            zhuansheng = msg[pos];
            pos++;
            level = msg[pos];
            pos++;
            profession = msg[pos];
            pos++;
            power = msg[pos];
            pos++;
            return pos;
        }
    };
    public class stReqTeamApplyListClientCmd : stChatClientCmd
    {
        public byte op;
        public byte num;
        public stTeamApplyInfo[] info;

        public stReqTeamApplyListClientCmd()
        {
            this.gsParam = REQ_TEAM_APPLY_LIST;
            this.num = 0;
        }

        /// <summary>
        /// The outgoing form carries only op and num; records appear only in the reply that UnPack
        /// parses.
        /// </summary>
        public override void Pack()
        {
            base.Pack();
            this.mData.Add(this.op);
            this.mData.Add(this.num);
        }

        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            this.op = msg[unpackpos];
            unpackpos++;
            this.num = msg[unpackpos];
            unpackpos++;
            info = new stTeamApplyInfo[num];
            for (int i = 0; i < (int)num; i++)
            {
                info[i] = new stTeamApplyInfo();
                this.unpackpos = info[i].UnPack(msg, unpackpos);
            }
        }
    };
    public class stRequestCountryHelpClientCmd : stChatClientCmd
    {
        public string mapName;
        public ushort x;
        public ushort y;

        public stRequestCountryHelpClientCmd()
        {
            this.gsParam = 23;
        }

        /// <summary>
        /// A 36-byte body: a 32-byte map name and two ushort coordinates. Pack writes the same
        /// layout.
        /// </summary>
        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            this.mapName = CUtility.BytesToString(msg, unpackpos, 32);
            unpackpos += 32;
            this.x = CUtility.BytesToUshort(msg, unpackpos);
            unpackpos += 2;
            this.y = CUtility.BytesToUshort(msg, unpackpos);
            unpackpos += 2;
        }

        public override void Pack()
        {
            base.Pack();
            byte[] inMapName = new byte[32];
            CUtility.StringToTdrBytesDefault(inMapName, mapName);
            CUtility.BytesToBytesList(inMapName, this.mData);

            CUtility.ushortToBytesList(this.x, this.mData);
            CUtility.ushortToBytesList(this.y, this.mData);
        }
    };
    public class stKillForeignerClientCmd : stChatClientCmd
    {
        private string heroName;
        private string mapName;
        public stKillForeignerClientCmd()
        {
            this.gsParam = 24;
        }
    }

    public class stRefreshBossClientCmd : stChatClientCmd
    {
        public uint npcid;
        public byte country;
        public string mapName;
        public byte time;
        public stRefreshBossClientCmd()
        {
            this.gsParam = 25;
        }
        /// <summary>
        /// A 38-byte body: a uint npc id, a country byte, a 32-byte map name and a time byte,
        /// mirrored by Pack.
        /// </summary>
        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            this.npcid = CUtility.BytesTouint(msg, unpackpos);
            unpackpos += 4;
            country = msg[unpackpos];
            unpackpos++;
            mapName = CUtility.BytesToString(msg, unpackpos, 32);
            unpackpos += 32;
            time = msg[unpackpos];
            unpackpos++;
        }
        public override void Pack()
        {
            base.Pack();
            CUtility.uintToBytesList(this.npcid, mData);
            mData.Add(country);
            byte[] inMapName = new byte[32];
            CUtility.StringToTdrBytesDefault(inMapName, mapName);
            CUtility.BytesToBytesList(inMapName, this.mData);

            mData.Add(time);
        }
    }

    public class stKillBossClientCmd : stChatClientCmd
    {
        public uint npcid;
        private string name;
        private string mapName;
        public ushort x;
        public ushort y;
        public stKillBossClientCmd()
        {
            this.gsParam = 26;
        }
    };

    public enum eLeaderOper
    {
        eLeader_give = 1,//直接请求转移
        eLeader_req = 2,//放弃队长 请求转移
        eLeader_req_yes = 3,//目标队员同意当队长 同意转移
        eLeader_req_no = 4, //目标队员不同意当队长 不同意转移
        /// <summary>
        /// An alias with the value of eLeader_req_no (4), so both names produce the same op byte.
        /// </summary>
        eLeader_back = eLeader_req_no, //拒绝对方当队长
    }
    public class stRequestChangeTeamLeaderClientCmd : stChatClientCmd
    {
        public byte op;//1为直接求转移 2为放弃队长 请求转移 3为目标队员同意当队长 同意转移 4为目标队员不同意当队长 不同意转移
        public uint newLeaderUserID;//新队长ID

        public stRequestChangeTeamLeaderClientCmd()
        {
            this.gsParam = 27;
        }

        /// <summary>
        /// op takes the numbers 1 to 4 that eLeaderOper names. The body is 5 bytes in both
        /// directions.
        /// </summary>
        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            this.op = msg[unpackpos];
            unpackpos++;
            this.newLeaderUserID = CUtility.BytesTouint(msg, unpackpos);
            unpackpos += 4;
        }

        public override void Pack()
        {
            base.Pack();
            this.mData.Add(this.op);
            CUtility.uintToBytesList(this.newLeaderUserID, this.mData);
        }
    }
    public class stSetAutoIntoTeamClientCmd : stChatClientCmd
    {
        public byte autoIntoTeam;
        public stSetAutoIntoTeamClientCmd()
        {
            this.gsParam = 28;
            this.autoIntoTeam = 1;
        }
    }

    public class stRandomSpeakTeamClientCmd : stChatClientCmd
    {
        private string str;
        public stRandomSpeakTeamClientCmd()
        {
            this.gsParam = 29;
        }
    };


    public class stRequestBriefUserInfoClientCmd : stChatClientCmd
    {
        public uint mytempid;
        public uint tempid;
        public stRequestBriefUserInfoClientCmd()
        {
            this.gsParam = 30;
            this.mytempid = 0;
            this.tempid = 0;
        }
    };

    public class stReturnBriefUserInfoClientCmd : stChatClientCmd
    {
        public uint tempid;
        private string name;

        private stReturnBriefUserInfoClientCmd()
        {
            this.gsParam = 31;
        }
    };

    public class stRequestUnionInfoClientCmd : stChatClientCmd
    {
        public uint unionid;
        private stRequestUnionInfoClientCmd()
        {
            this.gsParam = 32;
        }
    };

    public class stReturnUnionInfoClientCmd : stChatClientCmd
    {
        public uint unionid;
        private string unionName;
        private stReturnUnionInfoClientCmd()
        {
            this.gsParam = 33;
        }
    };
    public class stCreateNewTeamClientCmd : stChatClientCmd
    {
        public stCreateNewTeamClientCmd()
        {
            this.gsParam = 34;
        }
    }

    public class stTeamMemberOnlineClientCmd : stChatClientCmd
    {
        public uint userid;
        public byte type;
        public stTeamMemberOnlineClientCmd()
        {
            this.gsParam = 35;
            this.userid = 0;
        }
        /// <summary>
        /// Reads the uint through the ref helper, which moves the cursor, then reads a type byte by
        /// hand.
        /// </summary>
        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            this.userid = CUtility.BytesTouint(msg, ref unpackpos);
            type = msg[unpackpos];
            unpackpos++;
        }
    }

    public class stServerCountDownClientCmd : stChatClientCmd
    {
        public uint delay;
        public string[] content;
        public stServerCountDownClientCmd()
        {
            this.gsParam = 36;
            delay = 0;
        }
    }

    public class stHongBaoUserInfo{
        public uint money;
        public byte type;    //0 平分 1 手气最佳 2 手气最差
        public byte nameLen;
        public string name;
        /// <summary>
        /// The name has a one-byte length prefix, so it is at most 255 bytes. For example, nameLen
        /// 6 makes the record 4 + 1 + 1 + 6 = 12 bytes.
        /// </summary>
        public int UnPack(byte[] msg, int unpackpos)
        {
            int pos = unpackpos;
            money = CUtility.BytesTouint(msg, ref pos);
            type = CUtility.BytesToByte(msg, ref pos);
            nameLen = CUtility.BytesToByte(msg, ref pos);
            name = CUtility.BytesToString(msg, ref pos, nameLen);
            return pos;
        }
    };
    public class stHongBaoGetClientCmd : stChatClientCmd
    {
        public uint hongBaoID;
        public byte action;

        public stHongBaoGetClientCmd()
        {
            this.gsParam = 38;
        }

        /// <summary>
        /// Body of 5 bytes. action takes eChatLinkHongbao values; Get is 1.
        /// </summary>
        public override void Pack()
        {
            base.Pack();
            CUtility.uintToBytesList(this.hongBaoID, this.mData);
            this.mData.Add(this.action);
        }
    };
    /// <summary>
    /// The values 1, 2 and 4 are distinct bits, so they can be combined with bitwise OR.
    /// </summary>
    private enum eHongBao
    {
        eHongBao_speed = 1,
        eHongBao_best = 2,
        eHongBao_bad = 4,
    };
    public class stHongBaoListClientCmd : stChatClientCmd
    {
        public uint hongBaoID;
        public uint money;
        public byte get;//0 未抢过 1抢过手气红包 2普通红包
        public byte moneyType;
        public ushort totalNum;
        public ushort getNum;
        public uint meGetMoney;
        public byte meType;
        public byte num;
        public stHongBaoUserInfo[] info;
        public stHongBaoListClientCmd()
        {
            this.gsParam = 39;
        }

        /// <summary>
        /// Fixed front part of 4 + 4 + 1 + 2 + 2 + 4 + 1 + 1 = 19 bytes, followed by num
        /// variable-length user records.
        /// </summary>
        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            this.hongBaoID = CUtility.BytesTouint(msg, ref unpackpos);
            this.money = CUtility.BytesTouint(msg, ref unpackpos);
            byte getAndmoneyType = CUtility.BytesToByte(msg, ref unpackpos);
            // One byte carries two values. The low 3 bits give get (0 to 7) and the upper 5 bits
            // give moneyType (0 to 31). For example, 0x1A (26) yields get 26 & 7 = 2 and moneyType
            // 26 >> 3 = 3.
            get = (byte)(getAndmoneyType & 0x07);
            moneyType = (byte)(getAndmoneyType >> 3);
            totalNum = CUtility.BytesToUshort(msg, ref unpackpos);
            getNum = CUtility.BytesToUshort(msg, ref unpackpos);
            meGetMoney = CUtility.BytesTouint(msg, ref unpackpos);
            meType = CUtility.BytesToByte(msg, ref unpackpos);
            this.num = CUtility.BytesToByte(msg, ref unpackpos);
            info = new stHongBaoUserInfo[num];
            for (int i = 0; i < num; i++)
            {
                info[i] = new stHongBaoUserInfo();
                // Each record's length depends on its nameLen, so the cursor must come from the
                // previous record's return value.
                unpackpos = info[i].UnPack(msg, unpackpos);
            }
        }
    };
    public class stHongBaoCodeClientCmd : stChatClientCmd
    {
        public uint hongBaoID;
        public string code;
        public byte[] mask;

        /// <summary>
        /// mask is allocated with exactly two bytes because Pack indexes [0] and [1]; replacing it
        /// with a shorter array makes Pack throw.
        /// </summary>
        public stHongBaoCodeClientCmd()
        {
            this.gsParam = 40;
            code = null;
            mask = new byte[2];
        }
        /// <summary>
        /// Body of 4 + 32 + 2 = 38 bytes: the packet id, the code as a 32-byte field and the two
        /// mask bytes.
        /// </summary>
        public override void Pack()
        {
            base.Pack();
            CUtility.uintToBytesList(this.hongBaoID, this.mData);
            CUtility.stringToBytesList(this.code, this.mData, 32);
            mData.Add(mask[0]);
            mData.Add(mask[1]);
        }
    };

    /// <summary>
    /// Used both to request a notice task and to receive the server's list or result. UnPack also
    /// shows the result in dialogs.
    /// </summary>
    public class stNoticeTaskList : stChatClientCmd
    {
        private byte type; //0 from npc 1 from chat xiuxian
        private uint lastNoticeTaskTime;
        private byte num;
        private ushort[] list;
        /// <summary>
        /// A fresh instance sends type 0 with an empty list, since num is 0 and list stays null.
        /// </summary>
        public stNoticeTaskList()
        {
            this.gsParam = 41;
            type = 0;
            num = 0;
        }

        /// <summary>
        /// Writes type, time, num and then num ushort ids, so list must hold at least num entries
        /// before Pack is called.
        /// </summary>
        public override void Pack()
        {
            base.Pack();
            this.mData.Add(this.type);
            CUtility.uintToBytesList(this.lastNoticeTaskTime, this.mData);
            this.mData.Add(num);
            for (int i = 0; i < num; i++)
            {
                CUtility.ushortToBytesList(list[i], mData);
            }
        }

        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            this.type = msg[unpackpos];
            unpackpos++;

            this.lastNoticeTaskTime = CUtility.BytesTouint(msg, ref unpackpos);

            num = msg[unpackpos];
            unpackpos++;

            if (num > 0)
            {
                // Run when the player picks an option. It sends a new single-entry request
                // carrying the chosen task id and then closes the selection dialog, if one was
                // passed in.
                Action<ushort, MakeSelect> action = (id, layer) =>
                {
                    stNoticeTaskList stList = new stNoticeTaskList();
                    stList.num = 1;
                    stList.list = new ushort[stList.num];
                    stList.list[0] = id;

                    NetClient.ClientSendCommand(stList);
                    if (layer != null)
                    {
                        layer.DestroySelf();
                    }
                };
                // The server time in seconds becomes a DateTime. The title then shows the task
                // count with a Chinese hour-minute pattern and an English HH:mm pattern.
                DateTime dt = CGameTime.GetDateTimeBySecond(lastNoticeTaskTime);
                MakeSelect sel = UIBase.CreateMakeSelect(string.Format("当前布告任务数量：{0}，发布时间：{1}", num, dt.ToString("H时m分")), string.Format("Notice Task count: {0}, Notice Time: {1}", num, dt.ToString("HH:mm")), 1);
                // Task ids follow num directly in msg, so they are read while the options are
                // built. Because id is declared inside the loop, each option's callback captures
                // its own id rather than the last one.
                for (int i = 0; i < num; i++)
                {
                    ushort id = CUtility.BytesToUshort(msg, ref unpackpos);
                    // Looks up the quest name and the notice cost, award and time limit for each
                    // id from the client tables.
                    string name = CTableManagerSys.GetQuestElement(id).mName;
                    NoticeBase nb = CTableManagerSys.GetNotice(id);
                    sel.AddOption(string.Format("{0}，{1}，接取消耗{2}通宝，完成奖励{3}灵石，时限{4}分钟，点击接取", i + 1, name, nb.cost, nb.award, nb.time), string.Format("{0},{1}, take cost {2} currency, award {3} ingot,time limit :{4} minutes. Click to take this task", i + 1, name, nb.cost, nb.award, nb.time), () =>
                    {
                        action(id, sel);
                    });
                }
            }
            else if (type == 0)
            {
                // An empty list that arrives with type 0 is shown as type 1, the empty-list
                // message. An empty list with any other type keeps its own result code.
                type = 1;
            }

            string str_zh = null;
            string str_en = null;
            // type is a result code. When tasks were listed with type 0, no case matches and only
            // the selection dialog appears. Codes 2 to 9 report the outcome of taking a task.
            switch (type)
            {
                case 1://布告任务列表为空
                    DateTime dt = CGameTime.GetDateTimeBySecond(lastNoticeTaskTime);
                    str_zh = "布告任务列表为空，上次发布时间：" + dt.ToString("H时m分");
                    str_en = "Notice Tasks list is empty. Last notice Time: " + dt.ToString("HH:mm");
                    break;
                case 2://领取布告任务成功
                    str_zh = string.Format("布告任务领取{0}", CUtility.GetStrSuccess());
                    str_en = string.Format("{0} to take notice task", CUtility.GetStrSuccess());
                    break;
                case 3://领取布告任务失败
                    str_zh = string.Format("布告任务领取{0}", CUtility.GetStrFailed());
                    str_en = string.Format("{0} to take notice task", CUtility.GetStrFailed());
                    break;
                case 4://您已领取过相同任务
                    str_zh = "你已领取过相同任务，请选择其他任务";
                    str_en = "You have taken the same task,choose other task please.";
                    break;
                case 5://次数上限
                    str_zh = "已达今日完成次数上限";
                    str_en = "The maximum number of times completed today has been reached";
                    break;
                case 6://任务已被其他玩家领取
                    str_zh = "布告任务已被其他玩家领取";
                    str_en = "Notice task has been taken by other players";
                    break;
                case 7://消耗的材料不足
                    // The same lack-of-money text is used for both languages.
                    str_zh = CUtility.LackMoneyStr(DefineClientCmd.eMoneyType.eMoneyType_tongBao);
                    str_en = str_zh;
                    break;
                case 8://同时只允许领取一个布告任务
                    str_zh = "同时只能领取一个布告任务";
                    str_en = "you can only take one notice task at the same time.";
                    break;
                case 9:
                    str_zh = "跨服状态不能领取";
                    str_en = "You cannot take the notice task in cross server status";
                    break;
            }
            // A confirmation box opens only when a case above set the Chinese text, so unlisted
            // codes show nothing.
            if (str_zh != null)
            {
                UIBase.CreateMakeSure(str_zh, str_en, null);
            }
        }
    }

    public class stHongBaoCustomClientCmd : stChatClientCmd
    {
        public uint itemID;
        public uint money;
        public byte num;
        public byte channel; //1-share
        public stHongBaoCustomClientCmd()
        {
            this.gsParam = 43;
        }

        /// <summary>
        /// Body of 10 bytes: item id, money, the count byte and the channel byte.
        /// </summary>
        public override void Pack()
        {
            base.Pack();
            CUtility.uintToBytesList(this.itemID, this.mData);
            CUtility.uintToBytesList(this.money, this.mData);
            this.mData.Add(this.num);
            this.mData.Add(channel);
        }
    };
};
