/*
 * Builds and drives a spoken, menu-based pet screen: it groups the player's pets into four habitat
 * lists, reads each pet's status aloud in Chinese and English, and opens a hidden set of detail
 * menus for the selected pet. Selecting a pet stores its id in curId and jumps to fightMenu. Every
 * detail menu then reads curPet and sends commands keyed by curId. Renaming, character change,
 * talent reset, skill reset and release each pass a confirmation dialog, a SetCancelSafe check and
 * a currency or item check before a command goes out. Moving a pet or using an item awaits a
 * server reply as a coroutine, then updates DictPet and the lists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PetLayer : PetLayerBase
{
	/// <summary>
	/// Maps a character index to its skill-table entry by adding 810 at level 1, so character 3
	/// looks up skill 813; the character picker below builds the same ids inline.
	/// </summary>
	static internal SkillBase getPetCharacter(int character)
	{		
		return CTableManagerSys.GetSkillBase((uint)(character + ( 810 )), 1);
	}

    /// <summary>
    /// Every pet lookup in this class, including the counts, rebuilds and removals, goes through
    /// this dictionary held on GlobalData.
    /// </summary>
    override protected System.Collections.Generic.Dictionary<uint, dreamland.Pet> DictPet { get { return GlobalData.GetInstance.dictPet2021; } }

    /// <summary>
    /// Builds the whole menu tree once, then fills the pet lists and focuses the current menu; the
    /// detail menus created here read curPet and curId only when they are focused or clicked.
    /// </summary>
    protected override void Init()
    {
        AudioManager.GetInstance.PlayAudio("Sound/ui/Pet", AudioManager.AudioType.twonormal);

        // The four list headers announce their current child count each time they gain focus, so
        // the spoken count follows the latest UpdatePets2021 rebuild.
        TerrestrialPetMenu = CreateMenu();
        TerrestrialPetMenu.menuList = new List<Menu>();
        TerrestrialPetMenu.onfocus = () => { GlobalBehaviour.GetInstance.PlayTts("陆生宠物列表，共" + TerrestrialPetMenu.menuList.Count.ToString() + "项", "Terrestrial Pets list, count " + TerrestrialPetMenu.menuList.Count.ToString()); };

        AquaticPetMenu = CreateMenu();
        AquaticPetMenu.menuList = new List<Menu>();
        AquaticPetMenu.onfocus = () => { GlobalBehaviour.GetInstance.PlayTts("水生宠物列表，共" + AquaticPetMenu.menuList.Count.ToString() + "项", "Aquatic Pets list, count " + AquaticPetMenu.menuList.Count.ToString()); };

        FlyPetMenu = CreateMenu();
        FlyPetMenu.menuList = new List<Menu>();
        FlyPetMenu.onfocus = () => { GlobalBehaviour.GetInstance.PlayTts("飞行宠物列表，共" + FlyPetMenu.menuList.Count.ToString() + "项", "Fly Pets list, count " + FlyPetMenu.menuList.Count.ToString()); };

        LandWaterSkyPetMenu = CreateMenu();
        LandWaterSkyPetMenu.menuList = new List<Menu>();
        LandWaterSkyPetMenu.onfocus = () => { GlobalBehaviour.GetInstance.PlayTts("三栖宠物列表，共" + LandWaterSkyPetMenu.menuList.Count.ToString() + "项", "Three habitat Pets list, count " + LandWaterSkyPetMenu.menuList.Count.ToString()); };

        {
            // Reads out the pet total against a carry limit that is the equipped limit plus 2, so
            // a limit of 3 is announced as 5.
            Menu menu = CreateMenu();
            menu.onfocus = () =>
            {
                uint dressedYushouPetLimit = GlobalData.GetInstance.GetDressedYushouPetLimit();
                GlobalBehaviour.GetInstance.PlayTts(
                    string.Format("当前宠物总数量为{0}，携带上限{1}，装备更高级的驭兽令可增加上限", DictPet.Count, dressedYushouPetLimit + 2),
                    string.Format("The current total number of pets is {0}.Upper limit of the number of pets is {1}. Equip the higher Tamer token to expand", DictPet.Count, dressedYushouPetLimit + 2));
            };
        }

        {
            Menu menu = CreateMenu("分享所有宠物", "Share all pets");
            menu.onclick = () =>
            {
                if (GlobalBehaviour.GetInstance.UseEnglish)
                {
                    // Link id 0 is used for the whole collection; the single-pet Share button
                    // below passes curId instead.
                    PlatformAdaptManage.GetInstance.CopyLinkDataToClipboard("[All pets]", ChatClientCmd.eChatLinkType.PET, 0, true);
                }
                else
                {
                    PlatformAdaptManage.GetInstance.CopyLinkDataToClipboard("[所有宠物]", ChatClientCmd.eChatLinkType.PET, 0, true);
                }
            };
        }

        InitHandbookMenu();

        // Every per-pet menu below is parented under this menu, which is hidden, so those menus
        // are reached only through JumpMenu and never by plain list navigation.
        Menu unuse = CreateMenu();
        HideMenu(unuse);

        fightMenu = CreateMenu(null, null, unuse);
        fightMenu.onback = OnOptionBack;
        fightMenu.onfocus = () =>
        {
            // With no pet selected this menu has nothing to describe, so focus goes straight back
            // to the option list.
            if (curPet == null)
            {
                OnOptionBack();
                return;
            }

            if (curPet.ai == PetAiFight)
            {
                GlobalBehaviour.GetInstance.PlayTts("出战中，点击休息", "Fighting, click to rest");
            }
            else
            {
                // A pet that is not fighting stays on cooldown for 60 seconds after death_time;
                // with death_time 1000 and a timestamp of 1030, it announces 30 seconds left.
                if (CGameTime.Instance.GetTimestamp() < curPet.death_time + 60)
                {
                    long restTime = curPet.death_time + 60 - CGameTime.Instance.GetTimestamp();
                    GlobalBehaviour.GetInstance.PlayTts(string.Format("休息中，{0}秒后可出战", restTime), string.Format("Resting, fightable in {0} seconds", restTime));
                }
                else
                {
                    GlobalBehaviour.GetInstance.PlayTts("休息中，点击出战", "Resting, click to fight");
                }
            }
        };
        fightMenu.onclick = () =>
        {
            // All the call and recall checks are in the static SetPetFight, so this menu and any
            // other caller share the same rules and the same 5-second call throttle.
            SetPetFight(curPet);
        };


        Menu modifyMenu = CreateMenu(null, null, unuse);
        modifyMenu.onback = OnOptionBack;
        modifyMenu.onfocus = () =>
        {
            NpcBase npcBase = CTableManagerSys.GetNpcBase((uint)curPet.npc_id);
            GlobalBehaviour.GetInstance.PlayTts(string.Format("宠物名称：{0}，原始名称：{1}，点击修改宠物名称", GetPetName(curPet), npcBase.strName),
                string.Format("Pet name: {0}, Original name: {1}, click to change the pet name", GetPetName(curPet), npcBase.strName));
        };
        modifyMenu.onclick = () =>
        {
            string[] hints = { "请输入新的宠物名称", "取消修改", "Please enter the new name of the pet", "Cancel the changing" };
            // The hints array holds the Chinese prompt and cancel text first, then the English
            // pair; the entered text goes on to a confirmation dialog before anything is sent.
            GlobalBehaviour.GetInstance.ShowInput(hints, (string text) =>
            {
                UIBase.CreateMakeSure(
                    string.Format("你确定要花费80仙石将{0}的名称修改为{1}吗", GetPetName(curPet), text),
                    string.Format("Are you sure to change {0}'s name to {1} by cost 80 Diamonds", GetPetName(curPet), text), 
                () =>
                {
                    // The same sequence guards every paid action here: the SetCancelSafe check
                    // first, then the balance, then the content checks. Returning early sends
                    // nothing.
                    if (GlobalData.GetInstance.SetCancelSafe())
                        return;
                    if (GlobalData.GetInstance.XianShi < 80)
                    {
                        GlobalBehaviour.GetInstance.PlayMsgTts("仙石不足", "Insufficient Diamonds");
                        return;
                    }
                    // FilterInfo changing the text at all counts as a hit, so any altered
                    // character rejects the name.
                    if (CTableManagerSys.FilterInfo(text) != text)
                    {
                        GlobalBehaviour.GetInstance.PlayTts("名称包含敏感词", "Do not use sensitive words");
                        return;
                    }
                    // Only a name check goes out here; the rename itself is sent from
                    // OnCheckNameReturn when the check result is 0.
                    NetClient.ClientSendCommand(new LoginClientCmd.stCheckNameSelectClientCmd()
                    {
                        name = text,
                        err_code = 0
                    });
                });
            });
        };


        createMenuAttr(unuse);
        createMenuTalent(unuse);

        {
			// The character submenu is rebuilt on each click, so its options always leave out the
			// pet's current character.
			createYuShouSkill(unuse);
			
			Menu characterMenuParent = CreateMenu (null, null, unuse);
			characterMenuParent.onback = OnOptionBack;
			characterMenuParent.onfocus = () => 
			{								
				SkillBase sb = getPetCharacter(curPet.character);
				GlobalBehaviour.GetInstance.PlayTts(
					string.Format("性格：{0}，{1}，点击转换性格", sb.pstrName, sb.strDesc),
					string.Format("Character type: {0}, {1}, click to change character",sb.pstrName, sb.strDesc));
			};
			characterMenuParent.onclick = () =>
			{
				// Clearing first keeps repeated clicks from stacking duplicate option lists.
				DelAllMenu(characterMenuParent);
				// The first child is a spoken prompt and not an option; the jump at the end
				// focuses it.
				CreateMenu("请选择要转换的目标性格",
					"Please select the target character you want to change to", characterMenuParent);
				// Ten characters, 0 to 9, are offered, minus the current one, so nine options
				// follow the prompt.
				for (byte  i = 0; i < 10; i++)
				{
					if (curPet.character != i)
					{					
						// The loop variable is copied into a local so that each click handler
						// sends its own target and not the value left after the loop ends.
						byte _targetCharacter = i;
						SkillBase sb = CTableManagerSys.GetSkillBase((uint)(i + ( 810 )), 1);
						CreateMenu(
							string.Format("{0},{1}", sb.pstrName, sb.strDesc),
							string.Format("{0}, {1}", sb.pstrName, sb.strDesc), characterMenuParent
						).onclick = () =>
						{
							UIBase.CreateMakeSure(
								string.Format("你确定要花费200仙石将{0}的性格转换为{1}吗", GetPetName(curPet), sb.pstrName),
								string.Format("Are you sure to change {0}'s character to {1} by cost 200 Diamonds", GetPetName(curPet), sb.pstrName),
								() => {
									if (GlobalData.GetInstance.SetCancelSafe())
										return;
									if (GlobalData.GetInstance.XianShi < 200)
									{
										GlobalBehaviour.GetInstance.PlayMsgTts("仙石不足", "Insufficient Diamonds");
										return;
									}
									NetClient.ClientSendCommand(new PetClientCmd.stSwitchCharacterPetClientCmd()
									{
										idPetEggItemTemp = curId,
										character = _targetCharacter
									});
									// After sending, focus moves back to the parent menu; the new
									// character is not applied locally here.
									JumpMenu(characterMenuParent, false, false);
								});
						};
					}
				}
				JumpMenu(characterMenuParent.menuList[0], true, false);
			};
		}

        Menu resetMenu = CreateMenu("重置资质和驭兽技能", "Reset talents and beast control skill", unuse);
        resetMenu.onback = OnOptionBack;
        // Sends a type 0 reset, which fills the pet's temp_ fields with a candidate result; the
        // result only takes effect when the replace menu sends type 1.
        CreateMenu("开始重置", "Start reseting", resetMenu).onclick = () =>
        {
            // Item 6731 is the cost item: 6 are needed and the owned count is read once, when the
            // dialog opens.
            string needName = CTableManagerSys.GetObjectBase(6731).strName;
            uint needNum = 6;
            uint ownNum = GlobalData.GetInstance.GetItemNum(6731);
            UIBase.CreateMakeSure(
                string.Format("重置资质和驭兽技能需要{0}个{1}，你拥有{2}个，重置后确定替换才会生效，你确定要重置吗", needNum, needName, ownNum),
                string.Format("Resetting talents and beast control skill requires {0} {1}, you have {2} {3}. The resetting  will take effect after replacement. Are you sure to reset", needNum, needName, ownNum, needName), 
            () =>
            {
                if (GlobalData.GetInstance.SetCancelSafe())
                    return;
                if (ownNum < needNum)
                {
                    GlobalBehaviour.GetInstance.PlayMsgTts("需要的" + needName + "不足", "Insufficient " + needName);
                    return;
                }
                NetClient.ClientSendCommand(new PetClientCmd.stResetTalentsPetClientCmd()
                {
                    idPetEggItemTemp = curId,
                    type = 0
                });
            });
        };

        // Reads the current first beast control skill and, when a pending reset exists, the
        // candidate skill; an empty list or an id of 0 both count as no skill.
        CreateMenu(null, null, resetMenu).onfocus = () =>
        {
            string str1 = null, str2 = null;
            if (curPet.skill_yushou.Count == 0 || curPet.skill_yushou[0] == 0)
            {
                str1 = "驭兽技能无";
                str2 = "Beast control skill: empty";
            }
            else
            {
                SkillBase skillBase = CTableManagerSys.GetSkillBase((uint)curPet.skill_yushou[0], 1);
                str1 = "驭兽技能" + skillBase.pstrName;
                str2 = "Beast control skill: " + skillBase.pstrName;
            }
            // A nonzero temp_talent_hp is what marks a pending full reset throughout this menu
            // group.
            if (curPet.temp_talent_hp != 0)
            {
                if (curPet.temp_skill_yushou.Count == 0 || curPet.temp_skill_yushou[0] == 0)
                {
                    str1 = str1 + "重置为无";
                    str2 = str2 + " reset to empty";
                }
                else
                {
                    SkillBase skillBase = CTableManagerSys.GetSkillBase((uint)curPet.temp_skill_yushou[0], 1);
                    // dwIntervalTime is in milliseconds and is turned into seconds for speech, so
                    // 2500 is read as 2.5; G7 keeps up to seven significant digits.
                    str1 = str1 + "重置为" + skillBase.pstrName + "，" + skillBase.strDesc + "，使用间隔" + ((float)skillBase.dwIntervalTime * 0.001f).ToString("G7") + "秒";
                    str2 = str2 + " reset to " + skillBase.pstrName + ", " + skillBase.strDesc + ", use interval : " + ((float)skillBase.dwIntervalTime * 0.001f).ToString("G7") + " seconds";
                }
            }
            GlobalBehaviour.GetInstance.PlayTts(str1, str2);
        };

        {
            Menu menu = CreateMenu(null, null, resetMenu);
            menu.onfocus = () =>
            {
                // The totals add all four talents; with hp 20, atk 15, def 10 and speed 5 the
                // total read is 50.
                int temp_total_talent = curPet.temp_talent_hp + curPet.temp_talent_atk + curPet.temp_talent_def + curPet.temp_talent_speed;
                int total_talent = curPet.talent_hp + curPet.talent_atk + curPet.talent_def + curPet.talent_speed;
                if (curPet.temp_talent_hp == 0)
                    GlobalBehaviour.GetInstance.PlayTts(string.Format("总资质{0}", total_talent), string.Format("Total talent: {0}", total_talent));
                else
                    GlobalBehaviour.GetInstance.PlayTts(string.Format("总资质{0}重置为{1}", total_talent, temp_total_talent),
                        string.Format("Total talent: {0} reset to {1}", total_talent, temp_total_talent));
            };
            // A click reads the range this pet species can roll, taking the sums of the four
            // minimums and the four maximums from the pet table row for its npc_id.
            menu.onclick = () =>
            {
                PetTable petTable = CTableManagerSys.GetPet((uint)curPet.npc_id);
                int minTT = petTable.minhp + petTable.minatk + petTable.mindef + petTable.minspd;
                int maxTT = petTable.maxhp + petTable.maxatk + petTable.maxdef + petTable.maxspd;
                GlobalBehaviour.GetInstance.PlayTts(
                    string.Format("此宠物总资质下限{0}，上限{1}", minTT, maxTT),
                    string.Format("This pet's minimum Total talent: {0}, maximum Total talent: {1}", minTT, maxTT));
            };
        }

        {
            Menu menu = CreateMenu(null, null, resetMenu);
            menu.onfocus = () =>
            {
                // Each talent line has the same shape: the current value alone, or current "reset
                // to" candidate when temp_talent_hp marks a pending reset. A click reads that
                // talent's species range.
                if (curPet.temp_talent_hp == 0)
                    GlobalBehaviour.GetInstance.PlayTts(string.Format("生命资质{0}", curPet.talent_hp), string.Format("HP talent: {0}", curPet.talent_hp));
                else
                    GlobalBehaviour.GetInstance.PlayTts(string.Format("生命资质{0}重置为{1}", curPet.talent_hp, curPet.temp_talent_hp),
                        string.Format("HP talent: {0} reset to {1}", curPet.talent_hp, curPet.temp_talent_hp));
            };
            menu.onclick = () =>
            {
                PetTable petTable = CTableManagerSys.GetPet((uint)curPet.npc_id);
                GlobalBehaviour.GetInstance.PlayTts(
                    string.Format("此宠物生命资质下限{0}，上限{1}", petTable.minhp, petTable.maxhp),
                    string.Format("This pet's minimum HP talent: {0}, maximum HP talent: {1}", petTable.minhp, petTable.maxhp));
            };
        }
        {
            Menu menu = CreateMenu(null, null, resetMenu);
            menu.onfocus = () =>
            {
                if (curPet.temp_talent_hp == 0)
                    GlobalBehaviour.GetInstance.PlayTts(string.Format("攻击资质{0}", curPet.talent_atk), string.Format("Attack talent: {0}", curPet.talent_atk));
                else
                    GlobalBehaviour.GetInstance.PlayTts(string.Format("攻击资质{0}重置为{1}", curPet.talent_atk, curPet.temp_talent_atk),
                        string.Format("Attack talent: {0} reset to {1}", curPet.talent_atk, curPet.temp_talent_atk));
            };
            menu.onclick = () =>
            {
                PetTable petTable = CTableManagerSys.GetPet((uint)curPet.npc_id);
                GlobalBehaviour.GetInstance.PlayTts(
                    string.Format("此宠物攻击资质下限{0}，上限{1}", petTable.minatk, petTable.maxatk),
                    string.Format("This pet's minimum Attack talent: {0}, maximum Attack talent: {1}", petTable.minatk, petTable.maxatk));
            };
        }
        {
            Menu menu = CreateMenu(null, null, resetMenu);
            menu.onfocus = () =>
            {
                if (curPet.temp_talent_hp == 0)
                    GlobalBehaviour.GetInstance.PlayTts(string.Format("防御资质{0}", curPet.talent_def), string.Format("Defence talent: {0}", curPet.talent_def));
                else
                    GlobalBehaviour.GetInstance.PlayTts(string.Format("防御资质{0}重置为{1}", curPet.talent_def, curPet.temp_talent_def),
                        string.Format("Defence talent: {0} reset to {1}", curPet.talent_def, curPet.temp_talent_def));
            };
            menu.onclick = () =>
            {
                PetTable petTable = CTableManagerSys.GetPet((uint)curPet.npc_id);
                GlobalBehaviour.GetInstance.PlayTts(
                    string.Format("此宠物防御资质下限{0}，上限{1}", petTable.mindef, petTable.maxdef),
                    string.Format("This pet's minimum Defence talent: {0}, maximum Defence talent: {1}", petTable.mindef, petTable.maxdef));
            };
        }
        {
            Menu menu = CreateMenu(null, null, resetMenu);
            menu.onfocus = () =>
            {
                if (curPet.temp_talent_hp == 0)
                    GlobalBehaviour.GetInstance.PlayTts(string.Format("速度资质{0}", curPet.talent_speed), string.Format("Speed talent: {0}", curPet.talent_speed));
                else
                    GlobalBehaviour.GetInstance.PlayTts(string.Format("速度资质{0}重置为{1}", curPet.talent_speed, curPet.temp_talent_speed),
                        string.Format("Speed talent: {0} reset to {1}", curPet.talent_speed, curPet.temp_talent_speed));
            };
            menu.onclick = () =>
            {
                PetTable petTable = CTableManagerSys.GetPet((uint)curPet.npc_id);
                GlobalBehaviour.GetInstance.PlayTts(
                    string.Format("此宠物速度资质下限{0}，上限{1}", petTable.minspd, petTable.maxspd),
                    string.Format("This pet's minimum Speed talent: {0}, maximum Speed talent: {1}", petTable.minspd, petTable.maxspd));
            };
        }

        CreateMenu("确定替换", "Sure to replace", resetMenu).onclick = () =>
        {
            UIBase.CreateMakeSure("你确定要替换资质和驭兽技能吗", "Are you sure to replace talents and beast control skill", () =>
            {
                if (GlobalData.GetInstance.SetCancelSafe())
                    return;
                // Without a pending full reset there is nothing to apply, so the type 1 confirm is
                // not sent.
                if (curPet.temp_talent_hp == 0)
                {
                    GlobalBehaviour.GetInstance.PlayMsgTts("请先进行重置", "Please reset first");
                    return;
                }
                NetClient.ClientSendCommand(new PetClientCmd.stResetTalentsPetClientCmd()
                {
                    idPetEggItemTemp = curId,
                    type = 1
                });
            });
        };

        // The skill-only reset uses a second, separate temp list, temp_2_skill_yushou, with types
        // 2 and 3, so it does not touch the talent candidates.
        Menu reYusou = CreateMenu("重置驭兽技能", "Reset beast control skill", unuse);
        reYusou.onback = OnOptionBack;
        CreateMenu("开始重置", "Start reseting", reYusou).onclick = () =>
        {
            // Item 6732 is the cost item for this path, and one is needed.
            string needName = CTableManagerSys.GetObjectBase(6732).strName;
            uint needNum = 1;
            uint ownNum = GlobalData.GetInstance.GetItemNum(6732);
            UIBase.CreateMakeSure(
                string.Format("重置驭兽技能需要{0}个{1}，你拥有{2}个，重置后必定习得1个驭兽技能，确定替换才会生效，你确定要重置吗", needNum, needName, ownNum),
                string.Format("Resetting beast control skill requires {0} {1}, you have {2} {3}. You mast learned a beast control skill after reseting. The resetting  will take effect after replacement. Are you sure to reset", needNum, needName, ownNum, needName),
            () =>
            {
                if (GlobalData.GetInstance.SetCancelSafe())
                    return;
                if (ownNum < needNum)
                {
                    GlobalBehaviour.GetInstance.PlayMsgTts("需要的" + needName + "不足", "Insufficient " + needName);
                    return;
                }
                NetClient.ClientSendCommand(new PetClientCmd.stResetTalentsPetClientCmd()
                {
                    idPetEggItemTemp = curId,
                    type = 2
                });
            });
        };

        CreateMenu(null, null, reYusou).onfocus = () =>
        {
            string str1 = null, str2 = null;
            if (curPet.skill_yushou.Count == 0 || curPet.skill_yushou[0] == 0)
            {
                str1 = "驭兽技能无";
                str2 = "Beast control skill: empty";
            }
            else
            {
                SkillBase skillBase = CTableManagerSys.GetSkillBase((uint)curPet.skill_yushou[0], 1);
                str1 = "驭兽技能" + skillBase.pstrName;
                str2 = "Beast control skill: " + skillBase.pstrName;
            }
            // Here a non-empty temp_2 list is the pending marker, unlike the full reset, which
            // tests temp_talent_hp.
            if (curPet.temp_2_skill_yushou.Count != 0)
            {
                if (curPet.temp_2_skill_yushou[0] == 0)
                {
                    str1 = str1 + "重置为无";
                    str2 = str2 + " reset to empty";
                }
                else
                {
                    SkillBase skillBase = CTableManagerSys.GetSkillBase((uint)curPet.temp_2_skill_yushou[0], 1);
                    str1 = str1 + "重置为" + skillBase.pstrName + "，" + skillBase.strDesc + "，使用间隔" + ((float)skillBase.dwIntervalTime * 0.001f).ToString("G7") + "秒";
                    str2 = str2 + " reset to " + skillBase.pstrName + ", " + skillBase.strDesc + ", use interval : " + ((float)skillBase.dwIntervalTime * 0.001f).ToString("G7") + " seconds";
                }
            }
            GlobalBehaviour.GetInstance.PlayTts(str1, str2);
        };

        CreateMenu("确定替换", "Sure to replace", reYusou).onclick = () =>
        {
            UIBase.CreateMakeSure("你确定要替换驭兽技能吗", "Are you sure to replace beast control skill", () =>
            {
                if (GlobalData.GetInstance.SetCancelSafe())
                    return;
                // The replace is refused both when no reset has run and when the candidate skill
                // id is 0.
                if (curPet.temp_2_skill_yushou.Count == 0 || curPet.temp_2_skill_yushou[0] == 0)
                {
                    GlobalBehaviour.GetInstance.PlayMsgTts("还未重置或重置技能为空", "It has not been reset or reset skill is empty");
                    return;
                }
                NetClient.ClientSendCommand(new PetClientCmd.stResetTalentsPetClientCmd()
                {
                    idPetEggItemTemp = curId,
                    type = 3
                });
            });
        };

        {
            // Lists only owned items whose object id falls in 13781 to 13785, the same range the
            // release preview below draws from.
            MenuButton btn = CreateMenuButton("使用道具", "Use item", unuse);
            btn.onback = OnOptionBack;
            btn.onclick = () =>
            {
                DelAllMenu(btn);
                // Because idItem and ob are declared inside the loop, each option's click handler
                // keeps its own item.
                foreach (var item in GlobalData.GetInstance.propertyInfoDic)
                {
                    uint idItem = item.Value.dwObjectID;
                    if (13781 <= idItem && 13785 >= idItem)
                    {
                        ObjectBase ob = CTableManagerSys.GetObjectBase(idItem);
                        // A missing object table row is flagged in development builds and skipped
                        // at runtime, so that item gets no option.
                        Debug.Assert(ob != null);
                        if (ob != null)
                        {
                            CreateMenu(ob.strName, ob.strName, btn).onclick = () =>
                            {                            
                                GlobalBehaviour.GetInstance.RequestServer(useCanPoItem(curId, idItem, ob));
                            };
                        }
                    }
                }

                // Focus moves to the first generated option, or a message is spoken when no
                // matching item was found.
                if (btn.menuList != null && 0 < btn.menuList.Count)
                {
                    JumpMenu(btn.menuList[0], true, false);
                }
                else
                {
                    GlobalBehaviour.GetInstance.PlayTts("没有残魄", "No Pet boldness piece");
                }
            };
        }

        {
            MenuButton btn = CreateMenuButton("放进家园宠物小窝", "Put It in your home pet nest", unuse);
            btn.onback = OnOptionBack;
            btn.onclick = () => 
            {
                // RequestServer runs the coroutine, and the coroutine itself removes the pet and
                // steps back once the server replies.
                GlobalBehaviour.GetInstance.RequestServer(movePetToHome(curId));    
            };
        }
        {
            MenuButton btn = CreateMenuButton("放生", "Release", unuse);
            btn.onback = OnOptionBack;
            btn.onclick = () =>
            {
                // The preview item is 13781 plus the smallest of attack, defence and HP talent
                // divided by 10 with integer division, so a lowest talent of 25 gives 13783; speed
                // talent is not used.
                ObjectBase o = CTableManagerSys.GetObjectBase((uint)(13781 + Math.Min(Math.Min(curPet.talent_atk, curPet.talent_def), curPet.talent_hp) / 10));
                UIBase.CreateMakeSelect(
                        string.Format("放生宠物后将无法找回，放生后根据此宠物的资质可获得{0},你确定要将{1}放生吗", o.strName, GetPetName(curPet)),
                        string.Format("Pet will not be retrieved after releasing. You can get {0} According to the pet's talent. Are you sure to release {1}", o.strName, GetPetName(curPet)), 1)
                    .AddOption("确定", "Sure to release", () =>
                    {
                        if (GlobalData.GetInstance.SetCancelSafe())
                            return;
                        NetClient.ClientSendCommand(new ItemClientCmd.stPetFreePropertyClientCmd() { petID = curId });
                        // After the release command, focus returns to the terrestrial list
                        // whatever the pet's habitat was.
                        JumpMenu(TerrestrialPetMenu, true, false);
                    });
            };
        }
        {
            MenuButton btn = CreateMenuButton("分享", "Share", unuse);
            btn.onback = OnOptionBack;
            btn.onclick = () =>
            {
                PlatformAdaptManage.GetInstance.CopyLinkDataToClipboard("[" + GetPetName(curPet) + "]", ChatClientCmd.eChatLinkType.PET, curId, true);
            };
        }

        // The pet lists are filled after all menus exist, because each pet entry's click jumps to
        // fightMenu.
        UpdatePets2021();
        FocusCurMenu();
    }

	/// <summary>
	/// Sends the item-use request as a type 9 string command whose int0 list carries the pet id and
	/// then the item id, and waits for the server to fill the same command object.
	/// </summary>
	System.Collections.IEnumerator useCanPoItem(uint idPetEggItemTemp, uint idItemCanPo, ObjectBase ob)
	{
		Debug.Assert (ob != null);
		if (ob == null)
		{
			yield break;
		}

		ItemClientCmd.stStrClientCmd cmd = new ItemClientCmd.stStrClientCmd();
		cmd.objProtobuf.type = 9;
		cmd.objProtobuf.int0.Add((int)idPetEggItemTemp);
		cmd.objProtobuf.int0.Add((int)idItemCanPo);

		// The same cmd is passed as request and response, so after the yield int0 holds the
		// server's values.
		yield return GlobalBehaviour.RequestServerYieldReturn (cmd, cmd);

		// The reply must echo both ids at index 0 and 1 and add the original value and its
		// increase at index 2 and 3; with 30 and 5 the speech reads "30+5".
		Debug.Assert(4 <= cmd.objProtobuf.int0.Count);
		Debug.Assert(idPetEggItemTemp == cmd.objProtobuf.int0[0]);
		Debug.Assert(idItemCanPo == cmd.objProtobuf.int0[1]);
		int origianlBoldness = cmd.objProtobuf.int0[2];
		int boldnessIncrement = cmd.objProtobuf.int0[3];

		GlobalBehaviour.GetInstance.PlayTts("使用成功，" + ob.strName + " 气魄："
			+ origianlBoldness.ToString() + "+"
			+ boldnessIncrement.ToString(), "Successful use. "
			+ ob.strName + "'s Boldness : "
			+ origianlBoldness.ToString() + "+"
			+ boldnessIncrement.ToString());

	}

	/// <summary>
	/// Moves the pet out with command type 115 and the pet id in dwTili, then, once the reply
	/// arrives, drops it from DictPet, rebuilds the lists and leaves the detail menu.
	/// </summary>
	System.Collections.IEnumerator movePetToHome(uint idPetEggItemTemp)
	{		
		MapDataClientCmd.stSetTiliDataClientCmd cmd = new MapDataClientCmd.stSetTiliDataClientCmd();
		cmd.type = 115;
		cmd.dwTili = idPetEggItemTemp;

		yield return GlobalBehaviour.RequestServerYieldReturn(cmd, cmd);
		GlobalBehaviour.GetInstance.PlayTts("转移成功", "Movement successful");
		DictPet.Remove(idPetEggItemTemp);
		UpdatePets2021();
		OnOptionBack();
	}

	/// <summary>
	/// Same flow as movePetToHome but with type 116; it also removes the id from DictPet and
	/// rebuilds the lists after the reply.
	/// </summary>
	System.Collections.IEnumerator movePetFromHome(uint idPetEggItemTemp)
	{		
		MapDataClientCmd.stSetTiliDataClientCmd cmd = new MapDataClientCmd.stSetTiliDataClientCmd();
		cmd.type = 116;
		cmd.dwTili = idPetEggItemTemp;

		yield return GlobalBehaviour.RequestServerYieldReturn(cmd, cmd);
		GlobalBehaviour.GetInstance.PlayTts("已取出", "take out successful");
		DictPet.Remove(idPetEggItemTemp);
		UpdatePets2021();
		OnOptionBack();
	}

    /// <summary>
    /// A custom name wins when it is set; an empty or null name falls back to the npc table's
    /// original name.
    /// </summary>
    static internal string GetPetName(dreamland.Pet pet)
    {
        if (!string.IsNullOrEmpty(pet.name))
        {
            return pet.name;
        }
        else
        {
            NpcBase npcBase = CTableManagerSys.GetNpcBase((uint)pet.npc_id);
            return npcBase.strName;
        }
    }

    /// <summary>
    /// Static, so the 5-second call throttle is shared by every caller of SetPetFight.
    /// </summary>
    static float lastCallPetTime = 0;
    static public void SetPetFight(dreamland.Pet pet)
    {
        if (pet == null)
            return;
        // Only calling is throttled: at lastCallPetTime 10 and Time.time 12.3 the wait is 2.7,
        // spoken as 2 because the cast truncates.
        if (pet.ai == PetAiCall && Time.time < lastCallPetTime + 5f)
        {
            int time = (int)(lastCallPetTime + 5f - Time.time);
            GlobalBehaviour.GetInstance.PlayTts(time.ToString() + "秒后才可再次请求", "Requestable in " + time.ToString() + " seconds");
            return;
        }
        // The 60-second post-death cooldown blocks everything except a pet whose ai is PetAiFight,
        // so that pet can still be switched.
        if (pet.ai != PetAiFight && CGameTime.Instance.GetTimestamp() < pet.death_time + 60)
        {
            long time = pet.death_time + 60 - CGameTime.Instance.GetTimestamp();
            GlobalBehaviour.GetInstance.PlayTts(time.ToString() + "秒后可出战", "Fightable in " + time.ToString() + " seconds");
            return;
        }
        // The remaining checks apply only when ai equals PetAiCall, the case that later sends
        // NEW_ACT.
        if (pet.ai == PetAiCall)
        {
            if (RoleController.GetInstance.IsDead)
            {
                GlobalBehaviour.GetInstance.PlayTts("你已经死亡，请先复活", "You have been killed, please respawn yourself.");
                return;
            }
            if (GlobalData.GetInstance.ForbidPet)
            {
                GlobalBehaviour.GetInstance.PlayTts("当前场景禁止召唤宠物", "The pet cannot be summoned in this scene");
                return;
            }
            if (RoleController.GetInstance.GetStateB(343) != null)
            {
                GlobalBehaviour.GetInstance.PlayTts(CTableManagerSys.GetYuyanbaoDes(62051));
                return;
            }


            NpcBase npcBase = CTableManagerSys.GetNpcBase((uint)pet.npc_id);
            bool canCall = false;
            // Land allows land and flying pets, Fly allows only flying pets and Swim only water
            // pets; any other move state leaves canCall false.
            switch (RoleController.GetInstance.MoveState)
            {
                case RoleController.MoveStateEnum.Land: canCall = (npcBase.MoveType == UserMagicClientCmd.eMoveType.eMoveType_land || npcBase.MoveType == UserMagicClientCmd.eMoveType.eMoveType_fly); break;
                case RoleController.MoveStateEnum.Fly: canCall = (npcBase.MoveType == UserMagicClientCmd.eMoveType.eMoveType_fly); break;
                case RoleController.MoveStateEnum.Swim: canCall = (npcBase.MoveType == UserMagicClientCmd.eMoveType.eMoveType_water); break;
            }
            // A pet whose move type is same_as_host passes in every move state, overriding the
            // switch above.
            if (UserMagicClientCmd.eMoveType.eMoveType_same_as_host == npcBase.MoveType)
            {
                canCall = true;
            }
            if (!canCall)
            {
                GlobalBehaviour.GetInstance.PlayTts("不能在此处召唤该宠物", "The pet cannot be summoned here");
                return;
            }
        }
        PetClientCmd.stSetAIPetClientCmd cmd = new PetClientCmd.stSetAIPetClientCmd();
        cmd.card = (uint)pet.item_temp_id;
        // The mode depends only on whether ai equals PetAiCall, and only the NEW_ACT path stamps
        // the throttle time.
        if (pet.ai != PetAiCall)
        {
            cmd.mode = PetClientCmd.petAIMode.PETAI_ATK_PUTUP;
        }
        else
        {
            cmd.mode = PetClientCmd.petAIMode.PETAI_ATK_NEW_ACT;
            lastCallPetTime = Time.time;
        }
        NetClient.ClientSendCommand(cmd);
    }

    /// <summary>
    /// Rebuilds all four lists from DictPet; the lists are cleared first so removed pets disappear
    /// and surviving pets are not listed twice.
    /// </summary>
    public void UpdatePets2021()
    {
        DelAllMenu(TerrestrialPetMenu);
        DelAllMenu(AquaticPetMenu);
        DelAllMenu(FlyPetMenu);
        DelAllMenu(LandWaterSkyPetMenu);

        foreach (var item in DictPet)
        {
            Menu menu = null;
            // Habitat comes from npc_id ranges: below 200 terrestrial, 200 to 299 flying, 300 to
            // 349 aquatic, anything higher three-habitat. For example, npc_id 310 lands in the
            // aquatic list.
            if (item.Value.npc_id < 200)
                menu = TerrestrialPetMenu;
            else if (item.Value.npc_id < 300)
                menu = FlyPetMenu;
            else if (item.Value.npc_id < 350)
                menu = AquaticPetMenu;
            else
                menu = LandWaterSkyPetMenu;
            Menu tempMenu = CreateMenu(null, null, menu);
            // The pet is copied per iteration so that each entry's handlers speak about and select
            // their own pet.
            var pet = item.Value;
            tempMenu.onfocus = () =>
            {
                // Both strings start as the pet name; the Chinese and English status suffixes are
                // then appended separately.
                string s1, s2 = s1 = GetPetName(pet);
                if (pet.ai == PetAiFight)
                {
                    s1 += "，出战中";
                    s2 += ", fighting";
                }
                else if (CGameTime.Instance.GetTimestamp() < pet.death_time + 60)
                {
                    long time = pet.death_time + 60 - CGameTime.Instance.GetTimestamp();
                    s1 = s1 + "，" + time.ToString() + "秒后可出战";
                    s2 = s2 + ", fightable in " + time.ToString() + " seconds";
                }
                GlobalBehaviour.GetInstance.PlayTts(s1, s2);
            };
            tempMenu.onclick = () =>
            {
                // The selection is stored as curId, and curPetMenu keeps the list the pet came
                // from, before focus moves into the detail menus.
                curId = (uint)pet.item_temp_id;
                curPetMenu = tempMenu.parentMenu;
                JumpMenu(fightMenu, true, false);
            };
        }
    }

    /// <summary>
    /// Handles a name-check result for the pet in curId: 0 sends the rename with the checked name,
    /// 1 means it matches another player's role name, and any other code is spoken as invalid.
    /// </summary>
    public void OnCheckNameReturn(byte err_code, string _name)
    {
        switch (err_code)
        {
            case 0:
                NetClient.ClientSendCommand(
                    new PetClientCmd.stChangeNamePetClientCmd()
                    {
                        idPetEggItemTemp = curId,
                        type = MapDataClientCmd.petType.PET_TYPE_PET,
                        name = _name
                    }
                );
                break;
            case 1:
                GlobalBehaviour.GetInstance.PlayTts("宠物名称[" + _name + "]与其他玩家角色名相同，请输入新的名称", "The pet name [" + _name + "] is same as other player's role name. Please enter a new name.");
                break;
            default:
                GlobalBehaviour.GetInstance.PlayTts("宠物名称[" + _name + "]不合法，请输入新的名称", "The pet name [" + _name + "] is not valid. Please enter a new name.");
                break;
        }
    }

    /// <summary>
    /// Turns a move type byte from the npc table into a Chinese habitat label; values outside 1 to
    /// 4 read as an error word.
    /// </summary>
    private string GetAreaTypeString(byte areaType)
    {
        switch (areaType)
        {
            case 1: return "陆生";
            case 2: return "飞行";
            case 3: return "水生";
            case 4: return "三栖";
        }
        return "错误";
    }

    /// <summary>
    /// English twin of GetAreaTypeString with the same 1 to 4 mapping.
    /// </summary>
    private string GetAreaTypeEnString(byte areaType)
    {
        switch (areaType)
        {
            case 1: return "Terrestrial";
            case 2: return "Fly";
            case 3: return "Aquatic";
            case 4: return "Three habitat";
        }
        return "error";
    }

    /// <summary>
    /// Adds two top-level handbook menus: a pet handbook whose entries are built lazily on first
    /// click, and a skill handbook built at once.
    /// </summary>
    private void InitHandbookMenu()
    {        
        Menu handbookMenu = CreateMenu("宠物图鉴", "Pet handbook");		
        handbookMenu.onclick = () => 
		{
			// A null menuList means the list was never built, so the table is read once and later
			// clicks reuse the entries.
			if (handbookMenu.menuList == null)
			{
				var table = CTableManagerSys.GetInstance.GetTable<PetTable>();
				for (int i = 0; i < table.mItemList.Count; i++)
				{
					var petTable = table.mItemList[i];
					var npc = CTableManagerSys.GetNpcBase(petTable.id);
					// Each entry pairs the npc's name with its habitat label from byMoveType, and
					// both are looked up by the pet table row's id.
					var bookMenu = CreateMenu(string.Format("{0}，{1}", npc.strName, GetAreaTypeString(npc.byMoveType)), string.Format("{0}, {1}", npc.strName, GetAreaTypeEnString(npc.byMoveType)), handbookMenu);
					bookMenu.onclick = () =>
					{
						// Detail lines are built on a pet's first click only; the attack interval
						// comes from milliseconds, so 1500 reads as 1.5 seconds.
						if (bookMenu.menuList == null)
						{
							float dis = npc.dwAtkInterval / 1000f;						
							CreateMenu(string.Format("攻击间隔：{0}秒",dis), string.Format("Attack interval: {0} seconds",dis), bookMenu);	
	        
							CreateMenu(string.Format("攻击距离：{0}米", petTable.atkdis), string.Format("Attack distance: {0} meters", petTable.atkdis), bookMenu);
							CreateMenu(string.Format("攻击类型：{0}攻击", petTable.atktype == 1 ? "物理" : "法术"), string.Format("Attack type: {0} attack", petTable.atktype == 1? "Physical" : "Magical"), bookMenu);
							CreateMenu("生命资质：" + petTable.minhp.ToString() + "到" + petTable.maxhp.ToString(), "HP talent: " + petTable.minhp.ToString() + " to " + petTable.maxhp.ToString(), bookMenu);
							CreateMenu("攻击资质：" + petTable.minatk.ToString() + "到" + petTable.maxatk.ToString(), "Attack talent: " + petTable.minatk.ToString() + " to " + petTable.maxatk.ToString(), bookMenu);
							CreateMenu("防御资质：" + petTable.mindef.ToString() + "到" + petTable.maxdef.ToString(), "Defence talent: " + petTable.mindef.ToString() + " to " + petTable.maxdef.ToString(), bookMenu);
							CreateMenu("速度资质：" + petTable.minspd.ToString() + "到" + petTable.maxspd.ToString(), "Speed talent: " + petTable.minspd.ToString() + " to " + petTable.maxspd.ToString(), bookMenu);
						}
						//播放宠物声音
						if (npc.idlevoice != 0)
						{
							AudioManager.GetInstance.PlayAudio("Voice/Monster/Idle/" + npc.idlevoice.ToString(), AudioManager.AudioType.twonormal);
						}
						JumpMenu(bookMenu.menuList[0], true, false);
					};
				}
			}
			JumpMenu(handbookMenu.menuList[0], true, false); };
        Menu skillHandbookMenu = CreateMenu("驭兽技能图鉴", "Beast control skill handbook");
        // Skill ids 821 to 835 inclusive give 15 entries, each read with its description and its
        // interval in seconds.
        for (uint i = 821; i <= 835; i ++)
        {
            SkillBase skill = CTableManagerSys.GetSkillBase(i, 1);
            CreateMenu(skill.pstrName + "，" + skill.strDesc + "，使用间隔" + ((float)skill.dwIntervalTime * 0.001f).ToString("G7") + "秒",
                skill.pstrName + ", " + skill.strDesc + ", use interval : " + ((float)skill.dwIntervalTime * 0.001f).ToString("G7") + " seconds", skillHandbookMenu);
        }
    }

    /// <summary>
    /// Values of a pet's ai field: SetPetFight treats PetAiCall as the state to call from, and
    /// PetAiFight is spoken as fighting.
    /// </summary>
    const int PetAiCall = 2;
    const int PetAiFight = 6;

    Menu TerrestrialPetMenu;
    Menu FlyPetMenu;
    Menu AquaticPetMenu;
    Menu LandWaterSkyPetMenu;

    /// <summary>
    /// The entry point of the hidden detail menus; pet entries jump here after setting curId.
    /// </summary>
    Menu fightMenu;
};
