/*
 * Builds a spoken settings screen for two text-to-speech channels, common and chat. Each channel
 * gets the same items: library choice, volume up and down, speed up and down, pitch up and down,
 * and an NVDA preference toggle. The chat channel also gets a sample-playback item. Init loads the
 * library list once, creates one top menu per channel and passes each to CreateSet with its
 * channel type. Focus handlers read the live value from PlatformAdaptManage and speak it. Click
 * handlers call the step helpers, which read, adjust and write back through the same manager, or
 * play an edge sound at a limit.
 */
using System.Collections.Generic;

public class TTSLayer : UIBase
{
    /// <summary>
    /// Library names fetched once in Init from the common channel and used to build the choice list
    /// for both channels; its Count is also spoken in the library prompt.
    /// </summary>
    List<string> libList;

    protected override void Init()
    {
        // Must be filled before CreateSet runs, because CreateSet iterates libList for both
        // channels.
        libList = PlatformAdaptManage.GetInstance.GetAllToken(PlatformAdaptManage.E_TTS_TYPE.ETT_COMMON);

        UIBase.Menu commonMenu = CreateMenu("设置通用频道，大多数tts语音都通过通用频道播放，与聊天频道的设置独立", "Set main channel");
        UIBase.Menu chatMenu = CreateMenu("设置聊天频道，聊天消息和部分提示消息通过聊天频道播放，与通用频道的设置独立", "Set chat channel");
        CreateSet(commonMenu, PlatformAdaptManage.E_TTS_TYPE.ETT_COMMON);
        CreateSet(chatMenu, PlatformAdaptManage.E_TTS_TYPE.ETT_CHAT);
        FocusCurMenu();
    }

