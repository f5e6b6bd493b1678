/*
 * A two-button promo dialog: Proceed and Skip each close it with the matching Result value, and
 * both are registered with their own analytics ids. Escape and OnClose instead send a shared close
 * analytics event, tagged with the screen that owns the dialog's panel. The visual tree is built
 * from the asset registered for this dialog type, and both buttons must be present in it.
 */
using Caliburn.Micro;
using Sydenor.UI.Sys.RemoteAnalytics;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using PeldaRia.Utils.Threading;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.Common.Dialogs
{
    public class FtpTestPromoDialog : UitkDialog
    {
        public enum Result { Proceed, Skip }
        public const int FreshFtpTestNeededLimitDays = 30;
        private readonly Button proceedButton;
        private readonly Button skipButton;

        public override VisualElement Root { get; }

        public FtpTestPromoDialog()
        {
            // The asset is looked up by this dialog's type, so the UXML must contain elements
            // named ProceedButton and SkipButton or the AssertQ calls below fail.
            Root = UitkScreensManager.Instance.GetDialogAsset<FtpTestPromoDialog>().Instantiate();

            proceedButton = Root.AssertQ<Button>("ProceedButton");
            proceedButton.Clicked(Proceed, "ftppromodialog/proceed");

            skipButton = Root.AssertQ<Button>("SkipButton");
            skipButton.Clicked(Skip, "ftppromodialog/skip");
        }

        private void Proceed()
        {
            Close(Result.Proceed);
        }

        private void Skip()
        {
            Close(Result.Skip);
        }

        public override void OnEscape()
        {
            FireCloseAnalytics();
            // Escape closes without a Result value.
            Close();
        }

        public override void OnClose()
        {
            FireCloseAnalytics();
            base.OnClose();
        }

        private void FireCloseAnalytics()
        {
            // The screen is found from the panel Root is attached to, so the dialog must still be
            // in a panel when this runs.
            var screen = UitkScreen.GetScreen(Root.panel);
            IoC.Get<IUiAnalyticsManager>().FireAnalytics("ftppromodialog/close", "ftppromodialog/close", screen).AsyncCall();
        }
    }
}
