using System;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using Xunit;

// The battlefield (落日谷, map 70), the arrow tower (魇境夙剑, map 83) and the arena result, from the program's start:
// the server's messages carry the player onto the map and open the screens, keys drive them, and the server
// stand-in (stubs/GameServer/battlefield.json) receives their actions and answers.
public class BattlefieldTests : IDisposable
{
    readonly TcpListener server;
    internal readonly Client client;
    readonly int port = Client.FreePort();

    public BattlefieldTests()
    {
        server = GameServer.Start(File.ReadAllText(Path.Combine(Client.RepoRoot(), "stubs/GameServer/battlefield.json")), port);
        // received is static and shared by every test in the run. Emptying it here keeps a Sent
        // check from passing on a message left over from an earlier test.
        GameServer.received.Clear();
        client = new Client(port);
    }

    /// <summary>The server's messages carry the player onto the map; then the connection to the server stand-in.</summary>
    void Enter(ushort mapID, string mapName)
    {
        // Map entry comes first. The player's own data below is delivered on top of it.
        client.EnterWorld(60, mapID, mapName);
        client.Deliver(new MapDataClientCmd.stAddUserAndPosMapScreenStateMobileClientCmd(), body =>
        {   // the player's own data, as the server sends it after the map (the name: 李逍遥)
            // Keeps the command's first 10 bytes and rebuilds the rest field by field. The layout
            // must match what the client's unpacking reads: changing one field's width shifts
            // every value after it.
            body.RemoveRange(10, body.Count - 10);
            body.AddRange(new byte[4]); CUtility.uintToBytesList(1001, body); CUtility.uintToBytesList(1001, body);
            CUtility.stringToBytesList("李逍遥", body, 32); body.AddRange(new byte[] { 1, 60, 0 });
            CUtility.uintToBytesList(1000, body); CUtility.uintToBytesList(1000, body); body.AddRange(new byte[11]);
            CUtility.ushortToBytesList(50, body); body.AddRange(new byte[14 + 32]);
            CUtility.floatToBytesList(100f, body); CUtility.floatToBytesList(0f, body); CUtility.floatToBytesList(100f, body); body.AddRange(new byte[2]);
        });
        NetClient.Connect("127.0.0.1", port);
        // Waits at most about 2 seconds (400 × 5 ms) and carries on even if the connection never
        // comes up. In that case the Sent checks are what fail.
        for (int i = 0; i < 400 && !NetClient.IsConnected; i++) Thread.Sleep(5);
    }

    public void Dispose()
    {
        NetClient.Close();
        server.Stop();
    }

    /// <summary>Onto the battlefield: the map, then the battlefield's data (level 3, skill points, 1011 learned and 1012 not, talents, 1500 gold).</summary>
    internal void Battlefield(byte spoint = 2)
    {
        Enter(70, "落日谷");
        client.Deliver(new MapDataClientCmd.stMobaUserDataClientCmd(), body =>
        {
            // The skill-point byte comes from spoint, so SkillUpNeedsASkillPoint can pass 0. Two
            // skill records follow: 1011 and 1012.
            body.Add(3); body.Add(12); body.Add(spoint); CUtility.ushortToBytesList(2, body);
            CUtility.ushortToBytesList(1011, body); body.Add(1); body.Add(1); CUtility.uintToBytesList(0, body);
            CUtility.ushortToBytesList(1012, body); body.Add(1); body.Add(10); CUtility.uintToBytesList(0, body);
        });
        // Three talents: id 1 at level 1 for 200, and ids 2 and 3 unlearned for 3000 and 500.
        // Against the 1500 gold delivered below, only talent 2 is out of reach.
        var talents = new dreamland.MobaMentalSkillsClient();
        talents.skill.Add(new dreamland.MobaMentalSkillClient { skill = new dreamland.MobaMentalSkill { id = 1, level = 1 }, need_money = 200 });
        talents.skill.Add(new dreamland.MobaMentalSkillClient { skill = new dreamland.MobaMentalSkill { id = 2, level = 0 }, need_money = 3000 });
        talents.skill.Add(new dreamland.MobaMentalSkillClient { skill = new dreamland.MobaMentalSkill { id = 3, level = 0 }, need_money = 500 });
        client.Deliver(new MapDataClientCmd.stMobaMentalSkillClientCmd(), body => CardKillClientCmd.ProtobufPack(talents, body));
        client.Deliver(new MapDataClientCmd.stSetTiliDataClientCmd { type = (byte)MapDataClientCmd.eSetUserData.eSetUserData_mobaGold, dwTili = 1500 });
    }

