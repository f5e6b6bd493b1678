using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Sydenor.Backend.Avatar.Model;
using Sydenor.Backend.User;
using Sydenor.Backend.Training.Riders;
using PeldaRia.Maths.Spline;
using PeldaRia.Utils;
using UnityEngine;

namespace Sydenor.Backend.Route.TestRider
{
    /// <summary>
    /// Provides helper methods for loading and preparing test riders and their
    /// power and route profile data.
    ///
    /// This helper is intentionally centralized so that all test-rider–related
    /// logic (loading, validation, preparation, and data curves) remains
    /// consistent across the application.
    ///
    /// It supports both:
    /// - Controlled, repeatable test scenarios (CSV-defined riders)
    /// - Randomized stress and simulation scenarios
    ///
    /// This class does NOT own test rider state or lifecycle; it only provides
    /// pure data-transformation and configuration helpers.
    /// </summary>
    public static class TestRiderDataHelper
    {
        #region Constants

        public static readonly string TestRidersConfigFilePath = Path.Combine(Application.persistentDataPath, "test_riders.csv");

        public static readonly string TestRidersPerformanceConfigFilePath = Path.Combine(Application.persistentDataPath, "test_riders_performance.csv");
        
        /// <summary>
        /// This is one shared generator for all helpers. System.Random is not thread-safe, so these
        /// methods should be called from a single thread.
        /// </summary>
        private static readonly System.Random Rng = new();

        #endregion
        
        #region Public API

        public static UserGender GetGender(TestRiderGender gender)
        {
            var userGender = gender switch
            {
                TestRiderGender.Male => UserGender.Male,
                TestRiderGender.Female => UserGender.Female,
                TestRiderGender.Random => (UserGender)(Rng.NextDouble() > 0.5 ? 1 : 0),
                _ => UserGender.Male
            };

            return userGender;
        }
        
        /// <summary>
        /// Creates a linear-spline curve based on the selected test rider mode.
        /// </summary>
        public static LinearSpline CreateCurve(TestRiderMode mode)
        {
            var curve = mode switch
            {
                TestRiderMode.Constant => CreateConstantCurve(),
                TestRiderMode.ConstantRandom => CreateConstantRandomCurve(),
                TestRiderMode.Natural => CreateNaturalCurve(),
                _ => null
            };

            return curve;
        }

        /// <summary>
        /// Adjusts the starting positions of test riders according to the specified distribution mode.
        /// </summary>
        public static void PrepareTestRiders(List<Training.Riders.TestRider> riders, TestRidersMode mode)
        {
            for (int i = 0, c = riders.Count; i < c; i++)
            {
                PrepareTestRider(riders[i], mode, i, c);
            }
        }

