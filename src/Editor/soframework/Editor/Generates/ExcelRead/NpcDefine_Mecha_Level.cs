/*
 * Wraps the mecha level table: tag 1 repeats one MechaLevelDefine per list item, each with a
 * length prefix.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace gamedef
{
    [Serializable]
    [ProtoContract(Name = "MechaLevelFile")]
    public class MechaLevelFile : IExtensible
    {
        public MechaLevelFile()
        {
        }

        /// <summary>
        /// The property has no setter, so callers fill the table by adding to this list, and
        /// deserialization appends the same way.
        /// </summary>
        private readonly List<MechaLevelDefine> _Property = new List<MechaLevelDefine>();
        [ProtoMember(1, Name = "Property", DataFormat = DataFormat.Default)]
        public List<MechaLevelDefine> Property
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
