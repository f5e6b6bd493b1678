/*
 * Controller for the stage reward screen. Awake resolves the user profile manager and the screen
 * component on the same GameObject. Set passes the address's view model and the user's unit system
 * to that screen. OpenMoreInfoUrl opens the view model's web address in the external browser, or
 * shows it in a QR code dialog on platforms that can't use one.
 */
using Caliburn.Micro;
using Sydenor.UI.Common;
using Sydenor.UI.Common.Dialog;
using Sydenor.UI.Common.Dialog.QR;
using Sydenor.UI.Common.Dialog.Command;
using Sydenor.Backend.Sys.AppCommand;
using Sydenor.Backend.GlobalChallenge;
using Sydenor.Backend.GlobalChallenge.Model;
using Sydenor.Backend.User;
using Sydenor.Backend.ContentProvider;
using Sydenor.Backend.Settings;
using PeldaRia.UI;

namespace Sydenor.UI.GlobalChallenge.Dialogs
{
    public class GlobalChallengeStageRewardController : OverlayScreenController
    {
        private IUserProfileManager userProfileManager;
        
        private GlobalChallengeStageViewModel viewModel;

        private GlobalChallengeStageRewardScreen screen;


        protected override void Awake()
        {
            base.Awake();
            
            var gcManager = IoC.Get<GlobalChallengeManager>();
            userProfileManager = IoC.Get<IUserProfileManager>();
            
            screen = GetComponent<GlobalChallengeStageRewardScreen>();
        }

        public async void Set(GlobalChallengeStageRewardScreenAddress address)
        {
            // A missing screen or address makes the call a silent no-op and leaves any earlier
            // view model in place.
            if (screen == null || address == null)
            {
                return;
            }

            viewModel = address.ViewModel;
            
            // The screen is filled only after the user profile arrives, because it needs the
            // profile's unit system.
            screen.Set(viewModel, (await userProfileManager.GetUserAsync()).UnitSystem);
        }

        public void OpenMoreInfoUrl()
        {
            // Reads viewModel, so Set must have stored one first. Without an external browser the
            // URL is shown as a QR code instead, and the dialog's data is set in the callback
            // passed with the show command.
            if (!AppConfig.TargetPlatform.CanUseExternalBrowser)
            {
                var qrDialog = UIRect.Create<QRDialog>();
                UIController.Instance.AppCommandDispatcher.Dispatch(
                    new ShowDialogCommand(qrDialog, () =>
                    {
                        qrDialog.SetData(QRDialogViewModelFactory.CreateGlobalChallengeMoreInfo(viewModel.WebUrl));
                    })
                );
            }
            else
            {
                UIUtils.OpenUrl(viewModel.WebUrl);
            }
        }
    }
}
