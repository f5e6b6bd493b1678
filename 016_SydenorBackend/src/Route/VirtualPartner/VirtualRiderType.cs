/*
 * The EnumMember values give the serialized names; for example, MyPersonalBest is written as
 * "personalBest".
 */
using System.Runtime.Serialization;

namespace Sydenor.Backend.Route.VirtualPartner
{
    public enum VirtualRiderType
    {
        [EnumMember(Value = "anotherPerson")]
        AnotherPerson,

        [EnumMember(Value = "personalBest")]
        MyPersonalBest,

        [EnumMember(Value = "virtualLeader")]
        VirtualLeader
    }
}
