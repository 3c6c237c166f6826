/*
 * Defines a generic protobuf-net message: one required int type plus six repeated lists, three of
 * strings and three of ints. Callers fill the lists in whatever layout the type value calls for,
 * and nothing here ties the list lengths together. Unknown tags are kept in the extension object.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace dreamland
{
    [Serializable, ProtoContract(Name=@"stStrClientCmd")]
    public class stStrClientCmd : IExtensible
    {
        /// <summary>
        /// All six lists are readonly and start empty, so deserialization adds into them. Empty
        /// lists write nothing, and a reader sees empty lists rather than null.
        /// </summary>
        private readonly List<string> _str0 = new List<string>();
        private readonly List<string> _str1 = new List<string>();
        private readonly List<string> _str2 = new List<string>();
        private readonly List<int> _int0 = new List<int>();
        private readonly List<int> _int1 = new List<int>();
        private readonly List<int> _int2 = new List<int>();
        private int _type;
        private IExtension extensionObject;

        public stStrClientCmd() {}

        [ProtoMember(1, IsRequired = true, Name=@"type", DataFormat = DataFormat.TwosComplement)]
        public int type
        {
            get { return _type; }
            set { _type = value; }
        }

        /// <summary>
        /// Tags jump from 1 to 4. Data arriving under tags 2 or 3 lands in the extension object,
        /// and reusing either tag for a new member would change how such data is read.
        /// </summary>
        [ProtoMember(4, Name=@"str0", DataFormat = DataFormat.Default)]
        public List<string> str0
        {
            get { return _str0; }
        }

        [ProtoMember(5, Name=@"str1", DataFormat = DataFormat.Default)]
        public List<string> str1
        {
            get { return _str1; }
        }

        [ProtoMember(6, Name=@"str2", DataFormat = DataFormat.Default)]
        public List<string> str2
        {
            get { return _str2; }
        }

        /// <summary>
        /// The int lists are not packed. Each entry writes its own header (0x38 for tag 7) followed
        /// by a varint, and a negative entry takes ten bytes.
        /// </summary>
        [ProtoMember(7, Name=@"int0", DataFormat = DataFormat.TwosComplement)]
        public List<int> int0
        {
            get { return _int0; }
        }

        [ProtoMember(8, Name=@"int1", DataFormat = DataFormat.TwosComplement)]
        public List<int> int1
        {
            get { return _int1; }
        }

        [ProtoMember(9, Name=@"int2", DataFormat = DataFormat.TwosComplement)]
        public List<int> int2
        {
            get { return _int2; }
        }

        #region IExtensible Members
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
        #endregion
    }
}
