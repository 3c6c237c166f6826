using System;
using System.Net.Sockets;
using Xunit;

// On character.json: from the login screen through the server stand-in, the character's screens speak what the
// server's answers changed, and the costs the code reckons from what the server sent.
public class CharacterTests : IDisposable
{
    readonly TcpListener server;
    readonly Client client;

    public CharacterTests()
    {
        client = Client.OnScript("character.json", out server);
        client.LogInToWorld();
        // the map loaded (LOADMAPOK): the main menu shows the screens of the player's level, the role moves
        client.Until(() => RoleController.GetInstance?.enabled == true, 600);
    }

    public void Dispose()
    {
        // NetClient is static and outlives this instance, so its connection is closed before the
        // listener stops.
        NetClient.Close();
        server.Stop();
    }

    /// <summary>
    /// A "?text" key waits for the server's success answer before the next keys run, so the last
    /// keys read the value that answer changed.
    /// </summary>
    [Theory]
    [InlineData("Alt+Period DownArrow Return Return ?穴位升级成功 Return Return ?穴位升级成功 UpArrow", "根骨 : 250")] // 500 - 100 - 150
    [InlineData("Alt+J Return DownArrow Return Return ?技能升级成功 DownArrow", "雷霆击，2级")]
    [InlineData("Alt+V Return DownArrow DownArrow DownArrow DownArrow DownArrow DownArrow DownArrow DownArrow Return Return ?战灵升星成功 UpArrow UpArrow UpArrow UpArrow UpArrow UpArrow", "战灵星级4")]
    [InlineData("Alt+Z Return DownArrow Return DownArrow DownArrow Return Return ?进化成功 Escape", "仙鹤，休息中，移动速度18")]
    [InlineData("DownArrow DownArrow DownArrow DownArrow Return DownArrow DownArrow DownArrow DownArrow DownArrow DownArrow Return DownArrow DownArrow Return Return ?升级成功 UpArrow DownArrow", "子鼠，4级")]
    public void AnUpgradeIsSpokenWithTheChangedValue(string keys, string changed)
    {
        client.Keys(keys);
        client.Hears(changed);
    }

    [Theory]
    [InlineData("Alt+D DownArrow RightArrow End DownArrow Return ?需要50仙石 DownArrow Return", "仙石不足")]
    [InlineData("Alt+B DownArrow DownArrow DownArrow DownArrow DownArrow DownArrow DownArrow DownArrow DownArrow DownArrow DownArrow DownArrow DownArrow DownArrow Return", "扩充5格背包需要1个包袱")]
    public void AnUnlockCostsWhatTheCodeCountsFromTheServersData(string keys, string answer)
    {
        client.Keys(keys);
        client.Hears(answer);
    }
}
