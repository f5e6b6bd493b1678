using System;
using System.Collections.Generic;
using System.Linq;
using Sydenor.Backend.Device.Ble.Zwift.Characteristics;
using Sydenor.Backend.Device.Ble.Zwift.Zp;
using PeldaRia.Utils;

namespace Sydenor.Backend.Device.Ble.Zwift
{
    /// <summary>
    /// Zwift trainer state registry, grouped by ZP-page role: <see cref="Config" /> (device-side
    /// control values from TrainerCfgPage/TrainerSimulationParam), <see cref="Live" /> (live metrics
    /// from TrainerNotification), <see cref="Gearing" /> (gear indices), plus the inbound-only
    /// <see cref="Capabilities" /> and <see cref="DeviceInfo" />. Per-device capabilities and the
    /// device information are copied out of DevInfoPage.
    /// </summary>
    public sealed partial class TrainerData
    {
        /// <summary>
        /// Tolerances are in the real units held by Config, not the device's integer units. The
        /// gear ratio is scaled by 10000, so 0.001 is ten raw steps.
        /// </summary>
        private const double GearRatioTolerance = 0.001;
        /// <summary>
        /// 0.01 kg is exactly one raw unit of the ×100 mass encoding, so one raw step of difference
        /// already counts as a change.
        /// </summary>
        private const double WeightTolerance = 0.01;
        private const double WindTolerance = 0.01;
        private const double GradeTolerance = 0.01;
        /// <summary>
        /// Crr is scaled by 100000, so 0.00001 is one raw unit.
        /// </summary>
        private const double CrrTolerance = 0.00001;
        /// <summary>
        /// Cw is scaled by 10000, so 0.0001 is one raw unit.
        /// </summary>
        private const double CwTolerance = 0.0001;

        /// <summary>
        /// Loads the device capabilities and the device information carried by a DevInfoPage.
        /// </summary>
        public void Load(DevInfoPage devInfo)
        {
            if (devInfo == null)
            {
                return;
            }
            // Replaces the whole list rather than merging, so a page with no entries leaves
            // Capabilities empty. Null entries are dropped before wrapping.
            Capabilities = devInfo.DeviceCapabilities
                .Where(entry => entry != null)
                .Select(entry => new ZwiftDeviceCapabilitiesValue(entry))
                .ToList();
            DeviceInfo.Load(devInfo);
        }

        /// <summary>The capabilities of the device at the given Zwift device-type code, if reported.</summary>
        public ZwiftDeviceCapabilitiesValue CapabilitiesFor(Zp.DeviceType deviceType)
        {
            // Returns null when no entry matches. The enum is cast to uint because the stored
            // device type is a raw uint.
            return Capabilities.FirstOrDefault(c => c.DeviceType == (uint)deviceType);
        }

