/*
 * Defines the login, timer and character-select messages as subclasses of stNullClientCmd. Each
 * family constructor sets gsCmd (1 login, 2 timer, 24 select, 53 CRC), and each message
 * constructor then sets gsParam. Outgoing messages call base.Pack first and then append their
 * fields to mData in a fixed order. Incoming messages call base.UnPack first and then read fields
 * from msg at unpackpos, advancing it by each field's byte width. The order of appends and reads
 * is the wire layout, so reordering any of them changes the bytes exchanged.
 */
using System.Text;
using UnityEngine;
public class LoginClientCmd
{
	/// <summary>
	/// These constants carry the same values that the constructors assign as literals, such as
	/// gsParam 5 or version 1999u. They are not referenced by the classes below, so a value changed
	/// here must also be changed by hand in the matching constructor.
	/// </summary>
	private const byte USER_VERIFY_VER_CLIENT = 1;
	private const uint VERIFY_GAME_VERSION = 1999u;
	public const byte SERVER_RETURN_LOGIN_FAILED_CLIENT = 3;
	public const byte SERVER_RETURN_LOGIN_OK_CLIENT = 4;
	private const byte PASSWD_LOGON_USERCMD_CLIENT = 5;
	public const byte SERVER_RETURN_COUNTRY_INFO_CLIENT = 12;
	private const byte SESSION_KEY_LOGIN_CLIENT = 13;
	private const byte REQ_PLATFORM_PAY_CLIENT = 14;
	private const byte RET_PLATFORM_PAY_CLIENT = 15;
	public const byte CLIENT_URL_CLIENT = 16;
	public const byte LOGIN_ZONE_LIST_CLIENT = 17;
	public const byte REQ_LOGIN_ZONE_LIST_CLIENT = 20;
	/// <summary>
	/// Param numbers repeat across families: 1 is both GAMETIME_TIMER_CLIENT and
	/// USERINFO_SELECT_CLIENT. A message is therefore identified only by the pair of gsCmd and
	/// gsParam.
	/// </summary>
	public const byte GAMETIME_TIMER_CLIENT = 1;
	public const byte REQUESTUSERGAMETIME_TIMER_CLIENT = 2;
	public const byte USERGAMETIME_TIMER_CLIENT = 3;
	public const byte PING_TIMER_CLIENT = 4;
	public const byte ZERO_TIMER_CLIENT = 5;
	public const byte UPDATE_T_CLIENT = 6;
	public const byte USERINFO_SELECT_CLIENT = 1;
	private const byte CREATE_SELECT_CLIENT = 2;
	private const byte LOGIN_SELECT_CLIENT = 3;
	private const byte DELETE_SELECT_CLIENT = 4;
	public const byte CHECKNAME_SELECT_CLIENT = 5;
	public const byte RETURN_DELETE_SELECT_CLIENT = 6;
	public const byte DELETE_ERROR_SELECT_CLIENT = 8;
	public const byte FANG_CHEN_MI_SELECT_CLIENT = 9;
	public const byte RETURN_SELECT_USER_CLIENT = 10;
	public const byte ACTIVE_GAME_USER_CLIENT = 11;
	public const byte CHANGE_ACCOUNT_INFO = 12;
	private const int CHARBASE_OK = 1;
	private const int CHARBASE_FORBID = 2;
	private const int CHARBASE_VIP = 4;
	private const ushort MAX_CHARINFO = 3;
	public class stLoginClientCmd : stNullClientCmd
	{
		public stLoginClientCmd ()
		{
			gsCmd = 1;
		}
		public override void Pack ()
		{
			base.Pack ();
		}
		public override void UnPack (byte[] msg)
		{
			base.UnPack (msg);
		}
	}
	public class stUserVerifyVerClientCmd : stLoginClientCmd
	{
		public uint version;
		public stUserVerifyVerClientCmd ()
		{
			gsParam = 1;
			// This default equals VERIFY_GAME_VERSION, so a freshly built command reports version
			// 1999 unless the caller overwrites the field before Pack.
			version = 1999u;
		}
		public override void Pack ()
		{
			base.Pack ();
			CUtility.uintToBytesList (version, mData);
		}
		public override void UnPack (byte[] msg)
		{
			base.UnPack (msg);
		}
	}
	public class stServerReturnLoginFailedClientCmd : stLoginClientCmd
	{
		public byte byReturnCode;
		public byte byweekCountry;

