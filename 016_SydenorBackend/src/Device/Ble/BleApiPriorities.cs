/*
 * Resolves, for each kind of data source, an ordered list of BLE service GUIDs, taken either from
 * a built-in default array or from a configuration string. The static constructor runs once before
 * first use. For each configurable kind it reads the matching AppConfig.Devices string, keeps the
 * default when that string is null or empty, and otherwise parses it with FromConfig. FromConfig
 * turns each token into a GUID through FromName, a literal GUID or the "all" keyword, which pulls
 * in GetDefaultPrioritiesForType. The lookup methods then hand out these resolved arrays, and
 * LogPriorities reports the overridden ones.
 */
#nullable enable

using System;
using System.Collections.Generic;
using System.Linq;
using Sydenor.Backend.Device.Ble.Extension;
using Sydenor.Backend.Settings;
using Sydenor.Backend.Utils;
using PeldaRia.Logging;

namespace Sydenor.Backend.Device.Ble
{
    public static class BleApiPriorities
    {
        /// <summary>
        /// These are the short names accepted in configuration strings. FromName compares them
        /// after trimming and lowercasing the input, so "FTMS" and " ftms" both match. Two of them,
        /// "power" and "wahoo", resolve to the same cycling power service.
        /// </summary>
        private const string FtmsPriorityString        = "ftms";
        private const string HrmPriorityString         = "hrm";
        private const string CscPriorityString         = "csc";
        private const string RscPriorityString         = "rsc";
        private const string CyclingPowerPriorityString = "power";
        private const string CycleOpsPriorityString    = "cycleops";
        private const string ElitePriorityString       = "elite";
        private const string GymConnectPriorityString  = "gymconnect";
        private const string TacxPriorityString        = "tacx";
        private const string TechnoGymPriorityString   = "technogym";
        private const string WahooPriorityString       = "wahoo";
        private const string WattbikeAtomPriorityString  = "atom";
        private const string WattbikeAtomXPriorityString = "atomx";
        private const string ZwiftPriorityV1String     = "zwiftv1";
        private const string ZwiftPriorityV2String     = "zwiftv2";

        /// <summary>
        /// Default arrays are handed out as they are, both as fallbacks for the resolved properties
        /// and from GetDefaultPrioritiesForType, so every caller shares the same instances.
        /// Readonly only fixes the reference, so writing into an element would change the list for
        /// every later lookup.
        /// </summary>
        public static readonly Guid[] DefaultBikeCadencePriorities = {
            BleApi.Services.ZwiftV1,
            BleApi.Services.ZwiftV2,
            BleApi.Services.FitnessMachine,
            BleApi.Services.Csc,
            BleApi.Services.CyclingPower,
            BleApi.Services.TacxFec
        };

        public static readonly Guid[] DefaultBikeControllablePriorities = {
            BleApi.Services.ZwiftV1,
            BleApi.Services.ZwiftV2,
            BleApi.Services.TechnoGymSt,
            BleApi.Services.TacxFec,
            BleApi.Services.FitnessMachine,
            BleApi.Services.EliteTrainers,
            BleApi.Services.Norrator,
            BleApi.Services.CycleOps,
            BleApi.Services.WattbikeAtom,
            BleApi.Services.WattbikeAtomX,
            BleApi.Services.Bkool,
            BleApi.Services.CyclingPower
        };

        public static readonly Guid[] DefaultBikePowerPriorities = {
            BleApi.Services.ZwiftV1,
            BleApi.Services.ZwiftV2,
            BleApi.Services.CyclingPower,
            BleApi.Services.FitnessMachine,
            BleApi.Services.Bkool,
            BleApi.Services.TacxFec
        };

        public static readonly Guid[] DefaultBikeSpeedPriorities = {
            BleApi.Services.ZwiftV1,
            BleApi.Services.ZwiftV2,
            BleApi.Services.FitnessMachine,
            BleApi.Services.TacxFec,
            BleApi.Services.Csc,
            BleApi.Services.CyclingPower
        };

