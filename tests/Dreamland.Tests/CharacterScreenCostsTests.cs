using System;
using System.Net.Sockets;
using Xunit;

// On character.json: from the login screen through the server stand-in, a character screen's success takes what
// its prompt named, the hole and the divination line asked are answered, and 任脉's doors answer each its own kind.
public class CharacterScreenCostsTests : IDisposable
{
    readonly TcpListener server;
    readonly Client client;

    public CharacterScreenCostsTests()
    {
        client = Client.OnScript("character.json", out server);
        client.LogInToWorld();
        client.Until(() => RoleController.GetInstance?.enabled == true, 600); // LOADMAPOK: the menus of the player's level
    }

    public void Dispose()
    {
        NetClient.Close();
        server.Stop();
    }

    [Theory]
    [InlineData("Alt+J Return Down Return Return ?技能升级成功 Escape Escape Alt+Period ?根骨 : 400 Escape Alt+B Down Return Down", "精炼石，0个")]
    [InlineData("Alt+V Return Down*8 Return Return ?战灵升星成功 Return", "战灵升星需要45个精魄，你目前拥有65个")]
    [InlineData("Down*4 Return Down*6 Return Down*2 Return Return ?升级成功 Return", "升级子鼠需要5个生肖石，你拥有0个")]
    [InlineData("Alt+E Return Down*4 Return Return ?开孔成功 Down Return ?开启第2个孔需要20个未绑定的打孔钻，你拥有20 Return", "孔2未镶嵌")]
    [InlineData("Down*4 Return Down*4 Return Return Return ?占卜成功 Down Return ?将中爻逆转为阳需要2个卦气，你拥有2个 Return ?逆转成功 Up Down", "中爻阳")]
    public void ASuccessTakesWhatItCosts(string keys, string changed)
    {
        client.Keys(keys);
        client.Hears(changed);
    }

    [Fact]
    public void MeridianDoorsAnswerTheirKindsAndTheLiveOnesBreakThrough()
    {
        client.Keys("Alt+Slash ?任脉3级 Return Down ?你拥有5个 Return ?生门 Down ?你拥有4个 Return ?死门 Down Return ?生门 Up*3 ?共3个生门，找到3个生门则冲击成功 Escape");
        client.Hears("任脉4级");
    }
}
