/*
 * Client-side codec for the game server's map, character-data and ranking messages. Byte constants
 * pick each message's sub-command. Record classes read and write fixed binary layouts, and command
 * classes add a gsCmd group and a gsParam on top of those records. Each command's UnPack first
 * calls its base to consume the header, then reads its body in wire order from the shared
 * unpackpos cursor; nested records take a start offset and return the offset after themselves.
 * Pack appends fields to mData in the same order. Some UnPack methods also write straight into
 * GlobalData, NPC dictionaries or UI layers, and static helpers treat a byte array as a bit set of
 * up to 256 states.
 */
using System;
using System.Collections.Generic;
using dreamland;
using ProtoBuf;
using System.IO;
using UnityEngine;

/// <summary>
/// Has no instance members; every constant, helper, record, enum and command lives here as a static
/// or nested member, so callers write MapDataClientCmd.X.
/// </summary>
public class MapDataClientCmd
{
	/// <summary>
	/// Sub-command numbers go into gsParam. Each gsCmd group (data-user, map-screen, ranking)
	/// numbers its messages separately, so a value can repeat across groups: 11 is both
	/// SET_SEND_POWER_CHANGE_CLIENT, used by a stDataUserCmd subclass, and
	/// REMOVEUSER_MAPSCREEN_CLIENT, used by a stMapScreenClientCmd subclass.
	/// </summary>
	public const byte POWER_CHANGE_CLIENT = 2;
	public const byte SETHPANDMP_DATA_CLIENT = 3;
	public const byte GET_USER_MONEY_INFO_CLIENT = 4;
	public const byte SET_TILI_DATA_CLIENT = 5;
	public const byte SET_LEECHDOM_EFFECT_CLIENT = 6;
	public const byte ROLE_RENAME_CLIENT = 7;
	public const byte MAIN_USER_MOBILE_DATA_CLIENT = 8;
	public const byte POWER_CHANGE_MOBILE_CLIENT = 9;
	public const byte SET_PK_DATA_CLIENT = 10;
	public const byte SET_SEND_POWER_CHANGE_CLIENT = 11;
	public const byte BATCH_SET_TILI_DATA_CLIENT = 16;
	public const byte LEAVE_MAP_DATA_CLIENT = 27;
	public const byte MAPSCREENSIZE_DATA_CLIENT = 28;
	public const byte LOADMAPOK_DATA_CLIENT = 29;
	public const byte QUEST_NPCLIST_DATA_CLIENT = 32;
	public const byte DEL_QUEST_NPCLIST_DATA_CLIENT = 33;
	public const byte USER_PLATFORM_DATA_CLIENT = 53;
	public const byte STAMP_DATA_CLIENT = 51;
	public const byte STAMP_CHECK_CLIENT = 52;
	public const byte ENDOFINITDATA_DATA_CLIENT = 255;
	/// <summary>
	/// Map-screen numbering starts here. 11, 51 and 53 are already taken above by data-user
	/// messages, and this does not clash because the receiving command's gsCmd differs.
	/// </summary>
	public const byte REMOVEUSER_MAPSCREEN_CLIENT = 11;
	public const byte REQUESTUSERDATA_MAPSCREEN_CLIENT = 12;
	public const byte RIDE_MAPSCREEN_CLIENT = 13;
	public const byte REFRESHSTATE_MAPSCREEN_CLIENT = 14;
	public const byte SIMPLE_USER_DATA_CLIENT = 15;
	public const byte ADDMAPOBJECT_MAPSCREEN_CLIENT = 20;
	public const byte REMOVEMAPOBJECT_MAPSCREEN_CLIENT = 21;
	public const byte REMOVEMAPNPC_MAPSCREEN_CLIENT = 51;
	public const byte NPCHP_MAPSCREEN_CLIENT = 53;
	public const byte ALL_MAPSCREEN_CLIENT = 54;
	public const byte MAPDATA_MAPSCREEN_MOBILE_CLIENT = 57;
	public const byte BATCHREMOVENPC_MAPSCREEN_CLIENT = 61;
	public const byte BATCHREMOVEUSER_MAPSCREEN_CLIENT = 62;
	public const byte SETSTATE_MAPSCREEN_CLIENT = 63;
	public const byte CLEARSTATE_MAPSCREEN_CLIENT = 64;
	public const byte ADDMAPNPCPET_MAPSCREEN_CLIENT = 65;
	public const byte ADDMAPPET_MAPSCREEN_CLIENT = 66;
	public const byte GOODNESS_MAPSCREEN_CLIENT = 67;
	public const byte ADDUSER_AND_POS_MAPSCREEN_STATE_MOBILE_CLIENT = 68;
	public const byte CHANGE_MAP_USER_POS_MAPSCREEN_CLIENT = 69;
	public const int SELECTED_HPMP_PROPERTY_MOBILE_CLIENT = 59;
	public const byte ADDMAPNPC_AND_POS_MAPSCREEN_STATE_CLIENT = 71;
	public const byte USER_GOTO_POS_CLIENT = 77;
	/// <summary>
	/// The REQ_ constants below belong to the ranking group (stPaiHangClientCmd subclasses), which
	/// again starts at 1. TONG_BAO_BUY_LING_SHI_BAN and INTO_MAPOK_DATA_CLIENT are interleaved here
	/// but are used by data-user commands.
	/// </summary>
	public const byte REQ_PAIHANG_CLIENT = 1;
	public const byte REQ_TITLE_CLIENT = 2;
	public const byte REQ_DAMAGE_PAIHANG_CLIENT = 3;
	public const byte REQ_BOSS_MAP_CLIENT = 4;
	public const byte REQ_SET_TITLE = 12;
	public const byte TONG_BAO_BUY_LING_SHI_BAN = 6;
	public const byte INTO_MAPOK_DATA_CLIENT = 34;
	public const byte UPDATE_NPC_NAME = 85;
	public const byte DRAGON_LIST = 89;
	public const byte DRAGON_UP = 90;
	/// <summary>
	/// The hex values are 91 to 94, continuing the map-screen numbers after DRAGON_UP.
	/// </summary>
	internal const byte TAO_SHA_DAO_INFO = 0x5b;
	internal const byte LING_DI_ZHENG_DUO_ZHAN_INFO = 0x5c;
	internal const byte QIAN_XIAN_INFO = 0x5d;
	internal const byte SELECTED_TARGET_CHANGE_CLIENT = 0x5e;
	public const byte REQ_SNOW_MAN_CLEANT = 13;
	public const byte REQ_GAMEBLE_LIST_CLIENT = 14;
	public const byte REQ_BET_MONEY_CLIENT = 15;
	public const byte REQ_SECRET_LIST_CLIENT = 16;
	public const byte GUO_ZHAN_INFO_CLIENT = 74;
	public const byte RET_PROGRESS_BAR_CLIENT = 76;
	public const byte USER_PK_REQ_CLIENT = 79;
	public const byte USER_FIGHT_STATE_CLIENT = 80;
	public const byte NPC_FIGHT_STATE_CLIENT = 81;
	public const byte XIAN_LV_GOTO_CLIENT = 83;
	public const byte MAP_WAY_LIST = 84;
	public const byte PLAY_QUEST_PROTECT = 86;
	public const byte ZHAN_SHEN_HP = 87;
	public const byte ELEMENT_LIST = 88;
	/// <summary>
	/// From TIAN_QI_CLIENT through MOBA_DAM_USER_CLIENT these are data-user sub-commands, since
	/// their classes derive from stDataUserCmd. Values such as 59, 74, 76 and 77 also appear in the
	/// map-screen set without conflict.
	/// </summary>
	public const byte TIAN_QI_CLIENT = 58;
	public const byte CHANGE_PROFESSION = 59;
	public const byte MOBA_USER_DATA = 60;
	public const byte MOBA_SKILL_UP = 61;
	public const byte MOBA_ABANDON_BATTLE = 62;
	public const byte MOBA_CURE_CMD = 63;
	public const byte MOBA_FACTION_CMD = 64;
	public const byte MOBA_ENEMY_USER_DATA = 65;
	public const byte MOBA_HERO_LIST_DATA = 66;
	public const byte MOBA_HERO_UNLOCK_DATA = 67;
	/// <summary>
	/// Has no access modifier, so it is private to MapDataClientCmd. Nested classes can still read
	/// it, as stMengHuaiJianAddArrowTowerClientCmd does.
	/// </summary>
	const byte MENG_HUAI_JIAN_ADD_ARROWN_TOWER = 68;
	internal const byte MENG_HUAI_JIAN_ARROW_TOWER_INFO = 69;
	internal const byte MENG_HUAI_JIAN_ARROW_TOWER_LEVEL_UP = 70;
	internal const byte MENG_HUAI_JIAN_ARROW_TOWER_LEARN_SKILL = 71;
	internal const byte MAZE_WALL = 72;
	internal const byte MOBA_HERO_SELECTED_LIST = 73;
	internal const byte BUILD_BRIDGE = 74;
	internal const byte OTHERS = 75;
    internal const byte MOBA_MENTAL_SKILL = 76;
    public const byte MOBA_DAM_USER_CLIENT = 77;

	/// <summary>
	/// Tests one bit of a bit set packed eight states per byte, lowest bit first. State 10 lives in
	/// byte 10/8 = 1 under mask 1&lt;&lt;2 = 0x04. Indexes of 256 or more return false, which keeps
	/// reads within a 32-byte set; smaller indexes rely on the caller's array being long enough.
	/// </summary>
	public static bool isset_state(byte[] state, int teststate)
	{
		if(teststate >= 256)
		{
			return false;
		}
		else
		{
			// 255 & keeps the mask to one byte, and since teststate % 8 is 0..7 the shifted bit is
			// already below 256.
			return (state[teststate / 8] & (255 & (1 << (teststate % 8)))) != 0;
		}
	}
	/// <summary>
	/// Sets the bit that isset_state tests, ORing it in so the other seven states sharing that byte
	/// are untouched. An index of 256 or more is ignored without any signal.
	/// </summary>
	public static void set_state(byte[] state, int teststate)
	{
		if(teststate >= 256)
		{
		}
		else
		{
			state[teststate / 8]  |= (byte)(255 & (1 << (teststate % 8)));
		}
	}
	/// <summary>
	/// Clears one bit by ANDing its byte with the inverted mask. For state 10, byte 1 is ANDed with
	/// 0xFB, which keeps its other seven bits. Out-of-range indexes are ignored, as in set_state.
	/// </summary>
	public static void clear_state(byte[] state, int teststate)
	{
		if(teststate >= 256)
		{
		}
		else
		{
			state[teststate / 8]  &= (byte)(255 & ~(1 << (teststate % 8)));
		}
	}

	/// <summary>
	/// Header of a map-data batch. stMapDataMapScreenMobileClientCmd reads size as the number of
	/// records that follow and type as the enumMapDataType that selects their layout.
	/// </summary>
	public class MapData_ItemHeader
	{
		public ushort size;
		public byte type;

		public MapData_ItemHeader()
		{
		}
	};

	/// <summary>
	/// Object lying on the map, read from a fixed 22-byte layout: two 4-byte IDs, two 2-byte
	/// coordinates, two more uints, then two single bytes.
	/// </summary>
	public class stMapObjectData
	{
		public uint dwMapObjectTempID;
		public uint dwObjectID;
		public ushort x;
		public ushort y;
		public uint wdNumber;
		public uint dwOwner;
		public byte pickRange;
		public byte pickType;

		/// <summary>
		/// Reads fields in declaration order from pos and returns pos + 22, which callers feed to
		/// the next record's UnPack.
		/// </summary>
		public virtual int UnPack(byte[] msg, int pos)
		{
			int nextpos = pos;
			dwMapObjectTempID = CUtility.BytesTouint(msg, nextpos);
			nextpos += 4;
			dwObjectID = CUtility.BytesTouint(msg, nextpos);
			nextpos += 4;
			x = CUtility.BytesToUshort(msg, nextpos);
			nextpos += 2;
			y = CUtility.BytesToUshort(msg, nextpos);
			nextpos += 2;
			wdNumber = CUtility.BytesTouint(msg, nextpos);
			nextpos += 4;
			dwOwner = CUtility.BytesTouint(msg, nextpos);
			nextpos += 4;
			pickRange = msg[nextpos];
			nextpos += 1;
			pickType = msg[nextpos];
			nextpos += 1;
			return nextpos;
		}
	};

	private enum MapSetting
	{
		MAP_SETTING_RIDE = 1,
		MAP_SETTING_WEATHER = 2,
	};

	public enum ObjectAction
	{
		OBJECTACTION_DROP = 0,
		OBJECTACTION_UPDATE = 1,
	};

	/// <summary>
	/// 服务器回复 stPKModeClientCmd 的PK模式（与 UserMagicClientCmd.PKMODE 的值相同）
	/// </summary>
	public enum enumPKMode
	{
		/// <summary>
		/// The numbering has gaps (2 and 4 to 7 have no name), so casting a received byte can yield
		/// an unnamed value that no switch case matches.
		/// </summary>
		PK_MODE_PEACE = 0,		// 和平模式
		PK_MODE_EVELRY = 1,		// 自由模式
		PK_MODE_GUILD = 3,		// 帮派模式
		PK_MODE_CAMP = 8,		// 善恶模式
	};

	public enum TeamFlag
	{
		TEAM_STATE_NONE = 0,
		TEAM_STATE_MEMBER = 1,
		TEAM_STATE_LEADER = 2,
	};

	public enum ePickType
	{
		ePickType_all = 1,		// 有拾取信息，否则都可拾取
		ePickType_user = 2,		// 只有该玩家可拾取
		ePickType_team = 3,		// 该玩家所在队伍的成员可拾取
		ePickType_union = 4,	// 该玩家所在王国的成员可拾取
		ePickType_country = 5,	// 该玩家所在的国家可拾取
		ePickType_camp = 6,		// 该玩家所在的阵营的成员可拾取
		ePickType_time = 7		// 任务保护时间内拾取保护
	};
	/// <summary>
	/// Base NPC record of 26 bytes. stMapNpcData and stMapNpcDataPos append their fields after it,
	/// so any change here shifts everything those classes read and write.
	/// </summary>
	public class stNpcData
	{
		public uint dwMapNpcDataPosition;//npc的位置ID
		public uint dwNpcDataID;
		public byte byDirect;
		public byte level;				// 地图上看不到的，就是用来记录真实等级，strLevel显示为???的而已
		public byte campID;				// 仅仅用于战场头顶显示的颜色，查看是否应该染色
		public uint defType;			// 地图不使用，触发类型
		public uint hp;
		public uint maxhp;
		public ushort quest;	// 任务相关的东西最低位表示等级,若是0,就不显示该npc的名字和血条,目前只有隐藏的boss使用
		public byte battleState;	// 战斗状态,用来支持同时触发战斗
		
		public stNpcData()
		{
			dwMapNpcDataPosition = 0;
			dwNpcDataID = 0;
			byDirect = 0;
		}
		/// <summary>
		/// Appends fields in exactly the order and widths UnPack reads them, so packing a record
		/// and unpacking the bytes reproduces the same values.
		/// </summary>
		public virtual void Pack(List<byte> data)
		{
			CUtility.uintToBytesList(dwMapNpcDataPosition, data);
			CUtility.uintToBytesList(dwNpcDataID, data);
			data.Add(byDirect);
			data.Add(level);
			data.Add(campID);
			CUtility.uintToBytesList(defType, data);
			CUtility.uintToBytesList(hp, data);
			CUtility.uintToBytesList(maxhp, data);
			CUtility.ushortToBytesList(quest, data);
			data.Add(battleState);
		}
		/// <summary>
		/// Returns pos + 26. Overrides call this first and continue from the returned offset, which
		/// is why base fields always precede derived ones on the wire.
		/// </summary>
		public virtual int UnPack(byte[] msg, int pos)
		{
			int nextpos = pos;
			dwMapNpcDataPosition = CUtility.BytesTouint(msg, (int)nextpos);
			nextpos += 4;
			dwNpcDataID = CUtility.BytesTouint(msg, (int)nextpos);
			nextpos += 4;
			byDirect = msg[nextpos];
			nextpos += 1;
			level = msg[nextpos];
			nextpos += 1;
			campID = msg[nextpos];
			nextpos += 1;
			defType = CUtility.BytesTouint(msg, (int)nextpos);
			nextpos += 4;
			hp = CUtility.BytesTouint(msg, (int)nextpos);
			nextpos += 4;
			maxhp = CUtility.BytesTouint(msg, (int)nextpos);
			nextpos += 4;
			quest = CUtility.BytesToUshort(msg, (int)nextpos);
			nextpos += 2;
			battleState = msg[nextpos];
			nextpos += 1;
			return nextpos;
		}
	};

	/// <summary>
	/// Adds the NPC's state bit set, a byte array of the kind the state helpers above read, after
	/// the base fields.
	/// </summary>
	public class stMapNpcData : stNpcData
	{
		/// <summary>
		/// Its length decides how many bytes UnPack consumes and Pack writes, so it must equal the
		/// wire length or every following field is misread.
		/// </summary>
		public byte[] byState = new byte[256 / CUtility.BITS_PER_BYTES];

		public stMapNpcData() { }
		public override void Pack(List<byte> data)
		{
			base.Pack(data);
			CUtility.BytesToBytesList(byState, data);
		}
		public override int UnPack(byte[] msg, int pos)
		{
			int nextpos = base.UnPack(msg, pos);
			// Takes the array that BytesToBytes returns for the next byState.Length bytes. The
			// count comes from the current array, so the field must never be left null or resized
			// before unpacking.
			byState = CUtility.BytesToBytes(msg, (int)nextpos, byState.Length);
			nextpos += byState.Length;
			return nextpos;
		}
	};

	public enum petType		// 这个跟上面pet_type一致，因为pet_type后来改成了短整型这里也就跟着需要改了
	{
		PET_TYPE_NOTPET		= 0,
		PET_TYPE_RIDE		= 1,
		PET_TYPE_PET		= 2,
		PET_TYPE_SUMMON		= 3,
		PET_TYPE_TOTEM		= 4,
		PET_TYPE_GUARDNPC	= 5,
		PET_TYPE_SEMI		= 6,
        PET_TYPE_CARTOON	= 7,
        PET_TYPE_PARTNER    = 8,    //伙伴
        PET_TYPE_SOUL       = 9,    //元神
        PET_TYPE_HUNTING    = 10,   //狩猎宠物
        /// <summary>
        /// Alias with the same value 4 as PET_TYPE_TOTEM, so a switch over petType can list only
        /// one of the two names.
        /// </summary>
        PET_TYPE_TUTENG_OBJECT = PET_TYPE_TOTEM,    //图腾物件
	};

	/// <summary>
	/// Pet record laid out as temp ID, 32-byte name, master type byte, master ID, 32-byte master
	/// name, pet type byte, and a trailing uint. Names are fixed slots, so the record is always 78
	/// bytes.
	/// </summary>
	public class stMapPetData
	{
		public uint tempID;			// 之前pet_data的写法是tempid放在最后，结果npc、user、pet三个放同一起的话前面三个都会乱，所以改到最前面
		public string name = "";
		public byte masterType;		// 记录飞机是谁的，如果是NPC，那么masterID存放的是NPC的临时ID。暂定PickupType, 0－ User ，1 － NPC
		public uint masterID;		// user ID/ npc temp ID
		public string masterName = "";		// master名字。
		public byte pet_type;		// petType
        internal UInt32 idNpcCopyFrom = 0;

		public int UnPack(byte[] msg, int pos)
		{
			int nextpos = pos;
			tempID = CUtility.BytesTouint(msg, (int)nextpos);
			nextpos += 4;
			name = CUtility.BytesToString(msg, (int)nextpos, 32);
			nextpos +=  32;
			masterType = msg[nextpos];
			nextpos += 1;
			masterID = CUtility.BytesTouint(msg, (int)nextpos);
			nextpos += 4;
			masterName = CUtility.BytesToString(msg, (int)nextpos, 32);
			nextpos +=32;
			pet_type = msg[nextpos];
			nextpos += 1;
            // The ref reader advances nextpos by itself, unlike the index-based reads above, which
            // need an explicit += after each call.
            idNpcCopyFrom = CUtility.BytesToUintRef(msg, ref nextpos);
			return nextpos;
		}
	};

	/// <summary>
	/// Appearance IDs that all default to 0xffffffff. The class can be copied and packed but has no
	/// UnPack, so values only enter through CopyData or direct assignment.
	/// </summary>
	public class stMapUserSculpt
	{
		public uint dwHorseID = 0xffffffff;
		public uint dwHairID = 0xffffffff;
        public uint dwBodyID = 0xffffffff;
        public uint dwCardQuality = 0xffffffff;      // 卡牌品质
        public uint dwCardStar = 0xffffffff;    // 卡牌星级

