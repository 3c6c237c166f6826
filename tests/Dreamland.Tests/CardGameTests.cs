using System;
using System.Linq;
using dreamland;
using Xunit;
using CT = CardKillClientCmd.CommandType;

// The card game "Dreamland Legend": the lobby opened from the calendar, the room list, joining, and a game
// driven by the server's messages through CEventMgr → CardKillEvent, played with the keys; then its rules.
public class CardGameTests : IDisposable
{
    static readonly int Port;
    const int Me = 1001;
    /// <summary>
    /// Kept in seat order with Me first; ARRANGE_SEATS and GAME_OVER both send this order.
    /// </summary>
    static readonly int[] Seats = { Me, 2002, 2003, 2004 };

    /// <summary>
    /// Lists left out become empty, so a command always carries all four lists.
    /// </summary>
    static CkCommand Command(CT type, bool request, int[] int0 = null, string[] str0 = null, int[] int1 = null, string[] str1 = null)
    {
        // packet_description: request or notification, from the room, to the client (CardKillEvent.PacketDescription)
        var cmd = new CkCommand { command_type = (int)type, packet_description = (request ? 1 : 4) | 0x10 | 0x400 };
        cmd.int0.AddRange(int0 ?? new int[0]); cmd.int1.AddRange(int1 ?? new int[0]);
        cmd.str0.AddRange(str0 ?? new string[0]); cmd.str1.AddRange(str1 ?? new string[0]);
        return cmd;
    }

    static void Deliver(Client client, CkCommand cmd) => client.Deliver(new CardKillClientCmd.stCommand { objProtobuf = cmd });

    /// <summary>
    /// A card move notification. Player 0 means no player and becomes an empty name: Move(GET_CARD,
    /// 6, 0, 0, Me, 1, 2) moves cards 1 and 2 from place 6 to Me, with no sending player.
    /// </summary>
    static CkCommand Move(CT type, int from, int to, int fromPlayer, int toPlayer, params int[] cards)
    {
        var move = new CkCardsMove { from_place = from, to_place = to, card_count = cards.Length,
            from_player_name = fromPlayer == 0 ? "" : fromPlayer.ToString(), to_player_name = toPlayer == 0 ? "" : toPlayer.ToString() };
        move.card_ids.AddRange(cards);
        var cmd = Command(type, false, new[] { 1 });
        cmd.card_move.Add(move);
        return cmd;
    }

    /// <summary>
    /// A skill-log notification naming exactly one target.
    /// </summary>
    static CkCommand Log(string type, int from, int to, string card = "", string arg = "", string arg2 = "")
    {
        var cmd = Command(CT.S_COMMAND_LOG_SKILL, false);
        cmd.log_message = new CkLogMessage { type = type, from_player_id = from, card_str = card, arg = arg, arg2 = arg2 };
        cmd.log_message.to_player_ids.Add(to);
        return cmd;
    }

    /// <summary>The client in the world, connected to the server stand-in, which records what it sends.</summary>
    static Client Connected()
    {
        // Empties the queue so that messages from an earlier test cannot satisfy this test's Sent
        // lookups.
        while (GameServer.receivedMessages.TryDequeue(out _)) { }
        var client = new Client(Port);
        client.EnterWorld();
        NetClient.Connect("127.0.0.1", Port);
        // Gives the connection up to 100 frames and sleeps, roughly half a second plus frame time.
        for (int i = 0; i < 100 && !NetClient.IsConnected; i++) { client.Frames(1); System.Threading.Thread.Sleep(5); }
        // Discards the announcements made on entering the world.
        client.Heard();
        return client;
    }

    static CkCommand SentCommand(Client client)
    {
        var cmd = new CardKillClientCmd.stCommand();
        // The card commands travel under 7 / S_COMMAND; the message found there is unpacked back
        // into its protobuf.
        cmd.UnPack(Sent(client, 7, CardKillClientCmd.S_COMMAND));
        return cmd.objProtobuf;
    }

    /// <summary>
    /// Matches the first recorded message whose byte 0 is cmd and byte 5 is param. It makes 200
    /// tries, each running a frame so the client can flush its sends.
    /// </summary>
    static byte[] Sent(Client client, byte cmd, byte param)
    {
        for (int i = 0; i < 200; i++)
        {
            var found = GameServer.receivedMessages.FirstOrDefault(m => m[0] == cmd && m[5] == param);
            // Draining the queue on a match means a later lookup cannot find this message or
            // anything older again.
            if (found != null) { while (GameServer.receivedMessages.TryDequeue(out _)) { } return found; }
            client.Frames(1); System.Threading.Thread.Sleep(5);
        }
        // Unlike BattlefieldTests.Sent, a miss throws instead of returning false.
        throw new Xunit.Sdk.XunitException("nothing sent as " + cmd + "," + param);
    }

