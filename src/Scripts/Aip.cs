/*
 * Prefills a login form from command-line arguments and supplies the password's MD5 string for it.
 * RecvAipCmdArg must run first: with exactly three arguments it fills the username, shows ten
 * asterisks as the password and keeps the encrypted digest. GetPwdMd5 then decrypts that kept
 * value when it sees the asterisks, and otherwise hashes the typed text as ASCII.
 */
using System;
using System.IO;
using static GamePrefs;
using System.Text;
using System.Security.Cryptography;

public class Aip {

    private const string str10Star = "**********";

    static string strCmdArgPwdMd5Encrypted = "";
    private const string encryptKey = "CHANGEME";

    internal static void RecvAipCmdArg(UIBase.MenuInputField username, UIBase.MenuInputField password) 
    {
        string[] args = Environment.GetCommandLineArgs();
        if (3 == args.Length) //args[0]为可执行名，args[1]为传过来的用户名，args[2]为传过来的加过密的密码
		{
            username.text = args[1];
            password.text = str10Star;
            strCmdArgPwdMd5Encrypted = args[2];
        }
    }

    internal static string GetPwdMd5(string strPwdPlain)
    {
        return (str10Star == strPwdPlain) ? Decrypt(strCmdArgPwdMd5Encrypted) : StringEncryption.GetMD5_32(strPwdPlain, Encoding.ASCII);
	}

    private static String Decrypt(String str)
    {
        try
        {
            DESCryptoServiceProvider provEncryption = new DESCryptoServiceProvider();
            // Set the secret key for the DES algorithm.
            Byte[] key = Encoding.ASCII.GetBytes(encryptKey);
            Byte[] cipherBytes = Convert.FromBase64String(str);

            MemoryStream ms = new MemoryStream();
            // The key bytes also serve as the IV, the output is read as UTF-16, and any failure
            // returns an empty string.
            CryptoStream cs = new CryptoStream(ms, provEncryption.CreateDecryptor(key, key), CryptoStreamMode.Write);
            cs.Write(cipherBytes, 0, cipherBytes.Length);
            cs.FlushFinalBlock();
            return Encoding.Unicode.GetString(ms.ToArray());
        }
        catch (Exception)
        {
            return "";
        }
    }

}
