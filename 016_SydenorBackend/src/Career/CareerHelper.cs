/*
 * Turns ride power and duration into career experience. An intensity factor scales the result,
 * read from a piecewise linear spline of peak power over career FTP. The code also formats and
 * rounds experience values. A fixed table maps each achievement sample attribute to rules that
 * either set or add a goal value taken from the "sample" entry. Extension methods convert career
 * and achievement contract data into client models. The static constructor builds the spline, the
 * number format and the rule table before any member is used.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using SoldeTia.Bff.Model.Response;
using NLog;
using Sydenor.Backend.Achievement;
using Sydenor.Backend.Career.CareerInfo;
using Sydenor.Backend.Career.Histogram;
using PeldaRia.Logging;
using PeldaRia.Maths;
using PeldaRia.Maths.Spline;

namespace Sydenor.Backend.Career
{
    public static class CareerHelper
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger();

        /// <summary>
        /// Peak power is clamped to 0–1500 before the power-to-FTP ratio is taken.
        /// </summary>
        private const double MaximalPower = 1500;
        /// <summary>
        /// FTP above this is clamped down to it, while FTP below MinimalCareerFtp makes
        /// GetIntensityFactor return NaN instead of clamping.
        /// </summary>
        private const double MaximalCareerFtp = 500; //Input: CareerFtp
        public const double MinimalCareerFtp = 50; //Input: CareerFtp

        /// <summary>
        /// Experience earned per unit of duration before scaling, so 600 at factor 1 and
        /// coefficient 1 yields 60.
        /// </summary>
        public const double ExperienceTimeCoefficient = 0.1;
        /// <summary>
        /// The spline maps this ratio to exactly 1, so a peak power at 80% of FTP neither raises
        /// nor lowers experience.
        /// </summary>
        public const double BasePpFtpRatio = 0.8;

        public const int GrossMetabolicEfficiencyPercentage = 25;

        // tIMapper(PP/FTP) -> IntensityMultiplier (TI)
        private static readonly LinearSpline tIMapper;
        /// <summary>
        /// Uses a space as the thousands group separator for FormatExperience.
        /// </summary>
        private static readonly NumberFormatInfo ExperienceFormatInfo;
        /// <summary>
        /// Built once in the static constructor and wrapped read-only, so callers can look up rules
        /// but not change the table.
        /// </summary>
        public static readonly ReadOnlyDictionary<CareerAchievementSampleAttribute, List<CareerAchievementGoalCalculationRule>> AchievementsGoalsRulesMap;

        /// <summary>
        /// Key that the default goal rules read from the values dictionary.
        /// </summary>
        public const string SydenorAchievementSampleKey = "sample";
        public const string SydenorAchievementSecondsKey = "seconds";

        static CareerHelper()
        {
            // Points are added in ascending ratio order from 0.5 to 1.2, with factors rising from
            // 0.85 to 1.4. A ratio of 0.95 lies halfway between 0.9 and 1, giving 1.07 + 0.5 ×
            // 0.08 = 1.11.
            tIMapper = new LinearSpline();
            tIMapper.AddPoint(0.5, 0.85);
            tIMapper.AddPoint(0.59, 0.88);
            tIMapper.AddPoint(0.735, 0.958);
            tIMapper.AddPoint(BasePpFtpRatio, 1);
            tIMapper.AddPoint(0.9, 1.07);
            tIMapper.AddPoint(1, 1.15);
            tIMapper.AddPoint(1.05, 1.22);
            tIMapper.AddPoint(1.12, 1.3);
            tIMapper.AddPoint(1.2, 1.4);

            ExperienceFormatInfo = new NumberFormatInfo { NumberGroupSeparator = " " };

            AchievementsGoalsRulesMap = CreateAchievementsMapping();
        }

        /// <summary>
        /// Exposes the spline's FirstY; with the points above that is the factor belonging to the
        /// lowest ratio.
        /// </summary>
        public static double MinIntensityFactor
        {
            get { return tIMapper.FirstY; }
        }

        public static double MaxIntensityFactor
        {
            get { return tIMapper.LastY; }
        }

        /// <summary>
        /// Instant power only decides whether any experience is earned; peak power drives the
        /// intensity factor. Example: duration 3600, peak 250 and FTP 250 give ratio 1 and factor
        /// 1.15, so 3600 × 0.1 × 1.15 = 414, and a coefficient of 2 makes it 828.
        /// </summary>
        public static double CalculateExperience(
            double instantPower, double peakPower, double duration,
            double careerFtp, bool useIntensityFactor, double experienceCoef,
            out double intensityFactorOut
        )
        {
            // Early returns leave the out factor at 0, which tells callers that nothing was
            // computed.
            intensityFactorOut = 0;

            if (double.IsNaN(instantPower) || instantPower <= 0)
            {
                return 0;
            }

            if (double.IsNaN(duration))
            {
                return 0;
            }

            // A negative duration becomes 0 and is then rejected by the check below.
            duration = Math.Max(duration, 0);

            if (duration <= 0)
            {
                return 0;
            }

            double intensityFactor = 1.0;
            if (useIntensityFactor)
            {
                intensityFactor = GetIntensityFactor(peakPower, careerFtp);
                // NaN comes back for NaN inputs or an FTP under 50; falling back to 1 still awards
                // unscaled experience.
                if (double.IsNaN(intensityFactor))
                {
                    intensityFactor = 1.0;
                }
            }

            intensityFactorOut = intensityFactor;

            double exp = duration * ExperienceTimeCoefficient * intensityFactor;
            // A non-positive coefficient is replaced by 1 with a warning, rather than wiping out
            // or negating the experience.
            if (experienceCoef <= 0)
            {
                Log.Warn("Experience calculation - zero experience coefficient! Coefficient: {Coeff}", experienceCoef);
                experienceCoef = 1.0;
            }

            double exppoints = exp * experienceCoef;

            // The warning only reports a zero or NaN result; the value is still returned
            // unchanged.
            if (exppoints <= 0 || double.IsNaN(exppoints))
            {
                Log.Warn("Experience calculation - zero calculated! Calculation: {@Calculation}",
                    new
                    {
                        intensityFactor,
                        ExperienceCoefficient = experienceCoef,
                        IntensityFactorEnabled = useIntensityFactor,
                        ExperienceTimeCoefficient = ExperienceTimeCoefficient
                    });
            }

            return exppoints;
        }

        /// <summary>
        /// Example: peak 2000 with FTP 600 is clamped to 1500 / 500, a ratio of 3.0, beyond the
        /// last spline point. An FTP of 40 returns NaN instead.
        /// </summary>
        public static double GetIntensityFactor(double peakPower, double ftp)
        {
            if (double.IsNaN(peakPower) || double.IsNaN(ftp) || ftp < MinimalCareerFtp)
            {
                return double.NaN;
            }

            peakPower = VTMath.Clamp(peakPower, 0, MaximalPower);
            ftp = VTMath.Clamp(ftp, MinimalCareerFtp, MaximalCareerFtp);
            double powerToFtpRatio = peakPower / ftp;

            return tIMapper.Y(powerToFtpRatio);
        }

        public static string FormatExperience(int experience)
        {
            // With the "n0" pattern and a space separator, 1234567 becomes "1 234 567".
            return experience.ToString("n0", ExperienceFormatInfo);
        }

        public static int RoundExperience(double experience)
        {
            // The cast truncates toward zero, so 99.9 gives 99 and -1.5 gives -1.
            return (int)experience;
        }

        public static string FormatDate(DateTime dateUtc)
        {
            // The result depends on the local time zone and the current culture's short date
            // pattern, so it is for display only.
            return dateUtc.ToLocalTime().ToShortDateString();
        }

        /// <summary>
        /// KCal, Distance and Elevation goals are overwritten with the latest sample, while Time
        /// goals accumulate each sample into the goal's existing value.
        /// </summary>
        private static ReadOnlyDictionary<CareerAchievementSampleAttribute, List<CareerAchievementGoalCalculationRule>> CreateAchievementsMapping()
        {
            return new ReadOnlyDictionary<CareerAchievementSampleAttribute, List<CareerAchievementGoalCalculationRule>>(new Dictionary<CareerAchievementSampleAttribute, List<CareerAchievementGoalCalculationRule>>() {
                {
                    CareerAchievementSampleAttribute.KCal, new List<CareerAchievementGoalCalculationRule>()
                    {
                        new CareerAchievementGoalCalculationRule(
                            CareerInAppUpdateableAchievementsGoals.KCalBurned, SetValueDefaultFunc
                        )
                    }
                },
                {
                    CareerAchievementSampleAttribute.Distance, new List<CareerAchievementGoalCalculationRule>()
                    {
                        new CareerAchievementGoalCalculationRule(
                            CareerInAppUpdateableAchievementsGoals.DistanceInMeters, SetValueDefaultFunc
                        )
                    }
                },
                {
                    CareerAchievementSampleAttribute.Elevation, new List<CareerAchievementGoalCalculationRule>()
                    {
                        new CareerAchievementGoalCalculationRule(
                            CareerInAppUpdateableAchievementsGoals.ElevationInMeters, SetValueDefaultFunc
                        )
                    }
                },
                {
                    CareerAchievementSampleAttribute.Time, new List<CareerAchievementGoalCalculationRule>()
                    {
                        new CareerAchievementGoalCalculationRule(
                            CareerInAppUpdateableAchievementsGoals.MovingTimeInSeconds, AddValueDefaultFunc
                        )
                    }
                }
            });
        }

        /// <summary>
        /// Does nothing when the sample key is missing or its value is NaN, leaving the goal as it
        /// was.
        /// </summary>
        private static void AddValueDefaultFunc(CareerAchievementGoalData goal, Dictionary<string, double> values)
        {
            if (TryGetGoalValue(values, SydenorAchievementSampleKey, out var value))
            {
                goal.Value += value;
            }
        }

        private static void SetValueDefaultFunc(CareerAchievementGoalData goal, Dictionary<string, double> values)
        {
            if (TryGetGoalValue(values, SydenorAchievementSampleKey, out var value))
            {
                goal.Value = value;
            }
        }

        /// <summary>
        /// Returns false for a NaN entry even though the key exists; the out value may then hold
        /// NaN, so callers must check the result.
        /// </summary>
        public static bool TryGetGoalValue(Dictionary<string, double> values, string sampleKey, out double value)
        {
            return values.TryGetValue(sampleKey, out value) && !double.IsNaN(value);
        }

        /// <summary>
        /// Returns null for null input. Missing start or unlock dates become DateTime.MinValue,
        /// null goal lists become empty lists, and null entries are dropped from them.
        /// </summary>
        public static CareerAchievementData ToModel(this AchievementContractData data)
        {
            if (data == null)
            {
                return null;
            }

            return new CareerAchievementData()
            {
                Id = data.Id,
                Title = data.Title,
                Description = data.Description,
                AchievementPoints = data.AchievementPoints,
                CoinsReward = data.CoinsReward,
                ExperienceReward = data.ExperienceReward,
                StartedAt = data.StartedAt ?? DateTime.MinValue,
                UnlockedAt = data.UnlockedAt ?? DateTime.MinValue,
                IsOutdoor = data.IsOutdoor,
                NotificationOnly = data.NotificationOnly,
                RewardItemId = data.RewardItemId,
                RewardPresetId = data.RewardPresetId,
                PreviousAchievementId = data.PreviousAchievementId,
                Badge = data.Badge != null ? new CareerBadgeData
                {
                    Id = data.Badge.Id,
                    Title = data.Badge.Title,
                    Url = data.Badge.Url,
                    LockedUrl = data.Badge.LockedUrl
                } : null,
                GoalsDefinitions = data.GoalsDefinitions?.Select(g => g.ToModel()).Where(g => g != null).ToList() ?? new List<CareerAchievementGoalData>(),
                GoalsProgress = data.GoalsProgress?.Select(p => p.ToModel()).Where(p => p != null).ToList() ?? new List<CareerAchievementGoalData>(),
            };
        }

        /// <summary>
        /// History values are parsed as invariant-culture strings, treated as UTC and kept in UTC.
        /// A string that cannot be parsed makes DateTime.Parse throw. The result is a
        /// SortedDictionary ordered by its default string comparer. A null History stays null
        /// rather than becoming empty.
        /// </summary>
        public static CareerInfoData ConvertToModel(this CareerStatusContractData data)
        {
            if (data != null)
            {
                return new CareerInfoData
                {
                    ExperienceOverall = data.Experience,
                    CareerFtp = data.Ftp,
                    IntensityFactorComputation = data.RifEnabled,
                    ExperienceCoefficient = data.ExperienceCoef,
                    History = data.History != null ?
                        new SortedDictionary<string, DateTime>(data.History.ToDictionary(
                            kvp => kvp.Key,
                            kvp => DateTime.Parse(
                                kvp.Value,
                                CultureInfo.InvariantCulture,
                                System.Globalization.DateTimeStyles.AssumeUniversal | System.Globalization.DateTimeStyles.AdjustToUniversal)))
                        : null
                };
            }

            return null;
        }

        /// <summary>
        /// Copies the percentile and level data as-is; null input gives null.
        /// </summary>
        public static CareerHistogramData ConvertToModel(this CareerOverviewContractData data)
        {
            if (data != null)
            {
                return new CareerHistogramData
                {
                    Percentiles = data.Percentile,
                    Levels = data.Levels,
                };
            }

            return null;
        }

        /// <summary>
        /// Goal definitions and goal progress both map to the same goal model, and a missing value
        /// becomes 0.
        /// </summary>
        private static CareerAchievementGoalData ToModel(this CareerAchievementGoalContractData data)
        {
            if (data != null)
            {
                return new CareerAchievementGoalData
                {
                    Id = data.Id,
                    Value = data.Value ?? 0,
                };
            }

            return null;
        }

        /// <summary>
        /// Same mapping as the definition overload, so progress entries with no value also start at
        /// 0.
        /// </summary>
        private static CareerAchievementGoalData ToModel(this CareerAchievementGoalProgressContractData data)
        {
            if (data != null)
            {
                return new CareerAchievementGoalData
                {
                    Id = data.Id,
                    Value = data.Value ?? 0,
                };
            }

            return null;
        }
    }
}
