/*
 * Holds one message of six optional unsigned integers, a current, a maximum and a minimum value
 * for each of FrontGearIdx and RearGearIdx, and converts it to and from the protobuf binary
 * format. Each value has a backing field plus one bit in _hasBits0 marking it as set, and every
 * getter, Has and Clear member, equality, hashing, sizing, writing and merging step goes through
 * that mask. Output follows field number order 1 to 6: FrontGearIdx, Max, Min, then RearGearIdx,
 * Max, Min. Unrecognized input tags are kept in _unknownFields and emitted again after the known
 * fields.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Sydenor.Backend.Device.Ble.Zwift.Zp  {

  /// <summary>
  /// The debugger shows an instance as its ToString JSON text. The type is sealed, so presence can
  /// only change through the setters, Clear methods and merges shown here.
  /// </summary>
  [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
  public sealed class TrainerGearIndexConfigPage : pb::IMessage<TrainerGearIndexConfigPage>
      , pb::IBufferMessage
       {
    /// <summary>
    /// Parser creates a fresh empty instance for every parse and then merges the input bytes into
    /// it.
    /// </summary>
    private static readonly pb::MessageParser<TrainerGearIndexConfigPage> _parser = new pb::MessageParser<TrainerGearIndexConfigPage>(() => new TrainerGearIndexConfigPage());
    /// <summary>
    /// Null until unknown data is read or merged in, and null-checked wherever it is used.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;
    /// <summary>
    /// Presence bits: 1 FrontGearIdx, 2 FrontGearIdxMax, 4 FrontGearIdxMin, 8 RearGearIdx, 16
    /// RearGearIdxMax, 32 RearGearIdxMin. Six of the 32 bits are in use.
    /// </summary>
    private int _hasBits0;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public static pb::MessageParser<TrainerGearIndexConfigPage> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public static pbr::MessageDescriptor Descriptor {
      // Index 20 selects this message from the reflection descriptor's message list and must keep
      // matching that list.
      get { return global::Sydenor.Backend.Device.Ble.Zwift.Zp.ZpReflection.Descriptor.MessageTypes[20]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public TrainerGearIndexConfigPage() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public TrainerGearIndexConfigPage(TrainerGearIndexConfigPage other) : this() {
      // The mask is copied with the values so the copy reports and serializes exactly the same
      // fields as the source.
      _hasBits0 = other._hasBits0;
      frontGearIdx_ = other.frontGearIdx_;
      frontGearIdxMax_ = other.frontGearIdxMax_;
      frontGearIdxMin_ = other.frontGearIdxMin_;
      rearGearIdx_ = other.rearGearIdx_;
      rearGearIdxMax_ = other.rearGearIdxMax_;
      rearGearIdxMin_ = other.rearGearIdxMin_;
      // The unknown-field set is cloned rather than shared between source and copy.
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public TrainerGearIndexConfigPage Clone() {
      return new TrainerGearIndexConfigPage(this);
    }

    /// <summary>Field number for the "front_gear_idx" field.</summary>
    public const int FrontGearIdxFieldNumber = 1;
    private static readonly uint FrontGearIdxDefaultValue = 0;

    private uint frontGearIdx_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public uint FrontGearIdx {
      // While bit 1 is clear the getter returns 0, whatever frontGearIdx_ holds.
      get { if ((_hasBits0 & 1) != 0) { return frontGearIdx_; } else { return FrontGearIdxDefaultValue; } }
      set {
        // Setting 0 still marks the field present, so it is written as tag 8 followed by byte 0
        // instead of being left out.
        _hasBits0 |= 1;
        frontGearIdx_ = value;
      }
    }
    /// <summary>Gets whether the "front_gear_idx" field is set</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public bool HasFrontGearIdx {
      get { return (_hasBits0 & 1) != 0; }
    }
    /// <summary>Clears the value of the "front_gear_idx" field</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void ClearFrontGearIdx() {
      // Only the bit is dropped. frontGearIdx_ keeps its old value, but the getter no longer
      // returns it.
      _hasBits0 &= ~1;
    }

    /// <summary>Field number for the "front_gear_idx_max" field.</summary>
    public const int FrontGearIdxMaxFieldNumber = 2;
    private static readonly uint FrontGearIdxMaxDefaultValue = 0;

    private uint frontGearIdxMax_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public uint FrontGearIdxMax {
      get { if ((_hasBits0 & 2) != 0) { return frontGearIdxMax_; } else { return FrontGearIdxMaxDefaultValue; } }
      set {
        _hasBits0 |= 2;
        frontGearIdxMax_ = value;
      }
    }
    /// <summary>Gets whether the "front_gear_idx_max" field is set</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public bool HasFrontGearIdxMax {
      get { return (_hasBits0 & 2) != 0; }
    }
    /// <summary>Clears the value of the "front_gear_idx_max" field</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void ClearFrontGearIdxMax() {
      _hasBits0 &= ~2;
    }

    /// <summary>Field number for the "front_gear_idx_min" field.</summary>
    public const int FrontGearIdxMinFieldNumber = 3;
    private static readonly uint FrontGearIdxMinDefaultValue = 0;

    private uint frontGearIdxMin_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public uint FrontGearIdxMin {
      get { if ((_hasBits0 & 4) != 0) { return frontGearIdxMin_; } else { return FrontGearIdxMinDefaultValue; } }
      set {
        _hasBits0 |= 4;
        frontGearIdxMin_ = value;
      }
    }
    /// <summary>Gets whether the "front_gear_idx_min" field is set</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public bool HasFrontGearIdxMin {
      get { return (_hasBits0 & 4) != 0; }
    }
    /// <summary>Clears the value of the "front_gear_idx_min" field</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void ClearFrontGearIdxMin() {
      _hasBits0 &= ~4;
    }

    /// <summary>Field number for the "rear_gear_idx" field.</summary>
    public const int RearGearIdxFieldNumber = 4;
    private static readonly uint RearGearIdxDefaultValue = 0;

    private uint rearGearIdx_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public uint RearGearIdx {
      get { if ((_hasBits0 & 8) != 0) { return rearGearIdx_; } else { return RearGearIdxDefaultValue; } }
      set {
        _hasBits0 |= 8;
        rearGearIdx_ = value;
      }
    }
    /// <summary>Gets whether the "rear_gear_idx" field is set</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public bool HasRearGearIdx {
      get { return (_hasBits0 & 8) != 0; }
    }
    /// <summary>Clears the value of the "rear_gear_idx" field</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void ClearRearGearIdx() {
      _hasBits0 &= ~8;
    }

    /// <summary>Field number for the "rear_gear_idx_max" field.</summary>
    public const int RearGearIdxMaxFieldNumber = 5;
    private static readonly uint RearGearIdxMaxDefaultValue = 0;

    private uint rearGearIdxMax_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public uint RearGearIdxMax {
      // The bit is 16 for field 5, not 5: each mask bit is 1 shifted left by the field number
      // minus one.
      get { if ((_hasBits0 & 16) != 0) { return rearGearIdxMax_; } else { return RearGearIdxMaxDefaultValue; } }
      set {
        _hasBits0 |= 16;
        rearGearIdxMax_ = value;
      }
    }
    /// <summary>Gets whether the "rear_gear_idx_max" field is set</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public bool HasRearGearIdxMax {
      get { return (_hasBits0 & 16) != 0; }
    }
    /// <summary>Clears the value of the "rear_gear_idx_max" field</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void ClearRearGearIdxMax() {
      _hasBits0 &= ~16;
    }

    /// <summary>Field number for the "rear_gear_idx_min" field.</summary>
    public const int RearGearIdxMinFieldNumber = 6;
    private static readonly uint RearGearIdxMinDefaultValue = 0;

    private uint rearGearIdxMin_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public uint RearGearIdxMin {
      // Bit 32 belongs to field 6, the highest bit this message uses.
      get { if ((_hasBits0 & 32) != 0) { return rearGearIdxMin_; } else { return RearGearIdxMinDefaultValue; } }
      set {
        _hasBits0 |= 32;
        rearGearIdxMin_ = value;
      }
    }
    /// <summary>Gets whether the "rear_gear_idx_min" field is set</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public bool HasRearGearIdxMin {
      get { return (_hasBits0 & 32) != 0; }
    }
    /// <summary>Clears the value of the "rear_gear_idx_min" field</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void ClearRearGearIdxMin() {
      _hasBits0 &= ~32;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public override bool Equals(object other) {
      return Equals(other as TrainerGearIndexConfigPage);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public bool Equals(TrainerGearIndexConfigPage other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // The comparison uses the getters, so an unset field and a field set to 0 count as equal.
      // The fields are checked in order and the first mismatch returns false.
      if (FrontGearIdx != other.FrontGearIdx) return false;
      if (FrontGearIdxMax != other.FrontGearIdxMax) return false;
      if (FrontGearIdxMin != other.FrontGearIdxMin) return false;
      if (RearGearIdx != other.RearGearIdx) return false;
      if (RearGearIdxMax != other.RearGearIdxMax) return false;
      if (RearGearIdxMin != other.RearGearIdxMin) return false;
      // If both unknown-field sets are null they compare equal, and the result depends on the six
      // known fields alone.
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public override int GetHashCode() {
      int hash = 1;
      // Only present fields are mixed in. A present 0 hashes to 0 and leaves the hash unchanged,
      // which keeps the hash consistent with Equals.
      if (HasFrontGearIdx) hash ^= FrontGearIdx.GetHashCode();
      if (HasFrontGearIdxMax) hash ^= FrontGearIdxMax.GetHashCode();
      if (HasFrontGearIdxMin) hash ^= FrontGearIdxMin.GetHashCode();
      if (HasRearGearIdx) hash ^= RearGearIdx.GetHashCode();
      if (HasRearGearIdxMax) hash ^= RearGearIdxMax.GetHashCode();
      if (HasRearGearIdxMin) hash ^= RearGearIdxMin.GetHashCode();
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
      // WriteRawMessage hands control to InternalWriteTo, where the byte layout is defined.
      output.WriteRawMessage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      if (HasFrontGearIdx) {
        output.WriteRawTag(8);
        // Tag 8 is field 1 shifted left by 3 with wire type 0. WriteUInt32 writes a plain varint
        // with no ZigZag step, since the value cannot be negative.
        output.WriteUInt32(FrontGearIdx);
      }
      if (HasFrontGearIdxMax) {
        output.WriteRawTag(16);
        output.WriteUInt32(FrontGearIdxMax);
      }
      if (HasFrontGearIdxMin) {
        output.WriteRawTag(24);
        output.WriteUInt32(FrontGearIdxMin);
      }
      if (HasRearGearIdx) {
        output.WriteRawTag(32);
        output.WriteUInt32(RearGearIdx);
      }
      if (HasRearGearIdxMax) {
        // Tag 40 is field 5 shifted left by 3, with varint wire type.
        output.WriteRawTag(40);
        output.WriteUInt32(RearGearIdxMax);
      }
      if (HasRearGearIdxMin) {
        // Tag 48 is field 6 shifted left by 3, with varint wire type.
        output.WriteRawTag(48);
        output.WriteUInt32(RearGearIdxMin);
      }
      if (_unknownFields != null) {
        // Unknown fields always come after the six known fields in the output.
        _unknownFields.WriteTo(ref output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public int CalculateSize() {
      int size = 0;
      if (HasFrontGearIdx) {
        // Each present field costs a 1-byte tag plus its varint length. For example 127 takes 1
        // byte, for 2 in total, and 128 takes 2 bytes, for 3 in total. All six set to 1 gives 12
        // bytes.
        size += 1 + pb::CodedOutputStream.ComputeUInt32Size(FrontGearIdx);
      }
      if (HasFrontGearIdxMax) {
        size += 1 + pb::CodedOutputStream.ComputeUInt32Size(FrontGearIdxMax);
      }
      if (HasFrontGearIdxMin) {
        size += 1 + pb::CodedOutputStream.ComputeUInt32Size(FrontGearIdxMin);
      }
      if (HasRearGearIdx) {
        size += 1 + pb::CodedOutputStream.ComputeUInt32Size(RearGearIdx);
      }
      if (HasRearGearIdxMax) {
        size += 1 + pb::CodedOutputStream.ComputeUInt32Size(RearGearIdxMax);
      }
      if (HasRearGearIdxMin) {
        size += 1 + pb::CodedOutputStream.ComputeUInt32Size(RearGearIdxMin);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      // This must equal the bytes InternalWriteTo emits, because callers size buffers and length
      // prefixes from it.
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void MergeFrom(TrainerGearIndexConfigPage other) {
      // Merging null leaves this instance unchanged.
      if (other == null) {
        return;
      }
      // Only fields present in other are copied, and copying them sets the matching bits here.
      // Fields absent in other keep this instance's values and presence.
      if (other.HasFrontGearIdx) {
        FrontGearIdx = other.FrontGearIdx;
      }
      if (other.HasFrontGearIdxMax) {
        FrontGearIdxMax = other.FrontGearIdxMax;
      }
      if (other.HasFrontGearIdxMin) {
        FrontGearIdxMin = other.FrontGearIdxMin;
      }
      if (other.HasRearGearIdx) {
        RearGearIdx = other.RearGearIdx;
      }
      if (other.HasRearGearIdxMax) {
        RearGearIdxMax = other.RearGearIdxMax;
      }
      if (other.HasRearGearIdxMin) {
        RearGearIdxMin = other.RearGearIdxMin;
      }
      // Unknown fields from other are added to this instance's set, which is created if it was
      // null.
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void MergeFrom(pb::CodedInputStream input) {
      // ReadRawMessage hands control to InternalMergeFrom, which reads tags until the input ends.
      input.ReadRawMessage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      // ReadTag returns 0 at the end of the input or the current length limit, and that stops the
      // loop.
      while ((tag = input.ReadTag()) != 0) {
      // A tag whose low three bits are 4 is an end-group marker. Reading stops there and keeps the
      // fields already read.
      if ((tag & 7) == 4) {
        // Abort on any end group tag.
        return;
      }
      switch(tag) {
          default:
            // Tags outside 8 to 48 in steps of 8 are stored as unknown. This includes a known
            // field number sent with another wire type, for example tag 10 for field 1
            // length-delimited.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 8: {
            // ReadUInt32 decodes a plain varint. A repeated tag calls the setter again, so the
            // last occurrence wins.
            FrontGearIdx = input.ReadUInt32();
            break;
          }
          case 16: {
            FrontGearIdxMax = input.ReadUInt32();
            break;
          }
          case 24: {
            FrontGearIdxMin = input.ReadUInt32();
            break;
          }
          case 32: {
            RearGearIdx = input.ReadUInt32();
            break;
          }
          case 40: {
            // Tag 40 is field 5, RearGearIdxMax, and setting it turns on presence bit 16.
            RearGearIdxMax = input.ReadUInt32();
            break;
          }
          case 48: {
            // Tag 48 is field 6, RearGearIdxMin. Setting it turns on bit 32, so a later write
            // includes it even when its value is 0.
            RearGearIdxMin = input.ReadUInt32();
            break;
          }
        }
      }
    }
  }

}

#endregion Designer generated code
