/*
 * Three connection states a status bar indicator can show.
 */
namespace Sydenor.UI.StatusBar
{
    public enum IndicatorViewStatus
    {
        Connected,
        Connecting,
        Disconnected
    }
}
