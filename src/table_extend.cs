/*
 * Decodes binary table records into public fields, one record per Load call, and returns each
 * record's key as a uint. Each Load reads its fields in a fixed order, and that order must match
 * the data exactly. Strings are stored as a UInt16 byte count followed by bytes, which
 * CUtility.TdrBytesToStringDefault decodes. Many records carry both a Chinese and an English copy
 * of their text. Both copies are read so the reader stays aligned, and
 * GlobalBehaviour.GetInstance.UseEnglish picks which one is kept. TeamTypeInfo also keeps a static
 * maximum that is shared across the rows it loads, and WordGroup is a standalone list kept in
 * order from longest to shortest.
 */
using System;
using System.Collections.Generic; //List
using System.IO;                  //BinaryReader
using UnityEngine;

//合成
public class Mix : table_csharp_interface
{
    /// <summary>
    /// Key of the record, read first and returned by Load.
    /// </summary>
    public uint dwID;
    public string[] strMats;					// 素材
    public uint dwMoneyType;				// 价格类型
    public uint dwMoneyCost;				// 花费
    public UInt16 wType;

    /// <summary>
    /// The record is a UInt32 id, a length-prefixed materials string, two UInt32 money fields and a
    /// UInt16 type, read in that order.
    /// </summary>
    public uint Load(BinaryReader br)
    {
        dwID = br.ReadUInt32();
        // Because the length prefix is a UInt16, a string field holds at most 65535 bytes.
        UInt16 len = br.ReadUInt16();
        Byte[] data = br.ReadBytes(len);
        string strCurrency = CUtility.TdrBytesToStringDefault(data);
        // The string is split on both the ASCII ';' and the full-width '；', so "a;b；c" gives three
        // entries. Empty entries are kept: "a;;b" gives three entries and an empty string gives
        // one empty entry.
        strMats = strCurrency.Split(';', '；');
        dwMoneyType = br.ReadUInt32();
        dwMoneyCost = br.ReadUInt32();
        wType = br.ReadUInt16();
        return dwID;
    }
}

//预言包
public class ClientYuyanBao : table_csharp_interface
{
    public UInt32 id;
    public string desc;
    public UInt32 Load(BinaryReader br)
    {
        // The record holds a UInt32 id followed by a Chinese string and then an English string.
        id = br.ReadUInt32();
        UInt16 len = br.ReadUInt16();
        Byte[] data = br.ReadBytes(len);
        string strCh = CUtility.TdrBytesToStringDefault(data);
        // The English string is read even when it is not used, so that the stream lands on the
        // next record.
        len = br.ReadUInt16();
        data = br.ReadBytes(len);
        string strEn = CUtility.TdrBytesToStringDefault(data);
        // The language is fixed when the row loads, so changing UseEnglish afterwards does not
        // change rows that are already loaded.
        if (GlobalBehaviour.GetInstance.UseEnglish == true)
        {
            desc = strEn;
        }
        else
        {
            desc = strCh;
        }
        return id;
    }
}

//物品和数量
public class ItemNum
{
    /// <summary>
    /// The item id is 16 bits wide and the count is 32 bits wide.
    /// </summary>
    public UInt16 item;				// 物品
    public UInt32 num;				// 数量
    /// <summary>
    /// Used as the element type for the itemList fields of Award and ExchBase.
    /// </summary>
    public ItemNum(UInt16 id, UInt32 count)
    {
        item = id;
        num = count;
    }
}

//奖励
public class Award : table_csharp_interface
{
    public UInt16 dwID;
    public Byte bType;                              //作废
    public List<ItemNum> itemList;
    public uint dwGoal;
    public string name;