        /// <summary>
        /// Writes the values from a trainer configuration read-back into the device control
        /// <see cref="Config" />. Device fields use the serializer’s native integer units; this
        /// converts them to <see cref="Config" />'s real-world values (seconds, m/s, percent, …) —
        /// the inverse of the control-write conversion. Only non-null members change, so the same
        /// conversion serves <see cref="TrainerCfgPage" /> and <see cref="TrainerSimulationParam" />.
        /// </summary>
        private void ApplyTrainerConfigValues(
            uint? configuredResistance = null,
            uint? ergPower = null,
            uint? averagingWindow = null,
            int? simulatedWind = null,
            int? simulatedGrade = null,
            uint? simulatedRealGearRatio = null,
            uint? simulatedVirtualGearRatio = null,
            uint? simulatedCw = null,
            uint? simulatedWheelDiameter = null,
            uint? simulatedBikeMass = null,
            uint? simulatedRiderMass = null,
            uint? simulatedCrr = null,
            uint? simulatedFrontalArea = null,
            uint? simulatedEBrake = null)
        {
            // Each block applies one field only when it is present, so values that a partial
            // read-back omits keep their earlier value.
            if (configuredResistance is { } resistance)
            {
                Config.Resistance = (int)resistance;
            }
            if (ergPower is { } power)
            {
                Config.ErgPower = (int)power;
            }
            if (averagingWindow is { } window)
            {
                // Milliseconds to seconds, e.g. 3000 gives 3.0.
                Config.AveragingWindow = window / 1000.0;
            }
            if (simulatedWind is { } wind)
            {
                // Signed hundredths of m/s, e.g. -250 gives -2.5 m/s, so a headwind or tailwind
                // sign survives.
                Config.SimulatedWind = wind / 100.0;
            }
            if (simulatedGrade is { } grade)
            {
                // Signed hundredths of a percent, e.g. 450 gives 4.5 %, and -120 gives -1.2 %.
                Config.SimulatedGrade = grade / 100.0;
            }
            if (simulatedRealGearRatio is { } realRatio)
            {
                // Ratio ×10000, e.g. 37000 gives 3.7.
                Config.RealGearRatio = realRatio / 10000.0;
            }
            if (simulatedVirtualGearRatio is { } virtualRatio)
            {
                Config.VirtualGearRatio = virtualRatio / 10000.0;
            }
            if (simulatedCw is { } cw)
            {
                Config.SimulatedCw = cw / 10000.0;
            }
            if (simulatedWheelDiameter is { } wheel)
            {
                Config.SimulatedWheelDiameter = wheel / 10000.0;
            }
            if (simulatedBikeMass is { } bike)
            {
                // Hundredths of a kg, e.g. 7550 gives 75.5 kg.
                Config.SimulatedBikeMass = bike / 100.0;
            }
            if (simulatedRiderMass is { } rider)
            {
                Config.SimulatedRiderMass = rider / 100.0;
            }
            if (simulatedCrr is { } crr)
            {
                // Crr ×100000, e.g. 400 gives 0.004.
                Config.SimulatedCrr = crr / 100000.0;
            }
            if (simulatedFrontalArea is { } frontalArea)
            {
                Config.SimulatedFrontalArea = frontalArea / 10000.0;
            }
            if (simulatedEBrake is { } eBrake)
            {
                Config.SimulatedEBrake = eBrake / 100.0;
            }
        }


        /// <summary>Loads the trainer configuration carried by a TrainerCfgPage.</summary>
        public void Load(TrainerCfgPage page)
        {
            if (page == null)
            {
                return;
            }
            if (page.HasTrainerMode)
            {
                // Mode is set here only, not in ApplyTrainerConfigValues, because
                // TrainerSimulationParam carries no mode.
                Config.Mode = page.TrainerMode;
            }
            ApplyTrainerConfigValues(
                page.HasConfiguredResistance ? page.ConfiguredResistance : null,
                page.HasErgPower ? page.ErgPower : null,
                page.HasAveragingWindow ? page.AveragingWindow : null,
                page.HasSimulatedWind ? page.SimulatedWind : null,
                page.HasSimulatedGrade ? page.SimulatedGrade : null,
                page.HasSimulatedRealGearRatio ? page.SimulatedRealGearRatio : null,
                page.HasSimulatedVirtualGearRatio ? page.SimulatedVirtualGearRatio : null,
                page.HasSimulatedCW ? page.SimulatedCW : null,
                page.HasSimulatedWheelDiameter ? page.SimulatedWheelDiameter : null,
                page.HasSimulatedBikeMass ? page.SimulatedBikeMass : null,
                page.HasSimulatedRiderMass ? page.SimulatedRiderMass : null,
                page.HasSimulatedCRR ? page.SimulatedCRR : null,
                page.HasSimulatedFrontalArea ? page.SimulatedFrontalArea : null,
                page.HasSimulatedEBrake ? page.SimulatedEBrake : null
            );
            if (page.HasHighSpeedDataEnabled)
            {
                Config.HighSpeedDataEnabled = page.HighSpeedDataEnabled;
            }
            if (page.HasErgPowerSmoothingEnabled)
            {
                Config.ErgPowerSmoothingEnabled = page.ErgPowerSmoothingEnabled;
            }
            if (page.HasVirtualShiftingMode)
            {
                Config.VirtualShiftingMode = (int)page.VirtualShiftingMode;
            }
        }

