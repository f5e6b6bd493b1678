/*
 * Shared base for the sign-up and login screens. Awake resolves AppVersionManager from the IoC
 * container, Initialize adds the background and the logo, and Start shows the forced-update dialog
 * when an update is required. DoLoginWith runs a login action behind three rules: a required
 * update shows the dialog instead, a call made while another is running is dropped, and the
 * waiting indicator stays up for the whole awaited action. UpdateNavigation is an empty hook for
 * subclasses, and it runs after the update dialog is shown or hidden.
 */
using System.Threading.Tasks;
using Sydenor.Backend.Updater;
using Sydenor.UI.Common;
using Sydenor.UI.Common.Dialog;
using Sydenor.UI.Common.Screens;
using Sydenor.Backend.Translation;
using PeldaRia.Common;
using PeldaRia.UI;
using PeldaRia.UI.Dialogs;
using UnityEngine;
using Caliburn.Micro;

namespace Sydenor.UI.Login.SignUp
{
    public class BaseSignUpScreen : BaseScreen
    {
        private const string SydenorLogoPath = "Images/sydenorLogoSmall";

        /// <summary>
        /// Only DoLoginWith sets or clears this flag; while it is true, further login calls return
        /// at once.
        /// </summary>
        private bool loginInProgress = false;

        private AppVersionManager updater;
        
        private Design3Dialog updateRequiredDialog;
        
        protected UIWaitingIndicatorView WaitingScreen;
        
        protected UIRawImage ceu;

        protected override void Awake()
        {
            base.Awake();

            // Start and DoLoginWith read updater, so it has to be resolved here in Awake.
            updater = IoC.Get<AppVersionManager>();
        }

        protected override void Start()
        {
            base.Start();
            
            if (updater.IsRequiredUpdate)
            {
              ShowUpdateRequired();
            }
            NeedsLayoutChildren = true;
        }

        protected override void Initialize()
        {
            base.Initialize();

            CreateBackgroundImage();

            ceu = Create<UIRawImage>(transform);
            ceu.Texture = Resources.Load<Texture2D>(SydenorLogoPath);
            ceu.Size = new Vector2(238 , 34);
        }
        
        public void ShowWaitingScreen()
        {
            // WaitingScreen is not assigned in this class, so a subclass has to set it before a
            // login runs.
            WaitingScreen.Show();
        }
        
        public void HideWaitingScreen()
        {
            WaitingScreen.Hide();
        }

        protected virtual void ShowUpdateRequired()
        {
	        // Returns early once a dialog has been created; HideUpdateRequiredDialog hides the
	        // dialog but leaves this field set.
	        if (updateRequiredDialog != null)
		        return;
	        
            updateRequiredDialog = Create<Design3Dialog>();
            updateRequiredDialog.name = "updateRequiredDialog";

            // The editor takes the tvOS branch, which has only a confirm button that hides the
            // dialog; other platforms get "later" and "update" buttons.
            if (Platform.IsTvOs || Platform.IsEditor)
            {
                // Specific for tvOs
                updateRequiredDialog.SetTitle(I18n.Get("ForceUpdateRequiredDialogTitleTVOS"));

                updateRequiredDialog.AddCancelButton(I18n.Get("ForceUpdateRequiredDialogConfirmButton"), HideUpdateRequiredDialog);
            }
            else
            {
                updateRequiredDialog.SetTitle(I18n.Get("ForceUpdateRequiredDialogTitle"));
                
                updateRequiredDialog.AddCancelButton(I18n.General.Get("laterButton"), HideUpdateRequiredDialog);
                updateRequiredDialog.AddButton(I18n.General.Get("updateButton"), DialogActionStyle.Default,
                    () =>
                    {
                        HideUpdateRequiredDialog();
                        
                        // The update action goes through the UIController found among this
                        // object's parents.
                        GetComponentInParent<UIController>().OpenUpdateScreenOrStore();
                    });
            }

            updateRequiredDialog.ShowDialog();
            
            UpdateNavigation();
        }
        
        protected virtual void HideUpdateRequiredDialog()
        {
            if (updateRequiredDialog != null)
            {
                updateRequiredDialog.HideDialog();
            }

            UpdateNavigation();
        }

        protected virtual void UpdateNavigation()
        {

        }

        /// <summary>
        /// Wraps any async login call with the update check, the single-call rule and the waiting
        /// indicator.
        /// </summary>
        protected async Task DoLoginWith(System.Func<Task> loginAction)
        {
            if (updater.IsRequiredUpdate)
            {
                ShowUpdateRequired();
                return;
            }
            if (loginInProgress)
            {
                return;
            }

            loginInProgress = true;
        
            ShowWaitingScreen();
            // The finally block hides the indicator and clears the flag even when loginAction
            // throws; the exception still reaches the caller.
            try
            {
                await loginAction();
            }
            finally
            {
                // If the screen was destroyed during the await, its UI is left alone.
                if (!IsDestroyed())
                {
                    HideWaitingScreen();
                    loginInProgress = false;
                }
            }
        }
    }
}
