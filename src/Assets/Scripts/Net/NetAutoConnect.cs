/*
 * Runs the login handshake as a lazily created singleton whose coroutines run on GlobalBehaviour's
 * instance. Connect and ReLogin both open the login server through ConnectLoginServer, and the
 * autoLogin flag decides what happens once it is up: ask for the zone list, or log straight into
 * the stored serverId. Server replies come back through RetError or OnLoginSucBack, which stores
 * the IDs and starts ConnectGateway. waitingLogin is the one shared waiting prompt; ShowWaiting
 * creates it, and each failure path in this class removes it through CloseWaiting.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 登录流程：
/// 1. Connect()：连接登录服务器 GlobalBehaviour.ip : GamePrefs.ServerPort，发送版本验证(stUserVerifyVerClientCmd)
///    和区列表请求(stReqLoginZoneListClientCmd)，服务器回区列表 → LoginLayer.InitServerList；
/// 2. Login(zone)：发送 stSessionKeyLoginClientCmd，失败 → RetError，成功 → OnLoginSucBack；
/// 3. OnLoginSucBack：断开登录服务器，连接回包里的网关 pstrIP : wdPort，发送 stPasswdLogonClientCmd，
///    服务器回角色列表 → LoginLayer.SetCharInfo。
/// ReLogin() 用当前账号和区重新走一遍 1-3(掉线重连)。
/// </summary>
public class NetAutoConnect
{
    private static NetAutoConnect instance;
    public static NetAutoConnect Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new NetAutoConnect();
            }
            return instance;
        }
    }

    /// <summary>登录中的等待提示</summary>
    public UIBase waitingLogin;

    /// <summary>登录成功回包里的临时ID，网关登录时带上</summary>
    private uint loginTempID;
    /// <summary>网关登录序号</summary>
    private ushort seq;
    /// <summary>连上登录服务器后是否直接用当前区登录(重连)</summary>
    private bool autoLogin;

    /// <summary>
    /// 连接登录服务器并请求区列表(账号为 GlobalBehaviour.account)
    /// </summary>
    public void Connect()
    {
        // autoLogin must be set before the coroutine starts, because ConnectLoginServer reads it
        // only after the connection finishes.
        autoLogin = false;
        GlobalBehaviour.GameState = GAMESTATE.LOGIN;
        GlobalBehaviour.GetInstance.StartCoroutine(ConnectLoginServer());
    }

    /// <summary>
    /// 用当前账号和区重新登录
    /// </summary>
    public void ReLogin()
    {
        autoLogin = true;
        GlobalBehaviour.GameState = GAMESTATE.LOGIN;
        // Only the reconnect path shows the prompt here; a plain Connect just fetches the zone
        // list, and the prompt appears later in Login.
        ShowWaiting();
        GlobalBehaviour.GetInstance.StartCoroutine(ConnectLoginServer());
    }

    private IEnumerator ConnectLoginServer()
    {
        NetClient.Connect(GlobalBehaviour.ip, GamePrefs.ServerPort);
        // Polls once per frame while NetClient's background thread connects; it leaves this loop
        // as Connected, Failed, or None if Close ran in the meantime.
        while (NetClient.IsConnecting)
        {
            yield return null;
        }
        if (!NetClient.IsConnected)
        {
            CloseWaiting();
            GlobalBehaviour.GetInstance.PlayTts("连接服务器失败，请稍后再试", "Failed to connect to the server, please try again later");
            yield break;
        }
        // The version check goes first in both modes, ahead of either the zone-list request or the
        // session-key login.
        NetClient.ClientSendCommand(new LoginClientCmd.stUserVerifyVerClientCmd());
        if (autoLogin)
        {
            // Login writes the same serverId back and, since the connection is now up, sends the
            // session-key login at once.
            Login(GlobalBehaviour.GetInstance.serverId);
        }
        else
        {
            NetClient.ClientSendCommand(new LoginClientCmd.stReqLoginZoneListClientCmd { pstrName = GlobalBehaviour.GetInstance.account });
        }
    }

    /// <summary>
    /// 用选择的区登录
    /// </summary>
    public void Login(ushort zone)
    {
        // The zone is stored before the connection check so that ReLogin, through
        // ConnectLoginServer, logs into this zone. For example, after RetError has closed the
        // connection, picking a zone reconnects instead of having ClientSendCommand drop the
        // command.
        GlobalBehaviour.GetInstance.serverId = zone;
        if (!NetClient.IsConnected)
        {
            //登录失败后连接已关闭：重新连接后用这个区登录
            ReLogin();
            return;
        }
        ShowWaiting();
        NetClient.ClientSendCommand(new LoginClientCmd.stSessionKeyLoginClientCmd
        {
            pstrName = GlobalBehaviour.GetInstance.account,
            zone = zone,
        });
    }

    /// <summary>
    /// 登录失败
    /// </summary>
    public void RetError(byte code)
    {
        CloseWaiting();
        // Closing here makes IsConnected false, which sends the next Login call through ReLogin.
        NetClient.Close();
        GlobalBehaviour.GetInstance.PlayTts("登录失败，错误码" + code, "Login failed, error code " + code);
    }

    /// <summary>
    /// 登录成功：转到网关登录
    /// </summary>
    public void OnLoginSucBack(LoginClientCmd.stServerReturnLoginSuccessClientCmd cmd)
    {
        GlobalBehaviour.GetInstance.userID = cmd.dwUserID;
        // Kept in a field because the gateway logon is sent later, from ConnectGateway, after the
        // new connection is established.
        loginTempID = cmd.loginTempID;
        GlobalBehaviour.GetInstance.StartCoroutine(ConnectGateway(cmd.pstrIP, cmd.wdPort));
    }

    private IEnumerator ConnectGateway(string gatewayIp, ushort port)
    {
        // NetClient.Connect first closes the login-server connection, so only the gateway
        // connection remains.
        NetClient.Connect(gatewayIp, port);
        while (NetClient.IsConnecting)
        {
            yield return null;
        }
        if (!NetClient.IsConnected)
        {
            CloseWaiting();
            GlobalBehaviour.GetInstance.PlayTts("连接游戏服务器失败，请稍后再试", "Failed to connect to the game server, please try again later");
            yield break;
        }
        // seq is post-incremented, so the first gateway logon sends 0 and the next sends 1. force
        // takes CNetSys.forceLogin, and the following line resets it, so the flag applies to a
        // single logon.
        NetClient.ClientSendCommand(new LoginClientCmd.stPasswdLogonClientCmd
        {
            loginTempID = loginTempID,
            dwUserID = GlobalBehaviour.GetInstance.userID,
            pstrName = GlobalBehaviour.GetInstance.account,
            zone = GlobalBehaviour.GetInstance.serverId,
            seq = seq++,
            asOrClient = 0,
            language = (byte)(GlobalBehaviour.GetInstance.UseEnglish ? 1 : 0),
            force = (byte)CNetSys.forceLogin,
        });
        CNetSys.forceLogin = 0;
    }

    private void ShowWaiting()
    {
        // The guard stops a second prompt from appearing when ReLogin and then Login both call
        // this during one reconnect.
        if (waitingLogin == null)
        {
            waitingLogin = UIBase.CreateWaiting("正在登录", "Logging in", false);
        }
    }

    public void CloseWaiting()
    {
        if (waitingLogin != null)
        {
            waitingLogin.DestroySelf(false);
        }
        // Cleared even when already null, so the next ShowWaiting always builds a fresh prompt.
        waitingLogin = null;
    }
}
