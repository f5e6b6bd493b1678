/*
 * Turns decoded bike power pages into recorded cadence, power, speed and power balance.
 * ProcessPageValue sends each page to a handler. Torque and accumulated-power pages feed
 * computation objects that keep state between pages. The priority helpers decide which source may
 * record: for power the order is wheel torque, then crank torque, then accumulated power, then
 * instant power. CTF pages go to a CtfDevice created on first use, whose callback records values.
 * Manufacturer and product pages are requested from the constructor.
 */
using Caliburn.Micro;
using NLog;
using Sydenor.Backend.Device.Ant.BikePower.Ctf;
using Sydenor.Backend.Device.Ant.Common;
using Sydenor.Backend.Device.Ant.HwInterface;
using Sydenor.Backend.Device.Commands;
using Sydenor.Backend.Settings;
using PeldaRia.Logging;

namespace Sydenor.Backend.Device.Ant.BikePower
{
    public class BikePowerDevice : AntDevice
    {
        #region Fields

        /// <summary>
        /// These computations keep state across pages, so each one must see every page of its kind.
        /// The priority helpers check whether their Power and Cadence are non-null.
        /// </summary>
        private readonly CrankTorqueComputation crankTorque = new();
        private readonly AccumulatedPowerComputation accPower = new();
        /// <summary>
        /// This field is assigned in the constructor because it needs the device settings.
        /// </summary>
        private readonly WheelTorqueComputation wheelTorque;
        private CtfDevice ctfDevice;
        /// <summary>
        /// Holds the latest wheel and crank torque pages so the cadence priority check can tell
        /// whether a preferred source reported cadence; each stays null until its first page
        /// arrives.
        /// </summary>
        private WheelTorqueMainDataPageValue wheelTorqueMainDataPageValue = null;
        private CrankTorqueMainDataPageValue crankTorqueMainDataPageValue = null;
        
        /// <summary>
        /// Both auto-zero support pages and general calibration responses overwrite these, and the
        /// last page received wins.
        /// </summary>
        private bool supportsAutoZero = false;
        private bool autoZeroOn = false;
        
        /// <summary>
        /// ProcessPageValue sets these flags, and the first lambdas passed to the page-request
        /// commands in the constructor read them.
        /// </summary>
        private bool manufacturerRead = false;
        private bool productRead = false;

        /// <summary>
        /// Debug logging needs both the logger's debug level and one of the two device debug
        /// switches in the app config.
        /// </summary>
        private static bool Debug => Log.IsDebugEnabled &&
                                  (AppConfig.Devices.DebugDeviceAdapter || 
                                   AppConfig.Devices.DebugAntAdapter);

        private static bool Info => Log.IsInfoEnabled;

        #endregion

        public BikePowerDevice(DeviceInfo info, IDeviceEnvironment settings, IAntHwInterface hwInterface,
            ICommandTransformer commandTransformer, IEventAggregator messenger = null) : base(info, settings,
            hwInterface, commandTransformer, messenger)
        {
            wheelTorque = new WheelTorqueComputation(settings);

            // Requests the manufacturer page. The first lambda reports whether the page has
            // arrived, and the second logs when the request fails. The value 6 sits where
            // CadenceDevice passes its RequestPageRetries constant.
            AddPageRequestCommand(new RequestPageCommandWrapper(this,
                    CommandFactory.RequestAntPage(
                        RequestPageDataFactory.RequestPage(BikePowerPage.ManufacturerIdentification0X50)),
                    () => manufacturerRead, () =>
                    {
                        if (Debug)
                            Log.Debug("Unable to request page {ManufacturerId} on {ChannelId}", 
                                BikePowerPage.ManufacturerIdentification0X50, ChannelId);
                    }, 6, false));
            
            // Same pattern for the product information page, gated on productRead.
            AddPageRequestCommand(new RequestPageCommandWrapper(this,
                    CommandFactory.RequestAntPage(
                        RequestPageDataFactory.RequestPage(BikePowerPage.ProductInformation0X51)),
                    () => productRead, () =>
                    {
                        if (Debug)
                            Log.Debug("Unable to request page {Product} on {ChannelId}",
                                BikePowerPage.ProductInformation0X51, ChannelId);
                    }, 6, false));
        }

        /// <summary>
        /// Also releases the CTF helper, if a CTF page ever created one.
        /// </summary>
        protected internal override void Release()
        {
            base.Release();
            ctfDevice?.Release();
        }

        #region AntDevice

