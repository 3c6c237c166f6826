/// <summary>
/// 界面层级(UIBase.order)
/// </summary>
public enum UIOrder : byte
{
    /// <summary>角色也可以行动的界面(CardKillCheat)的层级，和 order 为 0 的界面(主界面)一样</summary>
    MainUI = 2,
}
