/*
 * Shows the terms-of-use overlay dialog and records the user's answer. Its description and decline
 * label depend on whether TosManager reports the terms as expired. Accepting sends consent and
 * closes the screen, while declining closes it and, for expired terms, also dispatches a logout.
 * The link button opens the terms in a browser, or on platforms without one shows a QR dialog
 * while the dialog content is hidden. Controller navigation starts on the accept button.
 */
using System;
using System.Threading.Tasks;
using Sydenor.Backend.Settings;
using Sydenor.Backend.Tos;
using Sydenor.Backend.Translation;
using Sydenor.UI.Common;
using Sydenor.UI.Common.Command;
using Sydenor.UI.Common.Dialog.QR;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.UIToolkit.Common.Dialogs;
using Sydenor.UI.UIToolkit.Common.Elements;
using Sydenor.UI.UIToolkit.Common.Elements.Utils;
using Sydenor.UI.UIToolkit.Common.Navigation;
using PeldaRia.Utils.Threading;
using Caliburn.Micro;
using UnityEngine.UIElements;

namespace Sydenor.UI.UIToolkit.TermsOfUse
{
	using QRDialog = Sydenor.UI.UIToolkit.Common.Dialogs.QRDialog;
	public class TermsOfUseScreen: UitkScreen, IScaling<DashboardScaling>
	{
        public override string AnalyticName => "terms-of-use";
        
        private TosManager tosManager;
        private VisualElement dialogContent;
        private Button linkButton;
        private Button acceptButton;
        private Button declineButton;

        /// <summary>
        /// tosManager is assigned only here, and both LoadViews and every action read it.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            IsOverlayScreen = true;
            tosManager = IoC.Get<TosManager>();
        }

        protected override void LoadViews()
        {
            base.LoadViews();

            //content
            dialogContent = root.AssertQ("DialogContent");

            //label
            dialogContent.AssertQ<Label>("TextLabel").text = I18n.Get(tosManager.IsExpired() ? "TermsOfUseExpiredDescription" : "TermsOfUseDescription");

            //link
            linkButton = dialogContent.AssertQ<Button>("LinkButton");
            linkButton.AsyncClicked(VisitLinkAction, "link");

            //accept
            acceptButton = dialogContent.AssertQ<Button>("AcceptButton");
            acceptButton.Clicked(AcceptAction, "accept");

            //decline
            declineButton = dialogContent.AssertQ<Button>("DeclineButton");
            // For expired terms the decline button is labelled as logout, which matches the logout
            // that DeclineAction then dispatches.
            declineButton.text = I18n.Get(tosManager.IsExpired() ? "TermsOfUseLogout" : "TermsOfUseDecline").ToUpper();
            declineButton.Clicked(DeclineAction, "decline");
        }

        /// <summary>
        /// Consent is sent without being awaited, so the screen closes at once, before that request
        /// finishes.
        /// </summary>
        public void AcceptAction()
        {
            tosManager.GiveConsent().AsyncCall();
            Close();
        }

        /// <summary>
        /// Close runs first, and a logout is dispatched only for expired terms, so declining terms
        /// that have not expired just dismisses the screen.
        /// </summary>
        public void DeclineAction()
        {
            Close();
            
            if (tosManager.IsExpired())
            {
				//after terms of use declined -> logout
                UIController.Instance.AppCommandDispatcher.Dispatch(new LogoutCommand());
            }
		}

        /// <summary>
        /// This is registered with AsyncClicked, so the click handler stays pending while the QR
        /// dialog is open; the dialog content is hidden for that time and shown again once the
        /// dialog's lifetime task completes.
        /// </summary>
        public async Task VisitLinkAction()
        {
            if (!AppConfig.TargetPlatform.CanUseExternalBrowser)
            {
                //disable current screen
                dialogContent.SetVisible(false);
                
                //show modal qr window
                var dialog = QRDialog.Create(QRDialogViewModelFactory.CreateTermsOfUse());
                ShowDialog(dialog);
                await dialog.Lifetime.Task;
                
                //enable current screen again
                dialogContent.SetVisible(true);
            }
            else
            {
				//open link
				UIUtils.OpenUrl("https://terms.example/terms-of-use");
            }
        }

		/// <summary>
		/// Focus starts on accept. Only the directions set here lead to dialogContent; down from
		/// accept and decline and up from the link button are not set here.
		/// </summary>
		protected override void SetUpNavigation(INavigationSetup navigation)
        {
            navigation.Default = acceptButton;

            acceptButton.Navigation(navigation)
                .Left(dialogContent)
                .Right(dialogContent)
                .Up(dialogContent);

            declineButton.Navigation(navigation)
                .Left(dialogContent)
                .Right(dialogContent)
                .Up(dialogContent);

            linkButton.Navigation(navigation)
                .Left(dialogContent)
                .Right(dialogContent)
                .Down(dialogContent);
        }
    }
}
