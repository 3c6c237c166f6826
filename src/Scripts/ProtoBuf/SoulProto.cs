/*
 * Defines Soul, a protobuf-net message of ten required fields, and JuHunSuoSave, which only wraps
 * a list of Soul entries. Every Soul field, including each int at 0, is written on every
 * serialization. The string name is the only reference-typed field. A JuHunSuoSave with an empty
 * list and no stored unknown fields serializes to an empty byte sequence.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
namespace dreamland
{
    [global::System.Serializable]
    [global::ProtoBuf.ProtoContract(Name = @"Soul")]
    public partial class Soul : global::ProtoBuf.IExtensible
    {
        private int _pos;
        /// <summary>
        /// Required tag 1, written even when 0.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = @"pos", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int pos
        {
            get { return _pos; }
            set { _pos = value; }
        }
        private string _name;
        /// <summary>
        /// Starts as null because there is no initializer. It is written length-delimited as UTF-8
        /// under key byte 0x12.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name = @"name", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string name
        {
            get { return _name; }
            set { _name = value; }
        }
        private int _level;
        [global::ProtoBuf.ProtoMember(3, IsRequired = true, Name = @"level", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int level
        {
            get { return _level; }
            set { _level = value; }
        }
        private int _jingjie_level;
        /// <summary>
        /// Required int at tag 4, written even when 0.
        /// </summary>
        [global::ProtoBuf.ProtoMember(4, IsRequired = true, Name = @"jingjie_level", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int jingjie_level
        {
            get { return _jingjie_level; }
            set { _jingjie_level = value; }
        }
        private int _normal_skill_id;
        [global::ProtoBuf.ProtoMember(5, IsRequired = true, Name = @"normal_skill_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int normal_skill_id
        {
            get { return _normal_skill_id; }
            set { _normal_skill_id = value; }
        }
        private int _max_hp;
        /// <summary>
        /// The four stat fields, tags 6 to 9, are required signed ints written as varints. A
        /// negative stat would take 10 bytes each.
        /// </summary>
        [global::ProtoBuf.ProtoMember(6, IsRequired = true, Name = @"max_hp", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int max_hp
        {
            get { return _max_hp; }
            set { _max_hp = value; }
        }
        private int _attack;
        [global::ProtoBuf.ProtoMember(7, IsRequired = true, Name = @"attack", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int attack
        {
            get { return _attack; }
            set { _attack = value; }
        }
        private int _defence_physical;
        [global::ProtoBuf.ProtoMember(8, IsRequired = true, Name = @"defence_physical", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int defence_physical
        {
            get { return _defence_physical; }
            set { _defence_physical = value; }
        }
        private int _defence_magical;
        [global::ProtoBuf.ProtoMember(9, IsRequired = true, Name = @"defence_magical", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int defence_magical
        {
            get { return _defence_magical; }
            set { _defence_magical = value; }
        }
        private int _npc_id_copy_from;
        /// <summary>
        /// Tag 10 gives key byte 0x50 ((10 &lt;&lt; 3) | 0). It is required like every other Soul
        /// field.
        /// </summary>
        [global::ProtoBuf.ProtoMember(10, IsRequired = true, Name = @"npc_id_copy_from", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int npc_id_copy_from
        {
            get { return _npc_id_copy_from; }
            set { _npc_id_copy_from = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
    [global::System.Serializable]
    [global::ProtoBuf.ProtoContract(Name = @"JuHunSuoSave")]
    public partial class JuHunSuoSave : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Repeated Soul at tag 1. Each entry carries all ten required fields, so a save grows by a
        /// fixed set of fields per soul plus the name length.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, Name = @"soul", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<Soul> soul { get; } = new global::System.Collections.Generic.List<Soul>();
        /// <summary>
        /// Holds fields this class does not declare, so they are written back out when a
        /// JuHunSuoSave is serialized again.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
