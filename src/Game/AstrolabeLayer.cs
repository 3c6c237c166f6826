/*
 * Builds a spoken, menu-driven astrolabe screen: twelve star slots, each with upgrade and re-roll
 * submenus, followed by a realm summary, a share action, attribute and skill previews, and
 * item-source notes. Init sends a stGetInfo request but builds every menu straight away, so focus
 * and click callbacks read _astrolabeSave only when they run and speak whatever data is present at
 * that moment. The server-result handlers at the bottom write into _astrolabeSave. A re-roll has
 * two steps: stCastHoroscope fills horoscopyTempNotSave[index] with a pending result, and
 * stCastHoroscopeSave later copies a result into horoscopy[index].
 */
using System;
using UnityEngine;
using UnityEngine.UI;


public class AstrolabeLayer : UIBase
{
    /// <summary>
    /// Star data read by the menu callbacks. Focus and click handlers check it for null, but the
    /// three result handlers dereference it directly, so they must only run after it has been
    /// assigned.
    /// </summary>
    public dreamland.AstrolabeSave _astrolabeSave = null;
    protected override void Init()
    {
        AudioManager.GetInstance.PlayAudio("Sound/ui/Xingpan");

        // The reply arrives after the menus below are built, so each callback reads the data when
        // it runs rather than capturing it now.
        NetClient.ClientSendCommand(new AstrolabeClientCmd.stGetInfo());

        // Indices 0–2 are the main stars and 3–11 are the deputy stars. The same split decides
        // naming, doubled costs and doubled realm weight throughout the class.
        for (byte idx = 0; idx < 12; idx++)
        {
            var typeMenu = this.CreateMenu(null, null, null);
            // A C# for-loop variable is shared across iterations, so this per-iteration copy lets
            // each closure keep its own slot index; without it every menu would see the final
            // value.
            byte starIden = idx;
            typeMenu.onfocus = () =>
            {
                string tempCN = null;
                string tempEN = null;
                if (starIden < 3)
                {
                    tempCN = "主星位" + (starIden + 1).ToString();
                    tempEN = "Main star " + (starIden + 1).ToString();
                }
                else
                {
                    // Deputy numbering restarts at 1. For example, idx 4 gives "Deputy star 2".
                    tempCN = "副星位" + (starIden - 2).ToString();
                    tempEN = "Deputy star " + (starIden - 2).ToString();
                }
                if (_astrolabeSave != null && _astrolabeSave.horoscopy != null)
                {
                    // Indexing by starIden assumes horoscopy holds at least twelve entries.
                    var star = _astrolabeSave.horoscopy[starIden];
                    tempCN += "，等级" + star.level;
                    tempEN += ", level " + star.level;

                    if (star.fightValue == null || star.fightValue.Count == 0)
                    {
                        tempCN += "，属性无，占星后可生成属性";
                        tempEN += ", no attribute, astrolog to make attribute";
                    }
                    else
                    {
                        for (int i = 0; i < star.fightValue.Count; i++)
                        {
                            var obj = star.fightValue[i];

                            // Base values grow 5% per level above 1, then are truncated to int.
                            // For example, value 100 at level 5 gives 100 × 1.2 = 120, and level 1
                            // gives the raw value.
                            var curVal = (int)(obj.value * (1f + (star.level - 1) * .05f));
                            // Enum.ToString returns the member name, or the plain number when the
                            // type has no matching member, so any type missing from an enum is
                            // spoken as a number.
                            tempCN += "，" + ((eAttrFightCN)obj.type).ToString() + "加" + curVal;
                            tempEN += ", " + ((eAttrFightEN)obj.type).ToString() + " + " + curVal;
                        }
                    }

                    // The skill text is added only when skillId is positive and the table lookup
                    // finds an entry.
                    if (star.skillId > 0)
                    {
                        var skill = CTableManagerSys.GetSkillBase((uint)star.skillId);
                        if (skill != null)
                        {
                            tempCN += "，" + skill.pstrName + "，" + skill.strDesc;
                            tempEN += ", " + skill.pstrName + ", " + skill.strDesc;
                        }
                    }
                }
                GlobalBehaviour.GetInstance.PlayTts(tempCN, tempEN);
            };

            //星变
            this.CreateMenu("星变（提升星位等级）", "Upgrade", typeMenu).onclick = () =>
            {
                if (_astrolabeSave == null)
                    return;
                // Unlike the focus handler, this path does not check horoscopy for null.
                int curLevel = _astrolabeSave.horoscopy[starIden].level;
                if (curLevel >= 120)
                {
                    GlobalBehaviour.GetInstance.PlayTts("已满级", "Highest level");
                }
                else
                {

                    // The item name and owned count are read once per click and captured by the
                    // confirm closure, so the check at the ok step uses this snapshot.
                    var needNameStr = CTableManagerSys.GetObjectBase(6722).strName;
                    uint ownNum = GlobalData.GetInstance.GetItemNum(6722, false);
                    // Integer division makes the cost rise every 5 levels. Levels 0–4 cost 2 and
                    // level 7 costs (1 + 1) × 2 = 4; a main star doubles this, so level 7 costs 8.
                    int costNum = ((int)curLevel / 5 + 1) * 2;
                    if (starIden < 3)
                    {
                        costNum *= 2;
                    }
                    CreateMakeSure(String.Format("提升此星位至{0}级需要{1}个{2}，你拥有{3}个，提升后星位基础属性增加5%，你确定要提升吗？", curLevel + 1, costNum, needNameStr, ownNum),
                    String.Format("Upgrading the star to level {0} requires {1} {2}, and you have {3}, the basic attribute will increase by 5% after upgrading. Are you sure to continue",
                    curLevel + 1, costNum, needNameStr, ownNum),
                        () =>
                        {
                            // When SetCancelSafe returns true, the confirmation stops here and
                            // sends nothing.
                            if (GlobalData.GetInstance.SetCancelSafe())
                                return;
                            if (ownNum < costNum)
                            {
                                GlobalBehaviour.GetInstance.PlayTts("需要的" + needNameStr + "不足", needNameStr + " is insufficient");
                                return;
                            }

                            // Only the index is sent; the upgraded slot comes back through
                            // onNebularVariableResult.
                            NetClient.ClientSendCommand(new AstrolabeClientCmd.stNebularVariable(starIden));
                        });
                }

            };

            //占星
            this.CreateMenu("占星（重新生成星位属性）", "Astrolog (Remake attribute)", typeMenu).onclick = () =>
            {
                OnOpenAstrolog(starIden);
            };
        }

        // The first realm threshold. The later thresholds are written inline in the ladder below.
        int maxStarTotalLevel = 320;
        //星盘境界
        var typeMenu0 = this.CreateMenu(null, null, null);
        typeMenu0.onfocus = () =>
        {
            ushort totalLevel = 0;
            if (_astrolabeSave != null && _astrolabeSave.horoscopy != null)
            {
                // Main-star levels count double. For example, all twelve stars at level 10 give 3
                // × 20 + 9 × 10 = 150, and all at the 120 cap give 720 + 1080 = 1800, which still
                // fits in a ushort.
                for (byte starIden = 0; starIden < 12; starIden++)
                {
                    ushort curLevel = (ushort)_astrolabeSave.horoscopy[starIden].level;
                    if (starIden < 3)
                    {
                        curLevel *= 2;
                    }
                    totalLevel += curLevel;
                }
            }

            byte stateLevel;
            ushort needLevel;
            // The ladder picks the first threshold above the total and reports it as the next
            // goal. For example, a total of 600 gives realm 2 with 700 needed, and 1220 or more
            // gives realm 7, where needLevel 0 marks the top realm in the spoken text.
            if (totalLevel < maxStarTotalLevel)
            {
                stateLevel = 0;
                needLevel = (ushort)maxStarTotalLevel;
            }
            else if (totalLevel < 520)
            {
                stateLevel = 1;
                needLevel = 520;
            }
            else if (totalLevel < 700)
            {
                stateLevel = 2;
                needLevel = 700;
            }
            else if (totalLevel < 860)
            {
                stateLevel = 3;
                needLevel = 860;
            }
            else if (totalLevel < 1000)
            {
                stateLevel = 4;
                needLevel = 1000;
            }
            else if (totalLevel < 1120)
            {
                stateLevel = 5;
                needLevel = 1120;
            }
            else if (totalLevel < 1220)
            {
                stateLevel = 6;
                needLevel = 1220;
            }
            else
            {
                stateLevel = 7;
                needLevel = 0;
            }

            GlobalBehaviour.GetInstance.PlayTts(
                String.Format("星盘境界等级{0}，星位总等级{1}，{2}，点击查看星盘境界说明", stateLevel, totalLevel, needLevel == 0 ? "已达最高境界" : "下一级境界需要星位总等级" + needLevel),
                String.Format("Astrolabe state level: {0}, Total of Stars level: {1}, {2}. Click to view the instruction for the astrolabe state level", stateLevel, totalLevel, needLevel == 0 ? "Highest state level" : "Next state level requires total of stars level reaching " + needLevel));
        };
        typeMenu0.onclick = () =>
        {
            GlobalBehaviour.GetInstance.PlayTts("提升星位总等级可提升星盘境界等级（计算星位总等级时主星位等级乘以2），参与星宿试练时，星盘境界等级将会附加到角色境界等级",
                "By increasing the total level of stars, you can increase the state level of astrolabe (when calculating the total level of stars, multiply the level of main stars by 2). When participating in the Xingxiu trial, the state level of astrolabe will be added to the state level of the role.");
        };

        //分享
        this.CreateMenu("分享星盘", "Share Astrolabe").onclick = () =>
        {
            // The link is labelled in the current UI language and tagged ASTROLABE so it can be
            // recognised as an astrolabe link.
            PlatformAdaptManage.GetInstance.CopyLinkDataToClipboard(GlobalBehaviour.GetInstance.UseEnglish ? "[Astrolabe]" : "[星盘]", ChatClientCmd.eChatLinkType.ASTROLABE, 0);
        };

        //属性预览
        var typeMenu1 = this.CreateMenu("星位属性预览", "Attribute preview");
        CreateMenu("每个星位拥有相同的属性生成类型和区间，主星位拥有2倍的属性生成区间，每个星位都可能生成1到3种属性", "Each star has the same attribute generation type and random interval. The main star has twice the attribute generation random interval. Each star may generate 1 to 3 attributes", typeMenu1, 0);
        // Each field of make entry 15503 is read as a two-element array, spoken as index 0 to
        // index 1.
        var attrMake = CTableManagerSys.GetMakeObj(15503);
        //1 移动速度,2 命中,3 躲避,4 生命回复,43 生命上限,45 攻击,46 物理防御,48 法术防御,61 暴击,62 暴击伤害,66 吸血,69 物理穿透,70 法术穿透,71 暴击抗性,72 猎魔等级,82 治疗增加,87 御魔等级,88 温润，89 气魄
        CreateMenu(string.Format("基础生命：{0}到{1}", attrMake.maxhp[0], attrMake.maxhp[1]), string.Format("Basic HP: {0} to {1}", attrMake.maxhp[0], attrMake.maxhp[1]), typeMenu1, 0);
        CreateMenu(string.Format("基础攻击：{0}到{1}", attrMake.atk[0], attrMake.atk[1]), string.Format("Basic Attack: {0} to {1}", attrMake.atk[0], attrMake.atk[1]), typeMenu1, 0);
        CreateMenu(string.Format("基础物理防御：{0}到{1}", attrMake.pdef[0], attrMake.pdef[1]), string.Format("Basic Physical defence: {0} to {1}", attrMake.pdef[0], attrMake.pdef[1]), typeMenu1, 0);
        CreateMenu(string.Format("基础法术防御：{0}到{1}", attrMake.mdef[0], attrMake.mdef[1]), string.Format("Basic Magical defence: {0} to {1}", attrMake.mdef[0], attrMake.mdef[1]), typeMenu1, 0);
        CreateMenu(string.Format("基础命中：{0}到{1}", attrMake.atrating[0], attrMake.atrating[1]), string.Format("Basic Hit rate: {0} to {1}", attrMake.atrating[0], attrMake.atrating[1]), typeMenu1, 0);
        CreateMenu(string.Format("基础躲避：{0}到{1}", attrMake.akdodge[0], attrMake.akdodge[1]), string.Format("Basic Avoid rate: {0} to {1}", attrMake.akdodge[0], attrMake.akdodge[1]), typeMenu1, 0);
        CreateMenu(string.Format("基础暴击：{0}到{1}", attrMake.bang[0], attrMake.bang[1]), string.Format("Basic Crit: {0} to {1}", attrMake.bang[0], attrMake.bang[1]), typeMenu1, 0);
        CreateMenu(string.Format("基础暴击抗性：{0}到{1}", attrMake.bangdef[0], attrMake.bangdef[1]), string.Format("Basic Crit resistance: {0} to {1}", attrMake.bangdef[0], attrMake.bangdef[1]), typeMenu1, 0);
        CreateMenu(string.Format("基础物理穿刺：{0}到{1}", attrMake.ignorepdef[0], attrMake.ignorepdef[1]), string.Format("Basic Ignore physical defence: {0} to {1}", attrMake.ignorepdef[0], attrMake.ignorepdef[1]), typeMenu1, 0);
        CreateMenu(string.Format("基础法术穿刺：{0}到{1}", attrMake.ignoremdef[0], attrMake.ignoremdef[1]), string.Format("Basic Ignore magical defence: {0} to {1}", attrMake.ignoremdef[0], attrMake.ignoremdef[1]), typeMenu1, 0);
        CreateMenu(string.Format("基础生命回复：{0}到{1}", attrMake.hpr[0], attrMake.hpr[1]), string.Format("Basic HP resume: {0} to {1}", attrMake.hpr[0], attrMake.hpr[1]), typeMenu1, 0);
        CreateMenu(string.Format("基础气魄：{0}到{1}", attrMake.qipo[0], attrMake.qipo[1]), string.Format("Basic Boldness: {0} to {1}", attrMake.qipo[0], attrMake.qipo[1]), typeMenu1, 0);
        CreateMenu(string.Format("基础猎魔等级：{0}到{1}", attrMake.npcdamage[0], attrMake.npcdamage[1]), string.Format("Basic Monster damage level: {0} to {1}", attrMake.npcdamage[0], attrMake.npcdamage[1]), typeMenu1, 0);
        CreateMenu(string.Format("基础御魔等级：{0}到{1}", attrMake.npcdefence[0], attrMake.npcdefence[1]), string.Format("Basic Monster defence level: {0} to {1}", attrMake.npcdefence[0], attrMake.npcdefence[1]), typeMenu1, 0);

        //技能预览
        var typeMenu2 = this.CreateMenu("星位技能预览", "Skill preview");
        CreateMenu("主星位有较低概率附带1个技能", "The main star has a low probability of additional skill", typeMenu2);
        // Skill ids 801 through 806, six entries, are listed without a null check on the lookup.
        for (ushort i = 801; i < 807; i++)
        {
            var obj = CTableManagerSys.GetSkillBase(i);
            CreateMenu((obj.pstrName + "：" + obj.strDesc), (obj.pstrName + ": " + obj.strDesc), typeMenu2);
        }

        //获取途径
        CreateMenu("占星丹获取途径：观星台、仙石商店、灵石商店", "The ways to acquire Astrology pill: Star watching platform, Diamonds shop, Ingots shop");
        CreateMenu("星云获取途径：观星台、星宿试练、天罡试练、仙石商店", "The ways to acquire Nebula: Star watching platform, Xingxiu trial, Tiangang trial, Diamonds shop");
    }

