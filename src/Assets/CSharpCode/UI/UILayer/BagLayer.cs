/*
 * Builds an inventory screen as a tree of menus that speak their text aloud in Chinese or English,
 * then rebuilds its contents from GlobalData's bag dictionary. Init creates seven category menus
 * indexed by enumBagType, plus currency and debt readouts, quick-use bar slots, bag expansion,
 * bulk decomposition and four hidden container menus. UpdateItems fills the categories, and
 * clicking an entry calls OnItemClick, which records curId and curItem and fills toolOption with
 * actions for that item. Most actions check requirements, ask for confirmation through
 * CreateMakeSure or CreateMakeSelect, and then send an ItemClientCmd request through NetClient.
 * Server replies come back through OnRemarkShow, which fills toolOption2 with recasting choices;
 * ZhuanHun fills toolOption3 with replacement attributes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Inventory layer built on UIBase. Every handler below shares curId and curItem, which are set
/// when an item entry is clicked, so the handlers only work after OnItemClick has run for the
/// current selection.
/// </summary>
public class BagLayer : UIBase
{
    /// <summary>
    /// The values double as indexes into menuArray and are compared against ObjectBase.bBagType
    /// when UpdateItems sorts items into categories, so the order of members must match the table
    /// data.
    /// </summary>
    public enum enumBagType
    {
        eTypeEquip,
        eTypeUsable,
        eTypeDrug,
        eTypeMaterial,
        eTypeStone,
        eTypeZhanling,
        /// <summary>
        /// Index 6. Init creates this menu just before the eTypeMaterial menu, so in creation order
        /// it comes ahead of its numeric position.
        /// </summary>
        eTypeMaterialProduct,
        /// <summary>
        /// Equals 7, the length of menuArray. It is not a category of its own.
        /// </summary>
        eTypeMax,
    }
    /// <summary>
    /// Spoken prefixes for quick-use slots 1 to 7. They are read with the 1-based slot number minus
    /// one, so the seven entries must stay in slot order.
    /// </summary>
    static internal string[] quickPosNameArray = new string[] { "快捷栏1P键：", "快捷栏2左方括号键：", "快捷栏3分号键：", "快捷栏4引号键：", "快捷栏5数字8键：", "快捷栏6数字9键：", "快捷栏7数字0键：" };
    /// <summary>
    /// English prefixes in the same slot order as quickPosNameArray. Both arrays must keep the same
    /// length.
    /// </summary>
    static internal string[] quickPosEnNameArray = new string[] { "Bar 1 by press 'P': ", "Bar 2 by press Left Bracket key: ", "Bar 3 by press Semicolon key: ", "Bar 4 by press Quotation key: ", "Bar 5 by press Number 8 key: ", "Bar 6 by press Number 9 key: ", "Bar 7 by press Number 0 key: " };
    /// <summary>
    /// Category the player last opened. Back-navigation from item options and the focus restore at
    /// the end of UpdateItems both read it. It starts as eTypeEquip (0).
    /// </summary>
    enumBagType mBagType;
    /// <summary>
    /// One menu per enumBagType value, with seven entries in total. UpdateItems clears and refills
    /// all of them on every call.
    /// </summary>
    Menu[] menuArray;
    /// <summary>
    /// Same menu as menuArray[eTypeEquip]. It is kept as a field so OnMarkBack can fall back to it.
    /// </summary>
    public Menu equipmentMenu;
    public Menu usableMenu;
    /// <summary>
    /// Hidden container for the per-item action list. OnItemClick clears and rebuilds it on every
    /// click, so any menu captured from it becomes stale after the next click.
    /// </summary>
    public Menu toolOption;
    /// <summary>
    /// Hidden container for the recasting choices that OnRemarkShow builds from a server reply.
    /// </summary>
    public Menu toolOption2;
    /// <summary>
    /// Hidden container for the attribute-replacement candidates built by ZhuanHun.
    /// </summary>
    public Menu toolOption3;
    /// <summary>
    /// Parent of the seven quick-use slot entries. UpdateItems checks whether focus is inside it so
    /// that a refresh does not jump away from the slot being edited.
    /// </summary>
    public Menu setQuickUseMenu;
    /// <summary>
    /// Shown only while GlobalData.LingShiBan is nonzero. SetDebtShow toggles it and assigns its
    /// focus text.
    /// </summary>
    Menu lingshiDebt;
    /// <summary>
    /// Shown only while GlobalData.TongBaoBan is nonzero, as SetDebtShow decides.
    /// </summary>
    Menu tongbaoDebt;
    /// <summary>
    /// qwThisID of the item last clicked, used as the key into propertyInfoDic. It survives
    /// UpdateItems, and that is how the selection is found again after a refresh.
    /// </summary>
    uint curId;
    /// <summary>
    /// Table definition of the item last clicked. It is read by OnUseClick, OnWearClick,
    /// OnSellClick, OnDecomposeEquipClick and ShowZhuHun.
    /// </summary>
    public ObjectBase curItem;
    /// <summary>
    /// Set while ComposeAll is collecting and sending decomposition requests. The three
    /// bulk-decompose confirmations refuse to start while it is true.
    /// </summary>
    bool feijieAll;
    Menu replaceValue;
    /// <summary>
    /// qwThisID of the last item used through OnUseClick. A different id triggers an extra
    /// confirmation, and 0 means nothing has been used yet on this layer.
    /// </summary>
    uint lastUseId;
    /// <summary>
    /// Creates the whole top-level menu tree in a fixed order, then calls UpdateItems to fill the
    /// categories with bag contents and FocusCurMenu to place focus.
    /// </summary>
    protected override void Init()
    {
        AudioManager.GetInstance.PlayAudio("Sound/ui/Bag");

        // Sized to enumBagType.eTypeMax so that every category value is a valid index.
        menuArray = new Menu[7];
        // Runs six times (k = 0 to 5) because the last slot, eTypeMaterialProduct, is filled
        // inside the loop instead of by its own iteration.
        for (int k = 0; k < menuArray.Length - 1; ++k)
        {
            // When k reaches eTypeMaterial (3), the production-materials menu at index 6 is
            // created first. That places it just before the other-materials menu in creation
            // order.
            if (k == (int)enumBagType.eTypeMaterial)
            {
                menuArray[(int)enumBagType.eTypeMaterialProduct] = CreateMenu();
            }
            // Every index from 0 to 5 receives its own menu here, so after the loop all seven
            // entries are non-null.
            var temp = CreateMenu();
            menuArray[k] = temp;
        }
        //装备
        equipmentMenu = menuArray[(int)enumBagType.eTypeEquip];
        // helpId is passed to the menu system for context help. Each category below uses a
        // different id.
        equipmentMenu.helpId = 30010;
        equipmentMenu.menuList = new List<Menu>();
        // The count is read when focus arrives, so it reflects the list as rebuilt by the latest
        // UpdateItems.
        equipmentMenu.onfocus = () => GlobalBehaviour.GetInstance.PlayTts("装备列表，共" + equipmentMenu.menuList.Count + "项", "Equipments list, count " + equipmentMenu.menuList.Count, null);
        // mBagType is assigned after OpenChild and is updated even when the list is empty, so
        // later refreshes and back-navigation return to this category.
        equipmentMenu.onclick = () =>
        {
            OpenChild(equipmentMenu);
            mBagType = enumBagType.eTypeEquip;
        };
        //可使用道具
        usableMenu = menuArray[(int)enumBagType.eTypeUsable];
        // The usable-items category follows the same pattern as equipment: speak the count on
        // focus, open the first child on click, and remember the category.
        usableMenu.helpId = 30011;
        usableMenu.menuList = new List<Menu>();
        usableMenu.onfocus = () => GlobalBehaviour.GetInstance.PlayTts("可使用道具列表，共" + usableMenu.menuList.Count + "项", "Usable props list, count " + usableMenu.menuList.Count, null);
        usableMenu.onclick = () =>
        {
            OpenChild(usableMenu);
            mBagType = enumBagType.eTypeUsable;
        };
        //药品
        var drugMenu = menuArray[(int)enumBagType.eTypeDrug];
        drugMenu.helpId = 30012;
        drugMenu.menuList = new List<Menu>();
        drugMenu.onfocus = () => GlobalBehaviour.GetInstance.PlayTts("药品列表，共" + drugMenu.menuList.Count + "项", "Drugs list, count " + drugMenu.menuList.Count, null);
        drugMenu.onclick = () =>
        {
            OpenChild(drugMenu);
            mBagType = enumBagType.eTypeDrug;
        };

        //材料类--生产材料
        var materialProductMenu = menuArray[(int)enumBagType.eTypeMaterialProduct];
        materialProductMenu.helpId = 30240;
        materialProductMenu.menuList = new List<Menu>();
        materialProductMenu.onfocus = () => GlobalBehaviour.GetInstance.PlayTts("生产材料列表，共" + materialProductMenu.menuList.Count + "项", "Production Materials list, count " + materialProductMenu.menuList.Count, null);
        materialProductMenu.onclick = () =>
        {
            OpenChild(materialProductMenu);
            mBagType = enumBagType.eTypeMaterialProduct;
        };

        //材料类--其它材料
        var materialMenu = menuArray[(int)enumBagType.eTypeMaterial];
        materialMenu.helpId = 30013;
        materialMenu.menuList = new List<Menu>();
        materialMenu.onfocus = () => GlobalBehaviour.GetInstance.PlayTts("其他材料列表，共" + materialMenu.menuList.Count + "项", "Other Materials list, count " + materialMenu.menuList.Count, null);
        materialMenu.onclick = () =>
        {
            OpenChild(materialMenu);
            mBagType = enumBagType.eTypeMaterial;
        };
        //魂石
        var stoneMenu = menuArray[(int)enumBagType.eTypeStone];
        stoneMenu.helpId = 30014;
        stoneMenu.menuList = new List<Menu>();
        stoneMenu.onfocus = () => GlobalBehaviour.GetInstance.PlayTts("魂石列表，共" + stoneMenu.menuList.Count + "项", "Stones list, count " + stoneMenu.menuList.Count, null);
        stoneMenu.onclick = () =>
        {
            OpenChild(stoneMenu);
            mBagType = enumBagType.eTypeStone;
        };
        //战灵
        var zhanlingMenu = menuArray[(int)enumBagType.eTypeZhanling];
        zhanlingMenu.helpId = 30015;
        zhanlingMenu.menuList = new List<Menu>();
        zhanlingMenu.onfocus = () => GlobalBehaviour.GetInstance.PlayTts("战灵列表，共" + zhanlingMenu.menuList.Count + "项", "War spirit list, count " + zhanlingMenu.menuList.Count, null);
        zhanlingMenu.onclick = () =>
        {
            OpenChild(zhanlingMenu);
            mBagType = enumBagType.eTypeZhanling;
        };
        //仙石
        var menu = CreateMenu();
        menu.helpId = 30184;
        menu.onfocus = () =>
        {
            GlobalBehaviour.GetInstance.PlayTts("仙石" + GlobalData.GetInstance.XianShi,
                "Diamond " + GlobalData.GetInstance.XianShi, null);
        };
        //仙币
        var gold = CreateMenu();
        gold.helpId = 30185;
        // The spoken cap of 500000000 is fixed text here and is not compared against the balance.
        gold.onfocus = () => { GlobalBehaviour.GetInstance.PlayTts($"仙币{GlobalData.GetInstance.XianBi}，上限500000000", $"Gold {GlobalData.GetInstance.XianBi}, upper limit 500000000", null); };
        //通宝
        var tongbao = CreateMenu();
        tongbao.helpId = 30186;
        tongbao.onfocus = () =>
        {
            // The warning is appended only above 100000000. When the balance is not over the cap,
            // the conditional yields null, which string interpolation renders as nothing.
            bool over = GlobalData.GetInstance.TongBao > 100000000;
            GlobalBehaviour.GetInstance.PlayTts($"通宝{GlobalData.GetInstance.TongBao}，" +
                $"上限100000000{(over ? "，已超过上限，最多只能临时拥有上限的2倍，" + "超过上限的部分将在次日清除，请及时处理" : null)}",
                $"Currency {GlobalData.GetInstance.TongBao}, " +
                $"upper limit 100000000{(over ? ". The upper limit has been exceeded. You can only temporarily have up to twice the upper limit. " + "Any excess over the upper limit will be cleared the next day. Handle it promptly" : null)}", null);
        };
        // Its focus text is set once here, but whether it is visible is decided by SetDebtShow.
        tongbaoDebt = CreateMenu();
        tongbaoDebt.helpId = 30204;
        tongbaoDebt.onfocus = () => { GlobalBehaviour.GetInstance.PlayTts("通宝负债" + GlobalData.GetInstance.TongBaoBan, "Currency Debt " + GlobalData.GetInstance.TongBaoBan, null); };
        //灵石
        var lingshi = CreateMenu();
        lingshi.helpId = 30187;
        lingshi.onfocus = () => { GlobalBehaviour.GetInstance.PlayTts($"灵石{GlobalData.GetInstance.LingShi}，上限5000000", $"Ingot {GlobalData.GetInstance.LingShi}, upper limit 5000000", null); };
        // Its focus text is assigned by SetDebtShow, and only while there is a debt to report.
        lingshiDebt = CreateMenu();
        lingshiDebt.helpId = 30205;
        // Called after both debt menus exist, so both null checks inside pass and the initial
        // visibility matches GlobalData.
        SetDebtShow();
        //分享背包道具信息
        CreateMenu("分享背包道具信息", "Share items in bagpack").onclick = () => PlatformAdaptManage.GetInstance.CopyLinkDataToClipboard(GlobalBehaviour.GetInstance.UseEnglish ? "[Bagpack]" : "[背包道具]", ChatClientCmd.eChatLinkType.BAGPACK);
        //分享货币资产信息
        CreateMenu("分享货币资产信息", "Sharing asset information").onclick = () => PlatformAdaptManage.GetInstance.CopyLinkDataToClipboard(GlobalBehaviour.GetInstance.UseEnglish ? "[Details of assets]" : "[货币明细]", ChatClientCmd.eChatLinkType.MONEY);
        //设置快捷栏
        setQuickUseMenu = CreateMenu("设置快捷使用栏", "Setting the Quick Use Bar");
        // The seven child entries created below are the only children of this menu.
        setQuickUseMenu.helpId = 30126;
        // Creates slots 1 through 7, matching the seven entries of the name arrays.
        for (int i = 1; i < 8; ++i)
        {
            var tempMenu = CreateMenu(parent: setQuickUseMenu);
            // Copied into a per-iteration local because the for-loop variable i is shared across
            // iterations. Each closure captures its own slot number; without the copy every slot
            // would see 8.
            byte j = (byte)i;
            // Spoken text is rebuilt on every focus. A slot holding pets takes precedence over a
            // prop assignment for the same slot.
            tempMenu.onfocus = () =>
            {
                Dictionary<uint, byte> dictPetIndex = null;
                // dictQuickCallPet maps a slot to pet ids, and each pet id maps to a byte used as
                // its ordering.
                if (GlobalData.GetInstance.dictQuickCallPet.TryGetValue(j, out dictPetIndex))
                {
                    // Orders the pets by that byte so they are read out in a stable order.
                    var orderList = dictPetIndex.OrderBy(kv => kv.Value).ToList();
                    // Slots are numbered from 1, so slot j uses array index j - 1.
                    string strSetting = quickPosNameArray[j - 1]; 
                    string strSet = quickPosEnNameArray[j - 1];
                    foreach (var kv in orderList)
                    {
                        // Pet id 0 is skipped, and so are ids that are not found in dictPet2021,
                        // so an all-zero slot reads only the prefix.
                        if (kv.Key > 0)
                        {
                            dreamland.Pet petObj = null;
                            if (GlobalData.GetInstance.dictPet2021.TryGetValue(kv.Key, out petObj))
                            {
                                strSetting += PetLayer.GetPetName(petObj) + "，";
                                strSet += PetLayer.GetPetName(petObj) + ", ";
                            }
                        }
                    }
                    // Each name already ends with a separator, so the closing phrase is appended
                    // directly.
                    GlobalBehaviour.GetInstance.PlayTts(strSetting + "点击更换", strSet + "click to replace");
                }
                else
                {
                    // propThisId keeps its value of 0 when the slot has no entry, and 0 is treated
                    // as an empty slot with no lookup.
                    uint propThisId = 0;
                    GlobalData.GetInstance.quickUsePropDict.TryGetValue(j, out propThisId);
                    ItemClientCmd.stClientObject item = null;
                    // A nonzero id that is no longer in the bag also leaves item null, so a
                    // consumed item reads as empty.
                    if (propThisId > 0)
                    {
                        GlobalData.GetInstance.propertyInfoDic.TryGetValue(propThisId, out item);
                    }
                    // The slot stores a bag instance id, but the spoken name comes from that
                    // item's table definition through dwObjectID.
                    string substr = item == null ? "空" : CTableManagerSys.GetObjectBase(item.dwObjectID).strName;
                    GlobalBehaviour.GetInstance.PlayTts($"{quickPosNameArray[j - 1]}{substr}，点击更换",
                        $"{quickPosEnNameArray[j - 1]}{substr}, click to replace");
                }
            };
            // Clicking opens SelectProp configured to assign a prop to this slot.
            tempMenu.onclick = () =>
            {
                // Only roles above level 29 go through SetCancelSafe. When it returns true, the
                // change is abandoned. Lower levels skip the call because of the short-circuit.
                if(GlobalData.GetInstance.RoleInfo.level > 29 && GlobalData.GetInstance.SetCancelSafe())
                {
                    return;
                }
                var selPanel = GlobalBehaviour.GetInstance.LoadUI<SelectProp>();
                // SetQuikUseBar receives the 1-based slot number.
                selPanel.SetQuikUseBar(j);
            };
        }
        // Capacity readout that doubles as the bag-expansion action.
        var bagLimit = CreateMenu();
        // Occupied space is the number of entries in propertyInfoDic, one per bag instance and not
        // per stacked unit.
        bagLimit.onfocus = () => GlobalBehaviour.GetInstance.PlayTts($"当前道具占用背包空间{GlobalData.GetInstance.propertyInfoDic.Count}，" +
            $"" +
            $"背包容量{GlobalData.GetInstance.BagLimit}，点击使用包袱扩容",
                $"The current props occupy the backpack space {GlobalData.GetInstance.propertyInfoDic.Count}, " +
            $"backpack capacity is {GlobalData.GetInstance.BagLimit}, click to use Bag prop to expand.");
        // Works out how many bag items the next expansion of 5 slots costs, confirms, then uses
        // one item 700 and lets the server apply the expansion.
        bagLimit.onclick = () =>
        {
            int limit = 0;
            // When the first ArtifInfo entry is at level 5 or higher, 5 slots are treated as bonus
            // capacity and excluded from the expansion count.
            if (GlobalData.GetInstance.ArtifInfo != null && GlobalData.GetInstance.ArtifInfo[0] != null)
            {
                if (GlobalData.GetInstance.ArtifInfo[0].lv >= 5) limit = 5;
            }
            // Example: BagLimit 105 with the bonus active gives curLimit 100.
            int curLimit = GlobalData.GetInstance.BagLimit - limit;
            // Expansion stops once the capacity excluding the bonus reaches 220.
            if (curLimit >= 220)
            {
                GlobalBehaviour.GetInstance.PlayTts("你的背包容量已达扩展上限，不能再进行扩展了", "Your backpack has reached the upper limit of expansion and can't be extended any more.");
                return;
            }
            // Cost grows by one per 5 slots above 50: curLimit 50 gives (50 - 50 + 5) / 5 = 1, 100
            // gives 11, and 215 gives 34.
            int needNum = (curLimit - 50 + 5) / 5;
            // The owned count is captured here, so the check after confirmation uses this value
            // and not a fresh count.
            uint ownNum = GlobalData.GetInstance.GetItemNum(700);//包袱
            // The format strings only reference placeholders {1} and {2}. The first argument, 5,
            // is written into the text directly and not through {0}.
            CreateMakeSure(string.Format("扩充5格背包需要{1}个包袱，你拥有{2}个，你确定要扩容吗", 5, needNum, ownNum),
                string.Format("Expanding 5 grid backpack requires {1} Bag prop, you have {2}. Are you sure you want to expand", 5, needNum, ownNum), () =>
                {
                    // Refuses when the items owned at click time are fewer than the cost shown.
                    if (ownNum < needNum)
                    {
                        GlobalBehaviour.GetInstance.PlayTts("需要的包袱数量不足", "Insufficient Bag prop");
                        return;
                    }
                    // A single use of item 700 is sent. needNum is only compared here and is not
                    // passed to the server.
                    GlobalData.GetInstance.UseItem(700);
                });
        };

        //一键分解装备
        CreateMenu("一键分解凡品装备", "One-click decomposition of quality one equipment").onclick = () =>
        {
            // Quality one, unlike qualities two and three, asks for confirmation without going
            // through SetCancelSafe first.
            CreateMakeSure("你确定要分解背包里所有未绑定且未精炼的凡品装备吗", "Are you sure to break down all the quality one equipment without binding and  refining in your backpack", () =>
            {
                // Rejects a second run while feijieAll is still set.
                if (feijieAll)
                {
                    GlobalBehaviour.GetInstance.PlayTts("正在分解，请稍后重试", "Decomposition is in progress. Please try again later.");
                    return;
                }
                // The argument is matched against ObjectBase.dwRareSign by CommonSell, so 1, 2 and
                // 3 select the three quality tiers.
                StartCoroutine(ComposeAll(1));
            });
        };
        CreateMenu("一键分解黄品装备", "One-click decomposition of quality two equipment").onclick = () =>
        {
            // Quality two and above go through SetCancelSafe before the confirmation is offered.
            if (GlobalData.GetInstance.SetCancelSafe())
            {
                return;
            }
            CreateMakeSure("你确定要分解背包里所有未绑定且未精炼的黄品装备吗", "Are you sure to break down all the quality two equipment without binding and  refining in your backpack", () =>
            {
                if (feijieAll)
                {
                    GlobalBehaviour.GetInstance.PlayTts("正在分解，请稍后重试", "Decomposition is in progress. Please try again later.");
                    return;
                }
                StartCoroutine(ComposeAll(2));
            });
        };
        CreateMenu("一键分解玄品装备", "One-click decomposition of quality three equipment").onclick = () =>
        {
            if (GlobalData.GetInstance.SetCancelSafe())
            {
                return;
            }
            // Quality three uses a selection dialog with one explicit confirm option instead of
            // CreateMakeSure.
            var makeMenu = CreateMakeSelect("你确定要分解背包里所有未绑定且未精炼的玄品装备吗？",
                "Are you sure to break down all the quality three equipment without binding and refining in your backpack?");
            makeMenu.AddOption("确定", "Yes,Go ahead", () =>
            {
                if (feijieAll)
                {
                    GlobalBehaviour.GetInstance.PlayTts("正在分解，请稍后重试", "Decomposition is in progress. Please try again later.");
                    return;
                }
                StartCoroutine(ComposeAll(3));
            }
            );
        };
        // The containers below start hidden. They are entered only by JumpMenu from the item,
        // recast and replace flows, never by normal list navigation.
        toolOption = CreateMenu();
        toolOption.menuList = new List<Menu>();
        HideMenu(toolOption);
        toolOption2 = CreateMenu();
        toolOption2.menuList = new List<Menu>();
        HideMenu(toolOption2);

        // toolOption3 gets no explicit menuList here. ZhuanHun fills it through DelAllMenu and
        // CreateMenu.
        toolOption3 = CreateMenu();
        HideMenu(toolOption3);

        replaceValue = CreateMenu();
        HideMenu(replaceValue);

        // Runs after every category and container exists, because UpdateItems clears and fills
        // menuArray and may call OnItemClick, which writes into toolOption.
        UpdateItems();
        FocusCurMenu();
    }

    /// <summary>
    /// Updates the visibility of both debt entries from GlobalData. The null checks let it be
    /// called safely when the menus do not exist yet.
    /// </summary>
    public void SetDebtShow()
    {
        if (tongbaoDebt != null)
        {
            // The currency-debt entry keeps its fixed focus text and only toggles visibility.
            tongbaoDebt.isHide = GlobalData.GetInstance.TongBaoBan == 0;
        }

        if (lingshiDebt != null)
        {
            // With no debt, the entry is hidden and stripped of its click handler and children.
            // Focus is moved out if it was on or under this entry.
            if (GlobalData.GetInstance.LingShiBan == 0)
            {
                lingshiDebt.isHide = true;
                lingshiDebt.onclick = null;
                DelAllMenu(lingshiDebt);
                //检查当前焦点菜单是下一个菜单，如果是，将返回一个
                if (IsFocusInMenu(lingshiDebt))
                {
                    // Focus goes to the entry that the base menu's curIndex points at.
                    JumpMenu(baseMenu.menuList[baseMenu.curIndex], true);
                }
            }
            else
            {
                lingshiDebt.isHide = false;
                // The handler is reassigned on each call, and the debt value is read when focus
                // arrives.
                lingshiDebt.onfocus = () =>
                {
                    string cstr = "灵石负债" + GlobalData.GetInstance.LingShiBan;
                    string estr = "Ingot Debt " + GlobalData.GetInstance.LingShiBan;
                    GlobalBehaviour.GetInstance.PlayTts(cstr, estr);
                };
            }
        }
    }

    //一键分解装备
    IEnumerator ComposeAll(byte sign)
    {
        // Marks a run as in progress for the guards in the three bulk-decompose confirmations.
        feijieAll = true;
        List<ItemClientCmd.stClientObject> citelist = new List<ItemClientCmd.stClientObject>();
        foreach (var it in GlobalData.GetInstance.propertyInfoDic)
        {
            // An item qualifies when it is equipment of the requested quality that has never been
            // refined and has bind code 0 or 2. Object 672 qualifies whatever its quality or
            // binding.
            if (((CommonSell(it.Value.dwObjectID, sign) && it.Value.upgrade == 0 && (it.Value.bind == 0 || it.Value.bind == 2))) || it.Value.dwObjectID == 672)//特殊处理装备为0灵品的宠物灵魄珠
            {
                citelist.Add(it.Value);
            }
        }
        // An empty result is spoken, and nothing is sent.
        if (citelist.Count == 0)
        {
            GlobalBehaviour.GetInstance.PlayTts("没有可以分解的装备", "No decomposable equipment");
        }
        else
        {
            for (int j = 0; j < citelist.Count; ++j)
            {
                // Each request sells the whole stack, with dwNum narrowed to ushort. The notyfy
                // flag is 1 only on the last request, so three items send the flags 0, 0, 1.
                NetClient.ClientSendCommand(new ItemClientCmd.stSellObjectNpcTradeClientCmd() { qwThisID = citelist[j].qwThisID, num = (ushort)citelist[j].dwNum, notyfy = (byte)((j == citelist.Count - 1) ? 1 : 0) });
            }
        }
        // Cleared after every request has been sent.
        feijieAll = false;
        yield break;
    }
    /// <summary>
    /// Enters a category. An empty category is announced and focus stays where it is.
    /// </summary>
    public void OpenChild(Menu temp)
    {
        if (temp.IsEmpty)
        {
            GlobalBehaviour.GetInstance.PlayTts("列表为空", "The list is empty");
            return;
        }
        // Otherwise focus moves to the first entry in the category.
        JumpMenu(temp.menuList[0], true);
    }

    /// <summary>
    /// Rebuilds toolOption for the clicked bag entry and records it as the current selection.
    /// Callers then jump into toolOption.
    /// </summary>
    void OnItemClick(ItemClientCmd.stClientObject obj, ObjectBase item)
    {
        // These two fields are written before the options are built, because handlers such as
        // OnWearClick and OnSellClick read them and not their captured parameters.
        curId = obj.qwThisID;
        curItem = item;
        // Clears the previous item's options before the equipment or non-equipment builder appends
        // new ones.
        DelAllMenu(toolOption);
        //检测是否为装备
        if ((item.dwType >= 201 && item.dwType <= 216 && item.dwType != 211) || (item.dwType >= 222 && item.dwType <= 225) || item.dwType == 226)
        {
            // Equipment means types 201 to 216 except 211, 222 to 225, and 226. Type 211 goes down
            // the non-equipment path, where its combine option is handled.
            OnItemClickEquip(obj, item);
        }
        else
        {
            OnItemClickNotEquip(obj, item);
        }
        // Share is added after either builder returns, so it is the last option even when
        // OnItemClickEquip returns early.
        CreateMenuButton("分享", "Share", toolOption, OnShareClick);
        // Every option gets the same back action. It is set after all options exist so none is
        // missed.
        for (int i = 0; i < toolOption.menuList.Count; ++i)
        {
            toolOption.menuList[i].onback = () =>
            {
                // Back returns to the entry at the current index of the category last opened. If
                // that category has emptied in the meantime, back goes to the category menu
                // itself.
                var temp = menuArray[(int)mBagType];
                if (temp.menuList.Count > 0)
                {
                    int index = temp.curIndex;
                    JumpMenu(temp.menuList[index], true);
                }
                else
                {
                    JumpMenu(temp, true);
                }
            };
        }
    }
    /// <summary>
    /// Appends use, info, combine, gift and decompose options for items that are not equipment.
    /// Which of them appear depends on flags and fields of the table entry.
    /// </summary>
    void OnItemClickNotEquip(ItemClientCmd.stClientObject obj, ObjectBase item)
    {
        // The in-package use flag controls whether the use and batch-use buttons and the related
        // info rows are offered.
        if ((item.dwUseType & (byte)ItemClientCmd.eObjectUse.defItemUse_in_package) != 0)
        {
            //剩余打开次数
            if (item.dwType == 178)
            {
                // For type 178, the instance's dur field is read as the number of opens left.
                CreateMenu(string.Format("剩余打开次数{0}", obj.dur),
                    string.Format("Open times remaining {0}", obj.dur), toolOption);
            }
            //婚姻属性
            if (item.dwID == 7902 || item.dwID == 7905 || item.dwID == 7906 || item.dwID == 6944)//月两半，情意合婚符，四瓣并蒂莲，XX伉俪拾韵记
            {
                // For these four ids the instance's maxhp holds an expiry timestamp. OnSellClick
                // also reads it that way to block decomposing before expiry.
                CreateMenu(null, null, toolOption).onfocus = () =>
                    GlobalBehaviour.GetInstance.PlayTts("剩余有效时间" + CGameTime.Instance.GetSecStamp(obj.maxhp),
                    "Remaining effective time :" + CGameTime.Instance.GetSecStamp(obj.maxhp));
            }
            // OnUseClick works on curId and curItem, which were set just before this builder ran.
            CreateMenuButton("使用", "Use", toolOption, OnUseClick);
            //批量使用
            if (obj.dwNum > 1 && (item.dwUseType & (byte)ItemClientCmd.eObjectUse.defItemUse_Batch) != 0)
            {
                // Batch use needs a stack of more than one and the batch-use flag on the table
                // entry.
                CreateMenuButton("批量使用", "Batch use", toolOption, OnBatchUseClick);
            }
        }
        //墨锭的特殊处理
        if (item.dwID == 6158)
        {
            // The weight of item 6158 is dur / 10 in kilograms: dur 25 is spoken as 2.5.
            CreateMenu("重量：" + (obj.dur * 0.1f).ToString("G7") + "千克", "Weight: " + (obj.dur * 0.1f).ToString("G7") + " kg", toolOption);
        }
        //使用需要等级
        if (item.dwMinLevel > 1)
        {
            // Only shown when the requirement is above level 1.
            CreateMenu("使用需要等级" + item.dwMinLevel, "Using need level " + item.dwMinLevel, toolOption);
        }
        //合成
        if (item.dwType == 211 && item.maxmp > 0)
        {
            // For type 211 the table's maxmp holds the id of the recipe and of the resulting
            // object. Combining looks up the recipe and finds this item's required count in it.
            CreateMenuButton("合成", "Combine", toolOption, () =>
            {
                Mix mix = CTableManagerSys.GetMix(item.maxmp);
                uint needNum = 0;
                // Recipe materials are "id-count" strings. The entry whose id equals this item's
                // dwID supplies needNum, so "1234-5" gives 5 for item 1234.
                foreach (string str in mix.strMats)
                {
                    string[] nums = str.Split('-');
                    if (nums.Length == 2 && uint.Parse(nums[0]) == item.dwID)
                    {
                        needNum = uint.Parse(nums[1]);
                        break;
                    }
                }
                // When no matching material entry is found, needNum stays 0 and the click does
                // nothing.
                if (needNum > 0)
                {
                    ObjectBase retObj = CTableManagerSys.GetObjectBase(item.maxmp);
                    CreateMakeSure(string.Format("你确定要将{0}个{1}合成为1个{2}吗", needNum, item.strName, retObj.strName),
                    string.Format("Are you sure to make {0} {1} into 1 {2}", needNum, item.strName, retObj.strName), () =>
                    {
                        if (GlobalData.GetInstance.SetCancelSafe())
                        {
                            return;
                        }
                        // The owned count is checked again at confirmation time, so items used up
                        // while the dialog was open are caught.
                        if (GlobalData.GetInstance.GetItemNum(item.dwID) < needNum)
                        {
                            GlobalBehaviour.GetInstance.PlayTts(string.Format("{0}数量不足{1}个", item.strName, needNum),
                                $"{item.strName} count is less than{needNum} ");
                            return;
                        }
                        // Sends a type 1 compose request for one output. up_id is the target
                        // object id, not the bag instance.
                        NetClient.ClientSendCommand(new ItemClientCmd.stComposeItemPropertyClientCmd()
                        {
                            type = 1,
                            up_id = item.maxmp,
                            per_num = 1
                        });
                    });
                }
            });
        }
        // The gift option decides for itself whether to appear, based on binding.
        CreateGiftMenu(obj);
        //分解
        if (item.dwSellPrice > 0)
        {
            // With a stack of one, onlyOne is true and the sale proceeds without a quantity
            // prompt. Larger stacks open the quantity input in OnSellClick.
            CreateMenuButton("分解", "Decompose", toolOption, () => OnSellClick(1, obj.dwNum == 1));
            if (obj.dwNum > 1)
            {
                // Decompose All asks for the whole stack, capped at 9999 to fit the quantity
                // field.
                CreateMenuButton("全部分解", "Decompose All", toolOption, () => OnSellClick((ushort)(obj.dwNum > 9999 ? 9999 : obj.dwNum)));
            }
        }
    }
    /// <summary>
    /// Appends the wear option and the information and upgrade actions for equipment. The layout
    /// branches by dwType into talisman types, regular gear, and the elemental war-spirit types 212
    /// to 216.
    /// </summary>
    void OnItemClickEquip(ItemClientCmd.stClientObject obj, ObjectBase item)
    {
        //创建穿戴残页
        var dressMenu = CreateMenu(null, null, toolOption);
        // The wear row's spoken text performs the same faction and level checks as OnWearClick, so
        // the player hears why wearing would fail before clicking.
        dressMenu.onfocus = () =>
        {
            //穿戴验证
            if (curItem.dwCharType > 0)
            {
                // The role's faction is (dwBodyID + 1) / 2, so body ids 3 and 4 both map to
                // faction 2. A mismatch blocks wearing when the item restricts faction.
                if ((GlobalData.GetInstance.RoleInfo.dwBodyID + 1) / 2 != item.dwCharType)
                {
                    GlobalBehaviour.GetInstance.PlayTts($"穿戴等级{curItem.dwMinLevel}，门派不符，无法穿戴",
                        string.Format("Wear level {0}, your cant't wear it because of factional incompatibility", curItem.dwMinLevel));
                    return;
                }

            }
            // The level check uses RoleController's level, the same source OnWearClick uses.
            if (curItem.dwMinLevel > RoleController.GetInstance.level)
            {
                GlobalBehaviour.GetInstance.PlayTts($"穿戴等级{curItem.dwMinLevel}，当前等级不足，无法穿戴",
                    string.Format("Wear level {0}, your level is tool lower to wear it", curItem.dwMinLevel));
                return;
            }
            GlobalBehaviour.GetInstance.PlayTts($"穿戴等级{curItem.dwMinLevel}，点击穿戴",
                string.Format("Wear level {0}, click to wear", curItem.dwMinLevel));
        };
        // Clicking goes through OnWearClick, which repeats the checks and adds the expiry,
        // bag-space and death checks.
        dressMenu.onclick = OnWearClick;
        //门派限制
        if (item.dwCharType > 0)
        {
            // The faction name comes from the card table at index dwCharType * 2, so faction 2
            // reads card 4.
            string name = CTableManagerSys.GetCardBase((byte)(item.dwCharType * 2)).strName;
            CreateMenu("门派限制：" + name, "Faction limit: " + name, toolOption);
        }
        //获得当前装备，做对比查看
        ItemClientCmd.stClientObject dressEquip = GlobalData.GetInstance.GetEquipByPos(item.dwEquipType);
        // dressEquip is the item currently worn in the same equip slot. The stat comparisons below
        // read it, and out_str receives their comparison text.
        string out_str = null;
        // Types 225 and 226 only read their description from the table. They get no stat, refining
        // or hole rows, although the evolution branch further down still applies to type 225.
        if (item.dwType == 225 || item.dwType == 226)//护体/谛听
        {
            CreateMenu(item.strDesc, item.strDesc, toolOption);
        }
        else if ((item.dwType >= 201 && item.dwType <= 210) || (item.dwType >= 222 && item.dwType <= 224))
        {
            //显示属性
            ShowEquipValue(obj, dressEquip, toolOption);
            //精炼
            if (item.dwType != 209 && item.dwType != 210)//不是坐骑，宠物
            {
                //精炼
                var stargrade = CreateMenu("精炼" + obj.upgrade + "，点击提升", "refining level " + obj.upgrade + ", click to upgrade", toolOption);
                // The refining row offers an upgrade whose cost depends on the current level. The
                // cap depends on soul binding.
                stargrade.helpId = 30031;
                stargrade.onclick = () =>
                {
                    // Bind codes 4 and 5 are soul-bound and may refine to 11. All other codes stop
                    // at 10.
                    if (obj.bind == 4 || obj.bind == 5)//灵魂绑定
                    {
                        if (obj.upgrade >= 11)
                        {
                            GlobalBehaviour.GetInstance.PlayMsgTts("这件装备的精炼等级已达上限", "The refining level of this equipment has reached the upper limit.");
                            return;
                        }
                    }
                    else
                    {
                        if (obj.upgrade >= 10)
                        {
                            GlobalBehaviour.GetInstance.PlayMsgTts("这件装备的精炼等级已达上限，灵魂绑定后可以提升精炼等级上限", "The refining level of this equipment has reached the upper limit, and the upper limit of the refine level can be raised after the soul binding.");
                            return;
                        }
                    }
                    // The refining material is item 3702. Its display name comes from the table so
                    // the prompt names it correctly.
                    string toolName = CTableManagerSys.GetObjectBase(3702).strName;
                    // Material cost is (upgrade + 1) * 5: going from refine 3 to 4 needs 20.
                    int costNum = (obj.upgrade + 1) * 5;
                    // For unbound gear (codes 0 and 2) the count is restricted by GetItemNum's
                    // flag, matching the prompt's "unbound" wording.
                    uint ownNum = GlobalData.GetInstance.GetItemNum(3702, obj.bind == 0 || obj.bind == 2);
                    // restCount is the failure threshold for the current level. obj.dtid is
                    // compared against it to tell the player whether success is guaranteed or how
                    // many more failures remain before it is.
                    int restCount = EquipLayer.GetRefineMinimum(obj.upgrade);
                    CreateMakeSure($"当前精炼等级{obj.upgrade}，精炼有一定概率失败，{(obj.dtid >= restCount ? "本次精炼必定成功" : "再连续失败" + (restCount - obj.dtid) + "次后下次精炼必定成功")}，"+
                        $"本次精炼需要{costNum}个{(obj.bind == 0 || obj.bind == 2 ? "未绑定的" : null)}{toolName}，你拥有{ownNum}个，你确定要继续吗",
                        $"Current refining level {obj.upgrade}, refining has a certain probability of failure. {(obj.dtid >= restCount ? "this refining will be successful" : "After up to " + (restCount - obj.dtid) + " consecutive failures, the next refining will be successful")}. " +
                        $"This refining needs {costNum} {(obj.bind == 0 || obj.bind == 2 ? "unbound " : null)}{toolName}," +
                            $"you have {ownNum}. Are you sure to continue", () =>
                    {
                        // The safety check runs at confirmation, after the player has heard the
                        // cost.
                        if (GlobalData.GetInstance.SetCancelSafe())
                        {
                            return;
                        }
                        // ownNum was captured when the row was clicked, so the comparison uses the
                        // count that was spoken.
                        if (ownNum < costNum)
                        {
                            GlobalBehaviour.GetInstance.PlayTts(toolName + "数量不足" + costNum, toolName + " is less than " + costNum);
                            return;
                        }
                        // Only the instance id is sent. The server chooses the materials and
                        // decides success.
                        NetClient.ClientSendCommand(new ItemClientCmd.stStarUpPropertyClientCmd() { up_id = obj.qwThisID });
                    });
                };

                //精炼属性
                string extStr = null;
                // Both strings start as null. C# concatenation treats null as empty, so the first
                // += yields just the fragment.
                string extEn = null;
                // Each refining bonus is added only when positive, and each fragment starts with a
                // separator.
                if (obj.star_maxhp > 0)
                {
                    extStr += "，精炼生命+" + obj.star_maxhp;
                    extEn += ",refine hp + " + obj.star_maxhp;
                }
                if (obj.star_atk > 0)
                {
                    extStr += "，精炼攻击+" + obj.star_atk;
                    extEn += ",refine attack + " + obj.star_atk;
                }
                if (obj.star_pdef > 0)
                {
                    extStr += "，精炼物防+" + obj.star_pdef;
                    extEn += ",refine physical defence + " + obj.star_pdef;
                }
                if (obj.star_mdef > 0)
                {
                    extStr += "，精炼法防+" + obj.star_mdef;
                    extEn += ",refine magical defence + " + obj.star_mdef;
                }
                if (obj.star_qipo > 0)
                {
                    extStr += "，精炼气魄+" + obj.star_qipo;
                    extEn += ",refine boldness + " + obj.star_qipo;
                }
                // The row is created only when at least one bonus exists. Remove(0, 1) drops the
                // separator before the first fragment.
                if (extStr != null) CreateMenu(extStr.Remove(0, 1), extEn.Remove(0, 1), toolOption);
                //开孔、镶嵌、拆卸
                int holeCount = (obj.bind == 4 || obj.bind == 5) ? 4 : 3;
                int curHoleCount = 0;
                // The && binds tighter than ||: types below 222 always get hole rows, and types
                // 222 to 224 only at a minimum level of 90.
                if (item.dwType < 222 || item.dwType < 225 && item.dwMinLevel >= 90)
                {
                    for (int i = 0; i < holeCount; ++i)
                    {
                        // The low 16 bits of each hole entry hold its state: 0 means not opened,
                        // 0xffff means opened and empty, and any other value is the inlaid gem's
                        // object id.
                        uint hole = obj.hole[i] & 0xffff;
                        if (hole == 0)
                        {
                            // An unopened hole offers opening. The cost is computed at click time
                            // from the instance's opened-hole count.
                            var unlockMenu=CreateMenu("孔" + (i + 1) + "未开启，点击开孔", "Hole " + (i + 1) + " is locked, click to unlock", toolOption);
                            unlockMenu.helpId = 30127;
                            unlockMenu.onclick = () =>
                            {
                                ObjectBase reqObj = CTableManagerSys.GetObjectBase(3704);
                                // Cost is dwRareSign * (holes already opened + 1) * 10: quality 4
                                // with one hole already opened needs 80 of item 3704.
                                int count = item.dwRareSign * (obj.holeCount + 1) * 10;
                                // As with refining, unbound gear only counts unbound opening
                                // material.
                                uint ownNum = GlobalData.GetInstance.GetItemNum(3704, obj.bind == 0 || obj.bind == 2);
                                CreateMakeSure($"开启第{obj.holeCount + 1}个孔需要{count}个{(obj.bind == 0 || obj.bind == 2 ? "未绑定的" : null)}{reqObj.strName}，你拥有{ownNum}，你确定要继续吗",
                                    $"Unlock the {obj.holeCount + 1} hole requires {count} {(obj.bind == 0 || obj.bind == 2 ? "unbound " : null)}{reqObj.strName},you have {ownNum}.Are you sure to continue", () =>
                                {
                                    // Compared against the count captured when the row was
                                    // clicked.
                                    if (ownNum < count)
                                    {
                                        GlobalBehaviour.GetInstance.PlayTts(reqObj.strName + "不足" + count + "个",
                                            reqObj.strName + " is less than " + count);
                                        return;
                                    }
                                    // The server picks the next hole to open. No index is sent.
                                    NetClient.ClientSendCommand(new ItemClientCmd.stMakeHoleEquipPropertyClientCmd() { up_id = obj.qwThisID });
                                });
                            };
                        }
                        else if (hole == 0xffff)
                        {
                            // An opened, empty hole offers inlaying through the selection panel,
                            // filtered to gems this equipment accepts.
                            var insetMenu = CreateMenu("孔" + (i + 1) + "未镶嵌，点击镶嵌", "Hole " + (i + 1) + " is unInlayed, click to inlay", toolOption);
                            insetMenu.helpId = 30030;
                            // The hole index is copied per iteration so each row's closure sends
                            // its own index.
                            byte index = (byte)i;
                            // The filter lets bound equipment take gems of any binding but
                            // restricts unbound equipment (codes 0 and 2) to unbound gems, and
                            // CanInLay must also accept the gem for this equipment type.
                            insetMenu.onclick = () =>
                            {
                                //弹窗显示镶嵌物品，根据装备类型来选择镶嵌
                                GlobalBehaviour.GetInstance.LoadUI<SelectProp>().SetFilterAction((x) =>
                                {
                                    //已绑定的装备可以选择绑定的镶嵌物
                                    return ((obj.bind != 0 && obj.bind != 2) || (x.bind == 0 || x.bind == 2)) && GlobalData.GetInstance.CanInLay(item.dwType, x.dwObjectID);
                                }, (sel) =>
                                {
                                    // Sends the equipment instance, the chosen gem's instance and
                                    // the hole index. The server moves the gem.
                                    NetClient.ClientSendCommand(new ItemClientCmd.stEnchasePropertyClientCmd()
                                    {
                                        up_id = obj.qwThisID,
                                        gem_id = sel.qwThisID,
                                        index = index,
                                    });
                                }, true);
                            };
                        }
                        else
                        {
                            // An occupied hole's low bits give the gem's object id, which supplies
                            // its name and description.
                            ObjectBase reqObj = CTableManagerSys.GetObjectBase(hole);
                            // The high 16 bits store the gem's bind code, which GetBindType turns
                            // into text.
                            uint tempBind = obj.hole[i] >> 16;
                            byte index = (byte)i;
                            CreateMenu(string.Format("孔{0}，{1}{2}，{3}，点击拆卸", i + 1, reqObj.strName,
                                GlobalData.GetInstance.GetBindType((byte)tempBind), reqObj.strDesc),
                                string.Format("Hole {0}, {1}{2}.{3} Click to take out", i + 1, reqObj.strName,
                                GlobalData.GetInstance.GetBindType((byte)tempBind), reqObj.strDesc), toolOption).onclick =
                                () => NetClient.ClientSendCommand(new ItemClientCmd.stDeEnchasePropertyClientCmd() { up_id = obj.qwThisID, index = index });
                            // Counts the occupied holes. The unbind handler captures this local
                            // and reads its final value after the loop, so inlaid gear cannot be
                            // unbound.
                            curHoleCount++;
                        }
                    }
                }
                //装备耐久
                if (obj.maxdur > 0)
                {
                    // The durability row invites repair only when dur is below maxdur.
                    var dur = CreateMenu("耐久" + obj.dur + "，上限" + obj.maxdur + (obj.dur < obj.maxdur ? "，点击修理" : null),
                        "Durability " + obj.dur + ",Max durability" + obj.maxdur + (obj.dur < obj.maxdur ? ". Click to repair" : null), toolOption);
                    dur.helpId = 30032;
                    dur.onclick = () =>
                    {
                        if (obj.dur < obj.maxdur)
                        {
                            // Repair cost is dwMinLevel * missing durability / 10 in XianBi: level
                            // 60 gear missing 25 points costs 150.
                            int cost = item.dwMinLevel * (obj.maxdur - obj.dur) / 10;
                            // Integer division can give 0, for example level 5 missing 1, and that
                            // case is raised to 1 so repair is never free.
                            if (cost <= 0) cost++;
                            // Funds are checked before the confirmation and not again inside it.
                            if (cost > GlobalData.GetInstance.XianBi)
                            {
                                GlobalBehaviour.GetInstance.PlayTts("仙币不足" + cost, "XianBi count is less than " + cost);
                                return;
                            }
                            CreateMakeSure("修理此装备将花费" + cost + "仙币，你确定要继续吗", "Repairing cost " + cost + " gold coins. Are you sure to continue", () =>
                              {
                                  NetClient.ClientSendCommand(new ItemClientCmd.stEquipFixPropertyClientCmd() { up_id = obj.qwThisID });
                              });
                        }
                    };
                }
                //制造者
                if (!string.IsNullOrEmpty(obj.maker))
                {
                    // The maker line appears only when the instance carries a maker name.
                    CreateMenu(obj.maker + "制作", "Made by " + obj.maker, toolOption);
                }
                //装备绑定
                if (obj.bind == 1 || obj.bind == 3)
                {
                    // Bound gear (codes 1 and 3) can be soul-bound. The request maps 1 to 4 and 3
                    // to 5, so the pairing of codes is preserved.
                    CreateMenu("已绑定,点击进行灵魂绑定", "Bound, click to soul bind", toolOption).onclick = () =>
                    {
                        if (GlobalData.GetInstance.SetCancelSafe())
                        {
                            return;
                        }
                        string bindStr = CTableManagerSys.GetObjectBase(3701).strName;
                        // Cost is dwMinLevel / 10 of item 3701 with a minimum of 1: level 75 needs
                        // 7 and level 5 needs 1.
                        int extNum = Math.Max(1, item.dwMinLevel / 10);
                        // Unlike the other upgrades, the count is checked before the confirmation
                        // is shown.
                        if (GlobalData.GetInstance.GetItemNum(3701) < extNum)
                        {
                            GlobalBehaviour.GetInstance.PlayTts(string.Format("{0}数量不足{1}", bindStr, extNum), string.Format("{0} count is less than {1}", bindStr, extNum));
                            return;
                        }
                        CreateMakeSure("灵魂绑定后精炼上限+1，孔位+1，灵魂绑定需要消耗" + extNum + "个" + bindStr + "，你确定要继续吗", "After the soul is bound, the refining limit is +1, the max hole count is +1, and the soul binding needs " + extNum + " " + bindStr + ". Are you sure to continue", () =>
                        {
                            NetClient.ClientSendCommand(new ItemClientCmd.stBindEquipPropertyClientCmd()
                            {
                                up_id = obj.qwThisID,
                                bind = (byte)(obj.bind == 1 ? 4 : 5)
                            });
                        });
                    };
                }
                else if (obj.bind == 4 || obj.bind == 5)
                {
                    CreateMenu("已灵魂绑定", "Soul bound", toolOption);
                }
                else
                {
                    // Any code other than 1, 3, 4 or 5 reaches this branch. The request maps 0 to
                    // 1 and every other code to 3.
                    CreateMenu("未绑定,点击进行绑定", "unbound, click to bind", toolOption).onclick = () =>
                    {
                        if (GlobalData.GetInstance.SetCancelSafe())
                        {
                            return;
                        }
                        CreateMakeSure("绑定装备后将不能进行交易，但可以使用绑定的道具来提升此装备，你确定要继续吗", "bound equipment will not be able to trade, but it can be used to enhance the equipment with bound props. Are you sure to continue", () =>
                  {
                      NetClient.ClientSendCommand(new ItemClientCmd.stBindEquipPropertyClientCmd()
                      {
                          up_id = obj.qwThisID,
                          bind = (byte)(obj.bind == 0 ? 1 : 3),
                      });
                  });
                    };
                }
                //转移
                if (obj.upgrade > 0)
                {
                    // Refining transfer is offered only for gear with refine above 0. The material
                    // need is checked before the target selection opens.
                    CreateMenuButton("精炼转移", "Refining transfer", toolOption, () =>
                    {
                        if (GlobalData.GetInstance.SetCancelSafe())
                        {
                            return;
                        }
                        ObjectBase reqObj = CTableManagerSys.GetObjectBase(3703);
                        // Unbound source gear counts only unbound transfer material, as with
                        // refining.
                        uint ownNum = GlobalData.GetInstance.GetItemNum(3703, obj.bind == 0 || obj.bind == 2);
                        // Cost is upgrade * 5 of item 3703: moving refine 6 needs 30.
                        int reqCount = obj.upgrade * 5;
                        if (ownNum < reqCount)
                        {
                            GlobalBehaviour.GetInstance.PlayTts(string.Format("{0}数量不足{1}个", reqObj.strName, obj.upgrade * 5), string.Format("Your {0} count is less than {1}", reqObj.strName, obj.upgrade * 5));
                            return;
                        }
                        // Targets must have a lower refine than the source and pass
                        // CanTransUpgrade, which checks equipment type and soul-binding
                        // compatibility.
                        GlobalBehaviour.GetInstance.LoadUI<SelectProp>().SetFilterAction((x) =>
                        {
                            return x.upgrade < obj.upgrade && CanTransUpgrade(x, obj.bind);
                        }, (sel) =>
                        {
                            // The final confirmation is wrapped in an action so it can run either
                            // directly or after the extra binding warning below.
                            System.Action execAction = () =>
                            {
                                ObjectBase selObj = CTableManagerSys.GetObjectBase(sel.dwObjectID);
                                CreateMakeSure($"将{item.strName}精炼转移到{selObj.strName}后，{item.strName}的精炼等级变为0，" +
                                    $"{selObj.strName}的精炼等级变为{obj.upgrade}，本次转移需要消耗{reqCount}个{(obj.bind == 0 || obj.bind == 2 ? "未绑定的" : null)}{reqObj.strName}，你拥有{ownNum}个，你确定要继续吗",
                                    $"After the {item.strName} refining was transferred to {selObj.strName}, the refining level of {item.strName} changed to 0, and the refining level of {selObj.strName} changed to {obj.upgrade}." +
                                    $"The transfering needs {reqCount} {(obj.bind == 0 || obj.bind == 2 ? "unbound " : null)}{reqObj.strName},you have {ownNum}.Are you sure to continue", () =>
                                     {
                                         // Sends source and target instance ids. The server moves
                                         // the refine level.
                                         NetClient.ClientSendCommand(new ItemClientCmd.stStarUpMovePropertyClientCmd() { from_id = obj.qwThisID, to_id = sel.qwThisID });
                                     });
                            };
                            //转出装备已绑定而接收装备未绑定时，接收装备将变为绑定
                            if (obj.bind != 0 && obj.bind != 2)
                            {
                                // A bound source moving its refine onto an unbound target first
                                // shows a warning that the target will become bound.
                                if (sel.bind == 0 || sel.bind == 2)
                                {
                                    CreateMakeSure("精炼转移后，该装备将变为绑定，是否继续", "After the refining transfer, the equipment will become bound", execAction);
                                    return;
                                }
                            }
                            // Otherwise the cost confirmation opens immediately.
                            execAction();
                        }, true, false, false);
                    });

                }
                //可以转换
                if (item.dwRareSign > 3)//特级以上
                {
                    //装备转魂
                    var zhuanhun = CreateMenu("转魂", "Replace attribute", toolOption);
                    // With action 1, ShowEquipValue fills this menu with one child per attribute
                    // eligible for replacement. Clicking a child opens ZhuanHun.
                    ShowEquipValue(obj, zhuanhun, 1);
                    zhuanhun.onclick = () =>
                    {
                        // A menu without children means no attribute qualifies, so the click is
                        // refused with a message.
                        if (zhuanhun.IsEmpty)
                        {
                            GlobalBehaviour.GetInstance.PlayTts("该装备没有附加属性，不可转魂",
                            "This equipment has no attributes");
                            return;
                        }
                        JumpMenu(zhuanhun.menuList[0], true);
                    };
                    //装备重铸
                    CreateMenuButton("重铸", "Recast", toolOption, null).onclick = () => GetMark(obj.qwThisID, 1);
                    //装备铸魂
                    if (item.dwRareSign == 4 && item.maxhp > 0)//玄品
                    {
                        // For quality 4 gear, the table's maxhp holds a make-equip id. ShowZhuHun
                        // reads it from curItem to list the costs of the soul-instilling upgrade.
                        CreateMenuButton("铸魂", "Instill Soul", toolOption, null).onclick = ShowZhuHun;
                    }
                    else if (item.dwRareSign == 5)
                    {
                        //装备萃魂
                        var cuihun = CreateMenuButton("萃魂", "Smelt soul", toolOption, null);
                        // With action 2, ShowEquipValue fills the smelt menu. Its children call
                        // CuiHun, which enforces the perfection and cap rules.
                        ShowEquipValue(obj, cuihun, 2);
                        cuihun.onclick = () =>
                        {
                            // Empty means no attribute eligible for smelting.
                            if (cuihun.IsEmpty)
                            {
                                GlobalBehaviour.GetInstance.PlayTts("该装备没有附加属性，不可萃魂",
                                "This equipment has no attributes");
                                return;
                            }
                            JumpMenu(cuihun.menuList[0], true);
                        };
                    }
                }
                //解绑
                if ((obj.bind == 1 || obj.bind == 3) && (item.dwType != 209 && item.dwType != 210
                                                        && item.dwType != 222 && item.dwType != 223 && item.dwType != 224))//特殊处理坐骑和宠物以及武魂
                {
                    // Unbinding is offered for bound gear (codes 1 and 3) except types 209, 210
                    // and 222 to 224. Refined or inlaid gear is refused when the option is
                    // clicked.
                    CreateMenu("解绑", "Unbind", toolOption).onclick = () =>
                    {
                        if (obj.upgrade > 0)
                        {
                            GlobalBehaviour.GetInstance.PlayTts("已精炼的装备不可解绑", "Refined equipment cannot be untied");
                            return;
                        }
                        // curHoleCount is the number of holes found occupied while the rows above
                        // were built.
                        if (curHoleCount > 0)
                        {
                            GlobalBehaviour.GetInstance.PlayTts("已镶嵌宝石的装备不可解绑", "Gemstone-inlaid equipment cannot be untied");
                            return;
                        }
                        ObjectBase extObj = CTableManagerSys.GetObjectBase(3706);
                        uint extNum = GlobalData.GetInstance.GetItemNum(3706);
                        // Cost is dwMinLevel / 10 of item 3706 with a minimum of 1. Level 45 needs
                        // 4.
                        int num = item.dwMinLevel / 10;
                        if (num <= 1) num = 1;
                        CreateMakeSure($"解绑此道具需要消耗{num}个{extObj.strName}，你目前拥有{extNum}个，你确定继续吗",
                            string.Format("Unbundling this prop will cost {0} {1},now you have {2}, are you sure continue",
                            num, extObj.strName, extNum), () =>
                        {
                            // extNum was captured when the option was clicked, so the check uses
                            // the count that was spoken.
                            if (extNum < num)
                            {
                                GlobalBehaviour.GetInstance.PlayTts(extObj.strName + "数量不足", extObj.strName + " count is insurfficient");
                                return;
                            }
                            NetClient.ClientSendCommand(new ItemClientCmd.stUnBindEquipPropertyClientCmd() { up_id = obj.qwThisID });
                        });
                    };
                }
            }
            else if (obj.dwObjectID == 3581)//遁地遁空砖
            {
                // For object 3581 the expiry is spread over two 16-bit fields. The row speaks
                // whether it has expired or how long remains.
                CreateMenu(null, null, toolOption).onfocus = () =>
                {
                    // maxdur supplies the high 16 bits and dur the low 16 bits, so maxdur 1 with
                    // dur 2 gives 65538.
                    uint expireTime = (uint)(obj.maxdur << 16 | obj.dur);
                    if (expireTime <= CGameTime.Instance.GetTimestamp())
                    {
                        GlobalBehaviour.GetInstance.PlayTts("已过期", "Expired");
                        return;
                    }
                    // The remaining seconds are formatted by CGameTime for speech.
                    string remain = CGameTime.Instance.GetTimeRemain(expireTime - CGameTime.Instance.GetTimestamp());
                    GlobalBehaviour.GetInstance.PlayTts(remain + "后过期", "Expires in " + remain);
                };
            }
        }
        else//战灵
        {
            // Only equipment types 212 to 216 arrive here, unless the object is 3581. These types
            // use upgrade as level, star_maxhp as experience, maxdur as star level and maxmatk as
            // skill id.
            string cstr = null;
            string estr = null;
            //等级
            string lvStr = $"战灵等级{obj.upgrade}，当前经验{obj.star_maxhp}";
            string ylvStr = $"Spirit's level is {obj.upgrade}, current exp {obj.star_maxhp},  ";
            // Experience needed at the current level is upgrade * (upgrade * (rare * 10 + 50) +
            // 20) + 30. Level 2 at quality 3 needs 2 * (2 * 80 + 20) + 30 = 390.
            uint needexp = (uint)(obj.upgrade * (obj.upgrade * (item.dwRareSign * 10 + 50) + 20) + 30);
            // Reports the missing experience, or that the experience already covers the next
            // level.
            if (needexp > obj.star_maxhp)
            {
                lvStr += "，升级还需" + (needexp - obj.star_maxhp) + "经验";
                ylvStr += ",lack exp " + (needexp - obj.star_maxhp);
            }
            else
            {
                lvStr += "，可直接升级";
                ylvStr += ", you can upgrade directly";
            }
            // The level row is followed by a star-level row that reads maxdur.
            CreateMenu(lvStr, ylvStr, toolOption);
            //星级
            CreateMenu($"战灵星级{obj.maxdur}", $"Spirit's star level is {obj.maxdur}", toolOption);
            //属性
            if (item.dwType == 212)//雷
            {
                // Each elemental type shows a single stat. For a type outside 212 to 216, cstr
                // stays null.
                cstr = $"攻击+{obj.atk}"; estr = $"attack + {obj.atk}";
            }
            else if (item.dwType == 213)//土
            {
                cstr = $"物防+{obj.pdef}"; estr = $"physical defence + {obj.pdef}";
            }
            else if (item.dwType == 214)//风
            {
                cstr = $"法防+{obj.mdef}"; estr = $"magical defence + {obj.mdef}";
            }
            else if (item.dwType == 215)//水
            {
                cstr = $"生命+{obj.maxhp}"; estr = $"hp +  {obj.maxhp}";
            }
            else if (item.dwType == 216)//火
            {
                cstr = $"气魄+{obj.qipo}"; estr = $"boldness + {obj.qipo}";
            }
            CreateMenu(cstr, estr, toolOption);
            // Both strings are reset so the comparison below can be detected as present or absent.
            cstr = estr = null;
            //对比
            if (item.dwType == 212 && GetContrastvalue(dressEquip.atk, obj.atk, out out_str))
            {
                // Each element is compared against the same stat of the item worn in its slot. The
                // row is added only when they differ.
                cstr = $"攻击" + out_str; estr = $"attack " + out_str;
            }
            else if (item.dwType == 213 && GetContrastvalue(dressEquip.pdef, obj.pdef, out out_str))
            {
                cstr = $"物防" + out_str; estr = $"physical defence " + out_str;
            }
            else if (item.dwType == 214 && GetContrastvalue(dressEquip.mdef, obj.mdef, out out_str))
            {
                cstr = $"法防" + out_str; estr = $"magical defence " + out_str;
            }
            else if (item.dwType == 215 && GetContrastvalue(dressEquip.maxhp, obj.maxhp, out out_str))
            {
                cstr = $"生命" + out_str; estr = $"hp " + out_str;
            }
            else if (item.dwType == 216 && GetContrastvalue((uint)dressEquip.qipo, (uint)obj.qipo, out out_str))
            {
                cstr = $"气魄" + out_str; estr = $"boldness " + out_str;
            }
            // Appears only when one of the comparisons found a difference.
            if (cstr != null) CreateMenu("装备后" + cstr, "After wearing " + estr, toolOption);
            //潜阶
            string qualityName = GlobalData.GetInstance.GetStateStr(item.dwRareSign);
            // The quality name comes from GlobalData for the table's rarity value.
            CreateMenu($"战灵品阶" + qualityName, "Spirit's quality: " + qualityName, toolOption);
            //部位
            if (item.dwType == 212)//雷
            {
                CreateMenu("装备部位：雷", "Equip location: Thunder", toolOption);
            }
            else if (item.dwType == 213)//土
            {
                CreateMenu("装备部位：土", "Equip location: Land", toolOption);
            }
            else if (item.dwType == 214)//风
            {
                CreateMenu("装备部位：风", "Equip location: Wind", toolOption);
            }
            else if (item.dwType == 215)//水
            {
                CreateMenu("装备部位：水", "Equip location: Water", toolOption);
            }
            else if (item.dwType == 216)//火
            {
                CreateMenu("装备部位：火", "Equip location: Fire", toolOption);
            }
            //技能
            CreateMenu(null, null, toolOption).onfocus = () =>
            {
                // The skill text is rebuilt on each focus. It reuses the enclosing cstr and estr
                // variables, which the closures below also capture.
                cstr = "战灵技能未解锁";
                estr = "Spirit's skill is locked";
                //根据战灵id和lv查找技能
                SkillBase skill = CTableManagerSys.GetSkillBase(item.maxmatk, (byte)obj.maxdur);
                if (skill != null)
                {
                    cstr = $"战灵技能{skill.pstrName}，等级{obj.maxdur}，{skill.strDesc}";
                    estr = $"Spirit skill is {skill.pstrName}, level {obj.maxdur}, skill effect is {skill.strDesc}";
                }
                GlobalBehaviour.GetInstance.PlayTts(cstr, estr);
            };
            //升级
            CreateMenu("提升等级", "Upgrade", toolOption).onclick = () =>
            {
                // Level-up: checks the caps, then simulates spending experience items until the
                // need is covered, and sends the list of items spent.
                ItemClientCmd.stZhanLingItem[] info = null;
                // Level 150 is the cap, and the level may never exceed the role's level.
                if (obj.upgrade >= 150)
                {
                    GlobalBehaviour.GetInstance.PlayTts("战灵等级已满", "The war spirit reached the highest level");
                    return;
                }
                if (obj.upgrade >= RoleController.GetInstance.level)
                {
                    GlobalBehaviour.GetInstance.PlayTts("战灵等级不能高于角色等级", "Spirit's Level can't be higher than role level");
                    return;
                }
                uint exp = obj.star_maxhp;
                // Recomputed with the same formula as the display row, using the current values of
                // obj.
                needexp = (uint)(obj.upgrade * (obj.upgrade * (item.dwRareSign * 10 + 50) + 20) + 30);
                string needExpCstr = "";
                string needExpEstr = "";
                // When experience is short, GetOwnItem supplies candidate items. Each is spent one
                // at a time until the total reaches the need.
                if (exp < needexp)//经验不足
                {
                    needExpCstr = "升级需消耗";
                    needExpEstr = "you will spend ";
                    //查看经验丹与背包物品
                    var list = GlobalData.GetInstance.GetOwnItem(obj.upgrade, item.dwRareSign);
                    List<ItemClientCmd.stZhanLingItem> clist = new List<ItemClientCmd.stZhanLingItem>();
                    for (int i = 0; i < list.Count; ++i)
                    {
                        if (exp >= needexp) break;//当前经验大于等于需要经验则跳出循环
                        ushort needNum = 0;
                        // Example: need 390, current experience 100, an item worth 120 with 5
                        // owned. Three are spent (220, 340, 460) and the loop stops.
                        for (int j = 0; j < list[i].num; ++j)
                        {
                            exp += list[i].hp;
                            needNum++;
                            if (exp >= needexp) break;//当前经验大于等于需要经验则跳出循环
                        }
                        // Every candidate visited before the need is met gets an entry with the
                        // number it would spend.
                        ItemClientCmd.stZhanLingItem cinfo = new ItemClientCmd.stZhanLingItem()
                        {
                            item = list[i].thisId,
                            num = needNum
                        };
                        clist.Add(cinfo);
                        needExpCstr += string.Format("{0}个{1}，你拥有{2}个，", needNum, list[i].namestr, list[i].num);
                        needExpEstr += string.Format("{0} {1}, you have {2}, ", needNum, list[i].namestr, list[i].num);
                        // info is refreshed each pass. If the list is empty, info stays null and
                        // the check below fails when experience is still short.
                        info = clist.ToArray();
                    }
                }
                else
                {
                    needExpCstr = "可直接升级，";
                    needExpEstr = "you can upgrade it directly,";
                }
                // In effect proceeds only when the simulated experience reaches the need, with or
                // without items.
                if ((info != null && exp >= needexp) || exp >= needexp)
                {
                    // A warning about binding is added when the level is exactly 1.
                    if (obj.upgrade == 1)
                    {
                        needExpCstr += "未绑定的战灵一旦提升即变成绑定的，";
                        needExpEstr += "Unbound war spirits will become bound as soon as they ascend,";
                    }
                    needExpCstr += "你确定继续吗"; needExpEstr += "Are you sure to continue";
                    CreateMakeSure(needExpCstr, needExpEstr, () =>
                    {
                        if (GlobalData.GetInstance.SetCancelSafe())
                        {
                            return;
                        }
                        // Type 1 is the level-up request. info is null when no items are needed,
                        // and then num is 0.
                        OnSendUpCmd(obj.qwThisID, 1, info);
                    });
                }
                else
                {
                    GlobalBehaviour.GetInstance.PlayTts("战灵经验丹不足", "War-spirit Exp Dan is not Enough");
                }
            };
            //升星
            CreateMenu("提升星级", "Raise star", toolOption).onclick = () =>
            {
                // Star level caps at 10, and the current star must be below max(role level * 0.1,
                // 1). At role level 45 stars stop at 4.
                if (obj.maxdur >= 10)
                {
                    GlobalBehaviour.GetInstance.PlayTts("战灵星级已满", "War spirit stars are at the highest level");
                    return;
                }
                if (obj.maxdur >= Mathf.Max((int)(RoleController.GetInstance.level * 0.1f), 1))
                {
                    GlobalBehaviour.GetInstance.PlayTts("角色等级不足", "More higher role level is needed");
                    return;
                }
                string extStr = CTableManagerSys.GetObjectBase(6711).strName;
                ObjectBase extObj = CTableManagerSys.GetObjectBase(6711);
                // The cost uses the table's maxhp and maxmp of item 6711 as coefficients: (maxhp *
                // stars + maxmp * rarity) / 100. Coefficients 200 and 100 at star 2 and quality 3
                // give 7.
                uint needExt = (extObj.maxhp * obj.maxdur + extObj.maxmp * item.dwRareSign) / 100;
                uint exthas = GlobalData.GetInstance.GetItemNum(6711);
                // A cost of 0 passes without owning any of the item.
                if (needExt == 0 || needExt <= exthas)
                {
                    // The Chinese text inserts the binding warning through {3}. The English format
                    // has no {3}, so the warning is not spoken in English.
                    cstr = string.Format("战灵升星需要{0}个{1}，你目前拥有{2}个，{3}你确定继续吗",
                        needExt, extObj.strName, exthas,
                        obj.upgrade == 1 ? "未绑定的战灵一旦提升即变成绑定的，" : null);
                    estr = string.Format("Add spirit star need {0} {1}, you have {2},are you sure to continue", needExt, extObj.strName, exthas,
                        obj.upgrade == 1 ? "Unbound war spirits will become bound as soon as they ascend," : null);
                    // Type 2 is the star-up request and carries no item list.
                    CreateMakeSure(cstr, estr, () => OnSendUpCmd(obj.qwThisID, 2, null));
                }
                else
                {
                    GlobalBehaviour.GetInstance.PlayTts($"{extStr}总数不足{needExt}个",
                        string.Format("{0} count is less than {1}", extStr, needExt));
                }
            };
        }
        // For types 209, 210 and 225 the table's maxhp is read as the evolution cost. The result
        // is the object whose id is dwID + 1.
        if (item.maxhp > 0)//进化
        {
            if (item.dwType == 209)//坐骑
            {
                CreateMenuButton("进化", "Evolution", toolOption, () =>
                 {
                     string costStr = CTableManagerSys.GetObjectBase(5351).strName;
                     string retStr = CTableManagerSys.GetObjectBase(item.dwID + 1).strName;
                     uint ownNum = GlobalData.GetInstance.GetItemNum(5351);
                     CreateMakeSure($"进化为{retStr}需要{item.maxhp}个{costStr}，你当前拥有{ownNum}个，进化后飞行速度加1，你确定要进化吗",
                         string.Format("Evolution to {0} requires {1} {2}, you currently have {3} , " +
                         "arfter evolution, fly speed will be increased by 1. Are you sure to evolve",
                         retStr, item.maxhp, costStr, ownNum), () =>
                     {
                         // Mounts, pets and talismans all send the same request with action 1. The
                         // three branches differ only in cost item and prompt text.
                         NetClient.ClientSendCommand(new ItemClientCmd.stHorseSpeedUpPropertyClientCmd()
                         {
                             horseID = obj.qwThisID,
                             action = 1
                         });
                     });
                 });
            }
            else if (item.dwType == 210)//宠物
            {
                CreateMenuButton("进化", "Evolution", toolOption, () =>
                {
                    string costStr = CTableManagerSys.GetObjectBase(5352).strName;
                    string retStr = CTableManagerSys.GetObjectBase(item.dwID + 1).strName;
                    uint ownNum = GlobalData.GetInstance.GetItemNum(5352);
                    CreateMakeSure($"进化为{retStr}需要{item.maxhp}个{costStr}，你当前拥有{ownNum}个，进化后游泳速度加1，你确定要进化吗",
                        string.Format("Evolution to {0} requires {1} {2}, you currently have {3} , " +
                        "arfter evolution, swim speed will be increased by 1. Are you sure to evolve",
                        retStr, item.maxhp, costStr, ownNum), () =>
                    {
                        NetClient.ClientSendCommand(new ItemClientCmd.stHorseSpeedUpPropertyClientCmd()
                        {
                            action = 1,
                            horseID = obj.qwThisID
                        });
                    });
                });
            }
            else if (item.dwType == 225)//护体宝典
            {
                CreateMenuButton("进化", "Evolution", toolOption, () =>
                {
                    string costStr = CTableManagerSys.GetObjectBase(5353).strName;
                    string retStr = CTableManagerSys.GetObjectBase(item.dwID + 1).strName;
                    uint ownNum = GlobalData.GetInstance.GetItemNum(5353);
                    CreateMakeSure($"进化为{retStr}需要{item.maxhp}个{costStr}，你当前拥有{ownNum}个，进化后宠物携带上限+1，" +
                        $"出战宠物为主人附加生命上限比例+0.1，你确定要进化吗",
                        string.Format("Evolution to {0} requires {1} {2}, you currently have {3} , " +
                        "arfter evolution, the pet's maximum carrying capacity will be increased by 1, " +
                        "the rate of additional Max HP will be increased by 0.1. Are you sure to evolve",
                        retStr, item.maxhp, costStr, ownNum), () =>
                    {
                        NetClient.ClientSendCommand(new ItemClientCmd.stHorseSpeedUpPropertyClientCmd()
                        {
                            action = 1,
                            horseID = obj.qwThisID
                        });
                    });
                });
            }
        }
        // Reached by every equipment branch, so the gift option follows the type-specific rows.
        CreateGiftMenu(obj);
        //分解
        if (item.dwSellPrice > 0)
        {
            //精炼8级及以上的装备不能分解
            if (obj.upgrade >= 8 && (item.dwType <= 208 || item.dwType >= 222))
            {
                // Gear types up to 208 and from 222 upwards at refine 8 or higher get no decompose
                // option, and the method ends here.
                return;
            }
            // OnDecomposeEquipClick adds its own safety-mode and expiry checks.
            CreateMenuButton("分解", "Decompose", toolOption, OnDecomposeEquipClick);
        }
    }

    /// <summary>
    /// Adds a gift option for unbound items (codes 0 and 2) and for object 7639. On click it lists
    /// eligible online friends.
    /// </summary>
    void CreateGiftMenu(ItemClientCmd.stClientObject obj)
    {
        if (obj.bind == 0 || obj.bind == 2 || obj.dwObjectID == 7639)
        {
            CreateMenuButton("赠送好友", "Give the prop to a friend", toolOption, () =>
            {
                var gData = GlobalData.GetInstance;
                // Checks run in order: safety mode, cross-server state, then outstanding currency
                // debt. Each one ends the flow silently or with a spoken reason.
                if (gData.SetCancelSafe())
                {
                    return;
                }
                if (gData.IsCrossServer(true))
                {
                    return;
                }
                if (gData.TongBaoBan > 0)
                {
                    GlobalBehaviour.GetInstance.PlayTts("你有未抵扣的通宝债款，不能将道具赠送给其他玩家",
                        "You can't give props to other players because you have Currency debts that you haven't deducted.");
                    return;
                }
                //获取所有亲密度大于500的好友
                Dictionary<uint, string> friendDic = new Dictionary<uint, string>();
                // Eligible friends have the friend relation type, are online (online == 1) and
                // have an intimacy of at least 500. The displayed name prefers the player's
                // remark.
                foreach (var rel in GlobalData.GetInstance.mFriendRelation)
                {
                    //判断在线与亲密度
                    if (!GlobalData.GetInstance.IsRelation(rel.Value.type, RelationClientCmd.eRELATION_TYPE.RELATION_TYPE_FRIEND))
                        continue;
                    if (rel.Value.online == 1 && rel.Value.friendValue >= 500)
                    {
                        friendDic[rel.Key] = GlobalData.GetRelationRemark(rel.Key, rel.Value.name);
                    }
                }
                // No eligible friend ends the flow with a message instead of an empty selection.
                if (friendDic.Count == 0)
                {
                    GlobalBehaviour.GetInstance.PlayTts("你没有亲密度达到500的在线好友",
                        "You don't have any online friends with an intimacy of 500");
                    return;
                }
                var makeSel = CreateMakeSelect("请选择你的好友", "please choose your friend first");
                foreach (var item in friendDic)
                {
                    // foreach gives each iteration its own variable, so each option sends to its
                    // own friend.
                    makeSel.AddOption(item.Value, item.Value, () =>
                    {
                        // UserDetail.SendGiftInput takes over from here with the instance and the
                        // chosen friend.
                        UserDetail.SendGiftInput(obj, item.Key, item.Value);
                    });
                }
            });
        }

    }

    /// <summary>
    /// Handles the server reply to a recast request. Action 2 replies only play a sound when num is
    /// 1. Other replies rebuild toolOption2 with the pending attributes and the recasting choices.
    /// </summary>
    public void OnRemarkShow(ItemClientCmd.stReBuildEquipINfoClientCmd _cmd)
    {
        if (_cmd.action == 2)
        {
            if (_cmd.num == 1)//更新了属性
            {
                AudioManager.GetInstance.PlayAudio("Sound/Tips/CastCover");
            }
            return;
        }
        ItemClientCmd.stClientObject markobj;
        // Ignores replies for items no longer in the bag.
        if (!GlobalData.GetInstance.propertyInfoDic.TryGetValue(_cmd.qwThisID, out markobj)) return;
        DelAllMenu(toolOption2);
        // num > 0 means the reply carries regenerated attributes that have not been applied yet,
        // in info[0].
        if (_cmd.num > 0)
        {
            // info[0] is given the bag object's id so ShowEquipValue can look up the attribute
            // ranges.
            _cmd.info[0].dwObjectID = markobj.dwObjectID;
            // Lists the pending attributes and compares them with the current ones. Because par is
            // not toolOption, the summary is labelled "覆盖后"/"After covering".
            ShowEquipValue(_cmd.info[0], markobj, toolOption2);
            CreateMenu("覆盖属性", "Overriding properties", toolOption2).onclick = () =>
            {
                // Override sends action 2 for this item and returns focus to the item options.
                CreateMakeSelect("你确定要覆盖吗？", "Are you sure to override properties?").AddOption("确定", "Yes", () =>
                {
                    GetMark(_cmd.qwThisID, 2);
                    OnMarkBack();
                });
            };
        }
        CreateMenu("普通重铸", "Ordinary recasting", toolOption2).onclick = () =>
        {
            // isLock 0 is the ordinary recast, 1 the locking recast, and 2 the locking recast
            // based on the pending attributes, offered only when pending attributes exist.
            ReMark(markobj, 0);
        };
        CreateMenu("锁魂重铸", "Locking recasting", toolOption2).onclick = () =>
        {

            ReMark(markobj, 1);
        };
        if (_cmd.num > 0)
        {
            CreateMenu("锁魂重铸（依据未替换属性）", "Locking recasting by unreplaced attributes", toolOption2).onclick = () =>
            {
                ReMark(markobj, 2);
            };
        }
        // Back from any recast choice returns to the item options.
        for (int i = 0; i < toolOption2.menuList.Count; ++i)
        {
            toolOption2.menuList[i].onback = OnMarkBack;
        }
        // The two recast choices are always created, so index 0 exists.
        JumpMenu(toolOption2.menuList[0], true);
    }
    /// <summary>
    /// Builds the material prompt for a recast at the item's quality and sends the recast request
    /// when all counts are sufficient.
    /// </summary>
    void ReMark(ItemClientCmd.stClientObject markobj, byte isLock)
    {
        ObjectBase obj = CTableManagerSys.GetObjectBase(markobj.dwObjectID);
        if (obj == null)
        {
            return;
        }
        // Binding prefixes used in the prompt. They are null for bound gear so nothing is
        // inserted.
        string cbind = (markobj.bind == 0 || markobj.bind == 2) ? "未绑定的" : null;
        string ebind = (markobj.bind == 0 || markobj.bind == 2) ? "unbound " : null;
        //重铸需要的材料
        string itemName1 = CTableManagerSys.GetObjectBase(687).strName;//九彩晶
        // Material counts scale with quality: at quality 5, item 687 needs 5 * 10 - 10 = 40, item
        // 3705 needs 20, and 3707 and 3708 each need 2.
        int needNum1 = obj.dwRareSign * 10 - 10;
        // Item 687 is counted without the unbound-only flag, while the other three follow the
        // equipment's binding.
        uint curNum1 = GlobalData.GetInstance.GetItemNum(687);
        //P2需要的道具
        string itemName2 = CTableManagerSys.GetObjectBase(3705).strName;//和氏璞
        int needNum2 = obj.dwRareSign * 5 - 5;
        uint curNum2 = GlobalData.GetInstance.GetItemNum(3705, markobj.bind == 0 || markobj.bind == 2);
        //P8需要的道具
        string itemName3 = CTableManagerSys.GetObjectBase(3707).strName;//华丽羽毛
        int needNum3 = obj.dwRareSign - 3;
        uint curNum3 = GlobalData.GetInstance.GetItemNum(3707, markobj.bind == 0 || markobj.bind == 2);
        //重铸锁定需要的材料
        string itemName4 = CTableManagerSys.GetObjectBase(3708).strName;//天神髓晶
        int needNum4 = obj.dwRareSign - 3;
        uint curNum4 = GlobalData.GetInstance.GetItemNum(3708, markobj.bind == 0 || markobj.bind == 2);

        // Prompt order: costs, then counts owned. Lock material is included when isLock > 0, and
        // type 224 adds item 3707 to both parts.
        StringBuilder cmsg = new StringBuilder();
        StringBuilder emsg = new StringBuilder();
        cmsg.AppendFormat("重铸{0}需要{1}个{2}", obj.strName, needNum1, itemName1);
        emsg.AppendFormat("Recasting {0} requires {1} {2}", obj.strName, needNum1, itemName1);
        if (isLock > 0)
        {
            cmsg.AppendFormat("、{0}个{1}{2}、", needNum4, cbind, itemName4);
            emsg.AppendFormat(", {0} {1} {2},", needNum4, ebind, itemName4);
        }
        if (obj.dwType != 224)//武魄
        {
            cmsg.AppendFormat("和{0}个{1}{2}，", needNum2, cbind, itemName2);
            emsg.AppendFormat("and {0} {1} {2}，", needNum2, ebind, itemName2);
        }
        else
        {
            cmsg.AppendFormat("、{0}个{1}{2}、", needNum2, cbind, itemName2);
            emsg.AppendFormat(", {0} {1} {2},", needNum2, ebind, itemName2);
            cmsg.AppendFormat("和{0}个{1}{2}，", needNum3, cbind, itemName3);
            emsg.AppendFormat("and {0} {1} {2}，", needNum3, ebind, itemName3);
        }
        cmsg.AppendFormat("当前拥有{0}个{1}", curNum1, itemName1);
        emsg.AppendFormat("now you have {0} {1}", curNum1, itemName1);
        if (isLock > 0)
        {
            cmsg.AppendFormat("、{0}个{1}{2}", curNum4, cbind, itemName4);
            emsg.AppendFormat(", {0} {1} {2}", curNum4, ebind, itemName4);
        }
        if (obj.dwType != 224)//武魄
        {
            cmsg.AppendFormat("和{0}个{1}{2}，重铸后重新生成属性，你确定要继续吗", curNum2, cbind, itemName2);
            emsg.AppendFormat("and {0} {1} {2}.Regenerate attributes after recasting. Are you sure to continue", curNum2, ebind, itemName2);
        }
        else
        {
            // The format reuses {1} so both materials get the same binding prefix.
            cmsg.AppendFormat("、{0}个{1}{2}和{3}个{1}{4}，重铸后重新生成属性，你确定要继续吗", curNum2, cbind, itemName2, curNum3, itemName3);
            emsg.AppendFormat(", {0} {1} {2} and {3} {1} {4}.Regenerate attributes after recasting. Are you sure to continue", curNum2, ebind, itemName2, curNum3, itemName3);
        }
        CreateMakeSure(cmsg.ToString(), emsg.ToString(), () =>
        {
            // Each shortfall is reported individually in this order: lock material, 687, 3705,
            // then 3707 for type 224. The counts are those captured when the prompt was built.
            if (isLock > 0 && curNum4 < needNum4)
            {
                GlobalBehaviour.GetInstance.PlayMsgTts(string.Format("需要的{0}{1}不足", cbind, itemName4),
                    string.Format("The count of {0} {1} is not enough", ebind, itemName4));
                return;
            }
            if (curNum1 < needNum1)
            {
                GlobalBehaviour.GetInstance.PlayMsgTts(string.Format("需要的{0}不足", itemName1),
                    string.Format("The count of {0} is not enough", itemName1));
                return;
            }
            if (curNum2 < needNum2)
            {
                GlobalBehaviour.GetInstance.PlayMsgTts(string.Format("需要的{0}{1}不足", cbind, itemName2),
                    string.Format("The count of {0} {1} is not enough", ebind, itemName2));
                return;
            }
            if (obj.dwType == 224 && curNum3 < needNum3)
            {
                GlobalBehaviour.GetInstance.PlayMsgTts(string.Format("需要的{0}{1}不足", cbind, itemName3),
                    string.Format("The count of {0} {1} is not enough", ebind, itemName3));
                return;
            }
            // isLock is sent unchanged, so 0, 1 and 2 reach the server.
            NetClient.ClientSendCommand(new ItemClientCmd.stEquipRemakePropertyClientCmd() { up_id = markobj.qwThisID, isLock = isLock });
        });
    }
    /// <summary>
    /// Back target for the recast menu: the current item option if any, otherwise the equipment
    /// category.
    /// </summary>
    void OnMarkBack()
    {
        if (toolOption.menuList.Count > 0)
        {
            JumpMenu(toolOption.menuList[toolOption.curIndex], true);
        }
        else
        {
            JumpMenu(equipmentMenu, true);
        }
    }
    /// <summary>
    /// Sends a recast-info request. Action 1 asks for the recast options and action 2 applies the
    /// pending attributes. Safety mode blocks both.
    /// </summary>
    void GetMark(uint id, byte act)
    {
        if (GlobalData.GetInstance.SetCancelSafe())
        {
            return;
        }
        NetClient.ClientSendCommand(new ItemClientCmd.stReBuildEquipINfoClientCmd() { action = act, qwThisID = id });
    }
    /// <summary>
    /// Lists obj's attributes into par, then adds one summary row describing each stat where obj
    /// differs from dressEquip.
    /// </summary>
    void ShowEquipValue(ItemClientCmd.stClientObject obj, ItemClientCmd.stClientObject dressEquip, Menu par)
    {
        // Mode 0 lists every nonzero attribute, and clicking one speaks its range and perfection.
        ShowEquipValue(obj, par, 0);
        string outStr = null;
        string ename = null;
        string out_str = null;
        // Each stat adds a fragment only when it differs, and every fragment starts with a
        // separator.
        if (GetContrastvalue(dressEquip.maxhp, obj.maxhp, out out_str))
        {
            outStr += "，生命" + out_str;
            ename += ",hp " + out_str;
        }
        if (GetContrastvalue(dressEquip.atk, obj.atk, out out_str))
        {
            outStr += "，攻击" + out_str;
            ename += ",attack " + out_str;
        }
        if (GetContrastvalue(dressEquip.pdef, obj.pdef, out out_str))
        {
            outStr += "，物防" + out_str;
            ename += ",physical defence " + out_str;
        }
        if (GetContrastvalue(dressEquip.mdef, obj.mdef, out out_str))
        {
            outStr += "，法防" + out_str;
            ename += ",magical defence " + out_str;
        }
        if (GetContrastvalue((uint)dressEquip.atrating, (uint)obj.atrating, out out_str))
        {
            outStr += "，命中" + out_str;
            ename += ",hit rate " + out_str;
        }
        if (GetContrastvalue((uint)dressEquip.akdodge, (uint)obj.akdodge, out out_str))
        {
            outStr += "，躲避" + out_str;
            ename += ",avoid " + out_str;
        }
        if (GetContrastvalue((uint)dressEquip.hpr, (uint)obj.hpr, out out_str))
        {
            outStr += "，生命回复" + out_str;
            ename += ",hp recover " + out_str;
        }
        if (GetContrastvalue((uint)dressEquip.bang, (uint)obj.bang, out out_str))
        {
            outStr += "，暴击" + out_str;
            ename += ",crit " + out_str;
        }
        if (GetContrastvalue((uint)dressEquip.bangdef, (uint)obj.bangdef, out out_str))
        {
            outStr += "，暴击抗性" + out_str;
            ename += ",crit resistance " + out_str;
        }
        if (GetContrastvalue((uint)dressEquip.xiXue, (uint)obj.xiXue, out out_str))
        {
            outStr += "，吸血" + out_str;
            ename += ",hp suck " + out_str;
        }
        if (GetContrastvalue((uint)dressEquip.hitRecovery, (uint)obj.hitRecovery, out out_str))
        {
            outStr += "，击中回复" + out_str;
            ename += ",hit recovery " + out_str;
        }
        if (GetContrastvalue((uint)dressEquip.alldef, (uint)obj.alldef, out out_str))
        {
            outStr += "，伤害减免" + out_str;
            ename += ",damage resistance " + out_str;
        }
        if (GetContrastvalue((uint)dressEquip.ignorepdef, (uint)obj.ignorepdef, out out_str))
        {
            outStr += "，物理穿透" + out_str;
            ename += ",ignore physical defence permill " + out_str;
        }
        if (GetContrastvalue((uint)dressEquip.ignoremdef, (uint)obj.ignoremdef, out out_str))
        {
            outStr += "，法术穿透" + out_str;
            ename += ",ignore magical defence permill " + out_str;
        }
        if (GetContrastvalue((uint)dressEquip.npcdamage, (uint)obj.npcdamage, out out_str))
        {
            outStr += "，猎魔等级" + out_str;
            ename += ",monster damage level " + out_str;
        }
        if (GetContrastvalue((uint)dressEquip.npcdefence, (uint)obj.npcdefence, out out_str))
        {
            outStr += "，御魔等级" + out_str;
            ename += ",monster defence level " + out_str;
        }
        if (GetContrastvalue((uint)dressEquip.qipo, (uint)obj.qipo, out out_str))
        {
            outStr += "，气魄" + out_str;
            ename += ",boldness " + out_str;
        }
        if (GetContrastvalue((uint)dressEquip.hpaddupa, (uint)obj.hpaddupa, out out_str))
        {
            outStr += "，治疗效果" + out_str;
            ename += ",treatment effect " + out_str;
        }
        if (GetContrastvalue((uint)dressEquip.hpaddupd, (uint)obj.hpaddupd, out out_str))
        {
            outStr += "，受治疗效果" + out_str;
            ename += ",treated effect " + out_str;
        }
        if (GetContrastvalue((uint)dressEquip.dpddam, (uint)obj.dpddam, out out_str))
        {
            outStr += "，物理伤害减免" + out_str;
            ename += ",physical damage resistance " + out_str;
        }
        if (GetContrastvalue((uint)dressEquip.dmddam, (uint)obj.dmddam, out out_str))
        {
            outStr += "，法术伤害减免" + out_str;
            ename += ",magical damage resistance " + out_str;
        }
        // Percentage stats are stored in tenths of a percent. The float overload compares 12.5
        // with 15 as 125 and 150 and reports "add 2.5%".
        if (GetContrastvalue(dressEquip.totalmaxhprate / 10f, obj.totalmaxhprate / 10f, out out_str))
        {
            outStr += "，生命" + out_str;
            ename += ",hp " + out_str;
        }
        if (GetContrastvalue(dressEquip.totalpdamrate / 10f, obj.totalpdamrate / 10f, out out_str))
        {
            outStr += "，攻击" + out_str;
            ename += ",attack " + out_str;
        }
        if (GetContrastvalue(dressEquip.totalpdefrate / 10f, obj.totalpdefrate / 10f, out out_str))
        {
            outStr += "，物理防御" + out_str;
            ename += ",physical defence " + out_str;
        }
        if (GetContrastvalue(dressEquip.totalmdefrate / 10f, obj.totalmdefrate / 10f, out out_str))
        {
            outStr += "，法术防御" + out_str;
            ename += ",magical defence " + out_str;
        }
        if (GetContrastvalue((uint)dressEquip.incgold, (uint)obj.incgold, out out_str))
        {
            outStr += "，仙币掉落" + out_str;
            ename += ",gold drop " + out_str;
        }
        if (GetContrastvalue((uint)dressEquip.mf, (uint)obj.mf, out out_str))
        {
            outStr += "，物品掉落" + out_str;
            ename += ",prop drop " + out_str;
        }
        if (GetContrastvalue((uint)dressEquip.mvspeed, (uint)obj.mvspeed, out out_str))
        {
            outStr += "，移动速度" + out_str;
            ename += ",move speed " + out_str;
        }
        // Speeds are scaled by 0.001 and truncated before comparing, so 2500 and 2999 both become
        // 2 and count as equal.
        if (GetContrastvalue((uint)(dressEquip.flySpeed * 0.001f), (uint)(obj.flySpeed * 0.001f), out out_str))
        {
            outStr += "，飞行速度" + out_str;
            ename += ",fly speed " + out_str;
        }
        if (GetContrastvalue((uint)(dressEquip.swimSpeed * 0.001f), (uint)(obj.swimSpeed * 0.001f), out out_str))
        {
            outStr += "，游泳速度" + out_str;
            ename += ",swim speed " + out_str;
        }
        // Nothing is added when every compared stat matches. Otherwise Remove(0, 1) strips the
        // leading separator.
        if (outStr != null)
        {
            // The label depends on which container is being filled, equipment options or recast.
            string cmp = par == toolOption ? "装备后" : "覆盖后";
            string emp = par == toolOption ? "After wearing " : "After covering ";
            CreateMenu(cmp + outStr.Remove(0, 1), emp + ename.Remove(0, 1), par);
        }
    }
    /// <summary>
    /// Creates one row per nonzero attribute of obj. action 0 speaks the table range and perfection
    /// on click, 1 opens ZhuanHun and 2 opens CuiHun. In modes 1 and 2, attributes whose table
    /// field [2] is 10000 are left out.
    /// </summary>
    void ShowEquipValue(ItemClientCmd.stClientObject obj, Menu par, byte action)
    {
        // The table entry holds, per attribute, [0] as the minimum and [1] as the maximum, which
        // are used for perfection and for candidate values.
        ClientMakeObj cmo = CTableManagerSys.GetMakeObj(obj.dwObjectID);
        // The perfection word follows the language setting, while the row text carries both
        // languages.
        string perfecty = GlobalBehaviour.GetInstance.UseEnglish ? ",perfection " : "，完美度";
        if (obj.maxhp > 0)
        {
            if (action <= 0 || cmo.maxhp[2] != 10000)
            {
                // Perfection is (value - min) * 100 / (max - min), or 100 when min equals max. A
                // value of 150 in the range 100 to 200 gives 50.
                uint percent = cmo.maxhp[1] == cmo.maxhp[0] ? 100 : (obj.maxhp - cmo.maxhp[0]) * 100 / (cmo.maxhp[1] - cmo.maxhp[0]);
                var attr = CreateMenu("生命+" + obj.maxhp, "hp + " + obj.maxhp, par);
                if (action == 1)
                {
                    // ZhuanHun receives the attribute's current value and range so candidates can
                    // be placed at the same relative position.
                    attr.onclick = () => ZhuanHun(attr, obj, ItemClientCmd.eFightValue.eFVaddhp, obj.maxhp, cmo.maxhp[0], cmo.maxhp[1]);
                }
                else if (action == 2)
                {
                    // CuiHun receives the perfection, which must be at least 60, along with the
                    // value and range.
                    attr.onclick = () => CuiHun(attr, obj, ItemClientCmd.eFightValue.eFVaddhp, percent, obj.maxhp, cmo.maxhp[0], cmo.maxhp[1]);
                }
                else
                {
                    // Mode 0 speaks, for example, "100-200" followed by the perfection.
                    attr.onclick = () => GlobalBehaviour.GetInstance.PlayTts($"{cmo.maxhp[0]}-{cmo.maxhp[1]}{perfecty}{percent}");
                }
            }
        }
        if (obj.atk > 0)
        {
            if (action <= 0 || cmo.atk[2] != 10000)
            {
                var attr = CreateMenu("攻击+" + obj.atk, "attack + " + obj.atk, par);
                uint percent = cmo.atk[1] == cmo.atk[0] ? 100 : (obj.atk - cmo.atk[0]) * 100 / (cmo.atk[1] - cmo.atk[0]);
                if (action == 1)
                {
                    attr.onclick = () => ZhuanHun(attr, obj, ItemClientCmd.eFightValue.eFVpdam, obj.atk, cmo.atk[0], cmo.atk[1]);
                }
                else if (action == 2)
                {
                    attr.onclick = () => CuiHun(attr, obj, ItemClientCmd.eFightValue.eFVpdam, percent, obj.atk, cmo.atk[0], cmo.atk[1]);
                }
                else
                {
                    attr.onclick = () => GlobalBehaviour.GetInstance.PlayTts($"{cmo.atk[0]}-{cmo.atk[1]}{perfecty}{percent}");
                }
            }
        }
        if (obj.pdef > 0)
        {
            if (action <= 0 || cmo.pdef[2] != 10000)
            {
                uint percent = cmo.pdef[1] == cmo.pdef[0] ? 100 : (obj.pdef - cmo.pdef[0]) * 100 / (cmo.pdef[1] - cmo.pdef[0]);
                var attr = CreateMenu("物防+" + obj.pdef, "physical defence + " + obj.pdef, par);
                if (action == 1)
                {
                    attr.onclick = () => ZhuanHun(attr, obj, ItemClientCmd.eFightValue.eFVpdef, obj.pdef, cmo.pdef[0], cmo.pdef[1]);
                }
                else if (action == 2)
                {
                    attr.onclick = () => CuiHun(attr, obj, ItemClientCmd.eFightValue.eFVpdef, percent, obj.pdef, cmo.pdef[0], cmo.pdef[1]);
                }
                else
                {
                    attr.onclick = () => GlobalBehaviour.GetInstance.PlayTts($"{cmo.pdef[0]}-{cmo.pdef[1]}{perfecty}{percent}");
                }
            }
        }
        if (obj.mdef > 0)
        {
            if (action <= 0 || cmo.mdef[2] != 10000)
            {
                uint percent = cmo.mdef[1] == cmo.mdef[0] ? 100 : (obj.mdef - cmo.mdef[0]) * 100 / (cmo.mdef[1] - cmo.mdef[0]);
                var attr = CreateMenu("法防+" + obj.mdef, "magical defence + " + obj.mdef, par);
                if (action == 1)
                {
                    attr.onclick = () => ZhuanHun(attr, obj, ItemClientCmd.eFightValue.eFVmdef, obj.mdef, cmo.mdef[0], cmo.mdef[1]);
                }
                else if (action == 2)
                {
                    attr.onclick = () => CuiHun(attr, obj, ItemClientCmd.eFightValue.eFVmdef, percent, obj.mdef, cmo.mdef[0], cmo.mdef[1]);
                }
                else
                {
                    attr.onclick = () => GlobalBehaviour.GetInstance.PlayTts($"{cmo.mdef[0]}-{cmo.mdef[1]}{perfecty}{percent}");
                }
            }
        }
        if (obj.atrating > 0)
        {
            if (action <= 0 || cmo.atrating[2] != 10000)
            {
                var attr = CreateMenu("命中+" + obj.atrating, "hit rate + " + obj.atrating, par);
                uint percent = (uint)(cmo.atrating[1] == cmo.atrating[0] ? 100 : (obj.atrating - cmo.atrating[0]) * 100 / (cmo.atrating[1] - cmo.atrating[0]));
                if (action == 1)
                {
                    attr.onclick = () => ZhuanHun(attr, obj, ItemClientCmd.eFightValue.eFVatrating, obj.atrating, cmo.atrating[0], cmo.atrating[1]);
                }
                else if (action == 2)
                {
                    attr.onclick = () => CuiHun(attr, obj, ItemClientCmd.eFightValue.eFVatrating, percent, obj.atrating, cmo.atrating[0], cmo.atrating[1]);
                }
                else
                {
                    attr.onclick = () => GlobalBehaviour.GetInstance.PlayTts($"{cmo.atrating[0]}-{cmo.atrating[1]}{perfecty}{percent}");
                }
            }
        }
        if (obj.akdodge > 0)
        {
            if (action <= 0 || cmo.akdodge[2] != 10000)
            {
                uint percent = (uint)(cmo.akdodge[1] == cmo.akdodge[0] ? 100 : (obj.akdodge - cmo.akdodge[0]) * 100 / (cmo.akdodge[1] - cmo.akdodge[0]));
                var attr = CreateMenu("躲避+" + obj.akdodge, "avoid + " + obj.akdodge, par);
                if (action == 1)
                {
                    attr.onclick = () => ZhuanHun(attr, obj, ItemClientCmd.eFightValue.eFVakdodge, obj.akdodge, cmo.akdodge[0], cmo.akdodge[1]);
                }
                else if (action == 2)
                {
                    attr.onclick = () => CuiHun(attr, obj, ItemClientCmd.eFightValue.eFVakdodge, percent, obj.akdodge, cmo.akdodge[0], cmo.akdodge[1]);
                }
                else
                {
                    attr.onclick = () => GlobalBehaviour.GetInstance.PlayTts($"{cmo.akdodge[0]}-{cmo.akdodge[1]}{perfecty}{percent}");
                }
            }
        }
        if (obj.hpr > 0)
        {
            if (action <= 0 || cmo.hpr[2] != 10000)
            {
                // Mode 1 is the only action-driven mode that reaches this branch.
                if (action != 2)//装备1.13.0版本该项目不能萃魂
                {
                    uint percent = (uint)(cmo.hpr[1] == cmo.hpr[0] ? 100 : (obj.hpr - cmo.hpr[0]) * 100 / (cmo.hpr[1] - cmo.hpr[0]));
                    var attr = CreateMenu("生命回复+" + obj.hpr, "hp recover + " + obj.hpr, par);
                    if (action > 0)
                    {
                        attr.onclick = () => ZhuanHun(attr, obj, ItemClientCmd.eFightValue.eFVhpr, obj.hpr, cmo.hpr[0], cmo.hpr[1]);
                    }
                    else
                    {
                        attr.onclick = () => GlobalBehaviour.GetInstance.PlayTts($"{cmo.hpr[0]}-{cmo.hpr[1]}{perfecty}{percent}");
                    }
                }
            }
        }
        if (obj.bang > 0)
        {
            if (action <= 0 || cmo.bang[2] != 10000)
            {
                var attr = CreateMenu("暴击+" + obj.bang, "crit + " + obj.bang, par);
                uint percent = (uint)(cmo.bang[1] == cmo.bang[0] ? 100 : (obj.bang - cmo.bang[0]) * 100 / (cmo.bang[1] - cmo.bang[0]));
                if (action == 1)
                {
                    attr.onclick = () => ZhuanHun(attr, obj, ItemClientCmd.eFightValue.eFVbang, obj.bang, cmo.bang[0], cmo.bang[1]);
                }
                else if (action == 2)
                {
                    attr.onclick = () => CuiHun(attr, obj, ItemClientCmd.eFightValue.eFVbang, percent, obj.bang, cmo.bang[0], cmo.bang[1]);
                }
                else
                {
                    attr.onclick = () => GlobalBehaviour.GetInstance.PlayTts($"{cmo.bang[0]}-{cmo.bang[1]}{perfecty}{percent}");
                }
            }
        }
        if (obj.bangdef > 0)
        {
            if (action <= 0 || cmo.bangdef[2] != 10000)
            {
                var attr = CreateMenu("暴击抗性+" + obj.bangdef, "crit resistance + " + obj.bangdef, par);
                uint percent = (uint)(cmo.bangdef[1] == cmo.bangdef[0] ? 100 : (obj.bangdef - cmo.bangdef[0]) * 100 / (cmo.bangdef[1] - cmo.bangdef[0]));
                if (action == 1)
                {
                    attr.onclick = () => ZhuanHun(attr, obj, ItemClientCmd.eFightValue.eFVbangdef, obj.bangdef, cmo.bangdef[0], cmo.bangdef[1]);
                }
                else if (action == 2)
                {
                    attr.onclick = () => CuiHun(attr, obj, ItemClientCmd.eFightValue.eFVbangdef, percent, obj.bangdef, cmo.bangdef[0], cmo.bangdef[1]);
                }
                else
                {
                    attr.onclick = () => GlobalBehaviour.GetInstance.PlayTts($"{cmo.bangdef[0]}-{cmo.bangdef[1]}{perfecty}{percent}");
                }
            }
        }
        if (obj.xiXue > 0)
        {
            if (action <= 0 || cmo.xiXue[2] != 10000)
            {
                uint percent = (uint)(cmo.xiXue[1] == cmo.xiXue[0] ? 100 : (obj.xiXue - cmo.xiXue[0]) * 100 / (cmo.xiXue[1] - cmo.xiXue[0]));
                var attr = CreateMenu("吸血+" + obj.xiXue, "hp suck + " + obj.xiXue, par);
                if (action == 1)
                {
                    attr.onclick = () => ZhuanHun(attr, obj, ItemClientCmd.eFightValue.eFVxiXue, obj.xiXue, cmo.xiXue[0], cmo.xiXue[1]);
                }
                else if (action == 2)
                {
                    attr.onclick = () => CuiHun(attr, obj, ItemClientCmd.eFightValue.eFVxiXue, percent, obj.xiXue, cmo.xiXue[0], cmo.xiXue[1]);
                }
                else
                {
                    attr.onclick = () => GlobalBehaviour.GetInstance.PlayTts($"{cmo.xiXue[0]}-{cmo.xiXue[1]}{perfecty}{percent}");
                }
            }
        }
        if (obj.hitRecovery > 0)
        {
            if (action <= 0 || cmo.hitRecovery[2] != 10000)
            {
                uint percent = (uint)(cmo.hitRecovery[1] == cmo.hitRecovery[0] ? 100 : (obj.hitRecovery - cmo.hitRecovery[0]) * 100 / (cmo.hitRecovery[1] - cmo.hitRecovery[0]));
                var attr = CreateMenu("击中回复+" + obj.hitRecovery, "hit recovery + " + obj.hitRecovery, par);
                if (action == 1)
                {
                    attr.onclick = () => ZhuanHun(attr, obj, ItemClientCmd.eFightValue.eFVhitRecovery, obj.hitRecovery, cmo.hitRecovery[0], cmo.hitRecovery[1]);
                }
                else if (action == 2)
                {
                    attr.onclick = () => CuiHun(attr, obj, ItemClientCmd.eFightValue.eFVhitRecovery, percent, obj.hitRecovery, cmo.hitRecovery[0], cmo.hitRecovery[1]);
                }
                else
                {
                    attr.onclick = () => GlobalBehaviour.GetInstance.PlayTts($"{cmo.hitRecovery[0]}-{cmo.hitRecovery[1]}{perfecty}{percent}");
                }
            }
        }
        if (obj.alldef > 0)
        {
            if (action <= 0 || cmo.alldef[2] != 10000)
            {
                uint percent = (uint)(cmo.alldef[1] == cmo.alldef[0] ? 100 : (obj.alldef - cmo.alldef[0]) * 100 / (cmo.alldef[1] - cmo.alldef[0]));
                var attr = CreateMenu("伤害减免+" + obj.alldef, "damage resistance + " + obj.alldef, par);
                if (action == 1)
                {
                    attr.onclick = () => ZhuanHun(attr, obj, ItemClientCmd.eFightValue.eFValldef, obj.alldef, cmo.alldef[0], cmo.alldef[1]);
                }
                else if (action == 2)
                {
                    attr.onclick = () => CuiHun(attr, obj, ItemClientCmd.eFightValue.eFValldef, percent, obj.alldef, cmo.alldef[0], cmo.alldef[1]);
                }
                else
                {
                    attr.onclick = () => GlobalBehaviour.GetInstance.PlayTts($"{cmo.alldef[0]}-{cmo.alldef[1]}{perfecty}{percent}");
                }
            }
        }
        if (obj.ignorepdef > 0)
        {
            if (action <= 0 || cmo.ignorepdef[2] != 10000)
            {
                uint percent = (uint)(cmo.ignorepdef[1] == cmo.ignorepdef[0] ? 100 : (obj.ignorepdef - cmo.ignorepdef[0]) * 100 / (cmo.ignorepdef[1] - cmo.ignorepdef[0]));
                var attr = CreateMenu("物理穿透+" + obj.ignorepdef, "ignore physical defence + " + obj.ignorepdef, par);
                if (action == 1)
                {
                    attr.onclick = () => ZhuanHun(attr, obj, ItemClientCmd.eFightValue.eFVignorepdef, obj.ignorepdef, cmo.ignorepdef[0], cmo.ignorepdef[1]);
                }
                else if (action == 2)
                {
                    attr.onclick = () => CuiHun(attr, obj, ItemClientCmd.eFightValue.eFVignorepdef, percent, obj.ignorepdef, cmo.ignorepdef[0], cmo.ignorepdef[1]);
                }
                else
                {
                    attr.onclick = () => GlobalBehaviour.GetInstance.PlayTts($"{cmo.ignorepdef[0]}-{cmo.ignorepdef[1]}{perfecty}{percent}");
                }
            }
        }
        if (obj.ignoremdef > 0)
        {
            if (action <= 0 || cmo.ignoremdef[2] != 10000)
            {
                uint percent = (uint)(cmo.ignoremdef[1] == cmo.ignoremdef[0] ? 100 : (obj.ignoremdef - cmo.ignoremdef[0]) * 100 / (cmo.ignoremdef[1] - cmo.ignoremdef[0]));
                var attr = CreateMenu("法术穿透+" + obj.ignoremdef, "ignore magical defence + " + obj.ignoremdef, par);
                if (action == 1)
                {
                    attr.onclick = () => ZhuanHun(attr, obj, ItemClientCmd.eFightValue.eFVignoremdef, obj.ignoremdef, cmo.ignoremdef[0], cmo.ignoremdef[1]);
                }
                else if (action == 2)
                {
                    attr.onclick = () => CuiHun(attr, obj, ItemClientCmd.eFightValue.eFVignoremdef, percent, obj.ignoremdef, cmo.ignoremdef[0], cmo.ignoremdef[1]);
                }
                else
                {
                    attr.onclick = () => GlobalBehaviour.GetInstance.PlayTts($"{cmo.ignoremdef[0]}-{cmo.ignoremdef[1]}{perfecty}{percent}");
                }
            }
        }
        if (obj.npcdamage > 0)
        {
            if (action <= 0 || cmo.npcdamage[2] != 10000)
            {
                uint percent = (uint)(cmo.npcdamage[1] == cmo.npcdamage[0] ? 100 : (obj.npcdamage - cmo.npcdamage[0]) * 100 / (cmo.npcdamage[1] - cmo.npcdamage[0]));
                var attr = CreateMenu("猎魔等级+" + obj.npcdamage, "monster damage level + " + obj.npcdamage, par);
                if (action == 1)
                {
                    attr.onclick = () => ZhuanHun(attr, obj, ItemClientCmd.eFightValue.eFVnpcdamage, obj.npcdamage, cmo.npcdamage[0], cmo.npcdamage[1]);
                }
                else if (action == 2)
                {
                    attr.onclick = () => CuiHun(attr, obj, ItemClientCmd.eFightValue.eFVnpcdamage, percent, obj.npcdamage, cmo.npcdamage[0], cmo.npcdamage[1]);
                }
                else
                {
                    attr.onclick = () => GlobalBehaviour.GetInstance.PlayTts($"{cmo.npcdamage[0]}-{cmo.npcdamage[1]}{perfecty}{percent}");
                }
            }
        }
        if (obj.npcdefence > 0)
        {
            if (action <= 0 || cmo.npcdefence[2] != 10000)
            {
                uint percent = (uint)(cmo.npcdefence[1] == cmo.npcdefence[0] ? 100 : (obj.npcdefence - cmo.npcdefence[0]) * 100 / (cmo.npcdefence[1] - cmo.npcdefence[0]));
                var attr = CreateMenu("御魔等级+" + obj.npcdefence, "monster defence level + " + obj.npcdefence, par);
                if (action == 1)
                {
                    attr.onclick = () => ZhuanHun(attr, obj, ItemClientCmd.eFightValue.eFVnpcdef, obj.npcdefence, cmo.npcdefence[0], cmo.npcdefence[1]);
                }
                else if (action == 2)
                {
                    attr.onclick = () => CuiHun(attr, obj, ItemClientCmd.eFightValue.eFVnpcdef, percent, obj.npcdefence, cmo.npcdefence[0], cmo.npcdefence[1]);
                }
                else
                {
                    attr.onclick = () => GlobalBehaviour.GetInstance.PlayTts($"{cmo.npcdefence[0]}-{cmo.npcdefence[1]}{perfecty}{percent}");
                }
            }
        }
        if (obj.qipo > 0)
        {
            if (action <= 0 || cmo.qipo[2] != 10000)
            {
                uint percent = (uint)(cmo.qipo[1] == cmo.qipo[0] ? 100 : (obj.qipo - cmo.qipo[0]) * 100 / (cmo.qipo[1] - cmo.qipo[0]));
                var attr = CreateMenu("气魄+" + obj.qipo, "boldness + " + obj.qipo, par);
                if (action == 1)
                {
                    attr.onclick = () => ZhuanHun(attr, obj, ItemClientCmd.eFightValue.eFVqipo, obj.qipo, cmo.qipo[0], cmo.qipo[1]);
                }
                else if (action == 2)
                {
                    attr.onclick = () => CuiHun(attr, obj, ItemClientCmd.eFightValue.eFVqipo, percent, obj.qipo, cmo.qipo[0], cmo.qipo[1]);
                }
                else
                {
                    attr.onclick = () => GlobalBehaviour.GetInstance.PlayTts($"{cmo.qipo[0]}-{cmo.qipo[1]}{perfecty}{percent}");
                }
            }
        }
        if (obj.hpaddupa > 0)
        {
            if (action <= 0 || cmo.hpaddupa[2] != 10000)
            {
                uint percent = (uint)(cmo.hpaddupa[1] == cmo.hpaddupa[0] ? 100 : (obj.hpaddupa - cmo.hpaddupa[0]) * 100 / (cmo.hpaddupa[1] - cmo.hpaddupa[0]));
                var attr = CreateMenu("治疗效果+" + obj.hpaddupa, "treatment effect + " + obj.hpaddupa, par);
                if (action == 1)
                {
                    attr.onclick = () => ZhuanHun(attr, obj, ItemClientCmd.eFightValue.eFVhpaddup, obj.hpaddupa, cmo.hpaddupa[0], cmo.hpaddupa[1]);
                }
                else if (action == 2)
                {
                    attr.onclick = () => CuiHun(attr, obj, ItemClientCmd.eFightValue.eFVhpaddup, percent, obj.hpaddupa, cmo.hpaddupa[0], cmo.hpaddupa[1]);
                }
                else
                {
                    attr.onclick = () => GlobalBehaviour.GetInstance.PlayTts($"{cmo.hpaddupa[0]}-{cmo.hpaddupa[1]}{perfecty}{percent}");
                }
            }
        }
        if (obj.hpaddupd > 0)
        {
            if (action <= 0 || cmo.hpaddupd[2] != 10000)
            {
                uint percent = (uint)(cmo.hpaddupd[1] == cmo.hpaddupd[0] ? 100 : (obj.hpaddupd - cmo.hpaddupd[0]) * 100 / (cmo.hpaddupd[1] - cmo.hpaddupd[0]));
                var attr = CreateMenu("受治疗效果+" + obj.hpaddupd, "treated effect + " + obj.hpaddupd, par);
                if (action == 1)
                {
                    attr.onclick = () => ZhuanHun(attr, obj, ItemClientCmd.eFightValue.eFVwenrun, obj.hpaddupd, cmo.hpaddupd[0], cmo.hpaddupd[1]);
                }
                else if (action == 2)
                {
                    attr.onclick = () => CuiHun(attr, obj, ItemClientCmd.eFightValue.eFVwenrun, percent, obj.hpaddupd, cmo.hpaddupd[0], cmo.hpaddupd[1]);
                }
                else
                {
                    attr.onclick = () => GlobalBehaviour.GetInstance.PlayTts($"{cmo.hpaddupd[0]}-{cmo.hpaddupd[1]}{perfecty}{percent}");
                }
            }
        }
        if (obj.dpddam > 0)
        {
            if (action <= 0 || cmo.dpddam[2] != 10000)
            {
                uint percent = (uint)(cmo.dpddam[1] == cmo.dpddam[0] ? 100 : (obj.dpddam - cmo.dpddam[0]) * 100 / (cmo.dpddam[1] - cmo.dpddam[0]));
                var attr = CreateMenu("物理伤害减免+" + obj.dpddam, "physical damage resistance + " + obj.dpddam, par);
                if (action == 1)
                {
                    attr.onclick = () => ZhuanHun(attr, obj, ItemClientCmd.eFightValue.eFVdpddam, obj.dpddam, cmo.dpddam[0], cmo.dpddam[1]);
                }
                else if (action == 2)
                {
                    attr.onclick = () => CuiHun(attr, obj, ItemClientCmd.eFightValue.eFVdpddam, percent, obj.dpddam, cmo.dpddam[0], cmo.dpddam[1]);
                }
                else
                {
                    attr.onclick = () => GlobalBehaviour.GetInstance.PlayTts($"{cmo.dpddam[0]}-{cmo.dpddam[1]}{perfecty}{percent}");
                }
            }
        }
        if (obj.dmddam > 0)
        {
            if (action <= 0 || cmo.dmddam[2] != 10000)
            {
                uint percent = (uint)(cmo.dmddam[1] == cmo.dmddam[0] ? 100 : (obj.dmddam - cmo.dmddam[0]) * 100 / (cmo.dmddam[1] - cmo.dmddam[0]));
                var attr = CreateMenu("法术伤害减免+" + obj.dmddam, "magical damage resistance + " + obj.dmddam, par);
                if (action == 1)
                {
                    attr.onclick = () => ZhuanHun(attr, obj, ItemClientCmd.eFightValue.eFVdmddam, obj.dmddam, cmo.dmddam[0], cmo.dmddam[1]);
                }
                else if (action == 2)
                {
                    attr.onclick = () => CuiHun(attr, obj, ItemClientCmd.eFightValue.eFVdmddam, percent, obj.dmddam, cmo.dmddam[0], cmo.dmddam[1]);
                }
                else
                {
                    attr.onclick = () => GlobalBehaviour.GetInstance.PlayTts($"{cmo.dmddam[0]}-{cmo.dmddam[1]}{perfecty}{percent}");
                }
            }
        }
        if (obj.totalmaxhprate > 0)
        {
            if (action <= 0 || cmo.totalmaxhprate[2] != 10000)
            {
                float drate = obj.totalmaxhprate / 10f;
                uint percent = (uint)(cmo.totalmaxhprate[1] == cmo.totalmaxhprate[0] ? 100 : (obj.totalmaxhprate - cmo.totalmaxhprate[0]) * 100 / (cmo.totalmaxhprate[1] - cmo.totalmaxhprate[0]));
                // The rate is shown as a percent with one decimal: a stored 125 reads "+12.5%".
                var attr = CreateMenu("生命+" + drate + "%", "hp + " + drate + "%", par);
                if (action == 1)
                {
                    attr.onclick = () => ZhuanHun(attr, obj, ItemClientCmd.eFightValue.eFVtotalmaxhprate, obj.totalmaxhprate, cmo.totalmaxhprate[0], cmo.totalmaxhprate[1]);
                }
                else if (action == 2)
                {
                    attr.onclick = () => CuiHun(attr, obj, ItemClientCmd.eFightValue.eFVtotalmaxhprate, percent, obj.totalmaxhprate, cmo.totalmaxhprate[0], cmo.totalmaxhprate[1]);
                }
                else
                {
                    // The spoken range carries a percent sign on both ends, but the numbers are
                    // the raw stored tenths.
                    attr.onclick = () => GlobalBehaviour.GetInstance.PlayTts($"{cmo.totalmaxhprate[0]}%-{cmo.totalmaxhprate[1]}%{perfecty}{percent}");
                }
            }
        }
        if (obj.totalpdamrate > 0)
        {
            if (action <= 0 || cmo.totalpdamrate[2] != 10000)
            {
                float drate = obj.totalpdamrate / 10f;
                uint percent = (uint)(cmo.totalpdamrate[1] == cmo.totalpdamrate[0] ? 100 : (obj.totalpdamrate - cmo.totalpdamrate[0]) * 100 / (cmo.totalpdamrate[1] - cmo.totalpdamrate[0]));
                var attr = CreateMenu("攻击+" + drate + "%", "attack + " + drate + "%", par);
                if (action == 1)
                {
                    attr.onclick = () => ZhuanHun(attr, obj, ItemClientCmd.eFightValue.eFVtotalpdamrate, obj.totalpdamrate, cmo.totalpdamrate[0], cmo.totalpdamrate[1]);
                }
                else if (action == 2)
                {
                    attr.onclick = () => CuiHun(attr, obj, ItemClientCmd.eFightValue.eFVtotalpdamrate, percent, obj.totalpdamrate, cmo.totalpdamrate[0], cmo.totalpdamrate[1]);
                }
                else
                {
                    attr.onclick = () => GlobalBehaviour.GetInstance.PlayTts($"{cmo.totalpdamrate[0]}%-{cmo.totalpdamrate[1]}%{perfecty}{percent}");
                }
            }
        }
        if (obj.totalpdefrate > 0)
        {
            if (action <= 0 || cmo.totalpdefrate[2] != 10000)
            {
                float drate = obj.totalpdefrate / 10f;
                uint percent = (uint)(cmo.totalpdefrate[1] == cmo.totalpdefrate[0] ? 100 : (obj.totalpdefrate - cmo.totalpdefrate[0]) * 100 / (cmo.totalpdefrate[1] - cmo.totalpdefrate[0]));
                var attr = CreateMenu("物理防御+" + drate + "%", "physical defence + " + drate + "%", par);
                if (action == 1)
                {
                    attr.onclick = () => ZhuanHun(attr, obj, ItemClientCmd.eFightValue.eFVtotalpdefrate, obj.totalpdefrate, cmo.totalpdefrate[0], cmo.totalpdefrate[1]);
                }
                else if (action == 2)
                {
                    attr.onclick = () => CuiHun(attr, obj, ItemClientCmd.eFightValue.eFVtotalpdefrate, percent, obj.totalpdefrate, cmo.totalpdefrate[0], cmo.totalpdefrate[1]);
                }
                else
                {
                    attr.onclick = () => GlobalBehaviour.GetInstance.PlayTts($"{cmo.totalpdefrate[0]}%-{cmo.totalpdefrate[1]}%{perfecty}{percent}");
                }
            }
        }
        if (obj.totalmdefrate > 0)
        {
            if (action <= 0 || cmo.totalmdefrate[2] != 10000)
            {
                float drate = obj.totalmdefrate / 10f;
                uint percent = (uint)(cmo.totalmdefrate[1] == cmo.totalmdefrate[0] ? 100 : (obj.totalmdefrate - cmo.totalmdefrate[0]) * 100 / (cmo.totalmdefrate[1] - cmo.totalmdefrate[0]));
                var attr = CreateMenu("法术防御+" + drate + "%", "magical defence + " + drate + "%", par);
                if (action == 1)
                {
                    attr.onclick = () => ZhuanHun(attr, obj, ItemClientCmd.eFightValue.eFVtotalmdefrate, obj.totalmdefrate, cmo.totalmdefrate[0], cmo.totalmdefrate[1]);
                }
                else if (action == 2)
                {
                    attr.onclick = () => CuiHun(attr, obj, ItemClientCmd.eFightValue.eFVtotalmdefrate, percent, obj.totalmdefrate, cmo.totalmdefrate[0], cmo.totalmdefrate[1]);
                }
                else
                {
                    attr.onclick = () => GlobalBehaviour.GetInstance.PlayTts($"{cmo.totalmdefrate[0]}%-{cmo.totalmdefrate[1]}%{perfecty}{percent}");
                }
            }
        }
        if (obj.incgold > 0)
        {
            if (action <= 0 || cmo.incgold[2] != 10000)
            {
                uint percent = (uint)(cmo.incgold[1] == cmo.incgold[0] ? 100 : (obj.incgold - cmo.incgold[0]) * 100 / (cmo.incgold[1] - cmo.incgold[0]));
                var attr = CreateMenu("仙币掉落+" + obj.incgold, "gold drop + " + obj.incgold, par);
                if (action == 1)
                {
                    attr.onclick = () => ZhuanHun(attr, obj, ItemClientCmd.eFightValue.eFVincgold, obj.incgold, cmo.incgold[0], cmo.incgold[1]);
                }
                else if (action == 2)
                {
                    attr.onclick = () => CuiHun(attr, obj, ItemClientCmd.eFightValue.eFVincgold, percent, obj.incgold, cmo.incgold[0], cmo.incgold[1]);
                }
                else
                {
                    attr.onclick = () => GlobalBehaviour.GetInstance.PlayTts($"{cmo.incgold[0]}-{cmo.incgold[1]}{perfecty}{percent}");

                }
            }
        }
        if (obj.mf > 0)
        {
            if (action <= 0 || cmo.mf[2] != 10000)
            {
                uint percent = (uint)(cmo.mf[1] == cmo.mf[0] ? 100 : (obj.mf - cmo.mf[0]) * 100 / (cmo.mf[1] - cmo.mf[0]));
                var attr = CreateMenu("物品掉落+" + obj.mf, "prop drop + " + obj.mf, par);
                if (action == 1)
                {
                    attr.onclick = () => ZhuanHun(attr, obj, ItemClientCmd.eFightValue.eFVmf, obj.mf, cmo.mf[0], cmo.mf[1]);
                }
                else if (action == 2)
                {
                    attr.onclick = () => CuiHun(attr, obj, ItemClientCmd.eFightValue.eFVmf, percent, obj.mf, cmo.mf[0], cmo.mf[1]);
                }
                else
                {
                    attr.onclick = () => GlobalBehaviour.GetInstance.PlayTts($"{cmo.mf[0]}-{cmo.mf[1]}{perfecty}{percent}");
                }
            }
        }
        // Movement, flight and swim speeds are listed in every mode, but their rows are clickable
        // only in mode 0 and are never offered for replacement or smelting.
        if (obj.mvspeed > 0)
        {
            var attr = CreateMenu("移动速度+" + obj.mvspeed, "move speed + " + obj.mvspeed, par);
            if (action <= 0)
            {
                attr.onclick = () => GlobalBehaviour.GetInstance.PlayTts(GlobalBehaviour.GetInstance.UseEnglish ?
                    $"{cmo.mvspeed[0]}-{cmo.mvspeed[1]}" : $"{cmo.mvspeed[0]}-{cmo.mvspeed[1]}");
            }
        }
        if (obj.flySpeed > 0)//特殊处理下
        {
            // Flight speed is stored in thousandths, so 2500 is shown as 2.5.
            var attr = CreateMenu("飞行速度：" + (obj.flySpeed * 0.001f).ToString("G7"), "fly speed: " + (obj.flySpeed * 0.001f).ToString("G7"), par);
            if (action <= 0)
            {
                attr.onclick = () => GlobalBehaviour.GetInstance.PlayTts(GlobalBehaviour.GetInstance.UseEnglish ?
                    $"{cmo.flySpeed[0]}-{cmo.flySpeed[1]}" : $"{cmo.flySpeed[0]}-{cmo.flySpeed[1]}");
            }
        }
        if (obj.swimSpeed > 0)//特殊处理下
        {
            var attr = CreateMenu("游泳速度：" + (obj.swimSpeed * 0.001f).ToString("G7"), "swim speed: " + (obj.swimSpeed * 0.001f).ToString("G7"), par);
            if (action <= 0)
            {
                attr.onclick = () => GlobalBehaviour.GetInstance.PlayTts(GlobalBehaviour.GetInstance.UseEnglish ?
                    $"{cmo.swimSpeed[0]}-{cmo.swimSpeed[1]}" : $"{cmo.swimSpeed[0]}-{cmo.swimSpeed[1]}");
            }
        }
    }
    /// <summary>
    /// Fills toolOption3 with replacement candidates: each attribute the equipment currently lacks
    /// (value 0) whose table range allows it, with its value at the same relative position in its
    /// own range as the old attribute.
    /// </summary>
    void ZhuanHun(Menu par, ItemClientCmd.stClientObject obj, ItemClientCmd.eFightValue oldpos, uint oldValue, uint baseData, uint maxData)
    {
        // Candidates from a previously opened attribute are removed first.
        DelAllMenu(toolOption3);
        ClientMakeObj cmo = CTableManagerSys.GetMakeObj(obj.dwObjectID);

        // Both differences are unsigned. diffValue / diffSum is the old attribute's position in
        // its range.
        uint diffValue = oldValue - baseData;
        uint diffSum = maxData - baseData;
        // A fixed range (min equals max) counts as full position, so candidates are shown at their
        // maximum.
        if (diffSum == 0)
        {
            diffValue = diffSum = 1;
        }
        if (obj.maxhp == 0 && cmo.maxhp[2] != 10000 && cmo.maxhp[0] > 0)
        {
            // Example: old value 150 in the range 100 to 200 gives 50/100. A candidate range of 20
            // to 60 yields 20 + 40 * 50 * 100 / 100 / 100 = 40.
            uint value = cmo.maxhp[0] + (cmo.maxhp[1] - cmo.maxhp[0]) * diffValue * 100 / diffSum / 100;
            var attr = CreateMenu("生命+" + value, "hp + " + value, toolOption3);
            // The menu names are passed as the old and new attribute labels for the confirmation
            // text.
            attr.onclick = () => ReqZhuanHun(obj.qwThisID, (byte)oldpos, (byte)ItemClientCmd.eFightValue.eFVaddhp, par.name, attr.name);
        }
        if (obj.atk == 0 && cmo.atk[2] != 10000 && cmo.atk[0] > 0)
        {
            uint value = cmo.atk[0] + (cmo.atk[1] - cmo.atk[0]) * diffValue * 100 / diffSum / 100;
            var attr = CreateMenu("攻击+" + value, "attack + " + value, toolOption3);
            attr.onclick = () => ReqZhuanHun(obj.qwThisID, (byte)oldpos, (byte)ItemClientCmd.eFightValue.eFVpdam, par.name, attr.name);
        }
        if (obj.pdef == 0 && cmo.pdef[2] != 10000 && cmo.pdef[0] > 0)
        {
            uint value = cmo.pdef[0] + (cmo.pdef[1] - cmo.pdef[0]) * diffValue * 100 / diffSum / 100;
            var attr = CreateMenu("物防+" + value, "physical defence + " + value, toolOption3);
            attr.onclick = () => ReqZhuanHun(obj.qwThisID, (byte)oldpos, (byte)ItemClientCmd.eFightValue.eFVpdef, par.name, attr.name);
        }
        if (obj.mdef == 0 && cmo.mdef[2] != 10000 && cmo.mdef[0] > 0)
        {
            uint value = cmo.mdef[0] + (cmo.mdef[1] - cmo.mdef[0]) * diffValue * 100 / diffSum / 100;
            var attr = CreateMenu("法防+" + value, "magical defence + " + value, toolOption3);
            attr.onclick = () => ReqZhuanHun(obj.qwThisID, (byte)oldpos, (byte)ItemClientCmd.eFightValue.eFVmdef, par.name, attr.name);
        }
        if (obj.atrating == 0 && cmo.atrating[2] != 10000 && cmo.atrating[0] > 0)
        {
            uint value = (uint)(cmo.atrating[0] + (cmo.atrating[1] - cmo.atrating[0]) * diffValue * 100 / diffSum / 100);
            var attr = CreateMenu("命中+" + value, "hit rate + " + value, toolOption3);
            attr.onclick = () => ReqZhuanHun(obj.qwThisID, (byte)oldpos, (byte)ItemClientCmd.eFightValue.eFVatrating, par.name, attr.name);
        }
        if (obj.akdodge == 0 && cmo.akdodge[2] != 10000 && cmo.akdodge[0] > 0)
        {
            uint value = (uint)(cmo.akdodge[0] + (cmo.akdodge[1] - cmo.akdodge[0]) * diffValue * 100 / diffSum / 100);
            var attr = CreateMenu("躲避+" + value, "avoid + " + value, toolOption3);
            attr.onclick = () => ReqZhuanHun(obj.qwThisID, (byte)oldpos, (byte)ItemClientCmd.eFightValue.eFVakdodge, par.name, attr.name);
        }
        if (obj.hpr == 0 && cmo.hpr[2] != 10000 && cmo.hpr[0] > 0)
        {
            uint value = (uint)(cmo.hpr[0] + (cmo.hpr[1] - cmo.hpr[0]) * diffValue * 100 / diffSum / 100);
            var attr = CreateMenu("生命回复+" + value, "hp recover + " + value, toolOption3);
            attr.onclick = () => ReqZhuanHun(obj.qwThisID, (byte)oldpos, (byte)ItemClientCmd.eFightValue.eFVhpr, par.name, attr.name);
        }
        if (obj.bang == 0 && cmo.bang[2] != 10000 && cmo.bang[0] > 0)
        {
            uint value = (uint)(cmo.bang[0] + (cmo.bang[1] - cmo.bang[0]) * diffValue * 100 / diffSum / 100);
            var attr = CreateMenu("暴击+" + value, "crit + " + value, toolOption3);
            attr.onclick = () => ReqZhuanHun(obj.qwThisID, (byte)oldpos, (byte)ItemClientCmd.eFightValue.eFVbang, par.name, attr.name);
        }
        if (obj.bangdef == 0 && cmo.bangdef[2] != 10000 && cmo.bangdef[0] > 0)
        {
            uint value = (uint)(cmo.bangdef[0] + (cmo.bangdef[1] - cmo.bangdef[0]) * diffValue * 100 / diffSum / 100);
            var attr = CreateMenu("暴击抗性+" + value, "crit resistance + " + value, toolOption3);
            attr.onclick = () => ReqZhuanHun(obj.qwThisID, (byte)oldpos, (byte)ItemClientCmd.eFightValue.eFVbangdef, par.name, attr.name);
        }
        if (obj.xiXue == 0 && cmo.xiXue[2] != 10000 && cmo.xiXue[0] > 0)
        {
            uint value = (uint)(cmo.xiXue[0] + (cmo.xiXue[1] - cmo.xiXue[0]) * diffValue * 100 / diffSum / 100);
            var attr = CreateMenu("吸血+" + value, "hp suck + " + value, toolOption3);
            attr.onclick = () => ReqZhuanHun(obj.qwThisID, (byte)oldpos, (byte)ItemClientCmd.eFightValue.eFVxiXue, par.name, attr.name);
        }
        if (obj.alldef == 0 && cmo.alldef[2] != 10000 && cmo.alldef[0] > 0)
        {
            uint value = (uint)(cmo.alldef[0] + (cmo.alldef[1] - cmo.alldef[0]) * diffValue * 100 / diffSum / 100);
            var attr = CreateMenu("伤害减免+" + value, "damage resistance + " + value, toolOption3);
            attr.onclick = () => ReqZhuanHun(obj.qwThisID, (byte)oldpos, (byte)ItemClientCmd.eFightValue.eFValldef, par.name, attr.name);
        }
        if (obj.ignorepdef == 0 && cmo.ignorepdef[2] != 10000 && cmo.ignorepdef[0] > 0)
        {
            uint value = (uint)(cmo.ignorepdef[0] + (cmo.ignorepdef[1] - cmo.ignorepdef[0]) * diffValue * 100 / diffSum / 100);
            var attr = CreateMenu("物理穿透+" + value, "ignore physical defence + " + value, toolOption3);
            attr.onclick = () => ReqZhuanHun(obj.qwThisID, (byte)oldpos, (byte)ItemClientCmd.eFightValue.eFVignorepdef, par.name, attr.name);
        }
        if (obj.ignoremdef == 0 && cmo.ignoremdef[2] != 10000 && cmo.ignoremdef[0] > 0)
        {
            uint value = (uint)(cmo.ignoremdef[0] + (cmo.ignoremdef[1] - cmo.ignoremdef[0]) * diffValue * 100 / diffSum / 100);
            var attr = CreateMenu("法术穿透+" + value, "ignore magical defence + " + value, toolOption3);
            attr.onclick = () => ReqZhuanHun(obj.qwThisID, (byte)oldpos, (byte)ItemClientCmd.eFightValue.eFVignoremdef, par.name, attr.name);
        }
        if (obj.npcdamage == 0 && cmo.npcdamage[2] != 10000 && cmo.npcdamage[0] > 0)
        {
            uint value = (uint)(cmo.npcdamage[0] + (cmo.npcdamage[1] - cmo.npcdamage[0]) * diffValue * 100 / diffSum / 100);
            var attr = CreateMenu("猎魔等级+" + value, "monster damage level + " + value, toolOption3);
            attr.onclick = () => ReqZhuanHun(obj.qwThisID, (byte)oldpos, (byte)ItemClientCmd.eFightValue.eFVnpcdamage, par.name, attr.name);
        }
        if (obj.npcdefence == 0 && cmo.npcdefence[2] != 10000 && cmo.npcdefence[0] > 0)
        {
            uint value = (uint)(cmo.npcdefence[0] + (cmo.npcdefence[1] - cmo.npcdefence[0]) * diffValue * 100 / diffSum / 100);
            var attr = CreateMenu("御魔等级+" + value, "monster defence level + " + value, toolOption3);
            attr.onclick = () => ReqZhuanHun(obj.qwThisID, (byte)oldpos, (byte)ItemClientCmd.eFightValue.eFVnpcdef, par.name, attr.name);
        }
        if (obj.qipo == 0 && cmo.qipo[2] != 10000 && cmo.qipo[0] > 0)
        {
            uint value = (uint)(cmo.qipo[0] + (cmo.qipo[1] - cmo.qipo[0]) * diffValue * 100 / diffSum / 100);
            var attr = CreateMenu("气魄+" + value, "boldness + " + value, toolOption3);
            attr.onclick = () => ReqZhuanHun(obj.qwThisID, (byte)oldpos, (byte)ItemClientCmd.eFightValue.eFVqipo, par.name, attr.name);
        }
        if (obj.dpddam == 0 && cmo.dpddam[2] != 10000 && cmo.dpddam[0] > 0)
        {
            uint value = (uint)(cmo.dpddam[0] + (cmo.dpddam[1] - cmo.dpddam[0]) * diffValue * 100 / diffSum / 100);
            var attr = CreateMenu("物理伤害减免+" + value, "physical damage resistance + " + value, toolOption3);
            attr.onclick = () => ReqZhuanHun(obj.qwThisID, (byte)oldpos, (byte)ItemClientCmd.eFightValue.eFVdpddam, par.name, attr.name);
        }
        if (obj.dmddam == 0 && cmo.dmddam[2] != 10000 && cmo.dmddam[0] > 0)
        {
            uint value = (uint)(cmo.dmddam[0] + (cmo.dmddam[1] - cmo.dmddam[0]) * diffValue * 100 / diffSum / 100);
            var attr = CreateMenu("法术伤害减免+" + value, "magical damage resistance + " + value, toolOption3);
            attr.onclick = () => ReqZhuanHun(obj.qwThisID, (byte)oldpos, (byte)ItemClientCmd.eFightValue.eFVdmddam, par.name, attr.name);
        }
        if (obj.totalmaxhprate == 0 && cmo.totalmaxhprate[2] != 10000 && cmo.totalmaxhprate[0] > 0)
        {
            // Rate candidates are converted from tenths to a one-decimal percent string.
            string value = ((uint)(cmo.totalmaxhprate[0] + (cmo.totalmaxhprate[1] - cmo.totalmaxhprate[0]) * diffValue * 100 / diffSum / 100) / 10f).ToString("F1");
            var attr = CreateMenu("生命+" + value + "%", "hp + " + value + "%", toolOption3);
            attr.onclick = () => ReqZhuanHun(obj.qwThisID, (byte)oldpos, (byte)ItemClientCmd.eFightValue.eFVtotalmaxhprate, par.name, attr.name);
        }
        if (obj.totalpdamrate == 0 && cmo.totalpdamrate[2] != 10000 && cmo.totalpdamrate[0] > 0)
        {
            string value = ((uint)(cmo.totalpdamrate[0] + (cmo.totalpdamrate[1] - cmo.totalpdamrate[0]) * diffValue * 100 / diffSum / 100) / 10f).ToString("F1");
            var attr = CreateMenu("攻击+" + value + "%", "attack + " + value + "%", toolOption3);
            attr.onclick = () => ReqZhuanHun(obj.qwThisID, (byte)oldpos, (byte)ItemClientCmd.eFightValue.eFVtotalpdamrate, par.name, attr.name);
        }
        if (obj.totalpdefrate == 0 && cmo.totalpdefrate[2] != 10000 && cmo.totalpdefrate[0] > 0)
        {
            string value = ((uint)(cmo.totalpdefrate[0] + (cmo.totalpdefrate[1] - cmo.totalpdefrate[0]) * diffValue * 100 / diffSum / 100) / 10f).ToString("F1");
            var attr = CreateMenu("物理防御+" + value + "%", "physical defence + " + value + "%", toolOption3);
            attr.onclick = () => ReqZhuanHun(obj.qwThisID, (byte)oldpos, (byte)ItemClientCmd.eFightValue.eFVtotalpdefrate, par.name, attr.name);
        }
        if (obj.totalmdefrate == 0 && cmo.totalmdefrate[2] != 10000 && cmo.totalmdefrate[0] > 0)
        {
            string value = ((uint)(cmo.totalmdefrate[0] + (cmo.totalmdefrate[1] - cmo.totalmdefrate[0]) * diffValue * 100 / diffSum / 100) / 10f).ToString("F1");
            var attr = CreateMenu("法术防御+" + value + "%", "magical defence + " + value + "%", toolOption3);
            attr.onclick = () => ReqZhuanHun(obj.qwThisID, (byte)oldpos, (byte)ItemClientCmd.eFightValue.eFVtotalmdefrate, par.name, attr.name);
        }

        // Back from any candidate returns to the attribute that was clicked.
        for (int i = 0; i < toolOption3.menuList.Count; ++i)
        {
            toolOption3.menuList[i].onback = () => JumpMenu(par, true);
        }
        // With no candidates, the player hears a message and focus stays on the attribute.
        if (toolOption3.menuList.Count == 0)
        {
            GlobalBehaviour.GetInstance.PlayTts("没有可替换的属性", "No attribute can be replaced");
            return;
        }
        JumpMenu(toolOption3.menuList[0], true);
    }
    /// <summary>
    /// Confirms the cost of replacing an attribute, one item 7901, and sends the old and new
    /// attribute codes when the item is still owned at confirmation time.
    /// </summary>
    void ReqZhuanHun(uint id, byte old, byte ret, string oldstr, string newstr)
    {
        if (GlobalData.GetInstance.SetCancelSafe())
        {
            return;
        }
        ushort costNum = 1;
        uint haveNum = GlobalData.GetInstance.GetItemNum(7901);
        string itemName = CTableManagerSys.GetObjectBase(7901).strName;
        var makeMenu = CreateMakeSelect(string.Format("替换{0}为{1}属性需要消耗{2}个{3},你当前拥有{4}个,你确定继续吗", oldstr, newstr, costNum, itemName,
            haveNum), string.Empty, 1);
        // The option text comes from CUtility and is the same in both languages.
        string cname = CUtility.GetSureStr();
        makeMenu.AddOption(cname, cname, () =>
          {
              // The count is read again here and not taken from haveNum, so the check reflects the
              // bag when the player confirms.
              if (GlobalData.GetInstance.GetItemNum(7901) < costNum)
              {
                  GlobalBehaviour.GetInstance.PlayTts(CUtility.LackNameStr(itemName));
                  return;
              }
              // Attribute codes are eFightValue values narrowed to bytes.
              NetClient.ClientSendCommand(new ItemClientCmd.stEquipValueReplaceClientCmd() { thisID = id, oldVal = old, newVal = ret });
          });
    }
    /// <summary>
    /// Confirms and sends a smelting request that raises one attribute toward its maximum. The
    /// increase is computed here only for the prompt.
    /// </summary>
    void CuiHun(Menu par, ItemClientCmd.stClientObject obj, ItemClientCmd.eFightValue attrType, uint percent, uint oldValue, uint baseData, uint maxData)
    {
        // Requires a perfection of at least 60 and an attribute not yet at its maximum.
        if (percent < 60)
        {
            GlobalBehaviour.GetInstance.PlayTts("完美度不足60，不能萃魂", "Perfection is less than 60. You can't Smelt soul to it");
            return;
        }
        if (oldValue >= maxData)
        {
            GlobalBehaviour.GetInstance.PlayTts("属性已达最大值，不能萃魂", "Attribute has reached the maximum value. You can't Smelt soul to it");
            return;
        }
        //既要每次至少萃炼1，又要不溢出
        uint reValue = Math.Max((maxData - oldValue) / 10, (maxData - baseData) / 33);
        reValue = Math.Max(reValue, 1);
        // Never more than the remaining gap: at value 425 the gain is min(10, 5) = 5.
        reValue = Math.Min(reValue, maxData - oldValue);
        string retStr;
        // Percentage attributes are recognised by "%" in the row name, and their gain is shown
        // from tenths, so 10 reads "1%".
        if (par.name.Contains("%"))
        {
            retStr = ((float)reValue * 0.1f).ToString("G7") + "%";
        }
        else
        {
            retStr = reValue.ToString();
        }
        ObjectBase curObj = CTableManagerSys.GetObjectBase(obj.dwObjectID);
        // Material cost is dwMinLevel / 10 - 6 of item 3710. Level 100 gear needs 4.
        int needItemCount = curObj.dwMinLevel / 10 - 6;
        string needItemName = CTableManagerSys.GetObjectBase(3710).strName;
        uint hasItemCount = GlobalData.GetInstance.GetItemNum(3710);
        CreateMakeSure($"当前属性{par.name}，萃魂后增加属性{retStr}，本次萃魂需要" +
            $"{needItemCount}个{needItemName}，你拥有{hasItemCount}个，你确定要继续吗",
            $"Current attribute: {par.name}. Increase attribute after smelting soul: {retStr}. The smelting soul requires {needItemCount} {needItemName} and you have {hasItemCount} {needItemName} now. Are you sure to continue", () =>
            {
                if (GlobalData.GetInstance.SetCancelSafe())
                {
                    return;
                }
                //检查物品
                if (hasItemCount < needItemCount)
                {
                    GlobalBehaviour.GetInstance.PlayTts(CUtility.LackNameStr(needItemName));
                    return;
                }
                // Only the instance and attribute are sent. The server applies the gain.
                NetClient.ClientSendCommand(new ItemClientCmd.stSmeltSoulClientCmd() { objThisId = obj.qwThisID, eFv = attrType });
            });
    }
    /// <summary>
    /// Lists the materials and money needed for soul-instilling curItem, each as a speakable
    /// option, and ends with a start option that checks everything and sends the request.
    /// </summary>
    void ShowZhuHun()
    {
        //1查看条件
        var select = CreateMakeSelect("变为天级装备后，属性重新生成，且为灵魂绑定，不能解绑。铸魂需要消耗如下材料：",
            "If Instilling successfully,Property will be regenerated, and be soul-bound and can't be unbound. Instill Soul need cost following materials", 1, true);
        // curItem.maxhp is read as a make-equip id. When no recipe exists, the method returns
        // before adding any option.
        MakeEquip make = CTableManagerSys.GetMakeEquip(curItem.maxhp);
        if (make == null) return;
        // matsInfo holds pairs of id and count, so the loop steps by 2.
        for (int i = 0; i < make.matsInfo.Count; i += 2)
        {
            uint itemId = make.matsInfo[i];
            uint itemNum = make.matsInfo[i + 1];
            string itemName = CTableManagerSys.GetObjectBase(itemId).strName;
            select.AddOption(() =>
            {
                // Each material option reads the owned count when spoken, not when the list was
                // built.
                uint num = GlobalData.GetInstance.GetItemNum(itemId);
                GlobalBehaviour.GetInstance.PlayTts(string.Format("{0}{1}个，你当前拥有{2}个", itemName, itemNum, num),
                    string.Format("{0} {1}, you have {2}个", itemNum, itemName, num));
            }, null);
        }
        //需要的货币
        select.AddOption(() =>
        {
            // moneyType 1 is XianBi. Any other value is treated as TongBao.
            if (make.moneyType == 1)
            {
                GlobalBehaviour.GetInstance.PlayTts(string.Format("仙币{0}，你当前拥有{1}", make.money, GlobalData.GetInstance.XianBi),
                    string.Format("Need Glod {0}, you have {1}", make.money, GlobalData.GetInstance.XianBi));
                return;
            }
            GlobalBehaviour.GetInstance.PlayTts(string.Format("通宝{0}，你当前拥有{1}", make.money, GlobalData.GetInstance.TongBao),
                string.Format("Need Currency {0}, you have {1}", make.money, GlobalData.GetInstance.TongBao));
        }, null);
        select.AddOption("开始铸魂", "Starting Instilling Soul", () =>
        {
            if (GlobalData.GetInstance.SetCancelSafe())
            {
                return;
            }
            //检查条件
            if (make.moneyType == 1)
            {
                // Money is checked first, then each material in recipe order. The first shortfall
                // is spoken and stops the request.
                if (make.money > GlobalData.GetInstance.XianBi)
                {
                    GlobalBehaviour.GetInstance.PlayTts(CUtility.LackMoneyStr(DefineClientCmd.eMoneyType.eMoneyType_xianBi));
                    return;
                }
            }
            else if (make.money > GlobalData.GetInstance.TongBao)
            {
                GlobalBehaviour.GetInstance.PlayTts(CUtility.LackMoneyStr(DefineClientCmd.eMoneyType.eMoneyType_tongBao));
                return;
            }
            for (int i = 0; i < make.matsInfo.Count; i += 2)
            {
                uint matId = make.matsInfo[i];
                uint matNum = make.matsInfo[i + 1];
                if (GlobalData.GetInstance.GetItemNum(matId) < matNum)
                {
                    string matName = CTableManagerSys.GetObjectBase(matId).strName;
                    GlobalBehaviour.GetInstance.PlayTts(matName + "数量不足", matName + " is lack");
                    return;
                }
            }
            select.isStay = false;
            // The request uses curId, the instance selected when the options were built.
            NetClient.ClientSendCommand(new ItemClientCmd.stZhuHunEquipPropertyClientCmd() { up_id = curId });
        });
    }
    /// <summary>
    /// Uses the selected item. Items above quality 3 go through SetCancelSafe first.
    /// </summary>
    void OnUseClick()
    {
        if (curItem.dwRareSign > 3 && GlobalData.GetInstance.SetCancelSafe())
        {
            return;
        }
        // Switching to a different item than the one last used asks for confirmation. The first
        // use (lastUseId 0) and repeated uses of the same item do not.
        if (lastUseId > 0 && lastUseId != curId)
        {
            CreateMakeSelect(string.Format("你确定要使用{0}吗", curItem.strName),
                string.Format("Are you sure to use {0}", curItem.strName)).AddOption("确定", "Yes,Go ahead", () =>
                {
                    GlobalData.GetInstance.UseItem(curId, curItem);
                    // lastUseId changes only after the use is sent, so declining the confirmation
                    // leaves the previous id.
                    lastUseId = curId;
                });
        }
        else
        {
            GlobalData.GetInstance.UseItem(curId, curItem);
            lastUseId = curId;
        }
    }
    /// <summary>
    /// 批量使用道具
    /// </summary>
    void OnBatchUseClick()
    {
        if (curItem.dwRareSign > 3 && GlobalData.GetInstance.SetCancelSafe())
        {
            return;
        }
        string[] tips = new string[] { "请输入使用数量，每次最多20，当前已输入20", "取消",
            "Please enter the quantity to use, up to 20, currently entered 20", "Canceled" };
        // The input accepts up to two characters, defaulting to "20", with integer content.
        GlobalBehaviour.GetInstance.ShowInput(tips, (text) =>
            {
                byte count = 1;
                // The text must parse as a byte. Empty or non-numeric text uses nothing, 0
                // returns, and values from 21 to 99 are lowered to 20.
                if (byte.TryParse(text, out count))
                {
                    if (count < 1) return;
                    if (count > 20) count = 20;
                    GlobalData.GetInstance.UseItem(curId, curItem, false, count);
                }
            }, 2, "20", InputField.ContentType.IntegerNumber);
    }
    /// <summary>
    /// Sells desNum units of the selected stack after a payout confirmation. With desNum 1 and
    /// onlyOne false, a quantity input is opened first.
    /// </summary>
    void OnSellClick(ushort desNum, bool onlyOne = false)
    {
        if (GlobalData.GetInstance.SetCancelSafe())
        {
            return;
        }
        //验证是否已经过期的婚姻道具
        var obj = GlobalData.GetInstance.propertyInfoDic[curId];
        // The marriage items keep their expiry timestamp in maxhp and can only be decomposed once
        // it has passed.
        if (curItem.dwID == 7902 || curItem.dwID == 7905 || curItem.dwID == 7906 || curItem.dwID == 6944)//月两半，情意合婚符，四瓣并蒂莲，XX伉俪拾韵记
        {
            if (obj.maxhp > CGameTime.Instance.GetTimestamp())
            {
                GlobalBehaviour.GetInstance.PlayTts("道具还未过期，不能分解", "The prop has not expired and cannot be decomposed");
                return;
            }
        }

        //删除--服务器判定
        System.Action<ushort> action = (ushort num) =>
        {
            // The payout is computed for the prompt only. The server decides the actual result.
            byte coinType = 0;
            uint getnum = 0;
            // Bind codes 0, 1 and 4 pay XianBi at a unit price capped at 100. The item's own price
            // is used only when it is priced in XianBi and below 100. Five units priced 30 in
            // XianBi pay 150, and five priced in another currency pay 500.
            if (obj.bind == 0 || obj.bind == 1 || obj.bind == 4)
            {
                coinType = 1;//仙币
                const uint xianbimax = 100;//分解所得仙币单价最高为100
                uint dprice = xianbimax;
                if (curItem.dwCurrencyType == 1 && curItem.dwSellPrice < xianbimax)
                    dprice = curItem.dwSellPrice;
                getnum = dprice * num;
            }
            else
            {
                // Bind codes 2, 3 and 5 pay in the item's own currency at its full sell price.
                coinType = curItem.dwCurrencyType;
                getnum = curItem.dwSellPrice * num;
            }
            string str = CUtility.GetStrMoney(coinType);
            //验证
            CreateMakeSelect(string.Format("分解{3}个{0}将获得{1}{2}，你确定要分解吗", curItem.strName, getnum, str, num),
                string.Format("Decomposing {3} {0} will get {1} {2}. Are you sure to continue", curItem.strName, getnum, str, num)).
                    AddOption("确定", "Yes,Go ahead", () =>
                    NetClient.ClientSendCommand(new ItemClientCmd.stSellObjectNpcTradeClientCmd()
                    {
                        qwThisID = curId,
                        num = num
                    }
                ));
        };
        // A stack opened with the single Decompose button asks how many units to sell.
        if (desNum == 1 && !onlyOne)
        {
            // A separate UIBase layer hosts the input. order 1 is set on it before its menus are
            // created.
            var ui = GlobalBehaviour.GetInstance.LoadUI<UIBase>();
            ui.order = 1;
            // The input allows four digits, defaults to "1", and accepts integers.
            var input = ui.CreateMenuInputField("分解数量", "Decomposition quantity", null, 4, InputField.ContentType.IntegerNumber, "1", true);
            ui.CreateMenuButton("确定分解", "Decompose", null, () =>
            {
                ushort anum = 0;
                // A failed parse leaves 0, which the range check rejects. Valid amounts run from 1
                // to the stack size.
                ushort.TryParse(input.text, out anum);
                if (anum < 1 || anum > obj.dwNum)
                {
                    GlobalBehaviour.GetInstance.PlayTts("分解数量应在1到" + obj.dwNum + "之间",
                        "The decomposition quantity should be from 1 to " + obj.dwNum);
                    return;
                }
                action.Invoke(anum);
                // The input layer is destroyed after the confirmation dialog has been created.
                ui.DestroySelf(false);
            });
            ui.FocusCurMenu();
        }
        else
        {
            action.Invoke(desNum);
        }
    }
    /// <summary>
    /// Runs every wearing check and sends a swap request that moves the selected instance into its
    /// equipment slot, then backs out of the options.
    /// </summary>
    void OnWearClick()
    {
        if (curItem.dwCharType > 0 && (GlobalData.GetInstance.RoleInfo.dwBodyID + 1) / 2 != curItem.dwCharType)
        {
            GlobalBehaviour.GetInstance.PlayTts("门派不符，无法穿戴",
                "Your cant't wear it because of factional incompatibility");
            return;
        }
        if (curItem.dwID == 3581)//遁地遁空砖
        {
            var ite = GlobalData.GetInstance.propertyInfoDic[curId];
            // Object 3581 cannot be worn after its 32-bit expiry, built from maxdur and dur, has
            // passed.
            if ((uint)(ite.maxdur << 16 | ite.dur) <= CGameTime.Instance.GetTimestamp())
            {
                GlobalBehaviour.GetInstance.PlayTts("此装备已过期", "This equipment has beean expired");
                return;
            }
        }
        // When the bag is full, wearing is refused if anything is already worn in the same slot,
        // because the piece swapped out needs a free bag slot.
        if (GlobalData.GetInstance.propertyInfoDic.Count >= GlobalData.GetInstance.BagLimit)
        {
            //背包已满时，替换已穿戴的同部位装备需要空位
            foreach (var it in GlobalData.GetInstance.dressedEquipDict.Values)
            {
                var dList = CTableManagerSys.GetObjectBase(it.dwObjectID);
                if (dList.dwEquipType == curItem.dwEquipType)
                {
                    GlobalBehaviour.GetInstance.PlayTts("背包已满，请使用包袱扩容或清理背包",
                        "Backpack space is insufficient, please clear out enough space or use baggage to expand.");
                    return;
                }
            }
        }

        // Wearing while hp is 0 is refused unless the item has the defItemUse_All flag.
        if ((curItem.dwUseType & (byte)ItemClientCmd.eObjectUse.defItemUse_All) == 0 && GlobalData.GetInstance.RoleInfo.hp == 0)
        {
            GlobalBehaviour.GetInstance.PlayMsgTts("死亡时不可穿戴", "Can not wear it while dead");
            return;
        }
        if (curItem.dwMinLevel > RoleController.GetInstance.level)
        {
            GlobalBehaviour.GetInstance.PlayTts("当前等级不足，无法穿戴",
                "Your level is tool lower to wear it");
            return;
        }
        ItemClientCmd.stSwapObjectPropertyClientCmd cmd = new ItemClientCmd.stSwapObjectPropertyClientCmd();
        cmd.qwThisID = curId;
        cmd.dst = new ItemClientCmd.stObjectLocation();
        cmd.dst.x = 0;
        cmd.dst.dwTableID = 0;
        // The destination is the equipment location, with y set to the item's equip slot and x and
        // dwTableID set to 0.
        cmd.dst.y = curItem.dwEquipType;
        cmd.dst.dwLocation = (uint)ItemClientCmd.eObjectLocation.OBJECTLOCATION_EQUIP;
        NetClient.ClientSendCommand(cmd);
        // toolOption's first entry is the wear row, whose back action returns to the category
        // list.
        toolOption.menuList[0].onback();

    }
    /// <summary>
    /// Offers decomposition of one unit of the selected equipment. War spirits show a refund
    /// estimate and other gear shows the sell price. Confirming sends a sell request for that
    /// instance.
    /// </summary>
    void OnDecomposeEquipClick()
    {
        // Anything except quality 1 gear of a type other than 209 and 210 requires safety mode to
        // be off already. Otherwise SetCancelSafe is called and the click ends.
        if (!(curItem.dwRareSign == 1 && curItem.dwType != 209 && curItem.dwType != 210))
        {
            if (!GlobalData.GetInstance.HasCancelSafeMode)//保证仙品装备的安全性
            {
                GlobalData.GetInstance.SetCancelSafe();
                return;
            }
        }
        //验证是否已经过期的极品水宝珠、宝宝
        var obj = GlobalData.GetInstance.propertyInfoDic[curId];
        // Object 3581 can only be decomposed after its expiry has passed.
        if (curItem.dwID == 3581)//遁地遁空砖
        {
            if ((uint)(obj.maxdur << 16 | obj.dur) > CGameTime.Instance.GetTimestamp())
            {
                GlobalBehaviour.GetInstance.PlayTts("装备还未过期，不能分解", "The equipment has not expired and cannot be decomposed");
                return;
            }
        }
        else if (curItem.dwID >= 3601 && curItem.dwID <= 3605)
        {
            // Ids 3601 to 3605 require a worn item whose id lies between this item's id and 3609.
            bool finded = false;
            foreach (var it in GlobalData.GetInstance.dressedEquipDict.Values)
            {
                if (it.dwObjectID >= curItem.dwID && it.dwObjectID <= 3609)
                {
                    finded = true;
                    break;
                }
            }
            if (!finded)
            {
                GlobalBehaviour.GetInstance.PlayTts("你未装备同等或更高品质的避水珠，不能分解", "You are not equipped water bead with equal or higher quality, so it cannot be decomposed");
                return;
            }
        }

        //退宝宝/战灵
        string cname = null;
        string ename = null;
        // For war spirits, the estimate refunds experience as experience items and star cost as
        // star material.
        if ((curItem.dwType >= 212 && curItem.dwType <= 216))//战灵
        {
            cname = $"分解1个{curItem.strName}将获得";
            ename = $"Decomposing 1 {curItem.strName} will get";
            //战灵升级
            uint lvNum = obj.star_maxhp;
            // Adds the experience needed for every level below the current one to the current
            // experience. At level 3 and quality 3 that is 130 + 390 plus star_maxhp.
            for (int i = 2; i <= obj.upgrade; ++i)
            {
                lvNum += (uint)((i - 1) * ((i - 1) * (curItem.dwRareSign * 10 + 50) + 20) + 30);
            }
            // Converts the total greedily into items 6703, 6702 and 6701, each worth its table
            // maxhp. With hypothetical worths of 1000, 100 and 10, a total of 1234 gives 1, 2 and
            // 3 items and drops the remaining 4.
            for (int i = 6703; i >= 6701 && lvNum > 0; --i)
            {
                ObjectBase ext = CTableManagerSys.GetObjectBase((uint)i);
                uint extNum = lvNum / ext.maxhp;
                lvNum %= ext.maxhp;
                if (extNum > 0)
                {
                    cname = cname + extNum + "个" + ext.strName + "，";
                    ename = ename + extNum + "个" + ext.strName + ",";
                }
            }
            //潜星
            uint extNum1 = 0;//潜力值
            ObjectBase extObj1 = CTableManagerSys.GetObjectBase(6711);
            for (int i = 2; i <= obj.maxdur; ++i)
            {
                // Each star above 1 refunds three fifths of that star-up cost, using the formula
                // from the star-up option. The item's sell price is added on top.
                extNum1 += (uint)((extObj1.maxhp * (i - 1) + extObj1.maxmp * curItem.dwRareSign) / 100 * 3f / 5f);
            }
            extNum1 += curItem.dwSellPrice;
            if (extNum1 > 0)
            {
                cname = cname + extNum1 + "个" + extObj1.strName + "，";
                ename = ename + extNum1 + "个" + extObj1.strName + ",";
            }
            cname += "你确定要分解吗";
            ename += "Are you sure you want to decompose it";
        }
        else
        {
            // Other gear shows its table sell price in its own currency.
            string str = CUtility.GetStrMoney(curItem.dwCurrencyType);
            cname = string.Format("分解1个{2}将获得{0}{1}，你确定要分解吗", curItem.dwSellPrice, str, curItem.strName);
            ename = string.Format("Decomposing 1 {2} will get {0} {1}. Are you sure you want to decompose it", curItem.dwSellPrice, str, curItem.strName);
        }
        // The instance id is copied so the confirmation still targets this item if curId changes
        // before the player confirms.
        uint iid = curId;
        CreateMakeSelect(cname, ename).AddOption("确定", "Yes,Go ahead", () =>
                NetClient.ClientSendCommand(new ItemClientCmd.stSellObjectNpcTradeClientCmd()
                {
                    qwThisID = iid,
                    num = 1
                }));
    }
    /// <summary>
    /// Copies a chat link for the selected instance, labelled with the table name.
    /// </summary>
    void OnShareClick()
    {
        PlatformAdaptManage.GetInstance.CopyLinkDataToClipboard("[" + curItem.strName + "]", ChatClientCmd.eChatLinkType.OBJECT, curId);
    }
    /// <summary>
    /// Clears every category and rebuilds it from the bag, sorted by object id, then restores
    /// focus. Focus may also rebuild the options of the selected item.
    /// </summary>
    public void UpdateItems()
    {
        // Calls that arrive before Init has created the categories are ignored.
        if (menuArray == null || menuArray.Length == 0)
        {
            return;
        }
        for (int i = 0; i < menuArray.Length; ++i)
        {
            DelAllMenu(menuArray[i]);
        }
        // The sorted copy is a dictionary so the selected item can be looked up by instance id
        // further below.
        var pinfo = GlobalData.GetInstance.propertyInfoDic.OrderBy(x => x.Value.dwObjectID).ToDictionary(x => x.Key, x => x.Value);
        int focusIdx = -1;
        foreach (var p in pinfo)
        {
            ObjectBase item = CTableManagerSys.GetObjectBase(p.Value.dwObjectID);
            // Items without a table entry are left out.
            if (item == null)
            {
                continue;
            }
            Menu temp = null;
            //加载到不同的注释页面
            switch ((enumBagType)item.bBagType)
            {
                case enumBagType.eTypeEquip:
                    {
                        string cstr = null;
                        string ename = null;
                        string qualityname = GlobalData.GetInstance.GetStateStr(item.dwRareSign);
                        cstr = item.strName + "，品质" + qualityname;
                        ename = item.strName + ", quality " + qualityname;
                        // Bind codes 1 and 3 read as bound and 4 and 5 as soul-bound. Every other
                        // code reads as unbound.
                        if (p.Value.bind == 1 || p.Value.bind == 3)
                        {
                            cstr = cstr + "，已绑定";
                            ename = ename + ",bound";
                        }
                        else if (p.Value.bind == 4 || p.Value.bind == 5)
                        {
                            cstr = cstr + "，已灵魂绑定";
                            ename = ename + ",soul bound";
                        }
                        else
                        {
                            cstr = cstr + "，未绑定";
                            ename = ename + ",unbound";
                        }
                        // A broken item (dur 0) and one below 20 durability get different
                        // warnings. Object 3581 is excluded because its dur fields hold an expiry.
                        if (p.Value.maxdur > 0 && p.Value.dwObjectID != 3581)//装备耐久，遁地遁空砖除外
                        {
                            if (p.Value.dur == 0)
                            {
                                cstr += "，装备耐久为0，附加属性已失效，请修理";
                                ename += ", the equip has been broken, please repair it";
                            }
                            else if (p.Value.dur < 20)
                            {
                                cstr += "，装备耐久不足，请及时修理";
                                ename += ",durability of the equip is too lower, please repair it in time";
                            }
                        }

                        cstr = cstr + "，" + item.strDesc;
                        ename = ename + "," + item.strDesc;
                        temp = CreateMenu(cstr, ename, menuArray[item.bBagType]);
                    }
                    break;
                case enumBagType.eTypeUsable:
                case enumBagType.eTypeDrug:
                case enumBagType.eTypeMaterial:
                case enumBagType.eTypeStone:
                case enumBagType.eTypeMaterialProduct:
                    {
                        // For stackable categories, codes 0 and 2 read as unbound, and codes 2 and
                        // 3 add the "delicately" marker.
                        string cstr = string.Format("{0}，{1}个，{2}绑定，{3}{4}", item.strName, p.Value.dwNum,
                            (p.Value.bind == 0 || p.Value.bind == 2) ? "未" : "已", (p.Value.bind == 2 || p.Value.bind == 3) ? "精品，" : null, item.strDesc);
                        string estr = string.Format("{0}, {1}, {2}, {3}{4}", item.strName, p.Value.dwNum,
                           (p.Value.bind == 0 || p.Value.bind == 2) ? "unbound" : "bound", (p.Value.bind == 2 || p.Value.bind == 3) ? "delicately, " : null, item.strDesc);
                        temp = CreateMenu(cstr, estr, menuArray[item.bBagType]);
                    }
                    break;
                case enumBagType.eTypeZhanling:
                    {
                        string cstr = string.Format("{0}，{1}个，{2}绑定，{3}", item.strName, p.Value.dwNum, (p.Value.bind == 0 || p.Value.bind == 2) ? "未" : "已", item.strDesc);
                        string estr = string.Format("{0}, {1}, {2}, {3}", item.strName, p.Value.dwNum, (p.Value.bind == 0 || p.Value.bind == 2) ? "unbound" : "bound", item.strDesc);
                        temp = CreateMenu(cstr, estr, menuArray[item.bBagType]);
                    }
                    break;
            }
            if (temp != null)
            {
                // Item entries get an empty child list.
                temp.menuList = new List<Menu>();
                // Clicking builds the options for this instance and moves focus to the first one
                // when any exist.
                temp.onclick = () =>
                {
                    OnItemClick(p.Value, item);
                    if (toolOption.menuList.Count > 0)
                    {
                        JumpMenu(toolOption.menuList[0], true);
                    }
                };
                // Remembers where the previously selected instance now sits in its category, so
                // its options can be rebuilt after the refresh.
                if (curId == p.Key)
                {
                    focusIdx = menuArray[item.bBagType].menuList.IndexOf(temp);
                }
            }
        }
        //是否已经打开所有主选项
        //主选项已经打开则隐藏对剩余的处理
        var isAllOpened = IsFocusInMenu(baseMenu) || IsFocusInMenu(toolOption2);
        // When focus is on the top level or in the recast menu, the refresh leaves focus alone.
        if (isAllOpened) return;
        //根据是否为空决定是否为残页
        var nowMenu = menuArray[(int)mBagType];
        // isEmpty is true throughout. It is passed as JumpMenu's second argument in the calls
        // below.
        bool isEmpty = true;
        // An emptied category moves focus onto the category menu itself.
        if (nowMenu.menuList.Count == 0)
        {
            JumpMenu(nowMenu, isEmpty);
            return;
        }
        //检查焦点菜单
        if (IsFocusInMenu(setQuickUseMenu))
        {
            // While a quick-use slot is being edited, focus stays on that slot.
            JumpMenu(setQuickUseMenu.menuList[setQuickUseMenu.curIndex], false);
        }
        else if (nowMenu.menuList.Count > 0)
        {
            // When the selected item still exists and its options were open, they are rebuilt from
            // the fresh data and focus returns to the same option index.
            if (focusIdx != -1 && IsFocusInMenu(toolOption))
            {
                OnItemClick(pinfo[curId], CTableManagerSys.GetObjectBase(pinfo[curId].dwObjectID));
                if (toolOption.menuList.Count > 0)
                {
                    JumpMenu(toolOption.menuList[toolOption.curIndex], isEmpty);
                }
            }
            else
            {
                // Otherwise focus goes to the category's current index.
                JumpMenu(nowMenu.menuList[nowMenu.curIndex], false);
            }
        }
    }
    #region 战灵
    /// <summary>
    /// Sends a war-spirit upgrade, where type 1 is level and type 2 is star. num is the number of
    /// item entries spent, or 0 when info is null.
    /// </summary>
    void OnSendUpCmd(uint thisId, byte mType, ItemClientCmd.stZhanLingItem[] info)
    {
        NetClient.ClientSendCommand(new ItemClientCmd.stZhanLingUpPropertyClientCmd()
        {
            objID = thisId,
            type = mType,
            num = info == null ? (byte)0 : (byte)info.Length,
            info = info
        });
    }
    /// <summary>
    /// A transfer target must be gear of type 201 to 208 or 222 to 224. Soul-bound sources (4 and
    /// above) also require a soul-bound target.
    /// </summary>
    bool CanTransUpgrade(ItemClientCmd.stClientObject x, byte bind)
    {
        ObjectBase b = CTableManagerSys.GetObjectBase(x.dwObjectID);
        if (bind >= 4 && x.bind < 4) return false;
        return ((b.dwType >= 201 && b.dwType <= 208) || (b.dwType >= 222 && b.dwType <= 224));
    }
    #endregion
    /// <summary>
    /// Selects items for bulk decomposition: equipment category (bBagType 0), exactly the requested
    /// quality, a positive sell price, and not type 209, 210 or 225.
    /// </summary>
    bool CommonSell(uint id, byte sign)
    {
        ObjectBase obj = CTableManagerSys.GetObjectBase(id);
        return obj != null && obj.bBagType == 0 && obj.dwRareSign == sign && obj.dwSellPrice > 0
            && obj.dwType != 209 && obj.dwType != 210 && obj.dwType != 225;//不是坐骑，宠物，护体宝典
    }
    /// <summary>
    /// 装备属性对比
    /// </summary>
    /// <param name="tarval"></param>
    /// <param name="curval"></param>
    /// <param name="str"></param>
    /// <returns></returns>
    bool GetContrastvalue(uint tarval, uint curval, out string str)
    {
        str = null;
        if (tarval != curval)
        {
            if (GlobalBehaviour.GetInstance.UseEnglish)
            {
                str = curval > tarval ? "add " + (curval - tarval) : "minus " + (tarval - curval);
            }
            else
            {
                str = curval > tarval ? "加" + (curval - tarval) : "减" + (tarval - curval);
            }
            return true;
        }
        return false;
    }
    /// <summary>
    /// Takes values already divided by 10, scales them back before comparing, and reports the
    /// difference in percent: 12.5 against 15 gives "add 2.5%".
    /// </summary>
    bool GetContrastvalue(float tarval, float curval, out string str)
    {
        str = null;
        tarval *= 10f;
        curval *= 10f;
        if (tarval != curval)
        {
            if (GlobalBehaviour.GetInstance.UseEnglish)
            {
                str = (curval > tarval ? ("add " + (curval - tarval) / 10) : ("minus " + (tarval - curval) / 10)) + "%";
            }
            else
            {
                str = (curval > tarval ? ("加" + (curval - tarval) / 10) : ("减" + (tarval - curval) / 10)) + "%";
            }
            return true;
        }
        return false;
    }
    /// <summary>
    /// Speaks the raw instance id, attribute enum name and new value, in one language only.
    /// </summary>
    internal void OnSmeltSoulOk(uint objThisId, ItemClientCmd.eFightValue eFv, uint v)
    {
        GlobalBehaviour.GetInstance.PlayTts(objThisId + ",的属性," + eFv + ",值=" + v);
    }
    /// <summary>
    /// Adds joystick shortcuts on top of the base keys: while a joystick key is down and Shift is
    /// held, left and right arrows move 10 entries within the focused category.
    /// </summary>
    protected override void KeyBoardEvent()
    {
        base.KeyBoardEvent();
        //判定手柄
        if (JoystickInput.anyJoyDown)
        {
            if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
            {
                if (Input.GetKeyDown(KeyCode.LeftArrow))
                {
                    // Only the first category that holds focus is moved.
                    for (int i = 0; i < menuArray.Length; ++i)
                    {
                        if (IsFocusInMenu(menuArray[i]))
                        {
                            menuArray[i].curIndex -= 10;
                            AudioManager.GetInstance.PlayAudio("Sound/System/left_select");
                            // The edge sound plays when the index reaches 0 or below, or the last
                            // entry or beyond. The index itself is not clamped here.
                            if (menuArray[i].curIndex <= 0)
                            {
                                AudioManager.GetInstance.PlayAudio("Sound/System/edge");
                            }
                            FocusCurMenu();
                            break;
                        }
                    }
                }
                else if (Input.GetKeyDown(KeyCode.RightArrow))
                {
                    for (int i = 0; i < menuArray.Length; ++i)
                    {
                        if (IsFocusInMenu(menuArray[i]))
                        {
                            menuArray[i].curIndex += 10;
                            AudioManager.GetInstance.PlayAudio("Sound/System/right_select");
                            if (menuArray[i].curIndex >= (menuArray[i].menuList.Count - 1))
                            {
                                AudioManager.GetInstance.PlayAudio("Sound/System/edge");
                            }
                            FocusCurMenu();
                            break;
                        }
                    }
                }

            }
        }
    }
}
