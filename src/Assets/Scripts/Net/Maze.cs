/// <summary>
/// 迷宫：服务器发来的墙数据
/// </summary>
public static class Maze
{
    /// <summary>迷宫所在地图，0表示没有迷宫数据</summary>
    static uint mapId;
    /// <summary>墙：每组为一行格子的位标记</summary>
    static ushort[][] walls;

    /// <summary>
    /// 收到迷宫的墙
    /// </summary>
    public static void OnMsgWall(ushort[][] arrWall)
    {
        walls = arrWall;
        mapId = GlobalData.GetInstance.GetMapID;
    }

    /// <summary>
    /// 是否在迷宫中
    /// </summary>
    public static bool IsInMaze()
    {
        return walls != null && mapId == GlobalData.GetInstance.GetMapID;
    }
}
