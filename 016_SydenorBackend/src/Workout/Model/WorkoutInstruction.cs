/*
 * One timed instruction of a workout: its text, how long it is shown, and its offset from the
 * workout start. Instances are immutable and compare by value over those three fields. DeepCopy
 * creates a new instance through the private copy constructor.
 */
using System;
using SoldeTia.Bff.Model.Response;

namespace Sydenor.Backend.Workout.Model
{
    public class WorkoutInstruction : IEquatable<WorkoutInstruction>
    {
        public string Text { get; }

        public float ShowTimeDuration { get; }

        public float TimeFromStart { get; }

        public WorkoutInstruction(Instruction container)
        {
            if (container == null)
            {
                throw new ArgumentNullException("WorkoutInstruction cannot be created because container is null.");
            }

            Text = container.Text;
            ShowTimeDuration = container.ShowTimeDuration;
            TimeFromStart = container.TimeFromStart;
        }

        private WorkoutInstruction(WorkoutInstruction source)
        {
            Text = source.Text;
            ShowTimeDuration = source.ShowTimeDuration;
            TimeFromStart = source.TimeFromStart;
        }

        public WorkoutInstruction DeepCopy()
        {
            return new WorkoutInstruction(this);
        }

        public bool Equals(WorkoutInstruction other)
        {
            if (other == null)
            {
                return false;
            }
            // Floats are compared exactly with Equals, so 10.0 and 10.0001 differ, and NaN equals
            // NaN.
            return Text == other.Text && ShowTimeDuration.Equals(other.ShowTimeDuration) && TimeFromStart.Equals(other.TimeFromStart);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            
            // Types must match exactly, so an instance of a derived type never equals a base
            // instance through this overload.
            if (obj.GetType() != GetType())
            {
                return false;
            }
            
            return Equals((WorkoutInstruction) obj);
        }

        public override int GetHashCode()
        {
            // Hashes the same three fields Equals compares, so equal instances always hash alike.
            return HashCode.Combine(Text, ShowTimeDuration, TimeFromStart);
        }
    }
}
