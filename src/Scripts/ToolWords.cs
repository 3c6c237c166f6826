/*
 * Converts between simplified and traditional Chinese one character at a time. Each character from
 * U+4E00 to U+9FA5 is looked up in the Traditional or Simplified table by its offset from U+4E00,
 * and other characters pass through unchanged.
 */
using System.Text;

public partial class ToolWords
{
    public static string ToTraditionalChinese(string text)
    {
        StringBuilder strbuilder = new StringBuilder(text);
        for (int i = 0; i < text.Length; ++i)
        {
            char c = text[i];
            if (c >= 0x4E00 && c <= 0x9FA5)
            {
                // For example, U+4E01 reads index 1.
                char v = Traditional[(int)c - 0x4E00];
                if (v != c)
                    strbuilder[i] = v;
            }
        }
        return strbuilder.ToString();
    }

    public static string ToSimplifiedChinese(string text)
    {
        StringBuilder strbuilder = new StringBuilder(text);
        for (int i = 0; i < text.Length; ++i)
        {
            char c = text[i];
            if (c >= 0x4E00 && c <= 0x9FA5)
            {
                char v = Simplified[(int)c - 0x4E00];
                if (v != c)
                    strbuilder[i] = v;
            }
        }
        return strbuilder.ToString();
    }

}
