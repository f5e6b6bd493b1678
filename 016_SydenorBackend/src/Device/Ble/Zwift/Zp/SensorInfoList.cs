/*
 * Wraps a repeated list of SensorInfo messages in a single protocol buffer message, so a set of
 * sensors travels as one payload. The list is the only field, field 1, written as one
 * length-delimited record per entry, and each record is decoded with SensorInfo.Parser; an empty
 * list serializes to zero bytes. Writing and parsing pass through the same runtime hooks as in
 * SensorInfo, and unknown tags are kept and written back after the list.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Sydenor.Backend.Device.Ble.Zwift.Zp {

  [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
  public sealed class SensorInfoList : pb::IMessage<SensorInfoList>
      , pb::IBufferMessage {
    /// <summary>
    /// One shared parser whose factory builds an empty list for InternalMergeFrom to fill.
    /// </summary>
    private static readonly pb::MessageParser<SensorInfoList> _parser = new pb::MessageParser<SensorInfoList>(() => new SensorInfoList());
    /// <summary>
    /// Holds tags other than 10 that were read while parsing, so they survive a parse and write
    /// round trip.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public static pb::MessageParser<SensorInfoList> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public static pbr::MessageDescriptor Descriptor {
      // Fetches this message's descriptor by position 9 in the file descriptor's message list.
      get { return global::Sydenor.Backend.Device.Ble.Zwift.Zp.ZpReflection.Descriptor.MessageTypes[9]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public SensorInfoList() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public SensorInfoList(SensorInfoList other) : this() {
      // RepeatedField.Clone deep-clones message entries, so the copy's SensorInfo objects are
      // separate from the source's.
      sensorInfo_ = other.sensorInfo_.Clone();
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public SensorInfoList Clone() {
      return new SensorInfoList(this);
    }

    /// <summary>Field number for the "SensorInfo" field.</summary>
    public const int SensorInfoFieldNumber = 1;
    /// <summary>
    /// Tag 10 is 1 &lt;&lt; 3 | 2, so each entry goes out as its own length-delimited record, and
    /// SensorInfo.Parser rebuilds each one from its bytes.
    /// </summary>
    private static readonly pb::FieldCodec<global::Sydenor.Backend.Device.Ble.Zwift.Zp.SensorInfo> _repeated_sensorInfo_codec
        = pb::FieldCodec.ForMessage(10, global::Sydenor.Backend.Device.Ble.Zwift.Zp.SensorInfo.Parser);
    /// <summary>
    /// Readonly and never null; there is no presence tracking, and an empty list writes nothing.
    /// </summary>
    private readonly pbc::RepeatedField<global::Sydenor.Backend.Device.Ble.Zwift.Zp.SensorInfo> sensorInfo_ = new pbc::RepeatedField<global::Sydenor.Backend.Device.Ble.Zwift.Zp.SensorInfo>();
    /// <summary>
    /// List of sensors.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public pbc::RepeatedField<global::Sydenor.Backend.Device.Ble.Zwift.Zp.SensorInfo> SensorInfo {
      // There is no setter, so callers add or remove sensors on this list directly.
      get { return sensorInfo_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public override bool Equals(object other) {
      // A null argument, or one that is not a SensorInfoList, becomes null through the cast and
      // compares unequal.
      return Equals(other as SensorInfoList);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public bool Equals(SensorInfoList other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // Compares the lists in order with SensorInfo.Equals on each pair, so the same sensors in a
      // different order compare unequal.
      if(!sensorInfo_.Equals(other.sensorInfo_)) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public override int GetHashCode() {
      int hash = 1;
      // XORs the list hash into a seed of 1, then adds the unknown fields if any.
      hash ^= sensorInfo_.GetHashCode();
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
      // Hands off to the runtime, which calls InternalWriteTo below.
      output.WriteRawMessage(this);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      // For each entry, writes tag 10, the entry's CalculateSize as a length prefix and then its
      // fields; two entries of 8 and 12 bytes take 2 + 8 + 2 + 12 = 24 bytes.
      sensorInfo_.WriteTo(ref output, _repeated_sensorInfo_codec);
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public int CalculateSize() {
      int size = 0;
      // Counts the tag and length prefix of every entry, matching InternalWriteTo, so a parent
      // message can prefix this one with the right length.
      size += sensorInfo_.CalculateSize(_repeated_sensorInfo_codec);
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void MergeFrom(SensorInfoList other) {
      if (other == null) {
        return;
      }
      // Appends other's sensors after the existing ones instead of replacing the list.
      sensorInfo_.Add(other.sensorInfo_);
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
      // Loops until ReadTag returns 0 at the end of the input or of an enclosing length limit.
      while ((tag = input.ReadTag()) != 0) {
      if ((tag & 7) == 4) {
        // Abort on any end group tag.
        return;
      }
      switch(tag) {
          default:
            // Any tag other than 10 is kept in _unknownFields.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 10: {
            // Each tag-10 record is parsed into a new SensorInfo and appended, so repeated records
            // add up rather than overwrite one another.
            sensorInfo_.AddEntriesFrom(ref input, _repeated_sensorInfo_codec);
            break;
          }
        }
      }
    }
  }

}

#endregion Designer generated code
