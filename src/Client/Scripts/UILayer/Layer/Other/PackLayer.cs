/*
 * Builds a voiced menu for a home storage cabinet at a given position, listing the stored items
 * and offering put-in, share and put-away actions. SetBuild is the entry point: it checks that the
 * current home belongs to the player, finds the build at the position, creates the pack list,
 * fills it through FreshItem and then adds the action menus. Choosing an item opens an operation
 * popup whose take-out goes through GetProp with the common cell type. The put-in menus route
 * SelectProp choices into GetProp with the home cell type. The addItem field holds the id of a
 * put-in move until the next FreshItem passes it to SelectProp.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class PackLayer : UIBase
{
    private Menu pack;
    /// <summary>
    /// Id of the last item sent into the cabinet through SelectProp, with 0 meaning none is
    /// pending; GetProp sets it, FreshItem uses it and resets it, and SetBuild clears it.
    /// </summary>
    private uint addItem = 0;

    public PackLayer()
    {
        order = 1;
    }

    /// <summary>
    /// 刷新道具列表
    /// </summary>
    public void FreshItem()
    {
        // Clears the existing item entries first so repeated refreshes do not stack duplicate
        // menus under pack.
        DelAllMenu(pack);
        // Sorting by object type id keeps entries of the same kind together; each key is later
        // sent as qwThisID in the swap command.
        var dict = GlobalData.GetInstance.HomePackDict.OrderBy(x => x.Value.dwObjectID).ToDictionary(x => x.Key, x => x.Value);
        if (dict != null)
        {
            foreach (var item in dict)
            {
                // Items whose object id has no table entry are skipped and get no menu.
                var temp = CTableManagerSys.GetObjectBase(item.Value.dwObjectID);
                if (temp != null)
                {
                    Menu itemMenu = null;
                    // Only the listed bag types get a menu; any other type leaves itemMenu null
                    // and the item is not shown.
                    switch ((BagLayer.enumBagType)temp.bBagType)
                    {
                        case BagLayer.enumBagType.eTypeEquip:
                            string strContent = null;
                            string contentEn = null;
                            string strState = GlobalData.GetInstance.GetStateStr(temp.dwRareSign);
                            strContent = temp.strName + "，品质" + strState;
                            contentEn = temp.strName + ", quality " + strState;
                            // Bind code 1 or 3 reads as bound, 4 or 5 as soul bound, and any other
                            // value as unbound.
                            if (item.Value.bind == 1 || item.Value.bind == 3)
                            {
                                strContent += "，已绑定";
                                contentEn += ",bound";
                            }
                            else if (item.Value.bind == 4 || item.Value.bind == 5)
                            {
                                strContent += "，已灵魂绑定";
                                contentEn += ",soul bound";
                            }
                            else
                            {
                                strContent += "，未绑定";
                                contentEn += ",unbound";
                            }
                            // Durability warnings apply only to items that have a maximum
                            // durability: dur 0 is spoken as broken, 1 to 19 as low, and 20 or
                            // more adds nothing.
                            if (item.Value.maxdur > 0)
                            {
                                if (item.Value.dur == 0)
                                {
                                    strContent += "，装备耐久为0，附加属性已失效，请修理";
                                    contentEn += ", the equip has been broken, please repair it";
                                }
                                else if (item.Value.dur < 20)
                                {
                                    strContent += "，装备耐久不足，请及时修理";
                                    contentEn += ",durability of the equip is too lower, please repair it in time";
                                }
                            }
                            strContent += "，" + temp.strDesc + "，点击操作";
                            contentEn += "," + temp.strDesc + " Click to operate.";
                            
                            itemMenu = CreateMenu(strContent, contentEn, pack);
                            break;
                        case BagLayer.enumBagType.eTypeUsable:
                        case BagLayer.enumBagType.eTypeDrug:
                        case BagLayer.enumBagType.eTypeMaterial:
                        case BagLayer.enumBagType.eTypeStone:
                        case BagLayer.enumBagType.eTypeMaterialProduct:
                            // Bind codes 0 and 2 read as unbound and all others as bound; codes 2
                            // and 3 add the fine-quality tag, and the null slot formats as empty.
                            // Example: bind 3 gives bound plus the tag, and bind 2 gives unbound
                            // plus the tag.
                            string content = string.Format("{0}，{1}个，{2}绑定，{3}{4}，点击操作", temp.strName, item.Value.dwNum, item.Value.bind != 0 && item.Value.bind != 2 ? "已" : "未", item.Value.bind == 2 || item.Value.bind == 3 ? "精品，" : null, temp.strDesc);
                            string contentEn1 = string.Format("{0}, {1}, {2}, {3}{4} Click to operate.", temp.strName, item.Value.dwNum, item.Value.bind != 0 && item.Value.bind != 2 ? "bound" : "unbound", item.Value.bind == 2 || item.Value.bind == 3 ? "delicately, " : null, temp.strDesc);
                            
                            itemMenu = CreateMenu(content, contentEn1, pack);
                            break;
                        case BagLayer.enumBagType.eTypeZhanling:
                            // War spirits use the same bound rule but never carry the quality tag.
                            string content2 = string.Format("{0}，{1}个，{2}绑定，{3}，点击操作", temp.strName, item.Value.dwNum, item.Value.bind != 0 && item.Value.bind != 2 ? "已" : "未", temp.strDesc);
                            string contentEn2 = string.Format("{0}, {1}, {2}, {3} Click to operate.", temp.strName, item.Value.dwNum, item.Value.bind != 0 && item.Value.bind != 2 ? "bound" : "unbound", temp.strDesc);
                            itemMenu = CreateMenu(content2, contentEn2, pack);
                            break;
                    }
                    if (itemMenu != null)
                    {
                        itemMenu.menuList = new List<Menu>();
                        // The handler captures this iteration's item and table entry, so each
                        // entry opens the popup for its own item.
                        itemMenu.onclick = () =>
                        {
                            OnOperate(item.Key, ItemClientCmd.OBJECTCELLTYPE.OBJECTCELLTYPE_COMMON, item.Value, temp.strName);
                        };
                    }
                }
            }
        }
        // If focus was inside the list and the refresh left it empty, focus moves back onto pack
        // itself.
        if(IsFocusInMenu(pack) && pack.IsEmpty)
        {
            JumpMenu(pack);
        }
        // A pending put-in id goes to an open SelectProp layer once and is then cleared, so the
        // next refresh does not repeat it.
        if(addItem > 0)
        {
            SelectProp select = GlobalBehaviour.GetInstance.GetUILayer<SelectProp>();
            if (select != null)
            {
                select.FreshMenu(addItem);
            }
            addItem = 0;
        }
    }

    /// <summary>
    /// Opens a three-button popup for one cabinet item. Take out passes the stack count to GetProp
    /// with the common cell type, view shows the details and leaves the popup open, and share
    /// copies a chat link made from the bracketed name and the id.
    /// </summary>
    private void OnOperate(uint id, ItemClientCmd.OBJECTCELLTYPE type, ItemClientCmd.stClientObject obj, string objName)
    {
        UIBase ui = GlobalBehaviour.GetInstance.LoadUI<UIBase>();
        ui.order = 1;
        ui.CreateMenuButton("取出", "Take out", null, () =>
        {
            GetProp(id, type, obj.dwNum);
            ui.DestroySelf();
        });
        ui.CreateMenuButton("查看详情", "View infomation", null, () =>
        {
            GlobalBehaviour.GetInstance.LoadUI<ObjectDetailLayer>().SetItem(obj);
        });
        ui.CreateMenuButton("分享", "Share", null, () =>
        {
            PlatformAdaptManage.GetInstance.CopyLinkDataToClipboard("[" + objName + "]", ChatClientCmd.eChatLinkType.OBJECT, id, true);
            ui.DestroySelf();
        });
        ui.FocusCurMenu();
    }

    /// <summary>
    /// Sends a swap command that moves item id to the given cell type, with x, y and table id all
    /// 0. A single item moves at once, while a stack first asks for a quantity. A move into the
    /// home cell records addItem so that the next FreshItem can refresh SelectProp.
    /// </summary>
    private void GetProp(uint id, ItemClientCmd.OBJECTCELLTYPE type, uint maxnum)
    {
        if (maxnum == 1)
        {
            ItemClientCmd.stSwapObjectPropertyClientCmd cmd = new ItemClientCmd.stSwapObjectPropertyClientCmd();
            cmd.qwThisID = id;
            cmd.dst = new ItemClientCmd.stObjectLocation();
            cmd.dst.x = 0;
            cmd.dst.dwTableID = 0;
            cmd.dst.y = 0;
            cmd.dst.dwLocation = (uint)type;
            cmd.num = 1;
            NetClient.ClientSendCommand(cmd);
            if(type == ItemClientCmd.OBJECTCELLTYPE.OBJECTCELLTYPE_HOME)
            {
                addItem = id;
            }
        }
        else
        {
            // The cap matches the input field's four-character limit, so a stack of 15000 offers
            // 9999.
            if(maxnum>9999)
            {
                maxnum = 9999;
            }
            UIBase ui = GlobalBehaviour.GetInstance.LoadUI<UIBase>();
            ui.order = 1;
            MenuInputField input = ui.CreateMenuInputField("存取数量", "Quantity", null, 4, InputField.ContentType.IntegerNumber, maxnum.ToString());
            ui.CreateMenuButton("确定", "Sure", null, () =>
            {
                ushort v;
                // A failed parse, such as empty text, leaves v at 0, and the next check raises it
                // to 1; a typed 5000 against a maxnum of 300 becomes 300.
                ushort.TryParse(input.text, out v);
                if(v<1)
                {
                    v = 1;
                }
                if (v > maxnum)
                {
                    v = (ushort)maxnum;
                }

                ItemClientCmd.stSwapObjectPropertyClientCmd cmd = new ItemClientCmd.stSwapObjectPropertyClientCmd();
                cmd.qwThisID = id;
                cmd.dst = new ItemClientCmd.stObjectLocation();
                cmd.dst.x = 0;
                cmd.dst.dwTableID = 0;
                cmd.dst.y = 0;
                cmd.dst.dwLocation = (uint)type;
                cmd.num = v;
                NetClient.ClientSendCommand(cmd);
                ui.DestroySelf();
                if (type == ItemClientCmd.OBJECTCELLTYPE.OBJECTCELLTYPE_HOME)
                {
                    addItem = id;
                }
            });
            ui.FocusCurMenu();
        }
    }


    public void SetBuild(Vector3 pos)
    {
        addItem = 0;
        RelationClientCmd.stHomeInfoClinetCmd info = GlobalData.GetInstance.curHomeInfo;
        // Only the owner of the current home gets the menu; otherwise the layer destroys itself
        // before building anything.
        if (info == null || info.homeUser != GlobalData.GetInstance.RoleInfo.dwUserID)
        {
            DestroySelf(true);
            return;
        }

        RelationClientCmd.stHomeBuildClinetCmd builder;
        RelationClientCmd.stHomeBuild build = null;
        List<RelationClientCmd.stHomeBuild> lstBuild = info.homeBuild;
        for (int i = 0; i < lstBuild.Count; i++)
        {
            RelationClientCmd.stHomeBuild temp = lstBuild[i];
            // Positions are compared after truncation to uint, so a pos.x of 3.7 matches a build
            // stored at x 3, and y is not checked.
            if (temp.x == (uint)pos.x && temp.z == (uint)pos.z)
            {
                build = temp;
                break;
            }
        }

        if (build == null)
        {
            DestroySelf(true);
            return;
        }

        // pack has no text of its own; its focus handler speaks the item count against a fixed
        // capacity of 20.
        pack = CreateMenu(null, null, null);
        pack.menuList = new List<Menu>();
        pack.onfocus = () =>
        {
            int count = 0;
            if (GlobalData.GetInstance.HomePackDict != null)
            {
                count = GlobalData.GetInstance.HomePackDict.Count;
            }
            GlobalBehaviour.GetInstance.PlayTts(string.Format("道具列表，数量{0}，最大容量{1}", count, 20), string.Format("View props, Count {0}, Maximum capacity {1}", count, 20));
        };
        FreshItem();

        // Each array index equals the bBagType value the filter compares against, while creation
        // order sets the menu order, so production materials is listed fourth yet filters type 6.
        int index = 0;
        int count2 = 7;
        var array = new Menu[count2];
        array[0] = CreateMenu("放入装备", "Put in equipments");
        array[1] = CreateMenu("放入可使用道具", "Put in usable props");
        array[2] = CreateMenu("放入药品", "Put in drugs");
        array[6] = CreateMenu("放入生产材料", "Put in production materials");
        array[3] = CreateMenu("放入其他材料", "Put in other materials");
        array[4] = CreateMenu("放入魂石", "Put in soul stones");
        array[5] = CreateMenu("放入战灵", "Put in war spirits");
        for (; index < count2; index++)
        {
            // index is declared outside the loop, so each lambda takes a copy; capturing index
            // directly would leave every menu filtering type 7.
            var index2 = index;
            array[index2].onclick = () =>
            {
                SelectProp select = GlobalBehaviour.GetInstance.LoadUI<SelectProp>();
                select.order = 1;
                select.IsAutoSpeak = false;
                select.SetFilterAction((x) =>
                {
                    // Only items whose table bag type equals this menu's index are offered, and
                    // the chosen one goes to GetProp with the home cell type.
                    return CTableManagerSys.GetObjectBase(x.dwObjectID).bBagType == index2;
                }, (obj) =>
                {
                    GetProp(obj.qwThisID, ItemClientCmd.OBJECTCELLTYPE.OBJECTCELLTYPE_HOME, obj.dwNum);
                });
            };
        }
        
        CreateMenu("分享储物柜道具信息", "Share items in Cabinet").onclick = () =>
        {
            PlatformAdaptManage.GetInstance.CopyLinkDataToClipboard(GlobalBehaviour.GetInstance.UseEnglish ? "[Cabinet]" : "[储物柜道具]", ChatClientCmd.eChatLinkType.HOME_BAG, 0, true);
        };

        CreateMenu("收起", "Put it back in backpack").onclick = () =>
        {
            // Putting the cabinet away is refused while any item remains in the list.
            if(!pack.IsEmpty)
            {
                GlobalBehaviour.GetInstance.PlayTts("请先取出道具", "Please take out the props first");
                return;
            }
            builder = new RelationClientCmd.stHomeBuildClinetCmd();
            // Sends op 3 with the home owner and the build found at pos.
            builder.op = 3;
            builder.userID = GlobalData.GetInstance.curHomeInfo.homeUser;
            builder.build = build;
            NetClient.ClientSendCommand(builder);
        };

        FocusCurMenu();
    }
}
