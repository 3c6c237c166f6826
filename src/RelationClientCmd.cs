/*
 * Defines the client-side messages for relation command group 25: the byte sub-command codes, the
 * operation and flag enums, and nested message classes. Each message class sets gsParam in its
 * constructor to pick its sub-command. Its Pack override calls base.Pack and then appends its
 * fields to mData. Its UnPack override calls base.UnPack and then reads the same fields in the
 * same order, starting at unpackpos. Strings go in fixed-width slots, arrays are preceded by a
 * count, and the reusable record types return the advanced cursor so several records can be read
 * back to back.
 */
using System.Collections.Generic;
using System.IO;
using ProtoBuf;
using System.Text;
using dreamland;
using UnityEngine;

/// <summary>
/// Outer container only. It has no instance state, and every member is a constant, an enum or a
/// nested type reached through it.
/// </summary>
public class RelationClientCmd
{
    /// <summary>
    /// Sub-command codes written to gsParam. The numbering has gaps (2, 4, 5), and SwornOperate
    /// fills 4 and 5 with bare literals.
    /// </summary>
    public const byte RELATION_SEND_RELATIONLIST_CLIENT = 1;
    public const byte RELATION_STATUS_CLIENT = 3;
    public const byte INTERACT_CLIENT = 6;
    public const byte INTERACT_STATUS_CLIENT = 7;
    public const byte REFLESH_INTERACT_CLIENT = 8;
    public const byte SEARCH_ONLINE_CLIENT = 9;
    public const byte JIE_BAI_YES_OR_NO = 10;
    public const byte RICH_MARRY_STATE = 11; // 富翁相亲状态
    public const byte INVITE_USER_IINFO = 12; // 整理双修信息
    public const byte INVITE_USER_LIST_IINFO = 13;
    public const byte HOME_INFO_CMD = 14;
    public const byte HOME_BUILD_CMD = 15;
    public const byte QIAO_QIAO_HUA_CLIENT = 16;//传纸条
    public const byte HOME_RECORD_LIST_CMD = 17; // 访问记录列表
    public const byte ZHU_LI_MY_INFO_CLIENT_CMD = 18;
    /// <summary>
    /// This is the only code here declared internal rather than public, so it is visible only
    /// within its own assembly.
    /// </summary>
    internal const byte ZHU_LI_USE_CODE_CLIENT_CMD = 19;//输入推荐人的助力码

    /// <summary>
    /// Members take implicit values by position from 0, so RELATION_ADD is 0, RELATION_ANSWER_YES
    /// is 2 and RELATION_XIANLV_SET_TITLE is 23. Inserting or reordering a member shifts every
    /// later value, including the values RELATION_FAULT copies.
    /// </summary>
    public enum RELATION
    {
        RELATION_ADD,                       // 添加之前检查一下等级是否达到要求
        RELATION_QUESTION,                  // 请求成为师徒
        RELATION_ANSWER_YES,                // 同意成为师徒
        RELATION_ANSWER_NO,                 // 不同意成为师徒
        RELATION_REMOVE,                    // 解散师徒关系
        RELATION_UPDATE,                    // 更新师徒关系（送礼物）
        RELATION_MASTER_REMOVE,             // 师傅解除
        RELATION_MASTER_REMOVE_YES,         // 师傅解除同意
        RELATION_MASTER_REMOVE_NO,          // 师傅解除不同意
        RELATION_MASTER_FORCE_REMOVE,       // 师傅强制解除
        RELATION_MASTER_CHUSHI,             // 徒弟出师
        RELATION_XIANLV_REMOVE,             // 解除夫妻关系
        RELATION_XIANLV_REMOVE_YES,         // 解除夫妻关系同意
        RELATION_XIANLV_REMOVE_NO,          // 解除夫妻关系不同意
        RELATION_XIANLV_FORCE_REMOVE,       // 解除夫妻关系强制

        RELATION_XIANLV_QUEST,              // 夫妻结婚请求
        RELATION_XIANLV_QUEST_YES,          // 夫妻结婚同意
        RELATION_XIANLV_QUEST_NO,           // 夫妻结婚不同意

        RELATION_TEST_QUEST,                // 考验相亲请求
        RELATION_TEST_QUEST_YES,            // 考验相亲同意
        RELATION_TEST_QUEST_NO,             // 考验相亲不同意

        RELATION_XIANLV_SUP_QUEST,          // 添加专属搭档
        RELATION_XIANLV_SUP_QUEST_YES,      // 添加专属搭档同意
        RELATION_XIANLV_SET_TITLE,          // 设置婚礼称谓

    }

    /// <summary>
    /// Implicit values 0 through 4 in declaration order.
    /// </summary>
    public enum RickMerry
    {
        eRickMarry_none,                // 无状态
        eRickMarry_wait,                // 等待状态
        eRickMarry_walk,                // 行走结婚状态
        eRickMarry_back,                // 点击回程图标
        eRickMarry_marry,               // 已婚状态
    }

