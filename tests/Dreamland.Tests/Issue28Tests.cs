using System;
using System.Net.Sockets;
using Xunit;

// Issue 28: on stubs/GameServer/issue8.json from the login screen, a non-friend's details open with all their buttons
// (the artifacts the details check come with the role), and the growth fund is bought and lists its levels.
public class Issue28Tests : IDisposable
{
    readonly TcpListener server;
    readonly Client client;

    public Issue28Tests()
    {
        client = Client.OnScript("issue8.json", out server);
        client.LogInToWorld();
        client.Until(() => GlobalData.GetInstance.GetPersonValue("activeQuest") == 30);
        client.Heard();
    }

    public void Dispose()
    {
        NetClient.Close();
        server.Stop();
    }

    [Fact]
    public void ARecommendedPlayersDetailsOpenWithEveryButton()
    {
        client.Until(() => UnityEngine.Time.realtimeSinceStartup > 5, 5000); // 推荐玩家 asks the server at most every 5 s since the start
        client.Keys("Alt+F ?好友列表 Down*2 Return ?景天，在线 Return ?景天，等级50");
        client.Keys("Down*6 ?加入黑名单 Down ?举报按钮");
        Assert.NotNull(GlobalBehaviour.GetInstance.GetUILayer<UserDetail>());
    }

    [Fact]
    public void TheGrowthFundIsBoughtWithItsDiamondsAndListsItsLevels()
    {
        client.Keys("Alt+A ?每日充值奖励 Down*6 ?成长基金 Return ?购买成长基金 Return ?本次购买需要花费1000仙石 Return ?购买成长基金成功");
        Assert.Equal(1000u, GlobalData.GetInstance.XianShi);
        client.Keys("Down ?领取成长基金 Return ?50级成长基金：1000灵石 Down*9 ?140级成长基金：1000灵石");
    }
}
