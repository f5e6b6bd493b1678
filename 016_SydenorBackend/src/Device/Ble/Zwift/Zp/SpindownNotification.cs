/*
 * Holds a spindown notification that carries at most one of two status payloads, one for a manual
 * spindown and one for an automatic one, and converts it to and from the protobuf binary wire
 * format. The outer message keeps the payload in a single object slot, `event_`, plus a case tag,
 * `eventCase_`. Together these act as a oneof: setting either payload replaces the other.
 * Serialization writes whichever payload is active, and parsing reads tags until the input ends.
 * The two nested messages track which of their scalar fields are present with a bit mask, so unset
 * fields read back as defaults and are left out of the output.
 */
using Google.Protobuf;
using Google.Protobuf.Collections;
using Google.Protobuf.WellKnownTypes;
using Google.Protobuf.Reflection;
using pb = global::Google.Protobuf;
using pbr = global::Google.Protobuf.Reflection;
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.CodeDom.Compiler;
namespace Sydenor.Backend.Device.Ble.Zwift.Zp {
  /// <summary>
  /// Outer message whose only data is the oneof payload plus any unrecognised fields kept from
  /// parsing. `WriteTo`, `CalculateSize` and `Equals` all branch on `eventCase_` rather than
  /// testing the payload for null.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
  [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
  public sealed class SpindownNotification : pb::IMessage<SpindownNotification>
      , pb::IBufferMessage
  {
    /// <summary>
    /// A single shared parser builds each instance through the parameterless constructor, then
    /// fills it through `InternalMergeFrom`.
    /// </summary>
    private static readonly pb::MessageParser<SpindownNotification> _parser = new pb::MessageParser<SpindownNotification>(() => new SpindownNotification());
    /// <summary>
    /// Holds fields with tags this message does not recognise, so they can be written back out
    /// unchanged. It stays null until such a field is read or merged in.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public static pb::MessageParser<SpindownNotification> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public static pbr::MessageDescriptor Descriptor {
      // The descriptor is looked up by position in the file-level message list, so that list's
      // order has to match this type.
      get { return global::Sydenor.Backend.Device.Ble.Zwift.Zp.ZpReflection.Descriptor.MessageTypes[39]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public SpindownNotification() {
    }

    /// <summary>
    /// Makes a deep copy. The active payload is cloned rather than shared, so changing the copy's
    /// sub-message never reaches the source. If the source has no payload, both members stay at
    /// their defaults of null and None.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public SpindownNotification(SpindownNotification other) : this() {
      switch (other.EventCase) {
        case EventOneofCase.ManualSpindownStatus:
          ManualSpindownStatus = other.ManualSpindownStatus.Clone();
          break;
        case EventOneofCase.AutoSpindownStatus:
          AutoSpindownStatus = other.AutoSpindownStatus.Clone();
          break;
      }

      // Unknown fields are cloned as well, which keeps a copied message byte-identical to the
      // source when it is serialized.
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public SpindownNotification Clone() {
      return new SpindownNotification(this);
    }

    /// <summary>Field number for the "manualSpindownStatus" field.</summary>
    public const int ManualSpindownStatusFieldNumber = 1;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public global::Sydenor.Backend.Device.Ble.Zwift.Zp.SpindownNotification.Types.ManualSpindownStatus ManualSpindownStatus {
      // Returns null whenever the oneof holds the other payload or nothing, so a null result does
      // not mean the message is empty overall; check `EventCase` for that.
      get { return eventCase_ == EventOneofCase.ManualSpindownStatus ? (global::Sydenor.Backend.Device.Ble.Zwift.Zp.SpindownNotification.Types.ManualSpindownStatus) event_ : null; }
      set {
        event_ = value;
        // Assigning a value makes this payload the active one and discards any automatic payload.
        // Assigning null clears the whole oneof, even when the automatic payload was the active
        // one.
        eventCase_ = value == null ? EventOneofCase.None : EventOneofCase.ManualSpindownStatus;
      }
    }

    /// <summary>Field number for the "autoSpindownStatus" field.</summary>
    public const int AutoSpindownStatusFieldNumber = 2;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public global::Sydenor.Backend.Device.Ble.Zwift.Zp.SpindownNotification.Types.AutoSpindownStatus AutoSpindownStatus {
      // Mirror of the manual getter: the cast is only reached when the case tag says the slot
      // holds an automatic payload.
      get { return eventCase_ == EventOneofCase.AutoSpindownStatus ? (global::Sydenor.Backend.Device.Ble.Zwift.Zp.SpindownNotification.Types.AutoSpindownStatus) event_ : null; }
      set {
        event_ = value;
        // Assigning null here also clears the manual payload if it was active, because both
        // properties share `event_` and `eventCase_`.
        eventCase_ = value == null ? EventOneofCase.None : EventOneofCase.AutoSpindownStatus;
      }
    }

    /// <summary>
    /// Single storage slot shared by both payloads. Its runtime type always matches `eventCase_`
    /// because only the two property setters and `ClearEvent` write to it.
    /// </summary>
    private object event_;
    /// <summary>Enum of possible cases for the "event" oneof.</summary>
    public enum EventOneofCase {
      /// <summary>
      /// The numeric values of the cases match the field numbers 1 and 2, and `GetHashCode` mixes
      /// this value in directly.
      /// </summary>
      None = 0,
      ManualSpindownStatus = 1,
      AutoSpindownStatus = 2,
    }
    /// <summary>
    /// Tracks which payload `event_` holds. It starts at None, so a new message serializes to zero
    /// bytes.
    /// </summary>
    private EventOneofCase eventCase_ = EventOneofCase.None;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public EventOneofCase EventCase {
      get { return eventCase_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void ClearEvent() {
      eventCase_ = EventOneofCase.None;
      event_ = null;
    }

    /// <summary>
    /// Returns true if the given object is equal to this object.
    /// </summary>
    /// <param name="other">The object to compare this with.</param>
    /// <returns>true if the objects are considered equal; false otherwise.</returns>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public override bool Equals(object other) {
      // The `as` cast turns any non-matching type into null, and the typed overload then returns
      // false for it.
      return Equals(other as SpindownNotification);
    }

    /// <summary>
    /// Returns true if the given object is equal to this object.
    /// </summary>
    /// <param name="other">The object to compare this with.</param>
    /// <returns>true if the objects are considered equal; false otherwise.</returns>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public bool Equals(SpindownNotification other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // These comparisons go through the getters, so an inactive payload compares as null on both
      // sides. For example, two messages that each hold only an automatic payload pass the manual
      // check as null equals null.
      if (!object.Equals(ManualSpindownStatus, other.ManualSpindownStatus)) return false;
      if (!object.Equals(AutoSpindownStatus, other.AutoSpindownStatus)) return false;
      // The case check is still needed after the payload checks, because both payloads being null
      // cannot tell apart otherwise-equal messages on its own.
      if (EventCase != other.EventCase) return false;
      // Unknown fields take part in equality, so two messages with the same known content but
      // different unrecognised tags are not equal.
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public override int GetHashCode() {
      // The hash starts at 1 and XORs in the active payload's hash, the case number and any
      // unknown fields. An empty message with no unknown fields hashes to 1 ^ 0 = 1.
      int hash = 1;
      if (eventCase_ == EventOneofCase.ManualSpindownStatus) hash ^= ManualSpindownStatus.GetHashCode();
      if (eventCase_ == EventOneofCase.AutoSpindownStatus) hash ^= AutoSpindownStatus.GetHashCode();
      hash ^= (int) eventCase_;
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
      // Delegates to the library, which calls `InternalWriteTo` below through the `IBufferMessage`
      // interface.
      output.WriteRawMessage(this);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      if (eventCase_ == EventOneofCase.ManualSpindownStatus) {
        // Wire tag 10 is field 1 shifted left three bits with wire type 2, which marks a
        // length-delimited value: (1 << 3) | 2 = 10.
        output.WriteRawTag(10);
        // Writes the sub-message's length prefix followed by its bytes.
        output.WriteMessage(ManualSpindownStatus);
      }
      if (eventCase_ == EventOneofCase.AutoSpindownStatus) {
        // Tag 18 is (2 << 3) | 2, so field 2, length-delimited.
        output.WriteRawTag(18);
        output.WriteMessage(AutoSpindownStatus);
      }
      if (_unknownFields != null) {
        // Unknown fields go last, after the known payload, in the order they were collected.
        _unknownFields.WriteTo(ref output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public int CalculateSize() {
      int size = 0;
      if (eventCase_ == EventOneofCase.ManualSpindownStatus) {
        // The leading 1 counts the single tag byte; any field number below 16 with any wire type
        // encodes its tag in one varint byte. `ComputeMessageSize` counts both the length prefix
        // and the body.
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(ManualSpindownStatus);
      }
      if (eventCase_ == EventOneofCase.AutoSpindownStatus) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(AutoSpindownStatus);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void MergeFrom(SpindownNotification other) {
      // Merging from null leaves this message unchanged instead of throwing.
      if (other == null) {
        return;
      }
      switch (other.EventCase) {
        case EventOneofCase.ManualSpindownStatus:
          // When this message holds the other payload or none, the getter returns null, so a fresh
          // instance is created. Assigning it switches the case, which drops the previous payload.
          if (ManualSpindownStatus == null) {
            ManualSpindownStatus = new global::Sydenor.Backend.Device.Ble.Zwift.Zp.SpindownNotification.Types.ManualSpindownStatus();
          }
          // When both sides already hold the same kind of payload, the fields are merged into the
          // existing instance rather than replaced, following protobuf's rule for singular
          // sub-messages.
          ManualSpindownStatus.MergeFrom(other.ManualSpindownStatus);
          break;
        case EventOneofCase.AutoSpindownStatus:
          if (AutoSpindownStatus == null) {
            AutoSpindownStatus = new global::Sydenor.Backend.Device.Ble.Zwift.Zp.SpindownNotification.Types.AutoSpindownStatus();
          }
          AutoSpindownStatus.MergeFrom(other.AutoSpindownStatus);
          break;
      }
      // Unknown fields from `other` are appended to this message's set, which is created if it was
      // null.
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void MergeFrom(pb::CodedInputStream input) {
      // Delegates to the library, which drives `InternalMergeFrom` below.
      input.ReadRawMessage(this);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      // A tag of 0 means the input has ended. Each loop pass consumes exactly one field.
      while ((tag = input.ReadTag()) != 0) {
      // The low three bits hold the wire type, and type 4 closes a group, so parsing stops there
      // and returns control to the reader of the enclosing group.
      if ((tag & 7) == 4) {
        // Abort on any end group tag.
        return;
      }
      switch(tag) {
          default:
            // Any tag other than 10 or 18 is stored in the unknown set with its value, instead of
            // being skipped, so it can be written back out later.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 10: {
            global::Sydenor.Backend.Device.Ble.Zwift.Zp.SpindownNotification.Types.ManualSpindownStatus subBuilder = new global::Sydenor.Backend.Device.Ble.Zwift.Zp.SpindownNotification.Types.ManualSpindownStatus();
            // If the same field appears more than once, the existing payload is copied into the
            // new builder first, so the later occurrence merges onto it rather than replacing it
            // outright.
            if (eventCase_ == EventOneofCase.ManualSpindownStatus) {
              subBuilder.MergeFrom(ManualSpindownStatus);
            }
            input.ReadMessage(subBuilder);
            // The assignment goes through the setter, so a manual payload read after an automatic
            // one displaces it; the last of the two fields on the wire wins.
            ManualSpindownStatus = subBuilder;
            break;
          }
          case 18: {
            global::Sydenor.Backend.Device.Ble.Zwift.Zp.SpindownNotification.Types.AutoSpindownStatus subBuilder = new global::Sydenor.Backend.Device.Ble.Zwift.Zp.SpindownNotification.Types.AutoSpindownStatus();
            if (eventCase_ == EventOneofCase.AutoSpindownStatus) {
              // Same merge-on-repeat rule as tag 10, for the automatic payload.
              subBuilder.MergeFrom(AutoSpindownStatus);
            }
            input.ReadMessage(subBuilder);
            AutoSpindownStatus = subBuilder;
            break;
          }
        }
      }
    }

    #region Nested types
    /// <summary>Container for nested types declared in the SpindownNotification message type.</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public static class Types {
      /// <summary>
      /// Manual spindown payload with three optional scalars: a status enum and two unsigned target
      /// speeds. Presence of each is tracked separately from its value.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
      [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
      [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
      public sealed class ManualSpindownStatus : pb::IMessage<ManualSpindownStatus>
          , pb::IBufferMessage
      {
        private static readonly pb::MessageParser<ManualSpindownStatus> _parser = new pb::MessageParser<ManualSpindownStatus>(() => new ManualSpindownStatus());
        private pb::UnknownFieldSet _unknownFields;
        /// <summary>
        /// Presence mask: bit 1 is the status, bit 2 the low speed, bit 4 the high speed. For
        /// example, setting only the two speeds gives 2 | 4 = 6.
        /// </summary>
        private int _hasBits0;

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
        public static pb::MessageParser<ManualSpindownStatus> Parser { get { return _parser; } }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
        public static pbr::MessageDescriptor Descriptor {
          // Found by position among the outer message's nested types: index 0 for this message,
          // index 1 for the automatic payload.
          get { return global::Sydenor.Backend.Device.Ble.Zwift.Zp.SpindownNotification.Descriptor.NestedTypes[0]; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
        pbr::MessageDescriptor pb::IMessage.Descriptor {
          get { return Descriptor; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
        public ManualSpindownStatus() {
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
        public ManualSpindownStatus(ManualSpindownStatus other) : this() {
          // Copies the presence bits together with the raw field values, so the clone reports the
          // same `Has*` results as the source.
          _hasBits0 = other._hasBits0;
          spindownStatus_ = other.spindownStatus_;
          targetSpeedLow_ = other.targetSpeedLow_;
          targetSpeedHigh_ = other.targetSpeedHigh_;
          _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
        public ManualSpindownStatus Clone() {
          return new ManualSpindownStatus(this);
        }

        /// <summary>Field number for the "spindownStatus" field.</summary>
        public const int SpindownStatusFieldNumber = 1;
        /// <summary>
        /// Returned by the getter while bit 1 is clear, so an unset status reads as this value and
        /// not as the backing field.
        /// </summary>
        private readonly static global::Sydenor.Backend.Device.Ble.Zwift.Zp.SpindownStatus SpindownStatusDefaultValue = global::Sydenor.Backend.Device.Ble.Zwift.Zp.SpindownStatus.SpindownIdle;

        private global::Sydenor.Backend.Device.Ble.Zwift.Zp.SpindownStatus spindownStatus_;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
        public global::Sydenor.Backend.Device.Ble.Zwift.Zp.SpindownStatus SpindownStatus {
          // When the bit is clear, the stored backing value is ignored. After a clear, the old
          // value is still held in `spindownStatus_`, but the getter does not return it.
          get { if ((_hasBits0 & 1) != 0) { return spindownStatus_; } else { return SpindownStatusDefaultValue; } }
          set {
            // Any assignment marks the field present, even one equal to the default, and that
            // makes it appear in the serialized output.
            _hasBits0 |= 1;
            spindownStatus_ = value;
          }
        }
        /// <summary>Gets whether the "spindownStatus" field is set</summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
        public bool HasSpindownStatus {
          get { return (_hasBits0 & 1) != 0; }
        }
        /// <summary>Clears the value of the "spindownStatus" field</summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
        public void ClearSpindownStatus() {
          // Only the presence bit is reset. With a mask of 7, 7 & ~1 leaves 6, so the two speeds
          // stay present.
          _hasBits0 &= ~1;
        }

        /// <summary>Field number for the "targetSpeedLow" field.</summary>
        public const int TargetSpeedLowFieldNumber = 2;
        private readonly static uint TargetSpeedLowDefaultValue = 0;

        private uint targetSpeedLow_;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
        public uint TargetSpeedLow {
          // With mask 6, 6 & 2 is non-zero, so the stored low speed is returned; after
          // `ClearTargetSpeedLow` the mask is 4 and the getter yields 0.
          get { if ((_hasBits0 & 2) != 0) { return targetSpeedLow_; } else { return TargetSpeedLowDefaultValue; } }
          set {
            _hasBits0 |= 2;
            targetSpeedLow_ = value;
          }
        }
        /// <summary>Gets whether the "targetSpeedLow" field is set</summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
        public bool HasTargetSpeedLow {
          get { return (_hasBits0 & 2) != 0; }
        }
        /// <summary>Clears the value of the "targetSpeedLow" field</summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
        public void ClearTargetSpeedLow() {
          _hasBits0 &= ~2;
        }

        /// <summary>Field number for the "targetSpeedHigh" field.</summary>
        public const int TargetSpeedHighFieldNumber = 3;
        private readonly static uint TargetSpeedHighDefaultValue = 0;

        private uint targetSpeedHigh_;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
        public uint TargetSpeedHigh {
          // The high speed uses bit 4 and otherwise follows the same rule as the low speed.
          get { if ((_hasBits0 & 4) != 0) { return targetSpeedHigh_; } else { return TargetSpeedHighDefaultValue; } }
          set {
            _hasBits0 |= 4;
            targetSpeedHigh_ = value;
          }
        }
        /// <summary>Gets whether the "targetSpeedHigh" field is set</summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
        public bool HasTargetSpeedHigh {
          get { return (_hasBits0 & 4) != 0; }
        }
        /// <summary>Clears the value of the "targetSpeedHigh" field</summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
        public void ClearTargetSpeedHigh() {
          _hasBits0 &= ~4;
        }

        /// <summary>
        /// Returns true if the given object is equal to this object.
        /// </summary>
        /// <param name="other">The object to compare this with.</param>
        /// <returns>true if the objects are considered equal; false otherwise.</returns>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
        public override bool Equals(object other) {
          return Equals(other as ManualSpindownStatus);
        }

        /// <summary>
        /// Returns true if the given object is equal to this object.
        /// </summary>
        /// <param name="other">The object to compare this with.</param>
        /// <returns>true if the objects are considered equal; false otherwise.</returns>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
        public bool Equals(ManualSpindownStatus other) {
          if (ReferenceEquals(other, null)) {
            return false;
          }
          if (ReferenceEquals(other, this)) {
            return true;
          }
          // The comparisons use the getters, so an unset field is compared as its default value
          // rather than by its presence bit.
          if (SpindownStatus != other.SpindownStatus) return false;
          if (TargetSpeedLow != other.TargetSpeedLow) return false;
          if (TargetSpeedHigh != other.TargetSpeedHigh) return false;
          return Equals(_unknownFields, other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
        public override int GetHashCode() {
          int hash = 1;
          // Only fields whose presence bit is set are mixed into the hash; unset fields add
          // nothing.
          if (HasSpindownStatus) hash ^= SpindownStatus.GetHashCode();
          if (HasTargetSpeedLow) hash ^= TargetSpeedLow.GetHashCode();
          if (HasTargetSpeedHigh) hash ^= TargetSpeedHigh.GetHashCode();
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
          if (HasSpindownStatus) {
            // Tag 8 is (1 << 3) | 0, so field 1 as a varint; the enum's integer value is written
            // as a varint.
            output.WriteRawTag(8);
            output.WriteEnum((int) SpindownStatus);
          }
          if (HasTargetSpeedLow) {
            // Tag 16 is (2 << 3) | 0, field 2 as a varint.
            output.WriteRawTag(16);
            output.WriteUInt32(TargetSpeedLow);
          }
          if (HasTargetSpeedHigh) {
            // Tag 24 is (3 << 3) | 0, field 3 as a varint.
            output.WriteRawTag(24);
            output.WriteUInt32(TargetSpeedHigh);
          }
          if (_unknownFields != null) {
            _unknownFields.WriteTo(ref output);
          }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
        public int CalculateSize() {
          int size = 0;
          if (HasSpindownStatus) {
            // One tag byte plus the varint length of the enum's integer value. The conditions here
            // match those in `InternalWriteTo` so the computed size matches the bytes actually
            // written.
            size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) SpindownStatus);
          }
          if (HasTargetSpeedLow) {
            size += 1 + pb::CodedOutputStream.ComputeUInt32Size(TargetSpeedLow);
          }
          if (HasTargetSpeedHigh) {
            size += 1 + pb::CodedOutputStream.ComputeUInt32Size(TargetSpeedHigh);
          }
          if (_unknownFields != null) {
            size += _unknownFields.CalculateSize();
          }
          return size;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
        public void MergeFrom(ManualSpindownStatus other) {
          if (other == null) {
            return;
          }
          // Only fields present in `other` overwrite this message, so a merge never resets a field
          // here to its default.
          if (other.HasSpindownStatus) {
            SpindownStatus = other.SpindownStatus;
          }
          if (other.HasTargetSpeedLow) {
            TargetSpeedLow = other.TargetSpeedLow;
          }
          if (other.HasTargetSpeedHigh) {
            TargetSpeedHigh = other.TargetSpeedHigh;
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
          while ((tag = input.ReadTag()) != 0) {
          if ((tag & 7) == 4) {
            // Abort on any end group tag.
            return;
          }
          // Tags are compared as whole values, so a known field number arriving with an unexpected
          // wire type drops into the default case and is kept as unknown.
          switch(tag) {
              default:
                _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
                break;
              case 8: {
                // The raw integer is cast without a range check, so an unlisted status number from
                // the wire is kept as that number and marks the field present.
                SpindownStatus = (global::Sydenor.Backend.Device.Ble.Zwift.Zp.SpindownStatus) input.ReadEnum();
                break;
              }
              case 16: {
                // Each read goes through the setter, so a field seen on the wire becomes present
                // even when its value is 0.
                TargetSpeedLow = input.ReadUInt32();
                break;
              }
              case 24: {
                // A repeated tag 24 overwrites the earlier high speed; the last value read wins.
                TargetSpeedHigh = input.ReadUInt32();
                break;
              }
            }
          }
        }
      }

      /// <summary>
      /// Automatic spindown payload holding one optional flag, with its presence tracked in bit 1
      /// of `_hasBits0`.
      /// </summary>
      [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
      [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
      [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
      [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
      public sealed class AutoSpindownStatus : pb::IMessage<AutoSpindownStatus>
          , pb::IBufferMessage
      {
        private static readonly pb::MessageParser<AutoSpindownStatus> _parser = new pb::MessageParser<AutoSpindownStatus>(() => new AutoSpindownStatus());
        private pb::UnknownFieldSet _unknownFields;
        private int _hasBits0;

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
        public static pb::MessageParser<AutoSpindownStatus> Parser { get { return _parser; } }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
        public static pbr::MessageDescriptor Descriptor {
          get { return global::Sydenor.Backend.Device.Ble.Zwift.Zp.SpindownNotification.Descriptor.NestedTypes[1]; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
        pbr::MessageDescriptor pb::IMessage.Descriptor {
          get { return Descriptor; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
        public AutoSpindownStatus() {
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
        public AutoSpindownStatus(AutoSpindownStatus other) : this() {
          // Copies the presence bit along with the flag, so a clone keeps the difference between
          // an explicit false and an unset flag.
          _hasBits0 = other._hasBits0;
          completed_ = other.completed_;
          _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
        public AutoSpindownStatus Clone() {
          return new AutoSpindownStatus(this);
        }

        /// <summary>Field number for the "completed" field.</summary>
        public const int CompletedFieldNumber = 1;
        private readonly static bool CompletedDefaultValue = false;

        private bool completed_;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
        public bool Completed {
          // An unset flag reads as false, the same as an explicit false; use `HasCompleted` to
          // tell them apart.
          get { if ((_hasBits0 & 1) != 0) { return completed_; } else { return CompletedDefaultValue; } }
          set {
            _hasBits0 |= 1;
            completed_ = value;
          }
        }
        /// <summary>Gets whether the "completed" field is set</summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
        public bool HasCompleted {
          get { return (_hasBits0 & 1) != 0; }
        }
        /// <summary>Clears the value of the "completed" field</summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
        public void ClearCompleted() {
          _hasBits0 &= ~1;
        }

        /// <summary>
        /// Returns true if the given object is equal to this object.
        /// </summary>
        /// <param name="other">The object to compare this with.</param>
        /// <returns>true if the objects are considered equal; false otherwise.</returns>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
        public override bool Equals(object other) {
          return Equals(other as AutoSpindownStatus);
        }

        /// <summary>
        /// Returns true if the given object is equal to this object.
        /// </summary>
        /// <param name="other">The object to compare this with.</param>
        /// <returns>true if the objects are considered equal; false otherwise.</returns>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
        public bool Equals(AutoSpindownStatus other) {
          if (ReferenceEquals(other, null)) {
            return false;
          }
          if (ReferenceEquals(other, this)) {
            return true;
          }
          // Because the getter is used, an unset flag and an explicit false compare as equal here.
          if (Completed != other.Completed) return false;
          return Equals(_unknownFields, other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
        public override int GetHashCode() {
          int hash = 1;
          // The flag's hash is only mixed in when it is present.
          if (HasCompleted) hash ^= Completed.GetHashCode();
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
          if (HasCompleted) {
            // Tag 8 is field 1 as a varint, and a bool is written as one varint byte of 0 or 1.
            output.WriteRawTag(8);
            output.WriteBool(Completed);
          }
          if (_unknownFields != null) {
            _unknownFields.WriteTo(ref output);
          }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
        public int CalculateSize() {
          int size = 0;
          if (HasCompleted) {
            // Two bytes: one for the tag and one for the bool value, which never needs a longer
            // varint.
            size += 1 + 1;
          }
          if (_unknownFields != null) {
            size += _unknownFields.CalculateSize();
          }
          return size;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
        public void MergeFrom(AutoSpindownStatus other) {
          if (other == null) {
            return;
          }
          // The flag is copied only when `other` has it set, so an unset flag in `other` leaves
          // this one alone.
          if (other.HasCompleted) {
            Completed = other.Completed;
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
          while ((tag = input.ReadTag()) != 0) {
          if ((tag & 7) == 4) {
            // Abort on any end group tag.
            return;
          }
          // Only tag 8 is recognised here; every other field, including field 1 with a different
          // wire type, goes to the unknown set.
          switch(tag) {
              default:
                _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
                break;
              case 8: {
                // Assigning through the setter marks the flag present even when the wire value is
                // false.
                Completed = input.ReadBool();
                break;
              }
            }
          }
        }
      }

    }
    #endregion

  }
}
