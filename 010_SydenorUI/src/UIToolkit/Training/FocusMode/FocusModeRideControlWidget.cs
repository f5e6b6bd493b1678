/*
 * Builds the focus-mode ride control bar: the training time, lap and pause buttons, the menu
 * button, the route name, and the shifting, career and free-tier widgets. The constructor creates
 * each child from a named element. Init spreads the controller, settings, session, customization
 * and trial dependencies to those children and wires the pause and menu actions. SetTraining later
 * hands the active training to the two children that track it: the time widget and the lap button.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using Sydenor.Backend.Career;
using Sydenor.Backend.Career.Session;
using Sydenor.Backend.Training;
using Sydenor.Backend.Training.Customization;
using Sydenor.Backend.Training.FreeRide;
using Sydenor.Backend.Training.Riders;
using Sydenor.Backend.Training.Route;
using Sydenor.Backend.Training.Settings;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.ReverseTrial;
using Sydenor.UI.Training;
using Sydenor.UI.Training.EventFinish;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Training.Career;
using Sydenor.UI.UIToolkit.Training.FreeTier;
using Sydenor.UI.UIToolkit.Training.Laps;
using Sydenor.UI.UIToolkit.Training.Pause;
using Sydenor.UI.UIToolkit.Training.Shifting;
using Sydenor.UI.UIToolkit.Training.Time;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Training.FocusMode
{
    public class FocusModeRideControlWidget : UitkTemplateScript
    {
        private readonly TimeWidget trainingTimeWidget;
        private readonly LapButtonWidget lapButton;
        private readonly PauseButtonWidget pauseButtonWidget;
        private readonly Button menuButton;
        private readonly Label routeName;
        private readonly ShiftingWidget shiftingWidget;
        private readonly CareerWidget careerWidget;
        private readonly FreeTierFocusModeWidget freeTierWidget;

        /// <summary>
        /// Reports whether the menu button is soft-enabled, as its IsSoftEnabled extension defines
        /// it.
        /// </summary>
        public bool IsMenuButtonSoftEnabled => menuButton.IsSoftEnabled();

        /// <summary>
        /// AssertQ is used for every named child, so the template must contain all eight of them.
        /// </summary>
        public FocusModeRideControlWidget([NotNull] VisualElement root) : base(root)
        {
            trainingTimeWidget = new TimeWidget(Root.AssertQ("TimeWidget"));
            lapButton = new LapButtonWidget(Root.AssertQ("LapButtonWidget"));
            pauseButtonWidget = new PauseButtonWidget(Root.AssertQ("PauseButtonWidget"));
            menuButton = Root.AssertQ<Button>("MenuButton");
            routeName = Root.AssertQ<Label>("RouteName");
            shiftingWidget = new ShiftingWidget(Root.AssertQ("ShiftingWidget"));
            careerWidget = new CareerWidget(Root.AssertQ("CareerWidget"));
            freeTierWidget = new FreeTierFocusModeWidget(Root.AssertQ("FreeTierWidget"));
        }

        public void Init(RouteTrainingScreenController controller, TrainingScreenSettings settings,
            EventFinishController eventFinishController, HashSet<CareerTrainingSession> trainingSessions,
            CareerManager careerManager, IRideScreenCustomizationManager rideCustomizationManager,
            ReverseTrialController reverseTrialController, Action openMenu)
        {
            trainingTimeWidget.Init(settings, eventFinishController);
            // The lap button receives the controller's CreateLap as its action, plus the multi-lap
            // flag, tutorial mode and screen variant that shape its behaviour.
            lapButton.Init(controller.CreateLap,
                settings.IsMultiLap(),
                controller.TutorialMode,
                rideCustomizationManager, controller.RideScreenVariant);
            pauseButtonWidget.Init(rideCustomizationManager, controller.RideScreenVariant);
            // The pause button is always initialised but only shown when the controller allows
            // pausing.
            pauseButtonWidget.SetDisplay(controller.IsPauseAllowed);
            // The route name is read through Training.RouteData.RouteOverview, so all of these
            // must be set by the time Init runs.
            routeName.text = controller.Training.RouteData.RouteOverview.Name;
            shiftingWidget.Init();
            careerWidget.Init(trainingSessions, careerManager);
            freeTierWidget.Init(reverseTrialController);

            // Pause clicks go straight to the controller's PauseTraining, assigned after the pause
            // widget's Init.
            pauseButtonWidget.OnPauseClicked = controller.PauseTraining;
            // The menu action is attached directly, without the HideAnd wrapper used in the warmup
            // and cooldown widgets, so this bar stays as it is when the menu opens.
            menuButton.Clicked(openMenu);
        }

        /// <summary>
        /// Only the time widget and the lap button receive the training. The other children keep
        /// what Init gave them.
        /// </summary>
        public void SetTraining(IRealRiderTraining<BaseRouteRider> training)
        {
            trainingTimeWidget.SetTraining(training);
            lapButton.SetTraining(training);
        }
    }
}
