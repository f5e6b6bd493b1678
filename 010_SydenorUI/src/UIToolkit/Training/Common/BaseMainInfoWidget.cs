/*
 * Shows a rider's main training indicator, an average-based secondary value and a horizontal zone
 * bar on a training screen. LoadZones must run first, after the subclass has assigned zoneLine,
 * zoneTemplate and mainValueIcon: it builds one zone view per user heart-rate zone, resets the hit
 * counters and lays out the bar. UpdateZoneDistributionIncremental then counts each power sample
 * into a zone and rebuilds zoneDistribution from the counts, and UpdateZones applies an active
 * index and a distribution to the views. currentIndicatorType chooses how the values are worked
 * out and formatted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sydenor.Backend;
using Sydenor.Backend.Training;
using Sydenor.Backend.Training.Customization;
using Sydenor.Backend.Training.Riders;
using Sydenor.Backend.Training.Sample;
using Sydenor.Backend.User;
using Sydenor.Backend.User.Model;
using Sydenor.Backend.Utils;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Training.Customization;
using PeldaRia.Utils;
using UnityEngine;
using UnityEngine.UIElements;

// ReSharper disable once CheckNamespace
namespace Sydenor.UI.UIToolkit.Training.Common
{
    public abstract class BaseMainInfoWidget : UitkTemplateScript, ITrainingScreenWidget
    {
        protected const string ValuePlaceholder = "-";
        protected Image mainValueIcon;
        protected VisualTreeAsset zoneTemplate;
        protected VisualElement zoneLine;
        /// <summary>
        /// Pairs each view with the zone it was built from; index i here matches index i in
        /// zoneCounts and zoneDistribution.
        /// </summary>
        private readonly List<(Sydenor.UI.UIToolkit.Training.Main.Zone zoneView, IUserZoneItem zone)> zones = new();
        /// <summary>
        /// Sample hits per zone, reset on each LoadZones; it is null until LoadZones runs, so the
        /// incremental update must not be called before that.
        /// </summary>
        private int[] zoneCounts;
        protected float[] zoneDistribution;
        protected TrainingStatsMainIndicatorType currentIndicatorType;
        protected IUserZoneItemsContainer fallbackZones;
        protected float[] fallbackZonesDistribution;
        protected readonly IRideScreenCustomizationManager customizationManager;
        
        protected BaseMainInfoWidget(VisualElement root) : base(root) 
        {
            customizationManager = Caliburn.Micro.IoC.Get<IRideScreenCustomizationManager>();
        }
        
        protected void LoadZones()
        {
            fallbackZones = Caliburn.Micro.IoC.Get<IUserProfileManager>()
                .GetUserZones()
                .GetZone(ZoneType.HeartRate);
            // Equal share per zone, e.g. 0.2 each for five zones; the array is null when there are
            // no heart-rate zones or no items.
            fallbackZonesDistribution = fallbackZones?.Items?
                .Select(_ => 1f / fallbackZones?.Count ?? 1f)
                .ToArray();

            // Clearing both the visual line and the list keeps views and entries in step when
            // zones are reloaded.
            zoneLine.Clear();
            zones.Clear();
            
            foreach (var zone in fallbackZones?.Items ?? Array.Empty<IUserZoneItem>()) 
            {
                var cloneTree = zoneTemplate.CloneTree();
                var zoneView = new Sydenor.UI.UIToolkit.Training.Main.Zone(cloneTree, zone.Name, ColorUtils.FromHex(zone.Color));
                zones.Add((zoneView, zone));
                zoneLine.Add(cloneTree);
            }

            zoneCounts = new int[zones.Count];
            if (zones.Count == 0)
            {
                zoneDistribution = Array.Empty<float>();
                return;
            }

            // A distribution whose length still matches is kept across reloads; otherwise all
            // weight goes to the first zone, e.g. [1, 0, 0, 0] for four zones.
            if (zoneDistribution is null || zoneDistribution.Length != zones.Count)
            {
                zoneDistribution = new float[zones.Count];
                zoneDistribution[0] = 1f;
            }

            // Needs at least one zone; the empty case has already returned above.
            zones[0].zoneView.Root.style.width = new Length(100, LengthUnit.Percent);
            // The other zones start collapsed and hidden, each with a 2 px left gap, until the
            // distribution gives them a share.
            zones.Skip(1).ForEach(x =>
            {
                x.zoneView.Root.style.width = new Length(0, LengthUnit.Percent);
                x.zoneView.Root.style.paddingLeft = new Length(2, LengthUnit.Pixel);
                x.zoneView.SetDisplay(false);
            });

            // Marks the first zone active and applies the starting widths.
            UpdateZones(0, zoneDistribution);
        }
        
        /// <summary>
        /// Counts only real riders with a positive, non-NaN power sample. This does not redraw; the
        /// caller passes zoneDistribution to UpdateZones.
        /// </summary>
        protected void UpdateZoneDistributionIncremental(SydenorRider rider, double powerValue)
        {
            if (rider is not RealRider real)
                return;

            if (double.IsNaN(powerValue) || powerValue <= 0)
                return;

            // An index outside the counters, e.g. -1, adds no hit, but the distribution is still
            // rebuilt from the existing counts.
            var index = real.PowerZones.GetZone(powerValue);
            if (index >= 0 && index < zoneCounts.Length)
                zoneCounts[index]++;

            var totalValid = zoneCounts.Sum();
            if (totalValid == 0)
                return;
            
            // Each zone's share of all counted samples, e.g. counts [2, 1, 1] give [0.5, 0.25,
            // 0.25].
            zoneDistribution = zoneCounts
                .Select(x => (float)x / totalValid)
                .ToArray();
        }
        
        /// <summary>
        /// For 3-second indicators this uses the moving average. It falls back to the current power
        /// when that average is NaN, as it always is for non-real riders.
        /// </summary>
        protected double GetRiderPowerValue(SydenorRider rider)
        {
            var powerValue = double.NaN;
            if (currentIndicatorType.Is3SecAvg())
                powerValue = Get3SecAvg(rider);

            if (double.IsNaN(powerValue))
                powerValue = rider.GetCurrentValue(SydenorAttribute.Power);

            return powerValue;
        }

        /// <summary>
        /// Returns a value and a unit. For power-based types the when guard covers both
        /// alternatives, so NaN power falls through to null, which callers must handle. Example:
        /// 250 W with weight 75 gives "3.3" W/KG, and with FTP 200 gives "125" %.
        /// </summary>
        protected string[] GetMainIndicatorValueParts(SydenorRider rider, double power) => currentIndicatorType switch
        {
            TrainingStatsMainIndicatorType.Power 
                or TrainingStatsMainIndicatorType.Power3SecAvg when !double.IsNaN(power) 
                => new[] { $"{power:0}", "W" },
                
            TrainingStatsMainIndicatorType.PowerPerWeight 
                or TrainingStatsMainIndicatorType.PowerPerWeight3SecAvg when !double.IsNaN(power)
                => new[] { $"{power / rider.Weight:F1}", "W/KG" },

            TrainingStatsMainIndicatorType.Ftp 
                or TrainingStatsMainIndicatorType.Ftp3SecAvg when !double.IsNaN(power) 
                => new[] { $"{power / rider.Ftp * 100d:0}", "%" }, 
            
            TrainingStatsMainIndicatorType.Speed when !double.IsNaN(rider.GetCurrentValue(SydenorAttribute.Speed)) 
                => GetSpeedString(rider),

            TrainingStatsMainIndicatorType.HeartRate when !double.IsNaN(rider.GetCurrentValue(SydenorAttribute.HeartRate)) 
                => GetHeartRate(rider),

            TrainingStatsMainIndicatorType.Cadence when !double.IsNaN(rider.GetCurrentValue(SydenorAttribute.Cadence)) 
                => GetCadence(rider),
            
            TrainingStatsMainIndicatorType.Calories 
                => GetBurnedCalories(rider),

            TrainingStatsMainIndicatorType.KJ 
                => GetWork(rider),
                
            TrainingStatsMainIndicatorType.Distance 
                => GetDistance(rider),
                
            TrainingStatsMainIndicatorType.Elevation 
                => GetClimb(rider),
            
            _ => null
        };

        /// <summary>
        /// Only route riders report climb; any other rider shows 0.
        /// </summary>
        private string[] GetClimb(SydenorRider rider)
        {
            var value = (rider as RouteRider)?.Climb ?? 0;
            return Sydenor.Backend.Utils.Units.FormatClimbParts(double.IsNaN(value) ? 0 : value, UnitSystem).ToArray();
        }

        private string[] GetDistance(SydenorRider rider)
        {
            // Distance, work and calories come only from real riders and default to 0 otherwise.
            var value = (rider as RealRider)?.Distance ?? 0;
            return Sydenor.Backend.Utils.Units.FormatDistanceParts(double.IsNaN(value) ? 0 : value, UnitSystem).ToArray();
        }

        private string[] GetWork(SydenorRider rider)
        {
            var value = (rider as RealRider)?.Work ?? 0;
            return Sydenor.Backend.Utils.Units.FormatEnergyParts(double.IsNaN(value) ? 0 : value).ToArray();
        }

        private string[] GetBurnedCalories(SydenorRider rider)
        {
            var value = (rider as RealRider)?.BurnedKCal ?? 0;
            return Sydenor.Backend.Utils.Units.FormatCaloriesParts(double.IsNaN(value) ? 0 : value).ToArray();
        }

        private string[] GetCadence(SydenorRider rider)
        {
            // No NaN check is needed here, since the Cadence case only matches when the current
            // cadence is not NaN; the heart-rate and speed helpers rely on the same kind of guard.
            var value = rider.GetCurrentValue(SydenorAttribute.Cadence);
            return Sydenor.Backend.Utils.Units.FormatCadenceParts(value).ToArray();
        }

        private string[] GetHeartRate(SydenorRider rider)
        {
            var value = rider.GetCurrentValue(SydenorAttribute.HeartRate);
            return Sydenor.Backend.Utils.Units.FormatHeartRateParts(value).ToArray();
        }

        private string[] GetSpeedString(SydenorRider rider)
        {
            var value = rider.GetCurrentValue(SydenorAttribute.Speed);
            return Sydenor.Backend.Utils.Units.FormatSpeedParts(value, UnitSystem, 1).ToArray();
        }

        /// <summary>
        /// NaN signals "no average" so that GetRiderPowerValue falls back to the current power.
        /// </summary>
        private static double Get3SecAvg(SydenorRider rider) => rider is RealRider real 
            ? real.PowerBuffer.GetMovingAverage(ValuesBufferStatsTimeSpan.TimeSpan3Seconds) 
            : double.NaN;

        /// <summary>
        /// Uses whole-buffer averages rather than current values, and returns null for non-real
        /// riders. A missing samples buffer counts as NaN through ?? in the guard, which is why the
        /// null-forgiving access in the result is reached only when a buffer exists.
        /// </summary>
        protected string[] GetSecondaryIndicatorValueParts(SydenorRider rider) => rider is not RealRider real ? null : currentIndicatorType switch 
        {
            TrainingStatsMainIndicatorType.Power 
                or TrainingStatsMainIndicatorType.Power3SecAvg when !double.IsNaN(real.PowerBuffer.Average)
                => new[] { $"{real.PowerBuffer.Average:0}", "W" },
                
            TrainingStatsMainIndicatorType.PowerPerWeight 
                or TrainingStatsMainIndicatorType.PowerPerWeight3SecAvg when !double.IsNaN(real.PowerBuffer.Average / rider.Weight)
                => new[] { $"{real.PowerBuffer.Average / rider.Weight:F1}", "W/KG" },

            TrainingStatsMainIndicatorType.Ftp 
                or TrainingStatsMainIndicatorType.Ftp3SecAvg when !double.IsNaN(real.PowerBuffer.Average / rider.Ftp * 100d) 
                => new[] { $"{real.PowerBuffer.Average / rider.Ftp * 100d:0}", "%" }, 
            
            TrainingStatsMainIndicatorType.Speed when !double.IsNaN(real.GetSamplesBuffer(SydenorAttribute.Speed)?.Average ?? double.NaN) 
                => Sydenor.Backend.Utils.Units.FormatSpeedParts(real.GetSamplesBuffer(SydenorAttribute.Speed)!.Average, UnitSystem, 1).ToArray(),
                
            TrainingStatsMainIndicatorType.HeartRate when !double.IsNaN(real.GetSamplesBuffer(SydenorAttribute.HeartRate)?.Average ?? double.NaN)
                => Sydenor.Backend.Utils.Units.FormatHeartRateParts(real.GetSamplesBuffer(SydenorAttribute.HeartRate)!.Average).ToArray(),
                
            TrainingStatsMainIndicatorType.Cadence when !double.IsNaN(real.GetSamplesBuffer(SydenorAttribute.Cadence)?.Average ?? double.NaN) 
                => Sydenor.Backend.Utils.Units.FormatCadenceParts(real.GetSamplesBuffer(SydenorAttribute.Cadence)!.Average).ToArray(),
            
            TrainingStatsMainIndicatorType.Calories 
            or TrainingStatsMainIndicatorType.KJ 
            or TrainingStatsMainIndicatorType.Distance 
            or TrainingStatsMainIndicatorType.Elevation 
                => new []{ string.Empty, string.Empty },
            
            _ => null
        };
        
        /// <summary>
        /// Ignores calls when there are no zones or the index is out of range.
        /// normalizedDistribution needs at least one entry per zone.
        /// </summary>
        protected void UpdateZones(int index, float[] normalizedDistribution)
        {
            if (zones.Count == 0 || index < 0 || index >= zones.Count)
                return;
            
            // Tints the icon with the active zone's colour only for indicator types with coloured
            // icons; other types get white.
            mainValueIcon.tintColor = currentIndicatorType.HasColoredIcon() ? ColorUtils.FromHex(zones[index].zone.Color) : Color.white;

            for (int i = 0; i < zones.Count; i++)
            {
                zones[i].zoneView.CurrentActive = i == index;
                // The active zone keeps at least 28 px and the others at least 2 px, so zones with
                // a small share stay visible.
                zones[i].zoneView.Root.style.minWidth = new Length(i == index ? 28 : 2, LengthUnit.Pixel);
                zones[i].zoneView.Root.style.width = new Length(normalizedDistribution[i] * 100, LengthUnit.Percent);
                // A zone is shown when it has a share, is the first zone or is active. For
                // example, with [0, 0.6, 0.4] and index 2, all three zones are shown.
                zones[i].zoneView.SetDisplay(normalizedDistribution[i] > 0 || i == 0 || i == index);
            }
        }
    }
}
