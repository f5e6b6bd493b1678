/*
 * Workout phases valued 0 to 3; Unknown sits at 99.
 */
namespace Sydenor.Backend.Workout.Model
{
    public enum PhaseType
    {
        None,
        Training,
        Warmup,
        Cooldown,
        Unknown = 99
    }
}
