/*
 * Turns the dash- and semicolon-delimited strings of configuration tables into numbers: ';'
 * separates entries and '-' separates the fields inside one entry. Every method is static and
 * independent, and the list-taking ones append to the caller's list without clearing it. Methods
 * that use Parse throw on a non-numeric field, while those that use TryParse store 0 for it
 * instead.
 */
using System;
using System.Collections.Generic;

//物品条目
public class stStringItemInfo
{
    /// <summary>
    /// Item ID and count read from one award entry; each stays 0 when its field isn't a number.
    /// </summary>
    public UInt32 dwID;
    public UInt32 dwNum;
    public stStringItemInfo()
    {
        dwID = 0;
        dwNum = 0;
    }
};
//字符串格式属性解析器
public class CStringAttrParser
{
    //装备属性范围解析
    public static bool ParseValueMinMax(string szAttr, ref int valmin, ref int valmax)
    {
        // The minimum starts at Int32.MaxValue and the maximum at 0, so the first parsed entry
        // replaces both. If no entry qualifies, the method returns false and these start values
        // come back unchanged.
        valmin = Int32.MaxValue;
        valmax = 0;
        bool ret = false;
        string[] strObjects = szAttr.Split(new char[] { ';' }, StringSplitOptions.None);
        if (strObjects.Length > 0)
        {
            for (int i = 0; i < strObjects.Length; i++)
            {
                // Only fields 1 and 2 of an entry are read, as minimum and maximum; field 0 and
                // any later fields are ignored. For "1-5-10;2-3-12" the result is valmin 3, valmax
                // 12 and true.
                string[] strAttrValues = strObjects[i].Split(new char[] { '-' }, StringSplitOptions.None);
                // Entries with fewer than three fields, such as an empty one after a trailing ';',
                // are skipped without failing the call.
                if (strAttrValues.Length >= 3)
                {
                    ret = true;
                    int minval = int.Parse(strAttrValues[1]);
                    int maxval = int.Parse(strAttrValues[2]);

                    if (minval < valmin)
                    {
                        valmin = minval;
                    }
                    if (maxval > valmax)
                    {
                        valmax = maxval;
                    }
                }
            }
        }
        else
        {
            string[] strAttrValues = szAttr.Split(new char[] { '-' }, StringSplitOptions.None);
            if (strAttrValues.Length >= 3)
            {
                ret = true;
                int minval = int.Parse(strAttrValues[1]);
                int maxval = int.Parse(strAttrValues[2]);

                if (minval < valmin)
                {
                    valmin = minval;
                }
                if (maxval > valmax)
                {
                    valmax = maxval;
                }
            }
        }

        return ret;
    }



    //解析技能定义
    public static void ParseSkillDefine(string szContent, out int	val1, out int	val2)
    {
        // Reads the first two '-' fields as integers, so "12-3" gives 12 and 3 and later fields
        // are ignored. A string with no '-' yields 0 and 0.
        string[] strObjects = szContent.Split(new Char[] { '-' }, StringSplitOptions.None);
        if (strObjects.Length >= 2)
        {
            val1 = Int32.Parse(strObjects[0]);
            val2 = Int32.Parse(strObjects[1]);
        }
        else
        {
            val1 = 0;
            val2 = 0;
        }
    }

    //卡牌技能解析
    public static UInt16 ParseCardSkill(string szSkill)
    {
        // Returns only the ID of an "id-level" pair, so "101-2" gives 101. Any other field count,
        // or an ID that isn't a valid UInt16, gives 0.
        string[] szTmpSkillInfo = szSkill.Split('-');
        if (2 == szTmpSkillInfo.Length)
        {
            UInt16 skillId = 0;
            UInt16.TryParse(szTmpSkillInfo[0], out skillId);
            return skillId;
        }
        return 0;
    }
    //卡牌技能解析
    public static bool ParseCardSkill(string szSkill, out UInt16 wID, out UInt16 wLevel)
    {
        // Returns true whenever there are exactly two fields, even if one fails to parse; TryParse
        // then leaves that output at 0.
        string[] szTmpSkillInfo = szSkill.Split('-');
        if (2 == szTmpSkillInfo.Length)
        {
            UInt16.TryParse(szTmpSkillInfo[0], out wID);
            UInt16.TryParse(szTmpSkillInfo[1], out wLevel);

            return true;
        }
        wID = 0;
        wLevel = 0;
        return false;
    }
    //解析奖励物品
    public static bool ParseAwardString(string szAward, List<stStringItemInfo> vecItems)
    {
        // A null string returns false; any other string returns true even if no entry was usable.
        if (szAward == null) return false;
        string[] strAwards = szAward.Split(new char[] { ';' }, StringSplitOptions.None);
        foreach (string szAwd in strAwards)
        {
            string[] strValues = szAwd.Split(new char[] { '-' }, StringSplitOptions.None);
            if (strValues.Length >= 2)
            {
                // The item is appended before its fields are parsed, so "abc-5" still adds an item
                // with ID 0 and count 5. Entries with fewer than two fields add nothing, and
                // fields past the second are ignored.
                stStringItemInfo pItem = new stStringItemInfo();
                vecItems.Add(pItem);
                UInt32.TryParse(strValues[0], out pItem.dwID);
                UInt32.TryParse(strValues[1], out pItem.dwNum);
            }
        }
        return true;
    }