    /// <summary>
    /// Opens a separate UI for one slot, showing the saved attributes and the pending re-roll, with
    /// buttons to roll again or to keep the pending result.
    /// </summary>
    private void OnOpenAstrolog(byte idx)
    {
        if (_astrolabeSave == null)
            return;
        // A fresh UI is created on each call; the roll and replace handlers destroy it once their
        // request is sent.
        var ui = GlobalBehaviour.GetInstance.LoadUI<UIBase>();

        var tempCS = _astrolabeSave.horoscopy[idx];
        string nameCn = "原基础属性：";
        string nameEn = "Original basic attribute:";
        AstrolabeLayer.GetHoroscopyStr(tempCS, ref nameCn, ref nameEn);
        ui.CreateMenu(nameCn, nameEn);

        // The pending result is captured when the UI opens. The Replace button tests this captured
        // value, not any later state.
        var starNew = _astrolabeSave.horoscopyTempNotSave[idx];
        string nameCn1 = "占星后基础属性：";
        string nameEn1 = "Basic attribute after Astrolog:";
        AstrolabeLayer.GetHoroscopyStr(starNew, ref nameCn1, ref nameEn1);
        ui.CreateMenu(nameCn1, nameEn1);

        ui.CreateMenuButton("开始占星", "Start astrolog", null, delegate
        {
            var obj = CTableManagerSys.GetObjectBase(6721);
            uint ownNum = GlobalData.GetInstance.GetItemNum(6721, false);
            // A re-roll costs one item 6721, or two for a main star.
            int costNum = 1;
            if (idx < 3)
            {
                costNum *= 2;
            }
            CreateMakeSure(String.Format("占星后将会重新生成星位基础属性，主星位还有可能生成技能，本次占星需要{0}个{1}，你拥有{2}个，你确定要继续吗", costNum, obj.strName, ownNum),
            String.Format("Astrology will remake the basic attributes, and the main star may also make a skill. This astrology requires {0} {1}, and you have {2}. Are you sure you to continue", costNum, obj.strName, ownNum),
                () =>
                {
                    if (GlobalData.GetInstance.SetCancelSafe())
                        return;
                    if (ownNum < costNum)
                    {
                        GlobalBehaviour.GetInstance.PlayTts("需要的" + obj.strName + "不足", obj.strName + " is insufficient");
                        return;
                    }

                    // The UI closes right after sending. onCastHoroscopyResult reopens it through
                    // OnOpenAstrolog with the new pending data.
                    NetClient.ClientSendCommand(new AstrolabeClientCmd.stCastHoroscope(idx));
                    ui.DestroySelf();
                });
        });

        //替换
        ui.CreateMenuButton("替换", "Replace", null, delegate
        {
            if (starNew == null)
            {
                GlobalBehaviour.GetInstance.PlayTts("请先进行占星", "Please start astrolog first");
            }
            else
            {
                var menu = CreateMakeSelect("你确定要替换吗？", "Are you sure to replace?");
                menu.AddOption("确定", "Yes", () =>
                {
                    if (GlobalData.GetInstance.SetCancelSafe())
                        return;
                    // Confirming sends only the index. onCastHoroscopyResultSave then applies the
                    // result and marks the pending slot as used.
                    NetClient.ClientSendCommand(new AstrolabeClientCmd.stCastHoroscopeSave(idx));
                    ui.DestroySelf();
                });
            }

        });

        ui.FocusCurMenu();
    }

