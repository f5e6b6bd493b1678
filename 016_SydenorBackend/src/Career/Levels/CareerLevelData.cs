/*
 * Adds an experience threshold to a career level's id, title and badge.
 */
using System;

namespace Sydenor.Backend.Career.Levels
{
    /// <summary>
    /// The sub-level.
    /// </summary>
    [Serializable]
    public class CareerLevelData : CareerLevelBase
    {
        public int Experience { get; set; }
    }
}
