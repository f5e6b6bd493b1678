/*
 * Immutable result passed to command callbacks, holding the command type and a response code.
 * IsSuccess is true only for Success.
 */
namespace Sydenor.Backend.Device.Commands
{
    public sealed class CommandResponseStatus
    {
        public CommandResponseCode ResponseCode { get; }

        public bool IsSuccess => ResponseCode == CommandResponseCode.Success;

        public CommandType Type { get; }

        public CommandResponseStatus(CommandType type, CommandResponseCode responseCode)
        {
            ResponseCode = responseCode;
            Type = type;
        }
    }
}