		/// <summary>
		/// Copies each ID by value, so later changes to either object do not affect the other.
		/// </summary>
		public void CopyData(MapDataClientCmd.stMapUserSculpt data)
		{
			dwHorseID = data.dwHorseID;
			dwHairID = data.dwHairID;
            dwBodyID = data.dwBodyID;
            dwCardQuality = data.dwCardQuality;
            dwCardStar = data.dwCardStar;
		}
		/// <summary>
		/// Writes the five IDs in declaration order, 20 bytes in all.
		/// </summary>
		public void Pack(List<Byte> data)
		{
			CUtility.uintToBytesList(dwHorseID, data);
			CUtility.uintToBytesList(dwHairID, data);
            CUtility.uintToBytesList(dwBodyID, data);
            CUtility.uintToBytesList(dwCardQuality, data);
            CUtility.uintToBytesList(dwCardStar, data);
		}
	};

	/// <summary>
	/// Player record as seen on the map. On the wire the 32-byte username sits right after the two
	/// IDs, not where the field is declared, so Pack and UnPack (not the declaration) define the
	/// layout.
	/// </summary>
	public class stUserMobileData
	{
		public uint dwUserID;
		public uint dwUserTempID;
		public byte dwBodyID;
        public byte level;
        public byte campID;
        public uint hp;
        public uint maxhp;
		public byte pkMode;
		public byte vip;
		public uint power;
		public byte isInTeam;
		public uint dwUnionID;
		public ushort movespeed;
		public ushort goodness;
		public ushort flySpeed;
		public ushort swimSpeed;
		public byte areaType;	// MAPDATASETTING定义，记录用户当前的坐骑状态，天气状态等等所有有限状态机信息
		public uint wdTitleID; // 用于界面显示的头衔ID
        public ushort horseId;
        public byte zhuansheng;
        public String username = "";

        public stUserMobileData() { }
		/// <summary>
		/// Copies the listed fields one by one; username is a string, so sharing the reference is
		/// enough because strings cannot be changed in place.
		/// </summary>
		public void CopyData(MapDataClientCmd.stUserMobileData data)
		{
			dwUserID = data.dwUserID;
			dwUserTempID = data.dwUserTempID;
			username = data.username;
			dwBodyID = data.dwBodyID;
			level = data.level;
			campID = data.campID;
			hp = data.hp;
			maxhp = data.maxhp;
			pkMode = data.pkMode;
			vip = data.vip;
			power = data.power;
			isInTeam = data.isInTeam;
			dwUnionID = data.dwUnionID;
			movespeed = data.movespeed;
			goodness = data.goodness;
			flySpeed = data.flySpeed;
			swimSpeed = data.swimSpeed;
			areaType = data.areaType;
			wdTitleID = data.wdTitleID;
		}
		/// <summary>
		/// The name goes through a fresh 32-byte buffer, so exactly 32 bytes are appended whatever
		/// the name's length, keeping later fields at fixed offsets.
		/// </summary>
		public virtual void Pack(List<Byte> data)
		{
			CUtility.uintToBytesList(dwUserID, data);
			CUtility.uintToBytesList(dwUserTempID, data);
            byte[] bUsername = new Byte[32];
            CUtility.StringToTdrBytesDefault(bUsername, username);
			CUtility.BytesToBytesList(bUsername, data);
			data.Add(dwBodyID);
			data.Add(level);
			data.Add(campID);
			CUtility.uintToBytesList(hp, data);
			CUtility.uintToBytesList(maxhp, data);
			data.Add(pkMode);
			data.Add(vip);
			CUtility.uintToBytesList(power, data);
			data.Add(isInTeam);
			CUtility.uintToBytesList(dwUnionID, data);
			CUtility.ushortToBytesList(movespeed, data);
			CUtility.ushortToBytesList(goodness, data);
			CUtility.ushortToBytesList(flySpeed, data);
			CUtility.ushortToBytesList(swimSpeed, data);
			data.Add(areaType);
			CUtility.uintToBytesList(wdTitleID, data);
		}
		/// <summary>
		/// Reads the fixed part with explicit offsets up to areaType, then switches to ref readers
		/// that move nextpos themselves for wdTitleID and horseId. zhuansheng takes the last byte,
		/// and subclasses continue from the returned offset.
		/// </summary>
		public virtual int UnPack(byte[] msg, int pos)
		{
			int nextpos = pos;
			dwUserID = CUtility.BytesTouint(msg, (int)nextpos);
			nextpos += 4;
			dwUserTempID = CUtility.BytesTouint(msg, (int)nextpos);
			nextpos += 4;
			username = CUtility.BytesToString(msg, (int)nextpos, 32);
			nextpos += 32;
			dwBodyID = msg[nextpos];
			nextpos += 1;
			level = msg[nextpos];
			nextpos += 1;
			campID = msg[nextpos];
			nextpos += 1;
			hp = CUtility.BytesTouint(msg, (int)nextpos);
			nextpos += 4;
			maxhp = CUtility.BytesTouint(msg, (int)nextpos);
			nextpos += 4;
			pkMode = msg[nextpos];
			nextpos += 1;
			vip = msg[nextpos];
			nextpos += 1;
			power = CUtility.BytesTouint(msg, (int)nextpos);
			nextpos += 4;
			isInTeam = msg[nextpos];
			nextpos += 1;
			dwUnionID = CUtility.BytesTouint(msg, (int)nextpos);
			nextpos += 4;
			movespeed = CUtility.BytesToUshort(msg, (int)nextpos);
			nextpos += 2;
			goodness = CUtility.BytesToUshort(msg, (int)nextpos);
			nextpos += 2;
			flySpeed = CUtility.BytesToUshort(msg, (int)nextpos);
			nextpos += 2;
			swimSpeed = CUtility.BytesToUshort(msg, (int)nextpos);
			nextpos += 2;
			areaType = msg[nextpos];
			nextpos += 1;
            // From here each read advances the cursor itself, so adding a manual += after these
            // calls would skip bytes.
            wdTitleID = CUtility.BytesTouint(msg, ref nextpos);
            horseId = CUtility.BytesToUshort(msg, ref nextpos);
            zhuansheng = msg[nextpos];
            ++nextpos;

			return nextpos;
		}
	};


	/// <summary>
	/// Adds the player's state bit set after the base record, and the pos variant adds position
	/// after that.
	/// </summary>
	public class stMapUserMobileData : stUserMobileData
	{
		public byte[] state = new byte[256 / CUtility.BITS_PER_BYTES];

        public stMapUserMobileData() { }
		public void CopyData(MapDataClientCmd.stMapUserMobileData data)
		{
			base.CopyData(data);
			// Array.Copy fills this object's existing array with state.Length bytes instead of
			// sharing the source's array, so the source must be at least as long.
			Array.Copy(data.state, state, state.Length);
		}
		public override void Pack(List<Byte> data)
		{
			base.Pack(data);
			CUtility.BytesToBytesList(state, data);
		}
		public override int UnPack(byte[] msg, int pos)
		{
			int nextpos = base.UnPack(msg, pos);
			state = CUtility.BytesToBytes(msg, (int)nextpos, state.Length);
			nextpos += state.Length;
			return nextpos;
		}
	};

	/// <summary>
	/// Full stats of the player's own character, carried by stMainUserMobileDataClientCmd.
	/// </summary>
	public class stMainUserMobileData
	{
		public uint dwUserID;
		public uint dwUserTempID;
		public ushort level;
		public uint hp;
		public uint maxhp;
		public uint resumehp;
		public uint pdamage;
		public uint pdefence;
		public uint mdefence;
		public ulong exp;
		public ulong nextexp;
		public ushort bang;
		public ushort bangdef;
		public ushort atrating;
		public ushort akdodge;
		public ushort ignorepdef;
		public ushort ignoremdef;
		public ushort npcdamage;
		public ushort npcdefence;
		public ushort qipo;
		public byte pkmode;
		public uint power;
		public byte dwBodyID;
		public byte loginDay;
		public uint campID;
		public ushort dpdefvalue;
		public ushort dmdefvalue;
		public ushort jiPo;
		public ushort geDang;
		public ushort jingShen;
		public ushort yiZhi;
		public ushort xiXue;

		/// <summary>
		/// Writes the fields in the same order UnPack reads them, starting at dwUserID and ending
		/// at dmdefvalue.
		/// </summary>
		public virtual void Pack(List<Byte> datalist)
		{
			CUtility.uintToBytesList(dwUserID, datalist);
			CUtility.uintToBytesList(dwUserTempID, datalist);
			CUtility.ushortToBytesList(level, datalist);
			CUtility.uintToBytesList(hp, datalist);
			CUtility.uintToBytesList(maxhp, datalist);
			CUtility.uintToBytesList(resumehp, datalist);
			CUtility.uintToBytesList(pdamage, datalist);
			CUtility.uintToBytesList(pdefence, datalist);
			CUtility.uintToBytesList(mdefence, datalist);
			CUtility.ulongToBytesList(exp, datalist);
			CUtility.ulongToBytesList(nextexp, datalist);
			CUtility.ushortToBytesList(bang, datalist);
			CUtility.ushortToBytesList(bangdef, datalist);
			CUtility.ushortToBytesList(atrating, datalist);
			CUtility.ushortToBytesList(akdodge, datalist);
			CUtility.ushortToBytesList(ignorepdef, datalist);
			CUtility.ushortToBytesList(ignoremdef, datalist);
			CUtility.ushortToBytesList(npcdamage, datalist);
			CUtility.ushortToBytesList(npcdefence, datalist);
			CUtility.ushortToBytesList(qipo, datalist);
			datalist.Add(pkmode);
			CUtility.uintToBytesList(power, datalist);
			datalist.Add(dwBodyID);
			datalist.Add(loginDay);
			CUtility.uintToBytesList(campID, datalist);
			CUtility.ushortToBytesList(dpdefvalue, datalist);
			CUtility.ushortToBytesList(dmdefvalue, datalist);
		}
		/// <summary>
		/// Reads 83 bytes at explicit offsets through dmdefvalue: IDs 8, level 2, six uints 24, two
		/// 8-byte experience values 16, nine ushorts 18, pkmode 1, power 4, two bytes, campID 4,
		/// two ushorts 4. It then reads five more ushorts through BytesToUshortRef, which advances
		/// nextpos on its own.
		/// </summary>
		public virtual int UnPack(byte[] msg, int pos)
		{
			int nextpos = pos;
			dwUserID = CUtility.BytesTouint(msg, (int)nextpos);
			nextpos += 4;
			dwUserTempID = CUtility.BytesTouint(msg, (int)nextpos);
			nextpos += 4;
			level = CUtility.BytesToUshort(msg, (int)nextpos);
			nextpos += 2;
			hp = CUtility.BytesTouint(msg, (int)nextpos);
			nextpos += 4;
			maxhp = CUtility.BytesTouint(msg, (int)nextpos);
			nextpos += 4;
			resumehp = CUtility.BytesTouint(msg, (int)nextpos);
			nextpos += 4;
			pdamage = CUtility.BytesTouint(msg, (int)nextpos);
			nextpos += 4;
			pdefence = CUtility.BytesTouint(msg, (int)nextpos);
			nextpos += 4;
			mdefence = CUtility.BytesTouint(msg, (int)nextpos);
			nextpos += 4;
			exp = CUtility.BytesToULong(msg, (int)nextpos);
			nextpos += 8;
			nextexp = CUtility.BytesToULong(msg, (int)nextpos);
			nextpos += 8;
			bang = CUtility.BytesToUshort(msg, (int)nextpos);
			nextpos += 2;
			bangdef = CUtility.BytesToUshort(msg, (int)nextpos);
			nextpos += 2;
			atrating = CUtility.BytesToUshort(msg, (int)nextpos);
			nextpos += 2;
			akdodge = CUtility.BytesToUshort(msg, (int)nextpos);
			nextpos += 2;
			ignorepdef = CUtility.BytesToUshort(msg, (int)nextpos);
			nextpos += 2;
			ignoremdef = CUtility.BytesToUshort(msg, (int)nextpos);
			nextpos += 2;
			npcdamage = CUtility.BytesToUshort(msg, (int)nextpos);
			nextpos += 2;
			npcdefence = CUtility.BytesToUshort(msg, (int)nextpos);
			nextpos += 2;
			qipo = CUtility.BytesToUshort(msg, (int)nextpos);
			nextpos += 2;
			pkmode = msg[nextpos];
			nextpos += 1;
			power = CUtility.BytesTouint(msg, (int)nextpos);
			nextpos += 4;
			dwBodyID = msg[nextpos];
			nextpos += 1;
			loginDay = msg[nextpos];
			nextpos += 1;
			campID = CUtility.BytesTouint(msg, (int)nextpos);
			nextpos += 4;
			dpdefvalue = CUtility.BytesToUshort(msg, nextpos);
			nextpos += 2;
			dmdefvalue = CUtility.BytesToUshort(msg, nextpos);
			nextpos += 2;
			jiPo = CUtility.BytesToUshortRef(msg, ref nextpos);
			geDang = CUtility.BytesToUshortRef(msg, ref nextpos);
			jingShen = CUtility.BytesToUshortRef(msg, ref nextpos);
			yiZhi = CUtility.BytesToUshortRef(msg, ref nextpos);
			xiXue = CUtility.BytesToUshortRef(msg, ref nextpos);
			return nextpos;
		}

		/// <summary>
		/// Overwrites this existing instance's stats field by field, so code holding a reference to
		/// it sees the new values without swapping objects.
		/// </summary>
		public void CopyData(MapDataClientCmd.stMainUserMobileData data)
		{
			dwUserID = data.dwUserID;
			dwUserTempID = data.dwUserTempID;
			level = data.level;
			maxhp = data.maxhp;
			resumehp = data.resumehp;
			pdamage = data.pdamage;
			pdefence = data.pdefence;
			mdefence = data.mdefence;
			exp = data.exp;
			nextexp = data.nextexp;
			bang = data.bang;
			bangdef = data.bangdef;
			atrating = data.atrating;
			akdodge = data.akdodge;
			ignorepdef = data.ignorepdef;
			ignoremdef = data.ignoremdef;
			npcdamage = data.npcdamage;
			npcdefence = data.npcdefence;
			qipo = data.qipo;
			pkmode = data.pkmode;
			power = data.power;
			dwBodyID = data.dwBodyID;
			loginDay = data.loginDay;
			campID = data.campID;
			dpdefvalue = data.dpdefvalue;
			dmdefvalue = data.dmdefvalue;
			jiPo = data.jiPo;
			geDang = data.geDang;
			jingShen = data.jingShen;
			yiZhi = data.yiZhi;
			xiXue = data.xiXue;
		}
	};
	//服务器返回给客户端，以log输出用户的数据
	public class stDataUserCmd : stNullClientCmd
	{
		public stDataUserCmd()
		{
			gsCmd = (int)gameserverclient.enumGameServerClientCmd.CMD_CLIENT_DATAUSER;
		}
		public override void Pack()
		{
			base.Pack();
		}
		public override void UnPack(byte[] msg)
		{
			base.UnPack(msg);
		}
	};

	/// <summary>
	/// Wraps one stMainUserMobileData. UnPack hands the record the current cursor and stores the
	/// offset it returns back into unpackpos, so the cursor stays accurate for anything read
	/// afterwards.
	/// </summary>
	public class stMainUserMobileDataClientCmd : stDataUserCmd
	{
		public stMainUserMobileData data = new stMainUserMobileData();

		public stMainUserMobileDataClientCmd()
		{
			gsParam = MAIN_USER_MOBILE_DATA_CLIENT;
		}
		public override void Pack()
		{
			base.Pack();
			data.Pack(mData);
		}
		public override void UnPack(byte[] msg)
		{
			base.UnPack(msg);
			int nextpos = data.UnPack(msg, unpackpos);
			unpackpos = nextpos;
		}
	};

	/// <summary>
	/// Stat update for the own character, receive-only. Five uints come first, then ushorts in the
	/// order bang, bangdef, qipo, npcdefence, npcdamage, atrating, akdodge, ignorepdef, ignoremdef,
	/// dpdefvalue, dmdefvalue. This order differs from stMainUserMobileData, so the two layouts
	/// cannot share reading code.
	/// </summary>
	public class stPowerChangeClientCmd : stDataUserCmd
	{
		public uint maxhp;
		public uint resumehp;
		public uint pdamage;
		public uint pdefence;
		public uint mdefence;
		public ushort bang;
		public ushort bangdef;
		public ushort qipo;
		public ushort npcdefence;
		public ushort npcdamage;
		public ushort atrating;
		public ushort akdodge;
		public ushort ignorepdef;
		public ushort ignoremdef;
		public ushort dpdefvalue;
		public ushort dmdefvalue;
		public ushort jiPo;
		public ushort geDang;
		public ushort jingShen;
		public ushort yiZhi;
		public ushort xiXue;

		public stPowerChangeClientCmd()
		{
			gsParam = POWER_CHANGE_CLIENT;
		}
		public override void UnPack(byte[] msg)
		{
			base.UnPack(msg);
			maxhp = CUtility.BytesTouint(msg, (int)unpackpos);
			unpackpos += 4;
			resumehp = CUtility.BytesTouint(msg, (int)unpackpos);
			unpackpos += 4;
			pdamage = CUtility.BytesTouint(msg, (int)unpackpos);
			unpackpos += 4;
			pdefence = CUtility.BytesTouint(msg, (int)unpackpos);
			unpackpos += 4;
			mdefence = CUtility.BytesTouint(msg, (int)unpackpos);
			unpackpos += 4;
			bang = CUtility.BytesToUshort(msg, (int)unpackpos);
			unpackpos += 2;
			bangdef = CUtility.BytesToUshort(msg, (int)unpackpos);
			unpackpos += 2;
			qipo = CUtility.BytesToUshort(msg, (int)unpackpos);
			unpackpos += 2;
			npcdefence = CUtility.BytesToUshort(msg, (int)unpackpos);
			unpackpos += 2;
			npcdamage = CUtility.BytesToUshort(msg, (int)unpackpos);
			unpackpos += 2;
			atrating = CUtility.BytesToUshort(msg, (int)unpackpos);
			unpackpos += 2;
			akdodge = CUtility.BytesToUshort(msg, (int)unpackpos);
			unpackpos += 2;
			ignorepdef = CUtility.BytesToUshort(msg, (int)unpackpos);
			unpackpos += 2;
			ignoremdef = CUtility.BytesToUshort(msg, (int)unpackpos);
			unpackpos += 2;
			dpdefvalue = CUtility.BytesToUshort(msg, (int)unpackpos);
			unpackpos += 2;
			dmdefvalue = CUtility.BytesToUshort(msg, (int)unpackpos);
			unpackpos += 2;
			// The last five stats use the ref reader, which advances unpackpos itself, so no +=
			// follows these calls.
			jiPo = CUtility.BytesToUshortRef(msg, ref unpackpos);
			geDang = CUtility.BytesToUshortRef(msg, ref unpackpos);
			jingShen = CUtility.BytesToUshortRef(msg, ref unpackpos);
			yiZhi = CUtility.BytesToUshortRef(msg, ref unpackpos);
			xiXue = CUtility.BytesToUshortRef(msg, ref unpackpos);
		}
	};

	/// <summary>
	/// Client-to-server message whose body is the single send byte; it defines no UnPack.
	/// </summary>
	public class stSetSendPowerChangeClientCmd : stDataUserCmd
	{
		public byte send;

		public stSetSendPowerChangeClientCmd()
		{
			gsParam = SET_SEND_POWER_CHANGE_CLIENT ;
		}
		public override void Pack()
		{
			base.Pack();
			mData.Add(send);
		}
	}

	//Server return client power change client cmd info( power ),just mobile game
	public class stPowerChangeMobileClientCmd : stDataUserCmd
	{
		public uint power;
		public ushort rank;

		public stPowerChangeMobileClientCmd()
		{
			gsParam = POWER_CHANGE_MOBILE_CLIENT ;
		}
		/// <summary>
		/// Reads power as 4 bytes, then rank as 2 bytes.
		/// </summary>
		public override void UnPack(byte[] msg)
		{
			base.UnPack(msg);
			power = CUtility.BytesTouint(msg, unpackpos);
			unpackpos += 4;
			rank = CUtility.BytesToUshort(msg, unpackpos);
			unpackpos += 2;
		}
	};

