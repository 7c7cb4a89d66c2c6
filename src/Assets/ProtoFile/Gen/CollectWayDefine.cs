/*
 * Describes one collect-way record as a protobuf-net message with a string key, three text fields
 * and three integer fields. Each property wraps a private field, and the ProtoMember tag numbers,
 * not the property names, decide how each value is placed on the wire.
 */
using System;
using System.ComponentModel;
using ProtoBuf;

namespace gamedef
{
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name="CollectWayDefine")]
    public class CollectWayDefine : global::ProtoBuf.IExtensible
    {
		
		public CollectWayDefine() {}
		
        /// <summary>
        /// The key here is a string, unlike the numeric IDs of some other records, so lookups must
        /// compare text; starting at string.Empty means a record read without tag 1 has an empty ID
        /// rather than null.
        /// </summary>
        private string _ID = string.Empty;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name="ID", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        private string _Title = string.Empty;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name="Title", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string Title
        {
            get { return _Title; }
            set { _Title = value; }
        }
        private string _Description = string.Empty;
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name="Description", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string Description
        {
            get { return _Description; }
            set { _Description = value; }
        }
        private int _LevelChapter;
        /// <summary>
        /// Integer fields use plain varints: small positive values take one or two bytes, but a
        /// negative value such as -1 takes ten. A value of 0 matches DefaultValue, so it is skipped
        /// on write.
        /// </summary>
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name="LevelChapter", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int LevelChapter
        {
            get { return _LevelChapter; }
            set { _LevelChapter = value; }
        }
        private int _LevelID;
        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name="LevelID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int LevelID
        {
            get { return _LevelID; }
            set { _LevelID = value; }
        }
        /// <summary>
        /// PageName is an int on tag 6; turning it into a string would change its wire type, and
        /// existing data would no longer read back.
        /// </summary>
        private int _PageName;
        [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name="PageName", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int PageName
        {
            get { return _PageName; }
            set { _PageName = value; }
        }
        private string _PanelName = string.Empty;
        [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name="PanelName", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string PanelName
        {
            get { return _PanelName; }
            set { _PanelName = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
