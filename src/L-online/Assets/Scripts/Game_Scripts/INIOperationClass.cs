/*
 * Reads and writes key=value pairs in ini files with case-insensitive section and key names,
 * keeping each file's lines cached in memory by path. Every call first goes through Load, which
 * rereads a file only when its last-write time differs from the cached one. It then goes through
 * FindKey, which scans the lines for the key and for the end of its section. Writes edit the
 * cached lines and save the whole file as UTF-8 without a byte order mark. A lock on the shared
 * cache serializes every call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

/// <summary>
/// ini 文件读写(同 Windows 的 GetPrivateProfileString / WritePrivateProfileString：节名和键名不分大小写，
/// 文件或键不存在时返回默认值，写入时没有的文件、节、键会被创建，其余行原样保留)
/// </summary>
public class INIOperationClass
{
    private class IniFile
    {
        public List<string> lines = new List<string>();
        /// <summary>读入时文件的修改时间，文件被别的程序改过后重新读入</summary>
        public DateTime writeTime;
    }

    /// <summary>
    /// Keyed by the path string exactly as given, so two spellings of one file get separate
    /// entries.
    /// </summary>
    private static readonly Dictionary<string, IniFile> fileDict = new Dictionary<string, IniFile>();

    private static IniFile Load(string iniPath)
    {
        IniFile file;
        // A missing file is marked with DateTime.MinValue and cached as empty; once the file is
        // created, its time differs and forces a reread.
        DateTime writeTime = File.Exists(iniPath) ? File.GetLastWriteTimeUtc(iniPath) : DateTime.MinValue;
        if (!fileDict.TryGetValue(iniPath, out file) || file.writeTime != writeTime)
        {
            file = new IniFile();
            file.writeTime = writeTime;
            if (writeTime != DateTime.MinValue)
            {
                file.lines.AddRange(File.ReadAllLines(iniPath, Encoding.UTF8));
            }
            fileDict[iniPath] = file;
        }
        return file;
    }

    private static string SectionName(string line)
    {
        string t = line.Trim();
        // "[ Name ]" yields "Name" and "[]" yields an empty name; a line without both brackets at
        // its ends is not a header.
        if (t.Length >= 2 && t[0] == '[' && t[t.Length - 1] == ']')
        {
            return t.Substring(1, t.Length - 2).Trim();
        }
        return null;
    }

    /// <summary>
    /// 找到 section 下 key 所在行，返回行号；sectionEnd 为该节最后一行之后的位置(节不存在时为 -1)
    /// </summary>
    private static int FindKey(IniFile file, string section, string key, out int sectionEnd)
    {
        sectionEnd = -1;
        bool inSection = false;
        for (int i = 0; i < file.lines.Count; i++)
        {
            string name = SectionName(file.lines[i]);
            if (name != null)
            {
                // Any other header ends the section, while a later header with the same name
                // reopens it, so sectionEnd follows the last copy.
                inSection = string.Equals(name, section, StringComparison.OrdinalIgnoreCase);
                if (inSection)
                {
                    sectionEnd = i + 1;
                }
                continue;
            }
            if (!inSection)
            {
                continue;
            }
            string line = file.lines[i];
            if (line.Trim().Length > 0)
            {
                // Blank lines don't move sectionEnd, so a new key goes right after the section's
                // last non-blank line, ahead of trailing blank lines.
                sectionEnd = i + 1;
            }
            int eq = line.IndexOf('=');
            // eq > 0 skips lines that start with '='; lines with no '=' never match.
            if (eq > 0 && string.Equals(line.Substring(0, eq).Trim(), key, StringComparison.OrdinalIgnoreCase))
            {
                return i;
            }
        }
        return -1;
    }

    public static string INIGetStringValue(string iniPath, string section, string key, string defaultValue)
    {
        lock (fileDict)
        {
            IniFile file = Load(iniPath);
            int sectionEnd;
            int index = FindKey(file, section, key, out sectionEnd);
            if (index < 0)
            {
                return defaultValue;
            }
            string line = file.lines[index];
            // The value is everything after the first '=', trimmed, so "a = b=c" gives "b=c".
            return line.Substring(line.IndexOf('=') + 1).Trim();
        }
    }

    public static bool INIWriteValue(string iniPath, string section, string key, string value)
    {
        lock (fileDict)
        {
            IniFile file = Load(iniPath);
            int sectionEnd;
            int index = FindKey(file, section, key, out sectionEnd);
            string line = key + "=" + value;
            if (index >= 0)
            {
                file.lines[index] = line;
            }
            else if (sectionEnd >= 0)
            {
                // Example: for lines "[s]", "a=1", "" and a missing key b, sectionEnd is 2, so the
                // new line goes between "a=1" and the blank line.
                file.lines.Insert(sectionEnd, line);
            }
            else
            {
                file.lines.Add("[" + section + "]");
                file.lines.Add(line);
            }
            try
            {
                string dir = Path.GetDirectoryName(iniPath);
                if (!string.IsNullOrEmpty(dir))
                {
                    Directory.CreateDirectory(dir);
                }
                File.WriteAllLines(iniPath, file.lines, new UTF8Encoding(false));
                // Recording the new write time lets the next Load see the file as unchanged and
                // keep the cache.
                file.writeTime = File.GetLastWriteTimeUtc(iniPath);
            }
            catch (Exception e)
            {
                // The edited lines stay in the cache even when saving fails; false tells the
                // caller the file was not updated.
                UnityEngine.Debug.LogWarning("写入配置失败 " + iniPath + ": " + e.Message);
                return false;
            }
            return true;
        }
    }
}
