/*
 * Builds a spoken leaderboard screen. Its menu tree holds one entry per ranking type, and a hidden
 * shared list menu is filled with rows as the server answers page requests. Init creates the type
 * menus and the shared list, and selecting a type clears the old rows and calls RequestRankInfo
 * for page 1. UpdateRankInfo handles each response: it writes the player's own standing into entry
 * 0, fills or reuses row entries whose index equals the rank number, deletes surplus rows and, on
 * a fresh selection, moves focus to entry 0. Row focus handlers request neighbouring pages as the
 * user scrolls, so the click, response and focus paths share lastPage, lastSearch, curType and
 * curTotalNum.
 */
using System.Collections.Generic;
using UnityEngine;

public class RankLayer : UIBase
{
    /// <summary>
    /// Maps each ranking type byte to the menu that selects it; the key is what RequestRankInfo
    /// later sends as the type. Activity rankings exist only if their activity was present at Init.
    /// The back handlers index this with curType, so a response type must have an entry here or the
    /// lookup throws.
    /// </summary>
    Dictionary<byte, Menu> rankMenus;
    /// <summary>
    /// Page most recently requested or received for the current type. A value of 0 marks a freshly
    /// selected type, which makes the next response move focus to the summary entry.
    /// </summary>
    byte lastPage;
    /// <summary>
    /// Type whose rows currently fill option; selecting the same type again reuses those rows
    /// instead of asking the server.
    /// </summary>
    byte lastSearch;
    /// <summary>
    /// Hidden container for the list view: entry 0 is the player's own standing and entry n holds
    /// rank n, so the focused index doubles as the rank number.
    /// </summary>
    Menu option;
    /// <summary>
    /// Type and total entry count from the latest response; curTotalNum is capped at 10 for types
    /// 15 to 30 and bounds the paging done in the row focus handler.
    /// </summary>
    byte curType, curTotalNum;
    protected override void Init()
    {
        AudioManager.GetInstance.PlayAudio("Sound/ui/Rank");
        curType = curTotalNum = 0;
        rankMenus = new Dictionary<byte, Menu>();
        // Each fixed ranking type gets a menu built from its two display names, plus the help id
        // stored right after it.
        rankMenus[(byte)MapDataClientCmd.ePaiHangType.ePaiHangType_Level] = CreateMenu("等级排行", "Level Ranking");
        rankMenus[(byte)MapDataClientCmd.ePaiHangType.ePaiHangType_Level].helpId = 30089;
        rankMenus[(byte)MapDataClientCmd.ePaiHangType.ePaiHangType_Achievement] = CreateMenu("成就排行", "Achievement Ranking");
        rankMenus[(byte)MapDataClientCmd.ePaiHangType.ePaiHangType_Achievement].helpId = 30092;
        rankMenus[(byte)MapDataClientCmd.ePaiHangType.ePaiHangType_DemonTower] = CreateMenu("锁妖塔排行", "Demon tower Ranking");
        rankMenus[(byte)MapDataClientCmd.ePaiHangType.ePaiHangType_DemonTower].helpId = 30093;
        rankMenus[(byte)MapDataClientCmd.ePaiHangType.ePaiHangType_Union] = CreateMenu("帮派排行", "Gang Ranking");
        rankMenus[(byte)MapDataClientCmd.ePaiHangType.ePaiHangType_Union].helpId = 30094;
        rankMenus[(byte)MapDataClientCmd.ePaiHangType.ePaiHangType_UnionFight] = CreateMenu("帮战排行", "Gang Battle Ranking");
        rankMenus[(byte)MapDataClientCmd.ePaiHangType.ePaiHangType_UnionFight].helpId = 30191;
        rankMenus[(byte)MapDataClientCmd.ePaiHangType.ePaiHangType_KeJu] = CreateMenu("科举排行", "Examination Ranking");
        rankMenus[(byte)MapDataClientCmd.ePaiHangType.ePaiHangType_KeJu].helpId = 30192;
        rankMenus[(byte)MapDataClientCmd.ePaiHangType.ePaiHangType_ZhanChang] = CreateMenu("战场排行", "Battlefield ranking");
        rankMenus[(byte)MapDataClientCmd.ePaiHangType.ePaiHangType_ZhanChang].helpId = 30193;
        rankMenus[(byte)MapDataClientCmd.ePaiHangType.ePaiHangType_XiaYi] = CreateMenu("侠义排行", "Errantry ranking");
        rankMenus[(byte)MapDataClientCmd.ePaiHangType.ePaiHangType_XiaYi].helpId = 30194;
        rankMenus[(byte)MapDataClientCmd.ePaiHangType.ePaiHangType_MeiLi] = CreateMenu("魅力排行", "Glamour ranking");
        rankMenus[(byte)MapDataClientCmd.ePaiHangType.ePaiHangType_MeiLi].helpId = 30195;
        rankMenus[(byte)MapDataClientCmd.ePaiHangType.ePaiHangType_Love] = CreateMenu("恩爱排行", "Love ranking");
        rankMenus[(byte)MapDataClientCmd.ePaiHangType.ePaiHangType_Love].helpId = 30196;
        rankMenus[(byte)MapDataClientCmd.ePaiHangType.ePaiHangType_Friend] = CreateMenu("情义排行", "Sworn ranking");
        rankMenus[(byte)MapDataClientCmd.ePaiHangType.ePaiHangType_Friend].helpId = 30197;
        rankMenus[(byte)MapDataClientCmd.ePaiHangType.ePaiHangType_TongBao] = CreateMenu("通宝排行", "Currency ranking");
        rankMenus[(byte)MapDataClientCmd.ePaiHangType.ePaiHangType_TongBao].helpId = 30211;

        // Card rankings sit under their own parent with a current-round and a last-round submenu
        // instead of at the top level.
        Menu menu0 = CreateMenu("生死境排行", "Alive-Dead Rank");
        menu0.helpId = 30212;
        Menu menu_Current = CreateMenu("本季排行", "Current Round", menu0);
        Menu menu_Last = CreateMenu("上季排行", "Last Round", menu0);
        // cardindex steps 0, 2, ..., 14, eight passes: the first stores key 15 under the current
        // round and 16 under the last round, the last stores 29 and 30, which is why
        // UpdateRankInfo treats 15 to 30 as card types. Each pair is named after the card with id
        // cardindex + 1, i.e. ids 1, 3, ..., 15.
        for (int cardindex = 0; cardindex < 16; cardindex += 2)
        {
            int rankIndex = 15 + cardindex;
            CardBase cb = CTableManagerSys.GetCardBase((byte)(cardindex + 1));
            rankMenus[(byte)rankIndex] = CreateMenu(cb.strName + "排行", "Rank of " + cb.strName, menu_Current);
            rankMenus[(byte)(rankIndex + 1)] = CreateMenu(cb.strName + "排行", "Rank of " + cb.strName, menu_Last);

        }
        rankMenus[(byte)(MapDataClientCmd.ePaiHangType.ePaiHangType_ghost)] = CreateMenu("鬼境冰潭排行", "Ghost land ranking");
        // Activity rankings are added only when the matching activity key is in spActivityDict
        // when the layer opens; a response for a type missing here would fail at
        // rankMenus[curType].
        if (GlobalData.GetInstance.spActivityDict.ContainsKey((byte)(SA_Opt.SAT_BowCircular)))
            rankMenus[(byte)(MapDataClientCmd.ePaiHangType.ePaiHangType_assistance)] = CreateMenu("助力排行", "Assistance ranking");
        if (GlobalData.GetInstance.spActivityDict.ContainsKey((byte)(SA_Opt.SAT_IceSkating)))
            rankMenus[(byte)(MapDataClientCmd.ePaiHangType.ePaiHangType_IceSkating)] = CreateMenu("滑冰排行", "Ice Skating  ranking");
        if (GlobalData.GetInstance.spActivityDict.ContainsKey((byte)(SA_Opt.SAT_DragonBoat)))
            rankMenus[(byte)(MapDataClientCmd.ePaiHangType.ePaiHangType_longZhou)] = CreateMenu("赛龙舟排行", "Dragon Boat ranking");


        // The list container starts with exactly one child, the summary entry at index 0, and
        // stays hidden until a response jumps into it.
        option = CreateMenu(null, null);
        CreateMenu(null, null, option);
        HideMenu(option);
        foreach (var item in rankMenus)
        {
            item.Value.menuList = new List<Menu>();
            item.Value.onclick = () => {
                // Selecting the type already loaded, with at least one row present, returns to the
                // row last focused (option.curIndex) without sending a new request.
                if (lastSearch == item.Key && option.menuList.Count > 1)
                {
                    JumpMenu(option.menuList[option.curIndex]);
                    return;
                }

                // On a new selection, lastPage = 0 flags the coming response as the first so it
                // focuses the summary. All rows past index 0 are removed so rows of the previous
                // type cannot linger.
                lastSearch = item.Key;
                lastPage = 0;
                if (option.menuList.Count > 1)
                {
                    option.menuList.RemoveRange(1, option.menuList.Count - 1);
                }
                RequestRankInfo(item.Key, 1);
            };
        }

        FocusCurMenu();
    }



