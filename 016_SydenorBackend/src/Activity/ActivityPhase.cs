/*
 * Activity phases; EnumMember gives serialized names activity, warmUp and coolDown, so Normal is
 * written as activity.
 */
using System.Runtime.Serialization;

namespace Sydenor.Backend.Activity
{
    public enum ActivityPhase
    {
        [EnumMember(Value = "activity")] Normal,
        [EnumMember(Value = "warmUp")] Warmup,
        [EnumMember(Value = "coolDown")] Cooldown
    }
}
