using System;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using Xunit;

// Chat from the world: typed messages on the channels, the chat lists, quick messages, links, and voice messages
// through the GME stand-in. The in-process server echoes every chat message back, as the game server relays it to
// the channel, so what the client hears back is what it sent.
public class ChatTests : IDisposable
{
    /// <summary>
    /// A fixed port, unlike OnScript's free one; tests in this assembly never run in parallel, so
    /// one listener holds it at a time.
    /// </summary>
    const int Port = 10613;
    /// <summary>
    /// A [14, 1] message, a chat sent, is answered with a channel chat; [14, 7] is what opening a
    /// link sends, and its answer carries the appended fields.
    /// </summary>
    const string Script = @"{ ""rules"": [
        { ""when"": [14, 1], ""send"": [ { ""class"": ""ChatClientCmd.stChannelChatClientCmd"", ""body"": [ [""req"", 10, 431] ] } ] },
        { ""when"": [14, 7], ""send"": [ { ""class"": ""ChatClientCmd.stRetChatDataInfoClientCmd"",
            ""append"": [ [""u32"", 9], [""u8"", 12], [""u32"", 0], [""u8"", 6], [""u32"", 100], [""u32"", 200], [""u32"", 300], [""u32"", 0], [""u32"", 400], [""u32"", 0] ] } ] } ] }";

    readonly TcpListener server;
    readonly Client client;

    public ChatTests()
    {
        server = GameServer.Start(Script, Port);
        client = new Client(Port);
        client.EnterWorld();
        // The connection opens only after EnterWorld has delivered the world messages directly.
        NetClient.Connect("127.0.0.1", Port);
        // Waits at most 500 × 2 ms, about one second; if the connection never comes up, the loop
        // ends without failing.
        for (int i = 0; i < 500 && !NetClient.IsConnected; i++) Thread.Sleep(2);
        // Clears what setup sent and said, so Sent() and Heard() count only from the test's first
        // step.
        GameServer.received.Clear();
        client.Heard();
    }

    public void Dispose() => server.Stop();

    static ChatClientCmd.stChannelChatClientCmd Chat(byte type, string from, string text, byte link = 0) =>
        new ChatClientCmd.stChannelChatClientCmd { dwType = type, dwFromID = 9, pstrName = from, pstrChat = text, linkType = link };

    int Sent(byte cmd, byte param) => GameServer.received.Count(r => r.cmd == cmd && r.param == param);

    [Fact]
    public void TypedMessagesGoOutOnTheMapAndWorldChannelsAndComeBackSpokenAndBrowsable()
    {
        client.Press("F1");
        Assert.Contains("附近频道,请输入", client.Heard());
        client.Press("hello map");
        var echo = client.WaitFor("说，hello map");
        Assert.StartsWith("附近", echo);
        // The echo must be the only new line.
        Assert.Equal(new[] { echo }, client.Heard());          // the Return that sent it does nothing else

        client.Press("F4", "hello world");
        // The world echo must be stored under key 11 before the lists are browsed, or PageUp finds
        // nothing.
        client.Until(() => GlobalData.GetInstance.allChatDic.ContainsKey(11), 500);
        client.Press("End", "End", "End");                    // the chat lists after the map's: team, gang, world
        Assert.Contains("世界聊天记录列表", client.Heard());
        client.Press("PageUp");                                // world messages are not read out by default: browse them
        Assert.Contains(client.Heard(), l => l.StartsWith("世界") && l.EndsWith("说，hello world"));
        // Two sends: one on the map channel, one on the world channel.
        Assert.Equal(2, Sent(14, 1));

        client.Deliver(Chat(2, "小刚", "你好"));
        Assert.Contains("附近小刚说，你好", client.Heard());
    }

    [Fact]
    public void AChineseMessageLongerThanItsFieldGoesOutCut()
    {
        client.Press("F1", new string('龙', 130));           // 390 bytes of UTF-8 for a field of 384
        // 128 characters are 384 bytes, the whole field; the cut keeps whole characters, so the
        // 129th and 130th are dropped.
        client.WaitFor("说，" + new string('龙', 128));
        Assert.Equal(1, Sent(14, 1));
    }

    [Fact]
    public void TeamChatWithoutATeamIsRefusedAndAQuickMessageGoesOutOnItsKey()
    {
        client.Press("F2");
        Assert.Contains("你没有队伍，不能使用队伍聊天", client.Heard());
        Assert.False(GlobalBehaviour.GetInstance.inputInstance.gameObject.activeSelf);

        GamePrefs.SetQuikSend(0, "大家好");                    // what the settings screen stores in [Function] QuickSend0
        client.Frames(60);                                     // one quick message a second
        client.Press("Shift+Alpha1");
        Assert.StartsWith("队伍", client.WaitFor("说，大家好")); // quick messages go to the team channel, "@…" to the gang's
        Assert.Equal(1, Sent(14, 1));
    }

    [Fact]
    public void ChatListsKeepTheNewestMessagesAndPrivateChatsPerPerson()
    {
        for (int i = 1; i <= 51; i++) client.Deliver(Chat(2, "小刚", "m" + i));
        client.Press("Ctrl+PageUp");                           // the oldest kept: 50 of them
        Assert.Contains("附近小刚说，m2", client.Heard());
        client.Press("Ctrl+PageDown");
        Assert.Contains("附近小刚说，m51", client.Heard());

        client.Deliver(Chat(4, "小红", "在吗"));
        client.Deliver(Chat(4, "小明", "你好"));
        Assert.Contains("好友小明说，你好", client.Heard());
        client.Press("Delete", "End");                         // private chats: one entry per person, in order
        Assert.Equal("私聊", client.Heard()[0]);
        Assert.StartsWith("聊天对象小红", client.Spoken().Last());
        client.Press("End");
        Assert.StartsWith("聊天对象小明", client.Heard().Last());
        client.Press("F5", "稍等");
        Assert.Contains("你对小明说：稍等", client.Heard());
        client.Press("Ctrl+PageDown");
        Assert.Contains("你说：稍等", client.Heard());
        client.Press("PageUp");
        Assert.Contains("好友小明说，你好", client.Heard());
        // Receiving and replying left one entry for 小明, not one per message.
        Assert.Equal(1, GlobalData.GetInstance.privateChatList.Count(x => x.names == "小明"));
    }

    [Fact]
    public void LinksAreSharedIntoAMessageAndOpenedFromTheList()
    {
        client.Press("Alt+B");
        for (int i = 0; i < 12; i++) client.Press("DownArrow");
        Assert.Contains("分享货币资产信息", client.Heard());
        client.Press("Return", "Escape");
        client.Press("F1", "看[货币明细]");
        Assert.StartsWith("附近", client.WaitFor("说，[链接]看[货币明细]"));

        client.Deliver(Chat(2, "小刚", "[货币明细]", (byte)ChatClientCmd.eChatLinkType.MONEY));
        client.Press("Ctrl+PageDown", "Return");
        client.WaitFor("仙石100");
        Assert.Equal(1, Sent(14, 7));
    }

    [Fact]
    public void AHeldFKeyRecordsAVoiceMessageAndSendsItThroughGme()
    {
        client.Press("Hold+F1");
        // 40 frames of 1/60 s, about 0.67 s, are refused as too short.
        client.Frames(40);
        client.Press("Release+F1");
        Assert.Contains("录音时间过短", client.Heard());

        client.Press("Hold+F1");
        // 100 frames, about 1.67 s, are long enough to be sent.
        client.Frames(100);
        client.Press("Release+F1");
        client.WaitFor("附近语音");                             // the server relays it; the file comes back from the stand-in's store and plays
        Assert.Equal(1, Sent(14, 1));
        client.Frames(10);
        client.Press("Ctrl+PageDown");
        Assert.Contains(client.Heard(), l => l.StartsWith("附近") && l.EndsWith("发送了一条语音消息，已播放"));
    }
}
