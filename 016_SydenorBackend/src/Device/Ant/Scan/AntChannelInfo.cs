/*
 * Builds a scan-time description of one ANT device from its channel id, one received data page and
 * an optional RSSI. The device type sets the base attributes and source types. The parsed page
 * then adds attributes, source-type flags and commands, or supplies the manufacturer, model and
 * hardware numbers. Once all three identification numbers are known, a ModelIdentification is
 * formed and used for the display name. One info reflects only one page, so Merge combines
 * successive infos for the same channel. Merging ORs the flags, unions the attribute sets, keeps
 * the newest non-null identification fields and takes the newest RSSI.
 */
using System;
using System.Collections.Generic;
using Sydenor.Backend.Device.Ant.Extensions;
using Sydenor.Backend.Device.Ant.HwInterface;
using Sydenor.Backend.Device.Commands;
using Sydenor.Backend.Device.Scan;
using Sydenor.Backend.Logging;
using Sydenor.Backend.Settings;
using PeldaRia.Logging;
using PeldaRia.Utils;

namespace Sydenor.Backend.Device.Ant.Scan
{
    public class AntChannelInfo : IAdvertisementInfo
    {
        private static readonly NLog.ILogger Log = SydenorLogger.GetLogger();
        private static bool Debug => Log.IsDebugEnabled && (AppConfig.Devices.DebugDeviceAdapter || AppConfig.Devices.DebugAntAdapter);
        
        public AntChannelInfo(AntChannelId channelId, byte[] data, Rssi? rssi)
        {
            ChannelId = channelId;
            // A missing RSSI is stored as 0.
            Rssi = rssi?.Value ?? 0;
            // This must run before ParseData. It assigns SupportedDeviceSourceTypes outright,
            // while ParseData ORs flags into it, so the reverse order would wipe the page-derived
            // flags.
            AddSupportedAttributesByChannelId();
            ParseData(data);
            // One page alone sets this only when the page carries all three numbers, as the
            // default branch of ParseData does. Otherwise it waits for later merges to fill the
            // gaps.
            SetModelIdentification();
            UpdateName();
        }
        
        private AntChannelInfo(AntChannelInfo oldInfo, AntChannelInfo newInfo)
        {
            // Equals compares all four channel-id fields, including the pairing bit.
            if (!oldInfo.ChannelId.Equals(newInfo.ChannelId))
                throw new InvalidOperationException("To be able to merge AntChannelInfo, both object must have same ChannelId property");

            ChannelId = newInfo.ChannelId;
            // RSSI comes only from the newer info, so it becomes 0 whenever the newer one had no
            // RSSI, even if the older did.
            Rssi = newInfo.Rssi;

            SupportedCommands = oldInfo.SupportedCommands | newInfo.SupportedCommands;
            SupportedDeviceSourceTypes = oldInfo.SupportedDeviceSourceTypes | newInfo.SupportedDeviceSourceTypes;
            // The newest non-null value wins for each field. For example, an older manufacturer
            // with a null newer one keeps the older value.
            Manufacturer = newInfo.Manufacturer ?? oldInfo.Manufacturer;
            ModelNumber = newInfo.ModelNumber ?? oldInfo.ModelNumber;
            HwNumber = newInfo.HwNumber ?? oldInfo.HwNumber;

            // The HashSet drops duplicates, so attributes present in both infos appear once.
            foreach (SydenorAttribute supportedAttribute in oldInfo.SupportedAttributes)
                SupportedAttributes.Add(supportedAttribute);

            foreach (SydenorAttribute supportedAttribute in newInfo.SupportedAttributes)
                SupportedAttributes.Add(supportedAttribute);

            // This is recomputed because fields from the two infos may only now be complete. If
            // they are still incomplete, ModelIdentification stays null in the merged object.
            SetModelIdentification();
            UpdateName();
        }
        
        public AntChannelId ChannelId { get; }
        
        /// <summary>
        /// Initialized before any constructor body runs, so the constructors and ParseData can add
        /// to it directly.
        /// </summary>
        public readonly HashSet<SydenorAttribute> SupportedAttributes = new HashSet<SydenorAttribute>();
        
