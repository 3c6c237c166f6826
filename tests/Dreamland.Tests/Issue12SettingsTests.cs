using System;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using Xunit;
using Xunit.Abstractions;

public class Issue12SettingsTests : IDisposable
{
    const int Port = 10612, WebPort = 10682;
    readonly TcpListener server, web;
    readonly Client client;
    readonly ITestOutputHelper output;

    public Issue12SettingsTests(ITestOutputHelper output)
    {
        this.output = output;
        server = GameServer.Start(@"{ ""rules"": [] }", Port);
        web = WebServer.Start(WebPort, Path.Combine(Path.GetTempPath(), "dreamland-web-" + Guid.NewGuid().ToString("N")), Path.Combine(Client.RepoRoot(), "stubs/WebServer/notices"));
        client = new Client(Port, WebPort);
        client.EnterWorld();
        NetClient.Connect("127.0.0.1", Port);
        for (int i = 0; i < 500 && !NetClient.IsConnected; i++) Thread.Sleep(2);
        GameServer.received.Clear();
        client.Heard();
    }

    public void Dispose() { server.Stop(); web.Stop(); }

    [Fact]
    public void Explore()
    {
        client.Press("Alt+M");
        for (int i = 0; i < 22; i++) client.Press("DownArrow");
        foreach (var l in client.Heard()) output.WriteLine(l);
    }
}
