/*
 * Holds one row of default game settings as a protobuf-net message with thirteen optional fields,
 * each read and written under the tag number in its ProtoMember attribute, plus a store for tags
 * it does not declare. The serializer builds the object with the parameterless constructor and
 * then calls the setter of each field it finds in the data. Fields absent from the bytes keep
 * their starting value of the empty string or zero. Nothing here checks values, so any int or
 * float the data carries is accepted as is.
 */
using System;
using System.ComponentModel;
using ProtoBuf;

namespace gamedef
{
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name="GameDataDefaultDefine")]
    public class GameDataDefaultDefine : global::ProtoBuf.IExtensible
    {
		
		/// <summary>
		/// protobuf-net builds the instance through this parameterless constructor before filling
		/// fields, so it must stay if another constructor with arguments is ever added.
		/// </summary>
		public GameDataDefaultDefine() {}
		
        /// <summary>
        /// Starts as the empty string, so a missing tag 1 reads back as empty rather than null;
        /// this matches DefaultValue(""), which lets the serializer omit an empty ID, so empty and
        /// absent look the same on the wire.
        /// </summary>
        private string _ID = string.Empty;
        /// <summary>
        /// The number 1 is this field's identity in binary data, and the Name text is not written;
        /// renaming the property keeps old data readable, but renumbering it does not.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name="ID", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        private int _Enable;
        /// <summary>
        /// TwosComplement writes the int as a plain varint: tag 2 gives the key byte 2*8+0 = 16,
        /// and a value of 1 adds one byte, but a negative value is sign-extended to ten bytes. The
        /// type is int, so nothing limits it to 0 or 1.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name="Enable", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int Enable
        {
            get { return _Enable; }
            set { _Enable = value; }
        }
        private int _EnableFinger;
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name="EnableFinger", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int EnableFinger
        {
            get { return _EnableFinger; }
            set { _EnableFinger = value; }
        }
        private int _OneStarCount;
        /// <summary>
        /// The star counts at tags 4, 5 and 6 are independent ints; nothing here orders them or
        /// ties one to another.
        /// </summary>
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name="OneStarCount", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int OneStarCount
        {
            get { return _OneStarCount; }
            set { _OneStarCount = value; }
        }
        private int _TwoStarCount;
        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name="TwoStarCount", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int TwoStarCount
        {
            get { return _TwoStarCount; }
            set { _TwoStarCount = value; }
        }
        private int _ThreeStarCount;
        [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name="ThreeStarCount", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int ThreeStarCount
        {
            get { return _ThreeStarCount; }
            set { _ThreeStarCount = value; }
        }
        private int _IsPopClearLevelBundle;
        [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name="IsPopClearLevelBundle", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int IsPopClearLevelBundle
        {
            get { return _IsPopClearLevelBundle; }
            set { _IsPopClearLevelBundle = value; }
        }
        private string _BuyBtn = string.Empty;
        [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name="BuyBtn", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string BuyBtn
        {
            get { return _BuyBtn; }
            set { _BuyBtn = value; }
        }
        private string _BuyBtnText = string.Empty;
        [global::ProtoBuf.ProtoMember(9, IsRequired = false, Name="BuyBtnText", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string BuyBtnText
        {
            get { return _BuyBtnText; }
            set { _BuyBtnText = value; }
        }
        private string _CloseBtn = string.Empty;
        [global::ProtoBuf.ProtoMember(10, IsRequired = false, Name="CloseBtn", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [DefaultValue("")]
        public string CloseBtn
        {
            get { return _CloseBtn; }
            set { _CloseBtn = value; }
        }
        private int _IndicateWaitTime;
        [global::ProtoBuf.ProtoMember(11, IsRequired = false, Name="IndicateWaitTime", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int IndicateWaitTime
        {
            get { return _IndicateWaitTime; }
            set { _IndicateWaitTime = value; }
        }
        private float _ClearLevelBundleProbability;
        /// <summary>
        /// FixedSize stores the float as four raw bytes under wire type 5, so tag 12 gives the key
        /// 12*8+5 = 101; no range is enforced, and a value outside 0 to 1 passes through unchanged.
        /// </summary>
        [global::ProtoBuf.ProtoMember(12, IsRequired = false, Name="ClearLevelBundleProbability", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
        [DefaultValue(default(float))]
        public float ClearLevelBundleProbability
        {
            get { return _ClearLevelBundleProbability; }
            set { _ClearLevelBundleProbability = value; }
        }
        private int _DailyCount;
        /// <summary>
        /// DailyCount = 3 is written as the key 13*8+0 = 104 followed by the byte 3, while a value
        /// of 0 equals the default and is not written at all.
        /// </summary>
        [global::ProtoBuf.ProtoMember(13, IsRequired = false, Name="DailyCount", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int DailyCount
        {
            get { return _DailyCount; }
            set { _DailyCount = value; }
        }
        /// <summary>
        /// Receives any fields whose tags are not declared in this class when data is read, so
        /// writing the object back emits them again; it stays null until the serializer asks with
        /// createIfMissing true.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
