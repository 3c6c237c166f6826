/*
 * Lists the role's currency changes fetched from the website. Init shows a placeholder and starts
 * GetMoneyLogList, which posts the account and role IDs and parses the JSON reply into MoneyLog
 * records. It adds one menu entry per record with date, currency name, direction and absolute
 * amount. A network error or an empty result is spoken and closes the window.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 财富变动记录：服务器记录的货币变动（游戏中的操作约3到7分钟后才记录），从官网按账号和角色查询：每条为时间、货币与变动数量
/// </summary>
public class MoneyLogLayer : UIBase
{
    Menu getting;

    public MoneyLogLayer()
    {
        order = 1;
    }

    protected override void Init()
    {
        getting = CreateMenu("正在获取财富变动记录", "Getting wealth change record");
        StartCoroutine(GetMoneyLogList());
    }

    IEnumerator GetMoneyLogList()
    {
        WWWForm form = new WWWForm();
        int userId = 0;
        // If the account string is not a number, TryParse leaves 0, so the request is sent with
        // UserId 0.
        int.TryParse(GlobalBehaviour.GetInstance.account, out userId);
        form.AddField("UserId", userId);
        form.AddField("RoleId", GlobalData.GetInstance.RoleInfo.dwUserID.ToString());

        Dictionary<string, string> headers = new Dictionary<string, string>();
        GlobalBehaviour.CheckAddHostOpen(headers);

        WWW www = new WWW(GlobalBehaviour.official_website + "game/MoneyLog/GetMoneyLogList", form.data, headers);
        yield return www;
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.LogWarning(www.error);
            GlobalBehaviour.GetInstance.PlayMsgTts("网络连接失败", "Network connection failure");
            DestroySelf(false);
            yield break;
        }
        // JsonUtility maps fields by name, so the reply needs a "list" array whose items have
        // MoneyType, Change and LogTime.
        JsonRetMoneyLogList ret = JsonUtility.FromJson<JsonRetMoneyLogList>(www.text);
        DelMenu(getting);
        if (ret == null || ret.list == null || ret.list.Count == 0)
        {
            GlobalBehaviour.GetInstance.PlayMsgTts("没有财富变动记录", "There is no wealth change record");
            DestroySelf(false);
            yield break;
        }
        foreach (MoneyLog log in ret.list)
        {
            string money = CUtility.GetStrMoney(log.MoneyType);
            // Example: a Change of -50 reads "decreased 50"; a Change of zero reads as increased.
            CreateMenu(string.Format("{0}，{1}{2}{3}", log.LogTime2.ToString("yyyy年MM月dd日HH时mm分"), money, log.Change < 0 ? "减少" : "增加", Math.Abs(log.Change)),
                string.Format("{0}, {1} {2} {3}", log.LogTime2.ToString("yyyy/MM/dd HH:mm"), money, log.Change < 0 ? "decreased" : "increased", Math.Abs(log.Change)));
        }
        FocusCurMenu();
    }

    [Serializable]
    public class MoneyLog
    {
        public byte MoneyType;      // 货币类型（CUtility.GetStrMoney）
        public long Change;         // 变动数量，负数为减少
        public long LogTime;        // 记录时间（DateTime.Ticks）

        /// <summary>
        /// The ticks are read with an unspecified kind, so the time is shown as sent, with no
        /// time-zone conversion.
        /// </summary>
        internal DateTime LogTime2 { get { return new DateTime(LogTime); } }
    }

    [Serializable]
    public class JsonRetMoneyLogList
    {
        public List<MoneyLog> list;
    }
}
