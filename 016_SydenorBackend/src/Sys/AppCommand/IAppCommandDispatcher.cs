/*
 * Contract that routes commands to registered processors, and keeps user processors as a group
 * that can be unregistered together.
 */
namespace Sydenor.Backend.Sys.AppCommand
{
    public interface IAppCommandDispatcher
    {
        void RegisterAsUserProcessor(IAppCommandProcessor processor);

        void Register(IAppCommandProcessor processor);

        void UnregisterUserProcessors();

        void Dispatch(IAppCommand command);
    }
}
