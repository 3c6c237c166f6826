/*
 * Root MonoBehaviour of the scene. Awake registers the singleton and reads setting.ini. Start
 * installs keyboard and joystick input, creates the hidden input field, loads the config tables
 * and opens the login layer. Each frame, Update polls input, handles the F11 repeat, pumps network
 * messages and then fires speech-end callbacks; LateUpdate clears per-frame key state. All speech
 * goes through GetText, which picks English, Traditional Chinese or Chinese. Map loading, home
 * furniture, request coroutines waiting in cmdDict, and logout teardown all share the state kept
 * here.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 游戏状态（登录流程）
/// </summary>
public enum GAMESTATE
{
    NONE,
    LOGIN,
    GET_ROLE_DONE,
}

/// <summary>
/// 全局设置（渠道），由 setting.ini [Global] 读入
/// </summary>
public class GlobalSettings
{
    /// <summary>
    /// The default is replaced only when the [Global] Channel value parses in ReadSetting.
    /// </summary>
    public Channel Channel = Channel.ShouChuang;
}

/// <summary>
/// 场景根对象：读设置、加载配置表、键盘输入、语音播报、界面管理、网络消息泵、地图加载
/// </summary>
public class GlobalBehaviour : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy. Unlike the other singletons it is never created on
    /// demand, so it is null before Awake.
    /// </summary>
    private static GlobalBehaviour instance;
    public static GlobalBehaviour GetInstance
    {
        get { return instance; }
    }

    /// <summary>游戏根目录(setting.ini、Voice\、music\ 所在目录)，以 / 结尾</summary>
    public static string GameRootPath = Application.dataPath + "/";

    /// <summary>登录服务器地址，setting.ini [Normal] ServerIP</summary>
    public static string ip = "127.0.0.1";
    /// <summary>官网地址，setting.ini [Normal] OfficialWebsite</summary>
    public static string official_website = "http://127.0.0.1/";
    /// <summary>平台服务器地址，setting.ini [Normal] ServerWebsite</summary>
    public static string server_website = "http://127.0.0.1/";
    /// <summary>网站的主机名，setting.ini [Normal] WebHost；网址用IP访问时随请求带上 Host 头</summary>
    private static string webHost = "";

    /// <summary>
    /// Reset to NONE in Awake and set to LOGIN by BackLogin.
    /// </summary>
    public static GAMESTATE GameState = GAMESTATE.NONE;

    public GlobalSettings globalSettings = new GlobalSettings();

    #region 账号信息
    public uint userID;
    public string account = "";
    /// <summary>密码MD5(网站接口用)</summary>
    public string pwd = "";
    /// <summary>区号</summary>
    public ushort serverId;
    public uint serverVersion;
    public bool isWeChat;
    public byte realnameType;
    #endregion

    #region 状态
    public bool isFocus = true;
    public bool isquiting;
    public bool isLoading;
    public bool CtrlKeyDown;
    public bool IsGuiding;
    public GuidBase guidLayer;
    public bool IsLastHangUp;
    public uint LastHangUpId;
    #endregion

    #region 实时语音
    /// <summary>
    /// Set by RoleController's mic toggle and cleared when a voice room is exited.
    /// </summary>
    public bool isOpenMic;
    /// <summary>0无 1队伍 2帮派</summary>
    public int curRealVoiceType;
    /// <summary>
    /// Room to join once the current room's exit completes: 1 team, 2 gang, 0 none. It is consumed
    /// by OnExitRoomComplete.
    /// </summary>
    public int readyToJoinVoice;
    /// <summary>
    /// Team voice ID or union ID of the joined room; 0 when in no room.
    /// </summary>
    public uint currealId;
    #endregion

    /// <summary>RequestServerYieldReturn 的等待表：key = 时间戳*100000 + 回包param*100 + 回包cmd</summary>
    public Dictionary<long, IEnumerator> cmdDict = new Dictionary<long, IEnumerator>();

    /// <summary>当前地图的区域对象</summary>
    public Dictionary<string, GameObject> mapRegionDict = new Dictionary<string, GameObject>();
    public string curMapName;
    /// <summary>
    /// True until the first map load after startup or BackLogin. It decides whether LoadScene
    /// clears map data and what first flag is sent to the server.
    /// </summary>
    private bool firstLoadMap = true;

    public bool UseEnglish
    {
        get { return GamePrefs.IsUseEnglish; }
    }

    public bool UseTraditional
    {
        // English takes precedence; Traditional applies only to Chinese output.
        get { return !UseEnglish && GamePrefs.IsUseTraditional; }
    }

    void Awake()
    {
        // The singleton and the settings are ready before any Start runs.
        instance = this;
        GameState = GAMESTATE.NONE;
        ReadSetting();
    }

    void Start()
    {
        //键盘
        KeyInput.SetHook();
        JoystickInput.Init();

        //输入框
        GameObject inputObj = new GameObject("InputField");
        // The input field stays inactive until ShowInput. Its active state is the open-or-closed
        // flag that UpdateInput checks.
        inputInstance = inputObj.AddComponent<InputField>();
        inputObj.SetActive(false);

        //配置表
        CTableManagerSys.GetInstance.LoadAll();

        // The login layer opens only after every table has loaded.
        LoadUI<LoginLayer>();
    }

    /// <summary>
    /// 读取 setting.ini 中启动所需的设置
    /// </summary>
    private void ReadSetting()
    {
        string iniPath = GamePrefs.iniPath;
        // Each key falls back to the current value when missing, so the defaults above stay in
        // effect.
        ip = INIOperationClass.INIGetStringValue(iniPath, "Normal", "ServerIP", ip);
        official_website = INIOperationClass.INIGetStringValue(iniPath, "Normal", "OfficialWebsite", official_website);
        server_website = INIOperationClass.INIGetStringValue(iniPath, "Normal", "ServerWebsite", server_website);
        webHost = INIOperationClass.INIGetStringValue(iniPath, "Normal", "WebHost", "");
        // A missing or unparsable version leaves serverVersion at 0, because TryParse writes 0 on
        // failure.
        uint.TryParse(INIOperationClass.INIGetStringValue(iniPath, "Normal", "ServerVersion", "0"), out serverVersion);
        Channel channel;
        // Enum.TryParse is case-sensitive and also accepts a numeric string; a name that does not
        // parse keeps the default channel.
        if (Enum.TryParse(INIOperationClass.INIGetStringValue(iniPath, "Global", "Channel", globalSettings.Channel.ToString()), out channel))
        {
            globalSettings.Channel = channel;
        }
    }

    void Update()
    {
        // Input state is refreshed first so UpdateInput and the F11 check see this frame's keys.
        JoystickInput.UpdateAxis();
        KeyInput.UpdatePressKey();

        UpdateInput();

        //F11 重复朗读最近一条提示(AudioManager.LastVoice：引导语音、消息播报等)
        if (KeyInput.GetKeyDown(KeyCode.F11) && AudioManager.GetInstance != null)
        {
            string lastVoice = AudioManager.GetInstance.LastVoice;
            if (!string.IsNullOrEmpty(lastVoice))
            {
                // LastVoice is already in the spoken language, so it is passed as both texts;
                // PlayTts interrupts current speech.
                PlayTts(lastVoice, lastVoice);
            }
        }

        //网络消息
        NetClient.Update();

        // Runs after network handling, so callbacks queued by this frame's messages can fire in
        // the same frame if the engine is idle.
        UpdateTtsEnd();
    }

    void LateUpdate()
    {
        // Runs after every Update, so per-frame key state is cleared only once all scripts have
        // read it.
        KeyInput.LateUpdateCancelKey();
    }

    void OnDestroy()
    {
        // Releases the keyboard hook and the connection; the singleton is cleared only if it is
        // this instance.
        KeyInput.Unhook();
        NetClient.Close();
        if (instance == this)
        {
            instance = null;
        }
    }

    #region 语音播报
    /// <summary>
    /// Callbacks waiting for the speech engine to go idle. PlayTts and PlayMsgTts add to it, and
    /// UpdateTtsEnd empties it.
    /// </summary>
    private List<Action> ttsEndList = new List<Action>();

    /// <summary>
    /// With English on and en null, cn is returned unconverted. With Traditional on, cn is
    /// converted; a null cn returns null.
    /// </summary>
    private string GetText(string cn, string en)
    {
        if (UseEnglish && en != null)
        {
            return en;
        }
        if (UseTraditional && cn != null)
        {
            return CUtility.ToTraditional(cn);
        }
        return cn;
    }

    /// <summary>
    /// 立即播报(打断正在播报的内容)，按语言选中文或英文；en 为空时播中文
    /// </summary>
    public void PlayTts(string cn, string en = null, Action onEnd = null)
    {
        // Empty text skips speech, but onEnd is still queued and fires on the next idle frame.
        string text = GetText(cn, en);
        if (!string.IsNullOrEmpty(text))
        {
            PlatformAdaptManage.GetInstance.PlayTextSound(text);
        }
        if (onEnd != null)
        {
            ttsEndList.Add(onEnd);
        }
    }

    /// <summary>
    /// 播报 cn/en 后接 str
    /// </summary>
    public void PlayTtsFormat(string cn, string en, string str)
    {
        PlayTts(cn + str, en + str);
    }

    /// <summary>
    /// 消息播报：排在正在播报的内容之后；stopPrev 打断之前的播报；tips 记为最近一条提示(AudioManager.LastVoice)
    /// </summary>
    public void PlayMsgTts(string cn, string en = null, Action onEnd = null, bool tips = true, bool stopPrev = false)
    {
        string text = GetText(cn, en);
        if (!string.IsNullOrEmpty(text))
        {
            // stopPrev uses the interrupting call; otherwise the text is queued behind current
            // speech.
            if (stopPrev)
            {
                PlatformAdaptManage.GetInstance.PlayTextSound(text);
            }
            else
            {
                PlatformAdaptManage.GetInstance.PlayQuqueTextSound(text);
            }
            if (tips && AudioManager.GetInstance != null)
            {
                // Stores the text in the chosen language, which is what F11 repeats.
                AudioManager.GetInstance.LastVoice = text;
            }
        }
        if (onEnd != null)
        {
            ttsEndList.Add(onEnd);
        }
    }

    /// <summary>
    /// Keeps the tips choice with no end callback.
    /// </summary>
    public void PlayMsgTts(string cn, string en, bool tips)
    {
        PlayMsgTts(cn, en, null, tips);
    }

    /// <summary>
    /// Chinese only; en is null, so English users also hear cn.
    /// </summary>
    public void PlayMsgTts(string cn, Action onEnd)
    {
        PlayMsgTts(cn, null, onEnd);
    }

    /// <summary>
    /// 播报结束的回调：语音引擎空闲后调用
    /// </summary>
    private void UpdateTtsEnd()
    {
        // Waits while the common TTS channel is busy. Once idle, every queued callback fires,
        // including callbacks for messages queued later.
        if (ttsEndList.Count == 0 || PlatformAdaptManage.GetInstance.IsTtsBusy(PlatformAdaptManage.E_TTS_TYPE.ETT_COMMON))
        {
            return;
        }
        // A snapshot is taken and the list cleared before invoking, so a callback that queues new
        // speech with onEnd waits for the next idle instead of changing the list being iterated.
        Action[] actions = ttsEndList.ToArray();
        ttsEndList.Clear();
        foreach (Action action in actions)
        {
            action();
        }
    }

    /// <summary>
    /// 翻译聊天内容并播报。翻译服务不可用时播报原文并原样返回
    /// </summary>
    public void Translate(string text, Action<string> onTranslate = null)
    {
        // Empty text returns without calling onTranslate.
        if (string.IsNullOrEmpty(text))
        {
            return;
        }
        // The text is spoken as-is in both languages and handed back unchanged.
        PlayMsgTts(text, text);
        if (onTranslate != null)
        {
            onTranslate(text);
        }
    }
    #endregion

    #region 界面
    /// <summary>
    /// 打开界面：新建以界面类名命名的对象并挂上界面组件
    /// </summary>
    public T LoadUI<T>() where T : UIBase
    {
        // Every call creates a new object and component, even if one is already open; use
        // GetUILayer to find an existing one.
        GameObject obj = new GameObject(typeof(T).Name);
        return obj.AddComponent<T>();
    }

    /// <summary>
    /// 取已打开的界面，没有返回null
    /// </summary>
    public T GetUILayer<T>() where T : UIBase
    {
        List<UIBase> list = UIBase.GetUIList();
        // Scans from the end, so the last matching entry in UIBase's list wins; `as T` also
        // matches subclasses.
        for (int i = list.Count - 1; i >= 0; i--)
        {
            T layer = list[i] as T;
            if (layer != null)
            {
                return layer;
            }
        }
        return null;
    }

    /// <summary>
    /// 关闭属于某个NPC的界面(0为非NPC界面)
    /// </summary>
    public void DelUILayer(uint npcId)
    {
        // Iterates a copy, so the loop is unaffected if DestroySelf changes UIBase's list.
        List<UIBase> list = new List<UIBase>(UIBase.GetUIList());
        foreach (UIBase layer in list)
        {
            if (layer != null && layer.npcId == npcId)
            {
                layer.DestroySelf(false);
            }
        }
    }

    public void SetWindowText(string title)
    {
        // A null or empty title falls back to a fixed default.
        WindowPlatformAdaptManage.Win32Help.SetWindowText(string.IsNullOrEmpty(title) ? "Dreamland" : title);
    }
    #endregion

    #region 输入框
    /// <summary>输入框对象，打开时处于激活状态</summary>
    public InputField inputInstance;
    /// <summary>输入框刚关闭(用于屏蔽同一个回车)</summary>
    public bool OnInputClose;
    /// <summary>下一次输入强制为英文数字输入(关闭输入法)</summary>
    public bool ForceInputNum;

    /// <summary>
    /// State of the open input session. CloseInput clears the prompts, callback and text; the limit
    /// and content type stay until the next ShowInput.
    /// </summary>
    private string[] inputTts;
    private Action<string> inputCallback;
    private int inputLimit;
    private InputField.ContentType inputContentType;
    /// <summary>输入框里的文字</summary>
    private string inputText = "";

    /// <summary>
    /// 打开输入框。tts: {中文提示, 中文取消, 英文提示, 英文取消}；回车确认后回调输入内容，Esc取消
    /// </summary>
    public void ShowInput(string[] tts, Action<string> callback, int characterLimit = 0, string text = "", InputField.ContentType contentType = InputField.ContentType.Standard)
    {
        // Overwrites any session already open, so the previous callback is lost.
        inputTts = tts;
        inputCallback = callback;
        inputLimit = characterLimit;
        inputContentType = contentType;
        inputText = text ?? "";
        OnInputClose = false;
        // ForceInputNum turns the IME off for this input only; CloseInput turns it back on and
        // clears the flag.
        if (ForceInputNum)
        {
            PlatformAdaptManage.GetInstance.SetImeEnable(false);
        }
        inputInstance.gameObject.SetActive(true);
        // Speaks entry 0 (Chinese prompt) or entry 2 (English prompt).
        PlayTts(GetInputTts(0), GetInputTts(2));
    }

    private string GetInputTts(int index)
    {
        // A missing array or a short one yields null. With only two entries, English users hear
        // the Chinese prompt, because GetText falls back to cn.
        return inputTts != null && inputTts.Length > index ? inputTts[index] : null;
    }

    /// <summary>
    /// 键入输入框的文字(替换原有内容)，回车后提交
    /// </summary>
    public void TypeInput(string text)
    {
        // Replaces the whole text rather than appending, after filtering.
        inputText = FilterInput(text ?? "");
    }

    private string FilterInput(string text)
    {
        // Keeps digits, and keeps '-' only as the first kept character: "a-1-2" becomes "-12".
        // char.IsDigit also accepts non-ASCII digits.
        if (inputContentType == InputField.ContentType.IntegerNumber)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            foreach (char c in text)
            {
                if (char.IsDigit(c) || (c == '-' && sb.Length == 0))
                {
                    sb.Append(c);
                }
            }
            text = sb.ToString();
        }
        else if (inputContentType == InputField.ContentType.Alphanumeric)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            foreach (char c in text)
            {
                // Keeps ASCII letters and digits only: "ab c1!" becomes "abc1".
                if ((c >= '0' && c <= '9') || (c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z'))
                {
                    sb.Append(c);
                }
            }
            text = sb.ToString();
        }
        // The limit applies after filtering, and 0 means no limit: a limit of 3 turns "12345" into
        // "123".
        if (inputLimit > 0 && text.Length > inputLimit)
        {
            text = text.Substring(0, inputLimit);
        }
        return text;
    }

    private void UpdateInput()
    {
        if (inputInstance == null || !inputInstance.gameObject.activeSelf)
        {
            return;
        }
        // Reads Unity's Input directly, not KeyInput. The callback and text are captured first
        // because CloseInput clears them, and the callback runs after closing so it can open a new
        // input.
        if (Input.GetKeyDown(KeyCode.Return))
        {
            Action<string> callback = inputCallback;
            string text = inputText;
            CloseInput();
            if (callback != null)
            {
                callback(text);
            }
        }
        else if (Input.GetKeyDown(KeyCode.Escape))
        {
            // The cancel prompts (entries 1 and 3) are captured before CloseInput nulls the array.
            string cn = GetInputTts(1), en = GetInputTts(3);
            CloseInput();
            PlayTts(cn, en);
        }
    }

    private void CloseInput()
    {
        inputInstance.gameObject.SetActive(false);
        inputCallback = null;
        inputTts = null;
        inputText = "";
        // Lets other handlers ignore the same Return press that closed the input.
        OnInputClose = true;
        if (ForceInputNum)
        {
            ForceInputNum = false;
            PlatformAdaptManage.GetInstance.SetImeEnable(true);
        }
    }
    #endregion

    #region 资源
    /// <summary>
    /// Placeholder assets cached by bundle, name and type.
    /// </summary>
    private Dictionary<string, UnityEngine.Object> assetDict = new Dictionary<string, UnityEngine.Object>();

    /// <summary>
    /// 从资源包加载资源。资源包不随客户端发布：回调拿到一个空白的占位资源
    /// </summary>
    public void LoadAsset<T>(string bundlePath, string assetName, Action<UnityEngine.Object> callback) where T : UnityEngine.Object
    {
        // For example, bundle "ui", asset "icon" and type Sprite give the key "ui:icon:Sprite";
        // the same name with another type gets its own entry.
        string key = bundlePath + ":" + assetName + ":" + typeof(T).Name;
        UnityEngine.Object asset;
        // A cached entry that Unity has destroyed compares equal to null and is rebuilt.
        if (!assetDict.TryGetValue(key, out asset) || asset == null)
        {
            if (typeof(T) == typeof(GameObject))
            {
                // GameObject placeholders are created inactive and named after the asset.
                GameObject go = new GameObject(assetName);
                go.SetActive(false);
                asset = go;
            }
            else
            {
                // Other types are built with their parameterless constructor and named
                // "bundle/asset".
                asset = (UnityEngine.Object)Activator.CreateInstance(typeof(T));
                asset.name = bundlePath + "/" + assetName;
            }
            assetDict[key] = asset;
        }
        if (callback != null)
        {
            // The callback runs synchronously, before LoadAsset returns.
            callback(asset);
        }
    }

    /// <summary>
    /// 加载 GameRootPath/music/ 下的自定义背景音乐(占位音频)
    /// </summary>
    public void LoadCustomMusic(string path, Action<UnityEngine.Object> callback)
    {
        // A missing file gives the callback null, not a placeholder.
        if (!File.Exists(path))
        {
            Debug.LogWarningFormat("找不到音乐文件: {0}", path);
            if (callback != null)
            {
                callback(null);
            }
            return;
        }
        // Keyed by file name without extension, so "a/x.mp3" and "b/x.ogg" share the entry
        // "music:x:AudioClip".
        LoadAsset<AudioClip>("music", Path.GetFileNameWithoutExtension(path), callback);
    }
    #endregion

    #region 地图
    /// <summary>
    /// 加载地图场景：记录地图，加载完成后通知服务器
    /// </summary>
    public void LoadScene(string mapName, float x, float z)
    {
        // Per-map data is cleared only on map switches, not on the first load after login.
        if (!firstLoadMap)
        {
            //地图切换需要重置的数据
            GlobalData.ClearData();
        }
        // Stays true until the coroutine finishes; CheckMapRegion reports it.
        isLoading = true;
        curMapName = mapName;
        StartCoroutine(LoadSceneIEnumerator(mapName, x, z));
    }

    private IEnumerator LoadSceneIEnumerator(string mapName, float x, float z)
    {
        //场景资源不随客户端发布：地图没有区域对象
        foreach (GameObject region in mapRegionDict.Values)
        {
            if (region != null)
            {
                Destroy(region);
            }
        }
        mapRegionDict.Clear();
        // Waits one frame, since Destroy completes at the end of the frame.
        yield return null;

        Debug.LogFormat("地图加载完成 {0} ({1},{2})", mapName, x, z);
        isLoading = false;
        // first is 1 only for the first load since startup or BackLogin, and the flag is cleared
        // right after.
        NetClient.ClientSendCommand(new MapDataClientCmd.stLoadMapOKDataUserCmd { first = (byte)(firstLoadMap ? 1 : 0) });
        firstLoadMap = false;
    }

    /// <summary>
    /// 地图加载中时角色不做任何事
    /// </summary>
    public bool CheckMapRegion(float x, float z)
    {
        // True while a map is loading.
        return isLoading;
    }
    #endregion

    #region 家园
    /// <summary>
    /// 家园信息或家具变化后刷新家园场景中的对象
    /// </summary>
    public void HandleHomeOp(RelationClientCmd.stHomeBuildClinetCmd cmd = null)
    {
        // Nothing happens until home info has been received.
        RelationClientCmd.stHomeInfoClinetCmd info = GlobalData.GetInstance.curHomeInfo;
        if (info == null)
        {
            return;
        }
        // With no command, only the GuZheng objects are refreshed from the existing furniture.
        if (cmd != null)
        {
            //象棋与大话骰子的对局消息交给棋桌、酒桌（对局开始时data1为1表示自己执红/先手，骰子点数按字节放在data2）
            switch ((RelationClientCmd.eHomeOp)cmd.op)
            {
                case RelationClientCmd.eHomeOp.eHomeOp_wantChess:
                    ChessLayer.handleHomeHostWantChessWithMe(cmd.userID);
                    return;
                case RelationClientCmd.eHomeOp.eHomeOp_chessBegin:
                    ChessLayer.OnStartChess(cmd.userID, cmd.build.data1 != 0);
                    return;
                case RelationClientCmd.eHomeOp.eHomeOp_chessMove:
                    ChessLayer.handleChessMove(cmd.build.data1, cmd.build.data2);
                    return;
                case RelationClientCmd.eHomeOp.eHomeOp_chessGameOver:
                    ChessLayer.staticHandleGameOver(cmd.userID);
                    return;
                case RelationClientCmd.eHomeOp.eHomeOp_chessQuit:
                    ChessLayer.handleChessQuit();
                    return;
                case RelationClientCmd.eHomeOp.eHomeOp_wantDice:
                    DiceLayer.handleHomeHostWantDiceWithMe(cmd.userID);
                    return;
                case RelationClientCmd.eHomeOp.eHomeOp_diceBegin:
                    // data2 packs three dice, low byte first: 0x030502 gives 2, 5, 3.
                    DiceLayer.OnStartDice(cmd.userID, cmd.build.data1 != 0, (byte)cmd.build.data2, (byte)(cmd.build.data2 >> 8), (byte)(cmd.build.data2 >> 16));
                    return;
                case RelationClientCmd.eHomeOp.eHomeOp_diceMove:
                    DiceLayer.handleDiceMove((byte)cmd.build.data1, (byte)cmd.build.data2);
                    return;
                case RelationClientCmd.eHomeOp.eHomeOp_diceGameOver:
                    DiceLayer.staticHandleGameOver(cmd.userID, (byte)cmd.build.data2, (byte)(cmd.build.data2 >> 8), (byte)(cmd.build.data2 >> 16));
                    return;
                case RelationClientCmd.eHomeOp.eHomeOp_wantChessReply:
                case RelationClientCmd.eHomeOp.eHomeOp_wantDiceReply:
                case RelationClientCmd.eHomeOp.eHomeOp_diceQuit:
                    //对方的回复与离开由对局开始、结束消息告知
                    return;
            }
            // The list is created on first use.
            if (info.homeBuild == null)
            {
                info.homeBuild = new List<RelationClientCmd.stHomeBuild>();
            }
            //家具按ID更新，value为0xFFFFFFFF时表示家具无效(移除)
            info.homeBuild.RemoveAll(x => x.id == cmd.build.id);
            if (cmd.build.value != 0xFFFFFFFF)
            {
                info.homeBuild.Add(cmd.build);
            }
            // The count is recomputed, and the byte cast wraps above 255.
            info.num = (byte)info.homeBuild.Count;
        }
        //家具处的家园建筑Npc：古筝(111)带上GuZheng，弹奏主人保存的曲谱(家具的value为曲谱位：1高级歌曲，2低级歌曲)
        foreach (RelationClientCmd.stHomeBuild build in info.homeBuild)
        {
            // Only furniture with id 111 is handled here.
            if (build.id != 111)
            {
                continue;
            }
            // The predicate is false only for an NPC with data ID 2290 whose x and z, truncated to
            // uint, equal the furniture's.
            NpcController npc = NpcController.ExecAllNpc(x => !(x.dataId == 2290 && (uint)x.transform.position.x == (uint)build.x && (uint)x.transform.position.z == (uint)build.z));
            if (npc == null)
            {
                continue;
            }
            GuZheng zither = npc.GetComponent<GuZheng>();
            if (zither == null)
            {
                zither = npc.gameObject.AddComponent<GuZheng>();
            }
            // The furniture value is truncated to a byte.
            zither.value = (byte)build.value;
            // Registering the NPC object in mapRegionDict means the next map load destroys it with
            // the other region objects.
            mapRegionDict["GuZheng" + npc.id] = npc.gameObject;
        }
        // Every GuZheng in the region table reapplies its stored value, including ones registered
        // by earlier calls.
        foreach (GameObject region in mapRegionDict.Values)
        {
            if (region == null)
            {
                continue;
            }
            GuZheng guZheng = region.GetComponent<GuZheng>();
            if (guZheng != null)
            {
                guZheng.SetValue(guZheng.value);
            }
        }
    }

    /// <summary>
    /// 演奏一段古筝曲谱
    /// </summary>
    public void PlayGuZheng(string score)
    {
        // Null or whitespace scores are ignored.
        if (string.IsNullOrWhiteSpace(score))
        {
            return;
        }
        // Each call makes its own temporary object, so several pieces can play at once.
        GameObject obj = new GameObject("GuZheng");
        GuZheng guZheng = obj.AddComponent<GuZheng>();
        guZheng.score = score;
        StartCoroutine(PlayGuZhengIEnumerator(guZheng));
    }

    private IEnumerator PlayGuZhengIEnumerator(GuZheng guZheng)
    {
        // Waits for the nested Play enumerator; the Unity null check covers an object destroyed
        // during playback.
        yield return guZheng.Play();
        if (guZheng != null)
        {
            Destroy(guZheng.gameObject);
        }
    }
    #endregion

    #region 网络请求
    /// <summary>
    /// 向服务器请求并等待回包：在协程里 yield return，回包解析到 recv 后协程继续
    /// </summary>
    public static KeyValuePair<stNullClientCmd, stNullClientCmd> RequestServerYieldReturn(stNullClientCmd send, stNullClientCmd recv)
    {
        // Only pairs the commands; RequestServer sends the request when the coroutine yields this
        // pair. A null recv makes the reply key use the send command's IDs.
        return new KeyValuePair<stNullClientCmd, stNullClientCmd>(send, recv);
    }

    /// <summary>
    /// 运行一个请求协程：发送它 yield 出来的请求，并登记在 cmdDict 里等待回包
    /// </summary>
    public void RequestServer(IEnumerator itor)
    {
        // Runs the coroutine to its first yield. If it finished or yielded something else, nothing
        // is sent or registered.
        if (!itor.MoveNext() || !(itor.Current is KeyValuePair<stNullClientCmd, stNullClientCmd>))
        {
            return;
        }
        KeyValuePair<stNullClientCmd, stNullClientCmd> kv = (KeyValuePair<stNullClientCmd, stNullClientCmd>)itor.Current;
        NetClient.ClientSendCommand(kv.Key);
        stNullClientCmd recv = kv.Value ?? kv.Key;
        // For example, timestamp 5, param 3 and cmd 12 give 500312. Masking keeps the value
        // non-negative. The key stays unambiguous only while cmd is under 100 and param*100+cmd is
        // under 100000.
        long key = (kv.Key.dwTimestamp & 0x7fffffff) * 100000L + recv.gsParam * 100 + recv.gsCmd;
        // A waiter with the same key is replaced; BackLogin clears the whole table.
        cmdDict[key] = itor;
    }

    /// <summary>
    /// 网址以IP访问时带上网站的 Host 头
    /// </summary>
    public static void CheckAddHostOpen(Dictionary<string, string> headers)
    {
        // With no WebHost configured, the headers are left unchanged.
        if (!string.IsNullOrEmpty(webHost))
        {
            headers["Host"] = webHost;
        }
    }

    /// <summary>
    /// Same behaviour as CheckAddHostOpen.
    /// </summary>
    public static void CheckAddHostWWW(Dictionary<string, string> headers)
    {
        CheckAddHostOpen(headers);
    }
    #endregion

    #region 登录与退出
    /// <summary>
    /// 返回登录界面。disconnect 为 true 时断开连接回到账号登录，否则保持连接回到选择角色
    /// </summary>
    public void BackLogin(bool disconnect, bool isTip = true)
    {
        // Without disconnect the connection stays open, for returning to role selection.
        if (disconnect)
        {
            NetClient.Close();
        }
        GameState = GAMESTATE.LOGIN;
        // Pending request coroutines are dropped, so none resume after logout.
        cmdDict.Clear();
        IsGuiding = false;
        if (guidLayer != null)
        {
            Destroy(guidLayer.gameObject);
            guidLayer = null;
        }
        //清除角色和玩家数据
        GlobalData.ClearSys();
        RoleController.Destroy();
        // Iterates a copy, since layers are destroyed during the loop.
        foreach (UIBase layer in new List<UIBase>(UIBase.GetUIList()))
        {
            if (layer != null)
            {
                layer.DestroySelf(false);
            }
        }
        // The next LoadScene then skips ClearData and reports first=1.
        firstLoadMap = true;
        if (isTip)
        {
            PlayTts("返回登录", "Back to login");
        }
        LoadUI<LoginLayer>();
    }

    /// <summary>
    /// 退出游戏
    /// </summary>
    public void OnQuitGame()
    {
        // The flag is set before the connection closes, so code run during shutdown can tell it is
        // quitting.
        isquiting = true;
        NetClient.Close();
        Application.Quit();
    }

    /// <summary>
    /// 立即退出
    /// </summary>
    public void ForceQuit()
    {
        // Takes the same path as OnQuitGame.
        OnQuitGame();
    }
    #endregion
}
