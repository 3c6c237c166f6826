/*
 * Shows a downloaded collection of articles as menus. Init adds a placeholder and starts GetList,
 * which fetches the list file and makes a menu item from each non-blank line. An item downloads
 * its article on the first click through GetArticle, which fills it with one entry per line in the
 * chosen language; later clicks jump to its first entry. Failures are spoken, and a failed or
 * empty list closes the window.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 迷梦文集：游戏的文章合集，放在公告服务器上，同历史公告：目录每行一篇文章的名字，文章为同名文本（'★'前为中文，后为英文，每行一项）
/// </summary>
public class CollectLayer : UIBase
{
    const string COLLECT_URL = "https://notice-storage.example/dreamland/Win/collect/";

    Menu getList;

    public CollectLayer()
    {
        order = 1;
    }

    protected override void Init()
    {
        getList = CreateMenu("正在获取迷梦文集", "Getting Dream collection");
        StartCoroutine(GetList());
    }

    static string[] GetLines(string text)
    {
        // Splitting on both characters and dropping empty entries handles \n and \r\n alike and
        // skips blank lines.
        return text.Split(new char[] { '\n', '\r' }, System.StringSplitOptions.RemoveEmptyEntries);
    }

    /// <summary>
    /// 目录：每行一篇文章的名字
    /// </summary>
    IEnumerator GetList()
    {
        WWW w = new WWW(COLLECT_URL + "list.txt");
        yield return w;
        if (w.error != null)
        {
            GlobalBehaviour.GetInstance.PlayTts("获取迷梦文集失败", "Get Dream collection failure");
            DestroySelf(false);
            yield break;
        }
        DelMenu(getList);
        foreach (string title in GetLines(w.text))
        {
            string name = title.Trim();
            Menu item = CreateMenu(name, name);
            item.onclick = () =>
            {
                // An item with no entries has not loaded its article yet, so the click adds a
                // placeholder and starts the download.
                if (item.IsEmpty)
                {
                    CreateMenu("正在获取文章", "Getting the article", item);
                    StartCoroutine(GetArticle(item, name));
                    return;
                }
                JumpMenu(item.menuList[0]);
            };
        }
        if (baseMenu.menuList.Count == 0)
        {
            GlobalBehaviour.GetInstance.PlayTts("迷梦文集暂无文章", "There is no article in Dream collection");
            DestroySelf(false);
            yield break;
        }
        FocusCurMenu();
    }

    /// <summary>
    /// 一篇文章：每行（段）一项
    /// </summary>
    IEnumerator GetArticle(Menu menu, string name)
    {
        WWW w = new WWW(COLLECT_URL + name + ".txt");
        yield return w;
        // The placeholder is removed before the result is checked, so after a failed download the
        // item is left with no entries.
        DelAllMenu(menu);
        if (w.error != null)
        {
            GlobalBehaviour.GetInstance.PlayTts("获取文章失败", "Get the article failure");
            yield break;
        }
        string[] strs = w.text.Split('★');
        // With no '★', the split has one part, so both languages show the whole text; with
        // several, English takes the part after the last '★'.
        foreach (string line in GetLines(GlobalBehaviour.GetInstance.UseEnglish ? strs[strs.Length - 1] : strs[0]))
        {
            CreateMenu(line, line, menu);
        }
        if (menu.menuList.Count > 0)
        {
            JumpMenu(menu.menuList[0]);
        }
    }
}
