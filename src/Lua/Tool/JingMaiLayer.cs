/*
 * Presents the player's eight meridians as a spoken menu tree backed by GlobalData.jingMaiSave.
 * When that data is absent, Init sends a type-81 request and shows a placeholder; otherwise it
 * builds the menus through OnGetJingmaiInfo. Each meridian builds, on its first click, a submenu
 * with a level hint and 32 door items, and clicking a door sends a type-82 command. The static
 * SetDoor and LevelUp change the saved meridian entries in place. Focus callbacks read jingMaiSave
 * each time they run, so they speak those updates without the menus being rebuilt.
 */
using UnityEngine;
using System;
using Menu = UIBase.Menu;
using dreamland;

public class JingMaiLayer : UIBase
{
    /// <summary>
    /// arrTipsCn and arrTipsEn hold MAX_LEVEL + 1 = 13 entries, so every level from 0 to 12 indexes
    /// a hint, and the last one reports the highest level.
    /// </summary>
    public const byte MAX_LEVEL = 12;

    protected override void Init()
    {
        if (GlobalData.GetInstance.jingMaiSave == null)
        {
            // 请求数据
            MapDataClientCmd.stSetTiliDataClientCmd cmd = new MapDataClientCmd.stSetTiliDataClientCmd();
            // OnGetJingmaiInfo starts with DelAllMenu(baseMenu), which clears this placeholder
            // when it builds the real menus.
            cmd.type = 81;
            NetClient.ClientSendCommand(cmd);
            CreateMenu("正在获取经脉信息", "Getting meridians information");
        }
        else
        {
            OnGetJingmaiInfo();
        }
    }

    /// <summary>
    /// These parallel arrays share the meridian index: meridian i raises attribute arrAttrCn[i] by
    /// GetAttrPlus(i, level), using arrPlus[i] as its base.
    /// </summary>
    public static string[] arrMaiStrCn = new string[] { "任脉", "督脉", "冲脉", "带脉", "阳跷脉", "阴跷脉", "阳维脉", "阴维脉" };
    public static string[] arrMaiStrEn = new string[] { "RenMai", "DuMai", "ChongMai", "DaiMai", "YangQiaoMai", "YinQiaoMai", "YangWeiMai", "YinWeiMai" };
    public static string[] arrAttrCn = new string[] { "攻击", "生命", "物理防御", "法术防御", "击破", "格挡", "精神", "意志" };
    public static string[] arrAttrEn = new string[] { "Attack", "HP", "Physical defence", "Magical defence", "Break", "Block", "Mind", "Will" };
    public static byte[] arrPlus = new byte[] { 6, 120, 3, 3, 2, 2, 2, 2 };
    private static string[] arrTipsCn = new string[]{"共5个生门，找到1个生门则冲击成功", "共3个生门，找到1个生门则冲击成功", "共1个生门，找到1个生门则冲击成功", 
    "共2个生门，找到2个生门则冲击成功", "共3个生门，找到3个生门则冲击成功", "共5个生门，连续找到2个生门则冲击成功", 
    "共4个生门，连续找到2个生门则冲击成功", "共3个生门，连续找到2个生门则冲击成功", "共2个生门，连续找到2个生门则冲击成功", 
    "共5个生门，连续找到3个生门则冲击成功", "共4个生门，连续找到3个生门则冲击成功", "共3个生门，连续找到3个生门则冲击成功", 
    "已达最高等级" };
    private static string[] arrTipsEn = new string[]{"There are 5 live door in total. If one live door is found, the upgrading will be successful", "There are 3 live door in total. If one live door is found, the upgrading will be successful", "There are 1 live door in total. If one live door is found, the upgrading will be successful", 
    "There are 2 live door in total. If two live door is found, the upgrading will be successful", "There are 3 live door in total. If three live door is found, the upgrading will be successful", "There are 5 live door in total. If two live door is found in a row, the upgrading will be successful", 
    "There are 4 live door in total. If two live door is found in a row, the upgrading will be successful", "There are 3 live door in total. If two live door is found in a row, the upgrading will be successful", "There are 2 live door in total. If two live door is found in a row, the upgrading will be successful", 
    "There are 5 live door in total. If three live door is found in a row, the upgrading will be successful", "There are 4 live door in total. If three live door is found in a row, the upgrading will be successful", "There are 3 live door in total. If three live door is found in a row, the upgrading will be successful", 
    "Reached the highest level" };

