/*
 * Shared base for pet layers that builds voiced submenus describing the pet selected by curId.
 * Derived layers supply the pet dictionary through DictPet and set curId and curPetMenu. Each
 * submenu reads curPet when it gains focus, so its speech follows whichever pet is current at that
 * moment, not the pet current when the menu was built. Going back from an option submenu returns
 * to the selected entry of curPetMenu. A static table of last-use times, shared by all instances,
 * drives the cooldown text for beast control skills.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using dreamland;

public class PetLayerBase : UIBase
{
    /// <summary>
    /// Last use time per skill id, read by getSkillLeftSeconds; being static, the times outlive any
    /// single layer instance.
    /// </summary>
    internal static Dictionary<uint, DateTime> dictLastUseYuShouSKillTime = new Dictionary<uint, DateTime>();

    protected uint curId = 0;
    protected UIBase.Menu curPetMenu;

    /// <summary>
    /// Serves as onback for each option submenu: it returns focus to the child at curIndex when
    /// curPetMenu has children, and otherwise to curPetMenu itself.
    /// </summary>
    protected void OnOptionBack()
    {
        if (curPetMenu.menuList.Count > 0)
        {
            JumpMenu(curPetMenu.menuList[curPetMenu.curIndex]);
        }
        else
        {
            JumpMenu(curPetMenu);
        }
    }

    /// <summary>
    /// Yields the default value when curId is not in DictPet, so curId must name a listed pet
    /// before any submenu gains focus.
    /// </summary>
    internal Pet curPet
    {
        get
        {
            Pet pet;
            DictPet.TryGetValue(curId, out pet);
            return pet;
        }
    }

    /// <summary>
    /// A get-only auto-property that is never assigned in this class, so it is null unless a
    /// derived class overrides it.
    /// </summary>
    protected virtual Dictionary<uint, Pet> DictPet
    {
        get;
    }

    /// <summary>
    /// Returns the whole seconds left on a skill's cooldown, or 0 when the skill is missing from
    /// the table, has never been used, or is ready. Example: an interval of 30000 ms used 12.6 s
    /// ago leaves 17.4 s, which is cast down to 17; less than one second left also yields 0.
    /// </summary>
    internal static int getSkillLeftSeconds(uint idSkill)
    {
        SkillBase skillBase = CTableManagerSys.GetSkillBase(idSkill, 1);
        Debug.Assert(skillBase != null);
        if (skillBase==null)
        {
            return 0;
        }
        DateTime dtLastUseSkill;
        if (!dictLastUseYuShouSKillTime.TryGetValue(idSkill, out dtLastUseSkill))
        {
            return 0;
        }
        // Stored times must come from the same local DateTime.Now clock that this comparison uses.
        DateTime dtNow = DateTime.Now;
        DateTime dtNextTime = dtLastUseSkill.AddMilliseconds(skillBase.dwIntervalTime);
        if (dtNow > dtNextTime)
        {
            return 0;
        }

        return (int)(dtNextTime - dtNow).TotalSeconds;
    }

    /// <summary>
    /// Returns the attribute submenu to the caller; its entries have no fixed text, speak their
    /// value on focus and speak an explanation on click.
    /// </summary>
    internal Menu createMenuAttr(Menu toolOptionList)
    {
        Menu menuAttr = CreateMenu("属性信息", "Attribute info", toolOptionList);
        menuAttr.onback = OnOptionBack;
        Menu menuHp = CreateMenu(null, null, menuAttr);
        menuHp.onfocus = () =>
        {
            GlobalBehaviour.GetInstance.PlayTts("生命上限" + curPet.max_hp, "Max HP: " + curPet.max_hp);
        };
        menuHp.onclick = () =>
        {
            GlobalBehaviour.GetInstance.PlayTts("宠物生命上限受宠物生命资质和人物生命上限影响", "Pet Max HP is affected by pet HP talent and role Max HP");
        };

        Menu menuHpAuto = CreateMenu(null, null, menuAttr);
        menuHpAuto.onfocus = () =>
        {
            GlobalBehaviour.GetInstance.PlayTts(string.Format("生命回复{0}", curPet.auto_restitute_hp), string.Format("HP resume: {0}", curPet.auto_restitute_hp));
        };
        menuHpAuto.onclick = () =>
        {
            GlobalBehaviour.GetInstance.PlayTts("宠物生命回复受宠物生命资质和宠物攻击资质影响", "Pet HP resume is affected by pet HP talent and pet Attack talent");
        };

        Menu menuAtk = CreateMenu(null, null, menuAttr);
        menuAtk.onfocus = () =>
        {
            GlobalBehaviour.GetInstance.PlayTts(string.Format("攻击{0}", curPet.atk), string.Format("Attack: {0}", curPet.atk));
        };
        menuAtk.onclick = () =>
        {
            GlobalBehaviour.GetInstance.PlayTts("宠物攻击受宠物攻击资质和人物攻击影响", "Pet Attack is affected by pet Attack talent and role Attack");
        };
        Menu menuPddef = CreateMenu(null, null, menuAttr);
        menuPddef.onfocus = () =>
        {
            GlobalBehaviour.GetInstance.PlayTts(string.Format("物理防御{0}", curPet.pdef), string.Format("Physical defence: {0}", curPet.pdef));
        };
        menuPddef.onclick = () =>
        {
            GlobalBehaviour.GetInstance.PlayTts("宠物物理防御受宠物防御资质和人物物理防御影响", "Pet Physical defence is affected by pet Defence talent and role Physical defence");
        };
        Menu menuMddef = CreateMenu(null, null, menuAttr);
        menuMddef.onfocus = () =>
        {
            GlobalBehaviour.GetInstance.PlayTts(string.Format("法术防御{0}", curPet.mdef), string.Format("Magical defence: {0}", curPet.mdef));
        };
        menuMddef.onclick = () =>
        {
            GlobalBehaviour.GetInstance.PlayTts("宠物法术防御受宠物防御资质和人物法术防御影响", "Pet Magical defence is affected by pet Defence talent and role Magical defence");
        };

        Menu menuSpeed = CreateMenu(null, null, menuAttr);
        menuSpeed.onfocus = () =>
        {
            // move_speed is spoken at a tenth of its stored value, so 65 reads as 6.5.
            GlobalBehaviour.GetInstance.PlayTts(string.Format("移动速度{0:G7}", curPet.move_speed * 0.1f), string.Format("Move speed: {0:G7}", curPet.move_speed * 0.1f));
        };
        menuSpeed.onclick = () =>
        {
            GlobalBehaviour.GetInstance.PlayTts("宠物移动速度受宠物速度资质影响", "Pet Move speed is affected by pet Speed talent");
        };
        Menu menuQipo = CreateMenu(null, null, menuAttr);
        menuQipo.onfocus = () =>
        {
            GlobalBehaviour.GetInstance.PlayTts("气魄" + curPet.qipo + "+" + curPet.qipo_canpo, "Boldness: " + curPet.qipo + " + " + curPet.qipo_canpo);
        };
        menuQipo.onclick = () =>
        {
            GlobalBehaviour.GetInstance.PlayTts("宠物气魄为人物气魄加800，可使用放生宠物后获得的残魄进行提升", "Pet boldness = role boldness + 800, which can be increased by using the boldness piece obtained after releasing pets.");
        };
        Menu menuInterval = CreateMenu(null, null, menuAttr);
        menuInterval.onfocus = () =>
        {
            // The NPC table holds the interval in milliseconds, so 1500 reads as 1.5 seconds.
            float intervalSecs = CTableManagerSys.GetNpcBase((uint)curPet.npc_id).dwAtkInterval / 1000.0f;
            GlobalBehaviour.GetInstance.PlayTts(string.Format("攻击间隔{0}秒", intervalSecs), string.Format("Attack interval: {0} seconds", intervalSecs));
        };
        menuInterval.onclick = () =>
        {
            GlobalBehaviour.GetInstance.PlayTts("宠物攻击间隔只与宠物类型有关", "Pet attack interval is only related to pet type");
        };
        Menu menuDis = CreateMenu(null, null, menuAttr);
        menuDis.onfocus = () =>
        {
            PetTable pet = CTableManagerSys.GetPet((uint)curPet.npc_id);
            GlobalBehaviour.GetInstance.PlayTts(string.Format("攻击距离{0}米", pet.atkdis), string.Format("Attack distance: {0} meters", pet.atkdis));
        };
        menuDis.onclick = () =>
        {
            GlobalBehaviour.GetInstance.PlayTts("宠物攻击距离只与宠物类型有关", "Pet attack distance is only related to pet type");
        };
        Menu menuType = CreateMenu(null, null, menuAttr);
        menuType.onfocus = () =>
        {
            PetTable pet = CTableManagerSys.GetPet((uint)curPet.npc_id); 
            // Attack type 1 is spoken as physical and any other value as magical.
            GlobalBehaviour.GetInstance.PlayTts(string.Format("攻击类型{0}攻击", pet.atktype == 1 ? "物理" : "法术"), string.Format("Attack type: {0} attack", pet.atktype == 1 ? "Physical" : "Magical"));
        };
        menuType.onclick = () =>
        {
            GlobalBehaviour.GetInstance.PlayTts("宠物攻击类型只与宠物类型有关", "Pet attack type is only related to pet type");
        };
        return menuAttr;
    }

    /// <summary>
    /// Builds the talent submenu in the same pattern, speaking the value on focus and an
    /// explanation on click, but returns nothing.
    /// </summary>
    protected void createMenuTalent(Menu toolOptionList)
    {
        Menu menuTalent = CreateMenu("资质信息", "Talent info", toolOptionList);
        menuTalent.onback = OnOptionBack;
        Menu menuHp = CreateMenu(null, null, menuTalent);
        menuHp.onfocus = () =>
        {
            GlobalBehaviour.GetInstance.PlayTts(string.Format("生命资质{0}", curPet.talent_hp), string.Format("HP talent: {0}", curPet.talent_hp));
        };
        menuHp.onclick = () =>
        {
            GlobalBehaviour.GetInstance.PlayTts("生命资质影响宠物生命上限和生命回复", "HP talent affects pet's Max HP and HP resume");
        };

        Menu menuAttack = CreateMenu(null, null, menuTalent);
        menuAttack.onfocus = () =>
        {
            GlobalBehaviour.GetInstance.PlayTts(string.Format("攻击资质{0}", curPet.talent_atk), string.Format("Attack talent: {0}", curPet.talent_atk));
        };
        menuAttack.onclick = () =>
        {
            GlobalBehaviour.GetInstance.PlayTts("攻击资质影响宠物攻击和生命回复", "Attack talent affects pet's Attack and HP resume");
        };

        Menu menuDef = CreateMenu(null, null, menuTalent);
        menuDef.onfocus = () =>
        {
            GlobalBehaviour.GetInstance.PlayTts(string.Format("防御资质{0}", curPet.talent_def), string.Format("Defence talent: {0}", curPet.talent_def));
        };
        menuDef.onclick = () =>
        {
            GlobalBehaviour.GetInstance.PlayTts("防御资质影响宠物物理防御和法术防御", "Defence talent affects pet's Physical defence and Magical defence");
        };

        Menu menuSpeed = CreateMenu(null, null, menuTalent);
        menuSpeed.onfocus = () =>
        {
            GlobalBehaviour.GetInstance.PlayTts(string.Format("速度资质{0}", curPet.talent_speed), string.Format("Speed talent: {0}", curPet.talent_speed));
        };
        menuSpeed.onclick = () =>
        {
            GlobalBehaviour.GetInstance.PlayTts("速度资质影响宠物移动速度", "Speed talent affects pet's Move speed");
        };

        Menu menuTotal = CreateMenu(null, null, menuTalent);
        menuTotal.onfocus = () =>
        {
            // The total is recomputed on each focus; for example, 100, 200, 150 and 50 give 500.
            int talent = curPet.talent_hp + curPet.talent_atk + curPet.talent_def + curPet.talent_speed;
            GlobalBehaviour.GetInstance.PlayTts(string.Format("总资质{0}", talent), string.Format("Total talent: {0}", talent));
        };
        menuTotal.onclick = () =>
        {
            GlobalBehaviour.GetInstance.PlayTts("总资质即所有资质之和", "Total talent is the sum of all talents");
        };
    }

    /// <summary>
    /// Adds one unlabeled option that speaks only the first beast control skill of the current pet.
    /// </summary>
    protected void createYuShouSkill(Menu toolOptionList)
    {
        Menu menuYushouSkill = CreateMenu(null, null, toolOptionList);
        menuYushouSkill.onback = OnOptionBack;
        menuYushouSkill.onfocus = () =>
        {
            // An empty list and a first id of 0 both mean no skill.
            if (curPet.skill_yushou.Count == 0 || curPet.skill_yushou[0] == 0)
            {
                GlobalBehaviour.GetInstance.PlayTts("驭兽技能：无", "Beast control skill: Empty");
                return;
            }
            SkillBase skill = CTableManagerSys.GetSkillBase((uint)curPet.skill_yushou[0], 1);
            int dwIntervalTimeLeftSeconds = getSkillLeftSeconds(skill.wdID);
            // The cooldown suffix is added only while at least one whole second remains.
            string timeMsg = 0 < dwIntervalTimeLeftSeconds ? "," + dwIntervalTimeLeftSeconds + "秒后可以使用" : "";
            string timeMsgEn = 0 < dwIntervalTimeLeftSeconds ? ",cold down in " + dwIntervalTimeLeftSeconds + " seconds" : "";
            // dwIntervalTime is in milliseconds, so 45000 reads as 45 seconds.
            GlobalBehaviour.GetInstance.PlayTts(string.Format("驭兽技能：{0}，{1}，使用间隔{2:G7}秒" + timeMsg, skill.pstrName, skill.strDesc, (float)skill.dwIntervalTime * 0.001f),
                                                string.Format("Beast control skill: {0}, {1}, use interval : {2:G7} seconds" + timeMsgEn, skill.pstrName, skill.strDesc, (float)skill.dwIntervalTime * 0.001f));
        };
    }
}
