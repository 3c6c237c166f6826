/*
 * Declares a protobuf-net message of one required int under tag 1 and four optional ints under
 * tags 2–5. Each value is stored as assigned, with no checks between them. Zero optional values
 * are left out on write and come back as zero, and unknown tags are kept in the extension object.
 */
using System;
using System.ComponentModel;
using ProtoBuf;

namespace dreamland
{
    [Serializable, ProtoContract(Name=@"FightAttribute")]
    public class FightAttribute : IExtensible
    {
        /// <summary>
        /// Has no initializer, so a new instance has id zero. Because the member is required, that
        /// zero is still written.
        /// </summary>
        private int _id;
        /// <summary>
        /// These initializers must keep matching the DefaultValue attributes below. Otherwise a
        /// value equal to the attribute would be skipped on write and read back as the initializer.
        /// </summary>
        private int _max_hp        = default(int);
        private int _max_atttack   = default(int);
        private int _max_defence_magic = default(int);
        private int _max_defence_phisic = default(int);
        private IExtension extensionObject;

        public FightAttribute() {}

        [ProtoMember(1, IsRequired = true, Name=@"id", DataFormat = DataFormat.TwosComplement)]
        public int id
        {
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>
        /// Signed values use TwosComplement, so a negative value is not zigzag-encoded. A max_hp of
        /// -1 is written as a ten-byte varint, while 1 takes one byte.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"max_hp", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int max_hp
        {
            get { return _max_hp; }
            set { _max_hp = value; }
        }

        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"max_atttack", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int max_atttack
        {
            get { return _max_atttack; }
            set { _max_atttack = value; }
        }

        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"max_defence_magic", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int max_defence_magic
        {
            get { return _max_defence_magic; }
            set { _max_defence_magic = value; }
        }

        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"max_defence_phisic", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int max_defence_phisic
        {
            get { return _max_defence_phisic; }
            set { _max_defence_phisic = value; }
        }

        #region IExtensible Members

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
        #endregion
    }
}
