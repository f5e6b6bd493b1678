/*
 * Builds DeviceInfo objects from ANT channel advertisements and composes display names for ANT
 * devices. The builder takes its fields straight from AntChannelInfo, and ComposeName falls back
 * from model to manufacturer to a fixed "ANT" label.
 */
using Sydenor.Backend.Device.Ant.Extensions;
using Sydenor.Backend.Device.Ant.Scan;
using NLog;
using PeldaRia.Logging;
using Sydenor.Backend.Settings;

namespace Sydenor.Backend.Device.Ant
{
    public static class AntDeviceInfoHelper
    {
        #region Logging
        private static bool Debug => Log.IsDebugEnabled && (AppConfig.Devices.DebugDeviceAdapter || AppConfig.Devices.DebugAntAdapter);
        private static readonly ILogger Log = SydenorLogger.GetLogger();
        #endregion

        public static DeviceInfo CreateFromAdvInfo(AntChannelInfo advInfo)
        {
            var builder = new DeviceInfo.DeviceInfoBuilder(advInfo.ChannelId)
                .WithName(advInfo.Name)
                .WithManufacturer(advInfo.ModelIdentification?.Manufacturer() ?? advInfo.Manufacturer?.ManufacturerToString())
                .WithAttributes(advInfo.SupportedAttributes)
                .WithSourceTypes(advInfo.SupportedDeviceSourceTypes);
            if (Debug)
            {
                Log.Debug("DeviceInfo CreateFromAdvInfo {ChannelId}, {Device} => Supported: {SourceTypes}, {SupportedAttributes}", 
                    advInfo.ChannelId, advInfo, advInfo.SupportedDeviceSourceTypes, advInfo.SupportedAttributes);
            }
            return builder.Build();
        }

        public static string ComposeName(string model, string manufacturer, ushort deviceNumber)
        {
            // A model that parses as an integer is treated as absent. For example, model "1234",
            // manufacturer "" and device number 5 give "ANT - 5", while model "Neo" gives "Neo -
            // 5".
            if (int.TryParse(model, out _))
            {
                model = null;
            }
            return (model ?? (string.IsNullOrEmpty(manufacturer) ? "ANT" : manufacturer)) + $" - {deviceNumber}";
        }
    }
}
