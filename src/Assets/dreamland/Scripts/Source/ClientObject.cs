/*
 * Declares one protobuf-net message whose members only store values, with no logic between them:
 * four required uint fields under tags 1–4, optional uint fields under tags 5–7 and 10–48, a
 * repeated uint list under tag 8, and an optional string under tag 9. Each optional scalar starts
 * at the value its DefaultValue attribute names. Because of that, a zero or empty value is left
 * out when written and reads back unchanged. Fields read under tags this class does not declare
 * are held in the extension object instead of being dropped.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using ProtoBuf;

namespace dreamland
{
    [Serializable, ProtoContract(Name=@"ClientObject")]
    public class ClientObject : IExtensible
    {
        /// <summary>
        /// These four fields have no initializer, so they start at the uint default of zero. Their
        /// members are required, so a zero is still written: a one-byte header plus a one-byte
        /// varint 0x00.
        /// </summary>
        private uint _qwThisID;
        private uint _dwObjectID;
        private uint _dwNum;
        private uint _bind;
        /// <summary>
        /// From here on, each scalar initializer must equal the value in its member's DefaultValue
        /// attribute. A value equal to the attribute is not written, and on reading the field keeps
        /// its initializer. If the two differed, a skipped value would silently turn into the
        /// initializer.
        /// </summary>
        private uint _upgrade        = default(uint);
        private uint _dur            = default(uint);
        private uint _maxdur         = default(uint);
        /// <summary>
        /// Readonly and never null, because deserialization adds the decoded tag 8 entries into
        /// this instance rather than assigning a new list.
        /// </summary>
        private readonly List<uint> _hole = new List<uint>();
        /// <summary>
        /// Starts empty rather than null to match DefaultValue(""). An object whose maker was never
        /// set therefore serializes with no tag 9 entry and reads back as an empty string.
        /// </summary>
        private string _maker = "";
        private uint _maxhp          = default(uint);
        private uint _atk            = default(uint);
        private uint _pdef           = default(uint);
        private uint _mdef           = default(uint);
        private uint _star_maxhp     = default(uint);
        private uint _star_atk       = default(uint);
        private uint _star_pdef      = default(uint);
        private uint _star_mdef      = default(uint);
        private uint _star_qipo      = default(uint);
        private uint _mvspeed        = default(uint);
        private uint _atrating       = default(uint);
        private uint _akdodge        = default(uint);
        private uint _hpr            = default(uint);
        private uint _totalmaxhprate = default(uint);
        private uint _totalpdamrate  = default(uint);
        private uint _totalpdefrate  = default(uint);
        private uint _totalmdefrate  = default(uint);
        private uint _bang           = default(uint);
        private uint _hitRecovery    = default(uint);
        private uint _xiXue          = default(uint);
        private uint _alldef         = default(uint);
        private uint _eqadd          = default(uint);
        private uint _ignorepdef     = default(uint);
        private uint _ignoremdef     = default(uint);
        private uint _bangdef        = default(uint);
        private uint _npcdamage      = default(uint);
        private uint _npcdefence     = default(uint);
        private uint _hpaddupa       = default(uint);
        private uint _hpaddupd       = default(uint);
        private uint _incgold        = default(uint);
        private uint _dtid           = default(uint);
        private uint _mf             = default(uint);
        private uint _dpddam         = default(uint);
        private uint _dmddam         = default(uint);
        private uint _flySpeed       = default(uint);
        private uint _swimSpeed      = default(uint);
        private uint _qipo           = default(uint);
        private uint _dpdefvalue     = default(uint);
        private uint _dmdefvalue     = default(uint);
        /// <summary>
        /// Holds fields read under tags this class does not declare. It stays null until
        /// protobuf-net asks for it with createIfMissing true. Its contents are written back out on
        /// serialization, so unknown data survives a read followed by a rewrite.
        /// </summary>
        private IExtension extensionObject;

        /// <summary>
        /// protobuf-net creates the instance through this parameterless constructor before filling
        /// members from the stream. The field initializers therefore run first and supply the
        /// values of any fields the stream leaves out.
        /// </summary>
        public ClientObject() {}
        /// <summary>
        /// Fields are identified on the wire by these tag numbers; the Name values do not appear in
        /// the encoded bytes. Renumbering a member breaks reading of data written before. For a
        /// uint, TwosComplement is a plain varint: 150 is written as header 0x08 for tag 1, then
        /// 0x96 0x01.
        /// </summary>
        [ProtoMember(1, IsRequired = true, Name=@"qwThisID", DataFormat = DataFormat.TwosComplement)]
        public uint qwThisID
        {
            get { return _qwThisID; }
            set { _qwThisID = value; }
        }

        [ProtoMember(2, IsRequired = true, Name=@"dwObjectID", DataFormat = DataFormat.TwosComplement)]
        public uint dwObjectID
        {
            get { return _dwObjectID; }
            set { _dwObjectID = value; }
        }

        /// <summary>
        /// A uint cannot go negative. Subtracting 1 from a zero value in an unchecked context wraps
        /// to 4294967295, which is then written as a five-byte varint rather than being rejected.
        /// </summary>
        [ProtoMember(3, IsRequired = true, Name=@"dwNum", DataFormat = DataFormat.TwosComplement)]
        public uint dwNum
        {
            get { return _dwNum; }
            set { _dwNum = value; }
        }

        /// <summary>
        /// The tag 4 header byte is 0x20. As with the three members above, the value is written
        /// even when it is zero, because the member is required.
        /// </summary>
        [ProtoMember(4, IsRequired = true, Name=@"bind", DataFormat = DataFormat.TwosComplement)]
        public uint bind
        {
            get { return _bind; }
            set { _bind = value; }
        }

        /// <summary>
        /// The first optional member. With IsRequired false and DefaultValue zero, an upgrade of 0
        /// adds no bytes, while an upgrade of 1 costs two bytes: header 0x28, then value 0x01.
        /// </summary>
        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"upgrade", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(uint))]
        public uint upgrade
        {
            get { return _upgrade; }
            set { _upgrade = value; }
        }

        /// <summary>
        /// Nothing here ties dur to maxdur. The two are stored and encoded independently, so any
        /// ordering or bound between them must be kept by the code that sets them.
        /// </summary>
        [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"dur", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(uint))]
        public uint dur
        {
            get { return _dur; }
            set { _dur = value; }
        }

        [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name=@"maxdur", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(uint))]
        public uint maxdur
        {
            get { return _maxdur; }
            set { _maxdur = value; }
        }

        /// <summary>
        /// Not packed, so each element is written as its own tag 8 entry. The list {1, 0, 2}
        /// encodes as 0x40 0x01 0x40 0x00 0x40 0x02, six bytes. A zero element is still kept
        /// because every item gets an entry, and an empty list writes nothing.
        /// </summary>
        [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name=@"hole", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public List<uint> hole
        {
            get { return _hole; }
        }

        /// <summary>
        /// Strings are written length-prefixed in UTF-8. A maker of "ab" becomes header 0x4A (tag
        /// 9, wire type 2), length 0x02, then the two character bytes.
        /// </summary>
        [global::ProtoBuf.ProtoMember(9, IsRequired = false, Name=@"maker", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string maker
        {
            get { return _maker; }
            set { _maker = value; }
        }

        [global::ProtoBuf.ProtoMember(10, IsRequired = false, Name=@"maxhp", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(uint))]
        public uint maxhp
        {
            get { return _maxhp; }
            set { _maxhp = value; }
        }

        [global::ProtoBuf.ProtoMember(11, IsRequired = false, Name=@"atk", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(uint))]
        public uint atk
        {
            get { return _atk; }
            set { _atk = value; }
        }

        [global::ProtoBuf.ProtoMember(12, IsRequired = false, Name=@"pdef", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(uint))]
        public uint pdef
        {
            get { return _pdef; }
            set { _pdef = value; }
        }

        [global::ProtoBuf.ProtoMember(13, IsRequired = false, Name=@"mdef", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(uint))]
        public uint mdef
        {
            get { return _mdef; }
            set { _mdef = value; }
        }

        [global::ProtoBuf.ProtoMember(14, IsRequired = false, Name=@"star_maxhp", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(uint))]
        public uint star_maxhp
        {
            get { return _star_maxhp; }
            set { _star_maxhp = value; }
        }

        /// <summary>
        /// Tag 15 is the highest tag with a one-byte header, since 15 shifted left by 3 is 120
        /// (0x78). A star_atk of 5 therefore costs two bytes in total.
        /// </summary>
        [global::ProtoBuf.ProtoMember(15, IsRequired = false, Name=@"star_atk", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(uint))]
        public uint star_atk
        {
            get { return _star_atk; }
            set { _star_atk = value; }
        }

        /// <summary>
        /// From tag 16 onward the header takes two bytes, because 16 shifted left by 3 is 128,
        /// which does not fit in one varint byte. A star_pdef of 1 encodes as 0x80 0x01 0x01.
        /// </summary>
        [global::ProtoBuf.ProtoMember(16, IsRequired = false, Name=@"star_pdef", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(uint))]
        public uint star_pdef
        {
            get { return _star_pdef; }
            set { _star_pdef = value; }
        }

        [global::ProtoBuf.ProtoMember(17, IsRequired = false, Name=@"star_mdef", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(uint))]
        public uint star_mdef
        {
            get { return _star_mdef; }
            set { _star_mdef = value; }
        }

        [global::ProtoBuf.ProtoMember(18, IsRequired = false, Name=@"star_qipo", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(uint))]
        public uint star_qipo
        {
            get { return _star_qipo; }
            set { _star_qipo = value; }
        }

        /// <summary>
        /// Values of 128 or more need a second varint byte. An mvspeed of 200 is written as header
        /// 0x98 0x01 followed by 0xC8 0x01.
        /// </summary>
        [global::ProtoBuf.ProtoMember(19, IsRequired = false, Name=@"mvspeed", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(uint))]
        public uint mvspeed
        {
            get { return _mvspeed; }
            set { _mvspeed = value; }
        }

        [global::ProtoBuf.ProtoMember(20, IsRequired = false, Name=@"atrating", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(uint))]
        public uint atrating
        {
            get { return _atrating; }
            set { _atrating = value; }
        }

        [global::ProtoBuf.ProtoMember(21, IsRequired = false, Name=@"akdodge", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(uint))]
        public uint akdodge
        {
            get { return _akdodge; }
            set { _akdodge = value; }
        }

        [global::ProtoBuf.ProtoMember(22, IsRequired = false, Name=@"hpr", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(uint))]
        public uint hpr
        {
            get { return _hpr; }
            set { _hpr = value; }
        }

        /// <summary>
        /// The class applies no scaling, limits or cross-checks to any of these uint values. It
        /// keeps exactly what callers assign and what the stream supplies.
        /// </summary>
        [global::ProtoBuf.ProtoMember(23, IsRequired = false, Name=@"totalmaxhprate", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(uint))]
        public uint totalmaxhprate
        {
            get { return _totalmaxhprate; }
            set { _totalmaxhprate = value; }
        }

        [global::ProtoBuf.ProtoMember(24, IsRequired = false, Name=@"totalpdamrate", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(uint))]
        public uint totalpdamrate
        {
            get { return _totalpdamrate; }
            set { _totalpdamrate = value; }
        }

        [global::ProtoBuf.ProtoMember(25, IsRequired = false, Name=@"totalpdefrate", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(uint))]
        public uint totalpdefrate
        {
            get { return _totalpdefrate; }
            set { _totalpdefrate = value; }
        }

        [global::ProtoBuf.ProtoMember(26, IsRequired = false, Name=@"totalmdefrate", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(uint))]
        public uint totalmdefrate
        {
            get { return _totalmdefrate; }
            set { _totalmdefrate = value; }
        }

        [global::ProtoBuf.ProtoMember(27, IsRequired = false, Name=@"bang", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(uint))]
        public uint bang
        {
            get { return _bang; }
            set { _bang = value; }
        }

        [global::ProtoBuf.ProtoMember(28, IsRequired = false, Name=@"hitRecovery", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(uint))]
        public uint hitRecovery
        {
            get { return _hitRecovery; }
            set { _hitRecovery = value; }
        }

        [global::ProtoBuf.ProtoMember(29, IsRequired = false, Name=@"xiXue", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(uint))]
        public uint xiXue
        {
            get { return _xiXue; }
            set { _xiXue = value; }
        }

        [global::ProtoBuf.ProtoMember(30, IsRequired = false, Name=@"alldef", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(uint))]
        public uint alldef
        {
            get { return _alldef; }
            set { _alldef = value; }
        }

        [global::ProtoBuf.ProtoMember(31, IsRequired = false, Name=@"eqadd", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(uint))]
        public uint eqadd
        {
            get { return _eqadd; }
            set { _eqadd = value; }
        }

        [global::ProtoBuf.ProtoMember(32, IsRequired = false, Name=@"ignorepdef", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(uint))]
        public uint ignorepdef
        {
            get { return _ignorepdef; }
            set { _ignorepdef = value; }
        }

        [global::ProtoBuf.ProtoMember(33, IsRequired = false, Name=@"ignoremdef", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(uint))]
        public uint ignoremdef
        {
            get { return _ignoremdef; }
            set { _ignoremdef = value; }
        }

        [global::ProtoBuf.ProtoMember(34, IsRequired = false, Name=@"bangdef", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(uint))]
        public uint bangdef
        {
            get { return _bangdef; }
            set { _bangdef = value; }
        }

        [global::ProtoBuf.ProtoMember(35, IsRequired = false, Name=@"npcdamage", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(uint))]
        public uint npcdamage
        {
            get { return _npcdamage; }
            set { _npcdamage = value; }
        }

        [global::ProtoBuf.ProtoMember(36, IsRequired = false, Name=@"npcdefence", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(uint))]
        public uint npcdefence
        {
            get { return _npcdefence; }
            set { _npcdefence = value; }
        }

        [global::ProtoBuf.ProtoMember(37, IsRequired = false, Name=@"hpaddupa", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(uint))]
        public uint hpaddupa
        {
            get { return _hpaddupa; }
            set { _hpaddupa = value; }
        }

        [global::ProtoBuf.ProtoMember(38, IsRequired = false, Name=@"hpaddupd", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(uint))]
        public uint hpaddupd
        {
            get { return _hpaddupd; }
            set { _hpaddupd = value; }
        }

        [global::ProtoBuf.ProtoMember(39, IsRequired = false, Name=@"incgold", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(uint))]
        public uint incgold
        {
            get { return _incgold; }
            set { _incgold = value; }
        }

        [global::ProtoBuf.ProtoMember(40, IsRequired = false, Name=@"dtid", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(uint))]
        public uint dtid
        {
            get { return _dtid; }
            set { _dtid = value; }
        }

        [global::ProtoBuf.ProtoMember(41, IsRequired = false, Name=@"mf", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(uint))]
        public uint mf
        {
            get { return _mf; }
            set { _mf = value; }
        }

        [global::ProtoBuf.ProtoMember(42, IsRequired = false, Name=@"dpddam", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(uint))]
        public uint dpddam
        {
            get { return _dpddam; }
            set { _dpddam = value; }
        }

        [global::ProtoBuf.ProtoMember(43, IsRequired = false, Name=@"dmddam", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(uint))]
        public uint dmddam
        {
            get { return _dmddam; }
            set { _dmddam = value; }
        }

        /// <summary>
        /// The largest uint, 4294967295, takes five varint bytes. With the two-byte header for tag
        /// 44, this member costs at most seven bytes.
        /// </summary>
        [global::ProtoBuf.ProtoMember(44, IsRequired = false, Name=@"flySpeed", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(uint))]
        public uint flySpeed
        {
            get { return _flySpeed; }
            set { _flySpeed = value; }
        }

        [global::ProtoBuf.ProtoMember(45, IsRequired = false, Name=@"swimSpeed", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(uint))]
        public uint swimSpeed
        {
            get { return _swimSpeed; }
            set { _swimSpeed = value; }
        }

        [global::ProtoBuf.ProtoMember(46, IsRequired = false, Name=@"qipo", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(uint))]
        public uint qipo
        {
            get { return _qipo; }
            set { _qipo = value; }
        }

        [global::ProtoBuf.ProtoMember(47, IsRequired = false, Name=@"dpdefvalue", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(uint))]
        public uint dpdefvalue
        {
            get { return _dpdefvalue; }
            set { _dpdefvalue = value; }
        }

        /// <summary>
        /// The highest tag in the message; its header is 0x80 0x03 because 48 shifted left by 3 is
        /// 384. A new member needs a tag not used above. A reader built without that member keeps
        /// its value in the extension object.
        /// </summary>
        [global::ProtoBuf.ProtoMember(48, IsRequired = false, Name=@"dmdefvalue", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(uint))]
        public uint dmdefvalue
        {
            get { return _dmdefvalue; }
            set { _dmdefvalue = value; }
        }

        #region IExtensible Members

        /// <summary>
        /// Called by protobuf-net, not by game code. With createIfMissing false it can return null
        /// when nothing unknown was read. With true it creates the extension and caches it in
        /// extensionObject through the ref argument.
        /// </summary>
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
        #endregion
    }
}
