/*
 * Builds a spoken menu tree for a battleground match. Each entry reads live data and speaks a
 * Chinese/English pair through PlayTts when focused, and sends client commands when clicked. Init
 * reads mobaRole from GlobalData and creates submenus for stats, talents, skills, the universal
 * skill, tower lists per camp, the match timer and surrender. UpdateSkill rebuilds only the skill
 * submenu, so it can run again while the layer stays open. The static members mentalSkills,
 * skillIndex3 and dictSkillInfo are shared state: setHeroSkill and changeSkill replace skillIndex3
 * from outside the menus. Init sends stSetSendPowerChangeClientCmd with send=1, and Destroy sends
 * it with send=0.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using dreamland;
using UnityEngine.SceneManagement;

public class MobaLayer : UIBase
{
	/// <summary>
	/// Parent of the skill entries; UpdateSkill deletes and recreates its children each time it
	/// runs.
	/// </summary>
	UIBase.Menu aSkillM;
    /// <summary>
    /// Parent of the three talent tiers; its focus handler speaks the total talent level, the money
    /// and the list of learned talents.
    /// </summary>
    UIBase.Menu menuTianFu2022;
	/// <summary>
	/// Set before base.Init and before UpdateSkill is called inside Init, so UpdateSkill sees it as
	/// true and does not call Init again.
	/// </summary>
	bool init = false;
	/// <summary>
	/// Talent state read by every talent handler at focus or click time; null counts as no talents,
	/// so the total level is spoken as 0 and the upgrade and downgrade clicks do nothing.
	/// </summary>
	internal static MobaMentalSkillsClient mentalSkills;

	/// <summary>
	/// The universal skill shown by its menu entry; setHeroSkill and changeSkill replace it. When
	/// it is null, focus speaks "None" and clicks are ignored.
	/// </summary>
	internal static GlobalData.ActiveSkill skillIndex3 = null;

	/// <summary>
	/// Skill info keyed by skill id; setHeroSkill reads canUseTime from it so that a cooldown
	/// already running carries over.
	/// </summary>
	internal static Dictionary<ushort, ItemClientCmd.stSkillInfo> dictSkillInfo = new Dictionary<ushort, ItemClientCmd.stSkillInfo>();
    protected override void Init()
    {
		// Clears menus from an earlier build so that running Init again does not duplicate
		// entries. If mobaRole is null, the method returns after this clearing and base.Init.
		DelAllMenu(this.baseMenu);
		this.init = true;
		base.Init();
		// The closures below capture this object and read its fields (lv, exp, money, spoint) when
		// they run, so they speak current values of this instance.
		MapDataClientCmd.stMobaUserData info = GlobalData.GetInstance.mobaRole;
		if (info == null)
		{
			return;
		}
		UIBase.Menu menu = base.CreateMenu("战场属性", "My power", null, 0);
		this.CreateMenu(null, null, menu, 0).onfocus = delegate ()
		{
			GlobalBehaviour.GetInstance.PlayTts(string.Format("等级{0}，还需{1}经验升级", info.lv, info.exp), string.Format("Level {0}，need {1} exp to upgrade", info.lv, info.exp), null);
		};
		this.CreateMenu(null, null, menu, 0).onfocus = (() => GlobalBehaviour.GetInstance.PlayTts(string.Format("生命{0}", GlobalData.GetInstance.RoleInfo.hp), string.Format("HP {0}", GlobalData.GetInstance.RoleInfo.hp), null));
		this.CreateMenu(null, null, menu, 0).onfocus = (() => GlobalBehaviour.GetInstance.PlayTts(string.Format("攻击{0}", GlobalData.GetInstance.RoleInfo.pdamage), string.Format("attack {0}", GlobalData.GetInstance.RoleInfo.pdamage), null));
		this.CreateMenu(null, null, menu, 0).onfocus = delegate ()
		{
			uint pdefence = GlobalData.GetInstance.RoleInfo.pdefence;
			// The reduction percentage is def*100/(def+100) in integer math: 100 gives 50, and 300
			// gives 30000/400 = 75.
			uint num = pdefence * 100u / (pdefence + 100u);
			GlobalBehaviour.GetInstance.PlayTts(string.Format("物防{0}，伤害减免百分之{1}", pdefence, num), string.Format("physical defence {0},Damage reduction {1} percent", pdefence, num), null);
		};
		this.CreateMenu(null, null, menu, 0).onfocus = delegate ()
		{
			uint mdefence = GlobalData.GetInstance.RoleInfo.mdefence;
			uint num = mdefence * 100u / (mdefence + 100u);
			GlobalBehaviour.GetInstance.PlayTts(string.Format("法防{0}，伤害减免百分之{1}", mdefence, num), string.Format("magical defence {0},Damage reduction {1} percent", mdefence, num), null);
		};
		this.CreateMenu(null, null, menu, 0).onfocus = delegate ()
		{
			ushort dpdefvalue = GlobalData.GetInstance.RoleInfo.dpdefvalue;
			// The value is stored in tenths of a percent, so 125 is spoken as 12.5.
			float num = (float)GlobalData.GetInstance.RoleInfo.ignorepdef / 10f;
			GlobalBehaviour.GetInstance.PlayTts(string.Format("穿透百分之{0} 加 {1}", num, dpdefvalue), string.Format("physical defence: {0} percent and {1}", num, dpdefvalue), null);
		};
		this.CreateMenu(null, null, menu, 0).onfocus = delegate ()
		{
			// Integer division by 10 drops the tenths digit, so 155 is spoken as 15 percent.
			int num = (int)GlobalData.GetInstance.RoleInfo.bang / 10;
			GlobalBehaviour.GetInstance.PlayTts("暴击百分之" + num.ToString(), "crit + " + num.ToString() + "%", null);
		};
		this.CreateMenu(null, null, menu, 0).onfocus = delegate ()
		{
			// Uses the same tenths-of-a-percent scaling as crit.
			int num = (int)GlobalData.GetInstance.RoleInfo.xiXue / 10;
			GlobalBehaviour.GetInstance.PlayTts("吸血百分之" + num.ToString(), "hp suck : " + num.ToString() + "%", null);
		};
		this.CreateMenu(null, null, menu, 0).onfocus = delegate ()
		{
			// The "#.#" format keeps at most one decimal and drops a trailing zero, so 5.0 is
			// spoken as "5".
			string text = RoleController.GetInstance.MoveSpeedShow.ToString("#.#");
			GlobalBehaviour.GetInstance.PlayTts(string.Format("移动速度{0}", text), string.Format("Move speed: {0}", text), null);
		};
		this.menuTianFu2022 = base.CreateMenu(null, null, null, 0);
		this.menuTianFu2022.onfocus = delegate ()
		{
			bool flag = MobaLayer.mentalSkills == null;
			if (flag)
			{
				GlobalBehaviour.GetInstance.PlayTts("天赋总等级0，最高6，金币" + info.money.ToString() + "，点击查看天赋", "Talent total level 0, up to 6, Dark gold " + info.money.ToString() + ", click to view talents", null);
			}
			else
			{
				string text = string.Empty;
				string text2 = string.Empty;
				int num = 0;
				// Adds up only talents with a non-zero level and names each one; levels 2 and 1
				// give a total of 3.
				foreach (MobaMentalSkillClient mobaMentalSkillClient in MobaLayer.mentalSkills.skill)
				{
					bool flag2 = mobaMentalSkillClient.skill.level != 0;
					if (flag2)
					{
						num += (int)mobaMentalSkillClient.skill.level;
						string name = CTableManagerSys.GetSkillMentalMoba((byte)mobaMentalSkillClient.skill.id, (byte)mobaMentalSkillClient.skill.level).name;
						text = text + "，" + mobaMentalSkillClient.skill.level.ToString() + "级" + name;
						text2 = text2 + ", " + mobaMentalSkillClient.skill.level.ToString() + " " + name;
					}
				}
				// The format order {2}{1} puts the money first and then the comma-prefixed talent
				// list built above.
				GlobalBehaviour.GetInstance.PlayTts(string.Format("天赋总等级{0}，最高6，金币{2}{1}，点击查看天赋", num, text, info.money), string.Format("Talent total level {0}, up to 6, Dark gold {2}{1}, click to view talents", num, text, info.money), null);
			}
		};
		// Indexed by skillClass - 1, so a level-1 talent row must have a skillClass from 1 to 3.
		UIBase.Menu[] array = new UIBase.Menu[]
		{
			this.CreateMenu("初级天赋", "Primary talents", this.menuTianFu2022, 0),
			this.CreateMenu("高级天赋", "Advanced talents", this.menuTianFu2022, 0),
			this.CreateMenu("终级天赋", "Ultimate talents", this.menuTianFu2022, 0)
		};
		// Only level-1 rows create a menu, so each talent id gets exactly one entry; higher-level
		// rows are looked up by id and level when needed.
		foreach (SkillMentalMoba smmIt in CTableManagerSys.GetInstance.GetTable<SkillMentalMoba>().mItemList)
		{
			bool flag = 1 != smmIt.level;
			if (!flag)
			{
				UIBase.Menu menu2 = this.CreateMenu(null, null, array[(int)(smmIt.skillClass - 1)], 0);
				menu2.onfocus = delegate ()
				{
					SkillMentalMoba skillMentalMoba = null;
					// The talent state is looked up on every focus and not at build time, so
					// updates to mentalSkills after the build are spoken. The ?. makes a null
					// mentalSkills take the name-only branch.
					MobaMentalSkillClient mobaMentalSkillClient = MobaLayer.mentalSkills?.skill.Find((MobaMentalSkillClient s) => s.skill.id == smmIt.id);
					bool flag2 = mobaMentalSkillClient == null;
					if (flag2)
					{
						GlobalBehaviour.GetInstance.PlayTts(smmIt.name, smmIt.name, null);
					}
					else
					{
						int level = (int)mobaMentalSkillClient.skill.level;
						byte id = smmIt.id;
						string text = level.ToString() + "级" + smmIt.name + "，" + smmIt.desc;
						string text2 = smmIt.name + ", level " + level.ToString() + ", " + smmIt.desc;
						// The next-level row is read only if the key exists; when no level+1 row
						// exists, skillMentalMoba stays null and "Highest level" is spoken.
						bool flag3 = CTableManagerSys.GetInstance.ContainsKey<SkillMentalMoba>(SkillMentalMoba.GetKey(id, (byte)(level + 1)));
						if (flag3)
						{
							skillMentalMoba = CTableManagerSys.GetSkillMentalMoba(id, (byte)(level + 1));
						}
						bool flag4 = skillMentalMoba == null;
						if (flag4)
						{
							text += "，已达最高等级";
							text2 += "，Highest level";
						}
						else
						{
							text = text + "，升级需要消耗" + skillMentalMoba.money.ToString() + "金币";
							text2 = text2 + ", upgrading requires costing " + skillMentalMoba.money.ToString() + " Dark gold";
							// Each listed requirement is spoken with its required level and the
							// talent's level-1 name.
							foreach (SkillMentalMoba.NeedSkillDownGrade needSkillDownGrade in skillMentalMoba.listDownGrade)
							{
								SkillMentalMoba skillMentalMoba2 = CTableManagerSys.GetSkillMentalMoba(needSkillDownGrade.id, 1);
								text = string.Concat(new object[]
								{
									text,
									"、",
									needSkillDownGrade.level,
									"级",
									skillMentalMoba2.name
								});
								text2 = string.Concat(new object[]
								{
									text2,
									", ",
									needSkillDownGrade.level,
									" level of ",
									skillMentalMoba2.name
								});
							}
							// When the client's need_money differs from the table's next-level
							// cost, a second offer is spoken: the listed need_level_down talents
							// plus need_money allow a direct upgrade. For example, a table cost of
							// 300 and a need_money of 200 speak both offers.
							bool flag5 = (long)skillMentalMoba.money != (long)((ulong)mobaMentalSkillClient.need_money);
							if (flag5)
							{
								text = text + "，你可以消耗" + mobaMentalSkillClient.need_money.ToString() + "金币";
								text2 = text2 + ". You can cost " + mobaMentalSkillClient.need_money.ToString() + " Dark gold";
								foreach (MobaMentalSkill mobaMentalSkill in mobaMentalSkillClient.need_level_down)
								{
									SkillMentalMoba skillMentalMoba3 = CTableManagerSys.GetSkillMentalMoba((byte)mobaMentalSkill.id, 1);
									text = text + "、" + mobaMentalSkill.level.ToString() + "级" + skillMentalMoba3.name;
									text2 = text2 + ", " + mobaMentalSkill.level.ToString() + " level of " + skillMentalMoba3.name;
								}
								text += "直接升级";
								text2 += " to upgrading directly";
							}
						}
						GlobalBehaviour.GetInstance.PlayTts(text, text2, null);
					}
				};
				// The click repeats the next-level lookup. It checks need_money, not the table
				// cost, against mobaRole.money before requesting, then jumps back to the talent
				// entry.
				this.CreateMenu("升级", "Upgrade", menu2, 0).onclick = delegate ()
				{
					MobaMentalSkillClient mobaMentalSkillClient = MobaLayer.mentalSkills?.skill.Find((MobaMentalSkillClient s) => s.skill.id == smmIt.id);
					bool flag2 = mobaMentalSkillClient == null;
					if (!flag2)
					{
						int level = (int)mobaMentalSkillClient.skill.level;
						byte id = smmIt.id;
						SkillMentalMoba skillMentalMoba = null;
						bool flag3 = CTableManagerSys.GetInstance.ContainsKey<SkillMentalMoba>(SkillMentalMoba.GetKey(id, (byte)(level + 1)));
						if (flag3)
						{
							skillMentalMoba = CTableManagerSys.GetSkillMentalMoba(id, (byte)(level + 1));
						}
						bool flag4 = skillMentalMoba == null;
						if (flag4)
						{
							GlobalBehaviour.GetInstance.PlayTts("已达最高等级", "Highest level", null);
						}
						else
						{
							bool flag5 = mobaMentalSkillClient.need_money > GlobalData.GetInstance.mobaRole.money;
							if (flag5)
							{
								GlobalBehaviour.GetInstance.PlayTts("金币不足，当前金币" + GlobalData.GetInstance.mobaRole.money.ToString(), "Insufficient Dark gold, current Dark gold: " + GlobalData.GetInstance.mobaRole.money.ToString(), null);
							}
							else
							{
								// The upgrade request runs as a coroutine; MobalLearnMentalSkill
								// speaks the result after the server step resumes it.
								GlobalBehaviour.GetInstance.RequestServer(MobaLayer.MobalLearnMentalSkill(id, (uint)(level + 1)));
								this.JumpMenu(menu2, false);
							}
						}
					}
					
				};
				// Refuses at level 0; otherwise sends type 106 with only the talent id and leaves
				// the resulting level and refund to the server's reply.
				this.CreateMenu("降级（返还75%金币）", "Downgrade (Return 75% Dark gold)", menu2, 0).onclick = delegate ()
				{
					MobaMentalSkillClient mobaMentalSkillClient = MobaLayer.mentalSkills?.skill.Find((MobaMentalSkillClient s) => s.skill.id == smmIt.id);
					bool flag2 = mobaMentalSkillClient == null;
					if (!flag2)
					{
						int level = (int)mobaMentalSkillClient.skill.level;
						bool flag3 = level == 0;
						if (flag3)
						{
							GlobalBehaviour.GetInstance.PlayTts("已达最低等级", "Lowest level", null);
						}
						else
						{
							NetClient.ClientSendCommand(new MapDataClientCmd.stSetTiliDataClientCmd
							{
								type = 106,
								dwTili = (uint)mobaMentalSkillClient.skill.id
							}, false);
							this.JumpMenu(menu2, false);
						}
					}
				};
			}
		}
		// Created empty here; the UpdateSkill call right after fills it with skill entries.
		this.aSkillM = base.CreateMenu(null, null, null, 0);
		this.aSkillM.onfocus = delegate ()
		{
			GlobalBehaviour.GetInstance.PlayTts(string.Format("技能点{0}，点击查看技能", info.spoint), string.Format("skill point {0},click to view skills", info.spoint), null);
		};
		this.UpdateSkill();
		UIBase.Menu menu3 = base.CreateMenu(null, null, null, 0);
		menu3.onfocus = delegate ()
		{
			bool flag2 = MobaLayer.skillIndex3 != null;
			if (flag2)
			{
				// Remaining cooldown in seconds: with canUseTime 130.4 and Time.time 100, the
				// value is 30.4 and is spoken as "30 seconds". Zero or less leaves the clause as
				// null, which adds nothing to the concatenation.
				float num = MobaLayer.skillIndex3.canUseTime - Time.time;
				string text = "通用技能：" + MobaLayer.skillIndex3.name + ((num > 0f) ? (((int)num).ToString() + "秒后可用") : null) + "，" + MobaLayer.skillIndex3.des;
				string text2 = "Universal skill: " + MobaLayer.skillIndex3.name + ((num > 0f) ? (" is usable in " + ((int)num).ToString() + " seconds") : null) + "." + MobaLayer.skillIndex3.des;
				// The use distance comes from the skill base row at the universal skill's own
				// level; a distance of 0 is not spoken.
				uint dwDis = CTableManagerSys.GetSkillBase((uint)MobaLayer.skillIndex3.id, (byte)MobaLayer.skillIndex3.level).dwDis;
				bool flag3 = dwDis > 0u;
				if (flag3)
				{
					text = text + "，使用距离" + dwDis.ToString() + "米";
					text2 = text2 + ", use distance : " + dwDis.ToString() + " meters";
				}
				text += "，不在使用间隔期间时在圣坛附近可花费1000金币更换通用技能，点击更换";
				text2 += "When not in using interval, you can spend 1000 dark golds near the altar to change the universal skill, click to change.";
				GlobalBehaviour.GetInstance.PlayTts(text, text2, null);
			}
			else
			{
				GlobalBehaviour.GetInstance.PlayTts("通用技能：无", "Universal skill: None", null);
			}
		};
		menu3.onclick = delegate ()
		{
			// The checks run in this order: cooldown, nearness to an NPC with dataId 8100 or 8200,
			// at least 1000 money, and only then the choice dialog.
			bool flag2 = MobaLayer.skillIndex3 == null;
			if (!flag2)
			{
				bool flag3 = MobaLayer.skillIndex3.canUseTime > Time.time;
				if (flag3)
				{
					GlobalBehaviour.GetInstance.PlayTts("技能使用间隔期间不能更换", "The skill cannot be replaced during the using interval", null);
				}
				else
				{
					bool isSDMode = false;
					// Scans loaded NPCs for the first with dataId 8100 or 8200 and stops there.
					// The player counts as near only if that NPC is under 10 units away.
					foreach (KeyValuePair<uint, NpcController> keyValuePair in NpcController.npcDict)
					{
						bool flag4 = keyValuePair.Value.dataId == 8100u || keyValuePair.Value.dataId == 8200u;
						if (flag4)
						{
							bool flag5 = Vector3.Distance(keyValuePair.Value.transform.position, RoleController.GetInstance.transform.position) >= 10f;
							if (flag5)
							{
								break;
							}
							isSDMode = true;
							break;
						}
					}
					bool flag6 = !isSDMode;
					if (flag6)
					{
						GlobalBehaviour.GetInstance.PlayTts("你不在圣坛附近", "You're not near the altar", null);
					}
					else
					{
						bool flag7 = GlobalData.GetInstance.mobaRole.money < 1000;
						if (flag7)
						{
							GlobalBehaviour.GetInstance.PlayTts("金币不足1000", "Less than 1000 Dark golds", null);
						}
						else
						{
							MakeSelect makeSelect = UIBase.CreateMakeSelect("请选择要更换成的目标通用技能", "Please select the target universal skill to change to", 1, false, false);
							// Offers ids 9901 to 9908 except the current one, so seven options
							// when the current id is in that range.
							for (uint skillId = 9901u; skillId <= 9908u; skillId += 1u)
							{
								bool flag8 = skillId == MobaLayer.skillIndex3.id;
								if (!flag8)
								{
									// The for loop shares one skillId variable across iterations,
									// so without this per-iteration copy every option's callback
									// would see the value after the loop ends.
									uint sId = skillId;
									SkillBase skillBase = CTableManagerSys.GetSkillBase(skillId, 1);
									makeSelect.AddOption(string.Format("{0}，使用间隔{1}秒{2}，{3}", new object[]
									{
										skillBase.pstrName,
										skillBase.dwIntervalTime / 1000u,
										(skillBase.dwDis > 0u) ? ("，使用距离" + skillBase.dwDis.ToString() + "米") : null,
										skillBase.strDesc
									}), string.Format("{0}, use interval : {1} seconds{2}, {3}", new object[]
									{
										skillBase.pstrName,
										skillBase.dwIntervalTime / 1000u,
										(skillBase.dwDis > 0u) ? (", use distance : " + skillBase.dwDis.ToString() + " meters") : null,
										skillBase.strDesc
									}), delegate ()
									{
										// Sends only the chosen id with type 124; the 1000 money
										// is deducted locally in changeSkill.
										NetClient.ClientSendCommand(new MapDataClientCmd.stSetTiliDataClientCmd
										{
											type = 124,
											dwTili = sId
										}, false);

									});
								}
							}
						}
					}
				}
			}
		};
		UIBase.Menu menu4 = base.CreateMenu("我方", "Towers of My Camp", null, 0);
		UIBase.Menu menu5 = base.CreateMenu("敌方", "Towers of Enemy's Camp", null, 0);
		UIBase.Menu menu6 = base.CreateMenu("灵域", "Middle Camp", null, 0);
		this.CreateMenu("查看KDA", "View KDA", null, 0).onclick = delegate ()
		{
			GlobalBehaviour.GetInstance.LoadUI<MobaCombatLayer>();
		};
		this.CreateMenu(null, null, null, 0).onfocus = delegate ()
		{
			// Passes the seconds elapsed since copyStartSec to GetTimeRemain.
			GlobalBehaviour.GetInstance.PlayTts(CGameTime.Instance.GetTimeRemain(CGameTime.Instance.GetTimestamp() - GlobalData.GetInstance.copyStartSec), null);
		};
		uint myStart;
		uint[] myArr;
		uint otherStart;
		uint[] otherArr;
		// Camp 11 owns the NPC id range starting at 8100 and the hp11Tower array; any other camp
		// is given the 8200 range and hp12Tower.
		if (GlobalData.GetInstance.RoleInfo.campID == 11u)
		{
			myStart = 8100u;
			otherStart = 8200u;
			myArr = GlobalData.GetInstance.hp11Tower;
			otherArr = GlobalData.GetInstance.hp12Tower;
		}
		else
		{
            myStart = 8200u;
            otherStart = 8100u;
            myArr = GlobalData.GetInstance.hp12Tower;
            otherArr = GlobalData.GetInstance.hp11Tower;

        }
		// num2 runs from 0 to 10 inclusive, which creates 11 entries per side.
		for (uint num2 = 0u; num2 <= 10u; num2 += 1u)
		{
			NpcBase npc = CTableManagerSys.GetNpcBase(myStart + num2);
			UIBase.Menu menu7 = this.CreateMenu(null, null, menu4, 0);
			menu7.onfocus = delegate ()
			{
				// The entry at offset 0 has no HP slot, so only its name is spoken. Others index
				// the HP array at dwID - start - 1; for example, start + 3 reads index 2, so the
				// array needs at least 10 items.
				bool flag2 = npc.dwID < myStart + 1u;
				if (flag2)
				{
					GlobalBehaviour.GetInstance.PlayTts(npc.strName, null);
				}
				else
				{
					uint num3 = myArr[(int)(npc.dwID - myStart) - 1];
					GlobalBehaviour.GetInstance.PlayTts(string.Format("{0}，生命{1}", npc.strName, num3), string.Format("{0}，HP {1}", npc.strName, num3), null);
				}
			};
			menu7.onclick = delegate ()
			{
				// negativeInfinity marks "no position found"; if GetMapNpcPos leaves x unchanged,
				// the player does not move.
				Vector3 dest = Vector3.negativeInfinity;
				CTableManagerSys.GetMapNpcPos((byte)GlobalData.GetInstance.GetMapID, npc.dwID, GlobalData.GetInstance.GetCopyID, ref dest);
				bool flag2 = dest.x == Vector3.negativeInfinity.x;
				if (!flag2)
				{
					RoleController.GetInstance.AutoMove(dest, null, 2, 1.6f);
				}
			};
			NpcBase npc2 = CTableManagerSys.GetNpcBase(otherStart + num2);
			UIBase.Menu menu8 = this.CreateMenu(npc2.strName, npc2.strName, menu5, 0);
			menu8.onfocus = delegate ()
			{
				// Uses the same offset-0 rule and index formula as the own-camp entries, applied
				// to the other camp's range and array.
				bool flag2 = npc2.dwID < otherStart + 1u;
				if (flag2)
				{
					GlobalBehaviour.GetInstance.PlayTts(npc2.strName, null);
				}
				else
				{
					uint num3 = otherArr[(int)(npc2.dwID - otherStart) - 1];
					GlobalBehaviour.GetInstance.PlayTts(string.Format("{0}，生命{1}", npc2.strName, num3), string.Format("{0}，HP {1}", npc2.strName, num3), null);
				}
			};
			menu8.onclick = delegate ()
			{
				Vector3 dest = Vector3.negativeInfinity;
				CTableManagerSys.GetMapNpcPos((byte)GlobalData.GetInstance.GetMapID, npc2.dwID, GlobalData.GetInstance.GetCopyID, ref dest);
				bool flag2 = dest.x == Vector3.negativeInfinity.x;
				if (!flag2)
				{
					RoleController.GetInstance.AutoMove(dest, null, 2, 1.6f);
				}
			};
		}
		for (int i = 0; i < 6; i++)
		{
			// Lists six NPCs with ids 8306 to 8311; these entries only move the player to the NPC
			// and speak nothing extra on focus.
			NpcBase npc3 = CTableManagerSys.GetNpcBase((uint)(8306 + i));
			this.CreateMenu(npc3.strName, npc3.strName, menu6, 0).onclick = delegate ()
			{
				Vector3 dest = Vector3.negativeInfinity;
				CTableManagerSys.GetMapNpcPos((byte)GlobalData.GetInstance.GetMapID, npc3.dwID, GlobalData.GetInstance.GetCopyID, ref dest);
				bool flag2 = dest.x == Vector3.negativeInfinity.x;
				if (!flag2)
				{
					RoleController.GetInstance.AutoMove(dest, null, 2, 1.6f);
				}
			};
		}
		UIBase.Menu menu9 = base.CreateMenu(null, null, null, 0);
		menu9.onfocus = delegate ()
		{
			uint num3 = GlobalData.GetInstance.failTime;
			// failTime is an absolute timestamp. Comparing before subtracting keeps the uint
			// difference from wrapping when the vote has ended.
			bool flag2 = num3 > CGameTime.Instance.GetTimestamp();
			if (flag2)
			{
				num3 -= CGameTime.Instance.GetTimestamp();
				string timeRemain = CGameTime.Instance.GetTimeRemain(num3);
				GlobalBehaviour.GetInstance.PlayTts(string.Format("投降中，{0}同意，剩余{1}", GlobalData.GetInstance.failNum, timeRemain), string.Format("Surrendering,{0} people, time {1}", GlobalData.GetInstance.failNum, timeRemain), null);
			}
			else
			{
				GlobalBehaviour.GetInstance.PlayTts("发起投降", "launch surrender", null);
			}
		};
		menu9.onclick = delegate ()
		{
			// Nothing is sent until the player picks the confirm option; that option's callback
			// sends stMobaAbandonBattle.
			MakeSelect makeSelect = UIBase.CreateMakeSelect("你确定要发起投降吗", "Are you going to surrender", 1, false, false);
			string sureStr = CUtility.GetSureStr();
			makeSelect.AddOption(sureStr, sureStr, delegate ()
			{
				NetClient.ClientSendCommand(new MapDataClientCmd.stMobaAbandonBattle(), false);
			});
		};
		// Focus is set only after every menu and handler exists, and the send=1 request follows.
		base.FocusCurMenu();
		NetClient.ClientSendCommand(new MapDataClientCmd.stSetSendPowerChangeClientCmd
		{
			send = 1
		}, false);
	}
    /// <summary>
    /// Sends send=0, the opposite of the send=1 request made at the end of Init.
    /// </summary>
    protected override void Destroy()
    {
		NetClient.ClientSendCommand(new MapDataClientCmd.stSetSendPowerChangeClientCmd
		{
			send = 0
		}, false);
	}
	/// <summary>
	/// Packs the level above the low 8 bits and the talent id into the low 8 bits: level 3 and id 5
	/// give 3&lt;&lt;8|5 = 773. Callers pass a byte id, so it fits. The cmd is passed twice to
	/// RequestServerYieldReturn, and the success speech and sound play after the yield resumes.
	/// </summary>
	static IEnumerator MobalLearnMentalSkill(uint idSkill, uint lv)
	{
		MapDataClientCmd.stSetTiliDataClientCmd cmd = new MapDataClientCmd.stSetTiliDataClientCmd
		{
			type = 105,
			dwTili = (lv << 8 | idSkill)
		};
		yield return GlobalBehaviour.RequestServerYieldReturn(cmd, cmd);
		GlobalBehaviour.GetInstance.PlayTts("成功升到" + lv.ToString() + "级", "Successful upgrade to level " + lv.ToString(), null);
		AudioManager.GetInstance.PlayAudio("Sound/Tips/SkillUp", AudioManager.AudioType.twonormal, null, 0u, null, null, 0u, 0);
		yield break;
	}

	/// <summary>
	/// Movement-speed values are divided by 1000 with integer division, so 2500 becomes 2; other
	/// values stay as they are. The result is the enum name, "+", the value and a trailing comma.
	/// </summary>
	private string getFvStr(SkillMentalMoba.FV fv)
	{
		ushort num = fv.fightValue;
		bool flag = (ItemClientCmd.eFightValue)fv.eFv == ItemClientCmd.eFightValue.eFVmvspeed;
		if (flag)
		{
			num /= 1000;
		}
		return ((AstrolabeLayer.eAttrFightCN)fv.eFv).ToString() + "+" + num.ToString() + ",";
	}

	/// <summary>
	/// Runs Init first if the layer has not been built. Destroys the layer when mobaRole is null.
	/// Otherwise refills aSkillM: a plain entry for keySkill[0], then one entry for each eligible
	/// skill in aSkillInfo.
	/// </summary>
	public void UpdateSkill()
    {
		bool flag = !this.init;
		if (flag)
		{
			this.Init();
		}
		DelAllMenu(this.aSkillM);
		MapDataClientCmd.stMobaUserData info = GlobalData.GetInstance.mobaRole;
		bool flag2 = info == null;
		if (flag2)
		{
			this.DestroySelf(false);
		}
		else
		{
            // The normal-attack entry gets only a label and no focus or click handlers.
            GlobalData.ActiveSkill skill = GlobalData.GetInstance.keySkill[0];
            bool flag3 = skill != null;
			if (flag3)
			{
				uint dwDis = CTableManagerSys.GetSkillBase(skill.id, 1).dwDis;
				string text = string.Format("{0}，普通攻击，{1}，使用距离{2}米", skill.name, skill.des, dwDis);
				string text2 = string.Format("{0}, General attack, {1}, use distance : {2} meters", skill.name, skill.des, dwDis);
				CreateMenu(text, text2, this.aSkillM, 0);
			}
			int count = info.aSkillInfo.Count;
			for (int i = 0; i < count; i++)
			{
				// Captured separately for each skill and set only by the focus handler, so a click
				// upgrades only after a focus has announced that learning or upgrading is allowed.
				bool canLevelUp = false;
				ItemClientCmd.stSkillInfo skillInfo = info.aSkillInfo[i];
				// When bit 0 of inUse is clear, the level-1 row describes the skill; otherwise the
				// row at wdLevel is used.
				byte level = (skillInfo.inUse & 1u) == 0 ? (byte)1 : skillInfo.wdLevel;
				SkillBase sb = CTableManagerSys.GetSkillBase(skillInfo.dwSkillID, level);
				// Skips rows with wdAutoCast equal to 1 and any id from 9901 up, which is the
				// universal-skill range offered elsewhere.
				bool flag4 = sb.wdAutoCast != 1 && 9901u > skillInfo.dwSkillID;
				if (flag4)
				{
					UIBase.Menu menu = CreateMenu(null, null, this.aSkillM, 0);
					menu.onfocus = delegate ()
					{
						string text3 = null;
						string text4 = null;
						bool flag5 = sb.dwDis > 0u;
						if (flag5)
						{
							text3 = text3 + "，使用距离" + sb.dwDis.ToString() + "米";
							text4 = text4 + ", use distance : " + sb.dwDis.ToString() + " meters";
						}
						bool flag6 = sb.dwIntervalTime > 1u;
						if (flag6)
						{
							text3 = text3 + "，使用间隔" + (sb.dwIntervalTime / 1000u).ToString() + "秒";
							text4 = text4 + ", use interval : " + (sb.dwIntervalTime / 1000u).ToString() + " seconds";
						}
						string text5 = text3;
						string text6 = text4;
						// A wdLevel of 4 or more counts as maximum, whatever the table holds.
						bool flag7 = skillInfo.wdLevel >= 4;
						if (flag7)
						{
							text5 += "，已经满级";
							text6 += ", Highest level";
						}
						else
						{
							// An inUse value of exactly 10 takes the learn branch and checks the
							// current row's byUpLevel; any other value checks the byUpLevel of the
							// row at wdLevel + 1.
							bool flag8 = skillInfo.inUse == 10;
							if (flag8)
							{
								bool flag9 = info.lv < sb.byUpLevel;
								if (flag9)
								{
									text5 = text5 + "，学习需要主角等级" + sb.byUpLevel.ToString();
									text6 = text6 + ", Learning requires role level " + sb.byUpLevel.ToString();
								}
								else
								{
									text5 += "，点击学习";
									text6 += ", Click to learn";
									canLevelUp = true;
								}
							}
							else
							{
								byte level2 = skillInfo.wdLevel;
								level2 += 1;
								SkillBase skillBase = CTableManagerSys.GetSkillBase(skillInfo.dwSkillID, level2);
								bool flag10 = info.lv < skillBase.byUpLevel;
								if (flag10)
								{
									text5 = text5 + "，升级需要主角等级" + skillBase.byUpLevel.ToString();
									text6 = text6 + ", Upgrading requires role level " + skillBase.byUpLevel.ToString();
								}
								else
								{
									text5 += "，点击升级";
									text6 += ", Click to upgrade level";
									canLevelUp = true;
								}
							}
						}
						GlobalBehaviour.GetInstance.PlayTts(string.Format("{0}，{1}级{2}，{3}", new object[]
						{
							sb.pstrName,
							skillInfo.wdLevel,
							text5,
							sb.strDesc
						}), string.Format("{0}, level {1}{2}, {3}", new object[]
						{
							sb.pstrName,
							skillInfo.wdLevel,
							text6,
							sb.strDesc
						}), null);

					};
					menu.onclick = delegate ()
					{
						bool flag5 = canLevelUp;
						if (flag5)
						{
							this.UpSkill(skillInfo);
						}
					};
				}
			}
		}
	}

	/// <summary>
	/// Reads the next-level row and does nothing if none exists. The confirmation text gives the
	/// distance, and the interval in seconds with G7, so 1500 ms is spoken as "1.5".
	/// </summary>
	void UpSkill(ItemClientCmd.stSkillInfo skillInfo)
	{
		SkillBase nextLevel = CTableManagerSys.GetSkillBase(skillInfo.dwSkillID, (byte)(skillInfo.wdLevel + 1));
		bool flag = nextLevel == null;
		if (!flag)
		{
            string strDis = null;
            string strDis_ = null;
            if (nextLevel.dwDis > 0)
			{
                strDis += "，使用距离" + nextLevel.dwDis.ToString() + "米";
                strDis_ += ", use distance : " + nextLevel.dwDis.ToString() + " meters";
            }
            if (nextLevel.dwIntervalTime > 1)
			{
                strDis += "，使用间隔" + ((float)nextLevel.dwIntervalTime * 0.001f).ToString("G7") + "秒";
                strDis_ += ", use interval : " + ((float)nextLevel.dwIntervalTime * 0.001f).ToString("G7")+ " seconds";

            }
            UIBase.CreateMakeSure(string.Format("升级后效果：{0}{1}，升级需要消耗一技能点，你确定要升级吗", nextLevel.strDesc, strDis), string.Format("Effect of next level: {0}{1}. Upgrading will cost 1 skill point. Are you sure to upgrade skill level", nextLevel.strDesc, strDis_), delegate ()
			{
				// Skill points are checked when the player confirms, not when the dialog opens, so
				// a point spent in between is caught here.
				bool flag2 = GlobalData.GetInstance.mobaRole == null;
				if (!flag2)
				{
					bool flag3 = GlobalData.GetInstance.mobaRole.spoint == 0;
					if (flag3)
					{
						GlobalBehaviour.GetInstance.PlayTts("技能点不足", "skill point is not enough", null);
					}
					else
					{
						NetClient.ClientSendCommand(new MapDataClientCmd.stMobaSkillUpClientCmd
						{
							type = 1,
							skill = skillInfo.dwSkillID
						}, false);
					}
				}
			}, false, null, false, 1);
		}
	}

	public void SetOrder()
	{
		this.order = 1;
	}

	/// <summary>
	/// Builds skillIndex3 from the skill's level-1 row. The cooldown is converted from milliseconds
	/// to seconds, and canUseTime is taken from dictSkillInfo when that id is present, otherwise 0.
	/// </summary>
	internal static void setHeroSkill(uint idCardHero, uint idSkillIndex3)
	{
		SkillBase skillBase = CTableManagerSys.GetSkillBase(idSkillIndex3, 1);
		float canUseTime = 0f;
		ItemClientCmd.stSkillInfo skillInfo;
		if (MobaLayer.dictSkillInfo.TryGetValue((ushort)idSkillIndex3, out skillInfo))
		{
			canUseTime = skillInfo.canUseTime;
		}
		MobaLayer.skillIndex3 = new GlobalData.ActiveSkill
		{
			id = (ushort)idSkillIndex3,
			name = skillBase.pstrName,
			level = skillBase.byLevel,
			des = skillBase.strDesc,
			useDistance = (float)skillBase.dwDis,
			hangType = 0,
			coolDownTime = (float)skillBase.dwIntervalTime * 0.001f,
			canUseTime = canUseTime,
			pos = 9
		};
	}

	/// <summary>
	/// Sets the skill as ready at once (canUseTime 0) and subtracts 1000 from the local money, the
	/// same price the universal-skill click checks for before sending type 124.
	/// </summary>
	internal static void changeSkill(uint idSkillIndex3)
	{
		SkillBase skillBase = CTableManagerSys.GetSkillBase(idSkillIndex3, 1);
		MobaLayer.skillIndex3 = new GlobalData.ActiveSkill
		{
			id = (ushort)idSkillIndex3,
			name = skillBase.pstrName,
			level = skillBase.byLevel,
			des = skillBase.strDesc,
			useDistance = (float)skillBase.dwDis,
			hangType = 0,
			coolDownTime = (float)skillBase.dwIntervalTime * 0.001f,
			canUseTime = 0f,
			pos = 9
		};
		GlobalData.GetInstance.mobaRole.money -= 1000;
		GlobalBehaviour.GetInstance.PlayMsgTts("更换通用技能成功", "Successfully changed the universal skill", null, false);
	}
}
