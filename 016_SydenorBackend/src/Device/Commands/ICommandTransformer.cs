/*
 * Maps one command to another and returns the command to use in its place.
 */
namespace Sydenor.Backend.Device.Commands
{
    public interface ICommandTransformer
    {
        Command Transform(Command command);
    }
}
