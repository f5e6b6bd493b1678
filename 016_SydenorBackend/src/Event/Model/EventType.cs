/*
 * Event kinds, serialized as race or groupRide.
 */
using System.Runtime.Serialization;

namespace Sydenor.Backend.Event.Model
{
    public enum EventType
    {
        [EnumMember(Value = "race")]
        Race,

        [EnumMember(Value = "groupRide")]
        GroupRide,
    }
}
