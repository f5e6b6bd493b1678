/*
 * Fills the workout pause panel with the title, energy, moving time, average power and career
 * details, and draws the workout profile with a marker at the rider's position. The constructor
 * resolves the named child elements once and hooks DrawWorkoutProfile into the graph's
 * generateVisualContent. SetData stores the view model, fills the labels and marks the graph
 * dirty, so the next repaint draws from that model. Drawing is skipped until a model with
 * intervals exists and the graph has a usable size.
 */
using Sydenor.Backend.Training.Menu.Model;
using Sydenor.Backend.Utils;
using Sydenor.Backend.Workout.Model;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Graph;
using Sydenor.UI.Workout.Common;
using PeldaRia.Utils.Formatters;
using UnityEngine.UIElements;
using TimeFormat = Sydenor.Backend.Utils.TimeFormat;
using TimeFormatter = Sydenor.Backend.Utils.TimeFormatter;

namespace Sydenor.UI.UIToolkit.Training.Pause
{
    public class WorkoutPausedInfo : UitkTemplateScript
    {
        #region Variables

        /// <summary>
        /// Workout title
        /// </summary>
        private readonly Label title;

        /// <summary>
        /// Ride profile drawer.
        /// </summary>
        private readonly VisualElement graph;

        /// <summary>
        /// Energy done label
        /// </summary>
        private readonly Label energyDoneValue;

        /// <summary>
        /// Energy done unit label
        /// </summary>
        private readonly Label energyDoneUnit;

        /// <summary>
        /// Moving time label
        /// </summary>
        private readonly Label movingTime;

        /// <summary>
        /// Average power label
        /// </summary>
        private readonly Label avgPowerValue;
        /// <summary>
        /// Receives the second part of the formatted average power.
        /// </summary>
        private readonly Label avgPowerUnit;

        /// <summary>
        /// Experience info box
        /// </summary>
        private readonly PauseInfoCareerBox careerBox;

        /// <summary>
        /// Rider position marker
        /// </summary>
        private readonly VisualElement playerPositionMarker;

        /// <summary>
        /// Rider position tail
        /// </summary>
        private readonly VisualElement playerPositionTail;

        /// <summary>
        /// Data of the trainign we are showing
        /// </summary>
        private WorkoutTrainingPausedStatsViewModel viewModel;

        #endregion

        #region Public methods

        /// <summary>
        /// The energy and power boxes each supply a separate value label and unit label, found by
        /// the same child names inside each box.
        /// </summary>
        public WorkoutPausedInfo(VisualElement root) : base(root)
        {
            title = root.AssertQ<Label>("ActivityNameLabel");
            graph = root.AssertQ("ProfileBox");
            playerPositionMarker = graph.AssertQ("PlayerPosition");
            playerPositionTail = playerPositionMarker.AssertQ("Tail");
            var achieved = root.AssertQ("AchievedBoxes");
            movingTime = achieved.AssertQ("TimeBox").AssertQ<Label>("ValueLabel");
            energyDoneValue = achieved.AssertQ("EnergyBox").AssertQ<Label>("ValueLabel");
            energyDoneUnit = achieved.AssertQ("EnergyBox").AssertQ<Label>("UnitLabel");
            avgPowerValue = achieved.AssertQ("PowerBox").AssertQ<Label>("ValueLabel");
            avgPowerUnit = achieved.AssertQ("PowerBox").AssertQ<Label>("UnitLabel");
            careerBox = new PauseInfoCareerBox(root.AssertQ("CareerBox"));
            // Every repaint of the graph now runs DrawWorkoutProfile, but nothing is drawn until
            // SetData supplies a model.
            graph.generateVisualContent += DrawWorkoutProfile;
        }

        public void SetData(WorkoutTrainingPausedStatsViewModel data)
        {
            // A null model leaves the previous labels, the stored model and the drawing unchanged.
            if (data == null)
            {
                return;
            }

            viewModel = data;
            title.text = data.TrainingTitle.ToUpper();

            // The formatted parts are read as a pair: index 0 is the number and index 1 is the
            // unit.
            var energy = Units.FormatCaloriesParts(data.RiderBurnedKCal).ToArray();
            energyDoneValue.text = energy[0];
            energyDoneUnit.text = energy[1];
            movingTime.text = TimeFormatter.Format(data.MovingTimeInSeconds, TimeFormat.HoursMinutesSeconds);
            // viewModel was just set to data, so this reads the same model as the lines above.
            var power = Units.FormatPowerParts(viewModel.RiderAvgPower).ToArray();
            avgPowerValue.text = power[0];
            avgPowerUnit.text = power[1];
            careerBox.Set(data.EarnedExperience, data.CareerSnapshot);
            // The repaint triggers generateVisualContent, which redraws the profile from the new
            // model.
            graph.MarkDirtyRepaint();
        }

        #endregion

        #region Private methods

        private void DrawWorkoutProfile(MeshGenerationContext mgc)
        {
            if (viewModel == null)
            {
                return;
            }

            var ftp = viewModel.RiderFtp;
            var weight = viewModel.RiderWeight;

            // With no intervals there is nothing to draw, and the marker keeps its last position.
            if (viewModel.Workout.Intervals == null || viewModel.Workout.Intervals.Count < 1)
            {
                return;
            }

            var contentRect = mgc.visualElement.contentRect;
            // float.IsNormal rejects zero, NaN, infinity and subnormal values. A graph that has
            // not been laid out yet, for example with width 0, therefore returns here, as does any
            // side under 10 pixels.
            if (!float.IsNormal(contentRect.width) || contentRect.width < 10 ||
                !float.IsNormal(contentRect.height) || contentRect.height < 10)
            {
                return;
            }

            // The painter draws the profile and returns a function that maps a workout position to
            // a point in the graph's content space. That function is used below to place the
            // marker.
            var transFn = WorkoutGraphPainter.DrawWorkoutProfile(mgc, viewModel.Workout, weight, ftp);
            var riderPos = transFn((float) viewModel.RiderCurrentPosition);
            // The style changes are deferred to a scheduled item, so they happen outside the mesh
            // generation callback.
            graph.schedule.Execute(() =>
            {
                // The casts truncate the position to whole pixels.
                playerPositionMarker.style.left = (int) riderPos.x;
                playerPositionMarker.style.top = (int) riderPos.y;
                // The tail runs from the marker down to the bottom of the graph. For example, a
                // content height of 100 and riderPos.y of 30 give a tail of 70.
                playerPositionTail.style.height = graph.contentRect.height - riderPos.y;
            });
        }

        #endregion
    }
}
