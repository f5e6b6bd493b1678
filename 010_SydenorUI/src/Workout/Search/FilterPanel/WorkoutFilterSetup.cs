using Sydenor.Backend.Search;
using System.Collections.Generic;

namespace Sydenor.UI.Workout.Search.FilterPanel
{

/// <summary>
/// Holds the duration slider's range and the tag groups the workout filter panel offers.
/// </summary>
public class WorkoutFilterSetup
{
    public (int, int) DurationRange { get; set; }
    public IReadOnlyList<SearchTagGroup> Tags { get; set; }
}

}
