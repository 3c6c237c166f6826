/*
 * Builds the result screen of a matched battle from one server award command. It plays a win or
 * defeat sound and adds a heading item with the score. It then adds one item per player, with the
 * local player's camp first, then more kills first, then by name, and focuses the menu. ShowResult
 * clears the base menu before it adds anything, so calling it again replaces the previous result.
 */
using System.Collections.Generic;

/// <summary>
/// 匹配战场结算：胜负、获得积分和各玩家的战斗统计
/// </summary>
public class CombatLayer : UIBase
{
    public CombatLayer()
    {
        order = 1;
    }

    public void ShowResult(QuestClientCmd.stPiPeiAwardClientCmd cmd)
    {
        // Clearing first means a second award command replaces the earlier lines instead of
        // appending below them.
        DelAllMenu(baseMenu);
        if (cmd.win != 0)
        {
            AudioManager.GetInstance.PlayAudio("Sound/Tips/BattleWin", AudioManager.AudioType.twonormal);
            CreateMenu("战斗胜利，获得积分" + cmd.score, "Victory, score obtained: " + cmd.score);
        }
        else
        {
            AudioManager.GetInstance.PlayAudio("Sound/Tips/BattleFailed", AudioManager.AudioType.twonormal);
            CreateMenu("战斗失败，获得积分" + cmd.score, "Defeat, score obtained: " + cmd.score);
        }
        List<QuestClientCmd.stPiPeiDamUserInfo> users = new List<QuestClientCmd.stPiPeiDamUserInfo>();
        // userInfo may be null; copying into a new list lets Find and Sort run on an empty list in
        // that case.
        if (cmd.userInfo != null)
        {
            users.AddRange(cmd.userInfo);
        }
        // The local player is found by matching the role's user ID against each entry.
        QuestClientCmd.stPiPeiDamUserInfo me = users.Find(x => x.userID == GlobalData.GetInstance.RoleInfo.dwUserID);
        // If the local player is missing from the list, campID falls back to 0, so every player
        // whose campID is 0 is then labelled as our side.
        byte campID = me == null ? (byte)0 : me.campID;
        // 我方在前，击杀多的在前
        users.Sort((a, b) =>
        {
            // Example: with own campID 2, a camp-2 player with 1 kill still sorts before a camp-1
            // player with 9 kills; inside a camp, 5 kills sorts before 3.
            if (a.campID != b.campID) return a.campID == campID ? -1 : 1;
            if (a.totalKill != b.totalKill) return a.totalKill > b.totalKill ? -1 : 1;
            // Equal camp and kills fall back to string.Compare on the names, so the order stays
            // stable between calls.
            return string.Compare(a.playerName, b.playerName);
        });
        foreach (QuestClientCmd.stPiPeiDamUserInfo info in users)
        {
            string side = info.campID == campID ? "我方玩家" : "敌方玩家";
            string enSide = info.campID == campID ? "Our side " : "Another side ";
            CreateMenu(string.Format("{0}{1}，击杀{2}，死亡{3}，助攻{4}，输出伤害{5}，承受伤害{6}，治疗{7}，积分{8}",
                    side, info.playerName, info.totalKill, info.totalDeath, info.totalHelpKill, info.totalDam, info.totalGetDam, info.totalHeal, info.getScore),
                string.Format("{0}{1}, kill count {2}, death count {3}, help attack {4}, damage {5}, damage taken {6}, heal {7}, score {8}",
                    enSide, info.playerName, info.totalKill, info.totalDeath, info.totalHelpKill, info.totalDam, info.totalGetDam, info.totalHeal, info.getScore));
        }
        // Focus is set only after all player lines exist.
        FocusCurMenu();
    }
}