		public stServerReturnLoginFailedClientCmd ()
		{
			gsParam = 3;
		}

		public override void UnPack (byte[] msg)
		{
			base.UnPack (msg);
			// The body is two single bytes read in order: the return code, then byweekCountry.
			byReturnCode = msg [unpackpos];
			++unpackpos;
			byweekCountry = msg [unpackpos];
			++unpackpos;
		}
	}



	public class stServerReturnLoginSuccessClientCmd : stLoginClientCmd
	{
		public uint dwUserID;
		public uint loginTempID;
		public string pstrIP;
		public ushort wdPort;
		public byte[] key;
		public stServerReturnLoginSuccessClientCmd ()
		{
			gsParam = 4;
		}
		public override void Pack ()
		{
			base.Pack ();
		}
		public override void UnPack (byte[] msg)
		{
			base.UnPack (msg);
			// The fields read here span 4 + 4 + 64 + 2 + 8 = 82 bytes past the header. The IP is
			// read as a 64-byte string and the port as a ushort.
			dwUserID = CUtility.BytesTouint (msg, unpackpos);
			unpackpos += 4;
			loginTempID = CUtility.BytesTouint (msg, unpackpos);
			unpackpos += 4;
			pstrIP = CUtility.BytesToString (msg, unpackpos, 64);
			unpackpos += 64;
			wdPort = CUtility.BytesToUshort (msg, unpackpos);
			unpackpos += 2;
			// The 8-byte key is the last field read, so unpackpos is not advanced after it.
			key = CUtility.BytesToBytes (msg, unpackpos, 8);
		}
	}
	public class stPasswdLogonClientCmd : stLoginClientCmd
	{
		public uint loginTempID;
		public uint dwUserID;
		public string pstrName;
		public ushort zone;
		public ushort seq;
		public byte asOrClient;
		public byte language;
		public byte force;
		public stPasswdLogonClientCmd ()
		{
			gsParam = 5;
		}

		public override void Pack ()
		{
			base.Pack ();
			// Fields are appended in this order: loginTempID, dwUserID, the UTF-8 name passed with
			// width 32, zone, seq, then three single bytes.
			CUtility.uintToBytesList (loginTempID, mData);
			CUtility.uintToBytesList (dwUserID, mData);
			CUtility.BytesToBytesList (Encoding.UTF8.GetBytes (pstrName), mData, 32);
			CUtility.ushortToBytesList (zone, mData);
			CUtility.ushortToBytesList (seq, mData);
			mData.Add (asOrClient);
			mData.Add (language);
			mData.Add (force);
			// The trailing version is taken from the GlobalBehaviour singleton each time Pack
			// runs. It is not stored on this command, so it reflects whatever serverVersion holds
			// at send time.
			CUtility.uintToBytesList (GlobalBehaviour.GetInstance.serverVersion, mData);
		}
	}
	/// <summary>
	/// Holds one country entry from stCountryInfoClientCmd. Both flags stay 0 until UnPack fills
	/// them from the message.
	/// </summary>
	public class Country_Info
	{
		public uint id;
		public byte enableRegister;
		public byte enableLogin;
		public string pstrName;
		public Country_Info ()
		{
			enableRegister = 0;
			enableLogin = 0;
		}
	}
	public class stCountryInfoClientCmd : stLoginClientCmd
	{
		public ushort size;
		public Country_Info[] countryinfo;

		public stCountryInfoClientCmd ()
		{
			gsParam = 12;
			size = 0;
		}

