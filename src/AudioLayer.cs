/// <summary>
/// 二级界面-转换门派
/// </summary>
public class ChangeFactionLayer : UIBase
{
    public ChangeFactionLayer()
    {
        this.order = 1;
    }

    /// <summary>
    /// Diamond prices for the two changing modes; each one feeds both the option label and the
    /// balance check in ChangeFaction, so changing a value here changes both.
    /// </summary>
    const int zhuanzhiCost = 1280;
    const int zhuanzhiAdvancedCost = 2560;

    protected override void Init()
    {
        var startMenu = CreateMenu("开始转换", "Start changing faction");
        // Builds one submenu for each CardBase record that passes the filter below, each holding a
        // change entry and a skill preview entry.
        CTableManagerSys.ExecEveryRecord<CardBase>(cb =>
        {
            // Skips the record whose dwID equals the role's current dwBodyID, and every record
            // with an odd dwID, so only even IDs other than the current one are offered.
            if (GlobalData.GetInstance.RoleInfo.dwBodyID != cb.dwID && (cb.dwID & 1) == 0)
            {
                var factionMenu = CreateMenu($"{cb.strName},{cb.strExtraDesc}", $"{cb.strName},{cb.strExtraDesc}", startMenu);
                var changeMenu = CreateMenu("转换到此门派", "Change to this faction", factionMenu);
                // Picking a mode here only opens the confirmation built by ChangeFaction; nothing
                // is sent at this step.
                changeMenu.onclick = () =>
                {
                    var select2 = CreateMakeSelect("请选择转换方式", "Select a changing mode");
                    select2.AddOption("普通转换，" + zhuanzhiCost + "仙石，不保留技能等级", "Normal changing, " + zhuanzhiCost + " diamonds, skills level will not be retained", () =>
                    {
                        ChangeFaction(cb, false);
                    });
                    select2.AddOption("高级转换，" + zhuanzhiAdvancedCost + "仙石，保留技能等级", "Advanced changing, " + zhuanzhiAdvancedCost + " diamonds, skills level will be retained", () =>
                    {
                        ChangeFaction(cb, true);
                    });
                };
                var skillMenu = CreateMenu("查看门派技能", "View skills of this faction", factionMenu);
                // The profession index is half the record ID, e.g. dwID 4 gives profId 2;
                // ChangeFaction sends the same halved value as newProfession.
                var profId = cb.dwID / 2;
                // Skill IDs are laid out in blocks of 100 per profession: for profId 2 the passive
                // is 1151, the normal attack 1101, and the ten custom skills 1111 through 1120.
                var passiveSkill = CTableManagerSys.GetSkillBase((uint)(1051 + (profId - 1) * 100), 1);
                CreateMenu($"被动技能{passiveSkill.pstrName}，{passiveSkill.strDesc}", $"Passive skill, {passiveSkill.pstrName}, {passiveSkill.strDesc}", skillMenu);
                var attackSkill = CTableManagerSys.GetSkillBase((uint)(1001 + (profId - 1) * 100), 1);
                CreateMenu($"普攻{attackSkill.pstrName}，{attackSkill.strDesc}，使用距离{attackSkill.dwDis}米", $"Normal attack, {attackSkill.pstrName}, {attackSkill.strDesc}, use distance : {attackSkill.dwDis} meters", skillMenu);
                var sjSkillId = 1011 + (profId - 1) * 100;
                for (var sjIndex = 0; sjIndex < 10; sjIndex++)
                {
                    // Copied into a per-iteration local so each handler keeps its own skill index
                    // rather than the loop's final value.
                    var itemIndex = sjIndex;
                    // Declared inside the loop so each skill entry keeps its own preview level,
                    // starting at 1 and shared by its focus, click and hold handlers.
                    byte skilllv = 1;
                    // Passed no label text; the entry's description is spoken by onfocus instead,
                    // so it can follow the current skilllv.
                    var customSkillMenu = CreateMenu(null, null, skillMenu);
                    customSkillMenu.onfocus = () =>
                    {
                        var skillBase = CTableManagerSys.GetSkillBase((ushort)(sjSkillId + itemIndex), skilllv);
                        // dwIntervalTime is multiplied by 0.001 for the spoken seconds, e.g. 1500
                        // is read as 1.5.
                        GlobalBehaviour.GetInstance.PlayTts($"技能{itemIndex + 1}，{skillBase.pstrName}（{skillBase.byLevel}级）：{skillBase.strDesc}，使用距离{skillBase.dwDis}米，使用间隔{skillBase.dwIntervalTime * 0.001f:G7}秒，点击切换技能等级", $"Skill {itemIndex + 1}, {skillBase.pstrName} (level {skillBase.byLevel}): {skillBase.strDesc}, use distance : {skillBase.dwDis} meters, use interval : {skillBase.dwIntervalTime * 0.001f:G7} seconds, click to switch skill level", null);
                    };
                    customSkillMenu.onclick = () =>
                    {
                        // Steps the preview level through 1 to 15, so a click at 15 wraps back to
                        // 1. It then calls onfocus again to speak the details for the new level.
                        skilllv++;
                        if (skilllv > 15)
                            skilllv = 1;
                        customSkillMenu.onfocus();
                    };
                    customSkillMenu.onhold = () =>
                    {
                        var skillBase = CTableManagerSys.GetSkillBase((ushort)(sjSkillId + itemIndex), skilllv);
                        // With both sounds set, the hit sound is chained after the use sound
                        // through the completion callback and only plays when that callback
                        // receives false. With only one sound set, just that one plays; with
                        // neither set, nothing plays.
                        if (skillBase.useSound != 0 && skillBase.hitSound != 0)
                        {
                            AudioManager.GetInstance.PlayAudio("Sound/Skill/Use/" + skillBase.useSound, AudioManager.AudioType.twoenvironment, null, 0, (stop) =>
                            {
                                if (!stop)
                                {
                                    AudioManager.GetInstance.PlayAudio("Sound/Skill/Hit/" + skillBase.hitSound, AudioManager.AudioType.twoenvironment);
                                }
                            });
                        }
                        else if (skillBase.useSound != 0)
                        {
                            AudioManager.GetInstance.PlayAudio("Sound/Skill/Use/" + skillBase.useSound, AudioManager.AudioType.twoenvironment);
                        }
                        else if (skillBase.hitSound != 0)
                        {
                            AudioManager.GetInstance.PlayAudio("Sound/Skill/Hit/" + skillBase.hitSound, AudioManager.AudioType.twoenvironment);
                        }
                    };
                }
            }
            return true;
        });

        var infoMenu = CreateMenu("转换门派介绍", "Instruction of Changing faction");
        CreateMenu("达到60级的玩家可以花费1280仙石转换门派", "Players reaching level 60 can spend 1280 diamonds to change the faction", infoMenu);
        CreateMenu("转换门派前请确保角色已脱下职业武器和飞行器", "Before changing the faction, make sure that you have taken off your weapons and aircraft", infoMenu);
        CreateMenu("普通转换门派成功后技能自动替换，不保留原技能等级，会返还技能秘元；高级转换门派成功后会保留技能等级", "After normal changing the faction successful, all skills you have learned will be replaced with new faction skills and reset level to 1, but Mi Yuan will be returned in full. After advanced changing the faction successful, all skills level will be retained", infoMenu);
        CreateMenu("转换门派成功后自动更换飞行器类型和境界", "After changing the faction successful, your aircraft and state level name will be replaced.", infoMenu);
        CreateMenu("15天内只允许转换一次", "The interval time for changing faction is 15 days", infoMenu);

        // Called only after both top-level menus have been built.
        FocusCurMenu();
    }

