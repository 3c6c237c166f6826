/*
 * Defines the binary messages for items, skills, states, shops and trading that pass between
 * client and game server, each as a nested class that writes its fields into bytes in Pack and
 * reads them back in UnPack. Property messages derive from stPropertyClientCmd, which sets gsCmd
 * to 4, and trade messages derive from stTradeClientCmd, which sets gsCmd to 17. Each subclass
 * then stores one of the byte constants below in gsParam, so one number (2, for example) can name
 * different messages under the two gsCmd values. Every override calls the base Pack or UnPack
 * first and then appends to mData or reads from the shared unpackpos cursor in a fixed order that
 * must match the peer's layout byte for byte. Some payloads are ProtoBuf blobs behind a ushort
 * length, and several UnPack methods also write straight into GlobalData, refresh UI layers or
 * play sounds.
 */
using ProtoBuf;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Has no instance state: its members are constants, one private static location, and nested
/// message, record and enum types. Nested types can reach the private and internal constants
/// declared here, which is how the private PARROT and SUPER_EYE params are used.
/// </summary>
public class ItemClientCmd
{
    /// <summary>
    /// Equals uint.MaxValue. It has the same all-ones bit pattern as the fields of a default
    /// stObjectLocation and as the InvaildObject values of -1 read as uint.
    /// </summary>
    public const uint INVALID_THISID = 4294967295u;

    private static ItemClientCmd.stObjectLocation INVALID_POS;

    /// <summary>
    /// gsParam is a byte, so every property param must fit in 0..255. The values here are not
    /// declared in numeric order: 126 and 127 are the "M" add variants and 41 is the plain list
    /// form. Check the whole list for collisions before adding a value.
    /// </summary>
    public const byte ADDUSEROBJECT_M_PROPERTY_CLIENT = 126;

    public const byte REMOVEUSEROBJECT_PROPERTY_CLIENT = 2;

    public const byte SWAPUSEROBJECT_PROPERTY_CLIENT = 3;

    public const byte SPLITUSEROBJECT_PROPERTY_CLIENT = 4;

    public const byte REFCOUNTOBJECT_PROPERTY_CLIENT = 6;

    public const byte USEUSEROBJECT_PROPERTY_CLIENT = 7;

    public const byte PICKUPITEM_PROPERTY_CLIENT = 8;

    public const byte ITEM_PROPERTY_CLIENT = 9;

    /// <summary>
    /// This value and the next are not message params. The group value 4 is the same number that
    /// the stGameAccelKey constructor writes as a literal into mGroup.
    /// </summary>
    public const byte MAIN_ACCESS_KEY_NUM = 5;

    public const byte MAIN_ACCESS_KEY_GROUP = 4;

    public const byte EQUIP_SKILL_CLIENT = 11;

    public const byte ACCELKEY_PROPERTY_CLIENT = 12;

    public const byte ADDUSERSKILL_PROPERTY_CLIENT = 13;

    public const byte UPGRADEUSERSKILL_PROPERTY_CLIENT = 14;

    public const byte REMOVEUSERSKILL_PROPERTY_CLIENT = 15;

    public const byte SYSTEMSETTINGS_PROPERTY_CLIENT = 16;

    public const byte SERVER_VAR_PROPERTY_CLIENT = 17;

    public const byte SEVENDAY_LIST_CLIENT = 18;

    public const byte SEVENDAY_AWARD_CLIENT = 19;

    /// <summary>
    /// Declared as int rather than byte, so stSelectPropertyClientCmd casts it to byte before
    /// storing it in gsParam. ZHAN_LING_UP and ZHAN_LING_SKILL_MI below are handled the same way.
    /// </summary>
    public const int SELECT_PROPERTY_CLIENT = 27;

    public const byte GET_STATE_PROPERTY_CLIENT = 28;

    public const byte SELECT_MAINUSER_PROPERTY_CLIENT = 29;

    public const byte SELECT_RETURN_MAINUSER_PROPERTY_CLIENT = 30;

    public const byte DURABIILTY_USERCMD_CLIENT = 31;

    public const byte SELECT_RETURN_STATES_PROPERTY_CLIENT = 32;

    public const byte CLEARSKILL_CLIENT = 33;

    public const byte HONOR_TO_PKVALUE_PROPERTY_CLIENT = 35;

    public const byte SCROLL_MAP_PROPERTY_CLIENT = 36;

    public const byte SELECT_RETURN_STATE_PROPERTY_CLIENT = 37;

    public const byte REQUEST_INC_MAP_PROPERTY_CLIENT = 38;

    public const byte SELECT_RETURN_HORSE_PROPERTY_CLIENT = 39;

    /// <summary>
    /// The list form carries a count followed by fixed 12-byte t_MObject records. The single
    /// ADDUSEROBJECT_M form (126) carries one ProtoBuf object instead.
    /// </summary>
    public const byte ADDUSEROBJECT_LIST_M_PROPERTY_CLIENT = 127;

    public const byte ADDUSEROBJECT_LIST_PROPERTY_CLIENT = 41;

    /// <summary>
    /// PAUSE_STATUS is internal and the next two are private. That is enough because only the
    /// nested message classes in this type use them.
    /// </summary>
    internal const byte PAUSE_STATUS_PROPERTY_CLIENT = 42;

    private const byte PARROT_MANTRA_PROPERTY_CLIENT = 43;

    private const byte SUPER_EYE_PROPERTY_CLIENT = 44;

    public const byte FOUNDITEM_PROPERTY_CLIENT = 100;

    public const byte STARUP_PROPERTY_CLIENT = 101;

    public const byte EQUIPREMAKE_PROPERTY_CLIENT = 103;

    public const byte ENCHASEL_PROPERTY_CLIENT = 104;

    public const byte DE_ENCHASEL_PROPERTY_CLIENT = 105;

    public const byte DECOMPOSE_PROPERTY_CLIENT = 106;

    public const byte COMPOSEITEM_PROPERTY_CLIENT = 107;

    public const byte BIND_EQUIP_PROPERTY_CLIENT = 108;

    public const byte MAKE_HOLE_EQUIP_PROPERTY_CLIENT = 109;

    public const byte STARUP_MOVE_PROPERTY_CLIENT = 110;

    public const byte PET_MOVE_PROPERTY_CLIENT = 112;

    public const byte PET_FREE_PROPERTY_CLIENT = 113;

    public const byte EQUIP_FIX_PROPERTY_CLIENT = 114;

    public const byte RESPONSE_PROPERTY_CLIENT = 120;

    public const byte SHENQI_CLIENT = 123;

    public const byte GEM_LIST_CLIENT = 124;

    public const byte ITEM_CD_LIST_CLIENT = 125;

    /// <summary>
    /// GIFT_ITEM_CLIENT (34) is declared among the 100-range values, so a scan in declaration order
    /// would miss it when looking for a free number.
    /// </summary>
    public const byte GIFT_ITEM_CLIENT = 34;

    public const byte HORSE_SPEED_UP_PROPERTY_CLIENT = 117;

    public const byte LIVE_SKILL_MAKE_PROPERTY_CLIENT = 116;

    public const byte PET_STARUP_PROPERTY_CLIENT = 111;

    public const byte HORSE_FREE_PROPERTY_CLIENT = 115;

    /// <summary>
    /// Typed as int, so the constructor casts it to byte. At 118 it fits in the byte-sized gsParam.
    /// </summary>
    public const int ZHAN_LING_UP_PROPERTY_CLIENT = 118;

    public const int ZHAN_LING_SKILL_MI_CLIENT = 121;

    public const byte DIAO_YU_START_CLIENT = 128;

    public const byte ITEM_SHORTCUT_KEY = 119;

    public const byte AWARD_NOTIFY_CLIENT = 129;

    public const byte UNBIND_EQUIP_PROPERTY_CLIENT = 130;

    public const byte REBUILD_EQUIP_INFO = 131;

    /// <summary>
    /// Has the same value as REQUEST_SELL_INFO_CLIENT (20). They do not clash because the voice
    /// message is sent with gsCmd 4 and the sell-info message with gsCmd 17.
    /// </summary>
    public const byte SEND_VOICE_POS = 20;

    public const byte ZHU_HUN_EQUIP = 132;

    public const byte ACU_POINT_SKILL = 133;

    public const byte EQUIP_VALUE_REPLACE = 134;

    public const byte COOK_LIST_CMD = 135;

    public const byte COOK_ADD_CMD = 136;

    public const byte ARTI_FUNC_CMD = 137;

    /// <summary>
    /// From here to SHENG_XIAO_UPGRADE_CMD (149) the params are internal and each is used by
    /// exactly one internal message class below.
    /// </summary>
    internal const byte SHENG_BING_INFO_CMD = 138;

    internal const byte JING_MAI_INFO_CMD = 139;

    internal const byte SOUL_INFO_CMD = 140;

    internal const byte STR_CMD = 141;

    internal const byte SMELT_SOUL_CMD = 142;

    internal const byte WEI_SHI_CMD = 143;

    internal const byte WEI_SHI_UPGRADE_CMD = 144;

    internal const byte RECRUITMENT_INFO_CMD = 145;

    internal const byte RECRUITMENT_BIND_CMD = 146;

    internal const byte JIN_HUA_LUN_CMD = 147;

    internal const byte BA_GUA_UPGRADE_CMD = 148;

    internal const byte SHENG_XIAO_UPGRADE_CMD = 149;

    /// <summary>
    /// The trade params start here. They are used only with gsCmd 17, so they overlap the property
    /// values above freely (0..9 reappear, for instance).
    /// </summary>
    public const byte REQUEST_TRADE_CLIENT = 0;

    public const byte ANSWER_TRADE_CLIENT = 1;

    public const byte BEGIN_TRADE_CLIENT = 2;

    public const byte COMMIT_TRADE_CLIENT = 5;

    public const byte CANCEL_TRADE_CLIENT = 6;

    public const byte FINISH_TRADE_CLIENT = 7;

    public const byte ADD_OBJECT_TRADE_CLIENT = 8;

    public const byte REMOVE_OBJECT_TRADE_CLIENT = 9;

    public const byte VISITNPC_TRADE_CLIENT = 10;

    public const byte BUYOBJECT_NPCTRADE_CLIENT = 11;

    public const byte SELLOBJECT_NPCTRADE_CLIENT = 12;

    public const byte SHOP_NPCTRADE_CLIENT = 13;

    public const byte SELLHORSE_NPCTRADE_CLIENT = 14;

    public const byte STORE_INFO_NPCTRADE_CLIENT = 15;

    public const byte START_SELL_CLIENT = 16;

    public const byte FINISH_SELL_CLIENT = 17;

    public const byte ADD_OBJECT_SELL_CLIENT = 18;

    public const byte REMOVE_OBJECT_SELL_CLIENT = 19;

    public const byte REQUEST_SELL_INFO_CLIENT = 20;

    public const byte UPDATE_STORE_PASS_CLIENT = 22;

    public const byte CAN_SELL_CLIENT = 23;

    public const byte GOLD_GIVE_CLIENT = 24;

    public const byte FRESH_SHOP_CLIENT = 25;

    public const byte GIVE_AWARD_CLIENT = 30;

    public const byte AWARD_LIST_CLIENT = 31;

    public const byte BOX_LIST_CLIENT = 32;

    public const byte RET_BOX_OPEN_MOBILE_CLIENT = 40;

    public const byte ACTIVE_CODE_CLIENT = 35;

    /// <summary>
    /// Typed as int. stGetActiveAwardClientCmd writes the literal 36 into gsParam rather than this
    /// constant.
    /// </summary>
    public const int GET_ACTIVE_AWARD = 36;

    public const byte MOBILE_VISITNPC_TRADE_CLIENT = 39;

    public const byte GET_QUEST_AWARD_CLIENT = 37;

    public const byte QUEST_AWARD_LIST_CLIENT = 38;

    public const byte RET_BUYOBJECT_CLIENT = 42;

    public const byte BOX_OPEN_NUM_CLIENT = 44;

    public const byte ACHIEVEMENT_LIST = 45;

    public const byte AUCTION_LIST_CMD = 46;

    public const byte AUCTION_HIGH_PRICE = 47;

    /// <summary>
    /// This param and UNION_WAREHOUSE_ITEM_LIST are internal because their message classes are
    /// internal.
    /// </summary>
    internal const byte SHOPPING_CART_BUY_NPCTRADE_CLIENT = 48;

    public const byte UNION_WAREHOUSE_AUCTION_HIGH_PRICE = 49;

    internal const byte UNION_WAREHOUSE_ITEM_LIST = 50;

    public class oskill
    {
        private uint id;

        private byte level;

        private byte count;

        private byte maxcount;

        private byte other;
    }

    /// <summary>
    /// A fixed 12-byte place record: location and table as uints, then x and y as ushorts. The
    /// default constructor fills every field with its type's maximum value, the same all-ones
    /// pattern as INVALID_THISID, so a fresh instance describes no real place.
    /// </summary>
    public class stObjectLocation
    {
        public uint dwLocation;

        public uint dwTableID;

        public ushort x;

        public ushort y;

        /// <summary>
        /// Reads the four fields starting at _pos and returns the index just past them, so _pos 10
        /// yields 22. Callers such as t_Object.UnPack and stSwapObjectPropertyClientCmd feed this
        /// return value into the next read, so the size must stay at 12 bytes.
        /// </summary>
        public int UnPack(byte[] msg, int _pos)
        {
            int num = _pos;
            this.dwLocation = CUtility.BytesTouint(msg, num);
            num += 4;
            this.dwTableID = CUtility.BytesTouint(msg, num);
            num += 4;
            this.x = CUtility.BytesToUshort(msg, num);
            num += 2;
            this.y = CUtility.BytesToUshort(msg, num);
            num += 2;
            return num;
        }

        /// <summary>
        /// Appends the fields in the same order UnPack reads them, so bytes written here read back
        /// unchanged with UnPack.
        /// </summary>
        public void Pack(List<byte> mData)
        {
            CUtility.uintToBytesList(this.dwLocation, mData);
            CUtility.uintToBytesList(this.dwTableID, mData);
            CUtility.ushortToBytesList(this.x, mData);
            CUtility.ushortToBytesList(this.y, mData);
        }

        /// <summary>
        /// uint.MaxValue and ushort.MaxValue written as literals. Compare against these values, or
        /// against INVALID_THISID, to recognise an unset location.
        /// </summary>
        public stObjectLocation()
        {
            this.dwLocation = 4294967295u;
            this.dwTableID = 4294967295u;
            this.x = 65535;
            this.y = 65535;
        }

        /// <summary>
        /// Copies the four value-typed fields, so later changes to the copy do not reach loc.
        /// Passing null throws on the first field access.
        /// </summary>
        public stObjectLocation(ItemClientCmd.stObjectLocation loc)
        {
            this.dwLocation = loc.dwLocation;
            this.dwTableID = loc.dwTableID;
            this.x = loc.x;
            this.y = loc.y;
        }

        private stObjectLocation(uint loc, uint tab, ushort _x, ushort _y)
        {
            this.dwLocation = loc;
            this.dwTableID = tab;
            this.x = _x;
            this.y = _y;
        }

        private void tab(uint tab)
        {
            this.dwTableID = tab;
        }

        private uint tab()
        {
            return this.dwTableID;
        }

        private uint loc()
        {
            return this.dwLocation;
        }

        private ushort xpos()
        {
            return this.x;
        }

        private ushort ypos()
        {
            return this.y;
        }
    }

    public class stClientObjectTiny
    {
        public ushort dwObjectID;

        public uint dwNum;

        public byte bind;
    }

    /// <summary>
    /// A fixed-size item record used by trade add-object and rebuild-info messages. Pack and UnPack
    /// share one field order: three uints, upgrade, dur and maxdur, holeCount, four hole uints, a
    /// 32-byte maker, bind, nine uints and thirty ushorts.
    /// </summary>
    public class stClientObject
    {
        public uint qwThisID;

        public uint dwObjectID;

        public uint dwNum;

        public byte upgrade;

        public ushort dur;

        public ushort maxdur;

        public byte holeCount;

        public uint[] hole;

        public string maker;

        public byte bind;

        public uint maxhp;

        public uint atk;

        public uint pdef;

        public uint mdef;

        public uint star_maxhp;

        public uint star_atk;

        public uint star_pdef;

        public uint star_mdef;

        public uint star_qipo;

        public ushort mvspeed;

        public ushort atrating;

        public ushort akdodge;

        public ushort hpr;

        public ushort totalmaxhprate;

        public ushort totalpdamrate;

        public ushort totalpdefrate;

        public ushort totalmdefrate;

        public ushort bang;

        public ushort hitRecovery;

        public ushort xiXue;

        public ushort alldef;

        public ushort eqadd;

        public ushort ignorepdef;

        public ushort ignoremdef;

        public ushort bangdef;

        public ushort npcdamage;

        public ushort npcdefence;

        public ushort hpaddupa;

        public ushort hpaddupd;

        public ushort incgold;

        public ushort dtid;

        public ushort mf;

        public ushort dpddam;

        public ushort dmddam;

        public ushort flySpeed;

        public ushort swimSpeed;

        public ushort qipo;

        public ushort dpdefvalue;

        public ushort dmdefvalue;

        /// <summary>
        /// Appends the record in the same order UnPack reads it. Reordering or inserting a field
        /// here without the same change in UnPack breaks every stAddObjectTradeClientCmd exchange.
        /// </summary>
        public void Pack(List<byte> data)
        {
            CUtility.uintToBytesList(this.qwThisID, data);
            CUtility.uintToBytesList(this.dwObjectID, data);
            CUtility.uintToBytesList(this.dwNum, data);
            data.Add(this.upgrade);
            CUtility.ushortToBytesList(this.dur, data);
            CUtility.ushortToBytesList(this.maxdur, data);
            data.Add(this.holeCount);
            this.hole = new uint[4];
            for (int i = 0; i < this.hole.Length; i++)
            {
                CUtility.uintToBytesList(0, data);
            }
            // maker goes through a fixed 32-byte buffer, matching the 32 bytes UnPack reads for
            // it, so the following bind byte lands at the same offset however long the name is.
            byte[] msg = new byte[32];
            CUtility.StringToTdrBytesDefault(msg, this.maker);
            CUtility.BytesToBytesList(msg, data);
            data.Add(this.bind);
            CUtility.uintToBytesList(this.maxhp, data);
            CUtility.uintToBytesList(this.atk, data);
            CUtility.uintToBytesList(this.pdef, data);
            CUtility.uintToBytesList(this.mdef, data);
            CUtility.uintToBytesList(this.star_maxhp, data);
            CUtility.uintToBytesList(this.star_atk, data);
            CUtility.uintToBytesList(this.star_pdef, data);
            CUtility.uintToBytesList(this.star_mdef, data);
            CUtility.uintToBytesList(this.star_qipo, data);
            CUtility.ushortToBytesList(this.mvspeed, data);
            CUtility.ushortToBytesList(this.atrating, data);
            CUtility.ushortToBytesList(this.akdodge, data);
            CUtility.ushortToBytesList(this.hpr, data);
            CUtility.ushortToBytesList(this.totalmaxhprate, data);
            CUtility.ushortToBytesList(this.totalpdamrate, data);
            CUtility.ushortToBytesList(this.totalpdefrate, data);
            CUtility.ushortToBytesList(this.totalmdefrate, data);
            CUtility.ushortToBytesList(this.bang, data);
            CUtility.ushortToBytesList(this.hitRecovery, data);
            CUtility.ushortToBytesList(this.xiXue, data);
            CUtility.ushortToBytesList(this.alldef, data);
            CUtility.ushortToBytesList(this.eqadd, data);
            CUtility.ushortToBytesList(this.ignorepdef, data);
            CUtility.ushortToBytesList(this.ignoremdef, data);
            CUtility.ushortToBytesList(this.bangdef, data);
            CUtility.ushortToBytesList(this.npcdamage, data);
            CUtility.ushortToBytesList(this.npcdefence, data);
            CUtility.ushortToBytesList(this.hpaddupa, data);
            CUtility.ushortToBytesList(this.hpaddupd, data);
            CUtility.ushortToBytesList(this.incgold, data);
            CUtility.ushortToBytesList(this.dtid, data);
            CUtility.ushortToBytesList(this.mf, data);
            CUtility.ushortToBytesList(this.dpddam, data);
            CUtility.ushortToBytesList(this.dmddam, data);
            CUtility.ushortToBytesList(this.flySpeed, data);
            CUtility.ushortToBytesList(this.swimSpeed, data);
            CUtility.ushortToBytesList(this.qipo, data);
            CUtility.ushortToBytesList(this.dpdefvalue, data);
            CUtility.ushortToBytesList(this.dmdefvalue, data);
        }

