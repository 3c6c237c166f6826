/*
 * Turns game configuration XML into in-memory objects: quest definitions, union experience tables
 * and per-map NPC and region data, each `Load` returning a `Hashtable` keyed by id. For quests,
 * `Load` walks each quest's description and event children and passes each event to
 * `LoadTaskEvetXml`. That method hands each `actions` and `actionsElse` block to
 * `LoadTaskMainMenu`, which calls itself for nested `mainmenu` elements and calls
 * `LoadTaskSubMenu` for leaf tags, so the data becomes a tree of `QMainMenu` nodes holding `QMenu`
 * items. `GlobalBehaviour.GetInstance.UseEnglish` is read throughout to choose between localized
 * and default attributes. Elements marked `debug="1"` are skipped at the quest, branch and menu
 * levels.
 */
using UnityEngine;
using System;
using System.Xml;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// One instance holds one quest. `Load` can be called on any instance; it builds new instances and
/// leaves the one it is called on untouched.
/// </summary>
public class QuestElement : xml_csharp_interface
{
    public uint mId;
    public uint mLevel;
    public List<QDescription> mQDescriptionList = new List<QDescription>();
    public List<QuestEvent> mQuestEventList = new List<QuestEvent>();
    /// <summary>
    /// Parsed from the `isabandon` attribute; it is 0 when that attribute is missing or is not a
    /// byte.
    /// </summary>
    public byte isAbandon;

    public string maker = "";
    public string mName = "";

    /// <summary>
    /// Returns a table keyed by the boxed `uint` quest id. A quest whose id does not parse as a
    /// `uint` is dropped. A repeated id makes `Hashtable.Add` throw `ArgumentException`.
    /// </summary>
    public Hashtable Load(XmlDocument doc)
    {
        Hashtable hashTable = new Hashtable();
        // Needs a top-level `quests` element; without one, `SelectSingleNode` yields null and
        // `ChildNodes` throws.
        XmlNodeList xnl = doc.SelectSingleNode("quests").ChildNodes;

        for (int i = 0; i < xnl.Count; i++)
        {
            if (xnl[i].Name == "quest")
            {
                XmlElement quest = (XmlElement)xnl[i];
                // Only the exact value "1" excludes a quest; a missing or different `debug` value
                // keeps it.
                if (!quest.GetAttribute("debug").Equals("1"))
                {
                    QuestElement element = new QuestElement();

                    string _id = quest.GetAttribute("id");
                    string _level = quest.GetAttribute("level");
                    string _isAbandon = quest.GetAttribute("isabandon");

                    string _uservarvalue = quest.GetAttribute("uservarvalue");

                    // The whole quest is skipped unless its id parses; for example, `id="abc"` or
                    // `id="-1"` adds nothing.
                    if (uint.TryParse(_id, out element.mId))
                    {
                        // A failed `TryParse` sets its output to 0, so a missing level or abandon
                        // flag reads as 0.
                        uint.TryParse(_level, out element.mLevel);
                        byte.TryParse(_isAbandon, out element.isAbandon);

                        // In English mode `enname` is tried first; the plain `name` is used
                        // whenever the result is still empty.
                        if (GlobalBehaviour.GetInstance.UseEnglish)
                        {
                            element.mName = quest.GetAttribute("enname");
                        }

                        if (string.IsNullOrEmpty(element.mName))
                        {
                            element.mName = quest.GetAttribute("name");
                        }

                        // The error is only logged; the quest is still kept with an empty name.
                        if (string.IsNullOrEmpty(element.mName))
                        {
                            Debug.LogError("quest :" + _id);
                        }
                        element.maker = quest.GetAttribute("maker");
                        //Description
                        XmlNodeList list = xnl[i].ChildNodes;

                        // The quest is stored before its children are read. The table holds the
                        // same object, so descriptions and events added afterwards are visible
                        // through it.
                        hashTable.Add(element.mId, element);
                        for (int m = 0; m < list.Count; m++)
                        {
                            if (list[m].Name == "description")
                            {
                                QDescription mDescription = new QDescription();
                                XmlElement description = (XmlElement)list[m];
                                string _state = description.GetAttribute("state");

                                // `state` is 0 when the attribute is missing or is not an integer.
                                int.TryParse(_state, out mDescription.state);
                                if (GlobalBehaviour.GetInstance.UseEnglish)
                                {
                                    mDescription.shorttext = description.GetAttribute("enshorttext");
                                }
                                if (string.IsNullOrEmpty(mDescription.shorttext))
                                {
                                    mDescription.shorttext = description.GetAttribute("shorttext");
                                }


                                if (string.IsNullOrEmpty(mDescription.shorttext))
                                {
                                    // As with the name, a missing short text is logged but the
                                    // description is still added.
                                    Debug.LogErrorFormat("shorttext {0}-{1}", _id, _state);

                                }
                                // Unlike `shorttext`, `text` does not fall back from `entext` to
                                // `text`. In English mode a missing `entext` goes straight to the
                                // short-text fallback below.
                                if (GlobalBehaviour.GetInstance.UseEnglish)
                                {
                                    mDescription.text = description.GetAttribute("entext");
                                }
                                else
                                {
                                    mDescription.text = description.GetAttribute("text");
                                }
                                // Example: with no text attribute and `shorttext="Find the
                                // elder"`, `text` also becomes "Find the elder".
                                if (string.IsNullOrEmpty(mDescription.text))
                                {
                                    mDescription.text = mDescription.shorttext;
                                }
                                mDescription.process = description.GetAttribute("process");
                                element.mQDescriptionList.Add(mDescription);
                            }

                            //Event
                            if (list[m].Name == "event")
                            {
                                QuestEvent mEvent = new QuestEvent();
                                XmlElement xmlEvent = (XmlElement)list[m];
                                mEvent.key = xmlEvent.GetAttribute("key");
                                // The event id is 0 when missing. The event is added to the quest
                                // before its branches are loaded into it.
                                uint.TryParse(xmlEvent.GetAttribute("id"), out mEvent.id);

                                XmlNodeList eventnotes = list[m].ChildNodes;
                                element.mQuestEventList.Add(mEvent);
                                LoadTaskEvetXml(eventnotes, mEvent, element.mId);
                            }
                        }

                    }


                }

            }
        }

        return hashTable;
    }


