/*
 * Handles the Riders Portal deep link. Where the platform cannot open an external browser, it
 * shows a QR dialog built for the portal; otherwise it opens the authenticated home URL in the
 * browser. After either branch it reports an external-browser-load action to the quest log.
 */
using System;
using SoldeTia.Bff.Model.Requests;
using PeldaRia.Utils.Threading;
using Sydenor.Backend.Http.DeepLink.Messages;
using Sydenor.Backend.Http.UrlProvider;
using Sydenor.Backend.Settings;
using Sydenor.Backend.Http.UrlProvider.RidersPortal;
using Sydenor.Backend.QuestLog.Actions;
using Sydenor.UI.Common;
using Sydenor.UI.Common.Dialog.QR;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Common.Dialogs;
using UnityEngine;
using QRDialog = Sydenor.UI.UIToolkit.Common.Dialogs.QRDialog;

namespace Sydenor.UI.Sys.UserDeepLink.MessageResolvers
{
    public class ShowRidersPortalResolver : DeepLinkMessageResolverBase<ShowRidersPortalDeepLinkMessage>
    {
        private readonly SydenorUrlProvider urlProvider;
        private readonly IQuestLogActionReporter questLogActionReporter;

        public ShowRidersPortalResolver(
            SydenorUrlProvider urlProvider,
            IQuestLogActionReporter questLogActionReporter)
        {
            this.urlProvider = urlProvider
                               ?? throw new ArgumentNullException(nameof(urlProvider));
            this.questLogActionReporter = questLogActionReporter
                                          ?? throw new ArgumentNullException(nameof(questLogActionReporter));
        }
        protected override async void Resolve(ShowRidersPortalDeepLinkMessage message)
        {
            if (!AppConfig.TargetPlatform.CanUseExternalBrowser)
            {
                // The QR dialog lets the portal be opened on another device.
                Screens.ShowUitkDialog(QRDialog.Create(QRDialogViewModelFactory.CreateRidersPortal(urlProvider)));
            }
            else
            try
            {
                // Fetching the authenticated URL is awaited, so the method is async void and any
                // failure inside this try falls through to the catch.
                UIUtils.OpenUrl(await urlProvider.GetAuthUrl(RidersPortalAuthUrl.Home));
            }
            catch
            {
                // If getting the authenticated URL fails, the public home URL is opened instead,
                // so the link still leads somewhere.
                UIUtils.OpenUrl(urlProvider.GetPublicUrl(RidersPortalAuthUrl.Home.ToPublic()));
            }

            // The report is started through AsyncCall without being awaited.
            questLogActionReporter.ReportAsync(AppAction.BFFExternalBrowserLoad).AsyncCall();
        }
    }

}
