/*
 * Builds a spoken (text-to-speech) menu screen for raising dragon spirit skill levels and totem
 * star levels. Init creates three top menus and, for each element of GlobalData.DragonInfos, one
 * child entry under the skill menu and one under the totem menu. Focusing an entry reads that
 * element's current state aloud. Clicking it calls OnUpSkill or OnUpStar with the element's array
 * index. Each of those reads the next level's cost from CTableManagerSys, asks for confirmation
 * and, after level and resource checks, sends stDragonUpClientCmd with action 0 for a skill or 1
 * for a star. The item rows loaded in Init supply the names spoken by both upgrade paths, so Init
 * must run before either handler.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class DragonSpiritLayer : UIBase
{
    /// <summary>
    /// Cached in Init. The focus lambdas and upgrade handlers read DragonInfos and the currency
    /// counts through it at call time, so spoken values follow the latest data.
    /// </summary>
    private GlobalData global;

    /// <summary>
    /// Table row for item 679, used only for its name in the spoken text.
    /// </summary>
    private ObjectBase dragonObj;
    /// <summary>
    /// Index 0 holds item 680 and index 1 holds item 777. OnUpStar pairs them by position with
    /// DragonTotem.needCount, and item 777 is also the item counted as totemBook.
    /// </summary>
    private ObjectBase[] totemObj = new ObjectBase[2];

    private int MaxLearnLv
    {
        get
        {
            // Every 5 role levels above 70 add 2, and the result is clamped to 0..30. Integer
            // division truncates toward zero: level 85 gives (15/5)*2 = 6, level 72 gives 0, level
            // 65 gives -1*2 = -2 clamped to 0, and level 150 gives 32 clamped to 30.
            int level = (RoleController.GetInstance.level - 70) / 5 * 2;
            if (level > 30)
                level = 30;
            else if (level < 0)
                level = 0;

            return level;
        }
    }

    protected override void Init()
    {
        AudioManager.GetInstance.PlayAudio("Sound/ui/Longhun");

        // Base effect value per totem, indexed by DragonInfos position. The tiers in the totem
        // focus text multiply it by 1, 2 or 3.
        byte[] totemValueBase = { 40, 50, 40, 40, 1, 4};
        // The first six entries are Chinese templates and the last six are the English ones in the
        // same order. The English one is reached through desIndex.
        string[] TotemDesc ={
           "在白天（辰时到酉时）增加{0}气魄","非战斗状态下生命回复速度提升百分之{0}","在空中增加{0}猎魔等级","在水中增加{0}御魔等级","非战斗状态下移动速度增加{0}米","在雨天暴击概率提高百分之{0}",
                "Increase {0} boldness in the daytime from chen hour to yiu hour","Life Recovery Speed Increased {0}% in Non-Fighting State","Increase {0} Monster damage level in the Air","Increase {0} Monster defence level in the Water","Increase the speed of movement by {0} metre in Non-Fighting State","In rainy days, the critical strike probability increases by {0}%"
    };
        // Same layout as TotemDesc: six Chinese names followed by six English names.
        string[] totemName = {
            "蔑视","活血","鹰扬","盈波","奔腾","沐雨",
            "MieShi","HuoXue","YingYang","YingBo","BenTeng","MuYu"
        };

        global = GlobalData.GetInstance;

        Menu mainMenu = CreateMenu();
        mainMenu.helpId = 30207;
        // dragonObj is assigned further down in Init, and this lambda reads it only when focus
        // fires.
        mainMenu.onfocus = () =>
        {
            GlobalBehaviour.GetInstance.PlayTts(string.Format("当前拥有{0}{1}，点击查看龙魂技能", 
                dragonObj.strName, global.curDragonNum), string.Format("You now own {0} {1}, Click to view Dragon Spirit Skills", 
                global.curDragonNum, dragonObj.strName));
        };

        Menu tuteng = CreateMenu();
        tuteng.helpId = 30208;
        tuteng.onfocus = () =>
        {
            GlobalBehaviour.GetInstance.PlayTts(string.Format("当前拥有{0}{1}，点击查看图腾技能", totemObj[0].strName, global.curTotemNum, totemObj[1].strName, global.curTotemNum),
                string.Format("You now own {0} {1},Click to view Totem Skills", totemObj[0].strName, global.curTotemNum, totemObj[1].strName, global.curTotemNum));
        };

        // Copies a chat link of type DRAGON to the clipboard, with the label chosen by UseEnglish.
        CreateMenu("分享龙魂", "Share Dragon Spirit").onclick = () =>
        {
            PlatformAdaptManage.GetInstance.CopyLinkDataToClipboard
                (GlobalBehaviour.GetInstance.UseEnglish? "[Dragon Spirit]" : "[龙魂]", ChatClientCmd.eChatLinkType.DRAGON, 0);
        };

        // Hidden menu with five unnamed children. Backing out of any of them jumps to the totem
        // entry currently selected under tuteng.
        Menu tips = CreateMenu();
        tips.isHide = true;
        for (int i = 0; i < 5; i++)
            CreateMenu(null, null, tips).onback = () => JumpMenu(tuteng.menuList[tuteng.curIndex]);

        // Loaded after the menu lambdas are built. Those lambdas only read these fields when they
        // are invoked.
        dragonObj = CTableManagerSys.GetObjectBase(679);
        totemObj[0] = CTableManagerSys.GetObjectBase(680);
        totemObj[1] = CTableManagerSys.GetObjectBase(777);

        // The skill entry and the totem entry are created in step, so the same index reaches the
        // same DragonInfos element from both menus.
        int count = (int)global.DragonInfos.Length;
        for (byte i = 0; i < count; i++)
        {
            // Copy of the loop counter, so each lambda captures its own value. The for variable
            // itself is one variable shared across all iterations.
            byte index = i;

            Menu dragon = CreateMenu(null, null, mainMenu);
            dragon.onfocus = () =>
            {
                MapDataClientCmd.stDragonInfo info = global.DragonInfos[index];
                // Effective level is the skill's own level plus the totem bonus. For example,
                // skill 4 with totem 3 looks up the row for level 7.
                int countLv = info.skillLevel + info.totemLevel;

                DragonSpirit dragonInfo = CTableManagerSys.GetDragonSp(info.skillID, (byte)countLv);

                // Read once so both language strings report the same cap.
                int maxLv = MaxLearnLv;

                string s1 = string.Format("{0}，{1}级，图腾附加{2}级，{3}，当前最高可提升至{4}级",
                    dragonInfo.strName, info.skillLevel, info.totemLevel, dragonInfo.desc, maxLv);
                string s2 = string.Format("{0}, level {1}, totem addition level {2}, {3}, The current highest level is {4}",
                    dragonInfo.strName, info.skillLevel, info.totemLevel, dragonInfo.desc, maxLv);

                // Uses the same skillLevel < MaxLearnLv test that OnUpSkill applies, so the hint
                // matches what a click will allow.
                if (info.skillLevel < maxLv)
                {
                    s1 += "，点击提升";
                    s2 += ", click to Upgrade";
                }
                else
                {
                    s1 += "，已满级";
                    s2 += ", can't upgrade.";
                }

                GlobalBehaviour.GetInstance.PlayTts(s1, s2);
            };

            dragon.onclick = () => { OnUpSkill(index); };

            Menu totem = CreateMenu(null, null, tuteng);
            totem.onfocus = () =>
            {
                MapDataClientCmd.stDragonInfo info = global.DragonInfos[index];
                // Totem tables are keyed from 1, so index 0 maps to totem 1. The row at the
                // current star level supplies the name and description.
                DragonTotem totemInfo = CTableManagerSys.GetDragonTotem(index + 1u, info.totemLevel);

                // Below 5 stars nothing is active, 5-9 is primary, 10-14 is senior and 15 is
                // final. The spoken value is base x1, x2 or x3, so index 0 with base 40 reads 40,
                // 80 and 120.
                int star1 = 5, star2 = 10, star3 = 15;
                // (12 + 1) / 2 is 6 with integer division, so desIndex lands in the English half.
                // For example, index 2 reads TotemDesc[8] and totemName[8].
                int desIndex = (TotemDesc.Length + 1) / 2 + index;
                string s1, s2;
                if (info.totemLevel < star1)
                {
                    s1 = string.Format("{0}星激活初级{1}：{2}，点击升级", star1, totemName[index], string.Format(TotemDesc[index], totemValueBase[index]));
                    s2 = string.Format("Star {0} activates Primary {1}: {2},click to Upgrade", star1, totemName[desIndex], string.Format(TotemDesc[desIndex], totemValueBase[index]));
                }
                else if (info.totemLevel < star2)
                {
                    s1 = string.Format("已激活初级{0}：{1}，{2}星激活高级{0}：{3}，点击升级", 
                                        totemName[index], string.Format(TotemDesc[index], totemValueBase[index]),
                                        star2, string.Format(TotemDesc[index], totemValueBase[index] * 2));
                    s2 = string.Format("Activated Primary {0}: {1}, Star {2} activates Senior {0}: {3}, click to Upgrade", 
                                        totemName[desIndex], string.Format(TotemDesc[desIndex], totemValueBase[index]),
                                        star2, string.Format(TotemDesc[desIndex], totemValueBase[index] * 2));
                }
                else if (info.totemLevel < star3)
                {
                    s1 = string.Format("已激活高级{0}：{1}，{2}星激活终级{0}：{3}，点击升级", 
                                        totemName[index], string.Format(TotemDesc[index], totemValueBase[index] * 2),
                                        star3, string.Format(TotemDesc[index], totemValueBase[index] * 3));
                    s2 = string.Format("Activated Senior {0}: {1}, Star {2} activates Final {0}: {3}, click to Upgrade",
                                        totemName[desIndex], string.Format(TotemDesc[desIndex], totemValueBase[index] * 2),
                                        star3, string.Format(TotemDesc[desIndex], totemValueBase[index] * 3));
                }
                else
                {
                    s1 = string.Format("已激活终级{0}：{1}，已达最高星级", totemName[index], string.Format(TotemDesc[index], totemValueBase[index] * 3));
                    s2 = string.Format("Activated Final {0}: {1}, reached the upper limit",
                                        totemName[desIndex], string.Format(TotemDesc[desIndex], totemValueBase[index] * 3));
                }

                // Puts the table name, star count and table description in front of the tier
                // message chosen above.
                string s3 = string.Format("{0}，{1}星，{2}，{3}",
                    totemInfo.strName, info.totemLevel, totemInfo.strDesc, s1);
                string s4 = string.Format("{0}, {1} star, {2}, {3}",
                    totemInfo.strName, info.totemLevel, totemInfo.strDesc, s2);

                GlobalBehaviour.GetInstance.PlayTts(s3, s4);
            };

            totem.onclick = () => { OnUpStar(index); };
        }

        // Opened only after every child menu exists.
        JumpMenu(mainMenu);
    }

    /// <summary>
    /// 龙魂升级
    /// </summary>
    void OnUpSkill(byte curIndex)
    {
        // Re-read at click time, so the level reflects any data received since focus.
        MapDataClientCmd.stDragonInfo curInfo = global.DragonInfos[curIndex];
        // The cap check runs before any text is built, so at the cap no confirm dialog opens.
        if (curInfo.skillLevel >= MaxLearnLv)
        {
            GlobalBehaviour.GetInstance.PlayTts("技能等级已达上限", "Skills have reached the upper limit");
            return;
        }

        // Because of the cap check, skillLevel is below MaxLearnLv (at most 30) here, so nextLv
        // stays at or below 30.
        byte nextLv = curInfo.skillLevel; //下一个等级
        nextLv += 1;
            

        // Row for the next base level without the totem bonus. Its upNum is the price and its
        // strName is the skill name.
        DragonSpirit dragon = CTableManagerSys.GetDragonSp(curInfo.skillID, nextLv);
        // Effect at the next level plus the totem bonus, matching the combined level used by the
        // focus text. For example, next level 5 with totem 3 reads row 8.
        string nextSkillDesc = CTableManagerSys.GetDragonSp(curInfo.skillID, (byte)(nextLv + curInfo.totemLevel)).desc;

        string s1 = string.Format("提升{0}至{1}加{2}级需要{3}{4}，你拥有{5}，提升后效果：{6}，你确定要继续吗"
            , dragon.strName, nextLv, curInfo.totemLevel, dragon.upNum, dragonObj.strName, global.curDragonNum, nextSkillDesc);

        string s2 = string.Format("Upgrading {0} to level {1} with {2} will cost {3} {4} and you currently have {5}. Upgrading effect: {6}. Are you sure to continue"
            , dragon.strName, nextLv, curInfo.totemLevel, dragon.upNum, dragonObj.strName, global.curDragonNum, nextSkillDesc);

        // Nothing is sent until the user confirms. The checks below run at confirm time.
        UIBase.CreateMakeSure(s1, s2, () =>
         {
             // Nothing is sent when SetCancelSafe returns true.
             if (GlobalData.GetInstance.SetCancelSafe()) return;

             // The role level must be at least 75 when the user confirms.
             if (RoleController.GetInstance.level < 75)
             {
                 GlobalBehaviour.GetInstance.PlayTts("等级不满75", "Your level is lower than 75");
                 return;
             }

             // dragon was looked up before the dialog opened, but the owned count is read now.
             if (global.curDragonNum < dragon.upNum)
             {
                 GlobalBehaviour.GetInstance.PlayTts(dragonObj.strName + "不足" + dragon.upNum,
                     dragonObj.strName + " is less than " + dragon.upNum);
                 return;
             }


             // Action 0 selects a skill upgrade and pos is the DragonInfos index. This method only
             // reads DragonInfos and does not change it.
             MapDataClientCmd.stDragonUpClientCmd cmd = new MapDataClientCmd.stDragonUpClientCmd();
             cmd.action = 0;
             cmd.pos = curIndex;
             NetClient.ClientSendCommand(cmd);
         }, false);
    }

    /// <summary>
    /// 图腾升星
    /// </summary>
    void OnUpStar(byte curIndex)
    {
        MapDataClientCmd.stDragonInfo curInfo = global.DragonInfos[curIndex];

        // 15 is the top star, the same as star3 in the focus text.
        if (curInfo.totemLevel == 15)
        {
            GlobalBehaviour.GetInstance.PlayTts("图腾星级已达上限", "Totem star level has reached the upper limit");
            return;
        }

        byte nextLv = curInfo.totemLevel; //下一个等级
        nextLv += 1;

        // Row for the next star, keyed by index + 1 like the focus lookup.
        DragonTotem totem = CTableManagerSys.GetDragonTotem(curIndex + 1u, nextLv);
        // Same item id as totemObj[1]. Counted once, before the dialog opens.
        uint totemBook = GlobalData.GetInstance.GetItemNum(777);

        // All four start as null, because string += treats null as empty.
        string s1, s2, s3, s4;
        s1 = null;
        s2 = null;
        s3 = null;
        s4 = null;

        // Each required amount needCount[i] is spoken with the name of totemObj[i].
        for (int i = 0; i < totem.needCount.Length; i++)
        {
            s3 += string.Format("{0}个{1}，", totem.needCount[i], totemObj[i].strName);
            s4 += string.Format("{0} {1},", totem.needCount[i], totemObj[i].strName);
        }
        // Owned amounts: the first comes from GlobalData.curTotemNum, the second from the
        // inventory count of item 777.
        s1 += string.Format("{0}个{1},", global.curTotemNum, totemObj[0].strName);
        s2 += string.Format("{0} {1},", global.curTotemNum, totemObj[0].strName);

        s1 += string.Format("{0}个{1}，", totemBook, totemObj[1].strName);
        s2 += string.Format("{0} {1},", totemBook, totemObj[1].strName);

        string s5 = string.Format("提升{0}星级至{1}级需要{2}你当前拥有{3}你确定要继续吗", totem.strName, nextLv, s3, s1);
        string s6 = string.Format("Upgrading {0} to star {1} requires {2}, you currently have {3} Are you sure to continue", totem.strName, nextLv, s4, s2);

        UIBase.CreateMakeSure(s5, s6, () =>
         {
             if (GlobalData.GetInstance.SetCancelSafe()) return;

             // The level gate applies only on stars 1, 6 and 11, the first star of each tier. 75 +
             // 20 * (nextLv / 5) gives 75, 95 and 115.
             if (nextLv % 5 == 1)
             {
                 int level = 75 + 20 * (nextLv / 5);
                 if (RoleController.GetInstance.level < level)
                 {
                     GlobalBehaviour.GetInstance.PlayTts("等级不满" + level, "Your level is lower than " + level);
                     return;
                 }
             }

             for (int i = 0; i < totem.needCount.Length; i++)
             {
                 // Index 0 is compared with curTotemNum read now. Every other index is compared
                 // with totemBook, which was counted before the dialog opened.
                 if (((i == 0) ? global.curTotemNum : totemBook) < totem.needCount[i])
                 {
                     GlobalBehaviour.GetInstance.PlayTts(totemObj[i].strName + "不足" + totem.needCount[i],
                          totemObj[i].strName + " is less than " + totem.needCount[i]);
                     return;
                 }
             }

             MapDataClientCmd.stDragonUpClientCmd cmd = new MapDataClientCmd.stDragonUpClientCmd();
             // Action 1 selects a totem star upgrade, with pos again the DragonInfos index.
             cmd.action = 1;
             cmd.pos = curIndex;
             NetClient.ClientSendCommand(cmd);
         }, false);
    }
}
