using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The world: moving, targeting and fighting, from the program's start — the server's map-screen
// messages in through CEventMgr, keys through the Player's Input, what the client sends caught by the server stand-in.
public class WorldTests : IDisposable
{
    const uint Me = 1001;
    readonly System.Net.Sockets.TcpListener server;
    readonly Client client;

    public WorldTests()
    {
        while (GameServer.received.TryDequeue(out _)) { }
        while (GameServer.receivedMessages.TryDequeue(out _)) { }
        server = GameServer.Start("{\"rules\": []}", 0);     // a free port: other test runs may hold fixed ones
        try
        {
            client = new Client(((System.Net.IPEndPoint)server.LocalEndpoint).Port);
            NetAutoConnect.Instance.Connect();
            for (int i = 0; i < 300 && !NetClient.IsConnected; i++) { client.Frames(1); System.Threading.Thread.Sleep(1); }
            client.EnterWorld();
            Place(100, 0, 100, 60);
            client.Heard();
            Sent();
        }
        catch
        {
            Dispose();
            throw;
        }
    }

    public void Dispose()
    {
        NetClient.Close();
        server.Stop();
    }

    RoleController Role => RoleController.GetInstance;

    /// <summary>The messages of the last Sent(), whole.</summary>
    List<byte[]> sentMessages = new List<byte[]>();

    /// <summary>What reached the server since the last call, as "cmd,param" (after a moment of frames for the loopback).</summary>
    List<string> Sent()
    {
        for (int i = 0; i < 20; i++) { client.Frames(1); System.Threading.Thread.Sleep(5); }
        var list = new List<string>();
        while (GameServer.received.TryDequeue(out var r)) list.Add(r.cmd + "," + r.param);
        sentMessages.Clear();
        while (GameServer.receivedMessages.TryDequeue(out var m)) sentMessages.Add(m);
        return list;
    }

    /// <summary>The server places the player (its own user data as ADDUSER_AND_POS carries it): position and speed (tenths of m/s).</summary>
    void Place(float x, float y, float z, ushort speed, uint hp = 1000)
    {
        var cmd = new MapDataClientCmd.stAddUserAndPosMapScreenStateMobileClientCmd();
        cmd.data.dwUserID = Me; cmd.data.dwUserTempID = Me; cmd.data.username = "李逍遥";
        cmd.data.hp = hp; cmd.data.maxhp = 1000; cmd.data.level = 60; cmd.data.dwBodyID = 1;
        cmd.data.movespeed = speed; cmd.data.x = x; cmd.data.y = y; cmd.data.z = z;
        // the class packs the state bits where the client reads the horse and rebirth first
        client.Deliver(cmd, body => body.InsertRange(body.Count - 32 - 14, new byte[3]));
    }

    /// <summary>An NPC, monster or pet (by its NpcBase type) added by the server at x, y, z.</summary>
    void Add(uint tempId, uint dataId, float x, float z, uint hp = 500, float y = 0)
    {
        var cmd = new MapDataClientCmd.stAddMapNpcAndPosMapScreenStateClientCmd();
        cmd.data.dwMapNpcDataPosition = tempId; cmd.data.dwNpcDataID = dataId;
        cmd.data.hp = cmd.data.maxhp = hp; cmd.data.level = 5;
        cmd.data.x = x; cmd.data.y = y; cmd.data.z = z;
        client.Deliver(cmd);
    }

    /// <summary>A pet added by the server (ADD_MAP_NPCPET: the NPC, then its pet data), its master a player.</summary>
    void AddPet(uint tempId, uint dataId, float x, float z, uint master, string masterName)
    {
        var npc = new MapDataClientCmd.stMapNpcDataPos { dwMapNpcDataPosition = tempId, dwNpcDataID = dataId, hp = 300, maxhp = 300, level = 5, x = x, z = z };
        client.Deliver(new MapDataClientCmd.stAddMapNpcPetMapScreenClientCmd(), body =>
        {
            npc.Pack(body);
            CUtility.uintToBytesList(tempId, body); CUtility.stringToBytesList("", body, 32);
            body.Add(0); CUtility.uintToBytesList(master, body); CUtility.stringToBytesList(masterName, body, 32);
            body.Add((byte)MapDataClientCmd.petType.PET_TYPE_PET); CUtility.uintToBytesList(0, body);
        });
    }

