/*
 * Keeps a static registry of the other players on the map, keyed by server temp ID, and gives each
 * one a GameObject, sounds and a spoken description. AddPlayer creates or refreshes an entry from
 * map data, and RemovePlayer destroys it. UpdatePlayerCamp decides whether a player counts as a
 * friend. The IsInField setter and UpdatePlayerCamp keep each in-field player in exactly one of
 * the friend or enemy lists, and in the matching pet-inclusive list. Each frame an instance runs
 * CheckDistance and PlayFootSteps, which share a static counter that caps how many players make
 * footstep or mount sound at once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PlayerController : CharacterBase
{
    #region 静态
    /// <summary>
    /// Keyed by dwUserTempID, which can change for the same person; AddPlayer finds a returning
    /// player by scanning for userid and then re-keys the entry.
    /// </summary>
    public static Dictionary<uint, PlayerController> playerDict = new Dictionary<uint, PlayerController>();
    /// <summary>
    /// Friendly players currently in field; each entry here is also added to showPlayerAndPetList,
    /// and RemoveAllPlayer asserts that pairing.
    /// </summary>
    public static List<PlayerController> showPlayerList = new List<PlayerController>();
    public static List<CharacterBase> showPlayerAndPetList = new List<CharacterBase>();
    /// <summary>
    /// Enemy counterpart of showPlayerList, kept paired with enemyPlayerAndPetList in the same way.
    /// </summary>
    public static List<CharacterBase> enemyPlayerList = new List<CharacterBase>();
    internal static List<CharacterBase> enemyPlayerAndPetList = new List<CharacterBase>();
    /// <summary>
    /// Removes only the player entries from the pet-inclusive lists before clearing, so any
    /// non-player entries there remain. Destroys every registered GameObject, skipping null or
    /// already destroyed ones, and then empties the registry.
    /// </summary>
    public static void RemoveAllPlayer()
    {
        foreach (var item in showPlayerList)
        {
            bool removed = showPlayerAndPetList.Remove(item);
            Debug.Assert(removed);
        }
        showPlayerList.Clear();
        foreach (var item in enemyPlayerList)
        {
            bool removed = enemyPlayerAndPetList.Remove(item);
            Debug.Assert(removed);
        }
        enemyPlayerList.Clear();
        foreach (var item in playerDict)
        {
            if (item.Value != null && item.Value.gameObject != null)
            {
                GameObject.Destroy(item.Value.gameObject);
            }
        }
        playerDict.Clear();
    }
    /// <summary>
    /// 添加移动中玩家
    /// </summary>
    /// <param name="pData">移动地图上的玩家</param>
    public static void AddPlayer(MapDataClientCmd.stMapUserMobileDataPos pData)
    {
        // The local role arrives in the same stream; it goes to RoleController only when x exceeds
        // 2.0 and never gets a PlayerController here.
        if (pData.dwUserID == GlobalData.GetInstance.RoleInfo.dwUserID)
        {
            if (pData.x > 2.0f)
                RoleController.UpdateRole(pData);
            return;
        }
        // A value of 0 means "not found", so an existing entry keyed by temp ID 0 would be treated
        // as new.
        uint oldUserTempID = 0;
        foreach (var item in playerDict)
        {
            if (item.Value != null && item.Value.userid == pData.dwUserID)
            {
                oldUserTempID = item.Key;
                break;
            }
        }
        if (oldUserTempID == 0)
        {
            // DontDestroyOnLoad keeps the object across scene loads, so it goes away only through
            // RemoveAllPlayer or RemovePlayer.
            GameObject playerGo = new GameObject(pData.username);
            GameObject.DontDestroyOnLoad(playerGo);
            playerGo.layer = 8;//Player
            playerGo.transform.SetPositionAndRotation(new Vector3(pData.x, pData.y, pData.z), Quaternion.Euler(0, pData.byDir, 0));
            // A height 2 capsule centred one unit up spans from the feet to two units above them.
            // It is a trigger, so it does not block movement physically.
            CapsuleCollider capsuleCollider = playerGo.AddComponent<CapsuleCollider>();
            capsuleCollider.isTrigger = true;
            capsuleCollider.center = Vector3.up;
            capsuleCollider.height = 2;
            // AddComponent runs Awake at once, so audiosource exists before isFriend is set below.
            // Start runs later and sets the pitch again.
            PlayerController newPlayer = playerGo.AddComponent<PlayerController>();

            newPlayer.id = pData.dwUserTempID;
            newPlayer.userid = pData.dwUserID;
            newPlayer.hp = pData.hp;
            newPlayer.maxhp = pData.maxhp;
            newPlayer.level = pData.level;
            newPlayer.zhuansheng = pData.zhuansheng;
            newPlayer.dataId = pData.dwBodyID;
            newPlayer.pkMode = pData.pkMode;
            newPlayer.campId = pData.campID;
            // Any positive goodness marks the player a villain; this feeds PKMODE_CAMP in
            // UpdatePlayerCamp and the spoken prefix.
            newPlayer.isVillain = pData.goodness > 0;
            newPlayer.vip = pData.vip;
            newPlayer.isInTeam = pData.isInTeam;
            newPlayer.unionID = pData.dwUnionID;
            if (pData.dwUnionID != 0)
            {
                GlobalData.GetInstance.RequestGuildName(pData.dwUnionID, pData.dwUserTempID);
            }
            if (pData.wdTitleID != 0)
            {
                // The high 16 bits give the table key and bits 8–15 give the sub key. For example,
                // 0x00030200 looks up (3, 2); the low byte is ignored.
                newPlayer.title = CTableManagerSys.GetTitle((ushort)(pData.wdTitleID >> 16), (byte)((pData.wdTitleID >> 8) & 0xff)).name;
            }
            else
            {
                newPlayer.title = "";
            }
            // The title text may hold a %s placeholder, which is replaced by the argument; with no
            // title the result stays empty.
            if (!string.IsNullOrEmpty(pData.titleArg))
            {
                newPlayer.title = newPlayer.title.Replace("%s", pData.titleArg);
            }
            newPlayer.horseId = pData.horseId;
            // Assigning through the indexer overwrites any entry already holding this temp ID
            // instead of throwing.
            PlayerController.playerDict[pData.dwUserTempID] = newPlayer;//添加新的角色
            // Camp must be resolved before CheckDistance so that, if the player enters the field,
            // the IsInField setter files it in the right list.
            PlayerController.UpdatePlayerCamp(newPlayer);
            newPlayer.CheckDistance();
            // If this player is in the local team, the team entry is given the transform to track
            // while it is nearby.
            GlobalData.TeamMember teamMember = GlobalData.GetInstance.GetTeamMember(newPlayer.userid);
            if (teamMember != null)
            {
                teamMember.SetNearTransform(playerGo.transform);
            }
            if (RoleController.GetInstance != null)
                RoleController.GetInstance.ReselectTarget(0, newPlayer);
        }
        else
        {
            // Refreshes the existing object and re-keys it from the old temp ID to the new one.
            // For example, with old 5 and new 9, key 5 is removed and 9 is added. Removing first
            // lets Add succeed when both IDs are equal.
            PlayerController findPlayer = playerDict[oldUserTempID];
            findPlayer.id = pData.dwUserTempID;
            findPlayer.SetPos(new Vector3(pData.x, pData.y, pData.z));
            findPlayer.name = pData.username;
            // SetHp is used instead of plain assignment so that death and respawn transitions play
            // their sounds and recompute camp.
            findPlayer.SetHp(pData.hp);
            findPlayer.maxhp = pData.maxhp;
            findPlayer.level = pData.level;
            findPlayer.dataId = pData.dwBodyID;
            findPlayer.pkMode = pData.pkMode;
            findPlayer.campId = pData.campID;
            findPlayer.isVillain = pData.goodness > 0;
            findPlayer.vip = pData.vip;
            findPlayer.isInTeam = pData.isInTeam;
            findPlayer.unionID = pData.dwUnionID;
            if (pData.dwUnionID != 0)
            {
                findPlayer.unionName = GlobalData.GetInstance.RequestGuildName(pData.dwUnionID, pData.dwUserTempID);
            }
            if (pData.wdTitleID != 0)
            {
                findPlayer.title = CTableManagerSys.GetTitle((ushort)(pData.wdTitleID >> 16), (byte)((pData.wdTitleID >> 8) & 0xff)).name;
            }
            else
            {
                findPlayer.title = "";
            }
            if (!string.IsNullOrEmpty(pData.titleArg))
            {
                findPlayer.title = findPlayer.title.Replace("%s", pData.titleArg);
            }
            findPlayer.horseId = pData.horseId;
            // The object may have been deactivated while it was off screen, so it is reactivated
            // before the camp and distance checks.
            findPlayer.gameObject.SetActive(true);
            PlayerController.UpdatePlayerCamp(findPlayer);
            findPlayer.CheckDistance();
            PlayerController.playerDict.Remove(oldUserTempID);
            PlayerController.playerDict.Add(pData.dwUserTempID, findPlayer);//添加新的角色
        }
    }
    /// <summary>
    /// Rules are checked in order. Teammates and dead players are friends. A different camp or the
    /// current duel target is an enemy. Same-camp players are friends while PK is forbidden.
    /// Otherwise the local PK mode decides. For example, in PKMODE_TONG a same-camp player with
    /// unionID 0 becomes an enemy.
    /// </summary>
    public static void UpdatePlayerCamp(PlayerController player)
    {
        if (player == null)
            return;
        if (GlobalData.GetInstance.GetTeamMember(player.userid) != null
            || player.hp == 0)
        {
            player.isFriend = true;
        }
        else if (player.campId != RoleController.GetInstance.campId || player.id == GlobalData.GetInstance.DuelTarget)
        {
            player.isFriend = false;
        }
        else if(GlobalData.GetInstance.ForbidPk)
        {
            player.isFriend = true;
        }
        else
        {
            switch ((UserMagicClientCmd.PKMODE)GlobalData.GetInstance.RoleInfo.pkmode)
            {
                case UserMagicClientCmd.PKMODE.PKMODE_ENTIRE:
                    player.isFriend = false;
                    break;
                case UserMagicClientCmd.PKMODE.PKMODE_TONG:
                    player.isFriend = player.unionID > 0 && (GlobalData.GetInstance.myUnion.unionID == player.unionID);
                    break;
                case UserMagicClientCmd.PKMODE.PKMODE_CAMP:
                    player.isFriend = !player.isVillain;
                    break;
                default:
                    player.isFriend = true;
                    break;
            }
        }
        // List membership changes only for in-field players; out-of-field players keep the new
        // isFriend value but sit in neither list until IsInField turns true.
        if (player.IsInField)
        {
            if (player.isFriend)
            {
                if (enemyPlayerList.Contains(player))
                {
                    enemyPlayerList.Remove(player);
                    enemyPlayerAndPetList.Remove(player);
                }
                if (!showPlayerList.Contains(player))
                {
                    showPlayerList.Add(player);
                    showPlayerAndPetList.Add(player);
                }
            }
            else
            {
                if (showPlayerList.Contains(player))
                {
                    showPlayerList.Remove(player);
                    showPlayerAndPetList.Remove(player);
                }
                if (!enemyPlayerList.Contains(player))
                {
                    enemyPlayerList.Add(player);
                    enemyPlayerAndPetList.Add(player);
                }
            }
        }
    }
    /// <summary>
    /// Re-evaluates every registered player, for example after the local PK mode, union or duel
    /// target changes.
    /// </summary>
    public static void UpdateAllPlayerCamp()
    {
        foreach (var item in PlayerController.playerDict.Values)
        {
            UpdatePlayerCamp(item);
        }
    }
    /// <summary>
    /// The local role's own temp ID is ignored. For others, the team link is detached, the player
    /// is taken out of whichever list holds it, the object is destroyed and any skill target on
    /// that ID is cleared. The key is dropped even when its value is null.
    /// </summary>
    public static void RemovePlayer(MapDataClientCmd.stRemoveUserMapScreenClientCmd pData)
    {
        if (pData.dwUserTempID == GlobalData.GetInstance.RoleInfo.dwUserTempID)
            return;
        if (PlayerController.playerDict.ContainsKey(pData.dwUserTempID))
        {
            PlayerController player = PlayerController.playerDict[pData.dwUserTempID];
            if (player != null)
            {
                GlobalData.TeamMember teamMember = GlobalData.GetInstance.GetTeamMember(player.userid);
                if (teamMember != null)
                {
                    teamMember.RemoveNearTransform();
                }
                if (showPlayerList.Contains(player))
                {
                    showPlayerList.Remove(player);
                    showPlayerAndPetList.Remove(player);
                }
                else if (enemyPlayerList.Contains(player))
                {
                    enemyPlayerList.Remove(player);
                    enemyPlayerAndPetList.Remove(player);
                }
                GameObject.Destroy(player.gameObject);
            }
            if (RoleController.GetInstance != null)
                RoleController.GetInstance.ClearSkillTarget(pData.dwUserTempID);
            playerDict.Remove(pData.dwUserTempID);
        }
    }
    /// <summary>
    /// Compares against the GameObject name, which AddPlayer sets from username. The match is exact
    /// and case-sensitive, and the first hit in dictionary order wins.
    /// </summary>
    public static bool FindPlayerByName(string playerName, out PlayerController player)
    {
        foreach (PlayerController item in playerDict.Values)
        {
            if (item != null && item.name.Equals(playerName))
            {
                player = item;
                return true;
            }
        }
        player = null;
        return false;
    }
    /// <summary>
    /// 处理移动指令
    /// </summary>
    /// <param name="cmd">移动指令</param>
    public static void MovePlayer(UserMagicClientCmd.stUserMoveMoveClientCmd cmd)
    {
        // The local role gets the raw speed byte, while others get it scaled by 0.1; for example,
        // bySpeed 35 becomes 3.5 for Move.
        if (cmd.dwUserTempID == GlobalData.GetInstance.RoleInfo.dwUserTempID)
        {
            if (RoleController.GetInstance != null)
                RoleController.GetInstance.MoveRole(cmd.x, cmd.y, cmd.z, cmd.bySpeed);
        }
        else if (playerDict.ContainsKey(cmd.dwUserTempID))
        {
            PlayerController player = null;
            PlayerController.playerDict.TryGetValue(cmd.dwUserTempID, out player);

            // The key can exist with a null value, so the lookup result is checked before moving.
            if (player != null )
            {
                playerDict[cmd.dwUserTempID].Move(new Vector3(cmd.x, cmd.y, cmd.z), cmd.bySpeed * 0.1f, cmd.byDirect);
            }
        }
    }
    #endregion
    #region 属性
    public uint userid { get; set; }
    public ushort FlyHorseId { get; set; }
    public byte vip { get; set; }
    public byte pkMode { get; set; }
    public uint power { get; set; }
    public byte isInTeam { get; set; }
    public uint unionID { get; set; }
    public string unionName { get; set; }
    public bool isVillain { get; set; }
    public string title { get; set; }
    /// <summary>
    /// Setting this notifies PetController and retunes the voice pitch: 1.0 for friends and 0.7 for
    /// enemies. For a freshly created player, Start runs after AddPlayer has set this and
    /// overwrites the pitch with 1.2, 1.0 or 0.8.
    /// </summary>
    public override bool isFriend
    {
        get => base.isFriend;
        set
        {
            base.isFriend = value;
            PetController.OnPlayerIsFriendChanged(this);
            if (audiosource != null)
            {
                if (value)
                {
                    audiosource.pitch = 1.0f;
                }
                else
                {
                    audiosource.pitch = 0.7f;
                }
            }
        }
    }
    #endregion

    #region 构造
    public PlayerController() :base(eCharacterType.Player)
    {
    }
    #endregion

    #region 系统函数
    /// <summary>
    /// Each player owns one AudioSource for steps, mount and idle sounds. The 3D effect preference
    /// picks the mixer group index and enables spatialization. Volume falls off linearly from 1 to
    /// 25 units.
    /// </summary>
    void Awake()
    {
        audiosource = gameObject.AddComponent<AudioSource>();
        if (GamePrefs.Is3DEffect.IsOn)
        {
            audiosource.outputAudioMixerGroup = AudioManager.GetInstance.audioGroupArray[7];
            audiosource.spatialize = true;
        }
        else
        {
            audiosource.outputAudioMixerGroup = AudioManager.GetInstance.audioGroupArray[4];
        }
        audiosource.spatialBlend = 1f;
        audiosource.dopplerLevel = 0;
        audiosource.rolloffMode = AudioRolloffMode.Linear;
        audiosource.minDistance = 1;
        audiosource.maxDistance = 25.0f;
    }
    /// <summary>
    /// Drives the sound branches: values below 99 mean walking steps, exactly 99 means dive steps,
    /// and values above 99 mean looping fly clips. SetHorse stores 99 whenever type is 2.
    /// </summary>
    private ushort horseId;
    /// <summary>
    /// Appended to step clip names. It cycles 1 to 4 for ground and water, and 1 to 2 for dive.
    /// </summary>
    private int stepId = 1;
    void Start()
    {
        lastPlayFootstepPos = transform.position;
        lastPos = transform.position;

        if (isFriend)
        {
            if (GlobalData.GetInstance.GetTeamMember(userid) != null)
                audiosource.pitch = 1.2f;
            else
                audiosource.pitch = 1f;
        }
        else
        {
            audiosource.pitch = 0.8f;
        }
    }
    /// <summary>
    /// Builds eight fields, then joins them in the order the SpeakTargetSetting indexes give. A
    /// separator is added only when text already exists and the next field is non-empty. For
    /// example, with setting [1,2] in English, the result is "Bob, HP 50, Max HP 100". Both Chinese
    /// and English strings go to TTS. A negative index omits the number.
    /// </summary>
    public override void SpeakInfo(int index, bool isEnemyPlayer = false, string ttarget = null, string buffs = null)
    {
        String str = String.Empty, enStr = String.Empty;
        String tstr = string.Empty;
        string numStr = string.Empty;
        if (index >= 0)
        {
            numStr = (index + 1).ToString();
        }
        String name = base.name;
        String hpStr;
        String levelStr = String.Empty;
        String profession = CTableManagerSys.GetCardName((byte)dataId);
        string mapName, position = String.Empty, buffStr = String.Empty;
        string targetStr = String.Empty, positionEn = String.Empty;
        // Fills both an English and a Chinese position description for this player's location,
        // relative to the local role.
        RoleController.GetInstance.GetTargetPos(transform.position, ref positionEn, ref position);
        if (GlobalBehaviour.GetInstance.UseEnglish)
        {
            if (isVillain && ttarget == null) tstr += "Villain ";
            if (isEnemyPlayer) tstr += "Enemy ";
            hpStr = String.Format("HP {0}, Max HP {1}", hp, maxhp);
            if (GlobalData.GetInstance.GetMapID != 70)//监狱地图没有转生 飞升
            {
                // zhuansheng 1 or 2 prefixes the level with a rank word; any other value gives
                // just the level.
                if (zhuansheng == 1)
                    levelStr = "Reincarnation ";
                else if (zhuansheng == 2)
                    levelStr = "Wing-soared ";
            }
            levelStr = levelStr + "Level " + level;
            mapName = position;
            // Horse IDs 91 and 92 add a fixed label ahead of any buff names.
            if (horseId == 91 || horseId == 92)
            {
                buffStr += "Flagman";
            }
            // When no buff text is supplied, BuffList is read from last to first, skipping entries
            // whose bySpecial is 6. English separates names with spaces, while Chinese joins them
            // directly.
            if (buffs == null)
            {
                for (int i = BuffList.Count - 1; i >= 0; --i)
                {
                    BuffBase buffBase = CTableManagerSys.GetBuffBase(BuffList[i]);
                    if (buffBase != null && buffBase.bySpecial != 6)
                    {
                        if (buffStr.Length > 0)
                            buffStr += ' ';
                        buffStr += buffBase.strName;
                    }
                }
            }
            else
            {
                if (buffStr.Length > 0 && buffs.Length > 0)
                    buffStr += ' ';
                buffStr += buffs;
            }
            // A null ttarget means no target field; an empty string is spoken as an explicit
            // "empty" target.
            if (ttarget != null)
            {
                targetStr = "Target " + (ttarget == string.Empty ? "empty" : ttarget);
            }
        }
        else
        {
            if (isVillain && ttarget == null) tstr += "恶";
            if (isEnemyPlayer) tstr += "敌";
            hpStr = string.Format("生命{0}，上限{1}", hp, maxhp);
            if (GlobalData.GetInstance.GetMapID != 70)//监狱地图没有转生 飞升
            {
                if (zhuansheng == 1)
                    levelStr = "转生";
                else if (zhuansheng == 2)
                    levelStr = "飞升";
            }
            levelStr = levelStr + level + "级";
            mapName = positionEn;
            if (horseId == 91 || horseId == 92)
            {
                buffStr += "夺旗者";
            }
            if (buffs == null)
            {
                for (int i = BuffList.Count - 1; i >= 0; --i)
                {
                    BuffBase buff = CTableManagerSys.GetBuffBase(BuffList[i]);
                    if (buff != null && buff.bySpecial != 6)
                    {
                        buffStr += buff.strName;
                    }
                }
            }
            else
            {
                buffStr += buffs;
            }
            if (ttarget != null)
            {
                targetStr = "目标" + (ttarget == string.Empty ? "空" : ttarget);
            }
        }
        string[] array = new string[]
            {
                numStr,//0
                name,//1
                hpStr,//2
                levelStr,//3
                profession,//4
                mapName,//5
                buffStr,//6
                targetStr,//7
            };
        // Each byte is an index into the array above, so the user setting chooses both which
        // fields are spoken and their order.
        List<byte> byteList = GamePrefs.SpeakTargetSetting;
        for (int i = 0; i < byteList.Count; i++)
        {
            if (str.Length > 0 && array[byteList[i]].Length > 0)
            {
                str += "，";
                enStr += ", ";
            }
            str += array[byteList[i]];
            enStr += array[byteList[i]];
        }
        // The villain and enemy markers are prefixed without a separator, ahead of the whole
        // joined text.
        str = tstr + str;
        enStr = tstr + enStr;
        GlobalBehaviour.GetInstance.PlayTts(str, enStr, null);
        // Only a plain enemy announcement, not a target description, triggers auto-select when
        // that preference is on.
        if (ttarget == null && isEnemyPlayer && GamePrefs.IsAutoSelectTarget.IsOn)
        {
            RoleController.GetInstance.SelectTarget(this);
        }
    }
    /// <summary>
    /// 是否地图格子内的玩家，加入可显示玩家列表
    /// </summary>
    public override bool IsInField
    {
        get
        {
            return isInField;
        }

        // The player enters a list only when it was in neither list and the value is true; if it
        // is already listed, true changes nothing. Friend and enemy moves are left to
        // UpdatePlayerCamp. First appearance plays a friend or enemy tip sound, heard from 10 to
        // 40 units, if enabled.
        set
        {
            isInField = value;
            if (showPlayerList.Contains(this))
            {
                if (!value)
                {
                    showPlayerList.Remove(this);
                    showPlayerAndPetList.Remove(this);
                }
            }
            else if (enemyPlayerList.Contains(this))
            {
                if (!value)
                {
                    enemyPlayerList.Remove(this);
                    enemyPlayerAndPetList.Remove(this);
                }
            }
            else//之前没出现
            {
                if (value)
                {
                    if (isFriend)
                    {
                        showPlayerList.Add(this);
                        showPlayerAndPetList.Add(this);
                        if (GamePrefs.IsNewFriendPlayerTips.IsOn)
                            AudioManager.GetInstance.PlayAudio("Sound/Tips/NewTarget", AudioManager.AudioType.twonormal, transform.position, 0, null, (audiosource) => { audiosource.minDistance = 10f; audiosource.maxDistance = 40f; });
                    }
                    else
                    {
                        enemyPlayerList.Add(this);
                        enemyPlayerAndPetList.Add(this);
                        if (GamePrefs.IsNewEnemyPlayerTips.IsOn)
                            AudioManager.GetInstance.PlayAudio("Sound/Tips/NewEnemy", AudioManager.AudioType.twonormal, transform.position, 0, null, (audiosource) => { audiosource.minDistance = 10f; audiosource.maxDistance = 40f; });
                    }
                }
            }
        }
    }
    /// <summary>
    /// The early return compares the raw argument, before type 2 remaps it to 99. Going from a real
    /// mount to 0 or 99 plays the leave sound and drops the fly clips. Any other ID plays its
    /// create sound.
    /// </summary>
    public void SetHorse(ushort horseId, byte type)
    {
        if (horseId == this.horseId)
            return;
        if (type == 2)
            horseId = 99;
        if (horseId == 0 || horseId == 99)
        {
            if (this.horseId != 0 && this.horseId != 99)
            {
                if (!GamePrefs.IsMaskHorse.IsOn)
                    AudioManager.GetInstance.PlayAudio("Sound/Horse/leave", AudioManager.AudioType.twonormal, transform);
                flyidleClip = null;
                flymoveClip = null;
                this.audiosource.loop = false;
            }
        }
        switch (horseId)
        {
            case 0:
                break;
            case 99:
                break;
            default:
                if (!GamePrefs.IsMaskHorse.IsOn)
                    AudioManager.GetInstance.PlayAudio("Sound/Horse/Create/" + horseId.ToString(), AudioManager.AudioType.twonormal, this.transform);

                // Fly clips are shared per group of ten IDs: ID / 10 * 10 + 1, so 123 and 127 both
                // load clip "121". They arrive asynchronously, so PlayFootSteps may run a while
                // with null clips.
                if (horseId > 99)
                {
                    lastPlayFlyIdle = 0;
                    GlobalBehaviour.GetInstance.LoadAsset<AudioClip>("Audios/Sound/Footsteps/Flyidle", (horseId / 10 * 10 + 1).ToString(), (obj) =>
                    {
                        flyidleClip = obj as AudioClip;
                    });
                    GlobalBehaviour.GetInstance.LoadAsset<AudioClip>("Audios/Sound/Footsteps/FlyMove", (horseId / 10 * 10 + 1).ToString(), (obj) =>
                    {
                        flymoveClip = obj as AudioClip;
                    });
                    if (GamePrefs.IsMaskHorseIdle.IsOn)
                        AudioManager.GetInstance.PlayAudio("Sound/Footsteps/Flyidle/" + (horseId / 10 * 10 + 1).ToString(), AudioManager.AudioType.twonormal, this.transform);
                }
                else
                {
                    // Ground mounts reset the fly clips and looping so PlayFootSteps' step branch
                    // starts from a clean source.
                    flyidleClip = null;
                    flymoveClip = null;
                    this.audiosource.loop = false;
                }
                break;
        }
        this.horseId = horseId;
    }

    /// <summary>
    /// The old HP is captured before the base update to detect transitions. A drop to zero cancels
    /// the local selection of this player, plays a death voice and re-runs the camp check; since
    /// dead players count as friends, this moves them out of the enemy list. A rise from zero plays
    /// the respawn sound. Team HP is synced every call.
    /// </summary>
    public override void SetHp(uint hp, int delhp = 0)
    {
        uint old = this.hp;
        base.SetHp(hp, delhp);
        if (old > 0 && hp == 0)
        {
            if (RoleController.GetInstance.thisSkillTarget == this)
            {
                RoleController.GetInstance.CancelSelectTarget();
            }
            string path;
            // Body IDs from 100 up, except 255, use the card table's death voice; others use a
            // role death clip named by the ID.
            if (dataId >= 100 && dataId != 255)
            {
                CardHero card = CTableManagerSys.GetCardHero((byte)dataId);
                path = "Voice/Monster/Death/" + card.death;
            }
            else
            {
                path = "Voice/Role/Dead/" + dataId.ToString();
            }
            AudioManager.GetInstance.PlayAudio(path, AudioManager.AudioType.threeenvironment, transform.position);
            UpdatePlayerCamp(this);
        }
        else if (old == 0 && hp > 0)
        {
            AudioManager.GetInstance.PlayAudio("Sound/Tips/Respawn", AudioManager.AudioType.threeenvironment, transform.position);
            UpdatePlayerCamp(this);
        }
        GlobalData.TeamMember teamMember = GlobalData.GetInstance.GetTeamMember(userid);
        if (teamMember != null)
        {
            teamMember.SetHp(hp,maxhp);
        }
    }
    void Update()
    {
        // CheckDistance runs before PlayFootSteps on every frame.
        CheckDistance();
        PlayFootSteps();
    }
    /// <summary>
    /// Counts players whose source is playing a step or mount sound, shared across all instances.
    /// Each instance adds at most once, tracked by isPlayingFootSound, and subtracts once when its
    /// sound ends or it is destroyed.
    /// </summary>
    public static byte PlayerFootSoundCount = 0;
    bool isPlayingFootSound = false;
    void OnDestroy()
    {
        // Releases this player's slot so a destroyed object does not hold a count forever.
        if (isPlayingFootSound)
            PlayerFootSoundCount--;
    }
    Vector3 lastPlayFootstepPos = Vector3.zero;

    AudioSource audiosource = null;

    Vector3 lastFootSoundPos = Vector3.zero;
    float lastPlayHeartbeatTime = 0f;
    Vector3 lastPos;
    float lastPlayFlyIdle = 0f;
    AudioClip flyidleClip = null;
    AudioClip flymoveClip = null;

    /// <summary>
    /// 播放脚步声
    /// </summary>
    private void PlayFootSteps()
    {
        // The slot is released when the clip has finished on its own. A stopped source is caught
        // here on the next frame.
        if (isPlayingFootSound && !audiosource.isPlaying)
        {
            isPlayingFootSound = false;
            PlayerFootSoundCount--;
        }
        // Above 30 active sources, this player goes silent. The load callbacks below already
        // refuse new clips above 20, so this is a harder second limit.
        if (PlayerFootSoundCount > 30)
        {
            if (audiosource.isPlaying)
                audiosource.Stop();
            return;
        }

        // Walking steps trigger every 1.8 units of horizontal movement; vertical change is ignored
        // by projecting onto the ground plane. For example, a move of (1.5, 3, 1.2) measures about
        // 1.92 and triggers.
        if (horseId < 99)
        {
            if (Vector3.ProjectOnPlane(transform.position - lastPlayFootstepPos, Vector3.up).magnitude > 1.8f)
            {
                lastPlayFootstepPos = transform.position;
                if (curWater == null)
                {
                    ushort index = horseId;
                    // IDs 91 and 92 use the unmounted step folder.
                    if (index == 91 || index == 92)
                        index = 0;
                    // While BuffList holds 426, no ground or water step is played, although the
                    // distance marker still advances.
                    if (!BuffList.Contains(426))
                    {
                        RaycastHit hitinfo;
                        // The ray starts one unit up and looks two units down on layer mask 1 (the
                        // Default layer). The hit collider's tag picks the surface clip; with no
                        // hit, no step plays.
                        if (Physics.Raycast(this.transform.position + Vector3.up, Vector3.down, out hitinfo, 2, 1))
                        {
                            GlobalBehaviour.GetInstance.LoadAsset<AudioClip>("Audios/Sound/Footsteps/" + index.ToString(), (hitinfo.collider.tag) + stepId.ToString(), (obj) =>
                            {
                                if (audiosource == null || obj == null)
                                    return;
                                if (PlayerFootSoundCount > 20)
                                    return;
                                // After a pause of more than 2 seconds, the step sequence restarts
                                // at clip 1. lastPlayFlyIdle is reused as the step timestamp.
                                if (Time.time - lastPlayFlyIdle > 2)
                                    stepId = 1;
                                lastPlayFlyIdle = Time.time;
                                audiosource.Stop();
                                audiosource.clip = obj as AudioClip;
                                audiosource.Play();
                                if (!isPlayingFootSound)
                                {
                                    isPlayingFootSound = true;
                                    PlayerFootSoundCount++;
                                }
                                stepId++;
                                if (stepId > 4)
                                    stepId = 1;
                            });
                        }
                    }
                }
                else
                {
                    if (!BuffList.Contains(426))
                    {
                        GlobalBehaviour.GetInstance.LoadAsset<AudioClip>("Audios/Sound/Footsteps/" + horseId.ToString(), "Water" + stepId.ToString(), (obj) =>
                        {
                            if (audiosource == null || obj == null)
                                return;
                            if (PlayerFootSoundCount > 20)
                                return;
                            if (Time.time - lastPlayFlyIdle > 2)
                                stepId = 1;
                            lastPlayFlyIdle = Time.time;
                            audiosource.Stop();
                            audiosource.clip = obj as AudioClip;
                            audiosource.Play();
                            if (!isPlayingFootSound)
                            {
                                isPlayingFootSound = true;
                                PlayerFootSoundCount++;
                            }
                            stepId++;
                            if (stepId > 4)
                                stepId = 1;
                        });
                    }
                }
            }
        }
        else if (horseId == 99)
        {
            // Dive steps use full 3D distance with a 4 unit spacing and alternate between two
            // clips.
            if (Vector3.Distance(transform.position, lastPlayFootstepPos) > 4)
            {
                lastPlayFootstepPos = transform.position;
                GlobalBehaviour.GetInstance.LoadAsset<AudioClip>("Audios/Sound/Footsteps/Dive", stepId.ToString(), (obj) =>
                {
                    if (audiosource == null || obj == null)
                        return;
                    if (PlayerFootSoundCount > 20)
                        return;
                    if (Time.time - lastPlayFlyIdle > 2)
                        stepId = 1;
                    lastPlayFlyIdle = Time.time;
                    audiosource.Stop();
                    audiosource.clip = obj as AudioClip;
                    audiosource.Play();
                    if (!isPlayingFootSound)
                    {
                        isPlayingFootSound = true;
                        PlayerFootSoundCount++;
                    }
                    stepId++;
                    if (stepId > 2)
                        stepId = 1;
                });
            }
        }
        else
        {
            // Flying: while moving, the looping move clip is started once and keeps running; when
            // stopped, the source switches to the non-looping idle clip. That clip is replayed at
            // most every 10 seconds unless masked by preference.
            if (transform.position != lastPos)
            {
                if (flymoveClip != null && audiosource.clip != flymoveClip)
                {
                    audiosource.Stop();
                    audiosource.clip = flymoveClip;
                    audiosource.loop = true;
                    audiosource.Play();
                    if (!isPlayingFootSound)
                    {
                        isPlayingFootSound = true;
                        PlayerFootSoundCount++;
                    }
                }
            }
            else
            {
                if (flyidleClip != null)
                {
                    if (audiosource.clip != flyidleClip)
                    {
                        audiosource.Stop();
                        audiosource.clip = flyidleClip;
                        audiosource.loop = false;
                    }
                    else
                    {
                        if (Time.time - lastPlayFlyIdle > 10)
                        {
                            if (!GamePrefs.IsMaskHorseIdle.IsOn)
                                audiosource.Play();
                            lastPlayFlyIdle = Time.time;
                            if (!isPlayingFootSound)
                            {
                                isPlayingFootSound = true;
                                PlayerFootSoundCount++;
                            }
                        }
                    }
                }
            }
        }
        // Stored after the branch so the fly check compares this frame's position with the
        // previous frame's.
        lastPos = transform.position;
    }
    /// <summary>
    /// Holds one water collider. Leaving any water trigger clears it, even if another water volume
    /// still overlaps.
    /// </summary>
    Collider curWater = null;
    void OnTriggerEnter(Collider collider)
    {
        if (collider.gameObject.layer ==LayerMask.NameToLayer("Water"))
        {
            curWater = collider;
        }
    }
    void OnTriggerExit(Collider collider)
    {
        if (collider.gameObject.layer == LayerMask.NameToLayer("Water"))
        {
            curWater = null;
        }
    }
    internal override void ShowDetail()
    {
        // Opens the detail view by permanent userid, not by temp ID.
        UserDetail.Create(userid, UserDetail.eUserInfo.eMainUser_player);
    }

    internal override string GetProfession()
    {
        // Uses the same card-table name that SpeakInfo speaks as the profession.
        return CTableManagerSys.GetCardName((byte)dataId);
    }

    internal override bool IsPlayer()
    {
        return true;
    }
    #endregion
}