    /// <summary>
    /// Fills one channel's top menu. Every lambda captures curType, so the same code drives both
    /// channels while each keeps its own settings.
    /// </summary>
    private void CreateSet(UIBase.Menu menu, PlatformAdaptManage.E_TTS_TYPE curType)
    {
        Menu setLib = CreateMenu(null, null, menu);
        // Reads the current library on each focus rather than once, so the prompt reports a choice
        // just made in the submenu.
        setLib.onfocus = () =>
        {
            string curLib = PlatformAdaptManage.GetInstance.GetCurToken(curType);
            GlobalBehaviour.GetInstance.PlayTts(string.Format("选择语音库。如果换语音库后重启游戏没有声音，可在登录界面双指双击并长按设置为系统首选语音引擎，或完全卸载游戏后再重新安装。当前为{0}，共{1}项", curLib, libList.Count),
                                              string.Format("Select the TTS Library.If the game is silent after changing the TTS library, double fingers double click and long press on the login interface to set voice as the system's preferred voice engine, or uninstall the game completely and reinstall it again. At present is {0}，total of {1}", curLib, libList.Count));
        };
        for (int i = 0; i < libList.Count; i++)
        {
            // Copied into a per-iteration local so each click closure keeps its own library name.
            string libName = libList[i];
            Menu libMenu = CreateMenu(libName, libName, setLib);
            libMenu.onclick = () =>
            {
                // Stores the chosen library for this channel, then jumps back to the library item,
                // whose onfocus speaks the new current value.
                PlatformAdaptManage.GetInstance.SetToken(curType, libName);
                JumpMenu(setLib);
            };
        }

        UIBase.Menu volUpMenu = CreateMenu(null, null, menu);
        volUpMenu.onfocus = () =>
        {
            int curVolume = PlatformAdaptManage.GetInstance.GetPlayVolume(curType);
            // Appends a maximum note at 100 or above and a minimum note at 0 or below; otherwise
            // the null operand adds nothing to the string.
            GlobalBehaviour.GetInstance.PlayTts("增大TTS音量，当前" + curVolume + (curVolume >= 100 ? "已最大" : curVolume <= 0 ? "已最小" : null),
                                               "Set up the TTS volume, at present is " + curVolume + (curVolume >= 100 ? ", maximum" : curVolume <= 0 ? ", minimum" : null));
        };
        volUpMenu.onclick = () =>
        {
            VolumeUp(curType);
        };

        UIBase.Menu volDownMenu = CreateMenu(null, null, menu);
        volDownMenu.onfocus = () =>
        {
            int curVolume = PlatformAdaptManage.GetInstance.GetPlayVolume(curType);
            GlobalBehaviour.GetInstance.PlayTts("减小TTS音量，当前" + curVolume + (curVolume >= 100 ? "已最大" : curVolume <= 0 ? "已最小" : null),
                                               "Set down the TTS volume, at present is " + curVolume + (curVolume >= 100 ? ", maximum" : curVolume <= 0 ? ", minimum" : null));
        };
        volDownMenu.onclick = () =>
        {
            VolumeDown(curType);
        };

        UIBase.Menu speedUpMenu = CreateMenu(null, null, menu);
        speedUpMenu.onfocus = () =>
        {
            int curSpeed = PlatformAdaptManage.GetInstance.GetPlaySpeed(curType);
            GlobalBehaviour.GetInstance.PlayTts("增大TTS语速，当前" + curSpeed + (curSpeed >= 100 ? "已最大" : curSpeed <= 0 ? "已最小" : null),
                                              "Set up the TTS speed, at present is " + curSpeed + (curSpeed >= 100 ? ", maximum" : curSpeed <= 0 ? ", minimum" : null));
        };
        speedUpMenu.onclick = () =>
        {
            SpeedUp(curType);
        };

        UIBase.Menu speedDownMenu = CreateMenu(null, null, menu);
        speedDownMenu.onfocus = () =>
        {
            int curSpeed = PlatformAdaptManage.GetInstance.GetPlaySpeed(curType);
            GlobalBehaviour.GetInstance.PlayTts("减小TTS语速，当前" + curSpeed + (curSpeed >= 100 ? "已最大" : curSpeed <= 0 ? "已最小" : null),
                                               "Set down the TTS speed, at present is " + curSpeed + (curSpeed >= 100 ? ", maximum" : curSpeed <= 0 ? ", minimum" : null));
        };
        speedDownMenu.onclick = () =>
        {
            SpeedDown(curType);
        };

        UIBase.Menu pitchUpMenu = CreateMenu(null, null, menu);
        pitchUpMenu.onfocus = () =>
        {
            int curPitch = PlatformAdaptManage.GetInstance.GetPlayPitch(curType);
            // Pitch is announced against the range -10 to 10, the same limits PitchUp and
            // PitchDown enforce.
            GlobalBehaviour.GetInstance.PlayTts("增大TTS语调，当前" + curPitch + (curPitch >= 10 ? "已最大" : curPitch <= -10 ? "已最小" : null),
                                               "Set up the TTS pitch, at present is " + curPitch + (curPitch >= 10 ? ", maximum" : curPitch <= -10 ? ", minimum" : null));
        };
        pitchUpMenu.onclick = () =>
        {
            PitchUp(curType);
        };

        UIBase.Menu pitchDownMenu = CreateMenu(null, null, menu);
        pitchDownMenu.onfocus = () =>
        {
            int curPitch = PlatformAdaptManage.GetInstance.GetPlayPitch(curType);
            GlobalBehaviour.GetInstance.PlayTts("减小TTS语调，当前" + curPitch + (curPitch >= 10 ? "已最大" : curPitch <= -10 ? "已最小" : null),
                                               "Set down the TTS pitch, at present is " + curPitch + (curPitch >= 10 ? ", maximum" : curPitch <= -10 ? ", minimum" : null));
        };
        pitchDownMenu.onclick = () =>
        {
            PitchDown(curType);
        };

        // The toggle starts from the stored NVDA setting for this channel.
        UIBase.MenuToggle menuToggle = CreateMenuToggle("优先使用NVDA", "Use NVDA", null, menu, null, PlatformAdaptManage.GetInstance.GetUseNvda(curType));
        menuToggle.onfocus = () =>
        {
            // Resyncs the toggle from storage on each focus before speaking its state.
            menuToggle.isOn = PlatformAdaptManage.GetInstance.GetUseNvda(curType);
            GlobalBehaviour.GetInstance.PlayTts("优先使用NVDA选择框" + (menuToggle.isOn ? "已选择" : "未选择"),
                                               "Use NVDA selection box is " + (menuToggle.isOn ? "selected" : "unselected"));
        };
        menuToggle.onclick = () =>
        {
            // Writes whatever isOn holds when the click handler runs back to this channel's
            // setting.
            PlatformAdaptManage.GetInstance.SetUseNvda(curType, menuToggle.isOn);
        };

        // The sample-playback item is created only under the chat channel.
        if (curType == PlatformAdaptManage.E_TTS_TYPE.ETT_CHAT)
        {
            Menu test = CreateMenu("试听语音", "Try listening to the tts effect", menu);
            test.onclick = () =>
            {
                PlatformAdaptManage.GetInstance.PlayTextSound("您正在设置的是聊天频道TTS",
                                                            "您正在設置的是聊天頻道TTS",
                                                            "What you are setting up is the chat channel TTS",
                                                            PlatformAdaptManage.E_TTS_TYPE.ETT_CHAT,
                                                            true);
            };
        }
    }
    
