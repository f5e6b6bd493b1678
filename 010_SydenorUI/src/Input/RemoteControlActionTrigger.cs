/*
 * The two ways a remote control action is triggered: PressAndRepeat or Click.
 */
namespace Sydenor.UI.Input
{
    public enum RemoteControlActionTrigger
    {
        PressAndRepeat,
        Click
    }
}
