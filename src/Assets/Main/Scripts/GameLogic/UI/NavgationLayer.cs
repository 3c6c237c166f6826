/*
 * Builds a navigation menu tree and turns the player's picks into auto-move, teleport or server
 * commands. Init creates the branches in order: common places from navigation table 0, custom
 * slots, coordinate input, monsters grouped by level, collection points from table 2000, and a
 * home or return entry. Table-driven branches are built by recursive parsers that read each row's
 * content as either child ID ranges or an "x z height" coordinate. Custom slots are mirrored from
 * GlobalData.customNavDict. A hidden option menu acts on whichever slot was last clicked, and
 * edits go to the server as stMapWayListClientCmd.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

public class NavgationLayer : UIBase
{
    /// <summary>
    /// Parent of one child per saved custom slot plus an optional unlock entry. UpdateCustomNav
    /// empties and rebuilds it, so it must exist before that method first runs.
    /// </summary>
    private MenuButton customNavMenu;
    /// <summary>
    /// Hidden, parentless menu holding the three slot actions (navigate, record, rename). It is
    /// never focused directly; slot clicks jump to its first child.
    /// </summary>
    private Menu customNavOptionRootMenu;
    /// <summary>
    /// Key of the slot last clicked in customNavMenu. The option handlers read it as the
    /// customNavDict key, and the two edit handlers send it plus one as the command op.
    /// </summary>
    private byte curCustomNavIndex;

    /// <summary>
    /// The order matters: customNavMenu and customNavOptionRootMenu must both exist before
    /// UpdateCustomNav is called, because the slot clicks jump into the option menu.
    /// </summary>
    protected override void Init()
    {
        AudioManager.GetInstance.PlayAudio("Sound/ui/Navgation", AudioManager.AudioType.twonormal);
        var navMenu = CreateMenuButton("常用导航", "Common navigation");

        // Passing true makes the parse also fill regionNameList from the first-level child names,
        // which the focus handler below matches against.
        PhaseNavContent(navMenu, CTableManagerSys.GetNavgation(0), true);
        // Announces the branch name plus the player's region and safety state. The region comes
        // from the first entry in regionList whose name contains any collected region name. For a
        // name "A_B", the Chinese text gets "A" and the English text gets "B", the first and last
        // parts after splitting on '_'.
        navMenu.onfocus = () =>
        {
            string ttsStr = "常用导航";
            string engTtsStr = "Common navigation";
            var list = RoleController.GetInstance.regionList;
            for(int i = 0; i < list.Count; ++i)
            {
                if(regionNameList.Exists(x=> list[i].name.Contains(x)))
                {
                    var arr = list[i].name.Split('_');
                    ttsStr += "，当前区域" + arr[0];
                    engTtsStr += ", Current " + arr[arr.Length - 1];
                    break;
                }
            }
            if (!GlobalData.GetInstance.IsSafety)
            {
                ttsStr += "，当前为非安全区";
                engTtsStr += ", Non security zone";
            }
            GlobalBehaviour.GetInstance.PlayTts(ttsStr, engTtsStr);
        };

        customNavMenu = CreateMenuButton("自定义导航", "Custom navigation");
        customNavMenu.helpId = 30003;
        var customInputMenu = CreateMenuButton("输入导航坐标", "Input navigation coordinates");
        customInputMenu.helpId = 30004;
        customInputMenu.onclick = OnInputNav;

        var monsterMenu = CreateMenuButton("怪物导航", "Monster Navigation");
        PhaseNavMonsterContent(monsterMenu);

        // Table row 2000 is the root of the collection tree. Its content is expanded lazily by
        // ParseCollectionContent.
        var collectionNav = CTableManagerSys.GetNavgation(2000);
        Menu subMenu = CreateMenuButton("采集资源导航", "Collection navigation");
        ParseCollectionContent(subMenu, collectionNav.content);

        // The option root is created with no parent and then hidden, so it stays out of normal
        // menu traversal and is reached only through JumpMenu.
        customNavOptionRootMenu = CreateMenu(null, null, null);
        HideMenu(customNavOptionRootMenu);

        // Every option's back handler returns to the custom slot still selected in customNavMenu,
        // not to the hidden root.
        CreateMenuButton("导航至此坐标", "Navigate to this coordinate", customNavOptionRootMenu, StartCustomNav).onback = OnCustomNavOptionBack;
        CreateMenuButton("记录当前位置至此导航位", "Record the current location to this navigation", customNavOptionRootMenu, RecordPositonToCustomNav).onback = OnCustomNavOptionBack;
        CreateMenuButton("重命名此导航位", "Rename this navigation", customNavOptionRootMenu, RenameCustomNav).onback = OnCustomNavOptionBack;


        UpdateCustomNav();

        subMenu = CreateMenu("我的家园", "My homeland");
        // A nameless entry whose spoken label is decided at focus time. Inside the main city it
        // speaks "back to courier station", elsewhere "back to DreamLand".
        var menu = CreateMenu(null, null);
        menu.onfocus = () =>
        {
            if (GlobalData.GetInstance.IsInMainCity)
                GlobalBehaviour.GetInstance.PlayTts("返回驿站", "Back to Courier station");
            else
                GlobalBehaviour.GetInstance.PlayTts("返回迷梦大陆", "Back to DreamLand");
        };
        menu.onclick = () =>
        {
            // Checks run in order, and the first one that fails ends the click with a spoken
            // reason. The order is: combat, then map 97 or server 20 below level 150, then an
            // active state 380, which asks for confirmation before sending the quit command.
            if (RoleController.GetInstance.IsInFight)
            {
                GlobalBehaviour.GetInstance.PlayTts("战斗中不可传送", "Not usable in combat");
                return;
            }
            if (GlobalData.GetInstance.GetMapID == 97 || (GlobalBehaviour.GetInstance.serverId == 20 && RoleController.GetInstance.level < 150))
            {
                GlobalBehaviour.GetInstance.PlayTts("当前场景不可返回", "Can't operate in current scene");
                return;
            }
            if (RoleController.GetInstance.GetStateB(380) != null)
            {
                CreateMakeSelect("你正在采集，确定要传送吗？", "You are collecting, are you sure you want to transfer yourself?")
                    .AddOption("确定", "Yes, Go ahead", () =>
                    {
                        GlobalData.GetInstance.SendQuitCopyCmd();
                    });
                return;
            }
            GlobalData.GetInstance.SendQuitCopyCmd();
        };
        // The home entry checks level 40, SetCancelSafe (a true result ends the click), main city,
        // combat, and the safe zone. A non-safe zone is still allowed when ArtifInfo[10] is at
        // level 5.
        subMenu.onclick = () =>
        {
            var dataInst = GlobalData.GetInstance;
            if (RoleController.GetInstance != null)
                if (RoleController.GetInstance.level < 40)
                {
                    GlobalBehaviour.GetInstance.PlayTts("40级以后开放", "Open after level 40");
                    return;
                }
            if (dataInst.SetCancelSafe())
                return;
            if (!dataInst.IsInMainCity)
            {//非主城不能使用此功能
                GlobalBehaviour.GetInstance.PlayTts("请返回迷梦大陆后再进入家园", "Please Back to DreamLand first");
                return;
            }
            if (RoleController.GetInstance.IsInFight)
            {
                GlobalBehaviour.GetInstance.PlayTts("战斗状态不可进入家园", "You are not allowed to enter home in combat");
                return;
            }
            if (!dataInst.IsSafety && dataInst.ArtifInfo[10].lv != 5)
            {
                GlobalBehaviour.GetInstance.PlayTts("非安全区不可进入家园", "Non safe areas are not allowed to enter homes.");
                return;
            }
            // With the home already open, op 4 is sent with the player's own user ID. While state
            // 380 is active, the player must confirm first.
            if (dataInst.HomeOpen)
            {
                if (RoleController.GetInstance.GetStateB(380) != null)
                {
                    CreateMakeSelect("你正在采集，确定要传送吗？", "You are collecting, are you sure you want to transfer yourself?")
                        .AddOption("确定", "Yes, Go ahead", () =>
                        {
                            NetClient.ClientSendCommand(new RelationClientCmd.stHomeBuildClinetCmd() { op = 4, userID = dataInst.RoleInfo.dwUserID });
                        });
                    return;
                }
                NetClient.ClientSendCommand(new RelationClientCmd.stHomeBuildClinetCmd() { op = 4, userID = dataInst.RoleInfo.dwUserID });
            }
            else
            {
                // With the home not open, the player picks a currency. Each option checks the
                // balance on the client and then sends op 1 with the price as build.value, 20000
                // for LingShi or 200 for XianShi.
                var select = CreateMakeSelect("你的家园未开启，请选择开启方式", "Your home is not open, please choose the way to open it");
                select.AddOption("消耗20000灵石开启", "Cost 20000 ingot to open", () =>
                {
                    if (GlobalData.GetInstance.LingShi < 20000)
                    {
                        GlobalBehaviour.GetInstance.PlayTts(CUtility.LackMoneyStr(DefineClientCmd.eMoneyType.eMoneyType_lingShi));
                        return;
                    }

                    NetClient.ClientSendCommand(new RelationClientCmd.stHomeBuildClinetCmd() { userID = dataInst.RoleInfo.dwUserID, op = 1, build = { value = 20000 } });
                });
                select.AddOption("消耗200仙石开启", "Cost 200 diamonds to open", () =>
                {
                    if (GlobalData.GetInstance.XianShi < 200)
                    {
                        GlobalBehaviour.GetInstance.PlayTts(CUtility.LackMoneyStr(DefineClientCmd.eMoneyType.eMoneyType_xianShi));
                        return;
                    }

                    NetClient.ClientSendCommand(new RelationClientCmd.stHomeBuildClinetCmd() { userID = dataInst.RoleInfo.dwUserID, op = 1, build = { value = 200 } });
                });
            }
        };

        FocusCurMenu();
    }

    /// <summary>
    /// Filled only by the top-level PhaseNavContent call with getRegion true, and read by the
    /// common-navigation focus handler. Items are never removed, so entries from repeated parses
    /// would pile up.
    /// </summary>
    private List<string> regionNameList = new List<string>();

    /// <summary>
    /// Recursively turns a navigation table row into a menu. Content containing ':' lists child ID
    /// ranges; any other content is treated as a walk target.
    /// </summary>
    void PhaseNavContent(Menu menu, NavgationTable nav, bool getRegion = false)
    {
        menu.helpId = 30002;
        // Rows 2 to 10, except 5, can be owned territory. When lingDiDict has the row and union_id
        // is positive, the union name is appended to the label in the active language.
        if (nav.id >= 2 && nav.id <= 10 && nav.id != 5 && GlobalData.GetInstance.lingDiDict.ContainsKey((byte)nav.id))
        {
            var lingDiData = GlobalData.GetInstance.lingDiDict[(byte)nav.id];
            if (lingDiData.union_id > 0)
            {
                if (GlobalBehaviour.GetInstance.UseEnglish)
                    menu.name = nav.name + ", belong to " + lingDiData.union_name;
                else
                    menu.name = nav.name + "，归属于" + lingDiData.union_name;
            }
        }
        if (nav.content.Contains(":"))
        {
            // Children are added only while menuList is null, so a menu that already has children
            // is not filled again.
            if (menu.menuList == null)
            {
                // The entries are separated by ';' and each reads "first:last" or
                // "first:last:player:text". For example, "3:6" adds rows 3, 4, 5 and 6 as
                // children, each parsed recursively. A four-part entry also installs a hold
                // handler that speaks the player's inscription, but only the first such entry,
                // because the check requires onhold to still be null.
                string[] setEntrys = nav.content.Split(';');
                for (int i = 0; i < setEntrys.Length; i++)
                {
                    string[] sub = setEntrys[i].Split(':');
                    if (menu.onhold == null && sub.Length == 4)
                    {
                        menu.helpId = 0;
                        menu.onhold = () =>
                        {
                            GlobalBehaviour.GetInstance.PlayTts(string.Format("玩家{0}题词：{1}", sub[2], sub[3]), string.Format("Player {0} inscription：{1}", sub[2], sub[3]));
                        };
                    }
                    for (int j = int.Parse(sub[0]); j <= int.Parse(sub[1]); j++)
                    {
                        var subnav = CTableManagerSys.GetNavgation((ushort)j);
                        if (getRegion)
                        {
                            // The region name is the part of the child's label before the first
                            // ASCII or full-width comma.
                            var names = subnav.name.Split(new char[] { ',', '，' });
                            regionNameList.Add(names[0]);
                        }
                        var subMenu = CreateMenu(subnav.name, subnav.name, menu);
                        // getRegion is not passed down, so region names come only from the direct
                        // children of the top-level call.
                        PhaseNavContent(subMenu, subnav);
                    }
                }
            }
        }
        else
        {
            menu.onclick = () =>
            {
                if (!GlobalData.GetInstance.IsInMainCity)
                {//非主城不能使用此功能
                    GlobalBehaviour.GetInstance.PlayMsgTts("当前地图无法使用此功能", "This function is not available at current map.");
                    return;
                }
                // Content of "a b c" walks to Vector3(a, c, b): the second number is the ground z
                // and the third is the height y. For example, "1200 800 5" targets (1200, 5, 800).
                // Content without exactly three space-separated parts is ignored silently.
                string[] sds = nav.content.Split(' ');
                if (sds.Length == 3)
                {
                    RoleController.GetInstance.StopAutomove(false);
                    // Stopping the current auto-move first means the new target replaces it.
                    // Arrival runs OnDialogBtn.
                    RoleController.GetInstance.AutoMove(new Vector3(int.Parse(sds[0]), int.Parse(sds[2]), int.Parse(sds[1])), RoleController.GetInstance.OnDialogBtn);
                }
            };
        }
    }

    /// <summary>
    /// Rebuilds the custom-slot branch from customNavDict. It is public so it can be called again
    /// whenever the dictionary changes.
    /// </summary>
    public void UpdateCustomNav()
    {
        DelAllMenu(customNavMenu);
        // Slot keys index these 20-entry label arrays, so a key must be 0 to 19. Key 0 shows as
        // slot one.
        var nums = new string[] { "一", "二", "三", "四", "五", "六", "七", "八", "九", "十", "十一", "十二", "十三", "十四", "十五", "十六", "十七", "十八", "十九", "二十" };
        var nums_eng = new string[] { "One", "Two", "Three", "Four", "Five", "Six", "Seven", "Eight", "Nine", "Ten", "Eleven", "Twelve", "Thirteen", "Fourteen", "Fifteen", "Sixteen", "Seventeen", "Eighteen", "Nineteen", "Twenty" };
        var navDict = GlobalData.GetInstance.customNavDict;
        foreach (var nav in navDict)
        {
            // Coordinates are shown truncated to int in the order x, z, height, which matches the
            // order the input dialog asks for.
            var subMenu = CreateMenu(string.Format("{0}，{1}，坐标{2}， {3}， {4}，点击操作", nums[nav.Key], nav.Value.mapName, (int)nav.Value.x, (int)nav.Value.z, (int)nav.Value.y),
                string.Format("{0}, {1}, coordinate {2}, {3}, {4}, click to operate", nums_eng[nav.Key], nav.Value.mapName, (int)nav.Value.x, (int)nav.Value.z, (int)nav.Value.y), customNavMenu);
            // The foreach variable is captured per iteration, so each slot's click stores its own
            // key before opening the option menu.
            subMenu.onclick = () =>
            {
                curCustomNavIndex = nav.Key;
                JumpMenu(customNavOptionRootMenu.menuList[0]);
            };
        }
        // An unlock entry is offered only while fewer than 20 slots exist.
        if (navDict.Count < nums.Length) // 添加扩展按钮
        {
            // The price grows by 20 per existing slot above nine. For example, with 10 slots it is
            // (10 - 9) * 20 + 50 = 70 XianShi to unlock slot 11. The price is fixed when the menu
            // is built, so it changes only on the next rebuild.
            var cost = (navDict.Count - 9) * 20 + 50;
            var subMenu = CreateMenu("解锁第" + (navDict.Count + 1) + "个自定义导航位", "Unlock the " + (navDict.Count + 1) + "th custom navigation position", customNavMenu);
            subMenu.onclick = () =>
            {
                CreateMakeSelect(string.Format("解锁第{0}个自定义导航位需要{1}仙石，你确定要继续吗？", navDict.Count + 1, cost),
                    string.Format("Unlock the {0}th custom navigation position requires {1} Diamonds. Are you sure to continue?", navDict.Count + 1, cost))
                    .AddOption("确定", "Yes", () =>
                    {
                        // The checks run when the player confirms, not when the menu is built:
                        // SetCancelSafe (true ends it), then the XianShi balance against the price
                        // captured above.
                        if (GlobalData.GetInstance.SetCancelSafe())
                            return;
                        if (GlobalData.GetInstance.XianShi < cost)
                        {
                            GlobalBehaviour.GetInstance.PlayTts(CUtility.LackMoneyStr(DefineClientCmd.eMoneyType.eMoneyType_xianShi));
                            return;
                        }
                        // Op 255 with a single empty stMapWayInfo is the unlock request. The slot
                        // count is not changed here, so the menu changes only when UpdateCustomNav
                        // runs again.
                        MapDataClientCmd.stMapWayListClientCmd cmd = new MapDataClientCmd.stMapWayListClientCmd();
                        cmd.op = 255;
                        cmd.info = new MapDataClientCmd.stMapWayInfo[] { new MapDataClientCmd.stMapWayInfo() };
                        cmd.num = 1;
                        NetClient.ClientSendCommand(cmd);
                    });
            };
        }
    }

    /// <summary>
    /// Uses curIndex of customNavMenu, so focus returns to the slot the option menu was opened
    /// from.
    /// </summary>
    void OnCustomNavOptionBack()
    {
        JumpMenu(customNavMenu.menuList[customNavMenu.curIndex]);
    }

    /// <summary>
    /// Returns false while in a maze, while ice skating, on the TongXinLu map, or while the
    /// MobaSelectHeroLayer UI layer is present. It is shared by the custom-slot walk and the
    /// coordinate-input walk.
    /// </summary>
    internal static bool CanNaviate()
    {
        if (Maze.IsInMaze() || IceSkating.Skating || TongXinLu.IsInMapTongXinLu() || GlobalBehaviour.GetInstance.GetUILayer<MobaSelectHeroLayer>())
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Walks to the selected slot. The slot must still be in customNavDict, its stored map ID must
    /// equal the current map ID cast to byte, and map 59 or a CanNaviate failure blocks the walk.
    /// </summary>
    void StartCustomNav()
    {
        if (!GlobalData.GetInstance.customNavDict.TryGetValue(curCustomNavIndex, out var nav))
        {
            GlobalBehaviour.GetInstance.PlayMsgTts("导航位不存在", "Navigation does not exist");
            return;
        }
        if ((byte)GlobalData.GetInstance.GetMapID != nav.mapID)
        {
            GlobalBehaviour.GetInstance.PlayMsgTts("当前地图无法导航至此坐标", "Cannot navigate to this coordinate at current map");
            return;
        }
        if (!CanNaviate() || GlobalData.GetInstance.GetMapID == 59)
        {
            GlobalBehaviour.GetInstance.PlayTts("当前场景不能使用此功能", "This function cannot be used in the current scene");
            return;
        }
        RoleController.GetInstance.StopAutomove(false);
        // Slot coordinates are stored as x, y (height), z and used directly, with no arrival
        // callback, unlike table targets.
        RoleController.GetInstance.AutoMove(new Vector3(nav.x, nav.y, nav.z), null);
    }

    /// <summary>
    /// Asks for a name, then confirms and overwrites the selected slot with the current map and
    /// position.
    /// </summary>
    void RecordPositonToCustomNav()
    {
        GlobalBehaviour.GetInstance.ShowInput(
            new string[] { "请输入此导航位名称", "取消记录", "Enter this navigation bar name.", "Input canceled" },
            (string text) =>
            {
                // The position is read when the name is submitted, not when the menu opened, so
                // the confirmation shows where the player stands at that moment.
                Vector3 pos = RoleController.GetInstance.transform.position;
                CreateMakeSure(string.Format("你确定要将{0}号导航位记录为{1}({2}，{3}，{4})吗", curCustomNavIndex + 1, text, (int)pos.x, (int)pos.z, (int)pos.y),
                    string.Format("Are you sure to record the navigation bar {0} as {1} ({2}, {3}, {4})", curCustomNavIndex + 1, text, (int)pos.x, (int)pos.z, (int)pos.y),
                    () =>
                    {
                        MapDataClientCmd.stMapWayListClientCmd cmd = new MapDataClientCmd.stMapWayListClientCmd();
                        // Op is the slot key plus one, so key 0 is written as op 1. This keeps
                        // these edit ops apart from the unlock op 255 for keys below 20.
                        cmd.op = (byte)(curCustomNavIndex + 1);
                        cmd.num = 1;
                        MapDataClientCmd.stMapWayInfo info = new MapDataClientCmd.stMapWayInfo();
                        info.mapID = (byte)GlobalData.GetInstance.GetMapID;
                        info.mapName = text;
                        info.x = pos.x;
                        info.y = pos.y;
                        info.z = pos.z;
                        cmd.info = new MapDataClientCmd.stMapWayInfo[] { info };
                        NetClient.ClientSendCommand(cmd);
                    }
                    );
            },
            30, RoleController.GetInstance.curRegion);
    }

    /// <summary>
    /// Renames the selected slot. The slot is looked up once before the dialog opens, and its map
    /// ID and coordinates are copied unchanged into the command, so only mapName changes.
    /// </summary>
    void RenameCustomNav()
    {
        if (!GlobalData.GetInstance.customNavDict.TryGetValue(curCustomNavIndex, out var curCustomNav))
        {
            GlobalBehaviour.GetInstance.PlayMsgTts("导航位不存在", "Navigation does not exist");
            return;
        }
        GlobalBehaviour.GetInstance.ShowInput(
            new string[] { "请输入此导航位名称", "取消记录", "Enter this navigation bit name." , "Input canceled"},
            (string text) =>
            {
                MapDataClientCmd.stMapWayListClientCmd cmd = new MapDataClientCmd.stMapWayListClientCmd();
                cmd.op = (byte)(curCustomNavIndex + 1);
                cmd.num = 1;
                cmd.info = new MapDataClientCmd.stMapWayInfo[1];
                MapDataClientCmd.stMapWayInfo info = new MapDataClientCmd.stMapWayInfo();
                info.mapID = curCustomNav.mapID;
                info.mapName = text;
                info.x = curCustomNav.x;
                info.y = curCustomNav.y;
                info.z = curCustomNav.z;
                cmd.info = new MapDataClientCmd.stMapWayInfo[] { info };
                NetClient.ClientSendCommand(cmd);
            }, 30);
    }

    /// <summary>
    /// Walks to typed coordinates. Map 59 is refused before the dialog opens, and ForceInputNum is
    /// set first so the dialog takes numeric input.
    /// </summary>
    void OnInputNav()
    {
        if (GlobalData.GetInstance.GetMapID == 59)
        {
            GlobalBehaviour.GetInstance.PlayTts("当前场景不能使用此功能", "This function cannot be used in the current scene");
            return;
        }

        // The height starts at 100, outside the allowed range. Input that does not split into
        // exactly three parts therefore keeps y at 100 and is rejected.
        int x = 0, z = 0, y = 100;
        GlobalBehaviour.GetInstance.ForceInputNum = true;
        GlobalBehaviour.GetInstance.ShowInput(new string[] { "请以横、纵、高度的顺序输入坐标，中间以空格分隔", "取消输入", "Enter the coordinates in the abscissa, ordinate and high order, with spaces separated in the middle.", "Input canceled" }, (string text) =>
        {
            string[] strArr = text.Split(' ');
            if (strArr.Length == 3)
            {
                // A part that fails to parse sets its value to 0. That rejects x and z, whose
                // lower bound is 1.
                int.TryParse(strArr[0], out x);
                int.TryParse(strArr[1], out z);
                int.TryParse(strArr[2], out y);
            }
            // Accepted ranges are x 1 to 4000, z 1 to 3000 and height -60 to 60. For example,
            // "1500 900 10" walks to (1500, 10, 900). CanNaviate is checked only after the range
            // check.
            if (x <= 0 || x > 4000 || z <= 0 || z > 3000 || y < -60 || y > 60)
            {
                GlobalBehaviour.GetInstance.PlayTts("输入坐标不合法，输入取消", "Input abscissa is not valid. Input canceled.");
                return;
            }

            if(!CanNaviate())
            {
                GlobalBehaviour.GetInstance.PlayTts("无法导航", "No navigation");
                return;
            }

            RoleController.GetInstance.StopAutomove(false);
            RoleController.GetInstance.AutoMove(new Vector3(x, y, z), null);
        }, 13);
    }

    /// <summary>
    /// Groups the monster navigation rows into level buckets under menu, and shows only the buckets
    /// and monsters at or below the player's level.
    /// </summary>
    private void PhaseNavMonsterContent(Menu menu)
    {
        ushort roleLv = RoleController.GetInstance.level;
        // The list is created up front so the click at the end can index it. Bucket 0 is always
        // created, so at least one child exists.
        menu.menuList = new List<Menu>();
        var fatherMenuIdx = new Dictionary<int, Menu>();

        // Buckets are created from the highest down. The first child is therefore the highest
        // bucket the player's level unlocks, and that is where the branch click jumps.
        if (roleLv >= 131)
        {
            fatherMenuIdx.Add(13, CreateMenu("131级及以上，概率掉落：七星益气丸、130级凡品装备、130级黄品装备、仙币、灵石、一级魂石包·绑定、炙乌石、破元宝盒·凡、130级玄级装备箱",
                "Level 131 or above, Probabilistically Drop: Q7 Yiqi Wan, L130 Q1 Equipments, Lv130 Q2 Equipments, Gold, Ingot, L1 bound soul stone pack, Zhiwu Stone, Secret book, L130 Q3 equip box",
                menu));
        }
        if (roleLv >= 120)
        {
            fatherMenuIdx.Add(12, CreateMenu("120-130级，概率掉落：七星益气丸、120级凡品装备、120级黄品装备、仙币、灵石、一级魂石包·绑定、炙乌石、破元宝盒·凡、120级玄级装备箱",
                "Level 120-130, Probabilistically Drop: Q7 Yiqi Wan, L120 Q1 Equipments, Lv120 Q2 Equipments, Gold, Ingot, L1 bound soul stone pack, Zhiwu Stone, Secret book, L120 Q3 equip box",
                menu));
        }
        if (roleLv >= 110)
        {
            fatherMenuIdx.Add(11, CreateMenu("110-119级，概率掉落：七星益气丸、110级凡品装备、110级黄品装备、仙币、灵石、一级魂石包·绑定、炙乌石、破元宝盒·凡、110级玄级装备箱",
                "Level 110-119, Probabilistically Drop: Q7 Yiqi Wan, L110 Q1 Equipments, Lv110 Q2 Equipments, Gold, Ingot, L1 bound soul stone pack, Zhiwu Stone, Secret book, L110 Q3 equip box",
                menu));
        }
        if (roleLv >= 100)
        {
            fatherMenuIdx.Add(10, CreateMenu("100-109级，概率掉落：六合益气丸、100级凡品装备、100级黄品装备、仙币、灵石、一级魂石包·绑定、炙乌石、破元宝盒·凡、100级玄级装备箱",
                "Level 100-109, Probabilistically Drop: Q6 Yiqi Wan, L100 Q1 Equipments, Lv100 Q2 Equipments, Gold, Ingot, L1 bound soul stone pack, Zhiwu Stone, Secret book, L100 Q3 equip box",
                menu));
        }
        if (roleLv >= 90)
        {
            fatherMenuIdx.Add(9, CreateMenu("90-99级，概率掉落：五行益气丸、90级凡品装备、90级黄品装备、仙币、灵石、一级魂石包·绑定、炙乌石、破元宝盒·凡、90级玄级装备箱",
                "Level 90-99, Probabilistically Drop: Q5 Yiqi Wan, L90 Q1 Equipments, Lv90 Q2 Equipments, Gold, Ingot, L1 bound soul stone pack, Zhiwu Stone, Secret book, L90 Q3 equip box",
                menu));
        }
        if (roleLv >= 80)
        {
            fatherMenuIdx.Add(8, CreateMenu("80-89级，概率掉落：四象益气丸、80级凡品装备、80级黄品装备、仙币、灵石、一级魂石包·绑定、炙乌石、破元宝盒·凡、80级玄级装备箱",
                "Level 80-89, Probabilistically Drop: Q4 Yiqi Wan, L80 Q1 Equipments, Lv80 Q2 Equipments, Gold, Ingot, L1 bound soul stone pack, Zhiwu Stone, Secret book, L80 Q3 equip box",
                menu));
        }
        if (roleLv >= 70)
        {
            fatherMenuIdx.Add(7, CreateMenu("70-79级，概率掉落：四象益气丸、70级凡品装备、70级黄品装备、仙币、灵石、一级魂石包·绑定、炙乌石、破元宝盒·凡、70级玄级装备箱",
                "Level 70-79, Probabilistically Drop: Q4 Yiqi Wan, L70 Q1 Equipments, Lv70 Q2 Equipments, Gold, Ingot, L1 bound soul stone pack, Zhiwu Stone, Secret book, L70 Q3 equip box",
                menu));
        }
        if (roleLv >= 60)
        {
            fatherMenuIdx.Add(6, CreateMenu("60-69级，概率掉落：三才益气丸、60级凡品装备、60级黄品装备、仙币、灵石、一级魂石包·绑定、炙乌石、破元宝盒·凡、60级玄级装备箱",
                "Level 60-69, Probabilistically Drop: Q3 Yiqi Wan, L60 Q1 Equipments, Lv60 Q2 Equipments, Gold, Ingot, L1 bound soul stone pack, Zhiwu Stone, Secret book, L60 Q3 equip box",
                menu));
        }
        if (roleLv >= 50)
        {
            fatherMenuIdx.Add(5, CreateMenu("50-59级，概率掉落：三才益气丸、50级凡品装备、50级黄品装备、仙币、灵石、一级魂石包·绑定、炙乌石、破元宝盒·凡、50级玄级装备箱",
                "Level 50-59, Probabilistically Drop: Q3 Yiqi Wan, L50 Q1 Equipments, Lv50 Q2 Equipments, Gold, Ingot, L1 bound soul stone pack, Zhiwu Stone, Secret book, L50 Q3 equip box",
                menu));
        }
        if (roleLv >= 40)
        {
            fatherMenuIdx.Add(4, CreateMenu("40-49级，概率掉落：两仪益气丸、40级凡品装备、40级黄品装备、仙币、灵石、一级魂石包·绑定、炙乌石、破元宝盒·凡、40级玄级装备箱",
                "Level 40-49, Probabilistically Drop: Q2 Yiqi Wan, L40 Q1 Equipments, Lv40 Q2 Equipments, Gold, Ingot, L1 bound soul stone pack, Zhiwu Stone, Secret book, L40 Q3 equip box",
                menu));
        }
        if (roleLv >= 30)
        {
            fatherMenuIdx.Add(3, CreateMenu("30-39级，概率掉落：两仪益气丸、30级凡品装备、30级黄品装备、仙币、灵石、一级魂石包·绑定、炙乌石、破元宝盒·凡、30级玄级装备箱",
                "Level 30-39, Probabilistically Drop: Q2 Yiqi Wan, L30 Q1 Equipments, Lv30 Q2 Equipments, Gold, Ingot, L1 bound soul stone pack, Zhiwu Stone, Secret book, L30 Q3 equip box",
                menu));
        }
        if (roleLv >= 20)
        {
            fatherMenuIdx.Add(2, CreateMenu("20-29级，概率掉落：初元益气丸、20级凡品装备、20级黄品装备、仙币、灵石、一级魂石包·绑定、炙乌石",
                "Level 20-29, Probabilistically Drop: Q1 Yiqi Wan, L20 Q1 Equipments, L20 Q2 Equipments, Gold, Ingot, L1 bound soul stone pack, Zhiwu Stone",
                menu));
        }
        if (roleLv >= 10)
        {
            fatherMenuIdx.Add(1, CreateMenu("10-19级，概率掉落：初元益气丸、10级凡品装备、10级黄品装备、仙币、灵石、一级魂石包·绑定、炙乌石",
                "Level 10-19, Probabilistically Drop: Q1 Yiqi Wan, L10 Q1 Equipments, L10 Q2 Equipments, Gold, Ingot, L1 bound soul stone pack, Zhiwu Stone",
                menu));
        }
        fatherMenuIdx.Add(0, CreateMenu("0-9级，概率掉落：初元益气丸、1级凡品装备、仙币、灵石、一级魂石包·绑定、炙乌石",
            "Level 0-9, Probabilistically Drop: Q1 Yiqi Wan, L1 Q1 Equipments, Gold, Ingot, L1 bound soul stone pack, Zhiwu Stone",
            menu));

        // Scans table rows 1559 down to 1401, so monsters are added in descending row order within
        // each bucket.
        for (ushort i = 1559; i > 1400; i--)
        {
            var monsterNav = CTableManagerSys.GetNavgation(i);
            if (roleLv >= monsterNav.level)
            {
                // The bucket is level / 10, with level 130 moved to bucket 12 and anything above
                // 13 capped at 13. For example, level 125 goes to 12, 130 to 12, 131 to 13 and 150
                // to 13. Because a monster is added only when roleLv is at least its level, its
                // bucket has always been created, so the dictionary lookup finds it.
                var lvindex = monsterNav.level / 10;
                if (monsterNav.level == 130)
                {
                    lvindex = 12;
                }
                if (lvindex > 13)
                {
                    lvindex = 13;
                }

                        var subMenu = CreateMenu(monsterNav.name, monsterNav.name, fatherMenuIdx[lvindex]);
                        subMenu.onclick = () =>
                        {
                            if (!GlobalData.GetInstance.IsInMainCity)
                            {//非主城不能使用此功能
                                GlobalBehaviour.GetInstance.PlayMsgTts("当前地图无法使用此功能", "This function is not available at current map.");
                                return;
                            }
                            // Same "x z height" content format and walk as table rows in
                            // PhaseNavContent, with the same main-city check.
                            string[] sds = monsterNav.content.Split(' ');
                            if (sds.Length == 3)
                            {
                                RoleController.GetInstance.StopAutomove(false);
                                RoleController.GetInstance.AutoMove(new Vector3(int.Parse(sds[0]), int.Parse(sds[2]), int.Parse(sds[1])), RoleController.GetInstance.OnDialogBtn);
                            }
                        };
            }
        }
        menu.onclick = () =>
        {
            JumpMenu(menu.menuList[0]);
        };
    }

    /// <summary>
    /// Builds the collection tree lazily. Content containing '-' lists child ID ranges, and any
    /// other content is a walk target.
    /// </summary>
    void ParseCollectionContent(Menu menu, string content)
    {
        if (content.Contains("-"))
        {

            menu.onclick = () =>
            {
                // Children are created on the first click only, while menuList is still null.
                // Later clicks reuse them.
                if (menu.menuList == null)
                {
                    string[] setEntrys = content.Split(';');
                    for (int i = 0; i < setEntrys.Length; i++)
                    {
                        // Entries are separated by ';' and each reads "first-last". For example,
                        // "2001-2003" creates rows 2001, 2002 and 2003, and each child is parsed
                        // the same way.
                        string[] sub = setEntrys[i].Split('-');
                        for (int j = int.Parse(sub[0]); j <= int.Parse(sub[1]); j++)
                        {
                            var subnav = CTableManagerSys.GetNavgation((ushort)j);
                            var subMenu = CreateMenu(subnav.name, subnav.name, menu);
                            ParseCollectionContent(subMenu, subnav.content);
                        }
                    }
                }
                JumpMenu(menu.menuList[0]);
            };
            // Returning here keeps the walk handler below from replacing the expand handler on
            // range menus.
            return;
        }

        menu.onclick = () =>
        {
            if (!GlobalData.GetInstance.IsInMainCity)
            {//非主城不能使用此功能
                GlobalBehaviour.GetInstance.PlayMsgTts("当前地图无法使用此功能", "This function is not available at current map.");
                return;
            }
            // The three-part content maps to Vector3(first, third, second), the same as the other
            // table walks.
            string[] sds = content.Split(' ');
            if (sds.Length == 3)
            {
                RoleController.GetInstance.StopAutomove(false);
                RoleController.GetInstance.AutoMove(new Vector3(int.Parse(sds[0]), int.Parse(sds[2]), int.Parse(sds[1])), RoleController.GetInstance.OnDialogBtn);
            }
        };

    }
}
