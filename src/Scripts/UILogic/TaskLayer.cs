/*
 * Lists the player's unfinished quests as spoken menus, each with a target entry that can start
 * tracking, a description entry, an optional abandon entry and a share button. UpdateMainTask
 * rebuilds everything from GlobalData.AllTaskList and can be called again to refresh. curTask
 * remembers the last opened quest, so focus returns to it after a rebuild. An empty quest list
 * closes the layer.
 */
using UnityEngine;
using System;

public class TaskLayer : UIBase
{
    /// <summary>
    /// TaskID of the quest last opened, 0 when none; it is reset on abandon.
    /// </summary>
    uint curTask = 0;

    protected override void Init()
    {
        AudioManager.GetInstance.PlayAudio("Sound/ui/Task");
        UpdateMainTask();
    }

    public void UpdateMainTask()
    {
        // Stays -1 unless curTask is still in the rebuilt list.
        int moveTargetIndex = -1;
        GlobalData global = GlobalData.GetInstance;
        // Closes the layer right after announcing the empty list, before any menu is touched.
        if (global.AllTaskList.Count == 0)
        {
            GlobalBehaviour.GetInstance.PlayTts("任务列表为空，", "Task list is empty");
            DestroySelf();
            return;
        }

        //清空原条目
        DelAllMenu(baseMenu);

        //显示任务
        string str = "";
        for (int i = 0; i < global.AllTaskList.Count; i++)
        {
            GlobalData.stTaskData pair = global.AllTaskList[i];
            // Finished quests and quests without a name get no entry.
            if (pair.bIsFinish)
            {
                continue;
            }

            str = pair.QuestName;

            if (string.IsNullOrEmpty(str))
            {
                continue;
            }

            Menu taskMenu = CreateMenu(str, str);
            if (curTask == pair.TaskID)
            {
                moveTargetIndex = baseMenu.menuList.IndexOf(taskMenu);
            }
            // pair is a fresh local on each iteration, so each delegate keeps its own quest.
            taskMenu.onclick = delegate ()
            {
                curTask = pair.TaskID;
                JumpMenu(taskMenu.menuList[taskMenu.curIndex]);
            };

            Menu temp = CreateMenu(null, null, taskMenu);
            temp.onfocus = delegate ()
            {
                string target = pair.ShortText;
                string cn = string.Format("任务目标：{0}", target);
                string en = string.Format("Mission Target:{0}", target);
                if (pair.MinLevel <= RoleController.GetInstance.level && !string.IsNullOrEmpty(pair.ProText))
                {
                    cn += "，点击可追踪";
                    en += ",click for tracking";
                }
                GlobalBehaviour.GetInstance.PlayTts(cn, en);
            };
            temp.onclick = delegate ()
            {
                // Tracking runs ParsePro only at or above MinLevel; below it, quest 1055 gets a
                // longer hint and all other quests a short refusal.
                if (pair.MinLevel <= RoleController.GetInstance.level)
                {
                    global.ParsePro(pair);
                }
                else if (pair.TaskID != 1055)
                {
                    GlobalBehaviour.GetInstance.PlayTts("等级不足，不可完成", "Your level do not meet the requirements ");
                }
                else
                {
                    string cn = "完成接下来的主线任务需要你的等级达到" + pair.MinLevel + "，你可以在日程界面查看今日可以完成的任务活动，或在龙藏古原寻找怪物击杀升级";
                    string en = "Completing the next main task requires you to reach a level of " + pair.MinLevel + ". You can view the tasks and activities that can be completed today in the calendar interface, or search for monster to killing and upgrades in Longcang Ancient Plain.";
                    GlobalBehaviour.GetInstance.PlayTts(cn, en);
                }
            };
            temp = CreateMenu(null, null, taskMenu);
            temp.onfocus = delegate ()
            {
                string des = pair.LongText;
                string cn = "任务描述：" + des;
                string en = "Mission Description:" + des;
                GlobalBehaviour.GetInstance.PlayTts(cn, en);
            };
            if (pair.IsAbandon)
            {
                temp = CreateMenu("放弃任务", "Abandon Mission:", taskMenu);
                temp.onclick = delegate ()
                {
                    MakeSelect ms = CreateMakeSelect("你确定放弃该任务吗,放弃后将丢失本次机会", "Are you sure you will give up the task and lose this opportunity after giving up", 1, false);
                    string sure = CUtility.GetSureStr();
                    ms.AddOption(sure, sure, delegate ()
                    {
                        NetClient.ClientSendCommand(new QuestClientCmd.stAbandonQuestClientCmd() { id = (uint)pair.TaskID });
                        curTask = 0;

                        // Abandoning a quest with an id from 8001 to 8500 also sends an extra
                        // SendTaskQL call.
                        if (pair.TaskID > 8000 && pair.TaskID < 8501)
                        {
                            global.SendTaskQL(50000u, 5000056u, 0);
                        }
                        AudioManager.GetInstance.PlayAudio("Sound/Tips/GiveUp");
                    });
                };
            }

            CreateMenuButton("分享", "Share", taskMenu, delegate ()
            {
                // The link data packs TaskID above bit 16 and TaskState in the low 16 bits; for
                // example, id 5 and state 2 give 327682.
                PlatformAdaptManage.GetInstance.CopyLinkDataToClipboard("[" + pair.QuestName + "]", ChatClientCmd.eChatLinkType.QUEST, (uint)pair.TaskID << 16 | (uint)pair.TaskState);
            });
        }
        // Without a remembered quest, focus goes to the top list; otherwise it goes straight into
        // that quest's last focused entry.
        if (moveTargetIndex == -1)
        {
            JumpMenu(baseMenu, true, false);
        }
        else
        {
            Menu temp = baseMenu.menuList[moveTargetIndex];
            JumpMenu(temp.menuList[temp.curIndex]);
        }
    }
}