        /// <summary>
        /// Consumes 163 bytes: 12 for the three ids, 1 for upgrade, 4 for dur and maxdur, 1 for
        /// holeCount, 16 for the holes, 32 for maker, 1 for bind, 36 for nine uints and 60 for
        /// thirty ushorts. Starting at _pos 0 it returns 163, and stReBuildEquipINfoClientCmd
        /// chains records on that basis.
        /// </summary>
        public int UnPack(byte[] msg, int _pos)
        {
            int num = _pos;
            this.qwThisID = CUtility.BytesTouint(msg, num);
            num += 4;
            this.dwObjectID = CUtility.BytesTouint(msg, num);
            num += 4;
            this.dwNum = CUtility.BytesTouint(msg, num);
            num += 4;
            this.upgrade = msg[num];
            num++;
            this.dur = CUtility.BytesToUshort(msg, num);
            num += 2;
            this.maxdur = CUtility.BytesToUshort(msg, num);
            num += 2;
            this.holeCount = msg[num];
            num++;
            // The hole block is always four uints, matching HOLE.MAX_HOLE_NUM, whatever holeCount
            // says, so holeCount does not change where later fields sit.
            this.hole = new uint[4];
            for (int i = 0; i < this.hole.Length; i++)
            {
                this.hole[i] = CUtility.BytesTouint(msg, num);
                num += 4;
            }
            this.maker = CUtility.BytesToString(msg, num, 32);
            num += 32;
            this.bind = msg[num];
            num++;
            this.maxhp = CUtility.BytesTouint(msg, num);
            num += 4;
            this.atk = CUtility.BytesTouint(msg, num);
            num += 4;
            this.pdef = CUtility.BytesTouint(msg, num);
            num += 4;
            this.mdef = CUtility.BytesTouint(msg, num);
            num += 4;
            this.star_maxhp = CUtility.BytesTouint(msg, num);
            num += 4;
            this.star_atk = CUtility.BytesTouint(msg, num);
            num += 4;
            this.star_pdef = CUtility.BytesTouint(msg, num);
            num += 4;
            this.star_mdef = CUtility.BytesTouint(msg, num);
            num += 4;
            this.star_qipo = CUtility.BytesTouint(msg, num);
            num += 4;
            this.mvspeed = CUtility.BytesToUshort(msg, num);
            num += 2;
            this.atrating = CUtility.BytesToUshort(msg, num);
            num += 2;
            this.akdodge = CUtility.BytesToUshort(msg, num);
            num += 2;
            this.hpr = CUtility.BytesToUshort(msg, num);
            num += 2;
            this.totalmaxhprate = CUtility.BytesToUshort(msg, num);
            num += 2;
            this.totalpdamrate = CUtility.BytesToUshort(msg, num);
            num += 2;
            this.totalpdefrate = CUtility.BytesToUshort(msg, num);
            num += 2;
            this.totalmdefrate = CUtility.BytesToUshort(msg, num);
            num += 2;
            this.bang = CUtility.BytesToUshort(msg, num);
            num += 2;
            this.hitRecovery = CUtility.BytesToUshort(msg, num);
            num += 2;
            this.xiXue = CUtility.BytesToUshort(msg, num);
            num += 2;
            this.alldef = CUtility.BytesToUshort(msg, num);
            num += 2;
            this.eqadd = CUtility.BytesToUshort(msg, num);
            num += 2;
            this.ignorepdef = CUtility.BytesToUshort(msg, num);
            num += 2;
            this.ignoremdef = CUtility.BytesToUshort(msg, num);
            num += 2;
            this.bangdef = CUtility.BytesToUshort(msg, num);
            num += 2;
            this.npcdamage = CUtility.BytesToUshort(msg, num);
            num += 2;
            this.npcdefence = CUtility.BytesToUshort(msg, num);
            num += 2;
            this.hpaddupa = CUtility.BytesToUshort(msg, num);
            num += 2;
            this.hpaddupd = CUtility.BytesToUshort(msg, num);
            num += 2;
            this.incgold = CUtility.BytesToUshort(msg, num);
            num += 2;
            this.dtid = CUtility.BytesToUshort(msg, num);
            num += 2;
            this.mf = CUtility.BytesToUshort(msg, num);
            num += 2;
            this.dpddam = CUtility.BytesToUshort(msg, num);
            num += 2;
            this.dmddam = CUtility.BytesToUshort(msg, num);
            num += 2;
            this.flySpeed = CUtility.BytesToUshort(msg, num);
            num += 2;
            this.swimSpeed = CUtility.BytesToUshort(msg, num);
            num += 2;
            this.qipo = CUtility.BytesToUshort(msg, num);
            num += 2;
            this.dpdefvalue = CUtility.BytesToUshort(msg, num);
            num += 2;
            this.dmdefvalue = CUtility.BytesToUshort(msg, num);
            num += 2;
            return num;
        }
    }

    /// <summary>
    /// Declares far more fields than it reads. UnPack fills only the prefix up to bind, and every
    /// field declared after bind keeps its default value.
    /// </summary>
    public class t_Object
    {
        public class leech
        {
            private ushort odds;

            private ushort effect;
        }

        public uint qwThisID;

        public uint dwObjectID;

        public string strName;

        public ItemClientCmd.stObjectLocation pos;

        public uint dwNum;

        public byte upgrade;

        public byte kind;

        public ushort needlevel;

        public ushort maxlevel;

        public ushort auctiontype;

        public ushort[] fiveset;

        public ushort dur;

        public ushort maxdur;

        public uint[] socket;

        public uint buyprice;

        public uint sellprice;

        public byte curtype;

        public ushort dtid;

        public uint dtime;

        public string maker;

        public uint color;

        public byte bind;

        public ushort str;

        public ushort inte;

        public ushort dex;

        public ushort spi;

        public ushort con;

        public ushort fivetype;

        public ushort fivepoint;

        public ushort durpoint;

        public ushort dursecond;

        public uint maxhp;

        public uint maxmp;

        public uint maxsp;

        public uint pdamage;

        public uint maxpdamage;

        public uint mdamage;

        public uint maxmdamage;

        public uint pdefence;

        public uint mdefence;

        public ushort akspeed;

        public ushort mvspeed;

        public ushort atrating;

        public ushort akdodge;

        public ushort hpr;

        public ushort mpr;

        public ushort spr;

        public ushort poisondef;

        public ushort lulldef;

        public ushort reeldef;

        public ushort evildef;

        public ushort bitedef;

        public ushort chaosdef;

        public ushort colddef;

        public ushort petrifydef;

        public ushort blinddef;

        public ushort stabledef;

        public ushort slowdef;

        public ushort luredef;

        public ushort skillid;

        public ushort skillpoint;

        public ushort kindskillpoint;

        public ushort poison;

        public ushort lull;

        public ushort reel;

        public ushort evil;

        public ushort bite;

        public ushort chaos;

        public ushort cold;

        public ushort petrify;

        public ushort blind;

        public ushort stable;

        public ushort slow;

        public ushort lure;

        public ItemClientCmd.t_Object.leech hpleech;

        public ItemClientCmd.t_Object.leech mpleech;

        public ushort hptomp;

        public ushort incgold;

        public ushort doublexp;

        public ushort mf;

        public ushort dpddam;

        public ushort dmddam;

        public ushort bdam;

        public ushort rdam;

        public uint addhp;

        public uint addmp;

        public uint pdam;

        public uint pdef;

        public uint mdam;

        public uint mdef;

        public ushort maxhprate;

        public ushort maxmprate;

        public ushort pdamrate;

        public ushort mdamrate;

        public ushort pdefrate;

        public ushort mdefrate;

        public ushort totalmaxhprate;

        public ushort totalmaxmprate;

        public ushort totalpdamrate;

        public ushort totalmdamrate;

        public ushort totalpdefrate;

        public ushort totalmdefrate;

        public ushort bang;

        public ushort bangdamage;

        public ushort twodefence;

        public ushort fatalrate;

        public ushort hitRecovery;

        public ushort xiXue;

        public ushort alldef;

        public ushort eqadd;

        public ushort ignorepdef;

        public ushort ignoremdef;

        public ushort bangdef;

        public ushort npcdamage;

        public uint realdam;

        public uint realdef;

        public ushort activeSkill;

        public byte activeSkillLevel;

        public ushort mpaddup;

        public ushort hpaddup;

        public ushort upddam;

        public ushort umddam;

        public ushort flySpeed;

        public ushort swimSpeed;

        /// <summary>
        /// Consumes 146 bytes: ids 8, name 32, location 12, dwNum 4, upgrade and kind 2, three
        /// level ushorts 6, fiveset 10, dur and maxdur 4, socket 16, prices 8, curtype 1, dtid 2,
        /// dtime 4, maker 32, color 4 and bind 1. It returns _pos plus 146.
        /// </summary>
        public int UnPack(byte[] msg, int _pos)
        {
            int num = _pos;
            this.qwThisID = CUtility.BytesTouint(msg, num);
            num += 4;
            this.dwObjectID = CUtility.BytesTouint(msg, num);
            num += 4;
            this.strName = CUtility.BytesToString(msg, num, 32);
            num += 32;
            // A new location is allocated on each read, and its UnPack returns the offset 12 bytes
            // further on, which becomes the cursor for dwNum.
            this.pos = new ItemClientCmd.stObjectLocation();
            num = this.pos.UnPack(msg, num);
            this.dwNum = CUtility.BytesTouint(msg, num);
            num += 4;
            this.upgrade = msg[num];
            num++;
            this.kind = msg[num];
            num++;
            this.needlevel = CUtility.BytesToUshort(msg, num);
            num += 2;
            this.maxlevel = CUtility.BytesToUshort(msg, num);
            num += 2;
            this.auctiontype = CUtility.BytesToUshort(msg, num);
            num += 2;
            // Both fixed arrays are reallocated on every read: five ushorts for fiveset and four
            // uints for socket. The byte counts never depend on the data.
            this.fiveset = new ushort[5];
            for (int i = 0; i < this.fiveset.Length; i++)
            {
                this.fiveset[i] = CUtility.BytesToUshort(msg, num);
                num += 2;
            }
            this.dur = CUtility.BytesToUshort(msg, num);
            num += 2;
            this.maxdur = CUtility.BytesToUshort(msg, num);
            num += 2;
            this.socket = new uint[4];
            for (int j = 0; j < this.socket.Length; j++)
            {
                this.socket[j] = CUtility.BytesTouint(msg, num);
                num += 4;
            }
            this.buyprice = CUtility.BytesTouint(msg, num);
            num += 4;
            this.sellprice = CUtility.BytesTouint(msg, num);
            num += 4;
            this.curtype = msg[num];
            num++;
            this.dtid = CUtility.BytesToUshort(msg, num);
            num += 2;
            this.dtime = CUtility.BytesTouint(msg, num);
            num += 4;
            this.maker = CUtility.BytesToString(msg, num, 32);
            num += 32;
            this.color = CUtility.BytesTouint(msg, num);
            num += 4;
            this.bind = msg[num];
            num++;
            return num;
        }
    }

    /// <summary>
    /// A compact 12-byte item record (this-id, object id, count), repeated by
    /// stAddObjectListMPropertyClientCmd.
    /// </summary>
    public class t_MObject
    {
        public uint qwThisID;

        public uint dwObjectID;

        public uint dwNum;

        /// <summary>
        /// Returns pos plus 12, so the list reader can chain records without knowing their size.
        /// </summary>
        public int UnPack(byte[] msg, int pos)
        {
            int num = pos;
            this.qwThisID = CUtility.BytesTouint(msg, num);
            num += 4;
            this.dwObjectID = CUtility.BytesTouint(msg, num);
            num += 4;
            this.dwNum = CUtility.BytesTouint(msg, num);
            num += 4;
            return num;
        }
    }

    /// <summary>
    /// Four slot bytes followed by four ushort levels, 12 bytes in all. The constructor marks every
    /// slot as 255 with level 0.
    /// </summary>
    public class stEquipLevelInfo
    {
        private byte[] pos = new byte[4];

        private ushort[] poslevel = new ushort[4];

        public stEquipLevelInfo()
        {
            this.pos[0] = (this.pos[1] = (this.pos[2] = this.pos[3] = byte.MaxValue));
            this.poslevel[0] = (this.poslevel[1] = (this.poslevel[2] = (this.poslevel[3] = 0)));
        }

        /// <summary>
        /// Writes all four slot bytes before any level, not slot and level in pairs. UnPack reads
        /// in the same grouped order.
        /// </summary>
        public void Pack(List<byte> datalist)
        {
            for (int i = 0; i < this.pos.Length; i++)
            {
                datalist.Add(this.pos[i]);
            }
            for (int j = 0; j < this.poslevel.Length; j++)
            {
                CUtility.ushortToBytesList(this.poslevel[j], datalist);
            }
        }

        /// <summary>
        /// Advances _pos itself and returns it. For _pos 100 it reads slots at 100..103 and levels
        /// at 104..111, then returns 112.
        /// </summary>
        public int UnPack(byte[] msg, int _pos)
        {
            for (int i = 0; i < this.pos.Length; i++)
            {
                this.pos[i] = msg[_pos];
                _pos++;
            }
            for (int j = 0; j < this.poslevel.Length; j++)
            {
                this.poslevel[j] = CUtility.BytesToUshort(msg, _pos);
                _pos += 2;
            }
            return _pos;
        }
    }

    /// <summary>
    /// A 4-byte item id optionally followed by a 12-byte stEquipLevelInfo. No presence flag is
    /// written, so sender and receiver must agree on whether the level block is there.
    /// </summary>
    public class stEquipInfo
    {
        public uint item;

        public ItemClientCmd.stEquipLevelInfo info;

        public stEquipInfo()
        {
            this.item = 0u;
        }

        /// <summary>
        /// Writes the level block only when info is set, so the output is either 4 or 16 bytes.
        /// </summary>
        public void Pack(List<byte> datalist)
        {
            CUtility.uintToBytesList(this.item, datalist);
            if (this.info != null)
            {
                this.info.Pack(datalist);
            }
        }

        /// <summary>
        /// Reads the level block only when the caller assigned info before calling. Otherwise it
        /// consumes 4 bytes and leaves the next 12 for whatever reads next.
        /// </summary>
        public int UnPack(byte[] msg, int pos)
        {
            this.item = CUtility.BytesTouint(msg, pos);
            pos += 4;
            if (this.info != null)
            {
                pos = this.info.UnPack(msg, pos);
            }
            return pos;
        }
    }

    /// <summary>
    /// Base for gsCmd 4 messages. The param defaults to 0, and nearly every subclass passes 0 and
    /// then overwrites gsParam in its own constructor; stPauseStatusPropertyClientCmd passes its
    /// value directly.
    /// </summary>
    public class stPropertyClientCmd : stNullClientCmd
    {
        public stPropertyClientCmd(byte param = 0)
        {
            this.gsCmd = 4;
            this.gsParam = param;
        }
    }

    /// <summary>
    /// Carries one ProtoBuf item behind an action byte. The byActionType values are listed in
    /// eAddObjectMPropertyAction.
    /// </summary>
    public class stAddObjectMPropertyClientCmd : ItemClientCmd.stPropertyClientCmd
    {
        public byte byActionType;

        public dreamland.ClientObject m_object;

        public stAddObjectMPropertyClientCmd() : base(0)
        {
            this.gsParam = ADDUSEROBJECT_M_PROPERTY_CLIENT;
        }

