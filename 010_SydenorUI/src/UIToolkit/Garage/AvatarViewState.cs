/*
 * Avatar view states: loading or ready, with Loading the default.
 */
namespace Sydenor.UI.UIToolkit.Garage
{
    public enum AvatarViewState
    {
        Loading,
        Ready,
    }
}