    //解析技能Buff
    public static bool ParseSkillBuffString(string szSkillBuff, List<uint> vecBuffIDs)
    {
        string[] strBuffItems = szSkillBuff.Split(new char[] { ';' }, StringSplitOptions.None);
        // Walks the entries from last to first, so IDs are appended in reverse string order:
        // "1-2-300;4-500" adds 500, then 300.
        for (int i = strBuffItems.Length - 1; i >= 0; i--)
        {
            string pBuffItem = strBuffItems[i];

            // The buff ID is the text after the last '-' of each entry. Entries without '-' are
            // skipped, an ID of 0 is not added, and an empty or non-numeric tail makes uint.Parse
            // throw.
            int lastitem = pBuffItem.LastIndexOf("-");
            if (-1 != lastitem)
            {
                uint uID = uint.Parse(pBuffItem.Substring(lastitem + 1, pBuffItem.Length - lastitem - 1));
                if (0 != uID)
                {
                    vecBuffIDs.Add(uID);
                }
            }
        }
        return true;
    }

    //buff声音标签解析
    public static bool ParseBuffSoundString(string szBuffSound, out UInt16 wSoundID)
    {
        string[] szBuffSounds = szBuffSound.Split(new char[] { '-' }, StringSplitOptions.None);
        wSoundID = 0;
        // Needs exactly five fields, the same shape the overload below reads in full; only the
        // first, the sound ID, is kept here.
        if (5 == szBuffSounds.Length)
        {
            wSoundID = UInt16.Parse(szBuffSounds[0]);
            return true;
        }

        return false;
    }

    //buff声音标签解析
    public static bool ParseBuffSoundString(string szBuffSound,
        out UInt16 wSoundID, out UInt16 wInterval, out float fVolume, out float fFadeIn, out float fFadeOut)
    {
        string[] szBuffSounds = szBuffSound.Split(new char[] { '-' }, StringSplitOptions.None);
        // For "7-2-80-500-250" this yields sound 7 and interval 2. Volume is 0.8 because that
        // field is in hundredths, and the fade times are 0.5 and 0.25 because those fields are in
        // thousandths.
        if (5 == szBuffSounds.Length)
        {
            wSoundID = UInt16.Parse(szBuffSounds[0]);
            wInterval = UInt16.Parse(szBuffSounds[1]);
            fVolume = (int.Parse(szBuffSounds[2])) * 0.01f;
            fFadeIn = (int.Parse(szBuffSounds[3])) * 0.001f;
            fFadeOut = (int.Parse(szBuffSounds[4])) * 0.001f;

            return true;
        }
        // Any field count other than five zeroes all outputs and returns false.
        wSoundID = 0;
        wInterval = 0;
        fVolume = 0;
        fFadeIn = 0;
        fFadeOut = 0;

        return false;
    }




    //解析卡牌需要的装备
    public static bool ParseCardEquipString(string szNeedItem, List<UInt32> vecEquips)
    {
        string[] strEquipItems = szNeedItem.Split(new char[] { ';' }, StringSplitOptions.None);
        foreach (string pEquipItem in strEquipItems)
        {
            string[] szTexts = pEquipItem.Split('-');
            // Only entries of exactly two fields count, and only the first field, the equipment
            // ID, is kept; the method returns true regardless.
            if (2 == szTexts.Length)
            {
                UInt32 uID = UInt32.Parse(szTexts[0]);
                vecEquips.Add(uID);
            }
        }
        return true;
    }
};
