/*
 * Downloads a text notice when the layer opens, shows each of its lines as a menu item and reads
 * it aloud, and adds a history item whose entries are downloaded only when first opened. Init adds
 * a placeholder item and starts GetNotice, which replaces the placeholder with the notice lines.
 * The history item and each history entry fill themselves the same way: the first click adds a
 * placeholder child and starts a download, and later clicks jump straight into the children
 * already built.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class NoticeLayer : UIBase
{
    Menu getNotice;
    Menu getHistory;
    protected override void Init()
    {
        getNotice = CreateMenu("正在获取公告", "Getting notice");
        getNotice.onclick = OnClick;
        StartCoroutine(GetNotice());
    }

    IEnumerator GetNotice()
    {
        WWW w = new WWW("https://notice-storage.example/dreamland/Win/notice.txt");
        yield return w;
        if (w.error != null)
        {
            GlobalBehaviour.GetInstance.PlayTts("获取公告失败", "Get notice failure");
            // If the first download fails, the whole layer closes rather than staying open with
            // only a placeholder.
            Destroy(gameObject);
            yield break;
        }
        string con = w.text;
        DelMenu(getNotice);
        // Sections are split by '★'; for "A\nB★C", English shows ["C"] and otherwise ["A", "B"].
        // Text with no '★' gives the same section to both.
        string[] strs = con.Split('★');
        string[] list2;
        if (GlobalBehaviour.GetInstance.UseEnglish)
            list2 = strs[strs.Length - 1].Split(new char[] { '\n' }, System.StringSplitOptions.RemoveEmptyEntries);
        else
            list2 = strs[0].Split(new char[] { '\n' }, System.StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < list2.Length; i++)
        {
            var item = CreateMenu(list2[i], list2[i]);
            item.onclick = OnClick;
        }
        // The whole section is spoken at once, not line by line.
        GlobalBehaviour.GetInstance.PlayTts(GlobalBehaviour.GetInstance.UseEnglish ? strs[strs.Length - 1] : strs[0]);
        getHistory = CreateMenu("查看近期历史公告", "View recent notices");
        getHistory.onclick = () =>
        {
            if (getHistory.IsEmpty)
            {
                CreateMenu("正在获取公告", "Getting notice", getHistory);
                StartCoroutine(GetHistory());
                return;
            }
            JumpMenu(getHistory.menuList[0]);
        };
    }

    IEnumerator GetHistory()
    {
        WWW w = new WWW("https://notice-storage.example/dreamland/Win/history.txt");
        yield return w;
        // The placeholder is removed before the error check, so a failed fetch leaves the item
        // empty and a later click retries.
        DelAllMenu(getHistory);
        if (w.error != null)
        {
            GlobalBehaviour.GetInstance.PlayTts("获取公告失败", "Get notice failure");
            yield break;
        }
        string con = w.text;
        // Splitting on both '\n' and '\r' keeps CRLF line endings from producing blank entries.
        string[] list = con.Split(new char[] { '\n', '\r' }, System.StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < list.Length; i++)
        {
            var item = CreateMenu(list[i], list[i], getHistory);
            // The lambda captures the loop's own item, so each entry loads its own file.
            item.onclick = () =>
            {
                if (item.IsEmpty)
                {
                    CreateMenu("正在获取公告", "Getting notice", item);
                    StartCoroutine(GetNotice(item));
                    return;
                }
                JumpMenu(item.menuList[0]);
            };
        }
        JumpMenu(getHistory.menuList[0]);
    }

    IEnumerator GetNotice(Menu menu)
    {
        // The entry's name becomes the file name.
        WWW w = new WWW("https://notice-storage.example/dreamland/Win/" + menu.name + ".txt");
        yield return w;
        DelAllMenu(menu);
        if (w.error != null)
        {
            GlobalBehaviour.GetInstance.PlayTts("获取公告失败", "Get notice failure");
            yield break;
        }
        string con = w.text;
        string[] strs = con.Split('★');
        string[] list2;
        if (GlobalBehaviour.GetInstance.UseEnglish)
            list2 = strs[strs.Length - 1].Split(new char[] { '\n' }, System.StringSplitOptions.RemoveEmptyEntries);
        else
            list2 = strs[0].Split(new char[] { '\n' }, System.StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < list2.Length; i++)
            CreateMenu(list2[i], list2[i], menu);
        JumpMenu(menu.menuList[0]);
    }

    void OnClick()
    {
        // Selecting a notice line closes the layer.
        Destroy(gameObject);
    }
}
