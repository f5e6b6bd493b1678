/*
 * Holds one message of four optional values, TiltEnabled plus three signed integers
 * (TiltGradientMin, TiltGradientMax, TiltGradient), and converts it to and from the protobuf
 * binary format. Each value has a private backing field and one bit in _hasBits0 that records
 * whether it was set. The getters, the Has and Clear members, equality, hashing, sizing, writing
 * and merging all read that same bit mask. Writing goes through WriteTo to InternalWriteTo, and
 * reading goes through Parser or MergeFrom(CodedInputStream) to InternalMergeFrom. Tags this type
 * does not know are kept in _unknownFields and written out again after the known fields.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Sydenor.Backend.Device.Ble.Zwift.Zp  {

  /// <summary>
  /// The debugger shows an instance as the JSON text that ToString returns. The type is sealed, so
  /// all presence logic stays inside the bit mask kept here.
  /// </summary>
  [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
  public sealed class DeviceTiltConfigPage : pb::IMessage<DeviceTiltConfigPage>
      , pb::IBufferMessage
       {
    /// <summary>
    /// The parser builds each result from a new empty instance, with all presence bits clear, and
    /// then merges the input into it.
    /// </summary>
    private static readonly pb::MessageParser<DeviceTiltConfigPage> _parser = new pb::MessageParser<DeviceTiltConfigPage>(() => new DeviceTiltConfigPage());
    /// <summary>
    /// Stays null until an unrecognized tag is read or merged in. Equals, GetHashCode,
    /// CalculateSize and InternalWriteTo all check for null before using it.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;
    /// <summary>
    /// Presence bits: 1 is TiltEnabled, 2 is TiltGradientMin, 4 is TiltGradientMax and 8 is
    /// TiltGradient. Each bit is 1 shifted left by the field number minus one.
    /// </summary>
    private int _hasBits0;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public static pb::MessageParser<DeviceTiltConfigPage> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public static pbr::MessageDescriptor Descriptor {
      // Index 21 picks this message's entry from the reflection descriptor's message list, so it
      // must keep matching that list's order.
      get { return global::Sydenor.Backend.Device.Ble.Zwift.Zp.ZpReflection.Descriptor.MessageTypes[21]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public DeviceTiltConfigPage() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public DeviceTiltConfigPage(DeviceTiltConfigPage other) : this() {
      // Copying the mask along with the values keeps presence. Without it, the copy would report
      // every field as unset and would write nothing.
      _hasBits0 = other._hasBits0;
      tiltEnabled_ = other.tiltEnabled_;
      tiltGradientMin_ = other.tiltGradientMin_;
      tiltGradientMax_ = other.tiltGradientMax_;
      tiltGradient_ = other.tiltGradient_;
      // The unknown-field set is cloned rather than shared, so a later merge into the copy leaves
      // the source's set unchanged.
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public DeviceTiltConfigPage Clone() {
      return new DeviceTiltConfigPage(this);
    }

    /// <summary>Field number for the "tilt_enabled" field.</summary>
    public const int TiltEnabledFieldNumber = 1;
    private static readonly bool TiltEnabledDefaultValue = false;

    private bool tiltEnabled_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public bool TiltEnabled {
      // When bit 1 is clear the getter returns false no matter what tiltEnabled_ holds. This is
      // what lets Clear work by dropping only the bit.
      get { if ((_hasBits0 & 1) != 0) { return tiltEnabled_; } else { return TiltEnabledDefaultValue; } }
      set {
        // The setter marks the field present even when the value is false. An explicit false is
        // then still serialized as tag 8 followed by byte 0.
        _hasBits0 |= 1;
        tiltEnabled_ = value;
      }
    }
    /// <summary>Gets whether the "tilt_enabled" field is set</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public bool HasTiltEnabled {
      get { return (_hasBits0 & 1) != 0; }
    }
    /// <summary>Clears the value of the "tilt_enabled" field</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void ClearTiltEnabled() {
      // Only the bit is cleared and tiltEnabled_ keeps its old value. The getter hides that value
      // until the setter is used again.
      _hasBits0 &= ~1;
    }

    /// <summary>Field number for the "tilt_gradient_min" field.</summary>
    public const int TiltGradientMinFieldNumber = 2;
    private static readonly int TiltGradientMinDefaultValue = 0;

    private int tiltGradientMin_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public int TiltGradientMin {
      // Same pattern as TiltEnabled, using bit 2: while it is unset the getter returns 0.
      get { if ((_hasBits0 & 2) != 0) { return tiltGradientMin_; } else { return TiltGradientMinDefaultValue; } }
      set {
        _hasBits0 |= 2;
        tiltGradientMin_ = value;
      }
    }
    /// <summary>Gets whether the "tilt_gradient_min" field is set</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public bool HasTiltGradientMin {
      get { return (_hasBits0 & 2) != 0; }
    }
    /// <summary>Clears the value of the "tilt_gradient_min" field</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void ClearTiltGradientMin() {
      _hasBits0 &= ~2;
    }

    /// <summary>Field number for the "tilt_gradient_max" field.</summary>
    public const int TiltGradientMaxFieldNumber = 3;
    private static readonly int TiltGradientMaxDefaultValue = 0;

    private int tiltGradientMax_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public int TiltGradientMax {
      get { if ((_hasBits0 & 4) != 0) { return tiltGradientMax_; } else { return TiltGradientMaxDefaultValue; } }
      set {
        _hasBits0 |= 4;
        tiltGradientMax_ = value;
      }
    }
    /// <summary>Gets whether the "tilt_gradient_max" field is set</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public bool HasTiltGradientMax {
      get { return (_hasBits0 & 4) != 0; }
    }
    /// <summary>Clears the value of the "tilt_gradient_max" field</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void ClearTiltGradientMax() {
      _hasBits0 &= ~4;
    }

    /// <summary>Field number for the "tilt_gradient" field.</summary>
    public const int TiltGradientFieldNumber = 4;
    private static readonly int TiltGradientDefaultValue = 0;

    private int tiltGradient_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public int TiltGradient {
      get { if ((_hasBits0 & 8) != 0) { return tiltGradient_; } else { return TiltGradientDefaultValue; } }
      set {
        _hasBits0 |= 8;
        tiltGradient_ = value;
      }
    }
    /// <summary>Gets whether the "tilt_gradient" field is set</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public bool HasTiltGradient {
      get { return (_hasBits0 & 8) != 0; }
    }
    /// <summary>Clears the value of the "tilt_gradient" field</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void ClearTiltGradient() {
      _hasBits0 &= ~8;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public override bool Equals(object other) {
      return Equals(other as DeviceTiltConfigPage);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public bool Equals(DeviceTiltConfigPage other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // The comparison goes through the getters, so a field left unset and one explicitly set to
      // its default count as equal here, even though only the second is serialized.
      if (TiltEnabled != other.TiltEnabled) return false;
      if (TiltGradientMin != other.TiltGradientMin) return false;
      if (TiltGradientMax != other.TiltGradientMax) return false;
      if (TiltGradient != other.TiltGradient) return false;
      // Two null unknown-field sets compare equal, so messages that both lack unknown data fall
      // through to true.
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public override int GetHashCode() {
      int hash = 1;
      // Only present fields are mixed in. A present default value (false or 0) hashes to 0 and
      // leaves the hash unchanged, which agrees with how Equals treats defaults.
      if (HasTiltEnabled) hash ^= TiltEnabled.GetHashCode();
      if (HasTiltGradientMin) hash ^= TiltGradientMin.GetHashCode();
      if (HasTiltGradientMax) hash ^= TiltGradientMax.GetHashCode();
      if (HasTiltGradient) hash ^= TiltGradient.GetHashCode();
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
      // WriteRawMessage hands control to InternalWriteTo below, so the field layout is defined in
      // one place.
      output.WriteRawMessage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      if (HasTiltEnabled) {
        // Tag 8 is field 1 shifted left by 3, with wire type 0 (varint).
        output.WriteRawTag(8);
        output.WriteBool(TiltEnabled);
      }
      if (HasTiltGradientMin) {
        output.WriteRawTag(16);
        // Tag 16 is field 2 as a varint. WriteSInt32 applies ZigZag coding, which maps -1 to 1, 1
        // to 2 and -2 to 3, so a small negative gradient still fits in one byte.
        output.WriteSInt32(TiltGradientMin);
      }
      if (HasTiltGradientMax) {
        output.WriteRawTag(24);
        output.WriteSInt32(TiltGradientMax);
      }
      if (HasTiltGradient) {
        output.WriteRawTag(32);
        output.WriteSInt32(TiltGradient);
      }
      if (_unknownFields != null) {
        // Unknown fields are written after all known fields. They therefore follow field 4 in the
        // output, whatever their own numbers are.
        _unknownFields.WriteTo(ref output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public int CalculateSize() {
      int size = 0;
      if (HasTiltEnabled) {
        // One byte for tag 8 and one byte for the bool, since a bool always encodes as 0 or 1.
        size += 1 + 1;
      }
      if (HasTiltGradientMin) {
        // Example: -64 ZigZags to 127, which takes 1 varint byte, for 2 bytes in total. 64 ZigZags
        // to 128, which takes 2 bytes, for 3 bytes in total.
        size += 1 + pb::CodedOutputStream.ComputeSInt32Size(TiltGradientMin);
      }
      if (HasTiltGradientMax) {
        size += 1 + pb::CodedOutputStream.ComputeSInt32Size(TiltGradientMax);
      }
      if (HasTiltGradient) {
        size += 1 + pb::CodedOutputStream.ComputeSInt32Size(TiltGradient);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      // The total must equal the bytes InternalWriteTo emits for the same presence bits, because
      // callers use it to size buffers and length prefixes.
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void MergeFrom(DeviceTiltConfigPage other) {
      // Merging null changes nothing.
      if (other == null) {
        return;
      }
      // Only fields marked present in other overwrite this instance. Absent fields keep their
      // current values and bits, so an explicit 0 in other still replaces a set value here.
      if (other.HasTiltEnabled) {
        TiltEnabled = other.TiltEnabled;
      }
      if (other.HasTiltGradientMin) {
        TiltGradientMin = other.TiltGradientMin;
      }
      if (other.HasTiltGradientMax) {
        TiltGradientMax = other.TiltGradientMax;
      }
      if (other.HasTiltGradient) {
        TiltGradient = other.TiltGradient;
      }
      // Unknown fields from other are added to this instance's set, which may create the set if it
      // was null.
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void MergeFrom(pb::CodedInputStream input) {
      // ReadRawMessage hands control to InternalMergeFrom, which decodes tags one at a time into
      // this instance.
      input.ReadRawMessage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      // ReadTag returns 0 at the end of the input or the current length limit, and that ends the
      // loop.
      while ((tag = input.ReadTag()) != 0) {
      // A low three-bit value of 4 is an end-group wire type. Returning here stops the message at
      // that point.
      if ((tag & 7) == 4) {
        // Abort on any end group tag.
        return;
      }
      switch(tag) {
          default:
            // Any tag not listed below goes to the unknown-field set. That includes a known field
            // number sent with a different wire type, such as tag 18 for field 2 length-delimited.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 8: {
            // If a tag appears more than once, each read calls the setter again, so the last value
            // wins.
            TiltEnabled = input.ReadBool();
            break;
          }
          case 16: {
            // ReadSInt32 reverses the ZigZag coding used by WriteSInt32, so a wire value of 3
            // becomes -2.
            TiltGradientMin = input.ReadSInt32();
            break;
          }
          case 24: {
            TiltGradientMax = input.ReadSInt32();
            break;
          }
          case 32: {
            TiltGradient = input.ReadSInt32();
            break;
          }
        }
      }
    }
  }

}

#endregion Designer generated code
