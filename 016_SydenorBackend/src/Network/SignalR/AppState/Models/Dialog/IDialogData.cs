namespace Sydenor.Backend.Network.SignalR.AppState.Models.Dialog
{
    /// <summary>
    /// Type-specific payload of a dialog shown in the companion app; serialized by its runtime
    /// type (see AppTrainingSessionDialogDataConverter).
    /// </summary>
    public interface IDialogData
    {
    }
}