    /// <summary>Another player added by the server.</summary>
    void AddPlayer(uint tempId, string name, float x, float z)
    {
        var cmd = new MapDataClientCmd.stAddUserAndPosMapScreenStateMobileClientCmd();
        cmd.data.dwUserID = tempId; cmd.data.dwUserTempID = tempId; cmd.data.username = name;
        cmd.data.hp = cmd.data.maxhp = 800; cmd.data.level = 30; cmd.data.dwBodyID = 3;
        cmd.data.x = x; cmd.data.z = z;
        client.Deliver(cmd, body => body.InsertRange(body.Count - 32 - 14, new byte[3]));
    }

    /// <summary>The server's skill setup: scheme one (attack skills 1011, 1012), then the learned skills; 1001 is the normal attack.</summary>
    void Skills()
    {
        client.Deliver(new ItemClientCmd.stEquipSkillClientCmd { action = 0, skillList = new ushort[] { 1011, 1012, 0, 0, 0 } });
        client.Deliver(new ItemClientCmd.stEquipSkillClientCmd { action = 2, skillList = new ushort[5] });
        client.Deliver(new ItemClientCmd.stAddUserSkillPropertyClientCmd(), body =>
        {
            CUtility.ushortToBytesList(3, body);
            foreach (ushort id in new ushort[] { 1001, 1011, 1012 })
            {
                CUtility.ushortToBytesList(id, body); body.Add(1); body.Add(1); CUtility.uintToBytesList(0, body);
            }
        });
    }

    /// <summary>The server's HP change: target (0 npc/monster, 1 user), attacker (1 user), change and HP left.</summary>
    void Hp(uint target, byte targetType, uint attacker, int change, uint left)
    {
        client.Deliver(new UserMagicClientCmd.stObjectHpMpPopClientCmd(), body =>
        {
            CUtility.uintToBytesList(target, body); body.Add(targetType);
            CUtility.uintToBytesList(attacker, body); body.Add(1);
            CUtility.uintToBytesList((uint)change, body); CUtility.uintToBytesList(left, body);
        });
    }

    /// <summary>A state on the player (STATE_PROPERTY: id and seconds).</summary>
    void Buff(ushort state, uint seconds)
    {
        client.Deliver(new ItemClientCmd.stSelectReturnStatePropertyClientCmd(), body =>
        {
            CUtility.uintToBytesList(Me, body); CUtility.ushortToBytesList(state, body); CUtility.uintToBytesList(seconds, body);
        });
    }

    // ---- the jobs ----
    [Fact]
    public void MoveKeysMoveTheRoleAndEachStepIsSent()
    {
        client.Press("W");
        var pos = Role.transform.position;
        Assert.True(pos.z > 100f && Math.Abs(pos.x - 100f) < 1e-3f, "W goes forward (north): " + pos);
        Assert.Contains("6,2", Sent());
        var step = sentMessages.Last(m => m[0] == 6 && m[5] == 2);   // stUserMoveMoveClientCmd: temp id, direction, speed, x, y, z
        Assert.Equal(new[] { pos.x, pos.z }, new[] { BitConverter.ToSingle(step, 17), BitConverter.ToSingle(step, 25) });

        client.Press("D", "B");
        Assert.True(Role.transform.position.x > 100f, "D goes right (east): " + Role.transform.position);
        Assert.Contains("6,2", Sent());
        Assert.Contains("100， 100， 0，", client.Heard());
    }

    [Fact]
    public void ActorsAddedByTheServerAreListedSpokenAndSelected()
    {
        Add(5001, 616, 105, 100);      // NPC
        Add(5002, 101, 103, 102);      // monsters
        Add(5003, 102, 90, 100);
        AddPlayer(2002, "赵灵儿", 100, 96);
        AddPet(5004, 2001, 100, 104, Me, "李逍遥");
        client.Frames(5);

        client.Press("V");
        Assert.Contains("1，交易行掌柜，5米东", client.Heard());
        client.Press("Tab");
        Assert.Contains("1，野狼，生命500，上限500，5级，3米东偏北", client.Heard());
        client.Press("Tab");
        Assert.Contains("2，山贼，生命500，上限500，5级，10米西", client.Heard());
        client.Press("Comma", "Period");
        var players = client.Heard();
        Assert.Contains("1，赵灵儿，生命800，上限800，30级，鹤鸣，4米南", players);
        Assert.Contains("2，灵狐属于李逍遥，生命300，上限300，4米北", players);

        client.Press("Tab", "Return");      // the list stays on 山贼; Return selects it
        Assert.Equal(5003u, Role.GetTarget().id);
        Assert.Contains("4,27", Sent());
        client.Press("Space");
        Assert.Contains("山贼，生命500，上限500，5级，10米西，目标空", client.Heard());
    }

