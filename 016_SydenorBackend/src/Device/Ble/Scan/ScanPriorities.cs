/*
 * Service UUID lists used during scanning, mostly taken directly from BleApiPriorities. Only the
 * controllable bike list is filtered: Cycling Power is removed and the order of the rest is kept.
 * The heart rate list holds just the Heart Rate service. The running lists are marked with
 * ObsoleteRunningMode.
 */
using System;
using System.Linq;

namespace Sydenor.Backend.Device.Ble.Scan
{
    public static class ScanPriorities
    {
        /// <summary>
        /// Cycling Power is dropped here and is still present in BikePowerServices.
        /// </summary>
        public static readonly Guid[] BikeControllableService =
            BleApiPriorities.BikeControllablePriorities.Where(s => s != BleApi.Services.CyclingPower).ToArray();

        public static readonly Guid[] BikePowerServices = BleApiPriorities.BikePowerPriorities;

        public static readonly Guid[] BikeSpeedServices = BleApiPriorities.BikeSpeedPriorities;

        public static readonly Guid[] BikeCadenceServices = BleApiPriorities.BikeCadencePriorities;

        public static readonly Guid[] HearRateServices = {BleApi.Services.HeartRate};

        [Utils.ObsoleteRunningMode]
        public static readonly Guid[] RunControllableService = BleApiPriorities.RunControllablePriorities;

        [Utils.ObsoleteRunningMode]
        public static readonly Guid[] RunPowerServices = BleApiPriorities.RunPowerPriorities;

        [Utils.ObsoleteRunningMode]
        public static readonly Guid[] RunSpeedServices = BleApiPriorities.RunSpeedPriorities;

        [Utils.ObsoleteRunningMode]
        public static readonly Guid[] RunCadenceServices = BleApiPriorities.RunCadencePriorities;
    }
}
