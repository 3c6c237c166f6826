/*
 * Runs the client side of a speech- and keyboard-driven card battle room. Incoming game events
 * arrive as calls such as SetProperty, LoseCards, GetCards, the AskFor methods and gameOver. They
 * update the shared static tableInfo, set the tips/entips prompt pair, speak it, and move
 * tableInfo.status through SetStatus. Key presses handled in KeyBoardEvent move cursors over the
 * hand, equipment, judge, skill, chat and log lists, toggle card and target selections, and
 * confirm or refuse through OnEnter and OnGiveup. Those replies are CkCommand objects sent by
 * SendCmd, after which the status returns to NotActive. The two Log overloads turn structured
 * history entries into readable, spoken text.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;
using dreamland;
using Assets.Scripts.Framework.Event;
using System.Text.RegularExpressions;

using System.Text;
/// <summary>
/// 杀界面
/// </summary>
public class CardKillRoom : UIBase
{
    /// <summary>
    /// Copied into every outgoing command by SendCmd, requestServer, SendChatMessage and
    /// sendCmdTrust. AddRobot compares it with my id so that only the owner can add or kick robots.
    /// </summary>
    public int masterId;//房主id
    /// <summary>
    /// Derived in SetRoomInfo. It sets the wrap-around bound and key layout in
    /// GetTargetPlayerByKeyCode and caps robot requests in AddRobot. When it is 2, ChooseGenral
    /// leaves the leader's hero out of the prompt.
    /// </summary>
    public byte seatNum;
    /// <summary>
    /// The low byte of the room info word. The value 7 forces seatNum to 4 and changes how
    /// KillPlayer treats non-leaders; the value is also passed to SpeakInfo and to the result
    /// screen.
    /// </summary>
    public byte mode;

    /// <summary>
    /// Bits 16–23 of the room info word; the byte cast in SetRoomInfo drops everything above them.
    /// </summary>
    public byte pwd;

    /// <summary>
    /// Indexed by the integer value of eIdentity (0 to 4), so the order must follow that enum.
    /// identityEnNames is the parallel English list used in the hero-choice prompt.
    /// </summary>
    public static string[] identityNames = { "未知", "盟主", "死士", "叛徒", "内奸" };
    public static string[] identityEnNames = { "unknown", "leader", "loyaler", "rebel", "traitor" };

    /// <summary>
    /// Each construction replaces the static tableInfo, so static helpers such as FindPlayer and
    /// Self always read the table of the most recently created room. order is an inherited field.
    /// </summary>
    public CardKillRoom()
    {
        order = 1;
        tableInfo = new CardKillTable();
    }

    /// <summary>
    /// True while the last list browsed was chat. In that state, keyboard Enter (OnEnter) and
    /// non-keyboard Up (OnUp) translate the current chat line instead of acting on the game.
    /// Browsing the log, hand, equipment, judge or skill lists sets it back to false.
    /// </summary>
    bool lastIsInChat = false;
    /// <summary>
    /// Shared by every static helper in this class. The constructor creates it and Destroy sets it
    /// to null, so nothing that reads it may run after Destroy.
    /// </summary>
    public static CardKillTable tableInfo;

    /// <summary>
    /// Cursor positions for each browsable list. They are clamped lazily in OnLeft, OnRight and
    /// OnUp, because a list can shrink between key presses when cards leave.
    /// </summary>
    int curListIndexHand;
    int curListIndexEquip;
    int curListIndexJudge;
    int curListIndexSkill;
    int curListIndexLog;
    int curListIndexChat;
    /// <summary>
    /// Counts Lucky-card redraws confirmed in OnEnter. When it reaches 5, a give-up command is
    /// scheduled one second later.
    /// </summary>
    byte luckCardTimes;

    /// <summary>
    /// Move-reason codes that LoseCards and GetCards compare against CkCardsMove.reason.m_reason.
    /// </summary>
    private const int S_REASON_UNKNOWN = 0;
    private const int S_REASON_USE = 1;
    private const int S_REASON_RESPONSE = 2;
    private const int S_REASON_DISCARD = 3;
    private const int S_REASON_RECAST = 4;
    private const int S_REASON_PINDIAN = 5;
    private const int S_REASON_DRAW = 6;
    private const int S_REASON_GOTCARD = 7;
    private const int S_REASON_SHOW = 8;
    private const int S_REASON_TRANSFER = 9;
    private const int S_REASON_PUT = 10;
    private const int S_REASON_LETUSE = 17;
    private const int S_REASON_RETRIAL = 18;
    private const int S_REASON_RULEDISCARD = 19;
    private const int S_REASON_THROW = 35;
    private const int S_REASON_DISMANTLE = 51;
    private const int S_REASON_GIVE = 23;
    private const int S_REASON_EXTRACTION = 39;
    private const int S_REASON_GOTBACK = 55;
    private const int S_REASON_RECYCLE = 71;
    private const int S_REASON_ROB = 87;
    private const int S_REASON_PREVIEWGIVE = 103;
    private const int S_REASON_TURNOVER = 24;
    private const int S_REASON_JUDGE = 40;
    private const int S_REASON_PREVIEW = 56;
    private const int S_REASON_DEMONSTRATE = 72;
    private const int S_REASON_SWAP = 25;
    private const int S_REASON_OVERRIDE = 41;
    private const int S_REASON_EXCHANGE_FROM_PILE = 57;
    private const int S_REASON_NATURAL_ENTER = 26;
    private const int S_REASON_REMOVE_FROM_PILE = 42;
    private const int S_REASON_JUDGEDONE = 58;
    private const int S_REASON_CHANGE_EQUIP = 74;
    /// <summary>
    /// This mask keeps the low four bits, which reduce several larger codes to a basic one. For
    /// example, 35 &amp; 15 = 3, the value of S_REASON_DISCARD, and 87 &amp; 15 = 7, the value of
    /// S_REASON_GOTCARD.
    /// </summary>
    private const int S_MASK_BASIC_REASON = 15;

    /// <summary>
    /// Built once, on the first call to GetTargetPlayerByKeyCode, from the seatNum of that moment.
    /// The key at index i selects the player i seats after me.
    /// </summary>
    List<KeyCode> keyPosList;
    /// <summary>
    /// The current prompt in Chinese and English. SpeakTips hands both to PlayTts, and Space speaks
    /// them again on request.
    /// </summary>
    string tips = string.Empty;
    string entips = string.Empty;
    /// <summary>
    /// The readable game log, newest first because both Log overloads insert at index 0. PageUp and
    /// PageDown browse it, and gameOver passes it to the result screen.
    /// </summary>
    List<string> logList = new List<string>();
    /// <summary>
    /// Chat entries, newest first; AddChatInfo keeps the list at no more than 50.
    /// </summary>
    List<ChatInfo> chatList = new List<ChatInfo>();
    /// <summary>
    /// Slot names for equipentcardArray indices 0–3, used to announce an empty slot. The
    /// Alpha1–Alpha4 handlers in KeyBoardEvent use the same slot order.
    /// </summary>
    string[] equipNames = new string[] { "武器", "防具", "进攻坐骑", "防御坐骑" };
    string[] equipEnNames = new string[] { "Weapon", "Armor", "Offensive mount", "Defensive mount" };

    protected override void Init()
    {
        // Hides the base menu and creates the room menu with no entries before the room music
        // starts.
        baseMenu.isHide = true;
        CreateMenu(null, null, null, 0);
        AudioManager.GetInstance.PlayBgMusic("YueHuaLin_legend", true);
    }
    /// <summary>
    /// info holds the mode in bits 0–7 and pwd in bits 16–23. For info = 0x00030004, mode = 4, pwd
    /// = 3 and seatNum = 4 + 2 = 6. Mode 7 is the exception and gets 4 seats. My entry starts at
    /// position 1 here, which is why AddPlayer fills other players from position 2 upward.
    /// </summary>
    public void SetRoomInfo(uint masterId, uint info)
    {
        this.masterId = (int)masterId;
        mode = (byte)(info & 0xFF);
        pwd = (byte)(info >> 16);
        seatNum = (byte)(mode + 2);

        if (7 == mode)
        {
            seatNum = 4;
        }
        // My id and name come from the global role data. FindPlayer recognises me by that same
        // dwUserID.
        tableInfo.myInfo.id = ((int)GlobalData.GetInstance.RoleInfo.dwUserID);
        tableInfo.myInfo.name = RoleController.GetInstance.name;

        tableInfo.myInfo.pos = 1;
        tips = "等待其他玩家";
        entips = "Waiting for other players";
    }
    /// <summary>
    /// On submit, the text goes out as command 62 through CardKillEvent.notifyServer rather than
    /// SendCmd, so SendCmd's peach-limit cleanup and response-pattern reset do not run for chat.
    /// </summary>
    void SendChatMessage()
    {
        string[] chats;
        chats = new string[] { "请输入要发送的消息", "取消发送", "Please enter the message", "Cancel sending" };

        GlobalBehaviour.GetInstance.ShowInput(chats, (string text) =>
        {
            dreamland.CkCommand cmd = new dreamland.CkCommand();
            cmd.command_type = 62;
            cmd.str0.Add(text);
            cmd.id_room_master = this.masterId;
            CardKillEvent.notifyServer(cmd);
        }, 384);

    }

    public void resetPiles()
    {
    }
    /// <summary>
    /// In LuckCardWaitComplete, Enter spends a Lucky card to redraw (see OnEnter) and Backspace
    /// sends a give-up (see OnGiveup).
    /// </summary>
    public void luckCardWaitComplete()
    {
        tips = "是否使用1个转运卡重新抽取初始手牌？";
        entips = "Whether to use 1 Lucky card to redraw the initial hand cards?";
        SpeakTips();
        SetStatus(CardKillTable.Status.LuckCardWaitComplete);
    }

    /// <summary>
    /// Drops messages from masked players and filters the text. It then prefixes the speaker's hero
    /// name, or the account name before a hero is chosen; an unknown id gets no prefix. The entry
    /// is stored newest first, and a chime and speech follow when the TeamTip and TeamSpeak
    /// toggles, on by default, allow them.
    /// </summary>
    public void AddChatInfo(int idPlayer, string msg)
    {
        if (tableInfo.maskedPlayerList.Contains(idPlayer))
        {
            return;
        }
        msg = CTableManagerSys.FilterInfo(msg);
        // The filtered body without the speaker prefix. Translate later sends only this text.
        string srcMsg = msg;
        string sayName = null;
        CardKillPlayer sayPlayer = FindPlayer(idPlayer);
        if (sayPlayer != null)
        {
            if (sayPlayer.heroBase != null)
            {
                sayName = sayPlayer.heroBase.name;
            }
            else
            {
                sayName = sayPlayer.name;
            }
        }
        if (sayName != null)
        {
            if (GlobalBehaviour.GetInstance.UseEnglish)
            {
                msg = sayName + " said, " + msg;
            }
            else
            {
                msg = sayName + "说" + msg;
            }
        }

        // Inserting at index 0 keeps the newest line at cursor 0, the position that OnLeftChat
        // with isMost jumps to.
        chatList.Insert(0, new ChatInfo { msg = msg, orignal = srcMsg });

        // The check runs after the insert, so it fires at 51 entries and removes one, which keeps
        // the list at 50.
        if (50 < chatList.Count)
        {
            chatList.RemoveAt(49);
        }
        if (GamePrefs.GetToggleValue("TeamTip", true))
        {
            AudioManager.GetInstance.PlayAudio("Sound/Tips/msgTeam", AudioManager.AudioType.twonormal);

        }

        if (GamePrefs.GetToggleValue("TeamSpeak", true))
        {
            GlobalBehaviour.GetInstance.PlayMsgTts(msg);
        }
    }

    /// <summary>
    /// When no translation is cached, this call only requests one; the callback stores it on the
    /// entry without speaking it. A later call then speaks the cached text.
    /// </summary>
    void Translate(ChatInfo chatInfo)
    {
        if (null != chatInfo.translate)
        {
            GlobalBehaviour.GetInstance.PlayMsgTts(chatInfo.translate);
            return;
        }
        GlobalBehaviour.GetInstance.Translate(chatInfo.orignal, (text) => { chatInfo.translate = text; });
    }
    /// <summary>
    /// msg is the display line with its speaker prefix, orignal is the filtered body, and translate
    /// is null until the translation callback fills it.
    /// </summary>
    class ChatInfo
    {
        public string msg;
        public string orignal;
        public string translate;
    }
    /// <summary>
    /// My entry lives in tableInfo.myInfo, not in playerList, so my id is checked first. Any other
    /// id is looked up in playerList, and the result is null when no entry has that id.
    /// </summary>
    internal static CardKillPlayer FindPlayer(int playerId)
    {
        if (playerId == GlobalData.GetInstance.RoleInfo.dwUserID)
        {
            return tableInfo.myInfo;
        }
        return tableInfo.playerList.Find(x => x.id == playerId);
    }

    /// <summary>
    /// Other players take the lowest free position from 2 to 9; position 1 is left for me. If
    /// positions 2–9 are all taken, or the id is already known or is mine, no entry is added. The
    /// join sound, the speech and the alive_count increment run either way.
    /// </summary>
    public void AddPlayer(int playerId, string playerName)
    {
        if (playerId != GlobalData.GetInstance.RoleInfo.dwUserID && null == FindPlayer(playerId))
        {
            for (int i = 2; i < 10; i++)
            {
                // For example, with players at positions 2 and 4, i = 3 is the first free position
                // and the new entry gets it.
                CardKillPlayer roomplayer = tableInfo.playerList.Find(p => p.pos == i);
                if (roomplayer == null)
                {
                    tableInfo.playerList.Add(new CardKillPlayer() { id = playerId, name = playerName, pos = (byte)i });
                    break;
                }
            }


        }
        AudioManager.GetInstance.PlayAudio("Sound/Tips/TeamApply", AudioManager.AudioType.twonormal);
        GlobalBehaviour.GetInstance.PlayMsgTts(playerName + "加入了房间", playerName + " joined the room");
        tableInfo.alive_count++;
    }
    /// <summary>
    /// An unknown id returns before anything changes, so a repeated leave event neither speaks nor
    /// decrements the count.
    /// </summary>
    public void RemovePlayer(int playerId)
    {
        CardKillPlayer idPlayer = FindPlayer(playerId);
        if (null == idPlayer)
        {
            return;
        }
        tableInfo.playerList.Remove(idPlayer);
        GlobalBehaviour.GetInstance.PlayMsgTts(idPlayer.name + "离开了房间", idPlayer.name + " left the room");
        tableInfo.alive_count--;
    }

    /// <summary>
    /// playerList holds only the players added through AddPlayer, so my own entry is not part of
    /// this count.
    /// </summary>
    internal void startGame()
    {
        tableInfo.alive_count = tableInfo.playerList.Count();
    }

    /// <summary>
    /// After tableInfo is cleared, FindPlayer, Self and anything else that reads the table will
    /// fail until a new room is constructed. The previous music is restored only if RoleController
    /// exists.
    /// </summary>
    protected override void Destroy()
    {
        tableInfo = null;
        if (null != RoleController.GetInstance)
        {
            RoleController.GetInstance.PlayLastMusic();
        }
    }

    /// <summary>
    /// Selections, choices and the view-as lock are reset only when the status actually changes, so
    /// entering the same status again keeps them. updateStatus runs on every call. Entering
    /// NotActive resets the prompt and closes any open MakeSelect dialog. Callers that fill choice
    /// lists call this first, so the reset cannot wipe what they add.
    /// </summary>
    internal void SetStatus(CardKillTable.Status status)
    {
        CardKillTable.Status oldStatus = tableInfo.status;
        tableInfo.status = status;

        if (status != oldStatus)
        {
            tableInfo.ClearAllSelect();
            tableInfo.ClearChoice();
            tableInfo.lockViewAsSkill = false;
        }

        updateStatus(oldStatus, status);
        if (status == CardKillTable.Status.NotActive)
        {
            tips = "等待服务器响应或其他人操作";
            entips = "Waiting for a response from the server or other players";
            MakeSelect ms = GlobalBehaviour.GetInstance.GetUILayer<MakeSelect>();
            if (null != ms)
            {
                ms.DestroySelf();
            }
        }
    }


    /// <summary>
    /// Shortcut for my own entry. It reads the static table, so it is valid only between
    /// construction and Destroy.
    /// </summary>
    internal static CardKillPlayer Self => tableInfo.myInfo;

    /// <summary>
    /// Acts only on statuses whose basic part, after ClientStatusBasicMask, equals Responding. It
    /// reads tableInfo.currentCardUsePattern, so callers must set the pattern before calling
    /// SetStatus.
    /// </summary>
    void updateStatus(CardKillTable.Status oldStatus, CardKillTable.Status newStatus)
    {

        if ((newStatus & CardKillTable.Status.ClientStatusBasicMask) == CardKillTable.Status.Responding)
        {
            string pattern = tableInfo.currentCardUsePattern;
            // Finds one or two '@', a name made of letters or underscores, and optional digits and
            // '!'. For "@@rende1!", group 1 is "rende". The regex is not anchored, so the match
            // can start anywhere in the pattern.
            string regex_str = "@@?([_A-Za-z]+)(\\d+)?!?";
            Match match = new Regex(regex_str).Match(pattern);
            if (null != match && match.Groups.Count > 1)
            {
                string skill_name = match.Groups[1].Value;
                Debug.Log("skill_name=" + skill_name);
                string flag_n = "RoomScene_" + skill_name + "TempUse";
                // Looks for one of my skills whose object name equals the captured name; when none
                // matches, nothing below runs.
                var skillRef = tableInfo.myInfo.skillList.Find(x => x.skillBase.objectName == skill_name);

                // The RoomScene_<name>TempUse flag is raised only while Available() is evaluated
                // and is removed afterwards with the '-' prefixed name, the same form SendCmd uses
                // to drop Client_PreventPeach. An unavailable skill ends the method here.
                if (null != skillRef)
                {
                    if (!Self.HasFlag(flag_n))
                        Self.SetFlag(flag_n);
                    bool available = skillRef.Available();
                    Self.SetFlag("-" + flag_n);
                    if (!available)
                        return;
                }
            }

            else
            {
                // Drops a trailing '!' and maps the pattern through CardKillTable.Patterns,
                // keeping the raw pattern when there is no entry. The handling method then follows
                // the exact status: discard, none or use, and response for any other Responding
                // status.
                if (pattern.EndsWith("!"))
                {
                    pattern = pattern.Substring(0, pattern.Length - 1);
                }
                string Translationkey;
                if (!CardKillTable.Patterns.TryGetValue(pattern, out Translationkey))
                {
                    Translationkey = pattern;
                }
                tableInfo.response_skill_setPattern = Translationkey;

                if (newStatus == CardKillTable.Status.RespondingForDiscard)
                {
                    tableInfo.response_skill_setRequest = CardKillCard.HandlingMethod.MethodDiscard;
                }
                else if (newStatus == CardKillTable.Status.RespondingNonTrigger)
                {
                    tableInfo.response_skill_setRequest = CardKillCard.HandlingMethod.MethodNone;
                }
                else if (newStatus == CardKillTable.Status.RespondingUse)
                {
                    tableInfo.response_skill_setRequest = CardKillCard.HandlingMethod.MethodUse;
                }
                else
                {
                    tableInfo.response_skill_setRequest = CardKillCard.HandlingMethod.MethodResponse;
                }
            }


        }



    }




    /// <summary>
    /// Parses key into PropertyName and applies value to that player. An unknown key name, an
    /// unknown player (idPlayer is null) or a bad number throws, and the catch logs the player, key
    /// and value. Blank role, hp and maxhp values are read as "0", and a blank phase as "8", so
    /// empty input never throws on those keys.
    /// </summary>
    public void SetProperty(int playerId, string key, string value)
    {
        try
        {
            CardKillPlayer idPlayer = FindPlayer(playerId);
            PropertyName RbroName = (PropertyName)Enum.Parse(typeof(PropertyName), key);
            switch (RbroName)
            {
                case PropertyName.role:
                    if (string.IsNullOrWhiteSpace(value)) { value = "0"; }
                    // Enum.Parse accepts either a member name or its number, so both "rebel" and
                    // "3" give the same identity.
                    idPlayer.identity = (eIdentity)Enum.Parse(typeof(eIdentity), value);
                    break;
                case PropertyName.general:
                    if (string.IsNullOrWhiteSpace(value))
                    {
                        Debug.Log(playerId.ToString() + "没有武将");
                        break;
                    }
                    // The hero id must fit in a byte; anything above 255 throws and is logged by
                    // the catch.
                    idPlayer.SetHero(byte.Parse(value));
                    break;
                case PropertyName.hp:
                    if (string.IsNullOrWhiteSpace(value)) { value = "0"; }
                    // HP and MaxHP are sbyte, so a value outside -128..127 throws
                    // OverflowException, which the catch logs.
                    idPlayer.HP = sbyte.Parse(value);
                    break;
                case PropertyName.maxhp:
                    if (string.IsNullOrWhiteSpace(value)) { value = "0"; }
                    idPlayer.MaxHP = sbyte.Parse(value);
                    break;
                case PropertyName.flags:
                    idPlayer.SetFlag(value);
                    break;
                case PropertyName.phase:
                    if (string.IsNullOrWhiteSpace(value)) { value = "8"; }
                    idPlayer.phase = (CardKillPlayer.Phase)Enum.Parse(typeof(CardKillPlayer.Phase), value);
                    // Only the start of a round is announced aloud. For another player, the
                    // announcement uses the hero name rather than the account name.
                    if (idPlayer.phase == CardKillPlayer.Phase.RoundStart)
                    {
                        if (idPlayer == tableInfo.myInfo)
                        {
                            tips = "你的回合开始";
                            entips = "Your turn start";
                        }
                        else
                        {
                            tips = idPlayer.heroBase.name + "的回合开始";
                            entips = idPlayer.heroBase.name + "'s turn start";
                        }

                        SpeakTips();
                    }
                    else if (idPlayer.phase == CardKillPlayer.Phase.Play)
                    {
                        // The Play phase plays the turn sound only for me, and speaks nothing.
                        if (idPlayer == tableInfo.myInfo)
                        {
                            AudioManager.GetInstance.PlayAudio("Sound/CardKill/myturn", AudioManager.AudioType.twonormal);
                        }
                    }
                    break;
                case PropertyName.faceup:
                    // Only the exact string "0" marks the player face down; any other value,
                    // including an empty one, means face up.
                    idPlayer.facedown = (value == "0");
                    break;
                case PropertyName.currentdying:
                    idPlayer.currentdying = value;
                    break;
                case PropertyName.chained:
                    // Only "1" sets chained. Both the change on and the change off are logged and
                    // spoken with the hero name.
                    idPlayer.chained = (value == "1");
                    if (idPlayer.chained)
                    {
                        Log(idPlayer.heroBase.name + "进入锁心状态", idPlayer.heroBase.name + " entered Chained state",true);
                        AudioManager.GetInstance.PlayAudio("Sound/CardKill/chained", AudioManager.AudioType.twonormal);
                    }
                    else
                    {
                        Log(idPlayer.heroBase.name + "重置锁心状态", idPlayer.heroBase.name + " reset Chained state",true);
                    }
                    break;
                case PropertyName.seat:
                    // A non-numeric value sets seat to 0, the value TryParse writes on failure,
                    // and is only logged.
                    if (!byte.TryParse(value, out idPlayer.seat))
                    {
                        Debug.Log("可能游戏结束或还没开始，玩家椅子:" + idPlayer.id.ToString());
                    }
                    break;
                case PropertyName.alive:
                    // Any value except "0", including an empty one, counts as alive.
                    idPlayer.alive = ("0" != value);
                    break;
                case PropertyName.extra_slash_specific_assignee:
                    idPlayer.extra_slash_specific_assignee = value;
                    break;
                case PropertyName.state:
                    idPlayer.state = value;
                    break;
                case PropertyName.liuli:
                    idPlayer.liuli = value;
                    break;
                // Keys that need no client update here. Because every named member has a case, the
                // default below is reached only when key is a number that Enum.Parse accepts but
                // that names no member.
                case PropertyName.last_handcards:
                    break;
                case PropertyName.rende:
                    break;
                case PropertyName.kingdom:
                    break;
                case PropertyName.gender:
                    break;
                case PropertyName.objectName:
                    break;
                default:
                    UnityEngine.Debug.LogWarning("ePropertyName" + RbroName.ToString());
                    break;
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message + ",playerId=" + playerId + ",key=" + key + ",value=" + value + "," + e.StackTrace);
        }
    }

    /// <summary>
    /// Member names must match the incoming key strings exactly, since Enum.Parse is called without
    /// ignoring case.
    /// </summary>
    enum PropertyName
    {
        role, general, hp, maxhp, flags, phase, faceup, last_handcards, currentdying, chained, seat, alive, rende, extra_slash_specific_assignee, kingdom, state, gender, objectName, liuli
    }
    /// <summary>
    /// The values 0–4 index identityNames and identityEnNames.
    /// </summary>
    internal enum eIdentity
    {
        Unknown = 0, lord = 1, loyalist = 2, rebel = 3, renegade = 4
    }
    /// <summary>
    /// Indexed by the integer from GetSuit(), so the order spade, club, heart, diamond must follow
    /// that enum; colorEnNames is the parallel English list.
    /// </summary>
    public static string[] colorNames = { "黑桃", "梅花", "红桃", "方片" };
    public static string[] colorEnNames = { "spade", "club", "heart", "diamond" };
    /// <summary>
    /// Counts calls to ChooseGenral across the match. The refresh option reads it as a usage cap.
    /// </summary>
    byte ChooseGenralTimes;
    /// <summary>
    /// Builds a one-choice dialog with one option per candidate hero, plus a refresh option.
    /// Non-leaders also hear the leader's chosen hero when one is known and the room has more than
    /// 2 seats. The counter goes up on every call, and refresh is refused once it reaches 6, so the
    /// first offer plus five refreshes fit under the cap.
    /// </summary>
    public void ChooseGenral(List<string> heroList)
    {
        ChooseGenralTimes++;
        SetStatus(CardKillTable.Status.ChooseGenral);

        string lordName = null;
        if (tableInfo.myInfo.identity != eIdentity.lord)
        {

            CardKillPlayer idLord = tableInfo.playerList.Find(x => x.identity == eIdentity.lord);
            if (null != idLord && null != idLord.heroBase)
            {
                lordName = idLord.heroBase.name;
            }
        }

        // When lordName is null or there are 2 seats, {2} receives null, which string.Format
        // writes as an empty string.
        string selectTips = string.Format("你的身份是{0}，{1}号位{2}，请选择英雄", identityNames[(int)tableInfo.myInfo.identity], tableInfo.myInfo.pos, 
            (lordName != null && seatNum != 2) ? ("，盟主选择英雄为" + lordName) : null);
        string selectEnTips = string.Format("Your identity is {0}, seat {1}{2}. Please choose a hero", identityEnNames[(int)tableInfo.myInfo.identity], tableInfo.myInfo.pos,
               (lordName != null && seatNum != 2) ? (". The hero chosen by the leader is " + lordName) : null);


        MakeSelect ms = CreateMakeSelect(selectTips, selectEnTips, 1, true, false);//可选英雄

        ms.SetState(true);

        foreach (string heroStr in heroList)
        {
            byte heroid = 0;
            // Candidate entries that are not a byte are logged and skipped; the remaining options
            // are still built.
            if (!byte.TryParse(heroStr, out heroid))
            {
                Debug.LogError("不能转数字,heroStr=" + heroStr);
                continue;
            }
            KillHeroBase heroBase = CTableManagerSys.GetInstance.GetRecord<KillHeroBase>(heroid);
            // The spoken option reads, for example, "name, HP 4, Male, Skill 1 name: description".
            // The skill parts are appended below, numbered from 1.
            string heroDiscribe = string.Format("{0}，生命{1}，{2}", heroBase.name, heroBase.hp, (heroBase.gender == 1 ? "男" : "女"));
            string entext = string.Format("{0}, HP {1}, {2}", heroBase.name, heroBase.hp, (heroBase.gender == 1 ? "Male" : "Female"));
            for (byte i = 0; i < heroBase.skills.Length; i++)
            {
                KillSkillBase skill = CTableManagerSys.GetInstance.GetRecord<KillSkillBase>(heroBase.skills[i]);
                if (skill == null)
                {
                    Debug.LogError("没有技能" + heroBase.skills[i].ToString());
                    continue;
                }
                heroDiscribe += string.Format("，技能{0}{1}：{2}", i + 1, skill.name, skill.des);
                entext += string.Format(", Skill {0} {1}: {2}", i + 1, skill.name, skill.des);

            }

            // Picking a hero sends command 10 with the hero id, closes the dialog and waits in
            // NotActive.
            ms.AddOption(heroDiscribe, entext, () =>
               {
                   CkCommand cmd = new CkCommand();
                   cmd.command_type = 10;
                   cmd.str0.Add(heroid.ToString());
                   SendCmd(cmd);
                   ms.DestroySelf();
                   SetStatus(CardKillTable.Status.NotActive);
               });
        }
        ms.AddOption("使用1个转运卡重新随机候选英雄", "Use 1 Lucky card to refresh candidate heroes", () =>
        {
            // Refused without a Lucky card or once ChooseGenralTimes has reached 6. Otherwise a
            // type 98 request goes out and the dialog closes.
            uint num = GlobalData.GetInstance.GetItemNum(6171, false);
            if (num == 0) // 检查转运卡数量
            {
                GlobalBehaviour.GetInstance.PlayTts("你没有转运卡", "You don't have Lucky card");
                return;
            }
            if (ChooseGenralTimes >= 6)
            {
                GlobalBehaviour.GetInstance.PlayTts("每场对局最多只能使用5次", "It can only be used 5 times at most in a game");
                return;
            }
            NetClient.ClientSendCommand(new MapDataClientCmd.stSetTiliDataClientCmd { type = 98 });
            ms.DestroySelf();
            SetStatus(CardKillTable.Status.NotActive);
        });
    }

    /// <summary>
    /// Time of the last countdown tick in UpdateAlways. MoveFocus resets it, so the first tick
    /// comes a full second after the focus moves.
    /// </summary>
    float lastUpdateTimer = 0f;
    public void MoveFocus(List<int> players, CardKillClientCmd.CommandType type, dreamland.CkCountdown countdown)
    {
        lastUpdateTimer = UnityEngine.Time.time;
        tableInfo.curFocusPlayers = players;
        tableInfo.curFocusCountdown = countdown;

        if (players.Count == 1 && players[0] == tableInfo.myInfo.id)
        {
            if (tableInfo.myInfo.phase >= CardKillPlayer.Phase.Finish)
            {

                AudioManager.GetInstance.PlayAudio("Sound/CardKill/myturn", AudioManager.AudioType.twonormal);
            }
            return;
        }
        else
        {
            string nameStrs = string.Empty;
            string ennameStrs = string.Empty;
            foreach (int nameId in players)
            {
                if (nameId == tableInfo.myInfo.id)
                {
                    continue;
                }
                CardKillPlayer idName = FindPlayer(nameId);
                // Names are joined with "、" in Chinese and ", " in English. For two others, the
                // result is "A、B" or "A, B".
                if (nameStrs.Length > 0)
                {
                    nameStrs += "、";
                    ennameStrs += ", ";
                }
                if (idName.heroBase != null)
                {
                    nameStrs += idName.heroBase.name;
                    ennameStrs += idName.heroBase.name;
                }
                else
                {
                    nameStrs += idName.name;
                    ennameStrs += idName.name;
                }
            }
            tips = "等待" + nameStrs + "操作";
            entips = "Waiting for " + ennameStrs + " to operate";
            
        }
        tableInfo.ClearAllSelect();
        tableInfo.lockViewAsSkill = false;
    }
    /// <summary>
    /// The parameter order is draw, discard, then shuffle count, which is stored as shuffleTimes.
    /// </summary>
    public void UpdatePile(int num, int numDiscard, int numSwap)
    {
        tableInfo.drawPileCount = num;
        tableInfo.shuffleTimes = numSwap;
        tableInfo.discardPileCount = numDiscard;
    }
    public void SetAvailableCards(List<int> availableCards)
    {
        tableInfo.availableCards = availableCards;
    }
    public void LoseCards(int moveId, List<CkCardsMove> moves)
    {
        foreach (CkCardsMove move in moves)
        {
            if (move.reason.m_skillName == "ex_nihilo")
            {
                AudioManager.GetInstance.PlayAudio("Sound/CardKill/ex_nihilo", AudioManager.AudioType.twonormal);
            }
            CardKillPlayer from_player;
            // from_player_name carries the player id as text; a non-numeric value makes int.Parse
            // throw.
            from_player = string.IsNullOrWhiteSpace(move.from_player_name) ? null : FindPlayer(int.Parse(move.from_player_name));
            if (move.from_place != (int)CardKillPlayer.Place.PlaceSpecial)
            {
                // Moves of hidden cards carry no ids, only card_count, so only the count can be
                // adjusted.
                if (null != from_player && move.card_ids.Count == 0)
                {
                    from_player.handcardCount -= (byte)move.card_count;
                }
                foreach (int cardId in move.card_ids)
                {
                    if (null != from_player)
                    {
                        from_player.RemoveCard(cardId, (CardKillPlayer.Place)move.from_place);
                        CardKillCard card = tableInfo.selectedCardList.Find(x => x.id == cardId);
                        if (card != null)
                        {
                            
                            tableInfo.selectedCardList.Remove(card);
                        }
                    }
                    else if (move.from_place == (int)CardKillPlayer.Place.DiscardPile)//弃牌堆
                    {
                        tableInfo.discardPileCount--;

                    }
                    else if (move.from_place == (int)CardKillPlayer.Place.DrawPile && !tableInfo.myInfo.HasFlag("marshalling"))
                    {
                        tableInfo.drawPileCount--;
                    }
                }
            }

            if (null != from_player && move.to_place == (int)CardKillPlayer.Place.DrawPile)
            {
                // A Lucky-card put is bookkeeping only; the continue skips just its log line,
                // because the counts are already updated.
                if (move.reason.m_reason == S_REASON_PUT && move.reason.m_skillName == "luck_card")
                {
                    continue;
                }
                else
                {
                    // An id of -1 makes the whole move anonymous, so the log reports the number of
                    // ids (#PutCard) instead of listing the cards ($PutCard).
                    bool anonymous = false;
                    foreach (int id in move.card_ids)
                    {
                        if (id == -1)
                        {
                            anonymous = true;
                            break;
                        }
                    }
                    string key = anonymous ? "#PutCard" : "$PutCard";
                    if (anonymous)
                    {
                        Log(new CkLogMessage { type = key, from_player_id = from_player.id, arg = move.card_ids.Count.ToString() });
                    }
                    else
                    {
                        // The ids are joined with '+', the separator that Log splits card_str on,
                        // for example "12+30".
                        var str = string.Empty;
                        foreach (int id in move.card_ids)
                        {
                            if (str.Length > 0)
                            {
                                str += "+";
                            }
                            str += id.ToString();
                        }
                        Log(new CkLogMessage { type = key, from_player_id = from_player.id, card_str = str });
                    }
                }

            }
        }
    }
    /// <summary>
    /// First updates the destination the same way LoseCards updates the source, then writes a log
    /// entry for each recognised kind of move. A move with no ids and a zero count stops after that
    /// bookkeeping. An id of -1 marks a card that is not identified; such cards are logged by count
    /// (#... types) instead of by name ($... types).
    /// </summary>
    public void GetCards(int moveId, List<CkCardsMove> moves)
    {
        foreach (CkCardsMove move in moves)
        {
            CardKillPlayer from_player;
            from_player = string.IsNullOrWhiteSpace(move.from_player_name) ? null : FindPlayer(int.Parse(move.from_player_name));

            CardKillPlayer to_player;
            to_player = string.IsNullOrWhiteSpace(move.to_player_name) ? null : FindPlayer(int.Parse(move.to_player_name));

            if (move.to_place != (int)CardKillPlayer.Place.PlaceSpecial)
            {
                // Hidden cards arrive as a count only, so the receiver's handcardCount is raised
                // without adding card entries.
                if (null != to_player && move.card_ids.Count == 0)
                {
                    to_player.handcardCount += (byte)move.card_count;
                }
                foreach (int cardId in move.card_ids)
                {
                    if (null != to_player)
                    {
                        to_player.AddCard(cardId, (CardKillPlayer.Place)move.to_place);
                    }

                    else if (move.to_place == (int)CardKillPlayer.Place.DrawPile)
                    {
                        tableInfo.drawPileCount++;
                    }
                    else if (move.to_place == (int)CardKillPlayer.Place.DiscardPile)//弃牌堆
                    {
                        tableInfo.discardPileCount++;
                    }
                }
            }
            if (move.card_ids.Count == 0 && move.card_count == 0)
            {
                continue;
            }
            if (null != to_player)
            {
                if (move.to_place == (int)CardKillPlayer.Place.PlaceHand ||
                    move.to_place == (int)CardKillPlayer.Place.PlaceEquip ||
                    move.to_place == (int)CardKillPlayer.Place.PlaceSpecial)
                {
                    // While the receiver has any flag ending in _InTempMoving, a move into their
                    // hand, equipment or special area is not logged unless it comes from the draw
                    // pile.
                    if (move.from_place != (int)CardKillPlayer.Place.DrawPile)
                    {
                        bool InTempMoving = false;
                        foreach (string flag in to_player.flags)
                        {
                            if (flag.EndsWith("_InTempMoving"))
                            {
                                InTempMoving = true;
                                break;
                            }
                        }
                        if (InTempMoving)
                        {
                            continue;
                        }
                    }
                }
            }
            // Piles whose name starts with '#' are not logged. For other special piles, hidden or
            // id-less moves are logged as removed from the game with a count, and known cards as
            // added to the named pile.
            if (move.to_place == (int)CardKillPlayer.Place.PlaceSpecial && !string.IsNullOrEmpty(move.to_pile_name) && !move.to_pile_name.StartsWith("#"))
            {
                if (move.card_ids.Contains(-1) || move.card_ids.Count == 0)
                {
                    Log(new CkLogMessage { type = "#RemoveFromGame", arg = move.to_pile_name, arg2 = move.card_count.ToString() });
                }
                else
                {
                    string cards = GetCardStr(move.card_ids);
                    Log(new CkLogMessage { type = "$AddToPile", card_str = cards, arg = move.to_pile_name });
                }
            }
            // Taking cards back out of a special pile for an exchange is logged by card when all
            // ids are known, otherwise by count.
            if (move.from_place == (int)CardKillPlayer.Place.PlaceSpecial && to_player != null
                && move.reason.m_reason == S_REASON_EXCHANGE_FROM_PILE)
            {
                if (!move.card_ids.Contains(-1) && move.card_ids.Count != 0)
                {
                    string cards = GetCardStr(move.card_ids);
                    Log(new CkLogMessage { type = "$GotCardFromPile", from_player_id = to_player.id, card_str = cards, arg = move.from_pile_name });
                }
                else
                {
                    Log(new CkLogMessage { type = "#GotNCardFromPile", from_player_id = to_player.id, arg = move.from_pile_name, arg2 = move.card_count.ToString() });
                }
            }
            // Draws into a hand list the cards when all are known; with any -1 id or no ids, only
            // card_count is logged.
            if (move.from_place == (int)CardKillPlayer.Place.DrawPile && move.to_place == (int)CardKillPlayer.Place.PlaceHand && to_player != null)

            {
                if (!move.card_ids.Contains(-1) && move.card_ids.Count != 0)
                {
                    string cards = GetCardStr(move.card_ids);
                    Log(new CkLogMessage { type = "$DrawCards", from_player_id = to_player.id, card_str = cards, arg = move.card_ids.Count.ToString() });
                }
                else
                {
                    Log(new CkLogMessage { type = "#DrawNCards", from_player_id = to_player.id, arg = move.card_count.ToString() });
                }
            }
            // Cards returning to a hand from the table or the judge area are logged unless the
            // reason is a preview. -1 ids are dropped, and nothing is logged when no known card
            // remains.
            if (move.from_place == (int)CardKillPlayer.Place.PlaceTable || move.from_place == (int)CardKillPlayer.Place.PlaceJudge)
            {
                if (move.to_place == (int)CardKillPlayer.Place.PlaceHand && move.reason.m_reason != S_REASON_PREVIEW && to_player != null)
                {
                    List<int> realCardsId = new List<int>();
                    realCardsId.AddRange(move.card_ids);
                    realCardsId.RemoveAll(x => (x == -1));
                    if (realCardsId.Count > 0)
                    {
                        string cards = GetCardStr(realCardsId);
                        Log(new CkLogMessage { type = "$GotCardBack", from_player_id = to_player.id, card_str = cards });
                    }
                }
            }
            // Taking cards from the discard pile into a hand is logged as a recycle with the
            // listed ids.
            if (move.from_place == (int)CardKillPlayer.Place.DiscardPile && move.to_place == (int)CardKillPlayer.Place.PlaceHand && to_player != null)
            {
                string cards = GetCardStr(move.card_ids);
                Log(new CkLogMessage { type = "$RecycleCard", from_player_id = to_player.id, card_str = cards });
            }
            // A transfer between two different players that does not start in a hand or judge area
            // and does not end in a delayed-trick or judge area. Known and hidden cards are logged
            // separately: ids [12, -1, -1] give a $MoveCard with "12" and a #MoveNCards with count
            // 2.
            if (from_player != null && move.from_place != (int)CardKillPlayer.Place.PlaceHand && move.from_place != (int)CardKillPlayer.Place.PlaceJudge && move.to_place != (int)CardKillPlayer.Place.PlaceDelayedTrick && move.to_place != (int)CardKillPlayer.Place.PlaceJudge && to_player != null && from_player != to_player)
            {
                List<int> realCardsId = new List<int>();
                realCardsId.AddRange(move.card_ids);
                realCardsId.RemoveAll(x => (x == -1));
                int anonymousNum = move.card_ids.Count - realCardsId.Count;
                if (realCardsId.Count > 0)
                {
                    string key = "$MoveCard";
                    string cards = GetCardStr(realCardsId);
                    CkLogMessage log = new CkLogMessage { type = key, from_player_id = from_player.id, card_str = cards };
                    log.to_player_ids.Add(to_player.id);
                    Log(log);
                }
                if (anonymousNum > 0)
                {
                    string key = "#MoveNCards";
                    CkLogMessage log = new CkLogMessage { type = key, from_player_id = from_player.id, arg = anonymousNum.ToString() };
                    log.to_player_ids.Add(to_player.id);
                    Log(log);
                }

            }

            // A hand-to-hand move is logged by count if any card is hidden, otherwise by card. The
            // from_player != to_player test above does not apply here.
            if (move.from_place == (int)CardKillPlayer.Place.PlaceHand && move.to_place == (int)CardKillPlayer.Place.PlaceHand && from_player != null && to_player != null)
            {
                if (move.card_ids.Contains(-1) || move.card_ids.Count == 0)
                {
                    CkLogMessage log = new CkLogMessage { type = "#MoveNCards", from_player_id = from_player.id, arg = move.card_count.ToString() };
                    log.to_player_ids.Add(to_player.id);
                    Log(log);
                }
                else
                {
                    string cards = GetCardStr(move.card_ids);
                    string key = "$MoveCard";
                    CkLogMessage log = new CkLogMessage { type = key, from_player_id = from_player.id, card_str = cards };
                    log.to_player_ids.Add(to_player.id);
                    Log(log);
                }
            }

            // Into a delayed-trick area: a move from another player's delayed-trick area is a
            // $LightningMove, and anything else is a $PasteCard. Only the first id is logged.
            if (null != from_player && null != to_player)
            {
                string key = null;
                if (move.to_place == (int)CardKillPlayer.Place.PlaceDelayedTrick)
                {
                    if (move.from_place == (int)CardKillPlayer.Place.PlaceDelayedTrick && from_player != to_player)
                    {
                        key = "$LightningMove";
                    }
                    else
                    {
                        key = "$PasteCard";
                    }
                }

                if (null != key && move.card_ids.Count > 0)
                {
                    CkLogMessage log = new CkLogMessage { type = key, from_player_id = from_player.id, card_str = move.card_ids[0].ToString() };
                    log.to_player_ids.Add(to_player.id);
                    Log(log);
                }
            }

            // Equipment to equipment gives one $Install entry per card, so Log plays the matching
            // equipment sound for each one.
            if (from_player != null && to_player != null && move.from_place == (int)CardKillPlayer.Place.PlaceEquip && move.to_place == (int)CardKillPlayer.Place.PlaceEquip)
            {
                string key = "$Install";
                foreach (int cardId in move.card_ids)
                {
                    Log(new CkLogMessage { type = key, from_player_id = to_player.id, card_str = cardId.ToString() });
                }

            }

            // For a turnover, the acting player comes from reason.m_playerId, which must be
            // numeric, rather than from either end of the move.
            if (move.reason.m_reason == S_REASON_TURNOVER)
            {
                string cards = GetCardStr(move.card_ids);
                Log(new CkLogMessage { type = "$TurnOver", from_player_id = int.Parse(move.reason.m_playerId), card_str = cards });
            }


        }
    }

    /// <summary>
    /// Joins ids with '+': [3, 17] gives "3+17", and an empty list gives an empty string. Log
    /// splits card_str on the same character.
    /// </summary>
    string GetCardStr(List<int> ids)
    {
        string cards = string.Empty;
        foreach (int cardId in ids)
        {
            if (cards.Length > 0)
            {
                cards += "+";
            }
            cards += cardId.ToString();
        }
        return cards;
    }
    /// <summary>
    /// Turns a structured entry into text. $ types carry card ids joined by '+' and fill a
    /// translated template. #UseCard types carry a serialized card and get a sentence built here.
    /// Other types use the translated template with an optional parsed card. The finished text is
    /// stored and spoken through the string overload.
    /// </summary>
    public void Log(CkLogMessage log, bool autoSpeak = true)
    {
        if (log.type == "$AppendSeparator")
        {
            return;
        }

        // When another player uses a Lucky card, their hand count is set to 0 before the entry is
        // written; my own count is left alone.
        if (log.type == "#UseLuckCard")
        {
            var acter = FindPlayer(log.from_player_id);
            if (acter != null && acter != tableInfo.myInfo)
            {
                acter.handcardCount = 0;
            }
        }

        CardKillPlayer from_player = FindPlayer(log.from_player_id);
        // The source is named by hero when the id resolves to a player; otherwise the raw id text
        // stands in.
        string playerstr = (from_player != null) ? (from_player.heroBase.name) : log.from_player_id.ToString();
        string tostr = string.Empty;
        for (int i = 0; i < log.to_player_ids.Count; i++)
        {
            if (i != 0)
            {
                tostr += ", ";
            }
            tostr += FindPlayer(log.to_player_ids[i]).heroBase.name;
        }

        if (log.type == "$DiscardCardByOther" || log.type == "$MoveCard" || log.type == "#MoveNCards")
        {
            AudioManager.GetInstance.PlayAudio("Sound/CardKill/losecards", AudioManager.AudioType.twonormal);
        }
        else if (log.type == "#ArmorNullify")
        {
            AudioManager.GetInstance.PlayAudio("Sound/CardKill/ArmorNullify", AudioManager.AudioType.twonormal);
        }
        string text = string.Empty;
        if (log.type.StartsWith("$"))
        {
            string cardstr = null;
            // Ids that fail to parse become 0 and, like -1, create no card, because only positive
            // ids are looked up. For "12+-1", only card 12 is named.
            string[] ids = log.card_str.Split('+');
            foreach (string idStr in ids)
            {
                int cardId = 0;
                int.TryParse(idStr, out cardId);
                CardKillCard card = null;
                // $JudgeResult and $PasteCard prefer the card rebuilt by updateCard, since that
                // copy carries its judge result or changed form.
                if ((log.type == "$JudgeResult" || log.type == "$PasteCard") && tableInfo.updatedCards.ContainsKey(cardId))
                {//判定结果还要知道牌的JudgeResult或者新的装备牌
                    card = tableInfo.updatedCards[cardId];
                }
                else if (cardId > 0)
                {
                    card = CardKillCard.CreateCard(cardId);
                }
                if (card != null)
                {
                    if (cardstr == null)
                    {
                        cardstr = card.GetLogName();
                    }
                    else
                    {
                        cardstr += ", " + card.GetLogName();
                    }
                    // $Install also plays a sound by equipment subtype. Mounts use the card type
                    // id as the sound file name.
                    if (log.type == "$Install")
                    {
                        if (card.cardTypeBase != null)
                        {
                            if (card.cardTypeBase.subType == (int)cardSubType.SUBTYPE_WEAPON)
                            {//武器音效
                                AudioManager.GetInstance.PlayAudio("Sound/CardKill/weapon", AudioManager.AudioType.twonormal);
                            }
                            else if (card.cardTypeBase.subType == (int)cardSubType.SUBTYPE_ARMOR)
                            {//防具音效
                                AudioManager.GetInstance.PlayAudio("Sound/CardKill/armor", AudioManager.AudioType.twonormal);
                            }
                            else if (card.cardTypeBase.subType == (int)cardSubType.SUBTYPE_DEFENSIVE_HORSE || card.cardTypeBase.subType == (int)cardSubType.SUBTYPE_OFFENSIVE_HORSE)
                            {//坐骑音效
                                AudioManager.GetInstance.PlayAudio("Sound/CardKill/" + card.cardTypeBase.id.ToString(), AudioManager.AudioType.twonormal);
                            }
                        }
                    }
                }

            }
            // cardstr stays null when no card resolved, and Replace with a null value removes the
            // %card placeholder.
            text = Translate(log.type);
            text = text.Replace("%from", playerstr);
            text = text.Replace("%to", tostr);
            text = text.Replace("%card", cardstr);
            // %arg2 is replaced before %arg because "%arg" is a prefix of "%arg2"; in the other
            // order, "%arg2" would become the arg text followed by "2".
            if (!string.IsNullOrWhiteSpace(log.arg2))
            {
                text = text.Replace("%arg2", Translate(log.arg2));
            }
            if (!string.IsNullOrWhiteSpace(log.arg))
            {
                text = text.Replace("%arg", Translate(log.arg));
            }
            Log(text, autoSpeak: autoSpeak);
            return;
        }

        // #UseCard types carry a full serialized card in card_str. A card that cannot be parsed is
        // logged as a warning, and no log line is added.
        if (log.type.StartsWith("#UseCard") && !string.IsNullOrWhiteSpace(log.card_str) && !string.IsNullOrWhiteSpace(playerstr))
        {
            CardKillCard card = CardKillCard.Parse(log.card_str);
            if (card == null)
            {
                Debug.LogWarning("无法创建牌:" + log.card_str);
                return;
            }
            bool isEn = GlobalBehaviour.GetInstance.UseEnglish;

            string cardName = card.GetLogName();

            // The type suffix picks the verb: "#UseCard_Resp" gives playing and "#UseCard_Recast"
            // gives recasting; all others give using.
            string verb = isEn ? "using" : "使用";
            if (log.type.EndsWith("_Resp"))
            {
                verb = isEn ? "playing" : "打出";
            }
            if (log.type.EndsWith("_Recast"))
            {
                verb = isEn ? "recasting" : "重铸";
            }

            // A virtual card is named through the skill that produced it. cn is true when the
            // card's skill name differs between GetSkillName(false) and GetSkillName(true); it
            // switches the wording from "use skill X" to "carry out X effect".
            if (card.IsVirtualCard())
            {
                string skillName = Translate(card.GetSkillName(true));
                bool cn = (card.GetSkillName(false) != card.GetSkillName(true));
                string actStr = cn ? (isEn ? "carry out" : "执行了") : (isEn ? "use skill" : "发动了");
                string effectStr = cn ? (isEn ? "effect" : "的效果") : "";

                var list = card.getSubcards();

                List<string> cardsName = new List<string>();
                string cardsName2 = string.Empty;
                foreach (CardKillCard xcard in list)
                {
                    string xname = xcard.GetLogName();
                    cardsName.Add(xname);
                    if (cardsName2.Length > 0)
                    {
                        cardsName2 += ", ";
                    }
                    cardsName2 += xname;
                }

                // A skill card mentions its cost only when it has subcards and willThrow is true.
                // The verb is set to null, so no card sound plays for it.
                if ((int)card.GetTypeId() == (int)CardKillCard.CardType.TypeSkill)
                {
                    SkillCard skillCard = (SkillCard)card;
                    if (cardsName.Count() == 0 || skillCard.willThrow == false)
                    {
                        if (isEn)
                        {
                            text = string.Format("%from {1} [{0}] {2}", skillName, actStr, effectStr);
                        }
                        else
                        {
                            text = string.Format("%from {1}“{0}”{2}", skillName, actStr, effectStr);
                        }
                    }
                    else
                    {
                        if (isEn)
                        {
                            text = string.Format("%from {2} [{0}] {3}, and the cost is {1}", skillName, cardsName2, actStr, effectStr);
                        }
                        else
                        {
                            text = string.Format("%from {2}“{0}”{3}弃置了{1}", skillName, cardsName2, actStr, effectStr);
                        }
                    }
                    verb = null;
                }
                else if (cardsName.Count() == 0)
                {
                    if (isEn)
                    {
                        text = string.Format("%from {3} [{0}] {4}, {2} [{1}]", skillName, cardName, verb, actStr, effectStr);
                    }
                    else
                    {
                        text = string.Format("%from {3}“{0}”{4}，{2}了{1}", skillName, cardName, verb, actStr, effectStr);
                    }
                }
                else
                {
                    // For example, "%from use skill [X] using A, B as Slash", with A and B being
                    // the subcards.
                    if (isEn)
                    {
                        text = string.Format("%from {4} [{0}] {5} {3} {1} as {2}", skillName, cardsName2, cardName, verb, actStr, effectStr);
                    }
                    else
                    {
                        text = string.Format("%from {4}“{0}”{5}将{1}当成{2}{3}", skillName, cardsName2, cardName, verb, actStr, effectStr);
                    }
                }
            }
            else if (card.GetSkillName(true) != string.Empty)
            {
                // A real card turned into another kind by a skill names both the physical card
                // (from GetEffectiveId) and the card it counts as. Delayed tricks get their own
                // wording.
                CardKillCard realCard = CardKillCard.CreateCard(card.GetEffectiveId());
                string skillName = Translate(card.GetSkillName(true));
                var realCardName = realCard.GetLogName();

                if (card.IsKindOf("DelayedTrick"))
                {
                    if (isEn)
                    {
                        text = string.Format("%from {4} [{0}] {5} {3} {1} as {2}", skillName, realCardName, cardName, verb, "use skill", "");
                    }
                    else
                    {
                        text = string.Format("%from {4}“{0}”{5}将{1}当成{2}{3}", skillName, realCardName, cardName, verb, "发动了", "");
                    }
                }
                else
                {
                    if (isEn)
                    {
                        text = string.Format("Due to the effect of [{0}], %from {3} {1} as {2}", skillName, realCardName, cardName, verb);
                    }
                    else
                    {
                        text = string.Format("由于“{0}”的效果，%from的{1}被视为{2}{3}", skillName, realCardName, cardName, verb);
                    }
                }
            }
            else
            {
                // A plain card gives "%from using Name"; the template is the same in both
                // languages.
                text = string.Format("%from {1} {0}", cardName, verb);
            }
            // tostr holds the target hero names joined by ", ", so all targets are listed after
            // one "target is".
            if (tostr.Length > 0)
            {
                if (isEn)
                {
                    text += ", target is %to";
                }
                else
                {
                    text += "，目标是%to";
                }
            }

            // Sounds play only for use and play verbs; the skill-card branch set verb to null and
            // so skips this. Voice lines depend on the source hero's gender and are skipped for
            // card type ids 5 and 6. Effect sounds play for the listed object names.
            if (verb == "using" || verb == "使用" || verb == "playing" || verb == "打出")
            {
                var killCard = CTableManagerSys.GetKillCardTypeByObjectName(card.objectName);
                if (killCard != null)
                {
                    if (killCard.id != 5 && killCard.id != 6)
                    {
                        //卡台词
                        if (from_player.heroBase.gender == 1)
                        {
                            AudioManager.GetInstance.PlayAudio("Voice/CardKill/Male/" + killCard.id.ToString(), AudioManager.AudioType.twonormal);
                        }
                        else
                        {
                            AudioManager.GetInstance.PlayAudio("Voice/CardKill/Female/" + killCard.id.ToString(), AudioManager.AudioType.twonormal);
                        }
                    }
                    //卡牌音效
                    switch (killCard.objectName)
                    {
                        case "peach":
                        case "analeptic":
                        case "duel":
                        case "collateral":
                        case "fire_attack":
                        case "nullification":
                        case "savage_assault":
                        case "archery_attack":
                        case "amazing_grace":
                        case "god_salvation":
                            AudioManager.GetInstance.PlayAudio("Sound/CardKill/" + killCard.objectName, AudioManager.AudioType.twonormal);
                            break;
                        // The jink sound plays only when it is used, not when it is played in
                        // response.
                        case "jink":
                            if (verb == "using" || verb == "使用")
                            {
                                AudioManager.GetInstance.PlayAudio("Sound/CardKill/" + killCard.objectName, AudioManager.AudioType.twonormal);
                            }
                            break;
                        case "lightning":
                            AudioManager.GetInstance.PlayAudio("Sound/CardKill/" + killCard.objectName, AudioManager.AudioType.twonormal);
                            break;
                        default:
                            break;
                    }

                }
            }
            else if (verb == "recasting" || verb == "重铸")
            {
                AudioManager.GetInstance.PlayAudio("Sound/CardKill/recast", AudioManager.AudioType.twonormal);
            }

        }

        else
        {
            // Any other type is a translated template. card_str, when present and parseable, fills
            // %card.
            text = Translate(log.type);
            CardKillCard card = CardKillCard.Parse(log.card_str);
            if (card != null)
            {
                var cardStr = card.GetLogName();
                text = text.Replace("%card", cardStr);
            }
        }

        // Filled last, with %arg2 before %arg for the prefix reason given in the $ branch.
        text = text.Replace("%from", playerstr);
        text = text.Replace("%to", tostr);
        if (!string.IsNullOrWhiteSpace(log.arg2))
        {
            text = text.Replace("%arg2", Translate(log.arg2));
        }
        if (!string.IsNullOrWhiteSpace(log.arg))
        {
            text = text.Replace("%arg", Translate(log.arg));
        }

        Log(text, autoSpeak: autoSpeak);
    }
    /// <summary>
    /// English text is chosen only when enlog is given and UseEnglish is on. The log list has no
    /// size cap, unlike chat.
    /// </summary>
    public void Log(string log, string enlog = null, bool autoSpeak = true)
    {
        string showText = log;
        if (!string.IsNullOrEmpty(enlog))
        {
            if (GlobalBehaviour.GetInstance.UseEnglish)
            {
                showText = enlog;
            }

        }
        logList.Insert(0, showText);
        if (autoSpeak)
        {
            GlobalBehaviour.GetInstance.PlayMsgTts(showText);
        }

    }

    public void SetMark(int who, string mark, int value)
    {
        CardKillPlayer who_player = FindPlayer(who);
        who_player.SetMark(mark, value);
    }

    /// <summary>
    /// Only my activation enters Playing; anyone else's puts me in NotActive. The selections are
    /// cleared explicitly after SetStatus, because SetStatus clears them only when the status
    /// changes.
    /// </summary>
    public void Activate(int playerId)
    {
        CardKillPlayer player = FindPlayer(playerId);
        if (player == tableInfo.myInfo)
        {
            SetStatus(CardKillTable.Status.Playing);
            tips = "该你操作";
            entips = "Waiting for your operation";
            SpeakTips();
        }
        else
        {
            SetStatus(CardKillTable.Status.NotActive);

            tips = "该" + player.heroBase.name + "操作";
            entips = "Waiting for " + player.heroBase.name + "'s operation";
            SpeakTips();
        }
        tableInfo.selectedCardList.Clear();
        tableInfo.selectedPlayerList.Clear();
    }

    /// <summary>
    /// "pushPile" is ignored, "." clears the whole history, and times == 0 clears just that key.
    /// Any other value is passed to the table with its count.
    /// </summary>
    public void AddHistory(string key, int times)
    {
        if (key == "pushPile")
        {
            return;
        }
        else if (key == ".")
        {
            tableInfo.ClearHistory(null);
        }
        else if (times == 0)
        {
            tableInfo.ClearHistory(key);
        }
        else
        {
            tableInfo.AddHistory(key, times);
        }
    }

    /// <summary>
    /// int0[0] &gt; 0 means add and int0[1] &gt; 0 means single-turn. str0 holds the limit list and
    /// the pattern. When both strings are blank, every limitation of that scope is cleared; when
    /// add is off, the matching entry is removed.
    /// </summary>
    public void CardLimitation(dreamland.CkCommand args)
    {
        bool add = (0 < args.int0[0]);
        bool single_turn = (0 < args.int0[1]);
        string limit_list = args.str0[0];
        string pattern = args.str0[1];

        if (string.IsNullOrWhiteSpace(limit_list) && string.IsNullOrWhiteSpace(pattern))
        {
            tableInfo.ClearCardLimitation(single_turn);
        }
        else if (add)
        {
            tableInfo.SetCardLimitation(limit_list, pattern, single_turn);
        }
        else//删除该条目
        {
            tableInfo.RemoveCardLimitation(limit_list, pattern);
        }

    }

    /// <summary>
    /// A player's position follows its index in the list: [7, 3, 9] gives positions 1, 2 and 3, and
    /// seat gets the same value. Unknown ids are skipped but still take up their index.
    /// </summary>
    public void ArrangeSeats(List<int> playerIdList)
    {
        for (int i = 0; i < playerIdList.Count; i++)
        {
            CardKillPlayer who = FindPlayer(playerIdList[i]);
            if (who != null)
            {
                who.pos = (byte)(i + 1);
                who.seat = who.pos;
            }
        }
    }

    /// <summary>
    /// A single int removes any override for that card id. The full form rebuilds the card from its
    /// class name, suit, number, skill name and flags, with the original card as a subcard, and
    /// stores it under the original id. Log reads this store for $JudgeResult and $PasteCard.
    /// </summary>
    public void updateCard(dreamland.CkCommand val)
    {
        int card_id;
        if (1 == val.int0.Count)
        {
            card_id = val.int0[0];
            if (tableInfo.updatedCards.ContainsKey(card_id))
            {
                tableInfo.updatedCards.Remove(card_id);
            }
        }
        else
        {
            card_id = val.int0[0];
            CardKillCard.Suit suit = (CardKillCard.Suit)val.int0[1];
            int number = val.int0[2];
            string objectName = val.str0[0];
            string skillName = val.str0[1];
            string clsName = val.str0[2];
            List<string> flags = val.str1;

            CardKillCard card = CardKillCard.CreateCard(clsName);
            // The original id is kept only when no skill changed the card.
            if (string.IsNullOrWhiteSpace(skillName))
            {
                card.id = card_id;
            }
            card.suit = suit;
            card.number = (byte)number;
            card.skillName = skillName;
            card.flags.AddRange(flags);
            card.subcards.Add(CardKillCard.CreateCard(card_id));
            tableInfo.updatedCards[card_id] = card;
        }
    }
    /// <summary>
    /// An unknown player is logged with the skill name, and nothing is added.
    /// </summary>
    internal void AddSkill(int idPlayer, string skill_name)
    {
        CardKillPlayer playerRef = FindPlayer(idPlayer);
        if (null == playerRef)
        {
            Debug.LogError(skill_name + "=skill_name,AddSkill找不到idPlayer=" + idPlayer.ToString());
        }
        else
        {
            playerRef.AddSkill(skill_name);
        }

    }
    internal void LoseSkill(int idPlayer, string skill_name)
    {
        CardKillPlayer playerRef = FindPlayer(idPlayer);
        playerRef.LoseSkill(skill_name);
    }

    /// <summary>
    /// A numeric string is taken as a player id and gives that player's hero name, or an empty
    /// string if the player or hero is missing. Any other string is translated as a key.
    /// </summary>
    string GetPlayerName(string str)
    {
        int numId = 0;
        if (int.TryParse(str, out numId))
        {
            CardKillPlayer idPlayer = FindPlayer(numId);
            if (idPlayer == null || idPlayer.heroBase == null)
            {
                return string.Empty;
            }
            return idPlayer.heroBase.name;
        }
        return Translate(str);
    }
    /// <summary>
    /// For a loss, nature -1 plays the HP-lost sound whatever the size; otherwise -1, -2 and
    /// anything larger pick injure1, injure2 and injure3. My own losses also play a pain voice
    /// chosen by gender and size. A delta of 0 or more is logged as a recovery, so 0 also produces
    /// a #Recover entry.
    /// </summary>
    internal void hpChange(int who, int delta, int nature)
    {
        CardKillPlayer who_player = FindPlayer(who);

        if (delta < 0)
        {
            if (nature == -1)
            {
                AudioManager.GetInstance.PlayAudio("Sound/CardKill/hplost", AudioManager.AudioType.twonormal);
            }
            else if (delta == -1)
            {
                AudioManager.GetInstance.PlayAudio("Sound/CardKill/injure1", AudioManager.AudioType.twonormal);
            }
            else if (delta == -2)
            {
                AudioManager.GetInstance.PlayAudio("Sound/CardKill/injure2", AudioManager.AudioType.twonormal);
            }
            else
            {
                AudioManager.GetInstance.PlayAudio("Sound/CardKill/injure3", AudioManager.AudioType.twonormal);
            }

            if (who_player == tableInfo.myInfo)//受伤台词
            {
                if (who_player.heroBase.gender == 1)
                {
                    if (delta == -1)
                    {
                        AudioManager.GetInstance.PlayAudio("Voice/Role/Pain/Male/1", AudioManager.AudioType.twonormal);
                    }
                    else if (delta == -2)
                    {
                        AudioManager.GetInstance.PlayAudio("Voice/Role/Pain/Male/2", AudioManager.AudioType.twonormal);
                    }
                    else
                    {
                        AudioManager.GetInstance.PlayAudio("Voice/Role/Pain/Male/3", AudioManager.AudioType.twonormal);
                    }
                }
                else
                {
                    if (delta == -1)
                    {
                        AudioManager.GetInstance.PlayAudio("Voice/Role/Pain/Female/1", AudioManager.AudioType.twonormal);
                    }
                    else if (delta == -2)
                    {
                        AudioManager.GetInstance.PlayAudio("Voice/Role/Pain/Female/2", AudioManager.AudioType.twonormal);
                    }
                    else
                    {
                        AudioManager.GetInstance.PlayAudio("Voice/Role/Pain/Female/3", AudioManager.AudioType.twonormal);
                    }
                }
            }
        }
        else
        {
            Log(new CkLogMessage { type = "#Recover", from_player_id = who, arg = delta.ToString() });
        }
    }

    /// <summary>
    /// texts[0] picks the template. texts[1] and texts[2] fill %src and %dest through
    /// GetPlayerName, and texts[4] and texts[3] fill %arg2 and %arg, with %arg2 first so "%arg"
    /// cannot eat part of it. With speak set, the result goes into both prompt fields and is
    /// spoken; it is returned either way.
    /// </summary>
    private string SetPromptList(string[] texts, bool speak = true)
    {
        string type = CardKillTips.GetTips(texts[0]);
        if (texts.Length >= 2)
        {
            type = type.Replace("%src", GetPlayerName(texts[1]));
        }
        if (texts.Length >= 3)
        {
            type = type.Replace("%dest", GetPlayerName(texts[2]));
        }
        if (texts.Length >= 5)
        {
            string arg2 = Translate(texts[4]);
            type = type.Replace("%arg2", arg2);
        }
        if (texts.Length >= 4)
        {
            string arg = Translate(texts[3]);
            type = type.Replace("%arg", arg);
        }
        if (speak)
        {
            tips = type;
            entips = type;
            SpeakTips();
        }

        return type;

    }
    internal void UpdateStateItem(string state)
    {
        Debug.Log("updateStateItem=" + state);
    }
    /// <summary>
    /// Splits on backslash, translates each key and joins the results with no separator: "a\b"
    /// gives GetTips("a") + GetTips("b"). A null argument throws.
    /// </summary>
    public static string Translate(string to_translate)
    {
        string[] texts = to_translate.Split('\\');
        string transs = string.Empty;
        foreach (string str in texts)
        {
            transs += CardKillTips.GetTips(str);
        }
        return transs;
    }

    /// <summary>
    /// Only writes the ids to the debug log; the pile counters are not changed here.
    /// </summary>
    internal void synchronizeDiscardPile(List<int> discard)
    {
        var sb = new StringBuilder();
        sb.AppendLine("synchronizeDiscardPile:");
        foreach (int i in discard)
        {
            sb.Append(i.ToString() + ",");
        }
        Debug.Log(sb);
    }
    /// <summary>
    /// The initiator may arrive as a hero id and is then replaced by the hero name. Setting
    /// Client_skill_name makes Enter send the surrender vote (command 33) instead of a skill
    /// invoke. Backspace still sends a skill-invoke refusal with 0.
    /// </summary>
    internal void askForSurrender(string initiator)
    {
        byte initiatorHeroId = 0;
        if (byte.TryParse(initiator, out initiatorHeroId))
        {
            var initiatorHreo = CTableManagerSys.GetInstance.GetRecord<KillHeroBase>(initiatorHeroId);
            if (null != initiatorHreo)
            {
                initiator = initiatorHreo.name;
            }
        }

        Client_skill_name = "surrender";
        tips = initiator + "要求所有人表决是否投降，你是否要投降？如果你所在阵营里包括你在内的所有玩家表示投降，游戏将以你失败为结果立即结束";
        entips = initiator + " asked everyone to vote whether to surrender. Do you want to surrender? If all players in your camp, including you, surrender, the game will end immediately as a result of your failure.";
        SpeakTips();
        SetStatus(CardKillTable.Status.AskForSkillInvoke);


    }
    /// <summary>
    /// Nothing happens unless both players are known. isSet chooses between setting and removing
    /// the fixed distance.
    /// </summary>
    internal void setFixedDistance(int idFrom, int idTo, int distance, bool isSet)
    {
        CardKillPlayer from = FindPlayer(idFrom);
        CardKillPlayer to = FindPlayer(idTo);
        if (from != null && to != null)
        {
            if (isSet)
            {
                from.setFixedDistance(to, distance);
            }
            else
            {
                from.removeFixedDistance(to, distance);
            }
        }
    }
    internal void askForPindian(int from, int to)
    {
        if (from == Self.id)
        {
            tips = "请打出一张手牌用于拼点";
            entips = "Please play a hand card for number competing";
        }
        else
        {
            string nameStr = GetPlayerName(from.ToString());
            tips = nameStr + "向你发起拼点，请打出一张手牌用于拼点";
            entips = nameStr + " ask for you to play a card for number competing";
        }
        SpeakTips();
        tableInfo.currentCardUsePattern = ".";
        SetStatus(CardKillTable.Status.AskForShowOrPindian);
    }
    internal void askForSuit()
    {
        SetStatus(CardKillTable.Status.ExecDialog);

        MakeSelect ms = CreateMakeSelect("请选一个花色", "Select a suit");
        ms.SetState(true);

        //列出所有选项
        string[] allColors = new string[] { "spade", "club", "heart", "diamond" };

        // option is a new local on each pass, so each closure sends its own suit name
        // untranslated, while the option's label shows the translated name.
        for (int i = 0; i < allColors.Length; i++)
        {
            string option = allColors[i];
            string translet = Translate(option);
            ms.AddOption(translet, translet, () =>
            {//点击发送数据
                CkCommand cmd = new CkCommand();
                cmd.command_type = 12;
                cmd.str0.Add(option);
                SendCmd(cmd);
                SetStatus(CardKillTable.Status.NotActive);
            });
        }
    }
    /// <summary>
    /// int0 holds [count, minimum, equipment allowed, refusable], and str0 holds [prompt, pattern],
    /// with a blank pattern read as ".". SetStatus runs first, so its reset comes before these
    /// fields are set.
    /// </summary>
    internal void askForExchange(dreamland.CkCommand args)
    {
        SetStatus(CardKillTable.Status.Exchanging);
        tableInfo.discard_num = args.int0[0];
        tableInfo.min_num = args.int0[1];
        tableInfo.canDiscardEquip = (0 < args.int0[2]);
        string exchangePrompt = args.str0[0];
        tableInfo.isDiscardActionRefusable = (0 < args.int0[3]);
        string pattern = args.str0[1];
        if (string.IsNullOrWhiteSpace(pattern))
        {
            pattern = ".";
        }
        tableInfo.cardDiscardPattern = pattern;


        if (string.IsNullOrWhiteSpace(exchangePrompt))
        {
            tips = string.Format("请选择用于交换的{0}张手牌", tableInfo.discard_num);
            entips = string.Format("Please give {0} cards to exchange", tableInfo.discard_num);
            SpeakTips();
        }
        else
        {
            List<string> texts = new List<string>();
            foreach (string h in exchangePrompt.Split(':'))
            {
                texts.Add(h);
            }
            // A prompt with fewer than four ':' parts is padded to three and then given the count
            // as the fourth, so %arg becomes the number. "foo:bar" with a count of 2 gives ["foo",
            // "bar", "", "2"].
            if (texts.Count < 4)
            {
                while (texts.Count < 3)
                {
                    texts.Add("");
                }
                texts.Add(tableInfo.discard_num.ToString());
            }
            SetPromptList(texts.ToArray(), true);
        }
    }

    /// <summary>
    /// int1 holds [card count, refusable]. int0 lists the cards that may be given and int2 the
    /// players that may receive them. The optional str0[0] prompt is padded like the exchange
    /// prompt so that %arg becomes the count.
    /// </summary>
    internal void askForYiji(dreamland.CkCommand ask)
    {
        SetStatus(CardKillTable.Status.AskForYiji);
        tableInfo.choicesCardCount = ask.int1[0];
        tableInfo.isDiscardActionRefusable = (0 < ask.int1[1]);
        if (0 < ask.str0.Count)
        {
            string[] parts = ask.str0[0].Split(':');
            if (parts.Length < 4)
            {
                while (parts.Length < 3)
                {
                    parts = parts.Append<string>("").ToArray();
                }
                parts = parts.Append(tableInfo.choicesCardCount.ToString()).ToArray();
            }
            SetPromptList(parts, true);
        }
        else
        {
            tips = string.Format("请将{0}张牌任意分配给任意数量的{1}角色", tableInfo.choicesCardCount, tableInfo.isDiscardActionRefusable ? "其他" : null);
            entips = string.Format("Please distribute {0} cards{1} as you wish", tableInfo.choicesCardCount, tableInfo.isDiscardActionRefusable ? null : " to another player");
            SpeakTips();
        }
        // The candidate lists are filled after SetStatus, so the reset inside SetStatus cannot
        // clear them.
        tableInfo.choicesCardList.AddRange(ask.int0);
        foreach (int str in ask.int2)
        {
            CardKillPlayer pl = FindPlayer(str);
            tableInfo.choicesPlayerList.Add(pl);
        }

    }

    /// <summary>
    /// Each option's label is looked up first as "skill:option". If that returns the key unchanged,
    /// the bare option is translated instead. The raw option string is what gets sent back.
    /// </summary>
    internal void AskForChoice(string skill_name, string choices)
    {
        string[] choice_array = choices.Split('+');
        MakeSelect ms = CreateMakeSelect("请选择一项", "Select an option");
        ms.SetState(true);
        foreach (string op in choice_array)
        {
            string opPattern = skill_name + ":" + op;
            string translate = Translate(opPattern);
            if (opPattern == translate)
            {
                translate = Translate(op);
            }

            ms.AddOption(translate, translate, () =>
            {
                CkCommand cmd = new CkCommand();
                cmd.command_type = (int)CardKillClientCmd.CommandType.CommandResponseChoice;
                cmd.str0.Add(op);
                SendCmd(cmd);

                SetStatus(CardKillTable.Status.NotActive);
            });
        }
        SetStatus(CardKillTable.Status.ExecDialog);
    }

    /// <summary>
    /// The candidate players are added after SetStatus for the same ordering reason as in
    /// askForYiji. Prompts that start with '@', and the default prompt, append the skill's display
    /// name when the skill is known.
    /// </summary>
    internal void AskForPlayerChosen(List<int> choices, string skill_name, string prompt, bool isDiscardActionRefusable)
    {
        SetStatus(CardKillTable.Status.AskForPlayerChoose);
        tableInfo.isDiscardActionRefusable = isDiscardActionRefusable;
        foreach (int id in choices)
        {
            tableInfo.choicesPlayerList.Add(FindPlayer(id));
        }

        var skill = CTableManagerSys.GetKillSkillByObjectName(skill_name);
        string nameTip = skill == null ? null : skill.name;
        if (!string.IsNullOrWhiteSpace(prompt))
        {
            string[] texts = prompt.Split(':');
            tips = SetPromptList(texts, true);
            entips = tips;
            if (prompt.StartsWith("@") && nameTip != null)
            {
                tips += " 技能：" + nameTip;
                entips += " Skill: " + nameTip;
            }
        }
        else
        {
            tips = "请选择一名玩家";
            entips = "Please choose a player";
            if (nameTip != null)
            {
                tips += " 技能：" + nameTip;
                entips += " Skill: " + nameTip;
            }
        }
        SpeakTips();
    }
    /// <summary>
    /// The requester may arrive as a hero id, which is then turned into the hero's name.
    /// </summary>
    internal void AskForCardShow(string nameGeneral)
    {
        byte generalId = 0;
        if (byte.TryParse(nameGeneral, out generalId))
        {
            nameGeneral = CTableManagerSys.GetInstance.GetRecord<KillHeroBase>(generalId).name;
        }
        tips = nameGeneral + "要求你展示一张手牌";
        entips = nameGeneral + " request you to show one hand card";
        SpeakTips();
        SetStatus(CardKillTable.Status.AskForShowOrPindian);
    }
    /// <summary>
    /// Written as a $ShowCard entry so that Log resolves the card name from its id.
    /// </summary>
    internal void ShowCard(int idPlayer, int idCard)
    {
        CardKillPlayer player = FindPlayer(idPlayer);
        CkLogMessage log = new CkLogMessage();
        log.type = "$ShowCard";
        log.from_player_id = idPlayer;
        log.card_str = idCard.ToString();
        Log(log);

    }
    internal void animate(int name, string arg0, string arg1)
    {
        Debug.Log(name + "=name,animate,arg0=" + arg0 + ",arg1=" + arg1);
    }

    /// <summary>
    /// Set to "surrender" only by askForSurrender and reset by each AskForSkillInvoke. OnEnter
    /// reads it to choose the command type.
    /// </summary>
    string Client_skill_name = "";
    /// <summary>
    /// A frequency skill marked autoUse is accepted at once with a 1, and the status is left
    /// unchanged. Otherwise, data selects the prompt: empty gives a plain question;
    /// "playerdata:...:&lt;id&gt;" names the player from the last field; anything else is a ':'
    /// prompt whose first part is prefixed with "skill_name:".
    /// </summary>
    internal void AskForSkillInvoke(string skill_name, string data)
    {
        Client_skill_name = "";
        var skill = tableInfo.myInfo.skillList.Find(x => x.skillBase.objectName == skill_name);
        if (skill != null)
        {
            FrequencySkill frSkill = skill as FrequencySkill;
            if (frSkill != null && frSkill.autoUse)
            {
                CkCommand cmd = new CkCommand();
                cmd.command_type = (int)CardKillClientCmd.CommandType.CommandResponseSkillInvoke;
                cmd.int0.Add(1);
                SendCmd(cmd);
                return;
            }
        }
        if (string.IsNullOrWhiteSpace(data))
        {
            KillSkillBase skillBase = CTableManagerSys.GetKillSkillByObjectName(skill_name);
            string skillName = skillBase == null ? skill_name : skillBase.name;
            tips = string.Format("是否要发动技能{0}?", skillName);
            entips = string.Format("Do you want to invoke skill {0}?", skillName);
            SpeakTips();
        }
        else if (data.StartsWith("playerdata:"))
        {
            var tips_wolong = FindPlayer(int.Parse(data.Split(':').Last())).heroBase.name;
            string str = CTableManagerSys.GetKillSkillByObjectName(skill_name).name;
            tips = string.Format("是否要对{1}发动技能{0}?", str, tips_wolong);
            entips = string.Format("Do you want to invoke skill {0} to {1}?", str, tips_wolong);
            SpeakTips();
        }
        else
        {
            string[] texts = data.Split(':');
            // For skill "x" and data "ask:12", the template key becomes "x:ask", and 12 becomes
            // %src.
            string str = string.Format("{0}:{1}", skill_name, texts.First());
            texts[0] = str;
            tips = SetPromptList(texts, true);
        }



        SetStatus(CardKillTable.Status.AskForSkillInvoke);
    }
    /// <summary>
    /// Any missing player, hero or skill record throws inside the try and is logged, so a bad skill
    /// name costs one log line and nothing more.
    /// </summary>
    internal void SkillInvoked(string skill_name, int who)
    {
        try
        {
            CardKillPlayer player = FindPlayer(who);
            string skillName = CTableManagerSys.GetKillSkillByObjectName(skill_name).name;
            Log(string.Format("{0}发动了{1}", player.heroBase.name, skillName), string.Format("{0} used skill {1}", player.heroBase.name, skillName));
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message + "skill_name=" + skill_name + ",who=" + who);
        }
    }

    internal void ClearAG()
    {
        agDict.Clear();
    }
    /// <summary>
    /// Maps each shown card id to whether it may still be taken. FillAG fills it, TakeAG marks
    /// taken cards false, and ClearAG empties it.
    /// </summary>
    Dictionary<int, bool> agDict = new Dictionary<int, bool>();
    /// <summary>
    /// A refusable request adds an option that sends command 25 with no card id. Every card is
    /// listed, selectable or not, but choosing a non-selectable one does nothing and leaves the
    /// dialog open.
    /// </summary>
    internal void AskForAG(bool isDiscardActionRefusable)
    {
        MakeSelect ms;
        if (isDiscardActionRefusable)
        {
            ms = CreateMakeSelect("请选择不要的牌", "Choose the card you don't want", 1, true, false);
            ms.AddOption("这些都要", "I want all these cards", () =>
            {
                CkCommand cmd = new CkCommand();
                cmd.command_type = 25;
                SendCmd(cmd);
                SetStatus(CardKillTable.Status.NotActive);
                ms.DestroySelf();
            });
        }
        else
        {
            ms = CreateMakeSelect("请选择获取一张牌", "Choose a card to get", 1, true, false);
        }
        ms.SetState(true);

        foreach (var pair in agDict)
        {
            CardKillCard card = CardKillCard.CreateCard(pair.Key);
            ms.AddOption(string.Format("{0}，{1}，{2}{3}{4}", card.cardTypeBase.name, (pair.Value ? "可选择" : "不可选择"), colorNames[(int)card.GetSuit()], card.GetNumber(), card.GetDes()), string.Format("{0}, {1}, {2} {3}{4}", card.cardTypeBase.name, (pair.Value ? "selectable" : "not selectable"), colorEnNames[(int)card.GetSuit()], card.GetNumber(), card.GetDes()), () =>
            {
                if (pair.Value)
                {
                    CkCommand cmd = new CkCommand();
                    cmd.command_type = 25;
                    cmd.int0.Add(card.id);
                    SendCmd(cmd);
                    SetStatus(CardKillTable.Status.NotActive);
                    ms.DestroySelf();
                }
            });

        }
        SetStatus(CardKillTable.Status.AskForAG);
    }

    /// <summary>
    /// idPlayer 0 means nobody takes the card; when move_cards is set, the card then counts toward
    /// the discard pile. In every case, the card becomes non-selectable in the dialog.
    /// </summary>
    internal void TakeAG(int card_id, bool move_cards, int idPlayer)
    {
        if (idPlayer == 0)
        {
            if (move_cards)
                tableInfo.discardPileCount++;
        }
        else
        {
            CardKillPlayer player = FindPlayer(idPlayer);
            if (move_cards)
            {
                player.AddCard(card_id, CardKillPlayer.Place.PlaceHand);
                CkLogMessage log = new CkLogMessage();
                log.type = "$TakeAG";
                log.from_player_id = player.id;
                log.card_str = card_id.ToString();
                Log(log);
            }
        }
        agDict[card_id] = false;
    }

    /// <summary>
    /// Cards listed in disabled_ids are shown but marked non-selectable. All shown names are also
    /// logged, joined by commas.
    /// </summary>
    internal void FillAG(List<int> card_ids, List<int> disabled_ids)
    {
        string cardStr = string.Empty;
        foreach (int card_id in card_ids)
        {
            agDict[card_id] = !disabled_ids.Contains(card_id);

            CardKillCard card = CardKillCard.CreateCard(card_id);
            if (cardStr.Length > 0)
            {
                cardStr += ",";
            }
            cardStr += card.GetLogName();
        }
        Log("展示可选择的牌有" + cardStr, "Cards shown for choosing: " + cardStr);
    }

    /// <summary>
    /// int0 holds [target id, hand visible] and str0 holds [area letters, title key]. The letters
    /// h, e and j allow hand, equipment and judge cards. int1 lists disabled ids, which the
    /// equipment and judge options respect.
    /// </summary>
    internal void AskForCardChosen(dreamland.CkCommand ask)
    {
        CardKillPlayer idPlayer = FindPlayer(ask.int0[0]);
        string flags = ask.str0[0];
        string type = Translate(ask.str0[1]);
        bool handcard_visible = 0 < ask.int0[1];
        List<int> disabled_ids = ask.int1;

        MakeSelect ms = CreateMakeSelect(type + "，目标" + idPlayer.heroBase.name, type + ", target: " + idPlayer.heroBase.name);
        ms.SetState(true);

        if (flags.Contains('h'))
        {
            // Individual hand cards are offered only for my own hand or when the server says they
            // are visible. Otherwise one option stands for the whole hidden hand and sends -1.
            if (idPlayer.handcardList.Count > 0 && (idPlayer == tableInfo.myInfo || handcard_visible))
            {
                foreach (var card in idPlayer.handcardList)
                {
                    ms.AddOption(string.Format("手牌{0}，{1}{2}{3}", card.cardTypeBase.name, colorNames[(int)card.GetSuit()], card.GetNumber(), card.GetDes()), string.Format("Hand card {0}, {1} {2}{3}", card.cardTypeBase.name, colorEnNames[(int)card.GetSuit()], card.GetNumber(), card.GetDes()), () =>
                    {
                        CkCommand cmd = new CkCommand();
                        cmd.command_type = (int)CardKillClientCmd.CommandType.CommandResponseCardChosen;
                        cmd.int0.Add(card.id);
                        SendCmd(cmd);
                    });
                }
            }
            else if (idPlayer.handcardCount > 0)
            {
                ms.AddOption(idPlayer.handcardCount.ToString() + "张手牌", "Hand card, count " + idPlayer.handcardCount.ToString(), () =>
                {
                    CkCommand cmd = new CkCommand();
                    cmd.command_type = (int)CardKillClientCmd.CommandType.CommandResponseCardChosen;
                    cmd.int0.Add(-1);
                    SendCmd(cmd);
                });
            }
        }
        if (flags.Contains('e'))
        {
            foreach (CardKillCard card in idPlayer.equipentcardArray)
            {
                if (card != null && !disabled_ids.Contains(card.id))
                {
                    ms.AddOption(string.Format("装备{0}，{1}{2}{3}", card.cardTypeBase.name, colorNames[(int)card.GetSuit()], card.GetNumber(), card.GetDes()), string.Format("Equipment card {0}, {1} {2}{3}", card.cardTypeBase.name, colorEnNames[(int)card.GetSuit()], card.GetNumber(), card.GetDes()), () =>
                    {
                        CkCommand cmd = new CkCommand();
                        cmd.command_type = (int)CardKillClientCmd.CommandType.CommandResponseCardChosen;
                        cmd.int0.Add(card.id);
                        SendCmd(cmd);
                    });
                }
            }

        }
        if (flags.Contains('j'))
        {
            foreach (CardKillCard card in idPlayer.judgecardList)
            {
                if (!disabled_ids.Contains(card.id))
                {
                    ms.AddOption(string.Format("判定牌{0}，{1}{2}{3}", card.cardTypeBase.name, colorNames[(int)card.GetSuit()], card.GetNumber(), card.GetDes()), string.Format("Judge card {0}, {1} {2}{3}", card.cardTypeBase.name, colorEnNames[(int)card.GetSuit()], card.GetNumber(), card.GetDes()), () =>
                    {
                        CkCommand cmd = new CkCommand();
                        cmd.command_type = (int)CardKillClientCmd.CommandType.CommandResponseCardChosen;
                        cmd.int0.Add(card.id);
                        SendCmd(cmd);
                    });
                }
            }

        }
        SetStatus(CardKillTable.Status.ExecDialog);
    }

    /// <summary>
    /// Mode 7 treats non-leaders differently when they die, as the inline comment below notes.
    /// </summary>
    internal void KillPlayer(int idPlayer)
    {
        CardKillPlayer popPlayer = FindPlayer(idPlayer);
        Debug.Log("killPlayer," + idPlayer);
        tableInfo.alive_count--;
        if (7 == mode && popPlayer.identity != CardKillRoom.eIdentity.lord)
        {
            popPlayer._m_votesGot = 6; //击杀玩家时，玩家出局
        }
    }
    internal void AskForSinglePeach(int idPlayer, int peaches)
    {
        List<string> patterns = new List<string>();
        patterns.Add("peach");

        if (idPlayer == tableInfo.myInfo.id)
        {
            patterns.Add("analeptic");
            tips = "你处于濒死状态，请提供 " + peaches.ToString() + " 个【丹】（或【酒】）来自救";
            entips = "You are dying, please provide " + peaches.ToString() + " Dan (or Analeptic) to save yourself";
            SpeakTips();
        }
        else
        {
            CardKillPlayer player = FindPlayer(idPlayer);
            tips = player.heroBase.name + "处于濒死状态，请提供 " + peaches.ToString() + " 个【丹】救他";
            entips = player.heroBase.name + " is dying, please provide " + peaches.ToString() + " Dan to save him";
            SpeakTips();
        }

        if (tableInfo.myInfo.GetMark("Global_PreventPeach") > 0)
        {
            bool viewAsSkill = false;
            foreach (CardKillSkill skill in tableInfo.myInfo.skillList)
            {
                ViewAsSkill vSkill = skill as ViewAsSkill;
                if (vSkill != null)
                {
                    if (patterns.Contains(vSkill.card.objectName))
                    {
                        viewAsSkill = true;
                        break;
                    }
                }
            }
            if (!viewAsSkill)
            {
                patterns.Remove("peach");
                if (patterns.Count == 0)
                {
                    CkCommand cmd = new CkCommand();
                    cmd.command_type = (int)CardKillClientCmd.CommandType.CommandResponseUse;
                    SendCmd(cmd);
                    return;
                }
            }
            else
            {
                // The client-side flag and the added limitation are undone by SendCmd on the next
                // reply.
                tableInfo.myInfo.SetFlag("Client_PreventPeach");
                tableInfo.SetCardLimitation("use", "Peach", false);
            }
        }

        string target = string.Empty;
        foreach (string str in patterns)
        {
            if (target.Length > 0)
            {
                target += "+";
            }
            target += str;
        }
        tableInfo.currentCardUsePattern = target;
        tableInfo.isDiscardActionRefusable = true;
        SetStatus(CardKillTable.Status.RespondingUse);

    }


    private bool IsNumber(char c)
    {
        // Only the ASCII digits '0' to '9' count here.
        return ('0' <= c && '9' >= c);
    }

    private string _processCardPattern(string pattern)
    {
        char last_char = pattern[pattern.Length - 1];
        if (last_char == '!' || IsNumber(last_char))
        {
            return pattern.Substring(0, pattern.Length - 1);
        }
        else
        {
            return pattern;
        }
    }

    /// <summary>
    /// users, roles and the '+'-separated last_handcards entries line up by index, and each entry
    /// lists card ids separated by ','. "3,17++5" gives [3,17], [] and [5]. Each player's hand list
    /// is replaced by these revealed cards. A player is marked as a winner when winner contains
    /// their role name or their id as a substring.
    /// </summary>
    internal void gameOver(List<int> users, List<string> roles, string winner, string last_handcards)
    {
        SetStatus(CardKillTable.Status.NotActive);

        string[] players = last_handcards.Split('+');
        Debug.Assert(users.Count == roles.Count && roles.Count == players.Length);

        for (int i = 0; i < users.Count; i++)
        {
            CardKillPlayer player = FindPlayer(users[i]);
            player.identity = (eIdentity)Enum.Parse(typeof(eIdentity), roles[i]);

            string[] cardsIds = players[i].Split(',');
            player.handcardList.Clear();
            foreach (string idStr in cardsIds)
            {
                if (string.IsNullOrWhiteSpace(idStr))
                {
                    continue;
                }
                int cardId = 0;
                if (!int.TryParse(idStr, out cardId))
                {
                    Debug.LogError("cardId=" + idStr);
                    continue;
                }
                player.handcardList.Add(CardKillCard.CreateCard(cardId));
            }

            if (winner.Contains(roles[i]) || winner.Contains(player.id.ToString()))
            {
                player.SetMark("win", 1);

            }

        }

        // The result screen receives the player objects and logList before DestroySelf, which
        // clears tableInfo.
        GlobalBehaviour.GetInstance.LoadUI<CardKillResult>()
            .SetData(masterId, mode, tableInfo.myInfo, tableInfo.playerList, logList);

        DestroySelf();
    }

    /// <summary>
    /// The pattern is set before SetStatus so that updateStatus reads the new one. A trailing '!'
    /// makes the request non-refusable, and method picks the Responding status. When the processed
    /// pattern names one of my skills, that skill's notice is appended to the prompt. A view-as
    /// skill also becomes the active one and is locked after SetStatus has reset the lock.
    /// </summary>
    internal void AskForCardOrUseCard(string card_pattern, string textsString, CardKillCard.HandlingMethod method, int? notice_index)
    {
        tableInfo.currentCardUsePattern = card_pattern;
        string strPrompt = string.Empty;
        try
        {
            // The prompt is built without speaking, because the notice may still be appended; it
            // is spoken once at the end. A malformed prompt is logged and leaves the prompt empty.
            strPrompt = SetPromptList(textsString.Split(':'), false);

        }
        catch (Exception e)
        {
            Debug.LogError(e.Message + ",textsString=" + textsString + "," + e.StackTrace);
        }
        if (card_pattern.EndsWith("!"))
        {
            tableInfo.isDiscardActionRefusable = false;
        }
        else
        {
            tableInfo.isDiscardActionRefusable = true;
        }



        var status = CardKillTable.Status.NotActive;
        if (method == CardKillCard.HandlingMethod.MethodDiscard)
        {
            status = CardKillTable.Status.RespondingForDiscard;
        }
        else if (method == CardKillCard.HandlingMethod.MethodUse)
        {
            status = CardKillTable.Status.RespondingUse;
        }
        else if (method == CardKillCard.HandlingMethod.MethodResponse)
        {
            status = CardKillTable.Status.Responding;
        }
        else
        {
            status = CardKillTable.Status.RespondingNonTrigger;
        }
        SetStatus(status);



        string pattern = _processCardPattern(card_pattern);
        // Anchored, so the whole processed pattern must be one or two '@', a word, and an optional
        // "-card": "@@rende-card" captures "rende".
        string regex_str = "^@@?(\\w+)(-card)?$";
        Match match = new Regex(regex_str).Match(pattern);
        if (null != match && match.Groups.Count > 1)
        {
            string skill_name = match.Groups[1].Value;
            Debug.Log("skill_name=" + skill_name);

            var skillRef = tableInfo.myInfo.skillList.Find(x => x.skillBase.objectName == skill_name);
            if (null != skillRef)
            {
                strPrompt = strPrompt + ": " + skillRef.GetNotice(notice_index);
            }

            ViewAsSkill viewAsSkill = skillRef as ViewAsSkill;
            if (viewAsSkill != null)
            {
                tableInfo.viewAsSkill = viewAsSkill;
                tableInfo.lockViewAsSkill = true;
            }
        }


        tips = strPrompt;
        entips = strPrompt;
        SpeakTips();

    }

    internal void setNullification(string astr)
    {
    }

    /// <summary>
    /// alive_count is raised before the player lookup.
    /// </summary>
    internal void revivePlayer(int idPlayer)
    {
        tableInfo.alive_count++;
        CardKillPlayer whoPlayer = FindPlayer(idPlayer);
        whoPlayer.revivePlayer();
    }

    internal void AskForNullification(string trick_name, int source, int dest)
    {
        tableInfo.currentCardUsePattern = "nullification";
        tableInfo.isDiscardActionRefusable = true;
        CardKillPlayer playersource = FindPlayer(source);
        KillCardTypeBase trick_card = CTableManagerSys.GetKillCardTypeByObjectName(trick_name);
        if (playersource == tableInfo.myInfo)
        {
            if (trick_card.subType == 5 || trick_card.subType == 8)
            {
                CkCommand cmd = new CkCommand();
                cmd.command_type = (int)CardKillClientCmd.CommandType.CommandResponseUse;
                SendCmd(cmd);
                return;
            }
        }
        CardKillPlayer playerdest = FindPlayer(dest);
        if (null == playersource)
        {
            tips = string.Format("是否对{0}的{1}使用【静心诀】？", playerdest.heroBase.name, trick_card.name);
            entips = string.Format("Do you want to use Meditation formula to magical card {1} from {0}?", playerdest.heroBase.name, trick_card.name);
        }
        else
        {
            tips = string.Format("{0}对{1}使用了【{2}】，是否使用【静心诀】？", playersource.heroBase.name, playerdest.heroBase.name, trick_card.name);
            entips = string.Format("{0} used magical card {2} to {1}, Do you want to use Meditation formula?", playersource.heroBase.name, playerdest.heroBase.name, trick_card.name);
        }
        SpeakTips();
        SetStatus(CardKillTable.Status.RespondingUse);

        AudioManager.GetInstance.PlayAudio("Sound/CardKill/myturn", AudioManager.AudioType.twonormal);
    }


    /// <summary>
    /// int0 holds [count, minimum, refusable, equipment allowed]; note that this order differs from
    /// askForExchange. With no prompt, the text states the count and, when the minimum is lower,
    /// the minimum as well: count 3 and minimum 1 read "discard 3 ..., 1 cards are required at
    /// least".
    /// </summary>
    public void AskForDiscard(dreamland.CkCommand req)
    {
        tableInfo.discard_num = req.int0[0];
        tableInfo.min_num = req.int0[1];
        tableInfo.isDiscardActionRefusable = (req.int0[2] != 0);
        tableInfo.canDiscardEquip = (req.int0[3] != 0);
        string discardPrompt = req.str0[0];
        string pattern = req.str0[1];
        if (string.IsNullOrWhiteSpace(pattern))
        {
            pattern = ".";
        }
        tableInfo.cardDiscardPattern = pattern;


        if (string.IsNullOrWhiteSpace(discardPrompt))
        {
            if (tableInfo.canDiscardEquip)
            {
                tips = "请弃置" + tableInfo.discard_num.ToString() + "张手牌或装备牌";
                entips = "Please discard " + tableInfo.discard_num.ToString() + " hand cards or equipment cards";
            }
            else
            {
                tips = "请弃置" + tableInfo.discard_num.ToString() + "张手牌";
                entips = "Please discard " + tableInfo.discard_num.ToString() + " hand cards";
            }

            if (tableInfo.min_num < tableInfo.discard_num)
            {
                tips += "，至少需要弃置" + tableInfo.min_num.ToString() + "张";
                entips += ", " + tableInfo.min_num.ToString() + " cards are required at least";
            }

            SpeakTips();
        }
        else
        {
            List<string> texts = discardPrompt.Split(':').ToList();
            if (texts.Count < 4)
            {
                while (texts.Count < 3)
                {
                    texts.Add("");
                }
                texts.Add(tableInfo.discard_num.ToString());
            }
            SetPromptList(texts.ToArray(), true);
        }

        // Unlike askForExchange, the status is set last, so the fields above are set before
        // SetStatus resets selections.
        SetStatus(CardKillTable.Status.Discarding);
    }




    /// <summary>
    /// Every game reply goes through here. It first removes the client-side peach block set by
    /// AskForSinglePeach, and clears the response pattern while in any Responding status so that a
    /// stale pattern does not reach the next request. It then stamps the room owner id.
    /// </summary>
    public void SendCmd(dreamland.CkCommand cmd)
    {
        if (tableInfo.myInfo.HasFlag("Client_PreventPeach"))
        {
            tableInfo.myInfo.SetFlag("-Client_PreventPeach");
            tableInfo.RemoveCardLimitation("use", "Peach$0");
        }

        if ((tableInfo.status & CardKillTable.Status.ClientStatusBasicMask) == CardKillTable.Status.Responding)
            tableInfo.currentCardUsePattern = string.Empty;

        cmd.id_room_master = masterId;
        Assets.Scripts.Framework.Event.CardKillEvent.replyToServer(cmd);

    }
    /// <summary>
    /// Stamps the owner id like SendCmd, but skips its cleanup, so it is meant for requests rather
    /// than replies to a prompt.
    /// </summary>
    public void requestServer(dreamland.CkCommand cmd)
    {
        cmd.id_room_master = masterId;
        Assets.Scripts.Framework.Event.CardKillEvent.requestServer(cmd);
    }
    /// <summary>
    /// Created on the first robot request; later requests within 3 seconds of the last accepted one
    /// are refused.
    /// </summary>
    System.Diagnostics.Stopwatch swAddRobot;
    /// <summary>
    /// Only the room owner acts. If any robot is present, a kick command is sent; otherwise a robot
    /// is requested while free seats remain. playerList excludes me, so with seatNum 4 and two
    /// others, 2 &lt; 3 allows one more request.
    /// </summary>
    void AddRobot()
    {
        if (null == swAddRobot)
        {
            swAddRobot = new System.Diagnostics.Stopwatch();
            swAddRobot.Start();
        }
        else if (3.0 > swAddRobot.Elapsed.TotalSeconds)
        {
            GlobalBehaviour.GetInstance.PlayTts("请求频繁，请稍后再试", "Request frequent, try again later");
            return;
        }
        swAddRobot.Restart();
        if (tableInfo.myInfo.id == masterId)
        {
            bool found = false;
            foreach (var c in tableInfo.playerList)
            {
                if (c.state == "robot")
                {
                    found = true;
                    break;
                }
            }
            if (found)
            {
                CardKillClientCmd.stOp stCmd = new CardKillClientCmd.stOp();
                stCmd.type = (int)CardKillClientCmd.CommandType.CommandKickOutRobot;


                NetClient.ClientSendCommand(stCmd);
            }
            else if (tableInfo.playerList.Count < (seatNum - 1))
            {
                CkCommand cmd = new CkCommand();
                cmd.command_type = 84;
                cmd.int0.Add(1);//机器人类型
                requestServer(cmd);
            }
        }
    }


    /// <summary>
    /// 0–2 counts countdown expiries. 255 marks that the trust command has been sent and stays
    /// until Space resets it. Enter and Backspace reset smaller values to 0.
    /// </summary>
    byte timeoutCount = 0;
    /// <summary>
    /// The unauto path runs only when Space is pressed after the trust command has gone out. It
    /// sends the trust command again if the state is "trust", and then restarts the expiry count.
    /// </summary>
    void SpeakTips(bool unauto = false)
    {
        GlobalBehaviour.GetInstance.PlayTts(tips, entips);

        if (unauto && timeoutCount == 255)
        {
            if (tableInfo.myInfo.getState() == "trust")
            {
                sendCmdTrust();
            }
            timeoutCount = 0;
        }
    }

    /// <summary>
    /// Speaks the draw pile, discard pile and shuffle counters kept by UpdatePile, LoseCards,
    /// GetCards and TakeAG.
    /// </summary>
    void SpeakPileCount()
    {
        GlobalBehaviour.GetInstance.PlayTts(string.Format("摸牌堆{0}，弃牌堆{1}，洗牌次数{2}", tableInfo.drawPileCount, tableInfo.discardPileCount, tableInfo.shuffleTimes),
            string.Format("Draw cards count: {0}, discard cards count: {1}, shuffle times: {2}", tableInfo.drawPileCount, tableInfo.discardPileCount, tableInfo.shuffleTimes));
    }


    /// <summary>
    /// Index 0 is the newest line, so moving left goes toward newer messages. isMost jumps to index
    /// 0. A stale cursor is clamped first: with 3 lines and a cursor of 5, it becomes 2 and then 1.
    /// Passing the start plays the edge sound and stays at 0.
    /// </summary>
    void OnLeftChat(bool isMost)
    {
        lastIsInChat = true;
        if (0 == chatList.Count)
        {
            curListIndexChat = 0;
            AudioManager.GetInstance.PlayAudio("Sound/System/edge", AudioManager.AudioType.twonormal);
            return;
        }
        if (curListIndexChat > chatList.Count - 1)
        {
            curListIndexChat = chatList.Count - 1;
        }
        if (isMost && curListIndexChat > 0)
        {
            curListIndexChat = 0;
        }
        else
        {
            curListIndexChat--;
        }
        if (curListIndexChat == -1)
        {
            curListIndexChat = 0;
            AudioManager.GetInstance.PlayAudio("Sound/System/edge", AudioManager.AudioType.twonormal);
        }
        GlobalBehaviour.GetInstance.PlayTts(chatList[curListIndexChat].msg);
    }
    /// <summary>
    /// Moves toward older messages; isMost jumps to the oldest. Going past the end plays the edge
    /// sound and stays on the last line.
    /// </summary>
    void OnRightChat(bool isMost)
    {
        lastIsInChat = true;
        if (0 == chatList.Count)
        {
            curListIndexChat = 0;
            AudioManager.GetInstance.PlayAudio("Sound/System/edge", AudioManager.AudioType.twonormal);
            return;
        }
        if (curListIndexChat > chatList.Count - 1)
        {
            curListIndexChat = chatList.Count - 1;
        }
        if (isMost && curListIndexChat < chatList.Count - 1)
        {
            curListIndexChat = chatList.Count - 1;
        }
        else
        {
            curListIndexChat++;
        }
        if (curListIndexChat == chatList.Count)
        {
            curListIndexChat = chatList.Count - 1;
            AudioManager.GetInstance.PlayAudio("Sound/System/edge", AudioManager.AudioType.twonormal);
        }
        GlobalBehaviour.GetInstance.PlayTts(chatList[curListIndexChat].msg);
    }

    /// <summary>
    /// Same stepping as OnLeftChat, over logList, where index 0 is also the newest entry.
    /// </summary>
    void OnLeftLog(bool isMost)
    {
        lastIsInChat = false;
        if (0 == logList.Count)
        {
            curListIndexLog = 0;
            AudioManager.GetInstance.PlayAudio("Sound/System/edge", AudioManager.AudioType.twonormal);
            return;
        }
        if (curListIndexLog > logList.Count - 1)
        {
            curListIndexLog = logList.Count - 1;
        }
        if (isMost && curListIndexLog > 0)
        {
            curListIndexLog = 0;
        }
        else
        {
            curListIndexLog--;
        }
        if (curListIndexLog == -1)
        {
            curListIndexLog = 0;
            AudioManager.GetInstance.PlayAudio("Sound/System/edge", AudioManager.AudioType.twonormal);
        }
        GlobalBehaviour.GetInstance.PlayTts(logList[curListIndexLog]);
    }

    /// <summary>
    /// Same stepping as OnRightChat over logList.
    /// </summary>
    void OnRightLog(bool isMost)
    {
        lastIsInChat = false;
        if (0 == logList.Count)
        {
            curListIndexLog = 0;
            AudioManager.GetInstance.PlayAudio("Sound/System/edge", AudioManager.AudioType.twonormal);
            return;
        }
        if (curListIndexLog > logList.Count - 1)
        {
            curListIndexLog = logList.Count - 1;
        }
        if (isMost && curListIndexLog < logList.Count - 1)
        {
            curListIndexLog = logList.Count - 1;
        }
        else
        {
            curListIndexLog++;
        }
        if (curListIndexLog == logList.Count)
        {
            curListIndexLog = logList.Count - 1;
            AudioManager.GetInstance.PlayAudio("Sound/System/edge", AudioManager.AudioType.twonormal);
        }
        GlobalBehaviour.GetInstance.PlayTts(logList[curListIndexLog]);
    }

    /// <summary>
    /// A parameterless wrapper that PressHold can repeat while the key is held.
    /// </summary>
    void OnLeftInHandCard()
    {
        OnLeft(false, (int)ListType.HandCard);
    }


    // isMost 是否直接到首尾，listType 操作的对象
    void OnLeft(bool isMost, int listType)
    {
        if ((int)ListType.Chat != listType)
        {
            lastIsInChat = false;
        }
        if ((int)ListType.HandCard == listType)
        {
            if (0 == tableInfo.myInfo.handcardList.Count)
            {
                curListIndexHand = 0;
                AudioManager.GetInstance.PlayAudio("Sound/System/edge", AudioManager.AudioType.twonormal);
                return;
            }
            if (curListIndexHand > tableInfo.myInfo.handcardList.Count - 1)
            {
                curListIndexHand = tableInfo.myInfo.handcardList.Count - 1;
            }
            if (isMost && curListIndexHand > 0)
            {
                curListIndexHand = 0;
            }
            else
            {
                curListIndexHand--;
            }
            if (curListIndexHand == -1)
            {
                curListIndexHand = 0;
                AudioManager.GetInstance.PlayAudio("Sound/System/edge", AudioManager.AudioType.twonormal);
            }
            tableInfo.myInfo.handcardList[curListIndexHand].Speak(tableInfo, false, true);
        }
        else if ((int)ListType.EquipCard == listType)
        {
            if (isMost && curListIndexEquip > 0)
            {
                curListIndexEquip = 0;
            }
            else
            {
                curListIndexEquip--;
            }
            if (curListIndexEquip == -1)
            {
                curListIndexEquip = 0;
                AudioManager.GetInstance.PlayAudio("Sound/System/edge", AudioManager.AudioType.twonormal);
            }
            if (null != tableInfo.myInfo.equipentcardArray[curListIndexEquip])
            {
                tableInfo.myInfo.equipentcardArray[curListIndexEquip].Speak(tableInfo, true, true);
            }
            else
            {
                GlobalBehaviour.GetInstance.PlayTts(equipNames[curListIndexEquip] + "空", equipEnNames[curListIndexEquip] + " is empty");
            }
        }
        else if ((int)ListType.JudgeCard == listType)
        {
            if (0 == tableInfo.myInfo.judgecardList.Count)
            {
                curListIndexJudge = 0;
                AudioManager.GetInstance.PlayAudio("Sound/System/edge", AudioManager.AudioType.twonormal);
                return;
            }
            if (isMost && curListIndexJudge > 0)
            {
                curListIndexJudge = 0;
            }
            else
            {
                curListIndexJudge--;
            }
            if (curListIndexJudge == -1)
            {
                curListIndexJudge = 0;
                AudioManager.GetInstance.PlayAudio("Sound/System/edge", AudioManager.AudioType.twonormal);
            }
            if (tableInfo.myInfo.judgecardList.Count > 0)
            {
                tableInfo.myInfo.judgecardList[curListIndexJudge].Speak(tableInfo, false, false);
            }
            else
            {
                GlobalBehaviour.GetInstance.PlayTts("空", "Empty");
            }
        }
        else if ((int)ListType.Skill == listType)
        {
            if (0 == tableInfo.myInfo.skillList.Count)
            {
                curListIndexSkill = 0;
                AudioManager.GetInstance.PlayAudio("Sound/System/edge", AudioManager.AudioType.twonormal);
                return;
            }
            if (isMost && curListIndexSkill > 0)
            {
                curListIndexSkill = 0;
            }
            else
            {
                curListIndexSkill--;
            }
            if (curListIndexSkill == -1)
            {
                curListIndexSkill = 0;
                AudioManager.GetInstance.PlayAudio("Sound/System/edge", AudioManager.AudioType.twonormal);
            }
            tableInfo.myInfo.skillList[curListIndexSkill].Speak(tableInfo, tableInfo.myInfo);
        }
        else if ((int)ListType.Chat == listType)
        {
            OnLeftChat(isMost);
        }
    }



    void OnRightInHandCard()
    {
        OnRight(false, (int)ListType.HandCard);
    }

    /// <summary>
    /// The mirror of OnLeft. The equipment branch stops at the last of the fixed slots, and the
    /// hand, judge and skill branches at their current counts.
    /// </summary>
    void OnRight(bool isMost, int listType)
    {
        if ((int)ListType.Chat != listType)
        {
            lastIsInChat = false;
        }
        if ((int)ListType.HandCard == listType)
        {
            if (0 == tableInfo.myInfo.handcardList.Count)
            {
                curListIndexHand = 0;
                AudioManager.GetInstance.PlayAudio("Sound/System/edge", AudioManager.AudioType.twonormal);
                return;
            }
            if (curListIndexHand > tableInfo.myInfo.handcardList.Count - 1)
            {
                curListIndexHand = tableInfo.myInfo.handcardList.Count - 1;
            }
            if (isMost && curListIndexHand < tableInfo.myInfo.handcardList.Count - 1)
            {
                curListIndexHand = tableInfo.myInfo.handcardList.Count - 1;
            }
            else
            {
                curListIndexHand++;
            }
            if (curListIndexHand == tableInfo.myInfo.handcardList.Count)
            {
                curListIndexHand = tableInfo.myInfo.handcardList.Count - 1;
                AudioManager.GetInstance.PlayAudio("Sound/System/edge", AudioManager.AudioType.twonormal);
            }
            tableInfo.myInfo.handcardList[curListIndexHand].Speak(tableInfo, false, true);
        }
        else if ((int)ListType.EquipCard == listType)
        {
            if (isMost && curListIndexEquip < tableInfo.myInfo.equipentcardArray.Length - 1)
            {
                curListIndexEquip = tableInfo.myInfo.equipentcardArray.Length - 1;
            }
            else
            {
                curListIndexEquip++;
            }
            if (curListIndexEquip > tableInfo.myInfo.equipentcardArray.Length - 1)
            {
                curListIndexEquip = tableInfo.myInfo.equipentcardArray.Length - 1;
                AudioManager.GetInstance.PlayAudio("Sound/System/edge", AudioManager.AudioType.twonormal);
            }
            if (null != tableInfo.myInfo.equipentcardArray[curListIndexEquip])
            {
                tableInfo.myInfo.equipentcardArray[curListIndexEquip].Speak(tableInfo, true, true);
            }
            else
            {
                GlobalBehaviour.GetInstance.PlayTts(equipNames[curListIndexEquip] + "空", equipEnNames[curListIndexEquip] + " is empty");
            }
        }
        else if ((int)ListType.JudgeCard == listType)
        {
            if (0 == tableInfo.myInfo.judgecardList.Count)
            {
                curListIndexJudge = 0;
                AudioManager.GetInstance.PlayAudio("Sound/System/edge", AudioManager.AudioType.twonormal);
                return;
            }
            if (isMost && curListIndexJudge < tableInfo.myInfo.judgecardList.Count - 1)
            {
                curListIndexJudge = tableInfo.myInfo.judgecardList.Count - 1;
            }
            else
            {
                curListIndexJudge++;
            }
            if (curListIndexJudge > tableInfo.myInfo.judgecardList.Count - 1)
            {
                curListIndexJudge = tableInfo.myInfo.judgecardList.Count - 1;
                AudioManager.GetInstance.PlayAudio("Sound/System/edge", AudioManager.AudioType.twonormal);
            }
            if (curListIndexJudge > tableInfo.myInfo.judgecardList.Count - 1)
            {
                curListIndexJudge = tableInfo.myInfo.judgecardList.Count - 1;
            }
            tableInfo.myInfo.judgecardList[curListIndexJudge].Speak(tableInfo, false, false);
        }
        else if ((int)ListType.Skill == listType)
        {
            if (0 == tableInfo.myInfo.skillList.Count)
            {
                curListIndexSkill = 0;
                AudioManager.GetInstance.PlayAudio("Sound/System/edge", AudioManager.AudioType.twonormal);
                return;
            }
            if (isMost && curListIndexSkill < tableInfo.myInfo.skillList.Count - 1)
            {
                curListIndexSkill = tableInfo.myInfo.skillList.Count - 1;
            }
            else
            {
                curListIndexSkill++;
            }
            if (curListIndexSkill > tableInfo.myInfo.skillList.Count - 1)
            {
                curListIndexSkill = tableInfo.myInfo.skillList.Count - 1;
                AudioManager.GetInstance.PlayAudio("Sound/System/edge", AudioManager.AudioType.twonormal);
            }
            if (curListIndexSkill > tableInfo.myInfo.skillList.Count - 1)
            {
                curListIndexSkill = tableInfo.myInfo.skillList.Count - 1;
            }
            tableInfo.myInfo.skillList[curListIndexSkill].Speak(tableInfo, tableInfo.myInfo);
        }
        else if ((int)ListType.Chat == listType)
        {
            OnRightChat(isMost);
        }
    }


    /// <summary>
    /// Selecting a card that is already selected removes it. An unavailable card is refused with a
    /// spoken message. Without a view-as skill, Playing and Responding keep one card at a time, so
    /// a new pick replaces the old one and its targets. With a view-as skill, cards accumulate and
    /// are mirrored into the skill card's subcards.
    /// </summary>
    void SelectCard(CardKillCard card, bool isEquipment)
    {
        if (tableInfo.selectedCardList.Contains(card))
        {
            tableInfo.selectedCardList.Remove(card);
            GlobalBehaviour.GetInstance.PlayTts("取消选择", "Not selected");
        }
        else
        {
            if (card.IsAvailable(tableInfo, isEquipment))
            {
                if (tableInfo.viewAsSkill == null)
                {
                    if (tableInfo.status == CardKillTable.Status.Playing || (tableInfo.status & CardKillTable.Status.ClientStatusBasicMask) == CardKillTable.Status.Responding)
                    {
                        tableInfo.selectedCardList.Clear();
                        tableInfo.selectedPlayerList.Clear();
                    }
                }

                tableInfo.selectedCardList.Add(card);

                if (tableInfo.viewAsSkill != null)
                {
                    tableInfo.viewAsSkill.card.subcards.Clear();
                    tableInfo.viewAsSkill.card.subcards.AddRange(tableInfo.selectedCardList);
                }

                GlobalBehaviour.GetInstance.PlayTts("已选择", "Selected");
            }
            else
            {
                GlobalBehaviour.GetInstance.PlayTts("不可选择", "Not selectable");
            }
        }
    }

    /// <summary>
    /// Toggles the card or skill under the current cursor; the judge list cannot be selected. The
    /// chat-translate path runs only for non-keyboard callers, because the keyboard always passes
    /// true.
    /// </summary>
    void OnUp(int listType, bool isKeyBoard = true)
    {
        if (lastIsInChat && !isKeyBoard)
        {
            if (chatList.Count > 0 && curListIndexChat >= 0 && curListIndexChat < chatList.Count)
            {
                Translate(chatList[curListIndexChat]);
            }
            return;
        }
        if ((int)ListType.HandCard == listType)
        {
            if (0 == tableInfo.myInfo.handcardList.Count)
            {
                return;
            }
            if (curListIndexHand > tableInfo.myInfo.handcardList.Count - 1)
            {
                curListIndexHand = tableInfo.myInfo.handcardList.Count - 1;
            }

            CardKillCard card = tableInfo.myInfo.handcardList[curListIndexHand];
            SelectCard(card, false);
        }
        else if ((int)ListType.EquipCard == listType)
        {
            if (curListIndexEquip > tableInfo.myInfo.equipentcardArray.Length - 1)
            {
                curListIndexEquip = tableInfo.myInfo.equipentcardArray.Length - 1;
            }

            CardKillCard card = tableInfo.myInfo.equipentcardArray[curListIndexEquip];
            if (null != card)
            {
                SelectCard(card, true);
            }
            else
            {
                GlobalBehaviour.GetInstance.PlayTts(equipNames[curListIndexEquip] + "空", equipEnNames[curListIndexEquip] + " is empty");
            }
        }
        else if ((int)ListType.Skill == listType)
        {
            if (0 == tableInfo.myInfo.skillList.Count)
            {
                return;
            }
            if (curListIndexSkill > tableInfo.myInfo.skillList.Count - 1)
            {
                curListIndexSkill = tableInfo.myInfo.skillList.Count - 1;
            }

            tableInfo.myInfo.skillList[curListIndexSkill].SwitchSelect(tableInfo);
        }
    }

    /// <summary>
    /// Confirms the current prompt by sending a reply that matches tableInfo.status. Input that is
    /// incomplete for that status returns without sending. A successful send goes back to NotActive
    /// with a confirm sound. After chat browsing, the keyboard Enter translates the current chat
    /// line instead of confirming.
    /// </summary>
    private void OnEnter(bool isKeyBoard = true)
    {
        if (lastIsInChat & isKeyBoard)
        {
            if (chatList.Count > 0)
            {
                if (curListIndexChat >= 0 && curListIndexChat < chatList.Count)
                {
                    Translate(chatList[curListIndexChat]);
                }
            }
            return;
        }
        // A sentinel value of 255 survives Enter; only Space clears it.
        if (timeoutCount != 255)
        {
            timeoutCount = 0;
        }
        switch (tableInfo.status)
        {
            // Responding has no body of its own and falls through to the shared use reply.
            case CardKillTable.Status.Responding:

            case CardKillTable.Status.Playing:
            case CardKillTable.Status.RespondingUse:
            case CardKillTable.Status.RespondingForDiscard:
            case CardKillTable.Status.RespondingNonTrigger:
                {
                    CkCommand cmd = new CkCommand();
                    cmd.command_type = (int)CardKillClientCmd.CommandType.CommandResponseUse;
                    // A view-as skill reply needs at least cardCountMin selected cards. Outside
                    // plain Responding, it also needs the minimum number of targets. The skill
                    // card is then serialized with the current selection as subcards, and the
                    // active view-as skill is dropped.
                    if (tableInfo.viewAsSkill != null)
                    {
                        if (tableInfo.selectedCardList.Count < tableInfo.viewAsSkill.cardCountMin)
                        {
                            return;
                        }
                        if (tableInfo.status != CardKillTable.Status.Responding)
                        {
                            if(tableInfo.selectedPlayerList.Count<tableInfo.viewAsSkill.card.targetCountMin)
                            {
                                return;
                            }
                        }

                        tableInfo.viewAsSkill.card.subcards.Clear();
                        tableInfo.viewAsSkill.card.subcards.AddRange(tableInfo.selectedCardList);
                        cmd.str0.Add(tableInfo.viewAsSkill.card.ToString(false));
                       
                        tableInfo.viewAsSkill = null;
                    }
                    else
                    {
                        // A plain reply needs exactly one selected card; in Playing, it also needs
                        // that card's minimum number of targets.
                        if (tableInfo.selectedCardList.Count != 1)
                        {
                            return;
                        }
                        if (tableInfo.status == CardKillTable.Status.Playing)
                        {
                            if (tableInfo.selectedPlayerList.Count < tableInfo.selectedCardList[0].targetCountMin)
                            {
                                return;
                            }
                        }
                        cmd.str0.Add(tableInfo.selectedCardList[0].ToString(false));
                        if (tableInfo.status == CardKillTable.Status.RespondingUse && tableInfo.selectedCardList[0].IsKindOf("slash")
                            && Self.HasFlag("slashTargetFix"))
                        {
                            foreach (var player in tableInfo.playerList)
                            {
                                if (player.HasFlag("SlashAssignee"))
                                {
                                    cmd.int0.Add(player.id);
                                }
                            }
                        }
                    }
                    foreach (var target in tableInfo.selectedPlayerList)
                    {
                        cmd.int0.Add(target.id);
                    }
                    SendCmd(cmd);
                }
                break;
            case CardKillTable.Status.Discarding:
            case CardKillTable.Status.Exchanging:
                // Only the minimum is checked; command 7 carries the ids of all selected cards.
                if (tableInfo.selectedCardList.Count < tableInfo.min_num)
                {
                    return;
                }
                else
                {
                    CkCommand cmd = new CkCommand();
                    cmd.command_type = 7;
                    foreach (CardKillCard card in tableInfo.selectedCardList)
                    {
                        cmd.int0.Add(card.id);
                    }
                    SendCmd(cmd);
                    break;
                }
            case CardKillTable.Status.AskForSkillInvoke:
                {
                    CkCommand cmd = new CkCommand();
                    // The surrender vote and the normal skill invoke both send a 1, meaning yes.
                    if (Client_skill_name == "surrender")
                    {
                        cmd.command_type = 33;
                    }
                    else
                    {
                        cmd.command_type = (int)CardKillClientCmd.CommandType.CommandResponseSkillInvoke;//发动技能
                    }
                    cmd.int0.Add(1);

                    SendCmd(cmd);
                }
                break;
            case CardKillTable.Status.AskForPlayerChoose:
                // Only the first selected player is sent.
                if (tableInfo.selectedPlayerList.Count < 1)
                {
                    return;
                }
                {
                    CkCommand cmd = new CkCommand();
                    cmd.command_type = 16;
                    if (tableInfo.selectedPlayerList.Count > 0)
                    {
                        cmd.int0.Add(tableInfo.selectedPlayerList[0].id);
                    }
                    SendCmd(cmd);
                }
                break;
            case CardKillTable.Status.AskForShowOrPindian:
                if (tableInfo.selectedCardList.Count < 1)
                {
                    return;
                }
                {
                    CkCommand cmd = new CkCommand();
                    cmd.command_type = (int)CardKillClientCmd.CommandType.CommandResponseUse;
                    cmd.str0.Add(tableInfo.selectedCardList[0].id.ToString());
                   
                    SendCmd(cmd);
                }
                break;
            case CardKillTable.Status.AskForYiji://遗计
                CkCommand cmd0 = new CkCommand() { command_type = (int)CardKillClientCmd.CommandType.CommandResponseYiji };
                // All selected cards go to the first selected player; both lists must be
                // non-empty.
                if (tableInfo.selectedCardList.Count >= 1 && tableInfo.selectedPlayerList.Count >= 1)
                {
                    foreach (CardKillCard card in tableInfo.selectedCardList)
                    {
                        cmd0.int0.Add(card.id);
                    }
                    cmd0.int1.Add(tableInfo.selectedPlayerList[0].id);
                    SendCmd(cmd0);
                }
                else
                {
                    return;
                }
                break;
            case CardKillTable.Status.LuckCardWaitComplete:
                // The item count is checked before every redraw. With cards left, each redraw
                // below 5 returns early and stays in LuckCardWaitComplete for another choice. The
                // fifth redraw schedules a give-up one second later and leaves the prompt. Without
                // cards, the give-up is sent at once.
                uint num = GlobalData.GetInstance.GetItemNum(6171, false);
                // 检查转运卡数量
                if (num > 0)
                {
                    NetClient.ClientSendCommand(new MapDataClientCmd.stSetTiliDataClientCmd { type = 99 });
                    luckCardTimes++;
                    if (luckCardTimes >= 5)
                    {
                        StartCoroutine(WaitForGiveUpLuckCard());
                    }
                    else
                    {
                        AudioManager.GetInstance.PlayAudio("Sound/CardKill/enter", AudioManager.AudioType.twonormal);
                        return;
                    }
                }
                else
                {
                    CkCommand cmdL = new CkCommand() { command_type = (int)CardKillClientCmd.CommandType.CommandGiveupLuckCard };
                    SendCmd(cmdL);
                    GlobalBehaviour.GetInstance.PlayTts("你没有转运卡", "You don't have Lucky card");
                }
                break;
            default:
                UnityEngine.Debug.LogWarning("没处理的:" + tableInfo.status);
                return;
        }
        SetStatus(CardKillTable.Status.NotActive);

        AudioManager.GetInstance.PlayAudio("Sound/CardKill/enter", AudioManager.AudioType.twonormal);
    }

    
    /// <summary>
    /// The one-second wait separates the fifth redraw request from the give-up command.
    /// </summary>
    IEnumerator WaitForGiveUpLuckCard()
    {
        yield return new WaitForSeconds(1);
        CkCommand cmdL = new CkCommand() { command_type = (int)CardKillClientCmd.CommandType.CommandGiveupLuckCard };
        SendCmd(cmdL);
    }
    void OnCancel()
    {
        // Drops all card and player selections without changing the status or sending anything.
        tableInfo.ClearAllSelect();

        GlobalBehaviour.GetInstance.PlayTts("取消所有选择", "Cancel all selected");
    }

    /// <summary>
    /// Refuses the current prompt. Play and Responding states send an empty use, and a skill
    /// question sends a 0. Discarding, player choice and distribution can be refused only when
    /// isDiscardActionRefusable is set. Lucky-card waiting sends a give-up. Any other status, or a
    /// non-refusable request, returns without a sound or a status change.
    /// </summary>
    void OnGiveup()
    {
        if (timeoutCount != 255)
        {
            timeoutCount = 0;
        }
        CkCommand cmd = new CkCommand();
        if (tableInfo.status == CardKillTable.Status.Playing ||
            (tableInfo.status & CardKillTable.Status.ClientStatusBasicMask) == CardKillTable.Status.Responding)
        {
            cmd.command_type = (int)CardKillClientCmd.CommandType.CommandResponseUse;
            SendCmd(cmd);
        }
        else if (tableInfo.status == CardKillTable.Status.AskForSkillInvoke)
        {
            cmd.command_type = (int)CardKillClientCmd.CommandType.CommandResponseSkillInvoke;
            cmd.int0.Add(0);
            SendCmd(cmd);
        }
        else if (tableInfo.status == CardKillTable.Status.Discarding)
        {
            if (tableInfo.isDiscardActionRefusable)
            {
                cmd.command_type = 7;
                SendCmd(cmd);
            }
            else return;
        }
        else if (tableInfo.status == CardKillTable.Status.AskForPlayerChoose)
        {
            if (tableInfo.isDiscardActionRefusable)
            {
                cmd.command_type = 16;
                SendCmd(cmd);
            }
            else return;
        }
        else if (tableInfo.status == CardKillTable.Status.AskForYiji)
        {
            if (tableInfo.isDiscardActionRefusable)
            {
                cmd.command_type = (int)CardKillClientCmd.CommandType.CommandResponseYiji;
                SendCmd(cmd);
            }
            else return;
        }
        else if(tableInfo.status == CardKillTable.Status.LuckCardWaitComplete)
        {
            CkCommand cmdL = new CkCommand() { command_type = (int)CardKillClientCmd.CommandType.CommandGiveupLuckCard };
            SendCmd(cmdL);      
        }
        else
        {
            return;
        }
        SetStatus(CardKillTable.Status.NotActive);

        AudioManager.GetInstance.PlayAudio("Sound/CardKill/giveup", AudioManager.AudioType.twonormal);
    }


    /// <summary>
    /// After confirmation, the offline command is sent and the room closes; the closing runs
    /// Destroy, which clears the shared table.
    /// </summary>
    public void QuitGame()
    {
        UIBase.CreateMakeSure("你确定要中途离开游戏吗", "Are you sure to leave the game halfway", () =>
        {
            CardKillClientCmd.stOffline stCmd = new CardKillClientCmd.stOffline();
            NetClient.ClientSendCommand(stCmd);

            DestroySelf();
        }, false, null, false, 1);
    }
    protected override void UpdateAlways()
    {


        if (tableInfo.curFocusCountdown != null && tableInfo.curFocusPlayers != null
            && tableInfo.curFocusPlayers.Contains(tableInfo.myInfo.id) && CardKillTable.Status.NotActive != tableInfo.status)
        {
            if (Time.time - lastUpdateTimer >= 1)
            {
                lastUpdateTimer = Time.time;
                tableInfo.curFocusCountdown.current += 1000;

                // Integer division rounds toward zero, so the final second and the moment of
                // expiry both give 0.
                int dnum = (tableInfo.curFocusCountdown.max - tableInfo.curFocusCountdown.current) / 1000;
                Debug.Log("dnum=" + dnum + ",timeoutCount=" + timeoutCount);
                if (1 <= dnum && 5 >= dnum)
                {


                    AudioManager.GetInstance.PlayAudio("Voice/CardKill/Number/" + dnum, AudioManager.AudioType.twonormal);
                }
                else if (0 == dnum)
                {


                    // Each tick at 0 counts as an expiry. The third one sends the trust command,
                    // unless the state is already "trust", and sets the 255 sentinel so it is not
                    // sent again.
                    timeoutCount++;

                    Debug.Log("max" + tableInfo.curFocusCountdown.max + "current" + tableInfo.curFocusCountdown.current);

                    if (timeoutCount > 2)
                    {
                        if (tableInfo.myInfo.getState() != "trust")
                        {
                            sendCmdTrust();
                        }
                        timeoutCount = 255;
                    }

                }
            }
        }
    }

    /// <summary>
    /// Sent through notifyServer directly, so SendCmd's pattern and peach cleanup is skipped.
    /// </summary>
    void sendCmdTrust()
    {
        Assets.Scripts.Framework.Event.CardKillEvent.notifyServer(
            new dreamland.CkCommand()
            {
                command_type = (int)(CardKillClientCmd.CommandType.CommandTrust),
                id_room_master = masterId
            });
    }
    /// <summary>
    /// X is always me. Other keys map to a seat offset clockwise from my position, wrapping at
    /// seatNum. With 5 seats and my position 4, E has index 2, so 4 + 2 = 6 wraps to 1. A key that
    /// is not in the layout, or an empty seat, gives null.
    /// </summary>
    CardKillPlayer GetTargetPlayerByKeyCode(KeyCode key)
    {
        if (key == KeyCode.X)
        {
            return tableInfo.myInfo;
        }
        if (null == keyPosList)
        {
            keyPosList = new List<KeyCode>();
            keyPosList.Add(KeyCode.X);
            switch (seatNum)
            {
                case 2:
                    {
                        keyPosList.Add(KeyCode.W);
                        break;
                    }
                case 3:
                    {
                        keyPosList.Add(KeyCode.D);
                        keyPosList.Add(KeyCode.A);

                        break;
                    }
                case 4:
                    {
                        keyPosList.Add(KeyCode.D);
                        keyPosList.Add(KeyCode.W);
                        keyPosList.Add(KeyCode.A);
                        break;
                    }
                case 5:
                    {
                        keyPosList.Add(KeyCode.D);
                        keyPosList.Add(KeyCode.E);
                        keyPosList.Add(KeyCode.Q);
                        keyPosList.Add(KeyCode.A);
                        break;
                    }
                case 6:
                    {
                        keyPosList.Add(KeyCode.D);
                        keyPosList.Add(KeyCode.E);
                        keyPosList.Add(KeyCode.W);
                        keyPosList.Add(KeyCode.Q);
                        keyPosList.Add(KeyCode.A);
                        break;
                    }
                case 7:
                    {
                        keyPosList.Add(KeyCode.C);
                        keyPosList.Add(KeyCode.D);
                        keyPosList.Add(KeyCode.E);
                        keyPosList.Add(KeyCode.Q);
                        keyPosList.Add(KeyCode.A);
                        keyPosList.Add(KeyCode.Z);
                        break;
                    }
                case 8:
                    {
                        keyPosList.Add(KeyCode.C);
                        keyPosList.Add(KeyCode.D);
                        keyPosList.Add(KeyCode.E);
                        keyPosList.Add(KeyCode.W);
                        keyPosList.Add(KeyCode.Q);
                        keyPosList.Add(KeyCode.A);
                        keyPosList.Add(KeyCode.Z);
                        break;
                    }
                default:
                    break;
            }
        }


        int keyPlayIndex = keyPosList.IndexOf(key);
        if (keyPlayIndex < 0)
        {
            return null;
        }
        // Only one wrap is applied, which is enough because an offset is always below seatNum for
        // the listed layouts.
        int targetPos = tableInfo.myInfo.pos + keyPlayIndex;
        if (targetPos > seatNum)
        {
            targetPos -= seatNum;
        }
        return tableInfo.playerList.Find(x => x.pos == targetPos);
    }

    protected override void KeyBoardEvent()
    {
        // 优化一下，只有有按键或游戏手柄按下时才更新控件实例
        if (!KeyInput.anyKey && !JoystickInput.anyJoyDown)
        {
            return;
        }
        // Modifiers are checked in the order Ctrl, Shift, Alt, then none. Each frame handles at
        // most the first matching key in the chosen group.
        if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
        {
            if (Input.GetKeyDown(KeyCode.LeftArrow))
            {
                // Ctrl with an arrow jumps to either end of the hand. Ctrl with End/Home or
                // PageDown/PageUp jumps to either end of chat or the log.
                OnLeft(true, (int)ListType.HandCard);
                return;
            }
            if (Input.GetKeyDown(KeyCode.RightArrow))
            {
                OnRight(true, (int)ListType.HandCard);
                return;
            }
            if (Input.GetKeyDown(KeyCode.End))
            {
                OnLeftChat(true);
                return;
            }
            if (Input.GetKeyDown(KeyCode.Home))
            {
                OnRightChat(true);
                return;
            }
            if (Input.GetKeyDown(KeyCode.PageDown))
            {
                OnLeftLog(true);
                return;
            }
            if (Input.GetKeyDown(KeyCode.PageUp))
            {
                OnRightLog(true);
                return;
            }

            if (Input.GetKeyDown(KeyCode.Backspace))
            {
                // Ctrl+Backspace opens the CardKillCheat screen with this room.
                GlobalBehaviour.GetInstance.LoadUI<CardKillCheat>().SetData(this);
                return;
            }
        }
        else if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
        {
            if (Input.GetKeyDown(KeyCode.Tab))
            {
                // With Shift, Tab steps back through skills, the seat letters toggle target
                // selection, Backspace asks to quit, and 1–4 select equipment. A seat with no
                // player lets the frame end without feedback.
                OnLeft(false, (int)ListType.Skill);
                return;
            }
            else if (KeyInput.GetKeyDown(KeyCode.X))
            {
                tableInfo.myInfo.SwitchSelect(tableInfo);
                return;
            }
            else if (KeyInput.GetKeyDown(KeyCode.C))
            {
                CardKillPlayer target = GetTargetPlayerByKeyCode(KeyCode.C);
                if (null != target)
                {
                    target.SwitchSelect(tableInfo);
                    return;
                }
            }
            else if (KeyInput.GetKeyDown(KeyCode.D))
            {
                CardKillPlayer target = GetTargetPlayerByKeyCode(KeyCode.D);
                if (null != target)
                {
                    target.SwitchSelect(tableInfo);
                    return;
                }
            }
            else if (KeyInput.GetKeyDown(KeyCode.E))
            {
                CardKillPlayer target = GetTargetPlayerByKeyCode(KeyCode.E);
                if (null != target)
                {
                    target.SwitchSelect(tableInfo);
                    return;
                }
            }
            else if (KeyInput.GetKeyDown(KeyCode.W))
            {
                CardKillPlayer target = GetTargetPlayerByKeyCode(KeyCode.W);
                if (null != target)
                {
                    target.SwitchSelect(tableInfo);
                    return;
                }
            }
            else if (KeyInput.GetKeyDown(KeyCode.Q))
            {
                CardKillPlayer target = GetTargetPlayerByKeyCode(KeyCode.Q);
                if (null != target)
                {
                    target.SwitchSelect(tableInfo);
                    return;
                }
            }
            else if (KeyInput.GetKeyDown(KeyCode.A))
            {
                CardKillPlayer target = GetTargetPlayerByKeyCode(KeyCode.A);
                if (null != target)
                {
                    target.SwitchSelect(tableInfo);
                    return;
                }
            }
            else if (KeyInput.GetKeyDown(KeyCode.Z))
            {
                CardKillPlayer target = GetTargetPlayerByKeyCode(KeyCode.Z);
                if (null != target)
                {
                    target.SwitchSelect(tableInfo);
                    return;
                }
            }
            else if (Input.GetKeyDown(KeyCode.Backspace))
            {
                QuitGame();
                return;
            }
            else if (KeyInput.GetKeyDown(KeyCode.Alpha1))
            {
                if (null != tableInfo.myInfo.equipentcardArray[0])
                {
                    SelectCard(tableInfo.myInfo.equipentcardArray[0], true);
                }
                else
                {
                    GlobalBehaviour.GetInstance.PlayTts("武器空", "Weapon is empty");
                }
            }
            else if (KeyInput.GetKeyDown(KeyCode.Alpha2))
            {
                if (null != tableInfo.myInfo.equipentcardArray[1])
                {
                    SelectCard(tableInfo.myInfo.equipentcardArray[1], true);
                }
                else
                {
                    GlobalBehaviour.GetInstance.PlayTts("防具空", "Armor is empty");
                }
            }
            else if (KeyInput.GetKeyDown(KeyCode.Alpha3))
            {
                if (null != tableInfo.myInfo.equipentcardArray[2])
                {
                    SelectCard(tableInfo.myInfo.equipentcardArray[2], true);
                }
                else
                {
                    GlobalBehaviour.GetInstance.PlayTts("进攻坐骑空", "Offensive mount is empty");
                }
            }
            else if (KeyInput.GetKeyDown(KeyCode.Alpha4))
            {
                if (null != tableInfo.myInfo.equipentcardArray[3])
                {
                    SelectCard(tableInfo.myInfo.equipentcardArray[3], true);
                }
                else
                {
                    GlobalBehaviour.GetInstance.PlayTts("防御坐骑空", "Defensive mount is empty");
                }
            }
        }
        else if (Input.GetKey(KeyCode.LeftAlt) || Input.GetKey(KeyCode.RightAlt))
        {
            // alt + x c z a e d q w 查看指定位置的玩家信息
            if (KeyInput.GetKeyDown(KeyCode.X))
            {
                // With Alt, the seat letters open the detail view of the player in that seat.
                tableInfo.myInfo.ShowDetail();
                return;
            }
            else if (KeyInput.GetKeyDown(KeyCode.C))
            {
                CardKillPlayer target = GetTargetPlayerByKeyCode(KeyCode.C);
                if (null != target)
                {
                    target.ShowDetail();
                    return;
                }
            }
            else if (KeyInput.GetKeyDown(KeyCode.D))
            {
                CardKillPlayer target = GetTargetPlayerByKeyCode(KeyCode.D);
                if (null != target)
                {
                    target.ShowDetail();
                    return;
                }
            }
            else if (KeyInput.GetKeyDown(KeyCode.E))
            {
                CardKillPlayer target = GetTargetPlayerByKeyCode(KeyCode.E);
                if (null != target)
                {
                    target.ShowDetail();
                    return;
                }
            }
            else if (KeyInput.GetKeyDown(KeyCode.W))
            {
                CardKillPlayer target = GetTargetPlayerByKeyCode(KeyCode.W);
                if (null != target)
                {
                    target.ShowDetail();
                    return;
                }
            }
            else if (KeyInput.GetKeyDown(KeyCode.Q))
            {
                CardKillPlayer target = GetTargetPlayerByKeyCode(KeyCode.Q);
                if (null != target)
                {
                    target.ShowDetail();
                    return;
                }
            }
            else if (KeyInput.GetKeyDown(KeyCode.A))
            {
                CardKillPlayer target = GetTargetPlayerByKeyCode(KeyCode.A);
                if (null != target)
                {
                    target.ShowDetail();
                    return;
                }
            }
            else if (KeyInput.GetKeyDown(KeyCode.Z))
            {
                CardKillPlayer target = GetTargetPlayerByKeyCode(KeyCode.Z);
                if (null != target)
                {
                    target.ShowDetail();
                    return;
                }
            }
        }
        else
        {
            if (Input.GetKeyDown(KeyCode.LeftArrow))
            {
                // Held arrows repeat through PressHold coroutines, so one press can step several
                // cards.
                StartCoroutine(UIBase.PressHold(KeyCode.LeftArrow, OnLeftInHandCard, false));
                return;
            }
            if (Input.GetKeyDown(KeyCode.RightArrow))
            {
                StartCoroutine(UIBase.PressHold(KeyCode.RightArrow, OnRightInHandCard, false));
                return;
            }
            if (Input.GetKeyDown(KeyCode.UpArrow))
            {
                OnUp((int)ListType.HandCard);
                return;
            }
            if (Input.GetKeyDown(KeyCode.DownArrow))
            {
                OnCancel();
                return;
            }
            if (Input.GetKeyDown(KeyCode.Return))
            {
                OnEnter();
                return;
            }
            if (Input.GetKeyDown(KeyCode.Backspace))
            {
                OnGiveup();
                return;
            }
            if (Input.GetKeyDown(KeyCode.Space))
            {
                // Space passes unauto, the only way the timeout sentinel is cleared.
                SpeakTips(true);
                return;
            }
            if (KeyInput.GetKeyDown(KeyCode.BackQuote))
            {
                OnUp((int)ListType.Skill);
                return;
            }
            else if (Input.GetKeyDown(KeyCode.Tab))
            {
                OnRight(false, (int)ListType.Skill);
                return;
            }
            else if (Input.GetKeyDown(KeyCode.F1))
            {
                SendChatMessage();
                return;
            }
            else if (Input.GetKeyDown(KeyCode.End))
            {
                OnLeftChat(false);
                return;
            }
            else if (Input.GetKeyDown(KeyCode.Home))
            {
                OnRightChat(false);
                return;
            }
            else if (Input.GetKeyDown(KeyCode.PageDown))
            {
                OnLeftLog(false);
                return;
            }
            else if (Input.GetKeyDown(KeyCode.PageUp))
            {
                OnRightLog(false);
                return;
            }
            else if (KeyInput.GetKeyDown(KeyCode.Alpha1))
            {
                if (null != tableInfo.myInfo.equipentcardArray[0])
                {
                    tableInfo.myInfo.equipentcardArray[0].Speak(tableInfo, true, true);
                }
                else
                {
                    GlobalBehaviour.GetInstance.PlayTts("武器空", "Weapon is empty");
                }
            }
            else if (KeyInput.GetKeyDown(KeyCode.Alpha2))
            {
                if (null != tableInfo.myInfo.equipentcardArray[1])
                {
                    tableInfo.myInfo.equipentcardArray[1].Speak(tableInfo, true, true);
                }
                else
                {
                    GlobalBehaviour.GetInstance.PlayTts("防具空", "Armor is empty");
                }
            }
            else if (KeyInput.GetKeyDown(KeyCode.Alpha3))
            {
                if (null != tableInfo.myInfo.equipentcardArray[2])
                {
                    tableInfo.myInfo.equipentcardArray[2].Speak(tableInfo, true, true);
                }
                else
                {
                    GlobalBehaviour.GetInstance.PlayTts("进攻坐骑空", "Offensive mount is empty");
                }
            }
            else if (KeyInput.GetKeyDown(KeyCode.Alpha4))
            {
                if (null != tableInfo.myInfo.equipentcardArray[3])
                {
                    tableInfo.myInfo.equipentcardArray[3].Speak(tableInfo, true, true);
                }
                else
                {
                    GlobalBehaviour.GetInstance.PlayTts("防御坐骑空", "Defensive mount is empty");
                }
            }
            else if (KeyInput.GetKeyDown(KeyCode.Alpha5))
            {
                if (tableInfo.myInfo.judgecardList.Count > 0)
                {
                    tableInfo.myInfo.judgecardList[0].Speak(tableInfo, false, false);
                }
            }
            else if (KeyInput.GetKeyDown(KeyCode.Alpha6))
            {
                if (tableInfo.myInfo.judgecardList.Count > 1)
                {
                    tableInfo.myInfo.judgecardList[1].Speak(tableInfo, false, false);
                }
            }
            else if (KeyInput.GetKeyDown(KeyCode.Alpha7))
            {
                if (tableInfo.myInfo.judgecardList.Count > 2)
                {
                    tableInfo.myInfo.judgecardList[2].Speak(tableInfo, false, false);
                }
            }
            else if (KeyInput.GetKeyDown(KeyCode.S))
            {
                SpeakPileCount();
            }
            else if (KeyInput.GetKeyDown(KeyCode.X))
            {
                // Plain seat letters speak that player's summary, using mode for mode-dependent
                // details.
                tableInfo.myInfo.SpeakInfo(tableInfo, mode);
            }
            else if (KeyInput.GetKeyDown(KeyCode.C))
            {
                CardKillPlayer target = GetTargetPlayerByKeyCode(KeyCode.C);
                if (null != target)
                {
                    target.SpeakInfo(tableInfo, mode);
                }
                else
                {
                    GlobalBehaviour.GetInstance.PlayTts("空", "Empty");
                }
            }
            else if (KeyInput.GetKeyDown(KeyCode.D))
            {
                CardKillPlayer target = GetTargetPlayerByKeyCode(KeyCode.D);
                if (null != target)
                {
                    target.SpeakInfo(tableInfo, mode);
                }
                else
                {
                    GlobalBehaviour.GetInstance.PlayTts("空", "Empty");
                }
            }
            else if (KeyInput.GetKeyDown(KeyCode.E))
            {
                CardKillPlayer target = GetTargetPlayerByKeyCode(KeyCode.E);
                if (null != target)
                {
                    target.SpeakInfo(tableInfo, mode);
                }
                else
                {
                    GlobalBehaviour.GetInstance.PlayTts("空", "Empty");
                }
            }
            else if (KeyInput.GetKeyDown(KeyCode.W))
            {
                CardKillPlayer target = GetTargetPlayerByKeyCode(KeyCode.W);
                if (null != target)
                {
                    target.SpeakInfo(tableInfo, mode);
                }
                else
                {
                    GlobalBehaviour.GetInstance.PlayTts("空", "Empty");
                }
            }
            else if (KeyInput.GetKeyDown(KeyCode.Q))
            {
                CardKillPlayer target = GetTargetPlayerByKeyCode(KeyCode.Q);
                if (null != target)
                {
                    target.SpeakInfo(tableInfo, mode);
                }
                else
                {
                    GlobalBehaviour.GetInstance.PlayTts("空", "Empty");
                }
            }
            else if (KeyInput.GetKeyDown(KeyCode.A))
            {
                CardKillPlayer target = GetTargetPlayerByKeyCode(KeyCode.A);
                if (null != target)
                {
                    target.SpeakInfo(tableInfo, mode);
                }
                else
                {
                    GlobalBehaviour.GetInstance.PlayTts("空", "Empty");
                }
            }
            else if (KeyInput.GetKeyDown(KeyCode.Z))
            {
                CardKillPlayer target = GetTargetPlayerByKeyCode(KeyCode.Z);
                if (null != target)
                {
                    target.SpeakInfo(tableInfo, mode);
                }
                else
                {
                    GlobalBehaviour.GetInstance.PlayTts("空", "Empty");
                }
            }
            else if (KeyInput.GetKeyDown(KeyCode.T))
            {
                // T adds or removes a robot, subject to the checks in AddRobot.
                AddRobot();
            }
        }
    }
    /// <summary>
    /// Sends -1 as the chosen card, the same reply the hidden-hand option in AskForCardChosen
    /// sends.
    /// </summary>
    void SendUnknownCardChosen()
    {
        CkCommand cmd = new CkCommand();
        cmd.command_type = (int)CardKillClientCmd.CommandType.CommandResponseCardChosen;
        cmd.int0.Add(-1);
        this.SendCmd(cmd);
    }
}
