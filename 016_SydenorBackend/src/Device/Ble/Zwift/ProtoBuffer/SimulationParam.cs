/*
 * Holds four optional integers, two signed and two unsigned, as a protobuf message and converts it
 * to and from the protobuf binary wire format. Each value pairs a backing field with one bit in
 * _hasBits0. Every getter, Has check, clear, comparison, hash, size count, write and merge goes by
 * that bit. Input enters through Parser or MergeFrom(CodedInputStream) and is decoded in
 * InternalMergeFrom. Output goes through WriteTo to InternalWriteTo, whose byte count
 * CalculateSize must match field for field. The signed fields use ZigZag encoding on both sides,
 * so writer and reader must agree on that or negative numbers decode wrongly.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Sydenor.Backend.Device.Ble.Zwift.ProtoBuffer {

#region Messages
[global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
public sealed class SimulationParam : pb::IMessage<SimulationParam>
    , pb::IBufferMessage
{
  /// <summary>
  /// Each parse starts from a fresh SimulationParam with every presence bit clear.
  /// </summary>
  private static readonly pb::MessageParser<SimulationParam> _parser = new pb::MessageParser<SimulationParam>(() => new SimulationParam());
  /// <summary>
  /// Null until an unrecognised tag is read or unknown fields are merged in from another message.
  /// </summary>
  private pb::UnknownFieldSet _unknownFields;
  /// <summary>
  /// Bit 1 marks Wind, 2 InclineX100, 4 CWa and 8 Crr; a set bit, not a non-zero value, is what
  /// gets a field written.
  /// </summary>
  private int _hasBits0;

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public static pb::MessageParser<SimulationParam> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public static pbr::MessageDescriptor Descriptor {
    // Index 2 into ZwifthubReflection.Descriptor's message list; it must match that list's order
    // or reflection and JSON output would describe another message.
    get { return global::Sydenor.Backend.Device.Ble.Zwift.ProtoBuffer.ZwifthubReflection.Descriptor.MessageTypes[2]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public SimulationParam() {
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public SimulationParam(SimulationParam other) : this() {
    // Presence bits and raw backing fields are copied together, so a cleared field's stale number
    // travels along but stays hidden behind its clear bit.
    _hasBits0 = other._hasBits0;
    wind_ = other.wind_;
    inclineX100_ = other.inclineX100_;
    cWa_ = other.cWa_;
    crr_ = other.crr_;
    // Cloned rather than shared, so merges into the copy leave the original's unknown fields
    // alone.
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public SimulationParam Clone() {
    return new SimulationParam(this);
  }

  /// <summary>Field number for the "wind" field.</summary>
  public const int WindFieldNumber = 1;
  private readonly static int WindDefaultValue = 0;

  private int wind_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public int Wind {
    // With bit 1 clear this returns 0, even if wind_ still holds a number from before ClearWind.
    get { if ((_hasBits0 & 1) != 0) { return wind_; } else { return WindDefaultValue; } }
    set {
      // Assigning 0 still sets the bit, so HasWind turns true and tag 8 is written.
      _hasBits0 |= 1;
      wind_ = value;
    }
  }
  /// <summary>Gets whether the "wind" field is set</summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public bool HasWind {
    get { return (_hasBits0 & 1) != 0; }
  }
  /// <summary>Clears the value of the "wind" field</summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public void ClearWind() {
    // Clears only the bit; wind_ keeps its old number, which the getter masks.
    _hasBits0 &= ~1;
  }

  /// <summary>Field number for the "incline_x100" field.</summary>
  public const int InclineX100FieldNumber = 2;
  private readonly static int InclineX100DefaultValue = 0;

  private int inclineX100_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public int InclineX100 {
    // Signed like Wind, so negative numbers are valid and use the ZigZag path when written.
    get { if ((_hasBits0 & 2) != 0) { return inclineX100_; } else { return InclineX100DefaultValue; } }
    set {
      _hasBits0 |= 2;
      inclineX100_ = value;
    }
  }
  /// <summary>Gets whether the "incline_x100" field is set</summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public bool HasInclineX100 {
    get { return (_hasBits0 & 2) != 0; }
  }
  /// <summary>Clears the value of the "incline_x100" field</summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public void ClearInclineX100() {
    _hasBits0 &= ~2;
  }

  /// <summary>Field number for the "c_wa" field.</summary>
  public const int CWaFieldNumber = 3;
  private readonly static uint CWaDefaultValue = 0;

  private uint cWa_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public uint CWa {
    // Unsigned; this field and Crr follow the same bit-based presence rule on bits 4 and 8.
    get { if ((_hasBits0 & 4) != 0) { return cWa_; } else { return CWaDefaultValue; } }
    set {
      _hasBits0 |= 4;
      cWa_ = value;
    }
  }
  /// <summary>Gets whether the "c_wa" field is set</summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public bool HasCWa {
    get { return (_hasBits0 & 4) != 0; }
  }
  /// <summary>Clears the value of the "c_wa" field</summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public void ClearCWa() {
    _hasBits0 &= ~4;
  }

  /// <summary>Field number for the "crr" field.</summary>
  public const int CrrFieldNumber = 4;
  private readonly static uint CrrDefaultValue = 0;

  private uint crr_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public uint Crr {
    get { if ((_hasBits0 & 8) != 0) { return crr_; } else { return CrrDefaultValue; } }
    set {
      _hasBits0 |= 8;
      crr_ = value;
    }
  }
  /// <summary>Gets whether the "crr" field is set</summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public bool HasCrr {
    get { return (_hasBits0 & 8) != 0; }
  }
  /// <summary>Clears the value of the "crr" field</summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public void ClearCrr() {
    _hasBits0 &= ~8;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public override bool Equals(object other) {
    // A null or non-SimulationParam argument becomes null through the as cast, so the typed
    // overload returns false.
    return Equals(other as SimulationParam);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public bool Equals(SimulationParam other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    // Compares through the getters, so an unset field equals one explicitly set to 0.
    if (Wind != other.Wind) return false;
    if (InclineX100 != other.InclineX100) return false;
    if (CWa != other.CWa) return false;
    if (Crr != other.Crr) return false;
    // Static object.Equals treats two null sets as equal and otherwise defers to UnknownFieldSet
    // equality.
    return Equals(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public override int GetHashCode() {
    int hash = 1;
    // Skipping absent fields stays consistent with Equals because a 0 of int or uint hashes to 0,
    // the same as leaving the field out.
    if (HasWind) hash ^= Wind.GetHashCode();
    if (HasInclineX100) hash ^= InclineX100.GetHashCode();
    if (HasCWa) hash ^= CWa.GetHashCode();
    if (HasCrr) hash ^= Crr.GetHashCode();
    if (_unknownFields != null) {
      hash ^= _unknownFields.GetHashCode();
    }
    return hash;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public override string ToString() {
    // The class's DebuggerDisplay attribute shows this diagnostic JSON in the debugger.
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
    if (HasWind) {
      // Tag 8 is (field 1 << 3) | varint wire type 0. WriteSInt32 applies ZigZag, mapping -1 to 1
      // and 1 to 2, so small negatives take one byte.
      output.WriteRawTag(8);
      output.WriteSInt32(Wind);
    }
    if (HasInclineX100) {
      // 16 is (2 << 3) | 0; InclineX100 is ZigZag-encoded like Wind.
      output.WriteRawTag(16);
      output.WriteSInt32(InclineX100);
    }
    if (HasCWa) {
      // 24 and 32 carry fields 3 and 4 as plain unsigned varints.
      output.WriteRawTag(24);
      output.WriteUInt32(CWa);
    }
    if (HasCrr) {
      output.WriteRawTag(32);
      output.WriteUInt32(Crr);
    }
    if (_unknownFields != null) {
      // Unknown fields are written after the known ones.
      _unknownFields.WriteTo(ref output);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public int CalculateSize() {
    int size = 0;
    if (HasWind) {
      // Tag byte plus ZigZag varint size; for Wind = -250, ZigZag gives 499, which needs two
      // varint bytes, so this adds 3. Each branch must match InternalWriteTo's encoder for the
      // same field.
      size += 1 + pb::CodedOutputStream.ComputeSInt32Size(Wind);
    }
    if (HasInclineX100) {
      size += 1 + pb::CodedOutputStream.ComputeSInt32Size(InclineX100);
    }
    if (HasCWa) {
      // Unsigned fields use the plain varint size; mixing in the ZigZag size here would miscount.
      size += 1 + pb::CodedOutputStream.ComputeUInt32Size(CWa);
    }
    if (HasCrr) {
      size += 1 + pb::CodedOutputStream.ComputeUInt32Size(Crr);
    }
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public void MergeFrom(SimulationParam other) {
    // A null source merges nothing.
    if (other == null) {
      return;
    }
    // Only fields present in other overwrite; others keep this message's value and presence, and
    // the setter sets this message's bit.
    if (other.HasWind) {
      Wind = other.Wind;
    }
    if (other.HasInclineX100) {
      InclineX100 = other.InclineX100;
    }
    if (other.HasCWa) {
      CWa = other.CWa;
    }
    if (other.HasCrr) {
      Crr = other.Crr;
    }
    // Adds other's unknown fields to this message's set.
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
    // A zero tag means end of input; a repeated field keeps the last value read.
    while ((tag = input.ReadTag()) != 0) {
    if ((tag & 7) == 4) {
      // Abort on any end group tag.
      return;
    }
    switch(tag) {
        default:
          // Unmatched tags, such as field 5 or field 1 arriving as length-delimited tag 10, are
          // kept for re-serialization.
          _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
          break;
        case 8: {
          // ReadSInt32 undoes ZigZag, so a raw varint 3 becomes -2; a sender that wrote field 1 as
          // plain int32 uses the same tag 8 but would be decoded this way.
          Wind = input.ReadSInt32();
          break;
        }
        case 16: {
          InclineX100 = input.ReadSInt32();
          break;
        }
        case 24: {
          // Read as a plain unsigned varint, matching WriteUInt32 on the write side.
          CWa = input.ReadUInt32();
          break;
        }
        case 32: {
          Crr = input.ReadUInt32();
          break;
        }
      }
    }
  }

}

#endregion

}

#endregion Designer generated code
