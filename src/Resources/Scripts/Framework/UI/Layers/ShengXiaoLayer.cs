/// <summary>
/// Shows the zodiac screen. It derives the day sign and hour sign from game time. It announces an
/// effective level interpolated between those two signs' levels. It offers twelve per-sign entries
/// that upgrade a sign for fruit items, plus share and info entries. Sign levels are read from
/// GlobalData.shengxiao at focus or click time, indexed in the same 0–11 order as the two name
/// arrays.
/// </summary>
public class ShengXiaoLayer : UIBase
{
    /// <summary>
    /// Index 0 to 11 matches ennames and the GlobalData.shengxiao level array.
    /// </summary>
    public static string[] names = new string[] { "子鼠", "丑牛", "寅虎", "卯兔", "辰龙", "巳蛇", "午马", "未羊", "申猴", "酉鸡", "戌狗", "亥猪" };
    public static string[] ennames = new string[] { "Rat", "Ox", "Tiger", "Rabbit", "Dragon", "Snake", "Horse", "Goat", "Monkey", "Rooster", "Dog", "Pig" };

    /// <summary>
    /// Upgrade cap; a sign at this level announces the limit and ignores clicks.
    /// </summary>
    private const byte MAX_LEVEL = 120;
    protected override void Init()
    {
        AudioManager.GetInstance.PlayAudio("Sound/ui/Shengxiao", AudioManager.AudioType.twonormal, null, 0, null, null, 0, 0);
        var menu初始化 = CreateMenu(null, null, null);
        menu初始化.onfocus = () =>
        {
            // Shifts the timestamp by eight hours before dividing, which moves where each day
            // boundary falls.
            uint timestamp = CGameTime.Instance.GetTimestamp() + (uint)(8 * 3600);
            // Days elapsed plus 5, modulo 12, e.g. day count 7 gives (7+5)%12 = 0, the Rat.
            uint ri = ((timestamp /3600/24+5) %12) ; //日值神
            // Minutes modulo 240 gives the place in a four-hour cycle, and dividing by 20 yields
            // 0–11, e.g. minute 125 gives 6, the Horse.
            uint shi = ((timestamp / 60)%240 /20) ; // 时值神 每时辰20分钟循环
            GlobalBehaviour.GetInstance.PlayTts(string.Format("日值神：{0}，时值神：{1}，点击查看值神轮换说明", names[ri], names[shi]),
                string.Format("Day Zodiac: {0}, Hour Zodiac: {1}, " +
                "Click to view the instruction for the  changing of Zodiac", ennames[ri], ennames[shi]));
        };
        menu初始化.onclick = () =>
        {
            GlobalBehaviour.GetInstance.PlayTts("每日自动轮换日值神，每个游戏时辰自动轮换时值神",
            "Automatically change Day Zodiac every day. " +
            "Automatically change Hour Zodiac at each game time");
        };

        var menu生效值神 = CreateMenu(null, null, null);
        menu生效值神.onfocus = () =>
        {
            uint timestamp = CGameTime.Instance.GetTimestamp() + (uint)(8 * 3600);
            uint ri = ((timestamp / 3600 / 24 + 5) % 12); //日值神
            uint shi = ((timestamp / 60) % 240 / 20);// 时值神 每时辰20分钟循环

            byte rishengxiao = GlobalData.GetInstance.shengxiao[ri];
            byte shishengxiao = GlobalData.GetInstance.shengxiao[shi];
            int min = UnityEngine.Mathf.Min(rishengxiao, shishengxiao);
            int max = UnityEngine.Mathf.Max(rishengxiao, shishengxiao);
            // shi - ri is unsigned and wraps when shi < ri, but the int cast restores the signed
            // difference, e.g. 1 - 11 becomes -10, so Abs gives 10.
            int detal = UnityEngine.Mathf.Abs((int)(shi - ri));
            // Folds the difference onto the circle of twelve, so 10 becomes 2 and the distance is
            // always 0–6.
            if (detal > 6)
            {
                detal = 12 - detal;
            }

            // Linear interpolation truncated to int: levels 30 and 60 with distance 2 give
            // 30/6*4+30 = 50; distance 0 gives the higher level and 6 the lower.
            int shengxiao = (int)((max - min) / 6f * (6 - detal) + min);
            int qipo = shengxiao * 5;
            GlobalBehaviour.GetInstance.PlayTts(string.Format("当前生效值神等级：{0}，增加气魄：{1}，点击查看生效值神说明", shengxiao, qipo),
                string.Format("Current effective Zodiac level:{0}, Boldness + {1}, " +
                "Click to view the instruction for the effective Zodiac", shengxiao, qipo));
        };
        menu生效值神.onclick = () =>
        {
            GlobalBehaviour.GetInstance.PlayTts("生效值神等级在当前日值神和时值神等级之间。" +
                                                "日值神与时值神位置差越大，生效值神等级取值越小。" +
                                                "位置差为6时生效值神等级取两个值神等级的最小值。" +
                                                "增加气魄等于生效值神等级乘以5",
                                                "The effective Zodiac level is between the current day Zodiac level and the hour Zodiac level. " +
                                                "The greater the position difference between the Day Zodiac and the Hour Zodiac, the smaller the effective Zodiac level value. " +
                                                "When the position difference is 6, the effective Zodiac level is taken as the minimum value of two Zodiac. " +
                                                "Increasing Boldness is equivalent to multiplying the effective Zodiac level by 5.");
        };
        {
            for (byte i = 0; i < ShengXiaoLayer.names.Length; ++i)
            {
                // A per-iteration copy so each closure keeps its own sign index instead of sharing
                // the loop variable.
                byte idx = i;

                var menu = CreateMenu(null, null, null);
                menu.onfocus = () =>
                {
                    byte shengxiao = GlobalData.GetInstance.shengxiao[idx];
                    GlobalBehaviour.GetInstance.PlayTts(string.Format("{0}，{1}级，{2}", ShengXiaoLayer.names[idx], shengxiao, shengxiao < MAX_LEVEL ? "点击提升" : "已达上限"),
                        string.Format("{0}, level {1}, {2}", ShengXiaoLayer.ennames[idx], shengxiao, shengxiao < MAX_LEVEL ? "click to upgrade" : "reached max level"));
                };
                menu.onclick = () =>
                {
                    byte shengxiao = GlobalData.GetInstance.shengxiao[idx];
                    if (shengxiao < MAX_LEVEL)
                    {
                        uint costNum;
                        // Below level 60 the cost is level + 1 (level 0 costs 1, 59 costs 60);
                        // from 60 it is (level - 59) * 2 + 60, so 60 costs 62 and 119 costs 180.
                        if (shengxiao < 60)
                        {
                            costNum = (uint)(shengxiao + 1);
                        }
                        else
                        {
                            costNum = (uint)((shengxiao - 59) * 2 + 60);
                        }
                        string costName = CTableManagerSys.GetObjectBase(6735).strName;
                        // The owned count is captured when the prompt opens, and the check below
                        // compares that same value on confirm.
                        uint ownNum = GlobalData.GetInstance.GetItemNum(6735);
                        CreateMakeSure(string.Format("升级{0}需要{1}个{2}，你拥有{3}个，你确定要继续吗", names[idx], costNum, costName, ownNum),
                            string.Format("Upgrading {0} requires {1} {2}, now you have {3} {2}, are you sure to continue", ennames[idx], costNum, costName, ownNum),
                            delegate
                            {
                                if (GlobalData.GetInstance.SetCancelSafe())
                                {
                                    return;
                                }
                                // Stops with a spoken warning instead of sending when the captured
                                // count is below the cost.
                                if (ownNum < costNum)
                                {
                                    GlobalBehaviour.GetInstance.PlayTts("需要的" + costName + "不足", "Insufficient " + costName);
                                    return;
                                }
                                // Only the sign index is sent.
                                ItemClientCmd.stShengXiaoUpgradeClientCmd tag3 = new ItemClientCmd.stShengXiaoUpgradeClientCmd();
                                tag3.idx = idx;
                                NetClient.ClientSendCommand(tag3, false);
                            });
                    }
                };
            }
        }

        var menu分享生肖 = CreateMenu("分享生肖", "Share Zodiac", null);
        menu分享生肖.onclick = () =>
        {
            // The link label follows the current language setting.
            PlatformAdaptManage.GetInstance.CopyLinkDataToClipboard(GlobalBehaviour.GetInstance.UseEnglish ? "[Zodiac]" : "[生肖]", 
                ChatClientCmd.eChatLinkType.SHENGXIAO, 0, true);
        };
        var menu说明 = CreateMenu("生肖果获取途径：生肖十二宫、仙石商店、灵石商店", "The ways to acquire Zodiac fruit: Twelve Palaces of Zodiac, Diamonds shop, Ingots shop", null);

        // Focus is set only after every entry, including the twelve sign entries, has been
        // created.
        FocusCurMenu();
    }

}