	//Server return client set player's pk type client cmd on map,player need update player's pk mode and state
	public class stSetPKDataClientCmd : stDataUserCmd
	{
		public byte pk;	//pkMode: 0，和平模式或者释放技能需要确认模式  1，集体战斗模式 2，善恶模式 3，K组模式
		public stSetPKDataClientCmd()
		{
			gsParam = SET_PK_DATA_CLIENT;
			pk = 0;
		}
		public override void Pack()
		{
			base.Pack();
			mData.Add(pk);
		}
		public override void UnPack(byte[] msg)
		{
			base.UnPack(msg);
			pk = msg[unpackpos];
			unpackpos++;
		}
	};

	//关键属性结构   HP MP
	public class stSetHPAndMPDataClientCmd:stDataUserCmd
	{
		public uint userTempID;
		public uint dwHP;

		public stSetHPAndMPDataClientCmd()
		{
			gsParam = SETHPANDMP_DATA_CLIENT;
		}
		public override void Pack()
		{
			base.Pack();
		}
		public override void UnPack(byte[] msg)
		{
			base.UnPack(msg);
			userTempID = CUtility.BytesTouint(msg, unpackpos);
			unpackpos += 4;
			dwHP = CUtility.BytesTouint(msg, unpackpos);
			unpackpos += 4;
		}
	};

