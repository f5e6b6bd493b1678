/*
 * Turns decoded speed-sensor pages into a live Speed value and device metadata. The constructor
 * queues requests for the manufacturer and product pages. ProcessPageValue feeds revolution data
 * from the common pages into speedFrequency, and it stores manufacturer, product and battery data
 * before calling UpdateDeviceInfo. UpdateDeviceInfo rebuilds DeviceInfo from whichever info pages
 * have arrived, so the two pages may come in either order, and a later page refines what an
 * earlier one set.
 */
using Caliburn.Micro;
using Sydenor.Backend.Device.Ant.Common;
using Sydenor.Backend.Device.Ant.Extensions;
using Sydenor.Backend.Device.Ant.HwInterface;
using Sydenor.Backend.Device.Commands;
using Sydenor.Backend.Settings;
using PeldaRia.Logging;

namespace Sydenor.Backend.Device.Ant.Speed
{
    /// <inheritdoc />
    public class SpeedDevice : AntDevice
    {
        /// <summary>
        /// Logger.
        /// </summary>
        private static readonly NLog.ILogger Log = SydenorLogger.GetLogger();

        /// <summary>
        /// At most 5 requests.
        /// </summary>
        private const int RequestPageRetries = 5;

        /// <summary>
        /// Indicates whether the debug parameter is set.
        /// If it's true, devices exchange useful information.
        /// </summary>
        private static bool Debug => Log.IsDebugEnabled &&
                                     (AppConfig.Devices.DebugDeviceAdapter || AppConfig.Devices.DebugAntAdapter);

        /// <summary>
        /// <see cref="SpeedManufacturerPageValue"/>
        /// </summary>
        private SpeedManufacturerPageValue manufacturerInfoPageValue;

        /// <summary>
        /// <see cref="SpeedProductInfoPageValue"/>
        /// </summary>
        private SpeedProductInfoPageValue productInfoPageValue;

        /// <summary>
        /// Revolution speed frequency.
        /// There is room for optimization - we ignore possibility to rest revolution count or timestamp.
        /// </summary>
        private readonly Frequency speedFrequency = new Frequency(65535, 65535, 1024);
        /// <summary>
        /// The speed. Measured in meters per second.
        /// </summary>
        public double Speed { get; private set; }

        /// <inheritdoc />
        public SpeedDevice(DeviceInfo info, IDeviceEnvironment settings, IAntHwInterface hwInterface, ICommandTransformer commandTransformer, IEventAggregator messenger = null) : base(info, settings, hwInterface, commandTransformer, messenger)
        {
            // The predicate reports success once ProcessPageValue has stored a manufacturer page.
            // The failure callback only writes a debug log, so a sensor that never answers still
            // yields speed, just without manufacturer details.
            this.AddPageRequestCommand(new RequestPageCommandWrapper(
                this,
                CommandFactory.RequestAntPage(RequestPageDataFactory.RequestPage(SpeedPage.ManufacturerInfo0X02)),
                () => this.manufacturerInfoPageValue != null,
                () =>
                {
                    if (Debug) Log.Debug("Unable to request page: {Manufacturer} on device {ChannelId}", SpeedPage.ManufacturerInfo0X02, this.ChannelId);
                },
                retriesCount: RequestPageRetries,
                mustBeConnected: true));

            // Same pattern for the product page; success depends on productInfoPageValue being
            // stored.
            this.AddPageRequestCommand(new RequestPageCommandWrapper(
                this,
                CommandFactory.RequestAntPage(RequestPageDataFactory.RequestPage(SpeedPage.ProductInfo0X03)),
                () => this.productInfoPageValue != null,
                () =>
                {
                    if (Debug) Log.Debug("Unable to request page: {Product} on device {ChannelId}", SpeedPage.ProductInfo0X03, this.ChannelId);
                },
                retriesCount: RequestPageRetries,
                mustBeConnected: true));
        }

