/*
 * Client side of the union protocol: byte sub-command numbers, the message classes that carry
 * them, and the fixed-layout records inside those messages. Command classes derive from
 * stUnionClientCmd, which sets gsCmd to 21, and their constructors set gsParam to one of the
 * constants; stCardClientCmd is the one separate family, using gsCmd 11. Outgoing messages fill
 * public fields and call Pack, which appends the body to mData after base.Pack in wire order.
 * Incoming messages are decoded by UnPack, which reads fields from msg at unpackpos and advances
 * it. Repeated records have their own UnPack(msg, pos) that returns the offset just past the
 * record, so a parent command can chain them in a loop. A few replies skip field decoding and pass
 * the buffer to MyUnionLayer or to protobuf decoding, and the enums near the end name values that
 * some of these byte fields hold.
 */
using dreamland;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The constants below are gsParam sub-command numbers and go on the wire as one byte. They are not
/// contiguous (4, 9 and 14 are absent, for example), so code cannot treat them as a dense range for
/// loops or lookup tables.
/// </summary>
public class UnionClientCmd
{
    public const byte UNION_STATUS_CHECK_CLIENT = 1;
    public const byte CREATE_UNION_CLIENT = 2;
    public const byte SERVER_RETURN_UNION_CREATE_SUCCESS_CLIENT = 3;
    public const byte ALL_UNION_MEMBER_CLIENT = 5;
    public const byte RETURN_UNION_MEMBER_INFO_CLIENT = 6;
    public const byte ADD_MEMBER_TO_UNION_CLIENT = 7;
    public const byte FIRE_MEMBER_FROM_UNION_CLIENT = 8;
    public const byte BROADCAST_MEMBER_INFO_CLIENT = 10;
    public const byte UNION_BASE_INFO_CLIENT = 11;
    public const byte UNIONMEMBER_LEAVE_UNION_CLIENT = 12;
    public const byte VOTELIST_UNION_CLIENT = 13;
    public const byte NOTE_UNION_CLIENT = 15;
    public const byte UNION_MEMBER_POWER_CLIENT = 18;
    public const byte QUESTION_UNION_CITY_INFO_CLIENT = 19;
    public const byte RTN_UNION_SORT_CLIENT = 21;
    public const byte CONTRIBUTE_UNION_CLIENT = 22;
    public const byte REQ_UNION_MONEY_CLIENT = 23;
    public const byte REQUEST_ABJURATION_CITY_CLIENT = 26;
    public const byte REQ_UNION_NAME_CLIENT = 27;
    public const byte RTN_UNION_NAME_CLIENT = 28;
    public const byte REQ_UNION_NAME_LIST_CLIENT = 29;
    public const byte RTN_UNION_NAME_LIST_CLIENT = 30;
    public const byte AUTO_APPLY_ADD_UNION_RET_CLIENT = 32;
    public const byte APPLY_FOR_ADD_UNION_CLIENT = 33;
    public const byte REQ_APPLY_LIST_CLIENT = 34;
    public const byte RTN_APPLY_LIST_CLIENT = 35;
    public const byte REQ_UNION_INFO_LIST_CLIENT = 36;
    public const byte RTN_UNION_INFO_LIST_CLIENT = 37;
    public const byte DISMISS_UNION_CLIENT = 38;
    public const byte REQ_UNION_INFO_UNIQUE_CLIENT = 39;
    public const byte RTN_UNION_INOF_UNIQUE_CLIENT = 40;
    public const byte SET_UNION_AUTOPROSESS_CLIENT = 41;
    public const byte REQ_UNION_CALLMEMEBER_CLIENT = 42;
    public const byte RTN_UNION_CALLMEMBER_CLIENT = 43;
    public const byte ANSWER_UNION_CALLMEMEVER_CLIENT = 44;
    public const byte REQ_UNION_GET_ACTIVE_AWARD_CLIENT = 45;
    public const byte UNION_WORSHIP_CLIENT		 = 46;
    public const byte REQ_CONVERT_ELITE_UNION_CLIENT = 51;
    public const byte SEND_UNION_MAIL_CLIENT = 52;
    public const byte REQ_UNION_ACT_COPY_INFO   = 61;
    public const byte REQ_UNION_LIST_COPY_INFO  = 62;
    public const byte REQ_UNION_COPY_INFO       = 63;
    public const byte REQ_UNION_ITEM_COPY_INFO  = 64;
    public const byte REQ_UNION_ITEM_USER_COPY_INFO = 65;
    public const byte REQ_UNION_ITEM_LOG_COPY_INFO  = 66;
    public const byte REQ_UNION_LOG_COPY_INFO   = 67;
    public const byte REQ_UNION_MY_ITEM_COPY_INFO   = 68;
	public const byte REQ_SET_UNION_BOSS_INFO	= 69;
    public const byte REQ_UP_UNION_LEVEL = 70;
    public const byte FIRE_UNION_MASTER_CLIENT = 13;
    public const byte SET_UNION_OFFLINE_MSG = 71;
    public const byte REQ_UNION_OFFLINE_MSG = 72;
    public const byte REQ_UNION_CDK_LIST = 73;
    public const byte SET_UNION_CDK_TAG = 74;
    public const byte UNION_PET             = 75;
    internal const byte UNION_PET_FIGHT_ATTRIBUTE = 76;//帮会宠物属性查看
    public const byte UNION_CANGKU_UP_SET       = 77;
	public const byte UNION_CANGKU_OBJ      = 78;
    public const byte UNION_CANGKU_LOG      = 79;
    public const byte UNION_CANGKU_CON      = 80;
    public const byte UNION_FORBIDDEN_CHAT  = 81;
    public const byte GET_UNION_INFO        = 82;
    /// <summary>
    /// Members take the default values 0 to 4 in declaration order, so inserting a member in the
    /// middle shifts the number of every member after it.
    /// </summary>
    public enum NotifyTip
    {
        eNotifyNew_mercenary,//佣兵
        eNotifyNew_applyList,//申请加入的列表
        eNotifyNew_pklog,//国家战报
        eNotifyNew_countryApplyList,// 国家招马列表
        eNotifyNew_countryActive,// 国家活动
    }
    /// <summary>
    /// stNotifyNewDataClientCmd uses this as its gsParam, and that class derives from
    /// stCardClientCmd (gsCmd 11), not from the union base. This 11 therefore belongs to a
    /// different command family from UNION_BASE_INFO_CLIENT, which also has the value 11 but sits
    /// under gsCmd 21.
    /// </summary>
    public const byte NOTIFY_NEW_DATA_CLIENT = 11;
    /// <summary>
    /// The two members take the default values 0 and 1.
    /// </summary>
    public enum eQUESTIONCITY
    {
        QUESTION_CITY_HOLD,
        QUESTION_CITY_DARE,
    };

    /// <summary>
    /// Base class for every union message. Its constructor runs before each subclass constructor
    /// body, so a subclass only needs to set gsParam and gsCmd 21 is already in place.
    /// </summary>
    public class stUnionClientCmd : stNullClientCmd
    {
        public stUnionClientCmd()
        {
            gsCmd = 21;
        }
    }

