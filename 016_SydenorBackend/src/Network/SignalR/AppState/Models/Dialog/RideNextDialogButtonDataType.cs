/*
 * Lists the kinds of button offered by the ride-next dialog.
 */
namespace Sydenor.Backend.Network.SignalR.AppState.Models.Dialog
{
    public enum RideNextDialogButtonDataType
    {
        Again,
        Recommended,
        Normal
    }
}
