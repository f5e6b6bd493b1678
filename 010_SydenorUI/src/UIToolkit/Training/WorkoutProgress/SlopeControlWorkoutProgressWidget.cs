/*
 * Shows the main rider's distance, climb and descent for a slope control training. SetTraining
 * shows the widget only when a training is given and keeps that training's main rider.
 * SparseUpdate then rewrites the three labels from that rider every 100 ms. The periodic refresh
 * starts only once Init is called, so construction alone never changes the labels.
 */
using System;
using Sydenor.Backend.Training.FreeRide;
using Sydenor.Backend.Training.Riders;
using Sydenor.Backend.Training.Workout.ControlWorkout;
using Sydenor.Backend.Utils;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Training.Customization;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Training.WorkoutProgress
{
    public class SlopeControlWorkoutProgressWidget : UitkTemplateScript, ITrainingScreenWidget
    {
        private FreeRideRider mainRider;
        private readonly Label distanceCompleteLabel;
        private readonly Label climbCompleteLabel;
        private readonly Label descentCompleteLabel;



        public SlopeControlWorkoutProgressWidget(VisualElement root) : base(root)
        {
            var progressInfo = root.AssertQ("ProgressInfo");
            distanceCompleteLabel = progressInfo.AssertQ<Label>("DistanceCompleteLabel");
            climbCompleteLabel = progressInfo.AssertQ<Label>("ClimbCompleteLabel");
            descentCompleteLabel = progressInfo.AssertQ<Label>("DescentCompleteLabel");
        }

        public void Init()
        {
            // The labels refresh ten times per second rather than every frame.
            RegisterUpdateFunc(SparseUpdate, TimeSpan.FromMilliseconds(100));
        }

        public void SetTraining(SlopeControlWorkoutTraining newTraining)
        {
            SetDisplay(newTraining != null);
            // A null training also clears the rider, so later updates return early and the labels
            // keep their last text.
            mainRider = newTraining?.MainRider;
        }
        
        private void SparseUpdate()
        {
            if (mainRider == null)
            {
                return;
            }

            var distance = (float)mainRider.ActivityDistance;
            distanceCompleteLabel.text = Units.FormatDistance(distance, UnitSystem);
            climbCompleteLabel.text = Units.FormatClimb(mainRider.Climb, UnitSystem);
            descentCompleteLabel.text = Units.FormatClimb(mainRider.Descend, UnitSystem);
        }
    }
}