        /// <summary>
        /// Measurement and calibration pages are handled only here and never reach the base.
        /// Manufacturer and product pages set their flag and then go to the base. Any other page
        /// goes straight to the base.
        /// </summary>
        protected override void ProcessPageValue(BasePageValue pageValue)
        {   
            switch (pageValue)
            {
                case PowerOnlyMainDataPageValue powerOnlyPage:
                    ProcessPowerOnlyMainPage(powerOnlyPage);
                    break;
                case AutoZeroSupportMainDataPageValue autoZeroSupportPage:
                    ProcessAutoZeroSupportPage(autoZeroSupportPage);
                    break;
                case GeneralCalibrationResponseMainDataPageValue calibrationResponsePage:
                    ProcessCalibrationResponse(calibrationResponsePage);
                    break;
                case ManufacturerIdentificationPageValue _:
                    manufacturerRead = true;
                    base.ProcessPageValue(pageValue);
                    break;
                case ProductInformationPageValue _:
                    productRead = true;
                    base.ProcessPageValue(pageValue);
                    break;
                case WheelTorqueMainDataPageValue wheelTorquePage:
                    ProcessWheelTorqueMainPage(wheelTorquePage);
                    break;
                case CrankTorqueMainDataPageValue crankTorquePage:
                    ProcessCrankTorqueMainPage(crankTorquePage);
                    break;
                case CtfMainDataPageValue _:
                case CtfCalibrationResponseMainDataPageValue _:
                    // The CtfDevice is created on the first CTF page and then reused, so its
                    // computation state persists between pages.
                    if (ctfDevice == null)
                        ctfDevice = new CtfDevice(CtfComputationChanged);
                    ctfDevice.ProcessPageValue(pageValue);
                    break;
                default:
                    base.ProcessPageValue(pageValue);
                    break;
            }
        }

        #endregion

        private void ProcessPowerOnlyMainPage(PowerOnlyMainDataPageValue powerOnlyPage)
        {
            // Process runs before the priority checks, so accPower.Power already reflects this
            // page when it is tested.
            var hasValidPower = accPower.Process(powerOnlyPage.AccumulatedPower);

            if (IsCadencePriorityAndValid(powerOnlyPage))
            {
                RecordValue(SydenorAttribute.Cadence, powerOnlyPage.Cadence.Value);
            }

            // This check and the instant-power check below exclude each other: one needs
            // accPower.Power set and the other needs it unset, so a page records at most one power
            // value.
            if (hasValidPower && IsPowerPriorityAndValid(accPower))
            {
                RecordValue(SydenorAttribute.Power, accPower.Power.Value);
            }

            if (IsPowerPriorityAndValid(powerOnlyPage))
            {
                RecordValue(SydenorAttribute.Power, powerOnlyPage.InstantPower);
            }

            if (powerOnlyPage.PedalBalance.HasValue)
            {
                var pedalBalance = powerOnlyPage.PedalBalance.Value;
                // A RightPedal source records PowerContribution as is, and any other source
                // records 100 minus it. For example, 45 from an Unknown source records 55.
                RecordValue(SydenorAttribute.PowerBalance,
                    (pedalBalance.Source == PedalBalanceSource.RightPedal)
                        ? pedalBalance.PowerContribution
                        : (100 - pedalBalance.PowerContribution));
            }
        }

        private void ProcessWheelTorqueMainPage(WheelTorqueMainDataPageValue wheelTorquePage)
        {
            // Stored before the checks so that IsCadencePriorityAndValid sees this page's cadence.
            wheelTorqueMainDataPageValue = wheelTorquePage;

            var hasValidPower = wheelTorque.Process(wheelTorquePage.WheelTorque);

            if (IsCadencePriorityAndValid(wheelTorquePage))
            {
                RecordValue(SydenorAttribute.Cadence, wheelTorquePage.Cadence.Value);
            }

            // Speed comes only from wheel torque, and only when Process reported valid power.
            if (hasValidPower)
            {
                if (wheelTorque.Speed.HasValue)
                {
                    RecordValue(SydenorAttribute.Speed, wheelTorque.Speed.Value);
                }
            }

            // Wheel torque has top power priority, so it records whenever its computation holds a
            // value.
            if (hasValidPower && IsPowerPriorityAndValid(wheelTorque))
            {
                RecordValue(SydenorAttribute.Power, wheelTorque.Power.Value);
            }
        }