        /// <summary>Loads the trainer configuration carried by a TrainerSimulationParam response.</summary>
        public void Load(TrainerSimulationParam page)
        {
            if (page == null)
            {
                return;
            }
            // Same field mapping as the TrainerCfgPage load, but mode and option switches are left
            // as they are.
            ApplyTrainerConfigValues(
                page.HasConfiguredResistance ? page.ConfiguredResistance : null,
                page.HasErgPower ? page.ErgPower : null,
                page.HasAveragingWindow ? page.AveragingWindow : null,
                page.HasSimulatedWind ? page.SimulatedWind : null,
                page.HasSimulatedGrade ? page.SimulatedGrade : null,
                page.HasSimulatedRealGearRatio ? page.SimulatedRealGearRatio : null,
                page.HasSimulatedVirtualGearRatio ? page.SimulatedVirtualGearRatio : null,
                page.HasSimulatedCW ? page.SimulatedCW : null,
                page.HasSimulatedWheelDiameter ? page.SimulatedWheelDiameter : null,
                page.HasSimulatedBikeMass ? page.SimulatedBikeMass : null,
                page.HasSimulatedRiderMass ? page.SimulatedRiderMass : null,
                page.HasSimulatedCRR ? page.SimulatedCRR : null,
                page.HasSimulatedFrontalArea ? page.SimulatedFrontalArea : null,
                page.HasSimulatedEBrake ? page.SimulatedEBrake : null
            );
        }

        /// <summary>
        /// Loads a standalone <see cref="TrainerOptions" /> read-back: the opt-in switches and the
        /// virtual-shifting mode only, without the mode-dependent simulation inputs of a full
        /// <see cref="TrainerCfgPage" />.
        /// </summary>
        public void Load(TrainerOptions options)
        {
            if (options == null)
            {
                return;
            }
            if (options.HasHighSpeedDataEnabled)
            {
                Config.HighSpeedDataEnabled = options.HighSpeedDataEnabled;
            }
            if (options.HasErgPowerSmoothingEnabled)
            {
                Config.ErgPowerSmoothingEnabled = options.ErgPowerSmoothingEnabled;
            }
            if (options.HasVirtualShiftingMode)
            {
                Config.VirtualShiftingMode = (int)options.VirtualShiftingMode;
            }
        }

        /// <summary>Loads the gear-index ranges carried by a standalone TrainerGearIndexConfigPage.</summary>
        public void Load(TrainerGearIndexConfigPage page)
        {
            if (page == null)
            {
                return;
            }
            // Only present fields are copied, so a page that carries just the position keeps the
            // earlier min/max bounds.
            if (page.HasFrontGearIdx)
            {
                Gearing.FrontGearIndex = (int)page.FrontGearIdx;
            }
            if (page.HasFrontGearIdxMax)
            {
                Gearing.FrontGearIndexMax = (int)page.FrontGearIdxMax;
            }
            if (page.HasFrontGearIdxMin)
            {
                Gearing.FrontGearIndexMin = (int)page.FrontGearIdxMin;
            }
            if (page.HasRearGearIdx)
            {
                Gearing.RearGearIndex = (int)page.RearGearIdx;
            }
            if (page.HasRearGearIdxMax)
            {
                Gearing.RearGearIndexMax = (int)page.RearGearIdxMax;
            }
            if (page.HasRearGearIdxMin)
            {
                Gearing.RearGearIndexMin = (int)page.RearGearIdxMin;
            }
        }

        /// <summary>
        /// Clears the device control and gear-position state. Called when control is lost, so the
        /// next <see cref="Load(TrainerCfgPage)" />/<see cref="Load(TrainerSimulationParam)" />
        /// message repopulates the registry from scratch instead of merging into the dead control
        /// session's values. <see cref="Live" />, <see cref="Capabilities" /> and
        /// <see cref="DeviceInfo" /> are deliberately untouched.
        /// </summary>
        public void ResetControlState()
        {
            // Swapping in a new instance nulls every field, so each Needs*Update check returns
            // true until a read-back arrives.
            Config = new Configuration();
            // Only positions are cleared. The min/max ranges survive, so index conversion keeps
            // working across the reset.
            Gearing.ForgetReportedPosition();
        }

