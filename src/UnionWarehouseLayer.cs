/*
 * Runs a spoken, menu-driven screen for a gang warehouse. It starts with a loading item and asks
 * the server for warehouse info, then rebuilds its menus from the replies passed into SetInfo,
 * SetObjs, SetLogs and SetCons. Each user action collects a number through ShowInput and asks for
 * confirmation. It then sends a stUnionCangKuUpSetClientCmd whose type picks the request and whose
 * value1 and value2 carry the arguments. Replies of the same types update the cached level, limit
 * and currency fields and set refresh flags, so the item, log and ranking submenus are fetched
 * again on their next click.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

/// <summary>
/// Holds the warehouse state received from the server and owns the menus that present it; the
/// public Set methods take reply data and rebuild menus from it.
/// </summary>
public class UnionWarehouseLayer : UIBase
{
    /// <summary>
    /// Warehouse level from the server; 0 means the warehouse is not built, capacity is spoken as
    /// level + 3, and upgrading stops at 27.
    /// </summary>
    private byte level;
    /// <summary>
    /// Index into limitCN and limitEN, taken from bits 8 to 15 of the info reply's value1 or from a
    /// limit reply.
    /// </summary>
    private byte limit;
    /// <summary>
    /// Currency stored in the warehouse, replaced by the value each reply carries; donating is
    /// offered only while it stays below 2000000000.
    /// </summary>
    private uint tongbao;
    /// <summary>
    /// Parent menus whose children are rebuilt from server lists; they are kept as fields so the
    /// reply handlers can find them later.
    /// </summary>
    private Menu objMenu;
    private Menu logMenu;
    private Menu conMenu;
    /// <summary>
    /// Created in CreateMainMenu; its option children are added on the first click only.
    /// </summary>
    private Menu limitMenu;
    /// <summary>
    /// Set after a reply that changes contents, logs or ranking, so the next click on the matching
    /// menu asks the server again instead of reopening the cached children.
    /// </summary>
    private bool needRefreshObj;
    private bool needRefreshLog;
    private bool needRefreshCon;
    /// <summary>
    /// Spoken labels for each limit index, parallel to limitEN; limit and log ids index both arrays
    /// directly, so both need the same four entries in the same order.
    /// </summary>
    private string[] limitCN = { "十分之一", "五分之一", "二分之一", "无限制" };
    private string[] limitEN = { "1/10", "1/5", "1/2", "No limit" };

    public UnionWarehouseLayer()
    {
        order = 1;
    }

    /// <summary>
    /// Shows a placeholder item and requests warehouse info; the INFO reply handled in SetInfo
    /// clears baseMenu and replaces the placeholder with the real menus.
    /// </summary>
    protected override void Init()
    {
        CreateMenu("加载中", "Loading");
        NetClient.ClientSendCommand(new UnionClientCmd.stUnionCangKuUpSetClientCmd
        {
            type = (byte)UnionClientCmd.eRequestCangku.REQUEST_CANGKU_INFO
        });
    }

    /// <summary>
    /// Builds the full menu for a warehouse that exists; SetInfo calls it after
    /// DelAllMenu(baseMenu), so items are not added twice. Most position checks happen at focus and
    /// click time, but the distribute item is created only for masters and premiers.
    /// </summary>
    private void CreateMainMenu()
    {
        var levelMenu = CreateMenu();
        levelMenu.onfocus = delegate
        {
            // Capacity is spoken as level + 3, so level 5 reads as capacity 8.
            var cn = string.Format("仓库等级{0}，容量{1}", level, level + 3);
            var en = string.Format("Warehouse level: {0}, Capacity: {1}", level, level + 3);
            if (level >= 27)
            {
                cn += "，已达上限";
                en += "，the upper limit has been reached";
            }
            if (GlobalData.GetInstance.GetMyUnionPos == enumPosType.ePosTypeMaster ||
                GlobalData.GetInstance.GetMyUnionPos == enumPosType.ePosTypePremier)
            {
                cn += "，点击升级";
                en += ", click to upgrade";
            }
            GlobalBehaviour.GetInstance.PlayTts(cn, en);
        };
        levelMenu.onclick = delegate
        {
            if (level >= 27)
                return;
            if (GlobalData.GetInstance.GetMyUnionPos == enumPosType.ePosTypeMaster ||
                GlobalData.GetInstance.GetMyUnionPos == enumPosType.ePosTypePremier)
            {
                // This local shadows the tongbao field and serves only as the per-level funds
                // factor, so the stored warehouse currency is untouched.
                int tongbao;
                if (GlobalData.GetInstance.myUnion.isEliteUnion)
                    tongbao = 4000;
                else
                    tongbao = 12000;
                // Costs scale with the current level: at level 5 in a non-elite gang the prompt
                // asks 5 * 1000000 = 5000000 warehouse currency and 5 * 12000 = 60000 gang funds,
                // while an elite gang pays 5 * 4000 = 20000 funds.
                UIBase.CreateMakeSure(
                    string.Format("提升帮派仓库等级需要{0}仓库通宝和{1}帮派资金，提升后仓库容量+1，你确定要继续吗", level * 1000000, level * tongbao),
                    string.Format("Upgrading the gang warehouse level requires {0} warehouse Currency and {1} gang funds. After the upgrade, the warehouse capacity will increase by 1. Are you sure to continue", level * 1000000, level * tongbao),
                    delegate
                    {
                        // When SetCancelSafe returns true the action ends before anything is sent,
                        // as in the other actions of this class.
                        if (GlobalData.GetInstance.SetCancelSafe())
                            return;
                        // No level is sent; the reply brings the new level back in value1.
                        NetClient.ClientSendCommand(new UnionClientCmd.stUnionCangKuUpSetClientCmd
                        {
                            type = (byte)UnionClientCmd.eRequestCangku.REQUEST_CANGKU_UPGRADE
                        });
                    });
            }
        };
        var tongbaoMenu = CreateMenu();
        tongbaoMenu.onfocus = delegate
        {
            var cn = "仓库通宝" + tongbao;
            var en = "Warehouse Currency: " + tongbao;
            // At or above 2000000000 the item says the warehouse is full, and a click does
            // nothing.
            if (tongbao < 2000000000u)
            {
                cn += "，点击捐献";
                en += ", click to donate";
            }
            else
            {
                cn += "，已满";
                en += ", already full";
            }
            GlobalBehaviour.GetInstance.PlayTts(cn, en);
        };
        tongbaoMenu.onclick = delegate
        {
            if (tongbao < 2000000000u)
            {
                if (GlobalData.GetInstance.SetCancelSafe())
                    return;
                var tts = new string[] { "请输入捐献通宝数量(10000到10000000", "取消捐献",
                    "Please enter the currency quantity to donate ( 10000 to 10000000 )", "Cancel donate" };
                // The input field accepts integers up to 8 characters, enough for the upper bound
                // 10000000.
                GlobalBehaviour.GetInstance.ShowInput(tts, delegate (string text)
                {
                    // A failed parse leaves num at 0, which the range check rejects along with
                    // out-of-range values.
                    uint.TryParse(text, out var num);
                    if (num < 10000 || num > 10000000)
                    {
                        GlobalBehaviour.GetInstance.PlayTts("请输入合理的数量", "Please enter a reasonable quantity");
                        return;
                    }
                    CreateMakeSure(
                        string.Format("你当前拥有{1}通宝，你确定要捐献{0}通宝到帮派仓库吗", num, GlobalData.GetInstance.TongBao),
                        string.Format("You have {1} currency. Are you sure to donate {0} currency to the gang warehouse", num, GlobalData.GetInstance.TongBao),
                        delegate
                        {
                            // The player's balance is compared with num only at confirm time; when
                            // it is short, a lack-of-money message plays and nothing is sent.
                            if (GlobalData.GetInstance.TongBao < num)
                            {
                                GlobalBehaviour.GetInstance.PlayTts(CUtility.LackMoneyStr(DefineClientCmd.eMoneyType.eMoneyType_tongBao));
                                return;
                            }
                            NetClient.ClientSendCommand(new UnionClientCmd.stUnionCangKuUpSetClientCmd
                            {
                                type = (byte)UnionClientCmd.eRequestCangku.REQUEST_CANGKU_STORAGE_TONGBAO,
                                value1 = num
                            });
                        });
                }, 8, contentType: InputField.ContentType.IntegerNumber);
            }
        };
        objMenu = CreateMenu("查看仓库道具", "View warehouse props");
        objMenu.onclick = () =>
        {
            // The first click, or any click after a reply set needRefreshObj, requests the list so
            // SetObjs can fill objMenu; otherwise focus jumps straight to the first cached child.
            if (objMenu.IsEmpty || needRefreshObj)
                NetClient.ClientSendCommand(new UnionClientCmd.stUnionCangKuObjClientCmd());
            else
                JumpMenu(objMenu.menuList[0], true, false);
        };
        var takeObjMenu = CreateMenu("捐献道具", "Donate props to warehouse");
        takeObjMenu.onclick = delegate
        {
            if (GlobalData.GetInstance.SetCancelSafe())
                return;
            // SelectProp opens with this layer's order. Its first delegate filters which bag items
            // are listed, and the second runs on the chosen item.
            var ui = GlobalBehaviour.GetInstance.LoadUI<SelectProp>();
            ui.order = order;
            ui.SetFilterAction(delegate (ItemClientCmd.stClientObject obj)
            {
                // Only items whose bind field is 0 or 2 and whose table stack limit is exactly
                // 9999 can be picked.
                return (obj.bind == 0 || obj.bind == 2)
                    && CTableManagerSys.GetObjectBase(obj.dwObjectID).dwMaxNum == 9999;
            }, delegate (ItemClientCmd.stClientObject obj)
            {
                uint min = 1;
                // The upper bound is the chosen stack's own count, so a stack of 37 accepts 1 to
                // 37; the 4-character input fits 9999.
                uint max = obj.dwNum;
                var tts = new string[] { "请输入捐献数量(" + min + "到" + max + ")", "取消捐献",
                    "Please enter the props quantity to donate ( " + min + " to " + max + " )", "Cancel donate" };
                GlobalBehaviour.GetInstance.ShowInput(tts, delegate (string text)
                {
                    uint.TryParse(text, out var num);
                    if (num < min || num > max)
                    {
                        GlobalBehaviour.GetInstance.PlayTts("请输入合理的数量", "Please enter a reasonable quantity");
                        return;
                    }
                    var name = CTableManagerSys.GetObjectBase(obj.dwObjectID).strName;
                    UIBase.CreateMakeSure(
                        string.Format("捐献到仓库中的道具会变成绑定，你确定要捐献{0}个{1}到帮派仓库吗", num, name),
                        string.Format("Props donated to the gang warehouse will be bound. Are you sure to donate {0} {1} to the gang warehouse", num, name),
                        delegate
                        {
                            // value1 carries the object id and value2 the count; the reply only
                            // speaks a message and marks the item, log and ranking lists for
                            // refetch.
                            NetClient.ClientSendCommand(new UnionClientCmd.stUnionCangKuUpSetClientCmd
                            {
                                type = (byte)UnionClientCmd.eRequestCangku.REQUEST_CANGKU_STORAGE_PROP,
                                value1 = obj.dwObjectID,
                                value2 = num
                            });
                        });
                }, 4, contentType: InputField.ContentType.IntegerNumber);
            }, false, false, false);
        };
        logMenu = CreateMenu("查看仓库记录", "View warehouse records");
        logMenu.onclick = () =>
        {
            if (logMenu.IsEmpty || needRefreshLog)
                NetClient.ClientSendCommand(new UnionClientCmd.stUnionCangKuLogClientCmd());
            else
                JumpMenu(logMenu.menuList[0], true, false);
        };
        conMenu = CreateMenu("查看捐献贡献排名", "View rank of donating contribution");
        conMenu.onclick = () =>
        {
            if (conMenu.IsEmpty || needRefreshCon)
                NetClient.ClientSendCommand(new UnionClientCmd.stUnionCangKuConClientCmd());
            else
                JumpMenu(conMenu.menuList[0], true, false);
        };
        // The distribute item exists only if the player is a master or premier when this menu is
        // built.
        if (GlobalData.GetInstance.GetMyUnionPos == enumPosType.ePosTypeMaster ||
            GlobalData.GetInstance.GetMyUnionPos == enumPosType.ePosTypePremier)
        {
            var fuliMenu = CreateMenu("发放通宝", "Distribute currency");
            fuliMenu.onclick = delegate
            {
                if (GlobalData.GetInstance.SetCancelSafe())
                    return;
                // The per-member amount is bounded 10000 to 1000000; the 7-character input limit
                // fits the upper bound.
                uint min = 10000;
                uint max = 1000000;
                var tts = new string[] { "请输入每个发放目标成员可分得的通宝数量(" + min + "到" + max + ")", "取消发放",
                    "Please enter the currency quantity to distribute to each target member ( " + min + " to " + max + " )", "Cancel distribute" };
                GlobalBehaviour.GetInstance.ShowInput(tts, delegate (string text)
                {
                    uint.TryParse(text, out var num);
                    if (num < min || num > max)
                    {
                        GlobalBehaviour.GetInstance.PlayTts("请输入合理的数量", "Please enter a reasonable quantity");
                        return;
                    }
                    // The selection offers two target groups, and each leads to its own
                    // confirmation before sending.
                    var ui = CreateMakeSelect(
                        string.Format("每日只能发放一次通宝，你将为每个目标成员发放{0}通宝，请选择你要发放的目标成员", num),
                        string.Format("You can only distribute currency once a day. You will distribute {0} currency to each target member. Please choose target members to distirbute to.", num),
                        1, false, false);
                    ui.AddOption("发放给所有帮派成员", "Distribute to all gang members", delegate
                    {
                        CreateMakeSure(
                            string.Format("你确定要为所有帮派成员各发放{0}通宝吗", num),
                            string.Format("Are you sure to distribute {0} currency to each target of all gang members", num),
                            delegate
                            {
                                // value1 selects the group, 0 for all members and 1 for online
                                // members, and value2 is the per-member amount; SetLogs reads the
                                // same 0 and 1 codes back from log.id.
                                NetClient.ClientSendCommand(new UnionClientCmd.stUnionCangKuUpSetClientCmd
                                {
                                    type = (byte)UnionClientCmd.eRequestCangku.REQUEST_CANGKU_FULI,
                                    value1 = 0,
                                    value2 = num
                                });
                            });
                    });
                    ui.AddOption("发放给所有在线帮派成员", "Distribute to all online gang members", delegate
                    {
                        CreateMakeSure(
                            string.Format("你确定要为所有在线的帮派成员各发放{0}通宝吗", num),
                            string.Format("Are you sure to distribute {0} currency to each target of all online gang members", num),
                            delegate
                            {
                                NetClient.ClientSendCommand(new UnionClientCmd.stUnionCangKuUpSetClientCmd
                                {
                                    type = (byte)UnionClientCmd.eRequestCangku.REQUEST_CANGKU_FULI,
                                    value1 = 1,
                                    value2 = num
                                });
                            });
                    });
                }, 7, contentType: InputField.ContentType.IntegerNumber);
            };
        }
        limitMenu = CreateMenu();
        limitMenu.onfocus = delegate
        {
            // limit indexes the label arrays directly, so it has to be 0 to 3 as received.
            var cn = "每日取出道具限制：" + limitCN[limit];
            var en = "Daily taking out props limit: " + limitEN[limit];
            if (GlobalData.GetInstance.GetMyUnionPos == enumPosType.ePosTypeMaster ||
                GlobalData.GetInstance.GetMyUnionPos == enumPosType.ePosTypePremier)
            {
                cn += "，点击修改";
                en += ", click to change";
            }
            GlobalBehaviour.GetInstance.PlayTts(cn, en);
        };
        limitMenu.onclick = delegate
        {
            if (GlobalData.GetInstance.GetMyUnionPos == enumPosType.ePosTypeMaster ||
                GlobalData.GetInstance.GetMyUnionPos == enumPosType.ePosTypePremier)
            {
                if (GlobalData.GetInstance.SetCancelSafe())
                    return;
                // Option children are created once, and later clicks reuse them.
                if (limitMenu.IsEmpty)
                    for (byte i = 0; i < limitCN.Length; i++)
                    {
                        // idx copies the loop variable so each option's closure sends its own
                        // index, 0 to 3.
                        var idx = i;
                        var menu = CreateMenu(limitCN[i], limitEN[i], limitMenu);
                        menu.onclick = delegate
                        {
                            NetClient.ClientSendCommand(new UnionClientCmd.stUnionCangKuUpSetClientCmd
                            {
                                type = (byte)UnionClientCmd.eRequestCangku.REQUEST_CANGKU_LIMIT,
                                value1 = idx
                            });
                            // After sending, focus jumps to limitMenu itself; the spoken
                            // confirmation comes from SetInfo when the LIMIT reply arrives.
                            JumpMenu(limitMenu, false, false);
                        };
                    }
                JumpMenu(limitMenu.menuList[0]);
            }
        };
        // The instructions submenu is appended after all action items.
        CreateDesMenu();
    }

    /// <summary>
    /// Adds a View instructions item with six read-only child items; it is used both for an unbuilt
    /// warehouse and at the end of the main menu.
    /// </summary>
    private void CreateDesMenu()
    {
        var desMenu = CreateMenu("查看说明", "View instructions");
        CreateMenu("帮主和副帮主可建设或升级帮派仓库，帮派成员可捐献通宝或未绑定的堆叠上限为9999的道具到帮派仓库，仓库容量为仓库等级+3",
            "Gang president and vice president can build or upgrade gang warehouse. Gang members can donate Currency or unbound props with stacking limit of 9999 to the gang warehouse. Warehouse capacity is warehouse level+3.",
            desMenu);
        CreateMenu("帮主和副帮主可将帮派仓库中的一部分通宝平均分发给所有帮派成员或在线成员",
            "Gang president and vice president can evenly distribute a portion of the Currency in the gang warehouse to all gang members or all online gang members.",
            desMenu);
        CreateMenu("帮派成员可从帮派仓库取出道具，帮主和副帮主可免费取出道具，其余帮派成员每次取出道具需要消耗10帮贡",
            "Gang members can take out props from the gang warehouse, while gang president and vice president can take out props for free. Other gang members need to consume 10 gang contribution each time they take out props.",
            desMenu);
        CreateMenu("帮主和副帮主可设置每个帮派成员每天最多取出的道具种类和数量。如设置为十分之一，假如仓库存放的道具种类在1到19之间，那么每个帮派成员每天最多只能取出一种道具，取出每种道具的数量最多也只有该道具数量的十分之一",
            "Gang president and vice president can set the maximum types and quantities of props each gang member can take out per day. If set to 1/10, if types num of props in the warehouse is between 1 and 19, then each gang member can only take out at most one type of prop per day, and the maximum number of props taken out is only one tenth of the number of that prop.",
            desMenu);
        CreateMenu("捐献通宝或道具到帮派仓库可增加本周的捐献贡献。捐献通宝获得贡献=通宝数量/100，捐献普通道具获得贡献=道具数量，捐献稀有道具获得贡献=道具数量*10",
            "Donating Currency or props to the gang warehouse can increase the donation contribution for this week. Donating currency to obtain contribution = Currency quantity / 100. Donating ordinary props to obtain contribution = props quantity. Donating rare props to obtain contribution = props quantity * 10.",
            desMenu);
        CreateMenu("每周一0点捐献贡献排名第一的帮派成员将获得持续一周的“仗义疏财”称号，精神+30、意志+30",
            "The gang member who ranks first in donation contribution at 0:00 every Monday will receive the title of \"Generous devotee\" that lasts for a week. Mind+30, Will+30.",
            desMenu);
    }

    /// <summary>
    /// Applies a server reply keyed by the request type the client sent. INFO rebuilds the whole
    /// menu. The other types update cached fields, speak the result and mark lists for refetch, and
    /// types outside the listed cases are ignored.
    /// </summary>
    public void SetInfo(UnionClientCmd.stUnionCangKuUpSetClientCmd cmd)
    {
        var request = (UnionClientCmd.eRequestCangku)cmd.type;
        switch (request)
        {
            case UnionClientCmd.eRequestCangku.REQUEST_CANGKU_INFO:
                // value1 packs two bytes: the low byte is the level and the next byte the limit
                // index, so value1 = 0x0205 gives level 5 and limit 2, spoken as 1/2.
                level = (byte)(cmd.value1 & 0xff);
                limit = (byte)(cmd.value1 >> 8);
                tongbao = cmd.value2;
                // All existing items, including the loading placeholder, are removed before
                // rebuilding.
                DelAllMenu(baseMenu);
                // Level 0 means no warehouse yet: masters and premiers get a build item, others a
                // plain notice, and both get the instructions.
                if (level == 0)
                {
                    if (GlobalData.GetInstance.GetMyUnionPos == enumPosType.ePosTypeMaster ||
                        GlobalData.GetInstance.GetMyUnionPos == enumPosType.ePosTypePremier)
                    {
                        var buildMenu = CreateMenu("帮派仓库暂未建设，点击建设", "The gang warehouse has not been built yet, click to build it");
                        buildMenu.onclick = delegate
                        {
                            // Building costs 20000 gang funds for an elite gang and 60000
                            // otherwise; this local again shadows the field.
                            int tongbao;
                            if (GlobalData.GetInstance.myUnion.isEliteUnion)
                                tongbao = 20000;
                            else
                                tongbao = 60000;
                            UIBase.CreateMakeSure("建设帮派仓库需要" + tongbao + "帮派资金，你确定要继续吗",
                                "Building a gang warehouse requires " + tongbao + " gang funds. Are you sure to continue",
                                delegate
                                {
                                    if (GlobalData.GetInstance.SetCancelSafe())
                                        return;
                                    // Building uses the same UPGRADE request as raising the level,
                                    // and the reply then carries level 1.
                                    NetClient.ClientSendCommand(new UnionClientCmd.stUnionCangKuUpSetClientCmd
                                    {
                                        type = (byte)UnionClientCmd.eRequestCangku.REQUEST_CANGKU_UPGRADE
                                    });
                                });
                        };
                    }
                    else
                        CreateMenu("帮派仓库暂未建设", "The gang warehouse has not been built yet");
                    CreateDesMenu();
                }
                else
                {
                    CreateMainMenu();
                }
                FocusCurMenu();
                break;
            case UnionClientCmd.eRequestCangku.REQUEST_CANGKU_UPGRADE:
                // Here value1 is the new level alone, not the packed form used by INFO.
                level = (byte)cmd.value1;
                // Level 1 means the warehouse was just built, so the build prompt is replaced by
                // the full menu; higher levels only take the new currency total from value2.
                if (level == 1)
                {
                    DelAllMenu(baseMenu);
                    CreateMainMenu();
                    GlobalBehaviour.GetInstance.PlayMsgTts("建设成功", "Building success");
                }
                else
                {
                    tongbao = cmd.value2;
                    GlobalBehaviour.GetInstance.PlayMsgTts("升级成功", "Upgrading success");
                    needRefreshLog = true;
                }
                break;
            case UnionClientCmd.eRequestCangku.REQUEST_CANGKU_LIMIT:
                limit = (byte)cmd.value1;
                GlobalBehaviour.GetInstance.PlayMsgTts("设置成功", "Setting success");
                needRefreshLog = true;
                break;
            case UnionClientCmd.eRequestCangku.REQUEST_CANGKU_STORAGE_TONGBAO:
                // Donation and distribution replies carry the new warehouse total in value1,
                // unlike UPGRADE, which uses value2.
                tongbao = cmd.value1;
                GlobalBehaviour.GetInstance.PlayMsgTts("捐献成功", "Donating success");
                needRefreshLog = needRefreshCon = true;
                break;
            case UnionClientCmd.eRequestCangku.REQUEST_CANGKU_FULI:
                tongbao = cmd.value1;
                // value2 is the total taken out across all recipients, spoken in the message.
                GlobalBehaviour.GetInstance.PlayMsgTts("发放成功，共取出" + cmd.value2 + "通宝", "Distributing success. Take out " + cmd.value2 + " currency in total");
                needRefreshLog = true;
                break;
            case UnionClientCmd.eRequestCangku.REQUEST_CANGKU_STORAGE_PROP:
                GlobalBehaviour.GetInstance.PlayMsgTts("捐献成功", "Donating success");
                // A prop donation changes contents, logs and ranking, so all three lists are
                // marked, while the currency field is left as it is.
                needRefreshObj = needRefreshLog = needRefreshCon = true;
                break;
            case UnionClientCmd.eRequestCangku.REQUEST_CANGKU_TAKE_PROP:
                GlobalBehaviour.GetInstance.PlayMsgTts("取出成功", "Taking out success");
                // Focus returns to objMenu, and needRefreshObj makes its next click refetch the
                // reduced list.
                JumpMenu(objMenu, false, false);
                needRefreshObj = needRefreshLog = true;
                break;
        }
    }

    /// <summary>
    /// Replaces objMenu's children with one item per stored object, each running the take-out flow,
    /// then speaks an empty notice or jumps to the first item.
    /// </summary>
    public void SetObjs(UnionClientCmd.stUnionCangkuCon[] objs)
    {
        DelAllMenu(objMenu);
        for (byte i = 0; i < objs.Length; i++)
        {
            // idx fixes the index for the closure; the objs array is captured too, so the count
            // bound comes from this list and not from later replies.
            var idx = i;
            var obj = CTableManagerSys.GetObjectBase(objs[i].id);
            var menu = CreateMenu(string.Format("{0}，数量{1}，{2}，点击取出", obj.strName, objs[i].num, obj.strDesc),
                string.Format("{0}, Amount {1}, {2}. Click to take out", obj.strName, objs[i].num, obj.strDesc),
                objMenu);
            menu.onclick = delegate
            {
                if (GlobalData.GetInstance.SetCancelSafe())
                    return;
                uint min = 1;
                // The bound is the stored count, so an entry with num 50 accepts 1 to 50.
                uint max = objs[idx].num;
                var tts = new string[] { "请输入取出数量(" + min + "到" + max + ")", "取消取出",
                    "Please enter the props quantity to take out ( " + min + " to " + max + " )", "Cancel take out" };
                GlobalBehaviour.GetInstance.ShowInput(tts, delegate (string text)
                {
                    uint.TryParse(text, out var num);
                    if (num < min || num > max)
                    {
                        GlobalBehaviour.GetInstance.PlayTts("请输入合理的数量", "Please enter a reasonable quantity");
                        return;
                    }
                    var name = CTableManagerSys.GetObjectBase(objs[idx].id).strName;
                    // Masters and premiers take out for free; other members see the cost of 10
                    // gang contribution in the prompt and are checked for it when they confirm.
                    var free = GlobalData.GetInstance.GetMyUnionPos == enumPosType.ePosTypeMaster ||
                        GlobalData.GetInstance.GetMyUnionPos == enumPosType.ePosTypePremier;
                    UIBase.CreateMakeSure(
                        string.Format("{2}你确定要从帮派仓库取出{0}个{1}吗", num, name, free ? null : "每次取出需要消耗10帮贡，"),
                        string.Format("{2}Are you sure to take out {0} {1} from the gang warehouse", num, name, free ? null : "Each taking out requires 10 gang contribution. "),
                        delegate
                        {
                            // With less than 10 gang contribution, a lack-of-money message plays
                            // and no request is sent.
                            if (!free && GlobalData.GetInstance.GangContri < 10)
                            {
                                GlobalBehaviour.GetInstance.PlayTts(CUtility.LackMoneyStr(DefineClientCmd.eMoneyType.eMoneyType_userUnion));
                                return;
                            }
                            NetClient.ClientSendCommand(new UnionClientCmd.stUnionCangKuUpSetClientCmd
                            {
                                type = (byte)UnionClientCmd.eRequestCangku.REQUEST_CANGKU_TAKE_PROP,
                                value1 = objs[idx].id,
                                value2 = num
                            });
                        });
                }, 4, contentType: InputField.ContentType.IntegerNumber);
            };
        }
        if (objMenu.IsEmpty)
            GlobalBehaviour.GetInstance.PlayTts("仓库为空", "The warehouse is empty");
        else
            JumpMenu(objMenu.menuList[0]);
    }

    /// <summary>
    /// Rebuilds logMenu with one spoken line per entry: the actor name, a phrase chosen by the
    /// entry's request type, then the time.
    /// </summary>
    public void SetLogs(UnionClientCmd.stUnionCangkuLog[] logs)
    {
        DelAllMenu(logMenu);
        // The loop runs from the last array element to the first, so the final entry received
        // becomes the first menu item.
        for (int i = logs.Length - 1; i >= 0; i--)
        {
            var log = logs[i];
            var cn = log.name;
            var en = log.name;
            var request = (UnionClientCmd.eRequestCangku)log.type;
            switch (request)
            {
                case UnionClientCmd.eRequestCangku.REQUEST_CANGKU_UPGRADE:
                    // For UPGRADE entries id is the level reached, and level 1 is reported as
                    // building.
                    if (log.id == 1)
                    {
                        cn += "建设了帮派仓库";
                        en += " built the gang warehouse";
                    }
                    else
                    {
                        cn += "将帮派仓库提升至" + log.id + "级";
                        en += " upgraded the gang warehouse to level " + log.id;
                    }
                    break;
                case UnionClientCmd.eRequestCangku.REQUEST_CANGKU_LIMIT:
                    // Here id is the limit index and indexes the label arrays directly.
                    cn += "将每日取出道具限制设置为" + limitCN[log.id];
                    en += " set daily taking out props limit to " + limitEN[log.id];
                    break;
                case UnionClientCmd.eRequestCangku.REQUEST_CANGKU_STORAGE_TONGBAO:
                    cn += "捐献了" + log.id + "通宝";
                    en += " donated " + log.id + " currency";
                    break;
                case UnionClientCmd.eRequestCangku.REQUEST_CANGKU_FULI:
                    // id holds the 0 or 1 target code sent with the distribute request, and num
                    // holds the per-member amount; any other code adds no phrase.
                    if (log.id == 0)
                    {
                        cn += "为每个帮派成员发放了" + log.num + "通宝";
                        en += " distributed " + log.num + " currency to each gang members";
                    }
                    else if (log.id == 1)
                    {
                        cn += "为每个在线的帮派成员发放了" + log.num + "通宝";
                        en += " distributed " + log.num + " currency to each online gang members";
                    }
                    break;
                case UnionClientCmd.eRequestCangku.REQUEST_CANGKU_STORAGE_PROP:
                    // For prop entries id is the object id, resolved to a name through the table,
                    // and num is the count.
                    var name1 = CTableManagerSys.GetObjectBase(log.id).strName;
                    cn += "捐献了" + log.num + "个" + name1;
                    en += " donated " + log.num + " " + name1;
                    break;
                case UnionClientCmd.eRequestCangku.REQUEST_CANGKU_TAKE_PROP:
                    var name2 = CTableManagerSys.GetObjectBase(log.id).strName;
                    cn += "取出了" + log.num + "个" + name2;
                    en += " took out " + log.num + " " + name2;
                    break;
            }
            // log.time is in seconds, converted through CGameTime. An entry of an unlisted type
            // still gets its name and time.
            var time = CGameTime.GetDateTimeBySecond(log.time);
            // The Chinese pattern keeps its characters as literal text between the month, day,
            // hour, minute and second specifiers.
            cn += time.ToString("，M月d日H时m分s秒");
            // In this pattern the slash becomes the current culture's date separator.
            en += time.ToString(", MM/dd HH:mm:ss");
            CreateMenu(cn, en, logMenu);
        }
        if (logMenu.IsEmpty)
            GlobalBehaviour.GetInstance.PlayTts("记录为空", "Records is empty");
        else
            JumpMenu(logMenu.menuList[0]);
    }

    /// <summary>
    /// Rebuilds conMenu as a donation-contribution ranking and adds a summary line for the local
    /// player.
    /// </summary>
    public void SetCons(UnionClientCmd.stUnionCangkuCon[] cons)
    {
        DelAllMenu(conMenu);
        var consList = new List<UnionClientCmd.stUnionCangkuCon>();
        consList.AddRange(cons);
        // Sorted by contribution, highest first, with ties broken by the higher id first: entries
        // (id 7, 800), (id 9, 800), (id 3, 500) rank id 9 first, id 7 second, id 3 third.
        consList = consList.OrderByDescending(x => x.num).ThenByDescending(x => x.id).ToList();
        // meIndex stays 0 when the player's id is absent, which selects the not-on-list summary.
        var meIndex = 0; uint count = 0;
        for (int i = 0; i < consList.Count; i++)
            if (consList[i].id == GlobalData.GetInstance.RoleInfo.dwUserID)
            {
                // Ranks are 1-based, so the entry at list position 0 is rank 1.
                meIndex = i + 1;
                count = consList[i].num;
                // The player's own line uses the local role name rather than a member lookup.
                CreateMenu(string.Format("{0}{1}，贡献{2}", meIndex, RoleController.GetInstance.name, count),
                    string.Format("No.{0}, {1}, contribution {2}", meIndex, RoleController.GetInstance.name, count),
                    conMenu);
            }
            else
            {
                // Other ids are looked up among union members, and a missing member is shown with
                // a placeholder name in the current language.
                var member = GlobalData.GetInstance.FindMember(consList[i].id);
                string name;
                if (member != null)
                    name = member.memberName;
                else
                {
                    if (GlobalBehaviour.GetInstance.UseEnglish)
                        name = "Unknown";
                    else
                        name = "未知";
                }
                CreateMenu(string.Format("{0}{1}，贡献{2}", i + 1, name, consList[i].num),
                    string.Format("No.{0}, {1}, contribution {2}", i + 1, name, consList[i].num),
                    conMenu);
            }
        // The summary is added after the loop, once the player's rank and contribution are known.
        if (meIndex > 0)
            InsertMenu(string.Format("我的排名{0}，贡献{1}", meIndex, count), string.Format("My rank: {0}, contribution: {1}", meIndex, count), conMenu);
        else
            InsertMenu("我的排名未上榜", "My rank: Not on the list", conMenu);
        // conMenu has at least the summary line at this point, so menuList[0] exists.
        JumpMenu(conMenu.menuList[0]);
    }
}