    /// <summary>
    /// Appends a slot's attributes to both strings in place. Values are the raw base values, unlike
    /// the level-scaled numbers in the focus text. A level of 0, or an empty attribute list, prints
    /// an empty marker instead, which is how a pending slot reads once onCastHoroscopyResultSave
    /// has zeroed its level. Separators go only between entries, so one attribute at 50 reads as
    /// "&lt;name&gt; + 50".
    /// </summary>
    public static void GetHoroscopyStr(dreamland.Horoscopy star, ref string cn, ref string en)
    {
        if (star.level == 0 || star.fightValue == null || star.fightValue.Count == 0)
        {
            cn += "无";
            en += " Empty";
        }
        else
        {
            for (int i = 0; i < star.fightValue.Count; i++)
            {
                if (i > 0)
                {
                    cn += "，";
                    en += ", ";
                }
                var obj = star.fightValue[i];
                cn += ((eAttrFightCN)obj.type).ToString() + "加" + obj.value;
                en += ((eAttrFightEN)obj.type).ToString() + " + " + obj.value;
            }
            if (star.skillId > 0)
            {
                var skill = CTableManagerSys.GetSkillBase((uint)star.skillId);
                if (skill != null)
                {
                    cn += "，" + skill.pstrName + "，" + skill.strDesc;
                    en += ", " + skill.pstrName + ", " + skill.strDesc;
                }
            }
        }
    }

