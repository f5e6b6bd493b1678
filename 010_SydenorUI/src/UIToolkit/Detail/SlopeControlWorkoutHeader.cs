/*
 * Fills the slope control workout detail header with the uppercased title, the description and a
 * coins value. The constructor resolves the labels and registers Set as the container-loaded
 * callback. Set rewrites them from container.Data each time it runs.
 */
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.Workout.ControlWorkout.Model;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Detail.Components;
using Sydenor.UI.Workout.Content.ControlWorkout;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Detail
{
    public class SlopeControlWorkoutHeader : DetailContainerScript
    {
        private readonly Label title;
        private readonly DescriptionElement description;

        private readonly Label coins;

        public SlopeControlWorkoutHeader(VisualElement root, DetailPageHeaderContainer<SlopeControlWorkoutHeaderViewModel> container) : this(
            root)
        {
            InitContainer(container);
        }

        public SlopeControlWorkoutHeader(VisualElement root) : base(root)
        {
            RegisterContainerLoaded<DetailPageHeaderContainer<SlopeControlWorkoutHeaderViewModel>>(Set);

            title = root.AssertQ<Label>("Title");
            description = new DescriptionElement(root.AssertQ("Description"));

            var attributes = root.AssertQ("Attributes");
            coins = attributes.AssertQ("Coins").AssertQ<Label>();
        }

        private void Set(DetailPageHeaderContainer<SlopeControlWorkoutHeaderViewModel> container)
        {
            var data = container.Data;
            title.text = container.Data.Title.ToUpper();
            description.SetText(data.Description);

            // Coins come from the static coins-per-minute formatter, not from the view model, so
            // this label ignores the data passed in.
            var formatter = SlopeControlWorkoutFormatter.CoinsPerMinute;
            coins.text = formatter.GetFormattedValue();
        }
    }
}
