using System;
using System.Net.Sockets;
using Xunit;

// From the login screen: on a world script the artifacts come with the role (我的家园 reads them), and on
// character.json 任脉's level 4 has its three live doors, and a door without 通脉丹 is refused.
public class ArtifactsAndMeridianDoorsTests : IDisposable
{
    TcpListener server;
    Client client;

    /// <summary>
    /// Dispose stops the listener that Enter creates, so every test must call Enter first;
    /// otherwise server is still null and Dispose throws NullReferenceException.
    /// </summary>
    void Enter(string script)
    {
        client = Client.OnScript(script, out server);
        client.LogInToWorld();
        client.Until(() => RoleController.GetInstance?.enabled == true, 600); // LOADMAPOK
    }

    public void Dispose()
    {
        // The client's connection is closed before its listener stops.
        NetClient.Close();
        server.Stop();
    }

    [Fact]
    public void MyHomeOutsideASafeZoneIsRefusedOnTheWorldScript()
    {
        Enter("world.json");
        client.Keys("Alt+D ?常用导航 Down*5 ?我的家园 Return ?非安全区不可进入家园");
    }

    [Fact]
    public void Level4sThreeLiveDoorsBreakThroughAndADoorWithoutAPillIsRefused()
    {
        Enter("character.json");
        client.Keys("Alt+Slash ?任脉3级 Return Down ?你拥有5个 Return ?生门 Down*2 Return ?生门 Up*2 ?你拥有3个 Return ?生门 Down Return ?生门 Down Return ?生门");
        client.Keys("Down ?你拥有0个 Return ?系统通脉丹不足 Escape ?任脉5级");
    }
}
