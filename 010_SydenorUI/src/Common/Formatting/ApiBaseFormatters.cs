/*
 * Turns API values into the short texts, icons and views shown in detail tables and tiles, with
 * one small formatter class per kind of value. Each class hands its value, a localization key for
 * its label, an icon path and sometimes a text color to a base class. ApiValueFormatter holds one
 * value read through Value, ApiDataFormatter<T> holds a view model read through Data, and
 * ApiBaseFormatter takes no value at all. A caller builds the formatter, then asks
 * GetFormattedValue for text or CreateValueView for a view. Classes without an override keep the
 * base behavior, and most CreateValueView overrides fix colors or fill in an icon height of 32
 * when none is given.
 */
using System;
using System.Linq;
using MPCommon.Messages;
using Sydenor.Backend.Challenge.Models;
using Sydenor.Backend.Event.Model;
using Sydenor.Backend.Route.Model;
using Sydenor.Backend.Translation;
using Sydenor.Backend.Utils;
using Sydenor.Backend.WeeklyGoal.Model;
using Sydenor.UI.Common.Formatting.Views;
using Sydenor.UI.Common.Styles;
using PeldaRia.Utils.Formatters;
using UnityEngine;

namespace Sydenor.UI.Common.Formatting
{
    public static partial class ApiBaseFormatters
    {
        /// <summary>
        /// Has a null value and formats to an empty string, so it fills a slot with only the "None"
        /// label key and the yes icon.
        /// </summary>
        public class Placeholder : ApiValueFormatter
        {
            public override string GetFormattedValue()
                => string.Empty;

            public Placeholder()
                : base(null, "None", "Images/Design3/icon-yes")
            {
            }
        }

        public class Distance : ApiValueFormatter
        {
            /// <summary>
            /// GetDouble reads Value as a double, and the UnitSystem from the base decides the unit
            /// the distance is written in.
            /// </summary>
            public override string GetFormattedValue()
                => Units.FormatDistance(GetDouble(Value), UnitSystem);

            public Distance(double value)
                : base(value, "RouteDetailTableDistanceLabel", "Images/Design3/icon-distance")
            {
            }
        }

        public class EventDistanceDetailed : ApiDataFormatter<EventHeaderViewModel>
        {
            public override string GetFormattedValue()
            {
                // The whole event distance is laps times the route length in meters, and a missing
                // route counts as 0 m. For example, 3 laps of a 12,000 m route format 36,000 m,
                // and the lap text is then appended in brackets.
                var distance = Units.FormatDistance(Data.Laps * (Data.Route?.DistanceMeters ?? 0d), UnitSystem);
                // Zero or one lap returns the distance without the lap text.
                if (Data.Laps <= 1)
                    return distance;

                return $"{distance} ({I18n.Get("EventDetailHeaderNumberOfLapsText", Data.Laps)})";
            }

            public EventDistanceDetailed(EventHeaderViewModel value)
                : base(value, "RouteDetailTableDistanceLabel", "Images/Design3/icon-distance")
            {
            }
        }

        /// <summary>
        /// There is no override here, so the base class formats the value.
        /// </summary>
        public class Tss : ApiValueFormatter
        {
            public Tss(float value)
                : base(value, "WorkoutDetailTableTssLabel", "Images/Design3/icon-tss")
            {
            }
        }

        /// <summary>
        /// Like Tss, it keeps the base formatting, and it passes no icon.
        /// </summary>
        public class If : ApiValueFormatter
        {
            public If(float value)
                : base(value, "WorkoutDetailTableIfLabel", null)
            {
            }
        }

        public class Climb : ApiValueFormatter
        {
            public override string GetFormattedValue()
                => Units.FormatClimb(GetDouble(Value), UnitSystem);

            public Climb(int value)
                : base(value, "RouteDetailTableElevationLabel", "Images/Design3/icon-elevation")
            {
            }
        }

        public class Slope : ApiValueFormatter
        {
            public override string GetFormattedValue()
                => Units.FormatSlope(GetDouble(Value));