    public void OnGetJingmaiInfo()
    {
        DelAllMenu(baseMenu);

        AudioManager.GetInstance.PlayAudio("Sound/ui/Jingmai");
        for (int i = 0; i < arrMaiStrCn.Length; i++)
        {
            // Copies the loop variable so each closure keeps its own meridian index.
            int idx = i;
            Menu jingMai = CreateMenu();
            jingMai.onfocus = () =>
            {
                SpeakJingMaiFocus(idx);
            };

            jingMai.onclick = ()=>
            {
                // The submenu is built only on the first click; later clicks reuse it.
                if (jingMai.menuList == null)
                {
                    // 创建菜单
                    Menu level = CreateMenu(null, null, jingMai);
                    level.onfocus = () =>
                    {
                        // 等级描述
                        GlobalBehaviour.GetInstance.PlayTts(arrTipsCn[GlobalData.GetInstance.jingMaiSave.jing_mai[idx].level], arrTipsEn[GlobalData.GetInstance.jingMaiSave.jing_mai[idx].level]);
                    };

                    // Builds 4 * 8 = 32 door items. Each item's index is both the slot in
                    // jingMai.door and the door number sent to the server.
                    for (int j = 0; 4 * 8 > j; ++j)
                    {
                        int door = j;
                        Menu pos = CreateMenu(null, null, jingMai);
                        pos.onclick = () =>
                        {
                            OnClickDoor(idx, door);
                        };
                        pos.onfocus = () =>
                        {
                            OnFocusDoor(idx, door);
                        };
                    }
                }
                // Entry 0 of the submenu is always the level hint created first.
                JumpMenu(jingMai.menuList[0], true);
            };
        }

        ///////////////////冲击说明///////
        Menu totalDoorSize = CreateMenu();
        totalDoorSize.onfocus = () =>
        {
            // Reads the static counter when focus arrives, so it speaks the value last assigned.
            GlobalBehaviour.GetInstance.PlayTts("可冲击次数：" + validOpenDoorTimes.ToString(),
                                                "Opening door times : " + validOpenDoorTimes.ToString());
        };
        totalDoorSize.helpId = 30222;

        CreateMenu("分享经脉", "Share Meridians").onclick = () =>
        {
            PlatformAdaptManage.GetInstance.CopyLinkDataToClipboard(GlobalBehaviour.GetInstance.UseEnglish ? "[Meridians]" : "[经脉]",
                                                                    ChatClientCmd.eChatLinkType.JINGMAI, 0, true);
        };
        CreateMenu("玄冥丹获取途径：净禅院、仙石商店、灵石商店", "The ways to acquire Xuanming Dan: JingChanYuan, Diamonds shop, Ingots shop");
        FocusCurMenu();
    }

    void SpeakJingMaiFocus(int index)
    {
        // Without loaded data, or for an index beyond the received list, only the meridian's name
        // is spoken.
        if (GlobalData.GetInstance.jingMaiSave == null || GlobalData.GetInstance.jingMaiSave.jing_mai.Count <= index)
        {
            GlobalBehaviour.GetInstance.PlayTts(arrMaiStrCn[index], arrMaiStrEn[index]);
            return;
        }

        // For example, meridian 0 (base 6) at level 3 speaks attack +90, with +144 at the next
        // level.
        int lv = GlobalData.GetInstance.jingMaiSave.jing_mai[index].level;
        // 穴位名字，+几级，加属性，加多少， 下一级是否达到最高
        GlobalBehaviour.GetInstance.PlayTts(string.Format("{0}{1}级，{2}加{3}，{4}",
                                                                arrMaiStrCn[index],
                                                                lv,
                                                                arrAttrCn[index],
                                                                GetAttrPlus(index, lv),
                                                                lv >= MAX_LEVEL ? "已达最高等级" : "下一级加" + GetAttrPlus(index, lv + 1)),

                                            string.Format("{0}: level {1}, {2} + {3}, {4}",
                                                                arrMaiStrEn[index],
                                                                lv,
                                                                arrAttrEn[index],
                                                                GetAttrPlus(index, lv),
                                                                lv >= MAX_LEVEL ? "highest level" : "next level + " + GetAttrPlus(index, lv + 1)));
    }

    /// <summary>
    /// Equals plus × level × (level + 2). Level 0 gives 0; for HP (base 120), level 1 gives 360 and
    /// level 12 gives 20160.
    /// </summary>
    public static int GetAttrPlus(int index, int level)
    {
        byte plus = arrPlus[index];

        return level * level * plus + level * plus * 2;
    }

    void OnClickDoor(int idxJingMai, int idxDoor)
    {
        // When GlobalData.SetCancelSafe returns true, the click sends nothing.
        if (GlobalData.GetInstance.SetCancelSafe())
        {
            return;
        }
        // The asserts only log; the checks after them are what stop a missing entry or an
        // out-of-range index.
        Debug.Assert(null != GlobalData.GetInstance.jingMaiSave);
        if (null == GlobalData.GetInstance.jingMaiSave)
        {
            return;
        }

        Debug.Assert(GlobalData.GetInstance.jingMaiSave.jing_mai.Count > idxJingMai);
        if (GlobalData.GetInstance.jingMaiSave.jing_mai.Count <= idxJingMai)
        {
            return;
        }
        JingMai jingMai = GlobalData.GetInstance.jingMaiSave.jing_mai[idxJingMai];

        Debug.Assert(jingMai.door.Count > idxDoor);
        if (jingMai.door.Count <= idxDoor)
        {
            return;
        }

        MapDataClientCmd.stSetTiliDataClientCmd cmd = new MapDataClientCmd.stSetTiliDataClientCmd();
        cmd.type = 82;
        // Puts the meridian index in the low byte and the door index in the next byte. For
        // example, meridian 2 and door 5 give 2 | 1280 = 1282.
        cmd.dwTili = (uint)(idxJingMai | (idxDoor << 8));
        NetClient.ClientSendCommand(cmd);
    }

