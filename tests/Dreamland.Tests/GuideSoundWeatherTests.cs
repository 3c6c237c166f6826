using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using Xunit;

// The tutorials that the platform flags and the quests start, the volumes of the sound settings and the weather
// message, each from the world that the server's messages carry the player into.
public class GuideSoundWeatherTests
{
    readonly Client client;

    public GuideSoundWeatherTests()
    {
        client = new Client(10614);
        client.EnterWorld();
        client.Heard();
    }

    void Platform(uint platform, byte flag = 0) =>
        client.Deliver(new MapDataClientCmd.stUserPlatformDataClientCmd(), body => { body.Add(flag); CUtility.uintToBytesList(platform, body); CUtility.uintToBytesList(0, body); });

    /// <summary>Listens to the guide's words to their end (it waits 1.5 s before it takes keys), presses the keys, then runs frames until the guide says the text.</summary>
    void Step(string says, params string[] keys)
    {
        client.Frames(100);
        client.Press(keys);
        client.WaitFor(says, 1200);
    }

    [Fact]
    public void ANewRolesGuideSpeaksEachStepAndGoesOnWhenItsKeysArePressed()
    {
        Platform(2 | 12);                                       // first login, safe password set and unlocked
        client.WaitFor("这是您第一次登录游戏");
        Assert.True(GlobalBehaviour.GetInstance.IsGuiding);
        Assert.IsType<GuidNewRole>(GlobalBehaviour.GetInstance.guidLayer);

        Step("现在请按住W键", "Space");
        Step("现在请按住A键", "Hold+W");                       // held until the guide's listener has walked 15 m to the sound
        Step("现在请按住S键", "Release+W", "Hold+A");
        Step("现在请按住D键", "Release+A", "Hold+S");
        Step("现在请按下E键", "Release+S", "Hold+D");
        Step("现在请按下Q键", "Release+D", "E");
        Assert.Contains("木桩0米东", client.Spoken());
        Step("现在请按住W键控制您的角色向前移动至新手指导员处", "Q");
        Step("现在请按下F键", "Hold+W");
        Assert.True(GlobalBehaviour.GetInstance.IsGuiding);
        Step("请按下T或Y键切换任务列表", "Release+W", "F");
        Assert.Contains(client.Spoken(), l => l.StartsWith("恭喜您已经学会游戏的基础操作"));
        client.Frames(100);
        Assert.False(GlobalBehaviour.GetInstance.IsGuiding);  // back to the real world: the keys move the role again
        Assert.True(RoleController.GetInstance.GetComponent<AudioListener>().enabled);

        client.Heard();
        client.Press("F11");                                    // F11 repeats the guide's last words
        Assert.Equal(new[] { "请按下T或Y键切换任务列表，找到主线任务，按回车键追踪任务" }, client.Heard());

        client.Deliver(new QuestClientCmd.stQuestVarsClientCmd { id = 1002 }, body =>
        {
            body.Add(0); body.Add(1);                           // the quest's own variables, one: state = 2
            CUtility.stringToBytesList("state", body, 32);
            CUtility.stringToBytesList("2", body, 128);
        });
        client.WaitFor("按下C或V键切换周围npc列表，找到年轻商人");
        Assert.Contains("你教训了全部醉汉，可以去交任务了", client.Spoken());
        client.Deliver(new MapDataClientCmd.stMapScreenSizeDataClientCmd(), body =>
        {                                                       // the role arrives beside the young merchant
            CUtility.stringToBytesList("新手村", body, 32);
            CUtility.ushortToBytesList(11, body);
            CUtility.floatToBytesList(1902f, body); CUtility.floatToBytesList(0f, body); CUtility.floatToBytesList(2080f, body);
            CUtility.uintToBytesList(0, body);
            CUtility.ushortToBytesList(0, body); CUtility.ushortToBytesList(0, body); CUtility.ushortToBytesList(1, body);
            CUtility.uintToBytesList(0, body);
            body.Add(0);
        });
        client.WaitFor("引导教学完毕，请自行对游戏进行操作");
        client.Frames(100);
        Assert.Null(GlobalBehaviour.GetInstance.guidLayer);
        Assert.False(GlobalBehaviour.GetInstance.IsGuiding);
    }

