/*
 * Plain mutable holder for a workout's id, name, description and read-only segment list.
 */
using System.Collections.Generic;

namespace Sydenor.Backend.Workout.Model
{
    public class ImportWorkoutDialogViewModel
    {
        public int WorkoutId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public IReadOnlyList<WorkoutSegment> Segments { get; set; }
    }
}
