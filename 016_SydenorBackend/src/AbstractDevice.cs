/*
 * Defines the common base for anything that can act as a data source, whether a single device or a
 * device set. Subclasses supply the name, source types, command flags, connection state and the
 * list of underlying devices. The base keeps the environment settings given at construction and
 * publishes messages through the messenger handed to the base subscriber. It also serializes
 * itself and its underlying devices into data objects for storage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using JetBrains.Annotations;
using Sydenor.Backend.Device.Commands;
using Sydenor.Backend.Storage;

namespace Sydenor.Backend
{
    namespace Device
    {
        public abstract class AbstractDevice : EventAggregatorSubscriber, ISourceDevice, IDeviceCommandProcessor,
            IDeviceCapabilityProcessor, IDataSerializable<SourceDeviceData>
        {

            /// <summary>
            /// Flags of every source type this source can fill in a set.
            /// </summary>
            public abstract DeviceSourceType SupportedSourceTypes { get; }

            public abstract string Name { get; }

            public abstract IEnumerable<BaseDevice> SourceDevices { get; }

            public abstract SourceDeviceType Type { get; }

            public virtual SourceDeviceData ToData()
            {
                return SourceDeviceData.From(this);
            }

            public virtual SignalStrength SignalStrength { get; internal set; }
            public IDeviceEnvironment Settings { get; }

            public abstract CommandType SupportedCommands { get; }

            /// <summary>
            /// HasFlag needs every bit of flags to be present in SupportedCommands, so a combined
            /// request fails if any one bit is missing; a zero value always returns true.
            /// </summary>
            public bool SupportsCommands(CommandType flags)
            {
                return SupportedCommands.HasFlag(flags);
            }

            /// <summary>
            /// Defaults to no capabilities; subclasses opt in.
            /// </summary>
            public virtual bool SupportsCapability(DeviceCapability capability)
            {
                return false;
            }

            public abstract bool IsConnected { get; }
            public abstract DeviceConnectionStatus ConnectionStatus { get; protected set; }

            /// <summary>
            /// Default rejects every command; BaseDevice seals its own pipeline over this.
            /// </summary>
            public virtual bool SendCommand(Command command)
            {
                return false;
            }

            protected AbstractDevice(IDeviceEnvironment settings,
                [CanBeNull] IEventAggregator messenger = null) : base(messenger, true)
            {
                Settings = settings;
            }

            /// <summary>
            /// Returns null rather than an empty list when the subclass reports no source devices.
            /// </summary>
            [CanBeNull]
            public List<DeviceInfoData> ToSourceDevicesData()
            {
                var sourceDevices = SourceDevices;
                if (sourceDevices == null)
                    return null;

                // Distinct relies on the equality of the DeviceInfoData values, so two devices
                // with equal info are stored once.
                return sourceDevices
                    .Select(d => d.DeviceInfo.ToData())
                    .Distinct()
                    .ToList();
            }

            /// <summary>
            /// Does nothing when there is no messenger, so devices built without one still work.
            /// </summary>
            protected void Publish(object message)
            {
                messenger?.PublishOnCurrentThread(message);
            }
        }
    }
}
