using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using Xunit;

// Started by the launcher, with the account name and the encrypted password as the program's two arguments.
// Aip reads them from Environment.GetCommandLineArgs(), which only a process of its own carries: the Player runs as one,
// on a copy of data/ found upwards from its working directory, against the server stand-in on example.json.
public class LauncherTests
{
    /// <summary>What the README's line makes of the password 123456.</summary>
    const string Encrypted = "aU4uwlzhaBl03F1OblJ/rIBGC1mG1J7GbH2uBQZLxigwhCfovpz8CJ0qq/4sYFj5flhU3nNfHQgoN3TZLt6sPPcXBBKJshOZ";

    [Fact]
    public void TheLaunchersArgumentsLogInWithThePasswordsMd5()
    {
        int port = Client.FreePort(), webPort = Client.FreePort();
        string dir = Path.Combine(Path.GetTempPath(), "dreamland-test-" + Guid.NewGuid().ToString("N"));
        Client.CopyData(Path.Combine(dir, "data"), port, webPort);
        var server = GameServer.Start(File.ReadAllText(Path.Combine(Client.RepoRoot(), "stubs/GameServer/example.json")), port);
        // The web site's requests carry the MD5 as pwd: the first that has one is kept.
        var site = new HttpListener();
        site.Prefixes.Add("http://127.0.0.1:" + webPort + "/");
        site.Start();
        string pwd = null;
        new Thread(() =>
        {
            try
            {
                while (pwd == null)
                {
                    var context = site.GetContext();
                    var form = new StreamReader(context.Request.InputStream).ReadToEnd().Split('&');
                    pwd = form.Where(f => f.StartsWith("pwd=")).Select(f => f.Substring(4)).FirstOrDefault();
                    context.Response.Close();
                }
            }
            catch (HttpListenerException) { } // stopped
        }) { IsBackground = true }.Start();

        var start = new ProcessStartInfo("dotnet") { WorkingDirectory = dir, RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
        foreach (var arg in new[] { typeof(Program).Assembly.Location, "tester", Encrypted }) start.ArgumentList.Add(arg);
        start.Environment["XDG_DATA_HOME"] = dir; // the PlayerPrefs (the user's application data) in the test's folder
        var said = new List<string>();
        using var player = Process.Start(start);
        player.OutputDataReceived += (_, e) => { lock (said) if (e.Data != null) said.Add(e.Data); };
        player.ErrorDataReceived += (_, e) => { };
        player.BeginOutputReadLine();
        player.BeginErrorReadLine();
        string[] Said() { lock (said) return said.ToArray(); }
        void Hears(string text)
        {
            for (int i = 0; i < 1500 && !Said().Any(l => l.Contains(text)); i++) Thread.Sleep(10);
            Assert.True(Said().Any(l => l.Contains(text)), "never heard \"" + text + "\"; heard:\n" + string.Join("\n", Said()));
        }
        void Keys(params string[] lines)
        {
            foreach (var line in lines) player.StandardInput.WriteLine(line);
            player.StandardInput.Flush();
        }
        try
        {
            Hears("账号输入框，tester");
            Keys("DownArrow", "DownArrow", "DownArrow", "Return"); // 登录, account and password as the launcher gave them
            Hears("1区，上次登录");
            Keys("Return");
            Hears("角色列表，共2个角色");
            Keys("Return", "Return");
            Hears("导航按钮");
            Keys("Alt+M"); // 设置, ×12 安全中心, ×4 账号绑定与银行密码: its request to the site
            Keys(Enumerable.Repeat("DownArrow", 12).Append("Return").Concat(Enumerable.Repeat("DownArrow", 4)).Append("Return").ToArray());
            for (int i = 0; i < 1500 && pwd == null; i++) Thread.Sleep(10);
            Assert.Equal(Aip.GetPwdMd5("123456"), pwd); // the same as typing 123456
        }
        finally
        {
            player.Kill();
            server.Stop();
            site.Stop();
        }
    }
}
