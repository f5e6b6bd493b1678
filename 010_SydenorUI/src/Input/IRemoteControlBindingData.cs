/*
 * Display data for a remote control binding: icon name and text.
 */
namespace Sydenor.UI.Input
{
    public interface IRemoteControlBindingData
    {
        string IconName { get; }
        string Text { get; }
    }
}
