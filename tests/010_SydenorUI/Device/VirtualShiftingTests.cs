using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Caliburn.Micro;
using Sydenor.Backend;
using Sydenor.Backend.Device;
using Sydenor.Backend.Device.Commands;
using Sydenor.Backend.Device.Shifting;
using Sydenor.Backend.Device.Shifting.Message;
using Sydenor.Backend.Device.Shifting.VirtualGearing;
using Sydenor.Backend.DeviceSet;
using Sydenor.Backend.Settings;
using Sydenor.Backend.Training.Physics;
using Sydenor.Backend.User;
using Sydenor.Backend.User.Model;
using Sydenor.UI.Training.Shifting;
using UnityEngine;
using Xunit;

namespace Sydenor.Tests.SydenorUI.Device
{
    /// <summary>
    /// Virtual shifting on the simulated trainer (Cycling SuperDevice 1) as the user container wires
    /// it: the device set manager with the app's gear manager, the trainer paired as the bike's
    /// controllable source with virtual shifting switched on, and the shifting processor on the
    /// messenger. The ride screen listens to the shifting state.
    /// </summary>
    [Collection("EngineLoop")]
    public sealed class VirtualShiftingTests : IDisposable
    {
        private readonly List<ShiftingStateMessage> states = new List<ShiftingStateMessage>();
        private readonly States subscriber;
        private readonly DeviceSetManager devices;
        private readonly ShiftingCommandProcessor processor;

        private sealed class States : IHandle<ShiftingStateMessage>
        {
            public List<ShiftingStateMessage> Messages;
            public void Handle(ShiftingStateMessage message) { lock (Messages) Messages.Add(message); }
        }

        public VirtualShiftingTests()
        {
            EngineLoop.RunFrame();
            AppConfig.LoadForTests("DisableBleAdapter = true");
            var messenger = new EventAggregator();
            subscriber = new States { Messages = states };
            messenger.Subscribe(subscriber);
            var services = new Dictionary<Type, object>
            {
                [typeof(IEventAggregator)] = messenger,
                [typeof(IUserProfileManager)] = Fake.Of<IUserProfileManager>(("GetUser", _ => new BffUserProfile { FirebaseUid = "fb-1", Weight = 70 })),
            };
            IoC.GetInstance = (type, key) => services.TryGetValue(type, out var s) ? s : type.IsInterface ? Fake.Of(type) : null;
            var environment = DeviceEnvironment.GetInstance();
            var adapter = new MainDeviceAdapter(environment, Fake.Of<IPlatformProvider>(), Fake.Of<Sydenor.Backend.Network.Zeroconf.INetServiceBrowserFactory>(),
                Fake.Of<Sydenor.Backend.Network.Retry.IRetryPolicyFactory>(), Fake.Of<IUserSettingsManager>(),
                Fake.Of<Sydenor.Backend.NetworkChecking.INetworkCheckingManager>(), new CommandTransformerFactory());
            devices = new DeviceSetManager(Fake.Of<IDeviceSetsDao>(), environment, adapter, null,
                new SampleSourceFactory(new VirtualGearManager(DefaultGearSetProvider.Default, GearRangePreset.MixedTerrain),
                    Fake.Of<Sydenor.Backend.Device.RemoteControl.IRemoteControlControllerFactory>(), messenger));
            processor = new ShiftingCommandProcessor(devices, messenger);

            // Settings → Developer → Use simulator; the trainer as the controllable source, virtual shifting on.
            devices.UseSimulators = true;
            var trainer = devices.DeviceAdapter.CreateDevice(devices.SimulatorDeviceAdapter.GenerateDiscoveredDevice(0));
            devices.SetSource(DeviceSourceType.CyclingControllable, trainer);
            devices.SetVirtualShiftingEnabled(true);
            Until(() => trainer.IsConnected ? trainer : null);
        }

        // Runs frames until the value is there (at most 10 s).
        private static T Until<T>(Func<T> value) where T : class
        {
            var end = DateTime.UtcNow.AddSeconds(10);
            T result;
            while ((result = value()) == null && DateTime.UtcNow < end)
            {
                Thread.Sleep(10);
                EngineLoop.RunFrame();
            }

            Assert.NotNull(result);
            return result;
        }

        private ShiftingStateMessage Last(Func<ShiftingStateMessage, bool> match)
        {
            lock (states)
                return states.LastOrDefault(s => s.Active && match(s));
        }

        [Fact]
        public void TheRidesSimModeAndEachShiftReachTheRideScreenAsTheShiftingStateWithTheGear()
        {
            // The ride's slope puts the trainer in Sim: the shifting shows, with the controller's gear.
            devices.BikeDeviceSet.ResistanceController.SetTargetSlope(new RiderPhysics(70, BikePhysicalModelProperties.DefaultRoad), 0, 0);
            var controller = devices.BikeDeviceSet.ShiftingController;
            var start = Until(() => Last(s => s.CurrentGear != null));
            Assert.Equal(new GearIndicator(controller.FrontIndex, controller.RearIndex), start.CurrentGear);

            // The ride screen's + shifts one gear harder.
            Assert.True(controller.ApplyShift(ShiftAction.GearHarder));
            var shifted = Until(() => Last(s => s.CurrentGear != start.CurrentGear));
            Assert.Equal(start.CurrentGear.RearGearIndex + 1, shifted.CurrentGear.RearGearIndex);
        }

        public void Dispose()
        {
            devices.Dispose();
            devices.DeviceAdapter.Dispose();
        }
    }
}
