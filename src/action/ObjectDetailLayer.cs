/*
 * Builds spoken, two-language detail lists for one kind of game data at a time: items, item table
 * rows, pets, quests, combat stats, money, mounts, astrolabe, meridians, dragons, acupoints,
 * artifacts, skills, heroes, zodiac, bag contents, bagua and weishi. Each public Set method reads
 * server structs, or table rows fetched through CTableManagerSys, and formats a Chinese and an
 * English string for each fact. It then hands each pair to CreateMenu. Methods that show several
 * entities first create one header Menu per entity and pass it as the extra CreateMenu argument to
 * that entity's detail calls. Most Set methods end with FocusCurMenu; SetPet for one pet leaves
 * that to the array overload, and SetItem for one stClientObject calls it only when no parent Menu
 * was given.
 */
using System.Linq;
using UnityEngine;

public class ObjectDetailLayer : UIBase
{
	/// <summary>
	/// Sets the inherited order field to 1 for every instance.
	/// </summary>
	public ObjectDetailLayer()
	{
		order = 1;
	}

	/// <summary>
	/// Plays the detail sound once at initialization, leaving the other PlayAudio arguments at null
	/// or zero.
	/// </summary>
	protected override void Init()
	{
		AudioManager.GetInstance.PlayAudio("Sound/ui/Detail", AudioManager.AudioType.twonormal, null, 0u, null, null, 0u, 0);
	}

	/// <summary>
	/// Entry point for a list of server item records plus a bit mask of learned skills. A single
	/// record is detailed flat. With several records, each gets a header line made from its
	/// equip-type name and item name, and its details are created with that header Menu. linkData
	/// is read afterward in both cases.
	/// </summary>
	public void SetItem(ItemClientCmd.stClientObject[] objArray, uint linkData)
	{
		if (objArray.Length == 1)
		{
			SetItem(objArray[0]);
		}
		else
		{
			for (int i = 0; i < objArray.Length; i++)
			{
				ItemClientCmd.stClientObject item = objArray[i];
				ObjectBase objectBase = CTableManagerSys.GetObjectBase(item.dwObjectID);
				// GetEquipTypeName returns null for codes outside 1 to 20, and string
				// concatenation treats that null as empty, so such headers carry only the item
				// name.
				string equipTypeName = GetEquipTypeName(objectBase.dwEquipType);
				Menu menu = CreateMenu(equipTypeName + objectBase.strName, equipTypeName + ": " + objectBase.strName);
				SetItem(item, menu);
			}
			// Focus is moved here because the nested SetItem calls received a Menu and so do not
			// focus themselves.
			FocusCurMenu();
		}
		// A zero mask adds no skill lines, so the loop is skipped.
		if (linkData == 0)
		{
			return;
		}
		// Bit j of linkData maps to index j of the SpiritLayer skill name arrays. For example, a
		// mask of 5 (bits 0 and 2) adds lines for skills 0 and 2, each marked as learned. Only as
		// many bits as the CN array has entries are tested.
		for (int j = 0; j < SpiritLayer.skillArrayCN.Length; j++)
		{
			if (((long)linkData & (1 << j)) != 0L)
			{
				CreateMenu(SpiritLayer.skillArrayCN[j] + "，已学习", SpiritLayer.skillArrayEN[j] + ", learned");
			}
		}
	}

