/// <summary>
/// 界面层级(UIBase.order)
/// </summary>
public enum UIOrder : byte
{
    /// <summary>主界面(MainLayer)的层级，和普通界面一样角色可以行动</summary>
    MainUI = 0,
}
