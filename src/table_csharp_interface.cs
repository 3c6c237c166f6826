/*
 * A binary record reads itself and returns its key; an XML record reads a whole document into a
 * keyed table.
 */
using System.Collections;
using System.IO;
using System.Xml;

/// <summary>
/// 二进制配置表的一条记录：从表文件读出自己，返回它的键
/// </summary>
public interface table_csharp_interface
{
    uint Load(BinaryReader br);
}

/// <summary>
/// XML配置：从文档读出全部记录，按键放入表中
/// </summary>
public interface xml_csharp_interface
{
    Hashtable Load(XmlDocument doc);
}
