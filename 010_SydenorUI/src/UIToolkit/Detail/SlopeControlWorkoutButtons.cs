/*
 * Drives the start area of a slope control workout detail page: a change-route widget, a slope
 * starting-value widget and a start button. Set stores the view model, fills both widgets and
 * points the video compatibility check at the page's route. When a
 * ControlWorkoutRouteChangedMessage arrives, the check is re-pointed at the newly picked route.
 * StartWorkout reads the route and target value back from the widgets rather than from the stored
 * data. It runs the video check and then dispatches a StartTrainingCommand.
 */
using Caliburn.Micro;
using System.Linq;
using System.Threading.Tasks;
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.Route;
using Sydenor.Backend.Route.Messages;
using Sydenor.Backend.Sys.AppCommand;
using Sydenor.Backend.Training.Command;
using Sydenor.Backend.Utils.Training;
using Sydenor.Backend.Workout.ControlWorkout;
using Sydenor.Backend.Workout.ControlWorkout.Model;
using Sydenor.UI.Common.Formatting;
using Sydenor.UI.Route.Content.ControlComponents;
using Sydenor.UI.Sys.AppCommand;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using PeldaRia.Utils.Threading;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Detail
{
    public class SlopeControlWorkoutButtons : DetailContainerScript, IHandle<ControlWorkoutRouteChangedMessage>
    {
        private readonly Button startButton;
        private readonly ChangeRouteWidget changeRouteWidget;
        private readonly StartingValueWidget startingValueWidget;
        private readonly TrainingCheckVideoControlComponent checkVideoComponent;

        /// <summary>
        /// Null until Set has run, and StartWorkout does nothing while it is null.
        /// </summary>
        private SlopeControlWorkoutButtonsViewModel data;

        public SlopeControlWorkoutButtons(VisualElement root,
            DetailPageButtonsContainer<SlopeControlWorkoutButtonsViewModel> container) : this(root)
        {
            InitContainer(container);
        }

        public SlopeControlWorkoutButtons(VisualElement root) : base(root)
        {
            checkVideoComponent = new TrainingCheckVideoControlComponent();
            RegisterContainerLoaded<DetailPageButtonsContainer<SlopeControlWorkoutButtonsViewModel>>(Set);

            changeRouteWidget = new ChangeRouteWidget(root.AssertQ("ChangeRouteWidget"));
            startButton = root.AssertQ<Button>("Start");
            startingValueWidget = new StartingValueWidget(root.AssertQ("SlopeValueWidget"));

            startButton.AsyncClicked(StartWorkout, "startworkoutbutton");
        }
        
        private void Set(DetailPageButtonsContainer<SlopeControlWorkoutButtonsViewModel> container)
        {
            data = container.Data;

            changeRouteWidget.Set("control-workout", data.RouteId, data.RouteName);
            
            // Five numeric settings for the widget are followed by a label formatter. The widget
            // value is a fraction and is multiplied by 100 for the slope formatter, so 0.03 is
            // formatted as Slope(3).
            startingValueWidget.Init(
                0.03f, -0.01f, 0.2f, 0.001f, 0.005f,
                f => new Sydenor.UI.Common.Formatting.ApiBaseFormatters.Slope(f * 100).GetFormattedValue());

            // Started without being awaited, so Set returns before the route's video generations
            // are applied to the check.
            checkVideoComponent.SetRoute(data.RouteId, data.AvailableVideoGenerations).AsyncCall();
        }

        public async Task StartWorkout()
        {
            // Also returns when the widget holds no selected route.
            if (data == null || changeRouteWidget?.RouteId == null) return;
            
            // A failed compatibility check ends the start here with no further action in this
            // method.
            if(!await checkVideoComponent.CheckVideoCompatibility()) return;
            
            // RouteId comes from the widget, so a route picked after Set is the one ridden. The
            // target value is the widget's current slope fraction.
            var settings = new TrainingPrepareSettingsData
            {
                RouteId = changeRouteWidget.RouteId,
                ControlWorkoutTargetValue = startingValueWidget.CurrentValue,
                ControlWorkoutType = ControlWorkoutType.Slope
            };

            UIController.Instance.AppCommandDispatcher.Dispatch(new StartTrainingCommand(settings));
        }

        /// <summary>
        /// A route picked in the change-route widget is the one ridden, so the video check moves to
        /// it with its own video generations.
        /// </summary>
        public void Handle(ControlWorkoutRouteChangedMessage message)
        {
            // Non-positive ids are ignored. The route lookup runs fire-and-forget, so Handle
            // returns at once.
            if (message.RouteId <= 0) return;
            SetCheckedRoute(message.RouteId).AsyncCall();
        }

        private async Task SetCheckedRoute(int routeId)
        {
            var route = await IoC.Get<IRouteManager>().GetRouteDetailAsync(routeId);
            // When the route has no video generations, the null-conditional chain passes null
            // rather than an empty set.
            await checkVideoComponent.SetRoute(routeId, route.VideoGenerations?.Select(x => x.Generation).ToHashSet());
        }
    }
}
