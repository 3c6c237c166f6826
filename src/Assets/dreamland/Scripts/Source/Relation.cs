/*
 * Defines protobuf-net message contracts for relation data. RelationList wraps a repeated list of
 * RelationMember entries plus two optional list-level values, and SessionUnionSave wraps a
 * repeated list of UnionLog entries. The serializer matches each field by the tag number in its
 * ProtoMember attribute, not by property name or declaration order. Every class implements
 * IExtensible, so tags it does not recognize are kept in a per-instance extension object and
 * written back out, and fields from a wider contract survive a load-and-save cycle. None of these
 * classes does any work beyond storing values.
 */
using global::System;
using global::System.Collections.Generic;
using global::ProtoBuf;
namespace dreamland
{
	/// <summary>
	/// Represents one relation entry. Tags 1 to 7 are required and written on every serialize even
	/// when they hold zero. Tags 8 to 11 are optional and left out while they hold 0.
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"RelationMember")]
	public class RelationMember : global::ProtoBuf.IExtensible
	{
		/// <summary>
		/// This field is encoded as an unsigned varint: a value under 128 takes one byte, 300 takes
		/// two, and the largest uint takes five.
		/// </summary>
		private uint _type;
		[global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = @"type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public uint type
		{
			get { return _type; }
			set { _type = value; }
		}
		private uint _userid;
		[global::ProtoBuf.ProtoMember(2, IsRequired = true, Name = @"userid", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public uint userid
		{
			get { return _userid; }
			set { _userid = value; }
		}
		private string _name;
		[global::ProtoBuf.ProtoMember(3, IsRequired = true, Name = @"name", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string name
		{
			get { return _name; }
			set { _name = value; }
		}
		private uint _online;
		[global::ProtoBuf.ProtoMember(4, IsRequired = true, Name = @"online", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public uint online
		{
			get { return _online; }
			set { _online = value; }
		}
		private uint _zhuansheng;
		[global::ProtoBuf.ProtoMember(5, IsRequired = true, Name = @"zhuansheng", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public uint zhuansheng
		{
			get { return _zhuansheng; }
			set { _zhuansheng = value; }
		}
		private uint _profession;
		[global::ProtoBuf.ProtoMember(6, IsRequired = true, Name = @"profession", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public uint profession
		{
			get { return _profession; }
			set { _profession = value; }
		}
		private uint _user_level;
		[global::ProtoBuf.ProtoMember(7, IsRequired = true, Name = @"user_level", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public uint user_level
		{
			get { return _user_level; }
			set { _user_level = value; }
		}
		/// <summary>
		/// Because the default is 0, a message without tag 8 and a message that carries 0 decode to
		/// the same value, so a reader cannot tell the two apart.
		/// </summary>
		private uint _friendValue;
		[global::ProtoBuf.ProtoMember(8, IsRequired = false, Name = @"friendValue", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(uint))]
		public uint friendValue
		{
			get { return _friendValue; }
			set { _friendValue = value; }
		}
		private uint _userTempID;
		[global::ProtoBuf.ProtoMember(9, IsRequired = false, Name = @"userTempID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(uint))]
		public uint userTempID
		{
			get { return _userTempID; }
			set { _userTempID = value; }
		}
		private uint _lastOfflineTime;
		[global::ProtoBuf.ProtoMember(10, IsRequired = false, Name = @"lastOfflineTime", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(uint))]
		public uint lastOfflineTime
		{
			get { return _lastOfflineTime; }
			set { _lastOfflineTime = value; }
		}
		private uint _studentActive;
		[global::ProtoBuf.ProtoMember(11, IsRequired = false, Name = @"studentActive", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(uint))]
		public uint studentActive
		{
			get { return _studentActive; }
			set { _studentActive = value; }
		}

		/// <summary>
		/// This stays null until the serializer meets an unknown tag or something calls
		/// GetExtensionObject with createIfMissing true.
		/// </summary>
		private global::ProtoBuf.IExtension extensionObject;
		/// <summary>
		/// Delegates to the library helper. It returns the stored extension, and when
		/// createIfMissing is true and none exists yet, it first creates one and stores it in the
		/// field through the ref.
		/// </summary>
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"RelationList")]
	public class RelationList : global::ProtoBuf.IExtensible
	{
		/// <summary>
		/// This list is get-only and created once per instance. Deserializing appends decoded
		/// entries to it rather than replacing it, so merging into a non-empty instance keeps the
		/// old members. Each element is written as its own length-prefixed tag 1 record, in list
		/// order.
		/// </summary>
		private readonly global::System.Collections.Generic.List<RelationMember> _member = new global::System.Collections.Generic.List<RelationMember>();
		[global::ProtoBuf.ProtoMember(1, Name = @"member", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public global::System.Collections.Generic.List<RelationMember> member
		{
			get { return _member; }
		}

		/// <summary>
		/// Starts as the same empty string that DefaultValue names, so a new instance and a decoded
		/// one without tag 2 agree. The serializer skips this field while it is empty.
		/// </summary>
		private string _jieBaiName = "";
		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"jieBaiName", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string jieBaiName
		{
			get { return _jieBaiName; }
			set { _jieBaiName = value; }
		}
		/// <summary>
		/// Optional with default 0, so it is omitted from the output while it is 0 and reads back
		/// as 0 when absent.
		/// </summary>
		private uint _xianlvTitle;
		[global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"xianlvTitle", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(uint))]
		public uint xianlvTitle
		{
			get { return _xianlvTitle; }
			set { _xianlvTitle = value; }
		}
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"SessionUnionSave")]
	public class SessionUnionSave : global::ProtoBuf.IExtensible
	{
		/// <summary>
		/// Get-only and filled by appending. Each UnionLog is written as a separate length-prefixed
		/// record under tag 1, and reading into a reused instance adds to the entries already
		/// there.
		/// </summary>
		private readonly global::System.Collections.Generic.List<UnionLog> _union_log = new global::System.Collections.Generic.List<UnionLog>();
		[global::ProtoBuf.ProtoMember(1, Name = @"union_log", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public global::System.Collections.Generic.List<UnionLog> union_log
		{
			get { return _union_log; }
		}

		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"UnionLog")]
	public class UnionLog : global::ProtoBuf.IExtensible
	{
		/// <summary>
		/// Signed varint: a non-negative value encodes the same as a uint, but any negative value
		/// takes ten bytes.
		/// </summary>
		private int _opt;
		[global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = @"opt", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int opt
		{
			get { return _opt; }
			set { _opt = value; }
		}
		private int _time;
		[global::ProtoBuf.ProtoMember(2, IsRequired = true, Name = @"time", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int time
		{
			get { return _time; }
			set { _time = value; }
		}
		private string _name;
		[global::ProtoBuf.ProtoMember(3, IsRequired = true, Name = @"name", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string name
		{
			get { return _name; }
			set { _name = value; }
		}
		/// <summary>
		/// Declared before extraInfo but carries tag 5, while extraInfo carries tag 4. Only the tag
		/// numbers matter on the wire, so reordering these properties in source changes nothing,
		/// but renumbering either one breaks reading data already stored.
		/// </summary>
		private string _name2 = "";
		[global::ProtoBuf.ProtoMember(5, IsRequired = false, Name = @"name2", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string name2
		{
			get { return _name2; }
			set { _name2 = value; }
		}
		private int _extraInfo;
		[global::ProtoBuf.ProtoMember(4, IsRequired = true, Name = @"extraInfo", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int extraInfo
		{
			get { return _extraInfo; }
			set { _extraInfo = value; }
		}
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
}
