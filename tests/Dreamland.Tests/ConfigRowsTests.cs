using System;
using System.Net.Sockets;
using Xunit;

// The config table rows that the screens' own lookups and formulas read, heard from the program's start
// on the server stand-in's scripts (character.json: the character's screens, example.json: the card lobby, world.json:
// the fight).
public class ConfigRowsTests : IDisposable
{
    TcpListener server;
    Client client;

    public void Dispose()
    {
        NetClient.Close();
        server?.Stop();
    }

    /// <summary>From the login screen into the world with the script's first role.</summary>
    void EnterWorld(string script)
    {
        while (GameServer.received.TryDequeue(out _)) { }
        client = Client.OnScript(script, out server);
        client.LogInToWorld();
        client.Until(() => RoleController.GetInstance.enabled); // LOADMAPOK: the main screen's menus are open to the player's level
        client.Heard();
    }

    [Theory]
    [InlineData("Alt+Comma DownArrow Return", "龙图腾1，0星，未激活，5星激活初级蔑视")]
    [InlineData("Alt+B Return Return DownArrow DownArrow Return", "分解1个新手披风将获得10装备碎片，你确定要分解吗")]
    [InlineData("Alt+J Return DownArrow Return", "升级雷霆击至2级需要消耗100个根骨和5个精炼石，你当前拥有500个根骨和5个精炼石")]
    [InlineData("Alt+V Return DownArrow DownArrow DownArrow DownArrow DownArrow DownArrow DownArrow DownArrow Return", "战灵升星需要35个精魄，你目前拥有100个")]
    public void CharacterScreensSpeakTheirTableRows(string keys, string spoken)
    {
        EnterWorld("character.json");
        client.Keys(keys);
        client.Hears(spoken);
    }

    [Theory]
    [InlineData("DownArrow DownArrow DownArrow DownArrow Return", "如招募到已经招募过的英雄，则获得35个转运卡。每次招募需要35个英雄帖或350仙石，你拥有0个英雄帖")]
    [InlineData("End Return", "购买1个英雄令需要花费100仙石，迷梦传说中使用可获得10个英雄帖，是否继续")]
    [InlineData("End UpArrow Return 3", "购买3个转运卡需要花费30仙石，迷梦传说中重新抽取初始手牌或候选英雄，是否继续")]
    public void CardLobbyItemsNameTheirPrompts(string keys, string spoken)
    {
        EnterWorld("example.json");
        client.Keys("Alt+R DownArrow DownArrow DownArrow DownArrow Return Return ?快速加入");
        client.Keys(keys);
        client.Hears(spoken);
    }

    [Fact]
    public void ASkillPressedDuringTheRepeatingNormalAttackLands()
    {
        EnterWorld("world.json");
        client.Keys("J ?100 ?100 K");  // the second blow is the attack's repetition
        client.Hears("500");
    }

    [Fact]
    public void ASensitiveWordIsAlsoFoundInItsSimplifiedFormAndNothingElseIsMasked()
    {
        client = new Client(Client.FreePort());   // the start reads FilterWords.txt (卖外挂 …)
        Assert.Equal("有人***吗", CTableManagerSys.FilterInfo("有人卖外挂吗"));
        Assert.Equal("还在吗？外挂不能用", CTableManagerSys.FilterInfo("还在吗？外挂不能用"));
        var traditional = new FilterHelper();
        traditional.LoadDictionary(new[] { "賣外掛" });
        Assert.Equal("有人***吗", traditional.Filter("有人卖外挂吗"));
    }
}
