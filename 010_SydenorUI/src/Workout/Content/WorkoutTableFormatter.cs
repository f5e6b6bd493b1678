/*
 * Builds the formatters for a workout detail table. Weighted average power and intensity factor
 * are always shown. Minimum and maximum FTP are cast to float and use their own localisation keys
 * for the row labels.
 */
namespace Sydenor.UI.Workout.Content
{
    using Sydenor.Backend.Workout.Model;
    using Sydenor.UI.Common.Formatting;
    using static Sydenor.UI.Common.Formatting.ApiBaseFormatters;

    public class WorkoutTableFormatter
    {
        private readonly WorkoutTableViewModel data;
        public ApiBaseFormatter AverageWatts => new Power(data.AverageWatts)
                                                {
                                                    ShouldShow = true,
                                                }.SetLocalazyKey("WorkoutDetailTableWeightedAveragePowerLabel");

        public ApiBaseFormatter MinFtp => new Ftp((float)data.MinFtp).SetLocalazyKey("WorkoutDetailTableMinFtpLabel");
        public ApiBaseFormatter MaxFtp => new Ftp((float)data.MaxFtp).SetLocalazyKey("WorkoutDetailTableMaxFtpLabel");
        public ApiBaseFormatter If => new If((float)data.IntensityFactor) { ShouldShow = true };
        
        public WorkoutTableFormatter(WorkoutTableViewModel data)
        {
            this.data = data;
        }
    }
}
