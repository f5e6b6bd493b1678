/*
 * Values start at 1, so default(CommandResponseCode), which is 0, is not Success.
 */
namespace Sydenor.Backend.Device.Commands
{
    public enum CommandResponseCode
    {
        Success = 1,
        NotSupported,
        InvalidParameter,
        OperationFailed,
        UnexpectedResult,
        TypeMismatch,
        Expired,
    }
}
