/*
 * Three indicator states for an attribute: below, above, or within range.
 */
namespace Sydenor.UI.Workout.Training
{
    public enum AttributeIndicatorState
    {
        TooLow,
        TooHigh,
        JustFine,
    }
}
