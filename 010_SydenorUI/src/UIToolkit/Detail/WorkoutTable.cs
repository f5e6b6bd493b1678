/*
 * Fills the four value labels of a workout data table from a loaded table container. Each label is
 * the "Value" child of a named row. Average power goes through `Units.FormatPower`, the FTP bounds
 * are rounded to whole percentages, and the intensity factor is shown with three decimals.
 */
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.Workout.Model;
using Sydenor.Backend.Utils;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using UnityEngine.UIElements;
using Sydenor.Backend.Workout;
using Sydenor.UI.Workout.Content;

namespace Sydenor.UI.UIToolkit.Detail
{
    public class WorkoutTable : DetailContainerScript
    {
        readonly Label avgPower;
        readonly Label minFtp;
        readonly Label maxFtp;
        readonly Label intensityFactor;

        public WorkoutTable(VisualElement root, DetailPageDataTableContainer<WorkoutTableViewModel> container)
            : this(root)
        {
            // `this(root)` runs first, so the labels are found and `Set` is registered before the
            // container is initialised.
            InitContainer(container);
        }

        public WorkoutTable(VisualElement root)
            : base(root)
        {
            RegisterContainerLoaded<DetailPageDataTableContainer<WorkoutTableViewModel>>(Set);
            avgPower = root.AssertQ("AvgPower").AssertQ<Label>("Value");
            minFtp = root.AssertQ("MinFtp").AssertQ<Label>("Value");
            maxFtp = root.AssertQ("MaxFtp").AssertQ<Label>("Value");
            intensityFactor = root.AssertQ("If").AssertQ<Label>("Value");
        }

        public void Set(DetailPageDataTableContainer<WorkoutTableViewModel> container)
        {
            var data = container.Data;
            avgPower.text = Units.FormatPower(data.AverageWatts);
            // The "0" format rounds to a whole number, for example 55.6 becomes "56 %".
            minFtp.text = $"{data.MinFtp:0} %";
            maxFtp.text = $"{data.MaxFtp:0} %";
            // A value of 0.7234 is shown as "0.723", using the current culture's decimal
            // separator.
            intensityFactor.text = $"{data.IntensityFactor:0.000}";
        }
    }
}
