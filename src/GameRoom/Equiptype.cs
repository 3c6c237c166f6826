/// <summary>
/// 装备栏位置（CardKillPlayer.equipentcardArray的下标）
/// </summary>
public enum Equiptype
{
    WEAPON = 0, // 武器
}