        public static readonly Guid[] DefaultHeartRatePriorities = {
            BleApi.Services.HeartRate,
            BleApi.Services.FitnessMachine,
        };

        public static readonly Guid[] DefaultRemoteControlPriorities = {
            BleApi.Services.ZwiftV1,
            BleApi.Services.ZwiftV2,
            BleApi.Services.EliteTrainers,
            BleApi.Services.WahooStearingAndBreaking,
            BleApi.Services.CycplusBc2
        };

        public static readonly Guid[] DefaultRunCadencePriorities = {
            BleApi.Services.Rsc
        };

        public static readonly Guid[] DefaultRunSpeedPriorities = {
            BleApi.Services.Rsc
        };

        /// <summary>
        /// Running power and running control default to empty arrays. Unless they are configured,
        /// these lookups return no services, and an "all" token for these types adds nothing.
        /// </summary>
        public static readonly Guid[] DefaultRunPowerPriorities = Array.Empty<Guid>();

        public static readonly Guid[] DefaultRunControllablePriorities = Array.Empty<Guid>();

        /// <summary>
        /// Each resolved list is assigned exactly once, by the static constructor. It holds either
        /// the default array itself or a fresh array from FromConfig.
        /// </summary>
        public static Guid[] BikeCadencePriorities { get; }

        public static Guid[] BikeControllablePriorities { get; }

        public static Guid[] BikePowerPriorities { get; }

        public static Guid[] BikeSpeedPriorities { get; }

        public static Guid[] HeartRatePriorities { get; }

        public static Guid[] RemoteControlPriorities { get; }

        [ObsoleteRunningMode]
        public static Guid[] RunCadencePriorities { get; }

        [ObsoleteRunningMode]
        public static Guid[] RunControllablePriorities { get; }

        [ObsoleteRunningMode]
        public static Guid[] RunPowerPriorities { get; }

        [ObsoleteRunningMode]
        public static Guid[] RunSpeedPriorities { get; }

        private static NLog.ILogger Log { get; } = SydenorLogger.GetLogger();
        /// <summary>
        /// Priority debug logging needs both the logger's debug level and the BLE adapter debug
        /// flag in the device settings.
        /// </summary>
        private static bool Debug => Log.IsDebugEnabled && AppConfig.Devices.DebugBleAdapter;

        /// <summary>
        /// Runs once, before the first access to any member, so configuration changes made later
        /// are not picked up. Each kind passes its own DeviceSourceType to FromConfig so that an
        /// "all" token expands to that kind's defaults. LogPriorities comes last because it reads
        /// the assigned properties.
        /// </summary>
        static BleApiPriorities()
        {
            BikeCadencePriorities = string.IsNullOrEmpty(AppConfig.Devices.BleBikeCadencePriorities)
                ? DefaultBikeCadencePriorities
                : FromConfig(AppConfig.Devices.BleBikeCadencePriorities, DeviceSourceType.CyclingCadence);

            BikeControllablePriorities = string.IsNullOrEmpty(AppConfig.Devices.BleBikeControllablePriorities)
                ? DefaultBikeControllablePriorities
                : FromConfig(AppConfig.Devices.BleBikeControllablePriorities, DeviceSourceType.CyclingControllable);

            BikePowerPriorities = string.IsNullOrEmpty(AppConfig.Devices.BleBikePowerPriorities)
                ? DefaultBikePowerPriorities
                : FromConfig(AppConfig.Devices.BleBikePowerPriorities, DeviceSourceType.CyclingPower);

            // Speed uses the CyclingSpeedToPower source type, matching GetPrioritiesForSourceType
            // and GetDefaultPrioritiesForType, so "all" here expands to the bike speed defaults.
            BikeSpeedPriorities = string.IsNullOrEmpty(AppConfig.Devices.BleBikeSpeedPriorities)
                ? DefaultBikeSpeedPriorities
                : FromConfig(AppConfig.Devices.BleBikeSpeedPriorities, DeviceSourceType.CyclingSpeedToPower);

            HeartRatePriorities = string.IsNullOrEmpty(AppConfig.Devices.BleHeartRatePriorities)
                ? DefaultHeartRatePriorities
                : FromConfig(AppConfig.Devices.BleHeartRatePriorities, DeviceSourceType.HeartRate);

            // Remote control has no configuration string and always uses the default list.
            RemoteControlPriorities = DefaultRemoteControlPriorities;

            RunCadencePriorities = string.IsNullOrEmpty(AppConfig.Devices.BleRunCadencePriorities)
                ? DefaultRunCadencePriorities
                : FromConfig(AppConfig.Devices.BleRunCadencePriorities, DeviceSourceType.RunningCadence);

            RunControllablePriorities = string.IsNullOrEmpty(AppConfig.Devices.BleRunControllablePriorities)
                ? DefaultRunControllablePriorities
                : FromConfig(AppConfig.Devices.BleRunControllablePriorities, DeviceSourceType.RunningControllable);

            RunPowerPriorities = string.IsNullOrEmpty(AppConfig.Devices.BleRunPowerPriorities)
                ? DefaultRunPowerPriorities
                : FromConfig(AppConfig.Devices.BleRunPowerPriorities, DeviceSourceType.RunningPower);

            RunSpeedPriorities = string.IsNullOrEmpty(AppConfig.Devices.BleRunSpeedPriorities)
                ? DefaultRunSpeedPriorities
                : FromConfig(AppConfig.Devices.BleRunSpeedPriorities, DeviceSourceType.RunningSpeed);
            
            LogPriorities();
        }

