/*
 * Pairs a tag's slug with its display name. The constructor takes the slug first and stores its
 * text argument as Name.
 */
using SoldeTia.Bff.Model.Content.Response.Workout;

namespace Sydenor.Backend.Workout.Model
{
    public class WorkoutTagViewModel
    {
        public string Name { get; }
        public string Slug { get; }

        public WorkoutTagViewModel(string slug, string text)
        {
            Slug = slug;
            Name = text;
        }
    }
}
