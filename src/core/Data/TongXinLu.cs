/// <summary>
/// 同心路活动：服务器通知搭桥进度和胜利
/// </summary>
public static class TongXinLu
{
    /// <summary>活动所在地图，0表示不在活动中</summary>
    static uint mapId;
    /// <summary>已搭好的桥（服务器发来的数据）</summary>
    static uint bridge;

    /// <summary>
    /// 是否在同心路地图中
    /// </summary>
    public static bool IsInMapTongXinLu()
    {
        // mapId is 0 until setBridge runs and again after onWin, so the check holds only in the
        // map where the last update arrived.
        return mapId != 0 && mapId == GlobalData.GetInstance.GetMapID;
    }

    /// <summary>
    /// 搭桥进度更新
    /// </summary>
    public static void setBridge(uint value)
    {
        mapId = GlobalData.GetInstance.GetMapID;
        bridge = value;
    }

    /// <summary>
    /// 成功走完同心路
    /// </summary>
    public static void onWin()
    {
        GlobalBehaviour.GetInstance.PlayMsgTts("恭喜你们走完了同心路", "Congratulations, you have finished the road of one heart");
        // Resetting mapId to 0 makes IsInMapTongXinLu false at once, even while the player is
        // still in that map.
        mapId = 0;
        bridge = 0;
    }
}
