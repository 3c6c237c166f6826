/*
 * Runs a voiced, menu-driven trade between the local player and one other player. Init builds the
 * menu tree: a money entry, an add-item list filled from the bag by OpenBagSold, the other side's
 * offer, and lock and cancel buttons. Local choices only send ItemClientCmd commands through
 * NetClient. The screen changes only when matching commands reach the public handlers
 * AddTradeItem, DeleteTradeItem, ReturnLock, TradeSure and OtherCancelTrade, each of which
 * branches on whether the command's user id is the local player's. These handlers share the
 * dictionaries keyed by qwThisID and the two lock states, and the layer destroys itself once both
 * sides have locked and then confirmed, or when a cancel arrives.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using UnityEngine.SceneManagement;

public class PlayerTradeLayer : UIBase
{

    /// <summary>
    /// Lock state for one side of the trade; MytradeType and OthertradeType start unlocked and are
    /// set to Lock only in ReturnLock, never back.
    /// </summary>
    enum TradeType
    {
        NoneLock,
        Lock
    }

    /// <summary>
    /// Object id that AddTradeItem and the money button treat as the currency entry rather than a
    /// bag item, so it never gets a listed row of its own.
    /// </summary>
    private const uint TongBaoObjectId = 669;

    /// <summary>
    /// Rows for the local player's listed items, keyed by qwThisID; OpenBagSold skips any bag entry
    /// whose id is here, so listed items drop out of the add list.
    /// </summary>
    private Dictionary<uint, Menu> mytradeDic = new Dictionary<uint, Menu>();

    /// <summary>
    /// Same mapping for the other player's listed items; DeleteTradeItem uses it to find the row to
    /// drop.
    /// </summary>
    private Dictionary<uint, Menu> otherDic = new Dictionary<uint, Menu>();

    /// <summary>
    /// qwThisID to dwObjectID for both sides' listed items; DeleteTradeItem looks names up here,
    /// and no method in this class removes entries.
    /// </summary>
    private Dictionary<uint, uint> FindObejctId = new Dictionary<uint, uint>();

    private TradeType MytradeType = TradeType.NoneLock;

    private TradeType OthertradeType = TradeType.NoneLock;

    /// <summary>
    /// Menu that OnInputNumBack returns to: the bag row set in OnBagItemClick, or a listed row set
    /// when that row is clicked.
    /// </summary>
    private Menu curItemMenu;

    private Menu MyTradeMenu;
    private Menu MyMoneyMenu;
    private Menu MyItemMenu;
    private MenuButton cancelTradeBtn;
    private MenuButton AddItemBtn;
    private MenuButton MyMoneyBtn;
    private MenuButton UnSlingBtn;

    private Menu OtherTradeMenu;
    private Menu OtherItemMenu;
    private Menu OtherMoneyMenu;
    private Menu toolOptionList;

    private MenuButton OtherStrBtn;
    private MenuButton lockBtn;
    private MenuButton enSureBtn;

    private MenuInputField MyMoneyInput;
    private MenuInputField ItemNumInput;

    /// <summary>
    /// Bag entry chosen for listing; its dwNum is the owned count that the quantity input clamps to
    /// and checks against.
    /// </summary>
    private ItemClientCmd.stClientObject curObj;

    /// <summary>
    /// Seven category menus under AddItemBtn, indexed by the item's bBagType; null until
    /// OpenBagSold first runs, which KeyBoardEvent checks for.
    /// </summary>
    private Menu[] menuArray;

    /// <summary>
    /// Set by TradeSure; the layer closes only when both are true.
    /// </summary>
    private bool mysure = false;
    private bool othersure = false;

    /// <summary>
    /// Last currency amount the other player offered, voiced when OtherMoneyMenu gains focus.
    /// </summary>
    private uint othermoney = 0;
    /// <summary>
    /// Scratch copy of curObj.dwNum, kept while a command's count is overwritten with the amount to
    /// send.
    /// </summary>
    private uint ItemNum = 0;
    public string targetName;

    public PlayerTradeLayer()
    {
        order = 1;
    }
    protected override void Init()
    {
        // Title row; the top-level rows all get OnBackNull, an empty handler, as their back
        // action.
        CreateMenu($"正在与{targetName}交易", $"Trading with {targetName}").onback = OnBackNull;
        MyTradeMenu = CreateMenu();
        MyTradeMenu.menuList = new List<Menu>();
        // The speech reads MytradeType when the row gains focus, so it reports the lock state
        // current at that moment.
        MyTradeMenu.onfocus = () =>
        {
            GlobalBehaviour.GetInstance.PlayTts($"我的交易物品{((MytradeType == TradeType.NoneLock) ? "未锁定" : "已锁定")}", $"My trading items {((MytradeType == TradeType.NoneLock) ? "Unlocked" : "Locked")}");
        };
        MyTradeMenu.onback = OnBackNull;
        OtherTradeMenu = CreateMenu();
        OtherTradeMenu.menuList = new List<Menu>();
        OtherTradeMenu.onfocus = () =>
        {
            GlobalBehaviour.GetInstance.PlayTts($"对方交易物品{((OthertradeType == TradeType.NoneLock) ? "未锁定" : "已锁定")}", $"Trading items of the other {((OthertradeType == TradeType.NoneLock) ? "Unlocked" : "Locked")}");
        };
        OtherTradeMenu.onback = OnBackNull;
        // The focus handler uses MyMoneyInput, which is created below; it is only read when the
        // handler runs, after Init has assigned it.
        MyMoneyMenu = CreateMenu(null, null, MyTradeMenu);
        MyMoneyMenu.onfocus = () =>
        {
            GlobalBehaviour.GetInstance.PlayTts($"交易通宝{MyMoneyInput.text}，当前拥有通宝{GlobalData.GetInstance.TongBao}，{((MytradeType == TradeType.NoneLock) ? "点击更改" : "不可更改")}",
            $"currency to trade: {MyMoneyInput.text}. Owning Currency: {GlobalData.GetInstance.TongBao}. {((MytradeType == TradeType.NoneLock) ? "Click change" : "Can not be change")}");
        };
        MyMoneyMenu.onclick = () =>
        {
            // Once the local side is locked, the amount can no longer be edited.
            if (MytradeType == TradeType.Lock) return;
            JumpMenu(MyMoneyInput);
        };
        MyMoneyInput = CreateMenuInputField("通宝", "Currency", MyMoneyMenu, 9, InputField.ContentType.IntegerNumber, "", true);
        // While TongBaoBan is above zero, leaving the input is refused with the debt message and
        // no jump is made.
        MyMoneyInput.onback = () =>
        {
            if (GlobalData.GetInstance.TongBaoBan > 0)
            {
                GlobalBehaviour.GetInstance.PlayTts("你有未抵扣的通宝债款，不能将道具交易给其他玩家", "You can't trade props to other players because you have Currency debts that you haven't deducted.");
                return;
            }
            JumpMenu(MyMoneyMenu);
        };
        CreateMenuButton("最大数量", "Max quantity", MyMoneyMenu, () =>
        {
            if (GlobalData.GetInstance.TongBaoBan > 0)
            {
                GlobalBehaviour.GetInstance.PlayTts("你有未抵扣的通宝债款，不能将道具交易给其他玩家", "You can't trade props to other players because you have Currency debts that you haven't deducted.");
                return;
            }
            // Asks for confirmation before filling the input with the full TongBao balance;
            // nothing is sent until Sure is pressed.
            UIBase.CreateMakeSure(
                       $"你当前拥有{GlobalData.GetInstance.TongBao}通宝，确定要全部交易吗",
                       $"You currently have {GlobalData.GetInstance.TongBao} Currency. Are you sure you want to enter all of Currency",
                       () =>
            {
                MyMoneyInput.text = GlobalData.GetInstance.TongBao.ToString();
            });
        }).onback = () => { JumpMenu(MyMoneyMenu); };

        MyMoneyBtn = CreateMenuButton("确定", "Sure", MyMoneyMenu, () =>
        {
            // Checks the entered amount against the balance before sending. Example: with 100
            // owned, 150 triggers the re-enter prompt and clears the field, while 40 sends a
            // currency entry of 40.
            int tongbao = -1;
            int.TryParse(MyMoneyInput.text, out tongbao);
            if (tongbao < 0)
            {
                GlobalBehaviour.GetInstance.PlayMsgTts("你输入的数量有误，请重新输入", () =>
                {
                    MyMoneyInput.text = "";
                    JumpMenu(MyMoneyInput);
                });
                return;
            }
            if (tongbao > GlobalData.GetInstance.TongBao)
            {
                GlobalBehaviour.GetInstance.PlayMsgTts($"你输入的数量已超出{GlobalData.GetInstance.TongBao}，请重新输入",
                $"The quantity you entered has exceeded {GlobalData.GetInstance.TongBao}, please re-enter",
                () =>
                {
                    MyMoneyInput.text = "";
                    JumpMenu(MyMoneyInput);
                });
                return;
            }
            // The currency goes out as a trade object with id TongBaoObjectId; the input text is
            // set from the echoed command in AddTradeItem, not here.
            ItemClientCmd.stAddObjectTradeClientCmd cmd = new ItemClientCmd.stAddObjectTradeClientCmd();
            ItemClientCmd.stClientObject obj = new ItemClientCmd.stClientObject();
            obj.dwNum = (uint)tongbao;
            obj.dwObjectID = TongBaoObjectId;
            cmd.stObject = obj;
            cmd.user_id = RoleController.GetInstance.id;
            NetClient.ClientSendCommand(cmd);
        });
        MyMoneyBtn.onback = () => { JumpMenu(MyMoneyMenu); };

        // A currency debt or the local side's own lock blocks opening the category list; otherwise
        // focus moves to its first category.
        AddItemBtn = CreateMenuButton("添加交易物品", "Add the trade item button", MyTradeMenu, () =>
        {
            if (GlobalData.GetInstance.TongBaoBan > 0)
            {
                GlobalBehaviour.GetInstance.PlayTts("你有未抵扣的通宝债款，不能将道具交易给其他玩家", "You can't trade props to other players because you have Currency debts that you haven't deducted.");
                return;
            }
            if (MytradeType == TradeType.Lock)
            {
                GlobalBehaviour.GetInstance.PlayMsgTts("你已锁定交易,不能再添加物品", "You have locked the trade, and you can't add anything again");
                return;
            }
            OpenChild(AddItemBtn);
        });

        AddItemBtn.menuList = new List<Menu>();


        // Hidden quantity panel that OnBagItemClick jumps into when the chosen bag entry holds
        // more than one.
        toolOptionList = CreateMenu();
        toolOptionList.menuList = new List<Menu>();
        HideMenu(toolOptionList);

        ItemNumInput = CreateMenuInputField("交易数量", "Transaction quantity", toolOptionList, 9, InputField.ContentType.IntegerNumber, "", true);
        ItemNumInput.onback = OnInputNumBack;
        // Clamps the typed amount down to the owned count. Example: with 5 owned, entering 8
        // leaves 5 in the field.
        ItemNumInput.onEndEdit = (input) =>
          {
              int num = 0;
              int.TryParse(input, out num);
              if (num > curObj.dwNum)
              {
                  ItemNumInput.text = curObj.dwNum.ToString();
              }
          };
        CreateMenuButton("最大数量", "Max quantity", toolOptionList, () =>
        {
            ItemNumInput.text = curObj.dwNum.ToString();
        }).onback = OnInputNumBack;

        CreateMenuButton("确定", "Sure", toolOptionList, () =>
        {
            // Amounts below 1 or above the owned count re-prompt; only a value from 1 to dwNum is
            // sent.
            int num = 0;
            int.TryParse(ItemNumInput.text, out num);
            if (num < 1)
            {
                GlobalBehaviour.GetInstance.PlayMsgTts("你输入的数量有误，请重新输入", "The quantity you entered is incorrect, please re-enter", () =>
                {
                    ItemNumInput.text = "";
                    JumpMenu(ItemNumInput);
                });
            }
            else if (num > curObj.dwNum)
            {
                GlobalBehaviour.GetInstance.PlayMsgTts("你输入的数量已超出，请重新输入", "The quantity you entered has exceeded, please re-enter", () =>
                {
                    ItemNumInput.text = "";
                    JumpMenu(ItemNumInput);
                });
            }
            else
            {
                ItemClientCmd.stAddObjectTradeClientCmd cmd = new ItemClientCmd.stAddObjectTradeClientCmd();
                cmd.user_id = RoleController.GetInstance.id;
                // Sends the chosen count but first saves the full count in ItemNum and writes it
                // back to curObj afterward, so curObj still holds the owned amount whether this
                // assignment shares or copies it.
                cmd.stObject = curObj;
                ItemNum = cmd.stObject.dwNum;
                cmd.stObject.dwNum = (uint)num;
                NetClient.ClientSendCommand(cmd);
                curObj.dwNum = ItemNum;
                // Returns to the category list; the listed row itself appears when AddTradeItem
                // handles the echoed command.
                JumpMenu(AddItemBtn);
            }
            // Runs on every branch, so the field is empty on the next visit.
            ItemNumInput.text = string.Empty;
        }).onback = OnInputNumBack;

        // Other side's currency row; othermoney is updated by AddTradeItem.
        OtherMoneyMenu = CreateMenu(null, null, OtherTradeMenu);
        OtherMoneyMenu.onfocus = () =>
        {
            GlobalBehaviour.GetInstance.PlayTts($"通宝{othermoney},{((OthertradeType == TradeType.NoneLock) ? "未锁定" : "已锁定")}", $"currency{othermoney},{((OthertradeType == TradeType.NoneLock) ? "UnLock" : "Lock")}");
        };

        //常规

        lockBtn = CreateMenuButton("锁定交易", "Lockout transaction", null, () =>
        {
            // Locking only sends the commit command; the lock state changes in ReturnLock when the
            // command comes back.
            ItemClientCmd.stCommitTradeClientCmd cmd = new ItemClientCmd.stCommitTradeClientCmd();
            cmd.dwUserTempID = RoleController.GetInstance.id;
            NetClient.ClientSendCommand(cmd);
        });
        lockBtn.onback = OnBackNull;
        cancelTradeBtn = CreateMenuButton("取消交易", "Cancel transaction", null, () =>
        {
            CancelTrade();
        });
        cancelTradeBtn.onback = OnBackNull;
        // OpenBagSold clears and refills AddItemBtn's children, so it has to run after AddItemBtn
        // has been created above.
        OpenBagSold();
        FocusCurMenu();
    }

    private void OnBackNull()
    {
    }

    /// <summary>
    /// Back from the quantity panel: clears the typed amount and returns to curItemMenu.
    /// </summary>
    void OnInputNumBack()
    {
        ItemNumInput.text = string.Empty;
        JumpMenu(curItemMenu);
    }
    /// <summary>
    /// Rebuilds the add-item categories from the bag by clearing AddItemBtn's children, making
    /// seven category menus and adding a row for each eligible bag entry. It runs again after each
    /// of the local player's adds or removals, so listed items drop out and removed ones come back.
    /// </summary>
    public void OpenBagSold()
    {
        DelAllMenu(AddItemBtn);
        menuArray = new Menu[7];
        // The loop runs j from 0 to 5; at j 3 it creates slot 6 first, so the children under
        // AddItemBtn are ordered 0, 1, 2, 6, 3, 4, 5 while each slot still matches a bBagType.
        for (int j = 0; j < menuArray.Length - 1; j++)
        {
            if (j == 3)
            {
                menuArray[6] = CreateMenu(null, null, AddItemBtn);
            }
            menuArray[j] = CreateMenu(null, null, AddItemBtn);
        }
        Menu equipmentMenu = menuArray[0]; //装备
        equipmentMenu.menuList = new List<Menu>();
        // Each category voices its current row count when focused, read from menuList at that
        // moment.
        equipmentMenu.onfocus = () =>
        {
            GlobalBehaviour.GetInstance.PlayTts("装备列表，共" + equipmentMenu.menuList.Count.ToString() + "项", "Equipments list, count " + equipmentMenu.menuList.Count.ToString());
        };

        Menu usableMenu = menuArray[1]; //可使用
        usableMenu.menuList = new List<Menu>();
        usableMenu.onfocus = () =>
        {
            GlobalBehaviour.GetInstance.PlayTts("可使用道具列表，共" + usableMenu.menuList.Count.ToString() + "项", "Usable props list, count " + usableMenu.menuList.Count.ToString());
        };

        Menu drugMenu = menuArray[2]; //药品
        drugMenu.menuList = new List<Menu>();
        drugMenu.onfocus = () =>
        {
            GlobalBehaviour.GetInstance.PlayTts("药品列表，共" + drugMenu.menuList.Count.ToString() + "项", "Drugs list, count " + drugMenu.menuList.Count.ToString());
        };

        Menu materialProductMenu = menuArray[6]; //生产材料
        materialProductMenu.menuList = new List<Menu>();
        materialProductMenu.onfocus = () =>
        {
            GlobalBehaviour.GetInstance.PlayTts("生产材料列表，共" + materialProductMenu.menuList.Count.ToString() + "项", "Production Materials list, count " + materialProductMenu.menuList.Count.ToString());
        };

        Menu materialMenu = menuArray[3]; //材料
        materialMenu.menuList = new List<Menu>();
        materialMenu.onfocus = () =>
        {
            GlobalBehaviour.GetInstance.PlayTts("其他材料列表，共" + materialMenu.menuList.Count.ToString() + "项", "Other Materials list, count " + materialMenu.menuList.Count.ToString());
        };

        Menu stoneMenu = menuArray[4]; //魂石
        stoneMenu.menuList = new List<Menu>();
        stoneMenu.onfocus = () =>
        {
            GlobalBehaviour.GetInstance.PlayTts("魂石列表，共" + stoneMenu.menuList.Count.ToString() + "项", "Stones list, count " + stoneMenu.menuList.Count.ToString());
        };

        Menu zhanlingMenu = menuArray[5]; //战灵
        zhanlingMenu.menuList = new List<Menu>();
        zhanlingMenu.onfocus = () =>
        {
            GlobalBehaviour.GetInstance.PlayTts("战灵列表，共" + zhanlingMenu.menuList.Count.ToString() + "项", "War spirit list, count " + zhanlingMenu.menuList.Count.ToString());
        };

        // Bag entries are walked in ascending dwObjectID order.
        foreach (var item in GlobalData.GetInstance.propertyInfoDic.OrderBy((x) => { return x.Value.dwObjectID; }).ToDictionary((x) => { return x.Key; }, (x) => { return x.Value; }))
        {
            // Only bind values 0 and 2 are listed; entries with any other value never get a row.
            if (item.Value.bind == 0 || item.Value.bind == 2) //只能上架未绑定的道具
            {
                //已上架的不显示
                if (!mytradeDic.ContainsKey(item.Value.qwThisID))
                {
                    // Entries with no ObjectBase are skipped, and so are bag types the switch does
                    // not match, since tempMenu stays null for them.
                    ObjectBase obj = CTableManagerSys.GetObjectBase(item.Value.dwObjectID);
                    if (obj != null)
                    {
                        Menu tempMenu = null;
                        BagLayer.enumBagType enumBagType = (BagLayer.enumBagType)obj.bBagType;
                        switch (enumBagType)
                        {
                            case BagLayer.enumBagType.eTypeEquip:
                                string name = null;
                                string eqname = null;
                                string quanlity = GlobalData.GetInstance.GetStateStr(obj.dwRareSign);
                                name = obj.strName + "，品质" + quanlity;
                                eqname = obj.strName + ", quality " + quanlity;
                                if (item.Value.bind == 1 || item.Value.bind == 3)
                                {
                                    name += "，已绑定";
                                    eqname += ",bound";
                                }
                                else if (item.Value.bind == 4 || item.Value.bind == 5)
                                {
                                    name += "，已灵魂绑定";
                                    eqname += ",soul bound";
                                }
                                else
                                {
                                    name += "，未绑定";
                                    eqname += ",unbound";
                                }
                                name += "，" + obj.strDesc;
                                eqname += "," + obj.strDesc;
                                // Equipment rows speak the name, the rarity text from dwRareSign,
                                // the bind state and the description.
                                tempMenu = CreateMenu(name, eqname, menuArray[(int)obj.bBagType]);
                                break;
                            case BagLayer.enumBagType.eTypeUsable:
                            case BagLayer.enumBagType.eTypeDrug:
                            case BagLayer.enumBagType.eTypeMaterial:
                            case BagLayer.enumBagType.eTypeStone:
                            case BagLayer.enumBagType.eTypeMaterialProduct:
                                // For stackable types the row also speaks the count; a bind value
                                // of 2 or 3 adds the extra quality tag.
                                string ustr = $"{obj.strName}，{item.Value.dwNum}个，{((item.Value.bind == 0 || item.Value.bind == 2) ? "未" : "已")}绑定，{((item.Value.bind == 2 || item.Value.bind == 3) ? "精品，" : null)}{obj.strDesc}";
                                string uenstr = $"{obj.strName}, {item.Value.dwNum}, {((item.Value.bind == 0 || item.Value.bind == 2) ? "unbound" : "bound")}, {((item.Value.bind == 2 || item.Value.bind == 3) ? "delicately, " : null)}{obj.strDesc}";
                                tempMenu = CreateMenu(ustr, uenstr, menuArray[(int)obj.bBagType]);
                                break;
                            case BagLayer.enumBagType.eTypeZhanling:
                                string zstr = $"{obj.strName}，{item.Value.dwNum}个，{((item.Value.bind == 0 || item.Value.bind == 2) ? "未" : "已")}绑定，{obj.strDesc}";
                                string zenstr = $"{obj.strName}, {item.Value.dwNum}, {((item.Value.bind == 0 || item.Value.bind == 2) ? "unbound" : "bound")}, {obj.strDesc}";
                                tempMenu = CreateMenu(zstr, zenstr, menuArray[(int)obj.bBagType]);
                                break;
                        }
                        if (tempMenu != null)
                        {
                            // Per-row options are created on the first click only, because IsEmpty
                            // prevents duplicates on later clicks; focus then goes to the first
                            // option.
                            tempMenu.onclick = () =>
                            {
                                if (tempMenu.IsEmpty)
                                {
                                    CreateMenu("查看详情", "View details", tempMenu).onclick = () =>
                                    {
                                        GlobalBehaviour.GetInstance.LoadUI<ObjectDetailLayer>().SetItem(item.Value);
                                    };
                                    CreateMenu("加入交易", "Add to Trade List ", tempMenu).onclick = () =>
                                    {
                                        OnBagItemClick(item.Value, tempMenu, obj);
                                    };
                                }
                                JumpMenu(tempMenu.menuList[0]);
                            };
                            // Back from a bag row returns to its category.
                            tempMenu.onback = () => { JumpMenu(tempMenu.parentMenu); };
                        }
                    }
                }
            }
        }
    }


    /// <summary>
    /// 将添加道具显示到界面上
    /// </summary>
    /// <param name="cmd"></param>
    public void AddTradeItem(ItemClientCmd.stAddObjectTradeClientCmd cmd)
    {
        // Handles an echoed add. For the local player it lists the item under MyTradeMenu, records
        // it in mytradeDic and FindObejctId and rebuilds the bag lists; for the other player it
        // lists the item under OtherTradeMenu. Currency entries only update the amount.
        ObjectBase obj = CTableManagerSys.GetObjectBase(cmd.stObject.dwObjectID);
        Menu tempMenu = null;
        if (cmd.user_id == RoleController.GetInstance.id)
        {
            // A currency update sets the input text from the confirmed amount and returns focus to
            // the money row.
            if (cmd.stObject.dwObjectID == TongBaoObjectId) //修改通宝
            {
                GlobalBehaviour.GetInstance.PlayTts($"已将通宝更改为{cmd.stObject.dwNum}");
                MyMoneyInput.text = cmd.stObject.dwNum.ToString();
                JumpMenu(MyMoneyMenu);
                return;
            }
            tempMenu = InsertMenu($"{cmd.stObject.dwNum}个{obj.strName}已上架", $"{cmd.stObject.dwNum}个{obj.strName}已上架", MyTradeMenu);
            tempMenu.menuList = new List<Menu>();
            mytradeDic[cmd.stObject.qwThisID] = tempMenu;
            FindObejctId[cmd.stObject.qwThisID] = cmd.stObject.dwObjectID;
            // Rebuilding after the entry is recorded in mytradeDic removes the just-listed item
            // from the bag lists; focus then returns to the category at AddItemBtn.curIndex.
            OpenBagSold();
            GlobalBehaviour.GetInstance.PlayTts($"{cmd.stObject.dwNum}个{obj.strName}已添加到交易物品");
            if (AddItemBtn.menuList.Count > 0)
            {
                JumpMenu(AddItemBtn.menuList[AddItemBtn.curIndex], false);
            }
            else
            {
                JumpMenu(AddItemBtn, false);
            }

            BagLayer.enumBagType bagType = (BagLayer.enumBagType)obj.bBagType;
            // Equipment and zhanling rows get detail and remove options; other listed rows get
            // none, so clicking them sends the remove command at once.
            if (bagType == BagLayer.enumBagType.eTypeEquip || bagType == BagLayer.enumBagType.eTypeZhanling)
            {
                CreateMenuButton("详细信息", "detail information", tempMenu).onclick = () =>
                {
                    GlobalBehaviour.GetInstance.LoadUI<ObjectDetailLayer>().SetItem(cmd.stObject);
                };

                CreateMenuButton("取下交易", "Take off the transaction", tempMenu, () =>
                {
                    ItemClientCmd.stRemoveObjectTradeClientCmd removeCmd = new ItemClientCmd.stRemoveObjectTradeClientCmd();
                    removeCmd.user_id = cmd.user_id;
                    removeCmd.object_id = cmd.stObject.qwThisID;
                    NetClient.ClientSendCommand(removeCmd);
                });
            }

            // Remembers the row as curItemMenu, then either opens its options or, when it has
            // none, requests its removal.
            tempMenu.onclick = () =>
            {
                curItemMenu = tempMenu;
                if (tempMenu.menuList.Count > 0)
                {
                    JumpMenu(tempMenu.menuList[0]);
                }
                else
                {
                    ItemClientCmd.stRemoveObjectTradeClientCmd removeCmd = new ItemClientCmd.stRemoveObjectTradeClientCmd();
                    removeCmd.user_id = cmd.user_id;
                    removeCmd.object_id = cmd.stObject.qwThisID;
                    NetClient.ClientSendCommand(removeCmd);
                }
            };
        }
        else
        {
            // The other side's currency is stored only for the OtherMoneyMenu focus speech; no row
            // is added.
            if (cmd.stObject.dwObjectID == TongBaoObjectId)
            {
                GlobalBehaviour.GetInstance.PlayTts($"对方已将通宝更改为{cmd.stObject.dwNum}");
                othermoney = cmd.stObject.dwNum;
                return;
            }
            GlobalBehaviour.GetInstance.PlayTts($"对方已将{cmd.stObject.dwNum}个{CTableManagerSys.GetObjectBase(cmd.stObject.dwObjectID).strName}已添加到交易物品");
            tempMenu = InsertMenu($"{cmd.stObject.dwNum}个{obj.strName}已上架", $"{cmd.stObject.dwNum}个{obj.strName}已上架", OtherTradeMenu);
            otherDic[cmd.stObject.qwThisID] = tempMenu;
            FindObejctId[cmd.stObject.qwThisID] = cmd.stObject.dwObjectID;
            BagLayer.enumBagType bagType = (BagLayer.enumBagType)obj.bBagType;
            // On the other side, only equipment and zhanling rows open the detail layer when
            // clicked.
            if (bagType == BagLayer.enumBagType.eTypeEquip || bagType == BagLayer.enumBagType.eTypeZhanling)
            {
                tempMenu.onclick = () =>
                {
                    GlobalBehaviour.GetInstance.LoadUI<ObjectDetailLayer>().SetItem(cmd.stObject);
                };
            }
        }
    }

    /// <summary>
    /// Returns the recorded dwObjectID for a qwThisID, or 0 when none is recorded.
    /// </summary>
    private uint FindObjectID(uint uuid)
    {
        if (FindObejctId.ContainsKey(uuid))
        {
            return FindObejctId[uuid];
        }
        return 0;
    }

    /// <summary>
    /// 将添加道具从界面上移除
    /// </summary>
    /// <param name="cmd"></param>
    public void DeleteTradeItem(ItemClientCmd.stRemoveObjectTradeClientCmd cmd)
    {
        // Handles an echoed removal by voicing the item name and dropping the row and its
        // dictionary entry. For the local player it also rebuilds the bag lists so the item can be
        // listed again, then focuses MyTradeMenu's first row, or says the list is empty.
        Menu tempMenu;
        if (cmd.user_id == RoleController.GetInstance.id)
        {
            GlobalBehaviour.GetInstance.PlayTts($"已将{CTableManagerSys.GetObjectBase(FindObjectID(cmd.object_id)).strName}移除出交易物品");
            if (mytradeDic.TryGetValue(cmd.object_id, out tempMenu))
            {
                MyTradeMenu.menuList.Remove(tempMenu);
                mytradeDic.Remove(cmd.object_id);
                OpenBagSold();//添加一次
                OpenChild(MyTradeMenu);
            }
        }
        else
        {
            GlobalBehaviour.GetInstance.PlayTts($"对方已将{CTableManagerSys.GetObjectBase(FindObjectID(cmd.object_id)).strName}移除出交易物品");
            if (otherDic.TryGetValue(cmd.object_id, out tempMenu))
            {
                OtherTradeMenu.menuList.Remove(tempMenu);
                otherDic.Remove(cmd.object_id);
            }
        }
    }
    //取消交易
    public void OtherCancelTrade(ItemClientCmd.stCancelTradeClientCmd cmd)
    {
        // A cancel from either side closes the layer; only the spoken text differs.
        if (cmd.dwUserTempID == GlobalData.GetInstance.RoleInfo.dwUserTempID)
        {
            GlobalBehaviour.GetInstance.PlayMsgTts("您已取消交易", "You have cancelled the transaction.");
        }
        else
        {
            GlobalBehaviour.GetInstance.PlayMsgTts("对方已取消交易", "The other player has cancelled the transaction.");
        }
        DestoryMenu();
    }

    /// <summary>
    /// Only sends the cancel; the layer itself is closed by OtherCancelTrade.
    /// </summary>
    void CancelTrade()
    {
        ItemClientCmd.stCancelTradeClientCmd cmd = new ItemClientCmd.stCancelTradeClientCmd();
        cmd.dwUserTempID = RoleController.GetInstance.id;
        NetClient.ClientSendCommand(cmd);
    }

    /// <summary>
    /// 锁定交易
    /// </summary>
    /// <param name="cmd"></param>
    public void ReturnLock(ItemClientCmd.stCommitTradeClientCmd cmd)
    {
        // Records a lock. Whichever side's lock arrives second inserts the confirm button just
        // before cancelTradeBtn and focuses it. Example: the other side locks first, which only
        // plays the notice; the local lock arriving later makes the button appear. The local lock
        // also hides the lock and add buttons so nothing more can be offered.
        if (cmd.dwUserTempID == RoleController.GetInstance.id) //确认自己
        {
            MytradeType = TradeType.Lock;
            HideMenu(lockBtn);
            HideMenu(AddItemBtn);
            if (OthertradeType == TradeType.Lock) //对方已经锁定
            {
                enSureBtn = InsertMenuButton(cancelTradeBtn.parentMenu.menuList.IndexOf(cancelTradeBtn), "确认交易", "Confirm the transaction", null, () =>
                {
                    ItemClientCmd.stFinishTradeClientCmd cmd = new ItemClientCmd.stFinishTradeClientCmd();
                    cmd.dwUserTempID = RoleController.GetInstance.id;
                    NetClient.ClientSendCommand(cmd);
                });
                enSureBtn.onback = () => { };
                JumpMenu(enSureBtn);
            }
        }
        else
        {
            OthertradeType = TradeType.Lock;
            GlobalBehaviour.GetInstance.PlayTts("对方已锁定交易", "The other player has locked in the transaction");
            if (MytradeType == TradeType.Lock)
            {
                enSureBtn = InsertMenuButton(cancelTradeBtn.parentMenu.menuList.IndexOf(cancelTradeBtn), "确认交易", "Confirm the transaction", null, () =>
                {
                    ItemClientCmd.stFinishTradeClientCmd cmd = new ItemClientCmd.stFinishTradeClientCmd();
                    cmd.dwUserTempID = RoleController.GetInstance.id;
                    NetClient.ClientSendCommand(cmd);
                });
                enSureBtn.onback = () => { };
                JumpMenu(enSureBtn);
            }
        }
    }

    /// <summary>
    /// Records a confirmation; once both mysure and othersure are true, the completion message
    /// plays and the layer is destroyed.
    /// </summary>
    public void TradeSure(ItemClientCmd.stFinishTradeClientCmd cmd)
    {
        if (cmd.dwUserTempID != RoleController.GetInstance.id)
        {
            GlobalBehaviour.GetInstance.PlayMsgTts("对方已确认交易", "The other player has confirmed the transaction.");
            othersure = true;
        }
        else
        {
            GlobalBehaviour.GetInstance.PlayMsgTts("你已确认交易", "You have confirmed the transaction.");
            mysure = true;
            // Focus moves to MyTradeMenu before the confirm button is hidden, so it does not stay
            // on a hidden row.
            JumpMenu(MyTradeMenu);
            HideMenu(enSureBtn);
        }
        if (othersure && mysure)
        {
            GlobalBehaviour.GetInstance.PlayMsgTts("交易已经完成", "The transaction has been completed.");
            DestoryMenu();
        }
    }

    /// <summary>
    /// Also destroys an open ObjectDetailLayer, so a detail view opened from a trade row does not
    /// outlive the trade.
    /// </summary>
    private void DestoryMenu()
    {
        if (GlobalBehaviour.GetInstance.GetUILayer<ObjectDetailLayer>() != null)
        {
            UnityEngine.Object.Destroy(GlobalBehaviour.GetInstance.GetUILayer<ObjectDetailLayer>().gameObject);
        }
        UnityEngine.Object.Destroy(gameObject);
    }

    /// <summary>
    /// Lists a bag entry. A count of 1 is sent at once and the full count is then restored to
    /// curObj; larger stacks go to the quantity input, which relies on the curObj and curItemMenu
    /// set here.
    /// </summary>
    private void OnBagItemClick(ItemClientCmd.stClientObject obj, Menu menu, ObjectBase item)
    {
        curObj = obj;
        curItemMenu = menu;
        if (obj.dwNum == 1)
        {
            ItemClientCmd.stAddObjectTradeClientCmd cmd = new ItemClientCmd.stAddObjectTradeClientCmd();
            cmd.stObject = curObj;
            ItemNum = cmd.stObject.dwNum;
            cmd.stObject.dwNum = 1;
            NetClient.ClientSendCommand(cmd);
            curObj.dwNum = ItemNum;
        }
        else
        {
            JumpMenu(ItemNumInput);
        }
    }

    /// <summary>
    /// Jumps to the child at index of temp, or instead speaks that the list is empty when temp has
    /// no children.
    /// </summary>
    public void OpenChild(Menu temp, int index = 0)
    {
        if (temp.IsEmpty)
        {
            GlobalBehaviour.GetInstance.PlayTts("列表为空", "The list is empty");
            return;
        }
        JumpMenu(temp.menuList[index]);
    }

    /// <summary>
    /// With Shift held, Left or Right moves the focus ten rows within whichever category menu holds
    /// it, playing a select sound and, near the ends, an edge sound.
    /// </summary>
    protected override void KeyBoardEvent()
    {
        base.KeyBoardEvent();

        if (!JoystickInput.anyJoyDown)
            return;

        // menuArray is built by OpenBagSold; before that there are no categories to page through.
        if (menuArray == null)
            return;
        if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
        {
            if (Input.GetKeyDown(KeyCode.LeftArrow))
            {
                foreach (var item in menuArray)
                {
                    if (IsFocusInMenu(item))
                    {
                        // Example: curIndex 12 becomes 2 with no edge sound; 8 becomes -2, which
                        // is at or below 0, so the edge sound also plays.
                        item.curIndex -= 10;
                        AudioManager.GetInstance.PlayAudio("Sound/System/left_select", AudioManager.AudioType.twonormal);
                        if (item.curIndex <= 0)
                        {
                            AudioManager.GetInstance.PlayAudio("Sound/System/edge", AudioManager.AudioType.twonormal);
                        }
                        FocusCurMenu();
                        return;
                    }
                }
                // Shift+Left while the focus is in no category ends the handling with no change.
                return;
            }
            else if (Input.GetKeyDown(KeyCode.RightArrow))
            {
                foreach (var item in menuArray)
                {
                    if (IsFocusInMenu(item))
                    {
                        // Example: in a list of 15, curIndex 5 becomes 15, at or past the last
                        // index 14, so the edge sound plays; 2 becomes 12 and does not.
                        item.curIndex += 10;
                        AudioManager.GetInstance.PlayAudio("Sound/System/right_select", AudioManager.AudioType.twonormal);
                        if (item.curIndex >= item.menuList.Count - 1)
                        {
                            AudioManager.GetInstance.PlayAudio("Sound/System/edge", AudioManager.AudioType.twonormal);
                        }
                        FocusCurMenu();
                        return;
                    }
                }
            }
        }


    }
}