	/// <summary>
	/// Adds every detail line for one item instance. A non-null bMenu is forwarded to the
	/// CreateMenu calls; a null one makes the method focus the current menu itself at the end. The
	/// layout splits on bBagType: 0 and 5 get quality, bonus stats, refine, holes and durability,
	/// while other bag types get bind and fine-quality lines and the plain description.
	/// </summary>
	public void SetItem(ItemClientCmd.stClientObject obj, Menu bMenu = null)
	{
		ObjectBase objectBase = CTableManagerSys.GetObjectBase(obj.dwObjectID);
		CreateMenu(objectBase.strName, objectBase.strName, bMenu);
		CreateMenu("数量" + obj.dwNum, "Amount " + obj.dwNum, bMenu);
		// In this branch, bind codes 1 or 3 mean bound and 4 or 5 mean soul bound; any other code
		// is unbound.
		if (objectBase.bBagType == 0 || objectBase.bBagType == 5)
		{
			if (obj.bind == 1 || obj.bind == 3)
			{
				CreateMenu("已绑定", "Bound", bMenu);
			}
			else if (obj.bind == 4 || obj.bind == 5)
			{
				CreateMenu("已灵魂绑定", "Soul Bound", bMenu);
			}
			else
			{
				CreateMenu("未绑定", "Unbound", bMenu);
			}
		}
		else
		{
			// In this branch, codes 4 and 5 fall through to unbound. Code 3 yields both the bound
			// line and the fine-quality line below, because the two tests are independent.
			if (obj.bind == 1 || obj.bind == 3)
			{
				CreateMenu("已绑定", "Bound", bMenu);
			}
			else
			{
				CreateMenu("未绑定", "Unbound", bMenu);
			}
			if (obj.bind == 2 || obj.bind == 3)
			{
				CreateMenu("精品", "Delicately", bMenu);
			}
		}
		if (objectBase.dwCharType > 0)
		{
			// The faction card row is looked up by doubling dwCharType and truncating to a byte,
			// so dwCharType 3 reads card 6.
			string strName = CTableManagerSys.GetCardBase((byte)(objectBase.dwCharType * 2)).strName;
			CreateMenu("门派限制：" + strName, "Faction limit: " + strName, bMenu);
		}
		// Bit 0 of dwUseType with a minimum above level 1 gives a use-level line. Otherwise types
		// 201 to 216 except 211, and 222 to 224, get a wearing-level line. At most one of the two
		// appears.
		if ((objectBase.dwUseType & 1) != 0 && objectBase.dwMinLevel > 1)
		{
			CreateMenu("使用需要等级" + objectBase.dwMinLevel, "Using need level " + objectBase.dwMinLevel, bMenu);
		}
		else if ((objectBase.dwType >= 201 && objectBase.dwType <= 216 && objectBase.dwType != 211) || (objectBase.dwType == 223 || objectBase.dwType == 224 || objectBase.dwType == 222))
		{
			CreateMenu("穿戴等级" + objectBase.dwMinLevel, "Wearing level " + objectBase.dwMinLevel, bMenu);
		}
		// Only object 6158 gets a weight line, read from dur in tenths: a dur of 25 reads 2.5 kg.
		// G7 keeps up to seven significant digits.
		if (objectBase.dwID == 6158)
		{
			CreateMenu("重量：" + ((float)obj.dur * 0.1f).ToString("G7") + "千克", "Weight: " + ((float)obj.dur * 0.1f).ToString("G7") + " kg");
		}
		// Bag types other than 0 and 5 end with their description. The else branch handles bag
		// types 0 and 5.
		if (objectBase.bBagType != 0 && objectBase.bBagType != 5)
		{
			CreateMenu(objectBase.strDesc, objectBase.strDesc, bMenu);
			if (bMenu == null)
			{
				FocusCurMenu();
			}
		}
		else
		{
			// GetStateStr turns the rarity sign into the quality text used in both languages.
			string stateStr = GlobalData.GetInstance.GetStateStr(objectBase.dwRareSign);
			CreateMenu("品阶" + stateStr, "Quality " + stateStr, bMenu);
			// text and text2 gather the Chinese and English bonus fragments, each fragment
			// starting with a separator, so one spoken line lists every bonus. Both stay null when
			// no bonus applies.
			string text = null;
			string text2 = null;
			// The first four flat bonuses are shown when non-zero; every later bonus needs a
			// positive value.
			if (obj.maxhp != 0)
			{
				text = text + "，生命+" + obj.maxhp;
				text2 = text2 + ",hp + " + obj.maxhp;
			}
			if (obj.atk != 0)
			{
				text = text + "，攻击+" + obj.atk;
				text2 = text2 + ",attack + " + obj.atk;
			}
			if (obj.pdef != 0)
			{
				text = text + "，物防+" + obj.pdef;
				text2 = text2 + ",physical defence + " + obj.pdef;
			}
			if (obj.mdef != 0)
			{
				text = text + "，法防+" + obj.mdef;
				text2 = text2 + ",magical defence + " + obj.mdef;
			}
			if (obj.atrating > 0)
			{
				text = text + "，命中+" + obj.atrating;
				text2 = text2 + ",hit rate + " + obj.atrating;
			}
			if (obj.akdodge > 0)
			{
				text = text + "，躲避+" + obj.akdodge;
				text2 = text2 + ",avoid + " + obj.akdodge;
			}
			if (obj.hpr > 0)
			{
				text = text + "，生命回复+" + obj.hpr;
				text2 = text2 + ",hp recover + " + obj.hpr;
			}
			if (obj.bang > 0)
			{
				text = text + "，暴击+" + obj.bang;
				text2 = text2 + ",crit + " + obj.bang;
			}
			if (obj.bangdef > 0)
			{
				text = text + "，暴击抗性+" + obj.bangdef;
				text2 = text2 + ",crit resistance + " + obj.bangdef;
			}
			if (obj.xiXue > 0)
			{
				text = text + "，吸血+" + obj.xiXue;
				text2 = text2 + ",hp suck + " + obj.xiXue;
			}
			if (obj.hitRecovery > 0)
			{
				text = text + "，击中回复+" + obj.hitRecovery;
				text2 = text2 + ",hit recovery + " + obj.hitRecovery;
			}
			if (obj.alldef > 0)
			{
				text = text + "，伤害减免+" + obj.alldef;
				text2 = text2 + ",damage resistance + " + obj.alldef;
			}
			if (obj.ignorepdef > 0)
			{
				text = text + "，物理穿透+" + obj.ignorepdef;
				text2 = text2 + ",ignore physical defence + " + obj.ignorepdef;
			}
			if (obj.ignoremdef > 0)
			{
				text = text + "，法术穿透+" + obj.ignoremdef;
				text2 = text2 + ",ignore magical defence + " + obj.ignoremdef;
			}
			if (obj.npcdamage > 0)
			{
				text = text + "，猎魔等级+" + obj.npcdamage;
				text2 = text2 + ",monster damage level + " + obj.npcdamage;
			}
			if (obj.npcdefence > 0)
			{
				text = text + "，御魔等级+" + obj.npcdefence;
				text2 = text2 + ",monster defence level + " + obj.npcdefence;
			}
			if (obj.qipo > 0)
			{
				text = text + "，气魄+" + obj.qipo;
				text2 = text2 + ",boldness + " + obj.qipo;
			}
			if (obj.hpaddupa > 0)
			{
				text = text + "，治疗效果+" + obj.hpaddupa;
				text2 = text2 + ",treatment effect + " + obj.hpaddupa;
			}
			if (obj.hpaddupd > 0)
			{
				text = text + "，受治疗效果+" + obj.hpaddupd;
				text2 = text2 + ",treated effect + " + obj.hpaddupd;
			}
			if (obj.dpddam > 0)
			{
				text = text + "，物理伤害减免+" + obj.dpddam;
				text2 = text2 + ",physical damage resistance + " + obj.dpddam;
			}
			if (obj.dmddam > 0)
			{
				text = text + "，法术伤害减免+" + obj.dmddam;
				text2 = text2 + ",magical damage resistance + " + obj.dmddam;
			}
			// Rate fields are stored in tenths of a percent, so 25 is shown as 2.5%.
			if (obj.totalmaxhprate > 0)
			{
				text = text + "，生命+" + ((float)obj.totalmaxhprate / 10f) + "%";
				text2 = text2 + ",hp + " + ((float)obj.totalmaxhprate / 10f) + "%";
			}
			if (obj.totalpdamrate > 0)
			{
				text = text + "，攻击+" + ((float)obj.totalpdamrate / 10f) + "%";
				text2 = text2 + ",attack + " + ((float)obj.totalpdamrate / 10f) + "%";
			}
			if (obj.totalpdefrate > 0)
			{
				text = text + "，物理防御+" + ((float)obj.totalpdefrate / 10f) + "%";
				text2 = text2 + ",physical defence + " + ((float)obj.totalpdefrate / 10f) + "%";
			}
			if (obj.totalmdefrate > 0)
			{
				text = text + "，法术防御+" + ((float)obj.totalmdefrate / 10f) + "%";
				text2 = text2 + ",magical defence + " + ((float)obj.totalmdefrate / 10f) + "%";
			}
			if (obj.incgold > 0)
			{
				text = text + "，仙币掉落+" + obj.incgold;
				text2 = text2 + ",gold drop + " + obj.incgold;
			}
			if (obj.mf > 0)
			{
				text = text + "，物品掉落+" + obj.mf;
				text2 = text2 + ",prop drop + " + obj.mf;
			}
			if (obj.mvspeed > 0)
			{
				text = text + "，移动速度+" + obj.mvspeed;
				text2 = text2 + ",move speed + " + obj.mvspeed;
			}
			// Fly and swim speeds are stored in thousandths, so 1500 reads as 1.5.
			if (obj.flySpeed > 0)
			{
				text = text + "，飞行速度：" + ((float)obj.flySpeed * 0.001f).ToString("G7");
				text2 = text2 + ",fly speed: " + ((float)obj.flySpeed * 0.001f).ToString("G7");
			}
			if (obj.swimSpeed > 0)
			{
				text = text + "，游泳速度：" + ((float)obj.swimSpeed * 0.001f).ToString("G7");
				text2 = text2 + ",swim speed: " + ((float)obj.swimSpeed * 0.001f).ToString("G7");
			}
			if (obj.dpdefvalue > 0)
			{
				text = text + "，物理穿刺：" + obj.dpdefvalue;
				text2 = text2 + ",Ignore physical defence: " + obj.dpdefvalue;
			}
			if (obj.dmdefvalue > 0)
			{
				text = text + "，法术穿刺：" + obj.dmdefvalue;
				text2 = text2 + ",Ignore magical defence: " + obj.dmdefvalue;
			}
			// Remove(0, 1) drops the leading separator from both strings. The two strings are
			// built in step, so text2 is non-null whenever text is.
			if (text != null)
			{
				CreateMenu(text.Remove(0, 1), text2.Remove(0, 1), bMenu);
			}
			// Refine, hole, durability and maker lines apply only to types 201 to 208 and 222 to
			// 224.
			if ((objectBase.dwType >= 201 && objectBase.dwType <= 208) || (objectBase.dwType == 223 || objectBase.dwType == 224 || objectBase.dwType == 222))
			{
				CreateMenu("精炼" + obj.upgrade, "refining level " + obj.upgrade, bMenu);
				// Refine bonuses are collected like the base bonuses, with the same
				// leading-separator trim.
				string text3 = null;
				string text4 = null;
				if (obj.star_maxhp != 0)
				{
					text3 = text3 + "，精炼生命+" + obj.star_maxhp;
					text4 = text4 + ",refine hp + " + obj.star_maxhp;
				}
				if (obj.star_atk != 0)
				{
					text3 = text3 + "，精炼攻击+" + obj.star_atk;
					text4 = text4 + ",refine attack + " + obj.star_atk;
				}
				if (obj.star_pdef != 0)
				{
					text3 = text3 + "，精炼物防+" + obj.star_pdef;
					text4 = text4 + ",refine physical defence + " + obj.star_pdef;
				}
				if (obj.star_mdef != 0)
				{
					text3 = text3 + "，精炼法防+" + obj.star_mdef;
					text4 = text4 + ",refine magical defence + " + obj.star_mdef;
				}
				if (obj.star_qipo != 0)
				{
					text3 = text3 + "，精炼气魄+" + obj.star_qipo;
					text4 = text4 + ",refine boldness + " + obj.star_qipo;
				}
				if (text3 != null)
				{
					CreateMenu(text3.Remove(0, 1), text4.Remove(0, 1), bMenu);
				}
				// Within this block, the test admits all of types 201 to 208, but admits 222 to
				// 224 only at minimum level 90 or above.
				if (objectBase.dwType < 222 || (objectBase.dwType < 225 && objectBase.dwMinLevel >= 90))
				{
					// Soul-bound items (bind 4 or 5) list four hole slots and all others list
					// three, so hole must hold at least that many entries.
					int num = ((obj.bind == 4 || obj.bind == 5) ? 4 : 3);
					for (int i = 0; i < num; i++)
					{
						// A hole value of 0 and a value of uint.MaxValue are the two special
						// states. Any other value keeps only its low 16 bits as the inlaid object
						// ID, so 65536 + 3001 looks up object 3001.
						if (obj.hole[i] == 0)
						{
							CreateMenu("孔" + (i + 1) + "未开启", "Hole " + (i + 1) + " is unlocked", bMenu);
						}
						else if (obj.hole[i] == uint.MaxValue)
						{
							CreateMenu("孔" + (i + 1) + "未镶嵌", "Hole " + (i + 1) + " is unInlayed", bMenu);
						}
						else
						{
							ObjectBase objectBase2 = CTableManagerSys.GetObjectBase(obj.hole[i] & 0xFFFF);
							CreateMenu("孔" + (i + 1) + objectBase2.strName + "，" + objectBase2.strDesc, "Hole " + (i + 1) + " " + objectBase2.strName + ", " + objectBase2.strDesc, bMenu);
						}
					}
				}
				if (obj.maxdur > 0)
				{
					CreateMenu("耐久" + obj.dur + "，上限" + obj.maxdur, "Durability " + obj.dur + ",Max durability" + obj.maxdur, bMenu);
				}
				if (!string.IsNullOrEmpty(obj.maker))
				{
					CreateMenu(obj.maker + "制作", "Made by " + obj.maker, bMenu);
				}
			}
			// Types 212 to 216 are war spirits. They show the wear level, upgrade, maxdur as star
			// level, an element slot chosen by type and a skill line. Every other type in this
			// branch ends with its description instead.
			if (objectBase.dwType >= 212 && objectBase.dwType <= 216)
			{
				CreateMenu("战灵穿戴等级" + objectBase.dwMinLevel, "Spirit's level: " + objectBase.dwMinLevel, bMenu);
				CreateMenu("战灵等级" + obj.upgrade, "Spirit's level: " + obj.upgrade, bMenu);
				CreateMenu("战灵星级" + obj.maxdur, "Spirit's star level: " + obj.maxdur, bMenu);
				if (objectBase.dwType == 212)
				{
					CreateMenu("装备部位：雷", "Equip location: Thunder", bMenu);
				}
				else if (objectBase.dwType == 213)
				{
					CreateMenu("装备部位：土", "Equip location: Land", bMenu);
				}
				else if (objectBase.dwType == 214)
				{
					CreateMenu("装备部位：风", "Equip location: Wind", bMenu);
				}
				else if (objectBase.dwType == 215)
				{
					CreateMenu("装备部位：水", "Equip location: Water", bMenu);
				}
				else if (objectBase.dwType == 216)
				{
					CreateMenu("装备部位：火", "Equip location: Fire", bMenu);
				}
				string text5 = "战灵技能未解锁";
				string text6 = "Spirit's skill is locked";
				// The skill is looked up by the row's maxmatk and by maxdur cast to a byte. A null
				// result leaves the locked text in place.
				SkillBase skillBase = CTableManagerSys.GetSkillBase(objectBase.maxmatk, (byte)obj.maxdur);
				if (skillBase != null)
				{
					text5 = $"战灵技能{skillBase.pstrName}，等级{obj.maxdur}，{skillBase.strDesc}";
					text6 = $"Spirit skill: {skillBase.pstrName}, level {obj.maxdur}, {skillBase.strDesc}";
				}
				CreateMenu(text5, text6, bMenu);
			}
			else
			{
				CreateMenu(objectBase.strDesc, objectBase.strDesc, bMenu);
			}
			// Focus is taken only when this call stands alone; a caller that passes bMenu focuses
			// once after all its items.
			if (bMenu == null)
			{
				FocusCurMenu();
			}
		}
	}

