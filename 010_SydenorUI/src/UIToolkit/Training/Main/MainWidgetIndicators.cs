/*
 * Builds and refreshes the stat tiles of the training screen's main widget, with one UXML template
 * per indicator type. CreateIndicator clones a template and wraps it in an Indicator, which is the
 * handle later passed to UpdateIndicator on each refresh. UpdateIndicator picks a value source and
 * a formatter by type, and a per-indicator throttle decides whether the value is read at all. The
 * value then goes through UpdateIndicatorCommon into the Value and Unit labels.
 * UpdateMockIndicator uses the same formatting path with fixed sample numbers and no throttle. The
 * static helpers give localized names and preview strings for indicator and main-indicator types.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sydenor.Backend;
using Sydenor.Backend.Training;
using Sydenor.Backend.Training.Customization;
using Sydenor.Backend.Training.Riders;
using Sydenor.Backend.Training.Sample;
using Sydenor.Backend.User.Model;
using Sydenor.Backend.Utils;
using Sydenor.Backend.Translation;
using Sydenor.UI.Device;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Training.Main.Indicators;
using PeldaRia.UI.Controller;
using PeldaRia.Utils.Formatters;
using PeldaRia.Utils.Units;
using UnityEngine;
using UnityEngine.UIElements;
using TimeFormat = Sydenor.Backend.Utils.TimeFormat;
using TimeFormatter = Sydenor.Backend.Utils.TimeFormatter;

namespace Sydenor.UI.UIToolkit.Training.Main
{
    /// <summary>
    /// Awake only logs configuration problems, so the component keeps running with missing
    /// templates or uncategorized types; those types then fail later in CreateIndicator or stay out
    /// of the category lists.
    /// </summary>
    public class MainWidgetIndicators : MonoBehaviourWithLog
    {
        /// <summary>
        /// Wraps the already upper-cased unit in UpdateIndicatorCommon, so "km/h" is shown as "AVG
        /// (KM/H)" or "MAX (KM/H)".
        /// </summary>
        private const string MaxPattern = "MAX ({0})";
        
        private const string AvgPattern = "AVG ({0})";

        /// <summary>
        /// Shown in place of the number whenever the fetched value is NaN, which is how every
        /// missing rider, buffer or lap statistic is reported. The main-indicator helpers also
        /// return it for types they do not handle.
        /// </summary>
        private const string MainIndicatorValuePlaceholder = "-";

        /// <summary>
        /// Text colors for the heart-rate zone badge: the dark one is used when the zone's
        /// background color is bright, and the light one otherwise.
        /// </summary>
        private readonly Color zoneColorLight = new Color32(255, 255, 255, 255);
        private readonly Color zoneColorDark = new Color32(17, 7, 40, 255); // 110726
        
        /// <summary>
        /// The initializer yields one entry per enum value, in enum order, with Asset unassigned.
        /// Unity replaces it with the serialized inspector data, and any entry left without an
        /// asset makes CreateIndicator return null for that type.
        /// </summary>
        [SerializeField]
        protected IndicatorTemplate[] templates = ((TrainingStatsIndicatorType[]) Enum.GetValues(typeof(TrainingStatsIndicatorType)))
            .Select(x => new IndicatorTemplate { Type = x })
            .ToArray();

        /// <summary>
        /// Speed is refreshed at most every 250 ms and every other type every 100 ms. The result
        /// feeds each Indicator's throttle; AdvancedGradeIndicator ignores it and passes
        /// TimeSpan.Zero instead.
        /// </summary>
        public static TimeSpan GetIndicatorUpdateFrequency(TrainingStatsIndicatorType type) =>
            type switch
            {
                TrainingStatsIndicatorType.Speed => TimeSpan.FromMilliseconds(250),
                _ => TimeSpan.FromMilliseconds(100),
            };

        /// <summary>
        /// Lets main-widget types share the throttle table by first converting them to their base
        /// indicator type.
        /// </summary>
        public static TimeSpan GetIndicatorUpdateFrequency(TrainingStatsMainIndicatorType type)
        {
            TrainingStatsIndicatorType baseType = type.ToBaseIndicatorType();
            return GetIndicatorUpdateFrequency(baseType);
        }

        private void Awake()
        {
            var types = (TrainingStatsIndicatorType[])Enum.GetValues(typeof(TrainingStatsIndicatorType)) ?? Array.Empty<TrainingStatsIndicatorType>();
            
            // Flattens all categories into one array so the loop can test membership. Each read of
            // IndicatorsByCategory builds a new list and calls I18n.Get again.
            var inCategory = IndicatorsByCategory.SelectMany(x => x.Indicators).ToArray();

            foreach (var enumValue in types)
            {
                // True when no template entry carries this type at all. An entry that exists but
                // has no Asset passes this check and is reported only by CreateIndicator.
                if (templates.All(x => x.Type != enumValue))
                {
                    log.Error("No main widget indicator template specified for {Type}!", enumValue);
                }
                
                if (inCategory.All(x => x != enumValue))
                {
                    log.Error("Main widget indicator of {Type} is in no category!", enumValue);
                }
            }
        }

        /// <summary>
        /// A new list is built on every access, so category names follow the current language and
        /// callers may change their copy freely. The order of tuples and of each array is the order
        /// in which categories and indicators are listed.
        /// </summary>
        public List<(string Name, TrainingStatsIndicatorType[] Indicators)> IndicatorsByCategory => new List<(string Name, TrainingStatsIndicatorType[] Indicators)>
        {
            (
                I18n.Get("IndicatorCategoryRide"),
                new[]
                {
                    TrainingStatsIndicatorType.Speed,
                    TrainingStatsIndicatorType.HeartRate,
                    TrainingStatsIndicatorType.Cadence,
                    TrainingStatsIndicatorType.BurnedKcal,
                    TrainingStatsIndicatorType.Energy,
                    TrainingStatsIndicatorType.Distance,
                    TrainingStatsIndicatorType.Climb,
                    TrainingStatsIndicatorType.Grade,
                    TrainingStatsIndicatorType.AdvancedGrade,
                }
            ),
            (
                I18n.Get("IndicatorCategoryTraining"),
                new[]
                {
                    TrainingStatsIndicatorType.Power,
                    TrainingStatsIndicatorType.PowerPerWeight,
                    TrainingStatsIndicatorType.Power3SecAvg,
                    TrainingStatsIndicatorType.Power10SecAvg,
                    TrainingStatsIndicatorType.NormalizedPower,
                    TrainingStatsIndicatorType.Tss,
                    TrainingStatsIndicatorType.Ftp,
                }
            ),
            (   
                I18n.Get("IndicatorCategoryAverage"),
                new[]
                {
                    TrainingStatsIndicatorType.SpeedAvg,
                    TrainingStatsIndicatorType.HeartRateAvg,
                    TrainingStatsIndicatorType.CadenceAvg,
                    TrainingStatsIndicatorType.PowerAvg,
                    TrainingStatsIndicatorType.PowerPerWeightAvg,
                }
            ),
            (
                I18n.Get("IndicatorCategoryMax"),
                new[]
                {
                    TrainingStatsIndicatorType.SpeedMax,
                    TrainingStatsIndicatorType.HeartRateMax,
                    TrainingStatsIndicatorType.CadenceMax,
                    TrainingStatsIndicatorType.PowerMax,
                    TrainingStatsIndicatorType.PowerPerWeightMax,
                }
            ),
            (
                I18n.Get("IndicatorCategoryLap"),
                new[]
                {
                    TrainingStatsIndicatorType.LapTime,
                    TrainingStatsIndicatorType.LapSpeedAvg,
                    TrainingStatsIndicatorType.LapHeartRateAvg,
                    TrainingStatsIndicatorType.LapPowerAvg,
                    TrainingStatsIndicatorType.LapCadenceAvg,
                }
            ),
        };

        /// <summary>
        /// Returns null, after logging, when the type has no usable template, so callers must check
        /// the result before using it.
        /// </summary>
        public Indicator CreateIndicator(TrainingStatsIndicatorType type)
        {
            // Because IndicatorTemplate is a struct, a missing entry comes back as the default
            // value with a null Asset. The single null check below therefore covers both a missing
            // entry and an unassigned asset.
            var template = templates.FirstOrDefault(x => x.Type == type);

            if (template.Asset == null)
            {
                log.Error("Main widget indicator template {Type} not found.", type);
                return null;
            }

            // CloneTree creates a new element tree on each call, so every indicator owns its own
            // labels. The name uses the enum's general format, for example "Indicator-Speed".
            TemplateContainer root = template.Asset.CloneTree();
            root.name = $"Indicator-{type:G}";
            // Both advanced grade types get the subclass, which adds the climb profile and passes
            // TimeSpan.Zero instead of the per-type frequency.
            return type switch
            {
                TrainingStatsIndicatorType.AdvancedGrade or TrainingStatsIndicatorType.AdvancedGradeFocus => new AdvancedGradeIndicator(root, type),
                _ => new Indicator(root, type, GetIndicatorUpdateFrequency(type))
            };
        }

        /// <summary>
        /// Wraps an element tree the caller already has: no template lookup, no renaming and no
        /// null check. The type mapping is the same as in the other overload.
        /// </summary>
        public Indicator CreateIndicator(VisualElement root, TrainingStatsIndicatorType type)
        {
            return type switch
            {
                TrainingStatsIndicatorType.AdvancedGrade or TrainingStatsIndicatorType.AdvancedGradeFocus => new AdvancedGradeIndicator(root, type),
                _ => new Indicator(root, type, GetIndicatorUpdateFrequency(type))
            };
        }

        /// <summary>
        /// Reads from the rider only when the indicator's throttle allows it, except for the
        /// heart-rate zone badge. Any exception is logged with the type and swallowed, so one
        /// failing indicator does not break the caller's refresh loop.
        /// </summary>
        public void UpdateIndicator(Indicator item, SydenorRider rider, UnitSystem unitSystem)
        {
            try
            {
                // Many cases need RealRider-only data; for other riders this is null, and the
                // null-conditional chains turn it into NaN, which shows the placeholder.
                RealRider? realRider = rider as RealRider;
                switch (item.Type)
                {
                    case TrainingStatsIndicatorType.Speed:
                        // The lambda is deferred, so the speed is read only when the 250 ms
                        // throttle lets the update through.
                        UpdateIndicator(item, () => rider?.GetCurrentValue(SydenorAttribute.Speed) ?? double.NaN, value => Units.FormatSpeedParts(value, unitSystem));
                        break;
                    case TrainingStatsIndicatorType.HeartRate:
                        // Read eagerly, unlike the other cases, because the zone badge below needs
                        // the value on every call, even when the throttle skips the number update.
                        double heartRateValue = rider?.GetCurrentValue(SydenorAttribute.HeartRate) ?? double.NaN;
                        UpdateIndicator(item, () => heartRateValue, Units.FormatHeartRateParts);
                        if (realRider != null)
                        {
                            Label zoneLabel = item.Root.Q<Label>("Zone");
                            // GetZone maps the heart rate to an index into the rider's zone list;
                            // the zone's hex color and name fill the badge.
                            IUserZoneItem zone = realRider.HrZones.Items[realRider.HrZones.GetZone(heartRateValue)];
                            Color color = ColorUtils.FromHex(zone.Color);
                            zoneLabel.style.backgroundColor = color;
                            zoneLabel.style.color = ColorUtils.IsBright(color) ? zoneColorDark : zoneColorLight;
                            zoneLabel.text = zone.Name;
                            // In UI Toolkit, visible = false hides the badge but keeps its layout
                            // space, so the tile does not shift when the heart rate drops out.
                            zoneLabel.visible = !double.IsNaN(heartRateValue);
                        }
                        break;
                    case TrainingStatsIndicatorType.Cadence:
                        UpdateIndicator
                        (
                            item,
                            () => rider?.GetCurrentValue(SydenorAttribute.Cadence) ?? double.NaN,
                            Units.FormatCadenceParts
                        );
                        break;
                    case TrainingStatsIndicatorType.BurnedKcal:
                        UpdateIndicator
                        (
                            item,
                            () => realRider?.BurnedKCal ?? double.NaN,
                            Units.FormatCaloriesParts
                        );
                        break;
                    case TrainingStatsIndicatorType.Energy:
                        UpdateIndicator
                        (
                            item,
                            () => realRider?.Work ?? double.NaN,
                            Units.FormatEnergyParts
                        );
                        break;
                    case TrainingStatsIndicatorType.Distance:
                        UpdateIndicator(item, () => realRider?.Distance ?? double.NaN, value => FormatDistanceParts(value, unitSystem));
                        break;
                    case TrainingStatsIndicatorType.Climb:
                        // Climb exists only on route riders; any other rider type shows the
                        // placeholder.
                        UpdateIndicator(item, () => (rider as BaseRouteRider)?.Climb ?? double.NaN, value => Units.FormatClimbParts(value, unitSystem));
                        break;
                    case TrainingStatsIndicatorType.Grade:
                    case TrainingStatsIndicatorType.AdvancedGrade:
                    case TrainingStatsIndicatorType.AdvancedGradeFocus:
                        UpdateIndicator
                        (
                            item,
                            () => (rider as BaseRouteRider)?.Slope * 100 ?? double.NaN,
                            value => Units.FormatSlopeParts(value, item.Type is TrainingStatsIndicatorType.AdvancedGrade or TrainingStatsIndicatorType.AdvancedGradeFocus)
                        );
                        break;
                    case TrainingStatsIndicatorType.Power:
                        UpdateIndicator
                        (
                            item,
                            () => realRider?.PowerBuffer.GetMovingAverage(ValuesBufferStatsTimeSpan.TimeSpan3Seconds) ?? double.NaN,
                            Units.FormatPowerParts
                        );
                        break;
                    case TrainingStatsIndicatorType.PowerPerWeight:
                        UpdateIndicator
                        (
                            item,
                            () => realRider?.PowerBuffer.GetMovingAverage(ValuesBufferStatsTimeSpan.TimeSpan3Seconds) / rider?.Weight ?? double.NaN,
                            Units.FormatWkgParts
                        );
                        break;
                    case TrainingStatsIndicatorType.Power3SecAvg:
                        UpdateIndicator
                        (
                            item,
                            () => realRider?.PowerBuffer.GetMovingAverage(ValuesBufferStatsTimeSpan.TimeSpan3Seconds) ?? double.NaN,
                            Units.FormatPowerParts
                        );
                        break;
                    case TrainingStatsIndicatorType.Power10SecAvg:
                        UpdateIndicator
                        (
                            item,
                            () => realRider?.PowerBuffer.GetMovingAverage(ValuesBufferStatsTimeSpan.TimeSpan10Seconds) ?? double.NaN,
                            Units.FormatPowerParts
                        );
                        break;
                    case TrainingStatsIndicatorType.NormalizedPower:

                        UpdateIndicator
                        (
                            item,
                            () => realRider?.NormalizedPower ?? double.NaN,
                            Units.FormatPowerParts
                        );
                        break;
                    case TrainingStatsIndicatorType.Tss:
                        UpdateIndicator
                        (
                            item,
                            () => realRider?.TrainingStressScore ?? double.NaN,
                            Units.TssFormatter.FormatParts
                        );
                        break;
                    case TrainingStatsIndicatorType.Ftp:
                        UpdateIndicator
                        (
                            item,
                            () => rider?.GetCurrentValue(SydenorAttribute.Power) / rider?.Ftp * 100 ?? double.NaN,
                            Units.FormatFtpParts
                        );
                        // Set after the common update, so the unit reads "FTP (%)" even when the
                        // value is NaN and the common code has just cleared it.
                        item.Unit.text = "FTP (%)";
                        break;
                    case TrainingStatsIndicatorType.SpeedAvg:
                        // Session averages and maxima come from the rider's whole-session buffers;
                        // the patterns only change the unit text.
                        UpdateIndicator(item, () => realRider?.SpeedBuffer.Average ?? double.NaN, value => Units.FormatSpeedParts(value, unitSystem), AvgPattern);
                        break;
                    case TrainingStatsIndicatorType.HeartRateAvg:
                        UpdateIndicator(item, () => realRider?.HeartRateBuffer.Average ?? double.NaN, Units.FormatHeartRateParts, AvgPattern);
                        break;
                    case TrainingStatsIndicatorType.CadenceAvg:
                        UpdateIndicator(item, () => realRider?.CadenceBuffer.Average ?? double.NaN, Units.FormatCadenceParts, AvgPattern);
                        break;
                    case TrainingStatsIndicatorType.PowerAvg:
                        UpdateIndicator(item, () => realRider?.PowerBuffer.Average ?? double.NaN, Units.FormatPowerParts, AvgPattern);
                        break;
                    case TrainingStatsIndicatorType.PowerPerWeightAvg:
                        UpdateIndicator(item, () => realRider?.PowerBuffer.Average / rider?.Weight ?? double.NaN, Units.FormatWkgParts, AvgPattern);
                        break;
                    case TrainingStatsIndicatorType.SpeedMax:
                        UpdateIndicator(item, () => realRider?.SpeedBuffer.Maximum ?? double.NaN, value => Units.FormatSpeedParts(value, unitSystem), MaxPattern);
                        break;
                    case TrainingStatsIndicatorType.HeartRateMax:
                        UpdateIndicator(item, () => realRider?.HeartRateBuffer.Maximum ?? double.NaN, Units.FormatHeartRateParts, MaxPattern);
                        break;
                    case TrainingStatsIndicatorType.CadenceMax:
                        UpdateIndicator(item, () => realRider?.CadenceBuffer.Maximum ?? double.NaN, Units.FormatCadenceParts, MaxPattern);
                        break;
                    case TrainingStatsIndicatorType.PowerMax:
                        UpdateIndicator(item, () => realRider?.PowerBuffer.Maximum ?? double.NaN, Units.FormatPowerParts, MaxPattern);
                        break;
                    case TrainingStatsIndicatorType.PowerPerWeightMax:
                        UpdateIndicator(item, () => realRider?.PowerBuffer.Maximum / rider?.Weight ?? double.NaN, Units.FormatWkgParts, MaxPattern);
                        break;
                    // Lap time is the training time minus the end offset of the last completed
                    // lap, measured in moving time. With no laps the offset is 0, so the full
                    // training time is shown; for example, 1500 minus 1200 gives 300.
                    case TrainingStatsIndicatorType.LapTime:
                        UpdateIndicator
                        (
                            item,
                            () =>
                            {
                                if (realRider == null)
                                {
                                    return double.NaN;
                                }

                                // The end offset of the last completed lap is the start of the
                                // current lap; Laps.Last() is reached only when at least one lap
                                // exists.
                                double lastLapEndOffsetTime = realRider.Laps.Count >= 1
                                                                  ? realRider.Laps.Last().EndOffsetMovingTime
                                                                  : 0;

                                return realRider.TrainingTime - lastLapEndOffsetTime;
                            },
                            value => Units.FormatDurationParts(value).Append(I18n.Get("TrainingIndicatorTypeLapTime")).ToArray()
                        );
                        break;
                    case TrainingStatsIndicatorType.LapSpeedAvg:
                        UpdateIndicator
                        (
                            item,
                            () => GetLapAverage(realRider, SydenorAttribute.Speed),
                            value => Units.FormatSpeedParts(value, unitSystem)
                        );
                        break;
                    case TrainingStatsIndicatorType.LapHeartRateAvg:
                        UpdateIndicator
                        (
                            item,
                            () => GetLapAverage(realRider, SydenorAttribute.HeartRate),
                            Units.FormatHeartRateParts
                        );
                        break;
                    case TrainingStatsIndicatorType.LapPowerAvg:
                        UpdateIndicator
                        (
                            item,
                            () => GetLapAverage(realRider, SydenorAttribute.Power),
                            Units.FormatPowerParts
                        );
                        break;
                    case TrainingStatsIndicatorType.LapCadenceAvg:
                        UpdateIndicator
                        (
                            item,
                            () => GetLapAverage(realRider, SydenorAttribute.Cadence),
                            Units.FormatCadenceParts
                        );
                        break;
                    default:
                        log.Error("Main widget indicator of type {Type} has no update function.", item);
                        break;
                }
            }
            catch (Exception ex)
            {
                log.Error(ex, "Failed to update the indicator [Type: {Type}, Message: {Message}]", item.Type, ex.Message);
            }
        }

        /// <summary>
        /// Fills a tile with fixed sample values for previews, without a rider, throttle or
        /// exception handling. It uses the same formatters and patterns as the live update, so the
        /// preview matches the real layout.
        /// </summary>
        public void UpdateMockIndicator(Indicator item, UnitSystem unitSystem)
        {
            switch (item.Type)
            {
                case TrainingStatsIndicatorType.Speed:
                    UpdateMockIndicator(item, 5.74, value => Units.FormatSpeedParts(value, unitSystem));
                    break;
                case TrainingStatsIndicatorType.HeartRate:
                    UpdateMockIndicator(item, 140, Units.FormatHeartRateParts);
                    break;
                case TrainingStatsIndicatorType.Cadence:
                    UpdateMockIndicator(item, 103, Units.FormatCadenceParts);
                    break;
                case TrainingStatsIndicatorType.BurnedKcal:
                    UpdateMockIndicator(item, 839, Units.FormatCaloriesParts);
                    break;
                case TrainingStatsIndicatorType.Energy:
                    UpdateMockIndicator(item, 516_000, Units.FormatEnergyParts);
                    break;
                case TrainingStatsIndicatorType.Distance:
                    // Calls Units directly rather than the local FormatDistanceParts; for 5470 m
                    // both take the same path, since the special range starts at 100,000.
                    UpdateMockIndicator(item, 5470, value => Units.FormatDistanceParts(value, unitSystem));
                    break;
                case TrainingStatsIndicatorType.Climb:
                    UpdateMockIndicator(item, 141, value => Units.FormatClimbParts(value, unitSystem));
                    break;
                case TrainingStatsIndicatorType.Grade:
                case TrainingStatsIndicatorType.AdvancedGrade:
                case TrainingStatsIndicatorType.AdvancedGradeFocus:
                    // Unlike the live path, the advanced flag is not passed here. MockInit fills
                    // the climb profile only when the item really is an AdvancedGradeIndicator.
                    UpdateMockIndicator(item, 8.2, value => Units.FormatSlopeParts(value));
                    (item as AdvancedGradeIndicator)?.Grade.MockInit();
                    break;
                case TrainingStatsIndicatorType.Power:
                    UpdateMockIndicator(item, 150, Units.FormatPowerParts);
                    break;
                case TrainingStatsIndicatorType.PowerPerWeight:
                    UpdateMockIndicator(item, 3.9, Units.FormatWkgParts);
                    break;
                case TrainingStatsIndicatorType.Power3SecAvg:
                    UpdateMockIndicator(item, 150, Units.FormatPowerParts);
                    break;
                case TrainingStatsIndicatorType.Power10SecAvg:
                    UpdateMockIndicator(item, 156, Units.FormatPowerParts);
                    break;
                case TrainingStatsIndicatorType.NormalizedPower:
                    UpdateMockIndicator(item, 205, Units.FormatPowerParts);
                    break;
                case TrainingStatsIndicatorType.Tss:
                    UpdateMockIndicator(item, 32, Units.TssFormatter.FormatParts);
                    break;
                case TrainingStatsIndicatorType.Ftp:
                    // The "FTP ({0})" pattern is overwritten on the next line, so the unit ends up
                    // as "FTP (%)" just as in the live path.
                    UpdateMockIndicator(item, 103, Units.FormatFtpParts, "FTP ({0})");
                    item.Unit.text = "FTP (%)";
                    break;
                case TrainingStatsIndicatorType.SpeedAvg:
                    UpdateMockIndicator(item, 6.19f, value => Units.FormatSpeedParts(value, unitSystem), AvgPattern);
                    break;
                case TrainingStatsIndicatorType.HeartRateAvg:
                    UpdateMockIndicator(item, 131, Units.FormatHeartRateParts, AvgPattern);
                    break;
                case TrainingStatsIndicatorType.CadenceAvg:
                    UpdateMockIndicator(item, 97, Units.FormatCadenceParts, AvgPattern);
                    break;
                case TrainingStatsIndicatorType.PowerAvg:
                    UpdateMockIndicator(item, 160, Units.FormatPowerParts, AvgPattern);
                    break;
                case TrainingStatsIndicatorType.PowerPerWeightAvg:
                    UpdateMockIndicator(item, 2.7, Units.FormatWkgParts, AvgPattern);
                    break;
                case TrainingStatsIndicatorType.SpeedMax:
                    UpdateMockIndicator(item, 24.5, value => Units.FormatSpeedParts(value, unitSystem), MaxPattern);
                    break;
                case TrainingStatsIndicatorType.HeartRateMax:
                    UpdateMockIndicator(item, 178, Units.FormatHeartRateParts, MaxPattern);
                    break;
                case TrainingStatsIndicatorType.CadenceMax:
                    UpdateMockIndicator(item, 99, Units.FormatCadenceParts, MaxPattern);
                    break;
                case TrainingStatsIndicatorType.PowerMax:
                    UpdateMockIndicator(item, 254, Units.FormatPowerParts, MaxPattern);
                    break;
                case TrainingStatsIndicatorType.PowerPerWeightMax:
                    UpdateMockIndicator(item, 3.9, Units.FormatWkgParts, MaxPattern);
                    break;
                // This formatter returns a single part, so UpdateIndicatorCommon sets only the
                // value text and leaves whatever unit text the label already had.
                case TrainingStatsIndicatorType.LapTime:
                    UpdateMockIndicator
                    (
                        item,
                        1_800,
                        v => new[] { TimeFormatter.Format(v, TimeFormat.HoursMinutesSeconds) },
                        null
                    );
                    break;
                case TrainingStatsIndicatorType.LapSpeedAvg:
                    UpdateMockIndicator
                    (
                        item,
                        19.7,
                        v => Units.FormatSpeedParts(v, unitSystem),
                        AvgPattern
                    );
                    break;
                case TrainingStatsIndicatorType.LapHeartRateAvg:
                    UpdateMockIndicator
                    (
                        item,
                        147,
                        Units.FormatHeartRateParts,
                        AvgPattern
                    );
                    break;
                case TrainingStatsIndicatorType.LapPowerAvg:
                    UpdateMockIndicator
                    (
                        item,
                        201,
                        Units.FormatPowerParts,
                        AvgPattern
                    );
                    break;
                case TrainingStatsIndicatorType.LapCadenceAvg:
                    UpdateMockIndicator
                    (
                        item,
                        82,
                        Units.FormatCadenceParts,
                        AvgPattern
                    );
                    break;
                default:
                    log.Error("Main widget indicator of type {Type} has no mock update function.", item.Type);
                    // Unknown types in the preview show "---", while the live path shows the
                    // single-dash placeholder only for NaN values.
                    item.Value.text = "---";
                    item.Unit.text = null;
                    break;
            }
        }

        /// <summary>
        /// Gives a complete upper-cased "value unit" string for a main-widget preview, using the
        /// same sample numbers as UpdateMockIndicator. The 3-second and plain variants of a measure
        /// share one sample. FTP takes only the number part and appends " %" itself.
        /// </summary>
        public static string GetMainIndicatorMockValue(TrainingStatsMainIndicatorType type, UnitSystem unitSystem) =>
            type switch
            {
                TrainingStatsMainIndicatorType.Power3SecAvg or TrainingStatsMainIndicatorType.Power => Units.FormatPower(150).ToUpper(),
                TrainingStatsMainIndicatorType.PowerPerWeight or TrainingStatsMainIndicatorType.PowerPerWeight3SecAvg => Units.FormatWkg(3.9).ToUpper(),
                TrainingStatsMainIndicatorType.Ftp3SecAvg or TrainingStatsMainIndicatorType.Ftp => $"{Units.FormatFtpParts(103).Item1} %",
                TrainingStatsMainIndicatorType.Speed => Units.FormatSpeed(5.74, unitSystem).ToUpper(),
                TrainingStatsMainIndicatorType.HeartRate => Units.FormatHeartRate(140).ToUpper(),
                TrainingStatsMainIndicatorType.Cadence => Units.FormatCadence(103).ToUpper(),
                TrainingStatsMainIndicatorType.Calories => Units.FormatCalories(839).ToUpper(),
                TrainingStatsMainIndicatorType.KJ => Units.FormatEnergy(516_000).ToUpper(),
                TrainingStatsMainIndicatorType.Distance => Units.FormatDistance(5470, unitSystem).ToUpper(),
                TrainingStatsMainIndicatorType.Elevation => Units.FormatClimb(141, unitSystem).ToUpper(),
                _ => MainIndicatorValuePlaceholder
            };

        /// <summary>
        /// Preview averages as bare numbers without units. Cumulative measures (calories, energy,
        /// distance, elevation) have no average and return an empty string; unknown types return
        /// the placeholder.
        /// </summary>
        public static string GetMainIndicatorAvgMockValue(TrainingStatsMainIndicatorType type, UnitSystem unitSystem) =>
            type switch
            {
                TrainingStatsMainIndicatorType.Power3SecAvg => "160",
                TrainingStatsMainIndicatorType.Power => "160",
                TrainingStatsMainIndicatorType.PowerPerWeight => "2.7",
                TrainingStatsMainIndicatorType.PowerPerWeight3SecAvg => "2.7",
                TrainingStatsMainIndicatorType.Ftp3SecAvg => "98",
                TrainingStatsMainIndicatorType.Ftp => "98",
                TrainingStatsMainIndicatorType.Speed => Units.FormatSpeedParts(6.19f, unitSystem).Item1,
                TrainingStatsMainIndicatorType.HeartRate => "131",
                TrainingStatsMainIndicatorType.Cadence => "97",
                TrainingStatsMainIndicatorType.Calories => string.Empty,
                TrainingStatsMainIndicatorType.KJ => string.Empty,
                TrainingStatsMainIndicatorType.Distance => string.Empty,
                TrainingStatsMainIndicatorType.Elevation => string.Empty,
                _ => MainIndicatorValuePlaceholder
            };

        /// <summary>
        /// Paired instant and 3-second-average variants share one localized name; unknown types
        /// give an empty string.
        /// </summary>
        public static string GetMainIndicatorName(TrainingStatsMainIndicatorType type) =>
            type switch
            {
                TrainingStatsMainIndicatorType.Power3SecAvg or TrainingStatsMainIndicatorType.Power => I18n.Get("MainWidgetIndicatorTypeAbsolutePower"),
                TrainingStatsMainIndicatorType.PowerPerWeight or TrainingStatsMainIndicatorType.PowerPerWeight3SecAvg => I18n.Get("MainWidgetIndicatorTypeWeightedPower"),
                TrainingStatsMainIndicatorType.Ftp3SecAvg or TrainingStatsMainIndicatorType.Ftp => I18n.Get("MainWidgetIndicatorTypeFTP"),
                TrainingStatsMainIndicatorType.Speed => I18n.Get("MainWidgetIndicatorTypeSpeed"),
                TrainingStatsMainIndicatorType.HeartRate => I18n.Get("MainWidgetIndicatorTypeHR"),
                TrainingStatsMainIndicatorType.Cadence => I18n.Get("MainWidgetIndicatorTypeCadence"),
                TrainingStatsMainIndicatorType.Calories => I18n.Get("MainWidgetIndicatorTypeCalories"),
                TrainingStatsMainIndicatorType.KJ => I18n.Get("MainWidgetIndicatorTypeKJ"),
                TrainingStatsMainIndicatorType.Distance => I18n.Get("MainWidgetIndicatorTypeDistance"),
                TrainingStatsMainIndicatorType.Elevation => I18n.Get("MainWidgetIndicatorTypeElevation"),
                _ => string.Empty
            };

        /// <summary>
        /// Any type without an entry, AdvancedGradeFocus among them, falls through to an empty
        /// string.
        /// </summary>
        public static string GetIndicatorName(TrainingStatsIndicatorType type) =>
            type switch
            {
                TrainingStatsIndicatorType.Speed => I18n.Get("TrainingIndicatorTypeSpeed"),
                TrainingStatsIndicatorType.HeartRate => I18n.Get("TrainingIndicatorTypeHeartRate"),
                TrainingStatsIndicatorType.Cadence => I18n.Get("TrainingIndicatorTypeCadence"),
                TrainingStatsIndicatorType.BurnedKcal => I18n.Get("TrainingIndicatorTypeBurnedKcal"),
                TrainingStatsIndicatorType.Energy => I18n.Get("TrainingIndicatorTypeBurnedKj"),
                TrainingStatsIndicatorType.Distance => I18n.Get("TrainingIndicatorTypeRiddenDistance"),
                TrainingStatsIndicatorType.Climb => I18n.Get("TrainingIndicatorTypeElevationGain"),
                TrainingStatsIndicatorType.Grade => I18n.Get("TrainingIndicatorTypeGrade"),
                TrainingStatsIndicatorType.AdvancedGrade => I18n.Get("TrainingIndicatorTypeAdvancedGrade"),
                TrainingStatsIndicatorType.Power => I18n.Get("TrainingIndicatorTypeAbsolutePower"),
                TrainingStatsIndicatorType.PowerPerWeight => I18n.Get("TrainingIndicatorTypeWeightedPower"),
                TrainingStatsIndicatorType.Power3SecAvg => I18n.Get("TrainingIndicatorTypePower3SecAvg"),
                TrainingStatsIndicatorType.Power10SecAvg => I18n.Get("TrainingIndicatorTypePower10SecAvg"),
                TrainingStatsIndicatorType.NormalizedPower => I18n.Get("TrainingIndicatorTypeNormalizedPower"),
                TrainingStatsIndicatorType.Tss => I18n.Get("TrainingIndicatorTypeTss"),
                TrainingStatsIndicatorType.Ftp => I18n.Get("TrainingIndicatorTypeFtp"),
                TrainingStatsIndicatorType.SpeedAvg => I18n.Get("TrainingIndicatorTypeAvgSpeed"),
                TrainingStatsIndicatorType.HeartRateAvg => I18n.Get("TrainingIndicatorTypeAvgHeartRate"),
                TrainingStatsIndicatorType.CadenceAvg => I18n.Get("TrainingIndicatorTypeAvgCadence"),
                TrainingStatsIndicatorType.PowerAvg => I18n.Get("TrainingIndicatorTypeAvgPower"),
                TrainingStatsIndicatorType.PowerPerWeightAvg => I18n.Get("TrainingIndicatorTypeAvgPowerWkg"),
                TrainingStatsIndicatorType.SpeedMax => I18n.Get("TrainingIndicatorTypeMaxSpeed"),
                TrainingStatsIndicatorType.HeartRateMax => I18n.Get("TrainingIndicatorTypeMaxHeartRate"),
                TrainingStatsIndicatorType.CadenceMax => I18n.Get("TrainingIndicatorTypeMaxCadence"),
                TrainingStatsIndicatorType.PowerMax => I18n.Get("TrainingIndicatorTypeMaxPower"),
                TrainingStatsIndicatorType.PowerPerWeightMax => I18n.Get("TrainingIndicatorTypeMaxPowerWkg"),
                TrainingStatsIndicatorType.LapTime => I18n.Get("TrainingIndicatorTypeLapTime"),
                TrainingStatsIndicatorType.LapSpeedAvg => I18n.Get("TrainingIndicatorTypeLapAvgSpeed"),
                TrainingStatsIndicatorType.LapHeartRateAvg => I18n.Get("TrainingIndicatorTypeLapAvgHeartRate"),
                TrainingStatsIndicatorType.LapPowerAvg => I18n.Get("TrainingIndicatorTypeLapAvgPower"),
                TrainingStatsIndicatorType.LapCadenceAvg => I18n.Get("TrainingIndicatorTypeLapAvgCadence"),
                _ => string.Empty
            };

        /// <summary>
        /// Handle for one tile: it keeps references to the named child elements so updates need no
        /// lookups. It also holds the throttle state that UpdateIndicator checks before every read.
        /// </summary>
        public class Indicator
        {
            public Indicator(VisualElement root, TrainingStatsIndicatorType type, TimeSpan customUpdateFrequency)
            {
                this.Root = root;
                // Q returns null when a template lacks an element of that name; Value and Unit are
                // written on every update, so every template needs both labels.
                this.Widget = root.Q("Widget");
                this.Icon = root.Q("Icon");
                this.Value = root.Q<Label>("Value");
                this.Unit = root.Q<Label>("Unit");
                this.Type = type;
                // Each instance gets its own throttle, so two tiles of the same type are throttled
                // independently.
                this.CustomUpdateFrequency = new IndicatorCustomUpdateFrequency(customUpdateFrequency);
            }

            public VisualElement Root { get; }

            public VisualElement Widget { get; }

            public VisualElement Icon { get; }

            public Label Value { get; }

            public Label Unit { get; }

            public TrainingStatsIndicatorType Type { get; }
            
            /// <summary>
            /// Derived from the type on each access; only Cadence maps to a highlighting attribute,
            /// and every other type gets None.
            /// </summary>
            public UiSydenorAttribute HighlightingAttribute => GetHighlightingAttribute(this.Type);
            
            public IndicatorCustomUpdateFrequency CustomUpdateFrequency { get; }
        }

        /// <summary>
        /// Adds the simplified climb profile for the advanced grade tiles. The template must
        /// contain an element named "SimplifiedClimb", which is looked up with AssertQ.
        /// </summary>
        public class AdvancedGradeIndicator : Indicator
        {
            public AdvancedGradeIndicator
            (
                VisualElement root,
                TrainingStatsIndicatorType type
            ) : base(root, type, TimeSpan.Zero)
            {
                Grade = new AdvancedGradeIndicatorProfile(root.AssertQ("SimplifiedClimb"));                
            }

            public AdvancedGradeIndicatorProfile Grade { get; }
        }

        /// <summary>
        /// Serialized pairing of a type with its UXML asset, edited in the inspector. A template
        /// counts as missing when Asset is null.
        /// </summary>
        [Serializable]
        public struct IndicatorTemplate
        {
            public TrainingStatsIndicatorType Type;

            public VisualTreeAsset Asset;
        }

        private static UiSydenorAttribute GetHighlightingAttribute(TrainingStatsIndicatorType type) =>
            type switch
            {
                TrainingStatsIndicatorType.Cadence => UiSydenorAttribute.Cadence,
                _ => UiSydenorAttribute.None
            };

        /// <summary>
        /// Shared by live and mock updates. NaN shows the placeholder and clears the unit.
        /// Otherwise part 0 becomes the value and part 1, upper-cased and optionally wrapped,
        /// becomes the unit. For example, ("25.3", "km/h") with AvgPattern gives "25.3" and "AVG
        /// (KM/H)". A missing or null second part leaves the unit label unchanged rather than
        /// cleared.
        /// </summary>
        private static void UpdateIndicatorCommon(Indicator item, double value, Func<double, string[]> partsFormatFunc, string unitOverrideFormat = null)
        {
            // Only NaN is treated as "no data"; infinities from a division by zero pass through to
            // the formatter.
            if (double.IsNaN(value))
            {
                item.Value.text = MainIndicatorValuePlaceholder;
                item.Unit.text = null;
                return;
            }

            string?[] valueParts = partsFormatFunc(value);
            item.Value.text = valueParts[0];
            
            if (valueParts.Length <= 1 || valueParts[1] == null)
            {
                return;
            }

            string unit = valueParts[1].ToUpper();

            if (unitOverrideFormat != null)
            {
                unit = string.Format(unitOverrideFormat, unit);
            }

            item.Unit.text = unit;
        }

        /// <summary>
        /// When the throttle says the indicator is not due, the value function is never run and the
        /// labels keep their last text.
        /// </summary>
        private static void UpdateIndicator(Indicator item, Func<double> valueFetchFunc, Func<double, string[]> partsFormatFunc, string unitOverrideFormat = null)
        {
            if (!item.CustomUpdateFrequency.ShouldUpdate())
            {
                return;
            }

            double value = valueFetchFunc();
            
            UpdateIndicatorCommon(item, value, partsFormatFunc, unitOverrideFormat);
        }

        /// <summary>
        /// Skips the throttle so a preview always shows its value immediately.
        /// </summary>
        private static void UpdateMockIndicator(Indicator item, double mockValue, Func<double, string[]> partsFormatFunc, string unitOverrideFormat = null)
        {
            UpdateIndicatorCommon(item, mockValue, partsFormatFunc, unitOverrideFormat);
        }

        // Units gives most parts as a (value, unit) pair.
        private static void UpdateIndicator(Indicator item, Func<double> valueFetchFunc, Func<double, (string, string)> partsFormatFunc, string unitOverrideFormat = null) =>
            UpdateIndicator(item, valueFetchFunc, value => partsFormatFunc(value).ToArray(), unitOverrideFormat);

        /// <summary>
        /// Method groups returning a (value, unit) pair bind to these overloads and are turned into
        /// arrays, so every path ends in the array-based UpdateIndicatorCommon.
        /// </summary>
        private static void UpdateMockIndicator(Indicator item, double mockValue, Func<double, (string, string)> partsFormatFunc, string unitOverrideFormat = null) =>
            UpdateMockIndicator(item, mockValue, value => partsFormatFunc(value).ToArray(), unitOverrideFormat);

        /// <summary>
        /// Distances from 100,000 up to, but not including, 1,000,000 pass an extra argument of 1
        /// to Units.FormatDistanceParts; all other distances, such as 5470 or 1,000,000, use the
        /// default call.
        /// </summary>
        private static string[] FormatDistanceParts(double meters, UnitSystem unitSystem)
        {
            if (meters >= 100_000 && meters < 1_000_000)
            {
                return Units.FormatDistanceParts(meters, unitSystem, 1).ToArray();
            }

            return Units.FormatDistanceParts(meters, unitSystem).ToArray();
        }

        /// <summary>
        /// Returns the average of the current lap by removing, from the session average, the part
        /// that belongs to samples recorded before the last lap was closed. It is NaN when the
        /// rider has no buffer for the attribute, no stats were recorded for it at lap creation, or
        /// the current lap has no samples yet.
        /// </summary>
        private static double GetLapAverage(IRealRider? rider, SydenorAttribute attribute)
        {
            ActivityValuesBuffer? samplesBuffer = rider?.GetSamplesBuffer(attribute);

            if (samplesBuffer == null)
            {
                return double.NaN;
            }
            
            // rider is non-null here because a null rider gave a null buffer above. With no laps,
            // the whole session is the current lap.
            if (rider!.Laps.Count < 1)
            {
                return samplesBuffer.Average;
            }
            
            Lap lastLap = rider.Laps.Last();
            double avgOfCompleted = samplesBuffer.Average;
            // Snapshot of the buffer's average and sample count taken when the last lap was
            // closed; it is absent if that attribute was not recorded then.
            ValueStats? attributeStatsOnLastLapCreation = lastLap.StatsOnLapCreation.GetValueOrDefault(attribute);

            if (attributeStatsOnLastLapCreation == null)
            {
                return double.NaN;
            }

            // Number of samples added since the last lap was closed; the formula below divides by
            // it, which is why zero or less returns NaN.
            int lapSamplesCount = samplesBuffer.Count - attributeStatsOnLastLapCreation.AverageSamplesCount;

            if (lapSamplesCount <= 0)
            {
                return double.NaN;
            }

            // This follows from (N·A − n0·A0) / m with m = N − n0, and assumes Average and Count
            // cover every sample since the start. Example: a session average of 200 over 300
            // samples and a snapshot of 180 over 200 samples give m = 100 and 200 + 200/100 × (200
            // − 180) = 240.
            return avgOfCompleted + (double) attributeStatsOnLastLapCreation.AverageSamplesCount / lapSamplesCount * (avgOfCompleted - attributeStatsOnLastLapCreation.Average);
        }
    }
}
