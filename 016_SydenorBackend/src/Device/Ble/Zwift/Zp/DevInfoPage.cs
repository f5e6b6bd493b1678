/*
 * Holds one device-information record as a protobuf message and converts it to and from the
 * protobuf wire format. The record has a protocol version, byte-string fields for firmware
 * version, name, serial number, hardware revision and unique id, a list of nested
 * DeviceCapabilities entries, and manufacturer and product ids. For the uint fields, bits in
 * _hasBits0 record whether a value is set. For the byte-string fields, a null backing field means
 * the value is absent. Writing goes through WriteTo, which hands off to InternalWriteTo, and
 * CalculateSize must match it. Reading goes through MergeFrom(CodedInputStream) into
 * InternalMergeFrom. That loop reads field by field and keeps any tag it doesn't recognise in
 * _unknownFields.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Sydenor.Backend.Device.Ble.Zwift.Zp {
  [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
  public sealed class DevInfoPage : pb::IMessage<DevInfoPage>
      , pb::IBufferMessage
  {
    /// <summary>
    /// Builds an empty DevInfoPage for each parse; the parser then fills that instance through
    /// InternalMergeFrom.
    /// </summary>
    private static readonly pb::MessageParser<DevInfoPage> _parser = new pb::MessageParser<DevInfoPage>(() => new DevInfoPage());
    /// <summary>
    /// Stays null until a tag with no matching case is read, or until a merge brings unknown fields
    /// in; InternalWriteTo writes these fields back out after the known ones.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;
    /// <summary>
    /// Presence flags for the three uint fields: bit 1 is ProtocolVersion, bit 2 is ManufacturerId
    /// and bit 4 is ProductId; the byte-string fields track presence through null instead.
    /// </summary>
    private int _hasBits0;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public static pb::MessageParser<DevInfoPage> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public static pbr::MessageDescriptor Descriptor {
      // Looks up this message by its position in the file descriptor's message list, so the index
      // has to stay in step with the order of messages in the schema.
      get { return global::Sydenor.Backend.Device.Ble.Zwift.Zp.ZpReflection.Descriptor.MessageTypes[13]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public DevInfoPage() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public DevInfoPage(DevInfoPage other) : this() {
      // Copying the flag word carries presence over exactly, so a field that was explicitly set to
      // 0 is still reported as set on the copy.
      _hasBits0 = other._hasBits0;
      protocolVersion_ = other.protocolVersion_;
      systemFwVersion_ = other.systemFwVersion_;
      deviceName_ = other.deviceName_;
      serialNumber_ = other.serialNumber_;
      systemHwRevision_ = other.systemHwRevision_;
      // Clones the list so that adding to or removing from the copy's list leaves the original's
      // list as it was.
      deviceCapabilities_ = other.deviceCapabilities_.Clone();
      manufacturerId_ = other.manufacturerId_;
      productId_ = other.productId_;
      deviceUid_ = other.deviceUid_;
      // UnknownFieldSet.Clone passes a null set through as null, so a source with no unknown
      // fields gives a copy with none.
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public DevInfoPage Clone() {
      return new DevInfoPage(this);
    }

    /// <summary>Field number for the "protocol_version" field.</summary>
    public const int ProtocolVersionFieldNumber = 1;
    /// <summary>
    /// Returned by the getter while bit 1 is clear, so reading an unset ProtocolVersion gives 0.
    /// </summary>
    private static readonly uint ProtocolVersionDefaultValue = 0;
    private uint protocolVersion_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public uint ProtocolVersion {
      // Checks bit 1 before using the backing field, because ClearProtocolVersion only drops the
      // bit and leaves the old number stored.
      get { if ((_hasBits0 & 1) != 0) { return protocolVersion_; } else { return ProtocolVersionDefaultValue; } }
      set {
        // Setting the bit on every assignment, even one of 0, makes the field count as present, so
        // a 0 is still written to the wire.
        _hasBits0 |= 1;
        protocolVersion_ = value;
      }
    }
    /// <summary>Gets whether the "protocol_version" field is set</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public bool HasProtocolVersion {
      get { return (_hasBits0 & 1) != 0; }
    }
    /// <summary>Clears the value of the "protocol_version" field</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void ClearProtocolVersion() {
      // Clears only bit 1; the stale value in protocolVersion_ is hidden by the getter and skipped
      // by InternalWriteTo.
      _hasBits0 &= ~1;
    }

    /// <summary>Field number for the "system_fw_version" field.</summary>
    public const int SystemFwVersionFieldNumber = 2;
    /// <summary>
    /// Returned while the backing field is null, so readers get an empty ByteString rather than
    /// null for an absent field.
    /// </summary>
    private static readonly pb::ByteString SystemFwVersionDefaultValue = pb::ByteString.Empty;
    private pb::ByteString systemFwVersion_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public pb::ByteString SystemFwVersion {
      // Null means the field is absent; an assigned empty ByteString counts as present and is
      // written as a zero-length value.
      get { return systemFwVersion_ ?? SystemFwVersionDefaultValue; }
      set {
        // CheckNotNull throws ArgumentNullException for null, so ClearSystemFwVersion is the only
        // way to make the field absent again.
        systemFwVersion_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }
    /// <summary>Gets whether the "system_fw_version" field is set</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public bool HasSystemFwVersion {
      // Presence is simply a non-null backing field, with no flag bit involved.
      get { return systemFwVersion_ != null; }
    }
    /// <summary>Clears the value of the "system_fw_version" field</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void ClearSystemFwVersion() {
      systemFwVersion_ = null;
    }

    /// <summary>Field number for the "device_name" field.</summary>
    public const int DeviceNameFieldNumber = 3;
    private static readonly pb::ByteString DeviceNameDefaultValue = pb::ByteString.Empty;
    private pb::ByteString deviceName_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public pb::ByteString DeviceName {
      get { return deviceName_ ?? DeviceNameDefaultValue; }
      set {
        deviceName_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }
    /// <summary>Gets whether the "device_name" field is set</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public bool HasDeviceName {
      get { return deviceName_ != null; }
    }
    /// <summary>Clears the value of the "device_name" field</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void ClearDeviceName() {
      deviceName_ = null;
    }

    /// <summary>Field number for the "serial_number" field.</summary>
    public const int SerialNumberFieldNumber = 6;
    private static readonly pb::ByteString SerialNumberDefaultValue = pb::ByteString.Empty;
    private pb::ByteString serialNumber_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public pb::ByteString SerialNumber {
      get { return serialNumber_ ?? SerialNumberDefaultValue; }
      set {
        // Same rule as the other byte-string setters: null throws and an empty value counts as
        // set.
        serialNumber_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }
    /// <summary>Gets whether the "serial_number" field is set</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public bool HasSerialNumber {
      get { return serialNumber_ != null; }
    }
    /// <summary>Clears the value of the "serial_number" field</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void ClearSerialNumber() {
      serialNumber_ = null;
    }

    /// <summary>Field number for the "system_hw_revision" field.</summary>
    public const int SystemHwRevisionFieldNumber = 7;
    private static readonly pb::ByteString SystemHwRevisionDefaultValue = pb::ByteString.Empty;
    private pb::ByteString systemHwRevision_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public pb::ByteString SystemHwRevision {
      get { return systemHwRevision_ ?? SystemHwRevisionDefaultValue; }
      set {
        systemHwRevision_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }
    /// <summary>Gets whether the "system_hw_revision" field is set</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public bool HasSystemHwRevision {
      get { return systemHwRevision_ != null; }
    }
    /// <summary>Clears the value of the "system_hw_revision" field</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void ClearSystemHwRevision() {
      systemHwRevision_ = null;
    }

    /// <summary>Field number for the "device_capabilities" field.</summary>
    public const int DeviceCapabilitiesFieldNumber = 8;
    /// <summary>
    /// Tag 66 is field 8 shifted left three bits with wire type 2 (length-delimited), that is 8
    /// &lt;&lt; 3 | 2 = 66; the same codec is used for writing, sizing and parsing the list.
    /// </summary>
    private static readonly pb::FieldCodec<global::Sydenor.Backend.Device.Ble.Zwift.Zp.DevInfoPage.Types.DeviceCapabilities> _repeated_deviceCapabilities_codec
        = pb::FieldCodec.ForMessage(66, global::Sydenor.Backend.Device.Ble.Zwift.Zp.DevInfoPage.Types.DeviceCapabilities.Parser);
    /// <summary>
    /// Readonly and never null; there is no setter, so callers change the list in place through
    /// DeviceCapabilities.
    /// </summary>
    private readonly pbc::RepeatedField<global::Sydenor.Backend.Device.Ble.Zwift.Zp.DevInfoPage.Types.DeviceCapabilities> deviceCapabilities_ = new pbc::RepeatedField<global::Sydenor.Backend.Device.Ble.Zwift.Zp.DevInfoPage.Types.DeviceCapabilities>();
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public pbc::RepeatedField<global::Sydenor.Backend.Device.Ble.Zwift.Zp.DevInfoPage.Types.DeviceCapabilities> DeviceCapabilities {
      get { return deviceCapabilities_; }
    }

    /// <summary>Field number for the "manufacturer_id" field.</summary>
    public const int ManufacturerIdFieldNumber = 9;
    private static readonly uint ManufacturerIdDefaultValue = 0;
    private uint manufacturerId_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public uint ManufacturerId {
      // Bit 2 tracks presence; while it is clear the getter returns ManufacturerIdDefaultValue,
      // which is 0.
      get { if ((_hasBits0 & 2) != 0) { return manufacturerId_; } else { return ManufacturerIdDefaultValue; } }
      set {
        _hasBits0 |= 2;
        manufacturerId_ = value;
      }
    }
    /// <summary>Gets whether the "manufacturer_id" field is set</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public bool HasManufacturerId {
      get { return (_hasBits0 & 2) != 0; }
    }
    /// <summary>Clears the value of the "manufacturer_id" field</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void ClearManufacturerId() {
      // Drops only bit 2; manufacturerId_ keeps its last value but is no longer read or written.
      _hasBits0 &= ~2;
    }

    /// <summary>Field number for the "product_id" field.</summary>
    public const int ProductIdFieldNumber = 10;
    private static readonly uint ProductIdDefaultValue = 0;
    private uint productId_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public uint ProductId {
      get { if ((_hasBits0 & 4) != 0) { return productId_; } else { return ProductIdDefaultValue; } }
      set {
        // Bit 4 marks ProductId as present, including when the value is 0.
        _hasBits0 |= 4;
        productId_ = value;
      }
    }
    /// <summary>Gets whether the "product_id" field is set</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public bool HasProductId {
      get { return (_hasBits0 & 4) != 0; }
    }
    /// <summary>Clears the value of the "product_id" field</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void ClearProductId() {
      // Clears bit 4 only; productId_ is masked from then on by the getter and by the
      // serialization checks.
      _hasBits0 &= ~4;
    }

    /// <summary>Field number for the "device_uid" field.</summary>
    public const int DeviceUidFieldNumber = 11;
    private static readonly pb::ByteString DeviceUidDefaultValue = pb::ByteString.Empty;
    private pb::ByteString deviceUid_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public pb::ByteString DeviceUid {
      // An absent uid reads as an empty ByteString, the same as every other byte-string field
      // here.
      get { return deviceUid_ ?? DeviceUidDefaultValue; }
      set {
        deviceUid_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }
    /// <summary>Gets whether the "device_uid" field is set</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public bool HasDeviceUid {
      get { return deviceUid_ != null; }
    }
    /// <summary>Clears the value of the "device_uid" field</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void ClearDeviceUid() {
      deviceUid_ = null;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public override bool Equals(object other) {
      // The as-cast gives null for a different type or for null, and the typed Equals returns
      // false for that.
      return Equals(other as DevInfoPage);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public bool Equals(DevInfoPage other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // Fields are compared through their getters, so an absent uint field compares as 0 and an
      // absent byte-string field compares as empty.
      if (ProtocolVersion != other.ProtocolVersion) return false;
      // ByteString's inequality operator compares byte contents, not references.
      if (SystemFwVersion != other.SystemFwVersion) return false;
      if (DeviceName != other.DeviceName) return false;
      if (SerialNumber != other.SerialNumber) return false;
      if (SystemHwRevision != other.SystemHwRevision) return false;
      // RepeatedField.Equals compares element by element in order, so the same entries in a
      // different order are not equal.
      if(!deviceCapabilities_.Equals(other.deviceCapabilities_)) return false;
      if (ManufacturerId != other.ManufacturerId) return false;
      if (ProductId != other.ProductId) return false;
      if (DeviceUid != other.DeviceUid) return false;
      // The static object.Equals treats two null sets as equal, so two messages with no unknown
      // fields still match.
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public override int GetHashCode() {
      // Starts at 1 and XORs in the hash of each field that is present, so fields that were never
      // set add nothing.
      int hash = 1;
      if (HasProtocolVersion) hash ^= ProtocolVersion.GetHashCode();
      if (HasSystemFwVersion) hash ^= SystemFwVersion.GetHashCode();
      if (HasDeviceName) hash ^= DeviceName.GetHashCode();
      if (HasSerialNumber) hash ^= SerialNumber.GetHashCode();
      if (HasSystemHwRevision) hash ^= SystemHwRevision.GetHashCode();
      // The list's hash is always mixed in, even when the list is empty.
      hash ^= deviceCapabilities_.GetHashCode();
      if (HasManufacturerId) hash ^= ManufacturerId.GetHashCode();
      if (HasProductId) hash ^= ProductId.GetHashCode();
      if (HasDeviceUid) hash ^= DeviceUid.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public override string ToString() {
      // Gives a JSON-style text of the message for debugging, which is also what the debugger
      // display attribute shows.
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void WriteTo(pb::CodedOutputStream output) {
      // WriteRawMessage calls back into InternalWriteTo below, where the field bytes are actually
      // produced.
      output.WriteRawMessage(this);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      // Each field is written only if present, in ascending field number order, with a one-byte
      // tag equal to field number << 3 | wire type; here 1 << 3 | 0 = 8, a varint.
      if (HasProtocolVersion) {
        output.WriteRawTag(8);
        output.WriteUInt32(ProtocolVersion);
      }
      if (HasSystemFwVersion) {
        // 18 is 2 << 3 | 2: field 2, length-delimited, so WriteBytes writes a length prefix
        // followed by the raw bytes.
        output.WriteRawTag(18);
        output.WriteBytes(SystemFwVersion);
      }
      if (HasDeviceName) {
        output.WriteRawTag(26);
        output.WriteBytes(DeviceName);
      }
      if (HasSerialNumber) {
        // 50 is 6 << 3 | 2 and 58 below is 7 << 3 | 2, both length-delimited.
        output.WriteRawTag(50);
        output.WriteBytes(SerialNumber);
      }
      if (HasSystemHwRevision) {
        output.WriteRawTag(58);
        output.WriteBytes(SystemHwRevision);
      }
      // Writes one tag-66 record for each entry, each one length-prefixed; an empty list writes
      // nothing.
      deviceCapabilities_.WriteTo(ref output, _repeated_deviceCapabilities_codec);
      if (HasManufacturerId) {
        // 72 is 9 << 3 | 0 and 80 below is 10 << 3 | 0, both varints.
        output.WriteRawTag(72);
        output.WriteUInt32(ManufacturerId);
      }
      if (HasProductId) {
        output.WriteRawTag(80);
        output.WriteUInt32(ProductId);
      }
      if (HasDeviceUid) {
        // 90 is 11 << 3 | 2, a length-delimited field.
        output.WriteRawTag(90);
        output.WriteBytes(DeviceUid);
      }
      if (_unknownFields != null) {
        // Unknown fields come last, so data this type doesn't recognise goes back out after all
        // the known fields.
        _unknownFields.WriteTo(ref output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public int CalculateSize() {
      // Must count exactly what InternalWriteTo writes, field for field and under the same
      // presence checks; otherwise the length prefixes of enclosing messages will not match the
      // bytes written.
      int size = 0;
      if (HasProtocolVersion) {
        // The 1 is the tag byte, since every tag here is below 128; for example, ProtocolVersion
        // 300 takes a 2-byte varint, giving 3 bytes in total.
        size += 1 + pb::CodedOutputStream.ComputeUInt32Size(ProtocolVersion);
      }
      if (HasSystemFwVersion) {
        // ComputeBytesSize includes the length prefix; for example, a 5-byte value gives 1 prefix
        // byte plus 5, and 1 more for the tag, so 7 bytes.
        size += 1 + pb::CodedOutputStream.ComputeBytesSize(SystemFwVersion);
      }
      if (HasDeviceName) {
        size += 1 + pb::CodedOutputStream.ComputeBytesSize(DeviceName);
      }
      if (HasSerialNumber) {
        size += 1 + pb::CodedOutputStream.ComputeBytesSize(SerialNumber);
      }
      if (HasSystemHwRevision) {
        size += 1 + pb::CodedOutputStream.ComputeBytesSize(SystemHwRevision);
      }
      // Covers the tag, length prefix and body of every entry using the same codec that writes
      // them.
      size += deviceCapabilities_.CalculateSize(_repeated_deviceCapabilities_codec);
      if (HasManufacturerId) {
        size += 1 + pb::CodedOutputStream.ComputeUInt32Size(ManufacturerId);
      }
      if (HasProductId) {
        size += 1 + pb::CodedOutputStream.ComputeUInt32Size(ProductId);
      }
      if (HasDeviceUid) {
        size += 1 + pb::CodedOutputStream.ComputeBytesSize(DeviceUid);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void MergeFrom(DevInfoPage other) {
      // Merging from null is a no-op rather than an error.
      if (other == null) {
        return;
      }
      // Only fields the source has set overwrite this message; fields absent in the source leave
      // the current values as they are.
      if (other.HasProtocolVersion) {
        ProtocolVersion = other.ProtocolVersion;
      }
      if (other.HasSystemFwVersion) {
        SystemFwVersion = other.SystemFwVersion;
      }
      if (other.HasDeviceName) {
        DeviceName = other.DeviceName;
      }
      if (other.HasSerialNumber) {
        SerialNumber = other.SerialNumber;
      }
      if (other.HasSystemHwRevision) {
        SystemHwRevision = other.SystemHwRevision;
      }
      // Appends the source's entries after the existing ones instead of replacing them, so merging
      // the same source twice leaves each of its entries in the list twice.
      deviceCapabilities_.Add(other.deviceCapabilities_);
      if (other.HasManufacturerId) {
        ManufacturerId = other.ManufacturerId;
      }
      if (other.HasProductId) {
        ProductId = other.ProductId;
      }
      if (other.HasDeviceUid) {
        DeviceUid = other.DeviceUid;
      }
      // Combines the two unknown-field sets into one; the result stays null if both are null.
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public void MergeFrom(pb::CodedInputStream input) {
      // ReadRawMessage runs InternalMergeFrom below, so parsing into an instance that already
      // holds data merges into it rather than resetting it.
      input.ReadRawMessage(this);
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      // ReadTag returns 0 at the end of the input or at the end of the current length-limited
      // message, which ends the loop.
      while ((tag = input.ReadTag()) != 0) {
      // tag & 7 extracts the wire type, and wire type 4 is the end-group marker.
      if ((tag & 7) == 4) {
        // Abort on any end group tag.
        return;
      }
      // The switch matches the whole tag, so a known field number that arrives with an unexpected
      // wire type goes to default; for example, tag 10 (field 1 as length-delimited) is stored as
      // unknown and ProtocolVersion stays unset.
      switch(tag) {
          default:
            // Reads the whole unrecognised field, skipping its payload, and adds it to the set,
            // creating the set if it is null.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 8: {
            // A repeated occurrence of a singular field simply overwrites the earlier one, so the
            // last value in the input wins.
            ProtocolVersion = input.ReadUInt32();
            break;
          }
          case 18: {
            SystemFwVersion = input.ReadBytes();
            break;
          }
          case 26: {
            DeviceName = input.ReadBytes();
            break;
          }
          case 50: {
            SerialNumber = input.ReadBytes();
            break;
          }
          case 58: {
            SystemHwRevision = input.ReadBytes();
            break;
          }
          case 66: {
            // Each tag-66 record parses one DeviceCapabilities and adds it to the end of the list,
            // so entries keep their order on the wire.
            deviceCapabilities_.AddEntriesFrom(ref input, _repeated_deviceCapabilities_codec);
            break;
          }
          case 72: {
            ManufacturerId = input.ReadUInt32();
            break;
          }
          case 80: {
            ProductId = input.ReadUInt32();
            break;
          }
          case 90: {
            DeviceUid = input.ReadBytes();
            break;
          }
        }
      }
    }

    #region Nested types
    /// <summary>Container for nested types declared in the DevInfoPage message type.</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
    public static class Types {
      /// <summary>
      /// A nested message with two optional uint fields, DeviceType and Capabilities; it uses the
      /// same flag-bit presence scheme and read/write path as the outer message.
      /// </summary>
      [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
      public sealed class DeviceCapabilities : pb::IMessage<DeviceCapabilities>
          , pb::IBufferMessage
      {
        private pb::UnknownFieldSet _unknownFields;
        /// <summary>
        /// Bit 1 is DeviceType and bit 2 is Capabilities.
        /// </summary>
        private int _hasBits0;

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
        public static pb::MessageParser<DeviceCapabilities> Parser { get { return _parser; } }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
        public static pbr::MessageDescriptor Descriptor {
          // Found as the first nested type under DevInfoPage's descriptor rather than in the
          // file's top-level list.
          get { return global::Sydenor.Backend.Device.Ble.Zwift.Zp.DevInfoPage.Descriptor.NestedTypes[0]; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
        pbr::MessageDescriptor pb::IMessage.Descriptor {
          get { return Descriptor; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
        public DeviceCapabilities() {
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
        public DeviceCapabilities(DeviceCapabilities other) : this() {
          // Copies the flag word together with both values so that presence carries over to the
          // copy exactly.
          _hasBits0 = other._hasBits0;
          deviceType_ = other.deviceType_;
          capabilities_ = other.capabilities_;
          _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
        public DeviceCapabilities Clone() {
          return new DeviceCapabilities(this);
        }

        /// <summary>Field number for the "device_type" field.</summary>
        public const int DeviceTypeFieldNumber = 1;
        private uint deviceType_;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
        public uint DeviceType {
          // Returns DeviceTypeDefaultValue, which is declared at the end of the class, whenever
          // bit 1 is clear.
          get { if ((_hasBits0 & 1) != 0) { return deviceType_; } else { return DeviceTypeDefaultValue; } }
          set {
            _hasBits0 |= 1;
            deviceType_ = value;
          }
        }
        /// <summary>Gets whether the "device_type" field is set</summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
        public bool HasDeviceType {
          get { return (_hasBits0 & 1) != 0; }
        }
        /// <summary>Clears the value of the "device_type" field</summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
        public void ClearDeviceType() {
          // Dropping bit 1 makes DeviceType read as 0 and keeps it out of the output, while
          // deviceType_ still holds the old value.
          _hasBits0 &= ~1;
        }

        /// <summary>Field number for the "capabilities" field.</summary>
        public const int CapabilitiesFieldNumber = 2;
        private uint capabilities_;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
        public uint Capabilities {
          get { if ((_hasBits0 & 2) != 0) { return capabilities_; } else { return CapabilitiesDefaultValue; } }
          set {
            _hasBits0 |= 2;
            capabilities_ = value;
          }
        }
        /// <summary>Gets whether the "capabilities" field is set</summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
        public bool HasCapabilities {
          get { return (_hasBits0 & 2) != 0; }
        }
        /// <summary>Clears the value of the "capabilities" field</summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
        public void ClearCapabilities() {
          // Clears bit 2 only; capabilities_ is ignored from then on.
          _hasBits0 &= ~2;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
        public override bool Equals(object other) {
          return Equals(other as DeviceCapabilities);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
        public bool Equals(DeviceCapabilities other) {
          if (ReferenceEquals(other, null)) {
            return false;
          }
          if (ReferenceEquals(other, this)) {
            return true;
          }
          // Compared through the getters, so an unset field compares as 0.
          if (DeviceType != other.DeviceType) return false;
          if (Capabilities != other.Capabilities) return false;
          return Equals(_unknownFields, other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
        public override int GetHashCode() {
          int hash = 1;
          // Like the outer hash, only fields that are present contribute.
          if (HasDeviceType) hash ^= DeviceType.GetHashCode();
          if (HasCapabilities) hash ^= Capabilities.GetHashCode();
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
          if (HasDeviceType) {
            // 8 is 1 << 3 | 0 and 16 is 2 << 3 | 0, both varint fields.
            output.WriteRawTag(8);
            output.WriteUInt32(DeviceType);
          }
          if (HasCapabilities) {
            output.WriteRawTag(16);
            output.WriteUInt32(Capabilities);
          }
          if (_unknownFields != null) {
            // Unknown fields are written after the two known fields.
            _unknownFields.WriteTo(ref output);
          }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
        public int CalculateSize() {
          int size = 0;
          if (HasDeviceType) {
            // One tag byte plus the varint length; for example, DeviceType 200 needs 2 varint
            // bytes, so 3 bytes in total.
            size += 1 + pb::CodedOutputStream.ComputeUInt32Size(DeviceType);
          }
          if (HasCapabilities) {
            size += 1 + pb::CodedOutputStream.ComputeUInt32Size(Capabilities);
          }
          if (_unknownFields != null) {
            size += _unknownFields.CalculateSize();
          }
          return size;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("protoc", null)]
        public void MergeFrom(DeviceCapabilities other) {
          if (other == null) {
            return;
          }
          if (other.HasDeviceType) {
            DeviceType = other.DeviceType;
          }
          // Only a Capabilities value that is set in the source overwrites the current one.
          if (other.HasCapabilities) {
            Capabilities = other.Capabilities;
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
          // The same wire-type check as the outer parser: wire type 4 ends the loop early.
          if ((tag & 7) == 4) {
            // Abort on any end group tag.
            return;
          }
          // A tag other than 8 or 16, including either field number with another wire type, is
          // kept in _unknownFields.
          switch(tag) {
              default:
                _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
                break;
              case 8: {
                DeviceType = input.ReadUInt32();
                break;
              }
              case 16: {
                Capabilities = input.ReadUInt32();
                break;
              }
            }
          }
        }

        /// <summary>
        /// The parser and both defaults are static readonly fields; they are set before any
        /// instance member that reads them can run.
        /// </summary>
        private static readonly pb::MessageParser<DeviceCapabilities> _parser = new pb::MessageParser<DeviceCapabilities>(() => new DeviceCapabilities());
        private static readonly uint DeviceTypeDefaultValue = 0;
        private static readonly uint CapabilitiesDefaultValue = 0;
      }

    }
    #endregion
  }
}
#endregion Designer generated code
