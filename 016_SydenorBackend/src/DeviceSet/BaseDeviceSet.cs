/*
 * Tracks which device supplies each source type, keeps the latest valid sample for each attribute
 * and raises events when the samples or the mapping change. Derived sets call DoSetSource or
 * SetSourceInternal, which remove the old mapping and add the new one through RemoveSourceInternal
 * and AddSourceInternal. Those two subscribe DeviceSampleChanged to each distinct device instance
 * once and unsubscribe it when no type maps that device any more. Incoming samples are stored only
 * when the sender is the device mapped for the sample's attribute and the sample passes
 * validation. The list of underlying devices and the simulator flag are rebuilt lazily, after any
 * mapping change marks them dirty.
 */
using Caliburn.Micro;
using PeldaRia.Utils;
using PeldaRia.Utils.Clocks;
using System;
using System.Collections.Generic;
using System.Linq;
using Sydenor.Backend.Device;
using Sydenor.Backend.Device.Autoscan;
using Sydenor.Backend.Device.ClassicTrainers;
using Sydenor.Backend.Device.Simulator;
using Sydenor.Backend.Training.Sample;

namespace Sydenor.Backend.DeviceSet
{
    public abstract class BaseDeviceSet : ISampleSource, ISourceDevice, IDeviceSourceTypeProvider, IDisposable
    {
        public abstract SourceDeviceType Type { get; }
        public abstract bool ReadyForTraining { get; }
        public abstract DeviceSourceType SupportedSourceTypes { get; }

        public abstract bool IsDeviceSetComplete();
        public abstract void SetSource(DeviceSourceType type, AbstractDevice source);

        #region members

        /// <summary>
        /// One device instance may be mapped under several source types at once, so subscription is
        /// tracked per instance rather than per key.
        /// </summary>
        private readonly Dictionary<DeviceSourceType, AbstractDevice> sampleSourceMapping = new Dictionary<DeviceSourceType, AbstractDevice>();

        // Cache for SourceDevices to avoid repeated GetSources() + SelectMany + Distinct chains
        private readonly List<BaseDevice> sourceDevicesCache = new List<BaseDevice>();

        /// <summary>
        /// Starts true so the first read of SourceDevices or HasSimulatorSource builds the cache;
        /// every add or remove sets it again.
        /// </summary>
        private bool sourceDevicesDirty = true;

        /// <summary>
        /// Latest accepted sample per attribute; entries are dropped when the source type their
        /// attribute maps to is removed.
        /// </summary>
        private readonly Dictionary<SydenorAttribute, TrainingSample> values = new Dictionary<SydenorAttribute, TrainingSample>();

        protected readonly IEventAggregator messenger;

        private bool hasSimulatorSource;

        #endregion

        #region init / disposal

        protected BaseDeviceSet(IEventAggregator messenger)
        {
            this.messenger = messenger ?? throw new ArgumentNullException(nameof(messenger));

            // Dispose(true) removes this registration again.
            messenger.SubscribeBeginOnUIThread(this);
        }

        public bool IsDisposed { get; private set; }

        private WeakEvent<EventHandler<TrainingSample>> sampleChanged;

        public event EventHandler<TrainingSample> SampleChanged
        {
            add => sampleChanged += value;
            remove => sampleChanged -= value;
        }

        private WeakEvent<EventHandler<BaseDeviceSet>> deviceSetChanged;

        public event EventHandler<BaseDeviceSet> DeviceSetChanged
        {
            add => deviceSetChanged += value;
            remove => deviceSetChanged -= value;
        }

        #endregion

        #region properties

        /// <summary>
        /// Returns the cached list instance itself, so a caller holding it sees its contents
        /// replaced by a later rebuild.
        /// </summary>
        public virtual IEnumerable<BaseDevice> SourceDevices
        {
            get
            {
                if (sourceDevicesDirty)
                    RebuildSourceDevices();
                return sourceDevicesCache;
            }
        }

        public bool HasSimulatorSource
        {
            get
            {
                if (sourceDevicesDirty)
                    RebuildSourceDevices();
                return hasSimulatorSource;
            }
        }

        /// <summary>
        /// Rebuilds the cached source devices and simulator flag in a single pass,
        /// avoiding the repeated GetSources() + SelectMany + Distinct chains.
        /// </summary>
        private void RebuildSourceDevices()
        {
            sourceDevicesCache.Clear();
            hasSimulatorSource = false;

            foreach (var device in sampleSourceMapping.Values)
            {
                foreach (var sourceDevice in device.SourceDevices)
                {
                    // List.Contains dedupes by Equals, so a device reached through two mapped
                    // sources (e.g. mapped under HeartRate and Power) is listed and checked for
                    // the simulator interface only once.
                    if (!sourceDevicesCache.Contains(sourceDevice))
                    {
                        sourceDevicesCache.Add(sourceDevice);
                        hasSimulatorSource |= sourceDevice.DeviceInfo.Interface == ConnectionInterface.Simulator;
                    }
                }
            }

            sourceDevicesDirty = false;
        }

