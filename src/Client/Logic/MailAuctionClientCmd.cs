/*
 * Defines the wire messages the client exchanges with the server for the mailbox (gsCmd 35) and
 * the auction house (gsCmd 36) as subclasses of stNullClientCmd. A category base constructor sets
 * gsCmd, and each message constructor then sets gsParam to its sub-protocol number. Outgoing
 * requests override Pack: they call base.Pack first and then append their fields to mData in a
 * fixed order. Incoming messages override UnPack: they call base.UnPack and then read fields from
 * unpackpos, advancing it by each field's byte width. The nested record types take a buffer and a
 * start offset and return the offset past their last byte, so list messages can read them one
 * after another.
 */
using UnityEngine;

public class MailAuctionClientCmd
{
	public MailAuctionClientCmd()
	{
	
	}
	
	public const uint mail_postage = 50;

	// 服务器消息的二级协议号（邮件命令 Gscmd.MAIL_CLIENT_CMD、拍卖命令 Gscmd.AUCTION_CLIENT_CMD），即下面各命令类的 gsParam
	public const byte MAIL_ADD_MAIL_CMD = ADD_LIST_MAIL_CLIENT;					// stAddListMailClientCmd
	public const byte MAIL_CONTENT_MAIL_CMD = CONTENT_MAIL_CLIENT;				// stContentMailClientCmd
	public const byte MAIL_REMOVEITEM_MAIL_CMD = REMOVE_ITEM_MAIL_CLIENT;		// stRemoveItemMailClientCmd
	public const byte MAIL_DEL_MAIL_CMD = DEL_MAIL_CLIENT;						// stDelMailClientCmd
	public const byte MAIL_NOTICE_MAIL_CMD = NOTIFY_NEW_MAIL_CLIENT;			// stNotifyNewMailClientCmd 新邮件通知
	public const byte AUCTION_ADD_LIST_AUCTION_CMD = ADD_LIST_AUCTION_CLIENT;	// stAddListAuctionClientCmd
	public const byte AUCTION_REMOVE_LIST_AUCTION_CMD = REMOVE_LIST_AUCTION_CLIENT;	// stRemoveListAuctionClientCmd
	
	/// <summary>
	/// Base for the mail messages. C# runs this constructor before each subclass constructor, so
	/// subclasses only need to set gsParam.
	/// </summary>
	public class stMailClientCmd : stNullClientCmd
	{
		public stMailClientCmd()
		{		
			gsCmd = 35;//邮箱
		}
	}
	
	public const byte SEND_MAIL_CLIENT = 3;
	public class stSendMailClientCmd : stMailClientCmd
	{
		public string toName;
		public string title;
		public string text;
		public uint sendMoney;
		public uint recvMoney;
		public byte moneyType;
		public ushort itemID;
		public uint itemNum;
		
		/// <summary>
		/// Zeroing the money fields and itemID repeats the language defaults; moneyType, itemNum
		/// and the strings keep their defaults (0 and null) until the caller sets them.
		/// </summary>
		public stSendMailClientCmd()
		{
			gsParam = 3;
			
			sendMoney = 0;
			recvMoney	= 0;
			itemID = 0;
		}
	}

	public const byte GET_LIST_MAIL_CLIENT_CMD = 5;
	public const byte ADD_LIST_MAIL_CLIENT = 6;
	/// <summary>
	/// Has no fields of its own, so its packed body is only what base Pack writes.
	/// </summary>
	public class stGetListMailClientCmd : stMailClientCmd
	{
		public stGetListMailClientCmd()
		{
			gsParam = 5;
		}
	}
	
	/// <summary>
	/// One mail summary with a fixed 78-byte layout: id 4, fromName 32, title 32, accessory 1,
	/// createTime 4, endTime 4, type 1.
	/// </summary>
	public class stMailListInfo
	{
		public uint id;
		public string fromName;
		public string title;
		public bool accessory;
		public uint createTime;
		public uint endTime;
		public byte type;
		
		public stMailListInfo()
		{
		}
		