        /// <summary>
        /// Loads the live trainer metrics carried by a TrainerNotification.
        /// Device-side fields use the serializer’s native integer units and are converted here:
        /// speed and wheel speed from hundredths of m/s to m/s, and the calculated real gear
        /// ratio from a ×10000 factor-style integer to its numeric value.
        /// </summary>
        public void Load(TrainerNotification n)
        {
            if (n == null)
            {
                return;
            }
            // These fields are written without a presence check, so a notification without them
            // stores 0 rather than keeping the old value.
            Live.Power = (int)n.Power;
            Live.Cadence = (int)n.Cadence;
            // Hundredths of m/s, e.g. 833 gives 8.33 m/s (about 30 km/h).
            Live.Speed = n.BikeSpeed / 100.0;
            Live.AveragedPower = (int)n.AveragedPower;
            Live.WheelSpeed = n.WheelSpeed / 100.0;
            // Only this field keeps its earlier value when it is absent.
            if (n.HasCalculatedRealGearRatio)
            {
                Live.CalculatedRealGearRatio = n.CalculatedRealGearRatio / 10000.0;
            }
        }

        /// <summary>
        /// True when <paramref name="ratio" /> differs from the last-known virtual gear ratio by at least the tolerance
        /// (or nothing was ever reported). The tolerance keeps a ratio read back with limited precision
        /// from re-triggering the write.
        /// </summary>
        public bool NeedsGearRatioUpdate(double ratio)
        {
            // A null ratio forces a write. Otherwise a difference of 0.001 or more counts as a
            // change, while 0.0009 does not.
            return Config.VirtualGearRatio is not { } current || Math.Abs(current - ratio) >= GearRatioTolerance;
        }

        /// <summary>True when <paramref name="rearIndex" /> differs from the last-known rear gear index (or nothing was ever reported).</summary>
        public bool NeedsGearIndexUpdate(int rearIndex)
        {
            // A null index never equals an int, so this is true until the device reports a
            // position.
            return Gearing.RearGearIndex != rearIndex;
        }

        /// <summary>
        /// True when either gear index differs from the last-known value (or nothing was ever reported).
        /// <paramref name="frontIndex" /> is optional — pass null to compare only the rear index.
        /// </summary>
        public bool NeedsGearIndexUpdate(int rearIndex, int? frontIndex)
        {
            // A null front argument skips the front comparison even if the front position is
            // unknown.
            return NeedsGearIndexUpdate(rearIndex)
                   || (frontIndex.HasValue && Gearing.FrontGearIndex != frontIndex.Value);
        }

        private static bool Differs(double? current, double target, double tolerance)
        {
            // Null means nothing is known yet, so the value is treated as differing. The >= makes
            // a difference exactly equal to the tolerance count as a change.
            return current is not { } value || Math.Abs(value - target) >= tolerance;
        }

        /// <summary>
        /// True when <paramref name="power" /> differs from the last-known ERG power (or nothing was ever reported).
        /// Always true while the device is in SIM mode.
        /// </summary>
        public bool NeedsPowerUpdate(int power)
        {
            // In SIM mode the ERG power must always be resent to leave SIM. When the mode is null,
            // only the power comparison decides.
            return Config.Mode == Zp.TrainerMode.ModeSim || Config.ErgPower != power;
        }

        /// <summary>
        /// True when <paramref name="riderWeightInKg" /> or <paramref name="bikeWeightInKg" /> differ
        /// from the last-known values (or nothing was ever reported). Compared with a small 10 g tolerance
        /// so that float round-tripping doesn’t re-trigger the write.
        /// </summary>
        public bool NeedsWeightUpdate(double riderWeightInKg, double bikeWeightInKg)
        {
            return Differs(Config.SimulatedRiderMass, riderWeightInKg, WeightTolerance)
                   || Differs(Config.SimulatedBikeMass, bikeWeightInKg, WeightTolerance);
        }

