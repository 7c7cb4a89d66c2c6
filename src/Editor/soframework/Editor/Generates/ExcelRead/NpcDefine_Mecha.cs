/*
 * Wraps the mecha table as a protobuf-net message whose tag 1 repeats one MechaDefine per item,
 * keeping list order.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace gamedef
{
    [Serializable]
    [ProtoContract(Name = "MechaFile")]
    public class MechaFile : IExtensible
    {
        public MechaFile()
        {
        }

        /// <summary>
        /// Deserializing adds into this one list, so reading into a reused instance appends to the
        /// entries it already holds.
        /// </summary>
        private readonly List<MechaDefine> _Property = new List<MechaDefine>();
        [ProtoMember(1, Name = "Property", DataFormat = DataFormat.Default)]
        public List<MechaDefine> Property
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
