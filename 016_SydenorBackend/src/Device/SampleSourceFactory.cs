/*
 * Rebuilds live sample sources from stored SourceDeviceData, using an IDeviceAdapter to create the
 * actual devices. CreateSource branches on the data's Type. Single-device types become one
 * adapter-created device built from the first DeviceInfoData. Bike and run set types become a
 * device set whose role slots are filled one by one. Each slot goes through TrySetSource, then
 * TryCreateDevice, which re-enters CreateSource and turns creation failures into a logged warning
 * and a null device. One bad member therefore leaves its slot empty rather than aborting the whole
 * set. The injected dependencies are only handed on to each new set.
 */
using System;
using System.Linq;
using Caliburn.Micro;
using NLog;
using Sydenor.Backend.Device.RemoteControl;
using Sydenor.Backend.Device.Shifting.VirtualGearing;
using Sydenor.Backend.Device.Tire;
using Sydenor.Backend.Device.Trainers;
using Sydenor.Backend.DeviceSet;
using Sydenor.Backend.Utils;
using PeldaRia.Logging;

namespace Sydenor.Backend.Device
{
    public class SampleSourceFactory : ISampleSourceFactory
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger();
        
        /// <summary>
        /// These three are held only to be passed into every BikeDeviceSet this factory builds. The
        /// messenger also goes to every RunDeviceSet. The constructor rejects null for each.
        /// </summary>
        private readonly IVirtualGearManager virtualGearManager;
        private readonly IRemoteControlControllerFactory remoteControlControllerFactory;
        private readonly IEventAggregator messenger;
        
        public SampleSourceFactory(IVirtualGearManager virtualGearManager, IRemoteControlControllerFactory controllerFactory, IEventAggregator messenger)
        {
            this.virtualGearManager = virtualGearManager ?? throw new ArgumentNullException(nameof(virtualGearManager));
            this.remoteControlControllerFactory = controllerFactory ?? throw new ArgumentNullException(nameof(controllerFactory));
            this.messenger = messenger ?? throw new ArgumentNullException(nameof(messenger));
        }
        
        /// <summary>
        /// Gives a set with no sources and default properties, built with the same dependencies as
        /// a restored set.
        /// </summary>
        public BikeDeviceSet CreateEmptyBikeSet()
        {
            return new BikeDeviceSet(virtualGearManager, 
                remoteControlControllerFactory, 
                messenger);
        }
        
        /// <summary>
        /// Returns null for null data or a disposed adapter. Throws ArgumentNullException for a
        /// null adapter. Throws CreateSourceException for DistributedSystem, for an unknown type,
        /// or when a set type's data is not of the matching subclass.
        /// </summary>
        public ISampleSource CreateSource(SourceDeviceData deviceData, IDeviceAdapter deviceAdapter)
        {
            if (deviceData == null)
            {
                return null;
            }
            
            if (deviceAdapter == null)
            {
                throw new ArgumentNullException(nameof(deviceAdapter), $"IDeviceAdapter must be valid in order to create device");
            }

            // A disposed adapter yields null instead of an exception, so a set being rebuilt just
            // gets an empty slot for this member.
            if (deviceAdapter.IsDisposed)
            {
                return null;
            }
            
            switch (deviceData.Type)
            {
                case SourceDeviceType.SimpleDevice:
                case SourceDeviceType.ClassicTrainer:
                case SourceDeviceType.ResistanceController:
                case SourceDeviceType.RemoteControlController:
                    // Only the first entry is used. A null or empty Devices list gives a null
                    // info, and CreateDevice then returns null.
                    var deviceInfoData = deviceData.Devices?.FirstOrDefault();
                    return CreateDevice(deviceAdapter, deviceInfoData);
                case SourceDeviceType.BikeDeviceSet:
                    // The runtime type must agree with the Type tag. Otherwise the break leads to
                    // the "Inconsistent" exception below.
                    if (deviceData is BikeDeviceSetData bikeData)
                    {
                        return CreateBikeSet(deviceAdapter, bikeData);
                    }
                    break;
                case SourceDeviceType.RunDeviceSet:
                    if (deviceData is RunDeviceSetData runData)
                    {
                        return CreateRunSet(deviceAdapter, runData);
                    }
                    break;
                case SourceDeviceType.DistributedSystem:
                    throw new CreateSourceException("Not implemented creating of: DistributedSystem");
                default:
                    throw new CreateSourceException($"Unknown {nameof(SourceDeviceType)}: {deviceData.Type}");
            }
            
            // Reached only through the break of the BikeDeviceSet or RunDeviceSet case when the
            // object has the wrong class.
            throw new CreateSourceException($"Inconsistent {deviceData.Type} data");
        }
        
        private static BaseDevice CreateDevice(IDeviceAdapter deviceAdapter, DeviceInfoData infoData)
        {
            // The adapter itself may also return null. For example, the WFTNP adapter does so when
            // it is unavailable or when the info is for another interface.
            return infoData != null ? deviceAdapter.CreateDevice(new DeviceInfo.DeviceInfoBuilder(infoData).Build())
                                    : null;
        }
        