        /// <summary>
        /// Layout after the header: action byte, ushort byte length, then that many ProtoBuf bytes.
        /// The ushort caps the object at 65535 bytes.
        /// </summary>
        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            this.byActionType = CUtility.BytesToByte(msg, ref this.unpackpos);
            ushort length = CUtility.BytesToUshortRef(msg, ref this.unpackpos);
            byte[] buffer = CUtility.BytesToBytesRef(msg, ref this.unpackpos, length);
            // Deserialising from a stream over just the sliced buffer stops the ProtoBuf reader at
            // the object's end instead of running into bytes that follow it in msg.
            this.m_object = Serializer.Deserialize<dreamland.ClientObject>(new MemoryStream(buffer));
        }
    }

    public class stRemoveObjectPropertyClientCmd : ItemClientCmd.stPropertyClientCmd
    {
        public uint qwThisID;

        public stRemoveObjectPropertyClientCmd() : base(0)
        {
            this.gsParam = REMOVEUSEROBJECT_PROPERTY_CLIENT;
        }

        /// <summary>
        /// Reads a single 4-byte this-id after the header.
        /// </summary>
        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            this.qwThisID = CUtility.BytesTouint(msg, this.unpackpos);
            this.unpackpos += 4;
        }
    }

    /// <summary>
    /// Moves an item: 4-byte this-id, 12-byte destination location and 2-byte count, 18 bytes in
    /// both directions.
    /// </summary>
    public class stSwapObjectPropertyClientCmd : ItemClientCmd.stPropertyClientCmd
    {
        public uint qwThisID;

        public ItemClientCmd.stObjectLocation dst;

        public ushort num;

        public stSwapObjectPropertyClientCmd() : base(0)
        {
            this.gsParam = SWAPUSEROBJECT_PROPERTY_CLIENT;
        }

        /// <summary>
        /// dst is dereferenced here, so it must be assigned before Pack is called; the constructor
        /// leaves it null.
        /// </summary>
        public override void Pack()
        {
            base.Pack();
            CUtility.uintToBytesList(this.qwThisID, this.mData);
            this.dst.Pack(this.mData);
            CUtility.ushortToBytesList(this.num, this.mData);
        }

        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            this.qwThisID = CUtility.BytesTouint(msg, this.unpackpos);
            this.unpackpos += 4;
            // UnPack builds a fresh location each time, so a received message never shares dst
            // with one built for sending.
            this.dst = new ItemClientCmd.stObjectLocation();
            this.unpackpos = this.dst.UnPack(msg, this.unpackpos);
            // The ref overload moves unpackpos itself, which is why no explicit increment follows.
            // Mixing the two styles is fine as long as each read advances the cursor exactly once.
            this.num = CUtility.BytesToUshort(msg, ref this.unpackpos);
        }
    }

    /// <summary>
    /// Overrides neither Pack nor UnPack, so its private fields never reach the wire; only the
    /// header with param 4 is sent or read.
    /// </summary>
    public class stSplitObjectPropertyClientCmd : ItemClientCmd.stPropertyClientCmd
    {
        private uint qwThisID;

        private uint qwNewThisID;

        private uint dwNum;

        private ItemClientCmd.stObjectLocation dst;

        public stSplitObjectPropertyClientCmd() : base(0)
        {
            this.gsParam = SPLITUSEROBJECT_PROPERTY_CLIENT;
        }
    }

    public class stObjLocInfo
    {
        private uint qwThisID;

        private ItemClientCmd.stObjectLocation dst;
    }

    /// <summary>
    /// Sets an item's count: this-id then the count, 4 bytes each.
    /// </summary>
    public class stRefCountObjectPropertyClientCmd : ItemClientCmd.stPropertyClientCmd
    {
        public uint qwThisID;

        public uint dwNum;

        public stRefCountObjectPropertyClientCmd() : base(0)
        {
            this.gsParam = REFCOUNTOBJECT_PROPERTY_CLIENT;
        }

        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            this.qwThisID = CUtility.BytesTouint(msg, this.unpackpos);
            this.unpackpos += 4;
            this.dwNum = CUtility.BytesTouint(msg, this.unpackpos);
            this.unpackpos += 4;
        }
    }

    /// <summary>
    /// The same 15-byte layout in both directions: ret, this-id, number, user id and a ushort item
    /// id. eUseObjectRet lists the success value of ret.
    /// </summary>
    public class stUseObjectPropertyClientCmd : ItemClientCmd.stPropertyClientCmd
    {
        public byte ret;

        public uint qwThisID;

        public uint dwNumber;

        public uint dwUserID;

        public ushort itemID;

        public stUseObjectPropertyClientCmd() : base(0)
        {
            this.gsParam = USEUSEROBJECT_PROPERTY_CLIENT;
        }

        public override void Pack()
        {
            base.Pack();
            this.mData.Add(this.ret);
            CUtility.uintToBytesList(this.qwThisID, this.mData);
            CUtility.uintToBytesList(this.dwNumber, this.mData);
            CUtility.uintToBytesList(this.dwUserID, this.mData);
            CUtility.ushortToBytesList(this.itemID, this.mData);
        }

        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            this.ret = msg[this.unpackpos];
            this.unpackpos++;
            this.qwThisID = CUtility.BytesTouint(msg, this.unpackpos);
            this.unpackpos += 4;
            this.dwNumber = CUtility.BytesTouint(msg, this.unpackpos);
            this.unpackpos += 4;
            this.dwUserID = CUtility.BytesTouint(msg, this.unpackpos);
            this.unpackpos += 4;
            this.itemID = CUtility.BytesToUshort(msg, ref this.unpackpos);
        }
    }

    /// <summary>
    /// num is the count written on the wire and is not taken from info.Length, so callers must set
    /// both consistently.
    /// </summary>
    public class stPickUpItemPropertyClientCmd : ItemClientCmd.stPropertyClientCmd
    {
        public ushort num;

        public uint[] info;

        public stPickUpItemPropertyClientCmd() : base(0)
        {
            this.gsParam = PICKUPITEM_PROPERTY_CLIENT;
            this.num = 0;
        }

        /// <summary>
        /// When info is null nothing follows the header, not even num. Otherwise num is written and
        /// then one uint per element of info.
        /// </summary>
        public override void Pack()
        {
            base.Pack();
            if (this.info != null)
            {
                CUtility.ushortToBytesList(this.num, this.mData);
                uint[] array = this.info;
                for (int i = 0; i < array.Length; i++)
                {
                    uint value = array[i];
                    CUtility.uintToBytesList(value, this.mData);
                }
            }
        }
    }

    /// <summary>
    /// Five bytes both ways: a uint id then a type byte.
    /// </summary>
    public class stItemPropertyClientCmd : ItemClientCmd.stPropertyClientCmd
    {
        public uint id;

        public byte type;

        public stItemPropertyClientCmd() : base(0)
        {
            this.gsParam = ITEM_PROPERTY_CLIENT;
        }

        public override void Pack()
        {
            base.Pack();
            CUtility.uintToBytesList(this.id, this.mData);
            this.mData.Add(this.type);
        }

        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            this.id = CUtility.BytesTouint(msg, this.unpackpos);
            this.unpackpos += 4;
            this.type = msg[this.unpackpos];
            this.unpackpos++;
        }
    }

    /// <summary>
    /// Values 0..6; GameAccelKeyType_Num (6) counts the real kinds and is not a key type itself.
    /// </summary>
    public enum enumGameAccelKeyType
    {
        GameAccelKeyType_None,
        GameAccelKeyType_Item,
        GameAccelKeyType_Skill,
        GameAccelKeyType_Face,
        GameAccelKeyType_Equipment,
        GameAccelKeyType_ChgHero,
        GameAccelKeyType_Num
    }

    public class stGameAccelKey
    {
        public byte[] szAccelKey;

        public ItemClientCmd.enumGameAccelKeyType type;

        public uint dwID;

        public byte mGroup;

        public stGameAccelKey()
        {
            // The literal 4 equals MAIN_ACCESS_KEY_GROUP.
            this.mGroup = 4;
        }
    }

    /// <summary>
    /// Pack writes whatever list it is given, but UnPack always reads exactly five ushorts, so only
    /// a five-entry list round-trips.
    /// </summary>
    public class stEquipSkillClientCmd : ItemClientCmd.stPropertyClientCmd
    {
        public byte action;

        public ushort[] skillList;

        public stEquipSkillClientCmd() : base(0)
        {
            this.gsParam = EQUIP_SKILL_CLIENT;
        }

        /// <summary>
        /// A null skillList sends just the action byte; with five entries the payload is 11 bytes.
        /// </summary>
        public override void Pack()
        {
            base.Pack();
            this.mData.Add(this.action);
            if (this.skillList != null)
            {
                for (int i = 0; i < this.skillList.Length; i++)
                {
                    CUtility.ushortToBytesList(this.skillList[i], this.mData);
                }
            }
        }

        /// <summary>
        /// Replaces skillList with a new five-element array on every read, discarding any list set
        /// for sending.
        /// </summary>
        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            this.action = msg[this.unpackpos];
            this.unpackpos++;
            this.skillList = new ushort[5];
            for (int i = 0; i < 5; i++)
            {
                this.skillList[i] = CUtility.BytesToUshort(msg, this.unpackpos);
                this.unpackpos += 2;
            }
        }
    }

    public class stAccekKeyPropertyClientCmd : ItemClientCmd.stPropertyClientCmd
    {
        private ushort accelNum;

        private byte activeGroup;

        private ItemClientCmd.stGameAccelKey[] accelKeys;

        public stAccekKeyPropertyClientCmd() : base(0)
        {
            this.gsParam = ACCELKEY_PROPERTY_CLIENT;
        }
    }

    /// <summary>
    /// Not derived from stPropertyClientCmd and has no Pack or UnPack; its cmd and timestamp are
    /// plain fields zeroed by the constructor.
    /// </summary>
    public class stAccekKeyPropertyOldClientCmd
    {
        public ushort cmd;

        public uint dwTimestamp;

        public ushort accelNum;

        public byte activeGroup;

        public ItemClientCmd.stGameAccelKey[] accelKeys;

        public stAccekKeyPropertyOldClientCmd()
        {
            this.cmd = 0;
            this.dwTimestamp = 0u;
        }
    }

    /// <summary>
    /// canUseTime holds an absolute Time.time value computed on receipt, not the delay sent by the
    /// server.
    /// </summary>
    public class stSkillInfo
    {
        public ushort dwSkillID;

        public byte wdLevel;

        public byte inUse;

        public byte hangType;

        public float canUseTime;
    }

    public class stAddUserSkillPropertyClientCmd : ItemClientCmd.stPropertyClientCmd
    {
        public ushort num;

        public ItemClientCmd.stSkillInfo[] info;

        public stAddUserSkillPropertyClientCmd() : base(0)
        {
            this.gsParam = ADDUSERSKILL_PROPERTY_CLIENT;
            this.num = 0;
        }

        /// <summary>
        /// After a ushort count, each skill takes 8 bytes: ushort id, level byte, one byte split
        /// into two nibbles, and a uint delay.
        /// </summary>
        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            this.num = CUtility.BytesToUshort(msg, this.unpackpos);
            this.unpackpos += 2;
            this.info = new ItemClientCmd.stSkillInfo[(int)this.num];
            for (int i = 0; i < (int)this.num; i++)
            {
                this.info[i] = new ItemClientCmd.stSkillInfo();
                this.info[i].dwSkillID = CUtility.BytesToUshort(msg, ref this.unpackpos);
                this.info[i].wdLevel = msg[this.unpackpos];
                this.unpackpos++;
                byte b = msg[this.unpackpos];
                this.unpackpos++;
                // The low nibble becomes inUse and the high nibble hangType. A byte of 0x21 gives
                // inUse 1 and hangType 2, so each value ranges 0..15.
                this.info[i].inUse = (byte)(b & 15);
                this.info[i].hangType = (byte)((int)b >> 4);
                uint timeSec = CUtility.BytesTouint(msg, ref this.unpackpos);
                // The delay is scaled by 0.001 and added to the current Time.time. A value of 1500
                // read when Time.time is 10 stores 11.5.
                this.info[i].canUseTime = Time.time + (float)timeSec * 0.001f;
            }
        }
    }

    public class stUpgradeUserSkillPropertyClientCmd : ItemClientCmd.stPropertyClientCmd
    {
        public uint dwSkillID;

        public stUpgradeUserSkillPropertyClientCmd() : base(0)
        {
            this.gsParam = UPGRADEUSERSKILL_PROPERTY_CLIENT;
        }

        /// <summary>
        /// Four bytes both ways: the skill id as a uint, although stSkillInfo stores skill ids as
        /// ushort.
        /// </summary>
        public override void Pack()
        {
            base.Pack();
            CUtility.uintToBytesList(this.dwSkillID, this.mData);
        }

        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            this.dwSkillID = CUtility.BytesTouint(msg, ref this.unpackpos);
        }
    }

    public class stRemoveUserSkillPropertyClientCmd : ItemClientCmd.stPropertyClientCmd
    {
        private uint dwSkillID;

        public stRemoveUserSkillPropertyClientCmd() : base(0)
        {
            this.gsParam = REMOVEUSERSKILL_PROPERTY_CLIENT;
        }
    }

    /// <summary>
    /// Fixed sizes: 20 setting bytes and 8 uint colours. No Pack or UnPack is declared here, so any
    /// serialisation happens elsewhere.
    /// </summary>
    public class stSystemSettings
    {
        public byte[] bySettings = new byte[20];

        public uint[] dwChatColor = new uint[8];
    }

    public class stSystemSettingsClientCmd : ItemClientCmd.stPropertyClientCmd
    {
        public ItemClientCmd.stSystemSettings data;

        public stSystemSettingsClientCmd() : base(0)
        {
            this.gsParam = SYSTEMSETTINGS_PROPERTY_CLIENT;
        }
    }

    public class stServerVarPropertyClientCmd : ItemClientCmd.stPropertyClientCmd
    {
        public ushort type;

        public uint value;

        public uint num;

        public stServerVarPropertyClientCmd() : base(0)
        {
            this.gsParam = SERVER_VAR_PROPERTY_CLIENT;
            this.type = 0;
            // Chained assignment: num is set to 0 and that value is also stored in value.
            this.value = (this.num = 0u);
        }
    }

    public class stSevenDayInfo
    {
        public ushort id;

        public uint num;

        public ushort lastNum;

        public byte state;

        /// <summary>
        /// A 9-byte record: ushort id, uint num, ushort lastNum, state byte. It returns pos plus 9.
        /// </summary>
        public int UnPack(byte[] msg, int pos)
        {
            this.id = CUtility.BytesToUshort(msg, pos);
            pos += 2;
            this.num = CUtility.BytesTouint(msg, pos);
            pos += 4;
            this.lastNum = CUtility.BytesToUshort(msg, pos);
            pos += 2;
            this.state = msg[pos];
            pos++;
            return pos;
        }
    }

    public class stSevenDayListClientCmd : ItemClientCmd.stPropertyClientCmd
    {
        public ushort num;

        public ItemClientCmd.stSevenDayInfo[] info;

        public stSevenDayListClientCmd() : base(0)
        {
            this.gsParam = SEVENDAY_LIST_CLIENT;
            this.num = 0;
        }

        /// <summary>
        /// A request always goes out with a zero count. Pack resets num and drops info first, so
        /// data set before Pack is not sent.
        /// </summary>
        public override void Pack()
        {
            base.Pack();
            this.num = 0;
            this.info = null;
            CUtility.ushortToBytesList(this.num, this.mData);
        }

        /// <summary>
        /// Allocates exactly num records and reads them back to back, 9 bytes each, so a count of 3
        /// consumes 2 + 27 bytes.
        /// </summary>
        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            this.num = CUtility.BytesToUshort(msg, this.unpackpos);
            this.unpackpos += 2;
            this.info = new ItemClientCmd.stSevenDayInfo[(int)this.num];
            for (int i = 0; i < (int)this.num; i++)
            {
                this.info[i] = new ItemClientCmd.stSevenDayInfo();
                this.unpackpos = this.info[i].UnPack(msg, this.unpackpos);
            }
        }
    }

    /// <summary>
    /// State and award results share the numbering none/invalid 0, ok 1, hasok 2.
    /// </summary>
    public enum eSevenDayState
    {
        eSevenDayState_none,
        eSevenDayState_ok,
        eSevenDayState_hasok
    }

    public enum eSevenDayAward
    {
        eSevenDayAward_invalid,
        eSevenDayAward_ok,
        eSevenDayAward_hasok
    }

    /// <summary>
    /// Three bytes both ways: ushort id then a result byte that the constructor starts at 0.
    /// </summary>
    public class stSevenDayAwardClientCmd : ItemClientCmd.stPropertyClientCmd
    {
        public ushort id;

        public byte ret;

        public stSevenDayAwardClientCmd() : base(0)
        {
            this.gsParam = SEVENDAY_AWARD_CLIENT;
            this.id = (this.ret = 0);
        }

        public override void Pack()
        {
            base.Pack();
            CUtility.ushortToBytesList(this.id, this.mData);
            this.mData.Add(this.ret);
        }

        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            this.id = CUtility.BytesToUshort(msg, this.unpackpos);
            this.unpackpos += 2;
            this.ret = msg[this.unpackpos];
            this.unpackpos++;
        }
    }

    /// <summary>
    /// Pack only: new target type and temp id, then the previous ones, 10 bytes in all.
    /// </summary>
    public class stSelectPropertyClientCmd : ItemClientCmd.stPropertyClientCmd
    {
        public byte byType;

        public uint dwTempID;

        public byte byOldType;

        public uint dwOldTempID;

        public stSelectPropertyClientCmd() : base(0)
        {
            this.gsParam = (byte)ItemClientCmd.SELECT_PROPERTY_CLIENT;
        }

        public override void Pack()
        {
            base.Pack();
            this.mData.Add(this.byType);
            CUtility.uintToBytesList(this.dwTempID, this.mData);
            this.mData.Add(this.byOldType);
            CUtility.uintToBytesList(this.dwOldTempID, this.mData);
        }
    }

    public class stGetStatePropertyClientCmd : ItemClientCmd.stPropertyClientCmd
    {
        public uint userID;

        public stGetStatePropertyClientCmd() : base(0)
        {
            this.gsParam = GET_STATE_PROPERTY_CLIENT;
        }

        public override void Pack()
        {
            base.Pack();
            CUtility.uintToBytesList(this.userID, this.mData);
        }
    }

    /// <summary>
    /// Six bytes both ways: type byte, uint user id, func byte.
    /// </summary>
    public class stSelectMainUserPropertyClientCmd : ItemClientCmd.stPropertyClientCmd
    {
        public byte byType;

        public uint userID;

        public byte func;

        public stSelectMainUserPropertyClientCmd() : base(0)
        {
            this.gsParam = SELECT_MAINUSER_PROPERTY_CLIENT;
        }

        public override void Pack()
        {
            base.Pack();
            this.mData.Add(this.byType);
            CUtility.uintToBytesList(this.userID, this.mData);
            this.mData.Add(this.func);
        }

        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            this.byType = msg[this.unpackpos];
            this.unpackpos++;
            this.userID = CUtility.BytesTouint(msg, ref this.unpackpos);
            this.func = msg[this.unpackpos];
            this.unpackpos++;
        }
    }

    /// <summary>
    /// Only byWhere is serialised. Pack and UnPack each handle one byte and never touch m_object.
    /// </summary>
    public class EquipedObject
    {
        private byte byWhere;

        private ItemClientCmd.t_Object m_object;

        public void Pack(List<byte> datalist)
        {
            datalist.Add(this.byWhere);
        }

        public int UnPack(byte[] msg, int pos)
        {
            this.byWhere = msg[pos];
            pos++;
            return pos;
        }
    }

    public class stSelectReturnMainUserPropertyClientCmd : ItemClientCmd.stPropertyClientCmd
    {
        public uint dwTempID;

        public ushort achievementPoint;

        public byte func;

        public MapDataClientCmd.stMapUserMobileDataPos mapuser_data;

        public stSelectReturnMainUserPropertyClientCmd() : base(0)
        {
            this.gsParam = SELECT_RETURN_MAINUSER_PROPERTY_CLIENT;
            this.dwTempID = 0u;
        }

        /// <summary>
        /// After the header it reads temp id, ushort points and func, then hands the cursor to
        /// stMapUserMobileDataPos.UnPack and keeps the offset it returns.
        /// </summary>
        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            this.dwTempID = CUtility.BytesTouint(msg, this.unpackpos);
            this.unpackpos += 4;
            this.achievementPoint = CUtility.BytesToUshort(msg, ref this.unpackpos);
            this.func = msg[this.unpackpos];
            this.unpackpos++;
            this.mapuser_data = new MapDataClientCmd.stMapUserMobileDataPos();
            this.unpackpos = this.mapuser_data.UnPack(msg, this.unpackpos);
        }
    }

    public class stDurabilityClientCmd : ItemClientCmd.stPropertyClientCmd
    {
        public uint dwThisID;

        public uint dwDur;

        public stDurabilityClientCmd() : base(0)
        {
            this.gsParam = DURABIILTY_USERCMD_CLIENT;
        }

        /// <summary>
        /// Two uints via the ref overload, 8 bytes.
        /// </summary>
        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            this.dwThisID = CUtility.BytesTouint(msg, ref this.unpackpos);
            this.dwDur = CUtility.BytesTouint(msg, ref this.unpackpos);
        }
    }

    /// <summary>
    /// time is an auto-property, so it cannot be passed by ref; the readers assign it directly.
    /// </summary>
    public class State
    {
        public ushort state;

        public ulong result;

        public byte special;

        public float time
        {
            get;
            set;
        }

        public State()
        {
        }
    }

    public class stSelectReturnStatesPropertyClientCmd : ItemClientCmd.stPropertyClientCmd
    {
        public uint dwTempID;

        public byte size;

        public ItemClientCmd.State[] states;

        public stSelectReturnStatesPropertyClientCmd() : base(0)
        {
            this.gsParam = SELECT_RETURN_STATES_PROPERTY_CLIENT;
        }

        /// <summary>
        /// The count is a single byte, so at most 255 states arrive. Each entry is a ushort state,
        /// a ulong result and a uint time, read in that order.
        /// </summary>
        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            this.dwTempID = CUtility.BytesTouint(msg, this.unpackpos);
            this.unpackpos += 4;
            this.size = CUtility.BytesToByte(msg, ref this.unpackpos);
            this.states = new ItemClientCmd.State[(int)this.size];
            for (int i = 0; i < (int)this.size; i++)
            {
                this.states[i] = new ItemClientCmd.State();
                this.states[i].state = CUtility.BytesToUshortRef(msg, ref this.unpackpos);
                this.states[i].result = CUtility.BytesToULong(msg, ref this.unpackpos);
                // The uint is widened to float. Integers above 16777216 (2^24) cannot all be
                // represented exactly in float, so very large times are rounded.
                this.states[i].time = (float)CUtility.BytesToUintRef(msg, ref this.unpackpos);
            }
        }
    }

    public class stClearSkillClientCmd : ItemClientCmd.stPropertyClientCmd
    {
        public stClearSkillClientCmd() : base(0)
        {
            this.gsParam = CLEARSKILL_CLIENT;
        }
    }

    public class stHonorToPkValuePropertyClientCmd : ItemClientCmd.stPropertyClientCmd
    {
        public stHonorToPkValuePropertyClientCmd() : base(0)
        {
            this.gsParam = HONOR_TO_PKVALUE_PROPERTY_CLIENT;
        }
    }

    public class stScrollMapPropertyClientCmd : ItemClientCmd.stPropertyClientCmd
    {
        private class MapName
        {
            private byte[] strMapName;

            public MapName()
            {
            }
        }

        private uint qwThisID;

        private uint size;

        private ItemClientCmd.stScrollMapPropertyClientCmd.MapName[] mapname;

        public stScrollMapPropertyClientCmd() : base(0)
        {
            this.gsParam = SCROLL_MAP_PROPERTY_CLIENT;
        }
    }

    public class stSelectReturnStatePropertyClientCmd : ItemClientCmd.stPropertyClientCmd
    {
        public uint dwTempID;

        public ItemClientCmd.State state;

        public stSelectReturnStatePropertyClientCmd() : base(0)
        {
            this.gsParam = SELECT_RETURN_STATE_PROPERTY_CLIENT;
        }

        /// <summary>
        /// The single-state form carries only the state id and time; result and special keep their
        /// defaults of 0.
        /// </summary>
        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            this.dwTempID = CUtility.BytesTouint(msg, this.unpackpos);
            this.unpackpos += 4;
            this.state = new ItemClientCmd.State();
            this.state.state = CUtility.BytesToUshortRef(msg, ref this.unpackpos);
            this.state.time = (float)CUtility.BytesToUintRef(msg, ref this.unpackpos);
        }
    }

    public class stRequestIncMapPropertyClientCmd : ItemClientCmd.stPropertyClientCmd
    {
        public stRequestIncMapPropertyClientCmd() : base(0)
        {
            this.gsParam = REQUEST_INC_MAP_PROPERTY_CLIENT;
        }
    }

    public enum horseState
    {
        HORSE_STATE_PUTUP,
        HORSE_STATE_FOLLOW,
        HORSE_STATE_RIDE
    }

    public class t_HorseData
    {
        private uint id;

        private string name;

        private uint lv;

        private ushort str;

        private ushort intel;

        private ushort dex;

        private ushort men;

        private ushort con;

        private ushort speed;

        private byte pdam;

        private byte pdef;

        private byte mdam;

        private byte mdef;

        private ushort maxhp;

        private ushort maxmp;

        private uint callTime;

        private ItemClientCmd.horseState state;

        private ushort poisonRes;

        private ushort lullRes;

        private ushort faintRes;

        private ushort chaosRes;

        private ushort freezeRes;

        private ushort petrifyRes;

        private ushort blindRes;

        private ushort slowRes;

        private uint horseid;
    }

    public class stSelectReturnHorsePropertyClientCmd : ItemClientCmd.stPropertyClientCmd
    {
        private ItemClientCmd.t_HorseData data;

        public stSelectReturnHorsePropertyClientCmd() : base(0)
        {
            this.gsParam = SELECT_RETURN_HORSE_PROPERTY_CLIENT;
        }
    }

    /// <summary>
    /// Action byte, ushort count, then count fixed 12-byte t_MObject records.
    /// </summary>
    public class stAddObjectListMPropertyClientCmd : ItemClientCmd.stPropertyClientCmd
    {
        public byte byActionType;

        public ushort num;

        public ItemClientCmd.t_MObject[] list;

        public stAddObjectListMPropertyClientCmd() : base(0)
        {
            this.gsParam = ADDUSEROBJECT_LIST_M_PROPERTY_CLIENT;
            this.num = 0;
        }

        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            this.byActionType = msg[this.unpackpos];
            this.unpackpos++;
            this.num = CUtility.BytesToUshort(msg, this.unpackpos);
            this.unpackpos += 2;
            this.list = new ItemClientCmd.t_MObject[(int)this.num];
            // The loop runs over list.Length, which equals num, so a count of 0 yields an empty
            // array and reads nothing more.
            for (int i = 0; i < this.list.Length; i++)
            {
                this.list[i] = new ItemClientCmd.t_MObject();
                this.unpackpos = this.list[i].UnPack(msg, this.unpackpos);
            }
        }
    }

    /// <summary>
    /// Like the single-object form but the ProtoBuf payload is a ClientObjects collection, again
    /// behind a ushort length.
    /// </summary>
    public class stAddObjectListPropertyClientCmd : ItemClientCmd.stPropertyClientCmd
    {
        public byte byActionType;

        public dreamland.ClientObjects data;

        public stAddObjectListPropertyClientCmd() : base(0)
        {
            this.gsParam = ADDUSEROBJECT_LIST_PROPERTY_CLIENT;
        }

        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            this.byActionType = CUtility.BytesToByte(msg, ref this.unpackpos);
            ushort length = CUtility.BytesToUshortRef(msg, ref this.unpackpos);
            byte[] buffer = CUtility.BytesToBytesRef(msg, ref this.unpackpos, length);
            this.data = Serializer.Deserialize<dreamland.ClientObjects>(new MemoryStream(buffer));
        }
    }

    public class stPauseStatusPropertyClientCmd : ItemClientCmd.stPropertyClientCmd
    {
        public uint buffId;

        public byte paused;

        public uint lastTime;

        /// <summary>
        /// Passes its param straight to the base constructor instead of overwriting gsParam
        /// afterwards; the result is the same.
        /// </summary>
        public stPauseStatusPropertyClientCmd() : base((byte)ItemClientCmd.PAUSE_STATUS_PROPERTY_CLIENT)
        {
        }

        /// <summary>
        /// Nine bytes both ways: uint buff id, paused byte, uint time.
        /// </summary>
        public override void Pack()
        {
            base.Pack();
            CUtility.uintToBytesList(this.buffId, this.mData);
            this.mData.Add(this.paused);
            CUtility.uintToBytesList(this.lastTime, this.mData);
        }

        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            this.buffId = CUtility.BytesTouint(msg, ref this.unpackpos);
            this.paused = CUtility.BytesToByte(msg, ref this.unpackpos);
            this.lastTime = CUtility.BytesTouint(msg, ref this.unpackpos);
        }
    }

    public class stParrotMantraPropertyClientCmd : ItemClientCmd.stPropertyClientCmd
    {
        private string mantra;

        /// <summary>
        /// Pack only. The text goes into a fixed 128-byte field.
        /// </summary>
        public stParrotMantraPropertyClientCmd(string str) : base(0)
        {
            this.gsParam = PARROT_MANTRA_PROPERTY_CLIENT;
            this.mantra = str;
        }

        public override void Pack()
        {
            base.Pack();
            CUtility.stringToBytesList(this.mantra, this.mData, 128);
        }
    }

    public class stSuperEyePropertyClientCmd : ItemClientCmd.stPropertyClientCmd
    {
        private string targetName;

        /// <summary>
        /// Pack only; the name goes into a fixed 32-byte field.
        /// </summary>
        public stSuperEyePropertyClientCmd(string targetName) : base(0)
        {
            this.gsParam = SUPER_EYE_PROPERTY_CLIENT;
            this.targetName = targetName;
        }

        public override void Pack()
        {
            base.Pack();
            CUtility.stringToBytesList(this.targetName, this.mData, 32);
        }
    }

    /// <summary>
    /// Overrides neither Pack nor UnPack, so its private fields and material list are not
    /// serialised.
    /// </summary>
    public class stFoundItemPropertyClientCmd : ItemClientCmd.stPropertyClientCmd
    {
        private class material
        {
            private uint gem_id;

            private byte gem_level;

            private byte gem_num;
        }

        private uint up_id;

        private uint count;

        private ItemClientCmd.stFoundItemPropertyClientCmd.material[] list;

        public stFoundItemPropertyClientCmd() : base(0)
        {
            this.gsParam = FOUNDITEM_PROPERTY_CLIENT;
        }
    }

    public class stStarUpPropertyClientCmd : ItemClientCmd.stPropertyClientCmd
    {
        public uint up_id;

        public stStarUpPropertyClientCmd() : base(0)
        {
            this.gsParam = STARUP_PROPERTY_CLIENT;
        }

        /// <summary>
        /// Sends just the 4-byte up_id.
        /// </summary>
        public override void Pack()
        {
            base.Pack();
            CUtility.uintToBytesList(this.up_id, this.mData);
        }
    }

    public class stEquipRemakePropertyClientCmd : ItemClientCmd.stPropertyClientCmd
    {
        public uint up_id;

        public byte isLock;

        public stEquipRemakePropertyClientCmd() : base(0)
        {
            this.gsParam = EQUIPREMAKE_PROPERTY_CLIENT;
            this.up_id = 0u;
        }

        /// <summary>
        /// Five bytes both ways: up_id then the isLock byte.
        /// </summary>
        public override void Pack()
        {
            base.Pack();
            CUtility.uintToBytesList(this.up_id, this.mData);
            this.mData.Add(this.isLock);
        }

        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            this.up_id = CUtility.BytesTouint(msg, this.unpackpos);
            this.unpackpos += 4;
            this.isLock = msg[this.unpackpos];
            this.unpackpos++;
        }
    }

    public class stEnchasePropertyClientCmd : ItemClientCmd.stPropertyClientCmd
    {
        public uint up_id;

        public uint gem_id;

        public byte index;

        public stEnchasePropertyClientCmd() : base(0)
        {
            this.gsParam = ENCHASEL_PROPERTY_CLIENT;
        }

        /// <summary>
        /// Nine bytes both ways: target id, gem id, slot index.
        /// </summary>
        public override void Pack()
        {
            base.Pack();
            CUtility.uintToBytesList(this.up_id, this.mData);
            CUtility.uintToBytesList(this.gem_id, this.mData);
            this.mData.Add(this.index);
        }

        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            this.up_id = CUtility.BytesTouint(msg, this.unpackpos);
            this.unpackpos += 4;
            this.gem_id = CUtility.BytesTouint(msg, this.unpackpos);
            this.unpackpos += 4;
            this.index = msg[this.unpackpos];
            this.unpackpos++;
        }
    }

    public class stDeEnchasePropertyClientCmd : ItemClientCmd.stPropertyClientCmd
    {
        public uint up_id;

        public byte index;

        public stDeEnchasePropertyClientCmd() : base(0)
        {
            this.gsParam = DE_ENCHASEL_PROPERTY_CLIENT;
        }

        /// <summary>
        /// Five bytes both ways: target id and slot index.
        /// </summary>
        public override void Pack()
        {
            base.Pack();
            CUtility.uintToBytesList(this.up_id, this.mData);
            this.mData.Add(this.index);
        }

        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            this.up_id = CUtility.BytesTouint(msg, this.unpackpos);
            this.unpackpos += 4;
            this.index = msg[this.unpackpos];
            this.unpackpos++;
        }
    }

    public class stDecomposePropertyClientCmd : ItemClientCmd.stPropertyClientCmd
    {
        private uint up_id;

        public stDecomposePropertyClientCmd() : base(0)
        {
            this.gsParam = DECOMPOSE_PROPERTY_CLIENT;
        }
    }

    /// <summary>
    /// Starts at 1, so a type byte of 0 matches neither name.
    /// </summary>
    public enum eComposeType
    {
        eComposeType_equip = 1,
        eComposeType_normal
    }

    public class stComposeItemPropertyClientCmd : ItemClientCmd.stPropertyClientCmd
    {
        public byte type;

        public uint up_id;

        public ushort per_num;

        public stComposeItemPropertyClientCmd() : base(0)
        {
            this.gsParam = COMPOSEITEM_PROPERTY_CLIENT;
        }

        /// <summary>
        /// Seven bytes both ways: type byte, uint up_id, ushort per_num.
        /// </summary>
        public override void Pack()
        {
            base.Pack();
            this.mData.Add(this.type);
            CUtility.uintToBytesList(this.up_id, this.mData);
            CUtility.ushortToBytesList(this.per_num, this.mData);
        }

        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            this.type = msg[this.unpackpos];
            this.unpackpos++;
            this.up_id = CUtility.BytesTouint(msg, this.unpackpos);
            this.unpackpos += 4;
            this.per_num = CUtility.BytesToUshort(msg, this.unpackpos);
            this.unpackpos += 2;
        }
    }

    public class stBindEquipPropertyClientCmd : ItemClientCmd.stPropertyClientCmd
    {
        public uint up_id;

        public byte bind;

        public stBindEquipPropertyClientCmd() : base(0)
        {
            this.gsParam = BIND_EQUIP_PROPERTY_CLIENT;
        }

        /// <summary>
        /// Five bytes both ways: target id and bind byte; eBindType lists the bind values.
        /// </summary>
        public override void Pack()
        {
            base.Pack();
            CUtility.uintToBytesList(this.up_id, this.mData);
            this.mData.Add(this.bind);
        }

        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            this.up_id = CUtility.BytesTouint(msg, this.unpackpos);
            this.unpackpos += 4;
            this.bind = msg[this.unpackpos];
            this.unpackpos++;
        }
    }

    public class stMakeHoleEquipPropertyClientCmd : ItemClientCmd.stPropertyClientCmd
    {
        public uint up_id;

        public stMakeHoleEquipPropertyClientCmd() : base(0)
        {
            this.gsParam = MAKE_HOLE_EQUIP_PROPERTY_CLIENT;
        }

        public override void Pack()
        {
            base.Pack();
            CUtility.uintToBytesList(this.up_id, this.mData);
        }

        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            this.up_id = CUtility.BytesTouint(msg, this.unpackpos);
            this.unpackpos += 4;
        }
    }

    public class stStarUpMovePropertyClientCmd : ItemClientCmd.stPropertyClientCmd
    {
        public uint from_id;

        public uint to_id;

        public stStarUpMovePropertyClientCmd() : base(0)
        {
            this.gsParam = STARUP_MOVE_PROPERTY_CLIENT;
        }

        /// <summary>
        /// Eight bytes both ways: source then destination id.
        /// </summary>
        public override void Pack()
        {
            base.Pack();
            CUtility.uintToBytesList(this.from_id, this.mData);
            CUtility.uintToBytesList(this.to_id, this.mData);
        }

        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            this.from_id = CUtility.BytesTouint(msg, this.unpackpos);
            this.unpackpos += 4;
            this.to_id = CUtility.BytesTouint(msg, this.unpackpos);
            this.unpackpos += 4;
        }
    }

    public class stPetMovePropertyClientCmd : ItemClientCmd.stPropertyClientCmd
    {
        public uint from_id;

        public uint to_id;

        public stPetMovePropertyClientCmd() : base(0)
        {
            this.gsParam = PET_MOVE_PROPERTY_CLIENT;
        }

        /// <summary>
        /// Pack only, with the same 8-byte from/to layout as the star-up move.
        /// </summary>
        public override void Pack()
        {
            base.Pack();
            CUtility.uintToBytesList(this.from_id, this.mData);
            CUtility.uintToBytesList(this.to_id, this.mData);
        }
    }

    public class stPetFreePropertyClientCmd : ItemClientCmd.stPropertyClientCmd
    {
        public uint petID;

        public stPetFreePropertyClientCmd() : base(0)
        {
            this.gsParam = PET_FREE_PROPERTY_CLIENT;
        }

        public override void Pack()
        {
            base.Pack();
            CUtility.uintToBytesList(this.petID, this.mData);
        }
    }

    public class stEquipFixPropertyClientCmd : ItemClientCmd.stPropertyClientCmd
    {
        public uint up_id;

        public stEquipFixPropertyClientCmd() : base(0)
        {
            this.gsParam = EQUIP_FIX_PROPERTY_CLIENT;
            this.up_id = 0u;
        }

        public override void Pack()
        {
            base.Pack();
            CUtility.uintToBytesList(this.up_id, this.mData);
        }
    }

    public class stResponsePropertyClientCmd : ItemClientCmd.stPropertyClientCmd
    {
        public uint up_id;

        public byte kind;

        public byte status;

        /// <summary>
        /// Receive only: uint up_id then kind and status bytes, 6 bytes.
        /// </summary>
        public stResponsePropertyClientCmd() : base(0)
        {
            this.gsParam = RESPONSE_PROPERTY_CLIENT;
        }

        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            this.up_id = CUtility.BytesTouint(msg, this.unpackpos);
            this.unpackpos += 4;
            this.kind = msg[this.unpackpos];
            this.unpackpos++;
            this.status = msg[this.unpackpos];
            this.unpackpos++;
        }
    }

    /// <summary>
    /// A 7-byte record (ushort item, uint count, bind byte) shared by award-notify and box-open
    /// messages.
    /// </summary>
    public class stItemInfo
    {
        public ushort item;

        public uint num;

        public byte bind;

        /// <summary>
        /// Returns curpos plus 7. The last field uses the ref overload on the local cursor, so no
        /// explicit increment follows it.
        /// </summary>
        public int UnPack(byte[] msg, int curpos)
        {
            int num = curpos;
            this.item = CUtility.BytesToUshort(msg, num);
            num += 2;
            this.num = CUtility.BytesTouint(msg, num);
            num += 4;
            this.bind = CUtility.BytesToByte(msg, ref num);
            return num;
        }
    }

    public class stShenQiClientCmd : ItemClientCmd.stPropertyClientCmd
    {
        private uint up_id;

        private uint mix_id;

        private byte up_type;

        public stShenQiClientCmd() : base(0)
        {
            this.gsParam = SHENQI_CLIENT;
        }
    }

    /// <summary>
    /// gemList is allocated once at construction and refilled in place, so a reference kept from an
    /// earlier message sees the new values.
    /// </summary>
    public class stGemStoneListClientCmd : ItemClientCmd.stPropertyClientCmd
    {
        public ushort[] gemList = new ushort[8];

        public uint pdamage;

        public uint mdamage;

        public uint pdefence;

        public uint mdefence;

        public uint maxhp;

        public uint power;

        public stGemStoneListClientCmd() : base(0)
        {
            this.gsParam = GEM_LIST_CLIENT;
            this.pdamage = (this.mdamage = (this.pdefence = (this.mdefence = (this.maxhp = 0u))));
            this.power = 0u;
        }

        /// <summary>
        /// Reads 40 bytes: eight ushort gems then six uint totals, in a fixed order.
        /// </summary>
        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            for (int i = 0; i < this.gemList.Length; i++)
            {
                this.gemList[i] = CUtility.BytesToUshort(msg, this.unpackpos);
                this.unpackpos += 2;
            }
            this.pdamage = CUtility.BytesTouint(msg, this.unpackpos);
            this.unpackpos += 4;
            this.mdamage = CUtility.BytesTouint(msg, this.unpackpos);
            this.unpackpos += 4;
            this.pdefence = CUtility.BytesTouint(msg, this.unpackpos);
            this.unpackpos += 4;
            this.mdefence = CUtility.BytesTouint(msg, this.unpackpos);
            this.unpackpos += 4;
            this.maxhp = CUtility.BytesTouint(msg, this.unpackpos);
            this.unpackpos += 4;
            this.power = CUtility.BytesTouint(msg, this.unpackpos);
            this.unpackpos += 4;
        }
    }

    public class stItemCDInfo
    {
        public ushort id;

        public uint lastTime;
    }

    public class stItemCDListClientCmd : ItemClientCmd.stPropertyClientCmd
    {
        public ushort num;

        public ItemClientCmd.stItemCDInfo[] info;

        public stItemCDListClientCmd() : base(0)
        {
            this.gsParam = ITEM_CD_LIST_CLIENT;
        }

        /// <summary>
        /// A ushort count, then 6 bytes per entry: ushort id, uint time.
        /// </summary>
        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            this.num = CUtility.BytesToUshort(msg, ref this.unpackpos);
            this.info = new ItemClientCmd.stItemCDInfo[(int)this.num];
            for (int i = 0; i < (int)this.num; i++)
            {
                this.info[i] = new ItemClientCmd.stItemCDInfo();
                this.info[i].id = CUtility.BytesToUshort(msg, ref this.unpackpos);
                this.info[i].lastTime = CUtility.BytesTouint(msg, ref this.unpackpos);
            }
        }
    }

    public class stGiftItemClientCmd : ItemClientCmd.stPropertyClientCmd
    {
        public uint qwThisID;

        public uint num;

        public uint userID;

        public stGiftItemClientCmd() : base(0)
        {
            this.gsParam = GIFT_ITEM_CLIENT;
        }

        /// <summary>
        /// Pack only: this-id, count and target user, 12 bytes.
        /// </summary>
        public override void Pack()
        {
            base.Pack();
            CUtility.uintToBytesList(this.qwThisID, this.mData);
            CUtility.uintToBytesList(this.num, this.mData);
            CUtility.uintToBytesList(this.userID, this.mData);
        }
    }

    public class stHorseSpeedUpPropertyClientCmd : ItemClientCmd.stPropertyClientCmd
    {
        public uint horseID;

        public byte action;

        public stHorseSpeedUpPropertyClientCmd() : base(0)
        {
            this.gsParam = HORSE_SPEED_UP_PROPERTY_CLIENT;
        }

        /// <summary>
        /// Pack only: horse id then an action byte.
        /// </summary>
        public override void Pack()
        {
            base.Pack();
            CUtility.uintToBytesList(this.horseID, this.mData);
            this.mData.Add(this.action);
        }
    }

    public class stLiveSkillMakePropertyClientCmd : ItemClientCmd.stPropertyClientCmd
    {
        public ushort skillID;

        public ushort makeItem;

        public ushort count;

        public stLiveSkillMakePropertyClientCmd() : base(0)
        {
            this.gsParam = LIVE_SKILL_MAKE_PROPERTY_CLIENT;
        }

        /// <summary>
        /// Pack only: three ushorts, 6 bytes.
        /// </summary>
        public override void Pack()
        {
            base.Pack();
            CUtility.ushortToBytesList(this.skillID, this.mData);
            CUtility.ushortToBytesList(this.makeItem, this.mData);
            CUtility.ushortToBytesList(this.count, this.mData);
        }
    }

    public class stPetStarUpPropertyClientCmd : ItemClientCmd.stPropertyClientCmd
    {
        public uint petID;

        public stPetStarUpPropertyClientCmd() : base(0)
        {
            this.gsParam = PET_STARUP_PROPERTY_CLIENT;
        }

        public override void Pack()
        {
            base.Pack();
            CUtility.uintToBytesList(this.petID, this.mData);
        }
    }

    public class stHorseFreePropertyClientCmd : ItemClientCmd.stPropertyClientCmd
    {
        public uint horseID;

        public stHorseFreePropertyClientCmd() : base(0)
        {
            this.gsParam = HORSE_FREE_PROPERTY_CLIENT;
        }

        public override void Pack()
        {
            base.Pack();
            CUtility.uintToBytesList(this.horseID, this.mData);
        }

        /// <summary>
        /// Calls only the base, so a received horse-free message leaves horseID at its previous
        /// value.
        /// </summary>
        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
        }
    }

    public class stZhanLingItem
    {
        public uint item;

        public ushort num;

        /// <summary>
        /// A 6-byte record: uint item then ushort count; it returns pos plus 6.
        /// </summary>
        public int UnPack(byte[] msg, int pos)
        {
            this.item = CUtility.BytesTouint(msg, pos);
            pos += 4;
            this.num = CUtility.BytesToUshort(msg, pos);
            pos += 2;
            return pos;
        }
    }

    public class stZhanLingUpPropertyClientCmd : ItemClientCmd.stPropertyClientCmd
    {
        public uint objID;

        public byte type;

        public byte num;

        public ItemClientCmd.stZhanLingItem[] info;

        public stZhanLingUpPropertyClientCmd() : base(0)
        {
            this.gsParam = (byte)ItemClientCmd.ZHAN_LING_UP_PROPERTY_CLIENT;
            this.num = 0;
        }

        /// <summary>
        /// num is a byte, so at most 255 entries are sent. The loop indexes info up to num, so info
        /// needs at least num elements.
        /// </summary>
        public override void Pack()
        {
            base.Pack();
            CUtility.uintToBytesList(this.objID, this.mData);
            this.mData.Add(this.type);
            this.mData.Add(this.num);
            for (int i = 0; i < (int)this.num; i++)
            {
                CUtility.uintToBytesList(this.info[i].item, this.mData);
                CUtility.ushortToBytesList(this.info[i].num, this.mData);
            }
        }

        /// <summary>
        /// Reads the same layout back, 6 + 6 × num bytes, into a fresh array.
        /// </summary>
        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            this.objID = CUtility.BytesTouint(msg, this.unpackpos);
            this.unpackpos += 4;
            this.type = msg[this.unpackpos];
            this.unpackpos++;
            this.num = msg[this.unpackpos];
            this.unpackpos++;
            this.info = new ItemClientCmd.stZhanLingItem[(int)this.num];
            for (int i = 0; i < (int)this.num; i++)
            {
                this.info[i] = new ItemClientCmd.stZhanLingItem();
                this.unpackpos = this.info[i].UnPack(msg, this.unpackpos);
            }
        }
    }

    public class stZhanLingSkillMiClientCmd : ItemClientCmd.stPropertyClientCmd
    {
        public byte type;

        public stZhanLingSkillMiClientCmd() : base(0)
        {
            this.gsParam = (byte)ItemClientCmd.ZHAN_LING_SKILL_MI_CLIENT;
        }

        public override void Pack()
        {
            base.Pack();
            this.mData.Add(this.type);
        }

        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            this.type = msg[this.unpackpos];
            this.unpackpos++;
        }
    }

    private enum eDiaoYu
    {
        eDiaoYu_start,
        eDiaoYu_fin
    }

    /// <summary>
    /// stDiaoYuStartClientCmd.type（钓鱼开始/结束）
    /// </summary>
    public static class eUseFish
    {
        /// <summary>
        /// Exposes the private enum's start value (0) as a byte so outside code can compare
        /// stDiaoYuStartClientCmd.type without access to eDiaoYu.
        /// </summary>
        public const byte eUseFish_start = (byte)eDiaoYu.eDiaoYu_start;
    }

    public class stDiaoYuStartClientCmd : ItemClientCmd.stPropertyClientCmd
    {
        public byte type;

        public stDiaoYuStartClientCmd() : base(0)
        {
            this.gsParam = DIAO_YU_START_CLIENT;
        }

        /// <summary>
        /// Receive only: one type byte after the header.
        /// </summary>
        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            this.type = msg[this.unpackpos];
            this.unpackpos++;
        }
    }

    public class stItemShortcutKeyClientCmd : ItemClientCmd.stPropertyClientCmd
    {
        public uint itemID;

        public byte shortCutKey;

        public stItemShortcutKeyClientCmd() : base(0)
        {
            this.gsParam = ITEM_SHORTCUT_KEY;
        }

        /// <summary>
        /// Five bytes both ways: uint item id then a key byte.
        /// </summary>
        public override void Pack()
        {
            base.Pack();
            CUtility.uintToBytesList(this.itemID, this.mData);
            this.mData.Add(this.shortCutKey);
        }

        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            this.itemID = CUtility.BytesTouint(msg, ref this.unpackpos);
            this.shortCutKey = CUtility.BytesToByte(msg, ref this.unpackpos);
        }
    }

    public class stAwardNotifyClientCmd : ItemClientCmd.stPropertyClientCmd
    {
        public ushort num;

        public ItemClientCmd.stItemInfo[] info;

        public stAwardNotifyClientCmd() : base(0)
        {
            this.gsParam = AWARD_NOTIFY_CLIENT;
        }

        /// <summary>
        /// A ushort count followed by count 7-byte stItemInfo records.
        /// </summary>
        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            this.num = CUtility.BytesToUshort(msg, this.unpackpos);
            this.unpackpos += 2;
            this.info = new ItemClientCmd.stItemInfo[(int)this.num];
            for (int i = 0; i < (int)this.num; i++)
            {
                this.info[i] = new ItemClientCmd.stItemInfo();
                this.unpackpos = this.info[i].UnPack(msg, this.unpackpos);
            }
        }
    }

    public class stUnBindEquipPropertyClientCmd : ItemClientCmd.stPropertyClientCmd
    {
        public uint up_id;

        public stUnBindEquipPropertyClientCmd() : base(0)
        {
            this.gsParam = UNBIND_EQUIP_PROPERTY_CLIENT;
        }

        public override void Pack()
        {
            base.Pack();
            CUtility.uintToBytesList(this.up_id, this.mData);
        }
    }

    /// <summary>
    /// Pack sends only action, this-id and num; the info records are read only when a message is
    /// received.
    /// </summary>
    public class stReBuildEquipINfoClientCmd : ItemClientCmd.stPropertyClientCmd
    {
        public byte action;

        public uint qwThisID;

        public byte num;

        public ItemClientCmd.stClientObject[] info;

        public stReBuildEquipINfoClientCmd() : base(0)
        {
            this.gsParam = REBUILD_EQUIP_INFO;
            this.num = 0;
        }

        public override void Pack()
        {
            base.Pack();
            this.mData.Add(this.action);
            CUtility.uintToBytesList(this.qwThisID, this.mData);
            this.mData.Add(this.num);
        }

        /// <summary>
        /// num is a byte, and each record is a full 163-byte stClientObject, so two records add 326
        /// bytes after the 6-byte head.
        /// </summary>
        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            this.action = msg[this.unpackpos];
            this.unpackpos++;
            this.qwThisID = CUtility.BytesTouint(msg, ref this.unpackpos);
            this.num = msg[this.unpackpos];
            this.unpackpos++;
            this.info = new ItemClientCmd.stClientObject[(int)this.num];
            for (int i = 0; i < (int)this.num; i++)
            {
                this.info[i] = new ItemClientCmd.stClientObject();
                this.unpackpos = this.info[i].UnPack(msg, this.unpackpos);
            }
        }
    }

    public class stSendVoicePosClientCmd : ItemClientCmd.stPropertyClientCmd
    {
        public ushort voiceID;

        public float x;

        public float y;

        public float z;

        public ushort dis;

        public byte gender;

        public stSendVoicePosClientCmd() : base(0)
        {
            this.gsParam = SEND_VOICE_POS;
        }

        /// <summary>
        /// Receive only: ushort id, three floats for position, ushort distance, then a gender byte.
        /// </summary>
        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            this.voiceID = CUtility.BytesToUshort(msg, ref this.unpackpos);
            this.x = CUtility.BytesTofloat(msg, ref this.unpackpos);
            this.y = CUtility.BytesTofloat(msg, ref this.unpackpos);
            this.z = CUtility.BytesTofloat(msg, ref this.unpackpos);
            this.dis = CUtility.BytesToUshort(msg, ref this.unpackpos);
            this.gender = CUtility.BytesToByte(msg, ref this.unpackpos);
        }
    }

    public class stZhuHunEquipPropertyClientCmd : ItemClientCmd.stPropertyClientCmd
    {
        public uint up_id;

        public stZhuHunEquipPropertyClientCmd() : base(0)
        {
            this.gsParam = ZHU_HUN_EQUIP;
        }

        public override void Pack()
        {
            base.Pack();
            CUtility.uintToBytesList(this.up_id, this.mData);
        }
    }

    /// <summary>
    /// info is fixed at five bytes by the constructor, and both Pack and UnPack iterate over its
    /// length.
    /// </summary>
    public class stAcuPointClientCmd : ItemClientCmd.stPropertyClientCmd
    {
        public byte data;

        public byte[] info;

        public stAcuPointClientCmd() : base(0)
        {
            this.gsParam = ACU_POINT_SKILL;
            this.info = new byte[5];
        }

        public override void Pack()
        {
            base.Pack();
            this.mData.Add(this.data);
            for (int i = 0; i < this.info.Length; i++)
            {
                this.mData.Add(this.info[i]);
            }
        }

        /// <summary>
        /// Besides filling its fields, receipt updates GlobalData.acuPoints and speaks a result.
        /// </summary>
        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            this.data = msg[this.unpackpos];
            this.unpackpos++;
            for (int i = 0; i < this.info.Length; i++)
            {
                this.info[i] = msg[this.unpackpos];
                this.unpackpos++;
            }
            // data 1 reports one upgrade attempt; any other value is a full refresh of the five
            // counters.
            if (this.data == 1)
            {
                // 255 in info[0] reports failure. Otherwise info[0] is an index into acuPoints, so
                // data 1 with info {2,1,...} raises acuPoints[2] and acuPoints[4] by one each.
                if (this.info[0] != 255)
                {
                    GlobalData.GetInstance.acuPoints[(int)this.info[0]]++;
                    if (this.info[1] > 0)
                    {
                        GlobalData.GetInstance.acuPoints[4]++;
                    }
                    GlobalBehaviour.GetInstance.PlayTts("穴位升级成功", "Acupoint upgrade successfully", null);
                }
                else
                {
                    GlobalBehaviour.GetInstance.PlayTts("穴位升级失败", "Acupoint upgrade failed", null);
                }
            }
            else
            {
                // The refresh overwrites acuPoints[0..4] with the five received bytes.
                for (int j = 0; j < this.info.Length; j++)
                {
                    GlobalData.GetInstance.acuPoints[j] = this.info[j];
                }
            }
        }
    }

    public class stEquipValueReplaceClientCmd : ItemClientCmd.stPropertyClientCmd
    {
        public uint thisID;

        public byte oldVal;

        public byte newVal;

        public stEquipValueReplaceClientCmd() : base(0)
        {
            this.gsParam = EQUIP_VALUE_REPLACE;
        }

        /// <summary>
        /// Pack only: uint this-id then old and new value bytes.
        /// </summary>
        public override void Pack()
        {
            base.Pack();
            CUtility.uintToBytesList(this.thisID, this.mData);
            this.mData.Add(this.oldVal);
            this.mData.Add(this.newVal);
        }
    }

    public class stCookListClientCmd : ItemClientCmd.stPropertyClientCmd
    {
        private byte type;

        private uint cookTime;

        private byte num;

        public stCookListClientCmd() : base(0)
        {
            this.gsParam = COOK_LIST_CMD;
        }

        /// <summary>
        /// Type and time go straight into GlobalData rather than into this object's own fields.
        /// </summary>
        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            GlobalData.GetInstance.cookType = msg[this.unpackpos];
            this.unpackpos++;
            GlobalData.GetInstance.cookTime = CUtility.BytesTouint(msg, ref this.unpackpos);
            this.num = msg[this.unpackpos];
            this.unpackpos++;
            // With a count of 0 the method returns here: the existing cookList is kept as it was
            // and the UI layer is not refreshed.
            if (this.num == 0)
            {
                return;
            }
            if (GlobalData.GetInstance.cookList == null)
            {
                GlobalData.GetInstance.cookList = new List<byte>();
            }
            // The shared list is cleared before refilling, so it reflects only this message.
            GlobalData.GetInstance.cookList.Clear();
            for (int i = 0; i < (int)this.num; i++)
            {
                byte b = msg[this.unpackpos];
                this.unpackpos++;
                // Zero bytes are skipped. A count of 3 with bytes {4,0,2} leaves cookList as
                // {4,2}.
                if (b > 0)
                {
                    GlobalData.GetInstance.cookList.Add(b);
                }
            }
            // The refresh happens only when a CallNpcLayer is currently open.
            CallNpcLayer uILayer = GlobalBehaviour.GetInstance.GetUILayer<CallNpcLayer>();
            if (uILayer != null)
            {
                uILayer.updateCookList();
            }
        }
    }

    public class stCookAddClientCmd : ItemClientCmd.stPropertyClientCmd
    {
        public uint npc;

        public byte type;

        public byte mate;

        public stCookAddClientCmd() : base(0)
        {
            this.gsParam = COOK_ADD_CMD;
        }

        public override void Pack()
        {
            base.Pack();
            CUtility.uintToBytesList(this.npc, this.mData);
            this.mData.Add(this.type);
            this.mData.Add(this.mate);
        }

        /// <summary>
        /// Reads npc id, type and mate, then updates the uint kept per npc in
        /// GlobalData.cookNpcList. That uint holds up to four mate bytes, the newest in the lowest
        /// byte.
        /// </summary>
        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            this.npc = CUtility.BytesTouint(msg, ref this.unpackpos);
            this.type = msg[this.unpackpos];
            this.unpackpos++;
            this.mate = msg[this.unpackpos];
            this.unpackpos++;
            if (GlobalData.GetInstance.cookNpcList == null)
            {
                GlobalData.GetInstance.cookNpcList = new Dictionary<uint, uint>();
            }
            Dictionary<uint, uint> cookNpcList = GlobalData.GetInstance.cookNpcList;
            // Unknown npcs start at 0, so the branches below can index the entry without a lookup
            // check.
            if (!cookNpcList.ContainsKey(this.npc))
            {
                cookNpcList.Add(this.npc, 0u);
            }
            // Type 6 removes the first byte, from low to high, that equals mate. Only the lowest
            // match among bytes 0..2 is removed.
            if (this.type == 6)
            {
                if ((cookNpcList[this.npc] & 255u) == (uint)this.mate)
                {
                    // A match in the lowest byte shifts everything down: 0x030507 with mate 7
                    // becomes 0x0305.
                    cookNpcList[this.npc] >>= 8;
                }
                else if ((cookNpcList[this.npc] >> 8 & 255u) == (uint)this.mate)
                {
                    // A match in byte 1 keeps byte 0 and moves bytes 2 and up down by one:
                    // 0x030507 with mate 5 becomes 0x0307.
                    uint num = cookNpcList[this.npc] >> 16;
                    uint num2 = cookNpcList[this.npc] & 255u;
                    cookNpcList[this.npc] = (num << 8 | num2);
                }
                else if ((cookNpcList[this.npc] >> 16 & 255u) == (uint)this.mate)
                {
                    // A match in byte 2 keeps only the low two bytes, which also clears byte 3.
                    cookNpcList[this.npc] &= 65535u;
                }
            }
            else if (this.type == 7)
            {
                // Type 7 pushes mate into the low byte, shifting older bytes up. Starting from 0,
                // adding 3 then 5 then 7 gives 0x030507; a fifth push drops the oldest byte off
                // the top.
                if (cookNpcList[this.npc] > 0u)
                {
                    cookNpcList[this.npc] <<= 8;
                }
                cookNpcList[this.npc] |= (uint)this.mate;
            }
            else if (this.type == 8)
            {
                // Type 8 replaces the whole entry with mate alone. Other type values leave the
                // entry as created.
                cookNpcList[this.npc] = (uint)this.mate;
            }
        }
    }

    public class stArtiFuncCmd : ItemClientCmd.stPropertyClientCmd
    {
        public byte op;

        public byte dwID;

        public stArtiFuncCmd() : base(0)
        {
            this.gsParam = ARTI_FUNC_CMD;
        }

        /// <summary>
        /// Two bytes both ways; dwID is a single byte here despite its prefix.
        /// </summary>
        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            this.op = msg[this.unpackpos];
            this.unpackpos++;
            this.dwID = msg[this.unpackpos];
            this.unpackpos++;
        }

        public override void Pack()
        {
            base.Pack();
            this.mData.Add(this.op);
            this.mData.Add(this.dwID);
        }
    }

    /// <summary>
    /// Generic receiver for messages whose whole payload is one ProtoBuf object behind a ushort
    /// length. TSave needs a parameterless constructor and must implement IExtensible.
    /// </summary>
    public class stBufBasePropertyClientCmd<TSave> : ItemClientCmd.stPropertyClientCmd where TSave : IExtensible, new()
    {
        internal TSave save;

        internal stBufBasePropertyClientCmd(byte param) : base(0)
        {
            this.gsParam = param;
        }

        /// <summary>
        /// Reads the ushort length, slices exactly that many bytes, and deserialises them into
        /// save, leaving unpackpos just past the blob.
        /// </summary>
        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            ushort length = CUtility.BytesToUshort(msg, ref this.unpackpos);
            byte[] buffer = CUtility.BytesToBytesRef(msg, ref this.unpackpos, length);
            this.save = Serializer.Deserialize<TSave>(new MemoryStream(buffer));
        }
    }

    internal class stShengBingInfoClientCmd : ItemClientCmd.stBufBasePropertyClientCmd<dreamland.ShengBingSave>
    {
        internal stShengBingInfoClientCmd() : base(ItemClientCmd.SHENG_BING_INFO_CMD)
        {
        }
    }

    internal class stJingMaiInfoClientCmd : ItemClientCmd.stBufBasePropertyClientCmd<dreamland.JingMaiSave>
    {
        internal stJingMaiInfoClientCmd() : base(ItemClientCmd.JING_MAI_INFO_CMD)
        {
        }
    }

    internal class stSoulInfoClientCmd : ItemClientCmd.stBufBasePropertyClientCmd<dreamland.JuHunSuoSave>
    {
        internal stSoulInfoClientCmd() : base(ItemClientCmd.SOUL_INFO_CMD)
        {
        }
    }

    /// <summary>
    /// The payload is a ProtoBuf stStrClientCmd. eType numbers the uses of the string message,
    /// starting at 1.
    /// </summary>
    internal class stStrClientCmd : ItemClientCmd.stPropertyClientCmd
    {
        internal enum eType
        {
            eT_kongMingDengZhuFuYu = 1,
            eT_huaDengQuestionAnswer,
            eT_huaDengAnswer,
            eT_guZhengMusic,
            eT_SetRelationRemark,
            eT_SetRelationSpecialAttention,
            eT_UnionPetFeed,
            eT_unionPetBuyTalent,
            eT_petUseCanPo,
            eT_guZhengBroad,
            eT_cookFish
        }

        /// <summary>
        /// Created up front so Pack can run without the caller building the ProtoBuf object first.
        /// </summary>
        internal dreamland.stStrClientCmd objProtobuf = new dreamland.stStrClientCmd();

        public stStrClientCmd() : base(0)
        {
            this.gsParam = ItemClientCmd.STR_CMD;
        }

        public override void Pack()
        {
            base.Pack();
            // Packing and unpacking go through the CardKillClientCmd helpers; UnPack passes
            // objProtobuf by ref, so the helper may replace the instance.
            CardKillClientCmd.ProtobufPack<dreamland.stStrClientCmd>(this.objProtobuf, this.mData);
        }

        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            CardKillClientCmd.ProtoBufUnPack<dreamland.stStrClientCmd>(msg, ref this.unpackpos, ref this.objProtobuf);
        }
    }

    internal class stSmeltSoulClientCmd : ItemClientCmd.stPropertyClientCmd
    {
        internal uint objThisId;

        internal ItemClientCmd.eFightValue eFv;

        internal uint v;

        internal stSmeltSoulClientCmd() : base(0)
        {
            this.gsParam = ItemClientCmd.SMELT_SOUL_CMD;
        }

        /// <summary>
        /// Twelve bytes both ways: item id, the eFightValue widened to uint, then v.
        /// </summary>
        public override void Pack()
        {
            base.Pack();
            CUtility.uintToBytesList(this.objThisId, this.mData);
            CUtility.uintToBytesList((uint)this.eFv, this.mData);
            CUtility.uintToBytesList(this.v, this.mData);
        }

        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            this.objThisId = CUtility.BytesToUintRef(msg, ref this.unpackpos);
            // The uint is cast straight back to eFightValue with no range check, so an unknown
            // number arrives as an unnamed enum value.
            this.eFv = (ItemClientCmd.eFightValue)CUtility.BytesToUintRef(msg, ref this.unpackpos);
            this.v = CUtility.BytesToUintRef(msg, ref this.unpackpos);
        }
    }

    internal class stWeiShiClientCmd : ItemClientCmd.stPropertyClientCmd
    {
        internal stWeiShiClientCmd() : base(0)
        {
            this.gsParam = ItemClientCmd.WEI_SHI_CMD;
        }

        /// <summary>
        /// Refills GlobalData's weishi, shengxiao and bagua arrays in place, then one baguaxiang
        /// byte. The bytes consumed equal the three array lengths plus one, so those lengths must
        /// match the server's layout.
        /// </summary>
        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            byte[] weishi = GlobalData.GetInstance.weishi;
            for (int i = 0; i < weishi.Length; i++)
            {
                weishi[i] = CUtility.BytesToByte(msg, ref this.unpackpos);
            }
            byte[] shengxiao = GlobalData.GetInstance.shengxiao;
            for (int j = 0; j < shengxiao.Length; j++)
            {
                shengxiao[j] = CUtility.BytesToByte(msg, ref this.unpackpos);
            }
            byte[] bagua = GlobalData.GetInstance.bagua;
            for (int k = 0; k < bagua.Length; k++)
            {
                bagua[k] = CUtility.BytesToByte(msg, ref this.unpackpos);
            }
            GlobalData.GetInstance.baguaxiang = CUtility.BytesToByte(msg, ref this.unpackpos);
        }
    }

    internal class stWeiShiUpgradeClientCmd : ItemClientCmd.stPropertyClientCmd
    {
        public byte idx;

        internal stWeiShiUpgradeClientCmd() : base(0)
        {
            this.gsParam = ItemClientCmd.WEI_SHI_UPGRADE_CMD;
        }

        public override void Pack()
        {
            base.Pack();
            this.mData.Add(this.idx);
        }

        /// <summary>
        /// The received index picks the weishi counter to raise by one, followed by a spoken
        /// message and a sound.
        /// </summary>
        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            this.idx = CUtility.BytesToByte(msg, ref this.unpackpos);
            GlobalData.GetInstance.weishi[(int)this.idx]++;
            GlobalBehaviour.GetInstance.PlayTts("升级成功", "Upgrade Successful", null);
            AudioManager.GetInstance.PlayAudio("Sound/Tips/SpiritStarUp", AudioManager.AudioType.twonormal, null, 0u, null, null, 0u, 0);
        }
    }

    internal class stRecruitmentInfoClientCmd : ItemClientCmd.stPropertyClientCmd
    {
        public dreamland.RecruitmentInfo info;

        internal stRecruitmentInfoClientCmd() : base(0)
        {
            this.gsParam = ItemClientCmd.RECRUITMENT_INFO_CMD;
        }

        /// <summary>
        /// Header record: five ints then a 32-byte name, followed by a byte count of item records
        /// with the same layout, each appended to info.itemlist.
        /// </summary>
        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            this.info = new dreamland.RecruitmentInfo();
            this.info.endtime = CUtility.BytesToint(msg, ref this.unpackpos);
            this.info.award = CUtility.BytesToint(msg, ref this.unpackpos);
            this.info.backHuoyue = CUtility.BytesToint(msg, ref this.unpackpos);
            this.info.backMoney = CUtility.BytesToint(msg, ref this.unpackpos);
            this.info.id = CUtility.BytesToint(msg, ref this.unpackpos);
            this.info.name = CUtility.BytesToString(msg, ref this.unpackpos, 32);
            byte b = CUtility.BytesToByte(msg, ref this.unpackpos);
            for (int i = 0; i < (int)b; i++)
            {
                dreamland.RecruitmentItem recruitmentItem = new dreamland.RecruitmentItem();
                recruitmentItem.endtime = CUtility.BytesToint(msg, ref this.unpackpos);
                recruitmentItem.award = CUtility.BytesToint(msg, ref this.unpackpos);
                recruitmentItem.backHuoyue = CUtility.BytesToint(msg, ref this.unpackpos);
                recruitmentItem.backMoney = CUtility.BytesToint(msg, ref this.unpackpos);
                recruitmentItem.id = CUtility.BytesToint(msg, ref this.unpackpos);
                recruitmentItem.name = CUtility.BytesToString(msg, ref this.unpackpos, 32);
                this.info.itemlist.Add(recruitmentItem);
            }
        }
    }

    internal class stRecruitmentBindClientCmd : ItemClientCmd.stPropertyClientCmd
    {
        public uint targetId;

        public string targetName;

        internal stRecruitmentBindClientCmd() : base(0)
        {
            this.gsParam = ItemClientCmd.RECRUITMENT_BIND_CMD;
        }

        /// <summary>
        /// Thirty-six bytes both ways: uint target id then a 32-byte name.
        /// </summary>
        public override void Pack()
        {
            base.Pack();
            CUtility.uintToBytesList(this.targetId, this.mData);
            CUtility.stringToBytesList(this.targetName, this.mData, 32);
        }

        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            this.targetId = CUtility.BytesTouint(msg, ref this.unpackpos);
            this.targetName = CUtility.BytesToString(msg, ref this.unpackpos, 32);
        }
    }

    internal class stJinHuaLunClientCmd : ItemClientCmd.stPropertyClientCmd
    {
        public byte star;

        internal stJinHuaLunClientCmd() : base(0)
        {
            this.gsParam = ItemClientCmd.JIN_HUA_LUN_CMD;
        }

        /// <summary>
        /// One star byte both ways.
        /// </summary>
        public override void Pack()
        {
            base.Pack();
            this.mData.Add(this.star);
        }

        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            this.star = CUtility.BytesToByte(msg, ref this.unpackpos);
        }
    }

    internal class stBaGuaUpgradeClientCmd : ItemClientCmd.stPropertyClientCmd
    {
        public byte type;

        public byte data;

        internal stBaGuaUpgradeClientCmd() : base(0)
        {
            this.gsParam = ItemClientCmd.BA_GUA_UPGRADE_CMD;
        }

        public override void Pack()
        {
            base.Pack();
            this.mData.Add(this.type);
            this.mData.Add(this.data);
        }

        /// <summary>
        /// type 0 and 1 store data as the new baguaxiang with different speech and sound; type 2 is
        /// a fusion result.
        /// </summary>
        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            this.type = CUtility.BytesToByte(msg, ref this.unpackpos);
            this.data = CUtility.BytesToByte(msg, ref this.unpackpos);
            if (this.type == 0)
            {
                GlobalData.GetInstance.baguaxiang = this.data;
                GlobalBehaviour.GetInstance.PlayTts("占卜成功", "Divine Successfully", null);
                AudioManager.GetInstance.PlayAudio("Sound/Tips/BaguaMake", AudioManager.AudioType.twonormal, null, 0u, null, null, 0u, 0);
            }
            else if (this.type == 1)
            {
                GlobalData.GetInstance.baguaxiang = this.data;
                GlobalBehaviour.GetInstance.PlayTts("逆转成功", "Reverse Successfully", null);
                AudioManager.GetInstance.PlayAudio("Sound/Tips/BaguaReverse", AudioManager.AudioType.twonormal, null, 0u, null, null, 0u, 0);
            }
            else if (this.type == 2)
            {
                // For type 2, 255 signals failure and changes no state.
                if (this.data == 255)
                {
                    GlobalBehaviour.GetInstance.PlayTts("融合失败", "Upgrade Failed", null);
                    AudioManager.GetInstance.PlayAudio("Sound/Tips/BaguaFailure", AudioManager.AudioType.twonormal, null, 0u, null, null, 0u, 0);
                }
                else
                {
                    // A fusion success clears baguaxiang to 255 and raises bagua[data] by one.
                    GlobalData.GetInstance.baguaxiang = byte.MaxValue;
                    GlobalData.GetInstance.bagua[(int)this.data]++;
                    GlobalBehaviour.GetInstance.PlayTts("融合成功", "Upgrade Successfully", null);
                    AudioManager.GetInstance.PlayAudio("Sound/Tips/BaguaSucess", AudioManager.AudioType.twonormal, null, 0u, null, null, 0u, 0);
                }
            }
            // The BaGuaLayer refresh is skipped only for a failed fusion. Types other than 0..2
            // change no data but still trigger a refresh with their type.
            if (this.type != 2 || this.data != 255)
            {
                BaGuaLayer uILayer = GlobalBehaviour.GetInstance.GetUILayer<BaGuaLayer>();
                if (uILayer != null)
                {
                    uILayer.UpdateData(this.type);
                }
            }
        }
    }

    internal class stShengXiaoUpgradeClientCmd : ItemClientCmd.stPropertyClientCmd
    {
        public byte idx;

        internal stShengXiaoUpgradeClientCmd() : base(0)
        {
            this.gsParam = ItemClientCmd.SHENG_XIAO_UPGRADE_CMD;
        }

        public override void Pack()
        {
            base.Pack();
            this.mData.Add(this.idx);
        }

        /// <summary>
        /// Mirrors the weishi upgrade but raises shengxiao[idx].
        /// </summary>
        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            this.idx = CUtility.BytesToByte(msg, ref this.unpackpos);
            GlobalData.GetInstance.shengxiao[(int)this.idx]++;
            GlobalBehaviour.GetInstance.PlayTts("升级成功", "Upgrade successful", null);
            AudioManager.GetInstance.PlayAudio("Sound/Tips/SpiritStarUp", AudioManager.AudioType.twonormal, null, 0u, null, null, 0u, 0);
        }
    }

    /// <summary>
    /// Base for gsCmd 17 messages. It leaves gsParam to each subclass constructor, which runs after
    /// this one.
    /// </summary>
    public class stTradeClientCmd : stNullClientCmd
    {
        public stTradeClientCmd()
        {
            this.gsCmd = 17;
        }

        /// <summary>
        /// Both overrides only forward to the base; they add no bytes.
        /// </summary>
        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
        }

        public override void Pack()
        {
            base.Pack();
        }
    }

    public class stRequestTradeClientCmd : ItemClientCmd.stTradeClientCmd
    {
        public uint dwAskerTempID;

        public uint dwAnswerTempID;

        public stRequestTradeClientCmd()
        {
            this.gsParam = 0;
        }

        /// <summary>
        /// Eight bytes both ways: asker then answerer temp id.
        /// </summary>
        public override void Pack()
        {
            base.Pack();
            CUtility.uintToBytesList(this.dwAskerTempID, this.mData);
            CUtility.uintToBytesList(this.dwAnswerTempID, this.mData);
        }

        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            this.dwAskerTempID = CUtility.BytesTouint(msg, this.unpackpos);
            this.unpackpos += 4;
            this.dwAnswerTempID = CUtility.BytesTouint(msg, this.unpackpos);
            this.unpackpos += 4;
        }
    }

    public class stAnswerTradeClientCmd : ItemClientCmd.stTradeClientCmd
    {
        public byte byAgree;

        public uint dwAskerTempID;

        public uint dwAnswerTempID;

        public stAnswerTradeClientCmd()
        {
            this.gsParam = 1;
        }

        /// <summary>
        /// Nine bytes both ways, with the agree byte first, and Pack writes in the same order.
        /// </summary>
        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            this.byAgree = msg[this.unpackpos];
            this.unpackpos++;
            this.dwAskerTempID = CUtility.BytesTouint(msg, this.unpackpos);
            this.unpackpos += 4;
            this.dwAnswerTempID = CUtility.BytesTouint(msg, this.unpackpos);
            this.unpackpos += 4;
        }

        public override void Pack()
        {
            base.Pack();
            this.mData.Add(this.byAgree);
            CUtility.uintToBytesList(this.dwAskerTempID, this.mData);
            CUtility.uintToBytesList(this.dwAnswerTempID, this.mData);
        }
    }

    public class stBeginTradeClientCmd : ItemClientCmd.stTradeClientCmd
    {
        public string name;

        public stBeginTradeClientCmd()
        {
            this.gsParam = 2;
        }

        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            // The name field is 33 bytes, one more than the 32-byte names elsewhere in this type.
            this.name = CUtility.BytesToString(msg, ref this.unpackpos, 33);
        }
    }

    /// <summary>
    /// Values 0..5. enumBindAttr reuses 0 and 2 under other names.
    /// </summary>
    public enum eBindType
    {
        eBindType_no,
        eBindType_bind,
        eBindType_goodNo,
        eBindType_goodBind,
        eBindType_soulBind,
        eBindType_goodSoulBind
    }

    public class stCommitTradeClientCmd : ItemClientCmd.stTradeClientCmd
    {
        public uint dwUserTempID;

        public stCommitTradeClientCmd()
        {
            this.gsParam = (byte)ItemClientCmd.COMMIT_TRADE_CLIENT;
        }

        /// <summary>
        /// Commit, cancel and finish each carry one 4-byte user temp id in both directions.
        /// </summary>
        public override void Pack()
        {
            base.Pack();
            CUtility.uintToBytesList(this.dwUserTempID, this.mData);
        }

        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            this.dwUserTempID = CUtility.BytesTouint(msg, this.unpackpos);
            this.unpackpos += 4;
        }
    }

    public class stCancelTradeClientCmd : ItemClientCmd.stTradeClientCmd
    {
        public uint dwUserTempID;

        public stCancelTradeClientCmd()
        {
            this.gsParam = (byte)ItemClientCmd.CANCEL_TRADE_CLIENT;
        }

        public override void Pack()
        {
            base.Pack();
            CUtility.uintToBytesList(this.dwUserTempID, this.mData);
        }

        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            this.dwUserTempID = CUtility.BytesTouint(msg, this.unpackpos);
            this.unpackpos += 4;
        }
    }

    public class stFinishTradeClientCmd : ItemClientCmd.stTradeClientCmd
    {
        public uint dwUserTempID;

        public stFinishTradeClientCmd()
        {
            this.gsParam = (byte)ItemClientCmd.FINISH_TRADE_CLIENT;
        }

        public override void Pack()
        {
            base.Pack();
            CUtility.uintToBytesList(this.dwUserTempID, this.mData);
        }

        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            this.dwUserTempID = CUtility.BytesTouint(msg, this.unpackpos);
            this.unpackpos += 4;
        }
    }

    public class stAddObjectTradeClientCmd : ItemClientCmd.stTradeClientCmd
    {
        public uint user_id;

        public ItemClientCmd.stClientObject stObject;

        public stAddObjectTradeClientCmd()
        {
            this.gsParam = 8;
        }

        /// <summary>
        /// stObject must be assigned before Pack. The payload is 4 + 163 bytes.
        /// </summary>
        public override void Pack()
        {
            base.Pack();
            CUtility.uintToBytesList(this.user_id, this.mData);
            this.stObject.Pack(this.mData);
        }

        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            this.user_id = CUtility.BytesTouint(msg, this.unpackpos);
            this.unpackpos += 4;
            this.stObject = new ItemClientCmd.stClientObject();
            this.unpackpos = this.stObject.UnPack(msg, this.unpackpos);
        }
    }

    public class stRemoveObjectTradeClientCmd : ItemClientCmd.stTradeClientCmd
    {
        public uint user_id;

        public uint object_id;

        public stRemoveObjectTradeClientCmd()
        {
            this.gsParam = (byte)ItemClientCmd.REMOVE_OBJECT_TRADE_CLIENT;
        }

        /// <summary>
        /// Eight bytes both ways: user id then object id.
        /// </summary>
        public override void Pack()
        {
            base.Pack();
            CUtility.uintToBytesList(this.user_id, this.mData);
            CUtility.uintToBytesList(this.object_id, this.mData);
        }

        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            this.user_id = CUtility.BytesTouint(msg, this.unpackpos);
            this.unpackpos += 4;
            this.object_id = CUtility.BytesTouint(msg, this.unpackpos);
            this.unpackpos += 4;
        }
    }

    public class stVisitNpcTradeClientCmd : ItemClientCmd.stTradeClientCmd
    {
        public uint dwNpcTempID;

        public byte byReturn;

        public ushort size;

        public byte[] menuTxt;

        public stVisitNpcTradeClientCmd()
        {
            this.gsParam = (byte)ItemClientCmd.VISITNPC_TRADE_CLIENT;
            this.byReturn = 0;
        }

        public override void Pack()
        {
            base.Pack();
            CUtility.uintToBytesList(this.dwNpcTempID, this.mData);
            this.mData.Add(this.byReturn);
            CUtility.ushortToBytesList(this.size, this.mData);
            for (int i = 0; i < (int)this.size; i++)
            {
                this.mData.Add(this.gsCmd);
            }
        }

        /// <summary>
        /// Reads npc id, return byte and a ushort size, then copies size raw bytes into menuTxt
        /// without decoding them.
        /// </summary>
        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            this.dwNpcTempID = CUtility.BytesTouint(msg, this.unpackpos);
            this.unpackpos += 4;
            this.byReturn = msg[this.unpackpos];
            this.unpackpos++;
            this.size = CUtility.BytesToUshort(msg, this.unpackpos);
            this.unpackpos += 2;
            this.menuTxt = new byte[(int)this.size];
            for (int i = 0; i < (int)this.size; i++)
            {
                this.menuTxt[i] = msg[this.unpackpos];
                this.unpackpos++;
            }
        }
    }

    public class stBuyObjectNpcTradeUserCmd : ItemClientCmd.stTradeClientCmd
    {
        public uint dwObjectID;

        public uint dwNum;

        public byte itemLevel;

        public byte shop;

        public uint toUser;

        /// <summary>
        /// Defaults give a purchase of one unit from shop 1 at item level 0, with toUser left at 0.
        /// </summary>
        public stBuyObjectNpcTradeUserCmd()
        {
            this.gsParam = (byte)ItemClientCmd.BUYOBJECT_NPCTRADE_CLIENT;
            this.dwObjectID = 0u;
            this.dwNum = 1u;
            this.itemLevel = 0;
            this.shop = 1;
        }

        /// <summary>
        /// Fourteen bytes: object id, count, level and shop bytes, target user.
        /// </summary>
        public override void Pack()
        {
            base.Pack();
            CUtility.uintToBytesList(this.dwObjectID, this.mData);
            CUtility.uintToBytesList(this.dwNum, this.mData);
            this.mData.Add(this.itemLevel);
            this.mData.Add(this.shop);
            CUtility.uintToBytesList(this.toUser, this.mData);
        }
    }

    public class stSellObjectNpcTradeClientCmd : ItemClientCmd.stTradeClientCmd
    {
        public uint qwThisID;

        public ushort num;

        public byte notyfy;

        /// <summary>
        /// notyfy starts at 1; Pack writes it after the ushort count, 7 bytes in all.
        /// </summary>
        public stSellObjectNpcTradeClientCmd()
        {
            this.gsParam = 12;
            this.notyfy = 1;
        }

        public override void Pack()
        {
            base.Pack();
            CUtility.uintToBytesList(this.qwThisID, this.mData);
            CUtility.ushortToBytesList(this.num, this.mData);
            this.mData.Add(this.notyfy);
        }
    }

    /// <summary>
    /// Explicit values leave gaps: 12 is skipped before gangsouth (13), the weapon40..jewelry100
    /// run fills 14..34, and later entries sit at 40, 41, 43 and 45..47, so eShopType_Max is 48.
    /// </summary>
    public enum eShopType
    {
        eShopType_xianshi = 1,
        eShopType_lingshi,
        eShopType_weapon,
        eShopType_armor,
        eShopType_jewelry,
        eShopType_drug,
        eShopType_grocery,
        eShopType_honor,
        eShopType_chivalrous,
        eShopType_gangeast,
        eShopType_tongbao,
        eShopType_gangsouth = 13,
        eShopType_weapon40,
        eShopType_armor40,
        eShopType_jewelry40,
        eShopType_weapon50,
        eShopType_armor50,
        eShopType_jewelry50,
        eShopType_weapon60,
        eShopType_armor60,
        eShopType_jewelry60,
        eShopType_weapon70,
        eShopType_armor70,
        eShopType_jewelry70,
        eShopType_weapon80,
        eShopType_armor80,
        eShopType_jewelry80,
        eShopType_weapon90,
        eShopType_armor90,
        eShopType_jewelry90,
        eShopType_weapon100,
        eShopType_armor100,
        eShopType_jewelry100,
        eShopType_linantrader = 41,
        eShopType_MysteriousBusinessman = 40,
        eShopType_discount = 43,
        eShopType_auction = 45,
        eShopType_ManJian,
        eShopType_shenShi,
        eShopType_Max
    }

    public class stShopItem
    {
        public ushort id;

        public byte moneyType;

        public uint money;

        public ushort num;

        public ushort weekNum;

        public ushort monthNum;

        public byte techType;

        public byte techLevel;

        public ushort type;

        public ushort stock;

        /// <summary>
        /// A 19-byte record: ushort id, money type, uint price, three ushort limits, two tech
        /// bytes, ushort type and ushort stock. It returns pos plus 19.
        /// </summary>
        public int UnPack(byte[] msg, int pos)
        {
            int num = pos;
            this.id = CUtility.BytesToUshort(msg, num);
            num += 2;
            this.moneyType = msg[num];
            num++;
            this.money = CUtility.BytesTouint(msg, num);
            num += 4;
            this.num = CUtility.BytesToUshort(msg, num);
            num += 2;
            this.weekNum = CUtility.BytesToUshort(msg, num);
            num += 2;
            this.monthNum = CUtility.BytesToUshort(msg, num);
            num += 2;
            this.techType = msg[num];
            num++;
            this.techLevel = msg[num];
            num++;
            this.type = CUtility.BytesToUshort(msg, num);
            num += 2;
            this.stock = CUtility.BytesToUshortRef(msg, ref num);
            return num;
        }
    }

    public class stShopNpcTradeClientCmd : ItemClientCmd.stTradeClientCmd
    {
        public ushort shop;

        public ushort num;

        public ItemClientCmd.stShopItem[] info;

        public stShopNpcTradeClientCmd()
        {
            this.gsParam = 13;
            this.shop = (this.num = 0);
        }

        /// <summary>
        /// A request sends the shop id and a zero count, whatever num and info hold.
        /// </summary>
        public override void Pack()
        {
            base.Pack();
            CUtility.ushortToBytesList(this.shop, this.mData);
            CUtility.ushortToBytesList(0, this.mData);
        }

        /// <summary>
        /// The reply repeats the shop, then a ushort count of 19-byte items, so 10 items add 4 +
        /// 190 bytes.
        /// </summary>
        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            this.shop = CUtility.BytesToUshort(msg, this.unpackpos);
            this.unpackpos += 2;
            this.num = CUtility.BytesToUshort(msg, this.unpackpos);
            this.unpackpos += 2;
            this.info = new ItemClientCmd.stShopItem[(int)this.num];
            for (int i = 0; i < (int)this.num; i++)
            {
                this.info[i] = new ItemClientCmd.stShopItem();
                this.unpackpos = this.info[i].UnPack(msg, this.unpackpos);
            }
        }
    }

    /// <summary>
    /// This class and the other private trade messages below have private constructors, so only
    /// code inside their own bodies can create them.
    /// </summary>
    private class stSellHorseNpcTradeClientCmd : ItemClientCmd.stTradeClientCmd
    {
        private byte action;

        private stSellHorseNpcTradeClientCmd()
        {
            this.gsParam = 14;
        }
    }

    public class stStoreInfoNpcTradeClientCmd : ItemClientCmd.stTradeClientCmd
    {
        public ushort mainPack;

        public stStoreInfoNpcTradeClientCmd()
        {
            this.gsParam = 15;
        }

        /// <summary>
        /// Receive only: a ushort after the header.
        /// </summary>
        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            this.mainPack = CUtility.BytesToUshort(msg, this.unpackpos);
            this.unpackpos += 2;
        }
    }

    private class stSellTradeClientCmd : ItemClientCmd.stTradeClientCmd
    {
        private stSellTradeClientCmd()
        {
            this.gsParam = 16;
        }
    }

    private class stFinishSellClientCmd : ItemClientCmd.stTradeClientCmd
    {
        private stFinishSellClientCmd()
        {
            this.gsParam = 17;
        }
    }

    private class stAddObjectSellClientCmd : ItemClientCmd.stTradeClientCmd
    {
        private ItemClientCmd.t_Object m_object;

        private uint price;

        private byte x;

        private byte y;

        private stAddObjectSellClientCmd()
        {
            this.gsParam = 18;
        }
    }

    private class stRemoveObjectSellClientCmd : ItemClientCmd.stTradeClientCmd
    {
        private uint object_id;

        private stRemoveObjectSellClientCmd()
        {
            this.gsParam = 19;
        }
    }

    public class stRequestSellInfoClientCmd : ItemClientCmd.stTradeClientCmd
    {
        private uint temp_id;

        public stRequestSellInfoClientCmd()
        {
            this.gsParam = 20;
        }
    }

    public class stUpdateStorePassClientCmd : ItemClientCmd.stTradeClientCmd
    {
        private char[] oldpass;

        private char[] newpass;

        public stUpdateStorePassClientCmd()
        {
            this.gsParam = 22;
        }
    }

    public class stCanSellTradeClientCmd : ItemClientCmd.stTradeClientCmd
    {
        private byte status;

        public stCanSellTradeClientCmd()
        {
            this.gsParam = 23;
        }
    }

    private class stGoldGiveTradeClientCmd : ItemClientCmd.stTradeClientCmd
    {
        private byte type;

        private stGoldGiveTradeClientCmd()
        {
            this.gsParam = 24;
        }
    }

    /// <summary>
    /// 0 asks for the refresh cost and 1 performs the refresh; these are the values of
    /// stFreshShopTradeClientCmd.type.
    /// </summary>
    public enum eFreshShop
    {
        eFreshShop_req_money,
        eFreshShop_money
    }

    public class stFreshShopTradeClientCmd : ItemClientCmd.stTradeClientCmd
    {
        public byte type;

        public ushort shop;

        public uint money;

        public ushort refNum;

        public byte moneyType;

        public stFreshShopTradeClientCmd()
        {
            this.gsParam = 25;
        }

        /// <summary>
        /// Ten bytes both ways: type, ushort shop, uint money, ushort count, money type.
        /// </summary>
        public override void Pack()
        {
            base.Pack();
            this.mData.Add(this.type);
            CUtility.ushortToBytesList(this.shop, this.mData);
            CUtility.uintToBytesList(this.money, this.mData);
            CUtility.ushortToBytesList(this.refNum, this.mData);
            this.mData.Add(this.moneyType);
        }

        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            this.type = msg[this.unpackpos];
            this.unpackpos++;
            this.shop = CUtility.BytesToUshort(msg, this.unpackpos);
            this.unpackpos += 2;
            this.money = CUtility.BytesTouint(msg, this.unpackpos);
            this.unpackpos += 4;
            this.refNum = CUtility.BytesToUshort(msg, this.unpackpos);
            this.unpackpos += 2;
            this.moneyType = msg[this.unpackpos];
            this.unpackpos++;
        }
    }

    public class stGiveAwardTradeClientCmd : ItemClientCmd.stTradeClientCmd
    {
        public ushort id;

        public byte ret;

        public uint userid;

        public stGiveAwardTradeClientCmd()
        {
            this.gsParam = (byte)ItemClientCmd.GIVE_AWARD_CLIENT;
            this.ret = 0;
        }

        /// <summary>
        /// Seven bytes both ways: ushort id, result byte, uint user id. eGiveAward lists the result
        /// values.
        /// </summary>
        public override void Pack()
        {
            base.Pack();
            CUtility.ushortToBytesList(this.id, this.mData);
            this.mData.Add(this.ret);
            CUtility.uintToBytesList(this.userid, this.mData);
        }

        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            this.id = CUtility.BytesToUshort(msg, this.unpackpos);
            this.unpackpos += 2;
            this.ret = msg[this.unpackpos];
            this.unpackpos++;
            this.userid = CUtility.BytesTouint(msg, ref this.unpackpos);
        }
    }

    public class AwardListInfo
    {
        public ushort id;

        public uint userID;

        public AwardListInfo(ushort _id, uint _userID)
        {
            this.id = _id;
            this.userID = _userID;
        }
    }

    public class stAwardListTradeClientCmd : ItemClientCmd.stTradeClientCmd
    {
        public ushort num;

        public ItemClientCmd.AwardListInfo[] info;

        public stAwardListTradeClientCmd()
        {
            this.gsParam = (byte)ItemClientCmd.AWARD_LIST_CLIENT;
            this.num = 0;
        }

        /// <summary>
        /// A ushort count, then 6 bytes per award: ushort id and uint user id.
        /// </summary>
        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            this.num = CUtility.BytesToUshort(msg, this.unpackpos);
            this.unpackpos += 2;
            this.info = new ItemClientCmd.AwardListInfo[(int)this.num];
            for (int i = 0; i < (int)this.num; i++)
            {
                ushort id = CUtility.BytesToUshort(msg, ref this.unpackpos);
                uint userID = CUtility.BytesTouint(msg, ref this.unpackpos);
                this.info[i] = new ItemClientCmd.AwardListInfo(id, userID);
            }
        }
    }

    public class stBoxListTradeClientCmd : ItemClientCmd.stTradeClientCmd
    {
        public uint id;

        public ushort item;

        public byte boxType;

        public byte num;

        public stBoxListTradeClientCmd()
        {
            this.gsParam = 32;
        }

        /// <summary>
        /// Eight bytes both ways: uint id, ushort item, box type and count bytes.
        /// </summary>
        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            this.id = CUtility.BytesTouint(msg, this.unpackpos);
            this.unpackpos += 4;
            this.item = CUtility.BytesToUshort(msg, this.unpackpos);
            this.unpackpos += 2;
            this.boxType = msg[this.unpackpos];
            this.unpackpos++;
            this.num = msg[this.unpackpos];
            this.unpackpos++;
        }

        public override void Pack()
        {
            base.Pack();
            CUtility.uintToBytesList(this.id, this.mData);
            CUtility.ushortToBytesList(this.item, this.mData);
            this.mData.Add(this.boxType);
            this.mData.Add(this.num);
        }
    }

    public class stHisBoxAward
    {
        private ushort item;

        private uint num;

        private uint id;

        private string name;

        private uint time;
    }

    public class stRetBoxOpenTradeMobileClientCmd : ItemClientCmd.stTradeClientCmd
    {
        public ushort id;

        public ushort num;

        public ItemClientCmd.stItemInfo[] info;

        public stRetBoxOpenTradeMobileClientCmd()
        {
            this.gsParam = 40;
            this.id = (this.num = 0);
        }

        /// <summary>
        /// ushort id and count, then count 7-byte stItemInfo records.
        /// </summary>
        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            this.id = CUtility.BytesToUshort(msg, this.unpackpos);
            this.unpackpos += 2;
            this.num = CUtility.BytesToUshort(msg, this.unpackpos);
            this.unpackpos += 2;
            this.info = new ItemClientCmd.stItemInfo[(int)this.num];
            for (int i = 0; i < (int)this.num; i++)
            {
                this.info[i] = new ItemClientCmd.stItemInfo();
                this.unpackpos = this.info[i].UnPack(msg, this.unpackpos);
            }
        }
    }

    /// <summary>
    /// eAc_ok, eAc_err and eAc_already are aliases with the values 0, 2 and 3.
    /// </summary>
    public enum eActiveCode
    {
        eActiveCode_ok,
        eActiveCode_err_code,
        eActiveCode_already_code,
        eActiveCode_already,
        eActiveCode_err_gift,
        eActiveCode_err_save,
        eActiveCode_fail,
        eAc_ok = eActiveCode_ok,                    //兑换成功
        eAc_err = eActiveCode_already_code,         //此礼包码已被兑换
        eAc_already = eActiveCode_already,          //已兑换过此类礼包
    }

    public class stActiveCodeTradeClientCmd : ItemClientCmd.stTradeClientCmd
    {
        public string activeCode;

        public byte ret;

        public stActiveCodeTradeClientCmd()
        {
            this.gsParam = 35;
        }

        /// <summary>
        /// Thirty-three bytes both ways: the code in a 32-byte field then the result byte.
        /// </summary>
        public override void Pack()
        {
            base.Pack();
            CUtility.stringToBytesList(this.activeCode, this.mData, 32);
            this.mData.Add(this.ret);
        }

        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            this.activeCode = CUtility.BytesToString(msg, this.unpackpos, 32);
            this.unpackpos += 32;
            this.ret = msg[this.unpackpos];
            this.unpackpos++;
        }
    }

    public class stGetActiveAwardClientCmd : ItemClientCmd.stTradeClientCmd
    {
        public byte active;

        public ushort id;

        public stGetActiveAwardClientCmd()
        {
            this.gsParam = 36;
        }

        /// <summary>
        /// Three bytes both ways: active byte then ushort id.
        /// </summary>
        public override void Pack()
        {
            base.Pack();
            this.mData.Add(this.active);
            CUtility.ushortToBytesList(this.id, this.mData);
        }

        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            this.active = msg[this.unpackpos];
            this.unpackpos++;
            this.id = CUtility.BytesToUshort(msg, ref this.unpackpos);
        }
    }

    public enum eVisitNpcType
    {
        eVisitNpcType_err,
        eVisitNpcType_quest,
        eVisitNpcType_trade,
        eVisitNpcType_list
    }

    public class stMobileVisitNpcTradeClientCmd : ItemClientCmd.stTradeClientCmd
    {
        public uint questID;

        public byte eventType;

        public uint eventID;

        public uint embrID;

        public stMobileVisitNpcTradeClientCmd()
        {
            this.gsParam = 39;
            // Chained assignment: eventType, embrID and questID all start at 0.
            this.questID = (this.embrID = (this.eventType = 0));
            this.eventID = 0u;
        }

        /// <summary>
        /// questID and embrID are uints but are read as ushorts, so the layout is 2 + 1 + 4 + 2 = 9
        /// bytes.
        /// </summary>
        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            this.questID = CUtility.BytesToUshort(msg, this.unpackpos);
            this.unpackpos += 2;
            this.eventType = msg[this.unpackpos];
            this.unpackpos++;
            this.eventID = CUtility.BytesTouint(msg, this.unpackpos);
            this.unpackpos += 4;
            this.embrID = CUtility.BytesToUshort(msg, this.unpackpos);
            this.unpackpos += 2;
        }
    }

    public class stGetQuestAwardClientCmd : ItemClientCmd.stTradeClientCmd
    {
        public ushort id;

        public byte ret;

        public stGetQuestAwardClientCmd()
        {
            // ret starts at 1, which is eGetQAward_fail, so an unchanged message reads as a
            // failure.
            this.gsParam = 37;
            this.ret = 1;
        }

        public override void Pack()
        {
            base.Pack();
            CUtility.ushortToBytesList(this.id, this.mData);
            this.mData.Add(this.ret);
        }

        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            this.id = CUtility.BytesToUshort(msg, this.unpackpos);
            this.unpackpos += 2;
            this.ret = msg[this.unpackpos];
            this.unpackpos++;
        }
    }

    public enum eGetQAward
    {
        eGetQAward_ok,
        eGetQAward_fail
    }

    public class stQuestAwardInfo
    {
        public ushort id;

        public uint num;

        public byte state;

        /// <summary>
        /// A 7-byte record: ushort id, uint num, state byte.
        /// </summary>
        public int UnPack(byte[] msg, int pos)
        {
            this.id = CUtility.BytesToUshort(msg, pos);
            pos += 2;
            this.num = CUtility.BytesTouint(msg, pos);
            pos += 4;
            this.state = msg[pos];
            pos++;
            return pos;
        }
    }

    public enum eQAwardType
    {
        eQAwardType_heroNum = 1,
        eQAwardType_heroQuality,
        eQAwardType_equipCopy2,
        eQAwardType_equipCopy1,
        eQAwardType_heroCopy1,
        eQAwardType_heroCopy2,
        eQAwardType_level1,
        eQAwardType_level2
    }

    public class stQuestAwardListClientCmd : ItemClientCmd.stTradeClientCmd
    {
        public ushort num;

        public ItemClientCmd.stQuestAwardInfo[] info;

        public stQuestAwardListClientCmd()
        {
            this.gsParam = 38;
            this.num = 0;
        }

        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            this.num = CUtility.BytesToUshort(msg, this.unpackpos);
            this.unpackpos += 2;
            this.info = new ItemClientCmd.stQuestAwardInfo[(int)this.num];
            for (int i = 0; i < this.info.Length; i++)
            {
                this.info[i] = new ItemClientCmd.stQuestAwardInfo();
                this.unpackpos = this.info[i].UnPack(msg, this.unpackpos);
            }
        }
    }

    public enum eBuyObjectRet
    {
        eBuyObjectRet_none,
        eBuyObjectRet_ok,
        eBuyObjectRet_invalid,
        eBuyObjectRet_price_ok,
        eBuyObjectRet_price_fail
    }

    public class stRetBuyObjectUserCmd : ItemClientCmd.stTradeClientCmd
    {
        public byte ret;

        public stRetBuyObjectUserCmd()
        {
            this.gsParam = 42;
            this.ret = 0;
        }

        /// <summary>
        /// One result byte; eBuyObjectRet lists the values 0..4.
        /// </summary>
        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            this.ret = msg[this.unpackpos];
            this.unpackpos++;
        }
    }

    public class stBoxInfo
    {
        public ushort id;

        public ushort maxNum;

        public ushort personNum;

        /// <summary>
        /// A 6-byte record of three ushorts.
        /// </summary>
        public int UnPack(byte[] msg, int pos)
        {
            this.id = CUtility.BytesToUshort(msg, pos);
            pos += 2;
            this.maxNum = CUtility.BytesToUshort(msg, pos);
            pos += 2;
            this.personNum = CUtility.BytesToUshort(msg, pos);
            pos += 2;
            return pos;
        }
    }

    public class stBoxOpenNumClientCmd : ItemClientCmd.stTradeClientCmd
    {
        public ushort num;

        public ItemClientCmd.stBoxInfo[] info;

        public stBoxOpenNumClientCmd()
        {
            this.gsParam = 44;
            this.num = 0;
        }

        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            this.num = CUtility.BytesToUshort(msg, this.unpackpos);
            this.unpackpos += 2;
            this.info = new ItemClientCmd.stBoxInfo[(int)this.num];
            for (int i = 0; i < this.info.Length; i++)
            {
                this.info[i] = new ItemClientCmd.stBoxInfo();
                this.unpackpos = this.info[i].UnPack(msg, this.unpackpos);
            }
        }
    }

    public class stAchievementInfo
    {
        public ushort id;

        public byte level;

        public uint value;
    }

    public class stAchievementListClientCmd : ItemClientCmd.stTradeClientCmd
    {
        public ushort num;

        public ItemClientCmd.stAchievementInfo[] info;

        public stAchievementListClientCmd()
        {
            this.gsParam = 45;
            this.num = 0;
        }

        /// <summary>
        /// Each entry is 7 bytes: ushort id, level byte, uint value.
        /// </summary>
        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            this.num = CUtility.BytesToUshort(msg, ref this.unpackpos);
            ushort num = this.num;
            // A count of 65535 is treated as a single entry; num keeps 65535 while info gets
            // length 1.
            if (num == 65535)
            {
                num = 1;
            }
            this.info = new ItemClientCmd.stAchievementInfo[(int)num];
            for (int i = 0; i < (int)num; i++)
            {
                ItemClientCmd.stAchievementInfo stAchievementInfo = new ItemClientCmd.stAchievementInfo();
                stAchievementInfo.id = CUtility.BytesToUshort(msg, ref this.unpackpos);
                stAchievementInfo.level = msg[this.unpackpos];
                this.unpackpos++;
                stAchievementInfo.value = CUtility.BytesTouint(msg, ref this.unpackpos);
                this.info[i] = stAchievementInfo;
            }
        }
    }

    public class stAuctionItem
    {
        public uint id;

        public ushort num;

        public byte moneyType;

        public uint baseMoney;

        public byte weekDay;

        public byte monthDay;

        public uint user;

        public string userName;

        public uint userMoney;
    }

    /// <summary>
    /// Receives the auction shop as one ProtoBuf blob through stBufBaseTrade.
    /// </summary>
    public class stAuctionListClientCmd : ItemClientCmd.stBufBaseTrade<dreamland.AuctionShopSave>
    {
        public stAuctionListClientCmd() : base(ItemClientCmd.AUCTION_LIST_CMD)
        {
        }
    }

    public class stAuctionHighPrice : ItemClientCmd.stTradeClientCmd
    {
        public byte shop;

        public uint dwObj;

        public uint price;

        public byte moneyType;

        public stAuctionHighPrice()
        {
            this.gsParam = 47;
        }

        /// <summary>
        /// Pack only: shop byte, object id, price, money type, 10 bytes.
        /// </summary>
        public override void Pack()
        {
            base.Pack();
            this.mData.Add(this.shop);
            CUtility.uintToBytesList(this.dwObj, this.mData);
            CUtility.uintToBytesList(this.price, this.mData);
            this.mData.Add(this.moneyType);
        }
    }

    internal class stShoppingCartBuyNpcTradeUserCmd : ItemClientCmd.stTradeClientCmd
    {
        /// <summary>
        /// stShopItem declares no equality override, so dictionary keys compare by reference: the
        /// same item object added twice replaces its quantity, while two equal-looking objects stay
        /// separate entries.
        /// </summary>
        internal Dictionary<ItemClientCmd.stShopItem, ushort> dictShoppingCart;

        internal stShoppingCartBuyNpcTradeUserCmd()
        {
            this.gsParam = ItemClientCmd.SHOPPING_CART_BUY_NPCTRADE_CLIENT;
        }

        /// <summary>
        /// The entry count is cast to ushort, so more than 65535 entries would wrap. Each entry
        /// writes the item's ushort id widened to a 4-byte uint, then the quantity as a ushort.
        /// </summary>
        public override void Pack()
        {
            base.Pack();
            CUtility.ushortToBytesList((ushort)this.dictShoppingCart.Count, this.mData);
            foreach (KeyValuePair<ItemClientCmd.stShopItem, ushort> current in this.dictShoppingCart)
            {
                CUtility.uintToBytesList(current.Key.id, this.mData);
                CUtility.ushortToBytesList(current.Value, this.mData);
            }
        }
    }

    public class stUnionWareHouseAuctionHighPrice : ItemClientCmd.stTradeClientCmd
    {
        public byte op;

        public byte idx;

        public uint itemId;

        public uint itemCount;

        public uint basePrice;

        public uint myPrice;

        public stUnionWareHouseAuctionHighPrice()
        {
            this.gsParam = ItemClientCmd.UNION_WAREHOUSE_AUCTION_HIGH_PRICE;
        }

        /// <summary>
        /// Pack only: op and idx bytes then four uints, 18 bytes.
        /// </summary>
        public override void Pack()
        {
            base.Pack();
            this.mData.Add(this.op);
            this.mData.Add(this.idx);
            CUtility.uintToBytesList(this.itemId, this.mData);
            CUtility.uintToBytesList(this.itemCount, this.mData);
            CUtility.uintToBytesList(this.basePrice, this.mData);
            CUtility.uintToBytesList(this.myPrice, this.mData);
        }
    }

    /// <summary>
    /// The trade-side twin of stBufBasePropertyClientCmd: gsCmd 17 with a ushort-length ProtoBuf
    /// payload.
    /// </summary>
    public class stBufBaseTrade<TSave> : ItemClientCmd.stTradeClientCmd where TSave : IExtensible, new()
    {
        internal TSave save;

        internal stBufBaseTrade(byte param)
        {
            this.gsParam = param;
        }

        /// <summary>
        /// Reads the length, slices that many bytes and deserialises them into save, leaving
        /// unpackpos just past the blob.
        /// </summary>
        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            ushort length = CUtility.BytesToUshort(msg, ref this.unpackpos);
            byte[] buffer = CUtility.BytesToBytesRef(msg, ref this.unpackpos, length);
            this.save = Serializer.Deserialize<TSave>(new MemoryStream(buffer));
        }
    }

    internal class stUnionWareHouseItemList : ItemClientCmd.stBufBaseTrade<dreamland.UnionWarehouse>
    {
        internal stUnionWareHouseItemList() : base((byte)ItemClientCmd.UNION_WAREHOUSE_ITEM_LIST)
        {
        }
    }

    public enum EQUIPACTION
    {
        EQUIPACTION_INIT,
        EQUIPACTION_EQUIP,
        EQUIPACTION_HOME,
        EQUIPACTION_OBTAIN,
        EQUIPACTION_REFRESH
    }

    private enum EQUIPCELLTYPE
    {
        EQUIPCELLTYPE_LEFT,
        EQUIPCELLTYPE_RIGHT
    }

    /// <summary>
    /// Four matches the fixed four-entry hole and socket arrays read by stClientObject and
    /// t_Object.
    /// </summary>
    public enum HOLE
    {
        MAX_HOLE_NUM = 4
    }

    /// <summary>
    /// All four names are -1. As uint that is 4294967295 (INVALID_THISID) and as ushort 65535, the
    /// values a default stObjectLocation holds.
    /// </summary>
    public enum InvaildObject
    {
        INVALID_LOC = -1,
        INVALID_TAB = -1,
        INVALID_X = -1,
        INVALID_Y = -1
    }

    private enum MAKECELLTYPE
    {
        MAKECELLTYPE_EQUIP,
        MAKECELLTYPE_MATERIAL1,
        MAKECELLTYPE_MATERIAL2,
        MAKECELLTYPE_MATERIAL3,
        MAKECELLTYPE_MATERIAL4
    }

    public enum MaterialLogic
    {
        STORN = 1,
        SIVER,
        SILK,
        CRYSTAL,
        EBONY,
        YINGPI
    }

    /// <summary>
    /// Values 0..20, with HOME at 20. eObjectLocation reuses 1, 2 and 20.
    /// </summary>
    public enum OBJECTCELLTYPE
    {
        OBJECTCELLTYPE_NONE,
        OBJECTCELLTYPE_COMMON,
        OBJECTCELLTYPE_EQUIP,
        OBJECTCELLTYPE_MOUSE,
        OBJECTCELLTYPE_TRADE,
        OBJECTCELLTYPE_OTHERTRADE,
        OBJECTCELLTYPE_BANK,
        OBJECTCELLTYPE_SELL,
        OBJECTCELLTYPE_STORE,
        OBJECTCELLTYPE_EQUIPSHOW,
        OBJECTCELLTYPE_PACKAGE,
        OBJECTCELLTYPE_MAKE,
        OBJECTCELLTYPE_MYSHOP,
        OBJECTCELLTYPE_OTHERSSHOP,
        OBJECTCELLTYPE_MAIL,
        OBJECTCELLTYPE_COUNTRY_SAVEBOX,
        OBJECTCELLTYPE_PET,
        OBJECTCELLTYPE_PET_EQUIP_1,
        OBJECTCELLTYPE_PET_EQUIP_2,
        OBJECTCELLTYPE_PET_EQUIP_3,
        OBJECTCELLTYPE_HOME
    }

    private enum PROPERTY
    {
        PROPERTY_CON,
        PROPERTY_STR,
        PROPERTY_DEX,
        PROPERTY_INT,
        PROPERTY_MEN
    }

    /// <summary>
    /// Numbered from 1 with gaps: 16 is skipped before SOUL_BIND (17), the run ends at SMELT_SOUL
    /// (31), and ZHAN_LING_LEVEL restarts at 50 through PICK_UP_ITEM at 53.
    /// </summary>
    public enum ReuildType
    {
        MAKE = 1,
        STARUP,
        EQUIPUP,
        REMAKE,
        ENCHANCE,
        DE_ENCHANCE,
        DE_COMPOSE,
        COMPOSE,
        BIND,
        MAKE_HOLE,
        STAR_MOVE,
        PET_STAR,
        PET_MOVE,
        PET_FREE,
        EQUIP_FIX,
        SOUL_BIND = 17,
        HORSE_UP,
        FLY_UP,
        WATER_UP,
        LIVE_MAKE,
        EQUIP_UP,
        EQUIP_DOWN,
        UNBIND,
        BUYGOOD,
        LEARNSKILL,
        HORSE_RTN,
        ZHU_HUN,
        ZHUAN_HUN,
        YUSHOU_UP,
        SMELT_SOUL,
        ZHAN_LING_LEVEL = 50,
        ZHAN_LING_STAR,
        ACCOUNT_MOVE,
        PICK_UP_ITEM
    }

    public enum SkillCarry
    {
        eEquipSkillAction_init_1,
        eEquipSkillAction_init_2,
        eEquipSkillAction_set_1,
        eEquipSkillAction_set_2,
        eEquipSkillAction_cur_set1,
        eEquipSkillAction_cur_set2
    }

    private enum UPGRADECELLTYPE
    {
        UPGRADECELLTYPE_UPER,
        UPGRADECELLTYPE_JEWEL1,
        UPGRADECELLTYPE_JEWEL2
    }

    /// <summary>
    /// Single-bit flags that can be combined. eCaiJiType_max is 129, which equals finish (128) plus
    /// get (1).
    /// </summary>
    public enum eCaiJiType
    {
        eCaiJiType_none = 0,
        eCaiJiType_get = 1,
        eCaiJiType_set = 2,
        eCaiJiType_clean = 4,
        eCaiJiType_cut = 8,
        eCaiJiType_take = 16,
        eCaiJiType_cook = 32,
        eCaiJiType_abandon = 64,
        eCaiJiType_finish = 128,
        eCaiJiType_max = 129
    }

    /// <summary>
    /// Values 0..11, with eCookMater_max (11) one past the last entry.
    /// </summary>
    public enum eCookMater
    {
        eCookMater_none,
        eCookMater_potato,
        eCookMater_pepper,
        eCookMater_pork,
        eCookMater_eggplant,
        eCookMater_1,
        eCookMater_2,
        eCookMater_3,
        eCookMater_4,
        eCookMater_dark,
        eCookMater_burn,
        eCookMater_max
    }

    /// <summary>
    /// eCookMater_none here is scoped to this enum and does not conflict with the member of the
    /// same name in eCookMater.
    /// </summary>
    public enum eCookState
    {
        eCookMater_none,
        eCookState_raw,
        eCookState_clean,
        eCookState_cut,
        eCookState_cook,
        eCookState_max,
        eCookState_sub,
        eCookState_add,
        eCookState_init
    }

    /// <summary>
    /// eEquipType_zhanLingNum and eEquipType_pifeng are both 16, so the two names cannot be told
    /// apart by value. eEquipType_equipNum is 21.
    /// </summary>
    public enum eEquipType
    {
        eEquipType_none,
        eEquipType_wuqi,
        eEquipType_fabao,
        eEquipType_yifu,
        eEquipType_maozi,
        eEquipType_xie,
        eEquipType_shouzhuo,
        eEquipType_xianglian,
        eEquipType_jiezhi,
        eEquipType_fly,
        eEquipType_bishuizhu,
        eEquipType_thunder,
        eEquipType_land,
        eEquipType_wind,
        eEquipType_water,
        eEquipType_fire,
        eEquipType_zhanLingNum,
        eEquipType_pifeng = 16,
        eEquipType_huizhang,
        eEquipType_huizhang2,
        eEquipType_yushou,
        eEquipType_shengBing,
        eEquipType_equipNum
    }

    /// <summary>
    /// Sent as a uint by stSmeltSoulClientCmd, so inserting or reordering members changes the
    /// numbers both sides use.
    /// </summary>
    public enum eFightValue
    {
        eFVakspeed = 0,
        eFVmvspeed,
        eFVatrating,
        eFVakdodge,
        eFVhpr,
        eFVmpr,
        eFVspr,
        eFVpoisondef,
        eFVlulldef,
        eFVreeldef,
        eFVevildef,
        eFVbitedef,
        eFVchaosdef,
        eFVcolddef,
        eFVpetrifydef,
        eFVblinddef,
        eFVstabledef,
        eFVslowdef,
        eFVluredef,
        eFVpoison,
        eFVlull,
        eFVreel,
        eFV_YiZhi,
        eFVbite,
        eFVchaos,
        eFVcold,
        eFVpetrify,
        eFVblind,
        eFVstable,
        eFVslow,
        eFVlure,
        eFVhpleechodds,
        eFVhpleecheffect,
        eFVmpleechodds,
        eFVmpleecheffect,
        eFVhptomp,
        eFVincgold,
        eFVdoublexp,
        eFVmf,
        eFVdpddam,
        eFVdmddam,
        eFVbdam,
        eFVrdam,
        eFVaddhp,
        eFVaddmp,
        eFVpdam,
        eFVpdef,
        eFVmdam,
        eFVmdef,
        eFVmaxhprate,
        eFVmaxmprate,
        eFVpdamrate,
        eFVmdamrate,
        eFVpdefrate,
        eFVmdefrate,
        eFVtotalmaxhprate,
        eFVtotalmaxmprate,
        eFVtotalpdamrate,
        eFVtotalmdamrate,
        eFVtotalpdefrate,
        eFVtotalmdefrate,
        eFVbang,
        eFVbangdamage,
        eFVtwodefence,
        eFVfatalrate,
        eFVhitRecovery,
        eFVxiXue,
        eFValldef,
        eFVeqadd,
        eFVignorepdef,
        eFVignoremdef,
        eFVbangdef,
        eFVnpcdamage,
        eFVskill,
        eFVskills,
        eFVstr,
        eFVinte,
        eFVdex,
        eFVrealdam,
        eFVrealdef,
        eFVactiveskill,
        eFVmpaddup,
        eFVhpaddup,
        eFVupddam,
        eFVumddm,
        eFVflysp,
        eFVswimsp,
        eFVnpcdef,
        eFVwenrun,
        eFVqipo,
        eFVdpdefvalue,
        eFVdmdefvalue,
        eFVStealHp,
        eFVmax
    }

    public enum eGiveAward
    {
        eGiveAward_get,
        eGiveAward_resign,
        eGiveAward_ok,
        eGiveAward_fail,
        eGiveAward_okresign,
        eGiveAward_add,
        eGiveAward_addOnline
    }

    /// <summary>
    /// Bit values; white is 0, so it cannot be tested with a bitwise AND.
    /// </summary>
    public enum eItemKind
    {
        eItemKind_white = 0,
        eItemKind_green = 1,
        eItemKind_blue = 2,
        eItemKind_purple = 4,
        eItemKind_holy = 8
    }

    public enum eItemProfession
    {
        eItemPro_common = 0,
        eItemPro_bodysurgery = 2,
        eItemPro_ninjutsu = 4,
        eItemPro_illusion = 8,
        eItemPro_whiteeye = 16,
        eItemPro_copyeye = 32,
        eItemPro_bonepulse = 64
    }

    /// <summary>
    /// Bit flags with their combinations spelled out: usedest 3 is use (1) | dest (2), usefloor 5
    /// is 1 | 4, destfloor 6 is 2 | 4, and usedestfloor 7 is all three.
    /// </summary>
    public enum eItemUseType
    {
        eItemUseType_cannt = 0,
        eItemUseType_use = 1,
        eItemUseType_dest = 2,
        eItemUseType_usedest = 3,
        eItemUseType_floor = 4,
        eItemUseType_usefloor = 5,
        eItemUseType_destfloor = 6,
        eItemUseType_usedestfloor = 7,
        eItemUseType_equip = 8,
        eItemUseType_read = 16,
        eItemUseType_lot = 32
    }

    public enum eMainPack
    {
        eMainPack_normal,
        eMainPack_extra_1,
        eMainPack_extra_2
    }

    /// <summary>
    /// Values 0..9, with 0 meaning ok.
    /// </summary>
    public enum eRebuildRet
    {
        eRebuildRet_ok,
        eRebuildRet_no_space,
        eRebuildRet_no_money,
        eRebuildRet_err,
        eRebuildRet_no_hole,
        eRebuildRet_hole_type,
        eRebuildRet_no_item,
        eRebuildRet_no_item_num,
        eRebuildRet_rate,
        eRebuildRet_no_lingshi
    }

    private enum eServerVar
    {
        eServerVar_anjin_num = 1,
        eServerVar_vip_num,
        eServerVar_star_num,
        eServerVar_pay_num,
        eServerVar_siqi_num,
        eServerVar_shendian_num,
        eServerVar_ttao_num
    }

    private enum eShenQiType
    {
        eShenQiType_one,
        eShenQiType_all
    }

    public enum eUseItemType
    {
        eUseItemType_pack,
        eUseItemType_pet
    }

    public enum eZhanLingType
    {
        eZhanLing_levelUp = 1,
        eZhanLing_starUp
    }

    /// <summary>
    /// Grouped numeric ranges: 150..162, 168..178, 180..181 and 200 upward. Wuqi (201) through
    /// Bishuizhu (210) equal the eEquipType values 1..10 plus 200, and that offset no longer holds
    /// from Stone (211) on. ParrotMantra sits alone at 235.
    /// </summary>
    public enum enumItemType
    {
        ItemType_None,
        ItemType_Money = 24,
        eItemType_expBook = 150,
        eItemType_quest,
        eItemType_leechdom,
        eItemType_skillBook,
        eItemType_petSkillBook,
        eItemType_petTalentPowder,
        eItemType_petExpBook,
        eItemType_Treasure,
        eItemType_chum,
        eItemType_fish,
        eItemType_home,
        eItemType_wish,
        eItemType_rename,
        eItemType_box = 168,
        eItemType_horseExpand,
        eItemType_petExpand,
        eItemType_bagExpand,
        eItemType_equipBind,
        eItemType_equipUpgrade,
        eItemType_equipLevelChange,
        eItemType_equipHole,
        eItemType_equipMaterial,
        eItemType_equipProduct,
        eItemType_share,
        eItemType_petEgg = 180,
        eItemType_horseEgg,
        eItemType_EquipBegin = 200,
        eItemType_Wuqi,
        eItemType_Fabao,
        eItemType_Yifu,
        eItemType_Maozi,
        eItemType_Xie,
        eItemType_Shouzhuo,
        eItemType_Xianglian,
        eItemType_Jiezhi,
        eItemType_Fly,
        eItemType_Bishuizhu,
        eItemType_Stone,
        eItemType_Zhanling_lei,
        eItemType_Zhanling_tu,
        eItemType_Zhanling_feng,
        eItemType_Zhanling_shui,
        eItemType_Zhanling_huo,
        eItemType_ZhanlingExpBook,
        eItemType_ZhanlingUpgrade,
        eItemType_Flower,
        eItemType_Voice,
        eItemType_Hongbao,
        eItemType_Pifeng,
        eItemType_Huizhang,
        eItemType_Huizhang2,
        eItemType_Yushou,
        eItemType_shengBing,
        eItemType_ParrotMantra = 235
    }

    /// <summary>
    /// Starts at 8 and counts up to 64; the explicit 65 on USER_SETTING_FRIEND continues the run
    /// without a gap, and the last entry is 69.
    /// </summary>
    public enum enumUserSetting
    {
        USER_SETTING_TEAM = 8,
        USER_SETTING_TRADE,
        USER_SETTING_AUTOFINDPATH,
        USER_SETTING_FAMILY,
        USER_SETTING_UNION,
        USER_SETTING_SHOW_HEADPORTRAIT,
        USER_SETTING_SHOW_MIMIMAP,
        USER_SETTING_AUTO_KILL_SUMMON,
        USER_SETTING_SHOW_PLAYERNAME,
        USER_SETTING_SHOW_HELPTIP,
        USER_SETTING_SHOW_ALLMINIMAP,
        USER_SETTING_SHOW_ITEM,
        USER_SETTING_SHOW_COUNTRYNAME,
        USER_SETTING_SHOW_UNIONNAME,
        USER_SETTING_SHOW_SEPTNAME,
        USER_SETTING_SHOW_OFFICENAME,
        USER_SETTING_SHOW_GRACENAME,
        USER_SETTING_CHAT_NINE,
        USER_SETTING_CHAT_COUNTRY,
        USER_SETTING_CHAT_AREA,
        USER_SETTING_CHAT_WHISPER,
        USER_SETTING_CHAT_UNION,
        USER_SETTING_CHAT_TEAM,
        USER_SETTING_CHAT_FAMILY,
        USER_SETTING_CHAT_PRIVATE,
        USER_SETTING_CHAT_FRIEND,
        USER_SETTING_CHAT_SCHOOL,
        USER_SETTING_CHAT_WORLD,
        USER_SETTING_HELP_MOVE,
        USER_SETTING_HELP_NPC,
        USER_SETTING_HELP_NPCDIALOG,
        USER_SETTING_HELP_ATTACK,
        USER_SETTING_HELP_PK,
        USER_SETTING_HELP_CLEARREDNAME,
        USER_SETTING_HELP_TASK,
        USER_SETTING_HELP_RIGHTBTN,
        USER_SETTING_HELP_TRADE,
        USER_SETTING_HELP_TEAM,
        USER_SETTING_HELP_MEMBERHEAD,
        USER_SETTING_HELP_ACCELKEY,
        USER_SETTING_HELP_PACK,
        USER_SETTING_HELP_EQUIP,
        USER_SETTING_HELP_EXPACK,
        USER_SETTING_HELP_SKILL,
        USER_SETTING_HELP_ADDPROPPOINT,
        USER_SETTING_HELP_STUDY,
        USER_SETTING_HELP_AUTO_FIND_PATH,
        USER_SETTING_HELP_ITEM_LINK,
        USER_SETTING_HELP_PRIVATE_CHAT,
        USER_SETTING_HELP_MATERIAL_COMPOSE,
        USER_SETTING_HELP_SOULSTONEL_COMPOSE,
        USER_SETTING_HELP_SOULSTONE_MAKE,
        USER_SETTING_HELP_ITEM_UPGRID,
        USER_SETTING_HELP_ATTACK_MODE_CHANGE,
        USER_SETTING_HELP_CHAT,
        USER_SETTING_HELP_SELECT,
        USER_SETTING_HELP_ALT_SELECT_NPC,
        USER_SETTING_FRIEND = 65,
        USER_SETTING_SCHOOL,
        USER_SETTING_MINIGAME,
        USER_SETTING_EFFECT,
        USER_SETTING_SHOW_SHUXTIP
    }

    /// <summary>
    /// 状态（BuffBase 表ID）
    /// </summary>
    public enum eBuffState
    {
        EBUFFSTATE_ADDHPSPEED = 10,         //加生命恢复
        EBUFFSTATE_ADDDEF = 13,             //加防御（10~13 为加属性类状态）
        EBUFFSTATE_FUMO = 20,               //伏魔符咒
        EBUFFSTATE_XUANYI = 21,             //玄衣符咒
        EBUFFSTATE_BLOODGRID_FANXI = 22,    //血池（22~26）
        EBUFFSTATE_BLOODGRID_WUHUI = 26,
        EBUFFSTATE_FUTIAN = 30,             //福田（安全时间）
        EBUFFSTATE_TONGTIANCHA = 31,        //通天茶
        EBUFFSTATE_EXPOVER = 32,            //经验溢出
    }

    /// <summary>
    /// stAddObjectMPropertyClientCmd.byActionType
    /// </summary>
    public enum eAddObjectMPropertyAction
    {
        ADDOBJECTM_PROPERTY_ADD = 0,        //添加物品
        ADDOBJECTM_PROPERTY_DRESS = 1,      //穿戴装备
        ADDOBJECTM_PROPERTY_UPDATE = 2,     //属性更新
        ADDOBJECTM_PROPERTY_PACK = 3,       //放入家园储物柜
        ADDOBJECTM_PROPERTY_SPIRIT = 4,     //法宝
    }

    /// <summary>
    /// 物品位置 stObjectLocation.dwLocation（与 OBJECTCELLTYPE 相同）
    /// </summary>
    public enum eObjectLocation
    {
        /// <summary>
        /// These resolve to 1, 2 and 20.
        /// </summary>
        OBJECTLOCATION_MAIN = OBJECTCELLTYPE.OBJECTCELLTYPE_COMMON,     //背包
        OBJECTLOCATION_EQUIP = OBJECTCELLTYPE.OBJECTCELLTYPE_EQUIP,     //装备栏
        OBJECTLOCATION_HOMEPACK = OBJECTCELLTYPE.OBJECTCELLTYPE_HOME,   //家园储物柜
    }

    /// <summary>
    /// 特殊活动ID（GlobalData.spActivityDict 的键）
    /// </summary>
    public enum eActivetyId
    {
        act_discount = 5,                   //商城打折
        act_love_full_cut = 6,              //满减
    }

    /// <summary>
    /// 道具使用方式 ObjectBase.dwUseType 的位
    /// </summary>
    public enum eObjectUse
    {
        defItemUse_in_package = 1,          //可在背包中使用
        defItemUse_Batch = 2,               //可批量使用
        defItemUse_All = 4,                 //任何状态（包括死亡）都可使用
    }

    /// <summary>
    /// 普通状态ID
    /// </summary>
    public enum eStateN
    {
        eStateN_Collect = 1,                //采集中
    }

    /// <summary>
    /// 特殊状态ID（RoleController.GetStateB）
    /// </summary>
    public enum eStateB
    {
        eStateB_CollectThread = 1,          //采集引导
    }

    /// <summary>
    /// 物品绑定属性 bind（与 eBindType 相同）
    /// </summary>
    public enum enumBindAttr
    {
        /// <summary>
        /// These resolve to 0 and 2.
        /// </summary>
        UNBIND = eBindType.eBindType_no,            //未绑定
        BINDPICK = eBindType.eBindType_goodNo,      //拾取绑定
    }

    /// <summary>
    /// stUseObjectPropertyClientCmd.ret
    /// </summary>
    public enum eUseObjectRet
    {
        USEOBJECT_RET_SUCCESS = 0,          //使用成功
    }
}
