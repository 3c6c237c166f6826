/// <summary>
/// 建筑命令集（RoleController 以 using static 引入；目前没有客户端用到的成员）
/// </summary>
public class BuildingClientCmd
{
}
