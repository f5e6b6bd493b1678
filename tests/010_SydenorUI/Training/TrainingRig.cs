using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SoldeTia.Bff.Model.Response;
using ANT_Managed_Library;
using Caliburn.Micro;
using PeldaRia.GeoMaths;
using SoldeTia.Bff.Client;
using Sydenor.Backend;
using Sydenor.Backend.Avatar;
using Sydenor.Backend.Avatar.Model;
using Sydenor.Backend.Career;
using Sydenor.Backend.Device;
using Sydenor.Backend.Device.Ant;
using Sydenor.Backend.Device.Commands;
using Sydenor.Backend.Device.Messages;
using Sydenor.Backend.DeviceSet;
using Sydenor.Backend.Settings;
using Sydenor.Backend.Training;
using Sydenor.Backend.User;
using Sydenor.Backend.User.Model;
using Sydenor.Backend.User.Settings;
using UnityEngine;
using IHttpRequestManager = Sydenor.Http.IHttpRequestManager;

namespace Sydenor.Tests.SydenorUI.Training
{
    /// <summary>
    /// A rider's equipment as the app wires it: the device set manager over the main device adapter,
    /// with an ANT+ trainer (on the stand-in stick) as the bike's power source, and the training
    /// manager that makes the rides. The test sets the trainer's power with Pedal. (The device-set
    /// simulator gives its first sample only after its two-second timers, so a trainer stands in.)
    /// </summary>
    public sealed class TrainingRig : IDisposable
    {
        private const ushort TrainerNumber = 4321;
        private const byte FitnessEquipment = 17;
        private byte events;
        private ushort accumulated;

        private sealed class Discovered : IHandle<DeviceDiscoveredMessage>
        {
            public readonly List<DeviceInfo> Devices = new List<DeviceInfo>();
            public void Handle(DeviceDiscoveredMessage message) => Devices.Add(message.DeviceInfo);
        }

        public TrainingRig()
        {
            EngineLoop.RunFrame();
            AppConfig.LoadForTests("DisableBleAdapter = true");
            var services = new Dictionary<Type, object>
            {
                [typeof(IEventAggregator)] = Messenger,
                [typeof(IUserProfileManager)] = Fake.Of<IUserProfileManager>(("GetUser", _ => User)),
                [typeof(IUserAvatarManager)] = Fake.Of<IUserAvatarManager>(("GetCurrentUserAvatarSetup", _ => new UserAvatarSetup())),
                [typeof(IUserSettingsManager)] = Settings,
            };
            IoC.GetInstance = (type, key) => services.TryGetValue(type, out var s) ? s : type.IsInterface ? Fake.Of(type) : null;

            ANT_Common.DetectedUSBDevices = 1;
            var environment = DeviceEnvironment.GetInstance();
            var adapter = new MainDeviceAdapter(environment, Fake.Of<IPlatformProvider>(), Fake.Of<Sydenor.Backend.Network.Zeroconf.INetServiceBrowserFactory>(),
                Fake.Of<Sydenor.Backend.Network.Retry.IRetryPolicyFactory>(), Settings,
                Fake.Of<Sydenor.Backend.NetworkChecking.INetworkCheckingManager>(), new CommandTransformerFactory());
            Devices = new DeviceSetManager(Fake.Of<IDeviceSetsDao>(), environment, adapter, null,
                new SampleSourceFactory(Fake.Of<Sydenor.Backend.Device.Shifting.VirtualGearing.IVirtualGearManager>(),
                    Fake.Of<Sydenor.Backend.Device.RemoteControl.IRemoteControlControllerFactory>(), Messenger));
            services[typeof(DeviceSetManager)] = Devices;

            // The trainer found by a scan and made the bike's power source.
            var discovered = new Discovered();
            Messenger.Subscribe(discovered);
            ant = (AntDeviceAdapter)adapter.GetAdapters(a => a is AntDeviceAdapter).Single();
            ant.StartScan();
            Pedal(0);
            Trainer = ant.CreateDevice(discovered.Devices.Single());
            Devices.SetSource(DeviceSourceType.CyclingPower, Trainer);

            Trainings = TrainingsOf(User);
        }

        /// <summary>
        /// The training manager of a rider on this equipment.
        /// </summary>
        public TrainingManager TrainingsOf(BffUserProfile user)
        {
            // The user's achievements, loaded before any ride as the app's mandatory data (none here).
            var career = new CareerManager(user.FirebaseUid,
                Fake.Of<IBffAchievementClient>(("GetUserAchievementsAsync", _ => Task.FromResult(new AchievementContractData[0]))),
                Fake.Of<IBffCareerClient>(), Fake.Of<IHttpRequestManager>(), Fake.Of<Sydenor.Backend.Auth.AuthService.IOAuthTokenProvider>());
            career.GetFreshCareerAchievementsAsync().GetAwaiter().GetResult();
            return new TrainingManager(Fake.Of<IUserProfileManager>(("GetUser", _ => user)), Devices, career,
                Fake.Of<IUserAvatarManager>(("GetCurrentUserAvatarSetup", _ => new UserAvatarSetup())),
                Fake.Of<Sydenor.Backend.AR.Avatar.IAssetInstanceManager>(), Settings,
                Fake.Of<Sydenor.Backend.FeatureFlags.IFeatureFlagManager>());
        }

        private readonly AntDeviceAdapter ant;

        public EventAggregator Messenger { get; } = new EventAggregator();

        public BffUserProfile User { get; } = new BffUserProfile { FirebaseUid = "fb-1", Username = "anna", Weight = 60, Ftp = 220, UserColor = "#ff8800" };

        public IUserSettingsManager Settings { get; } = Fake.Of<IUserSettingsManager>(
            ("GetRemoteSettings", _ => new UserSettingsDataRemote()), ("GetLocalSettings", _ => new UserSettingsDataLocal()));

        public DeviceSetManager Devices { get; }

        public BaseDevice Trainer { get; }

        public TrainingManager Trainings { get; }

        // The trainer's next page: instant power in watts.
        public void Pedal(int watts)
        {
            events++;
            accumulated += (ushort)watts;
            var page = new byte[] { 0x19, events, 90, (byte)accumulated, (byte)(accumulated >> 8), (byte)watts, (byte)((watts >> 8) & 0x0F), 0x30 };
            for (int i = 0; i < ANT_Device.Current.getNumChannels(); i++)
                ANT_Device.Current.getChannel(i).Broadcast(TrainerNumber, FitnessEquipment, 5, page);
        }

        // A straight route along a meridian, a point every 10 m.
        public static Trajectory Route(double meters)
        {
            int count = (int)(meters / 10) + 1;
            var points = new GeoPoint[count];
            var distances = new double[count];
            for (int i = 0; i < count; i++)
            {
                points[i] = new GeoPoint(46.0 + i * 10 / 111_195.0, 10.0, 500);
                distances[i] = i * 10;
            }
            var route = new Trajectory();
            route.Load(points, distances);
            return route;
        }

        public void Dispose()
        {
            Devices.Dispose();
            Devices.DeviceAdapter.Dispose();
            ANT_Common.DetectedUSBDevices = 0;
        }
    }
}
