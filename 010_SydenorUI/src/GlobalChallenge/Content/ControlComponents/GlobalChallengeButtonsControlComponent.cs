/*
 * Resolves the challenge registration manager from the IoC container in Awake and exposes two
 * button actions. One registers the user for the global challenge. The other shows a more-info URL
 * in the external browser, or as a QR dialog on platforms that cannot open one.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Sydenor.Backend.Settings;
using Sydenor.UI.Common;
using Sydenor.UI.Common.Dialog.Command;
using Sydenor.UI.Common.Dialog.QR;
using PeldaRia.UI;
using PeldaRia.UI.Controller;

namespace Sydenor.UI.GlobalChallenge.Content.ControlComponents
{
    public class GlobalChallengeButtonsControlComponent : MonoBehaviourWithLog
    {
        private IGlobalChallengeRegistrationManager globalChallengeRegistrationManager;

        public void Awake()
        {
            this.globalChallengeRegistrationManager = IoC.Get<IGlobalChallengeRegistrationManager>();
        }
        
        /// <summary>
        /// Awake must have run before this, or the manager field is still null.
        /// CancellationToken.None means the registration cannot be cancelled from here.
        /// </summary>
        public Task RegisterToChallengeAsync()
        {
            return globalChallengeRegistrationManager.RegisterForChallengeAsync(CancellationToken.None);
        }
        
        public void OpenMoreInfoUrl(string url)
        {
            if(!AppConfig.TargetPlatform.CanUseExternalBrowser)
            {
                var detailDialog = UIRect.Create<QRDialog>();
                // The view model is set in the completed callback, so the dialog receives its data
                // only after the dispatched show command completes.
                UIController.Instance.AppCommandDispatcher.Dispatch(new ShowDialogCommand(
                    detailDialog,
                    completed: () => detailDialog.SetData(QRDialogViewModelFactory.CreateGlobalChallengeMoreInfo(url))));
            }
            else
            {
                UIUtils.OpenUrl(url);
            }
        }
    }
}
