/*
 * Wraps a workout segment with the rider's FTP and weight to produce display formatters. Primary
 * and Secondary format the segment's values in their own units. PrimaryToPower and
 * PrimaryRangeToPower first convert them to watts using weight and FTP. Every property builds a
 * new formatter from the segment, so changes to the segment show up on the next read.
 */
namespace Sydenor.UI.Workout.Content
{
    using Sydenor.Backend.Workout;
    using Sydenor.Backend.Workout.Model;
    using Sydenor.UI.Common.Formatting;
    using static Sydenor.UI.Common.Formatting.ApiBaseFormatters;

    public class WorkoutSegmentFormatter
    {
        private readonly int   ftp;
        private readonly float weight;
        public           WorkoutSegment Segment { get; }


        private float PrimaryValue => Segment.PrimaryValue;

        private float SecondaryValue => Segment.GetSecondaryValue();

        public ApiBaseFormatter Primary => GetFormatter(PrimaryValue, Segment.PrimaryType);

        public ApiBaseFormatter Secondary => GetFormatter(SecondaryValue, Segment.SecondaryType);

        /// <summary>
        /// A fallback of a single power segment with primary value 100, using 1 for both FTP and
        /// weight.
        /// </summary>
        public static readonly WorkoutSegmentFormatter Default = new WorkoutSegmentFormatter(
            new WorkoutSegment(
                new SoldeTia.Bff.Model.Response.WorkoutSegment()
                {
                    PrimaryType = SoldeTia.Bff.Model.Response.SegmentType.Power,
                    PrimaryValue = 100,
                }), 1, 1);

        public WorkoutSegmentFormatter(WorkoutSegment segment, int ftp, float weight)
        {
            Segment      = segment;
            this.ftp    = ftp;
            this.weight = weight;
        }

        /// <summary>
        /// Picks the formatter that matches the segment's unit. Any type not listed, including an
        /// unset one, gets a Placeholder.
        /// </summary>
        private static ApiBaseFormatter GetFormatter(float value, SegmentType segmentType)
        {
            return segmentType switch
                   {
                       SegmentType.Power   => new Power(value),
                       SegmentType.PowerWeight  => new PowerWkg(value),
                       SegmentType.Ftp     => new Ftp(value),
                       SegmentType.Slope   => new Slope(value),
                       SegmentType.Cadence => new Cadence(value),
                       _                   => new Placeholder(),
                   };
        }

        public ApiBaseFormatter PrimaryToPower => new Power(Segment.PrimaryType.ConvertWorkoutUnitsToWatts(PrimaryValue, weight, ftp));

        /// <summary>
        /// Converts the segment's start and end values separately, so a ramp is shown as a watt
        /// range.
        /// </summary>
        public ApiBaseFormatter PrimaryRangeToPower =>
                new PowerRange(Segment.PrimaryType.ConvertWorkoutUnitsToWatts(Segment.PrimaryStartValue, weight, ftp),
                               Segment.PrimaryType.ConvertWorkoutUnitsToWatts(Segment.PrimaryEndValue, weight, ftp));

        public ApiBaseFormatter Duration => new Duration(Segment.Duration);

    }
}
