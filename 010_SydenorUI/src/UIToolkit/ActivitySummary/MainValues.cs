/*
 * Writes the headline activity stats into labels: distance and elevation, each split into a value
 * label and a unit label for the current UnitSystem, plus moving time, experience and coins. Every
 * child element is looked up again on each Set call.
 */
using Sydenor.Backend.Activity.Summary.Model;
using Sydenor.Backend.Utils;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using PeldaRia.Utils.Formatters;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.ActivitySummary
{
    using TimeFormatter = Sydenor.Backend.Utils.TimeFormatter;
    public class MainValues : UitkTemplateScript
    {
        public MainValues(VisualElement root)
            : base(root)
        {
        }

        public void Set(int experience, int coins, ActivitySummaryStatsViewModel data)
        {
            var distance = Root.AssertQ("Distance");
            // Index 0 of the parts goes to the value label and index 1 to the unit label.
            var distanceParts = Units.FormatDistanceParts(UnitSystem, data.Distance);
            distance.AssertQ<Label>("Value").text = distanceParts[0];
            distance.AssertQ<Label>("Unit").text = distanceParts[1];

            var elevation = Root.AssertQ("Elevation");
            var elevationParts = Units.FormatClimbParts(UnitSystem, data.Elevation);
            elevation.AssertQ<Label>("Value").text = elevationParts[0];
            elevation.AssertQ<Label>("Unit").text = elevationParts[1];

            Root.AssertQ("Time").AssertQ<Label>("Value").text = TimeFormatter.Format(data.MovingTime);
            // The n0 format groups thousands with no decimals in the current culture. For example,
            // 1234 shows as "+1,234" under an English culture.
            Root.AssertQ("Experience").AssertQ<Label>("Value").text = $"+{experience:n0}";
            Root.AssertQ("Coins").AssertQ<Label>("Value").text = $"+{coins:n0}";
        }
    }
}
