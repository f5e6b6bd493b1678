using MPCommon.Model;
using Sydenor.Backend.Settings;
using Sydenor.Backend.Translation;
using Sydenor.Backend.Sys;
using Sydenor.Backend.Sys.AppCommand;
using Sydenor.UI.Common;
using Sydenor.UI.Common.Dialog.QR;
using Sydenor.UI.Common.Dialog.Command;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.Common.Styles;
using Sydenor.UI.UIToolkit.Common.Dialogs;
using Sydenor.UI.UIToolkit.Toasts;
using PeldaRia.UI;
using PeldaRia.Utils.Threading;

namespace Sydenor.UI.Utils;

public static class UIMpClientStateHelper
{
    public static void ShowMpClientStateMessage(ConnectionStateChangeEventArgs state)
    {
        // Any state other than Lost shows its enum name as a warning; the duplicate check keeps
        // repeated state changes from stacking identical toasts.
        if (state.ConnectionState != ConnectionStateType.Lost)
        {
            new Toast(state.ConnectionState.ToString(),ToastStyle.Warning)
                .Show(hideDuplicates: true);
        }
        else
        {
            // Special handling for time desync
            if (state.DisconnectedReason == DisconnectedReasonType.TimeDesync)
            {
                ShowTimeDesyncWarning();
                return;
            }
            
            string notificationText = state.DisconnectedReason switch
            {
                DisconnectedReasonType.DuplicatedConnection => I18n.Get("MultiplayerDisconnectionServerRefusedRiderAlreadyConnected"),
                DisconnectedReasonType.ClientAppVersionIsTooOld => I18n.Get("MultiplayerDisconnectionServerRefusedOldClient"),
                DisconnectedReasonType.Banned => I18n.Get("MultiplayerDisconnectionBanned"),
                DisconnectedReasonType.Network => I18n.Get("MultiplayerDisconnectionByNetwork"),
                _ => $"{state.ConnectionState} - {state.DisconnectedReason}"
            };
            
            new Toast(notificationText, ToastStyle.Warning).Show(hideDuplicates: true);
        }

    }

    private static void ShowTimeDesyncWarning()
    {
        const string timeSyncUrl = "https://bit.ly/KB-time-sync";
        string localizedStringKey = "MultiplayerDisconnectionServerRefusedInvalidClientTime";
        string message = I18n.Get(localizedStringKey);
        
        // Where an external browser can be opened, the help link is a toast button; otherwise the
        // rider scans a QR code on another device.
        if (AppConfig.TargetPlatform.CanUseExternalBrowser)
        {
            var action = new RemoteAppAction(timeSyncUrl, null, null);

            // Show toast notification with a help button opening the time settings help
            var toast = new Toast(message, ToastStyle.Error);
            toast.AddButton(new SimpleUitkDialog.ButtonDefinition(
                SimpleUitkDialog.ButtonStyle.Highlight,
                I18n.General.Get("help"),
                () => action.Process().AsyncCall(),
                true));
            toast.Show(hideDuplicates: true);
            return;
        }

        // Show QR code dialog with the help link
        var qrModel = QRDialogViewModelFactory.CreateFromStringUrl(timeSyncUrl, message);
        
        // The QR dialog must match the UI system of the top screen: UI Toolkit screens get the UI
        // Toolkit dialog, and the rest get the older dialog sent through the command dispatcher.
        if (Screens.IsTopScreenUitk)
        {
            Screens.ShowUitkDialog(UIToolkit.Common.Dialogs.QRDialog.Create(qrModel), true);
            return;
        }

        var qrDialog = UIRect.Create<Common.Dialog.QR.QRDialog>();
        UIController.Instance.AppCommandDispatcher.Dispatch(
            new ShowDialogCommand(qrDialog, () => qrDialog.SetData(qrModel)));
    }

    /// <summary>
    /// Determines if a disconnection state change should be logged.
    /// </summary>
    /// <param name="state">The connection state change event.</param>
    /// <returns>True if the state change should be logged.</returns>
    public static bool ShouldLogStateChange(ConnectionStateChangeEventArgs state)
    {
        // Only losing the connection is logged; other transitions are not.
        return state.ConnectionState == ConnectionStateType.Lost;
    }

    /// <summary>
    /// Determines if a toast notification should be shown for a disconnection.
    /// </summary>
    /// <param name="state">The connection state change event.</param>
    /// <returns>True if a toast notification should be shown.</returns>
    public static bool ShouldShowToastNotification(ConnectionStateChangeEventArgs state)
    {
        // A Lost connection caused by logout is expected, so it produces no toast.
        return state.ConnectionState == ConnectionStateType.Lost 
            && state.DisconnectedReason != DisconnectedReasonType.Logout;
    }
}