    static CardGameTests()
    {
        Port = Client.FreePort();
        // Started once for the class with an empty rule list.
        GameServer.Start("{\"rules\": []}", Port);
    }
    public void Dispose() => NetClient.Close();

    [Fact]
    public void TheCalendarOpensTheLobbyWhichListsTheRoomsAndJoinsOne()
    {
        var client = Connected();
        // Opens the calendar and goes four entries down to the card game; the two Returns open the
        // lobby.
        client.Press("Alt+R", "DownArrow", "DownArrow", "DownArrow", "DownArrow", "Return", "Return");
        Assert.NotNull(GlobalBehaviour.GetInstance.GetUILayer<CardKillMain>());
        client.Press("DownArrow", "DownArrow", "Return");
        Assert.Equal("加入游戏", client.Heard().Last());
        // Entering the join list must have asked for the room list.
        Sent(client, 7, CardKillClientCmd.ROOM_LIST);

        var list = new CkRoomList();
        foreach (var (master, name, mode) in new[] { (2005, "丁", 0), (2002, "甲", 2) })
        {
            var room = new CkRoom { id_master = master, mode_index = mode, op_timeout = 15, need_password = 0 };
            room.player.Add(new CkPlayer { id = master, name = name });
            list.room.Add(room);
        }
        client.Deliver(new CardKillClientCmd.stRoomList { objProtobuf = list });
        client.Press("DownArrow", "UpArrow");
        // 甲's 4-seat room comes first although it was delivered after 丁's. Down then Up moves the
        // focus to 丁 and back to 甲.
        Assert.Equal(new[] { "房主甲，4人场(2叛1内)，1人，操作时间15秒", "房主丁，2人场(1叛)，1人，操作时间15秒", "房主甲，4人场(2叛1内)，1人，操作时间15秒" }, client.Heard());

        client.Press("Return");
        var join = new CardKillClientCmd.stOp();
        join.UnPack(Sent(client, 7, CardKillClientCmd.OP));
        // The join request is op type 0 carrying the room master's id.
        Assert.Equal((0, 2002u), (join.type, join.uint32_0));

        // The server's confirmation with uint32_1 = 2 closes the lobby and seats 4, which matches
        // mode 2's 4人场 text.
        client.Deliver(new CardKillClientCmd.stOp { type = 0, uint32_0 = 2002, uint32_1 = 2 });
        Assert.Null(GlobalBehaviour.GetInstance.GetUILayer<CardKillMain>());
        var joined = GlobalBehaviour.GetInstance.GetUILayer<CardKillRoom>();
        Assert.Equal((2002, 4), (joined.masterId, (int)joined.seatNum));
    }

