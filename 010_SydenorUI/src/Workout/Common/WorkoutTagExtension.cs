/*
 * Maps a workout tag's slug to a difficulty colour, falling back to white for anything it does not
 * recognise.
 */
using Sydenor.Backend.Workout.Model;
using Sydenor.UI.Common.Consts;
using UnityEngine;

namespace Sydenor.UI.Workout.Common
{
    public static class WorkoutTagExtension
    {
        const string EasySlug = "easy";
        const string MediumSlug = "medium";
        const string HardSlug = "hard";

        public static Color GetColor(this WorkoutTagViewModel tagViewModel)
        {
            // A null tag or an empty slug gives white. Matching is exact and case-sensitive, so
            // "Easy" also gives white.
            if (tagViewModel == null || string.IsNullOrEmpty(tagViewModel.Slug))
                return Color.white;

            switch (tagViewModel.Slug)
            {
                case EasySlug:
                    return Colors.Design3.Difficulty.Easy;
                case MediumSlug:
                    return Colors.Design3.Difficulty.Medium;
                case HardSlug:
                    return Colors.Design3.Difficulty.Hard;
                default:
                    return Color.white;
            }
        }
    }
}
