/*
 * Derives device capabilities from BLE advertisements. ExtractAttributesAndSources maps advertised
 * service UUIDs to display attributes and DeviceSourceType flags, then lets ZCS service data plus
 * name and manufacturer-data checks add, replace or clear them. CreateFromAdvInfo wraps the result
 * in a DeviceInfo. ReconcileStaleZwiftSources later removes ZCS-mappable flags that a newer
 * advertisement's ZCS data no longer reports. The other helpers classify devices by name, services
 * or manufacturer data; GetTransformerFixType uses them to choose command-transformer fixes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sydenor.Backend.Device.Ble.Scan;
using PeldaRia.Logging;
using PeldaRia.Utils;
using Sydenor.Backend.Device.Ble.Zwift;
using Sydenor.Backend.Device.Ble.Bkool;
using Sydenor.Backend.Device.Logging;
using Sydenor.Backend.Settings;
using Sydenor.Backend.Device.Ble.Cycplus;
using Sydenor.Backend.Device.Commands;

namespace Sydenor.Backend.Device.Ble
{
    public static class BleDeviceInfoHelper
    {
        private static readonly NLog.ILogger Log = SydenorLogger.GetLogger();
        /// <summary>
        /// Fixed when the class is first used, so later changes to the logger level or the config
        /// switch do not affect this helper.
        /// </summary>
        private static readonly bool Debug = Log.IsDebugEnabled && AppConfig.Devices.DebugBleAdapter;

        // Sources we derive from ZCS service data. Only these are ever cleared/replaced from ZCS data.
        private const DeviceSourceType ZcsMappableSourceTypes = DeviceSourceType.CyclingPower
                                                                | DeviceSourceType.HeartRate
                                                                | DeviceSourceType.CyclingCadence
                                                                | DeviceSourceType.CyclingControllable
                                                                | DeviceSourceType.RemoteControl;

        /// <summary>
        /// IsEliteSquare matches this fragment anywhere in the name, ignoring case, and only when
        /// the EliteTrainers service is also present.
        /// </summary>
        private const string EliteSquareNameFragment = "square";

        /// <summary>
        /// Only attributes and source types are derived; the name and manufacturer data are taken
        /// from the advertisement as they are.
        /// </summary>
        public static DeviceInfo CreateFromAdvInfo(BleAdvertisementInfo advInfo)
        {
            var (attributes, sourceTypes) = ExtractAttributesAndSources(advInfo);

            var deviceInfo = new DeviceInfo.DeviceInfoBuilder(advInfo.Peripheral)
                .WithAttributes(attributes)
                .WithSourceTypes(sourceTypes)
                .WithManufacturerData(advInfo.ManufactureData)
                .WithName(advInfo.AdvName)
                .Build();

            if (Debug)
            {
                Log.Debug("DeviceInfo CreateFromAdvInfo [{Device}], {BleInfo}, controllable: {Controllable}, {SupportedAttributes}",
                    advInfo.Peripheral.ToLogObject(), advInfo, deviceInfo.SupportedSourceTypes.HasFlag(DeviceSourceType.CyclingControllable), attributes);
            }

            return deviceInfo;
        }

        public static (IReadOnlyList<SydenorAttribute> attributes, DeviceSourceType sourceTypes)
            ExtractAttributesAndSources(IBleServiceAdvertisementInfo advInfo)
        {
            var attributes = new List<SydenorAttribute>();
            var currentSources = DeviceSourceType.None;

            // A null advertisement or a missing service list gives an empty attribute list and
            // None rather than an exception.
            if (advInfo?.Services == null)
            {
                return (attributes, currentSources);
            }

            // Each matching service family adds an attribute and a flag, so attributes can repeat;
            // for example, Power appears twice for bike and run power services.
            if (advInfo.Services.Intersect(ScanPriorities.HearRateServices).Any())
            {
                attributes.Add(SydenorAttribute.HeartRate);
                currentSources |= DeviceSourceType.HeartRate;
            }

            if (advInfo.Services.Intersect(ScanPriorities.BikePowerServices).Any())
            {
                attributes.Add(SydenorAttribute.Power);
                currentSources |= DeviceSourceType.CyclingPower;
            }

            if (advInfo.Services.Intersect(ScanPriorities.BikeCadenceServices).Any())
            {
                attributes.Add(SydenorAttribute.Cadence);
                currentSources |= DeviceSourceType.CyclingCadence;
            }

            // Not sure if speed and cadence is even worth considering
            if (advInfo.Services.Intersect(ScanPriorities.BikeSpeedServices).Any())
            {
                attributes.Add(SydenorAttribute.Speed);
                // Speed becomes a speed-to-power source only when no real power service was
                // already seen; the Speed attribute is added either way.
                if (!currentSources.HasFlag(DeviceSourceType.CyclingPower))
                {
                    currentSources |= DeviceSourceType.CyclingSpeedToPower;
                }
            }

            // Needs to be after some preceding ifs
            if (advInfo.Services.Intersect(ScanPriorities.BikeControllableService).Any() || IsKickr(advInfo))
            {
                // A name containing "kickr" together with the CyclingPower service also counts as
                // controllable, without the controllable service.
                currentSources |= DeviceSourceType.CyclingControllable;
            }

            // Sources are derived from Zwift's own ZCS service data and are authoritative for
            // slaves of any manufacturer (e.g. Hammerhead Kickr Bolt relayed by Neo 3).
            currentSources = ResolveZwiftSources(advInfo, currentSources, attributes);

            // Ignored devices are wiped completely, including whatever ResolveZwiftSources just
            // set.
            if (IsZwiftIgnoredDevice(advInfo))
            {
                currentSources = DeviceSourceType.None;
                attributes.Clear();
            }

            if (IsEliteSquare(advInfo))
            {
                // Added on top of the device's other sources, unlike the check below, which
                // replaces them all.
                currentSources |= DeviceSourceType.RemoteControl;
            }

            if (IsCycplusBc2(advInfo))
            {
                // The device becomes RemoteControl alone, with no attributes.
                currentSources = DeviceSourceType.RemoteControl;
                attributes.Clear();
            }

            // For 1.0 bkool does not share FTMS services, so enabling controllability in setup will let bkool bike appear on idk page and start sending data to app
            if (IsBkool(advInfo))
            {
                currentSources |= DeviceSourceType.CyclingControllable;
            }

            // We don't have any device simulating running power yet
            if (advInfo.Services.Intersect(ScanPriorities.RunPowerServices).Any())
            {
                // The running checks come after every override above and are never cleared. A
                // device already wiped as ignored or remote-only still gains running flags if it
                // advertises these services.
                attributes.Add(SydenorAttribute.Power);
                currentSources |= DeviceSourceType.RunningPower;
            }

            if (advInfo.Services.Intersect(ScanPriorities.RunCadenceServices).Any())
            {
                attributes.Add(SydenorAttribute.Cadence);
                currentSources |= DeviceSourceType.RunningCadence;
            }

            if (advInfo.Services.Intersect(ScanPriorities.RunSpeedServices).Any())
            {
                attributes.Add(SydenorAttribute.Speed);
                currentSources |= DeviceSourceType.RunningSpeed;
            }

            if (advInfo.Services.Intersect(ScanPriorities.RunControllableService).Any())
            {
                currentSources |= DeviceSourceType.RunningControllable;
            }

            return (attributes, currentSources);
        }

        /// <summary>
        /// The name test ignores case through ToLower; the null checks come first so Contains is
        /// never called on null.
        /// </summary>
        private static bool IsKickr(IBleServiceAdvertisementInfo advInfo)
        {
            return advInfo.AdvName != null &&
                   advInfo.Services != null &&
                   advInfo.AdvName.ToLower().Contains("kickr") &&
                   advInfo.Services.Contains(BleApi.Services.CyclingPower);
        }

        private static DeviceSourceType ResolveZwiftSources(IBleServiceAdvertisementInfo advInfo, DeviceSourceType currentSources, List<SydenorAttribute> attributes)
        {
            // Present ZCS data overrides only the mappable flags. Example:
            // CyclingCadence|CyclingSpeedToPower with ZCS reporting HeartRate becomes
            // CyclingSpeedToPower|HeartRate.
            var zcsSources = GetZcsServiceDataSourceTypes(advInfo);
            if (zcsSources.HasValue)
            {
                currentSources &= ~ZcsMappableSourceTypes;
                // The UUID-derived attributes are kept only when ZCS reports CyclingControllable.
                if (!zcsSources.Value.HasFlag(DeviceSourceType.CyclingControllable))
                {
                    attributes.Clear();
                }

                return currentSources | zcsSources.Value;
            }

            // Without ZCS data, a manufacturer-data type classed as a remote control replaces
            // every source with RemoteControl.
            if (ZwiftUtils.IsRemoteControlDevice(ZwiftUtils.GetDeviceType(advInfo.ManufactureData)))
            {
                attributes.Clear();
                return DeviceSourceType.RemoteControl;
            }

            return currentSources;
        }

        /// <summary>
        /// Drops the ZCS-derived sources that this advertisement's ZCS service data no longer reports.
        /// Returns the accumulated info unchanged when there is no ZCS data or nothing is stale.
        /// </summary>
        public static DeviceInfo ReconcileStaleZwiftSources(DeviceInfo accumulated, IBleServiceAdvertisementInfo advInfo)
        {
            if (accumulated == null)
            {
                return accumulated;
            }

            var configured = accumulated.SupportedSourceTypes & ZcsMappableSourceTypes;
            // Only flags inside the ZCS-mappable mask can ever be stale; other flags are never
            // touched.
            if (configured == DeviceSourceType.None)
            {
                return accumulated; // nothing ZCS-derived has ever been reported
            }

            var zcsSources = GetZcsServiceDataSourceTypes(advInfo);
            if (!zcsSources.HasValue)
            {
                return accumulated; // no ZCS data in this beacon - nothing to reconcile against, keep all
            }

            // Example: accumulated CyclingPower|HeartRate|CyclingSpeedToPower with ZCS reporting
            // CyclingPower gives configured CyclingPower|HeartRate and stale HeartRate, so the
            // result keeps CyclingPower|CyclingSpeedToPower.
            var stale = configured & ~zcsSources.Value;
            if (stale == DeviceSourceType.None)
            {
                return accumulated; // every configured id is still present - no change
            }

            // Callers must use the returned instance; it differs from the input only when
            // something is stale.
            return new DeviceInfo.DeviceInfoBuilder(accumulated)
                .WithSourceTypes(accumulated.SupportedSourceTypes & ~stale)
                .Build();
        }

        private static DeviceSourceType? GetZcsServiceDataSourceTypes(IBleServiceAdvertisementInfo advInfo)
        {
            var serviceData = advInfo?.ServiceData;
            if (serviceData == null || !serviceData.TryGetValue(BleApi.Services.ZwiftV2, out var zcsServiceData)
                || zcsServiceData == null || zcsServiceData.Length == 0)
            {
                // Null means no usable ZCS data and is distinct from a parsed result of None. A
                // missing map, a missing ZwiftV2 entry, and a null or empty payload all return
                // null.
                return null;
            }

            var zcsSources = ZwiftUtils.GetSourceTypesFromZcsServiceData(zcsServiceData);
            // Logs the raw payload in hex with the parsed flags; the null-conditional skips
            // logging whenever Log.Once returns null.
            Log.Once(advInfo.AdvName, BleApi.Services.ZwiftV2)?.Info("ZCS service data [{Device}]: {ZcsBytes} -> {SourceTypes}",
                advInfo.AdvName, zcsServiceData.ToHexString(), zcsSources);
            return zcsSources;
        }

        private static bool IsBkool(IBleServiceAdvertisementInfo advInfo)
        {
            // A name match alone is not enough; the CyclingPower service must also be advertised.
            return advInfo?.Services != null && 
                   advInfo.AdvName != null && 
                   advInfo.Services.Contains(BleApi.Services.CyclingPower) &&
                   advInfo.AdvName.IsBkoolDevice();
        }

        private static bool IsZwiftIgnoredDevice(IBleServiceAdvertisementInfo advInfo)
        {
            // Any single match marks the device as ignored; evaluation stops at the first true,
            // with the ZCS check first.
            return IsZwiftSlaveByZcs(advInfo)
                   || IsZwiftClickV2RightRemoteControl(advInfo)
                   || IsZwiftRidePadRightRemoteControl(advInfo)
                   || IsZwiftPlayRemoteControlObsoleteVersion(advInfo)
                   || IsZwiftPlayRemoteControlLeftNewVersion(advInfo);
        }

        private static bool IsZwiftSlaveByZcs(IBleServiceAdvertisementInfo advInfo)
        {
            var serviceData = advInfo?.ServiceData;
            // Unlike GetZcsServiceDataSourceTypes, this passes a null or empty payload on to
            // ZwiftUtils instead of treating it as absent.
            if (serviceData == null || !serviceData.TryGetValue(BleApi.Services.ZwiftV2, out var zcsServiceData))
            {
                return false;
            }

            return ZwiftUtils.IsZwiftSlaveByZcsServiceData(zcsServiceData);
        }

        private static bool IsZwiftRidePadRightRemoteControl(IBleServiceAdvertisementInfo advInfo)
        {
            return ZwiftUtils.GetDeviceType(advInfo.ManufactureData) == ZwiftDeviceType.RidePadRightRemoteControl;
        }

        private static bool IsZwiftClickV2RightRemoteControl(IBleServiceAdvertisementInfo advInfo)
        {
            return ZwiftUtils.GetDeviceType(advInfo.ManufactureData) == ZwiftDeviceType.ClickV2RightRemoteControl;
        }

        private static bool IsZwiftPlayRemoteControlObsoleteVersion(IBleServiceAdvertisementInfo advInfo)
        {
            var deviceType = ZwiftUtils.GetDeviceType(advInfo.ManufactureData);

            // Both the left and right types are matched here, while the newer-version check below
            // matches only the left one.
            return deviceType == ZwiftDeviceType.PlayRemoteControlLeft || deviceType == ZwiftDeviceType.PlayRemoteControlRight;
        }

        private static bool IsZwiftPlayRemoteControlLeftNewVersion(IBleServiceAdvertisementInfo advInfo)
        {
            return ZwiftUtils.GetDeviceType(advInfo.ManufactureData) == ZwiftDeviceType.PlayRemoteControlFw2Left;
        }

        private static bool IsEliteSquare(string name, bool hasEliteTrainersService)
        {
            // With a null name the lifted int? comparison with 0 is false, so a missing name never
            // matches.
            return hasEliteTrainersService && name?.IndexOf(EliteSquareNameFragment, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        private static bool IsEliteSquare(IBleServiceAdvertisementInfo advInfo)
        {
            // Comparing with true makes a null advertisement or service list count as not having
            // the service.
            return IsEliteSquare(
                advInfo?.AdvName,
                advInfo?.Services?.Contains(BleApi.Services.EliteTrainers) == true);
        }

        internal static bool IsEliteSquare(IDeviceInfo deviceInfo)
        {
            // A stored info must already carry RemoteControl, which ExtractAttributesAndSources
            // adds for matching advertisements.
            return deviceInfo != null &&
                   deviceInfo.SupportedSourceTypes.HasFlag(DeviceSourceType.RemoteControl) &&
                   IsEliteSquare(deviceInfo.Name, deviceInfo.HasService(BleApi.Services.EliteTrainers));
        }

        private static bool IsCycplusBc2(IBleServiceAdvertisementInfo advInfo)
        {
            return CycplusUtils.IsCycplusBc2(advInfo.AdvName, advInfo.Services, advInfo.ManufactureData);
        }

        public static TransformerFixType GetTransformerFixType(DeviceInfo deviceInfo)
        {
            // The fixes are OR-ed independently; a null info gives None because both checks handle
            // null.
            TransformerFixType flags = TransformerFixType.None;

            if (IsZycleOrBkoolWithMinSlopeCap(deviceInfo))
            {
                flags |= TransformerFixType.ZycleSlopeFix;
            }

            if (IsBhFitness(deviceInfo))
            {
                flags |= TransformerFixType.BhSlopeFix;
            }

            return flags;
        }

        private static bool IsZycleOrBkoolWithMinSlopeCap(DeviceInfo deviceInfo)
        {
            if (string.IsNullOrEmpty(deviceInfo?.Name))
            {
                return false;
            }

            return deviceInfo.Name.IsZycleBike() || deviceInfo.Name.IsBkoolBikeV1() || deviceInfo.Name.IsBkoolBikeV2();
        }

        private static bool IsBhFitness(DeviceInfo deviceInfo)
        {
            // A null name becomes empty so every test fails; the prefixes and the substring are
            // compared without regard to case.
            var name = deviceInfo?.Name ?? string.Empty;
            return name.StartsWith("B01_", StringComparison.InvariantCultureIgnoreCase)
                   || name.StartsWith("H9115", StringComparison.InvariantCultureIgnoreCase)
                   || name.StartsWith("H9117", StringComparison.InvariantCultureIgnoreCase)
                   || name.Contains("Xcalibur", StringComparison.InvariantCultureIgnoreCase);
        }
    }
}
