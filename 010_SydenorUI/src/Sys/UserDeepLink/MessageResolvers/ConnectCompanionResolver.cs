/*
 * Answers the connect-companion deep link in one of two ways, depending on the target platform.
 */
using Sydenor.Backend.Http.DeepLink.Messages;
using Sydenor.Backend.Settings;
using Sydenor.UI.Common;
using Sydenor.UI.Common.Dialog;
using Sydenor.UI.Common.Dialog.QR;
using PeldaRia.UI;

namespace Sydenor.UI.Sys.UserDeepLink.MessageResolvers
{
    public class ConnectCompanionResolver : DeepLinkMessageResolverBase<ConnectCompanionDeepLinkMessage>
    {
        protected override void Resolve(ConnectCompanionDeepLinkMessage message)
        {
            // Outside tvOS (including the editor emulating tvOS) the download page is opened
            // directly. On tvOS a QR dialog built for the companion app is shown instead.
            if (!AppConfig.TargetPlatform.TvOsOrEditorTvOs)
            {
                UIUtils.OpenUrl($"https://companion-app.example/download");
                return;
            }

            var confirmation = UIRect.Create<QRDialog>();
            confirmation.SetData(QRDialogViewModelFactory.CreateCompanionApp());
            confirmation.ShowDialog();
        }
    }
}
