/*
 * Builds and parses the client-side wire messages for pet and mount commands. Every message
 * derives from stPetClientCmd, which fixes the command group at 29 and stores a one-byte
 * sub-command taken from the constants below. Outgoing messages call base.Pack and then append
 * their fields to mData. Incoming messages call base.UnPack and then read their fields from msg at
 * unpackpos, moving it forward field by field, so each class's Pack and UnPack must keep the same
 * order and widths. stPetData parses one fixed-size pet record and returns the next offset, and
 * two messages carry a length-prefixed protobuf-net payload.
 */
using UnityEngine;


public class PetClientCmd
{
	public const byte SETAI_PET_CLIENT           =	 1 ; //设定宠物AI改变宠物的行为
	/// <summary>
	/// PET_SKILL_NUM and TIAN_FU_SKILL_NUM are array sizes rather than sub-command ids. They fix
	/// how many skill slots stPetData reads, and therefore the size of each pet record.
	/// </summary>
	public const byte PET_SKILL_NUM = 4;
	public const byte TIAN_FU_SKILL_NUM = 3; // 天赋技能
	public const byte REQUESTDATA_PET_CLIENT     =	 2;	//请求宠物数据
	public const byte REFRESHDATA_PET_CLIENT     =	 3;	//刷新宠物数据
	public const byte CHANGENAME_PET_CLIENT      =	 4;	//宠物改名
	public const byte DELPET_PET_CLIENT          =	 6;	//删除宠物
	internal const byte REFRESHDATA_2021_PET_CLIENT = 7; // 新宠物刷新
	internal const byte CALL_PET_SHORTCUT_KEY = 8; // 宠物栏快捷键
	internal const byte CALL_PET_ATTR = 9; // 宠物属性
	internal const byte PUT_UP_PET = 10; // 宠物实例放下收回
	public const byte SETTARGET_PET_CLIENT       =	 11;  //设置宝宝的target  ATTACK_PET_TARGET || COLLECT_PET_TARGET
	public const byte HP_EXP_PET_CLIENT          =   12; //宠物精气和经验值
	internal const byte RESET_TALENTS_PET_CLIENT = 13; // 重置资质
	internal const byte USE_YUSHOU_SKILL_PET_CLIENT = 14; // 使用御兽符
	internal const byte SWITCH_CHARACTER_PET_CLIENT = 15; // 更改性格
	internal const byte EXCHANGE_PET_CLIENT = 16; // 领养替换

	//! 坐骑客户端命令
	public const byte HORSE_LIST_CLIENT			= 21;	//! 坐骑列表
	public const byte HORSE_CHANGE_CLIENT		= 22; //! 改变坐骑
	public const byte HORSE_UPGRADE_CLIENT		= 23; //! 坐骑升级	
	
	public const byte PARTNER_SUMMON_CLIENT      =	31 ;
	
	

	//! 坐骑升级返回＝
	private enum eHorseUpgradeRet
	{
		eHorseUpgradeRet_err = 0,						//! 错误
		eHorseUpgradeRet_succ,							//! 成功
		eHorseUpgradeRet_no_item,						//! 没有道具
		eHorseUpgradeRet_no_itemnum,					//! 道具数量不足
		eHorseUpgradeRet_maxlv,							//! 已经最大等级
	}
	
	/** \brief PET属性刷新类型定义
	 */
	public enum enumRefreshType
	{
		/// <summary>
		/// eRefreshTypeNum comes last so that its value, 3, equals the count of the real refresh
		/// types before it.
		/// </summary>
		eSummonPet = 0,                        /** <召唤出来的宠物 */
		ePetList,                          /** <宠物列表 */
		eDeathPet,                         /** <阵亡的宠物 */
		eRefreshTypeNum                    /** <类型总数 */
	};
	
