/*
 * Implements a single physical or simulated device that is its own only source device and carries
 * its descriptive info. It runs outgoing commands through a fixed pipeline: null and unsupported
 * commands are rejected, an optional transformer may rewrite the command, and the subclass hook
 * sends it. It tracks connection status, raising a local event and publishing a bus message on
 * each real change. Released is a final state that later status changes cannot leave. Replacing
 * the device info publishes a message that set managers use to decide whether to save the set
 * again.
 */
using System;
using System.Collections.Generic;
using Caliburn.Micro;
using JetBrains.Annotations;
using Sydenor.Backend.Device.Commands;
using Sydenor.Backend.Device.Messages;
using Sydenor.Backend.Training.Sample;
using PeldaRia.Logging;
using PeldaRia.Utils;

namespace Sydenor.Backend
{
    namespace Device
    {
        public abstract class BaseDevice : AbstractDevice, ISampleSource, ISourceDevice
        {
            private static readonly NLog.ILogger Log = SydenorLogger.GetLogger();

            private DeviceInfo deviceInfo;
            /// <summary>
            /// Sample and status subscribers are held in WeakEvent wrappers and exposed through the
            /// custom event accessors below.
            /// </summary>
            protected WeakEvent<EventHandler<TrainingSample>> sampleChanged;
            private DeviceConnectionStatus connectionStatus = DeviceConnectionStatus.Disconnected;
            private WeakEvent<EventHandler<DeviceConnectionStatus>> connectionStatusChanged;

            [NotNull] protected abstract DeviceInfo.DeviceInfoBuilder DeviceInfoBuilder { get; }
            [CanBeNull] public abstract TrainingSample CurrentValue(SydenorAttribute attribute);

            private ICommandTransformer CommandTransformer { get; }

            /// <summary>
            /// The info is stored straight into the field, so building a device publishes no
            /// info-changed message.
            /// </summary>
            protected BaseDevice(DeviceInfo info, [NotNull] IDeviceEnvironment settings,
                ICommandTransformer commandTransformer,
                [CanBeNull] IEventAggregator messenger = null) : base(settings, messenger)
            {
                deviceInfo = info;
                CommandTransformer = commandTransformer;
                SourceDevices = new[] {this};
            }

            /// <summary>
            /// Sealed so every subclass goes through the same checks; subclasses override
            /// SendCommandCore instead.
            /// </summary>
            public sealed override bool SendCommand(Command command)
            {
                if (command == null)
                {
                    Log.Error("Unable to invoke null command");
                    return false;
                }

                // An unsupported command still gets its callback, with NotSupported, so callers
                // waiting on a response are answered.
                if (!SupportsCommands(command.Type))
                {
                    command.InvokeAction(CommandResponseCode.NotSupported);
                    return false;
                }

                // With no transformer, or a transformer that returns null, the original command is
                // sent.
                var transformed = CommandTransformer?.Transform(command) ?? command;

                // The type check ran on the original command, so a transformer that changed the
                // type would bypass SupportsCommands; such a result is dropped.
                if (transformed.Type != command.Type)
                {
                    Log.Error($"ICommandTransformer must not change Command.Type: "
                              + $"{command.Type} → {transformed.Type}");
                    return false;
                }

                return SendCommandCore(transformed);
            }

            /// <summary>
            /// Default sends nothing and reports failure.
            /// </summary>
            protected virtual bool SendCommandCore(Command command)
            {
                return false;
            }

            /// <summary>
            /// Set once in the constructor to a one-element array holding this device.
            /// </summary>
            public override IEnumerable<BaseDevice> SourceDevices { get; }
            public override SourceDeviceType Type => SourceDeviceType.SimpleDevice;

            /// <summary>
            /// Source types, attributes, name and address all read from the current DeviceInfo, so
            /// they change when DeviceInfo is replaced.
            /// </summary>
            public override DeviceSourceType SupportedSourceTypes => DeviceInfo.SupportedSourceTypes;

            public IEnumerable<SydenorAttribute> SupportedAttributes => DeviceInfo.SupportedAttributes;

            public event EventHandler<TrainingSample> SampleChanged
            {
                add => sampleChanged += value;
                remove => sampleChanged -= value;
            }

            public event EventHandler<DeviceConnectionStatus> ConnectionStatusChanged
            {
                add => connectionStatusChanged += value;
                remove => connectionStatusChanged -= value;
            }

            public override string Name => DeviceInfo.Name;

            public override DeviceConnectionStatus ConnectionStatus
            {
                get => connectionStatus;
                protected set
                {
                    // Setting the current value again raises no event and publishes nothing.
                    if (connectionStatus == value)
                        return;

                    // Once Released, every further change is refused with a warning, including a
                    // change back to Connected.
                    if (connectionStatus == DeviceConnectionStatus.Released)
                    {
                        Log.Warn("Should not change the state of released device");
                        return;
                    }

                    connectionStatus = value;
                    // The local event fires before the bus message, both after the field holds the
                    // new value.
                    connectionStatusChanged?.Call(this, connectionStatus);

                    Publish(new DeviceConnectionStatusChangedMessage(this));
                }
            }

            public DeviceInfo DeviceInfo
            {
                get => deviceInfo;
                protected set
                {
                    // Null is refused with an exception; every accepted value, even an equal one,
                    // publishes a DeviceInfoChangedMessage.
                    deviceInfo = value ?? throw new ArgumentNullException(nameof(DeviceInfo),
                        "Value assigned to DeviceInfo can not be null");

                    Publish(new DeviceInfoChangedMessage(deviceInfo));
                }
            }

            public string Address => DeviceInfo.Address;

            public override bool IsConnected => connectionStatus == DeviceConnectionStatus.Connected;

            /// <summary>
            /// After this call the status can no longer change.
            /// </summary>
            protected internal virtual void Release()
            {
                ConnectionStatus = DeviceConnectionStatus.Released;
            }
        }
    }
}
