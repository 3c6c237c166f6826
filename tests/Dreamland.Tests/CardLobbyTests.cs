using System;
using System.Linq;
using System.Net.Sockets;
using Xunit;

// The card game's lobby from the program's start, answered by the server stand-in
// (stubs/GameServer/example.json): creating a room and the hero list.
public class CardLobbyTests : IDisposable
{
    readonly TcpListener server;
    readonly Client client;

    public CardLobbyTests()
    {
        client = Client.OnScript("example.json", out server);
    }

    public void Dispose()
    {
        NetClient.Close();
        server.Stop();
    }

    /// <summary>From the login screen into the world, then the calendar's 休闲活动 → 迷梦传说: the lobby.</summary>
    void Lobby()
    {
        client.LogInToWorld();
        client.Press("Alt+R", "DownArrow", "DownArrow", "DownArrow", "DownArrow", "Return", "Return");
        client.Hears("快速加入");
    }

    [Fact]
    public void CreatingARoomOpensItWaitingForOtherPlayers()
    {
        Lobby();
        client.Press("DownArrow", "Return", "Return", "DownArrow", "DownArrow", "Return"); // 创建游戏, the mode: 4人场
        client.Hears("当前为4人场");
        client.Press("DownArrow", "DownArrow", "DownArrow", "Return"); // 确认创建 (time-out 20, no password)
        client.Until(() => GlobalBehaviour.GetInstance.GetUILayer<CardKillRoom>() != null);
        client.Press("Space");
        client.Hears("等待其他玩家");
        Assert.Equal(2, GlobalBehaviour.GetInstance.GetUILayer<CardKillRoom>().mode); // the mode asked for, echoed by the server
    }

    [Fact]
    public void TheHeroListSpeaksHowManyHeroesAndWhichAreRecruited()
    {
        Lobby();
        client.Press("DownArrow", "DownArrow", "DownArrow", "Return"); // 查看英雄
        client.Hears("共11个英雄，已招募11个");
        client.Press(Enumerable.Repeat("DownArrow", 12).ToArray()); // through the list and once past its end
        var heroes = client.Heard().Distinct().ToList();
        Assert.Equal(11, heroes.Count); // as many as it says
        Assert.StartsWith("刘备，男，生命4，已招募", heroes[0]);
    }
}
