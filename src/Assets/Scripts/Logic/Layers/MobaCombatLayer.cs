/*
 * Shows a MOBA match scoreboard as spoken menu entries. Init shows a placeholder entry and
 * requests the player list. ShowResult replaces the placeholder with one entry per player, sorted
 * so the local player's camp comes first.
 */
using System;
using System.Collections.Generic;

public class MobaCombatLayer : UIBase {
	byte campID;

	protected override void Init() {
		npcId = 613;
		order = 1;
		CreateMenu("正在获取信息", "Getting information");
		NetClient.ClientSendCommand(new MapDataClientCmd.stMobaDamUserClientCmd());
	}

	public void ShowResult(MapDataClientCmd.stMobaDamUserClientCmd cmd) {
		// Clears the placeholder entry before listing the players.
		DelAllMenu(baseMenu);
		string name = null, enName = null;
		if (cmd.userInfo != null) {
			List<MapDataClientCmd.stMobaDamUserInfo> userInfo = new List<MapDataClientCmd.stMobaDamUserInfo>(cmd.userInfo);
			// The local player's camp, matched by name, drives both the sort order and the
			// our-side or enemy wording.
			campID = userInfo.Find(x => x.playerName == RoleController.GetInstance.name).campID;
			userInfo.Sort(CompareTo);
			for (int i = 0; i < cmd.userNum; i++) {
				MapDataClientCmd.stMobaDamUserInfo info = userInfo[i];
				if (campID == info.campID) {
					name = string.Format("我方玩家{0}，", info.playerName);
					enName = string.Format("Our side {0}, ", info.playerName);
				} else {
					name = string.Format("敌方玩家{0}，", info.playerName);
					enName = string.Format("Another side {0}, ", info.playerName);
				}
				// A negative getScore marks an offline player, and its absolute value still picks
				// the hero card; for example, -5 is reported as offline and then 5 is looked up.
				if (info.getScore < 0) {
					info.getScore *= -1;
					name += "离线，";
					enName += "Offline, ";
				}
				if (info.getScore != 0) {
					CardHero card = CTableManagerSys.GetCardHero(MobaSelectHeroLayer.CardToBody(info.getScore));
					name += string.Format("选用英雄{0}，", card.strName);
					enName += string.Format("selected hero {0}, ", card.strName);
				} else {
					name += "未选用英雄，";
					enName += "not selected a hero, ";
				}
				name += string.Format("击杀{0}，死亡{1}，助攻{2}", info.totalKill, info.totalDeath, info.totalHelpKill);
				enName += string.Format("kill count {0}, death count {1}, help attack {2}", info.totalKill, info.totalDeath, info.totalHelpKill);
				CreateMenu(name, enName);
			}
		}
		FocusCurMenu();
	}


	private int CompareTo(MapDataClientCmd.stMobaDamUserInfo a, MapDataClientCmd.stMobaDamUserInfo b) {
		// Sorts the local camp first, then players with more kills first, then by player name in
		// ascending order.
		if (a.campID != b.campID) return a.campID == campID ? -1 : 1;
		if (a.totalKill != b.totalKill) return a.totalKill > b.totalKill ? -1 : 1;
		return string.Compare(a.playerName, b.playerName);
	}
}
