/*
 * Fills the pause screen for a power-control workout with ridden distance, burned energy and
 * moving time, plus the shared career panel. The constructor looks up each label once by its fixed
 * element name. SetData only rewrites their text, so it can be called repeatedly.
 */
using Sydenor.Backend.Training.Menu.Model;
using Sydenor.Backend.Utils;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using PeldaRia.Utils.Formatters;
using UnityEngine.UIElements;
using TimeFormatter = PeldaRia.Utils.Formatters.TimeFormatter;

namespace Sydenor.UI.UIToolkit.Training.Pause
{
    public class PowerControlWorkoutPausedInfo : UitkTemplateScript
    {
        private readonly Label distanceDoneValue;
        private readonly Label distanceDoneUnit;
        private readonly Label energyDoneValue;
        private readonly Label energyDoneUnit;
        private readonly Label movingTime;

        private readonly PauseInfoCareerBox careerBox;

        public PowerControlWorkoutPausedInfo(VisualElement root) : base(root)
        {
            var achievedBoxes = root.AssertQ("AchievedBoxes");

            var distanceBox = achievedBoxes.AssertQ("DistanceBox");
            distanceDoneValue = distanceBox.AssertQ<Label>("ValueLabel");
            distanceDoneUnit = distanceBox.AssertQ<Label>("UnitLabel");

            var timeBox = achievedBoxes.AssertQ("TimeBox");
            movingTime = timeBox.AssertQ<Label>("ValueLabel");

            var energyBox = achievedBoxes.AssertQ("EnergyBox");
            energyDoneValue = energyBox.AssertQ<Label>("ValueLabel");
            energyDoneUnit = energyBox.AssertQ<Label>("UnitLabel");

            // The career panel gets its own PauseInfoCareerBox wrapper, which hides itself when
            // the snapshot is invalid.
            var careerBox = root.AssertQ("CareerBox");
            this.careerBox = new PauseInfoCareerBox(careerBox);
        }

        public void SetData(PowerControlWorkoutTrainingPausedStatsViewModel data)
        {
            // A null view model leaves the previous values on screen.
            if (data == null) return;

            // The formatter's parts are read as value then unit, so it must yield at least two;
            // the rider's current position serves as the distance ridden.
            var distanceParts = Units.FormatDistanceParts(data.RiderCurrentPosition, UnitSystem).ToArray();
            distanceDoneValue.text = distanceParts[0];
            distanceDoneUnit.text = distanceParts[1];

            var kcalParts = Units.FormatCaloriesParts(data.RiderBurnedKCal).ToArray();
            energyDoneValue.text = kcalParts[0];
            energyDoneUnit.text = kcalParts[1];

            movingTime.text = TimeFormatter.Format(data.MovingTimeInSeconds);

            careerBox.Set(data.EarnedExperience, data.CareerSnapshot);
        }
    }
}