    public uint Load(BinaryReader br)
    {
        // The id is stored as a UInt16 and is widened to uint when Load returns it as the key.
        dwID = br.ReadUInt16();
        // This byte is always read, which keeps the following fields aligned.
        bType = br.ReadByte();
        UInt16 len = br.ReadUInt16();
        Byte[] data = br.ReadBytes(len);
        string strItem = CUtility.TdrBytesToStringDefault(data);
        // Items are parsed only for ids outside 1001..10000. For example, dwID 1500 leaves
        // itemList null and discards strItem, while dwID 20 gets a parsed list, so readers must
        // check itemList for null.
        if (dwID < 1001 || dwID > 10000)
        {
            itemList = new List<ItemNum>();
            // A failed parse only logs a warning, and loading carries on with the remaining
            // fields.
            if (!CUtility.ParseItemStr(strItem, itemList))
            {
                Debug.LogWarning("Award:Load err,dwID=" + dwID);
            }
        }
        // The goal is read after the item string whichever branch ran, so the stream position does
        // not depend on the id.
        dwGoal = br.ReadUInt32();

        len = br.ReadUInt16();
        data = br.ReadBytes(len);
        string strCh = CUtility.TdrBytesToStringDefault(data);
        len = br.ReadUInt16();
        data = br.ReadBytes(len);
        string strEn = CUtility.TdrBytesToStringDefault(data);

        if (GlobalBehaviour.GetInstance.UseEnglish == true)
        {
            name = strEn;
        }
        else
        {
            name = strCh;
        }

        return dwID;
    }
}

//服务器配置
public class ServerCfgBase : table_csharp_interface
{
    public UInt16 id;
    public string name;

    public uint Load(BinaryReader br)
    {
        // The record is a UInt16 id followed by a Chinese name and then an English name.
        id = br.ReadUInt16();

        UInt16 len = br.ReadUInt16();
        Byte[] data = br.ReadBytes(len);
        string strCh = CUtility.TdrBytesToStringDefault(data);
        len = br.ReadUInt16();
        data = br.ReadBytes(len);
        string strEn = CUtility.TdrBytesToStringDefault(data);

        if (GlobalBehaviour.GetInstance.UseEnglish == true)
        {
            name = strEn;
        }
        else
        {
            name = strCh;
        }

        return id;
    }
}


/// <summary>
/// Plain holder for a time string and an id; it has no Load method.
/// </summary>
public class NotiStruct
{
    public string strNotTime;
    public UInt32 dwNotYuYanId;

}
//Pet.tab
public class PetTable : table_csharp_interface
{
    /// <summary>
    /// Each stat is a single byte, so every min/max value lies in 0..255.
    /// </summary>
    public UInt16 id;
    public Byte minhp;
    public Byte maxhp;
    public Byte minatk;
    public Byte maxatk;
    public Byte mindef;
    public Byte maxdef;
    public Byte minspd;
    public Byte maxspd;
    public Byte atkdis;
    public Byte atktype;

    /// <summary>
    /// The record has a fixed size of 12 bytes: a 2-byte id followed by ten single bytes.
    /// </summary>
    public uint Load(BinaryReader br)
    {
        id = br.ReadUInt16();
        minhp = br.ReadByte();
        maxhp = br.ReadByte();
        minatk = br.ReadByte();
        maxatk = br.ReadByte();
        mindef = br.ReadByte();
        maxdef = br.ReadByte();
        minspd = br.ReadByte();
        maxspd = br.ReadByte();
        atkdis = br.ReadByte();
        atktype = br.ReadByte();
        return id;
    }
}

//Horse.tab
public class HorseTable : table_csharp_interface
{
    public UInt16 dwID;
    public Byte speed;
    public Byte maxSpeed;
    public string name;
    public Byte function;                             // 功能
    public string des;                                //小功能
    public string getdes;                             //获取功能

