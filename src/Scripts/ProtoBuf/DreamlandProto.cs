/*
 * Declares protobuf-net message contracts for auctions, an empty Map, the Ck room, command,
 * card-move, log and hero-list messages, and the BuildBridge positions. Messages nest by
 * containment: AuctionShopSave holds AuctionShop lists of AuctionItem, CkRoomList holds CkRoom
 * lists of CkPlayer, CkCommand holds an optional CkCountdown and CkLogMessage plus CkCardsMove
 * entries that each carry a CkCardMoveReason, CkPlayerInfo holds CkHero lists, and BuildBridge
 * holds BuildBridgePos. The classes only hold data, and protobuf-net reads and writes them by
 * their ProtoMember tags. The tag numbers, not the property names, must match the other side. Each
 * class also implements IExtensible, so fields it does not declare are kept and written back when
 * the object is serialized again.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
namespace dreamland
{
    // Messages that the client's commands carry as protobuf bodies and whose .proto is not in the tree:
    // written from their users, in the protogen style of the files beside this one.
    [global::System.Serializable]
    [global::ProtoBuf.ProtoContract(Name = @"AuctionItem")]
    public partial class AuctionItem : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Every AuctionItem field except high_price is required, so protobuf-net writes tags 1 to
        /// 7 on every serialization, zeros included. Each is a plain varint: a value like 300 takes
        /// two bytes, and any negative value takes ten, because it is sign-extended to 64 bits.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = @"id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public long id { get; set; }
        [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name = @"num", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int num { get; set; }
        [global::ProtoBuf.ProtoMember(3, IsRequired = true, Name = @"money_type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int money_type { get; set; }
        [global::ProtoBuf.ProtoMember(4, IsRequired = true, Name = @"user_money", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int user_money { get; set; }
        [global::ProtoBuf.ProtoMember(5, IsRequired = true, Name = @"user", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public long user { get; set; }
        /// <summary>
        /// week_day is a bit field read with eWeekDay: bit 128 (eWeekDay_today) flags the item as
        /// being auctioned today, and the low seven bits stand for Monday to Sunday. A value of 128
        /// plus one day bit therefore both marks today and names one weekday.
        /// </summary>
        [global::ProtoBuf.ProtoMember(6, IsRequired = true, Name = @"week_day", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int week_day { get; set; }
        [global::ProtoBuf.ProtoMember(7, IsRequired = true, Name = @"base_money", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int base_money { get; set; }
        /// <summary>
        /// high_price is optional and has no DefaultValue, so protobuf-net treats 0 as its implicit
        /// default. A 0 is not written, a body without tag 8 reads back as 0, and 0 cannot be told
        /// apart from absent.
        /// </summary>
        [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name = @"high_price", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int high_price { get; set; }
        /// <summary>
        /// Holds fields read from the wire whose tags this class does not declare. It stays null
        /// until protobuf-net asks for it with createIfMissing true, and its contents are written
        /// out again on serialization.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;
        /// <summary>
        /// This is an explicit interface implementation, so protobuf-net reaches it through
        /// IExtensible rather than as a class member; Extensible.GetExtensionObject creates the
        /// store lazily through the ref argument.
        /// </summary>
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    [global::System.Serializable]
    [global::ProtoBuf.ProtoContract(Name = @"AuctionShop")]
    public partial class AuctionShop : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Repeated fields use a readonly list created with the instance behind a getter-only
        /// property. protobuf-net appends decoded elements to this list rather than replacing it,
        /// so item is never null and is empty when tag 1 is absent. An empty list writes nothing.
        /// </summary>
        private readonly global::System.Collections.Generic.List<AuctionItem> _item = new global::System.Collections.Generic.List<AuctionItem>();
        /// <summary>
        /// Without IsPacked, each AuctionItem is written as its own length-prefixed tag-1 field in
        /// list order, and it is read back in that same order.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, Name = @"item", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<AuctionItem> item { get { return _item; } }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    [global::System.Serializable]
    [global::ProtoBuf.ProtoContract(Name = @"AuctionShopSave")]
    public partial class AuctionShopSave : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// The nesting here is one level deeper: a list of shops, each a list of items, so a whole
        /// set of shops is written and read as one message.
        /// </summary>
        private readonly global::System.Collections.Generic.List<AuctionShop> _shop = new global::System.Collections.Generic.List<AuctionShop>();
        [global::ProtoBuf.ProtoMember(1, Name = @"shop", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<AuctionShop> shop { get { return _shop; } }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    [global::System.Serializable]
    [global::ProtoBuf.ProtoContract(Name = @"Map")]
    public partial class Map : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Map declares no fields, so every field of an incoming Map body lands in this extension
        /// store rather than in properties, and writing the object back emits those fields
        /// unchanged.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    // The card game's messages (CardKillClientCmd: room list, commands, hero lists).
    [global::System.Serializable]
    [global::ProtoBuf.ProtoContract(Name = @"CkPlayer")]
    public partial class CkPlayer : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// id is required and always written. name is optional with an empty-string default, so an
        /// empty name is left off the wire, and a body without tag 2 leaves name as "".
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = @"id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int id { get; set; }
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"name", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string name { get; set; } = "";
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    [global::System.Serializable]
    [global::ProtoBuf.ProtoContract(Name = @"CkRoom")]
    public partial class CkRoom : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// All CkRoom scalars are required and always written, with the player list between them as
        /// tag 2. The reader matches fields by tag, so their order on the wire does not matter.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = @"id_master", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int id_master { get; set; }
        private readonly global::System.Collections.Generic.List<CkPlayer> _player = new global::System.Collections.Generic.List<CkPlayer>();
        [global::ProtoBuf.ProtoMember(2, Name = @"player", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<CkPlayer> player { get { return _player; } }
        [global::ProtoBuf.ProtoMember(3, IsRequired = true, Name = @"need_password", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int need_password { get; set; }
        [global::ProtoBuf.ProtoMember(4, IsRequired = true, Name = @"mode_index", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int mode_index { get; set; }
        [global::ProtoBuf.ProtoMember(5, IsRequired = true, Name = @"op_timeout", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int op_timeout { get; set; }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    [global::System.Serializable]
    [global::ProtoBuf.ProtoContract(Name = @"CkRoomList")]
    public partial class CkRoomList : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// An empty CkRoomList with no kept unknown fields serializes to zero bytes, and it reads
        /// back as an empty room list, not null.
        /// </summary>
        private readonly global::System.Collections.Generic.List<CkRoom> _room = new global::System.Collections.Generic.List<CkRoom>();
        [global::ProtoBuf.ProtoMember(1, Name = @"room", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<CkRoom> room { get { return _room; } }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    [global::System.Serializable]
    [global::ProtoBuf.ProtoContract(Name = @"CkCountdown")]
    public partial class CkCountdown : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// type, current and max are all required, so each is written even when it is 0.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = @"type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int type { get; set; }
        [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name = @"current", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int current { get; set; }
        [global::ProtoBuf.ProtoMember(3, IsRequired = true, Name = @"max", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int max { get; set; }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    [global::System.Serializable]
    [global::ProtoBuf.ProtoContract(Name = @"CkCardMoveReason")]
    public partial class CkCardMoveReason : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// m_reason is required. m_playerId is a string field, while the other ids in this file are
        /// ints, so comparing them needs a conversion.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = @"m_reason", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int m_reason { get; set; }
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"m_playerId", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string m_playerId { get; set; } = "";
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"m_skillName", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string m_skillName { get; set; } = "";
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    [global::System.Serializable]
    [global::ProtoBuf.ProtoContract(Name = @"CkCardsMove")]
    public partial class CkCardsMove : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// card_ids is an unpacked repeated int32, so each id gets its own key byte and varint.
        /// card_count is a separate required field, and nothing here ties it to card_ids.Count.
        /// </summary>
        private readonly global::System.Collections.Generic.List<int> _card_ids = new global::System.Collections.Generic.List<int>();
        [global::ProtoBuf.ProtoMember(1, Name = @"card_ids", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public global::System.Collections.Generic.List<int> card_ids { get { return _card_ids; } }
        [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name = @"card_count", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int card_count { get; set; }
        [global::ProtoBuf.ProtoMember(3, IsRequired = true, Name = @"from_place", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int from_place { get; set; }
        [global::ProtoBuf.ProtoMember(4, IsRequired = true, Name = @"to_place", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int to_place { get; set; }
        /// <summary>
        /// The four name strings default to "" and are skipped on the wire while empty.
        /// </summary>
        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name = @"from_player_name", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string from_player_name { get; set; } = "";
        [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name = @"to_player_name", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string to_player_name { get; set; } = "";
        [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name = @"from_pile_name", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string from_pile_name { get; set; } = "";
        [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name = @"to_pile_name", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string to_pile_name { get; set; } = "";
        /// <summary>
        /// reason is required and starts as a fresh CkCardMoveReason, so a new CkCardsMove can be
        /// serialized without setting it. That default writes tag 9 with a two-byte body: the key
        /// of tag 1 and the value 0, with both strings omitted.
        /// </summary>
        [global::ProtoBuf.ProtoMember(9, IsRequired = true, Name = @"reason", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public CkCardMoveReason reason { get; set; } = new CkCardMoveReason();
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    [global::System.Serializable]
    [global::ProtoBuf.ProtoContract(Name = @"CkLogMessage")]
    public partial class CkLogMessage : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// type is the only required field here and is a string. It starts at "" so a new instance
        /// has a value to write, and an empty type is still written because the field is required.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = @"type", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string type { get; set; } = "";
        /// <summary>
        /// Because of DefaultValue(0), an id of 0 is not written and reads back as 0 when absent,
        /// so 0 and "not set" look the same.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"from_player_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(0)]
        public int from_player_id { get; set; }
        /// <summary>
        /// to_player_ids may carry any number of ids, including none, each as its own tag-3 varint.
        /// </summary>
        private readonly global::System.Collections.Generic.List<int> _to_player_ids = new global::System.Collections.Generic.List<int>();
        [global::ProtoBuf.ProtoMember(3, Name = @"to_player_ids", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public global::System.Collections.Generic.List<int> to_player_ids { get { return _to_player_ids; } }
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name = @"card_str", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string card_str { get; set; } = "";
        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name = @"arg", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string arg { get; set; } = "";
        [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name = @"arg2", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string arg2 { get; set; } = "";
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    [global::System.Serializable]
    [global::ProtoBuf.ProtoContract(Name = @"CkCommand")]
    public partial class CkCommand : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// command_type and packet_description are required and always written. id_room_master
        /// below is optional and left off when 0.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = @"command_type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int command_type { get; set; }
        [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name = @"packet_description", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int packet_description { get; set; }
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"id_room_master", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(0)]
        public int id_room_master { get; set; }
        /// <summary>
        /// int0, int1, int2, str0 and str1 are five independent unpacked repeated fields (tags 4 to
        /// 8). The class gives them no meaning and does not require matching lengths.
        /// </summary>
        private readonly global::System.Collections.Generic.List<int> _int0 = new global::System.Collections.Generic.List<int>();
        [global::ProtoBuf.ProtoMember(4, Name = @"int0", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public global::System.Collections.Generic.List<int> int0 { get { return _int0; } }
        private readonly global::System.Collections.Generic.List<int> _int1 = new global::System.Collections.Generic.List<int>();
        [global::ProtoBuf.ProtoMember(5, Name = @"int1", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public global::System.Collections.Generic.List<int> int1 { get { return _int1; } }
        private readonly global::System.Collections.Generic.List<int> _int2 = new global::System.Collections.Generic.List<int>();
        [global::ProtoBuf.ProtoMember(6, Name = @"int2", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public global::System.Collections.Generic.List<int> int2 { get { return _int2; } }
        private readonly global::System.Collections.Generic.List<string> _str0 = new global::System.Collections.Generic.List<string>();
        [global::ProtoBuf.ProtoMember(7, Name = @"str0", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<string> str0 { get { return _str0; } }
        private readonly global::System.Collections.Generic.List<string> _str1 = new global::System.Collections.Generic.List<string>();
        [global::ProtoBuf.ProtoMember(8, Name = @"str1", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<string> str1 { get { return _str1; } }
        /// <summary>
        /// count_down and log_message are optional sub-messages that default to null. A null one is
        /// not written, and after reading it stays null unless the body had tag 9 or 11, so readers
        /// must check before use.
        /// </summary>
        [global::ProtoBuf.ProtoMember(9, IsRequired = false, Name = @"count_down", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public CkCountdown count_down { get; set; }
        /// <summary>
        /// card_move may hold several CkCardsMove entries, each written as its own tag-10 field and
        /// kept in order.
        /// </summary>
        private readonly global::System.Collections.Generic.List<CkCardsMove> _card_move = new global::System.Collections.Generic.List<CkCardsMove>();
        [global::ProtoBuf.ProtoMember(10, Name = @"card_move", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<CkCardsMove> card_move { get { return _card_move; } }
        [global::ProtoBuf.ProtoMember(11, IsRequired = false, Name = @"log_message", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public CkLogMessage log_message { get; set; }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    [global::System.Serializable]
    [global::ProtoBuf.ProtoContract(Name = @"CkHero")]
    public partial class CkHero : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// As an element of a CkPlayerInfo list, each hero costs 1 byte for the list tag, 1 for the
        /// length, and 2 for the id_hero key and value while the value is below 128: 4 bytes in
        /// all.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = @"id_hero", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int id_hero { get; set; }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    [global::System.Serializable]
    [global::ProtoBuf.ProtoContract(Name = @"CkPlayerInfo")]
    public partial class CkPlayerInfo : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// hero and hero_temp are separate lists of the same CkHero type under tags 1 and 2.
        /// Nothing here stops an id from appearing in both lists, or twice in one.
        /// </summary>
        private readonly global::System.Collections.Generic.List<CkHero> _hero = new global::System.Collections.Generic.List<CkHero>();
        [global::ProtoBuf.ProtoMember(1, Name = @"hero", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<CkHero> hero { get { return _hero; } }
        private readonly global::System.Collections.Generic.List<CkHero> _hero_temp = new global::System.Collections.Generic.List<CkHero>();
        [global::ProtoBuf.ProtoMember(2, Name = @"hero_temp", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<CkHero> hero_temp { get { return _hero_temp; } }
        /// <summary>
        /// This field and the two below are optional with DefaultValue(0), so zero values are
        /// omitted, and absent fields read as 0.
        /// </summary>
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"hero_temp_expiration_time", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(0)]
        public int hero_temp_expiration_time { get; set; }
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name = @"today_more_then_5_players_game_start_count", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(0)]
        public int today_more_then_5_players_game_start_count { get; set; }
        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name = @"today_more_then_5_players_game_win_count", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(0)]
        public int today_more_then_5_players_game_win_count { get; set; }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}

[global::System.Serializable]
[global::ProtoBuf.ProtoContract(Name = @"BuildBridge")]
public partial class BuildBridge : global::ProtoBuf.IExtensible
{
    /// <summary>
    /// BuildBridge and BuildBridgePos sit in the global namespace, outside dreamland. The wire
    /// carries only tags, so this changes how C# code names them, not how they are encoded.
    /// </summary>
    private readonly global::System.Collections.Generic.List<BuildBridgePos> _tong_xin_mu = new global::System.Collections.Generic.List<BuildBridgePos>();
    [global::ProtoBuf.ProtoMember(1, Name = @"tong_xin_mu", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<BuildBridgePos> tong_xin_mu { get { return _tong_xin_mu; } }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
    { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
}

[global::System.Serializable]
[global::ProtoBuf.ProtoContract(Name = @"BuildBridgePos")]
public partial class BuildBridgePos : global::ProtoBuf.IExtensible
{
    /// <summary>
    /// FixedSize writes each float as a 4-byte fixed32 after a one-byte key. Both fields are
    /// required, so a BuildBridgePos body is 10 bytes whenever no unknown fields are kept.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = @"x", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
    public float x { get; set; }
    [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name = @"y", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
    public float y { get; set; }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
    { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
}
