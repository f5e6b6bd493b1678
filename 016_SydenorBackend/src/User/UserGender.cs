using System.Runtime.Serialization;

namespace Sydenor.Backend.User
{
    public enum UserGender
    {
        /// <summary>
        /// Wire names are lowercase strings, and the numeric values stay fixed for stored data.
        /// </summary>
        [EnumMember(Value = "male")]
        Male = 0,
        [EnumMember(Value = "female")]
        Female = 1
    }
}