	/// <summary>
	/// Maps an equip-type code from 1 to 20 to its name in the active language, chosen by
	/// GlobalBehaviour.UseEnglish. Any other code returns null.
	/// </summary>
	private string GetEquipTypeName(byte type)
	{
		string text = null;
		string text2 = null;
		switch (type)
		{
		case 1:
			text = "武器";
			text2 = "Weapon";
			break;
		case 2:
			text = "法宝";
			text2 = "Magic";
			break;
		case 3:
			text = "衣服";
			text2 = "Clothes";
			break;
		case 4:
			text = "头饰";
			text2 = "Headwear";
			break;
		case 5:
			text = "鞋子";
			text2 = "Shoes";
			break;
		case 6:
			text = "手镯";
			text2 = "Bracelet";
			break;
		case 7:
			text = "项链";
			text2 = "Necklace";
			break;
		case 8:
			text = "戒指";
			text2 = "Ring";
			break;
		case 9:
			text = "飞行器";
			text2 = "Aircraft";
			break;
		case 10:
			text = "避水珠";
			text2 = "Water proof bead ";
			break;
		case 11:
			text = "战灵·雷";
			text2 = "War spirit of thunder";
			break;
		case 12:
			text = "战灵·土";
			text2 = "War spirit of earth";
			break;
		case 13:
			text = "战灵·风";
			text2 = "War spirit of wind";
			break;
		case 14:
			text = "战灵·水";
			text2 = "War spirit of water";
			break;
		case 15:
			text = "战灵·火";
			text2 = "War spirit of fire";
			break;
		case 16:
			text = "披风";
			text2 = "Cloak";
			break;
		case 17:
			text = "令牌";
			text2 = "Token";
			break;
		case 18:
			text = "徽章";
			text2 = "Badge";
			break;
		case 19:
			text = "驭兽令";
			text2 = "Tamer token";
			break;
		case 20:
			text = "圣器";
			text2 = "Sacred instrument";
			break;
		}
		if (!GlobalBehaviour.GetInstance.UseEnglish)
		{
			return text;
		}
		return text2;
	}

