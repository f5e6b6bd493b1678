/*
 * Float constants for UI corner radii, from largest to smallest: 16, 12, 8 and 4.
 */
namespace Sydenor.UI.Common.Consts
{
    public static class Sizes
    {
        public const float CornerRadius = 16;
        public const float CornerRadiusSmall = 12;
        public const float CornerRadiusXs = 8;
        public const float CornerRadius2Xs = 4;
        
        /// <summary>
        /// Workout-specific set: its small step is 8, not the general 12.
        /// </summary>
        public static class Workouts
        {
            public const float CornerRadius = 16;
            public const float CornerRadiusSmall = 8;
            public const float CornerRadiusTiny = 4;
        }
    }
}