		public override void UnPack (byte[] msg)
		{
			base.UnPack (msg);
			// The ushort count read here sizes the array, and the loop then reads that many
			// records. Each record is 4 + 1 + 1 + 32 = 38 bytes, so a count of 2 consumes 76 bytes
			// after the 2-byte count, and a count of 0 leaves an empty array.
			size = CUtility.BytesToUshort (msg, unpackpos);
			unpackpos += 2;
			countryinfo = new Country_Info[size];

			for (int i = 0; i < size; ++i) {
				countryinfo [i] = new Country_Info ();
				countryinfo [i].id = CUtility.BytesTouint (msg, unpackpos);
				unpackpos += 4;
				countryinfo [i].enableRegister = msg [unpackpos];
				++unpackpos;
				countryinfo [i].enableLogin = msg [unpackpos];
				++unpackpos;
				countryinfo [i].pstrName = CUtility.BytesToString (msg, unpackpos, 32);
				unpackpos += 32;
			}
		}
	}

	public class stSessionKeyLoginClientCmd : stLoginClientCmd
	{
		public string pstrName;
		public ushort sessionType;
		public ushort zone;
		public byte wangtong;
		public byte isChild;

		public stSessionKeyLoginClientCmd ()
		{
			gsParam = 13;
			// The chained assignment sets sessionType, zone and wangtong to 0. isChild keeps its
			// default until the caller sets it.
			sessionType = zone = wangtong = 0;
		}

		public override void Pack ()
		{
			base.Pack ();
			// The name is UTF-8 encoded and passed with width 48. It is followed by two ushorts
			// and then two single bytes.
			CUtility.BytesToBytesList (Encoding.UTF8.GetBytes (pstrName), mData, 48);
			CUtility.ushortToBytesList (sessionType, mData);
			CUtility.ushortToBytesList (zone, mData);
			mData.Add (wangtong);
			mData.Add (isChild);
		}
	}
	/// <summary>
	/// Declares private fields only, with no constructor, Pack or UnPack. Nothing in this class is
	/// serialized.
	/// </summary>
	public class stPlatformPayInsert
	{
		private uint userid;
		private uint money;
		private uint platMoney;
		private ushort zone;
		private string payseq;
		private ushort sessionType;
	}
	/// <summary>
	/// Like the two classes below it, this one only sets its gsParam. Its private fields have no
	/// accessors and are neither packed nor unpacked.
	/// </summary>
	public class stReqPlatformPayLoginClientCmd : stLoginClientCmd
	{
		private string pstrName;
		private uint money;
		private uint platMoney;
		private ushort zone;
		private string payseq;
		private ushort sessionType;

		public stReqPlatformPayLoginClientCmd ()
		{
			gsParam = 14;
		}
	}
	public class stRetPlatformPayLoginClientCmd : stLoginClientCmd
	{
		private byte ret;

		public stRetPlatformPayLoginClientCmd ()
		{
			gsParam = 15;
		}
	}
	public class stClientUrlLoginClientCmd : stLoginClientCmd
	{
		private string url;

		public stClientUrlLoginClientCmd ()
		{
			gsParam = 16;
		}
	}
	public class stLoginZoneListClientCmd : stLoginClientCmd
	{
		public ushort maxZone;
		public ushort mobileMaxZone;
		public ushort lastZone;

		public stLoginZoneListClientCmd ()
		{
			gsParam = 17;
		}

		public override void UnPack (byte[] msg)
		{
			base.UnPack (msg);
			// The body is three consecutive ushorts, 6 bytes in all: maxZone, mobileMaxZone, then
			// lastZone.
			maxZone = CUtility.BytesToUshort (msg, unpackpos);
			unpackpos += 2;
			mobileMaxZone = CUtility.BytesToUshort (msg, unpackpos);
			unpackpos += 2;
			lastZone = CUtility.BytesToUshort (msg, unpackpos);
			unpackpos += 2;
		}
	}

	public class stReqLoginZoneListClientCmd : stLoginClientCmd
	{
		public string pstrName;
		public ushort sessionType;

		public stReqLoginZoneListClientCmd ()
		{
			gsParam = 20;
		}

		public override void Pack ()
		{
			base.Pack ();
			// The name is written with width 48. The second value written is the Channel setting
			// cast to ushort; the sessionType field on this class is not written.
			CUtility.stringToBytesList (pstrName, mData, 48);
			CUtility.ushortToBytesList ((ushort)GlobalBehaviour.GetInstance.globalSettings.Channel, mData);
		}
	}

