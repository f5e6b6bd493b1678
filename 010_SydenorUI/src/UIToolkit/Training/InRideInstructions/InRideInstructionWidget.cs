/*
 * Shows time- or distance-triggered text instructions during a ride, one at a time. At Init the
 * list comes from workout instructions, or from AR in-ride messages mapped onto route distances.
 * Init picks the list for the ride variant and only then registers a 500 ms update, while
 * SetTraining supplies the ride whose time and distance are checked. Each tick, if the user's
 * customization allows the widget, it hides an expired instruction, or it finds instructions near
 * the current position, removes them from the list and shows the first. Visibility is toggled
 * through a CSS class on the background.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using Sydenor.Backend.FeatureFlags;
using Sydenor.Backend.Training;
using Sydenor.Backend.Training.Customization;
using Sydenor.Backend.Training.Instructions;
using Sydenor.Backend.Training.Settings;
using Sydenor.Backend.Training.Workout;
using Sydenor.Backend.Translation;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Training.Customization;
using PeldaRia.AR;
using PeldaRia.Utils;
using PeldaRia.Video;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Training.InRideInstructions
{
    public class InRideInstructionWidget : UitkTemplateScript, ITrainingScreenWidget, ICustomizableVisibility, ICustomizableMock
    {
        private const string HiddenClassName = "hidden";
        private const int UpdateIntervalMs = 500;
        
        private readonly VisualElement background;
        private readonly Label instructionLabel;
        private readonly IFeatureFlagManager featureManager;
        private readonly IRideScreenCustomizationManager customizationManager;

        private List<InRideInstruction> instructions; 
        private ITraining training;
        private bool showing;
        /// <summary>
        /// This is the training time after which the current instruction hides, and MaxValue means
        /// no deadline is pending.
        /// </summary>
        private double timeToHide = double.MaxValue;
        private RideScreenVariant rideScreenVariant;

        public InRideInstructionWidget(VisualElement root) : base(root)
        {
            background = root.AssertQ("Background");
            instructionLabel = root.AssertQ<Label>("Label");
            customizationManager = IoC.Get<IRideScreenCustomizationManager>();
            featureManager = IoC.Get<IFeatureFlagManager>();

            background.AddToClassList(HiddenClassName);
        }

        public void Init(TrainingScreenSettings settings, RideScreenVariant variant)
        {
            rideScreenVariant = variant;

            var workoutMessages = settings?.Workout?.Instructions;
            var routeMessages = CreateInRideMessages(settings);
            // The workout variant needs workout instructions, and the route variant needs AR
            // messages that could be mapped. With neither, Init returns before registering the
            // update, so no instruction ever appears except through MockInit.
            if (variant == RideScreenVariant.Workout && !workoutMessages.IsNullOrEmpty())
            {
                instructions = workoutMessages.Select(TimeInRideInstruction.Create).Cast<InRideInstruction>().ToList();
            }
            else if (variant == RideScreenVariant.Route && !routeMessages.IsNullOrEmpty())
            {
                instructions = routeMessages.Cast<InRideInstruction>().ToList();
            }
            else
            {
                return;
            }

            RegisterUpdateFunc(SparseUpdate, TimeSpan.FromMilliseconds(UpdateIntervalMs));
        }

        public void SetTraining(ITraining newTraining)
        {
            training = newTraining;
        }

        private void SetInstruction(string instructionText)
        {
            // Null or empty text hides the background and clears showing, and the previous label
            // text stays in place.
            if (string.IsNullOrEmpty(instructionText))
            {
                background.AddToClassList(HiddenClassName);
                showing = false;
                return;
            }

            instructionLabel.text = instructionText;
            background.RemoveFromClassList(HiddenClassName);
            showing = true;
        }

        private void SparseUpdate()
        {
            if (instructions == null || training == null)
            {
                return;
            }
            
            // While the user hides this widget, no instructions are consumed, so matches during
            // that time stay in the list.
            if (!customizationManager.GetInRideInstructionsWidget(rideScreenVariant).WidgetVisibility)
                return;

            if (training.Time > timeToHide)
            {
                SetInstruction(null);
                timeToHide = double.MaxValue;
                return;
            }

            var toShow = instructions.Where(ShouldBeShown).ToList();
            if (toShow.Count == 0)
            {
                return;
            }

            // If an instruction is already showing when new matches are found, this tick only
            // hides it. The matches stay in the list and are shown on a later tick only if they
            // still match then.
            if (showing)
            {
                SetInstruction(null);
                timeToHide = double.MaxValue;
                return;
            }

            // Every match is removed, not just the one shown. When two instructions trigger
            // together, only the first in list order is displayed and the rest are dropped.
            instructions.RemoveAll(x => toShow.Contains(x));
            var instruction = toShow[0];

            // The deadline is set in training time. For example, at Time 120 with a 10-second
            // duration, the instruction hides on the first tick after 130.
            timeToHide = training.Time + instruction.DisplayDuration.TotalSeconds;
            SetInstruction(instruction.Text);
        }
        
        private bool ShouldBeShown(InRideInstruction instruction)
        {
            return instruction.Type switch
            {
                InRideInstructionType.Time => ShouldShowTimeInstruction(instruction),
                InRideInstructionType.Distance => ShouldShowDistanceInstruction(instruction),
                _ => false
            };
        }
        
        private bool ShouldShowTimeInstruction(InRideInstruction instruction)
        {
            // Workout rides compare against the rider's workout time and route rides against
            // training time. Any other training type gives NaN and never matches.
            var time = training switch
            {
                WorkoutTraining workoutTraining => workoutTraining.MainRider.WorkoutTime,
                RouteTraining routeTraining => routeTraining.MainRider.TrainingTime,
                _ => double.NaN
            };

            if (double.IsNaN(time))
            {
                return false;
            }

            var timeInstruction = instruction as TimeInRideInstruction;
            // An instruction matches when the current time is within 1 second of its trigger, so a
            // trigger at 60 s matches times strictly between 59 and 61. That window is wider than
            // the 500 ms update interval.
            return Math.Abs(time - timeInstruction?.ShowAtTrainingTime.TotalSeconds ?? 0) < 1;
        }

        private bool ShouldShowDistanceInstruction(InRideInstruction instruction)
        {
            // Only route trainings have a route distance, and any other training type gives NaN,
            // which never matches. The match window is 10 units wide, so a message at 1500 matches
            // distances strictly between 1490 and 1510.
            var routeDistance = (training as RouteTraining)?.MainRider.RouteDistance ?? double.NaN;

            if (double.IsNaN(routeDistance))
            {
                return false;
            }

            var distanceInstruction = instruction as DistanceInRideInstruction;
            return Math.Abs(routeDistance - distanceInstruction?.ShowAtRouteDistance ?? 0) < 10;
        }

        private List<DistanceInRideInstruction> CreateInRideMessages(TrainingScreenSettings settings)
        {
            // Converts each AR message's video frame into a route distance through the route's
            // video points, keeping its text and duration in seconds. It returns null when there
            // are no AR messages or no video points, which Init treats as having no route
            // instructions.
            var arInRideMessages = settings?.ArData?.InRideMessages;
            if (arInRideMessages.IsNullOrEmpty())
            {
                return null;
            }
            
            var videoPoints = settings?.Route?.VideoPoints?.Select(x => new VideoPoint
            {
                Distance = (float)x.Distance,
                Time = (float)x.VideoTime,
            });

            if (videoPoints.IsNullOrEmpty())
            {
                return null;
            }

            var videoPointsSync = new VideoPointsSync(videoPoints);

            var messages = new List<DistanceInRideInstruction>();

            foreach (var message in arInRideMessages)
            {
                var distance = videoPointsSync.GetDistanceForVideoFrame(message.Frame);
                var duration = TimeSpan.FromSeconds(message.Duration);
                var distanceMessage = new DistanceInRideInstruction(message.Text, distance, duration);
                messages.Add(distanceMessage);
            }

            return messages;
        }

        string ICustomizableVisibility.WidgetDisabledMessage => I18n.Get("CustomizationScreenWorkoutInstructionsHidden");

        bool ICustomizableVisibility.GetWidgetVisibility()
        {
            return customizationManager.GetInRideInstructionsWidget(rideScreenVariant).WidgetVisibility;
        }

        void ICustomizableVisibility.SetWidgetVisibility(bool value)
        {
            customizationManager.SetInRideInstructionsWidget(rideScreenVariant, x => x.WidgetVisibility = value);
        }

        /// <summary>
        /// Preview path: it sets the variant so the per-variant visibility setting resolves, then
        /// shows a sample instruction without Init or a training.
        /// </summary>
        void ICustomizableMock.MockInit(RideScreenVariant variant)
        {
            rideScreenVariant = variant;
            SetInstruction(I18n.Get("CustomizationScreenSampleInstruction"));
        }
    }
}