        public string Name { get; private set; }
        
        public int Rssi { get; }
        
        public ManufacturerId? Manufacturer { get; private set; }
        
        public ushort? ModelNumber { get; private set; }
        
        public byte? HwNumber { get; private set; }
        
        public ModelIdentification? ModelIdentification { get; private set; }
        
        public DeviceSourceType SupportedDeviceSourceTypes { get; private set; }
        
        public CommandType SupportedCommands { get; private set; }

        public override string ToString()
        {
            // An empty attribute set prints as "None".
            var attrs = SupportedAttributes.IsNullOrEmpty() ? "None" : string.Join(",", SupportedAttributes);
            return $"{attrs}, rssi: {Rssi}";
        }

        /// <summary>
        /// Merge never changes either input. It returns a new merged object, or this one unchanged
        /// for null or a non-ANT info (the latter with a warning).
        /// </summary>
        public IAdvertisementInfo Merge(IAdvertisementInfo newInfo)
        {
            if (newInfo == null)
                return this;

            if (newInfo is AntChannelInfo newAntChannelInfo)
                return new AntChannelInfo(this, newAntChannelInfo);
            
            Log.Warn("{Name} bad type, should be {Value}", nameof(IAdvertisementInfo), nameof(AntChannelInfo));
            return this;
        }

        public DeviceInfo CreateDeviceInfo()
        {
            return AntDeviceInfoHelper.CreateFromAdvInfo(this);
        }

        private void AddSupportedAttributesByChannelId()
        {
            (IEnumerable<SydenorAttribute> attributes, var dev) = GetAttributesAndSourceTypes(ChannelId);
            // Unknown device types give null attributes, which leaves the set empty.
            if (attributes != null)
            {
                foreach (SydenorAttribute attribute in attributes)
                    SupportedAttributes.Add(attribute);
            }

            // Unknown device types and fitness equipment both start with no source types here.
            SupportedDeviceSourceTypes = dev;
        }

        private void SetModelIdentification()
        {
            // Each `is { }` pattern matches only a non-null value. All three must be present,
            // otherwise any earlier ModelIdentification is left as it was.
            if (Manufacturer is { } id && ModelNumber is { } modelNumber && HwNumber is { } hwNumber)
            {
                ModelIdentification = new ModelIdentification { RawManufacturerId = id, RawModelNumber = modelNumber, RawHwRevision = hwNumber };
            }
        }
        
        private void UpdateName()
        {
            // The model stays null until ModelIdentification exists, and ComposeName receives that
            // null.
            var model = ModelIdentification?.Model();
            // Fallback chain: the name derived from the full identification, then the bare
            // manufacturer id as text, then "Ant".
            var manufacturer = ModelIdentification?.Manufacturer() ?? Manufacturer?.ManufacturerToString() ?? "Ant";
            Name = AntDeviceInfoHelper.ComposeName(model, manufacturer, ChannelId.DeviceNumber);
        }

        /// <summary>
        /// Gives the attributes and source types implied by the device type alone. Fitness
        /// equipment starts as None and gets its source types from the pages it sends.
        /// Unknown types return null attributes, which the caller checks for.
        /// </summary>
        private static (IEnumerable<SydenorAttribute>, DeviceSourceType) GetAttributesAndSourceTypes(AntChannelId id)
        {
            switch (id.DeviceTypeId)
            {
                case AntDeviceType.HeartRate: return (new[] { SydenorAttribute.HeartRate }, DeviceSourceType.HeartRate);
                case AntDeviceType.FitnessEquipment: return (new[] { SydenorAttribute.Power, SydenorAttribute.Speed }, DeviceSourceType.None);
                case AntDeviceType.SpeedOnly: return (new[] { SydenorAttribute.Speed }, DeviceSourceType.CyclingSpeedToPower);
                case AntDeviceType.CadenceOnly: return (new[] { SydenorAttribute.Cadence }, DeviceSourceType.CyclingCadence);
                case AntDeviceType.SpeedAndCadence: return (new[] { SydenorAttribute.Cadence, SydenorAttribute.Speed }, DeviceSourceType.CyclingSpeedToPower | DeviceSourceType.CyclingCadence);
                case AntDeviceType.BikePower: return (new[] { SydenorAttribute.Power }, DeviceSourceType.CyclingPower);
                case AntDeviceType.StrideSpeedAndDistance: return (new[] { SydenorAttribute.Cadence, SydenorAttribute.Speed}, DeviceSourceType.RunningSpeed | DeviceSourceType.RunningCadence);

                default:
                    // With debug on, every unknown type is warned about. Otherwise OncePerApp
                    // warns once per type value, and ?. skips the call when it returns null.
                    if (Debug)
                    {
                        Log.Warn("Unknown ANT device type: {DeviceTypeId}", id.DeviceTypeId);
                    }
                    else
                    {
                        Log.OncePerApp("UnknownAntDeviceType", id.DeviceTypeId)?.Warn("Unknown ANT device type: {DeviceTypeId}", id.DeviceTypeId);
                    }
                    return (null, DeviceSourceType.None);
            }
        }