    public uint Load(BinaryReader br)
    {
        // The layout is id, speed, maxSpeed, Chinese name, function, Chinese des, Chinese getdes,
        // then the English name, des and getdes.
        dwID = br.ReadUInt16();
        speed = br.ReadByte();
        maxSpeed = br.ReadByte();
        UInt16 len = br.ReadUInt16();
        Byte[] data = br.ReadBytes(len);
        string strCh = CUtility.TdrBytesToStringDefault(data);
        // The function byte sits between the Chinese name and the Chinese descriptions, so it has
        // to be read at this point.
        function = br.ReadByte();
        len = br.ReadUInt16();
        string strdesch = CUtility.TdrBytesToStringDefault(br.ReadBytes(len));
        len = br.ReadUInt16();
        string strgetdesch = CUtility.TdrBytesToStringDefault(br.ReadBytes(len));

        len = br.ReadUInt16();
        data = br.ReadBytes(len);
        string strEn = CUtility.TdrBytesToStringDefault(data);
        len = br.ReadUInt16();
        string strdesen = CUtility.TdrBytesToStringDefault(br.ReadBytes(len));
        len = br.ReadUInt16();
        string strgetdesen = CUtility.TdrBytesToStringDefault(br.ReadBytes(len));

        if (GlobalBehaviour.GetInstance.UseEnglish == true)
        {
            name = strEn;
            des = strdesen;
            getdes = strgetdesen;
        }
        else
        {
            name = strCh;
            des = strdesch;
            getdes = strgetdesch;
        }

        return dwID;
    }

    //不可攻击
    public bool ForbidAtk()
    {
        // Tests the bit with value 4 in function. A function of 6 returns true and a function of 3
        // returns false.
        return ((function & 4) != 0);
    }
}
//Question.tab	
public class Question : table_csharp_interface
{
    public UInt16 dwID;
    public string desc;
    public string[] choice;
    public byte answer;
    public string sound;                      // 题目播放的音频

    public uint Load(BinaryReader br)
    {
        UInt16 len;
        // The layout is id, Chinese text, four Chinese choices, answer, sound, English text, then
        // four English choices.
        dwID = br.ReadUInt16();
        len = br.ReadUInt16();
        string strCh = CUtility.TdrBytesToStringDefault(br.ReadBytes(len));

        // Exactly four choices are read; the stream stores no choice count.
        string[] strChArray = new string[4];
        for (int i = 0; i < strChArray.Length; i++)
        {
            len = br.ReadUInt16();
            strChArray[i] = CUtility.TdrBytesToStringDefault(br.ReadBytes(len));
        }

        // The answer index is shared by both languages and sits between the two language blocks.
        answer = br.ReadByte();
        len = br.ReadUInt16();
        // There is only one sound string, and it is kept whatever the language setting.
        sound = CUtility.TdrBytesToStringDefault(br.ReadBytes(len));

        len = br.ReadUInt16();
        string strEn = CUtility.TdrBytesToStringDefault(br.ReadBytes(len));

        string[] strEnArray = new string[4];
        for (int i = 0; i < strEnArray.Length; i++)
        {
            len = br.ReadUInt16();
            strEnArray[i] = CUtility.TdrBytesToStringDefault(br.ReadBytes(len));
        }

        if (GlobalBehaviour.GetInstance.UseEnglish == true)
        {
            desc = strEn;
            choice = strEnArray;
        }
        else
        {
            desc = strCh;
            choice = strChArray;
        }

        return dwID;
    }
}

// 谜题表
//Riddle.tab
public class Riddle : table_csharp_interface
{
    public byte dwID;
    public string desc;

    public uint Load(BinaryReader br)
    {
        // The id is a single byte, so at most 256 distinct keys exist.
        dwID = br.ReadByte();
        UInt16 len = br.ReadUInt16();
        Byte[] data = br.ReadBytes(len);
        string strCh = CUtility.TdrBytesToStringDefault(data);
        len = br.ReadUInt16();
        data = br.ReadBytes(len);
        string strEn = CUtility.TdrBytesToStringDefault(data);
        if (GlobalBehaviour.GetInstance.UseEnglish == true)
        {
            desc = strEn;
        }
        else
        {
            desc = strCh;
        }
        return dwID;
    }
}