    /// <summary>
    /// Applies one page of ranking data. It sets curType and curTotalNum, writes the summary into
    /// entry 0, chooses the two spoken row templates, then fills entries from (page - 1) * 20 + 1
    /// onward.
    /// </summary>
    public void UpdateRankInfo(MapDataClientCmd.stReqPaiHangClientCmd cmd)
    {
        curType = cmd.type;
        curTotalNum = cmd.totalNum;
        string ttsFormat1 = null;
        string ttsFormat2 = null;

        // 带子排行
        if (curType >= 15 && curType <= 30)
        {
            // Card rankings show at most 10 entries; capping curTotalNum here also keeps the focus
            // handler from requesting a second page.
            curTotalNum = (byte)Mathf.Min(10, (int)cmd.totalNum);

            string prompt = string.Empty;
            string ttsPrompt = string.Empty;
            // Maps the type to its card pair: types 15 and 16 give cardid 1, 17 and 18 give 2, up
            // to 29 and 30 giving 8. The gap prompt is built only when dwBodyID is cardid * 2 or
            // cardid * 2 - 1, e.g. for type 17 only with dwBodyID 3 or 4.
            int cardid = (curType - 15) / 2 + 1;
            int dif = cardid * 2 - (int)GlobalData.GetInstance.RoleInfo.dwBodyID;
            if (dif == 0 || dif == 1)
            {
                // The gap prompt needs the row above the player among the returned rows. Unranked
                // (myRank 0) needs at least one row, rank r needs num >= r, and rank 1 has nobody
                // above and gets no prompt.
                if (cmd.num >= Mathf.Max(1, (int)cmd.myRank) && cmd.myRank != 1)
                {
                    ulong up = 0;
                    if (cmd.myRank == 0)
                    {
                        // Unranked: compare with the last returned row, info[num - 1], so the text
                        // gives the points missing to reach that place.
                        up = cmd.info[cmd.num - 1].up;
                        // Only when up >= cmd.up; the difference is ulong, and a neighbour with
                        // fewer points would wrap it to a huge value.
                        if (up >= cmd.up)
                        {
                            prompt = string.Format("，比第{0}名低{1}分", cmd.num, up - cmd.up);
                            ttsPrompt = string.Format(", {1} points lower than the {0}th player.", cmd.num, up - cmd.up);
                        }
                    }
                    else
                    {
                        // Ranked r: info[r - 2] is rank r - 1 when this is page 1, e.g. myRank 3
                        // reads info[1], second place.
                        up = cmd.info[cmd.myRank - 2].up;
                        if (up >= cmd.up)
                        {
                            prompt = string.Format("，还差{0}分就可以提升1个名次", up - cmd.up);
                            ttsPrompt = string.Format(", There's still {0} to go up one place.", up - cmd.up);
                        }
                    }
                }
            }

            // myRank 0 means the player is outside the list, so the text shows "after totalNum"
            // instead of a place.
            if (cmd.myRank == 0)
            {
                SetMenuName(option.menuList[0], string.Format("我的排行{0}以后，积分{1}{2}", cmd.totalNum, cmd.up, prompt), string.Format("My ranking {0} later, Score {1}{2}", cmd.totalNum, cmd.up, ttsPrompt));
            }
            else
            {
                SetMenuName(option.menuList[0], string.Format("我的排行{0}，积分{1}{2}", cmd.myRank, cmd.up, prompt), string.Format("My ranking {0}, Score {1}{2}", cmd.myRank, cmd.up, ttsPrompt));
            }
            // The back handler reads curType when invoked, so it returns to the menu of whichever
            // type was loaded last.
            option.menuList[0].onback = () => {
                JumpMenu(rankMenus[curType]);
            };

            // Card row template: {0} rank, {1} name, {2} score, {3} level text, all filled in by
            // the row focus handler.
            ttsFormat1 = "{0} {1}，积分{2}，等级 {3}";
            ttsFormat2 = "No.{0}, {1}, Score {2}, level {3}";

        }
        else
        {
            // Non-card types choose summary text and row templates per type. When ranked, the
            // summary shows the player's value from cmd.up; when unranked, a few types show a
            // locally held value instead.
            switch ((MapDataClientCmd.ePaiHangType)curType)
            {
                case MapDataClientCmd.ePaiHangType.ePaiHangType_Level:
                    if (cmd.myRank == 0)
                    {
                        // Unranked: level and wing value come from the local role, since cmd.up is
                        // not read on this path.
                        uint level = RoleController.GetInstance.level;
                        uint wing = RoleController.GetInstance.zhuansheng;
                        SetMenuName(option.menuList[0], string.Format("我的排行{0}以后，等级{1}{2}", cmd.totalNum, wing == 2 ? "飞升" : wing == 1 ? "转生" : "", level), string.Format("My ranking {0} later, level {1}{2}", cmd.totalNum, wing == 2 ? "Wing-soared" : wing == 1 ? "Reincarnation " : "", level));
                    }
                    else
                    {
                        // Ranked: cmd.up packs the level in its low 16 bits and the wing value
                        // from bit 32 upward. E.g. up = (2 << 32) | 85 reads as wing 2 (飞升 prefix)
                        // and level 85; wing 1 gives 转生 and any other value no prefix.
                        uint level = (uint)(cmd.up & 0xFFFF);
                        uint wing = (uint)(cmd.up >> 32);
                        SetMenuName(option.menuList[0], string.Format("我的排行{0}，等级{1}{2}", cmd.myRank, wing == 2 ? "飞升" : wing == 1 ? "转生" : "", level), string.Format("My ranking {0}, level {1}{2}", cmd.myRank, wing == 2 ? "Wing-soared" : wing == 1 ? "Reincarnation " : "", level));
                    }

                    // Here {2} and {3} sit side by side, so a row whose value slot is empty reads
                    // as just the prefixed level.
                    ttsFormat1 = "{0} {1}，等级{2}{3}";
                    ttsFormat2 = "No.{0}, {1}, level {2}{3}";
                    break;
                case MapDataClientCmd.ePaiHangType.ePaiHangType_Achievement:
                    if (cmd.myRank == 0)
                    {
                        SetMenuName(option.menuList[0], string.Format("我的排行{0}以后，成就点数{1}", cmd.totalNum, GlobalData.GetInstance.AchievementPoint), string.Format("My ranking {0} later, achievement point {1}", cmd.totalNum, GlobalData.GetInstance.AchievementPoint));
                    }
                    else
                    {
                        SetMenuName(option.menuList[0], string.Format("我的排行{0}，成就点数{1}", cmd.myRank, cmd.up), string.Format("My ranking {0}, achievement point {1}", cmd.myRank, cmd.up));
                    }

                    ttsFormat1 = "{0} {1}，成就点数{2}，等级{3}";
                    ttsFormat2 = "No.{0}, {1}, achievement point {2}, level {3}";
                    break;
                case MapDataClientCmd.ePaiHangType.ePaiHangType_DemonTower:
                    if (cmd.myRank == 0)
                    {
                        // Unranked: the floor count comes from the locally stored "curTower" value
                        // instead of the response.
                        ushort t = GlobalData.GetInstance.GetPersonValue("curTower");
                        SetMenuName(option.menuList[0], string.Format("我的排行{0}以后，通关层数{1}", cmd.totalNum, t), string.Format("My ranking {0} later, floor {1}", cmd.totalNum, t));
                    }
                    else
                    {
                        SetMenuName(option.menuList[0], string.Format("我的排行{0}，通关层数{1}", cmd.myRank, cmd.up), string.Format("My ranking {0}, floor {1}", cmd.myRank, cmd.up));
                    }

                    ttsFormat1 = "{0} {1}，通关层数{2}，等级{3}";
                    ttsFormat2 = "No.{0}, {1}, floor {2}, level {3}";
                    break;
                case MapDataClientCmd.ePaiHangType.ePaiHangType_Union:
                    // Gang rankings check membership first; without a gang the summary says so,
                    // whatever rank the response carries.
                    if (GlobalData.GetInstance.HaveMyUnion())
                    {
                        if (cmd.myRank == 0)
                        {
                            SetMenuName(option.menuList[0], string.Format("我的帮派排行{0}以后", cmd.totalNum), string.Format("My gang ranking {0} later", cmd.totalNum));
                        }
                        else
                        {
                            SetMenuName(option.menuList[0], string.Format("我的帮派排行{0}，累计帮派资金{1}", cmd.myRank, cmd.up), string.Format("My gang ranking {0}, total gang coin {1}", cmd.myRank, cmd.up));
                        }
                    }
                    else
                    {
                        SetMenuName(option.menuList[0], string.Format("你未加入帮派"), string.Format("You didn't join the gang"));
                    }

                    ttsFormat1 = "{0} {1}，累计帮派资金{2}，等级{3}";
                    ttsFormat2 = "No.{0}, {1}, total gang coin {2}, level {3}";
                    break;
                case MapDataClientCmd.ePaiHangType.ePaiHangType_UnionFight:
                    if (GlobalData.GetInstance.HaveMyUnion())
                    {
                        if (cmd.myRank == 0)
                        {
                            SetMenuName(option.menuList[0], string.Format("我的帮战排行{0}以后", cmd.totalNum), string.Format("My gang war ranking {0} later", cmd.totalNum));
                        }
                        else
                        {
                            SetMenuName(option.menuList[0], string.Format("我的帮战排行{0}，帮战积分{1}", cmd.myRank, cmd.up), string.Format("My  gang war ranking {0}, total gang war score {1}", cmd.myRank, cmd.up));
                        }
                    }
                    else
                    {
                        SetMenuName(option.menuList[0], string.Format("你未加入帮派"), string.Format("You didn't join the gang"));
                    }

                    ttsFormat1 = "{0} {1}，帮战积分{2}，等级{3}";
                    ttsFormat2 = "No.{0}, {1}, Gang war score {2}, level {3}";
                    break;
                case MapDataClientCmd.ePaiHangType.ePaiHangType_KeJu:
                    if (cmd.myRank == 0)
                    {
                        SetMenuName(option.menuList[0], string.Format("我的排行{0}以后", cmd.totalNum), string.Format("My ranking {0} later", cmd.totalNum));
                    }
                    else
                    {
                        SetMenuName(option.menuList[0], string.Format("我的排行{0}，答题积分{1}", cmd.myRank, cmd.up), string.Format("My ranking {0}, examination score {1}", cmd.myRank, cmd.up));
                    }

                    ttsFormat1 = "{0} {1}，答题积分{2}，等级{3}";
                    ttsFormat2 = "No.{0}, {1}, examination score {2}, level {3}";
                    break;
                case MapDataClientCmd.ePaiHangType.ePaiHangType_ZhanChang:
                    if (cmd.myRank == 0)
                    {
                        SetMenuName(option.menuList[0], string.Format("我的排行{0}以后", cmd.totalNum), string.Format("My ranking {0} later", cmd.totalNum));
                    }
                    else
                    {
                        SetMenuName(option.menuList[0], string.Format("我的排行{0}，荣誉值{1}", cmd.myRank, cmd.up), string.Format("My ranking {0}, Battle honor value {1}", cmd.myRank, cmd.up));
                    }

                    ttsFormat1 = "{0} {1}，荣誉值{2}，等级{3}";
                    ttsFormat2 = "No.{0}, {1},  Battle honor value {2}, level {3}";
                    break;
                case MapDataClientCmd.ePaiHangType.ePaiHangType_XiaYi:
                    if (cmd.myRank == 0)
                    {
                        SetMenuName(option.menuList[0], string.Format("我的排行{0}以后", cmd.totalNum), string.Format("My ranking {0} later", cmd.totalNum));
                    }
                    else
                    {
                        SetMenuName(option.menuList[0], string.Format("我的排行{0}，侠义值{1}", cmd.myRank, cmd.up), string.Format("My ranking {0}, Errantry value {1}", cmd.myRank, cmd.up));
                    }

                    ttsFormat1 = "{0} {1}，侠义值{2}，等级{3}";
                    ttsFormat2 = "No.{0}, {1},  Errantry value {2}, level {3}";
                    break;
                case MapDataClientCmd.ePaiHangType.ePaiHangType_MeiLi:
                    if (cmd.myRank == 0)
                    {
                        SetMenuName(option.menuList[0], string.Format("我的排行{0}以后", cmd.totalNum), string.Format("My ranking {0} later", cmd.totalNum));
                    }
                    else
                    {
                        SetMenuName(option.menuList[0], string.Format("我的排行{0}，魅力值{1}", cmd.myRank, cmd.up), string.Format("My ranking {0}, Glamour Value {1}", cmd.myRank, cmd.up));
                    }

                    ttsFormat1 = "{0} {1}，魅力值{2}，等级{3}";
                    ttsFormat2 = "No.{0}, {1}, Glamour Value {2}, level {3}";
                    break;
                case MapDataClientCmd.ePaiHangType.ePaiHangType_Love:
                    if (cmd.myRank == 0)
                    {
                        SetMenuName(option.menuList[0], string.Format("我的排行{0}以后", cmd.totalNum), string.Format("My ranking {0} later", cmd.totalNum));
                    }
                    else
                    {
                        SetMenuName(option.menuList[0], string.Format("我的排行{0}，恩爱值{1}", cmd.myRank, cmd.up), string.Format("My ranking {0}, Love value {1}", cmd.myRank, cmd.up));
                    }

                    ttsFormat1 = "{0} {1}，恩爱值{2}，等级{3}";
                    ttsFormat2 = "No.{0}, {1}, Love value {2}, level {3}";
                    break;
                case MapDataClientCmd.ePaiHangType.ePaiHangType_Friend:
                    if (cmd.myRank == 0)
                    {
                        SetMenuName(option.menuList[0], string.Format("我的排行{0}以后", cmd.totalNum), string.Format("My ranking {0} later", cmd.totalNum));
                    }
                    else
                    {
                        SetMenuName(option.menuList[0], string.Format("我的排行{0}，情义值{1}", cmd.myRank, cmd.up), string.Format("My ranking {0}, Sworn value {1}", cmd.myRank, cmd.up));
                    }

                    // Only three placeholders; string.Format ignores the extra level argument the
                    // row handler passes.
                    ttsFormat1 = "{0} {1}，情义值{2}";
                    ttsFormat2 = "No.{0}, {1}, Sworn value {2}";
                    break;
                case MapDataClientCmd.ePaiHangType.ePaiHangType_TongBao:
                    if (cmd.myRank == 0)
                    {
                        SetMenuName(option.menuList[0], string.Format("我的排行{0}以后，通宝{1}", cmd.totalNum, GlobalData.GetInstance.TongBao), string.Format("My ranking {0} later, Currency {1}", cmd.totalNum, GlobalData.GetInstance.TongBao));
                    }
                    else
                    {
                        SetMenuName(option.menuList[0], string.Format("我的排行{0}，通宝{1}", cmd.myRank, cmd.up), string.Format("My ranking {0}, Currency {1}", cmd.myRank, cmd.up));
                    }

                    ttsFormat1 = "{0} {1}，通宝{2}，等级{3}";
                    ttsFormat2 = "No.{0}, {1}, Currency {2}, level {3}";
                    break;
                case MapDataClientCmd.ePaiHangType.ePaiHangType_longZhou:

                    if (cmd.myRank == 0)
                    {
                        SetMenuName(option.menuList[0], string.Format("我的排行{0}以后", cmd.totalNum), string.Format("My ranking {0} later", cmd.totalNum));
                    }
                    else
                    {
                        SetMenuName(option.menuList[0], string.Format("我的排行{0}，耗时{1}秒", cmd.myRank, cmd.up), string.Format("My ranking {0}, Currency {1} second", cmd.myRank, cmd.up));
                    }

                    ttsFormat1 = "{0} {1}，耗时{2}";
                    ttsFormat2 = "No.{0}, {1}, Time {2}";
                    break;
                case MapDataClientCmd.ePaiHangType.ePaiHangType_ghost:
                    if (cmd.myRank == 0)
                    {
                        SetMenuName(option.menuList[0], string.Format("我的排行{0}以后", cmd.totalNum), string.Format("My ranking {0} later", cmd.totalNum));
                    }
                    else
                    {
                        SetMenuName(option.menuList[0], string.Format("我的排行{0}，积分{1}", cmd.myRank, cmd.up), string.Format("My ranking {0}, Score {1}", cmd.myRank, cmd.up));
                    }

                    ttsFormat1 = "{0} {1}，积分{2}";
                    ttsFormat2 = "No.{0}, {1}, Score {2}";
                    break;
                case MapDataClientCmd.ePaiHangType.ePaiHangType_assistance:
                    if (cmd.myRank == 0)
                    {
                        SetMenuName(option.menuList[0], string.Format("我的排行{0}以后", cmd.totalNum), string.Format("My ranking {0} later", cmd.totalNum));
                    }
                    else
                    {
                        SetMenuName(option.menuList[0], string.Format("我的排行{0}，被助力次数{1}", cmd.myRank, cmd.up), string.Format("My ranking {0}, Assisted times {1}", cmd.myRank, cmd.up));
                    }

                    ttsFormat1 = "{0} {1}，被助力次数{2}";
                    ttsFormat2 = "No.{0}, {1}, Assisted times {2}";
                    break;
                case MapDataClientCmd.ePaiHangType.ePaiHangType_IceSkating:
                    if (cmd.myRank == 0)
                    {
                        SetMenuName(option.menuList[0], string.Format("我的排行{0}以后", cmd.totalNum), string.Format("My ranking {0} later", cmd.totalNum));
                    }
                    else
                    {
                        SetMenuName(option.menuList[0], string.Format("我的排行{0}，滑冰成绩{1}秒", cmd.myRank, cmd.up), string.Format("My ranking {0}, Ice skating time : {1} seconds", cmd.myRank, cmd.up));
                    }

                    ttsFormat1 = "{0} {1}，滑冰成绩{2}秒";
                    ttsFormat2 = "No.{0}, {1}, Ice Skating Score {2} seconds";
                    break;
                case MapDataClientCmd.ePaiHangType.ePaiHangType_watermelon:
                    if (cmd.myRank == 0)
                    {
                        SetMenuName(option.menuList[0], string.Format("我的排行{0}以后", cmd.totalNum), string.Format("My ranking {0} later", cmd.totalNum));
                    }
                    else
                    {
                        // cmd.up is stored in tenths: 123 becomes 12.3 kg, and G7 caps the float
                        // at seven significant digits so float noise is not printed.
                        SetMenuName(option.menuList[0], string.Format("我的排行{0}，西瓜重量{1:G7}千克", cmd.myRank, cmd.up * 0.1f), string.Format("My ranking {0}, weight of watermelon {1:G7} kg", cmd.myRank, cmd.up * 0.1f));
                    }

                    ttsFormat1 = "{0} {1}，西瓜重量{2}千克";
                    ttsFormat2 = "No.{0}, {1}, weight of watermelon {2} kg";
                    break;
                // A type without a case closes the layer and skips the rows, so a new ranking type
                // needs a case here as well as a menu in Init.
                default:
                    DestroySelf();
                    return;
            }




            option.menuList[0].onback = () =>
            {
                JumpMenu(rankMenus[curType]);
            };
        }


        // Rows are placed as if every page held 20: page 1 starts at index 1 and page 2 at 21, so
        // index equals rank. Card types request 10 per page but, capped at 10 in total, only ever
        // fill page 1.
        uint startindex = (uint)(cmd.page - 1) * 20 + 1;
        for (int i = 0; i < cmd.num; i++)
        {
            // tmp is declared inside the loop body, as is curindex, so each handler below captures
            // its own row rather than the last one.
            MapDataClientCmd.stPaiHangInfo tmp = cmd.info[i];
            int curindex = i + (int)startindex;
            // An entry already at that index is reused and its handlers overwritten; otherwise a
            // new child is created in option.
            Menu menu = option.menuList.Count > curindex ? option.menuList[curindex] : CreateMenu(null, null, option);

            menu.onclick = () =>
            {
                // Types below Union open the player's detail from tmp.user; types from Union up to
                // UnionFight request gang info by tmp.name; higher types do nothing on click. This
                // relies on the enum's numeric order.
                if (curType < (byte)MapDataClientCmd.ePaiHangType.ePaiHangType_Union)
                {
                    UserDetail.Create(tmp.user);
                }
                else
                {
                    if (curType <= (byte)MapDataClientCmd.ePaiHangType.ePaiHangType_UnionFight)
                        NetClient.ClientSendCommand(new UnionClientCmd.stGetUnionInfoClientCmd() { masterName = tmp.name });
                }
            };

            menu.onfocus = () =>
            {
                // c is the focused index, equal to the rank; focusing the last rank (c >=
                // curTotalNum) never triggers paging.
                int c = option.curIndex;
                if (c < curTotalNum)
                {
                    // Page of c at 20 rows per page: c = 20 gives page 1 and c = 21 gives page 2;
                    // c = 0 also gives page 1, since -1 / 20 truncates to 0.
                    int page = (c - 1) / 20;
                    page++;
                    // Focus on the last loaded row asks for the next page when more exist. With
                    // curTotalNum 50 and rows 1 to 20 loaded, c = 20 sends page 2 and sets
                    // lastPage to 2; with only 10 in total no request follows.
                    if (c == option.menuList.Count - 1) // 唤起下一页加载并更新curPage。限制curIndex为最后1个加载  curPage=最大页码
                    {
                        lastPage = (byte)page;
                        if (page * 20 < curTotalNum)
                            RequestRankInfo(curType, ++lastPage);

                    }
                    else if (lastPage != page)// 防止重读
                    {
                        // When the page changes, it is requested again only if entered at its
                        // edge: the first row (mod 1) moving forward or the last row (mod 0)
                        // moving back; && binds tighter than ||. E.g. lastPage 3 with focus on row
                        // 40 requests page 2.
                        int mod = c % 20;
                        if (mod == 1 && page > lastPage || mod == 0 && page < lastPage)
                        {
                            lastPage = (byte)page;
                            RequestRankInfo(curType, lastPage);
                        }
                        else
                        {
                            // Other page crossings only record the page, so the next edge check
                            // compares against it.
                            lastPage = (byte)page;
                        }
                    }
                }


                // tmp.level packs the wing value in its high byte and the level in its low byte:
                // 0x0155 gives 1 (转生 prefix) and level 85.
                byte level1 = (byte)(tmp.level >> 8);
                byte level2 = (byte)(tmp.level & 0xFF);
                // Both templates get rank, name, value and level text. Type 12 speaks both names,
                // types 6 and 7 add the elite mark when tmp.user is 1, type 1 leaves the value
                // empty, and type 41 speaks up * 0.1 formatted with G7.
                GlobalBehaviour.GetInstance.PlayTts(
                    string.Format(ttsFormat1, curindex,
                    curType == 12 ? string.Format("男·{0}，女·{1}", tmp.name, tmp.name2) : (curType == 6 || curType == 7) &&  tmp.user==1 ? tmp.name+"，精英" : tmp.name,
                    curType == 1 ? "" : curType == 41 ? (tmp.up * 0.1f).ToString("G7") :  tmp.up.ToString(),
                    (level1 == 1 ? "转生" : level1 == 2 ? "飞升" : "") + level2),
                    string.Format(ttsFormat2, curindex,
                    curType == 12 ? string.Format("Man {0}, Woman{1}", tmp.name, tmp.name2) : (curType == 6 || curType == 7) && tmp.user == 1 ? tmp.name + ", elite gang" : tmp.name,
                    curType == 1 ? "" : curType == 41 ? (tmp.up * 0.1f).ToString("G7") : tmp.up.ToString(),
                    (level1 == 1 ? "Reincarnation " : level1 == 2 ? "Wing-soared" : "") + level2));

            };


            menu.onback = () =>
            {
                JumpMenu(rankMenus[curType]);
            };
        }

        //数量不够10、20的时候，将多余的清除
        if (option.menuList.Count > curTotalNum + 1)
        {
            // The loop has no increment: it ends only if each DelMenu call removes entry i from
            // option.menuList, so Count shrinks while i stays put.
            for (int i = (int)startindex + (int)cmd.num; i < option.menuList.Count;)
            {
                DelMenu(option.menuList[i]);
            }
        }
        // lastPage is 0 only after a fresh selection, so only the first response for a new type
        // moves focus to the summary; later pages leave focus where the user scrolled.
        if (lastPage == 0)
        {
            JumpMenu(option.menuList[0]);
        }
        // Records the page actually received, so the focus handler's page comparisons start from
        // it.
        lastPage = cmd.page;
    }

    /// <summary>
    /// Sends one page request for a type. Card types 15 to 30 ask for 10 rows and others for 20;
    /// pages start at 1, matching the (page - 1) * 20 + 1 placement in UpdateRankInfo.
    /// </summary>
    void RequestRankInfo(byte type, byte page)
    {
        MapDataClientCmd.stReqPaiHangClientCmd cmd = new MapDataClientCmd.stReqPaiHangClientCmd();
        cmd.type = type;
        cmd.page = page;
        cmd.num = cmd.type >= 15 && cmd.type <= 30 ? (byte)10 : (byte)20;
        NetClient.ClientSendCommand(cmd);
    }
}
