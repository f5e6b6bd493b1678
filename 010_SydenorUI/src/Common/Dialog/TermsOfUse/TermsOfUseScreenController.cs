/*
 * Drives the terms-of-use screen. The dialog appears 0.3 seconds after Start, and its expired
 * variant follows TosManager. Accepting records consent and closes the screen. Declining logs out
 * when the terms have expired, and otherwise closes the screen. Visiting the link shows a QR
 * dialog on tvOS targets and opens the terms address elsewhere.
 */
using Caliburn.Micro;
using Sydenor.Backend.Settings;
using Sydenor.Backend.Sys.AppCommand;
using Sydenor.Backend.Tos;
using Sydenor.UI.Common.Command;
using Sydenor.UI.Common.Dialog.Command;
using Sydenor.UI.Common.Dialog.QR;
using Sydenor.UI.Common.Screens;
using PeldaRia.UI;
using PeldaRia.UI.Dialogs;
using PeldaRia.Utils;
using PeldaRia.Utils.Threading;
using System.Collections;
using UnityEngine;

namespace Sydenor.UI.Common.Dialog.TermsOfUse
{
    public class TermsOfUseScreenController : AppScreenController
    {
        TosManager tosManager;
        TermsOfUseScreen screen;

        protected override void Awake()
        {
            base.Awake();
            tosManager = IoC.Get<TosManager>();
            screen = GetComponent<TermsOfUseScreen>();
        }

        protected override void Start()
        {
            base.Start();
            // Start runs after every Awake, so screen is already set when the delayed show reads
            // it.
            StartCoroutine(DelayedDialogShow());
        }

        private IEnumerator DelayedDialogShow()
        {
            yield return new WaitForSeconds(0.3f);
            screen.ShowTosDialog(tosManager.IsExpired());
        }

        public void AcceptAction()
        {
            // Consent is sent without waiting for it, and the screen closes at once.
            tosManager.GiveConsent().AsyncCall();
            screen.Close();
        }

        public void DeclineAction()
        {
            // Expiry is checked again at decline time, not taken from when the dialog was shown.
            if (tosManager.IsExpired())
            {
                UIController.Instance.AppCommandDispatcher.Dispatch(new LogoutCommand());
            }
            else
            {
                screen.Close();
            }
        }

        public void VisitLinkAction()
        {
            if (AppConfig.TargetPlatform.TvOsOrEditorTvOs)
            {
                var dialog = UIRect.Create<QRDialog>();
                // The terms dialog is removed before the QR dialog is shown. Cancel hides the QR
                // dialog and builds a new terms dialog, checking expiry again.
                screen.HideTosDialog();
                dialog.CancelAction = () =>
                {
                    dialog.HideDialog();
                    screen.ShowTosDialog(tosManager.IsExpired());
                };
                // The QR data is set in the callback passed with the show command, not before
                // dispatch.
                UIController.Instance.AppCommandDispatcher.Dispatch(new ShowDialogCommand(dialog, () => { dialog.SetData(QRDialogViewModelFactory.CreateTermsOfUse()); }));
            }
            else
            {
                // Hands the fixed terms address to UIUtils.OpenUrl; the terms screen stays open.
                UIUtils.OpenUrl("https://terms.example/terms-of-use");
            }
        }
    }
}
