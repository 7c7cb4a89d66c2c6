/*
 * Wraps the lottery config table: tag 1 repeats one LuckDrawConfigDefine sub-message per list
 * item, each written as the key 0x0A, a length prefix and the record bytes.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace gamedef
{
    [Serializable]
    [ProtoContract(Name = "LuckDrawConfigFile")]
    public class LuckDrawConfigFile : IExtensible
    {
        public LuckDrawConfigFile()
        {
        }

        /// <summary>
        /// The list is never null; an empty list writes nothing and reads back empty.
        /// </summary>
        private readonly List<LuckDrawConfigDefine> _Property = new List<LuckDrawConfigDefine>();
        [ProtoMember(1, Name = "Property", DataFormat = DataFormat.Default)]
        public List<LuckDrawConfigDefine> Property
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
