/*
 * Handles a show-website deep link. A null message or an empty URL is ignored. Otherwise the URL
 * opens in the external browser, or, on platforms that can't use one, it is shown as a QR code
 * dialog titled with the translated redirect text.
 */
using Sydenor.Backend.Http.DeepLink.Messages;
using Sydenor.Backend.Settings;
using Sydenor.UI.Common;
using Sydenor.UI.Common.Dialog.QR;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.Sys.UserDeepLink;
using Sydenor.UI.UIToolkit.Common.Dialogs;
using QRDialog = Sydenor.UI.UIToolkit.Common.Dialogs.QRDialog;

namespace Sydenor.UI.Utils
{
    public class ShowWebsiteResolver : DeepLinkMessageResolverBase<ShowWebsiteDeepLinkMessage>
    {
        protected override void Resolve(ShowWebsiteDeepLinkMessage message)
        {
            var url = message?.Url;
            if (string.IsNullOrEmpty(url))
            {
                return;
            }

            if (AppConfig.TargetPlatform.CanUseExternalBrowser == false)
            {
                QRDialogViewModel model = QRDialogViewModelFactory.CreateFromStringUrl(url, Sydenor.Backend.Translation.I18n.Get("RedirectDialogTitle"));
                QRDialog qrDialog = QRDialog.Create(model);
                Screens.ShowUitkDialog(qrDialog, true);
            }
            else
            {
                UIUtils.OpenUrl(url);
            }


        }
    }
}