	/// <summary>
	/// Describes an item from its table row alone, with no instance data, so no bind state, count
	/// or rolled stats appear. All lines are created without a parent Menu, and focus is taken at
	/// the end.
	/// </summary>
	public void SetItem(ObjectBase obj)
	{
		// A non-zero equip type names the slot. Otherwise the bag type gives a category, and every
		// bag type above 4 is reported as war spirit.
		if (obj.dwEquipType > 0)
		{
			string equipTypeName = GetEquipTypeName(obj.dwEquipType);
			CreateMenu("装备位置：" + equipTypeName, "Equipment location :" + equipTypeName);
		}
		else
		{
			string text;
			string text2;
			if (obj.bBagType == 0)
			{
				text = "装备";
				text2 = "equipment";
			}
			else if (obj.bBagType == 1)
			{
				text = "可使用道具";
				text2 = "available props";
			}
			else if (obj.bBagType == 2)
			{
				text = "药品";
				text2 = "drug";
			}
			else if (obj.bBagType == 3)
			{
				text = "材料";
				text2 = "material";
			}
			else if (obj.bBagType == 4)
			{
				text = "魂石";
				text2 = "Spirit Stone";
			}
			else
			{
				text = "战灵";
				text2 = "War spirit";
			}
			CreateMenu("物品类型：" + text, "Item type :" + text2);
		}
		if (obj.dwCharType != 0)
		{
			string strName = CTableManagerSys.GetCardBase((byte)(obj.dwCharType * 2)).strName;
			CreateMenu("门派限制：" + strName, "Occupational restrictions" + strName);
		}
		if (obj.dwMinLevel > 0)
		{
			CreateMenu("最低使用等级：" + obj.dwMinLevel, "Minimum Level of Use " + obj.dwMinLevel);
		}
		// A positive use interval is formatted by CGameTime.GetTimeRemain.
		if (obj.dwIntervalTime > 0)
		{
			string timeRemain = CGameTime.Instance.GetTimeRemain(obj.dwIntervalTime);
			string text3 = "使用间隔：" + timeRemain;
			string text4 = "Use interval : " + timeRemain;
			CreateMenu(text3, text4);
		}
		string text5 = null;
		string text6 = null;
		// At most one extra line depends on dwType. Pet skill books show a grade from maxmp,
		// stones show life from maxmatk, and types 212 to 216 show the passive skill found by
		// maxmp at level 1.
		switch ((ItemClientCmd.enumItemType)obj.dwType)
		{
		case ItemClientCmd.enumItemType.eItemType_petSkillBook:
			if (obj.maxmp > 0)
			{
				text5 = $"等阶：{obj.maxmp}";
				text6 = $"Grade :{obj.maxmp}";
			}
			break;
		case ItemClientCmd.enumItemType.eItemType_Stone:
			if (obj.maxmatk > 0)
			{
				text5 = $"生命 +{obj.maxmatk}";
				text6 = $"Life +{obj.maxmatk}";
			}
			break;
		default:
			// Subtracting 212 and comparing as unsigned checks the range 212 to 216 in one step:
			// values below 212 become very large numbers and fail the test.
			if ((uint)(obj.dwType - 212) <= 4u && obj.maxmp > 0)
			{
				text5 = $"被动技能：{CTableManagerSys.GetSkillBase(obj.maxmp, 1).pstrName}";
				text6 = $"Passive skill : {CTableManagerSys.GetSkillBase(obj.maxmp, 1).pstrName}";
			}
			break;
		}
		// text5 stays null unless a case above set it, and in that case no extra line is created.
		if (!string.IsNullOrEmpty(text5))
		{
			CreateMenu($"{text5}", $"{text6}");
		}
		CreateMenu(obj.strDesc, obj.strDesc);
		FocusCurMenu();
	}

	/// <summary>
	/// With one pet, its details are created flat. With several, each pet gets a header built from
	/// its nickname with the table name in parentheses, or from the table name alone when the
	/// nickname is empty, and its details go under that header. Focus moves once at the end in both
	/// cases.
	/// </summary>
	public void SetPet(dreamland.Pet[] pets)
	{
		if (pets.Length == 1)
		{
			SetPet(pets[0]);
		}
		else
		{
			for (int i = 0; i < pets.Length; i++)
			{
				dreamland.Pet pet = pets[i];
				NpcBase npcBase = CTableManagerSys.GetNpcBase((uint)pet.npc_id);
				string text = ((!string.IsNullOrEmpty(pet.name)) ? (pet.name + " (" + npcBase.strName + ")") : npcBase.strName);
				Menu menu = CreateMenu(text, text);
				SetPet(pet, menu);
			}
		}
		FocusCurMenu();
	}

	/// <summary>
	/// Builds one pet's details: a summary line, then Attribute info and Talent info groups whose
	/// lines are created with menu2 and menu3, then the beast-control skill and character lines. It
	/// never focuses.
	/// </summary>
	public void SetPet(dreamland.Pet pet, Menu menu = null)
	{
		NpcBase npcBase = CTableManagerSys.GetNpcBase((uint)pet.npc_id);
		CreateMenu($"宠物名称：{PetLayer.GetPetName(pet)}，原始名称：{npcBase.strName}，{pet.lv}级", $"Pet name: {PetLayer.GetPetName(pet)}, Original name: {npcBase.strName}, Level: {pet.lv}", menu);
		Menu menu2 = CreateMenu("属性信息", "Attribute info", menu);
		CreateMenu($"生命上限{pet.hp}", $"Max HP: {pet.hp}", menu2);
		CreateMenu($"生命回复{pet.auto_restitute_hp}", $"HP resume: {pet.auto_restitute_hp}", menu2);
		CreateMenu($"攻击{pet.atk}", $"Attack: {pet.atk}", menu2);
		CreateMenu($"物理防御{pet.pdef}", $"Physical defence: {pet.pdef}", menu2);
		CreateMenu($"法术防御{pet.mdef}", $"Magical defence: {pet.mdef}", menu2);
		// move_speed is stored in tenths, so 55 reads as 5.5.
		CreateMenu($"移动速度{(float)pet.move_speed * 0.1f:G7}", $"Move speed: {(float)pet.move_speed * 0.1f:G7}", menu2);
		CreateMenu($"气魄{pet.qipo}+{pet.qipo_canpo}", $"Boldness: {pet.qipo} + {pet.qipo_canpo}", menu2);
		// dwAtkInterval is in milliseconds, so 1500 becomes 1.5 seconds.
		float num = (float)npcBase.dwAtkInterval / 1000f;
		CreateMenu($"攻击间隔{num}秒", $"Attack interval: {num} seconds", menu2);
		PetTable pet2 = CTableManagerSys.GetPet((uint)pet.npc_id);
		CreateMenu($"攻击距离{pet2.atkdis}米", $"Attack distance: {pet2.atkdis} meters", menu2);
		// An atktype of 1 reads as physical; every other value is reported as magical.
		CreateMenu($"攻击类型{((pet2.atktype == 1) ? "物理" : "法术")}攻击", $"Attack type: {((pet2.atktype == 1) ? "Physical" : "Magical")} attack", menu2);
		Menu menu3 = CreateMenu("资质信息", "Talent info", menu);
		CreateMenu($"生命资质{pet.talent_hp}", $"HP talent: {pet.talent_hp}", menu3);
		CreateMenu($"攻击资质{pet.talent_atk}", $"Attack talent: {pet.talent_atk}", menu3);
		CreateMenu($"防御资质{pet.talent_def}", $"Defence talent: {pet.talent_def}", menu3);
		CreateMenu($"速度资质{pet.talent_speed}", $"Speed talent: {pet.talent_speed}", menu3);
		// Total talent is the plain sum of the four talents, for example 100 + 120 + 90 + 110 =
		// 420.
		int num2 = pet.talent_hp + pet.talent_atk + pet.talent_def + pet.talent_speed;
		CreateMenu($"总资质{num2}", $"Total talent: {num2}", menu3);
		// Only the first beast-control skill is shown. An empty list, or a zero ID in that first
		// slot, reports none.
		if (pet.skill_yushou.Count == 0 || pet.skill_yushou[0] == 0)
		{
			CreateMenu("驭兽技能：无", "Beast control skill: Empty", menu);
		}
		else
		{
			SkillBase skillBase = CTableManagerSys.GetSkillBase((uint)pet.skill_yushou[0]);
			CreateMenu($"驭兽技能：{skillBase.pstrName},{skillBase.strDesc}", $"Beast control skill: {skillBase.pstrName}, {skillBase.strDesc}", menu);
		}
		SkillBase petCharacter = PetLayer.getPetCharacter(pet.character);
		CreateMenu($"性格：{petCharacter.pstrName},{petCharacter.strDesc}", $"Character type: {petCharacter.pstrName}, {petCharacter.strDesc}", menu);
	}

