/*
 * Shows an artifact catalogue. baseMenu gets one item per artifact slot 0 to 10 that has a table
 * entry, plus instruction and share items. Clicking an unlocked artifact loads the shared
 * three-item toolOption submenu through setShenQi and jumps into it. Below level 5 the submenu
 * offers light-opening (an upgrade paid with item 3709); from level 5 on it shows the skill, which
 * can be used for ids 4, 6, 7 and 10 and has an extra item for id 2. curID records which artifact
 * toolOption currently holds, so clicking that artifact again skips the rebuild and UpdateLayer
 * can reopen it after a refresh.
 */
using UnityEngine;
using UnityEngine.UI;

public class ArtifactLayer : UIBase
{
    /// <summary>
    /// 0 means no artifact is loaded into toolOption. UpdateLayer also sets it to 0 to force a
    /// reload.
    /// </summary>
    uint curID;
    Menu toolOption;

    protected override void Init()
    {
        AudioManager.GetInstance.PlayAudio("Sound/ui/Shenqi");
        // The submenu sits outside baseMenu and stays hidden. Its three items are created once and
        // reused for every artifact. Back from any of them returns to the baseMenu entry that was
        // current.
        toolOption = new Menu();
        HideMenu(toolOption);
        CreateMenu(null, null, toolOption);
        CreateMenu(null, null, toolOption);
        CreateMenu(null, null, toolOption);
        for (int i = 0; i < toolOption.menuList.Count; ++i)
        {
            toolOption.menuList[i].onback = () => {
                JumpMenu(baseMenu.menuList[baseMenu.curIndex]); 
            };
        }
        
        UpdateLayer();

        FocusCurMenu();
    }

    /// <summary>
    /// Rebuilds baseMenu from GlobalData.ArtifInfo. speak is passed to the JumpMenu call used when
    /// the open artifact's submenu is reopened.
    /// </summary>
    public void UpdateLayer(bool speak = true)
    {
        DelAllMenu(baseMenu);
        for (byte i = 0; i < 11; ++i)
        {
            var temp = GlobalData.GetInstance.ArtifInfo[i];
            var id = temp.id;
            // The level is raised to at least 1 for the lookup, so a locked artifact (level 0)
            // still finds its level-1 row and can show its name and legend.
            var shenqi = CTableManagerSys.GetShenQi(id, System.Math.Max(temp.lv, (byte)1));
            if (null != shenqi)
            {
                Menu menu = CreateMenu(null, null);
                menu.onfocus = delegate
                {
                    string tip = null;
                    string tipEn = null;
                    if (temp.lv == 0)
                    {
                        tip = "未获得";
                        tipEn = "locked";
                    }
                    else
                    {
                        tip = shenqi.makeStr + "，等级" + temp.lv;
                        tipEn = shenqi.makeStr + ", light " + temp.lv;
                    }

                    GlobalBehaviour.GetInstance.PlayTts(
                        string.Format("{0}，{1}，传闻：{2}", shenqi.strName, tip, shenqi.tip),
                        string.Format("{0},{1},legend:{2}", shenqi.strName, tipEn, shenqi.tip));
                };
                // Only unlocked artifacts open the submenu. Locked ones just speak the skill and
                // the level-5 note when clicked.
                if (temp.lv > 0)
                {
                    menu.onclick = delegate
                    {
                        // The submenu is rebuilt only when a different artifact is chosen.
                        // Otherwise the saved curIndex is kept. setShenQi returns true when the
                        // light-opening item is visible, so focus goes to index 0; otherwise it
                        // goes to the skill item at index 1.
                        if (curID != id)
                        {
                            curID = id;
                            if (setShenQi(shenqi, temp))
                            {
                                toolOption.curIndex = 0;
                            }
                            else
                            {
                                toolOption.curIndex = 1;
                            }
                        }
                        JumpMenu(toolOption.menuList[toolOption.curIndex], speak, false);
                        AudioManager.GetInstance.PlayAudio("Sound/Shenqi/" + curID);
                    };
                }
                else
                {
                    menu.onclick = delegate
                    {
                        GlobalBehaviour.GetInstance.PlayTts("效果：" + shenqi.skill + "，5级解锁", "Effect: " + shenqi.skill + ", unlock in light 5");
                    };
                }
                menu.onhold = delegate
                {
                    // The unlock tip is spoken only once the role level is 100 or more.
                    if (RoleController.GetInstance.level >= 100)
                        GlobalBehaviour.GetInstance.PlayTts("解锁提示：" + shenqi.unlock, "Unlock tips: " + shenqi.unlock);
                    else
                        GlobalBehaviour.GetInstance.PlayTts("天机不可泄露", "The secrets of heaven cannot be revealed");
                };
                // If this artifact's options were open before the rebuild, curID is set to 0 so
                // that onclick takes the rebuild branch. setShenQi then runs with the new entry,
                // and focus returns to the submenu.
                if(curID == id)
                {
                    curID = 0;
                    menu.onclick();
                }
            }
        }
        string tstr = "神器图鉴说明";
        CreateMenu(tstr, "Instruction for Artifact").onclick = delegate ()
        {
            GlobalBehaviour.GetInstance.PlayTts(
                "根据神器的传闻完成相应事件可解锁该神器图鉴，神器图鉴解锁后可增加相应属性，神器开光可提升神器等级、提升属性，神器5级后解锁神器技能",
                "According to legend about the artifact, completing the corresponding event can unlock the artifact. Unlocking the artifact can increase corresponding attributes. Upgrading the artifact can increase attributes. After the artifact reached level 5, the artifact skill can be used");
        };

        string tstr2 = "分享神器图鉴";
        CreateMenu(tstr2, "Share Artifact").onclick = delegate ()
        {
            PlatformAdaptManage.GetInstance.CopyLinkDataToClipboard(GlobalBehaviour.GetInstance.UseEnglish ? "[Artifact]" : "[神器图鉴]", ChatClientCmd.eChatLinkType.ARTIFACT);
        };
    }