    /// <summary>
    /// The first eight members take 0 through 7. The four aliases after them reuse 2, 3, 6 and 7.
    /// The sub-command block then reuses values that overlap them: eRestore_Relation_list is 1, the
    /// same number as eJieBai_quest, and eRelation_Status is 3, the same as eJieBai_no.
    /// Enum.ToString on such a value may therefore return either name.
    /// </summary>
    public enum SwornOperate
    {
        eJieBai_update,                 // 更新八拜之交
        eJieBai_quest,                  // 请求八拜之交
        eJieBai_yes,                  // 请求八拜之交
        eJieBai_no,                  // 请求八拜之交
        eJieBai_leave,                  // 离开八拜之交
        eJieBai_kick,                  // 踢出八拜之交
        eJieBai_kick_yes,                  // 踢出八拜之交同意
        eJieBai_kick_no,                  // 踢出八拜之交拒绝

        eJieBai_agree = eJieBai_yes,                // 同意结拜
        eJieBai_Refuse = eJieBai_no,                // 拒绝结拜
        eJieBai_kick_agree = eJieBai_kick_yes,      // 同意踢出
        eJieBai_kick_refuse = eJieBai_kick_no,      // 拒绝踢出

        // 关系命令（Gscmd.RELATION_CLIENT_CMD）的二级协议号，即下面各命令类的 gsParam
        eRestore_Relation_list = RELATION_SEND_RELATIONLIST_CLIENT,     // stSendRelationListClientCmd
        eRelation_Status = RELATION_STATUS_CLIENT,                      // stRelationStatusClientCmd
        /// <summary>
        /// Values 4 and 5 have no matching constant and no message class in this file.
        /// </summary>
        eJieBai_invite = 4,                                             // 不处理
        eJieBai_dismiss = 5,                                            // 不处理
        eRelation_Search_Online = SEARCH_ONLINE_CLIENT,                 // stSearchOnlineClientCmd
        eJieBai_Yes_No = JIE_BAI_YES_OR_NO,                             // stJieBaiYesOrNoClientCmd
        eMarry_Refresh_Sound = RICH_MARRY_STATE,                        // stRichMarryStateClientCmd
        INviteUserListInfoCmd = INVITE_USER_LIST_IINFO,                 // stInviteUserListInfoClientCmd
        eHomeInfoCmd = HOME_INFO_CMD,                                   // stHomeInfoClinetCmd
        eHomeBuildCmd = HOME_BUILD_CMD,                                 // stHomeBuildClinetCmd
        eHomeRecordListCmd = HOME_RECORD_LIST_CMD,                      // stHomeRecordListClientCmd
        eZhuLiMyInfoCmd = ZHU_LI_MY_INFO_CLIENT_CMD,                    // stZhuLiMyInfoClientCmd
        eZhuLiUserCodeCmd = ZHU_LI_USE_CODE_CLIENT_CMD,                 // stZhuLiUseCodeClientCmd
    }

    /// <summary>
    /// 对关系请求的答复（发给服务器的 RELATION 操作）
    /// </summary>
    public enum RELATION_FAULT
    {
        /// <summary>
        /// Each answer is the same number as its RELATION member, so casting between the two enums
        /// keeps the code. For example, RELATION_FAULT_COMMIT is 2, equal to RELATION_ANSWER_YES.
        /// </summary>
        RELATION_FAULT_COMMIT = RELATION.RELATION_ANSWER_YES,                       // 同意成为师徒/好友/仙侣
        RELATION_FAULT_REJECT = RELATION.RELATION_ANSWER_NO,                        // 拒绝
        RELATION_FAULT_REMOVE_YES = RELATION.RELATION_MASTER_REMOVE_YES,            // 同意解除师徒
        RELATION_FAULT_REMOVE_NO = RELATION.RELATION_MASTER_REMOVE_NO,              // 拒绝解除师徒
        RELATION_FAULT_XIANLV_REMOVE_YES = RELATION.RELATION_XIANLV_REMOVE_YES,     // 同意解除仙侣
        RELATION_FAULT_XIANLV_REMOVE_NO = RELATION.RELATION_XIANLV_REMOVE_NO,       // 拒绝解除仙侣
        RELATION_FAULT_COMMIT_XHXL = RELATION.RELATION_XIANLV_QUEST_YES,            // 同意豪华仙侣
        RELATION_FAULT_REJECT_XHXL = RELATION.RELATION_XIANLV_QUEST_NO,             // 拒绝豪华仙侣
        RELATION_FAULT_TEST_COMMIT = RELATION.RELATION_TEST_QUEST_YES,              // 同意默契答题
        RELATION_FAULT_TEST_REJECT = RELATION.RELATION_TEST_QUEST_NO,               // 拒绝默契答题
        RELATION_FAULT_SUPPLY_XHXL_COMMIT = RELATION.RELATION_XIANLV_SUP_QUEST_YES, // 同意补办豪华婚礼
    }

    /// <summary>
    /// stJieBaiYesOrNoClientCmd.op：发起人确认结拜
    /// </summary>
    public enum eRELATION_YESNO_OP
    {
        /// <summary>
        /// Equals 2, the value of eJieBai_yes. This is the byte placed in
        /// stJieBaiYesOrNoClientCmd.op for a confirmation.
        /// </summary>
        YESNO_OP_YES = SwornOperate.eJieBai_yes,
    }