        /// <summary>
        /// Parses a token list into distinct GUIDs, keeping the order in which they are first seen.
        /// Tokens are split on semicolons, commas and spaces, then trimmed and lowercased. Empty
        /// tokens, such as the one between the comma and the space in "ftms, hrm", are skipped. For
        /// example, "tacx;ftms;tacx" yields TacxFec then FitnessMachine, and the second "tacx" is
        /// dropped as a duplicate.
        /// </summary>
        public static Guid[] FromConfig(string config, DeviceSourceType? type = null)
        {
            // A null or empty string yields an empty array, not the defaults; the static
            // constructor checks for that case itself before calling.
            if (string.IsNullOrEmpty(config))
            {
                return Array.Empty<Guid>();
            }

            var result = new List<Guid>();
            foreach (var serviceName in config.Split(new[] { ';', ',', ' ' }).Select(s => s.Trim().ToLower()))
            {
                if (string.IsNullOrEmpty(serviceName))
                {
                    continue;
                }

                // "all" appends, in their own order, the defaults for the given type that are not
                // yet present, and the break ends the loop so that tokens after it are ignored.
                // For CyclingPower, "ftms,all,hrm" gives FitnessMachine, ZwiftV1, ZwiftV2,
                // CyclingPower, Bkool, TacxFec, and "hrm" is never read.
                if (serviceName.Equals("all"))
                {
                    // Without a type, the error is logged and the token falls through. FromName
                    // returns null for "all" and the Guid parse fails and is swallowed, so the
                    // token adds nothing and parsing continues.
                    if (!type.HasValue)
                    {
                        Log.Error("DeviceSourceType for all not specified");
                    }
                    else
                    {
                        foreach (var defaultPriority in GetDefaultPrioritiesForType(type.Value))
                        {
                            if (!result.Contains(defaultPriority))
                            {
                                result.Add(defaultPriority);
                            }
                        }

                        break;
                    }
                }

                // Known short names are tried first; anything else is tried as GUID text before
                // being dropped.
                Guid? guid = FromName(serviceName);
                if (guid != null)
                {
                    if (!result.Contains((Guid)guid))
                    {
                        result.Add((Guid)guid);
                    }
                }
                else
                {
                    try
                    {
                        // The Guid constructor accepts its standard text formats, and because the
                        // token was lowercased, hex digit case does not matter. Text that fails to
                        // parse is skipped with no log entry.
                        guid = new Guid(serviceName);
                        if (!result.Contains((Guid)guid))
                        {
                            result.Add((Guid)guid);
                        }
                    }
                    catch (Exception)
                    {
                        // ignore
                    }
                }
            }            
            return result.ToArray();
        }

