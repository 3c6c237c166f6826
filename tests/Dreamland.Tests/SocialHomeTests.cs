using System;
using System.Linq;
using System.Net.Sockets;
using Xunit;

// The social and home screens' requests, answered by the server scripts (stubs/GameServer/social.json,
// npcs.json) from the login screen on, and what the client's own handlers then say.
public class SocialHomeTests : IDisposable
{
    TcpListener server;
    Client client;

    public void Dispose()
    {
        NetClient.Close();
        server?.Stop();
    }

    /// <summary>The server stand-in on the script, and the client from the login screen into the world with the script's first role.</summary>
    void EnterWorld(string script, Func<bool> entered)
    {
        client = Client.OnScript(script, out server);
        client.LogInToWorld();
        client.Until(entered);
        // Heard drains what was spoken while entering, so later checks see only the test's own
        // lines.
        client.Heard();
    }

    /// <summary>DownArrow until the focused menu says the text.</summary>
    void DownTo(string text)
    {
        // Each press drains the spoken lines and stops at the first one that contains the text,
        // leaving focus on that item. An item fifth in the menu returns after five presses, and no
        // match within 20 presses fails the test.
        for (int i = 0; i < 20; i++)
        {
            client.Press("DownArrow");
            if (client.Heard().Any(l => l.Contains(text))) return;
        }
        throw new Xunit.Sdk.XunitException("no menu \"" + text + "\"");
    }

    [Fact]
    public void TheGrowthFundSpeaksWhatTheServerSentOnEnteringTheWorld()
    {
        EnterWorld("social.json", () => GlobalData.GetInstance.GetPersonValue("activeQuest") == 30);
        client.Press("Alt+A");
        DownTo("成长基金");
        client.Press("Return");
        client.Hears("购买成长基金");
        client.Press("Return");
        client.Hears("本次购买需要花费1000仙石");
    }

    [Fact]
    public void TheCalendarListsTheLeisureTasksAndTheServerGivesTheOneTaken()
    {
        EnterWorld("social.json", () => GlobalData.GetInstance.GetPersonValue("activeQuest") == 30);
        client.Press("Alt+R");
        DownTo("休闲活动");
        client.Press("Return");
        DownTo("休闲任务");
        client.Press("Return");
        client.Hears("驿站的失物，作者：赵灵儿");
        client.Press("DownArrow");
        client.Hears("守卫的问候，作者：林月如");
        client.Press("Return");
        // Only the task chosen is given, so 9402 arrives and 9401 stays absent.
        client.Until(() => GlobalData.GetInstance.FindTask(9402) != null);
        Assert.Null(GlobalData.GetInstance.FindTask(9401));
    }

    [Fact]
    public void TakingAnItemOutOfTheHomeCabinetPutsItInTheBag()
    {
        EnterWorld("npcs.json", () => NpcController.npcDict.ContainsKey(6001) && GlobalData.GetInstance.HomePackDict.ContainsKey(401));
        for (int i = 0; i < 7; i++) client.Press("V");
        client.Press("Return");
        // Waits up to 600 frames for the NPC layer, then 5 frames more before the keys.
        for (int i = 0; i < 600 && GlobalBehaviour.GetInstance.GetUILayer<CallNpcLayer>() == null; i++) client.Frames(1);
        client.Frames(5);
        client.Press("DownArrow", "DownArrow", "Return", "Return");
        client.Hears("你放入了1个精炼石");
        Assert.True(GlobalData.GetInstance.HomePackDict.ContainsKey(302));

        client.Press("Home", "Return", "DownArrow", "Return", "Return");
        client.Hears("你取出了1个精炼石");
        // Taking the item out moves 302 from the home pack to the bag.
        Assert.False(GlobalData.GetInstance.HomePackDict.ContainsKey(302));
        Assert.True(GlobalData.GetInstance.propertyInfoDic.ContainsKey(302));
        // No put-in line may be spoken during the take-out.
        Assert.DoesNotContain(client.Heard(), l => l.Contains("你放入了"));
    }

    [Fact]
    public void TheCourierStationEnvoySendsThePlayerToTheDestinationChosen()
    {
        EnterWorld("npcs.json", () => NpcController.npcDict.ContainsKey(5001));
        client.TalkTo("驿站传送使");
        DownTo("东海码头");
        client.Press("Return");
        // Waits for the server's placing to set x to exactly 300; B then speaks the position.
        client.Until(() => RoleController.GetInstance.transform.position.x == 300);
        client.Press("B");
        client.Hears("300， 40， 5，");
    }
}
