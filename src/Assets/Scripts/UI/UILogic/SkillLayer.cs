/*
 * Builds the spoken skill screen: a menu tree whose items are read out by text-to-speech in
 * Chinese or English. Init creates the fixed nodes (fighting skills, two carry plans, hang-up
 * settings, share, mental and production skills). UpdateSkillList then clears every dynamic list
 * and refills it from GlobalData. Choosing a carry slot stores the plan and slot in two fields and
 * jumps into the hidden skill picker. The picker entries built by ActiveSkillSet read those
 * fields, rewrite the plan and send it to the server. Upgrades, production orders and hang-up
 * toggles each pass through a confirmation dialog that checks the player's resources again before
 * a network command is sent.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Text;

public class SkillLayer : UIBase
{
    /// <summary>
    /// One menu per carry plan (two plans), created by CreateCarrySkillMenu. Each holds an activate
    /// button at index 0 followed by five slot entries, and the index here matches the plan index
    /// used in selectSkillArray and SkillMode.
    /// </summary>
    private UIBase.Menu[] carrySkill = new UIBase.Menu[2];
    /// <summary>
    /// Hidden menu that holds one entry per selectable active skill, filled by ActiveSkillSet
    /// during UpdateSkillList. A carry slot click jumps to its first entry, so an empty picker
    /// blocks slot changes.
    /// </summary>
    private UIBase.Menu selectPKSkillMenu = new UIBase.Menu();	//选择战斗技能列表跳转节点
    /// <summary>
    /// Spoken slot labels indexed by slot number 0–4, matching the five slots created per plan.
    /// </summary>
    public static string[] skillPosNameArray = new string[] { "技能1K键：", "技能2L键：", "技能3U键：", "技能4I键：", "技能5O键：" };
    public static string[] skillPosEnNameArray = new string[] { "Skill 1 by press K: ", "Skill 2 by press L: ", "Skill 3 by press U: ", "Skill 4 by press I: ", "Skill 5 by press O: " };
    public UIBase.Menu fightSkill; //战斗技能
    public UIBase.Menu mentalSkill;//心法技能
    /// <summary>
    /// Parent of one toggle entry per listed active skill, rebuilt on every UpdateSkillList call.
    /// </summary>
    private UIBase.Menu hangUpSet; //挂机技能设置节点
    /// <summary>
    /// Four production-skill buttons, indexed by production skill ID minus one. Each gets its
    /// make-list node as first child in UpdateSkillList.
    /// </summary>
    private UIBase.Menu[] lifeSkill; //生活技能
    /// <summary>
    /// Slot index (0–4) chosen in a carry plan, set when a slot is clicked and written to by the
    /// picker entries.
    /// </summary>
    private byte curSelectCarrySkillIndex;
    /// <summary>
    /// Plan index (0 or 1) that the chosen slot belongs to; despite the name it holds the plan, not
    /// a skill.
    /// </summary>
    private byte curSelectCarrySkill;
    /// <summary>
    /// When non-zero, the next rebuild fills the make lists, jumps to the entry whose item ID
    /// equals this value, and resets it to 0 so the jump happens once.
    /// </summary>
    public uint makePropID;

    #region 技能列表
    /// <summary>
    /// Builds the fixed menu skeleton once, then fills it with UpdateSkillList before focusing. The
    /// two carry plans are created here but stay hidden until UpdateSkillList shows them.
    /// </summary>
    protected override void Init()
    {
        AudioManager.GetInstance.PlayAudio("Sound/ui/Skill", AudioManager.AudioType.twonormal);
        fightSkill = CreateMenu("战斗技能", "Fighting skill");
        fightSkill.helpId = 30055;
        for (byte i=0; i< carrySkill.Length; i++)
        {
            CreateCarrySkillMenu(i);
        }
        selectPKSkillMenu = CreateMenu();
        HideMenu(selectPKSkillMenu);
        // Focusing a plan announces it and appends "activated" only when GlobalData.SkillMode
        // equals that plan's index, e.g. SkillMode 1 marks only plan two.
        carrySkill[0].onfocus = delegate
        {
            string chiness = "技能方案一" + (GlobalData.GetInstance.SkillMode == 0 ? "，已激活" : "");
            string english = "Skills Programme One " + (GlobalData.GetInstance.SkillMode == 0 ? "is Activated" : "");
            GlobalBehaviour.GetInstance.PlayTts(chiness, english);
        };
        carrySkill[1].onfocus = delegate
        {
            string chiness = "技能方案二" + (GlobalData.GetInstance.SkillMode == 1 ? "，已激活" : "");
            string english = "Skills Programme Two " + (GlobalData.GetInstance.SkillMode == 1 ? "is Activated" : "");
            GlobalBehaviour.GetInstance.PlayTts(chiness, english);
        };
        hangUpSet = CreateMenu("挂机设置", "HangUp");
        CreateMenu("分享战斗技能", "Share Fighting skill").onclick = delegate
        {
            PlatformAdaptManage.GetInstance.CopyLinkDataToClipboard(
                GlobalBehaviour.GetInstance.UseEnglish ? "[Fighting skill]" : "[战斗技能]",
                ChatClientCmd.eChatLinkType.SKILL, 0);
        };
        // Mental skills receive their entries in UpdateSkillList, from passive skills whose ID is
        // 11 or higher.
        mentalSkill = CreateMenu("心法技能", "Mental skill");
        mentalSkill.helpId = 30057;
        UIBase.Menu tempMenu = CreateMenu("生产技能", "Production skill");
        tempMenu.helpId = 30058;
        // The order of these four buttons must match production skill IDs 1–4, because
        // UpdateSkillList and UpdateLifeSkillMakeArray index them as lifeSkill[id - 1].
        lifeSkill = new UIBase.Menu[4];
        lifeSkill[0] = CreateMenuButton("锻造", "Forging", tempMenu);
        lifeSkill[0].helpId = 21000;
        lifeSkill[1] = CreateMenuButton("裁炼", "Cutting", tempMenu);
        lifeSkill[1].helpId = 21001;
        lifeSkill[2] = CreateMenuButton("铸金", "Casting", tempMenu);
        lifeSkill[2].helpId = 21002;
        lifeSkill[3] = CreateMenuButton("炼丹", "Alchemy", tempMenu);
        lifeSkill[3].helpId = 21003;
        // Production skills are hidden below role level 23, e.g. a level 22 role does not see
        // them; the children are still built.
        if (RoleController.GetInstance.level < 23)
        {
            HideMenu(tempMenu);
        }
        UpdateSkillList();
        FocusCurMenu();
    }

    //为每套技能创建携带列表
    private void CreateCarrySkillMenu(byte idx)
    {
        carrySkill[idx] = CreateMenu();
        carrySkill[idx].helpId = 30056;
        carrySkill[idx].onhold = delegate
        {
            GlobalBehaviour.GetInstance.PlayTts("当已解锁的非普攻主动技能数量超过5个时，只能选择携带其中5个技能",
                "When there are more than 5 proactive skills that have been unlocked, only 5 skills can be chosen.");
        };
        // The activate button is always menuList[0] of the plan. UpdateSkillList relies on that
        // position to forbid clicking it for the plan that is already active.
        CreateMenuButton("激活此技能方案", "Activate the Skills Program", carrySkill[idx]).onclick = GlobalData.GetInstance.SwitchSkillMode;
        for (int j = 0; j < 5; j++)
        {
            UIBase.Menu skill = CreateMenu(null, null, carrySkill[idx]);
            // The copy is needed because the for-loop variable j is shared by all iterations.
            // Without it every closure would see 5 and index past the five slot names.
            int index = j;
            skill.onfocus = delegate
            {
                ushort id = GlobalData.GetInstance.selectSkillArray[idx][index];
                string nullSkillStr = GlobalBehaviour.GetInstance.UseEnglish ? "empty" : "空";
                // A stored ID of 0 marks an empty slot; any other ID is looked up in the skill
                // table for its name.
                string skillName = id == 0 ? nullSkillStr : CTableManagerSys.GetSkillBase(id).pstrName;
                GlobalBehaviour.GetInstance.PlayTts(
                    string.Format("{0}{1}，点击更换", skillPosNameArray[index], skillName),
                    string.Format("{0} {1}, click to replace", skillPosEnNameArray[index], skillName));
            };
            skill.onclick = delegate
            {
                // The picker may be empty, for example when no listed active skill was added to
                // it, so the jump to its first entry is refused.
                if (selectPKSkillMenu == null || selectPKSkillMenu.IsEmpty)
                {
                    GlobalBehaviour.GetInstance.PlayTts("当前场景不能更换", "Can't replace at current scene");
                    return;
                }
                // Records which slot of which plan is being replaced. The picker's click handler
                // reads both fields to write the chosen skill.
                curSelectCarrySkillIndex = (byte)index;
                curSelectCarrySkill = idx;
                JumpMenu(selectPKSkillMenu.menuList[0]);
            };
            skill.onback = delegate
            {
                // Rebuilds all lists on leaving a slot, so equipped/not-equipped wording in the
                // fighting list reflects any change, then returns to the plan.
                UpdateSkillList();
                JumpMenu(carrySkill[idx]);
            };
        }
        HideMenu(carrySkill[idx]);
    }

    /// <summary>
    /// Refills the make list of production skill id at the given level. The node used is the first
    /// child of lifeSkill[id - 1], which UpdateSkillList creates right after clearing that button.
    /// </summary>
    private void UpdateLifeSkillMakeArray(ushort id, byte level)
    {
        UIBase.Menu menu = lifeSkill[id - 1].menuList[0];
        if (menu.menuList.Count > 0)
        {
            DelAllMenu(menu);
        }
        // One entry per item ID the skill-up table lists for this skill and level, named from the
        // object table.
        uint[] makeLst = CTableManagerSys.GetSkillUp(id, level).makeObjectArray;
        foreach (uint tempmakeId in makeLst)
        {
            UIBase.Menu temp = null;
            ObjectBase makeObj = CTableManagerSys.GetObjectBase(tempmakeId);
            temp = CreateMenu(makeObj.strName, makeObj.strName, menu);
            temp.onclick = delegate
            {
                GlobalBehaviour.GetInstance.ShowInput(new string[] { "请输入制作数量", "取消", "Please enter making quantity", "Cancel" }, delegate (string text)
                {
                    ushort num = 0;
                    // Input that is not a number within ushort range (0–65535) closes the prompt
                    // silently with no order.
                    if (!ushort.TryParse(text, out num))
                    {
                        return;
                    }
                    // Vitality cost is the item's maxhp times the quantity, e.g. maxhp 20 and
                    // quantity 5 give 100.
                    uint needHuoLi = makeObj.maxhp * num;
                    UIBase.CreateMakeSure(
                            string.Format("当前活力{3}，是否花费{0}活力制作{1}个{2}", needHuoLi, num, makeObj.strName, GlobalData.GetInstance.HuoLi),
                            string.Format("Current vitality: {3}. Are you sure to cost {0} vitality to make {1} {2}", needHuoLi, num, makeObj.strName, GlobalData.GetInstance.HuoLi), delegate
                            {
                                // Vitality is checked again when the dialog is confirmed, using
                                // the value at that moment rather than the one shown in the
                                // prompt.
                                if (GlobalData.GetInstance.HuoLi < needHuoLi)
                                {
                                    GlobalBehaviour.GetInstance.PlayTts(CUtility.LackMoneyStr(DefineClientCmd.eMoneyType.eMoneyType_huoLi));
                                    return;
                                }
                                NetClient.ClientSendCommand(new ItemClientCmd.stLiveSkillMakePropertyClientCmd()
                                {
                                    skillID = id,
                                    makeItem = (ushort)makeObj.dwID,
                                    count = num
                                });
                            }
                    );
                }, 2, "", InputField.ContentType.IntegerNumber);
            };
            // Auto-focus for a requested item: only the entry whose ID matches makePropID is
            // jumped to, and clearing the field stops later rebuilds from jumping again.
            if (tempmakeId == makePropID)
            {
                JumpMenu(temp);
                makePropID = 0;
            }
        }
    }

    /// <summary>
    /// 鼠标聚焦到技能等级菜单项时提示
    /// </summary>
    /// <param name="id"></param>
    /// <param name="level"></param>
    private void LevelTips(ushort id, byte level)
    {
        // IDs below 10 are read from the skill-up table, where a cost of 0 means the skill is at
        // its highest level. Higher IDs are read as mental skills.
        if (id < 10)
        {
            uint cost = CTableManagerSys.GetSkillUp(id, level).dwCostMoney;
            GlobalBehaviour.GetInstance.PlayTts(
                string.Format("当前等级{0}，{1}", level, cost == 0 ? "已满级" : "点击升级"),
                string.Format("Level {0}, {1}", level, (cost == 0 ? "highest level" : "click to upgrade")));
        }
        else
        {
            SkillMental skill = CTableManagerSys.GetSkillMental(id, level);
            string typeCh = null;
            string typeEn = null;
            // Mental skill type 1–4 selects the attribute named in the tip. Any other type leaves
            // both labels null, and Format prints them as empty text.
            switch (skill.type)
            {
                case 1:
                    typeCh = "攻击";
                    typeEn = "attack";
                    break;
                case 2:
                    typeCh = "物防";
                    typeEn = "physical defence";
                    break;
                case 3:
                    typeCh = "法防";
                    typeEn = "magical defence";
                    break;
                case 4:
                    typeCh = "生命";
                    typeEn = "hp";
                    break;
            }
            SkillBase skillBase = CTableManagerSys.GetSkillBase(id);
            GlobalBehaviour.GetInstance.PlayTts(
                string.Format("{0}，等级{1}，{2} + {3}，{4}", 
                    skillBase.pstrName, level, typeCh, skill.value, skill.dwCostMoney == 0 ? "已满级" : "点击升级"),
                string.Format("{0}, level {1}, {2} + {3}, {4}", 
                    skillBase.pstrName, level, typeEn, skill.value, skill.dwCostMoney == 0 ? "highest level" : "click to upgrade"));
        }
    }

    /// <summary>
    /// 选择技能等级菜单项执行升级操作
    /// </summary>
    /// <param name="id"></param>
    /// <param name="level"></param>
    private void LevelUp(ushort id, byte level)
    {
        // Upgrades are refused on the Cross map type before any table lookup.
        if ((uint)E_MapType.Cross == GlobalData.GetInstance.GetMapID)
        {
            GlobalBehaviour.GetInstance.PlayTts("当前场景不可升级", "Cannot upgrade skills in current scene");
            return;
        }
        if (id < 10)
        {
            uint cost = CTableManagerSys.GetSkillUp(id, level).dwCostMoney;
            // A zero upgrade cost is the table's marker for the highest level, so no dialog is
            // shown.
            if (cost == 0)
            {
                GlobalBehaviour.GetInstance.PlayMsgTts("技能等级已满", "The skill level is highest");
                return;
            }
            UIBase.CreateMakeSure(
                string.Format("升级至{0}需要{1}仙币，你当前拥有仙币{2}，你确定要继续吗", level + 1, cost, GlobalData.GetInstance.XianBi),
                string.Format("Upgrade to {0} level needs {1} golds, you have {2} golds now, are you sure to continue", level + 1, cost, GlobalData.GetInstance.XianBi),
                delegate {
                    // Gold is checked again at confirmation time. Only the skill ID is sent; the
                    // server is given no level or cost.
                    if (GlobalData.GetInstance.XianBi < cost)
                    {
                        GlobalBehaviour.GetInstance.PlayMsgTts("仙币不足", "Gold is not enough");
                    }
                    else
                    {
                        NetClient.ClientSendCommand(new UserMagicClientCmd.stUpSkillLevelClientCmd()
                        {
                            skillID = id
                        });
                    }
                });
        }
        else
        {
            SkillMental skill = CTableManagerSys.GetSkillMental(id, level);
            if (skill.dwCostMoney == 0)
            {
                GlobalBehaviour.GetInstance.PlayMsgTts("技能等级已满", "The skill level is highest");
                return;
            }
            // A mental skill may not pass the role level, e.g. role level 30 cannot raise a level
            // 30 skill, but role level 31 can.
            if (RoleController.GetInstance.level <= level)
            {
                GlobalBehaviour.GetInstance.PlayTts("技能不能超过人物等级", "Skills should not exceed character level");
                return;
            }
            UIBase.CreateMakeSure(
                string.Format("升级至{0}需要{1}经验和{2}仙币，你当前拥有经验{3}，仙币{4}，你确定要继续吗",
                    level + 1, skill.dwCostExp, skill.dwCostMoney, GlobalData.GetInstance.RoleInfo.exp, GlobalData.GetInstance.XianBi),
                string.Format("Upgrade to {0} level needs {1} exp and {2} golds, you have {3} exp and {4} golds now, are you sure to continue",
                    level + 1, skill.dwCostExp, skill.dwCostMoney, GlobalData.GetInstance.RoleInfo.exp, GlobalData.GetInstance.XianBi),
                delegate {
                    // Experience is checked before gold, so when both are short only the
                    // experience message is spoken.
                    if (GlobalData.GetInstance.RoleInfo.exp < skill.dwCostExp)
                    {
                        GlobalBehaviour.GetInstance.PlayMsgTts("经验不足", "Exp is not enough");
                    }
                    else if(GlobalData.GetInstance.XianBi < skill.dwCostMoney)
                    {
                        GlobalBehaviour.GetInstance.PlayMsgTts("仙币不足", "Gold is not enough");
                    }
                    else
                    {
                        NetClient.ClientSendCommand(new UserMagicClientCmd.stUpSkillLevelClientCmd()
                        {
                            skillID = id
                        });
                    }
                });
        }
    }

    #endregion

    /// <summary>
    /// 更新技能列表数据
    /// </summary>
    public void UpdateSkillList()
    {
        // Every dynamic list is cleared first, so calling this again rebuilds from scratch instead
        // of appending duplicates. The clearing also makes each production button's first new
        // child its make-list node.
        GlobalData data = GlobalData.GetInstance;
        DelAllMenu(fightSkill);
        DelAllMenu(hangUpSet);
        DelAllMenu(selectPKSkillMenu);
        DelAllMenu(mentalSkill);
        DelAllMenu(lifeSkill[0]);
        DelAllMenu(lifeSkill[1]);
        DelAllMenu(lifeSkill[2]);
        DelAllMenu(lifeSkill[3]);

        // Both plans are shown on the first call. The activate button (menuList[0]) becomes
        // unclickable for the plan equal to SkillMode, so only the inactive plan can be activated.
        for (int i=0; i<2; i++)
        {
            if (carrySkill[i].isHide)
            {
                ShowMenu(carrySkill[i]);
            }
            //携带栏非当前激活的生效
            ((carrySkill[i].menuList[0] as UIBase.MenuButton).forbidClick) = data.SkillMode == i;
        }
        //更新普通技能
        GlobalData.ActiveSkill normalSkill = data.keySkill[0];
        // Slot 0 of keySkill holds the basic attack; it is listed first in the fighting list with
        // its range from the skill table.
        if (normalSkill != null)
        {
            uint odis = CTableManagerSys.GetSkillBase(normalSkill.id).dwDis;
            string str = string.Format("{0}，普通攻击，{1}，使用距离{2}米", normalSkill.name, normalSkill.des, odis);
            string strEn = string.Format("{0}, General attack, {1}, use distance : {2} meters", normalSkill.name, normalSkill.des, odis);
            CreateMenu(str, strEn, fightSkill);
        }
        //更新被动技能
        List<ItemClientCmd.stSkillInfo> skillList = data.passiveSkillList;
        int num = skillList.Count;
        for (int i = 0; i < num; ++i)
        {
            ItemClientCmd.stSkillInfo skillInfo = skillList[i];
            UIBase.Menu parentMenu = null;
            // Passive IDs below 11 are treated as production skills and go under lifeSkill[id -
            // 1], e.g. ID 2 under the second button. Higher IDs go to the mental list.
            if (skillInfo.dwSkillID < 11)
            {
                parentMenu = lifeSkill[skillInfo.dwSkillID - 1];
                UIBase.Menu temp = CreateMenu(null, null, parentMenu);
                // The make-list node starts with an empty child list and is filled lazily on click
                // by UpdateLifeSkillMakeArray, which reuses it by position.
                temp.menuList = new List<UIBase.Menu>();
                temp.onfocus = delegate
                {
                    int len = CTableManagerSys.GetSkillUp(skillInfo.dwSkillID, skillInfo.wdLevel).makeObjectArray.Length;
                    GlobalBehaviour.GetInstance.PlayTts("可制作列表，共" + len + "项", " Make list, a total of " + len + "items");
                };
                temp.onclick = delegate
                {
                    UpdateLifeSkillMakeArray(skillInfo.dwSkillID, skillInfo.wdLevel);
                    if (temp.IsEmpty)
                    {
                        GlobalBehaviour.GetInstance.PlayTts("列表为空", "The list is empty");
                        return;
                    }
                    JumpMenu(temp.menuList[0]);
                };
                // With a pending makePropID the lists are filled right away so
                // UpdateLifeSkillMakeArray can jump to the requested item.
                if (makePropID > 0)
                {
                    UpdateLifeSkillMakeArray(skillInfo.dwSkillID, skillInfo.wdLevel);
                }

                if (skillInfo.dwSkillID == 1)
                {
                    UIBase.Menu childmenu = CreateMenu("锻造材料预览", "Forging materials preview", parentMenu);
                    UIBase.Menu[] arr = new UIBase.Menu[10];
                    for (uint n=0; n< 10; ++n)
                    {
                        // Ten level groups labelled (n + 4) * 10, i.e. 40, 50 … 130. A previewed
                        // item goes to group dwMinLevel / 10 - 4, e.g. minimum level 70 goes to
                        // index 3.
                        arr[n] = CreateMenu((n + 4) * 10 + "级", "Level " + (n + 4) * 10, childmenu);
                    }
                    // Item IDs step by 4 through each hundred (12, 16 … 48), and 52 jumps 60 ahead
                    // to the next hundred's 12. 2752 jumps to 2812, and above 2800 the extra
                    // increment makes the step 5: 2812, 2817 … 2857.
                    for(uint n = 2012; n < 2861; n += 4)
                    {
                        if (n == 2752)
                            n = 2812;
                        else if (n > 2800)
                            ++n;
                        else if (n % 100 == 52)
                            n += 60;
                        CreatePreviewMenu(n, arr[(CTableManagerSys.GetObjectBase(n).dwMinLevel / 10) - 4]);
                    }
                }
                else if (skillInfo.dwSkillID == 2)
                {
                    UIBase.Menu childmenu = CreateMenu("裁炼材料预览", "Cutting materials preview", parentMenu);
                    UIBase.Menu[] arr = new UIBase.Menu[10];
                    for (uint n = 0; n < 10; ++n)
                    {
                        arr[n] = CreateMenu((n + 4) * 10 + "级", "Level " + (n + 4) * 10, childmenu);
                    }
                    // Same stepping as forging without the special cases: 2912–2948, then
                    // 3012–3048, then 3112–3148, stopping at 3152.
                    for (uint n = 2912; n < 3152; n += 4)
                    {
                        if (n % 100 == 52)
                            n += 60;
                        CreatePreviewMenu(n, arr[(CTableManagerSys.GetObjectBase(n).dwMinLevel / 10) - 4]);
                    }
                }
                else if (skillInfo.dwSkillID == 3)
                {
                    UIBase.Menu childmenu = CreateMenu("铸金材料预览", "Casting materials preview", parentMenu);
                    UIBase.Menu[] arr = new UIBase.Menu[10];
                    for (uint n = 0; n < 10; ++n)
                    {
                        arr[n] = CreateMenu((n + 4) * 10 + "级", "Level " + (n + 4) * 10, childmenu);
                    }
                    for (uint n = 3212; n < 3452; n += 4)
                    {
                        if (n % 100 == 52)
                            n += 60;
                        CreatePreviewMenu(n, arr[(CTableManagerSys.GetObjectBase(n).dwMinLevel / 10) - 4]);
                    }
                    // After the stepped range, the ten consecutive IDs 3651–3660 are added to the
                    // same level groups.
                    for (uint n = 3651; n <= 3660; n++)
                    {
                        CreatePreviewMenu(n, arr[(CTableManagerSys.GetObjectBase(n).dwMinLevel / 10) - 4]);
                    }
                }
                else if (skillInfo.dwSkillID == 4)
                {
                    UIBase.Menu childmenu = CreateMenu("炼丹材料预览", "Alchemy materials preview", parentMenu);
                    // Walks 7511–7517, jumps from 7518 to 7521 and covers up to 7527, then jumps
                    // from 7528 to 821 and runs through 830. The loop ends when n reaches 831.
                    // These previews are not split by level.
                    for (uint n = 7511; n != 831; n++)
                    {
                        if (n == 7518)
                            n = 7521;
                        else if (n == 7528)
                            n = 821;
                        CreatePreviewMenu(n, childmenu);
                    }
                }
            }
            else
            {
                parentMenu = mentalSkill;
            }
            // Every passive skill, production or mental, also gets a level entry whose focus
            // speaks LevelTips and whose click calls LevelUp with the level known at this rebuild.
            UIBase.Menu tempMenu = CreateMenu(null, null, parentMenu);
            tempMenu.onfocus = delegate
            {
                LevelTips(skillInfo.dwSkillID, skillInfo.wdLevel);
            };
            tempMenu.onclick = delegate
            {
                LevelUp(skillInfo.dwSkillID, skillInfo.wdLevel);
            };
        }

        //更新主动技能
        skillList = data.activeSkillList;
        num = skillList.Count;
        for (int i = 0; i < num; ++i)
        {
            ItemClientCmd.stSkillInfo skillInfo = skillList[i];
            // When bit 0 of inUse is clear, the level-1 record is used for name and description;
            // otherwise the learned level's record is used.
            byte level = ((skillInfo.inUse & 0X01) == 0) ? (byte)1 : skillInfo.wdLevel;
            SkillBase sb = CTableManagerSys.GetSkillBase(skillInfo.dwSkillID, level);
            // wdAutoCast 2 is listed as a passive line only, and 1 is skipped entirely. Neither
            // kind reaches the upgrade entry, the picker or the hang-up list, and an unlearned
            // (inUse 10) value-2 skill is not shown at all.
            if (sb.wdAutoCast == 2)
            {
                if (skillInfo.inUse != 10)
                {
                    CreateMenu(
                        string.Format("{0}，被动技能，{1}", sb.pstrName, sb.strDesc),
                        string.Format("{0}, Passive skill, {1}", sb.pstrName, sb.strDesc),
                        fightSkill);
                }
                continue;
            }
            if (sb.wdAutoCast == 1)
            {
                continue;
            }
            string des = null;
            string desEn = null;
            if (sb.dwDis > 0)
            {
                // des starts as null; concatenating onto null in C# yields just the appended text,
                // so no "null" is printed.
                des += "，使用距离" + sb.dwDis + "米";
                desEn += ", use distance : " + sb.dwDis + " meters";
            }
            if (sb.dwIntervalTime > 1)
            {
                // The interval is treated as milliseconds and printed in seconds, e.g. 1500
                // becomes "1.5"; values of 0 or 1 are not mentioned.
                des += "，使用间隔" + (sb.dwIntervalTime * 0.001f).ToString("G7") + "秒";
                desEn += ", use interval : " + (sb.dwIntervalTime * 0.001f).ToString("G7") + " seconds";
            }
            string menuTitle = null;
            string menuTitleEn = null;
            bool allowUp = false;
            if (skillInfo.inUse == 10)
            {
                //未学习的历练技能
                menuTitle = string.Format("{0}，未学习，{1}级后可习得，{2}{3}", sb.pstrName, skillInfo.wdLevel, sb.strDesc, des);
                // For an unlearned skill (inUse 10), wdLevel is read as the role level needed to
                // learn it, not as a skill level.
                menuTitleEn = string.Format("{0}, Locked, Unlocking required role level {1}, {2}{3}", sb.pstrName, skillInfo.wdLevel, sb.strDesc, desEn);
            }
            else
            {
                // byUpLevel 0 marks the highest level. A value above the role's level states the
                // requirement. Otherwise the entry is marked clickable for UpgradeSkill.
                if (sb.byUpLevel == 0)
                {
                    des += "，已经满级";
                    desEn += ", Highest level";
                }
                else if (sb.byUpLevel > RoleController.GetInstance.level)
                {
                    des += "，升级需要主角等级" + sb.byUpLevel;
                    desEn += ", Upgrading level required role level " + sb.byUpLevel;
                }
                else
                {
                    des += "，点击升级";
                    desEn += ", Click to upgrade level";
                    allowUp = true;
                }
                // Equipped status is checked only in the plan given by SkillMode, not in the other
                // plan.
                bool hasCarry = (GetSkillPos(GlobalData.GetInstance.SkillMode, skillInfo.dwSkillID) != 255);
                menuTitle = string.Format("{0}，{1}级，{2}装备，{3}{4}",
                    sb.pstrName, skillInfo.wdLevel, hasCarry ? "已" : "未", sb.strDesc, des);
                menuTitleEn = string.Format("{0}, level {1}, {2} Carried, {3}{4}",
                    sb.pstrName, skillInfo.wdLevel, hasCarry ? "" : "not", sb.strDesc, desEn);
            }
            UIBase.Menu temp = CreateMenu(menuTitle, menuTitleEn, fightSkill);
            // The upgrade click is attached only when allowed and off the Cross map, so on that
            // map the entry just reads out.
            if (allowUp && GlobalData.GetInstance.GetMapID != (uint)E_MapType.Cross)
            {
                temp.onclick = delegate
                {
                    UpgradeSkill(sb);
                };
            }
            //技能设置
            ActiveSkillSet(skillInfo.dwSkillID, sb.pstrName, sb.strDesc);
            UIBase.Menu skillMenu = CreateMenu(null, null, hangUpSet);
            skillMenu.onfocus = delegate
            {
                GlobalBehaviour.GetInstance.PlayTts(string.Format("{0}，挂机{1}",
                sb.pstrName, skillInfo.hangType == (uint)DefineClientCmd.stItemPropertyParam.enumPropertyType.eType_hangUp ? "使用" : "不使用"),
                string.Format("{0}, {1} use when HangUp",
                sb.pstrName, skillInfo.hangType == (uint)DefineClientCmd.stItemPropertyParam.enumPropertyType.eType_hangUp ? "" : "don't"));
            };
            skillMenu.onclick = delegate
            {
                UIBase.CreateMakeSure(string.Format("你确定挂机时{0}使用该技能吗",
                skillInfo.hangType == (uint)DefineClientCmd.stItemPropertyParam.enumPropertyType.eType_hangUp ? "不再" : ""), string.Format("Do you want to {0} this skill when hangup", skillInfo.hangType == (uint)DefineClientCmd.stItemPropertyParam.enumPropertyType.eType_hangUp ? " cancel using " : "use"), delegate
                {
                    // The command carries the skill ID and its current hangType as read at this
                    // rebuild. The spoken state only changes after UpdateSkillList runs again.
                    NetClient.ClientSendCommand(new ItemClientCmd.stItemPropertyClientCmd()
                    {
                        id = skillInfo.dwSkillID,
                        type = skillInfo.hangType
                    });
                });
            };
        }
    }

    // 预览材料菜单
    private void CreatePreviewMenu(uint mixId, UIBase.Menu parentMenu)
    {
        // Builds one preview entry for an item ID, using the mix table for its recipe and the
        // object table for its name.
        Mix mix = CTableManagerSys.GetMix(mixId);
        ObjectBase makenameObj = CTableManagerSys.GetObjectBase(mixId);
        string strType = GetEquipmentName(makenameObj);
        // A non-empty equipment label adds the minimum level in the order each language uses, e.g.
        // ", Ring Lv 60" or "，60级戒指".
        if (strType.Length > 0)
        {
            if (GlobalBehaviour.GetInstance.UseEnglish)
            {
                strType = ", " + strType + " Lv " + makenameObj.dwMinLevel;
            }
            else
            {
                strType = "，" + makenameObj.dwMinLevel + "级" + strType;
            }
        }
        UIBase.Menu menu = CreateMenu(
            makenameObj.strName + strType + "，" + makenameObj.strDesc,
            makenameObj.strName + strType + ", " + makenameObj.strDesc, parentMenu);

        foreach (string tempStr in mix.strMats)
        {
            string[] matstr = tempStr.Split('-');
            // Recipe materials are stored as "itemID-count" text. Entries that do not split into
            // exactly two parts get no menu, and the numbers are parsed only when the entry is
            // focused.
            if (matstr.Length == 2)
            {
                UIBase.Menu tempMenu = CreateMenu(null, null, menu);
                tempMenu.onfocus = delegate
                {
                    uint num = uint.Parse(matstr[1]);
                    uint objid = uint.Parse(matstr[0]);
                    GlobalBehaviour.GetInstance.PlayTts(string.Format("{0}{1}拥有{2}",
                        CTableManagerSys.GetObjectBase(objid).strName, num, GlobalData.GetInstance.GetItemNum(objid)),
                        string.Format("Cost {0} {1}, you have {2}",
                        num, CTableManagerSys.GetObjectBase(objid).strName, GlobalData.GetInstance.GetItemNum(objid)));
                };
                tempMenu.onclick = delegate
                {
                    GlobalBehaviour.GetInstance.PlayTts(
                        CTableManagerSys.GetObjectBase(uint.Parse(matstr[0])).strDesc);
                };
            }
        }
        // A money cost adds one more entry, and the money type is turned into an item ID so held
        // amounts come from the same GetItemNum lookup.
        if (mix.dwMoneyCost > 0)
        {
            uint itemID = CUtility.GetMoneyIdByType((byte)mix.dwMoneyType);
            UIBase.Menu temp = CreateMenu(null, null, menu);
            temp.onfocus = delegate
            {
                string name = CTableManagerSys.GetObjectBase(itemID).strName;
                uint hasNum = GlobalData.GetInstance.GetItemNum(itemID);
                uint needNum = mix.dwMoneyCost;
                GlobalBehaviour.GetInstance.PlayTts(string.Format("{0}{1}拥有{2}", name, needNum, hasNum),
                    string.Format("cost {0} {1} you have {2}", needNum, name, hasNum));
            };
            temp.onclick = delegate
            {
                GlobalBehaviour.GetInstance.PlayTts(CTableManagerSys.GetObjectBase(itemID).strDesc);
            };
        }
    }

    /// <summary>
    /// Returns the spoken equipment label for an object, or an empty string for types not listed.
    /// CreatePreviewMenu then leaves out the type and level part.
    /// </summary>
    private string GetEquipmentName(ObjectBase obj)
    {
        switch (obj.dwEquipType)
        {
            case 1:
                {
                    string strType;
                    if (GlobalBehaviour.GetInstance.UseEnglish)
                    {
                        strType = " Weapon";
                        // For weapons the character type prefixes a class name; an unlisted type
                        // leaves just "Weapon".
                        switch (obj.dwCharType)
                        {
                            case 1: strType = "Shenxiao" + strType; break;
                            case 2: strType = "Heming" + strType; break;
                            case 3: strType = "Putuo" + strType; break;
                            case 4: strType = "Zhenmo" + strType; break;
                            case 5: strType = "Yanshi" + strType; break;
                            case 6: strType = "Xuechen" + strType; break;
                            case 7: strType = "Fengyang" + strType; break;
                            case 8: strType = "Shepan" + strType; break;
                        }
                    }
                    else
                    {
                        strType = "武器";
                        switch (obj.dwCharType)
                        {
                            case 1: strType = "神霄" + strType; break;
                            case 2: strType = "鹤鸣" + strType; break;
                            case 3: strType = "普陀" + strType; break;
                            case 4: strType = "镇魔" + strType; break;
                            case 5: strType = "偃师" + strType; break;
                            case 6: strType = "血辰" + strType; break;
                            case 7: strType = "风扬" + strType; break;
                            case 8: strType = "蛇蟠" + strType; break;
                        }
                    }
                    return strType;
                }
            case 2: return GlobalBehaviour.GetInstance.UseEnglish ? "Magic" : "法宝";
            case 3: return GlobalBehaviour.GetInstance.UseEnglish ? "Clothes" : "衣服";
            case 4: return GlobalBehaviour.GetInstance.UseEnglish ? "Headwear" : "头饰";
            case 5: return GlobalBehaviour.GetInstance.UseEnglish ? "Shoes" : "鞋子";
            case 6: return GlobalBehaviour.GetInstance.UseEnglish ? "Bracelet" : "手镯";
            case 7: return GlobalBehaviour.GetInstance.UseEnglish ? "Necklace" : "项链";
            case 8: return GlobalBehaviour.GetInstance.UseEnglish ? "Ring" : "戒指";
            case 18: return GlobalBehaviour.GetInstance.UseEnglish ? "Badge" : "徽章";
            default: return "";
        }
    }

    #region 携带技能菜单
    // 技能挂载设置
    private void ActiveSkillSet(ushort id, string skill, string des)
    {
        UIBase.Menu tempMenu = CreateMenu(null, null, selectPKSkillMenu);
        tempMenu.onfocus = delegate
        {
            byte pos = GetSkillPos(curSelectCarrySkill, id);
            GlobalBehaviour.GetInstance.PlayTts(
                skill + (pos == 255 ? "，" : "，装备于" + (pos + 1) + "号技能位，") + des,
                skill + (pos == 255 ? ", " : ", carried on skill position " + (pos + 1) + ", ") + des);
        };
        tempMenu.onclick = delegate
        {
            // Carried skills cannot be changed while the role is in combat.
            if (RoleController.GetInstance.IsInFight)
            {
                GlobalBehaviour.GetInstance.PlayTts("战斗状态不能切换携带技能", "Can not change carried skills at the fighting time");
                return;
            }
            ushort[] arr = GlobalData.GetInstance.selectSkillArray[curSelectCarrySkill];
            // The skill is cleared from its first existing slot before being placed, so moving it
            // does not leave a copy. E.g. [5,7,0,0,0] with skill 5 put in slot 2 becomes
            // [0,7,0,5,0] read as indexes, i.e. slot index 2 holds 5 and index 0 is emptied.
            for (int i = 0; i < arr.Length; i++)
            {
                if (arr[i] == id)
                {
                    arr[i] = 0;
                    break;
                }
            }
            // The whole edited five-slot array is sent together with the plan index as the action.
            arr[curSelectCarrySkillIndex] = id;
            //发送命令至服务器
            NetClient.ClientSendCommand(new ItemClientCmd.stEquipSkillClientCmd()
            {
                skillList = arr,
                action = curSelectCarrySkill
            });
            //计算当前选择跳转项
            UIBase.Menu menu = carrySkill[curSelectCarrySkill];
            // curIndex of the plan menu brings focus back to the slot the user came from.
            JumpMenu(menu.menuList[menu.curIndex], false);
        };
        tempMenu.onback = delegate
        {
            UIBase.Menu menu = carrySkill[curSelectCarrySkill];
            JumpMenu(menu.menuList[menu.curIndex]);
        };
    }
    #endregion

    /// <summary>
    /// Upgrades an active skill to byLevel + 1. It needs a non-empty strLevelUp and an existing
    /// next-level record, and otherwise returns without speaking.
    /// </summary>
    private void UpgradeSkill(SkillBase skillRecord)
    {
        if ((uint)E_MapType.Cross == GlobalData.GetInstance.GetMapID)
        {
            GlobalBehaviour.GetInstance.PlayTts("当前场景不可升级", "Cannot upgrade skills in current scene");
            return;
        }
        if (skillRecord.strLevelUp.Equals(""))
        {
            return;
        }
        SkillBase levelSkillRecord = CTableManagerSys.GetSkillBase(skillRecord.wdID, (byte)(skillRecord.byLevel + 1));
        if (levelSkillRecord == null)
        {
            return;
        }

        // Costs are "itemID-count" pairs separated by ';'. The last piece of the split is not
        // read, so "101-2;102-3;" yields two costs.
        string[] costsArr = skillRecord.strLevelUp.Split(';');
        uint[,] itemID = new uint[costsArr.Length - 1, 2];
        string[] nameStr = new string[costsArr.Length - 1];
        // Index 0 and 1 hold the cost sentence in Chinese and English, and 2 and 3 the matching
        // "you have" part. They are joined after the loop.
        StringBuilder[] sb = new StringBuilder[] {
            new StringBuilder(string.Format("升级{0}至{1}级需要消耗", skillRecord.pstrName, skillRecord.byLevel + 1)),
            new StringBuilder(string.Format("Upgrading {0} to level {1} requires", skillRecord.pstrName, skillRecord.byLevel + 1)),
            new StringBuilder("，你当前拥有"), new StringBuilder(", now you have")
        };
        for (int i = 0; i < costsArr.Length - 1; i++)
        {
            // Separators give a natural list: none before the first item, commas between middle
            // items, and "and" before the last, e.g. "A, B and C" for three costs.
            if (i == costsArr.Length - 2)
            {
                sb[0].Append("和"); sb[1].Append(" and");
                sb[2].Append("和"); sb[3].Append(" and");
            }
            else if (i > 0)
            {
                sb[0].Append("、"); sb[1].Append(",");
                sb[2].Append("、"); sb[3].Append(",");
            }
            string[] tempArr = costsArr[i].Split('-');
            itemID[i, 0] = uint.Parse(tempArr[0]);
            itemID[i, 1] = uint.Parse(tempArr[1]);
            nameStr[i] = CTableManagerSys.GetObjectBase(itemID[i, 0]).strName;
            sb[0].AppendFormat("{0}个{1}", tempArr[1], nameStr[i]);
            sb[1].AppendFormat(" {0} {1}", tempArr[1], nameStr[i]);
            uint has = GlobalData.GetInstance.GetItemNum(itemID[i, 0]);
            sb[2].AppendFormat("{0}个{1}", has, nameStr[i]);
            sb[3].AppendFormat(" {0} {1}", has, nameStr[i]);
        }
        string des = null;
        string desEn = null;
        if (levelSkillRecord.dwDis > 0)
        {
            des += "，使用距离" + levelSkillRecord.dwDis + "米";
            desEn += ", use distance : " + levelSkillRecord.dwDis + " meters";
        }
        if (levelSkillRecord.dwIntervalTime > 1)
        {
            des += "，使用间隔" + (levelSkillRecord.dwIntervalTime * 0.001f).ToString("G7") + "秒";
            desEn += ", use interval : " + (levelSkillRecord.dwIntervalTime * 0.001f).ToString("G7") + " seconds";
        }
        sb[0].Append(sb[2] + string.Format("，升级后效果：{0}{1}，你确定要升级吗", levelSkillRecord.strDesc, des));
        sb[1].Append(sb[3] + string.Format(", Effect of next level: {0}{1}, Are you sure to upgrade skill level", levelSkillRecord.strDesc, desEn));
        UIBase.CreateMakeSure(sb[0].ToString(), sb[1].ToString(), delegate
        {
            // Item counts are checked again when confirmed. The first item that is short is
            // announced and stops the request.
            for (int i = 0; i < nameStr.Length; i++)
            {
                uint num = GlobalData.GetInstance.GetItemNum(itemID[i, 0]);
                if (itemID[i, 1] > num)
                {
                    GlobalBehaviour.GetInstance.PlayMsgTts(string.Format("{0}不足", nameStr[i]), string.Format("{0} is not enough", nameStr[i]));
                    return;
                }
            }
            NetClient.ClientSendCommand(new ItemClientCmd.stUpgradeUserSkillPropertyClientCmd()
            {
                dwSkillID = skillRecord.wdID
            });
        });
    }

    /// <summary>
    /// Returns the slot index (0–4) of id in the given plan, or 255 when the skill is not carried;
    /// callers test against 255 and add 1 for spoken slot numbers.
    /// </summary>
    private byte GetSkillPos(byte skillMode, ushort id)
    {
        byte pos = 255;
        ushort[] arr = GlobalData.GetInstance.selectSkillArray[skillMode];
        for (int i = 0; i < arr.Length; i++)
        {
            if (arr[i] == id)
            {
                pos = (byte)i;
                break;
            }
        }
        return pos;
    }
}
