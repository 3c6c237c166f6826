/*
 * Loads configuration records and finds them by a uint key. CTable reads binary records one after
 * another until the stream ends, keeping file order beside a key map; CXmlTable merges each
 * document's key-record table into one map and rebuilds a key-sorted list after every Load. An
 * unknown key gives default(T).
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;

/// <summary>
/// 遍历表记录的回调：返回false时停止遍历
/// </summary>
public delegate bool ExecFunc<T>(T item);

/// <summary>
/// 一张二进制配置表：文件里一条接一条的记录，每条由记录类自己的Load读出，按Load返回的值作键
/// </summary>
public class CTable<T> where T : table_csharp_interface, new()
{
    // 按文件中的顺序
    public List<T> mItemList = new List<T>();
    /// <summary>
    /// A repeated key keeps only the last record here, while mItemList keeps both, so Count may
    /// exceed the number of distinct keys.
    /// </summary>
    private Dictionary<uint, T> mItemMap = new Dictionary<uint, T>();

    public int Count
    {
        get { return mItemList.Count; }
    }

    public void Load(BinaryReader br)
    {
        // Each record's Load must read exactly its own bytes, or every record after it is misread.
        while (br.BaseStream.Position < br.BaseStream.Length)
        {
            T item = new T();
            uint key = item.Load(br);
            mItemList.Add(item);
            mItemMap[key] = item;
        }
    }

    public T FindRecord(uint key)
    {
        T item;
        mItemMap.TryGetValue(key, out item);
        return item;
    }

    public bool ContainsKey(uint key)
    {
        return mItemMap.ContainsKey(key);
    }

    public void ExecEveryRecord(ExecFunc<T> func)
    {
        foreach (T item in mItemList)
        {
            if (!func(item))
            {
                break;
            }
        }
    }
}

/// <summary>
/// 一种XML配置：可由多个文档组成，每个文档由记录类的Load读成键-记录表后合并
/// </summary>
public class CXmlTable<T> where T : xml_csharp_interface, new()
{
    private List<T> mItemList = new List<T>();
    private Dictionary<uint, T> mItemMap = new Dictionary<uint, T>();

    // 全部记录（按键排序）
    public List<T> GetItemMap
    {
        get { return mItemList; }
    }

    public void Load(XmlDocument doc)
    {
        Hashtable table = new T().Load(doc);
        foreach (DictionaryEntry entry in table)
        {
            // A key already loaded from an earlier document is replaced by this one.
            mItemMap[Convert.ToUInt32(entry.Key)] = (T)entry.Value;
        }
        // Rebuilt from the whole map, so the list covers every document loaded so far, in
        // ascending key order.
        List<uint> keys = new List<uint>(mItemMap.Keys);
        keys.Sort();
        mItemList.Clear();
        foreach (uint key in keys)
        {
            mItemList.Add(mItemMap[key]);
        }
    }

    public T FindRecord(uint key)
    {
        T item;
        mItemMap.TryGetValue(key, out item);
        return item;
    }
}
