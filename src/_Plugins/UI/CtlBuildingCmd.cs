/// <summary>
/// 公共建筑命令
/// </summary>
public class CtlBuildingCmd
{
    /// <summary>
    /// 公共建筑的操作状态（RoleController.GetStateB 的ID）
    /// </summary>
    public enum ECOMMONBUILDINGTYPE
    {
        ECBT_GATHER = ItemClientCmd.eStateB.eStateB_CollectThread,     // 采集中
    }
}