	public enum petAIMode      		/* 宠物AI模式 */
	{
		  PETAI_MOVE_FOLLOW,
		  PETAI_MOVE_STAND,
		  PETAI_ATK_PUTUP,            /* STATIC属性, 固定攻击NPC */
		  PETAI_ATK_ACTIVE,           /* 主动攻击, 如果所守玩家攻击某怪物那么共同攻击之; 如果没有就俘获捕 */
		  PETAI_ATK_PASSIVE,          /* 被动攻击, 所守玩家攻击怪物或者怪物攻击被攻击的时候才攻击之,且攻击不主动俘获捕 */
		  PETAI_ATK_NOATK,            /* 不攻击任何东东 */
		  PETAI_ATK_NEW_ACT,          /* 类似主动攻击, 但是AI另有特殊用处 */
		  PETAI_IN_MASTER,            /* 目前不用 */
		  PETAI_MAX,
	}

	
	public class stPetClientCmd : stNullClientCmd//宠物客户端命令
	{
		/// <summary>
		/// The group id 29 is shared by every message in this file, so the receiver tells them
		/// apart only by gsParam, the byte passed in here.
		/// </summary>
		public stPetClientCmd(byte param)
		{
			gsCmd = 29;
			gsParam = param;
		}
	}

	public class stSetAIPetClientCmd : stPetClientCmd
	{
		public uint card; 						//宠物卡片
		public petAIMode mode;					//模式
		public stSetAIPetClientCmd() : base(PetClientCmd.SETAI_PET_CLIENT)
		{}
		
		/// <summary>
		/// Reads a 5-byte payload: a 4-byte card, then the mode as one byte. Pack writes the same
		/// two fields in the same order.
		/// </summary>
		public override void UnPack(byte[] msg)
		{
			base.UnPack (msg);
			card = CUtility.BytesToUintRef(msg,ref unpackpos);
			// The byte is cast without a range check, so a value above PETAI_MAX (8) gives an enum
			// value with no name.
			mode = (petAIMode)(msg[unpackpos]);
			unpackpos++;
		}
		
		public override void Pack()
		{
			base.Pack ();
			CUtility.uintToBytesList(card,mData);
			mData.Add((byte)mode);
		}
	}
	
	public class stPetData
	{
		public uint		tempid;
		public uint 	id;								 //宠物的种类模板标识
		public string	name;							 //宠物名字
		public byte		lv;               				  //宠物等级
		public uint 	atk;							 //宠物力量
		public ushort	ai;                               //宠物AI模式
		public uint     petexp;                          //宠物经验
		/// <summary>
		/// These initial arrays are replaced by fresh ones in UnPack, so a parsed record never
		/// keeps entries from an earlier read.
		/// </summary>
		public stPetSkill[] petSkillArray = new stPetSkill[PET_SKILL_NUM]; //宠物技能
		public stPetSkill[] tianFuSkillArray = new stPetSkill[TIAN_FU_SKILL_NUM]; //天赋技能
		public byte petstar; // 资质类型,0普通 1优秀 2卓越 3完美
		public struct stPetSkill
		{
			public ushort		petSkillID;         /* 宠物技能PID */      
			public byte			petSkillLevel;      /* 宠物技能等级 */
		};
		public stPetData() 
		{
		}
		/// <summary>
		/// Parses one record of 73 bytes: tempid 4, id 4, name 32, lv 1, atk 4, ai 2, petexp 4,
		/// four skills of 3 bytes, three talent skills of 3 bytes, and petstar 1. It returns the
		/// offset just past the record, so a call with pos 10 returns 83.
		/// </summary>
		public int UnPack(byte[] msg,int pos)
		{
			int curpos = pos;
			tempid = CUtility.BytesTouint(msg,curpos);
			curpos += 4;
			id = CUtility.BytesTouint(msg,curpos);
			curpos += 4;
			// The name always takes its full 32-byte slot, whatever the length of the text inside
			// it.
			name = CUtility.BytesToString(msg,curpos,32);
			curpos += 32;
			lv = msg[curpos];
			curpos++;
			atk = CUtility.BytesTouint(msg,curpos);
			curpos += 4;
			ai = CUtility.BytesToUshort(msg,curpos);
			curpos += 2;
			petexp = CUtility.BytesTouint(msg, curpos);
			curpos += 4;
			
			petSkillArray = new stPetSkill[PET_SKILL_NUM];
			for (int i = 0; i < PET_SKILL_NUM; ++i)
			{
				stPetSkill petSkill = new stPetSkill();
				petSkill.petSkillID = CUtility.BytesToUshort(msg, curpos);	
				curpos += 2;	
				petSkill.petSkillLevel = msg[curpos];	
				curpos++;
				petSkillArray[i] = petSkill;
			}
			tianFuSkillArray = new stPetSkill[TIAN_FU_SKILL_NUM];
			for (int i = 0; i < TIAN_FU_SKILL_NUM; ++i)
			{
				stPetSkill petSkill = new stPetSkill();
				petSkill.petSkillID = CUtility.BytesToUshort(msg, curpos);	
				curpos += 2;	
				petSkill.petSkillLevel = msg[curpos];	
				curpos++;
				tianFuSkillArray[i] = petSkill;
			}
			petstar = msg[curpos];	
			curpos++;
			return curpos;
		}
	}