    /// <summary>
    /// Carries only the header. There is no Pack override, so only what base.Pack writes is sent.
    /// </summary>
    public class stUnionStatusCheckClientCmd : stUnionClientCmd
    {
        public stUnionStatusCheckClientCmd()
        {
            gsParam = UNION_STATUS_CHECK_CLIENT;
        }
    }
    /// <summary>
    /// Sends a 33-byte body: the union name in a 32-byte buffer, then the picture id byte.
    /// </summary>
    public class stCreateUnionClientCmd : stUnionClientCmd
    {
        public string UnionName;
        public byte picID;
        public override void Pack()
        {
            base.Pack();
            // StringToTdrBytesDefault writes into a buffer whose size is fixed at 32, so the field
            // is 32 bytes wide for any name length, and picID always lands 32 bytes after the
            // start of the name.
            byte[] bName = new byte[32];
            CUtility.StringToTdrBytesDefault(bName, UnionName);
            CUtility.BytesToBytesList(bName, mData);
            mData.Add(picID);
        }
        public stCreateUnionClientCmd()
        {
            gsParam = CREATE_UNION_CLIENT;
        }
    }
    /// <summary>
    /// The reply body is one result byte, which is stored in ret.
    /// </summary>
    public class stServerReturnUnionCheckClientCmd : stUnionClientCmd
    {
        public byte ret;

        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            // The post-increment reads the byte at unpackpos and then moves the cursor one byte.
            // Single-byte fields are read this way throughout the file.
            ret = msg[unpackpos++];
        }
        public stServerReturnUnionCheckClientCmd()
        {
            gsParam = SERVER_RETURN_UNION_CREATE_SUCCESS_CLIENT;
        }
    }
    /// <summary>
    /// One member record, 64 bytes long: 4-byte id, 32-byte name, status byte, two power bytes,
    /// 2-byte occupation, zhuansheng byte, 2-byte level, then five 4-byte values (two contribution
    /// counters, last offline time, power and join time).
    /// </summary>
    public class stUnionRember
    {
        public uint dwCharID;
        public string memberName;
        public byte byStatus;
        /// <summary>
        /// The array is allocated once per record and UnPack fills it in place. Its length of 2
        /// decides how many power bytes are consumed, so changing the length shifts every field
        /// after it.
        /// </summary>
        public byte[] byPower = new byte[2];
        public ushort occupation;
        public byte zhuansheng;
        public ushort level;
        public uint curContribute;
        public uint contribute;
        public uint lastOfflineTime;
        public uint power;
        public uint joinUnionTime;

        /// <summary>
        /// Works on a local cursor and returns the offset just past the record, so callers must
        /// store the result as their new position. For example, a record starting at pos 10 returns
        /// 74.
        /// </summary>
        public int UnPack(byte[] msg, int pos)
        {
            int p = pos;
            dwCharID = CUtility.BytesTouint(msg, p);
            p += 4;
            // This BytesToString overload takes the position by value, so the cursor is moved by
            // hand afterwards by the same 32 bytes it read.
            memberName = CUtility.BytesToString(msg, p, 32);
            p += 32;
            byStatus = msg[p++];
            for(int i = 0; i < byPower.Length; ++i)
            {
                byPower[i] = msg[p++];
            }
            occupation = CUtility.BytesToUshort(msg, p);
            p += 2;
            zhuansheng = msg[p++];
            level = CUtility.BytesToUshort(msg, p);
            p += 2;
            curContribute = CUtility.BytesTouint(msg, p);
            p += 4;
            contribute = CUtility.BytesTouint(msg, p);
            p += 4;
            lastOfflineTime = CUtility.BytesTouint(msg, p);
            p += 4;
            power = CUtility.BytesTouint(msg, p);
            p += 4;
            joinUnionTime = CUtility.BytesTouint(msg, p);
            p += 4;
            return p;
        }
    }
    /// <summary>
    /// Used in both directions. As a request, Pack sends only the ushort size, which the
    /// constructor leaves at 0. As a reply, UnPack rebuilds memberList from the count that follows
    /// the header.
    /// </summary>
    public class stAllUnionMemberClientCmd : stUnionClientCmd
    {
        public ushort size;
        public stUnionRember[] memberList;
        public stAllUnionMemberClientCmd()
        {
            gsParam = ALL_UNION_MEMBER_CLIENT;
            size = 0;
        }
        public override void Pack()
        {
            base.Pack();
            CUtility.ushortToBytesList(size, mData);
        }

        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            // The count is read before the array is allocated, so memberList.Length equals size.
            // For example, a size of 3 uses 2 + 3 × 64 = 194 bytes after the point where
            // base.UnPack leaves unpackpos, and a size of 0 gives an empty array.
            size = CUtility.BytesToUshort(msg, unpackpos);
            unpackpos += 2;
            memberList = new stUnionRember[size];
            for(int i = 0; i < size; i++)
            {
                memberList[i] = new stUnionRember();
                // Each record returns its end offset, which becomes the starting point of the next
                // record.
                unpackpos = memberList[i].UnPack(msg, unpackpos);
            }
        }
    }
    /// <summary>
    /// The reply body is two power bytes.
    /// </summary>
    public class stReturnUnionMemberInfoClientCmd : stUnionClientCmd
    {
        public byte[] byPower = new byte[2];
        public stReturnUnionMemberInfoClientCmd()
        {
            gsParam = RETURN_UNION_MEMBER_INFO_CLIENT;
        }

        /// <summary>
        /// UnPack writes into the byPower array created by the constructor rather than a new array,
        /// so any reader that kept a reference to the array sees the new bytes after each decode.
        /// </summary>
        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            for(int i = 0; i < byPower.Length; ++i)
            {
                byPower[i] = msg[unpackpos++];
            }
        }
    }
    /// <summary>
    /// Pack and UnPack share one 69-byte layout: 32-byte member name, 4-byte member id, 32-byte
    /// union name and the state byte. Because both use the same order, the same class can be sent
    /// and received.
    /// </summary>
    public class stAddMemberToUnionClientCmd : stUnionClientCmd
    {
        public string memberName;
        public uint memberID;
        public string unionName;
        public byte byState;
        public stAddMemberToUnionClientCmd()
        {
            gsParam = ADD_MEMBER_TO_UNION_CLIENT;
            memberID = 0;
        }
        public override void Pack()
        {
            base.Pack();
            // Each name gets its own zero-initialised 32-byte buffer, so a short name leaves the
            // rest of its 32 bytes as zeros and the fields after it stay at fixed offsets.
            byte[] bMember = new byte[32];
            CUtility.StringToTdrBytesDefault(bMember, memberName);
            CUtility.BytesToBytesList(bMember, mData);
            CUtility.uintToBytesList(memberID, mData);
            byte[] bUnion = new byte[32];
            CUtility.StringToTdrBytesDefault(bUnion, unionName);
            CUtility.BytesToBytesList(bUnion, mData);
            mData.Add(byState);
        }

        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            //membername
            memberName = CUtility.BytesToString(msg, unpackpos, 32);
            unpackpos += 32;
            //membeid
            memberID = CUtility.BytesTouint(msg, unpackpos);
            unpackpos += 4;
            //unionname
            unionName = CUtility.BytesToString(msg, unpackpos, 32);
            unpackpos += 32;
            //state
            byState = msg[unpackpos++];
        }
    }
    /// <summary>
    /// The body is the 4-byte character id of the member to remove.
    /// </summary>
    public class stFireMemberFromUnionClientCmd : stUnionClientCmd
    {
        public uint dwCharID;
        public stFireMemberFromUnionClientCmd()
        {
            gsParam = FIRE_MEMBER_FROM_UNION_CLIENT;
        }
        public override void Pack()
        {
            base.Pack();
            CUtility.uintToBytesList(dwCharID, mData);
        }
    }
    /// <summary>
    /// Decodes one 64-byte stUnionRember record, starting where base.UnPack leaves unpackpos, into
    /// a newly created memberinfo.
    /// </summary>
    public class stBroadcastMemberInfoClientCmd : stUnionClientCmd
    {
        public stUnionRember memberinfo;
        public stBroadcastMemberInfoClientCmd()
        {
            gsParam = BROADCAST_MEMBER_INFO_CLIENT;
        }

        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            memberinfo = new stUnionRember();
            memberinfo.UnPack(msg, unpackpos);
        }
    }
    /// <summary>
    /// Holder for the values decoded by stUnionBaseInfoClientCmd.UnPack. Copy lets another instance
    /// take over a decoded snapshot.
    /// </summary>
    public class UnionBaseInfo
    {
        public uint unionID;
        public string unionName;
        public string master;
        //union grade
        public byte dwlevel;
        public byte qingLongLevel;
        public byte baiHuLevel;
        public byte zhuQueLevel;
        public byte xuanWuLevel;
        public string dwNote;
        public uint dwLeaderMaxNum;
        public uint dwMaxMember;
        public uint dwMoney;
        public uint dwDailyMoney;
        public uint dwDailyMaxMoney;
        public string xuanyan;
        public bool isEliteUnion;
        public ulong forbidden_time;

        /// <summary>
        /// Assigns every field from info, one by one. Strings are shared by reference, and because
        /// .NET strings are immutable a later change on one object cannot show through on the
        /// other. A field added to the class must also be added here, or Copy leaves that field
        /// unchanged. A null info throws NullReferenceException on the first read.
        /// </summary>
        public void Copy(UnionBaseInfo info)
        {
            unionID = info.unionID;
            unionName = info.unionName;
            master = info.master;
            dwlevel = info.dwlevel;
            qingLongLevel = info.qingLongLevel;
            baiHuLevel = info.baiHuLevel;
            zhuQueLevel = info.zhuQueLevel;
            xuanWuLevel = info.xuanWuLevel;
            dwNote = info.dwNote;
            dwLeaderMaxNum = info.dwLeaderMaxNum;
            dwMaxMember = info.dwMaxMember;
            dwMoney = info.dwMoney;
            dwDailyMoney = info.dwDailyMoney;
            dwDailyMaxMoney = info.dwDailyMaxMoney;
            xuanyan = info.xuanyan;
            isEliteUnion = info.isEliteUnion;
            forbidden_time = info.forbidden_time;
        }
    }
    public class stUnionBaseInfoClientCmd : stUnionClientCmd
    {
        /// <summary>
        /// Allocated once with the command. Each UnPack overwrites this same object instead of
        /// creating a new one.
        /// </summary>
        public UnionBaseInfo info = new UnionBaseInfo();

        public stUnionBaseInfoClientCmd()
        {
            gsParam = UNION_BASE_INFO_CLIENT;
        }

        /// <summary>
        /// The fixed-width part is 4 + 32 + 32 + 5 level bytes + 255 note + 5 × 4 = 348 bytes. It
        /// is followed by the 90-byte declaration, a bool and an 8-byte ulong, which are read with
        /// the ref overloads.
        /// </summary>
        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            info.unionID = CUtility.BytesTouint(msg, unpackpos);
            unpackpos += 4;
            info.unionName = CUtility.BytesToString(msg, unpackpos, 32);
            unpackpos += 32;
            info.master = CUtility.BytesToString(msg, unpackpos, 32);
            unpackpos += 32;
            // These five level bytes must stay in this order: the union level, then the four
            // building levels.
            info.dwlevel = msg[unpackpos];
            unpackpos++;
            info.qingLongLevel = msg[unpackpos];
            unpackpos++;
            info.baiHuLevel = msg[unpackpos];
            unpackpos++;
            info.zhuQueLevel = msg[unpackpos];
            unpackpos++;
            info.xuanWuLevel = msg[unpackpos];
            unpackpos++;
            // The note field is 255 bytes wide, the same width stNoteUnionClientCmd uses when its
            // type is 0.
            info.dwNote = CUtility.BytesToString(msg, unpackpos, 255);
            unpackpos += 255;
            info.dwLeaderMaxNum = CUtility.BytesTouint(msg, unpackpos);
            unpackpos += 4;
            info.dwMaxMember = CUtility.BytesTouint(msg, unpackpos);
            unpackpos += 4;
            info.dwMoney = CUtility.BytesTouint(msg, unpackpos);
            unpackpos += 4;
            info.dwDailyMoney = CUtility.BytesTouint(msg, unpackpos);
            unpackpos += 4;
            info.dwDailyMaxMoney = CUtility.BytesTouint(msg, unpackpos);
            unpackpos += 4;
            // From here on the position is passed by ref so that each callee can move it. No
            // manual += follows, unlike the lines above.
            info.xuanyan = CUtility.BytesToString(msg, ref unpackpos, 90);
            // A null or empty declaration is replaced with "无", so the display never shows a
            // blank. stUnionInfoApply does the same for its note.
            if (string.IsNullOrEmpty(info.xuanyan))
            {
                info.xuanyan = "无";
            }
            info.isEliteUnion = CUtility.BytesToBool(msg, ref unpackpos);
            info.forbidden_time = CUtility.BytesToULong(msg, ref unpackpos);
        }
    }

    /// <summary>
    /// Carries only the header and sends no body.
    /// </summary>
    public class stUnionMemberLeaveClientCmd : stUnionClientCmd
    {
        public stUnionMemberLeaveClientCmd()
        {
            gsParam = UNIONMEMBER_LEAVE_UNION_CLIENT;
        }
    }
    /// <summary>
    /// Plain data holder. It has no UnPack method, so nothing in this class fills it from bytes.
    /// </summary>
    public class stUnionVoteRecord
    {
        public string unionName;
        public string master;
        public ushort wdVoteNumber;
        public string note;
    }
    /// <summary>
    /// Declares fields but has no Pack or UnPack override, so only what the base class handles is
    /// sent or read.
    /// </summary>
    public class stVoteListUnionClientCmd : stUnionClientCmd
    {
        public string unionName;
        public uint dwSize;
        public byte flag;
        public stUnionVoteRecord[] data;

        public stVoteListUnionClientCmd()
        {
            gsParam = VOTELIST_UNION_CLIENT;
        }
    }
    /// <summary>
    /// type picks which text is carried. Note_UnionType below names 0 as the notice and 1 as the
    /// declaration.
    /// </summary>
    public class stNoteUnionClientCmd : stUnionClientCmd
    {
        public byte type;
        public string noteBuf;

        public stNoteUnionClientCmd()
        {
            gsParam = NOTE_UNION_CLIENT;
        }

        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            type = msg[unpackpos];
            unpackpos++;
            // The width depends on type. Type 0 reads 255 bytes and any other value reads 90. For
            // example, type 1 moves unpackpos 91 bytes in total, counting the type byte itself.
            if (type == 0)
            {
                noteBuf = CUtility.BytesToString(msg, unpackpos, 255);
                unpackpos += 255;
            }
            else
            {
                noteBuf = CUtility.BytesToString(msg, unpackpos, 90);
                unpackpos += 90;
            }
        }
        public override void Pack()
        {
            base.Pack();
            mData.Add(type);
            // Pack writes a 255-byte buffer for every type value, so a request body is 256 bytes,
            // including the type byte.
            byte[] buf = new byte[255];
            CUtility.StringToTdrBytesDefault(buf, noteBuf);
            CUtility.BytesToBytesList(buf, mData);
        }
    }
    /// <summary>
    /// The body is 6 bytes: the target user id, one power byte and byType.
    /// </summary>
    public class stUnionMemberPowerClientCmd : stUnionClientCmd
    {
        public uint dwUserID;
        public byte byPower;
        public byte byType;
        public stUnionMemberPowerClientCmd()
        {
            gsParam = UNION_MEMBER_POWER_CLIENT;
        }
        public override void Pack()
        {
            base.Pack();
            CUtility.uintToBytesList(dwUserID, mData);
            mData.Add(byPower);
            mData.Add(byType);
        }
    }
    /// <summary>
    /// The members take the default values 0, 1 and 2 in order.
    /// </summary>
    public enum eUNIONMEMBER_POWER
    {
        QUESTION_UNION_MEMBER_POWER,     //查看帮会成员权限
        RESPOND_UNION_MEMBER_POWER,      //接受帮会成员查看的权限数据
        SET_UNION_MEMBER_POWER,          //设定帮会成员权限
    };

    /// <summary>
    /// The values are given explicitly from 0 to 6, so reordering the lines does not change them.
    /// </summary>
    public enum UNIONPOWER
    {
        CHANGE_ALIAS = 0,
        ADD_MEMBER = 1,                  //邀请成员入帮
        FIRE_MEMBER = 2,                 //开除成员
        NOTIFY = 3,                      //修改自己及他人个人宣言
        OPEN_COPY = 4,                   //手动开启副本
        APPLYDEAL = 5,
        UpGradeBuild = 6,                 //升级帮会建筑
    }
    public class stQuestionUnionCityInfoClientCmd : stUnionClientCmd
    {
        byte byType;

        stQuestionUnionCityInfoClientCmd()
        {
            gsParam = QUESTION_UNION_CITY_INFO_CLIENT;
        }
    }
    /// <summary>
    /// One ranking record of 73 bytes: two 32-byte names, one level byte, then the total grade and
    /// the country id as 4-byte values.
    /// </summary>
    public class stUnionSortInfo
    {
        public string unionName;
        public string unionMaster;
        public byte wdLevel;
        public uint dwTotalGrade;
        public uint dwCountryID;
        /// <summary>
        /// Same pattern as the other records: a local cursor, and the return value is the offset
        /// just past the 73 bytes.
        /// </summary>
        public int UnPack(byte[] msg, int pos)
        {
            int p = pos;
            unionName = CUtility.BytesToString(msg, p, 32);
            p += 32;
            unionMaster = CUtility.BytesToString(msg, p, 32);
            p += 32;
            wdLevel = msg[p];
            p += 1;
            dwTotalGrade = CUtility.BytesTouint(msg, p);
            p += 4;
            dwCountryID = CUtility.BytesTouint(msg, p);
            p += 4;
            return p;
        }
    }
    /// <summary>
    /// The header is byType, num and totalNum, 9 bytes in total. After the header come the 73-byte
    /// ranking records.
    /// </summary>
    public class stRtnUnionSortClientCmd : stUnionClientCmd
    {
        public byte byType;
        public uint num;
        public uint totalNum;
        public stUnionSortInfo[] data;
        public stRtnUnionSortClientCmd()
        {
            gsParam = RTN_UNION_SORT_CLIENT;
            num = 0;
        }
        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            byType = msg[unpackpos];
            unpackpos++;
            num = CUtility.BytesTouint(msg, unpackpos);
            unpackpos += 4;
            totalNum = CUtility.BytesTouint(msg, unpackpos);
            unpackpos += 4;
            // The array is sized from totalNum, not num, and the loop reads that many records. num
            // is only stored. A totalNum of 0 leaves an empty array.
            data = new stUnionSortInfo[totalNum];
            for (uint i = 0; i < totalNum; i++)
            {
                data[i] = new stUnionSortInfo();
                unpackpos = data[i].UnPack(msg, unpackpos);
            }
        }
    }
    public class stContributeUnionClientCmd : stUnionClientCmd
    {
        public uint dwMoney;
        stContributeUnionClientCmd()
        {
            gsParam = CONTRIBUTE_UNION_CLIENT;
        }
    }
    public class stReqUnionMoneyClientCmd : stUnionClientCmd
    {
        stReqUnionMoneyClientCmd()
        {
            gsParam = REQ_UNION_MONEY_CLIENT;
        }
    }
    public class stUnionRecord
    {
        public string unionName;
        public string master;
        public string note;
        public byte picID;
    }
    public class stRequestAbjurationCityClientCmd : stUnionClientCmd
    {
        stRequestAbjurationCityClientCmd()
        {
            gsParam = REQUEST_ABJURATION_CITY_CLIENT;
        }
    }
    /// <summary>
    /// The body is the 4-byte union id. The constructor sets it to 0.
    /// </summary>
    public class stReqUnionNameClientCmd : stUnionClientCmd
    {
        public uint dwUnionID;
        public stReqUnionNameClientCmd()
        {
            gsParam = REQ_UNION_NAME_CLIENT;
            dwUnionID = 0;
        }

        public override void Pack()
        {
            base.Pack();
            CUtility.uintToBytesList(dwUnionID, mData);
        }
    }
    /// <summary>
    /// The reply is 36 bytes: the union id, then a 32-byte name.
    /// </summary>
    public class stRtnUnionNameClientCmd : stUnionClientCmd
    {
        public uint dwUnionID;
        public string name;
        public stRtnUnionNameClientCmd()
        {
            gsParam = RTN_UNION_NAME_CLIENT;
            dwUnionID = 0;
        }

        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            dwUnionID = CUtility.BytesTouint(msg, unpackpos);
            unpackpos += 4;
            name = CUtility.BytesToString(msg, unpackpos, 32);
            unpackpos += 32;
        }
    }
    /// <summary>
    /// num is private and set only inside Pack, so callers control the count only through the
    /// length of dwUnionID.
    /// </summary>
    public class stReqUnionNameListClientCmd : stUnionClientCmd
    {
        byte num;
        public uint[] dwUnionID;
        public stReqUnionNameListClientCmd()
        {
            gsParam = REQ_UNION_NAME_LIST_CLIENT;
            num = 0;
        }

        public override void Pack()
        {
            base.Pack();
            // If no id array is set, Pack returns right after base.Pack and sends no count byte at
            // all, which differs from sending a zero count.
            if (dwUnionID == null) return;
            // The count byte holds values from 0 to 255. A longer array wraps when cast to byte
            // (300 ids give a count of 44), while the loop below still appends every id.
            num = (byte)dwUnionID.Length;
            mData.Add(num);
            for (int i = 0; i < dwUnionID.Length; i++)
            {
                CUtility.uintToBytesList(dwUnionID[i],mData);
            }
        }
    }
    /// <summary>
    /// The reply is a count byte followed by num entries of 36 bytes each: a 4-byte id, then a
    /// 32-byte name.
    /// </summary>
    public class stRtnUnionNameListClientCmd : stUnionClientCmd
    {
        public class unionlist
        {
            public uint dwUnionID;
            public string name;
        }
        public byte num;
        public unionlist[] list;
        public stRtnUnionNameListClientCmd()
        {
            gsParam = RTN_UNION_NAME_LIST_CLIENT;
            num = 0;
        }

        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            num = msg[unpackpos];
            unpackpos += 1;
            list = new unionlist[num];
            // A byte loop counter is enough here because num is itself a byte, so i never has to
            // go past 255.
            for (byte i = 0; i < num; i++)
            {
                list[i] = new unionlist();
                list[i].dwUnionID = CUtility.BytesTouint(msg, unpackpos);
                unpackpos += 4;
                list[i].name = CUtility.BytesToString(msg, unpackpos, 32);
                unpackpos += 32;
            }
        }
    }
    /// <summary>
    /// Values 0 to 2 in order. stSetUnionAutoprocessClientCmd starts with NOPROCESS, which is 0.
    /// </summary>
    public enum eUNIONDO
    {
        NOPROCESS,		//不做处理
        ATUOACCEPT,     //自动接受
        AUTOREFUCE,	    //自动拒绝
    };
    /// <summary>
    /// The reply body holds a fixed number of union ids rather than a count followed by entries.
    /// </summary>
    public class stAutoApplyAddUnionRetClientCmd : stUnionClientCmd
    {
        public uint[] unionIDList;
        public stAutoApplyAddUnionRetClientCmd() 
        {
            gsParam = AUTO_APPLY_ADD_UNION_RET_CLIENT;
            // The length set here decides how many uints UnPack reads: ten, which is 40 bytes,
            // unless the public array is replaced with one of another length.
            unionIDList = new uint[10];
        }

        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            for (int i = 0; i < unionIDList.Length; i++)
            {
                // The ref overload moves unpackpos past each id, so the loop needs no manual
                // advance.
                unionIDList[i] = CUtility.BytesTouint(msg, ref unpackpos);
            }
        }
    }
    /// <summary>
    /// Pack and UnPack share one 50-byte layout: 32-byte name, union id, character id, 2-byte
    /// occupation, zhuansheng byte, level byte, 4-byte apply time, status byte and directAdd byte.
    /// </summary>
    public class stApplyForAddUnionClientCmd : stUnionClientCmd
    {
        public string pName;
        public uint dwUnionID;
        public uint dwCharID;
        public ushort wdOccupation;
        public byte zhuansheng;
        public byte level;
        public uint dwApplyTime;
        public byte status;
        public byte directAdd;
        /// <summary>
        /// zhuansheng, status and directAdd are not set here and keep their default value of 0
        /// until a caller sets them.
        /// </summary>
        public stApplyForAddUnionClientCmd()
        {
            gsParam = APPLY_FOR_ADD_UNION_CLIENT;
            dwUnionID = 0;
            dwCharID = 0;
            wdOccupation = 0;
            level = 0;
            dwApplyTime = 0;
        }
        public override void Pack()
        {
            base.Pack();
            byte[] bpName = new byte[32];
            CUtility.StringToTdrBytesDefault(bpName, pName);
            CUtility.BytesToBytesList(bpName,mData);
            CUtility.uintToBytesList(dwUnionID,mData);
            CUtility.uintToBytesList(dwCharID,mData);
            CUtility.ushortToBytesList(wdOccupation,mData);
            mData.Add(zhuansheng);
            mData.Add(level);
            CUtility.uintToBytesList(dwApplyTime, mData);
            mData.Add(status);
            mData.Add(directAdd);
        }

        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            pName = CUtility.BytesToString(msg, unpackpos, 32);
            unpackpos += 32;
            dwUnionID = CUtility.BytesTouint(msg, unpackpos);
            unpackpos += 4;
            dwCharID = CUtility.BytesTouint(msg, unpackpos);
            unpackpos += 4;
            wdOccupation = CUtility.BytesToUshort(msg, unpackpos);
            unpackpos += 2;
            zhuansheng = msg[unpackpos];
            unpackpos += 1;
            level = msg[unpackpos];
            unpackpos += 1;
            dwApplyTime = CUtility.BytesTouint(msg, unpackpos);
            unpackpos += 4;
            status = msg[unpackpos];
            unpackpos += 1;
            directAdd = msg[unpackpos];
            unpackpos += 1;
        }
    }
    /// <summary>
    /// Carries only the header. The list comes back in stRtnApplyListClientCmd.
    /// </summary>
    public class stReqApplyListClientCmd : stUnionClientCmd
    {
        public stReqApplyListClientCmd()
        {
            gsParam = REQ_APPLY_LIST_CLIENT;
        }
    }
    /// <summary>
    /// One applicant record of 48 bytes: 32-byte name, 4-byte id, 2-byte occupation, zhuansheng
    /// byte, level byte, then the apply time and the power as 4-byte values.
    /// </summary>
    public class stUnionApplicant
    {
        public string pName;
        public uint dwCharID;
        public ushort wdOccupation;
        public byte zhuansheng;
        public byte level;
        public uint dwApplyTime;
        public uint dwPower;
        public int UnPack(byte[] msg, int pos)
        {
            int p = pos;
            pName = CUtility.BytesToString(msg, p, 32);
            p += 32;
            dwCharID = CUtility.BytesTouint(msg, p);
            p += 4;
            wdOccupation = CUtility.BytesToUshort(msg, p);
            p += 2;
            zhuansheng = msg[p];
            p += 1;
            level = msg[p];
            p += 1;
            dwApplyTime = CUtility.BytesTouint(msg, p);
            p += 4;
            dwPower = CUtility.BytesTouint(msg, p);
            p += 4;
            return p;
        }
    }
    /// <summary>
    /// The reply is a count byte followed by num applicant records. For example, num 2 reads 1 + 96
    /// bytes after the header.
    /// </summary>
    public class stRtnApplyListClientCmd : stUnionClientCmd
    {
        public byte num;
        public stUnionApplicant[] list;
        public stRtnApplyListClientCmd()
        {
            gsParam = RTN_APPLY_LIST_CLIENT;
            num = 0;
        }
 
        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            num = msg[unpackpos];
            unpackpos += 1;
            list = new stUnionApplicant[num];
            for (byte i = 0; i < num; i++)
            {
                list[i] = new stUnionApplicant();
                unpackpos = list[i].UnPack(msg, unpackpos);
            }
        }
    }
    /// <summary>
    /// CLEAR_FOR_APPLY is an alias of DELETE_ALL_APPLY, and both equal 5. A C# switch therefore
    /// cannot have separate case labels for the two; that would be a duplicate-case compile error.
    /// </summary>
    public enum applyState
    {
        REQUEST_FOR_APPLY,		//已经申请
        DEAL_FOR_APPLY,			//已经回复
        ACCEPT_FOR_APPLY,		//接受申请
        REFUSE_FOR_APPLY,		//拒绝申请
        AUTO_APPLY,				//自动申请
        DELETE_ALL_APPLY,		//清除所有申请
        CLEAR_FOR_APPLY = DELETE_ALL_APPLY,	//清空申请列表
    };
    /// <summary>
    /// One union summary of 168 bytes: id, two 32-byte names, level byte, member count, member
    /// limit, a 90-byte note, and the applied byte.
    /// </summary>
    public class stUnionInfoApply
    {
        public uint dwUnionID;
        public string unionName;
        public string masterName;
        public byte level;
        public uint memberNum;
        public uint dwMaxMember;
        public string dwNote;
        public byte applied;
        public int UnPack(byte[] msg, int pos)
        {
            int p = pos;
            dwUnionID = CUtility.BytesTouint(msg, p);
            p += 4;
            unionName = CUtility.BytesToString(msg, p, 32);
            p += 32;
            masterName = CUtility.BytesToString(msg, p, 32);
            p += 32;
            level = msg[p];
            p += 1;
            memberNum = CUtility.BytesTouint(msg, p);
            p += 4;
            dwMaxMember = CUtility.BytesTouint(msg, p);
            p += 4;
            dwNote = CUtility.BytesToString(msg, p, 90);
            p += 90;
            // "无" replaces a null or empty note. The cursor has already moved past the 90 bytes,
            // so the replacement does not change how the rest is parsed.
            if (string.IsNullOrEmpty(dwNote))
            {
                dwNote = "无";
            }
            applied = msg[p];
            p += 1;
            return p;
        }

        /// <summary>
        /// Copies all eight fields from another instance. A field added to the class must also be
        /// copied here, or this method leaves it unchanged.
        /// </summary>
        public void SetData(stUnionInfoApply unionInfoApply)
        {
            dwUnionID = unionInfoApply.dwUnionID;
            unionName = unionInfoApply.unionName;
            masterName = unionInfoApply.masterName;
            memberNum = unionInfoApply.memberNum;
            dwMaxMember = unionInfoApply.dwMaxMember;
            level = unionInfoApply.level;
            dwNote = unionInfoApply.dwNote;
            applied = unionInfoApply.applied;
        }
    }
    /// <summary>
    /// Pack and UnPack mirror each other: page number, then page size, as 4-byte values (8 bytes).
    /// The constructor sets both to 0.
    /// </summary>
    public class stReqUnionInfoListClientCmd : stUnionClientCmd
    {
        public uint dwPage;
        public uint dwPageSize;
        public stReqUnionInfoListClientCmd()
        {
            gsParam = REQ_UNION_INFO_LIST_CLIENT;
            dwPage = 0;
            dwPageSize = 0;
        }
        public override void Pack()
        {
            base.Pack();
            CUtility.uintToBytesList(dwPage,mData);
            CUtility.uintToBytesList(dwPageSize,mData);
        }

        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            dwPage = CUtility.BytesTouint(msg, unpackpos);
            unpackpos += 4;
            dwPageSize = CUtility.BytesTouint(msg, unpackpos);
            unpackpos += 4;
        }
    }
    /// <summary>
    /// The header is the num byte, totalNum and dwPage, 9 bytes in total. For example, num 2 uses 9
    /// + 2 × 168 = 345 bytes. The list length follows num, and totalNum is only stored.
    /// </summary>
    public class stRtnUnionInfoListClientCmd : stUnionClientCmd
    {
        public byte num;
        public uint totalNum;
        public uint dwPage;
        public stUnionInfoApply[] list;
        public stRtnUnionInfoListClientCmd()
        {
            gsParam = RTN_UNION_INFO_LIST_CLIENT;
            num = 0;
            dwPage = 0;
        }

        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            num = msg[unpackpos];
            unpackpos += 1;
            totalNum = CUtility.BytesTouint(msg, unpackpos);
            unpackpos += 4;
            dwPage = CUtility.BytesTouint(msg, unpackpos);
            unpackpos += 4;
            list = new stUnionInfoApply[num];
            for (byte i = 0; i < num; i++)
            {
                list[i] = new stUnionInfoApply();
                unpackpos = list[i].UnPack(msg, unpackpos);
            }
        }
    }
    public class stDismissUnionClientCmd : stUnionClientCmd
    {
        public stDismissUnionClientCmd()
        {
            gsParam = DISMISS_UNION_CLIENT;
        }
    }
    /// <summary>
    /// The body is the union name in a 32-byte buffer.
    /// </summary>
    public class stReqUnionInfoUniqueClientCmd : stUnionClientCmd
    {
        public string unionName;
        public stReqUnionInfoUniqueClientCmd()
        {
            gsParam = REQ_UNION_INFO_UNIQUE_CLIENT;
        }

        public override void Pack()
        {
            base.Pack();
            byte[] bName = new byte[32];
            CUtility.StringToTdrBytesDefault(bName,unionName);
            CUtility.BytesToBytesList(bName,mData);
        }
    }
    /// <summary>
    /// The reply is 82 bytes: id, two 32-byte names, level byte, member count, total grade, member
    /// limit, then the master's level byte.
    /// </summary>
    public class stRtnUnionInfoUniqueClientCmd : stUnionClientCmd
    {
        public uint dwUnionID;
        public string name;
        public string masterName;
        public byte level;
        public uint memberNum;
        public uint dwTotalGrade;
        public uint dwMaxMember;
        public byte masterLevel;
        public stRtnUnionInfoUniqueClientCmd()
        {
            gsParam = RTN_UNION_INOF_UNIQUE_CLIENT;
            dwUnionID = 0;
            level = 0;
            masterLevel = 0;
            memberNum = 0;
            dwTotalGrade = 0;
            dwMaxMember = 0;
        }

        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            dwUnionID = CUtility.BytesTouint(msg, unpackpos);
            unpackpos += 4;
            name = CUtility.BytesToString(msg, unpackpos, 32);
            unpackpos += 32;
            masterName = CUtility.BytesToString(msg, unpackpos, 32);
            unpackpos += 32;
            level = msg[unpackpos];
            unpackpos++;
            memberNum = CUtility.BytesTouint(msg, unpackpos);
            unpackpos += 4;
            dwTotalGrade = CUtility.BytesTouint(msg, unpackpos);
            unpackpos += 4;
            dwMaxMember = CUtility.BytesTouint(msg, unpackpos);
            unpackpos += 4;
            masterLevel = msg[unpackpos];
            unpackpos++;
        }
    }
    /// <summary>
    /// The body is the status byte alone. It starts as eUNIONDO.NOPROCESS (0), so sending it
    /// unchanged asks for no automatic processing.
    /// </summary>
    public class stSetUnionAutoprocessClientCmd : stUnionClientCmd
    {
        public byte status;
        public stSetUnionAutoprocessClientCmd()
        {
            gsParam = SET_UNION_AUTOPROSESS_CLIENT;
            status = (byte)eUNIONDO.NOPROCESS;
        }

        public override void Pack()
        {
            base.Pack();
            mData.Add(status);
        }
    }
	/// <summary>
	/// Carries only the header.
	/// </summary>
	public class stReqUnionCallMemberClientCmd : stUnionClientCmd
	{
		public stReqUnionCallMemberClientCmd()
		{
			gsParam = REQ_UNION_CALLMEMEBER_CLIENT;
		}
	}
	/// <summary>
	/// The reply body is the 4-byte character id.
	/// </summary>
	public class stRtnUnionCallMemberClientCmd : stUnionClientCmd
	{
		public uint dwCharID;
		public stRtnUnionCallMemberClientCmd()
		{
			gsParam = RTN_UNION_CALLMEMBER_CLIENT;
		}

		public override void UnPack(byte[] msg)
		{
			base.UnPack(msg);
			dwCharID = CUtility.BytesTouint(msg, unpackpos);
            unpackpos += 4;
		}
	}
	/// <summary>
	/// The members take the values 0 and 1.
	/// </summary>
	public enum eUNIONFORCALL
	{
        ACCEPT_FOR_CALL,		//接受
        REFUCE_FOR_CALL,		//拒绝
	}
	/// <summary>
	/// The answer is 5 bytes: the 4-byte character id, then the status byte.
	/// </summary>
	public class stAnswerUnionCallMemberClientCmd : stUnionClientCmd
	{
		public uint dwCharID;
        public byte status;
		public stAnswerUnionCallMemberClientCmd()
		{
			gsParam = ANSWER_UNION_CALLMEMEVER_CLIENT;
            // The default is REFUCE_FOR_CALL (1), so an answer sent without setting status
            // declines.
            status = (byte)eUNIONFORCALL.REFUCE_FOR_CALL;
		}

		public override void Pack()
		{
			base.Pack();
			CUtility.uintToBytesList(dwCharID,mData);
			mData.Add(status);
		}

		public override void UnPack(byte[] msg)
		{
			dwCharID = CUtility.BytesTouint(msg, unpackpos);
            unpackpos += 4;
			status = msg[unpackpos];
			unpackpos++;
		}
	}

	/// <summary>
	/// The body is the 4-byte dwType, which starts at 0.
	/// </summary>
	public class stReqUnionGetActiveAwardClientCmd : stUnionClientCmd
	{
		public uint dwType;
		public stReqUnionGetActiveAwardClientCmd()
		{
			gsParam = REQ_UNION_GET_ACTIVE_AWARD_CLIENT;
			dwType = 0;
		}
		public override void Pack()
		{
			base.Pack();
			CUtility.uintToBytesList(dwType,mData);
		}
	}



	/// <summary>
	/// Carries only the header.
	/// </summary>
	public class stReqConvertEliteUnionClientCmd : stUnionClientCmd
	{
		public stReqConvertEliteUnionClientCmd()
		{
			gsParam = REQ_CONVERT_ELITE_UNION_CLIENT;
		}
	}

    /// <summary>
    /// The body is content, written by stringToBytesList with a width argument of 256.
    /// </summary>
    public class stSendUnionMailClientCmd : stUnionClientCmd
    {
        public string content;
        public stSendUnionMailClientCmd()
        {
            gsParam = SEND_UNION_MAIL_CLIENT;
        }

        public override void Pack()
        {
            base.Pack();
            
            CUtility.stringToBytesList(content, mData, 256);
        }
    }

    #region 帮会副本
    /// <summary>
    /// Values 0 to 9 in declaration order. enumUnionCopyAct.eUnionAct_LogQuery is defined from
    /// eActUnionCopy_log, so its value is 8.
    /// </summary>
    public enum eActUnionCopy
    {
        eActUnionCopy_list,     //查看
        eActUnionCopy_info,     //查看
        eActUnionCopy_create,   //创建
        eActUnionCopy_into,     //进入
        eActUnionCopy_iteminfo, //道具信息
        eActUnionCopy_item,     //通用道具信息
        eActUnionCopy_itemuser, //通用道具使用的人数
        eActUnionCopy_itemlog,  //通用道具使用记录
        eActUnionCopy_log,      //帮会记录
        eActUnionCopy_myitem,   //自己的道具信息
    }
    /// <summary>
    /// One chapter entry of 3 bytes: zhangJieID, open and percent.
    /// </summary>
    public class stListCopyInfo
    {
        public byte zhangJieID;
        public byte open;
        public byte percent;

        public int UnPack(byte[] msg, int pos)
        {
            int p = pos;
            zhangJieID = msg[p]; p++;
            open = msg[p]; p++;
            percent = msg[p]; p++;

            return p;
        }
    }
    /// <summary>
    /// One NPC entry of 18 bytes: a 2-byte id, then current and maximum HP as 8-byte values.
    /// </summary>
    public class stUnionNpc
    {
        public ushort npcid;
        public ulong curhp;
        public ulong maxhp;

        public int UnPack(byte[] msg, int pos)
        {
            int p = pos;
            npcid = CUtility.BytesToUshort(msg, p); p += 2;
            curhp = CUtility.BytesToULong(msg, p); p += 8;
            maxhp = CUtility.BytesToULong(msg, p); p += 8;

            return p;
        }
    }
    /// <summary>
    /// One item entry of 10 bytes: 2-byte item id, 2-byte count, paiDuiNum byte, myPos byte, and
    /// the 4-byte nextTime.
    /// </summary>
    public class stUnionItem
    {
        public ushort itemid;
        public ushort curNum;
        public byte paiDuiNum;
        public byte myPos;
        public uint nextTime;
        public int UnPack(byte[] msg, int pos)
        {
            int p = pos;
            itemid = CUtility.BytesToUshort(msg, p); p += 2;
            curNum = CUtility.BytesToUshort(msg, p); p += 2;
            paiDuiNum = msg[p]; p++;
            myPos = msg[p]; p++;
            nextTime = CUtility.BytesTouint(msg, p); p += 4;
            return p;
        }
    }
    /// <summary>
    /// One user entry of 38 bytes: 4-byte id, 2-byte level, then a 32-byte name.
    /// </summary>
    public class stUnionItemUser
    {
        public uint id;
        public ushort level;
        public string name;
        public int UnPack(byte[] msg, int pos)
        {
            int p = pos;
            id = CUtility.BytesTouint(msg, p); p += 4;
            level = CUtility.BytesToUshort(msg, p); p += 2;
            name = CUtility.BytesToString(msg, p, 32); p += 32;
            return p;
        }
    }
    /// <summary>
    /// A 24-byte copy-state block: 2-byte id, two 8-byte HP totals, two single bytes and a 4-byte
    /// user id. Pack and UnPack use the same order.
    /// </summary>
    public class stUnionCopy
    {
        public ushort unionCopyID;
        public ulong maxTotalHp;
        public ulong curTotalHp;
        public byte curTimes;
        public byte curStep;
        public uint curFightUser;

        /// <summary>
        /// Writes into the list the caller passes in rather than into a list of its own, so the
        /// block can be embedded in another message's mData.
        /// </summary>
        public void Pack(List<byte> datalist)
        {
            CUtility.ushortToBytesList(unionCopyID, datalist);
            CUtility.ulongToBytesList(maxTotalHp, datalist);
            CUtility.ulongToBytesList(curTotalHp, datalist);
            datalist.Add(curTimes);
            datalist.Add(curStep);
            CUtility.uintToBytesList(curFightUser, datalist);
        }

        public int UnPack(byte[] msg, int pos)
        {
            int p = pos;
            unionCopyID = CUtility.BytesToUshort(msg, p); p += 2;
            maxTotalHp = CUtility.BytesToULong(msg, p); p += 8;
            curTotalHp = CUtility.BytesToULong(msg, p); p += 8;
            curTimes = msg[p]; p++;
            curStep = msg[p]; p++;
            curFightUser = CUtility.BytesTouint(msg, p); p += 4;

            return p;
        }
    }
    /// <summary>
    /// One item-log entry of 38 bytes: 2-byte id, 4-byte time, then a 32-byte name.
    /// </summary>
    public class stUnionItemLog
    {
        public ushort id;
        public uint time;
        public string name;
        public int UnPack(byte[] msg, int pos)
        {
            int p = pos;
            id = CUtility.BytesToUshort(msg, p); p += 2;
            time = CUtility.BytesTouint(msg, p); p += 4;
            name = CUtility.BytesToString(msg, p, 32); p += 32;
            return p;
        }
    }
    /// <summary>
    /// One log entry of 42 bytes: 2-byte opt, 4-byte time, 32-byte name, then the 4-byte extraInfo.
    /// </summary>
    public class stUnionLog
    {
        public ushort opt;
        public uint time;
        public string name;
        public uint extraInfo;

        public int UnPack(byte[] msg, int pos)
        {
            int p = pos;
            opt = CUtility.BytesToUshort(msg, p); p += 2;
            time = CUtility.BytesTouint(msg, p); p += 4;
            name = CUtility.BytesToString(msg, p, 32); p += 32;
            extraInfo = CUtility.BytesTouint(msg, p); p += 4;
            return p;
        }
    }

    /// <summary>
    /// Pack and UnPack mirror each other over 10 bytes: union id, act byte, zhangJieID byte, the
    /// copy id and the item as 2-byte values. act takes eActUnionCopy values.
    /// </summary>
    public class stReqUnionActCopyInfoClientCmd : stUnionClientCmd
    {
        public uint dwUnionID;
        public byte act;
        public byte zhangJieID;
        public ushort unionCopyID;
        public ushort item;
        public stReqUnionActCopyInfoClientCmd()
        {
            gsParam = REQ_UNION_ACT_COPY_INFO;
        }

        public override void Pack()
        {
            base.Pack();
            CUtility.uintToBytesList(dwUnionID, mData);
            mData.Add(act);
            mData.Add(zhangJieID);
            CUtility.ushortToBytesList(unionCopyID, mData);
            CUtility.ushortToBytesList(item, mData);
        }
        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            dwUnionID = CUtility.BytesTouint(msg, unpackpos); unpackpos += 4;
            act = msg[unpackpos]; unpackpos++;
            zhangJieID = msg[unpackpos]; unpackpos++;
            unionCopyID = CUtility.BytesToUshort(msg, unpackpos); unpackpos += 2;
            item = CUtility.BytesToUshort(msg, unpackpos); unpackpos += 2;
        }
    }
    //副本列表
    public class stReqUnionListCopyInfoClientCmd : stUnionClientCmd
    {
        /// <summary>
        /// On the request side this count is always packed as 0, and on the reply side it sizes
        /// info.
        /// </summary>
        public ushort num;
        public stListCopyInfo[] info;
        public stReqUnionListCopyInfoClientCmd()
        {
            gsParam = REQ_UNION_LIST_COPY_INFO;
        }

        /// <summary>
        /// The request side resets num to 0 and sends only that 2-byte count, so any info array set
        /// before Pack is not sent.
        /// </summary>
        public override void Pack()
        {
            base.Pack();
            num = 0;
            CUtility.ushortToBytesList(num, mData);
        }

        /// <summary>
        /// The reply is a 2-byte count followed by num entries of 3 bytes each. For example, num 5
        /// reads 2 + 15 bytes.
        /// </summary>
        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            num = CUtility.BytesToUshort(msg, unpackpos); unpackpos += 2;
            info = new stListCopyInfo[num];
            for (int i = 0; i < num; i++)
            {
                info[i] = new stListCopyInfo();
                unpackpos = info[i].UnPack(msg, unpackpos);
            }
        }
    }
    //副本信息
    public class stReqUnionCopyInfoClientCmd : stUnionClientCmd
    {
        public byte zhangJieID;
        public uint startTime;
        public byte percent;

        public ushort num;
        public stUnionNpc[] info;
        /// <summary>
        /// Allocated once with the command. UnPack fills this same object on each decode.
        /// </summary>
        public stUnionCopy copyInfo = new stUnionCopy();
        public stReqUnionCopyInfoClientCmd()
        {
            gsParam = REQ_UNION_COPY_INFO;
        }

        /// <summary>
        /// The request body is zhangJieID, startTime, percent and an NPC count of 0, 8 bytes in
        /// total. copyInfo is not written.
        /// </summary>
        public override void Pack()
        {
            base.Pack();
            mData.Add(zhangJieID);
            CUtility.uintToBytesList(startTime, mData);
            mData.Add(percent);

            num = 0;
            CUtility.ushortToBytesList(num, mData);
        }

        /// <summary>
        /// The reply order is: chapter byte, 4-byte start time, percent byte, the 24-byte copyInfo
        /// block, then the NPC count and num × 18 bytes. For example, 3 NPCs make a body of 1 + 4 +
        /// 1 + 24 + 2 + 54 = 86 bytes.
        /// </summary>
        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            zhangJieID = msg[unpackpos]; unpackpos++;
            startTime = CUtility.BytesTouint(msg, unpackpos); unpackpos += 4;
            percent = msg[unpackpos]; unpackpos++;
            unpackpos = copyInfo.UnPack(msg, unpackpos);

            num = CUtility.BytesToUshort(msg, unpackpos); unpackpos += 2;
            info = new stUnionNpc[num];
            for (int i = 0; i < num; i++)
            {
                info[i] = new stUnionNpc();
                unpackpos = info[i].UnPack(msg, unpackpos);
            }
        }
    }
    //道具信息
    public class stReqUnionItemCopyInfoClientCmd : stUnionClientCmd
    {
        public byte zhangJieID;
        public ushort num;
        public stUnionItem[] info;

        public stReqUnionItemCopyInfoClientCmd()
        {
            gsParam = REQ_UNION_ITEM_COPY_INFO;
        }

        /// <summary>
        /// The request sends the chapter byte and a count of 0, 3 bytes in total.
        /// </summary>
        public override void Pack()
        {
            base.Pack();
            mData.Add(zhangJieID);

            num = 0;
            CUtility.ushortToBytesList(num, mData);
        }

        /// <summary>
        /// The reply is a chapter byte, a 2-byte count, then num items of 10 bytes each. For
        /// example, num 4 reads 1 + 2 + 40 bytes.
        /// </summary>
        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            zhangJieID = msg[unpackpos]; unpackpos++;
            num = CUtility.BytesToUshort(msg, unpackpos); unpackpos += 2;
            info = new stUnionItem[num];
            for (int i = 0; i < num; i++)
            {
                info[i] = new stUnionItem();
                unpackpos = info[i].UnPack(msg, unpackpos);
            }
        }
    }
    //请求使用通用道具的信息
    public class stReqUnionItemUserCopyInfoClientCmd : stUnionClientCmd
    {
        public byte ret;
        public ushort itemID;
        public ushort num;
        public stUnionItemUser[] info;
        public stReqUnionItemUserCopyInfoClientCmd()
        {
            gsParam = REQ_UNION_ITEM_USER_COPY_INFO;
        }

        /// <summary>
        /// The reply is a ret byte, a 2-byte item id, a 2-byte count, then num user entries of 38
        /// bytes each.
        /// </summary>
        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            ret = msg[unpackpos++];
            itemID = CUtility.BytesToUshort(msg, unpackpos); unpackpos += 2;
            num = CUtility.BytesToUshort(msg, unpackpos); unpackpos += 2;
            info = new stUnionItemUser[num];
            for (int i = 0; i < num; i++)
            {
                info[i] = new stUnionItemUser();
                unpackpos = info[i].UnPack(msg, unpackpos);
            }
        }
    }
    //物品使用记录
    public class stReqUnionItemLogCopyInfoClientCmd : stUnionClientCmd
    {
        public byte page;
        public ushort num;
        public stUnionItemLog[] info;
        public stReqUnionItemLogCopyInfoClientCmd()
        {
            gsParam = REQ_UNION_ITEM_LOG_COPY_INFO;
        }

        /// <summary>
        /// The reply is a page byte, a 2-byte count, then num log entries of 38 bytes each.
        /// </summary>
        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            page = msg[unpackpos++];

            num = CUtility.BytesToUshort(msg, unpackpos); unpackpos += 2;
            info = new stUnionItemLog[num];
            for (int i = 0; i < num; i++)
            {
                info[i] = new stUnionItemLog();
                unpackpos = info[i].UnPack(msg, unpackpos);
            }
        }
    }
	//帮会记录
    public class stReqUnionLogCopyInfoClientCmd : stUnionClientCmd
    {
        public UnionLog[] logList;
        public stReqUnionLogCopyInfoClientCmd()
        {
            gsParam = REQ_UNION_LOG_COPY_INFO;
        }
        /// <summary>
        /// Entries are decoded here in the loop rather than by a record class. Each one is: opt
        /// byte, time, two 32-byte names, extraInfo. Every read uses a ref overload, so unpackpos
        /// moves with each call.
        /// </summary>
        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            // The count is a single byte, so there are at most 255 entries, and 0 gives an empty
            // logList.
            var num = CUtility.BytesToByte(msg, ref unpackpos);
            logList = new UnionLog[num];
            for (int i = 0; i < num; ++i)
            {
                logList[i] = new UnionLog();
                logList[i].opt = CUtility.BytesToByte(msg, ref unpackpos);
                // The uint is cast to int, so values above int.MaxValue come out negative unless
                // the build enables overflow checking. The same applies to extraInfo below.
                logList[i].time = (int)CUtility.BytesToUintRef(msg, ref unpackpos);
                logList[i].name = CUtility.BytesToString(msg, ref unpackpos, 32);
                logList[i].name2 = CUtility.BytesToString(msg, ref unpackpos, 32);
                logList[i].extraInfo = (int)CUtility.BytesToUintRef(msg, ref unpackpos);
            }
        }
    }

    //我的道具信息
    public class stReqUnionMyItemCopyInfoClientCmd : stUnionClientCmd
    {
        /// <summary>
        /// Pack and UnPack mirror each other as two 2-byte values, pos and then item. The
        /// constructor sets both to 0.
        /// </summary>
        public ushort pos;
        public ushort item;
        public stReqUnionMyItemCopyInfoClientCmd()
        {
            gsParam = REQ_UNION_MY_ITEM_COPY_INFO;
            pos = item = 0;
        }

        public override void Pack()
        {
            base.Pack();
            CUtility.ushortToBytesList(pos, mData);
            CUtility.ushortToBytesList(item, mData);
        }

        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            pos = CUtility.BytesToUshort(msg, unpackpos); unpackpos += 2;
            item = CUtility.BytesToUshort(msg, unpackpos); unpackpos += 2;
        }
    }
    #endregion

    #region 帮会boss
	/// <summary>
	/// The body is two 2-byte times in both directions.
	/// </summary>
	public class stReqSetUnionBossInfoClientCmd : stUnionClientCmd
	{
        public ushort[] unionBossTime;//当前设置的帮会boss时间（暂时每周2次，每2次的时间相同，如果每次时间不同，则使用数组可以达到目的）
		public stReqSetUnionBossInfoClientCmd()
		{
			gsParam = REQ_SET_UNION_BOSS_INFO;
            unionBossTime = new ushort[2];
		}
		public override void Pack()
		{
			base.Pack();
            // Both loops are bounded by the literal 2 rather than by unionBossTime.Length. A
            // replacement array shorter than two elements makes Pack or UnPack throw
            // IndexOutOfRangeException.
            for (int i=0; i < 2; ++i)
            {
                CUtility.ushortToBytesList(unionBossTime[i], mData);
            }
		}

        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            for (int i = 0; i < 2; ++i)
            {
                unionBossTime[i] = CUtility.BytesToUshort(msg, unpackpos);
                unpackpos += 2;
            }
        }
    }

    private enum eUNIONBOSS
    {
        UNION_BOSS,                             //帮会boss
    }
	#endregion

    #region 帮会升级
    /// <summary>
    /// Numbering starts at 1 for eUnion_base, and eUnion_Max is 6, one past eUnion_xuanwu.
    /// eUFunction is defined from these same members.
    /// </summary>
    public enum eUnionBuild
    {
        eUnion_base = 1,
        eUnion_qinglong,
        eUnion_baihu,
        eUnion_zhuque,
        eUnion_xuanwu,
        eUnion_Max
    }
    /// <summary>
    /// Numbering starts at 1, so 0 has no named member.
    /// </summary>
    public enum eBuildRet
    { 
        eUpUnion_ok = 1,
        eUpUnion_money,
        eUpUnion_level,
        eUpUnion_otherLevel,
        eUpUnion_power,
        eUpUnion_serverlevel,
    }
	/// <summary>
	/// The request sends only the building type byte. The reply carries type, followed by a result
	/// byte stored in ret.
	/// </summary>
	public class stReqUpUnionLevelClientCmd : stUnionClientCmd
	{
        public byte type;
        public byte ret;
        public stReqUpUnionLevelClientCmd()
		{
            gsParam = REQ_UP_UNION_LEVEL;
		}
		public override void Pack()
		{
			base.Pack();
            mData.Add(type);
		}

        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            type = msg[unpackpos++];
            ret = msg[unpackpos++];
        }

        /// <summary>
        /// Passes the stored type byte to the static overload, so both versions produce the same
        /// name.
        /// </summary>
        public string GetName()
        {
            return GetName((uint)type);
        }

        /// <summary>
        /// The UseEnglish flag is read once per call and chooses the English text over the Chinese
        /// one. Types 1 to 5 go through eUnionBuild; for example, 3 selects the eUnion_baihu case.
        /// Type 0, type 6 (eUnion_Max) and any other value reach the default branch and return
        /// null.
        /// </summary>
        public static string GetName(uint type)
        {
            bool useEnglish = GlobalBehaviour.GetInstance.UseEnglish;
            // Casting a uint to an enum never throws in C#, so values with no named member simply
            // reach the default case.
            switch ((eUnionBuild)type)
            { 
                case eUnionBuild.eUnion_base:
                    {
                        if (!useEnglish)
                            return "聚义厅";
                        return "Main Hall";
                    }
                case eUnionBuild.eUnion_qinglong:
                    {
                        if (!useEnglish)
                            return "青龙堂";
                        return "Dragon Shop";
                    }
                case eUnionBuild.eUnion_baihu:
                    {
                        if (!useEnglish)
                            return "白虎堂";
                        return "Tiger Shop";
                    }
                case eUnionBuild.eUnion_zhuque:
                    {
                        if (!useEnglish)
                            return "朱雀堂";
                        return "ZhuQue Shop";
                    }
                case eUnionBuild.eUnion_xuanwu:
                    {
                        if (!useEnglish)
                            return "玄武堂";
                        return "XuanWu Shop";
                    }
                default:
                    return null;
            }
        }
	}
	#endregion

    #region 罢免帮主
    /// <summary>
    /// Carries only the header.
    /// </summary>
    public class stFireUnionMasterClientCmd : stUnionClientCmd
    {
        public stFireUnionMasterClientCmd()
        {
            gsParam = FIRE_UNION_MASTER_CLIENT;
        }
    }
    #endregion
    #region 帮会留言
    /// <summary>
    /// The body is message, written by stringToBytesList with a width argument of 300.
    /// </summary>
    public class stUnionOfflineMsgClientCmd : stUnionClientCmd
    {
        public string message;
        public stUnionOfflineMsgClientCmd()
        {
            gsParam = SET_UNION_OFFLINE_MSG;

        }
        public override void Pack()
        {
            base.Pack();
            CUtility.stringToBytesList(message, mData, 300);
        }
    }

    /// <summary>
    /// nameSize is the byte length used to read message, not a name length.
    /// </summary>
    public class stUnionMsg
    {
        public byte senderPos;
        public uint msgTime;
        public ushort nameSize;
        public string message;
    }
    /// <summary>
    /// The request and reply shapes differ: Pack sends action and msgNum only, while UnPack reads
    /// back a list of messages.
    /// </summary>
    public class stReqUnionOfflineMsgClientCmd : stUnionClientCmd
    {
        public byte action;
        public byte msgNum;
        public stUnionMsg[] message;
        public stReqUnionOfflineMsgClientCmd()
        {
            gsParam = REQ_UNION_OFFLINE_MSG;
            msgNum = 0;
        }

        /// <summary>
        /// Messages vary in length. Each one is a senderPos byte, a 4-byte time, a 2-byte length,
        /// then that many bytes of text, so the entries can only be read in order. For example, a
        /// 10-byte text makes the entry 17 bytes long.
        /// </summary>
        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            action = msg[unpackpos];
            unpackpos++;
            msgNum = msg[unpackpos];
            unpackpos++;
            message = new stUnionMsg[msgNum];
            for (int i = 0; i < msgNum; i++)
            {
                message[i] = new stUnionMsg();
                message[i].senderPos = CUtility.BytesToByte(msg, ref unpackpos);
                message[i].msgTime = CUtility.BytesTouint(msg, ref unpackpos);
                message[i].nameSize = CUtility.BytesToUshort(msg, ref unpackpos);
                // The length just read for this entry is used as the width, so the cursor moves by
                // the text's own size rather than by a fixed width.
                message[i].message = CUtility.BytesToString(msg, ref unpackpos, message[i].nameSize);
            }
        }

        /// <summary>
        /// Sends action 1 and the current msgNum, which is 0 unless a caller changed it. Whatever
        /// action held before is overwritten, and the body is 2 bytes.
        /// </summary>
        public override void Pack()
        {
            base.Pack();
            action = 1;
            mData.Add(action);
            mData.Add(msgNum);
        }
    }
	    
    #endregion

    #region CDK

    /// <summary>
    /// Request fields are type, page, total and num. The reply is not decoded into fields.
    /// </summary>
    public class stReqUnionCdkList : stUnionClientCmd
    {
        public byte type;
        public byte page;
        public ushort total;

        public ushort num;

        public stReqUnionCdkList()
        {
            gsParam = REQ_UNION_CDK_LIST;
        }

        public override void Pack()
        {
            base.Pack();
            // Puts page in the high four bits and type in the low four. For example, page 2 and
            // type 1 give 0x21 (33). The result is stored back into type, so a second Pack ORs
            // onto the already combined value. Pages above 15 lose their upper bits in the byte
            // cast.
            type = (byte)((page << 4) | type);
            mData.Add(type);
            CUtility.ushortToBytesList(total, mData);
            CUtility.ushortToBytesList(num, mData);
        }

        /// <summary>
        /// Decodes no fields itself. If GetUILayer returns a MyUnionLayer, the raw buffer and the
        /// offset after the header go to UpDateKey; otherwise the payload is ignored.
        /// </summary>
        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            MyUnionLayer mul = GlobalBehaviour.GetInstance.GetUILayer<MyUnionLayer>();
            if (mul != null)
                mul.UpDateKey(msg, unpackpos);
        }
    }

    /// <summary>
    /// The request is 33 bytes: key written by stringToBytesList with width 32, then the tag byte.
    /// </summary>
    public class stSetUnionCdkTag : stUnionClientCmd
    {
        public string key;
        public byte tag;

        public stSetUnionCdkTag()
        {
            gsParam = SET_UNION_CDK_TAG;
        }

        public override void Pack()
        {
            base.Pack();
            CUtility.stringToBytesList(key, mData, 32);
            mData.Add(tag);
        }

        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            key = CUtility.BytesToString(msg, ref unpackpos, 32);
            // tag is the last field read, and unpackpos is not advanced after it.
            tag = msg[unpackpos];
            MyUnionLayer mul = GlobalBehaviour.GetInstance.GetUILayer<MyUnionLayer>();
            if (mul != null)
                mul.SetKeyTag(key, tag);
            // When the high four bits of tag are 0xF (tags 0xF0 to 0xFF), a spoken message with
            // the key is played. For example, 0xF2 >> 4 is 0xF and plays it, while 0x12 >> 4 is 1
            // and does not. The UI update above runs for every tag.
            if ((tag >> 4) == 0xf)
            {
                GlobalBehaviour.GetInstance.PlayTts(string.Format("成功使用礼包码{0}", key),
                    string.Format("You used gang gift key {0}", key), null);
            }
        }
    }
    #endregion

    #region 帮会宠物猎户擂台
    /// <summary>
    /// The body is a protobuf-encoded UnionPetList rather than fixed fields.
    /// </summary>
    public class stUnionPetClientCmd : stUnionClientCmd 
    {
        public UnionPetList objProtobuf;

        public stUnionPetClientCmd()
        {
            gsParam = UNION_PET;
        }

        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            // The bytes from unpackpos on are passed to CardKillClientCmd.ProtoBufUnPack.
            // objProtobuf and unpackpos are passed by ref, so the call can replace the object and
            // move the cursor.
            CardKillClientCmd.ProtoBufUnPack(msg, ref unpackpos, ref objProtobuf);
        }
    }
    #endregion

    #region 帮会宠物属性查看
    /// <summary>
    /// Same decoding pattern as stUnionPetClientCmd, but for UnionPetAttribute. The class and its
    /// constructor are internal, so only code in the same assembly can create it.
    /// </summary>
    internal class stUnionPetFightAttributeClientCmd : stUnionClientCmd
    {
        public UnionPetAttribute objProtobuf;

        internal stUnionPetFightAttributeClientCmd()
        {
            gsParam = UNION_PET_FIGHT_ATTRIBUTE;
        }

        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            CardKillClientCmd.ProtoBufUnPack(msg, ref unpackpos, ref objProtobuf);
        }
    }
    #endregion

    #region 帮会仓库
    /// <summary>
    /// Values 0 to 6 in declaration order.
    /// </summary>
    public enum eRequestCangku
    {
        REQUEST_CANGKU_INFO,           //获得仓库信息
        REQUEST_CANGKU_UPGRADE,        //仓库升级
        REQUEST_CANGKU_LIMIT,          //设置提取限额
        REQUEST_CANGKU_STORAGE_TONGBAO,//存取铜钱
        REQUEST_CANGKU_FULI,           //领取福利
        REQUEST_CANGKU_STORAGE_PROP,   //存道具
        REQUEST_CANGKU_TAKE_PROP,      //取道具
    }
    /// <summary>
    /// Pack and UnPack mirror each other over 9 bytes: the type byte, then value1 and value2 as
    /// 4-byte values.
    /// </summary>
    public class stUnionCangKuUpSetClientCmd : stUnionClientCmd
    {
        public byte type;
        public uint value1;
        public uint value2;
        internal stUnionCangKuUpSetClientCmd()
        {
            gsParam = UNION_CANGKU_UP_SET;
        }

        public override void Pack()
        {
            base.Pack();
            mData.Add(type);
            CUtility.uintToBytesList(value1, mData);
            CUtility.uintToBytesList(value2, mData);
        }

        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            type = CUtility.BytesToByte(msg, ref unpackpos);
            value1 = CUtility.BytesTouint(msg, ref unpackpos);
            value2 = CUtility.BytesTouint(msg, ref unpackpos);
        }
    }

    /// <summary>
    /// The request body is a single zero byte. The reply is a count byte followed by count entries
    /// of 8 bytes each (id, then num).
    /// </summary>
    public class stUnionCangKuObjClientCmd : stUnionClientCmd
    {
        public stUnionCangkuCon[] objs;
        internal stUnionCangKuObjClientCmd()
        {
            gsParam = UNION_CANGKU_OBJ;
        }

        public override void Pack()
        {
            base.Pack();
            mData.Add(0);
        }

        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            var num = CUtility.BytesToByte(msg, ref unpackpos);
            // The count byte limits the array to 255 entries, and 0 gives an empty array.
            objs = new stUnionCangkuCon[num];
            for (int i = 0; i < num; ++i)
            {
                objs[i] = new stUnionCangkuCon();
                objs[i].id = CUtility.BytesTouint(msg, ref unpackpos);
                objs[i].num = CUtility.BytesTouint(msg, ref unpackpos);
            }
        }
    }

    /// <summary>
    /// One log entry of 45 bytes when received: 32-byte name, type byte, then id, num and time as
    /// 4-byte values.
    /// </summary>
    public class stUnionCangkuLog
    { 
        public string name;
        public byte type;//0.存铜钱；1.存道具
        public uint id;
        public uint num;
        public uint time;
    }
    /// <summary>
    /// The request body is a single zero byte. The reply is a count byte followed by count 45-byte
    /// log entries, read in the field order of stUnionCangkuLog.
    /// </summary>
    public class stUnionCangKuLogClientCmd : stUnionClientCmd
    {
        public stUnionCangkuLog[] logs;
        internal stUnionCangKuLogClientCmd()
        {
            gsParam = UNION_CANGKU_LOG;
        }

        public override void Pack()
        {
            base.Pack();
            mData.Add(0);
        }

        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            var num = CUtility.BytesToByte(msg, ref unpackpos);
            logs = new stUnionCangkuLog[num];
            for (int i = 0; i < num; ++i)
            {
                logs[i] = new stUnionCangkuLog();
                logs[i].name = CUtility.BytesToString(msg, ref unpackpos, 32);
                logs[i].type = CUtility.BytesToByte(msg, ref unpackpos);
                logs[i].id = CUtility.BytesTouint(msg, ref unpackpos);
                logs[i].num = CUtility.BytesTouint(msg, ref unpackpos);
                logs[i].time = CUtility.BytesTouint(msg, ref unpackpos);
            }
        }
    }

    public class stUnionCangkuCon
    {
        public uint id;//id为0是铜钱
        public uint num;
    }
    /// <summary>
    /// Same wire shape as stUnionCangKuObjClientCmd: a one-byte request body, and a reply with a
    /// count byte followed by 8-byte id/num pairs.
    /// </summary>
    public class stUnionCangKuConClientCmd : stUnionClientCmd
    {
        public stUnionCangkuCon[] cons;
        internal stUnionCangKuConClientCmd()
        {
            gsParam = UNION_CANGKU_CON;
        }

        public override void Pack()
        {
            base.Pack();
            mData.Add(0);
        }

        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            var num = CUtility.BytesToByte(msg, ref unpackpos);
            cons = new stUnionCangkuCon[num];
            for (int i = 0; i < num; ++i)
            {
                cons[i] = new stUnionCangkuCon();
                cons[i].id = CUtility.BytesTouint(msg, ref unpackpos);
                cons[i].num = CUtility.BytesTouint(msg, ref unpackpos);
            }
        }
    }
    #endregion


    #region 帮会禁言
    /// <summary>
    /// Pack and UnPack mirror each other over 41 bytes: the op byte, an 8-byte time, then name
    /// written or read with width 32.
    /// </summary>
    public class stUnionForbiddenChatClientCmd : stUnionClientCmd
    {
        /// <summary>
        /// op：帮派禁言时长增减
        /// </summary>
        public enum enumForbiddenOp
        {
            eUnionAdd = 1,      //增加禁言时间
            eUnionSub = 2,      //减少禁言时间
        }
        /// <summary>
        /// op takes the enumForbiddenOp values above, 1 or 2. The default of 0 is not one of them.
        /// </summary>
        public byte op;
        public ulong forbidden_time;
        public string name;
        internal stUnionForbiddenChatClientCmd()
        {
            gsParam = UNION_FORBIDDEN_CHAT;
        }
        public override void Pack()
        {
            base.Pack();
            mData.Add(op);
            CUtility.ulongToBytesList(forbidden_time, mData);
            CUtility.stringToBytesList(name, mData, 32);
        }

        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            op = CUtility.BytesToByte(msg, ref unpackpos);
            forbidden_time = CUtility.BytesToULong(msg, ref unpackpos);
            name = CUtility.BytesToString(msg,ref unpackpos,32);          
        }
    }
    #endregion

    //查看帮会信息
    public class stGetUnionInfoClientCmd : stUnionClientCmd
    {
        public string masterName;
        public ushort memberCount;
        public stGetUnionInfoClientCmd()
        {
            gsParam = GET_UNION_INFO;
        }

        /// <summary>
        /// Pack and UnPack mirror each other over 34 bytes: masterName with width 32, then the
        /// 2-byte member count.
        /// </summary>
        public override void Pack()
        {
            base.Pack();
            CUtility.stringToBytesList(masterName, mData, 32);
            CUtility.ushortToBytesList(memberCount, mData);
        }

        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            masterName = CUtility.BytesToString(msg, ref unpackpos, 32);
            memberCount = CUtility.BytesToUshort(msg, ref unpackpos);
        }
    }
    #region 通知显示new
	/// <summary>
	/// Base class for a separate command family: gsCmd is 11 instead of 21, so its gsParam numbers
	/// do not clash with the union constants.
	/// </summary>
	public class stCardClientCmd : stNullClientCmd
	{
		public stCardClientCmd()
		{
			gsCmd = 11;
		}
	}

    /// <summary>
    /// The reply body is one type byte.
    /// </summary>
    public class stNotifyNewDataClientCmd : stCardClientCmd
    {
        public byte type;
        public stNotifyNewDataClientCmd()
        {
            gsParam = NOTIFY_NEW_DATA_CLIENT;
        }

        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            type = msg[unpackpos];
            unpackpos++;
        }
    }
	#endregion

    /// <summary>
    /// Values 0 to 2. UnionSentType below reuses QUESTION.
    /// </summary>
    public enum UNION_ADD_MEMBER
    {
        QUESTION,
        ANSWER_YES,
        ANSWER_NO,
    }

    /// <summary>
    /// Values 0 to 4 in declaration order.
    /// </summary>
    public enum eUNIONMEMBER
    {
        UNION_MEMBER_STATUS_OFFLINE,
        UNION_MEMBER_STATUS_ONLINE,
        UNION_MEMBER_STATUS_FIRE,
        UNION_MEMBER_STATUS_NEWMEMBER,
        UNION_MEMBER_STATUS_INFO,
    }

    /// <summary>
    /// Values 0 to 4 in declaration order.
    /// </summary>
    public enum eWORSHIP
    {
        WORSHIP_REQ,
        WORSHIP_GET,
        WORSHIP_FREE,
        WORSHIP_CARD,
        WORSHIP_GOLD,
    }

    /// <summary>
    /// eWorshipRet_unknow is 0, so the success value eWorshipRet_ok is 1.
    /// </summary>
    public enum eWorshipRet
    {
        eWorshipRet_unknow,
        eWorshipRet_ok,
        eWorshipRet_money,
        eWorshipRet_num,
        eWorshipRet_member,
    }

    /// <summary>
    /// Values 0 to 10 in declaration order, so inserting a member shifts every later value.
    /// </summary>
    public enum enumUnionLogType
    {
        eUnionLog_addMem,
        eUnionLog_delMem,
        eUnionLog_creatCopy,
        eUnionLog_powerUp,
        eUnionLog_leaveMem,
        eUnionLog_resetCopy,
        eUnionLog_buildingUplevel,
        eUnionLog_petFight,
        eUnionLog_petBuyTalent,
        eUnionLog_petFeed,
        eUnionLog_donate,
    }

    /// <summary>
    /// 帮派建筑功能（与 eUnionBuild 的值相同）
    /// </summary>
    public enum eUFunction
    {
        /// <summary>
        /// Each member is defined from an eUnionBuild member, so the values stay 1 to 5 and follow
        /// any change made to eUnionBuild.
        /// </summary>
        eU_TONGPAI = eUnionBuild.eUnion_base,       //帮派（统牌）
        eU_YUANFANG = eUnionBuild.eUnion_qinglong,  //青龙
        eU_YUANSHOU = eUnionBuild.eUnion_baihu,     //白虎
        eU_FRONT = eUnionBuild.eUnion_zhuque,       //朱雀
        eU_BACK = eUnionBuild.eUnion_xuanwu,        //玄武
    }

    /// <summary>
    /// stNoteUnionClientCmd.type：0公告 1宣言
    /// </summary>
    public enum Note_UnionType
    {
        Note_Note = 0,          //帮派公告
        Note_XuanYan = 1,       //帮派宣言
    }

    /// <summary>
    /// stAddMemberToUnionClientCmd.byState（与 UNION_ADD_MEMBER 相同）
    /// </summary>
    public enum UnionSentType
    {
        /// <summary>
        /// Takes the value of UNION_ADD_MEMBER.QUESTION, which is 0.
        /// </summary>
        eUnionSendType_JionInvite = UNION_ADD_MEMBER.QUESTION,     //邀请加入帮派
    }

    /// <summary>
    /// stReqUnionActCopyInfoClientCmd.act（与 eActUnionCopy 相同）
    /// </summary>
    public enum enumUnionCopyAct
    {
        /// <summary>
        /// Takes the value of eActUnionCopy_log, which is 8.
        /// </summary>
        eUnionAct_LogQuery = eActUnionCopy.eActUnionCopy_log,      //查询帮会记录
    }
}
