/*
 * Static helpers that hash strings (MD5 through GamePrefs.StringEncryption, SHA-256 as uppercase
 * hex) and pass text through the GBK code page. Each helper treats null input as an empty string.
 */
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// 通用方法：摘要、编码
/// </summary>
public static class GlobalMethod
{
    static GlobalMethod()
    {
        // Registering the provider lets Encoding.GetEncoding("GBK") work on .NET Core-based
        // runtimes; the static constructor runs before any member is used.
        Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
    }

    /// <summary>
    /// 字符串的MD5（32位小写十六进制）
    /// </summary>
    public static string GetMD5WithString(string str)
    {
        return GamePrefs.StringEncryption.GetMD5_32(str ?? string.Empty, Encoding.UTF8);
    }

    /// <summary>
    /// 加密数据（SHA256，大写十六进制）
    /// </summary>
    public static string EncryptData(string data)
    {
        return System.Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(data ?? string.Empty)));
    }

    /// <summary>
    /// 按GBK编码转换字符串（GBK无法表示的字符变为?）
    /// </summary>
    public static string GetEncodingGBK(string str)
    {
        Encoding gbk = Encoding.GetEncoding("GBK");
        return gbk.GetString(gbk.GetBytes(str ?? string.Empty));
    }
}