	public class stRequestDataPetClientCmd : stPetClientCmd  //请求宠物数据
	{
		public MapDataClientCmd.petType			type;
		public stRequestDataPetClientCmd() : base(REQUESTDATA_PET_CLIENT){}
	}

	public class stRefreshDataPetClientCmd : stPetClientCmd  //刷新宠物数据
	{
		public ushort			num;
		public byte             type;
		public stPetData[]	    info;
		public stRefreshDataPetClientCmd() : base(REFRESHDATA_PET_CLIENT)
		{
			num = 0;
		}
		/// <summary>
		/// Layout: a 2-byte count, a 1-byte type, then count records of 73 bytes each. The records
		/// are chained by feeding each returned offset into the next call. For example, num 2
		/// consumes 3 + 146 = 149 bytes after the header.
		/// </summary>
		public override void UnPack(byte[] msg)
		{
			base.UnPack (msg);
			num = CUtility.BytesToUshort(msg,unpackpos);
			unpackpos += 2;
			type = msg[unpackpos];
			unpackpos++;
			// A count of 0 yields an empty array, not null.
			info = new stPetData[num];
			for( int i = 0; i < num; ++i )
			{
				info[i] = new stPetData();
				unpackpos = info[i].UnPack( msg, unpackpos );
			}
		}
	}

	public class stChangeNamePetClientCmd : stPetClientCmd//改名
	{
		public MapDataClientCmd.petType type;
		public uint idPetEggItemTemp;
		public string name;
		public stChangeNamePetClientCmd() : base(CHANGENAME_PET_CLIENT){}
		public override void Pack()
		{
			base.Pack ();
			// Here type takes 4 bytes, while stDelPetPetClientCmd sends its type as a single byte.
			CUtility.uintToBytesList((uint)type,mData);
			CUtility.uintToBytesList(idPetEggItemTemp,mData);
			// The name is written into a fixed 32-byte field, matching the width used by UnPack
			// below.
			CUtility.stringToBytesList(name,mData,32);
		}
		public override void UnPack(byte[] msg)
		{
			base.UnPack (msg);
			type = (MapDataClientCmd.petType)(int)CUtility.BytesTouint(msg,ref unpackpos);
			idPetEggItemTemp = CUtility.BytesTouint(msg,ref unpackpos);
			name = CUtility.BytesToString(msg,ref unpackpos,32);
		}
	}
	
	public class stDelPetPetClientCmd : stPetClientCmd//删除宠物
	{
		public MapDataClientCmd.petType	type;
		public uint		id;
		public stDelPetPetClientCmd() : base(DELPET_PET_CLIENT) {}

		public override void Pack()
		{
			base.Pack ();
			// Casting to byte keeps only the low 8 bits of the petType value.
			mData.Add((byte) type);
			CUtility.uintToBytesList(id,mData);
		}
		public override void UnPack(byte[] msg)
		{
			base.UnPack (msg);
			type = (MapDataClientCmd.petType)msg[unpackpos];
			unpackpos++;
			id = CUtility.BytesTouint(msg,unpackpos);
			unpackpos += 4;
		}
	}

