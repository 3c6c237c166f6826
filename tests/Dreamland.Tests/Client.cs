using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The client as the program joins it: the Player host's scene and keyboard, the engine's frame loop,
/// a copy of data/, and what the TTS stand-in speaks, read back from a file.
/// </summary>
public sealed class Client
{
    [DllImport("SapiInterface")]
    static extern void SapiStandInOutput(string path);

    /// <summary>
    /// Each RunFrame advances the game by this step, so 60 frames are one second of game time.
    /// </summary>
    const float Frame = 1f / 60f;
    public readonly string DataDir;
    readonly string speechFile;
    int heard;

    /// <summary>A new data folder (a copy of data/), or restartIn: the program started again on an earlier client's folder, with what it wrote there.</summary>
    public Client(int serverPort = 10004, int webPort = 10080, string restartIn = null)
    {
        // The network and the frame loop are static; a previous client's connection and schedule
        // must not reach this one.
        NetClient.Close();
        FrameLoop.Reset();
        DataDir = restartIn ?? Path.Combine(Path.GetTempPath(), "dreamland-test-" + Guid.NewGuid().ToString("N"));
        var ini = Path.Combine(DataDir, "setting.ini");
        // Only a new folder gets the copy; a restart keeps what the earlier run wrote there.
        if (restartIn == null) CopyData(DataDir, serverPort, webPort);
        Application.dataPath = DataDir;
        Application.persistentDataPath = Path.Combine(DataDir, "prefs");
        GlobalBehaviour.GameRootPath = DataDir + "/";
        FreshStatics(); // after the folder is set: the settings read when GamePrefs starts come from this client's setting.ini
        GamePrefs.iniPath = ini; // set once from GameRootPath when GamePrefs is first touched: this client's copy
        speechFile = Path.Combine(DataDir, "speech.txt");
        // Set before the scene exists, so the first thing the program says is already in the file.
        SapiStandInOutput(speechFile);
        Program.CreateScene();
        Frames(5);
    }

    /// <summary>
    /// Each client starts as a new process would: the client's static fields back to their initial values. A type's
    /// static initializer is run again directly (reflection would run it only once); types with a static constructor
    /// of their own keep their state, since that constructor runs when the program first needs the type.
    /// </summary>
    static unsafe void FreshStatics()
    {
        const System.Reflection.BindingFlags statics = System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly;
        foreach (var type in typeof(GlobalBehaviour).Assembly.GetTypes())
        {
            // Only types marked BeforeFieldInit, that is, types without a static constructor of
            // their own; open generic types are skipped.
            if (type.ContainsGenericParameters || (type.Attributes & System.Reflection.TypeAttributes.BeforeFieldInit) == 0) continue;
            // Constants and readonly fields keep the values they got first.
            var fields = type.GetFields(statics).Where(f => !f.IsLiteral && !f.IsInitOnly).ToList();
            if (fields.Count == 0) continue;
            foreach (var field in fields)
                field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
            if (type.TypeInitializer != null)
                ((delegate*<void>)type.TypeInitializer.MethodHandle.GetFunctionPointer())();
        }
    }

    public static string RepoRoot() => typeof(Client).Assembly.GetCustomAttributes(typeof(System.Reflection.AssemblyMetadataAttribute), false)
        .Cast<System.Reflection.AssemblyMetadataAttribute>().First(a => a.Key == "RepoRoot").Value;

    /// <summary>A copy of data/ in dataDir, its setting.ini pointing at the server stand-in's port and the web site's.</summary>
    public static void CopyData(string dataDir, int serverPort, int webPort)
    {
        CopyDir(Path.Combine(RepoRoot(), "data"), dataDir);
        var ini = Path.Combine(dataDir, "setting.ini");
        File.WriteAllText(ini, File.ReadAllText(ini).Replace("ServerPort=10004", "ServerPort=" + serverPort).Replace("127.0.0.1:10080/", "127.0.0.1:" + webPort + "/"));
    }

