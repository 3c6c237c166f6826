/// <summary>
/// 弹出面板的层级（UIBase.CreateMakeSelect 的 order）
/// </summary>
public static class PanelID
{
    public const int SmallTipPanel = 1;     // 小提示框
}