// 昵称随机表
//RoleNameFirst.tab
public class RoleNameFirst : table_csharp_interface
{
    public UInt32 dwID;
    public string strName;

    public uint Load(BinaryReader br)
    {
        // Although the field is a UInt32, only two bytes are consumed for it.
        dwID = br.ReadUInt16();
        UInt16 len = br.ReadUInt16();
        strName = CUtility.TdrBytesToStringDefault(br.ReadBytes(len));
        return dwID;
    }
}

//RoleNameSecond.tab
public class RoleNameSecond : table_csharp_interface
{
    public UInt32 dwID;
    public string strName;

    public uint Load(BinaryReader br)
    {
        // Same layout as RoleNameFirst: a 2-byte id and one name string with no language choice.
        dwID = br.ReadUInt16();
        UInt16 len = br.ReadUInt16();
        strName = CUtility.TdrBytesToStringDefault(br.ReadBytes(len));
        return dwID;
    }
}

//SummerCheckIn.tab
// 签到奖励描述
public class SummerCheckIn : table_csharp_interface
{
    public byte dwID;
    public string strReward;
    public byte type;

    public uint Load(BinaryReader br)
    {
        // The key is one byte, followed by a reward string and a type byte.
        dwID = br.ReadByte();
        UInt16 len;
        len = br.ReadUInt16();
        strReward = CUtility.TdrBytesToStringDefault(br.ReadBytes(len));
        type = br.ReadByte();
        // Shifts the stored type down by one, so a stored 1 becomes 0. Byte arithmetic wraps
        // around, so a stored 0 becomes 255.
        type -= 1;

        return dwID;
    }
}

//TeamTypeInfo.tab

//组队类型
public class TeamTypeInfo : table_csharp_interface
{
    /// <summary>
    /// Static, so one value is shared by every TeamTypeInfo. It grows as rows load, is never reset
    /// here, and holds the largest id seen below 255.
    /// </summary>
    public static byte MAXTEAMTAR;

    public UInt16 dwID;
    public string strName;
    public byte level;    //开放等级
    public byte activity;  // 是否有活动
    public string[] opentime;
    public string[] diff;

    public uint Load(BinaryReader br)
    {
        dwID = br.ReadUInt16();
        // Ids of 255 and above do not fit in a byte and are ignored. Id 0 never raises the value.
        // For example, ids 3, 7 and 300 leave it at 7.
        if (dwID < 255 && dwID > MAXTEAMTAR)
        {
            MAXTEAMTAR = (byte)dwID;
        }
        UInt16 len = br.ReadUInt16();
        string name = CUtility.TdrBytesToStringDefault(br.ReadBytes(len));
        level = br.ReadByte();
        activity = br.ReadByte();

        len = br.ReadUInt16();
        string opentimestr = CUtility.TdrBytesToStringDefault(br.ReadBytes(len));
        // When the string is empty, opentime stays null; otherwise it is split on ';'.
        if(!string.IsNullOrEmpty(opentimestr))
        {
            opentime = opentimestr.Split(';');
        }
        len = br.ReadUInt16();
        string diffstr = CUtility.TdrBytesToStringDefault(br.ReadBytes(len));
        // When the string is empty, diff stays null; otherwise it is split on '-', so "1-2-3"
        // gives three entries.
        if (!string.IsNullOrEmpty(diffstr))
        {
            diff = diffstr.Split('-');
        }

        // This is the last string of the record. It is kept when UseEnglish is true; otherwise the
        // name read earlier is kept.
        len = br.ReadUInt16();
        string strch = CUtility.TdrBytesToStringDefault(br.ReadBytes(len));

        if (GlobalBehaviour.GetInstance.UseEnglish == true)
        {
            strName = strch;
        }
        else
        {
            strName = name;
        }

        return dwID;
    }
}