        /// <summary>
        /// Adjusts the starting position of a test rider according to the specified distribution mode.
        /// </summary>
        public static void PrepareTestRider(Training.Riders.TestRider rider, TestRidersMode mode, int index, int riderCount)
        {
            double length = rider.Route.Length;

            // OnTheStart - all riders start at the route beginning
            switch (mode)
            {
                // OnTheStart and StartSort break out of the switch and fall through to distance 0
                // below. Every other handled case returns early.
                case TestRidersMode.OnTheStart:
                    break;
                
                // UniformDistribution - riders are spaced evenly along the route
                case TestRidersMode.UniformDistribution:
                {
                    // With 4 riders on a 1000 m route, step is 250, which places riders at 0, 250,
                    // 500 and 750. The last rider never reaches the route end. riderCount of 0
                    // cannot reach here because the loop in PrepareTestRiders runs no iterations.
                    double step = length / riderCount;
                    rider.SetRouteDistance(index * step);
                    return;
                }

                // RandomDistribution - each rider is placed at a random point along the route
                case TestRidersMode.RandomDistribution:
                {
                    rider.SetRouteDistance(RandomExtensions.NextDouble(Rng, 0, length));
                    return;
                }
                
                case TestRidersMode.StartSort:
                    break;
                
                // Splits all racers into two groups at the halfway point.
                // The first half starts behind the middle point, and the second half starts after the middle point.
                // First-group riders have their power and speed halved, second-group riders increased by 50 percent.
                case TestRidersMode.GroupSplit1:
                {
                    PrepareGroupSplit1(rider, length, index, riderCount);
                    return;
                }
                
                // All riders except the last one start behind the middle point with their power and speed halved.
                // The last rider starts at the middle point with power and speed increased by 50 percent.
                case TestRidersMode.GroupSplit2:
                {
                    PrepareGroupSplit2(rider, length, index, riderCount);
                    return;
                }
                
                // Gathers all racers in groups from two sides to the middle point.
                // The first half starts behind the middle point, and the second half starts in front of the middle point.
                // The first group has their power and speed increased by 50 percent, the second group halved.
                case TestRidersMode.GroupMerge1:
                {
                    PrepareGroupMerge1(rider, length, index, riderCount);
                    return;
                }

                // All riders except the last one start behind the middle point with power and speed increased by 50 percent.
                // The last rider starts in front of the middle point with power and speed halved.
                case TestRidersMode.GroupMerge2:
                {
                    PrepareGroupMerge2(rider, length, index, riderCount);
                    return;
                }
            }
            
            // This is reached by OnTheStart, StartSort and any mode not listed above.
            rider.SetRouteDistance(0d);
        }
        
        
        /// <summary>
        /// Loads test riders configuration from a CSV file and maps it to a list of
        /// <see cref="TestRiderConfigData"/> objects.
        ///
        /// The method parses column-oriented CSV data and reconstructs per-rider
        /// profiles, including user identity, physical attributes, and avatar setup.
        /// Optional columns (such as <c>Offset</c>) are handled separately with
        /// safe default behavior when the column is missing or empty.
        ///
        /// Return value semantics:
        /// - <c>null</c>: the configuration file does not exist (graceful no-op)
        /// - empty list: the file exists but contains no valid configuration rows
        /// - non-empty list: successfully parsed test rider configurations
        /// </summary>
        public static List<TestRiderConfigData> LoadTestRidersConfig(string filePath = null)
        {
            var inputData = ParseCsvToDictionary(filePath ?? TestRidersConfigFilePath);
            // A null result means the file does not exist. An existing but empty file gives an
            // empty dictionary and therefore an empty list.
            if (inputData == null) return null;
            
            List<TestRiderConfigData> trackConfigDataList = new();
            
            if (inputData.Count <= 0) return trackConfigDataList;
            
            // Every column except Offset is required. A missing header throws KeyNotFoundException
            // from the indexer, and no list is returned.
            var userNameColumn = inputData["UserName"];
            var genderColumn = inputData["GenderId"];
            var weightColumn = inputData["Weight"];
            var countryColumn = inputData["CountryCode"];
            var avatarUrlColumn = inputData["AvatarUrl"];
            var careerLevelColumn = inputData["CareerLevel"];

            var presetColumn = inputData["PresetId"];
            var bodyTypeColumn = inputData["BodyType"];
            var bodyColorColumn = inputData["BodyColor"];
            var jerseyColumn = inputData["Jersey"];
            var bibsColumn = inputData["Bibs"];
            var helmetColumn = inputData["Helmet"];
            var shoesColumn = inputData["Shoes"];
            var glassesColumn = inputData["Glasses"];
            var glovesColumn = inputData["Gloves"];
            var socksColumn = inputData["Socks"];
            var watchColumn = inputData["Watch"];
            var wheelsColumn = inputData["Wheels"];
            var frameColumn = inputData["Frame"];
            var hairColumn = inputData["Hair"];
            var headColumn = inputData["Head"];

            // Offset is optional. When the header is absent, offsetColumn stays null and
            // TryGetValue below yields null for every rider.
            inputData.TryGetValue("Offset", out var offsetColumn);
            
            // The UserName column sets the row count. Every column holds the same number of
            // entries because ParseCsvToDictionary rejects rows of unequal length.
            for (int i = 0; i < userNameColumn.Count; i++)
            {
                List<AvatarPart> avatarPartList = new()
                {
                    new AvatarPart { Id = bodyTypeColumn[i], Category = "body", Color = bodyColorColumn[i]},
                    new AvatarPart { Id = jerseyColumn[i], Category = "jersey", Color = null },
                    new AvatarPart { Id = bibsColumn[i], Category = "bibs", Color = null },
                    new AvatarPart { Id = helmetColumn[i], Category = "helmet", Color = null },
                    new AvatarPart { Id = shoesColumn[i], Category = "shoes", Color = null },
                    new AvatarPart { Id = glassesColumn[i], Category = "glasses", Color = null },
                    new AvatarPart { Id = glovesColumn[i], Category = "gloves", Color = null },
                    new AvatarPart { Id = socksColumn[i], Category = "socks", Color = null },
                    new AvatarPart { Id = watchColumn[i], Category = "watch", Color = null },
                    new AvatarPart { Id = wheelsColumn[i], Category = "wheels", Color = null },
                    new AvatarPart { Id = frameColumn[i], Category = "frame", Color = null },
                    new AvatarPart { Id = hairColumn[i], Category = "hair", Color = null },
                    new AvatarPart { Id = headColumn[i], Category = "head", Color = null },
                };
                var userAvatarSetup = new UserAvatarSetup { PresetId = presetColumn[i], Parts = avatarPartList };

                var trackConfigData = new TestRiderConfigData
                {
                    UserName = userNameColumn[i],
                    Gender = int.Parse(genderColumn[i]) == 2 ? UserGender.Female : UserGender.Male,
                    Weight = ParserUtils.ParseDouble(weightColumn[i]),
                    CountryCode = countryColumn[i],
                    AvatarUrl = avatarUrlColumn[i],
                    CareerLevel = int.Parse(careerLevelColumn[i]),
                    AvatarSetup = userAvatarSetup,
                    Offset = TryGetValue(offsetColumn, i, out var offset) ? ParserUtils.ParseDouble(offset) : null,
                };

                trackConfigDataList.Add(trackConfigData);
            }

            return trackConfigDataList;
        }

