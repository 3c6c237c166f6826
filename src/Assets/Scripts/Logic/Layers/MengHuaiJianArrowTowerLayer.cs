/*
 * Lists an arrow tower's upgrade and skill-learning choices as spoken menu entries. InitArrowTower
 * builds one upgrade entry, then one entry for each skill id from 851 to 855. Focusing an entry
 * reads out its status; clicking asks for confirmation and then sends a request to the server.
 * OnLearnSkillSucess records the skills the server confirms. UpdateNpc refreshes the level data
 * that the entries' closures read later.
 */
using System.Collections.Generic;

public class MengHuaiJianArrowTowerLayer : UIBase {
	NpcController npc;
	NpcBase npcBase;
	List<ushort> skillList = new List<ushort>();

	public MengHuaiJianArrowTowerLayer() {
		order = 1;
	}

	protected override void Init() {
		base.Init();
	}

	/// <summary>
	/// Replacing npcBase here changes what the existing menu callbacks report, since they read the
	/// field each time they are invoked.
	/// </summary>
	internal void UpdateNpc(NpcController npc) {
		this.npc = npc;
		npcBase = CTableManagerSys.GetNpcBase(npc.dataId);
	}

	internal void OnLearnSkillSucess(uint npcTempId, ushort skillId) {
		// Ignores confirmations for other towers and never adds the same skill twice.
		if (npc.id != npcTempId) return;
		if (!skillList.Contains(skillId)) skillList.Add(skillId);
	}

	internal void InitArrowTower(NpcController npcNew, ushort[] arrSkill) {
		npc = npcNew;
		npcBase = CTableManagerSys.GetNpcBase(npc.dataId);
		skillList.AddRange(arrSkill);
		Menu menu = CreateMenu();
		menu.onfocus = () => {
			if (npcBase.dwLevel >= 4) GlobalBehaviour.GetInstance.PlayTts(npc.name + "，已达最高等级", npc.name + ", highest level", null);
			else GlobalBehaviour.GetInstance.PlayTts(npc.name + "，点击升级", npc.name + ", click to upgrade", null);
		};
		menu.onclick = () => {
			if (npcBase.dwLevel < 4) {
				// The cost grows by 100 per level: at level 2 the upgrade costs 50 + 2*100 = 250
				// gold.
				uint gold = 50 + npcBase.dwLevel * 100;
				CreateMakeSure(string.Format("升级后箭塔攻击提升，攻击间隔降低，可学习更多技能，升级需要花费{0}金币, 当前拥有{1}金币，你确定要继续吗", gold, MengHuaiJian.gold),
					string.Format("After upgrading, the arrow tower attack is increased and the attack interval is reduced. You can learn more skills. Upgrading requires {0} gold. You currently have {1} gold. Are you sure to continue", gold, MengHuaiJian.gold),
					() => { NetClient.ClientSendCommand(new MapDataClientCmd.stMengHuaiJianArrowTowerLevelUpClientCmd { idNpcTemp = npc.id }); });
			}
		};
		for (ushort i = 851; i <= 855; i++) {
			// Each iteration gets its own copy so every closure keeps its own skill id; the for
			// variable i is a single variable shared by all the closures.
			ushort skillId = i;
			SkillBase sb = CTableManagerSys.GetSkillBase(skillId, 1);
			menu = CreateMenu();
			menu.onfocus = () => {
				if (skillList.Contains(skillId)) {
					GlobalBehaviour.GetInstance.PlayTts(sb.pstrName + "，已学习，" + sb.strDesc, sb.pstrName + ", learned, " + sb.strDesc, null);
				} else if (sb.byUpLevel <= npcBase.dwLevel) {
					GlobalBehaviour.GetInstance.PlayTts(sb.pstrName + "，可学习，" + sb.strDesc, sb.pstrName + ", learnable, " + sb.strDesc, null);
				} else {
					GlobalBehaviour.GetInstance.PlayTts(sb.pstrName + "，学习需要箭塔等级" + sb.byUpLevel + "，" + sb.strDesc, sb.pstrName + ", learning requires arrow tower level " + sb.byUpLevel + ", " + sb.strDesc, null);
				}
			};
			menu.onclick = () => {
				if (!skillList.Contains(skillId) && sb.byUpLevel <= npcBase.dwLevel) {
					// Drops the first four characters and the last character of strLevelUp and
					// parses the rest as the gold cost.
					int gold = int.Parse(sb.strLevelUp.Substring(4, sb.strLevelUp.Length - 5));
					CreateMakeSure(string.Format("学习{0}需要花费{1}金币, 当前拥有{2}金币，你确定要继续吗", sb.pstrName, gold, MengHuaiJian.gold),
						string.Format("Learning {0} requires {1} gold. You currently have {2} gold. Are you sure to continue", sb.pstrName, gold, MengHuaiJian.gold),
						() => { NetClient.ClientSendCommand(new MapDataClientCmd.stMengHuaiJianArrowTowerLearnSkillClientCmd { idNpcTemp = npc.id, idSkillLearn = skillId }); });
				}
			};
		}

		FocusCurMenu();
	}
}
