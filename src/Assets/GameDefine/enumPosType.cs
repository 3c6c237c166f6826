/// <summary>
/// 帮派职位（帮派权限位 byPower 的第1~4位：1普通帮众 2长老 3副帮主 4帮主），数值越大权限越高
/// </summary>
public enum enumPosType
{
    ePosTypeNone = 0,       // 无职位（未入帮）
    ePosTypeGeneral = 1,    // 普通帮众
    ePosTypeOfficer = 2,    // 长老
    ePosTypePremier = 3,    // 副帮主
    ePosTypeMaster = 4,     // 帮主
}
