/*
 * Rider segments; Unknown is zero, so unset values read Unknown.
 */
namespace Sydenor.Backend.User.Model
{
    public enum UserSegmentationProfileType
    {
        Unknown = 0,
        Adventure = 1,
        Social = 2,
        Training = 3,
        Triathlete = 4
    }
}
