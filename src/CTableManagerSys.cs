/*
 * Holds every configuration table in one shared instance, created on first use of GetInstance and
 * keyed by record type. LoadAll empties that dictionary and refills it: one binary CTable per type
 * read from its .bytes file, one CXmlTable per type built from one or more .xml documents, and
 * then a new sensitive-word filter. Lookups go through GetTable or GetXml, which register an empty
 * table for any type not yet stored, so queries made before LoadAll, or for a missing file, reach
 * an empty table and do not fail in the dictionary. The static helpers turn an id, and often a
 * level, into one numeric key for GetRecord, or scan a whole table through ExecEveryRecord with a
 * callback.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using UnityEngine;

/// <summary>
/// 配置表管理：启动时从 CUtility.GetLocalResPath() 读入全部二进制表（类名.bytes）、XML配置（类名.xml 以及 类名/ 目录下的各个文档）和敏感词（FilterWords.txt）
/// </summary>
public class CTableManagerSys
{
    /// <summary>
    /// Set once by the first read of GetInstance and kept afterwards; LoadAll refills this same
    /// object instead of replacing it.
    /// </summary>
    private static CTableManagerSys instance;
    public static CTableManagerSys GetInstance
    {
        get
        {
            if (instance == null)
            {
                instance = new CTableManagerSys();
            }
            return instance;
        }
    }

    // 类型 -> CTable<T> / CXmlTable<T>
    private Dictionary<Type, object> mTables = new Dictionary<Type, object>();
    /// <summary>
    /// Starts as an empty FilterHelper so FilterInfo has an object to call before LoadAll;
    /// LoadFilterWords swaps in a new one on every load.
    /// </summary>
    private FilterHelper mFilter = new FilterHelper();

    public const string FilterWordsFile = "FilterWords.txt";

    /// <summary>
    /// 读入全部配置，登录界面打开之前调用
    /// </summary>
    public void LoadAll()
    {
        // Clearing drops tables from an earlier load and the empty tables that GetTable or GetXml
        // registered on demand before this call, so a repeated LoadAll rebuilds every entry from
        // disk.
        mTables.Clear();
        // 二进制表
        LoadTable<ClientYuyanBao>();
        LoadTable<ObjectBase>();
        LoadTable<NpcBase>();
        LoadTable<SkillBase>();
        LoadTable<BuffBase>();
        LoadTable<DragonSpirit>();
        LoadTable<DragonTotem>();
        LoadTable<SkillUp>();
        LoadTable<SkillMental>();
        LoadTable<SkillMentalMoba>();
        LoadTable<Voice>();
        LoadTable<Story>();
        LoadTable<Help>();
        LoadTable<AchievementTable>();
        LoadTable<TitleTable>();
        LoadTable<NavgationTable>();
        LoadTable<LevelTable>();
        LoadTable<CardBase>();
        LoadTable<CardHero>();
        LoadTable<ClientMakeObj>();
        LoadTable<MakeEquip>();
        LoadTable<Mix>();
        LoadTable<Award>();
        LoadTable<PetTable>();
        LoadTable<HorseTable>();
        LoadTable<Question>();
        LoadTable<Riddle>();
        LoadTable<SummerCheckIn>();
        LoadTable<TeamTypeInfo>();
        LoadTable<ShenQi>();
        LoadTable<NoticeBase>();
        LoadTable<ExchBase>();
        LoadTable<CpQuestion>();
        LoadTable<CopyBase>();
        LoadTable<HomeBuild>();
        LoadTable<KillCardTypeBase>();
        LoadTable<KillCardBase>();
        LoadTable<KillHeroBase>();
        LoadTable<KillSkillBase>();
        // XML配置（活动表要用上面的预言包表）
        LoadXml<QuestElement>();
        LoadXml<UnionElement>();
        LoadXml<MapElement>();
        LoadXml<ActiveElement>();
        // 敏感词
        LoadFilterWords();
    }

    private static string GetResPath(string name)
    {
        string path = CUtility.GetLocalResPath() + name;
        if (path.StartsWith("file://"))
        {
            path = path.Substring("file://".Length);
        }
        return path;
    }

    /// <summary>
    /// The empty table is registered before the file check, so a missing file only logs an error
    /// and later lookups go to that empty table. The file name is the type's short class name, so
    /// NpcBase reads NpcBase.bytes. Disposing the reader closes the file stream, and an exception
    /// from table.Load propagates out of LoadAll and stops the loads after it.
    /// </summary>
    private void LoadTable<T>() where T : table_csharp_interface, new()
    {
        CTable<T> table = new CTable<T>();
        mTables[typeof(T)] = table;
        string path = GetResPath(typeof(T).Name + ".bytes");
        if (!File.Exists(path))
        {
            Debug.LogError("缺少配置表:" + path);
            return;
        }
        using (BinaryReader br = new BinaryReader(File.OpenRead(path)))
        {
            table.Load(br);
        }
    }

    /// <summary>
    /// Documents are gathered in a fixed order: Type.xml first, then every *.xml in the Type folder
    /// sorted by ordinal comparison, so A.xml comes before b.xml because 'A' (65) sorts below 'b'
    /// (98). All of them load into the same table in that order. If neither the file nor the folder
    /// exists, the empty table stays registered, and the error names only the single-file path.
    /// </summary>
    private void LoadXml<T>() where T : xml_csharp_interface, new()
    {
        CXmlTable<T> table = new CXmlTable<T>();
        mTables[typeof(T)] = table;
        List<string> files = new List<string>();
        string file = GetResPath(typeof(T).Name + ".xml");
        if (File.Exists(file))
        {
            files.Add(file);
        }
        string dir = GetResPath(typeof(T).Name);
        if (Directory.Exists(dir))
        {
            string[] dirFiles = Directory.GetFiles(dir, "*.xml");
            Array.Sort(dirFiles, StringComparer.Ordinal);
            files.AddRange(dirFiles);
        }
        if (files.Count == 0)
        {
            Debug.LogError("缺少XML配置:" + file);
            return;
        }
        foreach (string path in files)
        {
            XmlDocument doc = new XmlDocument();
            // XmlDocument.Load throws on malformed XML, and the exception leaves LoadAll at this
            // document.
            doc.Load(path);
            table.Load(doc);
        }
    }

    private void LoadFilterWords()
    {
        // A new filter on each call means a repeated load does not add its words to the previous
        // list; if the file is missing, this new filter stays empty.
        mFilter = new FilterHelper();
        string path = GetResPath(FilterWordsFile);
        if (!File.Exists(path))
        {
            Debug.LogError("缺少敏感词表:" + path);
            return;
        }
        List<string> words = new List<string>();
        // Each line is trimmed and blank lines are skipped, so "  abc " is stored as "abc" and an
        // empty line adds nothing. Repeated words are passed to LoadDictionary unchanged.
        foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
        {
            if (line.Trim().Length > 0)
            {
                words.Add(line.Trim());
            }
        }
        mFilter.LoadDictionary(words.ToArray());
    }

    #region 通用查询
    /// <summary>
    /// Never returns null: a type that was never loaded gets a new empty table, stored for later
    /// calls. Use a type only through GetTable or only through GetXml, because the cast throws
    /// InvalidCastException when the stored entry is the other kind.
    /// </summary>
    public CTable<T> GetTable<T>() where T : table_csharp_interface, new()
    {
        object table;
        if (!mTables.TryGetValue(typeof(T), out table))
        {
            table = new CTable<T>();
            mTables[typeof(T)] = table;
        }
        return (CTable<T>)table;
    }

    /// <summary>
    /// The key is narrowed by an unchecked cast to uint, which keeps its low 32 bits, so 4294967297
    /// looks up 1 and -1 looks up 4294967295.
    /// </summary>
    public T GetRecord<T>(long key) where T : table_csharp_interface, new()
    {
        return GetTable<T>().FindRecord((uint)key);
    }

    /// <summary>
    /// Takes a uint directly, so, unlike GetRecord, no narrowing happens here.
    /// </summary>
    public bool ContainsKey<T>(uint key) where T : table_csharp_interface, new()
    {
        return GetTable<T>().ContainsKey(key);
    }

    /// <summary>
    /// Same fallback as GetTable, but for XML tables; the cast fails if the type was stored as a
    /// binary CTable.
    /// </summary>
    public CXmlTable<T> GetXml<T>() where T : xml_csharp_interface, new()
    {
        object table;
        if (!mTables.TryGetValue(typeof(T), out table))
        {
            table = new CXmlTable<T>();
            mTables[typeof(T)] = table;
        }
        return (CXmlTable<T>)table;
    }

    /// <summary>
    /// Narrows the key to uint in the same way as GetRecord.
    /// </summary>
    public T GetXmlRecord<T>(long key) where T : xml_csharp_interface, new()
    {
        return GetXml<T>().FindRecord((uint)key);
    }

    /// <summary>
    /// Runs on the shared instance. The scans below return false from the callback when a record
    /// matches and true to go on.
    /// </summary>
    public static void ExecEveryRecord<T>(ExecFunc<T> func) where T : table_csharp_interface, new()
    {
        GetInstance.GetTable<T>().ExecEveryRecord(func);
    }

    /// <summary>
    /// 敏感词替换为*
    /// </summary>
    public static string FilterInfo(string text)
    {
        // Uses whatever filter the last LoadFilterWords installed; before LoadAll this is the
        // empty filter the field starts with.
        return GetInstance.mFilter.Filter(text);
    }
    #endregion

    #region 各表查询
    /// <summary>
    /// The single-id getters pass the id straight to GetRecord, so an unknown id gives whatever
    /// FindRecord returns for a missing key.
    /// </summary>
    public static ObjectBase GetObjectBase(long id)
    {
        return GetInstance.GetRecord<ObjectBase>(id);
    }

    public static NpcBase GetNpcBase(long id)
    {
        return GetInstance.GetRecord<NpcBase>(id);
    }

    // 技能键：技能id*100+等级
    public static SkillBase GetSkillBase(long id, long level = 1)
    {
        // Skill 1203 at level 5 looks up 120305, and the default level gives 120301. Levels must
        // stay within 0–99 for keys to stay distinct: level 100 of skill 1203 gives 120400, the
        // same key as skill 1204 at level 0.
        return GetInstance.GetRecord<SkillBase>(id * 100 + level);
    }

    public static BuffBase GetBuffBase(long id)
    {
        return GetInstance.GetRecord<BuffBase>(id);
    }

    public static string GetYuyanbaoDes(long id)
    {
        ClientYuyanBao record = GetInstance.GetRecord<ClientYuyanBao>(id);
        // A null record gives a null description instead of a NullReferenceException.
        return record == null ? null : record.desc;
    }

    public static CardBase GetCardBase(long id)
    {
        return GetInstance.GetRecord<CardBase>(id);
    }

    // 职业名
    public static string GetCardName(long id)
    {
        CardBase card = GetCardBase(id);
        return card == null ? null : card.strName;
    }

    public static CardHero GetCardHero(long id)
    {
        return GetInstance.GetRecord<CardHero>(id);
    }

    public static NavgationTable GetNavgation(long id)
    {
        return GetInstance.GetRecord<NavgationTable>(id);
    }

    // 称号键：称号id*100+等级
    public static TitleTable GetTitle(long id, long level = 1)
    {
        // Same id*100+level scheme as skills: title 12 at level 3 gives 1203, with the level kept
        // within 0–99.
        return GetInstance.GetRecord<TitleTable>(id * 100 + level);
    }

    // 成就键：成就id*100+等级
    public static AchievementTable GetAchievement(long id, long level)
    {
        // Unlike titles, there is no default level, so callers always pass one.
        return GetInstance.GetRecord<AchievementTable>(id * 100 + level);
    }

    public static LevelTable GetLevel(long level)
    {
        return GetInstance.GetRecord<LevelTable>(level);
    }

    public static Help GetHelp(long id)
    {
        return GetInstance.GetRecord<Help>(id);
    }

    public static PetTable GetPet(long id)
    {
        return GetInstance.GetRecord<PetTable>(id);
    }

    public static HorseTable GetHorse(long id)
    {
        return GetInstance.GetRecord<HorseTable>(id);
    }

    public static TeamTypeInfo GetTeamType(long id)
    {
        return GetInstance.GetRecord<TeamTypeInfo>(id);
    }

    public static Mix GetMix(long id)
    {
        return GetInstance.GetRecord<Mix>(id);
    }

    public static ClientMakeObj GetMakeObj(long id)
    {
        return GetInstance.GetRecord<ClientMakeObj>(id);
    }

    public static MakeEquip GetMakeEquip(long id)
    {
        return GetInstance.GetRecord<MakeEquip>(id);
    }

    public static Question GetKeJuQuest(long id)
    {
        return GetInstance.GetRecord<Question>(id);
    }

    public static CopyBase GetCopyInfo(long id)
    {
        return GetInstance.GetRecord<CopyBase>(id);
    }

    public static Award GetAward(long id)
    {
        return GetInstance.GetRecord<Award>(id);
    }

    public static NoticeBase GetNotice(long id)
    {
        return GetInstance.GetRecord<NoticeBase>(id);
    }

    // 神器键：(id<<16)|等级
    public static ShenQi GetShenQi(long id, long level)
    {
        // The id is shifted above a 16-bit level: id 3, level 7 gives 3*65536+7 = 196615. The two
        // parts stay separate only while the level is within 0–65535.
        return GetInstance.GetRecord<ShenQi>((id << 16) | level);
    }

    // 龙魂键：id*100+等级
    public static DragonSpirit GetDragonSp(long id, long level)
    {
        // Id 4 at level 2 gives 402, so levels must stay within 0–99.
        return GetInstance.GetRecord<DragonSpirit>(id * 100 + level);
    }

    // 龙图腾键：id*100+星级
    public static DragonTotem GetDragonTotem(long id, long level)
    {
        // Same id*100 scheme, with the star count in the low two digits.
        return GetInstance.GetRecord<DragonTotem>(id * 100 + level);
    }

    // 技能升级键：id*1000+等级
    public static SkillUp GetSkillUp(long id, long level)
    {
        // A wider field than skills: skill 1203 at level 15 gives 1203015, so levels up to 999
        // keep keys distinct.
        return GetInstance.GetRecord<SkillUp>(id * 1000 + level);
    }

    // 心法键：id*1000+等级
    public static SkillMental GetSkillMental(long id, long level)
    {
        // Same id*1000+level layout as GetSkillUp.
        return GetInstance.GetRecord<SkillMental>(id * 1000 + level);
    }

    public static SkillMentalMoba GetSkillMentalMoba(long id, long level)
    {
        // Both values are cast to byte before GetKey, so only their low 8 bits count: id 300
        // becomes 44.
        return GetInstance.GetRecord<SkillMentalMoba>(SkillMentalMoba.GetKey((byte)id, (byte)level));
    }

    /// <summary>
    /// Walks the whole table comparing objectName with string equality; a match is captured and the
    /// callback returns false. Returns null when no record matches.
    /// </summary>
    public static KillSkillBase GetKillSkillByObjectName(string objectName)
    {
        KillSkillBase found = null;
        ExecEveryRecord<KillSkillBase>(delegate (KillSkillBase skill)
        {
            if (skill.objectName == objectName)
            {
                found = skill;
                return false;
            }
            return true;
        });
        return found;
    }

    /// <summary>
    /// The same scan as GetKillSkillByObjectName, over KillCardTypeBase.
    /// </summary>
    public static KillCardTypeBase GetKillCardTypeByObjectName(string objectName)
    {
        KillCardTypeBase found = null;
        ExecEveryRecord<KillCardTypeBase>(delegate (KillCardTypeBase card)
        {
            if (card.objectName == objectName)
            {
                found = card;
                return false;
            }
            return true;
        });
        return found;
    }

    // 某类奖励（Award.bType）全部加入list
    public static void GetAwardByType(enumAwardType type, List<Award> list)
    {
        // Adds to list without clearing it: every Award whose bType equals the enum value cast to
        // byte. The callback always returns true so all records are visited, and clearing the list
        // first is the caller's job. A null list throws on the first match.
        ExecEveryRecord<Award>(delegate (Award award)
        {
            if (award.bType == (byte)type)
            {
                list.Add(award);
            }
            return true;
        });
    }

    public static QuestElement GetQuestElement(long id)
    {
        return GetInstance.GetXmlRecord<QuestElement>(id);
    }

    // 帮会建筑升到level级所需经验
    public static int GetUnionExp(byte type, byte level)
    {
        // type is the UnionElement key. A missing record or a level absent from expData both give
        // 0, because TryGetValue sets exp to 0 when the key is not found.
        UnionElement union = GetInstance.GetXmlRecord<UnionElement>(type);
        int exp = 0;
        if (union != null)
        {
            union.expData.TryGetValue(level, out exp);
        }
        return exp;
    }

    /// <summary>
    /// 地图上npc的位置，questid不为0时优先找挂这个任务的npc；找不到时pos为负无穷。返回是否为怪物
    /// </summary>
    public static bool GetMapNpcPos(byte mapid, uint npcid, long questid, ref Vector3 pos)
    {
        // pos is set before any check, so every failed lookup leaves it at negative infinity.
        // False is returned both for a miss and for a found non-monster, so only pos tells those
        // two cases apart.
        pos = Vector3.negativeInfinity;
        MapElement map = GetInstance.GetXml<MapElement>().FindRecord(mapid);
        if (map == null)
        {
            return false;
        }
        MapNpc npc = null;
        // Questid 0 skips the quest-specific search. Otherwise an entry carrying both ids wins
        // over an earlier entry with only the npc id: with rows (5,0) then (5,7), npc 5 with quest
        // 7 picks (5,7). If no entry carries the quest, the first row for the npc is used.
        if (questid != 0)
        {
            npc = map.mapnpcList.Find(x => x.npcId == npcid && x.questid == questid);
        }
        if (npc == null)
        {
            npc = map.mapnpcList.Find(x => x.npcId == npcid);
        }
        if (npc == null)
        {
            return false;
        }
        pos = new Vector3(npc.x, npc.y, npc.z);
        return npc.isMonster;
    }

    /// <summary>
    /// 目标位置与自己不在同一区域时，找到去目标区域的传送npc
    /// </summary>
    public static bool GetRegionNpc(byte mapid, Vector3 pos, ref uint tarid)
    {
        // Returns false and leaves tarid unchanged when the map is unknown, when either point is
        // outside every region, when both points share a region, or when the player's region has
        // no gotoDic entry for the target region. Otherwise tarid is the npc id stored for that
        // target.
        MapElement map = GetInstance.GetXml<MapElement>().FindRecord(mapid);
        if (map == null)
        {
            return false;
        }
        RegionArea target = FindRegion(map, pos);
        // The player's position is read from RoleController on every call, so the result follows
        // the player's current region.
        RegionArea self = FindRegion(map, RoleController.GetInstance.transform.position);
        if (target == null || self == null || target.id == self.id)
        {
            return false;
        }
        uint npc;
        if (!self.gotoDic.TryGetValue(target.id, out npc))
        {
            return false;
        }
        tarid = npc;
        return true;
    }

    private static RegionArea FindRegion(MapElement map, Vector3 pos)
    {
        // Each region is a box centred on (x, y, z) with half-sizes xl, yl and zl, edges included:
        // x=10 with xl=5 covers x from 5 to 15. Where regions overlap, the first one in regionList
        // wins.
        return map.regionList.Find(r => Mathf.Abs(pos.x - r.x) <= r.xl
            && Mathf.Abs(pos.z - r.z) <= r.zl
            && Mathf.Abs(pos.y - r.y) <= r.yl);
    }
    #endregion
}