		/// <summary>
		/// Reads the 78 bytes starting at pos and returns the offset just past them, so pos 10
		/// returns 88. Both 32-byte names go through BytesToString and then GetMailDesc.
		/// </summary>
		public int UnPack( byte[] msg , int pos )
		{
			int  curpos = pos;
			id = CUtility.BytesTouint( msg , curpos );				curpos += 4;
			fromName = CUtility.GetMailDesc(CUtility.BytesToString( msg , curpos , 32 ));						curpos += 32;
			title = CUtility.GetMailDesc( CUtility.BytesToString( msg , curpos , 32 ) );						curpos += 32;
			// Any nonzero byte counts as true.
			accessory = ( msg[curpos]!=0 );										curpos ++;
			createTime = CUtility.BytesTouint( msg , curpos );			curpos += 4;
			endTime = CUtility.BytesTouint( msg , curpos );				curpos += 4;
			type = msg[curpos];									curpos ++;
			return curpos;
		}
	}
	
	public class stAddListMailClientCmd : stMailClientCmd
	{
		public ushort num;
		public stMailListInfo[] info;
		
		public stAddListMailClientCmd()
		{
			gsParam = 6;
			
			num = 0;
		}
		
		/// <summary>
		/// The body is a ushort count followed by that many 78-byte entries, so num 3 takes 2 + 234
		/// = 236 bytes. A count of 0 leaves info as an empty array, not null.
		/// </summary>
		public override void UnPack( byte[] msg )
		{
			base.UnPack( msg );
			num = CUtility.BytesToUshort( msg , unpackpos );		unpackpos += 2;
			info = new stMailListInfo[ num ];
			for( int i = 0 ; i < num ; ++ i )
			{
				info[i] = new stMailListInfo();
				unpackpos = info[i].UnPack( msg , unpackpos );
			}
		}
	}
	
	public const byte OPEN_MAIL_CLIENT = 7;
	public class stOpenMailClientCmd : stMailClientCmd
	{
		public uint mailID;
		
		public stOpenMailClientCmd()
		{
			gsParam = 7;
			
		}
		
		/// <summary>
		/// Body is the 4-byte mailID after the header.
		/// </summary>
		public override void Pack()
		{
			base.Pack();
			CUtility.uintToBytesList( mailID , mData );
		}
	}
	
	public const byte CONTENT_MAIL_CLIENT = 8;
	/// <summary>
	/// Full mail body, 333 bytes fixed: mailID 4, title 32, accessory 1, text 256, sendMoney 4,
	/// recvMoney 4, moneyType 1, bind 1, then 5 item slots of 6 bytes each.
	/// </summary>
	public class stContentMailClientCmd : stMailClientCmd
	{
		public uint mailID;
		public string title;
		public bool accessory;
		public string text;
		public uint sendMoney;
		public uint recvMoney;
		public byte moneyType;
		
		public byte bind;
		public ushort[] item;
		public uint[] num;
		
		public stContentMailClientCmd()
		{
			gsParam = 8;
			
			mailID = 0;
			accessory = false;
			sendMoney = recvMoney = 0;
			moneyType = 0;
		}
		
		public override void UnPack( byte[] msg )
		{
			base.UnPack( msg );
			mailID = CUtility.BytesTouint( msg , unpackpos );			unpackpos += 4;
			title = CUtility.GetMailDesc( CUtility.BytesToString(msg , unpackpos , 32 ) );						unpackpos += 32;
			accessory = ( msg[unpackpos]!=0 );					unpackpos ++;
			text = CUtility.GetMailDesc( CUtility.BytesToString( msg , unpackpos , 256 ) );						unpackpos += 256;
			sendMoney = CUtility.BytesTouint( msg , unpackpos );		unpackpos += 4;
			recvMoney = CUtility.BytesTouint( msg , unpackpos );		unpackpos += 4;
			moneyType = msg[unpackpos];							unpackpos ++;
			bind = msg[unpackpos];								unpackpos ++;
			// Exactly 5 slots are read whatever accessory says. Each slot is a ushort item
			// followed by a uint count, read in that interleaved order.
			item = new ushort[5];
			num = new uint[5];
			for( int a = 0 ; a < item.Length ; a ++ )
			{
				item[a] = CUtility.BytesToUshort(msg,unpackpos);					unpackpos += 2;
				num[a] = CUtility.BytesTouint( msg , unpackpos );				unpackpos += 4;
			}
		}
	}
	