//神启系统
//ShenQi.tab
public class ShenQi : table_csharp_interface
{
    public UInt32 dwID;
    public string strName;
    public string makeStr;
    public string tip;
    public string skill;
    public string unlock;

    public uint Load(BinaryReader br)
    {
        // The key is built from the first byte and the level byte read next.
        dwID = br.ReadByte();
        byte level = br.ReadByte();
        // The first byte is shifted left 16 bits and OR'd with the level, so id 3 with level 5
        // gives 196613. Bits 8 to 15 of the key are always zero.
        dwID = (uint)((dwID << (2 * 8)) | level);
        // Five Chinese strings follow, then five English strings, each set in the order name,
        // makeStr, tip, skill, unlock.
        UInt16 len = br.ReadUInt16();
        Byte[] data = br.ReadBytes(len);
        string strCh = CUtility.TdrBytesToStringDefault(data);

        len = br.ReadUInt16();
        Byte[] data1 = br.ReadBytes(len);
        string strCh1 = CUtility.TdrBytesToStringDefault(data1);

        len = br.ReadUInt16();
        Byte[] data2 = br.ReadBytes(len);
        string strCh2 = CUtility.TdrBytesToStringDefault(data2);

        len = br.ReadUInt16();
        Byte[] data3 = br.ReadBytes(len);
        string strCh3 = CUtility.TdrBytesToStringDefault(data3);

        len = br.ReadUInt16();
        Byte[] data4 = br.ReadBytes(len);
        string strCh4 = CUtility.TdrBytesToStringDefault(data4);

        len = br.ReadUInt16();
        Byte[] Endata = br.ReadBytes(len);
        string strEn = CUtility.TdrBytesToStringDefault(Endata);

        len = br.ReadUInt16();
        Byte[] Endata1 = br.ReadBytes(len);
        string strEnch1 = CUtility.TdrBytesToStringDefault(Endata1);

        len = br.ReadUInt16();
        Byte[] Endata2 = br.ReadBytes(len);
        string strEnch2 = CUtility.TdrBytesToStringDefault(Endata2);

        len = br.ReadUInt16();
        Byte[] Endata3 = br.ReadBytes(len);
        string strEnch3 = CUtility.TdrBytesToStringDefault(Endata3);

        len = br.ReadUInt16();
        Byte[] Endata4 = br.ReadBytes(len);
        string strEnch4 = CUtility.TdrBytesToStringDefault(Endata4);

        // Each field takes the string at the same position in the selected language block.
        if (GlobalBehaviour.GetInstance.UseEnglish == true)
        {
            strName = strEn;
            makeStr = strEnch1;
            tip = strEnch2;
            skill = strEnch3;
            unlock = strEnch4;
        }
        else
        {
            strName = strCh;
            makeStr = strCh1;
            tip = strCh2;
            skill = strCh3;
            unlock = strCh4;
        }

        return dwID;
    }
}

/// <summary>
/// Holds strings ordered by descending length, with no two equal entries.
/// </summary>
public class WordGroup
{
    /// <summary>
    /// Kept sorted longest first by Add; GetWord indexes into it directly.
    /// </summary>
    private List<string> groupList;

    public WordGroup()
    {
        groupList = new List<string>();
    }

    /// <summary>
    /// Finds the first entry that is no longer than the word. Every entry before that one is
    /// strictly longer, so it only searches for a duplicate from that point to the end. If it finds
    /// none, it inserts the word there.
    /// </summary>
    public void Add(string word)
    {
        for (int i = 0; i < groupList.Count; i++)
        {
            if (word.Length >= groupList[i].Length)
            {
                // Example: with ["abcd","ab"], adding "abc" stops at index 1, finds no match, and
                // gives ["abcd","abc","ab"]. Adding "ab" again finds the match and returns.
                for (int j = groupList.Count - 1; j > i - 1; j--)
                {
                    if (groupList[j] == word)
                    {
                        return;
                    }
                }

                groupList.Insert(i, word);
                return;
            }
        }

        // Reached when the list is empty or the word is shorter than every entry. In that case it
        // cannot be a duplicate, so it is appended.
        groupList.Add(word);
    }

