/*
 * Opens a URL in one of two ways. On platforms without an external browser it shows the URL as a
 * QR code dialog. Otherwise it opens the URL in the browser after the URL provider adds
 * authentication.
 */
using NLog;
using Sydenor.Backend.Http.UrlProvider;
using Sydenor.Backend.Settings;
using Sydenor.Backend.Sys.AppCommand;
using Sydenor.Backend.Sys.Url;
using PeldaRia.Logging;
using Sydenor.UI.Common;
using Sydenor.UI.Common.Dialog.QR;
using Sydenor.UI.Common.Dialog.Command;
using PeldaRia.UI;
using System;
using System.Threading.Tasks;
using JetBrains.Annotations;

namespace Sydenor.UI.Sys.Url
{
    [UsedImplicitly]
    public class SydenorUrlOpener : IUrlOpener
    {
        private readonly SydenorUrlProvider urlProvider;
        private static readonly ILogger Log = SydenorLogger.GetLogger();

        public SydenorUrlOpener(SydenorUrlProvider urlProvider)
        {
            this.urlProvider = urlProvider;
        }

        public async Task OpenUrlAsync(string actionUrl)
        {
            if (!AppConfig.TargetPlatform.CanUseExternalBrowser)
            {
                var qrDialog = UIRect.Create<QRDialog>();
                // The dialog is dispatched in a ShowDialogCommand, and filling it with the QR view
                // model is handed to the command as a callback instead of being done here.
                UIController.Instance.AppCommandDispatcher.Dispatch(new ShowDialogCommand(qrDialog, () => qrDialog.SetData(QRDialogViewModelFactory.CreateFromStringUrl(actionUrl, String.Empty))));
                return;
            }

            try
            {
                var urlWithAuth = await urlProvider.EnrichUrlWithAuth(new Uri(actionUrl));
                UIUtils.OpenUrl(urlWithAuth);
            }
            catch (Exception e)
            {
                Log.Warn(e, "Failed to enrich URL with auth [Message: {Message}]", e.Message);
                UIUtils.OpenUrl(actionUrl);
            }
        }
    }
}
