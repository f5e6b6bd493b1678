/*
 * Immutable gear ratio carried as the parameter of SetTargetGear commands.
 */
namespace Sydenor.Backend.Device.Commands
{
    public class TargetGearParameter
    {
        public double GearRatio { get; }

        public TargetGearParameter(double gearRatio)
        {
            GearRatio = gearRatio;
        }
    }
}
