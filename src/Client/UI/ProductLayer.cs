/*
 * Builds a spoken crafting menu from recipe ids. Each id gets a detail menu that describes the
 * product, a quantity field, one entry per material and one for any money cost, and a confirm
 * button. When an entry is focused it reads out how much is needed and how much is owned. The
 * quantity field is shared by every entry of one product and is re-read through getInputNum each
 * time, so spoken costs and stock checks follow the current input. GetCharName and GetUseName turn
 * table codes into names in the active language. The GetContrastvalue overloads phrase the gap
 * between two values as add or minus text.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class ProductLayer : UIBase {
    public ProductLayer(){
        order = 1;
    }
    /// <summary>
    /// Parses the field as a byte, so non-numeric text or anything outside 0–255 gives 0; for
    /// example "300" yields 0, which makes every cost 0 and stops the confirm button before
    /// sending.
    /// </summary>
    internal byte  getInputNum( MenuInputField input)
    {
        byte  num= 0 ;
        if(byte.TryParse(input.text,out num))
        return num;
        return 0;
    }
    /// <summary>
    /// Each id serves as the recipe key, the object key and the up_id of the compose command.
    /// FocusCurMenu runs once, after every product menu is built.
    /// </summary>
    public void SetProductList(List<uint> mixId)
    {
        foreach (var item in mixId)
        {
            Mix mix = CTableManagerSys.GetMix(item);
            ObjectBase objBase = CTableManagerSys.GetObjectBase(item);
            //detail menu
            Menu detailMenu;
            // Equip type 0 gets just name and description; other items add class, level and slot,
            // e.g. English "Name, 30 level Weapon for Shenxiao, Desc" where {2} is the level and
            // {3} the slot.
            if (objBase.dwEquipType == 0)
            {
                detailMenu = CreateMenu(objBase.strName + "，" + objBase.strDesc, objBase.strName + ", " + objBase.strDesc);
            }
            else
            {
                detailMenu = CreateMenu(string.Format("{0}，{1}{2}级所用{3}，{4}"
                , objBase.strName
                , GetCharName(objBase.dwCharType)
                , objBase.dwMinLevel
                , GetUseName(objBase.dwType)
                , objBase.strDesc), string.Format("{0}, {2} level {3} for {1}, {4}"
                , objBase.strName
                , GetCharName(objBase.dwCharType)
                , objBase.dwMinLevel
                , GetUseName(objBase.dwType)
                , objBase.strDesc));
            }
            MenuInputField num = CreateMenuInputField("制作数量", "Making quantity", detailMenu, 2, InputField.ContentType.IntegerNumber, "1", true);
            // Resets text that is not an integer or is below 1 back to "1"; there is no upper cap
            // here, so values above 255 survive and later read as 0.
            num.onEndEdit = (text) =>
            {
                int v = 0;
                int.TryParse(text, out v);
                if (v < 1)
                { num.text = "1"; }
            };
            // Material entries are "id-count" strings; anything that does not split into exactly
            // two parts gets no menu entry.
            foreach (var item2 in mix.strMats)
            {
                string[] matstr = item2.Split('-');
                if (matstr.Length != 2) continue;
                //item 
                Menu itemMenu = CreateMenu(null, null, detailMenu);
                // Cost is computed at focus time, so with an entry "1001-3" and quantity 2 it
                // announces 6 needed alongside the owned count.
                itemMenu.onfocus = () =>
                {
                    byte nn = getInputNum(num);
                    // The per-unit count is multiplied by the current quantity as uint, so
                    // quantity 0 announces a cost of 0.
                    uint m = uint.Parse(matstr[1]) * nn;
                    uint id = uint.Parse(matstr[0]);
                    GlobalBehaviour.GetInstance.PlayTts(string.Format("{0}{1}拥有{2}", CTableManagerSys.GetObjectBase(id).strName, m, GlobalData.GetInstance.GetItemNum(id)), string.Format("cost {0} {1} you have {2}", m, CTableManagerSys.GetObjectBase(id).strName, GlobalData.GetInstance.GetItemNum(id)));
                };
                itemMenu.onclick = () =>
                {
                    GlobalBehaviour.GetInstance.PlayTts(CTableManagerSys.GetObjectBase(uint.Parse(matstr[0])).strDesc);
                };

            }
            // A money entry exists only for a positive cost; the money type is narrowed to byte to
            // look up the money item id.
            if (mix.dwMoneyCost > 0)
            {
                uint moneyId = CUtility.GetMoneyIdByType((byte)mix.dwMoneyType);
                //item 
                Menu itemMenu = CreateMenu(null, null, detailMenu);
                // Like the material entries, this reads the quantity and owned amount on each
                // focus rather than once at build time.
                itemMenu.onfocus = () =>
                {
                    string moneyName = CTableManagerSys.GetObjectBase(moneyId).strName;
                    uint n = GlobalData.GetInstance.GetItemNum(moneyId);
                    byte nn = getInputNum(num);
                    uint m = mix.dwMoneyCost * nn;


                    GlobalBehaviour.GetInstance.PlayTts(string.Format("{0}{1}拥有{2}", moneyName, m, n), string.Format("Cost {0} {1}, you have {2}", m, moneyName, n));
                };
                itemMenu.onclick = () =>
                {
                    GlobalBehaviour.GetInstance.PlayTts(CTableManagerSys.GetObjectBase(moneyId).strDesc);
                };
            }
            //hecheng
            CreateMenuButton("确定制作", "Determine to make", detailMenu, () =>
            {
                // Holds the id of the first resource that runs short; 0 means nothing is short, so
                // this relies on real item ids being nonzero.
                uint nomat = 0;
                byte num2 = getInputNum(num);
                // Materials are checked in listed order and the loop stops at the first shortfall,
                // so only that item is named.
                foreach (var item2 in mix.strMats)
                {
                    string[] matstr = item2.Split('-');
                    if (matstr.Length != 2) continue;
                    uint id = uint.Parse(matstr[0]);
                    if (uint.Parse(matstr[1]) * num2 > GlobalData.GetInstance.GetItemNum(id))
                    {
                        nomat = id;
                        break;
                    }
                }
                // Money is checked only when every material suffices, so a material shortage is
                // reported before a money shortage.
                if (nomat == 0 && mix.dwMoneyCost > 0)
                {
                    uint moneyId = CUtility.GetMoneyIdByType((byte)mix.dwMoneyType);
                    if (mix.dwMoneyCost * num2 > GlobalData.GetInstance.GetItemNum(moneyId))
                    {
                        nomat = moneyId;
                    }
                }
                if (nomat != 0)
                {
                    string name = CTableManagerSys.GetObjectBase(nomat).strName;
                    GlobalBehaviour.GetInstance.PlayTts(name + "不足，无法制作", name + " is not enough,make failed");
                    return;
                }

                // The quantity is read again; 0 passes the stock checks trivially, so it is
                // rejected here before anything is sent.
                byte n = getInputNum(num);
                if (n == 0)
                { return; }
                // When SetCancelSafe returns true the command is not sent.
                if (GlobalData.GetInstance.SetCancelSafe())
                    return;
                // Sends type 1 with the product id and the requested count.
                NetClient.ClientSendCommand(new ItemClientCmd.stComposeItemPropertyClientCmd()
                {
                    type = 1,
                    up_id = item,
                    per_num = n//产物个数
                });

            });
        }
        FocusCurMenu();
    }
    /// <summary>
    /// Codes 1–8 map to fixed names; any other code gives "All" in English but an empty string in
    /// Chinese.
    /// </summary>
    private string GetCharName(uint id)
    {
        string charName;
        if (GlobalBehaviour.GetInstance.UseEnglish)
        {
            switch (id)
            {
                case 1:
                    charName = "Shenxiao";
                    break;
                case 2:
                    charName = "Heming";
                    break;
                case 3:
                    charName = "Putuo";
                    break;
                case 4:
                    charName = "Zhenmo";
                    break;
                case 5:
                    charName = "Yanshi";
                    break;
                case 6:
                    charName = "Xuechen";
                    break;
                case 7:
                    charName = "Fengyang";
                    break;
                case 8:
                    charName = "Shepan";
                    break;
                default:
                    charName = "All";
                    break;
            }
        }
        else
        {
            switch (id)
            {
                case 1:
                    charName = "神霄";
                    break;
                case 2:
                    charName = "鹤鸣";
                    break;
                case 3:
                    charName = "普陀";
                    break;
                case 4:
                    charName = "镇魔";
                    break;
                case 5:
                    charName = "偃师";
                    break;
                case 6:
                    charName = "血辰";
                    break;
                case 7:
                    charName = "风扬";
                    break;
                case 8:
                    charName = "蛇蟠";
                    break;
                default:
                    charName = "";
                    break;
            }
        }
        return charName;
    }
    /// <summary>
    /// Recognises slot codes 201–208 and 224; every other code yields an empty string in both
    /// languages.
    /// </summary>
    private string GetUseName(uint id)
    {
        string name;
        if (GlobalBehaviour.GetInstance.UseEnglish)
        {
            switch (id)
            {
                case 201:
                    name = "Weapon"; break;
                case 202:
                    name = "Magic"; break;
                case 203:
                    name = "Clothes"; break;
                case 204:
                    name = "Headwear"; break;
                case 205:
                    name = "Shoes"; break;
                case 206:
                    name = "Bracelet"; break;
                case 207:
                    name = "Necklace"; break;
                case 208:
                    name = "Ring"; break;
                case 224:
                    name = "Badge"; break;
                default:
                    name = ""; break;
            }
        }
        else
        {
            switch (id)
            {
                case 201:
                    name = "武器"; break;
                case 202:
                    name = "法宝"; break;
                case 203:
                    name = "衣服"; break;
                case 204:
                    name = "头饰"; break;
                case 205:
                    name = "鞋子"; break;
                case 206:
                    name = "手镯"; break;
                case 207:
                    name = "项链"; break;
                case 208:
                    name = "戒指"; break;
                case 224:
                    name = "徽章"; break;
                default:
                    name = ""; break;
            }
        }
        return name;
    }
    /// <summary>
    /// Returns whether the values differ and leaves str null when they are equal. The subtraction
    /// is ordered so the unsigned result stays non-negative: target 10 and current 15 give "add 5",
    /// and target 15 and current 10 give "minus 5".
    /// </summary>
    private bool GetContrastvalue(uint tarval, uint curval, out string str)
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

        }
        return tarval != curval;
    }
    /// <summary>
    /// Unlike the uint overload, this always fills str and appends "%", so equal values give "minus
    /// 0%" while the method still returns false. For example, target 1.5 and current 2 give "add
    /// 0.5%".
    /// </summary>
    private bool GetContrastvalue(float tarval, float curval, out string str)
    {
        if (GlobalBehaviour.GetInstance.UseEnglish)
        {
            str = curval > tarval ? "add " + (curval - tarval) : "minus " + (tarval - curval);
            str += "%";
        }
        else
        {
            str = curval > tarval ? "加" + (curval - tarval) : "减" + (tarval - curval);
            str += "%";
        }

        return tarval != curval;
    }

}
