using System;
using System.Collections.Generic;
using ProtoBuf;

namespace dreamland
{
    /// <summary>
    /// Carries a list of ClientObject as a single message, so a whole set of items can be read or
    /// written in one call.
    /// </summary>
    [Serializable, ProtoContract(Name=@"ClientObjects")]
    public class ClientObjects : IExtensible
    {
        /// <summary>
        /// Getter-only and readonly: deserialising appends to this list, so it is never null, and
        /// an empty list writes nothing.
        /// </summary>
        private readonly List<ClientObject> _objects = new List<ClientObject>();
        private IExtension extensionObject;

        public ClientObjects() {}

        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"objects", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public List<ClientObject> objects
        {
            get { return _objects; }
        }

        #region IExtensible Members
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }

        #endregion
    }
}