        protected override void ProcessPageValue(BasePageValue pageValue)
        {
            // Only CommonSpeedPageValue pages (types 0x00, 0x01 and 0x05 in SpeedPageFactory) move
            // the speed. The revolution fields that the base class also parses on info and battery
            // pages are not fed to speedFrequency, and any other page type falls through without
            // effect.
            switch (pageValue)
            {
                case CommonSpeedPageValue commonPageValue:
                    this.speedFrequency.AddNew(commonPageValue.SpeedRevolution);

                    // When the frequency yields NaN, nothing is recorded and Speed keeps its last
                    // value.
                    var speed = this.speedFrequency.Value;
                    if (!double.IsNaN(speed))
                    {
                        // Scales the frequency value by the configured wheel circumference; for
                        // example, a value of 2.0 with a circumference of 2.1 gives a Speed of
                        // 4.2.
                        this.Speed = speed * this.Settings.WheelCircumference;
                        this.RecordValue(SydenorAttribute.Speed, this.Speed);
                    }
                    break;
                case SpeedManufacturerPageValue _manufacturerInfoPageValue:
                    this.manufacturerInfoPageValue = _manufacturerInfoPageValue;
                    this.UpdateDeviceInfo();
                    break;
                case SpeedProductInfoPageValue _productInfoPageValue:
                    this.productInfoPageValue = _productInfoPageValue;
                    this.UpdateDeviceInfo();
                    break;
                // A battery page with no level leaves the builder and DeviceInfo untouched.
                case SpeedBatteryPageValue pageWithBattery:
                    if (pageWithBattery.BatteryStatus.BatteryLevel != null)
                    {
                        this.DeviceInfoBuilder.WithBatteryLevel(pageWithBattery.BatteryStatus.BatteryLevel.Value);
                        this.UpdateDeviceInfo();
                    }
                    break;
            }
        }

        /// <summary>
        /// Updates device info with data received from ANT+ device.
        /// </summary>
        private void UpdateDeviceInfo()
        {
            // With the manufacturer page present, model and hardware revision are resolved through
            // ModelIdentification; without it, the product page's raw numbers are written as
            // decimal strings.
            if (this.manufacturerInfoPageValue is {})
            {
                this.DeviceInfoBuilder.WithManufacturer(this.manufacturerInfoPageValue.Manufacturer);

                // 65535 serial value is considered as invalid
                if (this.manufacturerInfoPageValue.SerialNumber != 0 && this.manufacturerInfoPageValue.SerialNumber != 0xffff)
                {
                    // Puts the 16-bit serial in the upper half and the channel's device number in
                    // the lower half. For example, serial 0x0001 and device number 0x1234 give
                    // 0x00011234, stored as "70196". A serial of 0 or 0xffff is skipped, so no
                    // serial is set.
                    this.DeviceInfoBuilder.WithSerial(((uint)this.manufacturerInfoPageValue.SerialNumber << 16 | (uint)this.ChannelId.DeviceNumber).ToString());
                }

                if (this.productInfoPageValue != null)
                {
                    // Model lookup needs both pages, so it waits until the product page has
                    // arrived; the software revision is the plain SwNumber in both branches.
                    var modelIdentification = new ModelIdentification
                    {
                        RawManufacturerId = this.manufacturerInfoPageValue.RawManufacturerId,
                        RawModelNumber = this.productInfoPageValue.ProductInfo.ModelNumber,
                        RawHwRevision = this.productInfoPageValue.ProductInfo.HwNumber,
                    };

                    this.DeviceInfoBuilder.WithModel(modelIdentification.Model());
                    this.DeviceInfoBuilder.WithHwRevision(modelIdentification.HwRevision());
                    this.DeviceInfoBuilder.WithSwRevision(this.productInfoPageValue.ProductInfo.SwNumber.ToString());
                }

                // The early return keeps the raw-number branch below from overwriting the resolved
                // model.
                this.DeviceInfo = this.DeviceInfoBuilder.Build();
                return;
            }

            // Reached only while no manufacturer page is stored; once one arrives, the branch
            // above replaces these raw values.
            if (this.productInfoPageValue != null)
            {
                this.DeviceInfoBuilder.WithModel(this.productInfoPageValue.ProductInfo.ModelNumber.ToString());
                this.DeviceInfoBuilder.WithHwRevision(this.productInfoPageValue.ProductInfo.HwNumber.ToString());
                this.DeviceInfoBuilder.WithSwRevision(this.productInfoPageValue.ProductInfo.SwNumber.ToString());
                this.DeviceInfo = this.DeviceInfoBuilder.Build();
            }
        }
    }
}
