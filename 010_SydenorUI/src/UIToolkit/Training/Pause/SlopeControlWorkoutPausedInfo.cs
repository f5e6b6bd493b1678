/*
 * Fills the pause screen for a slope-control workout with ridden distance, total climb and moving
 * time, plus the shared career panel. The constructor looks up each label once by its fixed
 * element name. SetData only rewrites their text and can be called repeatedly.
 */
using Sydenor.Backend.Training.Menu.Model;
using Sydenor.Backend.Utils;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using PeldaRia.Utils.Formatters;
using UnityEngine.UIElements;
using TimeFormatter = PeldaRia.Utils.Formatters.TimeFormatter;

namespace Sydenor.UI.UIToolkit.Training.Pause
{
    public class SlopeControlWorkoutPausedInfo : UitkTemplateScript
    {
        private readonly Label distanceDoneValue;
        private readonly Label distanceDoneUnit;
        private readonly Label climbDoneValue;
        private readonly Label climbDoneUnit;
        private readonly Label movingTime;
        
        private readonly PauseInfoCareerBox careerBox;

        public SlopeControlWorkoutPausedInfo(VisualElement root) : base(root)
        {
            var achievedBoxes = root.AssertQ("AchievedBoxes");
            var distanceBox = achievedBoxes.AssertQ("DistanceBox");
            distanceDoneValue = distanceBox.AssertQ<Label>("ValueLabel");
            distanceDoneUnit = distanceBox.AssertQ<Label>("UnitLabel");
            
            var climbBox = achievedBoxes.AssertQ("ClimbBox");
            climbDoneValue = climbBox.AssertQ<Label>("ValueLabel");
            climbDoneUnit = climbBox.AssertQ<Label>("UnitLabel");
            
            var timeBox = achievedBoxes.AssertQ("TimeBox");
            movingTime = timeBox.AssertQ<Label>("ValueLabel");
            
            // The career panel is wrapped in a PauseInfoCareerBox, which hides itself when the
            // snapshot is invalid.
            var careerBox = root.AssertQ("CareerBox");
            this.careerBox = new PauseInfoCareerBox(careerBox);
        }

        public void SetData(SlopeControlWorkoutTrainingPausedStatsViewModel data)
        {
            // A null view model leaves the previous values on screen.
            if (data == null) return;
            
            // Each formatter result is read as value then unit, so both must produce at least two
            // parts; the distance comes from the rider's current position.
            var distanceParts = Units.FormatDistanceParts(data.RiderCurrentPosition, UnitSystem).ToArray();
            distanceDoneValue.text = distanceParts[0];
            distanceDoneUnit.text = distanceParts[1];

            var climbParts = Units.FormatClimbParts(data.RiderClimb, UnitSystem).ToArray();
            climbDoneValue.text = climbParts[0];
            climbDoneUnit.text = climbParts[1];
            
            movingTime.text = TimeFormatter.Format(data.MovingTimeInSeconds);
            
            // Earned experience still reaches the career panel when the snapshot is invalid,
            // because that box writes the value before deciding to hide.
            careerBox.Set(data.EarnedExperience, data.CareerSnapshot);
        }
    }
}
