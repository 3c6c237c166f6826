/*
 * Two facts run the client through the battlefield and network fixtures and check what it speaks:
 * a skill interval in whole seconds, and the role walking and chatting while the card room is
 * hidden. Each fixture is disposed in finally, so a failed assert still closes it.
 */
using System;
using System.Linq;
using Xunit;

// The role acts while the card room is hidden (CardKillCheat, order UIOrder.MainUI), and a spoken float says
// what Unity's runtime prints (7 significant digits).
public class RoleActsAndSpokenFloatsTests
{
    [Fact]
    public void BattlefieldSkillPromptSaysTheIntervalAsUnityPrintsIt()
    {
        var battlefield = new BattlefieldTests();
        try
        {
            battlefield.Battlefield();
            battlefield.OpenBattlefieldScreen();
            battlefield.client.Press("DownArrow", "DownArrow", "Return", "DownArrow", "Return"); // 五雷正法: level 2 every 6000 ms
            // The 6000 ms interval is spoken as 6 seconds, with no decimal part.
            Assert.Contains("，使用间隔6秒，", battlefield.client.Heard().Last());
        }
        finally { battlefield.Dispose(); }
    }

    [Fact]
    public void InTheHiddenCardRoomTheRoleWalksAndChatsAndEscapeReturnsToTheRoom()
    {
        var start = new NetworkTests();
        try
        {
            var client = start.client;
            start.LogIn();
            client.Press("Return");
            client.WaitFor("角色列表");
            client.Press("Return", "Return");
            client.WaitFor("导航按钮");
            client.Press("Alt+R", "DownArrow", "DownArrow", "DownArrow", "DownArrow", "Return", "Return", "DownArrow", "DownArrow", "Return");
            client.Hears("房主甲");
            client.Press("Return");
            client.Hears("该你操作");

            // B speaks the role's position, and the line kept here is compared after the walk.
            client.Press("Ctrl+Backspace", "B");
            string before = client.Heard().Last();
            client.Press("Hold+W");
            client.Frames(60);
            client.Press("Release+W", "B");
            // Holding W for 60 frames must change the spoken position, which shows the role moved
            // while the room was hidden.
            Assert.NotEqual(before, client.Heard().Last());
            client.Press("F1", "你好");
            client.Hears("附近李逍遥说，你好");

            client.Press("Escape");
            // Escape removes the hidden layer and makes the room the active UI again.
            Assert.Null(GlobalBehaviour.GetInstance.GetUILayer<CardKillCheat>());
            Assert.Same(GlobalBehaviour.GetInstance.GetUILayer<CardKillRoom>(), UIBase.activeUI);
        }
        finally { start.Dispose(); }
    }
}