        /// <summary>
        /// True when slope-simulation values differ from the last-known ones, or the device is
        /// in ERG mode (the mode itself must be switched first). The per-parameter checks use
        /// tolerances for the same float round-tripping reason as <see cref="NeedsWeightUpdate" />.
        /// </summary>
        public bool NeedsSimUpdate(double windSpeedMps, double slope, double crr, double cw)
        {
            // ERG mode is checked first so that SIM parameters get sent even when the stored
            // values already match.
            return Config.Mode == Zp.TrainerMode.ModeErg
                   || Differs(Config.SimulatedWind, windSpeedMps, WindTolerance)
                   || Differs(Config.SimulatedGrade, slope, GradeTolerance)
                   || Differs(Config.SimulatedCrr, crr, CrrTolerance)
                   || Differs(Config.SimulatedCw, cw, CwTolerance);
        }

        /// <summary>
        /// Highest Zwift protocol version the server supports, taken from the ZCS response to
        /// GetManagedMode. Null until that response arrives. Gates the 2.1 session handling below.
        /// </summary>
        public Version ServerProtocolVersion { get; set; }

        /// <summary>
        /// Compared with &gt;=, so version 2.1 and any later version qualify.
        /// </summary>
        private static readonly Version sessionStaysOpenOnLostControlMinVersion = new Version(2, 1);

        /// <summary>
        /// True when the server promised the 2.1 session model: a regained connection means a
        /// server reset, and control stays open across a transient drop (its Active Mode timeout)
        /// instead of the session being closed.
        /// </summary>
        public bool SessionStaysOpenOnLostControl =>
            ServerProtocolVersion != null && ServerProtocolVersion >= sessionStaysOpenOnLostControlMinVersion;

        /// <summary>Device control values, keyed off <see cref="Zp.TrainerCfgPage" /> and <see cref="Zp.TrainerSimulationParam" />. Values are kept in their real-world units; the wire format is scaled when the pages are loaded.</summary>
        public Configuration Config { get; private set; } = new();

        /// <summary>Gear-index ranges and position reported by the device.</summary>
        public GearIndices Gearing { get; } = new();

        /// <summary>Live metrics reported by the device.</summary>
        public LiveValues Live { get; } = new();

        /// <summary>Device information reported by the device.</summary>
        public DeviceInformation DeviceInfo { get; } = new();

        /// <summary>The trainer's advertised Zwift device capabilities, one entry per device type.</summary>
        public IReadOnlyList<ZwiftDeviceCapabilitiesValue> Capabilities { get; private set; } = Array.Empty<ZwiftDeviceCapabilitiesValue>();

        /// <summary>
        /// Device control values. Real-world units (seconds, m/s, percent, …) — the wire-format
        /// scaling is applied when the pages are loaded.
        /// </summary>
        public sealed class Configuration
        {
            /// <summary>
            /// Null until a TrainerCfgPage with a mode arrives. TrainerSimulationParam never sets
            /// it.
            /// </summary>
            public TrainerMode? Mode { get; set; }

            /// <summary>Configured resistance.</summary>
            public int? Resistance { get; set; }

            /// <summary>ERG-mode target power (watts).</summary>
            public int? ErgPower { get; set; }

            /// <summary>Averaging / smoothing window (seconds).</summary>
            public double? AveragingWindow { get; set; }

            /// <summary>Simulated wind speed (m/s).</summary>
            public double? SimulatedWind { get; set; }

            /// <summary>Simulated road slope (percent).</summary>
            public double? SimulatedGrade { get; set; }

            /// <summary>Real gear ratio (dimensionless, e.g. 3.7 ≈ 37T/10T).</summary>
            public double? RealGearRatio { get; set; }

            /// <summary>
            /// Virtual gear ratio override (dimensionless sprockets ratio). 1.0 = no override.
            /// </summary>
            public double? VirtualGearRatio { get; set; }

