/*
 * Abstract base for ride instructions: each carries its type, its text and how long it stays
 * displayed, all set once through a subclass constructor.
 */
using System;
using Sydenor.Backend.Workout.Model;

namespace Sydenor.Backend.Training.Instructions
{
    public abstract class InRideInstruction {

        public InRideInstructionType Type { get; }
        public string Text { get; }
        public TimeSpan DisplayDuration { get; }
        
        protected InRideInstruction(InRideInstructionType type, string text, 
            TimeSpan duration) 
        {
            Type = type;
            Text = text;
            DisplayDuration = duration;
        }
    }
}