        private ISampleSource CreateBikeSet(IDeviceAdapter deviceAdapter, BikeDeviceSetData bikeData)
        {
            // A missing ClassicTrainer stays null. The other properties are copied directly from
            // the stored data.
            var bikeSet = new BikeDeviceSet(
                virtualGearManager,
                remoteControlControllerFactory,
                messenger)
            {
                ClassicTrainer = bikeData.ClassicTrainer?.ToTrainerParameters(),
                TireSize = TireSize.From(bikeData.TireSize),
                VirtualShiftingEnabled = bikeData.VirtualShiftingEnabled,
                VirtualShiftingInitializedFromRemoteControl = bikeData.VirtualShiftingInitializedFromRemoteControl
            };
            
            // Each setter returns at once for null data, so roles absent from the stored set are
            // skipped. A failure in one role does not stop the next.
            TrySetBikePowerSource(deviceAdapter, bikeSet, bikeData.PowerSource);
            TrySetBikeControllableSource(deviceAdapter, bikeSet, bikeData.ResistanceControllerSource);
            TrySetRemoteControlSource(deviceAdapter, bikeSet, bikeData.RemoteControlControllerSource);
            TrySetSource(deviceAdapter, DeviceSourceType.HeartRate, bikeSet, bikeData.HeartRateSource);
            TrySetSource(deviceAdapter, DeviceSourceType.CyclingCadence, bikeSet, bikeData.CadenceSource);
            
            return bikeSet;
        }

        [ObsoleteRunningMode]
        private ISampleSource CreateRunSet(IDeviceAdapter deviceAdapter, RunDeviceSetData runData)
        {
            // A run set only takes the messenger. Its three slots are filled the same way as the
            // bike set's.
            var runSet = new RunDeviceSet(messenger);
            TrySetSource(deviceAdapter, DeviceSourceType.RunningSpeed, runSet, runData.SpeedSource);
            TrySetSource(deviceAdapter, DeviceSourceType.HeartRate, runSet, runData.HeartRateSource);
            TrySetSource(deviceAdapter, DeviceSourceType.RunningCadence, runSet, runData.CadenceSource);
            
            return runSet;
        }

        /// <summary>
        /// Creation failures are turned into null here so a set can be built partially.
        /// CreateSourceException and ArgumentException are both caught, and the latter also covers
        /// ArgumentNullException for a null adapter. Both are logged and give null. A null result
        /// from CreateSource stays null through the cast.
        /// </summary>
        private BaseDevice TryCreateDevice(SourceDeviceData deviceData, IDeviceAdapter deviceAdapter)
        {
            try
            {
                return (BaseDevice)CreateSource(deviceData, deviceAdapter);
            }
            catch (CreateSourceException ex)
            {
                Log.Warn(ex, "Unable to create source device: {Message}", ex.Message);
                // The debug check avoids logging the full data object, via the @ destructuring,
                // unless debug logging is on.
                if (Log.IsDebugEnabled)
                {
                    Log.Debug(ex, "Unable to create source device, cause data:{@Data}", deviceData);
                }
                
                return null;
            }
            catch (ArgumentException ex)
            {
                Log.Warn(ex, "Unable to create source device: {Message}", ex.Message);
                if (Log.IsDebugEnabled)
                {
                    Log.Debug(ex, "Unable to create source device, cause data:{@Data}", deviceData);
                }
                
                return null;
            }
        }
        
        /// <summary>
        /// Used for both bike and run sets despite the parameter name. A null device from
        /// TryCreateDevice is still passed to SetSource. An ArgumentException thrown by SetSource
        /// is logged and swallowed.
        /// </summary>
        private void TrySetSource(IDeviceAdapter deviceAdapter, DeviceSourceType deviceSourceType, BaseDeviceSet bikeSet, SourceDeviceData sourceData)
        {
            if (sourceData == null)
            {
                return;
            }

            try
            {
                bikeSet.SetSource(deviceSourceType, TryCreateDevice(sourceData, deviceAdapter));
            }
            catch (ArgumentException ex)
            {
                Log.Warn(ex, "Error setting {Settings}: {Message}", nameof(deviceSourceType), ex.Message);
                Log.Debug("Error setting {Settings} sourceData: {@Data}", nameof(deviceSourceType), sourceData);
            }
        }
        
        private void TrySetBikePowerSource(IDeviceAdapter deviceAdapter, BaseDeviceSet bikeSet, SourceDeviceData sourceData)
        {
            if (sourceData == null)
            {
                return;
            }
            
            // For example, data of type ClassicTrainer fills the CyclingSpeedToPower slot. Any
            // other type, such as SimpleDevice, fills CyclingPower.
            DeviceSourceType deviceSourceType = sourceData.Type == SourceDeviceType.ClassicTrainer ? DeviceSourceType.CyclingSpeedToPower : DeviceSourceType.CyclingPower;
            TrySetSource(deviceAdapter, deviceSourceType, bikeSet, sourceData);
        }        

        private void TrySetBikeControllableSource(IDeviceAdapter deviceAdapter, BaseDeviceSet bikeSet, SourceDeviceData sourceData)
        {
            if (sourceData == null)
            {
                return;
            }
            
            // Only data tagged ResistanceController is accepted for the controllable slot. Any
            // other tag is logged and the slot is left unset.
            if (sourceData.Type == SourceDeviceType.ResistanceController)
            {
                TrySetSource(deviceAdapter, DeviceSourceType.CyclingControllable, bikeSet, sourceData);
            }
            else
            {
                Log.Warn("Inconsistent {ResistanceController} data: {SourceType}", nameof(BikeDeviceSetData.ResistanceControllerSource), sourceData.Type);
            }
        }
        
        private void TrySetRemoteControlSource(IDeviceAdapter deviceAdapter, BaseDeviceSet bikeSet, SourceDeviceData sourceData)
        {
            if (sourceData == null)
            {
                return;
            }

            // Only data tagged RemoteControlController is accepted for the remote-control slot.
            // Anything else is logged and skipped.
            if (sourceData.Type == SourceDeviceType.RemoteControlController)
            {
                TrySetSource(deviceAdapter, DeviceSourceType.RemoteControl, bikeSet, sourceData);
            }
            else
            {
                Log.Warn("Inconsistent {ResistanceController} data: {SourceType}", nameof(BikeDeviceSetData.ResistanceControllerSource), sourceData.Type);
            }
        }
    }
}
