/*
 * Builds an audio-driven war spirit screen: five slot menus for the dressed spirits, a list of
 * five learnable Mi skills, a share button and a static handbook of spirit qualities, with every
 * entry spoken through text to speech in Chinese and English. UpdateSpirits fills equipArray from
 * the dressed equipment. The slot and skill handlers read that array at the moment they run, so
 * their spoken values follow the latest refresh. A slot's detail menus are built lazily by
 * OnEquipClick on its first click. Upgrade, star and skill requests go to the server as commands,
 * and spirit data is never changed locally.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 战灵图鉴
/// </summary>
public class SpiritLayer : UIBase
{
    /// <summary>
    /// Mi skill texts, in the same order as the five slots; an entry's index is also the bit tested
    /// in WarSpiritSkillInfo and the type byte sent when learning it, so both arrays must keep the
    /// same length and order.
    /// </summary>
    public static string[] skillArrayCN = new string[] { "奥义·驱雷掣电：强击状态下穿透提升5%，会心状态下暴击伤害提升5%", "奥义·积土成山：永久提升100点物理防御", "奥义·风平浪静：永久提升100点法术防御", "奥义·心如止水：长生与吸星回复效果提升5%", "奥义·悬河泻火： 2秒内只会受到一次同一战灵技能造成的伤害" };
    public static string[] skillArrayEN = new string[] { "Mi-Drive thunder: Ignore defence increased by 5% in Assault state and Crit damage increased by 5% in Knowing state", "Mi-Accumulate soil: Permanently increases 100 Physical defence", "Mi-Calm wind: Permanently increases 100 Magical defence", "Mi-Still water: The recover effect of Longevity and Suction increased by 5%", "Mi-Pouring fire: You will only receive damage from the same war spirit skill once within 2 seconds" };

    /// <summary>
    /// Top-level slot menus, one per spirit element; this stays null until Init creates them, which
    /// lets UpdateSpirits skip the menu refresh while Init is still running.
    /// </summary>
    Menu[] menuArray = null;
    /// <summary>
    /// Dressed spirit per slot, or null when the slot is empty; the index is the item's equip type
    /// minus 11.
    /// </summary>
    ItemClientCmd.stClientObject[] equipArray = null;

    protected override void Init()
    {
        AudioManager.GetInstance.PlayAudio("Sound/ui/Spirit");

        // The array must exist before UpdateSpirits clears and fills it; menuArray is still null
        // at this point, so that call only sorts the equipment.
        equipArray = new ItemClientCmd.stClientObject[5];
        UpdateSpirits();
        menuArray = new Menu[5];
        string[] cnStr = new string[] { "雷战灵", "土战灵", "风战灵", "水战灵", "火战灵" };
        string[] enStr = new string[] { "Thunder War-spirit", "Land War-spirit", "Wind War-spirit", "Water War-spirit", "Fire War-spirit" };
        for (int i = 0; i < menuArray.Length; i++)
        {
            // Copy of the loop variable, so each delegate captures its own slot index and not the
            // shared counter.
            int idx = i;
            menuArray[idx] = CreateMenu(null, null, null);
            menuArray[idx].menuList = new List<Menu>();
            menuArray[idx].onfocus = delegate ()
            {
                string cn = null;
                string en = null;
                if (equipArray[idx] != null)
                {
                    ObjectBase ob = CTableManagerSys.GetObjectBase(equipArray[idx].dwObjectID);
                    cn = string.Format("{0}，{1}", cnStr[idx], ob.strName);
                    en = string.Format("{0} is {1}", enStr[idx], ob.strName);
                }
                else
                {
                    cn = cnStr[idx] + "空";
                    en = enStr[idx] + " is Empty";
                }
                GlobalBehaviour.GetInstance.PlayTts(cn, en);
            };
            menuArray[idx].onclick = delegate ()
            {
                if (equipArray[idx] != null)
                {
                    // Detail entries are built only on the first click, while the slot's list is
                    // still empty, and later clicks reuse them; clicking an empty slot does
                    // nothing.
                    if (menuArray[idx].menuList.Count <= 0)
                    {
                        OnEquipClick(idx);
                    }

                    // Jumps to the entry last focused inside the slot, so returning resumes where
                    // the user left off.
                    int curIndex = menuArray[idx].curIndex;
                    JumpMenu(menuArray[idx].menuList[curIndex]);
                }
            };
        }

        // Help ids are assigned in slot order.
        menuArray[0].helpId = 30036;
        menuArray[1].helpId = 30037;
        menuArray[2].helpId = 30038;
        menuArray[3].helpId = 30039;
        menuArray[4].helpId = 30040;


        //战灵奥义
        Menu yiShuMenu = CreateMenu("战灵奥义", "Spirit Skill-Mi");
        for (int i = 0; i < skillArrayCN.Length; i++)
        {
            int idx = i;
            Menu temp = CreateMenu(null, null, yiShuMenu);
            temp.onfocus = delegate ()
            {

                string cn = skillArrayCN[idx];
                string en = skillArrayEN[idx];
                // A set bit idx in WarSpiritSkillInfo means the skill is learned; for example, idx
                // 3 tests mask 8.
                if ((GlobalData.GetInstance.WarSpiritSkillInfo & (1 << idx)) == 0)
                {
                    cn += "，点击学习";
                    en += ", click to learn";
                }
                else
                {
                    cn += "，已学习";
                    en += ", learned";
                }
                GlobalBehaviour.GetInstance.PlayTts(cn, en);
            };

            temp.onclick = delegate ()
            {
                // Only unlearned skills open the confirmation; clicking a learned one is silent.
                if ((GlobalData.GetInstance.WarSpiritSkillInfo & (1 << idx)) == 0)
                {
                    string itemName = CTableManagerSys.GetObjectBase(6712u).strName;
                    uint ownNum = GlobalData.GetInstance.GetItemNum(6712u, false);
                    CreateMakeSure(string.Format("学习此奥义需要你的{0}达到10星，需要消耗100个{1}，你拥有{2}个，你确定要继续吗", cnStr[idx], itemName, ownNum)
                        , string.Format("Learning this Skill-Mi requires your {0} to reach 10 star level and consume 100 {1}. You have {2} {1}. Are you sure to continue", enStr[idx], itemName, ownNum)
                        , delegate ()
                        {
                            if (GlobalData.GetInstance.SetCancelSafe())
                            {
                                return;
                            }
                            // Learning requires the matching slot to hold a spirit whose maxdur
                            // (the star level spoken elsewhere) is at least 10, plus at least 100
                            // of item 6712; ownNum is the count read when the dialog opened.
                            if (equipArray[idx] == null || equipArray[idx].maxdur < 10)
                            {
                                GlobalBehaviour.GetInstance.PlayTts(cnStr[idx] + "未达到10星", enStr[idx] + " is not reached 10 star level");
                                return;
                            }
                            if (ownNum < 100u)
                            {
                                GlobalBehaviour.GetInstance.PlayTts(CUtility.LackNameStr(itemName));
                                return;
                            }

                            // The type field carries the skill index, which equals the slot index.
                            ItemClientCmd.stZhanLingSkillMiClientCmd cmd = new ItemClientCmd.stZhanLingSkillMiClientCmd();
                            cmd.type = (byte)idx;
                            NetClient.ClientSendCommand(cmd);
                        });
                }
            };
        }

        CreateMenuButton("分享全身战灵", "Share all spirit dressed", null, delegate ()
        {
            PlatformAdaptManage.GetInstance.CopyLinkDataToClipboard(GlobalBehaviour.GetInstance.UseEnglish ? "[All Spirits]" : "[全身战灵]",
                ChatClientCmd.eChatLinkType.OBJECT, 1);
        });
        Menu textMenu = CreateMenu("战灵图鉴", "Spirit handbook");
        string[] typeCNArray = new string[] { "攻击", "物理防御", "法术防御", "生命", "气魄" };
        string[] typeENArray = new string[] { "Attack", "Physical defence", "Magical defence", "HP", "Boldness" };
        // Rows follow the slot order (one stat per element) and columns the five qualities; for
        // example, quality 3 of the Water row reads HP plus 97.
        float[,] addValArray = new float[,] { { 2, 4, 5, 7, 9 }, { 1, 2, 2.5f, 3.5f, 4.5f }, { 1, 2, 2.5f, 3.5f, 4.5f }, { 32, 65, 97, 130, 162 }, { 1, 1.5f, 2, 2.5f, 3 } };
        for (int i = 0; i < cnStr.Length; i++)
        {
            Menu temp = CreateMenu(cnStr[i], enStr[i], textMenu);
            for (int j = 0; j < 5; j++)
            {
                Menu qualityMenu = CreateMenu((j + 1).ToString() + "品，基础属性：" + typeCNArray[i] + "加" + addValArray[i, j].ToString(),
                 "Quality " + (j + 1).ToString() + ", basic attribute: " + typeENArray[i] + " + " + addValArray[i, j].ToString(), temp);

                for (int k = 0; k < 2; k++)
                {
                    // Handbook items are looked up by the computed id 6201 + slot*100 + quality
                    // index*10 + k, two per quality; for example, slot 2, quality 4 (j=3), k=1
                    // gives 6432. The item's maxmatk field is then used as a skill id at level 1.
                    ObjectBase ob = CTableManagerSys.GetObjectBase((uint)(6201 + i * 100 + j * 10 + k));
                    SkillBase sb = CTableManagerSys.GetSkillBase(ob.maxmatk, 1);
                    CreateMenu(ob.strName + "：" + sb.pstrName + "，" + sb.strDesc, ob.strName + ": " + sb.pstrName + ", " + sb.strDesc, qualityMenu);
                }
            }
        }
        // Runs last, so focus lands only after every menu exists.
        FocusCurMenu();
    }

    /// <summary>
    /// Rebuilds equipArray from the dressed equipment and then, once menus exist, refreshes the
    /// focused top-level entry.
    /// </summary>
    public void UpdateSpirits()
    {
        //整理战灵
        for (int i = 0; i < equipArray.Length; i++)
        {
            equipArray[i] = null;
        }
        foreach (var node in GlobalData.GetInstance.dressedEquipDict)
        {
            ObjectBase ob = CTableManagerSys.GetObjectBase(node.Value.dwObjectID);
            // Only equip types 11 to 15 count as spirits, mapped to slots 0 to 4 (type 13 goes to
            // slot 2); if two dressed items share a type, the later one in dictionary order wins.
            if (ob.dwEquipType >= 11 && ob.dwEquipType <= 15)
            {
                equipArray[ob.dwEquipType - 11] = node.Value;
            }
        }

        //动态条目
        if (menuArray != null)
        {
            Menu m = baseMenu.menuList[baseMenu.curIndex];
            // If the focused top-level entry already has detail menus and is a slot holding a
            // spirit, its onclick is replayed; that skips the rebuild and jumps back into the
            // details, whose focus handlers read equipArray afresh. Otherwise focus returns to the
            // entry itself, for example after a slot is emptied.
            if (m.menuList != null && m.menuList.Count > 0 && baseMenu.curIndex < equipArray.Length && equipArray[baseMenu.curIndex] != null)
            {
                m.onclick.Invoke();
            }
            else
            {
                JumpMenu(m);
            }
        }
    }

    /// <summary>
    /// Builds the detail entries for slot idx in this order: undress, level, star, quality, stat,
    /// grade, skill, upgrade, raise star and share. The item record ob is looked up once here and
    /// captured by every handler.
    /// </summary>
    void OnEquipClick(int idx)
    {
        ObjectBase ob = CTableManagerSys.GetObjectBase(equipArray[idx].dwObjectID);
        CreateMenuButton("脱下", "Undress", menuArray[idx], delegate ()
        {
            // Undress is refused when IsBagFull(1) reports true; otherwise the command moves the
            // spirit to location 1 at position 0,0, and focus returns to the slot menu.
            if (GlobalData.GetInstance.IsBagFull(1))
            {
                return;
            }

            ItemClientCmd.stSwapObjectPropertyClientCmd cmd = new ItemClientCmd.stSwapObjectPropertyClientCmd();
            cmd.qwThisID = equipArray[idx].qwThisID;
            cmd.dst = new ItemClientCmd.stObjectLocation();
            cmd.dst.x = 0;
            cmd.dst.dwTableID = 0;
            cmd.dst.y = 0;
            cmd.dst.dwLocation = 1u;
            NetClient.ClientSendCommand(cmd);

            JumpMenu(menuArray[idx], false);
        });
        Menu m = CreateMenu(null, null, menuArray[idx]);
        m.onfocus = delegate ()
        {
            // Exp for the next level is upgrade² × (grade×10 + 50) + upgrade×20 + 30, the same
            // value the upgrade handler computes in factored form; for example, level 2 and grade
            // 1 give 4×60 + 40 + 30 = 310. star_maxhp holds the current exp.
            uint upMaxExp = (uint)equipArray[idx].upgrade * (uint)equipArray[idx].upgrade * (ob.dwRareSign * 10u + 50u) +
                (uint)equipArray[idx].upgrade * 20u + 30u;
            string cn = string.Format("战灵等级{0}，当前经验{1}{2}", equipArray[idx].upgrade, equipArray[idx].star_maxhp,
                upMaxExp > equipArray[idx].star_maxhp ? "，升级还需" + (upMaxExp - equipArray[idx].star_maxhp) + "经验" : "，可直接升级");
            string en = string.Format("Spirit's level is {0}, current exp {1},  {2}", equipArray[idx].upgrade, equipArray[idx].star_maxhp,
               upMaxExp > equipArray[idx].star_maxhp ? ",lack exp " + (upMaxExp - equipArray[idx].star_maxhp) : ", you can upgrade directly");
            GlobalBehaviour.GetInstance.PlayTts(cn, en);
        };
        m = CreateMenu(null, null, menuArray[idx]);
        m.onfocus = delegate ()
        {
            string cn = string.Format("战灵星级{0}", equipArray[idx].maxdur);
            string en = string.Format("Spirit's star level is {0}", equipArray[idx].maxdur);
            GlobalBehaviour.GetInstance.PlayTts(cn, en);
        };
        string qualityStr = GlobalData.GetInstance.GetStateStr(ob.dwRareSign);
        CreateMenu("战灵品质" + qualityStr, "Spirit's quality is " + qualityStr, menuArray[idx]);
        m = CreateMenu(null, null, menuArray[idx]);
        m.onfocus = delegate ()
        {
            string cn = "";
            string en = "";
            // The stat line depends on item types 212 to 216, each mapped to one stat field; any
            // other type speaks an empty string.
            if (ob.dwType == 212)
            {
                cn = "攻击+" + equipArray[idx].atk;
                en = "attack + " + equipArray[idx].atk;
            }
            else if (ob.dwType == 213)
            {
                cn = "物防+" + equipArray[idx].pdef;
                en = "physical defence + " + equipArray[idx].pdef;
            }
            else if (ob.dwType == 214)
            {
                cn = "法防+" + equipArray[idx].mdef;
                en = "magical defence + " + equipArray[idx].mdef;
            }
            else if (ob.dwType == 215)
            {
                cn = "生命+" + equipArray[idx].maxhp;
                en = "hp +  " + equipArray[idx].maxhp;
            }
            else if (ob.dwType == 216)
            {
                cn = "气魄+" + equipArray[idx].qipo;
                en = "boldness + " + equipArray[idx].qipo;
            }
            GlobalBehaviour.GetInstance.PlayTts(cn, en);
        };
        CreateMenu("战灵品阶" + ob.dwRareSign, "Spirit's Grade is " + ob.dwRareSign, menuArray[idx]);
        m = CreateMenu(null, null, menuArray[idx]);
        m.onfocus = delegate ()
        {
            string cn = "战灵技能未解锁";
            string en = "Spirit's skill is locked";
            // The spirit skill id comes from the item's maxmatk, and its level from the star
            // count; a null result is announced as locked.
            SkillBase skillBase = CTableManagerSys.GetSkillBase(ob.maxmatk, (byte)equipArray[idx].maxdur);
            if (skillBase != null)
            {
                cn = string.Format("战灵技能{0}，等级{1}，{2}", skillBase.pstrName, equipArray[idx].maxdur, skillBase.strDesc);
                en = string.Format("Spirit skill is {0}, level {1}, skill effect is {2}", skillBase.pstrName, equipArray[idx].maxdur, skillBase.strDesc);
            }
            GlobalBehaviour.GetInstance.PlayTts(cn, en);
        };


        //升级
        m = CreateMenu("提升等级", "Upgrade", menuArray[idx]);
        m.helpId = 30043;
        m.onclick = delegate ()
        {
            // The level is capped at 150, and the spirit may not reach the role's level.
            if (equipArray[idx].upgrade >= 150)
            {
                GlobalBehaviour.GetInstance.PlayTts("战灵等级已满", "The war spirit reached the highest level");
                return;
            }
            if (equipArray[idx].upgrade >= RoleController.GetInstance.level)
            {
                GlobalBehaviour.GetInstance.PlayTts("战灵等级不能高于角色等级", "Spirit's Level can't be higher than role level");
                return;
            }

            ItemClientCmd.stZhanLingItem[] info = null;
            uint curExp = equipArray[idx].star_maxhp;
            // Same threshold as the level entry, written in factored form with unsigned
            // arithmetic.
            uint maxExp = equipArray[idx].upgrade * (equipArray[idx].upgrade * (ob.dwRareSign * 10u + 50u) + 20u) + 30u;
            string cn = "";
            string en = "";
            if (curExp < maxExp)
            {
                cn = "升级需消耗";
                en = "you will spend ";
                // Candidate exp items come from GetOwnItem for this level and grade. The loop
                // spends them greedily in list order, one unit at a time, and stops as soon as
                // curExp reaches maxExp. For example, needing 310 with items worth 100 each and 5
                // owned uses 4 and reaches 400.
                List<GlobalData.ZhanLingItem> itemList = GlobalData.GetInstance.GetOwnItem(equipArray[idx].upgrade, ob.dwRareSign);
                List<ItemClientCmd.stZhanLingItem> itemList2 = new List<ItemClientCmd.stZhanLingItem>();

                for (int i = 0; i < itemList.Count && curExp < maxExp; i++)
                {
                    ushort use = 0;
                    ItemClientCmd.stZhanLingItem s = new ItemClientCmd.stZhanLingItem();
                    for (int j = 0; j < itemList[i].num && curExp < maxExp; j++)
                    {
                        curExp += itemList[i].hp;
                        use++;
                    }

                    s.item = itemList[i].thisId;
                    s.num = use;
                    itemList2.Add(s);
                    cn += string.Format("{0}个{1}，你拥有{2}个，", use, itemList[i].namestr, itemList[i].num);
                    en += string.Format("{0} {1}, you have {2}, ", use, itemList[i].namestr, itemList[i].num);
                    // info is rebuilt after every item, so it holds each item touched so far with
                    // its used count.
                    info = itemList2.ToArray();
                }
            }
            else
            {
                cn = "可直接升级，";
                en = "you can upgrade it directly,";
            }

            if ((info != null && curExp >= maxExp) || (curExp >= maxExp))
            {
                // Reached only when there is enough exp; if the items run out first, the shortage
                // message plays and nothing is sent. When the exp already sufficed, info stays
                // null and the command carries no items.
                CreateMakeSure(cn + "你确定继续吗", en + ",Are you sure to continue", delegate ()
                {
                    if (GlobalData.GetInstance.SetCancelSafe())
                    {
                        return;
                    }
                    // Type 1 marks a level upgrade.
                    OnSendUpCmd(equipArray[idx].qwThisID, 1, info);
                });
            }
            else
            {
                GlobalBehaviour.GetInstance.PlayTts("战灵经验丹不足", "War-spirit Exp Dan is not Enough");
            }
        };

        m = CreateMenu("提升星级", "Raise star", menuArray[idx]);
        m.helpId = 30044;
        m.onclick = delegate ()
        {
            // Stars are capped at 10 and must stay below a tenth of the role level, with a minimum
            // of 1; for example, role level 35 allows raising up to 3 stars, and level 5 allows 1.
            if (equipArray[idx].maxdur >= 10)
            {
                GlobalBehaviour.GetInstance.PlayTts("战灵星级已满", "War spirit stars are at the highest level");
                return;
            }
            if (equipArray[idx].maxdur >= Mathf.Max((int)(RoleController.GetInstance.level * 0.1f), 1))
            {
                GlobalBehaviour.GetInstance.PlayTts("角色等级不足", "More higher role level is needed");
                return;
            }

            ObjectBase ob2 = CTableManagerSys.GetObjectBase(6711u);
            // The cost in item 6711 scales with current stars and grade, using that item record's
            // maxhp and maxmp fields as rates, integer-divided by 100; for example, rates 50 and
            // 100 at 3 stars and grade 2 give (150 + 200)/100 = 3. A cost of 0 always passes.
            uint needNum = (ob2.maxhp * equipArray[idx].maxdur + ob2.maxmp * ob.dwRareSign) / 100u;
            uint ownNum = GlobalData.GetInstance.GetItemNum(6711u, false);
            if (needNum == 0 || needNum <= ownNum)
            {
                string cn = string.Format("战灵升星需要{0}个{1}，你目前拥有{2}个，你确定继续吗", needNum, ob2.strName, ownNum);
                string en = string.Format("Add spirit star need {0} {1}, you have {2},are you sure to continue", needNum, ob2.strName, ownNum);
                CreateMakeSure(cn, en, delegate ()
                {
                    if (GlobalData.GetInstance.SetCancelSafe())
                    {
                        return;
                    }
                    // Type 2 marks a star raise and is sent without items.
                    OnSendUpCmd(equipArray[idx].qwThisID, 2);
                });
            }
            else
            {
                GlobalBehaviour.GetInstance.PlayTts(string.Format("{0}总数不足{1}个", ob2.strName, needNum), string.Format("{0} count is less than {1}", ob2.strName, needNum));
            }
        };

        // Copies a chat link carrying this spirit's own instance id.
        CreateMenuButton("分享", "Share", menuArray[idx], delegate ()
        {
            PlatformAdaptManage.GetInstance.CopyLinkDataToClipboard("[" + ob.strName + "]", ChatClientCmd.eChatLinkType.OBJECT,
                equipArray[idx].qwThisID);
        }).helpId = 30128;
    }

    /// <summary>
    /// Wraps an upgrade request; num is the item entry count as a byte, or 0 when info is null.
    /// </summary>
    void OnSendUpCmd(uint thisId, byte mType, ItemClientCmd.stZhanLingItem[] info = null)
    {
        ItemClientCmd.stZhanLingUpPropertyClientCmd cmd = new ItemClientCmd.stZhanLingUpPropertyClientCmd();
        cmd.objID = thisId;
        cmd.type = mType;
        cmd.num = (byte)(info != null ? info.Length : 0);
        cmd.info = info;
        NetClient.ClientSendCommand(cmd);
    }
}