    /// <summary>
    /// Stores the server's roll as the pending result for that slot, then rebuilds the slot UI so
    /// both versions can be heard.
    /// </summary>
    internal void onCastHoroscopyResult(AstrolabeClientCmd.stCastHoroscope cmd)
    {
        Debug.Assert(_astrolabeSave.horoscopyTempNotSave.Count > cmd.index);

        _astrolabeSave.horoscopyTempNotSave[cmd.index] = cmd.horoscopy;
        // Only the isNew branch speaks an English text; the other branch passes an empty English
        // string.
        if (cmd.isNew)
        {
            AudioManager.GetInstance.PlayAudio("Sound/Tips/TotemUp");
            GlobalBehaviour.GetInstance.PlayTts("占星成功，确定替换后生效", "astrolog success, take effect after sure to replace");
        }
        else
        {
            GlobalBehaviour.GetInstance.PlayTts("请选择老的占星结果保存或者丢弃", "");
            Debug.Assert(false, "这个情况应该不会出现");
        }
        OnOpenAstrolog(cmd.index);
    }

    /// <summary>
    /// Copies the server's slot into the saved data and sets the pending entry's level to 0, so
    /// GetHoroscopyStr then reports it as empty.
    /// </summary>
    internal void onCastHoroscopyResultSave(AstrolabeClientCmd.stCastHoroscopeSave cmd)
    {
        _astrolabeSave.horoscopy[cmd.index] = cmd.horoscopy;
        _astrolabeSave.horoscopyTempNotSave[cmd.index].level = 0;
        AudioManager.GetInstance.PlayAudio("Sound/Tips/SpiritStarUp");
        GlobalBehaviour.GetInstance.PlayTts("替换成功", "replace success");
    }

