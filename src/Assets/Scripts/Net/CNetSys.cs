/*
 * Holds the client's online state in a lazily created singleton and shows the disconnect dialog.
 * SetOnLineState marks the client online with a real-time stamp. OffLineTip marks it offline,
 * closes the connection and keeps one dialog in offLineTip; both dialog callbacks clear that
 * field, and then either log in again or return to the login screen. OnDisconnect shows that
 * dialog only once the role has loaded.
 */
using UnityEngine;

/// <summary>
/// 在线状态与掉线提示
/// </summary>
public class CNetSys
{
    private static CNetSys instance;
    public static CNetSys GetInstance
    {
        get
        {
            if (instance == null)
            {
                instance = new CNetSys();
            }
            return instance;
        }
    }

    /// <summary>重新登录时是否强制登录(顶掉其它设备上的登录)，随 stPasswdLogonClientCmd.force 发出</summary>
    public static int forceLogin = 0;

    /// <summary>最近一次收到服务器时间的时刻</summary>
    public float lastOnlineTime;
    public bool isOnline;

    /// <summary>正在显示掉线提示：此时角色不响应操作</summary>
    public bool GetHint
    {
        get { return offLineTip != null; }
    }

    private MakeSure offLineTip;

    /// <summary>
    /// 收到服务器时间，记为在线
    /// </summary>
    public void SetOnLineState()
    {
        isOnline = true;
        // realtimeSinceStartup keeps counting while Time.timeScale is 0.
        lastOnlineTime = Time.realtimeSinceStartup;
    }

    /// <summary>
    /// 掉线提示。确定：重新登录(reLogin 为 true 时强制登录)；返回：回到登录界面
    /// </summary>
    public void OffLineTip(string cn, string en, bool reLogin)
    {
        isOnline = false;
        NetClient.Close();
        if (offLineTip != null)
        {
            // The earlier dialog closes without making the screen below re-speak, so the new
            // prompt is not talked over.
            offLineTip.DestroySelf(false);
        }
        offLineTip = UIBase.CreateMakeSure(cn, en, () =>
        {
            offLineTip = null;
            forceLogin = reLogin ? 1 : 0;
            NetAutoConnect.Instance.ReLogin();
        }, false, () =>
        {
            offLineTip = null;
            GlobalBehaviour.GetInstance.BackLogin(true);
        });
    }

    /// <summary>
    /// 连接意外断开
    /// </summary>
    public void OnDisconnect()
    {
        if (GlobalBehaviour.GetInstance.isquiting)
        {
            return;
        }
        if (GlobalBehaviour.GameState != GAMESTATE.GET_ROLE_DONE)
        {
            //还在登录中：回到登录界面
            NetAutoConnect.Instance.CloseWaiting();
            GlobalBehaviour.GetInstance.PlayTts("与服务器的连接已断开", "Disconnected from the server");
            return;
        }
        OffLineTip("与服务器的连接已断开，是否重新连接", "Disconnected from the server. Reconnect?", false);
    }
}