            /// <summary>Frontal drag coefficient (Cd × A, m²).</summary>
            public double? SimulatedCw { get; set; }

            /// <summary>Wheel diameter (meters).</summary>
            public double? SimulatedWheelDiameter { get; set; }

            /// <summary>Bike mass (kg).</summary>
            public double? SimulatedBikeMass { get; set; }

            /// <summary>Rider mass (kg).</summary>
            public double? SimulatedRiderMass { get; set; }

            /// <summary>Coefficient of rolling resistance.</summary>
            public double? SimulatedCrr { get; set; }

            /// <summary>Frontal area (m²).</summary>
            public double? SimulatedFrontalArea { get; set; }

            /// <summary>E-brake strength.</summary>
            public double? SimulatedEBrake { get; set; }

            /// <summary>High-speed data notification switch.</summary>
            public bool? HighSpeedDataEnabled { get; set; }

            /// <summary>ERG power smoothing switch.</summary>
            public bool? ErgPowerSmoothingEnabled { get; set; }

            /// <summary>
            /// Configured virtual-shifting mode, kept as its numeric value.
            /// </summary>
            public int? VirtualShiftingMode { get; set; }
        }

        /// <summary>
        /// The device’s current gear-index ranges and position, all carried by the Trainer Gear Index
        /// Config page (or its standalone response). Indices are absolute cassette (rear) / chainring (front) positions — sprocket
        /// number for a cassette.
        /// </summary>
        public sealed class GearIndices
        {
            /// <summary>Index of the current front (chainring) gear. Device reports the absolute chainring position.</summary>
            public int? FrontGearIndex { get; set; }

            /// <summary>Highest reachable absolute front gear index.</summary>
            public int? FrontGearIndexMax { get; set; }

            /// <summary>Lowest reachable absolute front gear index.</summary>
            public int? FrontGearIndexMin { get; set; }

            /// <summary>Index of the current rear (cassette) gear. Device reports the absolute cog (sprocket number for a cassette).</summary>
            public int? RearGearIndex { get; set; }

            /// <summary>Highest reachable absolute rear gear index.</summary>
            public int? RearGearIndexMax { get; set; }

            /// <summary>Lowest reachable absolute rear gear index.</summary>
            public int? RearGearIndexMin { get; set; }

            /// <summary>
            /// Drops the device-reported gear positions back to null, so the next
            /// <see cref="Load(TrainerGearIndexConfigPage)" /> establishes the position
            /// fresh from the device. Called when the session loses control.
            /// </summary>
            public void ForgetReportedPosition()
            {
                // Min and max are deliberately kept, so the app/device index offset stays valid
                // after a reset.
                FrontGearIndex = null;
                RearGearIndex = null;
            }

            /// <summary>True once the device has reported any gear position via the Gear Index Config page.</summary>
            public bool IsReported => FrontGearIndex.HasValue || RearGearIndex.HasValue;

            /// <summary>Total selectable rear gears derived from the range. Null until both bounds are reported.</summary>
            public int? RearGearCount
            {
                get
                {
                    // An inverted range yields null rather than a zero or negative count.
                    if (RearGearIndexMin is not { } min || RearGearIndexMax is not { } max || max < min)
                    {
                        return null;
                    }
                    // Inclusive range, e.g. min 1 and max 12 give 12 gears.
                    return max - min + 1;
                }
            }

            /// <summary>Total selectable front gears derived from the range. Null until both bounds are reported.</summary>
            public int? FrontGearCount
            {
                get
                {
                    if (FrontGearIndexMin is not { } min || FrontGearIndexMax is not { } max || max < min)
                    {
                        return null;
                    }
                    return max - min + 1;
                }
            }

            /// <summary>
            /// A bound that has not been reported is not enforced. With neither bound, the index is
            /// returned unchanged.
            /// </summary>
            public int ClampRear(int index)
            {
                return Clamp(index, RearGearIndexMin, RearGearIndexMax);
            }

            public int ClampFront(int index)
            {
                return Clamp(index, FrontGearIndexMin, FrontGearIndexMax);
            }