    /// <summary>Waits until the server stand-in has received (3, param).</summary>
    bool Sent(byte param)
    {
        // Polls for about 2 seconds. A false result therefore always costs the full wait, which is
        // how the Assert.False checks prove that nothing was sent.
        for (int i = 0; i < 400; i++)
        {
            if (GameServer.received.Contains(((byte)3, param))) return true;
            Thread.Sleep(5);
        }
        return false;
    }

    /// <summary>Presses the keys, waits until the server's answer is heard, then a little more for the messages after it.</summary>
    void PressAndWait(string answer, params string[] keys)
    {
        client.Press(keys);
        client.WaitFor(answer);
        // An answer can be followed by more messages, such as the battlefield data sent again. 100
        // ms plus 10 frames lets those be processed before the next assertion reads the screen.
        Thread.Sleep(100);
        client.Frames(10);
    }

    /// <summary>The main screen's battlefield item (case 70 of MainLayer) opens the battlefield screen.</summary>
    internal void OpenBattlefieldScreen()
    {
        // Home then Return lands on the battlefield item. The trailing Heard drops the opening
        // announcements, so the caller's next Heard starts afresh.
        client.Press("Home", "Return");
        Assert.NotNull(GlobalBehaviour.GetInstance.GetUILayer<MobaLayer>());
        client.Heard();
    }

    void Tower(uint dataId, uint gold)
    {
        Enter(83, "魇境夙剑");
        client.Deliver(new MapDataClientCmd.stSetTiliDataClientCmd { type = (byte)MapDataClientCmd.eSetUserData.eSetUserData_mengHuaiJianGold, dwTili = gold });
        // The NPC's temp id is what ties the tower info below to this NPC. The caller's dataId
        // sets the tower level: for example, 9142 reads as 2级 and 9144 as the top level.
        const uint tempId = 5001;
        var npc = new MapDataClientCmd.stAddMapNpcAndPosMapScreenStateClientCmd();
        npc.data.dwMapNpcDataPosition = tempId; npc.data.dwNpcDataID = dataId; npc.data.hp = npc.data.maxhp = 500; npc.data.x = 102; npc.data.z = 100;
        client.Deliver(npc);
        client.Heard();
        client.Deliver(new MapDataClientCmd.stMengHuaiJianArrowTowerInfoClientCmd(), body =>
        {
            CUtility.uintToBytesList(tempId, body); CUtility.ushortToBytesList(0, body);
            // Five skill slots: 851 first, then four empty ones.
            foreach (ushort skill in new ushort[] { 851, 0, 0, 0, 0 }) CUtility.ushortToBytesList(skill, body);
        });
    }

    [Fact]
    public void HeroChoiceOpensFromTheServersListSendsTheChoiceAndClosesOnConfirmation()
    {
        Battlefield();
        var list = new dreamland.MobaSelectHero();
        list.user_hero.Add(new dreamland.UserHero { id = 1001 });
        // The second hero is already taken (card_hero = 2), so the list announces it as chosen by
        // 1002.
        list.user_hero.Add(new dreamland.UserHero { id = 1002, card_hero = 2 });
        client.Heard();
        client.Deliver(new MapDataClientCmd.stMobaHeroSelectedListClientCmd(), body => CardKillClientCmd.ProtobufPack(list, body));
        Assert.Contains("请选择英雄", client.Heard());

        client.Press("DownArrow", "DownArrow");
        Assert.Equal(new[] { "神霄（男）", "鹤鸣（男），1002已选择" }, client.Heard());
        client.Press("UpArrow", "Return");
        Assert.True(Sent(5));
        client.WaitFor("李逍遥选择了神霄"); // the server's answer first: arriving later, it would open the choice again

        // Only once the own entry is both chosen and confirmed does the choice screen close.
        list.user_hero[0].card_hero = 1; list.user_hero[0].confirmed = 1;
        client.Deliver(new MapDataClientCmd.stMobaHeroSelectedListClientCmd(), body => CardKillClientCmd.ProtobufPack(list, body));
        Assert.Contains("李逍遥确认选择了神霄（男）", client.Heard());
        Assert.Null(GlobalBehaviour.GetInstance.GetUILayer<MobaSelectHeroLayer>());
    }

