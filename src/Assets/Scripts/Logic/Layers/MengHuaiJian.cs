/// <summary>
/// 魇境夙剑（地图83）：金币、积分和玩家放置的箭塔
/// </summary>
public static class MengHuaiJian
{
    /// <summary>
    /// IsInMengHuaiJian compares this against the current map ID.
    /// </summary>
    const int MAP_ID = 83;
    /// <summary>
    /// AddArrowTower checks gold against this before it sends the request.
    /// </summary>
    const uint ADD_ARROW_TOWER_GOLD = 100;         // 放置一级箭塔需要的金币
    // 箭塔NPC，1到4级
    static readonly uint[] arrowTowerIds = { 9141, 9142, 9143, 9144 };

    /// <summary>
    /// Set only through setGold and read by PlayTtsInfo and AddArrowTower; it keeps its last value
    /// until the next set.
    /// </summary>
    internal static uint gold;                      // 金币
    internal static uint score;                     // 积分

    public static bool IsInMengHuaiJian()
    {
        return GlobalData.GetInstance.GetMapID == MAP_ID;
    }

    public static bool isArrowTower(uint dataId)
    {
        // True for a tower of any of the four levels.
        return System.Array.IndexOf(arrowTowerIds, dataId) >= 0;
    }

    public static void setGold(uint value)
    {
        gold = value;
    }

    public static void setScore(uint value)
    {
        score = value;
    }

    /// <summary>
    /// 主界面活动信息
    /// </summary>
    public static void PlayTtsInfo()
    {
        GlobalBehaviour.GetInstance.PlayTts(string.Format("魇境夙剑，金币{0}，积分{1}", gold, score),
            string.Format("Mengjing Sujian, gold: {0}, score: {1}", gold, score));
    }

    /// <summary>
    /// 在当前位置放置一个一级箭塔
    /// </summary>
    public static void AddArrowTower()
    {
        // Example: with 80 gold the shortage message names 100 and 80, and nothing is sent.
        if (gold < ADD_ARROW_TOWER_GOLD)
        {
            GlobalBehaviour.GetInstance.PlayTts(string.Format("金币不足，放置箭塔需要{0}金币，当前拥有{1}金币", ADD_ARROW_TOWER_GOLD, gold),
                string.Format("Insufficient gold. Placing an arrow tower requires {0} gold, you have {1} gold", ADD_ARROW_TOWER_GOLD, gold));
            return;
        }
        // The request carries no fields.
        NetClient.ClientSendCommand(new MapDataClientCmd.stMengHuaiJianAddArrowTowerClientCmd());
    }

    static NpcController FindNpc(uint idNpcTemp)
    {
        NpcController npc;
        // TryGetValue leaves npc null when the id is not in the dictionary.
        NpcController.npcDict.TryGetValue(idNpcTemp, out npc);
        return npc;
    }

    /// <summary>
    /// 服务器发来箭塔信息（访问自己的箭塔时）：打开箭塔界面
    /// </summary>
    public static void OnMsgArrowTowerInfo(uint idNpcTemp, ushort idSkillNormal, ushort[] arrSkillPassive)
    {
        NpcController npc = FindNpc(idNpcTemp);
        if (npc == null)
        {
            // An unknown NPC opens nothing.
            return;
        }
        MengHuaiJianArrowTowerLayer layer = GlobalBehaviour.GetInstance.GetUILayer<MengHuaiJianArrowTowerLayer>();
        if (layer != null)
        {
            // An open tower layer is destroyed first, so the new one is built from fresh info
            // instead of being stacked on the old one.
            layer.DestroySelf(false);
        }
        GlobalBehaviour.GetInstance.LoadUI<MengHuaiJianArrowTowerLayer>().InitArrowTower(npc, arrSkillPassive);
    }

    public static void OnMsgArrowTowerLevelUpOk(uint idNpcTemp)
    {
        GlobalBehaviour.GetInstance.PlayTts("箭塔升级成功", "Arrow tower upgraded");
        NpcController npc = FindNpc(idNpcTemp);
        MengHuaiJianArrowTowerLayer layer = GlobalBehaviour.GetInstance.GetUILayer<MengHuaiJianArrowTowerLayer>();
        // The success message is spoken anyway; the layer is refreshed only when it is open and
        // the NPC is known.
        if (layer != null && npc != null)
        {
            layer.UpdateNpc(npc);
        }
    }

    public static void OnMsgArrowTowerLearnSkillOk(uint idNpcTemp, uint idSkillLearn)
    {
        SkillBase sb = CTableManagerSys.GetSkillBase((ushort)idSkillLearn, 1);
        // The skill is looked up at level 1; an unknown skill is announced by its numeric id.
        string skillName = sb == null ? idSkillLearn.ToString() : sb.pstrName;
        GlobalBehaviour.GetInstance.PlayTts("箭塔学会了" + skillName, "Arrow tower learned " + skillName);
        MengHuaiJianArrowTowerLayer layer = GlobalBehaviour.GetInstance.GetUILayer<MengHuaiJianArrowTowerLayer>();
        if (layer != null)
        {
            layer.OnLearnSkillSucess(idNpcTemp, (ushort)idSkillLearn);
        }
    }
}