	public const byte GET_ITEM_MAIL_CLIENT = 9;
	/// <summary>
	/// Pack and UnPack share the same 4-byte mailID body, so this class can both send the request
	/// and read a message with that layout.
	/// </summary>
	public class stGetItemMailClientCmd : stMailClientCmd
	{
		public uint mailID;
		
		public stGetItemMailClientCmd()
		{
			gsParam = 9;
		}
		
		public override void Pack()
		{
			base.Pack();
			CUtility.uintToBytesList( mailID , mData );
		}
		
		public override void UnPack( byte[] msg )
		{
			base.UnPack( msg );
			mailID = CUtility.BytesTouint( msg , unpackpos );
			unpackpos += 4;
		}
	}
	
	public const byte REMOVE_ITEM_MAIL_CLIENT = 10;
	/// <summary>
	/// Same 4-byte mailID body in both directions as stGetItemMailClientCmd; only gsParam differs.
	/// </summary>
	public class stRemoveItemMailClientCmd : stMailClientCmd
	{
		public uint mailID;
		
		public stRemoveItemMailClientCmd()
		{
			gsParam = 10;
		}
		
		public override void Pack()
		{
			base.Pack();
			CUtility.uintToBytesList( mailID , mData );
		}
		
		public override void UnPack( byte[] msg )
		{
			base.UnPack( msg );
			mailID = CUtility.BytesTouint( msg , unpackpos );
			unpackpos += 4;
		}
	}
	
	public const byte DEL_MAIL_CLIENT = 11;
	/// <summary>
	/// Same 4-byte mailID body in both directions; gsParam is 11.
	/// </summary>
	public class stDelMailClientCmd : stMailClientCmd
	{
		public uint mailID;
		
		public stDelMailClientCmd()
		{
			gsParam = 11;
		}
		
		public override void Pack()
		{
			base.Pack();
			CUtility.uintToBytesList( mailID , mData );
		}
		
		public override void UnPack( byte[] msg )
		{
			base.UnPack( msg );
			mailID = CUtility.BytesTouint( msg , unpackpos );
			unpackpos += 4;
		}
	}
	
	public const byte NOTIFY_NEW_MAIL_CLIENT = 12;
	public class stNotifyNewMailClientCmd : stMailClientCmd
	{			
		/// <summary>
		/// The private constructor means instances can be created only from inside this class. The
		/// message carries no body fields.
		/// </summary>
		private stNotifyNewMailClientCmd()
		{
			gsParam = 12;			
		}
	}
	
	public const byte TURN_BACK_MAIL_CLIENT = 13;
	public class stTurnBackMailClientCmd : stMailClientCmd
	{
		public uint mailID;
		
		public stTurnBackMailClientCmd()
		{
			gsParam = 13;
		}
		
		/// <summary>
		/// Body is the 4-byte mailID.
		/// </summary>
		public override void Pack()
		{
			base.Pack();
			CUtility.uintToBytesList( mailID , mData );			
		}
	}	
	
	
	//拍卖
	
	public class stAuctionClientCmd : stNullClientCmd
	{
		/// <summary>
		/// Base for the auction messages, including the safe-password ones further down, which also
		/// use gsCmd 36.
		/// </summary>
		public stAuctionClientCmd()
		{
			gsCmd = 36;
		}
	}
	
	private const byte SALE_AUCTION_CLIENT = 1;
	public class stSaleAuctionClientCmd : stAuctionClientCmd
	{
		public uint itemID;
		public uint money;
		public ushort num;
		
