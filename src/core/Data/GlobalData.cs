/*
 * Holds the client's copy of the player's state in one lazily built shared instance, and applies
 * server messages to it. SetTiLi is the main entry: it turns a type byte and a 32-bit value into
 * an update of the matching field. Some values are unpacked from bit fields, and some updates also
 * trigger speech, log lines, buffs or UI refreshes. For most currencies a per-field flag keeps the
 * first value after startup silent, and later changes are logged. SetCancelSafe asks for the
 * security password, and AddExp and OnLevelUp apply experience and level messages to the local
 * role or to other players.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.AI;
using System.Diagnostics;
using System.Xml.XPath;
using System.Linq;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

public partial class GlobalData
{
    /// <summary>
    /// Backing store for GetInstance; it stays null until the first read, which builds the instance
    /// every later read returns.
    /// </summary>
    private static GlobalData instance = null;

    /// <summary>
    /// Written only by SetSafety: codes 3 and 5 make it true, 2 and 4 make it false, and any other
    /// code leaves it unchanged.
    /// </summary>
    private bool isSafety;
    public uint hungJingScore;
    public uint GenGu;
    public int qiMiaoJieScore;
    public uint GangContri;
    public uint SummerCheckNum;
    public uint CostLingShi;
    public ushort SnowManNum;
    public float[] snowManPos;
    /// <summary>
    /// This flag and the ones up to isHJTip start false and turn true on the first SetTiLi for
    /// their value. While a flag is false the value is stored without AddClientLog, so only the
    /// initial value is stored silently and each later change is logged with its old and new
    /// amounts.
    /// </summary>
    private bool isXBTip;
    private bool isXSTip;
    private bool isLSTip;
    private bool isTBTip;
    private bool isHLTip;
    private bool isXYTip;
    private bool isHJTip;
    /// <summary>
    /// This flag and isLSBTip turn true only once their debt value is nonzero. The first of the two
    /// to turn true speaks the debt reminder. The second stays quiet because it checks the other
    /// flag, so one reminder covers both debts.
    /// </summary>
    private bool isTBBTip;
    private bool isLSBTip;
    public uint lanTernTime;
    public uint jieDanTime;
    /// <summary>
    /// Compared with CGameTime's timestamp. In SetCancelSafe a nonzero value that is not later than
    /// now counts as having no security password. In SetTiLi a future value adds state 211 for the
    /// remaining seconds.
    /// </summary>
    public uint safeTime;
    public byte piPeiNum;
    public ushort maxUserTower;
    public bool HomeOpen;
    public string swornName;
    public string mySpouse;
    public uint myMaster;
    public uint studentValue;
    private bool[] friendSearch;
    public byte WarSpiritSkillInfo;
    public PetClientCmd.stHorseInfo[] HorseDic;
    public uint DefaultHorseId;
    public byte serchMinLv;
    public byte serchMaxLv;
    public byte serchResign;
    public byte serchCard;
    public const byte mRequestPerTime = 20;
    private float mHintMailSoundTime;
    public bool isMailTip;
    public ChatDataBuff unionMessage;
    public ushort dwOnlineNum;
    public byte dwLeaderNum;
    public byte dwAssistNum;
    public uint dwMemberNum;
    private bool[] cardSearch;
    public const uint CREATE_UNION_COST = 888u;
    public const byte MAX_UNION_LV = 10;
    private float applyJoinTimer;
    public byte sortType;
    private Transform[] isInitArea;
    private ushort[] answerArr;
    public Question KeJuQuest;
    public byte GouHuoState;
    public PrivateChatData privateChatData;
    public ushort MaxLearnLv;
    public ushort MaxActiveLv;
    public ushort MaxMentalLv;
    private float switchSkillTime;
    public dreamland.JingMaiSave jingMaiSave;
    public uint curDragonNum;
    public uint curTotemNum;
    public MapDataClientCmd.stDragonInfo[] DragonInfos;
    public MapDataClientCmd.stArtiInfo[] ArtifInfo;
    public byte PetHouseLimit;
    public uint teamId;
    public uint teamvoiceId;
    private float refuseInviteTime;
    private uint GlobalNpc;
    private ushort curTraceTask;
    public ushort[] chouJiangItem;
    public ushort chouJianNum;
    public string LuckName;
    public uint huoYueXianShi;
    public ushort huoYueActive;
    public uint huoYueStep;
    public float sendTimer;
    public string pstrMapName;
    private ushort MAPID;
    private uint COPYID;
    private ushort QUESTID;
    private ushort FUNCTION;
    private ushort ZONE;
    public uint COPYENDTIME;
    private byte RELIVE;
    private const ushort HOME_MAP = 10;
    public uint HUANGLINGHP;
    public uint[] hp11Tower;
    public uint[] hp12Tower;
    public byte unionFightMode;
    public float enterTimer;
    public uint failTime;
    public byte failNum;
    public MapDataClientCmd.stMobaUserData mobaRole;
    public int mobaHeroLockInfo;
    public byte mobaHeroSelect;
    public List<dreamland.UserHero> userHeroList;
    public List<byte> cookList;
    public List<byte> cookWorks;
    public Dictionary<uint, uint> cookNpcList;
    public byte cookType;
    public uint cookTime;
    public RelationClientCmd.stHomeInfoClinetCmd curHomeInfo;
    public uint reliveTime;
    public uint lastCallLoverTime;
    public uint copyStartSec;
    public uint pipeiStartSec;

    public static GlobalData GetInstance
    {
        get
        {
            // The check and the creation run on the first read only; later reads return the stored
            // instance unchanged.
            if (instance == null)
                instance = new GlobalData();
            return instance;
        }

    }

    //是否为男性
    public bool IsMale(uint bodyId)
    {
        // Ids above 100 are looked up in the hero table through a byte cast, and the hero's gender
        // field decides. Smaller ids use parity: bodyId 7 gives 7 % 2 == 1, so male; bodyId 8
        // gives female.
        if (bodyId > 100)
        {
            return CTableManagerSys.GetCardHero((byte)bodyId).gender == 1;
        }
        return bodyId % 2 == 1;
    }

    //是否为男性
    public bool IsMale()
    {
        // Picks the hero-table lookup by whether the role is in the moba mode, not by an id
        // threshold, and otherwise uses the same odd-means-male rule on RoleInfo.dwBodyID.
        if (IsInMoba())
        {
            return CTableManagerSys.GetCardHero(RoleInfo.dwBodyID).gender == 1;
        }
        return RoleInfo.dwBodyID % 2 == 1;
    }

    public uint XianShi { get; set; }
    public uint XianBi { get; set; }
    public uint LingShi { get; set; }


    /// <summary>
    /// 灵石绑定
    /// </summary>
    public uint LingShiBan { get; set; }
    public uint TongBao { get; set; }

    /// <summary>
    /// 通宝绑定
    /// </summary>
    public uint TongBaoBan { get; set; }
    public uint XiaYi { get; set; }
    public uint DaoGuo { get; set; }
    public byte StateLevel { get; set; }
    /// <summary>
    /// Reads and writes go through others.shen_jing_level. When others is null the assert reports
    /// it, reads then give 0, and writes are dropped.
    /// </summary>
    public int ShenJing
    {
        get
        {
            Debug.Assert(others != null);
            if (others == null)
                return 0;
            return others.shen_jing_level;
        }
        set
        {
            Debug.Assert(others != null);
            if (others == null)
                return;
            others.shen_jing_level = value;
        }
    }
    /// <summary>
    /// Same guarded pass-through as ShenJing, backed by others.shen_shi.
    /// </summary>
    public int ShenShi
    {
        get
        {
            Debug.Assert(others != null);
            if (others == null)
                return 0;
            return others.shen_shi;
        }
        set
        {
            Debug.Assert(others != null);
            if (others == null)
                return;
            others.shen_shi = value;
        }
    }
    public ulong ChuanShi { get; set; }
    public ushort HuoLi { get; set; }

    public uint BattleHornor { get; set; }   //斗神阁积分

    public uint CurDailyExp { get; set; }

    public uint DailyExpLimit { get; set; }

    public byte CurLevelLimit { get; set; }

    public byte NextUpgradeLevelLimitDays { get; set; }

    public bool HasSetSafePass { get; set; }

    public bool HasCancelSafeMode { get; set; }//是否已经解除安全保护模式

    public uint offLineTime { get; set; }//离线经验的时间  

    /// <summary>
    /// Returns false only when protection was already cancelled. Every other path returns true at
    /// once, either after speaking that a password must be set first or after opening the
    /// confirmation dialog. What the dialog produces arrives later, through the input callback and
    /// the command it sends. A missing password means HasSetSafePass is false, or safeTime is
    /// nonzero and already reached.
    /// </summary>
    public bool SetCancelSafe()
    {
        if (!HasSetSafePass || (safeTime > 0 && safeTime <= CGameTime.Instance.GetTimestamp()))
        {
            GlobalBehaviour.GetInstance.PlayTts("你没有设置安全密码，请先在安全中心设置安全密码", "If you have not set the security password, please first change the security password in the security center.");
            return true;
        }
        if (HasCancelSafeMode)
            return false;

        UIBase.CreateMakeSure("此操作需要解除风险操作保护，你确定要继续吗", "This operation requires the removal of risk operation protection. Do you want to continue", delegate
        {
            //提取保存安全密码
            string RootPwd = string.Empty;

            // The PlayerPrefs keys join a fixed prefix with userID and channel, so each account
            // and channel pair keeps its own cached password. The cache is used only if its save
            // time plus 2,592,000 seconds is still ahead of now. Example: saved at 1,000,000, it
            // can prefill the dialog until the clock reaches 3,592,000. With no saved time the
            // stored value is 0, and the check fails once the clock passes 2,592,000.
            if (CGameTime.Instance.GetTimestamp() < (uint)(PlayerPrefs.GetInt("SpwdTime" + GlobalBehaviour.GetInstance.userID.ToString() + GlobalBehaviour.GetInstance.globalSettings.Channel.ToString(), 0) + 30 * 24 * 60 * 60))//保存时间在30天之内
            {
                // Decrypts the stored string with GamePrefs.PrefsKey. The result only prefills the
                // password field, and the user can still change it.
                RootPwd = GamePrefs.StringEncryption.DecryptDES(PlayerPrefs.GetString("Spwd" + GlobalBehaviour.GetInstance.userID.ToString() + GlobalBehaviour.GetInstance.globalSettings.Channel.ToString(), string.Empty), GamePrefs.PrefsKey);
            }

            System.Action<string> callback = delegate (string text)
            {

                // Empty input speaks an error and returns before anything is sent or cached.
                if (text.Length < 1)
                {
                    GlobalBehaviour.GetInstance.PlayTts("输入的安全密码为空", "Security password entered is empty");
                    return;
                }

                // The text is sent exactly as typed, whether or not it matches the cached value.
                NetClient.ClientSendCommand(new MailAuctionClientCmd.stOpenSafePassClientCmd()
                {
                    safepass = text
                });

                // Caching happens only when the SpwdSave pref is 1. It runs right after sending,
                // without waiting for any reply. It writes the time first and then the encrypted
                // text, so every send restarts the 30-day window.
                if (PlayerPrefs.GetInt("SpwdSave" + GlobalBehaviour.GetInstance.userID.ToString() + GlobalBehaviour.GetInstance.globalSettings.Channel.ToString(), 0) == 1)
                {
                    PlayerPrefs.SetInt("SpwdTime" + GlobalBehaviour.GetInstance.userID.ToString() + GlobalBehaviour.GetInstance.globalSettings.Channel.ToString(), (int)CGameTime.Instance.GetTimestamp());

                    PlayerPrefs.SetString("Spwd" + GlobalBehaviour.GetInstance.userID.ToString() + GlobalBehaviour.GetInstance.globalSettings.Channel.ToString(), GamePrefs.StringEncryption.EncryptDES(text, GamePrefs.PrefsKey));
                }
            };
            // The first two entries are the Chinese prompt and cancel label, and the last two are
            // their English counterparts, in the same order.
            string[] desc = new string[] { "请输入安全密码", "取消解除", "Please input security password", "Cancel operation" };

            GlobalBehaviour.GetInstance.ShowInput(desc, callback, 17, RootPwd, InputField.ContentType.Password);
        });
        return true;
    }


    public uint LastMaxExp { get; set; }//昨日最大经验

    public uint BackExp { get; set; }//昨日溢出经验

    /// <summary>
    /// Stores the server's daily total, builds a signed log line from two common texts, then
    /// replaces RoleInfo.exp with the absolute value sent. Example: varExp -50 gives text 26466
    /// followed by "50", with the second argument true. varExp 0 leaves recvInfo null when it is
    /// passed on.
    /// </summary>
    public void AddExp(int varExp, ulong curExp, uint dayExp)
    {
        CurDailyExp = dayExp;
        string recvInfo = null;
        if (varExp > 0)
            recvInfo = CUtility.GetCommon(26412) + varExp.ToString();
        else if (varExp < 0)
            recvInfo = CUtility.GetCommon(26466) + (-varExp).ToString();

        // The second argument is true only for a loss.
        AddClientLog(recvInfo, varExp < 0);

        RoleInfo.exp = curExp;
    }
    /// <summary>
    /// The local role and other players are handled apart. For the local role, an unchanged
    /// zhuansheng plays the level-up voice. A changed zhuansheng is stored first, then the respawn
    /// sound plays, and when it ends a message is spoken for values 1 and 2 only.
    /// </summary>
    public void OnLevelUp(uint tempid, byte curlevel, byte zhuansheng)
    {
        if (tempid == RoleInfo.dwUserTempID)
        {
            if (zhuansheng == RoleController.GetInstance.zhuansheng)
                AudioManager.GetInstance.PlayAudio("Voice/Tips/Levelup", AudioManager.AudioType.story);
            else
            {
                RoleController.GetInstance.zhuansheng = zhuansheng;
                AudioManager.GetInstance.PlayAudio("Sound/Tips/Respawn", AudioManager.AudioType.twonormal, null, 0, delegate (bool stop)
                {
                    if (zhuansheng == 1)
                        GlobalBehaviour.GetInstance.PlayTts("转生成功，解锁新功能：星盘", "Successful reincarnation");
                    else if (zhuansheng == 2)
                        GlobalBehaviour.GetInstance.PlayTts("飞升成功", "Successful wing-soar");
                });
            }

            // On map 70 the sound still plays, but the level, the new-function tips and the main
            // layer refresh are skipped.
            if (70 != GetMapID)
            {
                RoleInfo.level = curlevel;

                OnNewFuncTip(RoleController.GetInstance.level);

                GlobalBehaviour.GetInstance.GetUILayer<MainLayer>().SetPlatform();
            }
        }
        else
        {
            // Other players are updated only when they are present in playerDict. If they are in
            // the team, the member's level is synced and its HP is redrawn from the player's
            // cached hp and maxhp. The level-up sound is placed at the player's transform, while
            // the respawn sound is not.
            if (PlayerController.playerDict.ContainsKey(tempid) && PlayerController.playerDict.TryGetValue(tempid, out var player))
            {
                player.level = curlevel;
                var member = GetTeamMember(player.userid);
                if (member != null)
                {
                    member.level = curlevel;

                    member.SetHp(player.hp, player.maxhp, false);
                }

                if (zhuansheng != player.zhuansheng)
                {
                    player.zhuansheng = zhuansheng;
                    AudioManager.GetInstance.PlayAudio("Sound/Tips/Respawn", AudioManager.AudioType.twonormal);
                }
                else AudioManager.GetInstance.PlayAudio("Sound/Tips/Levelup", AudioManager.AudioType.twonormal, player.transform);
            }
        }
    }
    public bool IsSafety
    {
        get { return isSafety; }
    }

    /// <summary>
    /// Codes 2 and 3 set the flag silently. Codes 4 and 5 set the same values but also speak the
    /// change, so only crossings reported with 4 or 5 are announced.
    /// </summary>
    public void SetSafety(byte safe)
    {
        if (safe == 2)
        {
            isSafety = false;
        }
        else if (safe == 3)
        {
            isSafety = true;
        }
        else if (safe == 4)
        {
            isSafety = false;

            GlobalBehaviour.GetInstance.PlayMsgTts("已出安全区，可能会被玩家攻击", "You have left the security zone and may be attacked by other players");
        }
        else if (safe == 5)
        {
            isSafety = true;
            GlobalBehaviour.GetInstance.PlayMsgTts("已进安全区，不再受玩家攻击", "You have entered the security zone and will not be attacked by other players.");
        }
    }

    /// <summary>
    /// The byte is cast to eSetUserData, and values with no case log a warning. Many cases narrow
    /// dwTili to byte or ushort, which keeps only the low 8 or 16 bits. For example, 0x1F4 stored
    /// into a byte field becomes 0xF4.
    /// </summary>
    public void SetTiLi(byte mType, uint dwTili)
    {
        MapDataClientCmd.eSetUserData type = (MapDataClientCmd.eSetUserData)mType;
        switch (type)
        {
            case MapDataClientCmd.eSetUserData.eSetUserData_chuanShi:
                ChuanShi = dwTili;
                break;
            case MapDataClientCmd.eSetUserData.eSetUserData_piPeiNum:
                piPeiNum = (byte)dwTili;
                break;
            case MapDataClientCmd.eSetUserData.eSetUserData_mobaGold:
                if (mobaRole != null)
                    mobaRole.money = (ushort)dwTili;
                break;
            case MapDataClientCmd.eSetUserData.eSetUserData_mobaExp:
                if (mobaRole != null)
                    mobaRole.exp = (ushort)dwTili;
                break;
            case MapDataClientCmd.eSetUserData.eSetUserData_maxUserTower:
                maxUserTower = (ushort)dwTili;
                break;
            case MapDataClientCmd.eSetUserData.eSetUserData_defaultHorse:
                {
                    SetDefultHorse(dwTili);
                    break;
                }
            case MapDataClientCmd.eSetUserData.eSetUserData_petPackNum:
            {
                PetHouseLimit = (byte)dwTili;
                break;
            }
            case MapDataClientCmd.eSetUserData.eSetUserData_horsePackNum:
            {
                HorseLimit = (byte)dwTili;
                break;
            }
            case MapDataClientCmd.eSetUserData.eSetUserData_daoguo:
                {
                    DaoGuo = (uint)dwTili;
                }
                break;
            case MapDataClientCmd.eSetUserData.eSetUserData_lingshi:
                {
                    // This is the shared currency pattern, here with log code 668. Example: a
                    // first value of 500 is stored silently. A next value of 450 logs with 500 and
                    // 450, because the old amount is passed before the field is overwritten.
                    if (isLSTip)
                    {
                        AddClientLog(668u, LingShi, dwTili);
                    }

                    LingShi = (uint)dwTili;

                    if (!isLSTip)
                        isLSTip = true;
                }
                break;
            case MapDataClientCmd.eSetUserData.eSetUserData_jingJieLevel:
                {
                    StateLevel = (byte)dwTili;
                }
                break;
            case MapDataClientCmd.eSetUserData.eSetUserData_tongbao:
                {
                    if (isTBTip)
                    {
                        AddClientLog(669u, TongBao, dwTili);
                    }

                    TongBao = (uint)dwTili;

                    if (!isTBTip)
                        isTBTip = true;
                }
                break;
            case MapDataClientCmd.eSetUserData.eSetUserData_money:
                {
                    if (isXSTip)
                    {
                        AddClientLog(666u, XianShi, dwTili);
                    }

                    XianShi = (uint)dwTili;

                    if (!isXSTip)
                        isXSTip = true;
                }
                break;
            case MapDataClientCmd.eSetUserData.eSetUserData_card:
                {
                    if (isXBTip)
                    {
                        AddClientLog(665u, XianBi, dwTili);
                    }

                    XianBi = (uint)dwTili;

                    if (!isXBTip)
                        isXBTip = true;
                }
                break;
            case MapDataClientCmd.eSetUserData.eSetUserData_huoli:
                {
                    if (isHLTip)
                    {
                        AddClientLog(677, HuoLi, dwTili);
                        // The over-limit warning needs both a rise and a value above the level
                        // table's vitalityLimit. Example with a limit of 100: 90 to 110 warns, but
                        // 120 to 115 does not, because the value is falling.
                        if (dwTili > HuoLi && dwTili > CTableManagerSys.GetLevel((byte)RoleController.GetInstance.level).vitalityLimit)
                        {
                            GlobalBehaviour.GetInstance.PlayMsgTts("活力已超上限，请尽快使用，超出部分将在第二天清除", "Vitality has exceeded the limit, please use it as soon as possible. Any excess will be cleared the next day.");
                        }
                    }

                    HuoLi = (ushort)dwTili;

                    if (!isHLTip)
                        isHLTip = true;
                }
                break;
            case MapDataClientCmd.eSetUserData.eSetUserData_battlehonor:
                BattleHornor = (uint)dwTili;
                break;
            case MapDataClientCmd.eSetUserData.eSetUserData_dailyExp:
                CurDailyExp = dwTili;
                break;
            case MapDataClientCmd.eSetUserData.eSetUserData_dailyMax:
                DailyExpLimit = dwTili;
                break;
            case MapDataClientCmd.eSetUserData.eSetUserData_curLevelMax:
                CurLevelLimit = (byte)dwTili;
                break;
            case MapDataClientCmd.eSetUserData.eSetUserData_nextLevelChangeDay:
                NextUpgradeLevelLimitDays = (byte)dwTili;
                break;
            case MapDataClientCmd.eSetUserData.eSetUserData_signNum:
                // The high bit carries today's flag and the rest carries the count, which is then
                // cut to a byte. Example: 0x80000005 gives SignNum 5 and SignedToday true.
                SignNum = (byte)(dwTili & 0x7FFFFFFF);
                SignedToday = (dwTili & 0x80000000) != 0;
                break;
            case MapDataClientCmd.eSetUserData.eSetUserData_resignNum:
                ResignNum = (byte)dwTili;
                break;
            case MapDataClientCmd.eSetUserData.eSetUserData_vipMoney:
                TotalRechargeNum = dwTili;
                break;
            case MapDataClientCmd.eSetUserData.eSetUserData_dailyVipMoney:
                DailyRechargeNum = dwTili;
                break;
            case MapDataClientCmd.eSetUserData.eSetUserData_activityVipMoney:
                ActivityRechargeNum = dwTili;
                break;
            case MapDataClientCmd.eSetUserData.eSetUserData_achievement:
                AchievementPoint = (ushort)dwTili;
                break;
            case MapDataClientCmd.eSetUserData.eSetUserData_xiayi:
                {
                    if (isXYTip)
                    {
                        AddClientLog(670u, XiaYi, dwTili);
                    }

                    XiaYi = (uint)dwTili;

                    if (!isXYTip)
                        isXYTip = true;
                }
                break;
            case MapDataClientCmd.eSetUserData.eSetUserData_studentvalue:
                {
                    // uint.MaxValue is ignored, and studentValue keeps its previous value.
                    if (dwTili != uint.MaxValue)
                        studentValue = dwTili;
                }
                break;
            case MapDataClientCmd.eSetUserData.eSetUserData_curContribute:
                {
                    GangContri = dwTili;
                }
                break;
            case MapDataClientCmd.eSetUserData.eSetUserData_getBackExp:
                BackExp = dwTili;
                break;
            case MapDataClientCmd.eSetUserData.eSetUserData_lastDayMaxExp:
                LastMaxExp = dwTili;
                break;
            case MapDataClientCmd.eSetUserData.eSetUserData_offLineExpTime:
                offLineTime = (uint)dwTili;
                break;
            case MapDataClientCmd.eSetUserData.eSetUserData_huanJingScore:
                {
                    if (isHJTip)
                    {
                        AddClientLog(678u, hungJingScore, dwTili);
                    }

                    hungJingScore = dwTili;

                    if (!isHJTip)
                        isHJTip = true;
                }
                break;
            case MapDataClientCmd.eSetUserData.eSetUserData_tongBaoBan:
                {
                    // The bag layer's debt display refreshes on any change. A log line is written
                    // only when the debt drops after the flag is set. Example: 300 to 200 logs 100
                    // gained and 100 deducted. A first nonzero value is never logged, because the
                    // flag turns true only below.
                    if (TongBaoBan != dwTili)
                    {
                        if (isTBBTip)//属性已经初始化
                            {
                            if (dwTili < TongBaoBan)
                                if (GlobalBehaviour.GetInstance.UseEnglish)
                                    AddClientLog("You got " + Mathf.Abs((TongBaoBan - dwTili)) + " Currency, Deduction of " + Mathf.Abs((TongBaoBan - dwTili)) + " Currency Debts");
                                else
                                    AddClientLog("获得了" + Mathf.Abs((TongBaoBan - dwTili)) + "通宝，抵扣" + Mathf.Abs((TongBaoBan - dwTili)) + "通宝债款");
                        }
                        TongBaoBan = (uint)dwTili;
                        BagLayer mBagLayer = GlobalBehaviour.GetInstance.GetUILayer<BagLayer>();
                        if (mBagLayer != null) mBagLayer.SetDebtShow();
                    }
                    if (!isTBBTip && TongBaoBan > 0)
                    {
                        isTBBTip = true;
                        if (!isLSBTip)
                            GlobalBehaviour.GetInstance.PlayMsgTts("您有通宝或灵石债款尚未抵扣", "You have Currency debts or Ingot debts that have not yet been deducted");
                    }
                }
                break;
            case MapDataClientCmd.eSetUserData.eSetUserData_lingShiBan:
                {
                    // Mirrors the TongBaoBan case for LingShiBan, with the flags swapped.
                    if (LingShiBan != dwTili)
                    {
                        if (isLSBTip)//属性已经初始化
                            {
                            if (dwTili < LingShiBan)
                                if (GlobalBehaviour.GetInstance.UseEnglish)
                                    AddClientLog("You got " + Mathf.Abs((LingShiBan - dwTili)) + " Ingot, Deduction of " + Mathf.Abs((LingShiBan - dwTili)) + " Ingot Debts");
                                else
                                    AddClientLog("获得了" + Mathf.Abs((LingShiBan - dwTili)) + "灵石，抵扣" + Mathf.Abs((LingShiBan - dwTili)) + "灵石债款");
                        }
                        LingShiBan = (uint)dwTili;
                        BagLayer mBagLayer = GlobalBehaviour.GetInstance.GetUILayer<BagLayer>();
                        if (mBagLayer != null) mBagLayer.SetDebtShow();
                    }
                    if (!isLSBTip && LingShiBan > 0)
                    {
                        isLSBTip = true;
                        if (!isTBBTip)
                            GlobalBehaviour.GetInstance.PlayMsgTts("您有通宝或灵石债款尚未抵扣", "You have Currency debts or Ingot debts that have not yet been deducted");
                    }
                }
                break;
            case MapDataClientCmd.eSetUserData.eSetUserData_summerCheck:
                SummerCheckNum = dwTili;
                break;
            case MapDataClientCmd.eSetUserData.eSetUserData_costXianShi:
                huoYueXianShi = dwTili;
                break;
            case MapDataClientCmd.eSetUserData.eSetUserData_safeTime:
                safeTime = dwTili;
                // A future safeTime adds state 211 with the remaining seconds. Example: safeTime =
                // now + 600 gives stat.time 600. A past or zero value removes the state.
                if (safeTime > CGameTime.Instance.GetTimestamp())
                {
                    ItemClientCmd.State stat = new ItemClientCmd.State();
                    stat.time = safeTime - CGameTime.Instance.GetTimestamp();
                    stat.state = 211;
                    stat.special = 6;
                    AddNormalBuff(stat);
                }
                else
                    RemoveNormalBuff(211);
                break;
            case MapDataClientCmd.eSetUserData.eSetUserData_totalHuoYue:
                huoYueActive = (ushort)dwTili;
                break;
            case MapDataClientCmd.eSetUserData.eSetUserData_costLingShi:
                CostLingShi = dwTili;
                break;
            case MapDataClientCmd.eSetUserData.eSetUserData_huoYueStep:
                huoYueStep = dwTili;
                break;
            case MapDataClientCmd.eSetUserData.eSetUserData_Lantern:
                lanTernTime = dwTili;
                break;
            case MapDataClientCmd.eSetUserData.eSetUserData_dailyscore:
                GenGu = dwTili;
                break;
            case MapDataClientCmd.eSetUserData.eSetUserData_jieDanTime:
                {
                    jieDanTime = dwTili;
                    // If CallNpcLayer is open, its menu is refreshed. Otherwise the remaining time
                    // is spoken, formatted by GetTimeRemain.
                    CallNpcLayer mCallNpcLayer = GlobalBehaviour.GetInstance.GetUILayer<CallNpcLayer>();
                    if (null != mCallNpcLayer)
                        mCallNpcLayer.FocusCurMenu();
                    else
                        GlobalBehaviour.GetInstance.PlayTtsFormat("太虚幻境剩余修炼时间为", "The remaining TaiXu time is ", CGameTime.Instance.GetTimeRemain(dwTili));
                }
                break;
            case MapDataClientCmd.eSetUserData.eSetUserData_qiMiaoJieScore:
                {
                    // The old score is kept so the spoken text can report the change. Example: 30
                    // to 25 speaks a loss of 5 in Chinese. An equal value speaks nothing.
                    int old = this.qiMiaoJieScore;

                    this.qiMiaoJieScore = (int)dwTili;

                    if (this.qiMiaoJieScore < old)
                    {
                        GlobalBehaviour.GetInstance.PlayMsgTts("失去" + (old - this.qiMiaoJieScore).ToString() + "分", "lost score :" + this.qiMiaoJieScore.ToString());
                    }
                    else if (this.qiMiaoJieScore > old)
                    {
                        GlobalBehaviour.GetInstance.PlayMsgTts("获得" + (this.qiMiaoJieScore - old).ToString() + "分", "get score :" + this.qiMiaoJieScore.ToString());
                    }
                }
                break;
            case MapDataClientCmd.eSetUserData.eSetUserData_mengHuaiJianGold:
                MengHuaiJian.setGold(dwTili);
                break;
            case MapDataClientCmd.eSetUserData.eSetUserData_mengHuaiJianScore:
                MengHuaiJian.setScore(dwTili);
                break;
            case MapDataClientCmd.eSetUserData.eSetUserData_jingMaiOpenDoor:
                {
                    // The value is unpacked by byte: bits 0-7 are page, 8-15 are sp, and 16-23 are
                    // sp_lv, while the top byte is ignored. Example: 0x030201 gives page 1, sp 2
                    // and sp_lv 3.
                    uint page = dwTili & 0xFF;
                    uint sp = (dwTili >> 8) & 0xFF;
                    uint sp_lv = (dwTili >> 16) & 0xFF;

                    JingMaiLayer.SetDoor((int)page, (int)sp, (int)sp_lv);
                }
                break;
            case MapDataClientCmd.eSetUserData.eSetUserData_jingMaiLevelUp:
                {
                    // Same layout as the door case, but only the two low bytes are used.
                    uint page = dwTili & 0xFF;
                    uint sp = (dwTili >> 8) & 0xFF;

                    JingMaiLayer.LevelUp((int)page, (int)sp);
                }
                break;
            case MapDataClientCmd.eSetUserData.eSetUserData_jingMaiValidOpenDoorTimes:
                JingMaiLayer.validOpenDoorTimes = dwTili;
                break;
            case MapDataClientCmd.eSetUserData.eSetUserData_shiningAbyssScore:
                {
                    // Level is the low byte and score is the next byte, so anything above bit 15
                    // is dropped.
                    uint level = (dwTili & 0xFF);
                    uint score = (dwTili >> 8) & 0xFF;
                    ShiningAbyss.setScore((int)level, (int)score);
                }
                break;
            case MapDataClientCmd.eSetUserData.eSetUserData_skate:
                {
                    // The low 16 bits are the skating flag and the high 16 bits are the elapsed
                    // seconds. Example: 0x002D0000 gives skating 0 and time 45, so the end message
                    // is spoken and logged with 45. A nonzero skating value only sets the flag.
                    uint skating = dwTili & 0xFFFF;
                    uint time = (dwTili >> 16) & 0xFFFF;

                    IceSkating.Skating = (0 < skating);

                    if ((0 == skating) && (0 < time))
                    {
                        string str1 = "滑冰结束，耗时" + time.ToString() + "秒";
                        string str2 = "Ice skating ended, Time used : " + time.ToString() + " seconds";

                        GlobalBehaviour.GetInstance.PlayMsgTts(str1, str2);

                        if (GlobalBehaviour.GetInstance.UseEnglish)
                            AddClientLog(str2);
                        else
                            AddClientLog(str1);
                    }
                }
                break;
            case MapDataClientCmd.eSetUserData.eSetUserData_mobaSelectHero:
                UnityEngine.Debug.Log("选择英雄结果，0表示选择失败:" + dwTili);
                break;
            case MapDataClientCmd.eSetUserData.eSetUserData_mobaConfirmHero:
                // The high 16 bits and the low 16 bits are passed as two separate arguments.
                MobaLayer.setHeroSkill(dwTili >> 16, dwTili & 0xFFFF);
                break;
            case MapDataClientCmd.eSetUserData.eSetUserData_mobaChangeSkill:
                MobaLayer.changeSkill(dwTili);
                break;
            case MapDataClientCmd.eSetUserData.eSetUserData_mobaInvite1v1:
            case MapDataClientCmd.eSetUserData.eSetUserData_mobaInvite5v5:
                {
                    // Invites are shown only when dwTili is a key in mFriendRelation, and other
                    // senders are ignored. threeLine picks the route wording for both languages.
                    if (mFriendRelation.ContainsKey(dwTili))
                    {
                        RelationClientCmd.stRelation ralation = mFriendRelation[dwTili];

                        bool threeLine = (type == MapDataClientCmd.eSetUserData.eSetUserData_mobaInvite5v5);

                        string content = ralation.name + "邀请您进行落日谷对战（" + (threeLine ? "三路出兵" : "仅中路出兵") + "），是否同意";

                        MakeSure makeSure = GlobalBehaviour.GetInstance.GetUILayer<MakeSure>();
                        // Closes an open dialog with identical text before creating a new one, so
                        // repeated invites from the same friend do not stack.
                        if (makeSure != null && makeSure.Tips == content)
                        {
                            makeSure.DestroySelf();
                        }

                        UIBase.CreateMakeSure(content, ralation.name + " invite you to play in Sunset Valley ( Deploy troops from " + (threeLine ? "all routes" : "the middle route") + " ). Do you agree", delegate
                         {
                             // Accepting sends back the mobaInvite5v5 type together with the
                             // inviter's userid.
                             NetClient.ClientSendCommand(new MapDataClientCmd.stSetTiliDataClientCmd
                             {
                                 type = (byte)MapDataClientCmd.eSetUserData.eSetUserData_mobaInvite5v5,
                                 dwTili = ralation.userid
                             });
                         });
                    }
                }
                break;
            case MapDataClientCmd.eSetUserData.eSetUserData_cardKillBuyHero:
                {
                    CardKillMain cardKillMain = GlobalBehaviour.GetInstance.GetUILayer<CardKillMain>();
                    if (null != cardKillMain)
                        cardKillMain.OnUnlockHero((ushort)dwTili);
                }
                break;
            case MapDataClientCmd.eSetUserData.eSetUserData_shenJing:
                ShenJing = (int)dwTili;
                Debug.Log("神境:" + dwTili);
                break;
            case MapDataClientCmd.eSetUserData.eSetUserData_shenShi:
                ShenShi = (int)dwTili;
                Debug.Log("神识:" + dwTili);
                break;
            case MapDataClientCmd.eSetUserData.eSetUserData_unionWarehouseBidOk:
                {
                    GlobalBehaviour.GetInstance.PlayTts("出价成功：" + dwTili.ToString(), "Bid Successful: " + dwTili.ToString());
                    break;
                }
            case MapDataClientCmd.eSetUserData.eSetUserData_buyGrowthFund:
                {
                    // Marks the fund as bought locally, before the confirmation is spoken.
                    others.buy_growth_fund_time = 1;

                    GlobalBehaviour.GetInstance.PlayTts("购买成长基金成功", "Successful Purchase of growth fund");
                    break;
                }
            case MapDataClientCmd.eSetUserData.eSetUserData_tongXinLuBridge:
                TongXinLu.setBridge(dwTili);
                break;
            case MapDataClientCmd.eSetUserData.eSetUserData_tongXinLuWin:
                TongXinLu.onWin();
                break;
            case MapDataClientCmd.eSetUserData.eSetUserData_xianlvTitle:
                xianlvTitle = (byte)dwTili;
                break;
            case MapDataClientCmd.eSetUserData.eSetUserData_unionFightMode:
                if (GetMapID == 0x38)//龙门大作战
                {
                    // Mode 1 activates the "Water" child of the "UnionsBattle" object, if that
                    // object exists. Mode 0 while flying sends a horse change with areaType 0 for
                    // the local role. Any other mode is stored with no further effect.
                    unionFightMode = (byte)dwTili;
                    if (unionFightMode == 1)
                    {
                        //开起岩浆流
                        GameObject water = GameObject.Find("UnionsBattle");
                        if (water != null)
                        {
                            water.transform.Find("Water").gameObject.SetActive(true);
                        }
                    }
                    else
                    {
                        if (unionFightMode == 0)
                        {
                            if (RoleController.GetInstance.MoveState == RoleController.MoveStateEnum.Fly)
                            {
                                NetClient.ClientSendCommand(new PetClientCmd.stHorseChangeClientCmd() { areaType = 0, user = RoleInfo.dwUserTempID });
                            }
                        }
                    }
                }
                break;
            case MapDataClientCmd.eSetUserData.eSetUserData_playAudio:
                // Background music is paused first. The clip name is the number appended to
                // "Sound/Music/", and the completion callback resumes the music.
                AudioManager.GetInstance.PauseBgMusic(true);
                AudioManager.GetInstance.PlayAudio("Sound/Music/" + dwTili, AudioManager.AudioType.twonormal, null, 0, delegate (bool stop)
                {
                    AudioManager.GetInstance.PlayBgMusic(true);
                });
                break;
            case MapDataClientCmd.eSetUserData.eSetUserData_warSpiritSkillInfo:
                WarSpiritSkillInfo = (byte)dwTili;
                break;
            case MapDataClientCmd.eSetUserData.eSetUserData_huanJingScoreTemp:
                {
                    // The value is read as a signed delta and is not stored. Example: 0xFFFFFFF6
                    // becomes -10 and logs "Lost 10". A value of 0 logs nothing.
                    int score = (int)dwTili;
                    if (score < 0)
                    {
                        if (GlobalBehaviour.GetInstance.UseEnglish)
                            AddClientLog("Lost " + (-score).ToString() + " Temporary ZhenWu points");
                        else
                            AddClientLog("失去" + (-score).ToString() + "临时幻境积分");
                    }
                    else if (score > 0)
                    {
                        if (GlobalBehaviour.GetInstance.UseEnglish)
                            AddClientLog("Got " + score.ToString() + " Temporary ZhenWu points");
                        else
                            AddClientLog("获得" + score.ToString() + "临时幻境积分");
                    }
                }
                break;
            case MapDataClientCmd.eSetUserData.eSetUserData_reliveTime:
                reliveTime = (uint)dwTili;
                break;
            case MapDataClientCmd.eSetUserData.eSetUserData_copyStartSec:
                copyStartSec = (uint)dwTili;
                break;
            default:
                Debug.LogWarning("SetTiLi没处理:" + mType.ToString());
                break;
        }
    }

    /// <summary>
    /// Speaks the current stored total, not a change.
    /// </summary>
    internal void PlayTtsQiMiaoJieScore()
    {
        GlobalBehaviour.GetInstance.PlayTts("奇妙界," + this.qiMiaoJieScore.ToString() + "分", "wonder zone score :" + this.qiMiaoJieScore.ToString());
    }
}
