/*
 * Keeps client settings in two stores. Most values live in an INI file under the game root and go
 * through INIOperationClass on each access. The saved account list, per-account passwords and
 * notes live in Unity PlayerPrefs. A few values (channel, proxy address, speak targets, quick-send
 * texts, account list) are cached in static fields after their first read, and their setters
 * update both the cache and the store. The many SetUpValue and SetUpBool statics each read their
 * INI key once, when the class is first initialized, and write back on every assignment. Saved
 * passwords pass through the nested StringEncryption DES helpers, with PrefsKey as the key.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// All members are static. Static field initializers run in declaration order, so iniPath is
/// assigned before the SetUpValue and SetUpBool instances further down read the INI in their
/// constructors.
/// </summary>
public class GamePrefs
{
    #region -------------账号多开版信息存储

    #region ---------------通过登录器初始化角色信息

    /// <summary>角色信息文件路径</summary>
    public static string iniPath = GlobalBehaviour.GameRootPath + "setting.ini";

    /// <summary>登录服务器端口(暂时用区服做区分,做独立)</summary>
    public static int ServerPort
    {
        // A missing key yields "10004". int.Parse throws FormatException if the file holds a
        // non-numeric value.
        get { return int.Parse(INIOperationClass.INIGetStringValue(iniPath, "Normal", "ServerPort", "10004")); }
        set { INIOperationClass.INIWriteValue(iniPath, "Normal", "ServerPort", value.ToString()); }
    }

    /// <summary>本地保存密码的加密密钥(8位)</summary>
    public static string PrefsKey
    {
        // Passed as the DES key by GetAccountList and AddAccount. The helpers use only its first 8
        // characters, so a shorter value makes Substring throw inside their try blocks.
        get { return INIOperationClass.INIGetStringValue(iniPath, "Normal", "PrefsKey", "CHANGEME"); }
    }
    #endregion

    #region ---------------维护账号列表信息

    /// <summary>账号列表</summary>
    private static string accountListSave = null;
    /// <summary>
    /// Fills accountDic with account name to decrypted password. The stored "Account" string has
    /// the form ";name1;name2", as built by UpdateAccount. Dictionary.Add throws on a name already
    /// present in accountDic, including one left from an earlier call.
    /// </summary>
    public static void GetAccountList(ref Dictionary<string, string> accountDic)
    {
        if (accountListSave == null)
        {
            // PlayerPrefs is read only on the first call. UpdateAccount refreshes this cache, so
            // later calls see the new list without reading PlayerPrefs again.
            accountListSave = PlayerPrefs.GetString("Account", "");
        }
        string strAccount = accountListSave;
        if (strAccount == "")
            return;

        //去除头部的;
        strAccount = strAccount.Substring(1);
        // Example: ";alice;bob" becomes "alice;bob" after the leading separator is dropped, then
        // ["alice","bob"]. Empty pieces from doubled separators are skipped below.
        string[] tSplit = strAccount.Split(';');
        foreach (string _accountName in tSplit)
        {
            if (!string.IsNullOrEmpty(_accountName))
            {
                // Passwords are stored under "user:"+name. A missing entry reads as "". Whatever
                // DecryptDES returns is stored, which on failure is the stored text itself.
                accountDic.Add(_accountName, StringEncryption.DecryptDES(PlayerPrefs.GetString("user:" + _accountName, ""), PrefsKey));
            }
        }
    }

    /// <summary>获取账户备注信息</summary>
    public static void GetAccountNoteList(ref Dictionary<string, string> accountNoteDic, List<string> usernameList)
    {
        
        // Reads notes stored under "usernote:"+name, with "" for a name that has no note. Empty
        // names are skipped. A duplicate name in usernameList, or one already in accountNoteDic,
        // makes Add throw.
        foreach (string _name in usernameList)
        {
            if (!string.IsNullOrEmpty(_name))
            {
                accountNoteDic.Add(_name, PlayerPrefs.GetString("usernote:" + _name, ""));
            }
        }
    }
    /// <summary>通过账号列表更新Account节点存储</summary>
    public static void UpdateAccount(List<string> usernameList)
    {
        // Each non-empty name is prefixed with ';', which is why GetAccountList strips the first
        // character. Example: ["a","","b"] gives ";a;b". An empty list gives "", which
        // GetAccountList treats as no accounts.
        string _accounts = "";
        foreach (string _username in usernameList)
        {
            if (!string.IsNullOrEmpty(_username))
            {
                _accounts += ";" + _username;
            }
        }
        // Keeps the cache used by GetAccountList in step with PlayerPrefs.
        accountListSave = _accounts;
        PlayerPrefs.SetString("Account", _accounts);
    }
    /// <summary>
    /// 添加账号
    /// </summary>
    /// <param name="username"></param>
    /// <param name="password"></param>
    public static void AddAccount(string username, string password)
    {
        //加密账号密码在本地保存(以防密码外泄事件)
        string encryPwd = password;
        // Only the password entry is written here. A name appears in GetAccountList only once
        // UpdateAccount has put it in the "Account" string.
        if (string.IsNullOrEmpty(username)) return;
        // An empty or null password is stored as given, without encryption.
        if (!string.IsNullOrEmpty(password))
        {
            encryPwd = StringEncryption.EncryptDES(password, PrefsKey);
        }
        PlayerPrefs.SetString("user:" + username, encryPwd);
    }

    /// <summary>设置账号备注</summary>
    public static void SetAccountNote(string username,string note)
    {
        // An empty username is ignored, so no "usernote:" key is written for it.
        if (string.IsNullOrEmpty(username)) return;

        PlayerPrefs.SetString("usernote:" + username, note);
    }

    /// <summary>删除账号信息</summary>
    public static void DelAccount(string username)
    {
        //移除指定用户的信息
        PlayerPrefs.DeleteKey("user:" + username);
        // Only the per-account keys are removed. The "Account" list string changes only through
        // UpdateAccount.
        PlayerPrefs.DeleteKey("usernote:" + username);
    }
    #endregion
    #endregion

    #region 账号设置管理

    #region -------------登录器读写逻辑(改造成版本适应性信息读取)
    /// <summary>
    /// 255 marks "not loaded yet". A channel actually stored as 255 is therefore re-read from the
    /// INI on every get.
    /// </summary>
    private static byte channel = 255;
    public static byte Channel
    {
        get
        {
            if (channel == 255)
                channel = byte.Parse(
                    INIOperationClass.INIGetStringValue(iniPath, "Normal", "Channel", "1"));
            return channel;
        }
        set
        {
            // The cache is set before the write, so the getter returns the new value without
            // rereading the file.
            channel = value;
            INIOperationClass.INIWriteValue(iniPath, "Normal", "Channel", value.ToString());
        }
    }

    #region ----------------Normal下字段修改函数
    public static void SaveToggleValue(string tag, bool result)
    {
        // Toggles are stored as "1" or "0" in the Normal section. GetToggleValue and every
        // SetUpBool read them back.
        INIOperationClass.INIWriteValue(iniPath, "Normal", tag, result ? "1" : "0");
    }
    public static bool GetToggleValue(string tag, bool defaultvalue = false)
    {
        // Only the exact text "1" counts as true, so any other stored text reads as false. The
        // default is used only when the key is absent.
        return INIOperationClass.INIGetStringValue(iniPath, "Normal", tag, defaultvalue ? "1" : "0") == "1";
    }

    /// <summary>角色Id存储</summary>
    public static void SetCharId(uint charNo)
    {
        INIOperationClass.INIWriteValue(iniPath, "Normal", "CharNo", charNo.ToString());
    }
    public static uint GetCharId()
    {
        // A missing key yields 0. uint.Parse throws on negative or non-numeric text.
        return (uint.Parse(INIOperationClass.INIGetStringValue(iniPath, "Normal", "CharNo", "0")));
    }

    /// <summary>是否可以选取队友</summary>
    public static bool IsTeamMemSel
    {
        get 
        {
            // The default is true only for body IDs 3 to 6 inclusive. Example: body 4 gives true
            // and body 7 gives false, unless the INI already holds a value.
            byte bodyId = GlobalData.GetInstance.RoleInfo.dwBodyID;
            return GetToggleValue("IsTeamMemSel", (bodyId >= 3 && bodyId <= 6));
        }
        set { SaveToggleValue("IsTeamMemSel", value); }
    }

    /// <summary>秘境副本房间密码</summary>
    public static string LegendPassword
    {
        // Read and written as plain text in the INI, unlike account passwords.
        get { return INIOperationClass.INIGetStringValue(iniPath, "Normal", "LegendPassword", ""); }
        set { INIOperationClass.INIWriteValue(iniPath, "Normal", "LegendPassword", value); }
    }

    /// <summary>秘境副本快速加入</summary>
    public static int LegendQuickJoin
    {
        get
        {
            int quickJoin = 255;
            // TryParse overwrites quickJoin with 0 when parsing fails. A missing key gives 255,
            // but an unparseable stored value gives 0.
            int.TryParse(INIOperationClass.INIGetStringValue(iniPath, "Normal", "LegendQuickJoin", "255"), out quickJoin);
            return quickJoin;
        }
        set { INIOperationClass.INIWriteValue(iniPath, "Normal", "LegendQuickJoin", value.ToString()); }
    }
    #endregion

    #region ----------------Function下字段修改函数

    //代理IP
    private static string proxyIP = null;
    public static string ProxyIP
    {
        get 
        {
            // null means not loaded. Once read, later INI edits are not seen until the setter
            // runs.
            if (proxyIP == null)
            {
                proxyIP = INIOperationClass.INIGetStringValue(iniPath, "Function", "ProxyIP", "");
            }
            return proxyIP; 
        }
        set 
        {
            proxyIP = value;
            INIOperationClass.INIWriteValue(iniPath, "Function", "ProxyIP", value);
        }
    }
    #endregion

    #region ----------------Audio下字段修改函数
    /// <summary>音乐音量级别(1-5)</summary>
    public static int MusicVolume
    {
        get 
        { 
            // The 1–5 range in the summary is not enforced here. Any integer stored is returned,
            // and non-numeric text makes int.Parse throw.
            return int.Parse(
                INIOperationClass.INIGetStringValue(iniPath, "Audio", "MusicVolume", "3"));
        }
        set 
        {
            INIOperationClass.INIWriteValue(iniPath, "Audio", "MusicVolume", value.ToString());
        }
    }
    /// <summary>音效级别(1-5)</summary>
    public static int SoundVolume
    {
        get 
        { 
            return int.Parse(
                INIOperationClass.INIGetStringValue(iniPath, "Audio", "SoundVolume", "5"));
        }
        set
        {
            // Written without range checks, like the other audio setters.
            INIOperationClass.INIWriteValue(iniPath, "Audio", "SoundVolume", value.ToString());
        }
    }
    /// <summary>天气音量级别(1-10)</summary>
    public static int WeatherSoundVolume
    {
        get
        {
            return int.Parse(
                INIOperationClass.INIGetStringValue(iniPath, "Audio", "WeatherSoundVolume", "10"));
        }
        set
        {
            INIOperationClass.INIWriteValue(iniPath, "Audio", "WeatherSoundVolume", value.ToString());
        }
    }
    /// <summary>说话级别(1-5)</summary>
    public static int VoiceVolume
    {
        get 
        { 
            return int.Parse(
                INIOperationClass.INIGetStringValue(iniPath, "Audio", "VoiceVolume", "5"));
        }
        set
        {
            INIOperationClass.INIWriteValue(iniPath, "Audio", "VoiceVolume", value.ToString());
        }
    }
    #region ---------------声音与音项进行数量区级转换
    public static int VoiceVolumeToSpeakerVolume()
    {
        int r = VoiceVolume;
        if (r == 0) return r;
        // The exponent rises linearly from 2 at level 1. Example: r=1 gives 2^2=4, r=5 gives
        // 2^4.67≈25 after truncation, and r=10 gives 2^8=256. Zero returns 0 early instead of
        // going through the formula.
        return (int)Math.Pow(2, ((r - 1) * 6f / 9f + 2));
    }
    #endregion
    /// <summary>
    /// 语音模式 1-标准 2-迅速 3-低沉 4-尖锐 5-非常尖锐
    /// </summary>
    public static int AudioMode
    {
        get
        {
            // The 1–5 mode meanings in the summary are not checked. int.Parse throws on
            // non-numeric text.
            return int.Parse(
                INIOperationClass.INIGetStringValue(iniPath, "Audio", "AudioMode", "1"));
        }
        set
        {
            INIOperationClass.INIWriteValue(iniPath, "Audio", "AudioMode", value.ToString());
        }
    }
    #endregion

    #region ----------------汉化专用节点设置

    /// <summary>是否打开英文客户端</summary>
    public static bool IsUseEnglish
    {
        get
        {
            string defaultSetting = null;
            // Systems set to any Chinese variant default to "0" (not English); every other system
            // language defaults to "1". A stored value overrides this.
            if (Application.systemLanguage == SystemLanguage.ChineseSimplified
                || Application.systemLanguage == SystemLanguage.Chinese
                || Application.systemLanguage == SystemLanguage.ChineseTraditional
                )
            {
                defaultSetting = "0";
            }
            else
            {
                defaultSetting = "1";
            }
            return (INIOperationClass.INIGetStringValue(iniPath, "Normal", "IsUseEnglish", defaultSetting) == "1");
        }
        set
        {
            INIOperationClass.INIWriteValue(iniPath, "Normal", "IsUseEnglish", value ? "1" : "0");
        }
    }

    /// <summary>是否使用繁体客户端</summary>
    public static bool IsUseTraditional
    {
        get
        {
            string defaultSetting = null;
            // Only Traditional Chinese defaults to "1". Simplified Chinese and other languages
            // default to "0".
            if (Application.systemLanguage == SystemLanguage.ChineseTraditional)
            {
                defaultSetting = "1";
            }
            else
            {
                defaultSetting = "0";
            }
            return (INIOperationClass.INIGetStringValue(iniPath, "Normal", "IsUseTraditional", defaultSetting) == "1");
        }
        set
        {
            INIOperationClass.INIWriteValue(iniPath, "Normal", "IsUseTraditional", value ? "1" : "0");
        }
    }

    #region ------------------翻译支持
    /// <summary>翻译的语言选项ID</summary>
    public static int TranslateTl
    {
        get
        {
            // The stored ID indexes the four parallel language arrays below, which each hold 35
            // entries with "" at index 0. No bounds check is made here.
            return (int.Parse(INIOperationClass.INIGetStringValue(iniPath, "Normal", "TranslateTl", "0")));
        }
        set
        {
            INIOperationClass.INIWriteValue(iniPath, "Normal", "TranslateTl", value.ToString());
        }
    }

    /// <summary>各种语言列表</summary>
    public static string[] TranslateTlArray =
    {
      "", "ar", "pl", "da", "de", "ru", "fr", "tl", "fi", "ko", "nl", "lo", "ms", "my", "pt", "ja", "sv", "th", "tr", "uk", "es", "el", "it", "vi",
      "iw","ne","cs","sk","sr","la","hi","id","bn","ur","fa"
    };
    /// <summary>腾讯支持翻译语言集合</summary>
    public static string[] TranslateTlTencentArray =
    {
      "", "ar", "en", "en", "de", "ru", "fr", "en", "en", "ko", "en", "en", "ms", "en", "pt", "ja", "en", "th", "tr", "en", "es", "en", "it", "vi"
      ,"en","en","en","en","en","en","hi","id","en","en","en"
    };
    /// <summary>搜狗支持翻译语言集合</summary>
    public static string[] TranslateTlSogouArray =
    {
      "", "ar", "pl", "da", "de", "ru", "fr", "en", "fi", "ko", "nl", "en", "en", "en", "pt", "ja", "sv", "th", "tr", "en", "es", "en", "it", "vi"
      ,"en","en","cs","en","en","en","en","en","en","en","en"
    };
    /// <summary>必应支持翻译语言集合</summary>
    public static string[] TranslateTlBiyingArray =
    {
      "", "ar", "pl", "da", "de", "ru", "fr", "fil", "fi", "ko", "nl", "lo", "ms", "my", "pt", "ja", "sv", "th", "tr", "uk", "es", "el", "it", "vi",
      "he","ne","cs","sk","sr-Latn","en","hi","id","bn","ur","fa"
    };
    private class TlSet
    {
        private string name;
        private string enname;
        private string id;
    }
    #endregion
    #endregion

    #region -上申请字际O置 

    // 传N聊天信道O置

    /// <summary>设置讲话对象</summary>
    private static List<byte> speakTargetSetting = null;
    /// <summary>设置讲话对象</summary>
    public static List<byte> SpeakTargetSetting
    {
        get
        {
            // Each character of the stored string becomes one byte. The default "01234567" gives
            // [0,1,…,7]. Any non-digit character makes byte.Parse throw.
            if (speakTargetSetting == null)
            {
                speakTargetSetting = new List<byte>();
                string str = INIOperationClass.INIGetStringValue(iniPath, "Function", "SpeakTargetSetting", "01234567");
                for (int i = 0; i < str.Length; i++)
                {
                    speakTargetSetting.Add(byte.Parse(str[i].ToString()));
                }
            }
            // The cached list itself is returned. Changing it directly changes what later gets
            // return but writes nothing to the INI.
            return speakTargetSetting;
        }
        set
        {
            if (speakTargetSetting == null)
            {
                speakTargetSetting = new List<byte>();
            }
            // The cached list is emptied and refilled rather than replaced, so lists obtained
            // earlier from the getter see the new content.
            speakTargetSetting.Clear();
            speakTargetSetting.AddRange(value);
            string str = string.Empty;
            for (int i = 0; i < speakTargetSetting.Count; i++)
            {
                // Values are joined with no separator, so only 0–9 round-trip. Example: [1,12] is
                // written as "112" and read back as [1,1,2].
                str = str + speakTargetSetting[i].ToString();
            }
            INIOperationClass.INIWriteValue(iniPath, "Function", "SpeakTargetSetting", str);
        }
    }

    /// <summary>大牡晌淖</summary>
    private static string[] quickSendArray = null;
    public static string[] GetQuickSend()
    {
        if (quickSendArray == null)
        {
            // Ten slots, keyed "QuickSend0" through "QuickSend9" in the Function section. A
            // missing key gives "".
            quickSendArray = new string[10];
            for (int i = 0; i < quickSendArray.Length; ++i)
            {
                quickSendArray[i] = INIOperationClass.INIGetStringValue(iniPath, "Function", "QuickSend" + i.ToString(), "");
            }
        }
        return quickSendArray;
    }
    //O置大牡晌淖
    public static void SetQuikSend(byte index, string value)
    {
        // Called for its side effect of loading the array, so the index check and assignment below
        // have an array to work with.
        GetQuickSend();
        // An index of 10 or more is ignored silently and nothing is written.
        if (index >= quickSendArray.Length) return;
        quickSendArray[index] = value;
        INIOperationClass.INIWriteValue(iniPath, "Function", "QuickSend" + index.ToString(), value);
    }
    #endregion

    #region ---------------外挂数值性设置

    /// <summary>传家设置</summary>
    public class SetUpValue
    {
        private string setName;
        /// <summary>设置值</summary>
        private byte tempVal;
        public SetUpValue(string name, byte val)
        {
            setName = name;
            // Loaded once, at construction. byte.Parse throws if the stored text is not 0–255,
            // which would fail GamePrefs' static initialization.
            tempVal = byte.Parse(INIOperationClass.INIGetStringValue(iniPath, "Function", setName, val.ToString()));
        }
        /// <summary>获取设置状态</summary>
        public byte Value
        {
            get { return tempVal; }
            set
            {
                tempVal = value;
                // Every assignment writes to the INI, even when the value is unchanged.
                INIOperationClass.INIWriteValue(iniPath, "Function", setName, value.ToString());
            }
        }
    }
    /// <summary>
    /// Constructed during GamePrefs' static initialization, so this and every other instance below
    /// reads the INI as soon as any GamePrefs member is first used.
    /// </summary>
    public static SetUpValue LegendTimeout = new SetUpValue("LegendTimeout",20);//秘境副本房间等待时间
    /// <summary>挂怪范围限制</summary>
    public static SetUpValue HangUpRange = new SetUpValue("HangUpRange",150);
    /// <summary>自动选怪类型: 0关闭,1自动选敌怪不换目标,2自动发现敌怪切换目标,3自动发现重复回来打不换目标,4自动发现重复回来打切换,5打宠物一次不换,6打宠物一次换目标</summary>
    public static SetUpValue AutoSelectTargetMode = new SetUpValue("AutoSelectTargetMode", 1);
    /// <summary>自动吃药的种类: 2只吃自动,3根据药方案吃药</summary>
    public static SetUpValue AutoUseDrugMode = new SetUpValue("AutoUseDrugMode", 3);
    /// <summary>讲骑等全部数据</summary>
    public static SetUpValue SpeakFightingData = new SetUpValue("SpeakFightingData", 1);
    /// <summary>荡蠖钊维度... 0 2骑等全部数据</summary>
    public static SetUpValue SpeakBuffData = new SetUpValue("SpeakBuffData", 1);
    /// <summary>吃药种类</summary>
    public static SetUpValue AutoUseDrugType = new SetUpValue("AutoUseDrugType", 4);
    /// <summary>查找敌人范围</summary>
    public static SetUpValue EnermyRange = new SetUpValue("EnermyRange", 25);
    /// <summary>竖屏0;横屏1;竖反2;横反3;</summary>
    public static SetUpValue ScreenOrtn = new SetUpValue("ScreenOrtn", 0);
    /// <summary>挂机指令中上下左右等灌</summary>
    public static SetUpBool IsLRReplaceUD = new SetUpBool("IsLRReplaceUD", false);
    /// <summary>改变角Ua度</summary>
    public static SetUpValue IsTurnAngle45 = new SetUpValue("IsTurnAngle45", 90);
    /// <summary>跟随队长的挂机指令组: 00:关闭,10:跟随队首,20:跟随队员1,30:跟随队员2...n 自动化指令组</summary>
    public static SetUpValue FollowLeader = new SetUpValue("followLeader", 25);
    /// <summary>聊天录条</summary>
    public static SetUpValue MsgRecordCount = new SetUpValue("MsgRecordCount", 50);
    /// <summary>自动 小地图(0不欤)</summary>
    public static SetUpValue ReadRegion = new SetUpValue("ReadRegion", 1);
    #endregion

    #region ---------------外挂开关性设置

    /// <summary>设置是否以战养战</summary>
    public static SetUpBool IsAutoMoveWhenAtk = new SetUpBool("IsAutoMoveWhenAtk",true);
    /// <summary>显示技能读条进度</summary>
    public static SetUpBool IsSpeakSkillPropTime = new SetUpBool("IsSpeakSkillPropTime", true);
    /// <summary>自动读坐标</summary>
    public static SetUpBool IsAutoSpeakPos = new SetUpBool("IsAutoSpeakPos", false);
    /// <summary>讲_闹傩</summary>
    public static SetUpBool IsSpeakSummonData = new SetUpBool("IsSpeakSummonData", true);
    /// <summary>播放目标声音</summary>
    public static SetUpBool IsPlayTargetSound = new SetUpBool("IsPlayTargetSound", false);

    /// <summary>是否播放技能声音</summary>
    public static SetUpBool IsPlaySkillSound = new SetUpBool("IsPlaySkillSound", true);
    /// <summary>朋友列表上线提示</summary>
    public static SetUpBool IsFriendOnline = new SetUpBool("IsFriendOnline", false);
    /// <summary>
    /// 公»列表上
    /// </summary>
    public static SetUpBool IsUnionMemberOnline = new SetUpBool("IsUnionMemberOnline", false);
    /// <summary>
    /// L提示
    /// </summary>
    public static SetUpBool IsPreSpeakOb = new SetUpBool("IsPreSpeakOb", true);
    /// <summary>
    /// 音乐样式
    /// </summary>
    public static SetUpBool IsPlayFightingMusic = new SetUpBool("IsPlayFightingMusic", true);
    /// <summary>
    /// 自动读小地图小怪物
    /// </summary>
    public static SetUpBool IsHangUpRead = new SetUpBool("IsHangUpRead", true);
    /// <summary>
    /// 自动化指令为位移
    /// </summary>
    public static SetUpBool IsHangUpCs = new SetUpBool("IsHangUpCs", false);
    /// <summary>
    /// 自动选怪
    /// </summary>
    public static SetUpBool IsAlignDir = new SetUpBool("IsAlignDir", false);
    /// <summary>
    /// 怪menx怪x人O置
    /// </summary>
    public static SetUpBool IsSkipMonsterList = new SetUpBool("IsSkipMonsterList", false);
    /// <summary>
    /// 是否是第一次登c小怪提示框
    /// </summary>
    public static SetUpBool IsNewMonsterTips = new SetUpBool("IsNewMonsterTips", false);//初始時需要顯示
    /// <summary>
    /// 是否是第一次登c
    /// </summary>
    public static SetUpBool IsNewNpcTips = new SetUpBool("IsNewNpcTips", false);//初始時需要顯示
    /// <summary>
    /// 是否是第一次登c
    /// </summary>
    public static SetUpBool IsNewSpecialNpcTips = new SetUpBool("IsNewSpecialNpcTips", IsNewNpcTips.IsOn);
    /// <summary>
    /// 是否是第一次登c
    /// </summary>
    public static SetUpBool IsNewEnemyPlayerTips = new SetUpBool("IsNewEnemyPlayerTips", false);//初始時需要顯示
    /// <summary>
    /// 是否是第一次登c
    /// </summary>
    public static SetUpBool IsNewFriendPlayerTips = new SetUpBool("IsNewFriendPlayerTips", false);//初始時需要顯示

    /// <summary>
    /// 自动动骑上马
    /// </summary>
    public static SetUpBool IsAutoHorse = new SetUpBool("IsAutoHorse", true);//和原来AUTOUSEHORSE一致
    /// <summary>
    /// 是否隐身马骑
    /// </summary>
    public static SetUpBool IsMaskHorse = new SetUpBool("IsMaskHorse", false);
    public static SetUpBool IsMaskHorseIdle = new SetUpBool("IsMaskHorseIdle", false);//和孤曝专用
    /// <summary>
    /// O傩Я
    /// </summary>
    public static SetUpBool IsMaskPetIdle = new SetUpBool("IsMaskPetIdle", false);
    /// <summary>
    /// 是否隐身赜
    /// </summary>
    public static SetUpBool IsMaskEnemyPet = new SetUpBool("IsMaskEnemyPet", false);
    /// <summary>
    /// 是否自动温量位侍
    /// </summary>
    public static SetUpBool IsVolumeDownByHangUp = new SetUpBool("IsVolumeDownByHangUp", true);
    /// <summary>
    /// 自动留意我的血vB一
    /// </summary>
    public static SetUpBool OnlyReadLife = new SetUpBool("OnlyReadLife", false);
    /// <summary>
    /// 自动物理法
    /// </summary>
    public static SetUpBool IsAtkType = new SetUpBool("IsAtkType", false);
    /// <summary>
    /// 所有目
    /// </summary>
    public static SetUpBool IsAllTarget = new SetUpBool("IsAllTarget", false);
    /// <summary>
    /// 自动查找路
    /// </summary>
    public static SetUpBool IsAutoLook = new SetUpBool("IsAutoLook", true);
    /// <summary>
    /// 自动x怪
    /// </summary>
    public static SetUpBool IsAutoSelectTarget = new SetUpBool("IsAutoSelectTarget", false);
    /// <summary>
    /// 是否是记录UAq^UI
    /// </summary>
    public static SetUpBool IsRecordTip = new SetUpBool("RecordSpeak", false);
    /// <summary>
    /// O唔椟攘x人主
    /// </summary>
    public static SetUpBool IsShowPetOwner = new SetUpBool("IsShowPetOwner", true);
    /// <summary>
    /// U被诚
    /// </summary>
    public static SetUpBool IsRecordPetAttacked = new SetUpBool("IsRecordPetAttacked", false);
    /// <summary>
    /// 技能CD技
    /// </summary>
    public static SetUpValue SkillCooldownTip = new SetUpValue("SkillCooldownTip", 3);
    /// <summary>
    /// 牡拦ぷ猛
    /// </summary>
    public static SetUpBool IsMaskCardDes = new SetUpBool("IsMaskCardDes", false);
    /// <summary>
    /// 是否有队友死亡提示
    /// </summary>
    public static SetUpBool IsTeamDeadTips = new SetUpBool("IsTeamDeadTips", false);
    /// <summary>
    /// 是否自动重连
    /// </summary>
    public static SetUpBool IsAutoConnect = new SetUpBool("IsAutoConn", true);
    /// <summary>
    /// 是否代理
    /// </summary>
    public static SetUpBool IsUseProxy = new SetUpBool("IsUseProxy", false);

    /// <summary>
    /// 是否使用网页代理
    /// </summary>
    public static SetUpBool IsUseWebProxy = new SetUpBool("IsUseWebProxy", false);
    /// <summary>
    /// 上号器专用 汉化查询接口
    /// </summary>
    public static SetUpBool IsTextReplacement = new SetUpBool("IsTextReplacement", true);//只有翻译选项才和汉化选项相关
    /// <summary>
    /// 是否舯SM提示
    /// </summary>
    public static SetUpBool IsBagTip = new SetUpBool("FullBagTip", true);
    /// <summary>
    /// 是否舯寻路方向
    /// </summary>
    public static SetUpBool IsNavTipDir = new SetUpBool("NavTipDir", false);
    /// <summary>
    /// 是否自动取消D面
    /// </summary>
    public static SetUpBool Is3DEffect = new SetUpBool("Is3DEffect", false);
    /// <summary>
    /// 是否静音
    /// </summary>
    public static SetUpBool IsMuteAllSounds = new SetUpBool("IsMuteAllSounds", false);
    /// <summary>
    /// 失去焦r是否静音
    /// </summary>
    public static SetUpBool IsMuteWhenLostFocus = new SetUpBool("IsMuteWhenLostFocus", false);
    /// <summary>
    /// 失去焦r是否温量位
    /// </summary>
    public static SetUpBool IsVolumeDownWhenLostFocus = new SetUpBool("IsVolumeDownWhenLostFocus", false);
    /// <summary>
    /// 是否支持自定Ms音乐
    /// </summary>
    public static SetUpBool IsCustomMusic = new SetUpBool("CustomMusic", true);


    /// <summary>
    /// Reads its initial state through GetToggleValue, with the same "1"/"0" encoding. A default
    /// may come from an instance constructed earlier, as IsNewSpecialNpcTips does with
    /// IsNewNpcTips.IsOn. That works only because IsNewNpcTips is declared first.
    /// </summary>
    public class SetUpBool
    {
        private string setName;
        /// <summary>设置值</summary>
        private bool tempVal;
        public SetUpBool(string setN, bool setV)
        {
            setName = setN;
            tempVal = GetToggleValue(setName, setV);
        }
        /// <summary>获取设置状态</summary>
        public bool IsOn
        {
            get { return tempVal; }
            set
            {
                tempVal = value;
                // Written through SaveToggleValue on every set, so the INI always matches IsOn
                // after an assignment.
                SaveToggleValue(setName, value);
            }
        }
    }
    #endregion



    # region 登出器：字符加密解密类
    /// <summary>
    /// 登出器：字符加密解密类
    /// </summary>
    public class StringEncryption
    {
        /// <summary>
        /// DES加密字符串
        /// </summary>
        /// <param name="encryptString">待加密的字符串</param>
        /// <param name="encryptKey">加密密钥,要求为8位</param>
        /// <returns>加密成功返回加密后的字符串，失败返回源串</returns>
        public static string EncryptDES(string encryptString, string encryptKey)
        {
            try
            {
                // The first 8 characters must encode to exactly 8 UTF-8 bytes for a valid DES key.
                // Non-ASCII characters produce more bytes, and the resulting exception falls into
                // the catch.
                byte[] rgbKey = Encoding.UTF8.GetBytes(encryptKey.Substring(0, 8));
                // Both DES methods use the same fixed IV, which decryption needs to recover what
                // EncryptDES produced.
                byte[] rgbIV = Keys;
                byte[] inputByteArray = Encoding.UTF8.GetBytes(encryptString);
                DESCryptoServiceProvider dCSP = new DESCryptoServiceProvider();
                MemoryStream mStream = new MemoryStream();
                CryptoStream cStream = new CryptoStream(mStream, dCSP.CreateEncryptor(rgbKey, rgbIV), CryptoStreamMode.Write);
                cStream.Write(inputByteArray, 0, inputByteArray.Length);
                // FlushFinalBlock pads and writes the last block. Under the provider's default
                // padding, a 5-byte password becomes one 8-byte block (12 Base64 characters), and
                // an 8-byte one becomes 16 bytes (24 characters).
                cStream.FlushFinalBlock();
                cStream.Close();
                // Closing the CryptoStream also closes mStream. MemoryStream.ToArray still returns
                // its contents after closing.
                return Convert.ToBase64String(mStream.ToArray());
            }
            catch
            {
                // Any failure returns the input unchanged, so callers cannot tell plaintext from
                // ciphertext by the return value.
                return encryptString;
            }
        }

        /// <summary>
        /// DES解密字符串
        /// </summary>
        /// <param name="decryptString">待解密的字符串</param>
        /// <param name="decryptKey">解密密钥,要求为8位,和加密密钥相同</param>
        /// <returns>解密成功返回解密后的字符串，失败返源串</returns>
        public static string DecryptDES(string decryptString, string decryptKey)
        {
            try
            {
                byte[] rgbKey = Encoding.UTF8.GetBytes(decryptKey.Substring(0, 8));
                byte[] rgbIV = Keys;
                // Non-Base64 input, such as an unencrypted stored password, throws a
                // FormatException here and is handled by the catch.
                byte[] inputByteArray = Convert.FromBase64String(decryptString);
                DESCryptoServiceProvider DCSP = new DESCryptoServiceProvider();
                MemoryStream mStream = new MemoryStream();
                CryptoStream cStream = new CryptoStream(mStream, DCSP.CreateDecryptor(rgbKey, rgbIV), CryptoStreamMode.Write);
                cStream.Write(inputByteArray, 0, inputByteArray.Length);
                cStream.FlushFinalBlock();
                cStream.Close();
                // The decrypted bytes are decoded as UTF-8, matching how EncryptDES encoded the
                // plaintext.
                return Encoding.UTF8.GetString(mStream.ToArray());
            }
            catch(Exception e) 
            {
                Debug.LogWarning(e.Message + "," + e.StackTrace);
                // The warning is logged and the input is returned as-is, so GetAccountList stores
                // that text as the password.
                return decryptString;
            }
        }

        /// <summary>
        /// 获取字符的MD5加密后的值(长度32位)
        /// </summary>
        /// <param name="s">字符</param>
        /// <param name="_input_charset">编码格式</param>
        /// <returns></returns>
        public static string GetMD5_32(string s, Encoding _input_charset)
        {
            MD5 md5 = new MD5CryptoServiceProvider();
            // The digest is 16 bytes, computed over s encoded with the caller's encoding.
            byte[] t = md5.ComputeHash(_input_charset.GetBytes(s));
            StringBuilder sb = new StringBuilder(32);
            for (int i = 0; i < t.Length; i++)
            {
                // ToString("x") gives one or two lowercase hex digits, and PadLeft restores the
                // leading zero. Example: 0x0A becomes "a", then "0a". 16 bytes yield 32
                // characters.
                sb.Append(t[i].ToString("x").PadLeft(2, '0'));
            }

            return sb.ToString();
        }
        /// <summary>
        /// 获取字符的MD5加密后的值(长度16位)
        /// </summary>
        /// <param name="ConvertString"></param>
        /// <returns></returns>
        public static string GetMd5_16(string ConvertString)
        {
            MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
            // Encoding.Default is reached through UTF8Encoding, so the input is encoded with the
            // default encoding, not a new UTF-8 instance. Bytes 4 to 11 of the 16-byte digest are
            // formatted as uppercase pairs like "AB-CD-…".
            string t2 = BitConverter.ToString(md5.ComputeHash(UTF8Encoding.Default.GetBytes(ConvertString)), 4, 8);
            //去掉“-”分隔符
            t2 = t2.Replace("-", "");
            // With the dashes gone, 8 bytes give 16 uppercase hex characters, unlike the lowercase
            // output of GetMD5_32.
            return t2;
        }
        /// <summary>
        /// The fixed IV shared by EncryptDES and DecryptDES. Changing it makes previously saved
        /// passwords fail to decrypt.
        /// </summary>
        private static byte[] Keys = { 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08 };
    }

    #endregion
    #endregion
    #endregion
}
