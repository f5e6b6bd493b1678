/*
 * Workout kinds with explicit numbers and camelCase EnumMember wire names. Unknown is -1, so the
 * zero default is Workout, not Unknown.
 */
using System.Runtime.Serialization;

namespace Sydenor.Backend.Workout.Model
{
    public enum WorkoutType {
        [EnumMember(Value = "unknown")]
        Unknown = -1,
        [EnumMember(Value = "workout")]
        Workout = 0,
        [EnumMember(Value = "rampTest")]
        RampTest = 1,
        [EnumMember(Value = "ftpTest20minutes")]
        FtpTest20Minutes = 2,
        [EnumMember(Value = "powerControlWorkout")]
        PowerControlWorkout = 3,
        [EnumMember(Value = "slopeControlWorkout")]
        SlopeControlWorkout = 4,
    }
}
