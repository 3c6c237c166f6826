/*
 * Builds the reward screen as a tree of spoken menus: each activity present in spActivityDict gets
 * a branch, followed by the fixed branches for recharge, buffs, sign-in, experience recovery,
 * growth fund, level and referral rewards. Menus are built once in Init. Each menu's onfocus
 * delegate reads GlobalData or RoleController at the moment it is heard, so spoken values stay
 * current without rebuilding. Award lists come from CTableManagerSys and pass through
 * CommonProcessAward or CommonShowAward. Claims go through ReqGetAward. Server replies come back
 * through public methods such as SetZhuliInfo, OnUseZhuliCode, UpdateNominateAward and
 * UpdateOldChargeList, which either store values or rebuild one subtree.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using dreamland;
using UnityEngine;
using UnityEngine.UI;

public class AwardLayer : UIBase
{
    /// <summary>
    /// Parent of the referral subtree. Init creates it and gives it an empty child list before the
    /// first UpdateNominateAward call, which clears and refills it on each call.
    /// </summary>
    UIBase.Menu nominateAwardMenu;
    /// <summary>
    /// Parent that ExchBaseCallBack adds to for each exchange record. It is assigned only when
    /// activity key 32 exists, and it must be set before ExecEveryRecord runs.
    /// </summary>
    UIBase.Menu limitExchMenu;
    /// <summary>
    /// Parent for the daily login rows that SumCheckCallBack adds. It is assigned only when
    /// activity key 21 exists, before the records are walked.
    /// </summary>
    UIBase.Menu limitSumCheck;
    /// <summary>
    /// Parent of the old-order list that UpdateOldChargeList clears and refills. This file never
    /// assigns it.
    /// </summary>
    UIBase.Menu getCharge;

    /// <summary>
    /// Builds the whole menu tree in a fixed order, which is also the order the player steps
    /// through. Each block guarded by spActivityDict.ContainsKey appears only while the server
    /// reports that activity. The blocks after the activity section are always built. The last step
    /// focuses the current menu so the freshly built tree is spoken.
    /// </summary>
    protected override void Init()
    {       
        // The opening sound plays before any menu exists, so it is heard even if building the
        // menus takes a moment.
        AudioManager.GetInstance.PlayAudio("Sound/ui/Award", AudioManager.AudioType.twonormal);
        GlobalData global = GlobalData.GetInstance;
        UIBase.Menu temp;
        // temp is reused as a scratch handle for several top-level branches, because each branch
        // only needs it while its award children are attached.
        if (global.spActivityDict.ContainsKey(1))
        {
            temp = ActivityMenu("限时累计充值奖励", "Total recharge award in time", 1);
            CommonProcessAward(enumAwardType.eAwardTypeTimeTotalRecharge, temp, OnTimeTotalRechargeFocus);
        }
        if (global.spActivityDict.ContainsKey(2))
        {
            UIBase.Menu limitSingleRecharge = ActivityMenu("限时单笔充值奖励", "Single recharge award in time", 2);
            // Index 0 is passed as the fourth CreateMenu argument here, so this explanation line
            // is placed first under the single-recharge branch. The award rows from
            // CommonShowAward follow it.
            CreateMenu("活动期间每次充值达到一定金额时，即可获得相应充值金额段的额外奖励，奖励在充值后通过邮件发放", "When the recharge amount reaches a certain amount during the activity, additional rewards for the corresponding recharge amount can be obtained.", limitSingleRecharge,0);
            List<Award> temptList = new List<Award>();
            // Single-recharge awards skip CommonProcessAward, so they are neither sorted by claim
            // state nor given focus or click handlers. Each row only reads out its name and items.
            CTableManagerSys.GetAwardByType(enumAwardType.eAwardTypeTimeSingleRecharge, temptList);
            CommonShowAward(temptList, limitSingleRecharge);
        }
        if (global.spActivityDict.ContainsKey(24))
        {
            UIBase.Menu limitLevel = ActivityMenu("限时冲级活动", "Up character level award in time", 24);

            CommonProcessAward(enumAwardType.eAwardTypeUpLevel, limitLevel, OnLimitUpLevelFocus);
        }
        if (global.spActivityDict.ContainsKey(25))
        {
            UIBase.Menu limitCostIngot = ActivityMenu("限时消耗灵石活动", "Ingot consumption award in time", 25);
            CommonProcessAward(enumAwardType.eAwardTypeSubIngot, limitCostIngot, OnLimitCostIngotFocus);
        }
        if (global.spActivityDict.ContainsKey(3))
        {
            InitLimitChouJiang();
        }
        if (global.spActivityDict.ContainsKey(4))
        {
            InitLimitLuckStar();
        }
        if (global.spActivityDict.ContainsKey(31))
        {
            InitLimitHuoYueList();
        }
        if (global.spActivityDict.ContainsKey(32))
        {
            limitExchMenu = ActivityMenu("限时兑换", "Time limited exchange", 32);
            // ExecEveryRecord calls ExchBaseCallBack once per exchange table record. Each call
            // appends one exchange entry under limitExchMenu, which therefore has to be assigned
            // on the previous line.
            CTableManagerSys.ExecEveryRecord<ExchBase>(ExchBaseCallBack);
        }
        // The achievement branch depends on the server id and on a fixed deadline compared with
        // server time. It is added only when both checks pass at the time Init runs.
        if (GlobalBehaviour.GetInstance.serverId == 11)
        {
            // The deadline is captured in the onfocus closure below, so the remaining time is
            // recomputed against server time each time the menu is heard.
            var achievementActTime = new DateTime(2026,8,6);
            if (achievementActTime > CGameTime.Instance.GetServerDateTime())
            {
                // CreateMenu with no arguments leaves the name empty, so the onfocus below
                // supplies all the speech for this branch.
                UIBase.Menu limitAchievement = CreateMenu();
                CommonProcessAward(enumAwardType.eAwardTypeChengjiu, limitAchievement, null);
                // This onfocus is assigned after CommonProcessAward has already attached the award
                // children, because null was passed as the summary callback there.
                limitAchievement.onfocus = () =>
                {
                    // A negative difference, meaning the deadline passed while the screen was
                    // open, is clamped to zero so the uint cast below cannot wrap into a huge
                    // remaining time.
                    int remainTime = (int)(achievementActTime - CGameTime.Instance.GetServerDateTime()).TotalSeconds;
                    if (remainTime < 0)
                    {
                        remainTime = 0;
                    }
                    string str = CGameTime.Instance.GetTimeRemain((uint)remainTime);
                    GlobalBehaviour.GetInstance.PlayTts("限时成就奖励，剩余" + str, "Limited Achievement award, remain " + str, null);
                };
            }
        }      
        if(global.spActivityDict.ContainsKey(39))
        {
            //限时活动奖励--邀请助力
            UIBase.Menu limitZhuLi;
            limitZhuLi = ActivityMenu("好友助力", "Friend Assistance", 39);
            // Children are built lazily on the first click: the branch starts with an empty list
            // from ActivityMenu, and later clicks only jump into it. The same click also asks the
            // server for the player's assistance data, which arrives through SetZhuliInfo.
            limitZhuLi.onclick = () =>
            {
                // Both the null and the empty case count as "not built yet". ActivityMenu always
                // creates an empty list, so in practice only the empty case occurs on the first
                // click.
                if (limitZhuLi.menuList == null || limitZhuLi.menuList.Count == 0)
                {
                    NetClient.ClientSendCommand(new RelationClientCmd.stZhuLiMyInfoClientCmd());
                    UIBase.Menu explanation = CreateMenu("助力说明", "Assistance explanation", limitZhuLi);
                    CreateMenu("50级的玩家可以生成一个助力码", "", explanation);
                    CreateMenu("每个助力码同一玩家只能使用1次，最多给5个角色使用", "", explanation);
                    CreateMenu("活动结束后根据全服被助力次数排名发放奖励", "", explanation);
                    // This node and the two code nodes below have no fixed name. They read
                    // zhuliTimes, zhuliMa and zhuliMaUseTimes on focus, so they speak whatever
                    // SetZhuliInfo or OnUseZhuliCode stored most recently.
                    UIBase.Menu zhuLiTimesMenu = CreateMenu(null, null, limitZhuLi);
                    zhuLiTimesMenu.onfocus = () =>
                    {
                        GlobalBehaviour.GetInstance.PlayTts("当前被助力次数" + zhuliTimes.ToString(), "Current assisted times: " + zhuliTimes.ToString(), null);
                    };
                    // The code-copy and usage-count nodes are only added when the role is at least
                    // level 50 at the moment of the first click. Reaching level 50 later does not
                    // add them, because the children are not rebuilt.
                    if (RoleController.GetInstance != null && RoleController.GetInstance.level >= 50)
                    {
                        UIBase.Menu getZhuliCodeMenu = CreateMenu(null, null, limitZhuLi);
                        getZhuliCodeMenu.onfocus = () =>
                        {
                            GlobalBehaviour.GetInstance.PlayTts("我的助力码" + zhuliMa + "，点击复制", "My assistance code: " + zhuliMa + ", click to copy", null);
                        };
                        getZhuliCodeMenu.onclick = () =>
                        {
                            // zhuliMa stays null until SetZhuliInfo has run, so copying right
                            // after the first click may happen before the server reply arrives.
                            PlatformAdaptManage.GetInstance.CopyToClipboard(zhuliMa);
                            GlobalBehaviour.GetInstance.PlayTts("助力码已复制到剪切板", "Assistance code has been copied to the clipboard", null);
                        };
                        UIBase.Menu zhuliMaUseTimesMenu = CreateMenu(null, null, limitZhuLi);
                        zhuliMaUseTimesMenu.onfocus = () =>
                        {
                            GlobalBehaviour.GetInstance.PlayTts("我的助力码使用次数" + zhuliMaUseTimes + "，最多被使用5次", "My assistance code used times: " + zhuliMaUseTimes + ", max used 5 times", null);
                        };
                    }
                    // The code entry box accepts at most 10 alphanumeric characters. The submitted
                    // text is sent as-is, and the result is reported back through OnUseZhuliCode.
                    CreateMenuButton("填写助力码", "Fill assistance code", limitZhuLi).onclick = () =>
                    {
                        string[] input = new string[] { "请输入助力码", "取消输入", "Enter a assistance code", "Input canceled" };
                        GlobalBehaviour.GetInstance.ShowInput(input, (string text) =>
                        {
                            NetClient.ClientSendCommand(new RelationClientCmd.stZhuLiUseCodeClientCmd() { sendCode = text });
                        }, 10, text:"", contentType:InputField.ContentType.Alphanumeric);
                    };
                }
                // After the first build, the first child is the explanation menu, so each click
                // lands there.
                JumpMenu(limitZhuLi.menuList[0]);
            };

        }
        if (global.spActivityDict.ContainsKey(21))
        {
            // The daily login branch is created with an empty name and helpId 0. All of its spoken
            // summary comes from the onfocus below.
            limitSumCheck = CreateMenu();
            limitSumCheck.helpId = 0;
            limitSumCheck.onfocus = () =>
            {
                // SummerCheckNum packs two values: the low 16 bits hold the days already logged
                // in, and the high 16 bits hold the month that SumCheckCallBack matches. For
                // example, 0x00070003 gives 3 days here and month 7 there.
                uint num = global.SummerCheckNum & 0xffff;
                // The remaining time is computed against the activity timer on every focus rather
                // than once.
                int remainTime = (int)(GlobalData.GetInstance.spActivityDict[21].timer - CGameTime.Instance.GetTimestamp());
                string strRemain = CGameTime.Instance.GetTimeRemain((uint)remainTime);
                GlobalBehaviour.GetInstance.PlayTts(
                    string.Format("限时累计登录，已登录{0}天，剩余{1}", num, strRemain),
                    string.Format("Time limited cumulative login. You have logged in for {0} days. Remain {1}", num, strRemain),
                    null
                    );
            };
            CreateMenu("活动时间内，每天首次登录获得奖励邮件", "During the activity period, you will receive a mail contains rewards when you log in game for the first time every day.", limitSumCheck);
            // Every SummerCheckIn record is visited, but SumCheckCallBack only adds rows whose
            // type matches the month held in the high bits.
            CTableManagerSys.ExecEveryRecord<SummerCheckIn>(SumCheckCallBack);
        }

        if (global.spActivityDict.ContainsKey(41))
        {
            InitTotalRechargeIntegerTimesAward();
        }

        if (global.spActivityDict.ContainsKey(46))
        {
            temp = ActivityMenu("限时每日充值奖励", "Time limited Daily recharge award", 46);
            CommonProcessAward(enumAwardType.eAwardTypeDailyRecharge_timeLimit, temp, OnDailyRechargeFocus);
        }

        //每日充值奖励
        temp = CreateMenu("每日充值奖励", "Daily recharge award");
        // The two permanent recharge branches follow the limited-time ones and reuse the same
        // summary and claim handling through CommonProcessAward.
        temp.helpId = 30082;
        CommonProcessAward(enumAwardType.eAwardTypeDailyRecharge, temp, OnDailyRechargeFocus);

       //累计充值奖励
        temp = CreateMenu("累计充值奖励", "Total recharge award");
        temp.helpId = 30083;
        CommonProcessAward(enumAwardType.eAwardTypeTotalRecharge, temp, OnTotalRechargeFocus);

        // The buff description is looked up once at build time, while whether the player holds the
        // buff is checked only on focus through GetNormalState(220).
        BuffBase priBuffBase = CTableManagerSys.GetBuffBase(220);
        UIBase.Menu pri = CreateMenu("鸿运当头", "On a roll");
        CreateMenu(null, null, pri).onfocus = () =>
        {
            var curInfo = GlobalData.GetInstance.GetNormalState(220);
            if (curInfo == null)
            {
                GlobalBehaviour.GetInstance.PlayTts("你暂未获得此效果", "You have not gotten this effect");
                return;
            }
            // The buff result packs two 32-bit values: the low half is the recharge threshold in
            // yuan and the high half is the ingot bonus. The English text multiplies the threshold
            // by 10 to state it in Diamonds, so a threshold of 100 is read as 1000 Diamonds.
            var label = curInfo.result & 0xffffffff;
            var value = curInfo.result >> 32;
            GlobalBehaviour.GetInstance.PlayTts(
                string.Format("下次单笔充值金额达到{0}元可额外获得{1}灵石", label, value),
                string.Format("{0} Ingots can be obtained when the next single recharge amount reaches {1} Diamonds", value, label * 10)
                );
        };
        // priBuffBase is dereferenced directly, so this line depends on buff 220 existing in the
        // table.
        CreateMenu(priBuffBase.strDes, priBuffBase.strDes, pri);  
           
        //财运亨通
        BuffBase buffBase = CTableManagerSys.GetBuffBase(366);
        // The second buff branch follows the same pattern as the first: a live status line that
        // checks GetNormalState(366), then the table description, then a fixed rule text.
        UIBase.Menu temp2 = CreateMenu("财运亨通", "Fortune");
        CreateMenu(null, null, temp2).onfocus = () =>
        {
            var curInfo = GlobalData.GetInstance.GetNormalState(366);
            if (curInfo == null)
            {
                GlobalBehaviour.GetInstance.PlayTts("你暂未获得此效果", "You have not gotten this effect");
                return;
            }
            // Nothing is spoken when GetBuffRemainTime returns null, so focusing the line can stay
            // silent even though the buff state exists.
            string bufftime = RoleAttrLayer.GetBuffRemainTime(curInfo);
            if (bufftime != null) GlobalBehaviour.GetInstance.PlayTts("恭喜你获得了" + buffBase.strName + "状态，剩余时间" + bufftime, buffBase.strName + ",remain:" + bufftime);
        };
        CreateMenu(buffBase.strDes, buffBase.strDes, temp2);
        CreateMenu("单笔充值金额达到4000元时，无论有没有财运亨通状态，都可以获得500000灵石，且不消耗财运亨通状态", "When the single recharge amount reaches 40000 Diamonds, regardless of whether there is a Fortune status, 500000 Ingots can be obtained without consuming the Fortune status.", temp2);

        // The sign-in branch is built in its own method but sits at this position in the top-level
        // order.
        InitSignAwardMenu();
           
        //经验找回
        UIBase.Menu tempBackExp = CreateMenu("经验找回", "Get Yesterday's experience back ");
        tempBackExp.helpId = 30134;
        // BackExp is read from GlobalData on each focus, so the amount updates after a recovery
        // without rebuilding the menu.
        CreateMenu(null, null, tempBackExp).onfocus = () =>
        {
            GlobalBehaviour.GetInstance.PlayTts("昨日未获得经验：" + global.BackExp, "Yesterday's experience you did not gain is " + global.BackExp + ", you can choose the way you get it back or not");
        };
        CreateMenuButton("仙石找回百分之100经验", "Get 100% experience by Diamonds", tempBackExp).onclick =
            () =>
            {
                // A zero BackExp is rejected before the cost formula, which would otherwise give 0
                // and be bumped to 1 below.
                if (global.BackExp == 0)
                {
                    GlobalBehaviour.GetInstance.PlayTts("没有可以领取的经验", "No experience available ");
                    return;
                }

                // The Diamond cost is 50 times the fraction of yesterday's maximum experience
                // being recovered. For example, BackExp 2000 and LastMaxExp 10000 give 0.2 × 50 =
                // 10 Diamonds.
                uint cost = (uint)(global.BackExp / (float)global.LastMaxExp * 50);
                // Truncation to uint can give 0 for small amounts, so the cost is raised to at
                // least 1.
                if (cost == 0) cost++;
                UIBase.CreateMakeSure(string.Format("找回{0}经验需花费{1}仙石，你确定继续吗", global.BackExp, cost), string.Format("Retrieving Yesterday's Experience that is {0} Needs to Consume {1} Diamonds, do you want continue", global.BackExp, cost),
                    () =>
                    {
                        // The balance is checked again inside the confirmation callback, so a
                        // balance that changed while the dialog was open is still respected before
                        // the request is sent.
                        if (global.XianShi < cost)
                        {
                            GlobalBehaviour.GetInstance.PlayTts("仙石不足" + cost.ToString(), "Diamonds is less than " + cost.ToString());
                            return;
                        }
                        // Only an action code goes to the server, so the client-side cost is used
                        // for display and the local balance check only.
                        NetClient.ClientSendCommand(new UserMagicClientCmd.stGetBackExpUserCmdClient() { action = 1 });
                    }, isAutoPlay: false);
            };

        CreateMenuButton("灵石找回百分之75经验", "Get 75% experience by Ingots", tempBackExp).onclick =
            () =>
            {
                if (global.BackExp == 0)
                {
                    GlobalBehaviour.GetInstance.PlayTts("没有可以领取的经验", "No experience available ");
                    return;
                }

                // The ingot route uses the same fraction with a factor of 5000 instead of 50. With
                // BackExp 2000 and LastMaxExp 10000 that is 1000 ingots, and the dialog announces
                // 75% of BackExp, here 1500.
                uint cost = (uint)(global.BackExp / (float)global.LastMaxExp * 5000);
                if (cost == 0) cost++;
                UIBase.CreateMakeSure(string.Format("找回{0}经验需花费{1}灵石，你确定继续吗", (int)(global.BackExp * 0.75f), cost), string.Format("Retrieving Yesterday's Experience that is {0} Needs to Consume {1} Ingots, do you want continue", (int)(global.BackExp * 0.75f), cost),
                    () =>
                    {
                        if (global.LingShi < cost)
                        {
                            GlobalBehaviour.GetInstance.PlayTts("灵石不足" + cost.ToString(), "Ingots is less than " + cost.ToString());
                            return;
                        }
                        NetClient.ClientSendCommand(new UserMagicClientCmd.stGetBackExpUserCmdClient() { action = 2 });
                    }, isAutoPlay: false);
            };

        // The growth-fund branch is created with index 62137 as its fourth CreateMenu argument,
        // unlike most top-level branches, which take the default.
        UIBase.Menu tgMenu = CreateMenu("成长基金", "Growth fund", null, 62137);
        UIBase.Menu action = CreateMenu(null, null, tgMenu);
        action.onfocus = () =>
        {
            // buy_growth_fund_time is treated as a purchase marker: any value above zero means the
            // fund was already bought.
            if (GlobalData.others.buy_growth_fund_time > 0)
            {
                GlobalBehaviour.GetInstance.PlayTts("您已购买成长基金", "You have purchased the growth fund");
            }
            else
            {
                GlobalBehaviour.GetInstance.PlayTts("购买成长基金", "Buy the growth fund");
            }
        };
        action.onclick = () =>
        {
            // The click does nothing once the fund is bought, so the same node acts as a status
            // line after purchase.
            if (GlobalData.others.buy_growth_fund_time == 0)
            {
                int cost = 1000;
                // Levels up to 60 pay the base 1000. Each level above 60 adds 25, so level 65 pays
                // 1000 + 5 × 25 = 1125.
                if (RoleController.GetInstance.level > 60)
                    cost += (RoleController.GetInstance.level - 60) * 25;
                UIBase.CreateMakeSure(
                    string.Format("60级以内（含60级）可花费1000仙石购买成长基金。超过60级后，每超过1级，购买成长基金需额外花费25仙石。本次购买需要花费{0}仙石。购买后等级达到50、60、70、80、90、100、110、120、130、140都能领取大量灵石，总灵石达到十倍返利。你确定要购买吗",cost),
                    string.Format("Within level 60 (including level 60), you can spend 1000 Diamonds to buy growth funds. After exceeding level 60, purchasing a growth fund requires an additional cost of 25 Diamaonds for every level exceeded. This purchase requires {0} Diamaonds. After purchase, you can receive a large number of Ingots if your level reaches 50, 60, 70, 80, 90, 100, 110, 120, 130, 140, and the total Ingots can reach ten times of cost. Are you sure to buy it",cost), () =>
                    {
                        // SetCancelSafe is checked first inside the confirmation. When it returns
                        // true, the purchase request is not sent.
                        if (GlobalData.GetInstance.SetCancelSafe()) return;
                        MapDataClientCmd.stSetTiliDataClientCmd cmd = new MapDataClientCmd.stSetTiliDataClientCmd();
                        // The purchase goes through the generic set-data command, with type 104
                        // selecting this operation. The cost is not sent, so the price shown is
                        // only a client-side estimate.
                        cmd.type = 104;
                        NetClient.ClientSendCommand(cmd);
                    });
            }
        };
        UIBase.Menu tg = CreateMenu("领取成长基金", "Get growth fund", tgMenu);
        // Claiming the fund rewards uses the shared award handling but gets no summary line,
        // because null is passed as the focus callback.
        CommonProcessAward(enumAwardType.eAwardType_levelGrowthFund, tg, null);
       
        //等级奖励
        temp = CreateMenu("等级奖励", "Level award");
        temp.helpId = 30081;
        CommonProcessAward(enumAwardType.eAwardTypeLevel, temp, null);

        nominateAwardMenu = CreateMenu("推荐奖励", "Nominate award");
        // The child list is created before UpdateNominateAward because that method reads
        // menuList.Count before clearing it.
        nominateAwardMenu.menuList = new List<Menu>();
        nominateAwardMenu.helpId = 30084;
        // Builds the referral subtree for the first time. Later server updates call the same
        // method to rebuild it in place.
        UpdateNominateAward();

        UIBase.MenuButton getCode = CreateMenuButton("礼包码兑换", "Gift exchange");
        getCode.helpId = 30136;
        getCode.onclick = () =>
        {
            string[] input = new string[] { "请输入礼包码", "取消输入", "Enter a gift exchange code.", "Input canceled" };
            // The gift code accepts up to 32 characters of standard text and is forwarded
            // unchanged. Validation is left to the server.
            GlobalBehaviour.GetInstance.ShowInput(input, (string text) =>
            {
                ItemClientCmd.stActiveCodeTradeClientCmd info = new ItemClientCmd.stActiveCodeTradeClientCmd();
                info.activeCode = text;
                NetClient.ClientSendCommand(info);
            }, 32, text:"", contentType:InputField.ContentType.Standard);
        };

        // Called last, so focus lands on a tree that is fully built.
        FocusCurMenu();
    }

    /// <summary>
    /// Turns one login reward record into a row under limitSumCheck, but only for records of the
    /// current month. It returns true whether or not the record matched.
    /// </summary>
    bool SumCheckCallBack(SummerCheckIn data)
    {
        // The high 16 bits of SummerCheckNum are compared with data.type to pick this month's
        // records. For example, 0x00070003 matches records whose type is 7.
        uint month = GlobalData.GetInstance.SummerCheckNum >> 16;
        if (data.type == month)
        {
            string strName = string.Empty;
            string strName2 = string.Empty;
            // strReward holds reward entries separated by ';'. Each entry is an item part,
            // optionally followed by '.' and a card part.
            foreach (var v in data.strReward.Split(';'))
            {
                // xx[0] is the item part, "objectId-count" with an optional third field for the
                // bind type. xx[1], when present, is a '-' separated list of card ids.
                var xx = v.Split('.');
                var reward = xx[0].Split('-');
                if(xx.Length > 1)
                {
                    // Each card name listed is prefixed to the item text and followed by "could
                    // get", so the row reads which card grants the item.
                    var xx2 = xx[1].Split('-');
                    if (xx2.Length > 0)
                    {
                        foreach (var _v2 in xx2)
                        {
                            string strName3 = CTableManagerSys.GetCardBase(byte.Parse(_v2)).strName;
                            strName += "，" +  strName3;
                            strName2 += "," + strName3;
                        }
                        strName += "可获得";
                        strName2 += " could get ";
                    }
                }
                string bindStr = null;
                // The bind-type text is added only when the item part has exactly three fields.
                // Otherwise bindStr stays null and adds nothing to the text.
                if (reward.Length == 3)
                {
                    bindStr = GlobalData.GetInstance.GetBindType(byte.Parse(reward[2]));
                }
                // The parse calls assume well-formed ids and counts. A non-numeric field would
                // throw during menu building.
                var objName = CTableManagerSys.GetObjectBase(uint.Parse(reward[0])).strName;
                strName += reward[1] + "个" + bindStr + objName + "；";
                strName2 += reward[1] + " " + bindStr + objName + ",";
            }
            // The last two decimal digits of the record id give the day number. For example, id
            // 705 is day 5.
            int curDay = data.dwID % 100;
            // A day counts as unclaimed while the logged-in count in the low 16 bits is below it.
            // With 3 days logged in, days 1 to 3 read as checked and day 4 onward as unchecked.
            bool isUnchecked = (GlobalData.GetInstance.SummerCheckNum & 0xffff) < curDay;
            CreateMenu(string.Format("第{0}天奖励，{1}领取，{2}", curDay, isUnchecked ? "未" : "已", strName), string.Format("Day {0},{1},{2}", curDay, isUnchecked ? "UnCheck" : "Checked", strName2), limitSumCheck);
        }
        return true;
    }
    /// <summary>
    /// Builds the sign-in branch: one button whose speech and action depend on today's state,
    /// followed by one row per sign-in award.
    /// </summary>
    void InitSignAwardMenu()
    {
        UIBase.Menu temp = CreateMenu("签到奖励", "Signed award");
        temp.helpId = 30080;
        UIBase.MenuButton sign = CreateMenuButton(null, null, temp);
        sign.onfocus = () =>
        {
            GlobalData ins = GlobalData.GetInstance;
            // Signing, whether normal or supplementary, stops at 25 in total. Once SignNum +
            // ResignNum reaches 25, the button only says it cannot be clicked.
            if (ins.SignNum + ins.ResignNum >= 25)
            {
                GlobalBehaviour.GetInstance.PlayTts("签到按钮不可点击", "Signing button, Non clickable");
            }
            else if (ins.SignedToday)
            {
                // After today's sign-in, a supplementary sign-in is offered only while the total
                // is below the day index of the month, meaning some earlier day is still unsigned.
                if (ins.SignNum + ins.ResignNum < CGameTime.Instance.MonthDayIndex())
                {
                    GlobalBehaviour.GetInstance.PlayTts("补签按钮", "Signing supplementary button");
                }
                else
                {
                    GlobalBehaviour.GetInstance.PlayTts("签到按钮不可点击", "Signing button, Non clickable");
                }
            }
            else
            {
                GlobalBehaviour.GetInstance.PlayTts("签到按钮", "Signing button");
            }
        };
        // The click follows the same three branches as the focus text: capped, first sign-in of
        // the day, or a paid supplementary sign-in.
        sign.onclick = () =>
        {
            GlobalData ins = GlobalData.GetInstance;
            if (ins.SignNum + ins.ResignNum >= 25)
            {
                return;
            }
            else if (!ins.SignedToday)
            {
                ItemClientCmd.stGiveAwardTradeClientCmd info = new ItemClientCmd.stGiveAwardTradeClientCmd();
                NetClient.ClientSendCommand(info);
            }
            else if (ins.SignNum + ins.ResignNum < CGameTime.Instance.MonthDayIndex())
            {
                // The supplementary cost rises by 10 for each earlier supplementary sign-in:
                // ResignNum 0 costs 10 and ResignNum 2 costs 30.
                UIBase.CreateMakeSelect(
                    string.Format("本次补签需要花费{0}仙石，你当前拥有{1}仙石，你确定要继续吗？", ins.ResignNum * 10 + 10, ins.XianShi),
                    string.Format("The signing supplementary will to cost {0} diamond, the num you owned is {1}, are you sure to continue?", ins.ResignNum * 10 + 10, ins.XianShi),
                    1, false, false).AddOption("确定", "Yes, Go ahead", () =>
                    {
                        // SetCancelSafe is checked before the balance, so when it returns true the
                        // dialog closes without either message.
                        if (GlobalData.GetInstance.SetCancelSafe()) return;
                        // The balance is re-read from ins when the option is chosen, not taken
                        // from the dialog text.
                        if (ins.XianShi < ins.ResignNum * 10 + 10)
                        {
                            GlobalBehaviour.GetInstance.PlayMsgTts("仙石不足", "Diamond is not enough", null, false);
                            return;
                        }                        
                        ItemClientCmd.stGiveAwardTradeClientCmd info = new ItemClientCmd.stGiveAwardTradeClientCmd();
                        // ret = 1 marks the same award command as a supplementary sign-in, while
                        // the plain sign-in above sends the command with ret left at its default.
                        info.ret = 1;
                        NetClient.ClientSendCommand(info);
                    });
            }
        };
        List<Award> tempList = new List<Award>();
        CTableManagerSys.GetAwardByType(enumAwardType.eAwardTypeSign, tempList);
        // A sign-in award row reads as received once its id is not greater than the total days
        // signed, so award ids are compared as day counts: with 4 days signed, awards 1 to 4 say
        // received.
        CommonShowAward(tempList, temp, (string menuName, Award award) =>
        {
            if (award.dwID <= GlobalData.GetInstance.SignNum + GlobalData.GetInstance.ResignNum)
            {
                GlobalBehaviour.GetInstance.PlayTts(menuName + "，已签到领取", menuName + ", has been received");
            }
            else
            {
                GlobalBehaviour.GetInstance.PlayTts(menuName);
            }
        });
    }

    /// <summary>
    /// Rebuilds the referral subtree from GlobalData. It may be called repeatedly, and it restores
    /// focus to the same child index when focus was already inside this subtree.
    /// </summary>
    public void UpdateNominateAward()
    {
        // The check is taken before DelAllMenu. An empty list means this is the first build and
        // there is no previous focus position to restore.
        bool isFocusInChildren = nominateAwardMenu.menuList.Count > 0;
        // All previous children are removed, so every node below is recreated from current
        // GlobalData on each call.
        DelAllMenu(nominateAwardMenu);

        CreateMenu("说明：30级前可以输入推荐人的角色id，推荐人角色必须大于50级。被推荐人等级提升到指定等级和充值到指定档位，推荐人及可获得推荐奖励。", "Note: The role ID of the recommender can be entered before level 30. The recommender role must be greater than level 50. Referees to upgrade to the designated level and recharge to the designated file, referees and can be recommended reward.", nominateAwardMenu);

        GlobalData global = GlobalData.GetInstance;

        // myNominate gets its own list so its focus text can count the people the player referred,
        // one child per entry added in the loop.
        UIBase.Menu myNominate = CreateMenu(null, null, nominateAwardMenu);
        myNominate.menuList = new List<Menu>();
        myNominate.onfocus = () =>
        {
            GlobalBehaviour.GetInstance.PlayTts(
                string.Format("我推荐的人，共{0}项，最多20个", myNominate.menuList.Count),
                string.Format("My recommender, total {0}, up to 20", myNominate.menuList.Count)
                );
        };
        // Level-based and recharge-based referral awards are merged into one list, which is then
        // reordered for each referred player.
        List<Award> tempAwardList = new List<Award>();
        CTableManagerSys.GetAwardByType(enumAwardType.eAwardTypeInviteLevel, tempAwardList);
        CTableManagerSys.GetAwardByType(enumAwardType.eAwardTypeInviteRecharge, tempAwardList);

        // Each referred player gets a submenu with a status line, a chat option and that player's
        // own award rows, claimed against their userID.
        for (int i = 0; i < global.NominateList.Count; ++i)
        {
            RelationClientCmd.stInviteUser stInvite = global.NominateList[i];
            // The order is unclaimed before claimed (false sorts before true), then claimable-now
            // before not yet claimable, then by id. The sort is per player because claim state
            // depends on stInvite.userID.
            List<Award> tempList = tempAwardList.OrderBy(x => global.IsAwardGot(x.dwID, stInvite.userID)).ThenBy(x => !global.IsAwardNew(x.dwID, stInvite.userID)).ThenBy(x => x.dwID).ToList();

            UIBase.Menu inviteMenu = CreateMenu(null, null, myNominate);
            inviteMenu.onfocus = () =>
            {
                // The remaining relation time is formatted from the stored times value each time
                // the entry is focused.
                string strRemain = CGameTime.Instance.GetSecStamp(stInvite.times, false);
                string cn = string.Format("{0}，等级{1}，技能总等级{2}，推荐关系剩余时间{3}", stInvite.userName, stInvite.level, stInvite.skillLevel, strRemain);
                string en = string.Format("{0}, level {1}, skill level {2}, Remaining time of recommendation relationship {3}", stInvite.userName, stInvite.level, stInvite.skillLevel, strRemain);
                GlobalBehaviour.GetInstance.PlayTts(cn, en);
            };
            CreateMenu("发送私聊消息（不同区服的角色无法接收离线消息）", "Send chat message (Roles from different servers are unable to receive offline messages)", inviteMenu).onclick = () =>
            {
                // curName is set before the blacklist check, so it changes even when the chat is
                // then refused.
                RoleController.GetInstance.curName = GlobalData.GetInstance.GetPriInfo(stInvite.userID, stInvite.userName);
                if (global.IsRelation(stInvite.userID, RelationClientCmd.eRELATION_TYPE.RELATION_TYPE_BAD))
                {
                    GlobalBehaviour.GetInstance.PlayTts("对方在你的黑名单列表中", "The other is on your blacklist");
                    return;
                }
                RoleController.GetInstance.ShowChatInput(ChatClientCmd.enumChatType.CHAT_TYPE_PRIVATE, stInvite.userName);
            };
            // Passing stInvite.userID makes ReqGetAward claim the award on behalf of this referral
            // relation rather than for the player alone.
            CommonShowAward(tempList, inviteMenu, (string menuName, Award award) =>
            {
                if (GlobalData.GetInstance.IsAwardGot(award.dwID, stInvite.userID))
                {
                    GlobalBehaviour.GetInstance.PlayTts(menuName + "，已领取", menuName + ", has been received");
                }
                else if (GlobalData.GetInstance.IsAwardNew(award.dwID, stInvite.userID))
                {
                    GlobalBehaviour.GetInstance.PlayTts(menuName + "，点击领取", menuName + ", click to get award");
                }
                else
                {
                    GlobalBehaviour.GetInstance.PlayTts(menuName);
                }
            }, ReqGetAward, stInvite.userID);
        }

        var stMyNominated = global.MyNominated;
        // A userID of 0 means no referrer is set yet, so an input form is shown. Otherwise a
        // status line about the referrer is shown.
        if (stMyNominated.userID == 0)
        {
            UIBase.Menu inputNominate = CreateMenu("填写推荐人", "Fill in the recommender ", nominateAwardMenu);
            // The field limits input to 10 integer characters. The uint.TryParse below still
            // rejects values outside the uint range and empty text.
            UIBase.MenuInputField input = CreateMenuInputField("推荐人ID", "Recommender ID", inputNominate, 10);
            input.contentType = InputField.ContentType.IntegerNumber;
            CreateMenu("提交", "Submission ", inputNominate).onclick = () =>
            {
                uint invitUser = 0;
                if (!uint.TryParse(input.text, out invitUser))
                {
                    GlobalBehaviour.GetInstance.PlayTts("请输入正确的推荐人ID", "Please enter the correct ID of your recommender");
                    return;
                }

                // The dialog shows the raw text, while the parsed value captured in invitUser is
                // what gets sent.
                UIBase.CreateMakeSure(string.Format("你确定将{0}作为你的推荐人吗", input.text), string.Format("Are you sure that {0} will be the person who recommends you", input.text), () =>
                {
                    RelationClientCmd.stInviteUserInfoClientCmd info = new RelationClientCmd.stInviteUserInfoClientCmd();
                    info.inviteUser = invitUser;
                    NetClient.ClientSendCommand(info);

                    // Focus returns to the input menu after sending. A successful reply is
                    // expected to trigger UpdateNominateAward, which rebuilds this subtree.
                    JumpMenu(inputNominate);
                });
            };
        }
        else
        {
            UIBase.Menu inviter = CreateMenu(null, null, nominateAwardMenu);
            inviter.onfocus = () =>
            {
                string strRemain = CGameTime.Instance.GetSecStamp(stMyNominated.times, false);
                string cn = string.Format("推荐我的人{0}，等级{1}，推荐关系剩余时间{2}，点击发送私聊消息（不同区服的角色无法接收离线消息）", stMyNominated.userName, stMyNominated.level, strRemain);
                string en = string.Format("Person who recommends me {0}, level {1},Remaining time of recommendation relationship {2}. Click to send chat message (Roles from different servers are unable to receive offline messages)", stMyNominated.userName, stMyNominated.level, strRemain);
                GlobalBehaviour.GetInstance.PlayTts(cn, en);
            };

            inviter.onclick = () =>
            {
                RoleController.GetInstance.curName = GlobalData.GetInstance.GetPriInfo(stMyNominated.userID, stMyNominated.userName);
                if (global.IsRelation(stMyNominated.userID, RelationClientCmd.eRELATION_TYPE.RELATION_TYPE_BAD))
                {
                    GlobalBehaviour.GetInstance.PlayTts("对方在你的黑名单列表中", "The other is on your blacklist");
                    return;
                }
                RoleController.GetInstance.ShowChatInput(ChatClientCmd.enumChatType.CHAT_TYPE_PRIVATE, stMyNominated.userName);
            };
        }

        // When the player has referred nobody, a preview of the merged award list is shown with
        // claim state checked for user 0. It uses the same three-key order as above.
        if (GlobalData.GetInstance.NominateList.Count == 0)
        {
            List<Award> tempList = tempAwardList.OrderBy(x => GlobalData.GetInstance.IsAwardGot(x.dwID, 0)).ThenBy(x => !GlobalData.GetInstance.IsAwardNew(x.dwID, 0)).ThenBy(x => x.dwID).ToList();
            UIBase.Menu nominateReward = CreateMenu("推荐奖励预览", "Preview of Recommendation Awards", nominateAwardMenu);
            CommonShowAward(tempList, nominateReward);
        }
        // The share text embeds the player's own user id so a new player can enter it in the
        // referral form.
        CreateMenu("开始分享", "Start sharing", nominateAwardMenu).onclick = () =>
          {
              string str = string.Format("八大职业，各显神通，闯荡如梦似幻的仙侠世界！正统仙侠网游《迷梦山河》带你享受激情畅爽的即时战斗！3D无缝地图、昼夜交替、刮风下雨、飞天潜水，真实再现唯美仙境。\r\n" +
"组个帮派、收个徒弟、结个仙侣、拜个把子，与小伙伴们组队抢boss、自由交易装备，让你的仙侠之旅不再孤单。BGM和环境音效高度拟真，打造沉浸式的剧情体验。日常活动简单易玩，轻轻松松获得大量奖励。\r\n" +
"智能操作几步上手，毫不费力即可领略多重绝妙玩法。更有刷级经验及离线挂机收益增加，快速升级不发愁！来吧，我们在临安城里等你，一同快意修仙！\r\n" +
"新玩家加入即可享受7天的新兵称号属性加成，两天的pk无敌护佑状态。30级前在奖励界面输入ID{0}，还能马上领取神秘奖品一份！现在马上加入qq群12345678，更多游戏同好的小哥哥小姐姐等你撩！", global.RoleInfo.dwUserID).Trim('\n');
              // The whole text goes to the clipboard through CopyAllClipboard, while the
              // assistance code above uses CopyToClipboard.
              PlatformAdaptManage.GetInstance.CopyAllClipboard(str);
              GlobalBehaviour.GetInstance.PlayTts("分享内容已复制到剪贴板", "Shared content has been copied to the clipboard");
          };
        // Focus is restored to curIndex only when focus was inside this subtree and it had
        // children before the rebuild. This keeps a rebuild from pulling focus from elsewhere on
        // the screen.
        if (IsFocusInMenu(nominateAwardMenu) && isFocusInChildren)
        {
            JumpMenu(nominateAwardMenu.menuList[nominateAwardMenu.curIndex]);
        }
    }
    /// <summary>
    /// These public callbacks have empty bodies, so any calls they receive have no effect on this
    /// screen.
    /// </summary>
    public void OnRecruitmentInfo(RecruitmentInfo info)
    {

    }
    public void OnRecruitmentBind(uint targetId, string targetName)
    {

    }
    public void OnGetAwardSuccess(Award award, uint userId)
    {
    }
    /// <summary>
    /// Rebuilds the old-order list under getCharge. When delseq is given, the first matching order
    /// is dropped from the list returned by GetOldList before the rows are recreated.
    /// </summary>
    public void UpdateOldChargeList(string delseq)
    {
        // The children are cleared before the rows are rebuilt, so each call shows exactly the
        // orders left in oldlist.
        DelAllMenu(getCharge);
        List<UserMagicClientCmd.stPayInfo> oldlist = GlobalData.GetInstance.GetOldList;
        // A null delseq means a plain refresh, and no entry is removed.
        if (delseq != null)
        {
            for (int i = 0; i < oldlist.Count; ++i)
            {
                if (oldlist[i].paySeq == delseq)
                {
                    oldlist.RemoveAt(i);
                    break;
                }
            }
        }
        // Each row captures its own item, so focus and click refer to that order even after later
        // entries are removed.
        foreach (var item in oldlist)
        {
            UIBase.Menu temp = CreateMenu(null, null, getCharge);
            temp.onfocus = () =>
            {
                string cn = string.Format("订单金额{0}元，订单时间{1}", item.money, item.creatTime);
                string en = string.Format("Recharge amount is {0} RMB，Recharge time {1}", item.money, item.creatTime);
                GlobalBehaviour.GetInstance.PlayTts(cn, en);
            };
            temp.onclick = () =>
            {
                UIBase.CreateMakeSure("你确定要使用这笔订单进行充值吗", "Are you sure you want to consume this order", () =>
                {
                    UserMagicClientCmd.stGetOldMoneyBackClientCmd info = new UserMagicClientCmd.stGetOldMoneyBackClientCmd();
                    // action 2 selects using this stored order, and paySeq identifies it to the
                    // server.
                    info.action = 2;
                    info.payseq = item.paySeq;
                    NetClient.ClientSendCommand(info);
                });
            };
        }
        // When rows remain, focus jumps to the child at curIndex. When the list is now empty and
        // focus was inside it, focus moves to the parent itself.
        if (getCharge.menuList.Count > 0)
        {
            JumpMenu(getCharge.menuList[getCharge.curIndex]);
        }
        else if (IsFocusInMenu(getCharge))
        {
            JumpMenu(getCharge);
        }
    }
    /// <summary>
    /// Builds the lucky turntable branch: a spin button, a status line with the remaining spins and
    /// the recharge step, and a preview of the possible prizes.
    /// </summary>
    public void InitLimitChouJiang()
    {
        UIBase.Menu limitChouJianMenu = ActivityMenu("幸运转盘", "Lucky turntable", 3);
        UIBase.MenuButton turn = CreateMenuButton(null, null, limitChouJianMenu);
        // cn and en live outside the closure and are reset at the start of each focus, so the
        // texts never pile up across focuses.
        string cn = null, en = null;
        turn.onfocus = () =>
        {
            cn = "开始转动按钮";
            en = "Start turning button";
            if (GlobalData.GetInstance.chouJianNum == 0)
            {
                cn += "，不可点击";
                en += ", forbid click";
            }
            GlobalBehaviour.GetInstance.PlayTts(cn, en);
        };

        turn.onclick = () =>
        {
            // The click does nothing while no spins remain, which matches the focus text saying it
            // cannot be clicked.
            if (GlobalData.GetInstance.chouJianNum == 0)
                return;
            // The spin sound is played with id 1000. While audio with that id is still playing,
            // further clicks are ignored, so one spin cannot be sent twice.
            if (AudioManager.GetInstance.HasPlayingAudio(1000))
                return;
            // The level check comes after the silent checks, so players below level 20 only hear
            // this message when a spin is actually available.
            if (RoleController.GetInstance.level < 20)
            {
                GlobalBehaviour.GetInstance.PlayMsgTts("20级后才能转动", "It can only be turned after 20 levels");
                return;
            }
            // The spin command is sent from the sound's completion callback, so the request only
            // goes out after the spin sound ends.
            AudioManager.GetInstance.PlayAudio("Sound/Tips/Rotate", AudioManager.AudioType.twonormal, null, 1000, (bool skip) =>
            {
                QuestClientCmd.stChouJiangClientCmd info = new QuestClientCmd.stChouJiangClientCmd();
                info.freeNum = 1;
                NetClient.ClientSendCommand(info);
            });
        };
        CreateMenu(null, null, limitChouJianMenu).onfocus = () =>
        {
            ushort num = GlobalData.GetInstance.chouJianNum;
            // The activity's npc field holds the recharge step that earns one extra spin. The
            // English text multiplies it by 10 to state it in Diamonds.
            ushort charge = GlobalData.GetInstance.spActivityDict[3].npc;
            GlobalBehaviour.GetInstance.PlayTts(
                string.Format("今日剩余转动次数{0}，今日充值每满{1}元额外获得一次转动次数", num, charge),
                string.Format("Today's remaining {0} play times, today every {1} Diamonds recharge to get an additional number of rotations", num, charge * 10)
                );
        };

        UIBase.Menu rewardMenu = CreateMenu("奖励预览", "Award preview", limitChouJianMenu);

        // The prize preview is built once from chouJiangItem, so later changes to that list do not
        // show until the screen is rebuilt.
        var currItem = GlobalData.GetInstance.chouJiangItem;
        foreach (var v in currItem)
        {
            ObjectBase objData = CTableManagerSys.GetObjectBase(v);
            CreateMenu(objData.strName + "，" + objData.strDesc, objData.strName + "," + objData.strDesc, rewardMenu);
        }
    }

    /// <summary>
    /// Builds the branch for awards given when the total recharge is an exact multiple of an
    /// award's goal. The award rows are sorted by id only, not by claim state.
    /// </summary>
    void InitTotalRechargeIntegerTimesAward()
    {
        UIBase.Menu menu = ActivityMenu("二周年回馈", "2nd anniversary rewarding", 41);
        CreateMenu("当累计充值额度满足以下数字的倍数时，及可领取对应档位的奖励。", "When the cumulative recharge amount meets the multiple of the following number, you can get the corresponding reward", menu);

        List<Award> _list = new List<Award>();
        CTableManagerSys.GetAwardByType(enumAwardType.eAwardTypeTotalRechargeIntegerTimes, _list);
        _list = _list.OrderBy(x => x.dwID).ToList();

        CommonShowAward(_list, menu, (menuName, award) =>
        {
            // The assert reports a zero goal in development builds. The return below covers
            // release builds, where a zero goal would otherwise cause a division by zero in the
            // modulo.
            Debug.Assert(0 < award.dwGoal, award.dwID + "=id,award.dwGoal=" + award.dwGoal);
            if (award.dwGoal == 0) return;

            // TotalRechargeNum is divided by 10 here, as in OnTotalRechargeFocus, before being
            // compared with the goals.
            uint totalRecharge = GlobalData.GetInstance.TotalRechargeNum / 10;
            // outTime is the amount still missing to reach the next multiple. With a goal of 100
            // and a total of 250 it is 100 − 50 = 50, and with a total of 300 it is 100 − 0 = 100.
            uint outTime = award.dwGoal - totalRecharge % award.dwGoal;
            // A zero total is treated as needing the full goal. An exact multiple, where outTime
            // equals the goal, is turned into 0, which means claimable now.
            if (totalRecharge == 0)
            {
                outTime = award.dwGoal;
            }
            else if (outTime == award.dwGoal)
            {
                outTime = 0;
            }

            string strCn = "";
            string strEn = "";
            GetAwardItemStr(award, ref strCn, ref strEn);
            // A claimed award is reported first and returns, so the remaining amount is not read
            // out for it.
            if (GlobalData.GetInstance.IsAwardGot(award.dwID, 0))
            {
                GlobalBehaviour.GetInstance.PlayTts("累计充值" + award.dwGoal + "的整数倍可以获得:" + strCn + "，已领取",
                    "Recharge equal to an integral multiple of " + award.dwGoal + " to get :" + strEn + ", has been received");
                return;
            }
            else if (outTime > 0)
            {
                GlobalBehaviour.GetInstance.PlayTts("累计充值" + totalRecharge + "元不是" + award.dwGoal + "的整数倍数，还差" + outTime + "元及可领取奖励:" + strCn,
                    string.Format("You have recharged " + totalRecharge + " yuan. It's not an integer multiple of "+award.dwGoal+". You can recharge another " + outTime + " yuan to get : " + strEn));
            }
            else
            {
                GlobalBehaviour.GetInstance.PlayTts("累计充值已等于" + award.dwGoal + "的倍数，点击领取奖励。", "Cumulative recharge has been equal to the integral multiple of " + award.dwGoal + ", click to get the reward");
            }

        }, ReqGetAward);

    }

    // 幸运之星
    public void InitLimitLuckStar()
    {
        // Builds the lucky star branch: a status line on whether the player joined today's draw,
        // the rules text, and a preview of the prizes.
        GlobalData global = GlobalData.GetInstance;
        UIBase.Menu limitMenu = ActivityMenu("幸运星", "Lucky star", 4);
        CreateMenu(null, null, limitMenu).onfocus = () =>
        {
            GlobalData.ActivityInfo ac = global.spActivityDict[4];

            string cnPre = string.Empty;
            string enPre = string.Empty;
            if (!string.IsNullOrEmpty(global.LuckName))
            {
                cnPre = "当前幸运之星：" + global.LuckName + ",";
                enPre = "Current Lucky Star is " + global.LuckName + ",";
            }

            // Taking part means reaching the npc threshold with today's recharge. Below it the
            // player is told they did not join. The current winner's name is spoken first when one
            // is set.
            if (global.DailyRechargeNum < ac.npc)
            {
                GlobalBehaviour.GetInstance.PlayTts(cnPre + "你未参与今日幸运之星活动", enPre + ".You did not participate in today's Lucky Star event");
                return;
            }
            else
            {
                GlobalBehaviour.GetInstance.PlayTts(cnPre + "你已参与今日幸运之星，等待开奖", enPre + ".You have joined today's Lucky Star, waiting for the prize");
            }
        };
        // Both texts use the threshold captured at build time. The English text multiplies it by
        // 10 to state it in Diamonds.
        string strcn = string.Format("活动期间，每日充值满{0}元的玩家会自动参与当日的幸运之星抽奖活动，在当天晚上10点开奖，从当日所有充值满{0}元的玩家中随机抽取1名获得以下奖励", global.spActivityDict[4].npc);
        string stren = string.Format("During the event, players who charge {0} Diamonds a day will automatically participate in the lucky star lottery on that day. The lottery will be awarded at 10 p.m. and 3 players will be selected randomly from all players who charge {0} Diamonds on that day to enjoy all the award.", global.spActivityDict[4].npc * 10);
        CreateMenu(strcn, stren, limitMenu);


        UIBase.Menu showCard = CreateMenu("奖励预览", "Award preview", limitMenu);

        // Each prize row shows the item name, count and description, looked up from the object
        // table once at build time.
        for (int i = 0; i < global.luckStarItem.Count; i++)
        {
            ItemNum it = global.luckStarItem[i];
            ObjectBase obj = CTableManagerSys.GetObjectBase(it.item);
            CreateMenu(string.Format("{0}，数量{1}，{2}", obj.strName, it.num, obj.strDesc), string.Format("{0}, count{1}, {2}", obj.strName, it.num, obj.strDesc), showCard);
        }
    }

    /// <summary>
    /// The next three fields cache the assistance data from the server. SetZhuliInfo fills them,
    /// OnUseZhuliCode updates the count, and the menu closures read them on focus.
    /// </summary>
    ushort zhuliTimes;
    string zhuliMa;
    byte zhuliMaUseTimes;
    /// <summary>
    /// Stores the server's reply to the info request sent on the first click of the assistance
    /// branch. Nothing is spoken, because the values are read out the next time their menus are
    /// focused.
    /// </summary>
    public void SetZhuliInfo(RelationClientCmd.stZhuLiMyInfoClientCmd cmd)
    {
        zhuliTimes = cmd.recvTimes;
        zhuliMaUseTimes = cmd.myCodeUseTimes;
        zhuliMa = cmd.code;
    }
    public void OnUseZhuliCode(RelationClientCmd.stZhuLiUseCodeClientCmd cmd)
    {
        // A times value of 0 in the reply is the failure signal: the code was wrong or had reached
        // its use limit. The stored count is left unchanged.
        if(cmd.times == 0)
        {
            GlobalBehaviour.GetInstance.PlayMsgTts("助力码错误或已被使用次数达到上限", "Assistance code error or the number of times it has been used has reached the upper limit", null, false);
            return;
        }
        // On success the reply carries the new count of times assisted, which replaces the cached
        // value.
        zhuliTimes = cmd.times;
        GlobalBehaviour.GetInstance.PlayMsgTts("使用成功", "Use success", null,false);
    }

    /// <summary>
    /// Builds the active-value branch: a status line with the current active value and Diamonds
    /// spent, then award rows sorted by id, with OnHuoLiItemFocus for speech and ReqGetAward for
    /// claiming.
    /// </summary>
    public void InitLimitHuoYueList()
    {
        var menu = ActivityMenu("限时活跃有礼活动", "Reward for active value in time", 31);
        CreateMenu(null, null, menu).onfocus = () =>
        {
            ushort active = GlobalData.GetInstance.huoYueActive;
            uint consume = GlobalData.GetInstance.huoYueXianShi;
            GlobalBehaviour.GetInstance.PlayTts(string.Format("当前活跃值{0}，累计消耗仙石{1}", active, consume), string.Format("current active value is {0}, {1} diamonds consumed in this activity", active, consume));
        };
        List<Award> awardList = new List<Award>();
        CTableManagerSys.GetAwardByType(enumAwardType.eAwardTypeHuoYue, awardList);
        awardList = awardList.OrderBy(x => x.dwID).ToList();
        CommonShowAward(awardList, menu, OnHuoLiItemFocus, ReqGetAward);
    }

    /// <summary>
    /// Speaks one active-value award row. Each award can be claimed twice: first for reaching the
    /// active goal, and again after spending twice the goal in Diamonds.
    /// </summary>
    void OnHuoLiItemFocus(string menuName, Award award)
    {
        // huoYueStep keeps 4 bits of state per award, starting at id 10301. Award 10301 uses shift
        // 0, and award 10303 uses shift 8, meaning bits 8 to 11.
        int shift = (award.dwID - 10301) * 4;
        GlobalData global = GlobalData.GetInstance;
        uint state = (global.huoYueStep >> shift) & 0xf;
        // Below the active goal only the name is spoken, whatever the stored state is.
        if (global.huoYueActive < award.dwGoal)
        {
            GlobalBehaviour.GetInstance.PlayTts(menuName);
        }
        else if (state == 1)
        {
            string strTemp = null;
            string enTemp = null;
            // In state 1 the second claim depends on Diamonds spent reaching twice the goal: a
            // goal of 100 needs 200 spent. While short, the player hears the target. Once reached,
            // the row offers the claim if the server marks it as new.
            if (global.huoYueXianShi < award.dwGoal * 2)
            {
                strTemp = string.Format("{0}，已领取，累计消费{1}仙石可再次领取", menuName, award.dwGoal * 2);
                enTemp = string.Format("{0}, Received, you can draw it again if The cumulative consumption of diamonds reaches {1}", menuName, award.dwGoal * 2);

            }
            else if (GlobalData.GetInstance.IsAwardNew(award.dwID, 0))
            {
                strTemp = string.Format("{0}，已领取，累计消费{1}仙石可再次领取，点击领取", menuName, award.dwGoal * 2);
                enTemp = string.Format("{0}, Received, you can draw it again if The cumulative consumption of diamonds reaches {1}, click to get award", menuName, award.dwGoal * 2);
            }
            else
            {
                strTemp = string.Format("{0}，已领取", menuName, award.dwGoal);
                enTemp = string.Format("{0}, Received", menuName, award.dwGoal);
            }
            GlobalBehaviour.GetInstance.PlayTts(strTemp, enTemp);
        }
        else if (GlobalData.GetInstance.IsAwardNew(award.dwID, 0))
        {
            GlobalBehaviour.GetInstance.PlayTts(menuName + "，点击领取", menuName + ", click to get award");
        }
        else
        {
            Debug.LogError("限时活跃有礼活动");
        }
    }

    /// <summary>
    /// Adds one exchange entry under limitExchMenu for an ExchBase record. Every path returns true,
    /// including the skipped records.
    /// </summary>
    bool ExchBaseCallBack(ExchBase data)
    {
        if(data.dwID < 13)
        {
            DateTime now = CGameTime.Instance.GetServerDateTime();
            //掉落体系改变，4服的狐狸精稀有首饰转换失效，从3月26号凌晨到4月2号凌晨不允许兑换。
            if (now > new DateTime(2026, 3, 26) && now < new DateTime(2026, 4, 2))
            {
                return true;
            }
        }
        // The menu has no fixed name. Its onfocus below speaks the reward, the times exchanged and
        // the times remaining.
        UIBase.Menu temp = CreateMenu(null, null, limitExchMenu);
        string _name;
        string _des;
        // An obj above 10000 names a title rather than an item: the title id is obj − 10000, so
        // 10005 means title 5. For titles, objNum is spoken as a number of days, and for items as
        // a count.
        if (data.obj > 10000)
        {
            var tableTitle = CTableManagerSys.GetTitle((ushort)(data.obj - 10000), (byte)1);
            _name = tableTitle.name;
            _des = tableTitle.des;
        }
        else
        {
            ObjectBase objData = CTableManagerSys.GetObjectBase(data.obj);
            _name = objData.strName;
            _des = objData.strDesc;
        }
        // The exchanged count is looked up by record id in exchIdNumList on each focus. A record
        // with no entry counts as 0, so the remaining count is data.num.
        temp.onfocus = () =>
        {
            uint num = 0;
            List<ItemNum> list = GlobalData.GetInstance.exchIdNumList;
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].item == data.dwID)
                {
                    num = list[i].num;
                    break;
                }
            }
            if (data.obj > 10000)
            {
                GlobalBehaviour.GetInstance.PlayTts(string.Format("{0}称号{4}日，已兑换{1}次，剩余{2}次，{3}", _name, num, data.num - num, _des, data.objNum),
                    string.Format("Title: \"{0}\" for {4} days, exchanged {1} times, {2} times remaining, {3}", _name, num, data.num - num, _des, data.objNum));
            }
            else
            {
                GlobalBehaviour.GetInstance.PlayTts(string.Format("{0}{4}个，已兑换{1}次，剩余{2}次，{3}", _name, num, data.num - num, _des, data.objNum),
                    string.Format("{4} {0}, exchanged {1} times, {2} times remaining, {3}", _name, num, data.num - num, _des, data.objNum));            
            }
        };
        CreateMenu("兑换该物品需要消耗", "Items needs to be consumed for exchange", temp);

        // Each material gets its own line that reads the required and owned amounts on focus, so
        // the owned amount stays current.
        for (int i = 0; i < data.itemList.Count; i++)
        {
            var item = data.itemList[i];
            ObjectBase obj = CTableManagerSys.GetObjectBase(item.item);
            CreateMenu(null, null, temp).onfocus = () =>
            {
                uint own = GlobalData.GetInstance.GetItemNum(obj.dwID, false);
                GlobalBehaviour.GetInstance.PlayTts(string.Format("{0}，{1}个，你拥有{2}个", obj.strName, item.num, own), string.Format("{0},{1} required, you have {2}", obj.strName, item.num, own));
            };
        }
        // The button checks the limit and then the materials locally before asking for
        // confirmation. The server still receives only the activity number and the record id.
        CreateMenuButton("兑换", "Exchange", temp).onclick = () =>
        {
            List<ItemNum> list = GlobalData.GetInstance.exchIdNumList;
            // The search stops at the first matching id. Only a recorded count at or above
            // data.num blocks the exchange.
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].item == data.dwID)
                {
                    if (list[i].num >= data.num)
                    {
                        GlobalBehaviour.GetInstance.PlayTts(CTableManagerSys.GetYuyanbaoDes(24000));
                        return;
                    }
                    break;
                }
            }
            // The first missing material stops the check, and only that material's name is spoken.
            for (int i = 0; i < data.itemList.Count; i++)
            {
                if (GlobalData.GetInstance.GetItemNum(data.itemList[i].item, false) < data.itemList[i].num)
                {
                    string name = CTableManagerSys.GetObjectBase(data.itemList[i].item).strName;
                    GlobalBehaviour.GetInstance.PlayTts(CUtility.LackNameStr(name));
                    return;
                }
            }
            UIBase.CreateMakeSure(
                string.Format("你确定消耗材料兑换{1}{2}{0}",_name, data.objNum, data.obj > 10000 ? "日" : "个"),
                string.Format("Are you sure to exchange {1}{2} {0} by reducing materials", _name, data.objNum, data.obj > 10000?"-days":""),() =>
            {
                // SetCancelSafe and a full bag, checked with IsBagFull(1), each stop the request
                // silently inside the confirmation.
                if (GlobalData.GetInstance.SetCancelSafe()) return;
                if (GlobalData.GetInstance.IsBagFull(1)) return;
                ItemClientCmd.stGetActiveAwardClientCmd info = new ItemClientCmd.stGetActiveAwardClientCmd();
                info.active = 32;
                info.id = data.dwID;
                NetClient.ClientSendCommand(info);
            });
        };
        return true;
    }
    /// <summary>
    /// Speaks today's recharge and the gap to the nearest award still out of reach. The other
    /// summary methods below use the same minimum-gap search.
    /// </summary>
    void OnDailyRechargeFocus(List<Award> _awardList)
    {
        //每日充值奖励
        uint currDailyCharge = GlobalData.GetInstance.DailyRechargeNum;
        int _outTime = 0;
        // This finds the smallest positive gap between a goal and the current amount. With goals
        // 100, 300 and 600 and 250 recharged today, the gaps are −150, 50 and 350, so 50 is
        // spoken.
        foreach (Award award in _awardList)
        {
            // The subtraction is done in uint and cast to int, so a goal below the current amount
            // becomes a negative gap and is skipped, as long as the amounts stay within int range.
            int num = (int)(award.dwGoal - currDailyCharge);
            if (num > 0)
            {
                if (_outTime == 0 || num < _outTime)
                {
                    _outTime = num;
                }
            }
        }
        // When no gap is positive, every goal has been reached, including when the list is empty.
        if (_outTime > 0)
        {
            GlobalBehaviour.GetInstance.PlayTts(
                string.Format("今日已充值{0}元，再充值{1}元可领取下一级充值奖励", currDailyCharge, _outTime),
                string.Format("You have recharged {0} Diamonds today and recharged {1} Diamonds to receive the next recharge award.", currDailyCharge*10, _outTime * 10)
                );
        }
        else
        {
            GlobalBehaviour.GetInstance.PlayTts(
                string.Format("今日已充值{0}元，已满足所有充值奖励领取条件", currDailyCharge),
                string.Format("You have recharged {0} Diamonds today, which has already met the requirements of all recharge rewards.", currDailyCharge*10)
                );
        }
    }

    /// <summary>
    /// Same as OnDailyRechargeFocus, but for the total recharge, which is divided by 10 before
    /// comparing, as in InitTotalRechargeIntegerTimesAward.
    /// </summary>
    void OnTotalRechargeFocus(List<Award> _awardList)
    {
        uint currTotalRecharge = GlobalData.GetInstance.TotalRechargeNum / 10;
        int _outTime = 0;
        foreach (Award award in _awardList)
        {
            int num = (int)(award.dwGoal - currTotalRecharge);
            if (num > 0)
            {
                if (_outTime == 0 || num < _outTime)
                {
                    _outTime = num;
                }
            }
        }
        if (_outTime > 0)
        {
            GlobalBehaviour.GetInstance.PlayTts(
                string.Format("当前已累计充值{0}元，再充值{1}元可领取下一级充值奖励", currTotalRecharge, _outTime),
                string.Format("At present, you have recharged {0} Diamonds and recharged {1} Diamonds to receive the next recharge award.", currTotalRecharge*10, _outTime * 10)
                );
        }
        else
        {
            GlobalBehaviour.GetInstance.PlayTts(
                string.Format("当前已累计充值{0}元，已满足所有充值奖励领取条件", currTotalRecharge),
                string.Format("At present, you have recharged {0} Diamonds, which has already met the requirements of all recharge rewards.", currTotalRecharge*10)
                );
        }
    }

    /// <summary>
    /// Same minimum-gap search, using the recharge counted during the activity. ActivityRechargeNum
    /// is used without dividing by 10.
    /// </summary>
    void OnTimeTotalRechargeFocus(List<Award> _awardList)
    {
        uint currRecharge = GlobalData.GetInstance.ActivityRechargeNum;
        int _outTime = 0;
        foreach (Award award in _awardList)
        {
            int num = (int)(award.dwGoal - currRecharge);
            if (num > 0)
            {
                if (_outTime == 0 || num < _outTime)
                {
                    _outTime = num;
                }
            }
        }
        if (_outTime > 0)
        {
            GlobalBehaviour.GetInstance.PlayTts(
                string.Format("本次活动已充值{0}元，再充值{1}元可领取下一级充值奖励", currRecharge, _outTime),
                string.Format("You have recharged {0} Diamonds today and recharged {1} Diamonds to receive the next recharge award.", currRecharge*10, _outTime * 10)
                );
        }
        else
        {
            GlobalBehaviour.GetInstance.PlayTts(
                string.Format("本次活动已充值{0}元，已满足所有充值奖励领取条件", currRecharge),
                string.Format("You have recharged {0} Diamonds today, which has already met the requirements of all recharge rewards.", currRecharge*10)
                );
        }
    }

    /// <summary>
    /// Same minimum-gap search, using the role's level. With goals 30, 50 and 70 at level 45, the
    /// remaining gap is 5 levels.
    /// </summary>
    void OnLimitUpLevelFocus(List<Award> _awardList)
    {
        //限时冲级度活动 
        uint currUplvel = RoleController.GetInstance.level;
        int _outTime = 0;
        foreach (Award award in _awardList)
        {
            int num = (int)(award.dwGoal - currUplvel);
            if (num > 0)
            {
                if (_outTime == 0 || num < _outTime)
                {
                    _outTime = num;
                }
            }
        }
        if (_outTime > 0)
        {
            GlobalBehaviour.GetInstance.PlayTts(
                string.Format("当前已升至{0}级，再提升{1}级可领取下一级奖励", currUplvel, _outTime),
                string.Format("At present, you have reach level {0} and continue to up {1} levels to receive the next award.", currUplvel, _outTime)
                );
        }
        else
        {
            GlobalBehaviour.GetInstance.PlayTts(
                string.Format("当前已升至{0}级，已满足所有奖励领取条件", currUplvel),
                string.Format("At present, it has been upgraded to level {0} and all reward conditions have been met.", currUplvel)
                );
        }
    }
    /// <summary>
    /// Same minimum-gap search, using ingots spent. No factor of 10 is applied to either the
    /// amounts or the text.
    /// </summary>
    void OnLimitCostIngotFocus(List<Award> _awardList)
    {
        //限时消耗灵石活动
        uint currCostIngot = GlobalData.GetInstance.CostLingShi;
        int _outTime = 0;
        foreach (Award award in _awardList)
        {
            int num = (int)(award.dwGoal - currCostIngot);
            if (num > 0)
            {
                if (_outTime == 0 || num < _outTime)
                {
                    _outTime = num;
                }
            }
        }
        if (_outTime > 0)
        {
            GlobalBehaviour.GetInstance.PlayTts(
                string.Format("当前已累消费灵石{0}，再消费{1}可领取下一级奖励", currCostIngot, _outTime),
                string.Format("At present, you have consume {0} ingot and continue to consume {1} ingot to receive the next award.", currCostIngot, _outTime)
                );
        }
        else
        {
            GlobalBehaviour.GetInstance.PlayTts(
                string.Format("当前已累消费灵石{0}，已满足所有奖励领取条件", currCostIngot),
                string.Format("At present, the cumulative consumption of {0} ingot has met all the reward conditions.", currCostIngot)
                );
        }
    }

    /// <summary>
    /// Shared click handler for award rows. userID is 0 for the player's own awards, or the
    /// referred player's id for referral awards.
    /// </summary>
    private void ReqGetAward(ushort dwID, uint userID)
    {
        // A claim request is sent only for awards that GlobalData marks as new. Clicking an award
        // that is claimed or not yet reached does nothing.
        if (!GlobalData.GetInstance.IsAwardNew(dwID, userID))
        {
            return;
        }
        ItemClientCmd.stGiveAwardTradeClientCmd info = new ItemClientCmd.stGiveAwardTradeClientCmd();
        info.id = dwID;
        info.userid = userID;
        NetClient.ClientSendCommand(info);
    }

    /// <summary>
    /// Appends the items of an award to existing cn and en text, so callers can pass a prefix such
    /// as the award name. Items are joined with "、" in Chinese and ", " in English.
    /// </summary>
    static void GetAwardItemStr(Award temp, ref string cn, ref string en)
    {
        for (int i = 0; i < temp.itemList.Count; i++)
        {
            ItemNum it = temp.itemList[i];
            ObjectBase obj = CTableManagerSys.GetObjectBase(it.item);
            cn = cn + it.num.ToString();
            en = en + it.num.ToString() + " ";
            // Money items skip the Chinese counter word "个". For example, items (5, A) and (100,
            // money) give "5个A、100" followed by the money's name.
            if (obj.dwType != (uint)ProtoTable.ObjectTable.eType.eObjectType_money)
            {
                cn = cn + "个";
            }
            cn = cn + obj.strName;
            en = en + obj.strName;
            // A separator is added between items only, never after the last one.
            if (i < (temp.itemList.Count - 1))
            {
                cn = cn + "、";
                en = en + ", ";
            }
        }
    }

    /// <summary>
    /// Creates one menu per award under parent, named "award name: items". When given, onfocus and
    /// onclick are wired per award, and onclick receives the award id together with userID.
    /// </summary>
    void CommonShowAward(List<Award> _list, UIBase.Menu parent, Action<string, Award> onfocus = null, Action<ushort, uint> onclick = null, uint userID = 0)
    {
        for (int i = 0; i < _list.Count; i++)
        {
            // temp and tempmenu are declared inside the loop, so each closure captures its own
            // award and menu instead of the last one.
            Award temp = _list[i];
            string cn = temp.name + "：";
            string en = temp.name + ":";
            GetAwardItemStr(temp, ref cn, ref en);
            Menu tempmenu = CreateMenu(cn, en, parent);
            // The focus callback gets the menu's own name, which is the text built above, so
            // callers can add claim state after it.
            if (null != onfocus)
                tempmenu.onfocus = () => { onfocus(tempmenu.name, temp); };
            if (null != onclick)
                tempmenu.onclick = () => { onclick(temp.dwID, userID); };
        }
    }

    /// <summary>
    /// Standard award branch: loads awards of one type, sorts them, optionally adds a summary line,
    /// then adds rows that speak claim state and claim through ReqGetAward for the player (userID
    /// 0).
    /// </summary>
    void CommonProcessAward(enumAwardType awardType, UIBase.Menu parent, Action<List<Award>> _onfocus)
    {
        List<Award> tempList = new List<Award>();
        CTableManagerSys.GetAwardByType(awardType, tempList);
        // The order is unclaimed first, then claimable now, then by id. It is computed once at
        // build time, so claim changes do not reorder the rows until the screen is rebuilt.
        tempList = tempList.OrderBy(x => GlobalData.GetInstance.IsAwardGot(x.dwID, 0)).ThenBy(x => !GlobalData.GetInstance.IsAwardNew(x.dwID, 0)).ThenBy(x => x.dwID).ToList();
        // The summary line is created before the award rows, so it comes first in the branch. It
        // receives the sorted list so it can compute the gap to the next goal.
        if (null != _onfocus)
        {
            CreateMenu(null, null, parent).onfocus = () =>
            {
                _onfocus(tempList);
            };
        }

        // Each row checks claim state when focused, in the order claimed, then claimable, then
        // name only, so the status it speaks is current even though the order is fixed.
        CommonShowAward(tempList, parent, (string menuName, Award award) =>
        {
            if (GlobalData.GetInstance.IsAwardGot(award.dwID, 0))
            {
                GlobalBehaviour.GetInstance.PlayTts(menuName + "，已领取", menuName + ", has been received");
            }
            else if (GlobalData.GetInstance.IsAwardNew(award.dwID, 0))
            {
                GlobalBehaviour.GetInstance.PlayTts(menuName + "，点击领取", menuName + ", click to get award");
            }
            else
            {
                GlobalBehaviour.GetInstance.PlayTts(menuName);
            }
        }, ReqGetAward);
    }

    /// <summary>
    /// Creates a top-level branch for a timed activity. It reads the activity's end timestamp from
    /// spActivityDict, so act must be a key that is present, which the callers check first.
    /// </summary>
    UIBase.Menu ActivityMenu(string cname, string ename, byte act)
    {
        // The end timestamp is captured once. Later changes to the activity timer do not affect
        // this menu.
        uint timeLimit = GlobalData.GetInstance.spActivityDict[act].timer;
        UIBase.Menu temp = CreateMenu(cname, ename);
        temp.menuList = new List<Menu>();
        temp.onfocus = () =>
        {
            // The remaining time is recomputed on each focus. For example, an end time 3600
            // seconds away is read as one hour remaining.
            int remainTime = (int)(timeLimit - CGameTime.Instance.GetTimestamp());
            if (remainTime > 0)
            {
                GlobalBehaviour.GetInstance.PlayTtsFormat(cname + "，剩余", ename + ", remain ", CGameTime.Instance.GetTimeRemain((uint)remainTime));
            }
            else
            {
                // Once the activity has ended, focusing it removes the branch and moves focus to
                // the current menu, so expired activities disappear the first time they are
                // reached.
                DelMenu(temp);
                FocusCurMenu();
            }
        };
        return temp;
    }
}