        #endregion
        
        #region Curves

        /// <summary>
        /// Creates a simple flat curve (no variation).
        /// Used by the Constant mode to keep the baseline power unchanged.
        /// </summary>
        private static LinearSpline CreateConstantCurve()
        {
            var curve = new LinearSpline();
            curve.AddPoint(0, 1.0);
            // Two points spanning 30 s give the curve a non-zero interval, so GetValue with repeat
            // can wrap time.
            curve.AddPoint(30, 1.0);
            return curve;
        }

        /// <summary>
        /// Creates a flat curve with a random scalar value.
        /// The value stays constant for the entire 30s workout window.
        /// Used by the ConstantRandom mode.
        /// </summary>
        private static LinearSpline CreateConstantRandomCurve()
        {
            // This random factor is drawn once per curve, so it varies between riders but stays
            // fixed over time for each rider.
            double v = RandomExtensions.NextDouble(Rng, 0.9, 1.1);
            var curve = new LinearSpline();
            curve.AddPoint(0, v);
            curve.AddPoint(30, v);
            return curve;
        }

        /// <summary>
        /// Creates a "natural" variation pattern:
        /// - Randomized duration (30–90 sec)
        /// - Randomized base power level (0.9–1.1)
        /// - Small ±5% or ±15% fluctuations
        /// Produces varied natural-looking power changes.
        /// </summary>
        private static LinearSpline CreateNaturalCurve()
        {
            double duration = RandomExtensions.NextDouble(Rng, 30, 90);
            double baseValue = RandomExtensions.NextDouble(Rng, 0.9, 1.1);
            double shift1 = RandomExtensions.NextDouble(Rng, -0.05, 0.05);
            double shift2 = RandomExtensions.NextDouble(Rng, -0.15, 0.15);
            
            var curve = new LinearSpline();
            curve.AddPoint(0, baseValue);
            // Points fall at sixths of the duration. shift1 and shift2 are mirrored after the
            // midpoint, so the curve starts, crosses the middle and ends at baseValue and loops
            // without a jump. With duration 60, base 1.0, shift1 0.03 and shift2 -0.1, the values
            // at 0, 10, 20, 30, 40, 50 and 60 s are 1.0, 1.03, 0.9, 1.0, 0.97, 1.1 and 1.0.
            curve.AddPoint(0.16666666666666666 * duration, baseValue + shift1);
            curve.AddPoint(0.3333333333333333 * duration, baseValue + shift2);
            curve.AddPoint(0.5 * duration, baseValue);
            curve.AddPoint(0.6666666666666666 * duration, baseValue - shift1);
            curve.AddPoint(0.8333333333333334 * duration, baseValue - shift2);
            curve.AddPoint(duration, baseValue);

            return curve;
        }
        
        #endregion

        #region Group

