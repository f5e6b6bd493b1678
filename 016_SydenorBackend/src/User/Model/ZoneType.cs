/*
 * Training zone kinds; Unknown is zero and the unset default.
 */
namespace Sydenor.Backend.User.Model
{
    public enum ZoneType
    {
        Unknown = 0,
        Power = 1,
        HeartRate = 2
    }
}
