/*
 * Kind of trainer a net rider uses. Unknown is the zero default.
 */
namespace Sydenor.Backend.Training.Riders.Settings
{
    public enum NetRiderTrainerType
    {
        Unknown,
        SmartTrainer,
        PowerMeter,
        Classic
    }
}
