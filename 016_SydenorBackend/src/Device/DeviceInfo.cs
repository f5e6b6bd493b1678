/*
 * Describes one device reachable over a ConnectionInterface at an Address, with identification
 * strings, BLE service and characteristic ids, capability flags and Unity input details, all in
 * get-only properties. Instances come only from the nested DeviceInfoBuilder. The builder can
 * start from an interface and address, a BLE peripheral, an ANT channel id, a stored
 * DeviceInfoData, or an existing DeviceInfo (copied through ToData). Merge folds a newer report
 * into an earlier one for the same interface and address. ToData flattens the record into a
 * DeviceInfoData for storage, and the builder's DeviceInfoData constructor reads it back through
 * the same With* setters.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using NLog;
using PeldaRia.Logging;
using PeldaRia.Utils;
using Unity.VisualScripting;
using Sydenor.Backend.Device.Ant.HwInterface;
using Sydenor.Backend.Device.Ble.DeviceInformation;
using Sydenor.Backend.Device.Ble.HwInterface;
using Sydenor.Backend.Device.Ble.Zwift;
using Sydenor.Backend.Device.Commands;
using Sydenor.Backend.Storage;

namespace Sydenor.Backend.Device
{
    public sealed class DeviceInfo : IDeviceInfo, IDataSerializable<DeviceInfoData>
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger();

        /// <summary>
        /// Never null after construction, because the constructor swaps a null argument for an
        /// empty set, so Merge and ToData can read it directly.
        /// </summary>
        private readonly HashSet<SydenorAttribute> supportedAttributes;

        public ConnectionInterface Interface { get; }
        public string Address { get; }

        public string PhysicalAddress { get; }
        public string Name { get; }
        public string Manufacturer { get; }
        public byte[] ManufacturerData { get; }
        public int? BatteryLevel { get; }
        public IEnumerable<int> PnPId { get; }
        public string ModelNumber { get; }
        public string SerialNumber { get; }
        public string FwRevision { get; }
        public string HwRevision { get; }
        public string SwRevision { get; }
        public string Location { get; }
        public IEnumerable<string> BleServices { get; }
        public IReadOnlyDictionary<string, IEnumerable<string>> BleCharacteristics { get; }
        /// <summary>
        /// Builds the Guid's default hyphenated form and compares it case-insensitively, so a
        /// stored upper-case id still matches; a null BleServices gives false rather than throwing.
        /// </summary>
        public bool HasService(Guid serviceId)
        {
            // hyphenation is important, as serviceId.ToString("N") will not equal the string we store
            var id = serviceId.ToString();
            return BleServices?.Any(service => string.Equals(service, id, StringComparison.OrdinalIgnoreCase)) ?? false;
        }

        /// <summary>
        /// Searches every characteristic list in the dictionary regardless of its key, so a match
        /// under any entry counts; a null dictionary or a null value list counts as no match.
        /// </summary>
        public bool HasCharacteristic(Guid characteristicId)
        {
            // hyphenation is important, as characteristicId.ToString("N") will not equal the string we store
            var id = characteristicId.ToString();
            return BleCharacteristics?.Any(entry =>
                entry.Value?.Any(characteristic =>
                    string.Equals(characteristic, id, StringComparison.OrdinalIgnoreCase)) ?? false) ?? false;
        }

        public IEnumerable<SydenorAttribute> SupportedAttributes => supportedAttributes;
        public DeviceSourceType SupportedSourceTypes { get; }
        public CommandType SupportedCommands { get; }
        public string UnityInputDeviceInterfaceName { get; }
        public string UnityInputDeviceClass { get; }
        public string UnityInputDeviceCapabilities { get; }

        /// <summary>
        /// Private, so every instance passes through DeviceInfoBuilder.Build and picks up the
        /// builder's normalisation of name, services and characteristics.
        /// </summary>
        private DeviceInfo(
            ConnectionInterface connectionInterface,
            string address,
            string name,
            HashSet<SydenorAttribute> attributes,
            DeviceSourceType supportedSourceTypes,
            CommandType supportedCommands,
            string manufacturer,
            byte[] manufacturerData,
            string modelNumber,
            string serialNumber,
            string fwRevision,
            string hwRevision,
            string swRevision,
            string location,
            IEnumerable<int> pnpId,
            IEnumerable<string> bleServices,
            IReadOnlyDictionary<string, IEnumerable<string>> bleCharacteristics,
            int? batteryLevel = null,
            string physicalAddress = null,
            string unityInputDeviceInterfaceName = null,
            string unityInputDeviceClass = null,
            string unityInputDeviceCapabilities = null)
        {
            Interface = connectionInterface;
            Address = address;
            // Only when the source types include RemoteControl is the name replaced by
            // GetProperZwiftClickName, using the device type read from manufacturerData; every
            // other device keeps the name it was given.
            Name = supportedSourceTypes.HasFlag(DeviceSourceType.RemoteControl)
                ? name.GetProperZwiftClickName(manufacturerData.GetDeviceType())
                : name;
            SupportedSourceTypes = supportedSourceTypes;
            // Build always passes a fresh set, but the null fallback keeps the field non-null for
            // any other call.
            supportedAttributes = attributes ?? new HashSet<SydenorAttribute>();
            Manufacturer = manufacturer;
            ManufacturerData = manufacturerData;
            SupportedCommands = supportedCommands;
            ModelNumber = modelNumber;
            SerialNumber = serialNumber;
            FwRevision = fwRevision;
            HwRevision = hwRevision;
            SwRevision = swRevision;
            Location = location;
            BatteryLevel = batteryLevel;
            PnPId = pnpId;
            BleServices = bleServices;
            BleCharacteristics = bleCharacteristics;
            PhysicalAddress = physicalAddress;
            UnityInputDeviceInterfaceName = unityInputDeviceInterfaceName;
            UnityInputDeviceClass = unityInputDeviceClass;
            UnityInputDeviceCapabilities = unityInputDeviceCapabilities;
        }

        /// <summary>
        /// Combines two reports of one device: strings take other's value unless it is null or
        /// empty, other reference fields take other's value unless null (an empty array from other
        /// still replaces), command and source flags are OR-ed and attributes are unioned. Example:
        /// current FwRevision "1.0" with other "" gives "1.0"; current commands A with other B
        /// gives A|B.
        /// </summary>
        public static DeviceInfo Merge(DeviceInfo current, DeviceInfo other)
        {
            // A null side returns the other argument as the same instance, and two nulls return
            // null, so callers can fold reports into an initially empty slot.
            if (current == null)
                return other;

            if (other == null)
                return current;

            // Merging is only defined for the same device, so a mismatch in either key throws
            // ArgumentException instead of mixing two devices' data.
            if (current.Interface != other.Interface || current.Address != other.Address)
                throw new ArgumentException("Both arguments' Interface and Address must match");

            // Copied into a new set so the union does not change current's attributes.
            var attributes = new HashSet<SydenorAttribute>(current.supportedAttributes ?? new HashSet<SydenorAttribute>());
            attributes.UnionWith(other.supportedAttributes);

            // The merged name goes through WithName's XML check and, with the OR-ed source types,
            // through the constructor's RemoteControl renaming again. Characteristics are copied
            // into a new Dictionary because WithBleCharacteristics takes an IDictionary while the
            // property is read-only.
            var builder = new DeviceInfoBuilder(current.Interface, current.Address)
                .WithName(string.IsNullOrEmpty(other.Name) ? current.Name : other.Name)
                .WithManufacturer(string.IsNullOrEmpty(other.Manufacturer)
                    ? current.Manufacturer
                    : other.Manufacturer)
                .WithAttributes(attributes)
                .WithManufacturerData(other.ManufacturerData ?? current.ManufacturerData)
                .WithSupportedCommand(current.SupportedCommands | other.SupportedCommands)
                .WithSourceTypes(current.SupportedSourceTypes | other.SupportedSourceTypes)
                .WithModel(string.IsNullOrEmpty(other.ModelNumber) ? current.ModelNumber : other.ModelNumber)
                .WithSerial(string.IsNullOrEmpty(other.SerialNumber) ? current.SerialNumber : other.SerialNumber)
                .WithFwRevision(string.IsNullOrEmpty(other.FwRevision) ? current.FwRevision : other.FwRevision)
                .WithHwRevision(string.IsNullOrEmpty(other.HwRevision) ? current.HwRevision : other.HwRevision)
                .WithSwRevision(string.IsNullOrEmpty(other.SwRevision) ? current.SwRevision : other.SwRevision)
                .WithLocation(string.IsNullOrEmpty(other.Location) ? current.Location : other.Location)
                .WithPnPId(other.PnPId ?? current.PnPId)
                .WithBleServices(other.BleServices ?? current.BleServices)
                .WithPhysicalAddress(other.PhysicalAddress ?? current.PhysicalAddress)
                .WithBleCharacteristics(
                    (other.BleCharacteristics ?? current.BleCharacteristics)?.ToDictionary(pair => pair.Key, pair => pair.Value.AsEnumerable()))
                .WithUnityInputDeviceInterfaceName(other.UnityInputDeviceInterfaceName ??
                                                   current.UnityInputDeviceInterfaceName)
                .WithUnityInputDeviceClass(other.UnityInputDeviceClass ?? current.UnityInputDeviceClass)
                .WithUnityInputDeviceCapabilities(other.UnityInputDeviceCapabilities ??
                                                  current.UnityInputDeviceCapabilities);
            // BatteryLevel is taken from other when it has a value, so a report without a battery
            // reading keeps the earlier level.
            if (other.BatteryLevel.HasValue || current.BatteryLevel.HasValue)
            {
                // The condition guarantees at least one side has a value, so .Value cannot throw;
                // when neither has one the builder's battery stays null.
                builder.WithBatteryLevel((other.BatteryLevel ?? current.BatteryLevel).Value);
            }

            return builder.Build();
        }

        /// <summary>
        /// Services, PnP id, attributes and each characteristic list are copied into new arrays or
        /// a new list, so the data object does not share those collections with this instance;
        /// ManufacturerData is passed as the same array reference, and null collections stay null.
        /// </summary>
        public DeviceInfoData ToData() => new()
        {
            Address = Address, 
            Interface = Interface, 
            Name = Name,
            Manufacturer = Manufacturer, 
            ManufacturerData = ManufacturerData,
            SupportedCommands = SupportedCommands,
            SupportedAttributes = new List<SydenorAttribute>(supportedAttributes), 
            SupportedSourceTypes = SupportedSourceTypes,
            BatteryLevel = BatteryLevel,
            PnPId = PnPId?.ToArray(),
            Model = ModelNumber,
            SerialNumber = SerialNumber,
            FwRevision = FwRevision,
            HwRevision = HwRevision,
            SwRevision = SwRevision,
            Location = Location,
            BleServices = BleServices?.ToArray(),
            BleCharacteristics = BleCharacteristics?.ToDictionary(kvp => kvp.Key, kvp => kvp.Value.ToArray()),
            PhysicalAddress = PhysicalAddress,
            UnityInputDeviceInterfaceName = UnityInputDeviceInterfaceName,
            UnityInputDeviceClass = UnityInputDeviceClass,
            UnityInputDeviceCapabilities = UnityInputDeviceCapabilities
        };
        /// <summary>
        /// Identity is the Address alone, compared ordinally: interface, name and all other fields
        /// are ignored, so two infos with equal addresses on different interfaces compare equal.
        /// </summary>
        private bool Equals(DeviceInfo other)
        {
            return string.Equals(Address, other.Address);
        }

        public override bool Equals(object obj)
        {
            if (obj is null)
                return false;

            // Requires the exact runtime type before the cast, so a non-DeviceInfo argument gives
            // false instead of an InvalidCastException.
            return ReferenceEquals(this, obj) || obj.GetType() == GetType() && Equals((DeviceInfo)obj);
        }

        /// <summary>
        /// Hashes the same single field Equals compares, keeping equal instances in one hash
        /// bucket; a null Address hashes to 0.
        /// </summary>
        public override int GetHashCode() => Address?.GetHashCode() ?? 0;

        #region Builder
        /// <summary>
        /// Mutable accumulator in which each With* call overwrites the earlier value for its field,
        /// WithAttributes included, and returns the builder for chaining. Build can be called
        /// repeatedly.
        /// </summary>
        public class DeviceInfoBuilder
        {
            private readonly ConnectionInterface cInterface;
            private readonly string address;
            private readonly HashSet<SydenorAttribute> attributes = new();
            private DeviceSourceType sourceTypes;
            private string name;
            private string manufacturer;
            private byte[] manufacturerData;
            private CommandType supportedCommands;
            private int? battery;
            private IEnumerable<int> pnpId;
            private string model;
            private string serial;
            private string fwRevision;
            private string hwRevision;
            private string swRevision;
            private string location;
            private string[] bleServices;
            private string physicalAddress;
            private IReadOnlyDictionary<string, IEnumerable<string>> bleCharacteristics;
            private string unityInputDeviceInterfaceName;
            private string unityInputDeviceClass;
            private string unityInputDeviceCapabilities;

            public DeviceInfoBuilder(ConnectionInterface cInterface, string address)
            {
                // The address is required here, so every constructor that chains to this one
                // throws ArgumentNullException for a null address.
                this.address = address ?? throw new ArgumentNullException(nameof(address), "Address can not be null");
                // Rejects values cast from integers that are not declared members of
                // ConnectionInterface.
                if (EnumUtils<ConnectionInterface>.IsDefined(cInterface) == false)
                {
                    throw new ArgumentOutOfRangeException(nameof(cInterface), "Invalid value for connection interface");
                }

                this.cInterface = cInterface;
            }

            /// <summary>
            /// A null info yields a null address, so the chained constructor throws before WithName
            /// runs.
            /// </summary>
            public DeviceInfoBuilder(BlePeripheralInfo info) : this(ConnectionInterface.BLE, info?.Address)
            {
                WithName(info?.Name);
            }

            /// <summary>
            /// The channel id's string form becomes the address, so a null channel id makes the
            /// chained constructor throw.
            /// </summary>
            public DeviceInfoBuilder(AntChannelId channelId) : this(ConnectionInterface.ANT, channelId?.ToString())
            {
            }

            public DeviceInfoBuilder(DeviceInfoData data) : this(data?.Interface ?? ConnectionInterface.None, data?.Address)
            {
                if (data == null) {
                    throw new ArgumentNullException(nameof(data), "Passed DeviceInfoData instance can not be null");
                }

                // Each stored field is replayed through its With* setter, so the same handling
                // applies as for new data: the name is checked for XML validity, services are
                // copied and characteristics are wrapped read-only.
                WithName(data.Name);
                WithManufacturer(data.Manufacturer);
                WithManufacturerData(data.ManufacturerData);
                WithSupportedCommand(data.SupportedCommands);
                WithAttributes(data.SupportedAttributes);
                WithSourceTypes(data.SupportedSourceTypes);
                WithPnPId(data.PnPId);
                WithModel(data.Model);
                WithSerial(data.SerialNumber);
                WithFwRevision(data.FwRevision);
                WithHwRevision(data.HwRevision);
                WithSwRevision(data.SwRevision);
                WithLocation(data.Location);
                WithBleServices(data.BleServices);
                WithPhysicalAddress(data.PhysicalAddress);
                // Rebuilds the dictionary with string[] values exposed as IEnumerable<string> to
                // fit the IDictionary parameter; a null dictionary stays null.
                WithBleCharacteristics(data.BleCharacteristics?
                    .ToDictionary(kvp => kvp.Key, kvp => kvp.Value.AsEnumerable()));
                WithUnityInputDeviceInterfaceName(data.UnityInputDeviceInterfaceName);
                WithUnityInputDeviceClass(data.UnityInputDeviceClass);
                WithUnityInputDeviceCapabilities(data.UnityInputDeviceCapabilities);
                // Only a stored value is applied, so an absent battery reading stays null instead
                // of becoming 0.
                if (data.BatteryLevel.HasValue)
                {
                    WithBatteryLevel(data.BatteryLevel.Value);
                }
            }

            /// <summary>
            /// Goes through ToData, so the new builder holds its own copies of the collections; a
            /// null deviceInfo throws NullReferenceException on that call.
            /// </summary>
            public DeviceInfoBuilder(DeviceInfo deviceInfo) : this(deviceInfo.ToData())
            {
            }

            /// <summary>
            /// A name that fails IsValidXmlString is logged at warn level and stored as the result
            /// of RemoveInvalidXmlCharacters; a valid name is stored unchanged.
            /// </summary>
            public DeviceInfoBuilder WithName(string name)
            {
                if (name.IsValidXmlString())
                {
                    this.name = name;
                }
                else
                {
                    Log.Warn("Device name: {DeviceName} contains invalid XML character", name);
                    this.name = name.RemoveInvalidXmlCharacters();
                }
                return this;
            }

            public DeviceInfoBuilder WithManufacturer(string manufacturer)
            {
                this.manufacturer = manufacturer;
                return this;
            }

            /// <summary>
            /// Replaces the whole set rather than adding to it, and a null argument leaves it
            /// empty; duplicates collapse because the target is a set.
            /// </summary>
            public DeviceInfoBuilder WithAttributes(IEnumerable<SydenorAttribute> attr)
            {
                attributes.Clear();
                if (attr != null)
                {
                    attributes.AddRange(attr);
                }
                return this;
            }

            public DeviceInfoBuilder WithSourceTypes(DeviceSourceType type)
            {
                sourceTypes = type;
                return this;
            }

            public DeviceInfoBuilder WithManufacturerData(byte[] data)
            {
                manufacturerData = data;
                return this;
            }

            public DeviceInfoBuilder WithSupportedCommand(CommandType commands)
            {
                supportedCommands = commands;
                return this;
            }

            public DeviceInfoBuilder WithBatteryLevel(int batteryLevel)
            {
                this.battery = batteryLevel;
                return this;
            }

            /// <summary>
            /// Packs the PnP id into four ints in the order vendor id source (converted through
            /// byte), vendor id, product id, product version; DeviceInfoData.PnPId stores this same
            /// order.
            /// </summary>
            public DeviceInfoBuilder WithPnPId(PnPId pnpId)
            {
                this.pnpId = new int[] {(byte) pnpId.VendorIdSource, pnpId.VendorId, pnpId.ProductId, pnpId.ProductVersion };
                return this;
            }

            public DeviceInfoBuilder WithPnPId(IEnumerable<int> pnpId)
            {
                this.pnpId = pnpId;
                return this;
            }

            public DeviceInfoBuilder WithModel(string model)
            {
                this.model = model;
                return this;
            }

            public DeviceInfoBuilder WithSerial(string serial)
            {
                this.serial = serial;
                return this;
            }

            public DeviceInfoBuilder WithFwRevision(string fwRevision)
            {
                this.fwRevision = fwRevision;
                return this;
            }

            public DeviceInfoBuilder WithHwRevision(string hwRevision)
            {
                this.hwRevision = hwRevision;
                return this;
            }

            public DeviceInfoBuilder WithSwRevision(string swRevision)
            {
                this.swRevision = swRevision;
                return this;
            }

            public DeviceInfoBuilder WithLocation(string location)
            {
                this.location = location;
                return this;
            }

            public DeviceInfoBuilder WithBleServices(IEnumerable<string> services)
            {
                // ToArray copies the sequence, so later changes to the caller's collection do not
                // reach the builder; null stays null.
                bleServices = services?.ToArray();
                return this;
            }

            public DeviceInfoBuilder WithPhysicalAddress(string pAddress)
            {
                physicalAddress = pAddress;
                return this;
            }

            public DeviceInfoBuilder WithBleCharacteristics(IDictionary<string, IEnumerable<string>> characteristics)
            {
                // ReadOnlyDictionary is a wrapper over the passed dictionary, not a copy, so a
                // caller that changes that dictionary afterwards changes the built info; Merge and
                // the DeviceInfoData constructor pass dictionaries they have just built.
                bleCharacteristics = characteristics != null
                    ? new ReadOnlyDictionary<string, IEnumerable<string>>(characteristics)
                    : null;
                return this;
            }

            public DeviceInfoBuilder WithUnityInputDeviceInterfaceName(string interfaceName)
            {
                unityInputDeviceInterfaceName = interfaceName;
                return this;
            }

            public DeviceInfoBuilder WithUnityInputDeviceClass(string deviceClass)
            {
                unityInputDeviceClass = deviceClass;
                return this;
            }

            public DeviceInfoBuilder WithUnityInputDeviceCapabilities(string capabilities)
            {
                unityInputDeviceCapabilities = capabilities;
                return this;
            }

            public DeviceInfo Build()
            {
                // The attribute set is copied, so a later WithAttributes on this builder does not
                // alter an instance already built; the other fields are passed as the same
                // references.
                return new DeviceInfo(cInterface, address, name, new HashSet<SydenorAttribute>(attributes),
                    sourceTypes, supportedCommands, manufacturer, manufacturerData, model, serial, fwRevision,
                    hwRevision, swRevision, location, pnpId, bleServices, bleCharacteristics,
                    battery, physicalAddress, unityInputDeviceInterfaceName, unityInputDeviceClass,
                    unityInputDeviceCapabilities);
            }
        }
        #endregion
    }
}
