/*
 * Runs the feedback panel. It offers a text input with a submit button, a list of the player's
 * earlier feedback fetched from the official web site, and a hidden detail menu that shows one
 * feedback's replies and lets the player reply. Every request posts WWW form data with headers
 * from CheckAddHostOpen and parses the response with JsonUtility into the serializable classes
 * below. The static isReqing flag is shared by all these coroutines and the static polling
 * coroutine, so while one request is in flight the others exit at once instead of queueing. The
 * poller is steered through getNewCountState and posts a chat notice when the number of unread
 * support replies changes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.UI;

/// <summary>
/// 意见反馈面板
/// </summary>
public class AdviseLayer : UIBase
{
    MenuInputField input;
    /// <summary>
    /// bug and advise are not used in this class.
    /// </summary>
    Menu bug, advise;
    MenuButton menuGuestBookList;   //留言列表菜单
    Menu bookDetailMenu;    //留言详情菜单
    /// <summary>
    /// Static, so it is shared with GetGuestBookCountIEnumerator. It is set before each request and
    /// cleared right after the response arrives; a click during a request is dropped, not retried.
    /// </summary>
    static bool isReqing = false;

    protected override void Init()
    {
        //留言列表菜单，这里只有两个功能，刷新和提交反馈菜单
        menuGuestBookList = CreateMenuButton("我的反馈", "My feedback", baseMenu, delegate ()
        {
            StartCoroutine(GetGuestBookList());
        });

        input = CreateMenuInputField("反馈内容", "Advise content");
        CreateMenuButton("提交反馈", "Submit", baseMenu, () =>
        {
            // Focus moves to the list entry first, then the submit runs with GMode type 6, the
            // same type the list and count requests use.
            JumpMenu(menuGuestBookList);
            StartCoroutine(GuestBookAdd(6));
        });
        CreateMenu("当您无法打开或登录游戏时，您也可以通过发送电子邮件联系我们，点击获取电子邮箱地址",
            "When you cannot open or login to the game, you can also contact us by email, click to get the email address").onclick = delegate
        {
            GlobalBehaviour.GetInstance.PlayTts("feedback@studio.example");
        };

        //留言详情菜单
        bookDetailMenu = CreateMenu(null, null);
        // Stays hidden and empty until GetGuestBookReplyList fills it and jumps into it.
        HideMenu(bookDetailMenu);

        FocusCurMenu();
    }

    /// <summary>
    /// 发送意见反馈
    /// </summary>
    IEnumerator GuestBookAdd(byte type)
    {
        if (isReqing) yield break;

        isReqing = true;

        WWWForm form = new WWWForm();
        int userId = 0;
        // If the account is not numeric, TryParse leaves userId at 0 and 0 is sent.
        int.TryParse(GlobalBehaviour.GetInstance.account, out userId);
        form.AddField("UserId", userId);
        form.AddField("NickName", RoleController.GetInstance.name);
        // The title combines the total recharge and the server id, for example "120角3区" for a
        // total of 120 on server 3.
        form.AddField("Title", GlobalData.GetInstance.TotalRechargeNum + "角" + GlobalBehaviour.GetInstance.serverId.ToString() + "区");
        form.AddField("Content", input.text);
        form.AddField("GMode", type);
        form.AddField("RoleId", GlobalData.GetInstance.RoleInfo.dwUserID.ToString());

        Dictionary<string, string> headers = new Dictionary<string, string>();
        GlobalBehaviour.CheckAddHostOpen(headers);

        WWW www = new WWW(GlobalBehaviour.official_website + "game/GuestBook/Add", form.data, headers);
        yield return www;
        // Cleared before parsing, so an exception thrown by FromJson cannot leave the flag set.
        isReqing = false;

        if (string.IsNullOrEmpty(www.error))
        {
            JstValidRet ret = JsonUtility.FromJson<JstValidRet>(www.text);
            // Response codes: 0 is success and clears the input, -1 is the daily limit, -2 is
            // empty content, and a positive value is the seconds left before another submit is
            // allowed. Any other negative code produces no message here, unlike AddReply.
            if (ret.code == 0)  //成功
            {
                GlobalBehaviour.GetInstance.PlayMsgTts("反馈内容已提交", "Successful submission");
                input.text = "";
            }
            else if (-1 == ret.code)
            {
                GlobalBehaviour.GetInstance.PlayMsgTts("今日提交次数已达上限", "Please resubmit it tomorrow");
            }
            else if (-2 == ret.code)
            {
                GlobalBehaviour.GetInstance.PlayMsgTts("请先输入内容", "Please enter the contents first");
            }
            else if (0 < ret.code)
            {
                GlobalBehaviour.GetInstance.PlayMsgTts(ret.code + "秒后才能继续提交", "Wait " + ret.code + " seconds before resubmitting");
            }
        }
        else
        {
            Debug.LogWarning(www.error);
            GlobalBehaviour.GetInstance.PlayMsgTts("网络连接失败", "Network connection failure");
        }

    }

    /// <summary>
    /// 获取意见反馈列表
    /// </summary>
    IEnumerator GetGuestBookList()
    {
        if (isReqing) yield break;

        isReqing = true;
        // Old entries are removed before the request, so the list stays empty if the request fails
        // or returns nothing.
        DelAllMenu(menuGuestBookList);

        WWWForm form = new WWWForm();
        int userId = 0;
        int.TryParse(GlobalBehaviour.GetInstance.account, out userId);
        form.AddField("UserId", userId);
        form.AddField("GMode1", 6);     //类型
        form.AddField("RoleId", GlobalData.GetInstance.RoleInfo.dwUserID.ToString());

        Dictionary<string, string> headers = new Dictionary<string, string>();
        GlobalBehaviour.CheckAddHostOpen(headers);

        WWW www = new WWW(GlobalBehaviour.official_website + "game/GuestBook/GetGuestBookList", form.data, headers);
        yield return www;
        isReqing = false;

        if (string.IsNullOrEmpty(www.error))
        {
            JsonRetGuestBookList ret = JsonUtility.FromJson<JsonRetGuestBookList>(www.text);
            if (ret.list.Count == 0)
            {
                GlobalBehaviour.GetInstance.PlayMsgTts("你没有提交过反馈", "You didn't submit feedback.");
                yield break;
            }

            foreach (var feedback in ret.list)
            {
                // Copied to a local so each entry's click handler keeps its own feedback id.
                int id = feedback.IDNum;

                // State 2 means support replied and the player has not read it, so those entries
                // start with a "new reply" prefix.
                Menu menu = CreateMenu(
                    string.Format("{0}{1} 创建时间：{2}，点击查看回复", feedback.State == 2 ? "有新回复，" : null, feedback.Content, feedback.PubTime2.ToString("yyyy年MM月dd日HH时mm分")),
                    string.Format("{0}{1} Creation time: {2}. Click to view reply list.", feedback.State == 2 ? "New reply! " : null, feedback.Content, feedback.PubTime2.ToString("yyyy/MM/dd HH:mm")),
                    menuGuestBookList);
                menu.onclick = delegate
                {
                    StartCoroutine(GetGuestBookReplyList(id, menu, feedback.State));
                };
            }
            // Focuses the first created entry. The empty case returned earlier, so index 0 exists
            // here.
            JumpMenu(menuGuestBookList.menuList[0], true, false);
        }
        else
        {
            Debug.LogWarning(www.error);
            GlobalBehaviour.GetInstance.PlayMsgTts("网络连接失败", "Network connection failure");
        }

    }

    [Serializable]
    public class GuestBook
    {
        public int IDNum;
        public string Content;
        public long PubTime;
        public byte State; //1玩家最后回复，2客服最后回复玩家未读，3客服最后回复玩家已读，

        /// <summary>
        /// PubTime is treated as DateTime ticks (100 ns units since year 1) with no time zone
        /// conversion.
        /// </summary>
        internal DateTime PubTime2 { get { return new DateTime(PubTime); } }
    }

    [Serializable]
    public class JsonRetGuestBookList
    {
        public List<GuestBook> list;
    }

    /// <summary>
    /// 有新的留言
    /// </summary>
    internal enum eGetNewCount
    {
        /// <summary>
        /// Normal waits the full polling cycle. Now ends the wait early for one immediate poll.
        /// Pause makes each cycle skip its request; the wait loop breaks only on Now, so only
        /// setting Now brings polling back.
        /// </summary>
        Normal,
        Now,
        Pause
    }
    internal static eGetNewCount getNewCountState = eGetNewCount.Normal;
    /// <summary>
    /// Holds the unread-reply count from the last successful poll. A notice is posted only when the
    /// new count differs from it.
    /// </summary>
    internal static int countNewReply = 0;  //查看该值和ret.CountState2的值是否相等相等不提示有未读消息，游戏重新登录该值重置为0

    /// <summary>
    /// 可用于显示最新的留言信息
    /// </summary>
    internal static IEnumerator GetGuestBookCountIEnumerator()
    {
        while (true)
        {
            // Up to five 60-second waits, so about five minutes between polls. The state is
            // checked only before each wait, so if Now is set 30 s into the first wait, the poll
            // runs at 60 s, one frame after the check at i = 1.
            for (int i = 0; i < 5; i++)
            {
                if (eGetNewCount.Now == getNewCountState)
                {
                    yield return null;
                    break;
                }
                yield return new WaitForSeconds(60);
            }
            if (eGetNewCount.Pause == getNewCountState)
                continue;
            // If another feedback request is in flight, this round is skipped and retried after
            // the next cycle.
            if (isReqing)   //正在请求的话
                continue;

            isReqing = true;
            // Reset so that one Now request produces exactly one early poll.
            getNewCountState = eGetNewCount.Normal;

            WWWForm form = new WWWForm();
            int userId = 0;
            int.TryParse(GlobalBehaviour.GetInstance.account, out userId);
            form.AddField("UserId", userId);
            form.AddField("RoleId", GlobalData.GetInstance.RoleInfo.dwUserID.ToString());
            form.AddField("GMode", 6);     //类型
            Dictionary<string, string> headers = new Dictionary<string, string>();
            GlobalBehaviour.CheckAddHostOpen(headers);
            WWW www = new WWW(GlobalBehaviour.official_website + "game/GuestBook/GetGuestBookCount", form.data, headers);
            yield return www;
            isReqing = false;

            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.LogWarning(www.error);
                continue;
            }

            GuestBooCountRet ret = JsonUtility.FromJson<GuestBooCountRet>(www.text);
            Debug.Log("玩家最后回复:" + ret.CountState1 + "\n客服最后回复玩家未读:" + ret.CountState2 + "\n3客服最后回复玩家已读:" + ret.CountState3);

            // With a previous count of 2 and a new CountState2 of 3, the notice reports 3 replies.
            // A repeated 3 posts nothing. A drop to 0 posts nothing but stores 0, so a later 1 is
            // announced again.
            if (countNewReply != ret.CountState2 && 0 < ret.CountState2)
            {
                var tmpStr = "您有" + ret.CountState2.ToString() + "条新的意见反馈回复";
                if (GlobalBehaviour.GetInstance.UseEnglish)
                {
                    tmpStr = "Game Advice : You have " + ret.CountState2.ToString() + " new replies";
                }
                GlobalData.GetInstance.AddChatToList(6, new GlobalData.ChatDataBuff(tmpStr, null));
            }
            countNewReply = ret.CountState2;
            
            // When CountState1 is 0, polling pauses until GetGuestBookReplyList sets Now after a
            // feedback with an unread reply is opened.
            if (ret.CountState1 == 0)
            {
                getNewCountState = eGetNewCount.Pause;
            }
        }
    }

    [Serializable]
    public class GuestBooCountRet
    {
        public int CountState1; //玩家最后回复
        public int CountState2; //客服最后回复玩家未读
        public int CountState3; //客服最后回复玩家已读
    }
    [Serializable]
    public class GuestBookReply
    {
        public byte Sayer;  //用户类型1:玩家2:客服
        public string ReplyContent;
        public long CreateTime;

        /// <summary>
        /// CreateTime is read as ticks in the same way as PubTime.
        /// </summary>
        internal DateTime CreateTime2 { get { return new DateTime(CreateTime); } }
    }

    [Serializable]
    public class JsonRetGuestBookReplyList
    {
        public List<GuestBookReply> list;
    }

    /// <summary>
    /// 获取留言详情
    /// </summary>
    IEnumerator GetGuestBookReplyList(int nGuestBookId, Menu menu, byte stateOld)
    {
        if (isReqing) yield break;

        isReqing = true;

        // Replies from a previously opened feedback are removed before the new ones load.
        DelAllMenu(bookDetailMenu);

        WWWForm form = new WWWForm();
        form.AddField("GuestBookId", nGuestBookId);

        Dictionary<string, string> headers = new Dictionary<string, string>();
        GlobalBehaviour.CheckAddHostOpen(headers);

        WWW www = new WWW(GlobalBehaviour.official_website + "game/GuestBook/GetGuestBookReplyList", form.data, headers);
        yield return www;

        isReqing = false;
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.LogWarning(www.error);
            GlobalBehaviour.GetInstance.PlayMsgTts("网络连接失败", "Network connection failure");
            yield break;
        }

        var ret = JsonUtility.FromJson<JsonRetGuestBookReplyList>(www.text);
        if (ret.list.Count == 0)
        {
            GlobalBehaviour.GetInstance.PlayMsgTts("回复列表为空", "Reply list is empty.");
            yield break;
        }

        foreach (var reply in ret.list)
        {
            Menu tmenu = CreateMenu(
                string.Format("{0}：{1} 时间{2}", reply.Sayer == 1 ? "你的反馈" : "客服回复", reply.ReplyContent, reply.CreateTime2.ToString("yyyy年MM月dd日HH时mm分")),
                string.Format("{0}: {1} Time: {2}", reply.Sayer == 1 ? "Your feedback" : "GM reply", reply.ReplyContent, reply.CreateTime2.ToString("yyyy/MM/dd HH:mm")), bookDetailMenu);
            // Back from any reply returns to the list entry that opened this detail view, through
            // curMenu.
            tmenu.onback = OnBookDetailBack;
        }
        // Set only after a successful load, so back navigation returns to the feedback entry that
        // was clicked.
        curMenu = menu;
        CreateMenuButton("提交回复", "Submit Reply", bookDetailMenu, delegate ()
        {
            GlobalBehaviour.GetInstance.ShowInput(new string[] { "请输入反馈内容", "取消回复", "Enter feedback content.", "Input canceled" }, delegate (string text)
            {
                StartCoroutine(AddReply(nGuestBookId, text));
            });
        }).onback = OnBookDetailBack;

        // The empty-list case returned earlier, so index 0 is the first reply, not the submit
        // button.
        JumpMenu(bookDetailMenu.menuList[0], true, false);

        // Opening a feedback that had an unread support reply makes the poller refresh the unread
        // count now, instead of after its current cycle.
        if (2 == stateOld)
        {
            getNewCountState = eGetNewCount.Now;
        }
    }

    Menu curMenu;
    /// <summary>
    /// curMenu is null until a reply list has loaded; in that case back goes to the list header.
    /// </summary>
    void OnBookDetailBack()
    {
        if (null != curMenu)
        {
            JumpMenu(curMenu);
            return;
        }
        JumpMenu(menuGuestBookList);
    }

    /// <summary>
    /// 提交回复
    /// </summary>
    IEnumerator AddReply(int nGuestBookId, string strReplyContent)
    {
        // The reply text comes from the ShowInput callback. Codes map as in GuestBookAdd, except
        // that other negative codes speak ret.error.
        if (isReqing) yield break;

        isReqing = true;

        WWWForm form = new WWWForm();
        form.AddField("GuestBookId", nGuestBookId);
        form.AddField("ReplyContent", strReplyContent);

        Dictionary<string, string> headers = new Dictionary<string, string>();
        GlobalBehaviour.CheckAddHostOpen(headers);

        WWW www = new WWW(GlobalBehaviour.official_website + "game/GuestBook/GuestBookAddReply", form.data, headers);
        yield return www;
        isReqing = false;
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.LogWarning(www.error);
            GlobalBehaviour.GetInstance.PlayMsgTts("网络连接失败", "Network connection failure");
            yield break;
        }
        JstValidRet ret = JsonUtility.FromJson<JstValidRet>(www.text);
        if (ret.code == 0)  //成功
        {
            GlobalBehaviour.GetInstance.PlayMsgTts("回复成功", "Successful reply");
        }
        else if (-1 == ret.code)
        {
            GlobalBehaviour.GetInstance.PlayMsgTts("今日回复次数已达上限", "Please reply tomorrow");
        }
        else if (-2 == ret.code)
        {
            GlobalBehaviour.GetInstance.PlayMsgTts("请先输入内容", "Please enter the contents first");
        }
        else if (0 < ret.code)
        {
            GlobalBehaviour.GetInstance.PlayMsgTts(ret.code + "秒后才能继续回复", "Wait " + ret.code + " seconds before reply");
        }
        else
        {
            GlobalBehaviour.GetInstance.PlayMsgTts(ret.error);
        }
    }

    /// <summary>
    /// 返回值是否正常
    /// </summary>
    [Serializable]
    internal class JstValidRet
    {
        /// <summary>
        /// issucceed is not read in this class; only code and error are used.
        /// </summary>
        public bool issucceed;
        public string error;
        public int code;
    }
}
