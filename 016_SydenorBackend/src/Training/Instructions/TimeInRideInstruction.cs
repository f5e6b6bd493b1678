/*
 * An instruction shown at a given training time, tagged with the Time instruction type; Create
 * builds one from a workout instruction.
 */
using System;
using Sydenor.Backend.Workout.Model;

namespace Sydenor.Backend.Training.Instructions
{
    public class TimeInRideInstruction : InRideInstruction
    {
        public TimeSpan ShowAtTrainingTime { get; private set; }
        
        public TimeInRideInstruction(string text, TimeSpan showAtTrainingTime, 
            TimeSpan duration) : base(InRideInstructionType.Time, text, duration)
        {
            ShowAtTrainingTime = showAtTrainingTime;
        }
        
        public static TimeInRideInstruction Create(WorkoutInstruction workoutInstruction) {
            // Both workout values are in seconds, so TimeFromStart 90 and ShowTimeDuration 8
            // become 00:01:30 and 00:00:08.
            return new TimeInRideInstruction(
                workoutInstruction.Text, 
                TimeSpan.FromSeconds(workoutInstruction.TimeFromStart),
                TimeSpan.FromSeconds(workoutInstruction.ShowTimeDuration));
        }
    }
}
