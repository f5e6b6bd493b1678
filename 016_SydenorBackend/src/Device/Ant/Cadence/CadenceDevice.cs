/*
 * Handles a cadence-only sensor. Each common cadence page feeds a revolution value into a
 * Frequency tracker, and that value times 60 becomes the recorded cadence. Manufacturer, product
 * and battery pages update the device info instead. Manufacturer and product pages are requested
 * from the constructor, gated on whether the stored page values are non-null. UpdateDeviceInfo
 * merges whichever of those pages has arrived and rebuilds DeviceInfo.
 */
using Caliburn.Micro;
using NLog;
using Sydenor.Backend.Device.Ant.Common;
using Sydenor.Backend.Device.Ant.Extensions;
using Sydenor.Backend.Device.Ant.HwInterface;
using Sydenor.Backend.Device.Commands;
using Sydenor.Backend.Settings;
using PeldaRia.Logging;

namespace Sydenor.Backend.Device.Ant.Cadence
{
    public class CadenceDevice : AntDevice
    {
        #region Fields

        /// <summary>
        /// Shared by both page requests in the constructor.
        /// </summary>
        private const int RequestPageRetries = 5;

        private static bool Debug => Log.IsDebugEnabled &&
                                  (AppConfig.Devices.DebugDeviceAdapter || 
                                   AppConfig.Devices.DebugAntAdapter);

        private static bool Info => Log.IsInfoEnabled;

        #endregion

        public double Cadence { get; private set; }

        /// <summary>
        /// Keeps state across pages. Its Value can be NaN, and ProcessPageValue skips recording in
        /// that case.
        /// </summary>
        private readonly Frequency cadenceFrequency = new(0xFFFF, 0xFFFF, 1024);
        /// <summary>
        /// Both stay null until their page arrives. Their non-null state gates the matching page
        /// request and selects the branch in UpdateDeviceInfo.
        /// </summary>
        private CadenceManufacturerPageValue manufacturerInfoPageValue;
        private CadenceProductInfoPageValue productInfoPageValue;

        public CadenceDevice(DeviceInfo info, IDeviceEnvironment settings, IAntHwInterface hwInterface,
            ICommandTransformer commandTransformer, IEventAggregator messenger = null) : base(info, settings,
            hwInterface, commandTransformer, messenger)
        {
            AddPageRequestCommand(new RequestPageCommandWrapper(this,
                CommandFactory.RequestAntPage(RequestPageDataFactory.RequestPage(CadencePage.ManufacturerInfo0X02)),
                () => manufacturerInfoPageValue != null, () =>
                {
                    if (Debug)
                        Log.Debug("Unable to request page: {Manufacturer} on device {ChannelId}", CadencePage.ManufacturerInfo0X02, ChannelId);
                }, RequestPageRetries, true));
            AddPageRequestCommand(new RequestPageCommandWrapper(this,
                CommandFactory.RequestAntPage(RequestPageDataFactory.RequestPage(CadencePage.ProductInfo0X03)),
                () => productInfoPageValue != null, () =>
                {
                    if (Debug)
                        Log.Debug("Unable to request page: {Product} on device {ChannelId}", CadencePage.ProductInfo0X03,
                            ChannelId);
                }, RequestPageRetries, true));
        }

        #region AntDevice

        protected override void ProcessPageValue(BasePageValue pageValue)
        {
            // Cadence is taken from any CommonCadencePageValue before the switch, separately from
            // the info pages handled below.
            if (pageValue is CommonCadencePageValue page)
            {
                cadenceFrequency.AddNew(page.CadenceRevolution);
                var computedCadence = cadenceFrequency.Value;

                if (!double.IsNaN(computedCadence))
                {
                    // The tracked value is scaled by 60, so a value of 1.5 records 90.
                    Cadence = computedCadence * 60;
                    RecordValue(SydenorAttribute.Cadence, Cadence);
                }
            }

            switch (pageValue)
            {
                case CadenceManufacturerPageValue manufacturerPageValue:
                    manufacturerInfoPageValue = manufacturerPageValue;
                    UpdateDeviceInfo();
                    break;
                case CadenceProductInfoPageValue productPageValue:
                    productInfoPageValue = productPageValue;
                    UpdateDeviceInfo();
                    break;
                case CadenceBatteryPageValue batteryPage:
                {
                    // A missing battery level leaves the device info unchanged.
                    if (batteryPage.BatteryStatus.BatteryLevel.HasValue)
                    {
                        DeviceInfoBuilder.WithBatteryLevel(batteryPage.BatteryStatus.BatteryLevel.Value);
                        UpdateDeviceInfo();
                    }

                    break;
                }
            }
        }

        #endregion

        #region Helpers

        private void UpdateDeviceInfo()
        {
            // When manufacturer data is present, model and hardware revision come from the
            // combined ModelIdentification. Without it, the raw product numbers are written as
            // plain strings.
            if (manufacturerInfoPageValue != null)
            {
                DeviceInfoBuilder.WithManufacturer(manufacturerInfoPageValue.Manufacturer);

                // Serial values 0 and 0xFFFF are not written.
                if (manufacturerInfoPageValue.SerialNumber != 0 &&
                    manufacturerInfoPageValue.SerialNumber != 0xFFFF)
                {
                    // The page serial goes into the high 16 bits and the device number is OR-ed
                    // into the low bits. For example, serial 0x0012 with device number 0x0034
                    // gives 0x00120034, which is 1179700.
                    DeviceInfoBuilder.WithSerial(((uint)manufacturerInfoPageValue.SerialNumber << 16 | ChannelId.DeviceNumber).ToString());
                }

                if (productInfoPageValue != null)
                {
                    var identification = new ModelIdentification
                    {
                        RawManufacturerId = manufacturerInfoPageValue.RawManufacturerId,
                        RawModelNumber = productInfoPageValue.ProductInfo.ModelNumber,
                        RawHwRevision = productInfoPageValue.ProductInfo.HwNumber,
                    };
                    DeviceInfoBuilder.WithModel(identification.Model());
                    DeviceInfoBuilder.WithHwRevision(identification.HwRevision());
                    DeviceInfoBuilder.WithSwRevision(productInfoPageValue.ProductInfo.SwNumber.ToString());
                }

                // Rebuilt on every call, so each arriving page refreshes DeviceInfo from whatever
                // the builder holds.
                DeviceInfo = DeviceInfoBuilder.Build();
            }
            else if (productInfoPageValue != null)
            {
                DeviceInfoBuilder.WithModel(productInfoPageValue.ProductInfo.ModelNumber.ToString());
                DeviceInfoBuilder.WithHwRevision(productInfoPageValue.ProductInfo.HwNumber.ToString());
                DeviceInfoBuilder.WithSwRevision(productInfoPageValue.ProductInfo.SwNumber.ToString());
                DeviceInfo = DeviceInfoBuilder.Build();
            }
        }

        /// <summary>
        /// Shared by all instances; Debug and Info read its enabled levels.
        /// </summary>
        private static readonly ILogger Log = SydenorLogger.GetLogger();

        #endregion
    }
}
