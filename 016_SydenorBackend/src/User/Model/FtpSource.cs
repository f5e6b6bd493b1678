/*
 * Origin of the profile's Ftp value; Unknown is zero, the default.
 */
namespace Sydenor.Backend.User.Model
{
    public enum FtpSource {
        Unknown = 0, 
        Manual = 1,
        Estimated = 2,
        Default = 3
    }
}