        /// <summary>
        /// Lists only attributes that have received a valid sample and not yet been cleared.
        /// </summary>
        public IEnumerable<SydenorAttribute> SupportedAttributes => values.Keys;

        public bool SetMultipleSources { get; internal set; }

        #endregion
        
        #region get and pull

        public AbstractDevice GetSource(DeviceSourceType type) => sampleSourceMapping.GetValueOrDefault(type);

        public TrainingSample CurrentValue(SydenorAttribute attribute) => values.GetValueOrDefault(attribute);

        #endregion

        #region public methods

        public void UpdateSimulatorSettings(DeviceSetData deviceSetsData)
        {
            // With the adapter off nothing changes; otherwise every source device that is a
            // SimulatorDevice gets the power seed and constant flag, and other devices are
            // skipped.
            if (!deviceSetsData.SimulatorAdapterOn)
                return;

            SourceDevices.ForEach(device =>
            {
                TrySetSimulatorPowerSeed(device, deviceSetsData.SimulatorPower, deviceSetsData.SimulatorConstantPower);
            });
        }

        public List<AbstractDevice> GetSources() => sampleSourceMapping.Values.ToList();

        public List<DeviceInfoData> ToSourceDevicesData()
        {
            // Distinct relies on DeviceInfoData equality to merge devices shared between sources.
            return GetSources()
                .SelectMany(d => d.ToData().Devices)
                .Distinct()
                .ToList();
        }

        public virtual DeviceSourceType GetSourceTypesDeviceIsAssignedTo(AbstractDevice device)
        {
            // Also matches the inner Device of a ResistanceController or SpeedToPowerDevice; e.g.
            // a trainer mapped directly as Power and wrapped as Speed yields Power | Speed, and an
            // unmapped device yields None.
            return sampleSourceMapping
                .Where(pair =>
                    pair.Value.Equals(device)
                    || (pair.Value as ResistanceController)?.Device.Equals(device) == true
                    || (pair.Value as SpeedToPowerDevice)?.Device.Equals(device) == true)
                .Aggregate(
                    DeviceSourceType.None,
                    (current, pair) => current | pair.Key);
        }

        #endregion

        #region doSetSource

        protected virtual void SetNullSources(AbstractDevice device)
        {
            // optional: override in derived sets to force related sources to null
        }

        protected virtual void DoSetSource(DeviceSourceType type, AbstractDevice device)
        {
            if (!CanSetAsSource(device, type))
            {
                throw new ArgumentException("Device " +
                                            $"{device.GetType().Name} not supported by {GetType().Name} " +
                                            $"to be {type}. Supported: {device.SupportedSourceTypes}, " +
                                            $"{string.Join(", ", device.SourceDevices.Select<BaseDevice, IEnumerable<SydenorAttribute>>(baseDevice => baseDevice.SupportedAttributes)).Distinct()}");
            }

            // The previous wrapper is released before it is replaced, unless it is set again or
            // still mapped under another type.
            if (GetSource(type) is WrapperDevice currentWrapper
                && !currentWrapper.Equals(device)
                && sampleSourceMapping.Count(pair => pair.Value.Equals(currentWrapper)) == 1)
                currentWrapper.Release();

            // A null device falls through CanSetAsSource and clears the mapping for the type.
            SetSourceInternal(device, type);

            // Lets derived sets clear related types for each underlying device of the new source;
            // skipped for null or when SetMultipleSources is off.
            if (CanSetMultipleSources(device))
            {
                foreach (var sourceDevice in device.SourceDevices)
                {
                    SetNullSources(sourceDevice);
                }
            }
        }

        protected void SetSourceInternal(AbstractDevice source, DeviceSourceType type)
        {
            if (source == null)
            {
                // DeviceSetChanged is still raised below even if nothing was mapped for the type.
                RemoveSourceInternal(GetSource(type), type);
            }
            else
            {
                // Removing first drops the old device's attribute values and unsubscribes it when
                // unreferenced; re-setting the same device under the same type unsubscribes it
                // here and subscribes it again in AddSourceInternal.
                if (sampleSourceMapping.ContainsKey(type)) 
                    RemoveSourceInternal(GetSource(type), type);
                AddSourceInternal(source, type);
            }
            
            OnDeviceSetChanged();
        }

        protected virtual void OnDeviceSetChanged()
        {
            SafeInvoke(deviceSetChanged, this);
        }


        #endregion

        #region protected

