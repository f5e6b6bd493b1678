using System.Collections.Generic;

namespace Sydenor.Backend.Workout.Search.Model
{
    public readonly partial struct WorkoutFilterData
    {
        /// <summary>
        /// Values are kept as given: null text and tags stay null (see Equals).
        /// </summary>
        public WorkoutFilterData(int? minDuration = null, int? maxDuration = null, string searchedText = null,
            IReadOnlyList<string> selectedTags = null, bool allPublic = false)
        {
            Duration = (minDuration, maxDuration);
            SearchedText = searchedText;
            SelectedTags = selectedTags;
            AllPublic = allPublic;
        }
    }
}
