/*
 * Builds a spoken audio-settings screen from focusable menus. Music, sound effects, weather and
 * voice each get a parent menu that speaks the current 0–10 level on focus, plus decrease and
 * increase children. The first three groups hand the change to AudioManager, while voice is
 * stepped here in GamePrefs and pushed to both GME speaker controls. Toggles store their state in
 * GamePrefs, and mute also silences the AudioListener at once. An Alt+M shortcut in KeyBoardEvent
 * flips mute through the same onclick handler, so both paths behave alike.
 */
using UnityEngine;

public class AudioSettingLayer : UIBase {

    /// <summary>
    /// Kept as a field so KeyBoardEvent can reach the same toggle that the menu created.
    /// </summary>
    private MenuToggle muteAllSoundsAll;

    public AudioSettingLayer() {
        order = 1;
    }

    protected override void Init() {
        AudioManager.GetInstance.PlayAudio("Sound/ui/Setting");
        AudioSettingInit();
        // Focus is set only after every menu exists.
        FocusCurMenu();
    }

    private void AudioSettingInit() {
        Menu bgmMenu = CreateMenu(null, null, null);

        bgmMenu.onfocus = delegate
        {
            int volume = AudioManager.GetInstance.MusicVolume;
            // A null string adds nothing when concatenated in C#, so only the matching suffix is
            // spoken. For example, 10 gives "音乐音量设置，当前10，已最大".
            string maxStr = volume >= 10 ? "，已最大" : null;
            string minStr = volume <= 0 ? "，已最小" : null;
                        
            string maxStr1 = volume >= 10 ? ", and it has been max value" : null;
            string minStr1 = volume <= 0 ? ", and it has been min value" : null;

            string cn = "音乐音量设置，当前" + volume + maxStr + minStr;
            string en = "The music volume is " + volume + "," + maxStr1 + minStr1 + ", enter to set it";

            GlobalBehaviour.GetInstance.PlayTts(cn, en);
        };

        Menu sfxMenu = CreateMenu(null, null, null);

        sfxMenu.onfocus = delegate
        {
            int volume = AudioManager.GetInstance.SoundVolume;
            string maxStr = volume >= 10 ? "，已最大" : null;
            string minStr = volume <= 0 ? "，已最小" : null;
            string maxStr1 = volume >= 10 ? ", and it has been max value" : null;
            string minStr1 = volume <= 0 ? ", and it has been min value" : null;
            string cn = "音效音量设置，当前" + volume + maxStr + minStr;
            string en = "The sound volume is " + volume + "," + maxStr1 + minStr1 + ", enter to set it";

            GlobalBehaviour.GetInstance.PlayTts(cn, en);
        };

        Menu weatherMenu = CreateMenu(null, null, null);

        weatherMenu.onfocus = delegate
        {
            int volume = AudioManager.GetInstance.WeatherSoundVolume;
            string maxStr = volume >= 10 ? "，已最大" : null;
            string minStr = volume <= 0 ? "，已最小" : null;

            string maxStr1 = volume >= 10 ? ", and it has been max value" : null;
            string minStr1 = volume <= 0 ? ", and it has been min value" : null;
            string cn = "天气音效音量设置，当前" + volume + maxStr + minStr;
            string en = "The weather sound volume is " + volume + "," + maxStr1 + minStr1 + ", enter to set it";

            GlobalBehaviour.GetInstance.PlayTts(cn, en);
        };

        Menu voiceMenu = CreateMenu(null, null, null);
        voiceMenu.onfocus = delegate {
            // Voice volume is read from GamePrefs rather than AudioManager, which is why its
            // buttons below apply changes themselves.
            int volume = GamePrefs.VoiceVolume;
            string maxStr = volume >= 10 ? "，已最大" : null;
            string minStr = volume <= 0 ? "，已最小" : null;

            string maxStr1 = volume >= 10 ? ", and it has been max value" : null;
            string minStr1 = volume <= 0 ? ", and it has been min value" : null;
            string cn = "语音音量设置，当前" + volume + maxStr + minStr;
            string en = "The voice volume is " + volume + "," + maxStr1 + minStr1 + ", enter to set it";

            GlobalBehaviour.GetInstance.PlayTts(cn, en);
        };

        CreateMenuButton("减小音乐音量", "Decrease", bgmMenu, delegate
        {
            AudioManager.GetInstance.AudioSetMenuDown(AudioManager.AudioType.bgm);
        }, 0);

        CreateMenuButton("增大音乐音量", "Increase", bgmMenu, delegate
        {
            AudioManager.GetInstance.AudioSetMenuUp(AudioManager.AudioType.bgm);
        }, 0);

        CreateMenuButton("减小音效音量", "Decrease", sfxMenu, delegate
        {
            AudioManager.GetInstance.AudioSetMenuDown(AudioManager.AudioType.othermusic);
        }, 0);

        CreateMenuButton("增大音效音量", "Increase", sfxMenu, delegate
        {
            AudioManager.GetInstance.AudioSetMenuUp(AudioManager.AudioType.othermusic);
        }, 0);

        CreateMenuButton("减小天气音效音量", "Decrease", weatherMenu, delegate
        {
            AudioManager.GetInstance.AudioSetMenuDown(AudioManager.AudioType.weathermusic);
        }, 0);

        CreateMenuButton("增大天气音效音量", "Increase", weatherMenu, delegate
        {
            AudioManager.GetInstance.AudioSetMenuUp(AudioManager.AudioType.weathermusic);
        }, 0);

        CreateMenuButton("减小语音音量", "Decrease", voiceMenu, delegate {
            // The step is clamped to 0–10 here. Each value is scaled by 20 for both GME calls, so
            // 7 becomes 140.
            if (GamePrefs.VoiceVolume > 0) {
                GamePrefs.VoiceVolume -= 1;
                GME.ITMGPTT.GetInstance().SetSpeakerVolume(GamePrefs.VoiceVolume * 20);
                GME.ITMGContext.GetInstance().GetAudioCtrl().SetSpeakerVolume(GamePrefs.VoiceVolume * 20);
            }
            int volume = GamePrefs.VoiceVolume;
            string maxStr = volume <= 0 ? "已最小" : null;
            // The level is announced after every press, even when it is already at 0 and nothing
            // changed.
            GlobalBehaviour.GetInstance.PlayTts("语音音量" + volume + maxStr, "The voice volume is " + volume + (volume <= 0 ? ", and it is the min value" : null));
        }, 0);

        CreateMenuButton("增大语音音量", "Increase", voiceMenu, delegate {
            // The upper bound is 10, so the largest speaker value sent is 200.
            if (GamePrefs.VoiceVolume < 10) {
                GamePrefs.VoiceVolume += 1;
                GME.ITMGPTT.GetInstance().SetSpeakerVolume(GamePrefs.VoiceVolume * 20);
                GME.ITMGContext.GetInstance().GetAudioCtrl().SetSpeakerVolume(GamePrefs.VoiceVolume * 20);
            }
            int volume = GamePrefs.VoiceVolume;
            string maxStr = volume >= 10 ? "已最大" : null;
            GlobalBehaviour.GetInstance.PlayTts("语音音量" + volume + maxStr, "The voice volume is "+volume +(volume >=10? ", and it is the max value": null));
        }, 0);

        // The initial state comes from GamePrefs; the same string key is passed to
        // CreateMenuToggle.
        muteAllSoundsAll = CreateMenuToggle("静音", "Mute all sounds", "IsMuteAllSounds", null, null, GamePrefs.IsMuteAllSounds.IsOn);
        muteAllSoundsAll.helpId = 30241;
        muteAllSoundsAll.onclick = delegate {
            GamePrefs.IsMuteAllSounds.IsOn = muteAllSoundsAll.isOn;
            // AudioListener.volume scales all Unity audio output, so 0 silences everything at
            // once. Voice-file playback is also stopped when a RoleController instance exists.
            AudioListener.volume = muteAllSoundsAll.isOn ? 0 : 1;
            if(muteAllSoundsAll.isOn && RoleController.GetInstance != null) {
                RoleController.GetInstance.StopPlayVoiceFile();
            }
        };

        Menu audioMode = CreateMenu(null, null, null);
        audioMode.helpId = 30123;

        audioMode.onfocus = delegate
        {
            string audioModeCN = null;
            string audioModeEN = "";
            int curMode = AudioManager.GetInstance.AudioMode;
            // Modes 1–4 have names. Any other value leaves the Chinese name null and the English
            // name empty, so no mode name is spoken.
            switch (curMode)
            {
                case 1:
                    audioModeCN = "立体声";
                    audioModeEN = "\"stereo\"";
                    break;
                case 2:
                    audioModeCN = "单声道";
                    audioModeEN = "\"mono\"";
                    break;
                case 3:
                    audioModeCN = "5.1声道";
                    audioModeEN = "\"5.1\"";
                    break;
                case 4:
                    audioModeCN = "DTS环绕";
                    audioModeEN = "\"DTS\"";
                    break;
                default: break;
            }

            string cn = "音频输出选择，当前" + audioModeCN + "，点击选择";
            string en = "The cuttent audio mode is " + audioModeEN + ", enter to set it";

            GlobalBehaviour.GetInstance.PlayTts(cn, en);
        };

        // The buttons set only modes 1–3, even though the focus text also names mode 4.
        CreateMenuButton("立体声", "Stereo", audioMode, delegate
        {
            AudioManager.GetInstance.AudioMode = 1;
            // After storing the mode, the handler jumps to the audioMode menu.
            JumpMenu(audioMode, true);
        });

        CreateMenuButton("单声道", "Mono", audioMode, delegate
        {
            AudioManager.GetInstance.AudioMode = 2;
            JumpMenu(audioMode, true);
        });

        CreateMenuButton("5.1声道", "5.1", audioMode, delegate
        {
            AudioManager.GetInstance.AudioMode = 3;
            JumpMenu(audioMode, true);
        });

        MenuToggle threeDEffect = CreateMenuToggle("增强3D音效", "Enhanced 3D Effect", "Is3DEffect", null, null, GamePrefs.Is3DEffect.IsOn);
        threeDEffect.helpId = 30203;
        threeDEffect.onclick = delegate
        {
            // This toggle, and the ones below, only store their state in GamePrefs. Unlike mute,
            // nothing else is changed in this class.
            GamePrefs.Is3DEffect.IsOn = threeDEffect.isOn;
        };

        MenuToggle muteWhenLostFocus = CreateMenuToggle("未激活游戏窗口时静音", "Mute when not activating the game window", "IsMuteWhenLostFocus", null, null, GamePrefs.IsMuteWhenLostFocus.IsOn);
        muteWhenLostFocus.helpId = 30243;
        muteWhenLostFocus.onclick = delegate
        {
            GamePrefs.IsMuteWhenLostFocus.IsOn = muteWhenLostFocus.isOn;
        };

        MenuToggle volumeDownWhenLostFocus = CreateMenuToggle("未激活游戏窗口时降低音量", "Volume down when not activating the game window", "IsVolumeDownWhenLostFocus", null, null, GamePrefs.IsVolumeDownWhenLostFocus.IsOn);
        volumeDownWhenLostFocus.onclick = delegate
        {
            GamePrefs.IsVolumeDownWhenLostFocus.IsOn = volumeDownWhenLostFocus.isOn;
        };

        MenuToggle customMusic = CreateMenuToggle("自定义背景音乐", "Customize background music", "CustomMusic", null, null, GamePrefs.IsCustomMusic.IsOn);
        customMusic.helpId = 30245;
        customMusic.onclick = delegate
        {
            GamePrefs.IsCustomMusic.IsOn = customMusic.isOn;
        };
    }

    protected override void KeyBoardEvent() {
        base.KeyBoardEvent();
        // Either Alt key must be held while M is pressed.
        if (Input.GetKey(KeyCode.LeftAlt) || Input.GetKey(KeyCode.RightAlt)) {
            if (KeyInput.GetKeyDown(KeyCode.M)) {
                // isOn is flipped first, so the onclick handler writes the new state to GamePrefs
                // and applies it to AudioListener, exactly as a menu click would.
                muteAllSoundsAll.isOn = !muteAllSoundsAll.isOn;
                muteAllSoundsAll.onclick?.Invoke();
            }
        }
    }
}
