/*
 * Opens the connected-apps page of the riders portal for this deep link. The platform's ability to
 * use an external browser decides whether it shows a QR dialog or opens the page in the browser.
 */
using System;
using Sydenor.Backend.Http.DeepLink.Messages;
using Sydenor.Backend.Http.UrlProvider;
using Sydenor.Backend.Http.UrlProvider.RidersPortal;
using Sydenor.Backend.Settings;
using Sydenor.UI.Common;
using Sydenor.UI.Common.Dialog;
using Sydenor.UI.Common.Dialog.QR;
using PeldaRia.UI;

namespace Sydenor.UI.Sys.UserDeepLink.MessageResolvers
{
    public class ConnectStravaResolver : DeepLinkMessageResolverBase<ConnectStravaDeepLinkMessage>
    {
        private readonly SydenorUrlProvider urlProvider;

        public ConnectStravaResolver(SydenorUrlProvider urlProvider)
        {
            this.urlProvider = urlProvider ?? throw new ArgumentNullException(nameof(urlProvider));
        }

        protected override async void Resolve(ConnectStravaDeepLinkMessage message)
        {
            // Platforms that cannot open an external browser get a QR dialog whose data comes from
            // the URL provider, and the method returns without any network call.
            if (!AppConfig.TargetPlatform.CanUseExternalBrowser)
            {
                var confirmation = UIRect.Create<QRDialog>();
                confirmation.SetData(QRDialogViewModelFactory.CreateConnectedApps(this.urlProvider));
                confirmation.ShowDialog();
                return;
            }

            try
            {
                // The authenticated URL is fetched first. If fetching it or opening it throws
                // anything, the catch opens the public form of the same connected-apps page
                // instead.
                var authUrl = await this.urlProvider.GetAuthUrl(RidersPortalAuthUrl.ConnectedApps);
                UIUtils.OpenUrl(authUrl);
            }
            catch
            {
                UIUtils.OpenUrl(this.urlProvider.GetPublicUrl(RidersPortalAuthUrl.ConnectedApps.ToPublic()));
            }
        }
    }
}