	/// <summary>
	/// data packs the quest ID in its high 16 bits and a 1-based description index in its low 8
	/// bits, so 5 × 65536 + 2 selects quest 5 and its second description. A quest that is not
	/// found, or an index past the list, speaks an error and destroys this layer's GameObject.
	/// </summary>
	public void SetQuest(string chat, uint data)
	{
		ushort num = (ushort)(data >> 16);
		byte b = (byte)(data & 0xFF);
		QuestElement xmlRecord = CTableManagerSys.GetInstance.GetXmlRecord<QuestElement>(num);
		if (xmlRecord != null && b <= xmlRecord.mQDescriptionList.Count)
		{
			QDescription qDescription = xmlRecord.mQDescriptionList[b - 1];
			CreateMenu("任务名称：" + xmlRecord.mName, "Task name: " + xmlRecord.mName);
			string text = string.Empty;
			string text2 = string.Empty;
			// Only the first colon splits chat. Without a colon both parts stay empty, and nothing
			// is appended to the goal and description lines.
			if (!string.IsNullOrEmpty(chat))
			{
				int num2 = chat.IndexOf(':');
				if (num2 >= 0)
				{
					text2 = chat.Substring(num2 + 1);
					text = chat.Substring(0, num2);
				}
			}
			CreateMenu("任务目标：" + qDescription.shorttext + text2, "Task goal: " + qDescription.shorttext + text2);
			CreateMenu("任务描述：" + qDescription.text + text2, "Task description: " + qDescription.text + text2);
			// The part before the colon becomes a remaining-time line only when it parses as an
			// unsigned integer, which GetSecStamp then formats.
			if (text.Length > 0)
			{
				uint result = 0u;
				if (uint.TryParse(text, out result))
				{
					CreateMenu("剩余时间：" + CGameTime.Instance.GetSecStamp(result, false), "Remain time: " + CGameTime.Instance.GetSecStamp(result, false));
				}
			}
		}
		else
		{
			GlobalBehaviour.GetInstance.PlayMsgTts("任务不存在", "The task does not exist.");
			Object.Destroy(base.gameObject);
		}
		FocusCurMenu();
	}

	/// <summary>
	/// Lists every combat stat in data, then the four weishi lines. It then computes attack and
	/// survival scores against players and against monsters from the same stats, and reports each
	/// pair with its total.
	/// </summary>
	public void SetFightAttr(ChatClientCmd.FightAttr data)
	{
		CreateMenu("生命上限" + data.maxhp, "Max HP: " + data.maxhp);
		CreateMenu("生命回复" + data.resumehp, "HP resume: " + data.resumehp);
		CreateMenu("攻击" + data.atk, "Attack: " + data.atk);
		CreateMenu("物理防御" + data.pdef, "Physical defence: " + data.pdef);
		CreateMenu("法术防御" + data.mdef, "magical defence: " + data.mdef);
		// ignorepdef and ignoremdef are tenths of a percent, so 125 reads as 12.5; each is shown
		// beside its flat penetration value.
		CreateMenu($"物理穿透百分之{(float)data.ignorepdef / 10f} 加 {data.dpdefvalue}", $"Ignore physical defence: {(float)data.ignorepdef / 10f} percent and {data.dpdefvalue}");
		CreateMenu($"法术穿透百分之{(float)data.ignoremdef / 10f} 加 {data.dmdefvalue}", $"Ignore magical defence: {(float)data.ignoremdef / 10f} percent and {data.dmdefvalue}");
		CreateMenu("命中" + data.atrating, "Hit rate: " + data.atrating);
		CreateMenu("躲避" + data.akdodge, "Avoid: " + data.akdodge);
		CreateMenu("暴击" + data.bang, "Crit: " + data.bang);
		CreateMenu("暴击抗性" + data.bangdef, "Crit resistance: " + data.bangdef);
		CreateMenu("击破" + data.jiPo, "Break: " + data.jiPo);
		CreateMenu("格挡" + data.geDang, "Block: " + data.geDang);
		CreateMenu("精神" + data.jingShen, "Mind: " + data.jingShen);
		CreateMenu("意志" + data.yiZhi, "Will: " + data.yiZhi);
		CreateMenu("吸血" + data.xiXue, "HP suck: " + data.xiXue);
		CreateMenu("猎魔等级" + data.npcdamage, "Monster damage level: " + data.npcdamage);
		CreateMenu("御魔等级" + data.npcdefence, "Monster defence level: " + data.npcdefence);
		CreateMenu("气魄" + data.qipo, "Boldness: " + data.qipo);
		string weishiValue = RoleAttrLayer.GetWeishiValue(data.weiShi[0]);
		CreateMenu($"仙道威势{data.weiShi[0]}重，无视神霄和鹤鸣门派玩家{weishiValue}%的气魄", $"Sendoh power: {data.weiShi[0]}, ignore {weishiValue}% Boldness of players from Shenxiao and Heming faction");
		weishiValue = RoleAttrLayer.GetWeishiValue(data.weiShi[1]);
		CreateMenu($"佛道威势{data.weiShi[1]}重，无视普陀和镇魔门派玩家{weishiValue}%的气魄", $"Buddhism power: {data.weiShi[1]}, ignore {weishiValue}% Boldness of players from Putuo and Zhenmo faction");
		weishiValue = RoleAttrLayer.GetWeishiValue(data.weiShi[2]);
		CreateMenu($"武道威势{data.weiShi[2]}重，无视偃师和血辰门派玩家{weishiValue}%的气魄", $"Wu power: {data.weiShi[2]}, ignore {weishiValue}% Boldness of players from Yanshi and Xuechen faction");
		weishiValue = RoleAttrLayer.GetWeishiValue(data.weiShi[3]);
		CreateMenu($"神道威势{data.weiShi[3]}重，无视风扬和蛇蟠门派玩家{weishiValue}%的气魄", $"God power: {data.weiShi[3]}, ignore {weishiValue}% Boldness of players from Fengyang and Shepan faction");
		// num builds a boldness multiplier from the four weishi tiers. Each tier n adds n(n+1)/2 ×
		// 0.00025, so tier 4 adds 10 × 0.00025 = 0.0025. The integer division is exact, because
		// n(n+1) is always even.
		float num = 0f;
		for (int i = 0; i < 4; i++)
		{
			int num2 = data.weiShi[i];
			num += (float)(num2 * (num2 + 1) / 2) * 0.1f * 0.25f * 0.01f;
		}
		// num3 adds 1.25 boldness per level across all eight bagua entries, so eight levels of 2
		// give 16 × 1.25 = 20.
		float num3 = 0f;
		for (int j = 0; j < 8; j++)
		{
			int num4 = data.baGua[j];
			num3 += (float)num4 * 1.25f;
		}
		// Effective boldness is base qipo raised by the weishi multiplier and then by the bagua
		// bonus, each truncated to int. For example, qipo 1000 with num 0.0025 and num3 20 gives
		// 1000 + 2 + 20 = 1022.
		int num5 = data.qipo;
		num5 += (int)((float)num5 * num);
		num5 += (int)num3;
		// Attack score = (atk + half the flat penetrations + atk × summed percent penetration ×
		// 0.0005) × ((bang + atrating) × 0.001 + (jiPo + jingShen) × 0.0005) × (1 + boldness ×
		// 0.001). With atk 1000, bang + atrating 1000, the other terms zero and boldness 1000, it
		// gives 1000 × 1.0 × 2.0 = 2000.
		int num6 = (int)(((double)data.atk + ((double)data.dpdefvalue + (double)data.dmdefvalue) * 0.5 + (double)data.atk * ((double)data.ignorepdef + (double)data.ignoremdef) * 0.0005) * (((double)data.bang + (double)data.atrating) * 0.001 + ((double)data.jiPo + (double)data.jingShen) * 0.0005) * (1.0 + (double)num5 * 0.001));
		// Survival score = (maxhp / 16 + half of both defences) × (1 + 5 × resumehp / maxhp +
		// (akdodge + bangdef) × 0.001 + (geDang + yiZhi) × 0.0005) × (1 + boldness × 0.001). With
		// maxhp 16000, defences totalling 2000, resumehp 320, other terms zero and boldness 1000,
		// it gives 2000 × 1.1 × 2.0 = 4400.
		int num7 = (int)(((double)data.maxhp * 0.0625 + ((double)data.pdef + (double)data.mdef) * 0.5) * (1f + (float)data.resumehp * 5f / (float)data.maxhp + ((double)data.akdodge + (double)data.bangdef) * 0.001 + ((double)data.geDang + (double)data.yiZhi) * 0.0005) * (1.0 + (double)num5 * 0.001));
		CreateMenu($"玩家对战攻击评分{num6}，生存评分{num7}，总评分{num6 + num7}", $"Player combat Aggressiveness: {num6}, Survivability: {num7}, Total effectiveness: {num6 + num7}");
		// The monster scores reuse both formulas but replace the boldness factor with npcdamage
		// for attack and npcdefence for survival.
		num6 = (int)(((double)data.atk + ((double)data.dpdefvalue + (double)data.dmdefvalue) * 0.5 + (double)data.atk * ((double)data.ignorepdef + (double)data.ignoremdef) * 0.0005) * (((double)data.bang + (double)data.atrating) * 0.001 + ((double)data.jiPo + (double)data.jingShen) * 0.0005) * (1.0 + (double)data.npcdamage * 0.001));
		num7 = (int)(((double)data.maxhp * 0.0625 + ((double)data.pdef + (double)data.mdef) * 0.5) * (1f + (float)data.resumehp * 5f / (float)data.maxhp + ((double)data.akdodge + (double)data.bangdef) * 0.001 + ((double)data.geDang + (double)data.yiZhi) * 0.0005) * (1.0 + (double)data.npcdefence * 0.001));
		CreateMenu($"怪物对战攻击评分{num6}，生存评分{num7}，总评分{num6 + num7}", $"Monster combat Aggressiveness: {num6}, Survivability: {num7}, Total effectiveness: {num6 + num7}");
		FocusCurMenu();
	}