    public int Count()
    {
        return groupList.Count;
    }

    public string GetWord(int index)
    {
        // The index must be in 0..Count()-1; the List indexer throws ArgumentOutOfRangeException
        // otherwise.
        return groupList[index];
    }
}

//-------------------------------------------------------------------------------
//推位子
//NoticeBase.tab

public class NoticeBase : table_csharp_interface
{
    public UInt16 dwID; // 表ID
    public UInt16 cost; // 消费点券
    public UInt16 award; // 免费获得点券
    public UInt16 time; // 累计时间

    /// <summary>
    /// The record has a fixed size of 8 bytes: four UInt16 values.
    /// </summary>
    public uint Load(BinaryReader br)
    {
        dwID = br.ReadUInt16();
        cost = br.ReadUInt16();
        award = br.ReadUInt16();
        time = br.ReadUInt16();
        return dwID;
    }
}

//-------------------------------------------------------------------------------
//元宝
//ExchBase.tab

public class ExchBase : table_csharp_interface
{
    public UInt16 dwID; // 表ID
    public UInt32 obj; // 兑换物品
    public UInt16 objNum; // 兑换物品数量
    /// <summary>
    /// This list is created with the row, so it is never null, unlike Award's list.
    /// </summary>
    public List<ItemNum> itemList = new List<ItemNum>();
    public UInt16 num; // 兑换需要的元宝数量

    public uint Load(BinaryReader br)
    {
        dwID = br.ReadUInt16();
        obj = br.ReadUInt32();
        objNum = br.ReadUInt16();
        UInt16 len = br.ReadUInt16();
        Byte[] data = br.ReadBytes(len);
        string strItem = CUtility.TdrBytesToStringDefault(data);

        // A failed parse only logs a warning; num is still read so the stream stays aligned.
        if (!CUtility.ParseItemStr(strItem, itemList))
        {
            Debug.LogWarning("ExchBase::Load err,dwID=" + dwID);
        }
        num = br.ReadUInt16();
        return dwID;
    }
}

// 爬楼题目表 
//CpQuestion.tab
public class CpQuestion : table_csharp_interface
{
    public uint dwID;
    public string desc;
    public string[] choice;

    public uint Load(BinaryReader br)
    {
        UInt16 len;
        // The id is a single byte widened to uint. Exactly three choices follow each language's
        // text.
        dwID = br.ReadByte();
        len = br.ReadUInt16();
        string strCh = CUtility.TdrBytesToStringDefault(br.ReadBytes(len));

        string[] strChArray = new string[3];
        // The choice count is fixed at three and is not stored in the stream.
        for (int i = 0; i < 3; i++)
        {
            len = br.ReadUInt16();
            strChArray[i] = CUtility.TdrBytesToStringDefault(br.ReadBytes(len));
        }

        len = br.ReadUInt16();
        string strEn = CUtility.TdrBytesToStringDefault(br.ReadBytes(len));

        string[] strEnArray = new string[3];
        for (int i = 0; i < 3; i++)
        {
            len = br.ReadUInt16();
            strEnArray[i] = CUtility.TdrBytesToStringDefault(br.ReadBytes(len));
        }

        if (GlobalBehaviour.GetInstance.UseEnglish == true)
        {
            choice = strEnArray;
            desc = strEn;
        }
        else
        {
            choice = strChArray;
            desc = strCh;
        }

        return dwID;
    }
}

//敌方遭遇
//CopyBase.tab
public class CopyBase : table_csharp_interface
{
    public uint dwID;
    public string copyName;
    public string time;
    public string[] desc;

