/*
 * Defines the binary client messages for skills and attacks, experience, purchases, movement and
 * revival, along with the enums their byte fields are compared against. Each message class
 * inherits a family base that sets gsCmd: 18 for the magic family, 12 for relive and 6 for
 * movement. Its own constructor then sets gsParam. Pack calls base.Pack and then appends this
 * message's fields to mData. UnPack calls base.UnPack and then reads the same fields from a byte
 * array, starting at the inherited unpackpos and moving it forward by each field's width. The
 * order and width of the fields is the wire layout, so a change on one side must be matched on the
 * peer.
 */
using System;

/// <summary>
/// Acts only as a namespace-like container: its constants, enums and message classes are reached by
/// qualified name, e.g. UserMagicClientCmd.stAttackMagicClientCmd.
/// </summary>
public class UserMagicClientCmd
{
	/// <summary>
	/// Nested enums with no access modifier are private to the container; this one is internal, so
	/// it is usable anywhere in the assembly.
	/// </summary>
	internal enum eMoveType
	{
		eMoveType_land = 1,			//陆地
		eMoveType_fly = 2,			//飞行
		eMoveType_water = 3,		//水上
		eMoveType_same_as_host = 4,	// 与主人类型相同
	};

	enum eSafeZone
	{
		eSafeType_nosafe = 0,
		eSafeType_safe = 1,
		
		eSafeType_in = 2,			//2<<7		//进入         
		eSafeType_move = 4,		    //4<<7		//移动
	};

	enum eVipGua
	{
	    eVipGua_no = 0,
	    eVipGua_a = 1,
	    eVipGua_yourbest = 2,
	    eVipGua_ss = 3,
	};

	enum eVipGuard
	{
	    eVipGuard_no = 0,
	    eVipGuard_green = 1,
	    eVipGuard_blue = 2,
	};

	enum eVipCiTan
	{
	    eVipCiTan_no = 0,
	    eVipCiTan_15 = 1,
	    eVipCiTan_20 = 2,
	};

	enum eVipTeleport
	{
	    eVipTeleport_no = 0,            //关闭
	    eVipTeleport_king = 1,          //开启王都传送
	    eVipTeleport_kingJiao = 2,      //开启王都传送+京城传送
	    eVipTeleport_kingJiaoBian = 3,  //开启王都传送+京城传送+京城边缘
	};

	enum eVipPack
	{
	    eVipPack_no = 0,            //不消耗
	    eVipPack_1 = 1,             //每个消耗2次
	    eVipPack_2 = 2,             //每个消耗1次
	};

	/// <summary>
	/// Sub-id values repeat across families, e.g. 10 is both LEVELUP_USERCMD_CLIENT (magic, gsCmd
	/// 18) and USERINSTANTJUMP_MOVE_CLIENT (move, gsCmd 6). Many classes below assign gsParam with
	/// a literal rather than these constants, so editing a constant does not change those classes.
	/// </summary>
	public	const byte	UP_SKILL_LEVEL = 33;
	public	const byte	USERMOVE_MOVE_CLIENT = 2;	
	public	const byte	SAFE_ZONE_MOVE_CLIENT = 3;
	public	const byte	RUN_OFF_BOSS_USERCMD_CLIENT = 3;
	public	const byte	MAGIC_BOSS_USERCMD_CLIENT = 4;
	public	const byte	MAGIC_USERCMD_CLIENT = 5;
	public	const byte	RTMAGIC_USERCMD_CLIENT = 6;
	public	const byte	OBJECT_HPMP_POP_CLIENT = 11;
	public	const byte	RTMAGIC_POS_CLIENT = 12;
	public	const byte	BACKOFF_USERCMD_CLIENT = 7;
	public	const byte	OBTAINEXP_USERCMD_CLIENT = 8;
	public	const byte	NPCDEATH_USERCMD_CLIENT = 9;
	public	const byte	LEVELUP_USERCMD_CLIENT = 10;
	public	const byte 	GET_BACK_EXP_USERCMD_CLIENT = 13;
    public	const byte	EXPLOIT_USERCMD_CLIENT = 14;
    public	const byte 	ZHU_QING_TING_CLIENT = 15;
    public	const byte 	BUY_TILI_CLIENT = 16;
    public	const byte 	BUY_PK_CLIENT = 17;
    public	const byte 	BUY_GET_BACK_CLIENT = 18;
    public	const byte 	REQ_VIP_MONEY_CLIENT = 19;
    public	const byte 	PKMODE_CLIENT = 20;
    public	const byte 	REQ_VIP_GETBACK_CLIENT = 21;
    public	const byte 	USERINSTANTJUMP_MOVE_CLIENT = 10;
    public	const byte 	NPCMOVE_MOVE_CLIENT = 20;
    public	const byte 	OK_RELIVE_CLIENT = 3;							//选择原地复活
    public	const byte 	UNCOMBIN_CLIENT = 23;							//脱离组队
    public	const byte 	FIREWORK_CLIENT = 24;							//点燃烟花
    public	const byte 	TIMESYNC_CLIENT = 25;							//时间校对
    public	const byte 	SWITCH_CHARACTER_OBSTACLE_CLIENT = 26;			//开启或关闭人的障碍
    public	const byte 	RT_OTHER_MAGIC_CLIENT = 27;						//服务器对客户端反射过来的魔法攻击指令
    public	const byte 	CREATE_SKILLOBJ_CLIENT = 28;
    public	const byte 	DEL_SKILLOBJ_CLIENT = 29;
    public	const byte 	UPDATE_SKILLOBJ_CLIENT = 29;
	public	const byte 	MAGIC_START_USERCMD_CLIENT = 30;
	public	const byte 	SITDOWN_MOVE_CLIENT = 33;
	public	const byte 	GET_OLD_MONEY_BACK = 34;
	public	const byte 	GET_OLD_MONEY_LIST=35;
	public	const byte 	ZHUAN_SHENG_CLIENT=36;
	public	const byte 	MOBA_SKILL_RESET_USE_CLIENT=37;//用户使用技能
	/// <summary>
	/// Family base for the magic messages: it sets gsCmd to 18, and each subclass constructor runs
	/// after it and overwrites gsParam with its own sub-id.
	/// </summary>
	public class stMagicClientCmd : stNullClientCmd
	{
		public stMagicClientCmd()
        {
			this.gsCmd = (byte) 18;
		}
	}

    public class stUpSkillLevelClientCmd : stMagicClientCmd
    {
        public ushort skillID;
        public stUpSkillLevelClientCmd()
        {
            this.gsParam = (byte)33;
            skillID = 0;
        }