            /// <summary>
            /// Converts an app-space rear index (inclusive from zero) to the device's absolute cog position.
            /// With no reported minimum, the lowest position is taken as 1.
            /// </summary>
            public int ToDeviceRearIndex(int appIndex)
            {
                // E.g. min 1 and app index 0 give cog 1. With max 12, app index 15 clamps to 12.
                return ClampRear((RearGearIndexMin ?? 1) + appIndex);
            }

            /// <summary>
            /// Converts a device-reported absolute cog position to the app-space rear index (inclusive from zero).
            /// </summary>
            public int ToAppRearIndex(int deviceIndex)
            {
                // Not clamped to the maximum. Positions below the minimum floor at 0, e.g. min 1
                // and device 0 give 0.
                return Math.Max(0, deviceIndex - (RearGearIndexMin ?? 1));
            }

            /// <summary>
            /// Same offset-and-clamp rule as the rear conversion, using the front range.
            /// </summary>
            public int ToDeviceFrontIndex(int appIndex)
            {
                return ClampFront((FrontGearIndexMin ?? 1) + appIndex);
            }

            /// <summary>
            /// Inverse of ToDeviceFrontIndex. Results below zero are floored at 0.
            /// </summary>
            public int ToAppFrontIndex(int deviceIndex)
            {
                return Math.Max(0, deviceIndex - (FrontGearIndexMin ?? 1));
            }

            private static int Clamp(int index, int? min, int? max)
            {
                // Min is tested first, so an inverted range returns min for low inputs.
                if (min.HasValue && index < min.Value)
                {
                    return min.Value;
                }
                if (max.HasValue && index > max.Value)
                {
                    return max.Value;
                }
                return index;
            }
        }

        /// <summary>Live values from <see cref="TrainerNotification" />, in real-world units.</summary>
        public sealed class LiveValues
        {
            /// <summary>Instantaneous power in watts.</summary>
            public int? Power { get; set; }

            /// <summary>Cadence in RPM.</summary>
            public int? Cadence { get; set; }

            /// <summary>Bike speed in m/s.</summary>
            public double? Speed { get; set; }

            /// <summary>Time-averaged power in watts, over the on-device <see cref="Configuration.AveragingWindow" />.</summary>
            public int? AveragedPower { get; set; }

            /// <summary>Wheel speed in m/s.</summary>
            public double? WheelSpeed { get; set; }

            /// <summary>
            /// The trainer’s instantaneous real drivetrain gear ratio (dimensionless, e.g. 4.34 ≈ 39/9).
            /// Telemetry only; null until the device reports it.
            /// </summary>
            public double? CalculatedRealGearRatio { get; set; }
        }

        /// <summary>
        /// Device information of the connected trainer, carried by <see cref="Zp.DevInfoPage" />.
        /// Null per member until it is received.
        /// </summary>
        public sealed partial class DeviceInformation
        {
            /// <summary>
            /// IDs that are not in this table leave Manufacturer null while ManufacturerId is still
            /// set.
            /// </summary>
            private static readonly IReadOnlyDictionary<uint, string> ManufacturerNames = new Dictionary<uint, string>
            {
                { 1, "Zwift" },
                { 2, "Wahoo" },
                { 3, "Magene" },
                { 4, "Zycle" },
                { 5, "NORRATOR" },
                { 6, "Garmin" },
                { 7, "Van Rysel" },
                { 8, "JetBlack" },
                { 9, "Elite" },
                { 10, "Campagnolo" }
            };

            /// <summary>Manufacturer name, resolved from <see cref="ManufacturerId" /> with the known-ID table above.</summary>
            public string Manufacturer { get; private set; }

            /// <summary>Numeric manufacturer ID reported by the device.</summary>
            public uint? ManufacturerId { get; private set; }

            /// <summary>Device hardware model number — the device <c>ProductId</c>.</summary>
            public string ModelNumber { get; private set; }

            /// <summary>Device serial number.</summary>
            public string SerialNumber { get; private set; }

