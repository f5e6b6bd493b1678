namespace Sydenor.Backend.Network.SignalR.AppState.Models.Dialog
{
    /// <summary>
    /// Type-specific payload of the companion app's answer to a dialog (see
    /// CompAppDialogActionDataConverter).
    /// </summary>
    public interface IDialogActionData
    {
    }
}