        /// <summary>
        /// Appends the 2-byte skillID after whatever base.Pack put in mData; UnPack reads it back
        /// through the overload that takes unpackpos by ref, so no manual advance follows.
        /// </summary>
        public override void Pack()
        {
            base.Pack();
            CUtility.ushortToBytesList(skillID, mData);
        }

        public override void UnPack(byte[] msg)
        {
            base.UnPack( msg );
            skillID = CUtility.BytesToUshort(msg, ref unpackpos);
        }
    }

	public class stRunOffBossClientCmd : stMagicClientCmd
	{
		public ushort centerX;
		public ushort centerY;
		public byte aiType;
		public byte step;
		public stRunOffBossClientCmd()
			: base()
		{
			this.gsParam = (byte)3;
		}
		
		/// <summary>
		/// Decode only: the payload is 6 bytes, two 2-byte center coordinates followed by the
		/// aiType and step bytes.
		/// </summary>
		public override void UnPack(byte[] msg)
		{
			base.UnPack( msg );
			centerX = CUtility.BytesToUshort(msg, unpackpos);
			unpackpos += 2;
			centerY = CUtility.BytesToUshort(msg, unpackpos);
			unpackpos += 2;
			aiType = msg[unpackpos];
			unpackpos += 1;
			step = msg[unpackpos];
			unpackpos += 1;
		}
	}
	public class stMagicBossClientCmd : stMagicClientCmd
	{
		public  uint bossTempID;
		public  uint nextAttTime;
		public  uint skill;
		public	uint bossAttUser;
		public  byte bossAttType;
        public  byte byDirect;
        public  ushort num;
        public uint[] pos ;
		public stMagicBossClientCmd()
			: base()
		{
			this.gsParam = (byte)4;
			bossTempID = 0;
			nextAttTime = 0;
			skill = 0;
			this.bossAttUser = 0;
			bossAttType = 0;
            this.byDirect = 0;
            num = 0;
		}
		/// <summary>
		/// Reads 4 + 4 + 4 + 4 + 1 + 1 + 2 = 20 bytes of fixed fields (the skill slot takes 4
		/// bytes), then num entries of 4 bytes each; e.g. num = 3 adds 12 bytes for 32 in total.
		/// </summary>
		public override void UnPack(byte[] msg)
		{
			base.UnPack( msg );
			bossTempID = CUtility.BytesTouint(msg, unpackpos);
			unpackpos += 4;
			nextAttTime = CUtility.BytesTouint(msg, unpackpos);
			unpackpos += 4;
			skill = CUtility.BytesToUshort(msg, unpackpos);
			unpackpos += 4;
			bossAttUser = CUtility.BytesTouint(msg, unpackpos);
			unpackpos += 4;
			bossAttType = msg[unpackpos];
			unpackpos += 1;
            byDirect = msg[unpackpos];
            unpackpos += 1;
            num = CUtility.BytesToUshort(msg, unpackpos);
            unpackpos += 2;
            // With num 0, pos becomes null rather than an empty array, so code reading pos must
            // null-check it; stAttackMagicClientCmd handles the same case with an empty array
            // instead.
            if (num > 0)
            {
                pos = new uint[num];
                for (int i = 0; i < num; i++)
                {
                    pos[i]=CUtility.BytesTouint(msg, unpackpos);
                    unpackpos += 4;
                }
            }
            else
                pos = null;
        }
	}
	
	public class stAttackMagicClientCmd : stMagicClientCmd
	{
		public  uint dwUserTempID;
		public  uint dwDefenceTempID;
		public  ushort wdMagicType;
		public	float xDes;
		public	float yDes;
		public	float zDes;
		public  byte bySeq;
		public  byte byAttackType;
		public  byte isDam ;
		public  byte num;
		public  uint[] dwTempIDList;
		/// <summary>
		/// Returns a fixed 36 whatever num is, so it does not reflect the variable-length target
		/// list.
		/// </summary>
		public byte GetLen
		{
			get{return 36;}
		}
		public stAttackMagicClientCmd()
			: base()
		{
			this.gsParam = (byte)5;
			dwUserTempID = dwDefenceTempID = 0;
			wdMagicType  = 0;
			byAttackType = bySeq = 0;
			xDes = yDes = zDes = 0f;
			num = 0;
		}

		/// <summary>
		/// Writes 4 + 4 + 2 + 4 + 4 + 4 + 1 + 1 + 1 + 1 = 26 bytes and then num ids of 4 bytes
		/// each; e.g. num = 2 gives 34 bytes after the base part. dwTempIDList must hold at least
		/// num entries or the loop throws, and num being a byte caps the list at 255.
		/// </summary>
		public override void Pack()
		{
			base.Pack();
			CUtility.uintToBytesList			( dwUserTempID, mData );
			CUtility.uintToBytesList			( dwDefenceTempID, mData );
			CUtility.ushortToBytesList			( wdMagicType, mData);
			// Coordinates go out as raw BitConverter bytes, which follow the host's byte order;
			// UnPack reads them back with BitConverter.ToSingle in the same order.
			CUtility.BytesToBytesList(BitConverter.GetBytes(this.xDes), mData);
			CUtility.BytesToBytesList(BitConverter.GetBytes(this.yDes), mData);
			CUtility.BytesToBytesList(BitConverter.GetBytes(this.zDes), mData);
			mData.Add							( bySeq );
			mData.Add							( byAttackType );
			mData.Add                           (isDam);
			mData.Add							( num );
			string str = dwUserTempID.ToString() + "使用技能" + wdMagicType.ToString()
				+ "攻击" + dwDefenceTempID.ToString() + ",";
			for (byte i=0;i<num;++i)
			{
				CUtility.uintToBytesList(dwTempIDList[i],mData);
				str = str + dwTempIDList[i].ToString() + ",";
			}
		}
		public override void UnPack(byte[] msg)
		{
			base.UnPack(msg);

			dwUserTempID = CUtility.BytesTouint(msg, unpackpos);
			unpackpos += 4;
			dwDefenceTempID = CUtility.BytesTouint(msg, unpackpos);
			unpackpos += 4;
			wdMagicType = CUtility.BytesToUshort(msg, unpackpos);
			unpackpos += 2;
			xDes = BitConverter.ToSingle(msg, unpackpos);
			unpackpos += 4;
			yDes = BitConverter.ToSingle(msg, unpackpos);
			unpackpos += 4;
			zDes = BitConverter.ToSingle(msg, unpackpos);
			unpackpos += 4;
			bySeq = msg[unpackpos];
			unpackpos += 1;
			byAttackType = msg[unpackpos];
			unpackpos += 1;
            isDam = msg[unpackpos];
            unpackpos += 1;
            num = msg[unpackpos];
			unpackpos += 1;
			// Always allocates the list, so after UnPack dwTempIDList is an empty array, not null,
			// when num is 0.
			dwTempIDList = new uint[num];
			for (byte i=0;i<num;++i)
			{
				dwTempIDList[i] = CUtility.BytesTouint(msg, unpackpos);
				unpackpos += 4;
			}
		}
		
