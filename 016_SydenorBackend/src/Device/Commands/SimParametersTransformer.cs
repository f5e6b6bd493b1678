/*
 * Rewrites the slope of SetSimParameters commands. Positive slopes are scaled by the uphill factor
 * and negative slopes by the downhill factor, and the result is clamped to the optional minimum
 * and maximum. Null commands, other command types and commands without SimModeParameters are
 * returned as they are. A changed slope produces a new Command with the same type, wind
 * coefficient and callback, so the incoming command is never modified.
 */
using System;
using NLog;
using PeldaRia.Logging;

namespace Sydenor.Backend.Device.Commands
{
    /// <summary>
    /// Transforms SetSimParameters commands by applying slope constraints and modifiers
    /// </summary>
    public sealed class SimParametersTransformer : ICommandTransformer
    {
        private static readonly ILogger Log = SydenorLogger.GetLogger();
        private readonly double? minSlope;
        private readonly double? maxSlope;
        private readonly double uphillFactor;
        private readonly double downhillFactor;

        /// <summary>
        /// Creates a new SimParametersTransformer
        /// </summary>
        /// <param name="minSlope">Minimum allowed slope</param>
        /// <param name="maxSlope">Maximum allowed slope</param>
        /// <param name="uphillFactor">Factor for uphill slopes (positive values)</param>
        /// <param name="downhillFactor">Factor for downhill slopes (negative values)</param>
        public SimParametersTransformer(
            double? minSlope,
            double? maxSlope,
            double uphillFactor = 1,
            double downhillFactor = 1)
        {
            this.minSlope = minSlope;
            this.maxSlope = maxSlope;
            this.uphillFactor = uphillFactor;
            this.downhillFactor = downhillFactor;
        }

        /// <inheritdoc/>
        public Command Transform(Command command)
        {
            if (command == null || command.Type != CommandType.SetSimParameters)
                return command;

            if (!(command.Parameters is SimModeParameters parameters))
                return command;

            var slope = parameters.Slope;
            var newSlope = slope;

            // A factor within epsilon of 1 is skipped, and a zero slope is never scaled.
            if (newSlope > 0 && Math.Abs(uphillFactor - 1.0) > double.Epsilon)
            {
                newSlope *= uphillFactor;
            }
            else if (newSlope < 0 && Math.Abs(downhillFactor - 1.0) > double.Epsilon)
            {
                newSlope *= downhillFactor;
            }

            // Clamping happens after scaling, and the minimum is applied before the maximum, so
            // the maximum wins if the two overlap. With a minimum of -0.06, a slope of -0.10
            // becomes -0.06.
            if (minSlope.HasValue && newSlope < minSlope.Value)
            {
                newSlope = minSlope.Value;
            }

            if (maxSlope.HasValue && newSlope > maxSlope.Value)
            {
                newSlope = maxSlope.Value;
            }

            // When nothing changed, the same command instance is returned and nothing is logged.
            if (Math.Abs(slope - newSlope) > double.Epsilon)
            {
                Log.Debug("Slope transform: {OriginalSlope} to {CurrentSlope}", slope, newSlope);
                return new Command(
                    command.Type,
                    new SimModeParameters(newSlope, parameters.WindResistanceCoefficient),
                    command.Action);
            }

            return command;
        }
    }
}
