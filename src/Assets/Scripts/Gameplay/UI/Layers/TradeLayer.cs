/*
 * Builds the voice-driven auction screen, where the player browses other players' stalls, lists
 * bag items for sale and cancels their own listings. InitMenuButton and Init build a fixed menu
 * tree of categories, search filters and purchase and sale prompts. Server replies are stored in
 * GlobalData and brought in through UpdateItems, ReclaimItem and DeleteItem, which rebuild child
 * menus. The cur* fields and MaxBuyNum record the row picked last, so the shared price, quantity
 * and confirm menus act on it. The page and lastpage fields decide where focus lands after a page
 * turn.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

public class TradeLayer : UIBase
{
    public enum eAuctionType     //交易物品的类型
    {
        eAuctionType_cailiao = 1,   // 材料
        eAuctionType_leechdom = 2,    //药品
        eAuctionType_skillBook = 3, //技能书
        eAuctionType_stone = 4,   //魂石
        eAuctionType_zhanling = 5, //战灵

        eAuctionType_wuqi = 6, //武器
        eAuctionType_fabao = 7, //法宝
        eAuctionType_yifu = 8, //衣服
        eAuctionType_maozi = 9, //帽子
        eAuctionType_xie = 10,  //鞋子
        eAuctionType_shouzhuo = 11, //手镯
        eAuctionType_xianglian = 12, //项链
        eAuctionType_jiezhi = 13,    //戒指
        eAuctionType_other = 14,   //其它道具

        eAuctionType_fish = 15,  //鱼类
        eAuctionType_caiji = 16,   //采集物
        eAuctionType_paper = 17,   //打造图纸
        eAuctionType_qiling = 18, //器灵

        eAuctionType_equip = 102, //装备类型

        eAuctionType_max = 103,
    }

    /// <summary>
    /// Maps each category to its menu so that AddBuyItem can put query results under the menu for
    /// the current mTradeType.
    /// </summary>
    Dictionary<eAuctionType, Menu> allMenu;

    MenuButton baitanBtn;

    private MenuButton guangtanBtn;           //逛摊按钮
    private MenuButton soldBtn;              //售卖商品按钮
    private MenuButton InfoMenu;             //详细信息按钮

    private MenuButton buybutton;           //购买按钮
    private Menu typeMenu;

    /// <summary>
    /// The children are the player's own listings, rebuilt by ReclaimItem.
    /// </summary>
    private Menu checkMenu;             //查看出售商品按钮

    private Menu toolOptionList;         //出售物品界面
    private Menu buyOptionList;         //购买商品界面
    /// <summary>
    /// Starts at eAuctionType_max and is set by a category's onclick. SendInfoPage sends it as a
    /// byte, which holds every value up to 103.
    /// </summary>
    public eAuctionType mTradeType = eAuctionType.eAuctionType_max;  //商品类型
    /// <summary>
    /// Shared by the buy and sell flows: OnItemClick sets it to the listing's quantity and
    /// OnSoldItemClick to the bag stack's quantity. Every quantity input is checked against it.
    /// </summary>
    uint MaxBuyNum;
    private MenuInputField SoldMoneyInput;    //出售的价格
    private MenuInputField SoldnumInput;    //出售物品的数量
    private MenuInputField BuynumInput;    //购买物品的数量


    /// <summary>
    /// Auction id to row menu for the player's own listings, filled by ReclaimItem so that
    /// DeleteItem can find and remove one row.
    /// </summary>
    Dictionary<uint, Menu> StallDict = new Dictionary<uint, Menu>();

    /// <summary>
    /// Holds an auction id in the buy and cancel flows, but the bag object id (qwThisID) in the
    /// sell flow.
    /// </summary>
    uint curId;
    int curIndex;
    MailAuctionClientCmd.stAuctionInfo curAuctionInfo;

    /// <summary>
    /// Table record of the chosen item, used for its name in the confirmation text.
    /// </summary>
    ObjectBase curItem;

    /// <summary>
    /// The row that opened the option menus; back actions return focus to it.
    /// </summary>
    Menu curMenu;


    //起售物价，数量
    uint upmoney; //出售物品的单价
    int moneynum;
    int dwnum;
    int buynum;  //购买物品的数量

    /// <summary>
    /// The page shown before the last page-turn request. OpenChild compares it with page to pick
    /// the focus after the new page loads.
    /// </summary>
    int lastpage = 1; //最后时刻的页数
    int page = 1; //浏览页数

    public enum ApplyType
    {
        Last,
        Next,
        Null,
        Pre = Last,     //上一页（GlobalData 按此翻回上一页）
    };
    private ApplyType applytype = ApplyType.Null;
    /// <summary>
    /// Tells other code which way the last page-turn request went. It is reset to Null when the
    /// list is cleared or re-queried.
    /// </summary>
    public ApplyType applyType
    {
        get { return applytype; }
    }

    public TradeLayer()
    {
        order = 1;
    }

    /// <summary>
    /// Builds the browse tree under guangtanBtn: one menu per top-level category, eight equipment
    /// slots under the equipment menu, then the level, faction and grade filters. The filters only
    /// write GlobalData search fields, which SendInfoPage reads on the next query.
    /// </summary>
    void InitMenuButton()
    {
        if (allMenu != null)
        {
            allMenu.Clear();
        }
        allMenu = new Dictionary<eAuctionType, Menu>();

        // Top-level categories; equipment subtypes are attached to this equipment entry below
        // instead of to guangtanBtn.
        allMenu.Add(eAuctionType.eAuctionType_equip, CreateMenu("装备列表", "Equipments list", guangtanBtn)); 
        allMenu.Add(eAuctionType.eAuctionType_leechdom, CreateMenu("药品列表", "Drugs list", guangtanBtn));
        allMenu.Add(eAuctionType.eAuctionType_skillBook, CreateMenu("技能书", "SkillBook list", guangtanBtn));
        allMenu.Add(eAuctionType.eAuctionType_cailiao, CreateMenu("材料列表", "Materials list", guangtanBtn));
        allMenu.Add(eAuctionType.eAuctionType_stone, CreateMenu("魂石列表", "Stone list", guangtanBtn));
        allMenu.Add(eAuctionType.eAuctionType_zhanling, CreateMenu("战灵列表", "War Spirit list", guangtanBtn));
        allMenu.Add(eAuctionType.eAuctionType_fish, CreateMenu("鱼类列表", "Fish list", guangtanBtn));
        allMenu.Add(eAuctionType.eAuctionType_caiji, CreateMenu("采集列表", "Collection list", guangtanBtn));
        allMenu.Add(eAuctionType.eAuctionType_paper, CreateMenu("图纸列表","Forging drawing list", guangtanBtn));
        allMenu.Add(eAuctionType.eAuctionType_qiling, CreateMenu("器灵列表", "Equip spirit list", guangtanBtn));
        allMenu.Add(eAuctionType.eAuctionType_other, CreateMenu("其它道具列表", "Other props list", guangtanBtn));

        Menu equipMenu = allMenu[eAuctionType.eAuctionType_equip];
        allMenu.Add(eAuctionType.eAuctionType_wuqi, CreateMenu("武器", "arms", equipMenu));
        allMenu.Add(eAuctionType.eAuctionType_yifu, CreateMenu("衣服", "cloth", equipMenu));
        allMenu.Add(eAuctionType.eAuctionType_maozi, CreateMenu("帽子", "cap", equipMenu));
        allMenu.Add(eAuctionType.eAuctionType_xie, CreateMenu("鞋子", "shoes", equipMenu));
        allMenu.Add(eAuctionType.eAuctionType_shouzhuo, CreateMenu("手镯", "bracelet", equipMenu));
        allMenu.Add(eAuctionType.eAuctionType_xianglian, CreateMenu("项链", "necklace", equipMenu));
        allMenu.Add(eAuctionType.eAuctionType_jiezhi, CreateMenu("戒指", "ring", equipMenu));
        allMenu.Add(eAuctionType.eAuctionType_fabao, CreateMenu("法宝", "MagicWeapon", equipMenu));

        // Gives every category, parent or leaf, the same handler.
        foreach (var item in allMenu)
        {
            Menu temp = item.Value;
            temp.onclick = () =>
            {
                mTradeType = item.Key;
                // A menu with no children yet is a leaf still waiting for results: ask for page 1
                // and make it the target of UpdateItems. Once results have been added, another
                // click goes into the list instead of querying again.
                if (temp.IsEmpty)
                {
                    SendInfoPage(1);
                    typeMenu = temp;
                }
                else
                {
                    // For the equipment parent this enters its current slot submenu.
                    JumpMenu(temp.menuList[temp.curIndex]);
                }
            };
        }

        Menu lvMenu = CreateMenu(null, null, guangtanBtn);
        lvMenu.onfocus = () => {
            byte lv = GlobalData.GetInstance.serchMinLv;
            byte maxLv = GlobalData.GetInstance.serchMaxLv;
            // Says "no limit" when both bounds are equal or more than 10 apart. For example,
            // "Search All" stores 0 and 150 (a gap of 150), so it is read as no limit, while 30
            // and 39 is read as "30-39".
            string str = maxLv == lv || maxLv - lv > 10 ? "不限" : lv + "-" + maxLv;
            GlobalBehaviour.GetInstance.PlayTts("搜索等级，" + str, "Search level, " + str);
        };

        CreateMenu("不限", "Search All", lvMenu).onclick = () => {
            GlobalData.GetInstance.serchMinLv = 0;
            GlobalData.GetInstance.serchMaxLv = 150;
            JumpMenu(lvMenu);
        };

        // Makes fourteen ranges from 10-19 up to 140-149, each nine levels wide. Each loop copies
        // i into lv so every button keeps its own value.
        for (int i = 10; i < 150; i += 10)
        {
            int lv = i;
            CreateMenu(lv + "-" + (lv + 9) + "级", "Lv" + " " + lv + "-" + (lv + 9) + " ", lvMenu).onclick = () =>
            {
                GlobalData.GetInstance.serchMinLv = (byte)lv;
                GlobalData.GetInstance.serchMaxLv = (byte)(lv + 9);
                JumpMenu(lvMenu);
            };
        }

        Menu proMenu = CreateMenu(null, null, guangtanBtn);
        proMenu.onfocus = () => {
            // A value of 0 means no faction filter, the value stored by the "not limited" button.
            if(GlobalData.GetInstance.serchCard == 0)
            {
                GlobalBehaviour.GetInstance.PlayTts("搜索门派，不限", "Search Faction  not set ");
            }
            else
            {
                CardBase cb = CTableManagerSys.GetCardBase(GlobalData.GetInstance.serchCard);
                GlobalBehaviour.GetInstance.PlayTts("搜索门派，" + (cb == null ? "不限" : cb.strName), "Search Faction " + (cb == null ? " not set " : cb.strName));
            }
        };

        CreateMenu("不限", "not limited", proMenu).onclick = () =>
        {
            GlobalData.GetInstance.serchCard = 0;
            JumpMenu(proMenu);
        };

        CTableManagerSys.ExecEveryRecord<CardBase>((CardBase cb) =>
        {
            // Lists only cards with an odd dwID. SendInfoPage turns the chosen id into a
            // profession number with dwID / 2 + 1.
            if(cb.dwID%2 != 0)
            {
                CreateMenu(cb.strName,cb.strName, proMenu).onclick = () =>
                {
                    GlobalData.GetInstance.serchCard = cb.dwID;
                    JumpMenu(proMenu);
                };
            }
            return true;
        });

        // The index into this array is the grade value stored in serchResign. Index 0 means no
        // grade filter, and the buttons store 0 through 5.
        string[] stateResign = { "不限", "凡阶", "黄阶", "玄阶", "地阶", "天阶" };

        Menu resign = CreateMenu(null, null, guangtanBtn);
        resign.onfocus = () => {
            string cur = stateResign[GlobalData.GetInstance.serchResign];
            // Chinese speech reads the grade name; English speech reads the bare number.
            GlobalBehaviour.GetInstance.PlayTts("搜索品阶，" + cur, "Search grade, " + GlobalData.GetInstance.serchResign.ToString());
        };

        for (int i = 0; i < stateResign.Length; i++)
        {
            int idx = i;
            CreateMenu(stateResign[i], i==0 ? "None" : "Grade "+i.ToString(), resign).onclick = () =>
            {
                GlobalData.GetInstance.serchResign = (byte)idx;
                JumpMenu(resign);
            };
        }
    }

    /// <summary>
    /// Builds the top buttons, the sale-list and consignment entries, the browse tree and two
    /// hidden option menus: one for setting price and quantity on a sale, one for viewing or buying
    /// a listing. The hidden menus are reached only by the JumpMenu calls in the click handlers.
    /// </summary>
    protected override void Init()
    {

        guangtanBtn = CreateMenuButton("逛摊", "Stalls");
        baitanBtn = CreateMenuButton("摆摊", "Stall");

        checkMenu = CreateMenuButton("查看我的出售列表", "View my sale list", baitanBtn);
        checkMenu.menuList = new List<Menu>();
        checkMenu.onclick = () =>
        {
            // Only requests the player's listings. The menu is rebuilt by ReclaimItem once the
            // reply has been stored in StallProperty.
            NetClient.ClientSendCommand(new MailAuctionClientCmd.stGetListAuctionClientCmd { list = 2});
        };

        soldBtn = CreateMenuButton("寄售物品", "Consignment grid", baitanBtn);
        soldBtn.menuList = new List<Menu>();

        soldBtn.onclick = () =>
        {
            // Any unpaid currency debt blocks the sale flow before the bag list is built.
            if (GlobalData.GetInstance.TongBaoBan >0)
            {
                GlobalBehaviour.GetInstance.PlayTts("你有未抵扣的通宝债款，不能将道具交易给其他玩家","You can't trade props to other players because you have Currency debts that you haven't deducted.");
                return;
            }
            OpenBagSold();
            // OpenBagSold has already rebuilt the list, so empty here means no bag item passed its
            // filters.
            if (soldBtn.IsEmpty)
            {
                GlobalBehaviour.GetInstance.PlayTts("背包里可交易的物品列表为空", "The list of tradable items in the backpack is empty");
            }
        };


        InitMenuButton();

        #region 售卖物品

        toolOptionList = CreateMenu();
        toolOptionList.menuList = new List<Menu>();

        buyOptionList = CreateMenu();
        buyOptionList.menuList = new List<Menu>();

        // Hidden so these menus don't show as normal navigation entries; they are entered only by
        // jumping to their children.
        HideMenu(toolOptionList);
        HideMenu(buyOptionList);

        // Accepts digits only, up to 9 characters.
        SoldMoneyInput = CreateMenuInputField("出售价格", "Sold Price", toolOptionList, 9, InputField.ContentType.IntegerNumber);
        SoldMoneyInput.onback = () =>
        {
            SoldMoneyInput.text = "";
            JumpMenu(curMenu);
        };

        MenuButton MflResone = CreateMenuButton("确定", "sure", toolOptionList, () =>
        {
            // A failed parse leaves moneynum at 0, so text that isn't a number goes to the same
            // "incorrect price" prompt as values below 1.
            int.TryParse(SoldMoneyInput.text, out moneynum);
            if (moneynum<1 || string.IsNullOrEmpty(SoldMoneyInput.text))
            {
                GlobalBehaviour.GetInstance.PlayMsgTts("你输入的金额有误,请重新输入", "The price you entered is incorrect. Please re-enter it", ()=>
                {
                    SoldMoneyInput.text = "";
                    JumpMenu(SoldMoneyInput);
                });
            }
            else if (moneynum > 10000000)
            {
                GlobalBehaviour.GetInstance.PlayMsgTts("出售价格不能超过1000万,请重新输入", "The price cannot exceed 10 million. Please re-enter it", () =>
                {
                    SoldMoneyInput.text = "";
                    JumpMenu(SoldMoneyInput);
                });
            }
            else
            {
                JumpMenu(SoldnumInput);
            }
        });
        MflResone.onback = () =>
        {
            SoldMoneyInput.text = "";
            JumpMenu(curMenu);
        };

        // The quantity field starts at "1"; it and its buttons hang under the price confirm
        // button, so they come after the price step.
        SoldnumInput = CreateMenuInputField("出售数量", "Sales quantity", MflResone, 9, InputField.ContentType.IntegerNumber, "1");
        SoldnumInput.onback = () =>
        {
            SoldnumInput.text = "";
            JumpMenu(SoldMoneyInput);
        };

        // Lowers typed amounts above the stack size to MaxBuyNum as soon as editing ends. A stack
        // of 5 and an entry of 8 leaves "5".
        SoldnumInput.onEndEdit = (string input) =>
        {
            int num = 0;
            int.TryParse(input, out num);
            if (num > MaxBuyNum) SoldnumInput.text = MaxBuyNum.ToString();
        };

        CreateMenuButton("全部出售", "Sell all", MflResone, () =>
        {
            SoldnumInput.text = MaxBuyNum.ToString();
        });

        Menu MSure = CreateMenuButton("确定", "sure", MflResone, () =>
         {
             // dwnum is later sent as the sale quantity, so it must be parsed here before SaleItem
             // runs.
             int.TryParse(SoldnumInput.text, out dwnum);
             if (dwnum < 1)
             {
                 GlobalBehaviour.GetInstance.PlayMsgTts("你输入的数量有误,请重新输入", () =>
                 {
                     SoldnumInput.text = "";
                     JumpMenu(SoldnumInput);
                 });
             }
             else if (dwnum > MaxBuyNum)
             {
                 GlobalBehaviour.GetInstance.PlayMsgTts("你输入的数量已超出,请重新输入", () =>
                 {
                     SoldnumInput.text = "";
                     JumpMenu(SoldnumInput);
                 });
             }
             else
             {
                 // Reached only with a price from 1 to 10,000,000 and a quantity from 1 to
                 // MaxBuyNum.
                 SaleItem();
             }
         });
        MSure.onback = () =>
        {
            SoldnumInput.text = "";
            JumpMenu(SoldMoneyInput);
        };
        #endregion

        #region 购买物品
        InfoMenu = CreateMenuButton("详细信息", "Detail Infomation", buyOptionList);
        buybutton = CreateMenuButton("购买", "Buy", buyOptionList);

        // Four digits at most, so the typed quantity can be at most 9999.
        BuynumInput = CreateMenuInputField("购买数量", "Buy number", buybutton, 4, InputField.ContentType.IntegerNumber);

        // Fills in the listing's whole quantity; the player still has to press confirm.
        CreateMenu("购买全部物品", "Buy all goods", buybutton).onclick = () =>
        {
            BuynumInput.text = MaxBuyNum.ToString();
        };

        InfoMenu.onback = () => { JumpMenu(curMenu); };
        buybutton.onback = () => { JumpMenu(curMenu); };

        CreateMenuButton("确定", "sure", buybutton, () =>
        {
            int.TryParse(BuynumInput.text, out buynum);
            if (buynum < 1)
            {
                GlobalBehaviour.GetInstance.PlayMsgTts("你输入的数量有误,请重新输入", () =>
                {
                    BuynumInput.text = "";
                    JumpMenu(BuynumInput);
                });
            }
            else if (buynum > MaxBuyNum)
            {
                GlobalBehaviour.GetInstance.PlayMsgTts("你输入的数量已超出,请重新输入", () =>
                {
                    BuynumInput.text = "";
                    JumpMenu(BuynumInput);
                });
            }
            else
            {
                // Passes the unit price; BuyItem multiplies it into the total.
                BuyItem(upmoney, (uint)buynum);
            }
        }).onback = () =>
        {
            // Resets to "0", which the confirm check rejects if the player comes back and confirms
            // without typing.
            BuynumInput.text = "0";
            JumpMenu(curMenu);
        };
        #endregion

        // Calls FocusCurMenu once the whole menu tree has been built.
        FocusCurMenu();
    }

    void OnOptionBack()
    {
        if (curMenu.menuList.Count > 0)
        {
            JumpMenu(curMenu.menuList[curMenu.curIndex]);
        }
        else
        {
            JumpMenu(curMenu);
        }
    }

    /// <summary>
    /// Saves the chosen listing and rewires the shared Detail and Buy buttons for it. Because their
    /// handlers are replaced on each call, they always act on the row picked most recently.
    /// </summary>
    void OnItemClick(MailAuctionClientCmd.stAuctionInfo obj ,Menu menu,ObjectBase item)
    {
        curAuctionInfo = obj;
        curId = obj.auctionID;
        curMenu = menu;
        curItem = item;

        MaxBuyNum = obj.item.dwNum;

        upmoney = obj.money;


        InfoMenu.onclick = () =>
        {
            GlobalBehaviour.GetInstance.LoadUI<ObjectDetailLayer>().SetItem(obj.item, null);
        };

        buybutton.onclick = () =>
        {
            // A quantity prompt only makes sense for stacks; a single item is bought at once with
            // quantity 1.
            if (obj.item.dwNum > 1)
            {
                JumpMenu(BuynumInput);
            }
            else
            {
                BuyItem(upmoney, 1);
            }
        };

        JumpMenu(InfoMenu);
    }

    /// <summary>
    /// Starts the sale flow for one bag stack. When SetCancelSafe returns true nothing is saved and
    /// the price prompt doesn't open.
    /// </summary>
    void OnSoldItemClick(ItemClientCmd.stClientObject obj, Menu menu, ObjectBase item)
    {
        if (GlobalData.GetInstance.SetCancelSafe())
            return;
        MaxBuyNum = obj.dwNum;
        // Stores the bag object id, which SaleItem sends as itemID.
        curId = obj.qwThisID;
        curMenu = menu;
        curItem = item;
        JumpMenu(SoldMoneyInput);
    }

   void BuyItem(uint money,uint num)
    {
        if (GlobalData.GetInstance.SetCancelSafe())
            return;
        // Compares the listing owner's name with the player's role name to stop the player buying
        // their own consignment.
        if(curAuctionInfo!=null && curAuctionInfo.owner == RoleController.GetInstance.name)
        {
            GlobalBehaviour.GetInstance.PlayMsgTts("不能购买自己寄售的物品","You can't buy your own consignment");
            return;
        }
        // Turns the unit price into the total cost. For example, 50 per unit times 3 gives 150,
        // which is both shown to the player and sent as the bid.
        money *= num;
        UIBase.CreateMakeSure(
        string.Format("是否花费{0}通宝购买{1}个{2}", money, num, curItem.strName),
        string.Format("Does it cost {0} to buy {1} {2}", money, num, curItem.strName),
        () =>
        {
            NetClient.ClientSendCommand(new MailAuctionClientCmd.stBidAuctionClient { auctionID = curId, money = money });
        });
    }

    void SaleItem()
    {
        if (GlobalData.GetInstance.SetCancelSafe())
            return;

        // The consignment fee is 2% of price times quantity, truncated to a whole number. A price
        // of 1000 and quantity 5 gives 100.
        uint shouxu = (uint)(uint.Parse(SoldMoneyInput.text)*uint.Parse(SoldnumInput.text) * 0.02);
        // Small sales round down to 0, so the fee is raised to a minimum of 1. For example, price
        // 30 and quantity 1 gives 0.6, which truncates to 0 and then becomes 1.
        if(shouxu ==0)
        {
            shouxu = 1;
        }

        // The prompt shows the raw text fields, but the command sends the dwnum and moneynum
        // values parsed at the two confirm steps.
        UIBase.CreateMakeSure(
        string.Format("是否寄售{0}个{1},每个价格为{2}通宝,寄售需要收取{3}通宝", SoldnumInput.text, curItem.strName, SoldMoneyInput.text, shouxu),
        string.Format("Whether to consign {0} {1} for {2} Currency, and charge {3} Currency for consignment", SoldnumInput.text, curItem.strName, SoldMoneyInput.text, shouxu),
        () => { NetClient.ClientSendCommand(new MailAuctionClientCmd.stSaleAuctionClientCmd { itemID = curId, num = (ushort)dwnum, money = (uint)moneynum }); });

    }




    /// <summary>
    /// Rebuilds typeMenu from the page of results in GlobalData.TradeProperty. A "previous" button
    /// comes first after page 1, and a "next" button comes last when the page holds 20 or more
    /// entries. It then moves focus with OpenChild.
    /// </summary>
    public void UpdateItems()
    {

        //检测是否有上一页按钮
        DelAllMenu(typeMenu);
        var temp = GlobalData.GetInstance.TradeProperty;
        if (page > 1)
        {
            MenuButton lastBtn = CreateMenuButton("上一页", "Last Page", typeMenu);
            // Only sends the request and records lastpage and the direction. The page field itself
            // changes only through AddPage or ReducePage.
            lastBtn.onclick = () =>
            {
                SendInfoPage(page - 1);
                lastpage = page;
                applytype = ApplyType.Last;
            };
            lastBtn.onback = () =>
            {
                ClearTradeMenu();
            };
        }

        foreach (var item in temp)
        {
            AddBuyItem(item.Value);
        }

        // A page of fewer than 20 entries is taken to be the last one, so no "next" button is
        // added.
        if (temp.Values.Count >= 20)
        {
            MenuButton nextBtn = CreateMenuButton("下一页", "Next Page", typeMenu);
            nextBtn.onclick = () =>
            {
                SendInfoPage(page + 1);
                lastpage = page;
                applytype = ApplyType.Next;
            };
            nextBtn.onback = () =>
            {
                ClearTradeMenu();
            };
        }
        OpenChild(typeMenu, false);
    }

    public void AddPage()
    {
        page += 1;
    }

    public void ReducePage()
    {
        page -= 1;
    }

    /// <summary>
    /// Adds one result row under the menu for mTradeType, or under the equipment menu when the type
    /// has no entry. Rows with object id 0 are skipped.
    /// </summary>
    public void AddBuyItem(MailAuctionClientCmd.stAuctionInfo item)
    {
        if (item.item.dwObjectID == 0)
            return;

        ObjectBase itemObj = CTableManagerSys.GetObjectBase(item.item.dwObjectID);

        Menu menu = allMenu.ContainsKey(mTradeType) ? allMenu[mTradeType] : allMenu[eAuctionType.eAuctionType_equip];

        Menu tempMenu = CreateMenu(null, null, menu);
        tempMenu.onclick = () =>
        {
            OnItemClick(item, tempMenu, itemObj);
        };
        tempMenu.onfocus = () =>
        {
            string str = null;
            string enstr = null;
            // The row's position is looked up when it gets focus, so the spoken number follows the
            // current list order.
            int index = tempMenu.parentMenu.menuList.IndexOf(tempMenu);
            // Trade types 5 through 13 also speak quality, wear level and description; other types
            // speak name, count, price and description.
            if (itemObj.bTradeType > 4 && itemObj.bTradeType < 14)
            {
                // On pages after the first, index 0 is the "previous" button, so the raw index
                // already counts from 1. Page 2, index 1 gives 1 + 20 = 21; page 1, index 0 gives
                // 0 + 1 = 1.
                str = ((page == 1 ? index + 1 : index) + (page - 1) * 20).ToString() + "," + itemObj.strName + "，品质" + GlobalData.GetInstance.GetStateStr(itemObj.dwRareSign) + "，穿戴等级：" + itemObj.dwMinLevel.ToString() + string.Format("，{0}个,每个{1}通宝", item.item.dwNum, item.money);
                enstr = ((page == 1 ? index + 1 : index) + (page - 1) * 20).ToString() + "," + itemObj.strName + ", quality " + GlobalData.GetInstance.GetStateStr(itemObj.dwRareSign) + "，Wearable grade：" + itemObj.dwMinLevel.ToString() + string.Format("，{0},Each {1} Currency", item.item.dwNum, item.money);
                str += "，" + itemObj.strDesc;
                enstr += "," + itemObj.strDesc;
            }
            else
            {
                str = ((page == 1 ? index + 1 : index) + (page - 1) * 20).ToString() + "," + string.Format("{0}，{1}个，每个{2}通宝,{3}", itemObj.strName, item.item.dwNum, item.money, itemObj.strDesc);
                enstr = ((page == 1 ? index + 1 : index) + (page - 1) * 20).ToString() + "," + string.Format("{0}, {1},Each {2} Currency ,{3}", itemObj.strName, item.item.dwNum, item.money, itemObj.strDesc);
            }
            GlobalBehaviour.GetInstance.PlayTts(str, enstr);
        };
        tempMenu.onback = () =>
        {
            ClearTradeMenu();
        };
    }

    /// <summary>
    /// Leaving a result list resets paging and the direction, clears the stored results and deletes
    /// the rows, so the next category click queries page 1 again.
    /// </summary>
    void ClearTradeMenu()
    {
        page = 1;
        lastpage = 1;
        applytype = ApplyType.Null;
        GlobalData.GetInstance.ClearTradeProperty();

        DelAllMenu(typeMenu);

        JumpParent();
    }




    /// <summary>
    /// Rebuilds the consignment list from the bag, sorted by object id. Only stacks with a table
    /// record and a bind value of 0 or 2 are listed. Each row makes its Detail and Sell children
    /// the first time it is clicked.
    /// </summary>
    public void OpenBagSold()
    {

        DelAllMenu(soldBtn);

        foreach (var item in GlobalData.GetInstance.propertyInfoDic.OrderBy(x => x.Value.dwObjectID).ToDictionary(x => x.Key, x => x.Value))
        {
            ObjectBase obj = CTableManagerSys.GetObjectBase(item.Value.dwObjectID);
            Menu tempMenu = null;
            if (obj != null)
            {
                if (item.Value.bind == 0 || item.Value.bind == 2)
                {
                    tempMenu = null;
                    string ChStr = "";
                    string EnStr = "";

                    if (obj.bTradeType > 4 && obj.bTradeType < 14)
                    {
                        ChStr = obj.strName + "，" + item.Value.dwNum.ToString() + "个，品质" + GlobalData.GetInstance.GetStateStr(obj.dwRareSign);
                        EnStr = obj.strName + "，The" + item.Value.dwNum.ToString() + ", quality " + GlobalData.GetInstance.GetStateStr(obj.dwRareSign);
                        ChStr += "，" + obj.strDesc;
                        EnStr += "," + obj.strDesc;

                    }
                    else
                    {
                        ChStr = string.Format("{0}，{1}个，{2}", obj.strName, item.Value.dwNum, obj.strDesc);
                        EnStr = string.Format("{0}, {1}, {2}", obj.strName, item.Value.dwNum, obj.strDesc);
                    }
                    tempMenu = CreateMenu(ChStr, EnStr, soldBtn);

                    tempMenu.onclick = () =>
                    {
                        // Makes the two children only once, so repeated clicks don't add
                        // duplicates.
                        if (tempMenu.IsEmpty)
                        {
                            CreateMenu("查看详情", "Detail information ", tempMenu).onclick = () =>
                            {
                                GlobalBehaviour.GetInstance.LoadUI<ObjectDetailLayer>().SetItem(item.Value, null);
                            };

                            CreateMenu("出售", "Upper shelf", tempMenu).onclick = () =>
                            {
                                OnSoldItemClick(item.Value, tempMenu, obj);
                            };
                        }
                        // Always starts on the first child, "Detail information".
                        JumpMenu(tempMenu.menuList[0]);
                    };
                    tempMenu.onback = () =>
                    {
                        JumpMenu(tempMenu.parentMenu);
                    };
                }
            }
        }
        // Focus returns to the previously focused row when the list has entries, otherwise to the
        // button itself.
        if (soldBtn.menuList.Count > 0)
        {
            JumpMenu(soldBtn.menuList[soldBtn.curIndex]);
        }
        else
        {
            JumpMenu(soldBtn);
        }
    }




    /// <summary>
    /// Removes one of the player's listings by auction id. If it was the row in use, focus moves
    /// back into the sale list, or to the list button when the list is now empty. Ids not in
    /// StallDict are ignored.
    /// </summary>
    public void DeleteItem(uint id)
    {
        Menu menu;
        StallDict.TryGetValue(id, out menu);
        if (menu != null)
        {
            menu.parentMenu.menuList.Remove(menu);
            StallDict.Remove(id);
            if (menu == curMenu)
            {
                if (checkMenu.menuList.Count > 0)
                {
                    JumpMenu(checkMenu.menuList[curIndex]);
                }
                else
                {
                    JumpMenu(checkMenu);
                }
            }
        }
    }


    /// <summary>
    /// Rebuilds the player's sale list from StallProperty and records each row in StallDict under
    /// its auction id. Entries with no table record are skipped.
    /// </summary>
    public void ReclaimItem()
    {
        if (checkMenu.menuList.Count > 0)
        {
            DelAllMenu(checkMenu);
        }
        StallDict.Clear();
        foreach (var item in GlobalData.GetInstance.StallProperty)
        {
            ObjectBase obj = CTableManagerSys.GetObjectBase(item.Value.item.dwObjectID);
            if (obj != null)
            {
                Menu tempMenu = CreateMenu(null, null, checkMenu);
                StallDict.Add(item.Key, tempMenu);
                tempMenu.onfocus = () =>
                {
                    string str = "";
                    string enstr = "";
                    int index = tempMenu.parentMenu.menuList.IndexOf(tempMenu);
                    // Equipment-like trade types 5 through 13 speak price, quality and description
                    // instead of the quantity.
                    if (obj.bTradeType > 4 && obj.bTradeType < 14)
                    {
                        str = string.Format("{0},{1},{2}通宝,品质{3},{4}", index + 1, obj.strName, item.Value.money, GlobalData.GetInstance.GetStateStr(obj.dwRareSign), obj.strDesc);
                        enstr = string.Format("{0},{1},{2} Currency,quality{3},{4}", index + 1, obj.strName, item.Value.money, GlobalData.GetInstance.GetStateStr(obj.dwRareSign), obj.strDesc);
                    }
                    else
                    {
                        str = string.Format("{0},{1}，{2}个，{3}通宝，{4}", index + 1, obj.strName, item.Value.item.dwNum, item.Value.money, obj.strDesc);
                        enstr = string.Format("{0},{1}, {2}, {3} Currency,{4}", index + 1, obj.strName, item.Value.item.dwNum, item.Value.money, obj.strDesc);
                    }
                    GlobalBehaviour.GetInstance.PlayTts(str, enstr);
                };
                // Clicking a row asks to cancel that consignment. curMenu is saved so that
                // DeleteItem can move focus once the removal arrives.
                tempMenu.onclick = () =>
                {
                    curId = item.Value.auctionID;
                    curMenu = tempMenu;
                    curItem = obj;
                    UIBase.CreateMakeSure(
                    string.Format("是否取消寄售{0}个{1}", item.Value.item.dwNum, obj.strName),
                    string.Format("Whether to cancel consignment{0} {1}", item.Value.item.dwNum, obj.strName),
                     () =>
                     {
                         NetClient.ClientSendCommand(new MailAuctionClientCmd.stCancelSaleAuctionClientCmd { auctionID = item.Value.auctionID });
                     }, true);
                };
            }
        }
        // This list has no paging, so it goes through OpenChild's stall branch and focuses the
        // current row.
        OpenChild(checkMenu, true);
    }

    /// <summary>
    /// Builds the search query from mTradeType and the filters in GlobalData and sends it for the
    /// given page.
    /// </summary>
    void SendInfoPage(int page)
    {
        MailAuctionClientCmd.stQueryAuctionClientCmd cmd = new MailAuctionClientCmd.stQueryAuctionClientCmd();
        cmd.type = (byte)mTradeType;
        // A faction card id is sent as card id / 2 + 1 using integer division. Card 3 becomes
        // profession 2 and card 1 becomes 1, while 0 stays 0 for no filter.
        cmd.profession = GlobalData.GetInstance.serchCard > 0 ? (byte)(GlobalData.GetInstance.serchCard / 2 + 1) : GlobalData.GetInstance.serchCard;
        cmd.quality = GlobalData.GetInstance.serchResign;
        cmd.minLevel = GlobalData.GetInstance.serchMinLv;
        cmd.maxLevel = GlobalData.GetInstance.serchMaxLv;
        // An unset maximum level of 0 is sent as 150.
        if(cmd.maxLevel == 0)
            cmd.maxLevel = 150;
        cmd.page = (ushort)page;

        NetClient.ClientSendCommand(cmd);
    }

    /// <summary>
    /// Queries the current page again without a direction, so OpenChild keeps focus on the current
    /// row unless lastpage and page differ.
    /// </summary>
    public void SetTradeType()
    {
        applytype = ApplyType.Null;
        SendInfoPage(page);
    }

    /// <summary>
    /// Moves focus into a rebuilt list. Stall lists and refreshes of the same page keep the current
    /// row. After paging back, focus goes to the entry just before the trailing "next" button, the
    /// last item of the earlier page. After paging forward it goes to index 1, skipping the
    /// "previous" button.
    /// </summary>
    public void OpenChild(Menu temp, bool isStall)
    {
        if (temp.IsEmpty)
        {
            GlobalBehaviour.GetInstance.PlayTts("列表为空", "The list is empty");
            return;
        }

        if (isStall)
        {
            JumpMenu(temp.menuList[temp.curIndex]);
            return;
        }

        if (page == lastpage)
        {
            JumpMenu(temp.menuList[temp.curIndex]);
            return;
        }

        if (lastpage > page)
        {
            // 跳到上一页的最后一个物品
            if (temp.menuList.Count >= 2)
                JumpMenu(temp.menuList[temp.menuList.Count - 2]);
            return;
        }
        // 跳到下一页的第一个物品
        if (temp.menuList.Count >= 2)
            JumpMenu(temp.menuList[1]);
    }

}