    /// <summary>
    /// 确认转换门派并发送请求
    /// </summary>
    private void ChangeFaction(CardBase cb, bool isAdvanced)
    {
        // Returns before any dialog is created when SetCancelSafe returns true.
        if (GlobalData.GetInstance.SetCancelSafe())
            return;
        var cost = isAdvanced ? zhuanzhiAdvancedCost : zhuanzhiCost;
        var select2 = CreateMakeSelect($"你确定花费{cost}仙石{(isAdvanced ? "高级" : "普通")}转换到{cb.strName}门派吗", $"Do you want to cost {cost} diamonds to be a {cb.strName} by {(isAdvanced ? "advanced" : "normal")} changing");
				
        select2.AddOption("确定", "Yes, Go ahead", () =>
        {
            // Level and balance are checked only when Yes is chosen, using their values at that
            // moment. Each failure just speaks a message and returns without sending anything.
            if (RoleController.GetInstance.level < 60)
            {
                GlobalBehaviour.GetInstance.PlayTts("60级后才能转换门派", "Only when you reach level 60 can you change the faction");
                return;
            }
						
            if (GlobalData.GetInstance.XianShi < cost)
            {
                GlobalBehaviour.GetInstance.PlayTts("仙石不足" + cost, "Your diamonds is less than " + cost);
                return;
            }
            // Sends the target profession as half the record ID, and the mode as 1 for advanced or
            // 0 for normal.
            NetClient.ClientSendCommand(new MapDataClientCmd.stChangeProfessionClientCmd
            {
                newProfession = (ushort)(cb.dwID / 2),
                type = (byte)(isAdvanced ? 1 : 0),
            });
        });
    }
}
