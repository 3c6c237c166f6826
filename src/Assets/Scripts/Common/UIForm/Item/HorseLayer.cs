/*
 * Shows the player's mounts as a spoken menu with three parts: a list of owned mounts from
 * GlobalData.HorseDic, a handbook of every table mount with its ownership, and a hidden option
 * menu for the chosen mount. Clicking a list entry stores that mount and its HorseTable row in the
 * cur fields and jumps into the option menu. The option buttons read those fields to ride, set the
 * default, raise speed or undo the raises, and share a link. Speed actions go to the server as
 * stHorseSpeedUpPropertyClientCmd, and UpdateHorseList rebuilds the list from HorseDic each time
 * it runs.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using static ItemClientCmd;

/// <summary>
/// 坐骑界面
/// </summary>
public class HorseLayer : UIBase
{
    private Menu optionMenu;     // 选项菜单
    private Menu curMenu;        // 当前菜单
    private Menu horseListMenu;      // 坐骑列表菜单
    /// <summary>
    /// Stays null until a list entry is clicked, and option handlers check it before acting.
    /// </summary>
    private PetClientCmd.stHorseInfo curHorse; // 当前选择的坐骑
    private HorseTable curHorseBase; // 当前选择坐骑的基表

    /// <summary>
    /// Builds the hidden option menu first, then the list, share-all and handbook entries, fills
    /// the list and focuses.
    /// </summary>
    protected override void Init()
    {
        AudioManager.GetInstance.PlayAudio("Sound/ui/Horse");
        
        optionMenu = new Menu();
        optionMenu.menuList = new List<Menu>();
        HideMenu(optionMenu);
        InitOptionMenu();
        horseListMenu = CreateMenu();
        // The count is read at focus time, so it follows later changes to HorseDic.
        horseListMenu.onfocus = delegate () {
            GlobalBehaviour.GetInstance.PlayTts("坐骑列表，共" + GlobalData.GetInstance.HorseDic.Length.ToString() + "项",
            "Mount list, count " + GlobalData.GetInstance.HorseDic.Length.ToString() + " in total");
        };
        horseListMenu.onhold = delegate () {
            GlobalBehaviour.GetInstance.PlayTts("坐骑列表没有最大数量限制，但每种坐骑只能拥有1个",
                "There is no maximum number limit for the mount list, but you can only have one mount of each type.");
        };

        // Passes 0 as the link id, whereas the single-mount share passes the mount's id.
        CreateMenu("分享所有坐骑", "Share all mounts").onclick = delegate {
            PlatformAdaptManage.GetInstance.CopyLinkDataToClipboard(
                GlobalBehaviour.GetInstance.UseEnglish ? "[All mounts]" : "[所有坐骑]", 
                ChatClientCmd.eChatLinkType.MOUNT, 0u, true);
        };

        Menu horseBookMenu = CreateMenu("坐骑图鉴", "Mount handbook");
        // Both counters are filled inside the table walk and used only after it, to name the
        // handbook entry.
        byte ownNum = 0, totalNum = 0;
        CTableManagerSys.GetInstance.GetTable<HorseTable>().ExecEveryRecord(delegate (HorseTable horsebase) {
            if(horsebase.dwID <= 90)  //跳过宠物骑乘
            {
                bool own = false;
                totalNum++;
                // Ownership is a linear search of HorseDic by id for each table record.
                foreach (var temp in GlobalData.GetInstance.HorseDic)
                {
                    if(temp.horse == horsebase.dwID)
                    {
                        own = true;
                        ownNum++;
                        break;
                    }
                }
                Menu mcMenu = CreateMenu(
                    string.Format("{0}，{1}，基础移动速度{2}，最大移动速度{3}，{4}获得途径：{5}", horsebase.name, own ? "已拥有" : "未拥有",
                    horsebase.speed, horsebase.maxSpeed, horsebase.des, horsebase.getdes),
                    string.Format("{0}, {1}, base move speed {2}, max move speed {3}, {4} Way to get: {5}", horsebase.name, own ? "owned" : "not owned",
                    horsebase.speed, horsebase.maxSpeed, horsebase.des, horsebase.getdes),
                    horseBookMenu);
                // Clicking a handbook entry plays the sound stored under the mount's id.
                mcMenu.onclick = delegate {
                    AudioManager.GetInstance.PlayAudio("Sound/Horse/Create/" + horsebase.dwID.ToString());
                };
            }
            return true;
        });
        // The name is set after the walk because the counts are known only then.
        horseBookMenu.name = GlobalBehaviour.GetInstance.UseEnglish ? string.Format("Mount Handbook, Total {0}, Owned {1}", totalNum, ownNum):
            string.Format("坐骑图鉴，共{0}项，已拥有{1}项", totalNum, ownNum);
        UpdateHorseList();
        FocusCurMenu();
    }

    /// <summary>
    /// 更新坐骑列表
    /// </summary>
    public void UpdateHorseList()
    {
        PetClientCmd.stHorseInfo[] list = GlobalData.GetInstance.HorseDic;
        // Old entries are deleted first, so repeated calls do not duplicate mounts.
        DelAllMenu(horseListMenu);
        foreach (var horse in list)
        {
            HorseTable horsebase = CTableManagerSys.GetHorse(horse.horse);
            Menu menu = CreateMenu(null,null,horseListMenu);
            // Riding and default status are checked when the entry gets focus, so they stay
            // current without a rebuild.
            menu.onfocus = delegate()
            {
                bool onhorse = horse.horse == RoleController.GetInstance.horseId;
                bool defaul = horse.horse == GlobalData.GetInstance.DefaultHorseId;
                // The spoken move speed is the table base speed plus the mount's own maxSpeed
                // field, so base 5 with maxSpeed 2 reads 7. A null for the default part formats as
                // empty.
                string CNstr = string.Format("{0}，{1}，{2}移动速度{3}，最大移动速度{4}，{5}", horsebase.name, onhorse ? "骑乘中" : "休息中",
                    defaul ? "默认坐骑，" : null, horsebase.speed+horse.maxSpeed, horsebase.maxSpeed, horsebase.des);
                string ENstr = string.Format("{0}, {1}, {2}move speed {3}, max move speed{4}, {5}", horsebase.name, onhorse ? "riding, " : "resting, ",
                    defaul ? "default mount, " : null, horsebase.speed + horse.maxSpeed, horsebase.maxSpeed, horsebase.des);
                GlobalBehaviour.GetInstance.PlayTts(CNstr, ENstr);
            };
            menu.onclick = delegate ()
            {
                OnHorseClick(horse,horsebase,menu);
            };
        }
    }
    
    /// <summary>
    /// 点击了坐骑
    /// </summary>
    /// <param name="horseInfo"></param>
    private void OnHorseClick(PetClientCmd.stHorseInfo horseInfo, HorseTable horsebase, Menu curmenu)
    {
        // The saved selection is shared with every option button handler and with OnOptionBack.
        curMenu = curmenu;
        curHorse = horseInfo;
        curHorseBase = horsebase;
        // menuList[0] is the ride/rest button, the first one InitOptionMenu creates.
        JumpMenu(optionMenu.menuList[0]);
    }

    /// <summary>
    /// 选项界面返回
    /// </summary>
    private void OnOptionBack()
    {
        // Goes back to the list entry last clicked, or closes the layer if none was.
        if(curMenu != null)
            JumpMenu(curMenu);
        else Destroy(gameObject);
    }

    /// <summary>
    /// 初始化选项菜单
    /// </summary>
    private void InitOptionMenu()
    {
        // Button texts are left null and spoken in onfocus, so they reflect the current selection.
        DelAllMenu(optionMenu);
        MenuButton uploadbtn = CreateMenuButton(null, null, optionMenu);
        uploadbtn.onfocus = delegate () {
            string CNstr = null, ENstr = null;
            // Speaks rest when the chosen mount is the one being ridden, yet the click sends the
            // same request either way.
            if (curHorse != null && curHorse.horse == RoleController.GetInstance.horseId)
            {
                CNstr = "休息";
                ENstr = "rest";
            }
            else
            {
                CNstr = "骑乘";
                ENstr = "ride";
            }
            GlobalBehaviour.GetInstance.PlayTts(CNstr, ENstr);
        };
        uploadbtn.helpId = 30060;
        uploadbtn.onclick = delegate ()
        {
            if (curHorse != null)
            {
                RoleController.GetInstance.ReqChangeHorse(RoleController.MoveStateEnum.Land, curHorse.horse, 0, true);
            }
        };
        uploadbtn.onback = OnOptionBack;

        MenuButton renamebtn = CreateMenuButton(null, null, optionMenu);
        renamebtn.helpId = 30061;
        renamebtn.onfocus = delegate () {
            string CNstr = null, ENstr = null;
            if (curHorse != null && curHorse.horse == GlobalData.GetInstance.DefaultHorseId)
            {
                CNstr = "当前为默认坐骑";
                ENstr = "Has been default mount";
            }
            else
            {
                CNstr = "设为默认坐骑";
                ENstr = "Set to default mount";
            }
            GlobalBehaviour.GetInstance.PlayTts(CNstr, ENstr);
        };
        renamebtn.onclick = delegate ()
        {
            // Only a mount that is not already the default sends the request, with arguments 1 and
            // false unlike the ride request.
            if (curHorse!=null && curHorse.horse != GlobalData.GetInstance.DefaultHorseId)
            {
                RoleController.GetInstance.ReqChangeHorse(RoleController.MoveStateEnum.Land, curHorse.horse, 1, true, false);
            }
        };
        renamebtn.onback = OnOptionBack;

        MenuButton feedbtn = CreateMenuButton(null, null, optionMenu);
        feedbtn.helpId = 30062;
        feedbtn.onfocus = delegate () {
            string CNstr = null, ENstr = null;
            // Upgrade is offered while base speed plus the mount's maxSpeed is below the table
            // maxSpeed.
            if (curHorse != null && curHorseBase.speed + curHorse.maxSpeed < curHorseBase.maxSpeed)
            {
                CNstr = "提升";
                ENstr = "upgrade";
            }
            else
            {
                CNstr = "移动速度已达上限";
                ENstr = "Movement speed has reached its maximum";
            }
            GlobalBehaviour.GetInstance.PlayTts(CNstr, ENstr);
        };
        feedbtn.onclick = delegate ()
        {
            if (curHorse!=null && curHorseBase.speed + curHorse.maxSpeed < curHorseBase.maxSpeed)
            {
                int speed = curHorseBase.speed + curHorse.maxSpeed;
                // The cost in item 5350 grows by 5 per speed step: going from speed 6 to 7 costs
                // (6-4)*5 = 10, and mount 10 pays 25 more, for 35.
                int itemNum = (speed - 4) * 5;
                if (curHorse.horse == 10)
                    itemNum += 25;
                string itemName = CTableManagerSys.GetObjectBase(5350).strName;
                uint curNum = GlobalData.GetInstance.GetItemNum(5350);
                string CNStr = string.Format("{0}当前移动速度为{1}，提升至{2}需要{3}个{4}，当前拥有{5}个，你确定要继续吗",
                    curHorseBase.name, speed, speed + 1, itemNum, itemName, curNum);
                string ENStr = string.Format("Current move speed of {0} is {1}, upgrading to {2} needs {3} {4}, the count you owned is {5}, " +
                    "are you sure to continue", curHorseBase.name, speed, speed + 1, itemNum, itemName, curNum);
                CreateMakeSure(CNStr, ENStr, delegate ()
                {
                    // curNum was read when the prompt was built, so this check uses that count.
                    if (itemNum > curNum)
                    {
                        GlobalBehaviour.GetInstance.PlayMsgTts(string.Format("需要的{0}不足", itemName),
                        string.Format("The count of {0} is not enough", itemName));
                        return;
                    }
                    stHorseSpeedUpPropertyClientCmd cmd = new stHorseSpeedUpPropertyClientCmd();
                    cmd.horseID = curHorseBase.dwID;
                    cmd.action = 1;//升级
                    NetClient.ClientSendCommand(cmd);
                });
            }
        };
        feedbtn.onback = OnOptionBack;

        Menu rewardbtn = CreateMenu("还童", "Restore original", optionMenu);
        rewardbtn.helpId = 30200;
        rewardbtn.onclick = delegate ()
        {
            // A true result from SetCancelSafe stops the action here.
            if (GlobalData.GetInstance.SetCancelSafe())
                return;

            // The 2000 stone check comes before the mount check, so it applies even when no mount
            // is chosen.
            if (GlobalData.GetInstance.LingShi < 2000)
            {
                GlobalBehaviour.GetInstance.PlayTts("灵石不足", "Ingot is not enough");
                return;
            }
            if (curHorse != null)
            {
                if (curHorse.maxSpeed > 0)
                {
                    int rewardNum = 0;
                    // The refund adds the cost of each past step. Base speed 5 with maxSpeed 2
                    // gives (5-4)*5 + (6-4)*5 = 15, plus 25 per step for mount 10.
                    for(int i=0; i < curHorse.maxSpeed; i++)
                    {
                        rewardNum += (curHorseBase.speed +i - 4) * 5;
                        if (curHorse.horse == 10)
                            rewardNum += 25;
                    }   
                    string itemName = CTableManagerSys.GetObjectBase(5350).strName;
                    CreateMakeSure(string.Format("还童当前坐骑后将消耗2000灵石并返还{0}个绑定的{1}", rewardNum, itemName), 
                        string.Format("Initializing current mount will cost you 2000 Ingot and return {0} {1}", rewardNum, itemName), delegate () {
                        stHorseSpeedUpPropertyClientCmd cmd = new stHorseSpeedUpPropertyClientCmd();
                        cmd.action = 2;//还童
                        cmd.horseID = curHorseBase.dwID;
                        NetClient.ClientSendCommand(cmd);
                        // After sending, focus returns to the list without waiting for the reply.
                        JumpMenu(horseListMenu, false);
                    });
                    return;
                }
                GlobalBehaviour.GetInstance.PlayTts("强化过的坐骑才能还童", "Enhanced mounts are initialized");
            }
        };
        rewardbtn.onback = OnOptionBack;

        Menu sharebtn = CreateMenu("分享", "Share", optionMenu);
        sharebtn.helpId = 0;
        sharebtn.onclick = delegate {
            // Reads curHorse and curHorseBase directly to build a link named after the mount.
            PlatformAdaptManage.GetInstance.CopyLinkDataToClipboard(
                "[" + curHorseBase.name + "]", 
                ChatClientCmd.eChatLinkType.MOUNT, curHorse.horse, true);
        };
        sharebtn.onback = OnOptionBack;
    }
}