    /// <summary>
    /// Each type occupies its own bit, so one value can hold several relations. For example, friend
    /// plus student is 1 | 4 = 5, and membership is tested with a bitwise AND.
    /// </summary>
    public enum eRELATION_TYPE	// 关系类型_不可以倒退或者修改 关系类型是左移的,多个对象 相或即可
    {
        RELATION_TYPE_FRIEND = (1 << 0), // 朋友
        RELATION_TYPE_MASTER = (1 << 1), // 师傅关系
        RELATION_TYPE_STUDENT = (1 << 2), // 学生关系
        RELATION_TYPE_BAD = (1 << 3), // 黑名单关系，现在没有使用

        RELATION_TYPE_JIEBAI = (1 << 4), // 八拜之交
        RELATION_TYPE_XIANLV = (1 << 5),// 仙侣关系
        /// <summary>
        /// The bits do not overlap, so adding them gives the same result as OR-ing them:
        /// 1+2+4+8+16+32 = 63.
        /// </summary>
        RELATION_TYPE_ALL = RELATION_TYPE_FRIEND + RELATION_TYPE_MASTER + RELATION_TYPE_STUDENT
        + RELATION_TYPE_BAD + RELATION_TYPE_JIEBAI + RELATION_TYPE_XIANLV,
    }


    /// <summary>
    /// Bit values 1, 2 and 4, combined with OR in the same way as eRELATION_TYPE.
    /// </summary>
    public enum eRELATION_MOMO	// 好友摸摸标志，不可以倒退或者修改,使用位移方式
    {
        RELATION_MOMO_GETTILI = (1 << 0), // 有了好友可以摸摸拿体力
        RELATION_MOMO_GIVETILI = (1 << 1), // 说明我可以给對方發體力
        RELATION_MOMO_GETTED = (1 << 2), // 对方已经被我摸过
    }

    /// <summary>
    /// Common base for every message in this file. It fixes gsCmd to 25 and takes the sub-command
    /// from the constructor argument, which defaults to 0. Subclasses that call base() with no
    /// argument overwrite gsParam afterwards.
    /// </summary>
    public class stRelationClientCmd : stNullClientCmd
    {
        public stRelationClientCmd(byte param = 0)
        {
            gsCmd = 25; gsParam = param;
        }
    }

    /// <summary>
    /// A relation entry, reused by stRelationStatusClientCmd and stSearchOnlineClientCmd. Its
    /// layout has 32 name bytes, 1 type, 4 userid, 3 single bytes, three 4-byte values, 1
    /// profession, a 2-byte ushort and a 4-byte uint, giving 59 bytes per entry.
    /// </summary>
    public class stRelation
    {
        public stRelation()
        {

        }

        public string name;
        public byte type;
        public uint userid;
        public byte online;
        public byte zhuansheng;
        public byte userlevel;
        public uint power;
        public uint userTempId;
        public uint friendValue;
        public byte profession;

        public ushort studenValue;
        public uint lastOfflineTime;
        /// <summary>
        /// Appends to the caller's list instead of building its own, so it can be embedded in a
        /// larger message after other fields. The field order must stay identical to UnPack.
        /// </summary>
        public void Pack(List<byte> data)
        {
            // The name always occupies exactly 32 bytes, because a fixed 32-byte buffer is filled
            // and then copied into the list.
            byte[] namehe = new byte[32];
            CUtility.StringToTdrBytesDefault(namehe, name);

            CUtility.BytesToBytesList(namehe, data);
            data.Add(type);
            CUtility.uintToBytesList(userid, data);
            data.Add(online);
            data.Add(zhuansheng);
            data.Add(userlevel);
            CUtility.uintToBytesList(power, data);
            CUtility.uintToBytesList(userTempId, data);
            CUtility.uintToBytesList(friendValue, data);
            data.Add(profession);
            CUtility.ushortToBytesList(studenValue, data);
            CUtility.uintToBytesList(lastOfflineTime, data);
        }

        /// <summary>
        /// Reads from pos and returns the position just past this entry. Callers must continue from
        /// the returned value; the next entry in an array begins there.
        /// </summary>
        public int UnPack(byte[] msg, int pos)
        {
            int unpackpos = pos;
            name = CUtility.BytesToString(msg, unpackpos, 32);
            unpackpos += 32;
            type = msg[unpackpos];
            unpackpos++;
            userid = CUtility.BytesTouint(msg, unpackpos);
            unpackpos += 4;
            online = msg[unpackpos];
            unpackpos++;
            zhuansheng = msg[unpackpos];
            unpackpos++;
            userlevel = msg[unpackpos];
            unpackpos++;
            power = CUtility.BytesTouint(msg, unpackpos);
            unpackpos += 4;
            userTempId = CUtility.BytesTouint(msg, unpackpos);
            unpackpos += 4;
            friendValue = CUtility.BytesTouint(msg, unpackpos);
            unpackpos += 4;
            profession = msg[unpackpos];
            unpackpos += 1;

            // From here the ref overloads take the cursor by reference, so no explicit increments
            // follow them, unlike the reads above.
            studenValue = CUtility.BytesToUshort(msg, ref unpackpos);
            lastOfflineTime = CUtility.BytesTouint(msg, ref unpackpos);

            return unpackpos;
        }