        private static void PrepareGroupSplit1(Training.Riders.TestRider rider, double routeLength, int index, int riderCount)
        {
            double middle = routeLength / 2;
            // This is the half-width of the group zone in route distance units. With a 1000 m
            // route, the first group spawns in [450, 500] and the second group in [500, 550].
            int d = 50;
             
            var samplesPower = rider.GetSamples(SydenorAttribute.Power);
            var samplesSpeed = rider.GetSamples(SydenorAttribute.Speed);

            // Integer division puts the extra rider of an odd count in the second group. With 5
            // riders, indices 0 and 1 slow down and indices 2 to 4 speed up. With a single rider,
            // riderCount / 2 is 0, so that rider goes to the fast group.
            if (index < riderCount / 2)
            {
                rider.SetRouteDistance(RandomExtensions.NextDouble(Rng, middle - d, middle));
                                
                // Samples are optional per rider. Only the metrics present are scaled. The scaling
                // multiplies the existing BaseValue, so preparing the same rider twice compounds
                // the factor.
                if (samplesPower != null)
                    samplesPower.BaseValue *= 0.5;
                
                if (samplesSpeed != null)
                    samplesSpeed.BaseValue *= 0.5;
            }
            else
            {
                rider.SetRouteDistance(RandomExtensions.NextDouble(Rng, middle, middle + d)); 
                
                if (samplesPower != null)
                    samplesPower.BaseValue *= 1.5;
                
                if (samplesSpeed != null)
                    samplesSpeed.BaseValue *= 1.5;
            }
        }
        
        private static void PrepareGroupSplit2(Training.Riders.TestRider rider, double routeLength, int index, int riderCount)
        {
            double middle = routeLength / 2;
            int d = 50;
             
            var samplesPower = rider.GetSamples(SydenorAttribute.Power);
            var samplesSpeed = rider.GetSamples(SydenorAttribute.Speed);
            
            // With a single rider, the condition is false, so that one rider is the fast leader
            // placed at the middle.
            if (index < riderCount - 1)
            {
                rider.SetRouteDistance(RandomExtensions.NextDouble(Rng, middle - d, middle));
                
                if (samplesPower != null)
                    samplesPower.BaseValue *= 0.5;

                if (samplesSpeed != null)
                    samplesSpeed.BaseValue *= 0.5;
            }
            else
            {
                rider.SetRouteDistance(middle);
                
                if (samplesPower != null)
                    samplesPower.BaseValue *= 1.5;
                
                if (samplesSpeed != null)
                    samplesSpeed.BaseValue *= 1.5;
            }
        }
        
        private static void PrepareGroupMerge1(Training.Riders.TestRider rider, double routeLength, int index, int riderCount)
        {
            int d = 50;
            // With a 1000 m route and d = 50, min is 450 and max is 550. d / 2 is integer division
            // (25), so the rear group spawns in [425, 475] and the front group in [525, 575].
            double min = routeLength / 2 - d;
            double max = routeLength / 2 + d;
            
            var samplesPower = rider.GetSamples(SydenorAttribute.Power);
            var samplesSpeed = rider.GetSamples(SydenorAttribute.Speed);
            
            // The rear half gets the 1.5 boost and the front half is halved, so the two groups
            // close the 100 m gap toward the middle.
            if (index < riderCount / 2)
            {
                rider.SetRouteDistance(RandomExtensions.NextDouble(Rng, min - d / 2, min + d / 2)); 
                
                if (samplesPower != null)
                    samplesPower.BaseValue *= 1.5;
                
                if (samplesSpeed != null)
                    samplesSpeed.BaseValue *= 1.5;
            }
            else
            {
                rider.SetRouteDistance(RandomExtensions.NextDouble(Rng, max - d / 2, max + d / 2));
                
                if (samplesPower != null)
                    samplesPower.BaseValue *= 0.5;
                
                if (samplesSpeed != null)
                    samplesSpeed.BaseValue *= 0.5;
            }
        }
        
        private static void PrepareGroupMerge2(Training.Riders.TestRider rider, double routeLength, int index, int riderCount)
        {
            int d = 50;
            double min = routeLength / 2 - d;
            double max = routeLength / 2 + d;
            
            var samplesPower = rider.GetSamples(SydenorAttribute.Power);
            var samplesSpeed = rider.GetSamples(SydenorAttribute.Speed);
            
            if (index < riderCount - 1)
            {
                rider.SetRouteDistance(RandomExtensions.NextDouble(Rng, min - d / 2, min + d / 2)); 
                
                if (samplesPower != null)
                    samplesPower.BaseValue *= 1.5;
                
                if (samplesSpeed != null)
                    samplesSpeed.BaseValue *= 1.5;
            }
            else
            {
                // The lone slow rider sits exactly at max, 50 past the middle, while the fast
                // group spawns around min.
                rider.SetRouteDistance(max); 
                
                if (samplesPower != null)
                    samplesPower.BaseValue *= 0.5;
                
                if (samplesSpeed != null)
                    samplesSpeed.BaseValue *= 0.5; 
            }
        }
        
        #endregion
        
        #region Utils
        