    void OnFocusDoor(int idxJingMai, int idxDoor)
    {
        if (GlobalData.GetInstance.jingMaiSave == null)
        {
            return;
        }

        if (GlobalData.GetInstance.jingMaiSave.jing_mai.Count <= idxJingMai)
        {
            return;
        }
        JingMai jingMai = GlobalData.GetInstance.jingMaiSave.jing_mai[idxJingMai];

        if (jingMai.door.Count <= idxDoor)
        {
            return;
        }

        Door obj = jingMai.door[idxDoor];
        string words = (idxDoor + 1).ToString();
        string wordsEn = (idxDoor + 1).ToString() + " ";
        // An opened door of type 1 is live and any other type is dead. An unopened door announces
        // that opening costs one item 6734, along with how many the player holds.
        if (0 < obj.opened)
        {
            if (1 == obj.type)
            {
                words += "生门";
                wordsEn += "live door";
            }
            else
            {
                words += "死门";
                wordsEn += "dead door";
            }
        }
        else
        {
            string item = CTableManagerSys.GetObjectBase(6734u).strName;
            uint num = GlobalData.GetInstance.GetItemNum(6734u);
            words = words + "空门，点击花费1个" + item + "开门，你拥有" + num + "个";
            wordsEn = wordsEn + "empty door, click to cost 1 " + item + " to open, you have " + num + " " + item + " now";
        }

        GlobalBehaviour.GetInstance.PlayTts(words, wordsEn);
    }

    //成功开门
    internal static void SetDoor(int idxJingMai, int idxDoor, int typeDoor)
    {
        Debug.Log(idxJingMai + ",idDoor" + "=" + idxDoor + ",type" + "Door=" + typeDoor);
        Debug.Assert(null != GlobalData.GetInstance.jingMaiSave);
        if (null == GlobalData.GetInstance.jingMaiSave)
        {
            return;
        }

        Debug.Assert(GlobalData.GetInstance.jingMaiSave.jing_mai.Count > idxJingMai);
        if (GlobalData.GetInstance.jingMaiSave.jing_mai.Count <= idxJingMai)
        {
            return;
        }
        JingMai jingMai = GlobalData.GetInstance.jingMaiSave.jing_mai[idxJingMai];

        Debug.Assert(jingMai.door.Count > idxDoor);
        if (jingMai.door.Count <= idxDoor)
        {
            return;
        }
        // Changes the shared Door in place, so the next focus on this door speaks the new state.
        Door door = jingMai.door[idxDoor];
        door.opened = 1;
        door.type = typeDoor;
        string words = "";
        string wordsEn = "";
        string playAudio = "";
        // Any typeDoor other than 1 counts as a dead door, matching OnFocusDoor.
        if (1 == typeDoor)
        {
            words += "生门";
            wordsEn += "Live door";
            playAudio = "shengmen";
        }
        else
        {
            words += "死门";
            wordsEn += "Dead door";
            playAudio = "simen";
        }
        AudioManager.GetInstance.PlayAudio("Sound/Tips/" + playAudio);
        GlobalBehaviour.GetInstance.PlayTts(words, wordsEn);
    }


    /// <summary>
    /// Static, so every instance shares it; the door-times menu item reads it when it gains focus.
    /// </summary>
    static internal uint validOpenDoorTimes = 0;

    // 刷新门和经脉等级
    internal static void LevelUp(int idxJingMai, int lv)
    {
        Debug.Log(idxJingMai + ",刷新门和经脉等级" + lv);
        Debug.Assert(null != GlobalData.GetInstance.jingMaiSave);
        if (null == GlobalData.GetInstance.jingMaiSave)
        {
            return;
        }

        Debug.Assert(GlobalData.GetInstance.jingMaiSave.jing_mai.Count > idxJingMai);
        if (GlobalData.GetInstance.jingMaiSave.jing_mai.Count <= idxJingMai)
        {
            return;
        }
        JingMai jingMai = GlobalData.GetInstance.jingMaiSave.jing_mai[idxJingMai];

        // The new level takes effect the next time the meridian or its level hint gains focus.
        jingMai.level = lv;
        foreach (Door door in jingMai.door)
        {
            // Resets every door to unopened for the new level. Door types stay as they were, but
            // OnFocusDoor ignores type while opened is 0.
            door.opened = 0;
        }
    }

}