    [Theory]
    [InlineData(2 | 12, 1, true)]
    [InlineData(12, 1, false)]                                  // not a first login
    [InlineData(2 | 12, 20, false)]                             // zone 20 has no guide
    public void OnlyAFirstLoginOutsideZone20GetsTheGuideAndEscapeSkipsIt(uint platform, ushort zone, bool guide)
    {
        GlobalBehaviour.GetInstance.serverId = zone;
        Platform(platform);
        client.Frames(120);
        Assert.Equal(guide, client.Spoken().Any(l => l.StartsWith("这是您第一次登录游戏")));
        Assert.Equal(guide, GlobalBehaviour.GetInstance.IsGuiding);
        if (!guide) return;

        client.Press("Escape");
        client.Frames(10);
        Assert.False(GlobalBehaviour.GetInstance.IsGuiding);
        Assert.Null(GlobalBehaviour.GetInstance.guidLayer);
        client.Heard();
        client.Press("Hold+W");
        client.Frames(120);
        client.Press("Release+W");
        Assert.Empty(client.Heard().Where(l => l.StartsWith("现在请")));
    }

    [Fact]
    public void TheMountFlagStartsTheMountGuideWhichWaitsForTheBag()
    {
        Platform(16 | 12, 1);                                   // mounts opened, with the guide flag
        client.WaitFor("你获得一个坐骑蛋");
        Assert.Contains("解锁新功能：坐骑", client.Spoken());
        Assert.IsType<GuidHorse>(GlobalBehaviour.GetInstance.guidLayer);
        client.WaitFor("请在主菜单中按下左右方向键切到背包按钮");
        client.Press("Alt+B");
        client.WaitFor("请选择进入可使用道具列表");
    }

    [Fact]
    public void AVolumeSetInTheSoundSettingsReachesTheMixerAndTheSettingFile()
    {
        AudioMixer mixer = AudioManager.GetInstance.audioMixer;
        Assert.Equal(0f, mixer.parameters["WeatherSoundVolume"]);  // volume 10 of setting.ini: 0 dB

        client.Press("Alt+M", "DownArrow", "DownArrow", "DownArrow", "DownArrow");
        Assert.Contains("声音设置", client.Heard());
        client.Press("Return", "DownArrow", "DownArrow");
        Assert.Contains("天气音效音量设置，当前10，已最大", client.Heard());
        client.Press("Return", "Return");
        Assert.Contains("天气音效音量9", client.Heard());
        Assert.Equal((float)Math.Log(0.9, 1.06), mixer.parameters["WeatherSoundVolume"], 3);
        Assert.Equal("9", INIOperationClass.INIGetStringValue(GamePrefs.iniPath, "Audio", "WeatherSoundVolume", ""));

        client.Press("DownArrow", "Return");                    // increase
        Assert.Contains("天气音效音量10已最大", client.Heard());
        Assert.Equal(0f, mixer.parameters["WeatherSoundVolume"], 3);
    }

    /// <summary>The server's weather message: zone 7, a thunderstorm of 20 by 20 lasting the seconds given, offset east of the player.</summary>
    void Weather(int offset, uint seconds)
    {
        Vector3 at = RoleController.GetInstance.transform.position;
        client.Deliver(new MapDataClientCmd.stTianQiClientCmd(), body =>
        {
            CUtility.ushortToBytesList(1, body);
            CUtility.ushortToBytesList(7, body);                // id
            CUtility.ushortToBytesList(3, body);                // type: thunderstorm
            CUtility.uintToBytesList(CGameTime.Instance.GetTimestamp(), body);
            CUtility.uintToBytesList(seconds, body);            // lasts
            CUtility.BytesToBytesList(BitConverter.GetBytes((int)at.x + offset), body);
            CUtility.BytesToBytesList(BitConverter.GetBytes((int)at.z), body);
            CUtility.uintToBytesList(20, body);
            CUtility.uintToBytesList(20, body);
        });
    }

    [Theory]
    [InlineData(0, 3)]                                          // the zone around the player: its weather sounds
    [InlineData(500, 0)]                                        // a zone elsewhere: none
    public void TheWeatherMessageSetsTheWeatherWhereThePlayerStandsUntilItsTimeRunsOut(int offset, int weather)
    {
        Weather(offset, 3);
        client.Frames(5);
        Assert.Equal(weather, AudioManager.GetInstance.WeatherType);
        Assert.Equal(weather == 0 ? 0 : 7, AudioManager.GetInstance.WeatherID);
        if (weather != 0)
        {
            var sound = AudioManager.GetInstance.gameObject.components.OfType<AudioSource>().Single(s => s.isPlaying && s.clip != null && s.clip.name == "Audios/Sound/Weather/3");
            Assert.True(sound.loop);
            Assert.Equal("Master/Sound/NotStory/2D/Weather", sound.outputAudioMixerGroup.name);
        }

        client.Frames(4 * 60);
        Assert.Equal(0, AudioManager.GetInstance.WeatherType);
    }

    [Fact]
    public void AWeatherZoneSentAgainWithMoreTimeLastsTheNewTime()
    {
        Weather(0, 3);
        Weather(0, 10);
        client.Frames(4 * 60);
        Assert.Equal(3, AudioManager.GetInstance.WeatherType);
    }
}