	public class stTimerClientCmd : stNullClientCmd
	{
		public stTimerClientCmd ()
		{
			gsCmd = 2;
		}
	}
	public class stGameTimeTimerClientCmd : stTimerClientCmd
	{
		public stGameTimeTimerClientCmd ()
		{
			gsParam = 1;
		}
	}
	public class stRequestUserGameTimeTimerClientCmd : stTimerClientCmd
	{
		public stRequestUserGameTimeTimerClientCmd ()
		{
			gsParam = 2;
		}
	}
	public class stUserGameTimeTimerClientCmd : stTimerClientCmd
	{
		public ulong gameSecTime;
		public stUserGameTimeTimerClientCmd ()
		{
			gsParam = 3;
		}
		public override void Pack ()
		{
			base.Pack ();
			// Outgoing, this command appends the 8-byte gameSecTime. Incoming, it reads nothing
			// beyond the header.
			CUtility.ulongToBytesList (gameSecTime, mData);
		}
		public override void UnPack (byte[] msg)
		{
			base.UnPack (msg);
		}
	}
	public class stPingTimeTimerClientCmd : stTimerClientCmd
	{
		public stPingTimeTimerClientCmd ()
		{
			gsParam = 4;

		}
	}

	public class stZeroTimerClientCmd : stTimerClientCmd
	{
		public uint onlineTime;
		public stZeroTimerClientCmd ()
		{
			gsParam = 5;
			onlineTime = 0;
		}
		public override void UnPack (byte[] msg)
		{
			base.UnPack (msg);
			// The body is a single 4-byte uint.
			onlineTime = CUtility.BytesTouint (msg, unpackpos);
			unpackpos += 4;
		}
	}
	public class stUpdateTClientCmd : stTimerClientCmd
	{
		public uint t;
		public stUpdateTClientCmd ()
		{
			gsParam = 6;
		}
		public override void UnPack (byte[] msg)
		{
			base.UnPack (msg);
			// The body is a single 4-byte uint, stored in t.
			t = CUtility.BytesTouint (msg, unpackpos);
			unpackpos += 4;
		}
	}
	public class stSelectClientCmd : stNullClientCmd
	{