	internal class stRefreshData2021PetClientCmd : stPetClientCmd
	{
		internal uint curFightItemId;
		internal dreamland.PetSave pets;
		public stRefreshData2021PetClientCmd() : base(REFRESHDATA_2021_PET_CLIENT) {}

		/// <summary>
		/// Layout: a 4-byte item id, a 2-byte length, then that many bytes of protobuf data. The
		/// ushort length caps the payload at 65535 bytes.
		/// </summary>
		public override void UnPack(byte[] msg)
		{
			base.UnPack(msg);
			curFightItemId = CUtility.BytesToUintRef(msg, ref unpackpos);
			ushort nBytes = CUtility.BytesToUshortRef(msg, ref unpackpos);
			byte[] bytes = CUtility.BytesToBytesRef(msg, ref unpackpos, nBytes);
			// The stream wraps only the extracted nBytes, so deserialization stops at the end of
			// the payload and never runs into trailing message bytes.
			pets = ProtoBuf.Serializer.Deserialize<dreamland.PetSave>(new System.IO.MemoryStream(bytes));
		}
	}

	internal class stCallPetShortcutKeyPetClientCmd : stPetClientCmd
	{
		internal byte shortCutKey;
		/// <summary>
		/// The size is fixed at 7 entries. Pack writes every slot, so the payload is always 1 + 7 ×
		/// 4 = 29 bytes, with unset slots sent as 0.
		/// </summary>
		internal uint[] info = new uint[7];
		internal stCallPetShortcutKeyPetClientCmd() : base(CALL_PET_SHORTCUT_KEY) {}

		public override void Pack()
		{
			base.Pack();
			mData.Add(shortCutKey);
			for (int i = 0; i < info.Length; i++)
			{
				CUtility.uintToBytesList(info[i], mData);
			}
		}
	}

	internal class stCallPetAttrClientCmd : stPetClientCmd
	{
		internal uint id;
		internal uint maxhp;
		internal ushort atk;
		internal ushort pdef;
		internal ushort mdef;
		internal ushort qipo;
		internal ushort hp_resume;
		internal byte speed;
		internal stCallPetAttrClientCmd() : base(CALL_PET_ATTR) {}

		/// <summary>
		/// Reads 19 bytes in this order: id 4, maxhp 4, five 2-byte stats, then speed 1.
		/// </summary>
		public override void UnPack(byte[] msg)
		{
			base.UnPack(msg);
			id = CUtility.BytesToUintRef(msg, ref unpackpos);
			maxhp = CUtility.BytesToUintRef(msg, ref unpackpos);
			atk = CUtility.BytesToUshortRef(msg, ref unpackpos);
			pdef = CUtility.BytesToUshortRef(msg, ref unpackpos);
			mdef = CUtility.BytesToUshortRef(msg, ref unpackpos);
			qipo = CUtility.BytesToUshortRef(msg, ref unpackpos);
			hp_resume = CUtility.BytesToUshortRef(msg, ref unpackpos);
			speed = CUtility.BytesToByte(msg, ref unpackpos);
		}
	}

	internal class stPutUpPetClientCmd : stPetClientCmd
	{
		internal uint id;
		internal byte death;
		internal stPutUpPetClientCmd() : base(PUT_UP_PET) {}

		public override void UnPack(byte[] msg)
		{
			base.UnPack(msg);
			// The 4-byte id is followed by a single byte for death.
			id = CUtility.BytesToUintRef(msg, ref unpackpos);
			death = CUtility.BytesToByte(msg, ref unpackpos);
		}
	}

	public class stSetTargetPetClientCmd : stPetClientCmd  	//设置对象
	{
		MapDataClientCmd.petType		type;          	//类型 
		public uint		targetType;   	//类型 
		public uint		id;				//要设置的对象ID
		public stSetTargetPetClientCmd() : base(SETTARGET_PET_CLIENT){} 
	}

