/*
 * Handles a deep link asking to show a web page. A null message or an empty URL is ignored.
 * Platforms that can use an external browser open the URL directly, and the others get a QR dialog
 * for it with a translated title.
 */
using Sydenor.Backend.Http.DeepLink.Messages;
using Sydenor.Backend.Settings;
using Sydenor.Backend.Translation;
using Sydenor.UI.Common;
using Sydenor.UI.Common.Dialog;
using Sydenor.UI.Common.Dialog.Command;
using Sydenor.UI.Common.Dialog.QR;
using Sydenor.UI.Sys.UserDeepLink;
using PeldaRia.UI;

namespace Sydenor.UI.Update.New
{
    public class ShowWebsiteResolver : DeepLinkMessageResolverBase<ShowWebsiteDeepLinkMessage>
    {
        protected override void Resolve(ShowWebsiteDeepLinkMessage message) {
            var url = message?.Url;
            if (string.IsNullOrEmpty(url)) {
                return;
            }
            
            if (!AppConfig.TargetPlatform.CanUseExternalBrowser) {
                var dialog = UIRect.Create<QRDialog>();
                // The dialog's data is supplied in the callback passed with the show command, not
                // set here.
                UIController.Instance.AppCommandDispatcher.Dispatch(new ShowDialogCommand(dialog, () => {
                         dialog.SetData(QRDialogViewModelFactory.CreateFromStringUrl(url,
                             I18n.Get("RedirectDialogTitle") ));
                }));
            }
            else {
                UIUtils.OpenUrl(url); 
            }
        }
    }
}
