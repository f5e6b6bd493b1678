/*
 * Adds the route distance at which the instruction is shown, tagging it with the Distance
 * instruction type.
 */
using System;

namespace Sydenor.Backend.Training.Instructions
{
    public class DistanceInRideInstruction : InRideInstruction {

        public double ShowAtRouteDistance { get; private set; }
        
        public DistanceInRideInstruction(
            String text, 
            double showAtRouteDistance,
            TimeSpan duration) : base(InRideInstructionType.Distance, text, duration) 
        {
            ShowAtRouteDistance = showAtRouteDistance;
        }
    }
}