    /// <summary>
    /// 返回是否可开光
    /// </summary>
    bool setShenQi(ShenQi shenqi, MapDataClientCmd.stArtiInfo info)
    {
        var m1 = toolOption.menuList[0];
        var m2 = toolOption.menuList[1];
        // Cleared first because only usable skills get a click handler below. Without this, a
        // handler from the previous artifact would stay on the item.
        m2.onclick = null;
        var m3 = toolOption.menuList[2];
        if (info.lv < 5)
        {
            ShowMenu(m1);
            SetMenuName(m1, shenqi.strName + "开光", shenqi.strName + ", click to open light");
            SetMenuName(m2, "效果：" + shenqi.skill + "，5级解锁", "Effect: " + shenqi.skill + ", unlock in light 5");
            HideMenu(m3);
            m1.onclick = delegate ()
            {
                upgrade(shenqi, info.lv);
            };
        }
        else
        {
            HideMenu(m1);
            // Only these four ids get a click-to-use action on the skill item.
            var pemm = info.id == 4 || info.id == 6 || info.id == 7 || info.id == 10;
            SetMenuName(m2, "效果：" + shenqi.skill + (pemm ? "，点击使用" : null), "Effect: " + shenqi.skill + (pemm ? ". Click to use" : null));
            if (pemm)
            {
                m2.onclick = delegate ()
                {
                    //使用间隔时间
                    if (info.useTime > CGameTime.Instance.GetTimestamp())
                    {
                        string str = CGameTime.Instance.GetSecStamp(info.useTime);
                        GlobalBehaviour.GetInstance.PlayTts("使用间隔" + str, "Using interval time " + str);
                        return;
                    }
                    // Ids 6 and 7 need a selected target. Id 6 then opens a chat input instead of
                    // sending a command. Id 4 is refused while the player is dead. Every other
                    // case sends op 1 with the artifact id.
                    if (info.id == 6 || info.id == 7)
                    {
                        if (RoleController.GetInstance.GetTarget(true) == null)
                        {
                            GlobalBehaviour.GetInstance.PlayTts("请先选中一个目标", "you have no selected target");
                            return;
                        }
                    }
                    if (info.id == 6)
                    {
                        RoleController.GetInstance.ShowChatInput(ChatClientCmd.enumChatType.CHAT_TYPE_NINE, null, 13);
                        return;
                    }
                    if (info.id == 4)
                    {
                        if (RoleController.GetInstance.IsDead)
                        {
                            GlobalBehaviour.GetInstance.PlayTts("你已死亡", "you are dead");
                            return;
                        }
                    }
                    ItemClientCmd.stArtiFuncCmd cmdSend = new ItemClientCmd.stArtiFuncCmd { op = 1, dwID = info.id };
                    NetClient.ClientSendCommand(cmdSend);
                };
            }

            if (info.id == 2)
            {
                ShowMenu(m3);
                m3.onfocus = delegate ()
                {
                    // Any set bit from bit 4 upward counts as enabled: flag 0x10 shifts to 1 and
                    // is spoken as enabled, while 0x0F shifts to 0 and is spoken as disabled.
                    bool falg = info.flag >> 4 > 0;
                    GlobalBehaviour.GetInstance.PlayTts(string.Format("技能{0}启用", falg ? "已" : "未"), string.Format("Skill is {0}", falg ? "enabled" : "disabled"));
                };
                m3.onclick = delegate ()
                {
                    // Sends op 2 for artifact 2. The enabled state is spoken from info, which was
                    // passed in when setShenQi ran.
                    ItemClientCmd.stArtiFuncCmd cmdSend = new ItemClientCmd.stArtiFuncCmd { op = 2, dwID = info.id };
                    NetClient.ClientSendCommand(cmdSend);
                };
            }
            else
            {
                HideMenu(m3);
            }
        }
        // m1 is visible only in the level-below-5 branch, so the result is true exactly when the
        // light-opening item is shown.
        return !m1.isHide;
    }

    void upgrade(ShenQi shenqi, byte lv)
    {
        // The cost is five times the current level: level 3 costs 15. This is reached only for
        // levels 1 to 4, so the cost is 5 to 20.
        int needNum = lv * 5;
        // ownNum is read when the dialog is built, and the confirm handler compares against that
        // value.
        uint ownNum = GlobalData.GetInstance.GetItemNum(3709, false);
        string toolName = CTableManagerSys.GetObjectBase(3709).strName;
        MakeSelect makeSelect = CreateMakeSelect(
            string.Format("开光{0}需要消耗{1}个{2}，你目前拥有{3}个，你确定要升级吗", shenqi.strName, needNum, toolName, ownNum),
            string.Format("Open light of {0} will consume {1} {2}. You currently have {3}. Are you sure you want to continue", shenqi.strName, needNum, toolName, ownNum));
        makeSelect.AddOption(
            CUtility.GetSureStr(), CUtility.GetSureStr(), delegate ()
            {
                if (needNum > ownNum)
                {
                    GlobalBehaviour.GetInstance.PlayTts(CUtility.LackNameStr(toolName));
                    return;
                }

                // The artifact id sent is the table row's dwID shifted right by 16 and cast to
                // byte; for example, 0x00040003 gives 4.
                ItemClientCmd.stArtiFuncCmd cmdSend = new ItemClientCmd.stArtiFuncCmd { op = 0, dwID = (byte)(shenqi.dwID >> 16) };
                NetClient.ClientSendCommand(cmdSend);
            });
    }
}
