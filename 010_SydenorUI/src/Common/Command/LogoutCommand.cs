/*
 * Carries no data; its type alone identifies the logout request.
 */
using Sydenor.Backend.Sys.AppCommand;

namespace Sydenor.UI.Common.Command
{
    public class LogoutCommand: UICommand
    {
    }
}
