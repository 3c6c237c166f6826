public partial class CUtility
{
    /// <summary>
    /// Bits in one byte: a byte count times this gives a bit count, e.g. 4 bytes give 32.
    /// </summary>
    public const int BITS_PER_BYTES = 8;

    /// <summary>简繁对照表：下标为 汉字 - 0x4E00(0x4E00..0x9FA5)，值为对应的简体字</summary>
    public static readonly string Simplified = ChineseConvertTable.Simplified;
    /// <summary>简繁对照表：下标为 汉字 - 0x4E00(0x4E00..0x9FA5)，值为对应的繁体字</summary>
    public static readonly string Traditional = ChineseConvertTable.Traditional;
}