    static void CopyDir(string from, string to)
    {
        foreach (var file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
        {
            var target = Path.Combine(to, Path.GetRelativePath(from, file));
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            // File.Copy throws if the target exists, so the folder must be new.
            File.Copy(file, target);
        }
    }

    public void Frames(int count)
    {
        for (int i = 0; i < count; i++) Program.RunFrame(Frame);
    }

    /// <summary>Each line as the Player takes it from standard input: a key (with Alt+/Ctrl+/Shift+; Hold+/Release+ keep it down, lift it) or the text of an open input box.</summary>
    public void Press(params string[] lines)
    {
        foreach (var line in lines)
        {
            Program.Schedule(line);
            // Runs frames for as long as RunFrame returns true, and only then schedules the next
            // line.
            while (Program.RunFrame(Frame)) { }
        }
    }

    /// <summary>Keys separated by spaces ("Down*3" three times); "?text" waits until the client says the text, "~" lets a server answer arrive.</summary>
    public void Keys(string keys)
    {
        foreach (var key in keys.Split(' '))
        {
            if (key.StartsWith("?")) Hears(key.Substring(1), 500);
            else if (key == "~") for (int i = 0; i < 100; i++) { System.Threading.Thread.Sleep(5); Frames(1); }
            else if (key.Contains('*')) for (int i = int.Parse(key.Split('*')[1]); i > 0; i--) Press(key.Split('*')[0] + "Arrow");
            else Press(key is "Up" or "Down" ? key + "Arrow" : key);
        }
    }

    /// <summary>Runs frames until the client says something containing the text, or fails after a few seconds of frames.</summary>
    public string WaitFor(string text, int maxFrames = 600)
    {
        for (int i = 0; i < maxFrames; i++)
        {
            // Searches everything said since the start, not since the last Heard(), and does not
            // move Heard()'s mark, so an earlier line can satisfy it.
            var line = Spoken().FirstOrDefault(l => l.Contains(text));
            if (line != null) return line;
            Program.RunFrame(Frame);
            System.Threading.Thread.Sleep(1);
        }
        throw new Xunit.Sdk.XunitException("never heard \"" + text + "\"; heard:\n" + string.Join("\n", Spoken()));
    }

    /// <summary>Runs frames until the client says something containing the text, counting only what it said since the last Heard().</summary>
    public void Hears(string text, int maxFrames = 300)
    {
        var news = new List<string>();
        for (int i = 0; i < maxFrames; i++)
        {
            news.AddRange(Heard());
            if (news.Any(l => l.Contains(text))) return;
            Frames(1);
            System.Threading.Thread.Sleep(2);
        }
        throw new Xunit.Sdk.XunitException("never heard \"" + text + "\"; heard since:\n" + string.Join("\n", news) + "\n---- all:\n" + string.Join("\n", Spoken().Skip(16)));
    }

    /// <summary>From the login screen into the world with the first role of the server's list, as a player goes: account, password, 登录, the zone, 进入游戏.</summary>
    public void LogInToWorld()
    {
        Press("Return", "tester", "DownArrow", "Return", "pw", "DownArrow", "DownArrow", "Return");
        WaitFor("区，上次登录");
        Press("Return");
        WaitFor("角色列表");
        Press("Return", "Return");
        WaitFor("导航按钮");
    }

    /// <summary>Runs frames until the condition holds (a server answer has arrived), and fails if it never does.</summary>
    public void Until(Func<bool> condition, int maxFrames = 300)
    {
        // The condition is checked before each frame, so nothing runs if it already holds.
        for (int i = 0; i < maxFrames && !condition(); i++)
        {
            Frames(1);
            System.Threading.Thread.Sleep(2);
        }
        // Checked once more after the loop, so running out of frames fails the test.
        Xunit.Assert.True(condition());
    }

    /// <summary>V through the NPC list until the NPC is spoken, then Return: the player walks up and the dialogue opens; what was said since.</summary>
    public List<string> TalkTo(string npc, int maxFrames = 600)
    {
        // At most 10 presses; Heard() takes the lines it reads, so the NPC has to be spoken during
        // these presses.
        for (int i = 0; i < 10 && !Heard().Any(l => l.Contains(npc)); i++) Press("V");
        Press("Return");
        Until(() => GlobalBehaviour.GetInstance.GetUILayer<CallNpcLayer>() != null, maxFrames);
        Frames(5);
        return Heard();
    }

    /// <summary>The game-server stand-in on a free port, answering from stubs/GameServer/script, and a new client pointed at it.</summary>
    public static Client OnScript(string script, out System.Net.Sockets.TcpListener server)
    {
        int port = FreePort();
        server = GameServer.Start(File.ReadAllText(Path.Combine(RepoRoot(), "stubs/GameServer", script)), port);
        return new Client(port);
    }

    /// <summary>A port that is free on this machine, for a server stand-in.</summary>
    public static int FreePort()
    {
        var free = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
        free.Start();
        int port = ((System.Net.IPEndPoint)free.LocalEndpoint).Port;
        free.Stop();
        return port;
    }

    /// <summary>Everything spoken since the client started.</summary>
    public List<string> Spoken() => File.Exists(speechFile) ? File.ReadAllLines(speechFile).ToList() : new List<string>();

    /// <summary>What was spoken since the last call.</summary>
    public List<string> Heard()
    {
        var all = Spoken();
        var news = all.Skip(heard).ToList();
        // Moves the mark to the end, so the next call returns only later lines.
        heard = all.Count;
        return news;
    }

    /// <summary>
    /// Into the world as the server's messages carry a player there: the main user's data (RoleController.CreateRole
    /// opens MainLayer), the map, and LOADMAPOK (MainLayer builds its menus, the role is enabled).
    /// </summary>
    public void EnterWorld(ushort level = 60, ushort mapID = 10, string mapName = "梦境城", ushort zone = 1)
    {
        var main = new MapDataClientCmd.stMainUserMobileDataClientCmd();
        main.data.dwUserID = 1001; main.data.dwUserTempID = 1001; main.data.level = level;
        main.data.hp = main.data.maxhp = 1000; main.data.dwBodyID = 1;
        // Five ushort zeros follow what Pack() writes, because this class packs less than it
        // unpacks.
        Deliver(main, body => { for (int i = 0; i < 5; i++) CUtility.ushortToBytesList(0, body); });
        Deliver(new MapDataClientCmd.stMapScreenSizeDataClientCmd(), body =>
        {
            CUtility.stringToBytesList(mapName, body, 32);
            CUtility.ushortToBytesList(mapID, body);
            CUtility.floatToBytesList(100f, body); CUtility.floatToBytesList(0f, body); CUtility.floatToBytesList(100f, body);
            CUtility.uintToBytesList(0, body);
            CUtility.ushortToBytesList(0, body); CUtility.ushortToBytesList(0, body); CUtility.ushortToBytesList(zone, body); // quest, function, zone (0: on its own server, not cross-server)
            CUtility.uintToBytesList(0, body);
            body.Add(0);
        });
        // The map message is handled in these frames before LOADMAPOK arrives.
        Frames(5);
        Deliver(new MapDataClientCmd.stLoadMapOKDataUserCmd());
        Frames(5);
    }

    /// <summary>A server message, as the network pump hands it on: the class's own Pack(), then the rest of the body where the class packs less than it unpacks.</summary>
    public void Deliver(stNullClientCmd cmd, Action<List<byte>> body = null)
    {
        cmd.Pack();
        body?.Invoke(cmd.mData);
        var data = cmd.mData.ToArray();
        data[9] &= 0x7f; // a push from the server, not an answer to a request
        CEventMgr.GetInstance.HandleCommond(data);
        // Two frames give the handlers time to run and speak before the caller reads what was
        // said.
        Frames(2);
    }
}