		public stSelectClientCmd ()
		{
			gsCmd = 24;
		}
	}
	public class SelectUserInfo
	{
		public uint id;
		public string name;
		public byte profession;
		public byte type;
		public byte zhuansheng;
		public ushort level;
		public uint mapid;
		public string mapName;
		public uint bitmask;
		public uint delTime;
	}
	public class stUserInfoClientCmd : stSelectClientCmd
	{
		/// <summary>
		/// num is private and is set only by UnPack, so Pack sends 0 unless UnPack ran on this
		/// instance first.
		/// </summary>
		public byte directInto;
		private byte num;
		public SelectUserInfo[] charInfo;
		public stUserInfoClientCmd ()
		{
			gsParam = 1;
			num = 0;
		}
		public override void Pack ()
		{
			base.Pack ();
			mData.Add (directInto);
			mData.Add (num);
		}
		public override void UnPack (byte[] msg)
		{
			base.UnPack (msg);

			directInto = msg [unpackpos];
			++unpackpos;
			num = msg [unpackpos];
			++unpackpos;
			// num is one byte, so the array holds at most 255 characters. Each record is read as 4
			// + 33 + 1 + 1 + 1 + 2 + 4 + 33 + 4 + 4 = 87 bytes; for example, num 3 consumes 261
			// bytes after the two leading bytes. The two strings use width 33 here, not the 32
			// used elsewhere in this file.
			charInfo = new SelectUserInfo[num];
			for (int i = 0; i < num; ++i) {
				charInfo [i] = new SelectUserInfo ();
				charInfo [i].id = CUtility.BytesTouint (msg, unpackpos);
				unpackpos += 4;
				charInfo [i].name = CUtility.BytesToString (msg, unpackpos, 33);
				unpackpos += 33;
				charInfo [i].profession = msg [unpackpos];
				++unpackpos;
				charInfo [i].type = msg [unpackpos];
				++unpackpos;
				charInfo [i].zhuansheng = msg [unpackpos];
				++unpackpos;
				charInfo [i].level = CUtility.BytesToUshort (msg, unpackpos);
				unpackpos += 2;
				charInfo [i].mapid = CUtility.BytesTouint (msg, unpackpos);
				unpackpos += 4;
				charInfo [i].mapName = CUtility.BytesToString (msg, unpackpos, 33);
				unpackpos += 33;
				charInfo [i].bitmask = CUtility.BytesTouint (msg, unpackpos);
				unpackpos += 4;
				charInfo [i].delTime = CUtility.BytesTouint (msg, unpackpos);
				unpackpos += 4;
			}
		}
	}
	public class stCreateSelectClientCmd : stSelectClientCmd
	{
		public string strUserName;
		public byte charType;
		public stCreateSelectClientCmd ()
		{
			gsParam = 2;
		}
		public override void Pack ()
		{
			base.Pack ();
			// A new byte[32] starts zero-filled, so the name is written into a buffer of exactly
			// 32 bytes before that buffer is appended.
			byte[] bytes = new byte[32];
			CUtility.StringToTdrBytesDefault (bytes, strUserName);
			CUtility.BytesToBytesList (bytes, mData);
			mData.Add (charType);
		}
	}
	public class stLoginSelectClientCmd : stSelectClientCmd
	{
		public byte asOrClient;
		public uint charNo;
		public byte[] jpegPassport;
		public byte browserType;
		public byte[] flashVersion;
		public stLoginSelectClientCmd ()
		{
			gsParam = 3;
			asOrClient = 0;
		}
		public override void Pack ()
		{
			base.Pack ();
			mData.Add (asOrClient);
			CUtility.uintToBytesList (charNo, mData);
			// jpegPassport and flashVersion are appended through the overload that takes no width.
			// How many bytes they occupy therefore depends on the arrays the caller supplies.
			CUtility.BytesToBytesList (jpegPassport, mData);
			mData.Add (browserType);
			CUtility.BytesToBytesList (flashVersion, mData);
		}
		public override void UnPack (byte[] msg)
		{

		}
	}
	public class stDeleteSelectClientCmd : stSelectClientCmd
	{
		public uint charNo;
		public byte action;
		public string numPassword;
		public stDeleteSelectClientCmd ()
		{
			gsParam = 4;
		}
		public override void Pack ()
		{
			base.Pack ();
			CUtility.uintToBytesList (charNo, mData);
			mData.Add (action);
			// numPassword is written with width 16, after the 4-byte charNo and the one-byte
			// action.
			CUtility.stringToBytesList (numPassword, mData, 16);
		}
	}
	public class stCheckNameSelectClientCmd : stSelectClientCmd
	{
		public string name;
		public byte err_code;
		public stCheckNameSelectClientCmd ()
		{
			gsParam = 5;
			err_code = 0;
		}
		public override void Pack ()
		{
			base.Pack ();
			// The name goes out through a 32-byte zero-initialised buffer and is followed by
			// err_code. UnPack reads the same layout back: a 32-byte string and then one byte.
			byte[] bytes = new byte[32];
			CUtility.StringToTdrBytesDefault (bytes, name);
			CUtility.BytesToBytesList (bytes, mData);
			mData.Add (err_code);
		}
		public override void UnPack (byte[] msg)
		{
			base.UnPack (msg);
			name = CUtility.BytesToString (msg, unpackpos, 32);
			unpackpos += 32;
			err_code = msg [unpackpos];
			++unpackpos;
		}
	}
	public class stReturnDeleteSelectClientCmd : stSelectClientCmd
	{
		public string name;
		public byte err_code;

