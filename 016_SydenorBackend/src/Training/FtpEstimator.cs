/*
 * Estimates functional threshold power from a peak-power reading taken over one of several time
 * spans. It finds the reading among ascending baseline values for that span and interpolates the
 * entry at the same index in a parallel estimate list. The result is then reduced by a per-span
 * expected-error fraction and clamped. A static constructor fills shared male and female tables
 * and the default error fractions, and CreateDefaultEstimator picks one set by gender.
 */
using System.Collections.Generic;
using PeldaRia.Maths;
using Sydenor.Backend.Training.Sample;
using Sydenor.Backend.User;

namespace Sydenor.Backend.Training
{
    /// <summary>
    /// https://www.comptrain.com/power-training-heart-rate-testing/choose-formula-estimating-ftp
    /// </summary>
    //https://www.comptrain.com/wp-content/uploads/6-2017-FTP-Equations-Graph.jpg
    public class FtpEstimator
    {
        /// <summary>
        /// Lower clamp bound shared by every estimator; the upper bound is supplied per instance
        /// through MaxAllowedFtp.
        /// </summary>
        private const double MinAllowedFtpValue = 50;

        public const double MaxEstimatedFtpValueMale = 500;

        public const double MaxEstimatedFtpValueFemale = 400;
        
        /// <summary>
        /// Each list must stay ascending for the BinarySearch in EstimateFtp and index-aligned with
        /// mEstimate; every list here has the same length as its estimate list.
        /// </summary>
        private static readonly Dictionary<ValuesBufferStatsTimeSpan, List<double>> mSamples = new Dictionary<ValuesBufferStatsTimeSpan, List<double>>();

        private static readonly Dictionary<ValuesBufferStatsTimeSpan, List<double>> wSamples = new Dictionary<ValuesBufferStatsTimeSpan, List<double>>();

        private static readonly List<double> mEstimate;

        private static readonly List<double> wEstimate;

        /// <summary>
        /// Fraction of the interpolated estimate that is subtracted before clamping; the 20-minute
        /// span has 0, so its estimates are only clamped.
        /// </summary>
        private static readonly Dictionary<ValuesBufferStatsTimeSpan, double> DefaultExpectedError = new Dictionary<ValuesBufferStatsTimeSpan, double>();

        /// <summary>
        /// Stored as passed in, so estimators built by CreateDefaultEstimator all refer to the same
        /// static lists.
        /// </summary>
        private readonly Dictionary<ValuesBufferStatsTimeSpan, List<double>> ppSamples;

        private readonly Dictionary<ValuesBufferStatsTimeSpan, double> eeError;

        private readonly List<double> ftpEstimate;

        static FtpEstimator()
        {
            DefaultExpectedError.Add(ValuesBufferStatsTimeSpan.TimeSpan1Minute, 0.12);
            DefaultExpectedError.Add(ValuesBufferStatsTimeSpan.TimeSpan5Minutes, 0.05);
            DefaultExpectedError.Add(ValuesBufferStatsTimeSpan.TimeSpan20Minutes, 0.00);

            mSamples.Add(ValuesBufferStatsTimeSpan.TimeSpan1Minute, new List<double> { 323, 354, 403, 437, 464, 491, 522, 548, 582, 627, 666, 722, 759 });
            mSamples.Add(ValuesBufferStatsTimeSpan.TimeSpan5Minutes, new List<double> { 239, 261, 287, 306, 322, 339, 354, 370, 389, 416, 444, 470, 502 });
            mSamples.Add(ValuesBufferStatsTimeSpan.TimeSpan20Minutes, new List<double> { 202, 222, 244, 260, 274, 286, 298, 312, 329, 349, 375, 398, 432 });
            mEstimate = new List<double> { 192, 211, 232, 247, 260, 272, 283, 296, 313, 332, 356, 378, 410 };

            wSamples.Add(ValuesBufferStatsTimeSpan.TimeSpan1Minute, new List<double> { 213, 240, 276, 296, 323, 352, 372, 395, 432, 455, 477 });
            wSamples.Add(ValuesBufferStatsTimeSpan.TimeSpan5Minutes, new List<double> { 169, 187, 212, 223, 237, 256, 270, 290, 307, 324, 339 });
            wSamples.Add(ValuesBufferStatsTimeSpan.TimeSpan20Minutes, new List<double> { 151, 168, 183, 199, 208, 223, 238, 251, 263, 278, 306 });
            wEstimate = new List<double> { 143, 160, 174, 189, 198, 212, 226, 238, 250, 264, 291 };
        }

        public static FtpEstimator CreateDefaultEstimator(UserGender gender)
        {
            switch (gender)
            {
                case UserGender.Male:
                    return new FtpEstimator(mSamples, mEstimate, MaxEstimatedFtpValueMale);
                case UserGender.Female:
                    return new FtpEstimator(wSamples, wEstimate, MaxEstimatedFtpValueFemale);
                default:
                    // Any gender other than Male or Female yields null, and callers receive that
                    // null unchanged.
                    return null;
            }
        }

        public FtpEstimator(Dictionary<ValuesBufferStatsTimeSpan, List<double>> samples, List<double> estimates, double maxAllowedFtp, Dictionary<ValuesBufferStatsTimeSpan, double> expectedError = null)
        {
            ppSamples = samples;
            ftpEstimate = estimates;
            // A null expectedError falls back to the shared per-span defaults.
            eeError = expectedError ?? DefaultExpectedError;
            MaxAllowedFtp = maxAllowedFtp;
        }

        /// <summary>
        /// A span missing from these keys makes EstimateFtp return NaN.
        /// </summary>
        public IEnumerable<ValuesBufferStatsTimeSpan> SupportedPeakPowerForEstimate => ppSamples.Keys;

        public double MaxAllowedFtp { get; }

        public double MinAllowedFtp => MinAllowedFtpValue;

        public double EstimateFtp(ValuesBufferStatsTimeSpan ppType, double value)
        {
            if (!ppSamples.ContainsKey(ppType) || double.IsNaN(value))
            {
                return double.NaN;
            }

            var samples = ppSamples[ppType];
            //Find index in selected list
            var foundIdx = samples.BinarySearch(value);
            double ftp;
            //Interpolate value between closest baselines
            if (foundIdx < 0)
            {
                // Picks the lower neighbour and clamps it so that a following entry always exists.
                // For a male 5-minute reading of 300 the insertion point is 3 (287 < 300 < 306),
                // giving index 2, baselines 287 and 306, and estimates 232 and 247. A reading
                // below 239 gives -1, clamped to 0. A reading above 502 gives 12, clamped to 11,
                // so the last two baselines are used. Each list therefore needs at least two
                // entries.
                foundIdx = VTMath.Clamp(~foundIdx - 1, 0, samples.Count - 2);
                var peakPower = samples[foundIdx];
                var nextPeakPower = samples[foundIdx + 1];
                var l = VTMath.InverseLerp(peakPower, nextPeakPower, value);
                var f1 = ftpEstimate[foundIdx];
                var f2 = ftpEstimate[foundIdx + 1];
                ftp = VTMath.Lerp(f1, f2, l);
            }
            else
            {
                ftp = ftpEstimate[foundIdx];
            }

            // GetValueOrDefault yields 0 for spans without an error entry, which leaves ftp
            // unchanged. A 1-minute estimate of 300 loses 0.12 × 300 = 36, leaving 264.
            var error = eeError.GetValueOrDefault(ppType) * ftp;
            ftp -= error;

            return VTMath.Clamp(ftp, MinAllowedFtpValue, MaxAllowedFtp);
        }
    }
}