    /// <summary>
    /// Reads the `embranchment` children of one event. Each branch not marked debug becomes a
    /// `QEmbranchment`, and each of its `actions` or `actionsElse` children becomes a `QActions`
    /// filled by `LoadTaskMainMenu`. The quest id is used only in the error message.
    /// </summary>
    public void LoadTaskEvetXml(XmlNodeList eventnotes, QuestEvent questevent, uint quest)
    {
        for (int i = 0; i < eventnotes.Count; i++)
        {
            if (eventnotes[i].Name == "embranchment")
            {
                XmlElement embranchment = (XmlElement)eventnotes[i];
                if (!embranchment.GetAttribute("debug").Equals("1"))
                {
                    QEmbranchment qEmbranchment = new QEmbranchment();
                    string _id = embranchment.GetAttribute("id");
                    uint.TryParse(_id, out qEmbranchment.id);
                    questevent.mQEmbranchment.Add(qEmbranchment);
                    XmlNodeList embranchmentNoteList = eventnotes[i].ChildNodes;
                    for (int j = 0; j < embranchmentNoteList.Count; j++)
                    {
                        if (embranchmentNoteList[j].Name == "actions")
                        {
                            QActions qActions = new QActions();
                            qEmbranchment.mQActions.Add(qActions);
                            // A null leaf list means this level only accepts `mainmenu` elements.
                            // A recognized leaf tag placed directly under `actions` makes
                            // `LoadTaskSubMenu` return false, so the item is dropped and quest,
                            // event and branch ids are logged.
                            if (!LoadTaskMainMenu(embranchmentNoteList[j].ChildNodes, qActions.mQMainMenu, null))
                            {
                                Debug.LogError(string.Format("QL {0}:{1}:{2}", quest, questevent.id, qEmbranchment.id));
                            }

                            // An empty group is stored as null, not as an empty list, so readers
                            // of `mQMainMenu` must check for null.
                            if (qActions.mQMainMenu.Count == 0)
                            {
                                qActions.mQMainMenu = null;
                            }
                        }
                        else if (embranchmentNoteList[j].Name == "actionsElse")
                        {
                            QActions qActions = new QActions();
                            qEmbranchment.mQActionsElse.Add(qActions);
                            if (!LoadTaskMainMenu(embranchmentNoteList[j].ChildNodes, qActions.mQMainMenu, null))
                            {
                                Debug.LogError(string.Format("QL {0}:{1}:{2}", quest, questevent.id, qEmbranchment.id));
                            }
                            // Same null-for-empty rule as for `actions`.
                            if (qActions.mQMainMenu.Count == 0)
                            {
                                qActions.mQMainMenu = null;
                            }
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Turns one leaf element into a `QMenu` whose `type` tells which payload is in `mObjectMenu`.
    /// Debug elements and unknown tag names return true and add nothing. A recognized tag with a
    /// null `qMenuList` returns false and the built item is discarded.
    /// </summary>
    public bool LoadTaskSubMenu(XmlElement menuele, List<QMenu> qMenuList)
    {
        bool issucceed = true;
        if (menuele.GetAttribute("debug").Equals("1"))
        {
            return issucceed;
        }

        QMenu qmenu = new QMenu();
        string key = menuele.Name;
        switch (key)
        {
            case "clienttext":
                ClientText clienttext = new ClientText();
                string text = menuele.GetAttribute("text");
                string entext = menuele.GetAttribute("entext");
                // `entext` wins only in English mode and when it is non-empty; otherwise the plain
                // text is kept, even if empty.
                if (GlobalBehaviour.GetInstance.UseEnglish && !string.IsNullOrEmpty(entext))
                {
                    clienttext.text = entext;
                }
                else
                {
                    clienttext.text = text;
                }

                // The `audio` attribute is stored as `voiceid`; both ids are 0 when missing.
                uint.TryParse(menuele.GetAttribute("audio"), out clienttext.voiceid);

                uint.TryParse(menuele.GetAttribute("npcid"), out clienttext.npcid);

                qmenu.type = QMenuEnum.eClientText;
                qmenu.mObjectMenu = clienttext;
                break;
            case "clientoptiontext":
                ClientOptionText controptiontext = new ClientOptionText();
                string _text = menuele.GetAttribute("text");
                string enoptext = menuele.GetAttribute("entext");

                if (GlobalBehaviour.GetInstance.UseEnglish && !string.IsNullOrEmpty(enoptext))
                {
                    controptiontext.text = enoptext;
                }
                else
                {
                    controptiontext.text = _text;
                }

                ushort _input;
                // `ignore` is set only when it parses, and it must be set before `stay`. The
                // `stay` setter allocates a one-slot backing array when none exists, and a later
                // `ignore` set would index past it. Example: ignore="3", stay="1" gives [1,3].
                if (ushort.TryParse(menuele.GetAttribute("ignore"), out _input))
                {
                    controptiontext.ignore = _input;
                }
                controptiontext.checkSafe = menuele.GetAttribute("checksafe").Equals("1");
                controptiontext.stay = menuele.GetAttribute("stay").Equals("1");
                // Passing null for the main-menu list loads the option's children as leaf items
                // into `menuList`.
                issucceed = LoadTaskMainMenu(menuele.ChildNodes, null, controptiontext.menuList);

                qmenu.type = QMenuEnum.eClientOptionText;
                qmenu.mObjectMenu = controptiontext;
                break;
            case "openwindow":
                QOpenWindow qowindow = new QOpenWindow();
                qowindow.name = menuele.GetAttribute("name");
                int.TryParse(menuele.GetAttribute("npcid"), out qowindow.npcId);
                // Example: data="12-x-7" splits into "12", "x", "7", and only 12 and 7 are added.
                // Empty and non-numeric parts are skipped.
                string[] _strarr = menuele.GetAttribute("data").Split('-');
                for (int l = 0; l < _strarr.Length; l++)
                {
                    uint data = 0;
                    if (!string.IsNullOrEmpty(_strarr[l]) && uint.TryParse(_strarr[l], out data))
                    {
                        qowindow.dataList.Add(data);
                    }
                }
                qmenu.type = QMenuEnum.eOpenWindow;
                qmenu.mObjectMenu = qowindow;
                break;
            case "playaudio":
                QPlayAudio qpaudio = new QPlayAudio();
                string path = menuele.GetAttribute("path");
                string type = menuele.GetAttribute("type");
                qpaudio.path = path;
                byte.TryParse(type, out qpaudio.type);

                qmenu.type = QMenuEnum.ePlayAudio;
                qmenu.mObjectMenu = qpaudio;
                break;
            case "clientqe":
                ClientQE cQE = new ClientQE();
                cQE.text = menuele.GetAttribute("text");

                qmenu.type = QMenuEnum.eClientqe;
                qmenu.mObjectMenu = cQE;
                break;
            case "serverqe":
                ServerQE sQE = new ServerQE();
                sQE.text = menuele.GetAttribute("text");

                qmenu.type = QMenuEnum.eServerqe;
                qmenu.mObjectMenu = sQE;
                break;
            case "story":
                QStory _qStory =new QStory();
                _qStory.audio = menuele.GetAttribute("audio");
                issucceed = LoadTaskMainMenu(menuele.ChildNodes, null, _qStory.qmenuList);
                qmenu.type = QMenuEnum.eStory;
                qmenu.mObjectMenu = _qStory;
                break;
            case "relate":
                QRelate relate = new QRelate();
                
                string op = menuele.GetAttribute("op");
                // `Enum.IsDefined` with a string matches member names exactly and is
                // case-sensitive. An undefined `op` leaves `relate.op` at 0.
                if (Enum.IsDefined(typeof(RelationClientCmd.RELATION), op))
                {
                    object _charType = Enum.Parse(typeof(RelationClientCmd.RELATION), op);
                    relate.op = (byte)(RelationClientCmd.RELATION)_charType;
                }
                string type1 = menuele.GetAttribute("type");
                if (!string.IsNullOrEmpty(type1))
                {
                    // Example: type="A-B" adds A's value and then B's value to `bt`, each only if
                    // defined. If A is undefined, B's value ends up at index 0.
                    string[] _strarrType = type1.Split('-');
                    if (Enum.IsDefined(typeof(RelationClientCmd.eRELATION_TYPE), _strarrType[0]))
                    {
                        object _charType = Enum.Parse(typeof(RelationClientCmd.eRELATION_TYPE), _strarrType[0]);
                        relate.bt.Add((byte)(RelationClientCmd.eRELATION_TYPE)_charType);
                    }
                    // B is read only when there are exactly two parts; "A-B-C" adds at most A.
                    if (_strarrType.Length == 2)
                    {
                        if (Enum.IsDefined(typeof(RelationClientCmd.SwornOperate), _strarrType[1]))
                        {
                            object _charType = Enum.Parse(typeof(RelationClientCmd.SwornOperate), _strarrType[1]);
                            relate.bt.Add((byte)(RelationClientCmd.SwornOperate)_charType);
                        }
                    }
                    
                }
                
                relate.text = menuele.GetAttribute("text");
                qmenu.type = QMenuEnum.eRelate;
                qmenu.mObjectMenu = relate;
                break;
            case "quitcopy":
                qmenu.type = QMenuEnum.eQuitCopy;
                break;
            case "unionbuild":
                // The type is set before the check, so an undefined `type` name still adds an
                // item, with a null payload.
                qmenu.type = QMenuEnum.eUnionBuild;
                string _c_type = menuele.GetAttribute("type");
                if (!Enum.IsDefined(typeof(UnionClientCmd.eUnionBuild), _c_type))
                    break;
                UnionClientCmd.eUnionBuild _c_type_val = (UnionClientCmd.eUnionBuild)Enum.Parse(typeof(UnionClientCmd.eUnionBuild), _c_type);

                // The payload is a boxed byte, not a class instance.
                qmenu.mObjectMenu = (byte)_c_type_val;
                break;
            case "makeselect":
                qmenu.type = QMenuEnum.eMakeSelect;
                string make_text = menuele.GetAttribute("text");
                qmenu.mObjectMenu = make_text;
                break;
            case "ttstip":
                qmenu.type = QMenuEnum.eTtsTip;
                QClientTts _tips = new QClientTts();
                // Unlike the rest of this method, these use `Parse`. A missing or non-numeric
                // value throws `FormatException`, and an out-of-range value throws
                // `OverflowException`.
                _tips.type = byte.Parse(menuele.GetAttribute("type"));
                _tips.voiceid = ushort.Parse(menuele.GetAttribute("voiceid"));
                // Kept as strings split on '-', for example "5-9" gives {"5","9"}.
                _tips.data = menuele.GetAttribute("npcid").Split('-');
                qmenu.mObjectMenu = _tips;
                break;
            case "newcmd":
                qmenu.type = QMenuEnum.eNewCmd;
                ServerQE serverCMD = new ServerQE();
                // Reuses `ServerQE`, but fills it from the `data` attribute rather than `text`.
                serverCMD.text = menuele.GetAttribute("data");
                qmenu.mObjectMenu = serverCMD;
                break;
            case "desc":
                qmenu.type = QMenuEnum.eCopyDesc;
                CopyDesc desc = new CopyDesc();
                ushort.TryParse(menuele.GetAttribute("copy"), out desc.copy);
                qmenu.mObjectMenu = desc;
                break;
            case "pipeinum":
                qmenu.type = QMenuEnum.ePiPeiNum;
                break;
            case "homeland":
                qmenu.type = QMenuEnum.eHome;
                byte _op = 0;
                byte.TryParse(menuele.GetAttribute("op"), out _op);
                // Boxed byte payload; 0 when `op` is missing or not a byte.
                qmenu.mObjectMenu = _op;
                break;
            default:
                return true;
        }
        if (qMenuList == null)
        {
            return false;
        }
        qMenuList.Add(qmenu);
        return true;
    }
    /// <summary>
    /// Fills `mQMainMenu` with `mainmenu` elements, each one's children loaded recursively into its
    /// own lists. Any other element goes to `LoadTaskSubMenu` with `qMenuList`. Returns false if
    /// any item anywhere below failed, but keeps loading the rest.
    /// </summary>
    public bool LoadTaskMainMenu(XmlNodeList menunotes, List<QMainMenu> mQMainMenu, List<QMenu> qMenuList)
    {
        bool issucceed = true;
        for (int i = 0; i < menunotes.Count; i++)
        {
            // Comment nodes are skipped; every other node is cast straight to `XmlElement`.
            if (menunotes[i].NodeType == XmlNodeType.Comment)
            {
                continue;
            }
            XmlElement menuele = (XmlElement)menunotes[i];
            if (menuele.GetAttribute("debug").Equals("1"))
            {
                continue;
            }

            if ("mainmenu" == menuele.Name)
            {
                QMainMenu qsubmenu = new QMainMenu();
                string check = menuele.GetAttribute("check");
                // A `Prerequisite` is created only when `check` is non-empty, so `presite` stays
                // null otherwise. `pretype` and `oper` stay 0 when their names are not defined
                // members.
                if (!string.IsNullOrEmpty(check))
                {
                    qsubmenu.presite = new Prerequisite();
                    if (Enum.IsDefined(typeof(QCheckType), check))
                    {
                        object _charType = Enum.Parse(typeof(QCheckType), check);
                        qsubmenu.presite.pretype = (byte)(QCheckType)_charType;
                    }
                    string op = menuele.GetAttribute("op");
                    if (Enum.IsDefined(typeof(QCheckOp), op))
                    {
                        object _charType = Enum.Parse(typeof(QCheckOp), op);
                        qsubmenu.presite.oper = (byte)(QCheckOp)_charType;
                    }
                    qsubmenu.presite.para = menuele.GetAttribute("para");
                    qsubmenu.presite.val = menuele.GetAttribute("value");
                }

                mQMainMenu.Add(qsubmenu);
                // The recursive call comes first in the `&&`, so it still runs after an earlier
                // failure; written the other way round, short-circuiting would skip it.
                issucceed = LoadTaskMainMenu(menuele.ChildNodes, qsubmenu.mQMainMenu, qsubmenu.mQMenu) && issucceed;
                // Both lists become null when empty, matching the null-for-empty rule in
                // `LoadTaskEvetXml`.
                if (qsubmenu.mQMainMenu.Count == 0)
                {
                    qsubmenu.mQMainMenu = null;
                }
                if (qsubmenu.mQMenu.Count == 0)
                {
                    qsubmenu.mQMenu = null;
                }
            }
            else
            {
                issucceed = LoadTaskSubMenu(menuele, qMenuList) && issucceed;
            }
        }
        return issucceed;
    }
}
/// <summary>
/// Quest text for one `state` value; `text` is never left empty while `shorttext` is set.
/// </summary>
public class QDescription
{
    public int state;
    public string shorttext = "";
    public string text = "";
    public string process = "";
}
public class QuestEvent
{
    public uint id;
    public string key = "";

    public List<QEmbranchment> mQEmbranchment = new List<QEmbranchment>();
}

public class QEmbranchment
{
    public uint id;

    public List<QActions> mQActions = new List<QActions>();
    public List<QActions> mQActionsElse = new List<QActions>();
}

public class QActions
{
    public List<QMainMenu> mQMainMenu = new List<QMainMenu>();
}

/// <summary>
/// `LoadTaskSubMenu` always replaces the `eMenuMax` default. Depending on `type`, `mObjectMenu`
/// holds a payload object, a boxed byte, a string, or null.
/// </summary>
public class QMenu
{
    public QMenuEnum type = QMenuEnum.eMenuMax;
    public object mObjectMenu;
}

/// <summary>
/// `presite` is null when the element had no `check`. After loading, either list is null if it
/// would have been empty.
/// </summary>
public class QMainMenu
{
    public Prerequisite presite;
    public List<QMainMenu> mQMainMenu = new List<QMainMenu>();
    public List<QMenu> mQMenu = new List<QMenu>();
}

public class Prerequisite
{
    public byte oper;
    public byte pretype;
    public string para;
    public string val;

}

public class ClientText
{
    public uint voiceid;
    public string text = "";
    public uint npcid;
}

public class ClientOptionText
{
    public string text = "";
    public List<QMenu> menuList = new List<QMenu>();

    /// <summary>
    /// Slot 0 backs `stay` and slot 1 backs `ignore`. The array is null until one of them is set,
    /// and its length depends on which setter ran first.
    /// </summary>
    private ushort[] _ignArr;

    public bool checkSafe;
    public bool stay
    {
        get
        {
            // Reads false when the array was never allocated.
            return _ignArr != null && _ignArr[0] == 1;
        }
        set
        {
            if (_ignArr == null)
                _ignArr = new ushort[1];
            _ignArr[0] = (ushort)(value ? 1 : 0);
        }
    }
    public ushort ignore
    {
        get
        {
            // Returns 0 when the array is absent or has only the one slot that `stay` allocates.
            if (_ignArr != null && _ignArr.Length > 1)
                return _ignArr[1];
            return 0;
        }
        set
        {
            if (_ignArr == null)
                _ignArr = new ushort[2];

            _ignArr[1] = value;

        }
    }
}
public class CopyDesc
{
    public ushort copy;
}
public class QOpenWindow
{
    public string name = "";
    public List<uint> dataList = new List<uint>();
    public int npcId;
}
public class QPlayAudio
{
    public byte type;
    public string path = "";
}

public class ClientQE
{
    public string text = "";
}

public class ServerQE
{
    public string text = "";
}

public class QStory
{
    public string audio;
    /// <summary>
    /// The `nextMenu` property returns this same list object, not a copy.
    /// </summary>
    public List<QMenu> qmenuList = new List<QMenu>();
    // 剧情播完后执行的菜单
    public List<QMenu> nextMenu { get { return qmenuList; } }
}
public class QRelate
{
    public byte op;
    public string text;
    /// <summary>
    /// Holds zero, one or two bytes parsed from the `type` attribute, in the order they were found
    /// defined.
    /// </summary>
    public List<byte> bt = new List<byte>();
}
public class QClientTts
{
    public byte type;
    public ushort voiceid;
    public string[] data;
}


/// <summary>
/// `Load` groups experience rows by union function and returns one new `UnionElement` per function.
/// The instance it is called on is not filled.
/// </summary>
public class UnionElement : xml_csharp_interface
{
    public Dictionary<byte, int> expData = new Dictionary<byte, int>();
    public Hashtable Load(XmlDocument doc)
    {
        // The typed dictionary is used while grouping and copied to a `Hashtable` at the end.
        Dictionary<byte, UnionElement> list = new Dictionary<byte, UnionElement>();
        XmlNodeList xnl = doc.SelectSingleNode("info").ChildNodes;
        for (int i = 0; i < xnl.Count; i++)
        {
            byte type = 0;
            byte level = 0;
            int exp = 0;
            // Every child of `info` is cast to `XmlElement`. A failed parse leaves level or exp at
            // 0.
            XmlElement ele = (XmlElement)xnl[i];
            string _level = ele.GetAttribute("level");

            string _exp = ele.GetAttribute("exp");
            byte.TryParse(_level, out level);
            int.TryParse(_exp, out exp);
            // Maps each tag name to a function value; an unrecognized tag keeps type 0 and is
            // grouped under key 0.
            if (ele.Name.Equals("union")) type = (byte)UnionClientCmd.eUFunction.eU_TONGPAI;
            else if (ele.Name.Equals("qinglong")) type = (byte)UnionClientCmd.eUFunction.eU_YUANFANG;
            else if (ele.Name.Equals("baihu")) type = (byte)UnionClientCmd.eUFunction.eU_YUANSHOU;
            else if (ele.Name.Equals("xuanwu")) type = (byte)UnionClientCmd.eUFunction.eU_BACK;
            else if (ele.Name.Equals("zhuque")) type = (byte)UnionClientCmd.eUFunction.eU_FRONT;
            if (!list.ContainsKey(type))
            {
                list.Add(type, new UnionElement());
            }
            // Example: two `union` rows with level 1/exp 100 and level 2/exp 250 give {1:100,
            // 2:250} under that key. A repeated level within one type makes `Dictionary.Add`
            // throw.
            list[type].expData.Add(level, exp);
        }
        // Keys become boxed bytes, so lookups must use a `byte` key.
        Hashtable result = new Hashtable();
        foreach (KeyValuePair<byte, UnionElement> keypair in list)
        {
            result.Add(keypair.Key, keypair.Value);
        }
        return result;
    }
}
/// <summary>
/// Each value is parsed from the attribute of the same name and is 0 when that is missing.
/// `gotoDic` maps each goto id to its `npc` value.
/// </summary>
public class RegionArea
{
    public byte id;
    public float x;
    public float y;
    public float z;
    public float xl;
    public float yl;
    public float zl;
    public Dictionary<byte, uint> gotoDic = new Dictionary<byte, uint>();
}

/// <summary>
/// One NPC placement read from a map file's `npc` element.
/// </summary>
public class MapNpc {
    public uint npcId;
    public bool isMonster;
    public float x;
    public float y;
    public float z;
    public uint questid;
}

/// <summary>
/// `Load` reads one map file into a single new `MapElement`. NPCs and regions from every `copy`
/// child are merged into that one element's lists.
/// </summary>
public class MapElement : xml_csharp_interface
{
    public List<RegionArea> regionList = new List<RegionArea>();
    public List<MapNpc> mapnpcList = new List<MapNpc>();
    public byte mapid;
    public Hashtable Load(XmlDocument doc)
    {
        Hashtable hashtable = new Hashtable();
        MapElement cdata = new MapElement();
        var mapele = doc.SelectSingleNode("map");
        XmlElement ele = (XmlElement)mapele;
        // `byte.Parse` throws when the map id is missing, non-numeric or above 255. The table
        // always holds exactly this one entry.
        cdata.mapid = byte.Parse(ele.GetAttribute("id"));
        hashtable.Add(cdata.mapid, cdata);

        XmlNodeList nodes = mapele.ChildNodes;
        for (int i = 0; i < nodes.Count; i++)
        {
            if (nodes[i].Name.Equals("copy"))
            {
                // For the copy whose id is exactly "11208", all `camp` and `clientnpc` groups are
                // read. For other copies, only groups with id "255" are read.
                bool damo_copy = ((XmlElement)nodes[i]).GetAttribute("id").Equals("11208");
                XmlNodeList nodes2 = nodes[i].ChildNodes;
                for (int x = 0; x < nodes2.Count; x++)
                {
                    XmlNode node2 = nodes2[x];
                    if (node2.Name.Equals("camp") || node2.Name.Equals("clientnpc"))
                    {
                        XmlElement camp = (XmlElement)node2;
                        if (!damo_copy && !camp.GetAttribute("id").Equals("255")) continue;

                        XmlNodeList z = node2.ChildNodes;

                        for (int p = 0; p < z.Count; p++)
                        {
                            if (z[p].Name.Equals("npc"))
                            {
                                XmlElement eee = (XmlElement)z[p];
                                MapNpc n = new MapNpc();
                                uint.TryParse(eee.GetAttribute("id"), out n.npcId);
                                // `isMonster` is false only when `baseai` is exactly "7"; a
                                // missing `baseai` counts as a monster.
                                n.isMonster = !eee.GetAttribute("baseai").Equals("7");
                                float.TryParse(eee.GetAttribute("x"), out n.x);
                                float.TryParse(eee.GetAttribute("y"), out n.y);
                                float.TryParse(eee.GetAttribute("z"), out n.z);
                                uint.TryParse(eee.GetAttribute("quest"), out n.questid);
                                cdata.mapnpcList.Add(n);
                            }
                        }
                    }
                    else if (nodes[i].ChildNodes[x].Name.Equals("region"))
                    {
                        XmlElement chileele = (XmlElement)node2;
                        RegionArea region = new RegionArea();
                        byte.TryParse(chileele.GetAttribute("id"), out region.id);
                        float.TryParse(chileele.GetAttribute("x"), out region.x);
                        float.TryParse(chileele.GetAttribute("z"), out region.z);
                        float.TryParse(chileele.GetAttribute("y"), out region.y);
                        float.TryParse(chileele.GetAttribute("xl"), out region.xl);
                        float.TryParse(chileele.GetAttribute("zl"), out region.zl);
                        float.TryParse(chileele.GetAttribute("yl"), out region.yl);
                        XmlNodeList itemnode = node2.ChildNodes;
                        for (int j = 0; j < itemnode.Count; j++)
                        {
                            if (itemnode[j].Name.Equals("goto"))
                            {
                                XmlElement goele = (XmlElement)itemnode[j];
                                byte _gotoid;
                                byte.TryParse(goele.GetAttribute("id"), out _gotoid);
                                uint _npcid;
                                uint.TryParse(goele.GetAttribute("npc"), out _npcid);
                                // A repeated goto id within one region makes `Dictionary.Add`
                                // throw.
                                region.gotoDic.Add(_gotoid, _npcid);
                            }
                        }
                        cdata.regionList.Add(region);
                    }
                }
            }
        }
        return hashtable;
    }

}

public class ActiveWeekElement
{
    public uint name;
    public ushort tip;
    public ushort beginTime;
    public ushort endTime;
    public ushort npc;

    /// <summary>
    /// Static, so one dictionary keyed by a byte, holding a list of entries per key, is shared by
    /// every instance.
    /// </summary>
    public static Dictionary<byte, List<ActiveWeekElement>> weekActivityDict = new Dictionary<byte, List<ActiveWeekElement>>();
}