    [Fact]
    public void AGameDealsAHandPlaysASlashOnAChosenTargetDiscardsAndShowsTheResult()
    {
        var client = Connected();
        client.Deliver(new CardKillClientCmd.stOp { type = 0, uint32_0 = 2002, uint32_1 = 2 }); // 4 seats
        // Adds the three other players, i = 1 to 3, so all four seats are filled.
        for (int i = 1; i < 4; i++) Deliver(client, Command(CT.S_COMMAND_ADD_PLAYER, false, new[] { Seats[i] }, new[] { "玩家" + i }));
        Deliver(client, Command(CT.S_COMMAND_ARRANGE_SEATS, false, Seats));
        // Each seat gets general i + 1 and 4 of 4 hp; general 1 is announced as 关羽, which is me.
        for (int i = 0; i < 4; i++)
            foreach (var (key, value) in new[] { ("general", (i + 1).ToString()), ("hp", "4"), ("maxhp", "4") })
                Deliver(client, Command(CT.S_COMMAND_SET_PROPERTY, false, new[] { Seats[i] }, new[] { key, value }));
        Deliver(client, Move(CT.S_COMMAND_GET_CARD, 6, 0, 0, Me, 1, 2, 9, 14)); // slash, slash, jink, peach
        Assert.Contains("关羽 摸了 4 张牌 杀[黑桃A], 杀[梅花2], 闪[黑桃9], 桃[梅花A]", client.Heard());

        Deliver(client, Command(CT.S_COMMAND_MOVE_FOCUS, false, new[] { Me }, null, new[] { (int)CT.S_COMMAND_PLAY_CARD })); // no count_down
        // No count_down was sent, so the focus falls back to a 15000 max.
        Assert.Equal(15000, CardKillRoom.tableInfo.curFocusCountdown.max);
        Deliver(client, Command(CT.S_COMMAND_PLAY_CARD, true, new[] { Me }));
        Assert.Contains("该你操作", client.Heard());

        // a jink cannot be played, the seat across (W) is out of a bare hand's range, the next seat (D) is not
        client.Press("RightArrow", "RightArrow", "UpArrow", "LeftArrow", "LeftArrow", "UpArrow", "Shift+W", "Shift+D");
        Assert.Equal(new[] { "杀，可选择，梅花2，对攻击范围内的一名角色造成1点伤害", "闪，不可选择，黑桃9，抵消一张杀", "不可选择",
            "杀，可选择，梅花2，对攻击范围内的一名角色造成1点伤害", "杀，可选择，黑桃A，对攻击范围内的一名角色造成1点伤害", "已选择", "不可选择", "已选择" }, client.Heard());
        client.Press("Return");
        var play = SentCommand(client);
        // The play carries card "1" (♠A) in str0 and the chosen target 2002 in int0, addressed to
        // room master 2002.
        Assert.Equal(((int)CT.CommandResponseUse, "1", 2002, 2002), (play.command_type, play.str0.Single(), play.int0.Single(), play.id_room_master));

        // Card 1 leaves my hand for place 7; the log then announces its use.
        Deliver(client, Move(CT.S_COMMAND_LOSE_CARD, 0, 7, Me, 0, 1));
        Deliver(client, Log("#UseCard", Me, 2002, "1"));
        // A Slash in the history is what makes the next slash unavailable this phase, as in
        // SlashLimit.
        Deliver(client, Command(CT.S_COMMAND_ADD_HISTORY, false, new[] { 1 }, new[] { "Slash" }));
        Deliver(client, Log("#Damage", Me, 2002, arg: "1", arg2: "normal_nature"));
        Assert.Equal(new[] { "关羽 使用 杀[黑桃A]，目标是张飞", "关羽 对 张飞 造成了 1 点伤害[无属性]" }, client.Heard());

        Deliver(client, Command(CT.S_COMMAND_PLAY_CARD, true, new[] { Me }));
        client.Press("LeftArrow", "UpArrow", "Backspace"); // the second slash of the phase is refused; give up the play
        Assert.Equal(new[] { "该你操作", "杀，不可选择，梅花2，对攻击范围内的一名角色造成1点伤害", "不可选择" }, client.Heard());
        var giveUp = SentCommand(client);
        Assert.Equal(((int)CT.CommandResponseUse, 0), (giveUp.command_type, giveUp.str0.Count));

        // A discard request for one card.
        Deliver(client, Command(CT.S_COMMAND_DISCARD_CARD, true, new[] { 1, 1, 0, 0 }, new[] { "", "" }));
        client.Press("UpArrow", "Return");
        Assert.Equal(new[] { "请弃置1张手牌", "已选择" }, client.Heard());
        var discard = SentCommand(client);
        // Command type 7 carries card 2, the ♣2 slash, leaving 9 and 14 in hand.
        Assert.Equal((7, 2), (discard.command_type, discard.int0.Single()));

        // int0 lists the seats and str1 their roles in the same order. str0 holds the winning
        // roles and each seat's remaining cards separated by '+', so seat 1 keeps 9 and 14 while
        // the others keep nothing.
        Deliver(client, Command(CT.S_COMMAND_GAME_OVER, false, Seats, new[] { "lord+loyalist", "9,14+++" }, null, new[] { "lord", "rebel", "renegade", "loyalist" }));
        Assert.Null(GlobalBehaviour.GetInstance.GetUILayer<CardKillRoom>());
        client.Press("DownArrow", "DownArrow");
        Assert.Equal(new[] { "游戏胜利", "关羽，胜利，身份盟主，存活，剩余手牌闪[黑桃9], 桃[梅花A]", "诸葛亮，胜利，身份死士，存活，剩余手牌无" }, client.Heard());
    }

    // ---- the rules (CardKillTable, the cards' IsAvailable/TargetFilter) on a table of 4: me at seat 1, players 2002-2004 at seats 2-4
    static bool tablesLoaded;