		public stSaleAuctionClientCmd()
		{
			gsParam = SALE_AUCTION_CLIENT;
			
			// itemID starts at 0xffffffff rather than 0; money and num start at 0.
			itemID = 0xffffffff;
			money = num = 0;
		}
		
		/// <summary>
		/// 10-byte body in this order: itemID 4, money 4, num 2.
		/// </summary>
		public override void Pack()
		{
			base.Pack();
			CUtility.uintToBytesList( itemID , mData );
			CUtility.uintToBytesList( money , mData );
			CUtility.ushortToBytesList( num , mData );
		}
	}
	
	private const byte BID_AUCTION_CLIENT = 2;
	public class stBidAuctionClient : stAuctionClientCmd
	{
		public uint auctionID;
		public uint money;
		
		public stBidAuctionClient()
		{
			gsParam = 2;
			auctionID = 0;
			money = 0;
		}
		
		/// <summary>
		/// 8-byte body: auctionID, then money.
		/// </summary>
		public override void Pack()
		{
			base.Pack();
			CUtility.uintToBytesList( auctionID , mData );
			CUtility.uintToBytesList( money , mData );
		}
	}
	
	/// <summary>
	/// One auction entry of variable length. There are 12 fixed bytes, then whatever
	/// stClientObject.UnPack consumes, then a 32-byte owner. Unlike the mail names, owner is not
	/// passed through GetMailDesc.
	/// </summary>
	public class stAuctionInfo
	{
		public uint auctionID;
		public uint money;
		public uint endTime;
		public ItemClientCmd.stClientObject item;
		public string owner;
		
		public stAuctionInfo()
		{
		}
		
		public int UnPack( byte[] msg , int pos )
		{
			int cur = pos;
			auctionID = CUtility.BytesTouint( msg , cur );		cur += 4;
			money = CUtility.BytesTouint( msg , cur );			cur += 4;
			endTime = CUtility.BytesTouint( msg , cur );		cur += 4;
			item = new ItemClientCmd.stClientObject();
			// The item reports its own end offset, and owner is read from there.
			cur = item.UnPack( msg , cur );
			owner = CUtility.BytesToString( msg , cur , 32 );	cur += 32;
			return cur;
		}
	}
	
	public const byte ADD_LIST_AUCTION_CLIENT = 3;
	public class stAddListAuctionClientCmd : stAuctionClientCmd
	{
		public byte list;
		public uint max;
		public stAuctionInfo[] info;
		
		public stAddListAuctionClientCmd()
		{
			gsParam = ADD_LIST_AUCTION_CLIENT;
			
			list = 0;
			max = 0;
		}
		
		/// <summary>
		/// list 1 byte, max 4 bytes, then a one-byte count, so at most 255 entries. Each entry's
		/// start depends on the previous entry's length, so the entries must be read in order.
		/// </summary>
		public override void UnPack ( byte[] msg )
		{
			base.UnPack ( msg );
			list = msg[unpackpos];							unpackpos ++;
			max = CUtility.BytesTouint( msg , unpackpos );	unpackpos += 4;
			byte num = msg[unpackpos];						unpackpos ++;
			info = new stAuctionInfo[num];
			for( int i = 0 ; i < num ; ++ i )
			{
				info[i] = new stAuctionInfo();
				unpackpos = info[i].UnPack( msg , unpackpos );
			}
		}
	}

	public const byte REMOVE_LIST_AUCTION_CLIENT = 4;
	public class stRemoveListAuctionClientCmd : stAuctionClientCmd
	{
		public byte list;
		public uint auctionID;
		public ushort num;
		
		public stRemoveListAuctionClientCmd()
		{
			gsParam = 4;
			
			list = 0;
			auctionID = 0;
			num = 0;
		}
		
		/// <summary>
		/// Fixed 7-byte body: list 1, auctionID 4, num 2.
		/// </summary>
		public override void UnPack ( byte[] msg )
		{
			base.UnPack ( msg );
			list = msg[unpackpos];								unpackpos ++;
			auctionID = CUtility.BytesTouint( msg , unpackpos );	unpackpos += 4;
			num = CUtility.BytesToUshort( msg , unpackpos );	unpackpos += 2;
		}
	}
	
