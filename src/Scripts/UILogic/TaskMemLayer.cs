/*
 * Builds a story replay menu grouped into main, branch and realm categories. Each category is
 * split into chapters by the record's content and lists a replayable entry per story record. Init
 * fills the main category from the Story table and requests the finished quest set, and
 * UpdateBranch fills the other two from the id lists it receives. Category menus are addressed by
 * creation order, so baseMenu.menuList indexes 0, 1 and 2 must stay main, branch and realm.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


/// <summary>
/// 任务剧情回顾
/// </summary>
public class TaskMemLayer : UIBase
{
    protected override void Init()
    {
        NetClient.ClientSendCommand(new QuestClientCmd.stReqFinQuestSetClientCmd());


        string[] cnArray = new string[] { "主线任务", "支线任务", "境界任务" };
        string[] enArray = new string[] { "Main task", "Branch task", "Realm task" };
        for (int i = 0; i < cnArray.Length; i++)
        {
             Menu temp = CreateMenu(cnArray[i], enArray[i]);
            temp.menuList = new List<Menu>();
            temp.onclick = delegate ()
            {
                // An empty category speaks a notice instead of opening.
                if (temp.menuList.Count <= 0)
                {
                    GlobalBehaviour.GetInstance.PlayTts("您暂没有完成过此类型的任务", "You haven't completed this type of task yet. ");
                }
                else
                {
                    JumpMenu(temp.menuList[temp.curIndex]);
                }
            };
        }

        //主线任务
        uint mainTaskId = GlobalData.GetInstance.GetMainTaskId();
        Dictionary<string, Menu> mainDict = new Dictionary<string, Menu>();
        CTableManagerSys.ExecEveryRecord<Story>(delegate (Story item)
            {
                // Main records count as reached when dwID / 10 is below the current main quest id
                // (for example, 10053 maps to 1005). A record is shown only if its menpai bit for
                // the role's body is set: bit (dwBodyID − 1) / 2, so body 3 tests bit 1.
                if (item.type == (byte)Story.EventType.任务 && item.dwID / 10 < mainTaskId && ((item.menpai >> ((GlobalData.GetInstance.RoleInfo.dwBodyID - 1) / 2)) & 0x01) == 1)
                {
                    if (!mainDict.ContainsKey(item.content))
                    {
                        // A chapter is created the first time its content string appears and is
                        // reused afterwards, keeping records grouped in table order.
                        mainDict.Add(item.content, CreateMenu(item.content, item.content, baseMenu.menuList[0]));
                    }
                    CreateMenu(item.name, item.name, mainDict[item.content]).onclick = delegate ()
                    {
                        GlobalData.GetInstance.PlayStory(item.dwID);
                    };
                }

                return true;
            });

        FocusCurMenu();
    }

    /// <summary>
    /// Adds realm and branch entries whose dwID / 10 appears in the given lists, using the same
    /// body bit filter and chapter grouping as Init. Nothing is cleared first, so each call
    /// appends.
    /// </summary>
    public void UpdateBranch(List<ushort> boundary, List<ushort> branch)
    {
        // 支线
        Dictionary<string, Menu> boundaryDict = new Dictionary<string, Menu>();
        Dictionary<string, Menu> branchDict = new Dictionary<string, Menu>();
        CTableManagerSys.ExecEveryRecord<Story>(delegate (Story item)
        {
            //境界任务
            if (item.type == (byte)Story.EventType.境界 && boundary.Contains((ushort)(item.dwID / 10)) && ((item.menpai >> ((GlobalData.GetInstance.RoleInfo.dwBodyID - 1) / 2)) & 0x01) == 1)
            {
                if (!boundaryDict.ContainsKey(item.content))
                {
                    boundaryDict.Add(item.content, CreateMenu(item.content, item.content, baseMenu.menuList[2]));
                }
                CreateMenu(item.name, item.name, boundaryDict[item.content]).onclick = delegate ()
                {
                    GlobalData.GetInstance.PlayStory(item.dwID);
                };
            }

            // Branch records go under category 1; each record is checked against both the realm
            // and the branch condition.
            if (item.type == (byte)Story.EventType.支线 && branch.Contains((ushort)(item.dwID / 10)) && ((item.menpai >> ((GlobalData.GetInstance.RoleInfo.dwBodyID - 1) / 2)) & 0x01) == 1)
            {
                if (!branchDict.ContainsKey(item.content))
                {
                    branchDict.Add(item.content, CreateMenu(item.content, item.content, baseMenu.menuList[1]));
                }
                CreateMenu(item.name, item.name, branchDict[item.content]).onclick = delegate ()
                {
                    GlobalData.GetInstance.PlayStory(item.dwID);
                };
            }

            return true;
        });
    }
}