            public Slope(double value)
                : base(value, "RouteDetailTableSlopeLabel", "Images/Design3/icon-slope-avg")
            {
            }
        }

        public class Coins : ApiValueFormatter
        {
            public enum FormatStyle
            {
                Exact,
                LessOrEqual,
            }

            /// <summary>
            /// Defaults to Exact, the first enum member, until Style is called.
            /// </summary>
            private FormatStyle formatStyle;

            /// <summary>
            /// Returns the same instance so a style can be chained onto the constructor, as in new
            /// Coins(500).Style(FormatStyle.LessOrEqual).
            /// </summary>
            public Coins Style(FormatStyle style)
            {
                this.formatStyle = style;
                return this;
            }

            public override string GetFormattedValue()
            {
                string formattedValue;

                switch (formatStyle)
                {
                    case FormatStyle.LessOrEqual:
                        // The N0 text, grouped digits with no decimals in the current culture, is
                        // passed into the EventUserCoinsUpTo template.
                        formattedValue = I18n.Get("EventUserCoinsUpTo", GetInt(Value).ToString("N0"));
                        break;

                    default:
                        // Any other style, Exact included, gives a plus sign and grouped digits;
                        // for example, 1234 becomes "+1,234" in an English culture.
                        formattedValue = "+" + GetInt(Value).ToString("N0");
                        break;
                }

                return formattedValue;
            }

            public override global::PeldaRia.UI.UIRect CreateValueView(
                Transform transform,
                LabelStyle style,
                Color textColor,
                bool showIcon = true,
                float iconHeight = -1,
                Color iconColor = default,
                IconPosition iconPosition = IconPosition.Left)
            {
                // Ignores the caller's textColor and uses this formatter's TextColor instead. A
                // negative iconHeight, including the -1 default, becomes 32, while 0 and above
                // pass through unchanged.
                return base.CreateValueView(
                    transform, style, this.TextColor, showIcon, iconHeight >= 0 ? iconHeight : 32, iconColor, iconPosition);
            }

            public Coins(int value)
                : base(value, "RouteDetailTableCoinsLabel", "Images/Design3/icon-coin", Common.Consts.Colors.Design3.NonContextual.JonquilYellow.Default)
            {
            }
        }

        public class Points : ApiValueFormatter
        {
            public override string GetFormattedValue()
                => "+" + GetInt(Value).ToString("N0");

            public override global::PeldaRia.UI.UIRect CreateValueView(
                Transform transform,
                LabelStyle style,
                Color textColor,
                bool showIcon = true,
                float iconHeight = -1,
                Color iconColor = default,
                IconPosition iconPosition = IconPosition.Left)
            {
                // The text is always muted, whatever textColor is passed, and the icon height
                // defaults to 32 as it does for Coins.
                return base.CreateValueView(
                    transform, style, Common.Consts.Colors.Design3.Text.Muted, showIcon, iconHeight >= 0 ? iconHeight : 32, iconColor, iconPosition);
            }

            public Points(int value)
                : base(value, null, "Images/Design3/icon-trophy")
            {
            }
        }

        public class CoinsPerMinute : ApiValueFormatter
        {
            public override string GetFormattedValue()
                => $"+{GetInt(Value):N0}/min";

            public override global::PeldaRia.UI.UIRect CreateValueView(
                Transform transform,
                LabelStyle style,
                Color textColor,
                bool showIcon = true,
                float iconHeight = -1,
                Color iconColor = default,
                IconPosition iconPosition = IconPosition.Left)
            {
                // Draws through CreateImageLabel with spacing 8. It ignores showIcon, iconColor,
                // iconPosition and the given iconHeight, which is always passed on as -1.
                return CreateImageLabel(transform, style, TextColor, iconHeight: -1f, space: 8);
            }

            public CoinsPerMinute(int value)
                : base(value, "RouteDetailTableCoinsLabel", "Images/Design3/icon-coin", Common.Consts.Colors.Design3.NonContextual.JonquilYellow.Default)
            {
            }
        }

