/*
 * Builds a speech-driven calendar screen with three parts: an activity-value reward section, four
 * activity category lists, and a weekly calendar with one list per weekday. Init creates the menu
 * tree and attaches onfocus callbacks, which speak Chinese and English text through PlayTts. It
 * also attaches onclick callbacks, which either send a reward request or path the player to an
 * NPC. UpdateTaskMenu fills the categories from the ActiveElement table and the weekdays from
 * ActiveWeekElement.weekActivityDict, so it needs dateMenus and weekMenus created first. When an
 * activity gets focus, its timeslot text is parsed into weekday minute windows and compared with
 * server time to say how long remains or how long until it opens.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// UI layer whose whole menu tree is built in Init; the data field gives every callback the shared
/// player state.
/// </summary>
public class CalendarLayer : UIBase
{
    /// <summary>
    /// Four category roots, indexed by act.calendar in UpdateTaskMenu: 0 daily, 1 weekly, 2
    /// time-limited, 3 leisure.
    /// </summary>
    Menu[] dateMenus;
    /// <summary>
    /// Seven weekday roots with Monday at index 0 and Sunday at 6. This matches the byte keys 0–6
    /// read from weekActivityDict in UpdateTaskMenu.
    /// </summary>
    Menu[] weekMenus;

    /// <summary>
    /// Builds the reward section first, then the category roots, then the weekday roots, and fills
    /// them through UpdateTaskMenu before focusing. UpdateTaskMenu indexes dateMenus and weekMenus,
    /// so both arrays must exist before it is called.
    /// </summary>
    protected override void Init()
    {
        AudioManager.GetInstance.PlayAudio("Sound/ui/Calendar");
        // Created without arguments, so everything spoken for this entry comes from its onfocus
        // callback.
        Menu menu0 = CreateMenu();
        menu0.helpId = 30078;   // 活跃度界面帮助eventID
        // activeAward selects the next stage (0–3) and activeQuest is compared with that stage's
        // threshold of 25, 50, 75 or 100. Example: activeAward 1 and activeQuest 38 speaks a value
        // of 38 with 12 more needed for the second stage. Any activeAward other than 0–3,
        // including negatives, falls through to the all-received message.
        menu0.onfocus = delegate ()
        {
            int personValue = data.GetPersonValue("activeAward");
            int personValue2 = data.GetPersonValue("activeQuest");
            if (personValue == 0)
            {
                if (personValue2 < 25)
                {
                    GlobalBehaviour.GetInstance.PlayTts(string.Format("当前活跃度{0}，还需{1}活跃度领取一级活跃奖励，点击进入", personValue2, 25 - personValue2),
                        string.Format("Current activity value {0}, {1} activity needs to receive first stage reward. Click to enter.", personValue2, 25 - personValue2), null);
                }
                else
                {
                    GlobalBehaviour.GetInstance.PlayTts(string.Format("当前活跃度{0}，可领取一级活跃奖励，点击进入", personValue2),
                        string.Format("Current activity value {0}, you can receive first stage reward. Click to enter.", personValue2), null);
                }
            }
            else if (personValue == 1)
            {
                if (personValue2 < 50)
                {
                    GlobalBehaviour.GetInstance.PlayTts(string.Format("当前活跃度{0}，还需{1}活跃度领取二级活跃奖励，点击进入", personValue2, 50 - personValue2),
                        string.Format("Current activity {0}, {1} activity value needs to receive second stage reward. Click to enter.", personValue2, 50 - personValue2), null);
                }
                else
                {
                    GlobalBehaviour.GetInstance.PlayTts(string.Format("当前活跃度{0}，可领取二级活跃奖励，点击进入", personValue2),
                        string.Format("Current activity value {0}, you can receive second stage reward. Click to enter.", personValue2), null);
                }
            }
            else if (personValue == 2)
            {
                if (personValue2 < 75)
                {
                    GlobalBehaviour.GetInstance.PlayTts(string.Format("当前活跃度{0}，还需{1}活跃度领取三级活跃奖励，点击进入", personValue2, 75 - personValue2),
                        string.Format("Current activity value {0}, {1} activity needs to receive third stage reward. Click to enter.", personValue2, 75 - personValue2), null);
                }
                else
                {
                    GlobalBehaviour.GetInstance.PlayTts(string.Format("当前活跃度{0}，可领取三级活跃奖励，点击进入", personValue2),
                        string.Format("Current activity value {0}, you can receive third stage reward. Click to enter.", personValue2), null);
                }
            }
            else if (personValue == 3)
            {
                if (personValue2 < 100)
                {
                    GlobalBehaviour.GetInstance.PlayTts(string.Format("当前活跃度{0}，还需{1}活跃度领取四级活跃奖励，点击进入", personValue2, 100 - personValue2),
                        string.Format("Current activity value {0}, {1} activity needs to receive four stage reward. Click to enter.", personValue2, 100 - personValue2), null);
                }
                else
                {
                    GlobalBehaviour.GetInstance.PlayTts(string.Format("当前活跃度{0}，可领取四级活跃奖励，点击进入", personValue2),
                       string.Format("Current activity value {0}, you can receive fourth stage reward. Click to enter.", personValue2), null);
                }
            }
            else
            {
                GlobalBehaviour.GetInstance.PlayTts(string.Format("当前活跃度{0}，今日活跃奖励已经全部领取，点击进入", personValue2),
                    string.Format("Current Activity {0}, Today's Activity Award has been fully received. Click to enter.", personValue2), null);
            }
        };

        // Claim button placed under menu0. Its focus and click callbacks use the same stage
        // thresholds as menu0's speech.
        Menu temp2 = CreateMenu(null, null, menu0);
        temp2.onfocus = delegate ()
        {
            int personValue = data.GetPersonValue("activeAward");
            int personValue2 = data.GetPersonValue("activeQuest");
            // Stage n is claimable when activeQuest has reached 25 × (n + 1). A negative
            // activeAward reaches the final branch and is announced as not clickable.
            if (personValue == 0 && personValue2 >= 25 ||
             personValue == 1 && personValue2 >= 50 ||
             personValue == 2 && personValue2 >= 75 ||
                personValue == 3 && personValue2 >= 100)
            {
                GlobalBehaviour.GetInstance.PlayTts("领取按钮", "Receive button");
            }
            else if (personValue > 3)
            {
                GlobalBehaviour.GetInstance.PlayTts("已全部领取", "All received");
            }
            else
            {
                GlobalBehaviour.GetInstance.PlayTts("领取按钮不可点击", "Receive button, Non clickable");
            }
        };
        // Reads both values again at click time, so the claim follows the current state and not
        // what was spoken on focus. When no branch matches, the click does nothing.
        temp2.onclick = delegate ()
        {
            int personValue = data.GetPersonValue("activeAward");
            int personValue2 = data.GetPersonValue("activeQuest");
            // The cap used below is twice the level table's vitalityLimit for the role's current
            // level.
            int vitalityLimit = CTableManagerSys.GetLevel((byte)RoleController.GetInstance.level).vitalityLimit * 2;

            if (personValue == 0 && personValue2 >= 25)
            {
                // Predicts the vitality that would be lost: current HuoLi plus this stage's reward
                // (level + 15) minus the doubled cap. Example: HuoLi 900, level 60 and a table
                // limit of 480 give a cap of 960, so 900 + 60 + 15 − 960 = 15. A positive result
                // opens the confirmation dialog with 15 as the wasted amount.
                int overAwardVitality = data.HuoLi + RoleController.GetInstance.level + 15 - vitalityLimit;
                if (overAwardVitality > 0)
                {
                    // 会产生浪费活力提示
                    UIBase.CreateMakeSelect("活力即将达到上限的两倍，领取奖励后将会浪费" + overAwardVitality + "活力，你确定要继续吗？",
                        "Vitality is about to reach twice the upper limit. After receiving rewards, " + overAwardVitality + " Vitality will be wasted. Are you sure you want to continue?", 1)
                        .AddOption("确定", "Yes, Go ahead", delegate ()
                        {
                            // The request is sent only from this option's callback, so leaving the
                            // dialog another way sends nothing.
                            SendRewardCmd(50000101u);
                        });
                }
                else
                {
                    SendRewardCmd(50000101u);
                }
            }
            else if (personValue == 1 && personValue2 >= 50)
            {
                // Same check with the second stage's +20 vitality reward.
                int overAwardVitality = data.HuoLi + RoleController.GetInstance.level + 20 - vitalityLimit;
                if (overAwardVitality > 0)
                {
                    // 会产生浪费活力提示
                    UIBase.CreateMakeSelect("活力即将达到上限的两倍，领取奖励后将会浪费" + overAwardVitality + "活力，你确定要继续吗？",
                        "Vitality is about to reach twice the upper limit. After receiving rewards, " + overAwardVitality + " Vitality will be wasted. Are you sure you want to continue?", 1)
                        .AddOption("确定", "Yes, Go ahead", delegate ()
                        {
                            SendRewardCmd(50000102u);
                        });
                }
                else
                {
                    SendRewardCmd(50000102u);
                }
            }
            else if (personValue == 2 && personValue2 >= 75)
            {
                // Same check with the third stage's +25 vitality reward.
                int overAwardVitality = data.HuoLi + RoleController.GetInstance.level + 25 - vitalityLimit;
                if (overAwardVitality > 0)
                {
                    // 会产生浪费活力提示
                    UIBase.CreateMakeSelect("活力即将达到上限的两倍，领取奖励后将会浪费" + overAwardVitality + "活力，你确定要继续吗？",
                        "Vitality is about to reach twice the upper limit. After receiving rewards, " + overAwardVitality + " Vitality will be wasted. Are you sure you want to continue?", 1)
                        .AddOption("确定", "Yes, Go ahead", delegate ()
                        {
                            SendRewardCmd(50000103u);
                        });
                }
                else
                {
                    SendRewardCmd(50000103u);
                }
            }
            else if (personValue == 3 && personValue2 >= 100)
            {
                // The fourth stage gives level × 2 + 35 vitality, matching the description in the
                // fourth-stage text.
                int overAwardVitality = data.HuoLi + RoleController.GetInstance.level * 2 + 35 - vitalityLimit;
                if (overAwardVitality > 0)
                {
                    // 会产生浪费活力提示
                    UIBase.CreateMakeSelect("活力即将达到上限的两倍，领取奖励后将会浪费" + overAwardVitality + "活力，你确定要继续吗？",
                        "Vitality is about to reach twice the upper limit. After receiving rewards, " + overAwardVitality + " Vitality will be wasted. Are you sure you want to continue?", 1)
                        .AddOption("确定", "Yes, Go ahead", delegate ()
                        {
                            SendRewardCmd(50000104u);
                        });
                }
                else
                {
                    SendRewardCmd(50000104u);
                }
            }
        };

        // 一级活力说明 
        Menu temp3 = CreateMenu("一级活跃奖励：5000仙币、1个藏宝图、等级+15活力、45级后额外1个战灵高级经验丹", "First stage reward: 5000 Gold, 1 Treasure map, level + 15 Vitality, 1 War-spirit advanced Exp Dan after level 45", menu0);
        // 二级活跃说明
        Menu temp4 = CreateMenu("二级活跃奖励：1个初级经验心得、1个藏宝图、等级+20活力、45级后额外2个战灵高级经验丹", "Second stage reward: 1 Primary experience book, 1 Treasure map, level + 20 Vitality, 2 War-spirit advanced Exp Dan after level 45", menu0);
        // 三级活跃说明
        Menu temp5 = CreateMenu("三级活跃奖励：50灵石、1个藏宝图、等级+25活力、45级后额外3个战灵高级经验丹", "Third stage reward: 50 Ingot, 1 Treasure map, level + 25 Vitality, 3 War-spirit advanced Exp Dan", menu0);
        // 四级活跃说明
        Menu temp6 = CreateMenu("四级活跃奖励：1个幻仙石、1个藏宝图、等级*2+35活力、45级后额外4个战灵高级经验丹、75级后额外1个龙魂结晶", "Fourth stage reward: 1 Huanxian Stone, 1 Treasure map, level * 2 + 35 Vitality, 4 War-spirit advanced Exp Dan after level 45, 1 Dragon Soul Crystallization after level 75", menu0);

        // ---------------------------------------------------------------------
        dateMenus = new Menu[4];

        var hour = 0;
        var minute = 0;
        // Fills hour and minute by reference; these two values are spoken as the daily and weekly
        // reset time.
        CGameTime.Instance.GetLocalTime(ref hour, ref minute);
        // Day index passed to GetWeekStr for the weekly reset text; it is 1 unless the reset hour
        // is later than 4, in which case it becomes 7.
        int weekof = 1;
        if (hour > 4)
        {
            weekof = 7;
        }
        // Hour and minute are concatenated as plain integers, so minutes are not zero-padded here.
        dateMenus[0] = CreateMenu("每日活动，重置时间：每日" + hour + "点" + minute + "分", "Daily activities, daily reset time: every day at " + hour + ":" + minute);
        dateMenus[1] = CreateMenu("每周活动，重置时间：每" + CGameTime.Instance.GetWeekStr(weekof) + hour + "点" + minute + "分", 
            "Weekly activities, weekly reset time: every " + CGameTime.Instance.GetWeekStr(weekof) + " at " + hour + ":" + minute);
        // Categories 2 and 3 carry no reset-time text.
        dateMenus[2] = CreateMenu("限时活动", "Time limited activities");
        dateMenus[3] = CreateMenu("休闲活动", "Leisure activities");

        // Root of the weekly calendar; each day's menu becomes its child.
        Menu nMenu = CreateMenu("活动周历", "Weekly activity calendar");

        weekMenus = new Menu[7];

        // Server time decides which weekday gets the "today" suffix. Concatenating null adds
        // nothing, so other days keep only their name.
        DayOfWeek DOW = CGameTime.Instance.GetServerDateTime().DayOfWeek;
        weekMenus[0] = CreateMenu("周一" + (DOW == DayOfWeek.Monday ? "，今日" : null), "Monday" + (DOW == DayOfWeek.Monday ? ", today" : null), nMenu);
        weekMenus[1] = CreateMenu("周二" + (DOW == DayOfWeek.Tuesday ? "，今日" : null), "Tuesday" + (DOW == DayOfWeek.Tuesday ? ", today" : null), nMenu);
        weekMenus[2] = CreateMenu("周三" + (DOW == DayOfWeek.Wednesday ? "，今日" : null), "Wednesday" + (DOW == DayOfWeek.Wednesday ? ", today" : null), nMenu);
        weekMenus[3] = CreateMenu("周四" + (DOW == DayOfWeek.Thursday ? "，今日" : null), "Thursday" + (DOW == DayOfWeek.Thursday ? ", today" : null), nMenu);
        weekMenus[4] = CreateMenu("周五" + (DOW == DayOfWeek.Friday ? "，今日" : null), "Friday" + (DOW == DayOfWeek.Friday ? ", today" : null), nMenu);
        weekMenus[5] = CreateMenu("周六" + (DOW == DayOfWeek.Saturday ? "，今日" : null), "Saturday" + (DOW == DayOfWeek.Saturday ? ", today" : null), nMenu);
        weekMenus[6] = CreateMenu("周日" + (DOW == DayOfWeek.Sunday ? "，今日" : null), "Sunday" + (DOW == DayOfWeek.Sunday ? ", today" : null), nMenu);


        // Converts .NET's Sunday-first DayOfWeek to the Monday-first weekMenus index. Sunday 0
        // becomes −1 and is mapped to 6; Wednesday 3 becomes 2.
        int dayOfWeekInt = (int)DOW - 1;
        if (dayOfWeekInt == -1)
        {
            dayOfWeekInt = 6;
        }
        Menu firstMenu = weekMenus[dayOfWeekInt];
        // Moves today's menu to the front of nMenu's list. Removing it and re-inserting at 0 keeps
        // the other days in their original order.
        nMenu.menuList.Remove(firstMenu);
        nMenu.menuList.Insert(0, firstMenu);

        // Jumps to the first of today's entries that has not ended yet. The count of skipped
        // entries is used as an index into firstMenu.menuList. This works because UpdateTaskMenu
        // creates one child per weekActivityDict entry, in the same order this loop walks them.
        firstMenu.onclick = delegate ()
        {
            int nextRecomandIndex = 0;
            // 查询马上就可以参加的那个活动
            var currActiveWeekDict = ActiveWeekElement.weekActivityDict[(byte)dayOfWeekInt];
            foreach (var tActWeekSet in currActiveWeekDict)
            {
                // Times are HHMM numbers, so a difference above 200 marks a long-running entry
                // that is always skipped. Shorter entries stop the scan if the current HHMM is
                // still before endTime. Example: at 14:05 (1405), an entry ending at 1400 is
                // skipped, while one ending at 1500 is selected.
                if (tActWeekSet.endTime - tActWeekSet.beginTime > 200)
                {
                    // 常规活动
                    nextRecomandIndex++;
                    continue;
                }
                else
                {
                    DateTime tmpServerTime = CGameTime.Instance.GetServerDateTime();
                    if (tmpServerTime.Hour * 100 + tmpServerTime.Minute < tActWeekSet.endTime)
                    {
                        // 活动未结束
                        break;
                    }
                    nextRecomandIndex++;
                }
            }
            // If every entry was skipped, the index is clamped to the last child.
            if (nextRecomandIndex >= firstMenu.menuList.Count)
                nextRecomandIndex = firstMenu.menuList.Count - 1;
            JumpMenu(firstMenu.menuList[nextRecomandIndex], true);
        };
        // Fills the categories and weekdays before the initial focus, so FocusCurMenu finds
        // populated lists.
        UpdateTaskMenu();
        FocusCurMenu();
    }

    /// <summary>
    /// Rebuilds the four category lists from the ActiveElement table and appends each day's weekly
    /// entries to weekMenus. It also adds the leisure-task entry, whose quest list is built on
    /// first click.
    /// </summary>
    public void UpdateTaskMenu()
    {
        // Sorted in place by ascending order before menus are created, which fixes the spoken
        // order inside each category.
        List<ActiveElement> mElementList = CTableManagerSys.GetInstance.GetXml<ActiveElement>().GetItemMap;
        mElementList.Sort(delegate (ActiveElement a, ActiveElement b)
        {
            if (a.order > b.order)
            {
                return 1;
            }
            return -1;
        });

        // Clears each category's children first, so rebuilding does not duplicate activity entries
        // there.
        DelAllMenu(dateMenus[0]);
        DelAllMenu(dateMenus[1]);
        DelAllMenu(dateMenus[2]);
        DelAllMenu(dateMenus[3]);
        foreach (ActiveElement act in mElementList)
        {
            // 活动id位大于0时,需要在活动数据存在时开放
            if (act.activity > 0 &&
                !data.spActivityDict.ContainsKey(act.activity))
            {
                continue;
            }

            // 特邀赛不显示
            if (act.tip == 29061 && data.CurLevelLimit > 100)
            {
                continue;
            }
            // act.calendar must be 0–3, because it indexes the four-element dateMenus array
            // directly.
            CreateActivityMenu(act, dateMenus[(int)act.calendar]);
        }

        // Byte keys 0–6 line up with weekMenus indices, Monday first.
        for (byte week = 0; week < 7; ++week)
        {
            foreach (ActiveWeekElement elem in ActiveWeekElement.weekActivityDict[week])
            {
                // Copied into a local so each entry's click callback captures its own NPC id.
                ushort npc = elem.npc;
                // Both calls produce the same local time range; the english flag only changes the
                // wording of the next-day marker.
                string b = LocalTimeText(elem.beginTime, elem.endTime, false);
                string e = LocalTimeText(elem.beginTime, elem.endTime, true);
                // name and tip are ids resolved through the ClientYuyanBao table to their desc
                // text.
                string strName = CTableManagerSys.GetInstance.GetRecord<ClientYuyanBao>(elem.name).desc;
                string strTip = CTableManagerSys.GetInstance.GetRecord<ClientYuyanBao>(elem.tip).desc;
                CreateMenu(string.Format("{0}，{1}，{2}", b, strName, strTip), string.Format("{0}, {1}, {2}", e, strName, strTip),
                     weekMenus[week]).onclick = delegate ()
              {
                  OnTrace(npc);
              };
            }// end of foreach

        }// end of for

        // 休闲任务
        Menu leisureTaskMenu = CreateMenu("休闲任务（玩家自制任务），今日已获得奖励次数" + data.GetPersonValue("XiuXianTask")
            + "，今日可获得奖励次数1，每日首次完成任意休闲任务可获得少量经验和仙币奖励",
            "Leisure task (players self-made task), today get award times " + data.GetPersonValue("XiuXianTask")
            + ", daily total get award times 1, complete any leisure task for the first time every day to obtain a small amount of EXP and Gold reward",
            dateMenus[3]);
        // The quest list is built lazily on the first click, while menuList is still null, and
        // reused on later clicks. Quest ids run from 9401 through 9500 inclusive, and creation
        // stops at the first id with no QuestElement. Each click then jumps to the first quest.
        leisureTaskMenu.onclick = delegate ()
        {
            if (leisureTaskMenu.menuList == null)
            {
                for (uint questID = 9401; questID < 9500 + 1; ++questID)
                {
                    QuestElement quest = CTableManagerSys.GetQuestElement(questID);
                    if (quest == null)
                    {
                        break;
                    }
                    CreateMenu(string.Format("{0}，作者：{1}", quest.mName, quest.maker), string.Format("{0}, designed by {1}", quest.mName, quest.maker),
                        leisureTaskMenu).onclick = delegate ()
                        {
                            // quest is declared inside the loop, so each callback captures its own
                            // quest.
                            GlobalData.stTaskData task = GlobalData.GetInstance.FindTask(quest.mId);

                            // A task that is already held and unfinished is continued through
                            // ParsePro. Otherwise a new task request is sent for the quest id.
                            if (task != null && !task.bIsFinish)
                            {
                                // 如果存在，直接寻路
                                GlobalData.GetInstance.ParsePro(task);
                                return;
                            }
                            else
                            {
                                // 否则发送接任务请求
                                GlobalData.GetInstance.SendTaskQL(quest.mId, 1, 1);
                            }
                        };
                }
            }
            JumpMenu(leisureTaskMenu.menuList[0], true);
        };
    }// end of UpdateTaskMenu

    /// <summary>
    /// Maps a Chinese weekday numeral to 1–7 with Monday as 1. Both 日 and 天 map to 7, and any other
    /// character returns 0, meaning not a weekday.
    /// </summary>
    int DayCharIndex(char c)
    {
        switch (c)
        {
            case '一': return 1;
            case '二': return 2;
            case '三': return 3;
            case '四': return 4;
            case '五': return 5;
            case '六': return 6;
            case '日': case '天': return 7;
        }
        return 0;
    }

    /// <summary>
    /// Returns 0 unless text has '周' at pos followed by at least one more character. Example: "周三"
    /// at position 0 gives 3.
    /// </summary>
    int WeekDayIndex(string text, int pos)
    {
        if (text == null || pos + 1 >= text.Length || text[pos] != '周') return 0;
        return DayCharIndex(text[pos + 1]);
    }

    // 把服务器本地时间窗口转换为当前客户端本地时间
    static int ModMinute(int value, int cycle)
    {
        // C# % keeps the sign of the dividend, so adding cycle moves negative results into [0,
        // cycle). Example: −30 % 1440 is −30, returned as 1410.
        var result = value % cycle;
        return result < 0 ? result + cycle : result;
    }
    /// <summary>
    /// Turns HHMM server times into a local "H:mm-H:mm" string shifted by LocalOffsetMinutes.
    /// Example: 2200–0100 with an offset of 60 gives begin 1320 and end 1500. The local begin is
    /// 1380, and the local end wraps from 1560 to 120. Because 1380 + 180 ≥ 1440, the output is
    /// "23:00-次日2:00".
    /// </summary>
    string LocalTimeText(ushort beginTime, ushort endTime, bool english)
    {
        var localOffset = CGameTime.Instance.LocalOffsetMinutes;
        // HHMM to minutes since midnight, e.g. 1930 → 19 × 60 + 30 = 1170.
        int begin = beginTime / 100 * 60 + beginTime % 100;
        int end = endTime / 100 * 60 + endTime % 100;
        // An end at or before the begin means the window crosses midnight, so a day is added to
        // the end.
        if (end <= begin) end += 1440;
        int localBegin = ModMinute(begin + localOffset, 1440);
        int localEnd = ModMinute(end + localOffset, 1440);
        // The next-day marker depends on where the window starts locally plus its length, not on
        // the wrapped end value.
        string over = (localBegin + (end - begin)) >= 1440 ? (english ? "next day " : "次日") : "";
        return string.Format("{0}:{1}-{2}{3}:{4}",
            localBegin / 60, (localBegin % 60).ToString("00"), over, localEnd / 60, (localEnd % 60).ToString("00"));
    }

    // 统一全角/半角分隔符，并把星期的各种写法统一为“周X”
    string NormalizeTimeslot(string timeslot)
    {
        // Null or empty input is returned unchanged. Full-width separators and semicolons become
        // ',' and every weekday spelling, including English names, becomes a 周 form. " to " and "
        // through " become 至, so "Monday to Friday" becomes "周一至周五", a range that TryParseWeekDays
        // understands.
        if (string.IsNullOrEmpty(timeslot)) return timeslot;
        return timeslot
            .Replace("，", ",").Replace("；", ",").Replace(";", ",")
            .Replace("周天", "周日").Replace("\u3000", " ")
            .Replace("星期一", "周一").Replace("星期二", "周二").Replace("星期三", "周三")
            .Replace("星期四", "周四").Replace("星期五", "周五").Replace("星期六", "周六")
            .Replace("星期日", "周日").Replace("星期天", "周日")
            .Replace("Monday", "周一").Replace("Tuesday", "周二").Replace("Wednesday", "周三")
            .Replace("Thursday", "周四").Replace("Friday", "周五").Replace("Saturday", "周六")
            .Replace("Sunday", "周日")
            .Replace(" to ", "至").Replace(" through ", "至").Replace(" and ", ",");
    }

    // 解析周说明并从文本中移除，星期下标1-7对应周一到周日
    bool TryParseWeekDays(string text, List<int> days, out string rest)
    {
        // Removes each weekday phrase it finds from rest and adds its days to days without
        // duplicates.
        rest = text;
        bool found = false;

        // pos is not advanced after a removal, because Remove shifts the following text into pos.
        // Only non-matching characters advance it.
        for (int pos = 0; pos < rest.Length; )
        {
            int first = WeekDayIndex(rest, pos);
            if (first == 0)
            {
                pos++;
                continue;
            }

            // A bare "周X" occupies two characters; a range adds a separator and a second "周Y",
            // three more characters.
            int parsedEnd = pos + 2;
            int last = 0;
            // Accepts 至, 到, '-', '~' or '—' as the range separator, only when at least two
            // characters follow it.
            if (parsedEnd + 1 < rest.Length && (rest[parsedEnd] == '至' || rest[parsedEnd] == '到' || rest[parsedEnd] == '-' || rest[parsedEnd] == '~' || rest[parsedEnd] == '—'))
            {
                last = WeekDayIndex(rest, parsedEnd + 1);
                if (last != 0) parsedEnd += 3;
            }

            if (last != 0)
            {
                // Walks from first to last and wraps Sunday to Monday, so 周六至周一 yields 6, 7, 1.
                int cursor = first;
                while (true)
                {
                    if (!days.Contains(cursor)) days.Add(cursor);
                    if (cursor == last) break;
                    cursor = cursor % 7 + 1; // 跨周时周日继续接到周一
                }
            }
            else
            {
                if (!days.Contains(first)) days.Add(first);
                // Without a range, plain numerals directly after the first day are also taken.
                // Example: "周一三五" yields 1, 3, 5.
                while (parsedEnd < rest.Length)
                {
                    int next = DayCharIndex(rest[parsedEnd]);
                    if (next == 0) break;
                    if (!days.Contains(next)) days.Add(next);
                    parsedEnd++;
                }
            }

            rest = rest.Remove(pos, parsedEnd - pos);
            found = true;
        }
        return found;
    }

    // 解析 HH:mm-HH:mm。带周说明时写入对应星期；无周说明时写入全部星期
    bool TryParseOpenTime(string timeslot, List<KeyValuePair<int, int>>[] daySlots, out bool dayLimited)
    {
        // Splits the normalized text on ',' and reads weekdays and time ranges from each segment.
        // daySlots[1..7] receive (begin, end) minute pairs, and dayLimited reports whether any
        // weekday appeared.
        dayLimited = false;
        if (string.IsNullOrEmpty(timeslot)) return false;
        var normalized = NormalizeTimeslot(timeslot);
        var segments = normalized.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
        var segmentDays = new List<List<int>>();
        var segmentHasTime = new List<bool>();
        // The latest weekday list found is carried forward, so time ranges in later segments
        // without weekdays attach to those days. Ranges seen before any weekday go to all seven
        // days.
        List<int> pendingDays = null;
        bool found = false;

        foreach (var segmentRaw in segments)
        {
            var segment = segmentRaw.Trim();
            if (segment.Length == 0) continue;

            var days = new List<int>();
            string rest;
            if (TryParseWeekDays(segment, days, out rest))
            {
                dayLimited = true;
                pendingDays = days;
                segmentDays.Add(days);
                segmentHasTime.Add(false);
            }
            else rest = segment;

            bool segmentHasRange = false;
            // Matches H:mm or HH:mm pairs separated by -, —, ~, 至 or 到 with optional spaces.
            // Example: "09:00至10:30" gives 540 and 630.
            foreach (System.Text.RegularExpressions.Match m in
                     System.Text.RegularExpressions.Regex.Matches(rest, @"(\d{1,2}):(\d{2})\s*[-—~至到]\s*(\d{1,2}):(\d{2})"))
            {
                int begin = int.Parse(m.Groups[1].Value) * 60 + int.Parse(m.Groups[2].Value);
                int end = int.Parse(m.Groups[3].Value) * 60 + int.Parse(m.Groups[4].Value);
                if (end <= begin) end += 1440; // 跨零点的窗口
                segmentHasRange = true;
                found = true;
                if (pendingDays == null)
                {
                    for (int day = 1; day <= 7; day++) daySlots[day].Add(new KeyValuePair<int, int>(begin, end));
                }
                else
                {
                    foreach (int day in pendingDays) daySlots[day].Add(new KeyValuePair<int, int>(begin, end));
                }
            }
            // Marks the most recently added weekday segment as timed, even when the range came
            // from a later segment with no weekdays of its own.
            if (segmentHasRange && segmentHasTime.Count > 0)
                segmentHasTime[segmentHasTime.Count - 1] = true;
        }

        // 日期和时间可以写在不同分段：周1,09:00-10:00 或 周1-周五,09:00-10:00
        // 先汇总“带时间”的日期分段，再把只有日期、没有时间的分段补到这些窗口上
        var explicitDatedTime = new List<KeyValuePair<int, int>>();
        // Collects the windows of every timed weekday segment, without duplicates, so that
        // day-only segments can share them.
        for (int i = 0; i < segmentDays.Count; i++)
        {
            if (!segmentHasTime[i]) continue;
            foreach (int day in segmentDays[i])
                foreach (var pair in daySlots[day])
                    if (!explicitDatedTime.Contains(pair)) explicitDatedTime.Add(pair);
        }

        // Day-only segments take the collected windows; if there are none, they get a whole-day
        // window (0, 1440) unless one is already there. Example: "周六,周日,10:00-12:00" gives both
        // days (600, 720). "周六,周日" alone gives both days (0, 1440).
        for (int i = 0; i < segmentDays.Count; i++)
        {
            if (segmentHasTime[i]) continue;
            foreach (int day in segmentDays[i])
            {
                if (explicitDatedTime.Count > 0)
                {
                    foreach (var pair in explicitDatedTime)
                        if (!daySlots[day].Contains(pair)) daySlots[day].Add(pair);
                }
                else
                {
                    bool already = false;
                    foreach (var pair in daySlots[day]) if (pair.Key == 0 && pair.Value >= 1440) already = true;
                    if (!already) daySlots[day].Add(new KeyValuePair<int, int>(0, 1440));
                }
            }
        }
        // Returns true when any time range or any weekday was found, including a text with
        // weekdays only.
        return found || dayLimited;
    }

    /// <summary>
    /// Values below 1 minute are clamped to 1, and whole days are split off first. Example: 1500
    /// becomes 1 day plus 60, spoken as "1 day 1 hour" or "1天1小时".
    /// </summary>
    string FormatDayHour(int minutes, bool english)
    {
        if (minutes < 1) minutes = 1;
        int days = minutes / 1440;
        int rest = minutes % 1440;
        if (days == 0) return FormatMinute(minutes, english);
        if (english)
            return (days == 1 ? "1 day" : days + " days") + (rest == 0 ? "" : " " + FormatMinute(rest, true));
        return days + "天" + (rest == 0 ? "" : FormatMinute(rest, false));
    }

    /// <summary>
    /// Clamps to at least 1 minute, then splits into hours and minutes. Example: 61 gives "1 hour 1
    /// minute" or "1小时1分钟".
    /// </summary>
    string FormatMinute(int minutes, bool english)
    {
        if (minutes < 1) minutes = 1;
        int hours = minutes / 60;
        int rest = minutes % 60;
        if (english)
        {
            if (hours == 0) return rest == 1 ? "1 minute" : rest + " minutes";
            string head = hours == 1 ? "1 hour" : hours + " hours";
            if (rest == 0) return head;
            return head + " " + (rest == 1 ? "1 minute" : rest + " minutes");
        }
        if (hours != 0) return hours + "小时" + (rest == 0 ? "" : rest + "分钟");
        return rest + "分钟";
    }

    /// <summary>
    /// Produces Chinese and English fragments, each starting with a comma, that are inserted after
    /// the activity name. Both stay null when there is nothing to say. serverTimeslot is preferred
    /// over timeslot when it is non-empty.
    /// </summary>
    void GetActivityRemain(ActiveElement act, out string cn, out string en)
    {
        cn = null;
        en = null;
        string windowText = act == null ? null : (string.IsNullOrEmpty(act.serverTimeslot) ? act.timeslot : act.serverTimeslot);

        // Eight lists so that weekdays 1–7 index directly; index 0 stays empty.
        var daySlots = new List<KeyValuePair<int, int>>[8];
        for (int i = 0; i < daySlots.Length; i++) daySlots[i] = new List<KeyValuePair<int, int>>();
        bool dayLimited;
        bool parsed = TryParseOpenTime(windowText, daySlots, out dayLimited);

        var now = CGameTime.Instance.GetServerDateTime();
        int minute = now.Hour * 60 + now.Minute;
        // .NET counts Sunday as 0; it becomes 7 so the scale matches parsing, Monday 1 to Sunday
        // 7.
        int today = (int)now.DayOfWeek;
        if (today == 0) today = 7;   // 周日用7表达
        // Falls back to dayMask only when no window text could be parsed. A text that exists but
        // cannot be parsed produces nothing.
        if (!parsed)
        {
            // 常规活动可用 dayMask(bit0-周一...bit6-周日)表达每周重复日
            int activeDayMask = act == null ? 0 : act.dayMask;
            if (activeDayMask == 0 || activeDayMask == (1 << 7) - 1)
            {
                // 为0或127时不输出剩余时间
            }
            else if (string.IsNullOrEmpty(windowText))
            {
                // Bit today − 1 is tested, so Monday is bit 0 and Sunday is bit 6.
                if ((activeDayMask & (1 << (today - 1))) == 0)
                {
                    // 今天不开放，查找下一个开放日
                    int nextDay = 0;
                    int deltaDay;
                    int day;
                    for (deltaDay = 1; deltaDay <= 7; deltaDay++)
                    {
                        // Bit index of the day deltaDay ahead. Example: on Saturday (6) with only
                        // Monday's bit set, deltaDay 2 gives (5 + 2) % 7 = 0. At 10:00 the wait is
                        // 2 × 1440 − 600 = 2280 minutes, spoken as 1 day 14 hours.
                        day = (today - 1 + deltaDay) % 7;
                        if ((activeDayMask & (1 << day)) != 0)
                        {
                            nextDay = deltaDay;
                            break;
                        }
                    }
                    // nextDay stays 0 only if none of bits 0–6 are set in the mask.
                    if (nextDay == 0)
                    {
                        cn = "，今日不开放";
                        en = ", closed today";
                    }
                    else
                    {
                        int remain = nextDay * 1440 - minute;
                        cn = "，今日不开放，距开放还有" + FormatDayHour(remain, false);
                        en = ", closed today, starts in " + FormatDayHour(remain, true);
                    }
                }
                else
                {
                    // 今天开放时剩余时间到今天截止
                    const int todayEnd = 1440;
                    // An open day with no window text is counted as running until midnight.
                    int remain = todayEnd - minute;
                    cn = "，剩余" + FormatDayHour(remain, false);
                    en = ", ends in " + FormatDayHour(remain, true);
                }
            }
            return;
        }

        // 以一周为周期计算当前位置和各开放窗口
        const int week = 24 * 60 * 7;
        // Minutes since Monday 00:00, in a 10080-minute week.
        int absoluteNow = (today - 1) * 1440 + minute;
        bool todayOpen = false;
        bool currentOpen = false;
        int currentRemain = 0;
        int nextAbsolute = int.MaxValue;
        for (int day = 1; day <= 7; day++)
        {
            foreach (var pair in daySlots[day])
            {
                // todayOpen only records that today has any window, which later separates ended
                // today from closed today.
                if (day == today) todayOpen = true;
                int baseBegin = (day - 1) * 1440 + pair.Key;
                int baseEnd = (day - 1) * 1440 + pair.Value;
                // 同时检查上一周和下一周的窗口，处理跨周的情况
                for (int cycle = -1; cycle <= 1; cycle++)
                {
                    int begin = baseBegin + cycle * week;
                    int end = baseEnd + cycle * week;
                    if (begin <= absoluteNow && absoluteNow < end)
                    {
                        currentOpen = true;
                        currentRemain = end - absoluteNow;
                    }
                    else if (absoluteNow < begin && begin - absoluteNow < nextAbsolute)
                    {
                        nextAbsolute = begin - absoluteNow;
                    }
                }
            }
        }

        // Priority order: open now, then opening within 24 hours (spoken as hours and minutes),
        // then weekday-limited texts with a countdown, then a plain ended-today message.
        if (currentOpen)
        {
            cn = "，剩余" + FormatDayHour(currentRemain, false);
            en = ", ends in " + FormatDayHour(currentRemain, true);
        }
        else if (nextAbsolute < 1440)
        {
            cn = "，距开放还有" + FormatMinute(nextAbsolute, false);
            en = ", starts in " + FormatMinute(nextAbsolute, true);
        }
        else if (dayLimited)
        {
            string cnResult = todayOpen ? "，今日已结束" : "，今日不开放";
            string enResult = todayOpen ? ", closed for today" : ", closed today";
            if (nextAbsolute == int.MaxValue)
            {
                cn = cnResult;
                en = enResult;
            }
            else
            {
                cn = cnResult + "，距开放还有" + FormatDayHour(nextAbsolute, false);
                en = enResult + ", starts in " + FormatDayHour(nextAbsolute, true);
            }
        }
        else
        {
            cn = "，今日已结束";
            en = ", closed for today";
        }
    }

    /// <summary>
    /// Creates a child with no text; everything spoken is built in onfocus, so counts and remaining
    /// time are current each time the item gets focus.
    /// </summary>
    void CreateActivityMenu(ActiveElement act, Menu parentMenu)
    {
        Menu actMenu = CreateMenu(null, null, parentMenu);
        actMenu.onfocus = delegate ()
        {
            string todayTimes_ch = null;
            string todayTimes_en = null;
            string finishWordCh = null;
            string finishWordEn = null;
            // type 1 activities are described as getting an award, all others as being finished.
            if (act.type == 1)
            {
                finishWordCh = "获得奖励";
                finishWordEn = "get award";
            }
            else
            {
                finishWordCh = "完成";
                finishWordEn = "finish";
            }
            // Daily counts are spoken only when act.times is non-zero; the done count also needs a
            // statevar name to read.
            if (act.times != 0)
            {
                var playCount = data.GetPersonValue(act.statevar);
                if (act.statevar == "MobaTimes")
                {
                    // MobaTimes is divided by 50 with integer division before speaking, e.g. 120
                    // becomes 2.
                    playCount /= 50;
                }
                todayTimes_ch += string.IsNullOrEmpty(act.statevar) ? null : string.Format("，今日已{0}次数{1}", finishWordCh, playCount);
                todayTimes_ch += act.times == 0 ? null : string.Format("，今日可{0}次数{1}", finishWordCh, act.TodayTimes());
                todayTimes_en += string.IsNullOrEmpty(act.statevar) ? null : string.Format(", today {0} times {1}", finishWordEn, playCount);
                todayTimes_en += act.times == 0 ? null : string.Format(", daily total {0} times {1}", finishWordEn, act.TodayTimes());
            }
            // Weekly counts follow the same pattern with weekvar and weektimes.
            if (act.weektimes != 0)
            {
                var playCount = data.GetPersonValue(act.weekvar);
                todayTimes_ch += string.IsNullOrEmpty(act.weekvar) ? null : string.Format("，本周已{0}次数{1}", finishWordCh, playCount);
                todayTimes_ch += string.Format("，本周可{0}次数{1}", finishWordCh, act.weektimes);
                todayTimes_en += string.IsNullOrEmpty(act.weekvar) ? null : string.Format(", this week {0} times: {1}", finishWordEn, playCount);
                todayTimes_en += string.Format(", weekly total {0} times: {1}", finishWordEn, act.weektimes);
            }

            string timeRemainCh;
            string timeRemainEn;
            GetActivityRemain(act, out timeRemainCh, out timeRemainEn);

            // act.lv must contain '-'; only the text before it is spoken as the required level,
            // e.g. "30-100" gives "30". Null arguments to string.Format render as empty text.
            string textCh = string.Format("{0}{1}，需求等级{2}{3}{4}{5}，{6}", act.namestr, timeRemainCh, act.lv.Substring(0, act.lv.IndexOf('-')), todayTimes_ch,
                act.huoyue == 0 ? null : "，每次完成可获得活跃度" + act.huoyue, string.IsNullOrEmpty(act.timeslot) ? null : "，开放时间" + act.timeslot, act.des);
            string textEn = string.Format("{0}{1}, require level {2}{3}{4}{5},{6}", act.namestr, timeRemainEn, act.lv.Substring(0, act.lv.IndexOf('-')), todayTimes_en,
                act.huoyue == 0 ? null : ", activity value reward every time: " + act.huoyue, string.IsNullOrEmpty(act.timeslot) ? null : ", open time: " + act.timeslot, act.des);
            // 根据不同的活动拼接不一样的文本
            if (29065 == act.tip)
            {
                var LcrMatchSta = data.GetPersonValue(act.statevar);
                textCh = string.Format("{0}{1}，需求等级{2}，本周段位为：{3}星淘将，开放时间{4}，{5}", act.namestr, timeRemainCh, act.lv.Substring(0, act.lv.IndexOf('-')), LcrMatchSta, act.timeslot, act.des);
                textEn = textEn + " This week's star: " + LcrMatchSta;
            } else if (act.tip == 29015)
            {
                // Reads the floor progress and the reset flag and appends both to the spoken text.
                var max_tower = data.GetPersonValue("curTower");
                textCh = textCh + "，当前已通过层数" + max_tower;
                textEn = textEn + " Current floor: " + max_tower;
                if (data.GetPersonValue("resetTower") > 0)
                {
                    textCh = textCh + "，本月已经重置";
                    textEn = textEn + ", It has been reset this month.";
                }
                else
                {
                    textCh = textCh + "，本月还未重置";
                    textEn = textEn + ", It has not been reset this month.";
                }
            }
            // This tip id is spoken as a game start and, on click, opens CardKillMain instead of
            // tracing an NPC. Otherwise the navigation hint is added only when an NPC is set.
            if (act.tip == 29099)
            {
                textCh = textCh + "，点击开始游戏";
                textEn = textEn + " Click to start game";
            } else if (act.npc != 0)
            {
                textCh = textCh + "，点击开始寻路";
                textEn = textEn + " Click to start navigation";
            }

            GlobalBehaviour.GetInstance.PlayTts(textCh, textEn);
        };
        actMenu.onclick = delegate ()
        {
            if (act.tip == 29099)
            {
                GlobalBehaviour.GetInstance.LoadUI<CardKillMain>();
            }
            else
            {
                OnTrace(act.npc);
            }
        };
    }

    /// <summary>
    /// Static so the weekday entries and activity entries share it. It stops with a spoken reason
    /// when the NPC id is 0, the player is outside the main city, or the NPC position is not found.
    /// Otherwise it starts automatic movement.
    /// </summary>
    public static void OnTrace(ushort npc)
    {
        if (npc == 0)
        {
            GlobalBehaviour.GetInstance.PlayTts("此任务活动无法追踪", "The task or activity can not be tracked");
            return;
        }
        if (!GlobalData.GetInstance.IsInMainCity)
        {
            GlobalBehaviour.GetInstance.PlayTts("当前地图无法追踪", "You can not track it at the current map. ");
            return;
        }
        // Starts at negativeInfinity; if the value is still equal to it after the lookup, the
        // target counts as absent.
        Vector3 vector = Vector3.negativeInfinity;
        CTableManagerSys.GetMapNpcPos(10, npc, 0, ref vector);
        if (vector.Equals(Vector3.negativeInfinity))
        {
            GlobalBehaviour.GetInstance.PlayTts("目标不在当前地图", "The target is not at the current map. ");
            return;
        }

        // 地图随机部分
        if (npc == 5151 || npc == 5101)
        {
            float x = UnityEngine.Random.Range(vector.x - 125.0f, vector.x + 125.0f);
            float z = UnityEngine.Random.Range(vector.z - 180.0f, vector.z + 180.0f);
            vector = new Vector3(x, vector.y, z);
        }

        // Passes RoleController's OnDialogBtn together with the destination to AutoMove.
        RoleController.GetInstance.AutoMove(vector, RoleController.GetInstance.OnDialogBtn);
    }

    /// <summary>
    /// Sends a quest request in the fixed module with the chosen stage's event id; the result is
    /// not awaited here.
    /// </summary>
    private void SendRewardCmd(uint eventid)
    {
        QuestClientCmd.stNewRequestQuestClientCmd cmd = new QuestClientCmd.stNewRequestQuestClientCmd()
        {
            id = 50000,//活跃度的固定模块
            eventID = eventid,
            offset = 1,
        };
        NetClient.ClientSendCommand(cmd);
    }

    /// <summary>
    /// Initialized with the GlobalData instance when CalendarLayer is constructed, before Init.
    /// Callbacks read values through it at call time.
    /// </summary>
    GlobalData data = GlobalData.GetInstance;

}// end of class CalendarLayer
