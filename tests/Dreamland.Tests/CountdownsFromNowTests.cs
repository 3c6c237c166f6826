using System;
using System.Linq;
using System.Net.Sockets;
using Xunit;

// From the program's start on stubs/GameServer/example.json: the times the client counts down from its own
// clock (the home's weather, the safe password's reset) run from now. (The hero count: CardLobbyTests.)
public class CountdownsFromNowTests : IDisposable
{
    readonly TcpListener server;
    readonly Client client;

    public CountdownsFromNowTests()
    {
        client = Client.OnScript("example.json", out server);
        client.LogInToWorld();
    }

    public void Dispose()
    {
        NetClient.Close();
        server.Stop();
    }

    [Fact]
    public void TheHomeWeatherAndTheSafePasswordResetRunFromNow()
    {
        client.TalkTo("住宅介绍人");
        client.Press("DownArrow", "DownArrow", "DownArrow");
        Assert.Matches("^定制天气，当前天气小雨，剩余时间(1天|23小时59分钟)", client.Heard().Last()); // a day on

        client.Keys("Escape Escape Alt+M Down*12 Return ?启用风险操作保护 Down*3 Return ?请选择重置方式 Down Return ?等待期结束后 Return ?安全密码重置已申请 Return");
        Assert.Matches("将在(2天(\\d+秒)?|1天23小时59分钟\\d+秒)后完成重置", client.WaitFor("你正在申请安全密码重置")); // 48 hours on
    }
}
