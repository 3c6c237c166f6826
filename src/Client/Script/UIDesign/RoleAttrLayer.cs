/*
 * Builds a spoken character-attribute dialog as a tree of Menu nodes. Focus handlers speak Chinese
 * or English text through PlayTts, and click handlers open confirmations or send client commands.
 * Init creates the top-level entries and fills the buff-state and title lists at once. The
 * basic-attribute, combat-attribute and achievement subtrees are built on first click, and their
 * focus handlers then re-read live game data each time an entry gains focus. UpdateStateList and
 * UpdateTitleList clear and refill their lists, and each moves focus back to the list node when it
 * ends up empty. Title actions share the selected record and player name through two fields that
 * OnClickTitle sets before jumping to a hidden switch menu.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 角色属性对话框
/// </summary>
public class RoleAttrLayer : UIBase
{
    /// <summary>
    /// Top-level entries are kept as fields because the click handlers and the Update methods fill
    /// or clear their children after Init has returned.
    /// </summary>
    Menu baseNature;
    Menu fightNature;
    Menu stateListMenu;
    Menu achievementMenu;
    Menu growAchieveMenu;
    Menu taskAchieveMenu;
    Menu activityAchieveMenu;
    Menu otherAchieveMenu;
    /// <summary>
    /// Holds one child per owned title or relationship title. UpdateTitleList rebuilds it, and
    /// OnTitleDetailBack returns focus to its current child.
    /// </summary>
    Menu titleListMenu;
    /// <summary>
    /// Sits under a hidden parent, so it is reached only through the JumpMenu call in OnClickTitle
    /// and never by browsing from the top level.
    /// </summary>
    Menu switchTitleMenu;

    // 仅显示成就列表
    Dictionary<ushort, ItemClientCmd.stAchievementInfo> achieveDict;

    /// <summary>
    /// Cap for each of the four weishi tracks. Focus text reports the cap once weishi[i] reaches
    /// this value, and the click handlers return early at or above it.
    /// </summary>
    public const byte MAX_WEISHI_LEVEL = 20;

    /// <summary>
    /// Title chosen by the most recent OnClickTitle call. The switch, share and back handlers all
    /// read it, so it must be set before switchTitleMenu is entered.
    /// </summary>
    TitleTable curTitleRecord;
    /// <summary>
    /// Name substituted for %s in relationship titles. It is empty for titles taken from titleDict,
    /// and the active-title checks treat an empty value as matching any titleArg.
    /// </summary>
    string curTitlePlayer;

    /// <summary>
    /// Runs when the dialog opens. It plays the open sound, builds the top-level menus, fills the
    /// state and title lists, focuses the current menu and asks the server to start sending power
    /// changes.
    /// </summary>
    protected override void Init()
    {
        AudioManager.GetInstance.PlayAudio("Sound/ui/Attribute");

        // Basic and fighting attributes start with no children. Their click handlers build the
        // subtree the first time the user enters it.
        baseNature = CreateMenu("基本属性", "Basic Nature");
        baseNature.helpId = 30006;
        baseNature.onclick = OnBaseNatureClick;

        fightNature = CreateMenu("战斗属性", "Fighting Attributes");
        fightNature.helpId = 30007;
        fightNature.onclick = OnFightNatureClick;

        // Created without text because its onfocus speaks the current count, so the label always
        // matches live data instead of a string fixed at build time.
        stateListMenu = CreateMenu();
        stateListMenu.onfocus = () =>
        {
            // Counts entries in normalBuffList directly rather than the built children, so a
            // FUTIAN buff that UpdateStateList skipped is still included in the spoken total.
            int count = GlobalData.GetInstance.normalBuffList.Count;
            GlobalBehaviour.GetInstance.PlayTts(count == 0 ? "状态列表空" : "状态列表共" + count + "项", "Normal buff list: " + (count == 0 ? "empty" : count + " items"));
        };
        stateListMenu.onclick = () =>
        {
            // An empty list speaks a notice and returns instead of jumping, because menuList[0]
            // would not exist.
            if (stateListMenu.IsEmpty)
            {
                GlobalBehaviour.GetInstance.PlayTts("状态列表为空", "Normal buff list is empty");
                return;
            }

            JumpMenu(stateListMenu.menuList[0], true);
        };
        // Fills the buff entries during Init so the list already has children before the user
        // reaches it.
        UpdateStateList();

        achievementMenu = CreateMenu("成就列表", "Achievement list");
        achievementMenu.helpId = 30148;
        // Unlabelled first child of the achievement list. Its focus speaks the current
        // AchievementPoint, and it is the entry focused when the achievement list is opened.
        Menu chengjiu = CreateMenu(parent: achievementMenu);
        chengjiu.helpId = 30158;
        chengjiu.onfocus = () =>
        {
            GlobalBehaviour.GetInstance.PlayTts($"成就点数{GlobalData.GetInstance.AchievementPoint}", $"Achievement point: {GlobalData.GetInstance.AchievementPoint}");
        };
        // The four category menus receive the per-achievement entries that UpdateAchievementList
        // places according to AchievementTable.type.
        growAchieveMenu = CreateMenu("成长", "Growth achievements", achievementMenu);
        growAchieveMenu.helpId = 30149;
        taskAchieveMenu = CreateMenu("任务", "Task achievements", achievementMenu);
        taskAchieveMenu.helpId = 30150;
        activityAchieveMenu = CreateMenu("活动", "Activity achievements", achievementMenu);
        activityAchieveMenu.helpId = 30151;
        otherAchieveMenu = CreateMenu("点滴", "Other achievements", achievementMenu);
        otherAchieveMenu.helpId = 30152;

        achievementMenu.onclick = () =>
        {
            // achieveDict stays null until this first click, so the achievement subtree is built
            // once, on first entry, and the same entries are reused on later visits.
            if (achieveDict == null) UpdateAchievementList();
            JumpMenu(chengjiu);
        };

        titleListMenu = CreateMenu();
        // menuList is created here because the focus and click handlers below read its Count
        // directly and UpdateTitleList adds to it.
        titleListMenu.menuList = new List<Menu>();
        titleListMenu.helpId = 30153;
        titleListMenu.onfocus = () =>
        {
            int count = titleListMenu.menuList.Count;
            GlobalBehaviour.GetInstance.PlayTts(count == 0 ? "称号列表空" : "称号列表共" + count + "项", "Title list: " + (count == 0 ? "empty" : count + " items"));
        };
        titleListMenu.onclick = () =>
        {
            if (titleListMenu.menuList.Count == 0)
            {
                GlobalBehaviour.GetInstance.PlayTts("称号列表为空", "Title list is empty");
                return;
            }

            // Enters the first title entry. The emptiness check above guarantees index 0 exists.
            JumpMenu(titleListMenu.menuList[0], true);
        };

        // The hidden parent keeps the switch and share entries out of normal browsing.
        // OnClickTitle jumps into them explicitly after recording which title was chosen.
        Menu emptyMenu = CreateMenu();
        HideMenu(emptyMenu);
        switchTitleMenu = CreateMenu(parent: emptyMenu);
        switchTitleMenu.onfocus = OnFocusSwitchTitle;
        switchTitleMenu.onclick = OnClickSwitchTitle;
        // Backing out of either detail entry returns to the title the user came from, not to the
        // hidden parent.
        switchTitleMenu.onback = OnTitleDetailBack;
        // The share button copies a chat link for the selected title using curTitleRecord and
        // curTitlePlayer.
        Menu shareTitleMenu = CreateMenuButton("分享", "Share", emptyMenu, OnShareTitle);
        shareTitleMenu.onback = OnTitleDetailBack;

        // Builds the title entries now. This needs titleListMenu.menuList to exist, which the
        // assignment above ensures.
        UpdateTitleList();

        string channelName = CUtility.GetChannelName();
        // Informational entry with no handlers. Its text is fixed when Init runs.
        CreateMenu($"当前渠道：{channelName}", $"Channel: {channelName}");

        FocusCurMenu();
        // Turns on power-change notifications from the server. Destroy sends send = 0, so the two
        // calls must stay paired.
        NetClient.ClientSendCommand(new MapDataClientCmd.stSetSendPowerChangeClientCmd { send = 1 }, false);
    }

    /// <summary>
    /// Returns the spoken remaining-time string for a buff, or null when no remaining time should
    /// be read. The value stored for state in normalBuffList is subtracted from
    /// Time.realtimeSinceStartup to get the elapsed seconds. Example: state.time 600, stored value
    /// 100.0, now 220.5 gives elapsed 120.5, and remainSec (uint)479.5 = 479, which GetTimeRemain
    /// formats.
    /// </summary>
    static internal string GetBuffRemainTime(ItemClientCmd.State state)
    {
        float time;
        // The pausable buffs (FUMO, XUANYI and the BLOODGRID_FANXI to BLOODGRID_WUHUI id range)
        // report result == 1 while paused. Their elapsed time is taken as 0, so the spoken
        // remainder stays at the full state.time.
        if ((state.state == (byte)ItemClientCmd.eBuffState.EBUFFSTATE_FUMO ||
            state.state == (byte)ItemClientCmd.eBuffState.EBUFFSTATE_XUANYI ||
            (state.state >= (byte)ItemClientCmd.eBuffState.EBUFFSTATE_BLOODGRID_FANXI && state.state <= (byte)ItemClientCmd.eBuffState.EBUFFSTATE_BLOODGRID_WUHUI)) &&
            state.result == 1)
        {
            time = 0;
        }
        else
        {
            // The dictionary indexer needs state to be a key. UpdateStateList only passes keys
            // taken from the same dictionary.
            time = Time.realtimeSinceStartup - GlobalData.GetInstance.normalBuffList[state];
        }
        // A non-positive state.time whose elapsed time is greater than it yields null. The caller
        // then speaks only the buff name.
        if (state.time <= 0 && time > state.time)
        {
            return null;
        }

        // The float difference is truncated toward zero by the uint cast before being formatted.
        uint remainSec = (uint)(state.time - time);
        string remainTime = CGameTime.Instance.GetTimeRemain(remainSec);
        return remainTime;
    }

    protected override void Destroy()
    {
        // Undoes the power-change subscription made in Init.
        NetClient.ClientSendCommand(new MapDataClientCmd.stSetSendPowerChangeClientCmd { send = 0 }, false);
    }

    /// <summary>
    /// Rebuilds the buff-state children from normalBuffList. Each call deletes the previous
    /// children first, so repeated calls replace the list rather than append to it.
    /// </summary>
    public void UpdateStateList()
    {
        DelAllMenu(stateListMenu);
        foreach (var state in GlobalData.GetInstance.normalBuffList.Keys)
        {
            // FUTIAN is listed only while safeTime is still ahead of the game timestamp. Once
            // GetTimestamp reaches safeTime, the entry is skipped.
            if (state.state == (byte)ItemClientCmd.eBuffState.EBUFFSTATE_FUTIAN && GlobalData.GetInstance.safeTime <= CGameTime.Instance.GetTimestamp())
            {
                continue;
            }

            // Table row for this buff id. Both buff and state are captured by the focus and click
            // closures below.
            BuffBase buff = CTableManagerSys.GetBuffBase(state.state);
            Menu stateMenu = CreateMenu(parent: stateListMenu);
            // Text is built at focus time, so the remaining time reflects the moment the entry is
            // read and not the moment the list was built.
            stateMenu.onfocus = () =>
            {
                string remain = GetBuffRemainTime(state);
                if (remain != null)
                {
                    string cn, en;
                    // Buffs in the ADDHPSPEED to ADDDEF id range carry their bonus amount in
                    // result, which is spoken as "name plus result".
                    if (buff.dwID >= (uint) ItemClientCmd.eBuffState.EBUFFSTATE_ADDHPSPEED && buff.dwID <= (uint) ItemClientCmd.eBuffState.EBUFFSTATE_ADDDEF)
                    {
                        cn = $"{buff.strName}加{state.result}，剩余{remain}";
                        en = $"{buff.strName} + {state.result}, remain {remain}";
                    }
                    else
                    {
                        cn = $"{buff.strName}，剩余{remain}";
                        en = $"{buff.strName}, remain {remain}";
                    }

                    // For TONGTIANCHA, result packs two numbers: the low 32 bits give the recharge
                    // threshold and the high 32 bits give the bonus amount. Example: result = (30
                    // << 32) | 100 gives threshold 100 and bonus 30.
                    if (buff.dwID == (uint) ItemClientCmd.eBuffState.EBUFFSTATE_TONGTIANCHA)
                    {
                        cn += $"，下次单笔充值金额达到{state.result & 0xffffffff}元可额外获得{state.result >> 32}灵石";
                        en += $",{state.result >> 32} Ingot can be obtained when the next single recharge amount reaches {state.result & 0xffffffff} yuan.";
                    }
                    else if (buff.dwID == (uint)ItemClientCmd.eBuffState.EBUFFSTATE_FUMO || buff.dwID == (uint)ItemClientCmd.eBuffState.EBUFFSTATE_XUANYI ||
                        (buff.dwID >= (uint) ItemClientCmd.eBuffState.EBUFFSTATE_BLOODGRID_FANXI && buff.dwID <= (uint) ItemClientCmd.eBuffState.EBUFFSTATE_BLOODGRID_WUHUI))
                    {   //伏魔符咒  玄衣符咒 血池状态修改
                        // Nonzero result means paused. The text tells the user that a click
                        // resumes the buff, while the running text warns that pausing costs one
                        // minute.
                        if (state.result != 0)
                        {
                            cn += $"，暂停中，点击恢复生效，{buff.strDes}";
                            en += $", suspended, click to resume, {buff.strDes}";
                        }
                        else
                        {
                            cn += $"，生效中，点击暂停，暂停会扣除1分钟持续时间，{buff.strDes}";
                            en += $", in force, click to suspend and subtract 1 minute duration, {buff.strDes}";
                        }
                    }
                    GlobalBehaviour.GetInstance.PlayTts(cn, en);
                }
                else
                {
                    // With no remaining time available, only the buff name is spoken, through the
                    // single-argument PlayTts form.
                    GlobalBehaviour.GetInstance.PlayTts(buff.strName);
                }
            };
            stateMenu.onclick = () =>
            {
                if (buff.dwID == (uint) ItemClientCmd.eBuffState.EBUFFSTATE_FUMO || buff.dwID == (uint) ItemClientCmd.eBuffState.EBUFFSTATE_XUANYI ||
                  (buff.dwID >= (uint) ItemClientCmd.eBuffState.EBUFFSTATE_BLOODGRID_FANXI && buff.dwID <= (uint) ItemClientCmd.eBuffState.EBUFFSTATE_BLOODGRID_WUHUI))
                {
                    // Clicking a pausable buff sends the opposite state: paused = 1 - result, so
                    // result 0 sends 1 and result 1 sends 0.
                    NetClient.ClientSendCommand(new ItemClientCmd.stPauseStatusPropertyClientCmd { paused = (byte) (1 - state.result), buffId = state.state }, false);
                }
                else if (buff.dwID == (uint)ItemClientCmd.eBuffState.EBUFFSTATE_EXPOVER)
                {
                    // For EXPOVER, the description is spoken with the raw result appended directly
                    // after it.
                    GlobalBehaviour.GetInstance.PlayTts(buff.strDes + state.result);
                }
                else
                {
                    GlobalBehaviour.GetInstance.PlayTts(buff.strDes);
                }
            };
        }

        // If focus was inside the list and the rebuild left it empty, focus moves back to the list
        // node so it does not stay on a deleted child.
        if (IsFocusInMenu(stateListMenu))
        {
            if (stateListMenu.IsEmpty)
            {
                JumpMenu(stateListMenu, false);
            }
        }
    }

    /// <summary>
    /// Clears the four categories and merges every AchievementTable id with the player's progress
    /// into achieveDict. It then sorts the dictionary and creates one entry per achievement under
    /// the category of the row it displays.
    /// </summary>
    void UpdateAchievementList()
    {
        DelAllMenu(growAchieveMenu);
        DelAllMenu(taskAchieveMenu);
        DelAllMenu(activityAchieveMenu);
        DelAllMenu(otherAchieveMenu);

        // 更新成就列表
        if (achieveDict == null)
        {
            // Created on first use. Later calls clear it instead, although the sort below always
            // assigns a new instance.
            achieveDict = new Dictionary<ushort, ItemClientCmd.stAchievementInfo>();
        }
        else
        {
            achieveDict.Clear();
        }

        // Progress data keyed by achievement id. An id missing here gets an entry with only its id
        // set.
        Dictionary<ushort, ItemClientCmd.stAchievementInfo> achievementDict = GlobalData.GetInstance.achievementDict;
        CTableManagerSys.ExecEveryRecord<AchievementTable>(delegate (AchievementTable achievement) {
            // The ContainsKey check keeps one entry per id even when several table rows carry the
            // same id.
            if (!achieveDict.ContainsKey(achievement.id))
            {
                achieveDict.Add(achievement.id, new ItemClientCmd.stAchievementInfo());
                if (achievementDict.ContainsKey(achievement.id))
                {
                    achieveDict[achievement.id].id = achievement.id;
                    achieveDict[achievement.id].level = achievementDict[achievement.id].level;
                    achieveDict[achievement.id].value = achievementDict[achievement.id].value;
                }
                else
                {
                    achieveDict[achievement.id] = new ItemClientCmd.stAchievementInfo();
                    // Achievements without progress data keep only their id, so their level stays
                    // at its default and the level-0 branch below applies.
                    achieveDict[achievement.id].id = achievement.id;
                }
            }
            return true;
        });
        // Sort order: achievements whose current-level row is the highest level come first, then
        // higher levels, then ascending id. Level-0 entries never call GetAchievement because &&
        // short-circuits. Example: id 5 at its top level, ids 3 and 9 at level 2, and id 1 at
        // level 0 order as 5, 3, 9, 1.
        achieveDict = achieveDict.OrderByDescending(x => x.Value.level > 0 && CTableManagerSys.GetAchievement(x.Key, x.Value.level).HighestLevel()).ThenByDescending(x => x.Value.level).ThenBy(x => x.Key).ToDictionary(x => x.Key, y => y.Value);

        foreach (var achieve in achieveDict.Values)
        {
            AchievementTable achieveTable = null;
            // Chooses the row to describe. Level 0 shows the level-1 row, a partly done
            // achievement shows its next level's row, and a finished one keeps its highest row.
            // Example: level 2 of 4 shows row 3, and level 4 of 4 shows row 4.
            if (achieve.level == 0)
            {
                achieveTable = CTableManagerSys.GetAchievement(achieve.id, 1);
            }
            else
            {
                achieveTable = CTableManagerSys.GetAchievement(achieve.id, achieve.level);
                if (!achieveTable.HighestLevel())
                {
                    achieveTable = CTableManagerSys.GetAchievement(achieve.id,(byte) (achieve.level + 1));
                }
            }
            Menu achievement = null;
            // The shown row's type decides which of the four category menus gets the entry.
            if (achieveTable.type == (byte)AchievementTable.eAchievement.eGrow)
            {
                achievement = CreateMenu(parent: growAchieveMenu);
            } 
            else if (achieveTable.type == (byte)AchievementTable.eAchievement.eTask)
            {
                achievement = CreateMenu(parent: taskAchieveMenu);
            }
            else if (achieveTable.type == (byte)AchievementTable.eAchievement.eActivity)
            {
                achievement = CreateMenu(parent: activityAchieveMenu);
            }
            else if (achieveTable.type == (byte)AchievementTable.eAchievement.eOther)
            {
                achievement = CreateMenu(parent: otherAchieveMenu);
            }
            achievement.onfocus = () => {

                string titleName = null;
                // A title name is looked up only when the shown row unlocks one. It uses the row's
                // id and level.
                if (achieveTable.HasTitle())
                {
                    titleName = CTableManagerSys.GetTitle(achieveTable.id, achieveTable.level).name;
                }

                // "Achieved" is added only when the shown row is the highest level and the
                // player's level has reached it. The progress value is spoken only for rows whose
                // ShowProcess is true, and the description always ends the text.
                GlobalBehaviour.GetInstance.PlayTts($"{achieveTable.name}，成就点数{achieveTable.point}{(achieveTable.HighestLevel() && achieve.level >= achieveTable.level ? "，已达成" : null)}{(achieveTable.ShowProcess() ? "，进度" + achieve.value : null)}{(titleName == null ? null : "，解锁称号" + titleName)}，{achieveTable.des}",
                    $"{achieveTable.name}, achievement point {achieveTable.point}{(achieveTable.HighestLevel() && achieve.level >= achieveTable.level ? ", achieved" : null)}{(achieveTable.ShowProcess() ? ", process "+achieve.value : null)}{(titleName == null ? null : ", unlock title " + titleName)}，{achieveTable.des}");
            };

        }
    }

    /// <summary>
    /// Builds the basic-attribute children only when none exist, then enters the first one. Later
    /// visits reuse the same entries. Their focus handlers re-read values, but the set of
    /// conditional entries stays as chosen at first build.
    /// </summary>
    void OnBaseNatureClick()
    {
        if (baseNature.menuList == null)
        {
            baseNature.menuList = new List<Menu>();
        }

        if (baseNature.menuList.Count == 0)
        {
            UpdateBaseNature(baseNature);
        }

        // UpdateBaseNature always creates several children, so index 0 exists after the build.
        JumpMenu(baseNature.menuList[0], true);
    }

    /// <summary>
    /// Same build-once pattern as the basic attributes, applied to the combat-attribute subtree.
    /// </summary>
    void OnFightNatureClick()
    {
        if (fightNature.menuList == null)
        {
            fightNature.menuList = new List<Menu>();
        }

        if (fightNature.menuList.Count == 0)
        {
            UpdateFightNature(fightNature);
        }

        JumpMenu(fightNature.menuList[0], true);
    }

    /// <summary>
    /// Creates the basic-attribute entries under par. Entries that depend on level, reincarnation
    /// or ChuanShi are decided here once, while their spoken values are read at focus time.
    /// </summary>
    void UpdateBaseNature(Menu par)
    {
        // Role data read by the focus and click closures below.
        MapDataClientCmd.stMainUserMobileData data = GlobalData.GetInstance.RoleInfo;

        Menu roleName = CreateMenu(parent: par);
        roleName.onfocus = () => {
            GlobalBehaviour.GetInstance.PlayTts($"角色名 {RoleController.GetInstance.name}", $"Role name: {RoleController.GetInstance.name}");
        };

        Menu userId = CreateMenu(parent: par);
        userId.onfocus = () => {
            GlobalBehaviour.GetInstance.PlayTts($"ID{data.dwUserID}", $"ID: {data.dwUserID}");
        };

        Menu menpai = CreateMenu(parent: par);
        menpai.onfocus = () => {
            if (data.dwBodyID != 0)
            {
                string name = CTableManagerSys.GetCardName(data.dwBodyID);
                GlobalBehaviour.GetInstance.PlayTts($"门派{name}", $"Faction: {name}");
            }
            else
            {
                GlobalBehaviour.GetInstance.PlayTts("门派无", "Faction:0");
            }
        };

        Menu sex = CreateMenu(parent: par);
        sex.onfocus = () => {
            GlobalBehaviour.GetInstance.PlayTts($"性别{(GlobalData.GetInstance.IsMale() ? "男" : "女")}", $"Gender: {(GlobalData.GetInstance.IsMale() ? "Male" : "Female")}");
        };

        Menu rolelevel = CreateMenu(parent: par);
        rolelevel.onfocus = () => {
            // zhuansheng 1 and 2 add different words before the level number. Any other value adds
            // nothing.
            string test = $"等级{(RoleController.GetInstance.zhuansheng == 1 ? "转生" : (RoleController.GetInstance.zhuansheng == 2 ? "飞升" : ""))} {data.level}";
            string testEn = $"Level: {(RoleController.GetInstance.zhuansheng == 1 ? "Reincarnation" : (RoleController.GetInstance.zhuansheng == 2 ? "Wing-soared" : ""))} {data.level}";
            // At or above CurLevelLimit, a level less than 8 above the limit is reported as at the
            // server cap with a breakthrough offer. 8 or more above is reported as fully broken
            // through. The offer is spoken only below 150, and from 140 on only when zhuansheng is
            // 2. Example multiplier: limit 130 and level 133 give 133 - 130 + 2 = 5.
            if (data.level >= GlobalData.GetInstance.CurLevelLimit)
            {
                if (data.level < GlobalData.GetInstance.CurLevelLimit + 8)
                {
                    test += "，已达当前服务器等级上限";
                    testEn += ", you have been highest level at now";

                    if (data.level < 150 && (data.level < 140 || RoleController.GetInstance.zhuansheng == 2))
                    {
                        test += $"，点击花费{data.level - GlobalData.GetInstance.CurLevelLimit + 2}倍升级所需经验突破等级";
                        testEn += $"and you can cost next level's {data.level - GlobalData.GetInstance.CurLevelLimit + 2} times experience to up level";
                    }
                }
                else
                {
                    test += "，已突破至当前等级上限";
                    testEn += ", you has reached the upper grade limit ";
                }
            }
            
            GlobalBehaviour.GetInstance.PlayTts(test, testEn);
        };
        rolelevel.onclick = () => {
            // A click does nothing unless the level lies in [CurLevelLimit, CurLevelLimit + 8) and
            // the level-cap checks pass. These guards also keep the subtraction below
            // non-negative.
            if (data.level < GlobalData.GetInstance.CurLevelLimit) return;
            if (data.level >= GlobalData.GetInstance.CurLevelLimit + 8) return;
            if (data.level >= 150 || (data.level >= 140 && RoleController.GetInstance.zhuansheng < 2))
                return;

            // cost is nextexp times (level - limit + 2), so at the limit itself the multiplier is
            // 2. Example: nextexp 1,000,000 and level = limit + 3 give 5,000,000.
            ulong cost = data.nextexp * (ulong)(data.level - GlobalData.GetInstance.CurLevelLimit + 2);
            // Short experience is reported directly, and no confirmation is opened.
            if (cost > data.exp)
            {
                GlobalBehaviour.GetInstance.PlayTts("经验不足", "Lack of experience");
                return;
            }

            string noteCn = null, noteEn = null;
            // The reincarnation note is added only while the server limit is in [132, 140).
            if (GlobalData.GetInstance.CurLevelLimit < 140 && GlobalData.GetInstance.CurLevelLimit >= 132)
            {
                noteCn = "注意：突破等级达到140级后可转生，如转生后再次达到服务器等级，仍然需要以突破等级的方式继续升级。";
                noteEn = "Attention: You can reincarnate after reaching level 140. If you reach server level again after reincarnation, you still need to continue upgrading through the breakthrough level. ";
            }

            // A null note concatenates as an empty string, so outside that range the prompt starts
            // directly with the question.
            UIBase.CreateMakeSure(noteCn + $"你确定消耗{cost}经验突破等级吗", noteEn+$"Are you sure you're going to break the level ceiling by cost {cost} Exp?", delegate ()
            {
                // The level-up command is sent only when SetCancelSafe returns false.
                if (!GlobalData.GetInstance.SetCancelSafe())
                {
                    NetClient.ClientSendCommand(new UserMagicClientCmd.stLevelUpClientCmd { }, false);
                }
            });
        };

        Menu exp = CreateMenu(parent: par);
        exp.onfocus = () => {
            // Below the limit, the remaining requirement is spoken. It is clamped at 0 when exp is
            // not below nextexp, so the unsigned subtraction never runs on a smaller minuend.
            if (data.level < GlobalData.GetInstance.CurLevelLimit)
            {
                ulong needExp = 0;
                if (data.nextexp > data.exp)
                {
                    needExp = data.nextexp - data.exp;
                }
                GlobalBehaviour.GetInstance.PlayTts($"经验{data.exp}，升级还需经验{needExp}", $"Exp: {data.exp}, Level up need: {needExp}");
            }
            else if (data.level < 150)
            {
                // Between the limit and level 150, "full" is added once exp reaches ten times
                // nextexp, and the full next-level requirement is read instead of the remainder.
                GlobalBehaviour.GetInstance.PlayTts($"经验{data.exp}{(data.exp >= data.nextexp * 10? "已满" : null)}，升级所需经验{data.nextexp}",
                    $"Exp: {data.exp},{(data.exp >= data.nextexp * 10? "Overflow," : null)} Level up total need: {data.nextexp}");
            }
            else
            {
                GlobalBehaviour.GetInstance.PlayTts($"经验{data.exp}{(data.exp >= data.nextexp * 10 ? "已满" : null)}，已满级",
                    $"Exp: {data.exp},{(data.exp >= data.nextexp * 10? "Overflow," : null) }, reaching the max level");
            }

        };

        Menu offLineTime = CreateMenu("", "", par);
        offLineTime.onfocus = () => {
            // Remaining offline time is formatted by GetTimeRemain at every focus, so it tracks
            // the current GlobalData value.
            GlobalBehaviour.GetInstance.PlayTts("剩余离线修炼时间" + CGameTime.Instance.GetTimeRemain(GlobalData.GetInstance.offLineTime),
            "Residual offline cultivation time " + CGameTime.Instance.GetTimeRemain(GlobalData.GetInstance.offLineTime));
        };

        Menu curLevelLimit = CreateMenu(parent: par);
        curLevelLimit.onfocus = () => {
            string ntxCn = null, enTx = null;
            // The days-to-next-limit clause is spoken only when the count is positive. Otherwise
            // both suffixes stay null and add nothing.
            if (GlobalData.GetInstance.NextUpgradeLevelLimitDays > 0)
            {
                ntxCn = $"，下次开放等级剩余天数{GlobalData.GetInstance.NextUpgradeLevelLimitDays}";
                enTx = ", upgrading level limit after " + GlobalData.GetInstance.NextUpgradeLevelLimitDays + " days";
            }
            GlobalBehaviour.GetInstance.PlayTts($"当前服务器等级上限{GlobalData.GetInstance.CurLevelLimit}{ntxCn}", $"Current Server Level: {GlobalData.GetInstance.CurLevelLimit}{enTx}");
        };

        Menu stateLevel = CreateMenu(parent: par);
        stateLevel.helpId = 30154;
        stateLevel.onfocus = () => {
            // A body id in 1..99 with a nonzero StateLevel selects strStateList[StateLevel - 1].
            // StateLevel 1 reads the first name, and any other case speaks "none".
            if (data.dwBodyID > 0 && data.dwBodyID < 100 && GlobalData.GetInstance.StateLevel != 0)
            {
                string test = CTableManagerSys.GetCardBase(data.dwBodyID).strStateList[GlobalData.GetInstance.StateLevel - 1];
                GlobalBehaviour.GetInstance.PlayTts($"境界{test}", $"State level: {test}");
            }
            else
            {
                GlobalBehaviour.GetInstance.PlayTts("境界无", $"State level:0");
            }
        };
        // Added only if the level is already 150 or more when this subtree is first built, because
        // the build runs only while the children list is empty.
        if (150 <= GlobalData.GetInstance.RoleInfo.level)
        {
            Menu shenjing = CreateMenu(parent: par);
            shenjing.onfocus = () =>
            {
                // The level-table row is selected by ShenJing cast to byte. Both entries read the
                // name, bonus and requirement from that row.
                var shenjingInfo = CTableManagerSys.GetLevel((byte)GlobalData.GetInstance.ShenJing);
                GlobalBehaviour.GetInstance.PlayTts("神境" + shenjingInfo.strShenJing + "，气魄加" + shenjingInfo.shenJingAddQiPo, "Meditation state level: " + shenjingInfo.strShenJing + ", Boldness + " + shenjingInfo.shenJingAddQiPo);
            };
            Menu shenshi = CreateMenu(parent: par);
            shenshi.onfocus = () =>
            {
                var shenjingInfo = CTableManagerSys.GetLevel((byte)GlobalData.GetInstance.ShenJing);
                // The amount still needed for the next state is spoken only when the row's shenShi
                // is positive.
                GlobalBehaviour.GetInstance.PlayTts("神识" + GlobalData.GetInstance.ShenShi + (shenjingInfo.shenShi > 0 ? "，提升至下一神境还需神识" + (shenjingInfo.shenShi - GlobalData.GetInstance.ShenShi) : null), "Meditation: " + GlobalData.GetInstance.ShenShi + (shenjingInfo.shenShi > 0 ? ", Meditation state level up need Meditation:" + (shenjingInfo.shenShi - GlobalData.GetInstance.ShenShi) : null));
            };
        }

        Menu daoguo = CreateMenu(parent: par);
        daoguo.helpId = 30155;
        daoguo.onfocus = () => {
            int daoguoTotal = 0;
            // StateLevel values other than 1 to 8 leave daoguoTotal at 0, which switches the text
            // to the fixed cap message.
            switch (GlobalData.GetInstance.StateLevel)
            {
                case 1: //凡人
                    daoguoTotal = 10800;// 3小时
                    break;
                case 2: // 练气
                    daoguoTotal = 43200;// 12小时
                    break;
                case 3: //筑基
                    daoguoTotal = 108000;// 30小时
                    break;
                case 4: //金丹
                    daoguoTotal = 288000;// 80小时
                    break;
                case 5: //元婴
                    daoguoTotal = 540000;// 150小时
                    break;
                case 6: // 化神
                    daoguoTotal = 864000;
                    break;
                case 7:// 合体
                    daoguoTotal = 1638000;
                    break;
                case 8:  // 大乘
                    daoguoTotal = 2448000;
                    break;
            }
            GlobalBehaviour.GetInstance.PlayTts($"道果{GlobalData.GetInstance.DaoGuo}，{(daoguoTotal>0? "下级境界需要道果：" + daoguoTotal : "上限200000000" )  }",
                $"Nirvana: {GlobalData.GetInstance.DaoGuo}, {(daoguoTotal> 0 ? "Next level needs " + daoguoTotal + " Nirvana " : "Max count 200000000")}");
        };

        // The ChuanShi entry exists only for reincarnated players who either hold stored
        // experience or are below level 140 when the subtree is built.
        if (RoleController.GetInstance.zhuansheng > 0)
        {
            if (GlobalData.GetInstance.ChuanShi > 0 || data.level < 140)
            {
                Menu cs = CreateMenu(parent: par);
                cs.onfocus = () => {
                    bool lowLevel = data.level < 140;
                    GlobalBehaviour.GetInstance.PlayTts($"传世之书，经验{GlobalData.GetInstance.ChuanShi}，{(lowLevel ? "140级以后获取" : "点击获取经验")}",
                        $"Handed down books, cotaining {GlobalData.GetInstance.ChuanShi} exp, {(lowLevel ? "you can get after level 140" : " click to get experience.")}");
                };
                cs.onclick = () => {
                    // Guards run in order: the SetCancelSafe result, then an empty store, then the
                    // level-140 check. Only a player at 140 or above reaches the claim command.
                    if (GlobalData.GetInstance.SetCancelSafe()) return;
                    if (GlobalData.GetInstance.ChuanShi == 0) return;
                    if (data.level < 140)
                    {
                        GlobalBehaviour.GetInstance.PlayTts("140级以后可以获取", "It can be obtained after level 140");
                    } else
                    {
                        // op = 1 is the claim request sent when every guard above passes.
                        NetClient.ClientSendCommand(new UserMagicClientCmd.stZhuanShengClientCmd { op = 1 }, false);
                    }
                };
            }
        }

        Menu life = CreateMenu(parent: par);
        life.helpId = 30156;
        life.onfocus = () => {
            // The vitality cap comes from the level table row for the RoleController level, read
            // at each focus.
            ushort limit = CTableManagerSys.GetLevel((byte)RoleController.GetInstance.level).vitalityLimit;
            string addition = null, additionEn = null;
            // The excess warning is added only when HuoLi is strictly greater than the cap.
            if (GlobalData.GetInstance.HuoLi > limit)
            {
                addition = $"，活力已超上限，请尽快使用，超出部分将在第二天清除";
                additionEn = $". Vitality has exceeded the limit, please use it as soon as possible. Any excess will be cleared the next day.";
            }
            GlobalBehaviour.GetInstance.PlayTts($"活力{GlobalData.GetInstance.HuoLi}，上限{limit}{addition}", $"Vitality: {GlobalData.GetInstance.HuoLi}, Vitality Limit: {limit}{additionEn}");
        };

        Menu xiayi = CreateMenu(parent: par);
        xiayi.helpId = 30157;
        xiayi.onfocus = () => {
            GlobalBehaviour.GetInstance.PlayTts($"侠义值{GlobalData.GetInstance.XiaYi}，点击前往兑换物品", $"Errantry: {GlobalData.GetInstance.XiaYi}, click to go to exchange items");
        };
        xiayi.onclick = () => {
            // Opens the exchange target through CalendarLayer with the fixed id given.
            CalendarLayer.OnTrace(607);
        };

        Menu Achievement = CreateMenu(parent: par);
        Achievement.helpId = 30158;
        Achievement.onfocus = () => {
            GlobalBehaviour.GetInstance.PlayTts($"成就点数{GlobalData.GetInstance.AchievementPoint}", $"Achievement point: {GlobalData.GetInstance.AchievementPoint}");
        };

        Menu sinAchievement = CreateMenu(parent: par);
        sinAchievement.helpId = 30159;
        sinAchievement.onfocus = () => {
            // The 65000 cap is fixed in the spoken text and is not read from data.
            GlobalBehaviour.GetInstance.PlayTts($"罪恶值{RoleController.GetInstance.goodness}，上限65000", $"Evil: {RoleController.GetInstance.goodness}, Upper limit: 65000");
        };

        Menu highScore = CreateMenu(parent: par);
        highScore.helpId = 30160;
        highScore.onfocus = () => {
            GlobalBehaviour.GetInstance.PlayTts($"战场荣誉{GlobalData.GetInstance.BattleHornor}，点击前往兑换物品", $"Battle honor: {GlobalData.GetInstance.BattleHornor}, click to go to exchange items");
        };
        highScore.onclick = () => {
            CalendarLayer.OnTrace(613);
        };

        Menu gangConfribution = CreateMenu(parent: par);
        gangConfribution.helpId = 30209;
        gangConfribution.onfocus = () => {
            GlobalBehaviour.GetInstance.PlayTts($"帮贡{GlobalData.GetInstance.GangContri}", $"Gang contribution: {GlobalData.GetInstance.GangContri}");
        };

        Menu hungJingScore = CreateMenu(parent: par);
        hungJingScore.helpId = 30199;
        hungJingScore.onfocus = () => {
            GlobalBehaviour.GetInstance.PlayTts($"幻境积分{GlobalData.GetInstance.hungJingScore}，点击前往兑换物品", $"ZhenWu points {GlobalData.GetInstance.hungJingScore}, click to go to exchange items");
        };
        hungJingScore.onclick = () => {
            CalendarLayer.OnTrace(617);
        };

        Menu gang = CreateMenu(parent: par);
        gang.helpId = 30161;
        gang.onfocus = () =>
        {
            string gangName = GlobalData.GetInstance.myUnion.unionName;
            // A null or empty gang name is spoken as "none".
            GlobalBehaviour.GetInstance.PlayTts($"帮派{(string.IsNullOrEmpty(gangName) ? "无" : gangName)}", $"Gang: {(string.IsNullOrEmpty(gangName) ? "Empty" : gangName)}");
        };

        Menu marryObj = CreateMenu(parent: par);
        marryObj.helpId = 30162;
        marryObj.onfocus = () =>
        {
            string cpName = GlobalData.GetInstance.mySpouse;
            // Only a null spouse name reads as "none".
            GlobalBehaviour.GetInstance.PlayTts($"仙侣：" + (cpName == null ? "无" : cpName), "My lover: " + (cpName == null ? "None" : cpName));
        };

        Menu myTutor = CreateMenu(parent: par);
        myTutor.helpId = 30163;
        myTutor.onfocus = () =>
        {
            uint id = GlobalData.GetInstance.myMaster;
            string sz = null;
            // The master's name is used only when the id is nonzero and present in
            // mFriendRelation. The studentValue total is spoken only alongside a known name.
            if (id != 0 && GlobalData.GetInstance.mFriendRelation.ContainsKey(id))
            {
                sz = GlobalData.GetInstance.mFriendRelation[id].name;
            }
            GlobalBehaviour.GetInstance.PlayTts($"师父：" + (sz == null ? "无" : sz + "，拜师后获得总活跃度" + GlobalData.GetInstance.studentValue), "My tutor: " + (sz == null ? "None" : sz + "，Total activity value gained after apprenticeship: " + GlobalData.GetInstance.studentValue));
        };

        Menu myStudent = CreateMenu(parent: par);
        myStudent.helpId = 30164;
        myStudent.onfocus = () =>
        {
            // Student names are joined with "、" in Chinese and ", " in English. An empty list
            // leaves sz null, which becomes "none".
            List<uint> ids = GlobalData.GetInstance.myStudent;
            string sz = null, szEn = null;
            foreach (uint id in ids)
            {
                string name = null;
                if (GlobalData.GetInstance.mFriendRelation.ContainsKey(id))
                {
                    name = GlobalData.GetInstance.mFriendRelation[id].name;
                }
                if (sz == null)
                {
                    sz = name;
                    szEn = name;
                }
                else
                {
                    sz += "、" + name;
                    szEn += ", " + name;
                }
            }
            if ( sz == null)
            {
                sz = "无";
                szEn = "None";
            }
            GlobalBehaviour.GetInstance.PlayTts($"徒弟：" + sz, "My student: " + szEn);
        };

        Menu sworn = CreateMenu(parent: par);
        sworn.helpId = 30165;
        sworn.onfocus = () =>
        {
            // Same joining rule as the student entry, applied to mySworn.
            List<uint> ids = GlobalData.GetInstance.mySworn;
            string sz = null, szEn = null;
            foreach (uint id in ids)
            {
                string name = null;
                if (GlobalData.GetInstance.mFriendRelation.ContainsKey(id))
                {
                    name = GlobalData.GetInstance.mFriendRelation[id].name;
                }
                if (sz == null)
                {
                    sz = name;
                    szEn = name;
                }
                else
                {
                    sz += "、" + name;
                    szEn += ", " + name;
                }
            }
            if (sz == null)
            {
                sz = "无";
                szEn = "None";
            }
            GlobalBehaviour.GetInstance.PlayTts($"结义：" + sz, "My sworn brothers and sisters: " + szEn);
        };
    }

    /// <summary>
    /// Creates the combat-attribute entries, the weishi upgrade entries at level 110 and above, two
    /// computed scores, a share button, and a static tree of tips on raising power. Level and
    /// function-open checks run once at build time.
    /// </summary>
    void UpdateFightNature(Menu par)
    {
        MapDataClientCmd.stMainUserMobileData data = GlobalData.GetInstance.RoleInfo;

        Menu speed = CreateMenu(parent: par);
        speed.helpId = 30166;
        speed.onfocus = () => {
            // The "#.#" format gives at most one decimal and drops a leading zero. Example: 5.24
            // reads as 5.2 and 0.5 as .5.
            GlobalBehaviour.GetInstance.PlayTts($"移动速度{RoleController.GetInstance.MoveSpeedShow.ToString("#.#")}", $"Move speed: {RoleController.GetInstance.MoveSpeedShow.ToString("#.#") }");
        };

        Menu hp = CreateMenu(parent: par);
        hp.helpId = 30167;
        hp.onfocus = () => {
            GlobalBehaviour.GetInstance.PlayTts($"生命{data.hp}，上限{data.maxhp}", $"HP: {data.hp}, Max HP: {data.maxhp}");
        };

        Menu hpRecovery = CreateMenu(parent: par);
        hpRecovery.helpId = 30168;
        hpRecovery.onfocus = () => {
            GlobalBehaviour.GetInstance.PlayTts($"生命回复{data.resumehp}", $"HP resume: {data.resumehp}");
        };

        Menu attack = CreateMenu(parent: par);
        attack.helpId = 30169;
        attack.onfocus = () => {
            GlobalBehaviour.GetInstance.PlayTts($"攻击{data.pdamage}", $"Attack: {data.pdamage}");
        };

        Menu pdefence = CreateMenu(parent: par);
        pdefence.helpId = 30170;
        pdefence.onfocus = () => {
            GlobalBehaviour.GetInstance.PlayTts($"物理防御{data.pdefence}", $"Physical defence: {data.pdefence}");
        };

        Menu mdefence = CreateMenu(parent: par);
        mdefence.helpId = 30171;
        mdefence.onfocus = () => {
            GlobalBehaviour.GetInstance.PlayTts($"法术防御{data.mdefence}", $"Magical defence: {data.mdefence}");
        };

        Menu pIgnoreDefence = CreateMenu(parent: par);
        pIgnoreDefence.helpId = 30172;
        pIgnoreDefence.onfocus = () => {
            // ignorepdef is divided by 10 to give a percentage with one decimal. Example: 125
            // reads as 12.5 percent, followed by the flat dpdefvalue.
            GlobalBehaviour.GetInstance.PlayTts($"物理穿透百分之{data.ignorepdef / 10.0f} 加 {data.dpdefvalue}", $"Ignore physical defence: {data.ignorepdef / 10.0f} percent and {data.dpdefvalue}");
        };

        Menu mIgnoreDefence = CreateMenu(parent: par);
        mIgnoreDefence.helpId = 30173;
        mIgnoreDefence.onfocus = () => {
            GlobalBehaviour.GetInstance.PlayTts($"法术穿透百分之{data.ignoremdef / 10.0f} 加 {data.dmdefvalue}", $"Ignore magical defence: {data.ignoremdef / 10.0f} percent and {data.dmdefvalue}");
        };

        Menu hit = CreateMenu(parent: par);
        hit.helpId = 30174;
        hit.onfocus = () => {
            GlobalBehaviour.GetInstance.PlayTts($"命中{data.atrating}", $"Hit rate: {data.atrating}");
        };

        Menu avoid = CreateMenu(parent: par);
        avoid.helpId = 30175;
        avoid.onfocus = () => {
            GlobalBehaviour.GetInstance.PlayTts($"躲避{data.akdodge}", $"Avoid rate: {data.akdodge}");
        };

        Menu crit = CreateMenu(parent: par);
        crit.helpId = 30176;
        crit.onfocus = () => {
            GlobalBehaviour.GetInstance.PlayTts($"暴击{data.bang}", $"Crit: {data.bang}");
        };

        Menu antiCrit = CreateMenu(parent: par);
        antiCrit.helpId = 30177;
        antiCrit.onfocus = () => {
            GlobalBehaviour.GetInstance.PlayTts($"暴击抗性{data.bangdef}", $"Crit resistance: {data.bangdef}");
        };

        // Each line adds an unlabelled entry with its help id and a focus handler that reads the
        // value from data.
        CreateMenuAttr(par, 30217, () => { GlobalBehaviour.GetInstance.PlayTts("击破" + data.jiPo, "Break: " + data.jiPo); });
        CreateMenuAttr(par, 30218, () => { GlobalBehaviour.GetInstance.PlayTts("格挡" + data.geDang, "Block: " + data.geDang); });
        CreateMenuAttr(par, 30219, () => { GlobalBehaviour.GetInstance.PlayTts("精神" + data.jingShen, "Mind: " + data.jingShen); });
        CreateMenuAttr(par, 30220, () => { GlobalBehaviour.GetInstance.PlayTts("意志" + data.yiZhi, "Will: " + data.yiZhi); });
        CreateMenuAttr(par, 30239, () => { GlobalBehaviour.GetInstance.PlayTts("吸血" + data.xiXue, "HP suck: " + data.xiXue); });

        CreateMenuAttr(par, 30178, () => {
            GlobalBehaviour.GetInstance.PlayTts($"猎魔等级{data.npcdamage}", $"Monster damage level: {data.npcdamage}");
        });

        CreateMenuAttr(par, 30179, () => {
            GlobalBehaviour.GetInstance.PlayTts($"御魔等级{data.npcdefence}", $"Monster defence level: {data.npcdefence}");
        });

        CreateMenuAttr(par, 30180, () => {
            GlobalBehaviour.GetInstance.PlayTts($"气魄{data.qipo}", $"Boldness: {data.qipo}");
        });

        // The four weishi entries and their upgrade handlers exist only when the role level is 110
        // or more at build time. Entries use weishi indices 0 to 3 for the XD, FD, WD and SD
        // tracks.
        if (RoleController.GetInstance.level >= 110)
        {
            Menu fw = CreateMenu(parent: par);
            fw.onfocus = () => {
                var level = GlobalData.GetInstance.weishi[0];
                var value = GetWeishiValue(level);
                GlobalBehaviour.GetInstance.PlayTts($"仙道威势{level}重，无视神霄和鹤鸣门派玩家{value}%的气魄，{(level < MAX_WEISHI_LEVEL? "点击提升" : "已达上限")}",
                    $"Sendoh power: {level}, ignore {value}% Boldness of players from Shenxiao and Heming faction{(level < MAX_WEISHI_LEVEL ? ", click to upgrade" : ", the upper limit has been reached")}");
            };

            fw.onclick = () =>
            {
                byte curLevel = GlobalData.GetInstance.weishi[0];
                if (curLevel >= MAX_WEISHI_LEVEL)
                {
                    return;
                }

                // The percentage quoted in the prompt is the value after the upgrade. Example:
                // level 3 going to 4 quotes GetWeishiValue(4) = 1.0.
                var value = GetWeishiValue((byte)(curLevel + 1));

                uint itemId = 7701; // 仙道威势石
                string costName = CTableManagerSys.GetObjectBase(itemId).strName;
                int costNum = curLevel * (curLevel * 15 + 25) + 10;// 当前为X重，则升级到X+1重需要花费X*(15X+25)+10个石头，比如：1重->2重，花费1*(15+25)+10=50个神霄石
                // ownNum is read before the dialog opens. The check inside the confirmation
                // compares this captured count, not a fresh one, against costNum. Example: level 0
                // costs 10 stones and level 2 costs 2*(30+25)+10 = 120.
                uint ownNum = GlobalData.GetInstance.GetItemNum(itemId);

                UIBase.CreateMakeSure(
                    $"仙道威势提升至{curLevel + 1}重需要{costNum}个{costName}，你拥有{ownNum}个，提升后无视神霄和鹤鸣门派玩家{value}%的气魄，你确定要继续吗",
                    $"Upgrading Sendoh power to {curLevel + 1} requires {costNum} {costName}, you have {ownNum}. After upgrading, you will ignore {value}% Boldness of players from Shenxiao and Heming faction. Are you sure to continue",
                    () =>
                    {
                        if (GlobalData.GetInstance.SetCancelSafe())
                        {
                            return;
                        }

                        if (ownNum < costNum)
                        {
                            GlobalBehaviour.GetInstance.PlayTts($"需要的{costName}不足", $"Insufficient {costName}");
                            return;
                        }

                        // Upgrade request for the XD track, sent only after the cancel-safe check
                        // and stock check pass.
                        NetClient.ClientSendCommand(new ItemClientCmd.stWeiShiUpgradeClientCmd { idx = (byte)MapDataClientCmd.eWeiShiType.XD });
                    });
            };

            Menu fd = CreateMenu(parent: par);
            fd.onfocus = () => {
                var level = GlobalData.GetInstance.weishi[1];
                var value = GetWeishiValue(level);
                GlobalBehaviour.GetInstance.PlayTts($"佛道威势{level}重，无视普陀和镇魔门派玩家{value}%的气魄，{(level < MAX_WEISHI_LEVEL ? "点击提升" : "已达上限")}",
                    $"Buddhism power: {level}, ignore {value}% Boldness of players from Putuo and Zhenmo faction{(level < MAX_WEISHI_LEVEL ? ", click to upgrade" : ", the upper limit has been reached")}");
            };
            fd.onclick = () =>
            {
                // The same upgrade flow as the XD track, applied to weishi[1] and the FD track.
                byte curLevel = GlobalData.GetInstance.weishi[1];
                if (curLevel >= MAX_WEISHI_LEVEL)
                {
                    return;
                }

                var value = GetWeishiValue((byte)(curLevel + 1));

                uint itemId = 7702; // 佛道威势石
                string costName = CTableManagerSys.GetObjectBase(itemId).strName;
                int costNum = curLevel * (curLevel * 15 + 25) + 10; // 当前为X重，则升级到X+1重需要花费X*(15X+25)+10个石头，比如：1重->2重，花费1*(15+25)+10=50个佛道威势石
                uint ownNum = GlobalData.GetInstance.GetItemNum(itemId);

                UIBase.CreateMakeSure(
                    $"佛道威势提升至{curLevel + 1}重需要{costNum}个{costName}，你拥有{ownNum}个，提升后无视普陀和镇魔门派玩家{value}%的气魄，你确定要继续吗",
                    $"Upgrading Buddhism power to {curLevel + 1} requires {costNum} {costName}, you have {ownNum}. After upgrading, you will ignore {value}% Boldness of players from Putuo and Zhenmo faction. Are you sure to continue",
                    () =>
                    {
                        if (GlobalData.GetInstance.SetCancelSafe())
                        {
                            return;
                        }

                        if (ownNum < costNum)
                        {
                            GlobalBehaviour.GetInstance.PlayTts($"需要的{costName}不足", $"Insufficient {costName}");
                            return;
                        }

                        NetClient.ClientSendCommand(new ItemClientCmd.stWeiShiUpgradeClientCmd { idx = (byte)MapDataClientCmd.eWeiShiType.FD });
                    });
            };

            Menu ww = CreateMenu(parent: par);
            ww.onfocus = () =>
            {
                var level = GlobalData.GetInstance.weishi[2];
                var value = GetWeishiValue(level);
                GlobalBehaviour.GetInstance.PlayTts($"武道威势{level}重，无视偃师和血辰门派玩家{value}%的气魄，{(level < MAX_WEISHI_LEVEL ? "点击提升" : "已达上限")}",
                    $"Wu power: {level}, ignore {value}% Boldness of players from Yanshi and Xuechen faction{(level < MAX_WEISHI_LEVEL ? ", click to upgrade" : ", the upper limit has been reached")}");
            };
            ww.onclick = () =>
            {
                // The same upgrade flow, applied to weishi[2] and the WD track.
                byte curLevel = GlobalData.GetInstance.weishi[2];
                if (curLevel >= MAX_WEISHI_LEVEL)
                {
                    return;
                }

                var value = GetWeishiValue((byte)(curLevel + 1));

                uint itemId = 7703; // 武道威势石
                string costName = CTableManagerSys.GetObjectBase(itemId).strName;
                int costNum = curLevel * (curLevel * 15 + 25) + 10; // 当前为X重，则升级到X+1重需要花费X*(15X+25)+10个石头，比如：1重->2重，花费1*(15+25)+10=50个武道威势石
                uint ownNum = GlobalData.GetInstance.GetItemNum(itemId);

                UIBase.CreateMakeSure(
                    $"武道威势提升至{curLevel + 1}重需要{costNum}个{costName}，你拥有{ownNum}个，提升后无视偃师和血辰门派玩家{value}%的气魄，你确定要继续吗",
                    $"Upgrading Wu power to {curLevel + 1} requires {costNum} {costName}, you have {ownNum}. After upgrading, you will ignore {value}% Boldness of players from Yanshi and Xuechen faction. Are you sure to continue",
                    () =>
                    {
                        if (GlobalData.GetInstance.SetCancelSafe())
                        {
                            return;
                        }

                        if (ownNum < costNum)
                        {
                            GlobalBehaviour.GetInstance.PlayTts($"需要的{costName}不足", $"Insufficient {costName}");
                            return;
                        }

                        NetClient.ClientSendCommand(new ItemClientCmd.stWeiShiUpgradeClientCmd() { idx = (byte)MapDataClientCmd.eWeiShiType.WD });
                    });
            };

            Menu sw = CreateMenu(parent: par);
            sw.onfocus = () =>
            {
                var level = GlobalData.GetInstance.weishi[3];
                var value = GetWeishiValue(level);
                GlobalBehaviour.GetInstance.PlayTts($"神道威势{level}重，无视风扬和蛇蟠门派玩家{value}%的气魄，{(level < MAX_WEISHI_LEVEL ? "点击提升" : "已达上限")}",
                    $"God power: {level}, ignore {value}% Boldness of players from Fengyang and Shepan faction{(level < MAX_WEISHI_LEVEL ? ", click to upgrade" : ", the upper limit has been reached")}");
            };
            sw.onclick = () =>
            {
                // The same upgrade flow, applied to weishi[3] and the SD track.
                byte curLevel = GlobalData.GetInstance.weishi[3];
                if (curLevel >= MAX_WEISHI_LEVEL)
                {
                    return;
                }

                var value = GetWeishiValue((byte)(curLevel + 1));

                uint itemId = 7704; // 神道威势石
                string costName = CTableManagerSys.GetObjectBase(itemId).strName;
                int costNum = curLevel * (curLevel * 15 + 25) + 10; // 当前为X重，则升级到X+1重需要花费X*(15X+25)+10个石头，比如：1重->2重，花费1*(15+25)+10=50个神道威势石
                uint ownNum = GlobalData.GetInstance.GetItemNum(itemId);

                UIBase.CreateMakeSure(
                    $"神道威势提升至{curLevel + 1}重需要{costNum}个{costName}，你拥有{ownNum}个，提升后无视风扬和蛇蟠门派玩家{value}%的气魄，你确定要继续吗",
                    $"Upgrading God power to {curLevel + 1} requires {costNum} {costName}, you have {ownNum}. After upgrading, you will ignore {value}% Boldness of players from Fengyang and Shepan faction. Are you sure to continue",
                    () =>
                    {
                        if (GlobalData.GetInstance.SetCancelSafe())
                        {
                            return;
                        }

                        if (ownNum < costNum)
                        {
                            GlobalBehaviour.GetInstance.PlayTts($"需要的{costName}不足", $"Insufficient {costName}");
                            return;
                        }

                        NetClient.ClientSendCommand(new ItemClientCmd.stWeiShiUpgradeClientCmd() { idx = (byte)MapDataClientCmd.eWeiShiType.SD });
                    });
            };
        }

        Menu combatScore = CreateMenu(parent: par);
        combatScore.onfocus = () => {

            float tmp = 0;
            // tmp is the combined weishi bonus fraction. For each track v, v*(v+1)/2 is computed
            // in integers, which is exact because one factor is even, then scaled by
            // 0.1*0.25*0.01. Example: v = 20 gives 210 and then 0.0525, so four tracks at 20 give
            // 0.21.
            for (int i = 0; i < 4; i++)
            {
                int v = GlobalData.GetInstance.weishi[i];
                tmp += v * (v + 1) / 2 * 0.1f * 0.25f * 0.01f;
            }

            float bg = 0;
            // Each bagua level adds 1.25 to bg, summed over all EBAGUATYPE_COUNT directions.
            for (int i = 0; i < (int)MapDataClientCmd.eBaGuaType.EBAGUATYPE_COUNT; i++)
            {
                int v = GlobalData.GetInstance.bagua[i];
                bg += v * 1.25f;
            }

            // bg1 is qipo raised by the weishi fraction plus the bagua total, each truncated to
            // int. Example: qipo 1000, tmp 0.21 and 40 bagua levels give 1000 + 210 + 50 = 1260.
            int bg1 = data.qipo;
            bg1 += (int)(bg1 * tmp);// 威势
            bg1 += (int)bg;// 八卦

            // Attack score is damage terms times hit terms times the bg1 factor. Example: pdamage
            // 1000, dp+dm 200, ignore sum 100 give 1150. Crit+hit 500 and jiPo+jingShen 200 give
            // 0.6. bg1 500 gives 1.5. The score is 1150*0.6*1.5 = 1035.
            int score1 = (int)((data.pdamage + (data.dpdefvalue + data.dmdefvalue) * 0.5 + data.pdamage * (data.ignorepdef + data.ignoremdef) * 0.0005) *
                ((data.bang + data.atrating) * 0.001 + (data.jiPo + data.jingShen) * 0.0005) * (1 + bg1 * 0.001));
            // Survival score example: maxhp 10000 and defences 400 give 825. resumehp 100 adds
            // 0.05, dodge+bangdef 300 adds 0.3 and geDang+yiZhi 200 adds 0.1, giving 1.45. bg1 500
            // gives 1.5. Truncating 825*1.45*1.5 = 1794.375 gives 1794.
            int score2 = (int)((data.maxhp * 0.0625 + (data.pdefence + data.mdefence) * 0.5) *
                (1 + data.resumehp * 5.0f / data.maxhp + (data.akdodge + data.bangdef) * 0.001 + (data.geDang + data.yiZhi) * 0.0005) * (1 + bg1 * 0.001));

            GlobalBehaviour.GetInstance.PlayTts($"玩家对战攻击评分{score1}，生存评分{score2}，总评分{score1 + score2}",
                $"Player combat Aggressiveness: {score1}, Survivability: {score2}, Total effectiveness: {score1 + score2}");
        };

        Menu score = CreateMenu(parent: par);
        score.onfocus = () => {
            // The monster scores use the same formulas, with npcdamage and npcdefence in place of
            // the bg1 factor.
            int score1 = (int)((data.pdamage + (data.dpdefvalue + data.dmdefvalue) * 0.5 + data.pdamage * (data.ignorepdef + data.ignoremdef) * 0.0005) *
                ((data.bang + data.atrating) * 0.001 + (data.jiPo + data.jingShen) * 0.0005) * (1 + data.npcdamage * 0.001));
            int score2 = (int)((data.maxhp * 0.0625 + (data.pdefence + data.mdefence) * 0.5) *
                (1 + data.resumehp * 5.0f / data.maxhp + (data.akdodge + data.bangdef) * 0.001 + (data.geDang + data.yiZhi) * 0.0005) *
                (1 + data.npcdefence * 0.001));
            GlobalBehaviour.GetInstance.PlayTts($"怪物对战攻击评分{score1}，生存评分{score2}，总评分{score1 + score2}",
                $"Monster combat Aggressiveness: {score1}, Survivability: {score2}, Total effectiveness: {score1 + score2}");
        };

        // Copies an ATTR chat link with argument 0. The bracketed label follows the UseEnglish
        // setting, and the help id is set on the returned button.
        CreateMenuButton("分享", "Share", par, () =>
        {
            PlatformAdaptManage.GetInstance.CopyLinkDataToClipboard(
                GlobalBehaviour.GetInstance.UseEnglish ? "[Fighting Attributes]" : "[战斗属性]", ChatClientCmd.eChatLinkType.ATTR, 0);
        }).helpId = 30181;

        // Static tips tree. Its branches appear only for functions open or levels reached when the
        // subtree is built.
        Menu helpRoot = CreateMenu("查看如何提升战斗实力", "View how to enhance fighting power", par);

        Menu roleLevel = CreateMenu("提升等级", "Upgrade level", helpRoot);
        roleLevel.onclick = () => {
            GlobalBehaviour.GetInstance.PlayTts("提升角色等级可以增加角色基础战斗属性",
                "Upgrading the role level can increase basic fighting attributes");
        };
        Menu stateUp = CreateMenu("提升境界", "Upgrade state level", helpRoot);
        stateUp.onclick = () => {
            GlobalBehaviour.GetInstance.PlayTts("达到一定等级后完成境界任务可提升境界，提升境界可百分比减少受到的伤害",
                "After reaching a certain level, completing the state task can increase the state level. Increasing the state level can reduce the damage received by a percentage");
        };
        Menu godGraph = CreateMenu("神器图鉴", "Artifact", helpRoot);
        {
            Menu getGodGraph = CreateMenu("解锁神器图鉴", "Unlock artifact", godGraph);
            getGodGraph.onclick = () => {
                GlobalBehaviour.GetInstance.PlayTts("根据神器传闻解锁神器图鉴可增加相应属性",
                    "According to artifact legend, unlocking artifact can increase corresponding attributes");
            };
            Menu upGodGraph = CreateMenu("神器开光", "Upgrade artifact level", godGraph);
            upGodGraph.onclick = () => {
                GlobalBehaviour.GetInstance.PlayTts("神器开光可提升神器等级，增加神器属性，神器5级后解锁神器技能",
                    "Upgrading the level of Artifact can increase its attributes, and unlocking the Artifact skill after level 5");
            };
        }

        // Each IsFuncOpen check is evaluated once here, so a function opened later does not add
        // its tips to an already built subtree.
        if (GlobalData.GetInstance.IsFuncOpen(MapDataClientCmd.eFuncOpen.ePlatForm_zhuangbei))
        {
            Menu upEquip = CreateMenu("提升装备", "Upgrade equipments", helpRoot);
            {
                Menu makeEquip = CreateMenu("制作装备", "Make equipment", upEquip);
                makeEquip.onclick = () => {
                    GlobalBehaviour.GetInstance.PlayTts("在各处武器大师、防具大师、饰品大师处制作更高等级的装备，提升装备基础属性",
                        "Make higher-level equipment at various weapon masters, armor masters, and jewelry masters to enhance the basic attributes of the equipment");
                };
                Menu recastEquip = CreateMenu("装备重铸", "Equipment recast", upEquip);
                recastEquip.onclick = () => {
                    GlobalBehaviour.GetInstance.PlayTts("重铸装备可能使装备获得更好的属性",
                        "Recasting equipment may give it better attributes");
                };
                Menu inlayEquip = CreateMenu("装备镶嵌", "Equipment inlay", upEquip);
                inlayEquip.onclick = () => {
                    GlobalBehaviour.GetInstance.PlayTts("将魂石或魂玉镶嵌在已开孔的装备上提升装备的属性",
                        "Inlay soul stones or soul jade on equipment with holes to enhance its attributes");
                };
                Menu upEquipment = CreateMenu("装备精炼", "Equipment refine", upEquip);
                upEquipment.onclick = () => {
                    GlobalBehaviour.GetInstance.PlayTts("提升装备的精炼等级可以百分比提升装备的基础属性",
                        "Improving the refining level of equipment can increase its basic attributes by a percentage");
                };
            }
        }

        if (GlobalData.GetInstance.IsFuncOpen(MapDataClientCmd.eFuncOpen.ePlatForm_jineng))
        {
            Menu upSkill = CreateMenu("提升技能", "Upgrade skills", helpRoot);
            {
                Menu upFightSkill = CreateMenu("提升战斗技能", "Upgrade Fighting skills", upSkill);
                upFightSkill.onclick = () => {
                    GlobalBehaviour.GetInstance.PlayTts($"提升战斗技能可以提升技能效果，当前所有战斗技能等级之和{GlobalData.GetInstance.MaxActiveLv}，当前可提升到最高等级之和{GlobalData.GetInstance.MaxLearnLv}",
                        $"Improving fighting skills can enhance skill effectiveness. The sum of all fighting skill levels: {GlobalData.GetInstance.MaxActiveLv}, it can be upgraded to the sum of the highest levels: {GlobalData.GetInstance.MaxLearnLv}");
                };
                Menu upMentalSkill = CreateMenu("提升心法技能", "Upgrade Mental skills", upSkill);
                upMentalSkill.onclick = () => {
                    // The mental-skill ceiling is four per role level. Example: level 100 gives a
                    // combined maximum of 400.
                    int maxMentalLv = RoleController.GetInstance.level * 4;
                    GlobalBehaviour.GetInstance.PlayTts($"提升心法技能可以提升心法增加的战斗属性，当前所有心法技能等级之和{GlobalData.GetInstance.MaxMentalLv}，当前可提升到最高等级之和{maxMentalLv}",
                        $"Improving mental skills can increase fighting attributes. The sum of all mental skill levels: {GlobalData.GetInstance.MaxMentalLv},  can now be upgraded to the sum of the highest levels: {maxMentalLv}");
                };

            }
        }

        if (GlobalData.GetInstance.IsFuncOpen(MapDataClientCmd.eFuncOpen.ePlatForm_zhanling))
        {
            Menu upBall = CreateMenu("提升战灵", "Upgrade war spirit", helpRoot);
            {
                Menu wearBall = CreateMenu("穿戴战灵", "Wear war spirit", upBall);
                wearBall.onclick = () => {
                    GlobalBehaviour.GetInstance.PlayTts("穿戴更高品质的战灵拥有更高的基础属性，更高的技能触发概率",
                        "Higher quality war spirits have higher basic attributes and higher skill triggering probability");
                };
                Menu upBallLevel = CreateMenu("提升战灵等级", "Upgrade war spirit level", upBall);
                upBallLevel.onclick = () => {
                    GlobalBehaviour.GetInstance.PlayTts("提升战灵等级可提升战灵属性", "Upgrading the level of War Spirit can increase its attributes");
                };
                Menu upBallStar = CreateMenu("提升战灵星级", "Upgrade war spirit star level", upBall);
                upBallStar.onclick = () => {
                    GlobalBehaviour.GetInstance.PlayTts("提升战灵星级可提升战灵技能效果", "Upgrading the star level of War Spirit Star can enhance the effectiveness of the skill");
                };
            }
        }

        if (GlobalData.GetInstance.IsFuncOpen(MapDataClientCmd.eFuncOpen.ePlatForm_weekcopy))
        {
            Menu upHole = CreateMenu("提升穴位", "Upgrade acupoint", helpRoot);
            upHole.onclick = () => {
                GlobalBehaviour.GetInstance.PlayTts("提升穴位等级可以增加角色战斗属性", "Upgrading the level of Acupoint can increase fighting attributes");
            };
        }

        if (GlobalData.GetInstance.IsFuncOpen(MapDataClientCmd.eFuncOpen.ePlatForm_pet))
        {
            Menu upPet = CreateMenu("提升宠物", "Upgrade pets", helpRoot);
            {
                Menu takePet = CreateMenu("宠物出战", "Pet fighting", upPet);
                takePet.onclick = () => {
                    GlobalBehaviour.GetInstance.PlayTts("携带更多宠物可连续让更多宠物出战帮助自己战斗",
                        "Carrying more pets can continuously allow more pets to participate in battles to help you fight");
                };
                Menu xsPet = CreateMenu("宠物洗髓", "Pet reset", upPet);
                xsPet.onclick = () => {
                    GlobalBehaviour.GetInstance.PlayTts("重置宠物资质和驭兽技能可能使宠物拥有更好的属性和技能",
                        "Resetting pet talents and beast control skills may give pets better attributes and skills");
                };
                Menu bqPet = CreateMenu("宠物气魄", "Pet boldness", upPet);
                bqPet.onclick = () => {
                    GlobalBehaviour.GetInstance.PlayTts("对宠物使用兽影魂魄可提升宠物气魄属性", "Using Pet boldness piece on a pet can increase its boldness attribute");
                };
            }
        }

        if (GlobalData.GetInstance.IsFuncOpen(MapDataClientCmd.eFuncOpen.ePlatForm_jingMai))
        {
            Menu upJingmai = CreateMenu("提升经脉", "Upgrade meridians", helpRoot);
            upJingmai.onclick = () => {
                GlobalBehaviour.GetInstance.PlayTts("提升经脉等级可以增加角色战斗属性", "Upgrading the level of Meridians can increase fighting attributes");
            };
        }

        if (GlobalData.GetInstance.IsFuncOpen(MapDataClientCmd.eFuncOpen.ePlatForm_dragon))
        {
            Menu upTotem = CreateMenu("提升龙魂图腾", "Upgrade dragon spirit and totem", helpRoot);
            {
                Menu updragonsoul = CreateMenu("提升龙魂等级", "Upgrade dragon spirit level", upTotem);
                updragonsoul.onclick = () => {
                    GlobalBehaviour.GetInstance.PlayTts("提升龙魂等级可提升龙魂属性", "Upgrading the level of dragon spirit can increase its attributes");
                };
                Menu uptotemstar = CreateMenu("提升图腾星级", "Upgrade totem star level", upTotem);
                uptotemstar.onclick = () => {
                    GlobalBehaviour.GetInstance.PlayTts("提升图腾星级可提升龙魂附加等级，达到一定星级时还可解锁或提升图腾技能", "Upgrading the totem star level can increase the additional level of Dragon Spirit, and when reaching a certain star level, it can unlock or enhance totem skills");
                };
            }
        }

        // Level-based tips use the RoleController level, read at build time.
        if (RoleController.GetInstance.level >= 85)
        {
            Menu upZhenqi = CreateMenu("提升卦象", "Upgrade Eight Divination", helpRoot);
            upZhenqi.onclick = () => {
                GlobalBehaviour.GetInstance.PlayTts("提升八卦方位等级可以在对指定方向造成伤害和受到指定方向伤害时临时提升自身一定气魄",
                    "Upgrading the Eight Divination directional level can temporarily enhance your Boldness when dealing damage to or receiving damage from a specified direction");
            };
        }

        if (RoleController.GetInstance.level >= 110)
        {
            Menu upWS = CreateMenu("提升威势", "Upgrade power", helpRoot);
            upWS.onclick = () => {
                GlobalBehaviour.GetInstance.PlayTts("提升仙/佛/神/武道威势可以百分比忽视相应门派玩家的一部分气魄",
                    "Upgrading Sendoh / Buddhism / Wu / God power can ignore some Boldness of players from corresponding faction");
            };
        }

        if (RoleController.GetInstance.level >= 120)
        {
            Menu upShengxiao = CreateMenu("提升生肖", "Upgrade Chinese Zodiac", helpRoot);
            upShengxiao.onclick = () => {
                GlobalBehaviour.GetInstance.PlayTts("提升生肖可以增加角色气魄属性", "Upgrading Chinese Zodiac can increase Boldness attributes");
            };
        }

        // Astrolabe tips appear only when zhuansheng is exactly 2.
        if (RoleController.GetInstance.zhuansheng == 2)
        {
            Menu upXingpan = CreateMenu("提升星盘", "Upgrade astrolabe", helpRoot);
            { 
                Menu upXingpanLevel = CreateMenu("星变", "Upgrade star level", upXingpan);
                upXingpanLevel.onclick = () => {
                    GlobalBehaviour.GetInstance.PlayTts("提升星位等级可百分比提升星位属性", "Upgrade the level of star can increase its attributes by a percentage");
                };
                Menu upXingpanAttr = CreateMenu("占星", "Remake star attribute", upXingpan);
                upXingpanAttr.onclick = () => {
                    GlobalBehaviour.GetInstance.PlayTts("重新生成星位属性可能获得更高的属性，还有概率获得星盘技能", "Remaking star attributes may result in higher attributes, there is a probability of obtaining astrolabe skills");
                };
            }
        }

        // Uses RoleInfo.level, the same source as the meditation entries in the basic attributes.
        if (150 <= GlobalData.GetInstance.RoleInfo.level)
        {
            Menu upShenjing = CreateMenu("提升神境", "Upgrade meditation state level", helpRoot);
            upShenjing.onclick = () =>
            {
                GlobalBehaviour.GetInstance.PlayTts("提升神境等级可以增加角色气魄属性", "Upgrading the level of Meditation state can increase Boldness attributes");
            };
        }

        Menu show = CreateMenu("提升限时属性", "Enhance time limited attributes", helpRoot);
        // Plain text entries with no handlers, listed under the limited-time tips.
        CreateMenu("在帮派朱雀堂物资商店中可使用帮贡购买可在1小时内提升角色各种属性的药水",
            "At the Zhuque Hall supplies store of the gang, you can use Gang contribution to purchase potions that can enhance various attributes of your character within 1 hour", show);
        CreateMenu("将祈福树摆放在自己家园中可进行祈福，祈福后可获得持续12小时的临时属性，祈福树可在仙石商店中购买",
            "After placing the Blessing tree in your home, you can bless for increasing temporary attributes lasting for 12 hours. The Blessing tree can be purchased from the Diamond shop", show);
        CreateMenu("使用魔王令可在30天内增加猎魔等级、御魔等级和气魄属性，魔王令可在仙石商店中购买",
            "By using the Devil's token, you can increase your Monster damage level, Monster defence level, and Boldness attributes within 30 days. The Devil's token can be purchased from the Diamond shop", show);
        CreateMenu("使用玉如意可在30天内百分比增加生命上限，玉如意可在仙石商店中购买",
            "Using Jade Ruyi can increase your Max HP by a percentage within 30 days. The Jade Ruyi can be purchased from the Diamond shop", show);
        CreateMenu("参与某些活动可获得增加角色属性的称号",
            "Participating in certain activities can earn titles that increase character attributes", show);
    }

    /// <summary>
    /// 获取威势对应的属性值
    /// </summary>
    /// <param name="level">威势等级</param>
    public static string GetWeishiValue(byte level)
    {
        // v*(v+1)/2 is exact in integer arithmetic before scaling by 0.1 and formatting with one
        // decimal. Example: level 3 gives 6 and then "0.6", and level 20 gives 210 and then
        // "21.0".
        return (level * (level + 1) / 2 * 0.1f).ToString("0.0");
    }
    /// <summary>
    /// Creates an unlabelled child with the given help id and attaches onFocus as its only handler.
    /// </summary>
    void CreateMenuAttr(Menu par, ushort helpId, System.Action onFocus)
    {
        CreateMenu(null, null, par, helpId).onfocus = onFocus;
    }

    /// <summary>
    /// Rebuilds the title list: first the titles in titleDict, then relationship titles for spouse,
    /// master, each student and sworn group. Each entry's click records the title and player
    /// through OnClickTitle.
    /// </summary>
    public void UpdateTitleList()
    {
        DelAllMenu(titleListMenu);
        foreach (MapDataClientCmd.stTitleInfo title in GlobalData.GetInstance.titleDict.Values)
        {
            // Table row for this owned title, found by id and level and captured by both closures.
            TitleTable titleTable = CTableManagerSys.GetTitle(title.title, title.level);

            Menu titleMenu = CreateMenu(parent: titleListMenu);
            titleMenu.onfocus = () =>
            {
                string dateCn = null;
                string enDate = null;
                // Only a positive time adds a remaining-time clause. Otherwise no duration is
                // spoken.
                if (title.time > 0)
                {
                    string strtime = CGameTime.Instance.GetSecStamp(title.time);
                    dateCn = $"，剩余{strtime}";
                    enDate = ", remain " + strtime;
                }
                string activeCn = null;
                string enAvtive = null;
                // Owned titles count as active when titleId matches. titleArg is not compared
                // here.
                if (RoleController.GetInstance.titleId == title.title)
                {
                    activeCn = "，激活显示中";
                    enAvtive = ", displaying actived";
                }
                GlobalBehaviour.GetInstance.PlayTts(titleTable.name + dateCn + "，" + titleTable.des + activeCn, titleTable.name + enDate + ", " + titleTable.des + enAvtive);
            };
            titleMenu.onclick = () =>
            {
                // Owned titles pass an empty player, which the active checks treat as matching any
                // titleArg.
                OnClickTitle(titleTable, "");
            };
        }

        string spouseName = GlobalData.GetInstance.mySpouse;
        if (!string.IsNullOrEmpty(spouseName))
        {
            // The spouse title id depends on gender, and its level comes from xianlvTitle.
            ushort titleid = GlobalData.GetInstance.IsMale() ? (ushort)1008 : (ushort)1009;
            TitleTable tb = CTableManagerSys.GetTitle(titleid, GlobalData.GetInstance.xianlvTitle);
            Menu titleMenu = CreateMenu(parent: titleListMenu);
            titleMenu.onfocus = () =>
            {
                OnFocusTitle(titleid, spouseName, tb.name);
            };
            titleMenu.onclick = () =>
            {
                OnClickTitle(tb, spouseName);
            };
        }
        uint master = GlobalData.GetInstance.myMaster;
        // The master entry needs a nonzero id that is also present in mFriendRelation to supply
        // the name.
        if (master > 0 && GlobalData.GetInstance.mFriendRelation.ContainsKey(master))
        {
            string masterName = GlobalData.GetInstance.mFriendRelation[master].name;
            TitleTable tb = CTableManagerSys.GetTitle(1005, 1);
            Menu titleMenu = CreateMenu(parent: titleListMenu);
            titleMenu.onfocus = () =>
            {
                OnFocusTitle(1005, masterName, tb.name);
            };
            titleMenu.onclick = () =>
            {
                OnClickTitle(tb, masterName);
            };
        }
        List<uint> students = GlobalData.GetInstance.myStudent;
        // One entry per student whose id has a name in mFriendRelation. Unknown ids are skipped.
        for (int i = 0; i < students.Count; i++)
        {
            uint student = students[i];
            if (!GlobalData.GetInstance.mFriendRelation.ContainsKey(student)) continue;
            string studentName = GlobalData.GetInstance.mFriendRelation[student].name;
            TitleTable tb = CTableManagerSys.GetTitle(1006, 1);
            Menu titleMenu = CreateMenu(parent: titleListMenu);
            titleMenu.onfocus = () =>
            {
                OnFocusTitle(1006, studentName, tb.name);
            };
            titleMenu.onclick = () =>
            {
                OnClickTitle(tb, studentName);
            };
        }
        string sworn = GlobalData.GetInstance.swornName;
        // The sworn entry appears only when swornName is non-empty, and that name fills the
        // template.
        if (!string.IsNullOrEmpty(sworn))
        {
            TitleTable tb = CTableManagerSys.GetTitle(1007, 1);
            Menu titleMenu = CreateMenu(parent: titleListMenu);
            titleMenu.onfocus = () =>
            {
                OnFocusTitle(1007, sworn, tb.name);
            };
            titleMenu.onclick = () =>
            {
                OnClickTitle(tb, sworn);
            };
        }

        // If focus was inside the list and the rebuild left it empty, focus moves back to the list
        // node.
        if (IsFocusInMenu(titleListMenu))
        {
            if (titleListMenu.IsEmpty)
            {
                JumpMenu(titleListMenu, false);
            }
        }
    }

    /// <summary>
    /// Speaks a relationship title with player substituted for %s, in the same text for both
    /// languages. The active marker is added only when both titleId and titleArg match.
    /// </summary>
    void OnFocusTitle(ushort titleid, string player, string titleName)
    {
        string cnDes, enDes;

        cnDes = titleName.Replace("%s", player);

        enDes = titleName.Replace("%s", player);

        if (RoleController.GetInstance.titleId == titleid && RoleController.GetInstance.titleArg == player)
        {
            cnDes += "，激活显示中";
            enDes += ", displaying actived";
        }

        GlobalBehaviour.GetInstance.PlayTts(cnDes, enDes);
    }

    /// <summary>
    /// Records the chosen title and player for the switch, share and back handlers, then enters the
    /// hidden switch entry.
    /// </summary>
    void OnClickTitle(TitleTable title, string player)
    {
        curTitleRecord = title;
        curTitlePlayer = player;

        JumpMenu(switchTitleMenu, true);
    }

    void OnFocusSwitchTitle()
    {
        string cnActive, enAvtive;
        // The title is active when the id matches and either no player is attached or titleArg
        // equals that player. The spoken action is cancel or activate to match.
        if (RoleController.GetInstance.titleId == curTitleRecord.id &&
            (string.IsNullOrEmpty(curTitlePlayer) || RoleController.GetInstance.titleArg == curTitlePlayer))
        {
            cnActive = "取消显示";
            enAvtive = "Cancel display.";
        }
        else
        {
            cnActive = "激活显示";
            enAvtive = "Active display.";
        }

        GlobalBehaviour.GetInstance.PlayTts(cnActive, enAvtive);
    }

    void OnClickSwitchTitle()
    {
        // The same active test decides which command the confirmation sends.
        if (RoleController.GetInstance.titleId == curTitleRecord.id &&
            (string.IsNullOrEmpty(curTitlePlayer) || RoleController.GetInstance.titleArg == curTitlePlayer))
        {
            UIBase.CreateMakeSure("你确定要取消显示此称号吗", "Are you sure to cancel show this title", delegate ()
            {
                // dwTitle 0 asks the server to stop showing any title.
                NetClient.ClientSendCommand(new MapDataClientCmd.stReqSetTitleClientCmd
                {
                    dwTitle = 0,
                }, false);
            });
        }
        else
        {
            UIBase.CreateMakeSure("你确定要显示此称号吗", "Are you sure to show this title", delegate ()
            {
                // curTitleRecord and curTitlePlayer are read when the user confirms, not when the
                // dialog opens.
                NetClient.ClientSendCommand(new MapDataClientCmd.stReqSetTitleClientCmd
                {
                    dwTitle = curTitleRecord.id,
                    level = curTitleRecord.level,
                    titleName = curTitlePlayer,
                }, false);
            });
        }
    }

    void OnShareTitle()
    {
        // The link argument packs id and level as id * 100 + level in uint. Example: id 12 and
        // level 3 give 1203. The packing stays distinct only while level is below 100.
        PlatformAdaptManage.GetInstance.CopyLinkDataToClipboard(
                "[" + curTitleRecord.name.Replace("%s", curTitlePlayer) + "]",
                ChatClientCmd.eChatLinkType.TITLE, curTitleRecord.id * 100u + curTitleRecord.level);
    }

    void OnTitleDetailBack()
    {
        // Returns to the title at curIndex, or to the list node itself when it has no children.
        if (titleListMenu.menuList.Count > 0)
        {
            JumpMenu(titleListMenu.menuList[titleListMenu.curIndex], true);
        }
        else
        {
            JumpMenu(titleListMenu, true);
        }
    }
}
