using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.Json.Nodes;
using System.Threading;
using Xunit;

// The network from the program's start: the login screen logs in over loopback to the server stand-in
// (stubs/GameServer/example.json), hears the role list and enters the world; a failed login; a request
// answered through GlobalBehaviour.RequestServerYieldReturn.
public class NetworkTests : IDisposable
{
    readonly TcpListener server;
    internal readonly Client client;

    public NetworkTests() : this(null) { }

    NetworkTests(Action<JsonNode> edit)
    {
        var script = JsonNode.Parse(File.ReadAllText(Path.Combine(Client.RepoRoot(), "stubs/GameServer/example.json")));
        edit?.Invoke(script);
        int port = Client.FreePort();
        server = GameServer.Start(script.ToJsonString(), port);
        GameServer.received.Clear();
        client = new Client(port);
    }

    public void Dispose()
    {
        NetClient.Close();
        server.Stop();
    }

    /// <summary>Account and password typed, Login: the zone list is spoken.</summary>
    internal void LogIn()
    {
        client.Press("Return", "tester", "DownArrow", "Return", "123456", "DownArrow", "DownArrow", "Return");
        client.WaitFor("1区，上次登录");
    }

    void WaitUntil(Func<bool> done)
    {
        for (int i = 0; i < 600 && !done(); i++)
        {
            client.Frames(1);
            Thread.Sleep(1);
        }
        Assert.True(done());
    }

    static void Rule(JsonNode script, int cmd, int param, JsonNode send)
    {
        var rules = script["rules"].AsArray();
        rules.Remove(rules.FirstOrDefault(r => (int)r["when"][0] == cmd && (int)r["when"][1] == param));
        rules.Add(new JsonObject { ["when"] = new JsonArray(cmd, param), ["send"] = new JsonArray(send) });
    }

    [Fact]
    public void LoginSpeaksTheRoleListAndEntersTheWorld()
    {
        LogIn();
        client.Press("Return");
        client.WaitFor("角色列表，共2个角色");
        Assert.Contains("李逍遥，神霄，60级，梦境城", client.Heard());

        client.Press("Return", "Return");
        client.WaitFor("导航按钮");
        client.Frames(5);
        Assert.NotNull(GlobalBehaviour.GetInstance.GetUILayer<MainLayer>());
        Assert.Null(GlobalBehaviour.GetInstance.GetUILayer<LoginLayer>());
        Assert.Equal(60, RoleController.GetInstance.level);
        Assert.Equal(1001u, GlobalData.GetInstance.RoleInfo.dwUserID);
        Assert.Equal("李逍遥", RoleController.GetInstance.name);
        Assert.Equal(new (byte, byte)[] { (1, 1), (1, 20), (1, 13), (1, 5), (24, 3), (3, 29) }, GameServer.received.ToArray());
    }

    public class WrongPassword : IDisposable
    {
        readonly NetworkTests t = new NetworkTests(script => Rule(script, 1, 13, new JsonObject
        {
            ["class"] = "LoginClientCmd.stServerReturnLoginFailedClientCmd",
            ["append"] = new JsonArray(new JsonArray("u8", 3), new JsonArray("u8", 0)),
        }));

        public void Dispose() => t.Dispose();

        [Fact]
        public void AFailedLoginIsSpokenTheLoginScreenStaysAndTheZoneCanBeTriedAgain()
        {
            t.LogIn();
            t.client.Press("Return");
            t.client.WaitFor("登录失败，错误码3");
            Assert.NotNull(GlobalBehaviour.GetInstance.GetUILayer<LoginLayer>());
            Assert.DoesNotContain(t.client.Spoken(), l => l.StartsWith("角色列表"));
            Assert.Null(NetAutoConnect.Instance.waitingLogin);

            t.client.Press("Return");
            t.WaitUntil(() => t.client.Spoken().Count(l => l == "登录失败，错误码3") == 2);
            Assert.Equal(2, GameServer.received.Count(r => r == (1, 13)));
        }
    }

    public class Request : IDisposable
    {
        static readonly byte Param = new MapDataClientCmd.stSetTiliDataClientCmd().gsParam;
        readonly NetworkTests t = new NetworkTests(script => Rule(script, 3, Param, new JsonObject
        {
            ["class"] = "MapDataClientCmd.stSetTiliDataClientCmd",
            ["set"] = new JsonObject { ["dwTili"] = 42, ["type"] = 115 },
            ["reply"] = true,
        }));

        public void Dispose() => t.Dispose();

        [Fact]
        public void TheAnswerCarryingTheRequestsTimestampResumesTheRequest()
        {
            t.LogIn();
            var recv = new MapDataClientCmd.stSetTiliDataClientCmd();
            bool resumed = false;
            IEnumerator Ask()
            {
                yield return GlobalBehaviour.RequestServerYieldReturn(new MapDataClientCmd.stSetTiliDataClientCmd { type = 115, dwTili = 7 }, recv);
                resumed = true;
            }
            GlobalBehaviour.GetInstance.RequestServer(Ask());
            t.WaitUntil(() => resumed);
            Assert.Equal(42u, recv.dwTili);
            Assert.Empty(GlobalBehaviour.GetInstance.cmdDict);
        }
    }
}
