/*
 * Lists the client protocol's command numbers, size limits and enums, and defines stNullClientCmd,
 * the base message that holds the shared header. Pack writes the header into mData as 10 bytes:
 * gsCmd (1 byte), gsKey (4 bytes), gsParam (1 byte) and dwTimestamp (4 bytes). UnPack reads the
 * same layout back from a byte array and leaves unpackpos just past it. CopyNullData copies the
 * four header fields from another message.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 文件：DefineClient
/// 功能：客户端协议结构定义
/// </summary>

public class DefineClientCmd
{
    /// <summary>
    /// 客户端的各命令集
    /// </summary>
    public enum Gscmd
    {
        /// <summary>
        /// The numbers are not contiguous; the NULL_CLIENTn entries and PROTO_BUF_CMD further down
        /// fill gaps such as 8–10, 15–16 and 22. The largest value here is 53, so every member fits
        /// in the byte-sized gsCmd field.
        /// </summary>
        NULL_CLIENT_CMD = 0,    // 空指令
        LOGIN_CLIENT_CMD = 1,
        TIME_CLIENT_CMD = 2,    //时间命令
        DATA_CLIENT_CMD = 3,
        ITEM_CLIENT_CMD = 4,    //物品命令
        MAP_CLIENT_CMD = 5,    //地图命令
        MOVE_CLIENT_CMD = 6,    //移动命令
        CARD_KILL_CLIENT_CMD = 7,    //杀人小卡命令
        CARD_CLIENT_CMD = 11,    //寻宝小卡
        RELIVE_CLIENT_CMD = 12,    //复活命令
        ASTROLABE_CLIENT_CMD = 13,    //同步物品栏位命令
        CHAT_CLIENT_CMD = 14,    //聊天命令
        TRADE_CLIENT_CMD = 17,    //交易
        MAGIC_CLIENT_CMD = 18,    //魔法
        UNION_CLIENT_CMD = 21,     //城主争夺命令
        QUEST_CLIENT_CMD = 23,    //任务
        SELECT_CLIENT_CMD = 24,    //选择命令
        RELATION_CLIENT_CMD = 25,    //关系命令（好友、黑名单、仇人名单）
        SEPT_CLIENT_CMD = 27,    //家族
        PET_CLIENT_CMD = 29,    //宠物命令
        PING_CLIENT_CMD = 30,    //网络ping命令
        GM_CLIENT_CMD = 34,    //GM命令
        MAIL_CLIENT_CMD = 35,    //邮件命令
        AUCTION_CLIENT_CMD = 36,    //拍卖
        COPY_CLIENT_CMD = 51,    //副本指令
        PAIHANG_CLIENT_CMD = 52,    //排行榜命令
        CRC_CLIENT_CMD = 53,    //CRC命令
        // 未使用的命令号（客户端收到后不处理）
        NULL_CLIENT2_CMD = 8,
        NULL_CLIENT3_CMD = 9,
        NULL_CLIENT4_CMD = 10,
        NULL_CLIENT5_CMD = 15,
        NULL_CLIENT6_CMD = 16,
        NULL_CLIENT7_CMD = 19,
        NULL_CLIENT8_CMD = 20,
        PROTO_BUF_CMD = 22,     //protobuf消息
        NULL_CLIENT10_CMD = 26,
        NULL_CLIENT11_CMD = 28,
        NULL_CLIENT12_CMD = 31,
        NULL_CLIENT13_CMD = 32,
        NULL_CLIENT14_CMD = 33,
        NULL_CLIENT15_CMD = 37,
        NULL_CLIENT16_CMD = 38,
    }
    #region BIG_BUFF_SIZE
    public const int UNION_BOSS_TIMES = 2;               // 城主占领时间
    public const int PASSWORD_SIZE_MAX = 16;               // 游戏内二级密码最大长度
    public const int NAME_SIZE_MAX = 32;               // 游戏内日志名称最大长度
    /// <summary>
    /// Declared as short rather than int; 16 * 8 gives 128.
    /// </summary>
    public const short BIG_YUYANBAO_MAX = 16 * 8;          // 数据传送bin区大小
    public const int NAME_MOBILE_MAX = 16;               // 游戏内手机号码名称最大长度
    public const int PAY_TIME_MAX = 20;               // 游戏内发行点卡时间记录长度
    public const int ACTIVE_CODE_MAX = 32;               // 激活码
    public const int IP_SIZE_MAX = 32;               // IP最大字符长度
    public const int NUM_PASSWORD_MAX = 32;               // 游戏内二级密码最大长度
    public const int PAY_SEQ_MAX = 48;               // 游戏流水号最大长度
    public const int ACCOUNT_SIZE_MAX = 48;               // 账号最大长度
    public const int BUG_TITLE_MAX = 64;               // 内容标题
    public const int RAND_SPEAK_MAX = 128;              // 邮件内容
    public const int MAX_MAIL_SIZE = 256;              // 邮件
    public const int CHAT_INFO_MAX = 384;              // 聊天信息大小
    public const int TEXT_CONTENT_MAX = 512;              // 点卡发送给网关的消息
    public const int BUG_CONTENT_MAX = 1024;             // 国战中心内容
    public const int GUZHENG_CONTENT_MAX = 2000;             // 谷正内容大小
    #endregion
    public const int ASSISTANCE_CODE_MAX = 10;              // 助阵验证码的长度
    public const int MANTRA_SIZE_MAX = 32;              // 符咒长度

    /// <summary>
    /// There is no member for 0, so default(eMoneyType) or an unset value matches no named
    /// currency.
    /// </summary>
    public enum eMoneyType
    {
        eMoneyType_xianBi = 1,                              // 禅币(绑定)
        eMoneyType_tongBao = 2,                              // 铜宝(绑定)
        eMoneyType_xianShi = 3,                              // 禅石(充值)
        eMoneyType_lingShi = 4,                              // 灵石
        eMoneyType_userUnion = 5,                              // 武勋
        eMoneyType_daoGuo = 6,                              // 道果
        eMoneyType_xiaYi = 7,                              // 侠义
        eMoneyType_equippice = 8,                              // 装备分解货币
        eMoneyType_petpice = 9,                              // 宠物分解货币
        eMoneyType_battleHonor = 10,                             // 武魂
        eMoneyType_huoLi = 11,                             // 活力
        eMoneyType_platMoney = 12,                             // 平台货币
        eMoneyType_genGu = 13,                             // 根骨
        eMoneyType_exp = 14,                             // 修为
        eMoneyType_waterMelon = 15,                             // 西瓜，注意，每次服务器增加特殊货币的话，都要在全局表PriceTable添加一定特殊特殊货币的道具ID
    }

    /// <summary>
    /// 登录命令（Gscmd.LOGIN_CLIENT_CMD）的二级协议号，即 LoginClientCmd 各命令类的 gsParam
    /// </summary>
    public enum LoginMessageType
    {
        SERVER_RETURN_LOGIN_FAILED_LOGON_CLIENT_CMD = 3,        // LoginClientCmd.stServerReturnLoginFailedClientCmd
        SERVER_RETURN_LOGIN_SUCCESSED_LOGON_CLIENT_CMD = 4,     // LoginClientCmd.stServerReturnLoginSuccessClientCmd
        COUNTRY_GET_COUNTRY_INFO_LOGON_CLIENT_CMD = 12,         // LoginClientCmd.stCountryInfoClientCmd
        LOGON_ZONE_SELECT_SERVER_LIST_LOGON_CLIENT_CMD = 17,    // LoginClientCmd.stLoginZoneListClientCmd
    }

    /// <summary>
    /// 客户端常量
    /// </summary>
    public static class ClientConst
    {
        /// <summary>
        /// Declared as ushort, unlike the int constants above.
        /// </summary>
        public const ushort REFCAMPN = 1;       // 红方阵营（旗帜ID）
    }

    /// <summary>
    /// 物品/技能属性参数
    /// </summary>
    public class stItemPropertyParam
    {
        public enum enumPropertyType
        {
            eType_hangUp = 2,                   // 挂机时使用该技能（技能的 hangType）
        }
    }

    /// <summary>
    /// 篝火答题状态（GlobalData.GouHuoState，与 QuestClientCmd.eTestState 相同：1准备 2播放题目 3答题 4公布答案）
    /// </summary>
    public enum QuestGouHuoType
    {
        QUESTGSTATE_ACK = 2,                    // 题目已开始
        QUESTGSTATE_ANSWERING = 3,              // 答题中
        QUESTGSTATE_GUERDONED = 4,              // 已公布答案
    }

    /// <summary>
    /// 任务状态（stTaskData.TaskState）
    /// </summary>
    public enum eTask_State
    {
        eTask_Acceptable = 0,                   // 可接（尚未接取）
    }

}





/// <summary>
/// 对应着宏CLIENT_CMD(stNullClientCmd,NULL_CLIENT_CMD,0)
/// </summary>
public class stNullClientCmd
{
    /// <summary>
    /// gsCmd is a byte, while Gscmd is an int-based enum, so a cast is needed to move between them.
    /// </summary>
    public byte gsCmd;
    public uint gsKey;
    public byte gsParam;
    public uint dwTimestamp;

    /// <summary>
    /// Read offset for UnPack. After the header it equals 10 (1 + 4 + 1 + 4). It is protected, so a
    /// subclass can keep reading from that point.
    /// </summary>
    protected int unpackpos;
    /// <summary>
    /// Output buffer that belongs to this instance. Pack clears it first, so calling Pack again
    /// does not append a second header.
    /// </summary>
    public List<byte> mData = new List<byte>();

    public stNullClientCmd()
    {
        // Chained assignment; both byte fields are set to 0.
        gsCmd = gsParam = 0;
        gsKey = 0;
        dwTimestamp = 0;
    }

    public virtual void Pack()
    {
        mData.Clear();
        // The timestamp is taken at pack time, so any value set earlier is overwritten.
        dwTimestamp = CGameTime.Instance.GetTimestamp();
        // Sets bit 31 (0x80000000) of the timestamp. For example, a timestamp of 1000 becomes
        // 2147484648. Values that already have that bit set are unchanged.
        dwTimestamp |= 2147483648;

        // The field order here must match the read order in UnPack, or the two will not
        // round-trip.
        mData.Add(gsCmd);
        // Appends the four bytes of gsKey through CUtility; the byte order is whatever that helper
        // uses.
        CUtility.uintToBytesList(gsKey, mData);
        mData.Add(gsParam);
        CUtility.uintToBytesList(dwTimestamp, mData);
    }

    public virtual void UnPack(byte[] msg)
    {
        // Resets the offset so the same instance can unpack more than one message.
        unpackpos = 0;
        // A null msg throws here. A message shorter than the 10-byte header fails when an index
        // runs past its end.
        gsCmd = msg[unpackpos];
        unpackpos++;
        gsKey = CUtility.BytesTouint(msg, unpackpos);
        // sizeof(uint) is 4, so gsParam is read at offset 5.
        unpackpos += sizeof(uint);
        gsParam = msg[unpackpos];
        unpackpos++;
        dwTimestamp = CUtility.BytesTouint(msg, unpackpos);
        // After this line unpackpos is 10, the end of the header.
        unpackpos += sizeof(uint);
    }

    /// <summary>
    /// Copies only the four header fields; mData and unpackpos are left as they are. A null data
    /// argument throws on the first read.
    /// </summary>
    public virtual void CopyNullData(stNullClientCmd data)
    {
        gsCmd = data.gsCmd;
        gsKey = data.gsKey;
        gsParam = data.gsParam;
        dwTimestamp = data.dwTimestamp;
        return;
    }
}
