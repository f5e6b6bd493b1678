/*
 * Fail has the explicit value 99, which sets it apart from the other values.
 */
namespace Sydenor.Backend.NetworkChecking.Model
{
    public enum CheckAttemptResultType
    {
        Unknown = 0,
        Success = 1,
        Timeout = 2,
        Fail = 99
    }
}
