/*
 * Base for zone breakdowns of one attribute. The constructor reads the attribute's average and
 * per-second buffer from the activity and marks the model Invalid when data or zones are missing.
 * Otherwise it builds one row per user zone with share of time, time spent and formatted ranges.
 * Derived classes give the title and unit and may add a secondary value.
 */
using System;
using System.Collections.Generic;
using Sydenor.Backend.Activity.Model;
using Sydenor.Backend.User.Model;
using Sydenor.Backend.Utils;
using PeldaRia.Logging;

namespace Sydenor.Backend.Activity.Summary.Model
{
    public abstract class ActivitySummaryZonesViewModel
    {
        public abstract string Title { get; }
        public abstract string PrimaryUnit { get; }
        public double PrimaryAvgValue { get; }
        public double? SecondaryAvgValue { get; protected set; }
        public string SecondaryUnit { get; protected set; }
        public SydenorAttribute AttributeType { get; }

        public bool HasSecondaryValue => SecondaryAvgValue is not null && !double.IsNaN(SecondaryAvgValue.Value);
        public List<ActivitySummaryZoneViewModel> Zones { get; }
        public bool Invalid { get; private set; }

        protected ActivitySummaryZonesViewModel(ITrainingActivity activity, SydenorAttribute attribute, IUserZoneItemsContainer zones, string zoneGeneralUnit)
        {
            AttributeType = attribute;

            if (activity.TimeseriesStats.TryGetValue(attribute, out var stats))
            {
                PrimaryAvgValue = stats.Avg;
            }
            else
            {
                PrimaryAvgValue = double.NaN;
            }

            var buffer = activity.Timeseries.GetValueOrDefault(attribute);
            // A missing buffer, stats with no valid samples, or no zones set Invalid and leave
            // Zones null. Missing stats alone do not make the model invalid; they only leave the
            // average as NaN.
            if (buffer is null || (stats is { ValidCount: <= 0 }) || zones is null)
            {
                Invalid = true;
                return;
            }

            Zones = new List<ActivitySummaryZoneViewModel>();
            SetZones(zones, buffer, activity.MovingTimeInSeconds, zoneGeneralUnit);
        }

        private void SetZones(IUserZoneItemsContainer zones, IReadOnlyList<double> buffer, double movingTime, string zoneRelativeRangeUnit)
        {
            // Percentages are whole numbers, indexed in the same order as zones.Items.
            var integerPercentTimeInZones = ActivityHelper.GetIntegerPercentTimeInZones(zones, buffer);

            for (var i = 0; i < zones.Count; i++)
            {
                var zone = zones.Items[i];
                var percentage = integerPercentTimeInZones[i];
                
                var color = ColorUtils.FromHex(zone.Color);
                // Time spent is the zone's share of moving time: 25 percent of 3600 s gives 900 s.
                var timeSpend = TimeSpan.FromSeconds(movingTime * percentage / 100.0);

                var isLast = i == zones.Count - 1;
                // The last zone is open-ended, so only its lower bound is shown, as in "(120% FTP
                // +)"; all bounds print rounded to whole numbers.
                var zoneRange = isLast
                    ? $"({zone.PercentMin:0}% {zoneRelativeRangeUnit} +)"
                    : $"({zone.PercentMin:0} - {zone.PercentMax:0}% {zoneRelativeRangeUnit})";
                // PrimaryUnit is the derived override, read while the base constructor is still
                // running, so it must not depend on state set in the derived constructor.
                var valueRange = isLast
                    ? $"{zone.AbsMin:0} {PrimaryUnit.ToUpperInvariant()} +"
                    : $"{zone.AbsMin:0} - {zone.AbsMax:0} {PrimaryUnit.ToUpperInvariant()}";

                var zoneModel = new ActivitySummaryZoneViewModel(
                        zone.Name,
                        color,
                        percentage,
                        zone.Description,
                        timeSpend,
                        zoneRange,
                        valueRange);
                
                Zones.Add(zoneModel);
            }
        }
    }
}
