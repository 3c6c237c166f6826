using Xunit;

// Issue 33: on stubs/GameServer/issue8.json from the login screen, the server answers the blacklist (on and off again), the
// team invite (景天 joins) and the team settings (echoed), and the 仙石商店's purchase (the items into the bag, the 仙石 spent).
public class Issue33Tests
{
    [Fact]
    public void BlacklistTeamInviteTeamSettingsAndAShopPurchaseAreAnswered()
    {
        var client = Client.OnScript("issue8.json", out var server);
        try
        {
            client.LogInToWorld();
            client.Until(() => UnityEngine.Time.realtimeSinceStartup > 5, 5000); // 推荐玩家 asks the server at most every 5 s since the start
            client.Keys("Alt+F ?好友列表 Down*2 Return ?景天，在线 Return ?景天，等级50 Down*5 ?加入黑名单 Return ?你确定拉黑 Down Return ~ Escape Escape Down*2 ?黑名单，共1人");
            client.Keys("Return ?景天，在线 Return ?景天，等级50 Down*4 ?从黑名单移除 Return ?黑名单，共0人");
            client.Keys("Up ?邀请组队 Return ?景天加入了队伍"); // on the same details, off the blacklist now
            client.Keys("Escape Escape Escape Down*6 ?队伍按钮 Return ?队伍信息 Down*3 ?队伍目标 Return Down ?师门任务 Return ?设置队伍目标成功");
            client.Keys("Escape Alt+S ?满减商店 Down Return ?金创药 Down ?精炼石 Return Down Return ?请输入购买数量 2 ?花费100仙石 Down Return");
            client.Until(() => GlobalData.GetInstance.XianShi == 1900 && GlobalData.GetInstance.GetItemNum(3702) == 7);
        }
        finally
        {
            NetClient.Close();
            server.Stop();
        }
    }
}