        private static bool TryGetValue(List<string> list, int index, out string value)
        {
            // This counts as absent for a null list, an out-of-range index, or a blank cell.
            if (list != null && index < list.Count && index >= 0 && !string.IsNullOrWhiteSpace(list[index]))
            {
                value = list[index];
                return true;
            }

            value = null;
            return false;
        }

        /// <summary>
        /// Parses a column-oriented CSV file into a dictionary.
        ///
        /// Format assumptions:
        /// - First row: column names (used as dictionary keys)
        /// - Each subsequent row: one record
        /// - Delimiter is configurable (default: ';')
        ///
        /// Each dictionary entry corresponds to one column, and values are
        /// accumulated per column across all rows.
        /// </summary>
        private static Dictionary<string, List<string>> ParseCsvToDictionary(string filePath, char delimiter = ';')
        {
            // Returning null here, rather than an empty dictionary, lets callers tell a missing
            // file apart from an empty one.
            if (!File.Exists(filePath)) return null;
            
            var configData = new Dictionary<string, List<string>>();
            
            var lines = File.ReadLines(filePath).ToList();
            if (lines.Count <= 0) return configData;
            
            // Header names are trimmed so that "UserName ; Weight" still matches the exact keys
            // looked up by LoadTestRidersConfig. A duplicate header overwrites the earlier entry,
            // and both columns then feed the same list.
            var headers = lines[0].Split(delimiter).Select(h => h.Trim()).ToArray();
            
            foreach (var h in headers)
                configData[h] = new List<string>();

            // Row numbers in the error message are 1-based and count the header line, so data row
            // i is reported as row i + 1.
            for (int i = 1; i < lines.Count; i++)
            {
                var values = lines[i].Split(delimiter).Select(v => v.Trim()).ToArray();

                // Skips a blank line, or one with only whitespace, which splits to a single empty
                // value. A line of only delimiters has more than one value, so it is not skipped
                // and must match the header count.
                if (values.Length <= 1 && values.All(string.IsNullOrEmpty))
                    continue;
                
                // Every record must have exactly one value per header, so that index i in every
                // column refers to the same rider. A short or long row throws and aborts the whole
                // load rather than shifting values between columns.
                if (values.Length != headers.Length)
                    throw new InvalidDataException($"Row {i + 1} does not match header length.");

                for (int j = 0; j < values.Length; j++)
                    configData[headers[j]].Add(values[j]);
            }

            return configData;
        }

        #endregion
    }

    /// <summary>
    /// Stores per-rider sampling definition for a specific metric
    /// (power, heart rate, cadence, speed, etc.).
    ///
    /// A sample series consists of:
    /// - <c>BaseValue</c>: the neutral/default metric value
    /// - <c>Curve</c>:   a <see cref="LinearSpline"/> describing variation
    ///                   over the expected workout or simulation duration
    ///
    /// During generation, a metric value is computed as:
    /// <code>
    /// value = BaseValue × Curve.Y(time)
    /// </code>
    ///
    /// This allows each rider to have personalized performance modulation.
    /// </summary>
    public class TestRiderSamples
    {
        #region Constructors

        public TestRiderSamples() { }
        public TestRiderSamples(double baseValue, LinearSpline curve)
        {
            BaseValue = baseValue;
            Curve = curve;
        }

        #endregion
        
        #region Public API
        
        /// <summary>
        /// Calculates a sample value at a specific time.
        /// If <paramref name="repeat"/> is enabled, the time value is wrapped
        /// using the curve's <see cref="LinearSpline.Interval"/> duration.
        ///
        /// This supports:
        /// - Repeatable workout sequences
        /// - Looping riders for stress testing
        /// </summary>
        public double GetValue(double time, bool repeat = false)
        {
            double value = time;
            if (repeat)
            {
                double interval = Curve.Interval;
                // A zero interval, such as a single-point curve, would make the modulo return NaN,
                // so time is used unwrapped instead. A negative time gives a negative remainder.
                if (interval > 0)
                    value = time % interval;
            }
            // Curve must be set before calling this method. The parameterless constructor leaves
            // it null.
            return BaseValue * Curve.Y(value);
        }
        
        #endregion
        
        #region Public properties

        /// <summary>
        /// Base/neutral value for this metric (power, heart rate, cadence, etc.).
        /// Can be modified externally to generate between-rider variation or performance modifiers.
        /// </summary>
        public double BaseValue { get; set; }

        /// <summary>
        /// Curve that describes how the metric evolves over time.
        /// </summary>
        public LinearSpline Curve { get; set; }
        
        #endregion
    }
}
