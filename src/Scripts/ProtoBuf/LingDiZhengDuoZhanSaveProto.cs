/*
 * Defines the protobuf-net message types that make up one saved LingDiZhengDuoZhanSave record, a
 * tree rooted at the LingDiZhengDuoZhanSave class. The root holds LingDi entries and
 * UnionWarehouse entries. Each UnionWarehouse holds UnionWarehouseItem, UnionMember and UnionPet
 * lists, and each UnionWarehouseItem holds its own BidUser list, so serializing the root walks the
 * whole tree by tag number. UnionPetList wraps a UnionPet list on its own, outside the root. Every
 * class keeps an extension store, so fields it does not declare are carried through a read and a
 * later write. The classes only hold data; none of them checks values or links entries across
 * messages.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
namespace dreamland
{
    [global::System.Serializable]
    [global::ProtoBuf.ProtoContract(Name = @"LingDi")]
    public partial class LingDi : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Backing field for tag 1. IsRequired makes protobuf-net write it on every serialization,
        /// even when it is 0, so a reader always finds a union_id.
        /// </summary>
        private int _union_id;
        /// <summary>
        /// TwosComplement writes the int as a plain varint. For example, 150 goes out as key byte
        /// 0x08 ((1 &lt;&lt; 3) | 0) followed by 0x96 0x01, while any negative value costs 10 bytes
        /// on the wire.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = @"union_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int union_id
        {
            get { return _union_id; }
            set { _union_id = value; }
        }
        /// <summary>
        /// Starts as null because there is no initializer; it holds whatever string the caller or
        /// the reader assigns.
        /// </summary>
        private string _union_name;
        /// <summary>
        /// A string is length-delimited. Tag 2 gives key byte 0x12 ((2 &lt;&lt; 3) | 2), followed
        /// by the UTF-8 byte length and then the bytes. The Name text only labels the field; the
        /// tag number is what a reader matches on.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name = @"union_name", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string union_name
        {
            get { return _union_name; }
            set { _union_name = value; }
        }
        private int _unix_time;
        /// <summary>
        /// Signed 32-bit int, so the largest value it can carry is 2,147,483,647. Required, so it
        /// is written even when 0.
        /// </summary>
        [global::ProtoBuf.ProtoMember(3, IsRequired = true, Name = @"unix_time", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int unix_time
        {
            get { return _unix_time; }
            set { _unix_time = value; }
        }
        private int _score;
        /// <summary>
        /// Tag 4, required, same varint encoding as union_id.
        /// </summary>
        [global::ProtoBuf.ProtoMember(4, IsRequired = true, Name = @"score", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int score
        {
            get { return _score; }
            set { _score = value; }
        }
        /// <summary>
        /// Holds fields read from the wire whose tags this class does not declare, and writes them
        /// back when the object is serialized. It stays null until protobuf-net asks with
        /// createIfMissing set to true.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;
        /// <summary>
        /// Explicit interface implementation, so the store is reachable only through IExtensible
        /// and not as a public member of LingDi.
        /// </summary>
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
    [global::System.Serializable]
    [global::ProtoBuf.ProtoContract(Name = @"BidUser")]
    public partial class BidUser : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// In this file a BidUser appears only as an element of UnionWarehouseItem.user. Both of
        /// its fields are required ints, so each entry is written as two key-value pairs even when
        /// they are 0.
        /// </summary>
        private int _user_id;
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = @"user_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int user_id
        {
            get { return _user_id; }
            set { _user_id = value; }
        }
        private int _money;
        /// <summary>
        /// Tag 2 under its own message. Tag numbers are scoped per class, so this does not clash
        /// with tag 2 in other classes.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name = @"money", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int money
        {
            get { return _money; }
            set { _money = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
    [global::System.Serializable]
    [global::ProtoBuf.ProtoContract(Name = @"UnionWarehouseItem")]
    public partial class UnionWarehouseItem : global::ProtoBuf.IExtensible
    {
        private int _item_id;
        /// <summary>
        /// The four scalar fields of UnionWarehouseItem, tags 1 to 4, are all required and always
        /// written.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = @"item_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int item_id
        {
            get { return _item_id; }
            set { _item_id = value; }
        }
        private int _item_count;
        [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name = @"item_count", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int item_count
        {
            get { return _item_count; }
            set { _item_count = value; }
        }
        private int _create_time;
        /// <summary>
        /// Signed 32-bit int with the same range limit as LingDi.unix_time.
        /// </summary>
        [global::ProtoBuf.ProtoMember(3, IsRequired = true, Name = @"create_time", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int create_time
        {
            get { return _create_time; }
            set { _create_time = value; }
        }
        private int _base_price;
        [global::ProtoBuf.ProtoMember(4, IsRequired = true, Name = @"base_price", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int base_price
        {
            get { return _base_price; }
            set { _base_price = value; }
        }
        /// <summary>
        /// Repeated nested message, tag 5. Each BidUser is written as its own length-delimited
        /// entry with key 0x2A ((5 &lt;&lt; 3) | 2), and an empty list writes nothing. The property
        /// is get-only and starts as an empty list, so it is never null. protobuf-net appends
        /// decoded entries to this list, so merging into an instance that already holds bids adds
        /// to them.
        /// </summary>
        [global::ProtoBuf.ProtoMember(5, Name = @"user", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<BidUser> user { get; } = new global::System.Collections.Generic.List<BidUser>();
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
    [global::System.Serializable]
    [global::ProtoBuf.ProtoContract(Name = @"UnionMember")]
    public partial class UnionMember : global::ProtoBuf.IExtensible
    {
        private int _user_id;
        /// <summary>
        /// Required tag 1, the only required field of UnionMember that is not a list besides
        /// buy_week and buy_week_count.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = @"user_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int user_id
        {
            get { return _user_id; }
            set { _user_id = value; }
        }
        /// <summary>
        /// Repeated int with no IsPacked, so each value is written as a separate tag-2 varint pair.
        /// A list of three values gives three key bytes and three values; an empty list adds
        /// nothing.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, Name = @"union_pet_feed_time", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public global::System.Collections.Generic.List<int> union_pet_feed_time { get; } = new global::System.Collections.Generic.List<int>();

        private int _buy_week;
        /// <summary>
        /// Required, so 0 is written explicitly.
        /// </summary>
        [global::ProtoBuf.ProtoMember(3, IsRequired = true, Name = @"buy_week", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int buy_week
        {
            get { return _buy_week; }
            set { _buy_week = value; }
        }
        private int _buy_week_count;
        /// <summary>
        /// Required tag 4, written even when 0.
        /// </summary>
        [global::ProtoBuf.ProtoMember(4, IsRequired = true, Name = @"buy_week_count", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int buy_week_count
        {
            get { return _buy_week_count; }
            set { _buy_week_count = value; }
        }
        /// <summary>
        /// Repeated int at tag 5, unpacked in the same way as union_pet_feed_time.
        /// </summary>
        [global::ProtoBuf.ProtoMember(5, Name = @"union_pet_buy_talent_time", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public global::System.Collections.Generic.List<int> union_pet_buy_talent_time { get; } = new global::System.Collections.Generic.List<int>();

        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
    [global::System.Serializable]
    [global::ProtoBuf.ProtoContract(Name = @"UnionPet")]
    public partial class UnionPet : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// npc_id is the only required scalar of UnionPet; every other scalar field is optional
        /// with a default of 0.
        /// </summary>
        private int _npc_id;
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = @"npc_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int npc_id
        {
            get { return _npc_id; }
            set { _npc_id = value; }
        }
        private int _satiety;
        /// <summary>
        /// Optional with DefaultValue 0, so protobuf-net skips the field when it is 0 and leaves it
        /// 0 when it is absent on read. A stored 0 and a missing value therefore read back the
        /// same, and a pet whose optional fields are all 0 costs only the npc_id bytes.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"satiety", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int satiety
        {
            get { return _satiety; }
            set { _satiety = value; }
        }
        private int _talent_attack;
        /// <summary>
        /// The three talent fields, tags 3 to 5, follow the same rule: they are omitted when 0.
        /// </summary>
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"talent_attack", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int talent_attack
        {
            get { return _talent_attack; }
            set { _talent_attack = value; }
        }
        private int _talent_hp;
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name = @"talent_hp", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int talent_hp
        {
            get { return _talent_hp; }
            set { _talent_hp = value; }
        }
        private int _talent_defence;
        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name = @"talent_defence", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int talent_defence
        {
            get { return _talent_defence; }
            set { _talent_defence = value; }
        }
        private int _last_fight_time;
        /// <summary>
        /// Optional int, omitted when 0.
        /// </summary>
        [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name = @"last_fight_time", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int last_fight_time
        {
            get { return _last_fight_time; }
            set { _last_fight_time = value; }
        }
        /// <summary>
        /// Repeated int at tag 7, unpacked, written between the optional tags 6 and 8. Tag order in
        /// the class does not change how a reader matches fields.
        /// </summary>
        [global::ProtoBuf.ProtoMember(7, Name = @"buy_talent_time", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public global::System.Collections.Generic.List<int> buy_talent_time { get; } = new global::System.Collections.Generic.List<int>();

        private int _last_reduce_satiety_time;
        /// <summary>
        /// Optional, omitted when 0, like the other scalar fields after npc_id.
        /// </summary>
        [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name = @"last_reduce_satiety_time", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int last_reduce_satiety_time
        {
            get { return _last_reduce_satiety_time; }
            set { _last_reduce_satiety_time = value; }
        }
        private int _buy_time;
        /// <summary>
        /// Optional tag 9, omitted when 0.
        /// </summary>
        [global::ProtoBuf.ProtoMember(9, IsRequired = false, Name = @"buy_time", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int buy_time
        {
            get { return _buy_time; }
            set { _buy_time = value; }
        }
        private int _last_dead_time;
        /// <summary>
        /// Optional tag 10, omitted when 0.
        /// </summary>
        [global::ProtoBuf.ProtoMember(10, IsRequired = false, Name = @"last_dead_time", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int last_dead_time
        {
            get { return _last_dead_time; }
            set { _last_dead_time = value; }
        }
        private int _last_fight_or_change_pos_time;
        /// <summary>
        /// Optional tag 11. Tags 1 to 15 take a single key byte, so this one still fits in one
        /// byte.
        /// </summary>
        [global::ProtoBuf.ProtoMember(11, IsRequired = false, Name = @"last_fight_or_change_pos_time", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int last_fight_or_change_pos_time
        {
            get { return _last_fight_or_change_pos_time; }
            set { _last_fight_or_change_pos_time = value; }
        }
        private int _left_stand_seconds;
        /// <summary>
        /// Optional tag 12, omitted when 0.
        /// </summary>
        [global::ProtoBuf.ProtoMember(12, IsRequired = false, Name = @"left_stand_seconds", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int left_stand_seconds
        {
            get { return _left_stand_seconds; }
            set { _left_stand_seconds = value; }
        }
        private int _out_of_date_seconds;
        /// <summary>
        /// Optional tag 13, the highest tag in UnionPet, omitted when 0.
        /// </summary>
        [global::ProtoBuf.ProtoMember(13, IsRequired = false, Name = @"out_of_date_seconds", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int out_of_date_seconds
        {
            get { return _out_of_date_seconds; }
            set { _out_of_date_seconds = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
    [global::System.Serializable]
    [global::ProtoBuf.ProtoContract(Name = @"UnionWarehouse")]
    public partial class UnionWarehouse : global::ProtoBuf.IExtensible
    {
        private int _union_id;
        /// <summary>
        /// Required tag 1, always written, so every warehouse entry in a save carries a union_id.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = @"union_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int union_id
        {
            get { return _union_id; }
            set { _union_id = value; }
        }
        /// <summary>
        /// Repeated UnionWarehouseItem at tag 2. Each item carries its own nested BidUser list.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, Name = @"uwhi", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<UnionWarehouseItem> uwhi { get; } = new global::System.Collections.Generic.List<UnionWarehouseItem>();

        /// <summary>
        /// Repeated UnionMember at tag 3, with one length-delimited entry per member.
        /// </summary>
        [global::ProtoBuf.ProtoMember(3, Name = @"um", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<UnionMember> um { get; } = new global::System.Collections.Generic.List<UnionMember>();

        /// <summary>
        /// Same UnionPet type as UnionPetList.union_pet, so a pet encodes to the same bytes in
        /// either container.
        /// </summary>
        [global::ProtoBuf.ProtoMember(4, Name = @"union_pet", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<UnionPet> union_pet { get; } = new global::System.Collections.Generic.List<UnionPet>();

        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
    [global::System.Serializable]
    [global::ProtoBuf.ProtoContract(Name = @"UnionPetList")]
    public partial class UnionPetList : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Tag 1 here, unlike tag 4 in UnionWarehouse, so the two containers are not
        /// wire-compatible with each other even though their element type is the same.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, Name = @"union_pet", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<UnionPet> union_pet { get; } = new global::System.Collections.Generic.List<UnionPet>();
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
    [global::System.Serializable]
    [global::ProtoBuf.ProtoContract(Name = @"LingDiZhengDuoZhanSave")]
    public partial class LingDiZhengDuoZhanSave : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Root tag 1. An empty list and an empty uwh list, with no stored unknown fields,
        /// serialize to zero bytes.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, Name = @"ling_di", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<LingDi> ling_di { get; } = new global::System.Collections.Generic.List<LingDi>();

        /// <summary>
        /// Root tag 2. Each UnionWarehouse is written length-delimited together with its full
        /// nested item, member and pet lists.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, Name = @"uwh", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<UnionWarehouse> uwh { get; } = new global::System.Collections.Generic.List<UnionWarehouse>();

        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