        /// <summary>
        /// Maps one short name to its service GUID. It trims and lowercases its own input, so
        /// callers need not normalize it, but the argument must not be null because Trim is called
        /// on it.
        /// </summary>
        public static Guid? FromName(string service)
        {
            switch (service.Trim().ToLower())
            {
                case FtmsPriorityString:        return BleApi.Services.FitnessMachine;
                case CycleOpsPriorityString:    return BleApi.Services.CycleOps;
                case GymConnectPriorityString:  return BleApi.Services.GymConnect;
                case ElitePriorityString:       return BleApi.Services.EliteTrainers;
                case TacxPriorityString:        return BleApi.Services.TacxFec;
                case TechnoGymPriorityString:   return BleApi.Services.TechnoGymSt;
                case WattbikeAtomPriorityString: return BleApi.Services.WattbikeAtom;
                case WattbikeAtomXPriorityString: return BleApi.Services.WattbikeAtomX;

                case HrmPriorityString:          return BleApi.Services.HeartRate;
                case CscPriorityString:          return BleApi.Services.Csc;
                case RscPriorityString:          return BleApi.Services.Rsc;

                // Note: Favor cycling power over wahoo as it can also provide cadence
                case CyclingPowerPriorityString:
                case WahooPriorityString:        return BleApi.Services.CyclingPower;

                case ZwiftPriorityV1String:      return BleApi.Services.ZwiftV1;
                case ZwiftPriorityV2String:      return BleApi.Services.ZwiftV2;
                // Unknown names, including "all", return null, and FromConfig then tries parsing
                // the token as a GUID.
                default:
                    return null;
            }
        }

        /// <summary>
        /// Covers only four attributes and returns the bike lists for them, never the running ones.
        /// Every other attribute gets an empty array.
        /// </summary>
        public static Guid[] GetPrioritiesForAttribute(SydenorAttribute type)
        {
            switch (type)
            {
                case SydenorAttribute.Power:        return BikePowerPriorities;
                case SydenorAttribute.Speed:        return BikeSpeedPriorities;
                case SydenorAttribute.Cadence:      return BikeCadencePriorities;
                case SydenorAttribute.HeartRate:    return HeartRatePriorities;

                default:
                    return Array.Empty<Guid>();
            }
        }

        /// <summary>
        /// Returns the resolved list for the type, so it reflects any configuration override.
        /// Unlisted types get an empty array, whereas GetDefaultPrioritiesForType throws for them.
        /// </summary>
        public static Guid[] GetPrioritiesForSourceType(DeviceSourceType type)
        {
            switch (type)
            {
                case DeviceSourceType.CyclingPower:         return BikePowerPriorities;
                case DeviceSourceType.CyclingSpeedToPower:  return BikeSpeedPriorities;
                case DeviceSourceType.HeartRate:            return HeartRatePriorities;
                case DeviceSourceType.CyclingCadence:       return BikeCadencePriorities;
                case DeviceSourceType.CyclingControllable:  return BikeControllablePriorities;

                case DeviceSourceType.RunningPower:         return RunPowerPriorities;
                case DeviceSourceType.RunningSpeed:         return RunSpeedPriorities;
                case DeviceSourceType.RunningCadence:       return RunCadencePriorities;
                case DeviceSourceType.RunningControllable:  return RunControllablePriorities;

                case DeviceSourceType.RemoteControl:        return RemoteControlPriorities;
                default:
                    return Array.Empty<Guid>();
            }
        }

