/*
 * Tells the user that this device is not allowed under the subscription and points them to the
 * signed-in devices page. When an external browser is available, it shows an error toast whose
 * help button opens that page. Otherwise it shows a QR dialog for the page. The dialog is the UI
 * Toolkit one when the top screen is UI Toolkit, or the older dialog dispatched as a command.
 */
using System.Threading.Tasks;
using PeldaRia.UI;
using PeldaRia.Utils.Threading;
using Sydenor.Backend.Http.UrlProvider;
using Sydenor.Backend.Http.UrlProvider.RidersPortal;
using Sydenor.Backend.Settings;
using Sydenor.Backend.Translation;
using Sydenor.UI.Common;
using Sydenor.UI.Common.Dialog.QR;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.Common.Styles;
using Sydenor.UI.UIToolkit.Common.Dialogs;
using Sydenor.UI.UIToolkit.Toasts;

namespace Sydenor.UI.Subscription
{
    public static class DeviceNotAllowedAlert
    {
        public static void Show(SydenorUrlProvider urlProvider)
        {
            if (AppConfig.TargetPlatform.CanUseExternalBrowser)
            {
                Toast toast = new Toast(I18n.Dashboard.Get("subscriptionLimitedAccessDeviceNotAllowedMessage"), ToastStyle.Error);
                toast.AddButton(new SimpleUitkDialog.ButtonDefinition(
                        SimpleUitkDialog.ButtonStyle.Highlight,
                        I18n.General.Get("help"),
                        () =>
                        {
                            // The URL lookup is started without awaiting, so the toast's button
                            // handler returns at once.
                            OpenSignedInDevicesUrl(urlProvider).AsyncCall();
                        }
                    ));
                toast.Show();
                return;
            }

            // Two different QRDialog types exist; the top screen decides which one is used.
            bool screenUitk = Screens.IsTopScreenUitk;
            if (screenUitk)
            {
                Screens.ShowUitkDialog(UIToolkit.Common.Dialogs.QRDialog.Create(QRDialogViewModelFactory.CreateSignedInDevices(urlProvider)));
            }
            else
            {
                var dialog = UIRect.Create<Common.Dialog.QR.QRDialog>();
                // The older dialog is created empty, and its view model is set in the callback
                // passed with the show command rather than before dispatch.
                UIController.Instance.AppCommandDispatcher.Dispatch(new UI.Common.Dialog.Command.ShowDialogCommand(dialog, () =>
                {
                    dialog.SetData(QRDialogViewModelFactory.CreateSignedInDevices(urlProvider));
                }));
            }
        }

        /// <summary>
        /// The signed-in URL is tried first; any exception falls back to the public version of the
        /// same page.
        /// </summary>
        private static async Task OpenSignedInDevicesUrl(SydenorUrlProvider urlProvider)
        {
            try
            {
                UIUtils.OpenUrl(await urlProvider.GetAuthUrl(RidersPortalAuthUrl.SignedInDevices));
            }
            catch
            {
                UIUtils.OpenUrl(urlProvider.GetPublicUrl(RidersPortalAuthUrl.SignedInDevices.ToPublic()));
            }
        }
    }
}
