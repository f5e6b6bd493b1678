using System;
using Sydenor.Backend;
using Sydenor.Backend.Activity.Model;
using Sydenor.Backend.Training.Sample;
using Sydenor.Backend.Training.Sample.Power;
using Xunit;

namespace Sydenor.Tests.Backend.Activity
{
    /// <summary>
    /// The activity summary of a ride: the per-second sample buffers a rider fills and the
    /// TimeseriesStats taken from them for the activity.
    /// </summary>
    public class ActivitySummaryTests
    {
        [Fact]
        public void ARidesSamplesGiveItsPowerAndCadenceSummary()
        {
            var power = new ActivityPowerBuffer();
            var cadence = new ActivityValuesBuffer();
            // 5 min at 150 W with a 10 s sensor dropout, then 5 min at 300 W.
            for (int second = 0; second < 600; second++)
            {
                bool dropout = second >= 100 && second < 110;
                power.Add(dropout ? double.NaN : second < 300 ? 150 : 300);
                cadence.Add(dropout ? double.NaN : second < 300 ? 80 : 95);
            }

            var powerStats = new TimeseriesStats(SydenorAttribute.Power, power);
            var cadenceStats = new TimeseriesStats(SydenorAttribute.Cadence, cadence);

            // A power dropout counts as 0 W; a cadence dropout is left out.
            Assert.Equal((600, 10, 590), (powerStats.Count, powerStats.InvalidCount, powerStats.ValidCount));
            Assert.Equal((0.0, 300.0, 222.5), (powerStats.Min, powerStats.Max, powerStats.Avg));
            Assert.Equal((80.0, 95.0), (cadenceStats.Min, cadenceStats.Max));
            Assert.Equal((80.0 * 290 + 95 * 300) / 590, cadenceStats.Avg, 9);
            Assert.Equal(300, power.GetPeakPower(ValuesBufferStatsTimeSpan.TimeSpan5Minutes));
            Assert.True(double.IsNaN(power.GetPeakPower(ValuesBufferStatsTimeSpan.TimeSpan20Minutes)));
            Assert.InRange(power.GetNormalizedPower(), 223, 299);
            // Work is the sum of the watts of each second: 150 W x 290 s + 300 W x 300 s.
            Assert.Equal(133_500, power.GetWork(), 6);
        }

        [Theory]
        [InlineData(200, 3600, 250, 200, 64)]
        [InlineData(250, 1800, 250, 250, 50)]
        [InlineData(300, 20, 250, double.NaN, double.NaN)]
        public void ASteadyRideGivesItsNormalizedPowerAndStressScore(double watts, int seconds, double ftp, double np, double tss)
        {
            var power = new ActivityPowerBuffer();
            for (int i = 0; i < seconds; i++)
                power.Add(watts);

            Assert.Equal(np, power.GetNormalizedPower(), 9);
            Assert.Equal(tss, power.GetTrainingStressScore(ftp), 9);
        }

        [Theory]
        [InlineData(true, false, 2.0, 0.0, 4.0)]
        [InlineData(false, false, 3.0, 2.0, 4.0)]
        [InlineData(true, true, 3.0, 2.0, 4.0)]
        public void RecalculatedStatsCountInvalidSamplesAsZeroOnlyWhenAsked(bool replaceNaN, bool excludeZeros, double avg, double min, double max)
        {
            var stats = new TimeseriesStats(SydenorAttribute.Power, new ActivityPowerBuffer());
            var samples = excludeZeros ? new[] { 4.0, 0.0, 2.0 } : new[] { 4.0, double.NaN, 2.0 };

            stats.RecalculateStats(samples, replaceNaN, excludeZeros);

            Assert.Equal((avg, min, max), (stats.Avg, stats.Min, stats.Max));
        }
    }
}
