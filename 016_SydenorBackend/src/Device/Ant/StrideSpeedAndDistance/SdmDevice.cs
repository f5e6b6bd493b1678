/*
 * Turns stride-sensor pages into Speed and Cadence values and keeps DeviceInfo in step with what
 * the sensor reports. The constructor queues a capabilities page request. ProcessPageValue routes
 * main data pages to speed, supplementary pages to speed, cadence, location and battery,
 * identification pages to the base class, and the capabilities page to a trimming of supported
 * attributes. CheckConnectedState holds the device out of the connected state until that request
 * is settled, either by the page arriving or by the request giving up.
 */
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using Sydenor.Backend.Device.Ant.HwInterface;
using Sydenor.Backend.Device.Commands;
using PeldaRia.Logging;

namespace Sydenor.Backend.Device.Ant.StrideSpeedAndDistance
{
    /// <inheritdoc />
    public class SdmDevice : AntDevice
    {
        /// <summary>
        /// Logger.
        /// </summary>
        private static readonly NLog.ILogger Log = SydenorLogger.GetLogger();

        /// <summary>
        /// If set to <c>true</c>, whole capabilities data are read.
        /// </summary>
        private bool capabilitiesRead;
        /// <summary>
        /// Whether <see cref="SdmCapabilitiesPageValue"/> was ignored.
        /// </summary>
        private bool capabilitiesPageIgnored;

        /// <summary>
        /// Provides <see cref="Cadence"/> calculation.
        /// </summary>
        private readonly RunningCadenceHelper cadenceHelper;

        /// <summary>
        /// The cadence. Measured in revolutions per minute.
        /// </summary>
        public double Cadence { get; private set; }
        /// <summary>
        /// The speed. Measured in meters per second.
        /// </summary>
        public double Speed { get; private set; }

        /// <inheritdoc />
        public SdmDevice(DeviceInfo info, IDeviceEnvironment settings, IAntHwInterface hwInterface, ICommandTransformer commandTransformer, IEventAggregator messenger = null) : base(info, settings, hwInterface, commandTransformer, messenger)
        {
            this.cadenceHelper = new RunningCadenceHelper();

            // The predicate reads capabilitiesRead, which ProcessCapabilitiesPageValue sets. On
            // failure, the callback sets capabilitiesPageIgnored so the device can still connect
            // with every attribute left as supported.
            this.AddPageRequestCommand(new RequestPageCommandWrapper(
                this,
                CommandFactory.RequestAntPage(RequestPageDataFactory.RequestPage(SdmPage.Capabilities0X16)),
                () => this.capabilitiesRead,
                () =>
                {
                    Log.Debug("Unable to request page {Capabilities} on {ChannelId}, all fields should be supported", SdmPage.Capabilities0X16, this.ChannelId);
                    this.capabilitiesPageIgnored = true;
                },
                retriesCount: 6));
        }

        /// <inheritdoc />
        protected override void ProcessPageValue(BasePageValue pageValue)
        {
            switch (pageValue)
            {
                // Main data pages only refresh speed; cadence comes solely from supplementary
                // pages.
                case SdmMainDataPageValue sdmMain:
                    this.Speed = sdmMain.Speed;
                    this.RecordValue(SydenorAttribute.Speed, this.Speed);
                    break;
                case SdmBaseSupplementaryPageValue sdmBaseSupplementary:
                    this.ProcessBaseSupplementaryPageValue(sdmBaseSupplementary);
                    break;
                // Identification pages go to the base handler, which this override otherwise
                // bypasses; any page not matched here is dropped.
                case ManufacturerIdentificationPageValue _:
                case ProductInformationPageValue _:
                    base.ProcessPageValue(pageValue);
                    break;
                case SdmCapabilitiesPageValue capabilities:
                    this.ProcessCapabilitiesPageValue(capabilities);
                    break;
                default:
                    return;
            }
        }

        /// <inheritdoc />
        protected override bool CheckConnectedState()
        {
            // Needs both the base check and one of the two capabilities flags, so a sensor that
            // never sends capabilities stays unconnected until the failure callback sets
            // capabilitiesPageIgnored.
            return base.CheckConnectedState()
                   && (this.capabilitiesRead || this.capabilitiesPageIgnored);
        }

        #region PageProcessors
        /// <summary>
        /// Processes <see cref="SdmBaseSupplementaryPageValue"/>.
        /// </summary>
        /// <param name="pageValue"></param>
        private void ProcessBaseSupplementaryPageValue(SdmBaseSupplementaryPageValue pageValue)
        {
            this.Speed = pageValue.Speed;
            this.RecordValue(SydenorAttribute.Speed, this.Speed);

            // Cadence is converted by cadenceHelper, the single instance created in the
            // constructor and reused for every page.
            this.Cadence = this.cadenceHelper.GetCadence(pageValue.Cadence);
            this.RecordValue(SydenorAttribute.Cadence, this.Cadence);

            // Every supplementary page rebuilds DeviceInfo with the translated sensor location and
            // the reported battery level.
            this.DeviceInfo = DeviceInfoBuilder.WithLocation(SdmStatusEnumToString.ToString(pageValue.SensorLocation))
                .WithBatteryLevel(pageValue.BatteryLevel)
                .Build();
        }

        /// <summary>
        /// Processes <see cref="SdmCapabilitiesPageValue"/>.
        /// </summary>
        /// <param name="sdmCapabilitiesPageValue"></param>
        private void ProcessCapabilitiesPageValue(SdmCapabilitiesPageValue sdmCapabilitiesPageValue)
        {
            // Set first, so the request predicate reports success whatever capability flags this
            // page holds.
            this.capabilitiesRead = true;
            // ToList copies the attributes, so the removals below leave the current DeviceInfo's
            // collection alone until the rebuilt one replaces it.
            var supportedAttributes = this.DeviceInfo.SupportedAttributes.ToList();
            var supportedSourceTypes = this.DeviceInfo.SupportedSourceTypes;

            DeviceInfoBuilder.WithName(this.DeviceInfo.Name)
                .WithManufacturer(this.DeviceInfo.Manufacturer)
                .WithSourceTypes(this.DeviceInfo.SupportedSourceTypes);

            // A missing flag removes both the attribute and its source-type bit. For example, a
            // page with only the Speed flag drops Cadence and clears RunningCadence, while speed
            // stays supported.
            if (!sdmCapabilitiesPageValue.Capabilities.HasFlag(SdmCapabilitiesFlags.Cadence))
            {
                supportedAttributes.Remove(SydenorAttribute.Cadence);
                supportedSourceTypes &= ~DeviceSourceType.RunningCadence;
            }

            if (!sdmCapabilitiesPageValue.Capabilities.HasFlag(SdmCapabilitiesFlags.Speed))
            {
                supportedAttributes.Remove(SydenorAttribute.Speed);
                supportedSourceTypes &= ~DeviceSourceType.RunningSpeed;
            }

            // Replaces the source types set above with the trimmed value before the build.
            this.DeviceInfo = DeviceInfoBuilder.WithAttributes(supportedAttributes)
                .WithSourceTypes(supportedSourceTypes)
                .Build();
        }
        #endregion
    }
}
