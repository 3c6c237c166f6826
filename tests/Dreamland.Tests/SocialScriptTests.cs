using System;
using System.Net.Sockets;
using Xunit;

// On stubs/GameServer/social.json from the login screen, a non-friend's details open with all their buttons
// (the artifacts the details check come with the role), the growth fund is bought and lists its levels; each claim is answered
// as its own and gives its award (经验找回 for 仙石, the growth fund's 50级, a level pack, the calendar's activity award, a mail's
// attachments); the server answers the blacklist (on and off again), the team invite (景天 joins), the team settings (echoed)
// and the 仙石商店's purchase (the items into the bag, the 仙石 spent).
public class SocialScriptTests : IDisposable
{
    readonly TcpListener server;
    readonly Client client;

    public SocialScriptTests()
    {
        // xUnit builds a new instance for each test, so every test logs in once on its own.
        client = Client.OnScript("social.json", out server);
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
        // The player starts with 2000 仙石: 2000 − 1000 = 1000.
        Assert.Equal(1000u, GlobalData.GetInstance.XianShi);
        client.Keys("Down ?领取成长基金 Return ?50级成长基金：1000灵石，点击领取 Return ?领取奖励成功");
        // 1000 灵石 are added, so 300 before the claim becomes 1300.
        Assert.Equal(1300u, GlobalData.GetInstance.LingShi);
        client.Keys("Down*9 ?140级成长基金：1000灵石");
    }

    [Fact]
    public void EachClaimIsAnsweredAndGivesItsAward()
    {
        client.Keys("Alt+A ?每日充值奖励 Down*5 ?经验找回 Return ?昨日未获得经验：50000 Down Return ?需花费25仙石 Return ?领取经验成功");
        // 2000 − 25 = 1975.
        Assert.Equal(1975u, GlobalData.GetInstance.XianShi);
        client.Keys("Escape Down*2 ?等级奖励 Return ?10级礼包：1000仙币、10个金创药，点击领取 Return ?领取奖励成功 Down Up ?10级礼包：1000仙币、10个金创药，已领取");
        Assert.False(GlobalData.GetInstance.SignedToday); // the claims are not taken for the sign-in
        client.Keys("Escape Escape Alt+R ?可领取一级活跃奖励 Return Return ?获得5000个仙币 Up ?领取按钮不可点击");
        // The 5000 仙币 award raises 11000 to 16000.
        Assert.Equal(16000u, GlobalData.GetInstance.XianBi);
        client.Keys("Escape Escape Alt+N ?1，问候 Down Return ?邮件内容 Down*3 ?提取附件 Return ?邮件附件提取成功");
        // The bag's counts include the attachments just taken from the mail.
        client.Keys("Escape Escape Alt+B Down Return ?精炼石，6个 Escape Down Return ?金创药，35个");
    }

    [Fact]
    public void BlacklistTeamInviteTeamSettingsAndAShopPurchaseAreAnswered()
    {
        client.Until(() => UnityEngine.Time.realtimeSinceStartup > 5, 5000); // 推荐玩家 asks the server at most every 5 s since the start
        client.Keys("Alt+F ?好友列表 Down*2 Return ?景天，在线 Return ?景天，等级50 Down*5 ?加入黑名单 Return ?你确定拉黑 Down Return ~ Escape Escape Down*2 ?黑名单，共1人");
        client.Keys("Return ?景天，在线 Return ?景天，等级50 Down*4 ?从黑名单移除 Return ?黑名单，共0人");
        client.Keys("Up ?邀请组队 Return ?景天加入了队伍"); // on the same details, off the blacklist now
        client.Keys("Escape Escape Escape Down*6 ?队伍按钮 Return ?队伍信息 Down*3 ?队伍目标 Return Down ?师门任务 Return ?设置队伍目标成功");
        client.Keys("Escape Alt+S ?满减商店 Down Return ?金创药 Down ?精炼石 Return Down Return ?请输入购买数量 2 ?花费100仙石 Down Return");
        // 2000 − 100 = 1900 仙石 spent. The item count shows the purchase went into the bag.
        client.Until(() => GlobalData.GetInstance.XianShi == 1900 && GlobalData.GetInstance.GetItemNum(3702) == 7);
    }
}
