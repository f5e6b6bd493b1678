/*
 * Fills the header of the power control-workout detail page when its container loads: the title in
 * upper case, the description text and a coins figure.
 */
using Sydenor.Backend.ContentProvider.Container;
using Sydenor.Backend.Workout.ControlWorkout.Model;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Detail.Components;
using Sydenor.UI.Workout.Content.ControlWorkout;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Detail
{
    public class PowerControlWorkoutHeader : DetailContainerScript
    {
        private readonly Label title;
        private readonly DescriptionElement description;
        private readonly Label coins;

        public PowerControlWorkoutHeader(VisualElement root, DetailPageHeaderContainer<PowerControlWorkoutHeaderViewModel> container) : this(root)
        {
            InitContainer(container);
        }

        public PowerControlWorkoutHeader(VisualElement root) : base(root)
        {
            RegisterContainerLoaded<DetailPageHeaderContainer<PowerControlWorkoutHeaderViewModel>>(Set);

            title = root.AssertQ<Label>("Title");
            // The description element takes alwaysAllowClick: false.
            description = new DescriptionElement(root.AssertQ("Description"), alwaysAllowClick: false);
            VisualElement attrContainer = root.AssertQ("Attributes");
            coins = attrContainer.AssertQ("Coins").AssertQ<Label>();
        }

        private void Set(DetailPageHeaderContainer<PowerControlWorkoutHeaderViewModel> container)
        {
            PowerControlWorkoutHeaderViewModel data = container.Data;

            title.text = container.Data.Title.ToUpper();
            description.SetText(data.Description);
            
            // The coins text comes from a static formatter on SlopeControlWorkoutFormatter, not
            // from the view model, so it is the same for every workout shown here.
            var coinsFormatter = SlopeControlWorkoutFormatter.CoinsPerMinute;
            this.coins.text = coinsFormatter.GetFormattedValue();
        }
    }
}
