/*
 * Runs the button area of the power control-workout detail page: a route picker, a starting-power
 * widget and a start button. When the container loads, Set keeps the view model, fills both
 * widgets and points the video-compatibility check at the model's route. A route-change message
 * moves that check to the newly picked route, using video generations fetched from the route
 * manager. Start needs loaded data, a chosen route and a passing video check. It then dispatches a
 * start-training command with the picked route, the widget's current value and the power workout
 * type.
 */
using Caliburn.Micro;
using System;
using System.Linq;
using System.Threading.Tasks;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.Route;
using Sydenor.Backend.Route.Messages;
using Sydenor.Backend.Training.Command;
using Sydenor.Backend.User;
using Sydenor.Backend.Utils.Training;
using Sydenor.Backend.Workout.ControlWorkout;
using Sydenor.Backend.Workout.ControlWorkout.Model;
using static Sydenor.UI.Common.Formatting.ApiBaseFormatters;
using Sydenor.UI.Route.Content.ControlComponents;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using PeldaRia.Utils.Threading;
using UnityEngine.UIElements;
using SydenorButtonExtensions = Sydenor.UI.UIToolkit.Common.Elements.ButtonExtensions;

namespace Sydenor.UI.UIToolkit.Detail
{
    public class PowerControlWorkoutButtons : DetailContainerScript, IHandle<ControlWorkoutRouteChangedMessage>
    {
        private readonly Button startButton;
        private readonly ChangeRouteWidget changeRouteWidget;
        private readonly StartingValueWidget startingValueWidget;

        private readonly TrainingCheckVideoControlComponent checkVideoComponent;

        /// <summary>
        /// Null until Set runs, so StartWorkout does nothing if the button is pressed before the
        /// container has loaded.
        /// </summary>
        private PowerControlWorkoutButtonsViewModel data;

        public PowerControlWorkoutButtons(VisualElement root, DetailPageButtonsContainer<PowerControlWorkoutButtonsViewModel> container) : this(root)
        {
            InitContainer(container);
        }

        public PowerControlWorkoutButtons(VisualElement root) : base(root)
        {
            checkVideoComponent = new TrainingCheckVideoControlComponent();
            RegisterContainerLoaded<DetailPageButtonsContainer<PowerControlWorkoutButtonsViewModel>>(Set);
            changeRouteWidget = new ChangeRouteWidget(root.AssertQ("ChangeRouteWidget"));
            startButton = root.AssertQ<Button>("Start");
            startingValueWidget = new StartingValueWidget(root.AssertQ("PowerValueWidget"));
            startButton.AsyncClicked(StartWorkout, "startworkoutbutton");
        }

        private void Set(DetailPageButtonsContainer<PowerControlWorkoutButtonsViewModel> container)
        {
            data = container.Data;
            changeRouteWidget.Set("control-workout", data.RouteId, data.RouteName);
            // The starting value is 60% of the user's FTP (an FTP of 250 gives 150), bounded by
            // the MmdFtp range, and each float is shown through the Power formatter.
            startingValueWidget.Init(data.Ftp * 0.6F, UserConstants.MmdFtp.Min, UserConstants.MmdFtp.Max, 5, 25,
                f => new Power(f).GetFormattedValue());
            // Fire-and-forget: Set returns before the video check has its route, so the check may
            // still be pending on an early click.
            checkVideoComponent.SetRoute(data.RouteId, data.AvailableVideoGenerations).AsyncCall();
        }

        private async Task StartWorkout()
        {
            // The checks short-circuit, so the video check, which may await a dialog, runs only
            // after data and a route id are confirmed.
            if (data == null || changeRouteWidget?.RouteId == null || !await checkVideoComponent.CheckVideoCompatibility())
            {
                return;
            }

            var settings = new TrainingPrepareSettingsData()
            {
                RouteId = changeRouteWidget.RouteId,
                ControlWorkoutTargetValue = startingValueWidget.CurrentValue,
                ControlWorkoutType = Sydenor.Backend.Workout.ControlWorkout.ControlWorkoutType.Power
            };

            UIController.Instance.AppCommandDispatcher.Dispatch(new StartTrainingCommand(settings));
        }

        /// <summary>
        /// A route picked in the change-route widget is the one ridden, so the video check moves to
        /// it with its own video generations.
        /// </summary>
        public void Handle(ControlWorkoutRouteChangedMessage message)
        {
            // Non-positive route ids are ignored, so the video check keeps its previous route.
            if (message.RouteId <= 0) return;
            SetCheckedRoute(message.RouteId).AsyncCall();
        }

        private async Task SetCheckedRoute(int routeId)
        {
            // The route's generations are turned into a set; when VideoGenerations is null, "?."
            // passes null on rather than an empty set.
            var route = await IoC.Get<IRouteManager>().GetRouteDetailAsync(routeId);
            await checkVideoComponent.SetRoute(routeId, route.VideoGenerations?.Select(x => x.Generation).ToHashSet());
        }
    }
}