        private void ParseData(byte[] data)
        {
            BasePageValue page;
            try
            {
                // The page is decoded according to the channel's device type.
                page = AntPlusPageFactory.ParsePage(ChannelId.DeviceTypeId, data);
            }
            catch (ArgumentException e)
            {
                // Only ArgumentException is caught; any other exception escapes the constructor.
                // Manufacturer is still null at this point because ParseData sets it later. The
                // info keeps only its type-derived attributes.
                Log.OncePerApp("AntPlusPageFactory", e.Message, ChannelId, Manufacturer)?.Warn(e, "Device {ChannelId}, {Manufacturer}: {Message}, {Data}",
                    ChannelId, Manufacturer, e.Message, data.ToHexString());
                return;
            }

            // Cases are tested in order and the first matching page type wins. A page that matches
            // no case and isn't an identification page changes nothing.
            switch (page)
            {
                // HeartRate
                case HeartRate.HeartRateManufacturerPageValue heartRateManufacturerPage:
                    // Heart-rate, cadence and speed manufacturer pages supply only the
                    // manufacturer. Their product-info pages supply only the model and hardware
                    // numbers, so a full identification needs a merge of both.
                    Manufacturer = heartRateManufacturerPage.RawManufacturerId;
                    break;
                case HeartRate.HeartRateProductInfoPageValue heartRateProductInfoPage:
                    // The model number is cast to ushort to fit the ModelNumber property.
                    ModelNumber = (ushort)heartRateProductInfoPage.ProductInfo.ModelNumber;
                    HwNumber = heartRateProductInfoPage.ProductInfo.HwNumber;
                    break;
                
                // FitnessEquipment
                case FitnessEquipment.GeneralFeDataPageValue generalFeDataPageValue:
                    // Heart rate is added only when the general fitness-equipment page actually
                    // reports a value.
                    if (generalFeDataPageValue.HeartRate != null)
                    {
                        SupportedAttributes.Add(SydenorAttribute.HeartRate);
                        SupportedDeviceSourceTypes |= DeviceSourceType.HeartRate;
                    }
                    break;
                case FitnessEquipment.LegacyStationaryBikeFePageValue legacyStationaryBikeFePageValue:
                    if (legacyStationaryBikeFePageValue.Cadence != null)
                    {
                        SupportedAttributes.Add(SydenorAttribute.Cadence);
                        SupportedDeviceSourceTypes |= DeviceSourceType.CyclingCadence;
                    }
                    // Both trainer page kinds mark power and controllability on every page, while
                    // cadence depends on the page carrying a value.
                    SupportedDeviceSourceTypes |= DeviceSourceType.CyclingPower;
                    SupportedDeviceSourceTypes |= DeviceSourceType.CyclingControllable;
                    break;
                case FitnessEquipment.BikeTrainerFePageValue bikeTrainerFePageValue:
                    if (bikeTrainerFePageValue.Cadence != null)
                    {
                        SupportedAttributes.Add(SydenorAttribute.Cadence);
                        SupportedDeviceSourceTypes |= DeviceSourceType.CyclingCadence;
                    }
                    SupportedDeviceSourceTypes |= DeviceSourceType.CyclingPower;
                    SupportedDeviceSourceTypes |= DeviceSourceType.CyclingControllable;
                    break;
                case FitnessEquipment.FeCapabilitiesPageValue feCapabilitiesPageValue:
                    // Each capability flag maps to one command, and the command flags accumulate
                    // with earlier ones.
                    if (feCapabilitiesPageValue.Capabilities.Has(FitnessEquipment.FeCapabilitiesFlags.TargetPowerSupport))
                        SupportedCommands |= CommandType.SetTargetPower;
                    if (feCapabilitiesPageValue.Capabilities.Has(FitnessEquipment.FeCapabilitiesFlags.SimulationModeSupport))
                        SupportedCommands |= CommandType.SetSimParameters;
                    break;
                
                // BikePower
                case BikePower.PowerOnlyMainDataPageValue cyclingMainData:
                    if (cyclingMainData.Cadence != null)
                    {
                        SupportedAttributes.Add(SydenorAttribute.Cadence);
                        SupportedDeviceSourceTypes |= DeviceSourceType.CyclingCadence;
                    }
                    SupportedDeviceSourceTypes |= DeviceSourceType.CyclingPower;
                    break;
                
                case BikePower.WheelTorqueMainDataPageValue wheelTorqueMainData:
                    if (wheelTorqueMainData.Cadence != null)
                    {
                        SupportedAttributes.Add(SydenorAttribute.Cadence);
                        SupportedDeviceSourceTypes |= DeviceSourceType.CyclingCadence;
                    }
                    SupportedDeviceSourceTypes |= DeviceSourceType.CyclingPower;
                    // Wheel-torque power pages also imply speed, unlike the other power pages.
                    SupportedAttributes.Add(SydenorAttribute.Speed);
                    break;

                case BikePower.CrankTorqueMainDataPageValue crankTorqueMainData:
                    if (crankTorqueMainData.Cadence != null)
                    {
                        SupportedAttributes.Add(SydenorAttribute.Cadence);
                        SupportedDeviceSourceTypes |= DeviceSourceType.CyclingCadence;
                    }
                    SupportedDeviceSourceTypes |= DeviceSourceType.CyclingPower;
                    break;

                case BikePower.Ctf.CtfMainDataPageValue ctfMainDataPageValue:
                    // Cadence is added here without a null check, unlike the other power pages.
                    SupportedAttributes.Add(SydenorAttribute.Cadence);
                    SupportedDeviceSourceTypes |= DeviceSourceType.CyclingPower | DeviceSourceType.CyclingCadence;
                    break;
                
                // CrankCadence
                case Cadence.CadenceManufacturerPageValue cadenceManufacturerPage:
                    Manufacturer = cadenceManufacturerPage.RawManufacturerId;
                    break;
                case Cadence.CadenceProductInfoPageValue cadenceProductInfoPage:
                    ModelNumber = (ushort)cadenceProductInfoPage.ProductInfo.ModelNumber;
                    HwNumber = cadenceProductInfoPage.ProductInfo.HwNumber;
                    break;
                
                // Speed
                case Speed.SpeedManufacturerPageValue speedManufacturerPage:
                    Manufacturer = speedManufacturerPage.RawManufacturerId;
                    break;
                case Speed.SpeedProductInfoPageValue speedProductInfoPage:
                    ModelNumber = (ushort)speedProductInfoPage.ProductInfo.ModelNumber;
                    HwNumber = speedProductInfoPage.ProductInfo.HwNumber;
                    break;
                
                default:
                    // The generic identification page fills all three numbers at once, so
                    // SetModelIdentification can succeed from this single page.
                    if (page is ManufacturerIdentificationPageValue manufacturerIdentificationPage)
                    {
                        Manufacturer = manufacturerIdentificationPage.RawManufacturerId;
                        ModelNumber = manufacturerIdentificationPage.RawModelNumber;
                        HwNumber = manufacturerIdentificationPage.RawHwRevision;
                    }

                    break;
            }
        }
    }
}
