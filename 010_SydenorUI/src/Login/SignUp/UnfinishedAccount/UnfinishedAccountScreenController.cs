/*
 * Actions for an account whose profile is unfinished: logging out, sending the user to complete
 * the profile, recording an email for a no-account state, and opening sign-up with that email.
 * Completing the profile either opens a browser and then logs out, or, without an external
 * browser, shows a QR dialog whose cancel action logs out.
 */
using Sydenor.Backend.Translation;
using Caliburn.Micro;
using PeldaRia.UI;
using Sydenor.Backend.Http.UrlProvider;
using Sydenor.Backend.Settings;
using Sydenor.UI.Common;
using Sydenor.UI.Common.Command;
using Sydenor.UI.Common.Dialog.Command;
using Sydenor.UI.Common.Dialog.QR;
using Sydenor.UI.Common.ScreenSystem;
using Sydenor.UI.Common.Screens;
using System;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UIElements;
using Button = UnityEngine.UI.Button;
namespace Sydenor.UI.Login.SignUp.UnfinishedAccount
{
    public class UnfinishedAccountScreenController : AppScreenController
    {
        private string currentEmail = string.Empty;

        private Sydenor.Backend.Http.UrlProvider.SydenorUrlProvider urlProvider;

        private UnfinishedAccountScreenBase screen = null;

        protected override void Awake()
        {
            base.Awake();
            urlProvider = IoC.Get<Sydenor.Backend.Http.UrlProvider.SydenorUrlProvider>();
            screen = GetComponent<UnfinishedAccountScreenBase>();
        }

        public void Logout()
        {
            UIController.Instance.AppCommandDispatcher.Dispatch(new Sydenor.UI.Common.Command.LogoutCommand());
        }

        public async Task RedirectToFinishProfile()
        {
            // The public URL is built first; it serves as the fallback if the authenticated URL
            // fails and as the QR code content.
            var url = urlProvider.GetPublicUrl(Sydenor.Backend.Http.UrlProvider.AccountPortal.AccountPortalAuthUrl.ProfileCompletion.ToPublic());

            if (AppConfig.TargetPlatform.CanUseExternalBrowser)
            {
                try
                {
                    // If GetAuthUrl throws, the catch opens the public URL instead. If the
                    // controller is destroyed while awaiting, the method returns early and skips
                    // Logout.
                    var profileUrl = await urlProvider.GetAuthUrl(Sydenor.Backend.Http.UrlProvider.AccountPortal.AccountPortalAuthUrl.ProfileCompletion);

                    if (IsDestroyed)
                        return;

                    UIUtils.OpenUrl(profileUrl);
                }
                catch
                {
                    UIUtils.OpenUrl(url);
                }
                // Logout runs after either URL has been opened.
                Logout();
            }
            else
            {
                var qrModel = QRDialogViewModelFactory.CreateFromStringUrl(url.ToString(), I18n.Get("RedirectDialogTitle"));

                QRDialog dialog = global::PeldaRia.UI.UIRect.Create<QRDialog>();
                // The dialog's data and cancel action are applied inside the callback passed along
                // with the show command.
                UIController.Instance.AppCommandDispatcher.Dispatch(new ShowDialogCommand(
                    dialog,
                    () =>
                    {
                        dialog.SetData(qrModel);
                        dialog.CancelAction = Logout;
                    }
                ));
            }
        }

        public void ShowNoAccount(string email)
        {
            // Stored so GoToSignup can prefill the sign-up URL; it stays empty until this method
            // is called.
            currentEmail = email;
            screen.ShowNoAccount();
        }

        public void GoToSignup()
        {
            UIUtils.OpenUrl(urlProvider.GetPublicUrl(Sydenor.Backend.Http.UrlProvider.AccountPortal.AccountPortalPublicUrl.CreateProfile, currentEmail).ToString());
        }
    }
}
