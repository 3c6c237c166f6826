/*
 * Shared static helpers for the client: Chinese character conversion by table lookup,
 * little-endian binary packing and unpacking, fixed-length UTF-8 string fields, item-string
 * parsing and localized UI text. Writers emit bytes least significant first, mostly onto a
 * List<byte>. Readers read from a byte array, and overloads that take a ref index advance it past
 * each value, so a record can be read field by field in order. GetMailDesc decodes an '@'-encoded
 * template ID and its arguments and hands them to GetYuyanBaoDesc for printf-like substitution
 * with table lookups. Fixed strings come either from GetCommon by record ID or from a
 * Chinese/English choice on GlobalBehaviour's UseEnglish flag.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Text;

public partial class CUtility
{
    /// <summary>
    /// Each character from U+4E00 to U+9FA5 is replaced by the Simplified table entry at its offset
    /// from U+4E00; for example, U+4E01 reads index 1. Characters outside that range are copied as
    /// they are, and the length never changes because each replacement swaps one char for one char.
    /// </summary>
    public static string ToSimplified(string text)
    {
        StringBuilder sb = new StringBuilder(text);
        for (int i = 0; i < text.Length; i++)
        {
            char ch = text[i];
            if (ch >= 0x4E00 && ch <= 0x9FA5)
            {
                char simplifiedChar = Simplified[ch - 0x4E00];
                if (simplifiedChar != ch)
                {
                    sb[i] = simplifiedChar;
                }
            }
        }
        return sb.ToString();
    }

    /// <summary>
    /// Same lookup as ToSimplified, using the Traditional table with the same offset-from-U+4E00
    /// indexing.
    /// </summary>
    public static string ToTraditional(string text)
    {
        StringBuilder sb = new StringBuilder(text);
        for (int i = 0; i < text.Length; i++)
        {
            char ch = text[i];

            if (ch >= 0x4E00 && ch <= 0x9FA5)
            {
                char traditionalChar = Traditional[ch - 0x4E00];
                if (traditionalChar != ch)
                {
                    sb[i] = traditionalChar;
                }
            }
        }
        return sb.ToString();
    }

    /// <summary>
    /// Writes a string into a fixed-size field as UTF-8, and bytes past the buffer length are
    /// dropped. Bytes after the encoded text keep what the buffer already held; in a fresh array
    /// that is zero, which acts as the terminator TdrBytesToStringDefault stops at. Null arguments
    /// leave the buffer untouched.
    /// </summary>
    public static void StringToTdrBytesDefault(byte[] bytes, string str)
    {
        if (bytes == null || str == null)
        {
            return;
        }
        
        byte[] strBytes = Encoding.UTF8.GetBytes(str);
        Array.Copy(strBytes, bytes, Math.Min(strBytes.Length, bytes.Length));
    }

    /// <summary>
    /// Decodes the whole array as UTF-8 and keeps the characters before the first NUL, so the bytes
    /// 'A', 'B', 0, 0 give "AB". With no NUL, the full decoded text is returned.
    /// </summary>
    public static string TdrBytesToStringDefault(byte[] bytes)
    {
        char[] chars = Encoding.UTF8.GetChars(bytes);
        int i = 0;
        for(; i < chars.Length; i++)
        {
            if(chars[i] == 0)
            {
                break;
            }
        }
        return  new string(chars, 0, i);
    }

    //解析奖励字符串 堆物品id-堆物品数量;装备id-装备数量 或 物品id-物品数量;装备id-装备数量(预留卡牌的) 
    public static bool ParseItemStr(string text, List<ItemNum> itemList)
    {
        // A malformed entry logs an error and makes the result false, but parsing goes on, so the
        // list still receives the valid entries. Empty entries, such as after a trailing ';', are
        // skipped silently, so "5-10;6-2;" adds two items and returns true.
        bool b = true;
        string[] objs = text.Split(new char[] { ';' }, StringSplitOptions.None);
        for (int i = 0; i < objs.Length; i++)
        {
            string[] vs = objs[i].Split(new char[] { '-' }, StringSplitOptions.None);
            if(vs.Length == 2)
            {
                // ushort.Parse and uint.Parse throw on a non-numeric or out-of-range field, which
                // ends the call with an exception instead of returning false.
                itemList.Add(new ItemNum(ushort.Parse(vs[0]), uint.Parse(vs[1])));
            }
            else if(!string.IsNullOrEmpty(objs[i]))
            {                
                Debug.LogError(text + ",objs[" + i + "]=" + objs[i]);
                b = false;
            }
        }
        return b;
    }
    #region 序列化辅助函数

    /// <summary>
    /// Writes into an existing array, least significant byte first: 0x12345678 stored at index 0
    /// gives 78, 56, 34, 12. The array needs four bytes from startidx onward.
    /// </summary>
    public static void uintToBytes(uint value, byte[] src, int startidx = 0)
    {
        src[startidx + 3] = (byte)((value >> 24) & 0xFF);
        src[startidx + 2] = (byte)((value >> 16) & 0XFF);
        src[startidx + 1] = (byte)((value >> 8) & 0xFF);
        src[startidx + 0] = (byte)(value & 0XFF);
    }
    public static void boolToBytesList(bool value, List<byte> src)
    {
        byte b = (byte)(value ? 1 : 0);
        src.Add(b);
    }
    /// <summary>
    /// Like the other list writers, this appends least significant byte first, the order the
    /// BytesTo readers below expect.
    /// </summary>
    public static void ushortToBytesList(ushort value, List<byte> src)
    {
        src.Add((byte)(value & 0xFF));
        src.Add((byte)((value >> 8) & 0xFF));
    }
    public static void uintToBytesList(uint value, List<byte> src)
    {
        src.Add((byte)(value & 0xFF));
        src.Add((byte)((value >> 8) & 0xFF));
        src.Add((byte)((value >> 16) & 0xFF));
        src.Add((byte)((value >> 24) & 0xFF));
    }
    public static void ulongToBytesList(ulong value, List<byte> src)
    {
        src.Add((byte)(value & 0xFF));
        src.Add((byte)((value >> 8) & 0xFF));
        src.Add((byte)((value >> 16) & 0xFF));
        src.Add((byte)((value >> 24) & 0xFF));
        src.Add((byte)((value >> 32) & 0xFF));
        src.Add((byte)((value >> 40) & 0xFF));
        src.Add((byte)((value >> 48) & 0xFF));
        src.Add((byte)((value >> 56) & 0xFF));
    }
    /// <summary>
    /// BitConverter uses the machine's byte order, so this matches the little-endian readers only
    /// on a little-endian machine.
    /// </summary>
    public static void floatToBytesList(float value, List<byte> src)
    {
        CUtility.BytesToBytesList(BitConverter.GetBytes(value), src);
    }
    /// <summary>
    /// Always emits exactly length bytes. Longer strings are cut at length bytes of UTF-8, and
    /// shorter ones are zero-padded because the array is fresh.
    /// </summary>
    public static void stringToBytesList(string str, List<byte> src, int length)
    {
        byte[] bytes = new byte[length];
        CUtility.StringToTdrBytesDefault(bytes, str);
        CUtility.BytesToBytesList(bytes, src);
    }
    public static void BytesToBytesList(byte[] bytes, List<byte> src)
    {
        for (int i = 0; i < bytes.Length; i++)
        {
            src.Add(bytes[i]);
        }
    }
    /// <summary>
    /// Pads with zeros up to length; if bytes is already longer, all of it is appended with no
    /// truncation.
    /// </summary>
    public static void BytesToBytesList(byte[] bytes, List<byte> data, int length)
    {
        int i = 0;
        for (; i < bytes.Length; i++)
        {
            data.Add(bytes[i]);
        }
        for (; i < length; i++)
        {
            data.Add(0);
        }
    }
    #endregion

    #region 反序列化辅助函数

    /// <summary>
    /// Little-endian: the bytes 0x34, 0x12 give 0x1234.
    /// </summary>
    public static ushort BytesToUshort(byte[] src, int startidx = 0)
    {
        return (ushort)(src[startidx] | src[startidx + 1] << 8);
    }
    /// <summary>
    /// The ref overloads return the value at startidx, then move startidx past it by 1, 2, 4 or 8
    /// bytes, so successive calls read consecutive fields.
    /// </summary>
    public static ushort BytesToUshortRef(byte[] src, ref int startidx )
    {
        ushort result = CUtility.BytesToUshort(src, startidx);
        startidx = startidx + 2;
        return result;
    }
    /// <summary>
    /// The cast to short makes the top bit the sign, so 0xFF, 0xFF gives -1.
    /// </summary>
    public static short BytesToshort(byte[] src, int startidx = 0)
    {
        return (short)(src[startidx] | src[startidx + 1] << 8);
    }
    public static uint BytesTouint(byte[] src, int startidx = 0)
    {
        return (uint)(src[startidx] | src[startidx + 1] << 8 | src[startidx + 2] << 16 | src[startidx + 3] << 24);
    }
    public static uint BytesToUintRef(byte[] src, ref int startidx)
    {
        uint result = CUtility.BytesTouint(src, startidx);
        startidx = startidx + 4;
        return result;
    }
    public static int BytesToint(byte[] src, int startidx = 0)
    {
        return src[startidx] | src[startidx + 1] << 8 | src[startidx + 2] << 16 | src[startidx + 3] << 24;
    }
    public static ulong BytesToULong(byte[] src, int startidx = 0)
    {
        // Each byte is widened to 64 bits before shifting, because C# masks an int shift count to
        // five bits and a shift by 32 or more would wrap.
        return (ulong)src[startidx] | (ulong)src[startidx + 1] << 8 | (ulong)src[startidx + 2] << 16 | (ulong)src[startidx + 3] << 24 | (ulong)src[startidx + 4] << 32 | (ulong)src[startidx + 5] << 40 | (ulong)src[startidx + 6] << 48 | (ulong)src[startidx + 7] << 56;
    }
    public static long BytesTolong(byte[] src, int startidx = 0)
    {
        return (long)src[startidx] | (long)src[startidx + 1] << 8 | (long)src[startidx + 2] << 16 | (long)src[startidx + 3] << 24 | (long)src[startidx + 4] << 32 | (long)src[startidx + 5] << 40 | (long)src[startidx + 6] << 48 | (long)src[startidx + 7] << 56;
    }
    public static float BytesTofloat(byte[] src, int startidx = 0)
    {
        // Reinterprets the four bytes as a float bit pattern via the uint rather than converting
        // the number, which reverses floatToBytesList on a little-endian machine.
        return BitConverter.ToSingle(BitConverter.GetBytes(CUtility.BytesTouint(src, startidx)), 0);
    }

    /// <summary>
    /// Any nonzero byte reads as true; the index advances by one.
    /// </summary>
    public static bool BytesToBool(byte[] src, ref int startidx)
    {
        return CUtility.BytesToByte(src, ref startidx) != 0;
    }

    public static byte BytesToByte(byte[] src, ref int startidx)
    {
        byte b = src[startidx];
        startidx = startidx + 1;
        return b;
    }

    public static ushort BytesToUshort(byte[] src, ref int startidx)
    {
        ushort result=CUtility.BytesToUshort(src, startidx);
        startidx = startidx + 2;
        return result;
    }

    public static short BytesToshort(byte[] src, ref int startidx)
    {
        short result = CUtility.BytesToshort(src, startidx);
        startidx = startidx + 2;
        return result;
    }

    public static uint BytesTouint(byte[] src, ref int startidx)
    {
        uint result = CUtility.BytesTouint(src, startidx);
        startidx = startidx + 4;
        return result;
    }
    public static int BytesToint(byte[] src, ref int startidx)
    {
        int result = CUtility.BytesToint(src, startidx);
        startidx = startidx + 4;
        return result;
    }
    public static ulong BytesToULong(byte[] src, ref int startidx)
    {
        ulong result = CUtility.BytesToULong(src, startidx);
        startidx = startidx + 8;
        return result;
    }
    public static long BytesTolong(byte[] src, ref int startidx)
    {
        long result = CUtility.BytesTolong(src, startidx);
        startidx = startidx + 8;
        return result;
    }
    public static float BytesTofloat(byte[] src, ref int startidx)
    {
        float result = CUtility.BytesTofloat(src, startidx);
        startidx = startidx + 4;
        return result;
    }

    /// <summary>
    /// Reads a fixed-length field and cuts the text at its first NUL, the reverse of
    /// stringToBytesList.
    /// </summary>
    public static string BytesToString(byte[] buff, int start, int length)
    {
        byte[] strbytes = new byte[length];
        Array.Copy(buff, start, strbytes, 0, length);
        return CUtility.TdrBytesToStringDefault(strbytes);
    }

    public static string BytesToString(byte[] buff, ref int start, int length)
    {
        byte[] strbytes = new byte[length];
        Array.Copy(buff, start, strbytes, 0, length);
        // The index advances by the whole field length, not by the decoded text's length, so the
        // next read starts after the padding.
        start = start + length;
        return CUtility.TdrBytesToStringDefault(strbytes);
    }
    /// <summary>
    /// Copies length bytes starting at start into a new array without moving any index.
    /// </summary>
    public static byte[] BytesToBytes(byte[] buff, int start, int length)
    {
        byte[] results = new byte[length];
        if(start + length > buff.Length)
        {
            Debug.LogError("start:"+start+" + length:"+length+"超过数组上限:" + buff.Length);
        }
        Array.Copy(buff, start, results, 0, length);
        return results;
    }
    public static byte[] BytesToBytesRef(byte[] buff, ref int start, int length)
    {
        // An out-of-range request fails a Debug.Assert, logs an error, returns null and leaves
        // start unchanged, so callers must check for null.
        if (buff.Length < start + length)
        {
            string str = "buff.Length<start+length" + buff.Length+","+start+","+length;
            Debug.Assert(false, str);
            Debug.LogError(str);
            return null;
        }
        byte[] results = new byte[length];
        Array.Copy(buff, start, results, 0, length);
        start = start + length;
        return results;
    }
    /// <summary>
    /// length counts ushort elements, not bytes: length 3 reads six bytes and advances start by 6.
    /// </summary>
    public static ushort[] BytesToUshortArrRef(byte[] buff, ref int start, int length)
    {
        ushort[] results = new ushort[length];
        for(int i =0; i < length; i++)
        {
            results[i] = BytesToUshortRef(buff, ref start);
        }
        return results;
    }
    #endregion

    /// <summary>
    /// Builds a URL prefix for bundled raw files by platform. On Android it points into the
    /// package's assets through jar:file, on the Windows player into the data folder's Raw
    /// directory, and elsewhere into StreamingAssets.
    /// </summary>
    public static string GetLocalResPath()
    {
        string szLocalResPath = "";
        if (Application.platform == RuntimePlatform.Android)
        {
            szLocalResPath = "jar:file://" + Application.dataPath + "!/assets/";
        }
        else if (Application.platform == RuntimePlatform.WindowsPlayer)
        {
            szLocalResPath = "file://" + Application.dataPath + "/Raw/";
        }
        else
        {
            szLocalResPath = "file://" + Application.dataPath + "/StreamingAssets/";
        }
        return szLocalResPath;
    }

    /// <summary>
    /// Cuts the name at the last ".H", so "Hero.H01" becomes "Hero"; a name without ".H" comes back
    /// unchanged.
    /// </summary>
    public static string GetCharacterName(string name)
    {
        string ret = name;
        int index = name.LastIndexOf(".H");
        if (index != -1)
        {
            ret = name.Substring(0, index);
        }

        return ret;
    }

    /// <summary>
    /// English mode always returns the enum name. Otherwise three channels get Chinese display
    /// names, and every other channel falls back to the enum name.
    /// </summary>
    public static string GetChannelName()
    {
        if (GlobalBehaviour.GetInstance.UseEnglish)
        {
            return GlobalBehaviour.GetInstance.globalSettings.Channel.ToString();
        }
        switch (GlobalBehaviour.GetInstance.globalSettings.Channel)
        {
            case Channel.ShouChuang:
                return "首创";
            case Channel.DianMing:
                return "点明";
            case Channel.BaoYi:
                return "保益";
        }
        return GlobalBehaviour.GetInstance.globalSettings.Channel.ToString();
    }

    /// <summary>
    /// Format tokens that GetYuyanBaoDesc recognizes, tested in this order with StartsWith. No
    /// token is a prefix of another, so the order doesn't change which one matches.
    /// </summary>
    static string[] creplacechar = { "%s", "%d", "%u", "%p", "%c", "%ld", "%lu", "%n", "%m" };
    /// <summary>
    /// Text before each '%' is copied, a recognized token consumes the next argument, and a '%'
    /// that starts no token is copied literally. %p, %c and %n parse the argument as a ushort ID
    /// and insert the name from the object, copy or NPC table; %m inserts a money name for a byte
    /// type. Other tokens insert the argument text. A failed parse or lookup inserts nothing but
    /// still uses up the argument.
    /// </summary>
    public static string GetYuyanBaoDesc(string sourcedesc, string[] vararray)
    {
        Debug.Log("GetYuyanBaoDesc," + sourcedesc + ",count=" + vararray.Length);
        string ret = "";
        int curvar = 0;
        while (true)
        {
            // Once all arguments are used, the rest of the template is appended as is, including
            // any tokens left unfilled.
            if (curvar == vararray.Length)
            {
                ret += sourcedesc;
                break;
            }
            int indexofsign = sourcedesc.IndexOf('%');
            // Arguments left over after the last '%' are appended at the end in order: "Hi %s"
            // with ["A","B"] gives "Hi AB".
            if (indexofsign < 0)
            {
                ret += sourcedesc;
                for(; curvar < vararray.Length; curvar++)
                {
                    ret += vararray[curvar];
                }
                break;
            }
            ret += sourcedesc.Substring(0, indexofsign);
            sourcedesc = sourcedesc.Remove(0, indexofsign);
            bool cfindreplace = false;
            foreach (string c in creplacechar)
            {
                if (sourcedesc.StartsWith(c))
                {
                    if (c.Equals("%p"))
                    {
                        ushort result;
                        if (ushort.TryParse(vararray[curvar], out result))
                        {
                            ObjectBase objectbase = CTableManagerSys.GetObjectBase(result);
                            if (objectbase != null)
                            {
                                ret += objectbase.strName;
                            }
                        }
                    }
                    else if (c.Equals("%c"))
                    {
                        ushort result;
                        if (ushort.TryParse(vararray[curvar], out result))
                        {
                            CopyBase copybase = CTableManagerSys.GetCopyInfo(result);
                            if (copybase != null)
                            {
                                ret += copybase.copyName;
                            }
                        }
                    }
                    else if (c.Equals("%n"))
                    {
                        ushort result;
                        if (ushort.TryParse(vararray[curvar], out result))
                        {
                            NpcBase npc = CTableManagerSys.GetNpcBase(result);
                            if (npc != null)
                            {
                                ret += npc.strName;
                            }
                        }
                    }
                    else if(c.Equals("%m"))
                    {
                        byte result;
                        if (byte.TryParse(vararray[curvar], out result))
                        {
                            ret += GetStrMoney(result);
                        }
                    }
                    else
                    {
                        Debug.Log("c=" + c + ",vararray[curvar]=" + vararray[curvar]);
                        ret += vararray[curvar];
                    }
                    sourcedesc = sourcedesc.Remove(0, c.Length);
                    curvar += 1;
                    cfindreplace = true;
                    break;
                }
            }
            if (!cfindreplace)
            {
                sourcedesc = sourcedesc.Remove(0, 1);
                ret += "%"; 
            }
        }
        // Any %u still in the output becomes "0", whether it was left unfilled in the template or
        // came in with an argument's text.
        if(ret.Contains("%u"))
        {
            ret = ret.Replace("%u", "0");
        }
        return ret;
    }

    /// <summary>
    /// Passes one to eight arguments to string.Format; any other count, including none, returns an
    /// empty string. string.Format throws if the template uses an index beyond the arguments given.
    /// </summary>
    public static string FormatStringVar(string stringformat,string[] vararray)
    {
        if(vararray.Length == 1)
        {
            return string.Format(stringformat, vararray[0]);
        }
        else if (vararray.Length == 2)
        {
            return string.Format(stringformat, vararray[0], vararray[1]);
        }
        else if (vararray.Length == 3)
        {
            return string.Format(stringformat, vararray[0], vararray[1], vararray[2]);
        }
        else if (vararray.Length == 4)
        {
            return string.Format(stringformat, vararray[0], vararray[1], vararray[2],vararray[3]);
        }
        else if (vararray.Length == 5)
        {
            return string.Format(stringformat, vararray[0], vararray[1], vararray[2], vararray[3], vararray[4]);
        }
        else if (vararray.Length == 6)
        {
            return string.Format(stringformat, vararray[0], vararray[1], vararray[2], vararray[3], vararray[4], vararray[5]);
        }
        else if (vararray.Length == 7)
        {
            return string.Format(stringformat, vararray[0], vararray[1], vararray[2], vararray[3], vararray[4], vararray[5], vararray[6]);
        }
        else if (vararray.Length == 8)
        {
            return string.Format(stringformat, vararray[0], vararray[1], vararray[2], vararray[3], vararray[4], vararray[5], vararray[6],vararray[7]);
        }
        return "";
    }
    public static string GetMailDesc(string source)
    {
        if (source.Length > 0)
        {
            char c0 = source[0];
            if (c0.Equals('@'))
            {
                ushort id = 0;
                int index = 1;
                int startdsec = 0;
                List<string> desclist = new List<string>();
                for (; index < source.Length - 1; index++)
                {
                    if (source[index].Equals('@'))
                    {
                        // The ID is parsed only at the first "@(", while startdsec is still 0;
                        // later openers just move the start of the next argument.
                        if (source[index + 1].Equals('('))
                        {
                            if (startdsec == 0)
                            {
                                if (!ushort.TryParse(source.Substring(1, index - 1), out id))
                                {
                                    return source;
                                }
                            }
                            startdsec = index + 2;
                        }
                        else if (source[index + 1].Equals(')'))
                        {
                            desclist.Add(source.Substring(startdsec, index - startdsec));
                            // Steps over the ')' so the loop resumes after the closing marker.
                            index = index + 1;
                        }
                    }
                }

                // With no arguments, everything after the '@' must be the ID, as in "@12"; a
                // non-numeric ID returns the original text.
                if (desclist.Count == 0)
                {
                    if (!ushort.TryParse(source.Substring(1), out id))
                    {
                        return source;
                    }
                }

                // An ID of 0 leaves the text unchanged.
                if (id > 0)
                {
                    source = CUtility.GetYuyanBaoDesc(CTableManagerSys.GetYuyanbaoDes(id), desclist.ToArray());
                }
            }
        }
        return source;
    }
    /// <summary>
    /// Counts UTF-8 bytes rather than characters, so three common Chinese characters count as nine
    /// bytes against len.
    /// </summary>
    public static bool IsStrOutOfBuf(string str, int len)
    {
        byte[] input = Encoding.UTF8.GetBytes(str);
        return input.Length > len;
    }

    #region sys constantstr
    public static string GetStrGet()
    {
        return GetCommon(10018);
    }

    public static string GetStrSuccess()
    {
        return GetCommon(10022);
    }

    public static string GetStrFailed()
    {
        return GetCommon(10023);
    }

    /// <summary>
    /// GetStrMoney can return null, which string.Format renders as empty, leaving only the
    /// "insufficient" wording.
    /// </summary>
    public static string LackMoneyStr(DefineClientCmd.eMoneyType type)
    {
        return LackNameStr(GetStrMoney((byte)type));
    }

    public static string LackNameStr(string str)
    {
        if (!GlobalBehaviour.GetInstance.UseEnglish)
            return string.Format("{0}不足", str);
        return string.Format("{0} is insufficient", str);
    }

    public static string UnGradeStr()
    {
        if (!GlobalBehaviour.GetInstance.UseEnglish)
            return "不可升级";
        return "Can not upgrade";
    }
    public static string UpGradeStr()
    {
        if (!GlobalBehaviour.GetInstance.UseEnglish)
            return "点击升级";
        return "click to upgrade";
    }
    public static string TopLevelStr()
    {
        if (!GlobalBehaviour.GetInstance.UseEnglish)
            return "已满级";
        return "Already at the highest level";
    }
    public static string LongDataStr()
    {
        if (!GlobalBehaviour.GetInstance.UseEnglish)
            return "输入内容过长";
        return "Input too long";
    }

    /// <summary>
    /// The English text inserts " in " only when a name is given. With a null or empty name, both
    /// languages format it as empty.
    /// </summary>
    public static string LongDataErr(string ret = null)
    {
        string ret2 = null;
        if (GlobalBehaviour.GetInstance.UseEnglish)
        {
            ret2 = "Incorrect Input";
            if (!string.IsNullOrEmpty(ret))
                ret2 += " in ";
            ret2 += "{0}";
        }
        else
            ret2 = "{0}输入内容不合法";
        return string.Format(ret2, ret);
    }

    /// <summary>
    /// Equal limits give an exact-length message, and different limits give a range message. The
    /// placeholder order differs between the English and Chinese templates, so edit each one on its
    /// own.
    /// </summary>
    public static string LongDataErr(string name,int limit1,int limit2)
    {
        if(GlobalBehaviour.GetInstance.UseEnglish)
        {
            if (limit1 == limit2)
                return string.Format("The leng of content of {0} must be {1}", name, limit1);
            else
                return string.Format("Content of {2} must be between {0} and {1} in length", limit1, limit2, name);
        }
        else
        {
            if (limit1 == limit2)
                return string.Format("{1}内容的长度必须为{0}", limit1, name);
            else
                return string.Format("{2}内容的长度必须介于{0}和{1}之间", limit1, limit2, name);
        }
    }

    public static string TipInputFormat(string en_content, string cn_content)
    {
        if(!GlobalBehaviour.GetInstance.UseEnglish)
            return string.Format("请输入{0}", cn_content);
        return string.Format("Please input {0}", en_content);
    }
    
    public static string GreatStr(string a,string b)
    {
        if (!GlobalBehaviour.GetInstance.UseEnglish)
            return string.Format("{0}大于{1}", a, b);
        return string.Format("{0} is bigger than {1}", a, b);   
    }

    public static string LessStr(string a, string b)
    {
        if (!GlobalBehaviour.GetInstance.UseEnglish)
            return string.Format("{0}小于{1}", a, b);
        return string.Format("{0} is lower than {1}", a, b);
    }

    public static string GetStrNone()
    {
        if (!GlobalBehaviour.GetInstance.UseEnglish)
            return "无";
        return "None";
    }

    public static string GetStrBuy()
    {
        return GetCommon(10028);
    }

    /// <summary>
    /// Maps a money type to its object-table ID; unlisted types return 0.
    /// </summary>
    public static ushort GetMoneyIdByType(byte type)
    {
        switch ((DefineClientCmd.eMoneyType)type)
        {
            case DefineClientCmd.eMoneyType.eMoneyType_xianBi:
                return 665;
            case DefineClientCmd.eMoneyType.eMoneyType_tongBao:
                return 669;
            case DefineClientCmd.eMoneyType.eMoneyType_xianShi:
                return 666;
            case DefineClientCmd.eMoneyType.eMoneyType_lingShi:
                return 668;
            case DefineClientCmd.eMoneyType.eMoneyType_xiaYi:
                return 670;
            case DefineClientCmd.eMoneyType.eMoneyType_userUnion:
                return 673;
            case DefineClientCmd.eMoneyType.eMoneyType_daoGuo:
                return 674;
            case DefineClientCmd.eMoneyType.eMoneyType_equippice:
                return 687;
            case DefineClientCmd.eMoneyType.eMoneyType_petpice:
                return 688;
            case DefineClientCmd.eMoneyType.eMoneyType_battleHonor:
                return 676;
            case DefineClientCmd.eMoneyType.eMoneyType_huoLi:
                return 677;
            case DefineClientCmd.eMoneyType.eMoneyType_platMoney:
                return 678;
            case DefineClientCmd.eMoneyType.eMoneyType_genGu:
                return 681;
            case DefineClientCmd.eMoneyType.eMoneyType_exp:
                return 667;
            case DefineClientCmd.eMoneyType.eMoneyType_waterMelon:
                return 865;
        }
        return 0;
    }

    /// <summary>
    /// Returns null when the object table has no record for the mapped ID.
    /// </summary>
    public static string GetStrMoney(byte type)
    {
        ObjectBase objectBase = CTableManagerSys.GetObjectBase(GetMoneyIdByType(type));
        if (objectBase != null)
        {
            return objectBase.strName;
        }
        return null;
    }

    public static string GetSureStr()
    {
        return GetCommon(45210);
    }
    
    /// <summary>
    /// Looks up a ClientYuyanBao text record by ID. Returns an empty string, never null, when the
    /// table manager or the record is missing.
    /// </summary>
    public static string GetCommon(int id)
    {
        CTableManagerSys instance = CTableManagerSys.GetInstance;
        if (instance == null)
        {
            return string.Empty;
        }
        ClientYuyanBao record = instance.GetRecord<ClientYuyanBao>(id);
        if (record != null)
        {
            return record.desc;
        }
        return string.Empty;
    }

    /// <summary>
    /// State 0 means offline, 1 means online, and any other value gives the cross-server text. For
    /// offline with a last offline time, the elapsed seconds are appended as a time string; a zero
    /// or negative difference is raised to 1, and English mode adds a space before it.
    /// </summary>
    public static string OnLineStr(byte state, uint lastOfflineTime = 0)
    {
        if (state == 0)
        {
            if (lastOfflineTime == 0)
                return GetCommon(10116);
            else
            {
                int offlinesec = (int)(CGameTime.Instance.GetTimestamp() - lastOfflineTime);
                if (offlinesec <= 0)
                    offlinesec = 1;

                string remaintime = CGameTime.Instance.GetTimeRemain((uint)offlinesec );
                if (!GlobalBehaviour.GetInstance.UseEnglish)
                    return GetCommon(10116) + remaintime;
                return GetCommon(10116) + " " + remaintime;
            }
        }
        else if (state == 1)
            return GetCommon(10115);
        else
        {
            if (!GlobalBehaviour.GetInstance.UseEnglish)
                return "跨服中";
            return "Cross Online";
        }
    }
    #endregion
}
