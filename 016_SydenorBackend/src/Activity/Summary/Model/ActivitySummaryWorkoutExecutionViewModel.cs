/*
 * Wraps a workout execution percentage: 70 or more counts as great, 88 or more as perfect, and NaN
 * as neither.
 */
namespace Sydenor.Backend.Activity.Summary.Model
{

    public class ActivitySummaryWorkoutExecutionViewModel 
    {
        
        public double Value { get; }
        public bool IsGreatExecution => Value >= 70d;
        public bool IsPerfectExecution => Value >= 88d;
    
        public ActivitySummaryWorkoutExecutionViewModel(double value)
        {
            Value = value;
        }
    }
}