	private const byte QUERY_AUCTION_CLIENT = 5;
	public class stQueryAuctionClientCmd : stAuctionClientCmd
	{
		public byte type,quality,profession;
		public ushort minLevel,maxLevel,page;
		
		/// <summary>
		/// profession is not set here, so it keeps its default of 0.
		/// </summary>
		public stQueryAuctionClientCmd()
		{
			gsParam = QUERY_AUCTION_CLIENT;
			type = quality = 0;
			minLevel = maxLevel = page = 0;
		}
		
		/// <summary>
		/// 9-byte body: three single bytes (type, quality, profession) followed by three ushorts
		/// (minLevel, maxLevel, page), in that order.
		/// </summary>
		public override void Pack ()
		{
			base.Pack ();
			mData.Add(type);
			mData.Add(quality);
			mData.Add(profession);
			CUtility.ushortToBytesList(minLevel,mData);
			CUtility.ushortToBytesList(maxLevel,mData);
			CUtility.ushortToBytesList(page,mData);
		}
	}
	
	private const byte CANCEL_SALE_AUCTION_CLIENT = 6;
	public class stCancelSaleAuctionClientCmd : stAuctionClientCmd
	{
		public uint auctionID;
		
		public stCancelSaleAuctionClientCmd()
		{
			gsParam = CANCEL_SALE_AUCTION_CLIENT;
			auctionID = 0;
		}
		
		public override void Pack ()
		{
			base.Pack ();
			// Body is the 4-byte auctionID.
			CUtility.uintToBytesList(auctionID,mData);
		}
	}
	/// <summary>
	/// Members without an initializer take the previous value plus 1, so saleMine is 2 and buyMine
	/// is 21.
	/// </summary>
	private enum eAuctionList
	{
		eAuctionList_sale = 1,//正在拍卖的
		eAuctionList_saleMine,//我拍卖的物品
		eAuctionList_buy = 20,//正在竞拍的
		eAuctionList_buyMine,//我出价的物品
	}
	
	public const byte GET_LIST_AUCTION_CLIENT = 7;
	public class stGetListAuctionClientCmd : stAuctionClientCmd
	{
		public byte list;
		
		public stGetListAuctionClientCmd()
		{
			gsParam = GET_LIST_AUCTION_CLIENT;
			list = 0;
		}
		
		public override void Pack ()
		{
			base.Pack ();
			// One-byte body holding the list selector.
			mData.Add(list);
		}
	}

	/// <summary>
	/// Numbering runs white 1 through holy 5, so the explicit max of 6 is one past the last color.
	/// </summary>
	private enum eAuctionColor
	{
		eAuctionColor_white = 1,
		eAuctionColor_green,
		eAuctionColor_blue,
		eAuctionColor_purple,
		eAuctionColor_holy,
		eAuctionColor_max = 6,
	}

	/// <summary>
	/// eAuctionLevel_max has no initializer, so it is 151.
	/// </summary>
	private enum eAuctionLevel
	{
		eAuctionLevel_0 = 0,
		eAuctionLevel_10 = 10,
		eAuctionLevel_20 = 20,
		eAuctionLevel_30 = 30,
		eAuctionLevel_40 = 40,
		eAuctionLevel_50 = 50,
		eAuctionLevel_60 = 60,
		eAuctionLevel_70 = 70,
		eAuctionLevel_80 = 80,
		eAuctionLevel_90 = 90,
		eAuctionLevel_100 = 100,
		eAuctionLevel_110 = 110,
		eAuctionLevel_120 = 120,
		eAuctionLevel_130 = 130,
		eAuctionLevel_140 = 140,
		eAuctionLevel_150 = 150,
		eAuctionLevel_max,
	}
	
