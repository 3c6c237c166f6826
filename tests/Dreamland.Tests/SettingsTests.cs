using System;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text.Json;
using System.Threading;
using UnityEngine;
using Xunit;

// The settings (Alt+M in the world) and the screens backed by the game's web site, with the game-server and
// web-site stand-ins in process: each screen opens where the code opens it, speaks, and its action works; then the
// rules they rest on (TTS bounds, the ID-card check and age rule of RealnameLayer, the safe password).
public class SettingsTests : IDisposable
{
    // The server answers the task memory's request with one finished branch task (2001: Story 20011).
    const string Script = @"{ ""rules"": [ { ""when"": [23, 11], ""send"": [ { ""class"": ""QuestClientCmd.stReqFinQuestSetClientCmd"",
        ""set"": { ""num"": 1 }, ""append"": [ [""u16"", 2001] ] } ] } ] }";
    readonly int port = Client.FreePort(), webPort = Client.FreePort();
    readonly string site = Path.Combine(Path.GetTempPath(), "dreamland-web-" + Guid.NewGuid().ToString("N"));
    readonly TcpListener server, web;
    Client client;

    public SettingsTests()
    {
        // What the site already holds: the account (user 0, as the world is entered here) registered with a mail, and a
        // wealth change the server recorded for role 1001.
        Directory.CreateDirectory(site);
        File.WriteAllText(Path.Combine(site, "web.json"), @"{ ""Accounts"": { ""0"": { ""Mail"": ""tester@mail.example"" } },
            ""MoneyLogs"": [ { ""UserId"": ""0"", ""RoleId"": ""1001"", ""MoneyType"": 1, ""Change"": -200, ""LogTime"": " + new DateTime(2026, 12, 1, 20, 30, 0).Ticks + " } ] }");
        server = GameServer.Start(Script, port);
        web = WebServer.Start(webPort, site, Path.Combine(Client.RepoRoot(), "stubs/WebServer/notices"));
        Start();
    }

    public void Dispose()
    {
        NetClient.Close();
        server.Stop();
        web.Stop();
    }

    /// <summary>The program started (again, on the same folder, when restartIn is given) and carried into the world.</summary>
    void Start(string restartIn = null)
    {
        client = new Client(port, webPort, restartIn);
        client.EnterWorld(zone: 0); // on the player's own server: gang creation and a player's details are refused cross-server
        GlobalBehaviour.GetInstance.account = "tester"; // as the login screen leaves it (the world is entered here by the server's messages alone)
        NetClient.Connect("127.0.0.1", port);
        for (int i = 0; i < 500 && !NetClient.IsConnected; i++) Thread.Sleep(2);
        // The guest book's first count, asked on entering, has come back (nothing unanswered: it pauses): the feedback
        // screen sends one request at a time and drops a click made while another is out.
        for (int i = 0; i < 1000 && AdviseLayer.getNewCountState != AdviseLayer.eGetNewCount.Pause; i++) { client.Frames(1); Thread.Sleep(2); }
        PlatformAdaptManage.GetInstance.SetPlaySpeed(0, PlatformAdaptManage.E_TTS_TYPE.ETT_COMMON); // the TTS engine's own start values
        PlatformAdaptManage.GetInstance.SetPlayVolume(100, PlatformAdaptManage.E_TTS_TYPE.ETT_COMMON);
        PlatformAdaptManage.GetInstance.SetPlayPitch(0, PlatformAdaptManage.E_TTS_TYPE.ETT_COMMON);
        GameServer.received.Clear();
        GameServer.receivedMessages.Clear();
        client.Heard();
    }

    /// <summary>What the server says on entering about the safe password: bit 4 set, bit 8 risk-operation protection removed.</summary>
    void Platform(uint platform) => client.Deliver(new MapDataClientCmd.stUserPlatformDataClientCmd(), body =>
    {
        body.Add(0);
        CUtility.uintToBytesList(platform, body);
        CUtility.uintToBytesList(0, body);
    });

    /// <summary>The messages of this class the client sent, whole, waiting a little for them to arrive.</summary>
    byte[][] Sent(stNullClientCmd cmd, int count = 1)
    {
        for (int i = 0; i < 300 && Messages(cmd).Length < count; i++) { client.Frames(1); Thread.Sleep(2); }
        return Messages(cmd);
    }

    static byte[][] Messages(stNullClientCmd cmd) => GameServer.receivedMessages.Where(m => m[0] == cmd.gsCmd && m[5] == cmd.gsParam).ToArray();

    /// <summary>What the web site stand-in keeps.</summary>
    JsonElement Site() => JsonDocument.Parse(File.ReadAllText(Path.Combine(site, "web.json"))).RootElement;

    string Account(string field) => Site().GetProperty("Accounts").GetProperty("0").TryGetProperty(field, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : null;

    // ---------- each screen from the settings ----------

    [Theory]
    [InlineData("Alt+M Down*5 Return Return Down*3 Return Up Down", "增大TTS语速，当前5")]
    [InlineData("Alt+M Down*4 Return Down*3 Return Down Return", "语音音量6")]
    [InlineData("Alt+M Down*6 Return Down Return", "上下方向键选择菜单")]
    [InlineData("Alt+M Down*7 Return ?欢迎来到迷梦。 Down*3 Return ?2026年12月更新 Return", "新增迷梦文集，可在设置中阅读。")]
    [InlineData("Alt+M Down*8 Return Down Return 有个建议 Down Return ?反馈内容已提交 Up*2 Return", "有个建议 创建时间：")]
    [InlineData("Alt+M Down*9 Return ~ Down Return Return", "渔夫的请求")]
    [InlineData("Alt+M Down*10 Return ?迷梦缘起 Return", "很久以前，迷梦大陆只存在于说书人的口中。")]
    [InlineData("Alt+M Down*11 Return", "2026年12月01日20时30分，仙币减少200")]
    public void ScreenOpensFromTheSettingsSpeaksAndDoesItsWork(string keys, string heard)
    {
        Platform(4 | 8);
        client.Keys(keys);
        client.Hears(heard, 500);
    }

    [Fact]
    public void ASettingChangedIsStillThereAfterARestart()
    {
        client.Keys("Alt+M Down Return ?当前角度90 Return ?45度转向 Return");
        Assert.Equal("45", INIOperationClass.INIGetStringValue(GamePrefs.iniPath, "Function", "IsTurnAngle45", null));
        Start(client.DataDir);
        client.Keys("Alt+M Down Return");
        client.Hears("转向控制，当前角度45", 500);
    }

    // ---------- the screens opened elsewhere ----------

    [Theory]
    [InlineData("Alt+S End Return", 1, "http://www.callarix.com/recharge?OutTradeNo=")]
    [InlineData("Alt+R Down*4 Return Return End Up*2 Return", 3, "http://api.callarix.com/orders/Recharge/paypal/pay?outTradeNo=")]
    [InlineData("Down*5 Return Down Return Down*2 Return Down*2 Return ?仙石不足 Return", 2, null)]
    public void ARechargeOrderFromTheShopTheCardLobbyOrGangCreationStaysUnpaid(string open, int payMode, string opened)
    {
        Platform(4 | 8);
        lock (Application.openedUrls) Application.openedUrls.Clear();
        client.Keys(open + " ?充值仙石数量输入框，10 Down Return ?你确定要继续吗 Return ?请选择支付方式 Down*" + payMode + " Return");
        if (opened == null) client.Keys("?请输入云帆银行密码 888888 ?余额不足，订单未支付");
        else for (int i = 0; i < 300 && !Application.openedUrls.Any(u => u.StartsWith(opened)); i++) { client.Frames(1); Thread.Sleep(2); }
        var order = Site().GetProperty("Orders").EnumerateArray().Single();
        Assert.Equal(10, order.GetProperty("Diamonds").GetInt32());
        Assert.Equal("unpaid", order.GetProperty("Status").GetString());
        if (opened != null) Assert.Contains(Application.openedUrls, u => u.StartsWith(opened + order.GetProperty("OutTradeNo").GetString()));
    }

    [Fact]
    public void APlayersDetailReportsThePlayerToTheSite()
    {
        client.Deliver(new MapDataClientCmd.stDragonListClientCmd(), body => // the artifacts, as the server tells on entering: 9, none raised
        {
            CUtility.uintToBytesList(0, body); CUtility.uintToBytesList(0, body); body.Add(9); body.Add(0);
            for (byte i = 1; i <= 9; i++) { body.AddRange(new byte[] { i, 0, 0 }); CUtility.uintToBytesList(0, body); }
        });
        client.Deliver(new ItemClientCmd.stSelectReturnMainUserPropertyClientCmd(), body =>
        {
            CUtility.uintToBytesList(2001, body); CUtility.ushortToBytesList(300, body); body.Add(1);
            CUtility.uintToBytesList(2001, body); CUtility.uintToBytesList(2001, body); CUtility.stringToBytesList("林月如", body, 32);
            body.AddRange(new byte[] { 2, 58, 0 }); CUtility.uintToBytesList(900, body); CUtility.uintToBytesList(900, body);
            body.AddRange(new byte[] { 0, 0 }); CUtility.uintToBytesList(0, body); body.Add(0); CUtility.uintToBytesList(0, body);
            CUtility.ushortToBytesList(50, body); CUtility.ushortToBytesList(0, body); CUtility.ushortToBytesList(0, body); CUtility.ushortToBytesList(0, body);
            body.Add(0); CUtility.uintToBytesList(0, body); CUtility.ushortToBytesList(0, body); body.Add(0); body.AddRange(new byte[32]);
            CUtility.floatToBytesList(122, body); CUtility.floatToBytesList(10, body); CUtility.floatToBytesList(91, body); CUtility.ushortToBytesList(0, body);
        });
        client.Keys("?林月如，等级58 End Return ?举报对象名称：林月如 Down Return Down*3 Return Down*3 Return");
        client.Keys("?举报成功，感谢您的反馈");
        var report = Site().GetProperty("Reports").EnumerateArray().Single();
        Assert.Equal("林月如", report.GetProperty("targetname").GetString());
        Assert.Equal(3, report.GetProperty("reason").GetInt32());
    }

    [Fact]
    public void AccountBindingVerifiesByTheBoundMailAndBindsAPhone()
    {
        client.Keys("Alt+M Down*12 Return Down*4 Return ?绑定手机号：无，点击绑定 Return ?请选择验证方式 Down Return Return ?验证码发送成功");
        client.Keys("Down Return " + Account("OldCode") + " Down Return ?新的手机号输入框 Return 13800000000 Down Return ?验证码发送成功");
        client.Keys("Down Return " + Account("NewCode") + " Down Return ?操作成功");
        Assert.Equal("13800000000", Account("Phone"));
    }

    // ---------- the rules ----------

    [Theory]
    [InlineData(3, 100, 100)]   // speed up at the top stays
    [InlineData(3, 97, 100)]    // up by 5, to a multiple of 5, at most 100
    [InlineData(4, 0, 0)]       // speed down at 0 stays
    [InlineData(4, 3, 0)]
    [InlineData(1, 100, 100)]   // volume up at the top stays
    [InlineData(2, 20, 10)]     // volume down by 10
    [InlineData(2, 10, 10)]     // ... but never to 0
    [InlineData(5, 10, 10)]     // pitch within -10..10, by 1
    [InlineData(6, -10, -10)]
    [InlineData(5, 0, 1)]
    public void TtsSpeedVolumeAndPitchStayWithinTheirBounds(int item, int start, int after)
    {
        var common = PlatformAdaptManage.E_TTS_TYPE.ETT_COMMON;
        var manager = PlatformAdaptManage.GetInstance;
        if (item <= 2) manager.SetPlayVolume(start, common); else if (item <= 4) manager.SetPlaySpeed(start, common); else manager.SetPlayPitch(start, common);
        client.Keys("Alt+M Down*5 Return Return Down*" + item + " Return");
        Assert.Equal(after, item <= 2 ? manager.GetPlayVolume(common) : item <= 4 ? manager.GetPlaySpeed(common) : manager.GetPlayPitch(common));
    }

    [Theory]
    [InlineData("张三", "12345", "身份证号错误", 0)]                     // not an ID number
    [InlineData("张三", "110105199002301231", "身份证号错误", 0)]        // 30 February
    [InlineData("张三", "110105199001011233", "身份证号错误", 0)]        // wrong check digit
    [InlineData("张", "110105199001011232", "姓名错误", 0)]
    [InlineData("张三", "110105199001011232", "实名认证成功", 2)]        // an adult: may play on
    [InlineData("张三", "110105201001011232", "实名认证成功", 1)]        // a minor: told so, and may not
    public void RealnameChecksTheIdNumberBeforeTheSiteAndTheAgeAfter(string name, string idno, string heard, byte type)
    {
        Platform(4 | 8);
        client.Keys("Alt+M Down*12 Return Down*5 Return ?您尚未实名认证 Return Down Return " + name + " Down Return " + idno + " Down Return");
        client.Hears(heard, 500);
        Assert.Equal(type, GlobalBehaviour.GetInstance.realnameType);
        Assert.Equal(type == 0 ? null : idno, Account("Idno"));
    }

    [Theory]
    [InlineData("110105200812110000", "2026-12-10", 1)]   // 18 tomorrow
    [InlineData("110105200812100000", "2026-12-10", 2)]   // 18 today
    [InlineData("110105200811300000", "2026-12-10", 2)]
    [InlineData("110105200901010000", "2026-12-10", 1)]
    [InlineData("-", "2026-12-10", 0)]                    // removed
    public void RealnameAgeRuleCountsEighteenYearsToTheDay(string idno, string date, byte type)
    {
        Assert.Equal(type, RealnameLayer.CheckRealnameType(idno, 0, date));
    }

    [Theory]
    [InlineData("123", "123", "至少需要输入4位密码")]
    [InlineData("1234", "4321", "两次输入密码不一致")]
    [InlineData("1234", "1234", null)]
    public void SettingTheSafePasswordChecksLengthAndRepeat(string newPass, string repeat, string refused)
    {
        client.Keys("Alt+M Down*12 Return Down*2 ?设置安全密码 Return ?新密码输入框 Return " + newPass + " Down Return " + repeat + " Down Return");
        var sent = Sent(new MailAuctionClientCmd.stSetSafePassClientCmd());
        if (refused != null)
        {
            client.Hears(refused, 500);
            Assert.Empty(sent);
        }
        else Assert.Equal("1234", System.Text.Encoding.UTF8.GetString(sent.Single(), 10 + 17, 4)); // old (empty), new
    }

    [Fact]
    public void TheSafePasswordRemovesTheProtectionAndIsResetAfterWaitingOrCancelled()
    {
        Platform(4);
        client.Keys("Alt+M Down*12 Return ?解除风险操作保护 Down*2 ?修改安全密码 Up*2 Return ?你确定要继续吗 Return ?请输入安全密码 1234");
        Assert.Equal("1234", System.Text.Encoding.UTF8.GetString(Sent(new MailAuctionClientCmd.stOpenSafePassClientCmd()).Single(), 10, 4));

        Platform(4 | 8);
        client.Keys("Down Up ?启用风险操作保护 Down*3 Return ?请选择重置方式 Down Return ?等待期结束后 Return");
        Assert.Equal(1, Sent(new MailAuctionClientCmd.stResetSafePassClientCmd()).Single()[10]);

        client.Deliver(new MapDataClientCmd.stSetTiliDataClientCmd { dwTili = CGameTime.Instance.GetTimestamp() + 48 * 3600, type = (byte)MapDataClientCmd.eSetUserData.eSetUserData_safeTime });
        client.Keys("Up Down ?取消安全密码重置 Return ?你确定要取消重置吗 Return");
        Assert.Equal(2, Sent(new MailAuctionClientCmd.stResetSafePassClientCmd(), 2)[1][10]);
    }

    [Fact]
    public void ARememberedSafePasswordIsNotKeptAsTypedAndIsFilledInNextTime()
    {
        Platform(4);
        client.Keys("Alt+M Down*12 Return ?解除风险操作保护 Down ?记住安全密码 Return ?将会记住安全密码 Up Return ?你确定要继续吗 Return ?请输入安全密码 1234");
        Sent(new MailAuctionClientCmd.stOpenSafePassClientCmd());
        string kept = PlayerPrefs.GetString("Spwd" + GlobalBehaviour.GetInstance.userID + GlobalBehaviour.GetInstance.globalSettings.Channel);
        Assert.NotEqual("", kept);
        Assert.NotEqual("1234", kept);

        client.Keys("Return ?你确定要继续吗 Return ?请输入安全密码");
        Input.QueueKeyDown(KeyCode.Return);   // the box offers the remembered one: Return alone sends it
        client.Frames(1);
        Input.QueueKeyUp(KeyCode.Return);
        Assert.Equal("1234", System.Text.Encoding.UTF8.GetString(Sent(new MailAuctionClientCmd.stOpenSafePassClientCmd(), 2)[1], 10, 4));
    }
}
