/*
 * Holds protobuf-net data contracts for several configuration tables. Each table is a pair of
 * classes: a row class (the `...Define` types) with optional scalar fields, and a container class
 * (the `...File` types) whose only wire field, tag 1, is a repeated list of those rows. A reader
 * deserializes a whole `...File` message and then walks its `Property` list. Rows have no links to
 * each other at the type level, so matching IDs across tables is left to the code that reads them.
 * Every class also implements `IExtensible`, so fields the current contract does not know are kept
 * on the instance instead of being dropped.
 */
namespace gamedef
{
    /// <summary>
    /// Row type for the KPI table, with six optional string fields on tags 1 to 6. The `Name`
    /// values are the contract names that appear in a schema built from these types; the binary
    /// format itself carries only the tag numbers, so renaming is harmless but renumbering is not.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"KPIDefine")]
    public class KPIDefine : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// protobuf-net uses this parameterless constructor by default, so the field initializers
        /// below run before any wire data is applied. A field absent from the input therefore keeps
        /// its initial value rather than being null.
        /// </summary>
        public KPIDefine() {}
        
        /// <summary>
        /// Starts as an empty string, so a row read from data that omits tag 1 still returns ""
        /// from `KPIType` instead of null.
        /// </summary>
        private string _KPIType = string.Empty;
        /// <summary>
        /// Because `IsRequired` is false and the default is "", protobuf-net does not write this
        /// field when it equals "". On read, a missing field and an explicit empty string both give
        /// "".
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"KPIType", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string KPIType
        {
            // Plain pass-through to the backing field; protobuf-net reads and writes through this
            // property.
            get { return _KPIType; }
            set { _KPIType = value; }
        }
        /// <summary>
        /// Same empty-string default as the other string fields, so consumers can call string
        /// methods on it without a null check after deserialization.
        /// </summary>
        private string _Operation = string.Empty;
        /// <summary>
        /// Tag 2. Every string field here uses length-delimited wire type 2, so the key byte is (2
        /// &lt;&lt; 3) | 2 = 18, followed by the UTF-8 byte length and the bytes.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"Operation", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string Operation
        {
            get { return _Operation; }
            set { _Operation = value; }
        }
        private string _Function = string.Empty;
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"Function", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string Function
        {
            get { return _Function; }
            set { _Function = value; }
        }
        /// <summary>
        /// Tag 4, key byte (4 &lt;&lt; 3) | 2 = 34. This byte cost holds for all tags from 1 to 15.
        /// </summary>
        private string _Category = string.Empty;
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"Category", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string Category
        {
            get { return _Category; }
            set { _Category = value; }
        }
        private string _RelatedType = string.Empty;
        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"RelatedType", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string RelatedType
        {
            get { return _RelatedType; }
            set { _RelatedType = value; }
        }
        /// <summary>
        /// Last KPI field, tag 6. A new field needs an unused tag; reusing 1 to 6 would make older
        /// data decode into the wrong property.
        /// </summary>
        private string _Description = string.Empty;
        [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"Description", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string Description
        {
            get { return _Description; }
            set { _Description = value; }
        }
        /// <summary>
        /// Storage for unknown fields met during deserialization. It stays null until the library
        /// needs it, and it is written back out on serialization, so a round trip keeps fields this
        /// contract does not declare.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;
        /// <summary>
        /// Explicit `IExtensible` implementation, called by protobuf-net. With `createIfMissing`
        /// false it may return null when nothing was stored; with true it creates the backing store
        /// through the `ref` to `extensionObject`.
        /// </summary>
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
    
    /// <summary>
    /// Container for KPI rows. The whole table is one message whose repeated tag 1 holds the
    /// `KPIDefine` entries in order.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"KPIFile")]
    public class KPIFile : global::ProtoBuf.IExtensible
    {
        public KPIFile() {}
        
        /// <summary>
        /// Read-only field with no property setter: the deserializer adds items into this existing
        /// list. Deserializing into an instance that already has rows therefore appends to them.
        /// </summary>
        private readonly global::System.Collections.Generic.List<KPIDefine> _Property = new global::System.Collections.Generic.List<KPIDefine>();
        /// <summary>
        /// Repeated message field, not packed. Each row is written as its own length-delimited
        /// entry with key byte (1 &lt;&lt; 3) | 2 = 10. An empty list writes nothing and reads back
        /// as an empty, non-null list.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, Name=@"Property", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<KPIDefine> Property
        {
            // Returns the live list itself. Callers that add or remove items change what a later
            // serialize writes.
            get { return _Property; }
        }
        
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
    
    /// <summary>
    /// Row type for level challenges: an unsigned ID on tag 1 and a signed price on tag 2.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"LevelChallengeDefine")]
    public class LevelChallengeDefine : global::ProtoBuf.IExtensible
    {
        public LevelChallengeDefine() {}
        
        /// <summary>
        /// `uint` here, while some other tables use `int` for their ID. Code comparing IDs across
        /// tables must convert between the two types.
        /// </summary>
        private uint _ID = default(uint);
        /// <summary>
        /// `TwosComplement` means plain varint encoding. For a `uint`, 1 takes one byte and 300
        /// takes two bytes (0xAC 0x02). Zero equals the default and is not written.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"ID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(uint))]
        public uint ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        /// <summary>
        /// Signed `int` with varint encoding. The format sign-extends a negative value to 64 bits,
        /// so -1 costs ten bytes on the wire, while 0 is omitted.
        /// </summary>
        private int _Price = default(int);
        /// <summary>
        /// Since the default is 0, a price of 0 and a missing price read back the same; the data
        /// cannot tell them apart.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"Price", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int Price
        {
            get { return _Price; }
            set { _Price = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        /// <summary>
        /// Same unknown-field hook as the other classes. Each instance keeps its own store, so
        /// unknown fields are kept per row.
        /// </summary>
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
    
    /// <summary>
    /// Container for challenge rows, using the same tag-1 repeated layout and append-on-read list
    /// as the other `...File` types.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"LevelChallengeFile")]
    public class LevelChallengeFile : global::ProtoBuf.IExtensible
    {
        public LevelChallengeFile() {}
        
        /// <summary>
        /// Created once per instance and never replaced, so a reference taken from `Property` stays
        /// valid for the object's life.
        /// </summary>
        private readonly global::System.Collections.Generic.List<LevelChallengeDefine> _Property = new global::System.Collections.Generic.List<LevelChallengeDefine>();
        [global::ProtoBuf.ProtoMember(1, Name=@"Property", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<LevelChallengeDefine> Property
        {
            get { return _Property; }
        }
        
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
    
    /// <summary>
    /// Row type for chapter star targets. It mixes three `int` fields on tags 1 to 3 with four
    /// string fields on tags 4 to 7.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"LevelChapterStarDefine")]
    public class LevelChapterStarDefine : global::ProtoBuf.IExtensible
    {
        public LevelChapterStarDefine() {}
        
        /// <summary>
        /// `int` ID, unlike the `uint` IDs in `LevelChallengeDefine` and `LevelTaskDefine`.
        /// </summary>
        private int _ID = default(int);
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"ID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        /// <summary>
        /// `ChapterID` is a plain `int`. Nothing in the type ties it to `LevelChaptersDefine.ID`,
        /// so any check that the chapter exists happens outside these classes.
        /// </summary>
        private int _ChapterID = default(int);
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"ChapterID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int ChapterID
        {
            get { return _ChapterID; }
            set { _ChapterID = value; }
        }
        /// <summary>
        /// Default 0, so a row with no target written reads back with `TargetStarNumber` equal to
        /// 0.
        /// </summary>
        private int _TargetStarNumber = default(int);
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"TargetStarNumber", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int TargetStarNumber
        {
            get { return _TargetStarNumber; }
            set { _TargetStarNumber = value; }
        }
        /// <summary>
        /// Declared as a string, not a number, so the wire data carries text. Any conversion to
        /// numbers happens in the code that reads it.
        /// </summary>
        private string _ClaimLevel = string.Empty;
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"ClaimLevel", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string ClaimLevel
        {
            get { return _ClaimLevel; }
            set { _ClaimLevel = value; }
        }
        /// <summary>
        /// The rewards fields are three parallel strings (ID, type, count). The contract does not
        /// keep their contents consistent with each other.
        /// </summary>
        private string _RewardsID = string.Empty;
        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"RewardsID", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string RewardsID
        {
            get { return _RewardsID; }
            set { _RewardsID = value; }
        }
        private string _RewardsType = string.Empty;
        [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"RewardsType", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string RewardsType
        {
            get { return _RewardsType; }
            set { _RewardsType = value; }
        }
        /// <summary>
        /// A count stored as a string. An empty value is omitted on write and reads back as "", so
        /// readers must handle "" as well as any text they parse.
        /// </summary>
        private string _RewardsCount = string.Empty;
        [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name=@"RewardsCount", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string RewardsCount
        {
            get { return _RewardsCount; }
            set { _RewardsCount = value; }
        }
        /// <summary>
        /// Per-instance store for unknown fields, as in every class here.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
    
    /// <summary>
    /// Container for chapter star rows; same repeated tag-1 layout.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"LevelChapterStarFile")]
    public class LevelChapterStarFile : global::ProtoBuf.IExtensible
    {
        public LevelChapterStarFile() {}
        
        /// <summary>
        /// Filled in place during deserialization, in wire order, so list order matches the order
        /// of rows in the serialized data.
        /// </summary>
        private readonly global::System.Collections.Generic.List<LevelChapterStarDefine> _Property = new global::System.Collections.Generic.List<LevelChapterStarDefine>();
        [global::ProtoBuf.ProtoMember(1, Name=@"Property", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<LevelChapterStarDefine> Property
        {
            get { return _Property; }
        }
        
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
    
    /// <summary>
    /// Row type for chapters: ID, name, a prerequisite chapter number, unlock thresholds and costs,
    /// and a string of level IDs.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"LevelChaptersDefine")]
    public class LevelChaptersDefine : global::ProtoBuf.IExtensible
    {
        public LevelChaptersDefine() {}
        
        private int _ID = default(int);
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"ID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        /// <summary>
        /// Tag 2 string. With the empty-string default, a chapter without a name reads as "", not
        /// null.
        /// </summary>
        private string _ChapterName = string.Empty;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"ChapterName", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string ChapterName
        {
            get { return _ChapterName; }
            set { _ChapterName = value; }
        }
        /// <summary>
        /// Default 0, so a row with no `ConditionChapterID` written and one written as 0 are the
        /// same after a round trip.
        /// </summary>
        private int _ConditionChapterID = default(int);
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"ConditionChapterID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int ConditionChapterID
        {
            get { return _ConditionChapterID; }
            set { _ConditionChapterID = value; }
        }
        /// <summary>
        /// Varint `int`. Values from 0 to 127 take one byte, for example 30 is the single byte
        /// 0x1E.
        /// </summary>
        private int _UnlockStarNumber = default(int);
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"UnlockStarNumber", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int UnlockStarNumber
        {
            get { return _UnlockStarNumber; }
            set { _UnlockStarNumber = value; }
        }
        /// <summary>
        /// The property name is lower-case and the contract `Name` matches it exactly. A schema
        /// built from this type shows it as written.
        /// </summary>
        private string _levelIDs = string.Empty;
        /// <summary>
        /// The IDs arrive as one string on tag 5, not a repeated field, so splitting it into
        /// individual IDs is left to the reading code.
        /// </summary>
        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"levelIDs", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string levelIDs
        {
            get { return _levelIDs; }
            set { _levelIDs = value; }
        }
        /// <summary>
        /// The name is used as it stands; the value is a varint `int` on tag 6 with default 0.
        /// </summary>
        private int _UnlockConsumy = default(int);
        [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"UnlockConsumy", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int UnlockConsumy
        {
            get { return _UnlockConsumy; }
            set { _UnlockConsumy = value; }
        }
        /// <summary>
        /// Tag 7 varint `int`. Negative values are legal on the wire and cost ten bytes each.
        /// </summary>
        private int _UnlockPrice = default(int);
        [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name=@"UnlockPrice", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int UnlockPrice
        {
            get { return _UnlockPrice; }
            set { _UnlockPrice = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
    
    /// <summary>
    /// Container for chapter rows, using the same layout as the other `...File` types.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"LevelChaptersFile")]
    public class LevelChaptersFile : global::ProtoBuf.IExtensible
    {
        public LevelChaptersFile() {}
        
        /// <summary>
        /// Read-only list, so deserializing twice into the same object would double the chapter
        /// rows.
        /// </summary>
        private readonly global::System.Collections.Generic.List<LevelChaptersDefine> _Property = new global::System.Collections.Generic.List<LevelChaptersDefine>();
        [global::ProtoBuf.ProtoMember(1, Name=@"Property", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<LevelChaptersDefine> Property
        {
            get { return _Property; }
        }
        
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
    
    /// <summary>
    /// Row type for level tasks: an unsigned ID on tag 1 and three string fields on tags 2 to 4.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"LevelTaskDefine")]
    public class LevelTaskDefine : global::ProtoBuf.IExtensible
    {
        public LevelTaskDefine() {}
        
        /// <summary>
        /// `uint`, the same type as `LevelsDataDefine.TaskLinkID`, so the two can be compared
        /// directly without a cast.
        /// </summary>
        private uint _ID = default(uint);
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"ID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(uint))]
        public uint ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        private string _TaskType = string.Empty;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"TaskType", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string TaskType
        {
            get { return _TaskType; }
            set { _TaskType = value; }
        }
        private string _TaskTypeIconName = string.Empty;
        /// <summary>
        /// Stored as plain text on tag 3. The contract places no limits on its contents.
        /// </summary>
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"TaskTypeIconName", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string TaskTypeIconName
        {
            get { return _TaskTypeIconName; }
            set { _TaskTypeIconName = value; }
        }
        private string _TaskTypeDescription = string.Empty;
        /// <summary>
        /// Tag 4, key byte (4 &lt;&lt; 3) | 2 = 34. The empty-string default means descriptions
        /// left blank are not written.
        /// </summary>
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"TaskTypeDescription", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string TaskTypeDescription
        {
            get { return _TaskTypeDescription; }
            set { _TaskTypeDescription = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
    
    /// <summary>
    /// Container for task rows; same tag-1 repeated layout.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"LevelTaskFile")]
    public class LevelTaskFile : global::ProtoBuf.IExtensible
    {
        public LevelTaskFile() {}
        
        /// <summary>
        /// Never null after construction, so loops over `Property` do not need a null check.
        /// </summary>
        private readonly global::System.Collections.Generic.List<LevelTaskDefine> _Property = new global::System.Collections.Generic.List<LevelTaskDefine>();
        [global::ProtoBuf.ProtoMember(1, Name=@"Property", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<LevelTaskDefine> Property
        {
            get { return _Property; }
        }
        
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
    
    /// <summary>
    /// Row type for level data, the largest contract here with 29 optional fields. It mixes varint
    /// `int` and `uint`, fixed-size `float` and string fields, all with zero or "" defaults that
    /// are not written.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"LevelsDataDefine")]
    public class LevelsDataDefine : global::ProtoBuf.IExtensible
    {
        public LevelsDataDefine() {}
        
        /// <summary>
        /// Signed `int` ID on tag 1, the same type as `LevelChaptersDefine.ID` and
        /// `LevelChapterStarDefine.ID`.
        /// </summary>
        private int _ID = default(int);
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"ID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        /// <summary>
        /// Plain `int` with default 0. The contract does not check that the chapter exists in
        /// `LevelChaptersFile`.
        /// </summary>
        private int _ChapterID = default(int);
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"ChapterID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int ChapterID
        {
            get { return _ChapterID; }
            set { _ChapterID = value; }
        }
        /// <summary>
        /// Text on tag 3. An empty value is omitted on write and reads back as "".
        /// </summary>
        private string _SceneName = string.Empty;
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"SceneName", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string SceneName
        {
            get { return _SceneName; }
            set { _SceneName = value; }
        }
        /// <summary>
        /// Varint `int`. Zero is omitted and reads back as 0.
        /// </summary>
        private int _HeartCount = default(int);
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"HeartCount", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int HeartCount
        {
            get { return _HeartCount; }
            set { _HeartCount = value; }
        }
        private int _ChallengeCount = default(int);
        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"ChallengeCount", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int ChallengeCount
        {
            get { return _ChallengeCount; }
            set { _ChallengeCount = value; }
        }
        /// <summary>
        /// Category is text, not an enum, so the contract accepts any value and gives no
        /// compile-time check.
        /// </summary>
        private string _LevelCategory = string.Empty;
        [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"LevelCategory", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string LevelCategory
        {
            get { return _LevelCategory; }
            set { _LevelCategory = value; }
        }
        private int _AdviceAttack = default(int);
        [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name=@"AdviceAttack", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int AdviceAttack
        {
            get { return _AdviceAttack; }
            set { _AdviceAttack = value; }
        }
        /// <summary>
        /// The `float` fields use `FixedSize`, which protobuf-net requires for floats. Each written
        /// value is exactly four bytes with wire type 5.
        /// </summary>
        private float _AttackFactor = default(float);
        /// <summary>
        /// Key for tag 8 with wire type 5 is (8 &lt;&lt; 3) | 5 = 69, then four little-endian
        /// bytes. 0.0 matches the default and is not written, so an explicit zero factor cannot be
        /// told from a missing one.
        /// </summary>
        [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name=@"AttackFactor", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
        [global::System.ComponentModel.DefaultValue(default(float))]
        public float AttackFactor
        {
            get { return _AttackFactor; }
            set { _AttackFactor = value; }
        }
        /// <summary>
        /// Four-byte IEEE float on tag 9, with the same zero-default omission as `AttackFactor`.
        /// The contract does not check its range.
        /// </summary>
        private float _DogFoodProbability = default(float);
        [global::ProtoBuf.ProtoMember(9, IsRequired = false, Name=@"DogFoodProbability", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
        [global::System.ComponentModel.DefaultValue(default(float))]
        public float DogFoodProbability
        {
            get { return _DogFoodProbability; }
            set { _DogFoodProbability = value; }
        }
        /// <summary>
        /// `DogFoodMax` is on tag 10 and `DogFoodMin` on tag 11. The contract does not enforce min
        /// &lt;= max, so a row with min 5 and max 2 deserializes unchanged.
        /// </summary>
        private int _DogFoodMax = default(int);
        [global::ProtoBuf.ProtoMember(10, IsRequired = false, Name=@"DogFoodMax", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int DogFoodMax
        {
            get { return _DogFoodMax; }
            set { _DogFoodMax = value; }
        }
        private int _DogFoodMin = default(int);
        [global::ProtoBuf.ProtoMember(11, IsRequired = false, Name=@"DogFoodMin", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int DogFoodMin
        {
            get { return _DogFoodMin; }
            set { _DogFoodMin = value; }
        }
        /// <summary>
        /// Unsigned varint. Its type matches `LevelTaskDefine.ID`, but any lookup between the two
        /// tables happens in other code.
        /// </summary>
        private uint _TaskLinkID = default(uint);
        [global::ProtoBuf.ProtoMember(12, IsRequired = false, Name=@"TaskLinkID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(uint))]
        public uint TaskLinkID
        {
            get { return _TaskLinkID; }
            set { _TaskLinkID = value; }
        }
        /// <summary>
        /// `TargetValueA` to `C` sit on tags 13 to 15, the last tags that fit a one-byte key: (15
        /// &lt;&lt; 3) | 0 = 120.
        /// </summary>
        private int _TargetValueA = default(int);
        [global::ProtoBuf.ProtoMember(13, IsRequired = false, Name=@"TargetValueA", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int TargetValueA
        {
            get { return _TargetValueA; }
            set { _TargetValueA = value; }
        }
        private int _TargetValueB = default(int);
        [global::ProtoBuf.ProtoMember(14, IsRequired = false, Name=@"TargetValueB", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int TargetValueB
        {
            get { return _TargetValueB; }
            set { _TargetValueB = value; }
        }
        private int _TargetValueC = default(int);
        [global::ProtoBuf.ProtoMember(15, IsRequired = false, Name=@"TargetValueC", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int TargetValueC
        {
            get { return _TargetValueC; }
            set { _TargetValueC = value; }
        }
        /// <summary>
        /// From tag 16 on, keys need two bytes. Here (16 &lt;&lt; 3) | 2 = 130 is above 127 and
        /// becomes the varint 0x82 0x01, so every field on tags 16 to 29 costs one byte more per
        /// entry than the earlier ones.
        /// </summary>
        private string _FirstClearRewardsID = string.Empty;
        [global::ProtoBuf.ProtoMember(16, IsRequired = false, Name=@"FirstClearRewardsID", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string FirstClearRewardsID
        {
            get { return _FirstClearRewardsID; }
            set { _FirstClearRewardsID = value; }
        }
        private string _FirstClearRewardsType = string.Empty;
        [global::ProtoBuf.ProtoMember(17, IsRequired = false, Name=@"FirstClearRewardsType", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string FirstClearRewardsType
        {
            get { return _FirstClearRewardsType; }
            set { _FirstClearRewardsType = value; }
        }
        /// <summary>
        /// Count kept as a string on tag 18, like the other reward counts in these contracts, so
        /// parsing belongs to the consumer.
        /// </summary>
        private string _FirstClearRewardsCount = string.Empty;
        [global::ProtoBuf.ProtoMember(18, IsRequired = false, Name=@"FirstClearRewardsCount", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string FirstClearRewardsCount
        {
            get { return _FirstClearRewardsCount; }
            set { _FirstClearRewardsCount = value; }
        }
        /// <summary>
        /// Tags 19 to 21 form a second ID/type/count group of strings with the same omission rules
        /// as the first-clear group on tags 16 to 18.
        /// </summary>
        private string _FixedRewardsID = string.Empty;
        [global::ProtoBuf.ProtoMember(19, IsRequired = false, Name=@"FixedRewardsID", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string FixedRewardsID
        {
            get { return _FixedRewardsID; }
            set { _FixedRewardsID = value; }
        }
        private string _FixedRewardsType = string.Empty;
        [global::ProtoBuf.ProtoMember(20, IsRequired = false, Name=@"FixedRewardsType", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string FixedRewardsType
        {
            get { return _FixedRewardsType; }
            set { _FixedRewardsType = value; }
        }
        private string _FixedRewardsCount = string.Empty;
        [global::ProtoBuf.ProtoMember(21, IsRequired = false, Name=@"FixedRewardsCount", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string FixedRewardsCount
        {
            get { return _FixedRewardsCount; }
            set { _FixedRewardsCount = value; }
        }
        /// <summary>
        /// Note the tag order: `RangeMax` is tag 22 and `RangeMin` is tag 23. Swapping their
        /// numbers would swap the values read from existing data.
        /// </summary>
        private int _RangeMax = default(int);
        [global::ProtoBuf.ProtoMember(22, IsRequired = false, Name=@"RangeMax", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int RangeMax
        {
            get { return _RangeMax; }
            set { _RangeMax = value; }
        }
        private int _RangeMin = default(int);
        [global::ProtoBuf.ProtoMember(23, IsRequired = false, Name=@"RangeMin", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int RangeMin
        {
            get { return _RangeMin; }
            set { _RangeMin = value; }
        }
        /// <summary>
        /// Tags 24 to 28 are strings, including counts and a threshold. Their format is not checked
        /// here, so an empty field reads back as "".
        /// </summary>
        private string _RangeID = string.Empty;
        [global::ProtoBuf.ProtoMember(24, IsRequired = false, Name=@"RangeID", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string RangeID
        {
            get { return _RangeID; }
            set { _RangeID = value; }
        }
        private string _RangeType = string.Empty;
        [global::ProtoBuf.ProtoMember(25, IsRequired = false, Name=@"RangeType", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string RangeType
        {
            get { return _RangeType; }
            set { _RangeType = value; }
        }
        private string _RangeMinCount = string.Empty;
        [global::ProtoBuf.ProtoMember(26, IsRequired = false, Name=@"RangeMinCount", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string RangeMinCount
        {
            get { return _RangeMinCount; }
            set { _RangeMinCount = value; }
        }
        private string _RangeMaxCount = string.Empty;
        [global::ProtoBuf.ProtoMember(27, IsRequired = false, Name=@"RangeMaxCount", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string RangeMaxCount
        {
            get { return _RangeMaxCount; }
            set { _RangeMaxCount = value; }
        }
        private string _RangeThreshold = string.Empty;
        [global::ProtoBuf.ProtoMember(28, IsRequired = false, Name=@"RangeThreshold", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string RangeThreshold
        {
            get { return _RangeThreshold; }
            set { _RangeThreshold = value; }
        }
        /// <summary>
        /// Tag 29 is the highest tag in use. The key is (29 &lt;&lt; 3) | 0 = 232, written as the
        /// two-byte varint 0xE8 0x01.
        /// </summary>
        private int _HeartCountFailedReturn = default(int);
        [global::ProtoBuf.ProtoMember(29, IsRequired = false, Name=@"HeartCountFailedReturn", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int HeartCountFailedReturn
        {
            get { return _HeartCountFailedReturn; }
            set { _HeartCountFailedReturn = value; }
        }
        /// <summary>
        /// Holds any fields beyond those declared here, so data with extra tags still round-trips
        /// through this class.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
    
    /// <summary>
    /// Container for level data rows; same repeated tag-1 layout as the others.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"LevelsDataFile")]
    public class LevelsDataFile : global::ProtoBuf.IExtensible
    {
        public LevelsDataFile() {}
        
        /// <summary>
        /// Each element is a full `LevelsDataDefine` message of up to 29 fields. A large table puts
        /// all its rows into this one list in wire order.
        /// </summary>
        private readonly global::System.Collections.Generic.List<LevelsDataDefine> _Property = new global::System.Collections.Generic.List<LevelsDataDefine>();
        [global::ProtoBuf.ProtoMember(1, Name=@"Property", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<LevelsDataDefine> Property
        {
            get { return _Property; }
        }
        
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
    
    /// <summary>
    /// Row type for loading tips: an `int` ID and two text fields.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"LoadingTipsDefine")]
    public class LoadingTipsDefine : global::ProtoBuf.IExtensible
    {
        public LoadingTipsDefine() {}
        
        private int _ID = default(int);
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"ID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        /// <summary>
        /// Text on tag 2. An empty value is omitted and reads back as "".
        /// </summary>
        private string _TipsText = string.Empty;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"TipsText", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string TipsText
        {
            get { return _TipsText; }
            set { _TipsText = value; }
        }
        /// <summary>
        /// A separate string on tag 3 with the same empty-string default as `TipsText`. The
        /// contract does not require either field to be set.
        /// </summary>
        private string _Tip = string.Empty;
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"Tip", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string Tip
        {
            get { return _Tip; }
            set { _Tip = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
    
    /// <summary>
    /// Container for loading tip rows; same repeated tag-1 layout.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"LoadingTipsFile")]
    public class LoadingTipsFile : global::ProtoBuf.IExtensible
    {
        public LoadingTipsFile() {}
        
        /// <summary>
        /// Read-only and filled in place, so deserializing into a fresh `LoadingTipsFile` is what
        /// gives a list holding only the rows read.
        /// </summary>
        private readonly global::System.Collections.Generic.List<LoadingTipsDefine> _Property = new global::System.Collections.Generic.List<LoadingTipsDefine>();
        [global::ProtoBuf.ProtoMember(1, Name=@"Property", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<LoadingTipsDefine> Property
        {
            get { return _Property; }
        }
        
        private global::ProtoBuf.IExtension extensionObject;
        /// <summary>
        /// Same unknown-field hook as in every contract here, kept separately for each container
        /// instance.
        /// </summary>
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
    
}
