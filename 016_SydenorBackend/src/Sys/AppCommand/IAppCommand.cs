namespace Sydenor.Backend.Sys.AppCommand
{
    /// <summary>
    /// A command the app dispatches to the processor registered for its type.
    /// </summary>
    public interface IAppCommand
    {
    }
}
