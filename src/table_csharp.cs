/*
 * Parses binary table records into row objects, one class per table, each filling its fields
 * through Load(BinaryReader) from table_csharp_interface. Every Load reads fields strictly in
 * stream order, and each string is a UInt16 byte count followed by that many bytes, decoded by
 * CUtility.TdrBytesToStringDefault. Where a row has both Chinese and English text, both are read
 * so the reader stays aligned, and GlobalBehaviour.GetInstance.UseEnglish decides which one is
 * kept. Each Load returns a uint key: either the row ID alone or the ID times 100 or 1000 plus a
 * level. Some tables also split delimited strings into arrays or lists, and some check their
 * content with Debug.Assert.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// One item row. Load reads the fixed numeric fields, then three trailing strings (Chinese
/// description, English name, English description), and keeps the name and description pair for the
/// active language.
/// </summary>
public class ObjectBase : table_csharp_interface
{
    // 物品类型（dwType）
    public enum eObj
    {
        _eObj_Res = 1,                      // 药品
        _eObj_Mount = 2,                    // 变换移动状态的道具（maxhp-1为可用的移动状态）
        _eObj_TogetherGift = 3,             // 赠送好友-鲜花等
        _eObj_EscrowCannon = 4,             // 带祝福烟花
        _eObj_PlayerAttribute_Change = 5,   // 玩家属性-变化
        _eObj_PlayerAttribute_Single = 6,   // 如鹦鹉般学舌-输入文字
        _eObj_Snapshot_LiLian_Start = 7,    // 历练快照
        _eObj_Snapshot_HuiGu_Start = 8,     // 回顾快照
        _eObj_CrossPVP_Item = 9,            // 跨服战场道具
    }
    public uint dwID;
    public string strName;
    public uint dwMaxNum;
    /// <summary>
    /// Holds an eObj value as a raw byte, so compare it against a cast of the enum member.
    /// </summary>
    public byte dwType;
    public byte bBagType;
    public byte bTradeType;
    public byte dwUseType;
    public byte dwCharType;
    public byte dwMinLevel;
    public uint dwSellPrice;
    public byte dwCurrencyType;
    public uint dwIntervalID;
    public uint dwIntervalTime;
    public uint maxhp;
    public uint maxmp;
    public uint maxmatk;
    public byte dwEquipType;
    public byte dwRareSign;
    public uint dwAtkSound;
    public uint trackNpc;
    public string strDesc;
    public uint Load(BinaryReader br)
    {
        this.dwID = br.ReadUInt32();
        // The Chinese name comes early in the record, but the English name comes only at the end.
        // It is held in a local until both names are available for the language choice.
        string s = CUtility.TdrBytesToStringDefault(br.ReadBytes((int)br.ReadUInt16()));
        this.dwMaxNum = br.ReadUInt32();
        this.dwType = br.ReadByte();
        this.bBagType = br.ReadByte();
        this.bTradeType = br.ReadByte();
        this.dwUseType = br.ReadByte();
        this.dwCharType = br.ReadByte();
        this.dwMinLevel = br.ReadByte();
        this.dwSellPrice = br.ReadUInt32();
        this.dwCurrencyType = br.ReadByte();
        this.dwIntervalID = br.ReadUInt32();
        this.dwIntervalTime = br.ReadUInt32();
        this.maxhp = br.ReadUInt32();
        this.maxmp = br.ReadUInt32();
        this.maxmatk = br.ReadUInt32();
        this.dwEquipType = br.ReadByte();
        this.dwRareSign = br.ReadByte();
        this.dwAtkSound = br.ReadUInt32();
        this.trackNpc = br.ReadUInt32();
        // All three trailing strings are read even when only one language is used. Skipping any of
        // them would leave the reader in the middle of this record, and every field read after it
        // would be misparsed.
        string chineseDesc = CUtility.TdrBytesToStringDefault(br.ReadBytes((int)br.ReadUInt16()));
        string englishName = CUtility.TdrBytesToStringDefault(br.ReadBytes((int)br.ReadUInt16()));
        string englishDesc = CUtility.TdrBytesToStringDefault(br.ReadBytes((int)br.ReadUInt16()));
        if (GlobalBehaviour.GetInstance.UseEnglish)
        {
            this.strName = englishName;
            this.strDesc = englishDesc;
        }
        else
        {
            this.strName = s;
            this.strDesc = chineseDesc;
        }
        // Runs after the language choice, so it checks whichever name was kept. IndexOf returns -1
        // when no "\n" is present, which satisfies 0 > -1. A name with a newline logs the message,
        // and loading goes on because Unity's Debug.Assert does not throw.
        Debug.Assert(0 > strName.IndexOf("\n"), "有换行:"+ strName);

        return this.dwID;
    }
}

/// <summary>
/// One NPC row. Load reads the base stats, builds the dialog and voice arrays from ';'-separated
/// strings, asserts several table-content rules, reads seven voice IDs, and only then picks the
/// display name, because the English name is the last field.
/// </summary>
public class NpcBase : table_csharp_interface
{
    public uint dwID;
    public string strName;
    public uint dwType;
    public uint dwLevel;
    public ushort dwMoveInterval;
    public ushort dwAtkInterval;
    public ushort wdIgnoreSign;
    public byte byMoveType;
    public byte byPetAi;

    /// <summary>
    /// After Load this is never null: an empty source string gives a zero-length array, otherwise
    /// one entry per ';'-separated segment.
    /// </summary>
    public string[] dialogs;

    /// <summary>
    /// Uses the same rule as dialogs: zero-length when the source is empty, otherwise split on ';'.
    /// For task NPCs it is checked to line up index-for-index with dialogs.
    /// </summary>
    public string[] voices;
    public ushort idlevoice;   //闲置语音
    public ushort createvoice; //出生语音
    public ushort deathvoice;//ID,根据语音表
    public ushort enragevoice;//ID,根据语音表
    public ushort unenragevoice;//ID,根据语音表
    public ushort fightvoice;//ID,根据语音表
    public ushort injurevoice;//ID,根据语音表
    internal enum eNpcType : Int32
    {
        NPC_TYPE_NORMAL = 1,		//普通npc
        NPC_TYPE_JY = 2,			//经验野怪
        NPC_TYPE_LBOSS = 3,		//野外团队boss
        NPC_TYPE_FUBEN = 4,		//副本怪
        NPC_TYPE_PET =5,			//宠物
        NPC_TYPE_TASK =7,			//任务NPC
        NPC_TYPE_GUARD =8,		//图腾守卫
        NPC_TYPE_CAR= 9,					//运货马车
        NPC_TYPE_TOTEM  =10,		//图腾
        NPC_TYPE_FUBEN_2 =11,		//副本怪（刷新模式由策划填写）
        NPC_TYPE_NORMAL_2=12,//普通NPC（默认可攻击）
        NPC_TYPE_ZHUANSHITA=21,	//转生塔
        NPC_TYPE_TRAP=23,	//陷阱
        NPC_TYPE_SURFACE=29,	//地表Npc
        NPC_TYPE_36 = 30,               //36慧益堂官员
        NPC_TYPE_PBOSS = 31,//个人(世界)boss。
        NPC_TYPE_YEWAI_BOSS	=32,	//野外BOSS
        NPC_TYPE_YEWAI_XIAODI	=33,	//野外小地怪
        NPC_TYPE_WORLD_BOSS		=34,	//大世界boss

        NPC_TYPE_UNION			=35,		//家族npc
        NPC_TYPE_LIANZHAN		=36,		//联战boss

        NPC_TYPE_CAIJI			=38,		//采集npc
        NPC_TYPE_TIAN_SHEN		=39,		//植树中吗 不能被拉扯
        NPC_TYPE_MOZU_XIAODI		=43,	//上古塔中的小地怪
        NPC_TYPE_DAO_CAO = 47, //捣草npc
        NPC_TYPE_MOBA_TOWER = 52,	//moba战场防御塔
    };
    /// <summary>
    /// Cuts the name at the last opening parenthesis, ASCII or full-width. For example,
    /// "Guard(Elite)" becomes "Guard", and "A(b)(c)" becomes "A(b)". A name with neither bracket is
    /// returned whole.
    /// </summary>
    public string GetNpcNameNoDesc()
    {
        int index = strName.LastIndexOfAny(anychar);
        if (index != -1)
        {
            return strName.Substring(0, index);
        }
        return strName;
    }
    /// <summary>
    /// Holds both the ASCII '(' and the full-width '（', so names written with either bracket style
    /// are trimmed.
    /// </summary>
    char[] anychar = { '(', '（' };
    /// <summary>
    /// A plain cast of dwType. A value with no matching member still converts without error, so a
    /// switch over eType needs a default case.
    /// </summary>
    internal eNpcType eType
    {
        get
        {
            return (eNpcType)dwType;
        }
    }
    /// <summary>
    /// A plain cast of the raw byte. A value of 0 is what the assertion in Load rejects for most
    /// NPC types.
    /// </summary>
    internal UserMagicClientCmd.eMoveType MoveType
    {
        get
        {
            return (UserMagicClientCmd.eMoveType)byMoveType;
        }
    }

    public uint Load(BinaryReader br)
    {
        this.dwID = br.ReadUInt32();
        string chineseName = CUtility.TdrBytesToStringDefault(br.ReadBytes((int)br.ReadUInt16()));
        this.dwType = br.ReadUInt32();
        this.dwLevel = br.ReadUInt32();
        this.dwMoveInterval = br.ReadUInt16();
        this.dwAtkInterval = br.ReadUInt16();
        this.wdIgnoreSign = br.ReadUInt16();
        this.byMoveType = br.ReadByte();
        this.byPetAi = br.ReadByte();

        string cdialog = CUtility.TdrBytesToStringDefault(br.ReadBytes((int)br.ReadUInt16()));
        string edialog = CUtility.TdrBytesToStringDefault(br.ReadBytes((int)br.ReadUInt16()));
        // The English dialog replaces the Chinese one only when it is non-empty, so an
        // untranslated row falls back to Chinese. The name, by contrast, switches to English with
        // no fallback.
        if (GlobalBehaviour.GetInstance.UseEnglish 
            && !string.IsNullOrEmpty(edialog))
        {
            cdialog = edialog;
        }
        // An empty string would split into one empty element. Checking first gives a true
        // zero-length array instead.
        if (string.IsNullOrEmpty(cdialog))
        {
            dialogs = new string[0];
        }
        else
        {dialogs = cdialog.Split(';');}

        string cvoice = CUtility.TdrBytesToStringDefault(br.ReadBytes((int)br.ReadUInt16()));
        if (string.IsNullOrEmpty(cvoice))
        {
            voices = new string[0];
        }
        else
        {voices = cvoice.Split(';');}
        // Flags blank segments from doubled or trailing separators. For example, "a;;b" splits
        // into "a", "", "b" and triggers the message for the middle entry.
        foreach (string voice in voices)
        {
            Debug.Assert(!string.IsNullOrWhiteSpace(voice), cvoice + ",分割出空声音");
        }
        // 任务npc，对话和声音的数量应该是相同的
        if ((uint)eNpcType.NPC_TYPE_TASK  == this.dwType
            && 0 < cvoice.Length)
        {
            bool b = dialogs.Length == voices.Length;
            Debug.Assert(b, "" +dialogs.Length+ "=dialogs,voices=" + voices.Length + "," + cvoice + "," + cdialog 
                + "," + dwID + ",dwType=" + this.dwType);
        }
        // The MoveType check runs for every type except task, gathering (CAIJI) and DAO_CAO NPCs.
        // Its message uses the local chineseName because strName has not been assigned yet at this
        // point.
        if ((eNpcType.NPC_TYPE_TASK != eType) // 任务怪不用填
            && (eNpcType.NPC_TYPE_CAIJI != eType)// 采集怪不用填
            && (eNpcType.NPC_TYPE_DAO_CAO != eType)// 捣草怪不用填
            )
        {
            // IDs 8051 through 8055, inclusive at both ends, skip the MoveType check. Every other
            // ID of the checked types must have a non-zero move type.
            if ((8051 > dwID) || (8055 < dwID))// 世界boss不用填
            {// 配了活动的BOSS
                Debug.Assert(0 < (int)MoveType, "" + chineseName + ",Npc " + dwID +",eType=" + eType 
                    +",MoveType不能填0");
            }
        }

        //这里是读取语音表的相关内容
        idlevoice = br.ReadUInt16();
        createvoice = br.ReadUInt16();
        deathvoice = br.ReadUInt16();
        enragevoice = br.ReadUInt16();
        unenragevoice = br.ReadUInt16();
        fightvoice = br.ReadUInt16();
        injurevoice = br.ReadUInt16();

        // The English name is the final field of the record, which is why the name choice happens
        // at the very end of Load.
        string englishName = CUtility.TdrBytesToStringDefault(br.ReadBytes((int)br.ReadUInt16()));
        if (GlobalBehaviour.GetInstance.UseEnglish)
        { this.strName = englishName; }
        else
        { this.strName = chineseName; }

        return this.dwID;
    }
}

/// <summary>
/// One skill row per skill and level. The key from Load packs both values, so each level of a skill
/// is a separate entry.
/// </summary>
public class SkillBase : table_csharp_interface
{
    public ushort wdID;
    public string pstrName;
    public byte byLevel;
    public byte bySerialType;
    public uint dwIntervalTime;
    public uint dwInitialCD;
    public string strSkillStatus;
    public uint dwDis;
    public ushort wdAtkCount;
    public string strDesc;
    public uint dwTarget;
    public ushort wType;
    public ushort wCastType;
    public ushort wSource;
    public ushort wCastFlow;
    public uint dwLastTime;
    public uint dwIntervalHit;
    public byte byCastFlag;
    public uint strSkillAttackCircle;
    public byte byType;
    public byte wdAutoCast;
    public byte byEffectType;
    public byte byTargetPosType;
    public float fCostTime;
    public float fLastTime;
    public byte byUseCondition;
    public string strLevelUp;
    public byte byUpLevel;
    public ushort useSound;
    public ushort flySound;
    public ushort hitSound;
    public ushort useVoice;
    public uint Load(BinaryReader br)
    {
        this.wdID = br.ReadUInt16();
        string s = CUtility.TdrBytesToStringDefault(br.ReadBytes((int)br.ReadUInt16()));
        this.byLevel = br.ReadByte();
        this.bySerialType = br.ReadByte();
        this.dwIntervalTime = br.ReadUInt32();
        this.dwInitialCD = br.ReadUInt32();
        // Stored in one language only. No English counterpart is read for it.
        this.strSkillStatus = CUtility.TdrBytesToStringDefault(br.ReadBytes((int)br.ReadUInt16()));
        this.dwDis = br.ReadUInt32();
        this.wdAtkCount = br.ReadUInt16();
        string chineseDesc = CUtility.TdrBytesToStringDefault(br.ReadBytes((int)br.ReadUInt16()));
        this.dwTarget = br.ReadUInt32();
        this.wType = br.ReadUInt16();
        this.wCastType = br.ReadUInt16();
        this.wSource = br.ReadUInt16();
        this.wCastFlow = br.ReadUInt16();
        this.dwLastTime = br.ReadUInt32();
        this.dwIntervalHit = br.ReadUInt32();
        this.byCastFlag = br.ReadByte();
        this.strSkillAttackCircle = br.ReadUInt32();
        this.byType = br.ReadByte();
        this.wdAutoCast = br.ReadByte();
        this.byEffectType = br.ReadByte();
        this.byTargetPosType = br.ReadByte();
        // Both times are stored as UInt16 and scaled by 0.001, so a raw 1500 becomes 1.5f. The
        // largest possible value is 65.535f.
        this.fCostTime = (float)br.ReadUInt16() * 0.001f;
        this.fLastTime = (float)br.ReadUInt16() * 0.001f;
        this.byUseCondition = br.ReadByte();
        // Like strSkillStatus, this string is stored in one language only.
        this.strLevelUp = CUtility.TdrBytesToStringDefault(br.ReadBytes((int)br.ReadUInt16()));
        this.byUpLevel = br.ReadByte();
        this.useSound = br.ReadUInt16();
        this.flySound = br.ReadUInt16();
        this.hitSound = br.ReadUInt16();
        this.useVoice = br.ReadUInt16();
        string englishName = CUtility.TdrBytesToStringDefault(br.ReadBytes((int)br.ReadUInt16()));
        string englishDesc = CUtility.TdrBytesToStringDefault(br.ReadBytes((int)br.ReadUInt16()));
        if (GlobalBehaviour.GetInstance.UseEnglish)
        {
            this.pstrName = englishName;
            this.strDesc = englishDesc;
        }
        else
        {
            this.pstrName = s;
            this.strDesc = chineseDesc;
        }
        // The key is ID × 100 + level. For example, skill 12 at level 3 gives 1203.
        return (uint)(this.wdID * 100) + (uint)this.byLevel;
    }
}

/// <summary>
/// One row per spirit ID and level, with a localized name and description plus an upNum count.
/// </summary>
public class DragonSpirit : table_csharp_interface
{
    public byte dwID;
    public string strName;
    public byte byLevel;
    public string desc;
    public ushort upNum;
    public uint Load(BinaryReader br)
    {
        this.dwID = br.ReadByte();
        string s = CUtility.TdrBytesToStringDefault(br.ReadBytes((int)br.ReadUInt16()));
        this.byLevel = br.ReadByte();
        string chineseDesc = CUtility.TdrBytesToStringDefault(br.ReadBytes((int)br.ReadUInt16()));
        this.upNum = br.ReadUInt16();
        string englishName = CUtility.TdrBytesToStringDefault(br.ReadBytes((int)br.ReadUInt16()));
        string englishDesc = CUtility.TdrBytesToStringDefault(br.ReadBytes((int)br.ReadUInt16()));
        if (GlobalBehaviour.GetInstance.UseEnglish)
        {
            this.strName = englishName;
            this.desc = englishDesc;
        }
        else
        {
            this.strName = s;
            this.desc = chineseDesc;
        }
        // The key is ID × 100 + level. For example, ID 4 at level 7 gives 407.
        return (uint)(this.dwID * 100) + (uint)this.byLevel;
    }
}
public class DragonTotem : table_csharp_interface
{
    public byte dwID;
    public string strName;
    public byte starLv;
    public string strDesc;
    public byte addLevel;
    /// <summary>
    /// Always two entries after Load, read as two consecutive UInt16 values.
    /// </summary>
    public ushort[] needCount;
    public uint Load(BinaryReader br)

    {
        this.dwID = br.ReadByte();
        string s = CUtility.TdrBytesToStringDefault(br.ReadBytes((int)br.ReadUInt16()));
        this.starLv = br.ReadByte();
        string s2 = CUtility.TdrBytesToStringDefault(br.ReadBytes((int)br.ReadUInt16()));
        this.addLevel = br.ReadByte();
        this.needCount = new ushort[2];
        this.needCount[0] = br.ReadUInt16();
        this.needCount[1] = br.ReadUInt16();
        string englishName = CUtility.TdrBytesToStringDefault(br.ReadBytes((int)br.ReadUInt16()));
        string englishDesc = CUtility.TdrBytesToStringDefault(br.ReadBytes((int)br.ReadUInt16()));
        if (GlobalBehaviour.GetInstance.UseEnglish)
        {
            this.strName = englishName;
            this.strDesc = englishDesc;
        }
        else
        {
            this.strName = s;
            this.strDesc = s2;
        }
        // The key is ID × 100 + star level. For example, ID 2 at star 5 gives 205.
        return (uint)(this.dwID * 100) + (uint)this.starLv;
    }
}
/// <summary>
/// A skill-upgrade cost row: money plus a list of object IDs parsed from a ':'-separated string.
/// </summary>
public class SkillUp : table_csharp_interface
{
    public byte bdID;
    public byte bLevel;
    public uint dwCostMoney;
    public uint[] makeObjectArray;
    public uint Load(BinaryReader br)

    {
        this.bdID = br.ReadByte();
        this.bLevel = br.ReadByte();
        this.dwCostMoney = br.ReadUInt32();
        // Segments that are not unsigned integers are dropped silently by TryParse. For example,
        // "101:abc:202" yields [101, 202], and an empty string yields an empty array.
        string[] ObjectString = CUtility.TdrBytesToStringDefault(br.ReadBytes((int)br.ReadUInt16())).Split(':');
        uint value = 0;
        List<uint> object_List = new List<uint>();
        for (int i = 0; i < ObjectString.Length; i++)
        {
            if (uint.TryParse(ObjectString[i], out value))
            {
                object_List.Add(value);
            }
        }
        makeObjectArray = object_List.ToArray();

        // This table uses a multiplier of 1000 rather than 100: bdID 3 at level 5 gives 3005.
        return (uint)(this.bdID * 1000) + (uint)this.bLevel;
    }

}
/// <summary>
/// Purely numeric row with no strings. Every field is read in the order listed.
/// </summary>
public class SkillMental:table_csharp_interface
{
    public  byte bdID;
    public  byte bLevel;
    public  uint dwCostMoney;
    public  uint dwCostExp;
    public  byte type;
    public  ushort value;
    public uint Load(BinaryReader br)
    {
        this.bdID = br.ReadByte();
        this.bLevel=br.ReadByte();
        this.dwCostMoney = br.ReadUInt32();
        this.dwCostExp=br.ReadUInt32();
        this.type = br.ReadByte();
        this.value = br.ReadUInt16();
        // Uses the same ×1000 key scheme as SkillUp. For example, bdID 2 at level 10 gives 2010.
        return (uint)(this.bdID * 1000) + (uint)this.bLevel;
    }
}

public class SkillMentalMoba : table_csharp_interface
{
    //ID,技能ID导6
    //Skill_Class,技能系BYTE导7
    //Skill_Level,技能等级WORD导6
    //Skill_Name,技能名称STR[32]导50
    //Money,升级所需金钱UINT导6
    //Attribute_Type1,特性参数1BYTE导7
    //Attribute_Value1,特性值1WORD导8
    //Attribute_Type2,特性参数2BYTE导7
    //Attribute_Value2,特性值2WORD导8
    //Attribute_Type3,特性参数3BYTE导7
    //Attribute_Value3,特性值3WORD导8
    //Skill_Need_ID1,需求技能ID(消耗)BYTE导8
    //Skill_Need_Level1,需求技能等级BYTE导8
    //Skill_Need_ID2,需求技能ID(消耗)BYTE导8
    //Skill_Need_Level2,需求技能等级BYTE导8
    //Skill_Need_ID3,需求技能ID(消耗)BYTE导8
    //Skill_Need_Level3,需求技能等级BYTE导8
    //Desc,描述STR[128]导130
    public struct FV
    {
        /// <summary>
        /// Cast straight from a byte, so values outside the enum are kept as they are.
        /// </summary>
        public ItemClientCmd.eFightValue eFv;
        public ushort fightValue;
    }
    public  byte id;
    public  byte level;
    public  byte skillClass;
    public  string name;
    public  uint money;
    public  string desc;
    /// <summary>
    /// Created with the object and only appended to in Load. Calling Load twice on the same
    /// instance would add a second set of entries.
    /// </summary>
    public  System.Collections.Generic.List<FV> listFV = new System.Collections.Generic.List<FV>();

    public struct NeedSkillDownGrade
    {
        public byte id;
        public byte level;
    }
    /// <summary>
    /// Like listFV, this list is only appended to, never cleared, by Load.
    /// </summary>
    public  System.Collections.Generic.List<NeedSkillDownGrade> listDownGrade = new System.Collections.Generic.List<NeedSkillDownGrade>();

    public uint Load(BinaryReader br)
    {
        this.id = br.ReadByte();
        // The class byte comes before the level byte in the stream, which is the opposite of the
        // field declaration order.
        this.skillClass = br.ReadByte();
        this.level = br.ReadByte();
        string cname = CUtility.TdrBytesToStringDefault(br.ReadBytes((int)br.ReadUInt16()));
        string ename = CUtility.TdrBytesToStringDefault(br.ReadBytes((int)br.ReadUInt16()));

        name = GlobalBehaviour.GetInstance.UseEnglish ? ename : cname;
        money = br.ReadUInt32();
        // Three fixed type/value slots are always read. A slot is kept only when its value is
        // non-zero. For example, values 50, 0 and 20 keep only the first and third.
        for (int i = 0; i < 3; ++i)
        {
            FV eachFV = new FV();
            eachFV.eFv = (ItemClientCmd.eFightValue)br.ReadByte();
            eachFV.fightValue = br.ReadUInt16();
            if (0 != eachFV.fightValue)
            {
                listFV.Add(eachFV);
            }
        }
        for (int i = 0; i < 3; ++i)
        {
            NeedSkillDownGrade needSkillDownGrade = new NeedSkillDownGrade();
            needSkillDownGrade.id = br.ReadByte();
            needSkillDownGrade.level = br.ReadByte();
            // A prerequisite is kept only when both its ID and its level are non-zero, so a slot
            // like (5, 0) is dropped.
            if (0 < needSkillDownGrade.id
                && 0 < needSkillDownGrade.level)
            {
                this.listDownGrade.Add(needSkillDownGrade);
            }
        }

        string cdesc = CUtility.TdrBytesToStringDefault(br.ReadBytes((int)br.ReadUInt16()));
        string edesc = CUtility.TdrBytesToStringDefault(br.ReadBytes((int)br.ReadUInt16()));
        this.desc = GlobalBehaviour.GetInstance.UseEnglish ? edesc : cdesc;

        // Uses GetKey so the stored key and any lookup key are built the same way.
        return GetKey(id,level);
    }
    /// <summary>
    /// Static, so a key can be built without a row. For example, id 7 and level 12 give 7012. A
    /// level of 1000 or more cannot occur, because level is a byte.
    /// </summary>
    public static uint GetKey(byte id, byte level)
    {
        return (uint)(id * 1000) + (uint)level;
    }
}

public class Voice : table_csharp_interface
{
    public uint dwID;
    public string path;
    public string content;
    // 剧情字幕板：说的话、说话人类型、说话的英雄（表中没有这两项，0为旁白）
    public string voice { get { return content; } }
    /// <summary>
    /// Load never reads type or heroId from the stream, so they stay 0 after loading.
    /// </summary>
    public byte type;
    public uint heroId;
    /// <summary>
    /// Only content is localized. The path field has a single value shared by both languages.
    /// </summary>
    public uint Load(BinaryReader br)
    {
        this.dwID = br.ReadUInt32();
        this.path = CUtility.TdrBytesToStringDefault(br.ReadBytes((int)br.ReadUInt16()));
        string s = CUtility.TdrBytesToStringDefault(br.ReadBytes((int)br.ReadUInt16()));
        string englishContent = CUtility.TdrBytesToStringDefault(br.ReadBytes((int)br.ReadUInt16()));
        if (GlobalBehaviour.GetInstance.UseEnglish)
        {
            content = englishContent;
        }
        else
        {
            content = s;
        }
        return dwID;
    }
}

/// <summary>
/// A story text row. content and name follow the language setting, while text is stored in a single
/// version.
/// </summary>
public class Story : table_csharp_interface
{
    // 剧情类型（type）
    public enum EventType
    {
        任务 = 1,   // 主线任务
        支线 = 2,
        境界 = 3,
    }

    public uint dwID;
    public byte type;
    public byte menpai;
    public string content;
    public string name;
    public string text;
    public uint Load(BinaryReader br)
    {
        this.dwID = br.ReadUInt32();
        this.type = br.ReadByte();
        this.menpai = br.ReadByte();
        string s = CUtility.TdrBytesToStringDefault(br.ReadBytes((int)br.ReadUInt16()));
        string s2 = CUtility.TdrBytesToStringDefault(br.ReadBytes((int)br.ReadUInt16()));
        // text has no English counterpart and is kept as read.
        this.text = CUtility.TdrBytesToStringDefault(br.ReadBytes((int)br.ReadUInt16()));
        string englishContent = CUtility.TdrBytesToStringDefault(br.ReadBytes((int)br.ReadUInt16()));
        string englishName = CUtility.TdrBytesToStringDefault(br.ReadBytes((int)br.ReadUInt16()));
        if (GlobalBehaviour.GetInstance.UseEnglish)
        {
            this.content = englishContent;
            this.name = englishName;
        }
        else
        {
            this.content = s;
            this.name = s2;
        }
        return this.dwID;
    }
}

/// <summary>
/// A help entry whose title and content follow the language setting. The key is the UInt16 ID
/// widened to uint.
/// </summary>
public class Help : table_csharp_interface
{
    public ushort dwID;
    public byte plat;
    public string title;
    public string content;
    public uint Load(BinaryReader br)
    {
        this.dwID = br.ReadUInt16();
        this.plat = br.ReadByte();
        string s = CUtility.TdrBytesToStringDefault(br.ReadBytes((int)br.ReadUInt16()));
        string s2 = CUtility.TdrBytesToStringDefault(br.ReadBytes((int)br.ReadUInt16()));
        string englishTitle = CUtility.TdrBytesToStringDefault(br.ReadBytes((int)br.ReadUInt16()));
        string englishContent = CUtility.TdrBytesToStringDefault(br.ReadBytes((int)br.ReadUInt16()));
        if (GlobalBehaviour.GetInstance.UseEnglish)
        {
            title = englishTitle;
            content = englishContent;
        }
        else
        {
            title = s;
            content = s2;
        }
        return this.dwID;
    }
}

//成就
public class AchievementTable : table_csharp_interface
{
    // 成就分类（type）
    public enum eAchievement
    {
        eGrow = 1,      // 成长
        eTask = 2,      // 任务
        eActivity = 3,  // 活动
        eOther = 4,     // 其他
    }

    /// <summary>
    /// Bit masks tested against the flag byte. For example, a flag of 5 sets HasTitle and
    /// ShowProcess but not HighestLevel.
    /// </summary>
    public enum eAchFlagMask
    {
        HasTitle = 1,//拥有称号
        HighestLevel =2,//最高等级
        ShowProcess=4//显示进度
    }
    
    public ushort id;
    public byte level;
    public byte type;
    public string name;
    public string des;
    public byte point;
    /// <summary>
    /// Combines eAchFlagMask bits, and it is read only through the three methods below.
    /// </summary>
    public byte flag;
    public uint Load(BinaryReader br)
    {
        this.id = br.ReadUInt16();
        this.level = br.ReadByte();
        this.type = br.ReadByte();
        string s = CUtility.TdrBytesToStringDefault(br.ReadBytes((int)br.ReadUInt16()));
        string s2 = CUtility.TdrBytesToStringDefault(br.ReadBytes((int)br.ReadUInt16()));
        this.point = br.ReadByte();
        this.flag = br.ReadByte();
        string englishName = CUtility.TdrBytesToStringDefault(br.ReadBytes((int)br.ReadUInt16()));
        string englishDes = CUtility.TdrBytesToStringDefault(br.ReadBytes((int)br.ReadUInt16()));
        if (GlobalBehaviour.GetInstance.UseEnglish)
        {
            name = englishName;
            des = englishDes;
        }
        else
        {
            name = s;
            des = s2;
        }

        // The key is id × 100 + level. For example, achievement 31 at level 2 gives 3102.
        return (uint)(id*100) + (uint)level;
    }

    /// <summary>
    /// Each of these three tests one bit and ignores the others, so any combination of flags can be
    /// set at the same time.
    /// </summary>
    public bool HasTitle()
    {
        return 0 != (flag & (byte)eAchFlagMask.HasTitle);
    }
    public bool HighestLevel()
    {
        return 0 != (flag & (byte)eAchFlagMask.HighestLevel);
    }
    public bool ShowProcess()
    {
        return 0 != (flag & (byte)eAchFlagMask.ShowProcess);
    }
}


//称号
public class TitleTable : table_csharp_interface
{
    public ushort id;
    public byte level;
    public string name;
    public string des;
    /// <summary>
    /// A title row whose name and description are localized. Its key is built the same way as the
    /// achievement key.
    /// </summary>
    public uint Load(BinaryReader br)
    {
        this.id = br.ReadUInt16();
        this.level = br.ReadByte();
        string s = CUtility.TdrBytesToStringDefault(br.ReadBytes((int)br.ReadUInt16()));
        string s2 = CUtility.TdrBytesToStringDefault(br.ReadBytes((int)br.ReadUInt16()));
        string englishName = CUtility.TdrBytesToStringDefault(br.ReadBytes((int)br.ReadUInt16()));
        string englishDes = CUtility.TdrBytesToStringDefault(br.ReadBytes((int)br.ReadUInt16()));
        if (GlobalBehaviour.GetInstance.UseEnglish)
        {
            name = englishName;
            des = englishDes;
        }
        else
        {
            name = s;
            des = s2;
        }
        // The key is id × 100 + level. For example, id 8 at level 1 gives 801.
        return (uint)(id * 100) + (uint)level;
    }

}

//交互玩法
public class NavgationTable : table_csharp_interface
{
    public ushort id;
    public string name;
    public byte level;
    public string content;
    public uint Load(BinaryReader br)
    {
        this.id = br.ReadUInt16();
        string s = CUtility.TdrBytesToStringDefault(br.ReadBytes((int)br.ReadUInt16()));
        this.level = br.ReadByte();
        // content has a single version. Only the name has an English alternative.
        this.content = CUtility.TdrBytesToStringDefault(br.ReadBytes((int)br.ReadUInt16()));
        string englishName = CUtility.TdrBytesToStringDefault(br.ReadBytes((int)br.ReadUInt16()));
        if (GlobalBehaviour.GetInstance.UseEnglish)
        {
            name = englishName;
        }
        else
        {
            name = s;
        }
        // The key is the ID alone. The level is stored but not part of the key.
        return id;
    }
}


//神石以及等级对应的精力上限
public class LevelTable : table_csharp_interface
{
    public byte level;
    public ushort vitalityLimit;
    public uint shenShi;
    public uint shenJingAddQiPo;
    public string strShenJing;
    /// <summary>
    /// A per-level row whose key is the level itself, so there is at most 255 distinct keys.
    /// </summary>
    public uint Load(BinaryReader br)
    {
        this.level = br.ReadByte();
        this.vitalityLimit = br.ReadUInt16();
        this.shenShi = br.ReadUInt32();
        this.shenJingAddQiPo = br.ReadUInt32();
        string cShenJing = CUtility.TdrBytesToStringDefault(br.ReadBytes((int)br.ReadUInt16()));
        string eShenjing = CUtility.TdrBytesToStringDefault(br.ReadBytes((int)br.ReadUInt16()));
        if (GlobalBehaviour.GetInstance.UseEnglish)
        {
            this.strShenJing = eShenjing;
        }
        else
        {
            this.strShenJing = cShenJing;
        }
        return level;
    }
}

/// <summary>
/// A card row with 12 skill strings in one language and 11 state strings in both languages. The
/// active language's state list is kept as a whole.
/// </summary>
public class CardBase : table_csharp_interface
{
    /// <summary>
    /// Starts as "" so the name is never null before Load runs.
    /// </summary>
    public string strName = "";
    public byte dwID;
    public List<string> strSkillList;
    public string strExtraDesc;
    public List<string> strStateList;

    public uint Load(BinaryReader br)
    {
        this.dwID = br.ReadByte();
        string sName = CUtility.TdrBytesToStringDefault(br.ReadBytes((int)br.ReadUInt16()));
        strSkillList = new List<string>();
        // Twelve skill strings are always read, empty ones included, so indexes 0 to 11 are always
        // present.
        for (int i = 0; i < 12; i++)
        {
            strSkillList.Add(CUtility.TdrBytesToStringDefault(br.ReadBytes((int)br.ReadUInt16())));
        }
        string cstrExtraDesc = CUtility.TdrBytesToStringDefault(br.ReadBytes((int)br.ReadUInt16()));

        List<string> cstrStateList = new List<string>();
        // Eleven state strings per language. The English block repeats this count after the
        // English name and description.
        for (int i = 0; i < 11; i++)
        {
            cstrStateList.Add(CUtility.TdrBytesToStringDefault(br.ReadBytes((int)br.ReadUInt16())));
        }
        string englishCName = CUtility.TdrBytesToStringDefault(br.ReadBytes((int)br.ReadUInt16()));
        string englishCExtraDesc = CUtility.TdrBytesToStringDefault(br.ReadBytes((int)br.ReadUInt16()));

        List<string> englishCStateList = new List<string>();
        for (int i = 0; i < 11; i++)
        {
            englishCStateList.Add(CUtility.TdrBytesToStringDefault(br.ReadBytes((int)br.ReadUInt16())));
        }

        // The whole list reference is swapped, so strStateList always has 11 entries in one
        // language.
        if (GlobalBehaviour.GetInstance.UseEnglish)
        {
            this.strName = englishCName;
            this.strExtraDesc = englishCExtraDesc;
            this.strStateList = englishCStateList;
        }
        else
        {
            this.strName = sName;
            this.strExtraDesc = cstrExtraDesc;
            this.strStateList = cstrStateList;
        }

        return this.dwID;
    }
}

/// <summary>
/// A hero row with a localized name and two UInt16 values named injure and death.
/// </summary>
public class CardHero : table_csharp_interface
{
    public byte dwID;
    public string strName;
    public byte gender;
    public ushort injure;
    public ushort death;

    public uint Load(BinaryReader br)
    {
        this.dwID = br.ReadByte();
        string chineseName = CUtility.TdrBytesToStringDefault(br.ReadBytes((int)br.ReadUInt16()));
        this.gender = br.ReadByte();
        this.injure = br.ReadUInt16();
        this.death = br.ReadUInt16();
        string englishName = CUtility.TdrBytesToStringDefault(br.ReadBytes((int)br.ReadUInt16()));
        if (GlobalBehaviour.GetInstance.UseEnglish)
        {
            this.strName = englishName;
        }
        else
        {
            this.strName = chineseName;
        }
        return this.dwID;
    }
}

/// <summary>
/// A buff row with sounds, a special byte, a time flag and a localized name and description.
/// </summary>
public class BuffBase : table_csharp_interface//BUFF的相关信息
{
    public ushort dwID;
    public string strName;
    public ushort dwAddSound;
    public ushort dwStaySound;
    public byte bySpecial;
    public bool bCalcTime;
    public string strDes;

    public uint Load(BinaryReader br)
    {
        dwID = br.ReadUInt16();
        string chineseName = CUtility.TdrBytesToStringDefault(br.ReadBytes((int)br.ReadUInt16()));
        dwAddSound = br.ReadUInt16();
        dwStaySound = br.ReadUInt16();
        bySpecial = br.ReadByte();
        // Only a byte equal to 1 becomes true. Values 0, 2 and higher all give false.
        bCalcTime = (br.ReadByte() == 1) ? true : false;
        string chineseDes = CUtility.TdrBytesToStringDefault(br.ReadBytes((int)br.ReadUInt16()));
        string englishName = CUtility.TdrBytesToStringDefault(br.ReadBytes((int)br.ReadUInt16()));
        string englishDes = CUtility.TdrBytesToStringDefault(br.ReadBytes((int)br.ReadUInt16()));
        if (GlobalBehaviour.GetInstance.UseEnglish)
        {
            strName = englishName;
            strDes = englishDes;
        }
        else
        {
            strName = chineseName;
            strDes = chineseDes;
        }
        return dwID;
    }
}
/// <summary>
/// One row holding 31 attributes, each with three values. Each attribute comes from a '-'-separated
/// string, and each array slot 0–2 maps to one of the three parts.
/// </summary>
public class ClientMakeObj : table_csharp_interface
{
    /// <summary>
    /// Each array has three slots, filled by Load from the three parts of the matching attribute
    /// string.
    /// </summary>
    public ushort[] mvspeed = new ushort[3];
    public ushort[] atrating = new ushort[3];
    public ushort[] akdodge = new ushort[3];
    public ushort[] hpr = new ushort[3];
    public ushort[] incgold = new ushort[3];
    public ushort[] doublexp = new ushort[3];
    public ushort[] mf = new ushort[3];
    public ushort[] dpddam = new ushort[3];
    public ushort[] dmddam = new ushort[3];
    public uint[] maxhp = new uint[3];
    public uint[] atk = new uint[3];
    public uint[] pdef = new uint[3];
    public uint[] mdef = new uint[3];
    public ushort[] totalmaxhprate = new ushort[3];
    public ushort[] totalpdamrate = new ushort[3];
    public ushort[] totalpdefrate = new ushort[3];
    public ushort[] totalmdefrate = new ushort[3];
    public ushort[] bang = new ushort[3];
    public ushort[] hitRecovery = new ushort[3];
    public ushort[] xiXue = new ushort[3];
    public ushort[] ignorepdef = new ushort[3];
    public ushort[] ignoremdef = new ushort[3];
    public ushort[] bangdef = new ushort[3];
    public ushort[] alldef = new ushort[3];
    public ushort[] hpaddupa = new ushort[3];
    public ushort[] hpaddupd = new ushort[3];
    public ushort[] npcdamage = new ushort[3];
    public ushort[] npcdefence = new ushort[3];
    public ushort[] qipo = new ushort[3];
    public ushort[] flySpeed = new ushort[3];
    public ushort[] swimSpeed = new ushort[3];

    public uint dwID;
    public uint Load(BinaryReader br)
    {
        dwID = br.ReadUInt32();
        // Rows are attributes in stream order, and columns are the three destination slots for
        // each attribute.
        string[,] strAtt = new string[31, 3];
        for (int i = 0; i < 31; i++)
        {
            string strBuf = CUtility.TdrBytesToStringDefault(br.ReadBytes((int)br.ReadUInt16()));
            // Only one trailing ';' is removed. For example, "5-10-20;" becomes "5-10-20".
            if (strBuf.EndsWith(";"))
            {
                strBuf = strBuf.Substring(0, strBuf.Length - 1);
            }
            // Anything other than exactly three parts is treated as all zeros. This covers an
            // empty string, "5-10", or a leftover second ';'.
            string[] strVal = strBuf.Split('-');
            if (strVal.Length == 3)
            {
                // The parts are rotated: the second part goes to slot 0, the third to slot 1 and
                // the first to slot 2. For example, "5-10-20" fills slots 0, 1 and 2 with 10, 20
                // and 5.
                strAtt[i, 0] = strVal[1];
                strAtt[i, 1] = strVal[2];
                strAtt[i, 2] = strVal[0];
            }
            else
            {
                strAtt[i, 2] = strAtt[i, 1] = strAtt[i, 0] = "0";
            }

        }
        // Attribute order is fixed by row index. Rows 9 to 12 parse as uint, and all other rows as
        // ushort. Non-numeric text, or a number too large for its type, makes Parse throw.
        for (int i = 0; i < 3; i++)
        {
            mvspeed[i] = ushort.Parse(strAtt[0, i]);
            atrating[i] = ushort.Parse(strAtt[1, i]);
            akdodge[i] = ushort.Parse(strAtt[2, i]);
            hpr[i] = ushort.Parse(strAtt[3, i]);
            incgold[i] = ushort.Parse(strAtt[4, i]);
            doublexp[i] = ushort.Parse(strAtt[5, i]);
            mf[i] = ushort.Parse(strAtt[6, i]);
            dpddam[i] = ushort.Parse(strAtt[7, i]);
            dmddam[i] = ushort.Parse(strAtt[8, i]);
            maxhp[i] = uint.Parse(strAtt[9, i]);
            atk[i] = uint.Parse(strAtt[10, i]);
            pdef[i] = uint.Parse(strAtt[11, i]);
            mdef[i] = uint.Parse(strAtt[12, i]);
            totalmaxhprate[i] = ushort.Parse(strAtt[13, i]);
            totalpdamrate[i] = ushort.Parse(strAtt[14, i]);
            totalpdefrate[i] = ushort.Parse(strAtt[15, i]);
            totalmdefrate[i] = ushort.Parse(strAtt[16, i]);
            bang[i] = ushort.Parse(strAtt[17, i]);
            hitRecovery[i] = ushort.Parse(strAtt[18, i]);
            xiXue[i] = ushort.Parse(strAtt[19, i]);
            ignorepdef[i] = ushort.Parse(strAtt[20, i]);
            ignoremdef[i] = ushort.Parse(strAtt[21, i]);
            bangdef[i] = ushort.Parse(strAtt[22, i]);
            alldef[i] = ushort.Parse(strAtt[23, i]);
            hpaddupa[i] = ushort.Parse(strAtt[24, i]);
            hpaddupd[i] = ushort.Parse(strAtt[25, i]);
            npcdamage[i] = ushort.Parse(strAtt[26, i]);
            npcdefence[i] = ushort.Parse(strAtt[27, i]);
            qipo[i] = ushort.Parse(strAtt[28, i]);
            // Fly and swim speeds are parsed and then divided by 1000 with integer division. For
            // example, "3500" becomes 3. Because the raw value is parsed as ushort, it cannot
            // exceed 65535.
            flySpeed[i] = (ushort)(ushort.Parse(strAtt[29, i]) / 1000);
            swimSpeed[i] = (ushort)(ushort.Parse(strAtt[30, i]) / 1000);
        }
        return dwID;
    }
}
/// <summary>
/// A crafting recipe: material pairs from one string, then a money type and an amount.
/// </summary>
public class MakeEquip : table_csharp_interface
{
    /// <summary>
    /// A flat list of alternating values: the first and second number of each pair appear one after
    /// the other. For example, "11-2;12-5" becomes [11, 2, 12, 5].
    /// </summary>
    public List<uint> matsInfo = new List<uint>();
    public uint dwID;
    public byte moneyType;
    public uint money;
    public uint Load(BinaryReader br)
    {
        dwID = br.ReadUInt32();
        string mat = CUtility.TdrBytesToStringDefault(br.ReadBytes((int)br.ReadUInt16()));
        // Both the ASCII ';' and the full-width '；' separate pairs, so either style can be used in
        // the table.
        string[] pairs = mat.Split(new char[] { ';', '；' });
        foreach (string pair in pairs)
        {
            string[] two_nums = pair.Split('-');
            // Segments without exactly one '-' are skipped, which includes the empty segment left
            // by a trailing separator. A non-numeric part in a valid pair makes uint.Parse throw.
            if (2 == two_nums.Length)
            {
                matsInfo.Add(uint.Parse(two_nums[0]));
                matsInfo.Add(uint.Parse(two_nums[1]));
            }
        }
        // Stored as four bytes in the stream. The cast keeps only the low 8 bits, so 257 becomes
        // 1.
        moneyType = (byte)br.ReadUInt32();
        money = br.ReadUInt32();
        return dwID;
    }
}
