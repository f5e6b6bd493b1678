/*
 * Shows a zone distribution summary: a title, a primary and an optional secondary average value,
 * and a row of columns whose heights compare each zone's percentage with the largest one. Set must
 * run first; it stores the view model, undoes any earlier empty state, replaces earlier zone
 * elements, and then either draws the zones or switches to an empty state when the model is
 * invalid. GetTooltipContent later maps a hovered zone element back to its model entry by position
 * and fills a tooltip template with that zone's details.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sydenor.Backend;
using Sydenor.Backend.Activity.Summary.Model;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using PeldaRia.Utils;
using PeldaRia.Utils.Formatters;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.ActivitySummary
{
    public class ZonesOverview : UitkTemplateScript
    {
        private const string ZoneElementClassName = "zone-element";
        private const string DisabledLabelsClassName = "label-disabled";

        private readonly VisualTreeAsset zoneElementTemplate;

        private readonly Label titleLabel;
        private readonly (Label value, Label unit) primaryValue;
        private readonly VisualElement secondaryValueVE;
        private readonly (Label value, Label unit) secondaryValue;
        /// <summary>
        /// Info box to show for each attribute when data is invalid; an attribute without an entry
        /// only gets the disabled look.
        /// </summary>
        private readonly Dictionary<SydenorAttribute, VisualElement> emptyDataInfo;

        private readonly VisualElement zoneList;

        /// <summary>
        /// Kept so tooltips can read the zone that matches an element's position.
        /// </summary>
        private ActivitySummaryZonesViewModel model;

        private string valueIconPath;

        public ZonesOverview(VisualElement root, VisualTreeAsset zoneElementTemplate, string valueIconPath) : base(root)
        {
            this.zoneElementTemplate = zoneElementTemplate;
            this.valueIconPath = valueIconPath;
            titleLabel = root.AssertQ<Label>("TitleLabel");

            var primaryValueVE = root.AssertQ("PrimaryValue");
            primaryValue = (primaryValueVE.AssertQ<Label>("ValueLabel"), primaryValueVE.AssertQ<Label>("UnitLabel"));

            secondaryValueVE = root.AssertQ("SecondaryValue");
            secondaryValue = (secondaryValueVE.AssertQ<Label>("ValueLabel"), secondaryValueVE.AssertQ<Label>("UnitLabel"));

            zoneList = root.AssertQ<VisualElement>("ZoneList");

            emptyDataInfo = new Dictionary<SydenorAttribute, VisualElement>
            {
                { SydenorAttribute.HeartRate, root.AssertQ("EmptyHeartRateInfoBox") }
            };
        }

        public void Set(ActivitySummaryZonesViewModel viewModel)
        {
            model = viewModel;

            // Styling from an earlier empty state is undone before filling, because SetEmptyState
            // is the only code here that turns it on.
            emptyDataInfo.Values.ToList().ForEach(x => x.SetDisplay(false));
            titleLabel.EnableInClassList(DisabledLabelsClassName, false);
            primaryValue.value.EnableInClassList(DisabledLabelsClassName, false);
            primaryValue.unit.EnableInClassList(DisabledLabelsClassName, false);

            titleLabel.text = viewModel.Title;
            // The primary average is rounded to a whole number (142.6 shows 143), and the
            // secondary average to one decimal.
            primaryValue.value.text = $"{viewModel.PrimaryAvgValue:0}";
            primaryValue.unit.text = viewModel.PrimaryUnit;

            if (!viewModel.HasSecondaryValue)
            {
                secondaryValueVE.SetDisplay(false);
            }
            else
            {
                secondaryValueVE.SetDisplay(true);
                secondaryValue.value.text = $"{viewModel.SecondaryAvgValue:0.0}";
                secondaryValue.unit.text = viewModel.SecondaryUnit;
            }

            // Only elements with the zone class are removed, so other children of the list stay in
            // place.
            zoneList.Children().Where(x => x.ClassListContains(ZoneElementClassName)).ToList().ForEach(x => x.RemoveFromHierarchy());

            if (viewModel.Invalid)
            {
                SetEmptyState(viewModel.AttributeType);
                return;
            }

            var maxPercentage = viewModel.Zones.Max(z => z.Percentage);

            foreach (var zone in viewModel.Zones)
            {
                var newZone = zoneElementTemplate.CloneTree();
                newZone.AddToClassList(ZoneElementClassName);
                newZone.tooltip = "zone";
                newZone.style.flexGrow = 1;
                newZone.focusable = true;
                // Each element gets an equal base width of 1/Count percent, and flexGrow 1 shares
                // out the rest of the row.
                newZone.style.width = new Length(1f / viewModel.Zones.Count, LengthUnit.Percent);

                newZone.AssertQ<Label>("ZoneLabel").text = zone.Title;
                newZone.AssertQ<Label>("PercentageLabel").text = $"{zone.Percentage:0}%";

                var column = newZone.AssertQ("Column");
                float heightScale = 1;
                if (maxPercentage > 0)
                {
                    // The top offset grows as the percentage falls: with a maximum of 40, a zone
                    // at 40 has top 0 and fills the column, while one at 20 starts halfway down.
                    // If every zone is 0, the scale stays 1 and the columns are pushed fully down.
                    heightScale = 1 - (float)zone.Percentage / maxPercentage;
                }

                column.style.top = new Length(heightScale * 100, LengthUnit.Percent);
                column.style.backgroundColor = zone.Color;

                zoneList.Add(newZone);
            }
        }

        public VisualElement GetTooltipContent(string key, VisualElement target, Func<string, VisualTreeAsset> locateAsset)
        {
            // Targets outside the zone list get no tooltip.
            if (!zoneList.Contains(target))
            {
                return null;
            }

            // Zone elements were added in the same order as model.Zones, so an element's index
            // among them picks its zone.
            var zoneIndex = zoneList.Children().Where(x => x.ClassListContains(ZoneElementClassName)).ToList().IndexOf(target);
            var zone = model.Zones[zoneIndex];

            var asset = locateAsset(key);
            var tooltipContent = asset.CloneTree();

            tooltipContent.AssertQ<Label>("ZoneTypeLabel").text = zone.Description;
            tooltipContent.AssertQ<Label>("ZoneRangeLabel").text = zone.ZoneRange;
            tooltipContent.AssertQ<Label>("TimeLabel").text = TimeFormatter.Format(zone.TimeSpent.TotalSeconds);
            tooltipContent.AssertQ<Label>("PowerLabel").text = zone.ValueRange;
            tooltipContent.AssertQ("Power").AssertQ<Image>("Icon").vectorImage = Resources.Load<VectorImage>(valueIconPath);

            return tooltipContent;
        }

        private void SetEmptyState(SydenorAttribute attribute)
        {
            if (emptyDataInfo.TryGetValue(attribute, out var infoBox))
            {
                infoBox.SetDisplay(true);
            }

            secondaryValueVE.SetDisplay(false);

            // The unit text from Set stays; only the value becomes a dash, and all three labels
            // get the disabled style.
            primaryValue.value.text = "-";
            titleLabel.EnableInClassList(DisabledLabelsClassName, true);
            primaryValue.value.EnableInClassList(DisabledLabelsClassName, true);
            primaryValue.unit.EnableInClassList(DisabledLabelsClassName, true);
        }
    }
}
