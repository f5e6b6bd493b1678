/*
 * Holds a two-field message that reports a secure-connection status and a secure-connection window
 * status, each a varint-encoded enum. Each field keeps its own presence bit in a shared mask. That
 * mask decides what getters return, what Equals sees, what is hashed, sized and written, and what
 * MergeFrom copies. Parsing walks tags until the input ends. It fills known fields through their
 * setters, so parsed fields are marked present, and it keeps unrecognised tags in an unknown-field
 * set. Writing emits present fields in field-number order and then replays those unknown fields,
 * so content this class does not model survives a round trip.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Sydenor.Backend.Device.Ble.Zwift.Zp {
  [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
  public sealed class BleSecurityPage : pb::IMessage<BleSecurityPage>
      , pb::IBufferMessage
  {
    /// <summary>
    /// Stays null until an unrecognised field is parsed or merged in, and every reader below checks
    /// for null before using it.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;
    /// <summary>
    /// Bit 1 marks secure connection status as present and bit 2 marks window status; the stored
    /// values only matter while their bit is set.
    /// </summary>
    private int _hasBits0;

    /// <summary>Field number for the "secure_connection_status" field.</summary>
    public const int SecureConnectionStatusFieldNumber = 1;
    private global::Sydenor.Backend.Device.Ble.Zwift.Zp.BleSecureConnectionStatus secureConnectionStatus_;
    /// <summary>
    /// The getter returns this whenever bit 1 is clear, whether the field was never set or was
    /// cleared.
    /// </summary>
    private static readonly global::Sydenor.Backend.Device.Ble.Zwift.Zp.BleSecureConnectionStatus SecureConnectionStatusDefaultValue = global::Sydenor.Backend.Device.Ble.Zwift.Zp.BleSecureConnectionStatus.BleConnectionSecurityStatusNone;

    /// <summary>Field number for the "secure_connection_window_status" field.</summary>
    public const int SecureConnectionWindowStatusFieldNumber = 2;
    private global::Sydenor.Backend.Device.Ble.Zwift.Zp.BleSecureConnectionWindowStatus secureConnectionWindowStatus_;
    /// <summary>
    /// The getter returns this whenever bit 2 is clear.
    /// </summary>
    private static readonly global::Sydenor.Backend.Device.Ble.Zwift.Zp.BleSecureConnectionWindowStatus SecureConnectionWindowStatusDefaultValue = global::Sydenor.Backend.Device.Ble.Zwift.Zp.BleSecureConnectionWindowStatus.Closed;

    private static readonly pb::MessageParser<BleSecurityPage> _parser = new pb::MessageParser<BleSecurityPage>(() => new BleSecurityPage());

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public static pb::MessageParser<BleSecurityPage> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public static pbr::MessageDescriptor Descriptor {
      // Selects this message's descriptor by its position in the message list, so the index must
      // match that list's order.
      get { return global::Sydenor.Backend.Device.Ble.Zwift.Zp.ZpReflection.Descriptor.MessageTypes[12]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public BleSecurityPage() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public BleSecurityPage(BleSecurityPage other) : this() {
      // Copying the mask along with the values keeps HasSecureConnectionStatus and
      // HasSecureConnectionWindowStatus the same on the copy.
      _hasBits0 = other._hasBits0;
      secureConnectionStatus_ = other.secureConnectionStatus_;
      secureConnectionWindowStatus_ = other.secureConnectionWindowStatus_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public BleSecurityPage Clone() {
      return new BleSecurityPage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public global::Sydenor.Backend.Device.Ble.Zwift.Zp.BleSecureConnectionStatus SecureConnectionStatus {
      get { if ((_hasBits0 & 1) != 0) { return secureConnectionStatus_; } else { return SecureConnectionStatusDefaultValue; } }
      set {
        // The bit is set before the value is stored, so even assigning the default value counts as
        // present and is written out.
        _hasBits0 |= 1;
        secureConnectionStatus_ = value;
      }
    }
    /// <summary>Gets whether the "secure_connection_status" field is set</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public bool HasSecureConnectionStatus {
      get { return (_hasBits0 & 1) != 0; }
    }
    /// <summary>Clears the value of the "secure_connection_status" field</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void ClearSecureConnectionStatus() {
      // Only the bit is cleared; the old value stays in the backing field but is hidden behind
      // SecureConnectionStatusDefaultValue until the next set.
      _hasBits0 &= ~1;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public global::Sydenor.Backend.Device.Ble.Zwift.Zp.BleSecureConnectionWindowStatus SecureConnectionWindowStatus {
      get { if ((_hasBits0 & 2) != 0) { return secureConnectionWindowStatus_; } else { return SecureConnectionWindowStatusDefaultValue; } }
      set {
        _hasBits0 |= 2;
        secureConnectionWindowStatus_ = value;
      }
    }
    /// <summary>Gets whether the "secure_connection_window_status" field is set</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public bool HasSecureConnectionWindowStatus {
      get { return (_hasBits0 & 2) != 0; }
    }
    /// <summary>Clears the value of the "secure_connection_window_status" field</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void ClearSecureConnectionWindowStatus() {
      _hasBits0 &= ~2;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public override bool Equals(object other) {
      return Equals(other as BleSecurityPage);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public bool Equals(BleSecurityPage other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // The comparison goes through the getters, so an unset field compares as its default value,
      // and presence itself is not compared.
      if (SecureConnectionStatus != other.SecureConnectionStatus) return false;
      if (SecureConnectionWindowStatus != other.SecureConnectionWindowStatus) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public override int GetHashCode() {
      int hash = 1;
      // Only present fields feed the hash, which starts at 1 and is combined by XOR, so the order
      // of these steps does not affect the result.
      if (HasSecureConnectionStatus) hash ^= SecureConnectionStatus.GetHashCode();
      if (HasSecureConnectionWindowStatus) hash ^= SecureConnectionWindowStatus.GetHashCode();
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
      if (HasSecureConnectionStatus) {
        // Tag 8 is field 1 with the varint wire type (1 << 3 | 0); the enum is written as its
        // integer value.
        output.WriteRawTag(8);
        output.WriteEnum((int) SecureConnectionStatus);
      }
      if (HasSecureConnectionWindowStatus) {
        // Tag 16 is field 2 with the varint wire type (2 << 3 | 0).
        output.WriteRawTag(16);
        output.WriteEnum((int) SecureConnectionWindowStatus);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public int CalculateSize() {
      int size = 0;
      if (HasSecureConnectionStatus) {
        // One byte covers the tag because both field numbers are below 16; an enum value of 1
        // takes one varint byte, so this adds 2.
        size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) SecureConnectionStatus);
      }
      if (HasSecureConnectionWindowStatus) {
        size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) SecureConnectionWindowStatus);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void MergeFrom(BleSecurityPage other) {
      if (other == null) {
        return;
      }
      // Only fields present in other overwrite this one; absent fields leave the current values
      // and bits untouched.
      if (other.HasSecureConnectionStatus) {
        SecureConnectionStatus = other.SecureConnectionStatus;
      }
      if (other.HasSecureConnectionWindowStatus) {
        SecureConnectionWindowStatus = other.SecureConnectionWindowStatus;
      }
      // Unknown fields from both messages are combined rather than replaced.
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
      // ReadTag returns 0 at the end of input, which ends the loop; a field that appears twice
      // keeps the later value.
      while ((tag = input.ReadTag()) != 0) {
      // The low three bits of a tag hold the wire type, and 4 marks the end of a group.
      if ((tag & 7) == 4) {
        // Abort on any end group tag.
        return;
      }
      switch(tag) {
          default:
            // Unrecognised tags land here, including field 1 or 2 sent with a different wire type,
            // because the cases below match whole tags.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 8: {
            // The integer is cast without a range check, so a number with no named enum member is
            // kept as-is and written back unchanged.
            SecureConnectionStatus = (global::Sydenor.Backend.Device.Ble.Zwift.Zp.BleSecureConnectionStatus) input.ReadEnum();
            break;
          }
          case 16: {
            SecureConnectionWindowStatus = (global::Sydenor.Backend.Device.Ble.Zwift.Zp.BleSecureConnectionWindowStatus) input.ReadEnum();
            break;
          }
        }
      }
    }

  }

}

#endregion Designer generated code
