/*
 * Owns the current device set, keeps it in step with its stored data, and drives the device
 * adapter. Storing a new data store rebuilds the set from the stored data, falling back to an
 * empty bike set when creation fails, and releases adapter devices the new set no longer uses.
 * Changes from the set, from device info messages and from the public setters all go through
 * ChangeDeviceSetsDataIf, which loads the stored data, lets a callback edit it, and on success
 * saves it, applies settings to the live set and simulator, and broadcasts the new data. User
 * messages keep the rider weight in the shared device environment current, and local settings
 * messages enable or disable the Wi-Fi interface.
 */
using System;
using System.Linq;
using Caliburn.Micro;
using JetBrains.Annotations;
using Sydenor.Backend.Device;
using Sydenor.Backend.Device.DeviceSet;
using Sydenor.Backend.Device.Messages;
using Sydenor.Backend.Device.Simulator;
using Sydenor.Backend.Device.Tire;
using Sydenor.Backend.Settings;
using Sydenor.Backend.Storage;
using Sydenor.Backend.User;
using Sydenor.Backend.User.Model;
using Sydenor.Backend.User.Settings;
using Sydenor.Backend.Utils;
using PeldaRia.Logging;

namespace Sydenor.Backend
{
    namespace DeviceSet
    {
        public class DeviceSetManager : EventAggregatorSubscriber,
            IHandle<UserRefreshedMessage>,
            IHandle<UserDataChangedMessage>, IHandle<DeviceInfoChangedMessage>,
            IHandle<UserSettingsLocalChangedMessage>
        {
            /// <summary>
            /// Extra debug logging needs both debug level and the device adapter debug switch in
            /// config.
            /// </summary>
            private static bool Debug => Log.IsDebugEnabled && AppConfig.Devices.DebugAnyDeviceAdapter;
            private static readonly NLog.ILogger Log = SydenorLogger.GetLogger();
            private readonly ISampleSourceFactory sampleSourceFactory;
            private readonly DeviceEnvironment settings;

            private IDeviceSetsDao deviceSetsDao;
            private bool useSimulator;
            private bool setMultipleSources;

            /// <summary>
            /// Pushed to the live set on each assignment; ResetDeviceSet copies it to each newly
            /// built set.
            /// </summary>
            public bool SetMultipleSources
            {
                get => setMultipleSources;
                internal set
                {
                    setMultipleSources = value;
                    if (DeviceSet != null)
                        DeviceSet.SetMultipleSources = setMultipleSources;
                }
            }

            private int simulatorPower;
            private bool simulatorConstantPower;

            private readonly DeviceSetData defaultDeviceSetData;

            /// <summary>
            /// SetStorage builds the first set before SetMultipleSources is assigned, so that set
            /// first gets the field default of false and the config value arrives through the
            /// setter right after.
            /// </summary>
            public DeviceSetManager([NotNull] IDeviceSetsDao storage,
                [NotNull] DeviceEnvironment env, [NotNull] MainDeviceAdapter deviceAdapter,
                IUserProfileManager userProfileManager, [NotNull] ISampleSourceFactory sampleSourceFactory) : base(null,
                true)
            {
                // A null profile manager is resolved from the IoC container.
                if (userProfileManager == null)
                    userProfileManager = IoC.Get<IUserProfileManager>();

                settings = env ?? throw new ArgumentNullException(nameof(env));
                // The environment gets the rider weight before any set exists, so sets built
                // during SetStorage already see it.
                settings.UserWeight = userProfileManager.GetUser().Weight;

                DeviceAdapter = deviceAdapter ?? throw new ArgumentNullException(nameof(deviceAdapter));
                this.sampleSourceFactory = sampleSourceFactory ??
                                           throw new ArgumentNullException(nameof(sampleSourceFactory));
                defaultDeviceSetData = DeviceSetData.DefaultDeviceSetsData;

                SetStorage(storage);
                SetMultipleSources = AppConfig.Devices.SetSourcesTogether;
            }

            public void SetStorage([NotNull] IDeviceSetsDao storage)
            {
                if (storage == null)
                {
                    throw new ArgumentNullException(nameof(storage),
                        "IDeviceSetsDao storage instance can not be null!");
                }

                // Passing the same store again does nothing; any other store rebuilds the set from
                // scratch.
                if (storage.Equals(deviceSetsDao))
                    return;

                deviceSetsDao = storage;
                ResetDeviceSet();
            }

            public bool StartTraining() => BikeDeviceSet?.ResistanceController?.StartTraining() ?? false;

            public bool PauseTraining() => BikeDeviceSet?.ResistanceController?.PauseTraining() ?? false;

            public bool ResumeTraining() => BikeDeviceSet?.ResistanceController?.ResumeTraining() ?? false;

            /// <summary>
            /// Defaults to 100; after the stop the callback sets that target power, and a null
            /// argument leaves the target unchanged. All training calls return false when there is
            /// no bike set or resistance controller.
            /// </summary>
            public bool StopTraining(int? endTrainingTargetPower = 100) =>
                BikeDeviceSet?.ResistanceController?.StopTraining(() =>
                {
                    if (endTrainingTargetPower != null)
                    {
                        BikeDeviceSet?.ResistanceController?.SetTargetPower(endTrainingTargetPower
                            .Value);
                    }
                }) ?? false;

            /// <summary>
            /// Rebuilds the live set from stored data: resets the adapter, detaches and releases
            /// the old set, builds the new one, releases devices the new set does not use, applies
            /// settings and attaches to the new set.
            /// </summary>
            private void ResetDeviceSet()
            {
                DeviceAdapter.Reset();

                // Loaded once up front, so the settings applied below come from this copy even if
                // the failure paths save a new one.
                var deviceSetData = DeviceSetsData;
                if (DeviceSet != null)
                {
                    DeviceSet.DeviceSetChanged -= OnDeviceSetChanged;
                    // Only wrapper devices are released; other sources are left as they are.
                    DeviceSet.GetSources().Apply(device => (device as WrapperDevice)?.Release());
                }

                try
                {
                    // A null result falls back to an empty bike set; a result that is not a
                    // BikeDeviceSet throws on the cast and ends in the general catch below.
                    DeviceSet = (BikeDeviceSet) sampleSourceFactory.CreateSource(deviceSetData.BikeDeviceSet,
                                    DeviceAdapter) ??
                                sampleSourceFactory.CreateEmptyBikeSet();
                }
                catch (CreateSourceException e)
                {
                    Log.Warn(e, "Unable to create {Name} due to {ExceptionType}: {Message}",
                        nameof(BikeDeviceSet), nameof(CreateSourceException), e.Message);
                    if (Debug)
                        Log.Debug(e, "Unable to create {Name} due to {ExceptionType},cause data: {@BikeSet)}",
                            nameof(BikeDeviceSet), nameof(CreateSourceException), deviceSetData.BikeDeviceSet);

                    DeviceSet = sampleSourceFactory.CreateEmptyBikeSet();
                    // The empty set is saved right away, replacing the stored bike set that could
                    // not be built.
                    UpdateDeviceSet();
                }
                catch (Exception e)
                {
                    Log.Warn(e, "Unable to create {Name} due to {ExceptionType}: {Message}",
                        nameof(BikeDeviceSet), nameof(Exception), e.Message);
                    if (Debug)
                        Log.Debug(e, "Unable to create {Name} due to {ExceptionType},cause data: {@BikeSet)}",
                            nameof(BikeDeviceSet), nameof(Exception), deviceSetData.BikeDeviceSet);

                    DeviceSet = sampleSourceFactory.CreateEmptyBikeSet();
                    UpdateDeviceSet();
                }

                // Compares adapter devices against the new set, so it must run after DeviceSet is
                // assigned.
                ReleaseRemovedDevices();

                UpdateSetting(deviceSetData);

                if (DeviceSet != null)
                {
                    // Subscribed only after the set is fully set up, so its earlier changes do not
                    // trigger saves.
                    DeviceSet.DeviceSetChanged += OnDeviceSetChanged;
                    DeviceSet.SetMultipleSources = SetMultipleSources;
                }

                TryInitializeVirtualShiftingFromRemoteControl(deviceSetData);
            }

            /// <summary>
            /// Runs once per bike set because the flag is set before any change. Example: shifting
            /// enabled and no remote control in the saved set turns shifting off; in all cases the
            /// set is then saved. Any failure is only logged.
            /// </summary>
            private void TryInitializeVirtualShiftingFromRemoteControl(DeviceSetData data)
            {
                try
                {
                    if (BikeDeviceSet == null ||
                        BikeDeviceSet.VirtualShiftingInitializedFromRemoteControl)
                        return;

                    var hasRemoteControlInPersistedSet =
                        data?.BikeDeviceSet?.RemoteControlControllerSource != null;

                    BikeDeviceSet.VirtualShiftingInitializedFromRemoteControl = true;

                    if (ShouldDisableVirtualShiftingWithoutRemoteControl(BikeDeviceSet.VirtualShiftingEnabled,
                            hasRemoteControlInPersistedSet))
                    {
                        BikeDeviceSet.VirtualShiftingEnabled = false;
                        Log.Info("Virtual shifting turned off on load - no custom BLE remote control " +
                                  "in saved device set");
                    }

                    UpdateDeviceSet();
                }
                catch (Exception e)
                {
                    Log.Warn(e, "Failed to initialize virtual shifting from remote-control presence");
                }
            }

            /// <summary>
            /// True only when shifting is on and no remote control exists: (true, false) gives
            /// true, every other pair gives false.
            /// </summary>
            public static bool ShouldDisableVirtualShiftingWithoutRemoteControl(
                bool virtualShiftingEnabled, bool hasRemoteControl) =>
                virtualShiftingEnabled && !hasRemoteControl;

            /// <summary>
            /// Saves the set's new state unless the manager has been disposed.
            /// </summary>
            private void OnDeviceSetChanged([CanBeNull] object sender, BaseDeviceSet e)
            {
                if (!IsDisposed)
                    UpdateDeviceSet();
            }

            /// <summary>
            /// Both user messages lead to the same weight check; after disposal they are logged and
            /// ignored.
            /// </summary>
            public void Handle(UserRefreshedMessage message)
            {
                if (IsDisposed)
                {
                    Log.Warn(GetType().Name + " disposed, but " + nameof(IHandle) + " got called");
                    return;
                }

                HandleUserDataChange(message.User);
            }

            public void Handle(UserDataChangedMessage message)
            {
                if (IsDisposed)
                {
                    Log.Warn("{Name} disposed, but {Handle} got called", nameof(DeviceSetManager), nameof(IHandle));
                    return;
                }

                HandleUserDataChange(message.Data);
            }

            public void Handle(DeviceInfoChangedMessage message)
            {
                if (IsDisposed)
                {
                    Log.Warn("{Name} disposed, but {Handle} got called", nameof(DeviceSetManager), nameof(IHandle));
                    return;
                }

                // Only devices belonging to the current set trigger a save; others are ignored, and so
                // are those that the first set's devices send while ResetDeviceSet still builds it.
                try
                {
                    if (DeviceSet?.SourceDevices.Any(d => d.Address.Equals(message.DeviceInfo.Address)) == true)
                        UpdateDeviceSet();
                }
                catch (Exception e)
                {
                    Log.Error(e, "Error during {Name}: {Message}", nameof(UpdateDeviceSet), e.Message);
                }
            }

            /// <summary>
            /// Releases the wrapper devices before disposing the set, then marks the manager
            /// disposed so later calls to the guarded members throw or return early.
            /// </summary>
            protected override void DoDisposeManaged()
            {
                if (IsDisposed)
                    return;

                DeviceSet?.GetSources().Apply(device => (device as WrapperDevice)?.Release());
                DeviceSet?.Dispose();

                IsDisposed = true;
            }

            /// <summary>
            /// The backing field is not set here; it is refreshed from the saved data when
            /// ChangeDeviceSetsDataIf applies settings.
            /// </summary>
            public bool UseSimulators
            {
                get => useSimulator;
                set
                {
                    CheckDisposed();
                    if (useSimulator == value)
                        return;

                    ChangeDeviceSetsDataIf(data =>
                    {
                        data.SimulatorAdapterOn = value;
                        return true;
                    });
                }
            }

            /// <summary>
            /// After saving, the simulator settings are applied again from a fresh load, so the
            /// backing field matches what was stored.
            /// </summary>
            public int SimulatorPower
            {
                get => simulatorPower;
                set
                {
                    CheckDisposed();
                    if (simulatorPower == value)
                        return;

                    ChangeDeviceSetsDataIf(data =>
                    {
                        data.SimulatorPower = value;
                        return true;
                    });

                    UpdateSimulatorSettings(DeviceSetsData);
                }
            }

            public bool SimulatorConstantPower
            {
                get => simulatorConstantPower;
                set
                {
                    CheckDisposed();
                    if (simulatorConstantPower == value)
                        return;

                    ChangeDeviceSetsDataIf(data =>
                    {
                        data.SimulatorConstantPower = value;
                        return true;
                    });

                    UpdateSimulatorSettings(DeviceSetsData);
                }
            }

            /// <summary>
            /// Null when the main adapter holds no simulator adapter; callers use null-conditional
            /// calls.
            /// </summary>
            public SimulatorDeviceAdapter SimulatorDeviceAdapter =>
                DeviceAdapter.GetAdapters(adapter => adapter is SimulatorDeviceAdapter)
                    .FirstOrDefault() as SimulatorDeviceAdapter;

            /// <summary>
            /// Reads the store on every access. When nothing is stored, the default data captured
            /// in the constructor is returned, so edits made through ChangeDeviceSetsDataIf change
            /// that shared instance before it is saved.
            /// </summary>
            public DeviceSetData DeviceSetsData
            {
                get
                {
                    var data = deviceSetsDao.Load();
                    if (data == null)
                    {
                        if (Debug)
                            Log.Debug("Using default bike");
                        data = defaultDeviceSetData;
                    }

                    return data;
                }
            }

            /// <summary>
            /// True once a power source has been saved in the bike set data.
            /// </summary>
            public bool HadDeviceConnected => DeviceSetsData?.BikeDeviceSet?.PowerSource != null;

            public BaseDeviceSet DeviceSet { get; private set; }

            public BikeDeviceSet BikeDeviceSet => DeviceSet as BikeDeviceSet;

            public MainDeviceAdapter DeviceAdapter { get; }

            /// <summary>
            /// Assigning a remote control turns virtual shifting on and clearing it turns it off,
            /// but only for bike sets.
            /// </summary>
            public void SetSource(DeviceSourceType type, [CanBeNull] AbstractDevice device)
            {
                CheckDisposed();
                DeviceSet.SetSource(type, device);
                if (type == DeviceSourceType.RemoteControl && BikeDeviceSet != null)
                    SetVirtualShiftingEnabled(device != null);
            }

            public bool IsDisposed { get; private set; }

            /// <summary>
            /// The live set is always updated; the stored data is saved and broadcast only when its
            /// value differs.
            /// </summary>
            public void SetVirtualShiftingEnabled(bool value)
            {
                CheckDisposed();

                if (BikeDeviceSet != null)
                    BikeDeviceSet.VirtualShiftingEnabled = value;

                ChangeDeviceSetsDataIf(data =>
                {
                    if (data.BikeDeviceSet.VirtualShiftingEnabled == value)
                        return false;

                    data.BikeDeviceSet.VirtualShiftingEnabled = value;
                    return true;
                });
            }

            /// <summary>
            /// Adapter devices whose address matches no device in the set are released; matching is
            /// by address only, not by instance.
            /// </summary>
            public void ReleaseRemovedDevices()
            {
                if (IsDisposed)
                    return;

                var appDevices = DeviceAdapter.GetDevices();
                var setDevices = DeviceSet.SourceDevices;

                var notUsedAppDevices = appDevices.ExceptBy(setDevices, device => device.Address);
                foreach (var device in notUsedAppDevices)
                {
                    DeviceAdapter.ReleaseDevice(device);
                }

                if (Debug)
                    Log.Debug("Devices connected: {DevicesCount}", DeviceAdapter.GetDevices().Count());
            }

            /// <summary>
            /// Nothing is saved, applied or broadcast when the callback returns false. On true the
            /// order is save, apply settings to the live set, then publish on a background thread.
            /// </summary>
            public void ChangeDeviceSetsDataIf(Func<DeviceSetData, bool> changeFunc)
            {
                var deviceSetData = DeviceSetsData;
                if (changeFunc.Invoke(deviceSetData))
                {
                    if (Debug)
                        Log.Debug("{DeviceSetName} changed: {@Data}", nameof(DeviceSetsData), deviceSetData);
                    deviceSetsDao.Save(deviceSetData);
                    UpdateSetting(deviceSetData);
                    messenger.PublishOnBackgroundThread(new DeviceSetDataChangedMessage(deviceSetData));
                }
            }

            private void UpdateSetting(DeviceSetData data)
            {
                UpdateBikeDeviceSetSettings(data);
                UpdateSimulatorSettings(data);
            }

            /// <summary>
            /// Example: a circumference of 2105 is stored in the environment as 2.105. A null tire
            /// size leaves the environment value unchanged, and failures are logged without
            /// stopping the caller.
            /// </summary>
            private void UpdateBikeDeviceSetSettings([NotNull] DeviceSetData data)
            {
                if (BikeDeviceSet == null)
                    return;

                try
                {
                    BikeDeviceSet.TireSize = TireSize.From(data.BikeDeviceSet.TireSize);
                    if (BikeDeviceSet.TireSize != null)
                        settings.WheelCircumference = BikeDeviceSet.TireSize.Circumference / 1000d;
                }
                catch (Exception e)
                {
                    Log.Error(e, "Unable to update {Name} with {ParamName} {ParamValue}",
                        nameof(DeviceEnvironment), nameof(BikeDeviceSetData.TireSize),
                        data.BikeDeviceSet.TireSize.Name);
                }
            }

            /// <summary>
            /// Copies the three simulator values into the backing fields, switches the simulator
            /// adapter on or off, and passes the data on to the live set.
            /// </summary>
            private void UpdateSimulatorSettings(DeviceSetData deviceSetsData)
            {
                useSimulator = deviceSetsData.SimulatorAdapterOn;
                simulatorPower = deviceSetsData.SimulatorPower;
                simulatorConstantPower = deviceSetsData.SimulatorConstantPower;
                if (Debug)
                    Log.Debug("Turn simulator adapter {UseSimulator}", useSimulator);
                if (useSimulator)
                    SimulatorDeviceAdapter?.TurnOn();
                else
                    SimulatorDeviceAdapter?.TurnOff();

                DeviceSet.UpdateSimulatorSettings(deviceSetsData);
            }

            /// <summary>
            /// Replaces the stored bike set data with a snapshot of the live bike set and always
            /// saves, even when there is no bike set.
            /// </summary>
            private void UpdateDeviceSet()
            {
                ChangeDeviceSetsDataIf(data =>
                {
                    if (BikeDeviceSet != null)
                        data.BikeDeviceSet = BikeDeviceSetData.From(BikeDeviceSet);
                    return true;
                });
            }

            /// <summary>
            /// Weights closer than 0.00001 count as unchanged, so 75.0 against 75.000001 is
            /// ignored.
            /// </summary>
            private void HandleUserDataChange(IUserProfile user)
            {
                if (Math.Abs(settings.UserWeight - user.Weight) < 0.00001)
                {
                    if (Debug)
                        Log.Debug("{UserDataName} changed, {ChangedProperty} value not changed", nameof(IUserProfile),
                            nameof(IUserProfile.Weight));
                    return;
                }

                try
                {
                    settings.UserWeight = user.Weight;
                    if (Debug)
                    {
                        Log.Debug(
                            "{UserDataName} changed, updating {ChangedProperty}: {SettingsName} = {SettingsValue}",
                            nameof(IUserProfile), nameof(DeviceEnvironment), nameof(settings.UserWeight),
                            settings.UserWeight);
                    }
                }
                catch (Exception e)
                {
                    Log.Error(e, "Unable to update DeviceEnvironment");
                }
            }

            private void CheckDisposed()
            {
                if (IsDisposed)
                    throw new ObjectDisposedException(GetType().Name);
            }

            /// <summary>
            /// Enabling Wi-Fi only turns the interface on. Disabling it returns the devices it
            /// dropped, and each is removed from every source slot its supported types cover.
            /// </summary>
            public void Handle(UserSettingsLocalChangedMessage message)
            {
                if (message == null)
                    return;

                if (message.Data.WifiSensorEnabled)
                {
                    DeviceAdapter.EnableWifiInterface();
                    return;
                }

                var devices = DeviceAdapter.DisableWifiInterface();
                if (devices == null || devices.Length <= 0) return;

                foreach (var device in devices)
                foreach (var type in device.SupportedSourceTypes.ToSingleValueList())
                    SetSource(type, null);
            }
        }
    }
}
