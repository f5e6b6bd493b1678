/*
 * Runs the actions for UnfinishedAccountScreen: logging out through the app command dispatcher,
 * opening profile completion, and opening signup with SignUpEmail. RedirectToFinishProfile chooses
 * its path by whether the platform can use an external browser. Without one, it shows a QR code of
 * the public completion URL and logs out when the dialog ends. Otherwise it opens the
 * authenticated URL, or the public URL if fetching that throws, and then logs out. After each
 * await, IsDestroyed is checked before the code touches the UI or dispatches anything.
 */
using System;
using System.Threading.Tasks;
using Caliburn.Micro;
using Sydenor.Backend.Http.UrlProvider;
using Sydenor.Backend.Http.UrlProvider.AccountPortal;
using Sydenor.Backend.Settings;
using Sydenor.Backend.Sys.AppCommand;
using Sydenor.UI.Common;
using Sydenor.UI.Common.Command;
using Sydenor.UI.Common.Dialog.QR;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Common.Dialogs;

namespace Sydenor.UI.UIToolkit.Login;
using QRDialog = Sydenor.UI.UIToolkit.Common.Dialogs.QRDialog;

public class UnfinishedAccountScreenController : UitkScreenController
{
    /// <summary>
    /// ShowNoAccount sets this; GoToSignup passes it into the create-profile URL.
    /// </summary>
    public string SignUpEmail { get; set; } = string.Empty;

    private SydenorUrlProvider urlProvider;
    private UnfinishedAccountScreen screen;

    protected override void Awake()
    {
        base.Awake();

        urlProvider = IoC.Get<SydenorUrlProvider>();
        // The screen is on the same GameObject, because the screen's CreateController adds this
        // component there.
        screen = GetComponent<UnfinishedAccountScreen>();
    }

    public void Logout()
    {
        UIController.Instance.AppCommandDispatcher.Dispatch(new LogoutCommand());
    }

    public async Task RedirectToFinishProfile()
    {
        var profileCompletionPublicUrl = urlProvider.GetPublicUrl(AccountPortalAuthUrl.ProfileCompletion.ToPublic());
        // no external browser available, so show QR code
        if (!AppConfig.TargetPlatform.CanUseExternalBrowser)
        {
            var qrDialog = QRDialog.Create(QRDialogViewModelFactory.CreateFromStringUrl(profileCompletionPublicUrl.ToString(), string.Empty));
            screen.ShowDialog(qrDialog, true);
            // Waits until the QR dialog's lifetime ends, then logs out only if this controller
            // still exists.
            await qrDialog.Lifetime.Task;

            if (!IsDestroyed)
            {
                Logout();
            }
            return;
        }

        try
        {
            var url = await urlProvider.GetAuthUrl(AccountPortalAuthUrl.ProfileCompletion);
            // The screen may be gone once the URL request finishes; in that case nothing is opened
            // and no logout is sent.
            if (IsDestroyed)
            {
                return;
            }

            UIUtils.OpenUrl(url);
        }
        catch
        {
            // Any failure while getting the authenticated URL falls back to the public completion
            // URL computed above.
            if (IsDestroyed)
            {
                return;
            }

            UIUtils.OpenUrl(profileCompletionPublicUrl);
        }

        // Logout follows opening either URL, but is skipped on the earlier returns for a destroyed
        // controller.
        Logout();
    }

    public void GoToSignup()
    {
        UIUtils.OpenUrl(urlProvider.GetPublicUrl(AccountPortalPublicUrl.CreateProfile, SignUpEmail).ToString());
    }
}
