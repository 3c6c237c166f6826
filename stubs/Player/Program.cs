// Stand-in for the Unity player (the host): the scene's objects, the frame loop, and the keyboard read from standard input.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// Starts the client the way Unity would start its scene:
///   dotnet run --project stubs/Player [-- DATA_DIR | -- ACCOUNT ENCRYPTED_PASSWORD]
/// DATA_DIR (default: the first data/ folder holding setting.ini found from the current directory upwards) becomes
/// Application.dataPath and GlobalBehaviour.GameRootPath; PlayerPrefs are kept under the user's application data.
/// Each line of standard input is one key press: a KeyCode name (DownArrow, Return, Escape, F1, B ...), optionally with
/// Alt+, Ctrl+ and Shift+ before it (Alt+B). Hold+ puts a key down and leaves it held, Release+ lifts it: Hold+F1 holds F1 until
/// the line Release+F1 arrives. While an input box is open, a line is the text typed into it and then
/// submitted with Return; the line "Escape" cancels it. End of input ends the program after a few more frames.
/// Standard output carries only what is spoken (written by the TTS stand-in); logs go to standard error.
/// </summary>
static class Program
{
    const float FrameSeconds = 1f / 60f;
    /// <summary>Frames left between two lines, so that the client answers one before the next arrives.</summary>
    const int GapFrames = 6;
    /// <summary>Frames run after the end of input.</summary>
    const int EndFrames = 60;

    static readonly ConcurrentQueue<string> lines = new ConcurrentQueue<string>();
    static volatile bool endOfInput;
    static readonly Queue<Action> frameActions = new Queue<Action>();

    static int Main(string[] args)
    {
        string dataDir = FindDataDir(args);
        if (dataDir == null)
        {
            Console.Error.WriteLine("No data folder with setting.ini found: give it as the argument.");
            return 1;
        }
        Application.dataPath = dataDir;
        // As Unity's, outside the game's folder: the user's application data.
        Application.persistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Dreamland");
        GlobalBehaviour.GameRootPath = dataDir + "/";

        CreateScene();

        var reader = new Thread(ReadInput) { IsBackground = true, Name = "stdin" };
        reader.Start();

        var clock = Stopwatch.StartNew();
        double last = 0;
        int endFrames = -1;
        while (!Application.isQuitting)
        {
            if (frameActions.Count == 0 && lines.TryDequeue(out string line))
            {
                Schedule(line.Trim());
            }
            double now = clock.Elapsed.TotalSeconds;
            RunFrame((float)(now - last));
            last = now;

            if (endOfInput && lines.IsEmpty && frameActions.Count == 0)
            {
                if (endFrames < 0) endFrames = EndFrames;
                else if (--endFrames <= 0) break;
            }

            double wait = FrameSeconds - (clock.Elapsed.TotalSeconds - now);
            if (wait > 0) Thread.Sleep(TimeSpan.FromSeconds(wait));
        }
        Console.Error.Flush();
        return 0;
    }

    /// <summary>One frame: the next scheduled key action, then the engine's step. True while key actions wait.</summary>
    internal static bool RunFrame(float deltaSeconds)
    {
        if (frameActions.Count > 0)
        {
            frameActions.Dequeue()();
        }
        FrameLoop.Step(deltaSeconds);
        return frameActions.Count > 0;
    }

    /// <summary>The argument if it is a folder, else data/ beside the current directory or one of its parents (started by the
    /// launcher, the arguments are the account name and the encrypted password, which Aip reads as Unity's player passes them on).</summary>
    static string FindDataDir(string[] args)
    {
        if (args.Length > 0 && Directory.Exists(args[0]))
        {
            return Path.GetFullPath(args[0]).TrimEnd('/');
        }
        for (var dir = new DirectoryInfo(Directory.GetCurrentDirectory()); dir != null; dir = dir.Parent)
        {
            string data = Path.Combine(dir.FullName, "data");
            if (File.Exists(Path.Combine(data, "setting.ini"))) return data;
        }
        return null;
    }

