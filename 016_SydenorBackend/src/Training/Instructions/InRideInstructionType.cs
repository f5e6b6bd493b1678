/*
 * Whether an in-ride instruction is measured by time or by distance.
 */
namespace Sydenor.Backend.Training.Instructions
{
    public enum InRideInstructionType
    {
        Time,
        Distance
    }
}
