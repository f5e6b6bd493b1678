/*
 * Holds a two-field message of unsigned 32-bit values, update_status and new_version, each
 * varint-encoded with its own presence bit. The shared mask decides whether a getter returns the
 * stored value or 0, and which fields are hashed, sized, written and copied by MergeFrom. Parsing
 * reads tags until the input ends and assigns known fields through their setters, which marks them
 * present. Unrecognised tags are kept and replayed after the known fields when writing.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Sydenor.Backend.Device.Ble.Zwift.Zp {
  [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
  public sealed class DeviceUpdatePage : pb::IMessage<DeviceUpdatePage>
      , pb::IBufferMessage
  {
    /// <summary>
    /// Stays null until an unrecognised field is parsed or merged in, and each use below checks for
    /// null first.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;
    /// <summary>
    /// Bit 1 marks UpdateStatus as present and bit 2 marks NewVersion; the fields are tracked
    /// independently.
    /// </summary>
    private int _hasBits0;

    /// <summary>Field number for the "update_status" field.</summary>
    public const int UpdateStatusFieldNumber = 1;
    private uint updateStatus_;
    /// <summary>
    /// Returned by the UpdateStatus getter while bit 1 is clear.
    /// </summary>
    private static readonly uint UpdateStatusDefaultValue = 0;

    /// <summary>Field number for the "new_version" field.</summary>
    public const int NewVersionFieldNumber = 2;
    private uint newVersion_;
    /// <summary>
    /// Returned by the NewVersion getter while bit 2 is clear.
    /// </summary>
    private static readonly uint NewVersionDefaultValue = 0;

    private static readonly pb::MessageParser<DeviceUpdatePage> _parser = new pb::MessageParser<DeviceUpdatePage>(() => new DeviceUpdatePage());

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public static pb::MessageParser<DeviceUpdatePage> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public static pbr::MessageDescriptor Descriptor {
      // Selects this message's descriptor by its position in the message list, so the index must
      // match that list's order.
      get { return global::Sydenor.Backend.Device.Ble.Zwift.Zp.ZpReflection.Descriptor.MessageTypes[10]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public DeviceUpdatePage() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public DeviceUpdatePage(DeviceUpdatePage other) : this() {
      // Copying the mask keeps both Has properties the same on the copy.
      _hasBits0 = other._hasBits0;
      updateStatus_ = other.updateStatus_;
      newVersion_ = other.newVersion_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public DeviceUpdatePage Clone() {
      return new DeviceUpdatePage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public uint UpdateStatus {
      get { if ((_hasBits0 & 1) != 0) { return updateStatus_; } else { return UpdateStatusDefaultValue; } }
      set {
        // Setting the bit before storing means an explicit 0 still counts as present and is
        // serialized.
        _hasBits0 |= 1;
        updateStatus_ = value;
      }
    }
    /// <summary>Gets whether the "update_status" field is set</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public bool HasUpdateStatus {
      get { return (_hasBits0 & 1) != 0; }
    }
    /// <summary>Clears the value of the "update_status" field</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void ClearUpdateStatus() {
      // Only bit 1 is cleared, so NewVersion keeps its presence and value.
      _hasBits0 &= ~1;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public uint NewVersion {
      get { if ((_hasBits0 & 2) != 0) { return newVersion_; } else { return NewVersionDefaultValue; } }
      set {
        // Only bit 2 is touched, so setting NewVersion never changes whether UpdateStatus is
        // present.
        _hasBits0 |= 2;
        newVersion_ = value;
      }
    }
    /// <summary>Gets whether the "new_version" field is set</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public bool HasNewVersion {
      get { return (_hasBits0 & 2) != 0; }
    }
    /// <summary>Clears the value of the "new_version" field</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void ClearNewVersion() {
      // The backing value is left as it was; the getter returns 0 until the field is set again.
      _hasBits0 &= ~2;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public override bool Equals(object other) {
      return Equals(other as DeviceUpdatePage);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public bool Equals(DeviceUpdatePage other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // Both comparisons use the getters, so an unset field equals one explicitly set to 0.
      if (UpdateStatus != other.UpdateStatus) return false;
      if (NewVersion != other.NewVersion) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public override int GetHashCode() {
      int hash = 1;
      // Only present fields are XORed in; with UpdateStatus 3 and NewVersion 6 both set, the hash
      // is 1 ^ 3 ^ 6 = 4.
      if (HasUpdateStatus) hash ^= UpdateStatus.GetHashCode();
      if (HasNewVersion) hash ^= NewVersion.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void WriteTo(pb::CodedOutputStream output) {
      output.WriteRawMessage(this);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      if (HasUpdateStatus) {
        // Tag 8 is field 1 with the varint wire type (1 << 3 | 0).
        output.WriteRawTag(8);
        output.WriteUInt32(UpdateStatus);
      }
      if (HasNewVersion) {
        // Tag 16 is field 2 with the varint wire type (2 << 3 | 0); writing it after field 1 keeps
        // field-number order.
        output.WriteRawTag(16);
        output.WriteUInt32(NewVersion);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public int CalculateSize() {
      int size = 0;
      if (HasUpdateStatus) {
        // One tag byte plus the varint length: UpdateStatus 1 adds 2 bytes and UpdateStatus 200
        // adds 3, because 200 needs two 7-bit groups.
        size += 1 + pb::CodedOutputStream.ComputeUInt32Size(UpdateStatus);
      }
      if (HasNewVersion) {
        // NewVersion is sized the same way, independently of UpdateStatus.
        size += 1 + pb::CodedOutputStream.ComputeUInt32Size(NewVersion);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void MergeFrom(DeviceUpdatePage other) {
      if (other == null) {
        return;
      }
      // Each field is copied only when present in other, so a partial source updates only the
      // fields it carries.
      if (other.HasUpdateStatus) {
        UpdateStatus = other.UpdateStatus;
      }
      if (other.HasNewVersion) {
        NewVersion = other.NewVersion;
      }
      // Unknown fields from both messages are kept together rather than replaced.
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void MergeFrom(pb::CodedInputStream input) {
      input.ReadRawMessage(this);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      // ReadTag returns 0 at the end of input, which ends the loop; a field read twice keeps the
      // later value.
      while ((tag = input.ReadTag()) != 0) {
      if ((tag & 7) == 4) {
        // Abort on any end group tag.
        return;
      }
      switch(tag) {
          default:
            // Any tag not matched below is preserved, including fields 1 or 2 arriving with an
            // unexpected wire type.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 8: {
            // Assigning through the setter marks UpdateStatus present, even for 0.
            UpdateStatus = input.ReadUInt32();
            break;
          }
          case 16: {
            // Assigning through the setter marks NewVersion present, even for 0.
            NewVersion = input.ReadUInt32();
            break;
          }
        }
      }
    }

  }

}

#endregion Designer generated code