	/// <summary>
	/// moneyInfo needs at least six entries. Indexes 3 and 5 are debts and appear only when
	/// non-zero; the other four always appear.
	/// </summary>
	public void SetMoneyInfo(uint[] moneyInfo)
	{
		CreateMenu("仙石" + moneyInfo[0], "Diamond " + moneyInfo[0]);
		CreateMenu("仙币" + moneyInfo[1], "Gold " + moneyInfo[1]);
		CreateMenu("通宝" + moneyInfo[2], "Currency " + moneyInfo[2]);
		if (moneyInfo[3] > 0)
		{
			CreateMenu("通宝负债" + moneyInfo[3], "Currency Debt " + moneyInfo[3]);
		}
		CreateMenu("灵石" + moneyInfo[4], "Ingot " + moneyInfo[4]);
		if (moneyInfo[5] > 0)
		{
			CreateMenu("灵石负债" + moneyInfo[5], "Ingot Debt " + moneyInfo[5]);
		}
		FocusCurMenu();
	}

	/// <summary>
	/// Each mount's shown move speed is its table base speed plus the maxSpeed value from the
	/// server record. The table's own maxSpeed is shown separately as the maximum.
	/// </summary>
	public void SetHorse(PetClientCmd.stHorseInfo[] horseList)
	{
		for (int i = 0; i < horseList.Length; i++)
		{
			HorseTable horse = CTableManagerSys.GetHorse(horseList[i].horse);
			string text = $"{horse.name}，移动速度{horse.speed + horseList[i].maxSpeed}，最大移动速度{horse.maxSpeed}，{horse.des}";
			string text2 = $"{horse.name}, move speed {horse.speed + horseList[i].maxSpeed}, max move speed{horse.maxSpeed}, {horse.des}";
			CreateMenu(text, text2);
		}
		FocusCurMenu();
	}

	/// <summary>
	/// Each horoscopy entry becomes one line. The first three are main stars numbered 1 to 3, and
	/// the rest are deputy stars numbered from 1. Main-star levels count double toward a total, and
	/// that total picks the state tier.
	/// </summary>
	public void SetAstrolable(dreamland.AstrolabeSave astrolabe)
	{
		ushort num = 0;
		byte b = 0;
		for (int i = 0; i < astrolabe.horoscopy.Count; i++)
		{
			string text = null;
			string text2 = null;
			if (i < 3)
			{
				text = "主星位" + (i + 1);
				text2 = "Main star " + (i + 1);
			}
			else
			{
				text = "副星位" + (i - 2);
				text2 = "Deputy star " + (i - 2);
			}
			dreamland.Horoscopy horoscopy = astrolabe.horoscopy[i];
			ushort num2 = (ushort)horoscopy.level;
			if (i < 3)
			{
				num2 = (ushort)(num2 * 2);
			}
			// For example, three main stars at level 50 and two deputies at level 10 give 300 + 20
			// = 320.
			num = (ushort)(num + num2);
			string text3 = text;
			text = text3 + "，等级" + horoscopy.level;
			text3 = text2;
			text2 = text3 + ", level " + horoscopy.level;
			if (horoscopy.fightValue == null || horoscopy.fightValue.Count == 0)
			{
				text += "，属性无";
				text2 += ", no attribute";
			}
			else
			{
				for (int j = 0; j < horoscopy.fightValue.Count; j++)
				{
					dreamland.FightValue fightValue = horoscopy.fightValue[j];
					// Each fight value grows by 5% per level above 1, so a value of 100 at level
					// 11 gives 100 × 1.5 = 150, truncated to int.
					int num3 = (int)((float)fightValue.value * (1f + (float)(horoscopy.level - 1) * 0.05f));
					// The type code is cast to the CN or EN enum, so the enum member's name is
					// what the interpolation writes.
					text += $"，{(AstrolabeLayer.eAttrFightCN)fightValue.type}加{num3}";
					text2 += $", {(AstrolabeLayer.eAttrFightEN)fightValue.type} + {num3}";
				}
				text += "，基础属性：";
				text2 += ", Basic attribute: ";
				AstrolabeLayer.GetHoroscopyStr(horoscopy, ref text, ref text2);
			}
			if (horoscopy.skillId > 0)
			{
				SkillBase skillBase = CTableManagerSys.GetSkillBase((uint)horoscopy.skillId);
				if (skillBase != null)
				{
					text = $"{text}，{skillBase.pstrName}，{skillBase.strDesc}";
					text2 = $"{text2}, {skillBase.pstrName}, {skillBase.strDesc}";
				}
			}
			CreateMenu(text, text2);
		}
		// Tier thresholds: a total below 320 is tier 0; 320, 520, 700, 860, 1000 and 1120 start
		// tiers 1 to 6; 1220 or more is tier 7. The 320 example above lands in tier 1.
		if (num < 320)
		{
			b = 0;
		}
		else if (num < 520)
		{
			b = 1;
		}
		else if (num < 700)
		{
			b = 2;
		}
		else if (num < 860)
		{
			b = 3;
		}
		else if (num < 1000)
		{
			b = 4;
		}
		else if (num < 1120)
		{
			b = 5;
		}
		else if (num < 1220)
		{
			b = 6;
		}
		else
		{
			b = 7;
		}
		CreateMenu($"星盘境界等级{(int)b}，星位总等级{num}", $"Astrolabe state level: {(int)b}, Total of Stars level: {num}");
		FocusCurMenu();
	}

