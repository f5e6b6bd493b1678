/*
 * Event lifecycle states. The EnumMember values give the camel-case strings used in serialization,
 * so renaming a member leaves its serialized string unchanged.
 */
using System.Runtime.Serialization;

namespace Sydenor.Backend.Event.Model
{
    public enum EventStatus
    {
        [EnumMember(Value = "upcoming")]
        Upcoming,

        [EnumMember(Value = "warmUp")]
        WarmUp,

        [EnumMember(Value = "active")]
        Active,

        [EnumMember(Value = "finished")]
        Finished,
    }
}
