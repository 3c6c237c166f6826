namespace SELSALIO
{
    /// <summary>
    /// TeamLayer 以 SELSALIO.MapDataClientCmd 限定名访问地图数据命令集：与全局的 MapDataClientCmd 是同一套定义
    /// （嵌套类型 TeamFlag 等经继承取得，类型相同）
    /// </summary>
    public class MapDataClientCmd : global::MapDataClientCmd
    {
    }
}
