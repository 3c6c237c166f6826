/*
 * Declares three nested protobuf-net messages. Door holds three required ints. JingMai holds two
 * required ints, a repeated list of Door entries and three optional counters. JingMaiSave holds a
 * repeated list of JingMai entries plus two required ints. Data is nested from JingMaiSave down
 * through each JingMai to its Door entries, with every repeated entry written as a length-prefixed
 * sub-message. Nothing in these classes checks that the counters agree with the door list, and
 * each class keeps unknown tags in its own extension object.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using ProtoBuf;

namespace dreamland
{
    [Serializable, ProtoContract(Name=@"Door")]
    public class Door : IExtensible
    {
        /// <summary>
        /// All three Door fields are required and have no initializers, so a new Door writes id,
        /// type and opened as zeros. opened is an int, not a bool, and the class places no limit on
        /// its values.
        /// </summary>
        private int _id;
        private int _type;
        private int _opened;
        private IExtension extensionObject;

        public Door() {}

        [ProtoMember(1, IsRequired = true, Name=@"id", DataFormat = DataFormat.TwosComplement)]
        public int id
        {
            get { return _id; }
            set { _id = value; }
        }

        [ProtoMember(2, IsRequired = true, Name=@"type", DataFormat = DataFormat.TwosComplement)]
        public int type
        {
            get { return _type; }
            set { _type = value; }
        }

        [ProtoMember(3, IsRequired = true, Name=@"opened", DataFormat = DataFormat.TwosComplement)]
        public int opened
        {
            get { return _opened; }
            set { _opened = value; }
        }

        #region IExtensible Members
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
        #endregion
    }

    [Serializable, ProtoContract(Name=@"JingMai")]
    public class JingMai : IExtensible
    {
        /// <summary>
        /// Readonly, so deserialization adds each tag 3 Door into this list. Deserializing into an
        /// instance that already holds doors appends to them rather than replacing them.
        /// </summary>
        private readonly List<Door> _door = new List<Door>();
        private int _id;
        private int _level;
        /// <summary>
        /// These initializers equal the DefaultValue attributes, so a zero counter is not written
        /// and reads back as zero.
        /// </summary>
        private int _reinit_door_count = default(int);
        private int _open_live_door_count = default(int);
        private int _open_dead_door_count = default(int);
        private IExtension extensionObject;

        public JingMai() {}

        [ProtoMember(1, IsRequired = true, Name=@"id", DataFormat = DataFormat.TwosComplement)]
        public int id
        {
            get { return _id; }
            set { _id = value; }
        }

        [ProtoMember(2, IsRequired = true, Name=@"level", DataFormat = DataFormat.TwosComplement)]
        public int level
        {
            get { return _level; }
            set { _level = value; }
        }

        /// <summary>
        /// No IsRequired is given, which protobuf-net treats as false. For a list this only means
        /// that an empty list writes nothing.
        /// </summary>
        [ProtoMember(3, Name=@"door", DataFormat = DataFormat.Default)]
        public List<Door> door
        {
            get { return _door; }
        }

        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"reinit_door_count", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int reinit_door_count
        {
            get { return _reinit_door_count; }
            set { _reinit_door_count = value; }
        }

        /// <summary>
        /// Stored independently of the door list. The class never recomputes this count from, or
        /// checks it against, the opened values of the doors.
        /// </summary>
        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"open_live_door_count", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int open_live_door_count
        {
            get { return _open_live_door_count; }
            set { _open_live_door_count = value; }
        }

        [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"open_dead_door_count", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int open_dead_door_count
        {
            get { return _open_dead_door_count; }
            set { _open_dead_door_count = value; }
        }

        #region IExtensible Members
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
        #endregion
    }

    [Serializable, ProtoContract(Name=@"JingMaiSave")]
    public class JingMaiSave : IExtensible
    {
        /// <summary>
        /// Each JingMai is written as its own length-prefixed entry under tag 1, so its doors are
        /// nested two levels deep inside this message.
        /// </summary>
        private readonly List<JingMai> _jing_mai = new List<JingMai>();
        private int _time_last_add_open_door_times;
        private int _valid_add_open_door_times;
        private IExtension extensionObject;

        public JingMaiSave() {}

        [ProtoMember(1, Name=@"jing_mai", DataFormat = DataFormat.Default)]
        public List<JingMai> jing_mai
        {
            get { return _jing_mai; }
        }

        /// <summary>
        /// Required, so the value is always written, even when zero. The class does no conversion
        /// on it, and a negative value would cost ten varint bytes under TwosComplement.
        /// </summary>
        [ProtoMember(2, IsRequired = true, Name=@"time_last_add_open_door_times", DataFormat = DataFormat.TwosComplement)]
        public int time_last_add_open_door_times
        {
            get { return _time_last_add_open_door_times; }
            set { _time_last_add_open_door_times = value; }
        }

        [ProtoMember(3, IsRequired = true, Name=@"valid_add_open_door_times", DataFormat = DataFormat.TwosComplement)]
        public int valid_add_open_door_times
        {
            get { return _valid_add_open_door_times; }
            set { _valid_add_open_door_times = value; }
        }

        #region IExtensible Members
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
        #endregion
    }
}
