/*
 * Declares the protobuf-net contract for a pet record and a save container that holds two separate
 * lists of pets, pets and home_pets, which share one Pet shape. Pet mixes required tags 1, 2, 4 to
 * 10 and 12, which are written on every serialize, with optional tags that carry a DefaultValue of
 * 0 or the empty string and are skipped while they hold it. It also has three repeated int lists
 * and a repeated SkillColdDown list. Tag numbers run 1 to 15, 20 to 35 and 50 to 55. The
 * serializer matches fields by these numbers, so any new field needs a number no existing field
 * uses. Unknown tags met on read land in each instance's extension object and are written back
 * out.
 */
using ProtoBuf;
using System.Collections.Generic;
namespace dreamland
{
    /// <summary>
    /// Tags 3 and 11 sit between required tags but are optional. A Pet with an empty name and a
    /// death_time of 0 therefore omits both, while still writing tags 1, 2, 4 to 10 and 12.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"Pet")]
    public class Pet : global::ProtoBuf.IExtensible
    {
        private int _item_temp_id;
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = @"item_temp_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int item_temp_id
        {
            get { return _item_temp_id; }
            set { _item_temp_id = value; }
        }
        private int _npc_id;
        [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name = @"npc_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int npc_id
        {
            get { return _npc_id; }
            set { _npc_id = value; }
        }
        /// <summary>
        /// Starts as the empty string that DefaultValue names, so a decoded Pet without tag 3 and a
        /// newly created one both report an empty name, and neither starts as null.
        /// </summary>
        private string _name = "";
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"name", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValueAttribute("")]
        public string name
        {
            get { return _name; }
            set { _name = value; }
        }
        /// <summary>
        /// Required signed varint, so it is always written; a negative value takes ten bytes.
        /// </summary>
        private int _hp;
        [global::ProtoBuf.ProtoMember(4, IsRequired = true, Name = @"hp", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int hp
        {
            get { return _hp; }
            set { _hp = value; }
        }
        private int _ai;
        [global::ProtoBuf.ProtoMember(5, IsRequired = true, Name = @"ai", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int ai
        {
            get { return _ai; }
            set { _ai = value; }
        }
        private int _character;
        [global::ProtoBuf.ProtoMember(6, IsRequired = true, Name = @"character", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int character
        {
            get { return _character; }
            set { _character = value; }
        }
        /// <summary>
        /// Required tags 7 to 10 each take a one-byte key on the wire, because key bytes only grow
        /// past one for tag numbers of 16 and above.
        /// </summary>
        private int _talent_hp;
        [global::ProtoBuf.ProtoMember(7, IsRequired = true, Name = @"talent_hp", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int talent_hp
        {
            get { return _talent_hp; }
            set { _talent_hp = value; }
        }
        private int _talent_atk;
        [global::ProtoBuf.ProtoMember(8, IsRequired = true, Name = @"talent_atk", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int talent_atk
        {
            get { return _talent_atk; }
            set { _talent_atk = value; }
        }
        private int _talent_def;
        [global::ProtoBuf.ProtoMember(9, IsRequired = true, Name = @"talent_def", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int talent_def
        {
            get { return _talent_def; }
            set { _talent_def = value; }
        }
        private int _talent_speed;
        [global::ProtoBuf.ProtoMember(10, IsRequired = true, Name = @"talent_speed", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int talent_speed
        {
            get { return _talent_speed; }
            set { _talent_speed = value; }
        }
        /// <summary>
        /// Optional with default 0, so a message without tag 11 reads back as 0, the same as one
        /// that carries 0 explicitly.
        /// </summary>
        private int _death_time;
        [global::ProtoBuf.ProtoMember(11, IsRequired = false, Name = @"death_time", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValueAttribute(default(int))]
        public int death_time
        {
            get { return _death_time; }
            set { _death_time = value; }
        }
        /// <summary>
        /// Required even though it follows optional tag 11; the IsRequired flag, not its position,
        /// decides that it is always written.
        /// </summary>
        private int _shortcut_key;
        [global::ProtoBuf.ProtoMember(12, IsRequired = true, Name = @"shortcut_key", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int shortcut_key
        {
            get { return _shortcut_key; }
            set { _shortcut_key = value; }
        }
        /// <summary>
        /// Repeated ints not marked as packed, so each value is written with its own tag 13 key:
        /// three small values cost three one-byte keys plus three one-byte varints. Deserializing
        /// appends to this list.
        /// </summary>
        private readonly List<int> _skill_yushou = new List<int>();
        [global::ProtoBuf.ProtoMember(13, Name = @"skill_yushou", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public List<int> skill_yushou
        {
            get { return _skill_yushou; }
        }

        /// <summary>
        /// Each SkillColdDown is written as a nested length-prefixed record under tag 14, using
        /// that type's own contract.
        /// </summary>
        private readonly List<SkillColdDown> _skill_cold_down = new List<SkillColdDown>();
        [global::ProtoBuf.ProtoMember(14, Name = @"skill_cold_down", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public List<SkillColdDown> skill_cold_down
        {
            get { return _skill_cold_down; }
        }

        /// <summary>
        /// Tag 15 is followed by tag 20, and this class uses no number in between. Incoming data
        /// that carries tags 16 to 19 goes to the extension object.
        /// </summary>
        private int _qipo_canpo;
        [global::ProtoBuf.ProtoMember(15, IsRequired = false, Name = @"qipo_canpo", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValueAttribute(default(int))]
        public int qipo_canpo
        {
            get { return _qipo_canpo; }
            set { _qipo_canpo = value; }
        }
        /// <summary>
        /// Tags 20 to 35 are all optional with default 0 and are omitted while 0. A Pet with only
        /// lv set to 5 adds three bytes for this block: two for the tag-20 key, since 20 times 8 is
        /// 160, which needs two varint bytes, and one for the value.
        /// </summary>
        private int _lv;
        [global::ProtoBuf.ProtoMember(20, IsRequired = false, Name = @"lv", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValueAttribute(default(int))]
        public int lv
        {
            get { return _lv; }
            set { _lv = value; }
        }
        private int _max_hp;
        [global::ProtoBuf.ProtoMember(21, IsRequired = false, Name = @"max_hp", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValueAttribute(default(int))]
        public int max_hp
        {
            get { return _max_hp; }
            set { _max_hp = value; }
        }
        private int _atk;
        [global::ProtoBuf.ProtoMember(22, IsRequired = false, Name = @"atk", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValueAttribute(default(int))]
        public int atk
        {
            get { return _atk; }
            set { _atk = value; }
        }
        private int _pdef;
        [global::ProtoBuf.ProtoMember(23, IsRequired = false, Name = @"pdef", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValueAttribute(default(int))]
        public int pdef
        {
            get { return _pdef; }
            set { _pdef = value; }
        }
        private int _mdef;
        [global::ProtoBuf.ProtoMember(24, IsRequired = false, Name = @"mdef", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValueAttribute(default(int))]
        public int mdef
        {
            get { return _mdef; }
            set { _mdef = value; }
        }
        private int _move_speed;
        [global::ProtoBuf.ProtoMember(25, IsRequired = false, Name = @"move_speed", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValueAttribute(default(int))]
        public int move_speed
        {
            get { return _move_speed; }
            set { _move_speed = value; }
        }
        private int _auto_restitute_hp;
        [global::ProtoBuf.ProtoMember(26, IsRequired = false, Name = @"auto_restitute_hp", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValueAttribute(default(int))]
        public int auto_restitute_hp
        {
            get { return _auto_restitute_hp; }
            set { _auto_restitute_hp = value; }
        }
        private int _qipo;
        [global::ProtoBuf.ProtoMember(27, IsRequired = false, Name = @"qipo", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValueAttribute(default(int))]
        public int qipo
        {
            get { return _qipo; }
            set { _qipo = value; }
        }
        private int _hit_rate;
        [global::ProtoBuf.ProtoMember(28, IsRequired = false, Name = @"hit_rate", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValueAttribute(default(int))]
        public int hit_rate
        {
            get { return _hit_rate; }
            set { _hit_rate = value; }
        }
        private int _dodge;
        [global::ProtoBuf.ProtoMember(29, IsRequired = false, Name = @"dodge", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValueAttribute(default(int))]
        public int dodge
        {
            get { return _dodge; }
            set { _dodge = value; }
        }
        private int _bang;
        [global::ProtoBuf.ProtoMember(30, IsRequired = false, Name = @"bang", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValueAttribute(default(int))]
        public int bang
        {
            get { return _bang; }
            set { _bang = value; }
        }
        private int _bang_def;
        [global::ProtoBuf.ProtoMember(31, IsRequired = false, Name = @"bang_def", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValueAttribute(default(int))]
        public int bang_def
        {
            get { return _bang_def; }
            set { _bang_def = value; }
        }
        private int _npc_damage;
        [global::ProtoBuf.ProtoMember(32, IsRequired = false, Name = @"npc_damage", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValueAttribute(default(int))]
        public int npc_damage
        {
            get { return _npc_damage; }
            set { _npc_damage = value; }
        }
        private int _npc_defence;
        [global::ProtoBuf.ProtoMember(33, IsRequired = false, Name = @"npc_defence", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValueAttribute(default(int))]
        public int npc_defence
        {
            get { return _npc_defence; }
            set { _npc_defence = value; }
        }
        private int _chuanci;
        [global::ProtoBuf.ProtoMember(34, IsRequired = false, Name = @"chuanci", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValueAttribute(default(int))]
        public int chuanci
        {
            get { return _chuanci; }
            set { _chuanci = value; }
        }
        private int _chuantou;
        [global::ProtoBuf.ProtoMember(35, IsRequired = false, Name = @"chuantou", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValueAttribute(default(int))]
        public int chuantou
        {
            get { return _chuantou; }
            set { _chuantou = value; }
        }
        /// <summary>
        /// Tags 50 to 53 match the talent fields at tags 7 to 10 by name. Unlike those, they are
        /// optional, so they are skipped when 0 and read back as 0 when absent.
        /// </summary>
        private int _temp_talent_hp;
        [global::ProtoBuf.ProtoMember(50, IsRequired = false, Name = @"temp_talent_hp", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValueAttribute(default(int))]
        public int temp_talent_hp
        {
            get { return _temp_talent_hp; }
            set { _temp_talent_hp = value; }
        }
        private int _temp_talent_atk;
        [global::ProtoBuf.ProtoMember(51, IsRequired = false, Name = @"temp_talent_atk", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValueAttribute(default(int))]
        public int temp_talent_atk
        {
            get { return _temp_talent_atk; }
            set { _temp_talent_atk = value; }
        }
        private int _temp_talent_def;
        [global::ProtoBuf.ProtoMember(52, IsRequired = false, Name = @"temp_talent_def", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValueAttribute(default(int))]
        public int temp_talent_def
        {
            get { return _temp_talent_def; }
            set { _temp_talent_def = value; }
        }
        private int _temp_talent_speed;
        [global::ProtoBuf.ProtoMember(53, IsRequired = false, Name = @"temp_talent_speed", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValueAttribute(default(int))]
        public int temp_talent_speed
        {
            get { return _temp_talent_speed; }
            set { _temp_talent_speed = value; }
        }
        /// <summary>
        /// Like skill_yushou, these are written unpacked with one key per value. Tags 54 and 55
        /// need two-byte keys, so a list of n values under 128 costs 3n bytes.
        /// </summary>
        private readonly List<int> _temp_skill_yushou = new List<int>();
        [global::ProtoBuf.ProtoMember(54, Name = @"temp_skill_yushou", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public List<int> temp_skill_yushou
        {
            get { return _temp_skill_yushou; }
        }

        private readonly List<int> _temp_2_skill_yushou = new List<int>();
        [global::ProtoBuf.ProtoMember(55, Name = @"temp_2_skill_yushou", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public List<int> temp_2_skill_yushou
        {
            get { return _temp_2_skill_yushou; }
        }

        /// <summary>
        /// Null until an unknown tag is read or an extension is requested. It keeps fields such as
        /// tags 16 to 19 so they can be written back.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
    /// <summary>
    /// pets and home_pets are separate lists under tags 1 and 2. A Pet added to both is written
    /// twice, once per list, and reads back as two separate objects.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"PetSave")]
    public class PetSave : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Get-only; deserializing appends to it, so reading into an existing PetSave keeps the
        /// earlier entries.
        /// </summary>
        private readonly List<Pet> _pets = new List<Pet>();
        [global::ProtoBuf.ProtoMember(1, Name = @"pets", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public List<Pet> pets
        {
            get { return _pets; }
        }

        private readonly List<Pet> _home_pets = new List<Pet>();
        [global::ProtoBuf.ProtoMember(2, Name = @"home_pets", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public List<Pet> home_pets
        {
            get { return _home_pets; }
        }

        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

}