    [Fact]
    public void BattlefieldScreenUpgradesATalentAndASkillAndSurrenders()
    {
        Battlefield();
        OpenBattlefieldScreen();
        // Goes into the talent list and upgrades the first talent (level 1, 200 gold). Waiting for
        // the answer keeps the next Heard from running ahead of it.
        PressAndWait("成功升到2级", "DownArrow", "Return", "Return", "Return", "Return");
        Assert.Contains("成功升到2级", client.Heard());

        client.Press("Escape", "Escape", "DownArrow");
        Assert.Contains("技能点2，点击查看技能", client.Heard());
        client.Press("Return");
        Assert.Equal("雷霆击，1级，使用距离10米，使用间隔5秒，点击升级，对目标造成120%雷属性伤害", client.Heard().Last());
        PressAndWait("技能升级成功", "Return", "Return");
        Assert.True(Sent(61));
        Assert.Contains("技能升级成功", client.Heard());
        client.Press("Escape", "Return");   // the server's battlefield data again (1 point left, 1011 at level 2) rebuilt the skills
        Assert.Equal(new[] { "技能点1，点击查看技能", "雷霆击，2级，使用距离10米，使用间隔5秒，点击升级，对目标造成140%雷属性伤害" }, client.Heard());

        client.Press("Escape", "End", "Return", "DownArrow");
        Assert.Equal("确定", client.Heard().Last());
        PressAndWait("投降成功", "Return");
        // Param 62 is the surrender.
        Assert.True(Sent(62));
        Assert.Contains("投降成功", client.Heard());
    }

    [Fact]
    public void DamageStatisticsAsksTheServerAndListsEveryPlayerOwnSideFirst()
    {
        Battlefield();
        OpenBattlefieldScreen();
        client.Press("End", "UpArrow", "UpArrow");
        Assert.Equal("查看KDA", client.Heard().Last());
        PressAndWait("我方玩家赵灵儿", "Return");
        Assert.True(Sent(77));
        client.Press("DownArrow", "DownArrow");
        Assert.Equal(new[] {
            "我方玩家赵灵儿，选用英雄鹤鸣（男），击杀5，死亡0，助攻4",
            "我方玩家李逍遥，选用英雄神霄（男），击杀3，死亡1，助攻2",
            "敌方玩家林月如，选用英雄赵云，击杀2，死亡6，助攻0" }, client.Heard());
    }

    [Fact]
    public void ArrowTowerOpensFromTheServersInfoLevelsUpAndLearnsASkill()
    {
        // A level 2 tower with 500 gold: the upgrade costs 250 and learning 连珠箭 costs 150, so both
        // fit.
        Tower(9142, 500);
        Assert.Equal(new[] { "2级箭塔，点击升级" }, client.Heard());
        client.Press("Return");
        Assert.Contains("升级需要花费250金币, 当前拥有500金币", client.Heard().Last());
        PressAndWait("箭塔升级成功", "Return");
        // Param 70 is the tower upgrade and 71, below, is learning a skill.
        Assert.True(Sent(70));
        Assert.Contains("箭塔升级成功", client.Heard());

        client.Press("DownArrow", "DownArrow", "Return");
        Assert.StartsWith("学习连珠箭需要花费150金币", client.Heard().Last());
        PressAndWait("箭塔学会了连珠箭", "Return");
        Assert.True(Sent(71));
        Assert.Contains("箭塔学会了连珠箭", client.Heard());
    }