        private void ProcessCrankTorqueMainPage(CrankTorqueMainDataPageValue crankTorquePage)
        {
            // Stored first so that this page's cadence check, and later wheel and power-only
            // checks, see it.
            crankTorqueMainDataPageValue = crankTorquePage;
            var hasValidPower = crankTorque.Process(crankTorquePage.CrankTorque);

            // Computed crank cadence outranks the page's own cadence, because the page branch
            // below needs crankTorque.Cadence to be null. If Process returns false while an
            // earlier cadence is still held, neither branch records.
            if (hasValidPower)
            {
                if (IsCadencePriorityAndValid(crankTorque))
                {
                    RecordValue(SydenorAttribute.Cadence, crankTorque.Cadence.Value);
                }
            }

            if (IsCadencePriorityAndValid(crankTorquePage))
            {
                RecordValue(SydenorAttribute.Cadence, crankTorquePage.Cadence.Value);
            }

            // Crank power records only while wheel torque has no power.
            if (hasValidPower && IsPowerPriorityAndValid(crankTorque))
            {
                RecordValue(SydenorAttribute.Power, crankTorque.Power.Value);
            }
        }

        private void ProcessAutoZeroSupportPage(AutoZeroSupportMainDataPageValue autoZeroSupportPage)
        {
            supportsAutoZero = autoZeroSupportPage.AutoZeroAvailable;
            autoZeroOn = autoZeroSupportPage.AutoZeroOn;
        }
        
        private void ProcessCalibrationResponse(GeneralCalibrationResponseMainDataPageValue calibrationResponsePage)
        {
            supportsAutoZero = calibrationResponsePage.AutoZeroAvailable;
            autoZeroOn = calibrationResponsePage.AutoZeroOn;
        }

        /// <summary>
        /// Callback from CtfDevice. It records whatever cadence and power it receives, without the
        /// priority checks that the other sources go through.
        /// </summary>
        private void CtfComputationChanged(object sender, CrankTorqueFrequencyComputation computation)
        {
            if (computation.Cadence.HasValue)
                RecordValue(SydenorAttribute.Cadence, computation.Cadence.Value);

            if (computation.Power.HasValue)
                RecordValue(SydenorAttribute.Power, computation.Power.Value);
        }

        #region Helpers
        
        /// <summary>
        /// Decides if any measured power although imprecise has higher priority
        /// than previously or currently received more precise power.
        /// </summary>
        private bool IsPowerPriorityAndValid(object pageValue)
        {
            // The argument only selects the case, and the values come from the fields. Each level
            // passes only if every higher level has no power. For example, while crankTorque.Power
            // is set, power-only pages record nothing.
            switch (pageValue)
            {
                case WheelTorqueComputation _:
                    return wheelTorque.Power.HasValue;
                case CrankTorqueComputation _:
                    return !wheelTorque.Power.HasValue &&
                           crankTorque.Power.HasValue;
                case AccumulatedPowerComputation _:
                    return !wheelTorque.Power.HasValue &&
                           !crankTorque.Power.HasValue &&
                           accPower.Power.HasValue;
                case PowerOnlyMainDataPageValue _:
                    return !wheelTorque.Power.HasValue &&
                           !crankTorque.Power.HasValue &&
                           !accPower.Power.HasValue;
                default:
                    return false;
            }
        }
        
        /// <summary>
        /// Decides if any measured cadence although imprecise has higher priority
        /// than previously or currently received more precise cadence.
        /// </summary>
        private bool IsCadencePriorityAndValid(object pageValue)
        {
            // The order is crank computation, crank page, wheel page, then power-only page. Only
            // the power-only case reads the argument; the others use the stored pages. A stored
            // crank page with cadence blocks the lower sources until a later crank page arrives
            // without one.
            switch (pageValue)
            {
                case CrankTorqueComputation _:
                    return crankTorque.Cadence.HasValue;
                case CrankTorqueMainDataPageValue _:
                    return !crankTorque.Cadence.HasValue &&
                           (crankTorqueMainDataPageValue?.Cadence.HasValue ?? false);
                case WheelTorqueMainDataPageValue _:
                    return !crankTorque.Cadence.HasValue &&
                           !(crankTorqueMainDataPageValue?.Cadence.HasValue ?? false) &&
                           (wheelTorqueMainDataPageValue?.Cadence.HasValue ?? false);
                case PowerOnlyMainDataPageValue powerOnlyPage:
                    return !crankTorque.Cadence.HasValue &&
                           !(crankTorqueMainDataPageValue?.Cadence.HasValue ?? false) &&
                           !(wheelTorqueMainDataPageValue?.Cadence.HasValue ?? false) &&
                           powerOnlyPage.Cadence.HasValue;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Shared by all instances; Debug and Info read its enabled levels.
        /// </summary>
        private static readonly ILogger Log = SydenorLogger.GetLogger();

        #endregion
    }
}