        public class CountryCode : ApiValueFormatter
        {
            private readonly bool useFullCountryName;

            public override string GetFormattedValue()
            {
                // Matches Value against each known country's two-letter code, ignoring case, so
                // "de" and "DE" find the same entry. When nothing matches, country is left null.
                var country = CountryIso3166.Countries.FirstOrDefault(country =>
                    string.Equals(country.TwoLetterCode, (string)Value, StringComparison.OrdinalIgnoreCase));

                // With useFullCountryName false, the three-letter code is returned; otherwise the
                // translated name is returned. Both branches return null when nothing matched.
                if (!useFullCountryName)
                    return country?.ThreeLetterCode;

                return country?.Translate();
            }

            /// <summary>
            /// The flag is built from the raw two-letter value, not from the matched country.
            /// </summary>
            public override Sprite CreateSprite()
                => CountryFlagImage.CreateSprite((string)Value);

            public override global::PeldaRia.UI.UIRect CreateValueView(
                Transform transform,
                LabelStyle style,
                Color textColor,
                bool showIcon = true,
                float iconHeight = -1,
                Color iconColor = default,
                IconPosition iconPosition = IconPosition.Left)
            {
                // Unlike Coins, this keeps the caller's text color; only a negative icon height is
                // replaced by 32.
                return base.CreateValueView(
                    transform, style, textColor, showIcon, iconHeight >= 0 ? iconHeight : 32, iconColor, iconPosition);
            }

            public CountryCode(string value, bool useFullCountryName = true)
                : base(value, "RouteDetailTableCountryLabel", null)
            {
                this.useFullCountryName = useFullCountryName;
            }
        }

        public class Rating : ApiValueFormatter
        {
            public override global::PeldaRia.UI.UIRect CreateValueView(
                Transform transform,
                LabelStyle style,
                Color textColor,
                bool showIcon = true,
                float iconHeight = -1,
                Color iconColor = default,
                IconPosition iconPosition = IconPosition.Left)
            {
                // The view is named after the formatter's full type name. A (value, count) tuple
                // sets both, a bare float sets only the value, and any other Value returns the
                // view without calling Set.
                var view = global::PeldaRia.UI.UIRect.Create<RatingView>(transform, GetType().ToString());

                if (Value is Tuple<float, int> tuple)
                {
                    view.Set(tuple.Item1, tuple.Item2);
                    return view;
                }

                if (Value is float f)
                {
                    view.Set(f);
                    return view;
                }

                return view;
            }

            public Rating(float value)
                : base(value, "RouteDetailTableRatingLabel", null)
            {
            }

            public Rating(float value, int count)
                : base(new Tuple<float, int>(value, count), "RouteDetailTableRatingLabel", null)
            {
            }
        }

        public class OnlineUsers : ApiValueFormatter
        {
            public override global::PeldaRia.UI.UIRect CreateValueView(
                Transform transform,
                LabelStyle style,
                Color textColor,
                bool showIcon = true,
                float iconHeight = -1,
                Color iconColor = default,
                IconPosition iconPosition = IconPosition.Left)
            {
                // The text and the icon both use Positive800, with icon height 32 and spacing 16,
                // whatever the caller passes.
                return CreateImageLabel(transform, style, Common.Consts.Colors.Design3.Semantic.Positive800, iconHeight: 32f, iconColor: Common.Consts.Colors.Design3.Semantic.Positive800, space: 16f);
            }

            public OnlineUsers(int value)
                : base(value, "RouteDetailTableOnlineRidersLabel", "Images/Design3/icon-user-bigger", Common.Consts.Colors.Design3.Semantic.Positive800)
            {
            }
        }

        public class RegisteredUsers : ApiValueFormatter
        {
            public RegisteredUsers(int value)
                : base(value, "RegisteredUsersLabel", "Images/Design3/icon-user-check")
            {
            }

            /// <summary>
            /// Accepts an already formatted string as well as a count, and both forms share the
            /// same label key and icon.
            /// </summary>
            public RegisteredUsers(string value)
                : base(value, "RegisteredUsersLabel", "Images/Design3/icon-user-check")
            {
            }
        }

