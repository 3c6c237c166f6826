/*
 * Turns NPC dialog menus and quest progress text into client actions. DoMenuData walks a list of
 * QMenu entries in order. It runs side effects as it meets them, such as opening windows, playing
 * audio, calling SendTaskQL or starting a story. It buffers text and option entries and hands them
 * to one CallNpcLayer at the end. PreOpenDialog and IsOpenNpc decide whether that dialog window
 * loads, and PlayStory chains a Story record's voice lines into callbacks that each start the
 * next. ParsePro maps a task's progress text to movement, an attack or a choice dialog, usually
 * ending in QuestMove. GlobalNpc is shared state: PreOpenDialog sets it, and window loading,
 * IsOpenNpc fallbacks and DelNpcLayer read it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// 全局数据类
/// </summary>
public partial class GlobalData
{
    #region  Methods

    /// <summary>
    /// Entries run in list order, so side effects fire in that sequence, while text and option
    /// entries are only buffered for a single SetList call after the loop. npcLayer is by ref: when
    /// null it is filled from IsOpenNpc and the caller sees the found layer. A failed client jump,
    /// or a home entry for a home the role does not own, returns at once, which skips the remaining
    /// entries and the SetList call even if text was already collected.
    /// </summary>
    public void DoMenuData(ref CallNpcLayer npcLayer, List<QMenu> qmenuList, uint eventid = 0, uint tempid = 0)
    {
        List<ClientText> clientTextList = new List<ClientText>();
        List<QMenu> optionMenu = new List<QMenu>();
        for (int i = 0; i < qmenuList.Count; i++)
        {
            QMenu menu = qmenuList[i];
            switch (menu.type)
            {
                //文字
                case QMenuEnum.eClientText:
                    ClientText ct = (ClientText)menu.mObjectMenu;
                    clientTextList.Add(ct);
                    break;

                //选项
                case QMenuEnum.eClientOptionText:
                    // Options are kept as whole QMenu objects; the copy-description and
                    // match-count cases below add to this same list.
                    optionMenu.Add(menu);
                    break;

                //打开UI
                case QMenuEnum.eOpenWindow:
                    {
                        QOpenWindow qopen = (QOpenWindow)menu.mObjectMenu;
                        // The window is chosen by resolving the payload name to a Type and
                        // comparing it with a fixed set of layer classes; a name that resolves to
                        // none of them, or to no type (GetType returns null), leaves layer null
                        // and nothing opens.
                        Type t = System.Type.GetType(qopen.name);
                        UIBase layer = null;

                        if (t == typeof(ShopLayer))
                        {
                            // Only the shop and product windows receive the payload's dataList;
                            // the shop also receives GlobalNpc.
                            layer = GlobalBehaviour.GetInstance.LoadUI<ShopLayer>();
                            (layer as ShopLayer).SetShopIdArray(qopen.dataList, GlobalNpc);
                        }
                        else if (t == typeof(ProductLayer))
                        {
                            layer = GlobalBehaviour.GetInstance.LoadUI<ProductLayer>();
                            (layer as ProductLayer).SetProductList(qopen.dataList);
                        }
                        else if (t == typeof(TradeLayer))
                        {
                            layer = GlobalBehaviour.GetInstance.LoadUI<TradeLayer>();
                        }
                        else if (t == typeof(BetLayer))
                        {
                            layer = GlobalBehaviour.GetInstance.LoadUI<BetLayer>();
                        }
                        else if (t == typeof(SecretLayer))
                        {
                            layer = GlobalBehaviour.GetInstance.LoadUI<SecretLayer>();
                        }
                        else if (t == typeof(CardKillMain))
                        {
                            layer = GlobalBehaviour.GetInstance.LoadUI<CardKillMain>();
                        }
                        else if (t == typeof(MobaShowHeroLayer))
                        {
                            layer = GlobalBehaviour.GetInstance.LoadUI<MobaShowHeroLayer>();
                        }
                        else if (t == typeof(ChangeFactionLayer))
                        {
                            layer = GlobalBehaviour.GetInstance.LoadUI<ChangeFactionLayer>();
                        }
                        else if (t == typeof(UnionWarehouseLayer))
                        {
                            layer = GlobalBehaviour.GetInstance.LoadUI<UnionWarehouseLayer>();
                        }

                        if (layer == null)
                            break;

                        // Tags the opened window with GlobalNpc, the NPC that PreOpenDialog last
                        // recorded.
                        layer.npcId = GlobalNpc;

                        break;
                    }
                //播放声音
                case QMenuEnum.ePlayAudio:
                    {
                        QPlayAudio qPlay = (QPlayAudio)menu.mObjectMenu;
                        // The payload's numeric type is cast straight to AudioManager.AudioType,
                        // so its values must match that enum.
                        AudioManager.GetInstance.PlayAudio(qPlay.path, (AudioManager.AudioType)qPlay.type);
                        break;
                    }
                //客户端jump
                case QMenuEnum.eClientqe:
                    {                        
                        ClientQE jump = (ClientQE)menu.mObjectMenu;
                        QEmbranchment embranch = null;
                        // When no embranchment matches the jump text the whole method returns, so
                        // later entries are skipped and nothing collected so far is shown.
                        if (!GetEmbranch(jump.text, out embranch))
                        {
                            return;
                        }

                        // npcLayer goes on by ref, so whatever HandleEmbranch leaves in it is the
                        // layer SetList uses after the loop.
                        HandleEmbranch(ref npcLayer, embranch, eventid, tempid);
                        break;
                    }
                //服务器jump
                case QMenuEnum.eServerqe:
                    {
                        // Server jump text is quest-event-step, e.g. "12-3-1" sends quest 12,
                        // event 3, step 1; a field that fails to parse becomes 0. The event field
                        // overwrites the eventid parameter, so later entries and the IsOpenNpc
                        // lookup after the loop use the new value.
                        string[] strs = ((ServerQE)menu.mObjectMenu).text.Split('-');
                        uint questId = 0;
                        uint.TryParse(strs[0], out questId);
                        uint.TryParse(strs[1], out eventid);
                        byte step = 0;
                        byte.TryParse(strs[2], out step);
                        SendTaskQL(questId, eventid, step, tempid);
                        break;
                    }
                //开始剧情
                case QMenuEnum.eStory:
                    {
                        QStory story = (QStory)menu.mObjectMenu;
                        // The story id comes from the audio field. On finish, the callback plays a
                        // finish event and runs the story's follow-up menu through this method
                        // again with a null layer and zero event and temp ids, so its text is
                        // routed through IsOpenNpc(0, 0) and then the GlobalNpc fallback.
                        PlayStory(uint.Parse(story.audio), () => { PlayEvent("Common/QuestFinish"); CallNpcLayer nextLayer = null; DoMenuData(ref nextLayer, story.nextMenu); });
                        break;
                    }

                case QMenuEnum.eRelate:
                    {
                        QRelate qRelate = (QRelate)menu.mObjectMenu;
                        DoRelateMenu(qRelate.op, qRelate.bt, qRelate.text);
                        break;
                    }

                case QMenuEnum.eQuitCopy:
                    {
                        SendQuitCopyCmd();
                        break;
                    }

                case QMenuEnum.eUnionBuild:
                    {
                        // The payload is unboxed straight to byte, so it must be stored as a boxed
                        // byte; a boxed int would throw InvalidCastException.
                        byte index = (byte)menu.mObjectMenu;
                        ShowUpBuild(index);
                        break;
                    }

                case QMenuEnum.eMakeSelect:
                    {
                        // Builds the prompt by replacing each [key] with the LongText of the task
                        // whose id GetPersonValue gives for that key, keeping text outside
                        // brackets; e.g. "Go [a] now" becomes "Go " + LongText + " now".
                        string strtext = "";
                        string text = (string)menu.mObjectMenu;
                        stTaskData task = null;
                        while (true)
                        {
                            int leftIndex = text.IndexOf('[');
                            int rightIndex = text.IndexOf(']');
                            // Stops when no '[' remains, no ']' exists, or the first ']' is not at
                            // least two characters after '['; an empty "[]" or a ']' before '['
                            // ends the scan and leaves the rest literal.
                            if (leftIndex < 0 || rightIndex <= leftIndex + 1)
                                break;
                            if (leftIndex > 0)
                                strtext += text.Substring(0, leftIndex);
                            uint questId = GetPersonValue(text.Substring(leftIndex + 1, rightIndex - leftIndex - 1));
                            task = AllTaskList.Find((stTaskData o) => { return o.TaskID == questId; });

                            strtext += (task).LongText;
                            // Drops everything through the ']' so the next search starts after the
                            // replaced key.
                            text = text.Remove(0, rightIndex + 1);
                        }
                        strtext += text;
                        if (string.IsNullOrEmpty(strtext))
                            break;
                        // The confirm option captures task, which after the loop holds the task
                        // found for the last replaced key, or null if no key was replaced.
                        UIBase.CreateMakeSelect(strtext, strtext, 1, false, false).AddOption("确定", "Yes,I will finish it.", () => MenusLayer.GetInstance.Button_Click(task));
                        break;
                    }

                case QMenuEnum.eTtsTip:
                    {
                        QClientTts tts = (QClientTts)menu.mObjectMenu;
                        YuYanBaoVarsClient(tts.type, tts.voiceid, tts.data);
                        break;
                    }
                //显示战场等级范围
                case QMenuEnum.eCopyDesc:
                // Like ordinary options, these entries are passed to the dialog window rather than
                // handled here.
                case QMenuEnum.ePiPeiNum:
                    {
                        optionMenu.Add(menu);
                        break;
                    }
                //家园标记管理
                case QMenuEnum.eHome:
                    {
						// Editing is allowed only when a home is loaded and its owner is this
						// role; otherwise a tip plays and the method returns, so no later entries
						// run and no dialog content is shown.
						if (curHomeInfo == null || curHomeInfo.homeUser != RoleInfo.dwUserID)
						{
							GlobalBehaviour.GetInstance.PlayTts("不可更改别人的家园", "Can not change other's home");
							return;
						}
						break;
                    }

            }
        }
        //选项判断
        if (clientTextList.Count > 0 || optionMenu.Count > 0)
        {
            // With no layer from the caller, look for a window for eventid first and then for the
            // current NPC; if both fail, the collected text and options are dropped.
            if (npcLayer == null)
            {
                npcLayer = IsOpenNpc(eventid, tempid);
                if (npcLayer == null)
                {
                    npcLayer = IsOpenNpc(GlobalNpc, tempid);
                }
            }
            if (npcLayer != null)
            {
                npcLayer.SetList(clientTextList, optionMenu);
            }
        }

    }

    //是否已经打开NPC窗口
    public CallNpcLayer IsOpenNpc(uint npcid, uint tempid)
    {
        // The predicate is false for a matching NPC and true otherwise. A match has a data id
        // equal to npcid and isRoleIn set, and when tempid is nonzero its instance id must also
        // equal tempid. The window loads when ExecAllNpc returns non-null, or unconditionally when
        // tempid is uint.MaxValue.
        if (NpcController.ExecAllNpc((NpcController npc) =>
          {
              bool isChoose = npc.dataId == npcid && npc.isRoleIn;
              if (tempid > 0)
                  return tempid != npc.id || !isChoose;
              else
                  return !isChoose;
          }) != null || tempid == uint.MaxValue)
            return GlobalBehaviour.GetInstance.LoadUI<CallNpcLayer>();
        return null;
    }

    //Npc打开对话框
    public CallNpcLayer PreOpenDialog(NpcController controller, uint questid)
    {
        #region 判断是否需要移动到Npc面前并打开窗口
        // Returns null whenever the click is handled without a dialog: a dead role, the timed
        // block on data id 600, or a quest step sent directly. Only the fall-through path loads
        // and returns a CallNpcLayer.
        if (RoleController.GetInstance.IsDead)
        {
            GlobalBehaviour.GetInstance.PlayTts("你已经死亡，请先复活", "You have been killed, please respawn yourself.");
            return null;
        }
        //冷冻服检查
        if(600 == controller.dataId && lanTernTime >= CGameTime.Instance.GetTimestamp())
        {
            // The tip text is a table entry with %d replaced by lanTernTime minus the current
            // timestamp; e.g. 1060 and 1000 give "60".
            string temp = CTableManagerSys.GetYuyanbaoDes((uint)62006).Replace("%d", (lanTernTime - CGameTime.Instance.GetTimestamp()).ToString());
            Debug.Log("%tip2 ,"+temp);
            GlobalBehaviour.GetInstance.PlayTts(temp,temp);
            return null;
        }

        // Set before the quest check, so both the direct quest path and the dialog path treat this
        // NPC as current.
        GlobalNpc = controller.dataId;

        if (questid != 0)
        {
            List<stTaskData> listAll = AllTaskList;
            stTaskData qd;
            qd = listAll.Find((stTaskData x) => { return x.TaskID == questid; });

            // The dialog is skipped only if the task exists, the role meets its minimum level, and
            // the quest's event list has an event whose id equals this NPC's data id; step 0 is
            // then sent for it.
            if (qd != null && qd.MinLevel <= RoleController.GetInstance.level 
                && CTableManagerSys.GetQuestElement(questid).mQuestEventList.Find((QuestEvent x) => { return x.id == controller.dataId; }) != null)
            {
                SendTaskQL(questid, controller.dataId, 0, controller.id);
                return null;
            }
        }
        // Reached only when no quest step was sent; the dialog is bound to the NPC's data id, its
        // instance id and the controller.
        CallNpcLayer layer = GlobalBehaviour.GetInstance.LoadUI<CallNpcLayer>();
        layer.SetCallNpc(controller.dataId, controller.id, controller);

        #endregion
        return layer;
    }


    public void PlayStory(uint id, Action overAction = null)
    {
        // Returns while another guided sequence runs. IsGuiding is set just before the first
        // action starts and cleared by whichever action finishes last, so stories never overlap.
        if (GlobalBehaviour.GetInstance.IsGuiding) return;

        MapDataClientCmd.stPlayQuestProtectClientCmd cmd = new MapDataClientCmd.stPlayQuestProtectClientCmd();

        // The protect command goes out with start 1 only when a finish callback exists; the
        // matching start 0 is sent only in that case too, right before overAction runs.
        if (overAction != null)
        {
            cmd.start = 1;
            NetClient.ClientSendCommand(cmd);
        }
        RoleController role = RoleController.GetInstance;
        if (role != null)
        {
            // Movement is stopped before the board positions below are taken from the role's
            // current transform.
            role.StopAutomove();
            role.StopHangUp(true);
        }

        if (id == 10011)
        {
            GuidNewRole layer = GlobalBehaviour.GetInstance.guidLayer as GuidNewRole;
            if (layer != null)
            {
                layer.SetState(1);
            }
        }

        // Items are dash-separated. A leading '.' marks a voice id whose path has %s replaced by
        // Male or Female, and '#' marks a surround sound path. 'fr', 'fl', 'zr', 'zl' or a bare
        // number mark a voice id placed right-front, left-front, farther right, farther left or
        // straight ahead.
        string[] strs = CTableManagerSys.GetInstance.GetRecord<Story>(id).text.Split('-');
        // index is shared by all callbacks and points at the running action; each finished action
        // increments it and starts the next one.
        int index = 0;

        List<Action> actionList = new List<Action>();

        Transform trans = RoleController.GetInstance.transform;

        foreach (var item in strs)
        {

            Vector3 point = trans.position;
            string rectPath = null;
            uint voiceId = 0;
            if (item.StartsWith("."))
            {
                uint.TryParse(item.Remove(0, 1), out voiceId);
                // An item with a missing or zero id is logged and skipped, so it adds no action
                // and the chain simply moves on.
                if (voiceId == 0)
                {
                    Debug.LogError("VoiceError id:" + id + " path:" + item);
                    continue;
                }
                rectPath = CTableManagerSys.GetInstance.GetRecord<Voice>(voiceId).path.Replace("%s", IsMale() ? "Male" : "Female");

            }
            else if (item.StartsWith("#"))
            {
                // The subfolder is the lowercased first character after '#', and the file name is
                // everything after '#'; e.g. "#Wind" gives Sound/Surround/w/Wind.
                rectPath = "Sound/Surround/" + item.Substring(1, 1).ToLowerInvariant() + "/" + item.Remove(0, 1);


                // A surround sound advances the chain right after starting playback, without
                // waiting, so it overlaps the next line.
                actionList.Add(delegate ()
                {
                    AudioManager.GetInstance.PlayAudio(rectPath, AudioManager.AudioType.AudioForce);
                    ++index;
                    if (index < actionList.Count)
                        actionList[index]();
                    else
                    {
                        GlobalBehaviour.GetInstance.IsGuiding = false;
                        if (overAction != null)
                        {
                            cmd.start = 0;
                            NetClient.ClientSendCommand(cmd);
                            overAction();
                        }

                    }
                });
                // Skips the voice action added at the bottom of the loop, so a surround item adds
                // exactly one action.
                continue;
            }
            else
            {
                if (item.StartsWith("fr"))
                {
                    uint.TryParse(item.Remove(0, 2), out voiceId);
                    // Offsets are in the role's own frame: facing +z with right as +x, 'fr' puts
                    // the board at (+0.75, 0, +1) from the role and 'zl' at (-1.5, 0, +1).
                    point = point + trans.right * 0.75f + trans.forward;
                }
                else if (item.StartsWith("fl"))
                {
                    uint.TryParse(item.Remove(0, 2), out voiceId);
                    point = point - trans.right * 0.75f + trans.forward;
                }
                else if (item.StartsWith("zr"))
                {
                    uint.TryParse(item.Remove(0, 2), out voiceId);
                    point = point + trans.right * 1.5f + trans.forward;
                }
                else if (item.StartsWith("zl"))
                {
                    uint.TryParse(item.Remove(0, 2), out voiceId);
                    point = point - trans.right * 1.5f + trans.forward;
                }
                else
                {
                    // A bare number is a voice id placed one unit ahead; a non-numeric item parses
                    // to 0 and is skipped below.
                    uint.TryParse(item, out voiceId);
                    point = point + trans.forward;
                }
                if (voiceId == 0)
                {
                    Debug.LogError("VoiceError id:" + id + " path:" + item);
                    continue;
                }
                rectPath = CTableManagerSys.GetInstance.GetRecord<Voice>(voiceId).path;
            }

            // voiceId, point and rectPath are declared inside the loop, so each closure keeps its
            // own item's values. When run, the action shows a board for the audio length plus 0.5
            // seconds and starts the voice.
            actionList.Add(delegate ()
            {
                Voice vi = CTableManagerSys.GetInstance.GetRecord<Voice>(voiceId);
                StoryVoice.ShowBoard(vi.voice, RoleController.GetInstance.transform, point, vi.type, vi.heroId, AudioManager.GetAudioLength(rectPath) + 0.5f, true);
                AudioManager.GetInstance.PlayAudio(rectPath, AudioManager.AudioType.AudioVoice);

                // The next action starts one second after this one begins, not when its audio
                // ends.
                CallUnityEvent.GetInstance.WaitForSecondsAction(1, delegate ()
                {
                    ++index;
                    if (index < actionList.Count)
                        actionList[index]();
                    else
                    {
                        GlobalBehaviour.GetInstance.IsGuiding = false;
                        if (overAction != null)
                        {
                            cmd.start = 0;
                            NetClient.ClientSendCommand(cmd);
                            overAction();
                        }
                    }
                });

            });

        }
        // Only the first action is called here; the rest run from the callbacks.
        GlobalBehaviour.GetInstance.IsGuiding = true;
        actionList[0]();
    }

    /// <summary>
    /// 小地图用来删除厂家门口创建的界面，0为删除自己点击的
    /// </summary>
    public void DelNpcLayer(uint id)
    {
        if (id == 0)
        {
            id = GlobalNpc;
        }
        // Every open CallNpcLayer tagged with the id is destroyed, not only the first. The exact
        // type comparison means subclasses of CallNpcLayer are not matched.
        List<UIBase> uiList = UIBase.GetUIList();
        for (int i = 0; i < uiList.Count; ++i)
        {
            if (uiList[i].GetType() == typeof(CallNpcLayer) && uiList[i].npcId == id)
            {
                uiList[i].DestroySelf();
            }
        }
    }

    /// <summary>
    /// 任务追踪
    /// </summary>
    /// <param name="curTask"></param>
    public void ParsePro(stTaskData curTask)
    {
        // 筛选等级，玩家无法进行
        if (RoleController.GetInstance.level < curTask.MinLevel)
        {
            // Below the minimum level, only this task id gets the longer tip naming the required
            // level; every other task gets the short one.
            if (curTask.TaskID != 1055)
            {
                GlobalBehaviour.GetInstance.PlayTts("等级不足，不可完成", "Your level do not meet the requirements ");
            }
            else
            {
                string str = "完成接下来的主线任务需要你的等级达到" + curTask.MinLevel.ToString() + "，你可以在日程界面查看今日可以完成的任务活动，或在龙藏古原寻找怪物击杀升级";
                string strEn = "Completing the next main task requires you to reach a level of " + curTask.MinLevel.ToString() + ". You can view the tasks and activities that can be completed today in the calendar interface, or search for monster to killing and upgrades in Longcang Ancient Plain.";
                GlobalBehaviour.GetInstance.PlayTts(str,strEn);
            }                       
            return;
        }

        RoleController role = RoleController.GetInstance;
        if (role == null || RoleInfo.hp <= 0)
        {
            GlobalBehaviour.GetInstance.PlayTts("你已死亡，不能追踪任务！", "You're dead, you can't track tasks! ");
            return;
        }

        role.StopCoroutine("UseSkillIEnumerator");

        // Recorded before the map-specific shortcuts, so it is set even when one of them returns
        // early or the task later proves untraceable.
        curTraceTask = curTask.TaskID;

        // 跳转到军营门口主线任务
        if (MAPID == 51 && curTask.TaskID == 11202)
        {
            // The map and task pairs from here on use fixed coordinates and return before ProText
            // is read. On map 61 only tasks 11111 and 11112 return, and other tasks there fall
            // through.
            role.AutoMove(new Vector3(60, 4, 60), null, 1);
            return;
        }

        // 跳转到渡杨门口主线任务
        if (MAPID == 52 && curTask.TaskID == 11204)
        {
            // Options only start auto-move when picked; the method returns right after the choice
            // is shown.
            MakeSelect sel = UIBase.CreateMakeSelect("你要去往哪个圣坛？", "Which altar do you want to move forward?");
            sel.AddOption("一号圣坛", "Altar 1", () =>
            {
                role.AutoMove(new Vector3(17, 0, 17), null, 1);
            });
            sel.AddOption("二号圣坛", "Altar 2", () =>
            {
                role.AutoMove(new Vector3(103, 0, 103), null, 1);
            });

            return;
        }

        // 跳转到万异谷门口主线任务，根据势力 和 坐骑 情况具体分析
        if (MAPID == 53 && curTask.TaskID == 11206)
        {
            // Camp and mount decide together: camp 11 on horse 91, or another camp not on horse
            // 92, goes to z 125, and the other two cases go to z 15. Only the two non-matching
            // mount cases pass OnDialogBtn as the arrival callback.
            if (RoleInfo.campID == 11)
            {
                if (role.horseId == 91)                 // 若朝任务方向点的时候骑了匹和同势力颜色一样的马
                {
                    role.AutoMove(new Vector3(60f, 0f, 125f), null, 1);
                }
                else
                {
                    role.AutoMove(new Vector3(60f, 0f, 15f), role.OnDialogBtn, 1);
                }
            }
            else
            {
                if (role.horseId == 92)
                {
                    role.AutoMove(new Vector3(60f, 0f, 15f), null, 1);
                }
                else
                {
                    role.AutoMove(new Vector3(60f, 0f, 125f), role.OnDialogBtn, 1);
                }
            }
            return;
        }

        // 跳转到正压境门口主阵
        if (MAPID == 57 && (curTask.TaskID >= 11007 && curTask.TaskID <= 11011 || curTask.TaskID == 11015 || curTask.TaskID == 11016))
        {
            MakeSelect sel = UIBase.CreateMakeSelect("你要去往哪个阵极？", "Which Array do you want to move forward?");
            sel.AddOption("阵中", "Spirit-Calling Array", () =>
            {
                role.AutoMove(new Vector3(218, 0, 25), null, 1);
            }); 
            sel.AddOption("阵西极", "Array Most West", () =>
            {
                role.AutoMove(new Vector3(5, 0, 25), null, 1);
            });
            sel.AddOption("阵北极", "Array Most North", () =>
            {
                role.AutoMove(new Vector3(218, 0, 235), null, 1);
            });
            sel.AddOption("阵东极", "Array Most East", () =>
            {
                role.AutoMove(new Vector3(429, 0, 25), null, 1);
            });

            return;
        }

        // 跳转到势力战门口主阵内 副官与聚首传送门 跳转随机
        if (MAPID == 61 )
        {
            if (curTask.TaskID == 11111)
            {
                // Random.Range with int arguments excludes the upper bound, so x and z are whole
                // numbers from 25 to 174.
                float x = UnityEngine.Random.Range(25, 175);
                float z = UnityEngine.Random.Range(25, 175);
                role.AutoMove(new Vector3(x, 0, z), null, 1);                
                return;
            }
            else if( curTask.TaskID == 11112)
            {
                float x = UnityEngine.Random.Range(225, 275);
                float z = UnityEngine.Random.Range(25, 175);
                role.AutoMove(new Vector3(x, 0, z), null, 1);
                return;
            }
        }

        //MOBA门口的副本
        if (MAPID == 69 && curTask.TaskID == 11207)
        {
            // The flag targets swap by camp: camp 11 attacks at z 98 and guards at z 23, and any
            // other camp does the reverse.
            if (RoleInfo.campID == 11)
            {
                MakeSelect sel = UIBase.CreateMakeSelect("你要去往哪里？", "Where do you want to move forward?");
                sel.AddOption("攻击对方旗帜", "Attack the opponent's flag", () =>
                {
                    role.AutoMove(new Vector3(60, 20, 98), role.OnDialogBtn, 1);
                });
                sel.AddOption("守卫我方旗帜", "Guard the our flag", () =>
                {
                    role.AutoMove(new Vector3(60, 20, 23), role.OnDialogBtn, 1);
                });
                return;
            }
            else
            {
                MakeSelect sel = UIBase.CreateMakeSelect("你要去往哪里？", "Where do you want to move forward?");
                sel.AddOption("攻击对方旗帜", "Attack the opponent's flag", () =>
                {
                    role.AutoMove(new Vector3(60, 20, 23), role.OnDialogBtn, 1);
                });
                sel.AddOption("守卫我方旗帜", "Guard the our flag", () =>
                {
                    role.AutoMove(new Vector3(60, 20, 98), role.OnDialogBtn, 1);
                });
                return;
            }
        }

        if (MAPID == 70 && curTask.TaskID == 11208)
        {
            GlobalBehaviour.GetInstance.LoadUI<MobaLayer>().SetOrder();

            return;
        }

        if (MAPID == 85 && curTask.TaskID == 11252)
        {
            MakeSelect sel = UIBase.CreateMakeSelect("你要去往哪里？", "Where do you want to move forward?");
            sel.AddOption("珍珠刷新区", "Pearl Refresh Zone", () =>
            {
                role.AutoMove(new Vector3(30, -30, 100), role.OnDialogBtn, 1);
            });
            sel.AddOption("我方复活区", "Resurrection area of my team", () =>
            {
                // The respawn target's z is 10 for camp 11 and 190 for any other camp.
                role.AutoMove(new Vector3(30, -30, RoleInfo.campID == 11 ? 10 : 190), null, 1);
            });
            return;
        }

        // Past the special cases, tracking is driven by ProText; with none, a tip plays, showing
        // the short task text while skating, and nothing moves.
        string ProText = curTask.ProText;
        if (string.IsNullOrEmpty(ProText))
        {
            if (IceSkating.Skating)
            {
                GlobalBehaviour.GetInstance.PlayTts(curTask.ShortText);
            }
            else
            {
                GlobalBehaviour.GetInstance.PlayTts("目标不可追踪", "The target can't be traced. ");
            }
            return;
        }

        //如果在副本中就提示不可追踪其他任务
        if (curTask.TaskID < 10000 && IsInCopy && curTask.TaskID != GetCopyID && !IsInMainCity)
        {
            // Tasks with ids under 10000 are blocked in a copy unless the id equals the copy's own
            // id or the role is in the main city.
            GlobalBehaviour.GetInstance.PlayTts("你在副本中，不可追踪该任务", "You cannot trace the task in the copy");
            return;
        }


        string[] strs;
        // ProText holds ';'-separated steps, each a '-'-separated record read in order. A step
        // either returns, breaks, or sets tarid and mapid for a later step to overwrite.
        if (ProText.Contains(';'))
        {
            strs = ProText.Split(';');
        }
        else
        {
            strs = new string[] { ProText };
        }

        // Defaults for steps that give no map: map 10 and no target; tarid still 0 after the loop
        // means there is nothing to track.
        ushort mapid = 10;
        uint tarid = 0;
        for (int i = 0; i < strs.Length; ++i)
        {
            string itema = strs[i];
            // Copying into a fixed seven-slot array makes missing trailing fields null instead of
            // out of range; e.g. "goto-5-9-0" leaves slots 4 to 6 null, which IsNullOrEmpty and
            // TryParse handle.
            string[] strdata = new string[7];
            string[] strs1 = itema.Split('-');
            Array.Copy(strs1, strdata, Math.Min(strs1.Length, strdata.Length));
            // kill-id-?-map, with slot 2 unread: a nearby monster with that id is attacked and the
            // method ends; otherwise the loop breaks and QuestMove walks toward that id.
            if (strdata[0] == "kill")
            {
                uint.TryParse(strdata[1], out tarid);
                if (!string.IsNullOrEmpty(strdata[3]))
                {
                    ushort.TryParse(strdata[3], out mapid);
                }
                if (role.GetNearMonster(tarid))
                {
                    role.UseSkill(0, true, tarid, true);
                    return;
                }
                else
                {
                    break;
                }
            }
            else if (strdata[0] == "goto")
            {
                // goto-x-z-y with optional quest, event and embranchment ids; z comes before y in
                // the text. With a quest id, arrival sends a visit whose embranchment id is
                // shifted left one bit, e.g. 3 becomes 6.
                int PosX;
                int.TryParse(strdata[1], out PosX);
                int PosZ;
                int.TryParse(strdata[2], out PosZ);
                int PosY;
                int.TryParse(strdata[3], out PosY);
             
                if (!string.IsNullOrEmpty(strdata[4]))
                {
                    RoleController.GetInstance.AutoMove(new Vector3(PosX, PosY, PosZ), () =>
                    {
                        ItemClientCmd.stMobileVisitNpcTradeClientCmd ts = new ItemClientCmd.stMobileVisitNpcTradeClientCmd();
                        ts.eventType = 18;//NpcEvent.NPC_QUEST_ON_HANDLE;
                        // TryParse writes the parsed value, or 0 on failure, straight into the
                        // command's fields.
                        uint.TryParse(strdata[4],out ts.questID);
                        uint.TryParse(strdata[5], out ts.eventID);
                        uint.TryParse(strdata[6], out ts.embrID);
                        ts.embrID <<= 1;
                        AddTalk(ts);
                    });
                }
                else
                {
                    RoleController.GetInstance.AutoMove(new Vector3(PosX, PosY, PosZ));
                }
                return;
            }
            else if (strdata[0] == "region")
            {
                // region-id-map: a missing map record ends the method silently. Otherwise the
                // map's regions are scanned for the first whose box (centre x,y,z, half-extents
                // xl,yl,zl) contains the role. Inside the target region itself nothing is traced,
                // and inside another one tarid becomes that region's gotoDic entry for its id plus
                // one.
                uint.TryParse(strdata[1], out tarid);
                if (!string.IsNullOrEmpty(strdata[2]))
                {
                    ushort.TryParse(strdata[2], out mapid);
                }

                MapElement mapE = CTableManagerSys.GetInstance.GetXml<MapElement>().FindRecord((byte)mapid);
                if (mapE == null)
                {
                    return;
                }

                List<RegionArea> regionList = mapE.regionList;
                RegionArea nowArea = regionList.Find((RegionArea x) => { return x.id == tarid; });

                Vector3 pos = role.transform.position;

                // If no region contains the role, the loop ends and tarid stays the region id from
                // the text.
                foreach (RegionArea r in regionList)
                {
                    // 根据点和判定范围来追
                    if (Mathf.Abs(pos.x - r.x) > r.xl)
                        continue;
                    if (Mathf.Abs(pos.z - r.z) > r.zl)
                        continue;
                    if (Mathf.Abs(pos.y - r.y) > r.yl)
                        continue;
                    if (r.id == nowArea.id)
                    {
                        GlobalBehaviour.GetInstance.PlayTts("目标不可追踪", "The target can't be traced. ");
                        return;
                    }
                    tarid = r.gotoDic[(byte)(r.id+1)];
                    break;
                }

            }
            else if (strdata[0] == "item")
            {
                // item-id-count-target-map: with at least count of the item, tarid becomes slot 3
                // and the loop ends. Otherwise ways to obtain it are offered and tracking stops.
                uint.TryParse(strdata[1], out tarid);
                if (!string.IsNullOrEmpty(strdata[4]))
                {
                    ushort.TryParse(strdata[4], out mapid);
                }
                if (GetItemNum(tarid, false) < uint.Parse(strdata[2]))
                {
                    if (tarid == 674)
                    {
                        GlobalBehaviour.GetInstance.PlayTts("道果不足，不可追踪", "DaoGuo is not enough,Not traceable");
                        role.StopAutomove();
                        return;
                    }
                    ObjectBase data = CTableManagerSys.GetObjectBase(tarid);
                    // trackNpc 0 gives only a tip. Types 176, 159 and 177 get a multi-choice
                    // dialog with a trade option first, then fishing spots for ids 6111-6114,
                    // 6121-6124 or 6131-6134, a make option for 901-970, or a collect option. Any
                    // other type gets a yes/no prompt to buy from the tracked NPC.
                    if (data.trackNpc != 0)
                    {
                        if (data.dwType == 176 || data.dwType == 159 || data.dwType == 177)
                        {
                            MakeSelect sel = UIBase.CreateMakeSelect("物品数量不足，请选择获取方式", "The quantity of goods is insufficient. Please choose a way to get them.");
                            sel.AddOption("多宝多金，前往交易行购买", "Go to purchase ", () => { QuestMove(616, mapid); });
                            if (tarid >= 6111 && tarid <= 6114)
                            {
                                sel.AddOption("囊中羞涩，前往西湖柳堤钓鱼", "Go to fishing near West Lake", () =>
                                {
									// Navigation content is space-separated x, z, y, so fields 0,
									// 2, 1 build the Vector3; e.g. "10 20 5" gives (10, 5, 20).
									string[] pos = CTableManagerSys.GetNavgation(101).content.Split(' ');
									role.AutoMove(new Vector3(float.Parse(pos[0]), float.Parse(pos[2]), float.Parse(pos[1])), () =>
									{
										GlobalBehaviour.GetInstance.PlayTts("请使用鱼饵进行钓鱼", "Please use bait for fishing ");
									});
								});
                            }
                            else if (tarid >= 6121 && tarid <= 6124)
                            {
                                sel.AddOption("囊中羞涩，前往泰汇河滩钓鱼", "Go to fishing near Taihui river beach", () =>
                                {
                                    string[] pos = CTableManagerSys.GetNavgation(1101).content.Split(' ');
                                    role.AutoMove(new Vector3(float.Parse(pos[0]), float.Parse(pos[2]), float.Parse(pos[1])), () =>
                                    {
                                        GlobalBehaviour.GetInstance.PlayTts("请使用鱼饵进行钓鱼", "Please use bait for fishing ");
                                    });
                                });
                            }
                            else if (tarid >= 6131 && tarid <= 6134)
                            {
                                sel.AddOption("囊中羞涩，前往长吴海滩钓鱼区", "Go to fishing near Changwu Seabeach", () =>
                                {
                                    string[] pos = CTableManagerSys.GetNavgation(1301).content.Split(' ');
                                    role.AutoMove(new Vector3(float.Parse(pos[0]), float.Parse(pos[2]), float.Parse(pos[1])), () =>
                                    {
                                        GlobalBehaviour.GetInstance.PlayTts("请使用鱼饵进行钓鱼", "Please use bait for fishing ");
                                    });
                                });
                                sel.AddOption("囊中羞涩，前往靖门海滩钓鱼", "Go to fishing near Jingmen Seabeach", () =>
                                {
                                    string[] pos = CTableManagerSys.GetNavgation(1302).content.Split(' ');
                                    role.AutoMove(new Vector3(float.Parse(pos[0]), float.Parse(pos[2]), float.Parse(pos[1])), () =>
                                    {
                                        GlobalBehaviour.GetInstance.PlayTts("请使用鱼饵进行钓鱼", "Please use bait for fishing ");
                                    });
                                });
                                sel.AddOption("囊中羞涩，前往岗宁海滩钓鱼", "Go to fishing near Gangning Seabeach", () =>
                                {
                                    string[] pos = CTableManagerSys.GetNavgation(1303).content.Split(' ');
                                    role.AutoMove(new Vector3(float.Parse(pos[0]), float.Parse(pos[2]), float.Parse(pos[1])), () =>
                                    {
                                        GlobalBehaviour.GetInstance.PlayTts("请使用鱼饵进行钓鱼", "Please use bait for fishing ");
                                    });
                                });
                                sel.AddOption("囊中羞涩，前往盐阳海滩钓鱼", "Go to fishing near Yanyang Seabeach", () =>
                                {
                                    string[] pos = CTableManagerSys.GetNavgation(1304).content.Split(' ');
                                    role.AutoMove(new Vector3(float.Parse(pos[0]), float.Parse(pos[2]), float.Parse(pos[1])), () =>
                                    {
                                        GlobalBehaviour.GetInstance.PlayTts("请使用鱼饵进行钓鱼", "Please use bait for fishing ");
                                    });
                                });
                            }
                            else if (tarid >= 901 && tarid <= 970)
                            {
                                // Picking this loads the skill window and sets the item as its
                                // makePropID; the role does not move.
                                sel.AddOption("心灵手巧，自行制作", "Make by self", () => GlobalBehaviour.GetInstance.LoadUI<SkillLayer>().makePropID = tarid);
                            }
                            else
                            {
                                sel.AddOption("囊中羞涩，前往采集", "Go to collect", () => QuestMove(data.trackNpc, mapid));
                            }


                        }
                        else
                        {
                            string npcName = CTableManagerSys.GetNpcBase(data.trackNpc).strName;
                            UIBase.CreateMakeSure(string.Format("{0}数量不足，是否前往{1}购买", data.strName, npcName), string.Format("The {0} are insufficient, do you want to go to {1} to buy them?", data.strName, npcName), () => QuestMove(data.trackNpc, mapid));
                        }

                    }
                    else
                    {
                        GlobalBehaviour.GetInstance.PlayTts(data.strName + "不足，不可追踪", data.strName + " is not enough,Not traceable");
                    }

                    // Each shortage path stops auto-move and returns here, so QuestMove is never
                    // reached.
                    role.StopAutomove();
                    return;
                }

                // Slot 3 names what to walk to once enough items are held; breaking here ignores
                // any later steps.
                uint.TryParse(strdata[3], out tarid);
                break;
            }
            else
            {
                // Any other first field is a target id with an optional map in slot 1, and a map
                // that parses to 0 means the current map. The loop continues, so a later step can
                // replace both values.
                uint.TryParse(strdata[0], out tarid);
                if (!string.IsNullOrEmpty(strdata[1]))
                {
                    ushort.TryParse(strdata[1], out mapid);
                    if (mapid == 0)
                        mapid = MAPID;
                }
            }
        }
        // tarid is 0 when no step set a nonzero target, e.g. ProText "abc" parses to 0.
        if (tarid == 0)
        {
            GlobalBehaviour.GetInstance.PlayTts("目标不可追踪", "The target can't be traced. ");
            return;
        }
        // Walks to the target on the chosen map, passing the task id along.
        QuestMove(tarid, mapid, curTask.TaskID);
    }
    #endregion
}