	/// <summary>
	/// Numbering restarts at each explicit initializer: weapons 1–6, armor 11–16, accessories
	/// 21–23, books 31–36, other 41–44. eAuctionType_max is 45, one past LEECHDOM, even though it
	/// is declared between the weapons and armor.
	/// </summary>
	public enum eAuctionType
	{
		//武器
		AUCTION_WEAPOM_SWORD = 1,//剑
		AUCTION_WEAPOM_AXE,//斧
		AUCTION_WEAPOM_BOW,//弓
		AUCTION_WEAPOM_STICK,//杖
		AUCTION_WEAPOM_WAND,//魔杖
		AUCTION_WEAPOM_FAN,//扇
		eAuctionType_max = 45,
		//防具
		AUCTION_EQUIP_HEAD = 11,
		AUCTION_EQUIP_BODY,
		AUCTION_EQUIP_WRIST,
		AUCTION_EQUIP_SHIELD,
		AUCTION_EQUIP_WAIST,
		AUCTION_EQUIP_FOOT,
		//饰品
		AUCTION_ACCESSORY_NECKLACE = 21,
		AUCTION_ACCESSORY_RING,
		AUCTION_ACCESSORY_ADORNMENT,	
		//技能书
		AUCTION_BOOK_FIGHTER = 31,
		AUCTION_BOOK_ARCHER,
		AUCTION_BOOK_WIZARD,
		AUCTION_BOOK_SUMMONER,		
		AUCTION_BOOK_PRIEST,
		AUCTION_BOOK_SPECIAL,//特殊技能书	
		//其它
		AUCTION_OTHER_GEM = 41,//宝石
		AUCTION_OTHER_ITEM,	//消耗品
		AUCTION_OTHER_MATERIAL,//材料
		AUCTION_OTHER_LEECHDOM,	//药剂
	}
	
	public const byte SET_SAFE_PASS_CLIENT = 110;
	public class stSetSafePassClientCmd : stAuctionClientCmd
	{
		public string oldpass;
		public string newpass;
		
		public stSetSafePassClientCmd()
		{
			gsParam = 110;
		}
		
		/// <summary>
		/// Each password goes into a new zeroed 17-byte array before it is appended, so the body is
		/// always 34 bytes whatever the string lengths: the old password first, then the new one.
		/// </summary>
		public override void Pack()
		{
			base.Pack();
			byte[] tmp = new byte[17];
			CUtility.StringToTdrBytesDefault( tmp , oldpass );
			CUtility.BytesToBytesList( tmp , mData );
			
			byte[] tmp2 = new byte[17];
			CUtility.StringToTdrBytesDefault( tmp2 , newpass );
			CUtility.BytesToBytesList( tmp2 , mData );
		}
	}
	
	public const byte OPEN_SAFE_PASS_CLIENT = 111;
	public class stOpenSafePassClientCmd : stAuctionClientCmd
	{
		public string safepass;
		
		public stOpenSafePassClientCmd()
		{
			gsParam = 111;
		}
		
		/// <summary>
		/// One 17-byte zeroed buffer holding the password, appended after the header.
		/// </summary>
		public override void Pack()
		{
			base.Pack();
			byte[] tmp = new byte[17];
			CUtility.StringToTdrBytesDefault( tmp , safepass );
			CUtility.BytesToBytesList( tmp , mData );
		}
	}
	
	/// <summary>
	/// Values run 1 to 3, so none of them is 0.
	/// </summary>
	public enum eResetSafePass
	{
		eResetSafePass_reset = 1,
		eResetSafePass_cancel,
		eResetSafePass_reset_force,
	}
	
	public const byte RESET_SAFE_PASS_CLIENT = 112;
	public class stResetSafePassClientCmd : stAuctionClientCmd
	{
		public byte flag;
		
		public stResetSafePassClientCmd()
		{
			gsParam = 112;
		}
		
		/// <summary>
		/// One-byte body. flag defaults to 0, which matches no eResetSafePass member, so the caller
		/// must set it.
		/// </summary>
		public override void Pack()
		{
			base.Pack();
			mData.Add(flag);
		}
	}
}
