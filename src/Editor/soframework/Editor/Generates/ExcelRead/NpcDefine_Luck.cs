/*
 * Wraps a lottery entry table as one protobuf-net message whose tag 1 repeats one LuckDrawDefine
 * per entry, in list order.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace gamedef
{
    [Serializable]
    [ProtoContract(Name = "LuckDrawFile")]
    public class LuckDrawFile : IExtensible
    {
        public LuckDrawFile()
        {
        }

        /// <summary>
        /// The property has only a getter, so deserializing appends into this existing list;
        /// reading into a reused instance adds to its entries rather than replacing them.
        /// </summary>
        private readonly List<LuckDrawDefine> _Property = new List<LuckDrawDefine>();
        [ProtoMember(1, Name = "Property", DataFormat = DataFormat.Default)]
        public List<LuckDrawDefine> Property
        {
            get { return _Property; }
        }

        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }
}