    [Fact]
    public void AttackOnTheSelectedMonsterIsSentAndTheServersDamageIsSpoken()
    {
        Skills();
        Add(5002, 101, 102, 101);
        client.Press("Tab", "Return");
        Sent();

        client.Press("J");
        Assert.Contains("18,5", Sent());
        var attack = sentMessages.First(m => m[0] == 18 && m[5] == 5);  // stAttackMagicClientCmd: me, the target, the skill
        Assert.Equal(5002u, BitConverter.ToUInt32(attack, 14));
        Assert.InRange(BitConverter.ToUInt16(attack, 18), 1001, 1003);  // the normal attack, 1001 and its chained blows

        client.Heard();
        Hp(5002, 0, Me, -120, 380);
        Assert.Contains("120", client.Heard());
        Assert.Equal(380u, NpcController.monsterDict[5002].hp);

        Hp(5002, 0, Me, -380, 0);
        Assert.False(NpcController.monsterDict.ContainsKey(5002));
        Assert.Empty(NpcController.showMonsterList);
        Assert.Null(Role.GetTarget());
    }

    [Fact]
    public void AMonstersLineSkillThatTheClientPlaysOutIsSentAsDamageOnce()
    {
        Add(5002, 101, 102, 101);
        client.Deliver(new UserMagicClientCmd.stMagicStartClientCmd { dwTempID = 5002, skill = 3001, attUser = Me });  // 妖风, at the player
        Sent();
        var attacks = sentMessages.Where(m => m[0] == 18 && m[5] == 5).ToList();
        Assert.Equal(new byte[] { 0, 1 }, attacks.Select(m => m[34]).ToArray());  // isDam: the cast, then the blow once
        Assert.Contains(sentMessages, m => m[0] == 18 && m[5] == 30);             // and the end
    }

    [Fact]
    public void DeathOffersRespawnAndTheServersPlacingRevivesTheRole()
    {
        Hp(Me, 1, 5002, -1000, 0);
        Assert.True(Role.IsDead);
        client.Press("W");
        Assert.Equal(100f, Role.transform.position.z);

        client.Heard();
        client.Press("UpArrow");        // from 导航, the first button, up to the respawn buttons shown before it
        Assert.Contains("安全区复活按钮", client.Heard());
        client.Press("Return");
        Assert.Contains("12,3", Sent());

        Place(120, 0, 90, 60);
        Assert.False(Role.IsDead);
        Assert.Equal(new Vector3(120, 0, 90), Role.transform.position);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]  // a normal attack under way: the hang-up waits for its end
    public void CtrlGHangsUpStrikingTheNearestMonsterUntilPressedAgain(bool attacking)
    {
        Skills();
        Add(5002, 101, 106, 100);
        client.Frames(2);
        if (attacking) { client.Press("J"); for (int i = 0; i < 300 && !Sent().Contains("18,5"); i++) client.Frames(1); }
        client.Press("Ctrl+G");
        Assert.Contains("开始挂机", client.Heard());
        client.Frames(300);             // 5 s: walking up, then a blow each time the last one's action time is over
        Assert.True(Sent().Count(s => s == "18,5") >= 2);

        client.Press("Ctrl+G");
        Assert.Contains("挂机结束", client.Heard());
        client.Frames(200);
        Assert.DoesNotContain("18,5", Sent());
    }

    [Fact]
    public void AQuickUseKeyUsesTheBagItemPutOnItAndTheServersAnswerIsSpoken()
    {
        var bag = new dreamland.ClientObjects();
        bag.objects.Add(new dreamland.ClientObject { qwThisID = 13, dwObjectID = 801, dwNum = 5, upgrade = 1 });   // 金创药 on quick-use key 1 (P)
        client.Deliver(new ItemClientCmd.stAddObjectListPropertyClientCmd(), body => { body.Add(0); CardKillClientCmd.ProtobufPack(bag, body); });
        Hp(Me, 1, 5002, -500, 500);     // 金创药 only heals a wounded player

        client.Press("P");
        Assert.Contains("4,7", Sent());
        Assert.Equal(13u, BitConverter.ToUInt32(sentMessages.Last(m => m[0] == 4 && m[5] == 7), 11));   // stUseObjectPropertyClientCmd: ret, the item's thisID
        client.Heard();
        client.Deliver(new ItemClientCmd.stUseObjectPropertyClientCmd { qwThisID = 13, dwNumber = 1, dwUserID = Me, itemID = 801 });
        Assert.Contains("使用成功", client.Heard());
    }

    // ---- the rules they rest on ----

