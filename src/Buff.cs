/// <summary>
/// 状态
/// </summary>
public class Buff
{
    /// <summary>
    /// 状态的特殊类型（BuffBase.bySpecial）
    /// </summary>
    public enum BuffSpType
    {
        /// <summary>
        /// Compared against BuffBase.bySpecial; buffs of this type are not announced.
        /// </summary>
        Bst_CenterOff = 6,      //不播报
    }
}