		public stReturnDeleteSelectClientCmd ()
		{
			gsParam = 6;
		}
		public override void Pack ()
		{
			base.Pack ();
			// Pack and UnPack share one layout: a 32-byte name followed by a one-byte err_code.
			byte[] bytes = new byte[32];
			CUtility.StringToTdrBytesDefault (bytes, name);
			CUtility.BytesToBytesList (bytes, mData);
			mData.Add (err_code);
		}
		public override void UnPack (byte[] msg)
		{
			base.UnPack (msg);
			name = CUtility.BytesToString (msg, unpackpos, 32);
			unpackpos += 32;
			err_code = msg [unpackpos];
		}
	}
	public class stDeleteErrorSelectClientCmd : stSelectClientCmd
	{
		public stDeleteErrorSelectClientCmd ()
		{
			this.gsParam = 8;
		}
	}
	public class stFangChenMiSelectClientCmd : stSelectClientCmd
	{
		public byte type;
		public stFangChenMiSelectClientCmd ()
		{
			gsParam = 9;
		}
		public override void Pack ()
		{
			base.Pack ();
			// The body is a single byte, and it is used the same way in both directions.
			mData.Add (type);
		}
		public override void UnPack (byte[] msg)
		{
			base.UnPack (msg);
			type = msg [unpackpos];
		}
	}
	public class stReturnSelectUserClientCmd : stSelectClientCmd
	{
		public stReturnSelectUserClientCmd ()
		{
			this.gsParam = 10;
		}
	}
	public class stCRCClientCmd : stNullClientCmd
	{
		public stCRCClientCmd ()
		{
			// CRC messages use their own command family, 53, and no gsParam is set.
			this.gsCmd = 53;
		}
	}
	public class stActiveGameUserClientCmd : stSelectClientCmd
	{
		public byte activeState;
		public uint activeCode;

		public stActiveGameUserClientCmd ()
		{
			gsParam = 11;
		}

		public override void Pack ()
		{
			base.Pack ();
			mData.Add (activeState);
			CUtility.uintToBytesList (activeCode, mData);
		}
		public override void UnPack (byte[] msg)
		{
			base.UnPack (msg);
			activeState = msg [unpackpos];
			++unpackpos;
			// Unlike the other reads in this file, this one passes unpackpos by ref rather than
			// adding the width afterwards.
			activeCode = CUtility.BytesTouint (msg, ref unpackpos);
		}
	}
	public class stChangeAccountInfoClientCmd : stSelectClientCmd
	{
		public string safePass;
		public uint fromID;
		public uint toID;

		public stChangeAccountInfoClientCmd ()
		{
			gsParam = 12;
		}

		public override void Pack ()
		{
			base.Pack ();
			// safePass is written with width 16, followed by the two 4-byte ids: fromID first,
			// then toID.
			CUtility.stringToBytesList (safePass, mData, 16);
			CUtility.uintToBytesList (fromID, mData);
			CUtility.uintToBytesList (toID, mData);
		}
	}
	public enum ActiveState
	{
		/// <summary>
		/// These values start at 1 and are explicit, so they can be compared directly with the
		/// activeState byte carried by stActiveGameUserClientCmd.
		/// </summary>
		eActiveState_noNeed = 1,
		eActiveState_notActive = 2,
		eActiveState_active = 3,
		eActiveState_errCode = 4,
		eActiveState_alreadyActive = 5,
		eActiveState_errTypeCode = 6
	}
	public enum eDelChar
	{
		eDelChar_del = 1,
		eDelChar_undel = 2
	}
	public enum eKickType
	{
		/// <summary>
		/// No values are given here, so the members number 0 to 8 in declaration order. Inserting
		/// or reordering a member shifts every value after it.
		/// </summary>
		eKickType_fangchenmi,
		eKickType_myself,
		eKickType_gm,
		eKickType_mergeServer,
		eKickType_notready,
		eKickType_notifyMyself,
		eKickType_clientErr,
		eKickType_clientVersion,
		eKickType_changeAccount
	}
	public enum ePayRet
	{
		/// <summary>
		/// These values are explicit, starting at 0 for ePayRet_ok.
		/// </summary>
		ePayRet_ok = 0,
		ePayRet_db = 1,
		ePayRet_exist = 2,
		ePayRet_nouser = 3
	}
}