    /// <summary>
    /// Builds a table with me at seat 1 and one player per seat from 2 up to alive, each with id
    /// 2000 + seat: alive = 3 gives 2002 at seat 2 and 2003 at seat 3. Everyone has 4 of 4 hp, and
    /// the others hold one hand card so 空城 does not apply unless a case sets the count to 0.
    /// </summary>
    static CardKillTable Table(int alive = 4)
    {
        // A Client is built once per run for its side effect of loading the card tables that
        // CreateCard reads.
        if (!tablesLoaded) { new Client(); tablesLoaded = true; } // the card tables
        // Stored in the static CardKillRoom.tableInfo, so anything the rules read from there sees
        // this same table.
        var table = CardKillRoom.tableInfo = new CardKillTable { alive_count = alive };
        table.myInfo.id = Me; table.myInfo.seat = 1; table.myInfo.HP = 4; table.myInfo.MaxHP = 4;
        for (byte seat = 2; seat <= alive; seat++) table.playerList.Add(new CardKillPlayer { id = 2000 + seat, seat = seat, HP = 4, MaxHP = 4, handcardCount = 1 });
        return table;
    }

    [Theory]
    // alive players, the target's seat, my equipment, the target's equipment (card ids) → distance, in my attack range
    [InlineData(4, 2, 0, 0, 1, true)]
    [InlineData(4, 4, 0, 0, 1, true)]    // the other way round the table
    [InlineData(4, 3, 0, 0, 2, false)]
    [InlineData(3, 3, 0, 0, 1, true)]    // 3 alive: seat 3 sits next to seat 1
    [InlineData(4, 3, 27, 0, 2, true)]   // qinggang sword: range 2
    [InlineData(4, 3, 26, 0, 2, false)]  // crossbow: range 1
    [InlineData(4, 3, 29, 0, 1, true)]   // my offensive horse: -1
    [InlineData(4, 2, 29, 0, 1, true)]   // never below 1
    [InlineData(4, 2, 0, 30, 2, false)]  // the target's defensive horse: +1
    [InlineData(4, 2, 29, 30, 1, true)]
    public void DistanceAndAttackRange(int alive, int seat, int mine, int theirs, int distance, bool inRange)
    {
        var table = Table(alive);
        var target = table.playerList.Single(p => p.seat == seat);
        if (mine > 0) table.myInfo.AddCard(mine, CardKillPlayer.Place.PlaceEquip);
        if (theirs > 0) target.AddCard(theirs, CardKillPlayer.Place.PlaceEquip);
        // In range must hold for both InAttackRange and CanSlash, so the two stay in step.
        Assert.Equal((distance, inRange, inRange), (table.GetDistance(table.myInfo, target), table.InAttackRange(table.myInfo, target, false), table.CanSlash(table.myInfo, target)));
    }

    [Theory]
    // how the target stands → can I slash it (seat 2, in range)
    [InlineData("", true)]
    [InlineData("dead", false)]
    [InlineData("kongcheng", false)]          // no hand card with 空城
    [InlineData("kongcheng+card", true)]
    [InlineData("fixed distance 3", false)]   // a skill's fixed distance wins over the seats
    [InlineData("self", false)]
    public void SlashTargets(string state, bool canSlash)
    {
        var table = Table();
        // The "self" case targets me, to prove no one can slash themself.
        var target = state == "self" ? table.myInfo : table.playerList[0];
        target.alive = state != "dead";
        // 空城 protects only with an empty hand; "kongcheng+card" keeps one card.
        if (state.StartsWith("kongcheng")) { target.AddSkill("kongcheng"); target.handcardCount = (byte)(state.EndsWith("card") ? 1 : 0); }
        if (state.StartsWith("fixed")) table.myInfo.setFixedDistance(target, 3);
        Assert.Equal(canSlash, table.CanSlash(table.myInfo, target));
    }

