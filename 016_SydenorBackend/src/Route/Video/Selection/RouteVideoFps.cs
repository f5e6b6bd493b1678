/*
 * Lists the frame rates a route video can have.
 */
namespace Sydenor.Backend.Route.Video.Selection
{
    public enum RouteVideoFps
    {
        Fps30,
        Fps60
    }
}
