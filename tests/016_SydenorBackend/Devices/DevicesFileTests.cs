/*
 * Pairs the trainer and heart-rate strap described by a devices file. Each test gets its own
 * temporary data folder holding devices.json, and the engine loop is told to use it. BLE is
 * disabled, and IoC answers the messenger and a user profile while faking other interfaces. A
 * MainDeviceAdapter starts scanning in the constructor, so discoveries pile up in the list. Pair
 * then waits for the right one, creates the device and assigns it in the DeviceSetManager. Dispose
 * tears down the set before its adapter.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Caliburn.Micro;
using Sydenor.Backend;
using Sydenor.Backend.Device;
using Sydenor.Backend.Device.Commands;
using Sydenor.Backend.Device.Messages;
using Sydenor.Backend.DeviceSet;
using Sydenor.Backend.Settings;
using Sydenor.Backend.User;
using Sydenor.Backend.User.Model;
using Sydenor.Tests.SydenorUI;
using UnityEngine;
using Xunit;

namespace Sydenor.Tests.Backend.Devices
{
    /// <summary>
    /// A rider's devices from the devices file in the data folder, as the app finds and pairs them:
    /// the stick's smart trainer and heart-rate strap, scanned by the main device adapter and set as
    /// the device set's sources.
    /// </summary>
    [Collection("EngineLoop")]
    public sealed class DevicesFileTests : IDisposable
    {
        /// <summary>
        /// The 150 W, 85 rpm and 128 bpm the tests expect are the values this file gives the
        /// simulated devices.
        /// </summary>
        private const string File = @"{
            ""antStick"": true,
            ""ant"": [
                { ""type"": ""trainer"", ""deviceNumber"": 4321, ""power"": 150, ""cadence"": 85 },
                { ""type"": ""heartRate"", ""deviceNumber"": 777, ""heartRate"": 128 }
            ]
        }";

        /// <summary>
        /// xUnit builds a new instance per test, so each test gets its own folder and file.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "sydenor-tests-" + Guid.NewGuid().ToString("N"));
        private readonly List<DeviceInfo> discovered = new List<DeviceInfo>();
        // Held here: the messenger keeps its subscribers only weakly.
        private readonly Discovered subscriber;
        private readonly DeviceSetManager devices;

        private sealed class Discovered : IHandle<DeviceDiscoveredMessage>
        {
            /// <summary>
            /// Set to the test's discovered list, so discoveries land in that field.
            /// </summary>
            public List<DeviceInfo> Devices;
            public void Handle(DeviceDiscoveredMessage message) => Devices.Add(message.DeviceInfo);
        }

        public DevicesFileTests()
        {
            EngineLoop.SetDataFolder(folder);
            // WriteAllText does not create directories, so SetDataFolder must leave the folder in
            // place; the file is written before the first frame runs.
            System.IO.File.WriteAllText(Path.Combine(folder, "devices.json"), File);
            EngineLoop.RunFrame();
            // With BLE off, only the ANT devices from the file are found.
            AppConfig.LoadForTests("DisableBleAdapter = true");
            var messenger = new EventAggregator();
            subscriber = new Discovered { Devices = discovered };
            messenger.Subscribe(subscriber);
            var services = new Dictionary<Type, object>
            {
                [typeof(IEventAggregator)] = messenger,
                [typeof(IUserProfileManager)] = Fake.Of<IUserProfileManager>(("GetUser", _ => new BffUserProfile { FirebaseUid = "fb-1", Weight = 70 })),
            };
            // Registered services come first, then any other interface gets a fake, and concrete
            // types get null.
            IoC.GetInstance = (type, key) => services.TryGetValue(type, out var s) ? s : type.IsInterface ? Fake.Of(type) : null;
            var environment = DeviceEnvironment.GetInstance();
            var adapter = new MainDeviceAdapter(environment, Fake.Of<IPlatformProvider>(), Fake.Of<Sydenor.Backend.Network.Zeroconf.INetServiceBrowserFactory>(),
                Fake.Of<Sydenor.Backend.Network.Retry.IRetryPolicyFactory>(), Fake.Of<IUserSettingsManager>(),
                Fake.Of<Sydenor.Backend.NetworkChecking.INetworkCheckingManager>(), new CommandTransformerFactory());
            devices = new DeviceSetManager(Fake.Of<IDeviceSetsDao>(), environment, adapter, null,
                new SampleSourceFactory(Fake.Of<Sydenor.Backend.Device.Shifting.VirtualGearing.IVirtualGearManager>(),
                    Fake.Of<Sydenor.Backend.Device.RemoteControl.IRemoteControlControllerFactory>(), messenger));
            // Scanning starts here so devices are discovered while each test waits in Pair.
            adapter.StartScan();
        }

        // Runs frames until the condition holds (the sensors send four pages a second).
        private static void Until(Func<bool> condition)
        {
            // A ten-second wall-clock limit; if time runs out, the final assert fails.
            var end = DateTime.UtcNow.AddSeconds(10);
            while (!condition() && DateTime.UtcNow < end)
            {
                Thread.Sleep(10);
                EngineLoop.RunFrame();
            }

            Assert.True(condition());
        }

        // The scanned device with the type's source, once a page has told it.
        private BaseDevice Pair(DeviceSourceType type)
        {
            DeviceInfo info = null;
            // Takes the latest discovery whose flags include the type, since a device may be
            // announced again as its pages tell more.
            Until(() => (info = discovered.LastOrDefault(d => d.SupportedSourceTypes.HasFlag(type))) != null);
            var device = devices.DeviceAdapter.CreateDevice(info);
            devices.SetSource(type, device);
            return device;
        }

        [Fact]
        public void TheScannedTrainerIsPairedAndInErgItsPowerFollowsTheTarget()
        {
            var trainer = Pair(DeviceSourceType.CyclingControllable);
            // The trainer also becomes the power source so the set's power value comes from it.
            devices.SetSource(DeviceSourceType.CyclingPower, trainer);
            Until(() => trainer.IsConnected && devices.DeviceSet.CurrentValue(SydenorAttribute.Power)?.Value == 150);

            // In ERG the simulated trainer's reported power moves to the 220 W target, which the
            // loop waits for.
            Assert.True(devices.BikeDeviceSet.ResistanceController.SetTargetPower(220));
            Until(() => devices.DeviceSet.CurrentValue(SydenorAttribute.Power)?.Value == 220);
        }

        [Fact]
        public void TheHeartRateStrapsValueReachesTheHeartRateSource()
        {
            var strap = Pair(DeviceSourceType.HeartRate);
            Until(() => devices.DeviceSet.CurrentValue(SydenorAttribute.HeartRate) != null);

            Assert.Equal(DeviceSourceType.HeartRate, devices.DeviceSet.GetSourceTypesDeviceIsAssignedTo(strap));
            Assert.Equal(128, devices.DeviceSet.CurrentValue(SydenorAttribute.HeartRate).Value);
        }

        public void Dispose()
        {
            // The device set is disposed before the adapter it uses; only the file is deleted, and
            // the folder stays.
            devices.Dispose();
            devices.DeviceAdapter.Dispose();
            System.IO.File.Delete(Path.Combine(folder, "devices.json"));
        }
    }
}
