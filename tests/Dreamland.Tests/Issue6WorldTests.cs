using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The world (issue 6): moving, targeting and fighting, from the program's start — the server's map-screen
// messages in through CEventMgr, keys through the Player's Input, what the client sends caught by the server stand-in.
public class Issue6WorldTests : IDisposable
{
    const int Port = 10606;
    const uint Me = 1001;
    readonly System.Net.Sockets.TcpListener server;
    readonly Client client;

    public Issue6WorldTests()
    {
        while (GameServer.received.TryDequeue(out _)) { }
        server = GameServer.Start("{\"rules\": []}", Port);
        try
        {
            client = new Client(Port);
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

    /// <summary>What reached the server since the last call, as "cmd,param".</summary>
    List<string> Sent()
    {
        client.Frames(3);
        var list = new List<string>();
        while (GameServer.received.TryDequeue(out var r)) list.Add(r.cmd + "," + r.param);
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
        Add(5004, 2001, 100, 104);     // pet
        AddPlayer(2002, "赵灵儿", 100, 96);
        client.Frames(5);

        client.Press("V");
        Assert.Contains("1，交易行掌柜，5米东", client.Heard());
        client.Press("Tab");
        Assert.Contains("1，野狼，生命500，上限500，5级，3米东偏北", client.Heard());
        client.Press("Tab");
        Assert.Contains("2，山贼，生命500，上限500，5级，10米西", client.Heard());
        client.Press("Comma");
        Assert.Contains(client.Heard(), s => s.StartsWith("1，赵灵儿") && s.Contains("4米南"));
        Assert.Contains(PetController.petDict.Values, p => p.name == "灵狐");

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
    public void DeathOffersRespawnAndTheServersPlacingRevivesTheRole()
    {
        Hp(Me, 1, 5002, -1000, 0);
        Assert.True(Role.IsDead);
        client.Press("W");
        Assert.Equal(100f, Role.transform.position.z);

        client.Heard();
        client.Press("DownArrow");
        var heard = client.Heard();
        Assert.Contains("安全区复活按钮", heard);
        client.Press("Return");
        Assert.Contains("12,3", Sent());

        Place(120, 0, 90, 60);
        Assert.False(Role.IsDead);
        Assert.Equal(new Vector3(120, 0, 90), Role.transform.position);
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
    [InlineData("E", "正东方")]
    [InlineData("Q", "正西方")]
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

        client.Press("Tab", "Tab", "Tab");
        var heard = client.Heard();
        Assert.Equal(new[] { "1，野狼", "2，山贼", "2，山贼" }, heard.Where(s => s.Contains("，")).Select(s => s.Substring(0, s.IndexOf('，', 2))));

        Place(135, 0, 100, 60);         // the server moves the player: the far one comes into range, the others stay in 25 m
        client.Frames(2);
        Assert.Contains(NpcController.showMonsterList, m => m.id == 5004);
    }

    [Fact]
    public void StunStopsMovingAndTurningUntilItEnds()
    {
        Buff(2, 1);                     // 眩晕 for a second
        client.Press("W");
        Assert.Equal(100f, Role.transform.position.z);
        Assert.Contains("定身、眩晕、冰冻或死亡状态无法移动", client.Heard());
        client.Press("E");
        Assert.Contains("眩晕或冰冻状态无法转向", client.Heard());

        client.Frames(70);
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
}