    /// <summary>
    /// Steps volume by 10 up to 100. From 90 it becomes 100; from 95 the step would give 105, so it
    /// plays the edge sound and leaves the value unchanged.
    /// </summary>
    private void VolumeUp(PlatformAdaptManage.E_TTS_TYPE curType)
    {
        int curVolume = PlatformAdaptManage.GetInstance.GetPlayVolume(curType);
        if (curVolume + 10 > 100)
        {
            AudioManager.GetInstance.PlayAudio("Sound/System/edge", AudioManager.AudioType.twonormal);
            return;
        }
        curVolume += 10;
        PlatformAdaptManage.GetInstance.SetPlayVolume(curVolume, curType);
    }

    private void VolumeDown(PlatformAdaptManage.E_TTS_TYPE curType)
    {
        int curVolume = PlatformAdaptManage.GetInstance.GetPlayVolume(curType);
        // A step that would land on 0 or below is refused, so this path never writes 0. From 15 it
        // goes to 5; from 10 or 5 it plays the edge sound.
        if (curVolume - 10 <= 0)
        {
            AudioManager.GetInstance.PlayAudio("Sound/System/edge", AudioManager.AudioType.twonormal);
            return;
        }
        
        curVolume -= 10;
        PlatformAdaptManage.GetInstance.SetPlayVolume(curVolume, curType);
    }

    /// <summary>
    /// Refuses only when speed is already above 99, then adds 5 and rounds down to a multiple of 5.
    /// For example, 37 becomes 42 and then 40; 98 becomes 103, rounds to 100 and stays at 100.
    /// </summary>
    private void SpeedUp(PlatformAdaptManage.E_TTS_TYPE curType)
    {
        int curSpeed = PlatformAdaptManage.GetInstance.GetPlaySpeed(curType);
        if (curSpeed + 1 > 100)
        {
            AudioManager.GetInstance.PlayAudio("Sound/System/edge", AudioManager.AudioType.twonormal);
            return;
        }
        curSpeed += 5;
        curSpeed = curSpeed / 5 * 5;
        if (curSpeed > 100)
        {
            curSpeed = 100;
        }
        PlatformAdaptManage.GetInstance.SetPlaySpeed(curSpeed, curType);
    }

    private void SpeedDown(PlatformAdaptManage.E_TTS_TYPE curType)
    {
        int curSpeed = PlatformAdaptManage.GetInstance.GetPlaySpeed(curType);
        // Refused at 0 or below. Otherwise it subtracts 5 and truncates to a multiple of 5: 37
        // gives 32 and then 30. For 3, the result is -2, which integer division turns into 0; the
        // clamp then holds the floor at 0.
        if (curSpeed - 1 < 0)
        {
            AudioManager.GetInstance.PlayAudio("Sound/System/edge", AudioManager.AudioType.twonormal);
            return;
        }
        curSpeed -= 5;
        curSpeed = curSpeed / 5 * 5;
        if (curSpeed < 0)
        {
            curSpeed = 0;
        }
        PlatformAdaptManage.GetInstance.SetPlaySpeed(curSpeed, curType);
    }

    /// <summary>
    /// Pitch moves in steps of 1 within -10 to 10; at 10 the step up is refused with the edge
    /// sound.
    /// </summary>
    private void PitchUp(PlatformAdaptManage.E_TTS_TYPE curType)
    {
        int curPitch = PlatformAdaptManage.GetInstance.GetPlayPitch(curType);
        if (curPitch + 1 > 10)
        {
            AudioManager.GetInstance.PlayAudio("Sound/System/edge", AudioManager.AudioType.twonormal);
            return;
        }
        curPitch += 1;
        PlatformAdaptManage.GetInstance.SetPlayPitch(curPitch, curType);
    }

    private void PitchDown(PlatformAdaptManage.E_TTS_TYPE curType)
    {
        int curPitch = PlatformAdaptManage.GetInstance.GetPlayPitch(curType);
        // At -10 the step down is refused the same way.
        if (curPitch - 1 < -10)
        {
            AudioManager.GetInstance.PlayAudio("Sound/System/edge", AudioManager.AudioType.twonormal);
            return;
        }
        curPitch -= 1;
        PlatformAdaptManage.GetInstance.SetPlayPitch(curPitch, curType);
    }
}
