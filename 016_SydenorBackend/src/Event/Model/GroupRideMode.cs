/*
 * Group ride modes, serialized by EnumMember as reality or magnet.
 */
using System.Runtime.Serialization;

namespace Sydenor.Backend.Event.Model
{
    public enum GroupRideMode
    {
        [EnumMember(Value = "reality")]
        Reality,

        [EnumMember(Value = "magnet")]
        Magnet,
    }
}