    [Fact]
    public void HeroShowcaseOpensFromTheNpcDialogueAndUnlocksAHero()
    {
        Enter(69, "落日谷外");
        client.Deliver(new MapDataClientCmd.stMobaHeroListDataClientCmd(), body => { CUtility.uintToBytesList(2, body); body.Add(1); }); // 貂蝉 unlocked
        client.Heard();
        client.Deliver(new ItemClientCmd.stMobileVisitNpcTradeClientCmd(), body =>
        {
            CUtility.ushortToBytesList(11209, body); body.Add(17); CUtility.uintToBytesList(8300, body); CUtility.ushortToBytesList(2, body);
        });
        // Opening the showcase announces only the focused entry, which is the starting hero.
        Assert.Equal(new[] { "神霄（男），初始英雄" }, client.Heard());
        client.Press("End", "UpArrow", "UpArrow", "UpArrow");
        Assert.Equal(new[] { "小乔，未解锁，点击解锁", "吕布，未解锁，点击解锁", "貂蝉，已解锁", "赵云，未解锁，点击解锁" }, client.Heard());
        PressAndWait("赵云，已解锁", "Return", "Return");
        Assert.True(Sent(67));
        Assert.Equal(new[] { "你确定要解锁赵云吗？再次点击确定，返回取消", "解锁成功", "赵云，已解锁" }, client.Heard());
    }

    [Fact]
    public void ArenaResultListsTheOutcomeAndEachPlayer()
    {
        Enter(10, "梦境城");
        client.Heard();
        client.Deliver(new QuestClientCmd.stPiPeiAwardClientCmd(), body =>
        {
            // Two player records follow, each with a 33-byte name. The own side (李逍遥) is listed
            // first even though its record is delivered second.
            CUtility.ushortToBytesList(0, body); body.Add(1); CUtility.ushortToBytesList(25, body); body.Add(2);
            foreach (var (id, name, camp, kill) in new[] { (1003u, "林月如", (byte)12, (ushort)6), (1001u, "李逍遥", (byte)11, (ushort)3) })
            {
                CUtility.uintToBytesList(id, body); CUtility.stringToBytesList(name, body, 33); body.Add(camp);
                foreach (uint v in new uint[] { 20, 5400, 1500, 800 }) CUtility.uintToBytesList(v, body);
                CUtility.ushortToBytesList(kill, body); CUtility.ushortToBytesList(1, body); CUtility.ushortToBytesList(2, body);
                CUtility.uintToBytesList(0, body); CUtility.uintToBytesList(0, body);
            }
        });
        client.Press("DownArrow", "DownArrow");
        Assert.Equal(new[] {
            "战斗胜利，获得积分25",
            "我方玩家李逍遥，击杀3，死亡1，助攻2，输出伤害5400，承受伤害1500，治疗800，积分20",
            "敌方玩家林月如，击杀6，死亡1，助攻2，输出伤害5400，承受伤害1500，治疗800，积分20" }, client.Heard());
        client.Press("Escape");
        Assert.Null(GlobalBehaviour.GetInstance.GetUILayer<CombatLayer>());
    }

    // ---- the rules the jobs rest on ----

    [Theory]
    [InlineData(9141u, "1级箭塔，点击升级", "150金币", "连珠箭，学习需要箭塔等级2，箭塔攻击间隔缩短20%")]
    [InlineData(9143u, "3级箭塔，点击升级", "350金币", "连珠箭，可学习，箭塔攻击间隔缩短20%")]
    [InlineData(9144u, "4级箭塔，已达最高等级", null, "连珠箭，可学习，箭塔攻击间隔缩短20%")]
    public void ArrowTowerLevelSetsTheUpgradePriceAndTheLearnableSkills(uint dataId, string focus, string price, string skill)
    {
        // One row per tower level. The upgrade price rises by 100 per level (150, 250, 350), and
        // the top level offers no upgrade at all.
        Tower(dataId, 500);
        Assert.Equal(new[] { focus }, client.Heard());
        client.Press("Return");
        // At the top level Return opens nothing, so nothing is heard.
        if (price == null) Assert.Empty(client.Heard());
        else { Assert.Contains(price, client.Heard().Last()); client.Press("Escape"); client.Heard(); }

        client.Press("DownArrow", "DownArrow");
        Assert.Equal(skill, client.Heard().Last());
        client.Press("Return");
        // A skill that still needs a higher tower level opens no MakeSure confirmation; a
        // learnable one opens exactly one.
        Assert.Equal(skill.Contains("学习需要") ? 0 : 1, UIBase.GetUIList().Count(l => l is MakeSure));
    }