		/// <summary>
		/// Copies the base fields through CopyNullData and then every scalar field. The target list
		/// is touched only when bCopyList is true; otherwise this instance keeps its own num and
		/// list. A copied list goes into a new array, so later writes to the source array do not
		/// show here. If the source num is 0, num becomes 0 but the previous array stays assigned,
		/// so readers should trust num rather than the array length.
		/// </summary>
		public void CopyData(stAttackMagicClientCmd data, bool bCopyList)
		{
			CopyNullData(data);
			
			dwUserTempID = data.dwUserTempID;
			dwDefenceTempID = data.dwDefenceTempID;
			wdMagicType = data.wdMagicType;
			xDes = data.xDes;
			yDes = data.yDes;
			zDes = data.zDes;
			bySeq = data.bySeq;
			byAttackType = data.byAttackType;
            isDam = data.isDam;
			if (bCopyList)
			{
				num = data.num;
				if (num>0)
				{
					dwTempIDList = new uint[num];	
				}
				for (byte i=0;i<num;++i)
				{
					dwTempIDList[i] = data.dwTempIDList[i];
				}
			}

		}
	}
	

	
	/// <summary>
	/// byRetcode in stRTMagicClientCmd is compared with these values; IsCri, IsGeDang and IsYiZhi
	/// test 4, 5 and 6.
	/// </summary>
	public enum RTMAGICENUM
	{
		RTMAGIC_FAILURE  = 0,
		RTMAGIC_DUCK = 1,//普通闪避
		RTMAGIC_SUCCESS = 2,//打击成功
		RTMAGIC_DIRECT_FAIL = 3,     //无视方向性闪避
		RTMAGIC_SUCESS_LUCK = 4,     //打击成功of暴击
        RTMAGIC_SUCCESS_GE_DANG = 5,     //打击成功of格挡
		RTMAGIC_SUCCESS_YI_ZHI = 6,     //打击成功if抵御
        RTMAGIC_REFLECT = 7,            //反射
	};

	/// <summary>
	/// The eight directions take 0 to 7, and the paired names are aliases with equal values, so
	/// either word order gives the same direction; 8 is the only value outside that range.
	/// </summary>
	public enum DirEnum
	{
		_DIR_DOWN = 0,
		_DIR_RIGHTDOWN = 1,
		_DIR_DOWNRIGHT= _DIR_RIGHTDOWN,
		_DIR_RIGHT = 2,
		_DIR_UPRIGHT = 3,
		_DIR_RIGHTUP = _DIR_UPRIGHT,
		_DIR_UP = 4,
		_DIR_LEFTUP = 5,
		_DIR_UPLEFT = _DIR_LEFTUP,
		_DIR_LEFT = 6,
		_DIR_DOWNLEFT = 7,
		_DIR_LEFTDOWN = _DIR_DOWNLEFT,
		_DIR_WRONG = 8,
	};
	public enum ATTACKTYPE
	{
		ATTACKTYPE_U2U = 0,
		ATTACKTYPE_U2N = 1,
		ATTACKTYPE_N2U = 2,
		ATTACKTYPE_U2B = 3,
		ATTACKTYPE_U2P = 4,
		ATTACKTYPE_N2N = 5,
		ATTACKTYPE_N2P = 6,
	};
	
	/// <summary>
	/// Decode only: UnPack reads 2 + 4 + 1 + 1 + 1 + 4 + 4 + 4 = 21 bytes, while GetLen reports a
	/// fixed 31.
	/// </summary>
	public class stRTMagicClientCmd : stMagicClientCmd
	{
		public ushort	wdMagicType;					// 攻击魔法的类型---------
		public uint	dwUserTempID;					// 被攻击的人或NPC 的临时编号 
		public byte	byTarget;						// 攻击目标类型 TARGET_USER = 0 ; TARGET_OTHER = 1

		public byte	byRetcode;						// 指令错误代码（魔法类型）
		public byte	bySrc;							// 发动魔法的类型（0 User, 1 npc）
		public uint dwSrcTempID;
		public uint dwHP;
        public int sdwFinalDam;								//伤害值
		public byte GetLen
		{
			get{return 31;}
		}
		public stRTMagicClientCmd()
			: base()

		{
			this.gsParam = (byte)6;
		}
        /// <summary>
        /// Each of the three checks tests byRetcode against one value, so for any message at most
        /// one of IsCri, IsGeDang and IsYiZhi is true.
        /// </summary>
        public bool IsCri()
        {
            return this.byRetcode == (byte)RTMAGICENUM.RTMAGIC_SUCESS_LUCK;
        }
		internal bool IsGeDang()
		{
            return this.byRetcode == (byte)RTMAGICENUM.RTMAGIC_SUCCESS_GE_DANG;
		}
		internal bool IsYiZhi()
		{
			return this.byRetcode == (byte)RTMAGICENUM.RTMAGIC_SUCCESS_YI_ZHI;
		}

		public override void UnPack(byte[] msg)
		{
			base.UnPack( msg );
			wdMagicType = CUtility.BytesToUshort(msg, unpackpos);
			unpackpos += 2;
			dwUserTempID = CUtility.BytesTouint(msg, unpackpos);
			unpackpos += 4;
			byTarget = msg[unpackpos];
			unpackpos += 1;
			byRetcode = msg[unpackpos];
			unpackpos += 1;
			bySrc = msg[unpackpos];
			unpackpos += 1;
			dwSrcTempID	= CUtility.BytesTouint(msg, unpackpos);
			unpackpos += 4;
			dwHP = CUtility.BytesTouint(msg, unpackpos);
			unpackpos += 4;
            // Read with the signed int helper, so a negative damage value keeps its sign, unlike
            // the unsigned dwHP before it.
            sdwFinalDam = CUtility.BytesToint(msg,unpackpos);
            unpackpos += 4;
		}
	}

	public class stObjectHpMpPopClientCmd : stMagicClientCmd
	{
		public  uint	dwUserTempID;
		public  byte 	byTarget;
		public	uint	dwAttTempID;
		public  byte	byAtt;
		public  int		vChange;
        public  uint    curHp;
		
		public stObjectHpMpPopClientCmd()
			: base()
		{
			this.gsParam = (byte)OBJECT_HPMP_POP_CLIENT;
		}
		
