/*
 * Describes a running device set with heart rate, running speed and running cadence slots, along
 * with its serializable data form. Sources are assigned by type, with running power and
 * controllable types rejected as not yet supported and any other type rejected outright. Attribute
 * lookups map speed, cadence and power to their running source types. When a device is offered, it
 * fills each still-empty slot through the base set's helper. The data class snapshots each slot's
 * device data for storage.
 */
using System;
using Caliburn.Micro;
using Sydenor.Backend.Device;
using Sydenor.Backend.Device.Commands;
using Sydenor.Backend.Storage;
using Sydenor.Backend.Utils;

namespace Sydenor.Backend
{
    namespace DeviceSet
    {
        [ObsoleteRunningMode]
        public class RunDeviceSet : BaseDeviceSet,
            IDataSerializable<RunDeviceSetData>
        {
            /// <summary>
            /// The three flags reported as this set's supported source types.
            /// </summary>
            private const DeviceSourceType RunningDeviceSet =
                DeviceSourceType.HeartRate |
                DeviceSourceType.RunningSpeed |
                DeviceSourceType.RunningCadence;

            public RunDeviceSet(IEventAggregator messenger) : base(messenger)
            {
            }

            public override SourceDeviceType Type => SourceDeviceType.RunDeviceSet;

            public RunDeviceSetData ToData()
            {
                return RunDeviceSetData.From(this);
            }

            /// <summary>
            /// Training can start with a speed source alone, while IsDeviceSetComplete asks for all
            /// three slots.
            /// </summary>
            public override bool ReadyForTraining => SpeedSource != null;

            public override DeviceSourceType SupportedSourceTypes => RunningDeviceSet;

            public override void SetSource(DeviceSourceType type, AbstractDevice source)
            {
                switch (type)
                {
                    case DeviceSourceType.HeartRate:
                    case DeviceSourceType.RunningSpeed:
                    case DeviceSourceType.RunningCadence:
                        DoSetSource(type, source);
                        break;
                    case DeviceSourceType.RunningPower:
                    case DeviceSourceType.RunningControllable:
                        // Recognised running types that are refused for now, unlike the default
                        // case, which names the set's type.
                        throw new ArgumentException($"Unable to create {type}, not supported yet");
                    default:
                        throw new ArgumentException($"Type {type} not supported by {GetType().FullName}",
                            nameof(type));
                }
            }

            public override bool IsDeviceSetComplete()
            {
                return HeartRateSource != null &&
                       CadenceSource != null &&
                       SpeedSource != null;
            }

            public AbstractDevice SpeedSource => GetSource(DeviceSourceType.RunningSpeed);
            public AbstractDevice HeartRateSource => GetSource(DeviceSourceType.HeartRate);
            public AbstractDevice CadenceSource => GetSource(DeviceSourceType.RunningCadence);

            /// <summary>
            /// Attributes other than speed, cadence and power fall through to the base mapping.
            /// </summary>
            protected override DeviceSourceType MapToSampleSourceType(SydenorAttribute type)
            {
                switch (type)
                {
                    case SydenorAttribute.Speed:
                        return DeviceSourceType.RunningSpeed;
                    case SydenorAttribute.Cadence:
                        return DeviceSourceType.RunningCadence;
                    case SydenorAttribute.Power:
                        return DeviceSourceType.RunningPower;
                    default:
                        return base.MapToSampleSourceType(type);
                }
            }

            /// <summary>
            /// Each slot is offered the device and filled only if still empty, in the order speed,
            /// cadence, heart rate.
            /// </summary>
            protected override void SetNullSources(AbstractDevice device)
            {
                TrySetSourceIfNotSetYet(device, SpeedSource, DeviceSourceType.RunningSpeed);
                TrySetSourceIfNotSetYet(device, CadenceSource, DeviceSourceType.RunningCadence);
                TrySetSourceIfNotSetYet(device, HeartRateSource, DeviceSourceType.HeartRate);
            }
        }

        [Serializable]
        [ObsoleteRunningMode]
        public class RunDeviceSetData : SourceDeviceData
        {
            public SourceDeviceData SpeedSource;
            public SourceDeviceData HeartRateSource;
            public SourceDeviceData CadenceSource;

            /// <summary>
            /// The constructor sets the type so deserialized objects carry it even when the stored
            /// data omits it.
            /// </summary>
            public RunDeviceSetData()
            {
                Type = SourceDeviceType.RunDeviceSet;
            }

            /// <summary>
            /// Empty slots are stored as null; the device list comes from the set's source devices
            /// with duplicates removed.
            /// </summary>
            public static RunDeviceSetData From(RunDeviceSet source)
            {
                return new RunDeviceSetData
                {
                    Devices = source.ToSourceDevicesData(),
                    Type = source.Type,
                    SpeedSource = source.SpeedSource?.ToData(),
                    HeartRateSource = source.HeartRateSource?.ToData(),
                    CadenceSource = source.CadenceSource?.ToData(),
                };
            }
        }
    }
}