	public class stHpExpPetClientCmd : stPetClientCmd//设置宠物HP，EXP
	{
		MapDataClientCmd.petType type;//宠物类型
		public uint id;		//宠物ID
		public ulong hp;		//宠物HP
		public uint exp;		//宠物经验

		public stHpExpPetClientCmd() : base(HP_EXP_PET_CLIENT){}
	}

	internal class stResetTalentsPetClientCmd : stPetClientCmd
	{
		internal uint idPetEggItemTemp;
		internal dreamland.Pet pet;
		internal byte type;
		internal stResetTalentsPetClientCmd() : base(RESET_TALENTS_PET_CLIENT) {}

		/// <summary>
		/// Pack and UnPack share a prefix: type 1 byte, item id 4 bytes, then a 2-byte length.
		/// </summary>
		public override void Pack()
		{
			base.Pack();
			Debug.Assert(idPetEggItemTemp != 0);
			mData.Add(type);
			CUtility.uintToBytesList(idPetEggItemTemp, mData);
			// On send, the length is written as 0 with no bytes after it, so the pet field is
			// never serialized outward. Only UnPack fills it.
			CUtility.ushortToBytesList(0, mData);
		}

		public override void UnPack(byte[] msg)
		{
			base.UnPack(msg);
			type = CUtility.BytesToByte(msg, ref unpackpos);
			idPetEggItemTemp = CUtility.BytesToUintRef(msg, ref unpackpos);
			ushort nBytes = CUtility.BytesToUshortRef(msg, ref unpackpos);
			// The pet payload is bounded by nBytes, as in stRefreshData2021PetClientCmd.
			byte[] bytes = CUtility.BytesToBytesRef(msg, ref unpackpos, nBytes);
			pet = ProtoBuf.Serializer.Deserialize<dreamland.Pet>(new System.IO.MemoryStream(bytes));
			Debug.Assert(pet != null);
		}
	}

	internal class stUseYuShouSkillPetClientCmd : stPetClientCmd
	{
		internal uint idSkill;
		internal stUseYuShouSkillPetClientCmd() : base(USE_YUSHOU_SKILL_PET_CLIENT) {}

		public override void Pack()
		{
			base.Pack();
			Debug.Assert(idSkill == 0);
			CUtility.uintToBytesList(idSkill, mData);
		}

		public override void UnPack(byte[] msg)
		{
			base.UnPack(msg);
			idSkill = CUtility.BytesToUintRef(msg, ref unpackpos);
		}
	}

	internal class stSwitchCharacterPetClientCmd : stPetClientCmd
	{
		internal uint idPetEggItemTemp;
		internal byte character;
		internal stSwitchCharacterPetClientCmd() : base(SWITCH_CHARACTER_PET_CLIENT) {}

		public override void Pack()
		{
			base.Pack();
			Debug.Assert(idPetEggItemTemp != 0);
			// The 4-byte item id comes first, then the 1-byte character, matching the order UnPack
			// reads.
			CUtility.uintToBytesList(idPetEggItemTemp, mData);
			mData.Add(character);
		}

		public override void UnPack(byte[] msg)
		{
			base.UnPack(msg);
			idPetEggItemTemp = CUtility.BytesToUintRef(msg, ref unpackpos);
			character = CUtility.BytesToByte(msg, ref unpackpos);
		}
	}

	internal class stExchangePetClientCmd : stPetClientCmd
	{
		internal uint idPetHome; // 实例id
		internal uint idPet; // 放置id 等于0为取出
		internal stExchangePetClientCmd() : base(EXCHANGE_PET_CLIENT) {}

		public override void Pack()
		{
			base.Pack();
			// Both ids are written as 4 bytes each, in the same order UnPack reads them back.
			CUtility.uintToBytesList(idPetHome, mData);
			CUtility.uintToBytesList(idPet, mData);
		}

		public override void UnPack(byte[] msg)
		{
			base.UnPack(msg);
			idPetHome = CUtility.BytesToUintRef(msg, ref unpackpos);
			idPet = CUtility.BytesToUintRef(msg, ref unpackpos);
		}
	}

