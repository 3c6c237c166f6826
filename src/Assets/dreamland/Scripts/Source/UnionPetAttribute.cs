/*
 * Combines a nested FightAttribute message with three required int values into one protobuf-net
 * message. The nested message is encoded as a length-prefixed field under tag 1, and unknown tags
 * are kept in the extension object.
 */
using System;
using ProtoBuf;

namespace dreamland
{
    [Serializable, ProtoContract(Name=@"UnionPetAttribute")]
    public class UnionPetAttribute : IExtensible
    {
        /// <summary>
        /// Starts null, and nothing in this class creates it, so callers assign it explicitly.
        /// Reading a stream that contains tag 1 supplies the instance.
        /// </summary>
        private FightAttribute _fight_attr;
        private int _talent_hp;
        private int _talent_attack;
        private int _talent_defence;
        private IExtension extensionObject;

        public UnionPetAttribute() {}

        [ProtoMember(1, IsRequired = true, Name=@"fight_attr", DataFormat = DataFormat.Default)]
        public FightAttribute fight_attr
        {
            get { return _fight_attr; }
            set { _fight_attr = value; }
        }

        /// <summary>
        /// The three talent values are required and have no initializers. Each is written even when
        /// zero, which costs two bytes here: the header, then 0x00.
        /// </summary>
        [ProtoMember(2, IsRequired = true, Name=@"talent_hp", DataFormat = DataFormat.TwosComplement)]
        public int talent_hp
        {
            get { return _talent_hp; }
            set { _talent_hp = value; }
        }

        [ProtoMember(3, IsRequired = true, Name=@"talent_attack", DataFormat = DataFormat.TwosComplement)]
        public int talent_attack
        {
            get { return _talent_attack; }
            set { _talent_attack = value; }
        }

        [ProtoMember(4, IsRequired = true, Name=@"talent_defence", DataFormat = DataFormat.TwosComplement)]
        public int talent_defence
        {
            get { return _talent_defence; }
            set { _talent_defence = value; }
        }

        #region IExtensible Members
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
        #endregion
    }
}
