using System;
using System.Threading.Tasks;
using Sydenor.Backend.Activity.Model;
using Sydenor.Backend.Friend.Model;
using Sydenor.Backend.Route.Detail;
using Sydenor.Backend.Training.Customization;
using Sydenor.Backend.Training.Riders;
using Sydenor.Backend.User;
using Sydenor.Backend.User.Model;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Training.DetailedRiders;
using Sydenor.UI.UIToolkit.Training.Main;
using Sydenor.UI.UIToolkit.Training.NearbyRiders;
using Sydenor.UI.UIToolkit.Training.RideChat;
using Sydenor.Start;
using PeldaRia.Utils.Threading;
using PeldaRia.Utils.Units;
using UnityEngine;
using UnityEngine.UIElements;
using Xunit;

namespace Sydenor.Tests.SydenorUI.Training
{
    /// <summary>
    /// The training screen's indicator tiles, filled from a rider whose trainer gave its power:
    /// 10 s at 160 W, a lap, then 5 s at 250 W; also a riders-list row and the ride chat's author
    /// menu.
    /// </summary>
    [Collection("EngineLoop")]
    public class MainWidgetIndicatorsTests : IDisposable
    {
        private readonly TrainingRig rig = new TrainingRig();
        private readonly GameObject widget = new GameObject("MainWidget");

        public void Dispose()
        {
            UnityEngine.Object.DestroyImmediate(widget);
            rig.Dispose();
        }

        // One second of riding per step, as the training's updates record it (on the engine's
        // main thread, where the app runs them).
        private static void Ride(TrainingRig rig, RealRider rider, int watts, int fromSecond, int toSecond)
        {
            EngineLoop.RunFrame();
            for (int t = fromSecond; t <= toSecond; t++)
            {
                rig.Pedal(watts);
                rider.Update(t, t);
            }
        }

        private (string value, string unit) Show(TrainingStatsIndicatorType type, SydenorRider rider)
        {
            var indicators = widget.GetComponent<MainWidgetIndicators>() ?? widget.AddComponent<MainWidgetIndicators>();
            var tile = new VisualElement();
            tile.Add(new Label { name = "Value" });
            tile.Add(new Label { name = "Unit", text = "old" });
            var item = indicators.CreateIndicator(tile, type);
            // A tile refreshes at most every 100 ms of game time.
            do
            {
                System.Threading.Thread.Sleep(10);
                EngineLoop.RunFrame();
            } while (Time.time < 0.2f);
            indicators.UpdateIndicator(item, rider, UnitSystem.Metric);
            return (item.Value.text, item.Unit.text);
        }

        private RealRider Rider() =>
            rig.Trainings.CreateRouteTraining(null, TrainingRig.Route(1000), ActivityTrainingType.Route, Guid.NewGuid()).MainRider;

        [Fact]
        public void TheAveragePowerTileShowsTheRidersAverageFromItsTrainer()
        {
            var rider = Rider();
            rig.Pedal(160);
            Ride(rig, rider, 160, 1, 10);

            Assert.Equal(("160", "AVG (W)"), Show(TrainingStatsIndicatorType.PowerAvg, rider));
        }

        [Theory]
        [InlineData(TrainingStatsIndicatorType.PowerAvg, "190", "AVG (W)")]
        [InlineData(TrainingStatsIndicatorType.PowerMax, "250", "MAX (W)")]
        [InlineData(TrainingStatsIndicatorType.LapPowerAvg, "250", "W")]
        [InlineData(TrainingStatsIndicatorType.PowerPerWeightAvg, "3.2", "AVG (W/KG)")]
        [InlineData(TrainingStatsIndicatorType.LapCadenceAvg, "90", "RPM")]
        public void AfterALapTheLapTilesCountOnlyItsSeconds(TrainingStatsIndicatorType type, string value, string unit)
        {
            var rider = Rider();
            rig.Pedal(160);
            Ride(rig, rider, 160, 1, 10);
            rider.Lap(10, 10);
            Ride(rig, rider, 250, 11, 15);

            Assert.Equal((value, unit), Show(type, rider));
        }

        [Fact]
        public void NoDataShowsADashAndClearsTheUnit()
        {
            var rider = Rider();
            rig.Pedal(160);
            Ride(rig, rider, 160, 1, 10);
            rider.Lap(10, 10);

            Assert.Equal(("-", ""), Show(TrainingStatsIndicatorType.PowerAvg, null));
            // A lap just made has no seconds of its own yet.
            Assert.Equal(("-", ""), Show(TrainingStatsIndicatorType.LapPowerAvg, rider));
        }

        // The riders list reuses its rows: one that showed a finished rider (no power, no speed)
        // then shows a rider still riding.
        [Fact]
        public void ARiderRowReusedAfterAFinishedRiderShowsThePowerAndSpeedAgain()
        {
            var riding = Fake.Of<IRouteRider>(("get_Weight", _ => 70.0),
                ("GetCurrentValue", args => (Sydenor.Backend.SydenorAttribute)args[0] == Sydenor.Backend.SydenorAttribute.Power ? 250.0 : 9.0));
            var row = new DetailedRidersItem(Views.Load("Templates/DetailedRidersItem").Instantiate(), null,
                new DetailedRiderItemViewModel(new UserEventFinishResult { Time = TimeSpan.FromSeconds(300) }, VisualRiderType.None, 1000));

            row.UpdateRider(new DetailedRiderItemViewModel(riding, OtherRidersPowerUnit.PowerPerWeight, VisualRiderType.None));

            foreach (var stat in new[] { "Power", "Speed" })
            {
                Assert.True(row.Root.Q(stat).Q<Label>("Value").GetDisplay(), stat);
                Assert.True(row.Root.Q(stat).Q<Label>("Unit").GetDisplay(), stat);
            }
        }

        // The menu is opened for one author, then for another before the first's profile came;
        // the first profile then comes last.
        [Fact]
        public void TheChatMenuShowsTheAuthorItWasLastOpenedFor()
        {
            var root = Views.Load("Templates/RideChatWidget").Instantiate();
            var menu = new RideChatUserMenu(root.Q("UserMenu"));
            var anna = new TaskCompletionSource<IPublicUserProfile>();
            var ben = new TaskCompletionSource<IPublicUserProfile>();
            var profiles = Fake.Of<IUserProfileManager>(("GetByUidAsync", args => (string)args[0] == "uid-anna" ? anna.Task : ben.Task));

            menu.SetUserData(profiles, rig.Career, "uid-anna", false, FriendRequestState.NotSent, false).AsyncCall();
            menu.SetUserData(profiles, rig.Career, "uid-ben", false, FriendRequestState.NotSent, false).AsyncCall();
            ben.SetResult(new BffPublicUserProfile { Username = "ben" });
            anna.SetResult(new BffPublicUserProfile { Username = "anna" });
            EngineLoop.RunFrame();

            Assert.Equal("ben", root.Q("UserMenu").Q<Label>("UserName").text);
        }
    }
}