    [Theory]
    // the history of the play phase, my skill or weapon → can I play a slash now
    [InlineData("", "", 0, true)]
    [InlineData("Slash", "", 0, false)]
    [InlineData("FireSlash", "", 0, false)]
    [InlineData("Analeptic", "", 0, true)]
    [InlineData("Slash,.", "", 0, true)]     // "." clears the history (a new phase)
    [InlineData("Slash", "paoxiao", 0, true)]
    [InlineData("Slash", "", 26, true)]      // crossbow
    [InlineData("Slash", "", 27, false)]     // any other weapon
    public void SlashLimit(string history, string skill, int weapon, bool available)
    {
        var table = Table();
        // The slash limit is checked while playing, so the status is set before any history is
        // added.
        table.status = CardKillTable.Status.Playing;
        // "." calls ClearHistory(null), as a new phase would; anything else adds one use of that
        // card name.
        foreach (var key in history.Split(',', StringSplitOptions.RemoveEmptyEntries))
            if (key == ".") table.ClearHistory(null); else table.AddHistory(key, 1);
        if (skill != "") table.myInfo.AddSkill(skill);
        if (weapon > 0) table.myInfo.AddCard(weapon, CardKillPlayer.Place.PlaceEquip);
        // Card 1 is a slash.
        Assert.Equal(available, CardKillCard.CreateCard(1).IsAvailable(table, false));
    }

    [Theory]
    // limitations set (limit list, pattern, single turn), then cleared how → is card 1 (slash) / 9 (jink) limited for a method
    [InlineData("use", "Slash", false, "", 1, "use", true)]
    [InlineData("use", "Slash", false, "", 1, "response", false)]
    [InlineData("use,response", "Slash", false, "", 1, "response", true)]
    [InlineData("use,response", "Slash", false, "", 9, "response", false)]
    [InlineData("use", ".|.|.|hand", false, "", 9, "use", true)]
    [InlineData("use", "Slash", true, "turn", 1, "use", false)]   // a single-turn limitation ends with the turn
    [InlineData("use", "Slash", false, "turn", 1, "use", true)]
    [InlineData("use", "Slash", false, "all", 1, "use", false)]
    [InlineData("use", "Slash", false, "remove", 1, "use", false)]
    public void CardLimitations(string limits, string pattern, bool singleTurn, string clear, int card, string method, bool limited)
    {
        var table = Table();
        table.SetCardLimitation(limits, pattern, singleTurn);
        // "turn" clears only single-turn limitations and "all" clears every one; "remove" undoes
        // the exact limits and pattern that were set.
        if (clear == "turn" || clear == "all") table.ClearCardLimitation(clear == "turn");
        if (clear == "remove") table.RemoveCardLimitation(limits, pattern);
        // The card comes from its id and the method from its name, so a case changes by its card
        // number and method string alone.
        Assert.Equal(limited, table.IsCardLimited(CardKillCard.CreateCard(card), CardKillCard.GetCardHandlingMethod(method), true));
    }

    [Theory]
    // card ids: 1 slash ♠A (in my hand), 2 slash ♣2, 3 slash ♥3, 9 jink ♠9, 26 crossbow ♣K (equipped)
    [InlineData(1, "slash", true)]
    [InlineData(1, "Slash", true)]
    [InlineData(9, "slash", false)]
    [InlineData(9, "Jink", true)]
    [InlineData(9, "^Slash", true)]
    [InlineData(1, "BasicCard+^Jink", true)]
    [InlineData(9, "BasicCard+^Jink", false)]
    [InlineData(26, "EquipCard,Jink", true)]
    [InlineData(1, "%slash", true)]
    [InlineData(1, "1", true)]
    [InlineData(3, ".|red", true)]
    [InlineData(3, ".|black", false)]
    [InlineData(2, ".|^club", false)]
    [InlineData(1, ".|.|A", true)]
    [InlineData(3, ".|.|2~4", true)]
    [InlineData(2, ".|.|~2", true)]
    [InlineData(3, ".|.|~2", false)]
    [InlineData(26, ".|.|J,Q,K", true)]
    [InlineData(9, "Jink#.|heart", true)]
    [InlineData(1, "Jink#.|heart", false)]
    [InlineData(1, ".|.|.|hand", true)]
    [InlineData(2, ".|.|.|hand", false)]
    [InlineData(26, ".|.|.|equipped", true)]
    [InlineData(1, ".|.|.|equipped,hand", true)]
    public void MatchExp(int card, string exp, bool matches)
    {
        var table = Table();
        // Only card 1 is in my hand and only 26 is equipped; cards 2, 3 and 9 are created without
        // a place, so the hand and equipped patterns fail for them.
        table.myInfo.handcardList.Add(CardKillCard.CreateCard(1));
        table.myInfo.AddCard(26, CardKillPlayer.Place.PlaceEquip);
        Assert.Equal(matches, table.MatchExp(CardKillCard.CreateCard(card), exp));
    }
}
