/*
 * Callback that receives a command's response status and an untyped payload object.
 */
namespace Sydenor.Backend.Device.Commands
{
    public delegate void CommandAction(CommandResponseStatus responseStatus, object responseData);
}
