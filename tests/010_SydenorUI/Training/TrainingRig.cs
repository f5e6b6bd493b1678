using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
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
using Sydenor.Backend.Route.Detail;
using Sydenor.Backend.Training;
using Sydenor.Backend.Training.OrchestratedTraining;
using Sydenor.Backend.Training.OrchestratedTraining.Controllers;
using Sydenor.Backend.Training.Settings;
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
        /// <summary>
        /// The number the trainer broadcasts with and is discovered by.
        /// </summary>
        private const ushort TrainerNumber = 4321;
        private const byte FitnessEquipment = 17;
        /// <summary>
        /// Page counter; as a byte it wraps from 255 back to 0.
        /// </summary>
        private byte events;
        /// <summary>
        /// Running sum of all watts sent; as a ushort it wraps at 65,536.
        /// </summary>
        private ushort accumulated;

        /// <summary>
        /// Collects the devices announced on the messenger while the scan runs.
        /// </summary>
        private sealed class Discovered : IHandle<DeviceDiscoveredMessage>
        {
            public readonly List<DeviceInfo> Devices = new List<DeviceInfo>();
            public void Handle(DeviceDiscoveredMessage message) => Devices.Add(message.DeviceInfo);
        }

        public TrainingRig()
        {
            // A frame is run before anything else is built.
            EngineLoop.RunFrame();
            // Zones is already an empty container from its initializer; here it gets Z1 up to the
            // FTP of 220 W and Z2 from 220 W up without limit.
            Zones.AddZone(new BffUserZoneItemsContainer
            {
                Type = ZoneType.Power,
                Items = new IUserZoneItem[]
                {
                    new BffUserZoneItem { Name = "Z1", Color = "#808080", AbsMax = User.Ftp },
                    new BffUserZoneItem { Name = "Z2", Color = "#ff0000", AbsMin = User.Ftp, AbsMax = double.PositiveInfinity },
                },
            });
            // The config is loaded before the device adapter is built.
            AppConfig.LoadForTests("DisableBleAdapter = true");
            var services = new Dictionary<Type, object>
            {
                [typeof(IEventAggregator)] = Messenger,
                [typeof(IUserProfileManager)] = Fake.Of<IUserProfileManager>(("GetUser", _ => User)),
                [typeof(IUserAvatarManager)] = Fake.Of<IUserAvatarManager>(("GetCurrentUserAvatarSetup", _ => new UserAvatarSetup())),
                [typeof(IUserSettingsManager)] = Settings,
            };
            // This replaces the resolver outright. Listed types come from the dictionary, other
            // interfaces get a new fake, and concrete types resolve to null.
            IoC.GetInstance = (type, key) => services.TryGetValue(type, out var s) ? s : type.IsInterface ? Fake.Of(type) : null;

            ANT_Common.DetectedUSBDevices = 1;
            var environment = DeviceEnvironment.GetInstance();
            var adapter = new MainDeviceAdapter(environment, Fake.Of<IPlatformProvider>(), Fake.Of<Sydenor.Backend.Network.Zeroconf.INetServiceBrowserFactory>(),
                Fake.Of<Sydenor.Backend.Network.Retry.IRetryPolicyFactory>(), Settings,
                Fake.Of<Sydenor.Backend.NetworkChecking.INetworkCheckingManager>(), new CommandTransformerFactory());
            Devices = new DeviceSetManager(Fake.Of<IDeviceSetsDao>(), environment, adapter, null,
                new SampleSourceFactory(Fake.Of<Sydenor.Backend.Device.Shifting.VirtualGearing.IVirtualGearManager>(),
                    Fake.Of<Sydenor.Backend.Device.RemoteControl.IRemoteControlControllerFactory>(), Messenger));
            // The lambda above captures the dictionary itself, so this entry, added later, is
            // still found.
            services[typeof(DeviceSetManager)] = Devices;

            // The trainer found by a scan and made the bike's power source.
            var discovered = new Discovered();
            Messenger.Subscribe(discovered);
            // Exactly one ANT adapter is expected; Single throws if there is none or more than
            // one.
            ant = (AntDeviceAdapter)adapter.GetAdapters(a => a is AntDeviceAdapter).Single();
            ant.StartScan();
            // This first page is what the scan sees, so the trainer is discovered here; Single
            // below throws unless this produced exactly one discovery.
            Pedal(0);
            Trainer = ant.CreateDevice(discovered.Devices.Single());
            // The trainer becomes the power source, so every ride built on Devices reads the watts
            // that Pedal sends.
            Devices.SetSource(DeviceSourceType.CyclingPower, Trainer);

            Career = CareerOf(User);
            Trainings = TrainingsOf(User, Career);
        }

        // The user's career, loaded before any ride as the app's mandatory data: the status from the
        // BFF, the levels from the CDN's career file, the achievements (none here).
        private static CareerManager CareerOf(BffUserProfile user)
        {
            // 1200 experience falls between the 1000 and 3000 thresholds of the served level file.
            // The achievements client returns none.
            var career = new CareerManager(user.FirebaseUid,
                Fake.Of<IBffAchievementClient>(("GetUserAchievementsAsync", _ => Task.FromResult(new AchievementContractData[0]))),
                Fake.Of<IBffCareerClient>(("GetUserStatus", _ => Task.FromResult(new CareerStatusContractData { Experience = 1200 }))),
                Fake.Of<IHttpRequestManager>(("AddOperation", _ => Task.FromResult(new System.Net.Http.HttpResponseMessage { Content = new System.Net.Http.StringContent(
                    "[{\"id\":\"1\",\"title\":\"Rookie\",\"sublevels\":[{\"id\":\"1\",\"experience\":0},{\"id\":\"2\",\"experience\":1000},{\"id\":\"3\",\"experience\":3000}]}]") }))),
                Fake.Of<Sydenor.Backend.Auth.AuthService.IOAuthTokenProvider>());
            // Waits for the async load with no cancellation before returning, so the career is
            // ready when any ride starts.
            career.MandatoryDataInit(default).GetAwaiter().GetResult();
            return career;
        }

        /// <summary>
        /// The training manager of a rider on this equipment.
        /// </summary>
        public TrainingManager TrainingsOf(BffUserProfile user, CareerManager career = null)
        {
            // Each call builds a new training manager on the same devices and settings. With no
            // career given, it loads a new one for the user.
            return new TrainingManager(Fake.Of<IUserProfileManager>(("GetUser", _ => user), ("GetUserZones", _ => Zones)), Devices, career ?? CareerOf(user),
                Fake.Of<IUserAvatarManager>(("GetCurrentUserAvatarSetup", _ => new UserAvatarSetup())),
                Fake.Of<Sydenor.Backend.AR.Avatar.IAssetInstanceManager>(), Settings,
                Fake.Of<Sydenor.Backend.FeatureFlags.IFeatureFlagManager>());
        }

        /// <summary>
        /// Assigned once in the constructor and used only there.
        /// </summary>
        private readonly AntDeviceAdapter ant;

        public EventAggregator Messenger { get; } = new EventAggregator();

        public BffUserProfile User { get; } = new BffUserProfile { FirebaseUid = "fb-1", Username = "anna", Weight = 60, Ftp = 220, UserColor = "#ff8800" };

        // The rider's power zones, as the BFF gives them: below and above the FTP.
        public BffUserZonesContainer Zones { get; } = new BffUserZonesContainer();

        /// <summary>
        /// The remote and local settings come back empty each time.
        /// </summary>
        public IUserSettingsManager Settings { get; } = Fake.Of<IUserSettingsManager>(
            ("GetRemoteSettings", _ => new UserSettingsDataRemote()), ("GetLocalSettings", _ => new UserSettingsDataLocal()));

        public DeviceSetManager Devices { get; }

        public BaseDevice Trainer { get; }

        public TrainingManager Trainings { get; }

        public CareerManager Career { get; }

        // The trainer's next page: instant power in watts.
        public void Pedal(int watts)
        {
            // Example after Pedal(0) then Pedal(160): events is 2 and accumulated is 160.
            events++;
            accumulated += (ushort)watts;
            // The instant power goes in as its low byte and its next four bits, so 250 W becomes
            // 250 and 0. The counter and the power sum go in as well.
            var page = new byte[] { 0x19, events, 90, (byte)accumulated, (byte)(accumulated >> 8), (byte)watts, (byte)((watts >> 8) & 0x0F), 0x30 };
            // The page is broadcast on every channel of the current device, so whichever channel
            // the trainer was opened on receives it.
            for (int i = 0; i < ANT_Device.Current.getNumChannels(); i++)
                ANT_Device.Current.getChannel(i).Broadcast(TrainerNumber, FitnessEquipment, 5, page);
        }

        // A ride of a route of the given length, its controller run by the orchestrator as the
        // training screen runs it.
        public RouteTrainingOrchestratedController Ride(TrainingOrchestrator orchestrator, double meters, RouteDetail route = null)
        {
            // A frame is run first so the engine is up to date before the training starts.
            EngineLoop.RunFrame();
            // The settings hold the given route, which may be null, but the controller below rides
            // a straight route of the given length.
            var settings = TrainingScreenSettings.CreateTraining(route, null, null, null, null, null, null, null, null, Guid.NewGuid(), null);
            var controller = new RouteTrainingOrchestratedController(Trainings, Route(meters), settings, Settings, Messenger);
            // The controller is passed as the only orchestrated controller, updatable and
            // disposable; the other lists are empty, so no preparation, queued update or end step
            // runs.
            orchestrator.StartTraining(new Dictionary<Type, IOrchestratedController> { [controller.GetType()] = controller },
                new List<IOrchestratedPreparable>(), new Queue<IOrchestratedQueuedUpdatable>(),
                new List<IOrchestratedUpdatable> { controller }, new List<IOrchestratedEndable>(), new List<IDisposable> { controller },
                CancellationToken.None);
            return controller;
        }

        // A straight route along a meridian, a point every 10 m.
        public static Trajectory Route(double meters)
        {
            // Example: 1000 m gives 101 points at 0 to 1000 m; a length that is not a multiple of
            // 10 is cut down to the last full 10 m.
            int count = (int)(meters / 10) + 1;
            var points = new GeoPoint[count];
            var distances = new double[count];
            for (int i = 0; i < count; i++)
            {
                // Dividing 10 by 111,195 m per degree moves each point about 10 m north at a fixed
                // altitude of 500.
                points[i] = new GeoPoint(46.0 + i * 10 / 111_195.0, 10.0, 500);
                distances[i] = i * 10;
            }
            var route = new Trajectory();
            route.Load(points, distances);
            return route;
        }

        public void Dispose()
        {
            // The device set is disposed before its adapter. The USB count then goes back to 0 so
            // the next rig starts with the stick unplugged.
            Devices.Dispose();
            Devices.DeviceAdapter.Dispose();
            ANT_Common.DetectedUSBDevices = 0;
        }
    }
}
