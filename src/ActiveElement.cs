/*
 * Builds the activity table from the "Active" entries under info/gateServer of an XML document,
 * and turns each entry's server-time schedule into display text for the player's local time. Load
 * parses each entry, fills per-weekday counts and a weekday bitmask, and fills the static
 * ActiveWeekElement.weekActivityDict per weekday. It merges repeated entries for the same name
 * into the first one it saw. The private helpers share one path: ParseWeekDays normalizes the
 * "week" attribute. CGameTime.Instance.LocalOffsetMinutes then shifts times and weekdays through
 * ModMinute, WeekDaysText, BuildLocalAllDayText and BuildLocalTimeslot. Text switches between
 * English and Chinese on GlobalBehaviour.GetInstance.UseEnglish.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One instance is a table loader, since Load creates new ActiveElement records; the other
/// instances are the records it returns, keyed by name.
/// </summary>
public class ActiveElement : xml_csharp_interface {

	public ushort order;
	public ushort tip;
	public uint name;
	public string namestr;
	public string des;
	/// <summary>
	/// Schedule text in server time; it starts empty so later merging can concatenate and search it
	/// without a null check.
	/// </summary>
	public string serverTimeslot = "";
	/// <summary>
	/// Schedule text converted to local time; for merged entries the parts are joined with commas.
	/// </summary>
	public string timeslot;
	public byte activity;
	public string lv;
	public ushort npc;
	public byte huoyue;
	/// <summary>
	/// Per-day count parsed from the "times" attribute, copied into dayTimes for each day the entry
	/// runs.
	/// </summary>
	public byte times;
	/// <summary>
	/// Bit i set means weekday index i (0 = Monday) was listed explicitly in a "week" attribute;
	/// entries with an empty week leave it unchanged.
	/// </summary>
	internal byte dayMask = 0;
	/// <summary>
	/// Indexed 0 = Monday through 6 = Sunday; days the entry does not list stay 0.
	/// </summary>
	internal byte[] dayTimes= new byte[7];
	public string statevar;
	public string weekvar;
	public byte weektimes;
	public byte type;
	public  byte calendar;

	/// <summary>
	/// True for five fixed activity names; TodayTimes uses this to give them a weekday/weekend
	/// count rule instead of dayTimes.
	/// </summary>
	private bool isJueZhan_FenZheng_WuZhe_ZhanZheng(){
		switch (name) {
		case 29016:
		case 29018:
		case 29020:
		case 29050:
		case 29076:
			return true;
		default:
			return false;
		}
	}

    /// <summary>
    /// Returns today's allowed count, using the server's day of week rather than the device's.
    /// </summary>
    internal byte TodayTimes()
    {
        int dow = (int)CGameTime.Instance.GetServerDateTime().DayOfWeek;
        if (dow == 0)
        {
            dow = 7;//时间是从周日开始的，但app是从周一开始的
        }
        // For the five special names, Monday to Friday use times and weekends give 30; for example
        // Saturday gives dow 6, which is not below 6, so the result is 30.
        if (isJueZhan_FenZheng_WuZhe_ZhanZheng())
        {
            if (dow < 6)
                return this.times;
            return 30;
        }
        // dow is now 1..7 with Monday = 1, so dow - 1 indexes dayTimes directly.
        return dayTimes[dow - 1];
    }

    //默认1-7表示周一到周日，用1-2-3-4-5-6-7置活动为每日 
    private string BuildWeekPrefix(string weekStr, string[] index, string[] weekDays)
    {
        // Joins the names of the listed days, for example "1-3" gives weekDays[0] and weekDays[2].
        // An empty list or all seven parts gives the every-day text. byte.Parse throws on a
        // non-numeric part.
        if (0 < weekStr.Length && index.Length != 0 && index.Length != 7)//表明非每天的时间，添加前缀 1-3-4   -> 周一、周三、周四
        {
            string fixiStr = "";
            for (int i = 0; i < index.Length; i++)
            {
                byte DayIndex = byte.Parse(index[i]);
                if (0 < fixiStr.Length)
                {
                    fixiStr += GlobalBehaviour.GetInstance.UseEnglish ? ", " : "、";
                }
                fixiStr += weekDays[DayIndex - 1];
            }
            return fixiStr;
        }
        else    //每天的，前缀为“每日”
        {
			return GlobalBehaviour.GetInstance.UseEnglish ? "every day " : "每日";
        }
    }

    /// <summary>
    /// Modulo that never returns a negative value, so shifted times stay in 0..cycle-1; for example
    /// ModMinute(-30, 1440) is 1410 (23:30).
    /// </summary>
    private static int ModMinute(int value, int cycle)
    {
        int mod = value % cycle;
        return (0 <= mod) ? mod : mod + cycle;
    }

    /// <summary>
    /// Normalizes a "1-4-5" style week string into a sorted, duplicate-free list of 1..7 (Monday =
    /// 1). Bad or out-of-range parts are dropped, so "5-1-5-9" gives [1, 5].
    /// </summary>
    private static List<int> ParseWeekDays(string weekStr)
    {
        List<int> days = new List<int>();
        if (!string.IsNullOrEmpty(weekStr))
        {
            string[] parts = weekStr.Split('-');
            for (int i = 0; i < parts.Length; i++)
            {
                int d;
                if (int.TryParse(parts[i], out d) && 1 <= d && d <= 7 && !days.Contains(d))
                    days.Add(d);
            }
        }
        // An empty result or one with every day both mean daily, so the list is always non-empty.
        if (days.Count == 0 || days.Count == 7)
        {
            days.Clear();
            for (int d = 1; d <= 7; d++)
                days.Add(d);
        }
        days.Sort();
        return days;
    }

    /// <summary>
    /// Produces the weekday text for a day list after moving each day by dayShift whole days, where
    /// dayShift is the number of days the start time crossed when converted to local time.
    /// </summary>
    private string WeekDaysText(List<int> days, int dayShift, string[] weekDays)
    {
        if (days.Count == 7)
        {
            return GlobalBehaviour.GetInstance.UseEnglish ? "every day " : "每日";
        }

        List<int> shifted = new List<int>();
        for (int i = 0; i < days.Count; ++i)
        {
            // Wraps within the week in 1-based form; for example day 7 with dayShift 1 gives (6 +
            // 1) % 7 = 0, which becomes day 1 (Monday).
            int day = (days[i] - 1 + dayShift) % 7;
            if (day < 0) day += 7;
            shifted.Add(day + 1);
        }
        shifted.Sort();

        // Three or more consecutive days are shown as a range such as "周一至周三". Runs are checked
        // only after sorting, so a wrap such as Saturday-Sunday-Monday becomes [1, 6, 7] and is
        // listed one by one.
        bool continuous = 3 <= shifted.Count;
        for (int i = 1; i < shifted.Count && continuous; ++i)
        {
            if (shifted[i] != shifted[i - 1] + 1)
                continuous = false;
        }

        if (continuous)
        {
            if (GlobalBehaviour.GetInstance.UseEnglish)
                return "from " + weekDays[shifted[0] - 1] + " to " + weekDays[shifted[shifted.Count - 1] - 1] + " ";
            return weekDays[shifted[0] - 1] + "至" + weekDays[shifted[shifted.Count - 1] - 1];
        }

        string text = "";
        for (int i = 0; i < shifted.Count; ++i)
        {
            if (0 < text.Length)
                text += GlobalBehaviour.GetInstance.UseEnglish ? ", " : "、";
            text += weekDays[shifted[i] - 1];
        }
        if (GlobalBehaviour.GetInstance.UseEnglish)
            text += " ";
        return text;
    }

    /// <summary>
    /// For all-day activities, shows each run of consecutive server days as a local start-to-end
    /// span, since a whole server day usually spans two local days.
    /// </summary>
    private string BuildLocalAllDayText(List<int> days, int offset, string[] weekDays)
    {
        bool english = GlobalBehaviour.GetInstance.UseEnglish;
        string text = "";
        // Guards direct callers; ParseWeekDays already returns a non-empty list.
        if (days.Count == 0)
        {
            days = new List<int>();
            for (int d = 1; d <= 7; d++)
                days.Add(d);
        }

        if (days.Count == 7)
            return WeekDaysText(days, 0, weekDays);
        // Groups consecutive days into runs so that, for example, Tuesday and Wednesday become one
        // span instead of two.
        int runStart = 0;
        while (runStart < days.Count)
        {
            int runEnd = runStart;
            while (runEnd + 1 < days.Count && days[runEnd + 1] == days[runEnd] + 1)
                runEnd++;
            // Works in minutes since Monday 00:00 server time. For days [2, 3] and offset 480,
            // beginTotal is 1920 and endTotal is 4800. These give 8:00 on Tuesday and 8:00 on
            // Thursday.
            int beginTotal = (days[runStart] - 1) * 1440 + offset;
            int endTotal = days[runEnd] * 1440 + offset;
            int start = ModMinute(beginTotal, 1440);
            int end = ModMinute(endTotal, 1440);
            // Subtracting the minute of day leaves a whole number of days, which WeekIndexOf
            // wraps. For days [1] with offset -60, (-60 - 1380) / 1440 is -1, which becomes 6
            // (Sunday).
            int startWeekIndex = WeekIndexOf((beginTotal - start) / 1440);
            int endWeekIndex = WeekIndexOf((endTotal - end) / 1440);

            if (0 < text.Length)
                text += english ? ", " : "、";
            text += string.Format(
                "{0}{1}{2}:{3}{4}{5}{6}{7}:{8}",
                weekDays[startWeekIndex],
                english ? " " : "",
                start / 60,
                (start % 60).ToString("00"),
                english ? " to " : "-",
                weekDays[endWeekIndex],
                english ? " " : "",
                end / 60,
                (end % 60).ToString("00")
            );
            runStart = runEnd + 1;
        }
        return text;
    }

    /// <summary>
    /// Like ModMinute but over seven days, so negative day counts wrap back to Sunday, Saturday and
    /// so on.
    /// </summary>
    private static int WeekIndexOf(int dayIndex)
    {
        int index = dayIndex % 7;
        return (0 <= index) ? index : index + 7;
    }

    /// <summary>
    /// Returns the local-time schedule text. It handles all-day entries first, returns the server
    /// text unchanged when the offset is zero, and converts an HHMM range next. Four names with
    /// hourly or fixed-time patterns get their own cases.
    /// </summary>
    internal string BuildLocalTimeslot(uint name, string serverTimeslot, ushort begtime, ushort endtime, string weekStr, string[] weekDays)
    {
        int offset = CGameTime.Instance.LocalOffsetMinutes;
        // 0000 to 2359 or 2400 counts as the whole day and is shown by day spans rather than clock
        // times.
        if (0 == begtime && (2359 == endtime || 2400 == endtime))
        {
            return BuildLocalAllDayText(ParseWeekDays(weekStr), offset, weekDays);
        }
        // With no offset, the server text, including any weekday prefix Load added, is already
        // correct.
        if (0 == offset)
        {
            return serverTimeslot;
        }

        if (0 != begtime || 0 != endtime)
        {
            int begin = (begtime / 100) * 60 + (begtime % 100);
            int end = (endtime / 100) * 60 + (endtime % 100);
            // An end at or before the start means the range ends after midnight; for example
            // 2200-0100 becomes 1320 to 1500.
            if (end <= begin)
                end += 1440;
            int local = ModMinute(begin + offset, 1440);
            int localEnd = ModMinute(end + offset, 1440);
            // Counts how many days the start moved. For begtime 2330 and offset 60, begin 1410
            // becomes 1470, local is 30 (0:30) and dayShift is 1, so the weekday text moves
            // forward one day.
            int dayShift = (begin + offset - local) / 1440;
            return WeekDaysText(ParseWeekDays(weekStr), dayShift, weekDays)
                + string.Format("{0}:{1}-{2}:{3}", local / 60, (local % 60).ToString("00"), localEnd / 60, (localEnd % 60).ToString("00"));
        }
        // These names have no begin or end time; their patterns repeat Load's server texts with
        // the offset applied.
        switch (name)
        {
            // The window runs from minute 30 to minute 59 of each hour. With offset 45 it becomes
            // 15 to 44 within one hour. With offset 15 it becomes 45 to 14, so the text says the
            // window ends in the next hour.
            case 29054:
                {
                    int begin = ModMinute(30 + offset, 60);
                    int end = ModMinute(59 + offset, 60);
                    if (end > begin)
                        return GlobalBehaviour.GetInstance.UseEnglish ? begin.ToString() + " to " + end.ToString() + " minutes each hour" : "每小时" + begin.ToString() + "分到" + end.ToString() + "分";
                    return GlobalBehaviour.GetInstance.UseEnglish ? begin.ToString() + " minutes each hour to " + end.ToString() + " minutes next hour" : "每小时" + begin.ToString() + "分到下个小时" + end.ToString() + "分";
                }
            case 29084:
                {
                    // Hours of four daily times, each at 20 minutes past, converted one by one and
                    // joined with ", ".
                    int[] pairs = { 2, 8, 14, 20 };
                    string text = "";
                    for (int i = 0; i < pairs.Length; ++i)
                    {
                        int local = ModMinute(pairs[i] * 60 + 20 + offset, 1440);
                        if (0 < i) text += ", ";
                        text += string.Format("{0}:{1}", local / 60, (local % 60).ToString("00"));
                    }
                    return text;
                }
            case 29064:
                {
                    int local = ModMinute(30 + offset, 60);
                    return GlobalBehaviour.GetInstance.UseEnglish ? local.ToString() + " minutes each hour" : "每小时" + local.ToString() + "分";
                }
            case 29038:
                {
                    int local = ModMinute(10 + offset, 60);
                    return GlobalBehaviour.GetInstance.UseEnglish ? local.ToString() + " minutes each hour" : "每小时" + local.ToString() + "分";
                }
        }
        return serverTimeslot;
    }

    /// <summary>
    /// Returns the local weekday text that Load puts in front of a merged part, using the same day
    /// shift as BuildLocalTimeslot so the two texts match. It returns "" when there are no days or
    /// when the entry is all-day or has no time range.
    /// </summary>
    private string LocalDayPrefix(ushort begtime, ushort endtime, List<int> days, string[] weekDays)
    {
        if (null == days || 0 == days.Count)
            return "";
        // An entry with no time range or an all-day range needs no per-part day prefix.
        if (0 == begtime && (0 == endtime || 2359 == endtime || 2400 == endtime))
            return "";
        int offset = CGameTime.Instance.LocalOffsetMinutes;
        int begin = (begtime / 100) * 60 + (begtime % 100);
        int local = ModMinute(begin + offset, 1440);
        int dayShift = (begin + offset - local) / 1440;
        return WeekDaysText(days, dayShift, weekDays);
    }

    /// <summary>
    /// Names whose weekday text is not prepended to merged parts when the offset is zero. This is a
    /// different set from the one in isJueZhan_FenZheng_WuZhe_ZhanZheng, which also includes 29018.
    /// </summary>
    private static bool IsFixedWeekTextName(uint name)
    {
        return name == 29016 || name == 29050 || name == 29020 || name == 29076;
    }

	/// <summary>
	/// Builds a Hashtable keyed by the uint name from the "Active" children of info/gateServer, in
	/// document order. Entries are only appended to the static ActiveWeekElement.weekActivityDict
	/// here.
	/// </summary>
	public Hashtable Load(XmlDocument xml)
	{
        string[] weekDays;
        if (GlobalBehaviour.GetInstance.UseEnglish)
        {
            weekDays = new string[] { "Monday", "Tuesday", "Wednesday", "Thursday", "Friday", "Saturday", "Sunday" };
        }
        else
        {
            weekDays = new string[] { "周一", "周二", "周三", "周四", "周五", "周六", "周日" };
        }
		Hashtable activeTable = new Hashtable();
		// Expects info/gateServer to exist; SelectSingleNode returns null otherwise and the next
		// member access throws.
		XmlNode infonode = xml.SelectSingleNode ("info");
		XmlNode node = infonode.SelectSingleNode ("gateServer");
		XmlElement root = (XmlElement)node;
		XmlNodeList nodelist =node.ChildNodes;
		ushort order = 0;
        System.Collections.Generic.Dictionary<uint, string> combinedDayPrefix = new System.Collections.Generic.Dictionary<uint, string>();
		int Lenth = nodelist.Count;
		for (int i = 0; i < Lenth; i++) {
			// Only "Active" children are read; other nodes, including comments, are skipped.
			if (nodelist[i].Name.Equals("Active")){
				XmlElement Xe = (XmlElement)nodelist[i];
				ActiveElement element = new ActiveElement ();
				ushort begTime, endTime;
				string weekStr = Xe.GetAttribute("week");// 选择哪几天  1-4-5 代表星期一，周四，和周五 
				string[] index = weekStr.Split('-');
				// Missing or invalid numeric attributes leave 0 through TryParse instead of
				// throwing.
				uint.TryParse (Xe.GetAttribute ("name"), out element.name);
				ushort.TryParse (Xe.GetAttribute ("tip"), out element.tip);
				ushort.TryParse (Xe.GetAttribute ("npc"), out element.npc);
                element.namestr = CTableManagerSys.GetInstance.GetRecord<ClientYuyanBao>(element.name).desc;
				ushort.TryParse (Xe.GetAttribute ("begintime"), out begTime);
				ushort.TryParse (Xe.GetAttribute ("endtime"), out endTime);
				// Begin and end are HHMM numbers, for example 1930 is 19:30. Both being 0 means
				// the entry has no clock range.
				bool hasTimeRange = (0 != begTime || 0 != endTime);
				if (hasTimeRange) {
					int startHour = begTime / 100;
					int startMinute = begTime % 100;
					int endHour = endTime / 100;
					int endMinute = endTime % 100;
					element.serverTimeslot = string.Format("{0}:{1}-{2}:{3}", startHour,startMinute.ToString("00"),endHour,endMinute.ToString("00"));
				} else if (element.name == 29054) {
					int beginMinute = 30;
					int endMinute = 59;
					if (endMinute > beginMinute)
						element.serverTimeslot = GlobalBehaviour.GetInstance.UseEnglish ? beginMinute.ToString() + " to " + endMinute.ToString() + " minutes each hour" : "每小时" + beginMinute.ToString() + "分到" + endMinute.ToString() + "分";
					else
						element.serverTimeslot = GlobalBehaviour.GetInstance.UseEnglish ? beginMinute.ToString() + " minutes each hour to " + endMinute.ToString() + " minutes next hour" : "每小时" + beginMinute.ToString() + "分到下个小时" + endMinute.ToString() + "分";
				} else if (element.name == 29084) {
					int firstHour = 2;
					int firstMinute = 20;
					int secondHour = 8;
					int secondMinute = 20;
					int thirdHour = 14;
					int thirdMinute = 20;
					int fourthHour = 20;
					int fourthMinute = 20;
					element.serverTimeslot = string.Format("{0}:{1}, {2}:{3}, {4}:{5}, {6}:{7}",
						firstHour, firstMinute.ToString("00"),
						secondHour, secondMinute.ToString("00"),
						thirdHour, thirdMinute.ToString("00"),
						fourthHour, fourthMinute.ToString("00"));
				} else if (element.name == 29064) {
					int minute = 30;
					element.serverTimeslot = GlobalBehaviour.GetInstance.UseEnglish ? minute.ToString() + " minutes each hour" : "每小时" + minute.ToString() + "分";
				} else if (element.name == 29038) {
					int minute = 10;
					element.serverTimeslot = GlobalBehaviour.GetInstance.UseEnglish ? minute.ToString() + " minutes each hour" : "每小时" + minute.ToString() + "分";
				}
				// Read before the day loops below, which copy it into dayTimes.
				byte.TryParse (Xe.GetAttribute ("times"), out element.times);
                // First local text without any weekday prefix; first-seen entries with a range
                // recompute it after adding a prefix.
                element.timeslot = BuildLocalTimeslot(element.name, element.serverTimeslot, begTime, endTime, weekStr, weekDays);
                if (0 < weekStr.Length)//当weekStr不为空时，0，1模式
                {
                    for (int j = 0; j < index.Length; j++)
                    {
                        // Converts 1-based week parts to 0-based indexes; byte.Parse throws on a
                        // part that is not a number.
                        byte DayIndex = (byte)(byte.Parse(index[j]) - 1);
                        element.dayTimes[DayIndex] = element.times;//一周中指定几天活动，如周二，周四，周五有两次，剩余的活动次数默认为0次
                        element.dayMask |= (byte)(1 << DayIndex);
                        // Only entries with a clock range go into the per-weekday lists, one
                        // ActiveWeekElement per day.
                        if (hasTimeRange)
                        {
                            // 添加到周环境字典
                            ActiveWeekElement weekElement = new ActiveWeekElement();
                            weekElement.name = element.name;
                            weekElement.tip = element.tip;
                            weekElement.npc = element.npc;
                            weekElement.beginTime = begTime;
                            weekElement.endTime = endTime;
                            if (!ActiveWeekElement.weekActivityDict.ContainsKey(DayIndex))
                                ActiveWeekElement.weekActivityDict[DayIndex] = new System.Collections.Generic.List<ActiveWeekElement>();
                            ActiveWeekElement.weekActivityDict[DayIndex].Add(weekElement);
                        }
                    }
                }
                else//当weekStr为空时，表明无儿子节点标签，为每天都有此活动，次数为times
                {
                    // An empty week means every day, so each of the seven counts gets times and
                    // each day list gets an entry.
                    for (byte j = 0; j < element.dayTimes.Length; j++)
                    {
                        element.dayTimes[j] = element.times;
                        if (hasTimeRange)
                        {
                            // 添加到周环境字典
                            ActiveWeekElement weekElement = new ActiveWeekElement();
                            weekElement.name = element.name;
                            weekElement.tip = element.tip;
                            weekElement.npc = element.npc;
                            weekElement.beginTime = begTime;
                            weekElement.endTime = endTime;
                            if (!ActiveWeekElement.weekActivityDict.ContainsKey(j))
                                ActiveWeekElement.weekActivityDict[j] = new System.Collections.Generic.List<ActiveWeekElement>();
                            ActiveWeekElement.weekActivityDict[j].Add(weekElement);
                        }
                    }
                }

                // A repeated name merges into the first record, which keeps its order, description
                // and other attributes.
                if (activeTable.Contains (element.name)) {
					ActiveElement cur = (ActiveElement)activeTable [element.name];
					for (int j = 0; j < element.dayTimes.Length; j++) {
						if (0 < element.dayTimes [j])
							cur.dayTimes [j] = element.dayTimes [j];
						// Later rows raise per-day counts only where they are positive, so days
						// they do not list keep earlier values.
						cur.dayMask |= element.dayMask;
					}
					switch (element.name) {
					case 29016://押镖
					case 29020://罗茗江畔
					case 29050://求索古国
					case 29076:// 神坛宝藏
						// For these names, a row whose server text already appears in the merged
						// text adds nothing more. The counts and weekday lists above are already
						// updated.
						if (0 <= cur.serverTimeslot.IndexOf (element.serverTimeslot)) {
							continue;
						}
						break;
					}
					// Merged rows append their server text without any weekday prefix.
					cur.serverTimeslot = cur.serverTimeslot + "," + element.serverTimeslot;
					List<int> days = ParseWeekDays(weekStr);
					string dayPrefix = LocalDayPrefix(begTime, endTime, days, weekDays);
					string timeslotText = element.timeslot;
					// With a zero offset BuildLocalTimeslot returns the bare server time, so the
					// row's weekday text is put in front here, except for the fixed-text names.
					if (0 < dayPrefix.Length && !timeslotText.StartsWith(dayPrefix) && 0 == CGameTime.Instance.LocalOffsetMinutes && !IsFixedWeekTextName(element.name))
						timeslotText = dayPrefix + timeslotText;
					string oldDayPrefix;
					// If the previous row for this name had the same weekday prefix, it is dropped
					// so the text reads like "周一至周五10:00-11:00,14:00-15:00".
					if (0 < dayPrefix.Length && timeslotText.StartsWith(dayPrefix) && combinedDayPrefix.TryGetValue(element.name, out oldDayPrefix) && oldDayPrefix == dayPrefix)
						timeslotText = timeslotText.Substring(dayPrefix.Length);
					// Remembers this row's prefix per name so the next merged row can compare
					// against it.
					combinedDayPrefix[element.name] = dayPrefix;
					cur.timeslot = cur.timeslot + "," + timeslotText;
				} else {
                    // Only entries with a clock range get a weekday prefix; the hourly-pattern
                    // entries keep their text unchanged.
                    if (hasTimeRange)
                    {
                        string datePrefix = "";
                        // Three names use fixed weekday text here instead of text built from their
                        // week attribute.
                        if (element.name == 29050) // 求索古国：周二和周五
                        {
                            datePrefix = GlobalBehaviour.GetInstance.UseEnglish ? "Tuesday,Friday" : "周二和周五";
                        }
                        else if (element.name == 29020) // 罗茗江畔：周二、周四、周六、周日
                        {
                            datePrefix = GlobalBehaviour.GetInstance.UseEnglish ? "Tuesday,Thursday,Saturday,SunDay" : "周二四六和周日";
                        }
                        else if (element.name == 29076) // 神坛宝藏：周三、周六
                        {
                            datePrefix = GlobalBehaviour.GetInstance.UseEnglish ? "Wednesday,Saturday" : "周三和周六";
                        }
                        else
                        {
                            datePrefix = WeekDaysText(ParseWeekDays(weekStr), 0, weekDays);
                        }
                        element.serverTimeslot = datePrefix + element.serverTimeslot;
                        // Recomputed so that with a zero offset the local text also carries the
                        // prefix; with an offset the prefix is rebuilt from the week attribute.
                        element.timeslot = BuildLocalTimeslot(element.name, element.serverTimeslot, begTime, endTime, weekStr, weekDays);
                        // Seeds the per-name prefix that the first merged row compares against.
                        combinedDayPrefix[element.name] = LocalDayPrefix(begTime, endTime, ParseWeekDays(weekStr), weekDays);
                    }
                    element.des = CTableManagerSys.GetInstance.GetRecord<ClientYuyanBao>(element.tip).desc;
                    element.statevar = Xe.GetAttribute ("var");
					element.weekvar = Xe.GetAttribute ("weekvar");
					element.lv = Xe.GetAttribute ("level");
					byte.TryParse (Xe.GetAttribute ("activity"), out element.activity);
					byte.TryParse (Xe.GetAttribute ("huoyue"), out element.huoyue);
					byte.TryParse (Xe.GetAttribute("weektimes"), out element.weektimes);
					byte.TryParse (Xe.GetAttribute ("type"), out element.type);
					byte.TryParse (Xe.GetAttribute ("calendar"), out element.calendar);
					// Numbered only for first-seen names, so order follows each name's first
					// appearance.
					element.order = order++;
					activeTable.Add (element.name,element);
				}
			}
		}

		// 排序每个星期几的活动列表
		foreach (var kvp in ActiveWeekElement.weekActivityDict)
		{
			// HHMM values sort in clock order. The list is refilled in place because assigning
			// dictionary entries during the foreach would break the enumeration.
			var sortedList = kvp.Value.OrderBy(x => x.beginTime).ToList();
			kvp.Value.Clear();
			kvp.Value.AddRange(sortedList);
		}

		return activeTable;
	}
}