	/// <summary>
	/// Index i of jingmai selects the matching name and attribute entries in JingMaiLayer, and
	/// GetAttrPlus gives the bonus for that meridian at level b. Level 12 or above adds a
	/// highest-level note.
	/// </summary>
	public void SetJingMai(byte[] jingmai)
	{
		for (int i = 0; i < jingmai.Length; i++)
		{
			byte b = jingmai[i];
			CreateMenu($"{JingMaiLayer.arrMaiStrCn[i]}{b}级，{JingMaiLayer.arrAttrCn[i]}加{JingMaiLayer.GetAttrPlus(i, b)}{((b >= 12) ? "，已达最高等级" : null)}", $"{JingMaiLayer.arrMaiStrEn[i]}: level {b}, {JingMaiLayer.arrAttrEn[i]} + {JingMaiLayer.GetAttrPlus(i, b)}{((b >= 12) ? ", highest level" : null)}");
		}
		FocusCurMenu();
	}

	/// <summary>
	/// The dragon row is fetched by skill ID and the sum of skill and totem levels, so skill level
	/// 5 with totem 2 reads the level-7 row. The line still reports the two levels separately.
	/// </summary>
	public void SetDragon(MapDataClientCmd.stDragonInfo[] dragons)
	{
		for (int i = 0; i < dragons.Length; i++)
		{
			MapDataClientCmd.stDragonInfo stDragonInfo = dragons[i];
			int num = stDragonInfo.skillLevel + stDragonInfo.totemLevel;
			DragonSpirit dragonSp = CTableManagerSys.GetDragonSp(stDragonInfo.skillID, (byte)num);
			CreateMenu($"{dragonSp.strName}，{stDragonInfo.skillLevel}级，图腾附加{stDragonInfo.totemLevel}级，{dragonSp.desc}", $"{dragonSp.strName}, level {stDragonInfo.skillLevel}, totem addition level {stDragonInfo.totemLevel}, {dragonSp.desc}");
		}
		FocusCurMenu();
	}

	/// <summary>
	/// acupoint needs five entries, and each level adds a fixed amount: 108 HP, 6 attack, 3
	/// physical defence, 3 magical defence and 20 boldness. Level 10 of the first point therefore
	/// gives 1080 HP.
	/// </summary>
	public void SetAcupoint(byte[] acupoint)
	{
		CreateMenu($"膻中穴，等级{acupoint[0]}，当前等级增加{108 * acupoint[0]}点生命", $"Shanzhong point, level{acupoint[0]}, add {108 * acupoint[0]} HP");
		CreateMenu($"肩井穴，等级{acupoint[1]}，当前等级增加{6 * acupoint[1]}点攻击", $"Jianjing point, level{acupoint[1]}, add {6 * acupoint[1]} Attack");
		CreateMenu($"天枢穴，等级{acupoint[2]}，当前等级增加{3 * acupoint[2]}点物防", $"Tianshu point, level{acupoint[2]}, add {3 * acupoint[2]} Physical defence");
		CreateMenu($"曲骨穴，等级{acupoint[3]}，当前等级增加{3 * acupoint[3]}点法防", $"Qugu point, level{acupoint[3]}, add {3 * acupoint[3]} Magical defence");
		CreateMenu($"百汇穴，等级{acupoint[4]}，当前等级增加{20 * acupoint[4]}点气魄", $"Baihui point, level{acupoint[4]}, add {20 * acupoint[4]} Boldness");
		FocusCurMenu();
	}

	/// <summary>
	/// The lookup clamps the level to at least 1, so an artifact not yet obtained (lv 0) still
	/// finds a row for its name. Artifacts with no row are skipped.
	/// </summary>
	public void SetArtifact(MapDataClientCmd.stArtiInfo[] artifact)
	{
		for (byte b = 0; b < artifact.Length; b++)
		{
			MapDataClientCmd.stArtiInfo stArtiInfo = artifact[b];
			ShenQi shenQi = CTableManagerSys.GetShenQi(stArtiInfo.id, (byte)Mathf.Max(stArtiInfo.lv, 1));
			if (shenQi == null)
			{
				continue;
			}
			string text = null;
			string text2 = null;
			if (stArtiInfo.lv == 0)
			{
				text = "未获得";
				text2 = "locked";
			}
			else
			{
				text = shenQi.makeStr + "，等级" + stArtiInfo.lv;
				text2 = shenQi.makeStr + ", light " + stArtiInfo.lv;
			}
			CreateMenu($"{shenQi.strName}，{text}", $"{shenQi.strName}, {text2}");
		}
		FocusCurMenu();
	}

	/// <summary>
	/// Skill rows are fetched by ID and level. Range is shown only when above 0, and the interval
	/// only when above 1 ms, converted to seconds so that 1500 reads as 1.5.
	/// </summary>
	public void SetSkill(ItemClientCmd.stSkillInfo[] skills)
	{
		for (byte b = 0; b < skills.Length; b++)
		{
			ItemClientCmd.stSkillInfo stSkillInfo = skills[b];
			SkillBase skillBase = CTableManagerSys.GetSkillBase(stSkillInfo.dwSkillID, stSkillInfo.wdLevel);
			string text = null;
			string text2 = null;
			if (skillBase.dwDis > 0)
			{
				text = text + "，使用距离" + skillBase.dwDis + "米";
				text2 = text2 + ", use distance : " + skillBase.dwDis + " meters";
			}
			if (skillBase.dwIntervalTime > 1)
			{
				text = text + "，使用间隔" + ((float)skillBase.dwIntervalTime * 0.001f).ToString("G7") + "秒";
				text2 = text2 + ", use interval : " + ((float)skillBase.dwIntervalTime * 0.001f).ToString("G7") + " seconds";
			}
			CreateMenu($"{skillBase.pstrName}，{stSkillInfo.wdLevel}级，{skillBase.strDesc}{text}", $"{skillBase.pstrName}, level {stSkillInfo.wdLevel}, {skillBase.strDesc}{text2}");
		}
		FocusCurMenu();
	}

	/// <summary>
	/// Bit b of the mask marks hero card 101 + b. A mask of 9 (bits 0 and 3) lists heroes 101 and
	/// 104. All 32 bits are tested.
	/// </summary>
	public void SetHeros(uint mobaHeroLockInfo)
	{
		for (byte b = 0; b < 32; b++)
		{
			if (((long)mobaHeroLockInfo & (1 << (int)b)) != 0L)
			{
				CardHero cardHero = CTableManagerSys.GetCardHero((byte)(101 + b));
				CreateMenu(cardHero.strName, cardHero.strName);
			}
		}
		FocusCurMenu();
	}