            /// <summary>Firmware revision (unpacked from the packed <c>SystemFwVersion</c> value into a dotted version).</summary>
            public string FwRevision { get; private set; }

            /// <summary>Hardware revision (from <c>SystemHwRevision</c>). Null when the device omits it.</summary>
            public string HwRevision { get; private set; }

            /// <summary>
            /// Copies the device information carried by an incoming <see cref="DevInfoPage" /> on
            /// top of the existing data: only the fields the page carries are overwritten, and
            /// zero product or manufacturer IDs are skipped. The manufacturer name is resolved from
            /// the ID with the known-ID table. Called from
            /// <see cref="TrainerData.Load(DevInfoPage)" />, which also records the Zwift
            /// capabilities the same page carries.
            /// </summary>
            public void Load(DevInfoPage devInfo)
            {
                if (devInfo == null)
                {
                    return;
                }
                if (devInfo.HasSystemFwVersion)
                {
                    FwRevision = FormatFirmwareVersion(devInfo.SystemFwVersion);
                }
                if (devInfo.HasSystemHwRevision)
                {
                    HwRevision = FormatBytes(devInfo.SystemHwRevision);
                }
                if (devInfo.HasSerialNumber)
                {
                    SerialNumber = FormatText(devInfo.SerialNumber);
                }
                // A zero ID is treated as not reported, so a valid earlier value is never
                // overwritten by 0.
                if (devInfo.HasProductId && devInfo.ProductId != 0)
                {
                    ModelNumber = devInfo.ProductId.ToString();
                }
                if (devInfo.HasManufacturerId && devInfo.ManufacturerId != 0)
                {
                    ManufacturerId = devInfo.ManufacturerId;
                    Manufacturer = ResolveManufacturerName(devInfo.ManufacturerId);
                }
            }

            /// <summary>
            /// Unpacks the trainer's packed 32-bit firmware value into a dotted version: the top byte,
            /// the next byte and the low 16 bits. Falls back to <see cref="FormatBytes" /> if the value
            /// is not the expected 4 bytes.
            /// </summary>
            private static string FormatFirmwareVersion(Google.Protobuf.ByteString version)
            {
                // A 4-byte check guards the unpack, and anything else falls back to generic
                // formatting.
                var bytes = version.ToByteArray();
                if (bytes.Length != 4)
                {
                    return FormatBytes(version);
                }
                var packed = BitConvertHelper.ToUInt32(bytes, 0);
                // Top byte, next byte, then low 16 bits, e.g. 0x0102000A gives "1.2.10". The
                // result depends on the byte order used by BitConvertHelper.
                return $"{(packed >> 24) & 0xFF}.{(packed >> 16) & 0xFF}.{packed & 0xFFFF}";
            }

            /// <summary>
            /// Text form of the value when it has one, else hex of the non-empty bytes.
            /// Null for an empty value.
            /// </summary>
            private static string FormatBytes(Google.Protobuf.ByteString value)
            {
                var text = FormatText(value);
                if (text != null)
                {
                    return text;
                }
                var bytes = value.ToByteArray();
                // An empty value gives null rather than an empty string.
                return bytes.Length != 0 ? bytes.ToHexString() : null;
            }

            /// <summary>
            /// The value as UTF-8 text, without trailing NULs; null when it is empty or is not
            /// printable text.
            /// </summary>
            private static string FormatText(Google.Protobuf.ByteString value)
            {
                if (value == null || value.IsEmpty)
                {
                    return null;
                }
                string text;
                try
                {
                    text = new System.Text.UTF8Encoding(false, true).GetString(value.ToByteArray()).TrimEnd('\0');
                }
                catch (System.ArgumentException)
                {
                    return null;
                }
                return text.Length == 0 || text.Any(char.IsControl) ? null : text;
            }

            /// <summary>Looks up the manufacturer name for a known ID; null for an unknown one.</summary>
            private static string ResolveManufacturerName(uint manufacturerId)
            {
                return ManufacturerNames.GetValueOrDefault(manufacturerId);
            }
        }
    }
}
