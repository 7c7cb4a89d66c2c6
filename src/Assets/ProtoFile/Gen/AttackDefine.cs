/*
 * Holds one attack record as a protobuf-net message with a numeric key and four text fields, each
 * read and written through a plain property over a private field. The ProtoMember tag numbers, not
 * the property names, decide where each value goes on the wire. An extension object keeps any
 * fields this class doesn't declare, so they survive a read-then-write round trip.
 */
using System;
using System.ComponentModel;
using ProtoBuf;

namespace gamedef
{
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name="AttackDefine")]
    public class AttackDefine : global::ProtoBuf.IExtensible
    {
		
		/// <summary>
		/// The parameterless constructor lets protobuf-net create an empty instance before it fills
		/// fields from the stream; fields missing from the stream keep their initialisers.
		/// </summary>
		public AttackDefine() {}
		
        private uint _ID;
        /// <summary>
        /// Tag 1 with TwosComplement is a plain varint, so an ID of 300 is written as key byte 0x08
        /// followed by 0xAC 0x02; because DefaultValue is 0, an ID of 0 is not written at all and
        /// reads back as 0.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name="ID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(uint))]
        public uint ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        private string _AttackType = string.Empty;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name="AttackType", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string AttackType
        {
            get { return _AttackType; }
            set { _AttackType = value; }
        }
        private string _Title = string.Empty;
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name="Title", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string Title
        {
            get { return _Title; }
            set { _Title = value; }
        }
        private string _Description = string.Empty;
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name="Description", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string Description
        {
            get { return _Description; }
            set { _Description = value; }
        }
        private string _IconName = string.Empty;
        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name="IconName", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string IconName
        {
            get { return _IconName; }
            set { _IconName = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
