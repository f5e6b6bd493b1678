/*
 * Shows one large focus-mode statistic: a main value with units and an icon, an optional average
 * value, and, for power indicators, a power-zone line. Set chooses the indicator, SetRider
 * supplies the rider, and both end in ReloadExtendedWidget. That method restyles the icon and
 * forces an immediate refresh. SparseUpdate runs every 100 ms but only rewrites labels once the
 * indicator's own update frequency has passed. Zone fields, the icon, the current indicator type
 * and the zone helpers are declared in BaseMainInfoWidget and only assigned or called here.
 */
using System;
using System.Linq;
using Sydenor.Backend.Training.Customization;
using Sydenor.Backend.Training.Riders;
using Sydenor.UI.Common.Consts;
using Sydenor.UI.Training.Customization;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Training.Common;
using Sydenor.UI.UIToolkit.Training.Main;
using PeldaRia.Utils;
using UnityEngine;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Training.FocusMode
{
    public class FocusModeExtendedWidget : BaseMainInfoWidget
    {
        private readonly Label mainValueLabel;
        private readonly Label mainValueUnitsLabel;

        private readonly Label secondaryValueTitle;
        private readonly Label secondaryValueLabel;

        private float lastExtendedWidgetUpdate;
        private SydenorRider rider;

        /// <summary>
        /// Only these four power indicators show the zone line and compute a current zone.
        /// </summary>
        private bool IsPowerBasedWidget => currentIndicatorType
            is TrainingStatsMainIndicatorType.Power
            or TrainingStatsMainIndicatorType.Power3SecAvg
            or TrainingStatsMainIndicatorType.Power10s
            or TrainingStatsMainIndicatorType.Power30s;

        public FocusModeExtendedWidget(VisualElement root) : base(root)
        {
            var widget = root.AssertQ("FocusModeExtendedWidget");

            zoneLine = widget.AssertQ("ZoneLine");
            // The first child of the zone line is taken as the template for zone items. The layout
            // must contain at least one child, because LINQ First throws on an empty sequence.
            zoneTemplate = zoneLine.Children().First().GetTemplate();

            var currentValue = widget.AssertQ("CurrentValue");
            mainValueIcon = currentValue.AssertQ<Image>("Icon");
            mainValueLabel = currentValue.AssertQ<Label>("Value");
            mainValueUnitsLabel = currentValue.AssertQ<Label>("Units");

            var averageValue = widget.AssertQ("AverageValue");
            secondaryValueTitle = averageValue.AssertQ<Label>("Avg");
            secondaryValueLabel = averageValue.AssertQ<Label>("AvgValue");

            // 100 ms is only the polling rate. The real label refresh rate comes from the
            // per-indicator frequency checked in SparseUpdate.
            RegisterUpdateFunc(SparseUpdate, TimeSpan.FromMilliseconds(100));
        }

        public void Set(TrainingStatsMainIndicatorType indicatorType)
        {
            currentIndicatorType = indicatorType;

            // The visibility toggles run before zones load, so a non-power indicator hides the
            // zone line and skips LoadZones.
            zoneLine.SetDisplay(IsPowerBasedWidget);
            secondaryValueTitle.SetDisplay(currentIndicatorType.HasAvgValue());
            secondaryValueLabel.SetDisplay(currentIndicatorType.HasAvgValue());

            if (IsPowerBasedWidget)
                LoadZones();

            ReloadExtendedWidget();
        }

        public void SetRider(SydenorRider riderToSet)
        {
            rider = riderToSet;

            // Unlike Set, this reloads zones whatever the indicator type, since the rider's zones
            // may differ.
            LoadZones();
            ReloadExtendedWidget();
        }

        private void ReloadExtendedWidget()
        {
            // Zeroing the timestamp makes the throttle pass on the next call. For example, with a
            // 1 s frequency at Time.time 50, 50 − 0 ≥ 1, so the labels refresh at once.
            lastExtendedWidgetUpdate = 0f;

            var mainValueIconStyle = mainValueIcon.style;
            mainValueIcon.vectorImage = Resources.Load<VectorImage>(currentIndicatorType.GetIconPath());
            mainValueIconStyle.unityBackgroundImageTintColor = currentIndicatorType.HasColoredIcon()
                ? Colors.Design3.NonContextual.JonquilYellow.Default
                : Colors.White;

            SparseUpdate();
        }

        private void SparseUpdate()
        {
            if (rider == null)
            {
                // Without a rider both values show a dash and the units label keeps its previous
                // text.
                mainValueLabel.text = "-";
                secondaryValueLabel.text = "-";
                return;
            }

            // Power is read before the throttle check, so it is fetched on every 100 ms tick.
            var powerValue = GetRiderPowerValue(rider);
            var updateFrequency = MainWidgetIndicators.GetIndicatorUpdateFrequency(currentIndicatorType);
            // Example: with a 0.5 s frequency, a last update at 10.2 and a current time of 10.6,
            // 0.4 < 0.5, so nothing changes this tick.
            if (UnityEngine.Time.time - lastExtendedWidgetUpdate < updateFrequency.TotalSeconds)
                return;

            var mainIndicatorValueParts = GetMainIndicatorValueParts(rider, powerValue);
            var secondaryIndicatorValueParts = GetSecondaryIndicatorValueParts(rider);

            // The parts are read as [value, units]. When they are present, index 1 is read as
            // well.
            mainValueLabel.text =
                mainIndicatorValueParts.IsNullOrEmpty() ? "-" : mainIndicatorValueParts[0].ToUpper();
            mainValueUnitsLabel.text =
                mainIndicatorValueParts.IsNullOrEmpty() ? string.Empty : mainIndicatorValueParts[1].ToUpper();
            // The average is joined with a space instead of going into a separate units label.
            secondaryValueLabel.text = secondaryIndicatorValueParts.IsNullOrEmpty()
                ? "-"
                : secondaryIndicatorValueParts[0] + " " + secondaryIndicatorValueParts[1];

            // The timestamp is taken only after a refresh that passed the throttle.
            lastExtendedWidgetUpdate = UnityEngine.Time.time;

            // The zone distribution is updated for every indicator type. Only the zone line itself
            // is limited to power indicators.
            UpdateZoneDistributionIncremental(rider, powerValue);
            if (!IsPowerBasedWidget)
                return;

            // The zone is 0 when the rider is not a RealRider or has no power zones.
            var currentZone = (rider as RealRider)?.PowerZones?.GetZone(powerValue) ?? 0;
            UpdateZones(currentZone, zoneDistribution);
        }
    }
}
