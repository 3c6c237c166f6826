/*
 * Shows the betting screen for a tournament of up to four rounds. Init requests the gamble list,
 * and UpdateLayer builds one menu per round, newest first, then fills the newest round through
 * UpdateCurroud. An older round is filled when its menu is clicked, either from the list
 * GlobalData caches for that round or by requesting it. Each match lists both players; a betting
 * entry acts only in the newest round and only while CanBetMoney finds no bet on either side, and
 * OnBetMoneyClick confirms and sends a fixed stake.
 */
using System;
using UnityEngine;

//英雄会竞猜的UI
public class BetLayer : UIBase
{
    public BetLayer()
    {
        order = 1;
    }

    protected override void Init()
    {
        base.Init();
        var cmd = new MapDataClientCmd.stReqGambleListClientCmd();
        // Asks with round 0xFF rather than a specific round index; the per-round requests below
        // send 0..3.
        cmd.round = 0xFF;
        NetClient.ClientSendCommand(cmd);
    }

    public void UpdateLayer(byte round, MapDataClientCmd.stGambleList[] stGambles)
    {
        // The first four entries are the Chinese round names and the last four the English ones,
        // so tip[n + length] is the English name of tip[n].
        string[] tip = { "淘汰赛", "强者赛", "半决赛", "总决赛", "elimination series", "Strong match", "Semifinal", "Finals" };
        int length = tip.Length / 2;
        // Only four rounds have names, so a larger round is ignored.
        if (round > length) return;
        // Round menus are rebuilt only when there are none yet or fewer than the rounds now
        // reported.
        if (baseMenu.IsEmpty || baseMenu.menuList.Count < round)
        {
            DelAllMenu(baseMenu);
            // Counts down so the newest round is created first: round 3 creates menus for days 2,
            // 1 and 0, leaving day 2 at menuList[0].
            for (byte i = round; i > 0;)
            {
                byte curDay = --i;
                if (i <= 3)
                {
                    var opt = CreateMenu(tip[curDay], tip[curDay + length], null);
                    opt.onclick = delegate ()
                    {
                        // An empty round menu has not been filled yet; a filled one only moves
                        // focus to its first match.
                        if (opt.IsEmpty)
                        {
                            // curDay is zero-based, while UpdateCurroud expects the one-based
                            // round, hence the curDay + 1 passed below.
                            MapDataClientCmd.stGambleList[] tempList = GlobalData.GetInstance.GetWuShenList(curDay);
                            if (tempList == null)
                            {
                                var cmd = new MapDataClientCmd.stReqGambleListClientCmd();
                                cmd.round = curDay;
                                NetClient.ClientSendCommand(cmd);
                            }
                            else
                                UpdateCurroud((byte)(curDay + 1), tempList);
                        }
                        else
                            JumpMenu(opt.menuList[0]);
                    };
                }
            }
        }
        // The post-decrement passes the original round. A true result means the newest round was
        // filled; if the layer then has no menus, it announces this and closes.
        if (UpdateCurroud(round--, stGambles))
        {
            if (baseMenu.IsEmpty)
            {
                GlobalBehaviour.GetInstance.PlayTts("本周无比赛", "No competition this week");
                DestroySelf();
            }
            else
                FocusCurMenu();
        }
    }

