/*
 * Holds one bike telemetry record of twelve optional integer-like fields and converts it to and
 * from the protobuf binary wire format. Each setter marks a bit in a shared presence mask, and the
 * getters, Has and Clear members, hashing, sizing, writing and merging all read that mask to
 * decide whether a field counts as present. Serialization goes from WriteTo into InternalWriteTo,
 * and parsing goes from Parser or MergeFrom into InternalMergeFrom. CalculateSize must agree byte
 * for byte with what InternalWriteTo emits. Tags the parsing switch does not recognize are kept in
 * an unknown-field set and written back out after the known fields.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
// In the global namespace, beside NorratorApiCsharpReflection and the other messages of its schema.

  #region Messages
  [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
  public sealed class BikeDataMessage : pb::IMessage<BikeDataMessage>
      , pb::IBufferMessage
  {
    /// <summary>
    /// Shared by all callers. The factory lambda gives the parser a fresh empty instance for each
    /// parse, which the parser then fills through MergeFrom.
    /// </summary>
    private static readonly pb::MessageParser<BikeDataMessage> _parser = new pb::MessageParser<BikeDataMessage>(() => new BikeDataMessage());
    /// <summary>
    /// Stays null until parsing meets a tag this class does not handle, or until a merge brings
    /// such fields in. GetHashCode, InternalWriteTo and CalculateSize check it for null before
    /// calling into it.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;
    /// <summary>
    /// Presence mask: bit value 1 is status, and each following field takes the next power of two
    /// up to 2048 for rightButtonStatus, so twelve bits are in use. A field is present only while
    /// its bit is set. Clearing a bit leaves the old value in the backing field but makes the
    /// getter return the default.
    /// </summary>
    private int _hasBits0;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public static pb::MessageParser<BikeDataMessage> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public static pbr::MessageDescriptor Descriptor {
      // Index 19 into the message types of the schema's file descriptor. It must match this
      // message's position in that schema, or reflection and the JSON used by ToString would
      // describe the wrong message.
      get { return global::NorratorApiCsharpReflection.Descriptor.MessageTypes[19]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public BikeDataMessage() {
      
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public BikeDataMessage(BikeDataMessage other) : this() {
      // Copying the mask keeps presence identical, so a field that was unset in the source stays
      // unset in the copy even though its stale backing value is copied too.
      _hasBits0 = other._hasBits0;
      status_ = other.status_;
      tiltAngle_ = other.tiltAngle_;
      steerAngle_ = other.steerAngle_;
      leftBrake_ = other.leftBrake_;
      rightBrake_ = other.rightBrake_;
      power_ = other.power_;
      speed_ = other.speed_;
      cadence_ = other.cadence_;
      frontCrancksetGearIndex_ = other.frontCrancksetGearIndex_;
      rearCrancksetGearIndex_ = other.rearCrancksetGearIndex_;
      leftButtonStatus_ = other.leftButtonStatus_;
      rightButtonStatus_ = other.rightButtonStatus_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public BikeDataMessage Clone() {
      // Goes through the copy constructor, so the result carries the same presence bits and field
      // values. Since every field is an int or an enum, changing a field on the clone leaves the
      // original untouched.
      return new BikeDataMessage(this);
    }

    /// <summary>Field number for the "status" field.</summary>
    public const int StatusFieldNumber = 1;
    /// <summary>
    /// An unset Status reads as BikeStatus.Error. Callers need HasStatus to tell an explicit Error
    /// from a status that was never set.
    /// </summary>
    private static readonly global::BikeStatus StatusDefaultValue = global::BikeStatus.Error;

    private global::BikeStatus status_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public global::BikeStatus Status {
      // Returns the stored value only while bit 1 is set. After ClearStatus the stale status_ is
      // ignored and the default comes back.
      get { if ((_hasBits0 & 1) != 0) { return status_; } else { return StatusDefaultValue; } }
      set {
        // Setting any value, including Error itself, marks the field present, so it will be
        // written out and counted by CalculateSize.
        _hasBits0 |= 1;
        status_ = value;
      }
    }
    /// <summary>Gets whether the "status" field is set</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public bool HasStatus {
      // Reads the same bit as the getter, so it is true after any set, and after parsing tag 8.
      get { return (_hasBits0 & 1) != 0; }
    }
    /// <summary>Clears the value of the "status" field</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void ClearStatus() {
      // The complement ~1 keeps every other bit. Only presence is dropped; status_ keeps its last
      // value until the next set or parse.
      _hasBits0 &= ~1;
    }

    /// <summary>Field number for the "tiltAngle" field.</summary>
    public const int TiltAngleFieldNumber = 2;
    private static readonly int TiltAngleDefaultValue = 0;

    private int tiltAngle_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public int TiltAngle {
      // Follows the same pattern as Status, with bit value 2 and a default of 0. For example, an
      // unset TiltAngle and one explicitly set to 0 both read as 0, and only HasTiltAngle tells
      // them apart.
      get { if ((_hasBits0 & 2) != 0) { return tiltAngle_; } else { return TiltAngleDefaultValue; } }
      set {
        _hasBits0 |= 2;
        tiltAngle_ = value;
      }
    }
    /// <summary>Gets whether the "tiltAngle" field is set</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public bool HasTiltAngle {
      get { return (_hasBits0 & 2) != 0; }
    }
    /// <summary>Clears the value of the "tiltAngle" field</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void ClearTiltAngle() {
      _hasBits0 &= ~2;
    }

    /// <summary>Field number for the "steerAngle" field.</summary>
    public const int SteerAngleFieldNumber = 3;
    private static readonly int SteerAngleDefaultValue = 0;

    private int steerAngle_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public int SteerAngle {
      // Uses bit value 4. Like the tilt angle, the steer angle is written with signed zigzag
      // encoding, so small negative values stay short on the wire.
      get { if ((_hasBits0 & 4) != 0) { return steerAngle_; } else { return SteerAngleDefaultValue; } }
      set {
        _hasBits0 |= 4;
        steerAngle_ = value;
      }
    }
    /// <summary>Gets whether the "steerAngle" field is set</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public bool HasSteerAngle {
      get { return (_hasBits0 & 4) != 0; }
    }
    /// <summary>Clears the value of the "steerAngle" field</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void ClearSteerAngle() {
      _hasBits0 &= ~4;
    }

    /// <summary>Field number for the "leftBrake" field.</summary>
    public const int LeftBrakeFieldNumber = 4;
    private static readonly int LeftBrakeDefaultValue = 0;

    private int leftBrake_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public int LeftBrake {
      // Uses bit value 8. The left brake and the fields after it are written as plain int32
      // varints rather than zigzag, so a negative value here takes ten bytes of payload.
      get { if ((_hasBits0 & 8) != 0) { return leftBrake_; } else { return LeftBrakeDefaultValue; } }
      set {
        _hasBits0 |= 8;
        leftBrake_ = value;
      }
    }
    /// <summary>Gets whether the "leftBrake" field is set</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public bool HasLeftBrake {
      get { return (_hasBits0 & 8) != 0; }
    }
    /// <summary>Clears the value of the "leftBrake" field</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void ClearLeftBrake() {
      _hasBits0 &= ~8;
    }

    /// <summary>Field number for the "rightBrake" field.</summary>
    public const int RightBrakeFieldNumber = 5;
    private static readonly int RightBrakeDefaultValue = 0;

    private int rightBrake_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public int RightBrake {
      get { if ((_hasBits0 & 16) != 0) { return rightBrake_; } else { return RightBrakeDefaultValue; } }
      set {
        _hasBits0 |= 16;
        rightBrake_ = value;
      }
    }
    /// <summary>Gets whether the "rightBrake" field is set</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public bool HasRightBrake {
      get { return (_hasBits0 & 16) != 0; }
    }
    /// <summary>Clears the value of the "rightBrake" field</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void ClearRightBrake() {
      _hasBits0 &= ~16;
    }

    /// <summary>Field number for the "power" field.</summary>
    public const int PowerFieldNumber = 6;
    private static readonly int PowerDefaultValue = 0;

    private int power_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public int Power {
      // Uses bit value 32. Bits double per field, so the field numbered n uses bit value 2^(n-1);
      // power, at field 6, gets 2^5 = 32.
      get { if ((_hasBits0 & 32) != 0) { return power_; } else { return PowerDefaultValue; } }
      set {
        _hasBits0 |= 32;
        power_ = value;
      }
    }
    /// <summary>Gets whether the "power" field is set</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public bool HasPower {
      get { return (_hasBits0 & 32) != 0; }
    }
    /// <summary>Clears the value of the "power" field</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void ClearPower() {
      _hasBits0 &= ~32;
    }

    /// <summary>Field number for the "speed" field.</summary>
    public const int SpeedFieldNumber = 7;
    private static readonly int SpeedDefaultValue = 0;

    private int speed_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public int Speed {
      get { if ((_hasBits0 & 64) != 0) { return speed_; } else { return SpeedDefaultValue; } }
      set {
        _hasBits0 |= 64;
        speed_ = value;
      }
    }
    /// <summary>Gets whether the "speed" field is set</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public bool HasSpeed {
      get { return (_hasBits0 & 64) != 0; }
    }
    /// <summary>Clears the value of the "speed" field</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void ClearSpeed() {
      _hasBits0 &= ~64;
    }

    /// <summary>Field number for the "cadence" field.</summary>
    public const int CadenceFieldNumber = 8;
    private static readonly int CadenceDefaultValue = 0;

    private int cadence_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public int Cadence {
      get { if ((_hasBits0 & 128) != 0) { return cadence_; } else { return CadenceDefaultValue; } }
      set {
        _hasBits0 |= 128;
        cadence_ = value;
      }
    }
    /// <summary>Gets whether the "cadence" field is set</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public bool HasCadence {
      get { return (_hasBits0 & 128) != 0; }
    }
    /// <summary>Clears the value of the "cadence" field</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void ClearCadence() {
      _hasBits0 &= ~128;
    }

    /// <summary>Field number for the "frontCrancksetGearIndex" field.</summary>
    public const int FrontCrancksetGearIndexFieldNumber = 9;
    private static readonly int FrontCrancksetGearIndexDefaultValue = 0;

    private int frontCrancksetGearIndex_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public int FrontCrancksetGearIndex {
      // Bit value 256 is the first presence bit above the low byte of the mask. Field number 9
      // gives wire tag 9 * 8 = 72.
      get { if ((_hasBits0 & 256) != 0) { return frontCrancksetGearIndex_; } else { return FrontCrancksetGearIndexDefaultValue; } }
      set {
        _hasBits0 |= 256;
        frontCrancksetGearIndex_ = value;
      }
    }
    /// <summary>Gets whether the "frontCrancksetGearIndex" field is set</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public bool HasFrontCrancksetGearIndex {
      get { return (_hasBits0 & 256) != 0; }
    }
    /// <summary>Clears the value of the "frontCrancksetGearIndex" field</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void ClearFrontCrancksetGearIndex() {
      _hasBits0 &= ~256;
    }

    /// <summary>Field number for the "rearCrancksetGearIndex" field.</summary>
    public const int RearCrancksetGearIndexFieldNumber = 10;
    private static readonly int RearCrancksetGearIndexDefaultValue = 0;

    private int rearCrancksetGearIndex_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public int RearCrancksetGearIndex {
      get { if ((_hasBits0 & 512) != 0) { return rearCrancksetGearIndex_; } else { return RearCrancksetGearIndexDefaultValue; } }
      set {
        _hasBits0 |= 512;
        rearCrancksetGearIndex_ = value;
      }
    }
    /// <summary>Gets whether the "rearCrancksetGearIndex" field is set</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public bool HasRearCrancksetGearIndex {
      get { return (_hasBits0 & 512) != 0; }
    }
    /// <summary>Clears the value of the "rearCrancksetGearIndex" field</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void ClearRearCrancksetGearIndex() {
      _hasBits0 &= ~512;
    }

    /// <summary>Field number for the "leftButtonStatus" field.</summary>
    public const int LeftButtonStatusFieldNumber = 11;
    private static readonly int LeftButtonStatusDefaultValue = 0;

    private int leftButtonStatus_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public int LeftButtonStatus {
      // Uses bit value 1024 for field 11, which is written under tag 88.
      get { if ((_hasBits0 & 1024) != 0) { return leftButtonStatus_; } else { return LeftButtonStatusDefaultValue; } }
      set {
        _hasBits0 |= 1024;
        leftButtonStatus_ = value;
      }
    }
    /// <summary>Gets whether the "leftButtonStatus" field is set</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public bool HasLeftButtonStatus {
      get { return (_hasBits0 & 1024) != 0; }
    }
    /// <summary>Clears the value of the "leftButtonStatus" field</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void ClearLeftButtonStatus() {
      _hasBits0 &= ~1024;
    }

    /// <summary>Field number for the "rightButtonStatus" field.</summary>
    public const int RightButtonStatusFieldNumber = 12;
    private static readonly int RightButtonStatusDefaultValue = 0;

    private int rightButtonStatus_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public int RightButtonStatus {
      // Bit value 2048 is the highest presence bit in use. Any added field also needs matching
      // entries in Equals, GetHashCode, InternalWriteTo, CalculateSize and both MergeFrom methods.
      get { if ((_hasBits0 & 2048) != 0) { return rightButtonStatus_; } else { return RightButtonStatusDefaultValue; } }
      set {
        _hasBits0 |= 2048;
        rightButtonStatus_ = value;
      }
    }
    /// <summary>Gets whether the "rightButtonStatus" field is set</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public bool HasRightButtonStatus {
      get { return (_hasBits0 & 2048) != 0; }
    }
    /// <summary>Clears the value of the "rightButtonStatus" field</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void ClearRightButtonStatus() {
      _hasBits0 &= ~2048;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public override bool Equals(object other) {
      // Any object that is not a BikeDataMessage, including null, becomes null through the as cast
      // and so compares unequal.
      return Equals(other as BikeDataMessage);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public bool Equals(BikeDataMessage other) {
      // A null argument is never equal. The same reference is equal without comparing any fields.
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // Compares through the getters, so an unset field is compared by its default. A message with
      // Speed unset equals one with Speed set to 0, provided everything else matches.
      if (Status != other.Status) return false;
      if (TiltAngle != other.TiltAngle) return false;
      if (SteerAngle != other.SteerAngle) return false;
      if (LeftBrake != other.LeftBrake) return false;
      if (RightBrake != other.RightBrake) return false;
      if (Power != other.Power) return false;
      if (Speed != other.Speed) return false;
      if (Cadence != other.Cadence) return false;
      if (FrontCrancksetGearIndex != other.FrontCrancksetGearIndex) return false;
      if (RearCrancksetGearIndex != other.RearCrancksetGearIndex) return false;
      if (LeftButtonStatus != other.LeftButtonStatus) return false;
      if (RightButtonStatus != other.RightButtonStatus) return false;
      // The static object.Equals treats two null unknown-field sets as equal, and a null set as
      // unequal to a non-null one, before it calls the set's own Equals.
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public override int GetHashCode() {
      // Starts at 1, then XORs in the hash of each field whose presence bit is set, then the
      // unknown fields if any; unset fields add nothing. An int hashes to itself, so a message
      // with only TiltAngle set to 0 hashes to 1, the same as an empty message.
      int hash = 1;
      if (HasStatus) hash ^= Status.GetHashCode();
      if (HasTiltAngle) hash ^= TiltAngle.GetHashCode();
      if (HasSteerAngle) hash ^= SteerAngle.GetHashCode();
      if (HasLeftBrake) hash ^= LeftBrake.GetHashCode();
      if (HasRightBrake) hash ^= RightBrake.GetHashCode();
      if (HasPower) hash ^= Power.GetHashCode();
      if (HasSpeed) hash ^= Speed.GetHashCode();
      if (HasCadence) hash ^= Cadence.GetHashCode();
      if (HasFrontCrancksetGearIndex) hash ^= FrontCrancksetGearIndex.GetHashCode();
      if (HasRearCrancksetGearIndex) hash ^= RearCrancksetGearIndex.GetHashCode();
      if (HasLeftButtonStatus) hash ^= LeftButtonStatus.GetHashCode();
      if (HasRightButtonStatus) hash ^= RightButtonStatus.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public override string ToString() {
      // Renders the message as diagnostic JSON through its descriptor. The DebuggerDisplay
      // attribute on the class shows the same text in the debugger.
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void WriteTo(pb::CodedOutputStream output) {
      // The library routes this back into InternalWriteTo below, with a write context over the
      // output stream.
      output.WriteRawMessage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      // Writes only present fields, in field-number order 1 to 12, each as a one-byte tag followed
      // by its value. The tag is the field number times 8 plus wire type 0 (varint), so status
      // gets 1 * 8 = 8 and rightButtonStatus gets 12 * 8 = 96.
      if (HasStatus) {
        output.WriteRawTag(8);
        // The enum is written as its int value, so a numeric BikeStatus with no named member still
        // round-trips through the cast in InternalMergeFrom.
        output.WriteEnum((int) Status);
      }
      if (HasTiltAngle) {
        // Zigzag encoding maps -1 to 1 and 1 to 2, so a tilt of -1 takes one value byte here
        // instead of ten.
        output.WriteRawTag(16);
        output.WriteSInt32(TiltAngle);
      }
      if (HasSteerAngle) {
        output.WriteRawTag(24);
        output.WriteSInt32(SteerAngle);
      }
      if (HasLeftBrake) {
        output.WriteRawTag(32);
        // Written as a plain int32 varint: 300 takes two bytes, while -1 is sign-extended to ten.
        output.WriteInt32(LeftBrake);
      }
      if (HasRightBrake) {
        output.WriteRawTag(40);
        output.WriteInt32(RightBrake);
      }
      if (HasPower) {
        output.WriteRawTag(48);
        output.WriteInt32(Power);
      }
      if (HasSpeed) {
        output.WriteRawTag(56);
        output.WriteInt32(Speed);
      }
      if (HasCadence) {
        output.WriteRawTag(64);
        output.WriteInt32(Cadence);
      }
      if (HasFrontCrancksetGearIndex) {
        output.WriteRawTag(72);
        output.WriteInt32(FrontCrancksetGearIndex);
      }
      if (HasRearCrancksetGearIndex) {
        output.WriteRawTag(80);
        output.WriteInt32(RearCrancksetGearIndex);
      }
      if (HasLeftButtonStatus) {
        output.WriteRawTag(88);
        output.WriteInt32(LeftButtonStatus);
      }
      if (HasRightButtonStatus) {
        output.WriteRawTag(96);
        output.WriteInt32(RightButtonStatus);
      }
      // Unknown fields captured during parsing go out last, after all known fields, so fields this
      // class does not understand survive a parse and rewrite.
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public int CalculateSize() {
      // Must match InternalWriteTo exactly. Each present field adds one tag byte (every tag here
      // is below 128, so it fits one varint byte) plus its value size. For example, Power = 300
      // adds 1 + 2 = 3 and TiltAngle = -1 adds 1 + 1 = 2.
      int size = 0;
      if (HasStatus) {
        size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) Status);
      }
      if (HasTiltAngle) {
        // ComputeSInt32Size measures the zigzagged value, matching WriteSInt32 above. The plain
        // int32 size would count ten bytes for -1 where only one is written.
        size += 1 + pb::CodedOutputStream.ComputeSInt32Size(TiltAngle);
      }
      if (HasSteerAngle) {
        size += 1 + pb::CodedOutputStream.ComputeSInt32Size(SteerAngle);
      }
      if (HasLeftBrake) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(LeftBrake);
      }
      if (HasRightBrake) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(RightBrake);
      }
      if (HasPower) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(Power);
      }
      if (HasSpeed) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(Speed);
      }
      if (HasCadence) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(Cadence);
      }
      if (HasFrontCrancksetGearIndex) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(FrontCrancksetGearIndex);
      }
      if (HasRearCrancksetGearIndex) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(RearCrancksetGearIndex);
      }
      if (HasLeftButtonStatus) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(LeftButtonStatus);
      }
      if (HasRightButtonStatus) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(RightButtonStatus);
      }
      // Adds the encoded size of the preserved unknown fields, which InternalWriteTo emits at the
      // end.
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void MergeFrom(BikeDataMessage other) {
      // Merging from null changes nothing.
      if (other == null) {
        return;
      }
      // Only fields present in other overwrite this one; fields that other lacks keep their
      // current value and presence here. The setters also set this message's presence bits, so a
      // merged field becomes present even when its value equals the default.
      if (other.HasStatus) {
        Status = other.Status;
      }
      if (other.HasTiltAngle) {
        TiltAngle = other.TiltAngle;
      }
      if (other.HasSteerAngle) {
        SteerAngle = other.SteerAngle;
      }
      if (other.HasLeftBrake) {
        LeftBrake = other.LeftBrake;
      }
      if (other.HasRightBrake) {
        RightBrake = other.RightBrake;
      }
      if (other.HasPower) {
        Power = other.Power;
      }
      if (other.HasSpeed) {
        Speed = other.Speed;
      }
      if (other.HasCadence) {
        Cadence = other.Cadence;
      }
      if (other.HasFrontCrancksetGearIndex) {
        FrontCrancksetGearIndex = other.FrontCrancksetGearIndex;
      }
      if (other.HasRearCrancksetGearIndex) {
        RearCrancksetGearIndex = other.RearCrancksetGearIndex;
      }
      if (other.HasLeftButtonStatus) {
        LeftButtonStatus = other.LeftButtonStatus;
      }
      if (other.HasRightButtonStatus) {
        RightButtonStatus = other.RightButtonStatus;
      }
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void MergeFrom(pb::CodedInputStream input) {
      // The library reads from the stream and calls InternalMergeFrom. Fields already set here
      // stay set unless the input carries them, so parsing into a non-empty message merges rather
      // than replaces.
      input.ReadRawMessage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      // ReadTag returns 0 at the end of the input, which ends the loop. A repeated tag just
      // overwrites, so the last occurrence of a field wins.
      while ((tag = input.ReadTag()) != 0) {
        // Wire type 4 marks the end of a group. Stopping here lets this message be read as a group
        // nested in an outer message without consuming the outer message's tags.
        if ((tag & 7) == 4) {
          // Abort on any end group tag.
          return;
        }
        switch(tag) {
          default:
            // Any tag not listed is stored as an unknown field instead of being read into a
            // property. This includes a known field number with an unexpected wire type, such as
            // 17 (field 2 with wire type 1).
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 8: {
            // The raw number is cast to BikeStatus without a range check, so a value outside the
            // named members is kept as it is, and HasStatus becomes true.
            Status = (global::BikeStatus) input.ReadEnum();
            break;
          }
          case 16: {
            // Tags 16 and 24 are read with ReadSInt32 to undo the zigzag encoding that WriteSInt32
            // applied. Reading them as plain int32 would turn a written -1 into 1.
            TiltAngle = input.ReadSInt32();
            break;
          }
          case 24: {
            SteerAngle = input.ReadSInt32();
            break;
          }
          case 32: {
            // Tags 32 through 96 all go through ReadInt32, matching the plain varint writes for
            // fields 4 to 12.
            LeftBrake = input.ReadInt32();
            break;
          }
          case 40: {
            RightBrake = input.ReadInt32();
            break;
          }
          case 48: {
            Power = input.ReadInt32();
            break;
          }
          case 56: {
            Speed = input.ReadInt32();
            break;
          }
          case 64: {
            Cadence = input.ReadInt32();
            break;
          }
          case 72: {
            FrontCrancksetGearIndex = input.ReadInt32();
            break;
          }
          case 80: {
            RearCrancksetGearIndex = input.ReadInt32();
            break;
          }
          case 88: {
            LeftButtonStatus = input.ReadInt32();
            break;
          }
          case 96: {
            RightButtonStatus = input.ReadInt32();
            break;
          }
        }
      }
    }
  }

  #endregion


#endregion Designer generated code
