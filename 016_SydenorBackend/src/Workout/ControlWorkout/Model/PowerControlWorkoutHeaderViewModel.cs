/*
 * Holds the title and description taken from power control workout header contract data. A null
 * contract throws ArgumentNullException before either value is set.
 */
using SoldeTia.Bff.Model.Content.Response.ControlWorkout;
using Sydenor.Backend.ContentProvider.Model;
using System;

namespace Sydenor.Backend.Workout.ControlWorkout.Model
{
    public class PowerControlWorkoutHeaderViewModel : IContentData
    {
        public string Title { get; }
        public string Description { get; }

        public PowerControlWorkoutHeaderViewModel(PowerControlWorkoutHeaderViewModelContractData data)
        {
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data), "Contract data cannot be null.");
            }

            Title = data.Title;
            Description = data.Description;
        }
    }
}
