/*
 * Holds three optional unsigned integers as a protobuf message and converts it to and from the
 * protobuf binary wire format. Each value has a backing field plus one bit in _hasBits0 recording
 * whether it was set. The getters, Has properties, Clear methods, equality, hashing, sizing,
 * writing and merging all read that bit rather than the stored number. Parsing enters through
 * Parser or MergeFrom(CodedInputStream), which hands control to InternalMergeFrom. Writing enters
 * through WriteTo, which reaches InternalWriteTo, and CalculateSize must predict exactly the bytes
 * InternalWriteTo emits. Tags the switch does not match are kept in _unknownFields and written
 * back out after the known fields.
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
public sealed class PhysicalParam : pb::IMessage<PhysicalParam>
    , pb::IBufferMessage
{
  /// <summary>
  /// The factory gives each parse a fresh PhysicalParam with every presence bit clear.
  /// </summary>
  private static readonly pb::MessageParser<PhysicalParam> _parser = new pb::MessageParser<PhysicalParam>(() => new PhysicalParam());
  /// <summary>
  /// Stays null until an unrecognised tag is read or another message's unknown fields are merged
  /// in.
  /// </summary>
  private pb::UnknownFieldSet _unknownFields;
  /// <summary>
  /// Bit 1 marks GearRatioX10000, bit 2 BikeWeightx100 and bit 4 RiderWeightx100; a set bit, not a
  /// non-zero value, is what makes a field present, so an explicit 0 is still serialized.
  /// </summary>
  private int _hasBits0;

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public static pb::MessageParser<PhysicalParam> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public static pbr::MessageDescriptor Descriptor {
    // Index 3 into the message list of ZwifthubReflection.Descriptor; it must match that list's
    // order or reflection and JSON formatting would describe a different message.
    get { return global::Sydenor.Backend.Device.Ble.Zwift.ProtoBuffer.ZwifthubReflection.Descriptor.MessageTypes[3]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public PhysicalParam() {
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public PhysicalParam(PhysicalParam other) : this() {
    // Copying the presence bits along with the raw backing fields gives the copy identical Has
    // answers; a cleared field's stale number is copied too but stays hidden behind its clear bit.
    _hasBits0 = other._hasBits0;
    gearRatioX10000_ = other.gearRatioX10000_;
    bikeWeightx100_ = other.bikeWeightx100_;
    riderWeightx100_ = other.riderWeightx100_;
    // Clones rather than shares the unknown fields, so later merges into the copy do not reach the
    // original's set.
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public PhysicalParam Clone() {
    return new PhysicalParam(this);
  }

  /// <summary>Field number for the "gear_ratio_x10000" field.</summary>
  public const int GearRatioX10000FieldNumber = 2;
  private readonly static uint GearRatioX10000DefaultValue = 0;

  private uint gearRatioX10000_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public uint GearRatioX10000 {
    // With the bit clear the getter returns 0 from GearRatioX10000DefaultValue, even if
    // gearRatioX10000_ still holds a number left from before ClearGearRatioX10000.
    get { if ((_hasBits0 & 1) != 0) { return gearRatioX10000_; } else { return GearRatioX10000DefaultValue; } }
    set {
      // Assigning 0 is not the same as never assigning: the bit is set, HasGearRatioX10000 turns
      // true and the tag is written.
      _hasBits0 |= 1;
      gearRatioX10000_ = value;
    }
  }
  /// <summary>Gets whether the "gear_ratio_x10000" field is set</summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public bool HasGearRatioX10000 {
    get { return (_hasBits0 & 1) != 0; }
  }
  /// <summary>Clears the value of the "gear_ratio_x10000" field</summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public void ClearGearRatioX10000() {
    // Only the bit is cleared; gearRatioX10000_ keeps its old number, which the getter now masks.
    _hasBits0 &= ~1;
  }

  /// <summary>Field number for the "bike_weightx100" field.</summary>
  public const int BikeWeightx100FieldNumber = 4;
  private readonly static uint BikeWeightx100DefaultValue = 0;

  private uint bikeWeightx100_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public uint BikeWeightx100 {
    // Same presence rule as GearRatioX10000, on bit 2.
    get { if ((_hasBits0 & 2) != 0) { return bikeWeightx100_; } else { return BikeWeightx100DefaultValue; } }
    set {
      _hasBits0 |= 2;
      bikeWeightx100_ = value;
    }
  }
  /// <summary>Gets whether the "bike_weightx100" field is set</summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public bool HasBikeWeightx100 {
    get { return (_hasBits0 & 2) != 0; }
  }
  /// <summary>Clears the value of the "bike_weightx100" field</summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public void ClearBikeWeightx100() {
    _hasBits0 &= ~2;
  }

  /// <summary>Field number for the "rider_weightx100" field.</summary>
  public const int RiderWeightx100FieldNumber = 5;
  private readonly static uint RiderWeightx100DefaultValue = 0;

  private uint riderWeightx100_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public uint RiderWeightx100 {
    // Same presence rule, on bit 4.
    get { if ((_hasBits0 & 4) != 0) { return riderWeightx100_; } else { return RiderWeightx100DefaultValue; } }
    set {
      _hasBits0 |= 4;
      riderWeightx100_ = value;
    }
  }
  /// <summary>Gets whether the "rider_weightx100" field is set</summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public bool HasRiderWeightx100 {
    get { return (_hasBits0 & 4) != 0; }
  }
  /// <summary>Clears the value of the "rider_weightx100" field</summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public void ClearRiderWeightx100() {
    _hasBits0 &= ~4;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public override bool Equals(object other) {
    // A null or non-PhysicalParam argument becomes null through the as cast, so the typed overload
    // returns false.
    return Equals(other as PhysicalParam);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public bool Equals(PhysicalParam other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    // Compares through the getters, so an unset field and one explicitly set to 0 count as equal.
    if (GearRatioX10000 != other.GearRatioX10000) return false;
    if (BikeWeightx100 != other.BikeWeightx100) return false;
    if (RiderWeightx100 != other.RiderWeightx100) return false;
    // Static object.Equals treats two null unknown-field sets as equal and otherwise defers to
    // UnknownFieldSet equality.
    return Equals(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public override int GetHashCode() {
    int hash = 1;
    // Only present fields are mixed in; since 0u.GetHashCode() is 0, an explicit 0 leaves the hash
    // as an unset field would, which keeps hashing consistent with Equals.
    if (HasGearRatioX10000) hash ^= GearRatioX10000.GetHashCode();
    if (HasBikeWeightx100) hash ^= BikeWeightx100.GetHashCode();
    if (HasRiderWeightx100) hash ^= RiderWeightx100.GetHashCode();
    if (_unknownFields != null) {
      hash ^= _unknownFields.GetHashCode();
    }
    return hash;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public override string ToString() {
    // The DebuggerDisplay attribute on the class shows this diagnostic JSON in the debugger.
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
    if (HasGearRatioX10000) {
      // Tag 16 is (field number 2 << 3) | wire type 0, the varint type; an absent field writes
      // neither tag nor value.
      output.WriteRawTag(16);
      output.WriteUInt32(GearRatioX10000);
    }
    if (HasBikeWeightx100) {
      // 32 is (4 << 3) | 0 for field 4.
      output.WriteRawTag(32);
      output.WriteUInt32(BikeWeightx100);
    }
    if (HasRiderWeightx100) {
      // 40 is (5 << 3) | 0 for field 5.
      output.WriteRawTag(40);
      output.WriteUInt32(RiderWeightx100);
    }
    if (_unknownFields != null) {
      // Unknown fields follow the known ones, which go out in field-number order.
      _unknownFields.WriteTo(ref output);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public int CalculateSize() {
    int size = 0;
    if (HasGearRatioX10000) {
      // One tag byte, since field numbers under 16 encode in one byte, plus the varint length; for
      // example 300 needs two varint bytes, so this adds 3. Every branch must mirror
      // InternalWriteTo or the reported size will disagree with the bytes written.
      size += 1 + pb::CodedOutputStream.ComputeUInt32Size(GearRatioX10000);
    }
    if (HasBikeWeightx100) {
      size += 1 + pb::CodedOutputStream.ComputeUInt32Size(BikeWeightx100);
    }
    if (HasRiderWeightx100) {
      size += 1 + pb::CodedOutputStream.ComputeUInt32Size(RiderWeightx100);
    }
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  public void MergeFrom(PhysicalParam other) {
    if (other == null) {
      return;
    }
    // Only fields present in other overwrite this one; fields other lacks keep this message's
    // values and presence, and assigning through the setter sets this message's bit.
    if (other.HasGearRatioX10000) {
      GearRatioX10000 = other.GearRatioX10000;
    }
    if (other.HasBikeWeightx100) {
      BikeWeightx100 = other.BikeWeightx100;
    }
    if (other.HasRiderWeightx100) {
      RiderWeightx100 = other.RiderWeightx100;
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
    // ReadTag returns 0 at end of input, ending the loop; a field seen twice keeps the last value
    // read.
    while ((tag = input.ReadTag()) != 0) {
    if ((tag & 7) == 4) {
      // Abort on any end group tag.
      return;
    }
    switch(tag) {
        default:
          // Any other tag lands here, including field numbers 1 and 3, or field 2 arriving with
          // another wire type such as tag 18, so it survives re-serialization.
          _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
          break;
        case 16: {
          // The setter marks presence, so a decoded 0 still reports HasGearRatioX10000 as true.
          GearRatioX10000 = input.ReadUInt32();
          break;
        }
        case 32: {
          BikeWeightx100 = input.ReadUInt32();
          break;
        }
        case 40: {
          RiderWeightx100 = input.ReadUInt32();
          break;
        }
      }
    }
  }

}

#endregion

}

#endregion Designer generated code
