/*
 * Records which level was reached, when, and how long it took, defaulting to MinValue and zero.
 */
using System;

namespace Sydenor.Backend.Career.Levels
{
    public class CareerLevelCompletionData
    {
        public string LevelId;
        public DateTime ReachedAt = DateTime.MinValue;
        public TimeSpan Duration = TimeSpan.Zero;
    }
}
