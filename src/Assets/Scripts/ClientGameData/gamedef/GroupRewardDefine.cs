/*
 * Defines a reward-table row and the file that holds such rows as protobuf-net contracts. Decoding
 * a GroupRewardFile fills its Property list with GroupRewardDefine entries in the order the stream
 * carries them. Every row field is a string, so reward types and counts arrive as text that
 * readers must parse themselves.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::ProtoBuf;
using gamedef;

namespace gamedef {

  #region Messages
  [global::System.Serializable, pb::ProtoContract(Name = @"GroupRewardDefine")]
  public class GroupRewardDefine : pb::IExtensible {
    /// <summary>
    /// Created by protobuf-net only when needed, to hold fields whose numbers match no member, so
    /// those fields survive a read-then-write round trip.
    /// </summary>
    private pb::IExtension extensionObject;

    private string _ID = "";
    /// <summary>
    /// Optional with a default of empty string: an empty value is not written, and a missing field
    /// reads back as empty rather than null.
    /// </summary>
    [pb::ProtoMember(1, IsRequired = false, Name=@"ID", DataFormat = pb::DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string ID {
      get { return _ID; }
      set { _ID = value; }
    }

    private string _RewardID = "";
    [pb::ProtoMember(2, IsRequired = false, Name=@"RewardID", DataFormat = pb::DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string RewardID {
      get { return _RewardID; }
      set { _RewardID = value; }
    }

    private string _RewardType = "";
    [pb::ProtoMember(3, IsRequired = false, Name=@"RewardType", DataFormat = pb::DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string RewardType {
      get { return _RewardType; }
      set { _RewardType = value; }
    }

    private string _RewardCount = "";
    /// <summary>
    /// Stored as text, so a count such as "5" must be parsed by the reader; a non-numeric value
    /// still deserializes without error.
    /// </summary>
    [pb::ProtoMember(4, IsRequired = false, Name=@"RewardCount", DataFormat = pb::DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string RewardCount {
      get { return _RewardCount; }
      set { _RewardCount = value; }
    }

    pb::IExtension pb::IExtensible.GetExtensionObject(bool createIfMissing)
      => pb::Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }

  [global::System.Serializable, pb::ProtoContract(Name = @"GroupRewardFile")]
  public class GroupRewardFile : pb::IExtensible {
    private pb::IExtension extensionObject;

    /// <summary>
    /// Readonly and never null; the deserializer appends each decoded row to this list, and callers
    /// can change its contents but not replace it.
    /// </summary>
    private readonly global::System.Collections.Generic.List<GroupRewardDefine> _Property = new global::System.Collections.Generic.List<GroupRewardDefine>();
    [pb::ProtoMember(1, Name=@"Property", DataFormat = pb::DataFormat.Default)]
    public global::System.Collections.Generic.List<GroupRewardDefine> Property {
      get { return _Property; }
    }

    pb::IExtension pb::IExtensible.GetExtensionObject(bool createIfMissing)
      => pb::Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
  }

  #endregion

}

#pragma warning restore 1591, 0612, 3021
#endregion