    [Theory]
    [InlineData(99u, false)]
    [InlineData(100u, true)]
    public void PlacingAnArrowTowerNeedsAHundredGold(uint gold, bool sent)
    {
        Enter(83, "魇境夙剑");
        client.Deliver(new MapDataClientCmd.stSetTiliDataClientCmd { type = (byte)MapDataClientCmd.eSetUserData.eSetUserData_mengHuaiJianGold, dwTili = gold });
        client.Heard();
        client.Press("P");
        Assert.Equal(sent, Sent(68));   // once sent, the server's answer (the tower) may be heard too
        // The refusal is searched for among everything heard, because after a send the tower's own
        // announcements may arrive as well.
        Assert.Equal(sent ? null : "金币不足，放置箭塔需要100金币，当前拥有99金币", client.Heard().FirstOrDefault(s => s.StartsWith("金币不足")));
    }

    [Fact]
    public void TalentUpgradeNeedsANextLevelAndTheGoldAndDowngradeALevel()
    {
        Battlefield();
        var talents = new dreamland.MobaMentalSkillsClient();
        // Talent 1 at level 2 has no next level. Talent 2 needs 3000 but only 1500 gold is held.
        // Down from level 0 has nowhere to go.
        talents.skill.Add(new dreamland.MobaMentalSkillClient { skill = new dreamland.MobaMentalSkill { id = 1, level = 2 } });
        talents.skill.Add(new dreamland.MobaMentalSkillClient { skill = new dreamland.MobaMentalSkill { id = 2, level = 0 }, need_money = 3000 });
        client.Deliver(new MapDataClientCmd.stMobaMentalSkillClientCmd(), body => CardKillClientCmd.ProtobufPack(talents, body));
        OpenBattlefieldScreen();
        client.Press("DownArrow");
        Assert.Equal("天赋总等级2，最高6，金币1500，2级初级天赋·强攻，点击查看天赋", client.Heard().Last());
        client.Press("Return", "Return", "Return", "Return");
        Assert.Equal("已达最高等级", client.Heard().Last());
        client.Press("Escape", "Escape", "DownArrow", "Return", "Return", "Return");
        Assert.Equal("金币不足，当前金币1500", client.Heard().Last());
        client.Press("DownArrow", "Return");
        Assert.Equal("已达最低等级", client.Heard().Last());
        // None of the three refusals sent anything as param 5.
        Assert.False(Sent(5));
    }

    [Fact]
    public void SkillUpNeedsASkillPoint()
    {
        Battlefield(spoint: 0);
        OpenBattlefieldScreen();
        client.Press("DownArrow", "DownArrow", "Return", "Return", "Return");
        Assert.Equal("技能点不足", client.Heard().Last());
        Assert.False(Sent(61));
    }

    [Fact]
    public void SurrenderVotesAreAnnouncedAndCounted()
    {
        Battlefield();
        // The end time is 60 seconds ahead, so the screen can show the time remaining.
        uint end = CGameTime.Instance.GetTimestamp() + 60;
        client.Deliver(new MapDataClientCmd.stMobaAbandonBattle { name = "赵灵儿", endTime = end, ret = 1 });
        client.Deliver(new MapDataClientCmd.stMobaAbandonBattle { name = "林月如", endTime = end, ret = 2 });
        Assert.Equal(new[] { "赵灵儿发起了投降。", "林月如同意了投降，已有2人同意投降" }, client.Heard().TakeLast(2));
        OpenBattlefieldScreen();
        client.Press("End");
        Assert.StartsWith("投降中，2同意，剩余", client.Heard().Last());
        // An empty name with ret 0 ends the vote as failed with too few votes, and failNum stays
        // 0.
        client.Deliver(new MapDataClientCmd.stMobaAbandonBattle { name = "", endTime = 0, ret = 0 });
        Assert.Equal("投降人数少于一半，不能结束战斗", client.Heard().Last());
        Assert.Equal(0, GlobalData.GetInstance.failNum);
    }
}