    [Theory]
    [InlineData(0, 5, 0, "5米北")]
    [InlineData(5, 0, 0, "5米东")]
    [InlineData(-4, -4, 0, "5米西南")]
    [InlineData(1, -6, 0, "6米南偏东")]
    [InlineData(0, 5, 10, "5米北")]          // at altitude: still a bearing on the ground plane
    public void ListedActorsAreSpokenWithDistanceAndBearing(float dx, float dz, float y, string words)
    {
        Place(100, y, 100, 60);
        Add(5002, 101, 100 + dx, 100 + dz, y: y);
        client.Frames(2);
        client.Press("Tab");
        Assert.Contains(client.Heard(), s => s.StartsWith("1，野狼") && s.EndsWith("5级，" + words));
    }

    [Theory]
    [InlineData("E", "东")]
    [InlineData("Q", "西")]
    public void TurningSpeaksTheNewFacing(string key, string words)
    {
        client.Press(key);
        client.Frames(30);
        Assert.Contains(words, client.Heard());
    }

    [Fact]
    public void MonstersOutOfRangeAreNotListedAndTheListKeepsArrivalOrder()
    {
        Add(5002, 101, 110, 100);
        Add(5003, 102, 102, 100);
        Add(5004, 101, 140, 100);      // beyond 25 m
        client.Frames(2);
        Assert.Equal(new uint[] { 5002, 5003 }, NpcController.showMonsterList.Select(m => m.id));

        client.Press("Tab", "Tab", "Tab");          // the last one stays at the end of the list
        Assert.Equal(new[] { "1，野狼", "2，山贼", "2，山贼" }, client.Heard().Select(s => string.Join("，", s.Split('，').Take(2))));

        Place(135, 0, 100, 60);         // the server moves the player: 5003 is now 33 m away, 5004 5 m
        client.Frames(2);
        Assert.Equal(new uint[] { 5002, 5004 }, NpcController.showMonsterList.Select(m => m.id));
    }

    [Fact]
    public void FlyingNeedsAnAircraftAndThenHAndGClimbAndSink()
    {
        var change = new PetClientCmd.stHorseChangeClientCmd();
        client.Press("X", "H");
        Assert.Contains("你未装备飞行器", client.Heard());
        Assert.DoesNotContain(change.gsCmd + "," + change.gsParam, Sent());
        Assert.Equal(0f, Role.transform.position.y);         // on land H does not climb

        client.Deliver(new PetClientCmd.stHorseChangeClientCmd { areaType = 1, user = Me, movespeed = 80 });   // the server: flying
        Assert.Equal(RoleController.MoveStateEnum.Fly, Role.MoveState);
        client.Press("H", "H");
        var y = Role.transform.position.y;
        Assert.True(y > 0f, "H climbs: " + y);
        client.Press("G");
        Assert.True(Role.transform.position.y < y, "G sinks: " + Role.transform.position.y);
    }

    [Fact]
    public void StunStopsMovingAndTurningUntilItEnds()
    {
        client.Frames(120);             // the refusals are spoken at most every 2 s of the game's clock
        Buff(2, 3);                     // 眩晕 for 3 s
        client.Press("E");
        Assert.Contains("眩晕或冰冻状态无法转向", client.Heard());
        client.Press("W");
        Assert.Equal(100f, Role.transform.position.z);
        Assert.Contains("定身、眩晕、冰冻或死亡状态无法移动", client.Heard());

        client.Frames(180);
        client.Press("W");
        Assert.True(Role.transform.position.z > 100f);
    }

    [Fact]
    public void SkillsNeedATargetAndTheirOwnCooldown()
    {
        Skills();
        client.Press("K");
        Assert.Contains("请先选择一个目标", client.Heard());
        Assert.DoesNotContain("18,5", Sent());

        Add(5002, 101, 101, 105);
        client.Press("Tab", "Return", "K");
        Assert.Contains("18,5", Sent());
        client.Frames(10);
        client.Press("K");
        Assert.DoesNotContain("18,5", Sent());   // 雷霆击 cools down for 5 s
    }

    [Fact]
    public void ReturnGoesToWhatWasSpokenLastTheListedMonsterOrTheMainMenu()
    {
        Add(5002, 101, 103, 100);
        client.Frames(2);
        client.Press("Tab", "Return");          // the monster selected, 导航 (the focused button) not clicked
        Assert.Equal(5002u, Role.GetTarget().id);
        Assert.DoesNotContain(client.Heard(), s => s.StartsWith("常用导航"));

        client.Press("DownArrow", "UpArrow", "Return");     // back in the menus: Return clicks 导航
        Assert.Contains(client.Heard(), s => s.StartsWith("常用导航"));
    }
}
