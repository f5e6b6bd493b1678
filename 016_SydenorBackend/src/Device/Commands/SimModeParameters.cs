/*
 * Immutable simulation settings sent with SetSimParameters: a slope and a wind resistance
 * coefficient. SimParametersTransformer rewrites only the slope.
 */
namespace Sydenor.Backend.Device.Commands
{
    public class SimModeParameters
    {
        public double Slope { get; }
        public double WindResistanceCoefficient { get; }
        public SimModeParameters(double slope, double windResistanceCoefficient)
        {
            Slope = slope;
            WindResistanceCoefficient = windResistanceCoefficient;
        }
    }
}
