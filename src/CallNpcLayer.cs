/*
 * Builds the spoken, menu-driven dialog layer that opens when the player talks to an NPC.
 * SetCallNpc resolves the NPC's table data and scene instance, then InitMenu does one of two
 * things: it replays quest text and options handed in earlier through SetList, or, when there are
 * none, it assembles NPC-specific entries for visit quests, tasks, home buildings, gang donations,
 * cooking stations, collection, mini-games and battlefields. Most entries are Menu objects whose
 * onfocus reads current GlobalData state and speaks it, and whose onclick confirms, checks money
 * or items on the client, sends a network command and usually closes the layer. Quest text
 * advances one line per click through curTalkIndex, with options appended after the last line. A
 * few branches use coroutines and add entries or speak results only after the server replies.
 * tempid ties audio, cooking state and outgoing commands to the specific NPC instance.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using dreamland;
using System;
using System.Linq;

/// <summary>
/// Dialog layer for one NPC interaction. It is set up through SetList (optional, first) and
/// SetCallNpc, and it closes itself through DestroySelf once an action has been sent or nothing is
/// left to show.
/// </summary>
public class CallNpcLayer : UIBase
{
    /// <summary>
    /// Parent entry for the cooking recipe list. updateCookList creates it on first use and keeps
    /// it, so later calls clear and refill the same entry instead of adding a second list.
    /// </summary>
    Menu cookList;
    /// <summary>
    /// Visit-history entry, built only for the home owner at NPC 561. UpdateHomeList fills it with
    /// records and closes the layer when this was never built.
    /// </summary>
    Menu homeList;
    /// <summary>
    /// Instance id of the NPC being talked to, set by SetCallNpc. It keys the NPC's audio playback,
    /// the cookNpcList lookup and most outgoing commands. Zero means there is no NPC sound to stop.
    /// </summary>
    uint tempid;
    Menu talkMenu;
    /// <summary>
    /// Public scratch values that different branches reuse. In the home weather menu, tempdata is
    /// the chosen weather index and tempdata2 the day count. In the ghost messenger menu, tempdata
    /// and tempdata3 are read as bitmasks for indexes 0 to 31, and tempdata2 and tempdata4 for
    /// indexes 32 and up.
    /// </summary>
    public uint tempdata;
    public uint tempdata2;
    public uint tempdata3;
    public uint tempdata4;
    /// <summary>
    /// Text for the lantern NPCs (riddle or wish, and the riddle answer). Empty means not fetched
    /// yet, so the entry asks the server instead of speaking.
    /// </summary>
    public string tempdataStr;
    public string tempdataStr2;

    int curTalkIndex = -1;
    /// <summary>
    /// Quest dialogue lines, followed by the option menus in optionList. They are filled by
    /// SetList, or by HandleEmbranch during visits, and consumed by ShowList, OnTalkClick and
    /// CreateOption.
    /// </summary>
    List<ClientText> textList = new List<ClientText>();
    List<QMenu> optionList = new List<QMenu>();
    /// <summary>
    /// Last built Chinese and English texts. Both the exam question focus handler and
    /// CreateOption's visit path overwrite them.
    /// </summary>
    string CN = "";
    string EN = "";
    public CallNpcLayer()
    {
        // Layer ordering value for this dialog. The campfire branch copies it to the SelectProp
        // layer it opens, so that layer stacks at the same order.
        order = 1;
    }
    /// <summary>
    /// True for NPCs 560, 564 and 531 through 540 inclusive. These get a remaining TaiXu time entry
    /// and are excluded from the automatic focus in InitMenu and ShowList.
    /// </summary>
    private bool IsTaiXuHuanJingNpc()
    {
        return 564 == npcId || 560 == npcId || (npcId <= 540 && npcId >= 531);
    }
    /// <summary>
    /// Only NPC 577 matches. Its menu is built after a server reply, which is why InitMenu returns
    /// early for it.
    /// </summary>
    private bool IsDuanLongTan()
    {
        return 577 == npcId;
    }
    /// <summary>
    /// Table data for the NPC. It is null when SetCallNpc receives uint.MaxValue, and InitMenu then
    /// only shows the preset lists.
    /// </summary>
    private NpcBase pNpc;
    private NpcController npcController;
    /// <summary>
    /// Builds the menu and returns whether the layer has anything to show; SetCallNpc destroys the
    /// layer on false. Preset quest texts or options take priority, and the NPC's own menu is
    /// assembled only when both lists are empty.
    /// </summary>
    private bool InitMenu()
    {
        // The dialog sound plays on every call, even when the layer ends up empty and is
        // destroyed.
        AudioManager.GetInstance.PlayAudio("Sound/ui/Dialog", AudioManager.AudioType.twonormal);
        if (pNpc == null)
        {
            ShowList(false);
            return false;
        }
        // iNum is the number of preset entries. Zero selects the NPC's default menu; any positive
        // count sends the lists to ShowList instead. Example: 2 texts and 1 option give 3, so the
        // else branch runs.
        int iNum = textList == null ? 0 : textList.Count;
        if (textList != null)
        {
            iNum += optionList.Count;
        }
        if (iNum == 0)
        {
            if (IsTaiXuHuanJingNpc())
            {
                // Asks the server for the remaining TaiXu training time. The focus handler reads
                // jieDanTime only when focused, so it speaks whatever value GlobalData holds at
                // that moment.
                MapDataClientCmd.stSetTiliDataClientCmd cmd = new MapDataClientCmd.stSetTiliDataClientCmd();
                cmd.type = (byte)MapDataClientCmd.eType.eType_TaixuTime;
                NetClient.ClientSendCommand(cmd);
                Menu item = CreateMenu();
                item.onfocus = delegate ()
                {
                    uint ctime = GlobalData.GetInstance.jieDanTime;
                    GlobalBehaviour.GetInstance.PlayTtsFormat("太虚幻境剩余修炼时间为", "The remaining TaiXu time is ", CGameTime.Instance.GetTimeRemain(ctime));
                };
            }
            // dialogs drives the default greeting. For collectable NPCs the first element is
            // instead the numeric id that OnCollectClick parses.
            if (pNpc.dialogs.Length > 0)
            {
                if (pNpc.dwType == (int)NpcTypeEnum.eNpcTypeEnum_collectboom)
                {
                    // A byPetAi of 0 marks a plain collectable (chest or resource). Any non-zero
                    // value makes the NPC a cooking station whose bits choose the offered
                    // operations.
                    if (pNpc.byPetAi == 0)
                    {
                        Menu item = CreateMenu();
                        item.onfocus = OnCollectFocus;
                        item.onclick = OnCollectClick;
                    }
                    else
                    {
                        // The collect-thread state holds the ingredient the player is carrying in
                        // its result; no state or a result of 0 means empty hands.
                        ItemClientCmd.State sj = RoleController.GetInstance.GetStateB((uint)ItemClientCmd.eStateB.eStateB_CollectThread);
                        uint cookstate = 0;

                        // Station contents come from cookNpcList, keyed by instance id, and a
                        // missing key counts as 0 (empty station). CookAdd reads the value as up
                        // to three 8-bit slots, each with a stage in the upper nibble and an
                        // ingredient kind in the lower nibble.
                        if (GlobalData.GetInstance.cookNpcList.ContainsKey(tempid))
                        {
                            cookstate = GlobalData.GetInstance.cookNpcList[tempid];
                        }
                        // cookingstate is true when the player carries nothing, not when something
                        // is cooking. Most actions below require an ingredient in hand, so they
                        // test !cookingstate.
                        bool cookingstate = (sj == null || sj.result == 0);
                        bool cookstatenull = cookstate == 0;

                        // Each byPetAi bit enables one action and is passed to CookAdd, which
                        // casts it to eCaiJiType. Bit values and enum values therefore have to
                        // line up: 1 get, 2 place, 4 clean, 8 cut, 16 take out, 32 pot, 64
                        // discard, 128 serve.
                        if (cookingstate && (pNpc.byPetAi & 1) > 0)
                        {
                            CreateMenu("获取食材", "Getting food ingredients").onclick = delegate () { CookAdd(1); };
                        }
                        // Placing needs an ingredient in hand and an empty station (cookstate 0),
                        // so a station holds at most one placed item this way.
                        if (!cookingstate && cookstatenull && (pNpc.byPetAi & 2) > 0)
                        {
                            CreateMenu("放置食材", "Place food ingredients").onclick = delegate () { CookAdd(2); };
                        }

                        if (!cookingstate && (pNpc.byPetAi & 4) > 0)
                        {
                            CreateMenu("清洗食材", "food ingredients").onclick = delegate () { CookAdd(4); };
                        }
                        if (!cookingstate && (pNpc.byPetAi & 8) > 0)
                        {
                            CreateMenu("切割食材", "food ingredients").onclick = delegate () { CookAdd(8); };
                        }

                        // Bit 32 marks a cooking pot. Its status entry speaks cookType: 0 is idle,
                        // 1 is cooking, and any other value is finished, with cookTime formatted
                        // as the remaining time.
                        if ((pNpc.byPetAi & 32) > 0)
                        {
                            CreateMenu().onfocus = delegate ()
                            {
                                uint v1 = GlobalData.GetInstance.cookTime;
                                uint v2 = GlobalData.GetInstance.cookType;
                                if (v2 == 0)
                                {
                                    GlobalBehaviour.GetInstance.PlayTts("未烹饪", "Not in cooking");
                                }
                                else if (v2 == 1)
                                {
                                    string s2 = CGameTime.Instance.GetSecStamp(v1);
                                    GlobalBehaviour.GetInstance.PlayTts("烹饪中，剩余时间" + s2, "Cooking, " + s2 + " remaining");
                                }
                                else
                                {
                                    string s2 = CGameTime.Instance.GetSecStamp(v1);
                                    GlobalBehaviour.GetInstance.PlayTts("烹饪完成，剩余时间" + s2, "Cooking finished, " + s2 + " remaining");
                                }
                            };

                            // show is the first slot (lowest byte), and "add" is offered while its
                            // stage nibble is below 4. Example: slot 0x23 has stage 2, so the
                            // option appears; 0x41 has stage 4, so it does not.
                            uint show = cookstate & 255;
                            if ((show >> 4) < 4)
                            {
                                CreateMenu("添加食材", "Add food ingredients").onclick = delegate ()
                                {
                                    CookAdd(32);
                                };
                            }
                        }

                        // Taking out requires empty hands and something on the station.
                        if (cookingstate && cookstate > 0 && (pNpc.byPetAi & 16) > 0)
                        {
                            CreateMenu("取出食材", "Take out food ingredients").onclick = delegate () { CookAdd(16); };
                        }

                        if (!cookingstate && (pNpc.byPetAi & 64) > 0)
                        {
                            CreateMenu("丢弃食材", "Discard food ingredients").onclick = delegate () { CookAdd(64); };
                        }

                        if (!cookingstate && (pNpc.byPetAi & 128) > 0)
                        {
                            CreateMenu("上菜", "serve the dishes").onclick = delegate () { CookAdd(128); };
                        }
                    }
                }
                else
                {
                    // One random greeting is chosen. The same index then selects the voice clip,
                    // so a non-empty voices array is indexed in step with dialogs.
                    int index = UnityEngine.Random.Range(0, pNpc.dialogs.Length);
                    string des = pNpc.dialogs[index];
                    if (!string.IsNullOrEmpty(des))
                    {
                        CreateMenu(des, des);
                    }

                    // Stops any earlier sound for this NPC instance before playing, so two
                    // greetings from the same NPC do not overlap.
                    if (pNpc.voices.Length > 0)
                    {
                        if (tempid > 0)
                        {
                            AudioManager.GetInstance.StopAudio(tempid);
                        }
                        // The clip path uses the lower-cased first two characters of the voice
                        // name as a folder. Example: voice "AB01" loads
                        // "Voice/Npc/Dialog/ab/AB01". It is positioned at the NPC's transform.
                        AudioManager.GetInstance.PlayAudio("Voice/Npc/Dialog/" + pNpc.voices[index].Substring(0, 2).ToLowerInvariant() + "/" + pNpc.voices[index], AudioManager.AudioType.threeenvironment, npcController.transform, tempid);
                    }
                }
            }
            // Order of entries: visit-quest branches first, then open task entries (main city
            // only, never for collectables), then NPC-specific entries from AddOtherEvent.
            AddVisitEvent();
            if (GlobalData.GetInstance.IsInMainCity && pNpc.dwType != (uint)NpcTypeEnum.eNpcTypeEnum_collectboom)
            {
                AddFinishTaskEvent();
            }
            AddOtherEvent();
            // The DuanLongTan menu is added by a coroutine after the server answers, so baseMenu
            // is still empty here. Returning true keeps SetCallNpc from destroying the layer
            // before the reply arrives.
            if (IsDuanLongTan())
            {
                return true;
            }

            // Focus moves to the current entry here only for NPCs without voice clips, and never
            // for the TaiXu NPCs.
            if (pNpc.voices.Length == 0 && !IsTaiXuHuanJingNpc())
            {
                FocusCurMenu();
            }
            // An NPC that produced no entries at all returns false, and SetCallNpc then closes the
            // layer.
            return !baseMenu.IsEmpty;
        }
        else
        {
            // Preset lists exist, so ShowList plays them as a non-visit dialog; its result decides
            // whether the layer stays open.
            return ShowList(false);
        }
    }

    /// <summary>
    /// Adds one entry per open task that names this NPC as its target. It skips finished tasks,
    /// tasks above the player's level, and task 8403 while it is still only acceptable.
    /// </summary>
    private void AddFinishTaskEvent()
    {
        List<GlobalData.stTaskData> list = GlobalData.GetInstance.AllTaskList;
        for (int i = 0; i < list.Count; i++)
        {
            GlobalData.stTaskData task = list[i];
            string action = task.ProText;
            if (task.bIsFinish)
            {
                continue;
            }
            if (task.MinLevel > RoleController.GetInstance.level)
            {
                continue;
            }
            if (task.TaskID == 8403 && task.TaskState == (int)DefineClientCmd.eTask_State.eTask_Acceptable)
            {
                continue;
            }
            // A task with no ProText is sent to the server at once, without any menu entry, and
            // only while in the main city.
            if (string.IsNullOrEmpty(action))
            {
                if (GlobalData.GetInstance.IsInMainCity)
                {
                    GlobalData.GetInstance.SendTaskQL(task.TaskID, npcId, 0, tempid);
                }
            }
            else
            {
                // ProText is split on '-'. With one or two parts, the first part is the NPC id.
                // With four parts starting with "item", the fourth part is the NPC id. Example:
                // "item-a-b-560" matches NPC 560. uint.Parse throws if the compared part is not a
                // number.
                string[] values = action.Split('-');
                if ((values.Length <= 2 && uint.Parse(values[0]) == npcId)
                    || (values.Length == 4 && values[0].Equals("item") && uint.Parse(values[3]) == npcId))
                {
                    // Clicking sends the task request for this NPC instance and closes the dialog,
                    // since the server drives what happens next.
                    Menu item = CreateMenu(task.QuestName, task.QuestName);
                    item.onclick = delegate ()
                    {
                        GlobalData.GetInstance.SendTaskQL(task.TaskID, npcId, 0, tempid);
                        DestroySelf(false);
                    };
                }
            }
        }
    }

    /// <summary>
    /// Looks up quest element 50001 and its event whose id equals npcId, then shows each branch of
    /// that event. Returns false when the event is missing or has no branches.
    /// </summary>
    private bool AddVisitEvent()
    {
        QuestElement qe = CTableManagerSys.GetQuestElement(50001);
        Debug.Assert(qe != null);
        QuestEvent qeNpcVisit = qe.mQuestEventList.Find(delegate (QuestEvent x)
        {
            return x.id == npcId;
        });
        if (qeNpcVisit == null || qeNpcVisit.mQEmbranchment.Count <= 0)
        {
            return false;
        }
        for (int i = 0; i < qeNpcVisit.mQEmbranchment.Count; i++)
        {
            // Each branch starts from empty lists, so only that branch's output is shown. After
            // the loop the lists hold the last branch's content.
            textList.Clear();
            optionList.Clear();
            QEmbranchment branch = qeNpcVisit.mQEmbranchment[i];
            // `this` cannot be passed by ref in a class, so it is copied to a local for
            // HandleEmbranch's ref parameter.
            CallNpcLayer dhz = this;
            GlobalData.GetInstance.HandleEmbranch(ref dhz, branch, qeNpcVisit.id, tempid);
            // isVisit true makes CreateOption bake option names in at build time rather than
            // speaking them on focus.
            ShowList(true);
        }
        return true;
    }

    /// <summary>
    /// Turns the current lists into entries under parent, or at top level when parent is null. Text
    /// takes priority: when there is any, options appear only after the last line. Returns false
    /// when both lists are empty.
    /// </summary>
    private bool ShowList(bool isVisit, Menu parent = null)
    {
        if (textList != null && textList.Count > 0)
        {
            talkMenu = CreateMenu(null, null, parent);
            talkMenu.onclick = OnTalkClick;
            talkMenu.onfocus = OnTalkFocus;
            OnTalkClick();
            return true;
        }
        else if (optionList != null && optionList.Count > 0)
        {
            CreateOption(isVisit, parent);
            // Automatic focus is skipped for visit dialogs of NPCs that have voice clips, and
            // always for the TaiXu NPCs.
            if (!isVisit || (pNpc != null && pNpc.voices.Length == 0))
            {
                if (!IsTaiXuHuanJingNpc())
                {
                    FocusCurMenu();
                }
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Adds entries by npcId. The first if/else chain covers 504 to 619. Of those, 506 to 509, 613,
    /// 615 and 618 return, while 561, 504 and 619 fall through to the rebirth check, then 719 and
    /// 1921, then the chain starting at 2290.
    /// </summary>
    private void AddOtherEvent()
    {
        // Exam NPCs 506 to 509. The first entry plays the question audio and the second speaks
        // this region's answer option, or the correct answer once rewards are given.
        if (npcId >= 506 && npcId <= 509)
        {
            GlobalData global = GlobalData.GetInstance;
            Menu menu = CreateMenu();
            menu.onfocus = delegate ()
            {
                // The question counts as not started when the state is already GUERDONED, below
                // ACK, or has no KeJuQuest. The click handler tests the exact inverse before
                // playing.
                if (GlobalData.GetInstance.GouHuoState == (int)DefineClientCmd.QuestGouHuoType.QUESTGSTATE_GUERDONED ||
                GlobalData.GetInstance.GouHuoState < (int)DefineClientCmd.QuestGouHuoType.QUESTGSTATE_ACK || global.KeJuQuest == null)
                {
                    GlobalBehaviour.GetInstance.PlayTts("本题还未开始", "The question has not yet started. ");
                    return;
                }
                GlobalBehaviour.GetInstance.PlayTts("点击播放题目声音", "Click play question sound");
            };
            menu.onclick = delegate ()
            {
                if (GlobalData.GetInstance.GouHuoState != (int)DefineClientCmd.QuestGouHuoType.QUESTGSTATE_GUERDONED &&
                GlobalData.GetInstance.GouHuoState >= (int)DefineClientCmd.QuestGouHuoType.QUESTGSTATE_ACK && global.KeJuQuest != null)
                {
                    // StoryMode stays on only while the question audio plays; the completion
                    // callback turns it off whether playback finished or was stopped.
                    AudioManager.GetInstance.StoryMode = true;
                    AudioManager.GetInstance.PlayAudio(global.KeJuQuest.sound, AudioManager.AudioType.story, null, 0, delegate (bool isStop)
                    {
                        AudioManager.GetInstance.StoryMode = false;
                    });
                }
            };

            Menu menu2 = CreateMenu();
            menu2.onfocus = delegate ()
            {
                if (GlobalData.GetInstance.GouHuoState == (int)DefineClientCmd.QuestGouHuoType.QUESTGSTATE_ANSWERING)//回答问题
                {
                    // GetRegionAnswer maps this NPC's id to its answer option, so each of the four
                    // NPCs speaks a different choice for the same question.
                    string str = global.GetRegionAnswer(npcId);
                    CN = string.Format("选项：{0}，题目：{1}", str, global.KeJuQuest.desc);
                    EN = string.Format("option: {0}, question: {1},", str, global.KeJuQuest.desc);
                    GlobalBehaviour.GetInstance.PlayTts(CN, EN);
                }
                else if (GlobalData.GetInstance.GouHuoState == (int)DefineClientCmd.QuestGouHuoType.QUESTGSTATE_GUERDONED)
                {
                    // Once rewards are given, the first entry of choice is spoken as the correct
                    // answer.
                    CN = string.Format("本题正确答案是{0}", global.KeJuQuest.choice[0]);
                    EN = string.Format("The correct answer to this question is {0}", global.KeJuQuest.choice[0]);
                    GlobalBehaviour.GetInstance.PlayTts(CN, EN);
                }
                else
                {
                    GlobalBehaviour.GetInstance.PlayTts("本题还未开始", "The question has not yet started. ");
                }
            };
            return;
        }
        else if (npcId == 561) //住宅介绍人
        {
            // Home manager 561. Renaming, moving, weather, visit history and wall removal exist
            // only when the current home belongs to the player, while the leave entry is added for
            // everyone.
            RelationClientCmd.stHomeInfoClinetCmd info = GlobalData.GetInstance.curHomeInfo;
            if (info != null && info.homeUser == GlobalData.GetInstance.RoleInfo.dwUserID)
            {
                Menu rou = CreateMenu("重命名", "Rename homeland");

                string sureTip = CUtility.GetSureStr();
                CreateMenu("请输入新的家园名称", "Please enter a new name for your house", rou);
                MenuInputField input = CreateMenuInputField("名称输入框", "Name input box", rou, 21, InputField.ContentType.Standard);
                CreateMenu("提交", "Submit", rou).onclick = () =>
                {
                    // The name is rejected when empty or when the word filter changed it in any
                    // way, so the text sent is exactly what the player typed.
                    string ret = CTableManagerSys.FilterInfo(input.text);
                    if (ret != input.text || string.IsNullOrEmpty(input.text))
                    {
                        GlobalBehaviour.GetInstance.PlayTts(CUtility.LongDataErr());
                        return;
                    }
                    // The 5000 balance is checked inside the confirm callback, so it reflects the
                    // balance at the moment of acceptance rather than when the menu was built.
                    UIBase.CreateMakeSelect("修改家园名称会消耗5000灵石，你确定要以" + ret + "来命名吗", "Changing the name of home will cost 5000 ingot, Are you sure use " + ret + "as house's new name?", 1, false, false).AddOption(sureTip, sureTip, () =>
                    {
                        if (GlobalData.GetInstance.LingShi < 5000)
                        {
                            GlobalBehaviour.GetInstance.PlayTts(CUtility.LackMoneyStr(DefineClientCmd.eMoneyType.eMoneyType_lingShi));
                            return;
                        }
                        NetClient.ClientSendCommand(new RelationClientCmd.stHomeInfoClinetCmd { homeName = ret, homeUser = GlobalData.GetInstance.RoleInfo.dwUserID, num = 0 });
                        DestroySelf(true);
                    });
                };

                Menu move = CreateMenu("搬家", "Move homeland");
                CreateMenu("请选择你要搬家的位置", "Please choose where you want to move", move);
                // Indexes 0 to 13 hold the Chinese names and 14 to 27 the English ones, so entry i
                // pairs locateName[i] with locateName[i + 14].
                string[] locateName = new string[] { "临安城", "龙藏古原", "玄镜冰原", "长江水道", "神霄天宫", "鹤鸣山", "茶马古道", "打箭庐", "喋血沙海", "桂林八树", "寒泉", "泗州院", "闽海", "雪域高原",
                    "Lin'an City", "Longcang Ancient Plain", "Xuanjing Ice Field", "Yangtze River Waterway", "Shenxiao Heavenly Palace", "Heming Mountain", "Tea-horse Ancient Passage", "Dajianlu", "Bloody Desert", "Bagui Forest", "Chilly Spring", "Sizhou Temple", "Min Sea", "Snowy plateau"};

                // The current location (info.location) is skipped. locate copies i because a
                // for-loop variable is shared across iterations and the click lambdas run later.
                for (int i = 0; i < 14; i++)
                {
                    if (i == info.location)
                    {
                        continue;
                    }
                    int locate = i;
                    CreateMenu(locateName[i], locateName[i + 14], move).onclick = () =>
                    {
                        UIBase.CreateMakeSelect("搬家至" + locateName[locate] + "需要5000灵石，你确定继续吗", "Move to " + locateName[locate] + " will cost 5000 ingot, are you sure continue?", 1, false, false).AddOption(sureTip, sureTip, () =>
                        {
                            if (GlobalData.GetInstance.LingShi < 5000)
                            {
                                GlobalBehaviour.GetInstance.PlayTts(CUtility.LackMoneyStr(DefineClientCmd.eMoneyType.eMoneyType_lingShi));
                                return;
                            }
                            // The move request is op 8, with the chosen location index in
                            // build.value.
                            NetClient.ClientSendCommand(new RelationClientCmd.stHomeBuildClinetCmd { userID = GlobalData.GetInstance.RoleInfo.dwUserID, op = 8, build = new RelationClientCmd.stHomeBuild { value = (uint)locate } });
                            DestroySelf(true);
                        });
                    };
                }

                // The first half holds Chinese names and the second half English ones, so nSize is
                // 8 and weather[i + nSize] is the English name of weather i.
                string[] weather = new string[]
                {
                    "晴", "小雨", "中雨", "大雨", "微风 ", "大风", "雪", "沙尘暴",
                    "Sunny", "light rain", "moderate rain", "heavy rain", "breeze", "strong wind", "Snow", "sand storm"
                };
                int nSize = weather.Length / 2;
                Menu weatherMenu = CreateMenu();
                weatherMenu.onfocus = delegate ()
                {
                    string v1 = null;//现在天气
                    string v2 = null;//天气剩余时间
                    uint timeNow = CGameTime.Instance.GetTimestamp();
                    // Example: info.weather 3 speaks weather[3] in Chinese and weather[11] ("heavy
                    // rain") in English.
                    v1 = "定制天气，当前天气" + weather[info.weather];
                    v2 = "Custom weather, Current weather: " + weather[info.weather + nSize];
                    // Remaining time is added only for a non-sunny weather whose end time is still
                    // in the future.
                    if (info.weather > 0 && info.weatherEndTime > timeNow)
                    {
                        string time = CGameTime.Instance.GetTimeRemain(info.weatherEndTime - timeNow);
                        v1 += "，剩余时间" + time;
                        v2 += ", Remain Time: " + time;
                    }
                    GlobalBehaviour.GetInstance.PlayTts(v1, v2);
                };

                Menu weatherChoose = CreateMenu(null, null, weatherMenu);
                Menu weatherTimer = CreateMenu(null, null, weatherMenu);
                weatherChoose.onfocus = delegate ()
                {
                    // Wraps an out-of-range stored choice back to 0 (sunny) before it is used as
                    // an index.
                    if (tempdata > nSize)
                    {
                        tempdata = 0;
                    }
                    GlobalBehaviour.GetInstance.PlayTts("选择要定制的天气，当前" + weather[tempdata] + "，点击切换",
                        "Select the weather to customize, currently " + weather[tempdata + nSize] + ", click to switch");
                };
                for (byte i = 0; i < nSize; i++)
                {
                    // t copies the loop byte for the same closure reason as locate. Choosing an
                    // option stores it in tempdata and jumps back to the chooser so the new value
                    // is spoken.
                    byte t = i;
                    CreateMenu(weather[i], weather[i + nSize], weatherChoose).onclick = () =>
                    {
                        tempdata = t;
                        JumpMenu(weatherChoose);
                    };
                }

                // The day count resets to 1 each time the menu is built, while tempdata keeps its
                // previous value and so may still hold an earlier weather choice.
                tempdata2 = 1;
                weatherTimer.onfocus = delegate ()
                {
                    GlobalBehaviour.GetInstance.PlayTts("选择要定制的天数，当前" + tempdata2.ToString() + "天，点击切换",
                        "Select the number of days to customize, currently " + tempdata2.ToString() + " days, click to switch");
                };
                CreateMenu("1天", "1 day", weatherTimer).onclick = () =>
                {
                    tempdata2 = 1;
                    JumpMenu(weatherTimer);
                };
                CreateMenu("3天", "3 days", weatherTimer).onclick = () =>
                {
                    tempdata2 = 3;
                    JumpMenu(weatherTimer);
                };
                CreateMenu("7天", "7 days", weatherTimer).onclick = () =>
                {
                    tempdata2 = 7;
                    JumpMenu(weatherTimer);
                };

                CreateMenu("提交", "Submit", weatherMenu).onclick = () =>
                {
                    string tip1 = null;
                    string tip2 = null;
                    // Cost by days: 1 day 1000, 3 days 2500, 7 days 5000. Choosing sunny (tempdata
                    // 0) costs 0 and shows a plain confirmation instead of a price.
                    int cost = 0;
                    if (tempdata > 0)
                    {
                        if (tempdata2 == 1)
                        {
                            cost = 1000;
                        }
                        else if (tempdata2 == 3)
                        {
                            cost = 2500;
                        }
                        else if (tempdata2 == 7)
                        {
                            cost = 5000;
                        }
                        tip1 = string.Format("定制{0}天{1}需要{2}灵石，并会替换当前家园天气，你确定继续吗", tempdata2, weather[tempdata], cost);
                        tip2 = string.Format("Customizing {1} for {0} days  will cost {2} ingot, And will replace the current home weather, are you sure continue", tempdata2, weather[tempdata + nSize], cost);
                    }
                    else
                    {
                        tip1 = "你确定将当前天气设置为晴天吗";
                        tip2 = "Are you sure you want to set current weather to Sunny";
                    }
                    UIBase.CreateMakeSelect(tip1, tip2, 1, false, false).AddOption(sureTip, sureTip, () =>
                    {
                        if (GlobalData.GetInstance.LingShi < cost)
                        {
                            GlobalBehaviour.GetInstance.PlayTts(CUtility.LackMoneyStr(DefineClientCmd.eMoneyType.eMoneyType_lingShi));
                            return;
                        }
                        // Weather change is op 11, with the weather index in build.id and the day
                        // count in build.value.
                        NetClient.ClientSendCommand(new RelationClientCmd.stHomeBuildClinetCmd { userID = GlobalData.GetInstance.RoleInfo.dwUserID, op = 11, build = new RelationClientCmd.stHomeBuild { id = (byte)tempdata, value = tempdata2 } });
                        DestroySelf(true);
                    });
                };

                homeList = CreateMenu("查看访问记录", "View visit history");
                homeList.onclick = () =>
                {
                    NetClient.ClientSendCommand(new RelationClientCmd.stHomeRecordListClientCmd());
                };

                CreateMenu("拆除杉木墙", "Destroy cedar wall").onclick = Home.clickDestroyCedarWall;
            }

            // Every visitor at 561 gets the leave-copy entry, owner or not.
            CreateMenu("返回迷梦大陆", "Get out of here").onclick = GlobalData.GetInstance.SendQuitCopyCmd;
        }
        else if (npcId == 613) //战场归属
        {
            AddBattleFieldMasterEvent();
            return;
        }
        else if (npcId == 615)
        {
            // The tower reset is offered only when the player's curTower person value is above 0.
            if (GlobalData.GetInstance.GetPersonValue("curTower") > 0)
            {
                CreateMenu("重置锁妖塔", "Reset the Demon Tower").onclick = () =>
                {
                    ushort maxtower = GlobalData.GetInstance.maxUserTower;
                    UIBase.CreateMakeSure("重置锁妖塔后将从第一层开始挑战，挑战完历史最高层（" + maxtower + "层）后可再次获得更丰厚的奖励，每月只能重置一次，你确定要重置吗",
                    "After resetting the Demon Tower, challenges will start from the first level. After challenging the highest level in history (level " + maxtower + "), you can receive more generous rewards again. You can only reset once a month. Are you sure you want to reset it", () =>
                    {
                        // SetCancelSafe returning true aborts the action. The same guard precedes
                        // several paid or irreversible actions in this file.
                        if (GlobalData.GetInstance.SetCancelSafe())
                        {
                            return;
                        }
                        GlobalData.GetInstance.SendTaskQL(50000, (uint)TaskQl.eTaskQl_LockDemonKing, 0, tempid);
                    });
                };
            }
            return;
        }
        else if (npcId == 618) //节日礼包发放员
        {
            List<Award> allList = new List<Award>();
            CTableManagerSys.GetAwardByType(enumAwardType.eAwardTypeFestival, allList);
            // Awards are sorted by dwGoal ascending, so the first goal later than today is the
            // next festival and the loop can stop there.
            allList = allList.OrderBy(x => x.dwGoal).ToList();
            DateTime now = CGameTime.Instance.GetServerDateTime();
            // Encodes the server date as a decimal yyMMdd number: year minus 2000 times 10000,
            // plus month times 100, plus day. Month 3 day 5 therefore contributes 305, and later
            // days compare as larger integers.
            int today = (now.Year - 2000) * 10000 + now.Month * 100 + now.Day;
            int nextdate = 0;
            string nextname = null;
            foreach (Award award in allList)
            {
                // An award whose goal equals today gets a claim entry. Each foreach iteration has
                // its own award variable, so every lambda keeps its own award.
                if (award.dwGoal == today)
                {
                    CreateMenu("领取" + award.name + "礼物", "Receive " + award.name + "gifts").onclick = () =>
                    {
                        // Claiming requires RoleInfo level 20 or more; below that, only a message
                        // plays and nothing is sent.
                        if (GlobalData.GetInstance.RoleInfo.level < 20)
                        {
                            GlobalBehaviour.GetInstance.PlayTts("20级后才能领取", "Can only be received when reaching level 20");
                            return;
                        }
                        NetClient.ClientSendCommand(new ItemClientCmd.stGiveAwardTradeClientCmd { id = award.dwID });
                    };
                }
                else if (award.dwGoal > today)
                {
                    nextdate = (int)award.dwGoal;
                    nextname = award.name;
                    break;
                }
            }
            if (nextname != null)
            {
                CreateMenu("查看下次节日", "Check the next festival").onclick = () =>
                {
                    int day = nextdate % 10000 / 100;
                    int month = nextdate % 100;
                    GlobalBehaviour.GetInstance.PlayMsgTts(string.Format("下一个节日为{0}月{1}日{2}", day, month, nextname), string.Format("The next festival is {0}, month {1} day {2}", nextname, day, month));
                };
            }
            return;
        }
        else if (npcId == 504) //帮派捐献使者
        {
            // Gang donations. The daily limits are xuanWuLevel for gold and materials and
            // xuanWuLevel + 4 for diamonds. Without a union the limit is 0, so every donate click
            // reports the limit as used up.
            Menu donate = CreateMenu("捐献物资", "Gang donation");
            Menu donate1 = CreateMenu("捐献仙币", "Donate gold", donate);

            CreateMenu(null, null, donate1).onfocus = delegate ()
            {
                // Remaining count is limit minus times donated today. Example: xuanWuLevel 3 with
                // 1 gold donation done speaks 1 done, 2 left.
                ushort donate1times = GlobalData.GetInstance.GetPersonValue("DonateXianBiTimes");
                uint donate1itdtimes = (uint)(GlobalData.GetInstance.HaveMyUnion() ? GlobalData.GetInstance.myUnion.xuanWuLevel : 0);
                GlobalBehaviour.GetInstance.PlayTts(string.Format("今日已捐献次数{0}，还可捐献次数{1}", donate1times, donate1itdtimes - donate1times), string.Format("You have donated {0} times today, and you can still donate {1} times", donate1times, donate1itdtimes - donate1times));
            };

            CreateMenu("捐献1次", "Donate one time", donate1).onclick = delegate ()
            {
                ushort donate1times = GlobalData.GetInstance.GetPersonValue("DonateXianBiTimes");
                uint donate1itdtimes = (uint)(GlobalData.GetInstance.HaveMyUnion() ? GlobalData.GetInstance.myUnion.xuanWuLevel : 0);
                if (donate1times >= donate1itdtimes)
                {
                    GlobalBehaviour.GetInstance.PlayTts("今日捐献次数已用完", "Today's donation times are used up");
                    return;
                }
                // The coin balance is checked only after confirmation, against the fixed cost of
                // 10000 for one donation.
                UIBase.CreateMakeSure("本次捐献需要消耗10000仙币，可获得50帮贡，为帮派资金增加50，你确定继续吗", "You will cost 10000 gold. Your gang contribution will increase by 50 and gang's funds will increase by 50.are you sure to continue", () =>
                {
                    if (GlobalData.GetInstance.XianBi < 10000)
                    {
                        GlobalBehaviour.GetInstance.PlayTts(CUtility.LackMoneyStr(DefineClientCmd.eMoneyType.eMoneyType_xianBi));
                        return;
                    }
                    // The last argument of SendTaskQL picks the donation kind: 1 is one gold
                    // donation, 5 all remaining gold, 2 one diamond, 6 all diamonds, 4 the large
                    // diamond donation, 3 one material, 7 all materials.
                    GlobalData.GetInstance.SendTaskQL(50000, (uint)TaskQl.eTaskQl_Donate, 1, 0);
                });
            };

            Menu donate1All = CreateMenu(null, null, donate1);
            donate1All.onfocus = delegate ()
            {
                GlobalBehaviour.GetInstance.PlayTts("捐献剩余全部次数", "Donate all remaining times");
            };
            donate1All.onclick = delegate ()
            {
                ushort donate1times = GlobalData.GetInstance.GetPersonValue("DonateXianBiTimes");
                uint donate1itdtimes = (uint)(GlobalData.GetInstance.HaveMyUnion() ? GlobalData.GetInstance.myUnion.xuanWuLevel : 0);
                if (donate1times >= donate1itdtimes)
                {
                    GlobalBehaviour.GetInstance.PlayTts("今日捐献次数已用完", "Today's donation times are used up");
                    return;
                }
                // needTimes is every remaining donation of the day at once. Example: limit 5, done
                // 2 gives 3, costing 30000 gold for 150 contribution.
                int needTimes = (int)(donate1itdtimes - donate1times);
                UIBase.CreateMakeSure(string.Format("捐献{0}次需要消耗{1}仙币，可获得{2}帮贡，为帮派资金增加{2}，你确定继续吗", needTimes, needTimes * 10000, needTimes * 50),
                    string.Format("Donate for {0} times, you will cost {1} gold. Your gang contribution will increase by {2} and gang's funds will increase by {2}.are you sure to continue", needTimes, needTimes * 10000, needTimes * 50), () =>
                    {
                        if (GlobalData.GetInstance.XianBi < needTimes * 10000)
                        {
                            GlobalBehaviour.GetInstance.PlayTts(CUtility.LackMoneyStr(DefineClientCmd.eMoneyType.eMoneyType_xianBi));
                            return;
                        }
                        GlobalData.GetInstance.SendTaskQL(50000, (uint)TaskQl.eTaskQl_Donate, 5, 0);
                    });
            };

            Menu donate2 = CreateMenu("捐献仙石", "Donate diamond", donate);

            CreateMenu(null, null, donate2).onfocus = delegate ()
            {
                ushort donate2times = GlobalData.GetInstance.GetPersonValue("DonateXianShiTimes");
                // Diamond donations allow four more per day than gold. Example: xuanWuLevel 3
                // gives a limit of 7.
                uint donate2itdtimes = (uint)(GlobalData.GetInstance.HaveMyUnion() ? (GlobalData.GetInstance.myUnion.xuanWuLevel + 4) : 0);
                GlobalBehaviour.GetInstance.PlayTts(string.Format("今日已捐献次数{0}，还可捐献次数{1}", donate2times, donate2itdtimes - donate2times), string.Format("You have donated {0} times today, and you can still donate {1} times", donate2times, donate2itdtimes - donate2times));
            };

            CreateMenu("捐献1次", "Donate one time", donate2).onclick = delegate ()
            {
                ushort donate2times = GlobalData.GetInstance.GetPersonValue("DonateXianShiTimes");
                uint donate2itdtimes = (uint)(GlobalData.GetInstance.HaveMyUnion() ? (GlobalData.GetInstance.myUnion.xuanWuLevel + 4) : 0);
                if (donate2times >= donate2itdtimes)
                {
                    GlobalBehaviour.GetInstance.PlayTts("今日捐献次数已用完", "Today's donation times are used up");
                    return;
                }
                UIBase.CreateMakeSure("本次捐献需要消耗10仙石，可获得50帮贡，为帮派资金增加50，你确定继续吗", "You will cost 10 diamond. Your gang contribution will increase by 50 and gang's funds will increase by 50.are you sure to continue", () =>
                {
                    if (GlobalData.GetInstance.SetCancelSafe())
                    {
                        return;
                    }
                    if (GlobalData.GetInstance.XianShi < 10)
                    {
                        GlobalBehaviour.GetInstance.PlayTts(CUtility.LackMoneyStr(DefineClientCmd.eMoneyType.eMoneyType_xianShi));
                        return;
                    }
                    GlobalData.GetInstance.SendTaskQL(50000, (uint)TaskQl.eTaskQl_Donate, 2, 0);
                });
            };

            Menu donate2All = CreateMenu(null, null, donate2);
            donate2All.onfocus = delegate ()
            {
                GlobalBehaviour.GetInstance.PlayTts("捐献剩余全部次数", "Donate all remaining times");
            };
            donate2All.onclick = delegate ()
            {
                ushort donate2times = GlobalData.GetInstance.GetPersonValue("DonateXianShiTimes");
                uint donate2itdtimes = (uint)(GlobalData.GetInstance.HaveMyUnion() ? (GlobalData.GetInstance.myUnion.xuanWuLevel + 4) : 0);
                if (donate2times >= donate2itdtimes)
                {
                    GlobalBehaviour.GetInstance.PlayTts("今日捐献次数已用完", "Today's donation times are used up");
                    return;
                }
                int needTimes = (int)(donate2itdtimes - donate2times);
                UIBase.CreateMakeSure(string.Format("捐献{0}次需要消耗{1}仙石，可获得{2}帮贡，为帮派资金增加{2}，你确定继续吗", needTimes, needTimes * 10, needTimes * 50),
                    string.Format("Donate for {0} times, you will cost {1} gold. Your gang contribution will increase by {2} and gang's funds will increase by {2}.are you sure to continue", needTimes, needTimes * 10, needTimes * 50), () =>
                    {
                        if (GlobalData.GetInstance.SetCancelSafe())
                        {
                            return;
                        }
                        if (GlobalData.GetInstance.XianShi < needTimes * 10)
                        {
                            GlobalBehaviour.GetInstance.PlayTts(CUtility.LackMoneyStr(DefineClientCmd.eMoneyType.eMoneyType_xianShi));
                            return;
                        }
                        GlobalData.GetInstance.SendTaskQL(50000, (uint)TaskQl.eTaskQl_Donate, 6, 0);
                    });
            };

            // The large donation costs 20 diamonds and has no daily-count check on the client.
            CreateMenu("捐献仙石（获取丰厚帮派资金）", "Donate diamond (Get a lot of gang funds)", donate).onclick = delegate ()
            {
                UIBase.CreateMakeSure("本次捐献需要消耗20仙石，可获得（玄武堂等级*300）的帮派资金，不能超过帮派每日可获得帮派资金上限，你确定继续吗", "You will cost 20 diamond, and you can get (XuanWu level * 300) gang funds, it can't exceed the maximum amount of funds that a gang can get every day, are you sure to continue", () =>
                {
                    if (GlobalData.GetInstance.SetCancelSafe())
                    {
                        return;
                    }
                    if (GlobalData.GetInstance.XianShi < 20)
                    {
                        GlobalBehaviour.GetInstance.PlayTts(CUtility.LackMoneyStr(DefineClientCmd.eMoneyType.eMoneyType_xianShi));
                        return;
                    }
                    GlobalData.GetInstance.SendTaskQL(50000, (uint)TaskQl.eTaskQl_Donate, 4, 0);
                });
            };

            // Sent while the menu is built. The material entries below look up the unionitem
            // person value only when focused or clicked, not at build time.
            GlobalData.GetInstance.SendTaskQL(50000, 5000061, 1, 0);

            Menu item = CreateMenu(null, null, donate);
            item.onfocus = () =>   //物资名字
            {
                // The material is whatever object id the unionitem person value holds; its table
                // name is spoken with the fixed quantity of 10.
                uint itemid = GlobalData.GetInstance.GetPersonValue("unionitem");
                string itdname = CTableManagerSys.GetObjectBase(itemid).strName;
                GlobalBehaviour.GetInstance.PlayTts("捐献材料：10个" + itdname, "Donate 10 " + itdname);
            };

            Menu donate3 = CreateMenu(null, null, item);
            donate3.onfocus = delegate ()
            {
                ushort donate3times = GlobalData.GetInstance.GetPersonValue("DonateWuZiTimes");
                uint donate3itdtimes = (uint)(GlobalData.GetInstance.HaveMyUnion() ? GlobalData.GetInstance.myUnion.xuanWuLevel : 0);
                GlobalBehaviour.GetInstance.PlayTts(string.Format("今日已捐献次数{0}，还可捐献次数{1}", donate3times, donate3itdtimes - donate3times), string.Format("You have donated {0} times today, and you can still donate {1} times", donate3times, donate3itdtimes - donate3times));
            };

            CreateMenu("捐献1次", "Donate one time", item).onclick = delegate ()
            {
                ushort donate3times = GlobalData.GetInstance.GetPersonValue("DonateWuZiTimes");
                uint donate3itdtimes = (uint)(GlobalData.GetInstance.HaveMyUnion() ? GlobalData.GetInstance.myUnion.xuanWuLevel : 0);
                if (donate3times >= donate3itdtimes)
                {
                    GlobalBehaviour.GetInstance.PlayTts("今日捐献次数已用完", "Today's donation times are used up");
                    return;
                }
                uint itemid = GlobalData.GetInstance.GetPersonValue("unionitem");
                string itemname = CTableManagerSys.GetObjectBase(itemid).strName;
                UIBase.CreateMakeSure("本次捐献需要消耗10个" + itemname + "，可获得50帮贡，为帮派资金增加50，你确定继续吗",
                    "You will cost 10 " + itemname + ". Your gang contribution will increase by 50 and gang's funds will increase by 50.are you sure to continue", () =>
                    {
                        // Checks for 10 of the material in the bag only after confirmation, using
                        // the item id read when the entry was clicked.
                        if (GlobalData.GetInstance.GetItemNum(itemid) < 10)
                        {
                            GlobalBehaviour.GetInstance.PlayTts(CUtility.LackNameStr(itemname));
                            return;
                        }
                        GlobalData.GetInstance.SendTaskQL(50000, (uint)TaskQl.eTaskQl_Donate, 3, 0);
                    });
            };

            Menu donate3All = CreateMenu(null, null, item);
            donate3All.onfocus = delegate ()
            {
                GlobalBehaviour.GetInstance.PlayTts("捐献剩余全部次数", "Donate all remaining times");
            };
            donate3All.onclick = delegate ()
            {
                ushort donate3times = GlobalData.GetInstance.GetPersonValue("DonateWuZiTimes");
                uint donate3itdtimes = (uint)(GlobalData.GetInstance.HaveMyUnion() ? GlobalData.GetInstance.myUnion.xuanWuLevel : 0);
                if (donate3times >= donate3itdtimes)
                {
                    GlobalBehaviour.GetInstance.PlayTts("今日捐献次数已用完", "Today's donation times are used up");
                    return;
                }
                uint itemid = GlobalData.GetInstance.GetPersonValue("unionitem");
                string itemname = CTableManagerSys.GetObjectBase(itemid).strName;
                int needTimes = (int)(donate3itdtimes - donate3times);
                UIBase.CreateMakeSure(string.Format("捐献{0}次需要消耗{1}{3}，可获得{2}帮贡，为帮派资金增加{2}，你确定继续吗", needTimes, needTimes * 10, needTimes * 50, itemname),
                    string.Format("Donate for {0} times, you will cost {1} {3}. Your gang contribution will increase by {2} and gang's funds will increase by {2}.are you sure to continue", needTimes, needTimes * 10, needTimes * 50, itemname), () =>
                    {
                        if (GlobalData.GetInstance.GetItemNum(itemid) < needTimes * 10)
                        {
                            GlobalBehaviour.GetInstance.PlayTts(CUtility.LackNameStr(itemname));
                            return;
                        }
                        GlobalData.GetInstance.SendTaskQL(50000, (uint)TaskQl.eTaskQl_Donate, 7, 0);
                    });
            };

        }
        else if (npcId == 619) //太虚幻境守卫
        {
            // NPC 619 requests the TaiXu time just as InitMenu does for the TaiXu NPCs, and its
            // entry speaks jieDanTime at focus time.
            MapDataClientCmd.stSetTiliDataClientCmd cmd = new MapDataClientCmd.stSetTiliDataClientCmd();
            cmd.type = (byte)MapDataClientCmd.eType.eType_TaixuTime;
            NetClient.ClientSendCommand(cmd);
            CreateMenu().onfocus = delegate ()
            {
                uint ctime = GlobalData.GetInstance.jieDanTime;
                GlobalBehaviour.GetInstance.PlayTtsFormat("太虚幻境剩余修炼时间为", "The remaining TaiXu time is ", CGameTime.Instance.GetTimeRemain(ctime));
            };
        }
        // Each rebirth NPC serves four body ids: (dwBodyID - 1) / 4 + npcId must equal 689.
        // Example: dwBodyID 6 gives 1, so only NPC 688 matches.
        if (npcId >= 686 && npcId <= 689 && (GlobalData.GetInstance.RoleInfo.dwBodyID - 1) / 4 + npcId == 689)
        {
            // The entry appears at level 140 or more with no rebirth yet. The confirm callback
            // re-checks no rebirth, level exactly 140, state level of at least 9 and 10,000,000
            // coins.
            if (RoleController.GetInstance.level >= 140 && RoleController.GetInstance.zhuansheng == 0)
            {
                Menu menu = CreateMenu("转生", "Reincarnation");
                menu.onclick = delegate ()
                {
                    if (GlobalData.GetInstance.SetCancelSafe())
                    {
                        return;
                    }
                    string suretip = CUtility.GetSureStr();
                    UIBase.CreateMakeSelect("转生需要1000万仙币，转生后角色等级变为1级，相应随等级成长的属性变为1级时的状态，但基础移动速度额外+1，境界等级+1。转生后装备穿戴、秘境进入等相关系统的需求等级仍按140级计算，但相关获取经验的效率按转生后的当前等级计算，转生后在120级以前击杀怪物可获得额外100%的经验加成。转生时身上已有的经验会存入传世之书，转生后达到140级时可从传世之书领取相应的经验。",
                        "Reincarnation requires 10 million immortal coins. After reincarnation, the character level changes to level 1. The corresponding attribute with the growth of the level changes to the state of level 1. However, the basic movement speed is increased by 1, and the realm level is increased by 1.After reincarnation, the requirement level of equipment wearing, secret entry and other related systems is still calculated as 140 level, but the efficiency of obtaining experience is calculated according to the current level after reincarnation. After reincarnation, killing monsters under level 120 can get an additional experience bonus of 100%.The existing experience at reincarnation will be stored in the book handed down. When you reach level 140 after reincarnation, you can get experience from the book.",
                        1, false, false).AddOption(suretip, suretip, () =>
                        {
                            if (RoleController.GetInstance.zhuansheng > 0)
                            {
                                GlobalBehaviour.GetInstance.PlayTts("你已经转生过", "You've been reincarnated");
                                return;
                            }
                            if (GlobalData.GetInstance.RoleInfo.level != 140)
                            {
                                GlobalBehaviour.GetInstance.PlayTts("只有" + 140 + "级的角色才可以转生", "Only " + 140 + "level characters can be reincarnated");
                                return;
                            }
                            if (GlobalData.GetInstance.StateLevel < 9)
                            {
                                // strStateList[8] is the name of state level 9 for the player's
                                // body, the minimum the check above demands.
                                string name = CTableManagerSys.GetCardBase(GlobalData.GetInstance.RoleInfo.dwBodyID).strStateList[8];
                                GlobalBehaviour.GetInstance.PlayTts("只有达到" + name + "境界才可以转生", "Only reach State level of " + name + " can you be reincarnated");
                                return;
                            }
                            if (GlobalData.GetInstance.XianBi < 10000000)
                            {
                                GlobalBehaviour.GetInstance.PlayTts(CUtility.LackMoneyStr(DefineClientCmd.eMoneyType.eMoneyType_xianBi));
                                return;
                            }
                            NetClient.ClientSendCommand(new UserMagicClientCmd.stZhuanShengClientCmd());
                        });
                };
            }
            return;
        }
        // NPC 719 offers the task 9501 request only while that task is absent or finished, and
        // returns so no later branch runs.
        if (npcId == 719) //阿布
        {
            GlobalData.stTaskData taskdata = GlobalData.GetInstance.FindTask(9501);
            if (taskdata == null || taskdata.bIsFinish == true)
            {
                CreateMenu("寻找阿布", "Find Abu").onclick = delegate ()
                {
                    GlobalData.GetInstance.SendTaskQL(9501, 719, 0, 0);
                };
            }
            return;
        }
        if (npcId == 1921) //瑶光天枢兽魂使者
        {
            // NPC 1921 offers task 9205 only while it is in the task list and unfinished.
            GlobalData.stTaskData gtd = GlobalData.GetInstance.AllTaskList.Find(x => x.TaskID == 9205);
            if (gtd != null && !gtd.bIsFinish)
            {
                CreateMenu(gtd.QuestName, gtd.QuestName).onclick = delegate ()
                {
                    GlobalData.GetInstance.SendTaskQL(9205, 1921, 0, tempid);
                    DestroySelf(false);
                };
            }
            return;
        }
        // Home building NPC 2290. Its building is found in curHomeInfo, and the layer closes when
        // there is no home info or no matching building.
        if (npcId == 2290) //家园建筑
        {
            RelationClientCmd.stHomeInfoClinetCmd curInfo = GlobalData.GetInstance.curHomeInfo;
            if (curInfo == null)
            {
                DestroySelf(true);
                return;
            }
            RelationClientCmd.stHomeBuild build = null;
            List<RelationClientCmd.stHomeBuild> list = curInfo.homeBuild;
            for (int i = 0; i < list.Count; i++)
            {
                RelationClientCmd.stHomeBuild t = list[i];
                // A building matches when its x and z equal the NPC transform's position truncated
                // to uint, so building coordinates are stored as whole numbers.
                if ((uint)t.x == (uint)npcController.transform.position.x && (uint)t.z == (uint)npcController.transform.position.z)
                {
                    build = t;
                    break;
                }
            }
            if (build == null)
            {
                DestroySelf(true);
                return;
            }

            // Owner-only actions check isMyHome; visitors get the read-only or visitor variants.
            bool isMyHome = curInfo.homeUser == GlobalData.GetInstance.RoleInfo.dwUserID;
            if (build.id == 102 && isMyHome)
            {
                CreateMenu("休息（恢复20活力）", "Rest (Restore 20 vitality)").onclick = delegate ()
                {
                    // Rest works once per day, tracked by the diaochuang person value; any value
                    // above 0 means already rested today.
                    if (0 < GlobalData.GetInstance.GetPersonValue("diaochuang"))
                    {
                        GlobalBehaviour.GetInstance.PlayTts("你今日已经休息过了", "You've had a rest today");
                    }
                    else
                    {
                        NetClient.ClientSendCommand(new RelationClientCmd.stHomeBuildClinetCmd { op = 6, userID = curInfo.homeUser, build = build });
                    }
                };
            }
            else if (build.id == 101)
            {
                Menu wish = CreateMenu();
                wish.onfocus = () =>
                {
                    // For the wish tree, the low bit of build.value flags a reward waiting and the
                    // remaining bits hold progress. Example: 21 means progress 10 with the flag
                    // set.
                    uint val = build.value >> 1;
                    GlobalBehaviour.GetInstance.PlayTts("许愿进度" + val + "，进度达到10后主人可领取奖励，点击许愿", "Make a wish, wish progress " + val + ". When the progress reaches 10, the owner can get the reward");
                };
                wish.onclick = () =>
                {
                    if ((build.value & 1) > 0)
                    {
                        GlobalBehaviour.GetInstance.PlayTts("主人还未领取奖励，暂时不能许愿", "The owner hasn't received the reward, so you can't make wish now");
                        return;
                    }
                    // Wishing is refused while the building's endTime is in the future, and the
                    // remaining time is spoken instead.
                    uint curtime = CGameTime.Instance.GetTimestamp();
                    if (build.endTime > curtime)
                    {
                        string str = CGameTime.Instance.GetTimeRemain(build.endTime - curtime);
                        GlobalBehaviour.GetInstance.PlayTts(str + "后可许愿", "you can make wish in " + str);
                        return;
                    }
                    NetClient.ClientSendCommand(new RelationClientCmd.stHomeBuildClinetCmd { op = 6, userID = curInfo.homeUser, build = build });
                };
                // Reward collection is offered to the owner only while the reward flag is set; the
                // click sends op 10.
                if (isMyHome && (build.value & 1) > 0)
                {
                    CreateMenu("领取奖励", "Get reward").onclick = delegate ()
                    {
                        uint lock_ = build.value & 1;
                        uint val = build.value >> 1;
                        if (lock_ > 0)
                        {
                            NetClient.ClientSendCommand(new RelationClientCmd.stHomeBuildClinetCmd { op = 10, userID = curInfo.homeUser, build = build });
                        }
                        else if (val < 10)
                        {
                            GlobalBehaviour.GetInstance.PlayTts("许愿果还未成熟", "The wishing fruit is not yet ripe");
                        }
                        else
                        {
                            GlobalBehaviour.GetInstance.PlayTts("已经领取过", "It has been collected");
                        }
                    };
                }

            }
            else if (build.id == 103)
            {
                // Storage building 103 opens PackLayer at this position and returns, so the
                // owner's put-back entry is not added for it.
                PackLayer p = GlobalBehaviour.GetInstance.LoadUI<PackLayer>();
                p.SetBuild(npcController.transform.position);
                p.npcId = npcId;
                DestroySelf(false);
                return;
            }
            else if (build.id == 104) // 果园
            {
                // Orchard. build.value is 0 when empty, otherwise the planted object id. data1 and
                // data2 hold the ids of other players who picked it, so v counts 0 to 2 pickings.
                Menu menu = CreateMenu();
                menu.onfocus = () =>
                {
                    if (build.value == 0)
                    {
                        GlobalBehaviour.GetInstance.PlayTts("未种植，点击种植", "Nothing planted, click to plant");
                    }
                    else
                    {
                        string name = CTableManagerSys.GetObjectBase(build.value).strName;
                        uint curtime = CGameTime.Instance.GetTimestamp();
                        int v = 0; // 多少次了
                        if (build.data1 > 0)
                        {
                            v++;
                        }
                        if (build.data2 > 0)
                        {
                            v++;
                        }
                        if (build.endTime > curtime)
                        {
                            string str = CGameTime.Instance.GetTimeRemain(build.endTime - curtime);
                            GlobalBehaviour.GetInstance.PlayTts(name + "，" + str + "后成熟" + (isMyHome ? "，点击铲除" : null), string.Format("{0}, Mature in {1}{2}", name, str, isMyHome ? ", click to uproot" : null));
                        }
                        else
                        {
                            if (v > 0)
                            {
                                GlobalBehaviour.GetInstance.PlayTts(name + "，可采摘，已被其他玩家采摘" + v + "次", string.Format("{0}, Mature, it has been picked {1} times by other players", name, v));
                            }
                            else
                            {
                                GlobalBehaviour.GetInstance.PlayTts(name + "，" + "可采摘", string.Format("{0}, Mature", name));
                            }
                        }
                    }
                };
                menu.onclick = () =>
                {
                    if (build.value == 0)
                    {
                        if (!isMyHome)
                        {
                            GlobalBehaviour.GetInstance.PlayTts("不是自己的家园，不能种植", "It's not your own home. You can't plant anything");
                            return;
                        }
                        // Planting is owner-only. Each offered fruit id has its seed item 10 below
                        // it, and the command sends the seed id in value.
                        MakeSelect ms = UIBase.CreateMakeSelect("请选择你要种植的仙果", "Please select the seed you want to plant", 1, false, false);
                        uint[] seed = new uint[] { 6151, 6152, 6153 };
                        for (uint i = 0; i < seed.Length; i++)
                        {
                            uint fruit = seed[i];
                            ObjectBase effectBase = CTableManagerSys.GetObjectBase(fruit);
                            ObjectBase seedBase = CTableManagerSys.GetObjectBase(fruit - 10);
                            // The owned seed count is captured when the selection is built and is
                            // not re-read when the option is chosen.
                            uint needNum = GlobalData.GetInstance.GetItemNum(fruit - 10);
                            ms.AddOption(string.Format("种植{0}，需要{1}{2}，你当前拥有{3}", effectBase.strName, seedBase.strName, 1, needNum),
                                string.Format("Planting {0} requires {2} {1}, and you currently have {3}.", effectBase.strName, seedBase.strName, 1, needNum), () =>
                            {
                                if (needNum < 1)
                                {
                                    GlobalBehaviour.GetInstance.PlayTts(CUtility.LackNameStr(seedBase.strName));
                                    return;
                                }
                                NetClient.ClientSendCommand(new RelationClientCmd.stHomeBuildClinetCmd { op = 7, userID = curInfo.homeUser, build = new RelationClientCmd.stHomeBuild { id = build.id, x = build.x, y = build.y, z = build.z, value = seedBase.dwID } });
                            });
                        }
                    }
                    else
                    {
                        string name = CTableManagerSys.GetObjectBase(build.value).strName;
                        uint userid = GlobalData.GetInstance.RoleInfo.dwUserID;
                        // A player whose id is already in data1 or data2 cannot pick again, so
                        // each player picks at most once per planting.
                        if (build.data1 == userid || build.data2 == userid)
                        {
                            GlobalBehaviour.GetInstance.PlayTts("你已经在此果园采摘过了，给主人留点吧", "You have picked the orchard");
                            return;
                        }
                        if (!isMyHome)
                        {
                            // Visitors cannot pick crops 6156 to 6159 at all, and cannot pick
                            // others once two visitors have picked.
                            if (build.value >= 6156 && build.value <= 6159)
                            {
                                GlobalBehaviour.GetInstance.PlayTts("此作物产量很低，留给主人吧", "The yield of this crop is very low, leave it to the owner");
                                return;
                            }
                            else if (build.data1 > 0 && build.data2 > 0)
                            {
                                GlobalBehaviour.GetInstance.PlayTts("此果园已经被其他玩家采摘过2次，给主人留点吧", "The orchard has been stolen twice");
                                return;
                            }
                        }
                        uint curtime = CGameTime.Instance.GetTimestamp();
                        // Before maturity the owner may uproot (op 24) after confirmation, while
                        // visitors only hear the remaining time. Once mature, clicking sends the
                        // pick request (op 6).
                        if (build.endTime > curtime)
                        {
                            string str = CGameTime.Instance.GetTimeRemain(build.endTime - curtime);
                            if (isMyHome)
                            {
                                UIBase.CreateMakeSelect(string.Format("{0}，{1}后成熟，你确定要铲除吗？", name, str), string.Format("{0}, Mature in {1}, are you sure to uproot?", name, str), 1, false, false).AddOption("确定", "Sure", () =>
                                {
                                    if (GlobalData.GetInstance.SetCancelSafe())
                                    {
                                        return;
                                    }
                                    NetClient.ClientSendCommand(new RelationClientCmd.stHomeBuildClinetCmd { op = 24, userID = curInfo.homeUser, build = build });
                                });
                            }
                            else
                            {
                                GlobalBehaviour.GetInstance.PlayTts(string.Format("{0}，{1}后成熟", name, str), string.Format("{0}, Mature in {1}", name, str));
                            }
                        }
                        else
                        {
                            NetClient.ClientSendCommand(new RelationClientCmd.stHomeBuildClinetCmd { op = 6, userID = curInfo.homeUser, build = build });
                        }
                    }
                };
            }
            else if (build.id == 105) // 闪电球
            {
                CreateMenu("闪电球可以追击闯进你家园的非好友玩家", "Light ball can chase the strange player who break into your home.");
            }
            else if (build.id == 106) // 功德箱
            {
                // Merit box. The attribute preview entries are speech only; the owner's two
                // blessings check the balance, then SetCancelSafe, then send op 6 or op 23.
                CreateMenu("普通祈福需要花费20000通宝，诚心祈福需要花费1500灵石，祈福后可获得持续12小时的临时属性", "Blessing generally requires 20000 Currency. Blessing sincerely requires 1500 Ingot. You can obtain temporary attributes lasting 12 hours.");

                Menu see = CreateMenu("祈福属性预览", "Blessing attribute preview");
                CreateMenu("生命增加500到2000", "Max HP + 500 to 2000", see);
                CreateMenu("攻击增加50到200", "Attack + 50 to 200", see);
                CreateMenu("物理防御增加50到200", "Physical defence + 50 to 200", see);
                CreateMenu("法术防御增加50到200", "Magical defence + 50 to 200", see);
                CreateMenu("暴击增加10到30", "Crit + 10 to 30", see);
                CreateMenu("暴击抗性增加10到30", "Crit resistance + 10 to 30", see);
                CreateMenu("命中增加10到30", "Hit rate + 10 to 30", see);
                CreateMenu("躲避增加10到30", "Avoid rate + 10 to 30", see);
                CreateMenu("猎魔等级增加30到100", "Monster damage level + 30 to 100", see);
                CreateMenu("御魔等级增加30到100", "Monster defence level + 30 to 100", see);
                CreateMenu("气魄增加10到60", "Boldness + 10 to 60", see);
                CreateMenu("物理穿刺增加50到200", "Ignore physical defence + 50 to 200", see);
                CreateMenu("法术穿刺增加50到200", "Ignore magical defence + 50 to 200", see);

                if (isMyHome)
                {
                    CreateMenu("普通祈福", "Generally bless").onclick = delegate ()
                    {
                        UIBase.CreateMakeSure("普通祈福获得属性类型和属性大小都为随机，你确定要花费20000通宝进行普通祈福吗", "The type and value of attribute obtained by generally blessing are random. Are you sure to spend 20000 Currency to blessing generally", () =>
                        {
                            if (GlobalData.GetInstance.TongBao < 20000)
                            {
                                GlobalBehaviour.GetInstance.PlayTts("通宝不足", "Insufficient Currency");
                                return;
                            }
                            if (GlobalData.GetInstance.SetCancelSafe())
                            {
                                return;
                            }
                            NetClient.ClientSendCommand(new RelationClientCmd.stHomeBuildClinetCmd { op = 6, userID = curInfo.homeUser, build = build });
                        });
                    };
                    CreateMenu("诚心祈福", "Sincerely bless").onclick = delegate ()
                    {
                        UIBase.CreateMakeSure("诚心祈福获得属性类型随机，必定获得最大属性，你确定要花费1500灵石进行诚心祈福吗", "The type of attribute obtained by sincerely blessing is random, and the maximum attribute must be obtained. Are you sure to spend 1500 Ingot to blessing sincerely", () =>
                        {
                            if (GlobalData.GetInstance.LingShi < 1500)
                            {
                                GlobalBehaviour.GetInstance.PlayTts("灵石不足", "Insufficient Ingot");
                                return;
                            }
                            if (GlobalData.GetInstance.SetCancelSafe())
                            {
                                return;
                            }
                            NetClient.ClientSendCommand(new RelationClientCmd.stHomeBuildClinetCmd { op = 23, userID = curInfo.homeUser, build = build });
                        });
                    };
                }
            }
            else if (build.id == 107) //象棋桌
            {
                AddChessTableEvent(isMyHome);
            }
            else if (build.id == 113) // 猜拳桌
            {
                AddDrinkingTableEvent(isMyHome);
            }
            else if (build.id == 110) // 拘魂塔
            {
                // The soul-lock storage state is requested only when JuHunSuoLayer has not cached
                // it yet.
                if (JuHunSuoLayer.juHunSuoSave == null)
                {
                    MapDataClientCmd.stSetTiliDataClientCmd getSave = new MapDataClientCmd.stSetTiliDataClientCmd();
                    getSave.type = (byte)MapDataClientCmd.eType.eType_JuHunSuoState;
                    NetClient.ClientSendCommand(getSave);
                }
                ObjectBase Jhs = CTableManagerSys.GetObjectBase(6845);
                CreateMenu(string.Format("每日可在此免费制作一个{0}（{1}）", Jhs.strName, Jhs.strDesc), string.Format("You can make a {0} here for free every day ({0}: {1})", Jhs.strName, Jhs.strDesc));
                CreateMenu("拘禁的灵魂保存在此处，最多保存10个，拘魂和释魂都需要一个拘魂锁", "There are up to 10 detained souls saved here. Both soul arrest and soul release need a soul lock");
                if (isMyHome)
                {
                    Menu mmakeLock = CreateMenu();
                    mmakeLock.onfocus = delegate ()
                    {
                        // A MakeSoulLock person value of 0 means today's free lock is unused.
                        // Otherwise making a lock costs 10 diamonds after confirmation; both paths
                        // send op 6.
                        if (GlobalData.GetInstance.GetPersonValue("MakeSoulLock") == 0)
                        {
                            GlobalBehaviour.GetInstance.PlayTts("免费制作拘魂锁", "Make a Soul Lock");
                        }
                        else
                        {
                            GlobalBehaviour.GetInstance.PlayTts("花费10仙石制作拘魂锁", "Spend 10 Diamond to make a Soul Lock");
                        }
                    };
                    mmakeLock.onclick = delegate ()
                    {
                        if (GlobalData.GetInstance.GetPersonValue("MakeSoulLock") == 0)
                        {
                            NetClient.ClientSendCommand(new RelationClientCmd.stHomeBuildClinetCmd { op = 6, userID = curInfo.homeUser, build = build });
                        }
                        else
                        {
                            UIBase.CreateMakeSure("今日免费制作次数已用完，你确定要花费10仙石制作一个拘魂锁吗", "Today's free make times have run out. Are you sure to spend 10 Diamond to make a Soul Lock", () =>
                            {
                                if (GlobalData.GetInstance.SetCancelSafe())
                                {
                                    return;
                                }
                                if (GlobalData.GetInstance.XianShi < 10)
                                {
                                    GlobalBehaviour.GetInstance.PlayTts("仙石不足", "Insufficient Diamond");
                                }
                                else
                                {
                                    NetClient.ClientSendCommand(new RelationClientCmd.stHomeBuildClinetCmd { op = 6, userID = curInfo.homeUser, build = build });
                                }
                            });
                        }
                    };
                    CreateMenu("查看已拘魂魄", "View arrested souls").onclick = delegate ()
                    {
                        GlobalBehaviour.GetInstance.LoadUI<JuHunSuoLayer>().CanRelease(false);
                    };
                }
            }
            else if (build.id == 111) // 古筝
            {
                if (isMyHome)
                {
                    CreateMenu("开始弹奏", "Start playing").onclick = () =>
                    {
                        // Playing reads the value from the GuZheng component on this NPC's game
                        // object and hands it to the new layer.
                        GlobalBehaviour.GetInstance.LoadUI<GuZhengLayer>().SetValue(npcController.gameObject.GetComponent<GuZheng>().value);
                    };
                }
                else
                {
                    CreateMenu("主人弹得好听吗？", "Does the master play well?");
                }
            }
            else if (build.id == 112) // 衣柜
            {
                if (isMyHome)
                {
                    CreateMenu("宠物小窝", "Home pets nest").onclick = () =>
                    {
                        GlobalBehaviour.GetInstance.LoadUI<HomePetLayer>();
                        DestroySelf(false);
                    };
                }
                else
                {
                    CreateMenu("里边藏着什么呢？", "What's hidden in it?");
                }
            }
            // Every owned building except storage (which returned) gets put-back. Put-back sends
            // op 3 and is refused while the building's endTime is in the future.
            if (isMyHome)
            {
                CreateMenu("收起", "Put it back in backpack").onclick = () =>
                {
                    UIBase.CreateMakeSelect("收起会重置该家园元素的数据，你确定继续吗？", "Putting back will reset the data of this home building. Are you sure you want to continue?", 1, false, false).AddOption("确定", "Yes, Go ahead", () =>
                    {
                        if (build.endTime > CGameTime.Instance.GetTimestamp())
                        {
                            GlobalBehaviour.GetInstance.PlayTts("冷却期间不能收起道具", "Props cannot be put away during cooling");
                            return;
                        }
                        NetClient.ClientSendCommand(new RelationClientCmd.stHomeBuildClinetCmd { op = 3, userID = curInfo.homeUser, build = build });
                    });
                };

            }
        }
        else if (GlobalData.GetInstance.GetCopyID == 11020)
        {
            updateCookList();
        }
        else if (npcId >= 2264 && npcId <= 2268) //击杀厉鬼息信使
        {
            // Ghost messengers 2264 to 2268 each cover ten ghosts. The kill-state request is sent,
            // and each entry reads the bitmask fields only when focused.
            NetClient.ClientSendCommand(new QuestClientCmd.stCheckGhostKillClientCmd());
            for (byte i = 0; i < 10; i++)
            {
                // Example: NPC 2266, entry 3 gives index 23. The ghost name comes from NPC table
                // id 6501 + index, and the task request sends index + 1.
                byte index = (byte)((npcId - 2264) * 10 + i);
                Menu gui = CreateMenu();
                gui.onfocus = delegate ()
                {
                    string name = CTableManagerSys.GetNpcBase((uint)(6501 + index)).strName;
                    byte state = 0;
                    if (index < 32)
                    {
                        // A set kill bit means killed. A clear second-mask bit then means the red
                        // camp killed it (state 1), and a set bit means the blue camp (state 2).
                        if ((tempdata & ((ulong)1 << index)) > 0)
                        {
                            if ((tempdata3 & ((ulong)1 << index)) == 0)
                            {
                                state = 1;
                            }
                            else
                            {
                                state = 2;
                            }
                        }
                    }
                    else
                    {
                        if ((tempdata2 & ((ulong)1 << (index - 32))) > 0)
                        {
                            if ((tempdata4 & ((ulong)1 << (index - 32))) == 0)
                            {
                                state = 1;
                            }
                            else
                            {
                                state = 2;
                            }
                        }
                    }
                    string v1 = null;
                    string v2 = null;
                    if (state == 1)
                    {
                        v1 = "，已被红方击杀";
                        v2 = ", killed by red camp";
                    }
                    else if (state == 2)
                    {
                        v1 = "，已被蓝方击杀";
                        v2 = ", killed by blue camp";
                    }
                    GlobalBehaviour.GetInstance.PlayTts(name + v1, name + v2);
                };
                gui.onclick = () =>
                {
                    GlobalData.GetInstance.SendTaskQL(12100, 121002, (byte)(index + 1), 0);
                };
            }
        }
        else if (npcId == 592) // 花灯
        {
            // Shared entries for the lantern: pulldown shows or fetches the riddle text, pulldia
            // shows or fetches the answer. Both fetch only while the stored text is empty.
            Action pulldown = delegate ()
            {
                Menu qd = CreateMenu();
                qd.onfocus = delegate ()
                {
                    if (string.IsNullOrEmpty(tempdataStr))
                    {
                        GlobalBehaviour.GetInstance.PlayTts("查看灯谜", "View lantern riddle");
                    }
                    else
                    {
                        GlobalBehaviour.GetInstance.PlayTts(tempdataStr);
                    }
                };
                qd.onclick = delegate ()
                {
                    if (string.IsNullOrEmpty(tempdataStr))
                    {
                        NetClient.ClientSendCommand(new MapDataClientCmd.stSetTiliDataClientCmd { type = (byte)MapDataClientCmd.eType.eType_LantarnRiddle, dwTili = tempid });
                    }
                };
            };
            Action pulldia = delegate ()
            {
                Menu ad = CreateMenu();
                ad.onfocus = delegate ()
                {
                    if (string.IsNullOrEmpty(tempdataStr2))
                    {
                        GlobalBehaviour.GetInstance.PlayTts("查看谜底", "View lantern answer");
                    }
                    else
                    {
                        GlobalBehaviour.GetInstance.PlayTts(tempdataStr2);
                    }
                };
                ad.onclick = delegate ()
                {
                    if (string.IsNullOrEmpty(tempdataStr2))
                    {
                        NetClient.ClientSendCommand(new MapDataClientCmd.stSetTiliDataClientCmd { type = (byte)MapDataClientCmd.eType.eType_LantarnAnswer, dwTili = tempid });
                    }
                };
            };
            // npcController.hp marks the lantern state: 1 means a riddle is set and unsolved, 2
            // means solved, and anything else means no riddle yet. Ownership is checked by
            // comparing masterName with the player's name.
            if (npcController.hp == 1)
            {
                if (npcController.masterName == RoleController.GetInstance.name)
                {
                    CreateMenu("等待有缘人解开灯谜", "Waiting for someone to solve the lantern riddle");
                    pulldown.Invoke();
                    pulldia.Invoke();
                }
                else
                {
                    pulldown.Invoke();
                    var answerMenu = CreateMenuInputField("谜底", "Answer", null, 384);
                    CreateMenuButton("解谜", "Set lantern riddle",null,()=>
                    {
                        // Solving sends string command type 3 with the typed answer and the
                        // lantern instance id.
                        var cmd = new ItemClientCmd.stStrClientCmd {objProtobuf = {type = 3}};
                        cmd.objProtobuf.str0.Add(answerMenu.text);
                        cmd.objProtobuf.int0.Add((int) tempid);
                        NetClient.ClientSendCommand(cmd);
                    });
                }
            }
            else if (npcController.hp == 2)
            {
                CreateMenu("灯谜已被解开", "The riddle has been solved");
                pulldown.Invoke();
                pulldia.Invoke();
            }
            else
            {
                if (npcController.masterName == RoleController.GetInstance.name)
                {
                    var questionMenu = CreateMenuInputField("谜面", "Conundrum", null, 384);
                    var answerMenu = CreateMenuInputField("谜底", "Answer", null, 384);

                    CreateMenuButton("设置灯谜", "Set lantern riddle",null, () =>
                    {
                        // Question and answer must both be non-empty and unchanged by the word
                        // filter before string command type 2 is sent with both texts.
                        if (0 >= questionMenu.text.Length)
                        {
                            GlobalBehaviour.GetInstance.PlayTts("谜面太短", "Conundrum is too short");
                            return;
                        }
                        if (questionMenu.text != CTableManagerSys.FilterInfo(questionMenu.text))
                        {
                            GlobalBehaviour.GetInstance.PlayTts("谜面不可使用敏感词", "Conundrum: Do not use sensitive words");
                            return;
                        }
                        if (0 >= answerMenu.text.Length)
                        {
                            GlobalBehaviour.GetInstance.PlayTts("谜底太短", "Answer is too short");
                            return;
                        }
                        if (answerMenu.text != CTableManagerSys.FilterInfo(answerMenu.text))
                        {
                            GlobalBehaviour.GetInstance.PlayTts("谜底不可使用敏感词", "Answer: Do not use sensitive words");
                            return;
                        }
                        var cmd = new ItemClientCmd.stStrClientCmd { objProtobuf = { type = 2 } };
                        cmd.objProtobuf.str0.Add(questionMenu.text);
                        cmd.objProtobuf.str0.Add(answerMenu.text);
                        cmd.objProtobuf.int0.Add((int)tempid);
                        NetClient.ClientSendCommand(cmd);
                    });
                }
                else
                {
                    CreateMenu("等待主人设置灯谜", "Waiting for the host to set the riddle");
                }
            }
        }
        else if (npcId == 593) // 灯台
        {
            Action pulldown = delegate ()
            {
                Menu qd = CreateMenu();
                qd.onfocus = delegate ()
                {
                    if (string.IsNullOrEmpty(tempdataStr))
                    {
                        GlobalBehaviour.GetInstance.PlayTts("查看祝福", "View wishes");
                    }
                    else
                    {
                        GlobalBehaviour.GetInstance.PlayTts(tempdataStr);
                    }
                };
                qd.onclick = delegate ()
                {
                    if (string.IsNullOrEmpty(tempdataStr))
                    {
                        NetClient.ClientSendCommand(new MapDataClientCmd.stSetTiliDataClientCmd { type = (byte)MapDataClientCmd.eType.eType_LantarnRiddle, dwTili = tempid });
                    }
                };
            };
            pulldown.Invoke();
        }
        else if (npcId == 598) // 篝火
        {
            // Cooking fish is offered while the campfire's hp is above 1; otherwise the fire only
            // reports that it is cooking.
            if (npcController.hp > 1)
            {
                CreateMenu("烹饪鱼类（需要至少10条）", "Cook fish (At least 10 items are required)").onclick = delegate ()
                {
                    var spui = GlobalBehaviour.GetInstance.LoadUI<SelectProp>();
                    spui.order = order;
                    // The picker accepts object ids 6111 to 6139 with at least 10 in the stack.
                    spui.SetFilterAction(x => x.dwObjectID > 6110
                        && x.dwObjectID < 6140 && x.dwNum >= 10,
                        x =>
                        {
                            int min = 10;
                            int max = Math.Min((int)x.dwNum, 50);
                            // Attraction range per fish is (rarity - 1) * 5 metres. Example:
                            // rarity 3 gives 10 metres per fish. The quantity limit is 10 up to
                            // the stack size capped at 50.
                            int t = (CTableManagerSys.GetObjectBase(x.dwObjectID).dwRareSign - 1) * 5;
                            string[] des = new string[]
                            {
                                "请输入烹饪数量(" + min + "到" + max + ")，可吸引周围(" + t + "乘以数量)米内的阿布",
                                "取消烹饪",
                                "Please enter the cooking quantity ( " + min + " to " + max + " ). It can attract Abu within ( " + t + " * quantity ) meters around",
                                "Cancel cooking"
                            };
                            GlobalBehaviour.GetInstance.ShowInput(des, delegate (string text)
                            {
                                int count;
                                // Text that does not parse leaves count at 0, which falls outside
                                // 10..max and is rejected with a message.
                                int.TryParse(text, out count);
                                if (count >= min && count <= max)
                                {
                                    // Cook request type 11 carries the fire's id, the stack's
                                    // qwThisID and the count.
                                    var cmd = new ItemClientCmd.stStrClientCmd {objProtobuf = {type = 11}};
                                    cmd.objProtobuf.int0.Add((int) npcController.id);
                                    cmd.objProtobuf.int0.Add((int) x.qwThisID);
                                    cmd.objProtobuf.int0.Add(count);
                                    NetClient.ClientSendCommand(cmd);
                                }
                                else
                                {
                                    GlobalBehaviour.GetInstance.PlayTts("请输入合理的数量",
                                        "Please enter a reasonable quantity");
                                }
                            }, 2, "", InputField.ContentType.IntegerNumber);
                        });
                };
            }
            else
            {
                CreateMenu("烹饪中", "Cooking...");
            }
        }
        else if (npcId == 1136) // 机关兽
        {
            CreateMenu("拆卸机关兽", "Dismantle Machine beast").onclick = delegate ()
            {
                GlobalBehaviour.GetInstance.LoadUI<JiguanLayer>();
            };

            CreateMenu("查看拆卸规则", "View dismantling rules").onclick = delegate ()
            {
                GlobalBehaviour.GetInstance.PlayTts("机关兽的头、胸腹、后背、四肢、尾隐藏在七七四十九阵之中，其中还有7个阵眼，在拆卸时切勿破坏阵眼！你每开启一个阵，都会将此阵附近的阵眼数量显现出来，一定要谨慎拆卸！",
                    "The head, chest-abdomen, back, limbs and tail of the Machine beast are hidden in the 7-7-49 array, including 7 array eyes. Do not destroy the array eyes during disassembly! Every time you open an array, the number of array eyes near the array will be displayed. Be careful to dismantle it!");
            };
        }
        else if (npcId == 646)
        {
            Menu rule = CreateMenu("神兵进化论", "Weapon evolution game");
            CreateMenu("开始游戏", "Start game", rule).onclick = delegate ()
            {
                GlobalBehaviour.GetInstance.LoadUI<JinhuaLayer>();
            };

            Menu tip = CreateMenu("查看规则", "View rules", rule);
            CreateMenu("在4乘4的格子中，你可以操作使整体向左、向右、向下、向上移动，相同星级的神兵相邻碰撞后将会合成进化为更高一星级的神兵",
                "In the 4 * 4 grid, you can manipulate the overall movement to the left, right, down, and up. Weapons of the same star will merge and evolve into higher star weapons after adjacent collisions.", tip);
            CreateMenu("每次移动后将会在随机一个空置的格子中生成新的1星或2星神兵",
                "After each move, a new 1-star or 2-star weapon will be generated in a randomly empty grid", tip);
            CreateMenu("尽可能地进化出更高星级的神兵吧，每日首次进化出7星神兵可获得少量经验与仙币奖励",
                "Evolve higher star weapons as much as possible. Evolving a 7-star weapon for the first time every day can earn a small amount of EXP and gold rewards", tip);

            Menu key = CreateMenu("查看操作", "View kys and gestures", rule);
            CreateMenu("W、S、A、D键（上半屏上下左右滑）分别控制整体向上、下、左、右移动",
                "W, S, A, and D keys (slide up, down, left, and right on the upper half of the screen): Respectively control the overall upward, downward, left, and right movement", key);
            CreateMenu("左右光标（下半屏左右滑）切换查看每列的神兵星级情况",
                "Left and right arrow keys (slide left and right in the lower half of the screen): Switch to view the star of each column of weapons", key);
            CreateMenu("上光标（下半屏上滑）查看当前最高星级",
                "Up arrow keys (slide up in the lower half of the screen): View current highest star", key);
            CreateMenu("下光标（下半屏下滑）退出游戏",
                "Down arrow keys (slide down in the lower half of the screen): Quit the game", key);
        }
        else if (951 <= npcId && npcId <= 977) //采集单据
        {
            OnClickCaiJiStatusNpc();
        }
        else if (401 <= npcId && npcId <= 483) //采集活力单据
        {
            CaiJiHuoliMenu();
        }
        else if (npcId == 2227) // 作弊锁定棱台
        {
            // The lock platform closes the open CardKillCheat layer and this dialog together; with
            // no such layer nothing is added here.
            var cardKillCheat = GlobalBehaviour.GetInstance.GetUILayer<CardKillCheat>();
            if (cardKillCheat != null)
            {
                cardKillCheat.DestroySelf(false);
                DestroySelf(false);
            }
        }
        else if (8431 <= npcId && npcId <= 8435) // 神兽
        {
            CreateMenuUnionBasePet();
        }
        else if (IsDuanLongTan()) // 断龙滩
        {
            GlobalBehaviour.GetInstance.RequestServer(showDuanLongTanMenue());
        }
        else if (npcId == 2222 || npcId == 2223) // 副本入口
        {
            // Copy entrances 2222 and 2223 close the dialog immediately without adding entries.
            DestroySelf(false);
        }
        else if (npcId == 607) // 帮派布告
        {
            CreateMenu("查看当前布告任务", "View current notice task").onclick = delegate ()
            {
                NetClient.ClientSendCommand(new ChatClientCmd.stNoticeTaskList());
            };
        }
        else if (npcId == 559) // 雪堆
        {
            Menu rule = CreateMenu("活动介绍", "Activity introduction");
            CreateMenu("玄镜冰原分布采集资源“雪堆”，采集雪堆获得道具“雪球”", "Snowballs can be gotten by collecting from Snowdrift in Xuanjing Ice Field", rule);
            CreateMenu("玄镜冰原驿站附近有“堆砌中的大雪人”，与其对话选择“堆砌雪人”可上交10个雪球，每日前5次可获得奖励", "Players can use 10 snowballs to exchange awards 5 times with the snowman near Courier station Guider in Xuanjing Ice Field", rule);
            CreateMenu("在折扣商店购买“雪人底座”，在玄镜冰原地面使用此道具后可在使用位置召唤一个与玩家同名的雪人，召唤出的雪人持续12小时后融化消失", "The prop 'Base of snowman' can be perchased from discount shop,and which can be used to summon a snowman in the name of the player, player's snowman maintain 12 hours", rule);
            CreateMenu("与玩家的雪人对话同样可以选择“堆砌雪人”上交10个雪球获得奖励，并为此雪人增加10点堆砌进度，进度达到200时雪人的主人可额外获得奖励，额外奖励通过邮件发送", "Snowballs can be exchange with players' snowman,too. player's snowman will get 10 build value,when it comes to 200,the snowman's master will get mail reward", rule);

            string name = "我的雪人";
            string eName = "My snowman: ";
            // snowManPos is null when the player has no snowman. Otherwise its first three values
            // are spoken as the position.
            if (GlobalData.GetInstance.snowManPos == null)
            {
                name += "无";
                eName += "None";
            }
            else
            {
                float[] pos = GlobalData.GetInstance.snowManPos;
                string json = pos[0] + ", " + pos[1] + ", " + pos[2];
                name += string.Format("进度{0}，坐标{1}，点击寻路", GlobalData.GetInstance.SnowManNum, json);
                eName += string.Format("progress {0}, position {1}, click to navigat to it", GlobalData.GetInstance.SnowManNum, json);
            }
            Menu my = CreateMenu(name, eName);
            my.onclick = delegate ()
            {
                float[] pos = GlobalData.GetInstance.snowManPos;
                if (pos != null)
                {
                    // The dialog object is destroyed immediately before auto-moving. The vector is
                    // built from pos[0], pos[2], pos[1], so the third stored value becomes y.
                    DestroyImmediate(base.gameObject);
                    RoleController.GetInstance.AutoMove(new Vector3(pos[0], pos[2], pos[1]));
                }
            };

            CreateMenu("堆砌雪人", "Use snow ball to build snowman").onclick = delegate ()
            {
                // xueRenTime above 4 blocks building, allowing five turn-ins per day. The activity
                // must be running, and 10 of item 6807 must be in the bag.
                if (GlobalData.GetInstance.GetPersonValue("xueRenTime") > 4)
                {
                    GlobalBehaviour.GetInstance.PlayTts("今日已达堆砌上限", "The stacking limit has been reached today");
                    return;
                }
                if (!GlobalData.GetInstance.spActivityDict.ContainsKey((byte)Activity.SpActivity.JXBY))
                {
                    GlobalBehaviour.GetInstance.PlayTts("不在活动时间", "Not during activity time");
                    return;
                }
                if (GlobalData.GetInstance.GetItemNum(6807) < 10)
                {
                    GlobalBehaviour.GetInstance.PlayTts("需要的雪球不足10个", "Your snowball is less than 10");
                    return;
                }
                GlobalData.GetInstance.SendTaskQL(50000, (uint)TaskQl.eTaskQl_SnowMan, 11, 0);
            };
            CreateMenu("合成雪球", "Cohere snowballs").onclick = delegate ()
            {
                ProductLayer p = GlobalBehaviour.GetInstance.LoadUI<ProductLayer>();
                List<uint> l = new List<uint>();
                l.Add(3984);
                l.Add(3985);
                p.SetProductList(l);
                p.npcId = npcId;
            };
        }
    }

    /// <summary>
    /// Coroutine for DuanLongTan. It sends the query with dwTili 0, and the reply is written back
    /// into the same cmd. Its dwTili carries the op in the upper 16 bits and data in the lower 16.
    /// </summary>
    private IEnumerator showDuanLongTanMenue()
    {
        var cmd = new MapDataClientCmd.stSetTiliDataClientCmd
        {
            type = (byte)MapDataClientCmd.eType.eType_DuanLongTanGet,
            dwTili = 0
        };
        yield return GlobalBehaviour.RequestServerYieldReturn(cmd, cmd);
        // Example: a reply of 0x00030005 gives op 3 (eWaitBody) with data 5, so it speaks that the
        // body appears in 5 seconds.
        uint op = cmd.dwTili >> 16;
        uint data = cmd.dwTili & 0xffff;
        showDuanLongTanMenu((eDuanLongTanOp)op, (ushort)data);
    }

    /// <summary>
    /// Builds the entries for one DuanLongTan state, then focuses the current entry. Selections
    /// send the op back in the upper 16 bits with the choice in the lower bits and close the
    /// dialog.
    /// </summary>
    private void showDuanLongTanMenu(eDuanLongTanOp op, ushort data)
    {
        switch (op)
        {
            case eDuanLongTanOp.eSelectHard:
                {
                    CreateMenu("请选择一个难度开始游戏", "Please choose the difficulty to play");
                    for (ushort i = 0; i < 3; i++)
                    {
                        var localI = i;
                        CreateMenu((localI + 1) + "星", (localI + 1) + " star").onclick = delegate ()
                        {
                            var dcmd = new MapDataClientCmd.stSetTiliDataClientCmd();
                            dcmd.type = (byte)MapDataClientCmd.eType.eType_DuanLongTanGet;
                            // The difficulty choice sends 0, 1 or 2 for the 1-, 2- and 3-star
                            // entries.
                            dcmd.dwTili = ((uint)op << 16) | localI;
                            NetClient.ClientSendCommand(dcmd);
                            DestroySelf(false);
                        };
                    }
                    break;
                }
            case eDuanLongTanOp.eWaitSelectHard:
                {
                    CreateMenu("请等待队长开始游戏", "Please wait for the captain to start the game");
                    break;
                }
            case eDuanLongTanOp.eWaitBody:
                {
                    if (data == 0)
                    {
                        CreateMenu("请击杀本体", "Please defeat the dragon body");
                    }
                    else
                    {
                        CreateMenu("本体会在" + data + "秒后出现", "The black dragon body will appear in " + data + " seconds");
                    }
                    break;
                }
            case eDuanLongTanOp.eSummonPhantom:
                {
                    // data of ushort.MaxValue means the phantom must be beaten first, and 0 means
                    // the captain has not finished; any other value offers levels 1 through data.
                    if (ushort.MaxValue == data)
                    {
                        CreateMenu("请先击败分身", "Please defeat the Phantom first");
                    }
                    else if (data == 0)
                    {
                        CreateMenu("请等队长打完1级本体", "Please wait for captain to finish 1 level body");
                    }
                    else
                    {
                        CreateMenu("请选择分身力量", "Please select a strength level of Phantom to summon");
                        for (int i = 0; i < data; i++)
                        {
                            var localI = i + 1;
                            CreateMenu(localI + "级", "level " + localI).onclick = delegate ()
                            {
                                var dcmd = new MapDataClientCmd.stSetTiliDataClientCmd();
                                dcmd.type = (byte)MapDataClientCmd.eType.eType_DuanLongTanGet;
                                dcmd.dwTili = ((uint)(ushort)op << 16) | (uint)localI;
                                NetClient.ClientSendCommand(dcmd);
                                DestroySelf(false);
                            };
                        }
                    }
                    break;
                }
            default:
                {
                    // Unknown ops only log an error, and FocusCurMenu still runs on whatever
                    // entries exist.
                    Debug.LogError(op + ",没处理," + data);
                    break;
                }
        }
        FocusCurMenu();
    }

    /// <summary>
    /// Cast from the upper 16 bits of the server reply, so the implicit values 0 to 4 are what
    /// those bits carry.
    /// </summary>
    private enum eDuanLongTanOp
    {
        eInvalid,
        /// <summary>
        /// 选择难度，data=0
        /// </summary>
        eSelectHard,
        /// <summary>
        /// 等队长操作难度，data=0
        /// </summary>
        eWaitSelectHard,
        /// <summary>
        /// 等本体出现，data=剩余时间
        /// </summary>
        eWaitBody,
        /// <summary>
        /// 放大招召唤分身，data=最大可选等级
        /// </summary>
        eSummonPhantom,
    }

    /// <summary>
    /// Info for vitality collection NPCs 401 to 483. The yielded object id is npcId + 3500, so NPC
    /// 401 yields object 3901. The last entry speaks the vitality cost per collection (dwLevel) and
    /// the current vitality.
    /// </summary>
    private void CaiJiHuoliMenu()
    {
        uint realid = npcId + 3500;
        string realname = CTableManagerSys.GetObjectBase(realid).strName;
        uint realcount = GlobalData.GetInstance.GetItemNum(realid);
        CreateMenu(string.Format("采集{0}可获得{1}，你拥有{2}个{1}", npcController.name, realname, realcount), string.Format("By collecting {0}, {1} can be obtained, you have {2} {1}", npcController.name, realname, realcount));
        CreateMenu("单次采集需要活力：" + pNpc.dwLevel + "，当前活力：" + GlobalData.GetInstance.HuoLi, "Single collection requires vitality: " + pNpc.dwLevel + ", Current vitality: " + GlobalData.GetInstance.HuoLi);
    }

    /// <summary>
    /// Collection entries for NPCs 951 to 977. The player types a count of 1 to 300 and chooses
    /// between timed collection and an instant one paid with golden shovels (item 891).
    /// </summary>
    void OnClickCaiJiStatusNpc()
    {
        MenuInputField answerMenu = CreateMenuInputField("采集" + npcController.name + "数量", "Collection " + npcController.name + " quantity", null, 3, InputField.ContentType.IntegerNumber, "", true);
        uint jccNum = GlobalData.GetInstance.GetItemNum(891);
        // useJcc is declared here but assigned after the start entry is built. The click handler
        // runs only later, by which time the toggle exists.
        MenuToggle useJcc = null;
        CreateMenu("开始采集", "Start collection").onclick = () =>
        {
            ushort count = 0;
            // A failed parse leaves count at 0, which is rejected as below the minimum of 1;
            // counts above 300 are rejected too.
            ushort.TryParse(answerMenu.text, out count);
            if (count > 300)
            {
                GlobalBehaviour.GetInstance.PlayTts("采集数量最多输入" + 300, "Maximum collection: " + 300);
            }
            else if (count <= 0)
            {
                GlobalBehaviour.GetInstance.PlayTts("采集数量最少输入" + 1, "Minimum collection: " + 1);
            }
            else
            {
                // Duration is 5 seconds per item plus 55. Example: 10 items take 105 seconds.
                int time = count * 5 + 55;
                if (useJcc.isOn)
                {
                    // Shovels needed are the duration divided by 120, rounded up. Example: 50
                    // items take 305 seconds, so 3 shovels are needed.
                    int jccNeed = time / 120;
                    if (time % 120 > 0)
                    {
                        jccNeed += 1;
                    }
                    UIBase.CreateMakeSure(string.Format("快速采集{0}个{1}需要{2}活力和{3}个金铲铲，瞬间完成，你拥有{4}活力和{5}个金铲铲，你确定要继续吗", count, npcController.name, pNpc.dwLevel * count, jccNeed, GlobalData.GetInstance.HuoLi, jccNum),
                        string.Format("Quickly collecting {0} {1} requires {2} Vitality and {3} Golden shovel. Instantly completing. You have {4} Vitality and {5} Golden shovel, Are you sure to continue", count, npcController.name, pNpc.dwLevel * count, jccNeed, GlobalData.GetInstance.HuoLi, jccNum), () =>
                        {
                            if (GlobalData.GetInstance.SetCancelSafe())
                            {
                                return;
                            }
                            // The shovel count compared here is the one read when the menu was
                            // built, not the current bag count.
                            if (jccNeed > jccNum)
                            {
                                GlobalBehaviour.GetInstance.PlayTts("需要的金铲铲数量不足", "Insufficient Golden shovel");
                                return;
                            }
                            var scmd = new MapDataClientCmd.stSetTiliDataClientCmd();
                            scmd.type = (byte)MapDataClientCmd.eType.eType_QianghuaCollecRef;
                            // The packed value holds npcId in the upper 16 bits, the count shifted
                            // left by 1, and the quick flag in bit 0. Example: NPC 951, count 10,
                            // quick gives 951<<16 | 21. Timed collection leaves bit 0 clear.
                            scmd.dwTili = npcId << 16 | (uint)count << 1 | 1;
                            NetClient.ClientSendCommand(scmd);
                            DestroySelf(false);
                            AudioManager.GetInstance.PlayAudio("Sound/Tips/Collect",AudioManager.AudioType.twonormal);
                        });
                }
                else
                {
                    UIBase.CreateMakeSure(string.Format("采集{0}个{1}需要{2}活力，用时{3}秒，你拥有{4}活力，你确定要继续吗", count, npcController.name, pNpc.dwLevel * count, time, GlobalData.GetInstance.HuoLi),
                        string.Format("Collecting {0} {1} requires {2} Vitality and Costing {3} seconds. You have {4} Vitality. Are you sure to continue", count, npcController.name, pNpc.dwLevel * count, time, GlobalData.GetInstance.HuoLi), () =>
                        {
                            var scmd = new MapDataClientCmd.stSetTiliDataClientCmd();
                            scmd.type = (byte)MapDataClientCmd.eType.eType_QianghuaCollecRef;
                            scmd.dwTili = npcId << 16 | (uint)count << 1;
                            NetClient.ClientSendCommand(scmd);
                            DestroySelf(false);
                        });
                }
            }
        };
        useJcc = CreateMenuToggle("使用金铲铲快速采集，你拥有" + jccNum, "Use Golden shovel to quickly collect, you have " + jccNum);

        // Maps the collection NPC to its yielded object in groups of three. Example: 951 gives
        // 3901, and 955 gives 1 + 10 + 3901 = 3912.
        uint fakeid = npcId % 3 + (npcId - 951) / 3 * 10 + 3901;
        string fakename = CTableManagerSys.GetObjectBase(fakeid).strName;
        uint fakecount = GlobalData.GetInstance.GetItemNum(fakeid);
        CreateMenu(string.Format("采集{0}可获得{1}，你拥有{2}个{1}", npcController.name, fakename, fakecount), string.Format("By collecting {0}, {1} can be obtained, you have {2} {1}", npcController.name, fakename, fakecount));
        CreateMenu("采集需要花费时间和活力，采集数量越多，需要采集时间和花费的活力越多，采集期间离线则暂停采集时间，中途离开临仙坪或死亡则采集终止，根据已经采集的时间获得相应数量的采集物，多花费的活力不会返还",
            "The more the collection quantity is, the more the collection time is required. If you are offline during the collection period, the collection time will be suspended. If you leave Linxian plat halfway or die, the collection will be terminated, Obtain the corresponding amount of collected objects according to the collected time, and the extra Vitality cost will not be returned.");
        CreateMenu("单次采集需要活力：" + pNpc.dwLevel + "，当前活力：" + GlobalData.GetInstance.HuoLi, "Single collection requires vitality: " + pNpc.dwLevel + ", Current vitality: " + GlobalData.GetInstance.HuoLi);
    }

    /// <summary>
    /// Chess table entries. The owner can start an AI game at levels 2, 3 or 4 with a random side,
    /// or invite any nearby player. Everyone gets the rules and key help.
    /// </summary>
    private void AddChessTableEvent(bool isMyhome)
    {
        if (isMyhome)
        {
            Menu menu1 = CreateMenu("人机对弈", "Play with AI");
            CreateMenu("初级水平", "Primary AI", menu1).onclick = delegate ()
            {
                var ui = GlobalBehaviour.GetInstance.LoadUI<ChessLayer>();
                ui.InitChessTable(2, UnityEngine.Random.Range(0, 2) == 0);
            };
            CreateMenu("中级水平", "Intermediate AI", menu1).onclick = delegate ()
            {
                var ui = GlobalBehaviour.GetInstance.LoadUI<ChessLayer>();
                ui.InitChessTable(3, UnityEngine.Random.Range(0, 2) == 0);
            };
            CreateMenu("高级水平", "Senior AI", menu1).onclick = delegate ()
            {
                var ui = GlobalBehaviour.GetInstance.LoadUI<ChessLayer>();
                ui.InitChessTable(4, UnityEngine.Random.Range(0, 2) == 0);
            };

            Menu menu2 = CreateMenu("邀请周围玩家", "Invite a player around");
            foreach (var p in PlayerController.playerDict)
            {
                PlayerController pc = p.Value;
                // player_id copies the id per iteration so each invite lambda targets its own
                // player.
                uint player_id = pc.id;
                CreateMenu(pc.name, pc.name, menu2).onclick = delegate ()
                {
                    ChessLayer.sendCmdWantChess(player_id);
                };
            }
        }

        Menu menu3 = CreateMenu("查看规则", "View rules");
        CreateMenu("对局开始后，由红方先走，双方轮流走棋，直至分出胜负", "After the game begins, the red side will go first, and the two sides will take turns to play chess until the winner is determined", menu3);
        CreateMenu("不同棋子有不同的走法，棋子没有大小之分，己方棋子走到对方棋子坐标则吃掉对方棋子", "Different chess pieces have different walking rules. When your own chess pieces reach the coordinates of the opponent's chess pieces, they will eat the opponent's chess pieces", menu3);
        CreateMenu("吃掉对方帅/将或使对方所有棋子都不可走时胜利", "Win when you eat the opponent's King or make all the opponent's pieces unable to move", menu3);
        CreateMenu("棋盘共横10排，从下往上编号0到9，纵9列，从右往左编号1到9，棋子置于横纵交叉点上，以横纵坐标表示，以下为各类棋子的走棋规则", "The chessboard has 10 horizontal rows (Number 0 to 9 from bottom to top) and 9 vertical columns (Number 1 to 9 from right to left). The chess pieces are placed on the horizontal and vertical intersection, expressed in horizontal and vertical coordinates. The following are movement rules of various chess pieces", menu3);
        CreateMenu("帅/将：只能在(4,0)、(6,0)、(6,2)、(4,2)围成的区域内走棋，可横向或纵向移动1格，与对方的帅/将在相同纵坐标且中间没有任何棋子时可直接吃掉对方的帅/将", "King: You can only move it in the area surrounded by (4,0), (6,0), (6,2), (4,2). You can move one grid horizontally or vertically. If you are in the same ordinate as the opponent's King and there are no pieces in the middle, you can eat the opponent's King directly", menu3);
        CreateMenu("仕/士：只能在(4,0)、(6,0)、(6,2)、(4,2)围成的区域内走棋，可斜方向移动1格", "Mandarins: You can only move it in the area surrounded by (4,0), (6,0), (6,2), (4,2). You can move one grid obliquely", menu3);
        CreateMenu("相/象：只能在己方区域内（纵坐标不超过4）走棋，可斜方向移动2格，中间有棋子阻挡时不可移动", "Bishop: You can only move it in your own area (the ordinate is no more than 4). You can move two grid obliquely. Cannot move when there is a chess piece in the middle", menu3);
        CreateMenu("马：每次先横向或纵向移动2格，中间有棋子阻挡时不可移动，再按垂直方向移动1格", "Knights: First move two grid horizontally or vertically. If there is a chess piece in the middle, it cannot be moved, and then move one grid by another direction", menu3);
        CreateMenu("車：可横向或纵向移动任意格，不能跨越棋子移动，但可以吃掉阻挡的棋子", "Rooks: You can move it any grid horizontally or vertically, you can't move across chess pieces, but you can eat the blocked opponent's chess pieces", menu3);
        CreateMenu("炮：可横向或纵向移动任意格，不能跨越棋子移动，但可跨越一个棋子来吃子", "Cannons: You can move it any grid horizontally or vertically, you can't move across chess pieces, but you can eat opponent's chess pieces across one piece", menu3);
        CreateMenu("兵/卒：在己方区域时（纵坐标不超过4）只能向前移动1格，进入敌方区域后（纵坐标超过4）可向前移动1格或横向移动1格", "Pawns: When it is in your own area (the ordinate is no more than 4), you can only move forward by one grid. After entering the enemy area (the ordinate is more than 4), you can move forward by one grid or horizontally by one grid", menu3);

        Menu menu4 = CreateMenu("操作按键", "Operation keys");
        CreateMenu("上下左右光标：移动坐标", "Up, down, left and right Arrow: Move coordinates", menu4);
        CreateMenu("回车：选中与移动棋子", "Enter: Select and move chess pieces", menu4);
        CreateMenu("空格：朗读最后一次走棋信息", "Space: Speak the last chess information", menu4);
        CreateMenu("退格：关闭象棋游戏界面", "Backspace: Close the chess game interface", menu4);
    }

    /// <summary>
    /// Dice table entries. The owner can start an AI match or invite nearby players; everyone gets
    /// the rules.
    /// </summary>
    private void AddDrinkingTableEvent(bool isMyhome)
    {
        if (isMyhome)
        {
            CreateMenu("人机对战", "Play with AI").onclick = delegate ()
            {
                DiceLayer.OnStartDice(0, false, 0, 0, 0);
            };

            Menu menu3 = CreateMenu("邀请周围玩家", "Invite a player around");
            foreach (var p in PlayerController.playerDict)
            {
                PlayerController pc = p.Value;
                uint player_id = pc.id;
                CreateMenu(pc.name, pc.name, menu3).onclick = delegate ()
                {
                    DiceLayer.sendCmdWantDice(player_id);
                };
            }
        }

        Menu menu4 = CreateMenu("查看规则", "View rules");
        CreateMenu("双方交替轮流叫数，如3个2，对方可以选择相信或不信", "Both parties take turns shouting number, such as three 2, and the other party can choose to believe or not.", menu4);
        CreateMenu("选择相信则需要叫数，叫数的数量不能比对方的低，数量和对方相同时点数必须高于对方", "If you choose to believe, you need to shout the number. The quantity of shouting cannot be lower than the other party's, and the number of shouting must be higher than the other party's when the number is the same.", menu4);
        CreateMenu("选择不信则查看双方6个数字，6个数字中叫数点数是否至少有叫数数量那么多，有则叫数方获胜，质疑方失败，反之质疑方获胜，叫数方失败", "If you don't believe it, check the 6 numbers on both sides to see if there are at least as many shouting numbers among the 6 numbers. If there are, the shouting party wins, and the disbelieving party fails. If there are not, the disbelieving party wins, and the shouting party fails.", menu4);
        CreateMenu("数字1可以代替任意点数", "The number 1 can be considered as any numbers.", menu4);
    }

    /// <summary>
    /// Battlefield NPC 613 entries. Each opens its quest branch; when HandleEmbranch returns a
    /// different layer, this one closes and the new layer is initialised for the same NPC with auto
    /// speak on.
    /// </summary>
    private void AddBattleFieldMasterEvent()
    {
        Action[] pfunc = new Action[]
        {
            delegate()
            {
                CreateMenu("决战之谷(32级)", "Valley of Decisive battle (Level 32)").onclick = delegate ()
                {
                    QEmbranchment branch;
                    if (GlobalData.GetInstance.GetEmbranch("50001-61301-1", out branch))
                    {
                        CallNpcLayer dhz = null;
                        GlobalData.GetInstance.HandleEmbranch(ref dhz, branch, npcId, tempid);
                        if (dhz != null && dhz != this)
                        {
                            DestroySelf(false);
                            dhz.SetCallNpc(npcId, tempid, npcController, true);
                        }
                    }
                };
            },
            delegate()
            {
                CreateMenu("武者之巅(32级)", "The end of martial (Level 32)").onclick = delegate ()
                {
                    QEmbranchment branch;
                    if (GlobalData.GetInstance.GetEmbranch("50001-61306-1", out branch))
                    {
                        CallNpcLayer dhz = null;
                        GlobalData.GetInstance.HandleEmbranch(ref dhz, branch, npcId, tempid);
                        if (dhz != null && dhz != this)
                        {
                            DestroySelf(false);
                            dhz.SetCallNpc(npcId, tempid, npcController, true);
                        }
                    }
                };
            },
            delegate()
            {
                CreateMenu("闪烁之渊(32级)", "Shining Abyss (Level 32)").onclick = delegate ()
                {
                    QEmbranchment branch;
                    if (GlobalData.GetInstance.GetEmbranch("50001-61308-1", out branch))
                    {
                        CallNpcLayer dhz = null;
                        GlobalData.GetInstance.HandleEmbranch(ref dhz, branch, npcId, tempid);
                        if (dhz != null && dhz != this)
                        {
                            DestroySelf(false);
                            dhz.SetCallNpc(npcId, tempid, npcController, true);
                        }
                    }
                };
            },
            delegate()
            {
                CreateMenu("纷争圣坛(35级)", "Altar of Dispute (Level 35)").onclick = delegate ()
                {
                    QEmbranchment branch;
                    if (GlobalData.GetInstance.GetEmbranch("50001-61302-1", out branch))
                    {
                        CallNpcLayer dhz = null;
                        GlobalData.GetInstance.HandleEmbranch(ref dhz, branch, npcId, tempid);
                        if (dhz != null && dhz != this)
                        {
                            DestroySelf(false);
                            dhz.SetCallNpc(npcId, tempid, npcController, true);
                        }
                    }
                };
            },
            delegate()
            {
                CreateMenu("战争要塞(35级)", "War fortress (Level 35)").onclick = delegate ()
                {
                    QEmbranchment branch;
                    if (GlobalData.GetInstance.GetEmbranch("50001-61303-1", out branch))
                    {
                        CallNpcLayer dhz = null;
                        GlobalData.GetInstance.HandleEmbranch(ref dhz, branch, npcId, tempid);
                        if (dhz != null && dhz != this)
                        {
                            DestroySelf(false);
                            dhz.SetCallNpc(npcId, tempid, npcController, true);
                        }
                    }
                };
            },
        };
        // Finds the first of team types 5 to 9 that is open; i stays 0 when none is. Example: only
        // type 7 open gives i = 2, so the entry order is 2, 0, 1, 3, 4.
        byte i = 0;
        for (byte j = 0; j < 5; j++)
        {
            uint t = j + 5u;
            if (TeamLayer.IsActiveOpen(CTableManagerSys.GetTeamType(t)))
            {
                i = j;
                break;
            }
        }
        pfunc[i].Invoke(); // 先显示开启的
        for (byte j = 0; j < 5; j++)
        {
            if (j != i)
            {
                pfunc[j].Invoke(); // 再显示未开启的
            }
        }

        // The remaining battlefields and the honor shop follow in fixed order, regardless of which
        // are open.
        CreateMenu("生死境(50级)", "Alive-Dead Land (Level 50)").onclick = delegate ()
        {
            QEmbranchment branch;
            if (GlobalData.GetInstance.GetEmbranch("50001-61304-1", out branch))
            {
                CallNpcLayer dhz = null;
                GlobalData.GetInstance.HandleEmbranch(ref dhz, branch, npcId, tempid);
                if (dhz != null && dhz != this)
                {
                    DestroySelf(false);
                    dhz.SetCallNpc(npcId, tempid, npcController, true);
                }
            }
        };
        CreateMenu("武神坛(50级)", "Mars shrine (Level 50)").onclick = delegate ()
        {
            QEmbranchment branch;
            if (GlobalData.GetInstance.GetEmbranch("50001-61305-1", out branch))
            {
                CallNpcLayer dhz = null;
                GlobalData.GetInstance.HandleEmbranch(ref dhz, branch, npcId, tempid);
                if (dhz != null && dhz != this)
                {
                    DestroySelf(false);
                    dhz.SetCallNpc(npcId, tempid, npcController, true);
                }
            }
        };
        CreateMenu("落日谷(15级，Moba公平竞技)", "Sunset Valley (Level 15)").onclick = delegate ()
        {
            QEmbranchment branch;
            if (GlobalData.GetInstance.GetEmbranch("50001-61307-1", out branch))
            {
                CallNpcLayer dhz = null;
                GlobalData.GetInstance.HandleEmbranch(ref dhz, branch, npcId, tempid);
                if (dhz != null && dhz != this)
                {
                    DestroySelf(false);
                    dhz.SetCallNpc(npcId, tempid, npcController, true);
                }
            }
        };
        CreateMenu("迷梦传说(1级，卡牌公平对战)", "Legend of Dreamland (Level 1)").onclick = delegate ()
        {
            QEmbranchment branch;
            if (GlobalData.GetInstance.GetEmbranch("50001-61309-1", out branch))
            {
                CallNpcLayer dhz = null;
                GlobalData.GetInstance.HandleEmbranch(ref dhz, branch, npcId, tempid);
                if (dhz != null && dhz != this)
                {
                    DestroySelf(false);
                    dhz.SetCallNpc(npcId, tempid, npcController, true);
                }
            }
        };

        // The honor shop closes this dialog first, then opens ShopLayer with shop id 8 for this
        // NPC.
        CreateMenu("战场荣誉商店", "Honor Shop").onclick = delegate ()
        {
            DestroySelf(false);
            ShopLayer sl = GlobalBehaviour.GetInstance.LoadUI<ShopLayer>();
            List<uint> list = new List<uint>();
            list.Add(8);
            sl.SetShopIdArray(list, npcId);
        };
    }

    /// <summary>
    /// Public so the recipe list can be refreshed while the layer is open. Each call empties the
    /// cookList entry and adds one entry per recipe id in GlobalData.cookList.
    /// </summary>
    public void updateCookList()
    {
        List<byte> list = GlobalData.GetInstance.cookList;
        if (cookList == null)
        {
            cookList = InsertMenu(null);
            // The count handler is attached once, on first creation, and reads the list object
            // captured at that time.
            cookList.onfocus = () =>
            {
                GlobalBehaviour.GetInstance.PlayTts("菜单，当前数目" + list.Count, "Menu list, current number is " + list.Count);
            };
        }
        DelAllMenu(cookList);
        if (list != null)
        {
            for (int i = 0; i < list.Count; i++)
            {
                byte id = list[i];
                Menu item = CreateMenu(null, null, cookList);
                item.onfocus = () =>
                {
                    // Recipe ids outside the four known eCookMater values are spoken as "none".
                    switch (id)
                    {
                        case (byte)ItemClientCmd.eCookMater.eCookMater_1:
                            GlobalBehaviour.GetInstance.PlayTts("炒土豆，材料：土豆2。", "Fried potatoes, Materials :2 potatoes.");
                            break;
                        case (byte)ItemClientCmd.eCookMater.eCookMater_2:
                            GlobalBehaviour.GetInstance.PlayTts("酸辣土豆丝，材料：土豆2，辣椒1。", "Sour and hot potato shreds, Materials :2 potatoes and 1 pepper.");
                            break;
                        case (byte)ItemClientCmd.eCookMater.eCookMater_3:
                            GlobalBehaviour.GetInstance.PlayTts("烤肉，材料：猪肉2，辣椒1。", "roast meat, Materials :2 Pork 2 and 1 pepper.");
                            break;
                        case (byte)ItemClientCmd.eCookMater.eCookMater_4:
                            GlobalBehaviour.GetInstance.PlayTts("红烧茄子，材料：茄子2。", "Braised eggplant, Materials :2 eggplants.");
                            break;
                        default:
                            GlobalBehaviour.GetInstance.PlayTts("空", "none");
                            break;
                    }
                };
            }
        }
    }

    /// <summary>
    /// Fills the visit-history entry from the server's records and jumps to the first one. If
    /// homeList was never built, the layer closes instead.
    /// </summary>
    public void UpdateHomeList(RelationClientCmd.stHomeRecord[] _list)
    {
        if (homeList == null)
        {
            DestroySelf(true);
            return;
        }
        DelAllMenu(homeList);
        for (int i = 0; i < _list.Length; i++)
        {
            RelationClientCmd.stHomeRecord t = _list[i];
            string action = null;
            // Data 6931 means a wish was made, and data 6151 to 6158 means that object was picked;
            // other values leave the action text empty.
            if (t.data == 6931)
            {
                action = "进行了许愿";
            }
            else if (t.data >= 6151 && t.data <= 6158)
            {
                string name = CTableManagerSys.GetObjectBase(t.data).strName;
                action = "采摘了" + name;
            }
            string timeStr = CGameTime.Instance.GetCertainTime(t.visitTime);
            CreateMenu(t.name + action + " " + timeStr, t.name + action + " " + timeStr, homeList);
        }
        JumpMenu(homeList.menuList[0]);
    }

    /// <summary>
    /// Speaks a collectable NPC. The two copy-menu chest types say "open the box"; others speak
    /// their name and remaining quantity.
    /// </summary>
    void OnCollectFocus()
    {
        if (pNpc.dwID == (uint)enumNpcType.eNpcType_opencopymenu
            || pNpc.dwID == (uint)enumNpcType.eNpcType_opencopymenu2)
        {
            GlobalBehaviour.GetInstance.PlayTts("打开宝箱", "Open the box");
        }
        else
        {
            uint qty = 0;
            if (npcController != null)
            {
                // The controller's hp holds the remaining quantity; with no controller, 0 is
                // spoken.
                qty = npcController.hp;
            }
            string str = string.Format("{0}，数量{1}，点击采集", pNpc.strName, qty);
            string eStr = string.Format("{0}, {1} remaining, click to collect ", pNpc.strName, qty);
            GlobalBehaviour.GetInstance.PlayTts(str, eStr);
        }
    }

    /// <summary>
    /// Starts collection by sending the id parsed from dialogs[0], unless a collection is already
    /// running. The dialog closes in either case.
    /// </summary>
    void OnCollectClick()
    {
        if (GlobalData.GetInstance.GetNormalState((uint)ItemClientCmd.eStateN.eStateN_Collect) != null)
        {
            GlobalBehaviour.GetInstance.PlayTts("正在采集，不可对话", "Collecting, not talking");
        }
        else
        {
            GlobalData.GetInstance.SendTaskQL(50000, uint.Parse(pNpc.dialogs[0]), 0, tempid);
        }
        DestroySelf(false);
    }

    /// <summary>
    /// Handles one cooking action, where func is the byPetAi bit chosen in InitMenu. It fills
    /// cmd.mate with the ingredient to act on, sends the command only if mate ends up non-zero, and
    /// always closes the dialog.
    /// </summary>
    private void CookAdd(byte func)
    {
        var cmd = new ItemClientCmd.stCookAddClientCmd();
        ItemClientCmd.State st = RoleController.GetInstance.GetStateB((uint)ItemClientCmd.eStateB.eStateB_CollectThread);
        uint curstate = 0;
        if (GlobalData.GetInstance.cookNpcList.ContainsKey(tempid))
        {
            curstate = GlobalData.GetInstance.cookNpcList[tempid];
        }
        ItemClientCmd.eCaiJiType value = (ItemClientCmd.eCaiJiType)func;
        switch (value)
        {
            case ItemClientCmd.eCaiJiType.eCaiJiType_get:
                {
                    // Getting an ingredient from NPCs 2270 to 2274 sends kind npcId - 2269 (1 to
                    // 5); other NPCs leave mate at 0, so nothing is sent.
                    if (npcId >= 2270 && npcId <= 2274)
                    {
                        cmd.mate = (byte)(npcId - 2269);
                    }
                    break;
                }
            case ItemClientCmd.eCaiJiType.eCaiJiType_set:
                {
                    if (curstate > 0)
                    {
                        // Text 833 is spoken with the NPC id when the station is already occupied;
                        // text 831 when the player holds nothing.
                        string des = CTableManagerSys.GetYuyanbaoDes(833);
                        GlobalBehaviour.GetInstance.PlayTts(CUtility.GetYuyanBaoDesc(des, new string[] { npcId.ToString() }));
                    }
                    else if (st != null && st.result > 0)
                    {
                        cmd.mate = (byte)st.result;
                    }
                    else
                    {
                        GlobalBehaviour.GetInstance.PlayTts(CTableManagerSys.GetYuyanbaoDes(831));
                    }
                    break;
                }
            case ItemClientCmd.eCaiJiType.eCaiJiType_clean:
                {
                    var set = GlobalData.GetInstance.GetNormalState((uint)ItemClientCmd.eStateN.eStateN_Collect);
                    // Compares the running collect state's high part, less 11020, with func, to
                    // detect that this same operation is already in progress.
                    if ((ushort)((set == null ? 0 : set.result >> 32) - 11020) == func)
                    {
                        GlobalBehaviour.GetInstance.PlayTts("正在清洗中", "you are cleaning it up");
                    }
                    else if (curstate > 0)
                    {
                        string des = CTableManagerSys.GetYuyanbaoDes(833);
                        GlobalBehaviour.GetInstance.PlayTts(CUtility.GetYuyanBaoDesc(des, new string[] { npcId.ToString() }));
                    }
                    else if (st != null && st.result > 0)
                    {
                        // Only stage-1 ingredients (upper nibble 1) can be cleaned, and only stage
                        // 2 can be cut.
                        if ((st.result >> 4) == 1)
                        {
                            cmd.mate = (byte)st.result;
                        }
                        else
                        {
                            GlobalBehaviour.GetInstance.PlayTts("未加工的食材才能被清洗", "Raw ingredients can only be cleaned");
                        }
                    }
                    else
                    {
                        GlobalBehaviour.GetInstance.PlayTts(CTableManagerSys.GetYuyanbaoDes(831));
                    }
                }
                break;
            case ItemClientCmd.eCaiJiType.eCaiJiType_cut:
                {
                    var set = GlobalData.GetInstance.GetNormalState((uint)ItemClientCmd.eStateN.eStateN_Collect);
                    if ((ushort)((set == null ? 0 : set.result >> 32) - 11020) == func)
                    {
                        GlobalBehaviour.GetInstance.PlayTts("正在清洗中", "you are cleaning it up");
                    }
                    else if (curstate > 0)
                    {
                        string des = CTableManagerSys.GetYuyanbaoDes(833);
                        GlobalBehaviour.GetInstance.PlayTts(CUtility.GetYuyanBaoDesc(des, new string[] { npcId.ToString() }));
                    }
                    else if (st != null && st.result > 0)
                    {
                        if ((st.result >> 4) == 2)
                        {
                            cmd.mate = (byte)st.result;
                        }
                        else
                        {
                            GlobalBehaviour.GetInstance.PlayTts("清洗过的食材才能被切割", "Only washed food can be cut");
                        }
                    }
                    else
                    {
                        GlobalBehaviour.GetInstance.PlayTts(CTableManagerSys.GetYuyanbaoDes(831));
                    }
                    break;
                }
            case ItemClientCmd.eCaiJiType.eCaiJiType_take:
                {
                    // Taking out needs an occupied station and empty hands; holding something
                    // plays text 832.
                    if (curstate > 0)
                    {
                        if (st != null && st.result > 0)
                        {
                            GlobalBehaviour.GetInstance.PlayTts(CTableManagerSys.GetYuyanbaoDes(832));
                        }
                        else
                        {
                            // Splits the station value into its three 8-bit slots, lowest first.
                            uint v1 = curstate & 255;
                            uint v2 = (curstate >> 8) & 255;
                            uint v3 = (curstate >> 16) & 255;
                            List<uint> list = new List<uint>();
                            // Pot stations offer only slots at stage 4. With several, a selection
                            // sends the chosen slot directly. Plain stations take the first
                            // non-zero slot.
                            if ((pNpc.byPetAi & 32) > 0)
                            {
                                if (v1 > 0 && (v1 >> 4) == 4)
                                {
                                    list.Add(v1);
                                }
                                if (v2 > 0 && (v2 >> 4) == 4)
                                {
                                    list.Add(v2);
                                }
                                if (v3 > 0 && (v3 >> 4) == 4)
                                {
                                    list.Add(v3);
                                }
                                if (list.Count > 1)
                                {
                                    var spui = CreateMakeSelect("请选择你要取出的食材", "Please select the ingredients you want to take out", 1);
                                    for (int i = 0; i < list.Count; i++)
                                    {
                                        var val = list[i];
                                        // The lower nibble of a slot is the ingredient kind that
                                        // GetCookName turns into a name.
                                        string name = GlobalData.GetInstance.GetCookName((byte)(val & 15));
                                        spui.AddOption(name, name, delegate ()
                                        {
                                            cmd.mate = (byte)val;
                                            cmd.npc = tempid;
                                            cmd.type = func;
                                            NetClient.ClientSendCommand(cmd);
                                        });
                                    }
                                }
                                else if (list.Count == 1 && list[0] > 0)
                                {
                                    cmd.mate = (byte)list[0];
                                }
                            }
                            else
                            {
                                if (v1 > 0)
                                {
                                    cmd.mate = (byte)v1;
                                }
                                else if (v2 > 0)
                                {
                                    cmd.mate = (byte)v2;
                                }
                                else if (v3 > 0)
                                {
                                    cmd.mate = (byte)v3;
                                }
                            }
                            if (cmd.mate == 0)
                            {
                                string des = CTableManagerSys.GetYuyanbaoDes(834);
                                GlobalBehaviour.GetInstance.PlayTts(CUtility.GetYuyanBaoDesc(des, new string[] { npcId.ToString() }));
                            }
                        }
                    }
                    else
                    {
                        string des = CTableManagerSys.GetYuyanbaoDes(834);
                        GlobalBehaviour.GetInstance.PlayTts(CUtility.GetYuyanBaoDesc(des, new string[] { npcId.ToString() }));
                    }
                    break;
                }
            case ItemClientCmd.eCaiJiType.eCaiJiType_cook:
                {
                    // True only when curstate is 0x40 to 0x4F: the first slot at stage 4 with the
                    // other slots empty, which blocks adding more.
                    if (curstate >> 4 == 4)
                    {
                        string des = CTableManagerSys.GetYuyanbaoDes(833);
                        GlobalBehaviour.GetInstance.PlayTts(CUtility.GetYuyanBaoDesc(des, new string[] { npcId.ToString() }));
                    }
                    else if (st != null && st.result > 0)
                    {
                        // Only ingredients below stage 4 can go into the pot.
                        if ((st.result >> 4) < 4)
                        {
                            cmd.mate = (byte)st.result;
                        }
                        else
                        {
                            GlobalBehaviour.GetInstance.PlayTts("该食物不能被烹饪", "The food cannot be cooked");
                        }
                    }
                    else
                    {
                        GlobalBehaviour.GetInstance.PlayTts(CTableManagerSys.GetYuyanbaoDes(831));
                    }
                }
                break;
            case ItemClientCmd.eCaiJiType.eCaiJiType_abandon:
                {
                    if (st != null && st.result > 0)
                    {
                        cmd.mate = (byte)st.result;
                    }
                    else
                    {
                        GlobalBehaviour.GetInstance.PlayTts(CTableManagerSys.GetYuyanbaoDes(831));
                    }
                }
                break;
            case ItemClientCmd.eCaiJiType.eCaiJiType_finish:
                {
                    if (st != null && st.result > 0)
                    {
                        // Serving needs the held item's lower nibble above 4; otherwise text 837
                        // plays.
                        if ((st.result & 15) > 4)
                        {
                            cmd.mate = (byte)st.result;
                        }
                        else
                        {
                            GlobalBehaviour.GetInstance.PlayTts(CTableManagerSys.GetYuyanbaoDes(837));
                        }
                    }
                    else
                    {
                        GlobalBehaviour.GetInstance.PlayTts(CTableManagerSys.GetYuyanbaoDes(831));
                    }
                }
                break;
            default:
                break;
        }
        if (cmd.mate > 0)
        {
            cmd.npc = tempid;
            cmd.type = func;
            NetClient.ClientSendCommand(cmd);
        }
        DestroySelf(false);
    }

    /// <summary>
    /// Advances to the next text line and speaks it. Reaching the last line appends the options,
    /// and further clicks do nothing. Example: with 3 lines, clicks move the index to 0, 1 and 2,
    /// and options appear at 2.
    /// </summary>
    void OnTalkClick()
    {
        if (curTalkIndex < textList.Count - 1)
        {
            ++curTalkIndex;
        }
        else
        {
            return;
        }
        OnTalkFocus();
        if (curTalkIndex == textList.Count - 1)
        {
            CreateOption(false);
        }
    }

    /// <summary>
    /// Adds an entry per option, by type. Text options run their menu data on click, matching shows
    /// the queue count and waiting time, and copy descriptions list the copy's rules.
    /// </summary>
    private void CreateOption(bool isVisit, Menu parent = null)
    {
        for (int k = 0; k < optionList.Count; k++)
        {
            QMenu opt = optionList[k];
            switch (opt.type)
            {
                case QMenuEnum.eClientOptionText:
                    {
                        ClientOptionText option = (ClientOptionText)opt.mObjectMenu;
                        // Options whose ignore equals this NPC's id are hidden for it.
                        if (option == null || option.ignore == npcId)
                        {
                            continue;
                        }
                        Menu item = CreateMenu(null, null, parent);
                        // Visit entries get a fixed name, with {} values parsed once. Other
                        // entries re-parse [] and {} values on every focus, so they speak current
                        // numbers.
                        if (isVisit)
                        {
                            EN = CN = ParseMenuItemDataDes(option.text);
                            SetMenuName(item, CN, EN);
                        }
                        else
                        {
                            item.onfocus = delegate ()
                            {
                                string str = "";
                                str += ParseMenuVarDataDes(option.text);
                                GlobalBehaviour.GetInstance.PlayTts(str, str);
                            };
                        }
                        item.onclick = delegate ()
                        {
                            if (option.checkSafe)
                            {
                                if (GlobalData.GetInstance.SetCancelSafe())
                                {
                                    return;
                                }
                            }
                            // DoMenuData may hand back another dialog layer, which is initialised
                            // for the same NPC, with option.stay deciding auto speak. The current
                            // dialog closes unless the option says stay.
                            CallNpcLayer dhz = null;
                            GlobalData.GetInstance.DoMenuData(ref dhz, option.menuList, npcId, tempid);
                            if (dhz != null && dhz != this)
                            {
                                dhz.SetCallNpc(npcId, tempid, npcController, option.stay);
                            }
                            if (!option.stay)
                            {
                                DestroySelf(false);
                            }
                        };
                    }
                    break;
                case QMenuEnum.ePiPeiNum:
                    {
                        Menu item = CreateMenu(null, null, parent);
                        item.onfocus = delegate ()
                        {
                            GlobalBehaviour.GetInstance.PlayTts("当前匹配人数：" + GlobalData.GetInstance.piPeiNum, "Current matching number: " + GlobalData.GetInstance.piPeiNum);
                        };
                        // The elapsed matching time entry exists only if matching had started when
                        // the options were built; its time is now minus pipeiStartSec.
                        if (GlobalData.GetInstance.pipeiStartSec > 0)
                        {
                            Menu item2 = CreateMenu(null, null, parent);
                            item2.onfocus = delegate ()
                            {
                                string time = CGameTime.Instance.GetTimeRemain(CGameTime.Instance.GetTimestamp() - GlobalData.GetInstance.pipeiStartSec);
                                GlobalBehaviour.GetInstance.PlayTts("已匹配时间：" + time, "Matching time: " + time);
                            };
                        }
                    }
                    break;
                case QMenuEnum.eCopyDesc:
                    {
                        CopyDesc cd = (CopyDesc)opt.mObjectMenu;
                        CopyBase copyBase = CTableManagerSys.GetCopyInfo(cd.copy);
                        if (copyBase != null)
                        {
                            Menu item2 = CreateMenu("活动规则", "Activity rules", parent);
                            if (copyBase.dwID == 11003 || copyBase.dwID == 11004)
                            {
                                SetMenuName(item2, "帮派战简介", "Introduction to Gang war");
                            }
                            for (int i = 0; i < copyBase.desc.Length; i++)
                            {
                                string des = copyBase.desc[i];
                                if (!string.IsNullOrEmpty(des))
                                {
                                    CreateMenu(des, des, item2);
                                }
                            }
                        }
                    }
                    break;
                default:
                    break;
            }
        }
    }

    bool IsLegal(uint taskid)
    {
        return taskid < 50000;
    }

    /// <summary>
    /// Entry point after construction. Call SetList first, since InitMenu reads the lists here.
    /// uint.MaxValue means no table NPC, and then the layer is kept even when empty.
    /// </summary>
    public void SetCallNpc(uint dataid, uint _tempid, NpcController controller, bool auto = false)
    {
        if (uint.MaxValue == dataid)
        {
            pNpc = null;
        }
        else
        {
            pNpc = CTableManagerSys.GetNpcBase(dataid);
        }
        npcId = dataid;
        tempid = _tempid;
        npcController = controller;
        IsAutoSpeak = auto;
        if (!InitMenu() && dataid != uint.MaxValue)
        {
            DestroySelf(false);
        }
    }

    /// <summary>
    /// Appends rather than replaces, so lists from several calls accumulate until AddVisitEvent
    /// clears them.
    /// </summary>
    public void SetList(List<ClientText> tList, List<QMenu> oList)
    {
        textList.AddRange(tList);
        optionList.AddRange(oList);
    }

    /// <summary>
    /// Replaces each [key] with the player's person value for key, then resolves {} placeholders.
    /// Example: "Done [x] times" with x = 3 becomes "Done 3 times".
    /// </summary>
    string ParseMenuVarDataDes(string des)
    {
        string str = des;
        string nStr = "";
        while (true)
        {
            int v1 = str.IndexOf('[');
            int v2 = str.IndexOf(']');
            // Parsing stops at the first '[' missing, at an empty "[]", or when the first ']' is
            // not after the first '['; the rest is appended unchanged.
            if (v1 < 0 || v2 <= (v1 + 1))
            {
                break;
            }
            if (v1 > 0)
            {
                nStr += str.Substring(0, v1);
            }
            nStr += GlobalData.GetInstance.GetPersonValue(str.Substring(v1 + 1, v2 - v1 - 1));
            str = str.Remove(0, v2 + 1);
        }
        nStr += str;
        nStr = ParseMenuItemDataDes(nStr);
        return nStr;
    }

    /// <summary>
    /// Resolves {key} to the person value, or to the item name when key is unionitem. {a-b} gives
    /// union building b's level. {a-b-Add} gives that level plus one.
    /// </summary>
    string ParseMenuItemDataDes(string des)
    {
        GlobalData gd = GlobalData.GetInstance;
        string str = des;
        string nStr = "";
        while (true)
        {
            int v1 = str.IndexOf('{');
            int v2 = str.IndexOf('}');
            if (v1 < 0 || v2 <= (v1 + 1))
            {
                break;
            }
            if (v1 > 0)
            {
                nStr += str.Substring(0, v1);
            }
            string[] values = str.Substring(v1 + 1, v2 - v1 - 1).Split('-');
            if (values.Length == 1)
            {
                uint circle = gd.GetPersonValue(values[0]);
                if (values[0] == EPerson.unionitem.ToString())
                {
                    nStr += CTableManagerSys.GetObjectBase(circle).strName;
                }
                else
                {
                    nStr += circle.ToString();
                }
            }
            else
            {
                byte value = 0;
                byte eg = gd.GetUninBuildLv(values[1], ref value);
                int pp;
                if (values.Length > 2)
                {
                    if (values[2] == "Add")
                    {
                        ++eg;
                    }
                    pp = eg;
                }
                else
                {
                    // For eUnionFund with a non-zero level, the value comes from GetUnionExp and
                    // is divided by 8 with integer division for elite unions. Example: 100 becomes
                    // 12.
                    if (values[0] == EPerson.eUnionFund.ToString() && eg != 0)
                    {
                        pp = CTableManagerSys.GetUnionExp(value, eg);
                        if (gd.myUnion.isEliteUnion)
                        {
                            pp /= 8;
                        }
                    }
                    else
                    {
                        pp = eg;
                    }
                }
                nStr += pp.ToString();
            }
            str = str.Remove(0, v2 + 1);
        }
        nStr += str;
        return nStr;
    }

    /// <summary>
    /// Speaks the current line. Lines without a voice id go through text-to-speech with
    /// [playername] replaced; voiced lines stop this NPC's previous audio and play the clip at the
    /// NPC.
    /// </summary>
    void OnTalkFocus()
    {
        if (curTalkIndex < textList.Count)
        {
            ClientText collection = textList[curTalkIndex];
            if (collection.voiceid == 0)
            {
                string text = collection.text;
                if (text.Contains("[playername]"))
                {
                    text = collection.text.Replace("[playername]", RoleController.GetInstance.name);
                }
                GlobalBehaviour.GetInstance.PlayTts(text);
            }
            else
            {
                if (tempid > 0)
                {
                    AudioManager.GetInstance.StopAudio(tempid);
                }
                AudioManager.GetInstance.PlayAudioByVoiceId(collection.voiceid, npcController.transform, tempid);
            }
        }
    }

    /// <summary>
    /// Stops the NPC's voice when the dialog closes, so a clip does not keep playing after the
    /// layer is gone.
    /// </summary>
    protected override void Destroy()
    {
        if (tempid > 0)
        {
            AudioManager.GetInstance.StopAudio(tempid);
        }
    }

    /// <summary>
    /// Union pet entries for NPCs 8431 to 8435. Feeding offers items 13771 to 13776; the three
    /// offerings send types 1, 2 and 3 after the SetCancelSafe guard. Results are spoken after the
    /// server replies.
    /// </summary>
    private void CreateMenuUnionBasePet()  // 神兽页面
    {
        MyUnionLayer.getPet(npcId);

        Menu feed = CreateMenu("喂养", "Feed");
        for (uint id = 13771; id <= 13776; id++)
        {
            uint idItem = id;
            ObjectBase obj = CTableManagerSys.GetObjectBase(idItem);
            CreateMenu(obj.strName, obj.strName, feed).onclick = delegate ()
            {
                GlobalBehaviour.GetInstance.RequestServer(feedUnionPet(npcId, idItem));
            };
        }

        Menu offerSacrifices = CreateMenu("供奉", "Consecrate");

        CreateMenu("供奉10仙石增加1到3点攻击资质，获得10帮贡", "Consecrate 10 Diamonds Increase attack talent by 1 to 3 points and obtain 10 Gang contribution", offerSacrifices).onclick = delegate ()
        {
            if (GlobalData.GetInstance.SetCancelSafe())
            {
                return;
            }
            GlobalBehaviour.GetInstance.RequestServer(offerSacrificesUnionPet(1));
        };
        CreateMenu("供奉1000灵石增加1到3点生命资质，获得10帮贡", "Consecrate 1000 Ingots Increase HP talent by 1 to 3 points and obtain 10 Gang contribution", offerSacrifices).onclick = delegate ()
        {
            if (GlobalData.GetInstance.SetCancelSafe())
            {
                return;
            }
            GlobalBehaviour.GetInstance.RequestServer(offerSacrificesUnionPet(2));
        };
        CreateMenu("供奉20000通宝增加1到3点防御资质，获得10帮贡", "Consecrate 20000 Currencies Increase defnence talent by 1 to 3 points and obtain 10 Gang contribution", offerSacrifices).onclick = delegate ()
        {
            if (GlobalData.GetInstance.SetCancelSafe())
            {
                return;
            }
            GlobalBehaviour.GetInstance.RequestServer(offerSacrificesUnionPet(3));
        };

        CreateMenu("战斗属性", "Fighting Nature").onclick = delegate ()
        {
            GlobalBehaviour.GetInstance.RequestServer(unionPetFightingNature(npcId));
        };
    }

    /// <summary>
    /// Queries the pet's fight attributes with the NPC id in dwTili. The reply arrives in cmdRecv
    /// and its protobuf fields are spoken in one message.
    /// </summary>
    private IEnumerator unionPetFightingNature(uint npcId)
    {
        MapDataClientCmd.stSetTiliDataClientCmd a = new MapDataClientCmd.stSetTiliDataClientCmd
        {
            type = (byte)MapDataClientCmd.eType.eType_UnionPetFightAttribute,
            dwTili = npcId
        };
        UnionClientCmd.stUnionPetFightAttributeClientCmd cmdRecv = new UnionClientCmd.stUnionPetFightAttributeClientCmd();
        yield return GlobalBehaviour.RequestServerYieldReturn(a, cmdRecv);
        UnionPetAttribute reply = cmdRecv.objProtobuf;
        GlobalBehaviour.GetInstance.PlayTts(
            "生命上限" + reply.fight_attr.max_hp +
            ",攻击" + reply.fight_attr.max_atttack +
            ",物理防御" + reply.fight_attr.max_defence_phisic +
            ",法术防御" + reply.fight_attr.max_defence_magic +
            ",生命资质" + reply.talent_hp +
            ",攻击资质" + reply.talent_attack +
            ",防御资质" + reply.talent_defence,
            "Max HP" + reply.fight_attr.max_hp +
            ",Attack: " + reply.fight_attr.max_atttack +
            ",Physical defence: " + reply.fight_attr.max_defence_phisic +
            ",Magical defence: " + reply.fight_attr.max_defence_magic +
            ",HP Talent: " + reply.talent_hp +
            ",Attack Talent: " + reply.talent_attack +
            ",Defence Talent: " + reply.talent_defence);
    }

    /// <summary>
    /// Sends string command type 7 with the NPC id and item id. The reply overwrites the same
    /// object, and its third integer is the resulting satiety.
    /// </summary>
    private IEnumerator feedUnionPet(uint npcId, uint idItem)
    {
        var a = new ItemClientCmd.stStrClientCmd();
        a.objProtobuf.type = 7;
        a.objProtobuf.int0.Add((int)npcId);
        a.objProtobuf.int0.Add((int)idItem);
        yield return GlobalBehaviour.RequestServerYieldReturn(a, a);
        Debug.Assert(3 <= a.objProtobuf.int0.Count);
        int num = a.objProtobuf.int0[2];
        GlobalBehaviour.GetInstance.PlayTts("喂食成功，当前饱食度为" + num, "Feeding success, current satiety is " + num);
    }

    /// <summary>
    /// Sends string command type 8 with the NPC id and offering type. In the reply, integers 2 to 4
    /// are the HP, attack and defence talents.
    /// </summary>
    private IEnumerator offerSacrificesUnionPet(int type)
    {
        var a = new ItemClientCmd.stStrClientCmd();
        a.objProtobuf.type = 8;
        a.objProtobuf.int0.Add((int)npcId);
        a.objProtobuf.int0.Add(type);
        yield return GlobalBehaviour.RequestServerYieldReturn(a, a);
        Debug.Assert(5 <= a.objProtobuf.int0.Count);
        int hp = a.objProtobuf.int0[2];
        int attack = a.objProtobuf.int0[3];
        int defence = a.objProtobuf.int0[4];
        GlobalBehaviour.GetInstance.PlayTts(
            "供奉成功，当前攻击资质" + attack +
            "，生命资质" + hp +
            "，防御资质" + defence,
            "Consecrate success, current attack talent is " + attack + ", HP talent is " + hp + ", defence talent is " + defence);
    }
}
