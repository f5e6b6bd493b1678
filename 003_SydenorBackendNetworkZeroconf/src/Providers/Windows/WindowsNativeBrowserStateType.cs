/*
 * Names the states a native scan can report: started, failed, finished.
 */
namespace Sydenor.Backend.Network.Zeroconf.Providers.Windows
{
    public enum WindowsNativeBrowserStateType
    {
        ScanStarted = 0,
        ScanFailed = 1,
        ScanFinished = 2
    }
}