	/// <summary>
	/// Index i picks the zodiac name from ShengXiaoLayer, so shengxiao must be no longer than those
	/// name arrays.
	/// </summary>
	public void SetShengxiao(byte[] shengxiao)
	{
		for (int i = 0; i < shengxiao.Length; i++)
		{
			byte b = shengxiao[i];
			CreateMenu($"{ShengXiaoLayer.names[i]}{b}级", $"{ShengXiaoLayer.ennames[i]}: level {b}");
		}
		FocusCurMenu();
	}

	/// <summary>
	/// Sorts the compact item list by object ID, then files each item under one of seven category
	/// Menus chosen by its bag type. Each category speaks its name and child count when focused.
	/// Items with no table row, or with bag type 7 or above, are left out.
	/// </summary>
	public void SetBagpack(ItemClientCmd.stClientObjectTiny[] item_tiny)
	{
		item_tiny = item_tiny.OrderBy((ItemClientCmd.stClientObjectTiny x) => x.dwObjectID).ToArray();
		Menu[] array = new Menu[7];
		// Six passes create seven Menus. When i reaches 3, array[6] is created first, so the
		// creation order is 0, 1, 2, 6, 3, 4, 5. This places production materials between drugs
		// and other materials, while bag type 6 still maps to index 6.
		for (int i = 0; i < array.Length - 1; i++)
		{
			if (i == 3)
			{
				array[6] = CreateMenu(null, null);
			}
			array[i] = CreateMenu(null, null);
		}
		Menu equipmentMenu = array[0];
		equipmentMenu.helpId = 30010;
		equipmentMenu.menuList = new System.Collections.Generic.List<Menu>();
		// The focus handler reads menuList.Count only when it fires, so it counts the items added
		// later in this method.
		equipmentMenu.onfocus = delegate
		{
			GlobalBehaviour.GetInstance.PlayTts("装备列表，共" + equipmentMenu.menuList.Count + "项", "Equipments list, count " + equipmentMenu.menuList.Count);
		};
		Menu usableMenu = array[1];
		usableMenu.helpId = 30011;
		usableMenu.menuList = new System.Collections.Generic.List<Menu>();
		usableMenu.onfocus = delegate
		{
			GlobalBehaviour.GetInstance.PlayTts("可使用道具列表，共" + usableMenu.menuList.Count + "项", "Usable props list, count " + usableMenu.menuList.Count);
		};
		Menu drugMenu = array[2];
		drugMenu.helpId = 30012;
		drugMenu.menuList = new System.Collections.Generic.List<Menu>();
		drugMenu.onfocus = delegate
		{
			GlobalBehaviour.GetInstance.PlayTts("药品列表，共" + drugMenu.menuList.Count + "项", "Drugs list, count " + drugMenu.menuList.Count);
		};
		Menu menu = array[6];
		menu.helpId = 30240;
		menu.menuList = new System.Collections.Generic.List<Menu>();
		menu.onfocus = delegate
		{
			GlobalBehaviour.GetInstance.PlayTts("生产材料列表，共" + menu.menuList.Count + "项", "Production Materials list, count " + menu.menuList.Count);
		};
		Menu materialMenu = array[3];
		materialMenu.helpId = 30013;
		materialMenu.menuList = new System.Collections.Generic.List<Menu>();
		materialMenu.onfocus = delegate
		{
			GlobalBehaviour.GetInstance.PlayTts("其他材料列表，共" + materialMenu.menuList.Count + "项", "Other Materials list, count " + materialMenu.menuList.Count);
		};
		Menu stoneMenu = array[4];
		stoneMenu.helpId = 30014;
		stoneMenu.menuList = new System.Collections.Generic.List<Menu>();
		stoneMenu.onfocus = delegate
		{
			GlobalBehaviour.GetInstance.PlayTts("魂石列表，共" + stoneMenu.menuList.Count + "项", "Stones list, count " + stoneMenu.menuList.Count);
		};
		Menu zhanlingMenu = array[5];
		zhanlingMenu.helpId = 30015;
		zhanlingMenu.menuList = new System.Collections.Generic.List<Menu>();
		zhanlingMenu.onfocus = delegate
		{
			GlobalBehaviour.GetInstance.PlayTts("战灵列表，共" + zhanlingMenu.menuList.Count + "项", "War spirit list, count " + zhanlingMenu.menuList.Count);
		};
		for (int j = 0; j < item_tiny.Length; j++)
		{
			ItemClientCmd.stClientObjectTiny stClientObjectTiny = item_tiny[j];
			ObjectBase objectBase = CTableManagerSys.GetObjectBase(stClientObjectTiny.dwObjectID);
			// bBagType indexes the array directly, so bag type 0 goes to equipment and bag type 6
			// goes to production materials.
			if (objectBase != null && objectBase.bBagType < array.Length)
			{
				CreateMenu($"{objectBase.strName}，数量{stClientObjectTiny.dwNum}，{((stClientObjectTiny.bind == 1 || stClientObjectTiny.bind == 3) ? "已绑定" : ((stClientObjectTiny.bind == 4 || stClientObjectTiny.bind == 5) ? "已灵魂绑定" : "未绑定"))}，{objectBase.strDesc}", $"{objectBase.strName}, Amount {stClientObjectTiny.dwNum}, {((stClientObjectTiny.bind == 1 || stClientObjectTiny.bind == 3) ? "Bound" : ((stClientObjectTiny.bind == 4 || stClientObjectTiny.bind == 5) ? "Soul bound" : "Unbound"))}, {objectBase.strDesc}", array[objectBase.bBagType]);
			}
		}
		FocusCurMenu();
	}

	/// <summary>
	/// Each bagua level adds 10 boldness in the matching direction, so level 3 reads +30.
	/// </summary>
	public void SetBagua(byte[] bagua)
	{
		for (int i = 0; i < bagua.Length; i++)
		{
			byte b = bagua[i];
			CreateMenu($"{BaGuaLayer.baguaNames[i]}位{b}级，{BaGuaLayer.directionNames[i]}方位气魄+{b * 10}", $"{BaGuaLayer.baguaEnNames[i]} element level: {b}. Boldness from {BaGuaLayer.directionEnNames[i]} + {b * 10}");
		}
		FocusCurMenu();
	}

	/// <summary>
	/// weishi needs four entries. The ignored-boldness percentage for each tier comes from
	/// RoleAttrLayer.GetWeishiValue, matching the weishi lines in SetFightAttr.
	/// </summary>
	public void SetWeishi(byte[] weishi)
	{
		string weishiValue = RoleAttrLayer.GetWeishiValue(weishi[0]);
		CreateMenu($"仙道威势{weishi[0]}重，无视神霄和鹤鸣门派玩家{weishiValue}%的气魄", $"Sendoh power: {weishi[0]}, ignore {weishiValue}% Boldness of players from Shenxiao and Heming faction");
		weishiValue = RoleAttrLayer.GetWeishiValue(weishi[1]);
		CreateMenu($"佛道威势{weishi[1]}重，无视普陀和镇魔门派玩家{weishiValue}%的气魄", $"Buddhism power: {weishi[1]}, ignore {weishiValue}% Boldness of players from Putuo and Zhenmo faction");
		weishiValue = RoleAttrLayer.GetWeishiValue(weishi[2]);
		CreateMenu($"武道威势{weishi[2]}重，无视偃师和血辰门派玩家{weishiValue}%的气魄", $"Wu power: {weishi[2]}, ignore {weishiValue}% Boldness of players from Yanshi and Xuechen faction");
		weishiValue = RoleAttrLayer.GetWeishiValue(weishi[3]);
		CreateMenu($"神道威势{weishi[3]}重，无视风扬和蛇蟠门派玩家{weishiValue}%的气魄", $"God power: {weishi[3]}, ignore {weishiValue}% Boldness of players from Fengyang and Shepan faction");
		FocusCurMenu();
	}
}