    private bool UpdateCurroud(byte curRound, MapDataClientCmd.stGambleList[] stGambles)
    {
        byte length = (byte)baseMenu.menuList.Count;
        // Menus are stored newest first, so with 3 menus round 3 is index 0 and round 1 is index
        // 2.
        var curRoundMenu = baseMenu.menuList[length - curRound];
        DelAllMenu(curRoundMenu);//更新数据之前把原来的阻止都去掉重新来过
        string[] playerNames = { "", "{0}轮空", "{1}轮空", "{0} 对决 {1}", "", "{0}轮空", "{1}轮空", "{0} VS {1}" };
        int length1 = playerNames.Length / 2;
        // Pairs entries from both ends: with 8 entries, 0 meets 7, 1 meets 6, 2 meets 5 and 3
        // meets 4. A usr of 0 marks an empty slot, and a pair of two empty slots is skipped.
        for (int i = 0; i < stGambles.Length / 2; i++)
        {
            var legend = stGambles[i];
            var legend1 = stGambles[stGambles.Length - 1 - i];
            int type = 0;
            if (legend.usr == 0 && legend1.usr == 0)
            {
                Debug.LogWarning(string.Format("{0} vs {1} 轮空", i, stGambles.Length - 1 - i));
                continue;
            }
            Debug.LogWarning(string.Format("{0} vs {1}", legend.usr, legend1.usr));

            // type is 2, 4 or 6 when only the first, only the second or both players are present,
            // so type / 2 picks a bye or versus template and adding length1 picks its English
            // form.
            if (legend.usr != 0) type += 2;
            if (legend1.usr != 0) type += 4;
            Menu menu = CreateMenu(string.Format(playerNames[type / 2], legend.usrName, legend1.usrName), string.Format(playerNames[type / 2 + length1], legend.usrName, legend1.usrName), curRoundMenu);
            if (legend.usr > 0 && legend1.usr > 0)
                CreateMenu(string.Format("投率{0}比{1}", legend.yaZhuNum, legend1.yaZhuNum), string.Format("Bet rate: {0} to {1}", legend.yaZhuNum, legend1.yaZhuNum), menu);
            if ((type & 2) != 0)
            {
                Menu legend1May = CreateMenu(null, null, menu);
                legend1May.onfocus = delegate ()
                {
                    ushort money = 0;
                    // Betting is offered only in the newest round, whose one-based number equals
                    // the count of round menus.
                    bool canBet = CanBetMoney(curRound, legend.usr, legend1.usr, ref money) && curRound == length;
                    GlobalBehaviour.GetInstance.PlayTts(string.Format("{0}，已竞猜{1}通宝，{2}竞猜", legend.usrName, money, canBet ? "点击" : "不可"), string.Format("{0}，已竞猜{1} Currency,{2}竞猜", legend.usrName, money, canBet ? "点击" : "不可"));
                };
                legend1May.onclick = delegate ()
                {
                    if (curRound == length)
                        OnBetMoneyClick(curRound, legend.usr, legend1.usr);
                };
            }
            if ((type & 4) != 0)
            {
                Menu legend2May = CreateMenu(null, null, menu);
                legend2May.onfocus = delegate ()
                {
                    ushort money = 0;
                    bool canBet = CanBetMoney(curRound, legend1.usr, legend.usr, ref money) && curRound == length;
                    GlobalBehaviour.GetInstance.PlayTts(string.Format("{0}，已竞猜{1}通宝，{2}竞猜", legend1.usrName, money, canBet ? "点击" : "不可"), string.Format("{0},已竞猜{1} Currency,{2}竞猜", legend1.usrName, money, canBet ? "点击" : "不可"));
                };
                legend2May.onclick = delegate ()
                {
                    // Also requires the opposing player to exist; the mirrored entry above leaves
                    // that check to CanBetMoney through compare > 0.
                    if (curRound == length && legend.usr > 0)
                        OnBetMoneyClick(curRound, legend1.usr, legend.usr);
                };
            }
            if (type > 0)
            {
                string desc = legend.GetFightStr(curRound);
                string desc1 = legend1.GetFightStr(curRound);
                if (!string.IsNullOrEmpty(desc) || !string.IsNullOrEmpty(desc1))
                    CreateMenu(string.Format("{0}，{1}，{2}，{3}", legend.usrName, desc, legend1.usrName, desc1), string.Format("{0} {1}, {2} {3} ", legend.usrName, desc, legend1.usrName, desc1), menu);
            }
        }
        if (curRound != length)
        {
            // Older rounds are cached under their zero-based index, the same key the round menu
            // click reads with GetWuShenList.
            GlobalData.GetInstance.SetWuShenList((byte)(curRound - 1), stGambles);//存储数据
            if (curRoundMenu.IsEmpty)
                GlobalBehaviour.GetInstance.PlayTts("本轮无比赛", "No competition this round");
            else
                JumpMenu(curRoundMenu.menuList[0]);
            // False tells UpdateLayer not to refocus, since focus has already moved here.
            return false;
        }
        return true;
    }

    private void OnBetMoneyClick(byte curRound, uint user, uint compare)
    {
        ushort costMoney;
        const uint dealId = 0x29D;
        ushort money = 0;
        if (CanBetMoney(curRound, user, compare, ref money))
        {
            // The stake is fixed at 10000 no matter which match or player is chosen.
            costMoney = 10000;
            UIBase.CreateMakeSure(string.Format("参与竞猜需要抵押{0}通宝，你确定继续吗", costMoney), string.Format("You need to mortgage {0} Tongbao to participate in the contest. Are you sure to continue", costMoney), delegate ()
            {
                // Needs strictly more than the stake of item dealId, so holding exactly 10000 is
                // refused.
                if (GlobalData.GetInstance.GetItemNum(dealId) > costMoney)
                {
                    var cmd = new MapDataClientCmd.stReqBetMoneyClientCmd();
                    // The request carries the zero-based day index.
                    cmd.day = --curRound;
                    cmd.money = costMoney;
                    cmd.user = user;
                    NetClient.ClientSendCommand(cmd);
                }
                else
                    GlobalBehaviour.GetInstance.PlayTts("通宝不足", "Current Insufficient");//通宝不足
            });
        }
    }

    /// <summary>
    /// True only when GetDUM finds both players for this round, neither has any bet yet, and
    /// compare is nonzero. If player already has a bet, money keeps that amount for the focus text;
    /// if only compare's lookup fails or shows a bet, money is reset to 0.
    /// </summary>
    private bool CanBetMoney(byte round, uint player, uint compare, ref ushort money)
    {
        if (GlobalData.GetInstance.GetDUM(round, player, out money) && money == 0 && compare > 0)
        {
            if (GlobalData.GetInstance.GetDUM(round, compare, out money) && money == 0)
                return true;
            money = 0;
        }
        return false;
    }
}
