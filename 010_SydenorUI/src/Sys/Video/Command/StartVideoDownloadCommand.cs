/*
 * App command holding a route id, which VideoDownloadCommandProcessor handles by opening the
 * download quality screen.
 */
namespace Sydenor.UI.Sys.Video.Command
{
    using Backend.Sys.AppCommand;

    public class StartVideoDownloadCommand : IAppCommand
    {
        public int RouteId { get; }

        public StartVideoDownloadCommand(int routeId)
        {
            RouteId = routeId;
        }
    }
}