        public class Ftp : ApiValueFormatter
        {
            /// <summary>
            /// Appends a space and a percent sign after the text from FormatFtpValue.
            /// </summary>
            public override string GetFormattedValue()
                => Units.FormatFtpValue(GetDouble(Value)) + " %";

            public Ftp(float value)
                : base(value, "WorkoutDetailTableAverageFtpLabel", null)
            {
            }
        }

        public class Power : ApiValueFormatter
        {
            public override string GetFormattedValue()
                => Units.FormatPower(GetDouble(Value));

            public Power(double value)
                : base(value, "PowerLabel", "Images/Design3/icon-power")
            {
            }
        }

        /// <summary>
        /// Built on ApiBaseFormatter, which takes no value, so the two bounds are kept in this
        /// class's own fields. They are passed to FormatPowerRange in start, end order.
        /// </summary>
        public class PowerRange : ApiBaseFormatter
        {
            private readonly double startValue;
            private readonly double endValue;

            public override string GetFormattedValue()
                => Units.FormatPowerRange(startValue, endValue);

            public PowerRange(double startValue, double endValue)
                : base("PowerLabel", "Images/Design3/icon-power")
            {
                this.startValue = startValue;
                this.endValue = endValue;
            }
        }

        public class Cadence : ApiValueFormatter
        {
            public override string GetFormattedValue()
                => Units.FormatCadence(GetDouble(Value));

            public Cadence(double value)
                : base(value, "CadenceLabel", "Images/Design3/icon-cadence")
            {
            }
        }

        public class PowerWkg : ApiValueFormatter
        {
            public override string GetFormattedValue()
                => Units.FormatWkg(GetDouble(Value));

            public PowerWkg(double value)
                : base(value, "PowerLabel", "Images/Design3/icon-power")
            {
            }
        }

        /// <summary>
        /// Shared base for time values. Subclasses that do not override the text all format through
        /// TimeFormatter.Format and differ only in label key and icon.
        /// </summary>
        public abstract class Time : ApiValueFormatter
        {
            public override string GetFormattedValue()
                => global::Sydenor.Backend.Utils.TimeFormatter.Format(GetDouble(Value));

            public Time(double value, string localazyKey, string icon)
                : base(value, localazyKey, icon)
            {
            }
        }

        public class EstimatedTime : Time
        {
            public EstimatedTime(double value)
                : base(value, "EtaLabel", "Images/Design3/icon-eta")
            {
            }
        }

        public class PersonalBest : Time
        {
            public PersonalBest(double value)
                : base(value, "PersonalBestLabel", "Images/Design3/icon-pb-time")
            {
            }
        }

        public class Duration : Time
        {
            public Duration(double value)
                : base(value, "DurationLabel", "Images/Design3/icon-duration")
            {
            }
        }

        public class ApproxDuration : Time
        {
            /// <summary>
            /// Replaces the exact text with TimeTextHelper's approximate wording while keeping
            /// Duration's key and icon.
            /// </summary>
            public override string GetFormattedValue()
                => TimeTextHelper.GetApproxDurationText(GetDouble(Value));

            public ApproxDuration(double value)
                : base(value, "DurationLabel", "Images/Design3/icon-duration")
            {
            }
        }

        public class Locked : ApiValueFormatter
        {
            public override global::PeldaRia.UI.UIRect CreateValueView(
                Transform transform,
                LabelStyle style,
                Color textColor,
                bool showIcon = true,
                float iconHeight = -1,
                Color iconColor = default,
                IconPosition iconPosition = IconPosition.Left)
            {
                // The text and the icon are both muted regardless of the arguments, and the icon
                // height defaults to 32.
                return base.CreateValueView(
                    transform, style, Common.Consts.Colors.Design3.Text.Muted, showIcon, iconHeight >= 0 ? iconHeight : 32, Common.Consts.Colors.Design3.Text.Muted, iconPosition);
            }

