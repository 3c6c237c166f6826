/*
 * Windows implementation of PlatformAdaptManage that sends text-to-speech work to the native
 * SapiInterface library and answers the other platform calls with Windows fallbacks. The
 * constructor sets an auth key and initialises the native engine with the process's top-level
 * window, found by Win32Help.GetProcessWnd, so it must run before any speech call. Play, stop,
 * speed, volume, pitch, voice-token and busy queries pass their E_TTS_TYPE straight through to the
 * matching native export. The clipboard goes through Unity's TextEditor and GUIUtility. Payment,
 * login and native-control requests only log or speak a notice. Win32Help wraps user32, kernel32
 * and imm32 for finding the window, toggling the input method and swapping the window procedure to
 * drop WM_CHAR.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Text;
using UnityEngine;

/// <summary>
/// windows平台适配管理,其它地方需要做操作请创建Window识别符文件
/// </summary>
public class WindowPlatformAdaptManage : PlatformAdaptManage
{
    /// <summary>
    /// Library name resolved by every TTS DllImport in this class, so renaming it changes which
    /// native module all speech calls load.
    /// </summary>
    public const string TtsLibName = "SapiInterface";
    const CharSet eCharSetCppSrcCode = CharSet.Auto;//c++端的编码格式    
    private const string AUTH_DEFAULT_KEY = "YOUR_TTS_AUTH_KEY";

    /// <summary>
    /// 设置授权
    /// </summary>
    /// <param name="szAuthKey"></param>
    /// <returns></returns>
    [DllImport(TtsLibName, EntryPoint = "TTsSetAuthKey", CharSet = CharSet.Ansi)]
    private static extern bool TTsSetAuthKey(string szAuthKey);

    /// <summary>
    /// TTsMultiInit takes a window handle and a version number. Every other TTsMulti import takes
    /// an E_TTS_TYPE, which the overrides below pass through unchanged from their callers.
    /// </summary>
    [DllImport(TtsLibName, EntryPoint = "TTsMultiInit", CallingConvention = CallingConvention.Cdecl)]
    private static extern bool TTsMultiInit(IntPtr hWnd, int nVer);
    /// <summary>
    /// The W entry points use CharSet.Unicode, so the text is marshalled as UTF-16 and non-ASCII
    /// speech text such as Chinese survives the call.
    /// </summary>
    [DllImport(TtsLibName, EntryPoint = "TTsMultiSoundAsyncW", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
    private static extern bool TTsMultiSoundAsyncW(string strTxt, E_TTS_TYPE eType);
    [DllImport(TtsLibName, EntryPoint = "TTsMultiSoundAsyncStopAllW", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
    private static extern bool TTsMultiSoundAsyncStopAllW(string strTxt, E_TTS_TYPE eType);
    [DllImport(TtsLibName, EntryPoint = "TTsMultiStopSound", CallingConvention = CallingConvention.Cdecl)]
    private static extern void TTsMultiStopSound(E_TTS_TYPE eType);
    [DllImport(TtsLibName, EntryPoint = "TTsMultiShowCfg", CallingConvention = CallingConvention.Cdecl)]
    private static extern void TTsMultiShowCfg(E_TTS_TYPE eType);
    [DllImport(TtsLibName, EntryPoint = "TTsMultiSetPlaySpeed", CallingConvention = CallingConvention.Cdecl)]
    private static extern bool TTsMultiSetPlaySpeed(int lSpeed, E_TTS_TYPE eType);
    [DllImport(TtsLibName, EntryPoint = "TTsMultiSetPlayVolume", CallingConvention = CallingConvention.Cdecl)]
    private static extern bool TTsMultiSetPlayVolume(int lVolume, E_TTS_TYPE eType);
    [DllImport(TtsLibName, EntryPoint = "TTsMultiSetPlayPitch", CallingConvention = CallingConvention.Cdecl)]
    private static extern bool TTsMultiSetPlayPitch(int lPitch, E_TTS_TYPE eType);
    [DllImport(TtsLibName, EntryPoint = "TTsMultiGetPlaySpeed", CallingConvention = CallingConvention.Cdecl)]
    private static extern int TTsMultiGetPlaySpeed(E_TTS_TYPE eType);
    [DllImport(TtsLibName, EntryPoint = "TTsMultiGetPlayVolume", CallingConvention = CallingConvention.Cdecl)]
    private static extern int TTsMultiGetPlayVolume(E_TTS_TYPE eType);
    [DllImport(TtsLibName, EntryPoint = "TTsMultiGetPlayPitch", CallingConvention = CallingConvention.Cdecl)]
    private static extern int TTsMultiGetPlayPitch(E_TTS_TYPE eType);
    /// <summary>
    /// CharSet.Auto marshals as UTF-16 on Windows. The caller supplies the StringBuilder that
    /// receives the token name, and the last argument is the size limit handed to the native side.
    /// </summary>
    [DllImport(TtsLibName, EntryPoint = "TTsMultiGetTokenName", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
    private static extern bool TTsMultiGetTokenName(E_TTS_TYPE eType, UInt16 wIdx, StringBuilder szOutToken, UInt16 wOutMaxBytesCount);
    [DllImport(TtsLibName, EntryPoint = "TTsMultiGetCurTokenName", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
    private static extern bool TTsMultiGetCurTokenName(E_TTS_TYPE eType, StringBuilder szOutToken, UInt16 wOutMaxBytesCount);
    [DllImport(TtsLibName, EntryPoint = "TTsMultiSetToken", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
    private static extern bool TTsMultiSetToken(E_TTS_TYPE eType, string szTokenName);
    [DllImport(TtsLibName, EntryPoint = "TTsMultiIsBusy", CallingConvention = CallingConvention.Cdecl)]
    private static extern bool TTsMultiIsBusy(E_TTS_TYPE eType);
    [DllImport(TtsLibName, EntryPoint = "TTsMultiGetNvda", CallingConvention = CallingConvention.Cdecl)]
    private static extern bool TTsMultiGetNvda(E_TTS_TYPE eType);
    [DllImport(TtsLibName, EntryPoint = "TTsMultiSetNvda", CallingConvention = CallingConvention.Cdecl)]
    private static extern bool TTsMultiSetNvda(E_TTS_TYPE eType, bool bCheck);

    /// <summary>
    /// One TextEditor is reused by every CopyToClipboard call as the vehicle for writing to the
    /// system clipboard.
    /// </summary>
    TextEditor textEditor = new TextEditor();

    /// <summary>
    /// Internal, so only code in this assembly can create the manager. The native engine is ready
    /// once the constructor returns.
    /// </summary>
    internal WindowPlatformAdaptManage()
    {

        // An exception thrown while setting the auth key is swallowed, so construction continues
        // and the init call below always runs.
        try
        {
            TTsSetAuthKey(AUTH_DEFAULT_KEY);
        }
        catch (Exception e)
        {
        }

        // Initialisation gets the handle of this process's top-level window. If GetProcessWnd
        // finds none, IntPtr.Zero is passed.
        TTsMultiInit(Win32Help.GetProcessWnd(), 6);
    }
    ~WindowPlatformAdaptManage()
    {
    }

    #region 播放文字
    /// <summary>
    /// Speaks through TTsMultiSoundAsyncStopAllW, unlike PlayQuqueTextSound, which uses
    /// TTsMultiSoundAsyncW. Both share the same text preparation.
    /// </summary>
    public override void PlayTextSound(string strPlayText, E_TTS_TYPE eType = E_TTS_TYPE.ETT_COMMON, bool copy = true)
    {
        // OriginalText is assigned before HandleText can rewrite strPlayText by ref, so it keeps
        // the caller's unprocessed text. With copy false, the previous OriginalText is kept.
        if (copy)
        {
            OriginalText = strPlayText;
        }
        HandleText(ref strPlayText);
        UnityEngine.Debug.Log(strPlayText);
        // The base class receives the processed text, not the original. The native call comes
        // after it.
        base.PlayTextSound(strPlayText, eType, copy);
        TTsMultiSoundAsyncStopAllW(strPlayText, eType);
    }

    /// <summary>
    /// Same preparation as PlayTextSound, but it ends in TTsMultiSoundAsyncW instead of the StopAll
    /// variant.
    /// </summary>
    public override void PlayQuqueTextSound(string strPlayText, E_TTS_TYPE eType = E_TTS_TYPE.ETT_COMMON, bool copy = true)
    {
        if (copy)
        {
            OriginalText = strPlayText;
        }
        HandleText(ref strPlayText);
        UnityEngine.Debug.Log(strPlayText);
        base.PlayQuqueTextSound(strPlayText, eType, copy);
        TTsMultiSoundAsyncW(strPlayText, eType);
    }

    #endregion

    #region 平台身份识别 
    /// <summary>
    /// 平台身份识别
    /// </summary>
    /// <returns>string</returns>
    public override string PlatformIdentity()
    {
        return "";
    }
    #endregion
    #region 设置播放共通

    public override bool SetPlaySpeed(int nSpeed, E_TTS_TYPE eType)
    {
        return TTsMultiSetPlaySpeed(nSpeed, eType);
    }
    public override bool SetPlayVolume(int nVolume, E_TTS_TYPE eType)
    {
        return TTsMultiSetPlayVolume(nVolume, eType);
    }
    public override bool SetPlayPitch(int nPitch, E_TTS_TYPE eType)
    {
        return TTsMultiSetPlayPitch(nPitch, eType);
    }
    internal override int GetPlaySpeed(E_TTS_TYPE eType)
    {
        return TTsMultiGetPlaySpeed(eType);
    }
    internal override int GetPlayVolume(E_TTS_TYPE eType)
    {
        return TTsMultiGetPlayVolume(eType);
    }
    internal override int GetPlayPitch(E_TTS_TYPE eType)
    {
        return TTsMultiGetPlayPitch(eType);
    }
    /// <summary>
    /// Collects voice token names by asking for index 0, 1, 2 and so on until the native call
    /// returns false, capped at 64 entries. For example, if the engine reports three tokens, calls
    /// for indices 0 to 2 succeed, the call for index 3 fails, and the list holds three names.
    /// </summary>
    internal override System.Collections.Generic.List<string> GetAllToken(E_TTS_TYPE eType)
    {
        System.Collections.Generic.List<string> Tokens = new System.Collections.Generic.List<string>();
        for (UInt16 i = 0; i < 64; i++)
        {
            // A fresh 1024-capacity builder is made for each index, and its capacity is passed as
            // the size limit, so no name from an earlier index is left in the buffer.
            StringBuilder TempToken = new StringBuilder(1024);
            if (false == TTsMultiGetTokenName(eType, i, TempToken, (UInt16)TempToken.Capacity))
            { break; }
            Tokens.Add(TempToken.ToString());
        }
        return Tokens;
    }
    internal override string GetCurToken(E_TTS_TYPE eType)
    {
        StringBuilder TempToken = new StringBuilder(1024);
        // If the native call fails, an empty string is returned instead of whatever the buffer
        // holds.
        if (false == TTsMultiGetCurTokenName(eType, TempToken, (UInt16)TempToken.Capacity))
        {
            return "";
        }
        return TempToken.ToString();
    }
    internal override bool SetToken(E_TTS_TYPE eType, string strToken)
    {
        return TTsMultiSetToken(eType, strToken);
    }
    public override void StopTextSoundPlay(E_TTS_TYPE eType)
    {
        TTsMultiStopSound(eType);
    }

    internal override bool IsTtsBusy(E_TTS_TYPE eType)
    {
        return TTsMultiIsBusy(eType);
    }

    public override bool GetUseNvda(E_TTS_TYPE eType)
    {
        return TTsMultiGetNvda(eType);
    }
    public override bool SetUseNvda(E_TTS_TYPE eType, bool bCheck)
    {
        return TTsMultiSetNvda(eType, bCheck);
    }
    #endregion

    #region 弹出设置界面
    /// <summary>
    /// The parameterless overload opens the configuration for ETT_COMMON.
    /// </summary>
    public override void ShowWindow()
    {
        TTsMultiShowCfg(E_TTS_TYPE.ETT_COMMON);
    }
    public override void ShowWindow(E_TTS_TYPE eType)
    {
        TTsMultiShowCfg(eType);
    }
    #endregion
    #region 剪切板相关
    /// <summary>
    /// 拷贝到剪切板
    /// </summary>
    /// <param name="strContent">拷贝文字</param>
    public override void CopyToClipboard(string strContent)
    {
        // The base implementation runs first. Then the text is placed in the TextEditor, selected
        // in full and copied, which writes it to the system clipboard.
        base.CopyToClipboard(strContent);
        textEditor.text = strContent;
        textEditor.SelectAll();
        textEditor.Copy();
    }
    internal override string getTextFromClipboard()
    {
        // Reads the same system clipboard that CopyToClipboard writes through TextEditor.
        return GUIUtility.systemCopyBuffer;
    }
    #endregion

    #region 支付宝相关
    /// <summary>
    /// 支付宝充值
    /// </summary>
    /// <param name="strAlipayOrderInfo">支付宝订单信息</param>
    public override void AlipayRecharge(string strAlipayOrderInfo)
    {
        // No payment is started on Windows. The order info is only logged, and the user hears a
        // spoken notice through GlobalBehaviour.PlayMsgTts.
        UnityEngine.Debug.LogWarning("电脑Windows客户端不支持支付宝应用调起支付,strAlipayOrderInfo=" + strAlipayOrderInfo);
        GlobalBehaviour.GetInstance.PlayMsgTts("电脑Windows客户端不支持支付宝应用调起支付");
    }
    #endregion
    #region 微信相关
    /// <summary>
    /// 微信支付
    /// </summary>
    /// <param name="strPrepayId">预付款id</param>
    /// <param name="strNonce">随机数</param>
    /// <param name="strTimeStamp">时间戳</param>
    /// <param name="strSign">签名</param>
    public override void WeixinRecharge(string strPrepayId, string strNonce, string strTimeStamp, string strSign)
    {
        // All four payment fields are logged tab-separated, and the user hears the unsupported
        // notice. No request is sent.
        UnityEngine.Debug.LogWarning("电脑Windows客户端不支持微信支付，strPrepayId=" + strPrepayId + ",\tstrNonce=" + strNonce + ",\tstrTimeStamp=" + strTimeStamp + ",\tstrSign=" + strSign);
        GlobalBehaviour.GetInstance.PlayMsgTts("电脑Windows客户端不支持微信支付");
    }

    public override void WeixinAuthLogin()
    {
        GlobalBehaviour.GetInstance.PlayMsgTts("电脑Windows客户端不支持微信登录");
    }
    #endregion
    #region 控件相关
    /// <summary>
    /// The native-control methods from here to CreateRadio only log that the call is unsupported,
    /// so no control is created or deleted and the ids are ignored.
    /// </summary>
    public override void CreateBtn(int nX, int nY, int nWidth, int nHeight, string strBtnTxt, int nBtnId, string strUnityObjName)
    {
        UnityEngine.Debug.Log("电脑Windows客户端不支持 CreateBtn ");
    }
    public override void DelCtrl(int nCtrlId)
    {
        UnityEngine.Debug.Log("电脑Windows客户端不支持 DelCtrl ");
    }
    public override void CreateInputField(int nX, int nY, int nWidth, int nHeight, string strDefault, bool bPassword, int nCtrlId, string strUnityObjName)
    {
        UnityEngine.Debug.Log("电脑Windows客户端不支持 CreateInputField ");
    }
    public override void CreateCheckBox(int nX, int nY, int nWidth, int nHeight, string strTxt, bool bSelected, int nCtrlId, string strUnityObjName)
    {
        UnityEngine.Debug.Log("电脑Windows客户端不支持 CreateCheckBox ");
    }
    public override void CreateRadioGroup(int nX, int nY, int nWidth, int nHeight, int nRadioGroupId, string strUnityObjName)
    {
        UnityEngine.Debug.Log("电脑Windows客户端不支持 CreateRadioGroup ");
    }
    public override void DelRadioGroup(int nRadioGroupId)
    {
        UnityEngine.Debug.Log("电脑Windows客户端不支持 DelRadioGroup ");
    }
    public override void CreateRadio(int nX, int nY, int nWidth, int nHeight, string strTxt, int nRadioGroupId, int nRadioId, string strUnityObjName)
    {
        UnityEngine.Debug.Log("电脑Windows客户端不支持 CreateRadio ");
    }
    #endregion
    #region qq相关
    /// <summary>
    /// 添加QQ群
    /// </summary>
    /// <param name="cha"></param>
    public override void AddQqQun(Channel cha)
    {
        // Stays null for any Channel not listed in the switch. String concatenation then produces
        // the URL with nothing after "param=".
        String param = null;

        switch (cha)
        {
            case Channel.CyriVio:
                param = "7B2267726F757055696E223A39393335333033302C2274696D655374616D70223A313534373831313132317D0A"; break;
            case Channel.TorneRex:
                param = "7B2267726F757055696E223A3837383134333336392C2274696D655374616D70223A313535323734353132317D0A"; break;
            case Channel.DaldaDex:
                param = "7B2267726F757055696E223A3732353336313036312C2274696D655374616D70223A313535333439373535387D0A"; break;
        }

        // Application.OpenURL hands the custom-scheme URL to whatever handler the operating system
        // has registered for it.
        Application.OpenURL("tencent://groupwpa/?subcmd=all&param=" + param);
    }
    #endregion
    #region 输入法处理
    public override void SetImeEnable(bool bEnable)
    {
        // Opens or closes the input method on the window found by GetProcessWnd.
        Win32Help.SetImeEnable(bEnable);
    }
    internal static class Win32Help
    {
        /// <summary>
        /// Sequential layout mirroring the Win32 PROCESSENTRY32 record, field for field. Win32
        /// requires dwSize to be set to the struct size before Process32First is called with it.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]//结构体会嵌套，但是不能继承
        public struct ProcessEntry32
        {
            public uint dwSize;
            public uint cntUsage;
            public uint th32ProcessID;
            public IntPtr th32DefaultHeapID;

            public uint th32ModuleID;
            public uint cntThreads;
            public uint th32ParentProcessID;
            public Int32 pcPriClassBase;

            public uint dwFlags;
            /// <summary>
            /// ByValTStr with SizeConst 260 embeds a fixed 260-character buffer in the struct,
            /// matching the Win32 layout.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string szExeFile;
        }

        /// <summary>
        /// Enumeration callback: returning true asks EnumWindows to continue, false stops it.
        /// </summary>
        private delegate bool Wndenumproc(IntPtr hwnd, uint lParam);

        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool EnumWindows(Wndenumproc lpEnumFunc, UInt32 lParam);
        [DllImport("user32.dll", SetLastError = true)]   //C#里面的指针多是这种处理指针后缀的办法
        private static extern IntPtr GetParent(IntPtr hWnd);
        [DllImport("user32.dll")]
        private static extern uint GetWindowThreadProcessId(IntPtr hWnd, ref uint lpdwProcessId);
        [DllImport("user32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern bool SetWindowText(IntPtr hwnd, string title);
        [DllImport("kernel32.dll")]
        private static extern void SetLastError(uint dwErrCode);

        [DllImport("imm32.dll")]
        static extern IntPtr ImmGetContext(IntPtr hwnd);
        [DllImport("imm32.dll")]
        static extern bool ImmGetOpenStatus(IntPtr himc);
        [DllImport("imm32.dll")]
        static extern bool ImmSetOpenStatus(IntPtr himc, bool b);

        /// <summary>
        /// The 32-bit path of StartWndProc installs a managed delegate through this overload, and
        /// StopWndProc restores a raw pointer through SetWindowLong32.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern IntPtr SetWindowLong(IntPtr hWnd, int nIndex, CallBack wndProc);
        [DllImport("user32.dll", EntryPoint = "SetWindowLong")]
        private static extern IntPtr SetWindowLong32(IntPtr hWnd, int nIndex, IntPtr wndProc);
        /// <summary>
        /// On 64-bit processes StartWndProc and StopWndProc use these SetWindowLongPtr overloads,
        /// because SetWindowLong cannot hold a 64-bit procedure pointer.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SetWindowLongPtr")]
        private static extern IntPtr SetWindowLongPtr64(IntPtr hWnd, int nIndex, CallBack wndProc);
        [DllImport("user32.dll", EntryPoint = "SetWindowLongPtr")]
        private static extern IntPtr SetWindowLongPtr64(IntPtr hWnd, int nIndex, IntPtr wndProc);
        [DllImport("user32.dll")]
        public static extern IntPtr CallWindowProc(IntPtr wndProc, IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);
        [DllImport("user32.dll")]
        private static extern IntPtr GetForegroundWindow();

        [DllImport("KERNEL32.DLL ")]
        public static extern IntPtr CreateToolhelp32Snapshot(uint flags, uint processid);
        [DllImport("KERNEL32.DLL ")]
        public static extern int CloseHandle(IntPtr handle);
        [DllImport("KERNEL32.DLL ")]
        public static extern int Process32First(IntPtr handle, ref ProcessEntry32 pe);
        [DllImport("KERNEL32.DLL ")]
        public static extern int Process32Next(IntPtr handle, ref ProcessEntry32 pe);

        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        public delegate IntPtr CallBack(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        private const int GWL_WNDPROC = -4;
        const int WM_SIZE = 0x0005;
        const int WM_CHAR = 0x102;
        /// <summary>
        /// Holds the window procedure that was in place before StartWndProc. CustomWndProc forwards
        /// to it and StopWndProc puts it back, so it must be set by StartWndProc first.
        /// </summary>
        static public IntPtr OldWndProc = IntPtr.Zero;

        public static bool SetWindowText(string title)
        {
            var wnd = GetProcessWnd(); if (wnd == IntPtr.Zero) return false;
            return SetWindowText(wnd, title);
        }
        /// <summary>
        /// Finds a top-level window owned by the current process by enumerating all windows. The
        /// process id is passed as lParam so the callback can compare against it.
        /// </summary>
        public static IntPtr GetProcessWnd()
        {
            var ptrWnd = IntPtr.Zero;
            uint pid = (uint)Process.GetCurrentProcess().Id;  // 当前进程 ID

            var call = EnumWindows(delegate (IntPtr hwnd, uint lParam)
            {
                uint id = 0;

                // Windows with a parent are skipped, so only top-level windows can match.
                if (GetParent(hwnd) != IntPtr.Zero)
                {
                    return true;
                }

                GetWindowThreadProcessId(hwnd, ref id);
                if (id != lParam)
                {
                    return true;
                }

                // The first matching window is kept. The last error is cleared before returning
                // false so the check below can tell a deliberate stop from a failure, since
                // EnumWindows also returns false when it fails.
                ptrWnd = hwnd;
                SetLastError(0);
                return false;
            }, pid);

            // A true result means every window was visited with no match. A false result with a
            // nonzero error means enumeration failed. Either case yields IntPtr.Zero.
            if (call || Marshal.GetLastWin32Error() != 0)
            {
                return IntPtr.Zero;
            }
            return ptrWnd;
        }
        /// <summary>
        /// The input-method context comes from the process window on every call, so the toggle
        /// applies to the window GetProcessWnd currently finds.
        /// </summary>
        public static void SetImeEnable(bool tf)
        {
            ImmSetOpenStatus(ImmGetContext(GetProcessWnd()), tf);
        }
        public static bool GetImeStatus()
        {
            //获取一个窗口的输入法状态
            return ImmGetOpenStatus(ImmGetContext(GetProcessWnd()));
        }

        /// <summary>
        /// Static reference to the delegate installed as the window procedure. It keeps the
        /// delegate from being garbage-collected while native code can still call it.
        /// </summary>
        static CallBack _WndProc = null;

        /// <summary>
        /// MonoPInvokeCallback marks the method as callable from native code under ahead-of-time
        /// compilation, where only static methods can serve as such callbacks.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(CallBack))]//MonoPInvokeCallback这是部分平台为了dnn技术要求的宏,有的时候你会发现突然不能执行,就要导这个命名空间里面的
        static IntPtr CustomWndProc(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam)
        {
            // WM_CHAR (0x102) is dropped by returning zero without calling the previous procedure,
            // so typed characters never reach it.
            if (msg == WM_CHAR)
            {
                UnityEngine.Debug.Log("CustomWndProc 截断 WM_CHAR" + hWnd.ToString() + ",\t" + msg.ToString() + ",\twParam:" + wParam.ToString());
                return IntPtr.Zero;//直接截断就行了
            }
            // Every other message goes to the procedure saved in OldWndProc, so the window keeps
            // its normal behaviour.
            return CallWindowProc(OldWndProc, hWnd, msg, wParam, lParam);
        }

        //下面代码段运行可能不稳定
        internal static void StartWndProc()
        {
            //WM_CHAR 是全屏输入需要截断的键盘事件
            UnityEngine.Debug.Log("StartWndProc");
            // The delegate is stored in the static field before its pointer is handed to Win32, so
            // it outlives this method.
            _WndProc = new CallBack(CustomWndProc);
            // GWL_WNDPROC (-4) replaces the window procedure, and the previous one is saved for
            // forwarding and restoring. IntPtr.Size 8 selects the 64-bit export.
            OldWndProc = IntPtr.Size == 8 ? SetWindowLongPtr64(GetProcessWnd(), GWL_WNDPROC, _WndProc) : SetWindowLong(GetProcessWnd(), GWL_WNDPROC, _WndProc);
        }
        internal static void StopWndProc()
        {
            UnityEngine.Debug.Log("StopWndProc");
            // Writes OldWndProc back as the window procedure, using the same 64- or 32-bit choice
            // as StartWndProc.
            if (IntPtr.Size == 8) SetWindowLongPtr64(GetProcessWnd(), GWL_WNDPROC, OldWndProc);
            else SetWindowLong32(GetProcessWnd(), GWL_WNDPROC, OldWndProc);
        }

        internal static System.Collections.Generic.List<ProcessEntry32> GetProcList()
        {
            var pes = new System.Collections.Generic.List<ProcessEntry32>();
            return pes;
        }
    }
    #endregion
}