    /// <summary>
    /// An upgrade result replaces the whole slot object, including level and attributes.
    /// </summary>
    internal void onNebularVariableResult(AstrolabeClientCmd.stNebularVariable cmd)
    {
        Debug.Assert(_astrolabeSave.horoscopy.Count > cmd.index);
        _astrolabeSave.horoscopy[cmd.index] = cmd.horoscopy;
        AudioManager.GetInstance.PlayAudio("Sound/Tips/SpiritStarUp");
        GlobalBehaviour.GetInstance.PlayTts("星变成功", "upgrade success");
    }

    //1 移动速度,2 命中,3 躲避,4 生命回复,43 生命上限,45 攻击,46 物理防御,48 法术防御,61 暴击,62 暴击伤害,66 吸血,69 物理穿透,70 法术穿透,71 暴击抗性,72 猎魔等级,82 治疗增加,87 御魔等级,88 温润，89 气魄
    public enum eAttrFightCN
    {

        /// <summary>
        /// These member names are spoken through ToString, so renaming a member changes what
        /// players hear. Values must match the attribute type numbers in the data.
        /// </summary>
        移动速度 = 1,
        命中 = 2,
        躲避 = 3,
        生命回复 = 4,
        生命上限 = 43,
        攻击 = 45,
        物理防御 = 46,
        法术防御 = 48,
        暴击 = 61,
        暴击伤害 = 62,
        吸血 = 66,
        物理穿透 = 69,
        法术穿透 = 70,
        暴击抗性 = 71,
        猎魔等级 = 72,
        治疗增加 = 82,
        御魔等级 = 87,
        温润 = 88,
        气魄 = 89,
        物理穿刺 = 90,
        法术穿刺 = 91,
        生命偷取 = 92,
    }

    /// <summary>
    /// Has fewer members than the Chinese enum, so types such as 1, 62 or 66 are spoken as bare
    /// numbers in English.
    /// </summary>
    public enum eAttrFightEN
    {
        HitRate = 2,
        AvoidRate = 3,
        HPResume = 4,
        MaxHP = 43,
        Attack = 45,
        PhysicalDefence = 46,
        MagicalDefence = 48,
        Crit = 61,
        CritResistance = 71,
        MonsterDamageLevel = 72,
        MonsterDefenceLevel = 87,
        Boldness = 89,
        IgnorePhysicalDefence = 90,
        IgnoreMagicalDefence = 91,
    }
}
