using Sydenor.Backend.Sys.AppCommand;

namespace Sydenor.UI.Common.Command
{
    /// <summary>
    /// Command that triggers only UI related action. <br/>
    /// This is used to separate those commands from others that might trigger core services operations.
    /// </summary>
    public abstract class UICommand: IAppCommand
    {
    }
}