        /// <summary>
        /// The result decides which mapped device may supply an attribute and which stored values
        /// are dropped when a type is removed; the base maps only HeartRate, and derived sets
        /// override it to map more attributes.
        /// </summary>
        protected virtual DeviceSourceType MapToSampleSourceType(SydenorAttribute type)
        {
            switch (type)
            {
                case SydenorAttribute.HeartRate:
                    return DeviceSourceType.HeartRate;
                default:
                    return DeviceSourceType.None;
            }
        }

        protected static bool CanSetAsSource(ISourceDevice source, DeviceSourceType sourceType)
        {
            // Null is allowed so callers can clear a type; HasFlag with None is true for any
            // device.
            return source == null || source.SupportedSourceTypes.HasFlag(sourceType);
        }

        protected void TrySetSourceIfNotSetYet(AbstractDevice device, AbstractDevice currentSource, DeviceSourceType type)
        {
            // Fills only an empty slot and goes straight to SetSourceInternal, so no wrapper
            // release or SetNullSources happens.
            if (currentSource == null && device != null && CanSetAsSource(device, type))
                SetSourceInternal(device, type);
        }

        protected static void SafeInvoke(WeakEvent<EventHandler<BaseDeviceSet>> callback,
            BaseDeviceSet source)
        {
            callback.SafeInvoke(source, source);
        }

        #endregion

        #region private

        private bool CanSetMultipleSources(AbstractDevice source)
        {
            return SetMultipleSources && source != null;
        }

        private void RemoveSourceInternal(AbstractDevice source, DeviceSourceType type)
        {
            if (source == null)
                return;

            // Collected before the mapping is removed; e.g. removing HeartRate clears the stored
            // HeartRate sample.
            var outdatedAttributes = values.Keys
                .Where(attribute => MapToSampleSourceType(attribute) == type)
                .ToList();

            // If the type was not mapped, stored values and subscriptions stay untouched.
            if (!sampleSourceMapping.Remove(type))
                return;

            sourceDevicesDirty = true;

            foreach (var attribute in outdatedAttributes)
            {
                values.Remove(attribute);
            }

            // Unsubscribe only if no other source type references this device
            if (sampleSourceMapping.ContainsValue(source))
                return;

            if (source is ISampleSource sampleSource)
            {
                sampleSource.SampleChanged -= DeviceSampleChanged;
            }
            
            
        }

        private void AddSourceInternal(AbstractDevice source, DeviceSourceType type)
        {
            if (source == null)
                return;
            // Checked before assigning, so a device added under a second type is not subscribed
            // twice; this pairs with the reference check in RemoveSourceInternal.
            var alreadyContainsSource = sampleSourceMapping.ContainsValue(source);
            
            sampleSourceMapping[type] = source;
            sourceDevicesDirty = true;
            
            // Subscribe only when this device instance wasn't already tracked
            if (!alreadyContainsSource && source is ISampleSource sampleSource)
            {
                sampleSource.SampleChanged += DeviceSampleChanged;
            }
        }

        private void DeviceSampleChanged(object sender, TrainingSample sample)
        {
            // Drops samples from a device that is no longer, or never was, mapped for the sample's
            // attribute, such as an old heart-rate source that keeps sending after being replaced.
            if (!IsValidSourceForSample((ISampleSource)sender, sample.Type))
                return;

            // Samples are checked against the current clock time; rejected ones leave the previous
            // value in place.
            if (!TrainingSampleValidator.IsValid(sample, Clock.Now))
                return;
            
            values[sample.Type] = sample;
            SafeInvoke(sampleChanged, this, sample);
        }

        private bool IsValidSourceForSample(ISampleSource source, SydenorAttribute type)
        {
            var mappedType = MapToSampleSourceType(type);
            var mappedSource = sampleSourceMapping.GetValueOrDefault(mappedType);
            // False when no device is mapped for the type.
            return mappedSource?.Equals(source) ?? false;
        }

        private static void SafeInvoke(WeakEvent<EventHandler<TrainingSample>> eventHandler,
            BaseDeviceSet source,
            TrainingSample sample)
        {
            eventHandler.SafeInvoke(source, sample);
        }

        private static void TrySetSimulatorPowerSeed(ISampleSource device, int powerSeed, bool constant)
        {
            if (device is SimulatorDevice simulator)
            {
                simulator.PowerSeed = powerSeed;
                simulator.ConstantPower = constant;
            }
        }
        
        #endregion

        #region IDisposable
        protected virtual void Dispose(bool disposing)
        {
            // Only the disposing path unsubscribes and sets IsDisposed, so Dispose(false) leaves
            // the state unchanged.
            if (IsDisposed)
                return;

            if (disposing)
            {
                messenger.Unsubscribe(this);
                IsDisposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
