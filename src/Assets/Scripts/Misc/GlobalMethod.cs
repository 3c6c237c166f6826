using System.Security.Cryptography;
using System.Text;

/// <summary>
/// 通用方法：摘要、编码
/// </summary>
public static class GlobalMethod
{
    static GlobalMethod()
    {
        Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
    }

    /// <summary>
    /// 字符串的MD5（32位小写十六进制）
    /// </summary>
    public static string GetMD5WithString(string str)
    {
        using (MD5 md5 = MD5.Create())
        {
            byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(str ?? string.Empty));
            StringBuilder sb = new StringBuilder(hash.Length * 2);
            foreach (byte b in hash)
            {
                sb.Append(b.ToString("x2"));
            }
            return sb.ToString();
        }
    }

    /// <summary>
    /// 加密数据（SHA256，大写十六进制）
    /// </summary>
    public static string EncryptData(string data)
    {
        using (SHA256 sha = SHA256.Create())
        {
            byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(data ?? string.Empty));
            StringBuilder sb = new StringBuilder(hash.Length * 2);
            foreach (byte b in hash)
            {
                sb.Append(b.ToString("X2"));
            }
            return sb.ToString();
        }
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
