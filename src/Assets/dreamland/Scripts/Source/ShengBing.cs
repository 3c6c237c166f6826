/*
 * Declares two protobuf-net contracts: ShengBingSave holds a repeated list of ShengBing records,
 * and each record has four required tags that are written on every serialize even when zero.
 * Unknown tags met while reading are kept in each instance's extension object, so they are written
 * back out unchanged.
 */
using global::System;
using global::System.Collections.Generic;
using global::ProtoBuf;

namespace dreamland
{
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"ShengBing")]
	public class ShengBing : global::ProtoBuf.IExtensible
	{
		/// <summary>
		/// Signed varint: each negative value costs ten bytes, and a non-negative one costs one to
		/// five.
		/// </summary>
		private int _item_id;
		[global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = @"item_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int item_id
		{
			get { return _item_id; }
			set { _item_id = value; }
		}
		private int _user_id;
		[global::ProtoBuf.ProtoMember(2, IsRequired = true, Name = @"user_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int user_id
		{
			get { return _user_id; }
			set { _user_id = value; }
		}
		/// <summary>
		/// Required string, written as length-prefixed UTF-8 bytes under tag 3.
		/// </summary>
		private string _user_name;
		[global::ProtoBuf.ProtoMember(3, IsRequired = true, Name = @"user_name", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string user_name
		{
			get { return _user_name; }
			set { _user_name = value; }
		}
		private int _take_off_time;
		[global::ProtoBuf.ProtoMember(4, IsRequired = true, Name = @"take_off_time", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int take_off_time
		{
			get { return _take_off_time; }
			set { _take_off_time = value; }
		}
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"ShengBingSave")]
	public class ShengBingSave : global::ProtoBuf.IExtensible
	{
		/// <summary>
		/// Get-only list that deserializing appends to, so an instance reused for a second read
		/// collects records from both reads. Each record is written as a separate tag 1 entry.
		/// </summary>
		private readonly global::System.Collections.Generic.List<ShengBing> _sheng_bing = new global::System.Collections.Generic.List<ShengBing>();
		[global::ProtoBuf.ProtoMember(1, Name = @"sheng_bing", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public global::System.Collections.Generic.List<ShengBing> sheng_bing
		{
			get { return _sheng_bing; }
		}

		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
}
