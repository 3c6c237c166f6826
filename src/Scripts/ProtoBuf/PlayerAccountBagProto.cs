/*
 * Holds protobuf-net messages for OthersSave, a record with three optional int fields and a list
 * of Relation entries. Each Relation is a required id with an optional remark and
 * special_attention. Optional fields carry DefaultValue attributes, so zero or empty values are
 * left off the wire and read back as the same defaults when absent.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
namespace dreamland
{
    [global::System.Serializable]
    [global::ProtoBuf.ProtoContract(Name = @"Relation")]
    public partial class Relation : global::ProtoBuf.IExtensible
    {
        private int _id;
        /// <summary>
        /// Required tag 1, the only field of Relation that is always written.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = @"id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int id
        {
            get { return _id; }
            set { _id = value; }
        }
        /// <summary>
        /// Both the initializer and DefaultValue are "". An empty remark is not written, and
        /// because the initializer runs when protobuf-net constructs the object, a missing remark
        /// reads back as "" rather than null.
        /// </summary>
        private string _remark = "";
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"remark", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string remark
        {
            get { return _remark; }
            set { _remark = value; }
        }
        private int _special_attention;
        /// <summary>
        /// Optional int, skipped when 0 and read back as 0 when absent.
        /// </summary>
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"special_attention", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int special_attention
        {
            get { return _special_attention; }
            set { _special_attention = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
    [global::System.Serializable]
    [global::ProtoBuf.ProtoContract(Name = @"OthersSave")]
    public partial class OthersSave : global::ProtoBuf.IExtensible
    {
        private int _shen_jing_level;
        /// <summary>
        /// The three scalar fields of OthersSave, tags 1 to 3, are optional and omitted when 0. An
        /// OthersSave with all zeros and no relations serializes to zero bytes.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"shen_jing_level", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int shen_jing_level
        {
            get { return _shen_jing_level; }
            set { _shen_jing_level = value; }
        }
        private int _shen_shi;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"shen_shi", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int shen_shi
        {
            get { return _shen_shi; }
            set { _shen_shi = value; }
        }
        private int _buy_growth_fund_time;
        /// <summary>
        /// Signed 32-bit int at tag 3, omitted when 0.
        /// </summary>
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"buy_growth_fund_time", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int buy_growth_fund_time
        {
            get { return _buy_growth_fund_time; }
            set { _buy_growth_fund_time = value; }
        }
        /// <summary>
        /// Repeated Relation at tag 4, one length-delimited entry per relation.
        /// </summary>
        [global::ProtoBuf.ProtoMember(4, Name = @"relation", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<Relation> relation { get; } = new global::System.Collections.Generic.List<Relation>();

        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
