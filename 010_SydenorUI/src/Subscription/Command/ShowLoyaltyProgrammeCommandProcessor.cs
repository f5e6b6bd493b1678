/*
 * Handles ShowLoyaltyProgrammeCommand. Platforms that can open an external browser get the loyalty
 * programme's public account-portal page. Other platforms get a QR dialog for the same programme,
 * shown by dispatching a dialog command.
 */
using System;
using PeldaRia.UI;
using Sydenor.Backend.Http.UrlProvider;
using Sydenor.Backend.Http.UrlProvider.AccountPortal;
using Sydenor.Backend.Settings;
using Sydenor.UI.Common;
using Sydenor.UI.Common.Dialog.Command;
using Sydenor.UI.Common.Dialog.QR;
using Sydenor.UI.Sys.AppCommand;

namespace Sydenor.UI.Subscription.Command
{
    public class ShowLoyaltyProgrammeCommandProcessor : AppCommandProcessorBase<ShowLoyaltyProgrammeCommand>
    {
        private readonly SydenorUrlProvider urlProvider;

        public ShowLoyaltyProgrammeCommandProcessor(SydenorUrlProvider urlProvider)
        {
            // A null URL provider is rejected at construction, so Process can use it without
            // checks.
            this.urlProvider = urlProvider ?? throw new ArgumentNullException(nameof(urlProvider));
        }

        public override void Process(ShowLoyaltyProgrammeCommand command)
        {
            // Without an external browser, the QR dialog is the only output, and the method
            // returns before opening any URL.
            if (!AppConfig.TargetPlatform.CanUseExternalBrowser)
            {
                QRDialog dialog = UIRect.Create<QRDialog>();
                dialog.SetData(QRDialogViewModelFactory.CreateLoyaltyProgramme(urlProvider));
                UIController.Instance.AppCommandDispatcher.Dispatch(new ShowDialogCommand(dialog));
                return;
            }

            UIUtils.OpenUrl(urlProvider.GetPublicUrl(AccountPortalPublicUrl.LoyaltyProgramme));
        }
    }
}
