/*
 * Holds a message with one optional unsigned 32-bit field, utc_date_time. A presence bit records
 * whether the field was set, and it drives the getter default, hashing, sizing, writing and
 * merging. Parsing reads tags until the input ends and stores field 1 through the setter. Any
 * other tag is kept as an unknown field and is emitted again after the known field on write.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Sydenor.Backend.Device.Ble.Zwift.Zp {
  [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
  public sealed class DateTimePage : pb::IMessage<DateTimePage>
      , pb::IBufferMessage
  {
    /// <summary>
    /// Stays null until an unrecognised field is parsed or merged in; hashing, sizing, writing and
    /// Equals all handle null.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;
    /// <summary>
    /// Bit 1 records whether UtcDateTime was set; no other bit is used.
    /// </summary>
    private int _hasBits0;

    /// <summary>Field number for the "utc_date_time" field.</summary>
    public const int UtcDateTimeFieldNumber = 1;
    private uint utcDateTime_;
    /// <summary>
    /// The getter returns 0 when bit 1 is clear, so an unset value and an explicit 0 read alike and
    /// only HasUtcDateTime tells them apart.
    /// </summary>
    private static readonly uint UtcDateTimeDefaultValue = 0;

    private static readonly pb::MessageParser<DateTimePage> _parser = new pb::MessageParser<DateTimePage>(() => new DateTimePage());

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public static pb::MessageParser<DateTimePage> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public static pbr::MessageDescriptor Descriptor {
      // Selects this message's descriptor by its position in the message list, so the index must
      // match that list's order.
      get { return global::Sydenor.Backend.Device.Ble.Zwift.Zp.ZpReflection.Descriptor.MessageTypes[11]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public DateTimePage() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public DateTimePage(DateTimePage other) : this() {
      // Copying the mask keeps HasUtcDateTime the same on the copy.
      _hasBits0 = other._hasBits0;
      utcDateTime_ = other.utcDateTime_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public DateTimePage Clone() {
      return new DateTimePage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public uint UtcDateTime {
      get { if ((_hasBits0 & 1) != 0) { return utcDateTime_; } else { return UtcDateTimeDefaultValue; } }
      set {
        // The bit is set even when the value is 0, so an explicit 0 is still written as a field.
        _hasBits0 |= 1;
        utcDateTime_ = value;
      }
    }
    /// <summary>Gets whether the "utc_date_time" field is set</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public bool HasUtcDateTime {
      get { return (_hasBits0 & 1) != 0; }
    }
    /// <summary>Clears the value of the "utc_date_time" field</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void ClearUtcDateTime() {
      // Only the presence bit is cleared; the stored number stays in utcDateTime_ but is hidden
      // behind the default.
      _hasBits0 &= ~1;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public override bool Equals(object other) {
      return Equals(other as DateTimePage);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public bool Equals(DateTimePage other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // The comparison goes through the getter, so an unset field equals a field explicitly set to
      // 0.
      if (UtcDateTime != other.UtcDateTime) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public override int GetHashCode() {
      int hash = 1;
      // uint hashes to its own value, so with UtcDateTime 5 the hash becomes 1 ^ 5 = 4.
      if (HasUtcDateTime) hash ^= UtcDateTime.GetHashCode();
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
      if (HasUtcDateTime) {
        // Tag 8 is field 1 with the varint wire type (1 << 3 | 0).
        output.WriteRawTag(8);
        output.WriteUInt32(UtcDateTime);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public int CalculateSize() {
      int size = 0;
      if (HasUtcDateTime) {
        // The tag takes one byte and the value is a varint: 0 takes 1 byte (total 2), 300 takes 2
        // bytes (total 3), and values of 2^28 or more take 5 bytes (total 6).
        size += 1 + pb::CodedOutputStream.ComputeUInt32Size(UtcDateTime);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void MergeFrom(DateTimePage other) {
      if (other == null) {
        return;
      }
      // A source without the field leaves this instance's value and bit unchanged.
      if (other.HasUtcDateTime) {
        UtcDateTime = other.UtcDateTime;
      }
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
      // ReadTag returns 0 at the end of input; if field 1 appears more than once, the last
      // occurrence wins.
      while ((tag = input.ReadTag()) != 0) {
      if ((tag & 7) == 4) {
        // Abort on any end group tag.
        return;
      }
      switch(tag) {
          default:
            // Tags other than 8 are preserved here, including field 1 sent with a non-varint wire
            // type.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 8: {
            // Assigning through the setter marks the field present even when the decoded value is
            // 0.
            UtcDateTime = input.ReadUInt32();
            break;
          }
        }
      }
    }

  }

}

#endregion Designer generated code
