/*
 * Star score for a workout segment: full, half or none.
 */
namespace Sydenor.Backend.Training.Workout
{
    public enum SegmentScoreState
    {
        FullStar,
        HalfStar,
        NoStar
    }
}