            /// <summary>
            /// Value is the translated LockedTag text, fetched once here, so the shown text stays
            /// in the language in use when the formatter was built.
            /// </summary>
            public Locked()
                : base(I18n.Get("LockedTag"), "LockedTag", "Images/Design3/icon-lock")
            {
            }
        }

        /// <summary>
        /// The tag of a finished item, shown as its translated text.
        /// </summary>
        public class Done : ApiValueFormatter
        {
            /// <summary>
            /// As with Locked, the text is translated once, when the formatter is constructed.
            /// </summary>
            public Done()
                : base(I18n.Get("DoneTag"), "DoneTag", "Images/Design3/icon-yes")
            {
            }
        }

        /// <summary>
        /// An event's whole distance, all laps of its route; a tile shows it without the lap count.
        /// </summary>
        public class EventDistance : ApiDataFormatter<EventTileViewModel>
        {
            /// <summary>
            /// Multiplies Data.Laps by Data.DistanceMeters, for example 2 laps × 8,000 m = 16,000
            /// m, before FormatDistance applies the unit system.
            /// </summary>
            public override string GetFormattedValue()
                => Units.FormatDistance(Data.Laps * Data.DistanceMeters, UnitSystem);

            public EventDistance(EventTileViewModel value)
                : base(value, "RouteDetailTableDistanceLabel", "Images/Design3/icon-distance")
            {
            }
        }

        /// <summary>
        /// What a route's video offers: AR, and the best resolution (HD, 2K, 4K); a route without
        /// video says so.
        /// </summary>
        public class VideoQuality : ApiDataFormatter<RouteTableViewModel>
        {
            public override string GetFormattedValue()
            {
                var features = new System.Collections.Generic.List<string>();
                // AR, when present, comes first and is followed by at most one quality entry, so
                // an AR route in UHD reads "AR, 4K". Qualities other than the four listed add
                // nothing, so a route without AR and with such a quality yields an empty string.
                if (Data.IsAr)
                    features.Add("AR");

                switch (Data.VideoQuality)
                {
                    case RouteVideoQuality.Unknown:
                        features.Add(I18n.Get("RouteDetailTableNoVideoLabel"));
                        break;
                    case RouteVideoQuality.FullHD:
                        features.Add("HD");
                        break;
                    case RouteVideoQuality.QHD:
                        features.Add("2K");
                        break;
                    case RouteVideoQuality.UHD:
                        features.Add("4K");
                        break;
                }

                return string.Join(", ", features);
            }

            public VideoQuality(RouteTableViewModel value)
                : base(value, "RouteDetailTableVideoQualityLabel", "Images/Design3/icon-video")
            {
            }
        }

        public class SegmentCount : ApiValueFormatter
        {
            public SegmentCount(int value)
                : base(value, "SegmentCountLabel", "Images/Design3/icon-yes-circle")
            {
            }
        }

        public class ChallengeProgress : ApiValueFormatter
        {
            public override string GetFormattedValue()
            {
                // Anything other than a ChallengeItem, including null, gives an empty string.
                if (Value is not ChallengeItem item)
                    return string.Empty;

                // A single segment that reports progress is shown as a percentage: 0.456 × 100 =
                // 45.6, which rounds to "46 %". MathF.Round sends exact halves to the even number.
                if (item.ChallengeSegments.Count == 1 &&
                    item.ChallengeSegments.First().IsProgressable())
                {
                    var progress = item.ChallengeSegments.First().GetProgress();
                    return $"{MathF.Round(progress * 100)} %";
                }

                // Otherwise the text is finished segments over all segments, such as "2/5", and a
                // challenge with no segments gives "0/0".
                return $"{item.ChallengeSegments.Count(x => x.Finished)}/{item.ChallengeSegments.Count}";
            }

            public ChallengeProgress(ChallengeItem value)
                : base(value, "ProgressLabel", "Images/Design3/icon-yes-circle")
            {
            }
        }

