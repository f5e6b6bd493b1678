using System;
using System.Linq;
using System.Text.Json;
using PeldaRia.Utils.Clocks;
using WorkoutDetailContractData = SoldeTia.Bff.Model.Response.WorkoutDetailContractData;
using Sydenor.Backend.Training.Workout;
using Sydenor.Backend.Workout.Model;
using Xunit;

namespace Sydenor.Tests.Backend.Training
{
    /// <summary>
    /// A workout as the BFF sends it, stepped through by time, and the trainer target that
    /// WorkoutTargetPowerController gives from the interval's power.
    /// </summary>
    public class WorkoutTests
    {
        // 5 min warm-up at 55 %, a 2 min ramp to 90 %, 10 min at 90 %, 5 min cool-down at 50 % FTP.
        private const string Workout =
            "{\"id\":31,\"name\":\"Sweet spot\",\"duration\":1320,\"intervals\":[" +
            "{\"duration\":300,\"primaryType\":3,\"primaryValue\":55,\"primaryPhaseType\":2,\"primaryIntervalType\":1}," +
            "{\"duration\":120,\"primaryType\":3,\"primaryStart\":55,\"primaryEnd\":90,\"primaryPhaseType\":1,\"primaryIntervalType\":2}," +
            "{\"duration\":600,\"primaryType\":3,\"primaryValue\":90,\"primaryPhaseType\":1,\"primaryIntervalType\":1}," +
            "{\"duration\":300,\"primaryType\":3,\"primaryValue\":50,\"primaryPhaseType\":3,\"primaryIntervalType\":1}]}";

        private static WorkoutDetail Load() =>
            new WorkoutDetail(JsonSerializer.Deserialize<WorkoutDetailContractData>(Workout,
                new JsonSerializerOptions { PropertyNameCaseInsensitive = true }), isFavourite: false);

        [Fact]
        public void TheIntervalsFollowEachOtherAndTheTrainerTargetEasesInFromAStandstill()
        {
            var workout = Load();
            var clock = new MockClock();
            // As WorkoutTraining sets it up: a rider at 0 W gets the pause power, then eases up.
            var controller = new WorkoutTargetPowerController(clock, lowPower: 0, powerSeed: 100, rampUpTimespan: 10);

            Assert.Equal(SegmentType.Ftp, workout.WorkoutSegmentsType);
            Assert.Equal(new[] { PhaseType.Warmup, PhaseType.Training, PhaseType.Training, PhaseType.Cooldown },
                new[] { 10.0, 350, 700, 1300 }.Select(t => workout.GetInterval(t).PhaseType));
            Assert.Equal((IntervalType.Ramp, 55f, 90f), (workout.GetInterval(350).IntervalType, workout.GetInterval(350).PrimaryStartValue, workout.GetInterval(350).PrimaryEndValue));
            Assert.Equal(90f, workout.GetInterval(700).PrimaryValue);

            double Target(double seconds, double instant)
            {
                clock.SetTime(TimeSpan.FromSeconds(seconds));
                return controller.ComputeTargetPower(225, instant, 100, 1, false, true, seconds, true);
            }

            Assert.Equal(100, Target(600, 0));
            Assert.Equal(162, Target(605, 120));
            Assert.Equal(225, Target(611, 180));
        }

        [Theory]
        [InlineData(-5, 0)]
        [InlineData(0, 0)]
        [InlineData(300, 0)]
        [InlineData(300.5, 1)]
        [InlineData(1320, 3)]
        [InlineData(5000, 3)]
        public void ATimeOnABoundaryBelongsToTheEndingIntervalAndPastTheEndToTheLast(double time, int index)
        {
            Assert.Equal(index, Load().GetIntervalIndex(time));
        }

        [Theory]
        // Paused: the pause power, never below 0.
        [InlineData(false, 250, 180, 120, 1.0, true, 120)]
        [InlineData(false, 250, 180, -20, 1.0, true, 0)]
        // Resuming: from the pause power to the target by the ramp's progress.
        [InlineData(true, 250, 180, 100, 0.4, true, 160)]
        // A low target overshot by at least 12 W (or 8 %) is nudged down by 1 W, when allowed.
        [InlineData(true, 150, 170, 100, 1.0, true, 149)]
        [InlineData(true, 150, 170, 100, 1.0, false, 150)]
        [InlineData(true, 150, 160, 100, 1.0, true, 150)]
        [InlineData(true, 200, 240, 100, 1.0, true, 200)]
        [InlineData(true, -30, 50, 100, 1.0, true, 0)]
        public void TheTargetFollowsPauseResumeAndOvershootRules(bool running, double target, double instant, double pause, double rampProgress, bool allowCorrection, double expected)
        {
            var controller = new WorkoutTargetPowerController(new MockClock(), lowPower: 0, powerSeed: 100, rampUpTimespan: 10);

            Assert.Equal(expected, controller.ComputeTargetPower(target, instant, pause, rampProgress, false, running, 30, allowCorrection));
        }
    }
}
