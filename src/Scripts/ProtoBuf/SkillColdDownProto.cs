/*
 * Defines SkillColdDown, a protobuf-net message that pairs a skill_id with a seconds value. Both
 * are required ints and are written even when 0.
 */
using System;
using ProtoBuf;
namespace dreamland
{
    [global::System.Serializable]
    [global::ProtoBuf.ProtoContract(Name = @"SkillColdDown")]
    public partial class SkillColdDown : global::ProtoBuf.IExtensible
    {
        private int _skill_id;
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = @"skill_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int skill_id
        {
            get { return _skill_id; }
            set { _skill_id = value; }
        }
        private int _seconds;
        /// <summary>
        /// A plain varint at tag 2. For example, 30 goes out as key byte 0x10 and then 0x1E, while
        /// a negative value takes 10 bytes.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name = @"seconds", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int seconds
        {
            get { return _seconds; }
            set { _seconds = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
