/*
 * Holds six optional unsigned fields (age, gender, height, weight, minHR, maxHR) and converts them
 * to and from the Protocol Buffers wire format. Each field's presence is one bit in _hasBits0, and
 * getters, hashing, serialization and merging all consult those bits, so a field explicitly set to
 * 0 is still written while an unset one is skipped. Parsing goes through Parser or
 * MergeFrom(CodedInputStream) into InternalMergeFrom, and writing goes through WriteTo into
 * InternalWriteTo. CalculateSize counts the same fields those write. Unrecognised tags are kept in
 * _unknownFields and written back out, so a parse-then-write round trip keeps them.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Sydenor.Backend.Device.Ble.Zwift.Zp {

  [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
  public sealed partial class UserInfoDataPage : pb::IMessage<UserInfoDataPage>
      , pb::IBufferMessage
      {
    /// <summary>
    /// Shared parser whose factory builds an empty instance for each parse, which InternalMergeFrom
    /// then fills.
    /// </summary>
    private static readonly pb::MessageParser<UserInfoDataPage> _parser = new pb::MessageParser<UserInfoDataPage>(() => new UserInfoDataPage());
    /// <summary>
    /// Stays null until a tag this type does not handle is read or merged in, so the writing,
    /// sizing and hashing code all check for null before using it.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;
    /// <summary>
    /// Presence bits, one per field: 1 age, 2 gender, 4 height, 8 weight, 16 minHR, 32 maxHR.
    /// </summary>
    private int _hasBits0;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public static pb::MessageParser<UserInfoDataPage> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public static pbr::MessageDescriptor Descriptor {
      // Picks entry 14 from the message list of the shared file descriptor, so this index must
      // match this message's position there.
      get { return global::Sydenor.Backend.Device.Ble.Zwift.Zp.ZpReflection.Descriptor.MessageTypes[14]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public UserInfoDataPage() {
      // Partial hook with no body shown here; if nothing implements it, the call is dropped.
      OnConstruction();
    }

    partial void OnConstruction();

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public UserInfoDataPage(UserInfoDataPage other) : this() {
      // Copies the presence bits together with the raw backing fields, so the copy reports the
      // same Has* answers even for fields that were cleared but still hold an old value.
      _hasBits0 = other._hasBits0;
      age_ = other.age_;
      gender_ = other.gender_;
      height_ = other.height_;
      weight_ = other.weight_;
      minHR_ = other.minHR_;
      maxHR_ = other.maxHR_;
      // Clones the unknown-field set rather than sharing it, so later merges into one copy do not
      // show up in the other.
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public UserInfoDataPage Clone() {
      return new UserInfoDataPage(this);
    }

    /// <summary>Field number for the "age" field.</summary>
    public const int AgeFieldNumber = 1;
    private readonly static uint AgeDefaultValue = 0;

    private uint age_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public uint Age {
      // When bit 1 is clear the getter returns the default 0, whatever age_ still holds from
      // before a ClearAge call.
      get { if ((_hasBits0 & 1) != 0) { return age_; } else { return AgeDefaultValue; } }
      set {
        // Setting any value, 0 included, marks the field present; for example, Age = 0 then makes
        // WriteTo emit tag 8 followed by the byte 0.
        _hasBits0 |= 1;
        age_ = value;
      }
    }
    /// <summary>Gets whether the "age" field is set</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public bool HasAge {
      get { return (_hasBits0 & 1) != 0; }
    }
    /// <summary>Clears the value of the "age" field</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void ClearAge() {
      // Only the presence bit is cleared; age_ keeps its old value but is hidden by the getter and
      // skipped when writing.
      _hasBits0 &= ~1;
    }

    /// <summary>Field number for the "gender" field.</summary>
    public const int GenderFieldNumber = 2;
    /// <summary>
    /// Fallback returned by the Gender getter while bit 2 is clear.
    /// </summary>
    private readonly static global::Sydenor.Backend.Device.Ble.Zwift.Zp.Gender GenderDefaultValue = global::Sydenor.Backend.Device.Ble.Zwift.Zp.Gender.Unknown;

    private global::Sydenor.Backend.Device.Ble.Zwift.Zp.Gender gender_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public global::Sydenor.Backend.Device.Ble.Zwift.Zp.Gender Gender {
      // Same pattern as Age, using bit 2.
      get { if ((_hasBits0 & 2) != 0) { return gender_; } else { return GenderDefaultValue; } }
      set {
        _hasBits0 |= 2;
        gender_ = value;
      }
    }
    /// <summary>Gets whether the "gender" field is set</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public bool HasGender {
      get { return (_hasBits0 & 2) != 0; }
    }
    /// <summary>Clears the value of the "gender" field</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void ClearGender() {
      _hasBits0 &= ~2;
    }

    /// <summary>Field number for the "height" field.</summary>
    public const int HeightFieldNumber = 3;
    private readonly static uint HeightDefaultValue = 0;

    private uint height_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public uint Height {
      get { if ((_hasBits0 & 4) != 0) { return height_; } else { return HeightDefaultValue; } }
      set {
        _hasBits0 |= 4;
        height_ = value;
      }
    }
    /// <summary>Gets whether the "height" field is set</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public bool HasHeight {
      get { return (_hasBits0 & 4) != 0; }
    }
    /// <summary>Clears the value of the "height" field</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void ClearHeight() {
      _hasBits0 &= ~4;
    }

    /// <summary>Field number for the "weight" field.</summary>
    public const int WeightFieldNumber = 4;
    private readonly static uint WeightDefaultValue = 0;

    private uint weight_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public uint Weight {
      get { if ((_hasBits0 & 8) != 0) { return weight_; } else { return WeightDefaultValue; } }
      set {
        _hasBits0 |= 8;
        weight_ = value;
      }
    }
    /// <summary>Gets whether the "weight" field is set</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public bool HasWeight {
      get { return (_hasBits0 & 8) != 0; }
    }
    /// <summary>Clears the value of the "weight" field</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void ClearWeight() {
      _hasBits0 &= ~8;
    }

    /// <summary>Field number for the "minHR" field.</summary>
    public const int MinHRFieldNumber = 5;
    private readonly static uint MinHRDefaultValue = 0;

    private uint minHR_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public uint MinHR {
      // Same pattern as Age, using bit 16.
      get { if ((_hasBits0 & 16) != 0) { return minHR_; } else { return MinHRDefaultValue; } }
      set {
        _hasBits0 |= 16;
        minHR_ = value;
      }
    }
    /// <summary>Gets whether the "minHR" field is set</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public bool HasMinHR {
      get { return (_hasBits0 & 16) != 0; }
    }
    /// <summary>Clears the value of the "minHR" field</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void ClearMinHR() {
      _hasBits0 &= ~16;
    }

    /// <summary>Field number for the "maxHR" field.</summary>
    public const int MaxHRFieldNumber = 6;
    private readonly static uint MaxHRDefaultValue = 0;

    private uint maxHR_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public uint MaxHR {
      get { if ((_hasBits0 & 32) != 0) { return maxHR_; } else { return MaxHRDefaultValue; } }
      set {
        _hasBits0 |= 32;
        maxHR_ = value;
      }
    }
    /// <summary>Gets whether the "maxHR" field is set</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public bool HasMaxHR {
      get { return (_hasBits0 & 32) != 0; }
    }
    /// <summary>Clears the value of the "maxHR" field</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void ClearMaxHR() {
      _hasBits0 &= ~32;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public override bool Equals(object other) {
      // A null or an object of another type becomes null after the cast, which the typed overload
      // turns into false.
      return Equals(other as UserInfoDataPage);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public bool Equals(UserInfoDataPage other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // Compares getter values, not presence, so a message with Age explicitly set to 0 equals one
      // where Age was never set.
      if (Age != other.Age) return false;
      if (Gender != other.Gender) return false;
      if (Height != other.Height) return false;
      if (Weight != other.Weight) return false;
      if (MinHR != other.MinHR) return false;
      if (MaxHR != other.MaxHR) return false;
      // Unknown fields also take part; two null sets compare equal.
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public override int GetHashCode() {
      // Starts at 1 and XORs in the hash of each present field, so unset fields leave the hash
      // unchanged.
      int hash = 1;
      if (HasAge) hash ^= Age.GetHashCode();
      if (HasGender) hash ^= Gender.GetHashCode();
      if (HasHeight) hash ^= Height.GetHashCode();
      if (HasWeight) hash ^= Weight.GetHashCode();
      if (HasMinHR) hash ^= MinHR.GetHashCode();
      if (HasMaxHR) hash ^= MaxHR.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public override string ToString() {
      // Produces a JSON text of the message for debugging and for the debugger display attribute
      // on the class.
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void WriteTo(pb::CodedOutputStream output) {
      // The stream calls back into InternalWriteTo below.
      output.WriteRawMessage(this);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      // Writes fields in ascending field number, and only present ones. Each tag is field number
      // shifted left by 3 with wire type 0 (varint): field 1 gives 8, field 2 gives 16, up to
      // field 6 giving 48.
      if (HasAge) {
        output.WriteRawTag(8);
        output.WriteUInt32(Age);
      }
      if (HasGender) {
        output.WriteRawTag(16);
        // The enum goes out as its int value, so a value outside the named Gender members is still
        // written as it stands.
        output.WriteEnum((int) Gender);
      }
      if (HasHeight) {
        output.WriteRawTag(24);
        output.WriteUInt32(Height);
      }
      if (HasWeight) {
        output.WriteRawTag(32);
        output.WriteUInt32(Weight);
      }
      if (HasMinHR) {
        output.WriteRawTag(40);
        output.WriteUInt32(MinHR);
      }
      if (HasMaxHR) {
        output.WriteRawTag(48);
        output.WriteUInt32(MaxHR);
      }
      // Unknown fields go out after the known ones, in the form they were read.
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public int CalculateSize() {
      // Must count exactly what InternalWriteTo writes, since that count sets the size of the
      // buffer the message is written into.
      int size = 0;
      if (HasAge) {
        // Adds 1 because each tag from 8 to 48 fits in a one-byte varint. For example, Age 200
        // needs a two-byte varint, so this field adds 3.
        size += 1 + pb::CodedOutputStream.ComputeUInt32Size(Age);
      }
      if (HasGender) {
        // An enum is sized as an int32 varint, so a negative value would take 10 bytes.
        size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) Gender);
      }
      if (HasHeight) {
        size += 1 + pb::CodedOutputStream.ComputeUInt32Size(Height);
      }
      if (HasWeight) {
        size += 1 + pb::CodedOutputStream.ComputeUInt32Size(Weight);
      }
      if (HasMinHR) {
        size += 1 + pb::CodedOutputStream.ComputeUInt32Size(MinHR);
      }
      if (HasMaxHR) {
        size += 1 + pb::CodedOutputStream.ComputeUInt32Size(MaxHR);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void MergeFrom(UserInfoDataPage other) {
      // Merging from null is ignored and leaves this instance unchanged.
      if (other == null) {
        return;
      }
      // Only fields present in other overwrite this one; fields other lacks keep their current
      // values and presence bits.
      if (other.HasAge) {
        Age = other.Age;
      }
      if (other.HasGender) {
        Gender = other.Gender;
      }
      if (other.HasHeight) {
        Height = other.Height;
      }
      if (other.HasWeight) {
        Weight = other.Weight;
      }
      if (other.HasMinHR) {
        MinHR = other.MinHR;
      }
      if (other.HasMaxHR) {
        MaxHR = other.MaxHR;
      }
      // Appends other's unknown fields to this message's set, creating the set if it was null.
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void MergeFrom(pb::CodedInputStream input) {
      // The stream calls back into InternalMergeFrom below, so parsing into an instance that
      // already holds data merges into it rather than resetting it.
      input.ReadRawMessage(this);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      // A tag of 0 marks the end of the input, which ends the loop.
      while ((tag = input.ReadTag()) != 0) {
      // Wire type 4 is an end-group marker; returning here stops parsing this message at that
      // point.
      if ((tag & 7) == 4) {
        // Abort on any end group tag.
        return;
      }
      // Matches the full tag, number and wire type together, so a known field number arriving with
      // another wire type, such as tag 10 for field 1, falls to the default branch.
      switch(tag) {
          default:
            // Any tag not matched below is read and kept in _unknownFields rather than dropped.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 8: {
            // Goes through the setter, so the presence bit is set; if the same tag comes twice,
            // the later value wins.
            Age = input.ReadUInt32();
            break;
          }
          case 16: {
            // The integer read is cast straight to Gender, so numbers with no named member are
            // stored as they are.
            Gender = (global::Sydenor.Backend.Device.Ble.Zwift.Zp.Gender) input.ReadEnum();
            break;
          }
          case 24: {
            Height = input.ReadUInt32();
            break;
          }
          case 32: {
            Weight = input.ReadUInt32();
            break;
          }
          case 40: {
            MinHR = input.ReadUInt32();
            break;
          }
          case 48: {
            // The last known field; anything after it in the stream is still processed by the same
            // loop until input ends.
            MaxHR = input.ReadUInt32();
            break;
          }
        }
      }
    }
  }
}

#endregion Designer generated code
