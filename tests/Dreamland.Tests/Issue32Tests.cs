using System.Net.Sockets;
using Xunit;

// Issue 32: on stubs/GameServer/issue8.json from the login screen, each claim is answered as its own and gives its award:
// 经验找回 for 仙石, the growth fund's 50级, a level pack, the calendar's activity award and a mail's attachments.
public class Issue32Tests
{
    [Fact]
    public void EachClaimIsAnsweredAndGivesItsAward()
    {
        var client = Client.OnScript("issue8.json", out TcpListener server);
        try
        {
            client.LogInToWorld();
            client.Until(() => GlobalData.GetInstance.GetPersonValue("activeQuest") == 30);
            client.Keys("Alt+A ?每日充值奖励 Down*5 ?经验找回 Return ?昨日未获得经验：50000 Down Return ?需花费25仙石 Return ?领取经验成功");
            client.Keys("Escape Down ?成长基金 Return Return Return ?购买成长基金成功 Down Return ?50级成长基金：1000灵石，点击领取 Return ?领取奖励成功");
            Assert.Equal(1300u, GlobalData.GetInstance.LingShi);
            Assert.Equal(975u, GlobalData.GetInstance.XianShi);
            client.Keys("Escape Escape Down ?等级奖励 Return ?10级礼包：1000仙币、10个金创药，点击领取 Return ?领取奖励成功 Down Up ?10级礼包：1000仙币、10个金创药，已领取");
            Assert.False(GlobalData.GetInstance.SignedToday); // the claims are not taken for the sign-in
            client.Keys("Escape Escape Alt+R ?可领取一级活跃奖励 Return Return ?获得5000个仙币 Up ?领取按钮不可点击");
            Assert.Equal(16000u, GlobalData.GetInstance.XianBi);
            client.Keys("Escape Escape Alt+N ?1，问候 Down Return ?邮件内容 Down*3 ?提取附件 Return ?邮件附件提取成功");
            client.Keys("Escape Escape Alt+B Down Return ?精炼石，6个 Escape Down Return ?金创药，35个");
        }
        finally
        {
            NetClient.Close();
            server.Stop();
        }
    }
}
