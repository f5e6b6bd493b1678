using System;
using System.Linq;
using Caliburn.Micro;
using Sydenor.Backend.Activity.Model;
using Sydenor.Backend.Logging;
using Sydenor.Backend.Logging.Metrics.Common;
using Sydenor.Backend.Network;
using Sydenor.Backend.Training;
using Sydenor.Backend.Training.Riders;
using Sydenor.Backend.User.Model;
using Sydenor.Tests.SydenorUI.Training;
using Xunit;
using static Sydenor.Tests.Server.StandInServer;

namespace Sydenor.Tests.Server
{
    /// <summary>
    /// Riders together on a route through the backend stand-in's multiplayer relay.
    /// </summary>
    [Collection("EngineLoop")]
    public class RelayTests : IDisposable
    {
        /// <summary>
        /// Disposed after the rig in Dispose.
        /// </summary>
        private readonly StandInServer server = new StandInServer();
        private readonly TrainingRig rig = new TrainingRig();

        public void Dispose()
        {
            rig.Dispose();
            server.Dispose();
        }

        private string Relay => "127.0.0.1:" + server.Host.RelayPort;

        // A rider's route ride on the rig's trainer with its network controller, as the route's
        // training screen starts them.
        private (RouteTraining Training, NetworkControllerRide Network) Ride(BffUserProfile user, int routeId)
        {
            // Every ride uses the same rig route; routeId is passed only to the network setting,
            // and that id alone places riders together or apart.
            var training = rig.TrainingsOf(user).CreateRouteTraining(null, TrainingRig.Route(1000), ActivityTrainingType.Route, Guid.NewGuid());
            var setting = new NetworkControllerSetting
            {
                RouteId = routeId, Trajectory = training.MainRider.Route, MpEndPointUrl = Relay, MpClientAppId = "Windows//1.0.0",
                TrainingSessionId = training.TrainingSessionId.ToString()
            };
            // The training must start before its network controller is built on it.
            Assert.True(training.Start());
            var network = new NetworkControllerRide(training, setting, new EventAggregator(), new MpCommonLogger(), new DummyMetricManager());
            // Without this hook, remote riders would never be added to AllRiders, which is where
            // Seen looks.
            network.MultiplayerClientDataManager.RiderConnected += training.AddNetRider;
            return (training, network);
        }

        [Fact]
        public void TwoRidersOnOneRouteSeeEachOthersRiderAndRideData()
        {
            var anna = Ride(rig.User, 7);
            var ben = Ride(new BffUserProfile { FirebaseUid = "fb-2", Username = "ben", Weight = 75, Ftp = 260, UserColor = "#0088ff" }, 7);
            var elsewhere = Ride(new BffUserProfile { FirebaseUid = "fb-3", Username = "cleo", Weight = 58, Ftp = 200, UserColor = "#00ff88" }, 8);
            var rides = new[] { anna, ben, elsewhere };

            // Returns the net rider with the given uid only once it has received runtime data;
            // otherwise it returns null.
            NetRider Seen((RouteTraining Training, NetworkControllerRide Network) by, string uid) =>
                by.Training.AllRiders.OfType<NetRider>().FirstOrDefault(r => r.FirebaseUid == uid && r.ReceivedRuntimeData);
            RunUntil(() =>
            {
                // Pedals at 250 on each pass so the riders advance and their route distances grow
                // above zero.
                rig.Pedal(250);
                foreach (var ride in rides)
                {
                    ride.Training.Update();
                    ride.Network.Update();
                }
                // The loop ends only when anna sees ben and ben sees anna, each with a positive
                // distance.
                return Seen(anna, "fb-2")?.RouteDistance > 0 && Seen(ben, rig.User.FirebaseUid)?.RouteDistance > 0;
            });

            Assert.Equal("ben", Seen(anna, "fb-2").Username);
            Assert.Equal("anna", Seen(ben, rig.User.FirebaseUid).Username);
            // Cleo rides route 8, so no net rider ever joins her training.
            Assert.Empty(elsewhere.Training.AllRiders.OfType<NetRider>());
            foreach (var ride in rides)
                ride.Network.EndClient();
        }
    }
}
