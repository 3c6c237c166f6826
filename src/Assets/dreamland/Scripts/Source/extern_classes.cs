/*
 * Declares three protobuf-net message contracts in the dreamland namespace. QianxianInfo is a flat
 * record that pairs two id, name and type triples under required tags 1 to 6. RecruitmentInfo
 * carries six required scalar and string fields plus a repeated list of RecruitmentItem under tag
 * 7. RecruitmentItem's tags 1 to 6 match RecruitmentInfo's first six in number, name and type, so
 * the two encode those fields identically. All three keep unrecognized tags in an extension object
 * so those tags survive re-serialization.
 */
namespace dreamland
{

	/// <summary>
	/// All six tags are required, so each is written even when zero: the ids and types as signed
	/// varints and the names as length-prefixed strings.
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"QianxianInfo")]
	public class QianxianInfo : global::ProtoBuf.IExtensible
	{
		private int _manId;
		[global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = @"manId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int manId
		{
			get { return _manId; }
			set { _manId = value; }
		}
		private string _manName;
		[global::ProtoBuf.ProtoMember(2, IsRequired = true, Name = @"manName", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string manName
		{
			get { return _manName; }
			set { _manName = value; }
		}
		private int _manType;
		[global::ProtoBuf.ProtoMember(3, IsRequired = true, Name = @"manType", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int manType
		{
			get { return _manType; }
			set { _manType = value; }
		}
		private int _womanId;
		[global::ProtoBuf.ProtoMember(4, IsRequired = true, Name = @"womanId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int womanId
		{
			get { return _womanId; }
			set { _womanId = value; }
		}
		private string _womanName;
		[global::ProtoBuf.ProtoMember(5, IsRequired = true, Name = @"womanName", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string womanName
		{
			get { return _womanName; }
			set { _womanName = value; }
		}
		private int _womanType;
		[global::ProtoBuf.ProtoMember(6, IsRequired = true, Name = @"womanType", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int womanType
		{
			get { return _womanType; }
			set { _womanType = value; }
		}
		/// <summary>
		/// Filled only when unknown tags are read or an extension is requested; otherwise it stays
		/// null.
		/// </summary>
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"RecruitmentInfo")]
	public class RecruitmentInfo : global::ProtoBuf.IExtensible
	{
		/// <summary>
		/// Required signed varint, so even a value of 0 costs two bytes on the wire: one for the
		/// tag-1 key and one for the value.
		/// </summary>
		private int _endtime;
		[global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = @"endtime", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int endtime
		{
			get { return _endtime; }
			set { _endtime = value; }
		}
		private int _award;
		[global::ProtoBuf.ProtoMember(2, IsRequired = true, Name = @"award", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int award
		{
			get { return _award; }
			set { _award = value; }
		}
		private int _backHuoyue;
		[global::ProtoBuf.ProtoMember(3, IsRequired = true, Name = @"backHuoyue", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int backHuoyue
		{
			get { return _backHuoyue; }
			set { _backHuoyue = value; }
		}
		private int _backMoney;
		[global::ProtoBuf.ProtoMember(4, IsRequired = true, Name = @"backMoney", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int backMoney
		{
			get { return _backMoney; }
			set { _backMoney = value; }
		}
		private int _id;
		[global::ProtoBuf.ProtoMember(5, IsRequired = true, Name = @"id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int id
		{
			get { return _id; }
			set { _id = value; }
		}
		/// <summary>
		/// Required string, written length-prefixed as UTF-8 under tag 6.
		/// </summary>
		private string _name;
		[global::ProtoBuf.ProtoMember(6, IsRequired = true, Name = @"name", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string name
		{
			get { return _name; }
			set { _name = value; }
		}
		/// <summary>
		/// Get-only and owned by this instance, so callers add items to it rather than assigning a
		/// new list. Deserialization appends to it, reading each item as its own length-prefixed
		/// tag 7 record.
		/// </summary>
		private readonly global::System.Collections.Generic.List<RecruitmentItem> _itemlist = new global::System.Collections.Generic.List<RecruitmentItem>();
		[global::ProtoBuf.ProtoMember(7, Name = @"itemlist", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public global::System.Collections.Generic.List<RecruitmentItem> itemlist
		{
			get { return _itemlist; }
		}

		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	/// <summary>
	/// Uses the same tags 1 to 6 as RecruitmentInfo. Bytes of a RecruitmentInfo can therefore be
	/// read as a RecruitmentItem, with tag 7 landing in the extension object instead of a list.
	/// Reading item bytes as a RecruitmentInfo gives an empty itemlist.
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"RecruitmentItem")]
	public class RecruitmentItem : global::ProtoBuf.IExtensible
	{
		private int _endtime;
		[global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = @"endtime", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int endtime
		{
			get { return _endtime; }
			set { _endtime = value; }
		}
		private int _award;
		[global::ProtoBuf.ProtoMember(2, IsRequired = true, Name = @"award", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int award
		{
			get { return _award; }
			set { _award = value; }
		}
		private int _backHuoyue;
		[global::ProtoBuf.ProtoMember(3, IsRequired = true, Name = @"backHuoyue", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int backHuoyue
		{
			get { return _backHuoyue; }
			set { _backHuoyue = value; }
		}
		private int _backMoney;
		[global::ProtoBuf.ProtoMember(4, IsRequired = true, Name = @"backMoney", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int backMoney
		{
			get { return _backMoney; }
			set { _backMoney = value; }
		}
		private int _id;
		[global::ProtoBuf.ProtoMember(5, IsRequired = true, Name = @"id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int id
		{
			get { return _id; }
			set { _id = value; }
		}
		private string _name;
		[global::ProtoBuf.ProtoMember(6, IsRequired = true, Name = @"name", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string name
		{
			get { return _name; }
			set { _name = value; }
		}
		/// <summary>
		/// Holds unknown tags, such as tag 7 when the bytes of a RecruitmentInfo are read into this
		/// type. It stays null until first needed.
		/// </summary>
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

}
