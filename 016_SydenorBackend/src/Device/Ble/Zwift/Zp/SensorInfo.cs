/*
 * Defines a protocol buffer message that describes one sensor: a relay-assigned id, raw name and
 * address bytes, an interface type, a connection status, a list of device types and a ZP support
 * flag. The scalar and enum fields record presence in bits of a shared _hasBits0 mask, while the
 * two byte-string fields use null to mean unset, so every getter can return a default when its
 * field is absent. Serialization goes from WriteTo into InternalWriteTo, and parsing goes from
 * MergeFrom(CodedInputStream) into InternalMergeFrom, with the protobuf runtime driving both.
 * CalculateSize mirrors the writer byte for byte, and unrecognized tags are kept and written back
 * after the known fields.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Sydenor.Backend.Device.Ble.Zwift.Zp {

  /// <summary>
  /// Makes the debugger show the diagnostic JSON from ToString instead of the type name.
  /// </summary>
  [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
  public sealed class SensorInfo : pb::IMessage<SensorInfo>
      , pb::IBufferMessage {
    /// <summary>
    /// One shared parser whose factory builds an empty SensorInfo that InternalMergeFrom then
    /// fills; SensorInfoList's element codec uses it for every nested entry.
    /// </summary>
    private static readonly pb::MessageParser<SensorInfo> _parser = new pb::MessageParser<SensorInfo>(() => new SensorInfo());
    /// <summary>
    /// Holds fields read under tags this class has no case for; it stays null until such a tag
    /// arrives.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;
    /// <summary>
    /// Presence mask for the non-byte fields: 1 is the relay id, 2 the interface type, 4 the
    /// connection status and 8 the ZP flag.
    /// </summary>
    private int _hasBits0;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public static pb::MessageParser<SensorInfo> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public static pbr::MessageDescriptor Descriptor {
      // Fetches this message's descriptor by its position, 8, in the file descriptor's message
      // list; reflection and the JSON formatter behind ToString read field names from it.
      get { return global::Sydenor.Backend.Device.Ble.Zwift.Zp.ZpReflection.Descriptor.MessageTypes[8]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public SensorInfo() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public SensorInfo(SensorInfo other) : this() {
      // Copying the mask keeps presence identical, so a field that is unset in the source still
      // reports Has as false in the copy.
      _hasBits0 = other._hasBits0;
      relayAssignedId_ = other.relayAssignedId_;
      sensorName_ = other.sensorName_;
      sensorAddress_ = other.sensorAddress_;
      interfaceType_ = other.interfaceType_;
      connectionStatus_ = other.connectionStatus_;
      // The list is cloned so that adding device types to the copy leaves the source's list
      // untouched; the immutable ByteString values above are shared.
      deviceTypes_ = other.deviceTypes_.Clone();
      supportsZp_ = other.supportsZp_;
      // Unknown fields are cloned too, so the copy writes the same extra bytes as the source.
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public SensorInfo Clone() {
      return new SensorInfo(this);
    }

    /// <summary>Field number for the "relay_assigned_id" field.</summary>
    public const int RelayAssignedIdFieldNumber = 1;
    /// <summary>
    /// The getter returns this while bit 1 is clear, so an unset id reads as 0.
    /// </summary>
    private readonly static uint RelayAssignedIdDefaultValue = 0;

    private uint relayAssignedId_;
    /// <summary>
    /// Unique id that was assigned by the relay, to the sensor.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public uint RelayAssignedId {
      // The stored value shows only while bit 1 is set; after ClearRelayAssignedId the old number
      // stays in the field but is hidden behind the default.
      get { if ((_hasBits0 & 1) != 0) { return relayAssignedId_; } else { return RelayAssignedIdDefaultValue; } }
      set {
        // Setting the id, even to 0, marks it present, and from then on it is serialized.
        _hasBits0 |= 1;
        relayAssignedId_ = value;
      }
    }
    /// <summary>Gets whether the "relay_assigned_id" field is set</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public bool HasRelayAssignedId {
      get { return (_hasBits0 & 1) != 0; }
    }
    /// <summary>Clears the value of the "relay_assigned_id" field</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void ClearRelayAssignedId() {
      // Clearing drops only the bit and leaves relayAssignedId_ as it was.
      _hasBits0 &= ~1;
    }

    /// <summary>Field number for the "sensor_name" field.</summary>
    public const int SensorNameFieldNumber = 2;
    private readonly static pb::ByteString SensorNameDefaultValue = pb::ByteString.Empty;

    private pb::ByteString sensorName_;
    /// <summary>
    /// Name of the sensor
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public pb::ByteString SensorName {
      // Null means unset, and the getter then yields an empty ByteString, so callers never receive
      // null.
      get { return sensorName_ ?? SensorNameDefaultValue; }
      set {
        // A null value throws here; ClearSensorName is the way to unset the field.
        sensorName_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }
    /// <summary>Gets whether the "sensor_name" field is set</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public bool HasSensorName {
      // An explicitly set empty ByteString counts as present, while a cleared field does not.
      get { return sensorName_ != null; }
    }
    /// <summary>Clears the value of the "sensor_name" field</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void ClearSensorName() {
      sensorName_ = null;
    }

    /// <summary>Field number for the "sensor_address" field.</summary>
    public const int SensorAddressFieldNumber = 4;
    private readonly static pb::ByteString SensorAddressDefaultValue = pb::ByteString.Empty;

    /// <summary>
    /// Follows the same null-means-unset scheme as sensorName_, including the null check in the
    /// setter.
    /// </summary>
    private pb::ByteString sensorAddress_;
    /// <summary>
    /// BTLE address
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public pb::ByteString SensorAddress {
      get { return sensorAddress_ ?? SensorAddressDefaultValue; }
      set {
        sensorAddress_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }
    /// <summary>Gets whether the "sensor_address" field is set</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public bool HasSensorAddress {
      get { return sensorAddress_ != null; }
    }
    /// <summary>Clears the value of the "sensor_address" field</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void ClearSensorAddress() {
      sensorAddress_ = null;
    }

    /// <summary>Field number for the "interface_type" field.</summary>
    public const int InterfaceTypeFieldNumber = 5;
    /// <summary>
    /// The getter returns this while bit 2 is clear, so an unset interface type reads as
    /// InterfaceBle.
    /// </summary>
    private readonly static global::Sydenor.Backend.Device.Ble.Zwift.Zp.InterfaceType InterfaceTypeDefaultValue = global::Sydenor.Backend.Device.Ble.Zwift.Zp.InterfaceType.InterfaceBle;

    private global::Sydenor.Backend.Device.Ble.Zwift.Zp.InterfaceType interfaceType_;
    /// <summary>
    /// Interface type
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public global::Sydenor.Backend.Device.Ble.Zwift.Zp.InterfaceType InterfaceType {
      get { if ((_hasBits0 & 2) != 0) { return interfaceType_; } else { return InterfaceTypeDefaultValue; } }
      set {
        _hasBits0 |= 2;
        interfaceType_ = value;
      }
    }
    /// <summary>Gets whether the "interface_type" field is set</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public bool HasInterfaceType {
      get { return (_hasBits0 & 2) != 0; }
    }
    /// <summary>Clears the value of the "interface_type" field</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void ClearInterfaceType() {
      _hasBits0 &= ~2;
    }

    /// <summary>Field number for the "connection_status" field.</summary>
    public const int ConnectionStatusFieldNumber = 6;
    /// <summary>
    /// The getter returns this while bit 4 is clear, so an unset status reads as
    /// SensorStatusDiscovered.
    /// </summary>
    private readonly static global::Sydenor.Backend.Device.Ble.Zwift.Zp.SensorConnectionStatus ConnectionStatusDefaultValue = global::Sydenor.Backend.Device.Ble.Zwift.Zp.SensorConnectionStatus.SensorStatusDiscovered;

    private global::Sydenor.Backend.Device.Ble.Zwift.Zp.SensorConnectionStatus connectionStatus_;
    /// <summary>
    /// Connection status
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public global::Sydenor.Backend.Device.Ble.Zwift.Zp.SensorConnectionStatus ConnectionStatus {
      get { if ((_hasBits0 & 4) != 0) { return connectionStatus_; } else { return ConnectionStatusDefaultValue; } }
      set {
        _hasBits0 |= 4;
        connectionStatus_ = value;
      }
    }
    /// <summary>Gets whether the "connection_status" field is set</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public bool HasConnectionStatus {
      get { return (_hasBits0 & 4) != 0; }
    }
    /// <summary>Clears the value of the "connection_status" field</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void ClearConnectionStatus() {
      _hasBits0 &= ~4;
    }

    /// <summary>Field number for the "device_types" field.</summary>
    public const int DeviceTypesFieldNumber = 7;
    /// <summary>
    /// Tag 56 is 7 &lt;&lt; 3 | 0, field 7 with the varint wire type, so the writer emits one tag
    /// per entry; the two lambdas convert between the enum and its wire integer.
    /// </summary>
    private static readonly pb::FieldCodec<global::Sydenor.Backend.Device.Ble.Zwift.Zp.DeviceType> _repeated_deviceTypes_codec
        = pb::FieldCodec.ForEnum(56, x => (int) x, x => (global::Sydenor.Backend.Device.Ble.Zwift.Zp.DeviceType) x);
    /// <summary>
    /// Readonly and never null; the repeated field has no presence bit, and an empty list writes
    /// nothing.
    /// </summary>
    private readonly pbc::RepeatedField<global::Sydenor.Backend.Device.Ble.Zwift.Zp.DeviceType> deviceTypes_ = new pbc::RepeatedField<global::Sydenor.Backend.Device.Ble.Zwift.Zp.DeviceType>();
    /// <summary>
    /// Device types of the sensor.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public pbc::RepeatedField<global::Sydenor.Backend.Device.Ble.Zwift.Zp.DeviceType> DeviceTypes {
      // There is no setter, so callers change the list in place through this reference.
      get { return deviceTypes_; }
    }

    /// <summary>Field number for the "supports_zp" field.</summary>
    public const int SupportsZpFieldNumber = 8;
    private readonly static bool SupportsZpDefaultValue = false;

    private bool supportsZp_;
    /// <summary>
    /// Does the sensor respond to ZP commands
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public bool SupportsZp {
      // The getter returns false while bit 8 is clear.
      get { if ((_hasBits0 & 8) != 0) { return supportsZp_; } else { return SupportsZpDefaultValue; } }
      set {
        _hasBits0 |= 8;
        supportsZp_ = value;
      }
    }
    /// <summary>Gets whether the "supports_zp" field is set</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public bool HasSupportsZp {
      get { return (_hasBits0 & 8) != 0; }
    }
    /// <summary>Clears the value of the "supports_zp" field</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void ClearSupportsZp() {
      _hasBits0 &= ~8;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public override bool Equals(object other) {
      // A null argument, or one that is not a SensorInfo, turns into null through the as cast and
      // compares unequal.
      return Equals(other as SensorInfo);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public bool Equals(SensorInfo other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // The comparison goes through the getters, so an unset field equals one set to its default
      // value; presence itself is not compared.
      if (RelayAssignedId != other.RelayAssignedId) return false;
      if (SensorName != other.SensorName) return false;
      if (SensorAddress != other.SensorAddress) return false;
      if (InterfaceType != other.InterfaceType) return false;
      if (ConnectionStatus != other.ConnectionStatus) return false;
      // Compares the device type lists element by element, in order.
      if(!deviceTypes_.Equals(other.deviceTypes_)) return false;
      if (SupportsZp != other.SupportsZp) return false;
      // Unknown fields must match as well; two null sets compare equal.
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public override int GetHashCode() {
      // Starts at 1 and XORs in only the fields that are present, plus the device list and any
      // unknown fields.
      int hash = 1;
      if (HasRelayAssignedId) hash ^= RelayAssignedId.GetHashCode();
      if (HasSensorName) hash ^= SensorName.GetHashCode();
      if (HasSensorAddress) hash ^= SensorAddress.GetHashCode();
      if (HasInterfaceType) hash ^= InterfaceType.GetHashCode();
      if (HasConnectionStatus) hash ^= ConnectionStatus.GetHashCode();
      hash ^= deviceTypes_.GetHashCode();
      if (HasSupportsZp) hash ^= SupportsZp.GetHashCode();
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
      // Present fields go out in ascending field number, each as a one-byte tag (field << 3 | wire
      // type) followed by its value; tag 8 is field 1 as a varint.
      if (HasRelayAssignedId) {
        output.WriteRawTag(8);
        output.WriteUInt32(RelayAssignedId);
      }
      if (HasSensorName) {
        // 18 is 2 << 3 | 2, field 2 length-delimited; WriteBytes adds the length prefix before the
        // raw bytes.
        output.WriteRawTag(18);
        output.WriteBytes(SensorName);
      }
      if (HasSensorAddress) {
        // 34 is 4 << 3 | 2, field 4 length-delimited.
        output.WriteRawTag(34);
        output.WriteBytes(SensorAddress);
      }
      if (HasInterfaceType) {
        // 40 is 5 << 3 | 0; the enum is written as its int value in varint form.
        output.WriteRawTag(40);
        output.WriteEnum((int) InterfaceType);
      }
      if (HasConnectionStatus) {
        // 48 is 6 << 3 | 0, written the same way as the interface type.
        output.WriteRawTag(48);
        output.WriteEnum((int) ConnectionStatus);
      }
      // Writes each entry with its own tag 56 and writes nothing when the list is empty.
      deviceTypes_.WriteTo(ref output, _repeated_deviceTypes_codec);
      if (HasSupportsZp) {
        // 64 is 8 << 3 | 0; the bool takes one varint byte.
        output.WriteRawTag(64);
        output.WriteBool(SupportsZp);
      }
      if (_unknownFields != null) {
        // Unknown fields come after the known ones, wherever they appeared in the parsed input.
        _unknownFields.WriteTo(ref output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public int CalculateSize() {
      // The total has to match what InternalWriteTo emits, because the runtime uses it for the
      // length prefix when this message is nested in another.
      int size = 0;
      if (HasRelayAssignedId) {
        // Each tag costs one byte because every field number here is below 16; for example, an id
        // of 300 needs a two-byte varint, so it costs 1 + 2 = 3 bytes.
        size += 1 + pb::CodedOutputStream.ComputeUInt32Size(RelayAssignedId);
      }
      if (HasSensorName) {
        // The computed size includes the length prefix, so a 6-byte name costs 1 + 1 + 6 = 8
        // bytes.
        size += 1 + pb::CodedOutputStream.ComputeBytesSize(SensorName);
      }
      if (HasSensorAddress) {
        size += 1 + pb::CodedOutputStream.ComputeBytesSize(SensorAddress);
      }
      if (HasInterfaceType) {
        size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) InterfaceType);
      }
      if (HasConnectionStatus) {
        size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) ConnectionStatus);
      }
      size += deviceTypes_.CalculateSize(_repeated_deviceTypes_codec);
      if (HasSupportsZp) {
        // One tag byte plus one byte for the bool.
        size += 1 + 1;
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void MergeFrom(SensorInfo other) {
      // A null source leaves this message unchanged.
      if (other == null) {
        return;
      }
      // Only fields present in other overwrite this message; absent ones keep their current values
      // and presence.
      if (other.HasRelayAssignedId) {
        RelayAssignedId = other.RelayAssignedId;
      }
      if (other.HasSensorName) {
        SensorName = other.SensorName;
      }
      if (other.HasSensorAddress) {
        SensorAddress = other.SensorAddress;
      }
      if (other.HasInterfaceType) {
        InterfaceType = other.InterfaceType;
      }
      if (other.HasConnectionStatus) {
        ConnectionStatus = other.ConnectionStatus;
      }
      // Device types are appended rather than replaced, so merging [A] into [B] gives [B, A].
      deviceTypes_.Add(other.deviceTypes_);
      if (other.HasSupportsZp) {
        SupportsZp = other.SupportsZp;
      }
      // Combines both unknown-field sets, creating one if only other has any.
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void MergeFrom(pb::CodedInputStream input) {
      // Runtime entry point that drives InternalMergeFrom.
      input.ReadRawMessage(this);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      // Loops until ReadTag returns 0, which it does at the end of the input or at the limit of an
      // enclosing length-delimited message.
      while ((tag = input.ReadTag()) != 0) {
      if ((tag & 7) == 4) {
        // Abort on any end group tag.
        return;
      }
      switch(tag) {
          default:
            // Any unmatched tag is kept in _unknownFields rather than dropped, including a known
            // field number with an unexpected wire type, such as field 1 arriving as tag 10.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 8: {
            // A repeated tag for a scalar overwrites the earlier value, so the last occurrence
            // wins; the setter also marks the field present.
            RelayAssignedId = input.ReadUInt32();
            break;
          }
          case 18: {
            SensorName = input.ReadBytes();
            break;
          }
          case 34: {
            SensorAddress = input.ReadBytes();
            break;
          }
          case 40: {
            // The int is cast without a range check, so a number with no named enum member is
            // still stored and written back.
            InterfaceType = (global::Sydenor.Backend.Device.Ble.Zwift.Zp.InterfaceType) input.ReadEnum();
            break;
          }
          case 48: {
            ConnectionStatus = (global::Sydenor.Backend.Device.Ble.Zwift.Zp.SensorConnectionStatus) input.ReadEnum();
            break;
          }
          // 58 is field 7 length-delimited, the packed form, and 56 is one unpacked entry;
          // AddEntriesFrom reads either form and appends to the list.
          case 58:
          case 56: {
            deviceTypes_.AddEntriesFrom(ref input, _repeated_deviceTypes_codec);
            break;
          }
          case 64: {
            SupportsZp = input.ReadBool();
            break;
          }
        }
      }
    }
  }

}

#endregion Designer generated code
