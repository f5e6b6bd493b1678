using System;

namespace SoldeTia.Bff.Model.Response
{
    /// <summary>
    /// Data contract identifying the phase of a workout entry.
    /// </summary>
    [Serializable]
    public enum WorkoutPhaseType
    {
        /// <summary>
        /// None is 0. Unknown is 99, apart from the phases 1 to 3.
        /// </summary>
        None = 0,
        Training = 1,
        Warmup = 2,
        Cooldown = 3,
        Unknown = 99
    }
}