	//! 坐骑客户端命令
	public class stHorseListClientCmd : stPetClientCmd//坐骑列表
	{
		public ushort			num;
		public stHorseInfo[]	info;

		public stHorseListClientCmd() : base(HORSE_LIST_CLIENT)
		{
			num = 0;
		}

		/// <summary>
		/// Sending carries only the header. The list comes back through UnPack.
		/// </summary>
		public override void Pack()
		{
			base.Pack ();
		}
		/// <summary>
		/// Layout: a 2-byte count, then count entries of 3 bytes each (horse 2, maxSpeed 1). For
		/// example, num 4 consumes 2 + 12 = 14 bytes.
		/// </summary>
		public override void UnPack(byte[] msg)
		{
			base.UnPack (msg);
			num = CUtility.BytesToUshort(msg,unpackpos);
			unpackpos += 2;
			info = new stHorseInfo[num];
			for( int i = 0; i < num; ++i )
			{
				info[i] = new stHorseInfo();
				
				info[i].horse = CUtility.BytesToUshort(msg,unpackpos);
				unpackpos += 2;
				
				info[i].maxSpeed = msg[unpackpos];
				unpackpos++;
			}
		}
	}
	
	public class stHorseInfo
	{
		public ushort horse;
		public byte maxSpeed;
	}
	
	public class stHorseChangeClientCmd : stPetClientCmd//改变坐骑
	{
		/// <summary>
		/// 坐骑的活动区域（1陆生 2飞行 3水生 4三栖）
		/// </summary>
		public enum HorsoAreaType
		{
			HAT_LAND = 1,		//陆地
		}
		public byte				areaType;				//!区域类型(eArea_map或eArea_stall)
		public ushort			horseID;				//!改变的坐骑类型,取消对坐骑操作时为0
		public uint				user;				    //!操作的玩家ID
		public ushort			movespeed;				//! 当前坐骑速度
		
		public stHorseChangeClientCmd() : base(HORSE_CHANGE_CLIENT)
		{
			horseID = 0;
			user = 0;
			movespeed = 0;
		}

		/// <summary>
		/// Writes a 9-byte payload (areaType 1, horseID 2, user 4, movespeed 2), in the same order
		/// and widths that UnPack reads back.
		/// </summary>
		public override void Pack()
		{
			base.Pack ();
			mData.Add(areaType);
			CUtility.ushortToBytesList(horseID,mData);
			CUtility.uintToBytesList(user,mData);
			CUtility.ushortToBytesList(movespeed,mData);
		}
		public override void UnPack(byte[] msg)
		{
			base.UnPack (msg);
			areaType = msg[unpackpos];
			unpackpos++;
			horseID = CUtility.BytesToUshort(msg,unpackpos);
			unpackpos += 2;
			user = CUtility.BytesTouint(msg,unpackpos);
			unpackpos += 4;
			movespeed = CUtility.BytesToUshort(msg,unpackpos);	
			unpackpos += 2;
		}
	}

	public class stHorseUpgradeClientCmd : stPetClientCmd//坐骑升级
	{
		/// <summary>
		/// No Pack or UnPack override is declared here, so no method in this class writes or reads
		/// ret and itemnum.
		/// </summary>
		public byte				ret;
		public ushort			itemnum;

		public stHorseUpgradeClientCmd() : base(HORSE_UPGRADE_CLIENT)
		{
			ret = 0;
			itemnum = 0;
		}
	}
	
	public class stPartnerSummonClientCmd : stPetClientCmd
	{
		public stPartnerSummonClientCmd() : base(PARTNER_SUMMON_CLIENT){}

		/// <summary>
		/// Both overrides only delegate to the base, so this message is the header with sub-command
		/// 31 and no payload.
		/// </summary>
		public override void Pack()
		{
			base.Pack ();
		}
		public override void UnPack(byte[] msg)
		{
			base.UnPack (msg);
		}
	}
}