        /// <summary>
        /// Returns the built-in list regardless of configuration. FromConfig calls this when it
        /// meets "all", so an unlisted type passed there surfaces as an ArgumentOutOfRangeException
        /// from FromConfig.
        /// </summary>
        public static Guid[] GetDefaultPrioritiesForType(DeviceSourceType type)
        {
            switch (type)
            {
                case DeviceSourceType.CyclingPower:         return DefaultBikePowerPriorities;
                case DeviceSourceType.CyclingSpeedToPower:  return DefaultBikeSpeedPriorities;
                case DeviceSourceType.CyclingCadence:       return DefaultBikeCadencePriorities;
                case DeviceSourceType.CyclingControllable:  return DefaultBikeControllablePriorities;
                case DeviceSourceType.HeartRate:            return DefaultHeartRatePriorities;

                case DeviceSourceType.RunningPower:         return DefaultRunPowerPriorities;
                case DeviceSourceType.RunningSpeed:         return DefaultRunSpeedPriorities;
                case DeviceSourceType.RunningCadence:       return DefaultRunCadencePriorities;
                case DeviceSourceType.RunningControllable:  return DefaultRunControllablePriorities;

                case DeviceSourceType.RemoteControl:        return DefaultRemoteControlPriorities;
                default:
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }
        }

        /// <summary>
        /// Logs only the lists overridden by configuration, using the same emptiness test as the
        /// static constructor. Lists left at their defaults, and the remote control list, are never
        /// logged.
        /// </summary>
        private static void LogPriorities()
        {
            // Returning early skips building the GUID projections when debug output would be
            // discarded.
            if (!Debug) return;

            if (!string.IsNullOrEmpty(AppConfig.Devices.BleBikeControllablePriorities))
            {
                Log.Debug("{PrioritiesName}: {Priorities}", nameof(BikeControllablePriorities), BikeControllablePriorities.Select(guid => guid.ToLogString()));
            }

            if (!string.IsNullOrEmpty(AppConfig.Devices.BleBikePowerPriorities))
            {
                Log.Debug("{PrioritiesName}: {Priorities}", nameof(BikePowerPriorities), BikePowerPriorities.Select(guid => guid.ToLogString()));
            }

            if (!string.IsNullOrEmpty(AppConfig.Devices.BleBikeCadencePriorities))
            {
                Log.Debug("{PrioritiesName}: {Priorities}", nameof(BikeCadencePriorities), BikeCadencePriorities.Select(guid => guid.ToLogString()));
            }

            if (!string.IsNullOrEmpty(AppConfig.Devices.BleBikeSpeedPriorities))
            {
                Log.Debug("{PrioritiesName}: {Priorities}", nameof(BikeSpeedPriorities), BikeSpeedPriorities.Select(guid => guid.ToLogString()));
            }

            if (!string.IsNullOrEmpty(AppConfig.Devices.BleHeartRatePriorities))
            {
                Log.Debug("{PrioritiesName}: {Priorities}", nameof(HeartRatePriorities), HeartRatePriorities.Select(guid => guid.ToLogString()));
            }

            if (!string.IsNullOrEmpty(AppConfig.Devices.BleRunControllablePriorities))
            {
                Log.Debug("{PrioritiesName}: {Priorities}", nameof(RunControllablePriorities), RunControllablePriorities.Select(guid => guid.ToLogString()));
            }

            if (!string.IsNullOrEmpty(AppConfig.Devices.BleRunPowerPriorities))
            {
                Log.Debug("{PrioritiesName}: {Priorities}", nameof(RunPowerPriorities), RunPowerPriorities.Select(guid => guid.ToLogString()));
            }

            if (!string.IsNullOrEmpty(AppConfig.Devices.BleRunCadencePriorities))
            {
                Log.Debug("{PrioritiesName}: {Priorities}", nameof(RunCadencePriorities), RunCadencePriorities.Select(guid => guid.ToLogString()));
            }

            if (!string.IsNullOrEmpty(AppConfig.Devices.BleRunSpeedPriorities))
            {
                Log.Debug("{PrioritiesName}: {Priorities}", nameof(RunSpeedPriorities), RunSpeedPriorities.Select(guid => guid.ToLogString()));
            }
        }
    }
}
