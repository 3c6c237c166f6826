/*
 * Builds a spoken, menu-driven shop. SetShopIdArray creates one top-level menu per shop id, and
 * clicking one sets mCurType and calls UpdateCurShop. UpdateCurShop either requests the goods from
 * the server or rebuilds the item menus from cached goods info through a StateShop picked by
 * mCurType. The normal state points a shared tool menu (details, buy, buy all, gift) at the
 * clicked item, while the cart state collects quantities in a dictionary for a separate cart
 * screen. Purchases go from OnBuyClick through quantity input and checkCount to a confirmation and
 * SendBuyCmd, which checks funds before sending. UpdateAuction fills the auction shop from a
 * server save, with bid and auto-bid submenus.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System;
using System.Collections.Generic;

public class ShopLayer : UIBase
{
    /// <summary>
    /// Strategy for how a shop's goods are laid out and what clicking an item does. getCurStateShop
    /// returns one of two long-lived instances on each call, so any state they hold survives
    /// switching between shops.
    /// </summary>
    abstract class StateShop
    {
        internal abstract void CreateAllShopItems(ShopLayer sl, GlobalData.ShopInfo itemInfo, Menu menuShop);
        internal abstract void AddItemClick(ShopLayer sl, Menu item, ItemClientCmd.stShopItem info, ObjectBase obj);
        /// <summary>
        /// The default adds nothing, so only the cart state appends text to an item's spoken
        /// description.
        /// </summary>
        internal virtual void AddShoppingCartCount(ref string cn_num, ref string en_num, ItemClientCmd.stShopItem si)
        {
        }
    }
    class StateShopNormal : StateShop
    {
        /// <summary>
        /// With a single key in itemDic, the items go straight under the shop menu. Otherwise each
        /// key gets its own submenu, titled by a language-table lookup of the key, and key 0 gets a
        /// fixed label instead. For example, keys {0, 5} give two submenus: the fixed label and the
        /// text for 5.
        /// </summary>
        internal override void CreateAllShopItems(ShopLayer sl, GlobalData.ShopInfo itemInfo, Menu menuShop)
        {
            if(itemInfo.itemDic.Count == 1)
            {
                // 说明都在一个类型下
                foreach (var item in itemInfo.itemDic.Values)
                {
                    sl.UpdateItemList(item, menuShop);
                }
            }
            else
            {
                // 说明每一个物品下面有一个类型
                foreach (var menu in itemInfo.itemDic)
                {
                    string str = menu.Key == 0 ? "其他" : CTableManagerSys.GetYuyanbaoDes(menu.Key);
                    var menu2 = sl.CreateMenu(str, str, menuShop);
                    sl.UpdateItemList(menu.Value, menu2);
                }
            }
        }
        internal override void AddItemClick(ShopLayer sl, Menu item, ItemClientCmd.stShopItem info, ObjectBase obj)
        {
            // Clicking an item opens no submenu of its own. It stores the item in mSelectItem and
            // rewires the shared tool menu's handlers, so the tool menu always acts on the last
            // item clicked.
            item.onclick = () =>
            {
                sl.mSelectItem = info;
                // Indices 0 to 3 follow the creation order in Init: details, buy, buy all, gift.
                sl.toolMenu.menuList[0].onclick = () =>
                {
                    GlobalBehaviour.GetInstance.LoadUI<ObjectDetailLayer>().SetItem(obj);
                };
                sl.toolMenu.menuList[1].onclick = () =>
                {
                    sl.OnBuyClick(0);
                };
                var buyAll = sl.toolMenu.menuList[2];
                // Buy-all buys Min(num, weekNum), so it is offered only when at least one of the
                // two counts differs from 65535, the ushort.MaxValue that goodsInfo treats as no
                // limit. The isHide check keeps an already hidden entry from being hidden again.
                if (info.num != 65535 || info.weekNum != 65535)
                {
                    sl.ShowMenu(buyAll);
                }
                else if (!buyAll.isHide)
                {
                    sl.HideMenu(buyAll);
                }

                var buyTouser = sl.toolMenu.menuList[3];
                // Gifting is offered only when both counts are 65535 and the current shop type is
                // 1.
                if (info.num == 65535 && info.weekNum == 65535 && sl.mCurType == 1)
                {
                    sl.ShowMenu(buyTouser);
                }
                else if (!buyTouser.isHide)
                {
                    sl.HideMenu(buyTouser);
                }
                // Moves focus into the tool menu at its first entry, so the item's actions are
                // read next.
                sl.JumpMenu(sl.toolMenu.menuList[0], true, false);
            };
        }
    };
    /// <summary>
    /// Cart-style shop state. Items are added to a per-state dictionary with a quantity instead of
    /// being bought one at a time through the tool menu.
    /// </summary>
    class StateShopManJian : StateShop
    {
        /// <summary>
        /// Builds a tip entry, then one "select goods" menu holding the items of every key merged
        /// together with no per-key submenus, and finally a cart entry. The cart entry hands the
        /// live cart dictionary and the shop info to ShoppingCartLayer.
        /// </summary>
        internal override void CreateAllShopItems(ShopLayer sl, GlobalData.ShopInfo itemInfo, Menu menuShop)
        {
            var menuTip = sl.CreateMenu(CTableManagerSys.GetYuyanbaoDes(62078), null, menuShop);
            var menuItems = sl.CreateMenu("选购商品", "Select Goods", menuShop);
            foreach (var menu in itemInfo.itemDic)
            {
                string str = menu.Key == 0 ? "其他" : CTableManagerSys.GetYuyanbaoDes(menu.Key);
                var menu2 = menuItems;
                sl.UpdateItemList(menu.Value, menu2);
            }
            var shoppingCart = sl.CreateMenu("查看购物车", "Shopping cart", menuShop);
            shoppingCart.onclick = () =>
            {
                GlobalBehaviour.GetInstance.LoadUI<ShoppingCartLayer>().SetItem(dictShoppingCart, itemInfo);
            };
        }
        /// <summary>
        /// Unlike the normal state, each item gets its own "details" and "add to cart" children,
        /// and the shared tool menu is not used.
        /// </summary>
        internal override void AddItemClick(ShopLayer sl, Menu item, ItemClientCmd.stShopItem info, ObjectBase obj)
        {
            var menuDetail = sl.CreateMenu("查看详情", "View infomation", item);
            menuDetail.onclick = () =>
            {
                GlobalBehaviour.GetInstance.LoadUI<ObjectDetailLayer>().SetItem(obj);
            };
            var menuAdd = sl.CreateMenu("加入购物车", "Add to Shopping Cart", item);
            menuAdd.onclick = () => {
                // Input must parse as a ushort and be nonzero. "0", "abc" or "70000" are refused
                // with a spoken message, while "3" tries to add three.
                Action<string> callback = (string text) => {
                    ushort buyNum = 0;
                    if (!ushort.TryParse(text, out buyNum) || buyNum==0)
                    {
                        GlobalBehaviour.GetInstance.PlayTts("请输入正确的数量信息", "Please enter the correct quantity information.",null);
                        return;
                    }
                    AddToShoppingCard(info, obj, buyNum);
                };
                string[] msg = { "请输入购买数量", "取消购买", "Please enter the number of purchases","Cancel the purchase" };
                GlobalBehaviour.GetInstance.ShowInput(msg, callback);
            };
        }
        /// <summary>
        /// Appends the cart quantity only when the item is already a key in the cart.
        /// </summary>
        internal override void AddShoppingCartCount(ref string cn_num, ref string en_num, ItemClientCmd.stShopItem si)
        {
            if (!dictShoppingCart.ContainsKey(si))
                return;
            ushort num = dictShoppingCart[si];
            cn_num += "，购物车里有" + num.ToString() + "个";
            en_num += "There are "+num.ToString()+" in the shopping cart";
        }

        /// <summary>
        /// Validates the new total, not just the added amount. With 2 already in the cart and 3
        /// requested, checkCount sees 5 against the daily and weekly limits. If the check fails,
        /// the cart is left unchanged.
        /// </summary>
        void AddToShoppingCard(ItemClientCmd.stShopItem info, ObjectBase obj, ushort num = 1)
        {
            ushort itemNum = 0;
            dictShoppingCart.TryGetValue(info, out itemNum);
            ushort totalNum = (ushort)(itemNum + num);
            if (!ShopLayer.checkCount(info, totalNum))
            {
                return;
            }
            dictShoppingCart[info] = totalNum;
            ushort count = dictShoppingCart[info];
            GlobalBehaviour.GetInstance.PlayTts("添加成功，购物车里有" + count + "个 " + obj.strName, "OK.There are "+count+" "+obj.strName+" in the shopping cart",null);
        }

        /// <summary>
        /// Item-to-quantity cart. It lives in the state instance, so it persists across shop
        /// switches for the lifetime of this layer and is emptied only by clearShoppingCart.
        /// </summary>
        Dictionary<ItemClientCmd.stShopItem, ushort> dictShoppingCart = new Dictionary<ItemClientCmd.stShopItem, ushort>();

        internal void clearShoppingCart()
        {
            dictShoppingCart.Clear();
        }
    };
    /// <summary>
    /// Shop type 46 uses the cart state and every other type uses the normal state. The choice is
    /// made on each call, so it follows mCurType.
    /// </summary>
    StateShop getCurStateShop() {
        if (mCurType == 46)
        {
            return stateShopManJian;
        }
        return stateShopNormal;
    }
    StateShopNormal stateShopNormal = new StateShopNormal();
    StateShopManJian stateShopManJian = new StateShopManJian();

    /// <summary>
    /// Read by Init to decide whether to add the "other shops" branch and the recharge button.
    /// </summary>
    bool isShowRecharge = false;

    /// <summary>
    /// Item last clicked in the normal state. OnBuyClick and its string overload read it when
    /// building a purchase.
    /// </summary>
    protected ItemClientCmd.stShopItem mSelectItem;
    protected ushort mCurType;
    /// <summary>
    /// Top-level menu per shop id. UpdateCurShop and UpdateAuction index it by mCurType, so the
    /// current type must be one of the ids passed to SetShopIdArray.
    /// </summary>
    protected Dictionary<uint, Menu> mShop;
    /// <summary>
    /// Shared action menu, built once in Init and reused for every item.
    /// </summary>
    private Menu toolMenu;

    public ShopLayer()
    {
        order = 1;
    }
    /// <summary>
    /// Recipient of the pending purchase; 0 means the player. SendBuyCmd sends it and then resets
    /// it to 0.
    /// </summary>
    private uint touser = 0;//好友id
    /// <summary>
    /// A null or empty list destroys the layer. Each id gets a menu that speaks the shop name and
    /// balance on focus, and on click switches mCurType and rebuilds. A repeated id throws on
    /// Dictionary.Add.
    /// </summary>
    public void SetShopIdArray(List<uint> idArray,uint id)
    {
        mShop = new Dictionary<uint, Menu>();
        if(idArray == null || idArray.Count == 0)
        {
            DestroySelf();
            return;
        }
        for (int i = 0; i < idArray.Count; ++i)
        {
            // Declared inside the loop, so each closure captures its own id rather than the last
            // one.
            var type = idArray[i];
            var back = CreateMenu();
            back.onfocus = () =>
            {
                GlobalBehaviour.GetInstance.PlayTts(GetShopName(type), GetShopEnName(type));
            };
            back.menuList = new List<Menu>();
            back.onclick = () =>
            {
                if (mCurType != type)
                {
                    mCurType = (ushort)type;
                }
                if (40 == mCurType) // 清空该商店缓存，以免数据不更新
                {
                    // Emptying itemDic makes UpdateCurShop take its request branch, so this shop's
                    // goods are fetched again on every click.
                    GlobalData.ShopInfo goodsInfo = GlobalData.GetInstance.GetGoodsInfo(mCurType);
                    if (goodsInfo != null)
                    {
                        goodsInfo.itemDic.Clear();
                    }
                }
                UpdateCurShop();
            };
            mShop.Add(type, back);
        }
        npcId = id;
    }
    public void ShowRecharge()
    {
        isShowRecharge = true;
        order = 0;
    }
    /// <summary>
    /// Plays the shop sound and optionally adds the other-shops branch. When there is exactly one
    /// shop, it triggers that shop's click at once and makes it the base menu, which skips the shop
    /// list level. The tool menu is built only on the first call.
    /// </summary>
    protected override void Init()
    {
        AudioManager.GetInstance.PlayAudio("Sound/ui/Shop", AudioManager.AudioType.twonormal);
        if (isShowRecharge)
        {
            var moreShop = CreateMenu("其他商店", "Other shops");

            // Text is left null and spoken from onfocus, so the balance is read at the moment of
            // focus rather than when the menu is built.
            var backShop = CreateMenu(null, null, moreShop);
            backShop.onfocus = () =>
            {
                GlobalBehaviour.GetInstance.PlayTts("临安杂货店，你拥有仙币" + GlobalData.GetInstance.XianBi, "Lin'an Grocery Shop, You have " + GlobalData.GetInstance.XianBi + " Gold");
            };
            backShop.onclick = () =>
            {
                CalendarLayer.OnTrace(606);
            };

            var backShop1 = CreateMenu(null, null, moreShop);
            backShop1.onfocus = () =>
            {
                GlobalBehaviour.GetInstance.PlayTts("战场荣誉商店，你拥有战场荣誉" + GlobalData.GetInstance.BattleHornor, "Battlefield Honor Shop, You have " + GlobalData.GetInstance.BattleHornor + " Battle honor");
            };
            backShop1.onclick = () =>
            {
                CalendarLayer.OnTrace(613);
            };

            var backShop2 = CreateMenu(null, null, moreShop);
            backShop2.onfocus = () =>
            {
                GlobalBehaviour.GetInstance.PlayTts("侠义商店，你拥有侠义" + GlobalData.GetInstance.XiaYi, "Errantry Shop, You have " + GlobalData.GetInstance.XiaYi + " Errantry");
            };
            backShop2.onclick = () =>
            {
                CalendarLayer.OnTrace(607);
            };

            var backShop3 = CreateMenu(null, null, moreShop);
            backShop3.onfocus = () =>
            {
                GlobalBehaviour.GetInstance.PlayTts("真武幻境商店，你拥有幻境积分" + GlobalData.GetInstance.hungJingScore, "Zhenwu points Shop, You have " + GlobalData.GetInstance.hungJingScore + " Zhenwu points");
            };
            backShop3.onclick = () =>
            {
                CalendarLayer.OnTrace(617);
            };
            // The experience exchange entry exists only for characters at level 150 or above.
            if (RoleController.GetInstance.level >= 150)
            {
                var backShop4 = CreateMenu(null, null, moreShop);
                backShop4.onfocus = () =>
                {
                    GlobalBehaviour.GetInstance.PlayTts("经验兑换，你拥有经验" + GlobalData.GetInstance.RoleInfo.exp, "EXP Exchange, You have " + GlobalData.GetInstance.RoleInfo.exp + " EXP");
                };
                backShop4.onclick = () =>
                {
                    CalendarLayer.OnTrace(689);
                };
            }
            var menu3 = CreateMenu("神秘商人", "Mysterious Merchant", moreShop);
            menu3.onclick = () =>
            {
                GlobalBehaviour.GetInstance.PlayTts("每日北京时间2点40分、8点40分、14点40分、20点40分，神秘商人将会随机出现在临安城，持续1小时，找到神秘商人可购买打折商品，库存有限，先到先得。", "The mysterious merchant will randomly appear in Lin'an City at 2:40, 8:40, 14:40, and 20:40 Beijing time every day, lasting for 1 hour. If you find the mysterious merchant, you can purchase discounted products. Inventory is limited, first come, first served.");
            };
            CreateMenuButton("充值仙石", "Recharge diamonds", null, () => { GlobalBehaviour.GetInstance.LoadUI<RechargeLayer>(); });
        }
        
        if (mShop.Count == 1)
        {
            // Uses the first top-level entry of baseMenu as the single shop.
            var menuCate = baseMenu.menuList[0];

            menuCate.onclick();

            baseMenu = menuCate;
        }
        else
        {
            FocusCurMenu();
        }


        if (toolMenu == null)
        {
            // Built detached and hidden. Item clicks in the normal state reach it through
            // JumpMenu.
            toolMenu = new Menu();

            CreateMenu("查看详情","View infomation", toolMenu);
            CreateMenu("购买物品", "Buy goods", toolMenu);
            CreateMenu("购买全部物品", "Buy all goods", toolMenu);
            CreateMenu("赠送好友", "Buy for friend", toolMenu);

            toolMenu.menuList[2].onclick = () =>
            {
                OnBuyClick(0, true);
            };
            // Gifting is handled entirely by GlobalData.BuyForFriend.
            toolMenu.menuList[3].onclick = GlobalData.GetInstance.BuyForFriend;

            foreach(var menu in toolMenu.menuList)
            {
                // Back from any tool entry returns focus to where the player was. If the current
                // category has children, focus goes to its current child; otherwise it goes to the
                // category itself.
                menu.onback = () =>
                {
                    var two = mShop[mCurType].menuList[mShop[mCurType].curIndex];
                    if (two.menuList.Count > 0)
                    {
                        JumpMenu(two.menuList[two.curIndex], true, false);
                    }
                    else
                    {
                        JumpMenu(two, true, false);
                    }
                };
            }

            HideMenu(toolMenu);
        }
    }

    /// <summary>
    /// Returns the Chinese focus text for a shop id. Currency shops include the live balance. The
    /// discount and full-cut shops append the remaining time only while their activity timer is
    /// still in the future. Ids not handled here give null.
    /// </summary>
    private string GetShopName(uint shopId)
    {
        switch ((ItemClientCmd.eShopType)shopId)
        {
            case ItemClientCmd.eShopType.eShopType_xianshi: return "仙石商店，你拥有仙石" + GlobalData.GetInstance.XianShi;
            case ItemClientCmd.eShopType.eShopType_lingshi: return "灵石商店，你拥有灵石" + GlobalData.GetInstance.LingShi;
            case ItemClientCmd.eShopType.eShopType_tongbao: return "通宝商店，你拥有通宝" + GlobalData.GetInstance.TongBao;
            
            case ItemClientCmd.eShopType.eShopType_discount:
                string discount = "限时折扣商店";
                // Activity end time minus the current timestamp, as an int. Zero or negative means
                // the activity has ended, so no suffix is added.
                int discountLeft = (int)(GlobalData.GetInstance.spActivityDict[(byte)ItemClientCmd.eActivetyId.act_discount].timer - CGameTime.Instance.GetTimestamp());
                if(discountLeft > 0)
                {
                    discount +="，剩余" + CGameTime.Instance.GetTimeRemain((uint)discountLeft);
                }
                return discount;
            case ItemClientCmd.eShopType.eShopType_auction: return "拍卖行，每日16时到22时进行拍卖";
            case ItemClientCmd.eShopType.eShopType_MysteriousBusinessman: return "神秘商人";
            case ItemClientCmd.eShopType.eShopType_ManJian:
                string sManJian = "限时满减商店";
                int iManJianLeft = (int)(GlobalData.GetInstance.spActivityDict[(byte)ItemClientCmd.eActivetyId.act_love_full_cut].timer - CGameTime.Instance.GetTimestamp());
                if (iManJianLeft > 0)
                {
                    sManJian += "，剩余" + CGameTime.Instance.GetTimeRemain((uint)iManJianLeft);
                }
                return sManJian;
            case ItemClientCmd.eShopType.eShopType_shenShi: return "神识商店";
            default: return null;
        }
    }
    /// <summary>
    /// English counterpart of GetShopName with the same branches and time checks.
    /// </summary>
    private string GetShopEnName(uint shopId)
    {
        switch ((ItemClientCmd.eShopType)shopId)
        {
            case ItemClientCmd.eShopType.eShopType_xianshi: return "Diamond Shop, You have " + GlobalData.GetInstance.XianShi + " Diamond";
            case ItemClientCmd.eShopType.eShopType_lingshi: return "Ingot Shop, You have " + GlobalData.GetInstance.LingShi + " Ingot";
            case ItemClientCmd.eShopType.eShopType_tongbao: return "Currency Shop, You have " + GlobalData.GetInstance.TongBao + " Currency";
            case ItemClientCmd.eShopType.eShopType_discount:
                string discount = "Discount Shop";
                int discountLeft = (int)(GlobalData.GetInstance.spActivityDict[(byte)ItemClientCmd.eActivetyId.act_discount].timer - CGameTime.Instance.GetTimestamp());
                if (discountLeft > 0)
                {
                    discount += ", remain " + CGameTime.Instance.GetTimeRemain((uint)discountLeft);
                }
                return discount;
            case ItemClientCmd.eShopType.eShopType_auction: return "Auction Shop, Auction from 16:00 to 22:00 every day";
            case ItemClientCmd.eShopType.eShopType_MysteriousBusinessman: return "Mysterious Businessman";
            case ItemClientCmd.eShopType.eShopType_ManJian:
                string discountManJian = "Reach cheap Shop";
                int discountLeftManJian = (int)(GlobalData.GetInstance.spActivityDict[(byte)ItemClientCmd.eActivetyId.act_love_full_cut].timer - CGameTime.Instance.GetTimestamp());
                if (discountLeftManJian > 0)
                {
                    discountManJian += ", remain " + CGameTime.Instance.GetTimeRemain((uint)discountLeftManJian);
                }
                return discountManJian;
            case ItemClientCmd.eShopType.eShopType_shenShi: return "Meditation Shop";
            default: return null;
        }
    }

    /// <summary>
    /// Minimum bid step uses integer division: one twentieth of the base price for xianBi, one
    /// fifth for every other currency. A base of 1000 gives 50 or 200, and a base under 5 gives a
    /// step of 0 for non-xianBi currencies.
    /// </summary>
    uint minBidAddMoney(int moneyType, int baseMoney)
    {
        if (DefineClientCmd.eMoneyType.eMoneyType_xianBi != (DefineClientCmd.eMoneyType)moneyType)
        {
            return (uint)(baseMoney / 5);
        }
        return (uint)(baseMoney / 20);
    }
    /// <summary>
    /// Acts only while shop type 45 is current; otherwise it destroys the layer. It expects the
    /// save to hold exactly one shop and rebuilds that shop's menu from scratch. An empty item list
    /// is announced and leaves the existing menu untouched.
    /// </summary>
    public void UpdateAuction(dreamland.AuctionShopSave save)
    {
        if (45 != mCurType)
        {
            DestroySelf();
            return;
        }
        Debug.Assert(1 == save.shop.Count);
        var shop = save.shop[0];
        if (shop.item.Count == 0)
        {
            GlobalBehaviour.GetInstance.PlayTts("暂无竞拍物品", "No auction items");
            return;
        }
        var menuShop = mShop[mCurType];
        DelAllMenu(menuShop);
        for (int i = 0; i < shop.item.Count;++i )
        {
            var item = shop.item[i];
            var objId = item.id;
            // Only the low 16 bits of the id select the object table entry; the full id is what
            // the bid commands send.
            var uId = (uint)(item.id & 0xFFFF);
            var obj = CTableManagerSys.GetObjectBase(uId);
            var moneyType = CUtility.GetStrMoney((byte)item.money_type);
            // An item is on sale today when the "today" flag bit of week_day is set. Otherwise
            // week_day shifted right by 4 is passed to GetWeekStr to name the opening day.
            bool isBidding = (item.week_day & (int)dreamland.eWeekDay.eWeekDay_today) == (int)dreamland.eWeekDay.eWeekDay_today;
            string cn = null;
            string en = null;
            if (isBidding)
            {
                cn = string.Format("{0}，{1}个，当前价格{2}{3}", obj.strName, item.num, item.user_money, moneyType);

                en = string.Format("{0}, {1}, Current price {2} {3}", obj.strName, item.num, item.user_money, moneyType);
                if (item.user > 0 && item.user == (long)GlobalData.GetInstance.RoleInfo.dwUserID)
                {
                    cn += "，竞拍玩家" + RoleController.GetInstance.name;
                    en += ",Auction player is " + RoleController.GetInstance.name;
                }
                cn += "，正在拍卖";
                en += ", in sale";
            }
            else
            {
                var weekStr = CGameTime.Instance.GetWeekStr(item.week_day>>4);
                cn = string.Format("{4}开放，{0}，{1}个，{2}{3}", obj.strName, item.num, item.user_money, moneyType, weekStr);
                en = string.Format("{0}, {1}个, {2} {3}, open time: on {4}", obj.strName, item.num, item.user_money, moneyType, weekStr);
            }
            var menu = isBidding ? InsertMenu(cn, en, menuShop) : CreateMenu(cn, en, menuShop);
            var menuDetail = CreateMenu("查看详情", "View infomation", menu);
            menuDetail.onclick = () =>
            {
                GlobalBehaviour.GetInstance.LoadUI<ObjectDetailLayer>().SetItem(obj);
            };

            // Items not on sale today get only the details entry.
            if (!isBidding)
                continue;
            var menuBid = CreateMenu("竞拍", "Bid", menu);
            menuBid.onclick = () =>
            {
                // Bidding is refused when the player already holds the top bid.
                if(item.user == (long)GlobalData.GetInstance.RoleInfo.dwUserID)
                {
                    GlobalBehaviour.GetInstance.PlayTts("你已经是目前的竞拍者了","You are already the current bidder");
                    return;
                }
                // When SetCancelSafe returns true, the bid is abandoned.
                if (GlobalData.GetInstance.SetCancelSafe())
                {
                    return;
                }

                var selectUi = UIBase.CreateMakeSelect("请选择竞拍价格", "Please select bid price");
                selectUi.IsAutoSpeak = false;
                uint minMoreCount = minBidAddMoney(item.money_type, item.base_money);
                byte moreCount = 0;
                // Offers five prices: the current price plus 1 to 5 steps. With a current price of
                // 1000 and a step of 50, the options are 1050, 1100, 1150, 1200 and 1250.
                while (moreCount < 5)
                {
                    ++moreCount;
                    long maxMoney = (long)((long)item.user_money + minMoreCount * moreCount);
                    selectUi.AddOption(string.Format("{0}{1}，点击确认", maxMoney, moneyType), string.Format("{0} {1}, click to continue", maxMoney, moneyType), () =>
                    {
                        UIBase.CreateMakeSure(string.Format("你确定要花费{0}{1}竞拍{2}个{3}吗", maxMoney, moneyType, item.num, obj.strName),
                            string.Format("Are you sure to cost {0} {1} to bid for {2} {3}",maxMoney, moneyType, item.num, obj.strName),
                            () =>
                        {
                            // The bid is passed as the quantity with a unit price of 1.
                            // SendBuyCmd's funds check therefore compares the balance against the
                            // bid itself, and the bid travels in dwNum.
                            SendBuyCmd((byte)mCurType, (uint)maxMoney, 1, (byte)item.money_type, (uint)item.id);
                            JumpMenu(menu, false);
                        });
                    });
                }
            };

            // The stored auto-bid ceiling is shown only when the player is the current top bidder;
            // otherwise it is 0. That 0 also selects the "start bidding" texts and turns on the
            // minimum-price check below.
            int myHiHighPrice = 0;
            if (item.user == (long)GlobalData.GetInstance.RoleInfo.dwUserID)
            {
                myHiHighPrice = item.high_price;
            }
            var menuHigh = CreateMenu(string.Format("自动竞拍，我的设置：{0}{1}", myHiHighPrice, moneyType), string.Format("Automatic auction, my setting price:{0} {1}", myHiHighPrice, moneyType), menu);
            var inputTip = CreateMenuInputField("价格","price ", menuHigh, 9, InputField.ContentType.IntegerNumber, "", true);
            Menu menuHighB = null;
            string caddTip;
            string eaddTip;
            if (myHiHighPrice > 0)
            {
                menuHighB = CreateMenu("继续加价", "Continue to increase price", menuHigh);
                caddTip = string.Format("你确定继续加价吗");
                eaddTip = string.Format("Are you sure you want to continue to increase the price");
            }
            else
            {
                menuHighB = CreateMenu("开始竞价", "Start bidding", menuHigh);
                caddTip = string.Format("你确定要为{0}个{1}设置自动竞拍吗，设置后将直接参与竞拍活动", item.num, obj.strName);
                eaddTip = string.Format("Are you sure to set up Automatic auction for {0} {1}? After setting, you will participate in auction activities directly", item.num, obj.strName);
            }
            menuHighB.onclick = () =>
            {
                if (GlobalData.GetInstance.SetCancelSafe())
                {
                    return;
                }
                uint price = 0;
                // Unparsable input leaves price at 0.
                uint.TryParse(inputTip.text, out price);
                // Both this balance check and the minimum check run before the confirmation
                // dialog, so a refused price never reaches the server.
                if (price > GetMoneyByType((uint)item.money_type))
                {
                    string cn_err = CUtility.GetStrMoney((byte)item.money_type) + CUtility.GetCommon(26432);
                    GlobalBehaviour.GetInstance.PlayTts(cn_err, cn_err);
                    return;
                }
                // Minimum is the current price plus one step. For example, 1000 + 50 requires at
                // least 1050. It applies only when setting the first auto-bid, not when raising an
                // existing one.
                uint minPrice = (uint)item.user_money + minBidAddMoney(item.money_type, item.base_money);
                if (myHiHighPrice == 0 && price < minPrice)
                {
                    GlobalBehaviour.GetInstance.PlayTts("竞价价格必须高于" + minPrice,"Bidding price must be higher than "+minPrice);
                    return;
                }
                UIBase.CreateMakeSure(caddTip, eaddTip, () =>
                {
                    NetClient.ClientSendCommand(new ItemClientCmd.stAuctionHighPrice { shop = (byte)mCurType, dwObj = (uint)item.id, moneyType = (byte)item.money_type, price = price });
                });
            };
        }
        // Focus goes to the first auction entry when any were built.
        if(!menuShop.IsEmpty)
            JumpMenu(menuShop.menuList[0]);
    }

    /// <summary>
    /// With no cached goods, this only sends the open-shop request. Otherwise it records the
    /// focused category and child, rebuilds through the current state, and restores focus clamped
    /// to the new sizes. For example, category index 3 after a rebuild that yields 2 categories
    /// becomes index 1.
    /// </summary>
    public void UpdateCurShop()
    {
        GlobalData.ShopInfo baseGoods = GlobalData.GetInstance.GetGoodsInfo(mCurType);
        // 说明是第一次打开商店,先请求的物品刷新才去请求物品列表
        // 这么做的目的因为项目物品很多，每次打开商店都把数据从服务器去出来非常浪费时间
        if (baseGoods == null || baseGoods.itemDic.Count == 0)
        {
            SendOpenShopCmd(mCurType);
        }
        else
        {
            var menuShop = mShop[mCurType];
            var pos1 = menuShop.curIndex;
            var pos2 = -1;
            Menu tmpB = null;
            if (menuShop.menuList.Count > 0)
            {
                tmpB = menuShop.menuList[pos1];
                // The child position is kept only when the focused category had children. An item
                // entry with an empty menuList leaves it at -1.
                if (tmpB.menuList != null && tmpB.menuList.Count > 0)
                    pos2 = tmpB.curIndex;
            }
            DelAllMenu(menuShop);
            getCurStateShop().CreateAllShopItems(this, baseGoods, menuShop);
            if (menuShop.menuList.Count == 0)
                return;
            if (pos1 >= menuShop.menuList.Count) pos1 = menuShop.menuList.Count - 1;
            tmpB = menuShop.menuList[pos1];
            // Focus returns to the inner child only when IsFocusInMenu reports focus in the tool
            // menu; otherwise it lands on the category.
            if (pos2 >= 0 && tmpB.menuList.Count > 0 && IsFocusInMenu(toolMenu))
            {
                if (pos2 >= tmpB.menuList.Count) pos2 = tmpB.menuList.Count - 1;
                JumpMenu(tmpB.menuList[pos2], true, false);
            }
            else
            {
                JumpMenu(tmpB, true, false);
            }
        }
    }
    /// <summary>
    /// Builds the spoken item line. ushort.MaxValue in num, weekNum or monthNum means that limit is
    /// not mentioned. The daily count is spoken only when it differs from the weekly count. For
    /// example, num 3, weekNum 10, money 50 gives "name, price 50 &lt;currency&gt;,Daily surplus
    /// purchase quantity is 3,Weekly purchase quantity is 10".
    /// </summary>
    private void goodsInfo(ItemClientCmd.stShopItem info, string nameObj, ref string cn, ref string en)
    {
        string info_cn = null;
        string info_en = null;
        if (info.num != ushort.MaxValue)
        {
            if (info.num == 0)
            {
                info_cn = "，今日不可购买";
                info_en = ", Not available today";
            }
            else if (info.num != info.weekNum)
            {
                info_cn = "，今日可购买" + info.num + "个";
                info_en = ",Daily surplus purchase quantity is " + info.num;
            }
        }
        // Shop type 40 also speaks the remaining stock.
        if (40 == mCurType)
        {
            info_cn += "，库存 " + info.stock;
            info_en += ", Stock : "+info.stock;
        }
        if (info.weekNum != ushort.MaxValue)
        {
            if (info.weekNum == 0)
            {
                info_cn += "，本周不可购买";
                info_en += ",Not available this week";
            }
            else
            {
                info_cn += "，本周可购买" + info.weekNum + "个";
                info_en += ",Weekly purchase quantity is " + info.weekNum;
            }
        }
        if (info.monthNum != ushort.MaxValue)
        {
            if (info.monthNum == 0)
            {
                info_cn += "，本月不可购买";
                info_en += "Not available this month";
            }
            else
            {
                info_cn += "，本月可购买" + info.monthNum + "个";
                info_en += ",monthly purchase quantity is " + info.monthNum;
            }
        }

        // The cart state appends the in-cart quantity here; the normal state adds nothing.
        getCurStateShop().AddShoppingCartCount(ref info_cn, ref info_en, info);
        

        string moneyType = CUtility.GetStrMoney(info.moneyType);
        cn = string.Format("{0}, 价格{1}{2} {3}", nameObj, info.money, moneyType, info_cn);
        en = string.Format("{0}, price {1} {2}{3}", nameObj, info.money, moneyType, info_en);
    }

	/// <summary>
	/// Date gate on a fixed list of item ids. Before a cutoff date, ids 869 and 870 pass only after
	/// an earlier date, and 6851, 6852, 7649–7654 and 7679–7683 pass only before it. From the
	/// cutoff onward, and for every other id, it returns true.
	/// </summary>
	private bool CheckItemInTime(ushort itemId)
    {
        var date = CGameTime.Instance.GetServerDateTime();
        var redueceBeginTime = new DateTime(2026, 3, 20);
        if (date < redueceBeginTime)
        {
            var redueceA = new DateTime(2026, 3, 3);
            if (itemId == 869 || itemId == 870)
            {
                return date > redueceA;
            }
            if (itemId == 6851 || itemId == 6852 || (itemId >= 7649 && itemId <= 7654) || (itemId >= 7679 && itemId <= 7683))
            {
                return date < redueceA;
            }
        }

        return true;
    }

    /// <summary>
    /// Skips items that fail the date gate and items with no object table entry, logging the
    /// missing id. Each item gets an empty child list before the state's AddItemClick, which either
    /// fills it (cart state) or leaves it empty (normal state).
    /// </summary>
    private void UpdateItemList(List<ItemClientCmd.stShopItem> itemInfo, Menu par)
    {
        for (int i = 0; i < itemInfo.Count; ++i)
        {
            ItemClientCmd.stShopItem info = itemInfo[i];
			if (!CheckItemInTime(info.id))
				continue;
			ObjectBase obj = CTableManagerSys.GetObjectBase(info.id);
            if (null == obj)
            {
                Debug.Log(info.id);
                continue;
            }
            var menuItem = CreateMenu(null, null, par);
            menuItem.onfocus = () =>
            {
                string cn = "";
                string en = "";
                goodsInfo(info, obj.strName, ref cn, ref en);
                GlobalBehaviour.GetInstance.PlayTts(cn, en);
            };
            menuItem.menuList = new List<Menu>();

            getCurStateShop().AddItemClick(this, menuItem, info, obj);
        }
    }

    /// <summary>
    /// Except in shop 41, SetCancelSafe returning true stops the purchase. Next come the union tech
    /// level check and the sold-out checks. The recipient is then stored for SendBuyCmd, and the
    /// quantity is taken either from the limits or from player input.
    /// </summary>
    public void OnBuyClick(uint touser, bool buyall=false)
    {
        if (41 != mCurType && GlobalData.GetInstance.SetCancelSafe())
        {
            return;
        }
        // techType values 1 to 4 read the matching union level. Any other positive value leaves
        // the level at 0, so any positive techLevel blocks it. For example, techType 2 with level
        // 3 and techLevel 5 is refused.
        if (mSelectItem.techType > 0)
        {
            byte curTechLevel = 0;
            if (mSelectItem.techType == 1)
                curTechLevel = GlobalData.GetInstance.myUnion.qingLongLevel;
            else if (mSelectItem.techType == 2)
                curTechLevel = GlobalData.GetInstance.myUnion.baiHuLevel;
            else if (mSelectItem.techType == 3)
                curTechLevel = GlobalData.GetInstance.myUnion.zhuQueLevel;
            else if (mSelectItem.techType == 4)
                curTechLevel = GlobalData.GetInstance.myUnion.xuanWuLevel;
            if (mSelectItem.techLevel > curTechLevel)
            {
                GlobalBehaviour.GetInstance.PlayTts("商店等级不足", "Insufficient shop level");
                return;
            }
        }

        if (mSelectItem.num == 0)
        {
            GlobalBehaviour.GetInstance.PlayTts("今日购买该道具数量已达上限", "The number of items purchased today has reached the limit");
            return;
        }

        if (mSelectItem.weekNum == 0)
        {
            GlobalBehaviour.GetInstance.PlayTts("本周购买该道具数量已达上限", "The number of items purchased this week has reached the limit");
            return;
        }

        this.touser = touser;
        if (buyall)
        {
            // Buys the smaller limit. num 5 with weekNum 12 gives "5"; num 65535 with weekNum 12
            // gives "12".
            OnBuyClick(System.Math.Min(mSelectItem.num, mSelectItem.weekNum).ToString());
            return;
        }

        string[] msg = { "请输入购买数量", "取消购买", "Please enter the number of purchases", "Cancel the purchase" };
        GlobalBehaviour.GetInstance.ShowInput(msg, OnBuyClick);
    }

    /// <summary>
    /// Checks in order: sold out (num 0), quantity outside 1 to 9999, above the daily limit, above
    /// the weekly limit. Each failure is spoken and returns false. An uncapped limit of 65535
    /// passes any quantity allowed by the range check. Also used by the cart with the combined
    /// total.
    /// </summary>
    public static bool checkCount(ItemClientCmd.stShopItem shopItem, uint buyNum)
    {
        if (shopItem.num <= 0)
        {
            GlobalBehaviour.GetInstance.PlayTts("该商品已卖完","The goods have been sold out.");
            return false;
        }

        if (buyNum > 9999 || buyNum < 1)
        {
            GlobalBehaviour.GetInstance.PlayTts("购买数量必须在1-9999之间", "Buying quantity must be between 1 and 9999");
            return false;
        }

		if (buyNum > shopItem.num)
		{
			GlobalBehaviour.GetInstance.PlayTts("购买数量大于今日可购买数量", "The number is greater than the purchase amount can purchase today");
			return false;
		}

		if ( buyNum > shopItem.weekNum)
		{
			GlobalBehaviour.GetInstance.PlayTts("购买数量大于本周可购买数量", "The number is greater than the purchase amount can purchase this week");
			return false;
		}
        return true;
    }

    /// <summary>
    /// Parses the typed quantity, runs checkCount, and then asks for confirmation. The dialog shows
    /// money × quantity and the current balance, with the gift wording when touser is set. No
    /// dialog appears when the item has no object table entry.
    /// </summary>
    private void OnBuyClick(string text)
    {
        uint buyNum = 0;
        if (!uint.TryParse(text, out buyNum))
        {
            GlobalBehaviour.GetInstance.PlayTts("请输入正确的数量信息", "Please enter the correct quantity information.");
            return;
        }

        if (!checkCount(this.mSelectItem, buyNum))
            return;

        var buyGoods = CTableManagerSys.GetObjectBase(mSelectItem.id);
        if (buyGoods != null)
        {
            var menu=UIBase.CreateMakeSelect(string.Format("购买{0}个{1}{2}需要花费{3}{4}，你拥有{5}{4}，是否继续？", buyNum, buyGoods.strName, touser==0?"":"给好友", mSelectItem.money* buyNum, CUtility.GetStrMoney(mSelectItem.moneyType), GetMoneyByType(mSelectItem.moneyType)),
                string.Format("Buying {2} {3}{4} requires {0} {1}. You have {5} {1}. Are you sure to continue?", mSelectItem.money* buyNum, CUtility.GetStrMoney(mSelectItem.moneyType), buyNum, buyGoods.strName, touser==0?"":" for your friend", GetMoneyByType(mSelectItem.moneyType)));
            menu.IsAutoSpeak = false;
            menu.AddOption("确定","Yes, Go ahead", () => {
                // Passes the unit price; SendBuyCmd multiplies it by the quantity for its funds
                // check.
                SendBuyCmd((byte)mCurType, buyNum, mSelectItem.money, mSelectItem.moneyType, mSelectItem.id);
            });
        }
    }
    
    protected void SendOpenShopCmd(ushort shoptype)
    {
        // Requests the shop's goods with num 0.
        var date = new ItemClientCmd.stShopNpcTradeClientCmd { shop = shoptype, num = 0 };
        NetClient.ClientSendCommand(date);
    }
    /// <summary>
    /// The mCurType parameter shadows the field, so the shop sent is whatever the caller passes.
    /// Funds are checked as unit price × quantity. Items 7905 and 7906 are limited to one per
    /// purchase. When buying for oneself, the purchase is refused if the bag already holds one of
    /// them whose maxhp timestamp is still in the future.
    /// </summary>
    protected void SendBuyCmd(byte mCurType, uint buyNum, uint money, byte moneyType, uint id)
    {

        if (GetMoneyByType(moneyType) < money * buyNum)
        {
            string str = CUtility.GetStrMoney(moneyType) + CUtility.GetCommon(26432);
            GlobalBehaviour.GetInstance.PlayTts(str,str);
            return;
        }
        if (7905 == id || 7906 == id)
        {
            if (1 < buyNum)
            {
                GlobalBehaviour.GetInstance.PlayTts("此道具每次最多只能买1个", "This prop can only be purchased up to 1 at a time");
                return;
            }
            if (0 == touser)
            {
                foreach (var prop in GlobalData.GetInstance.propertyInfoDic)
                {
                    if (7905 == prop.Value.dwObjectID || 7906 == prop.Value.dwObjectID)
                    {
                        if (prop.Value.maxhp > CGameTime.Instance.GetTimestamp())
                        {
                            GlobalBehaviour.GetInstance.PlayTts("你的背包已经有生效中的时光轮了，无需再次购买", "Your bag already has a time wheel in effect, no need to purchase it again");
                            return;
                        }
                    }
                }
            }
        }
        // The date gate is checked again at send time, so an entry built earlier cannot buy an
        // item that has since been gated out.
        if (!CheckItemInTime((ushort)id))
        {
            GlobalBehaviour.GetInstance.PlayTts("商品已下架", "The prop has been removed from the shop");
            return;
        }

        var date = new ItemClientCmd.stBuyObjectNpcTradeUserCmd { dwObjectID = id, dwNum = buyNum, itemLevel = moneyType, shop = mCurType, toUser = touser };

            NetClient.ClientSendCommand(date);
        // Cleared after sending so a later purchase defaults to the player unless OnBuyClick sets
        // a recipient again.
        touser = 0;
    }
    /// <summary>
    /// Returns the player's balance in the given currency. Union contribution counts only while
    /// HaveMyUnion is true. Equipment and pet pieces are counted as item numbers 687 and 688 in the
    /// bag. Unhandled types give 0, which fails any funds check for a positive price.
    /// </summary>
    ulong GetMoneyByType(uint type)
    {
        GlobalData data = GlobalData.GetInstance;
        switch ((DefineClientCmd.eMoneyType)type)
        {
            case DefineClientCmd.eMoneyType.eMoneyType_xianBi:
                return data.XianBi;
            case DefineClientCmd.eMoneyType.eMoneyType_tongBao:
                return data.TongBao;
            case DefineClientCmd.eMoneyType.eMoneyType_xianShi:
                return data.XianShi;
            case DefineClientCmd.eMoneyType.eMoneyType_lingShi:
                return data.LingShi;
            case DefineClientCmd.eMoneyType.eMoneyType_userUnion:
                if (data.HaveMyUnion(null, null))
                    return data.GangContri;
                return 0;
            case DefineClientCmd.eMoneyType.eMoneyType_daoGuo:
                return data.DaoGuo;
            case DefineClientCmd.eMoneyType.eMoneyType_xiaYi:
                return data.XiaYi;
            case DefineClientCmd.eMoneyType.eMoneyType_equippice:
                return data.GetItemNum(687);
            case DefineClientCmd.eMoneyType.eMoneyType_petpice:
                return data.GetItemNum(688);
            case DefineClientCmd.eMoneyType.eMoneyType_battleHonor:
                return data.BattleHornor;
            case DefineClientCmd.eMoneyType.eMoneyType_huoLi:
                return data.HuoLi;
            case DefineClientCmd.eMoneyType.eMoneyType_platMoney:
                return data.hungJingScore;
                case DefineClientCmd.eMoneyType.eMoneyType_exp:
                return GlobalData.GetInstance.RoleInfo.exp;
        }
        return 0;
    }

    /// <summary>
    /// Empties the cart-state dictionary; the normal state holds no cart.
    /// </summary>
    internal void clearShoppingCart()
    {
        stateShopManJian.clearShoppingCart();
    }
}