        public class Experience : ApiValueFormatter
        {
            /// <summary>
            /// Uses Value's own ToString without N0 grouping, so 1500 reads "+1500", unlike Coins
            /// and Points.
            /// </summary>
            public override string GetFormattedValue()
                => $"+{Value}";

            /// <summary>
            /// As in Coins, TextColor replaces the caller's textColor, and a negative icon height
            /// becomes 32.
            /// </summary>
            public override global::PeldaRia.UI.UIRect CreateValueView(
                Transform transform,
                LabelStyle style,
                Color textColor,
                bool showIcon = true,
                float iconHeight = -1,
                Color iconColor = default,
                IconPosition iconPosition = IconPosition.Left)
                => base.CreateValueView(transform, style, TextColor, showIcon, iconHeight >= 0 ? iconHeight : 32, iconColor, iconPosition);

            public Experience(int value)
                : base(value, "ExperienceLabel", "Images/Design3/icon-xp", Common.Consts.Colors.Design3.NonContextual.Eucalyptus.Default)
            {
            }
        }

        public class Calendar : ApiValueFormatter
        {
            public override string GetFormattedValue()
            {
                // Anything but a TimeSpan gives an empty string. Under 14 days, the text counts
                // days rounded up (10.2 days → 11). Under 60 days, it counts weeks as days / 7
                // rounded up (20 days → 3). Longer spans count 30-day months rounded up (90 days →
                // 3).
                if (Value is not TimeSpan span)
                    return string.Empty;

                if (span < TimeSpan.FromDays(14))
                    return I18n.Get("TimeToTextAbbreviationDays", Mathf.CeilToInt((float)span.TotalDays));

                if (span < TimeSpan.FromDays(60))
                    return I18n.Get("TimeToTextAbbreviationWeeks", Mathf.CeilToInt((float)span.TotalDays / 7));

                return I18n.Get("TimeToTextAbbreviationMonths", Mathf.CeilToInt((float)span.TotalDays / 30));
            }

            public Calendar(TimeSpan value)
                : base(value, "DurationLabel", "Images/Design3/icon-calendar")
            {
            }
        }

        public class Workload : ApiValueFormatter
        {
            /// <summary>
            /// Hours per week are rounded up to a whole number before going into the template; for
            /// example, 4.2 becomes 5.
            /// </summary>
            public override string GetFormattedValue()
                => I18n.Get("TrainingPlanTileViewWorkloadHoursPerWeek", Mathf.CeilToInt((float)GetDouble(Value)));

            public Workload(double value)
                : base(value, "AverageWorkloadLabel", "Images/Design3/icon-duration")
            {
            }
        }

        public class EventRoute : ApiValueFormatter
        {
            /// <summary>
            /// Shows the given string with base formatting and no icon.
            /// </summary>
            public EventRoute(string value)
                : base(value, "EventDetailHeaderRouteTitle", null)
            {
            }
        }

        public class IncludesOutdoorRides : ApiBaseFormatter
        {
            public IncludesOutdoorRides()
                : base("GlobalChallengeDetailIncludesOutdoor", "Images/Design3/icon-ride-default")
            {
            }

            /// <summary>
            /// No value is stored, so the text shown is the base's LocalizedText.
            /// </summary>
            public override string GetFormattedValue()
                => LocalizedText;
        }

        /// <summary>
        /// Completed weekly goals over all of them, such as "1/3".
        /// </summary>
        public class WeeklyGoalsProgress : ApiValueFormatter
        {
            public override string GetFormattedValue()
            {
                // Value is cast back to the list type the constructor takes. The
                // GetWeeklyGoalsProgress extension then returns the completed and total counts as
                // a tuple.
                var (completed, total) = ((System.Collections.Generic.IList<WeeklyGoalData>)Value).GetWeeklyGoalsProgress();
                return $"{completed}/{total}";
            }

            public WeeklyGoalsProgress(System.Collections.Generic.IList<WeeklyGoalData> value)
                : base(value, "ProgressLabel", "Images/Design3/icon-yes-circle")
            {
            }
        }

    }
}