    public uint Load(BinaryReader br)
    {
        UInt16 len;
        // The layout is id, Chinese name, Chinese time, six Chinese descriptions, then the same
        // three parts in English.
        dwID = br.ReadUInt16();
        len = br.ReadUInt16();
        string name = CUtility.TdrBytesToStringDefault(br.ReadBytes(len));

        len = br.ReadUInt16();
        string strTime = CUtility.TdrBytesToStringDefault(br.ReadBytes(len));

        // The same count drives both loops, so each language block has exactly six descriptions.
        int count = 6;
        string[] strArray = new string[count];
        for (int i = 0; i < count; i++)
        {
            len = br.ReadUInt16();
            strArray[i] = CUtility.TdrBytesToStringDefault(br.ReadBytes(len));
        }

        len = br.ReadUInt16();
        string strEnname = CUtility.TdrBytesToStringDefault(br.ReadBytes(len));

        len = br.ReadUInt16();
        string strEnTime = CUtility.TdrBytesToStringDefault(br.ReadBytes(len));

        string[] strEn = new string[count];
        for (int i = 0; i < count; i++)
        {
            len = br.ReadUInt16();
            strEn[i] = CUtility.TdrBytesToStringDefault(br.ReadBytes(len));
        }

        if (GlobalBehaviour.GetInstance.UseEnglish == true)
        {
            desc = strEn;
            copyName = strEnname;
            time = strEnTime;
        }
        else
        {
            desc = strArray;
            copyName = name;
            time = strTime;
        }

        return dwID;
    }
}

// 家园表

//HomeBuild.tab
public class HomeBuild : table_csharp_interface
{
    public uint dwID;           // id
    public string name;         // 名字
    public byte length;         // 长度
    public byte width;			// 宽度
    public byte maxnum;         // 最大存放家具数量


    public uint Load(BinaryReader br)
    {
        // Here the English name comes right after the Chinese name, before the size bytes, and not
        // at the end of the record.
        dwID = br.ReadByte();
        UInt16 len = br.ReadUInt16();
        string strCh = CUtility.TdrBytesToStringDefault(br.ReadBytes(len));
        len = br.ReadUInt16();
        string strEn = CUtility.TdrBytesToStringDefault(br.ReadBytes(len));
        // Length, width and maxnum are single bytes, each in 0..255.
        length = br.ReadByte();
        width = br.ReadByte();
        maxnum = br.ReadByte();

        if (GlobalBehaviour.GetInstance.UseEnglish == true)
        {
            name = strEn;
        }
        else
        {
            name = strCh;
        }

        return dwID;
    }
}

//消灭怪物新功能
//KillCardType.tab
public class KillCardTypeBase : table_csharp_interface
{
    public byte id;
    public string name;
    public Byte type;
    public Byte subType;
    public Byte atkRange;
    public string des;
    public string objectName;

    public uint Load(BinaryReader br)
    {
        // The layout is id, Chinese name, type, subType, atkRange, Chinese des, English name,
        // English des, then objectName.
        id = br.ReadByte();
        UInt16 len = br.ReadUInt16();
        Byte[] data = br.ReadBytes(len);
        string strCh = CUtility.TdrBytesToStringDefault(data);
        type = br.ReadByte();
        subType = br.ReadByte();
        atkRange = br.ReadByte();
        len = br.ReadUInt16();
        Byte[] descata = br.ReadBytes(len);
        string strdesch = CUtility.TdrBytesToStringDefault(descata);

        len = br.ReadUInt16();
        Byte[] Endata = br.ReadBytes(len);
        string strEn = CUtility.TdrBytesToStringDefault(Endata);
        len = br.ReadUInt16();
        Byte[] desendata = br.ReadBytes(len);
        string strdesen = CUtility.TdrBytesToStringDefault(desendata);

        if (GlobalBehaviour.GetInstance.UseEnglish == true)
        {
            name = strEn;
            des = strdesen;
        }
        else
        {
            name = strCh;
            des = strdesch;
        }

        // objectName is read after the language choice and has a single value for both languages.
        len = br.ReadUInt16();
        Byte[] objectdata = br.ReadBytes(len);
        objectName = CUtility.TdrBytesToStringDefault(objectdata);
        return id;
    }
}

