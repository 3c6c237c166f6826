/// <summary>
/// 特殊地图ID
/// </summary>
public enum E_MapType
{
    Cross = 98,         // 跨服地图
}
