/*
 * Central audio controller for the game: it starts the audio system in the saved speaker mode,
 * routes every clip into fixed AudioMixer groups, and keeps the background music, weather loop and
 * one-off sound effects on separate sources. Callers go through the static GetInstance, which is
 * set in Start. One-off effects are loaded through GlobalBehaviour.LoadAsset, each wrapped in a
 * new GameObject carrying an AudioController; these are tracked in audioList and, when a per-path
 * limit is used, counted in audioCountDict until RemoveAudio is called. Mixer snapshots
 * (underwater, room, story, dead) switch the overall mix, and lastMode remembers the scene mode so
 * temporary states can return to it. Volumes run from 0 to 10, are turned into decibels by
 * VolumeToDb and are saved to GamePrefs.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

public class AudioManager : MonoBehaviour {
    /// <summary>
    /// Set in Start rather than Awake, so GetInstance returns null for any caller that runs before
    /// this component's Start.
    /// </summary>
    private static AudioManager instance;

    public static AudioManager GetInstance
    {
        get { return instance; }
    }

    private uint lastVoice;
    private string lastVoiceStr;

    /// <summary>
    /// Text of the most recent voice line. A string set through the setter wins; otherwise the text
    /// is looked up in the Voice table by the last voiceId passed to a play call. Returns null when
    /// neither has been set.
    /// </summary>
    public string LastVoice
    {
        get
        {
            if (lastVoiceStr != null)
            {
                return lastVoiceStr;
            }
            else if (lastVoice != 0)
            {
                return CTableManagerSys.GetInstance.GetRecord<Voice>(lastVoice).content;
            }

            return null;
        }
        set
        {
            lastVoiceStr = value;
        }
    }

    /// <summary>
    /// Controllers of one-off sounds that were created and not yet handed back through RemoveAudio;
    /// HasPlayingAudio, StopAudio and GetAudioCount read this list.
    /// </summary>
    private List<AudioController> audioList = new List<AudioController>();
    /// <summary>
    /// Live play count per path (or per clip name for clip overloads), kept only for calls made
    /// with limit above 0. Because the value is a byte, a limit can be at most 255.
    /// </summary>
    private Dictionary<string, byte> audioCountDict = new Dictionary<string, byte>();

    [SerializeField]
    private AudioSource rectAudio;

    public AudioMixer audioMixer;
    private AudioMixerGroup musicMix;
    //音频输出控制
    public AudioMixerGroup[] audioGroupArray = new AudioMixerGroup[8];

    //背景音乐
    private AudioSource musicPlay;
    private AudioSource weatherPlay;

    //环境背景音乐列表
    public List<string> musicList = new List<string>();

    private AudioListener audioListener;

    /// <summary>
    /// Copy of the audio configuration, kept so the AudioMode setter can change only the speaker
    /// mode and reset with the rest unchanged.
    /// </summary>
    private AudioConfiguration audioConfig;

    private int musicVolume;
    private int soundVolume;
    private int weatherSoundVolume;

    void Start()
    {
        instance = this;

        // Saved mode 1 to 4 picks the speaker layout; any other value leaves the current layout as
        // it is.
        audioConfig = AudioSettings.GetConfiguration();
        switch (GamePrefs.AudioMode)
        {
            case 1:
                audioConfig.speakerMode = AudioSpeakerMode.Stereo;
                break;
            case 2:
                audioConfig.speakerMode = AudioSpeakerMode.Mono;
                break;
            case 3:
                audioConfig.speakerMode = AudioSpeakerMode.Mode5point1;
                break;
            case 4:
                audioConfig.speakerMode = AudioSpeakerMode.Prologic;
                break;
        }
        // Resetting the configuration restarts the audio system, which is why this happens before
        // any source is created.
        AudioSettings.Reset(audioConfig);

        // Takes the first group matching the path, so the mixer asset must contain this group or
        // the index throws.
        musicMix = audioMixer.FindMatchingGroups("Master/Music")[0];

        // The listener and the music source live on this manager's own GameObject; music loops
        // through the Music group with centred pan.
        audioListener = gameObject.AddComponent<AudioListener>();
        musicPlay = gameObject.AddComponent<AudioSource>();
        musicPlay.outputAudioMixerGroup = musicMix;
        musicPlay.panStereo = 0;
        musicPlay.loop = true;
        musicVolume = GamePrefs.MusicVolume;
        soundVolume = GamePrefs.SoundVolume;
        weatherSoundVolume = GamePrefs.WeatherSoundVolume;

        // Pushes the saved levels into the mixer's exposed parameters, converted by VolumeToDb, so
        // 10 is 0 dB and 0 is -80 dB.
        audioMixer.SetFloat("MusicVolume", VolumeToDb(musicVolume));
        audioMixer.SetFloat("SoundVolume", VolumeToDb(soundVolume));
        audioMixer.SetFloat("WeatherSoundVolume", VolumeToDb(weatherSoundVolume));

        //2D普通(无立体),2D环境(无立体),2D天气(无立体), 3D普通, 3D环境, 故事
        audioGroupArray[0] = audioMixer.FindMatchingGroups("Master/Sound/NotStory/2D/Normal")[0];
        // Slots 0 to 5 match the first six AudioType values; slots 6 and 7 are used only when 3D
        // effect is on, reached by adding 3 to threenormal or threeenvironment.
        audioGroupArray[1] = audioMixer.FindMatchingGroups("Master/Sound/NotStory/2D/Environment")[0];
        audioGroupArray[2] = audioMixer.FindMatchingGroups("Master/Sound/NotStory/2D/Weather")[0];
        audioGroupArray[3] = audioMixer.FindMatchingGroups("Master/Sound/NotStory/3DNormal/Normal")[0];
        audioGroupArray[4] = audioMixer.FindMatchingGroups("Master/Sound/NotStory/3DNormal/Environment")[0];
        audioGroupArray[5] = audioMixer.FindMatchingGroups("Master/Sound/Story")[0];
        audioGroupArray[6] = audioMixer.FindMatchingGroups("Master/Sound/NotStory/3D/Normal")[0];
        audioGroupArray[7] = audioMixer.FindMatchingGroups("Master/Sound/NotStory/3D/Environment")[0];

        //天气音效
        weatherPlay = gameObject.AddComponent<AudioSource>();
        // The weather source uses the 2D weather group, the same slot as AudioType.twoweather.
        weatherPlay.outputAudioMixerGroup = audioGroupArray[2];

        rectAudio.enabled = true;

        // Mute-all sets the global listener volume, which silences every source regardless of
        // mixer levels.
        if (GamePrefs.IsMuteAllSounds.IsOn)
        {
            AudioListener.volume = 0;
        }
    }

    /// <summary>
    /// Write-only master level: the value is clamped to 0..10 and sent to the exposed "Volume"
    /// parameter, but unlike the other volumes it is neither stored nor saved to GamePrefs.
    /// </summary>
    public int Volume
    {
        set
        {
            if (value < 0)
                value = 0;
            else if (value > 10)
                value = 10;
            audioMixer.SetFloat("Volume", VolumeToDb(value));
        }
    }

    #region 音乐

    //音量设置菜单
    public void AudioSetMenuLeft()
    {
        // At the first option the index stays at 0, yet CurSetOption is still assigned so its
        // label is spoken again, and an edge sound plays.
        if (curSetOption == 0)
        {
            CurSetOption = 0;
            PlayAudio("Sound/System/edge", AudioManager.AudioType.twonormal);
        }
        else
            CurSetOption = (byte)(curSetOption - 1);
    }

    /// <summary>
    /// Same as the left step but bounded at option 2, the weather sound setting.
    /// </summary>
    public void AudioSetMenuRight()
    {
        if (curSetOption == 2)
        {
            CurSetOption = 2;
            PlayAudio("Sound/System/edge", AudioManager.AudioType.twonormal);
        }
        else
            CurSetOption = (byte)(curSetOption + 1);
    }

    /// <summary>
    /// The default 9 means "use the option currently selected in the menu"; passing 0, 1 or 2
    /// targets that setting directly.
    /// </summary>
    public void AudioSetMenuUp(byte id = 9)
    {
        if (id == 9)
            id = curSetOption;
        switch (id)
        {
            case 0:
                // The property clamps at 10, so a press at the top still reads back 10 and adds
                // the maximum note to the spoken text.
                MusicVolume += 1;
                GlobalBehaviour.GetInstance.PlayTts("音乐音量" + musicVolume.ToString() + (musicVolume >= 10 ? "已最大" : ""), "The music volume is " + musicVolume.ToString() + (musicVolume >= 10 ? ", and it is the max value" : ""));
                break;

            case 1:
                SoundVolume += 1;
                GlobalBehaviour.GetInstance.PlayTts("音效音量" + soundVolume.ToString() + (soundVolume >= 10 ? "已最大" : ""), "The sound volume is " + soundVolume.ToString() + (soundVolume >= 10 ? ", and it is the max value" : ""));
                // The click plays through the 2D normal group for the sound setting and the 2D
                // weather group for the weather setting, so it comes out through the group being
                // changed; the music case plays no click.
                PlayAudio("Sound/System/click", AudioManager.AudioType.twonormal);
                break;

            case 2:
                WeatherSoundVolume += 1;
                GlobalBehaviour.GetInstance.PlayTts("天气音效音量" + weatherSoundVolume.ToString() + (weatherSoundVolume >= 10 ? "已最大" : ""), "The weather sound volume is " + weatherSoundVolume.ToString() + (weatherSoundVolume >= 10 ? ", and it is the max value" : ""));
                PlayAudio("Sound/System/click", AudioManager.AudioType.twoweather);
                break;
        }
    }

    /// <summary>
    /// Mirror of AudioSetMenuUp: each case lowers its volume by one, clamped at 0, and the spoken
    /// text notes the minimum when 0 is reached.
    /// </summary>
    public void AudioSetMenuDown(byte id = 9)
    {
        if (id == 9)
            id = curSetOption;
        switch (id)
        {
            case 0:
                MusicVolume -= 1;
                GlobalBehaviour.GetInstance.PlayTts("音乐音量" + musicVolume.ToString() + (musicVolume <= 0 ? "已最小" : ""), "The music volume is " + musicVolume.ToString() + (musicVolume <= 0 ? ", and it is the min value" : ""));
                break;

            case 1:
                SoundVolume -= 1;
                GlobalBehaviour.GetInstance.PlayTts("音效音量" + soundVolume.ToString() + (soundVolume <= 0 ? "已最小" : ""), "The sound volume is " + soundVolume.ToString() + (soundVolume <= 0 ? ", and it is the min value" : ""));
                PlayAudio("Sound/System/click", AudioManager.AudioType.twonormal);
                break;

            case 2:
                WeatherSoundVolume -= 1;
                GlobalBehaviour.GetInstance.PlayTts("天气音效音量" + weatherSoundVolume.ToString() + (weatherSoundVolume <= 0 ? "已最小" : ""), "The weather sound volume is " + weatherSoundVolume.ToString() + (weatherSoundVolume <= 0 ? ", and it is the min value" : ""));
                PlayAudio("Sound/System/click", AudioManager.AudioType.twoweather);
                break;
        }
    }

    /// <summary>
    /// Each of the three volume setters clamps to 0..10, writes the decibel value to its mixer
    /// parameter, stores the field and saves the level to GamePrefs. For example, setting 14 stores
    /// 10 and writes 0 dB.
    /// </summary>
    public int MusicVolume
    {
        get { return musicVolume; }
        set
        {
            if (value < 0)
                value = 0;
            else if (value > 10)
                value = 10;
            audioMixer.SetFloat("MusicVolume", VolumeToDb(value));
            musicVolume = value;
            GamePrefs.MusicVolume = value;
        }
    }

    public int SoundVolume
    {
        get { return soundVolume; }
        set
        {
            if (value < 0)
                value = 0;
            else if (value > 10)
                value = 10;
            audioMixer.SetFloat("SoundVolume", VolumeToDb(value));
            soundVolume = value;
            GamePrefs.SoundVolume = value;
        }
    }

    public int WeatherSoundVolume
    {
        get { return weatherSoundVolume; }
        set
        {
            if (value < 0)
                value = 0;
            else if (value > 10)
                value = 10;
            audioMixer.SetFloat("WeatherSoundVolume", VolumeToDb(value));
            weatherSoundVolume = value;
            GamePrefs.WeatherSoundVolume = value;
        }
    }

    /// <summary>
    /// Switches to the underwater or default snapshot over 0.5 seconds and records that snapshot in
    /// lastMode; leaving the water returns to "Defult" even if the room snapshot was active before.
    /// </summary>
    public bool UnderWater
    {
        set
        {
            if (value)
            {
                lastMode = "UnderWater";
                audioMixer.FindSnapshot(lastMode).TransitionTo(0.5f);
            }
            else
            {
                lastMode = "Defult";
                audioMixer.FindSnapshot(lastMode).TransitionTo(0.5f);
            }
        }
    }

    public bool InRoom
    {
        get
        {
            // True only while the last scene mode is the room snapshot; setting UnderWater
            // afterwards makes this false.
            return lastMode.Equals("Room");
        }
        set
        {
            if (value)
            {
                lastMode = "Room";
                audioMixer.FindSnapshot(lastMode).TransitionTo(0.5f);
            }
            else
            {
                lastMode = "Defult";
                audioMixer.FindSnapshot(lastMode).TransitionTo(0.5f);
            }
        }
    }

    /// <summary>
    /// Name of the current scene snapshot, which StoryMode and InDead return to when they end. The
    /// spelling "Defult" must match the snapshot name in the mixer.
    /// </summary>
    private string lastMode = "Defult";

    /// <summary>
    /// Reads back the music mute flag, which is set only here, so it reports whether story mode is
    /// on.
    /// </summary>
    public bool StoryMode
    {
        get { return musicPlay.mute; }
        set
        {
            if (value)
            {
                audioMixer.FindSnapshot("Story").TransitionTo(0.5f);
                musicPlay.mute = true;
            }
            else
            {
                audioMixer.FindSnapshot(lastMode).TransitionTo(0.5f);
                musicPlay.mute = false;

                //故事期间的提示播报
                GlobalData.GetInstance.PlayMsgWaitList();
            }
        }
    }

    /// <summary>
    /// Write-only: true fades to the "Dead" snapshot, false returns to whichever scene snapshot
    /// lastMode holds.
    /// </summary>
    public bool InDead
    {
        set
        {
            if (value)
            {
                audioMixer.FindSnapshot("Dead").TransitionTo(0.5f);
            }
            else
            {
                audioMixer.FindSnapshot(lastMode).TransitionTo(0.5f);
            }
        }
    }

    /// <summary>
    /// Writes fixed levels to three exposed mixer parameters: VolumeToDb(5) is about -11.9 dB and
    /// VolumeToDb(3) about -20.7 dB; turning the mode off puts all three back to 0 dB.
    /// </summary>
    public bool AutoAtkMode
    {
        set
        {
            if (value)
            {
                audioMixer.SetFloat("2DEnvironment", VolumeToDb(5));//环境播报音乐上调
                audioMixer.SetFloat("3DVolume", VolumeToDb(3));//3D音效调整上调
                audioMixer.SetFloat("3DNormalVolume", VolumeToDb(3));//3D音效调整上调
            }
            else
            {
                audioMixer.SetFloat("2DEnvironment", 0);//环境播报音乐恢复
                audioMixer.SetFloat("3DVolume", 0);//3D音效调整恢复
                audioMixer.SetFloat("3DNormalVolume", 0);//3D音效调整恢复
            }
        }
    }

    //1:立体声, 2:单声道, 3:5.1环绕, 4:Prologic
    public int AudioMode
    {
        get { return GamePrefs.AudioMode; }
        set
        {
            // The playing state is read before the reset because resetting the audio configuration
            // stops sources; the music is restarted afterwards only if it was playing.
            bool f = musicPlay.isPlaying;
            switch (value)
            {
                case 1:
                    audioConfig.speakerMode = AudioSpeakerMode.Stereo;
                    break;
                case 2:
                    audioConfig.speakerMode = AudioSpeakerMode.Mono;
                    break;
                case 3:
                    audioConfig.speakerMode = AudioSpeakerMode.Mode5point1;
                    break;
                case 4:
                    audioConfig.speakerMode = AudioSpeakerMode.Prologic;
                    break;
                // Any value outside 1 to 4 is replaced by 1 and saved as stereo.
                default:
                    value = 1;
                    audioConfig.speakerMode = AudioSpeakerMode.Stereo;
                    break;
            }
            AudioSettings.Reset(audioConfig);
            GamePrefs.AudioMode = value;
            // Assigning each volume to itself runs its setter again, which writes the level to the
            // mixer once more after the reset.
            MusicVolume = MusicVolume;
            SoundVolume = SoundVolume;
            if (f)
            {
                musicPlay.Play();
            }
        }
    }

    #endregion

    #region 音效

    /// <summary>
    /// Index of the volume menu row: 0 music, 1 sound, 2 weather sound.
    /// </summary>
    private byte curSetOption;

    /// <summary>
    /// Private setter that speaks the row's label in Chinese and English before storing it; values
    /// above 2 are stored silently.
    /// </summary>
    private byte CurSetOption
    {
        set
        {
            switch (value)
            {
                case 0:
                    GlobalBehaviour.GetInstance.PlayTts("音乐音量设置", "Music volume setting");
                    break;

                case 1:
                    GlobalBehaviour.GetInstance.PlayTts("音效音量设置", "Sound volume setting");
                    break;

                case 2:
                    GlobalBehaviour.GetInstance.PlayTts("天气音效音量设置", "Weather sound volume setting");
                    break;
            }
            curSetOption = value;
        }
    }

    /// <param name="limit">每个文件同时播放的个数</param>
    public void PlayAudio(string path, AudioType type = AudioType.twonormal, Transform obj = null, uint audioId = 0, System.Action<bool> overAction = null, System.Action<AudioSource> audioAction = null, uint voiceId = 0, byte limit = 0)
    {
        // Nothing plays and overAction is not called when GlobalBehaviour has no instance.
        if (null == GlobalBehaviour.GetInstance)
            return;
        // The limit is checked before the asynchronous load, but the count is only raised once the
        // clip has loaded and its controller exists; RemoveAudio lowers it again.
        if (limit > 0)
        {
            if (!audioCountDict.ContainsKey(path))
            {
                audioCountDict.Add(path, 0);
            }
            else
            {
                if (audioCountDict[path] >= limit)
                {
                    // A rejected play reports false to the caller through overAction.
                    if (overAction != null)
                        overAction(false);
                    return;
                }
            }
        }
        // Remembers whether a parent was given, so the callback can tell a parent that was
        // destroyed during loading (a destroyed Unity object compares equal to null) from a plain
        // 2D request.
        bool is3d = obj != null;
        // The path is split into folder and file name: "Sound/System/click" loads "click" from
        // "Audios/Sound/System"; backslashes from GetDirectoryName are turned into forward
        // slashes.
        GlobalBehaviour.GetInstance.LoadAsset<AudioClip>("Audios/" + Path.GetDirectoryName(path).Replace('\\', '/'), Path.GetFileName(path), (go) =>
        {
            if (is3d && obj == null)
            {
                return;
            }
            // A voiceId marks this as the last voice line and clears any text set through
            // LastVoice, so LastVoice then reads the Voice table.
            if (voiceId > 0)
            {
                lastVoice = voiceId;
                lastVoiceStr = null;
            }
            if (go == null)
            {
                Debug.LogWarningFormat("找不到音频文件: {0}", path);
                if (overAction != null)
                    overAction(false);
            }
            else
            {
                // Each sound gets its own GameObject named after audioId and an AudioController
                // that holds the id and the finish callback.
                GameObject obj_go = new GameObject(string.Format("Audio{0}", audioId));
                AudioController ctrl = obj_go.AddComponent<AudioController>();
                ctrl.Id = audioId;
                ctrl.OverAction = overAction;
                audioList.Add(ctrl);
                // Path is stored on the controller only for limited plays, which is what lets
                // RemoveAudio find the counter to lower.
                if (limit > 0)
                {
                    ctrl.Path = path;
                    audioCountDict[path]++;
                }
                AudioSource source = obj_go.AddComponent<AudioSource>();
                // With a parent the sound follows it as a full 3D source that fades linearly
                // between 1 and 25 units; without one it is a 2D object kept across scene loads.
                if (obj != null)
                {
                    obj_go.transform.SetParent(obj);
                    obj_go.transform.localPosition = Vector3.zero;
                    source.spatialBlend = 1;
                    source.dopplerLevel = 0.1f;
                    source.rolloffMode = AudioRolloffMode.Linear;
                    source.minDistance = 1;
                    source.maxDistance = 25;
                }
                else
                {
                    DontDestroyOnLoad(obj_go);
                }
                //音频输出控制
                if (type == AudioType.threeenvironment || type == AudioType.threenormal)
                {
                    // 3D types use the slot 3 higher when the 3D effect preference is on:
                    // threenormal (3) goes to slot 6 and threeenvironment (4) to slot 7, with
                    // spatialize enabled; otherwise they use slots 3 and 4.
                    if (GamePrefs.Is3DEffect.IsOn)
                    {
                        source.spatialize = true;
                        source.outputAudioMixerGroup = audioGroupArray[(int)type + 3];
                    }
                    else
                    {
                        source.outputAudioMixerGroup = audioGroupArray[(int)type];
                    }
                }
                else
                {
                    source.outputAudioMixerGroup = audioGroupArray[(int)type];
                }
                source.clip = (AudioClip)go;
                // audioAction can change the source before it starts; if the callback destroys the
                // source, the null check below skips playing it.
                if (audioAction != null)
                    audioAction(source);
                if (source == null)
                {
                    return;
                }
                source.Play();
                // Environment sounds started while the player is dead are stopped at once, leaving
                // the object and its controller in place.
                if (type == AudioType.threeenvironment && RoleController.GetInstance != null && RoleController.GetInstance.IsDead)
                {
                    source.Stop();
                }
            }
        });
    }

    /// <summary>
    /// Plays at a fixed world position instead of following a Transform, always as a 3D source kept
    /// across scene loads, with a narrow spread of 0.1.
    /// </summary>
    public void PlayAudio(string path, AudioType type, Vector3 pos, uint audioId = 0, System.Action<bool> overAction = null, System.Action<AudioSource> audioAction = null, uint voiceId = 0, byte limit = 0)
    {
        if (null == GlobalBehaviour.GetInstance)
            return;
        if (limit > 0)
        {
            if (!audioCountDict.ContainsKey(path))
            {
                audioCountDict.Add(path, 0);
            }
            else
            {
                // Unlike the Transform overload, reaching the limit here returns without calling
                // overAction.
                if(audioCountDict[path] >= limit)
                {
                    return;
                }
            }
        }
        GlobalBehaviour.GetInstance.LoadAsset<AudioClip>("Audios/" + Path.GetDirectoryName(path).Replace('\\', '/'), Path.GetFileName(path), (go) =>
        {
            if (voiceId > 0)
            {
                lastVoice = voiceId;
                lastVoiceStr = null;
            }
            if (go == null)
            {
                Debug.LogWarningFormat("找不到音频文件: {0}", path);
                if (overAction != null)
                    overAction(false);
            }
            else
            {
                GameObject obj_go = new GameObject(string.Format("Audio{0}", audioId));
                DontDestroyOnLoad(obj_go);
                AudioController ctrl = obj_go.AddComponent<AudioController>();
                ctrl.Id = audioId;
                ctrl.OverAction = overAction;
                audioList.Add(ctrl);
                if(limit>0)
                {
                    ctrl.Path = path;
                    audioCountDict[path]++;
                }
                AudioSource source = obj_go.AddComponent<AudioSource>();
                obj_go.transform.position = pos;
                source.spatialBlend = 1;
                source.dopplerLevel = 0.1f;
                source.rolloffMode = AudioRolloffMode.Linear;
                source.minDistance = 1;
                source.maxDistance = 25;
                source.spread = 0.1f;
                if (type == AudioType.threeenvironment || type == AudioType.threenormal)
                {
                    if (GamePrefs.Is3DEffect.IsOn)
                    {
                        source.spatialize = true;
                        source.outputAudioMixerGroup = audioGroupArray[(int)type + 3];
                    }
                    else
                    {
                        source.outputAudioMixerGroup = audioGroupArray[(int)type];
                    }
                }
                else
                {
                    source.outputAudioMixerGroup = audioGroupArray[(int)type];
                }
                source.clip = (AudioClip)go;
                if (audioAction != null)
                    audioAction(source);
                if (source == null)
                {
                    return;
                }
                source.Play();
            }
        });
    }

    /// <summary>
    /// Plays a clip that is handed to an AudioSlider instead of an AudioController; it has no
    /// limit, callbacks or completion report.
    /// </summary>
    public void PlaySlider(string path, AudioType type, Transform obj = null, uint audioId = 0, float timer = 1, uint voiceId = 0)
    {
        // timer is the divisor of moveSpeed below, so 0 is turned away before anything loads.
        if (null == GlobalBehaviour.GetInstance || timer == 0)
            return;
        bool is3d = obj != null;
        GlobalBehaviour.GetInstance.LoadAsset<AudioClip>("Audios/" + Path.GetDirectoryName(path).Replace('\\', '/'), Path.GetFileName(path), (go) =>
        {
            if (is3d && obj == null)
            {
                return;
            }
            if (voiceId > 0)
            {
                lastVoice = voiceId;
                lastVoiceStr = null;
            }
            if (go == null)
            {
                Debug.LogWarningFormat("找不到音频文件: {0}", path);
            }
            else
            {
                GameObject obj_go = new GameObject(string.Format("Audio{0}", audioId));
                AudioSlider ctrl = obj_go.AddComponent<AudioSlider>();
                ctrl.Id = audioId;
                // Target point at x 5 on the player's height; with a parent the sound starts at
                // local x -5 on the same height.
                ctrl.moveToPos = new Vector3(5, RoleController.GetPos.y, 1);
                // For example, timer 2 gives moveSpeed 5 and timer 0.5 gives 20.
                ctrl.moveSpeed = 10 / timer;
                audioList.Add(ctrl);
                AudioSource source = obj_go.AddComponent<AudioSource>();
                if (obj != null)
                {
                    obj_go.transform.SetParent(obj);
                    obj_go.transform.localPosition = new Vector3(-5, RoleController.GetPos.y, 1);
                    source.spatialBlend = 1;
                    source.dopplerLevel = 0.1f;
                    source.rolloffMode = AudioRolloffMode.Linear;
                    source.minDistance = 1;
                    source.maxDistance = 25;
                    source.loop = true;
                }
                else
                {
                    DontDestroyOnLoad(obj_go);
                }
                //音频输出控制
                if (type == AudioType.threeenvironment || type == AudioType.threenormal)
                {
                    if (GamePrefs.Is3DEffect.IsOn)
                    {
                        source.spatialize = true;
                        source.outputAudioMixerGroup = audioGroupArray[(int)type + 3];
                    }
                    else
                    {
                        source.outputAudioMixerGroup = audioGroupArray[(int)type];
                    }
                }
                else
                {
                    source.outputAudioMixerGroup = audioGroupArray[(int)type];
                }
                source.clip = (AudioClip)go;
                source.Play();
                // If the player is already dead the slider sound is stopped right after it starts.
                if (RoleController.GetInstance.IsDead)
                {
                    source.Stop();
                }
            }
        });
    }

    /// <param name="limit">每个文件同时播放的个数</param>
    public void PlayAudio(AudioClip clip, AudioType type, Transform obj = null, uint audioId = 0, System.Action<bool> overAction = null, System.Action<AudioSource> audioAction = null, uint voiceId = 0, byte limit = 0)
    {
        // Synchronous variant for a clip that is already loaded; limits are counted by clip name,
        // and a null clip skips the limit check and goes to the warning branch.
        if (null == GlobalBehaviour.GetInstance)
            return;
        // Reaching the limit returns without calling overAction.
        if (limit > 0 && clip != null)
        {
            if (!audioCountDict.ContainsKey(clip.name))
            {
                audioCountDict.Add(clip.name, 0);
            }
            else
            {
                if (audioCountDict[clip.name] >= limit)
                {
                    return;
                }
            }
        }
        // The voice is recorded before the null check, so a missing clip still changes LastVoice.
        if (voiceId > 0)
        {
            lastVoice = voiceId;
            lastVoiceStr = null;
        }
        if (clip == null)
        {
            Debug.LogWarning("找不到音频文件");
            if (overAction != null)
                overAction(false);
        }
        else
        {
            GameObject obj_go = new GameObject(string.Format("Audio{0}", audioId));
            AudioController ctrl = obj_go.AddComponent<AudioController>();
            ctrl.Id = audioId;
            ctrl.OverAction = overAction;
            audioList.Add(ctrl);
            if (limit > 0)
            {
                ctrl.Path = clip.name;
                audioCountDict[clip.name]++;
            }
            AudioSource source = obj_go.AddComponent<AudioSource>();
            if (obj != null)
            {
                obj_go.transform.SetParent(obj);
                obj_go.transform.localPosition = Vector3.zero;
                source.spatialBlend = 1;
                source.dopplerLevel = 0.1f;
                source.rolloffMode = AudioRolloffMode.Linear;
                source.minDistance = 1;
                source.maxDistance = 25;
            }
            else
            {
                DontDestroyOnLoad(obj_go);
            }
            //音频输出控制
            if (type == AudioType.threeenvironment || type == AudioType.threenormal)
            {
                if (GamePrefs.Is3DEffect.IsOn)
                {
                    source.spatialize = true;
                    source.outputAudioMixerGroup = audioGroupArray[(int)type + 3];
                }
                else
                {
                    source.outputAudioMixerGroup = audioGroupArray[(int)type];
                }
            }
            else
            {
                source.outputAudioMixerGroup = audioGroupArray[(int)type];
            }
            source.clip = clip;
            if (audioAction != null)
                audioAction(source);
            if (source == null)
            {
                return;
            }
            source.Play();
        }
    }

    /// <summary>
    /// Looping sound that starts late and is removed at a set time: it is ignored when stay is
    /// greater than deldelay.
    /// </summary>
    public void PlayAudio(string path, AudioType type, Transform obj, uint audioId, float stay, float deldelay)
    {
        if (null == GlobalBehaviour.GetInstance || stay > deldelay)
            return;
        bool is3d = obj != null;
        GlobalBehaviour.GetInstance.LoadAsset<AudioClip>("Audios/" + Path.GetDirectoryName(path).Replace('\\', '/'), Path.GetFileName(path), (go) =>
        {
            if (is3d && obj == null)
            {
                return;
            }
            if (go == null)
            {
                Debug.LogWarningFormat("找不到音频文件: {0}", path);
            }
            else
            {
                GameObject obj_go = new GameObject(string.Format("Audio{0}", audioId));
                AudioController ctrl = obj_go.AddComponent<AudioController>();
                ctrl.Id = audioId;
                audioList.Add(ctrl);
                AudioSource source = obj_go.AddComponent<AudioSource>();
                if (obj != null)
                {
                    obj_go.transform.SetParent(obj);
                    obj_go.transform.localPosition = Vector3.zero;
                    source.spatialBlend = 1;
                    source.dopplerLevel = 0.1f;
                    source.rolloffMode = AudioRolloffMode.Linear;
                    source.minDistance = 1;
                    source.maxDistance = 25;
                }
                else
                {
                    DontDestroyOnLoad(obj_go);
                }
                //音频输出控制
                if (type == AudioType.threeenvironment || type == AudioType.threenormal)
                {
                    if (GamePrefs.Is3DEffect.IsOn)
                    {
                        source.spatialize = true;
                        source.outputAudioMixerGroup = audioGroupArray[(int)type + 3];
                    }
                    else
                    {
                        source.outputAudioMixerGroup = audioGroupArray[(int)type];
                    }
                }
                else
                {
                    source.outputAudioMixerGroup = audioGroupArray[(int)type];
                }
                source.clip = (AudioClip)go;
                // Starts after deldelay minus stay seconds; with stay 1 and deldelay 3 it waits 2
                // seconds, loops for about 1 second and is destroyed at 3 seconds.
                source.PlayDelayed(deldelay - stay);
                source.loop = true;
                // With deldelay 0 the object is not scheduled for destruction here, so the loop
                // continues.
                if (deldelay > 0)
                {
                    Destroy(source.gameObject, deldelay);
                }
            }
        });
    }

    /// <summary>
    /// Clip-based variant at a world position, always 3D and kept across scene loads; it takes no
    /// limit.
    /// </summary>
    public void PlayAudio(AudioClip clip, AudioType type, Vector3 pos, uint audioId = 0, System.Action<bool> overAction = null, System.Action<AudioSource> audioAction = null, uint voiceId = 0)
    {
        if (null == GlobalBehaviour.GetInstance)
            return;
        if (voiceId > 0)
        {
            lastVoice = voiceId;
            lastVoiceStr = null;
        }
        if (clip == null)
        {
            Debug.LogWarning("找不到音频文件");
            if (overAction != null)
                overAction(false);
        }
        else
        {
            GameObject obj_go = new GameObject(string.Format("Audio{0}", audioId));
            DontDestroyOnLoad(obj_go);
            AudioController ctrl = obj_go.AddComponent<AudioController>();
            ctrl.Id = audioId;
            ctrl.OverAction = overAction;
            audioList.Add(ctrl);
            AudioSource source = obj_go.AddComponent<AudioSource>();
            obj_go.transform.position = pos;
            source.spatialBlend = 1;
            source.dopplerLevel = 0.1f;
            source.rolloffMode = AudioRolloffMode.Linear;
            source.minDistance = 1;
            source.maxDistance = 25;
            if (type == AudioType.threeenvironment || type == AudioType.threenormal)
            {
                if (GamePrefs.Is3DEffect.IsOn)
                {
                    source.spatialize = true;
                    source.outputAudioMixerGroup = audioGroupArray[(int)type + 3];
                }
                else
                {
                    source.outputAudioMixerGroup = audioGroupArray[(int)type];
                }
            }
            else
            {
                source.outputAudioMixerGroup = audioGroupArray[(int)type];
            }
            source.clip = clip;
            if (audioAction != null)
                audioAction(source);
            if (source == null)
            {
                return;
            }
            source.Play();
        }
    }

    /// <summary>
    /// Looks up a voice line, plays it and returns its text, or returns null with a warning when
    /// the id is not in the Voice table.
    /// </summary>
    public string PlayAudioByVoiceId(uint voiceId, Transform trans = null, uint audioId = 0)
    {
        Voice voice = CTableManagerSys.GetInstance.GetRecord<Voice>(voiceId);
        if (voice == null)
        {
            Debug.LogWarning((object)("Voice表中找不到：" + voiceId.ToString()));
            return null;
        }
        string fileName = null;
        // The table path holds "%s", which becomes "Male" or "Female" according to the player's
        // gender.
        if (GlobalData.GetInstance.IsMale())
        {
            fileName = voice.path.Replace("%s", "Male");
        }
        else
        {
            fileName = voice.path.Replace("%s", "Female");
        }
        // Paths under "Voice/Tips" go to the story group; all other voice lines play as 3D
        // environment sounds, positioned on trans when one is given.
        AudioType type = AudioType.threeenvironment;

        if (fileName.StartsWith("Voice/Tips"))
        {
            type = AudioType.story;
        }

        // The sound is created with audio id 0, and voiceId is passed on so LastVoice follows this
        // line.
        PlayAudio(fileName, type, trans, 0, null, null, voiceId);
        return voice.content;
    }

    /// <summary>
    /// Same lookup as the Transform version, but the voice plays at a fixed world position.
    /// </summary>
    public string PlayAudioByVoiceId(uint voiceId, Vector3 pos, uint audioId = 0)
    {
        Voice voice = CTableManagerSys.GetInstance.GetRecord<Voice>(voiceId);
        if (voice == null)
        {
            Debug.LogWarning((object)("Voice表中找不到：" + voiceId.ToString()));
            return null;
        }
        string fileName = null;
        if (GlobalData.GetInstance.IsMale())
        {
            fileName = voice.path.Replace("%s", "Male");
        }
        else
        {
            fileName = voice.path.Replace("%s", "Female");
        }
        AudioType type = AudioType.threeenvironment;

        if (fileName.StartsWith("Voice/Tips"))
        {
            type = AudioType.story;
        }

        PlayAudio(fileName, type, pos, 0, null, null, voiceId);
        return voice.content;
    }

    /// <summary>
    /// True while any tracked controller still has this id; several sounds may share one id,
    /// including the default 0.
    /// </summary>
    public bool HasPlayingAudio(uint audioId)
    {
        return audioList.Find(x => x.Id == audioId) != null;
    }

    /// <summary>
    /// Asks every controller with the id to stop; removal from the list is left to RemoveAudio.
    /// </summary>
    public void StopAudio(uint audioId)
    {
        for (ushort i = 0; i < audioList.Count; i++)
        {
            if (audioList[i].Id == audioId)
            {
                audioList[i].Stop();
            }
        }
    }

    /// <summary>
    /// A name with an underscore carries two names: "forest_rain" gives built-in name "forest" and
    /// custom name "rain". Without an underscore both are the whole string.
    /// </summary>
    public void PlayBgMusic(string path, bool isGradual = true)
    {
        string musicFilePath = null;
        string oriPath = path;
        string customPath = path;
        int i = path.IndexOf('_');
        if (i >= 0)
        {
            oriPath = path.Substring(0, i);
            customPath = path.Substring(i + 1);
        }
        // With custom music on, the game folder's "music" directory is searched for the custom
        // name as .wav, then .ogg; if neither exists the built-in clip is used.
        if (GamePrefs.IsCustomMusic.IsOn)
        {
            string musicPath = GlobalBehaviour.GameRootPath + "music\\";
            musicFilePath = musicPath + customPath + ".wav";
            if (!File.Exists(musicFilePath))
                musicFilePath = musicPath + customPath + ".ogg";
            if (!File.Exists(musicFilePath))
                musicFilePath = null;
        }
        if (musicFilePath == null)
            path = oriPath;
        else
            path = customPath;

        // lastMusic holds the requested name so the load callback can drop results that arrive
        // after a newer request.
        lastMusic = path;
        // Any running fade is stopped before anything else so two fades never drive the music
        // volume at once.
        if (transMusicTask != null)
            StopCoroutine(transMusicTask);
        // Asking for the clip that is already loaded only restores full volume and resumes it if
        // stopped, without reloading.
        if (musicPlay.clip != null && musicPlay.clip.name.Equals(path))
        {
            musicPlay.volume = 1;
            if (!musicPlay.isPlaying)
                musicPlay.Play();
            return;
        }
        System.Action<Object> action = (obj) =>
        {
            if (obj == null)
            {
                Debug.LogWarningFormat("找不到音频文件: Music/{0}/{1}", path.Substring(0, 1).ToLowerInvariant(), path);
            }
            else
            {
                // A loaded clip whose name differs from the latest request is ignored; a clip with
                // an empty name is always accepted.
                if (lastMusic != obj.name && obj.name != string.Empty)
                    return;
                AudioClip clip = obj as AudioClip;
                if (transMusicTask != null)
                    StopCoroutine(transMusicTask);
                // With no previous clip the new one starts straight away; otherwise it either
                // fades across or is swapped at once, unloading the old clip's data.
                if (musicPlay.clip == null)
                {
                    musicPlay.clip = clip;
                    musicPlay.Play();
                }
                else
                {
                    if (isGradual)
                    {
                        transMusicTask = StartCoroutine(TransMusicClip(clip));
                    }
                    else
                    {
                        musicPlay.clip.UnloadAudioData();
                        musicPlay.volume = 1;
                        musicPlay.clip = clip;
                        musicPlay.Play();
                        Resources.UnloadUnusedAssets();
                    }
                }
            }
        };
        if (musicFilePath != null)
        {
            GlobalBehaviour.GetInstance.LoadCustomMusic(musicFilePath, action);
        }
        else
        {
            // Built-in music is grouped by the first letter of its name, lower-cased: "Forest"
            // loads from "Audios/Music/f". The name must not be empty.
            GlobalBehaviour.GetInstance.LoadAsset<AudioClip>("Audios/Music/" + path.Substring(0, 1).ToLowerInvariant(), path, action);
        }
    }

    /// <summary>
    /// Resumes the current clip, fading the volume up when isGradual is set.
    /// </summary>
    public void PlayBgMusic(bool isGradual = true)
    {
        if (transMusicTask != null)
            StopCoroutine(transMusicTask);
        if (isGradual)
        {
            transMusicTask = StartCoroutine(TransMusicClip(1));
        }
        else
        {
            musicPlay.volume = 1;
            musicPlay.Play();
        }
    }

    /// <summary>
    /// Fades the current clip out before switching. The volume falls by 0.017 each frame, so from 1
    /// it needs 59 frames, about one second at 60 frames per second; the source clamps volume at 0,
    /// which ends the loop.
    /// </summary>
    private IEnumerator TransMusicClip(AudioClip clip)
    {
        float step = 0.017f;
        while (musicPlay.volume > 0)
        {
            musicPlay.volume -= step;
            yield return null;
        }
        // The old clip's data is unloaded and unused assets are released only after the new clip
        // has been assigned.
        musicPlay.clip.UnloadAudioData();
        musicPlay.clip = clip;
        musicPlay.volume = 1;
        musicPlay.Play();
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Fades the music at 0.017 per frame: 0 fades out and stops, 1 fades up to full and calls
    /// Play, 2 fades out and pauses; other values do nothing.
    /// </summary>
    private IEnumerator TransMusicClip(ushort cmd) //0停止，1播放, 2暂停
    {
        float step = 0.017f;
        if (cmd == 0)
        {
            while (musicPlay.volume > 0)
            {
                musicPlay.volume -= step;
                yield return 0;
            }
            musicPlay.Stop();
        }
        else if (cmd == 1)
        {
            while (musicPlay.volume < 1)
            {
                musicPlay.volume += step;
                yield return null;
            }
            musicPlay.volume = 1;
            musicPlay.Play();
        }
        else if (cmd == 2)
        {
            while (musicPlay.volume > 0)
            {
                musicPlay.volume -= step;
                yield return null;
            }
            musicPlay.Pause();
        }
    }

    /// <summary>
    /// Stops the music, fading out first when isGradual is set; any running fade is cancelled.
    /// </summary>
    public void StopBgMusic(bool isGradual = true)
    {
        if (transMusicTask != null)
            StopCoroutine(transMusicTask);
        if (isGradual)
        {
            transMusicTask = StartCoroutine(TransMusicClip(0));
        }
        else
        {
            musicPlay.Stop();
        }
    }

    /// <summary>
    /// Pauses the music, fading out first when isGradual is set; any running fade is cancelled.
    /// </summary>
    public void PauseBgMusic(bool isGradual = true)
    {
        if (transMusicTask != null)
            StopCoroutine(transMusicTask);
        if (isGradual)
        {
            transMusicTask = StartCoroutine(TransMusicClip(2));
        }
        else
        {
            musicPlay.Pause();
        }
    }

    /// <summary>
    /// Name of the most recently requested music, after the custom or built-in choice.
    /// </summary>
    private string lastMusic;
    /// <summary>
    /// Handle of the running music fade, kept so a new request can cancel it.
    /// </summary>
    private Coroutine transMusicTask;

    /// <summary>
    /// Returns the clip name only while music is playing; a paused or stopped track gives null.
    /// </summary>
    public string GetBgMusicName()
    {
        if (musicPlay.isPlaying)
            return musicPlay.clip.name;
        return null;
    }

    #endregion

    #region 天气

    /// <summary>
    /// Weather type whose loop is playing; 0 means no weather. Both fields change only in the
    /// middle of a transition, after the old weather's end clip has finished.
    /// </summary>
    private ushort weatherType;
    private ushort weatherID;
    public ushort WeatherID
    {
        get { return weatherID; }
    }
    public ushort WeatherType
    {
        get { return weatherType; }
    }

    private Coroutine transWeatherTask;
    private System.Action transWeatherAction;
    /// <summary>
    /// Starts a weather transition, or, while one is running, keeps only the latest non-zero
    /// request to start when the current one ends. Type 0 stops the running transition and clears
    /// the weather at once, dropping any waiting request.
    /// </summary>
    public void SetWeather(ushort id, ushort type)
    {
        System.Action action = () =>
        {
            transWeatherTask = StartCoroutine(TransWeatherClip(id, type));
        };
        if (transWeatherTask == null)
        {
            action();
        }
        else
        {
            if (type == 0)
            {
                StopCoroutine(transWeatherTask);
                transWeatherAction = null;
                action();
            }
            else
            {
                transWeatherAction = action;
            }
        }
    }

    /// <summary>
    /// Runs one weather change: the old weather's end clip plays out, then the new start clip plays
    /// once, then the main clip loops. Clip names come from the type: type 3 uses "3_end",
    /// "3_start" and "3" in "Audios/Sound/Weather".
    /// </summary>
    private IEnumerator TransWeatherClip(ushort id, ushort type)
    {
        AudioClip curEndClip = null;
        AudioClip nextStartClip = null;
        AudioClip nextClip = null;
        // Both new clips are requested first so they can load while the old end clip plays.
        if (type != 0)
        {
            GlobalBehaviour.GetInstance.LoadAsset<AudioClip>("Audios/Sound/Weather", type + "_start", (Object obj) =>
            {
                nextStartClip = obj as AudioClip;
            });
            GlobalBehaviour.GetInstance.LoadAsset<AudioClip>("Audios/Sound/Weather", type.ToString(), (Object obj) =>
            {
                nextClip = obj as AudioClip;
            });
        }
        if (weatherType != 0)
        {
            GlobalBehaviour.GetInstance.LoadAsset<AudioClip>("Audios/Sound/Weather", weatherType + "_end", (Object obj) =>
            {
                curEndClip = obj as AudioClip;
            });
            // Each wait lasts until the matching load callback supplies a clip.
            while (curEndClip == null)
                yield return null;
            weatherPlay.loop = false;
            weatherPlay.clip = curEndClip;
            weatherPlay.Play();
            while (weatherPlay.isPlaying)
                yield return null;
        }
        // The new type and id are stored only after the old weather has finished, so WeatherType
        // reports the old value during its end clip.
        weatherType = type;
        weatherID = id;
        if (weatherType != 0)
        {
            while (nextStartClip == null)
                yield return null;
            weatherPlay.loop = false;
            weatherPlay.clip = nextStartClip;
            weatherPlay.Play();
            while (weatherPlay.isPlaying)
                yield return null;
            while (nextClip == null)
                yield return null;
            weatherPlay.loop = true;
            weatherPlay.clip = nextClip;
            weatherPlay.Play();
            // Type 3 also starts random thunder, which runs for as long as the weather type stays
            // 3.
            if (type == 3)
            {
                StartCoroutine(PlayThunderEffect());
            }
        }
        else
        {
            if (weatherPlay != null)
            {
                weatherPlay.Stop();
                weatherPlay.loop = false;
                weatherPlay.clip = null;
            }
        }
        // A request that came in during this transition starts its own transition now; otherwise
        // the handle is cleared so the next SetWeather starts at once.
        if (transWeatherAction != null)
        {
            System.Action action = transWeatherAction;
            transWeatherAction = null;
            action();
        }
        else
        {
            transWeatherTask = null;
        }
    }

    private IEnumerator PlayThunderEffect()
    {
        while (weatherType == 3)
        {
            // The integer form of Random.Range excludes its upper bound, so waits last 10 to 39
            // seconds and the thunder file is picked from 1 to 9.
            yield return new WaitForSeconds(Random.Range(10, 40));
            PlayAudio("Sound/Weather/Thunder/" + Random.Range(1, 10), AudioType.twoweather);
        }
    }
    #endregion

    /// <summary>
    /// Turns the manager's own listener on or off; does nothing before Start has created it.
    /// </summary>
    public void EnableAudioListener(bool isEnabled)
    {
        if (audioListener != null)
        {
            audioListener.enabled = isEnabled;
        }
    }

    /// <summary>
    /// Removes a controller from the tracked list and, when it was started with a limit, lowers
    /// that path's play count so new plays are allowed again.
    /// </summary>
    public void RemoveAudio(AudioController audioCtrl)
    {
        audioList.Remove(audioCtrl);
        //引用句柄计数
        if (!string.IsNullOrEmpty(audioCtrl.Path) && audioCountDict.ContainsKey(audioCtrl.Path))
        {
            audioCountDict[audioCtrl.Path]--;
        }
    }

    /// <summary>
    /// Number of one-off sounds still tracked, including stopped ones not yet removed.
    /// </summary>
    public int GetAudioCount()
    {
        return audioList.Count;
    }

    /// <summary>
    /// Converts a 0..10 level to decibels as log base 1.06 of level/10: 10 gives 0 dB, 5 about
    /// -11.9 dB, 1 about -39.5 dB, and 0 is set to -80 dB.
    /// </summary>
    private float VolumeToDb(int volume)
    {
        if (volume == 0)
        {
            return -80;
        }
        return (float)System.Math.Log(volume * 0.1f, 1.06f);
    }

    /// <summary>
    /// The first six values are indexes into audioGroupArray. The later names reuse the same
    /// numbers, so bgm and twonormal are equal values and cannot be told apart once passed in.
    /// </summary>
    public enum AudioType
    {
        twonormal = 0,
        twoenvironment,
        twoweather,
        threenormal,
        threeenvironment,
        story,
        //音量设置菜单的选项(AudioSetMenuUp/Down)：0音乐 1音效 2天气音效
        bgm = 0,
        othermusic = 1,
        weathermusic = 2,
        //剧情里的环绕音效和语音，走故事输出
        AudioForce = story,
        AudioVoice = story,
    }

    /// <summary>
    /// Menu-step by type: bgm, othermusic and weathermusic map to rows 0 to 2; values above 2 match
    /// no case and change nothing.
    /// </summary>
    public void AudioSetMenuUp(AudioType type)
    {
        AudioSetMenuUp((byte)type);
    }

    public void AudioSetMenuDown(AudioType type)
    {
        AudioSetMenuDown((byte)type);
    }

    /// <summary>
    /// 音频文件的时长(秒)
    /// </summary>
    public static float GetAudioLength(string path)
    {
        // length is only set inside the load callback, so the result is the clip length only if
        // LoadAsset runs the callback before returning; otherwise it is 0.
        float length = 0;
        if (GlobalBehaviour.GetInstance != null)
        {
            GlobalBehaviour.GetInstance.LoadAsset<AudioClip>("Audios/" + Path.GetDirectoryName(path).Replace('\\', '/'), Path.GetFileName(path), (go) =>
            {
                AudioClip clip = go as AudioClip;
                if (clip != null)
                {
                    length = clip.length;
                }
            });
        }
        return length;
    }
}