        /// <summary>
        /// Copies every field except userid, zhuansheng and lastOfflineTime, which keep the values
        /// they already had.
        /// </summary>
        public void CopyData(stRelation rela)
        {
            name = rela.name;
            type = rela.type;
            online = rela.online;
            userlevel = rela.userlevel;
            power = rela.power;
            userTempId = rela.userTempId;
            friendValue = rela.friendValue;
            profession = rela.profession;
            studenValue = rela.studenValue;
        }
    }

    public class stSendRelationListClientCmd : stRelationClientCmd
    {
        /// <summary>
        /// A protobuf RelationList, not the fixed-layout stRelation format used by the other
        /// messages.
        /// </summary>
        public RelationList data;
        public stSendRelationListClientCmd()
          : base()
        {
            gsParam = RELATION_SEND_RELATIONLIST_CLIENT;
        }
        /// <summary>
        /// Receive-only; there is no Pack override. After the base fields it expects a 2-byte
        /// length and then exactly that many protobuf bytes, so the payload is at most 65535 bytes.
        /// </summary>
        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            ushort datalen = CUtility.BytesToUshortRef(msg, ref unpackpos);
            byte[] datamsg = CUtility.BytesToBytesRef(msg, ref unpackpos, datalen);
            MemoryStream ms = new MemoryStream(datamsg);
            // Deserialize reads the MemoryStream to its end, and the stream holds only the
            // length-delimited slice, so nothing beyond the slice is parsed.
            data = ProtoBuf.Serializer.Deserialize<RelationList>(ms);
        }
    }

    public enum eSENDERRECEIVER
    {
        SENDER,
        RECEIVER,
    }

    /// <summary>
    /// 更新某个好友状态
    /// </summary>
    public class stRelationStatusClientCmd : stRelationClientCmd
    {
        public byte op;
        public string jieBaiName;
        public stRelation data;
        /// <summary>
        /// The defaults let Pack run on a fresh instance. A null jieBaiName would make
        /// Encoding.UTF8.GetBytes throw, and a null data would fail inside data.Pack.
        /// </summary>
        public stRelationStatusClientCmd()
            : base()
        {
            data = new stRelation();
            jieBaiName = "";
            op = 0;

            gsParam = RELATION_STATUS_CLIENT;
        }

        public override void Pack()
        {
            base.Pack();

            mData.Add(op);
            // The UTF-8 name is passed with a width of 32, matching the 32-byte read in UnPack.
            CUtility.BytesToBytesList(Encoding.UTF8.GetBytes(jieBaiName), mData, 32);
            data.Pack(mData);
        }

        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);

            op = msg[unpackpos];
            unpackpos ++;

            jieBaiName = CUtility.BytesToString(msg, ref unpackpos, 32);
            data = new stRelation();
            // The record is read with a fresh stRelation, and the cursor is replaced by its
            // returned position, so after a 59-byte entry unpackpos ends 59 bytes further on.
            unpackpos = data.UnPack(msg, unpackpos);
        }
    }

    /// <summary>
    /// 互动list协议
    /// </summary>
    public class stInteractClientCmd : stRelationClientCmd
    {
        /// <summary>
        /// Written as set, without being derived from userid.Length.
        /// </summary>
        public ushort num;
        public uint[] userid;

        public stInteractClientCmd():base()
        {
            gsParam = INTERACT_CLIENT;
        }

        /// <summary>
        /// Send-only. The wire form is a 2-byte count followed by 4 bytes per id; with three ids,
        /// that is 2 + 12 = 14 bytes after the base fields.
        /// </summary>
        public override void Pack()
        {
            base.Pack();
            CUtility.ushortToBytesList(num, mData);
            // With a null userid, only the count is written.
            if (userid != null)
            {
                for (int i = 0; i < userid.Length; i++)
                {
                    CUtility.uintToBytesList(userid[i], mData);
                }
            }
        }
    }

    public class stInteractStatusClientCmd : stRelationClientCmd
    {
        public byte type;
        public byte status;
        public byte memeNum;
        public string name;
        public stInteractStatusClientCmd():base()
        {
            gsParam = INTERACT_STATUS_CLIENT;
        }

        /// <summary>
        /// Receive-only. It reads three single bytes and a 32-byte name, 35 bytes in all after the
        /// base fields.
        /// </summary>
        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            type = msg[unpackpos];
            unpackpos += 1;

            status = msg[unpackpos];
            unpackpos += 1;

            memeNum = msg[unpackpos];
            unpackpos += 1;

            name = CUtility.BytesToString(msg, unpackpos, 32);
            unpackpos += 32;
        }
    }

    public class stRefreshInteractClientCmd : stRelationClientCmd
    {
        public byte value;

        public stRefreshInteractClientCmd():base()
        {
            gsParam = REFLESH_INTERACT_CLIENT;
        }

        /// <summary>
        /// Receive-only; it reads a single byte.
        /// </summary>
        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            value = msg[unpackpos];
            unpackpos += 1;
        }
    }

    public class stSearchOnlineClientCmd : stRelationClientCmd
    {
        public ushort num;
        public stRelation[] info;
        public stSearchOnlineClientCmd()
            : base()
        {
            gsParam = SEARCH_ONLINE_CLIENT;
            num = 0;
        }

        /// <summary>
        /// Receive-only. It reads a 2-byte count and then that many 59-byte stRelation entries; for
        /// example, num = 2 consumes 2 + 118 = 120 bytes. A count of 0 leaves info as an empty
        /// array, not null.
        /// </summary>
        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            num = CUtility.BytesToUshort(msg, unpackpos);
            unpackpos += 2;
            info = new stRelation[num];
            for (int i = 0; i <num;i++)
            {
                info[i] = new stRelation();
                unpackpos = info[i].UnPack(msg, unpackpos);
            }
        }
    }

    public class stJieBaiYesOrNoClientCmd : stRelationClientCmd
    {
        public byte op;
        public string jieBaiName;

        /// <summary>
        /// jieBaiName starts empty so that UnPack-free use still has a string. Pack also handles a
        /// null name, writing an empty 32-byte field.
        /// </summary>
        public stJieBaiYesOrNoClientCmd():base()
        {
            gsParam = JIE_BAI_YES_OR_NO;
            jieBaiName = "";
        }

        /// <summary>
        /// Writes op and then the name into 32 bytes, the same layout UnPack reads back.
        /// </summary>
        public override void Pack()
        {
            base.Pack();
            mData.Add(op);
            CUtility.BytesToBytesList(jieBaiName == null ? new byte[0] : Encoding.UTF8.GetBytes(jieBaiName), mData, 32);
        }

        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            op = msg[unpackpos];
            unpackpos++;

            jieBaiName = CUtility.BytesToString(msg, unpackpos, 32);
            unpackpos += 32;
        }
    }

    /// <summary>
    /// 富翁相亲状态协议
    /// </summary>
    public class stRichMarryStateClientCmd : stRelationClientCmd
    {
        public byte state;
        public stRichMarryStateClientCmd()
            : base()
        {
            gsParam = RICH_MARRY_STATE;
        }

        /// <summary>
        /// Receive-only; it reads one state byte through the ref overload.
        /// </summary>
        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            state = CUtility.BytesToByte(msg, ref unpackpos);
        }
    }

    /// <summary>
    /// 整理双修逻辑信息
    /// </summary>
    public class stInviteUserInfoClientCmd : stRelationClientCmd
    {
        public uint inviteUser;
        public stInviteUserInfoClientCmd()
            : base()
        {
            gsParam = INVITE_USER_IINFO;
        }

        /// <summary>
        /// Sends the 4-byte id of the invited user, and UnPack reads the same single field back.
        /// </summary>
        public override void Pack()
        {
            base.Pack();
            CUtility.uintToBytesList(inviteUser, mData);
        }

        public override void UnPack(byte[] msg)
        {
                base.UnPack(msg);
                inviteUser = CUtility.BytesTouint(msg, ref unpackpos);
        }
    }

    /// <summary>
    /// A 44-byte record: a 4-byte id, a 32-byte name, a 1-byte level, a 2-byte money value, 4-byte
    /// times and a 1-byte skillLevel.
    /// </summary>
    public class stInviteUser
    {
        public uint userID;
        public string userName;
        public byte level;
        public ushort money;
        public uint times;
        public byte skillLevel;

        /// <summary>
        /// The cursor arrives by value and is returned at the end. Callers must assign the result
        /// back, as stInviteUserListInfoClientCmd does.
        /// </summary>
        public int UnPack(byte[] msg,int unpackpos)
        {
            userID = CUtility.BytesTouint(msg, ref unpackpos);
            userName = CUtility.BytesToString(msg, ref unpackpos, 32);
            level = msg[unpackpos];
            unpackpos++;
            money = CUtility.BytesToUshort(msg,ref unpackpos);
            times = CUtility.BytesTouint(msg, ref unpackpos);
            skillLevel = msg[unpackpos];
            unpackpos++;
            return unpackpos;
        }
    }

    public class stInviteUserListInfoClientCmd : stRelationClientCmd
    {
        public stInviteUser meInvite;
        public ushort num;
        public stInviteUser[] info;

        public stInviteUserListInfoClientCmd()
            : base()
        {
            gsParam = INVITE_USER_LIST_IINFO;
        }

        /// <summary>
        /// Receive-only. The caller's own record comes first, before the count. With num = 3, the
        /// body after the base fields is 44 + 2 + 3 × 44 = 178 bytes.
        /// </summary>
        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            meInvite = new stInviteUser();
            unpackpos = meInvite.UnPack(msg, unpackpos);
            num = CUtility.BytesToUshort(msg,ref unpackpos);
            info = new stInviteUser[num];
            for (int i= 0; i < num;i++)
            {
                info[i] = new stInviteUser();
                unpackpos = info[i].UnPack(msg,unpackpos);
            }
        }
    }

    /// <summary>
    /// 家园系统协议
    /// </summary>

    public enum eHomeOp
    {
        /// <summary>
        /// Values are positional from 0 (eHomeOp_open is 1, eHomeOp_diceQuit is 30), so inserting a
        /// member renumbers every later operation.
        /// </summary>
        eHomeOp_none,                           // 无奈
        eHomeOp_open,                           // 打开
        eHomeOp_add,                            // 建造
        eHomeOp_remove,                         // 拆除
        eHomeOp_enter,                          // 进入
        eHomeOp_leave,                          // 离开
        eHomeOp_visit,                          // 提交事件
        eHomeOp_plant,                          // 事件结算
        eHomeOp_relocate,                       // 调换位置
        eHomeOp_reName,                         // 修改
        eHomeOp_getaward,                       // 领取奖励
        eHomeOp_setweather,                     // 请求开灶
        eHomeOp_setpos,                         // 修改
        eHomeOp_adderr,
        eHomeOp_planterr,
        eHomeOp_visiterr,
        eHomeOp_getawarderr,
        eHomeOp_wantChess,                      // 请求动手走一步
        eHomeOp_wantChessReply,                 // 请求动手走一步回复
        eHomeOp_chessBegin,                     // 请求动手开始游戏
        eHomeOp_chessMove,                      // 请求动手走一步
        eHomeOp_chessGameOver,                  // 请求动手走完游戏
        eHomeOp_chessQuit,                      // 请求动手走了
        eHomeOp_blessSincerely,                 // 捐赠吉祥物
        eHomeOp_uproot,                         // 把道具连根拔起丢出去，然后把道具位置取消设置

        eHomeOp_wantDice,                       // 请求动手走一步
        eHomeOp_wantDiceReply,                  // 请求动手走一步回复
        eHomeOp_diceBegin,                      // 请求动手开始游戏
        eHomeOp_diceMove,                       // 请求动手走一步
        eHomeOp_diceGameOver,                   // 请求动手走完游戏
        eHomeOp_diceQuit,                       // 请求动手走了

    }

    /// <summary>
    /// One furniture entry. On the wire it is the id byte followed by seven 4-byte fields, 29 bytes
    /// in all, and both home messages write and read it in that order.
    /// </summary>
    public class stHomeBuild
    {
        public byte id;
        public uint value;                      // 加个约定，当value的值为0xFFFFFFFF的时候为无效，默认为0就可以了
        public uint endTime;
        public float x;
        public float y;
        public float z;                         // 位置，家园内部使用，0点在家园舞台的地板上，KEY是家具ID，值是x/y/z
        public uint data1;
        public uint data2;                      //根据data赋值，data是这样的key1 = x | (y << 16), key2 =  z | (rotate << 16);
    }

    public class stHomeInfoClinetCmd : stRelationClientCmd
    {
        public string homeName;                 // 家园ID
        public uint homeUser;                   // 家园拥有者
        public uint createTime;                 // 家园创建时间
        public byte location;                   // 位置
        public byte weather;                    // 天气状态
        public uint weatherEndTime;             // 天气结束的时间
        public byte num;                        // 家具数量，现在最大值255
        public List<stHomeBuild> homeBuild;
        /* 根据玩家的家园升级，对应古筝里的歌曲会改变 如果没有升级 取默认值
         * 
         * 玩家可以切换除了高级歌曲外其他的选项
         * **/
        internal string guZhengMusic1 = ""; // 空间里高级歌曲
        internal string guZhengMusic2 = ""; // 空间里低级歌曲

        public stHomeInfoClinetCmd() : base()
        {
            gsParam = HOME_INFO_CMD;
        }

        /// <summary>
        /// Field order is the name (32), owner and creation time (4 each), location and weather (1
        /// each), weatherEndTime (4), two 2000-byte music strings, the count byte, and then num
        /// furniture entries. homeBuild must hold at least num items, or the List indexer throws.
        /// </summary>
        public override void Pack()
        {
            base.Pack();
            CUtility.stringToBytesList(homeName, mData, 32);
            CUtility.uintToBytesList(homeUser, mData);
            CUtility.uintToBytesList(createTime, mData);
            mData.Add(location);
            mData.Add(weather);
            CUtility.uintToBytesList(weatherEndTime, mData);
            // Each music string takes a 2000-byte slot, so this message is far larger than the
            // others; its fixed part alone is 4047 bytes before any furniture.
            CUtility.stringToBytesList(guZhengMusic1, mData, 2000);
            CUtility.stringToBytesList(guZhengMusic2, mData, 2000);
            mData.Add(num);
            if(num > 0)
            {
                for(int i = 0; i < num; i++)
                {
                    mData.Add(homeBuild[i].id);
                    CUtility.uintToBytesList(homeBuild[i].value, mData);
                    CUtility.uintToBytesList(homeBuild[i].endTime, mData);
                    CUtility.floatToBytesList(homeBuild[i].x, mData);
                    CUtility.floatToBytesList(homeBuild[i].y, mData);
                    CUtility.floatToBytesList(homeBuild[i].z, mData);
                    CUtility.uintToBytesList(homeBuild[i].data1, mData);
                    CUtility.uintToBytesList(homeBuild[i].data2, mData);
                }
            }
        }

        /// <summary>
        /// Mirrors Pack field for field. With num = 2, the furniture part adds 2 × 29 = 58 bytes
        /// after the 4047-byte fixed part.
        /// </summary>
        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            homeName = CUtility.BytesToString(msg, ref unpackpos, 32);
            homeUser = CUtility.BytesTouint(msg, ref unpackpos);
            createTime = CUtility.BytesTouint(msg, ref unpackpos);
            location = msg[unpackpos];
            unpackpos ++;
            weather = msg[unpackpos];
            // Weather codes above 7 are reset to 0 before use, so a received 9 is stored as 0,
            // while 0 through 7 pass through unchanged.
            if (weather > 7)
                weather = 0;
            unpackpos++;
            weatherEndTime = CUtility.BytesTouint(msg, ref unpackpos);
            guZhengMusic1 = CUtility.BytesToString(msg, ref unpackpos, 2000);
            guZhengMusic2 = CUtility.BytesToString(msg, ref unpackpos, 2000);
            num = msg[unpackpos];
            unpackpos++;
            // homeBuild is always rebuilt, so a zero count leaves an empty list rather than null
            // or stale entries.
            homeBuild = new List<stHomeBuild>();
            if (num > 0)
            {
                for (int i = 0; i < num; i++)
                {
                    stHomeBuild stBuild = new stHomeBuild();
                    stBuild.id = msg[unpackpos];
                    unpackpos++;
                    stBuild.value = CUtility.BytesTouint(msg, ref unpackpos);
                    stBuild.endTime = CUtility.BytesTouint(msg, ref unpackpos);
                    stBuild.x = CUtility.BytesTofloat(msg, ref unpackpos);
                    stBuild.y = CUtility.BytesTofloat(msg, ref unpackpos);
                    stBuild.z = CUtility.BytesTofloat(msg, ref unpackpos);
                    stBuild.data1 = CUtility.BytesTouint(msg, ref unpackpos);
                    stBuild.data2 = CUtility.BytesTouint(msg, ref unpackpos);
                    homeBuild.Add(stBuild);
                }
            }
        }
    }

    /// <summary>
    /// A single-item home action: the op byte and a 4-byte user id, followed by one 29-byte
    /// stHomeBuild, 34 bytes in all after the base fields.
    /// </summary>
    public class stHomeBuildClinetCmd : stRelationClientCmd
    {
        public byte op;
        public uint userID;
        public stHomeBuild build;

        public stHomeBuildClinetCmd() : base()
        {
            gsParam = HOME_BUILD_CMD;
            // Pack reads build's fields directly, so it is created here to avoid a null
            // dereference when only op and userID are set.
            build = new stHomeBuild();
        }

        public override void Pack()
        {
            base.Pack();
            mData.Add(op);
            CUtility.uintToBytesList(userID, mData);
            mData.Add(build.id);
            CUtility.uintToBytesList(build.value, mData);
            CUtility.uintToBytesList(build.endTime, mData);
            CUtility.floatToBytesList(build.x, mData);
            CUtility.floatToBytesList(build.y, mData);
            CUtility.floatToBytesList(build.z, mData);
            CUtility.uintToBytesList(build.data1, mData);
            CUtility.uintToBytesList(build.data2, mData);
        }

        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            op = msg[unpackpos];
            unpackpos++;
            userID = CUtility.BytesTouint(msg, ref unpackpos);
            build = new stHomeBuild();
            build.id = msg[unpackpos];
            unpackpos++;
            build.value = CUtility.BytesTouint(msg, ref unpackpos);
            build.endTime = CUtility.BytesTouint(msg, ref unpackpos);
            build.x = CUtility.BytesTofloat(msg, ref unpackpos);
            build.y = CUtility.BytesTofloat(msg, ref unpackpos);
            build.z = CUtility.BytesTofloat(msg, ref unpackpos);
            build.data1 = CUtility.BytesTouint(msg, ref unpackpos);
            build.data2 = CUtility.BytesTouint(msg, ref unpackpos);
        }
    }

    public class stQiaoQiaoHuaClinetCmd : stRelationClientCmd
    {
        public uint userID;                     //家园拥有者Id
        public string word;                     //留言
        public uint itemTempId;                 //点击的道具的tempId
        public byte itemNum;                    //点击的道具数量

        public stQiaoQiaoHuaClinetCmd() : base()
        {
            gsParam = QIAO_QIAO_HUA_CLIENT;
        }

        /// <summary>
        /// Layout is a 4-byte owner id, a 128-byte message slot, a 4-byte item id and a 1-byte
        /// count, 137 bytes after the base fields; UnPack reads the same order.
        /// </summary>
        public override void Pack()
        {
            base.Pack();
            CUtility.uintToBytesList(userID, mData);    //写入家园拥有者Id
            CUtility.stringToBytesList(word, mData, 128);//留言
            CUtility.uintToBytesList(itemTempId, mData);//点击的道具的tempId
            mData.Add(itemNum);                         //写入道具数量
        }

        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            userID = CUtility.BytesTouint(msg, ref unpackpos);
            word = CUtility.BytesToString(msg, ref unpackpos, 128);
            itemTempId = CUtility.BytesTouint(msg, ref unpackpos);
            itemNum = CUtility.BytesToByte(msg, ref unpackpos);
        }
    }

    /// <summary>
    /// Wire size per record is 4 + 32 + 4 + 2 = 42 bytes, as read in
    /// stHomeRecordListClientCmd.UnPack.
    /// </summary>
    public class stHomeRecord
    {
        public uint user;
        public string name;
        public uint visitTime;
        public ushort data;
    }

    public class stHomeRecordListClientCmd : stRelationClientCmd
    {
        public byte num;
        public stHomeRecord[] info;

        public stHomeRecordListClientCmd() : base()
        {
            gsParam = HOME_RECORD_LIST_CMD;
            num = 0;
        }

        /// <summary>
        /// The outgoing form carries only the count byte, with no records.
        /// </summary>
        public override void Pack()
        {
            base.Pack();
            mData.Add(num);
        }

        /// <summary>
        /// Reads a 1-byte count and then num 42-byte records, so at most 255 records fit. A count
        /// of 0 yields an empty array.
        /// </summary>
        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            num = msg[unpackpos];
            unpackpos++;
            info = new stHomeRecord[num];
            for(int i = 0; i < num; i++)
            {
                info[i] = new stHomeRecord();
                info[i].user = CUtility.BytesTouint(msg,ref unpackpos);
                info[i].name = CUtility.BytesToString(msg, ref unpackpos, 32);
                info[i].visitTime = CUtility.BytesTouint(msg, ref unpackpos);
                info[i].data = CUtility.BytesToUshort(msg, ref unpackpos);
            }
        }
    }

    /// <summary>
    /// Implicit values 0 through 4 in declaration order.
    /// </summary>
    public enum eSFFlag
    {
        FAILED,             //给与获取失败
        GIVE_SUCCED,        //给与成功
        GET_SUCCED,         //获取成功
        OFFLINE,            //对方不在线，不需要给他体力
        FAILED_LIMIT,       //达到每个好友每天的体力限制
    }

    /// <summary>
    /// 助力系统数据
    /// </summary>
    public class stZhuLiMyInfoClientCmd : stRelationClientCmd
    {
        public stHomeRecord[] info;
        internal ushort recvTimes;//我推荐过的人
        internal byte myCodeUseTimes;//我的推荐码被使用次数的多少
        internal string code = "";
        /// <summary>
        /// The sub-command is passed to the base constructor instead of being assigned afterwards;
        /// the effect on gsParam is the same.
        /// </summary>
        public stZhuLiMyInfoClientCmd() : base(RelationClientCmd.ZHU_LI_MY_INFO_CLIENT_CMD)
        {

        }

        /// <summary>
        /// 发送查询推荐人好有限制助力任务
        /// </summary>
        public override void Pack()
        {
            base.Pack();
            // The request carries a 2-byte zero and a 1-byte zero in place of real arguments; the
            // reply is read with a different layout in UnPack.
            CUtility.ushortToBytesList(0, mData);
            mData.Add((byte)0);//第四参数 unused
        }

        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            recvTimes = CUtility.BytesToUshort(msg, ref unpackpos);
            myCodeUseTimes = CUtility.BytesToByte(msg, ref unpackpos);
            int num = 10;
            // The code is read from a fixed 10-byte field, after a 2-byte recvTimes and a 1-byte
            // myCodeUseTimes. info is not filled by this method.
            code = CUtility.BytesToString(msg, ref unpackpos, num);
        }
    }
    /// <summary>
    /// 发送推荐人助力码的协议
    /// </summary>
    public class stZhuLiUseCodeClientCmd : stRelationClientCmd
    {
        public string sendCode;//我要发送的code
        internal ushort times;

        public stZhuLiUseCodeClientCmd()
            : base(RelationClientCmd.ZHU_LI_USE_CODE_CLIENT_CMD)
        { }

        public override void Pack()
        {
            base.Pack();
            // The length prefix and the slot width are both sendCode.Length + 1; for "ABC" the
            // prefix is 4 and a 4-byte slot follows. sendCode must be non-null, or Length throws.
            CUtility.ushortToBytesList((ushort)(sendCode.Length + 1), mData);
            CUtility.stringToBytesList(sendCode, mData, sendCode.Length + 1);
        }

        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            times = CUtility.BytesToUshort(msg, ref unpackpos);
            // The reply carries only a 2-byte count, which is stored and also written to the Unity
            // console.
            Debug.Log("times=" + times);
        }
    }
}
