/*
 * Defines item rows and the file that collects them as protobuf-net contracts: decoding an
 * ItemFile fills its Property list with ItemDefine entries, each carrying a numeric ID, display
 * text and a shop number. Field numbers, not declaration order, fix the wire layout, so _ShopID is
 * declared beside _ID while its property comes last with tag 6.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::ProtoBuf;
using gamedef;

namespace gamedef {

  #region Messages
  [global::System.Serializable, pb::ProtoContract(Name = @"ItemDefine")]
  public class ItemDefine : pb::IExtensible {
    private pb::IExtension extensionObject;

    /// <summary>
    /// Zero is the default, so an item with ID 0 writes no field 1 and reads back the same as one
    /// whose ID was never set.
    /// </summary>
    private uint _ID;
    private uint _ShopID;
    /// <summary>
    /// TwosComplement writes the uint as a plain varint; for example, 300 takes two bytes.
    /// </summary>
    [pb::ProtoMember(1, IsRequired = false, Name=@"ID", DataFormat = pb::DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(0L)]
    public uint ID {
      get { return _ID; }
      set { _ID = value; }
    }

    private string _Name = "";
    [pb::ProtoMember(2, IsRequired = false, Name=@"Name", DataFormat = pb::DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string Name {
      get { return _Name; }
      set { _Name = value; }
    }

    private string _IconName = "";
    [pb::ProtoMember(3, IsRequired = false, Name=@"IconName", DataFormat = pb::DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string IconName {
      get { return _IconName; }
      set { _IconName = value; }
    }

    private string _Desc = "";
    [pb::ProtoMember(4, IsRequired = false, Name=@"Desc", DataFormat = pb::DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string Desc {
      get { return _Desc; }
      set { _Desc = value; }
    }

    /// <summary>
    /// Tag 6 follows Desc's tag 4 with nothing on 5, so a field 5 in incoming data lands in the
    /// extension object instead of in a property.
    /// </summary>
    [pb::ProtoMember(6, IsRequired = false, Name=@"ShopID", DataFormat = pb::DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(0L)]
    public uint ShopID {
      get { return _ShopID; }
      set { _ShopID = value; }
    }

    /// <summary>
    /// Gives protobuf-net the store for unknown fields, creating it only when createIfMissing is
    /// true.
    /// </summary>
    pb::IExtension pb::IExtensible.GetExtensionObject(bool createIfMissing)
      => pb::Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }

  [global::System.Serializable, pb::ProtoContract(Name = @"ItemFile")]
  public class ItemFile : pb::IExtensible {
    private pb::IExtension extensionObject;

    /// <summary>
    /// Getter-only and readonly, so deserialization adds into this instance; merging data into an
    /// existing ItemFile appends to the rows already present.
    /// </summary>
    private readonly global::System.Collections.Generic.List<ItemDefine> _Property = new global::System.Collections.Generic.List<ItemDefine>();
    [pb::ProtoMember(1, Name=@"Property", DataFormat = pb::DataFormat.Default)]
    public global::System.Collections.Generic.List<ItemDefine> Property {
      get { return _Property; }
    }

    pb::IExtension pb::IExtensible.GetExtensionObject(bool createIfMissing)
      => pb::Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }

  #endregion

}

#pragma warning restore 1591, 0612, 3021
#endregion
