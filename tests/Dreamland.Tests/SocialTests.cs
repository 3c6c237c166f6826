/*
 * Drives the client end to end against a scripted game server that each test starts from
 * social.json on a free port. A test creates a Client, logs into the world and waits until the
 * entry data is in place before pressing keys. Keys turns a space-separated script into presses,
 * and a "?text" item blocks until the client speaks that text, so key sequences stay in step with
 * the server's answers. Sent polls the static queue of commands the server received, matching a
 * command class by its gsCmd and gsParam and advancing client frames between checks. Some tests
 * push hand-built server messages with Deliver. Dispose closes the static NetClient and stops the
 * server.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using Xunit;

// The social, trade and economy screens, from the login screen through the server stand-in
// (stubs/GameServer/social.json): each opens the way the code opens it, speaks the server's data, and its
// action reaches the server; then the rules those actions rest on.
public class SocialTests : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance for each test case, so every case gets its own port and server.
    /// </summary>
    readonly int port;
    readonly TcpListener server;
    Client client;

    public SocialTests()
    {
        // GameServer.received is static and shared across tests; emptying it before the server
        // starts keeps commands from an earlier test from matching Sent.
        while (GameServer.received.TryDequeue(out _)) { }
        port = Client.FreePort();
        server = GameServer.Start(File.ReadAllText(Path.Combine(Client.RepoRoot(), "stubs/GameServer/social.json")), port);
    }

    public void Dispose()
    {
        // NetClient is static, so closing it here keeps the next test from inheriting this
        // connection.
        NetClient.Close();
        server.Stop();
    }

    /// <summary>From the login screen into the world with the script's role, and the friends, mails, tasks … the server sends on entering.</summary>
    void EnterWorld()
    {
        client = new Client(port);
        client.LogInToWorld();
        // Entry is treated as done once activeQuest reads 30; the Alt+R case later hears this same
        // 30 as the current activity.
        client.Until(() => GlobalData.GetInstance.GetPersonValue("activeQuest") == 30);
        client.Heard();
    }


    /// <summary>Whether the client sent a command of this class to the server (waiting a little for it to arrive).</summary>
    bool Sent(Type command)
    {
        // Passing true lets Activator build the command even when its parameterless constructor is
        // not public; only gsCmd and gsParam are read from it. The loop tries up to 200 times, one
        // frame and about 2 ms apart, so a false result comes only after the full wait.
        var cmd = (stNullClientCmd)Activator.CreateInstance(command, true);
        for (int i = 0; i < 200; i++)
        {
            // A match anywhere in the queue counts, including commands sent before the action
            // under test, which is why the team-leader test empties the queue before its second
            // check.
            if (GameServer.received.Any(m => m.cmd == cmd.gsCmd && m.param == cmd.gsParam)) return true;
            client.Frames(1);
            System.Threading.Thread.Sleep(2);
        }
        return false;
    }

    /// <summary>Key presses (or typed text) separated by spaces; "?text" waits until the client has said the text (a server answer).</summary>
    void Keys(string keys)
    {
        // Items are split on single spaces, so typed text cannot contain a space. "?成就点数300" waits
        // through Hears until that text is spoken; every other item goes to Press.
        foreach (var key in keys.Split(' '))
        {
            if (key.StartsWith("?")) client.Hears(key.Substring(1));
            else client.Press(key);
        }
    }

    /// <summary>
    /// To one of the market's NPCs as the player goes there: V through the NPC list until it is spoken, Return (the player walks
    /// up and the dialogue opens), then the dialogue's option (quest 50001's visit event for the NPC in QuestElement.xml).
    /// </summary>
    void TalkTo(string npc, string option)
    {
        // After the NPC dialogue opens, one DownArrow moves into the options, and the option's
        // text is awaited before Return picks it.
        client.TalkTo(npc, 300);
        Keys("DownArrow ?" + option + " Return");
    }

    /// <summary>
    /// Each row gives the keys that open a screen, the first text it must speak, the keys for its
    /// action, the command class the server must receive, and an optional reply to hear afterwards;
    /// a null reply checks only the send.
    /// </summary>
    [Theory]
    [InlineData("Alt+F", "好友列表，1人在线，共2人", "Return Return", typeof(ItemClientCmd.stSelectMainUserPropertyClientCmd), "林月如，等级58，神霄，女，称号无， 成就点数300")]
    [InlineData("Alt+F", "好友列表", "Return Return ?成就点数300 DownArrow DownArrow DownArrow Return", typeof(ItemClientCmd.stRequestTradeClientCmd), "正在与林月如交易")]
    [InlineData("Alt+N", "1，问候，无附件，来自林月如，2小时后到期", "DownArrow Return", typeof(MailAuctionClientCmd.stOpenMailClientCmd), "邮件内容，恭喜你达到60级")]
    [InlineData("Alt+Q", "拜入师门", "DownArrow Return DownArrow DownArrow Return DownArrow Return", typeof(QuestClientCmd.stAbandonQuestClientCmd), null)]
    [InlineData("Alt+R", "当前活跃度30，可领取一级活跃奖励", "Return Return", typeof(QuestClientCmd.stNewRequestQuestClientCmd), null)]
    [InlineData("Alt+A", "每日充值奖励", "DownArrow DownArrow DownArrow DownArrow Return Return", typeof(ItemClientCmd.stGiveAwardTradeClientCmd), null)]
    [InlineData("Alt+H", "等级排行", "Return", typeof(MapDataClientCmd.stReqPaiHangClientCmd), "我的排行1，等级60")]
    [InlineData("Alt+S DownArrow", "仙石商店，你拥有仙石2000", "Return ?金创药 DownArrow Return DownArrow Return 2 DownArrow Return", typeof(ItemClientCmd.stBuyObjectNpcTradeUserCmd), null)]
    [InlineData("DownArrow DownArrow DownArrow DownArrow DownArrow DownArrow Return", "创建队伍", "Return", typeof(ChatClientCmd.stCreateNewTeamClientCmd), "队伍信息")]
    [InlineData("DownArrow DownArrow DownArrow DownArrow DownArrow Return DownArrow Return", "您没有加入任何帮派", "DownArrow Return Return", typeof(UnionClientCmd.stReqUnionInfoListClientCmd), "青云门，5级，未申请，帮主云天河")]
    [InlineData("DownArrow DownArrow DownArrow DownArrow DownArrow Return DownArrow Return", "您没有加入任何帮派", "DownArrow Return Return ?青云门 Return ?帮派按钮 Return ?进入帮派基地 DownArrow DownArrow DownArrow DownArrow DownArrow Return", typeof(UnionClientCmd.stReqApplyListClientCmd), "目前没有玩家申请加入帮派")]
    public void MainScreenOpensSpeaksTheServersDataAndSends(string open, string first, string action, Type command, string answer)
    {
        EnterWorld();
        Keys(open);
        client.WaitFor(first);
        Keys(action);
        // When the command is missing, the failure message lists what the client said, skipping
        // the first 16 spoken lines.
        Assert.True(Sent(command), "not sent; heard:\n" + string.Join("\n", client.Spoken().Skip(16)));
        if (answer != null) client.WaitFor(answer);
    }

    /// <summary>
    /// Each row names an NPC, its dialogue option, optional first text, the action keys and the
    /// expected command; the warehouse row has no keys, because opening the window is the step that
    /// must send.
    /// </summary>
    [Theory]
    [InlineData("神秘商人", "看看货物", "金创药, 价格3仙石 ，库存 0", "Return DownArrow Return 2 DownArrow Return", typeof(ItemClientCmd.stBuyObjectNpcTradeUserCmd), null)]
    [InlineData("巧匠", "制作物品", "回春丹", "Return DownArrow DownArrow DownArrow Return", typeof(ItemClientCmd.stComposeItemPropertyClientCmd), null)]
    [InlineData("集市管事", "去集市", "逛摊按钮", "Return DownArrow Return", typeof(MailAuctionClientCmd.stQueryAuctionClientCmd), "金创药")]
    [InlineData("英雄会主持", "英雄会竞猜", "淘汰赛", "Return", typeof(MapDataClientCmd.stReqGambleListClientCmd), "景天 对决 雪见")]
    [InlineData("传信使", "给好友传悄悄话", "当前好友未选择", "Return DownArrow Return DownArrow Return 你好 DownArrow DownArrow DownArrow Return", typeof(RelationClientCmd.stQiaoQiaoHuaClinetCmd), null)]
    [InlineData("门派长老", "转换门派", "开始转换", "Return Return Return DownArrow Return DownArrow Return", typeof(MapDataClientCmd.stChangeProfessionClientCmd), null)]
    [InlineData("帮派仓库管理员", "打开帮派仓库", null, "", typeof(UnionClientCmd.stUnionCangKuUpSetClientCmd), null)]
    public void NpcWindowOpensSpeaksAndSends(string npc, string option, string first, string action, Type command, string answer)
    {
        EnterWorld();
        TalkTo(npc, option);
        if (first != null) client.WaitFor(first);
        // An empty action string means no keys are pressed, and the send is checked right after
        // the window opens.
        if (action.Length > 0) Keys(action);
        Assert.True(Sent(command), "not sent; heard:\n" + string.Join("\n", client.Spoken().Skip(16)));
        if (answer != null) client.WaitFor(answer);
    }

    [Theory]
    [InlineData("trade", "正在与林月如交易", "DownArrow DownArrow DownArrow Return", typeof(ItemClientCmd.stCommitTradeClientCmd))]
    [InlineData("hongbao", "拆红包按钮", "Return", typeof(ChatClientCmd.stHongBaoGetClientCmd))]
    [InlineData("lover", "你的仙侣正在召唤你，是否前往？", "DownArrow Return", typeof(MapDataClientCmd.stXianLvGoToClientCmd))]
    public void ServerMessageOpensAScreenThatSends(string message, string first, string action, Type command)
    {
        EnterWorld();
        // Each case starts its screen from a server message instead of a key; the awaited first
        // text then confirms the client opened that screen.
        switch (message)
        {
            case "trade":
                client.Deliver(new ItemClientCmd.stBeginTradeClientCmd(), body => CUtility.stringToBytesList("林月如", body, 33));
                break;
            case "hongbao":
                client.Deliver(new ChatClientCmd.stHongBaoListClientCmd(), body =>
                {
                    CUtility.uintToBytesList(9, body);
                    CUtility.uintToBytesList(888, body);
                    body.Add((byte)(3 << 3));                       // not grabbed yet, 仙石
                    CUtility.ushortToBytesList(5, body);
                    CUtility.ushortToBytesList(2, body);
                    CUtility.uintToBytesList(0, body);
                    body.Add(0);
                    body.Add(0);
                });
                break;
            case "lover":
                // The summons carries op 1; the prompt awaited below confirms the client turned it
                // into a question to the player.
                client.Deliver(new MapDataClientCmd.stXianLvGoToClientCmd { op = 1 });
                break;
        }
        client.WaitFor(first);
        Keys(action);
        Assert.True(Sent(command), "not sent; heard:\n" + string.Join("\n", client.Spoken().Skip(16)));
    }

    /// <summary>
    /// The only difference between the rows is the bag size delivered before the mail is opened:
    /// with 3 the extraction is refused in the client and nothing is sent, with 4 the request goes
    /// out.
    /// </summary>
    [Theory]
    [InlineData(3, false)]
    [InlineData(4, true)]
    public void MailAttachmentsNeedRoomInTheBag(ushort bagSize, bool extracted)
    {
        EnterWorld();
        client.Deliver(new ItemClientCmd.stStoreInfoNpcTradeClientCmd(), body => CUtility.ushortToBytesList(bagSize, body));
        Keys("Alt+N ?1，问候 DownArrow Return ?邮件内容 DownArrow DownArrow DownArrow");
        client.WaitFor("提取附件");
        client.Heard();
        Keys("Return");
        // For the refused row, Sent returns false only after its full polling wait, and only then
        // is the refusal message checked.
        Assert.Equal(extracted, Sent(typeof(MailAuctionClientCmd.stGetItemMailClientCmd)));
        client.Hears(extracted ? "邮件附件提取成功" : "背包不足，请使用包袱扩容或清理背包");
        if (extracted) client.WaitFor("删除邮件");   // the mail again, without its attachments
    }

    [Fact]
    public void DeletingAllReadMailsLeavesTheUnopenedOnes()
    {
        EnterWorld();
        // Before any mail is read, one-key delete counts 0 mails and must send nothing.
        Keys("Alt+N ?1，问候 UpArrow ?一键删除已读 Return ?申请删除邮件0个");
        Assert.False(Sent(typeof(MailAuctionClientCmd.stDelMailClientCmd)));
        client.Frames(60);   // past the one second between two of them
        // Opening the mail and leaving it makes it read, so the second delete counts exactly one.
        Keys("DownArrow Return ?逍遥哥哥 Escape ?1，问候 UpArrow Return ?申请删除邮件1个");
        Assert.True(Sent(typeof(MailAuctionClientCmd.stDelMailClientCmd)));
    }

    /// <summary>
    /// Rows test the daily limit (5 精炼石 allowed, 6 refused), the player's 仙石 (700 salves cost too
    /// much) and the 1–9999 range (0 refused).
    /// </summary>
    [Theory]
    [InlineData("精炼石", "5", true, null)]
    [InlineData("精炼石", "6", false, "购买数量大于今日可购买数量")]
    [InlineData("金创药", "700", false, "仙石不足")]
    [InlineData("金创药", "0", false, "购买数量必须在1-9999之间")]
    public void ShopPurchasesKeepToTheLimitsAndThePurse(string goods, string count, bool bought, string refusal)
    {
        EnterWorld();
        // 精炼石 is listed one row below 金创药, so the extra DownArrow selects it.
        Keys("Alt+S DownArrow Return ?金创药" + (goods == "精炼石" ? " DownArrow" : "") + " Return DownArrow Return");
        client.Heard();
        Keys(count + " DownArrow Return");
        Assert.Equal(bought, Sent(typeof(ItemClientCmd.stBuyObjectNpcTradeUserCmd)));
        if (refusal != null) client.Hears(refusal);
    }

    /// <summary>
    /// The totals fit 3 仙石 per salve and 50 per stone: 10×3 + 2×50 = 130, and 100×3 + 4×50 = 500.
    /// The last column is the price after the full-cut offer; a single salve at 3 stays at 3.
    /// </summary>
    [Theory]
    [InlineData(10, 2, 130, 120)]
    [InlineData(34, 0, 102, 92)]
    [InlineData(100, 4, 500, 420)]
    [InlineData(1, 0, 3, 3)]
    public void ShoppingCartTotalsAndTheFullCutDiscount(int salves, int stones, int total, int discounted)
    {
        EnterWorld();   // the server's activity list holds the full-cut offer and the pet-shop activity that puts shop 46 first in the mall
        Keys("Alt+S ?限时满减商店 Return ");
        // Each add waits for 添加成功 before the next key, so the cart is filled before it is opened.
        Keys("?满减活动 DownArrow Return ?金创药 Return DownArrow Return " + salves + " ?添加成功");
        if (stones > 0) Keys("Escape DownArrow Return DownArrow Return " + stones + " ?添加成功");
        // The cart reports 2 kinds only when stones were added.
        Keys("Escape Escape DownArrow Return ?购物车有" + (stones > 0 ? 2 : 1) + "种商品 End");
        client.Hears("购买（总价" + total + "仙石，折后价" + discounted + "仙石）");
        Keys("Return ?一键结算需要花费" + discounted + "仙石 Return");
        Assert.True(Sent(typeof(ItemClientCmd.stShoppingCartBuyNpcTradeUserCmd)));
    }

    [Fact]
    public void PlayerTradeAddRemoveLockAndConfirm()
    {
        EnterWorld();
        Keys("Alt+F Return Return ?成就点数300 DownArrow DownArrow DownArrow Return ?正在与林月如交易");

        // currency beyond what the player owns is refused; within it, it goes on the trade
        Keys("DownArrow Return Return Return 600 DownArrow DownArrow Return ?你输入的数量已超出500");
        Assert.False(Sent(typeof(ItemClientCmd.stAddObjectTradeClientCmd)));
        Keys("Return 300 DownArrow DownArrow Return ?已将通宝更改为300");

        // an item: 5 of the 20 salves, then taken off again
        Keys("DownArrow Return DownArrow DownArrow Return ?金创药，20个 Return DownArrow Return Return 5 DownArrow DownArrow Return ?5个金创药已添加到交易物品");
        Keys("Escape UpArrow UpArrow Return ?已将金创药移除出交易物品");
        Assert.True(Sent(typeof(ItemClientCmd.stRemoveObjectTradeClientCmd)));

        // locked by the player (the server echoes it, and 林月如 locks hers): the trade can be confirmed, and both confirmations end it
        Keys("Escape DownArrow DownArrow Return");
        Assert.True(Sent(typeof(ItemClientCmd.stCommitTradeClientCmd)));
        Keys("?确认交易 Return ?交易已经完成");
        Assert.True(Sent(typeof(ItemClientCmd.stFinishTradeClientCmd)));
        // A finished trade closes PlayerTradeLayer, so looking it up gives null.
        Assert.Null(GlobalBehaviour.GetInstance.GetUILayer<PlayerTradeLayer>());
    }

    [Fact]
    public void TeamLeaderIsGivenToAMemberAndAskedBack()
    {
        EnterWorld();
        Keys("DownArrow DownArrow DownArrow DownArrow DownArrow DownArrow Return ?创建队伍 Return");
        client.Until(() => GlobalData.GetInstance.teamMemberList.Count == 1);   // the server's two messages: the player leads, 林月如 joins
        Keys("Return DownArrow ?林月如，等级58 Return");
        Keys("?成就点数300 DownArrow DownArrow DownArrow DownArrow DownArrow DownArrow ?升为队长 Return ?你确定将队员林月如升为队长吗 Return");
        Assert.True(Sent(typeof(ChatClientCmd.stRequestChangeTeamLeaderClientCmd)));
        // The test moves on only after teamId changes, since the next steps assume the player no
        // longer leads.
        client.Until(() => GlobalData.GetInstance.teamId == 2001);

        // no longer the leader: the team screen offers to ask for the lead back, and asking reaches the server
        while (GameServer.received.TryDequeue(out _)) { }
        Keys("Escape DownArrow ?申请队长 Return ?你确定要申请成为队长吗 Return ?已提交申请");
        Assert.True(Sent(typeof(ChatClientCmd.stRequestChangeTeamLeaderClientCmd)));
    }

    /// <summary>
    /// Rows pair the player's position with the other member's: a general can do neither, an
    /// officer may expel a general but not promote, a premier may promote and expel an officer but
    /// neither against another premier, and the master may do both against a premier.
    /// </summary>
    [Theory]
    [InlineData(enumPosType.ePosTypeGeneral, enumPosType.ePosTypeGeneral, false, false)]
    [InlineData(enumPosType.ePosTypeOfficer, enumPosType.ePosTypeGeneral, false, true)]
    [InlineData(enumPosType.ePosTypePremier, enumPosType.ePosTypeOfficer, true, true)]
    [InlineData(enumPosType.ePosTypePremier, enumPosType.ePosTypePremier, false, false)]
    [InlineData(enumPosType.ePosTypeMaster, enumPosType.ePosTypePremier, true, true)]
    public void GangPositionsDecideWhoMayPromoteAndExpel(enumPosType mine, enumPosType his, bool mayPromote, bool mayExpel)
    {
        EnterWorld();
        client.Deliver(new UnionClientCmd.stUnionBaseInfoClientCmd(), body =>
        {
            CUtility.uintToBytesList(301, body);
            CUtility.stringToBytesList("青云门", body, 32);
            CUtility.stringToBytesList("云天河", body, 32);
            body.AddRange(new byte[] { 5, 1, 1, 1, 1 });
            CUtility.stringToBytesList("", body, 255);
            for (int i = 0; i < 5; i++) CUtility.uintToBytesList(10, body);
            CUtility.stringToBytesList("", body, 90);
            body.Add(0);
            CUtility.ulongToBytesList(0, body);
        });
        client.Deliver(new UnionClientCmd.stAllUnionMemberClientCmd { size = 2 }, body =>
        {
            // The first member holds the tested player's position (mine); 阿奴 is offline and holds
            // his.
            foreach (var (id, name, online, pos) in new[] { (1001u, "李逍遥", (byte)1, mine), (2002u, "阿奴", (byte)0, his) })
            {
                CUtility.uintToBytesList(id, body);
                CUtility.stringToBytesList(name, body, 32);
                body.Add(online);
                body.Add((byte)(1 << (int)pos));                   // the position is a bit of byPower
                body.Add(0);
                CUtility.ushortToBytesList(2, body);
                body.Add(0);
                CUtility.ushortToBytesList(50, body);
                for (int i = 0; i < 5; i++) CUtility.uintToBytesList(0, body);
            }
        });
        Keys("DownArrow DownArrow DownArrow DownArrow DownArrow Return DownArrow Return ?进入帮派基地 DownArrow DownArrow ?帮派成员共2项 Return");
        // The test does not fix the member order, so if the last spoken entry is not 阿奴, one
        // DownArrow moves to it.
        if (!client.Spoken().Last().StartsWith("阿奴")) Keys("DownArrow ?阿奴");
        Keys("Return");
        // UserDetail builds its menu after opening, so the checks wait until menuList has entries.
        client.Until(() => GlobalBehaviour.GetInstance.GetUILayer<UserDetail>()?.baseMenu.menuList.Count > 0);
        var menus = GlobalBehaviour.GetInstance.GetUILayer<UserDetail>().baseMenu.menuList.Select(m => m.name).ToList();
        // The position entry is built from GetGangPosName, so this check follows that method's
        // wording.
        Assert.Contains("职位" + GlobalData.GetInstance.GetGangPosName(his), menus);
        Assert.Equal(mayPromote, menus.Contains("设置成员职位"));
        Assert.Equal(mayExpel, menus.Contains("请离帮派"));
    }
}