		/// <summary>
		/// Reads 4 + 1 + 4 + 1 + 4 + 4 = 18 bytes; vChange is decoded as a signed int, while curHp
		/// that follows is unsigned.
		/// </summary>
		public override void UnPack(byte[] msg)
		{
			base.UnPack( msg );
			dwUserTempID = CUtility.BytesTouint(msg, unpackpos);
			unpackpos += 4;
			byTarget = msg[unpackpos];
			unpackpos += 1;
			dwAttTempID	= CUtility.BytesTouint(msg, unpackpos);
			unpackpos += 4;
			byAtt = msg[unpackpos];
			unpackpos += 1;
			vChange = CUtility.BytesToint(msg, unpackpos);
            unpackpos += 4;
            curHp = CUtility.BytesTouint(msg, unpackpos);
            unpackpos += 4;
		}
	}
    /// <summary>
    /// Pack and UnPack use the same order: byTarget, byForceType, the 2-byte wdForceID, then
    /// whatever stNpcPosition encodes for itself. The constructor creates pos, so both methods can
    /// call into it unless a caller replaces it with null.
    /// </summary>
    public class stRTMagicPosClientCmd : stMagicClientCmd
    {
        public byte byTarget;
        public byte byForceType;
        public ushort wdForceID;
        public MapDataClientCmd.stNpcPosition pos;
        public stRTMagicPosClientCmd()
            : base()
        {
            this.gsParam = (byte)RTMAGIC_POS_CLIENT;
            this.pos = new MapDataClientCmd.stNpcPosition();
        }
        public override void Pack()
        {
            base.Pack();
            mData.Add(byTarget);
            mData.Add(byForceType);
            CUtility.ushortToBytesList(wdForceID, mData);
            this.pos.Pack(mData);
        }
        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            this.byTarget = msg[unpackpos];
            unpackpos += 1;
            this.byForceType = msg[unpackpos];
            unpackpos += 1;
            this.wdForceID = CUtility.BytesToUshort(msg, unpackpos);
            unpackpos += 2;
            // pos.UnPack takes the current offset and returns the offset after its own bytes, and
            // storing that back keeps any later read aligned.
            unpackpos = this.pos.UnPack(msg, unpackpos);
        }
    }
	public class stBackOffMagicClientCmd : stMagicClientCmd
	{
		public uint dwTempID;
		public byte byType; 
		public byte byDirect; 
		public uint x; 
		public uint y; 
		public stBackOffMagicClientCmd()
			: base()
		{
			this.gsParam = (byte)BACKOFF_USERCMD_CLIENT;
		}
	}
	public class stObtainExpClientCmd : stMagicClientCmd
	{
		public uint dwTempID;
		public byte byType; 
		public int dwExp; 
        public ulong dwUserExp;
        public uint dayExp;
		public stObtainExpClientCmd()
			: base()
		{
			this.gsParam = (byte)8;
		}

		/// <summary>
		/// Fixed part is 4 + 1 + 4 + 8 = 17 bytes, with dwExp signed and dwUserExp a 64-bit read;
		/// dayExp then uses the ref overload, so it alone is not followed by a manual advance.
		/// </summary>
		public override void UnPack(byte[] msg)
		{
			base.UnPack(msg);
			dwTempID = CUtility.BytesTouint(msg, unpackpos);
			unpackpos += 4;
			byType = msg[unpackpos];
			unpackpos += 1;
			dwExp = CUtility.BytesToint(msg, unpackpos);
			unpackpos += 4;
            dwUserExp = CUtility.BytesToULong(msg,unpackpos);
            unpackpos += 8;
            dayExp = CUtility.BytesTouint(msg, ref unpackpos);
		}
	}
	public class stNpcDeathClientCmd : stMagicClientCmd
	{
		public uint dwNpcTempID;

		public stNpcDeathClientCmd()
			: base()
		{
			this.gsParam = (byte)9;
		}
		/// <summary>
		/// Reads the 4-byte NPC id that starts right after the base part.
		/// </summary>
		public override void UnPack(byte[] msg)
		{
			base.UnPack(msg);
			dwNpcTempID = CUtility.BytesTouint(msg, unpackpos);
		}
	}
	public class stLevelUpClientCmd : stMagicClientCmd
	{
		public uint dwUserTempID;
		public byte curlevel;
		public Byte zhuansheng;
		public stLevelUpClientCmd()
			: base()
		{
			this.gsParam = (byte)10;
		}
		/// <summary>
		/// Pack and UnPack share a 6-byte layout: the 4-byte id, then curlevel and zhuansheng as
		/// single bytes.
		/// </summary>
		public override void Pack()
		{
			base.Pack();
			CUtility.uintToBytesList(dwUserTempID, mData);
			mData.Add(curlevel);
			mData.Add(zhuansheng);
		}
		public override void UnPack(byte[] msg)
		{
			base.UnPack(msg);
			dwUserTempID = CUtility.BytesTouint(msg, unpackpos);
			unpackpos += 4;
			curlevel = msg[unpackpos];
			unpackpos += 1;
			this.zhuansheng = msg[unpackpos];
			unpackpos += 1;
		}
	}
    public class stGetBackExpUserCmdClient : stMagicClientCmd
    {
        public byte action;
        public byte ret;
        public stGetBackExpUserCmdClient()
            : base()
        {
            this.gsParam = (byte)13;
        }
        /// <summary>
        /// Two bytes in both directions, action then ret, in the same order.
        /// </summary>
        public override void Pack()
        {
            base.Pack();
            mData.Add(action);
            mData.Add(ret);
        }
        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            this.action = msg[unpackpos];
            unpackpos += 1;
            this.ret = msg[unpackpos];
            unpackpos += 1;
        }
    }

    public class stExploitClientCmd : stMagicClientCmd
    {
        public int dwExploit;
        public uint dwUserExploit;
        public stExploitClientCmd()
            : base()
        {
            this.gsParam = (byte)14;
            dwExploit = 0;
            dwUserExploit = 0;
        }
        /// <summary>
        /// Decode only, 8 bytes: the signed dwExploit and then the unsigned dwUserExploit.
        /// </summary>
        public override void UnPack(byte[] msg)
        {
            base.UnPack( msg );
            dwExploit = CUtility.BytesToint(msg, unpackpos);
            unpackpos += 4;
            dwUserExploit = CUtility.BytesTouint(msg, unpackpos);
            unpackpos += 4;
        }
    }
    public class stZhuQingTingClientCmd : stMagicClientCmd
    {
        public uint user;
        public byte type;
        public stZhuQingTingClientCmd()
            : base()
        {
            this.gsParam = (byte)15;
            type = 0;
        }
        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            user += CUtility.BytesTouint(msg, ref unpackpos);
            type += msg[unpackpos];
        }
        /// <summary>
        /// Writes 5 bytes: the 4-byte user followed by the type byte.
        /// </summary>
        public override void Pack()
        {
            base.Pack();
            CUtility.uintToBytesList(user, mData);
            mData.Add(this.type);
        }
    }

    public class stBuyTiliClientCmd : stMagicClientCmd
    {
        public ushort type;
        public ushort tiliTime;
        public uint value;
        public stBuyTiliClientCmd()
            : base()
        {
            this.gsParam = (byte)16;
            this.tiliTime = 0;
            this.value = 0;
        }
        /// <summary>
        /// Symmetric 8-byte layout; type here is a 2-byte ushort, unlike the single-byte type
        /// fields of the other messages, so both sides must use width 2.
        /// </summary>
        public override void Pack()
        {
            base.Pack();
            CUtility.ushortToBytesList(this.type, mData);
            CUtility.ushortToBytesList(this.tiliTime, mData);
            CUtility.uintToBytesList(this.value, mData);
        }
        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            this.type = CUtility.BytesToUshort(msg, unpackpos);
            unpackpos += 2;
            this.tiliTime = CUtility.BytesToUshort(msg, unpackpos);
            unpackpos += 2;
            this.value = CUtility.BytesTouint(msg, unpackpos);
            unpackpos += 4;
        }
    }
    public class stBuyPkClientCmd : stMagicClientCmd
    {
        public ushort pk;
        public stBuyPkClientCmd()
            : base()
        {
            this.gsParam = (byte)17;
            this.pk = 0;
        }
    }

    /// <summary>
    /// Private to the container, so code outside it cannot name these values.
    /// </summary>
    enum eBuyGetBack
    {
        eBuyGetBack_card = 0,
        eBuyGetBack_money = 1,
        eBuyGetBack_onekey = 2,
    };
    public class stBuyGetBackClientCmd : stMagicClientCmd
    {
        public uint id;
        public byte type;
        public stBuyGetBackClientCmd()
            : base()
        {
            this.gsParam = (byte)18;
            this.id = 0;
        }
    }
    public enum eVipMoneyType
    {
        eVipMoneyType_dianjin = 0,
        eVipMoneyType_goldmine = 1,
    };
    public class stReqVipMoneyClientCmd : stMagicClientCmd
    {
        public byte type;
        public uint value;
        public stReqVipMoneyClientCmd()
            : base()
        {
            this.gsParam = (byte)19;
        }
        /// <summary>
        /// Writes 5 bytes, the type byte then the 4-byte value; UnPack reads value through the ref
        /// overload, so no manual advance follows it.
        /// </summary>
        public override void Pack()
        {
            base.Pack();
            mData.Add(type);
            CUtility.uintToBytesList(value, mData);
        }
        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            type = msg[unpackpos];
            unpackpos += 1;
            value = CUtility.BytesTouint(msg, ref unpackpos);
        }
    }
    /// <summary>
    /// PKMODE_GOODEVIL reuses 8, so the implicitly numbered PKMODE_MAX becomes 9; a mode added
    /// before PKMODE_MAX moves that value.
    /// </summary>
    public enum PKMODE
    {
        PKMODE_NORMAL = 0,
        PKMODE_ENTIRE = 1,
        PKMODE_TEAM = 2,
        PKMODE_TONG = 3,
        PKMODE_SEPT = 4,
        PKMODE_COUNTRY = 5,
        PKMODE_GOODNESS = 6,
        PKMODE_ALLY = 7,
        PKMODE_CAMP = 8,
        PKMODE_GOODEVIL = PKMODE_CAMP,      // 善恶模式：只攻击罪恶玩家
        PKMODE_MAX
    };
    public class stPKModeClientCmd : stMagicClientCmd
    {
        public byte byPKMode;
        public stPKModeClientCmd()
            : base()
        {
            this.gsParam = (byte)20;
        }
        /// <summary>
        /// One byte each way; every PKMODE value, up to PKMODE_MAX = 9, fits in it.
        /// </summary>
        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            this.byPKMode = msg[unpackpos];
            unpackpos += 1;
        }
        public override void Pack()
        {
            base.Pack();
            mData.Add(this.byPKMode);
        }
    }
    /// <summary>
    /// Holds an id paired with a ushort count.
    /// </summary>
    public class stVipGetBackInfo
    {
        public uint id;
        public ushort num;
        public stVipGetBackInfo()
        { 
        }
    }
    public class stReqVipGetBackClientCmd : stMagicClientCmd
    {
        public ushort num;
        private stVipGetBackInfo[] info;
        public stReqVipGetBackClientCmd()
            : base()
        {
            this.gsParam = (byte)21;
            this.num = 0;
        }
    }
    /// <summary>
    /// Only three values: 0, 200 and 201, with UN_STATE_NUM one above the highest state.
    /// </summary>
    public enum enmUnStateType
    {
        UN_STATE_COMBIN            = 0,
        UN_STATE_TEAM_ATTACK_ONE_DIM = 200,
        UN_STATE_NUM = 201,
    }
    public class stUnCombinClientCmd : stMagicClientCmd
    {
        /// <summary>
        /// An enum field starts at zero, so before any assignment m_type is UN_STATE_COMBIN.
        /// </summary>
        public enmUnStateType m_type;

        public stUnCombinClientCmd()
            : base()
        {
            this.gsParam = (byte)23;
        }
    }
    public class stFireWorkClientCmd : stMagicClientCmd
    {
        private ulong qwObjectTempID;
        public byte byType;
        private uint dwUserID;
        private uint dwFireID;
        /// <summary>
        /// The constructor is private, so instances can only be created from inside this class.
        /// </summary>
        private stFireWorkClientCmd()
            : base()
        {
            this.gsParam = (byte)FIREWORK_CLIENT;
        }
    }
    public class stTimeSyncClientCmd : stMagicClientCmd
    {
        public ulong serverTime;
        public stTimeSyncClientCmd()
            : base()
        {
            this.gsParam = (byte)TIMESYNC_CLIENT;
        }
        /// <summary>
        /// serverTime comes from a 4-byte unsigned read, so its value stays within 32 bits even
        /// though the field is a ulong.
        /// </summary>
        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            serverTime = CUtility.BytesTouint(msg, unpackpos);
            unpackpos += 4;
        }
    }

    public class stSwitchCharacterObstacleClientCmd : stMagicClientCmd
    {
        private bool bOn;
        /// <summary>
        /// The private constructor restricts creation to code inside the class.
        /// </summary>
        private stSwitchCharacterObstacleClientCmd()
            : base()
        {
            this.gsParam = (byte)SWITCH_CHARACTER_OBSTACLE_CLIENT;
        }
    }

    public class stRTOtherMagicClientCmd : stMagicClientCmd
    {
        public byte byTarget;           // 攻击目标类型 TARGET_USER = 0 ; TARGET_OTHER = 1
        public uint dwUserTempID;       // 被攻击的人或NPC 的临时编号 
        public byte bySrc;              // 发动魔法的类型（0 User, 1 npc）
        public uint dwSrcTempID;

        public stRTOtherMagicClientCmd()
            : base()
        {
            this.gsParam = (byte)RT_OTHER_MAGIC_CLIENT;
        }

        /// <summary>
        /// Reads 10 bytes: byTarget, dwUserTempID, bySrc, dwSrcTempID. The order differs from
        /// stRTMagicClientCmd, where dwUserTempID comes before byTarget.
        /// </summary>
        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);

            byTarget = msg[unpackpos];
            unpackpos += 1;
            dwUserTempID = CUtility.BytesTouint(msg, unpackpos);
            unpackpos += 4;
            bySrc = msg[unpackpos];
            unpackpos += 1;
            dwSrcTempID = CUtility.BytesTouint(msg, unpackpos);
            unpackpos += 4;
        }
    }

    enum eSkillObjMoveType
    {
        eSkillObjMoveType_stand = 0,        // 停留在坐标点
        eSkillObjMoveType_direct = 1,       // 直线运动
        eSkillObjMoveType_directStand = 2,  // 直线运动到某点后停留
        eSkillObjMoveType_leftCurve = 3,    // 向左弯曲运动
        eSkillObjMoveType_rightCurve = 4,   // 向右弯曲运动
    };

    /// <summary>
    /// Members without a modifier are private, so from outside this type only distance and
    /// maxAdjust can be read or set.
    /// </summary>
    public class stSkillObjUserBase
    {
        uint id;
        byte damangeClear;  // 障碍清除(用魔法对象的攻击消除其他的魔法效果)// 0 不可消除 // 1隐身判定
        public ushort distance;     //运动距离
        byte moveType;      // 运动方式
        public ushort maxAdjust;    // 最大摆动量（当前X轴的摆动量）
        uint startPosX;	//开始坐标X
        uint startPosY;	//开始坐标Y
        uint destPosX;	//!最终目的坐标X
        uint destPosY;	//最终目的坐标Y 
        byte target;        // 根据技能的目标类型不同，确定释放技能的初始范围目标
        byte range;         // 0 攻击或辅助自己 1、在设定的范围限制内；2、无限制；3、对目标释放
        byte destrange;     // 最远距离要求
        
    }
    public class stCreateSkillOBjClientCmd : stMagicClientCmd
    {
        uint userTempID;       // 技能对象操作者 0 地图 非0 人物
        stSkillObjUserBase skillbase;

        public stCreateSkillOBjClientCmd()
            : base()
        {
            this.gsParam = (byte)CREATE_SKILLOBJ_CLIENT;
        }
    }

    public class stDelSkillOBjClientCmd : stMagicClientCmd
    {
        uint userTempID;       // 技能对象操作者 0 地图 非0 人物
        uint id;                // 删除的技能对象ID
        
        public stDelSkillOBjClientCmd()
            : base()
        {
            this.gsParam = (byte)DEL_SKILLOBJ_CLIENT;
        }
    }

    public class stUpdateSkillOBjClientCmd : stMagicClientCmd
    {
        uint userTempID;       // 技能对象操作者 0 地图 非0 人物
        uint id;                // 技能对象ID
        uint curPosX;       //当前坐标X
        uint curPosY;   //当前坐标Y 

        /// <summary>
        /// The private constructor keeps creation inside this class.
        /// </summary>
        private stUpdateSkillOBjClientCmd()
            : base()
        {
            this.gsParam = (byte)UPDATE_SKILLOBJ_CLIENT;
        }
    }
    public class stMagicStartClientCmd : stMagicClientCmd
    {
        public uint dwTempID;
        public byte type;
        public ushort skill;
        public uint dueTime;
        public uint attUser;
        public byte attType;
        public stMagicStartClientCmd() { gsParam = (byte)MAGIC_START_USERCMD_CLIENT; type = 0; }
        /// <summary>
        /// Pack and UnPack share a 16-byte layout: 4-byte dwTempID, type byte, 2-byte skill, 4-byte
        /// dueTime, 4-byte attUser, then the attType byte.
        /// </summary>
        public override void Pack()
        {
            base.Pack();
            CUtility.uintToBytesList(this.dwTempID, mData);
            mData.Add(type);
            CUtility.ushortToBytesList(this.skill, mData);
            CUtility.uintToBytesList(this.dueTime, mData);
            CUtility.uintToBytesList(this.attUser, mData);
            mData.Add(attType);
        }
        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            dwTempID = CUtility.BytesTouint(msg, unpackpos);
            unpackpos += 4;
            this.type = msg[unpackpos];
            unpackpos += 1;
            this.skill = CUtility.BytesToUshort(msg, unpackpos);
            unpackpos += 2;
            this.dueTime = CUtility.BytesTouint(msg, unpackpos);
            unpackpos += 4;
            this.attUser = CUtility.BytesTouint(msg, unpackpos);
            unpackpos += 4;
            this.attType = msg[unpackpos]; ;
            unpackpos += 1;
        }
    }

    /// <summary>
    /// Values are distinct powers of two, so types combine with OR and are tested with AND; e.g.
    /// SkillType_Active | SkillType_BackOff = 16 | 256 = 272. SkillType_Max = -1 has every bit of
    /// the int set.
    /// </summary>
    public enum enumSkillType		//技能类型  注意跟策划确定加技能不要改 前端应该是可以做修改
    {
        SkillType_AutoAttack = 1,					// 自动攻击
        SkillType_StaticAttack = 2,					// 静态攻击
        SkillType_State = 4,						// 状态攻击
        SkillType_Passive = 8,						// 被动
        SkillType_Active = 16,						// 主动
        SkillType_MoveAttack = 32,					// 在移动过程中使用 
        SkillType_TeleportAttack = 64,				// 瞬间移动
        SkillType_TeleportToMeAttack = 128,			// 吸附                
        SkillType_BackOff = 256,					// 击退
        SkillType_BackTeleportAttack = 512,			// 真空风             

        SkillType_Max = -1
    };
    public enum GetOldAct
    {
        eGetOld_list=1,
        eGetOld_get=2,
        eGetOld_getOk = 3,
    };
    public class stGetOldMoneyBackClientCmd:stMagicClientCmd
    {
        public byte action;
        public string payseq;
        /// <summary>
        /// action starts at 1, the value of eGetOld_list.
        /// </summary>
        public stGetOldMoneyBackClientCmd(){gsParam=GET_OLD_MONEY_BACK;action=1; }
        /// <summary>
        /// Writes 49 bytes: the action byte and payseq in a fixed 48-byte string field; UnPack
        /// reads the same 48-byte width back.
        /// </summary>
        public override void Pack()
        {
            base.Pack();
            mData.Add(action);
            CUtility.stringToBytesList(payseq,mData,48);
        }
        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            action = msg[unpackpos]; unpackpos += 1;
            payseq = CUtility.BytesToString(msg, ref unpackpos, 48);
        }
    }

    public class stPayInfo
    {
        public uint money;
        public string paySeq;
        public string creatTime;
        public stPayInfo()
        {

        }
    }
    public class stGetOldMoneyListClientCmd:stMagicClientCmd
    {
        public ushort num;
        public stPayInfo[] info;
        public stGetOldMoneyListClientCmd() { gsParam = GET_OLD_MONEY_LIST; num = 0; }
        /// <summary>
        /// Pack sends only the 2-byte num; the info array is filled only by UnPack.
        /// </summary>
        public override void Pack()
        {
            base.Pack();
            CUtility.ushortToBytesList(this.num,mData);
        }
        /// <summary>
        /// After the 2-byte count each entry is 4 + 48 + 20 = 72 bytes, so num = 3 covers 2 + 216 =
        /// 218 bytes. money is the raw value divided by 10 in integer arithmetic, e.g. 1234 becomes
        /// 123 with the remainder dropped.
        /// </summary>
        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
            num = CUtility.BytesToUshort(msg, ref unpackpos);
            info = new stPayInfo[num];
            for (int i = 0; i < num; i++)
            {
                info[i] = new stPayInfo();
                info[i].money = CUtility.BytesTouint(msg, ref unpackpos)/10;
                info[i].paySeq = CUtility.BytesToString(msg, ref unpackpos, 48);
                info[i].creatTime = CUtility.BytesToString(msg, ref unpackpos, 20);
            }
        }
    }

    public class stZhuanShengClientCmd:stMagicClientCmd
    {
        public byte op;
        public stZhuanShengClientCmd(){gsParam=ZHUAN_SHENG_CLIENT;op=0; }
        /// <summary>
        /// Writes the single op byte, which the constructor sets to 0.
        /// </summary>
        public override void Pack()
        {
            base.Pack();
            mData.Add(op);
        }
    }

    public class stMobaSkillResetUseClientCmd : stMagicClientCmd
    {
        public  stMobaSkillResetUseClientCmd() { gsParam = MOBA_SKILL_RESET_USE_CLIENT; }
        /// <summary>
        /// The message has no fields of its own, so UnPack only hands off to the base.
        /// </summary>
        public  override void UnPack(byte[] msg)
        {
            base.UnPack(msg);
        }
    }


    /// <summary>
    /// Implicit numbering gives ReliveHome to ReliveItem the values 0 to 4; the two aliases reuse 0
    /// and 2.
    /// </summary>
    public enum ReliveType
    {
        ReliveHome = 0,             //老家复活
        ReliveMoney,                //点卷原地复活
        ReliveSkill,                //技能原地复活
        ReliveFree,                 //免费原地复活
        ReliveItem,                 //道具原地复活
        RELIVE_ON_SECURITY = ReliveHome,    //安全区复活
        RELIVE_ON_SKILLPOINT = ReliveSkill, //技能原地复活
    };


    /// <summary>
    /// Family base for revival messages: it sets gsCmd to 12, and OK_RELIVE_CLIENT (3) is the
    /// sub-id used under it.
    /// </summary>
    public class stReliveUserCmd : stNullClientCmd
    {
        public stReliveUserCmd()
        {
            this.gsCmd = (byte)12;
        }
    }


    public class stOKReliveClientCmd : stReliveUserCmd
    {
        public byte byType;     //复活类型
        public stOKReliveClientCmd()
        {
            this.gsParam = (byte)OK_RELIVE_CLIENT;
        }

        /// <summary>
        /// Appends one byte, byType, after the base part.
        /// </summary>
        public override void Pack()
        {
            base.Pack();
            mData.Add(byType);
        }
    }
	/// <summary>
	/// Family base for movement messages: it sets gsCmd to 6, and subclasses choose their sub-id
	/// among the move constants.
	/// </summary>
	public class stMoveUserCmd : stNullClientCmd
	{
		public stMoveUserCmd()
		{
			this.gsCmd = (byte)6;
		}
	}

	public class stUserMoveMoveClientCmd : stMoveUserCmd
	{
		public uint	dwUserTempID;
		public ushort   byDirect;  //高4位标识人站立-移动-跑  低12位是方向
		public byte	bySpeed;
		public float	x;
		public float	y;
		public float	z;
		public stUserMoveMoveClientCmd()
		{
			this.gsParam = (byte)2;
		}

		/// <summary>
		/// Pack and UnPack share a 19-byte layout: 4-byte id, 2-byte byDirect, speed byte, then
		/// three 4-byte floats encoded with BitConverter.
		/// </summary>
		public override void Pack()
		{	
			base.Pack();
			CUtility.uintToBytesList( this.dwUserTempID, mData );
			CUtility.ushortToBytesList( this.byDirect, mData );
			mData.Add(this.bySpeed);
			CUtility.BytesToBytesList(System.BitConverter.GetBytes(this.x), mData);
			CUtility.BytesToBytesList(System.BitConverter.GetBytes(this.y), mData);
			CUtility.BytesToBytesList(System.BitConverter.GetBytes(this.z), mData);
		}
		
		public override void UnPack(byte[] msg)
		{
			base.UnPack(msg);
			dwUserTempID = CUtility.BytesTouint(msg, unpackpos);
			unpackpos += 4;
			byDirect = CUtility.BytesToUshort(msg, unpackpos);
			unpackpos += 2;
			bySpeed = msg[unpackpos];
			unpackpos += 1;
			x = System.BitConverter.ToSingle(msg, unpackpos);
			unpackpos += 4;
			y = System.BitConverter.ToSingle(msg, unpackpos);
			unpackpos += 4;
			z = System.BitConverter.ToSingle(msg, unpackpos);
			unpackpos += 4;
		}
	};
	
	
	public class stSafeZoneMoveClientCmd : stMoveUserCmd
	{
		public byte safe;
		public stSafeZoneMoveClientCmd()
		{
			//SAFE_ZONE_MOVE_CLIENT
			this.gsParam = (byte)3;		
			safe = 0;
		}
		/// <summary>
		/// Reads one byte into safe; the constructor sets it to 0 beforehand.
		/// </summary>
		public override void UnPack(byte[] msg)
		{
			base.UnPack(msg);		
			safe = msg[unpackpos];
			unpackpos += 1;
		}
	}



    public enum eVipPower
    {
        eVipPower_no = 0,
        eVipPower_teleport = 1,
        eVipPower_tili = 2,
        eVipPower_tilinum = 3,
        eVipPower_jingying = 4,
        eVipPower_leader = 5,
        eVipPower_money = 6,
        eVipPower_honor = 7,
        eVipPower_star = 8,
        eVipPower_fumo = 9,
        eVipPower_hero = 10,
        eVipPower_pack = 11,
        eVipPower_normalgua = 12,
        eVipPower_jingyinggua = 13,
        eVipPower_jingyinaward=14,
        eVipPower_guard=15,
        eVipPower_citan=16,
        eVipPower_getbackday = 17,
        eVipPower_probook = 18,
        eVipPower_patagua=19,
        eVipPower_patanum=20,
        eVipPower_vipbosstel = 21,
        eVipPower_ziluolanshop = 22,
        eVipPower_goldshop = 23,
        eVipPower_ticketshop = 24,
        eVipPower_goldmine = 25,
        eVipPower_gvepata = 26,
        eVipPower_noTalk = 27,
        eVipPower_goldmineopen = 28,



        eVipPower_skillpoint = 120,
        eVipPower_zuanshiReset = 121,
        eVipPower_yzReset = 122,
        eVipPower_changename = 123,
        eVipPower_ResetAbattoir = 124,
        eVipPower_BureaucratFight = 128,

   
        eVipPower_honor_card = 1007,
        eVipPower_honor_amoney = 2007,
        eVipPower_honor_bmoney = 3007,
    };


    /// <summary>
    /// dwUserTempID and dwNextScreenPosition have no modifier and are private; only the two offsets
    /// are reachable from outside.
    /// </summary>
    public class stUserInstantJumpMoveClientCmd : stMoveUserCmd
    {
        uint dwUserTempID;
        uint dwNextScreenPosition;    // 下一个屏幕区域坐标
        public ushort wdNextOffsetX;        // 切换后新的偏移位置(坐标)
        public ushort wdNextOffsetY;

        public stUserInstantJumpMoveClientCmd()
        {
            this.gsParam = (byte)10;
        }
    }

    public class stNpcMoveMoveClientCmd : stMoveUserCmd
    {
        public uint dwNpcTempID;
        public ushort byDirect;    //高4位标识人站立-移动-跑  低12位是方向
        public byte bySpeed;
        public float x;
        public float y;
        public float z;
        public stNpcMoveMoveClientCmd()
        {
            this.gsParam = (byte)20;
        }

        /// <summary>
        /// Same 19-byte layout as stUserMoveMoveClientCmd, but decode only and under sub-id 20.
        /// </summary>
        public override void UnPack(byte[] msg)
        {
            base.UnPack(msg);

            dwNpcTempID = CUtility.BytesTouint(msg, unpackpos);
            unpackpos += 4;
            byDirect = CUtility.BytesToUshort(msg, unpackpos);
            unpackpos += 2;
            bySpeed = msg[unpackpos];
            unpackpos += 1;
            x = System.BitConverter.ToSingle(msg, unpackpos);
            unpackpos += 4;
            y = System.BitConverter.ToSingle(msg, unpackpos);
            unpackpos += 4;
            z = System.BitConverter.ToSingle(msg, unpackpos);
            unpackpos += 4;
        }
    }

    /// <summary>
    /// Plain holder; the three name arrays are not allocated here, so they stay null until a caller
    /// assigns them.
    /// </summary>
    public class t_LandMass
    {
        public byte[] groupName;
        public byte[] countryName;
        public byte[] cityName;
        public ushort wdOnlineUser;
        public byte byAvailable;
        public uint price;
    }

    /// <summary>
    /// Power-of-two flags that combine with OR, e.g. SkillTarget_Enemy | SkillTarget_Pet = 32 | 64
    /// = 96; SkillTarget_Max = -1 sets every bit.
    /// </summary>
    public enum enumSkillTargetType		//技能目标类型
    {
        SkillTarget_Self = 1,						// 自己
        SkillTarget_Single = 2,						// 单体
        SkillTarget_Place = 4,						// 范围(地点)
        SkillTarget_Npc = 8,						// npc
        SkillTarget_Friend = 16,					// 对战友
        SkillTarget_Enemy = 32,						// 对敌人
        SkillTarget_Pet = 64,						// 宠物
        SkillTarget_Death = 128,
        SkillTarget_Point = 256,					// 点
        SkillTarget_Summon = 512,					//召唤
        SkillTarget_Enemy_Pet = 1024,
        SkillTarget_MyMaster = 2048, // 主人
        SkillTarget_Max = -1
    };


    public enum eNpcSearchType
    {
        eNpcSearchType_none = 0,        //没有攻击目标
        eNpcSearchType_npc = 1,         //只搜索npc
        eNpcSearchType_user = 2,        //只搜索玩家
        eNpcSearchType_npcUser = 3,     //优先搜索npc
        eNpcSearchType_userNpc = 4,     //优先搜索玩家
    }

    /// <summary>
    /// Also power-of-two flags, e.g. eDefType_selfCampA | eDefType_npcA = 4 | 16 = 20.
    /// </summary>
    public enum eDefType
    {
        eDefType_selfCampV = 1,
        eDefType_otherCampV = 2,
        eDefType_selfCampA = 4,
        eDefType_otherCampA = 8,
        eDefType_npcA = 16,
    };
    public enum eMagicRange
    {
        eMagicRange_clientChoose=100,
    }
    public enum eAiType
    {
        eAiType_jinzhan = 0,  //近战
        eAiType_yuancheng = 1,
    };
    /// <summary>
    /// SceneEntry_MAX takes the implicit value 2, which is the count of entry kinds listed before
    /// it.
    /// </summary>
    public enum SceneEntryType
    {
        SceneEntry_Player = 0,
        SceneEntry_NPC = 1,
        SceneEntry_MAX
    };	

    /// <summary>
    /// Carries no payload; its sub-id 33 is under the move family and shares its number with
    /// UP_SKILL_LEVEL in the magic family.
    /// </summary>
    public class stSitDownMoveClientCmd : stMoveUserCmd
    {
        public stSitDownMoveClientCmd()
        {
            this.gsParam = (byte)SITDOWN_MOVE_CLIENT;
        }
    }

};