    /// <summary>The scene's objects, as the scene file would place them: the dispatcher, the audio manager with its inspector fields, the root.</summary>
    internal static void CreateScene()
    {
        new GameObject("CEventMgr").AddComponent<CEventMgr>();

        var audioObj = new GameObject("AudioManager");
        var audio = audioObj.AddComponent<AudioManager>();
        audio.audioMixer = new AudioMixer { name = "AudioMixer" };
        typeof(AudioManager).GetField("rectAudio", BindingFlags.Instance | BindingFlags.NonPublic)
            .SetValue(audio, audioObj.AddComponent<AudioSource>());

        new GameObject("GlobalBehaviour").AddComponent<GlobalBehaviour>();

        // The notice host that NoticeLayer and CollectLayer name is reached where [Normal] NoticeHost of setting.ini points (the web site stand-in).
        string noticeHost = INIOperationClass.INIGetStringValue(GamePrefs.iniPath, "Normal", "NoticeHost", "");
        WWW.MapUrl = url => noticeHost.Length > 0 && url.StartsWith(NoticeStorage) ? noticeHost + url.Substring(NoticeStorage.Length) : url;
    }

    const string NoticeStorage = "https://notice-storage.example/";

    static void ReadInput()
    {
        string line;
        while ((line = Console.In.ReadLine()) != null)
        {
            lines.Enqueue(line);
        }
        endOfInput = true;
    }

    static bool InputBoxOpen
    {
        get
        {
            var gb = GlobalBehaviour.GetInstance;
            return gb != null && gb.inputInstance != null && gb.inputInstance.gameObject.activeSelf;
        }
    }

    /// <summary>Turns one line into actions, one per frame: modifiers down, key down, then the ups, then a few idle frames.</summary>
    internal static void Schedule(string line)
    {
        if (InputBoxOpen && line != "Escape")
        {
            frameActions.Enqueue(() => { GlobalBehaviour.GetInstance.TypeInput(line); Input.QueueKeyDown(KeyCode.Return); });
            frameActions.Enqueue(() => Input.QueueKeyUp(KeyCode.Return));
        }
        else
        {
            if (line.Length == 0) return;
            var modifiers = new List<KeyCode>();
            string[] parts = line.Split('+');
            KeyCode key;
            bool hold = false, release = false;
            for (int i = 0; i < parts.Length - 1; i++)
            {
                switch (parts[i].Trim().ToLowerInvariant())
                {
                    case "hold": hold = true; break;
                    case "release": release = true; break;
                    case "alt": modifiers.Add(KeyCode.LeftAlt); break;
                    case "ctrl": modifiers.Add(KeyCode.LeftControl); break;
                    case "shift": modifiers.Add(KeyCode.LeftShift); break;
                    default: Console.Error.WriteLine("[Player] unknown modifier: " + parts[i]); return;
                }
            }
            string name = parts[parts.Length - 1].Trim();
            if (name.Length == 0 || char.IsDigit(name[0]) || !Enum.TryParse(name, true, out key) || !Enum.IsDefined(typeof(KeyCode), key))
            {
                Console.Error.WriteLine("[Player] unknown key: " + line);
                return;
            }
            if (modifiers.Count > 0 && !release)
            {
                frameActions.Enqueue(() => { foreach (var m in modifiers) Input.QueueKeyDown(m); });
            }
            if (!release)
            {
                frameActions.Enqueue(() => Input.QueueKeyDown(key));
            }
            if (!hold)
            {
                frameActions.Enqueue(() => { Input.QueueKeyUp(key); foreach (var m in modifiers) Input.QueueKeyUp(m); });
            }
        }
        for (int i = 0; i < GapFrames; i++)
        {
            frameActions.Enqueue(() => { });
        }
    }
}
