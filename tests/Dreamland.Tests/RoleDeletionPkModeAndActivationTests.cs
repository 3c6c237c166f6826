using System;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using Xunit;

// The server scripts answer what the login, world and settings jobs send — from the program's start,
// against GameServer on stubs/GameServer/example.json and activation.json.
public class RoleDeletionPkModeAndActivationTests : IDisposable
{
    TcpListener server;
    Client client;

    /// <summary>The server stand-in on a script of stubs/GameServer, the client logged in up to the zone list.</summary>
    void LogIn(string script)
    {
        int port = Client.FreePort();
        server = GameServer.Start(File.ReadAllText(Path.Combine(Client.RepoRoot(), "stubs/GameServer", script)), port);
        // The received list outlives each test, so it is emptied after the server starts and
        // before the login, leaving only this test's messages for the check below.
        GameServer.received.Clear();
        client = new Client(port);
        client.Press("Return", "tester", "DownArrow", "Return", "123456", "DownArrow", "DownArrow", "Return");
        client.WaitFor("1区，上次登录");
        client.Press("Return");
    }

    public void Dispose()
    {
        // NetClient is static, so it is closed after each test and the next test's connection
        // starts fresh.
        NetClient.Close();
        server?.Stop();
    }

    [Fact]
    public void DeletingARoleWantsTheNumberPasswordThenListsItWithItsDeleteTime()
    {
        LogIn("example.json");
        client.WaitFor("角色列表，共2个角色");
        client.Press("Return", "DownArrow", "Return", "Return", "1111");     // 李逍遥 → 删除角色 → confirm → a wrong number password
        client.Hears("删除角色失败，错误码1");

        // Return Return opens 删除角色 and confirms it again, this time with the right number
        // password.
        client.Press("Return", "Return", "8888");
        client.Hears("李逍遥，神霄，60级，梦境城，将于");
        Assert.Contains(client.Spoken(), l => l.StartsWith("李逍遥") && l.EndsWith("删除"));
    }

    [Fact]
    public void CtrlJTakesThePkModeRoundAsTheServerSetsIt()
    {
        LogIn("example.json");
        client.WaitFor("角色列表，共2个角色");
        client.Press("Return", "Return");
        client.WaitFor("导航按钮");
        foreach (var mode in new[] { "善恶", "帮派", "自由", "和平" })
        {
            client.Press("Ctrl+J");
            client.Hears("已切换为" + mode + "模式");
        }
    }

    [Fact]
    public void AnAccountNotActivatedAsksForACodeAndEveryCodeIsRefused()
    {
        LogIn("activation.json");
        client.WaitFor("账号未激活，请输入激活码");
        client.Press("12345");
        client.Hears("激活码错误，请重新输入");
        // The code is still sent although it is refused. The server logged this command and
        // parameter pair.
        Assert.Contains(((byte)24, (byte)11), GameServer.received);
        Assert.DoesNotContain(client.Spoken(), l => l.StartsWith("角色列表"));
        // A refused code leaves the player on the login screen.
        Assert.NotNull(GlobalBehaviour.GetInstance.GetUILayer<LoginLayer>());
    }
}