	/// <summary>
	/// Generic single-value update. dwTili is the value and type is the eSetUserData code naming
	/// which value it is, and both directions use the same 5-byte body.
	/// </summary>
	public class stSetTiliDataClientCmd : stDataUserCmd
	{
		/// <summary>
		/// type 的取值（eSetUserData）
		/// </summary>
		public static class SetType
		{
			/// <summary>
			/// The cast turns the enum member into a byte constant so it compares directly with the
			/// type field.
			/// </summary>
			public const byte RECRUIT_HERO = (byte)eSetUserData.eSetUserData_cardKillBuyHero;	// 三国杀招募武将
		}
		public uint dwTili;
		public byte type;
		public stSetTiliDataClientCmd()
		{
			gsParam = SET_TILI_DATA_CLIENT; 
		}
		public override void Pack()
		{
			base.Pack();
			CUtility.uintToBytesList(dwTili, mData);
			mData.Add(type);
		}
		public override void UnPack(byte[] msg)
		{
			base.UnPack(msg);
			dwTili = CUtility.BytesTouint(msg, (int)unpackpos);
			unpackpos += 4;
			type = msg[unpackpos];
			unpackpos += 1;
		}
	};
	/// <summary>
	/// Receives a fixed block of 29 uints with no count prefix. The array's length alone decides
	/// how many values are read, so it must match the block the server sends.
	/// </summary>
	public class stBatchSetTiliDataClientCmd : stDataUserCmd
	{
		public uint[] dwTili = new uint[29];
		public stBatchSetTiliDataClientCmd()
		{
			gsParam = BATCH_SET_TILI_DATA_CLIENT;
		}
        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            for(int i=0; i<dwTili.Length; i++)
            {
                // The ref overload advances unpackpos four bytes per value.
                dwTili[i] = CUtility.BytesTouint(msg, ref unpackpos);
            }
        }
	}
	/// <summary>
	/// Send-only; the body is the 4-byte lingshiNum.
	/// </summary>
	public class stTongBaoBuyLingShiBanClientCmd : stDataUserCmd
	{
		public uint lingshiNum;
		public stTongBaoBuyLingShiBanClientCmd()
		{
			gsParam = TONG_BAO_BUY_LING_SHI_BAN;
		}
		public override void Pack()
		{
			base.Pack();
			CUtility.uintToBytesList(lingshiNum, mData);
		}
	}

	class stSetLeechdomEffectClientCmd : stDataUserCmd
	{
		private ushort effect;
		private uint time;
		public stSetLeechdomEffectClientCmd()
		{
			gsParam = SET_LEECHDOM_EFFECT_CLIENT;
		}
	};

	public enum eRenameRet
	{
		eRenameRet_ok = 1,
		eRenameRet_exist = 2,
		eRenameRet_money = 3,
		eRenameRet_invalid = 4,
	};

	//改名
	public class stRoleRenameClientCmd : stDataUserCmd
	{
		public byte action;
		public byte ret;
		public uint userId;
		public string strUserName;

		public stRoleRenameClientCmd()
		{
			gsParam = ROLE_RENAME_CLIENT;
			// ret starts as eRenameRet_invalid, so an instance not yet filled from a reply never
			// reads as a success.
			ret = (byte)MapDataClientCmd.eRenameRet.eRenameRet_invalid;
		}
		public override void Pack()
		{
			base.Pack();
			mData.Add(action);
			mData.Add(ret);
			CUtility.uintToBytesList(userId, mData);
			byte[] mName = new Byte[32];
			CUtility.StringToTdrBytesDefault(mName, strUserName);
			CUtility.BytesToBytesList(mName, mData);
		}
		public override void UnPack(byte[] msg)
		{
			base.UnPack(msg);
			action = msg[unpackpos];
			unpackpos += 1;
			ret = msg[unpackpos];
			unpackpos += 1;
			// The ref reader moves unpackpos past the ID. The name after it uses an index read, so
			// it needs the manual += 32.
			userId = CUtility.BytesTouint(msg, ref unpackpos);
			strUserName = CUtility.BytesToString(msg, (int)unpackpos, 32);
			unpackpos += 32;
		}
	};

	class stLeaveMapDataUserCmd : stDataUserCmd
	{
		private uint sceneID;
		public stLeaveMapDataUserCmd()
		{
			gsParam = LEAVE_MAP_DATA_CLIENT;
		}
	};

	//地图信息
	public class stMapScreenSizeDataClientCmd : stDataUserCmd
	{
		public string pstrMapName;
		public ushort mapID;
		public float mainRoleX;
		public float mainRoleY;
		public float mainRoleZ;
		public uint copy;					// 标记地图类型，作用：由于国家地图和战场地图负载过高，服务器一台顶不住需要两台采用负载均衡支撑服务器压力，但是之前进入地图部分的处理是仅根据mapid来判断地图类型，若有两台服务器支撑，那地图ID就需要在两个服务器中调用加载，导致两个服务器中都有一张国家地图，进入国家地图导致登录哪一台不确定的情况,应对方案在登录地图时候仅需要确保将ID加入到copy属性值中，就可以让地图登录到对应服务器比如copy=国家ID,copy=战场ID，不再拘泥于之前的mapType字段
								//copy, 1 store 2 equipment 10 country 11 country 12 country(11 12 is test) 20 battle
		public ushort quest;
		public ushort function;
		public ushort zone;
		public uint copyEndTime;
		public byte relive;
		public stMapScreenSizeDataClientCmd()
		{
			gsParam = MAPSCREENSIZE_DATA_CLIENT;
			pstrMapName = "";
			mainRoleX = mainRoleY = mainRoleZ = 0;
			mapID = quest = function = zone = 0;
			copy = copyEndTime = 0;
			relive = 0;
		}
		public override void UnPack(byte[] msg)
		{
			base.UnPack(msg);
			pstrMapName = CUtility.BytesToString(msg, (int)unpackpos, 32);
			unpackpos += 32;
			mapID = CUtility.BytesToUshort(msg, (int)unpackpos);
			unpackpos += 2;
			// BitConverter.ToSingle reads the four bytes in the running machine's byte order, as
			// IEEE single-precision floats.
			mainRoleX = BitConverter.ToSingle(msg, (int)unpackpos);
			unpackpos += 4;
			mainRoleY = BitConverter.ToSingle(msg, (int)unpackpos);
			unpackpos += 4;
			mainRoleZ = BitConverter.ToSingle(msg, (int)unpackpos);
			unpackpos += 4;
			copy = CUtility.BytesTouint(msg, (int)unpackpos);
			unpackpos += 4;
			quest = CUtility.BytesToUshort(msg, (int)unpackpos);
			unpackpos += 2;
			function = CUtility.BytesToUshort(msg, (int)unpackpos);
			unpackpos += 2;
			zone = CUtility.BytesToUshort(msg, (int)unpackpos);
			unpackpos += 2;
			copyEndTime = CUtility.BytesTouint(msg, (int)unpackpos);
			unpackpos += 4;
			relive = msg[unpackpos];
			unpackpos += 1;
		}
	};

	/// <summary>
	/// Send-only; the body is one byte, first.
	/// </summary>
	public class stLoadMapOKDataUserCmd : stDataUserCmd
	{
		public byte first;//是否第一次加载地图

		public stLoadMapOKDataUserCmd()
		{
			gsParam = LOADMAPOK_DATA_CLIENT;
		}
		public override void Pack()
		{
			base.Pack();
			mData.Add(first);
		}
	};

	/// <summary>
	/// One quest NPC in 19 bytes: ID, position as three floats, camp byte and quest ID. UnPack
	/// returns the offset after it.
	/// </summary>
	public class QuestNpcListData
	{
		public uint id;
		public float x;
		public float y;
		public float z;
		public byte npcCampID;
		public ushort questID;

		public int UnPack(byte[] msg, int pos)
		{
			int nextpos = pos;
			id = CUtility.BytesTouint(msg, (int)nextpos);
			nextpos += 4;
			x = BitConverter.ToSingle(msg, (int)nextpos);
			nextpos += 4;
			y = BitConverter.ToSingle(msg, (int)nextpos);
			nextpos += 4;
			z = BitConverter.ToSingle(msg, (int)nextpos);
			nextpos += 4;
			npcCampID = msg[nextpos];
			nextpos += 1;
			questID = CUtility.BytesToUshort(msg, (int)nextpos);
			nextpos += 2;
			return nextpos;
		}
	};

	/// <summary>
	/// Receives a quest ID, a ushort count, then that many 4-byte NPC IDs.
	/// </summary>
	public class stDelQuestNpcListClientCmd : stDataUserCmd
	{
		public ushort questID;
		public ushort npc_count;
		public uint[] npc_list;

		public stDelQuestNpcListClientCmd()
		{
			gsParam = DEL_QUEST_NPCLIST_DATA_CLIENT;
			npc_count = 0;
		}
		public override void UnPack(byte[] msg)
		{
			base.UnPack(msg);
			questID = CUtility.BytesToUshort(msg, (int)unpackpos);
			unpackpos += 2;
			npc_count = CUtility.BytesToUshort(msg, (int)unpackpos);
			unpackpos += 2;
			// The list is only replaced when the count is positive. With a count of 0 the loop
			// does nothing and npc_list keeps its previous value (null on a fresh instance), so
			// readers should go by npc_count.
			if(npc_count > 0)
				npc_list = new uint[npc_count];
			for(int i = 0; i < npc_count; i++)
			{
				npc_list[i] = CUtility.BytesTouint(msg, (int)unpackpos);
				unpackpos += 4;
			}
		}
	};

	/// <summary>
	/// Single-bit flags, so several can be combined in one word and tested with a bitwise AND.
	/// </summary>
	public enum ePlatForm     //各功能位置
	{
		ePlatForm_fangchenmi = 1,
		ePlatForm_firstLogin = 2,
		ePlatForm_setSafePass = 4,
		ePlatForm_openSafePass = 8,
		ePlatForm_horse = 16,
		ePlatForm_death = 32,
		ePlatForm_home = 128,
	};

	/// <summary>
	/// stUserPlatformDataClientCmd.platform 的功能位（与 ePlatForm 相同）
	/// </summary>
	public enum platformType
	{
		/// <summary>
		/// These are ePlatForm bits under other names. Test one with (platform &amp;
		/// (uint)platformType.PLATFORM_HOME) != 0; for example, platform 0x12 has PLATFORM_SPECIAL
		/// (2) and PLATFORM_BOX (16) set and nothing else listed here.
		/// </summary>
		PLATFORM_SPECIAL = ePlatForm.ePlatForm_firstLogin,				// 首次登录（新手引导）
		PLATFORM_HAVE_SAFE_PASSWORD = ePlatForm.ePlatForm_setSafePass,	// 已设置安全密码
		PLATFORM_HAVECANCELSAFE = ePlatForm.ePlatForm_openSafePass,		// 已解除安全锁
		PLATFORM_BOX = ePlatForm.ePlatForm_horse,						// 坐骑功能已开启
		PLATFORM_HOME = ePlatForm.ePlatForm_home,						// 家园已开启
	};

	public enum eFuncOpen
	{
		ePlatForm_beibao = 2,
		ePlatForm_zhuangbei = 3,
		ePlatForm_jineng = 5,
		ePlatForm_chat = 6,
		ePlatForm_haoyou = 7,
		ePlatForm_team = 8,
		ePlatForm_richeng = 9,
		ePlatForm_bangpai = 10,
		ePlatForm_shangcheng = 12,
		ePlatForm_dailycopy = 15,
		ePlatForm_keju = 18,
		ePlatForm_xiayi = 20,
		ePlatForm_shengchan = 23,
		ePlatForm_suoyaota = 25,
		ePlatForm_paihang = 28,
		ePlatForm_3v3 = 32,
		ePlatForm_lilian = 32,
        ePlatForm_5v5 = 35,
		ePlatForm_fly = 40,
		ePlatForm_zhanling = 45,
		ePlatForm_weekcopy = 50,
		ePlatForm_pet = 60,
		ePlatForm_jingMai = 65,
		ePlatForm_dragon = 75,
		ePlatForm_bagua = 85,
		ePlatForm_weishi = 110,
		ePlatForm_shengxiao = 120,
		ePlatForm_shenjing = 150,
        ePlatForm_Max = 151,
	};

	public enum eFunctionBit
	{
		eFunctionBit_jingying = 1,
		eFunctionBit_boss = 2,
		eFunctionBit_jingying_big10 = 4,

	};

	/// <summary>
	/// Receive-only; the body is a flag byte, then the platform and platform2 words, 9 bytes in
	/// all.
	/// </summary>
	public class stUserPlatformDataClientCmd : stDataUserCmd
	{
		public byte flag;
		public uint platform;
		public uint platform2;

		public stUserPlatformDataClientCmd()
		{
			gsParam = USER_PLATFORM_DATA_CLIENT;
		}
		public override void UnPack(byte[] msg)
		{
			base.UnPack(msg);
			flag = msg[(int)unpackpos];
			unpackpos += 1;
			platform = CUtility.BytesTouint(msg, unpackpos);
			unpackpos += 4;
			platform2 = CUtility.BytesTouint(msg, unpackpos);
			unpackpos += 4;
		}
	};

	//进入地图完成
	public class stIntoMapOKDataUserCmd : stDataUserCmd
	{
		public stIntoMapOKDataUserCmd()
		{
			gsParam = INTO_MAPOK_DATA_CLIENT;
		}
		public override void Pack()
		{
			base.Pack();
		}
	};

	/// <summary>
	/// Base of the map-screen group. It fixes gsCmd to CMD_CLIENT_MAPSCREEN, and subclasses set
	/// gsParam and define their bodies.
	/// </summary>
	public class stMapScreenClientCmd : stNullClientCmd
	{
		public stMapScreenClientCmd()
		{
			gsCmd = (int)gameserverclient.enumGameServerClientCmd.CMD_CLIENT_MAPSCREEN;
		}
		public override void Pack()
		{
			base.Pack();
		}
	};

	/// <summary>
	/// Body is the player's 4-byte temp ID in both directions.
	/// </summary>
	public class stRemoveUserMapScreenClientCmd : stMapScreenClientCmd
	{
		public uint dwUserTempID;
		public stRemoveUserMapScreenClientCmd()
		{
			gsParam = REMOVEUSER_MAPSCREEN_CLIENT;
		}
		public override void Pack()
		{
			base.Pack();
			CUtility.uintToBytesList(dwUserTempID, mData);
		}
		public override void UnPack(byte[] msg)
		{
			base.UnPack(msg);
			dwUserTempID = CUtility.BytesTouint(msg, (int)unpackpos);
			unpackpos += 4;
		}
	};

	/// <summary>
	/// Requests data for a list of players by temp ID. Pack writes a ushort count taken from the
	/// array's length, followed by each 4-byte ID.
	/// </summary>
	public class stRequestUserDataMapScreenClientCmd : stMapScreenClientCmd
	{
		public ushort size;
		public uint[] dwUserTempID;

		public stRequestUserDataMapScreenClientCmd()
		{
			gsParam = REQUESTUSERDATA_MAPSCREEN_CLIENT;
		}
		public override void Pack()
		{
			base.Pack();
			// With a null array nothing is appended after the header, not even a zero count.
			if(dwUserTempID != null)
			{
				// The cast keeps the count to two bytes, so a length of 65536 would be sent as 0.
				CUtility.ushortToBytesList((ushort)dwUserTempID.Length, mData);
				for(int i = 0; i < dwUserTempID.Length; i++)
				{
					CUtility.uintToBytesList(dwUserTempID[i], mData); 
				}
			}
		}
	};

	public class stRefreshStateMapScreenClientCmd : stMapScreenClientCmd
	{
		public uint dwUserTempID;
		public byte[] state = new byte[256/CUtility.BITS_PER_BYTES];

		public stRefreshStateMapScreenClientCmd()
		{
			gsParam = REFRESHSTATE_MAPSCREEN_CLIENT;
		}
	};


	/// <summary>
	/// Temp ID plus a 32-byte name, 36 bytes per record.
	/// </summary>
	public class stSimpleUserInfo
	{
		public uint dwUserTempID;
		public string name;
		public int UnPack(byte[] msg, int pos)
		{
			int nextpos = pos;
			dwUserTempID = CUtility.BytesTouint(msg, (int)nextpos);
			nextpos += 4;
			name = CUtility.BytesToString( msg, (int)nextpos, 32);
			nextpos += 32;
			return nextpos;
		}
	};

	/// <summary>
	/// Receives a ushort count, then that many stSimpleUserInfo records back to back. Each record's
	/// UnPack returns where the next one begins.
	/// </summary>
	public class stSimpleUserDataMapScreenClientCmd : stMapScreenClientCmd
	{
		public ushort num;
		public stSimpleUserInfo[] data;

		public stSimpleUserDataMapScreenClientCmd()
		{
			gsParam = SIMPLE_USER_DATA_CLIENT;
			num = 0;
		}
		public override void UnPack(byte[] msg)
		{
			base.UnPack(msg);
			num = CUtility.BytesToUshort(msg, (int)unpackpos);
			unpackpos += 2;
			// The array is rebuilt on every UnPack, so a count of 0 gives an empty array rather
			// than null.
			data = new stSimpleUserInfo[num];
			for(int i = 0; i < num; i ++)
			{
				data[i] = new stSimpleUserInfo();
				unpackpos = data[i].UnPack(msg, (int)unpackpos);
			}
		}
	};

	/// <summary>
	/// Receives an action byte, a ushort count and that many 22-byte stMapObjectData records.
	/// </summary>
	public class stAddMapObjectMapScreenClientCmd : stMapScreenClientCmd
	{
		public byte action;
		public ushort num;
		public stMapObjectData[] data;

		public stAddMapObjectMapScreenClientCmd()
		{
			gsParam = ADDMAPOBJECT_MAPSCREEN_CLIENT ;
		}
		public override void UnPack(byte[] msg)
		{
			base.UnPack(msg);
			action = msg[unpackpos];
			unpackpos += 1;
			num = CUtility.BytesToUshort(msg, (int)unpackpos);
			unpackpos += 2;
			data = new stMapObjectData[num];
			for(int i = 0; i < num; i ++)
			{
				data[i] = new stMapObjectData();
				unpackpos = data[i].UnPack(msg, (int)unpackpos);
			}
		}
	};

	/// <summary>
	/// Body is the 4-byte temp ID of the map object to remove.
	/// </summary>
	public class stRemoveMapObjectMapScreenUserCmd :stMapScreenClientCmd
	{
		public uint dwMapObjectTempID;
		public stRemoveMapObjectMapScreenUserCmd()
		{
			gsParam = (int)REMOVEMAPOBJECT_MAPSCREEN_CLIENT;
		}
		public override void UnPack(byte[] msg)
		{
			base.UnPack(msg);
			dwMapObjectTempID = CUtility.BytesTouint(msg, (int)unpackpos);
			unpackpos += 4;
		}
	};

	/// <summary>
	/// Body is the NPC's 4-byte position ID, in both directions.
	/// </summary>
	public class stRemoveMapNpcMapScreenClientCmd : stMapScreenClientCmd
	{
		public uint dwMapNpcDataPosition;

		public stRemoveMapNpcMapScreenClientCmd()
		{
			gsParam = REMOVEMAPNPC_MAPSCREEN_CLIENT;
		}
		public override void UnPack(byte[] msg)
		{
			base.UnPack(msg);
			dwMapNpcDataPosition = CUtility.BytesTouint(msg, (int)unpackpos);
			unpackpos += 4;
		}
		public override void Pack()
		{
			base.Pack();
			CUtility.uintToBytesList(dwMapNpcDataPosition, mData);
		}
	};

	/// <summary>
	/// NPC position of 18 bytes: temp ID, three floats and a 2-byte direction. The floats and
	/// direction go through BitConverter, so they use the machine's native byte order in both Pack
	/// and UnPack.
	/// </summary>
	public class stNpcPosition
	{
		public uint dwTempID;
		public float x;
		public float y;
		public float z;
		public ushort byDir;

		public void Pack(List<byte> datalist)
		{
			CUtility.uintToBytesList(dwTempID, datalist);
			CUtility.BytesToBytesList(BitConverter.GetBytes(x), datalist);
			CUtility.BytesToBytesList(BitConverter.GetBytes(y), datalist);
			CUtility.BytesToBytesList(BitConverter.GetBytes(z), datalist);
			CUtility.BytesToBytesList(BitConverter.GetBytes(byDir), datalist);
		}
		public int UnPack(byte[] msg, int pos)
		{
			int nextpos = pos;
			dwTempID = CUtility.BytesTouint(msg, (int)nextpos);
			nextpos += 4;
			x = BitConverter.ToSingle(msg, (int)nextpos);
			nextpos += 4;
			y = BitConverter.ToSingle(msg, (int)nextpos);
			nextpos += 4;
			z = BitConverter.ToSingle(msg, (int)nextpos);
			nextpos += 4;
			byDir = BitConverter.ToUInt16(msg, (int)nextpos);
			nextpos += 2;
			return nextpos;
		}

	};

	/// <summary>
	/// Player record extended with position and an optional title argument, which follow the state
	/// bits.
	/// </summary>
	public class stMapUserMobileDataPos : stMapUserMobileData
	{
		public float x;
		public float y;
		public float z;
		public ushort byDir;
		public string titleArg; // 显示头衔的参数，目前是用于显示工会名字

		public void CopyData(MapDataClientCmd.stMapUserMobileDataPos data)
		{
			base.CopyData(data);
			x = data.x;
			y = data.y;
			z = data.z;
			byDir = data.byDir;
			titleArg = data.titleArg;
		}
		public override void Pack(List<byte> datalist)
		{
			base.Pack(datalist);
			CUtility.BytesToBytesList(BitConverter.GetBytes(x), datalist);
			CUtility.BytesToBytesList(BitConverter.GetBytes(y), datalist);
			CUtility.BytesToBytesList(BitConverter.GetBytes(z), datalist);
			CUtility.BytesToBytesList(BitConverter.GetBytes(byDir), datalist);
			
			// The title argument is written only when it is non-empty, into a buffer sized by its
			// character count.
			if (!string.IsNullOrEmpty(titleArg))
			{
				byte[] bytes = new byte[titleArg.Length];
				CUtility.StringToTdrBytesDefault(bytes, titleArg);
				CUtility.BytesToBytesList(bytes, datalist);
			}
		}
		public override int UnPack(byte[] msg, int pos)
		{
			int nextpos = base.UnPack(msg, pos);
			x = BitConverter.ToSingle(msg, (int)nextpos);
			nextpos += 4;
			y = BitConverter.ToSingle(msg, (int)nextpos);
			nextpos += 4;
			z = BitConverter.ToSingle(msg, (int)nextpos);
			nextpos += 4;
			byDir = BitConverter.ToUInt16(msg, (int)nextpos);
			nextpos += 2;

			// The argument has no length field of its own; its byte length is the low byte of
			// wdTitleID, which the base UnPack already read. For wdTitleID 0x00012305 five bytes
			// are read; for 0x00012300 none are, and titleArg keeps its previous value.
			uint titleArgLen = wdTitleID & 0xff;
			if (titleArgLen > 0)
			{
				titleArg = CUtility.BytesToString(msg, ref nextpos, (int)titleArgLen);
			}

			return nextpos;
		}
	};
	/// <summary>
	/// NPC record whose full layout is the 26 base bytes, the state array, then 14 bytes of
	/// position and direction, read and written in that order by the override chain.
	/// </summary>
	public class stMapNpcDataPos : stMapNpcData
	{
		public float x;
		public float y;
		public float z;
		public ushort byDir;
		
		public override void Pack(List<byte> datalist)
		{
			base.Pack(datalist);
			CUtility.BytesToBytesList(BitConverter.GetBytes(x), datalist);
			CUtility.BytesToBytesList(BitConverter.GetBytes(y), datalist);
			CUtility.BytesToBytesList(BitConverter.GetBytes(z), datalist);
			CUtility.BytesToBytesList(BitConverter.GetBytes(byDir), datalist);
		}
		public override int UnPack(byte[] msg, int pos)
		{
			int nextpos = base.UnPack(msg, pos);
			x = BitConverter.ToSingle(msg, (int)nextpos);
			nextpos += 4;
			y = BitConverter.ToSingle(msg, (int)nextpos);
			nextpos += 4;
			z = BitConverter.ToSingle(msg, (int)nextpos);
			nextpos += 4;
			byDir = BitConverter.ToUInt16(msg, (int)nextpos);
			nextpos += 2;
			return nextpos;
		}
	};

	/// <summary>
	/// Batch of one kind of map entity. A 3-byte header gives the count and kind, and only the
	/// matching array (mud, mnd or mpd) is filled; the other two keep their prior value.
	/// </summary>
	public class stMapDataMapScreenMobileClientCmd : stMapScreenClientCmd
	{
		public stMapUserMobileDataPos[] mud;
		public stMapNpcDataPos[] mnd;
		public stMapPetData[] mpd;
		public MapData_ItemHeader mdih = new MapData_ItemHeader();

		public stMapDataMapScreenMobileClientCmd()
		{
			gsParam = MAPDATA_MAPSCREEN_MOBILE_CLIENT;
			mdih.size = 0;
			mdih.type = 0;
		}
		public override void UnPack(byte[] msg)
		{
			base.UnPack(msg);
			mdih.size = CUtility.BytesToUshort(msg, (int)unpackpos);
			unpackpos += 2;
			mdih.type = msg[unpackpos];
			unpackpos++;
			// A count of 0 skips the switch, so no array is touched.
			if(mdih.size > 0)
			{
				// For the building and item kinds, and for any kind not listed, nothing past the
				// header is read.
				switch((enumMapDataType)mdih.type)
				{
					case enumMapDataType.MAPDATATYPE_USER:
						mud = new stMapUserMobileDataPos[mdih.size];
						for(int i = 0; i < mdih.size; i++)
						{
							mud[i] = new stMapUserMobileDataPos();
							unpackpos = mud[i].UnPack(msg, (int)unpackpos);
						}
						break;
					case enumMapDataType.MAPDATATYPE_NPC:
						mnd = new stMapNpcDataPos[mdih.size];
						for(int i = 0; i < mdih.size; i++)
						{
							mnd[i] = new stMapNpcDataPos();
							unpackpos = mnd[i].UnPack(msg, (int)unpackpos);
						}
						break;
					case enumMapDataType.MAPDATATYPE_BUILDING:
					case enumMapDataType.MAPDATATYPE_ITEM:
						break;
					case enumMapDataType.MAPDATATYPE_PET:
						mpd = new stMapPetData[mdih.size];
						for(int i = 0; i < mdih.size; i++)
						{
							mpd[i] = new stMapPetData();
							unpackpos = mpd[i].UnPack(msg, (int)unpackpos);
						}
						break;
				}
			}
		}
    }

	/// <summary>
	/// Receive-only; the body is a type byte, target temp ID, HP, max HP, chooseType byte and
	/// chooseID, with each ref reader advancing unpackpos itself.
	/// </summary>
	public class stRTSelectedHpMpPropertyMobileClientCmd : stMapScreenClientCmd
	{
		public byte byType;
		public uint dwTempID;
		public uint dwHP;
		public uint dwMaxHp;
		public byte chooseType;
        public uint chooseID;

		public stRTSelectedHpMpPropertyMobileClientCmd()
		{
			gsParam = SELECTED_HPMP_PROPERTY_MOBILE_CLIENT ;
		}
		public override void UnPack(byte[] msg)
		{
			base.UnPack(msg);
			byType = msg[unpackpos];
			unpackpos++;
			dwTempID = CUtility.BytesTouint(msg, ref unpackpos);
			dwHP = CUtility.BytesTouint(msg, ref unpackpos);
			dwMaxHp = CUtility.BytesTouint(msg, ref unpackpos);
            chooseType = CUtility.BytesToByte(msg, ref unpackpos);
            chooseID =CUtility.BytesTouint(msg, ref unpackpos);
		}
	}

	/// <summary>
	/// Receives a ushort count and that many 4-byte NPC IDs; the array is allocated even when the
	/// count is 0.
	/// </summary>
	public class stBatchRemoveNpcMapScreenClientCmd : stMapScreenClientCmd
	{
		public ushort num;
		public uint[] id;

		public stBatchRemoveNpcMapScreenClientCmd()
		{
			gsParam = BATCHREMOVENPC_MAPSCREEN_CLIENT;
		}
		public override void UnPack(byte[] msg)
		{
			base.UnPack(msg);
			num = CUtility.BytesToUshort(msg, (int)unpackpos);
			unpackpos += 2;
			id = new uint[num];
			for(int i = 0; i < num; i++)
			{
				id[i] = CUtility.BytesTouint(msg, (int)unpackpos);
				unpackpos += 4;
			}
		}
	};

	/// <summary>
	/// Same count-plus-IDs layout as stBatchRemoveNpcMapScreenClientCmd, applied to player temp
	/// IDs.
	/// </summary>
	public class stBatchRemoveUserMapScreenClientCmd : stMapScreenClientCmd
	{
		public ushort num;
		public uint[] id;

		public stBatchRemoveUserMapScreenClientCmd()
		{
			gsParam = BATCHREMOVEUSER_MAPSCREEN_CLIENT;
		}
		public override void UnPack(byte[] msg)
		{
			base.UnPack(msg);
			num = CUtility.BytesToUshort(msg, (int)unpackpos);
			unpackpos += 2;
			id = new uint[num];

			for (int i = 0; i < num; i++)
			{
				id[i] = CUtility.BytesTouint(msg, (int)unpackpos);
				unpackpos += 4;
			}
		}
	};

	/// <summary>
	/// Seven-byte body: a type byte, the target's temp ID and a 2-byte state number.
	/// </summary>
	public class stSetStateMapScreenClientCmd :stMapScreenClientCmd
	{
		public byte type;
		public uint dwTempID;
		public ushort wdState;
		public stSetStateMapScreenClientCmd()
		{
			gsParam = SETSTATE_MAPSCREEN_CLIENT;
		}
		public override void UnPack(byte[] msg)
		{
			base.UnPack(msg);
			type = msg[unpackpos];
			unpackpos += 1;
			dwTempID = CUtility.BytesTouint(msg, (int)unpackpos);
			unpackpos += 4;
			wdState = CUtility.BytesToUshort(msg, (int)unpackpos);
			unpackpos += 2;
		}
	};

	/// <summary>
	/// Same 7-byte layout as stSetStateMapScreenClientCmd; only gsParam differs.
	/// </summary>
	public class stClearStateMapScreenClientCmd :stMapScreenClientCmd
	{
		public byte type;
		public uint dwTempID;
		public ushort wdState;

		public stClearStateMapScreenClientCmd()
		{
			gsParam = CLEARSTATE_MAPSCREEN_CLIENT;
		}
		public override void UnPack(byte[] msg)
		{
			base.UnPack(msg);
			type = msg[unpackpos];
			unpackpos += 1;
			dwTempID = CUtility.BytesTouint(msg, (int)unpackpos);
			unpackpos += 4;
			wdState = CUtility.BytesToUshort(msg, (int)unpackpos);
			unpackpos += 2;
		}
	};

	/// <summary>
	/// Reads a positioned NPC record and then a pet record straight after it. The second read
	/// starts at the offset the first returns.
	/// </summary>
	public class stAddMapNpcPetMapScreenClientCmd : stMapScreenClientCmd
	{
		public stMapNpcDataPos data;
		public stMapPetData pet;

		public stAddMapNpcPetMapScreenClientCmd()
		{
			gsParam = ADDMAPNPCPET_MAPSCREEN_CLIENT;
		}
		public override void UnPack(byte[] msg)
		{
			base.UnPack(msg);
			data = new MapDataClientCmd.stMapNpcDataPos();
			unpackpos = data.UnPack(msg, (int)unpackpos);
			pet = new MapDataClientCmd.stMapPetData();
			unpackpos = pet.UnPack(msg, (int)unpackpos);
		}
	};

	/// <summary>
	/// Body is a single 78-byte stMapPetData.
	/// </summary>
	public class stAddMapPetMapScreenClientCmd : stMapScreenClientCmd
	{
		public MapDataClientCmd.stMapPetData pet;

		public stAddMapPetMapScreenClientCmd()
		{
			gsParam = ADDMAPPET_MAPSCREEN_CLIENT;
		}
		public override void UnPack(byte[] msg)
		{
			base.UnPack(msg);
			pet = new MapDataClientCmd.stMapPetData();
			unpackpos = pet.UnPack(msg, (int)unpackpos);
		}
	};

	/// <summary>
	/// Body is the target's temp ID and a 2-byte goodness value.
	/// </summary>
	public class stGoodnessStateMapScreenClientCmd : stMapScreenClientCmd
	{
		public uint dwTempID;
		public ushort dwGoodness;
		public stGoodnessStateMapScreenClientCmd()
		{
			gsParam = GOODNESS_MAPSCREEN_CLIENT;
		}
		public override void UnPack(byte[] msg)
		{
			base.UnPack(msg);
			dwTempID = CUtility.BytesTouint(msg, (int)unpackpos);
			unpackpos += 4;
			dwGoodness = CUtility.BytesToUshort(msg, (int)unpackpos);
			unpackpos += 2;
		}
	};

	/// <summary>
	/// Fourteen-byte body: temp ID, move speed, HP and max HP.
	/// </summary>
	public class stChangeMapUserPosMapScreenClientCmd : stMapScreenClientCmd
	{
		public uint tempid;
		public ushort movespeed;
		public uint hp;
		public uint maxhp;

		public stChangeMapUserPosMapScreenClientCmd()
		{
			gsParam = CHANGE_MAP_USER_POS_MAPSCREEN_CLIENT;
		}
		public override void UnPack(byte[] msg)
		{
			base.UnPack(msg);
			tempid = CUtility.BytesTouint(msg, (int)unpackpos);
			unpackpos += 4;
			movespeed = CUtility.BytesToUshort(msg, (int)unpackpos);
			unpackpos += 2;
			hp = CUtility.BytesTouint(msg, (int)unpackpos);
			unpackpos += 4;
			maxhp = CUtility.BytesTouint(msg, (int)unpackpos);
			unpackpos += 4;
		}
	};

	/// <summary>
	/// A 4-byte force-entry header (forceMove, byForceType, wdForceID) followed by a full
	/// stMapUserMobileDataPos, in the same order for Pack and UnPack.
	/// </summary>
	public class stAddUserAndPosMapScreenStateMobileClientCmd : stMapScreenClientCmd
	{
		public byte forceMove = 0xff;//是否强制用户进入
		//强制进入类型0，进入激情大乱斗战场报名 1-卡牌战场2-国战3-stuffid1
		public byte byForceType = 0xff;
		public ushort wdForceID = 0xffff;
		public stMapUserMobileDataPos data = new stMapUserMobileDataPos();

		/// <summary>
		/// Field initializers run before the constructor body, so the 0xff and 0xffff defaults
		/// above are overwritten with 0 and new instances start at 0.
		/// </summary>
		public stAddUserAndPosMapScreenStateMobileClientCmd ()
		{
			gsParam = ADDUSER_AND_POS_MAPSCREEN_STATE_MOBILE_CLIENT ;
			forceMove = 0;
			byForceType = 0;
			wdForceID = 0;
		}
		public override void Pack()
		{
			base.Pack();
			mData.Add(forceMove) ;
			mData.Add(byForceType);
			CUtility.ushortToBytesList(wdForceID, mData);
			data.Pack(mData) ;
		}
		public override void UnPack(byte[] msg)
		{
			base.UnPack(msg);
			forceMove = msg[unpackpos];
			unpackpos += 1;
			byForceType = msg[unpackpos];
			unpackpos += 1;
			wdForceID = CUtility.BytesToUshort(msg, (int)unpackpos);
			unpackpos += 2;
			unpackpos = data.UnPack(msg, (int)unpackpos) ;
		}
	};
	/// <summary>
	/// State byte then a full stMapNpcDataPos record; Pack and UnPack follow the same order.
	/// </summary>
	public class stAddMapNpcAndPosMapScreenStateClientCmd : stMapScreenClientCmd
	{
		public byte state;		// state[(int)NpcState.NPC_STATE_BORN]用来标记该包是否用来新生Npc的。如果是就需要强制刷新。其他都是重置状态,0表示普通,0xff表示新生
		public stMapNpcDataPos data = new stMapNpcDataPos();
		public stAddMapNpcAndPosMapScreenStateClientCmd()
		{
			gsParam = ADDMAPNPC_AND_POS_MAPSCREEN_STATE_CLIENT;
		}
		public override void Pack()
		{
			base.Pack();
			mData.Add(state);
			data.Pack(mData);
		}
		public override void UnPack(byte[] msg)
		{
			base.UnPack(msg);
			state = msg[unpackpos];
			unpackpos += 1;
			unpackpos = data.UnPack(msg, (int)unpackpos);
		}
	};

	
	/// <summary>
	/// Send-only; the body is the map ID then three floats taken from BitConverter.GetBytes, 14
	/// bytes.
	/// </summary>
	public class stUserGoToPosClientCmd : stMapScreenClientCmd
	{
		public ushort mapID;
		public float posX;
		public float posY;
		public float posZ;

		public stUserGoToPosClientCmd()
		{
			gsParam = USER_GOTO_POS_CLIENT;
			mapID = 0;
			posX = posY = posZ = 0;
		}
		public override void Pack()
		{
			base.Pack();
			CUtility.ushortToBytesList(mapID, mData);
			CUtility.BytesToBytesList(BitConverter.GetBytes(posX), mData);
			CUtility.BytesToBytesList(BitConverter.GetBytes(posY), mData);
			CUtility.BytesToBytesList(BitConverter.GetBytes(posZ), mData);
		}
	};

	/// <summary>
	/// Unlike most commands here, UnPack also applies the update. It looks up the NPC by temp ID
	/// and rebuilds its display name from the table name and the two received strings, choosing the
	/// pattern by the NPC's data ID.
	/// </summary>
	public class stUpdateNpcNameClientCmd : stMapScreenClientCmd
	{
		private uint npcTempID;
		private string manName;
		private string womanName;

		public stUpdateNpcNameClientCmd()
		{
			gsParam = (int)MapDataClientCmd.UPDATE_NPC_NAME;
		}
		public override void UnPack(byte[] msg)
		{
			base.UnPack(msg);
			// Two 32-byte strings follow the ID; most branches use only manName.
			npcTempID = CUtility.BytesTouint(msg, ref unpackpos);
			manName = CUtility.BytesToString(msg, ref unpackpos, 32);
			womanName = CUtility.BytesToString(msg, ref unpackpos, 32);
			NpcController updatedNpc = null;

            // This flag picks between the English and Chinese name patterns in every branch below.
            bool isEng = GlobalBehaviour.GetInstance.UseEnglish;
            // npcDict is searched first, and monsterDict only on a miss. An ID found in npcDict
            // with an unlisted data ID therefore keeps its name, even if monsterDict also holds
            // that ID.
            if (NpcController.npcDict.TryGetValue(npcTempID, out updatedNpc))
			{
				// dataName is the base name from the NPC table; each branch prefixes or suffixes
				// it with the received names.
				string dataName = CTableManagerSys.GetNpcBase(updatedNpc.dataId).strName;
				// For data IDs 521 to 523, manName is appended to the table name, with a space
				// only in English: table name X and manName Y give "X Y" or "XY".
				if(updatedNpc.dataId == 521 || updatedNpc.dataId == 522 || updatedNpc.dataId == 523)//情比金坚的NPC 521是康乾、522是乾隆，522是溶妲。
				{
                    updatedNpc.SetName(dataName + (isEng? " ":"")+  manName);
					// Only 521 also renames the shown NPC with data ID 526. This happens only when
					// a non-empty womanName arrived and that NPC is in showNpcList; the name uses
					// 526's own table name joined to womanName.
					if(updatedNpc.dataId == 521)//如果是康乾，并且情比金坚NPC还在的话，将康熙名字设为乾隆/溶妲的名字
					{
						NpcController madam = NpcController.showNpcList.Find(x=>{return x.dataId == 526;});
						if(womanName.Length > 0 && madam != null)
						{
                            dataName = CTableManagerSys.GetNpcBase(madam.dataId).strName;
                            madam.SetName(isEng ? dataName + " of " + womanName : womanName + "的" + dataName);
						}
					}
				}
				else if(updatedNpc.dataId == 558 || updatedNpc.dataId == 567)//情比金坚的NPC 558是牛郎、567是织女。
				{
					// The owner name comes directly before the table name, with no separator in
					// either language.
					updatedNpc.SetName(manName + dataName);
				}
				else
					if(MengHuaiJian.isArrowTower(updatedNpc.dataId) || updatedNpc.dataId == 593 || updatedNpc.dataId == 9138)
				{
                    // Arrow towers and data IDs 593 and 9138 show the table name followed by an
                    // ownership phrase naming manName.
                    updatedNpc.SetName(isEng ? dataName + " belong to " + manName: dataName + "属于" + manName);
				}
				else if(updatedNpc.dataId == 592)
				{
					// For 592 the NPC's hp field serves as a lighting state: 1 and 2 each pick
					// their own prefix, and any other value gives the plain ownership name.
					// masterName is set to manName in all three cases.
					if(updatedNpc.hp == 1)//未点亮
                        updatedNpc.SetName(isEng?"Waiting light "+dataName+" belong to "+ manName: "待点亮的" + dataName + "属于" + manName);
                        
					else
						if(updatedNpc.hp == 2)//已点亮
                        updatedNpc.SetName(isEng?"Lighted "+dataName+" belong to "+ manName:"点亮的" + dataName + "属于" + manName);
					else
                        updatedNpc.SetName(isEng? dataName + " belong to " + manName:dataName + "属于" + manName);
					updatedNpc.masterName = manName;
				}
				else if (updatedNpc.dataId == 573)
				{
					// An empty owner name restores the bare table name for 573; otherwise the
					// guild-ownership wording is used.
					if(manName.Length == 0)
					{
						updatedNpc.SetName(dataName);
					}
					else
						updatedNpc.SetName(isEng? dataName + " belongs to "+manName:dataName + "归属于帮派" + manName);
				}

			}
			else //在在NpcController.npcDict里面找不到，则在NpcController.monsterDict查找
			{
				// Within monsterDict, a switch on data ID picks the pattern; monsters with
				// unlisted IDs keep their current name.
				MonsterController updatedMonster = null;
				if(NpcController.monsterDict.TryGetValue(npcTempID, out updatedMonster))
				{
					string dataName = CTableManagerSys.GetNpcBase(updatedMonster.dataId).strName;
					switch(updatedMonster.dataId)
					{
					case 4518:
					case 4528:
					case 4538:
                    case 8400:
						// Owner name directly followed by the table name.
						updatedMonster.SetName(manName + dataName);
						break;
					case 2626:
					case 2627:
					case 2628:
                    case 8411:
                    case 8412:
                    case 8413:
                    case 8414:
                    case 8415:
						// Same empty-name rule as NPC 573: no owner gives the bare table name.
						if(manName.Length == 0)
						{
							updatedMonster.SetName(dataName);
						}
						else
                            updatedMonster.SetName( isEng? dataName + " belongs to " + manName : dataName + "归属于帮派" + manName);
						break;
					case 6620:
					case 6621:
					case 6622:
                        // manName is shown as a level, and womanName equal to "0" drops the
                        // phantom suffix (concatenating null adds nothing). With manName "30",
                        // table name X and womanName "1", English gives "30 level X phantom" and
                        // Chinese "30级X分身".
                        updatedMonster.SetName(isEng ?manName + " level " + dataName + (womanName == "0" ? null : " phantom") : manName + "级" + dataName + (womanName == "0" ? null : "分身"));
						break;
					}
				}
			}
		}
	};

    /// <summary>
    /// Three one-byte values, read in this order by stDragonListClientCmd.
    /// </summary>
    public class stDragonInfo
    {
        public byte skillID;
        public byte skillLevel;
        public byte totemLevel;

        public stDragonInfo() { }
    };

    /// <summary>
    /// Seven bytes per entry in stDragonListClientCmd: id, lv and flag bytes, then a 4-byte
    /// useTime.
    /// </summary>
    public class stArtiInfo
    {
        public byte id;
        public byte lv;
        public byte flag;
        public UInt32 useTime;

        public stArtiInfo() { }
    };

    /// <summary>
    /// Writes straight into GlobalData: two counters, then an artifact list and a dragon list whose
    /// lengths arrive as single bytes.
    /// </summary>
    public class stDragonListClientCmd : MapDataClientCmd.stMapScreenClientCmd
    {
        public stDragonListClientCmd()
        {
            gsParam = MapDataClientCmd.DRAGON_LIST;
        }

        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            GlobalData globalData = GlobalData.GetInstance;
            globalData.curDragonNum = CUtility.BytesTouint(msg, ref unpackpos);
            globalData.curTotemNum = CUtility.BytesTouint(msg, ref unpackpos);
            // Both counts are read before either list, so on the wire all artifact entries come
            // first, then all dragon entries.
            byte artiCount = msg[unpackpos];
            unpackpos += 1;
            byte dragonCount = msg[unpackpos];
            unpackpos++;
            // With 0 artifacts the previous ArtifInfo stays and the artifact layer is not
            // refreshed. Otherwise the array is replaced and an open ArtifactLayer is told to
            // redraw.
            if (artiCount > 0)
            {
                globalData.ArtifInfo = new MapDataClientCmd.stArtiInfo[(int)artiCount];
                for (byte j = 0; j < artiCount; j++)
                {
                    MapDataClientCmd.stArtiInfo gem = new MapDataClientCmd.stArtiInfo();
                    gem.id = msg[unpackpos];
                    unpackpos += 1;
                    gem.lv = msg[unpackpos];
                    unpackpos += 1;
                    gem.flag = msg[unpackpos];
                    unpackpos += 1;
                    gem.useTime = CUtility.BytesTouint(msg, ref unpackpos);
                    globalData.ArtifInfo[j] = gem;
                }
                ArtifactLayer layer = GlobalBehaviour.GetInstance.GetUILayer<ArtifactLayer>();
                if (layer != null)
                {
                    layer.UpdateLayer();
                }
            }
            if (dragonCount > 0)
            {
                // The dragon array is reused when it already holds at least dragonCount entries,
                // and entries are overwritten in place. If it held 5 and 3 arrive, entries 3 and 4
                // keep their old values; only a missing or shorter array is replaced with fresh
                // objects.
                if (globalData.DragonInfos == null || globalData.DragonInfos.Length < dragonCount)
                {
                    globalData.DragonInfos = new MapDataClientCmd.stDragonInfo[(int)dragonCount];
                    for (byte k = 0; k < dragonCount; k++)
                    {
                        globalData.DragonInfos[k] = new MapDataClientCmd.stDragonInfo();
                    }
                }
                for (uint i=0; i<(uint)dragonCount; i++)
                {
                    MapDataClientCmd.stDragonInfo dragon = globalData.DragonInfos[i];
                    dragon.skillID = msg[unpackpos];
                    unpackpos += 1;
                    dragon.skillLevel = msg[unpackpos];
                    unpackpos += 1;
                    dragon.totemLevel = msg[unpackpos];
                    unpackpos += 1;
                }
            }
        }
    };

    /// <summary>
    /// Three bytes in both directions: action, pos and ret.
    /// </summary>
    public class stDragonUpClientCmd : MapDataClientCmd.stMapScreenClientCmd
    {
        public byte action;
        public byte pos;
        public byte ret;

        public stDragonUpClientCmd()
        {
            gsParam = MapDataClientCmd.DRAGON_UP;
        }

        public override void Pack()
        {
            base.Pack();
            mData.Add(action);
            mData.Add(pos);
            mData.Add(ret);
        }

        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            action = msg[unpackpos];
            unpackpos += 1;
            pos = msg[unpackpos];
            unpackpos += 1;
            ret = msg[unpackpos];
            unpackpos += 1;
        }
    };


    internal class stTaoShaDaoInfoClientCmd : stMapScreenClientCmd
    {
        internal byte userCount;//当前场景人数
        internal byte curHoop;//当前挑战圈
        internal stTaoShaDaoInfoClientCmd()
        {
            gsParam = MapDataClientCmd.TAO_SHA_DAO_INFO;
        }

        /// <summary>
        /// Reads the scene's user count byte, then the current ring byte.
        /// </summary>
        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            userCount = CUtility.BytesToByte(msg, ref unpackpos);
            curHoop = CUtility.BytesToByte(msg, ref unpackpos);
        }
    };

    /// <summary>
    /// Body is a 2-byte length followed by that many bytes of a protobuf-net message, decoded as
    /// LingDiZhengDuoZhanSave. This is the same pattern stProtobufClientCmd provides generically.
    /// </summary>
    internal class stLingDiZhengDuoZhanInfoClientCmd : stMapScreenClientCmd
    {
        internal LingDiZhengDuoZhanSave infoLingDi;
        internal stLingDiZhengDuoZhanInfoClientCmd()
        {
            gsParam = MapDataClientCmd.LING_DI_ZHENG_DUO_ZHAN_INFO;
        }

        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);

            UInt16 len = CUtility.BytesToUshortRef(msg, ref unpackpos);
            byte[] arrBuf = CUtility.BytesToBytesRef(msg, ref unpackpos, len);
            // The stream wraps only the sliced bytes, so the length prefix bounds what the
            // deserializer sees.
            this.infoLingDi = Serializer.Deserialize<LingDiZhengDuoZhanSave>(new MemoryStream(arrBuf));
        }
    };

    /// <summary>
    /// Same length-prefixed protobuf-net body, decoded as QianxianInfo.
    /// </summary>
    internal class stQianXianInfoClientCmd : stMapScreenClientCmd
    {
        internal QianxianInfo info;
        internal stQianXianInfoClientCmd()
        {
            gsParam = MapDataClientCmd.QIAN_XIAN_INFO;
        }

        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);

            UInt16 len = CUtility.BytesToUshortRef(msg, ref unpackpos);
            byte[] arrBuf = CUtility.BytesToBytesRef(msg, ref unpackpos, len);
            this.info = Serializer.Deserialize<QianxianInfo>(new MemoryStream(arrBuf));
        }
    };

    internal class stRTSelectedTargetChangeClientCmd : stMapScreenClientCmd
    {
        internal UInt32 dwTempID;   //当前点击目标临时ID
        internal Byte chooseType;   //目标类型，1：user，2：npc, 3：mapitem,4:point,5:元素
        internal UInt32 chooseID;   //目标的ID
        internal QianxianInfo info;
        internal stRTSelectedTargetChangeClientCmd()
        {
            gsParam = MapDataClientCmd.SELECTED_TARGET_CHANGE_CLIENT;
        }

        /// <summary>
        /// Body is temp ID, chooseType byte and chooseID, each read with a ref reader.
        /// </summary>
        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            this.dwTempID = CUtility.BytesToUintRef(msg, ref unpackpos);
            this.chooseType= CUtility.BytesToByte(msg, ref unpackpos);
            this.chooseID = CUtility.BytesToUintRef(msg, ref unpackpos);
        }
    };

    /// <summary>
    /// Base of the ranking group. It fixes gsCmd to CMD_CLIENT_PAIHANG for every REQ_ command,
    /// which then sets only gsParam.
    /// </summary>
    public class stPaiHangClientCmd : stNullClientCmd
    {
        public stPaiHangClientCmd()
        {
            gsCmd = (int)gameserverclient.enumGameServerClientCmd.CMD_CLIENT_PAIHANG;
        }
    };

    /// <summary>
    /// One ranking row of 78 bytes: 8-byte value, user ID, 32-byte name, 2-byte level and a 32-byte
    /// second name.
    /// </summary>
    public class stPaiHangInfo
    {
        public ulong up;
        public uint user;
        public string name;
        public ushort level;
        public string name2; // 帮会 grid对这个支持比较有限，所有只能先这样了。

        public int UnPack(byte[] msg, int pos)
        {
            int nextpos = pos;
            up = CUtility.BytesToULong(msg, nextpos);
            nextpos += 8;
            user = CUtility.BytesTouint(msg, nextpos);
            nextpos += 4;
            name = CUtility.BytesToString(msg, (int)nextpos, 32);
            nextpos += 32;
            // Level uses the ref reader, which moves nextpos itself, so no += 2 follows it.
            level = CUtility.BytesToUshort(msg, ref nextpos);
            name2 = CUtility.BytesToString(msg, (int)nextpos, 32);
            nextpos += 32;
            return nextpos;
        }
    };

    public enum ePaiHangType
    {
        ePaiHangType_Level = 1,
        ePaiHangType_Power = 2,
        ePaiHangType_Money = 3,
        ePaiHangType_Achievement = 4,
        ePaiHangType_DemonTower = 5,
        ePaiHangType_Union = 6,
        ePaiHangType_UnionFight = 7,
        ePaiHangType_KeJu = 8,
        ePaiHangType_ZhanChang = 9,
        ePaiHangType_XiaYi = 10,
        ePaiHangType_MeiLi = 11,
        ePaiHangType_Love = 12,
        ePaiHangType_Friend = 13,
        ePaiHangType_TongBao = 14,
        ePaiHangType_curPor1 = 15,
        ePaiHangType_lastPro1 = 16,
        ePaiHangType_curPor2 = 17,
        ePaiHangType_lastPro2 = 18,
        ePaiHangType_curPor3 = 19,
        ePaiHangType_lastPro3 = 20,
        ePaiHangType_curPor4 = 21,
        ePaiHangType_lastPro4 = 22,
        ePaiHangType_curPor5 = 23,
        ePaiHangType_lastPro5 = 24,
        ePaiHangType_curPor6 = 25,
        ePaiHangType_lastPro6 = 26,
        ePaiHangType_curPor7 = 27,
        ePaiHangType_lastPro7 = 28,
        ePaiHangType_curPor8 = 29,
        ePaiHangType_lastPro8 = 30,
        ePaiHangType_ghost = 37,
        ePaiHangType_assistance = 38,
        ePaiHangType_IceSkating = 39,
        ePaiHangType_longZhou = 40,
        ePaiHangType_watermelon = 41,
        ePaiHangType_Max = 42,
    };

    /// <summary>
    /// Request and reply share a 13-byte header (type, totalNum, myRank, 8-byte up, num, page). The
    /// reply then carries num ranking rows.
    /// </summary>
    public class stReqPaiHangClientCmd : stPaiHangClientCmd
    {
        public byte type;// ePaiHangType
        public byte totalNum;
        public byte myRank;
        public ulong up;
        public byte num;
        public byte page;
        public stPaiHangInfo[] info;

        public stReqPaiHangClientCmd()
        {
            gsParam = REQ_PAIHANG_CLIENT;
            type = num = 0;
        }
        public override void Pack()
        {
            base.Pack();
            mData.Add(type);
            mData.Add(totalNum);
            mData.Add(myRank);
            CUtility.ulongToBytesList(up, mData);
            mData.Add(num);
            mData.Add(page);
        }
        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            type = msg[unpackpos];
            unpackpos += 1;
            totalNum = msg[unpackpos];
            unpackpos += 1;
            myRank = msg[unpackpos];
            unpackpos += 1;
            up = CUtility.BytesToULong(msg, unpackpos);
            unpackpos += 8;
            num = msg[unpackpos];
            unpackpos += 1;
            page = msg[unpackpos];
            unpackpos += 1;

            // num is a byte, so at most 255 rows are read; the array is rebuilt on every UnPack.
            info = new stPaiHangInfo[num];
            for (byte i = 0; i < num; i++)
            {
                info[i] = new stPaiHangInfo();
                unpackpos = info[i].UnPack(msg, unpackpos);
            }
        }
    };

    public class stTitleInfo
    {
        public ushort title;
        public byte level;
        public uint time;

        public stTitleInfo()
        { }
    };

    /// <summary>
    /// Receives a ushort count, then 7-byte title entries: title, level byte and time.
    /// </summary>
    public class stReqTitleClientCmd : stPaiHangClientCmd
    {
        public ushort num;
        public stTitleInfo[] info;

        public stReqTitleClientCmd()
        {
            gsParam = REQ_TITLE_CLIENT;
            num = 0;
        }
        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            num = CUtility.BytesToUshort(msg, ref unpackpos);
            ushort size = num;
            // Counts 0xffff and 0xfffe are read as a single entry rather than tens of thousands.
            // With num 0xfffe, exactly one 7-byte entry is read, while num keeps the raw value.
            if (size == 0xffff || size == 0xfffe)
                size = 1;
            info = new stTitleInfo[size];
            for (ushort i = 0; i < size; i++)
            {
                stTitleInfo titleInfo = new stTitleInfo();
                titleInfo.title = CUtility.BytesToUshort(msg, ref unpackpos);
                titleInfo.level = msg[unpackpos];
                unpackpos += 1;
                titleInfo.time = CUtility.BytesTouint(msg, ref unpackpos);
                info[i] = titleInfo;
            }
        }
    };

    /// <summary>
    /// Pack writes the title ID, level byte, then the UTF-8 bytes of titleName passed with a width
    /// of 32.
    /// </summary>
    public class stReqSetTitleClientCmd : stPaiHangClientCmd
    {
        public ushort dwTitle;
        public byte level;
        public string titleName;

        public stReqSetTitleClientCmd()
        {
            gsParam = REQ_SET_TITLE;
            titleName = "";
        }
        public override void Pack()
        {
            base.Pack();
            CUtility.ushortToBytesList(dwTitle, mData);
            mData.Add(level);
            CUtility.BytesToBytesList(System.Text.Encoding.UTF8.GetBytes(titleName), mData, 32);
        }
        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            dwTitle = CUtility.BytesToUshort(msg, ref unpackpos);
            level = msg[unpackpos];
            unpackpos += 1;
            titleName = CUtility.BytesToString(msg, (int)unpackpos, 32);
        }
    };

    /// <summary>
    /// Eight-byte row of ID and damage. The parameter named unpackpos is a local copy, so callers
    /// must take the returned offset.
    /// </summary>
    public class stDamagePaiHang
    {
        public uint id;
        public uint damage;
        public stDamagePaiHang() { }
        public int UnPack(byte[] msg, int unpackpos)
        {
            id = CUtility.BytesTouint(msg, unpackpos);
            unpackpos += 4;
            damage = CUtility.BytesTouint(msg, unpackpos);
            unpackpos += 4;
            return unpackpos;
        }
    };

    enum eDamagePaiHang
    {
        eDamagePaiHang_user = 1,
        eDamagePaiHang_union = 2,
        eDamagePaiHang_lianzhan = 3,
    };

    /// <summary>
    /// Receives a 17-byte header (type, 8-byte total, own damage, participant count, row count),
    /// then num 8-byte stDamagePaiHang rows.
    /// </summary>
    public class stReqDamagePaiHangClientCmd : stPaiHangClientCmd
    {
        public byte type;
        public ulong totalDamage;
        public uint damage;
        public ushort userNum;	// 参与此次战斗玩家总人数
        public ushort num;		// 伤害表单人数
        public stDamagePaiHang[] info;

        public stReqDamagePaiHangClientCmd()
        {
            gsParam = REQ_DAMAGE_PAIHANG_CLIENT;
            num = 0;
        }
        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            type = msg[unpackpos];
            unpackpos++;
            totalDamage = CUtility.BytesToULong(msg, unpackpos);
            unpackpos += 8;
            damage = CUtility.BytesTouint(msg, unpackpos);
            unpackpos += 4;
            userNum = CUtility.BytesToUshort(msg, unpackpos);
            unpackpos += 2;
            num = CUtility.BytesToUshort(msg, unpackpos);
            unpackpos += 2;
            info = new stDamagePaiHang[num];
            for (int i = 0; i < info.Length; i++)
            {
                info[i] = new MapDataClientCmd.stDamagePaiHang();
                unpackpos = info[i].UnPack(msg, unpackpos);
            }
        }
    };

    /// <summary>
    /// Pack sends num as a ushort; the reply carries a ushort count and that many stBossInfo
    /// records.
    /// </summary>
    public class stReqBossMapClientCmd : stPaiHangClientCmd
    {
        public ushort num;
        public stBossInfo[] info;

        public stReqBossMapClientCmd()
        {
            gsParam = REQ_BOSS_MAP_CLIENT;
            num = 0;
        }
        public override void Pack()
        {
            base.Pack();
            CUtility.ushortToBytesList(num, mData);
        }
        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            num = CUtility.BytesToUshort(msg, unpackpos);
            unpackpos += 2;
            info = new stBossInfo[num];
            for (int i = 0; i < info.Length; i++)
            {
                info[i] = new MapDataClientCmd.stBossInfo();
                unpackpos = info[i].UnPack(msg, unpackpos);
            }
        }
    };

    /// <summary>
    /// Boss row using 33-byte string slots instead of the 32 used elsewhere, 102 bytes in total; a
    /// different slot width would shift every later row.
    /// </summary>
    public class stBossInfo
    {
        public uint id;
        public uint npcid;
        public string name;

        public uint mapid;
        public string mapName;

        public ushort x;
        public ushort y;
        public ulong curHp;
        public ulong maxHp;
        public uint reliveTime;

        public stBossInfo() { }
        public int UnPack(byte[] msg, int pos)
        {
            int nextpos = pos;
            id = CUtility.BytesTouint(msg, nextpos);
            nextpos += 4;
            npcid = CUtility.BytesTouint(msg, nextpos);
            nextpos += 4;
            name = CUtility.BytesToString(msg, (int)nextpos, 33);
            nextpos += 33;

            mapid = CUtility.BytesTouint(msg, nextpos);
            nextpos += 4;
            mapName = CUtility.BytesToString(msg, (int)nextpos, 33);
            nextpos += 33;

            x = CUtility.BytesToUshort(msg, nextpos);
            nextpos += 2;
            y = CUtility.BytesToUshort(msg, nextpos);
            nextpos += 2;
            curHp = CUtility.BytesToULong(msg, nextpos);
            nextpos += 8;
            maxHp = CUtility.BytesToULong(msg, nextpos);
            nextpos += 8;
            reliveTime = CUtility.BytesTouint(msg, nextpos);
            nextpos += 4;

            return nextpos;
        }
    };

    /// <summary>
    /// Six uints, 24 bytes. UnPack returns the offset after them, since its parameter is a local
    /// copy.
    /// </summary>
    public class stGemInfo
    {
        public uint pdamage;
        public uint mdamage;
        public uint pdefence;
        public uint mdefence;
        public uint maxhp;
        public uint power;

        public stGemInfo() { }
        public int UnPack(byte[] msg, int unpackpos)
        {
            pdamage = CUtility.BytesTouint(msg, unpackpos);
            unpackpos += 4;
            mdamage = CUtility.BytesTouint(msg, unpackpos);
            unpackpos += 4;
            pdefence = CUtility.BytesTouint(msg, unpackpos);
            unpackpos += 4;
            mdefence = CUtility.BytesTouint(msg, unpackpos);
            unpackpos += 4;
            maxhp = CUtility.BytesTouint(msg, unpackpos);
            unpackpos += 4;
            power = CUtility.BytesTouint(msg, unpackpos);
            unpackpos += 4;
            return unpackpos;
        }
        /// <summary>
        /// Multiplies power by 5 in uint arithmetic: power 120 gives 600.
        /// </summary>
        public uint GetTotalPower()
        {
            return this.power * 5;
        }
    }
    /// <summary>
    /// Same 24-byte layout and GetTotalPower rule as stGemInfo.
    /// </summary>
    public class stYuanInfo
    {
        public uint pdamage;
        public uint mdamage;
        public uint pdefence;
        public uint mdefence;
        public uint maxhp;
        public uint power;

        public stYuanInfo() { }
        public int UnPack(byte[] msg, int unpackpos)
        {
            pdamage = CUtility.BytesTouint(msg, unpackpos);
            unpackpos += 4;
            mdamage = CUtility.BytesTouint(msg, unpackpos);
            unpackpos += 4;
            pdefence = CUtility.BytesTouint(msg, unpackpos);
            unpackpos += 4;
            mdefence = CUtility.BytesTouint(msg, unpackpos);
            unpackpos += 4;
            maxhp = CUtility.BytesTouint(msg, unpackpos);
            unpackpos += 4;
            power = CUtility.BytesTouint(msg, unpackpos);
            unpackpos += 4;
            return unpackpos;
        }
        public uint GetTotalPower()
        {
            return this.power * 5;
        }
    }

    public class stReqSnowManClientCmd : stPaiHangClientCmd
    {
        public stReqSnowManClientCmd()
        {
            gsParam = REQ_SNOW_MAN_CLEANT; ;
        }
        public override void Pack()
        {
            base.Pack();
        }
        /// <summary>
        /// Stores the snowman count and position into GlobalData rather than into fields of this
        /// command.
        /// </summary>
        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            GlobalData globalData = GlobalData.GetInstance;
            globalData.SnowManNum = CUtility.BytesToUshort(msg, ref unpackpos);
            // Each float coordinate is cast to uint, which drops the fraction (12.7 becomes 12),
            // then widened back to float when the array is built.
            uint x = (uint)CUtility.BytesTofloat(msg, ref unpackpos);
            uint y = (uint)CUtility.BytesTofloat(msg, ref unpackpos);
            uint z = (uint)CUtility.BytesTofloat(msg, ref unpackpos);
            // The array is filled in x, z, y order, swapping the second and third received values.
            globalData.snowManPos = new float[3] { x, z, y };
        }
    }

    /// <summary>
    /// One match entry: bet byte, user ID, 32-byte name, three result bytes, money and bet count.
    /// UnPack also records the bet in GlobalData as it reads.
    /// </summary>
    public class stGambleList
    {
        public uint usr;
        public string usrName;
        public byte[] ret;
        public UInt16 money;
        public UInt16 yaZhuNum;

        private byte bBet;
        /// <summary>
        /// pos is a local copy moved by the ref readers, so the caller must take the returned
        /// offset.
        /// </summary>
        public int UnPack(byte[] msg, int pos, byte day)
        {
            bBet = CUtility.BytesToByte(msg, ref pos);
            usr = CUtility.BytesTouint(msg, ref pos);
            usrName = CUtility.BytesToString(msg, ref pos, 32);
            int num = 3;
            ret = new byte[num];
            for (int i = 0; i < num; i++)
            {
                ret[i] = CUtility.BytesToByte(msg, ref pos);
            }
            money = CUtility.BytesToUshort(msg, ref pos);
            // day is decremented before the call. With round 3 from stReqGambleListClientCmd,
            // AddDUM receives 2.
            GlobalData.GetInstance.AddDUM(bBet, --day, usr, money);
            yaZhuNum = CUtility.BytesToUshort(msg, ref pos);
            return pos;
        }

        /// <summary>
        /// Turns the three result bytes into words, returning null for user 0. Result values 1 and
        /// 2 map to the first word, 3 and 4 to the second, 5 and 6 to the third, 7 and 8 to the
        /// fourth, and 0 is skipped; English appends ", " after each word. For ret {1,3,0}, English
        /// gives "won, failed, " and Chinese "胜负".
        /// </summary>
        public string GetFightStr(byte round)
        {
            if (usr == 0) return null;
            string[] fight = {"胜", "负", "弃", "无",
                              "won", "failed", "waive", "None"
            };

            // An offset of 4 selects the English half of the table.
            int offset = GlobalBehaviour.GetInstance.UseEnglish? fight.Length / 2 :0 ;
            string result = "";
            for (int i = 0; i < ret.Length; ++i)
            {
                if (ret[i] > 0)
                {
                    int index = (ret[i] - 1) / 2;
                    if (index >= 0 )
                    {
                        result += fight[index + offset];
                        if (offset > 0 )
                        {
                            result += ", ";
                        }
                    }
                }
            }
            return result;
        }
    };

    public class stReqGambleListClientCmd : stPaiHangClientCmd
    {
        public byte num;
        public byte round;
        public byte size;
        public stGambleList[] stGambles;

        public stReqGambleListClientCmd()
        {
            gsParam = REQ_GAMEBLE_LIST_CLIENT;
            size = 0;
        }
        /// <summary>
        /// Pack sends round and size as two bytes.
        /// </summary>
        public override void Pack()
        {
            base.Pack();
            mData.Add(round);
            mData.Add(size);
        }
        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            ushort roundnum = CUtility.BytesToByte(msg, ref unpackpos);//前3bit表示第几轮，后5bit表示有几场比赛
            // The low three bits give the zero-based round, stored one-based after the increment,
            // and the high five bits give the match count. 0x2A (00101010) yields num 5 and round
            // 3.
            num = (byte)(roundnum >> 3);
            round = (byte)(roundnum & 0x7);
            ++round;
            size = CUtility.BytesToByte(msg, ref unpackpos);
            stGambles = new stGambleList[size];
            for (byte i = 0; i < size; i++)
            {
                stGambles[i] = new stGambleList();
                unpackpos = stGambles[i].UnPack(msg, unpackpos, round);
            }
        }
    }

    /// <summary>
    /// Same 7-byte body both ways: day, user ID and money.
    /// </summary>
    public class stReqBetMoneyClientCmd : stPaiHangClientCmd
    {
        public byte day;
        public uint user;
        public ushort money;

        public stReqBetMoneyClientCmd()
        {
            gsParam = REQ_BET_MONEY_CLIENT;
        }
        public override void Pack()
        {
            base.Pack();
            mData.Add(day);
            CUtility.uintToBytesList(user, mData);
            CUtility.ushortToBytesList(money, mData);
        }
        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            day = CUtility.BytesToByte(msg, ref unpackpos);
            user = CUtility.BytesTouint(msg, ref unpackpos);
            money = CUtility.BytesToUshort(msg, ref unpackpos);
        }
    }

    public class stQiaoQiaoHua
    {
        public uint zone;
        public string userName;
        public string word;
    };

    /// <summary>
    /// Each entry is a zone, a 32-byte user name and 128 bytes of text, 164 bytes. Pack loops num
    /// times over info, so info must hold at least num entries.
    /// </summary>
    public class stReqSecretListClinetCmd : stPaiHangClientCmd
    {
        public byte op;
        public byte num;
        public stQiaoQiaoHua[] info;

        public stReqSecretListClinetCmd()
        {
            gsParam = REQ_SECRET_LIST_CLIENT;
            num = 0;
            op = 0;
        }
        public override void Pack()
        {
            base.Pack();
            mData.Add(op);
            mData.Add(num);
            for (byte i = 0; i < num; i++)
            {
                CUtility.uintToBytesList(info[i].zone, mData);
                CUtility.stringToBytesList(info[i].userName, mData, 32);
                CUtility.stringToBytesList(info[i].word, mData, 128);
            }
        }
        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            op = msg[unpackpos];
            unpackpos += 1;
            num = msg[unpackpos];
            unpackpos += 1;
            info = new stQiaoQiaoHua[num];
            for (int i = 0; i < num; i++)
            {
                info[i] = new stQiaoQiaoHua();
                info[i].zone = CUtility.BytesTouint(msg, ref unpackpos);
                info[i].userName = CUtility.BytesToString(msg, ref unpackpos, 32);
                info[i].word = CUtility.BytesToString(msg, ref unpackpos, 128);
            }
        }
    }

    public enum eGuoZhanNpcState
    {
        GuoZhanNpc_State1 = 0,
        GuoZhanNpc_State2 = 1,
    };

    /// <summary>
    /// Twenty-five bytes: two IDs, current and max HP as 8-byte values, and a state byte.
    /// </summary>
    public class stGuoZhanNpcInfo
    {
        public uint id;
        public uint npcid;
        public ulong curHp;
        public ulong maxHp;
        public byte state;

        public stGuoZhanNpcInfo() { }
        public int UnPack(byte[] msg, int pos)
        {
            int nextpos = pos;
            id = CUtility.BytesTouint(msg, nextpos);
            nextpos += 4;
            npcid = CUtility.BytesTouint(msg, nextpos);
            nextpos += 4;
            curHp = CUtility.BytesToULong(msg, nextpos);
            nextpos += 8;
            maxHp = CUtility.BytesToULong(msg, nextpos);
            nextpos += 8;
            state = msg[nextpos];
            nextpos += 1;
            return nextpos;
        }
    };

    /// <summary>
    /// The NPC array always has two slots and UnPack always reads two records; there is no count on
    /// the wire.
    /// </summary>
    public class stGuoZhanInfoClientCmd : stMapScreenClientCmd
    {
        public byte campID;
        public ushort keepDefTime;
        public ushort keepDefMaxTime;
        public stGuoZhanNpcInfo[] info = new stGuoZhanNpcInfo[2];

        public stGuoZhanInfoClientCmd()
        {
            gsParam = GUO_ZHAN_INFO_CLIENT;
        }
        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            campID = msg[unpackpos];
            unpackpos += 1;
            keepDefTime = CUtility.BytesToUshort(msg, unpackpos);
            unpackpos += 2;
            keepDefMaxTime = CUtility.BytesToUshort(msg, unpackpos);
            unpackpos += 2;
            for (int i = 0; i < info.Length; ++i)
            {
                info[i] = new stGuoZhanNpcInfo();
                unpackpos = info[i].UnPack(msg, unpackpos);
            }
        }
    };

    public enum eProgressRet
    {
        eProgressRet_ok = 0,
        eProgressRet_pok = 1,
        eProgressRet_stop = 2,
        eProgressRet_invalid = 3,
    };

    /// <summary>
    /// Eleven-byte body: npc ID, ret byte, user ID and needTime. ret defaults to
    /// eProgressRet_invalid until a reply has been read.
    /// </summary>
    public class stRetProgressBarClientCmd : stMapScreenClientCmd
    {
        public uint npcid;
        public byte ret;
        public uint userID;
        public ushort needTime;//需要的采集时间

        public stRetProgressBarClientCmd()
        {
            gsParam = RET_PROGRESS_BAR_CLIENT;
            npcid = userID = 0;
            ret = (byte)eProgressRet.eProgressRet_invalid;
        }
        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            npcid = CUtility.BytesTouint(msg, unpackpos);
            unpackpos += 4;
            ret = msg[unpackpos];
            unpackpos += 1;
            userID = CUtility.BytesTouint(msg, unpackpos);
            unpackpos += 4;
            needTime = CUtility.BytesToUshort(msg, unpackpos);
            unpackpos += 2;
        }
    };

    enum eUserFight
    {
        eUserFight_begin = 1,
        eUserFight_end = 2,
    };

    enum eUserPk
    {
        eUserPk_ask = 1,
        eUserPk_answer = 2,
        eUserPk_del = 3,
        eUserPk_online = 4,//用户上线了
    };

    /// <summary>
    /// Duel request and answer share a 74-byte body both ways: action, ret, asking ID, 32-byte
    /// asking name, answering ID, 32-byte answering name.
    /// </summary>
    public class stUserPkReqClientCmd : stMapScreenClientCmd
    {
        public byte action;
        public byte ret;
        public uint askID;
        public string askName;
        public uint answerID;
        public string answerName;

        public stUserPkReqClientCmd()
        {
            gsParam = USER_PK_REQ_CLIENT ;
            askID = answerID = ret = action = 0;
        }
        public override void Pack()
        {
            base.Pack();
            mData.Add(action);
            mData.Add(ret);
            CUtility.uintToBytesList(askID, mData);
            byte[] nameBytes = new byte[32];
            CUtility.StringToTdrBytesDefault(nameBytes, askName);
            CUtility.BytesToBytesList(nameBytes, mData);
            CUtility.uintToBytesList(answerID, mData);
            byte[] aNameBytes = new byte[32];
            CUtility.StringToTdrBytesDefault(aNameBytes, answerName);
            CUtility.BytesToBytesList(aNameBytes, mData);
        }
        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            action = msg[unpackpos];
            unpackpos += 1;
            ret = msg[unpackpos];
            unpackpos += 1;
            askID = CUtility.BytesTouint(msg, unpackpos);
            unpackpos += 4;
            askName = CUtility.BytesToString(msg, (int)unpackpos, 32);
            unpackpos += 32;
            answerID = CUtility.BytesTouint(msg, unpackpos);
            unpackpos += 4;
            answerName = CUtility.BytesToString(msg, (int)unpackpos, 32);
            unpackpos += 32;
        }
    };

    public class stUserFightStateClientCmd : stMapScreenClientCmd
    {
        public byte fight;//0 cancel fight,1 set fight
        public stUserFightStateClientCmd()
        {
            gsParam = USER_FIGHT_STATE_CLIENT;
        }
        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            fight = msg[unpackpos];
            unpackpos += 1;
        }
    };

    public class stNpcFightStateClientCmd : stMapScreenClientCmd
    {
        public byte fight;//0 cancel fight,1 set fight
        public uint npcTempID;
        public stNpcFightStateClientCmd()
        {
            gsParam = NPC_FIGHT_STATE_CLIENT;
        }
        /// <summary>
        /// Body is the fight byte followed by the NPC's temp ID, read with a ref reader.
        /// </summary>
        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            fight = msg[unpackpos];
            unpackpos += 1;
            npcTempID = CUtility.BytesTouint(msg, ref unpackpos);
        }
    };

    public class stXianLvGoToClientCmd : stMapScreenClientCmd
    {
        public byte op;//0 cancel goto,1 set goto
        public stXianLvGoToClientCmd()
        {
            gsParam = XIAN_LV_GOTO_CLIENT;
            op = 1;
        }
        public override void Pack()
        {
            base.Pack();
            mData.Add(op);
        }
        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            op = msg[unpackpos];
            unpackpos += 1;
        }
    };

    public enum eMapWay
    {
        eMapWay_list = 0,
        eMapWay_set1 = 1,
        eMapWay_set2 = 2,
        eMapWay_set3 = 3,
        eMapWay_set4 = 4,
        eMapWay_set5 = 5,
        eMapWay_set6 = 6,
        eMapWay_set7 = 7,
        eMapWay_set8 = 8,
        eMapWay_set9 = 9,
    };

    public class stMapWayInfo
    {
        public byte mapID;
        public string mapName;
        public float x;
        public float y;
        public float z;
        public stMapWayInfo()
        { }
    };

    /// <summary>
    /// Each way point is a map ID byte, a 32-byte name and three floats, 45 bytes.
    /// </summary>
    public class stMapWayListClientCmd : stMapScreenClientCmd
    {
        public byte op;
        public byte num;
        public stMapWayInfo[] info;

        public stMapWayListClientCmd()
        {
            gsParam = MAP_WAY_LIST;
        }
        public override void Pack()
        {
            base.Pack();
            mData.Add(op);
            mData.Add(num);
            // Pack writes num as set but loops over info.Length, so callers keep the two equal.
            for (int i = 0; i < info.Length; ++i)
            {
                mData.Add(info[i].mapID);
                CUtility.stringToBytesList(info[i].mapName, mData, 32);
                CUtility.floatToBytesList(info[i].x, mData);
                CUtility.floatToBytesList(info[i].y, mData);
                CUtility.floatToBytesList(info[i].z, mData);
            }
        }
        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            op = msg[unpackpos];
            unpackpos += 1;
            num = msg[unpackpos];
            unpackpos += 1;
            info = new stMapWayInfo[num];
            for (int i = 0; i < num; ++i)
            {
                info[i] = new stMapWayInfo();
                info[i].mapID = msg[unpackpos];
                unpackpos += 1;
                info[i].mapName = CUtility.BytesToString(msg, ref unpackpos, 32);
                info[i].x = CUtility.BytesTofloat(msg, ref unpackpos);
                info[i].y = CUtility.BytesTofloat(msg, ref unpackpos);
                info[i].z = CUtility.BytesTofloat(msg, ref unpackpos);
            }
        }
    };

    public class stPlayQuestProtectClientCmd : stMapScreenClientCmd
    {
        public byte start;//0结束保护，1开始保护
        public stPlayQuestProtectClientCmd()
        {
            gsParam = PLAY_QUEST_PROTECT;
        }
        public override void Pack()
        {
            base.Pack();
            mData.Add(start);
        }
        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            start = msg[unpackpos];
            unpackpos += 1;
        }
    };

    public class stZhanShenHpClientCmd : stMapScreenClientCmd
    {
        public uint npcTempID;//临时ID
        public ulong hp;//血量
        public stZhanShenHpClientCmd()
        {
            gsParam = ZHAN_SHEN_HP;
        }
        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            npcTempID = CUtility.BytesTouint(msg, ref unpackpos);
            hp = CUtility.BytesToULong(msg, ref unpackpos);
        }
    };

    /// <summary>
    /// Five bytes per entry in stElementListClientCmd: npcID, pos, isDie and isNote.
    /// </summary>
    public class stElementInfo
    {
        public ushort npcID;
        public byte pos;
        public byte isDie;
        public byte isNote;//是否翻过面，0：没有翻过，1翻过

        public stElementInfo() { }
        public stElementInfo(byte die, ushort id)
        {
            isDie = die;
            npcID = id;
        }
    };

    /// <summary>
    /// A 6-byte header (action, score, totalscore, step), then a count byte and that many 5-byte
    /// entries.
    /// </summary>
    public class stElementListClientCmd : stMapScreenClientCmd
    {
        public byte action;//0更新1buf
        public ushort score;
        public ushort totalscore;
        public byte step;//当前是第几步
        public byte num;
        public stElementInfo[] info;

        public stElementListClientCmd()
        {
            gsParam = ELEMENT_LIST;
            num = 0;
        }
        public override void Pack()
        {
            base.Pack();
            mData.Add(action);
            CUtility.ushortToBytesList(score, mData);
            CUtility.ushortToBytesList(totalscore, mData);
            mData.Add(step);
            // Pack stops after step when info is null, empty or starts with a null entry, so no
            // count byte is sent in that case. Otherwise num is recomputed from info.Length before
            // writing.
            if (info == null || info.Length == 0 || info[0] == null)
                return;
            num = (byte)info.Length;
            mData.Add(num);
            for (byte i = 0; i < num; ++i)
            {
                CUtility.ushortToBytesList(info[i].npcID, mData);
                mData.Add(info[i].pos);
                mData.Add(info[i].isDie);
                mData.Add(info[i].isNote);
            }
        }
        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            action = msg[unpackpos];
            unpackpos += 1;
            score = CUtility.BytesToUshort(msg, ref unpackpos);
            totalscore = CUtility.BytesToUshort(msg, ref unpackpos);
            step = msg[unpackpos];
            unpackpos += 1;
            num = msg[unpackpos];
            unpackpos += 1;
            info = new stElementInfo[num];
            for (byte i = 0; i < num; ++i)
            {
                info[i] = new stElementInfo();
                info[i].npcID = CUtility.BytesToUshort(msg, ref unpackpos);
                info[i].pos = msg[unpackpos];
                unpackpos += 1;
                info[i].isDie = msg[unpackpos];
                unpackpos += 1;
                info[i].isNote = msg[unpackpos];
                unpackpos += 1;
            }
        }
    };

    /// <summary>
    /// Weather event of 28 bytes; x and y are signed, the other fields unsigned.
    /// </summary>
    public class stTianQi
    {
        public ushort id;
        public ushort type;//1 天气事件
        public uint createTime;
        public uint lastTime;
        public int x;
        public int y;
        public uint XLen;
        public uint YLen;

        public stTianQi()
        {
            id = type = 0;
            createTime = lastTime = 0;
            XLen = YLen = 0;
            x = y = 0;
        }
        public int UnPack(byte[] msg, int pos)
        {
            int nextpos = pos;
            id = CUtility.BytesToUshort(msg, nextpos);
            nextpos += 2;
            type = CUtility.BytesToUshort(msg, nextpos);
            nextpos += 2;
            createTime = CUtility.BytesTouint(msg, nextpos);
            nextpos += 4;
            lastTime = CUtility.BytesTouint(msg, nextpos);
            nextpos += 4;
            x = CUtility.BytesToint(msg, nextpos);
            nextpos += 4;
            y = CUtility.BytesToint(msg, nextpos);
            nextpos += 4;
            XLen = CUtility.BytesTouint(msg, nextpos);
            nextpos += 4;
            YLen = CUtility.BytesTouint(msg, nextpos);
            nextpos += 4;
            return nextpos;
        }
    };

    public class stTianQiClientCmd : MapDataClientCmd.stDataUserCmd
    {
        public ushort num;
        public stTianQi[] info;

        public stTianQiClientCmd()
        {
            gsParam = TIAN_QI_CLIENT;
            num = 0;
        }
        /// <summary>
        /// Receives a ushort count and that many 28-byte stTianQi records.
        /// </summary>
        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            num = CUtility.BytesToUshort(msg, unpackpos);
            unpackpos += 2;
            info = new stTianQi[num];
            for (int i = 0; i < num; ++i)
            {
                info[i] = new stTianQi();
                unpackpos = info[i].UnPack(msg, unpackpos);
            }
        }
    };

    /// <summary>
    /// Send-only, with gsParam 59 (the value of both SELECTED_HPMP_PROPERTY_MOBILE_CLIENT and
    /// CHANGE_PROFESSION). The body is the new profession ushort and the type byte.
    /// </summary>
    public class stChangeProfessionClientCmd : stDataUserCmd
    {
        public ushort newProfession;
        public byte type; //0 ,profession; 1 , body

        public stChangeProfessionClientCmd()
        {
            gsParam = SELECTED_HPMP_PROPERTY_MOBILE_CLIENT;
        }

        public override void Pack()
        {
            base.Pack();
            CUtility.ushortToBytesList(newProfession, mData);
            mData.Add(type);
        }
    }

    /// <summary>
    /// Kept in GlobalData.mobaRole and refilled by stMobaUserDataClientCmd, which splits skills
    /// into passive and active lists.
    /// </summary>
    public class stMobaUserData
    {
        public UInt16 money;
        public UInt16 exp;
        public byte lv;
        public byte tpoint; // get by level = 4*lv
        public byte spoint; // get by tpoint ,1:2 
        public List<ItemClientCmd.stSkillInfo> pSkillInfo;
        public List<ItemClientCmd.stSkillInfo> aSkillInfo;

        public stMobaUserData()
        {
            pSkillInfo = new List<ItemClientCmd.stSkillInfo>();
            aSkillInfo = new List<ItemClientCmd.stSkillInfo>();
        }
    };

    /// <summary>
    /// Writes into the existing GlobalData.mobaRole and related UI instead of keeping its own copy
    /// of the data.
    /// </summary>
    public class stMobaUserDataClientCmd : stDataUserCmd
    {
        public stMobaUserDataClientCmd()
        {
            gsParam = MOBA_USER_DATA;
        }

        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            MapDataClientCmd.stMobaUserData moba = GlobalData.GetInstance.mobaRole;
            // Without a mobaRole the message is dropped before any body byte is read.
            if(moba == null) return;
            moba.lv = msg[unpackpos];
            unpackpos++;
            moba.tpoint = msg[unpackpos];
            unpackpos++;
            moba.spoint = msg[unpackpos];
            unpackpos++;
            UInt16 num = CUtility.BytesToUshort(msg, ref unpackpos);
            // A skill count of 0 returns before the lists are cleared, so earlier skills stay and
            // the layer is not refreshed.
            if(num <= 0) return;

            moba.aSkillInfo.Clear();
            moba.pSkillInfo.Clear();
            for (int i = 0; i < num; i++)
            {
                ItemClientCmd.stSkillInfo skill = new ItemClientCmd.stSkillInfo();

                skill.dwSkillID = CUtility.BytesToUshort(msg, ref unpackpos);
                skill.wdLevel = msg[unpackpos];
                unpackpos++;
                // One byte holds two values: inUse in the low nibble and hangType in the high
                // nibble, so 0x21 gives inUse 1 and hangType 2.
                byte type_state = msg[unpackpos];
                unpackpos++;
                skill.inUse = (byte)(type_state & 0x0f);
                skill.hangType = (byte)(type_state >> 4);
                System.UInt32 time = CUtility.BytesTouint(msg, ref unpackpos);
                // The remaining time arrives in milliseconds and becomes an absolute Unity time:
                // 1500 read at Time.time 10 gives canUseTime 11.5.
                skill.canUseTime = UnityEngine.Time.time + 0.001f * (float)time ;

                Debug.Log ("skill.dwSkillID="+skill.dwSkillID.ToString ()+",  skill.wdLevel=" + skill.wdLevel.ToString() );
                // ID ranges pick the destination. 9901 and up go to MobaLayer.dictSkillInfo and
                // refresh skillIndex3's cooldown when the IDs match; 1001 to 9900 go to the active
                // list and keySkill; 1000 and below go to the passive list.
                if (9901 <= skill.dwSkillID)//攻击技能
                {
                    MobaLayer.dictSkillInfo[skill.dwSkillID] = skill;
					
					if(MobaLayer.skillIndex3 != null && MobaLayer.skillIndex3.id == skill.dwSkillID)
					{
						MobaLayer.skillIndex3.canUseTime = skill.canUseTime;
						MobaLayer.skillIndex3.canUseTimeTip = true;
					}
				    
                }
                else if (skill.dwSkillID > 1000)
                {
                    moba.aSkillInfo.Add(skill);
                    GlobalData.GetInstance.UpdateKeySkill(skill, GlobalData.GetInstance.keySkill, true);
                }
                else moba.pSkillInfo.Add(skill);
            }
            // Active skills are sorted by ID, so their order does not depend on arrival order;
            // passive skills keep the order received.
            moba.aSkillInfo.Sort((ItemClientCmd.stSkillInfo a, ItemClientCmd.stSkillInfo b)=> { return a.dwSkillID.CompareTo(b.dwSkillID); });
            MobaLayer mlayer = GlobalBehaviour.GetInstance.GetUILayer<MobaLayer>();
            if (mlayer != null) mlayer.UpdateSkill();
        }
    };

    public class stMobaSkillUpClientCmd : stDataUserCmd
    {
        public byte type;
        public uint skill;

        public stMobaSkillUpClientCmd()
        {
            gsParam = MOBA_SKILL_UP;
            type = 0;
        }

        /// <summary>
        /// Both directions carry a type byte, then a 4-byte skill ID.
        /// </summary>
        public override void Pack()
        {
            base.Pack();
            mData.Add(type);
            CUtility.uintToBytesList(skill, mData);
        }

        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            type = msg[unpackpos];
            unpackpos++;
            skill = CUtility.BytesTouint(msg, ref unpackpos);
        }
    };

    public class stMobaAbandonBattle : stDataUserCmd
    {
        public string name;
        public uint endTime;
        public byte ret;//是否有人放弃。1有人放弃，0 无人放弃

        public stMobaAbandonBattle()
        {
            gsParam = MOBA_ABANDON_BATTLE;
        }

        /// <summary>
        /// Body is a 32-byte name, a 4-byte end time and the ret byte.
        /// </summary>
        public override void Pack()
        {
            base.Pack();
            CUtility.stringToBytesList(name, mData, 32);
            CUtility.uintToBytesList(endTime, mData);
            mData.Add(ret);
        }

        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            name = CUtility.BytesToString(msg, ref unpackpos, 32);
            endTime = CUtility.BytesTouint(msg, ref unpackpos);
            ret = msg[unpackpos];
        }
    };

    public class stMobaCureClientCmd : stDataUserCmd
    {
        public byte type; //0请求治疗，1治疗成功，2治疗失败
        public stMobaCureClientCmd()
        {
            gsParam = MOBA_CURE_CMD;
        }

        public override void Pack()
        {
            base.Pack();
            mData.Add(type);
        }

        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            type = msg[unpackpos];
            unpackpos++;
        }
    };

    public class stMobaFactionClientCmd : stDataUserCmd
    {
        public byte faction;

        public stMobaFactionClientCmd()
        {
            gsParam = MOBA_FACTION_CMD;
        }

        public override void Pack()
        {
            base.Pack();
            mData.Add(faction);
        }

        /// <summary>
        /// Reads one byte and reacts at once. A non-zero faction selects a hero, stores it and
        /// announces it by speech; 0 announces failure.
        /// </summary>
        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            faction = msg[unpackpos];
            if (faction > 0)
            {
                // Values under 100 are doubled before the hero-table lookup: faction 3 looks up
                // hero 6, while 120 is used as is.
                if (faction < 100) faction *= 2;
                string name = CTableManagerSys.GetCardHero(faction).strName;
                GlobalData.GetInstance.mobaHeroSelect = faction;
                GlobalBehaviour.GetInstance.PlayTts("已切换为" + name, name + " has been select.", null);
            }
            else
            {
                GlobalBehaviour.GetInstance.PlayTts("切换角色失败", "Changing role failed", null);
            }
        }
    }

    public class stMobaEnemyUserDataClientCmd : stDataUserCmd
    {
        public uint[] info;

        public stMobaEnemyUserDataClientCmd()
        {
            gsParam = MOBA_ENEMY_USER_DATA;
        }

        /// <summary>
        /// Exactly five uints, with no count prefix.
        /// </summary>
        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            info = new uint[5];
            for (byte i = 0; i < 5; i++)
            {
                info[i] = CUtility.BytesTouint(msg, ref unpackpos);
            }
        }
    };

    public class stMobaHeroListDataClientCmd : stDataUserCmd
    {
        public uint info;
        public byte id;

        public stMobaHeroListDataClientCmd()
        {
            gsParam = MOBA_HERO_LIST_DATA;
        }

        /// <summary>
        /// Reads the lock word and the selected hero, applies the same under-100 doubling as
        /// stMobaFactionClientCmd, and stores both in GlobalData.
        /// </summary>
        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            info = CUtility.BytesTouint(msg, ref unpackpos);
            id = CUtility.BytesToByte(msg, ref unpackpos);
            if (id < 100) id *= 2;
            GlobalData.GetInstance.mobaHeroLockInfo = (int)info;
            GlobalData.GetInstance.mobaHeroSelect = id;
        }
    };

    public class stMobaHeroUnlockDataClientCmd : stDataUserCmd
    {
        public byte type;
        public byte id;

        public stMobaHeroUnlockDataClientCmd()
        {
            gsParam = MOBA_HERO_UNLOCK_DATA;
        }

        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            type = CUtility.BytesToByte(msg, ref unpackpos);                    //英雄类型，0：非英雄，1：英雄
            id = CUtility.BytesToByte(msg, ref unpackpos);                      //英雄类型为1时为英雄id，其他为0
            // Sets one bit of the lock word counted from hero id 0x65: id 0x65 sets bit 0 and id
            // 0x67 sets bit 2 (value 4). The OR keeps bits already set.
            GlobalData.GetInstance.mobaHeroLockInfo |= (1 << (id - 0x65));
            GlobalBehaviour.GetInstance.PlayMsgTts("解锁成功", "Unlock success", null);
            MobaShowHeroLayer include = GlobalBehaviour.GetInstance.GetUILayer<MobaShowHeroLayer>();
            if (include != null) include.OnUnlockHeroSucess();
        }

        public override void Pack()
        {
            base.Pack();
            mData.Add(type);
            mData.Add(id);
        }
    };

    internal class stMengHuaiJianAddArrowTowerClientCmd : stDataUserCmd
    {
        internal stMengHuaiJianAddArrowTowerClientCmd()
        {
            gsParam = MapDataClientCmd.MENG_HUAI_JIAN_ADD_ARROWN_TOWER;
        }
    }

    internal class stMengHuaiJianArrowTowerInfoClientCmd : stDataUserCmd
    {
        internal uint idNpcTemp;
        internal ushort idSkillNormal;
        internal ushort[] arrSkillPassive;

        internal stMengHuaiJianArrowTowerInfoClientCmd()
        {
            gsParam = MapDataClientCmd.MENG_HUAI_JIAN_ARROW_TOWER_INFO;
        }

        /// <summary>
        /// Body is the tower's temp ID, its normal skill ID and exactly five passive skill IDs.
        /// </summary>
        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            idNpcTemp = CUtility.BytesToUintRef(msg, ref unpackpos);
            idSkillNormal = CUtility.BytesToUshortRef(msg, ref unpackpos);
            arrSkillPassive = new ushort[5];
            for (int i = 0; i < 5; i++)
            {
                arrSkillPassive[i] = CUtility.BytesToUshortRef(msg, ref unpackpos);
            }
        }
    }

    internal class stMengHuaiJianArrowTowerLevelUpClientCmd : stDataUserCmd
    {
        internal uint idNpcTemp;
        internal stMengHuaiJianArrowTowerLevelUpClientCmd()
        {
            gsParam = MapDataClientCmd.MENG_HUAI_JIAN_ARROW_TOWER_LEVEL_UP;
        }

        /// <summary>
        /// Both the level-up message and the learn-skill message below send the tower's temp ID;
        /// learn-skill adds the skill ID.
        /// </summary>
        public override void Pack()
        {
            base.Pack();
            CUtility.uintToBytesList(idNpcTemp, mData);
        }

        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            idNpcTemp = CUtility.BytesToUintRef(msg, ref unpackpos);
        }
    }

    internal class stMengHuaiJianArrowTowerLearnSkillClientCmd : stDataUserCmd
    {
        internal uint idNpcTemp;
        internal uint idSkillLearn;
        internal stMengHuaiJianArrowTowerLearnSkillClientCmd()
        {
            gsParam = MapDataClientCmd.MENG_HUAI_JIAN_ARROW_TOWER_LEARN_SKILL;
        }

        public override void Pack()
        {
            base.Pack();
            CUtility.uintToBytesList(idNpcTemp, mData);
            CUtility.uintToBytesList(idSkillLearn, mData);
        }

        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            idNpcTemp = CUtility.BytesToUintRef(msg, ref unpackpos);
            idSkillLearn = CUtility.BytesToUintRef(msg, ref unpackpos);
        }
    }

    internal class stMazeClientCmd : stDataUserCmd
    {
        internal const byte WALL_ARR_SIZE = 9;
        internal const byte WALL_ARR_COUNT = 4;
        internal UInt16[][] arrWall = new UInt16[WALL_ARR_COUNT][];

        internal stMazeClientCmd()
        {
            gsParam = MapDataClientCmd.MAZE_WALL;
        }

        /// <summary>
        /// Reads four rows of nine ushorts back to back. Both sizes are constants here and are not
        /// sent on the wire.
        /// </summary>
        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            for (int i = 0; i < WALL_ARR_COUNT; i++)
            {
                arrWall[i] = CUtility.BytesToUshortArrRef(msg, ref unpackpos, WALL_ARR_SIZE);
            }
        }
    }

    /// <summary>
    /// Generic receiver for protobuf-net bodies: a 2-byte length, then that many bytes deserialized
    /// as T. Subclasses only pass their gsParam to the constructor.
    /// </summary>
    internal class stProtobufClientCmd<T> : stDataUserCmd
    {
        internal T protobuf;

        internal stProtobufClientCmd(byte param)
        {
            gsParam = param;
        }
        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            UInt16 len = CUtility.BytesToUshortRef(msg, ref unpackpos);
            byte[] arrBuf = CUtility.BytesToBytesRef(msg, ref unpackpos, len);
            // Only the sliced bytes are wrapped in the stream, so any data after them does not
            // reach the deserializer.
            this.protobuf = Serializer.Deserialize<T>(new MemoryStream(arrBuf));
        }
    }

    internal class stMobaHeroSelectedListClientCmd : stProtobufClientCmd<MobaSelectHero>
    {
        /// <summary>
        /// Binds MobaSelectHero to MOBA_HERO_SELECTED_LIST; the three classes below bind their
        /// types the same way.
        /// </summary>
        internal stMobaHeroSelectedListClientCmd() : base(MapDataClientCmd.MOBA_HERO_SELECTED_LIST) { }
    }

    internal class stBuildBridgeClientCmd : stProtobufClientCmd<BuildBridge>
    {
        internal stBuildBridgeClientCmd() : base(MapDataClientCmd.BUILD_BRIDGE) { }
    }

    internal class stOthersClientCmd : stProtobufClientCmd<OthersSave>
    {
        internal stOthersClientCmd() : base(MapDataClientCmd.OTHERS) { }
    }

    internal class stMobaMentalSkillClientCmd : stProtobufClientCmd<MobaMentalSkillsClient>
    {
        internal stMobaMentalSkillClientCmd() : base(MapDataClientCmd.MOBA_MENTAL_SKILL) { }
    }

    /// <summary>
    /// A 33-byte name, camp byte, signed 2-byte score, then three ushort counters. pos is a local
    /// copy, so the caller takes the returned offset.
    /// </summary>
    public class stMobaDamUserInfo
    {
        public string playerName;
        public byte campID;
        public Int16 getScore;
        public UInt16 totalKill;
        public UInt16 totalDeath;
        public UInt16 totalHelpKill;

        public int UnPack(byte[] msg, int pos)
        {
            this.playerName = CUtility.BytesToString(msg, pos, 33);
            pos += 33;
            this.campID = CUtility.BytesToByte(msg, ref pos);
            this.getScore = CUtility.BytesToshort(msg, ref pos);
            this.totalKill = CUtility.BytesToUshort(msg, pos);
            pos += 2;
            this.totalDeath = CUtility.BytesToUshort(msg, pos);
            pos += 2;
            this.totalHelpKill = CUtility.BytesToUshort(msg, pos);
            pos += 2;
            return pos;
        }
    };

    /// <summary>
    /// Pack sends a single zero byte as the body. UnPack reads a count byte and that many
    /// stMobaDamUserInfo records.
    /// </summary>
    public class stMobaDamUserClientCmd : stDataUserCmd
    {
        public byte userNum;
        public stMobaDamUserInfo[] userInfo;

        public stMobaDamUserClientCmd()
        {
            gsParam = MOBA_DAM_USER_CLIENT;
            userNum = 0;
        }

        public override void Pack()
        {
            base.Pack();
            mData.Add(0);
        }
        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            userNum = msg[unpackpos];
            unpackpos += 1;

            this.userInfo = new stMobaDamUserInfo[userNum];
            for (int i = 0; i < userNum; i++)
            {
                userInfo[i] = new stMobaDamUserInfo();
                unpackpos = userInfo[i].UnPack(msg, unpackpos);
            }
        }
    };

    public enum eSetUserData
    {
        eSetUserData_daoguo = 0,
        eSetUserData_lingshi = 1,
        eSetUserData_freerelive = 2,
        eSetUserData_vipGiveMoney = 3,
        eSetUserData_vipMoney = 4,
        eSetUserData_skillPoint = 5,
        eSetUserData_tongbao = 6,
        eSetUserData_dailyscore = 7,
        eSetUserData_dazhuanpan = 8,
        eSetUserData_timersocre = 9,
        eSetUserData_allzhuanpan = 10,
        eSetUserData_battlehonor = 11,
        eSetUserData_vip = 12,
        eSetUserData_money = 13,
        eSetUserData_card = 14,
        eSetUserData_ticket = 15,
        eSetUserData_daymoney = 16,
        eSetUserData_horseexp = 17,
        eSetUserData_skillPointTime = 18,
        eSetUserData_monthmoney = 19,
        eSetUserData_cardBoxNum = 20,
        eSetUserData_cardBoxTime = 21,
        eSetUserData_moneyBoxTime = 22,
        eSetUserData_arenascore = 23,
        eSetUserData_unionscore = 24,
        eSetUserData_huoli = 25,
        eSetUserData_bossscore = 26,
        eSetUserData_weekTimerScore = 27,
        eSetUserData_weekBossScore = 28,
        eSetUserData_zuanShiReset = 29,
        eSetUserData_vipShop = 30,
        eSetUserData_platMoney = 31,
        eSetUserData_onlineTime = 32,
        eSetUserData_dayCost = 33,
        eSetUserData_pay = 34,
        eSetUserData_timePay = 35,
        eSetUserData_timeCost = 36,
        eSetUserData_changeName = 37,
        eSetUserData_BureaucratFightCount = 38,
        eSetUserData_BuyBureaucratFightCount = 39,
        eSetUserData_onlinetimeforreward = 40,
        eSetUserData_safeTime = 41,
        eSetUserData_totalHuoYue = 42,
        eSetUserData_petPackNum = 43,
        eSetUserData_horsePackNum = 44,
        eSetUserData_defaultPet = 45,
        eSetUserData_defaultHorse = 46,
        eSetUserData_jingJieLevel = 47,
        eSetUserData_dailyExp = 48,
        eSetUserData_dailyMax = 49,
        eSetUserData_curLevelMax = 50,
        eSetUserData_nextLevelChangeDay = 51,
        eSetUserData_resignNum = 52,
        eSetUserData_signNum = 53,
        eSetUserData_achievement = 54,
        eSetUserData_dailyVipMoney = 55,
        eSetUserData_activityVipMoney = 56,
        eSetUserData_xiayi = 57,
        eSetUserData_studentvalue = 58,
        eSetUserData_curContribute = 59,
        eSetUserData_getBackExp = 60,
        eSetUserData_lastDayMaxExp = 61,
        eSetUserData_offLineExpTime = 62,
        eSetUserData_huanJingScore = 63,
        eSetUserData_tongBaoBan = 64,
        eSetUserData_lingShiBan = 65,
        eSetUserData_summerCheck = 66,
        eSetUserData_huoYueStep = 67,
        eSetUserData_costXianShi = 68,
        eSetUserData_costLingShi = 69,
        eSetUserData_Lantern = 70,
        eSetUserData_jieDanTime = 71,
        eSetUserData_mobaGold = 72,
        eSetUserData_mobaExp = 73,
        eSetUserData_piPeiNum = 74,
        eSetUserData_chuanShi = 75,
        eSetUserData_qiMiaoJieScore = 76,
        eSetUserData_mengHuaiJianGold = 77,
        eSetUserData_mengHuaiJianScore = 78,
        eSetUserData_shengBingExchange = 79,
        eSetUserData_shengBingLevelUp = 80,
        eSetUserData_jingMaiInfo = 81,
        eSetUserData_jingMaiOpenDoor = 82,
        eSetUserData_jingMaiLevelUp = 83,
        eSetUserData_jingMaiValidOpenDoorTimes = 84,
        eSetUserData_shiningAbyssScore = 85,
        eSetUserData_juHunSuoInfo = 86,
        eSetUserData_juHunSuoAddSoulNpc = 87,
        eSetUserData_skate = 88,
        eSetUserData_kongMingDengZhuFuYu = 89,
        eSetUserData_huaDengQuestion = 89,
        eSetUserData_mobaSelectHero = 90,
        eSetUserData_mobaConfirmHero = 91,
        eSetUserData_mobaInvite1v1 = 92,
        eSetUserData_mobaAgree1v1 = 93,
        eSetUserData_statusCaiJi = 94,
        eSetUserData_buildBridgeAward = 95,
        eSetUserData_cardKillHeroList = 96,
        eSetUserData_cardKillBuyHero = 97,
        eSetUserData_cardKillRefreshHeroList = 98,
        eSetUserData_cardKillLuckCard = 99,
        eSetUserData_shenJing = 100,
        eSetUserData_shenShi = 101,
        eSetUserData_unionWarehouseItemList = 102,
        eSetUserData_unionWarehouseBidOk = 103,
        eSetUserData_buyGrowthFund = 104,
        eSetUserData_mobaMentalSkillLearn = 105,
        eSetUserData_mobaMentalSkillLevelDown = 106,
        eSetUserData_tongXinLuBridge = 107,
        eSetUserData_tongXinLuWin = 108,
        eSetUserData_huaDengAnswer = 109,
        eSetUserData_unionPetList = 110,
        eSetUserData_unionPetBuy = 111,
        eSetUserData_unionPetFight = 112,
        eSetUserData_duanLongTanOp = 113,
        eSetUserData_unionPetFightAttribute = 114,
        eSetUserData_movePetToHome = 115,
        eSetUserData_movePetFromHome = 116,
        eSetUserData_xianlvTitle = 117,
        eSetUserData_unionFightMode = 118,
        eSetUserData_playAudio = 119,
        eSetUserData_warSpiritSkillInfo = 120,
        eSetUserData_mobaInvite5v5 = 121,
        eSetUserData_getRecruitmentInfo = 122,
        eSetUserData_maxUserTower = 123,
        eSetUserData_mobaChangeSkill = 124,
        eSetUserData_huanJingScoreTemp = 125,
        eSetUserData_reliveTime = 126,
        eSetUserData_copyStartSec = 127,
    };

    public enum eSkillPosType
    {
        eSkillPosType_none = 0,
        eSkillPosType_change = 1,
        eSkillPosType_profession = 2,
        eSkillPosType_weishou = 3,
    };

    /// <summary>
    /// 客户端请求 stSetTiliDataClientCmd 时的 type（服务器以同名 eSetUserData 回复）
    /// </summary>
    /// <summary>
    /// 帮派相关的 stSetTiliDataClientCmd.type（eSetUserData）
    /// </summary>
    public enum enumSetTiliType
    {
        UNIONWAREHOUSE_LIST = eSetUserData.eSetUserData_unionWarehouseItemList,        // 帮派拍卖行列表
        UNIONPET_LIST = eSetUserData.eSetUserData_unionPetList,                        // 帮会宠物列表
        UNIONPET_BUY = eSetUserData.eSetUserData_unionPetBuy,                          // 召唤帮会宠物
        UNIONPET_FIGHT = eSetUserData.eSetUserData_unionPetFight,                      // 帮会宠物出战
    };

    /// <summary>
    /// 家园宠物的 stSetTiliDataClientCmd.type（eSetUserData）
    /// </summary>
    public enum SetTiliDataType
    {
        eSetTiliDataType_HomePetMoveOutPetIndex = eSetUserData.eSetUserData_movePetFromHome,   // 从家园取出宠物
    };

    /// <summary>
    /// 威势的四项（GlobalData.weishi 的下标）
    /// </summary>
    public enum eWeiShiType
    {
        XD = 0,
        FD = 1,
        WD = 2,
        SD = 3,
    };

    /// <summary>
    /// 八卦（GlobalData.bagua 的下标）
    /// </summary>
    public enum eBaGuaType
    {
        EBAGUATYPE_COUNT = 8,       // 八卦的数量
    };

    public enum eType
    {
        eType_TaixuTime = eSetUserData.eSetUserData_jieDanTime,                         // 太虚幻境剩余修炼时间
        eType_JuHunSuoState = eSetUserData.eSetUserData_juHunSuoInfo,                   // 拘魂锁信息
        eType_LantarnRiddle = eSetUserData.eSetUserData_huaDengQuestion,                // 花灯灯谜
        eType_QianghuaCollecRef = eSetUserData.eSetUserData_statusCaiJi,                // 采集
        eType_LantarnAnswer = eSetUserData.eSetUserData_huaDengAnswer,                  // 花灯答题
        eType_DuanLongTanGet = eSetUserData.eSetUserData_duanLongTanOp,                 // 断龙潭
        eType_UnionPetFightAttribute = eSetUserData.eSetUserData_unionPetFightAttribute,// 帮会宠物属性
    };

    /// <summary>
    /// 数据命令（Gscmd.DATA_CLIENT_CMD）的二级协议号，即各命令类的 gsParam
    /// </summary>
    public enum enumDataMessage
    {
        /// <summary>
        /// Each member equals a data-user constant, so a received gsParam can be cast to this enum
        /// and switched on once gsCmd is known to be the data-user group.
        /// </summary>
        ADDLISTMAINUSERDATA_DATA_CMD = POWER_CHANGE_CLIENT,                             // stPowerChangeClientCmd
        SETHPANDMP_DATA_CMD = SETHPANDMP_DATA_CLIENT,                                   // stSetHPAndMPDataClientCmd
        SETTILI_DATA_CMD = SET_TILI_DATA_CLIENT,                                        // stSetTiliDataClientCmd
        RENAME_DATA_CMD = ROLE_RENAME_CLIENT,                                           // stRoleRenameClientCmd
        MAINUSERDATA_MAPSCREEN_CMD = MAIN_USER_MOBILE_DATA_CLIENT,                      // stMainUserMobileDataClientCmd
        ADDLISTMAINUSERDATAMOBILE_DATA_CMD = POWER_CHANGE_MOBILE_CLIENT,                // stPowerChangeMobileClientCmd
        SETPKDATA_DATA_CMD = SET_PK_DATA_CLIENT,                                        // stSetPKDataClientCmd
        BATCHSETTILI_DATA_CMD = BATCH_SET_TILI_DATA_CLIENT,                             // stBatchSetTiliDataClientCmd
        CONFIRM_WHEATHER_MAPSCREEN_DATA_CMD = 17,                                       // 不处理
        RESERCH_INFO_DATA_CMD = 18,                                                     // 不处理
        CFG_UPDATE_DATA_CMD = 19,                                                       // 不处理
        MOBARESETREQ_DATA_CMD = 20,                                                     // 无消息体
        SETMAPSCREENSIZE_DATA_CMD = MAPSCREENSIZE_DATA_CLIENT,                          // stMapScreenSizeDataClientCmd
        LOADMAPOK_DATA_CMD = LOADMAPOK_DATA_CLIENT,                                     // 地图加载完成（无消息体）
        USERPLATFORM_DATA_CMD = USER_PLATFORM_DATA_CLIENT,                              // stUserPlatformDataClientCmd
        TIANQI_DATA_CMD = TIAN_QI_CLIENT,                                               // stTianQiClientCmd
        CHANGEPROFESSION_DATA_CMD = CHANGE_PROFESSION,                                  // stChangeProfessionClientCmd
        MOBaUSERDATA_DATA_CMD = MOBA_USER_DATA,                                         // stMobaUserDataClientCmd
        MOBASKILLUP_DATA_CMD = MOBA_SKILL_UP,                                           // stMobaSkillUpClientCmd
        MOBAABANDONBATTLE_DATA_CMD = MOBA_ABANDON_BATTLE,                               // stMobaAbandonBattle
        MOBAFACTION_DATA_CMD = MOBA_FACTION_CMD,                                        // stMobaFactionClientCmd
        MOBAHERODATA_DATA_CMD = MOBA_HERO_LIST_DATA,                                    // stMobaHeroListDataClientCmd
        MOBAHEROUNLOCK_DATA_CMD = MOBA_HERO_UNLOCK_DATA,                                // stMobaHeroUnlockDataClientCmd
        MENGHUAJIAN_ARROW_TOWER_INFO_MAPDATA_CMD = MENG_HUAI_JIAN_ARROW_TOWER_INFO,     // stMengHuaiJianArrowTowerInfoClientCmd
        MENGHUAJIAN_ARROW_TOWER_LEVEL_UP_MAPDATA_CMD = MENG_HUAI_JIAN_ARROW_TOWER_LEVEL_UP, // stMengHuaiJianArrowTowerLevelUpClientCmd
        MENGHUAJIAN_ARROW_TOWER_LEARN_SKILL_MAPDATA_CMD = MENG_HUAI_JIAN_ARROW_TOWER_LEARN_SKILL, // stMengHuaiJianArrowTowerLearnSkillClientCmd
        MAZE_DATA_CMD = MAZE_WALL,                                                      // stMazeClientCmd
        MOBA_HERO_SELECTED_DATA_CMD = MOBA_HERO_SELECTED_LIST,                          // stMobaHeroSelectedListClientCmd
        BUILD_BRIDGE_CMD = BUILD_BRIDGE,                                                // stBuildBridgeClientCmd
        OTHERSDATA_DATA_CMD = OTHERS,                                                   // stOthersClientCmd
        MOBAMENTALSKILL_DATA_CMD = MOBA_MENTAL_SKILL,                                   // stMobaMentalSkillClientCmd
        MOBADAMGUSER_DATA_CMD = MOBA_DAM_USER_CLIENT,                                   // stMobaDamUserClientCmd

        // 排行榜命令（Gscmd.PAIHANG_CLIENT_CMD）
        CHAMPIONSHIP_SEASON_INFO = REQ_GAMEBLE_LIST_CLIENT,                             // stReqGambleListClientCmd
        /// <summary>
        /// These last two members carry ranking-group numbers (14 and 15), so they name these
        /// commands only when gsCmd is the ranking group.
        /// </summary>
        CHAMPIONSHIP_SEASON_ADD = REQ_BET_MONEY_CLIENT,                                 // stReqBetMoneyClientCmd
    };

    /// <summary>
    /// 排行榜命令（Gscmd.PAIHANG_CLIENT_CMD）的二级协议号
    /// </summary>
    public enum MAPDATAPROTOCMD
    {
        /// <summary>
        /// Ranking-group members; their values 1, 2, 12, 13 and 16 also occur in the data-user
        /// numbering, so the gsCmd must be checked before casting.
        /// </summary>
        REQ_PAIHANG_CLIENT_INFO = REQ_PAIHANG_CLIENT,                                   // stReqPaiHangClientCmd
        REQ_TITLE_CLIENT_INFO = REQ_TITLE_CLIENT,                                       // stReqTitleClientCmd
        REQ_SET_TITLE_CLIENT = REQ_SET_TITLE,                                           // stReqSetTitleClientCmd
        REQ_SNOW_MAN_CLIENT = REQ_SNOW_MAN_CLEANT,                                      // stReqSnowManClientCmd
        REQ_SECRET_LIST_INFO = REQ_SECRET_LIST_CLIENT,                                  // stReqSecretListClinetCmd
    };

    /// <summary>
    /// 地图命令（Gscmd.MAP_CLIENT_CMD）的二级协议号，即各命令类的 gsParam
    /// </summary>
    public enum enumMapScreenType
    {
        /// <summary>
        /// Map-screen members reuse numbers from the data-user group, such as 11, 51 and 74, so
        /// gsCmd decides which enum a gsParam belongs to.
        /// </summary>
        REMOVEUSER_MAPSCREEN_CMD = REMOVEUSER_MAPSCREEN_CLIENT,                         // stRemoveUserMapScreenClientCmd
        POS_REMOVE_NPC_MAPSCREEN_CMD = REMOVEMAPNPC_MAPSCREEN_CLIENT,                   // stRemoveMapNpcMapScreenClientCmd
        MAPDATA_MAPSCREEN_CMD = MAPDATA_MAPSCREEN_MOBILE_CLIENT,                        // stMapDataMapScreenMobileClientCmd
        RT_SELECTED_HP_MP_MP_MAPSCREEN_CMD = SELECTED_HPMP_PROPERTY_MOBILE_CLIENT,      // stRTSelectedHpMpPropertyMobileClientCmd
        BATCH_REMOVE_NPC_MAPSCREEN_CMD = BATCHREMOVENPC_MAPSCREEN_CLIENT,               // stBatchRemoveNpcMapScreenClientCmd
        BATCH_REMOVE_MAPSCREEN_CMD = BATCHREMOVEUSER_MAPSCREEN_CLIENT,                  // stBatchRemoveUserMapScreenClientCmd
        SET_STATE_MAPSCREEN_CMD = SETSTATE_MAPSCREEN_CLIENT,                            // stSetStateMapScreenClientCmd
        CLEAR_STATE_MAPSCREEN_CMD = CLEARSTATE_MAPSCREEN_CLIENT,                        // stClearStateMapScreenClientCmd
        ADD_MAP_NPCPET_MAPSCREEN_CMD = ADDMAPNPCPET_MAPSCREEN_CLIENT,                   // stAddMapNpcPetMapScreenClientCmd
        ADD_MAP_PET_MAPSCREEN_CMD = ADDMAPPET_MAPSCREEN_CLIENT,                         // stAddMapPetMapScreenClientCmd
        REFRESH_REDNAME_BLACKNAME_MAPSCREEN_CMD = GOODNESS_MAPSCREEN_CLIENT,            // stGoodnessStateMapScreenClientCmd
        ADDUSER_AND_POS_MAPSCREEN_CMD = ADDUSER_AND_POS_MAPSCREEN_STATE_MOBILE_CLIENT,  // stAddUserAndPosMapScreenStateMobileClientCmd
        CHANGE_MAP_USER_POS_MAPSCREEN_CMD = CHANGE_MAP_USER_POS_MAPSCREEN_CLIENT,       // stChangeMapUserPosMapScreenClientCmd
        MAP_NPC_ADD_POS_MAPSCREEN_CMD = ADDMAPNPC_AND_POS_MAPSCREEN_STATE_CLIENT,       // stAddMapNpcAndPosMapScreenStateClientCmd
        DUEL_REQ_MAPSCREEN_SET_CMD = USER_PK_REQ_CLIENT,                                // stUserPkReqClientCmd
        USER_FIGHT_STATE_MAPSCREEN_CMD = USER_FIGHT_STATE_CLIENT,                       // stUserFightStateClientCmd
        NPC_FIGHT_STATE_MAPSCREEN_CMD = NPC_FIGHT_STATE_CLIENT,                         // stNpcFightStateClientCmd
        XIAN_LV_GOTO_MAPSCREEN_CMD = XIAN_LV_GOTO_CLIENT,                               // stXianLvGoToClientCmd
        MAP_WAY_LIST_MAPSCREEN = MAP_WAY_LIST,                                          // stMapWayListClientCmd
        UPDATE_NPC_NAME_MAPSCREEN_CMD = UPDATE_NPC_NAME,                                // stUpdateNpcNameClientCmd
        ZHANGSHEN_HP_MAPSCREEN_CMD = ZHAN_SHEN_HP,                                      // stZhanShenHpClientCmd
        ELEMENT_LIST_MAPSCREEN = ELEMENT_LIST,                                          // stElementListClientCmd
        DRAGON_POS_LIST_MAPSCREEN = DRAGON_LIST,                                        // stDragonListClientCmd
        DRAGON_UP_RET_MAPSCREEN = DRAGON_UP,                                            // stDragonUpClientCmd
        TAOSHADAO_INFO_MAPSCREEN = TAO_SHA_DAO_INFO,                                    // stTaoShaDaoInfoClientCmd
        LING_DI_INFO_MAPSCREEN = LING_DI_ZHENG_DUO_ZHAN_INFO,                           // stLingDiZhengDuoZhanInfoClientCmd
        QIAN_XIAN_INFO_MAPSCREEN = QIAN_XIAN_INFO,                                      // stQianXianInfoClientCmd
        TARGET_CHANGE_MAPSCREEN_CMD = SELECTED_TARGET_CHANGE_CLIENT,                    // stRTSelectedTargetChangeClientCmd
    };
}