//KillCard.tab
public class KillCardBase : table_csharp_interface
{
    public UInt16 id;
    public Byte color;
    public Byte number;
    public Byte type;

    public uint Load(BinaryReader br)
    {
        // The record has a fixed size of 5 bytes: a 2-byte id plus three single bytes.
        id = br.ReadUInt16();
        color = br.ReadByte();
        number = br.ReadByte();
        type = br.ReadByte();
        return id;
    }
}

//KillHero.tab
public class KillHeroBase : table_csharp_interface
{
    public UInt16 id;
    public string name;
    public byte gender;
    public byte hp;
    public UInt16[] skills;
    public UInt16 xianMoney;
    public UInt16 lingMoney;

    public uint Load(BinaryReader br)
    {
        // The layout is id, Chinese name, gender, hp, skill list, two UInt16 money values, then
        // the English name.
        id = br.ReadUInt16();
        UInt16 len = br.ReadUInt16();
        Byte[] data = br.ReadBytes(len);
        string strCh = CUtility.TdrBytesToStringDefault(data);
        gender = br.ReadByte();
        hp = br.ReadByte();
        len = br.ReadUInt16();
        Byte[] skillIdata = br.ReadBytes(len);
        // Skill ids are separated by '-' with empty entries dropped, so "12-5--7" gives [12,5,7]
        // and an empty string gives no skills.
        string[] skillId = CUtility.TdrBytesToStringDefault(skillIdata).Split(new char[] { '-' }, StringSplitOptions.RemoveEmptyEntries);
        skills = new UInt16[skillId.Length];
        for (byte i = 0; i < skillId.Length; i++)
        {
            // A part that is not a number, or that exceeds 65535, makes UInt16.Parse throw, which
            // ends this Load.
            skills[i] = UInt16.Parse(skillId[i]);
        }
        xianMoney = br.ReadUInt16();
        lingMoney = br.ReadUInt16();

        len = br.ReadUInt16();
        Byte[] Endata = br.ReadBytes(len);
        string strEn = CUtility.TdrBytesToStringDefault(Endata);

        if (GlobalBehaviour.GetInstance.UseEnglish == true)
        {
            name = strEn;
        }
        else
        {
            name = strCh;
        }
        return id;
    }
}

//KillSkill.tab
public class KillSkillBase : table_csharp_interface
{
    public UInt16 id;
    public string name;
    public string des;
    public string objectName;
    public Byte frequency;   //使用次数

    public uint Load(BinaryReader br)
    {
        // objectName and frequency sit between the Chinese and English blocks and have one value
        // for both languages.
        id = br.ReadUInt16();
        UInt16 len = br.ReadUInt16();
        Byte[] data = br.ReadBytes(len);
        string strCh = CUtility.TdrBytesToStringDefault(data);
        len = br.ReadUInt16();
        Byte[] desdata = br.ReadBytes(len);
        string strdesch = CUtility.TdrBytesToStringDefault(desdata);
        len = br.ReadUInt16();
        Byte[] strObjdata = br.ReadBytes(len);
        objectName = CUtility.TdrBytesToStringDefault(strObjdata);
        frequency = br.ReadByte();

        len = br.ReadUInt16();
        Byte[] Endata = br.ReadBytes(len);
        string strEn = CUtility.TdrBytesToStringDefault(Endata);
        len = br.ReadUInt16();
        Byte[] desendata = br.ReadBytes(len);
        string strdesen = CUtility.TdrBytesToStringDefault(desendata);

        // Only name and des depend on the language; objectName and frequency were already set
        // above.
        if (GlobalBehaviour.GetInstance.UseEnglish == true)
        {
            name = strEn;
            des = strdesen;
        }
        else
        {
            name = strCh;
            des = strdesch;
        }
        return id;
    }
}
