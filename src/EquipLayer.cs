/*
 * Builds an audio-driven equipment screen. It has fifteen slot menus, a hidden per-item option
 * list, a soul-stone handbook, and buttons that share all equipment and repair all equipment. Init
 * creates the menus and fills equipArray from the dressed-equipment dictionary through
 * UpdateEquips. It then lets each slot's focus and click handlers read that array. Clicking a slot
 * stores its index in curIndex, and OnClickEquip rebuilds toolOptionList for the item in that
 * slot, with stats, refining, holes, durability, binding, evolution and share entries. Every
 * action here only confirms with the player, speaks a result or sends an item command to the
 * server. When fresh equipment data arrives, UpdateEquips rebuilds the open option list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A UIBase screen whose menu entries carry paired Chinese and English texts, and whose focus
/// handlers speak item details through PlayTts.
/// </summary>
public class EquipLayer : UIBase
{
    /// <summary>
    /// One reusable submenu, emptied and refilled by OnClickEquip for whichever slot is selected.
    /// Its own curIndex keeps the cursor position across rebuilds.
    /// </summary>
    private UIBase.Menu toolOptionList;
    /// <summary>
    /// Fifteen slot menus, one per equipment position; the position in the array is the slot index
    /// used by equipArray and curIndex.
    /// </summary>
    private UIBase.Menu[] menuArray;
    /// <summary>
    /// The equipped item for each slot index, or null when the slot is empty; UpdateEquips rewrites
    /// it.
    /// </summary>
    private ItemClientCmd.stClientObject[] equipArray;
    /// <summary>
    /// Slot index of the last clicked slot menu; OnClickEquip, OnUndress and OnOptionBack all read
    /// it.
    /// </summary>
    private int curIndex;
    protected override void Init()
    {
        AudioManager.GetInstance.PlayAudio("Sound/ui/Equip");
        // The slot count sizes both arrays, so menuArray and equipArray share indices 0 to 14.
        byte num = 15;
        this.menuArray = new UIBase.Menu[(int)num];
        this.equipArray = new ItemClientCmd.stClientObject[(int)num];
        for (int i = 0; i < (int)num; i++)
        {
            // A copy of the loop variable, so each click delegate captures its own slot index
            // rather than the final value of i.
            int idx = i;
            this.menuArray[idx] = this.CreateMenu();
            this.menuArray[idx].onclick = delegate
            {
                this.curIndex = idx;
                // Resets the option cursor so a newly chosen slot opens on its first option, while
                // a rebuild from UpdateEquips keeps the old position.
                this.toolOptionList.curIndex = 0;
                this.OnClickEquip();
            };
        }
        // The slot labels passed here are spoken as the prefix of each slot's focus text;
        // EquipTypeToIndex must map item equip types onto these same indices.
        this.SetOnFocus(0, "武器", "Weapon");
        this.SetOnFocus(1, "法宝", "Magic");
        this.SetOnFocus(2, "衣服", "Clothes");
        this.SetOnFocus(3, "头饰", "Headwear");
        this.SetOnFocus(4, "鞋子", "Shoes");
        this.SetOnFocus(5, "手镯", "Bracelet");
        this.SetOnFocus(6, "项链", "Necklace");
        this.SetOnFocus(7, "戒指", "Ring");
        this.SetOnFocus(8, "披风", "Cloak");
        this.SetOnFocus(9, "令牌", "Token");
        this.SetOnFocus(10, "徽章", "Badge");
        this.SetOnFocus(11, "飞行器", "Aircraft");
        this.SetOnFocus(12, "避水珠", "Water bead");
        this.SetOnFocus(13, "驭兽令", "Tamer token");
        this.SetOnFocus(14, "圣器", "Sacred instrument");
        // Shares a clipboard link of type OBJECT with id 0, and the label text follows the current
        // language setting.
        this.CreateMenuButton("分享全身装备", "Share all equipments dressed", null, delegate
        {
            PlatformAdaptManage.GetInstance.CopyLinkDataToClipboard(GlobalBehaviour.GetInstance.UseEnglish ? "[All Equipments]" : "[全身装备]", ChatClientCmd.eChatLinkType.OBJECT, 0u, true);
        });
        UIBase.Menu handbookMenu = this.CreateMenu("魂石图鉴", "Soul stone handbook");
        handbookMenu.onclick = delegate
        {
            // The handbook tree is built only on the first click, and later clicks reuse the
            // submenus already attached to handbookMenu.
            if (handbookMenu.menuList == null)
            {
                UIBase.Menu menu = this.CreateMenu("黄冕之石", "Yellow Soul stone", handbookMenu);
                // Each group adds one entry per object id in a half-open range. The first four
                // groups cover eight ids each (3801 to 3808 here), and the last six cover five ids
                // each, from 3841 to 3870 in steps of five.
                for (uint num2 = 3801u; num2 < 3809u; num2 += 1u)
                {
                    ObjectBase objectBase = CTableManagerSys.GetObjectBase(num2);
                    // The Chinese text joins name and description with a full-width comma, and the
                    // English text joins them with a colon.
                    this.CreateMenu(string.Format("{0}，{1}", objectBase.strName, objectBase.strDesc), string.Format("{0}: {1}", objectBase.strName, objectBase.strDesc), menu, 0);
                }
                UIBase.Menu menu2 = this.CreateMenu("黑耀之石", "Black Soul stone", handbookMenu);
                for (uint num3 = 3811u; num3 < 3819u; num3 += 1u)
                {
                    ObjectBase objectBase2 = CTableManagerSys.GetObjectBase(num3);
                    this.CreateMenu(string.Format("{0}，{1}", objectBase2.strName, objectBase2.strDesc), string.Format("{0}: {1}", objectBase2.strName, objectBase2.strDesc), menu2, 0);
                }
                UIBase.Menu menu3 = this.CreateMenu("赤炼之石", "Red Soul stone", handbookMenu);
                for (uint num4 = 3821u; num4 < 3829u; num4 += 1u)
                {
                    ObjectBase objectBase3 = CTableManagerSys.GetObjectBase(num4);
                    this.CreateMenu(string.Format("{0}，{1}", objectBase3.strName, objectBase3.strDesc), string.Format("{0}: {1}", objectBase3.strName, objectBase3.strDesc), menu3, 0);
                }
                UIBase.Menu menu4 = this.CreateMenu("白璃之石", "White Soul stone", handbookMenu);
                for (uint num5 = 3831u; num5 < 3839u; num5 += 1u)
                {
                    ObjectBase objectBase4 = CTableManagerSys.GetObjectBase(num5);
                    this.CreateMenu(string.Format("{0}，{1}", objectBase4.strName, objectBase4.strDesc), string.Format("{0}: {1}", objectBase4.strName, objectBase4.strDesc), menu4, 0);
                }
                UIBase.Menu menu5 = this.CreateMenu("精金魂玉", "Golden Soul jade", handbookMenu);
                for (uint num6 = 3841u; num6 < 3846u; num6 += 1u)
                {
                    ObjectBase objectBase5 = CTableManagerSys.GetObjectBase(num6);
                    this.CreateMenu(string.Format("{0}，{1}", objectBase5.strName, objectBase5.strDesc), string.Format("{0}: {1}", objectBase5.strName, objectBase5.strDesc), menu5, 0);
                }
                UIBase.Menu menu6 = this.CreateMenu("天青魂玉", "Cyan Soul jade", handbookMenu);
                for (uint num7 = 3846u; num7 < 3851u; num7 += 1u)
                {
                    ObjectBase objectBase6 = CTableManagerSys.GetObjectBase(num7);
                    this.CreateMenu(string.Format("{0}，{1}", objectBase6.strName, objectBase6.strDesc), string.Format("{0}: {1}", objectBase6.strName, objectBase6.strDesc), menu6, 0);
                }
                UIBase.Menu menu7 = this.CreateMenu("流紫魂玉", "Purple Soul jade", handbookMenu);
                for (uint num8 = 3851u; num8 < 3856u; num8 += 1u)
                {
                    ObjectBase objectBase7 = CTableManagerSys.GetObjectBase(num8);
                    this.CreateMenu(string.Format("{0}，{1}", objectBase7.strName, objectBase7.strDesc), string.Format("{0}: {1}", objectBase7.strName, objectBase7.strDesc), menu7, 0);
                }
                UIBase.Menu menu8 = this.CreateMenu("幽蓝魂玉", "Blue Soul jade", handbookMenu);
                for (uint num9 = 3856u; num9 < 3861u; num9 += 1u)
                {
                    ObjectBase objectBase8 = CTableManagerSys.GetObjectBase(num9);
                    this.CreateMenu(string.Format("{0}，{1}", objectBase8.strName, objectBase8.strDesc), string.Format("{0}: {1}", objectBase8.strName, objectBase8.strDesc), menu8, 0);
                }
                UIBase.Menu menu9 = this.CreateMenu("翠绿魂玉", "Green Soul jade", handbookMenu);
                for (uint num10 = 3861u; num10 < 3866u; num10 += 1u)
                {
                    ObjectBase objectBase9 = CTableManagerSys.GetObjectBase(num10);
                    this.CreateMenu(string.Format("{0}，{1}", objectBase9.strName, objectBase9.strDesc), string.Format("{0}: {1}", objectBase9.strName, objectBase9.strDesc), menu9, 0);
                }
                UIBase.Menu menu10 = this.CreateMenu("魔银魂玉", "Silvery Soul jade", handbookMenu);
                for (uint num11 = 3866u; num11 < 3871u; num11 += 1u)
                {
                    ObjectBase objectBase10 = CTableManagerSys.GetObjectBase(num11);
                    this.CreateMenu(string.Format("{0}，{1}", objectBase10.strName, objectBase10.strDesc), string.Format("{0}: {1}", objectBase10.strName, objectBase10.strDesc), menu10, 0);
                }
            }
            // Jumps into the first group submenu, which the block above guarantees exists after
            // the first click.
            base.JumpMenu(handbookMenu.menuList[0], true, false);
        };
        // The repair-all button is created with no handler, and its onclick delegate is assigned
        // afterwards so the help id can be set first.
        UIBase.MenuButton menuButton = this.CreateMenuButton("一键修理", "Repair all equipment", null, null);
        menuButton.helpId = 30029;
        menuButton.onclick = delegate
        {
            int num2 = 0;
            // Only slot indices 0 to 9 enter the repair-all total.
            for (int j = 0; j < 10; j++)
            {
                if (this.equipArray[j] != null && this.equipArray[j].dur < this.equipArray[j].maxdur)
                {
                    // Each damaged item costs its minimum wear level times its missing durability;
                    // for example, level 50 with dur 43 of maxdur 50 gives 50 * 7 = 350.
                    int num3 = CTableManagerSys.GetObjectBase(this.equipArray[j].dwObjectID).dwMinLevel * (this.equipArray[j].maxdur - this.equipArray[j].dur);
                    num2 += num3;
                }
            }
            if (num2 > 0)
            {
                // The sum is charged at 0.12 per point, which is 20 percent above the 0.1 rate
                // used for single-item repair. For example, totals of 350 + 300 = 650 become
                // ceil(78.0) = 78.
                num2 = (int)Math.Ceiling((double)((float)num2 * 0.12f));
                // Keeps the charge at least 1 whenever something needs repair.
                if (num2 <= 0)
                {
                    num2++;
                }
                // Compares against the player's coin balance widened to long, so a large unsigned
                // balance cannot turn negative in the comparison.
                if ((long)num2 <= (long)((ulong)GlobalData.GetInstance.XianBi))
                {
                    // The repair-all command is sent without an item id, unlike the single-repair
                    // command, which sets up_id.
                    UIBase.CreateMakeSure("一键修理会额外花费百分之20，修理全部装备将花费" + num2.ToString() + "仙币，你确定要继续吗", "Quick repairing cost an extra 20 percent, repairing cost " + num2.ToString() + " gold coins. Are you sure to continue", delegate
                    {
                        NetClient.ClientSendCommand(new ItemClientCmd.stEquipFixPropertyClientCmd(), false);
                    }, false, null, false, 1);
                    return;
                }
                // When the player is short of coins, the cost is spoken and no command is sent.
                GlobalBehaviour.GetInstance.PlayTts("仙币不足" + num2.ToString(), "XianBi is less than " + num2.ToString(), null);
                return;
            }
            else
            {
                GlobalBehaviour.GetInstance.PlayTts("没有需要修理的装备", "No equipment to be repaired", null);
            }
        };

        // The option list is created last and hidden, so it is reachable only through a slot click
        // and not through normal menu navigation.
        this.toolOptionList = this.CreateMenu();
        base.HideMenu(this.toolOptionList);
        // Fills equipArray before the first focus, so the focus handlers speak real contents.
        this.UpdateEquips();
        base.FocusCurMenu();
    }

    /// <summary>
    /// Installs the focus handler for one slot; cn and en are the slot labels spoken before the
    /// item details.
    /// </summary>
    private void SetOnFocus(int idx, string cn, string en)
    {
        this.menuArray[idx].onfocus = delegate
        {
            // The slot contents are read when focus arrives, not when the handler is installed, so
            // speech follows the latest UpdateEquips.
            if (this.equipArray[idx] != null)
            {
                ObjectBase @object = CTableManagerSys.GetObjectBase(this.equipArray[idx].dwObjectID);
                // Local copies are passed by reference, so SetEquipInfoStr extends the copies and
                // the captured labels stay unchanged for the next focus.
                string cn2 = cn;
                string en2 = en;
                this.SetEquipInfoStr(ref cn2, ref en2, @object, this.equipArray[idx]);
                GlobalBehaviour.GetInstance.PlayTts(cn2, en2, null);
                return;
            }
            // An empty slot speaks the label followed by the empty marker.
            GlobalBehaviour.GetInstance.PlayTts(cn + "空", en + " is empty", null);
        };
    }

    /// <summary>
    /// Assigned as onback to every option entry, so backing out of the option list returns to the
    /// slot menu that opened it.
    /// </summary>
    private void OnOptionBack()
    {
        base.JumpMenu(this.menuArray[this.curIndex], true, false);
    }

    /// <summary>
    /// Rebuilds toolOptionList for the item in slot curIndex and moves focus into it. Entries are
    /// added in a fixed order, and the order decides what the player hears while scrolling.
    /// </summary>
    private void OnClickEquip()
    {
        ItemClientCmd.stClientObject obj = this.equipArray[this.curIndex];
        if (obj == null)
        {
            // An empty slot leaves the option list untouched and does not move focus.
            return;
        }
        // Clears the previous item's entries before rebuilding, so options from another slot never
        // mix in.
        base.DelAllMenu(this.toolOptionList);
        ObjectBase item = CTableManagerSys.GetObjectBase(obj.dwObjectID);
        // Items of type 226 get no Undress button.
        if (item.dwType != 226)
        {
            this.CreateMenuButton("脱下", "Undress", this.toolOptionList, new Action(this.OnUndress));
        }
        this.CreateMenu("穿戴等级" + item.dwMinLevel.ToString(), "Dress level " + item.dwMinLevel.ToString(), this.toolOptionList);
        // Type 226 gets an Evolution entry that hands the menu and the item to
        // ShengBingLayer.onClickEvolution.
        if (226 == item.dwType)
        {
            UIBase.Menu menuJinHua = this.CreateMenu("进化", "Evolution", this.toolOptionList);
            menuJinHua.onclick = delegate
            {
                ShengBingLayer.onClickEvolution(this, menuJinHua, obj);
            };
        }
        // Types 225 and 226 show only the table description instead of the per-stat entries below.
        if (item.dwType == 225 || item.dwType == 226)
        {
            this.CreateMenu(item.strDesc, item.strDesc, this.toolOptionList);
        }
        else
        {
            // cmo holds per-stat two-element arrays; clicking a stat entry speaks element 0 and
            // element 1 joined by a dash.
            ClientMakeObj cmo = CTableManagerSys.GetMakeObj(item.dwID);
            // Each stat gets an entry only when the item's own value is positive; the entry text
            // shows the item's value, and its click speaks the table range.
            if (obj.maxhp > 0u)
            {
                this.CreateMenu("生命+" + obj.maxhp.ToString(), "hp + " + obj.maxhp.ToString(), this.toolOptionList).onclick = delegate
                {
                    GlobalBehaviour.GetInstance.PlayTts(string.Format("{0}-{1}", cmo.maxhp[0], cmo.maxhp[1]), string.Format("{0}-{1}", cmo.maxhp[0], cmo.maxhp[1]), null);
                };
            }
            if (obj.atk > 0u)
            {
                this.CreateMenu("攻击+" + obj.atk.ToString(), "attack + " + obj.atk.ToString(), this.toolOptionList).onclick = delegate
                {
                    GlobalBehaviour.GetInstance.PlayTts(string.Format("{0}-{1}", cmo.atk[0], cmo.atk[1]), string.Format("{0}-{1}", cmo.atk[0], cmo.atk[1]), null);
                };
            }
            if (obj.pdef > 0u)
            {
                this.CreateMenu("物防+" + obj.pdef.ToString(), "physical defence + " + obj.pdef.ToString(), this.toolOptionList).onclick = delegate
                {
                    GlobalBehaviour.GetInstance.PlayTts(string.Format("{0}-{1}", cmo.pdef[0], cmo.pdef[1]), string.Format("{0}-{1}", cmo.pdef[0], cmo.pdef[1]), null);
                };
            }
            if (obj.mdef > 0u)
            {
                this.CreateMenu("法防+" + obj.mdef.ToString(), "magical defence + " + obj.mdef.ToString(), this.toolOptionList).onclick = delegate
                {
                    GlobalBehaviour.GetInstance.PlayTts(string.Format("{0}-{1}", cmo.mdef[0], cmo.mdef[1]), string.Format("{0}-{1}", cmo.mdef[0], cmo.mdef[1]), null);
                };
            }
            if (obj.atrating > 0)
            {
                this.CreateMenu("命中+" + obj.atrating.ToString(), "hit rate + " + obj.atrating.ToString(), this.toolOptionList).onclick = delegate
                {
                    GlobalBehaviour.GetInstance.PlayTts(string.Format("{0}-{1}", cmo.atrating[0], cmo.atrating[1]), string.Format("{0}-{1}", cmo.atrating[0], cmo.atrating[1]), null);
                };
            }
            if (obj.akdodge > 0)
            {
                this.CreateMenu("躲避+" + obj.akdodge.ToString(), "avoid + " + obj.akdodge.ToString(), this.toolOptionList).onclick = delegate
                {
                    GlobalBehaviour.GetInstance.PlayTts(string.Format("{0}-{1}", cmo.akdodge[0], cmo.akdodge[1]), string.Format("{0}-{1}", cmo.akdodge[0], cmo.akdodge[1]), null);
                };
            }
            if (obj.hpr > 0)
            {
                this.CreateMenu("生命回复+" + obj.hpr.ToString(), "hp recover + " + obj.hpr.ToString(), this.toolOptionList).onclick = delegate
                {
                    GlobalBehaviour.GetInstance.PlayTts(string.Format("{0}-{1}", cmo.hpr[0], cmo.hpr[1]), string.Format("{0}-{1}", cmo.hpr[0], cmo.hpr[1]), null);
                };
            }
            if (obj.bang > 0)
            {
                this.CreateMenu("暴击+" + obj.bang.ToString(), "crit + " + obj.bang.ToString(), this.toolOptionList).onclick = delegate
                {
                    GlobalBehaviour.GetInstance.PlayTts(string.Format("{0}-{1}", cmo.bang[0], cmo.bang[1]), string.Format("{0}-{1}", cmo.bang[0], cmo.bang[1]), null);
                };
            }
            if (obj.bangdef > 0)
            {
                this.CreateMenu("暴击抗性+" + obj.bangdef.ToString(), "crit resistance + " + obj.bangdef.ToString(), this.toolOptionList).onclick = delegate
                {
                    GlobalBehaviour.GetInstance.PlayTts(string.Format("{0}-{1}", cmo.bangdef[0], cmo.bangdef[1]), string.Format("{0}-{1}", cmo.bangdef[0], cmo.bangdef[1]), null);
                };
            }
            if (obj.xiXue > 0)
            {
                this.CreateMenu("吸血+" + obj.xiXue.ToString(), "hp suck + " + obj.xiXue.ToString(), this.toolOptionList).onclick = delegate
                {
                    GlobalBehaviour.GetInstance.PlayTts(string.Format("{0}-{1}", cmo.xiXue[0], cmo.xiXue[1]), string.Format("{0}-{1}", cmo.xiXue[0], cmo.xiXue[1]), null);
                };
            }
            if (obj.hitRecovery > 0)
            {
                this.CreateMenu("击中回复+" + obj.hitRecovery.ToString(), "hit recovery + " + obj.hitRecovery.ToString(), this.toolOptionList).onclick = delegate
                {
                    GlobalBehaviour.GetInstance.PlayTts(string.Format("{0}-{1}", cmo.hitRecovery[0], cmo.hitRecovery[1]), string.Format("{0}-{1}", cmo.hitRecovery[0], cmo.hitRecovery[1]), null);
                };
            }
            if (obj.alldef > 0)
            {
                this.CreateMenu("伤害减免+" + obj.alldef.ToString(), "damage resistance + " + obj.alldef.ToString(), this.toolOptionList).onclick = delegate
                {
                    GlobalBehaviour.GetInstance.PlayTts(string.Format("{0}-{1}", cmo.alldef[0], cmo.alldef[1]), string.Format("{0}-{1}", cmo.alldef[0], cmo.alldef[1]), null);
                };
            }
            if (obj.ignorepdef > 0)
            {
                this.CreateMenu("物理穿透+" + obj.ignorepdef.ToString(), "ignore physical defence + " + obj.ignorepdef.ToString(), this.toolOptionList).onclick = delegate
                {
                    GlobalBehaviour.GetInstance.PlayTts(string.Format("{0}-{1}", cmo.ignorepdef[0], cmo.ignorepdef[1]), string.Format("{0}-{1}", cmo.ignorepdef[0], cmo.ignorepdef[1]), null);
                };
            }
            if (obj.ignoremdef > 0)
            {
                this.CreateMenu("法术穿透+" + obj.ignoremdef.ToString(), "ignore magical defence + " + obj.ignoremdef.ToString(), this.toolOptionList).onclick = delegate
                {
                    GlobalBehaviour.GetInstance.PlayTts(string.Format("{0}-{1}", cmo.ignoremdef[0], cmo.ignoremdef[1]), string.Format("{0}-{1}", cmo.ignoremdef[0], cmo.ignoremdef[1]), null);
                };
            }
            if (obj.npcdamage > 0)
            {
                this.CreateMenu("猎魔等级+" + obj.npcdamage.ToString(), "monster damage level + " + obj.npcdamage.ToString(), this.toolOptionList).onclick = delegate
                {
                    GlobalBehaviour.GetInstance.PlayTts(string.Format("{0}-{1}", cmo.npcdamage[0], cmo.npcdamage[1]), string.Format("{0}-{1}", cmo.npcdamage[0], cmo.npcdamage[1]), null);
                };
            }
            if (obj.npcdefence > 0)
            {
                this.CreateMenu("御魔等级+" + obj.npcdefence.ToString(), "monster defence level + " + obj.npcdefence.ToString(), this.toolOptionList).onclick = delegate
                {
                    GlobalBehaviour.GetInstance.PlayTts(string.Format("{0}-{1}", cmo.npcdefence[0], cmo.npcdefence[1]), string.Format("{0}-{1}", cmo.npcdefence[0], cmo.npcdefence[1]), null);
                };
            }
            if (obj.qipo > 0)
            {
                this.CreateMenu("气魄+" + obj.qipo.ToString(), "boldness + " + obj.qipo.ToString(), this.toolOptionList).onclick = delegate
                {
                    GlobalBehaviour.GetInstance.PlayTts(string.Format("{0}-{1}", cmo.qipo[0], cmo.qipo[1]), string.Format("{0}-{1}", cmo.qipo[0], cmo.qipo[1]), null);
                };
            }
            if (obj.hpaddupa > 0)
            {
                this.CreateMenu("治疗效果+" + obj.hpaddupa.ToString(), "treatment effect + " + obj.hpaddupa.ToString(), this.toolOptionList).onclick = delegate
                {
                    GlobalBehaviour.GetInstance.PlayTts(string.Format("{0}-{1}", cmo.hpaddupa[0], cmo.hpaddupa[1]), string.Format("{0}-{1}", cmo.hpaddupa[0], cmo.hpaddupa[1]), null);
                };
            }
            if (obj.hpaddupd > 0)
            {
                this.CreateMenu("受治疗效果+" + obj.hpaddupd.ToString(), "treated effect + " + obj.hpaddupd.ToString(), this.toolOptionList).onclick = delegate
                {
                    GlobalBehaviour.GetInstance.PlayTts(string.Format("{0}-{1}", cmo.hpaddupd[0], cmo.hpaddupd[1]), string.Format("{0}-{1}", cmo.hpaddupd[0], cmo.hpaddupd[1]), null);
                };
            }
            if (obj.dpddam > 0)
            {
                this.CreateMenu("物理伤害减免+" + obj.dpddam.ToString(), "physical damage resistance + " + obj.dpddam.ToString(), this.toolOptionList).onclick = delegate
                {
                    GlobalBehaviour.GetInstance.PlayTts(string.Format("{0}-{1}", cmo.dpddam[0], cmo.dpddam[1]), string.Format("{0}-{1}", cmo.dpddam[0], cmo.dpddam[1]), null);
                };
            }
            if (obj.dmddam > 0)
            {
                this.CreateMenu("法术伤害减免+" + obj.dmddam.ToString(), "magical damage resistance + " + obj.dmddam.ToString(), this.toolOptionList).onclick = delegate
                {
                    GlobalBehaviour.GetInstance.PlayTts(string.Format("{0}-{1}", cmo.dmddam[0], cmo.dmddam[1]), string.Format("{0}-{1}", cmo.dmddam[0], cmo.dmddam[1]), null);
                };
            }
            // Rate stats are stored in tenths, so 125 is shown as "12.5%" through the F1 format.
            if (obj.totalmaxhprate > 0)
            {
                string hprateStr = ((float)obj.totalmaxhprate / 10f).ToString("F1");
                this.CreateMenu("生命+" + hprateStr + "%", "hp + " + hprateStr + "%", this.toolOptionList).onclick = delegate
                {
                    // The range here passes one formatted text plus null to PlayTts, while the
                    // other stat entries pass the same text twice.
                    GlobalBehaviour.GetInstance.PlayTts(string.Format("{0}-{1}", (float)cmo.totalmaxhprate[0] / 10f, (float)cmo.totalmaxhprate[1] / 10f), null);
                };
            }
            if (obj.totalpdamrate > 0)
            {
                string pdamrateStr = ((float)obj.totalpdamrate / 10f).ToString("F1");
                this.CreateMenu("攻击+" + pdamrateStr + "%", "attack + " + pdamrateStr + "%", this.toolOptionList).onclick = delegate
                {
                    GlobalBehaviour.GetInstance.PlayTts(string.Format("{0}-{1}", (float)cmo.totalpdamrate[0] / 10f, (float)cmo.totalpdamrate[1] / 10f), null);
                };
            }
            if (obj.totalpdefrate > 0)
            {
                string pdefrateStr = ((float)obj.totalpdefrate / 10f).ToString("F1");
                this.CreateMenu("物理防御+" + pdefrateStr + "%", "physical defence + " + pdefrateStr + "%", this.toolOptionList).onclick = delegate
                {
                    GlobalBehaviour.GetInstance.PlayTts(string.Format("{0}-{1}", (float)cmo.totalpdefrate[0] / 10f, (float)cmo.totalpdefrate[1] / 10f), null);
                };
            }
            if (obj.totalmdefrate > 0)
            {
                string mdefrateStr = ((float)obj.totalmdefrate / 10f).ToString("F1");
                this.CreateMenu("法术防御+" + mdefrateStr + "%", "magical defence + " + mdefrateStr + "%", this.toolOptionList).onclick = delegate
                {
                    GlobalBehaviour.GetInstance.PlayTts(string.Format("{0}-{1}", (float)cmo.totalmdefrate[0] / 10f, (float)cmo.totalmdefrate[1] / 10f), null);
                };
            }
            if (obj.incgold > 0)
            {
                this.CreateMenu("仙币掉落+" + obj.incgold.ToString(), "gold drop + " + obj.incgold.ToString(), this.toolOptionList).onclick = delegate
                {
                    GlobalBehaviour.GetInstance.PlayTts(string.Format("{0}-{1}", cmo.incgold[0], cmo.incgold[1]), string.Format("{0}-{1}", cmo.incgold[0], cmo.incgold[1]), null);
                };
            }
            if (obj.mf > 0)
            {
                this.CreateMenu("物品掉落+" + obj.mf.ToString(), "prop drop + " + obj.mf.ToString(), this.toolOptionList).onclick = delegate
                {
                    GlobalBehaviour.GetInstance.PlayTts(string.Format("{0}-{1}", cmo.mf[0], cmo.mf[1]), string.Format("{0}-{1}", cmo.mf[0], cmo.mf[1]), null);
                };
            }
            if (obj.mvspeed > 0)
            {
                this.CreateMenu("移动速度+" + obj.mvspeed.ToString(), "move speed + " + obj.mvspeed.ToString(), this.toolOptionList).onclick = delegate
                {
                    GlobalBehaviour.GetInstance.PlayTts(string.Format("{0}-{1}", cmo.mvspeed[0], cmo.mvspeed[1]), string.Format("{0}-{1}", cmo.mvspeed[0], cmo.mvspeed[1]), null);
                };
            }
            // Speeds are scaled by 0.001 for display, so a stored 1500 reads as 1.5.
            if (obj.flySpeed > 0)
            {
                this.CreateMenu("飞行速度：" + ((float)obj.flySpeed * 0.001f).ToString("G7"), "fly speed: " + ((float)obj.flySpeed * 0.001f).ToString("G7"), this.toolOptionList).onclick = delegate
                {
                    GlobalBehaviour.GetInstance.PlayTts(string.Format("{0}-{1}", cmo.flySpeed[0], cmo.flySpeed[1]), string.Format("{0}-{1}", cmo.flySpeed[0], cmo.flySpeed[1]), null);
                };
            }
            if (obj.swimSpeed > 0)
            {
                this.CreateMenu("游泳速度：" + ((float)obj.swimSpeed * 0.001f).ToString("G7"), "swim speed: " + ((float)obj.swimSpeed * 0.001f).ToString("G7"), this.toolOptionList).onclick = delegate
                {
                    GlobalBehaviour.GetInstance.PlayTts(string.Format("{0}-{1}", cmo.swimSpeed[0], cmo.swimSpeed[1]), string.Format("{0}-{1}", cmo.swimSpeed[0], cmo.swimSpeed[1]), null);
                };
            }
        }
        // Type 226 shows bare durability and skips the refining, hole, repair and binding entries
        // below.
        if (item.dwType == 226)
        {
            this.CreateMenu("耐久" + obj.dur.ToString(), "Durability " + obj.dur.ToString(), this.toolOptionList);
        }
        else
        {
            // Types 209, 210 and 225 skip all of the upgrade and binding entries and take the else
            // branch further down.
            if (item.dwType != 209 && item.dwType != 210 && item.dwType != 225)
            {
                UIBase.Menu menu = this.CreateMenu("精炼" + obj.upgrade.ToString() + "，点击提升", "refining level " + obj.upgrade.ToString() + ", click to upgrade", this.toolOptionList);
                menu.helpId = 30031;
                menu.onclick = delegate
                {
                    // Bind values 4 and 5 are the soul-bound states, which raise the refining cap
                    // from 10 to 11; the check happens before any cost is shown.
                    if (obj.bind == 4 || obj.bind == 5)
                    {
                        if (obj.upgrade >= 11)
                        {
                            GlobalBehaviour.GetInstance.PlayMsgTts("这件装备的精炼等级已达上限", "The refining level of this equipment has reached the upper limit.", null, false);
                            return;
                        }
                    }
                    else if (obj.upgrade >= 10)
                    {
                        GlobalBehaviour.GetInstance.PlayMsgTts("这件装备的精炼等级已达上限，灵魂绑定后可以提升精炼等级上限", "The refining level of this equipment has reached the upper limit, and the upper limit of the refine level can be raised after the soul binding.", null, false);
                        return;
                    }
                    // The second argument restricts the count to unbound copies when the equipment
                    // itself is unbound (bind 0 or 2), matching the "unbound" word added to the
                    // prompt.
                    uint ownNum = GlobalData.GetInstance.GetItemNum(3702u, obj.bind == 0 || obj.bind == 2);
                    // Refining cost grows by five per level; for example, upgrade 3 needs (3 + 1)
                    // * 5 = 20 of item 3702.
                    int costNum = ((int)obj.upgrade + 1) * 5;
                    string toolName = CTableManagerSys.GetObjectBase(3702u).strName;
                    // The threshold is compared with obj.dtid. At or above it the prompt says the
                    // refine will succeed; below it the prompt states how many more failures are
                    // needed.
                    int refineMinimum = EquipLayer.GetRefineMinimum(obj.upgrade);
                    UIBase.CreateMakeSure(string.Format("当前精炼等级{0}，精炼有一定概率失败，{5}，本次精炼需要{1}个{2}{3}，你拥有{4}个，你确定要继续吗", new object[]
                    {
                        obj.upgrade,
                        costNum,
                        (obj.bind == 0 || obj.bind == 2) ? "未绑定的" : null,
                        toolName,
                        ownNum,
                        (obj.dtid >= refineMinimum) ? "本次精炼必定成功" : ("再连续失败" + (refineMinimum - obj.dtid).ToString() + "次后下次精炼必定成功")
                    }), string.Format("Current refining level {0}, refining has a certain probability of failure. {5}. This refining needs {1} {2}{3},you have {4}. Are you sure to continue", new object[]
                    {
                        obj.upgrade,
                        costNum,
                        (obj.bind == 0 || obj.bind == 2) ? "unbound " : null,
                        toolName,
                        ownNum,
                        (obj.dtid >= refineMinimum) ? "this refining will be successful" : ("After " + (refineMinimum - obj.dtid).ToString() + " consecutive failures, the next refining will be successful")
                    }), delegate
                    {
                        // SetCancelSafe is checked after confirmation, and when it returns true
                        // the refine is abandoned without any message here.
                        if (GlobalData.GetInstance.SetCancelSafe())
                        {
                            return;
                        }
                        // Ownership is checked only after the player confirms, so the prompt still
                        // appears when the material is short.
                        if ((long)((ulong)ownNum) < (long)costNum)
                        {
                            GlobalBehaviour.GetInstance.PlayTts(string.Format("{0}数量不足{1}个", toolName, costNum), string.Format("{0} count is less than {1}", toolName, costNum), null);
                            return;
                        }
                        NetClient.ClientSendCommand(new ItemClientCmd.stStarUpPropertyClientCmd
                        {
                            up_id = obj.qwThisID
                        }, false);
                    }, false, null, false, 1);
                };
                // Refining bonuses are gathered into one entry instead of one entry per stat.
                if (obj.star_maxhp > 0u || obj.star_atk > 0u || obj.star_pdef > 0u || obj.star_mdef > 0u || obj.star_qipo > 0u)
                {
                    string name = null;
                    string enName = null;
                    if (obj.star_maxhp > 0u)
                    {
                        // Each part starts with a separator, so the first separator is removed
                        // below; name and enName are appended together, so both are non-null or
                        // both null.
                        name = name + "，精炼生命+" + obj.star_maxhp.ToString();
                        enName = enName + ",refine hp + " + obj.star_maxhp.ToString();
                    }
                    if (obj.star_atk > 0u)
                    {
                        name = name + "，精炼攻击+" + obj.star_atk.ToString();
                        enName = enName + ",refine attack + " + obj.star_atk.ToString();
                    }
                    if (obj.star_pdef > 0u)
                    {
                        name = name + "，精炼物防+" + obj.star_pdef.ToString();
                        enName = enName + ",refine physical defence + " + obj.star_pdef.ToString();
                    }
                    if (obj.star_mdef > 0u)
                    {
                        name = name + "，精炼法防+" + obj.star_mdef.ToString();
                        enName = enName + ",refine magical defence + " + obj.star_mdef.ToString();
                    }
                    if (obj.star_qipo > 0u)
                    {
                        name = name + "，精炼气魄+" + obj.star_qipo.ToString();
                        enName = enName + ",refine boldness + " + obj.star_qipo.ToString();
                    }
                    if (name != null)
                    {
                        this.CreateMenu(name.Remove(0, 1), enName.Remove(0, 1), this.toolOptionList);
                    }
                }
                // Hole entries appear for types below 222, and for types 222 to 224 only when the
                // wear level is at least 90.
                if (item.dwType < 222 || (item.dwType < 225 && item.dwMinLevel >= 90))
                {
                    // Soul-bound equipment shows four holes, and other equipment shows three.
                    int num = (obj.bind == 4 || obj.bind == 5) ? 4 : 3;
                    for (int i = 0; i < num; i++)
                    {
                        // Each hole value packs a gem object id in its low 16 bits and a bind
                        // value in its high 16 bits. For example, 0x00020F0A holds gem id 0x0F0A
                        // and bind 2.
                        uint num2 = obj.hole[i] & 65535u;
                        // A low half of 0 means the hole is not opened yet; 65535 means it is open
                        // and empty; any other value is the id of the inlaid gem.
                        if (num2 == 0u)
                        {
                            UIBase.Menu menu2 = this.CreateMenu("孔" + (i + 1).ToString() + "未开启，点击开孔", "Hole " + (i + 1).ToString() + " is locked, click to unlock", this.toolOptionList);
                            menu2.helpId = 30127;
                            menu2.onclick = delegate
                            {
                                ObjectBase holeTool = CTableManagerSys.GetObjectBase(3704u);
                                // Hole opening cost scales with rarity and the next hole number;
                                // for example, dwRareSign 2 with holeCount 1 gives 2 * 2 * 10 = 40
                                // of item 3704.
                                int holeCost = item.dwRareSign * (obj.holeCount + 1) * 10;
                                uint holeToolNum = GlobalData.GetInstance.GetItemNum(3704u, obj.bind == 0 || obj.bind == 2);
                                UIBase.CreateMakeSure(string.Format("开启第{0}个孔需要{1}个{2}{3}，你拥有{4}，你确定要继续吗", new object[]
                                {
                                    obj.holeCount + 1,
                                    holeCost,
                                    (obj.bind == 0 || obj.bind == 2) ? "未绑定的" : null,
                                    holeTool.strName,
                                    holeToolNum
                                }), string.Format("Unlock the {0} hole requires {1} {2}{3},you have {4}.Are you sure to continue", new object[]
                                {
                                    obj.holeCount + 1,
                                    holeCost,
                                    (obj.bind == 0 || obj.bind == 2) ? "unbound " : null,
                                    holeTool.strName,
                                    holeToolNum
                                }), delegate
                                {
                                    NetClient.ClientSendCommand(new ItemClientCmd.stMakeHoleEquipPropertyClientCmd
                                    {
                                        up_id = obj.qwThisID
                                    }, false);
                                }, false, null, false, 1);
                            };
                        }
                        else if (num2 == 65535u)
                        {
                            // A byte copy of the hole index is captured for the command, so each
                            // entry sends its own position.
                            byte index = (byte)i;
                            UIBase.Menu menu3 = this.CreateMenu("孔" + (i + 1).ToString() + "未镶嵌，点击镶嵌", "Hole " + (i + 1).ToString() + " is unInlayed, click to inlay", this.toolOptionList);
                            menu3.helpId = 30030;
                            menu3.onclick = delegate
                            {
                                // Opens the item picker, filtered by the predicate below; the
                                // chosen gem is sent with this hole's index.
                                GlobalBehaviour.GetInstance.LoadUI<SelectProp>().SetFilterAction(delegate(ItemClientCmd.stClientObject x)
                                {
                                    // Unbound equipment (bind 0 or 2) accepts only unbound gems,
                                    // while bound equipment accepts any; every candidate must also
                                    // pass CanInLay for this equipment type.
                                    return (obj.bind != 0 && obj.bind != 2 || (x.bind == 0 || x.bind == 2)) && GlobalData.GetInstance.CanInLay(item.dwType, x.dwObjectID);
                                }, delegate(ItemClientCmd.stClientObject sel)
                                {
                                    NetClient.ClientSendCommand(new ItemClientCmd.stEnchasePropertyClientCmd
                                    {
                                        up_id = obj.qwThisID,
                                        gem_id = sel.qwThisID,
                                        index = index
                                    }, false);
                                }, true, false, false);
                            };
                        }
                        else
                        {
                            ObjectBase gem = CTableManagerSys.GetObjectBase(num2);
                            // The high half is the gem's bind value, which GetBindType turns into
                            // text placed after the gem name.
                            uint num3 = obj.hole[i] >> 16;
                            byte index = (byte)i;
                            UIBase.Menu menu4 = this.CreateMenu(string.Format("孔{0}，{1}{2}，{3}，点击拆卸", new object[]
                            {
                                i + 1,
                                gem.strName,
                                GlobalData.GetInstance.GetBindType((byte)num3),
                                gem.strDesc
                            }), string.Format("Hole {0}, {1}{2}.{3} Click to take out", new object[]
                            {
                                i + 1,
                                gem.strName,
                                GlobalData.GetInstance.GetBindType((byte)num3),
                                gem.strDesc
                            }), this.toolOptionList);
                            // Clicking a filled hole sends the removal command at once, with no
                            // confirmation step.
                            menu4.onclick = delegate
                            {
                                NetClient.ClientSendCommand(new ItemClientCmd.stDeEnchasePropertyClientCmd
                                {
                                    up_id = obj.qwThisID,
                                    index = index
                                }, false);
                            };
                        }
                    }
                }
                // Durability entries are shown only for items with a positive maximum; the "click
                // to repair" suffix appears only while dur is below maxdur.
                if (obj.maxdur > 0)
                {
                    UIBase.Menu menu5 = this.CreateMenu("耐久" + obj.dur.ToString() + "，上限" + obj.maxdur.ToString() + ((obj.dur < obj.maxdur) ? "，点击修理" : null), "Durability " + obj.dur.ToString() + ",Max durability" + obj.maxdur.ToString() + ((obj.dur < obj.maxdur) ? ". Click to repair" : null), this.toolOptionList);
                    menu5.helpId = 30032;
                    menu5.onclick = delegate
                    {
                        if (obj.dur < obj.maxdur)
                        {
                            // Single repair charges a tenth of level times missing durability,
                            // using integer division. Level 50 missing 7 costs 35; level 5 missing
                            // 1 gives 0, which is raised to 1.
                            int num4 = item.dwMinLevel * (obj.maxdur - obj.dur) / 10;
                            if (num4 <= 0)
                            {
                                num4++;
                            }
                            // Unlike repair all, this path does not compare the cost with the coin
                            // balance before asking.
                            UIBase.CreateMakeSure("修理此装备将花费" + num4.ToString() + "仙币，你确定要继续吗", "Repairing cost " + num4.ToString() + " gold coins. Are you sure to continue", delegate
                            {
                                NetClient.ClientSendCommand(new ItemClientCmd.stEquipFixPropertyClientCmd
                                {
                                    up_id = obj.qwThisID
                                }, false);
                            }, false, null, false, 1);
                        }
                    };
                }
                if (!string.IsNullOrEmpty(obj.maker))
                {
                    this.CreateMenu(obj.maker + "制作", "Made by " + obj.maker, this.toolOptionList);
                }
                // Binding applies to every type that reaches here except 226, which is already
                // excluded above.
                if (item.dwType != 226)
                {
                    // Bind 1 and 3 are bound but not soul bound; confirming moves 1 to 4 and 3 to
                    // 5.
                    if (obj.bind == 1 || obj.bind == 3)
                    {
                        UIBase.Menu menu6 = this.CreateMenu("已绑定,点击进行灵魂绑定", "Bound, click to soul bind", this.toolOptionList);
                        menu6.helpId = 30124;
                        menu6.onclick = delegate
                        {
                            if (GlobalData.GetInstance.SetCancelSafe())
                            {
                                return;
                            }
                            string strName = CTableManagerSys.GetObjectBase(3701u).strName;
                            // The soul-binding cost is a tenth of the wear level with a floor of
                            // one; level 75 needs 7 and level 5 needs 1 of item 3701.
                            UIBase.CreateMakeSure("灵魂绑定后精炼上限+1，孔位+1，灵魂绑定需要消耗" + Math.Max(1, item.dwMinLevel / 10).ToString() + "个" + strName + "，你确定要继续吗", "After the soul is bound, the refining limit is +1, the max hole count is +1, and the soul binding needs " + Math.Max(1, item.dwMinLevel / 10).ToString() + " " + strName + ". Are you sure to continue", delegate
                            {
                                NetClient.ClientSendCommand(new ItemClientCmd.stBindEquipPropertyClientCmd
                                {
                                    up_id = obj.qwThisID,
                                    bind = ((obj.bind == 1) ? (byte)4 : (byte)5)
                                }, false);
                            }, false, null, false, 1);
                        };
                    }
                    else if (obj.bind == 4 || obj.bind == 5)
                    {
                        this.CreateMenu("已灵魂绑定", "Soul bound", this.toolOptionList);
                    }
                    else
                    {
                        // Bind 0 and 2 are unbound; confirming moves 0 to 1 and 2 to 3, the same
                        // transitions the soul-binding branch starts from.
                        this.CreateMenu("未绑定,点击进行绑定", "unbound, click to bind", this.toolOptionList).onclick = delegate
                        {
                            if (GlobalData.GetInstance.SetCancelSafe())
                            {
                                return;
                            }
                            UIBase.CreateMakeSure("绑定装备后将不能进行交易，但可以使用绑定的道具来提升此装备，你确定要继续吗", "bound equipment will not be able to trade, but it can be used to enhance the equipment with bound props. Are you sure to continue", delegate
                            {
                                NetClient.ClientSendCommand(new ItemClientCmd.stBindEquipPropertyClientCmd
                                {
                                    up_id = obj.qwThisID,
                                    bind = ((obj.bind == 0) ? (byte)1 : (byte)3)
                                }, false);
                            }, false, null, false, 1);
                        };
                    }
                }
            }
            else
            {
                // Item 3581 of types 209, 210 or 225 gets an unlabeled entry that speaks its
                // expiry time when focused.
                if (obj.dwObjectID == 3581u)
                {
                    this.CreateMenu(null, null, this.toolOptionList).onfocus = delegate
                    {
                        // The expiry timestamp is stored split across the two durability fields,
                        // with maxdur as the high 16 bits and dur as the low 16 bits; for example,
                        // maxdur 0x6500 and dur 0x1234 give 0x65001234.
                        uint num4 = (uint)obj.maxdur << 16 | obj.dur;
                        // A timestamp at or before the current game time is spoken as expired;
                        // otherwise the difference is formatted as remaining time.
                        if (num4 <= CGameTime.Instance.GetTimestamp())
                        {
                            GlobalBehaviour.GetInstance.PlayTts("已过期", "Expired", null);
                            return;
                        }
                        string timeRemain = CGameTime.Instance.GetTimeRemain(num4 - CGameTime.Instance.GetTimestamp());
                        GlobalBehaviour.GetInstance.PlayTts(timeRemain + "后过期", "Expires in " + timeRemain, null);
                    };
                }
            }
        }
        // For the evolution types, the table's maxhp value serves as the required material count
        // shown in the prompt.
        if (item.maxhp > 0u)
        {
            if (item.dwType == 209)
            {
                this.CreateMenuButton("进化", "Evolution", this.toolOptionList, delegate
                {
                    string strName = CTableManagerSys.GetObjectBase(5351u).strName;
                    // The evolution target is named by the next object id after this item's table
                    // id.
                    string strName2 = CTableManagerSys.GetObjectBase(item.dwID + 1u).strName;
                    uint itemNum = GlobalData.GetInstance.GetItemNum(5351u, false);
                    UIBase.CreateMakeSure(string.Format("进化为{0}需要{1}个{2}，你当前拥有{3}个，进化后飞行速度加1，你确定要进化吗", new object[]
                    {
                        strName2,
                        item.maxhp,
                        strName,
                        itemNum
                    }), string.Format("Evolution to {0} requires {1} {2}, you currently have {3} , arfter evolution, fly speed will be increased by 1. Are you sure to evolve", new object[]
                    {
                        strName2,
                        item.maxhp,
                        strName,
                        itemNum
                    }), delegate
                    {
                        // All three evolution branches send the same command with action 1 and the
                        // equipment's instance id; they differ only in material id and prompt
                        // text.
                        NetClient.ClientSendCommand(new ItemClientCmd.stHorseSpeedUpPropertyClientCmd
                        {
                            action = 1,
                            horseID = obj.qwThisID
                        }, false);
                    }, false, null, false, 1);
                }).helpId = 30033;
            }
            else if (item.dwType == 210)
            {
                this.CreateMenuButton("进化", "Evolution", this.toolOptionList, delegate
                {
                    string strName = CTableManagerSys.GetObjectBase(5352u).strName;
                    string strName2 = CTableManagerSys.GetObjectBase(item.dwID + 1u).strName;
                    uint itemNum = GlobalData.GetInstance.GetItemNum(5352u, false);
                    UIBase.CreateMakeSure(string.Format("进化为{0}需要{1}个{2}，你当前拥有{3}个，进化后游泳速度加1，你确定要进化吗", new object[]
                    {
                        strName2,
                        item.maxhp,
                        strName,
                        itemNum
                    }), string.Format("Evolution to {0} requires {1} {2}, you currently have {3} , arfter evolution, swim speed will be increased by 1. Are you sure to evolve", new object[]
                    {
                        strName2,
                        item.maxhp,
                        strName,
                        itemNum
                    }), delegate
                    {
                        NetClient.ClientSendCommand(new ItemClientCmd.stHorseSpeedUpPropertyClientCmd
                        {
                            action = 1,
                            horseID = obj.qwThisID
                        }, false);
                    }, false, null, false, 1);
                }).helpId = 30034;
            }
            else
            {
                if (item.dwType == 225)
                {
                    this.CreateMenuButton("进化", "Evolution", this.toolOptionList, delegate
                    {
                        string strName = CTableManagerSys.GetObjectBase(5353u).strName;
                        string strName2 = CTableManagerSys.GetObjectBase(item.dwID + 1u).strName;
                        uint itemNum = GlobalData.GetInstance.GetItemNum(5353u, false);
                        UIBase.CreateMakeSure(string.Format("进化为{0}需要{1}个{2}，你当前拥有{3}个，进化后宠物携带上限+1，出战宠物为主人附加生命上限比例+0.1，你确定要进化吗", new object[]
                        {
                            strName2,
                            item.maxhp,
                            strName,
                            itemNum
                        }), string.Format("Evolution to {0} requires {1} {2}, you currently have {3} , arfter evolution, the pet's maximum carrying capacity will be increased by 1, the rate of additional Max HP will be increased by 0.1. Are you sure to evolve", new object[]
                        {
                            strName2,
                            item.maxhp,
                            strName,
                            itemNum
                        }), delegate
                        {
                            NetClient.ClientSendCommand(new ItemClientCmd.stHorseSpeedUpPropertyClientCmd
                            {
                                action = 1,
                                horseID = obj.qwThisID
                            }, false);
                        }, false, null, false, 1);
                    });
                }
            }
        }
        // Every item ends with a Share entry that links this specific instance by qwThisID.
        this.CreateMenuButton("分享", "Share", this.toolOptionList, delegate
        {
            PlatformAdaptManage.GetInstance.CopyLinkDataToClipboard("[" + item.strName + "]", ChatClientCmd.eChatLinkType.OBJECT, obj.qwThisID, true);
        }).helpId = 30034;
        // onback is wired after all entries exist, so backing out of any option returns to the
        // originating slot.
        for (int k = 0; k < this.toolOptionList.menuList.Count; k++)
        {
            this.toolOptionList.menuList[k].onback = new Action(this.OnOptionBack);
        }
        // Focus goes back to the saved cursor position, which is 0 after a slot click and the
        // previous position after an UpdateEquips rebuild.
        if (this.toolOptionList.menuList.Count > 0)
        {
            base.JumpMenu(this.toolOptionList.menuList[this.toolOptionList.curIndex], true, false);
        }
    }

    /// <summary>
    /// Sends the command to move the item in slot curIndex out of the equipment, then returns focus
    /// to that slot menu.
    /// </summary>
    private void OnUndress()
    {
        // Stops when the bag cannot take one more item; no command is sent.
        if (GlobalData.GetInstance.IsBagFull(1))
        {
            return;
        }
        // Slot 11 is the Aircraft slot. If the role is flying, a change out of the flying move
        // state is requested before the item is removed.
        if (this.curIndex == 11 && RoleController.GetInstance != null && RoleController.GetInstance.MoveState == RoleController.MoveStateEnum.Fly)
        {
            RoleController.GetInstance.ReqChangeHorse(RoleController.MoveStateEnum.Fly, 0, 0, true, false);
        }
        // The destination is location 1 with table 0 and coordinates 0, 0, leaving placement to
        // the server.
        ItemClientCmd.stSwapObjectPropertyClientCmd stSwapObjectPropertyClientCmd = new ItemClientCmd.stSwapObjectPropertyClientCmd();
        stSwapObjectPropertyClientCmd.qwThisID = this.equipArray[this.curIndex].qwThisID;
        stSwapObjectPropertyClientCmd.dst = new ItemClientCmd.stObjectLocation();
        stSwapObjectPropertyClientCmd.dst.x = 0;
        stSwapObjectPropertyClientCmd.dst.dwTableID = 0u;
        stSwapObjectPropertyClientCmd.dst.y = 0;
        stSwapObjectPropertyClientCmd.dst.dwLocation = 1u;
        NetClient.ClientSendCommand(stSwapObjectPropertyClientCmd, false);
        // Focus returns to the slot menu right away; equipArray still holds the item until the
        // next UpdateEquips.
        base.JumpMenu(this.menuArray[this.curIndex], false, false);
    }

    /// <summary>
    /// Rebuilds equipArray from the dressed-equipment dictionary and refreshes the option list if
    /// the player is inside it.
    /// </summary>
    public void UpdateEquips()
    {
        // Clears every slot first, so items no longer dressed disappear instead of lingering.
        for (int i = 0; i < this.equipArray.Length; i++)
        {
            this.equipArray[i] = null;
        }
        foreach (KeyValuePair<uint, ItemClientCmd.stClientObject> current in GlobalData.GetInstance.dressedEquipDict)
        {
            ObjectBase @object = CTableManagerSys.GetObjectBase(current.Value.dwObjectID);
            // Entries whose object id has no table row are skipped.
            if (@object != null)
            {
                // Unmapped equip types return int.MaxValue and are skipped; if two items map to
                // one slot, the later one in dictionary order wins.
                int num = this.EquipTypeToIndex(@object.dwEquipType);
                if (num != 2147483647)
                {
                    this.equipArray[num] = current.Value;
                }
            }
        }
        // If focus sits in the option list, it is rebuilt for the same curIndex so shown values
        // follow the server update.
        if (base.IsFocusInMenu(this.toolOptionList))
        {
            this.OnClickEquip();
        }
    }

    /// <summary>
    /// Maps an item's equip type onto the slot indices labelled in Init.
    /// </summary>
    private int EquipTypeToIndex(byte equipType)
    {
        // Types 1 to 8 map to indices 0 to 7, from Weapon through Ring.
        if (equipType < 9)
        {
            return (int)(equipType - 1);
        }
        // Type 9 goes to the Aircraft slot and type 10 to the Water bead slot, after the three
        // slots filled by types 16 to 18.
        if (equipType == 9)
        {
            return 11;
        }
        if (equipType == 10)
        {
            return 12;
        }
        // Types 16, 17 and 18 become 8, 9 and 10: Cloak, Token and Badge.
        if (equipType >= 16 && equipType <= 18)
        {
            return (int)(equipType - 8);
        }
        // Type 19 is Tamer token and type 20 is Sacred instrument, the last two slots.
        if (equipType == 19)
        {
            return 13;
        }
        if (equipType == 20)
        {
            return 14;
        }
        // Sentinel for types with no slot; UpdateEquips compares against this same value.
        return 2147483647;
    }

    /// <summary>
    /// Extends the spoken slot label in place with the item name, quality, any durability warning
    /// and the description.
    /// </summary>
    private void SetEquipInfoStr(ref string cn, ref string en, ObjectBase obj, ItemClientCmd.stClientObject item)
    {
        // Quality text comes from the item's rarity value.
        string stateStr = GlobalData.GetInstance.GetStateStr(obj.dwRareSign);
        cn = cn + obj.strName + "，品质" + stateStr;
        en = en + " is " + obj.strName + ", quality " + stateStr;
        // Durability warnings apply only to items with a positive maximum, excluding item 3581 and
        // equip type 20; item 3581 keeps an expiry time in those fields instead.
        if (item.maxdur > 0 && item.dwObjectID != 3581u && 20 != obj.dwEquipType)
        {
            // Zero durability gives the broken warning; 1 to 19 gives the low-durability warning;
            // 20 or more adds nothing.
            if (item.dur == 0)
            {
                cn += "，装备耐久为0，附加属性已失效，请修理";
                en += ", the equip has been broken, please repair it";
            }
            else if ((int)item.dur < 20)
            {
                cn += "，装备耐久不足，请及时修理";
                en += ",durability of the equip is too lower, please repair it in time";
            }
        }
        // The description is appended last, after any warning.
        cn = cn + "，" + obj.strDesc;
        en = en + "," + obj.strDesc;
    }

    /// <summary>
    /// Returns the threshold that OnClickEquip compares with obj.dtid to decide whether the next
    /// refine is certain. It is computed as 1000 divided by a per-level divisor.
    /// </summary>
    public static int GetRefineMinimum(byte upgrade)
    {
        // At level 0 the threshold is 0, so any dtid meets it.
        if (upgrade == 0)
        {
            return 0;
        }
        int num = 0;
        if (upgrade == 1)
        {
            // Level 1 gives 1000 / 500 = 2, and level 2 gives 1000 / 200 = 5.
            num = 500;
        }
        else
        {
            if (upgrade == 2)
            {
                num = 200;
            }
            else
            {
                // For levels 3 to 9 the divisor shrinks by ten per level: level 3 gives 70, so
                // 1000 / 70 = 14, and level 9 gives 10, so 100.
                if (upgrade <= 9)
                {
                    num = (10 - (int)upgrade) * 10;
                }
                else
                {
                    // For levels 10 to 14 the divisor is 19 minus the level: level 10 gives 1000 /
                    // 9 = 111, and level 14 gives 1000 / 5 = 200.
                    if (upgrade < 15)
                    {
                        num = 19 - (int)upgrade;
                    }
                }
            }
        }
        // Integer division truncates, so 1000 / 70 yields 14, not 14.29.
        return 1000 / num;
    }
}
