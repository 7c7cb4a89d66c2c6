/*
 * Wraps the mecha evolution table: tag 1 carries one MechaEvolveDefine sub-message per list item,
 * in order.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace gamedef
{
    [Serializable]
    [ProtoContract(Name = "MechaEvolveFile")]
    public class MechaEvolveFile : IExtensible
    {
        public MechaEvolveFile()
        {
        }

        /// <summary>
        /// This list is always present and owned by the wrapper; an empty table writes no bytes for
        /// tag 1 and reads back as an empty list.
        /// </summary>
        private readonly List<MechaEvolveDefine> _Property = new List<MechaEvolveDefine>();
        [ProtoMember(1, Name = "Property", DataFormat = DataFormat.Default)]
        public List<MechaEvolveDefine> Property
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
