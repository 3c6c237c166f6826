/*
 * Defines the binary messages the client exchanges with the game server for quests, activities and
 * copies (instances), along with their sub-command bytes and enums. Each message class derives
 * from stNullClientCmd through one of two bases. stQuestClientCmd sets gsCmd 23 and adds a 4-byte
 * id; stCopyClientCmd sets gsCmd 51. Each constructor then puts one of the byte constants into
 * gsParam, so the gsCmd/gsParam pair tags the message. Pack appends fields to the inherited mData
 * after whatever the base writes, and UnPack reads them from msg starting at the inherited
 * unpackpos, in exactly the order and widths shown. Nested record types unpack from a given offset
 * and return the offset just past themselves, which the owning command stores back so reads chain
 * through the buffer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Security.Cryptography;

/// <summary>
/// Holds no instance state: it only groups the wire constants, enums, two static helpers and the
/// nested message classes, which outside code names as QuestClientCmd.stXxx.
/// </summary>
public class QuestClientCmd
{
	//任务命令
	public const byte QUEST_INFO_CLIENT = 1;
	/// <summary>
	/// Together with QUEST_INFO_CLIENT above, these are the quest-group sub-command bytes that
	/// quest constructors place in gsParam. The numbering has gaps, and a value identifies a
	/// message only together with gsCmd 23, since the copy group reuses several of the same
	/// numbers.
	/// </summary>
	public const byte QUEST_VARS_CLIENT = 2;
	public const byte REQUEST_QUEST_CLIENT = 3;
	public const byte ABANDON_QUEST_CLIENT = 4;
	public const byte CART_CONTROL_QUEST_CLIENT = 5;
	public const byte REQ_CLEAR_DAY_VARS_QUEST_CLIENT = 10;
	public const byte REQ_FIN_QUEST_SET_CLIENT = 11;
	public const byte REQ_QUEST_INFO_QUEST_CLIENT = 13;
	public const byte REQ_DAZHUANPAN_AWARD_QUEST_CLIENT = 14;
	public const byte REQ_DAZHUANPAN_AWARD_STATE_QUEST_CLIENT = 15;
	public const byte ADD_LIST_ACTIVE_CLIENT = 16;
	public const byte OPEN_ACTIVE_CLIENT = 17;
	public const byte CONTENT_ACTIVE_CLIENT = 18;
	public const byte GET_ACTIVE_REWARD_CLIENT = 19;
	public const byte QUEST_LIST_CLIENT = 30;
	public const byte NEW_REQUEST_QUEST_CLIENT = 31;
	public const byte AWARD_RET_NOTIFY_CLIENT = 33;
	public const byte PI_PEI_AWARD_CLIENT = 34;
	public const byte CHECK_WAR_SCORE = 35;				//公会积分战争
	public const byte NOTYFY_WAR_SCORE = 36;
	public const byte NOTIFY_FLAG_POS = 37;		
	public const byte NOTIFY_COPY_SCORE_PAIHANG = 38;		
	public const byte NOTIFY_COPY_BOSS = 39;		
	public const byte KE_JU_TEST_CLIENT = 40;		
	public const byte KE_JU_ANSWER_CLIENT = 41;	
	public const byte KE_JU_NEXT_TEST_CLIENT = 42;
	public const byte GOU_HUO_TEST_CLIENT = 43;
	public const byte UNION_FIGHT_SCORE = 44;
	public const byte UNION_FIGHT_WENYI = 45;
	public const byte CHECK_GHOST_KILL = 46;
	
	public enum eQuestEvent
	{
		eQuestEvent_None = 0,
		eQuestEvent_kill = 1,			//杀怪
		eQuestEvent_killByLv = 2,	//击杀等级怪
		eQuestEvent_killBySelf = 3,	//死亡
		eQuestEvent_killUser=4,		//玩家击杀玩家
		eQuestEvent_get = 5,			//获取道具
		eQuestEvent_die = 6,			//死亡
		eQuestEvent_ride = 7,			//骑乘
		eQuestEvent_quit = 8,			//放弃
		eQuestEvent_timer = 9,		//时间
		eQuestEvent_drop = 10,		//丢弃
		eQuestEvent_enter = 11,		//进入地图
		eQuestEvent_other = 12,		//其他
		eQuestEvent_timeOver = 13,	//超时
		eQuestEvent_login = 14,		//登陆
		eQuestEvent_saodang = 15,		//扫荡
		eQuestEvent_use = 16,
		eQuestEvent_visit = 17,
		eQuestEvent_quest = 18,
	};

	public enum eQuestVarType
	{
		eQuestVarType_quest = 0,
		eQuestVarType_persion = 1,
		eQuestVarType_copy = 2,
		eQuestVarType_global = 3,
		eTaskVarType_team = 4,
	};

	public enum eReqQuestType
	{
		eReqQuest_visit = 0,
		eReqQuest_ql = 1,
		eReqQuest_use = 2,
	};

	public enum enumAwardRetNtfType
	{
		eUnionRet_paihang = 1,
		eUnionRet_copy = 2,
	};

	/// <summary>
	/// 任务状态（stTaskData.TaskState）
	/// </summary>
	public enum eQuestState
	{
		eQuestState_Accept = 1,		//已接受
		eQuestState_Finish = 2,		//已完成
	};

	public enum eAwardType
	{
		eAwardType_monthDay = 1,
		eAwardType_level = 2,
		eAwardType_totalPay = 3,
		eAwardType_jieri = 4,
		eAwardType_chengjiu = 5,
	};

	public enum noticeActiveSubType
	{
		eNActive_pay = 1,
		eNActive_normalCopy = 2,
		eNActive_jingyingCopy = 3,
		eNActive_item = 4,
		eNActive_kinditem = 5,
		eNActive_dianjinshou = 6,
		eNActive_hunXia = 7,
		eNActive_yunbiao = 8,
		eNActive_baozang = 9,
		eNActive_diaoyu = 10,
		eNActive_arena = 11,
		eNActive_yuanzheng = 12,
		eNActive_unionItem = 13,
		eNActive_unionCopyTime = 14,
		eNActive_timePay = 15,
		eNActive_timeCost = 16,
		eNActive_timeShop = 17,
	};

	/// <summary>
	/// Maps a lowercase event keyword to eQuestEvent through an ordinal, case-sensitive string
	/// switch. Any other text, such as "Kill", or a null name matches no case and falls through to
	/// eQuestEvent_None, which therefore doubles as the not-found result.
	/// </summary>
	public static eQuestEvent eventKeyByName(string name)
	{
		switch(name)
		{
		case "use":			return eQuestEvent.eQuestEvent_use;
		case "quest":		return eQuestEvent.eQuestEvent_quest;
		case "kill":		return eQuestEvent.eQuestEvent_kill;
		case "kill_by_level":	return eQuestEvent.eQuestEvent_killByLv;
		case "kill_by_self":	return eQuestEvent.eQuestEvent_killBySelf;
		case "kill_user":	return eQuestEvent.eQuestEvent_killUser;
		case "get":			return eQuestEvent.eQuestEvent_get;
		case "visit":		return eQuestEvent.eQuestEvent_visit;
		case "die":			return eQuestEvent.eQuestEvent_die;
		case "ride":		return eQuestEvent.eQuestEvent_ride;
		case "quit":		return eQuestEvent.eQuestEvent_quit;
		case "timer":		return eQuestEvent.eQuestEvent_timer;
		case "drop":		return eQuestEvent.eQuestEvent_drop;
		case "enter":		return eQuestEvent.eQuestEvent_enter;
		case "other":		return eQuestEvent.eQuestEvent_other;
		case "time_over":	return eQuestEvent.eQuestEvent_timeOver;
		case "login":		return eQuestEvent.eQuestEvent_login;
		case "saodang":		return eQuestEvent.eQuestEvent_saodang;
		}
		return eQuestEvent.eQuestEvent_None;
	}

	/// <summary>
	/// Treats allVar as a bit array and sets bit number flag: byte flag/8, bit flag%8 counted from
	/// the low end. For flag 13 that is byte 1 with mask 1&lt;&lt;5 = 0x20. Flags of 1024 or more
	/// are ignored, so 128 bytes cover every accepted flag. The return value is 0 in every case and
	/// carries no status.
	/// </summary>
	public static int setAllVar(byte[] allVar, ushort flag)
	{
		if(flag < 1024)
		{
			allVar[flag/8] |= (byte)(1 << (flag%8));
		}
		return 0;
	}

	/// <summary>
	/// Reads back the bit that setAllVar sets, using the same byte/bit split. Flags of 1024 or more
	/// report false without indexing the array, because the &amp;&amp; short-circuits before the
	/// lookup.
	/// </summary>
	public static bool isSetAllVar(byte[] allVar, ushort flag)
	{
		return flag < 1024 && (allVar[flag/8] & (1 << (flag%8))) != 0;
	}

	//副本命令
	public const byte INTO_COPY_CLIENT = 3;
	/// <summary>
	/// With INTO_COPY_CLIENT above, these are the copy-group sub-command bytes carried with gsCmd
	/// 51. They are not in numeric order. The values 3, 4, 5, 11, 13 to 19 and 31 also name quest
	/// messages, so only the gsCmd/gsParam pair tells the two groups apart.
	/// </summary>
	public const byte CREATE_COPY_CLIENT = 4;
	public const byte ACTIVITY_INFO_CLIENT = 5;
	public const byte INTO_TILI_COPY_CLIENT = 6;	//使用体力进入副本
	public const byte RET_SAODANG_COPY_CLIENT = 22;
	public const byte RET_INTO_TILI_COPY_CLIENT = 7;
	public const byte FIN_COPY_LIST_CLIENT = 9;
	public const byte COPY_TIME_CLIENT = 11;		//副本时间
	public const byte TEAM_COPY_CLIENT = 8;
	public const byte TEAM_COPY_START_CLIENT = 12;
	public const byte TEAM_COPY_ADD_CLIENT = 13;
	public const byte TEAM_COPY_DEL_CLIENT = 14;
	public const byte COPY_FAIL_CLIENT = 15;
	public const byte COPY_TIME_LIST = 16;
	public const byte NPC_LOST_OBJECT_CLIENT = 17;		//副本战斗掉落
	public const byte ZUANSHI_COPY_INFO_CLIENT = 18;		//钻石副本副本数据
	public const byte DIFFICULT_COPY_INFO_CLIENT = 19;	//难度副本数据
	public const byte TYPE_COPY_REWARD_CLIENT = 20;	//类型副本集合完成奖励数据
	public const byte CHOU_JIANG_CLIENT = 31;		//pvp结束抽奖
	public const byte LUCK_STAR_CLIENT = 32;	//幸运星

	/// <summary>
	/// Base of every quest-group message. It fixes gsCmd at 23 and adds a 4-byte id that travels
	/// right after the base header, so every subclass payload starts four bytes later. Subclasses
	/// call base.Pack or base.UnPack first and then append to mData or continue reading at
	/// unpackpos.
	/// </summary>
	public class stQuestClientCmd : stNullClientCmd
	{
		public uint	id;
		public stQuestClientCmd()
		{
			gsCmd = 23;
		}
		public override void Pack()
		{
			base.Pack();
			CUtility.uintToBytesList(id, this.mData);
		}
		public override void UnPack(byte[]msg)
		{
			base.UnPack(msg);
			// Reads id at the offset the base header left in unpackpos and advances past its four
			// bytes. Every subclass UnPack depends on this step to find its own first field.
			id = CUtility.BytesTouint(msg,unpackpos);
			unpackpos += 4;
		}
	}

	/// <summary>
	/// Incoming quest description. After id come a 64-byte name, the newOne byte and the 4-byte
	/// start, 69 bytes of payload in all.
	/// </summary>
	public class stQuestInfoClientCmd:stQuestClientCmd
	{
        public byte[] name;
		public byte			newOne;
		public uint		start;			//0:handling  其他表示完成的时间
		public byte[] info = null;	
		
		public stQuestInfoClientCmd()
		{
			gsParam = QUEST_INFO_CLIENT;
			newOne = 0;
		}
		
		public override void  UnPack(byte[] msg)
		{
			base.UnPack(msg);
            // The name is copied as 64 raw bytes rather than decoded into a string, so any text
            // conversion is left to whoever reads the field.
            name = CUtility.BytesToBytes(msg,unpackpos,64);unpackpos+=64;
			newOne = msg[unpackpos];unpackpos++;
			start = CUtility.BytesTouint(msg,unpackpos);unpackpos+=4;
		}
	}

	public class stQuestVarsClientCmd:stQuestClientCmd
	{
		//   	0 taskVar 
		//   	1 user 
		//   	2 copy 
		//   	3 global 
		public byte			varType;
		public byte count;			//:32
		public Var[] vars_list;
		public enum QuestVarsEmun
		{
			MAX_NSIZE=32,
			MAX_VSIZE=128,
		};
		public class Var
		{
			public string	name = "";		//[MAX_NSIZE];
			public string	value = "";		//[MAX_VSIZE];
		}
		public stQuestVarsClientCmd()
		{
			gsParam = QUEST_VARS_CLIENT;
			varType = 0;
		}
		
		public override void  UnPack(byte[] msg)
		{
			base.UnPack(msg);
			varType = msg[unpackpos];unpackpos++;
			count = msg[unpackpos];unpackpos++;
			// count is a single byte, so there can be at most 255 entries. Each entry is a fixed
			// 32-byte name followed by a fixed 128-byte value, 160 bytes per entry, so count 3
			// consumes 480 bytes after the varType and count bytes. A count of 0 yields an empty
			// array rather than null.
			vars_list = new Var[count];
			for(int i=0;i<count;i++)
			{
				Var temp=new Var();
				temp.name = CUtility.BytesToString(msg,unpackpos,32);unpackpos+=32;
				temp.value = CUtility.BytesToString(msg,unpackpos,128);unpackpos+=128;
				vars_list[i] = temp;
			}
		}
	}

	public class stRequestQuestClientCmd:stQuestClientCmd
	{
		public string	target;			//MAX_COMMUNITY_ID_LEN
		public byte offset;

		public stRequestQuestClientCmd()
		{
			gsParam = REQUEST_QUEST_CLIENT;
		}

		public override void Pack()
		{
			base.Pack();
			// target always occupies exactly 16 bytes on the wire, encoded into this fresh zeroed
			// buffer by StringToTdrBytesDefault. offset follows as one byte, so the payload after
			// id is 17 bytes.
			byte []temp = new byte[16];
			CUtility.StringToTdrBytesDefault(temp,target);
			CUtility.BytesToBytesList(temp,this.mData);
			this.mData.Add(offset);
		}
	}

	/// <summary>
	/// Carries nothing beyond the inherited id, and both overrides only forward to the base. The
	/// quest to abandon is chosen solely by setting id before Pack.
	/// </summary>
	public class stAbandonQuestClientCmd:stQuestClientCmd
	{
		public stAbandonQuestClientCmd()
		{
			gsParam = ABANDON_QUEST_CLIENT;
		}
		
		public override void  Pack()
		{
			base.Pack();
		}
		
		public override void  UnPack(byte[] msg)
		{
			base.UnPack(msg);
		}
	}

	public class stCartControlQuestClientCmd:stQuestClientCmd
	{
		public stCartControlQuestClientCmd()
		{
			gsParam = CART_CONTROL_QUEST_CLIENT;
		}
	}

	public class stReqClearDayVarsQuestClientCmd:stQuestClientCmd
	{
		public stReqClearDayVarsQuestClientCmd()
		{
			gsParam = REQ_CLEAR_DAY_VARS_QUEST_CLIENT;
		}
	}

	public class stReqFinQuestSetClientCmd:stQuestClientCmd
	{
		public ushort num;
		public ushort[] info;
		public stReqFinQuestSetClientCmd()
		{
			gsParam = REQ_FIN_QUEST_SET_CLIENT;
			num = 0;
		}
		public override void UnPack(byte[] msg)
		{
			base.UnPack(msg);
			// These reads use the ref overload of BytesToUshort and never add to unpackpos here,
			// so moving past each 2-byte value is left to that helper. With num 3, the method
			// reads 2 + 3 × 2 = 8 bytes.
			num=CUtility.BytesToUshort(msg,ref unpackpos);
			info=new ushort[num];
			for(int i=0;i<num;i++)
			{
				info[i]=CUtility.BytesToUshort(msg,ref unpackpos);
			}
		}
		public override void Pack()
		{
			base.Pack();
			// Pack sends only num after id and none of the info entries.
			CUtility.ushortToBytesList(num,mData);
		}
	}

	public class stActiveNormalInfo
	{
		public uint			active;
		public uint			activeScore;
		public uint			activeRank;
	}
	public class stReqQuestInfoQuestClientCmd:stQuestClientCmd
	{
		public stReqQuestInfoQuestClientCmd()
		{
			gsParam = REQ_QUEST_INFO_QUEST_CLIENT;
		}
		public override void Pack()
		{
			base.Pack();
		}
	}

	public class stReqDaZhuanPanAwardQuestClientCmd:stQuestClientCmd
	{
		public ushort dazhuanpan;
		public ushort score;

		public stReqDaZhuanPanAwardQuestClientCmd()
		{
			gsParam = REQ_DAZHUANPAN_AWARD_QUEST_CLIENT;
		}
	}

	public class stReqDaZhuanPanAwardStateQuestClientCmd:stQuestClientCmd
	{
		public ushort dazhuanpan;
		public byte bigaward;
		public byte mybigaward;
		public ushort num;
		public ushort[] info;

		public stReqDaZhuanPanAwardStateQuestClientCmd()
		{
			gsParam = REQ_DAZHUANPAN_AWARD_STATE_QUEST_CLIENT;
			num = 0;
		}
	}
	

	public class stNewActiveInfo
	{
		public uint id;
		public string title;
		public uint startTime;
		public uint endTime;
		public byte type;
		public byte hasitem;
		public byte state;

		/// <summary>
		/// Parses one activity entry starting at curpos and returns the offset just after it. The
		/// layout is a 4-byte id, a 32-byte title, two 4-byte times, then type, hasitem and state
		/// as single bytes, 47 bytes per entry.
		/// </summary>
		public int UnPack(byte[] msg,int curpos)
		{
			int i=curpos;
			id = CUtility.BytesTouint(msg,i);i+=4;
			title = CUtility.BytesToString(msg,i,32);i+=32;
			startTime = CUtility.BytesTouint(msg,i);i+=4;
			endTime = CUtility.BytesTouint(msg,i);i+=4;
			type = msg[i];i++;
			hasitem = msg[i];i++;
			state = msg[i];i++;
			return i;
		}
	}
	
	public class stAddListActiveClientCmd:stQuestClientCmd
	{
		public ushort num;
		public stNewActiveInfo[] info;

		public stAddListActiveClientCmd()
		{
			gsParam = ADD_LIST_ACTIVE_CLIENT;
			num = 0;

		}
		public override void UnPack(byte[] msg)
		{
			base.UnPack(msg);
			// num is a 2-byte count. The loop feeds each entry's returned offset back into
			// unpackpos, so entry k starts 47 × k bytes past the count.
			num = CUtility.BytesToUshort(msg,unpackpos);unpackpos+=2;
			info = new stNewActiveInfo[num];
			for(int i=0; i<num; i++)
			{
				info[i] = new stNewActiveInfo();
				unpackpos = info[i].UnPack(msg,unpackpos);
			}
		}
	}

	public class stOpenActiveClientCmd:stQuestClientCmd
	{
		public stOpenActiveClientCmd()
		{
			gsParam = OPEN_ACTIVE_CLIENT;
		}
	}

	/// <summary>
	/// Incoming activity content: a 4-byte value, then always five item records, then a
	/// length-prefixed text.
	/// </summary>
	public class stContentActiveClientCmd:stQuestClientCmd
	{
		/// <summary>
		/// The array length of 5 fixes how many item records UnPack reads, so changing it changes
		/// the expected message layout.
		/// </summary>
		public ItemClientCmd.stItemInfo[] items = new ItemClientCmd.stItemInfo[5];
		public uint value;
		public ushort num;
		public string text;

		public stContentActiveClientCmd()
		{
			gsParam = CONTENT_ACTIVE_CLIENT;
		}
		public override void UnPack(byte[] msg)
		{
			base.UnPack(msg);
			value = CUtility.BytesTouint(msg, unpackpos); unpackpos += 4;
			for(int i=0;i<items.Length;i++)
			{
				items[i] = new ItemClientCmd.stItemInfo();
				unpackpos = items[i].UnPack(msg,unpackpos);
			}
			// num is the byte length of the text, not an item count. The string is decoded from
			// exactly num bytes and unpackpos moves by num, so a length of 12 consumes 12 bytes.
			num = CUtility.BytesToUshort(msg, unpackpos);unpackpos+=2;
			text = CUtility.BytesToString(msg,unpackpos,(int)num);
			unpackpos+=num;
		}
	}

	public enum eGetActiveReward
	{
		/// <summary>
		/// Only this member is given a value; ok and err take 1 and 2 by position, and all three
		/// fit the one-byte ret field of the reward command below.
		/// </summary>
		eGetActiveReward_unknown = 0,
		eGetActiveReward_ok,
		eGetActiveReward_err,
	};
	/// <summary>
	/// Pack and UnPack are symmetric: id, then the single ret byte, which the constructor starts at
	/// 0.
	/// </summary>
	public class stGetActiveRewardClientCmd:stQuestClientCmd
	{
		public byte ret;

		public stGetActiveRewardClientCmd()
		{
			gsParam = GET_ACTIVE_REWARD_CLIENT;
			ret = 0;
		}
		public override void Pack()
		{
			base.Pack();
			this.mData.Add(ret);
		}
		public override void UnPack(byte[] msg)
		{
			base.UnPack(msg);
			ret = msg[unpackpos];unpackpos++;
		}
	}

	public class stQuestInfo
	{
		public uint id;

		public int UnPack(byte[] msg,int pos)
		{
			// id is declared uint but only two bytes are read through BytesToUshort. Values
			// therefore stop at 65535, and each record takes 2 bytes.
			id = CUtility.BytesToUshort(msg,pos);
			pos+=2;

			return pos;
		}
	}

	public class stQuestListClientCmd:stQuestClientCmd
	{
		public uint num;
		public stQuestInfo[] info;
		public stQuestListClientCmd()
		{
			gsParam = QUEST_LIST_CLIENT;
			num = 0;
		}

		public override void UnPack(byte[] msg)
		{
			base.UnPack(msg);
			// num is likewise a 2-byte count stored in a uint. Each stQuestInfo then consumes 2
			// bytes, so 4 quests take 2 + 8 bytes.
			num = CUtility.BytesToUshort(msg,unpackpos);
			unpackpos += 2;
			info = new stQuestInfo[num];
			for(int i=0;i<num;i++)
			{
				info[i] = new stQuestInfo();
				unpackpos = info[i].UnPack(msg,unpackpos);
			}
		}
	}

	public class stNewRequestQuestClientCmd:stQuestClientCmd
	{
		public uint eventID;		//eQuestEvent
		public byte offset;
		public uint npctempID;

		public stNewRequestQuestClientCmd()
		{
			gsParam = NEW_REQUEST_QUEST_CLIENT;
			offset = 0;
			npctempID = 0;
		}
		/// <summary>
		/// Writes 13 bytes after id: eventID as a full 4-byte value even though eQuestEvent numbers
		/// fit in one byte, then offset as one byte, then the 4-byte npctempID. The constructor
		/// zeroes offset and npctempID, so they go out as 0 unless set.
		/// </summary>
		public override void Pack()
		{
			base.Pack();
			CUtility.uintToBytesList(eventID,this.mData);
			this.mData.Add(offset);
			CUtility.uintToBytesList(npctempID, this.mData);
		}
	}
		     

	public class stAwardRetNotifyClientCmd:stQuestClientCmd
	{
		public byte type;
		public byte ret;
		public ulong			dam;
		public ushort		percent;
		public ushort		totalPercent;
		public MapDataClientCmd.stPaiHangInfo firstUser;
		public ushort num;
		public ItemClientCmd.stItemInfo[] info;

		/// <summary>
		/// Both line-ups are fixed at five cards. UnPack fills exactly Length entries, so these
		/// array sizes are part of the wire layout.
		/// </summary>
		public stCompareCard[] myData = new stCompareCard[5];
		public stCompareCard[] enemyData = new stCompareCard[5];
		public stAwardRetNotifyClientCmd()
		{
			gsParam = AWARD_RET_NOTIFY_CLIENT;
		}

		public override void UnPack(byte[] msg)
		{
			base.UnPack(msg);
			// Field order: type, ret, 8-byte dam, two 2-byte percentages, the firstUser record,
			// five own cards, five enemy cards (9 bytes each, 90 in all), then a 2-byte item count
			// and the items. Each nested UnPack returns the next offset, which is stored back so
			// the following read lines up.
			type = msg[unpackpos];unpackpos++;
			ret= msg[unpackpos];unpackpos++;
			dam = CUtility.BytesToULong(msg, unpackpos);unpackpos+=8;
			percent = CUtility.BytesToUshort(msg, unpackpos);unpackpos+=2;
			totalPercent = CUtility.BytesToUshort(msg, unpackpos);unpackpos+=2;
			firstUser = new MapDataClientCmd.stPaiHangInfo();
			unpackpos = firstUser.UnPack(msg,unpackpos);
			for(int i=0;i<myData.Length;i++)
			{
				stCompareCard card = new stCompareCard();
				unpackpos = card.UnPack(msg,unpackpos);
				myData[i] = card;
			}
			for(int i=0;i<enemyData.Length;i++)
			{
				stCompareCard card = new stCompareCard();
				unpackpos = card.UnPack(msg,unpackpos);
				enemyData[i] = card;
			}
			num = CUtility.BytesToUshort(msg, unpackpos);unpackpos+=2;
			info = new ItemClientCmd.stItemInfo[num];
			for(int i=0; i<num; i++)
			{
				info[i] = new ItemClientCmd.stItemInfo();
				unpackpos = info[i].UnPack(msg,unpackpos);
			}
		}
	}

	public class stPiPeiDamUserInfo
	{
		public uint     userID;
		public string   playerName;
		public byte     campID;
		public uint     getScore;
		public uint     totalDam;
		public uint     totalGetDam;
		public uint     totalHeal;
		public ushort   totalKill;
		public ushort   totalDeath;
		public ushort   totalHelpKill;
		public uint     lastKillTime;
		public uint     lastKillNum;

		/// <summary>
		/// Reads one per-player fight summary and returns the offset after it. The layout is a
		/// 4-byte id, a 33-byte name, the camp byte, four 4-byte totals, three 2-byte counters and
		/// two 4-byte last-kill fields, 68 bytes per player.
		/// </summary>
		public int UnPack(byte[] msg,int pos)
		{
			userID = CUtility.BytesTouint(msg,pos);
			pos+=4;
			playerName = CUtility.BytesToString(msg,pos,33);
			pos+=33;
			campID = msg[pos];
			pos+=1;
			getScore = CUtility.BytesTouint(msg,pos);
			pos+=4;
			totalDam = CUtility.BytesTouint(msg,pos);
			pos+=4;
			totalGetDam = CUtility.BytesTouint(msg,pos);
			pos+=4;
			totalHeal = CUtility.BytesTouint(msg,pos);
			pos+=4;
			totalKill = CUtility.BytesToUshort(msg,pos);
			pos+=2;
			totalDeath = CUtility.BytesToUshort(msg,pos);
			pos+=2;
			totalHelpKill = CUtility.BytesToUshort(msg,pos);
			pos+=2;
			lastKillTime = CUtility.BytesTouint(msg,pos);
			pos+=4;
			lastKillNum = CUtility.BytesTouint(msg,pos);
			pos+=4;
			return pos;
		}
	}

	public class stPiPeiAwardClientCmd:stQuestClientCmd
	{
		public ushort copyID;
		public byte win;
		public ushort score;
		public byte userNum;
		public stPiPeiDamUserInfo[] userInfo;

		public stPiPeiAwardClientCmd()
		{
			gsParam = PI_PEI_AWARD_CLIENT;
			userNum = 0;
			score = 0;
		}

		public override void UnPack(byte[] msg)
		{
			base.UnPack(msg);
			copyID = CUtility.BytesToUshort(msg,unpackpos);unpackpos+=2;
			win = msg[unpackpos];unpackpos++;
			score = CUtility.BytesToUshort(msg,unpackpos);unpackpos+=2;
			// userNum is one byte, so at most 255 players. With 10 players, the list takes 680
			// bytes after the 6 bytes of copyID, win, score and userNum.
			userNum = msg[unpackpos];unpackpos++;
			userInfo = new stPiPeiDamUserInfo[userNum];
			for(int i=0; i<userNum;i++)
			{
				userInfo[i] = new stPiPeiDamUserInfo();
				unpackpos = userInfo[i].UnPack(msg,unpackpos);
			}
		}
	}
	
	public class stCheckWarScoreClientCmd : stQuestClientCmd
	{
		public uint camp11Score;
		public uint camp12Score;

		public stCheckWarScoreClientCmd()
		{
			gsParam = CHECK_WAR_SCORE;
			camp11Score = camp12Score = 0;
		}
		/// <summary>
		/// Pack and UnPack share one 8-byte layout after id: the camp 11 score, then the camp 12
		/// score, each 4 bytes. The constructor zeroes both, so an untouched instance packs two
		/// zero scores.
		/// </summary>
		public override void Pack()
		{
			base.Pack ();
			CUtility.uintToBytesList(camp11Score,this.mData);
			CUtility.uintToBytesList(camp12Score,this.mData);
		}
		public override void UnPack (byte[] msg)
		{
			base.UnPack (msg);
			camp11Score = CUtility.BytesTouint(msg,unpackpos);unpackpos+=4;
			camp12Score = CUtility.BytesTouint(msg,unpackpos);unpackpos+=4;
		}
	}

	public class stNotifyWarScoreClientCmd:stQuestClientCmd
	{
		public ushort reqID;
		public uint reqPower;

		public stNotifyWarScoreClientCmd()
		{
			gsParam = NOTYFY_WAR_SCORE;
		}
		/// <summary>
		/// Reads a 2-byte reqID and a 4-byte reqPower, 6 bytes after id.
		/// </summary>
		public override void UnPack(byte[] msg)
		{
			base.UnPack(msg);
			reqID = CUtility.BytesToUshort(msg,unpackpos);unpackpos+=2;
			reqPower = CUtility.BytesTouint(msg,unpackpos);unpackpos+=4;
		}
	}

	public class stNotifyFlagPosClientCmd:stQuestClientCmd
	{
		public uint userID;
		public ushort flagID ;
		public float x;
		public float y;
		public float z;

		public stNotifyFlagPosClientCmd()
		{
			gsParam = NOTIFY_FLAG_POS;
		}
		public override void UnPack(byte[] msg)
		{
			base.UnPack(msg);
			userID = CUtility.BytesTouint(msg,unpackpos);unpackpos+=4;
			flagID = CUtility.BytesToUshort(msg,unpackpos);unpackpos+=2;
			// The coordinates use BitConverter.ToSingle, which follows the byte order of the
			// machine running the client, while the other fields go through CUtility. x, y and z
			// take 12 bytes in total.
			x = System.BitConverter.ToSingle(msg ,unpackpos);unpackpos+=4; 
			y = System.BitConverter.ToSingle(msg , unpackpos);unpackpos+=4;
			z = System.BitConverter.ToSingle(msg , unpackpos);unpackpos+=4;
		}
	}
	public class stScoreUserInfo
	{
		public ushort score;
		public string _name;
		
	}
	public class stNotifyCopyScorePaiHangClientCmd:stQuestClientCmd
	{
		public ushort myScore;
		public byte type;
		public byte num;		
		public stScoreUserInfo[] info;

		public stNotifyCopyScorePaiHangClientCmd()
		{
			gsParam = NOTIFY_COPY_SCORE_PAIHANG;
			num = 0;
		}
		public override void Pack()
		{
			base.Pack();			
			CUtility.ushortToBytesList(myScore, this.mData);
			this.mData.Add(type);
			this.mData.Add(num);
			info = new stScoreUserInfo[num];
			for(int i=0;i<num;i++)
			{
				info[i] = new stScoreUserInfo();
				CUtility.ushortToBytesList(info[i].score, this.mData);
				CUtility.stringToBytesList(info[i]._name,this.mData,32);
			}
		}
		public override void UnPack(byte[] msg)
		{
			base.UnPack(msg);
			// After a 2-byte myScore come type and a one-byte count, so there are at most 255
			// entries. Each entry is a 2-byte score and a 32-byte name, 34 bytes, read through the
			// ref overloads with no manual advance.
			myScore = CUtility.BytesToUshort(msg,ref unpackpos);
			type = msg[unpackpos];unpackpos++;
			num = msg[unpackpos];unpackpos++;
			info = new stScoreUserInfo[num];
			for(int i=0;i<num;i++)
			{
				info[i] = new stScoreUserInfo(); 
				info[i].score = CUtility.BytesToUshort(msg,ref unpackpos);
				info[i]._name = CUtility.BytesToString(msg,ref unpackpos,32);
			}
		}
	}

	public class stNotifyCopyBossClientCmd:stQuestClientCmd
	{
		public ushort boss;
		public byte action; 

		public stNotifyCopyBossClientCmd()
		{
			gsParam = NOTIFY_COPY_BOSS;
		}
		public override void UnPack(byte[] msg)
		{
			base.UnPack(msg);
			// boss is read through the ref overload with no explicit advance, and action follows
			// as one byte at the resulting position.
			boss = CUtility.BytesToUshort(msg,ref unpackpos);
			action = msg[unpackpos];unpackpos++;
		}
	}
	public class stKeJuTestClientCmd:stQuestClientCmd	
	{
		public byte type;    
		public byte testSeq; 
		public ushort testID;
		public ushort addScore;
		public ushort curScore;

		public stKeJuTestClientCmd()
		{
			gsParam = KE_JU_TEST_CLIENT;
			testSeq = 0;
			addScore = curScore = testID = 0;
			type = 0;
		}
		/// <summary>
		/// Reads type and testSeq as bytes, then testID, addScore and curScore as 2-byte values, 8
		/// bytes after id, in that fixed order.
		/// </summary>
		public override void UnPack(byte[] msg)
		{
			base.UnPack(msg);
			type = msg[unpackpos]; unpackpos++;
			testSeq = msg[unpackpos]; unpackpos++;
			testID = CUtility.BytesToUshort(msg,unpackpos); unpackpos+=2;
			addScore = CUtility.BytesToUshort(msg,unpackpos);unpackpos+=2;	
			curScore = CUtility.BytesToUshort(msg,unpackpos);unpackpos+=2;
		}
	}

	public class stKeJuAnswerClientCmd:stQuestClientCmd
	{
		public byte answer;
		public bool useMoney;
		public string str;

		public stKeJuAnswerClientCmd()
		{
			gsParam = KE_JU_ANSWER_CLIENT;
			str = string.Empty;
		}
		/// <summary>
		/// Writes the answer byte, useMoney through boolToBytesList, then str in a 32-byte field.
		/// str starts as string.Empty, so Pack always has a string to write.
		/// </summary>
		public override void Pack()
		{
			base.Pack();
			this.mData.Add(answer);
            CUtility.boolToBytesList(useMoney,this.mData);
            CUtility.stringToBytesList(str,this.mData,32);
		}
	}

	public class stKeJuNextTestClientCmd:stQuestClientCmd
	{
		public byte type;    
		public byte testSeq;
		public ushort testID;		
		public uint npcTempID;		
		public ushort buyLanternAnswerIngot;

		public stKeJuNextTestClientCmd()
		{
			gsParam = KE_JU_NEXT_TEST_CLIENT;
			testID = 0;
			testID = 0;
		}
		/// <summary>
		/// Pack and UnPack share one 10-byte layout after id: type, testSeq, 2-byte testID, 4-byte
		/// npcTempID and 2-byte buyLanternAnswerIngot.
		/// </summary>
		public override void Pack()
		{
			base.Pack();
			this.mData.Add(type);
			this.mData.Add(testSeq);
			CUtility.ushortToBytesList(testID,this.mData);			
			CUtility.uintToBytesList(npcTempID,this.mData);
			CUtility.ushortToBytesList(buyLanternAnswerIngot,this.mData);
		}
		public override void UnPack(byte[] msg)
		{
			base.UnPack(msg);
			type = msg[unpackpos]; unpackpos++;
			testSeq = msg[unpackpos]; unpackpos++;
			testID = CUtility.BytesToUshort(msg, unpackpos); unpackpos += 2;
			npcTempID = CUtility.BytesTouint(msg,unpackpos); unpackpos+=4;
			// The last field goes through BytesToUshortRef, which takes unpackpos by reference and
			// advances it itself instead of using the explicit += seen above.
			buyLanternAnswerIngot = CUtility.BytesToUshortRef(msg, ref unpackpos);
		}
	}

	public enum eTestState
	{
		/// <summary>
		/// Only fin is given a value (0); ready, voice, askAnswer and result follow as 1 to 4 by
		/// position, the values the testState byte uses.
		/// </summary>
		eTestState_fin = 0,
		eTestState_ready,
		eTestState_voice,
		eTestState_askAnswer,
		eTestState_result
	};
	public class stGouHuoTestClientCmd : stQuestClientCmd
	{
		public byte testState;			//eTestState
		public byte testSeq;
		public ushort testID;
		public ushort[] answerNpcID;  

		public stGouHuoTestClientCmd()
		{
			gsParam = GOU_HUO_TEST_CLIENT;
			testState = testSeq = 0;
			testID = 0;
		}
		public override void UnPack(byte[] msg)
		{
			base.UnPack(msg);
			testState = msg[unpackpos]; unpackpos++;
			testSeq = msg[unpackpos]; unpackpos++;
			testID = CUtility.BytesToUshort(msg,unpackpos); unpackpos+=2;
			// Exactly four answer NPC ids follow, 2 bytes each, with no count in the message. The
			// payload after id is therefore always 12 bytes.
			answerNpcID = new ushort[4];
			for(int i=0; i<answerNpcID.Length; i++)
			{
				answerNpcID[i] = CUtility.BytesToUshort(msg,unpackpos); unpackpos+=2;
			}
		}
	}

////////////////////////////////////////////////////////////////添加创帮会积分通知
	public class stUnionScore
	{
		public uint unionID;
		public uint score;
	}

	public class stUnionFightScoreClientCmd : stQuestClientCmd
	{
		public ushort totalKill;
		public ushort totalDeath ;
		public ushort num;
		public stUnionScore[] info;

		public stUnionFightScoreClientCmd()
		{
			gsParam = UNION_FIGHT_SCORE;
			num = 0;
		}
		public override void Pack()
		{
			base.Pack();			
			CUtility.ushortToBytesList(totalKill, this.mData);
			CUtility.ushortToBytesList(totalDeath, this.mData);
			// Pack sends the two counters and num but none of the info entries.
			CUtility.ushortToBytesList(num, this.mData);
		}
		public override void UnPack(byte[] msg)
		{
			base.UnPack(msg);
			totalKill = CUtility.BytesToUshort(msg,ref unpackpos);
			totalDeath = CUtility.BytesToUshort(msg,ref unpackpos);
			num = CUtility.BytesToUshort(msg,ref unpackpos);
			info = new stUnionScore[num];
			for(int i=0;i<num;i++)
			{
				info[i] = new stUnionScore(); 
				info[i].unionID = CUtility.BytesTouint(msg,ref unpackpos);
				// Each entry is a 4-byte union id and a 4-byte score. Between the two reads, the
				// loop calls GlobalData.GetInstance.RequestGuildName for every listed union, a
				// side effect of decoding beyond filling info.
				GlobalData.GetInstance.RequestGuildName(info[i].unionID,0);
				info[i].score = CUtility.BytesTouint(msg,ref unpackpos);
			}
		}
	}

	public class stUnionFightWenYiClientCmd : stQuestClientCmd
	{
		public byte area  ;

		public stUnionFightWenYiClientCmd()
		{
			gsParam = UNION_FIGHT_WENYI;
			area = 0;
		}
		public override void UnPack(byte[] msg)
		{
			base.UnPack(msg);
			// A single area byte follows id.
			area = msg[unpackpos];unpackpos++;
		}
	}
	////////////////////////////////////////////////////////////////添加创帮会积分通知
	
	public class stCheckGhostKillClientCmd : stQuestClientCmd
	{
		public uint kill1;
		public uint kill2;
		public uint who1;    //npc tempID
		public uint who2;    //npc tempID

		public stCheckGhostKillClientCmd()
		{
			gsParam = CHECK_GHOST_KILL;
		}
		/// <summary>
		/// Pack and UnPack use the same 16-byte layout after id: kill1, kill2, who1 and who2, four
		/// 4-byte values in that order.
		/// </summary>
		public override void Pack()
		{
			base.Pack();
			CUtility.uintToBytesList(kill1, this.mData);
			CUtility.uintToBytesList(kill2, this.mData);
			CUtility.uintToBytesList(who1, this.mData);
			CUtility.uintToBytesList(who2, this.mData);
		}
		public override void UnPack(byte[] msg)
		{
			base.UnPack(msg);
			kill1 = CUtility.BytesTouint(msg,unpackpos);unpackpos+=4;
			kill2 = CUtility.BytesTouint(msg,unpackpos);unpackpos+=4;
			who1 = CUtility.BytesTouint(msg,unpackpos);unpackpos+=4;
			who2 = CUtility.BytesTouint(msg,unpackpos);unpackpos+=4;
		}
	}

	#region copy
	#region copy活动

	//人物副本
	
	public class stCopyClientCmd:stNullClientCmd
	{
		/// <summary>
		/// Base of the copy group: it sets gsCmd to 51 and, unlike stQuestClientCmd, adds no id.
		/// Copy payloads therefore start right after the base header, and its own Pack and UnPack
		/// only forward to the base.
		/// </summary>
		public stCopyClientCmd()
		{
			gsCmd = 51;
		}

		public override void Pack()
		{
			base.Pack();
		}

		public override void UnPack(byte[] msg)
		{
			base.UnPack(msg);
		}
	}

	/// <summary>
	/// The copy enums declared private are visible only inside QuestClientCmd, while eCampID is
	/// internal and reachable anywhere in the assembly.
	/// </summary>
	private enum eCopyType
	{
		eCopyType_person = 0,
		eCopyType_personFight = 1,
		eCopyType_team = 2,
		eCopyType_teamFight = 3,
		eCopyType_sept = 4,
		eCopyType_septFight = 5,
		eCopyType_union = 6,
		eCopyType_unionFight = 7,
		eCopyType_country = 8,
		eCopyType_countryFight = 9,
		eCopyType_max = 10,
	}

	private enum eCopyState
	{
		eCopyState_wait = 0,
		eCopyState_start_wait = 1,
		eCopyState_start = 2,
		eCopyState_result_wait = 3,
		eCopyState_result = 4,
		eCopyState_finish = 5,
	}

	private enum eCopyStartEvent
	{
		eCopyStartEvent_no = 0,
		eCopyStartEvent_time = 1,
		eCopyStartEvent_member = 2,
		eCopyStartEvent_timemember = 3,
	}

	private enum eCopyDate
	{
		eCopyDate_none = 0,
		eCopyDate_day = 1,
		eCopyDate_week = 2,
		eCopyDate_month = 3,
	}

	private enum eCampType
	{
		eCampType_none = 0,
		eCampType_user = 1,
		eCampType_family = 2,
		eCampType_union = 3,
		eCampType_country = 4,
		eCampType_max = 5,
	}

	internal enum eCampID
	{
		eCampID_middle = 255,
		eCampID_self = 1,
		eCampID_other = 2,
		eCampID_def = 11,
		eCampID_att = 12,
		eCampID_3 = 13,
		eCampID_4 = 14,
		eCampID_5 = 15,
	}

	private enum eCampMatchType
	{
		eCampMatchType_order = 0,
		eCampMatchType_random = 1,
		eCampMatchType_design = 2,
		eCampMatchType_system = 3,
		eCampMatchType_country = 4,
		eCampMatchType_union = 5,
		eCampMatchType_unionMulti = 6,
		eCampMatchType_countryCamp = 7,
		eCampMatchType_selfCountryCamp = 8,
		eCampMatchType_copy = 9,
	}

	private enum eAddCampMatch
	{
		eAddCampMatch_ok = 0,
		eAddCampMatch_norelation = 1,
		eAddCampMatch_nouser = 2,
		eAddCampMatch_full = 3,
		eAddCampMatch_designexist = 4,
		eAddCampMatch_design = 5,
		eAddCampMatch_system = 6,
		eAddCampMatch_copy = 7,
		eAddCampMatch_victory = 8,
		eAddCampMatch_destory = 9,
	}

	//Camp  阵营
    public class stCampUserInfo
    {
        public uint userID;
        public string userName;
        public ushort score;
        public ushort onlineTime;
		
    }
    public class stCampInfo
    {
        public byte id;
        public uint campID; //足球副本使用
        public string campName;
        public ushort score;

        public stCampInfo()
        {
        }
    }

	public class stCopyInfo
	{
		public byte copyType;				//eCopyType
		public uint copyID;
		public string copyName;
		public uint createID;				//若为组队，创建者ID
		public uint copyScene;
		public byte copyState;				//eCopyState
		public byte startEvent;				//eCopyStartEvent
		public uint startTime;				//开始时间或者0
        public uint endTime;				//结束时间或者0
		public byte campType;               //阵营类型
		public byte campNum;				//若为多方类型的副本
        public stCampInfo[] camp;
	}


	//进入新手副本
	public enum eIntoCopyScene
	{
		eIntoCopyScene_ok = 0,			//成功
		eIntoCopyScene_nouser,			//ID无效
		eIntoCopyScene_norelation,		//无关系
		eIntoCopyScene_nocopy,			//无效副本
		eIntoCopyScene_nocopyscene,	//无副本场景
		eIntoCopyScene_error,			//错误
		eIntoCopyScene_not_in_time,		//不在副本开启时间
	}
	
	public class stIntoCopyClientCmd:stCopyClientCmd
	{
		public uint			copyID;			//副本ID 回失败
		public uint		copyScene;		//回成功
		public byte ret;					//eIntoCopyScene

		public stIntoCopyClientCmd()
		{
			gsParam = INTO_COPY_CLIENT;
			copyID = copyScene = 0;
			ret = 0;
		}
		/// <summary>
		/// Pack sends only the base header, while UnPack reads copyID, copyScene and the ret byte,
		/// 9 bytes in all.
		/// </summary>
		public override void Pack()
		{
			base.Pack();
		}
		public override void UnPack(byte[] msg)
		{
			base.UnPack(msg);
			copyID = CUtility.BytesTouint(msg,unpackpos);unpackpos+=4;
			copyScene = CUtility.BytesTouint(msg,unpackpos);unpackpos+=4;
			ret = msg[unpackpos];unpackpos++;
		}
	};
	
    public class stCreateCopyClientCmd:stCopyClientCmd
    {
        public ushort copyID;
        public byte directInto;

        public stCreateCopyClientCmd()
        {
            gsParam = CREATE_COPY_CLIENT;
            copyID = 0;
            directInto = 0;
        }
        /// <summary>
        /// Writes a 2-byte copyID and the directInto byte, 3 bytes after the header. This class
        /// reads no fields of its own, since it has no UnPack override.
        /// </summary>
        public override void Pack()
        {
            base.Pack();
            CUtility.ushortToBytesList(copyID, this.mData);
            this.mData.Add(directInto);
        } 
    };

	public enum eActivityType
	{
		eActivityType_person = 1,		//个人活动
		eActivityType_daily = 2,		//日常兑换
		eActivityType_war = 3,		//国战
		eActivityType_buchang = 4,		//补偿功能开放
	}

	public class stActivityInfo
	{
		public ushort name;//nameIndex;
		public ushort tip;//tipIndex;
		public ushort npc;//mapName;
		public byte huoyue;//active;
		public string var;
		public byte times;//maxTimes;
		public ushort begtime;
		public ushort endtime;
		public string weekvar;
		public byte weektimes;
		public byte payType;

		/// <summary>
		/// Reads one 80-byte activity record and returns the next offset. The layout is three
		/// 2-byte ids, the huoyue byte, a 33-byte var name, the times byte, two 2-byte times, a
		/// 33-byte weekly var name, then the weektimes and payType bytes.
		/// </summary>
		public int UnPack(byte[] msg,int curpos)
		{
			int i = curpos;
			name = CUtility.BytesToUshort(msg,i);i+=2;
			tip = CUtility.BytesToUshort(msg,i);i+=2;
			npc = CUtility.BytesToUshort(msg,i);i+=2;
			huoyue = msg[i];i++;
			var = CUtility.BytesToString(msg,i,33);i+=33;
			times = msg[i];i++;
			begtime = CUtility.BytesToUshort(msg,i);i+=2;
			endtime = CUtility.BytesToUshort(msg,i);i+=2;
			weekvar = CUtility.BytesToString(msg,i,33);i+=33;
			weektimes = msg[i];i++;
			payType = msg[i];i++;
			return i;
		}
	}

	public class stActivityInfoClientCmd:stCopyClientCmd
	{
		public ushort num;
		public stActivityInfo[] info;

		public stActivityInfoClientCmd()
		{
			gsParam = ACTIVITY_INFO_CLIENT;
			num=0;
		}
		public override void UnPack(byte[] msg)
		{
			base.UnPack(msg);
			// A 2-byte count comes first. The loop runs over info.Length, which equals num, so 3
			// activities take 2 + 240 bytes.
			num = CUtility.BytesToUshort(msg,unpackpos);
			unpackpos += 2;
			info = new stActivityInfo[num];
			for(int i=0;i<info.Length;i++)
			{
				info[i] = new stActivityInfo();
				unpackpos = info[i].UnPack(msg,unpackpos);
			}
		}
	}

	//体力进入副本
	public enum eIntoType
	{
		eIntoType_normal = 0,		//正常进入
		eIntoType_direct,			//忽略主线开启（直接进入下一关）
		eIntoType_team,			//主线组队进入
		eIntoType_pk,				//主线pk
		eIntoType_goldmine,		//采金
		eIntoType_gvepata,
	}
	public class stIntoTiliCopyClientCmd:stCopyClientCmd
	{
		public ushort copyID;
		public byte intoType;
		public byte num;			//进入次数

		public stIntoTiliCopyClientCmd()
		{
			gsParam = INTO_TILI_COPY_CLIENT;
			copyID = 0;
			num = 0;
		}
		/// <summary>
		/// Sends copyID as 2 bytes, then intoType and num as one byte each, 4 bytes after the
		/// header. The constructor zeroes copyID and num.
		/// </summary>
		public override void Pack()
		{
			base.Pack();
			CUtility.ushortToBytesList(copyID,this.mData);
			this.mData.Add(intoType);
			this.mData.Add(num);
		}
	}

	public class stSaoDandAward
	{
		public byte			index;
		public uint			exp;
		public uint			money;
		/// <summary>
		/// The ten-slot array is fixed, and UnPack always reads ten 6-byte stRetTiliAward records.
		/// Each stSaoDandAward is therefore 1 + 4 + 4 + 60 = 69 bytes.
		/// </summary>
		public stRetTiliAward[]	data = new stRetTiliAward[10];		//ItemData_BackAward_Na
	
		public stSaoDandAward()
		{
			index = 0;
		}
		public int UnPack(byte[] msg,int curpos)
		{
			index = msg[curpos];curpos++;
			exp = CUtility.BytesTouint(msg,curpos);curpos+=4;
			money = CUtility.BytesTouint(msg,curpos);curpos+=4;
			for(int i=0;i<data.Length;i++)
			{
				data[i] = new stRetTiliAward();
				curpos = data[i].UnPack(msg,curpos);
			}

			return curpos;
		}
	}
	public class stRetSaoDangCopyClientCmd:stCopyClientCmd
	{
		public ushort copyID;
		public byte intoRet;
		public byte num;
		public stSaoDandAward[] info;

		public stRetSaoDangCopyClientCmd()
		{
			gsParam = RET_SAODANG_COPY_CLIENT;
			num = 0;
		}
		public override void UnPack(byte[] msg)
		{
			base.UnPack(msg);
			// Layout: 2-byte copyID, the intoRet byte and a one-byte count, then count award
			// blocks of 69 bytes each. With num 2, the method reads 4 + 138 bytes.
			copyID = CUtility.BytesToUshort(msg,unpackpos);unpackpos+=2;
			intoRet = msg[unpackpos];unpackpos++;
			num = msg[unpackpos];unpackpos++;
			info = new stSaoDandAward[num];
			for(int i=0;i<num;i++)
			{
				info[i] = new stSaoDandAward();
				unpackpos=info[i].UnPack(msg,unpackpos);
			}
		}
	}
	
	public class stRetTiliAward
	{
		public ushort item;
		public uint num;

		/// <summary>
		/// Reads a 2-byte item id and a 4-byte amount, 6 bytes, and returns the next offset.
		/// </summary>
		public int UnPack(byte[] msg,int curpos)
		{
			item = CUtility.BytesToUshort(msg,curpos);curpos+=2;
			num = CUtility.BytesTouint(msg,curpos);curpos+=4;
			return curpos;
		}
	}

	public class stCompareCard
	{
		public ushort id;
		public byte level;
		public byte star;
		public byte quality;
		public uint damage;

		/// <summary>
		/// Reads one card: a 2-byte id, level, star and quality bytes, then a 4-byte damage, 9
		/// bytes in all. Ten such cards sit back to back in both the award notice and the tili
		/// result.
		/// </summary>
		public int UnPack(byte[] msg,int curpos)
		{
			int i=curpos;
			id = CUtility.BytesToUshort(msg,i);i+=2;
			level  = msg[i];i+=1;
			star  = msg[i];i+=1;
			quality  = msg[i];i+=1;
			damage = CUtility.BytesTouint(msg,i);i+=4;
			return i;
		}
	}
	//进入回复
	public enum eIntoRet
	{
		/// <summary>
		/// Values 0 to 9 come from position, and eIntoRet_failed is fixed at 10. Inserting a member
		/// anywhere before eIntoRet_level would shift the later ones so that it collides with 10.
		/// </summary>
		eIntoRet_ok = 0,				//成功
		eIntoRet_nocopy,				//无主线活动
		eIntoRet_noquest,				//没完成主线
		eIntoRet_notili,				//体力不够
		eIntoRet_nonum,					//进入次数不够
		eIntoRet_first,					//本次为第一次进入
		eIntoRet_first_ok,				//本次第一次进入并成功，下次客户端判断为正常次数类型
		eIntoRet_nostar,				//没有足够的星级
		eIntoRet_noitem,				//没有足够的道具
		eIntoRet_level,				//进入等级不对
		eIntoRet_failed = 10,			//活动失败
	}
	public class stRetIntoTiliCopyClientCmd:stCopyClientCmd
	{
		public ushort copyID;
		public byte intoType;
		public byte intoRet;
		public byte score;			//评分S~E
		public uint curTime;		//当前时间
		public uint bestTime;		//最佳时间
		public uint exp;
		public uint money;
		public byte moneyType;		//0:银币 1：绑钻
		public byte num;
		public stRetTiliAward[] info;
		public stCompareCard[] myData = new stCompareCard[5];
		public stCompareCard[] enemyData = new stCompareCard[5];
		public stRetIntoTiliCopyClientCmd()
		{
			gsParam = RET_INTO_TILI_COPY_CLIENT;
			num = 0;
			exp = (uint)0;
			money = (uint)0;
		}
		public override void UnPack(byte[] msg)
		{
			base.UnPack(msg);
			// Reads 22 bytes of fixed fields, from copyID through moneyType, then five own and
			// five enemy cards (90 bytes), then a one-byte award count and that many 6-byte
			// awards. With num 3, the payload is 22 + 90 + 1 + 18 = 131 bytes.
			copyID = CUtility.BytesToUshort(msg,unpackpos);unpackpos+=2;
			intoType = msg[unpackpos];unpackpos++;
			intoRet = msg[unpackpos];unpackpos++;
			score = msg[unpackpos];unpackpos++;
			curTime = CUtility.BytesTouint(msg,unpackpos);unpackpos+=4;
			bestTime = CUtility.BytesTouint(msg,unpackpos);unpackpos+=4;
			exp = CUtility.BytesTouint(msg,unpackpos);unpackpos+=4;
			money = CUtility.BytesTouint(msg,unpackpos);unpackpos+=4;
			moneyType = msg[unpackpos];unpackpos++;

			for(int i=0;i<myData.Length;i++)
			{
				stCompareCard card = new stCompareCard();
				unpackpos = card.UnPack(msg,unpackpos);
				myData[i] = card;
			}
			for(int i=0;i<enemyData.Length;i++)
			{
				stCompareCard card = new stCompareCard();
				unpackpos = card.UnPack(msg,unpackpos);
				enemyData[i] = card;
			}
			num = msg[unpackpos];unpackpos++;
			info = new stRetTiliAward[num];
			for(int i=0;i<num;i++)
			{
				stRetTiliAward temp = new stRetTiliAward();
				info[i] = temp;
				unpackpos = info[i].UnPack(msg,unpackpos);
			}
		}
	}
	//查询完成副本列表
	public class stFinCopyInfo
	{
		public ushort id;
		public uint time;
		public stFinCopyInfo()
		{
			id = 0;
			time = 0;
		}
		/// <summary>
		/// Reads a 2-byte copy id and a 4-byte time, 6 bytes, and returns the next offset.
		/// </summary>
		public int  UnPack(byte[] msg,int unpos)
		{
			id = CUtility.BytesToUshort(msg,unpos);unpos+=2;
			time = CUtility.BytesTouint(msg,unpos);unpos+=4;
			return unpos;
		}
	}
	public class stFinCopyListCopyClientCmd:stCopyClientCmd
	{
		public ushort num;
		public stFinCopyInfo[] info;

		public stFinCopyListCopyClientCmd()
		{
			gsParam = FIN_COPY_LIST_CLIENT;
			num = 0;
		}
		public override void UnPack(byte[] msg)
		{
			base.UnPack(msg);
			// A 2-byte count precedes the 6-byte entries, so 10 finished copies take 62 bytes.
			num = CUtility.BytesToUshort(msg,unpackpos);unpackpos+=2;
			info = new stFinCopyInfo[num];
			for(int i=0;i<num;i++)
			{
				stFinCopyInfo temp = new stFinCopyInfo();
				info[i] = temp;
				unpackpos = info[i].UnPack(msg,unpackpos);
			}
		}
	}
	
	//主线故事
	public class stStoryConfig
	{
		public byte id;
		public string name;

		public stStoryConfig()
		{
			id = 0;
		}
	}
	//副本时间 11
	public class stCopyTimeCopyClientCmd:stCopyClientCmd
	{
		public uint 	sceneID;//mapID;			//副本类型ID
		public uint copyScene;		//副本场景ID
        public uint lasttime;  //beginTime:关卡开始的时间 

		public stCopyTimeCopyClientCmd()
		{
			gsParam = COPY_TIME_CLIENT;
			lasttime = 0;
		}
	}
	//多人及团队副本
	public class stCopyTeamInfo
	{
		public uint id;		//组队ID
		public string name = "";		//名字
		public ushort level;		//等级
		public uint power;		//战斗力
		public ushort curCard;	//当前携带卡牌ID
		public ushort cardQuality;//当前携带卡牌品质
		public byte country;		//国家
		public byte attDef;
		public byte help;		//help
		public byte isnew;		//是否是新手

		public stCopyTeamInfo()
		{
		}
		/// <summary>
		/// Restores every numeric field to 0 and name to an empty string, so one instance can be
		/// reused for another member.
		/// </summary>
		public void ResetData()
		{
			id = 0;
			name = "";
			level = 0;
			power = 0;
			curCard = 0;
			cardQuality = 0;
			country = 0;
			attDef = 0;
			help = 0;
			isnew = 0;
		}
		/// <summary>
		/// Appends the 51-byte member record: 4-byte id, name in a fixed 33-byte zeroed buffer,
		/// 2-byte level, 4-byte power, 2-byte curCard and cardQuality, then country, attDef, help
		/// and isnew as bytes. Unpack reads the same order, so the two must change together.
		/// </summary>
		public void	Pack(List<byte> datas)
		{
			CUtility.uintToBytesList(id,datas);
			byte[] temp = new byte[33];
			CUtility.StringToTdrBytesDefault(temp,name);
			CUtility.BytesToBytesList(temp,datas);
			CUtility.ushortToBytesList(level,datas);
			CUtility.uintToBytesList(power,datas);
			CUtility.ushortToBytesList(curCard,datas);
			CUtility.ushortToBytesList(cardQuality,datas);
			datas.Add(country);
			datas.Add(attDef);
			datas.Add(help);
			datas.Add(isnew);
		}
		/// <summary>
		/// Mirrors Pack field for field and returns pos + 51.
		/// </summary>
		public int Unpack(byte[] msg,int pos)
		{
			int i=pos;
			id = CUtility.BytesTouint(msg,i);i+=4;
			name = CUtility.BytesToString(msg,i,33);i+=33;
			level = CUtility.BytesToUshort(msg,i);i+=2;
			power = CUtility.BytesTouint(msg,i);i+=4;
			curCard = CUtility.BytesToUshort(msg,i);i+=2;
			cardQuality = CUtility.BytesToUshort(msg,i);i+=2;
			country = msg[i];i++;
			attDef = msg[i];i++;
			help = msg[i];i++;
			isnew = msg[i];i++;
			return i;
		}
	}
	public enum eTeamCopy
	{
		eTeamCopy_leader = 0,
		eTeamCopy_pvp,			//pvp匹配多人组队副本
		eTeamCopy_goldmine,	//采金
		eTeamCopy_gvepata,
	}
	public enum eTeamCopyAttDef
	{
		eTeamCopyAttDef_def = 0,
		eTeamCopyAttDef_att = 1,
	}
	public class stTeamCopyClientCmd:stCopyClientCmd
	{
		public ushort copyID;
		public uint tempid;
		public byte teamCopyType;
		public ushort num;
		public stCopyTeamInfo[] info;

		//type:0 leader 1：pvp 匹配 2：采金匹配
		public stTeamCopyClientCmd()
		{
			gsParam = TEAM_COPY_CLIENT;
			num = 0;
			teamCopyType = 0;
		}
		public override void UnPack(byte[] msg)
		{
			base.UnPack(msg);
			// Reads copyID, the 4-byte tempid, teamCopyType and a 2-byte member count, 9 bytes,
			// then count member records of 51 bytes each. A team of 4 adds 204 bytes.
			copyID = CUtility.BytesToUshort(msg,unpackpos);unpackpos+=2;
			tempid = CUtility.BytesTouint(msg,unpackpos);unpackpos+=4;
			teamCopyType = msg[unpackpos];unpackpos++;
			num = CUtility.BytesToUshort(msg,unpackpos);unpackpos+=2;
			info = new stCopyTeamInfo[num];
			for(int i=0;i<info.Length;i++)
			{
				info[i] = new stCopyTeamInfo();
				unpackpos = info[i].Unpack(msg,unpackpos);
			}
		}
		
	}
	//队伍开始进入副本
	public class stTeamCopyStartCopyClientCmd:stCopyClientCmd
	{
		public ushort copyID;
		public byte teamCopyType;
		public byte copyPvpNum;				//副本pvp次数
		public uint begPower;
		public uint endPower;
		/// <summary>
		/// info is created up front, so Pack can write a member record even if the caller never
		/// assigns one, and UnPack fills this same instance in place.
		/// </summary>
		public stCopyTeamInfo info = new stCopyTeamInfo();

		public stTeamCopyStartCopyClientCmd()
		{
			gsParam = TEAM_COPY_START_CLIENT;
		}
		
		/// <summary>
		/// Pack and UnPack share one layout: copyID, teamCopyType, copyPvpNum, begPower, endPower
		/// and one member record, 2 + 1 + 1 + 4 + 4 + 51 = 63 bytes after the header.
		/// </summary>
		public override void Pack()
		{
			base.Pack();
			CUtility.ushortToBytesList(copyID,mData);
			mData.Add(teamCopyType);
			mData.Add(copyPvpNum);
			CUtility.uintToBytesList(begPower,mData);
			CUtility.uintToBytesList(endPower,mData);
			info.Pack(mData);
		}
		public override void UnPack(byte[] msg)
		{
			base.UnPack(msg);
			copyID = CUtility.BytesToUshort(msg,unpackpos);unpackpos+=2;
			teamCopyType = msg[unpackpos];unpackpos++;
			copyPvpNum = msg[unpackpos];unpackpos++;
			begPower = CUtility.BytesTouint(msg,unpackpos);unpackpos+=4;
			endPower = CUtility.BytesTouint(msg,unpackpos);unpackpos+=4;
			unpackpos = info.Unpack(msg,unpackpos);
		}
	}
	//添加组队副本
	public class stTeamCopyAddCopyClientCmd:stCopyClientCmd
	{
		public uint tempid;
		public byte teamCopyType;

		public stTeamCopyAddCopyClientCmd()
		{
			gsParam = TEAM_COPY_ADD_CLIENT;
		}
		/// <summary>
		/// Both directions use 5 bytes: the 4-byte tempid, then teamCopyType.
		/// </summary>
		public override void Pack()
		{
			base.Pack();
			CUtility.uintToBytesList(tempid,mData);
			mData.Add(teamCopyType);
		}
		public override void UnPack(byte[] msg)
		{
			base.UnPack(msg);
			tempid = CUtility.BytesTouint(msg,unpackpos);unpackpos+=4;
			teamCopyType = msg[unpackpos];unpackpos++;
		}
	}
	//del
	public class stTeamCopyDelCopyClientCmd:stCopyClientCmd
	{
		public uint id;
		public byte teamCopyType;
		public stTeamCopyDelCopyClientCmd()
		{
			gsParam = TEAM_COPY_DEL_CLIENT;
		}
		/// <summary>
		/// Same 5-byte layout as the add message, with id in place of tempid.
		/// </summary>
		public override void Pack()
		{
			base.Pack();
			CUtility.uintToBytesList(id,mData);
			mData.Add(teamCopyType);
		}
		public override void UnPack(byte[] msg)
		{
			base.UnPack(msg);
			id = CUtility.BytesTouint(msg,unpackpos);unpackpos+=4;
			teamCopyType = msg[unpackpos];unpackpos++;
		}
	}

	public class stCopyFailCopyClientCmd:stCopyClientCmd
	{
		public ushort id;

		public stCopyFailCopyClientCmd()
		{
			gsParam = COPY_FAIL_CLIENT;
		}
		/// <summary>
		/// One 2-byte id in both directions.
		/// </summary>
		public override void Pack()
		{
			base.Pack();
			CUtility.ushortToBytesList(id,mData);
		}
		public override void UnPack(byte[] msg)
		{
			base.UnPack(msg);
			id = CUtility.BytesToUshort(msg,unpackpos);unpackpos+=2;
		}
	}

	public class stCopyTimeInfo
	{
		public ushort id;//typeID;
		public ushort time;//:8;
		public ushort buyTime;//:8;

		public stCopyTimeInfo()
		{
			id = time = buyTime = 0;
		}
		/// <summary>
		/// The parameter named unpackpos is a local offset here, not the command field. It is
		/// advanced by 6 and returned; id, time and buyTime each take a full 2 bytes.
		/// </summary>
		public int UnPack(byte[] msg,int unpackpos)
		{
			id = CUtility.BytesToUshort(msg,unpackpos);unpackpos+=2;
			time = CUtility.BytesToUshort(msg,unpackpos);unpackpos+=2;
			buyTime = CUtility.BytesToUshort(msg,unpackpos);unpackpos+=2;
			return unpackpos;
		}
	}

	public class stCopyTimeListClientCmd:stCopyClientCmd
	{
		public ushort num;
		public stCopyTimeInfo[] info;

		public stCopyTimeListClientCmd()
		{
			gsParam = COPY_TIME_LIST;
			num = 0;
		}
		public override void UnPack(byte[] msg)
		{
			base.UnPack(msg);
			// A 2-byte count precedes the 6-byte time records.
			num = CUtility.BytesToUshort(msg,unpackpos);unpackpos+=2;
			info = new stCopyTimeInfo[num];
			for(int i=0;i<info.Length;i++)
			{
				info[i] = new stCopyTimeInfo();
				unpackpos = info[i].UnPack(msg,unpackpos);
			}
		}
	}

	public class stLostObjectInfo
	{
		public uint id;		//客户端存放ID
		public ushort item;
		public uint num;

		public stLostObjectInfo()
		{
		}

		public int UnPack(byte[] msg,int unpos)
		{
			id = CUtility.BytesTouint(msg,unpos);unpos+=4;
			item = CUtility.BytesToUshort(msg,unpos);unpos+=2;
			num = CUtility.BytesTouint(msg,unpos);unpos+=4;
			return unpos;
		}
	}
	public class stNpcLostObjectClientCmd:stCopyClientCmd
	{
		public ushort copyID;
		public ushort npcid;
		public ushort posX; 
		public ushort posY;
		public byte winAction;
		public byte num;					//掉落物品数
		public stLostObjectInfo[] info;

		public stNpcLostObjectClientCmd()
		{
			gsParam = NPC_LOST_OBJECT_CLIENT;
			num = 0;
			npcid = posX = posY = 0;
		}

		public override void UnPack(byte[] msg)
		{
			base.UnPack(msg);
			// The fixed part is copyID, npcid, posX and posY at 2 bytes each, plus winAction and a
			// one-byte drop count, 10 bytes. Each drop is a 4-byte id, a 2-byte item and a 4-byte
			// amount, so 5 drops add 50 bytes.
			copyID = CUtility.BytesToUshort(msg,unpackpos);unpackpos+=2;
			npcid = CUtility.BytesToUshort(msg,unpackpos);unpackpos+=2;
			posX = CUtility.BytesToUshort(msg,unpackpos);unpackpos+=2;
			posY = CUtility.BytesToUshort(msg,unpackpos);unpackpos+=2;
			winAction = msg[unpackpos];unpackpos++;
			num = msg[unpackpos];unpackpos++;
			info = new stLostObjectInfo[num];
			for(int i=0;i<info.Length;i++)
			{
				info[i] = new stLostObjectInfo();
				unpackpos = info[i].UnPack(msg,unpackpos);
			}
		}
	}

	//钻石副本
	public class stZuanShiCopyInfoClientCmd:stCopyClientCmd
	{
		public ushort rank;		//当前排名
		public ushort copyID;
		public uint nextTime;
		public ushort resetNum;
		public byte num;

		public stZuanShiCopyInfoClientCmd()
		{
			gsParam = ZUANSHI_COPY_INFO_CLIENT;
			rank = copyID = 0;
			nextTime = 0;
		}

		public override void UnPack(byte[] msg)
		{
			base.UnPack(msg);
			// Reads 11 bytes: rank, copyID, the 4-byte nextTime, resetNum and the num byte.
			// Nothing after num is read here.
			rank = CUtility.BytesToUshort(msg,unpackpos);unpackpos+=2;
			copyID = CUtility.BytesToUshort(msg,unpackpos);unpackpos+=2;
			nextTime = CUtility.BytesTouint(msg,unpackpos);unpackpos+=4;
			resetNum = CUtility.BytesToUshort(msg,unpackpos);unpackpos+=2;
			num = msg[unpackpos];unpackpos+=1;
		}
	}

	//难度副本
	public enum eDiffCopyState
	{
		eDiffCopyState_init = 0,		//初始状态
		eDiffCopyState_done=1,	//通关没有领奖
		eDiffCopyState_reward=2,	//奖励完
	}
	public class stDifficultCopyInfo
	{
		public byte type;		//typeID
		public ushort num;		//failNum --
		public byte state;

		public stDifficultCopyInfo()
		{
		}

		public int UnPack(byte[] msg,int unpos)
		{
			// Reads the type byte, a 2-byte num and the state byte, 4 bytes per record.
			type = msg[unpos];unpos+=1;
			num = CUtility.BytesToUshort(msg,unpos);unpos+=2;
			state = msg[unpos];unpos++;
			return unpos;
		}
	}
	public class stDifficultCopyInfoClientCmd:stCopyClientCmd
	{
		public ushort num;
		public stDifficultCopyInfo[] info;

		public stDifficultCopyInfoClientCmd()
		{
			gsParam = DIFFICULT_COPY_INFO_CLIENT;
			num = 0;
		}

		public override void UnPack(byte[] msg)
		{
			base.UnPack(msg);
			// A 2-byte count of 4-byte difficulty records follows the header.
			num = CUtility.BytesToUshort(msg,unpackpos);unpackpos+=2;
			info = new stDifficultCopyInfo[num];
			for(int i=0;i<num;i++)
			{
				info[i] = new stDifficultCopyInfo();
				unpackpos = info[i].UnPack(msg,unpackpos);
			}
		}
	}

	//主线任务副本数据
	public class stTypeCopyAward
	{
		public byte type;	//typeID;	0:绑钻 1：银币 2：铜币
		public byte page;
		public ushort num;
		
		public stTypeCopyAward()
		{
			num = type = page = 0;
		}

		public int UnPack(byte[] msg,int unpos)
		{
			// Reads the type and page bytes, then a 2-byte num, 4 bytes per record.
			type = msg[unpos];unpos+=1;
			page = msg[unpos];unpos+=1;
			num = CUtility.BytesToUshort(msg,unpos);unpos+=2;
			return unpos;
		}
	}
	public class stTypeCopyRewardClientCmd:stCopyClientCmd
	{
		public ushort num;
		public stTypeCopyAward[] info;

		public stTypeCopyRewardClientCmd()
		{
			gsParam = TYPE_COPY_REWARD_CLIENT;
			num = 0;
		}

		public override void UnPack(byte[] msg)
		{
			base.UnPack(msg);
			// A 2-byte count of 4-byte reward records follows the header.
			num = CUtility.BytesToUshort(msg,unpackpos);unpackpos+=2;
			info = new stTypeCopyAward[num];
			for(int i=0;i<num;i++)
			{
				info[i] = new stTypeCopyAward();
				unpackpos = info[i].UnPack(msg,unpackpos);
			}
		}
	}

	public class stChouJiangClientCmd : stCopyClientCmd
	{
		public ushort freeNum;
		public byte num;
		public ushort[] item;

		public stChouJiangClientCmd()
		{
			gsParam = CHOU_JIANG_CLIENT;
			num = 0;
			freeNum = 0;
		}
		/// <summary>
		/// Pack sends freeNum and num but no item ids. UnPack reads freeNum, num and then num
		/// 2-byte item ids through the ref overloads.
		/// </summary>
		public override void Pack()
		{
			base.Pack();
			CUtility.ushortToBytesList(freeNum,mData);
			mData.Add(num);
		}
		public override void UnPack (byte[] msg)
		{
			base.UnPack (msg);
			freeNum = CUtility.BytesToUshort(msg,ref unpackpos);
			num = msg[unpackpos];unpackpos++;
			item = new ushort[num];
			for(int i=0;i<num;i++)
			{
				item[i] = CUtility.BytesToUshort(msg,ref unpackpos);
			}
		}
	}


	#endregion
#endregion

	#region 幸运星
	public class stLuckStarClientCmd:stCopyClientCmd
	{
		public byte acitve;
		public string luckName;
		public uint huoYueXianShi;
		public uint huoYueActive;
		public uint huoYueStep; 
		public byte num;
		public ItemNum[] items;
		
		public stLuckStarClientCmd()
		{
			gsParam = LUCK_STAR_CLIENT;
			num = 0;
		}


		/// <summary>
		/// Writes acitve, the same luckName into each of the three 32-byte slots, and num, 98 bytes
		/// in all, with no item list.
		/// </summary>
		public override void Pack()
		{
			base.Pack();
			mData.Add(acitve);
			CUtility.stringToBytesList(luckName,mData,32);
			CUtility.stringToBytesList(luckName,mData,32);
			CUtility.stringToBytesList(luckName,mData,32);
			mData.Add(num);
		}
		public override void UnPack (byte[] msg)
		{
			base.UnPack (msg);
			acitve = msg[unpackpos];
			unpackpos+=1;
			// Joins the three 32-byte name slots. Empty slots are skipped, and a comma goes before
			// any non-empty slot after the first, so slots "A", "", "C" produce "A,C".
			for( int i = 0; i < 3; i++)
			{
				string curstr = CUtility.BytesToString(msg, ref unpackpos, 32);
				if(string.IsNullOrEmpty(curstr))
					continue;
				if(i > 0)
					luckName += ",";
				luckName += curstr;
			}
			num = msg[unpackpos];
			unpackpos+=1;
			items = new ItemNum[num];
			// Each item is a 2-byte id and a 4-byte count wrapped in an ItemNum, 6 bytes per item.
			// num 0 gives an empty array.
			for(int i = 0 ; i < num ; ++i)
			{
				ushort item = CUtility.BytesToUshort(msg,ref unpackpos);
				uint itemnum = CUtility.BytesTouint(msg,ref unpackpos);
				items[i] = new ItemNum(item,itemnum);
			}
		}
	}
	#endregion
}
